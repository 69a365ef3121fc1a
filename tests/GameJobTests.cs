/*
 * Plays the game end to end, one test per job. Each test opens a Play in a using block so it is
 * disposed afterwards, and may first edit the save or the environment through the constructor's
 * delegates. It then brings the game to the needed screen with ToGame, Playing or UntilRacing and
 * drives it with scripted commands: tap, click, back, wait, pause, shake and similar, each taking
 * a scene path or a number of seconds. Results are read from Play.User, Play.Game, labels found by
 * scene path, and the recorded Social, SocialShare and Application calls.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job the start program offers (jobs 1 to 23 of the game), played with the host's
/// commands on the scenes it builds.
/// </summary>
public class GameJobTests
{
	/// <summary>
	/// The second constructor delegate sets the system language before the intro reads it, so the
	/// language becomes JP and only the JP title shows. The touch prompt has no text until about 9
	/// seconds have passed. After a tap, the loading screen is visible 0.5 seconds later and gone
	/// one second after that, by which time the controller exists.
	/// </summary>
	[Fact]
	public void Intro_TakesTheSystemLanguage_ThenATapLoadsTheGameBehindTheLoadingScreen()
	{
		using (Play p = new Play(null, () => Application.systemLanguage = SystemLanguage.Japanese))
		{
			Assert.Equal("JP", TableManager.Instance.Language);
			Assert.True(Play.Shown("Intro/m_Title_JP"));
			Assert.False(Play.Shown("Intro/m_Title_US"));
			Assert.Equal(110, Engine.Has<UIFont>(Program.Find("Intro/m_FontNamu")).defaultSize);
			Assert.Null(Play.Label("Intro/m_UILabelStartToTouch"));

			p.Wait(9);
			Assert.Equal("タッチしてスタート", Play.Label("Intro/m_UILabelStartToTouch"));
			p.Run("tap", "wait 0.5");
			Assert.Equal("ロード中...", Play.Label("UILoadingImage(Clone)/UILabelLoading"));
			p.Wait(1);
			Assert.NotNull(Play.Controller);
			Assert.False(Play.Shown("UILoadingImage(Clone)"));
		}
	}

	/// <summary>
	/// The saved city level 99 is clamped to 42, the table's top level, while the gold passes
	/// through unchanged. One Building per level is expected under City. The save sets no login
	/// count, so this counts as a first launch: tip page 000 opens and vehicles are not yet
	/// spawning.
	/// </summary>
	[Fact]
	public void GameStart_LoadsTheSaveClampedToTheTables_AndAFirstLaunchOpensTheTips()
	{
		using (Play p = new Play(save => { save.CityLevel = 99; save.TotalGold = 1234; }))
		{
			p.ToGame();
			Assert.Equal(42, Play.User.CityLevel);
			Assert.Equal("1234", Play.Label("UIManager/m_UILabelTotalGold"));
			Assert.Equal("42", Play.Label("UIManager/m_UILabelCityLevel"));
			Assert.Equal(0.82f, Play.Game.AdjustMent.CityLevelTapBoost, 3);
			Assert.Equal(42, Program.Find("City").GetComponentsInChildren<Building>(true).Length);
			Assert.Equal("GameBGM", Play.Bgm.clip.name);
			Assert.True(Play.Shown("UIManager/UIGameTip/000"));
			Assert.False(Play.Game.VehicleManager.m_isSpawn);
			Assert.False(Play.Shown("UILoadingImage(Clone)"));
		}
	}

	/// <summary>
	/// TapBoost and FestivalRatio are set just before the tap, so the asserted 21 coins and the
	/// auto condition of 24 follow from these values. MissionEffectList[0] counts taps, which the
	/// daily mission test relies on.
	/// </summary>
	[Fact]
	public void Tap_PaysTheRacingVehiclesTapCoinsWithTheBoosts()
	{
		using (Play p = new Play())
		{
			p.Playing().UntilRacing();
			Play.Game.AdjustMent.TapBoost = 0.4f;
			Play.Game.AdjustMent.FestivalRatio = 3;
			long gold = Play.User.TotalGold, exp = Play.User.EXP, tapped = Play.User.MissionEffectList[0];

			p.Run("tap");
			Assert.Equal(gold + 21, Play.User.TotalGold);
			Assert.Equal((gold + 21).ToString(), Play.Label("UIManager/m_UILabelTotalGold"));
			Assert.True(Play.User.EXP > exp);
			Assert.Equal("24", Play.Label("UIManager/m_UILabelAutoCondition"));
			Assert.Equal(tapped + 1, Play.User.MissionEffectList[0]);
			Assert.Contains(Program.ActiveLabels(), l => l.name == "UICoinLabel(Clone)" && l.text == "21");
		}
	}

	/// <summary>
	/// The loop steps one frame at a time, for at most 1200 frames, until the first tax accrues.
	/// With TaxBoost 0.5 that tax is 15. The amount is added to TotalGold and m_TaxCoin returns to
	/// 0 within the next 5 seconds.
	/// </summary>
	[Fact]
	public void Vehicles_DriveAcrossTheirLane_AndPayTaxEveryFiveSeconds()
	{
		using (Play p = new Play())
		{
			p.Playing();
			Play.Game.AdjustMent.TaxBoost = 0.5f;
			p.UntilRacing();
			VehicleController car = Play.Game.VehicleManager.m_VehicleList[0];
			Assert.Equal(Play.Game.VehicleManager.m_CarLanePointList[0].position.y, car.transform.position.y);
			for (int i = 0; i < 1200 && Play.Controller.m_TaxCoin == 0; i++)
				p.Wait(Program.Frame);
			Assert.Equal(15, Play.Controller.m_TaxCoin);
			Assert.False(car.m_IsRace);

			long gold = Play.User.TotalGold;
			p.Wait(5);
			Assert.Equal(gold + 15, Play.User.TotalGold);
			Assert.Equal(0, Play.Controller.m_TaxCoin);
		}
		// With city level 4 and PR level 3, the single train gets fixed lane 0.
		using (Play p = new Play(s => { Play.Returning(s); s.CityLevel = 4; s.PRLevel = 3; }))
		{
			p.ToGame().Wait(3);
			Assert.Equal(0, Play.Game.VehicleManager.m_VehicleList.Single(v => v.m_VehicleType == VehicleType.Train).m_FixLaneNum);
		}
	}

	/// <summary>
	/// With 1000 gold, 10 EXP and a 0.2 sale, the first city level costs 40. Buying it leaves 1000
	/// - 40 = 960 gold, resets EXP to 0 and grants 1 passion point. The next level is then quoted
	/// at 160.
	/// </summary>
	[Fact]
	public void Upgrades_BuyACityLevelAtTheDiscountedCost_ThenTheCameraMovesAndTheBuildingGrows()
	{
		using (Play p = new Play())
		{
			p.Playing();
			Play.User.TotalGold = 1000;
			Play.User.EXP = 10;
			Play.Game.AdjustMent.RevivalCityCostSale = 0.2f;
			p.Run("click UIManager/m_UIButtonUpgrade");
			Assert.Equal("40", Play.Label("UIManager/UIUpgrade/m_CityLevelUpgradeButton/UILabelCostPoint"));
			Assert.Equal("Raise a new building.", Play.Label("UIManager/UIUpgrade/m_CityLevelUpgradeButton/UILabelDiscription"));
			Assert.Equal("100", Play.Label("UIManager/UIUpgrade/m_PRLevelUpgradeButton/UILabelCostPoint"));

			p.Run("click UIManager/UIUpgrade/m_CityLevelUpgradeButton");
			Assert.Equal(2, Play.User.CityLevel);
			Assert.Equal(960, Play.User.TotalGold);
			Assert.Equal(0, Play.User.EXP);
			Assert.Equal(1, Play.User.PassionPoint);
			Assert.Equal("2", Play.Label("UIManager/m_UILabelCityLevel"));
			Assert.Equal("160", Play.Label("UIManager/UIUpgrade/m_CityLevelUpgradeButton/UILabelCostPoint"));

			// A second purchase with 20 EXP reaches level 3. Closing the panel and waiting 5.5
			// seconds gives the camera tween time to settle on move point 1 and building 3 time to
			// reach its default scale. Level 3 also sets the train lane number to 1.
			Play.User.EXP = 20;
			p.Run("click UIManager/UIUpgrade/m_CityLevelUpgradeButton", "click UIManager/UIUpgrade/m_CloseButton", "wait 5.5");
			Assert.Equal(3, Play.User.CityLevel);
			Assert.Equal(1, Play.Game.VehicleManager.m_TrainLaneNumber);
			Assert.Equal(Play.Game.CameraController.m_CameraMovePoint[1].position, Play.Game.CameraController.m_Camera.transform.position);
			Building third = Program.Find("City").GetComponentsInChildren<Building>(true).Single(b => b.m_BuildingNumber == 3);
			Assert.Equal(third.m_DefaultBlockScale, third.transform.localScale);
		}
	}

	[Fact]
	public void Stock_PaysItsResultWithTheRevivalBoostAtTheEnd()
	{
		// Spawning is turned off so that no tap or tax income changes the gold during the wait.
		// The result is unpaid and the button stays disabled at 11 seconds. By 12.2 seconds, 110
		// has been paid with RevivalTimeResult 0.1, and the button is enabled again.
		using (Play p = new Play())
		{
			p.Playing();
			Play.Game.VehicleManager.m_isSpawn = false;
			Play.Game.AdjustMent.RevivalTimeResult = 0.1f;
			long gold = Play.User.TotalGold;

			p.Run("click UIManager/m_UIButtonTimeEvent", "wait 11");
			Assert.False(Play.UI.m_UIButtonTimeEvent.isEnabled);
			Assert.Equal(gold, Play.User.TotalGold);
			p.Wait(1.2f);
			Assert.Equal(gold + 110, Play.User.TotalGold);
			Assert.True(Play.UI.m_UIButtonTimeEvent.isEnabled);
			Assert.Contains(Program.ActiveLabels(), l => l.name == "UICoinLabel2(Clone)" && l.text == "110");
		}
	}

	/// <summary>
	/// With no festival points, the button only toggles the festival panel open and then shut. With
	/// 1 point and 2 EXP, the next click spends the point, levels the festival up to 2, draws a
	/// ratio from 2 to 4 and switches to the festival BGM. After 36 seconds the ratio returns to 1
	/// and the count rises.
	/// </summary>
	[Fact]
	public void Festival_SpendsAPointForARatioFromItsLevel_ThenEndsAndCounts()
	{
		using (Play p = new Play())
		{
			p.Playing();
			p.Run("click UIManager/m_UIButtonFestival");
			Assert.True(Play.Shown("UIManager/UIFestival"));
			p.Run("click UIManager/m_UIButtonFestival");
			Play.User.FestivalPoint = 1;
			Play.User.FestivalEXP = 2;

			p.Run("click UIManager/m_UIButtonFestival");
			int ratio = Play.Game.AdjustMent.FestivalRatio;
			Assert.InRange(ratio, 2, 4);
			Assert.Equal(2, Play.User.FestivalLevel);
			Assert.Equal(0, Play.User.FestivalPoint);
			Assert.Equal("FestivalBGM", Play.Bgm.clip.name);
			Assert.Equal("Festival on x" + ratio, Play.Label("UIManager/m_UILableFestvialProgress"));
			Assert.Equal("Festival level up!", Play.Label("UIManager/m_FestivalLevelUp/UILabelFestivalUp"));

			p.Wait(36);
			Assert.Equal(1, Play.Game.AdjustMent.FestivalRatio);
			Assert.Equal(1, Play.User.FestivalCount);
			Assert.Equal("GameBGM", Play.Bgm.clip.name);
		}
		// At level 5 with 19 EXP, the drawn ratio lies from 5 to 8, matching the range the level
		// list shows for level 5, and the level does not change.
		using (Play p = new Play(s => { Play.Returning(s); s.FestivalLevel = 5; s.FestivalEXP = 19; s.FestivalPoint = 1; }))
		{
			p.ToGame().Run("click UIManager/m_UIButtonFestival");
			Assert.InRange(Play.Game.AdjustMent.FestivalRatio, 5, 8);
			Assert.Equal(5, Play.User.FestivalLevel);
		}
	}

	/// <summary>
	/// The ad grants 1 or 2 points and closes the panel. The pack costs 10 rubies: with none, the
	/// shortfall message appears. With 10 rubies, the click asks for confirmation and OK converts
	/// all 10 rubies into 5 points.
	/// </summary>
	[Fact]
	public void FestivalPoints_ComeFromAnAd_OrFromAPackBoughtWithRuby()
	{
		using (Play p = new Play())
		{
			p.Playing();
			p.Run("click UIManager/m_UIButtonFestival", "click UIManager/UIFestival/m_Adview");
			Assert.InRange(Play.User.FestivalPoint, 1, 2);
			Assert.False(Play.Shown("UIManager/UIFestival"));

			Play.User.FestivalPoint = 0;
			p.Run("click UIManager/m_UIButtonFestival", "click UIManager/UIFestival/m_BuyFestvial01");
			Assert.Equal("You need 10 more rubies.", Play.Label("UIManager/UITextMessage/m_UILabelText"));

			Play.User.Ruby = 10;
			p.Run("back", "click UIManager/UIFestival/m_BuyFestvial01");
			Assert.Equal("Spend 10 rubies.", Play.Label("UIManager/UITextMessage/m_UILabelSubText"));
			p.Run("click UIManager/UITextMessage/m_OKButton");
			Assert.Equal(5, Play.User.FestivalPoint);
			Assert.Equal(0, Play.User.Ruby);
			Assert.False(Play.Shown("UIManager/UIFestival"));
		}
	}

	/// <summary>
	/// The grid holds two children named 02, and only one of them is active. The current level 2 is
	/// therefore marked by swapping in a second row rather than by restyling one row.
	/// </summary>
	[Fact]
	public void FestivalLevelList_ShowsEveryLevel_WithTheCurrentOneMarked()
	{
		using (Play p = new Play())
		{
			p.Playing();
			Play.User.FestivalLevel = 2;
			p.Run("click UIManager/m_UIButtonFestivalLevelEffect");
			string grid = "UIManager/UIFestivalEffect/m_UIGridFestivalLevel";
			Assert.Equal("5", Play.Label(grid + "/05/Level"));
			Assert.Equal("8", Play.Label(grid + "/05/UILabelRange_Max"));
			Transform[] second = Program.Find(grid).transform.Cast<Transform>().Where(t => t.name == "02").ToArray();
			Assert.Equal(2, second.Length);
			Assert.Single(second, t => t.gameObject.activeSelf);
			Assert.Equal("2", Play.Label(grid + "/02/Level"));
			Assert.Equal("2", Play.Label("UIManager/UIFestivalEffect/m_UILabelFestivalLevel"));
			Assert.Equal("35", Play.Label("UIManager/UIFestivalEffect/m_UserCurrentLevel/UILabelTime_Max"));
		}
	}

	/// <summary>
	/// The save starts with 3 auto items. With the continue toggle on, a press spends one item and
	/// disables the button. When that item's time runs out within 10 seconds, the next item is
	/// spent. Once the toggle is off, no item is spent after the current one ends and the button is
	/// enabled again.
	/// </summary>
	[Fact]
	public void AutoTouch_SpendsAnItemToTapForItsTime_AndRepeatsWhileItemsLast()
	{
		using (Play p = new Play())
		{
			p.Playing().UntilRacing();
			Assert.Equal(3, Play.User.AutoCount);
			long gold = Play.User.TotalGold;
			p.Run("click UIManager/m_AutoContinueToggle", "click UIManager/m_UIButtonAutoTouch", "wait 1");
			Assert.Equal(2, Play.User.AutoCount);
			Assert.False(Play.UI.m_UIButtonAutoTouch.isEnabled);
			Assert.True(Play.User.TotalGold > gold);

			p.Wait(10);
			Assert.Equal(1, Play.User.AutoCount);
			p.Run("click UIManager/m_AutoContinueToggle", "wait 10");
			Assert.Equal(1, Play.User.AutoCount);
			Assert.True(Play.UI.m_UIButtonAutoTouch.isEnabled);
		}
	}

	[Fact]
	public void Ruin_AfterShakes_ShowsTheFailScreen_AndClosingItRestartsTheCity()
	{
		// Forcing the probability of E03 to 1 makes the four shakes trigger the earthquake. The
		// ruin takes the city from level 2 to 1, empties the gold, leaves 2 revival points,
		// reports score 3 and writes a screenshot to the data folder. After the fail screen
		// closes, the event's progress stands at 0.25 and the restart message appears one second
		// later.
		using (Play p = new Play(save => { save.CityLevel = 2; save.LoginCount = 1; save.TotalGold = 900; }))
		{
			p.ToGame().Run("back");
			TableManager.Instance.GetEvent("E03").Probability = 1f;
			p.Run("shake", "shake", "shake", "shake", "wait 1");
			Assert.Equal("An earthquake struck", Play.Label("UIManager/UIImageMessage/m_UILabelAnimText"));
			Assert.Equal("2", Play.Label("UIManager/UIImageMessage/m_UILabelCityLevelCount"));
			Assert.Equal(2, Play.User.RevivalPoint);
			Assert.Equal(1, Play.User.CityLevel);
			Assert.Equal(0, Play.User.TotalGold);
			Assert.Equal(new long[] { 3 }, Social.scores);
			Assert.True(Play.User.Acheivement.ContainsKey("earthquake"));
			Assert.True(File.Exists(Path.Combine(p.Data, Play.Game.ScreenShotFileName)));

			p.Run("wait 3", "click UIManager/UIImageMessage/m_CloseButton", "wait 4.5");
			Assert.Equal(0.25f, Play.User.EventProgress["E03"]);
			Assert.Equal("1", Play.Label("UIManager/m_UILabelCityLevel"));
			p.Wait(1);
			Assert.Equal("Let us rise again!", Play.Label("UIManager/m_UILabelSimpleMessage"));
		}
	}

	[Fact]
	public void RevivalScreen_SpendsAPointOnABoost_AndRefusesWithoutPoints()
	{
		// One revival point buys one tap boost level, from 1 to 2, worth 0.05, shown as 5.00
		// percent. With the point spent, the tax boost click is refused and its level stays at 1.
		using (Play p = new Play(save => { save.RevivalPoint = 1; save.LoginCount = 1; }))
		{
			p.ToGame().Run("back", "click UIManager/m_UIButtonResurrection");
			Assert.Equal("1", Play.Label("UIManager/UIResurrection/m_PointValue"));
			p.Run("click UIManager/UIResurrection/m_RivivalUpTap");
			Assert.Equal(2, Play.User.RevivalTapBoosterLevel);
			Assert.Equal(0.05f, Play.Game.AdjustMent.RevivalTapBoost, 3);
			Assert.Equal("01", Play.Label("UIManager/UIResurrection/m_RivivalUpTap/UILabelCurrentPoint"));
			Assert.Equal("5.00", Play.Label("UIManager/UIResurrection/m_RivivalUpTap/UILabelPercent"));

			p.Run("click UIManager/UIResurrection/m_RivivalUpTax");
			Assert.Equal("Not enough points.", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			Assert.Equal(1, Play.User.RevivalTaxBoosterLevel);
		}
	}

	/// <summary>
	/// Setting the tap counter to 19 means a single tap completes the Tap 20 times mission. Its
	/// Ruby 5 reward is paid only when OK is clicked, and the mission list then counts one success.
	/// </summary>
	[Fact]
	public void DailyMissions_ListFive_AndACompletedOnePaysOnOk()
	{
		using (Play p = new Play())
		{
			p.Playing();
			p.Run("click UIManager/m_UIButtonMission");
			Assert.Equal("5", Play.Label("UIManager/UIMission/m_UILabelTargetCount"));
			Assert.Equal("0", Play.Label("UIManager/UIMission/m_UILabelSucessCount"));
			Assert.Equal("Tap 20 times", Play.Label("UIManager/UIMission/m_MissionGrid/UIButtonMission(Clone)/UILabelEffect"));

			p.Run("back").UntilRacing();
			Play.User.MissionEffectList[0] = 19;
			p.Run("tap");
			Assert.Equal("[ffe400]Ruby 5[-]", Play.Label("UIManager/UITextMessage/m_UILabelSubText"));
			p.Run("click UIManager/UITextMessage/m_OKButton");
			Assert.Equal(5, Play.User.Ruby);
			Assert.Equal("5", Play.Label("UIManager/m_UILabelUserRubyPoint"));
			p.Run("click UIManager/m_UIButtonMission");
			Assert.Equal("1", Play.Label("UIManager/UIMission/m_UILabelSucessCount"));
			Assert.Equal("Complete", Play.Label("UIManager/UIMission/m_MissionGrid/UIButtonMission(Clone)/UILabelComplete"));
		}
	}

	/// <summary>
	/// The label is sampled once per second for 24 seconds, recording each new non-empty caption
	/// once in a row. This gives the order of the rotating notices; the second notice may be either
	/// of two captions.
	/// </summary>
	[Fact]
	public void SecretaryNotices_CycleByOrder_AndAnUpgradeForcesItsCaption()
	{
		using (Play p = new Play())
		{
			p.Playing();
			System.Collections.Generic.List<string> seen = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 24; i++)
			{
				string text = Play.Label("UIManager/m_UILabelSimpleMessage");
				if (text != null && text != string.Empty && (seen.Count == 0 || seen[seen.Count - 1] != text))
					seen.Add(text);
				p.Wait(1);
			}
			Assert.Equal("Tap the city to gather gold.", seen[0]);
			Assert.Contains(seen[1], new[] { "Racing vehicles add gold.", "Let us work hard today!" });
			Assert.Equal("Invest to grow the city.", seen[2]);

			Play.User.TotalGold = 1000;
			// Buying a tap boost forces its own caption, which is showing 0.6 seconds after the
			// panel closes.
			p.Run("click UIManager/m_UIButtonUpgrade", "click UIManager/UIUpgrade/m_TapBoostUpgradeButton", "click UIManager/UIUpgrade/m_CloseButton", "wait 0.6");
			Assert.Equal("Taps got stronger!", Play.Label("UIManager/m_UILabelSimpleMessage"));
		}
	}

	[Fact]
	public void GameTips_TurnPagesForwardAndBack_AndClose()
	{
		using (Play p = new Play())
		{
			// Clicking Next on every page in m_TipList closes the tips. When they are reopened
			// from the button they start at page 010, not 000. Previous on that first page keeps
			// 010 shown.
			p.ToGame();
			foreach (Transform page in ((UIGameTip)Play.UI.m_UIGameTip).m_TipList.ToArray())
				p.Run("click UIManager/UIGameTip/" + page.name + "/Next_Button");
			Assert.False(Play.Shown("UIManager/UIGameTip"));
			p.Run("wait 1.5", "back", "click UIManager/m_UIButtonGameTip");
			Assert.Equal("Tap the city to earn gold.", Play.Label("UIManager/UIGameTip/010/m_GameTip010_Text01"));
			Assert.False(Play.Shown("UIManager/UIGameTip/000"));
			p.Run("click UIManager/UIGameTip/010/Previous_Button");
			Assert.True(Play.Shown("UIManager/UIGameTip/010"));
			p.Run("click UIManager/UIGameTip/010/Next_Button");
			Assert.True(Play.Shown("UIManager/UIGameTip/020"));
			Assert.False(Play.Shown("UIManager/UIGameTip/010"));
			p.Run("click UIManager/UIGameTip/020/Previous_Button");
			Assert.True(Play.Shown("UIManager/UIGameTip/010"));
			p.Run("click UIManager/UIGameTip/m_CloseButton");
			Assert.False(Play.Shown("UIManager/UIGameTip"));
		}
	}

	[Fact]
	public void Options_SetTheVolume_ChangeTheLanguage_AndSaveAndLoadInTheCloud()
	{
		// Sliding the volume to 0 swaps the sound icon and stores 0 in config_sound_effect. The
		// cloud save holds 500 gold, so changing the gold to 7 and then loading from the cloud
		// restores 500. Cancelling the Korean prompt keeps the language. Confirming Japanese
		// restarts the game into JP captions after 4.5 seconds.
		using (Play p = new Play())
		{
			p.Playing();
			p.Run("click UIManager/m_UIButtonOption", "slide UIManager/UIOption/m_UISliderVolue 0");
			Assert.True(Play.Shown("UIManager/UIOption/m_UISoundOff"));
			Assert.False(Play.Shown("UIManager/UIOption/m_UISoundOn"));
			Assert.Equal(0f, PlayerPrefs.GetFloat("config_sound_effect", 1f));

			p.Run("click UIManager/UIOption/m_UIButtonCloudSave", "click UIManager/UITextMessage/m_OKButton", "wait 2");
			Assert.Equal("Saved.", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			Play.User.TotalGold = 7;
			p.Run("back", "click UIManager/UIOption/m_UIButtonCloudLoad", "click UIManager/UITextMessage/m_OKButton", "wait 4.5");
			Assert.Equal(500, Play.User.TotalGold);

			p.Run("click UIManager/m_UIButtonOption", "pick UIManager/UIOption/m_LanguageList 한국어");
			Assert.Equal("한국어(으)로 바꾸시겠습니까? 게임이 다시 시작됩니다.", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			p.Run("click UIManager/UITextMessage/m_CancelButton", "pick UIManager/UIOption/m_LanguageList 日本語");
			Assert.Equal("日本語に変更しますか?ゲームが再起動します。", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			p.Run("click UIManager/UITextMessage/m_OKButton", "wait 4.5");
			Assert.Equal("JP", Play.User.Language);
			Assert.Equal("投資", Play.Label("UIManager/m_UIButtonUpgrade/UILabelButtonName"));
		}
	}

	[Fact]
	public void Coupons_AutoOnesApplyAtLogin_AndAnInputOnePaysOnce()
	{
		// On the first login, the WELCOME coupon applies by itself and grants 500 gold and 3 auto
		// items. The typed GOLD1000 coupon adds 1000, for 1500 in total. Entering it again is
		// refused and the gold does not change.
		using (Play p = new Play())
		{
			p.ToGame().Run("back", "wait 1.5");
			Assert.Equal("Gold : 500\nAuto : 3", Play.Label("UIManager/UITextMessage/m_UILabelSubText"));
			Assert.Equal(500, Play.User.TotalGold);
			Assert.Equal(3, Play.User.AutoCount);
			Assert.True(Play.User.CouponUseage["WELCOME"]);

			p.Run("back", "click UIManager/m_UIButtonOption", "type UIManager/UIOption/m_UILabelCoupon GOLD1000", "click UIManager/UIOption/m_UIButtonInputCoupon");
			Assert.Equal("Gold : 1000", Play.Label("UIManager/UITextMessage/m_UILabelSubText"));
			Assert.Equal(1500, Play.User.TotalGold);
			p.Run("back", "click UIManager/UIOption/m_UIButtonInputCoupon");
			Assert.Equal("This coupon was already used.", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			Assert.Equal(1500, Play.User.TotalGold);
		}
	}

	[Fact]
	public void Achievements_PendingOnesAreReportedAndMarked_AndTheButtonsOpenTheBoards()
	{
		// MakeAcheivement records the achievement as pending (false). Within 7.5 seconds it is
		// reported to Social and marked true.
		using (Play p = new Play())
		{
			p.Playing();
			Play.Controller.MakeAcheivement("newSecreitary");
			Assert.False(Play.User.Acheivement["newSecreitary"]);
			p.Wait(7.5f);
			Assert.True(Play.User.Acheivement["newSecreitary"]);
			Assert.Contains("newSecreitary", Social.achievements);

			p.Run("click UIManager/m_UIButtonAcheivement", "click UIManager/m_UIButtonLeaderBoard");
			Assert.Equal(new[] { "achievements", "leaderboard" }, Social.shownBoards);
		}
	}

	[Fact]
	public void Share_FromTheFailScreen_CountsTries_AndTheThirdGivesAutoItems()
	{
		// Starting from 2 tries, this share is the third, which grants 5 auto items and the
		// bluebird achievement. The shared file is the screenshot. Both paths are compared with
		// forward slashes so the check holds on any path separator.
		using (Play p = new Play(save => { save.LoginCount = 1; save.TryTwitterCount = 2; }))
		{
			p.ToGame().Run("back");
			long autoCount = Play.User.AutoCount;
			Play.UI.PopImageMessage();
			p.Run("wait 0.5", "click UIManager/UIImageMessage/m_TwitterButtonParent/m_UIButtonTwitter");
			Assert.Equal(3, Play.User.TryTwitterCount);
			Assert.Equal(autoCount + 5, Play.User.AutoCount);
			Assert.Equal("Bluebird reward: Auto x5", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			Assert.True(Play.User.Acheivement.ContainsKey("catchbluebirds1"));
			Assert.Equal(new[] { Path.Combine(p.Data, Play.Game.ScreenShotFileName).Replace('\\', '/') }, SocialShare.shared.Select(s => s.Replace('\\', '/')));
			Assert.False(Play.Shown("UIManager/UIImageMessage/m_TwitterButtonParent"));
		}
	}

	[Fact]
	public void RubyStore_AnswersUnpaid_AndOnlyAPaidPurchaseAddsRuby()
	{
		// The store click alone adds no ruby. Only CompletePurchaseAsPaid credits the 100.
		using (Play p = new Play())
		{
			p.Playing();
			p.Run("click UIManager/m_UIButtonArdor", "click UIManager/UIArdor/ruby_100");
			Assert.Equal(0, Play.User.Ruby);
			UnityEngine.Purchasing.UnityPurchasing.CompletePurchaseAsPaid("ruby_100");
			Assert.Equal(100, Play.User.Ruby);
			Assert.Equal("100", Play.Label("UIManager/m_UILabelUserRubyPoint"));
		}
	}

	[Fact]
	public void Saving_DelayedAutomaticOnPauseAndOnQuit_AndTheNextStartLoadsIt()
	{
		// The first save lands within 2.1 seconds of play. Later changes such as the ruby reach
		// the file within 60 seconds, while pause and quit write at once. Start then reloads the
		// quit-time gold and counts a second login.
		using (Play p = new Play())
		{
			string save = Path.Combine(p.Data, "UserInfo.json");
			p.Playing().Wait(2.1f);
			Assert.Contains("\"TotalGold\":500", File.ReadAllText(save));
			Play.User.Ruby = 4321;
			p.Wait(60);
			Assert.Contains("\"Ruby\":4321", File.ReadAllText(save));
			Play.User.TotalGold = 5555;
			p.Run("pause");
			Assert.Contains("\"TotalGold\":5555", File.ReadAllText(save));
			p.Run("resume");
			Play.User.TotalGold = 6666;
			p.Run("quit");
			Assert.True(Application.hasQuit);

			p.Start();
			p.ToGame();
			Assert.Equal("6666", Play.Label("UIManager/m_UILabelTotalGold"));
			Assert.Equal(2, Play.User.LoginCount);
		}
	}

	[Fact]
	public void BackKey_ClosesTheTopPopup_ElseAsksToExit()
	{
		// Back closes the festival panel without raising the quit prompt. Back also closes the
		// upgrade panel, and Cancel closes a pushed message. Only with nothing open does back ask
		// to quit, and OK quits about a second later.
		using (Play p = new Play())
		{
			p.Playing();
			p.Run("click UIManager/m_UIButtonFestival", "back");
			Assert.False(Play.Shown("UIManager/UIFestival"));
			Assert.False(Play.Shown("UIManager/UITextMessage"));
			p.Run("click UIManager/m_UIButtonUpgrade", "back");
			Assert.False(Play.Shown("UIManager/UIUpgrade"));
			Play.UI.PopTextMessage("?", "", "", "", "idle", null, true);
			p.Run("click UIManager/UITextMessage/m_CancelButton");
			Assert.False(Play.Shown("UIManager/UITextMessage"));
			p.Run("back");
			Assert.Equal("Quit the game?", Play.Label("UIManager/UITextMessage/m_UILabelText"));
			p.Run("click UIManager/UITextMessage/m_OKButton", "wait 1.1");
			Assert.True(Application.hasQuit);
		}
	}

	[Fact]
	public void Sound_PlaysTheScreensBgm_PausesAndResumes_AndMuteSilencesAll()
	{
		// Each screen plays its own BGM: upgrade, then the point screen. Pausing stops playback,
		// and resuming on the game screen plays GameBGM. Muting through MuteAudio sets the BGM
		// volume and config_sound_bgm to 0. Looking up the same path twice returns the same
		// AudioSource.
		using (Play p = new Play())
		{
			p.Playing();
			p.Run("click UIManager/m_UIButtonUpgrade");
			Assert.Equal("UpgradeBGM", Play.Bgm.clip.name);
			p.Run("click UIManager/UIUpgrade/m_CloseButton", "click UIManager/m_UIButtonResurrection");
			Assert.Equal("PointBGM", Play.Bgm.clip.name);
			p.Run("back", "pause");
			Assert.False(Play.Bgm.isPlaying);
			p.Run("resume");
			Assert.True(Play.Bgm.isPlaying);
			Assert.Equal("GameBGM", Play.Bgm.clip.name);

			Play.Game.gameObject.AddComponent<MuteAudio>().m_Mute = true;
			p.Wait(0.1f);
			Assert.Equal(0f, Play.Bgm.volume);
			Assert.Equal(0f, PlayerPrefs.GetFloat("config_sound_bgm", 1f));
			Assert.Same(SoundManager.Instance.FindAudioSource("UI/Button_Touch"), SoundManager.Instance.FindAudioSource("UI/Button_Touch"));
		}
	}
}
