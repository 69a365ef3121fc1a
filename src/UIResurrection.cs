/*
 * Displays the revival point balance and five upgrade buttons, each showing the current level, the
 * current bonus percent and the gain at the next level. Init sets the point heading, wires the
 * close button to the UI manager's ClosePop with true, and then hides the object. Each Popup(true)
 * refreshes the point total through the UI manager, writes the guide texts and the balance, and
 * then runs the five SetButton methods. Each SetButton method binds its button to a game
 * controller upgrade method and reads its values from TableManager.GetRevivalByType, using the
 * matching level in UserInfo.
 */
using UnityEngine;

public class UIResurrection : UIMenu
{
    public UnityEngine.Transform m_CloseButton;

    public UILabel m_GuideTop;
    public UILabel m_GuideBottom;

    public UILabel m_Point;
    public UILabel m_PointValue;

    /// <summary>
    /// These are the upgrade buttons. Each has child labels named UILabelCaption,
    /// UILabelDiscription, UILabelCurrentPoint, UILabelPercent, UILabelDifference and
    /// UILabelEffect, which the SetButton methods fill by name.
    /// </summary>
    public UnityEngine.Transform m_RivivalUpCity;
    public UnityEngine.Transform m_RivivalUpPR;
    public UnityEngine.Transform m_RivivalUpTap;
    public UnityEngine.Transform m_RivivalUpTax;
    public UnityEngine.Transform m_RivivalUpTimeResult;

    private UnityEngine.GameObject m_Go;

    /// <summary>
    /// This empty override keeps the UIMenu Awake body from running for this menu, since base.Awake
    /// is not called.
    /// </summary>
    public override void Awake()
    {
    }

    public override void Init()
    {
        base.Init();

        m_Point.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Point_English");

        m_Go = gameObject;

        // Clicking close calls ClosePop on the UI manager with the argument true.
        MUtil.AddNGUIButtonOnClickEvent(m_CloseButton, SingletonMonoBehaviour<GameManager>.Instance.UIManager, "ClosePop", typeof(bool), true);

        m_Go.SetActive(false);
    }

    public override void Popup(bool on)
    {
        base.Popup(on);

        if (on)
        {
            // The revival point total is refreshed before it is read into m_PointValue below.
            SingletonMonoBehaviour<GameManager>.Instance.UIManager.UpdateRevivalPoint();

            m_GuideTop.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Guide_RevivalPoint");
            m_GuideBottom.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Guide_InvestmentPoint");

            m_PointValue.text = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint.ToString();

            // Labels and values are rebuilt on every opening, so level changes made while the menu
            // was closed show the next time it opens.
            SetButtonCity();

            SetButtonRP();

            SetButtonTap();

            SetButtonTax();

            SetButtonTimeResult();
        }
        else
        {
            // Closing only deactivates the object, and the labels keep their last values.
            m_Go.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the city cost reduction button from the "CityCostSale" rows. The level is shown minus
    /// one in two digits, so level 1 shows "00" and level 12 shows "11". The percent is the row's
    /// Value times 100: a Value of 0.05 shows "5.00". The difference is the next level's percent
    /// minus the current one: a next Value of 0.07 shows "2.00".
    /// </summary>
    void SetButtonCity()
    {
        MUtil.AddNGUIButtonOnClickEvent(m_RivivalUpCity, SingletonMonoBehaviour<GameManager>.Instance.GameController, "RevivalUpCityLevel");

        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpCity, "UILabelCaption").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_City_Caption");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpCity, "UILabelDiscription").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_City_Discription");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpCity, "UILabelCurrentPoint").text = (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel - 1).ToString("00");
        float current = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("CityCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel).Value * 100.0f;
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpCity, "UILabelPercent").text = current.ToString("0.00");
        float sub = 0.0f;
        TBRevival md = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("CityCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel + 1);
        // When the table has no row for the next level, the difference stays 0 and shows "0.00".
        if (md != null) { sub = md.Value * 100.0f - current; }
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpCity, "UILabelDifference").text = sub.ToString("0.00");
        // The city and PR buttons are captioned as decreases, and the other three as increases.
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpCity, "UILabelEffect").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Decrease");
    }

    /// <summary>
    /// Fills the PR button in the same way as SetButtonCity, but reads the "PrCostSale" rows and
    /// RevivalPRCostSaleLevel and binds RevivalUpPRLevel. For example, level 3 shows "02". A
    /// current Value of 0.1 shows "10.00".
    /// </summary>
    void SetButtonRP()
    {
        MUtil.AddNGUIButtonOnClickEvent(m_RivivalUpPR, SingletonMonoBehaviour<GameManager>.Instance.GameController, "RevivalUpPRLevel");

        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpPR, "UILabelCaption").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_PR_Caption");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpPR, "UILabelDiscription").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_PR_Discription");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpPR, "UILabelEffect").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Decrease");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpPR, "UILabelCurrentPoint").text = (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel - 1).ToString("00");
        float current = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("PrCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel).Value * 100.0f;
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpPR, "UILabelPercent").text = current.ToString("0.00");
        float sub = 0.0f;
        TBRevival md = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("PrCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel + 1);
        // With no row for the next level, for example at the table's last level, the difference
        // shows "0.00".
        if (md != null) { sub = md.Value * 100.0f - current; }
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpPR, "UILabelDifference").text = sub.ToString("0.00");
    }
    
    /// <summary>
    /// Fills the tap booster button from the "TapBooster" rows and RevivalTapBoosterLevel, using
    /// the same arithmetic as SetButtonCity. For example, Values of 0.2 at this level and 0.25 at
    /// the next show "20.00" and "5.00".
    /// </summary>
    void SetButtonTap()
    {
        MUtil.AddNGUIButtonOnClickEvent(m_RivivalUpTap, SingletonMonoBehaviour<GameManager>.Instance.GameController, "RevivalUpTapBoostLevel");

        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTap, "UILabelCaption").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_Tap_Caption");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTap, "UILabelDiscription").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_Tap_Discription");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTap, "UILabelEffect").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Increase");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTap, "UILabelCurrentPoint").text = (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel - 1).ToString("00");
        float current = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TapBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel).Value * 100.0f;
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTap, "UILabelPercent").text = current.ToString("0.00");
        float sub = 0.0f;
        TBRevival md = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TapBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel + 1);
        // A missing next-level row leaves the difference at 0.
        if (md != null) { sub = md.Value * 100.0f - current; }
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTap, "UILabelDifference").text = sub.ToString("0.00");
    }

    /// <summary>
    /// Fills the tax booster button from the "TaxBooster" rows and RevivalTaxBoosterLevel. Level 1
    /// shows "00". The percent and the difference follow the same Value-times-100 arithmetic.
    /// </summary>
    void SetButtonTax()
    {
        MUtil.AddNGUIButtonOnClickEvent(m_RivivalUpTax, SingletonMonoBehaviour<GameManager>.Instance.GameController, "RevivalUpTaxBoostLevel");

        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTax, "UILabelCaption").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_Tax_Caption");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTax, "UILabelDiscription").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_Tax_Discription");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTax, "UILabelEffect").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Increase");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTax, "UILabelCurrentPoint").text = (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel - 1).ToString("00");
        float current = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TaxBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel).Value * 100.0f;
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTax, "UILabelPercent").text = current.ToString("0.00");
        float sub = 0.0f;
        TBRevival md = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TaxBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel + 1);
        // The next level's row is looked up by level + 1. When it is missing, the difference shows
        // "0.00".
        if (md != null) { sub = md.Value * 100.0f - current; }
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTax, "UILabelDifference").text = sub.ToString("0.00");
    }

    /// <summary>
    /// Fills the time result button from the "TimeResult" rows and RevivalTimeResultLevel, and
    /// binds RevivalUpTimeResultLevel. For example, level 5 with Value 0.15 shows "04" and "15.00".
    /// </summary>
    void SetButtonTimeResult()
    {
        MUtil.AddNGUIButtonOnClickEvent(m_RivivalUpTimeResult, SingletonMonoBehaviour<GameManager>.Instance.GameController, "RevivalUpTimeResultLevel");

        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTimeResult, "UILabelCaption").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_TimeResult_Caption");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTimeResult, "UILabelDiscription").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("RevivalUP_TimeResult_Discription");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTimeResult, "UILabelEffect").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Increase");
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTimeResult, "UILabelCurrentPoint").text = (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel - 1).ToString("00");
        float current = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TimeResult", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel).Value * 100.0f;
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTimeResult, "UILabelPercent").text = current.ToString("0.00");
        float sub = 0.0f;
        TBRevival md = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TimeResult", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel + 1);
        // A missing next-level row leaves the difference at 0.
        if (md != null) { sub = md.Value * 100.0f - current; }
        MUtil.FindChildCompoenet<UILabel>(m_RivivalUpTimeResult, "UILabelDifference").text = sub.ToString("0.00");
    }

    public override void Start()
    {
        base.Start();
    }
}
