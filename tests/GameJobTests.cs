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
	[Fact]
	public void Intro_TakesTheSystemLanguage_ThenATapLoadsTheGameBehindTheLoadingScreen()
	{
		using (Play p = new Play())
		{
			Application.systemLanguage = SystemLanguage.Japanese;
			p.Wait(1);
			Assert.Equal("JP", TableManager.Instance.Language);
			Assert.True(Play.Shown("Intro/m_Title_JP"));
			Assert.False(Play.Shown("Intro/m_Title_US"));
			Assert.Equal(110, Engine.Has<UIFont>(Program.Find("Intro/m_FontNamu")).defaultSize);
			Assert.Null(Play.Label("Intro/m_UILabelStartToTouch"));

			p.Wait(8);
			Assert.Equal("タッチしてスタート", Play.Label("Intro/m_UILabelStartToTouch"));
			p.Run("tap", "wait 0.5");
			Assert.Equal("ロード中...", Play.Label("UILoadingImage(Clone)/UILabelLoading"));
			p.Wait(1);
			Assert.NotNull(Play.Controller);
			Assert.False(Play.Shown("UILoadingImage(Clone)"));
		}
	}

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
	}

	[Fact]
	public void Upgrades_BuyACityLevelAtTheDiscountedCost_ThenTheCameraMovesAndTheBuildingGrows()
	{
		using (Play p = new Play())
		{
			p.Playing();
			Play.Calm();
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
	}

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
}
