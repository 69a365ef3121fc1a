// Stand-in for iTween, the tween library: MoveTo, ScaleTo and RotateTo reach their target over
// "time" (scaled time, eased linearly), then send "oncomplete" with "oncompleteparams" to
// "oncompletetarget" (by default the tweened object). A new tween of the same kind replaces the one
// running on that object. Not iTween's code: written from the game's calls.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutExpo, easeOutElastic }

	private string m_Kind;
	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Time;
	private float m_Elapsed;
	private bool m_IsLocal;
	private string m_OnComplete;
	private object m_OnCompleteParams;
	private GameObject m_OnCompleteTarget;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "position"); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotation"); }

	private static void Launch(GameObject target, Hashtable args, string kind)
	{
		foreach (iTween running in target.GetComponents<iTween>())
			if (running.m_Kind == kind) DestroyImmediate(running);
		iTween tween = target.AddComponent<iTween>();
		tween.m_Kind = kind;
		tween.m_IsLocal = kind == "scale" || (args.ContainsKey("islocal") && (bool)args["islocal"]);
		tween.m_From = tween.Current();
		tween.m_To = (Vector3)args[kind];
		tween.m_Time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.m_OnComplete = args["oncomplete"] as string;
		tween.m_OnCompleteParams = args["oncompleteparams"];
		tween.m_OnCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
	}

	private Vector3 Current()
	{
		if (m_Kind == "scale") return transform.localScale;
		if (m_Kind == "rotation") return m_IsLocal ? transform.localRotation.eulerAngles : transform.eulerAngles;
		return m_IsLocal ? transform.localPosition : transform.position;
	}

	private void Update()
	{
		m_Elapsed += Time.deltaTime;
		float t = m_Time <= 0f ? 1f : Mathf.Clamp01(m_Elapsed / m_Time);
		Vector3 value = Vector3.Lerp(m_From, m_To, t);
		if (m_Kind == "scale") transform.localScale = value;
		else if (m_Kind == "rotation" && m_IsLocal) transform.localRotation = Quaternion.Euler(value);
		else if (m_Kind == "rotation") transform.rotation = Quaternion.Euler(value);
		else if (m_IsLocal) transform.localPosition = value;
		else transform.position = value;
		if (t < 1f) return;
		DestroyImmediate(this);
		if (m_OnComplete != null && m_OnCompleteTarget != null) m_OnCompleteTarget.SendMessage(m_OnComplete, m_OnCompleteParams);
	}
}
