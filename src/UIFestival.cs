/*
 * Builds a popup for getting festival points: one button forwards to the game controller's ad
 * method, and two buttons buy points with ruby using the shop rows "Festival01" and "Festival02".
 * Buying takes two steps. TryBuyFestivalPoint checks that the shop row exists and that the user
 * has enough ruby, then opens a confirmation message. That message's yes delegate calls
 * AgreeBuyFestivalPoint with the same shop key, which repeats both checks at confirmation time
 * before it grants points, takes ruby, schedules a save and closes the festival UI. Handlers are
 * bound by method-name strings, so renaming a handler silently breaks its button.
 */
using UnityEngine;

/// <summary>
/// UI festival.
/// </summary>
public class UIFestival : UIMenu 
{
	/// <summary>
	/// The m_ adview.
	/// </summary>
	public UIButton m_Adview;
	
	/// <summary>
	/// The m_ buy festvial01.
	/// </summary>
	public UIButton m_BuyFestvial01;
	
	/// <summary>
	/// The m_ buy festvial02.
	/// </summary>
	public UIButton m_BuyFestvial02;
	
	/// <summary>
	/// The m_ on.
	/// </summary>
	private bool m_On;
	
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init ()
	{
		m_On = false;

		// 광고보기 (축제포인트 획득)
		MUtil.AddNGUIButtonOnClickEvent(m_Adview
		                                , SingletonMonoBehaviour<GameManager>.Instance.GameController
		                                , "OnShowAds");

		// Child labels are found by name, so "UILabelDiscription", "UILabelGet",
		// "UILabelPointValue" and "UILabelRuby" must match the children of each button.
		MUtil.FindChildCompoenet<UILabel>(m_Adview.transform, "UILabelDiscription")
			.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Festival_WatchAD");
		
		// 축제포인트 구매1
		MUtil.AddNGUIButtonOnClickEvent(m_BuyFestvial01
		                                , this
		                                , "TryBuyFestivalPoint"
		                                , typeof(string), "Festival01");
		
		// The row is read with the same key that the click binding passes to TryBuyFestivalPoint,
		// so the shown Value and Cost are the ones the purchase uses.
		TBShop shopF1 = SingletonMonoBehaviour<TableManager>.Instance.GetShop("Festival01");
		
		MUtil.FindChildCompoenet<UILabel>(m_BuyFestvial01.transform, "UILabelGet")
			.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Get");
		
		// Value is the festival point amount granted. Cost is compared against and subtracted from
		// UserInfo.Ruby, which is why it goes in the label named UILabelRuby.
		MUtil.FindChildCompoenet<UILabel>(m_BuyFestvial01.transform, "UILabelPointValue")
			.text = shopF1.Value.ToString();
		
		MUtil.FindChildCompoenet<UILabel>(m_BuyFestvial01.transform, "UILabelRuby")
			.text = shopF1.Cost.ToString();
		
		
		// 축제포인트 구매2
		MUtil.AddNGUIButtonOnClickEvent(m_BuyFestvial02
		                                , this
		                                , "TryBuyFestivalPoint"
		                                , typeof(string), "Festival02");
		
		// Same setup as the first buy button, but driven by the "Festival02" row.
		TBShop shopF2 = SingletonMonoBehaviour<TableManager>.Instance.GetShop("Festival02");
		
		MUtil.FindChildCompoenet<UILabel>(m_BuyFestvial02.transform, "UILabelGet")
			.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Get");
		
		MUtil.FindChildCompoenet<UILabel>(m_BuyFestvial02.transform, "UILabelPointValue")
			.text = shopF2.Value.ToString();
		
		MUtil.FindChildCompoenet<UILabel>(m_BuyFestvial02.transform, "UILabelRuby")
			.text = shopF2.Cost.ToString();

		
		// 비 활성화
		gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Tryes the buy festival point.
	/// </summary>
	/// <param name="idx">Index.</param>
	private void TryBuyFestivalPoint(string idx)
	{
		// 상점 정보 가져옮
		TBShop shoReFill = SingletonMonoBehaviour<TableManager>.Instance.GetShop(idx);
		// With no shop row for the key, the user sees a not-found caption and nothing is charged.
		if (shoReFill == null)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(
				SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_NotFoundItem"));
			return;
		}
		
		// 루비 체크 
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Ruby < shoReFill.Cost)
		{
			// The shortage caption is formatted with the missing amount; for example, cost 30 and
			// ruby 12 show 18.
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(
				string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Ruby_E_Shortage"), 
				              shoReFill.Cost - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Ruby));
			return;
		}
		
		// The yes delegate reaches AgreeBuyFestivalPoint by name, and parameter slot 0 carries the
		// shop key so confirmation reads the same row again.
		EventDelegate eYes = new EventDelegate(this, "AgreeBuyFestivalPoint");
		EventDelegate.Parameter paramRefillAP = new EventDelegate.Parameter();
		paramRefillAP.value 		= idx;
		paramRefillAP.expectedType 	= typeof(string);
		eYes.parameters[0]			= paramRefillAP;
		
		// Choosing no only closes the message; no ruby or points change.
		EventDelegate eNo = new EventDelegate(SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseTextMessage");

		// The message uses the Msg_Title_ItemBuy caption as title, Msg_Ruby_Buy formatted with the
		// cost as body, and the Name_Festival caption followed directly by the point value.
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage("", 
		                                                                      SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Title_ItemBuy"), 
		                                                                      string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Ruby_Buy"), shoReFill.Cost), 
		                                                                      SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Festival") + shoReFill.Value.ToString(),
		                                                                      "idle", eYes, true, eNo);
	}

	
	/// <summary>
	/// Agrees the buy festival point.
	/// </summary>
	/// <param name="idx">Index.</param>
	private void AgreeBuyFestivalPoint(string idx)
	{
		// 상점 정보 가져옮
		TBShop shoReFill = SingletonMonoBehaviour<TableManager>.Instance.GetShop(idx);
		// The checks are repeated here because this method runs later, from the confirmation's yes
		// delegate.
		if (shoReFill == null)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(
				SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_NotFoundItem"));
			return;
		}
		
		// 루비 체크 
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Ruby < shoReFill.Cost)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(
				string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Ruby_E_Shortage"), 
				              shoReFill.Cost - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Ruby));
			return;
		}

		// 포인트
		SingletonMonoBehaviour<GameManager>.Instance.AddItem("FestivalPoint", shoReFill.Value);
		
		// 루비
		SingletonMonoBehaviour<GameManager>.Instance.AddItem("Ruby", -shoReFill.Cost);
		
		// 저장
		SingletonMonoBehaviour<GameManager>.Instance.GameController.SaveDelayed();

		// 사운드
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("UpgradeComplete");
		
		// The festival UI is closed only after a successful purchase; the failure branches above
		// leave it open.
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.CloseFestival();
	}

	/// <summary>
	/// Popup the specified open.
	/// </summary>
	/// <param name="on">If set to <c>true</c> open.</param>
	public override void Popup(bool on)
	{
		// Popup(true) changes nothing in this class; only Popup(false) acts, by hiding the object.
		if (on == true)
		{
		}
		else
		{		
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start() 
	{
		base.Start();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update() 
	{
		base.Update();
	}
}
