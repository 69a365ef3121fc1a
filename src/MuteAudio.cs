/*
 * While m_Mute is set, every frame sets all sound volume to zero.
 */
using UnityEngine;

public class MuteAudio : MonoBehaviour
{
	public bool m_Mute = false;

	void Start()
	{
	
	}

	void Update()
	{
		if (m_Mute)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeAll(0f);
		}
	}
}
