/*
 * Runs the game's NGUI heads-up display and its popup menus. It fills labels, sliders and badges
 * from GameManager.Instance.UserInfo and from TableManager captions. Awake registers the component
 * with GameManager, pre-spawns pooled labels and the NPC, and initialises the ten popup menus.
 * Start then writes captions, binds button clicks by method name, fills the HUD and starts a
 * self-repeating upgrade check. Floating number labels come from the SpawnManager pool, are moved
 * and faded by iTween and TweenAlpha, and go back to the pool through EndLabelAnim. A slide-in
 * message banner is gated by m_NPCAnimIsOn and m_AlreadyByforce.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public Transform m_RootUI;
    public UICamera m_UIMainCamera;

    public Transform m_TapLabelPoint;
    public Transform m_TapLabelAnimEndPoint;
    /// <summary>
    /// Used as both the move time and the fade time by CoinLabelUp, including when it uses the tax
    /// start and end points.
    /// </summary>
    public float m_TapLabelAnimTime = 2.0f;

    public Transform m_TaxLabelPoint;
    public Transform m_TaxLabelAnimEndPoint;
    /// <summary>
    /// Move and fade time used only by TaxCoinLabelUp.
    /// </summary>
    public float m_TaxLabelAnimTime = 2.0f;

    /// <summary>
    /// Parent passed to SpawnManager when pooled labels are spawned and when EndLabelAnim despawns
    /// them.
    /// </summary>
    public Transform m_PrefabPreSpawnPoint;

    public Transform m_ArdorAnimStartPoint;
    public Transform m_ArdorAnimEndPoint;
    public float m_ArdorLabelAnimTime = 2.0f;

    public UILabel  m_UILabelCityEnglish;
    public UILabel  m_UILabelTotalGold;
    public UILabel  m_UILabelPopulation;
    public UILabel  m_UILabelPopulationPercent;
    public UISlider m_UISliderPopulation;
    public UILabel  m_UILabelRevivalCount;
    public UILabel  m_UILabelCityLevel;
    public UILabel  m_UILabelUserName;
    public UILabel  m_UILabelChallenge;

    /// <summary>
    /// Tax label that TaxCoinLabelUp keeps reusing between calls; null means the next call spawns a
    /// new one, and it is cleared once the label is sent up.
    /// </summary>
    private UILabel m_UILabelTax;
    /// <summary>
    /// Plays the same role as m_UILabelTax, but for TimeresultCoinLabelUp and its "UICoinLabel2"
    /// prefab.
    /// </summary>
    [HideInInspector]
    public UILabel m_UILabelStock;

    public Transform m_TimeResultAnimStartPoint;
    public Transform m_TimeResultAnimEndPoint;
    public float     m_TimeResultLabelAnimTime = 2.0f;

    public UIMenu m_UIUpgrade;
    public UIMenu m_UIResurrection;
    public UIMenu m_UIImageMessage;
    public UIMenu m_UITextMessage;
    public UIMenu m_UIOption;
    public UIMenu m_UIGameTip;
    public UIMenu m_UIFestivalLevelEffect;
    public UIMenu m_UIArdor;
    public UIMenu m_UIFestival;
    public UIMenu m_UIMission;

    public UIButton m_UIButtonUpgrade;
    public UIButton m_UIButtonResurrection;
    public UIButton m_UIButtonTimeEvent;
    public UIButton m_UIButtonFestival;
    public UIButton m_UIButtonOption;
    public UIButton m_UIButtonAcheivement;
    public UIButton m_UIButtonLeaderBoard;
    public UIButton m_UIButtonGameTip;
    public UIButton m_UIButtonFestivalLevelEffect;
    public UIButton m_UIButtonArdor;
    public UIButton m_UIButtonMission;

    public UISprite m_UISpriteTimeEvent;
    public UISprite m_UISpriteFestival;


    /// <summary>
    /// Menu most recently opened by PopUpgrade, either upgrade or resurrection; ClosePop closes it
    /// and GetPopupEscape checks it last. It stays null until the first PopUpgrade call.
    /// </summary>
    private UIMenu m_LastPopTr;

    public GameObject m_FestivalLogo;
    public GameObject m_FestivalLevelUp;
    public GameObject m_UILabelFestivalRatio;
    public UILabel m_UILabelRatio;
    public UILabel m_UILabelRatioPoint;
    public UILabel m_UILabelRatioStartFestivals;
    public UILabel m_UILableFestvialProgress;

    public UILabel m_UILabelFestivalEffect;

    public UILabel m_UILabelFestivalLevel;
    public UISlider m_UISliderFestivalExp;

    [HideInInspector]
    public Transform m_NPC;
    [HideInInspector]
    public Animator  m_NPCAnim;
    /// <summary>
    /// Stays true for a whole banner cycle, including the trailing delay; while it is set,
    /// SimpleMessage ignores messages that are not forced.
    /// </summary>
    public bool m_NPCAnimIsOn;

    public Transform m_SimpleMessage;
    public Transform m_SimpleMessagePosOn;
    public Transform m_SimpleMessagePosOff;

    public UILabel  m_UILabelSimpleMessage;
    public UISprite m_UISpriteSimpleMessage;

    /// <summary>
    /// Seconds the banner stays on screen when SimpleMessage is passed time -1.
    /// </summary>
    public float m_DefaultSimpleMessageOnTime = 2.5f;
    /// <summary>
    /// Used as the duration in seconds of each slide, so a larger value gives a slower slide.
    /// </summary>
    public float m_SimpleMessageMoveSpeed = 1.0f;


    /// <summary>
    /// Set while a forced banner is running, so a second forced message cannot cut into it; cleared
    /// once the banner has slid off.
    /// </summary>
    private bool m_AlreadyByforce = false;


    public UIGrid   m_UpgradeGrid;
    public GameObject m_CanUpgradeCity;
    public GameObject m_CanUpgradePR;
    public GameObject m_CanUpgradePoint;

    /// <summary>
    /// Seconds between the badge refreshes done by CanUpgradeCheck.
    /// </summary>
    public float m_UpgradeCheckTime = 1.0f;

    public UILabel m_FestivalCount;

    /// <summary>
    /// True means the next SetFestivalEvent call plays the logo and ratio intro; SetFestivalEvent
    /// sets it back to true when enable is passed.
    /// </summary>
    private bool m_FestivalLogoAnim = true;
    public float m_FestivalAnimTime = 1.0f;
    /// <summary>
    /// Open state of the festival popup; PopFestival toggles on it, and CloseFestival does nothing
    /// unless it is set.
    /// </summary>
    private bool m_FestivalPopIsOn = false;

    public GameObject m_Networking;
    public UILabel m_UILabelUserArdorPoint;

    /// <summary>
    /// Points gathered through AdditiveArdorPoint; ClosePop shows their total as one floating
    /// label, and UpdateArdorPointLabelAnim resets it to zero.
    /// </summary>
    private long m_AdditiveArdorPoint;
    public UILabel m_UILabelUserRubyPoint;

    public UIButton m_UIButtonAutoTouch;
    public UILabel m_UILabelAutoCount;
    public UILabel m_UILabelAutoCondition;

    public Transform m_AutoHandEffect;
    public Transform m_AutoHandNormal;

    public UILabel m_UILabelAuto_EN;
    public UILabel m_UILabelAuto_EE;

    public UISlider m_UISliderAutoGet;
    public UISlider m_UISliderAutoUse;

    public Transform m_AutoTouchEffectPoint;

    public UIButton m_AutoContinueToggle;
    public Transform m_AutoContinueOn;
    public Transform m_AutoContinueOff;
    public Color     m_AutoContinueAnimTargetColor;
    /// <summary>
    /// Captured in SetCaption from the Off sprite, so the colour flash can tween back to the colour
    /// set in the inspector.
    /// </summary>
    private Color    m_AutoContinueAnimOriginColor;
    /// <summary>
    /// Length of each half of the colour flash; with 1.0 the flash takes 1 s to reach the target
    /// colour and 1 s to return.
    /// </summary>
    private float    m_AutoContinueAnimDuration = 1.0f;

    /// <summary>
    /// Registers this component with GameManager before any popup is used, then prepares the pool,
    /// the NPC and the popups.
    /// </summary>
    private void Awake()
    {
        GameManager.Instance.UIManager = this;

        // Requests 10 pooled "UICoinLabel" objects under the pre-spawn point, the prefab that
        // CoinLabelUp and TaxCoinLabelUp spawn. "UICoinLabel2" and "UILabelArdorPoint" are not
        // requested here.
        SpawnManager.Instance.Create(10, "UI", "UICoinLabel", DirectoryPath.Prefabs_UI, m_PrefabPreSpawnPoint);

        // The NPC prefab is named by the user's Secretary value; the first element of the created
        // set is kept, and its Animator is cached next.
        m_NPC = SpawnManager.Instance.Create(1, "UI", GameManager.Instance.UserInfo.Secretary, DirectoryPath.Prefabs_NPC, m_RootUI)[0];
        m_NPCAnim = m_NPC.GetComponent<Animator>();

        PopupInit();

        m_UISpriteTimeEvent.fillAmount = 1.0f;
        m_UISpriteFestival.fillAmount = 1.0f;

        // The ratio label starts at zero scale; SetFestivalEvent scales it up to one, and
        // EndFestivalLabelAnim sets it back to zero.
        m_UILabelFestivalRatio.transform.localScale = Vector3.zero;

        if(m_FestivalLogo.activeSelf)
            m_FestivalLogo.SetActive(false);

        // The loading object is switched on only while its caption is written, then hidden until
        // Networking(true) is called.
        m_Networking.SetActive(true);
        m_Networking.transform.FindChildCompoenet<UILabel>("UILabelLoading").text = TableManager.Instance.GetCaption("LoadingImage_Loading");
        m_Networking.SetActive(false);

        m_UILableFestvialProgress.gameObject.SetActive(false);
        // The banner waits at the off position; SimpleMessageOn slides it between the off and on
        // points.
        m_SimpleMessage.transform.position = m_SimpleMessagePosOff.position;

        // The sprite name is the Secretary value in lower case, so the atlas needs a sprite with
        // that lower-case name.
        m_UISpriteSimpleMessage.spriteName = GameManager.Instance.UserInfo.Secretary.ToLower();
    }

    /// <summary>
    /// Each menu is made active before its Init is called. The festival level-up object then gets
    /// its caption and is hidden.
    /// </summary>
    private void PopupInit()
    {
        m_UIUpgrade.gameObject.SetActive(true);
        m_UIUpgrade.Init();

        m_UIResurrection.gameObject.SetActive(true);
        m_UIResurrection.Init();

        m_UIImageMessage.gameObject.SetActive(true);
        m_UIImageMessage.Init();

        m_UITextMessage.gameObject.SetActive(true);
        m_UITextMessage.Init();

        m_UIOption.gameObject.SetActive(true);
        m_UIOption.Init();

        m_UIGameTip.gameObject.SetActive(true);
        m_UIGameTip.Init();

        m_UIFestivalLevelEffect.gameObject.SetActive(true);
        m_UIFestivalLevelEffect.Init();

        m_UIArdor.gameObject.SetActive(true);
        m_UIArdor.Init();

        m_UIFestival.gameObject.SetActive(true);
        m_UIFestival.Init();

        m_UIMission.gameObject.SetActive(true);
        m_UIMission.Init();

        m_FestivalLevelUp.SetActive(true);
        m_FestivalLevelUp.transform.FindChildCompoenet<UILabel>("UILabelFestivalUp").text = TableManager.Instance.GetCaption("FestivalLevelUp");
        m_FestivalLevelUp.SetActive(false);
    }

    public void Networking(bool value)
    {
        m_Networking.SetActive(value);
    }

    /// <summary>
    /// Looks for open popups in a fixed order: game tip, image message, text message, option,
    /// festival level list, ardor, mission, festival, then the last PopUpgrade menu. Only the first
    /// open one is handled, and false means none is open. With justValue true nothing is closed, so
    /// the call only reports. Example: with option and mission both open, only option closes and
    /// the result is true.
    /// </summary>
    public bool GetPopupEscape(bool justValue = false)
    {
        if(m_UIGameTip.gameObject.activeSelf)
        {
            if(!justValue)
                CloseGameTip();
            return true;
        }
        else if(m_UIImageMessage.gameObject.activeSelf)
        {
            if(!justValue)
                CloseImageMessage();
            return true;
        }
        else if(m_UITextMessage.gameObject.activeSelf)
        {
            if(!justValue)
                CloseTextMessage();
            return true;
        }
        else if(m_UIOption.gameObject.activeSelf)
        {
            if(!justValue)
                CloseOption();
            return true;
        }
        else if(m_UIFestivalLevelEffect.gameObject.activeSelf)
        {
            if(!justValue)
                CloseFestivalLevelList();
            return true;
        }
        else if(m_UIArdor.gameObject.activeSelf)
        {
            if(!justValue)
                CloseArdor();
            return true;
        }
        else if(m_UIMission.gameObject.activeSelf)
        {
            if(!justValue)
                CloseMission();
            return true;
        }
        else if(m_UIFestival.gameObject.activeSelf)
        {
            if(!justValue)
                CloseFestival();
            return true;
        }
        else if(m_LastPopTr != null && m_LastPopTr.gameObject.activeSelf)
        {
            if(!justValue)
                ClosePop();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same order as GetPopupEscape and closes at most one popup per call, the first open
    /// one in that order.
    /// </summary>
    private void CloseAll()
    {
        if(m_UIGameTip.gameObject.activeSelf)
        {
            CloseGameTip();
        }
        else if(m_UIImageMessage.gameObject.activeSelf)
        {
            CloseImageMessage();
        }
        else if(m_UITextMessage.gameObject.activeSelf)
        {
            CloseTextMessage();
        }
        else if(m_UIOption.gameObject.activeSelf)
        {
            CloseOption();
        }
        else if(m_UIFestivalLevelEffect.gameObject.activeSelf)
        {
            CloseFestivalLevelList();
        }
        else if(m_UIArdor.gameObject.activeSelf)
        {
            CloseArdor();
        }
        else if(m_UIMission.gameObject.activeSelf)
        {
            CloseMission();
        }
        else if(m_UIFestival.gameObject.activeSelf)
        {
            CloseFestival();
        }
        else if(m_LastPopTr != null && m_LastPopTr.gameObject.activeSelf)
        {
            ClosePop();
        }
    }

    private void Start()
    {
        SetCaption();
        EventButtonSetting();
        UISetting();

        // CanUpgradeCheck restarts itself, so this one call keeps the badges refreshing every
        // m_UpgradeCheckTime seconds.
        StartCoroutine("CanUpgradeCheck");
    }

    /// <summary>
    /// Each run waits, refreshes, then starts a new coroutine of the same name instead of looping;
    /// StopCoroutine with that string would end the chain.
    /// </summary>
    private IEnumerator CanUpgradeCheck()
    {
        yield return new WaitForSeconds(m_UpgradeCheckTime);
        UpdateUpgradePoint();
        StartCoroutine("CanUpgradeCheck");
    }

    private void SetCaption()
    {
        m_UILabelCityEnglish.text = TableManager.Instance.GetCaption("Name_CityLevel_English");
        m_UILabelAuto_EN.text = TableManager.Instance.GetCaption("Name_Auto_English");
        // Both auto labels read the same caption key.
        m_UILabelAuto_EE.text = TableManager.Instance.GetCaption("Name_Auto_English");
        m_UILabelChallenge.text = TableManager.Instance.GetCaption("Name_Challenge");
        m_UILabelFestivalEffect.text = TableManager.Instance.GetCaption("FestivalEffect_Button");

        m_UIButtonUpgrade.transform.FindChildCompoenet<UILabel>("UILabelButtonName").text = TableManager.Instance.GetCaption("Name_Investment");
        m_UIButtonResurrection.transform.FindChildCompoenet<UILabel>("UILabelButtonName").text = TableManager.Instance.GetCaption("Name_Point");
        m_UIButtonTimeEvent.transform.FindChildCompoenet<UILabel>("UILabelButtonName").text = TableManager.Instance.GetCaption("Name_Stock");
        m_UIButtonFestival.transform.FindChildCompoenet<UILabel>("UILabelButtonName").text = TableManager.Instance.GetCaption("Name_Festival");
        m_UIButtonArdor.transform.FindChildCompoenet<UILabel>("UILabelButtonName").text = TableManager.Instance.GetCaption("Name_ArdorShop");

        m_AutoContinueOn.FindChildCompoenet<UILabel>("UILabelAutoContinue").text = TableManager.Instance.GetCaption("Auto_Continue");
        // Read before any flash has run, so the stored value is the inspector colour of the Off
        // sprite.
        m_AutoContinueAnimOriginColor = m_AutoContinueOff.GetComponent<UISprite>().color;
        m_AutoContinueOff.FindChildCompoenet<UILabel>("UILabelAutoContinue").text = TableManager.Instance.GetCaption("Auto_Continue");
    }

    /// <summary>
    /// Click targets are given as method-name strings, so renaming PopOption, PopUpgrade or the
    /// GameController methods named here means updating these strings.
    /// </summary>
    private void EventButtonSetting()
    {
        m_UIButtonOption.AddNGUIButtonOnClickEvent(this, "PopOption");
        m_UIButtonGameTip.AddNGUIButtonOnClickEvent(this, "PopGameTip");

        m_UIButtonAcheivement.AddNGUIButtonOnClickEvent(GameManager.Instance.GameController, "ShowAcheivement");
        m_UIButtonLeaderBoard.AddNGUIButtonOnClickEvent(GameManager.Instance.GameController, "ShowLeaderboad");

        // Upgrade and resurrection share PopUpgrade and differ only in the UIMenu argument, which
        // PopUpgrade uses to pick the BGM.
        m_UIButtonUpgrade.AddNGUIButtonOnClickEvent(this, "PopUpgrade", typeof(UIMenu), m_UIUpgrade);
        m_UIButtonResurrection.AddNGUIButtonOnClickEvent(this, "PopUpgrade", typeof(UIMenu), m_UIResurrection);
        m_UIButtonTimeEvent.AddNGUIButtonOnClickEvent(GameManager.Instance.GameController, "StartTimeEvent");
        m_UIButtonFestival.AddNGUIButtonOnClickEvent(GameManager.Instance.GameController, "TryFestivalEvent");
        m_UIButtonFestivalLevelEffect.AddNGUIButtonOnClickEvent(this, "PopFestivalLevelList");
        m_UIButtonArdor.AddNGUIButtonOnClickEvent(this, "PopArdor");
        m_UIButtonMission.AddNGUIButtonOnClickEvent(this, "PopMission");

        m_UIButtonAutoTouch.AddNGUIButtonOnClickEvent(GameManager.Instance.GameController, "StartAutoTouch");
        m_AutoContinueToggle.AddNGUIButtonOnClickEvent(GameManager.Instance.GameController, "SetAutoContinue");
        // The On indicator starts hidden; AutoContinueToggle shows or hides it later.
        m_AutoContinueOn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the HUD once from the current user data; later changes arrive through the public
    /// Update and Set methods.
    /// </summary>
    private void UISetting()
    {
        m_AutoHandEffect.gameObject.SetActive(false);
        UpdateUpgradePoint();
        UpdateRevivalPoint();
        UpdateFestivalLevel();
        UpdateFestivalCount();

        SetArdorPointLabel();
        UpdateRubyPointLabel();
        UpdateAutoLabel();
    }

    public void UpdateUpgradePoint()
    {
        m_CanUpgradeCity.SetActive(GameManager.Instance.GameController.GetPossibleCityUpgrade());
        m_CanUpgradePR.SetActive(GameManager.Instance.GameController.GetPossiblePRUpgrade());

        // Lays the grid out again after the two badges change visibility.
        m_UpgradeGrid.Reposition();
    }

    public void UpdateRevivalPoint()
    {
        // The badge shows only when RevivalPoint is above zero.
        m_CanUpgradePoint.SetActive((GameManager.Instance.UserInfo.RevivalPoint > 0));
    }

    public void UpdateAutoLabel()
    {
        m_UILabelAutoCount.text = GameManager.Instance.UserInfo.AutoCount.ToString();
    }

    /// <summary>
    /// percent is written straight to the slider, so callers pass a fraction from 0 to 1. The
    /// condition label is shared with UpdateAutoUse.
    /// </summary>
    public void UpdateAutoSave(float percent, long CurrentCount)
    {
        m_UILabelAutoCondition.text = CurrentCount.ToString();
        m_UISliderAutoGet.value = percent;
    }

    /// <summary>
    /// The remaining time is shown as minutes:seconds. Example: CurrentTime 75.3 casts to 75, which
    /// gives min 1 and sec 15.3, so the label reads "1:15.3". With FullTime 120 the slider reads
    /// 0.6275.
    /// </summary>
    public void UpdateAutoUse(float FullTime, float CurrentTime)
    {
        // The cast applies to CurrentTime before the division, so this is integer division.
        int min = (int)CurrentTime / 60;
        float sec = CurrentTime % 60;

        m_UILabelAutoCondition.text = min.ToString("0") + ":" + sec.ToString("00.0");
        m_UISliderAutoUse.value = CurrentTime / FullTime;
    }

    /// <summary>
    /// true shows the running state: effect hand and use slider on, normal hand and get slider off,
    /// and the auto button disabled. false shows the reverse.
    /// </summary>
    public void AutoTouchActiveToggle(bool effect)
    {
        m_AutoHandEffect.gameObject.SetActive(effect);
        m_UISliderAutoUse.gameObject.SetActive(effect);

        m_AutoHandNormal.gameObject.SetActive(!effect);
        m_UISliderAutoGet.gameObject.SetActive(!effect);
        m_UIButtonAutoTouch.isEnabled = !effect;
    }

    public void AutoContinueToggle(bool active)
    {
        m_AutoContinueOn.gameObject.SetActive(active);
    }

    /// <summary>
    /// Stopping by name first means a repeated call restarts the flash, instead of leaving an older
    /// coroutine to tween back partway through the new flash.
    /// </summary>
    public void AutoLabelAnim()
    {
        StopCoroutine("AutoLabelAnimCoroutine");
        StartCoroutine("AutoLabelAnimCoroutine");
    }

    private IEnumerator AutoLabelAnimCoroutine()
    {
        TweenColor.Begin(m_AutoContinueOff.gameObject, m_AutoContinueAnimDuration, m_AutoContinueAnimTargetColor);

        yield return new WaitForSeconds(m_AutoContinueAnimDuration);

        TweenColor.Begin(m_AutoContinueOff.gameObject, m_AutoContinueAnimDuration, m_AutoContinueAnimOriginColor);
    }

    /// <summary>
    /// The label shows the Idx of the table row fetched for the user's level, and the slider shows
    /// EXP against that row's Exp. Example: EXP 30 and row Exp 120 give 0.25.
    /// </summary>
    public void UpdateFestivalLevel()
    {
        int userFestivalLevel = GameManager.Instance.UserInfo.FestivalLevel;
        long userFestivalExp = GameManager.Instance.UserInfo.FestivalEXP;

        TBFestivalLevel levelFestivalLevel = TableManager.Instance.GetFestivalLevel(userFestivalLevel);
        m_UILabelFestivalLevel.text = levelFestivalLevel.Idx.ToString();
        // The cast to float comes before the division; without it long division would give 0 for
        // any EXP below Exp.
        m_UISliderFestivalExp.value = (float)userFestivalExp / levelFestivalLevel.Exp;
    }

    public void UpdateFestivalCount()
    {
        // A FestivalPoint of zero hides the counter; the text is written only while the counter is
        // shown.
        bool active = GameManager.Instance.UserInfo.FestivalPoint > 0;
        m_FestivalCount.gameObject.SetActive(active);
        if(m_FestivalCount.gameObject.activeSelf)
            m_FestivalCount.text = GameManager.Instance.UserInfo.FestivalPoint.ToString();
    }

    /// <summary>
    /// Closes the festival popup first; any other open popups are left as they are.
    /// </summary>
    public void PopGameTip()
    {
        CloseFestival();

        m_UIGameTip.gameObject.SetActive(true);
        m_UIGameTip.Popup(true);
    }

    private void CloseGameTip()
    {
        m_UIGameTip.Popup(false);
    }

    public void PopFestivalLevelList()
    {
        CloseFestival();

        m_UIFestivalLevelEffect.gameObject.SetActive(true);
        m_UIFestivalLevelEffect.Popup(true);
    }

    private void CloseFestivalLevelList()
    {
        m_UIFestivalLevelEffect.Popup(false);
    }

    /// <summary>
    /// Unlike the other Pop methods it calls CloseAll, which closes the highest-priority open popup
    /// rather than just the festival popup.
    /// </summary>
    public void PopMission()
    {
        CloseAll();

        m_UIMission.gameObject.SetActive(true);
        m_UIMission.Popup(true);
    }

    private void CloseMission()
    {
        m_UIMission.Popup(false);
    }

    private void PopArdor()
    {
        CloseFestival();

        m_UIArdor.gameObject.SetActive(true);
        m_UIArdor.Popup(true);
    }

    private void CloseArdor()
    {
        m_UIArdor.Popup(false);
    }

    /// <summary>
    /// Works as a toggle: a call while the festival popup is open closes it instead.
    /// </summary>
    public void PopFestival()
    {
        if(m_FestivalPopIsOn)
        {
            CloseFestival();
            m_FestivalPopIsOn = false;
        }
        else
        {
            m_FestivalPopIsOn = true;

            m_UIFestival.gameObject.SetActive(true);
            m_UIFestival.Popup(true);
        }
    }

    /// <summary>
    /// Does nothing when the flag is false, so the other Pop methods can call it without checking.
    /// </summary>
    public void CloseFestival()
    {
        if(m_FestivalPopIsOn)
        {
            m_UIFestival.Popup(false);
            m_FestivalPopIsOn = false;
        }
    }

    /// <summary>
    /// Only adds to the total; the label appears on the next ClosePop. Example: +5 and +7 while the
    /// upgrade menu is open show as a single "12" when it closes.
    /// </summary>
    public void AdditiveArdorPoint(long additive)
    {
        m_AdditiveArdorPoint += additive;
    }

    /// <summary>
    /// Clears the total, then spawns "UILabelArdorPoint" at the start point and moves it to the end
    /// point while fading it over m_ArdorLabelAnimTime. EndLabelAnim then returns it to the pool.
    /// </summary>
    private void UpdateArdorPointLabelAnim(long additive)
    {
        m_AdditiveArdorPoint = 0;

        Vector3 animStartPoint = m_ArdorAnimStartPoint.position;
        Vector3 animEndPoint = m_ArdorAnimEndPoint.position;


        UILabel coinLabel = SpawnManager.Instance.Spawn("UI", "UILabelArdorPoint", DirectoryPath.Prefabs_UI, m_PrefabPreSpawnPoint).GetComponent<UILabel>();
        coinLabel.transform.localScale = Vector3.one;
        coinLabel.alpha = 1;
        coinLabel.text = additive.ToString();
        coinLabel.transform.position = animStartPoint;

        Hashtable ht = new Hashtable();
        ht.Add("position", animEndPoint);
        ht.Add("time", m_ArdorLabelAnimTime);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("oncomplete", "EndLabelAnim");
        ht.Add("oncompleteparams", coinLabel.transform);
        ht.Add("oncompletetarget", this.gameObject);

        iTween.MoveTo(coinLabel.gameObject, ht);
        TweenAlpha.Begin(coinLabel.gameObject, m_ArdorLabelAnimTime, 0);

        // The header is updated after the same delay, so the total changes when the floating label
        // arrives.
        StartCoroutine("UpdateArdorPointLabel");
    }

    /// <summary>
    /// Shows the current PassionPoint from UserInfo, not the added amount.
    /// </summary>
    private IEnumerator UpdateArdorPointLabel()
    {
        yield return new WaitForSeconds(m_ArdorLabelAnimTime);
        m_UILabelUserArdorPoint.text = GameManager.Instance.UserInfo.PassionPoint.ToString();
    }

    public void SetArdorPointLabel()
    {
        m_UILabelUserArdorPoint.text = GameManager.Instance.UserInfo.PassionPoint.ToString();
    }

    public void UpdateRubyPointLabel()
    {
        m_UILabelUserRubyPoint.text = GameManager.Instance.UserInfo.Ruby.ToString();
    }

    private void PopOption()
    {
        CloseFestival();

        m_UIOption.gameObject.SetActive(true);
        m_UIOption.Popup(true);
    }

    private void CloseOption()
    {
        m_UIOption.Popup(false);
    }

    /// <summary>
    /// Records the target for ClosePop and GetPopupEscape; only the upgrade and resurrection menus
    /// switch the BGM.
    /// </summary>
    private void PopUpgrade(UIMenu target)
    {
        CloseFestival();

        m_LastPopTr = target;

        target.gameObject.SetActive(true);
        target.Popup(true);

        if(target == m_UIUpgrade)
        {
            SoundManager.Instance.PlayBGM("UpgradeBGM");
        }
        else if(target == m_UIResurrection)
        {
            SoundManager.Instance.PlayBGM("PointBGM");
        }
    }

    /// <summary>
    /// Restores the game BGM unless playGameBGM is false, closes the last PopUpgrade menu, plays
    /// any pending additive label and calls SetCamera(false). m_LastPopTr is not cleared, so a
    /// later call closes the same menu again.
    /// </summary>
    private void ClosePop(bool playGameBGM = true)
    {
        if(playGameBGM)
            GameManager.Instance.GameController.PlayGameBGM();

        // A Unity object tests false when it is null or destroyed.
        if(m_LastPopTr)
            m_LastPopTr.Popup(false);

        if(m_AdditiveArdorPoint > 0)
            UpdateArdorPointLabelAnim(m_AdditiveArdorPoint);

        GameManager.Instance.GameController.SetCamera(false);
    }

    /// <summary>
    /// An empty title is replaced with the "Name_Message_English" caption. Unlike most Pop methods
    /// it leaves the other popups open.
    /// </summary>
    public void PopTextMessage(string text, string title = "", string subText = "", string subTitle = "", string anim = "idle", EventDelegate okEvent = null, bool select = false, EventDelegate cancelEvent = null)
    {
        if(title == string.Empty)
            title = TableManager.Instance.GetCaption("Name_Message_English");

        m_UITextMessage.gameObject.SetActive(true);
        m_UITextMessage.GetComponent<UITextMessage>().PopMessage(text, title, subText, subTitle, anim, okEvent, select, cancelEvent);
    }

    /// <summary>
    /// The NPC is moved back under m_RootUI and hidden before the message closes.
    /// </summary>
    private void CloseTextMessage(bool playGameBGM = true)
    {
        if(m_NPC != null)
        {
            m_NPC.parent = m_RootUI;
            m_NPC.gameObject.SetActive(false);
        }
        m_UITextMessage.GetComponent<UITextMessage>().CloseMessage();
    }

    /// <summary>
    /// Closes popups directly rather than through the priority chain, stops the BGM, plays the
    /// "CityFail" sound, shows the image message and takes a screenshot.
    /// </summary>
    public void PopImageMessage(string caption = "CityFail_C_01", string discription = "CityFail_D_01", string image = "OTL")
    {
        CloseFestival();
        // false keeps ClosePop from starting the game BGM just before StopBGM. It still calls
        // SetCamera(false) and plays any pending additive label.
        ClosePop(false);
        CloseTextMessage(false);
        CloseOption();
        CloseGameTip();

        SoundManager.Instance.StopBGM();
        SoundManager.Instance.PlayOneShot("CityFail");

        m_UIImageMessage.gameObject.SetActive(true);
        m_UIImageMessage.GetComponent<UIImageMessage>().PopMessage(caption, discription, image);

        // The 0.3 s wait in ScreenShot lets the message draw before the capture.
        StartCoroutine("ScreenShot");
    }

    private IEnumerator ScreenShot()
    {
        yield return new WaitForSeconds(0.3f);
        // The file name comes from GameManager.ScreenShotFileName.
        Application.CaptureScreenshot(GameManager.Instance.ScreenShotFileName);
    }

    /// <summary>
    /// Closing this message also calls RestartGame(true), including when GetPopupEscape triggers
    /// the close.
    /// </summary>
    public void CloseImageMessage()
    {
        m_UIImageMessage.GetComponent<UIImageMessage>().CloseMessage();
        GameManager.Instance.GameController.RestartGame(true);
    }

    /// <summary>
    /// Works in two steps. Calls with up false create or reuse one label at the start point and
    /// update its text; a call with up true sends that label off and clears m_UILabelStock.
    /// Example: calls with 10 and 20 show one label reading 10 and then 20, and a call with 30 and
    /// up true flies and fades it.
    /// </summary>
    public void TimeresultCoinLabelUp(long value, bool up = false)
    {
        Vector3 animStartPoint = m_TimeResultAnimStartPoint.position;
        Vector3 animEndPoint = m_TimeResultAnimEndPoint.position;

        UILabel coinLabel = null;

        if (m_UILabelStock == null)
        {
            coinLabel = SpawnManager.Instance.Spawn("UI", "UICoinLabel2", DirectoryPath.Prefabs_UI, m_PrefabPreSpawnPoint).GetComponent<UILabel>();
            coinLabel.transform.localScale = Vector3.one;
            coinLabel.alpha = 1;
            coinLabel.text = value.ToString();
            coinLabel.transform.position = animStartPoint;
            m_UILabelStock = coinLabel;
        }
        else
        {
            coinLabel = m_UILabelStock;
            coinLabel.alpha = 1;
            coinLabel.transform.position = animStartPoint;
            coinLabel.text = value.ToString();
        }

        if (up)
        {
            // Cleared before the tween starts, so the next call spawns a fresh label while this
            // one goes to EndLabelAnim.
            m_UILabelStock = null;

            Hashtable ht = new Hashtable();
            ht.Add("position", animEndPoint);
            ht.Add("time", m_TimeResultLabelAnimTime);
            ht.Add("easetype", iTween.EaseType.linear);
            ht.Add("oncomplete", "EndLabelAnim");
            ht.Add("oncompleteparams", coinLabel.transform);
            ht.Add("oncompletetarget", this.gameObject);

            iTween.MoveTo(coinLabel.gameObject, ht);
            TweenAlpha.Begin(coinLabel.gameObject, m_TimeResultLabelAnimTime, 0);
        }
    }

    /// <summary>
    /// Uses the same reuse-then-send pattern as TimeresultCoinLabelUp, with m_UILabelTax and the
    /// tax points and time.
    /// </summary>
    public void TaxCoinLabelUp(long value, bool up = false)
    {
        Vector3 animStartPoint = m_TaxLabelPoint.position;
        Vector3 animEndPoint = m_TaxLabelAnimEndPoint.position;

        UILabel coinLabel;

        if(m_UILabelTax == null)
        {
            coinLabel = SpawnManager.Instance.Spawn("UI", "UICoinLabel", DirectoryPath.Prefabs_UI, m_PrefabPreSpawnPoint).GetComponent<UILabel>();
            coinLabel.transform.localScale = Vector3.one;
            coinLabel.alpha = 1;
            coinLabel.text = value.ToString();
            coinLabel.transform.position = animStartPoint;
            m_UILabelTax = coinLabel;
        }
        else
        {
            coinLabel = m_UILabelTax;
            coinLabel.alpha = 1;
            coinLabel.transform.position = animStartPoint;
            coinLabel.text = value.ToString();
        }

        if (up)
        {
            m_UILabelTax = null;

            Hashtable ht = new Hashtable();
            ht.Add("position", animEndPoint);
            ht.Add("time", m_TaxLabelAnimTime);
            ht.Add("easetype", iTween.EaseType.linear);
            ht.Add("oncomplete", "EndLabelAnim");
            ht.Add("oncompleteparams", coinLabel.transform);
            ht.Add("oncompletetarget", this.gameObject);

            iTween.MoveTo(coinLabel.gameObject, ht);
            TweenAlpha.Begin(coinLabel.gameObject, m_TaxLabelAnimTime, 0);
        }
    }

    /// <summary>
    /// currentTime becomes the fillAmount, so it is a fraction from 0 to 1. The default enable
    /// false disables the button.
    /// </summary>
    public void SetTimeEvent(float currentTime, bool enable = false)
    {
        m_UISpriteTimeEvent.fillAmount = currentTime;
        m_UIButtonTimeEvent.isEnabled = enable;
    }

    /// <summary>
    /// The first call after the intro flag is rearmed shows the logo and progress label and scales
    /// the ratio label from 0 to 1. Later calls only update the fill until enable is true, which
    /// hides the progress label and rearms the intro.
    /// </summary>
    public void SetFestivalEvent(float currentTime, bool enable = false)
    {
        m_UISpriteFestival.fillAmount = currentTime;
        m_UIButtonFestival.isEnabled = enable;

        if (m_FestivalLogoAnim)
        {
            m_FestivalLogoAnim = false;
            m_FestivalLogo.SetActive(true);
            m_UILableFestvialProgress.gameObject.SetActive(true);
            // The caption is used as a format string with FestivalRatio as argument 0.
            m_UILableFestvialProgress.text = string.Format(TableManager.Instance.GetCaption("Festival_Progress"), GameManager.Instance.AdjustMent.FestivalRatio);
            
            Hashtable ht = new Hashtable();
            ht.Add("scale", Vector3.one);
            ht.Add("time", m_FestivalAnimTime);
            ht.Add("easetype", iTween.EaseType.linear);
            // When the scale finishes, EndFestivalLabelAnim hides the label and logo again.
            ht.Add("oncomplete", "EndFestivalLabelAnim");
            ht.Add("oncompletetarget", this.gameObject);

            iTween.ScaleTo(m_UILabelFestivalRatio, ht);



            m_UILabelRatioStartFestivals.text = TableManager.Instance.GetCaption("Name_Festival") + " " + TableManager.Instance.GetCaption("Name_Start");

            m_UILabelRatio.text = TableManager.Instance.GetCaption("Name_Ratio");

            m_UILabelRatioPoint.text = GameManager.Instance.AdjustMent.FestivalRatio.ToString();
        }

        if(enable)
        {
            m_UILableFestvialProgress.gameObject.SetActive(false);
            m_FestivalLogoAnim = true;       
        }
    }

    /// <summary>
    /// Holds for 1.2 s, then shrinks the ratio label to zero and hides the logo; the progress label
    /// stays until SetFestivalEvent gets enable.
    /// </summary>
    IEnumerator EndFestivalLabelAnim()
    {
        yield return new WaitForSeconds(1.2f);
        m_UILabelFestivalRatio.transform.localScale = Vector3.zero;
        m_FestivalLogo.SetActive(false);
    }

    /// <summary>
    /// Spawns a new label on every call, with no reuse. tax changes only the start and end points.
    /// </summary>
    public void CoinLabelUp(long value, bool tax = false)
    {
        Vector3 animStartPoint = m_TapLabelPoint.position;
        Vector3 animEndPoint = m_TapLabelAnimEndPoint.position;

        if(tax)
        {
            animStartPoint = m_TaxLabelPoint.position;
            animEndPoint = m_TaxLabelAnimEndPoint.position;
        }

        UILabel coinLabel = SpawnManager.Instance.Spawn("UI", "UICoinLabel", DirectoryPath.Prefabs_UI, m_PrefabPreSpawnPoint).GetComponent<UILabel>();
        coinLabel.transform.localScale = Vector3.one;
        coinLabel.alpha = 1;
        coinLabel.text = value.ToString();
        coinLabel.transform.position = animStartPoint;

        Hashtable ht = new Hashtable();
        ht.Add("position", animEndPoint);
        ht.Add("time", m_TapLabelAnimTime);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("oncomplete", "EndLabelAnim");
        ht.Add("oncompleteparams", coinLabel.transform);
        ht.Add("oncompletetarget", this.gameObject);

        iTween.MoveTo(coinLabel.gameObject, ht);
        TweenAlpha.Begin(coinLabel.gameObject, m_TapLabelAnimTime, 0);
    }

    public void TotalGoldLabelUpdate()
    {
        m_UILabelTotalGold.text = GameManager.Instance.UserInfo.TotalGold.ToString();
    }
    /// <summary>
    /// Shows the points still needed, floored at 0, and the progress fraction, capped at 1.
    /// Example: needPoint 1000 and EXP 250 give "750", slider 0.25 and "25"; EXP 1200 gives "0",
    /// slider 1.0 and "100".
    /// </summary>
    public void UILabelUpdateEXP(long needPoint)
    {
        long point = needPoint - GameManager.Instance.UserInfo.EXP;
        if(point < 0)
            point = 0;
        m_UILabelPopulation.text = point.ToString();

        float sliderValue = (float)GameManager.Instance.UserInfo.EXP / needPoint;
        if(sliderValue > 1.0f)
            sliderValue = 1.0f;

        // A bar above 0.99 while points are still owed is pinned to 0.99, so the bar and percent
        // never read 100% before the target is met. Example: EXP 999 of 1000 gives 0.999, which is
        // held at 0.99 and shows "99".
        if(sliderValue > 0.99f && point > 0)
        {
            sliderValue = 0.99f;
        }

        m_UISliderPopulation.value = sliderValue;
        m_UILabelPopulationPercent.text = (sliderValue * 100).ToString("00");
    }

    /// <summary>
    /// Receives the label's Transform through oncompleteparams. It resets the local position, then
    /// returns the label to the pool; all four floating-label methods finish here.
    /// </summary>
    private void EndLabelAnim(Transform obj)
    {
        obj.transform.localPosition = Vector3.zero;
        SpawnManager.Instance.DeSpawn("UI", obj, true, m_PrefabPreSpawnPoint);
    }

    public void SetUILabeCityLevel(int level)
    {
        m_UILabelCityLevel.text = level.ToString();
    }

    public void SetUILabelUserName(string name)
    {
        m_UILabelUserName.text = name;
    }

    public void SetUILabelRevivalCount(long count)
    {
        m_UILabelRevivalCount.text = count.ToString();
    }

    /// <summary>
    /// A message is accepted when no banner cycle is running, or when it is forced and no forced
    /// message is already showing. Example: a forced message replaces a normal one that is on
    /// screen; a second forced message, or any normal message, is ignored during that cycle. time
    /// -1 picks m_DefaultSimpleMessageOnTime.
    /// </summary>
    public void SimpleMessage(string text, float time = -1, bool byForce = false, float delay = 3.0f)
    {
        SimpleMessage simpleMessage = new SimpleMessage();

        if ((byForce && !m_AlreadyByforce) || !m_NPCAnimIsOn)
        {
            simpleMessage.m_Message = text;
            if (time == -1)
                time = m_DefaultSimpleMessageOnTime;

            simpleMessage.m_OnTime = time;
            simpleMessage.m_Byforce = byForce;
            simpleMessage.m_Dealy = delay;

            // An accepted normal message sets this back to false.
            m_AlreadyByforce = byForce;
            m_NPCAnimIsOn = true;
            // Stopping by name lets a forced message cut in. The stopped cycle never reaches its
            // own flag resets, which is why the flags are set here.
            StopCoroutine("SimpleMessageOn");
            StartCoroutine("SimpleMessageOn", simpleMessage);
        }
    }

    /// <summary>
    /// Sets the text after the frame ends, then slides on, holds, slides off, clears the forced
    /// flag, waits the delay and reopens the gate. With the defaults a normal message can follow
    /// only after 1 + 2.5 + 1 + 3 = 7.5 s.
    /// </summary>
    IEnumerator SimpleMessageOn(SimpleMessage simpleMessage)
    {
        yield return new WaitForEndOfFrame();
        m_UILabelSimpleMessage.text = simpleMessage.m_Message;

        Hashtable ht = new Hashtable();
        ht.Add("position", m_SimpleMessagePosOn.position);
        ht.Add("time", m_SimpleMessageMoveSpeed);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("name", "simpleOn");

        iTween.MoveTo(m_SimpleMessage.gameObject, ht);

        yield return new WaitForSeconds(m_SimpleMessageMoveSpeed);
        yield return new WaitForSeconds(simpleMessage.m_OnTime);

         ht = new Hashtable();
        ht.Add("position", m_SimpleMessagePosOff.position);
        ht.Add("time", m_SimpleMessageMoveSpeed);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("name", "simpleOff");

        iTween.MoveTo(m_SimpleMessage.gameObject, ht);
        yield return new WaitForSeconds(m_SimpleMessageMoveSpeed);
        if(simpleMessage.m_Byforce)
            m_AlreadyByforce = false;

        yield return new WaitForSeconds(simpleMessage.m_Dealy);
        m_NPCAnimIsOn = false;
    }

    private void Update()
    {
    }
}
