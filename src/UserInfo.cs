using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved profile; the defaults here are what a new profile starts with.
/// </summary>
public class UserInfo
{
	/// <summary>
	/// Starts as a single space rather than empty.
	/// </summary>
	public string Name = " ";
	public string Secretary = "Npc01";
	public Int32 CityLevel = 1;
	public Int32 PRLevel = 1;
	public Int64 EXP = 0;
	public Int64 Population = 0;

	public Int32 TapBoosLevel = 1;        //부스터 레벨
	public Int32 TaxBoosLevel = 1;        //부스터 레벨

	public Int32 TimeResultLevel = 1;     //시간 보상 레벨

	public Int64 TotalGold = 0;
	public Int64 Ruby = 0;

	public Int64 RevivalPoint = 0;
	/// <summary>
	/// Starts at one, unlike the other counters.
	/// </summary>
	public Int64 RevivalCount = 1;
	public Int32 RevivalTapBoosterLevel = 1;
	public Int32 RevivalTaxBoosterLevel = 1;
	public Int32 RevivalCityCostSaleLevel = 1;
	public Int32 RevivalPRCostSaleLevel = 1;
	public Int32 RevivalTimeResultLevel = 1;

	public Int64 FestivalPoint = 0;
	public Int64 FestivalEXP = 0;
	public Int32 FestivalLevel = 1;
	public Int64 FestivalCount = 0;

	public Int64 LoginCount = 0;
	public string Language = "KR";

	/// <summary>
	/// Keyed by event Idx.
	/// </summary>
	public Dictionary<string, float> EventProgress = new Dictionary<string, float>();
	/// <summary>
	/// Keyed by coupon code, true once used.
	/// </summary>
	public Dictionary<string, bool> CouponUseage = new Dictionary<string, bool>();
	public Dictionary<string, bool> Acheivement = new Dictionary<string, bool>();

	public bool ReviewEvent = false;

	public List<DateTime> LoginTimeList = new List<DateTime>();
	public List<DateTime> GyroTimeList = new List<DateTime>();
	public List<string> ArdorCarList = new List<string>();
	#region Arcade

	/// <summary>
	/// Tick zero stands for never set.
	/// </summary>
	public DateTime LastLogoutTime = new DateTime(0);

	public DateTime GameStartTime = new DateTime(0);           // 접속 보수

	public DateTime AdViewArdorGetTime = new DateTime(0);         // 광고 보고  받은 시간

	public DateTime AdViewRubyGetTime = new DateTime(0);          // 광고 보고  받은 시간

	public int MissionGivenDay = 0;                     // 미션을 받은 일

	/// <summary>
	/// Read alongside MissionCompleteList, so both lists need to stay the same length.
	/// </summary>
	public List<int> MissionList = new List<int>();           // 미션 리스트

	public List<bool> MissionCompleteList = new List<bool>();         // 미션 완료 리스트

	public Int64 TotalLevel = 0;

	public Int64 LastScore = 0;                     // 게임오버 스코어
	public List<Int64> MissionEffectList = new List<Int64>();              // 미션 효과 시간


	public Int64 PassionPoint = 0;                  // 재화

	public bool ArdorAdditive = false;              // 광고 제거 유무 

	public bool ArdorAdditive2 = false;             // 광고 제거 유무 

	public Int64 TryTwitterCount = 0;               // 트위터 스크린 샷 가능 횟


	public Int64 AutoCount = 0;              // 자동 스핀 구매 횟수

	/// <summary>
	/// The starting condition paired with AutoConditionLevel 1.
	/// </summary>
	public Int64 AutoCondition = 5;

	public Int32 AutoConditionLevel = 1;

	public Int32 AutoTimeLevel = 1;

	#endregion

}
