/*
 * Plays audio through a pool of child GameObjects that each hold an AudioSource, plus a one-shot
 * source and a looping BGM source on this object. FindAudioSource picks a pool entry by clip name
 * or an empty clip, or creates a new child. It loads the clip from Resources under "Audio/" and
 * returns the source, which callers pass to Play and Stop. Play and Stop act only on sources that
 * belong to the pool. BGM and effect volumes are read from and written to PlayerPrefs, where a
 * value of 0 means the channel is disabled. The play paths first make sure an enabled
 * AudioListener sits on this object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 사운드매니져
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager> {
    
    /// <summary>
    /// Pool of child objects, each expected to carry one AudioSource and named "Sound" plus the
    /// value of m_ListNumber.
    /// </summary>
    public List<GameObject> m_SoundList = new List<GameObject>();

    AudioListener m_Listener; //오디오 리스너 (카메라에 달아줘서 카메라에서 들을수 있게 한다)
    AudioSource m_BGM; //배경음악
    /// <summary>
    /// Start points this at the one-shot object's source; FindAudioSource replaces it with a pool
    /// entry whenever an enabled listener exists.
    /// </summary>
    AudioSource m_Sound; //효과음 (1초짜리 같은거) 
    AudioSource m_OneShot; //원샷 사운드 (한번씩만 재생)
    public GameObject m_OneShotObject; //원샷 사운드가 붙을 오브젝트

    /// <summary>
    /// PlayerPrefs keys for the two volumes; reads default to 1 when a key is missing.
    /// </summary>
    const string m_SaveSoundBgm = "config_sound_bgm"; //배경음 저장값
    const string m_SaveSoundEffect = "config_sound_effect"; //효과음 저장값

    /// <summary>
    /// Counter used to name new pool objects; ClearSoundList resets it to 0.
    /// </summary>
    int m_ListNumber = 0; //리스트에 찾기 노티를 달아주기 위한 숫자
    /// <summary>
    /// Changed only by SetMuteBGM; EnableSoundBGM reports false while it is set.
    /// </summary>
    bool m_Mute = false; //mute여부 체크

    /// <summary>
    /// Set by FindAudioSource when a reusable pool entry is found; false means a new entry has to
    /// be created.
    /// </summary>
    bool m_isPlayAlreay = false;

    

    /// <summary>
    /// Sources paused by Pause, which Resum replays and then clears.
    /// </summary>
    List<AudioSource> m_PauseSoundList = new List<AudioSource>();

    void Start()
    {
        // Uses the one-shot object assigned in the inspector when there is one, otherwise creates
        // one, and in both cases parents it under this manager.
        if (!m_OneShotObject)
        {
            m_OneShotObject = new GameObject("OneShotSound");
                
        }
        m_OneShotObject.transform.parent = this.transform; //원샷 오브젝트를 이 오브젝트에 붙여준다

        m_Sound = m_OneShotObject.GetComponent<AudioSource>();
        if (m_Sound == null)
        {
            m_Sound = m_OneShotObject.AddComponent<AudioSource>();
        }


        CheckListener();

        // Destroys any existing pool and creates three fresh entries.
        ClearSoundList(3); //소리용 객체 생성
    }

    /// <summary>
    /// 오디오 리스너 체크 (게임이 들리도록)
    /// </summary>
    void CheckListener()
    {
        // Adds and enables an AudioListener on this object when needed; it is called before
        // playback so that sounds stay audible even if the listener was removed or disabled.
        m_Listener = this.gameObject.GetComponent<AudioListener>();
        if (m_Listener == null)
        {
            m_Listener = this.gameObject.AddComponent<AudioListener>();
        }
        if (!m_Listener.enabled)
        {
            m_Listener.enabled = true;
        }
    }

    /// <summary>
    /// 원샷 사운드 재생 (연속으로 같은 사운드가 재생 됨)
    /// </summary>
    /// <param name="fileName">파일명</param>
    public void PlayOneShot(string fileName = "UI/Button_Touch")
    {
        CheckListener();

        // Recreates the one-shot object if it has been destroyed.
        if(m_OneShotObject == null)
        {
            m_OneShotObject = new GameObject("OneShotSound");
            m_OneShotObject.transform.parent = this.transform;
        }

        if (m_OneShot == null)
        {
            m_OneShot = m_OneShotObject.GetComponent<AudioSource>();
        }

        if(m_OneShot == null)
        {
            m_OneShot = m_OneShotObject.AddComponent<AudioSource>();
        }

        //사운드 파일 읽기
        AudioClip tempAudioClip = (AudioClip)Resources.Load("Audio/" + fileName);

        //원샷 사운드 실행
        if (m_Listener != null && m_Listener.enabled && EnableSoundEffect)
        {
            // Plays only while the listener is enabled and the effect volume is nonzero; the
            // volume is read again on every call, so SetVolumeAll takes effect on the next
            // one-shot.
            m_OneShot.volume = PlayerPrefs.GetFloat(m_SaveSoundEffect, 1.0f); //사운드의 볼륨을 설정값으로 바꿔준다
            m_OneShot.PlayOneShot(tempAudioClip); //원샷 효과음 재생
        }
    }

    /// <summary>
    /// Audio Source 찾기 (효과음 등 짧은 사운드용)
    /// </summary>
    public AudioSource FindAudioSource(string fileName,bool loop = false)
    {
        CheckListener();

        // Reset on every call before the pool is searched.
        m_isPlayAlreay = false;
        //오디오소스가 비어있다면 리스트에서 재생중이지 않은 녀석을 찾는다
        if (m_Sound == null)
        {
            // An empty pool gets a first entry so that m_Sound is never null below.
            if (m_SoundList == null || m_SoundList.Count <= 0)
            {
                GameObject newObject = new GameObject("Sound"+m_ListNumber);
                m_ListNumber++;
                newObject.transform.parent = this.transform;
                m_SoundList.Add(newObject);

                AudioSource newSource = newObject.AddComponent<AudioSource>();
                m_Sound = newSource;
            }
            else
            {
                m_Sound = m_SoundList[0].GetComponent<AudioSource>();
            }
        }

        //사운드 파일을 불러온다
        AudioClip tempAudioClip = (AudioClip)Resources.Load("Audio/" + fileName);


        //효과음을 재생할 Audio Source를 불러온다
        if (m_Listener != null && m_Listener.enabled)
        {
            // Takes the first pool entry that either holds a clip named like the last part of the
            // path (for example "UI/Button_Touch" matches a clip named "Button_Touch") or has no
            // clip at all; a matching entry is reused even while it is playing.
            for (int i = 0; i < m_SoundList.Count; i++)
            {
                if (m_SoundList[i].GetComponent<AudioSource>() == null)
                {
                    m_SoundList[i].AddComponent<AudioSource>();
                }

                if (m_SoundList[i].GetComponent<AudioSource>() != null)
                {
                    //클립 비었는지 확인
                    if (m_SoundList[i].GetComponent<AudioSource>().clip != null)
                    {
                        if (m_SoundList[i].GetComponent<AudioSource>().clip.name == System.IO.Path.GetFileName(fileName))
                        {
                            m_Sound = m_SoundList[i].GetComponent<AudioSource>();
                            m_isPlayAlreay = true;
                            break;
                        }
                    }
                    else //Audio Clip이 비었다면 바로 사용
                    {
                        m_Sound = m_SoundList[i].GetComponent<AudioSource>();

                        if (m_Sound == null) m_SoundList[i].AddComponent<AudioSource>();

                        m_isPlayAlreay = true;
                        break;
                    }
                }

            }

            // When neither case is found, a new pool entry is created, so the pool grows by one.
            if (!m_isPlayAlreay)
            {
                GameObject newObject = new GameObject("Sound" + m_ListNumber);
                m_ListNumber++;
                newObject.transform.parent = this.transform;
                m_SoundList.Add(newObject);

                AudioSource newSource = newObject.AddComponent<AudioSource>();
                m_Sound = newSource;
            }

            //간단한 변수값 채워주고
            m_Sound.clip = tempAudioClip; //읽어온 사운드 파일을 넣어준다
            if (loop)
                m_Sound.loop = true;
            else
                m_Sound.loop = false;
            // The effect volume is re-read from PlayerPrefs here, not taken from the caller.
            m_Sound.volume = PlayerPrefs.GetFloat(m_SaveSoundEffect, 1.0f);
        }
        else
        {
            // With no enabled listener, no clip is assigned; the returned source is whatever
            // m_Sound already held, with its volume set to 0.
            m_Sound.volume = 0.0f;
        }

        return m_Sound;
    }

    /// <summary>
    /// 사운드 재생
    /// </summary>
    public void Play(AudioSource source)
    {
        // Plays only when the effect volume is nonzero and the source is a pool member; any other
        // source is ignored.
        if (EnableSoundEffect)
        {
            if (m_SoundList != null && m_SoundList.Count > 0)
            {
                for (int i = 0; i < m_SoundList.Count; i++)
                {
                    //오디오 소스 유효한지 체크
                    if (m_SoundList[i].GetComponent<AudioSource>() != null)
                    {
                        //오디오 소스 일치하는지 체크 (일치하는 것을 찾았으면~)
                        if (m_SoundList[i].GetComponent<AudioSource>() == source)
                        {
                            source.volume = PlayerPrefs.GetFloat(m_SaveSoundEffect, 1.0f);
                            source.Play();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 사운드 정지
    /// </summary>
    public void Stop(AudioSource source)
    {
        // Like Play, this ignores any source that is not in the pool.
        if (m_SoundList != null && m_SoundList.Count > 0)
        {
            for (int i = 0; i < m_SoundList.Count; i++)
            {
                //오디오 소스 유효한지 체크
                if (m_SoundList[i].GetComponent<AudioSource>() != null)
                {
                    //오디오 소스 일치하는지 체크 (일치하는 것을 찾았으면~)
                    if (m_SoundList[i].GetComponent<AudioSource>() == source)
                    {
                        source.Stop();
                    }
                }
            }
        }
       
    }

    /// <summary>
    /// 반복재생되는 모든 루프 사운드 중단
    /// </summary>
    public void StopAllLoopSound()
    {
        // Stops only pool sources that have loop set, such as those from FindAudioSource(name,
        // true); the BGM and one-shot sources are left alone.
        if (m_SoundList != null && m_SoundList.Count > 0)
        {
            for (int i = 0; i < m_SoundList.Count; i++)
            {
                if (m_SoundList[i] != null)
                {
                    AudioSource loopSound = m_SoundList[i].GetComponent<AudioSource>();
                    if (loopSound != null && loopSound.loop)
                    {
                        loopSound.Stop();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops every pool source; the BGM keeps playing.
    /// </summary>
    public void StopAllSound()
    {
        if (m_SoundList != null && m_SoundList.Count > 0)
        {
            for (int i = 0; i < m_SoundList.Count; i++)
            {
                if (m_SoundList[i] != null)
                {
                    AudioSource allSound = m_SoundList[i].GetComponent<AudioSource>();
                    if (allSound != null)
                    {
                        allSound.Stop();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 작동중인 사운드 일시중지
    /// </summary>
    public void Pause()
    {
        // Records each pool source that was playing, so Resum restarts exactly those.
        if (m_SoundList != null && m_SoundList.Count > 0)
        {
            for (int i = 0; i < m_SoundList.Count; i++)
            {
                if (m_SoundList[i] != null)
                {
                    AudioSource pauseSound = m_SoundList[i].GetComponent<AudioSource>();
                    if (pauseSound != null && pauseSound.isPlaying)
                    {
                        pauseSound.Pause();
                        m_PauseSoundList.Add(pauseSound);
                    }
                }
            }
        }
    }

    
    /// <summary>
    /// 일여중지된 사운드 다시 작동
    /// </summary>
    public void Resum()
    {
        // Requires a non-empty pool as well as recorded sources; the recorded list is cleared in
        // every case.
        if (m_SoundList != null && m_SoundList.Count > 0 && m_PauseSoundList.Count>0)
        {
            for (int i = 0; i < m_PauseSoundList.Count; i++)
            {
                if (m_PauseSoundList[i] != null)
                {
                    AudioSource pauseSound = m_PauseSoundList[i].GetComponent<AudioSource>();
                    if (pauseSound != null && pauseSound)
                    {
                        pauseSound.Play();
                    }
                }
            }
        }
        m_PauseSoundList.Clear();
    }


    /// <summary>
    /// 모든 사운드 리스트 비우기
    /// </summary>
    public void ClearSoundList(int createObjectCount = 3)
    {
        // DestroyImmediate removes the old entries at once rather than at the end of the frame,
        // before the list is cleared and refilled.
        if (m_SoundList != null && m_SoundList.Count>0)
        {
            for (int i = 0; i < m_SoundList.Count; i++)
            {
                DestroyImmediate(m_SoundList[i]);
            }
        }
       
        m_PauseSoundList.Clear();
        m_SoundList.Clear();
        m_ListNumber = 0;

        //바로 찾을수 있게 오브젝트를 갖고있는다
        for(int i = 0; i < createObjectCount; i++)
        {
            GameObject newObject = new GameObject("Sound" + m_ListNumber);
            m_ListNumber++;
            newObject.transform.parent = this.transform;
            newObject.AddComponent<AudioSource>();
            m_SoundList.Add(newObject);
        }
    }

    /// <summary>
    /// 볼륨 조절
    /// </summary>
    public void SetVolume(float volume)
    {
        // Changes every pool source and the one-shot source but not the BGM, and does not save the
        // value.
        if (m_SoundList != null && m_SoundList.Count > 0)
        {
            for (int i = 0; i < m_SoundList.Count; i++)
            {
                if (m_SoundList[i].GetComponent<AudioSource>() != null)
                {
                    m_SoundList[i].GetComponent<AudioSource>().volume = volume;
                }
            }
        }

        if(m_OneShot != null)
        {
            m_OneShot.volume = volume;
        }
    }

    /// <summary>
    /// 사운드매니져 배경음 재생
    /// </summary>
    public AudioSource PlayBGM(string fileName)
    {
        // A null name returns null; a clip that fails to load leaves the current BGM untouched,
        // but the source is still returned.
        if (fileName == null)
            return null;
        //사운드 파일을 불러온다
        AudioClip tempAudioClip = (AudioClip)Resources.Load("Audio/" + fileName);

        CheckListener();

        if (m_Listener != null && m_Listener.enabled)
        {
            //없으면 만들어준다
            if (m_BGM == null)
            {
                // The BGM source lives on this manager object and is created once.
                m_BGM = this.gameObject.AddComponent<AudioSource>();
            }
            //음악을 Audio Source에 넣어준다
            if (tempAudioClip != null)
            {
                m_BGM.clip = tempAudioClip;
                m_BGM.loop = true;
                m_BGM.volume = PlayerPrefs.GetFloat(m_SaveSoundBgm, 1.0f);
                m_BGM.Play();
            }
            return m_BGM;
        }
        return null;
    }

    /// <summary>
    /// Applies one volume to both BGM and effects and stores it under both keys without calling
    /// PlayerPrefs.Save.
    /// </summary>
    public void SetVolumeAll(float volume)
    {
        SetBGMVolume(volume);
        PlayerPrefs.SetFloat(m_SaveSoundBgm, volume);
        SetVolume(volume);
        PlayerPrefs.SetFloat(m_SaveSoundEffect, volume);
    }

    public float GetEffectVolume()
    {
        return PlayerPrefs.GetFloat(m_SaveSoundEffect, 1.0f);
    }

    /// <summary>
    /// 배경음 볼륨 값
    /// </summary>
    public float GetBGMVolume()
    {
        return PlayerPrefs.GetFloat(m_SaveSoundBgm, 1.0f);
    }

    /// <summary>
    /// 배경음 볼륨 조절
    /// </summary>
    public void SetBGMVolume(float volume)
    {
        // Changes only the live BGM source, not the saved value.
        if (m_Listener != null && m_Listener.enabled && m_BGM != null)
        {
            //실제 배경음의 볼륨을 조정
            m_BGM.volume = volume;
        }
    }

    /// <summary>
    /// 배경음 정지
    /// </summary>
    public string StopBGM()
    {
        // Returns the name of the clip that was stopped, or an empty string when there is no BGM
        // source or no clip.
        if(m_BGM != null)
        {
            m_BGM.Stop();
            return m_BGM.clip != null ? m_BGM.clip.name : string.Empty;
        }
        return string.Empty;
    }

    public bool EnableSoundBGM
    {
        get
        {
            float value = PlayerPrefs.GetFloat(m_SaveSoundBgm, 1.0f);
            // Disabled when the saved BGM volume is exactly 0 or while muted.
            if (value == 0.0f || m_Mute)
                return false;
            else
                return true;
        }
        set
        {
            // Stores only 1 or 0, replacing any fractional volume saved earlier, then starts or
            // stops the BGM to match.
            if (value == false)
            {
                PlayerPrefs.SetFloat(m_SaveSoundBgm, 0.0f);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetFloat(m_SaveSoundBgm, 1.0f);
                PlayerPrefs.Save();
            }

            float bgmValue = PlayerPrefs.GetFloat(m_SaveSoundBgm, 1.0f);
            if (m_BGM != null)
            {
                if (bgmValue > 0.0f)
                {
                    if (!m_BGM.isPlaying)
                    {
                        m_BGM.Play();
                    }
                }
                else
                {
                    m_BGM.Stop();
                }
            }
        }
    }

    public void SetMuteBGM(bool mute)
    {
        float soundValue = PlayerPrefs.GetFloat(m_SaveSoundBgm, 1.0f);
        // Does nothing when there is no BGM source or its saved volume is 0, and in that case
        // m_Mute stays unchanged.
        if (m_BGM != null && soundValue > 0.0f )
        {
            m_Mute = mute;
            m_BGM.mute = mute;
            if (mute)
            {
                m_BGM.Stop();
            }
            else
            {
                m_BGM.Play();
            }
        }
    }

    public bool EnableSoundEffect
    {
        get
        {
            // Effects count as enabled for any nonzero saved volume; PlayOneShot and Play both
            // check this.
            float value = PlayerPrefs.GetFloat(m_SaveSoundEffect, 1.0f);
            if (value == 0.0f)
                return false;
            else
                return true;
        }
    }

}
