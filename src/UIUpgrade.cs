/*
 * Drives an upgrade popup with five rows: city level, PR, tap boost, tax boost and time event.
 * Init hides the object. Popup(true) binds each row's button by method name to GameController and
 * the close button to UIManager, sets the guide text, then fills every row's labels through
 * CityLevelButtonSet. Each row reads the player's level and gold from
 * GameManager.Instance.UserInfo and level rows from TableManager. Popup(false) deactivates the
 * object.
 */
using UnityEngine;


public class UIUpgrade : UIMenu 
{
    /// <summary>
    /// Each button transform needs child labels named UILabelTitle, UILabelLevelPoint,
    /// UILabelCostPoint and UILabelDiscription, which CityLevelButtonSet finds by name.
    /// </summary>
    public Transform m_CityLevelUpgradeButton;
    public Transform m_PRLevelUpgradeButton;
    public Transform m_TapBoostUpgradeButton;
    public Transform m_TaxBoostUpgradeButton;
    public Transform m_TimeEventUpgradeButton;

    public Transform m_CloseButton;
    /// <summary>
    /// Init overwrites this with the component's own GameObject, replacing any inspector value.
    /// </summary>
    public GameObject m_Go;

    public UILabel m_GuideLabel;

    /// <summary>
    /// Left empty, so the base class Awake is not called from here.
    /// </summary>
    public override void Awake()
    {

    }

    /// <summary>
    /// Popup(false) uses m_Go, so m_Go must already be set when Popup(false) runs.
    /// </summary>
    public override void Init()
    {
        m_Go = gameObject;
        m_Go.SetActive(false);
    }

    public override void Popup(bool on)
    {
        if (on)
        {
            // 도시 레벨 업그레이드 버튼 설정
            MUtil.AddNGUIButtonOnClickEvent(m_CityLevelUpgradeButton, GameManager.Instance.GameController, "TryCityLevelUp");
            // Handlers are bound by method name string, so these strings must match the method
            // names on GameController.
            MUtil.AddNGUIButtonOnClickEvent(m_PRLevelUpgradeButton, GameManager.Instance.GameController, "TryPRLevelUp");
            MUtil.AddNGUIButtonOnClickEvent(m_TapBoostUpgradeButton, GameManager.Instance.GameController, "TryTapBoostLevelUp");
            MUtil.AddNGUIButtonOnClickEvent(m_TaxBoostUpgradeButton, GameManager.Instance.GameController, "TryTaxBoostLevelUp");
            MUtil.AddNGUIButtonOnClickEvent(m_TimeEventUpgradeButton, GameManager.Instance.GameController, "TryTimeEventLevelUp");

            // The close button calls ClosePop with a bool argument of true.
            MUtil.AddNGUIButtonOnClickEvent(m_CloseButton, GameManager.Instance.UIManager, "ClosePop", typeof(bool), true);
            m_GuideLabel.text = TableManager.Instance.GetCaption("Guide_Investment", string.Empty);
            
            // Labels are recomputed on each open, so they reflect the gold and levels of that
            // moment.
            CityLevelButtonSet();
        }
        else
        {
            // Only the closing path deactivates the object; on is false here.
            m_Go.SetActive(on);
        }
    }

    /// <summary>
    /// Every row follows one pattern. It fetches the row for the current level and its cost. If the
    /// cost exceeds TotalGold, it prefixes the NGUI red color tag. If there is no next-level row,
    /// the level is at maximum and the description shows the max-level message; otherwise the cost
    /// digits are appended. Example: cost 1500 with 1000 gold shows "[ff0000]1500"; with 2000 gold
    /// it shows "1500". At maximum level the cost label has no number, only the tag or nothing.
    /// </summary>
    public void CityLevelButtonSet()
    {
        string costColor = "[ff0000]";

        string message = TableManager.Instance.GetCaption("Msg_UPe_Level_Max", string.Empty);
        // Line breaks are removed from the max-level caption before it is reused as a row
        // description.
        message = message.Replace("\n", string.Empty);

        string description = string.Empty;
        string levelPoint = string.Empty;

        // cityPointData.Idx is shown as the city level and is also the threshold the other four
        // rows compare their CityLevel requirement against.
        TBCityLevel cityPointData = TableManager.Instance.GetCityLevel(GameManager.Instance.UserInfo.CityLevel);
        long cost = TableManager.Instance.GetCityLevel(GameManager.Instance.UserInfo.CityLevel).Cost;
        // Only the city and PR rows subtract a discount before the gold check. Example: a cost of
        // 1000 with a discount of 200 compares 800 against gold.
        cost -= GameManager.Instance.GetCityUpDiscount(cost);

        if (cost > GameManager.Instance.UserInfo.TotalGold)
        {
            levelPoint = costColor;
        }

        bool isCity = true;

        // A missing next-level row means the city is at its maximum level.
        if (TableManager.Instance.GetCityLevel(GameManager.Instance.UserInfo.CityLevel + 1) == null)
        {
            isCity = false;
        }

        if (isCity)
        {
            // Appending a long to the string writes its decimal digits after any color tag.
            levelPoint += cost;
            description = TableManager.Instance.GetCaption(cityPointData.Caption, string.Empty);
        }
        else
        {
            description = message;
        }

        MUtil.FindChildCompoenet<UILabel>(m_CityLevelUpgradeButton, "UILabelTitle").text = TableManager.Instance.GetCaption("Name_City_English", string.Empty);
        // The level label shows the Idx of the fetched row, not the raw UserInfo value.
        MUtil.FindChildCompoenet<UILabel>(m_CityLevelUpgradeButton, "UILabelLevelPoint").text = cityPointData.Idx.ToString();
        MUtil.FindChildCompoenet<UILabel>(m_CityLevelUpgradeButton, "UILabelCostPoint").text = levelPoint;
        MUtil.FindChildCompoenet<UILabel>(m_CityLevelUpgradeButton, "UILabelDiscription").text = description;


        string PRdescription = string.Empty;
        string PRlevelPoint = string.Empty;

        TBPRLevel PRPointData = TableManager.Instance.GetPRLevel(GameManager.Instance.UserInfo.PRLevel);
        long PRcost = TableManager.Instance.GetPRLevel(GameManager.Instance.UserInfo.PRLevel).Cost;

        PRcost -= GameManager.Instance.GetPRUpDiscount(PRcost);

        if (PRcost > GameManager.Instance.UserInfo.TotalGold)
        {
            PRlevelPoint = costColor;
        }

        bool isPR = true;

        if (TableManager.Instance.GetPRLevel(GameManager.Instance.UserInfo.PRLevel + 1) == null)
        {
            isPR = false;
        }

        if (isPR)
        {
            PRlevelPoint += PRcost;

            // If this PR level requires a higher city level than the current one, the description
            // names that required level instead of the row caption. Example: a requirement of 5
            // with city Idx 3 formats the Upgrade_ShortLevel caption with 5.
            if (PRPointData.CityLevel > cityPointData.Idx)
            {
                PRdescription = string.Format(TableManager.Instance.GetCaption("Upgrade_ShortLevel", string.Empty), PRPointData.CityLevel);
            }
            else
            {
                PRdescription = TableManager.Instance.GetCaption(PRPointData.Caption, string.Empty);
            }
        }
        else
        {
            PRdescription = message;
        }



        MUtil.FindChildCompoenet<UILabel>(m_PRLevelUpgradeButton, "UILabelTitle").text = TableManager.Instance.GetCaption("Name_PR_English", string.Empty);
        MUtil.FindChildCompoenet<UILabel>(m_PRLevelUpgradeButton, "UILabelLevelPoint").text = PRPointData.Idx.ToString();
        MUtil.FindChildCompoenet<UILabel>(m_PRLevelUpgradeButton, "UILabelCostPoint").text = PRlevelPoint;
        MUtil.FindChildCompoenet<UILabel>(m_PRLevelUpgradeButton, "UILabelDiscription").text = PRdescription;

        string TAPdescription = string.Empty;
        string TAPlevelPoint = string.Empty;

        // The tap boost row repeats the PR pattern without any discount.
        TBTapBoosterLevel TapPointData = TableManager.Instance.GetTapBoosterLevel(GameManager.Instance.UserInfo.TapBoosLevel);
        long Tapcost = TableManager.Instance.GetTapBoosterLevel(GameManager.Instance.UserInfo.TapBoosLevel).Cost;
        if (Tapcost > GameManager.Instance.UserInfo.TotalGold)
        {
            TAPlevelPoint = costColor;
        }

        bool isTap = true;

        if (TableManager.Instance.GetTapBoosterLevel(GameManager.Instance.UserInfo.TapBoosLevel + 1) == null)
        {
            isTap = false;
        }

        if (isTap)
        {
            TAPlevelPoint += Tapcost;

            // This uses the same city-level gate as the PR row, against cityPointData.Idx.
            if (TapPointData.CityLevel > cityPointData.Idx)
            {
                TAPdescription = string.Format(TableManager.Instance.GetCaption("Upgrade_ShortLevel", string.Empty), TapPointData.CityLevel);
            }
            else
            {
                TAPdescription = TableManager.Instance.GetCaption(TapPointData.Caption, string.Empty);
            }
        }
        else
        {
            TAPdescription = message;
        }

        MUtil.FindChildCompoenet<UILabel>(m_TapBoostUpgradeButton, "UILabelTitle").text = TableManager.Instance.GetCaption("Name_Tap_English", string.Empty);
        MUtil.FindChildCompoenet<UILabel>(m_TapBoostUpgradeButton, "UILabelLevelPoint").text = TapPointData.Idx.ToString();
        MUtil.FindChildCompoenet<UILabel>(m_TapBoostUpgradeButton, "UILabelCostPoint").text = TAPlevelPoint;
        MUtil.FindChildCompoenet<UILabel>(m_TapBoostUpgradeButton, "UILabelDiscription").text = TAPdescription;

        string TAXdescription = string.Empty;
        string TAXlevelPoint = string.Empty;

        // The tax boost row repeats the same pattern without a discount.
        TBTaxBoosterLevel TaxPointData = TableManager.Instance.GetTaxBoosterLevel(GameManager.Instance.UserInfo.TaxBoosLevel);
        long Taxcost = TableManager.Instance.GetTaxBoosterLevel(GameManager.Instance.UserInfo.TaxBoosLevel).Cost;
        if (Taxcost > GameManager.Instance.UserInfo.TotalGold)
        {
            TAXlevelPoint = costColor;
        }

        bool isTax = true;

        if (TableManager.Instance.GetTaxBoosterLevel(GameManager.Instance.UserInfo.TaxBoosLevel + 1) == null)
        {
            isTax = false;
        }

        if (isTax)
        {
            TAXlevelPoint += Taxcost;

            if (TaxPointData.CityLevel > cityPointData.Idx)
            {
                TAXdescription = string.Format(TableManager.Instance.GetCaption("Upgrade_ShortLevel", string.Empty), TaxPointData.CityLevel);
            }
            else
            {
                TAXdescription = TableManager.Instance.GetCaption(TaxPointData.Caption, string.Empty);
            }
        }
        else
        {
            TAXdescription = message;
        }

        MUtil.FindChildCompoenet<UILabel>(m_TaxBoostUpgradeButton, "UILabelTitle").text = TableManager.Instance.GetCaption("Name_Tax_English", string.Empty);
        MUtil.FindChildCompoenet<UILabel>(m_TaxBoostUpgradeButton, "UILabelLevelPoint").text = TaxPointData.Idx.ToString();
        MUtil.FindChildCompoenet<UILabel>(m_TaxBoostUpgradeButton, "UILabelCostPoint").text = TAXlevelPoint;
        MUtil.FindChildCompoenet<UILabel>(m_TaxBoostUpgradeButton, "UILabelDiscription").text = TAXdescription;

        string STKdescription = string.Empty;
        string STKlevelPoint = string.Empty;

        // The time event row repeats the same pattern without a discount; its title key is
        // Name_Stock.
        TBTimeResult STKPointData = TableManager.Instance.GetTimeResult(GameManager.Instance.UserInfo.TimeResultLevel);
        long STKcost = TableManager.Instance.GetTimeResult(GameManager.Instance.UserInfo.TimeResultLevel).Cost;
        if (STKcost > GameManager.Instance.UserInfo.TotalGold)
        {
            STKlevelPoint = costColor;
        }

        bool isSTK = true;

        if (TableManager.Instance.GetTimeResult(GameManager.Instance.UserInfo.TimeResultLevel + 1) == null)
        {
            isSTK = false;
        }

        if (isSTK)
        {
            STKlevelPoint += STKcost;

            // The time event upgrade is also gated by the required city level.
            if (STKPointData.CityLevel > cityPointData.Idx)
            {
                STKdescription = string.Format(TableManager.Instance.GetCaption("Upgrade_ShortLevel", string.Empty), STKPointData.CityLevel);
            }
            else
            {
                STKdescription = TableManager.Instance.GetCaption(STKPointData.Caption, string.Empty);
            }
        }
        else
        {
            STKdescription = message;
        }

        MUtil.FindChildCompoenet<UILabel>(m_TimeEventUpgradeButton, "UILabelTitle").text = TableManager.Instance.GetCaption("Name_Stock", string.Empty);
        MUtil.FindChildCompoenet<UILabel>(m_TimeEventUpgradeButton, "UILabelLevelPoint").text = STKPointData.Idx.ToString();
        MUtil.FindChildCompoenet<UILabel>(m_TimeEventUpgradeButton, "UILabelCostPoint").text = STKlevelPoint;
        MUtil.FindChildCompoenet<UILabel>(m_TimeEventUpgradeButton, "UILabelDiscription").text = STKdescription;
    }
    /// <summary>
    /// Only forwards to the base class Start.
    /// </summary>
    public override void Start()
    {
        base.Start();
    }

}
