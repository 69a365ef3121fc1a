using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does Unity's part. It points the engine stand-in at Resources/ and a persistent-data
/// folder, registers the scenes, loads "Intro", and then plays the device from commands on standard
/// input, one a line, at 60 frames a second.
/// </summary>
public static class Program
{
	public const float Frame = 1f / 60f;
	private const string Usage = "commands: tap | click <path> | type <path> <text> | slide <path> <value> | pick <path> <item> | back | shake | wait <seconds> | pause | resume | quit | show";

	/// <summary>
	/// Arguments: --data folder (default: PersistentData beside the program), --coupons url (default:
	/// the Coupon.txt beside the program).
	/// </summary>
	public static int Main(string[] args)
	{
		string baseDir = AppContext.BaseDirectory;
		Dictionary<string, string> settings = new Dictionary<string, string>
		{
			{ "--data", Path.Combine(baseDir, "PersistentData") },
			{ "--coupons", new Uri(Path.Combine(baseDir, "Coupon.txt")).AbsoluteUri },
		};
		for (int i = 0; i + 1 < args.Length; i += 2)
			settings[args[i]] = args[i + 1];

		Start(Path.Combine(baseDir, "Resources"), settings["--data"], settings["--coupons"]);
		Engine.Step(Frame);

		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null)
			Run(line.Trim());
		if (!Application.hasQuit)
			Run("quit");
		return 0;
	}

	/// <summary>
	/// Starts the game as the device would: a fresh engine, and the Intro scene loads on the next frame.
	/// </summary>
	public static void Start(string resources, string persistentData, string couponUrl)
	{
		Engine.Reset();
		Directory.CreateDirectory(persistentData);
		Resources.root = resources;
		Application.persistentDataPath = persistentData;
		Scenes.Register();
		GameManager.Instance.CouponURL = couponUrl;
		Application.LoadLevelAsync("Intro");
	}

	/// <summary>
	/// Runs one command; each command but wait takes one frame.
	/// </summary>
	public static void Run(string command)
	{
		string[] words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : string.Empty;
		int errors = Debug.exceptions.Count;
		float number;
		if (verb == "tap")
		{
			Input.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
			Engine.Step(Frame);
		}
		else if (verb == "back")
		{
			Input.PressKey(KeyCode.Escape);
			Engine.Step(Frame);
		}
		else if (verb == "shake")
		{
			Vector3 rest = Input.acceleration;
			Input.acceleration = new Vector3(3f, 0f, -1f);
			Engine.Step(Frame);
			Input.acceleration = rest;
			Engine.Step(Frame);
		}
		else if (verb == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			for (int i = 0; i < Math.Round(number / Frame); i++)
				Engine.Step(Frame);
		}
		else if (verb == "pause" || verb == "resume")
		{
			Engine.SendToAll("OnApplicationPause", verb == "pause");
			Engine.Step(Frame);
		}
		else if (verb == "quit")
		{
			Application.RequestQuit();
			for (int i = 0; i < 600 && !Application.hasQuit; i++)
				Engine.Step(Frame);
		}
		else if (verb == "show")
		{
			foreach (UILabel label in ActiveLabels())
				Console.WriteLine(PathOf(label.transform) + ": " + label.text.Replace("\n", " "));
		}
		else if (words.Length >= 2 && (verb == "click" || verb == "type" || verb == "slide" || verb == "pick"))
		{
			GameObject target = Find(words[1]);
			if (target == null)
				Console.WriteLine("nothing active at " + words[1]);
			else if (!Act(verb, target, words.Length > 2 ? words[2] : string.Empty))
				Console.WriteLine("cannot " + verb + " " + words[1]);
			Engine.Step(Frame);
		}
		else if (verb != string.Empty)
			Console.WriteLine(Usage);

		for (int i = errors; i < Debug.exceptions.Count; i++)
			Console.Error.WriteLine(Debug.exceptions[i]);
	}

	private static bool Act(string verb, GameObject target, string value)
	{
		UIButton button = Engine.Has<UIButton>(target);
		UILabel label = Engine.Has<UILabel>(target);
		UISlider slider = Engine.Has<UISlider>(target);
		UIPopupList list = Engine.Has<UIPopupList>(target);
		float number;
		if (verb == "click" && button != null && button.isEnabled)
			EventDelegate.Execute(button.onClick);
		else if (verb == "type" && label != null)
			label.text = value;
		else if (verb == "slide" && slider != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			slider.value = number;
		else if (verb == "pick" && list != null && list.items.Contains(value))
			list.Set(value, true);
		else
			return false;
		return true;
	}

	/// <summary>
	/// The active object at a path of object names from a root, such as "UIManager/m_UIButtonUpgrade".
	/// </summary>
	public static GameObject Find(string path)
	{
		foreach (Transform t in Engine.Roots())
		{
			GameObject found = Find(t, path.Split('/'), 0);
			if (found != null)
				return found;
		}
		return null;
	}

	private static GameObject Find(Transform t, string[] names, int depth)
	{
		if (t.name != names[depth] || !t.gameObject.activeInHierarchy)
			return null;
		if (depth == names.Length - 1)
			return t.gameObject;
		foreach (Transform child in t)
		{
			GameObject found = Find(child, names, depth + 1);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// What the screen shows: the active labels that hold text and are neither faded out nor
	/// scaled to nothing.
	/// </summary>
	public static List<UILabel> ActiveLabels()
	{
		List<UILabel> labels = new List<UILabel>();
		foreach (Transform root in Engine.Roots())
			foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
				if (label.text != string.Empty && label.alpha > 0f && label.transform.lossyScale.x != 0f)
					labels.Add(label);
		return labels;
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
