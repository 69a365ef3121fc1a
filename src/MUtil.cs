using System;
using UnityEngine;

/// <summary>
/// Shared helpers: logging, random picks, child lookup and NGUI button wiring. The lookup and wiring
/// helpers can also be called as extensions of Transform and UIButton.
/// </summary>
public static class MUtil
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// Both bounds are included, so callers pass Count - 1 as the largest index.
	/// </summary>
	public static int RandomInt(int min, int max)
	{
		return UnityEngine.Random.Range(min, max + 1);
	}

	/// <summary>
	/// Returns an index picked by weight. With weights [70, 30], index 1 comes up about 30% of the
	/// time; an index whose weight is 0 never comes up.
	/// </summary>
	public static int Choose(float[] probs)
	{
		float total = 0;
		for (int i = 0; i < probs.Length; i++)
		{
			total += probs[i];
		}

		float randomPoint = UnityEngine.Random.value * total;
		for (int i = 0; i < probs.Length; i++)
		{
			if (randomPoint < probs[i])
			{
				return i;
			}
			randomPoint -= probs[i];
		}

		// Reached only when the roll lands exactly on the total; the last weighted index takes it.
		for (int i = probs.Length - 1; i > 0; i--)
		{
			if (probs[i] > 0)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Searches every descendant, nearest first, for the first one with the name. When none has it,
	/// Transform.Find answers.
	/// </summary>
	public static Transform FindChild(this Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			if (parent.GetChild(i).name == name)
			{
				return parent.GetChild(i);
			}
		}

		for (int i = 0; i < parent.childCount; i++)
		{
			Transform found = FindDescendant(parent.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}

		return parent.Find(name);
	}

	private static Transform FindDescendant(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}

			Transform found = FindDescendant(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static T FindChildCompoenet<T>(this Transform parent, string name)
	{
		return FindChild(parent, name).GetComponent<T>();
	}

	public static void AddNGUIButtonOnClickEvent(this Transform button, MonoBehaviour target, string methodName, Type parameterType = null, object parameterValue = null, bool rebind = false)
	{
		AddNGUIButtonOnClickEvent(button.GetComponent<UIButton>(), target, methodName, parameterType, parameterValue, rebind);
	}

	/// <summary>
	/// Adds a click handler. An equal handler (same target and method) already on the button is kept
	/// as it is, unless rebind is set: then it is replaced, so its parameter changes.
	/// </summary>
	public static void AddNGUIButtonOnClickEvent(this UIButton button, MonoBehaviour target, string methodName, Type parameterType = null, object parameterValue = null, bool rebind = false)
	{
		EventDelegate onClick = new EventDelegate(target, methodName);
		if (parameterType != null)
		{
			EventDelegate.Parameter parameter = new EventDelegate.Parameter();
			parameter.value = parameterValue;
			parameter.expectedType = parameterType;
			onClick.parameters[0] = parameter;
		}

		if (rebind)
		{
			button.onClick.Remove(onClick);
		}
		EventDelegate.Add(button.onClick, onClick);
	}
}
