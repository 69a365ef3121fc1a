/*
 * Runs the main city scene. Awake loads saved data, clamps each saved level to its table's highest
 * row, caches the matching table rows, copies their booster values into GameManager.AdjustMent and
 * regrows the buildings up to the current city level. Start then fills the UI and launches the
 * repeating NPC, autosave and achievement coroutines. Each frame, Update turns screen taps or the
 * auto-touch timer into gold, advances the funding and festival countdowns, pays out pending tax
 * coin and watches the accelerometer for shakes. The Try*LevelUp methods spend gold and then roll
 * the table-driven ruin events, while the RevivalUp* methods spend revival points; a ruin sets
 * m_AlreadyDie, resets the player's levels, saves and shows a ruin popup. Persistent state lives
 * on UserInfo in the GameManager singleton, and m_AlreadyDie or m_Netwoking halts Update once set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.Advertisements;
using System;
using System.Globalization;

using GoogleMobileAds.Api;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Blocks placed in the scene. BuildingInit calls Init on each one, and BuildingUp searches
	/// their building lists for buildings whose number matches a queued grade.
	/// </summary>
	public List<Block> m_BlockList;

	/// <summary>
	/// Table rows for the player's current city, PR, tap booster, tax booster, time result and
	/// festival levels. Costs, requirements and booster values are read from these rows, so each
	/// one is reassigned right after its UserInfo level changes; a stale row would charge the old
	/// price and give the old boost.
	/// </summary>
	private TBCityLevel m_tbUserCityLevel;
	private TBPRLevel m_tbUserPRLevel;
	private TBTapBoosterLevel m_tbUserTapBoostLevel;
	private TBTaxBoosterLevel m_tbUserTaxBoostLevel;
	private TBTimeResult m_tbUserTimeResult;
	private TBFestivalLevel m_tbFestivalLevel;

	/// <summary>
	/// Ruin event rows from the table, loaded once in Awake. Every ruin check walks this list and
	/// picks the rows whose Effect string matches its trigger: "LoginCount", "OutTime",
	/// "FestivalCount", "Gyro", "Final", "Percent" or "PercentNPC".
	/// </summary>
	private List<TBEvent> m_EventList;

	/// <summary>
	/// Times of detected shakes, kept in memory for this scene only. GyroCheck compares the current
	/// time against the entry a given count back, and trims the list to the longest count any Gyro
	/// event needs.
	/// </summary>
	private List<DateTime> m_GyroTimeList = new List<DateTime> ();

	/// <summary>
	/// Payout for the running funding event. StartTimeEvent copies it from the time result row, so
	/// a time result upgrade during the event does not change the running reward. The time result
	/// boost is added on top when the payout is shown and paid.
	/// </summary>
	private long m_TimeEventTargetGold;

	/// <summary>
	/// Gold not yet turned into population. Between calls, PopulationUpdate keeps this remainder
	/// below CostCondition.
	/// </summary>
	private long m_AdditivePoint;

	/// <summary>
	/// Pending tax gold, shown in its own label. Update moves it into TotalGold once
	/// m_CurrTaxCoinUpdateTime runs out. Start zeroes it and SetResetDefault clears it, so pending
	/// tax is dropped on a restart or a ruin.
	/// </summary>
	public long m_TaxCoin;
	public float m_TaxCoinUpdateTime = 5f;
	private float m_CurrTaxCoinUpdateTime;

	/// <summary>
	/// Set when a ruin event fires or StopUpdate runs. Afterwards Update does nothing, the delayed
	/// and automatic saves skip their save, and the ruin checks skip their loops.
	/// </summary>
	private bool m_AlreadyDie;

	/// <summary>
	/// Funding event state: m_TargetTimeEventTime is the duration taken from the time result row,
	/// m_CurrTimeEventTime is the elapsed seconds, and m_InTimeAudio is the looping clip that is
	/// stopped when the event pays out.
	/// </summary>
	public bool m_StartTimeEvent;

	private float m_TargetTimeEventTime;
	private float m_CurrTimeEventTime;
	private AudioSource m_InTimeAudio;

	/// <summary>
	/// Festival state. While m_StartFestivalEvent is true, AdjustMent.FestivalRatio holds the
	/// rolled ratio and Update counts m_CurrentFestivalTime up to m_TargetFestivalTime; at the end
	/// the ratio goes back to 1.
	/// </summary>
	public bool m_StartFestivalEvent;
	private float m_TargetFestivalTime;
	private float m_CurrentFestivalTime;

	/// <summary>
	/// Auto-touch state. m_AutoTimeUnit is the number of seconds between automatic taps, and
	/// m_AutoTimeUnitCurr is the time gathered toward the next one. m_FullAutoTime and
	/// m_CurrentAutoTime are the run's total and remaining seconds.
	/// </summary>
	public bool m_StartAutoTouch;
	private float m_AutoTimeUnit;
	private float m_AutoTimeUnitCurr;
	private float m_FullAutoTime;
	private float m_CurrentAutoTime;
	/// <summary>
	/// Centre of the area where auto-touch coin effects spawn, and half the width and height of
	/// that area in world units; Start sets both.
	/// </summary>
	private Vector3 m_AutoPos;
	private Vector3 m_AutoPosRange;
	/// <summary>
	/// When true, a finished auto-touch run starts the next one at once while items remain.
	/// </summary>
	private bool m_AutoContinued;
	/// <summary>
	/// Manual taps needed for one auto-touch item, computed by SetAutoCondition. The count below is
	/// the taps made toward it, which SaveImmediate stores as UserInfo.AutoCondition.
	/// </summary>
	public long m_AutoItemGetCount;
	private long m_AutoItemGetCurrCount;

	/// <summary>
	/// Reused on each tap for the ray cast from the UI camera and for its hit.
	/// </summary>
	private Ray m_Ray;
	private RaycastHit m_RayHit;
	/// <summary>
	/// Bit mask of the TapBox and TapBlock layers, built in Awake. The ray stops at the first
	/// collider on either layer, but only a hit on an object named "TapBox" earns gold, so a
	/// TapBlock collider in front swallows the tap.
	/// </summary>
	private int m_TapboxNum;

	public Camera m_UICamera;

	public Transform m_ParticleParent;

	/// <summary>
	/// True when some Gyro event can still fire, as decided by CheckGyroUpdate in Start; when
	/// false, Update skips the accelerometer work.
	/// </summary>
	private bool m_CheckGyro;
	/// <summary>
	/// Shake detection settings. A low-pass filter smooths the accelerometer reading, and a shake
	/// is a jump of the raw reading away from that smoothed value.
	/// </summary>
	private float m_AccelerometerUpdateInterval = 1.0f / 60.0f;
	private float m_LowPassKernelWidthInSeconds = 1.0f;
	/// <summary>
	/// Compared against a squared length. Awake squares this value, so 2.0 becomes 4.0.
	/// </summary>
	private float m_ShakeDetectionThreshold = 2.0f;
	/// <summary>
	/// Filter weight per frame, set in Awake to m_AccelerometerUpdateInterval /
	/// m_LowPassKernelWidthInSeconds, that is (1/60) / 1.0 ≈ 0.0167.
	/// </summary>
	private float m_LowPassFilterFactor;
	private Vector3 m_lowPassValue = Vector3.zero;
	private Vector3 m_Acceleration;
	private Vector3 m_DeltaAcceleration;

	/// <summary>
	/// Ad unit id passed to the bottom banner created in Awake.
	/// </summary>
	private const string m_BannerUnitID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	private BannerView m_BannerView;

	/// <summary>
	/// True while a rewarded video is playing. OnShowAds ignores requests until the ad's result
	/// handler clears it.
	/// </summary>
	private bool m_IsOnAd;

	/// <summary>
	/// Seconds SaveDelayed waits before saving, and seconds between AutoSave runs.
	/// </summary>
	private float m_SaveDelayedTime = 2f;
	private float m_AutoSaveTime = 60f;

	/// <summary>
	/// True while a cloud save or load is in progress. Update skips all input and timers until it
	/// is cleared.
	/// </summary>
	private bool m_Netwoking;

	/// <summary>
	/// Building numbers waiting to be shown. BuildingInit fills it with one entry per level up to
	/// the current one, and CityLevelUp appends one per level gained. BuildingUp grows the matching
	/// buildings and empties the list.
	/// </summary>
	private List<int> m_BuildReservationList = new List<int>();

	/// <summary>
	/// NPC notice rotation. m_CurrNoticeOrder is the Order value whose captions show next, cycling
	/// from the smallest to the largest Order in m_NPCCaptionList. When m_ByForceCaption is set,
	/// the next NPCNotice pass shows m_ByforceNPCCaption instead.
	/// </summary>
	private int m_CurrNoticeOrder;
	private bool m_ByForceCaption;

	private List<TBNPCCaption> m_NPCCaptionList = new List<TBNPCCaption>();
	/// <summary>
	/// These start at the opposite extremes so the first caption read in NPCNoticeInit sets both;
	/// with an empty list they stay at int.MaxValue and int.MinValue.
	/// </summary>
	private int m_MinNoticeOrder = int.MaxValue;
	private int m_MaxNoticeOrder = int.MinValue;
	private TBNPCCaption m_ByforceNPCCaption;

	/// <summary>
	/// Set on the first login. While true, Update runs only the escape check and skips shakes,
	/// taps, timers and the tax payout.
	/// </summary>
	public bool m_OnFirstGameTip;

	/// <summary>
	/// When true, the ruin checks return at once without rolling. festivalCountCheck then returns
	/// true, which also skips the festival mission check.
	/// </summary>
	[HideInInspector]public bool m_dieCheck;

	/// <summary>
	/// When true, CheckMissionAtLogin opens the mission window each time it runs.
	/// </summary>
	public bool m_PopDailyMission;

	/// <summary>
	/// Set by the first RestartGame call, so later calls do not start a second scene load.
	/// </summary>
	private bool m_ScneLoad;

	/// <summary>
	/// Review prompt settings. CityLevelUp offers the review popup once, when the city reaches
	/// m_ReviewLevel. GetReviewReward grants m_ReviewRewardPoint of the item m_ReviewRewardItem,
	/// whose caption key is m_ReviewRewardItemName.
	/// </summary>
	private int m_ReviewLevel = 30;
	private string m_ReviewRewardItem = "Ardor";
	private string m_ReviewRewardItemName = "Name_Ardor";
	private long m_ReviewRewardPoint = 20;

	/// <summary>
	/// Sets up the scene in a fixed order: register with GameManager, load saved data, clamp
	/// levels, cache table rows, apply boosts, then grow buildings. Later steps read what earlier
	/// ones set; for example, BoostSet copies from the cached city row.
	/// </summary>
	private void Awake()
	{
		SingletonMonoBehaviour<GameManager>.Instance.GameOver = false;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Registered before InitGameScene, which runs on GameManager right after.
		SingletonMonoBehaviour<GameManager>.Instance.GameController = this;
		SingletonMonoBehaviour<GameManager>.Instance.InitGameScene();

		// Creates a standard-size banner at the bottom of the screen, requests an ad for it and
		// shows it.
		m_BannerView = new BannerView(m_BannerUnitID, AdSize.Banner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();
		// Load the banner with the request.
		m_BannerView.LoadAd(request);
		m_BannerView.Show();
		// Sets one bit per layer index. If the layers were 8 and 9, the mask would be 256 | 512 =
		// 768.
		m_TapboxNum = 1 << LayerMask.NameToLayer( "TapBox" ) | 1 << LayerMask.NameToLayer( "TapBlock" );

		// Fills UserInfo from storage before anything below reads it.
		Singleton<DataManager>.Instance.Load("");

		// A GameManagerTest component that is present and enabled on an active GameManager
		// overwrites the loaded data. It runs before the clamping below, so test values are
		// clamped too.
		if(SingletonMonoBehaviour<GameManager>.Instance.GetComponent<Transform>().gameObject.activeSelf && 
			SingletonMonoBehaviour<GameManager>.Instance.GetComponent<GameManagerTest>() != null && 
			SingletonMonoBehaviour<GameManager>.Instance.GetComponent<GameManagerTest>().enabled)
			SingletonMonoBehaviour<GameManager>.Instance.GetComponent<GameManagerTest>().SetTestData();

		// Each saved level is cut down to the highest row of its table, so the Get* lookups below
		// ask for a level the table has. A saved CityLevel of 250 against a table whose last Idx
		// is 200 becomes 200.
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel > SingletonMonoBehaviour<TableManager>.Instance.GetMaxCityLevel().Idx)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel = SingletonMonoBehaviour<TableManager>.Instance.GetMaxCityLevel().Idx;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel > SingletonMonoBehaviour<TableManager>.Instance.GetMaxPRLevel().Idx)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel = SingletonMonoBehaviour<TableManager>.Instance.GetMaxPRLevel().Idx;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TapBoosLevel > SingletonMonoBehaviour<TableManager>.Instance.GetMaxTapBoosterLevel().Idx)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TapBoosLevel = SingletonMonoBehaviour<TableManager>.Instance.GetMaxTapBoosterLevel().Idx;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TaxBoosLevel > SingletonMonoBehaviour<TableManager>.Instance.GetMaxTaxBoosterLevel().Idx)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TaxBoosLevel = SingletonMonoBehaviour<TableManager>.Instance.GetMaxTaxBoosterLevel().Idx;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TimeResultLevel > SingletonMonoBehaviour<TableManager>.Instance.GetMaxTimeResult().Idx)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TimeResultLevel = SingletonMonoBehaviour<TableManager>.Instance.GetMaxTimeResult().Idx;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalLevel > SingletonMonoBehaviour<TableManager>.Instance.GetMaxFestivalLevel().Idx)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalLevel = SingletonMonoBehaviour<TableManager>.Instance.GetMaxFestivalLevel().Idx;

		// Caches the row for each clamped level; everything that prices or boosts an upgrade reads
		// these rows.
		m_tbUserCityLevel = SingletonMonoBehaviour<TableManager>.Instance.GetCityLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel);
		m_tbUserPRLevel = SingletonMonoBehaviour<TableManager>.Instance.GetPRLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel);
		m_tbUserTapBoostLevel = SingletonMonoBehaviour<TableManager>.Instance.GetTapBoosterLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TapBoosLevel);
		m_tbUserTaxBoostLevel = SingletonMonoBehaviour<TableManager>.Instance.GetTaxBoosterLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TaxBoosLevel);
		m_tbUserTimeResult = SingletonMonoBehaviour<TableManager>.Instance.GetTimeResult (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TimeResultLevel);
		m_tbFestivalLevel = SingletonMonoBehaviour<TableManager>.Instance.GetFestivalLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalLevel);

		m_EventList = SingletonMonoBehaviour<TableManager>.Instance.GetEventList ();

		// Needs the cached city, tap and tax rows assigned just above.
		BoostSet ();

		// The first tax countdown starts at the full m_TaxCoinUpdateTime.
		m_CurrTaxCoinUpdateTime = m_TaxCoinUpdateTime;

		m_LowPassFilterFactor = m_AccelerometerUpdateInterval / m_LowPassKernelWidthInSeconds;
		// Squared once here, so Update can compare sqrMagnitude without taking a square root.
		m_ShakeDetectionThreshold *= m_ShakeDetectionThreshold;
		// Seeding the filter with the current reading keeps the first frames from mistaking the
		// whole device tilt for a shake.
		m_lowPassValue = Input.acceleration;

		// Runs last because it reads the clamped CityLevel.
		BuildingInit ();
	}

	/// <summary>
	/// Resets every block, then queues the building number of each city level from 1 to the current
	/// one and grows them all in setup mode. At CityLevel 3 the queue holds the Building values of
	/// rows 1, 2 and 3.
	/// </summary>
	private void BuildingInit()
	{
		for(int i = 0; i < m_BlockList.Count; i++)
			m_BlockList[i].Init();

		// Drops leftovers so no building number is queued twice.
		if (m_BuildReservationList != null && m_BuildReservationList.Count > 0)
			m_BuildReservationList.Clear ();

		for (int i = 1; i <= SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel; i++)
			m_BuildReservationList.Add (SingletonMonoBehaviour<TableManager>.Instance.GetCityLevel (i).Building);

		// setup = true makes BuildingUp call SetGrowUp instead of GrowUpBuilding on each match.
		if (m_BuildReservationList != null && m_BuildReservationList.Count > 0)
			BuildingUp (true);
	}

	/// <summary>
	/// Copies the cached rows' booster values into GameManager.AdjustMent. It then clamps the five
	/// revival levels to their table maxima before looking up each revival value, so every
	/// GetRevivalByType call asks for a level the table has.
	/// </summary>
	private void BoostSet()
	{
		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.CityLevelTapBoost = m_tbUserCityLevel.TapBooster;
		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.CityLevelTaxBoost = m_tbUserCityLevel.TaxBooster;
		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.TapBoost = m_tbUserTapBoostLevel.Booster;
		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.TaxBoost = m_tbUserTaxBoostLevel.Booster;

		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel > SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("TapBooster").TypeLevel)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("TapBooster").TypeLevel;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel > SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("TaxBooster").TypeLevel)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("TaxBooster").TypeLevel;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel > SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("CityCostSale").TypeLevel)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("CityCostSale").TypeLevel;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel > SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("PrCostSale").TypeLevel)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("PrCostSale").TypeLevel;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel > SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("TimeResult").TypeLevel)
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByTypeMax("TimeResult").TypeLevel;

		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalTapBoost = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TapBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel).Value;
		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalTaxBoost = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TaxBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel).Value;
		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalCityCostSale = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("CityCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel).Value;
		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalPRCostSale = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("PrCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel).Value;
		SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalTimeResult = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TimeResult", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel).Value;
	}

	/// <summary>
	/// Second stage of scene setup, running after Awake so the cached rows are ready. It signs in,
	/// refreshes the labels, places the camera, picks between the first-game tip and the login ruin
	/// checks, and launches the looping coroutines.
	/// </summary>
	private void Start()
	{
		Singleton<GooglePlayManager>.Instance.Login ();

		SingletonMonoBehaviour<GameManager>.Instance.UIManager.TotalGoldLabelUpdate ();
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.UILabelUpdateEXP (m_tbUserCityLevel.Exp);
		// true snaps the camera to the city level's target instead of moving it there.
		SetCamera (true);

		SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_isSpawn = true;

		// Pending tax is not saved, so each scene starts with none.
		m_TaxCoin = 0;
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.TaxCoinLabelUp (m_TaxCoin);

		SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetUILabeCityLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel);

		SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetUILabelUserName (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Name);
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetUILabelRevivalCount (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount);

		// Incremented before the check below, so the very first session sees 1.
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.LoginCount++;

		// The first session shows the tip, holds back vehicle spawning and skips LoginFailCheck.
		// Every later session records the login and, after a one-second wait, rolls the login,
		// offline and final ruin events.
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.LoginCount == 1) {
			
			m_OnFirstGameTip = true;

			SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_isSpawn = false;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopGameTip ();
		} else {
			StartCoroutine ("LoginFailCheck");
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("GameBGM");

		// Decided once per scene. Even if a Gyro event becomes impossible later, shake logging
		// keeps running for the rest of this scene.
		m_CheckGyro = CheckGyroUpdate ();

		// Must run before NPCNotice starts, because NPCNotice reads m_CurrNoticeOrder.
		NPCNoticeInit ();

		StartCoroutine ("AutoSave");

		// RestartGame(true) sets this flag before reloading, so the forced "CityFail" caption
		// shows ahead of the normal rotation.
		if (SingletonMonoBehaviour<GameManager>.Instance.ShowFailSimpleMessage)
			SetByforceCaption ("CityFail");

		// Any secretary other than "Npc01" unlocks the "newSecreitary" achievement;
		// MakeAcheivement ignores it if it is already listed.
		if (!SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Secretary.Equals ("Npc01"))
			MakeAcheivement ("newSecreitary");

		StartCoroutine ("NPCNotice");

		// Reports pending achievements every 7 seconds for the rest of the scene.
		StartCoroutine ("TryAcheivementComplete");

		// Auto-touch coin effects spawn around this point.
		m_AutoPos = SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_AutoTouchEffectPoint.position;

		// Measures the world scale of the effect point. A child with local scale 1 takes on the
		// parent's scale, and Unity keeps the world scale when the child is detached, so its local
		// scale afterwards equals the world scale. The temporary object is then destroyed.
		GameObject tempGameobject = new GameObject ("emptyObject");
		tempGameobject.transform.parent = SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_AutoTouchEffectPoint;
		tempGameobject.transform.localScale = new Vector3 (1, 1, 1);
		tempGameobject.transform.parent = null;
		Vector3 tWorldScale = tempGameobject.transform.localScale;
		DestroyImmediate (tempGameobject);

		// Half the scale on each axis. A world scale of (4, 2) lets effects land up to 2 units
		// left or right and 1 unit up or down.
		m_AutoPosRange = new Vector3 (tWorldScale.x * 0.5f, tWorldScale.y * 0.5f, 1 );

		// true restores saved tap progress toward the next auto-touch item.
		SetAutoCondition (true);

		// Hides the loading image once setup is done.
		SingletonMonoBehaviour<GameManager>.Instance.OffLoadImage ();
	}

	/// <summary>
	/// Computes how many manual taps earn one auto-touch item at the player's AutoConditionLevel.
	/// The count is the base value, minus Auto_ConditionUp_Value per level above 1, minus
	/// Auto_ConditionUp_ValueAdditive × (1 + 2 + … + level − 2). With base 100, step 5, extra 2 and
	/// level 4, that is 100 − 15 − 2×(1+2) = 79. The table values must be whole numbers, since they
	/// go through int.Parse.
	/// </summary>
	public void SetAutoCondition(bool start = false)
	{
		int tAutoPointTagCount = int.Parse (SingletonMonoBehaviour<TableManager>.Instance.GetBasic ("Auto_ItemGetCondition"));
		int tAutoAddPoint = int.Parse (SingletonMonoBehaviour<TableManager>.Instance.GetBasic ("Auto_ConditionUp_ValueAdditive"));
		int tAutoPointTagUpCount = 0;
		int tAutoPointTagAdditive = 0;
		int tAutoLevel = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.AutoConditionLevel;
		// Level 1 gets no reduction, and level 2 gets only the step without the extra.
		if (tAutoLevel > 1) {
			tAutoPointTagUpCount = int.Parse (SingletonMonoBehaviour<TableManager>.Instance.GetBasic ("Auto_ConditionUp_Value")) * (tAutoLevel - 1);
			if (tAutoLevel > 2) {
				for (int i = 1; i < tAutoLevel - 1; i++) {
					tAutoPointTagAdditive += tAutoAddPoint * i;
				}
			}
		}

		m_AutoItemGetCount = tAutoPointTagCount - tAutoPointTagUpCount - tAutoPointTagAdditive;
		// Only at scene start: restores the saved progress and shows the auto button as idle.
		if (start) {
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.AutoTouchActiveToggle (false);
			m_AutoItemGetCurrCount = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.AutoCondition;
		}
		// While a run is active, the gauge shows remaining time instead, so the tap progress is
		// not drawn over it.
		if (!m_StartAutoTouch) {
			long t_AutoItemCount = m_AutoItemGetCount - m_AutoItemGetCurrCount;
			// Share of the taps already made: 30 of 79 gives about 0.38, with 49 taps left.
			float t_AutoItemPercentage = (float)m_AutoItemGetCurrCount / (float)m_AutoItemGetCount;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UpdateAutoSave (t_AutoItemPercentage, t_AutoItemCount);
		}
	}

	/// <summary>
	/// Adds the threshold achievements for city level and PR level. Repeat calls add nothing,
	/// because MakeAcheivement skips keys already present.
	/// </summary>
	private void CheckAchievement()
	{
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel >= 42)
			MakeAcheivement ("makeupCafeStreet");
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel >= 107)
			MakeAcheivement ("makeupHotelStreet");
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel >= 19)
			MakeAcheivement ("newSubwayStation");
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel >= 116)
			MakeAcheivement ("newPort");
	}

	/// <summary>
	/// Records an achievement as earned but not yet reported (false). An existing entry keeps its
	/// value, so a reported one is not reset.
	/// </summary>
	public void MakeAcheivement(string name)
	{
		if (!SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Acheivement.ContainsKey (name))
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Acheivement.Add(name, false);
	}

	/// <summary>
	/// Every 7 seconds, passes the first unreported achievement to
	/// GooglePlayManager.ActiveAchievements, one per cycle. This method does not set the entry to
	/// true, so the same key is offered again each cycle while it stays false. It then starts
	/// itself again, looping until the coroutines are stopped.
	/// </summary>
	private IEnumerator TryAcheivementComplete()
	{
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Acheivement != null && 
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Acheivement.Count > 0) {

			foreach (KeyValuePair<string, bool> entry in SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Acheivement) {
				if (entry.Value == false) {
					Singleton<GooglePlayManager>.Instance.ActiveAchievements (entry.Key);
					break;
				}
			}
		}

		yield return new WaitForSeconds(7f);

		StartCoroutine ("TryAcheivementComplete");
	}

	/// <summary>
	/// Counts share attempts. The second and fourth attempts unlock the two achievements, and the
	/// third grants 5 AutoTouch items with a popup. The count is saved at once, before
	/// GameManager.TryPostTwitter takes over.
	/// </summary>
	public void TryPostTwitter()
	{
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TryTwitterCount++;

		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TryTwitterCount >= 2) 
			MakeAcheivement ("catchbluebirds1");

		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TryTwitterCount >= 4) 
			MakeAcheivement ("catchbluebirds2");

		// Uses == rather than >=, so the reward is given only on the third attempt.
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TryTwitterCount == 3)
		{
			long getAmount = 5;
			SingletonMonoBehaviour<GameManager>.Instance.AddItem ("AutoTouch", getAmount);
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage( string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("BlueBird_Reward"),SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Auto"),getAmount), SingletonMonoBehaviour<TableManager>.Instance.GetCaption("BlueBird_Reward_Title"));
		}

		SaveImmediate ();

		SingletonMonoBehaviour<GameManager>.Instance.TryPostTwitter ();
	}

	/// <summary>
	/// Shows the signed-in user's name from GooglePlayManager in the name label.
	/// </summary>
	public void SetUserName()
	{
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetUILabelUserName (Singleton<GooglePlayManager>.Instance.GetUserName ());
	}

	/// <summary>
	/// Loads the notice captions and records the smallest and largest Order among them; the
	/// rotation starts at the smallest. With Orders {3, 1, 5}, the minimum is 1 and the maximum 5.
	/// </summary>
	private void NPCNoticeInit()
	{
		m_NPCCaptionList = SingletonMonoBehaviour<TableManager>.Instance.GetNPCCaptionNoticeList();
		for(int i = 0; i < m_NPCCaptionList.Count; i++)
		{
			if(m_NPCCaptionList[i].Order < m_MinNoticeOrder)
				m_MinNoticeOrder = m_NPCCaptionList[i].Order;
			
			if(m_NPCCaptionList[i].Order > m_MaxNoticeOrder)
				m_MaxNoticeOrder = m_NPCCaptionList[i].Order;
		}
		m_CurrNoticeOrder = m_MinNoticeOrder;
	}

	/// <summary>
	/// Picks one caption of the given type at random and restarts NPCNotice, so that caption shows
	/// next, ahead of the normal rotation.
	/// </summary>
	private void SetByforceCaption(string type)
	{
		m_ByForceCaption = true;

		List<TBNPCCaption> tNPCcaption = SingletonMonoBehaviour<TableManager>.Instance.GetNPCCaptionListbyType (type);

		int tRandom = 0;
		if (tNPCcaption.Count > 1) {
			// Random.value can be exactly 1, which makes the index equal to Count; the check below
			// moves it back to the last item. Count 3 with value 1.0 gives 3, then 2.
			tRandom = (int)(tNPCcaption.Count * UnityEngine.Random.value);
			if (tRandom == tNPCcaption.Count)
				tRandom--;
		}
			
		TBNPCCaption tCaption = tNPCcaption[tRandom];

		m_ByforceNPCCaption = tCaption;

		// Stopping first ends a pass that may be waiting 0.5 seconds, so the forced caption is not
		// delayed by that wait.
		StopCoroutine ("NPCNotice");
		StartCoroutine ("NPCNotice");
	}

	/// <summary>
	/// One pass of the caption loop; every branch starts the next pass at its end. If a popup
	/// blocks (GetPopupEscape(true)), it waits 0.5 seconds. Otherwise a pending forced caption is
	/// shown first. If no caption is forced and no NPC animation is running, a random caption of
	/// the current Order is shown and the Order moves on. While an animation runs, it waits 0.5
	/// seconds.
	/// </summary>
	IEnumerator NPCNotice()
	{
		if (m_AlreadyDie)
			yield return null;

		if (!SingletonMonoBehaviour<GameManager>.Instance.UIManager.GetPopupEscape (true)) {
			if (!m_ByForceCaption && !SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPCAnimIsOn) {

				List<TBNPCCaption> tNPCcaption = new List<TBNPCCaption>();

				// Gathers every caption that shares the current Order; one of them is picked at
				// random below.
				for (int i = 0; i < m_NPCCaptionList.Count; i++) {
					if (m_NPCCaptionList [i].Order == m_CurrNoticeOrder)
						tNPCcaption.Add (m_NPCCaptionList [i]);
				}

				int tRandom = 0;
				if (tNPCcaption.Count > 1) {
					tRandom = (int)(tNPCcaption.Count * UnityEngine.Random.value);
					if (tRandom == tNPCcaption.Count)
						tRandom--;
				}
				TBNPCCaption tCaption = tNPCcaption [tRandom];

				// The restart below has no wait. The next pass moves on to a new caption only when
				// UIManager.m_NPCAnimIsOn is false.
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.SimpleMessage (GetNCPCaptionString (tCaption), tCaption.NoticeTime, false, tCaption.Delay);

				// Moves to the next larger Order and wraps after the largest, so Orders {1, 2, 5}
				// go 1 → 2 → 5 → 1.
				if (m_CurrNoticeOrder == m_MaxNoticeOrder)
					m_CurrNoticeOrder = m_MinNoticeOrder;
				else {

					int tMinOrder = int.MaxValue;
					for (int i = 0; i < m_NPCCaptionList.Count; i++) {
						if (m_NPCCaptionList [i].Order > m_CurrNoticeOrder && m_NPCCaptionList [i].Order < tMinOrder) {
							tMinOrder = m_NPCCaptionList [i].Order;
						}
					}
					m_CurrNoticeOrder = tMinOrder;
				}

				StartCoroutine ("NPCNotice");
			} else {
				if (m_ByForceCaption) {
					// true marks the message as forced. The forced caption is shown even while an
					// NPC animation is running, because it is checked first in this branch.
					SingletonMonoBehaviour<GameManager>.Instance.UIManager.SimpleMessage (GetNCPCaptionString (m_ByforceNPCCaption), m_ByforceNPCCaption.NoticeTime, true, m_ByforceNPCCaption.Delay);
					m_ByForceCaption = false;
					StartCoroutine ("NPCNotice");
				} else {
					yield return new WaitForSeconds (0.5f);
					StartCoroutine ("NPCNotice");
				}
			}
		}else{
			yield return new WaitForSeconds (0.5f);
			StartCoroutine ("NPCNotice");
		}


	}

	/// <summary>
	/// Returns the caption text for the table's language, "KR", "US" or "JP"; any other value falls
	/// back to the KR text.
	/// </summary>
	private string GetNCPCaptionString(TBNPCCaption caption)
	{
		if (SingletonMonoBehaviour<TableManager>.Instance.Language == "KR")
			return caption.KR;
		else	if (SingletonMonoBehaviour<TableManager>.Instance.Language == "US")
			return caption.US;
		else	if (SingletonMonoBehaviour<TableManager>.Instance.Language == "JP")
			return caption.JP;
		return caption.KR;
	}

	/// <summary>
	/// Logs this login, waits one second, then rolls the login-count, offline-time and final ruin
	/// events in turn; each check skips once an earlier one has set m_AlreadyDie. If the city
	/// survives and AutoCouponCheck grants nothing, the pending missions are checked here. When
	/// coupons are granted, their popup runs CheckMissionAtLogin instead.
	/// </summary>
	private IEnumerator LoginFailCheck()
	{
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.LoginTimeList.Add(UnbiasedTime.Instance.Now());

		yield return new WaitForSeconds (1f);

		loginCountCheck ();
		LastConnectionCheck ();
		// Its return value is not used here; m_AlreadyDie carries the result.
		finalCheck ();

		if( !m_AlreadyDie && !AutoCouponCheck())
			CheckMissionAtLogin ();
	}

	/// <summary>
	/// Offers at most one finished mission per call, trying the effects in the order listed; the
	/// &amp;&amp; chain stops at the first check that returns true. The popup's OK button runs
	/// GetMissionReward with start = true, which calls this method again, so finished missions
	/// appear one after another.
	/// </summary>
	private void CheckMissionAtLogin()
	{
		if (m_PopDailyMission)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopMission ();
		if(!CheckMission("RuinedCount",true)&&
				!CheckCityLevelMission(true) && 
				!CheckMission("ArdorShopBuy",true)&&
				!CheckMission("FestivalCount",true)&&
				!CheckMission("FundingCount",true)&&
				!CheckMission("PrLvCount",true))
			CheckMission("TapCount",true);
	}

	/// <summary>
	/// Shows the reward popup for mission slot idx. The reward is only paid when the popup's OK
	/// button fires GetMissionReward.
	/// </summary>
	private void CompleteMission(int idx , bool start)
	{
		TBMission tMission = SingletonMonoBehaviour<TableManager> .Instance.GetMission (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList [idx]);

		// EventDelegate finds GetMissionReward by name, so renaming that method or reordering its
		// (int, bool) parameters breaks the button. parameters[0] and parameters[1] fill the
		// parameters in order.
		EventDelegate okEvent = new EventDelegate (this, "GetMissionReward");

		EventDelegate.Parameter tParam1 = new EventDelegate.Parameter();
		tParam1.value = idx;
		tParam1.expectedType = typeof(int);
		okEvent.parameters[0] = tParam1;

		EventDelegate.Parameter tParam2 = new EventDelegate.Parameter();
		tParam2.value = start;
		tParam2.expectedType = typeof(bool);
		okEvent.parameters[1] = tParam2;

		// The bracket tags colour the reward line, for example "[ffe400]<name> 5[-]".
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage ("", SingletonMonoBehaviour<TableManager> .Instance.GetCaption ("UiMission_01") +
			SingletonMonoBehaviour<TableManager> .Instance.GetCaption ("UiMission_03"), 
			"[ffe400]" + SingletonMonoBehaviour<TableManager> .Instance.GetCaption ("Name_" + tMission.Reward) + " " + tMission.RewardValue + "[-]", 
			SingletonMonoBehaviour<TableManager> .Instance.GetCaption (tMission.Discription), "idle", okEvent);
	}

	/// <summary>
	/// Pays the mission's reward, marks slot idx complete and schedules a save. A reward of "Auto"
	/// is given as the AutoTouch item; any other reward is passed to AddItem under its own name.
	/// </summary>
	private void GetMissionReward(int idx , bool start)
	{
		TBMission tMission = SingletonMonoBehaviour<TableManager> .Instance.GetMission (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList [idx]);
		if(tMission.Reward == "Auto")
			SingletonMonoBehaviour<GameManager>.Instance.AddItem("AutoTouch",tMission.RewardValue);
		else
			SingletonMonoBehaviour<GameManager>.Instance.AddItem (tMission.Reward,tMission.RewardValue);

		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionCompleteList [idx] = true;
		SaveDelayed ();

		// Only the login chain continues; a mission finished during play stops after one.
		if (start)
			CheckMissionAtLogin ();
	}

	/// <summary>
	/// Adds one to the counter of every unfinished mission whose Effect matches, so one event can
	/// advance several missions at once.
	/// </summary>
	public void UpdateMission(string Effect)
	{
		if (SingletonMonoBehaviour<GameManager> .Instance.UserInfo.MissionList.Count > 0)
		{
			for (int i = 0; i < SingletonMonoBehaviour<GameManager> .Instance.UserInfo.MissionList.Count; i++) {
				TBMission tMission = SingletonMonoBehaviour<TableManager> .Instance.GetMission (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList [i]);
				if (tMission.Effect .Equals(Effect) && !SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionCompleteList[i])
					SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList [i] = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList [i] + 1;
			}
		}
	}

	/// <summary>
	/// Finds the first unfinished mission whose Effect matches and whose counter has reached
	/// EffetValue, opens its completion popup and returns true; other finished missions wait for a
	/// later call. Returns false when there are no missions or no match.
	/// </summary>
	public bool CheckMission(string Effect , bool start = false)
	{
		if (SingletonMonoBehaviour<GameManager> .Instance.UserInfo.MissionList.Count > 0)
		{
			for (int i = 0; i < SingletonMonoBehaviour<GameManager> .Instance.UserInfo.MissionList.Count; i++) {
				TBMission tMission = SingletonMonoBehaviour<TableManager> .Instance.GetMission (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList [i]);
				if (tMission.Effect .Equals(Effect) && !SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionCompleteList[i] && tMission.EffetValue <=
					SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList [i] )
				{
					CompleteMission (i, start);
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// "CityLv" missions track the current level rather than a count, so their counter is
	/// overwritten with CityLevel instead of incremented.
	/// </summary>
	private void UpdateMissionCityLevel()
	{
		if (SingletonMonoBehaviour<GameManager> .Instance.UserInfo.MissionList.Count > 0)
		{
			for (int i = 0; i < SingletonMonoBehaviour<GameManager> .Instance.UserInfo.MissionList.Count; i++) {
				TBMission tMission = SingletonMonoBehaviour<TableManager> .Instance.GetMission (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList [i]);
				if (tMission.Effect .Equals("CityLv") && !SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionCompleteList[i])
					SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList [i] = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel;
			}
		}
	}

	/// <summary>
	/// Like CheckMission, but for "CityLv" missions, and the stored level must equal EffetValue
	/// exactly rather than reach it. A target of 10 matches only while the stored value is 10.
	/// </summary>
	private bool CheckCityLevelMission(bool Start = false)
	{
		if (SingletonMonoBehaviour<GameManager> .Instance.UserInfo.MissionList.Count > 0)
		{
			for (int i = 0; i < SingletonMonoBehaviour<GameManager> .Instance.UserInfo.MissionList.Count; i++) {
				TBMission tMission = SingletonMonoBehaviour<TableManager> .Instance.GetMission (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList [i]);
				if (tMission.Effect .Equals("CityLv") && !SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionCompleteList[i] && tMission.EffetValue ==
					SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList [i] )
				{
					CompleteMission (i, Start);
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Flips whether a finished auto-touch run chains into the next one, and shows the new state.
	/// </summary>
	private void SetAutoContinue()
	{
		m_AutoContinued = !m_AutoContinued;
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.AutoContinueToggle (m_AutoContinued);
	}

	/// <summary>
	/// Starts an auto-touch run if none is running and an item is held, spending one item. The
	/// duration is Auto_KeepTime, plus Auto_TimeUp_Value per AutoTimeLevel above 1, plus
	/// Auto_TimeUp_ValueAdditive × (1 + … + level − 2). With 10, 2, 0.5 and level 3, that is 10 + 4
	/// + 0.5 = 14.5 seconds. At an Auto_ClickPerSecond of 5, one automatic tap happens every 0.2
	/// seconds.
	/// </summary>
	private void StartAutoTouch()
	{
		if (!m_StartAutoTouch) {
			if(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.AutoCount > 0)
			{
				m_StartAutoTouch = true;

				// InvariantCulture makes "0.5" parse the same on devices whose locale uses a
				// decimal comma.
				float t_AutoTouchSetTime = float.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetBasic("Auto_KeepTime"), CultureInfo.InvariantCulture);
				float t_AutoTouchTimeAdd = float.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetBasic("Auto_TimeUp_ValueAdditive"), CultureInfo.InvariantCulture);
				float t_AutoTouchTimeUp = 0;
				float t_AutoTouchTimeAdditive = 0;
				int tAutoLevel = SingletonMonoBehaviour<GameManager> .Instance.UserInfo.AutoTimeLevel;
				if (tAutoLevel > 1) {
					t_AutoTouchTimeUp = float.Parse (SingletonMonoBehaviour<TableManager> .Instance.GetBasic ("Auto_TimeUp_Value"), CultureInfo.InvariantCulture) * (tAutoLevel-1);
					if (tAutoLevel > 2) {
						for (int i = 1; i < tAutoLevel - 1 ; i++) {
							t_AutoTouchTimeAdditive += t_AutoTouchTimeAdd * i;
						}
					}
				}

				m_FullAutoTime = t_AutoTouchSetTime + t_AutoTouchTimeUp + t_AutoTouchTimeAdditive;
				m_CurrentAutoTime = m_FullAutoTime;
				m_AutoTimeUnit = 1 / float.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetBasic("Auto_ClickPerSecond"), CultureInfo.InvariantCulture);
				// Starting the accumulator at 0 means the first automatic tap comes after a full
				// interval, not at once.
				m_AutoTimeUnitCurr = 0f;

				SingletonMonoBehaviour<GameManager>.Instance.UserInfo.AutoCount--;
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.UpdateAutoLabel ();
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.AutoTouchActiveToggle (true);
			}
		}
	}

	/// <summary>
	/// Turns earned gold into population and city EXP at one point per CostCondition gold, carrying
	/// the remainder. With CostCondition 100, 30 left over and 250 earned, 280 / 100 adds 2 to each
	/// and 80 stays. A CostCondition of 0, or a value of 0, skips the conversion, but the gold is
	/// still added to the remainder.
	/// </summary>
	private void PopulationUpdate(long value)
	{
		m_AdditivePoint += value;

		if(m_tbUserCityLevel.CostCondition != 0 && value != 0)
		{
			long tCost = m_tbUserCityLevel.CostCondition;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Population += (m_AdditivePoint / tCost);
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EXP += (m_AdditivePoint / tCost);
			m_AdditivePoint = m_AdditivePoint % tCost;

			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UILabelUpdateEXP (m_tbUserCityLevel.Exp);
		}
	}

	/// <summary>
	/// Per-frame game loop, halted while networking or after a ruin. Its order is: escape prompt,
	/// then (unless the first-game tip is up) shake detection, auto-touch or manual tap, funding
	/// event, festival, and tax payout.
	/// </summary>
	void Update ()
	{

		if (!m_Netwoking && !m_AlreadyDie) {
			bool escape = Input.GetKeyDown(KeyCode.Escape);
			bool isOpenEscape = SingletonMonoBehaviour<GameManager>.Instance.UIManager.GetPopupEscape (true);

			// Escape opens the quit confirmation only when UIManager.GetPopupEscape(false) reports
			// nothing else to close. Its OK runs OnApplicationQuit, the same save-then-quit path a
			// system quit takes.
			if (escape && !SingletonMonoBehaviour<GameManager>.Instance.UIManager.GetPopupEscape (false)) {
				EventDelegate okEvent = new EventDelegate (this, "OnApplicationQuit");
				EventDelegate cancelEvent = new EventDelegate (SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseTextMessage");
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour <TableManager>.Instance.GetCaption ("Msg_Exit"), "Message", "", "", "idle", okEvent, true, cancelEvent);
			}

			if (!m_OnFirstGameTip) {
				if (!isOpenEscape && m_CheckGyro) {
					m_Acceleration = Input.acceleration;
					// Moves the smoothed value about 1.7 percent toward the raw reading each
					// frame, so it follows slow tilts but not sudden jolts.
					m_lowPassValue = UnityEngine.Vector3.Lerp (m_lowPassValue, m_Acceleration, m_LowPassFilterFactor);
					m_DeltaAcceleration = m_Acceleration - m_lowPassValue;
					// With the squared threshold of 4, a jolt of (1.5, 1.5, 0) from the smoothed
					// value has sqrMagnitude 4.5 and counts as a shake.
					if (m_DeltaAcceleration.sqrMagnitude >= m_ShakeDetectionThreshold) {
						// Each shake frame is logged, so a hard shake lasting several frames adds
						// several entries.
						m_GyroTimeList.Add (UnbiasedTime.Instance.Now ());
						GyroCheck ();
					}
				}

				if (m_StartAutoTouch) {
					
					// At most one automatic tap happens per frame. Once the interval is passed,
					// the gathered time is reduced with % Time.deltaTime.
					if (m_AutoTimeUnitCurr > m_AutoTimeUnit) {

						m_AutoTimeUnitCurr = m_AutoTimeUnitCurr % Time.deltaTime;

						// Tap gold plus the tap boost on it, then the festival boost applied to
						// that sum.
						long t_TaxCoin = SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.GetTapGold ();
						t_TaxCoin += SingletonMonoBehaviour<GameManager>.Instance.GetTapBoost (t_TaxCoin);
						t_TaxCoin = SingletonMonoBehaviour<GameManager>.Instance.GetFestivalBoost (t_TaxCoin);

						// The effect size follows the amount. 0 uses Touch_Coin_0 and plays no
						// sound, 250 uses Touch_Coin_300, and 4000 or more uses Touch_Coin_5000.
						string effectName = "Touch_Coin_0";

						if (t_TaxCoin > 0)
							SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("Touch");

						if (t_TaxCoin > 0 && t_TaxCoin < 100)
							effectName = "Touch_Coin_100";
						else if (t_TaxCoin >= 100 && t_TaxCoin < 300)
							effectName = "Touch_Coin_300";
						else if (t_TaxCoin >= 300 && t_TaxCoin < 500)
							effectName = "Touch_Coin_500";
						else if (t_TaxCoin >= 500 && t_TaxCoin < 700)
							effectName = "Touch_Coin_700";
						else if (t_TaxCoin >= 700 && t_TaxCoin < 1000)
							effectName = "Touch_Coin_1000";
						else if (t_TaxCoin >= 1000 && t_TaxCoin < 1500)
							effectName = "Touch_Coin_1500";
						else if (t_TaxCoin >= 1500 && t_TaxCoin < 2000)
							effectName = "Touch_Coin_2000";
						else if (t_TaxCoin >= 2000 && t_TaxCoin < 3000)
							effectName = "Touch_Coin_3000";
						else if (t_TaxCoin >= 3000 && t_TaxCoin < 4000)
							effectName = "Touch_Coin_4000";
						else if (t_TaxCoin >= 4000)
							effectName = "Touch_Coin_5000";
						
						var tempFx = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn ("Particles", effectName, DirectoryPath.Prefabs_Particle, m_ParticleParent).GetComponent<DespawnReservation> ();
						tempFx.transform.localScale = Vector3.one;
						// Picks a random spot within m_AutoPosRange around m_AutoPos.
						tempFx.transform.position = new Vector3 (m_AutoPos.x + UnityEngine.Random.Range (-m_AutoPosRange.x, m_AutoPosRange.x), m_AutoPos.y + UnityEngine.Random.Range (-m_AutoPosRange.y, m_AutoPosRange.y), m_AutoPos.z);
						// The effect despawns after 1.5 seconds under m_ParticleParent.
						tempFx.Init ("Particles", 1.5f, m_ParticleParent);

						SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold += t_TaxCoin;
						SingletonMonoBehaviour<GameManager> .Instance.UIManager.TotalGoldLabelUpdate ();
						SingletonMonoBehaviour<GameManager> .Instance.UIManager.CoinLabelUp (t_TaxCoin);

						// Automatic taps pay gold and population, but they do not advance
						// auto-item progress or tap missions; only manual taps do.
						PopulationUpdate(t_TaxCoin);

						SingletonMonoBehaviour<GameManager> .Instance.UIManager.UpdateAutoUse (m_FullAutoTime,m_CurrentAutoTime);
					} else {
						m_AutoTimeUnitCurr += Time.deltaTime;
					}

					// Ends the run when this frame would take the remaining time below zero, and
					// shows the item-progress gauge again.
					if (0 > m_CurrentAutoTime - Time.deltaTime) {
						SingletonMonoBehaviour<GameManager> .Instance.UIManager.UpdateAutoLabel ();
						SingletonMonoBehaviour<GameManager> .Instance.UIManager.AutoTouchActiveToggle (false);

						float t_AutoItemPercentage = (float)m_AutoItemGetCurrCount / (float)m_AutoItemGetCount;
						long t_AutoItemCount = m_AutoItemGetCount - m_AutoItemGetCurrCount;
						SingletonMonoBehaviour<GameManager> .Instance.UIManager.UpdateAutoSave (t_AutoItemPercentage, t_AutoItemCount);

						m_StartAutoTouch = false;
						m_CurrentAutoTime = 0;
						// Chains the next run if auto-continue is on and an item is left;
						// StartAutoTouch spends that item.
						if (m_AutoContinued && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.AutoCount > 0) {
							SingletonMonoBehaviour<GameManager> .Instance.UIManager.AutoLabelAnim ();
							StartAutoTouch ();
						}
						// Saves the spent item count shortly afterwards.
						SaveDelayed ();
					} else {
						m_CurrentAutoTime -= Time.deltaTime;
					}
				} else {
					if (!escape && Input.anyKeyDown && !isOpenEscape) {   // 눌렸다

						int touchCount = Input.touchCount;

						// In the editor the mouse stands in for touches.
						if (touchCount > 0 || UnityEngine.Application.isEditor) {

							// 처음 눌린 손가락을 찾는다
							if (UnityEngine.Application.isEditor) {
								m_Ray = m_UICamera.ScreenPointToRay (Input.mousePosition);
							} else {
								// Uses the first touch that began this frame, or touch 0 if none
								// did.
								int index = 0;
								for (int i = 0; i < touchCount; i++) {
									if (Input.GetTouch (i).phase == TouchPhase.Began) {
										index = i;
										break;
									}
								}
								m_Ray = m_UICamera.ScreenPointToRay (Input.touches [index].position);
							}

							// Ray length is 50 units; see m_TapboxNum for why only the TapBox name
							// counts.
							if (Physics.Raycast (m_Ray, out m_RayHit, 50f, m_TapboxNum) && m_RayHit.transform.name.Equals ("TapBox")) {

								long t_TaxCoin = SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.GetTapGold ();
								t_TaxCoin += SingletonMonoBehaviour<GameManager>.Instance.GetTapBoost (t_TaxCoin);
								t_TaxCoin = SingletonMonoBehaviour<GameManager>.Instance.GetFestivalBoost (t_TaxCoin);

								string effectName = "Touch_Coin_0";

								if (t_TaxCoin > 0)
									SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("Touch");

								if (t_TaxCoin > 0 && t_TaxCoin < 100)
									effectName = "Touch_Coin_100";
								else if (t_TaxCoin >= 100 && t_TaxCoin < 300)
									effectName = "Touch_Coin_300";
								else if (t_TaxCoin >= 300 && t_TaxCoin < 500)
									effectName = "Touch_Coin_500";
								else if (t_TaxCoin >= 500 && t_TaxCoin < 700)
									effectName = "Touch_Coin_700";
								else if (t_TaxCoin >= 700 && t_TaxCoin < 1000)
									effectName = "Touch_Coin_1000";
								else if (t_TaxCoin >= 1000 && t_TaxCoin < 1500)
									effectName = "Touch_Coin_1500";
								else if (t_TaxCoin >= 1500 && t_TaxCoin < 2000)
									effectName = "Touch_Coin_2000";
								else if (t_TaxCoin >= 2000 && t_TaxCoin < 3000)
									effectName = "Touch_Coin_3000";
								else if (t_TaxCoin >= 3000 && t_TaxCoin < 4000)
									effectName = "Touch_Coin_4000";
								else if (t_TaxCoin >= 4000)
									effectName = "Touch_Coin_5000";

								var tempFx = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn ("Particles", effectName, DirectoryPath.Prefabs_Particle, m_ParticleParent).GetComponent<DespawnReservation> ();
								tempFx.transform.localScale = Vector3.one;
								// The effect appears where the ray hit the tap box.
								tempFx.transform.position = m_RayHit.point;
								tempFx.Init ("Particles", 1.5f, m_ParticleParent);

								SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold += t_TaxCoin;
								SingletonMonoBehaviour<GameManager> .Instance.UIManager.TotalGoldLabelUpdate ();
								SingletonMonoBehaviour<GameManager> .Instance.UIManager.CoinLabelUp (t_TaxCoin);

								PopulationUpdate(t_TaxCoin);

								if (!m_StartAutoTouch) {
									// Counts toward the next auto-touch item. At the target, the
									// count wraps and one item is added: with a target of 79 and a
									// count of 78, the next tap makes 79, which becomes 0 plus one
									// item.
									m_AutoItemGetCurrCount++;
									if (m_AutoItemGetCurrCount >= m_AutoItemGetCount) {
										m_AutoItemGetCurrCount -= m_AutoItemGetCount;
										SingletonMonoBehaviour<GameManager> .Instance.UserInfo.AutoCount += 1;
										SingletonMonoBehaviour<GameManager> .Instance.UIManager.UpdateAutoLabel ();
									}

									float t_AutoItemPercentage = (float)m_AutoItemGetCurrCount / (float)m_AutoItemGetCount;
									long t_AutoItemCount = m_AutoItemGetCount - m_AutoItemGetCurrCount;
									SingletonMonoBehaviour<GameManager> .Instance.UIManager.UpdateAutoSave (t_AutoItemPercentage, t_AutoItemCount);

									// The tap missions advance on each gold-earning manual tap.
									UpdateMission ("TapCount");

									CheckMission ("TapCount");
								}
							}
						}
					}
				}

				if (m_StartTimeEvent) {
					// Elapsed share of the event. 15 of 30 seconds gives 0.5, and with 1000 gold
					// plus a 200 boost the label shows 600.
					var currPerset = m_CurrTimeEventTime / m_TargetTimeEventTime;
					SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetTimeEvent (currPerset);
					long tTimeEventGold = (long)((m_TimeEventTargetGold + SingletonMonoBehaviour<GameManager> .Instance.GetTimeResultBoost(m_TimeEventTargetGold))* currPerset);
					SingletonMonoBehaviour<GameManager>.Instance.UIManager.TimeresultCoinLabelUp (tTimeEventGold);

					// Finishes when this frame would pass the target. The full amount plus boost
					// is paid, the looping sound is stopped and the funding mission advances.
					if (m_TargetTimeEventTime < m_CurrTimeEventTime + Time.deltaTime) {
						SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold += m_TimeEventTargetGold + SingletonMonoBehaviour<GameManager>.Instance.GetTimeResultBoost(m_TimeEventTargetGold);
						SingletonMonoBehaviour<GameManager> .Instance.UIManager.TimeresultCoinLabelUp (m_TimeEventTargetGold + SingletonMonoBehaviour<GameManager> .Instance.GetTimeResultBoost(m_TimeEventTargetGold), true);
						SingletonMonoBehaviour<SoundManager>.Instance.Stop (m_InTimeAudio);
						SingletonMonoBehaviour<GameManager>.Instance.UIManager.TotalGoldLabelUpdate ();
						m_StartTimeEvent = false;
						SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetTimeEvent (1, true);
						m_CurrTimeEventTime = 0;

						UpdateMission ("FundingCount");
						CheckMission ("FundingCount");
						SaveDelayed ();
					} else
						m_CurrTimeEventTime += Time.deltaTime;
				}

				if (m_StartFestivalEvent) {

					// Share of the festival elapsed, drawn on the festival gauge.
					float currPerset = m_CurrentFestivalTime / m_TargetFestivalTime;
					SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetFestivalEvent (currPerset);

					// At the end, the game music replaces the festival music unless a popup is
					// open, the ratio returns to 1 and the level-up banner is hidden.
					if (m_TargetFestivalTime < m_CurrentFestivalTime + Time.deltaTime) {

						if (!isOpenEscape)
							SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("GameBGM");
						
						if (SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_FestivalLevelUp.activeSelf) 
							SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_FestivalLevelUp.SetActive(false);

						SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.FestivalRatio = 1;
						m_StartFestivalEvent = false;

						SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetFestivalEvent (1, true);

						m_CurrentFestivalTime = 0;

						// The count drives both the festival mission and the FestivalCount ruin
						// events. festivalCountCheck runs first, and a ruin skips the mission
						// check.
						SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalCount++;
						UpdateMission ("FestivalCount");
						if (!festivalCountCheck ())
							CheckMission ("FestivalCount");
						SingletonMonoBehaviour<GameManager>.Instance.UIManager.UpdateFestivalCount ();

						SaveDelayed ();
					} else
						m_CurrentFestivalTime += Time.deltaTime;
				}

				// The countdown runs only while tax is pending, so it starts with the first coin
				// after a payout. Coins that arrive during it join the same payout, which moves
				// the whole amount into gold and population and resets the timer.
				if (m_TaxCoin > 0) {

					if (m_CurrTaxCoinUpdateTime - Time.deltaTime > 0) {
						m_CurrTaxCoinUpdateTime -= Time.deltaTime;
						SingletonMonoBehaviour<GameManager>.Instance.UIManager.TaxCoinLabelUp (m_TaxCoin);
					} else {
						SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TotalGold += m_TaxCoin;
						SingletonMonoBehaviour<GameManager>.Instance.UIManager.TotalGoldLabelUpdate ();

						SingletonMonoBehaviour<GameManager>.Instance.UIManager.TaxCoinLabelUp (m_TaxCoin, true);

						PopulationUpdate(m_TaxCoin);

						m_TaxCoin = 0;

						m_CurrTaxCoinUpdateTime = m_TaxCoinUpdateTime;
					}
				} else {
					SingletonMonoBehaviour<GameManager>.Instance.UIManager.TaxCoinLabelUp (m_TaxCoin);
				}
			}
		}
	}

	/// <summary>
	/// Starts a funding countdown unless one is already running. Duration and payout come from the
	/// current time result row, and the looping event sound starts.
	/// </summary>
	public void StartTimeEvent()
	{
		if (!m_StartTimeEvent) {
			m_InTimeAudio = SingletonMonoBehaviour<SoundManager>.Instance.FindAudioSource ("InStockEvent",true);
			SingletonMonoBehaviour<SoundManager>.Instance.Play (m_InTimeAudio);
			m_TargetTimeEventTime = m_tbUserTimeResult.Time;
			m_TimeEventTargetGold = m_tbUserTimeResult.Result;
			m_StartTimeEvent = true;
		}
	}

	/// <summary>
	/// Spends one festival point to start a festival when none is running. It adds festival EXP,
	/// rolls the boost ratio and duration from the current festival row and switches the music.
	/// When that first condition fails and the player has no points, the festival window opens
	/// instead; this also happens while a festival is running if the points are 0.
	/// </summary>
	public void TryFestivalEvent()
	{
		if (!m_StartFestivalEvent && SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalPoint > 0) {
			m_StartFestivalEvent = true;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalPoint--;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalEXP++;

			// Festival EXP rolls over. With 5 EXP needed and 5 held, the level goes up and EXP
			// drops to 0. The top level of the table stays the top level.
			if(m_tbFestivalLevel != null && m_tbFestivalLevel.Exp <= SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalEXP && m_tbFestivalLevel.Idx < SingletonMonoBehaviour<TableManager>.Instance.GetMaxFestivalLevel().Idx)
			{
				SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalEXP -= m_tbFestivalLevel.Exp;
				SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalLevel++;
				m_tbFestivalLevel = SingletonMonoBehaviour<TableManager>.Instance.GetFestivalLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalLevel);
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_FestivalLevelUp.SetActive(true);

			}
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UpdateFestivalLevel ();
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UpdateFestivalCount ();

			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.FestivalRatio = MUtil.RandomInt (m_tbFestivalLevel.RatioMin, m_tbFestivalLevel.RatioMax);
			// The duration is rolled on whole seconds, from the row's TimeMin and TimeMax cast to
			// int.
			m_TargetFestivalTime = MUtil.RandomInt ((int)m_tbFestivalLevel.TimeMin, (int)m_tbFestivalLevel.TimeMax);

			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("FestivalBGM");
		}
		else if (SingletonMonoBehaviour<GameManager> .Instance.UserInfo .FestivalPoint == 0)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopFestival ();
		}
	}

	/// <summary>
	/// Plays a rewarded video from Unity Ads if one is ready, otherwise from Vungle, otherwise
	/// shows the ad limit message. Requests are ignored while an ad is showing.
	/// </summary>
	public void OnShowAds()
	{
		if (!m_IsOnAd) {

			if (Advertisement.IsReady ("rewardedVideo"))
				UnityAds ();
			else if (Vungle.isAdvertAvailable())
				VungleAds ();
			else
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_AdViewLimit"));
		}
	}
		
	/// <summary>
	/// Raises the city level when EXP reaches the row's Exp, gold covers the discounted cost and a
	/// next row exists. A cost of 1000 with a discount of 200 takes 800 gold, and EXP above the
	/// requirement carries over. The new row's building is queued, the city boosters are updated,
	/// the review popup is offered once at m_ReviewLevel, and the vehicle lanes refresh.
	/// </summary>
	private void CityLevelUp()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.EXP - m_tbUserCityLevel.Exp >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - (m_tbUserCityLevel.Cost - SingletonMonoBehaviour<GameManager>.Instance.GetCityUpDiscount(m_tbUserCityLevel.Cost)) >= 0 && SingletonMonoBehaviour<TableManager> .Instance.GetCityLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel + 1) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.EXP -= m_tbUserCityLevel.Exp;
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold -= (m_tbUserCityLevel.Cost - SingletonMonoBehaviour<GameManager>.Instance.GetCityUpDiscount(m_tbUserCityLevel.Cost));

			SingletonMonoBehaviour<GameManager> .Instance.UIManager.TotalGoldLabelUpdate ();
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel++;
			
			m_tbUserCityLevel = SingletonMonoBehaviour<TableManager>.Instance.GetCityLevel(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel);
			// The building waits in m_BuildReservationList until BuildingUp runs.
			m_BuildReservationList.Add (m_tbUserCityLevel.Building);

			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.CityLevelTapBoost = m_tbUserCityLevel.TapBooster;
			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.CityLevelTaxBoost = m_tbUserCityLevel.TaxBooster;

			SingletonMonoBehaviour<GameManager>.Instance.UIManager.SetUILabeCityLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel);
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UILabelUpdateEXP (m_tbUserCityLevel.Exp);

			// ReviewEvent is stored in UserInfo, so the prompt appears only once per save.
			if (SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel == m_ReviewLevel && !SingletonMonoBehaviour<GameManager> .Instance.UserInfo.ReviewEvent) {
				SingletonMonoBehaviour<GameManager> .Instance.UserInfo.ReviewEvent = true;
				ReviePopup ();
			}

			SaveDelayed ();

			SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.RefreshLanePoint (m_tbUserCityLevel);
		}
	}

	/// <summary>
	/// Raises the PR level when gold covers the discounted cost, the city has reached the row's
	/// CityLevel and a next row exists, and grants the row's CityExp. The EXP label uses the city
	/// row's Exp as its maximum.
	/// </summary>
	private void PRLevelUp()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - (m_tbUserPRLevel.Cost - SingletonMonoBehaviour<GameManager>.Instance.GetPRUpDiscount(m_tbUserPRLevel.Cost)) >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserPRLevel.CityLevel >= 0 && SingletonMonoBehaviour<TableManager> .Instance.GetPRLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel + 1) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold -= (m_tbUserPRLevel.Cost - SingletonMonoBehaviour<GameManager>.Instance.GetPRUpDiscount(m_tbUserPRLevel.Cost));
			SingletonMonoBehaviour<GameManager> .Instance.UIManager.TotalGoldLabelUpdate ();
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.EXP += m_tbUserPRLevel.CityExp;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UILabelUpdateEXP (m_tbUserCityLevel.Exp);
			
			m_tbUserPRLevel = SingletonMonoBehaviour<TableManager>.Instance.GetPRLevel(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel);

			SaveDelayed ();
		}
	}

	/// <summary>
	/// Applies the city row's lane counts to VehicleManager and aims the camera at the row's camera
	/// target. The vehicle move points are reset and the camera snapped (setPos) or moved only when
	/// SetTarget returns true.
	/// </summary>
	public void SetCamera(bool setPos = false)
	{
		SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_CarLaneNumber = m_tbUserCityLevel.Car;
		SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_TrainLaneNumber = m_tbUserCityLevel.Train;
		SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_ShipLaneNumber = m_tbUserCityLevel.Ship;
		SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_HelicopterLaneNumber = m_tbUserCityLevel.Helicopter;
		SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_LightPlaneLaneNumber = m_tbUserCityLevel.LightPlane;
		SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_PlaneLaneNumber = m_tbUserCityLevel.Plane;

		if (SingletonMonoBehaviour<GameManager> .Instance.CameraController.SetTarget(m_tbUserCityLevel.Camera))
		{
			SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.SetMovePointNumber (m_tbUserCityLevel.Camera);
			if (setPos)
				SingletonMonoBehaviour<GameManager>.Instance.CameraController.SetCameraPos ();
			else
				SingletonMonoBehaviour<GameManager>.Instance.CameraController.MoveCameraPos ();
		}
	}



	/// <summary>
	/// Checks the same three conditions as CityLevelUp: enough EXP, enough gold after the discount,
	/// and a next row.
	/// </summary>
	public bool GetPossibleCityUpgrade()
	{
		return SingletonMonoBehaviour<GameManager> .Instance.UserInfo.EXP - m_tbUserCityLevel.Exp >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - (m_tbUserCityLevel.Cost - SingletonMonoBehaviour<GameManager>.Instance.GetCityUpDiscount(m_tbUserCityLevel.Cost)) >= 0 
			&& SingletonMonoBehaviour<TableManager> .Instance.GetCityLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel + 1,true) != null;
	}

	/// <summary>
	/// Upgrades the city, then grants Ardor (PassionPoint): Ardor_LevelPerPoint, plus one for each
	/// bonus roll won. Each bonus roll needs its UserInfo flag and uses MUtil.Choose over the
	/// weights [100 − p, p], where index 1 is a win; at p = 20 the weights are 80 and 20. On
	/// failure, the first unmet condition is reported: EXP, then gold, then max level.
	/// </summary>
	private void TryCityLevelUp()
	{
		if(GetPossibleCityUpgrade())
		{
			CityLevelUp ();
			// Sets the CityLv mission counters to the new level before the mission check below.
			UpdateMissionCityLevel ();

			long addtivenumber = 0;
			if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.ArdorAdditive) {
				float[] t_Prob = new float[2];
				float t_ProbBasic = int.Parse (SingletonMonoBehaviour<TableManager>.Instance.GetBasic ("Ardor_Acquirement_Percent"));   
				t_Prob [0] = 100.0f - t_ProbBasic;
				t_Prob [1] = t_ProbBasic;
				if (MUtil.Choose (t_Prob) == 1) {
					addtivenumber++;
				}
			}
			if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.ArdorAdditive2) {
				float[] t_Prob = new float[2];
				float t_ProbBasic = int.Parse (SingletonMonoBehaviour<TableManager>.Instance.GetBasic ("Ardor_Acquirement_Percent2"));   
				t_Prob [0] = 100.0f - t_ProbBasic;
				t_Prob [1] = t_ProbBasic;
				if (MUtil.Choose (t_Prob) == 1) {
					addtivenumber++;
				}
			}

			long t_addArdorCount = int.Parse (SingletonMonoBehaviour<TableManager>.Instance.GetBasic ("Ardor_LevelPerPoint"));
			t_addArdorCount += addtivenumber;

			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PassionPoint += t_addArdorCount;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.AdditiveArdorPoint (t_addArdorCount);
			CheckAchievement ();
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIUpgrade.Popup (true);

			m_ByForceCaption = true;
			SetByforceCaption("CityLv");

			// UpgradeFailCheck runs first, and finalCheck is not rolled once it ruins the city.
			// The city mission is checked only if neither ruin fires.
			if(!UpgradeFailCheck () && !finalCheck ())
				CheckCityLevelMission ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.EXP - m_tbUserCityLevel.Exp < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_EXP"));
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - (m_tbUserCityLevel.Cost - SingletonMonoBehaviour<GameManager>.Instance.GetCityUpDiscount(m_tbUserCityLevel.Cost)) < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Gold"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetCityLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel + 1, true) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));

	}

	public bool GetPossiblePRUpgrade()
	{
		return SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - (m_tbUserPRLevel.Cost - SingletonMonoBehaviour<GameManager>.Instance.GetPRUpDiscount(m_tbUserPRLevel.Cost)) >= 0 && 
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserPRLevel.CityLevel >= 0 && 
		SingletonMonoBehaviour<TableManager> .Instance.GetPRLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel + 1,true) != null;
	}

	/// <summary>
	/// Upgrades PR, checks achievements, plays the upgrade feedback and advances the PR mission
	/// counter, then rolls the upgrade ruin events. The PR mission is checked only if no ruin
	/// fires. On failure, the first unmet condition is reported: gold, then city level, then max
	/// level.
	/// </summary>
	private void TryPRLevelUp()
	{
		if(GetPossiblePRUpgrade())
		{
			PRLevelUp ();
			CheckAchievement ();
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIUpgrade.Popup (true);

			SetByforceCaption ("PrLv");

			UpdateMission ("PrLvCount");
			if (!UpgradeFailCheck ())
				CheckMission ("PrLvCount");
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - (m_tbUserPRLevel.Cost - SingletonMonoBehaviour<GameManager>.Instance.GetPRUpDiscount(m_tbUserPRLevel.Cost)) < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Gold"));
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserPRLevel.CityLevel < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_CityLV"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetPRLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel + 1, true) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Buys the next tap booster level at the row's full cost, with no discount. It requires the
	/// row's city and PR levels and a next row, grants CityExp and updates AdjustMent.TapBoost from
	/// the new row.
	/// </summary>
	private void TryTapBoostLevelUp()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - m_tbUserTapBoostLevel.Cost >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserTapBoostLevel.CityLevel >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.PRLevel - m_tbUserTapBoostLevel.PRLevel >= 0 && SingletonMonoBehaviour<TableManager> .Instance.GetTapBoosterLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TapBoosLevel + 1, true) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold -= m_tbUserTapBoostLevel.Cost;
			SingletonMonoBehaviour<GameManager> .Instance.UIManager.TotalGoldLabelUpdate ();
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.EXP += m_tbUserTapBoostLevel.CityExp;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TapBoosLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UILabelUpdateEXP (m_tbUserCityLevel.Exp);

			m_tbUserTapBoostLevel = SingletonMonoBehaviour<TableManager>.Instance.GetTapBoosterLevel(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TapBoosLevel);
			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.TapBoost = m_tbUserTapBoostLevel.Booster;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIUpgrade.Popup (true);

			SetByforceCaption ("TapBoosterLv");

			// If this ruins the city, the SaveDelayed below saves nothing because m_AlreadyDie is
			// set; NexframePopImage saves the reset state instead.
			UpgradeFailCheck ();
			SaveDelayed ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - m_tbUserTapBoostLevel.Cost < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Gold"));
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserTapBoostLevel.CityLevel < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_CityLV"));
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.PRLevel - m_tbUserTapBoostLevel.PRLevel < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_PRLV"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetTapBoosterLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TapBoosLevel + 1, true) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Same as the tap booster upgrade, for the tax booster; it updates AdjustMent.TaxBoost.
	/// </summary>
	private void TryTaxBoostLevelUp()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - m_tbUserTaxBoostLevel.Cost >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserTaxBoostLevel.CityLevel >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.PRLevel - m_tbUserTaxBoostLevel.PRLevel >= 0 && SingletonMonoBehaviour<TableManager> .Instance.GetTaxBoosterLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TaxBoosLevel + 1, true) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold -= m_tbUserTaxBoostLevel.Cost;
			SingletonMonoBehaviour<GameManager> .Instance.UIManager.TotalGoldLabelUpdate ();
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.EXP += m_tbUserTaxBoostLevel.CityExp;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TaxBoosLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UILabelUpdateEXP (m_tbUserCityLevel.Exp);

			m_tbUserTaxBoostLevel = SingletonMonoBehaviour<TableManager>.Instance.GetTaxBoosterLevel(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TaxBoosLevel);
			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.TaxBoost = m_tbUserTaxBoostLevel.Booster;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIUpgrade.Popup (true);

			SetByforceCaption ("TaxBoosterLv");

			UpgradeFailCheck ();
			SaveDelayed ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - m_tbUserTaxBoostLevel.Cost < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Gold"));
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserTaxBoostLevel.CityLevel < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_CityLV"));
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.PRLevel - m_tbUserTaxBoostLevel.PRLevel < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_PRLV"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetTaxBoosterLevel (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TaxBoosLevel + 1, true) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Same pattern for the time result level. A funding event already running keeps the payout it
	/// captured; the new row applies from the next StartTimeEvent.
	/// </summary>
	private void TryTimeEventLevelUp()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - m_tbUserTimeResult.Cost >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserTimeResult.CityLevel >= 0 && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.PRLevel - m_tbUserTimeResult.PRLevel >= 0 && SingletonMonoBehaviour<TableManager> .Instance.GetTimeResult (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TimeResultLevel + 1, true) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold -= m_tbUserTimeResult.Cost;
			SingletonMonoBehaviour<GameManager> .Instance.UIManager.TotalGoldLabelUpdate ();
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.EXP += m_tbUserTimeResult.CityExp;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TimeResultLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.UILabelUpdateEXP (m_tbUserCityLevel.Exp);

			m_tbUserTimeResult = SingletonMonoBehaviour<TableManager>.Instance.GetTimeResult(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TimeResultLevel);

			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIUpgrade.Popup (true);
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");

			SetByforceCaption ("TimeResult");

			UpgradeFailCheck ();
			SaveDelayed ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalGold - m_tbUserTimeResult.Cost < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Gold"));
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel - m_tbUserTimeResult.CityLevel < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_CityLV"));
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.PRLevel - m_tbUserTimeResult.PRLevel < 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_PRLV"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetTimeResult (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TimeResultLevel + 1, true) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Spends one revival point on the next CityCostSale level if the table has one, and caps the
	/// stored sale value at 1. No ruin roll follows revival upgrades.
	/// </summary>
	private void RevivalUpCityLevel()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint > 0 && SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("CityCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel + 1) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint--;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalCityCostSale = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("CityCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel).Value;
			if (SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalCityCostSale > 1f)
				SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalCityCostSale = 1f;

			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIResurrection.Popup (true);
			SaveDelayed ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint <= 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Point"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("CityCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCityCostSaleLevel + 1) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Spends one revival point on the next PrCostSale level if the table has one, capping the
	/// stored sale value at 1.
	/// </summary>
	private void RevivalUpPRLevel()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint > 0 && SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("PrCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel + 1) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint--;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalPRCostSale = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("PrCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel).Value;
			if (SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalPRCostSale > 1f)
				SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalPRCostSale = 1f;
			
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIResurrection.Popup (true);
			SaveDelayed ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint <= 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Point"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("PrCostSale", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPRCostSaleLevel + 1) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Spends one revival point on the next TapBooster revival level. Unlike the cost sales, this
	/// value is not capped.
	/// </summary>
	private void RevivalUpTapBoostLevel()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint > 0 && SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("TapBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel + 1) != null)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint--;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalTapBoost = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TapBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel).Value;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIResurrection.Popup (true);
			SaveDelayed ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint <= 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Point"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("TapBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTapBoosterLevel + 1) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Spends one revival point on the next TaxBooster revival level; the value is not capped.
	/// </summary>
	private void RevivalUpTaxBoostLevel()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint > 0 && SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("TaxBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel + 1) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint--;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalTaxBoost = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TaxBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel).Value;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIResurrection.Popup (true);
			SaveDelayed ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint <= 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Point"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("TaxBooster", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTaxBoosterLevel + 1) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Spends one revival point on the next TimeResult revival level; the value is not capped.
	/// </summary>
	private void RevivalUpTimeResultLevel()
	{
		if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint > 0 && SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("TimeResult", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel + 1) != null)
		{
			SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint--;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel++;
			SingletonMonoBehaviour<GameManager>.Instance.AdjustMent.RevivalTimeResult = SingletonMonoBehaviour<TableManager>.Instance.GetRevivalByType("TimeResult", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel).Value;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot ("UpgradeComplete");
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_UIResurrection.Popup (true);
			SaveDelayed ();
		}
		else if(SingletonMonoBehaviour<GameManager> .Instance.UserInfo.RevivalPoint <= 0)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Short_Point"));
		else if(SingletonMonoBehaviour<TableManager> .Instance.GetRevivalByType("TimeResult", SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalTimeResultLevel + 1) == null)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_UPe_Level_Max"));
	}

	/// <summary>
	/// Chooses the festival music while a festival runs, and the game music otherwise.
	/// </summary>
	public void PlayGameBGM()
	{
		if (m_StartFestivalEvent) 
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("FestivalBGM");
		else 
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("GameBGM");
	}

	/// <summary>
	/// Ruin reset. It keeps the final city level and population in GameManager.LastLevel and
	/// LastPopulation, then sets the city, PR, tap booster, tax booster and time result levels to 1
	/// and EXP, population and gold to 0. Festival level, revival levels, items and points are not
	/// touched here, and the cached table rows are not refreshed.
	/// </summary>
	private void SetResetDefault()
	{
		SingletonMonoBehaviour<GameManager>.Instance.GameOver = true;
		m_TaxCoin = 0;
		SingletonMonoBehaviour<GameManager>.Instance.LastLevel = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel;
		SingletonMonoBehaviour<GameManager>.Instance.LastPopulation = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Population;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel = 1;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel = 1;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TapBoosLevel = 1;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TaxBoosLevel = 1;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EXP = 0;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Population = 0;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TotalGold = 0;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.TimeResultLevel = 1;
	}

	/// <summary>
	/// Rolls the "LoginCount" events whose CityLevel the player has reached. EffectValue02 is how
	/// many logins back to look and EffectValue01 is a window in seconds; an event can fire when
	/// that login falls inside the window. With 5 logins stored and a count of 3, index 5 − 3 = 2
	/// is the third most recent. The first success ruins the city and ends the loop.
	/// </summary>
	private void loginCountCheck()
	{
		if (m_dieCheck)
			return;

		int tLoopMax = 0;
		if (m_EventList != null && m_EventList.Count > 0) {

			for (int i = 0, cnt = m_EventList.Count; i < cnt;  i++) {

				TBEvent tEvent = m_EventList [i];

				if (!m_AlreadyDie && tEvent.Effect.Equals ("LoginCount") )
				{
					int lopp = int.Parse (tEvent.EffectValue02);

					if (lopp > tLoopMax)
						tLoopMax = lopp;

					if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel >= tEvent.CityLevel) {
						
						if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] >= 1) {
							// Once an event's progress reaches 1, it can fire only if its
							// MinProbability is above 0, and it rolls exactly that chance.
							if (tEvent.MinProbability > 0) {
								List<DateTime> tLoginTimeList = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.LoginTimeList;
								if (tLoginTimeList.Count - lopp >= 0) {
									// Subtracting the tick counts gives the time since that login.
									var tempYou = new TimeSpan (UnbiasedTime.Instance.Now().Ticks);
									var tempMe = new TimeSpan (tLoginTimeList [tLoginTimeList.Count - lopp].Ticks);
									TimeSpan t = tempYou - tempMe;
									if (t < TimeSpan.FromSeconds (double.Parse (tEvent.EffectValue01))) 
									{
										float[] temp = new float[2];
										temp [0] = 1 - tEvent.MinProbability;
										temp [1] = tEvent.MinProbability;
										if (MUtil.Choose (temp) == 1) {
											m_AlreadyDie = true;
											SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
											SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
											SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
											StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
											break;
										}
									}
								}
							}
						} else {
							List<DateTime> tLoginTimeList = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.LoginTimeList;
							if (tLoginTimeList.Count - lopp >= 0) {
								var tempYou = new TimeSpan (UnbiasedTime.Instance.Now().Ticks);
								var tempMe = new TimeSpan (tLoginTimeList [tLoginTimeList.Count - lopp].Ticks);
								TimeSpan t = tempYou - tempMe;
								if (t < TimeSpan.FromSeconds (double.Parse (tEvent.EffectValue01))) {
									float tempProbability = tEvent.Probability;
									// After RevivalCount reaches the event's Challenge count,
									// ChallengeProbability replaces Probability.
									if (tEvent.Challenge > 0 && tEvent.Challenge <= SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount)
										tempProbability = tEvent.ChallengeProbability;

									float[] temp = new float[2];
									// Progress lowers the chance: 0.3 with progress 0.5 gives
									// 0.15. Progress 1 would give 0, which is why the branch above
									// rolls MinProbability instead.
									float tempPerc = tempProbability * (1 - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx]);
									temp [0] = 1 - tempPerc;
									temp [1] = tempPerc;
									if (MUtil.Choose (temp) == 1) {
										m_AlreadyDie = true;
										// Each ruin raises progress by Defence, capped at 1, so
										// the same event becomes rarer.
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] += tEvent.Defence;
										if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] > 1)
											SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
										StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
										break;
									}
								}
							}
						}
					}
				}
			}
			// Keeps only as many recent logins as the longest look-back among the events visited.
			// With 7 stored and a longest count of 3, the 4 oldest are dropped.
			if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.LoginTimeList.Count > tLoopMax) {
				
				int rangeMax = SingletonMonoBehaviour<GameManager> .Instance.UserInfo.LoginTimeList.Count - tLoopMax;
				for (int i = 0; i < rangeMax; i++) {
					SingletonMonoBehaviour<GameManager> .Instance.UserInfo.LoginTimeList.RemoveAt (0);
				}
			}
		}
	}

	/// <summary>
	/// Rolls the "OutTime" events against time away, measured as now minus the LastLogoutTime that
	/// SaveImmediate stored. An event can fire when the player was away longer than EffectValue01
	/// seconds, with the same progress and challenge rules as loginCountCheck. A LastLogoutTime of
	/// DateTime.MaxValue skips the check.
	/// </summary>
	private void LastConnectionCheck()
	{
		if (SingletonMonoBehaviour<GameManager> .Instance.UserInfo .LastLogoutTime != DateTime.MaxValue && !m_AlreadyDie)
			if (m_EventList != null && m_EventList.Count > 0) {
				for (int i = m_EventList.Count, cnt = 0; cnt < i; cnt++) {
					TBEvent tEvent = m_EventList [cnt];
					if (tEvent.Effect.Equals ("OutTime") &&  SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel >= tEvent.CityLevel ) {
						if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] >= 1) {
							
							if (tEvent.MinProbability > 0)
							{
								var tempYou = new TimeSpan (UnbiasedTime.Instance.Now().Ticks);
								var tempMe = new TimeSpan (SingletonMonoBehaviour<GameManager> .Instance.UserInfo .LastLogoutTime.Ticks);
								TimeSpan t = tempYou - tempMe;
								if (t > TimeSpan.FromSeconds (double.Parse (tEvent.EffectValue01))) {
									float[] temp = new float[2];
									temp [0] = 1 - tEvent.MinProbability;
									temp [1] = tEvent.MinProbability;
									if (MUtil.Choose (temp) == 1) {
										m_AlreadyDie = true;
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
										StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription,tEvent.Image));
										break;
									}
								}
							}
						} else {
							var tempYou = new TimeSpan (UnbiasedTime.Instance.Now().Ticks);
							var tempMe = new TimeSpan (SingletonMonoBehaviour<GameManager> .Instance.UserInfo .LastLogoutTime.Ticks);
							TimeSpan t = tempYou - tempMe;
							if (t > TimeSpan.FromSeconds (double.Parse (tEvent.EffectValue01))) {
								float tempProbability = tEvent.Probability;
								if (tEvent.Challenge > 0 && tEvent.Challenge <= SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount)
									tempProbability = tEvent.ChallengeProbability;

								float[] temp = new float[2];
								float tempPerc = tempProbability * (1 - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx]);
								temp [0] = 1 - tempPerc;
								temp [1] = tempPerc;
								if (MUtil.Choose (temp) == 1) {
									m_AlreadyDie = true;
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] += tEvent.Defence;
									if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] > 1)
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
									StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
									break;
								}
							}
						}
					}
				}
			}
	}

	/// <summary>
	/// Ruin sequence shared by every ruin event. It counts the ruin toward the RuinedCount mission,
	/// adds the city level to TotalLevel, and raises LastScore by 1 + 2 + … + CityLevel before
	/// posting it to the leaderboard; city level 5 over a LastScore of 100 gives 115. After two
	/// frames it resets the player and saves directly, since the delayed saves are off once
	/// m_AlreadyDie is set. One frame later it shows the ruin image popup.
	/// </summary>
	private IEnumerator NexframePopImage(string caption , string dscription , string image)
	{
		m_AlreadyDie = true;
		UpdateMission ("RuinedCount");
		SingletonMonoBehaviour<GameManager> .Instance.UserInfo.TotalLevel += SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel;
		long tscore = SingletonMonoBehaviour<GameManager> .Instance.UserInfo.LastScore;
		for (int i = 1; i <= SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel; i++)
			tscore += i;
		SingletonMonoBehaviour<GameManager> .Instance.UserInfo.LastScore = tscore;
		Singleton<GooglePlayManager>.Instance.SetScoreOnLeaderBoard (tscore);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		SetResetDefault ();
		SaveImmediate ();
		yield return new WaitForEndOfFrame ();
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopImageMessage (caption, dscription, image);
	}

	/// <summary>
	/// Rolls the "FestivalCount" events after a festival ends. An event can fire only when
	/// FestivalCount is a multiple of its EffectValue01, so a value of 3 gives chances at 3, 6 and
	/// 9. Returns true on a ruin, and also when m_dieCheck is set, so the caller skips its mission
	/// check.
	/// </summary>
	private bool festivalCountCheck()
	{
		if (m_dieCheck)
			return true;

		bool Ruined = false;
		if (!m_AlreadyDie && m_EventList != null && m_EventList.Count > 0) {
			for (int i = m_EventList.Count, cnt = 0; cnt < i;  cnt++) {
				TBEvent tEvent = m_EventList [cnt];
				if(tEvent.Effect.Equals("FestivalCount") && SingletonMonoBehaviour<GameManager> .Instance.UserInfo.CityLevel >= tEvent.CityLevel)
				{
					if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] >= 1) {
						if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalCount % int.Parse(tEvent.EffectValue01) == 0 && tEvent.MinProbability > 0) {
							float[] temp = new float[2];
							temp [0] = 1 - tEvent.MinProbability;
							temp [1] = tEvent.MinProbability;
							if (MUtil.Choose (temp) == 1) {
								m_AlreadyDie = true;
								Ruined = true;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
								StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
								break;
							}
						}
					} else {
						if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalCount % int.Parse(tEvent.EffectValue01) == 0) {
							float tempProbability = tEvent.Probability;
							if (tEvent.Challenge > 0 && tEvent.Challenge <= SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount)
								tempProbability = tEvent.ChallengeProbability;

							float[] temp = new float[2];
							float tempPerc = tempProbability * (1 - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx]);
							temp [0] = 1 - tempPerc;
							temp [1] = tempPerc;
							if (MUtil.Choose (temp) == 1) {
								m_AlreadyDie = true;
								Ruined = true;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] += tEvent.Defence;
								if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] > 1)
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
								StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
								break;
							}
						}
					}
				}
			}
		}
		return Ruined;
	}

	/// <summary>
	/// True when any "Gyro" event can still fire: its progress is below 1, or it is at 1 but has a
	/// MinProbability above 0. The event's city level is not checked here, so shake logging can run
	/// before any Gyro event is reachable.
	/// </summary>
	private bool CheckGyroUpdate()
	{
		if (m_dieCheck)
			return false;

		bool Upgate = false;
		if (m_EventList != null && m_EventList.Count > 0) {
			for (int i = m_EventList.Count, cnt = 0; cnt < i;  cnt++) {
				TBEvent tEvent = m_EventList [cnt];
				if (tEvent.Effect.Equals ("Gyro")) {
					if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] >= 1) {
						if (tEvent.MinProbability > 0)
							Upgate = true;
					} else {
						Upgate = true;
					}
				}
			}
		}
		return Upgate;
	}

	/// <summary>
	/// Called on each shake frame. A "Gyro" event can fire when the shake EffectValue02 entries
	/// back is within EffectValue01 seconds (parsed as an int) and the log holds more than that
	/// many entries; with a count of 3, at least 4 shakes must be logged. Chances follow
	/// loginCountCheck's progress rules, and a ruin here also unlocks the "earthquake" achievement.
	/// </summary>
	private void GyroCheck()
	{
		if (m_dieCheck)
			return;

		if (!m_AlreadyDie && m_EventList != null && m_EventList.Count > 0) {
			int tLoopMax = 0;
			for (int i = m_EventList.Count, cnt = 0; cnt < i;  cnt++) {

				TBEvent tEvent = m_EventList [cnt];

				if (tEvent.Effect.Equals ("Gyro") ) {

					int lopp = int.Parse (tEvent.EffectValue02);

					if (lopp > tLoopMax)
						tLoopMax = lopp;
					
					if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel >= tEvent.CityLevel && m_GyroTimeList.Count - lopp > 0) {
						var tempYou = new TimeSpan (UnbiasedTime.Instance.Now().Ticks);
						var tempMe = new TimeSpan (m_GyroTimeList [m_GyroTimeList.Count - lopp].Ticks);
						TimeSpan t = tempYou - tempMe;
						if (t < TimeSpan.FromSeconds (int.Parse (tEvent.EffectValue01))) {
							if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] >= 1) {
								if (tEvent.MinProbability > 0) {
									float[] temp = new float[2];
									temp [0] = 1 - tEvent.MinProbability;
									temp [1] = tEvent.MinProbability;
									if (MUtil.Choose (temp) == 1) {
										m_AlreadyDie = true;
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
										MakeAcheivement ("earthquake");
										StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
										break;
									}
								}
							} else {
								float tempProbability = tEvent.Probability;
								if (tEvent.Challenge > 0 && tEvent.Challenge <= SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount)
									tempProbability = tEvent.ChallengeProbability;

								float[] temp = new float[2];
								float tempPerc = tempProbability * (1 - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx]);
								temp [0] = 1 - tempPerc;
								temp [1] = tempPerc;
								if (MUtil.Choose (temp) == 1) {
									m_AlreadyDie = true;
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] += tEvent.Defence;
									if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] > 1)
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
									MakeAcheivement ("earthquake");
									StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
									break;
								}
							}
						}
					}
				}
			}
			// Trims the log to the longest look-back only when at least two entries are extra.
			// With a longest count of 3, 5 entries drop to 3, but 4 entries stay.
			if (m_GyroTimeList.Count > tLoopMax) {

				int rangeMax = m_GyroTimeList.Count - tLoopMax;
				if (rangeMax - 1 > 0) {
					for (int i = 0; i < rangeMax; i++) {
						m_GyroTimeList.RemoveAt (0);
					}
				}
			}
		}
	}


	/// <summary>
	/// Rolls the "Final" events, after the login checks and after a city upgrade, with the usual
	/// progress rules. Returns true on the first ruin, and false otherwise or when skipped.
	/// </summary>
	public bool finalCheck()
	{
		if (m_dieCheck)
			return false;

		if (!m_AlreadyDie && m_EventList != null && m_EventList.Count > 0) {
			for (int i = m_EventList.Count, cnt = 0; cnt < i;  cnt++) {
				TBEvent tEvent = m_EventList [cnt];
				if (tEvent.Effect.Equals ("Final") && SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel >= tEvent.CityLevel) {
					if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] >= 1) {
						if (tEvent.MinProbability > 0) {
							float[] temp = new float[2];
							temp [0] = 1 - tEvent.MinProbability;
							temp [1] = tEvent.MinProbability;
							if (MUtil.Choose (temp) == 1) {
								m_AlreadyDie = true;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
								StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
								return true;
							}
						}
					} else {
						
						float tempProbability = tEvent.Probability;
						if( tEvent.Challenge > 0 && tEvent.Challenge <= SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount )
							tempProbability = tEvent.ChallengeProbability;

						float[] temp = new float[2];
						float tempPerc = tempProbability * (1 - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx]);
						temp [0] = 1 - tempPerc;
						temp [1] = tempPerc;
						if (MUtil.Choose (temp) == 1) {
							m_AlreadyDie = true;
							SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] += tEvent.Defence;
							if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] > 1)
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
							SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
							SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
							StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rolls the "Percent" and "PercentNPC" events after each upgrade, with the usual progress
	/// rules, and returns true on the first ruin. A "PercentNPC" ruin also clears UIManager.m_NPC
	/// and, when EffectValue01 is "nowNPC", makes EffectValue02 the player's secretary.
	/// </summary>
	public bool UpgradeFailCheck()
	{
		if (m_dieCheck)
			return false;

		if (!m_AlreadyDie && m_EventList != null && m_EventList.Count > 0) {
			for (int i = m_EventList.Count, cnt = 0; cnt < i;  cnt++) {
				TBEvent tEvent = m_EventList [cnt];
				if (tEvent.Effect.Equals("PercentNPC") || tEvent.Effect.Equals("Percent")) {
					if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel >= tEvent.CityLevel) {
						if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] >= 1) {
							if (tEvent.MinProbability > 0) {
								float[] temp = new float[2];
								temp [0] = 1 - tEvent.MinProbability;
								temp [1] = tEvent.MinProbability;
								if (MUtil.Choose (temp) == 1) {
									m_AlreadyDie = true;
									if (tEvent.Effect.Equals ("PercentNPC")) {
										SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC = null;
										if (tEvent.EffectValue01.Equals ("nowNPC"))
											SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Secretary = tEvent.EffectValue02;
									}
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
									StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
									return true;
								}
							}
						} else {
							
							float tempProbability = tEvent.Probability;
							if( tEvent.Challenge > 0 && tEvent.Challenge <= SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount )
								tempProbability = tEvent.ChallengeProbability;

							float[] temp = new float[2];
							float tempPerc = tempProbability * (1 - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx]);
							temp [0] = 1 - tempPerc;
							temp [1] = tempPerc;
							if (MUtil.Choose (temp) == 1) {
								m_AlreadyDie = true;
								if (tEvent.Effect.Equals ("PercentNPC")) {
									SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC = null;
									if (tEvent.EffectValue01.Equals ("nowNPC"))
										SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Secretary = tEvent.EffectValue02;
								}
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] += tEvent.Defence;
								if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] > 1)
									SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress [tEvent.Idx] = 1;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount += 1;
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalPoint += tEvent.RewardPoint;
								StartCoroutine (NexframePopImage (tEvent.Caption, tEvent.Discription, tEvent.Image));
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Reloads the Game scene once. The flag is stored even on repeat calls so the next scene can
	/// show the failure caption. All coroutines are stopped first, including the repeating ones,
	/// and the loader is started afterwards so it survives.
	/// </summary>
	public void RestartGame(bool showFialSimpleMessage = false)
	{
		SingletonMonoBehaviour<GameManager>.Instance.ShowFailSimpleMessage = showFialSimpleMessage;

		if (!m_ScneLoad) {
			m_ScneLoad = true;
			SingletonMonoBehaviour<SoundManager>.Instance.StopAllSound ();
			StopAllCoroutines ();
			StartCoroutine ("OnLoadLevel", "Game");
		}
	}

	/// <summary>
	/// Shows the loading image, resets GameManager and the spawn pool, waits 4 seconds, then loads
	/// the scene asynchronously, yielding each frame until it is done.
	/// </summary>
	IEnumerator OnLoadLevel(string level)
	{
		SingletonMonoBehaviour<GameManager>.Instance.OnLoadImage ();
		SingletonMonoBehaviour<GameManager>.Instance.InitSceneLoad ();
		SingletonMonoBehaviour<SpawnManager>.Instance.Init ();
		SingletonMonoBehaviour<SpawnManager>.Instance.ForceDestroy ();
		yield return new WaitForSeconds(4f);
		AsyncOperation async = Application.LoadLevelAsync(level);
		while (!async.isDone) {
			yield return true;
		}
	}

	/// <summary>
	/// Grows every queued building. For each block whose grade range covers a queued number, the
	/// building with that number is activated and then set up at once (setup) or grown with
	/// GrowUpBuilding. A block covering 5 to 10 with 7 queued activates its building 7. The queue
	/// is cleared afterwards, so each number is applied once.
	/// </summary>
	public void BuildingUp(bool setup = false)
	{
		List<Building> tBuilding = new List<Building>();
		if (m_BlockList != null && m_BlockList.Count > 0 && m_BuildReservationList != null && m_BuildReservationList.Count > 0) {
			for (int j = 0; j < m_BlockList.Count; j++) {
				for (int i = 0; i < m_BuildReservationList.Count; i++) {
					if (m_BlockList [j].m_FirstBuildGrade <= m_BuildReservationList [i] && m_BlockList [j].m_LastBuildGrade >= m_BuildReservationList [i] && m_BlockList [j].m_BuilingList != null && m_BlockList [j].m_BuilingList.Count > 0) {
						tBuilding = m_BlockList [j].m_BuilingList;
						for (int k = 0; k < tBuilding.Count; k++)
							if (tBuilding [k].m_BuildingNumber == m_BuildReservationList [i]) {
								tBuilding [k].SetActive (true);
								if (setup)
									tBuilding [k].SetGrowUp (true);
								else
									tBuilding [k].GrowUpBuilding (true);
							}
					}
				}
			}
			m_BuildReservationList.Clear ();
		}
	}

	/// <summary>
	/// Becomes true only when the save in DelayedQuit succeeds.
	/// </summary>
	private bool allowQuitting= false;
	/// <summary>
	/// Cancels the first quit request, saves, and quits on the call one second later if that save
	/// succeeded. A failed save cancels the quit again and retries every second.
	/// </summary>
	void OnApplicationQuit()
	{
		if (!allowQuitting) {
			Application.CancelQuit ();
			StartCoroutine ("DelayedQuit");
		} else {
			Application.Quit ();
		}
	}

	private IEnumerator DelayedQuit()
	{
		allowQuitting = SaveImmediate ();
		yield return new WaitForSeconds (1f);
		OnApplicationQuit ();
	}

	/// <summary>
	/// Plays the rewarded video with time slowed to 0.001 and the ad flag set; HandleShowResult
	/// undoes both.
	/// </summary>
	public void UnityAds()
	{
		if (Advertisement.IsReady ("rewardedVideo")) {
			Time.timeScale = 0.001f;
			m_IsOnAd = true;
			var options = new ShowOptions{ resultCallback = HandleShowResult };
			Advertisement.Show ("rewardedVideo", options);
		}
	}

	/// <summary>
	/// Restores time and the flag for every result. Only a finished video grants festival points
	/// and closes the festival window.
	/// </summary>
	void HandleShowResult (ShowResult result)
	{
		m_IsOnAd = false;
		Time.timeScale = 1;
		switch (result) {
			case ShowResult.Finished:
			{
				AddFestivalPoint ();
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.CloseFestival ();
				break;
			}
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
		}
	}

	/// <summary>
	/// Plays a Vungle ad with the same slow-down. The finish handler is added just before the ad
	/// and removed inside itself, so it runs once per ad.
	/// </summary>
	public void VungleAds()
	{
		if (Vungle.isAdvertAvailable ()) {
			Time.timeScale = 0.001f;
			m_IsOnAd = true;
			Vungle.onAdFinishedEvent += OnVungleFinishedEvent;
			Dictionary<string, object> options = new Dictionary<string, object> ();
				options.Add ("orientation", true);
				options.Add ("large", false);

			Vungle.playAdWithOptions (options);
		}
	}

	/// <summary>
	/// Restores time and the flag, and grants festival points only for a completed view.
	/// </summary>
	void OnVungleFinishedEvent(AdFinishedEventArgs arg)
	{
		m_IsOnAd = false;
		Time.timeScale = 1;
		if (arg.IsCompletedView) {
			AddFestivalPoint ();
		}
		Vungle.onAdFinishedEvent -= OnVungleFinishedEvent;
	}

	/// <summary>
	/// Grants a random number of festival points, bounded by the festival row's ADResultCountMin
	/// and ADResultCountMax.
	/// </summary>
	private void AddFestivalPoint()
	{
		SingletonMonoBehaviour<GameManager>.Instance.AddItem ("FestivalPoint", (long)MUtil.RandomInt (m_tbFestivalLevel.ADResultCountMin, m_tbFestivalLevel.ADResultCountMax));
	}

	/// <summary>
	/// Every 60 seconds, schedules a save and restarts itself; after a ruin it stops restarting.
	/// </summary>
	private IEnumerator AutoSave()
	{
		yield return new WaitForSeconds(m_AutoSaveTime);

		if (!m_AlreadyDie) {
			SaveDelayed ();
			StartCoroutine ("AutoSave");
		}
	}

	/// <summary>
	/// Stores the auto-touch tap progress and the current time as LastLogoutTime, which
	/// LastConnectionCheck measures against next session. Then it writes everything and returns
	/// DataManager.Save's result.
	/// </summary>
	public bool SaveImmediate()
	{
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.AutoCondition = m_AutoItemGetCurrCount;
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo.LastLogoutTime = UnbiasedTime.Instance.Now();
		return Singleton<DataManager>.Instance.Save ();
	}

	/// <summary>
	/// Debounces saves: each call restarts the 2-second wait, so three upgrades 1 second apart
	/// produce one save, 2 seconds after the last.
	/// </summary>
	public void SaveDelayed()
	{
		StopCoroutine ("SaveDelayIenum");
		StartCoroutine ("SaveDelayIenum");
	}
	private IEnumerator SaveDelayIenum()
	{
		yield return new WaitForSeconds(m_SaveDelayedTime);

		if (!m_AlreadyDie) {
			SaveImmediate ();
		}
	}

	/// <summary>
	/// Asks for confirmation; the OK button runs AgreeCloudSave.
	/// </summary>
	public void SaveCloud()
	{
		EventDelegate okEvent = new EventDelegate (this, "AgreeCloudSave");
		EventDelegate cancelEvent = new EventDelegate (SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseTextMessage");
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour <TableManager>.Instance.GetCaption ("Msg_Cloud_Save"), "Message", "", "", "idle", okEvent, true, cancelEvent);
	}

	/// <summary>
	/// With a connection, shows the busy indicator and sets m_Netwoking, which halts Update, then
	/// starts the upload. Without one, it shows the internet error.
	/// </summary>
	private void AgreeCloudSave()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.Networking (true);
			m_Netwoking = true;
			StartCoroutine ("StartCloudSave");
		} else
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Error_Internet"));
	}
		
	/// <summary>
	/// Saves locally, waits 1.5 seconds, then asks GooglePlayManager to upload. A false return
	/// clears the busy state and shows an error. A true return leaves m_Netwoking set until
	/// CloudSaveResponse clears it.
	/// </summary>
	private IEnumerator StartCloudSave()
	{
		Singleton<DataManager>.Instance.Save ();
		yield return new WaitForSeconds (1.5f);
		if (!Singleton<GooglePlayManager>.Instance.SaveToCloud (false)) {
			m_Netwoking = false;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.Networking (false);
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Error_Internet"));
		}
	}

	/// <summary>
	/// Ends a cloud save: clears the busy state and shows success, or failure with msg on a new
	/// line.
	/// </summary>
	public void CloudSaveResponse(bool complete , string msg= "")
	{
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.Networking (false);
		m_Netwoking = false;
		if (complete)
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Cloud_SaveComplete"));
		else
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Cloud_SaveFail") + "\n" + msg);
	}

	/// <summary>
	/// Asks for confirmation; the OK button runs AgreeCloudLoad.
	/// </summary>
	public void LoadCloud()
	{
		EventDelegate okEvent = new EventDelegate (this, "AgreeCloudLoad");
		EventDelegate cancelEvent = new EventDelegate (SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseTextMessage");
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour <TableManager>.Instance.GetCaption ("Msg_Cloud_Load"), "Message", "", "", "idle", okEvent, true, cancelEvent);
	}

	/// <summary>
	/// Loads from the cloud when online and signed in, using the same busy state as saving, and
	/// shows an error at once if LoadFromCloud returns false. When not signed in, it calls
	/// GooglePlayManager.Init instead of loading.
	/// </summary>
	private void AgreeCloudLoad()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (Singleton<GooglePlayManager>.Instance.bLogin) {
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.Networking (true);
				m_Netwoking = true;
				if (!Singleton<GooglePlayManager>.Instance.LoadFromCloud ()) {
					m_Netwoking = false;
					SingletonMonoBehaviour<GameManager>.Instance.UIManager.Networking (false);
					SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Error_Internet"));
				}
			} else
				Singleton<GooglePlayManager>.Instance.Init ();
		} else
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Error_Internet"));
	}

	/// <summary>
	/// Clears the busy state after a failed cloud load and shows the failure message.
	/// </summary>
	public void LoadFail()
	{
		m_Netwoking = false;
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.Networking (false);
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Cloud_LoadFail"));
	}

	/// <summary>
	/// Calls SaveToCloud with true, the opposite flag from a normal upload.
	/// </summary>
	public void ClearCloud()
	{
		Singleton<GooglePlayManager>.Instance.SaveToCloud (true);
	}

	/// <summary>
	/// Grants every "Auto" coupon that is not used yet, whose time window contains now, and whose
	/// item is festival points, gold, Ardor or AutoTouch, marking each one used. Amounts are summed
	/// per item and the popup shows one line per item, so gold coupons of 100 and 50 show 150. The
	/// popup text is the caption of the granted coupon with the highest CaptionOrder. Returns true
	/// when anything was granted, and the popup's OK then runs CheckMissionAtLogin.
	/// </summary>
	public bool AutoCouponCheck()
	{
		bool temp = false;

		List<TBCoupon> tCouponList = SingletonMonoBehaviour<TableManager>.Instance.GetCouponList ();

		if (tCouponList != null && tCouponList.Count > 0) {

			string ItemGold = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Gold") + " : ";
			long ItemGoldCount = 0;

			string ItemFestival = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Festival") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Point") + " : ";
			long ItemFestivalCount = 0;

			string ItemArdor = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Ardor") + " : ";
			long ItemArdorCount = 0;

			string ItemAuto = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Auto") + " : ";
			long ItemAutoCount = 0;

			string Discription = "Message";
			int discriptionNumberHigh = -1;
			for (int i = 0; i < tCouponList.Count; i++) {
				TBCoupon tCoupon = tCouponList [i];
				// Coupons with other item codes are not marked used, so they are checked again at
				// the next login.
				if (tCoupon.CouponType == "Auto" && !SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode]) {
					DateTime time = UnbiasedTime.Instance.Now ();
					if (tCoupon.StartTime < time && time < tCoupon.EndTime) {

						if (tCoupon.ItemType == "Item") {
							
							string GItem = string.Empty;

							if (tCoupon.ItemCode == "FestivalPoint") {
								ItemFestivalCount += tCoupon.ItemValue;
								SingletonMonoBehaviour<GameManager>.Instance.AddItem (tCoupon.ItemCode, tCoupon.ItemValue);
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode] = true;
								if (tCoupon.CaptionOrder > discriptionNumberHigh)
								{
									discriptionNumberHigh = tCoupon.CaptionOrder;
									Discription = tCoupon.Caption;
								}
							}

							if (tCoupon.ItemCode == "Gold") {
								ItemGoldCount += tCoupon.ItemValue;
								SingletonMonoBehaviour<GameManager>.Instance.AddItem (tCoupon.ItemCode, tCoupon.ItemValue);
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode] = true;
								if (tCoupon.CaptionOrder > discriptionNumberHigh)
								{
									discriptionNumberHigh = tCoupon.CaptionOrder;
									Discription = tCoupon.Caption;
								}
							}

							if (tCoupon.ItemCode == "Ardor") {
								ItemArdorCount += tCoupon.ItemValue;
								SingletonMonoBehaviour<GameManager>.Instance.AddItem (tCoupon.ItemCode, tCoupon.ItemValue);
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode] = true;
								if (tCoupon.CaptionOrder > discriptionNumberHigh)
								{
									discriptionNumberHigh = tCoupon.CaptionOrder;
									Discription = tCoupon.Caption;
								}
							}

							if (tCoupon.ItemCode == "AutoTouch") {
								ItemAutoCount += tCoupon.ItemValue;
								SingletonMonoBehaviour<GameManager>.Instance.AddItem (tCoupon.ItemCode, tCoupon.ItemValue);
								SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode] = true;
								if (tCoupon.CaptionOrder > discriptionNumberHigh)
								{
									discriptionNumberHigh = tCoupon.CaptionOrder;
									Discription = tCoupon.Caption;
								}
							}
						}
					}
				}
			}
			
			// Runs even when nothing was granted.
			SaveDelayed ();
			string Title = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Coupon_ReceiveItem");
			string Content = string.Empty;
			bool add = false;
			if (ItemGoldCount != 0) {
				Content += ItemGold + ItemGoldCount.ToString();
				temp = true;
				add = true;
			}

			if (ItemFestivalCount != 0) {
			// A newline is added only between lines, not before the first.
			if(add)
					Content += "\n";
				Content += ItemFestival + ItemFestivalCount.ToString();
				temp = true;
				add = true;
			}

			if (ItemArdorCount != 0) {
			if(add)
					Content += "\n";
				Content += ItemArdor + ItemArdorCount.ToString();
				temp = true;
				add = true;
			}

			if (ItemAutoCount != 0) {
			if(add)
					Content += "\n";
				Content += ItemAuto + ItemAutoCount.ToString();
				temp = true;
				add = true;
			}

			if (temp) {
				EventDelegate nexEvent = new EventDelegate (this, "CheckMissionAtLogin");
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage ("", Discription, Content, Title, "idle",nexEvent );
			}
		}
		return temp;
	}

	/// <summary>
	/// Redeems a typed coupon code. An "Input" coupon that is unused and inside its time window
	/// grants its item, is marked used and is saved. Otherwise the message names the first failed
	/// check: already used, out of date range, or not found. An unknown code while the coupon table
	/// has not loaded shows the internet error and, when online, requests the table again.
	/// </summary>
	public void InputCoupon(string code)
	{
		TBCoupon tCoupon = SingletonMonoBehaviour<TableManager>.Instance.GetCouponByCouponCode (code);

		if (tCoupon != null && tCoupon.CouponType == "Input") {
			
			if (!SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode]) {
				DateTime time = UnbiasedTime.Instance.Now();
				if (tCoupon.StartTime < time && time < tCoupon.EndTime) {

					if (tCoupon.ItemType == "Item") {

						string GItem = string.Empty;
						string Discription = "Message";

						if (tCoupon.ItemCode == "FestivalPoint") 
						{
							GItem = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Festival") + " " + SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Point") + " : ";
							if (!tCoupon.Caption .Equals(string.Empty))
								Discription = tCoupon.Caption;
							SingletonMonoBehaviour<GameManager>.Instance.AddItem (tCoupon.ItemCode, tCoupon.ItemValue);
							SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode] = true;
						}

						if (tCoupon.ItemCode == "Gold") 
						{
							GItem = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Gold") + " : ";
							if (!tCoupon.Caption .Equals(string.Empty))
								Discription = tCoupon.Caption;
							SingletonMonoBehaviour<GameManager>.Instance.AddItem (tCoupon.ItemCode, tCoupon.ItemValue);
							SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode] = true;
						}

						if (tCoupon.ItemCode == "Ardor") 
						{
							GItem = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Ardor") + " : ";
							if (!tCoupon.Caption .Equals(string.Empty))
								Discription = tCoupon.Caption;
							SingletonMonoBehaviour<GameManager>.Instance.AddItem (tCoupon.ItemCode, tCoupon.ItemValue);
							SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode] = true;
						}

						if (tCoupon.ItemCode == "AutoTouch") 
						{
							GItem = SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Name_Auto") + " : ";
							if (!tCoupon.Caption .Equals(string.Empty))
								Discription = tCoupon.Caption;
							SingletonMonoBehaviour<GameManager>.Instance.AddItem (tCoupon.ItemCode, tCoupon.ItemValue);
							SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CouponUseage [tCoupon.CouponCode] = true;
						}
						SaveDelayed ();
						// GItem stays empty for an item code that none of the four branches
						// handle. The coupon is then not marked used, and "not found" is shown.
						if(!string.IsNullOrEmpty(GItem))
							SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage ("", Discription, GItem + tCoupon.ItemValue.ToString (), SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Coupon_ReceiveItem"));
						else
							SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Coupon_E_NotFound"));
					}else
						SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_Coupon_E_NotFound"));
				} else
					SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Coupon_E_DateRange"));
			} else
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Coupon_E_Useage"));
		} else if (tCoupon == null) {
			if (!SingletonMonoBehaviour<GameManager>.Instance.LoadCouponTable) {
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Error_Internet"));
				if(!SingletonMonoBehaviour<GameManager>.Instance.LoadCouponTable && Application.internetReachability != NetworkReachability.NotReachable)
					GoSheets.GetGoogleDocText(SingletonMonoBehaviour<GameManager>.Instance.CouponURL,"Coupon");
			} else
				SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Coupon_E_NotFound"));
		}else
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Msg_Coupon_E_NotFound"));
	}

	/// <summary>
	/// Only for an authenticated user: closes the festival window before opening the achievements
	/// screen.
	/// </summary>
	public void ShowAcheivement()
	{
		if (Social.localUser.authenticated) {
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.CloseFestival ();
			Social.ShowAchievementsUI ();
		}
	}

	/// <summary>
	/// Only for an authenticated user: closes the festival window before opening the leaderboard
	/// screen.
	/// </summary>
	public void ShowLeaderboad()
	{
		if (Social.localUser.authenticated) {
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.CloseFestival ();
			Social.ShowLeaderboardUI ();
		}
	}

	public void OnAcheivement()
	{
	}


	/// <summary>
	/// Offers to open the store page; the OK button runs GotoReview.
	/// </summary>
	private void ReviePopup()
	{
		EventDelegate okEvent = new EventDelegate (this, "GotoReview");
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage (SingletonMonoBehaviour<TableManager>.Instance.GetCaption ("Msg_GoReview"), "Message", "", "", "idle", okEvent, true);
	}

	/// <summary>
	/// Opens the store page, then offers the review reward after a short wait.
	/// </summary>
	public void GotoReview()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.city");
		StartCoroutine (OnReviewReward ());
	}

	/// <summary>
	/// Waits for the end of the frame and then 2 seconds before showing the reward popup; its OK
	/// button runs GetReviewReward.
	/// </summary>
	private IEnumerator OnReviewReward()
	{
		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (2f);
		EventDelegate okEvent = new EventDelegate (this, "GetReviewReward");
		SingletonMonoBehaviour<GameManager>.Instance.UIManager.PopTextMessage(string.Format (SingletonMonoBehaviour<TableManager> .Instance.GetCaption ("Msg_ReviewReward"), SingletonMonoBehaviour<TableManager> .Instance.GetCaption (m_ReviewRewardItemName), m_ReviewRewardPoint), "Message", "", "", "idle", okEvent);
	}


	/// <summary>
	/// Adds m_ReviewRewardPoint of m_ReviewRewardItem through GameManager.AddItem.
	/// </summary>
	public void GetReviewReward()
	{
		SingletonMonoBehaviour<GameManager>.Instance.AddItem(m_ReviewRewardItem,m_ReviewRewardPoint);
	}


	/// <summary>
	/// Setting m_AlreadyDie halts Update, the delayed and automatic saves, and the ruin checks.
	/// </summary>
	public void StopUpdate()
	{
		m_AlreadyDie = true;
	}

	/// <summary>
	/// Name of the music StopBGM returned when the app was paused; it is replayed on resume.
	/// </summary>
	private string m_LastBGM;
	/// <summary>
	/// Saves at once when the app goes to the background, and pauses sound and Vungle. On return,
	/// it replays the remembered music and resumes both.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)  
	{
		if (pauseStatus) 
		{
			SaveImmediate ();
			SingletonMonoBehaviour<SoundManager>.Instance.Pause ();
			m_LastBGM = SingletonMonoBehaviour<SoundManager>.Instance.StopBGM ();
			Vungle.onPause ();
		} else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM (m_LastBGM);
			SingletonMonoBehaviour<SoundManager>.Instance.Resum ();
			Vungle.onResume ();
		}
	}

}
