// Stand-in for the Unity player loop: the frame loop that the host and the tests call
// (Engine.Step), scene loading by registered builders, coroutines, destroys and the placeholder rules
// for scenes and art that are not written. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Object> s_DestroyQueue = new List<Object>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Action<GameObject>> s_Prefabs = new Dictionary<string, Action<GameObject>>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		private static string s_PendingScene;
		private static AsyncOperation s_PendingLoad;
		private static bool s_EndOfFrame;
		private static readonly List<Action> s_Later = new List<Action>();

		/// <summary>Registers the builder that Application.LoadLevelAsync runs for a scene name.</summary>
		public static void RegisterScene(string name, Action builder) { s_Scenes[name] = builder; }

		/// <summary>Registers the wiring a prefab would hold, run on every copy of the prefab at that Resources path.</summary>
		public static void RegisterPrefab(string path, Action<GameObject> builder) { s_Prefabs[path] = builder; }

		/// <summary>A blank placeholder object, as a scene or prefab that is not written would hold.</summary>
		public static GameObject Placeholder(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.m_Placeholder = true;
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>Runs one frame: Starts, triggers, Updates, coroutines, end of frame, destroys.</summary>
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			Action[] answers = s_Later.ToArray();
			s_Later.RemoveRange(0, answers.Length);
			foreach (Action action in answers) action();
			RunStarts();
			Physics.CheckTriggers();
			foreach (MonoBehaviour b in Behaviours())
				if (b.m_Started && b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Message(b, "Update", null);
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && !(c.m_Wait is WaitForEndOfFrame) && Ready(c)) Advance(c);
			s_EndOfFrame = true;
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && c.m_Wait is WaitForEndOfFrame && c.m_ResumeFrame <= Time.frameCount) Advance(c);
			s_EndOfFrame = false;
			s_Coroutines.RemoveAll(c => c.m_Done);
			foreach (Object o in s_DestroyQueue.ToArray()) Destroy(o, true);
			s_DestroyQueue.Clear();
			Input.EndFrame();
			if (s_PendingScene != null) LoadScene();
		}

		/// <summary>Runs an outside service's answer at the start of the next frame.</summary>
		internal static void Later(Action action) { s_Later.Add(action); }

		/// <summary>The objects at the top of the hierarchy.</summary>
		public static List<Transform> Roots()
		{
			List<Transform> roots = new List<Transform>();
			foreach (GameObject go in s_Objects)
				if (ReferenceEquals(go.transform.m_Parent, null)) roots.Add(go.transform);
			return roots;
		}

		/// <summary>Sends a message (OnApplicationPause, OnApplicationQuit) to every active behaviour.</summary>
		public static void SendToAll(string methodName, object value = null)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (!b.m_Destroyed && b.gameObject.activeInHierarchy) Message(b, methodName, value);
		}

		/// <summary>Clears every object, coroutine, scene and setting, for a fresh start.</summary>
		public static void Reset()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			foreach (GameObject go in s_Objects.ToArray()) Destroy(go, true);
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_Later.Clear();
			s_Scenes.Clear();
			s_Prefabs.Clear();
			s_PendingScene = null;
			Time.Reset();
			Input.EndFrame();
			Application.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Physics.Reset();
			Debug.Reset();
			Random.InitState(Environment.TickCount);
			Screen.width = 720;
			Screen.height = 1280;
			ServiceStandIns.Reset();
		}

		private static void RunStarts()
		{
			bool started = true;
			while (started)
			{
				started = false;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (b.m_Awoken && !b.m_Started && b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
					{
						b.m_Started = true;
						started = true;
						Message(b, "Start", null);
					}
				}
			}
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (go.m_Placeholder) FillFields(c);
			if (go.activeInHierarchy) Wake(c);
			return c;
		}

		/// <summary>The component if the object has it; unlike GetComponent, never adds one.</summary>
		public static T Has<T>(GameObject go) where T : Component { return (T)Find(go, typeof(T)); }

		internal static Component Find(GameObject go, Type type)
		{
			foreach (Component c in go.m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}

		internal static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
			foreach (Transform child in go.transform.m_Children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		/// <summary>
		/// Fills the null serialized fields (public and shown, or [SerializeField]) whose type is
		/// GameObject or a concrete component of the engine or NGUI, with a placeholder child named
		/// after the field. Fields typed as the game's own scripts are left to the scene.
		/// </summary>
		private static void FillFields(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool shown = f.IsPublic ? !f.IsDefined(typeof(HideInInspector)) && !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField));
					Type ft = f.FieldType;
					bool placeable = ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.Assembly == typeof(Engine).Assembly);
					if (!shown || !placeable || f.GetValue(c) != null) continue;
					Transform child = c.transform.Find(f.Name);
					f.SetValue(c, ft == typeof(GameObject) ? (object)child.gameObject : child.GetComponent(ft));
				}
			}
		}

		private static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.m_Awoken) return;
			b.m_Awoken = true;
			Message(b, "Awake", null);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_ActiveSelf == value) return;
			bool wasActive = go.activeInHierarchy;
			go.m_ActiveSelf = value;
			ActivityChanged(go, wasActive);
		}

		/// <summary>Wakes what became active; stops the coroutines of what became inactive.</summary>
		internal static void ActivityChanged(GameObject go, bool wasActive)
		{
			bool active = go.activeInHierarchy;
			if (active == wasActive) return;
			if (active)
			{
				foreach (Component c in go.m_Components.ToArray()) Wake(c);
				foreach (Transform child in go.transform.m_Children.ToArray())
					if (child.gameObject.m_ActiveSelf) ActivityChanged(child.gameObject, false);
			}
			else
			{
				foreach (Coroutine co in s_Coroutines)
					if (!ReferenceEquals(co.m_Owner.m_GameObject, null) && co.m_Owner.transform.IsUnder(go)) co.m_Done = true;
			}
		}

		private static bool IsUnder(this Transform t, GameObject go)
		{
			for (; !ReferenceEquals(t, null); t = t.m_Parent)
				if (ReferenceEquals(t.gameObject, go)) return true;
			return false;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			s_Methods[key] = found;
			return found;
		}

		/// <summary>Calls a method by name with its one argument, if it takes one; an exception is logged.</summary>
		internal static object Call(object target, string name, object value)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null)
			{
				Debug.LogError("No method " + name + " on " + target.GetType().Name);
				return null;
			}
			return Invoke(target, m, m.GetParameters().Length == 0 ? null : new object[] { value });
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>Calls a message method if the behaviour has one; returns whether it had.</summary>
		internal static bool Message(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return false;
			IEnumerator routine = Invoke(b, m, m.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
			if (routine != null) StartCoroutine(b, routine, name);
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine " + name + " couldn't be started because " + owner.name + " is inactive");
				return c;
			}
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == owner && (name == null || c.m_Name == name)) c.m_Done = true;
		}

		private static bool Ready(Coroutine c)
		{
			if (c.m_Wait is AsyncOperation) return ((AsyncOperation)c.m_Wait).isDone;
			if (c.m_Wait is Coroutine) return ((Coroutine)c.m_Wait).m_Done;
			return Time.frameCount >= c.m_ResumeFrame && Time.time >= c.m_ResumeTime;
		}

		private static void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || c.m_Done)
			{
				c.m_Done = true;
				return;
			}
			c.m_Wait = c.m_Routine.Current;
			c.m_ResumeFrame = Time.frameCount + (c.m_Wait is WaitForEndOfFrame && !s_EndOfFrame ? 0 : 1);
			c.m_ResumeTime = c.m_Wait is WaitForSeconds ? Time.time + ((WaitForSeconds)c.m_Wait).m_Seconds : 0f;
		}

		internal static AsyncOperation RequestScene(string name)
		{
			s_PendingScene = name;
			s_PendingLoad = new AsyncOperation();
			return s_PendingLoad;
		}

		/// <summary>Destroys every root not kept by DontDestroyOnLoad, then builds the scene.</summary>
		private static void LoadScene()
		{
			string name = s_PendingScene;
			AsyncOperation load = s_PendingLoad;
			s_PendingScene = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (ReferenceEquals(go.transform.m_Parent, null) && !go.m_KeepOnLoad) Destroy(go, true);
			Action builder;
			if (s_Scenes.TryGetValue(name, out builder)) builder();
			else Debug.LogError("Scene '" + name + "' is not registered");
			load.isDone = true;
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null && ReferenceEquals(go.transform.m_Parent, null)) go.m_KeepOnLoad = true;
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null) return;
			if (!immediate)
			{
				if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.m_Children.ToArray()) Destroy(child.gameObject, true);
				foreach (Component c in go.m_Components.ToArray()) Destroy(c, true);
				if (!ReferenceEquals(go.transform.m_Parent, null)) go.transform.m_Parent.m_Children.Remove(go.transform);
				s_Objects.Remove(go);
			}
			else if (component != null && !(component is Transform))
			{
				component.gameObject.m_Components.Remove(component);
			}
			if (obj is MonoBehaviour) StopCoroutines((MonoBehaviour)obj, null);
			obj.m_Destroyed = true;
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in s_Objects)
				if (go.activeInHierarchy)
				{
					Component c = Find(go, type);
					if (c != null) return c;
				}
			return null;
		}

		/// <summary>
		/// Copies a prefab. The prefabs here are blank placeholder files, so the copy is a fresh
		/// placeholder of the same name; there are no components or children to copy, but the
		/// wiring the host registered for the prefab is built on the copy.
		/// </summary>
		internal static Object Clone(Object original)
		{
			GameObject prefab = (GameObject)original;
			GameObject copy = new GameObject(prefab.name + "(Clone)");
			copy.m_Placeholder = prefab.m_Placeholder;
			if (prefab.m_Build != null) prefab.m_Build(copy);
			return copy;
		}
	}
}
