// Stand-in for Unity's runtime services: Time, Application, Screen, Input (set by the host for one
// frame), Debug, PlayerPrefs (kept in memory, written to persistentDataPath by Save), Resources (files
// under a folder the host names; blank files stand for art) and WWW. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>The device clock: the wall clock when the engine started, plus the frames run since.</summary>
		internal static DateTime clock { get { return s_Start.AddSeconds(s_Elapsed); } }
		private static DateTime s_Start = DateTime.Now;
		private static double s_Elapsed;

		internal static void Advance(float dt)
		{
			frameCount++;
			s_Elapsed += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = 0f;
			time = 0f;
			frameCount = 0;
			s_Start = DateTime.Now;
			s_Elapsed = 0;
		}
	}

	public enum SystemLanguage { English, Japanese, Korean, Unknown }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer }

	public static class Application
	{
		private static readonly byte[] s_BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		public static string persistentDataPath = ".";
		public static SystemLanguage systemLanguage;
		public static NetworkReachability internetReachability;
		/// <summary>
		/// These are fixed values here, while Unity reports the project's version, the real
		/// platform and whether it runs in the editor.
		/// </summary>
		public static readonly string version = "1.0";
		public static readonly RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static readonly bool isEditor = false;
		/// <summary>Every URL the game opened.</summary>
		public static readonly List<string> openedURLs = new List<string>();
		public static bool hasQuit { get; private set; }
		internal static bool s_QuitCancelled;

		static Application() { Reset(); }

		internal static void Reset()
		{
			string culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			systemLanguage = culture == "ko" ? SystemLanguage.Korean : culture == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			openedURLs.Clear();
			hasQuit = false;
		}

		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestScene(levelName); }

		/// <summary>Writes a blank PNG into persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), s_BlankPng);
		}

		public static void OpenURL(string url) { openedURLs.Add(url); }

		public static void Quit()
		{
			// Quit here sends no OnApplicationQuit; only RequestQuit does. It saves PlayerPrefs
			// and sets hasQuit instead of ending the process, while Unity's Quit closes the player
			// and sends OnApplicationQuit itself.
			if (hasQuit) return;
			hasQuit = true;
			PlayerPrefs.Save();
		}

		public static void CancelQuit() { s_QuitCancelled = true; }

		/// <summary>The player asks to quit: OnApplicationQuit is sent, and a cancel keeps it running.</summary>
		public static void RequestQuit()
		{
			s_QuitCancelled = false;
			Engine.SendToAll("OnApplicationQuit");
			if (!s_QuitCancelled) Quit();
		}
	}

	public enum SleepTimeout { NeverSleep = -1, SystemSetting = -2 }

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static SleepTimeout sleepTimeout;
	}

	public enum KeyCode { None, Escape, Mouse0 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The device's input for the coming frame, set by the host and cleared after it.</summary>
	public static class Input
	{
		private static readonly List<KeyCode> s_Keys = new List<KeyCode>();
		private static Touch[] s_Touches = new Touch[0];
		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);

		/// <summary>A finger (and mouse button, Fire1) going down at a screen point this frame.</summary>
		public static void Tap(Vector2 screenPoint)
		{
			s_Touches = new Touch[] { new Touch { position = screenPoint, phase = TouchPhase.Began } };
			mousePosition = new Vector3(screenPoint.x, screenPoint.y, 0f);
			s_Keys.Add(KeyCode.Mouse0);
		}

		public static void PressKey(KeyCode key) { s_Keys.Add(key); }

		internal static void EndFrame()
		{
			s_Keys.Clear();
			s_Touches = new Touch[0];
		}

		public static bool anyKeyDown { get { return s_Keys.Count > 0; } }

		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }

		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && s_Keys.Contains(KeyCode.Mouse0); }

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static Touch GetTouch(int index) { return s_Touches[index]; }
	}

	public static class Debug
	{
		/// <summary>Errors and exceptions are kept; plain log lines are dropped.</summary>
		public static readonly List<string> errors = new List<string>();
		public static readonly List<Exception> exceptions = new List<Exception>();

		internal static void Reset()
		{
			errors.Clear();
			exceptions.Clear();
		}

		public static void Log(object message)
		{
		}

		public static void LogError(object message)
		{
			errors.Add(Convert.ToString(message));
		}

		public static void LogException(Exception exception)
		{
			exceptions.Add(exception);
			LogError(exception);
		}
	}

	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.txt";
		private static Dictionary<string, string> s_Values;

		internal static void Reset() { s_Values = null; }

		/// <summary>Read from persistentDataPath on first use.</summary>
		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, string>();
					string path = Path.Combine(Application.persistentDataPath, FileName);
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) s_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return s_Values;
			}
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) { Values[key] = value; }

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float value;
			return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>
		/// Floats are kept as invariant text in the same table as strings, so GetString on a key
		/// set by SetFloat gives that text here, where Unity keeps the types apart and gives the
		/// default.
		/// </summary>
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(Path.Combine(Application.persistentDataPath, FileName), lines);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>
	/// Loads from the folder the host names (Unity's Assets/Resources). A blank .prefab gives a
	/// placeholder GameObject, a .txt a TextAsset, a sound file an AudioClip named after it and an
	/// image a Texture2D.
	/// </summary>
	public static class Resources
	{
		public static string root = "Resources";
		private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		internal static void Reset() { s_Loaded.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!s_Loaded.TryGetValue(path, out asset))
			{
				string full = Path.Combine(root, path);
				string folder = Path.GetDirectoryName(full);
				string name = Path.GetFileName(full);
				if (Directory.Exists(folder))
					foreach (string file in Directory.GetFiles(folder, name + ".*"))
					{
						asset = Read(file, name);
						if (asset != null) break;
					}
				if (asset == null) return null;
				Action<GameObject> build;
				if (asset is GameObject && Engine.s_Prefabs.TryGetValue(path, out build)) ((GameObject)asset).m_Build = build;
				s_Loaded[path] = asset;
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		private static Object Read(string file, string name)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab":
					GameObject go = Engine.Placeholder(name);
					Engine.s_Objects.Remove(go);
					go.m_Asset = true;
					return go;
				case ".txt":
				case ".bytes":
					return new TextAsset { name = name, text = File.ReadAllText(file) };
				case ".wav":
				case ".ogg":
				case ".mp3":
					return new AudioClip { name = name };
				case ".png":
				case ".jpg":
					return new Texture2D(1, 1) { name = name };
			}
			return null;
		}

		/// <summary>
		/// Nothing is freed here and the returned operation is already done, unlike Unity, which
		/// unloads assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	/// <summary>Reads a file:// or http(s) URL; the result is there when the next frame comes.</summary>
	public class WWW
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				// The URL is read in full, blocking, inside the constructor here, while Unity's
				// WWW downloads in the background and has text only once isDone is true.
				text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : s_Client.GetStringAsync(uri).Result;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public string text { get; private set; }
		public string error { get; private set; }
	}
}

namespace UnityEngine
{
	public class UnityException : System.Exception
	{
	}
}
