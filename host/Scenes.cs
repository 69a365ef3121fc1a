using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The two scenes as the scene files would hold them, built from placeholder objects that carry the
/// game's real components. Objects are built inactive and woken in script order: GameController
/// first, then the objects that read what it loads.
/// </summary>
public static class Scenes
{
	private const int CameraPoints = 3;
	private const int LanesPerType = 6;

	public static void Register()
	{
		Engine.RegisterScene("Intro", Intro);
		Engine.RegisterScene("Game", Game);
		// The message popup's root carries UIMessage and is its message box, the object that
		// MessageManager hands back to the pool.
		Engine.RegisterPrefab("UI/UIMessage", go => go.AddComponent<UIMessage>().m_UIMessageBox = go);
	}

	public static void Intro()
	{
		GameObject intro = Engine.Placeholder("Intro");
		intro.SetActive(false);
		intro.AddComponent<IntroContoller>();
		intro.SetActive(true);
	}

	public static void Game()
	{
		List<Block> blocks = City();

		GameObject tapBox = Engine.Placeholder("TapBox");
		tapBox.layer = LayerMask.NameToLayer("TapBox");
		tapBox.transform.position = new Vector3(0f, 0f, 10f);
		tapBox.transform.localScale = new Vector3(4f, 4f, 1f);
		tapBox.AddComponent<BoxCollider>();

		GameController controller = Inactive<GameController>("GameController");
		controller.m_BlockList = blocks;

		CameraController cameraController = Inactive<CameraController>("CameraController");
		cameraController.m_CameraMoveSpeed = 2f;
		cameraController.m_CameraRotSpeed = 2f;
		cameraController.m_CameraMovePoint = new List<Transform>();
		for (int i = 0; i < CameraPoints; i++)
		{
			Transform point = Engine.Placeholder("CameraPoint" + (i + 1), cameraController.transform).transform;
			point.position = new Vector3(0f, 5f * i, -20f - 10f * i);
			point.eulerAngles = new Vector3(10f * i, 0f, 0f);
			cameraController.m_CameraMovePoint.Add(point);
		}

		VehicleManager vehicles = Inactive<VehicleManager>("VehicleManager");
		for (int i = 0; i < CameraPoints; i++)
		{
			vehicles.m_LeftMovePoint.Add(Point(vehicles, "LeftMovePoint" + (i + 1), new Vector3(-12f, 0f, 0f), new Vector3(2f, 100f, 100f), true));
			vehicles.m_RightMovePoint.Add(Point(vehicles, "RightMovePoint" + (i + 1), new Vector3(12f, 0f, 0f), new Vector3(2f, 100f, 100f), true));
		}
		List<Transform>[] lanes = { vehicles.m_CarLanePointList, vehicles.m_TrainLanePointList, vehicles.m_ShipLanePointList, vehicles.m_HelicopterLanePointList, vehicles.m_LightPlaneLanePointList, vehicles.m_planeLanePointList };
		for (int type = 0; type < lanes.Length; type++)
			for (int i = 0; i < LanesPerType; i++)
				lanes[type].Add(Point(vehicles, (VehicleType)type + "Lane" + (i + 1), new Vector3(0f, 6f * type + i, 0f), Vector3.one, false));

		UIManager ui = Inactive<UIManager>("UIManager");
		foreach (UILabel label in new[] { ui.m_UILabelRatio, ui.m_UILabelRatioPoint, ui.m_UILabelRatioStartFestivals })
			label.transform.parent = ui.m_UILabelFestivalRatio.transform;
		ui.m_UIUpgrade = Menu<UIUpgrade>(ui, "UIUpgrade");
		ui.m_UIResurrection = Menu<UIResurrection>(ui, "UIResurrection");
		UIImageMessage imageMessage = Menu<UIImageMessage>(ui, "UIImageMessage");
		imageMessage.m_UIButtonTwitter.transform.parent = imageMessage.m_TwitterButtonParent.transform;
		ui.m_UIImageMessage = imageMessage;
		ui.m_UITextMessage = Menu<UITextMessage>(ui, "UITextMessage");
		UIOption option = Menu<UIOption>(ui, "UIOption");
		option.m_UISliderVolue.onChange.Add(new EventDelegate(() => option.OnValueChanged(option.m_UISliderVolue.value)));
		ui.m_UIOption = option;
		ui.m_UIGameTip = GameTip(ui);
		ui.m_UIFestivalLevelEffect = Menu<UIFestivalEffect>(ui, "UIFestivalEffect");
		ui.m_UIArdor = Menu<ArdorShopPlaceholder>(ui, "UIArdor");
		ui.m_UIFestival = Menu<UIFestival>(ui, "UIFestival");
		ui.m_UIMission = Menu<UIMission>(ui, "UIMission");

		InAppManager inApp = Inactive<InAppManager>("InAppManager");
		Transform store = ui.m_UIArdor.transform;
		foreach (TBShop shop in TableManager.Instance.GetShopTableList())
		{
			if (shop.Item != "Ruby")
				continue;
			EventDelegate buy = new EventDelegate(inApp, "BuyProductID");
			buy.parameters[0].value = shop.Idx;
			Engine.Placeholder(shop.Idx, store).AddComponent<UIButton>().onClick.Add(buy);
		}

		foreach (MonoBehaviour script in new MonoBehaviour[] { controller, cameraController, vehicles, ui, inApp })
			script.gameObject.SetActive(true);
	}

	private static T Inactive<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Engine.Placeholder(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	private static T Menu<T>(UIManager ui, string name) where T : MonoBehaviour
	{
		return Engine.Placeholder(name, ui.transform).AddComponent<T>();
	}

	private static Transform Point(VehicleManager vehicles, string name, Vector3 position, Vector3 scale, bool trigger)
	{
		Transform point = Engine.Placeholder(name, vehicles.transform).transform;
		point.position = position;
		point.localScale = scale;
		point.gameObject.AddComponent<BoxCollider>().isTrigger = trigger;
		return point;
	}

	/// <summary>
	/// Six blocks of seven buildings, numbered across the blocks by BlockManager.SetBlock.
	/// </summary>
	private static List<Block> City()
	{
		BlockManager blockManager = Engine.Placeholder("City").AddComponent<BlockManager>();
		for (int b = 0; b < 6; b++)
		{
			Block block = Engine.Placeholder("Block" + (b + 1), blockManager.transform).AddComponent<Block>();
			block.m_BuilingList = new List<Building>();
			for (int i = 0; i < 7; i++)
			{
				Building building = Engine.Placeholder("Building", block.m_BuildingGroupParent.transform).AddComponent<Building>();
				building.transform.localPosition = new Vector3(2f * i, 0f, 3f * b);
				building.transform.localScale = new Vector3(1f, 2f + i % 3, 1f);
			}
			blockManager.m_BlockList.Add(block);
		}
		blockManager.SetBlock();
		return blockManager.m_BlockList;
	}

	/// <summary>
	/// The tips screen: its pages "000" to "090", each holding the labels of the text set that
	/// belong to it.
	/// </summary>
	private static UIGameTip GameTip(UIManager ui)
	{
		UIGameTip tip = Menu<UIGameTip>(ui, "UIGameTip");
		tip.m_GameTipTextSet = Engine.Placeholder("UIGameTipTextSet", tip.transform).AddComponent<UIGameTipTextSet>();
		foreach (string page in new[] { "000", "010", "020", "025", "030", "035", "040", "050", "060", "070", "080", "085", "090" })
			tip.m_TipList.Add(Engine.Placeholder(page, tip.transform).transform);
		foreach (FieldInfo field in typeof(UIGameTipTextSet).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
		{
			UILabel label = (UILabel)field.GetValue(tip.m_GameTipTextSet);
			label.transform.parent = tip.transform.Find(field.Name.Substring("m_GameTip".Length, 3));
		}
		return tip;
	}
}

/// <summary>
/// Stands in for the ardor shop screen, whose script is not among the game's files (a plain UIMenu
/// would stay open from PopupInit on and hold every tap back): it starts hidden, shows and hides as
/// the other menus do, and holds the buttons of the ruby products.
/// </summary>
public class ArdorShopPlaceholder : UIMenu
{
	public override void Init()
	{
		gameObject.SetActive(false);
	}

	public override void Popup(bool on)
	{
		gameObject.SetActive(on);
	}
}
