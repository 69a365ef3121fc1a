// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). Not Unity's code: a small engine written from the game's calls, run by
// Engine.Step. A destroyed object compares equal to null, Awake runs when an object is first active,
// Start before its first Update, and a placeholder object (a blank prefab, or one made by
// Engine.Placeholder) hands out blank components and children on demand.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds the object model's state that Engine reads and writes: each GameObject adds itself to
	/// the engine's object list when constructed and owns its component list, with its Transform
	/// first, while parent and child links live on Transform.
	/// </summary>
	public class Object
	{
		private string m_Name = string.Empty;
		internal bool m_Destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null ? c.gameObject.name : m_Name; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else m_Name = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
			bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return o != null; }

		/// <summary>
		/// Plain reference equality, so a destroyed object's Equals(null) is false here, unlike
		/// Unity, whose Equals compares the way == does and treats a destroyed object as null.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Unlike Unity, the copy takes no components, children, position, rotation or active state
		/// from the original; it starts active at the origin.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }

		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }

		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }

		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

		public static Object FindObjectOfType(Type type) { return Engine.FindObjectOfType(type); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Placeholder;
		internal bool m_Asset;
		internal Action<GameObject> m_Build;
		internal bool m_KeepOnLoad;
		public int layer;
		public bool isStatic;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.m_GameObject = this;
			m_Components.Add(transform);
			Engine.s_Objects.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return !m_Asset && !m_Destroyed && m_ActiveSelf && (ReferenceEquals(transform.m_Parent, null) || transform.m_Parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		/// <summary>On a placeholder a missing component is added blank.</summary>
		public Component GetComponent(Type type)
		{
			Component found = Engine.Find(this, type);
			if (found == null && m_Placeholder && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
				found = AddComponent(type);
			return found;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components.ToArray())
				if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Engine.Collect(this, includeInactive, list);
			return list.ToArray();
		}

		/// <summary>Reaches methods of any visibility; one returning IEnumerator starts as a coroutine.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.m_Destroyed) received |= Engine.Message(b, methodName, value);
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject.transform; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity's enabled
		/// property, which does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.Call(this, methodName, value) as IEnumerator;
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.Normalized(); } }

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value).Normalized(); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_LocalRotation * Vector3.Scale(m_LocalScale, point) + m_LocalPosition;
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			if (m_Parent != null) point = m_Parent.InverseTransformPoint(point);
			Vector3 p = Quaternion.Inverse(m_LocalRotation) * (point - m_LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		/// <summary>With worldPositionStays the world position, rotation and scale are kept.</summary>
		internal void SetParent(Transform value, bool worldPositionStays = true)
		{
			if (value == null) value = null; // a destroyed parent counts as none
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = value;
			if (value != null) value.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				m_LocalScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
			}
			Engine.ActivityChanged(gameObject, wasActive);
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public int GetChildCount() { return m_Children.Count; }

		/// <summary>Finds a child by name or path ("a/b"); on a placeholder a missing child is made.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_Children)
					if (child.name == part) { next = child; break; }
				if (next == null && current.gameObject.m_Placeholder)
					next = Engine.Placeholder(part, current).transform;
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_Name;
		internal IEnumerator m_Routine;
		internal object m_Wait;
		internal bool m_Done;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped, so AddComponent never adds the required component first, unlike
		/// Unity, which adds it automatically.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
