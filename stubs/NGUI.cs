// Stand-in for NGUI, the UI kit the game's scripts drive: widgets keep their text, sprite, alpha and
// value as data; EventDelegate finds its method by name at any visibility, sizes its parameters to
// it and executes it; tweens move their value over time. Not NGUI's code: written from the game's
// calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIWidget : UIRect
{
	/// <summary>
	/// Color and alpha are separate fields here, so setting alpha leaves color.a unchanged, whereas
	/// in NGUI a widget's alpha is its color's alpha.
	/// </summary>
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : UIRect
{
	public int depth;
}

public class UICamera : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
	public Font dynamicFont;
	public int defaultSize;
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;
}

public class UISlider : MonoBehaviour
{
	private float m_Value = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>Setting a new value notifies onChange.</summary>
	public float value
	{
		get { return m_Value; }
		set
		{
			value = Mathf.Clamp01(value);
			if (m_Value == value) return;
			m_Value = value;
			EventDelegate.Execute(onChange);
		}
	}

	public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public string value { get; private set; }

	public void Clear() { items.Clear(); }

	public void AddItem(string text) { items.Add(text); }

	/// <summary>Chooses an item; with notify, onChange runs.</summary>
	public void Set(string value, bool notify = true)
	{
		this.value = value;
		if (notify) EventDelegate.Execute(onChange);
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	/// <summary>Lays the active children out in a column.</summary>
	public void Reposition()
	{
		int row = 0;
		// Always lays the children out in one column at cellHeight spacing, in child order; NGUI's
		// grid also uses its arrangement, cellWidth, maxPerLine and sorting settings.
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(0f, -cellHeight * row++, 0f);
	}
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// Does nothing in this stub; NGUI's scroll view moves its content back to the start position.
	/// </summary>
	public void ResetPosition() { }
}

public class EventDelegate
{
	public class Parameter
	{
		public object value;
		public Type expectedType = typeof(void);
	}

	private readonly MethodInfo m_Method;
	private readonly Action m_Callback;
	public Parameter[] parameters;

	public EventDelegate(Action callback)
	{
		m_Callback = callback;
		parameters = new Parameter[0];
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		for (Type t = target.GetType(); t != null && m_Method == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == methodName) { m_Method = m; break; }
		if (m_Method == null) Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
		parameters = new Parameter[m_Method == null ? 0 : m_Method.GetParameters().Length];
		for (int i = 0; i < parameters.Length; i++) parameters[i] = new Parameter();
	}

	public MonoBehaviour target { get; private set; }

	public string methodName { get; private set; }

	/// <summary>Calls the method; a parameter left unset takes the method's default value.</summary>
	public bool Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
			return true;
		}
		if (m_Method == null || target == null) return false;
		ParameterInfo[] infos = m_Method.GetParameters();
		object[] args = new object[infos.Length];
		for (int i = 0; i < infos.Length; i++)
		{
			object value = parameters[i] == null ? null : parameters[i].value;
			if (value == null && infos[i].HasDefaultValue) value = infos[i].DefaultValue;
			else if (value == null && infos[i].ParameterType.IsValueType) value = Activator.CreateInstance(infos[i].ParameterType);
			args[i] = value;
		}
		Engine.Invoke(target, m_Method, args);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	/// <summary>Adds the delegate unless an equal one (same target and method) is listed.</summary>
	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		if (del == null || list.Contains(del)) return;
		list.Add(del);
	}

	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other == null) return false;
		if (m_Callback != null || other.m_Callback != null) return m_Callback == other.m_Callback;
		return ReferenceEquals(target, other.target) && methodName == other.methodName;
	}

	public override int GetHashCode() { return methodName == null ? 0 : methodName.GetHashCode(); }
}

/// <summary>Moves a value from its start to a target over a duration, then disables itself.</summary>
public abstract class UITweener : MonoBehaviour
{
	protected float m_Duration;
	protected float m_Elapsed;

	protected abstract void Apply(float factor);

	/// <summary>
	/// Runs linearly and once, with no delay, curve or onFinished callbacks, which NGUI's tweeners
	/// have.
	/// </summary>
	private void Update()
	{
		m_Elapsed += Time.deltaTime;
		float factor = m_Duration <= 0f ? 1f : Mathf.Clamp01(m_Elapsed / m_Duration);
		Apply(factor);
		if (factor >= 1f) enabled = false;
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = Engine.Has<T>(go) ?? go.AddComponent<T>();
		tween.m_Duration = duration;
		tween.m_Elapsed = 0f;
		tween.enabled = true;
		return tween;
	}
}

/// <summary>Fades the alpha of the object's widget or panel.</summary>
public class TweenAlpha : UITweener
{
	private float m_From;
	public float value = 1f;
	public float to;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		UIRect rect = Engine.Has<UIRect>(go);
		tween.m_From = rect != null ? rect.alpha : tween.value;
		tween.to = alpha;
		if (duration <= 0f) tween.Apply(1f);
		return tween;
	}

	protected override void Apply(float factor)
	{
		value = Mathf.Lerp(m_From, to, factor);
		UIRect rect = Engine.Has<UIRect>(gameObject);
		if (rect != null) rect.alpha = value;
	}
}

/// <summary>Blends the color of the object's widget.</summary>
public class TweenColor : UITweener
{
	private Color m_From;
	public Color to;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		// With a zero duration the color is applied only on the next Update, whereas NGUI's
		// TweenColor.Begin samples the end color at once.
		TweenColor tween = Begin<TweenColor>(go, duration);
		UIWidget widget = Engine.Has<UIWidget>(go);
		tween.m_From = widget != null ? widget.color : color;
		tween.to = color;
		return tween;
	}

	protected override void Apply(float factor)
	{
		UIWidget widget = Engine.Has<UIWidget>(gameObject);
		if (widget != null)
			widget.color = new Color(Mathf.Lerp(m_From.r, to.r, factor), Mathf.Lerp(m_From.g, to.g, factor), Mathf.Lerp(m_From.b, to.b, factor), Mathf.Lerp(m_From.a, to.a, factor));
	}
}
