/*
 * Runs the options menu: the volume slider with its on and off icons, a language picker, cloud
 * save and load buttons, coupon entry and a version label. Init fills the widgets from the sound
 * manager and the caption table, wires the buttons to the UI manager, the game controller or this
 * class, and then hides the object. A change in the picker goes through ChangeRanguage, which
 * opens a confirmation message. Accepting calls SetChangeRanguage, which stores the code, saves,
 * swaps fonts and restarts the game; declining calls NoChangeRanguage, which puts the picker back
 * on m_CurrentLanguage.
 */
using System;
using UnityEngine;

public class UIOption : UIMenu
{
    /// <summary>
    /// Its value mirrors the effect volume, and the on and off icons follow whether that value is
    /// above zero.
    /// </summary>
    public UISlider m_UISliderVolue;

    public UILabel m_UILabelCoupon;
    public UILabel m_UILabelOption;
    public UILabel m_UILabelVolume;

    public UnityEngine.Transform m_CloseButton;

    public UnityEngine.Transform m_UIButtonCloudSave;
    public UnityEngine.Transform m_UIButtonCloudLoad;
    public UnityEngine.Transform m_UIButtonInputCoupon;

    public UnityEngine.GameObject m_UISoundOn;
    public UnityEngine.GameObject m_UISoundOff;

    public UIPopupList m_LanguageList;

    private UnityEngine.GameObject m_Go;

    /// <summary>
    /// These are the display names offered in the picker. Index 0 pairs with the code "KR" and
    /// index 1 with "JP" in Init, ChangeRanguage and SetChangeRanguage.
    /// </summary>
    private string[] m_Ranguage = { "한국어", "日本語" };
    /// <summary>
    /// Holds the display name of the language in use, and NoChangeRanguage restores the picker to
    /// it. It stays null when the table language is neither "KR" nor "JP".
    /// </summary>
    private string m_CurrentLanguage = null;

    public UnityEngine.GameObject m_Coupon;

    public UIFont m_FontNamu;
    public UIFont m_FontSsanae;

    public Font m_DynamicFontNamu;
    public Font m_DynamicFontSsanae;
    public Font m_DynamicFontKiniro;

    /// <summary>
    /// These sizes go to defaultSize on both UIFonts. The Normal size applies to "KR" and to any
    /// other code, and the Japan size applies to "JP".
    /// </summary>
    public int m_FontSizeNormal = 40;
    public int m_FontSizeJapan = 110;

    public override void Init()
    {
        base.Init();

        m_Go = gameObject;

        MUtil.AddNGUIButtonOnClickEvent(m_CloseButton, SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseOption");
        
        // The slider is optional. When present, an effect volume of 0 shows only the off icon, and
        // any value above 0, such as 0.3, shows only the on icon.
        if (m_UISliderVolue)
        {
            m_UISliderVolue.sliderValue = SingletonMonoBehaviour<SoundManager>.Instance.GetEffectVolume();

            if (m_UISliderVolue.sliderValue > 0.0f)
            {
                m_UISoundOff.SetActive(false);
                m_UISoundOn.SetActive(true);
            }
            else
            {
                m_UISoundOn.SetActive(false);
                m_UISoundOff.SetActive(true);
            }
        }

        // Clearing first leaves the list holding exactly the entries of m_Ranguage, in array
        // order.
        m_LanguageList.Clear();
        for (int i = 0; i < m_Ranguage.Length; i++)
        {
            m_LanguageList.AddItem(m_Ranguage[i]);
        }

        // The starting selection is made before ChangeRanguage is attached further down, so
        // setting it cannot open the confirmation message.
        if (SingletonMonoBehaviour<TableManager>.Instance.Language == "KR")
        {
            m_LanguageList.Set(m_Ranguage[0], true);
            m_CurrentLanguage = m_Ranguage[0];
        }
        else if (SingletonMonoBehaviour<TableManager>.Instance.Language == "JP")
        {
            m_LanguageList.Set(m_Ranguage[1], true);
            m_CurrentLanguage = m_Ranguage[1];
        }
        
        EventDelegate ed = new EventDelegate(this, "ChangeRanguage");
        EventDelegate.Add(m_LanguageList.onChange, ed);

        MUtil.FindChildCompoenet<UILabel>(m_LanguageList.transform, "UILabelButtonName").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_LanguageChange");

        MUtil.AddNGUIButtonOnClickEvent(m_UIButtonCloudSave, SingletonMonoBehaviour<GameManager>.Instance.GameController, "SaveCloud");
        MUtil.AddNGUIButtonOnClickEvent(m_UIButtonCloudLoad, SingletonMonoBehaviour<GameManager>.Instance.GameController, "LoadCloud");

        MUtil.FindChildCompoenet<UILabel>(m_UIButtonCloudSave, "UILabelButtonName").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Save");
        MUtil.FindChildCompoenet<UILabel>(m_UIButtonCloudLoad, "UILabelButtonName").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Load");
        
        // Application.version is appended to a fixed prefix, so version 1.2 shows as
        // "Version.1.2".
        MUtil.FindChildCompoenet<UILabel>(transform, "UILabelVersionCode").text = "Version." + Application.version;


        MUtil.AddNGUIButtonOnClickEvent(m_UIButtonInputCoupon, this, "InputCoupon");

        MUtil.FindChildCompoenet<UILabel>(m_UIButtonInputCoupon, "UILabelButtonName").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_InputCoupon");

        m_UILabelOption.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Option_English");
        m_UILabelVolume.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Volume_Englsih");

        // The menu is built while hidden and stays inactive until it is popped up.
        m_Go.SetActive(false);
    }

    void ChangeRanguage()
    {
        // Nothing happens when the picked name equals m_CurrentLanguage. This covers the reset
        // done by NoChangeRanguage.
        if (m_CurrentLanguage != m_LanguageList.value)
        {
            // The accept delegate carries the picked display name as its single string parameter,
            // and SetChangeRanguage receives it as language.
            EventDelegate changeLanguage = new EventDelegate(this, "SetChangeRanguage");
            EventDelegate.Parameter pm = new EventDelegate.Parameter();
            pm.value = m_LanguageList.value;
            pm.expectedType = typeof(string);
            changeLanguage.parameters[0] = pm;

            // The code is passed with the message key to GetCaption, and string.Format then puts
            // the picked display name into the caption's {0}.
            string changeRanguage = string.Empty;

            if (m_LanguageList.value == m_Ranguage[0])
            {
                changeRanguage = "KR";
            }
            else if (m_LanguageList.value == m_Ranguage[1])
            {
                changeRanguage = "JP";
            }
            else if (m_LanguageList.value == m_Ranguage[2])
            {
                changeRanguage = "US";
            }

            EventDelegate noChangeLanguage = new EventDelegate(this, "NoChangeRanguage");
            // Passing true shows the cancel button, which runs noChangeLanguage. The accept button
            // runs changeLanguage.
            SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_ChangeLanguage", changeRanguage), m_LanguageList.value), SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_LanguageChange"), string.Empty, string.Empty, string.Empty, changeLanguage, true, noChangeLanguage);
        }
    }

    void SetChangeRanguage(string language)
    {
        // A name that matches no entry leaves UserInfo.Language unchanged, and the steps below
        // then use that existing code.
        if (language == m_Ranguage[0])
        {
            SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Language = "KR";
        }
        else if (language == m_Ranguage[1])
        {
            SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Language = "JP";
        }

        // The steps run in order: the code is copied into the table manager, the data is saved,
        // fonts are chosen from the copied code, and the restart comes last.
        SingletonMonoBehaviour<TableManager>.Instance.Language = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Language;

        SingletonMonoBehaviour<GameManager>.Instance.GameController.SaveImmediate();

        // "JP" points both UIFonts at the Kiniro font at the Japan size. "KR", and any other code,
        // restores Namu and Ssanae at the normal size.
        if (SingletonMonoBehaviour<TableManager>.Instance.Language == "KR")
        {
            m_FontNamu.dynamicFont = m_DynamicFontNamu;
            m_FontNamu.defaultSize = m_FontSizeNormal;

            m_FontSsanae.dynamicFont = m_DynamicFontSsanae;
            m_FontSsanae.defaultSize = m_FontSizeNormal;
        }
        else if (SingletonMonoBehaviour<TableManager>.Instance.Language == "JP")
        {
            m_FontNamu.dynamicFont = m_DynamicFontKiniro;
            m_FontNamu.defaultSize = m_FontSizeJapan;

            m_FontSsanae.dynamicFont = m_DynamicFontKiniro;
            m_FontSsanae.defaultSize = m_FontSizeJapan;
        }
        else 
        {
            m_FontNamu.dynamicFont = m_DynamicFontNamu;
            m_FontNamu.defaultSize = m_FontSizeNormal;

            m_FontSsanae.dynamicFont = m_DynamicFontSsanae;
            m_FontSsanae.defaultSize = m_FontSizeNormal;
        }

        SingletonMonoBehaviour<GameManager>.Instance.GameController.RestartGame(false);
    }

    void NoChangeRanguage()
    {
        // Returns the picker to the language in use. Because the value then equals
        // m_CurrentLanguage, ChangeRanguage takes no action for this reset.
        m_LanguageList.Set(m_CurrentLanguage, true);
    }

    void InputCoupon()
    {
        // Sends whatever text the coupon label currently holds to the game controller.
        SingletonMonoBehaviour<GameManager>.Instance.GameController.InputCoupon(m_UILabelCoupon.text);
    }

    // Use this for initialization
    void Start()
    {
    }
    
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Slider callback. It applies the value through SetVolumeAll, while Init reads only the effect
    /// volume back.
    /// </summary>
    public void OnValueChanged(float value)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeAll(value);

        if (value > 0.0f)
        {
            m_UISoundOff.SetActive(false);
            m_UISoundOn.SetActive(true);
        }
        else
        {
            m_UISoundOn.SetActive(false);
            m_UISoundOff.SetActive(true);
        }
    }

    public override void Popup(bool on)
    {
        base.Popup(on);

        if (on)
        {
            // The coupon sheet is requested only while the coupon table is not yet loaded and the
            // device reports some network reachability. Otherwise nothing is fetched.
            if (!SingletonMonoBehaviour<GameManager>.Instance.LoadCouponTable)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    GoSheets.GetGoogleDocText(SingletonMonoBehaviour<GameManager>.Instance.CouponURL, "Coupon");
                }
            }
        }
        else
        {
            // Only the hide path deactivates the object here.
            gameObject.SetActive(on);
        }
    }
}
