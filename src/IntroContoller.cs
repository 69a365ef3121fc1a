/*
 * Runs the intro scene. Awake picks the language (from the system language when the stored value
 * is "NONE"), applies the matching fonts and title, and fills the labels. Start launches Delay,
 * which fades the logo in and out, fades the background, then shows the touch prompt and clears
 * m_Delayed. Update only then accepts the first "Fire1" press and loads "Game" asynchronously.
 */
using UnityEngine;
using System.Collections;

public class IntroContoller : MonoBehaviour {

	/// <summary>
	/// Set on the first accepted press so the load coroutine starts only once.
	/// </summary>
	private bool m_LoadScene = false;
	/// <summary>
	/// Blocks input until Delay finishes its fade sequence.
	/// </summary>
	private bool m_Delayed = true;

	public GameObject m_Logo;
	public GameObject m_Logo_JP;
	public GameObject m_LogoBG;

	public UILabel m_UILabelSaveMessage;
	public UILabel m_UILabelVersionCode;
	public UILabel m_UILabelStartToTouch;


	public UIFont m_FontNamu;
	public UIFont m_FontSsanae;
	public Font m_DynamicFontNamu;
	public Font m_DynamicFontSsanae;
	public int m_FontSizeNormal = 40;
	public int m_FontSizeJapan = 110;
	public Font m_DynamicFontKiniro;

	public GameObject m_Title_KR;
	public GameObject m_Title_JP;
	public GameObject m_Title_US;

	public Languages m_Languag;
	public bool m_LanguageTest = false;

	void Awake() {

		m_Delayed = true;

		if(!m_Logo.activeSelf) {
			m_Logo.SetActive(true);
		}

		if(!m_LogoBG.activeSelf) {
			m_LogoBG.SetActive(true);
		}

		// The logo starts at alpha 0 and the background at alpha 1, ready for the fades in Delay.
		TweenAlpha.Begin(m_Logo, 0f, 0f);

		TweenAlpha.Begin(m_LogoBG, 0f, 1f);

		GameManager.Instance.OnPluginInit();

		// "NONE" means no language is stored yet. Korean and Japanese systems map to "KR" and
		// "JP", and any other system language falls back to "US".
		if(TableManager.Instance.Language == "NONE") {
			if(Application.systemLanguage == SystemLanguage.Korean) {
				TableManager.Instance.Language = "KR";
			} else if(Application.systemLanguage == SystemLanguage.Japanese) {
				TableManager.Instance.Language = "JP";
			} else {
				TableManager.Instance.Language = "US";
			}
		}

		if(TableManager.Instance.Language == "KR") {
			m_FontNamu.dynamicFont = m_DynamicFontNamu;
			m_FontNamu.defaultSize = m_FontSizeNormal;
			m_FontSsanae.dynamicFont = m_DynamicFontSsanae;
			m_FontSsanae.defaultSize = m_FontSizeNormal;
			m_Title_KR.SetActive(true);
			m_Title_JP.SetActive(false);
			m_Title_US.SetActive(false);
		} else if(TableManager.Instance.Language == "JP") {
			// Japanese uses one font for both UI fonts at size 110 instead of 40.
			m_FontNamu.dynamicFont = m_DynamicFontKiniro;
			m_FontNamu.defaultSize = m_FontSizeJapan;
			m_FontSsanae.dynamicFont = m_DynamicFontKiniro;
			m_FontSsanae.defaultSize = m_FontSizeJapan;
			m_Title_KR.SetActive(false);
			m_Title_JP.SetActive(true);
			m_Title_US.SetActive(false);
		} else {
			m_FontNamu.dynamicFont = m_DynamicFontNamu;
			m_FontNamu.defaultSize = m_FontSizeNormal;
			m_FontSsanae.dynamicFont = m_DynamicFontSsanae;
			m_FontSsanae.defaultSize = m_FontSizeNormal;
			m_Title_KR.SetActive(false);
			m_Title_JP.SetActive(false);
			m_Title_US.SetActive(true);
		}

		GameManager.Instance.LoadingImageInit();

		UISetting();
	}

	void UISetting() {
		m_UILabelVersionCode.text = "Version." + Application.version;
		m_UILabelSaveMessage.text = TableManager.Instance.GetCaption("Intro_SaveMessage", string.Empty);
		m_UILabelStartToTouch.text = TableManager.Instance.GetCaption("Intro_StartToTouch", string.Empty);

		// The prompt stays hidden until Delay turns it on.
		if(m_UILabelStartToTouch.gameObject.activeSelf) {
			m_UILabelStartToTouch.gameObject.SetActive(false);
		}
	}

	void Start() {
		StartCoroutine("Delay");
	}

	/// <summary>
	/// Timeline after Start: 1s wait, logo fades in over 1s, 3s later it fades out, 1.5s later the
	/// background fades, and 3s later the prompt appears. Input is accepted about 8.5s after Start.
	/// </summary>
	IEnumerator Delay() {
		yield return new WaitForSeconds(1f);
		TweenAlpha.Begin(m_Logo, 1f, 1f);

		yield return new WaitForSeconds(3f);
		TweenAlpha.Begin(m_Logo, 1f, 0f);

		yield return new WaitForSeconds(1.5f);
		TweenAlpha.Begin(m_LogoBG, 1f, 0f);

		yield return new WaitForSeconds(3f);
		m_UILabelStartToTouch.gameObject.SetActive(true);

		m_Delayed = false;

	}

	void Update() {
		if(m_Delayed || !Input.GetButtonDown("Fire1") || m_LoadScene) return;
		m_LoadScene = true;

		StartCoroutine("OnLoadLevel", "Game");
	}

	IEnumerator OnLoadLevel(string level) {
		// Shows the loading image and waits a second before the scene load begins.
		GameManager.Instance.OnLoadImage();

		yield return new WaitForSeconds(1f);

		AsyncOperation async = Application.LoadLevelAsync(level);
		// Yields every frame until the async load completes.
		while (! async.isDone) {
			yield return true;
		}
	}
}
