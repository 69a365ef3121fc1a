/*
 * Runs the game through Play and checks the rules behind upgrades, ruin events, missions,
 * auto-touch, coupons, tables, quitting, ads and the review prompt. Most tests start from a save
 * shaped by Play.Returning, so tips, welcome coupons and fresh missions stay out of the way. They
 * enter the Game scene with ToGame, drive it with host commands, then assert on UserInfo fields
 * and on the labels UIManager shows. Ruin events are forced by writing TBEvent chances after
 * ToGame's Calm has zeroed them all, so only the event under test can fire. Each Play sits in a
 * using block, so the engine is reset before the next case starts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths the jobs rest on, related cases grouped.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Maps each Theory case to the save changes that leave one upgrade short of a single
	/// requirement. The empty entries rely on a new save's gold being too little for the purchase.
	/// </summary>
	private static readonly Dictionary<string, Action<UserInfo>> Saves = new Dictionary<string, Action<UserInfo>>
	{
		{ "city short of EXP", s => s.TotalGold = 1000000 },
		{ "city short of gold", s => s.EXP = 10 },
		{ "city at max", s => { s.CityLevel = 42; s.EXP = 1000000; s.TotalGold = 1000000000; } },
		{ "PR short of gold", s => { } },
		{ "PR short of city level", s => { s.PRLevel = 2; s.TotalGold = 1000000; } },
		{ "PR at max", s => { s.CityLevel = 42; s.PRLevel = 20; s.TotalGold = 1000000000; } },
		{ "tap booster short of city level", s => { s.TapBoosLevel = 2; s.TotalGold = 1000000; } },
		{ "tap booster short of PR level", s => { s.CityLevel = 3; s.TapBoosLevel = 3; s.TotalGold = 1000000; } },
		{ "tax booster at max", s => { s.CityLevel = 42; s.PRLevel = 20; s.TaxBoosLevel = 10; s.TotalGold = 1000000000; } },
		{ "stock short of gold", s => { } },
	};

	/// <summary>
	/// Each row gives a save from Saves, the button under UIUpgrade to click, and the exact refusal
	/// text expected in the message panel.
	/// </summary>
	[Theory]
	[InlineData("city short of EXP", "m_CityLevelUpgradeButton", "Not enough EXP.")]
	[InlineData("city short of gold", "m_CityLevelUpgradeButton", "Not enough gold.")]
	[InlineData("city at max", "m_CityLevelUpgradeButton", "Max level.")]
	[InlineData("PR short of gold", "m_PRLevelUpgradeButton", "Not enough gold.")]
	[InlineData("PR short of city level", "m_PRLevelUpgradeButton", "City level is too low.")]
	[InlineData("PR at max", "m_PRLevelUpgradeButton", "Max level.")]
	[InlineData("tap booster short of city level", "m_TapBoostUpgradeButton", "City level is too low.")]
	[InlineData("tap booster short of PR level", "m_TapBoostUpgradeButton", "PR level is too low.")]
	[InlineData("tax booster at max", "m_TaxBoostUpgradeButton", "Max level.")]
	[InlineData("stock short of gold", "m_TimeEventUpgradeButton", "Not enough gold.")]
	public void Upgrades_RefuseWithTheReason(string save, string row, string message)
	{
		// Saves runs before Returning, so the city-level mission effect that Returning records
		// reads the city level this save sets.
		using (Play p = new Play(s => { Saves[save](s); Play.Returning(s); }))
		{
			// Levels and gold are captured only after entering the game, so the comparison covers
			// the click alone and not any changes made at login.
			p.ToGame();
			string levels = Levels();
			long gold = Play.User.TotalGold;
			p.Run("click UIManager/m_UIButtonUpgrade", "click UIManager/UIUpgrade/" + row);
			Assert.Equal(message, Play.Label("UIManager/UITextMessage/m_UILabelText"));
			Assert.Equal(levels, Levels());
			Assert.Equal(gold, Play.User.TotalGold);
		}
	}

	/// <summary>
	/// Joins the five upgrade levels with slashes, so one string comparison catches a change in any
	/// of them. For example, city 3 and PR 2 would begin "3/2/".
	/// </summary>
	private static string Levels()
	{
		UserInfo u = Play.User;
		return u.CityLevel + "/" + u.PRLevel + "/" + u.TapBoosLevel + "/" + u.TaxBoosLevel + "/" + u.TimeResultLevel;
	}

	/// <summary>Starts a returning player's game whose login checks meet the given event, made certain.</summary>
	private static Play LoginWith(string eventIdx, Action<UserInfo> save)
	{
		// Returning runs first, so the caller's changes override fields it sets, such as
		// LastLogoutTime.
		Play p = new Play(s => { Play.Returning(s); save(s); });
		// The callback runs after Calm, so this event is the only one whose chance is non-zero
		// when the login checks run on the tap.
		p.ToGame(() => TableManager.Instance.GetEvent(eventIdx).Probability = 1f);
		return p;
	}

	[Fact]
	public void LoginRuins_FireOnlyInsideTheirWindowAndFromTheirCityLevel()
	{
		DateTime now = DateTime.Now;
		// E01 at city level 2, with two logins 100 and 50 seconds ago: the ruin fires, grants one
		// revival point, and this login is added to make three entries.
		using (Play p = LoginWith("E01", s => { s.CityLevel = 2; s.LoginTimeList = new List<DateTime> { now.AddSeconds(-100), now.AddSeconds(-50) }; }))
		{
			Assert.Equal("The citizens left", Play.Label("UIManager/UIImageMessage/m_UILabelAnimText"));
			Assert.Equal(1, Play.User.RevivalPoint);
			Assert.Equal(3, Play.User.LoginTimeList.Count);
		}
		// Below city level 2 the ruin stays silent even with three recent logins, and the kept
		// list is still three long.
		using (Play p = LoginWith("E01", s => { s.CityLevel = 1; s.LoginTimeList = new List<DateTime> { now.AddSeconds(-100), now.AddSeconds(-50), now.AddSeconds(-40) }; }))
		{
			Assert.False(Play.Shown("UIManager/UIImageMessage"));
			Assert.Equal(3, Play.User.LoginTimeList.Count);
		}
		// E02 looks at LastLogoutTime. Four days away fires the ruin, while one day away does not.
		using (Play p = LoginWith("E02", s => { s.CityLevel = 2; s.LastLogoutTime = now.AddDays(-4); }))
			Assert.Equal("The city fell while you were away", Play.Label("UIManager/UIImageMessage/m_UILabelAnimText"));
		using (Play p = LoginWith("E02", s => { s.CityLevel = 2; s.LastLogoutTime = now.AddDays(-1); }))
			Assert.False(Play.Shown("UIManager/UIImageMessage"));
	}

	[Fact]
	public void UpgradeRuins_RollAfterTheUpgrade_WithTheChanceTheirProgressAndChallengeGive()
	{
		using (Play p = new Play(s => { Play.Returning(s); s.CityLevel = 3; s.TotalGold = 100000; }))
		{
			p.ToGame();
			// UpgradeFailCheck returns false when progress is already 1 despite a chance of 1. It
			// also returns false when progress is 0 and only ChallengeProbability is set.
			TBEvent npc = TableManager.Instance.GetEvent("E07");
			npc.Probability = 1f;
			Play.User.EventProgress["E07"] = 1f;
			Assert.False(Play.Controller.UpgradeFailCheck());
			Play.User.EventProgress["E07"] = 0f;
			npc.Probability = 0f;
			npc.ChallengeProbability = 1f;
			Assert.False(Play.Controller.UpgradeFailCheck());
			// With RevivalCount set and the challenge chance at 1, a real upgrade then fires E07.
			// The wait lets its message appear.
			Play.User.RevivalCount = 5;

			p.Run("click UIManager/m_UIButtonUpgrade", "click UIManager/UIUpgrade/m_TapBoostUpgradeButton", "wait 0.5");
			Assert.Equal("Your secretary left the city", Play.Label("UIManager/UIImageMessage/m_UILabelAnimText"));
			// The upgrade itself still goes through (TapBoosLevel 1), while the ruin swaps the
			// secretary and moves E07's progress to 0.25.
			Assert.Equal("Npc02", Play.User.Secretary);
			Assert.Equal(0.25f, Play.User.EventProgress["E07"]);
			Assert.Equal(1, Play.User.TapBoosLevel);
		}
		// E05 at city level 40: finalCheck refuses while progress is 1. After progress is reset to
		// 0, the upgrade to 41 shows the limit message with the new level.
		using (Play p = new Play(s => { Play.Returning(s); s.CityLevel = 40; s.EXP = 1000; s.TotalGold = 1000000; }))
		{
			p.ToGame();
			TableManager.Instance.GetEvent("E05").Probability = 1f;
			Play.User.EventProgress["E05"] = 1f;
			Assert.False(Play.Controller.finalCheck());
			Play.User.EventProgress["E05"] = 0f;
			p.Run("click UIManager/m_UIButtonUpgrade", "click UIManager/UIUpgrade/m_CityLevelUpgradeButton", "wait 0.5");
			Assert.Equal("The city reached its limit", Play.Label("UIManager/UIImageMessage/m_UILabelAnimText"));
			Assert.Equal("41", Play.Label("UIManager/UIImageMessage/m_UILabelCityLevelCount"));
		}
	}

	/// <summary>
	/// Counts 3 and 4 become 4 and 5 after one festival. With the chance at 1, the ruin message
	/// shows only for the count that reaches 5.
	/// </summary>
	[Fact]
	public void FestivalRuin_RollsOnlyOnEveryFifthFestival()
	{
		foreach (long held in new long[] { 3, 4 })
			using (Play p = new Play(s => { Play.Returning(s); s.CityLevel = 2; s.FestivalCount = held; s.FestivalPoint = 1; }))
			{
				p.ToGame();
				TableManager.Instance.GetEvent("E04").Probability = 1f;
				// The 31-second wait lets the festival run out, so its count has been added before
				// the asserts.
				p.Run("click UIManager/m_UIButtonFestival", "wait 31");
				Assert.Equal(held + 1, Play.User.FestivalCount);
				Assert.Equal(held == 4, Play.Shown("UIManager/UIImageMessage"));
			}
	}

	[Fact]
	public void GyroRuin_NeedsMoreShakesThanItsCountWithinItsWindow()
	{
		using (Play p = new Play(s => { Play.Returning(s); s.CityLevel = 2; }))
		{
			p.ToGame();
			TableManager.Instance.GetEvent("E03").Probability = 1f;
			// Three shakes, then 11 seconds, leave the next single shake without enough company in
			// the window. The two extra shakes then make three within it and fire E03.
			p.Run("shake", "shake", "shake", "wait 11", "shake", "wait 0.5");
			Assert.False(Play.Shown("UIManager/UIImageMessage"));
			p.Run("shake", "shake", "wait 0.5");
			Assert.True(Play.Shown("UIManager/UIImageMessage"));
		}
	}

	[Fact]
	public void Choose_PicksByWeightButNeverAZeroWeight_AndRandomIntIncludesBothBounds()
	{
		// A fixed seed keeps the 2000 draws repeatable.
		UnityEngine.Random.InitState(3);
		int ones = 0, low = int.MaxValue, high = int.MinValue;
		for (int i = 0; i < 2000; i++)
		{
			Assert.Equal(1, MUtil.Choose(new float[] { 0f, 1f }));
			Assert.Equal(0, MUtil.Choose(new float[] { 1f, 0f }));
			ones += MUtil.Choose(new float[] { 25f, 75f });
			int value = MUtil.RandomInt(2, 4);
			low = Math.Min(low, value);
			high = Math.Max(high, value);
		}
		// Weights 25 and 75 should pick index 1 about 1500 times in 2000, so the range allows 100
		// either way.
		Assert.InRange(ones, 1400, 1600);
		Assert.Equal(2, low);
		Assert.Equal(4, high);
		// Equal bounds give that bound, as both ends are included.
		Assert.Equal(5, MUtil.RandomInt(5, 5));
	}

	[Fact]
	public void TableParse_EmptyCellGivesZero_BlankRowEndsTheTable_UnknownKeysLogAndGiveNothing()
	{
		using (Play p = new Play())
		{
			TableManager tables = TableManager.Instance;
			// Row 1 has an empty Cost and an unparsable CityLv, and both come out 0. The blank
			// line after row 2 ends the table, so row 3 is never read and the max level is 2.
			tables.LoadPatchData(PartJobTests.Patch("TapBoosterLv.txt",
				"IDX\tCost\tBooster\tCityLv\tPrLv\tCityExp\tCaption\r\n1\t\t0.5\tx\t1\t0\tCap\r\n2\t300\t0.6\t1\t1\t0\tCap\r\n\r\n3\t900\t0.7\t1\t1\t0\tCap\r\n"));
			Assert.Equal(0, tables.GetTapBoosterLevel(1).Cost);
			Assert.Equal(0, tables.GetTapBoosterLevel(1).CityLevel);
			Assert.Contains("Parse Error:TapBoosterLv CityLv x", Debug.errors);
			Assert.Equal(300, tables.GetTapBoosterLevel(2).Cost);
			Assert.Null(tables.GetTapBoosterLevel(3));
			Assert.Equal(2, tables.GetMaxTapBoosterLevel().Idx);

			// Errors from the patch are cleared, so the count that follows covers only the three
			// unknown lookups, one logged error each.
			Debug.errors.Clear();
			Assert.Equal(string.Empty, tables.GetCaption("No_Such_Caption"));
			Assert.Null(tables.GetEvent("E99"));
			Assert.Equal(string.Empty, tables.GetBasic("No_Such_Basic"));
			Assert.Equal(3, Debug.errors.Count);

			// The twelve-digit StartTime parses as year, month, day, hour and minute. The empty
			// ItemValue gives 0.
			Assert.True(tables.LoadCouponTable("IDX\tCouponCode\tCouponType\tStartTime\tEndTime\tItemType\tItemCode\tItemValue\tCaption\tCaptionOrder\r\n7\tCODE\tInput\t202401150930\t202402010000\tItem\tGold\t\t\t1"));
			Assert.Equal(new DateTime(2024, 1, 15, 9, 30, 0), tables.GetCouponByCouponCode("CODE").StartTime);
			Assert.Equal(0, tables.GetCoupon(7).ItemValue);
		}
	}

	[Fact]
	public void Missions_CountOnlyUntilComplete_AndACityLevelMissionNeedsItsExactLevel()
	{
		using (Play p = new Play(s => { Play.Returning(s); s.CityLevel = 3; s.EXP = 1000; s.TotalGold = 100000; }))
		{
			p.ToGame();
			// Mission 0 is marked complete, so the tap raises only the other TapCount entry (index
			// 4), and index 0 stays 0.
			Play.User.MissionCompleteList[0] = true;
			Play.Controller.UpdateMission("TapCount");
			Assert.Equal(new long[] { 0, 1, 0, 0, 1 }, Play.User.MissionEffectList);
			Assert.False(Play.Controller.CheckMission("FundingCount"));

			// The upgrade records level 4 in mission slot 1, yet no completion message shows,
			// because that mission's level is not reached exactly.
			p.Run("click UIManager/m_UIButtonUpgrade", "click UIManager/UIUpgrade/m_CityLevelUpgradeButton");
			Assert.Equal(4, Play.User.CityLevel);
			Assert.Equal(4, Play.User.MissionEffectList[1]);
			Assert.False(Play.Shown("UIManager/UITextMessage"));
			// One stock payout completes the FundingCount mission and shows its title.
			Play.User.MissionEffectList[2] = 1;
			Assert.True(Play.Controller.CheckMission("FundingCount"));
			Assert.Equal("Collect a stock payout", Play.Label("UIManager/UITextMessage/m_UILabelSubTitle"));
		}
	}

	[Fact]
	public void AutoTouch_GoalShrinksAndTimeGrowsWithTheirLevels()
	{
		// A German culture checks that the goal label still reads a plain 21. Levels 4 give a goal
		// of 21 taps.
		using (Play p = new Play(s => { Play.Returning(s); s.MissionCompleteList[0] = true; s.AutoConditionLevel = 4; s.AutoCondition = 0; s.AutoTimeLevel = 4; }, () => CultureInfo.CurrentCulture = new CultureInfo("de-DE")))
		{
			p.ToGame();
			Assert.Equal("21", Play.Label("UIManager/m_UILabelAutoCondition"));
			// Reaching the goal earns one auto use, and the counter label starts again at 21.
			for (int i = 0; i < 21; i++)
				p.Run("tap");
			Assert.Equal(1, Play.User.AutoCount);
			Assert.Equal("21", Play.Label("UIManager/m_UILabelAutoCondition"));

			// The auto-touch lasts between 17.3 and 17.6 seconds. The button stays disabled until
			// then, and using it spends the earned count.
			p.Run("click UIManager/m_UIButtonAutoTouch", "wait 17.3");
			Assert.False(Play.UI.m_UIButtonAutoTouch.isEnabled);
			p.Wait(0.3f);
			Assert.True(Play.UI.m_UIButtonAutoTouch.isEnabled);
			Assert.Equal(0, Play.User.AutoCount);
		}
	}

	[Fact]
	public void Coupons_CheckTheCode_ItsDateRange_AndThatTheSheetIsLoaded()
	{
		using (Play p = new Play(s => Play.Returning(s)))
		{
			p.ToGame();
			// OLDCODE is out of date, NOPE and RUBY are not found, and FESTIVAL3 is accepted
			// without a message. Its 3 festival points and the unused RUBY are checked after the
			// loop.
			string[] codes = { "OLDCODE", "NOPE", "RUBY", "FESTIVAL3" };
			string[] answers = { "This coupon is out of date.", "Coupon not found.", "Coupon not found.", null };
			p.Run("click UIManager/m_UIButtonOption");
			for (int i = 0; i < codes.Length; i++)
			{
				p.Run("type UIManager/UIOption/m_UILabelCoupon " + codes[i], "click UIManager/UIOption/m_UIButtonInputCoupon");
				Assert.Equal(answers[i], Play.Label("UIManager/UITextMessage/m_UILabelText"));
				p.Run("back");
			}
			Assert.Equal(0, Play.User.Ruby);
			Assert.False(Play.User.CouponUseage["RUBY"]);
			Assert.Equal(3, Play.User.FestivalPoint);

			// A sheet fetched at runtime replaces the coupon table. An Auto coupon whose window
			// has not begun is neither applied nor marked used.
			Play.Game.OnGoogleDocText("Coupon", "IDX\tCouponCode\tCouponType\tStartTime\tEndTime\tItemType\tItemCode\tItemValue\tCaption\tCaptionOrder\r\n1\tLATE\tAuto\t209001010000\t209101010000\tItem\tGold\t50\tSoon\t1");
			Assert.False(Play.Controller.AutoCouponCheck());
			Assert.False(Play.User.CouponUseage["LATE"]);

			// With the sheet marked unloaded, any code gets the connection message, and the flag
			// is set back to true.
			Play.Game.LoadCouponTable = false;
			p.Run("type UIManager/UIOption/m_UILabelCoupon GOLD1000", "click UIManager/UIOption/m_UIButtonInputCoupon");
			Assert.Equal("Please check the internet connection.", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			Assert.True(Play.Game.LoadCouponTable);
		}
	}

	[Fact]
	public void Quit_WaitsUntilTheSaveIsWritten()
	{
		using (Play p = new Play())
		{
			p.Playing();
			// Pointing the save path at a missing folder makes the first write fail, so quit must
			// keep waiting. Once the folder exists, the quit completes within 2.1 seconds with the
			// save written.
			Application.persistentDataPath = Path.Combine(p.Data, "missing");
			p.Run("quit");
			Assert.False(Application.hasQuit);
			Directory.CreateDirectory(Application.persistentDataPath);
			p.Wait(2.1f);
			Assert.True(Application.hasQuit);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "UserInfo.json")));
		}
	}

	[Fact]
	public void Tables_EachLoadsFromResourcesWithItsRows()
	{
		// Under a culture whose decimal mark is a comma, float cells such as 0.1 must still parse
		// as in the resource files.
		using (Play p = new Play(null, () => CultureInfo.CurrentCulture = new CultureInfo("de-DE")))
		{
			TableManager t = TableManager.Instance;
			Assert.Equal(2450, t.GetCityLevel(7).Cost);
			Assert.Equal("Train", t.GetPRLevel(3).Type);
			Assert.Equal(0.1f, t.GetTapBoosterLevel(2).Booster, 3);
			Assert.Equal(800, t.GetTaxBoosterLevel(2).Cost);
			Assert.Equal(14, t.GetTimeResult(2).Time);
			Assert.Equal("Gyro", t.GetEvent("E03").Effect);
			Assert.Equal("터치하여 시작", t.GetCaption("Intro_StartToTouch", "KR"));
			Assert.Equal(0.1f, t.GetRevivalByType("TimeResult", 2).Value, 3);
			Assert.Equal("5", t.GetBasic("Auto_ClickPerSecond"));
			Assert.Equal("Npc02", t.GetNPCCaption("N04").NPC);
			Assert.Equal(8, t.GetFestivalLevel(5).RatioMax);
			Assert.Equal("Train", t.GetArdorShopVehicle("A02").Type);
			Assert.Equal(100, t.GetShop("ruby_100").Value);
			Assert.Equal("FundingCount", t.GetMission(4).Effect);
			Assert.Equal(8, t.GetMissionList().Count);
			Assert.Null(t.GetMissionForCategory(9));
		}
	}

	[Fact]
	public void RewardedAd_FallsBackToVungle_ThenToTheLimitMessage()
	{
		// Registering the intro as the Game scene skips the intro. With no ad network ready, the
		// festival ad refuses and grants nothing.
		using (Play p = new Play(s => Play.Returning(s), () => Engine.RegisterScene("Intro", Scenes.Game)))
		{
			p.Wait(1);
			p.Run("click UIManager/m_UIButtonFestival", "click UIManager/UIFestival/m_Adview");
			Assert.Equal("No ad is available right now.", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			Assert.Equal(0, Play.User.FestivalPoint);

			// After Vungle is initialised, the same ad grants festival points and leaves time
			// running at normal speed.
			Vungle.init("app");
			p.Run("back", "click UIManager/UIFestival/m_Adview");
			Assert.InRange(Play.User.FestivalPoint, 1, 2);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void CityLevelUp_AtThirtyAsksOnceForAReviewThatPays_AndMarksItsAchievements()
	{
		// Rising from 29 to 30 sets ReviewEvent and asks for a review. With PR at 19, the subway
		// station achievement stays unset.
		using (Play p = new Play(s => { Play.Returning(s); s.CityLevel = 29; s.PRLevel = 19; s.EXP = 1000; s.TotalGold = 1000000; }))
		{
			p.ToGame();
			p.Run("click UIManager/m_UIButtonUpgrade", "click UIManager/UIUpgrade/m_CityLevelUpgradeButton");
			Assert.Equal(30, Play.User.CityLevel);
			Assert.True(Play.User.ReviewEvent);
			Assert.False(Play.User.Acheivement["newSubwayStation"]);
			Assert.Equal("Would you leave a review?", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			long ardor = Play.User.PassionPoint;

			// OK opens one store URL. After 2.1 seconds the reward message shows, and its OK adds
			// 20 ardor.
			p.Run("click UIManager/UITextMessage/m_OKButton", "wait 2.1");
			Assert.Single(Application.openedURLs);
			Assert.Equal("Review reward: Ardor 20", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			p.Run("click UIManager/UITextMessage/m_OKButton");
			Assert.Equal(ardor + 20, Play.User.PassionPoint);

			// Back at 29, a second rise to 30 shows no prompt, because ReviewEvent is already set.
			Play.User.CityLevel = 29;
			p.Run("click UIManager/UIUpgrade/m_CityLevelUpgradeButton");
			Assert.False(Play.Shown("UIManager/UITextMessage"));
		}
	}
}
