/*
 * Plain data holder pairing a message with timing and force settings.
 */
using UnityEngine;
using UnityEngine.Events;
public class SimpleMessage
{
	public float m_OnTime;
	public bool m_Byforce;
	public float m_Dealy;
	/// <summary>
	/// Starts empty rather than null.
	/// </summary>
	public string m_Message = string.Empty;
}
