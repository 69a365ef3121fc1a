using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;


/// <summary>
/// Plain lazy singleton that creates the instance on first read of Instance.
/// </summary>
public class Singleton<T> where T : class, new()
{
	protected static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}
}

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T s_Instance;
	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				// Prefer an instance already in the scene and create a new object only when none
				// exists.
				s_Instance = (T)FindObjectOfType(typeof(T));
				if (s_Instance == null)
				{
					MUtil.Log("An instance of " + typeof(T) +
						" is needed in the scene, but there is none.");

					var go = new GameObject(typeof(T).ToString());
					s_Instance = (T)go.AddComponent(typeof(T));

					MUtil.Log("An instance of " + typeof(T)+ " singleton was created");
				}
				// Keep the instance across scene loads.
				DontDestroyOnLoad(s_Instance);
			}
			return s_Instance;
		}
	}

	public virtual void ForceDestroy()
	{
		if (s_Instance != null)
		{
			DestroyImmediate(s_Instance.gameObject);
			// Clearing the field makes the next Instance read search or create again.
			s_Instance = null;
		}
	}
}

/// <summary>
/// Lives across scenes: holds the player's profile and the multipliers, the scene's managers once
/// they register, the run's flags and the loading screen.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
	public UserInfo UserInfo = new UserInfo();
	public AdjustMent AdjustMent = new AdjustMent();

	public UIManager UIManager;
	public GameController GameController;
	public VehicleManager VehicleManager;
	public CameraController CameraController;
	public InAppManager InAppManager;

	public bool GameOver;
	public bool ShowFailSimpleMessage;
	public int LastLevel;
	public long LastPopulation;
	public string ScreenShotFileName = "ScreenShot.png";
	public bool LoadCouponTable;

	/// <summary>
	/// Where the coupon sheet is published. A setting: the program that starts the game fills it in.
	/// </summary>
	public string CouponURL = string.Empty;

	private const string m_UnityAdsGameID = "YOUR_UNITY_ADS_GAME_ID";
	private const string m_VungleAppID = "YOUR_VUNGLE_APP_ID";

	private GameObject m_LoadingImage;

	/// <summary>
	/// Starts the ads and the Play sign-in, and fetches the coupon sheet so that Auto coupons can
	/// apply at the first login check.
	/// </summary>
	public void OnPluginInit()
	{
		Advertisement.Initialize(m_UnityAdsGameID);
		Vungle.init(m_VungleAppID);
		Singleton<GooglePlayManager>.Instance.Init();

		if (!LoadCouponTable && Application.internetReachability != NetworkReachability.NotReachable)
			GoSheets.GetGoogleDocText(CouponURL, "Coupon");
	}

	/// <summary>
	/// Adds to the count an item names and refreshes the HUD label that shows it. Ardor is kept as
	/// PassionPoint and AutoTouch as AutoCount.
	/// </summary>
	public void AddItem(string item, long value)
	{
		if (item == "Gold")
		{
			UserInfo.TotalGold += value;
			UIManager.TotalGoldLabelUpdate();
		}
		else if (item == "Ruby")
		{
			UserInfo.Ruby += value;
			UIManager.UpdateRubyPointLabel();
		}
		else if (item == "FestivalPoint")
		{
			UserInfo.FestivalPoint += value;
			UIManager.UpdateFestivalCount();
		}
		else if (item == "Ardor")
		{
			UserInfo.PassionPoint += value;
			UIManager.SetArdorPointLabel();
		}
		else if (item == "AutoTouch")
		{
			UserInfo.AutoCount += value;
			UIManager.UpdateAutoLabel();
		}
		else
			MUtil.LogError("AddItem: unknown item " + item);
	}

	/// <summary>
	/// The share of value that ratio gives, cut to whole coins. The ratio goes through decimal, so a
	/// table value such as 0.7 counts as exactly 0.7.
	/// </summary>
	private long Extra(long value, float ratio)
	{
		return (long)(value * (decimal)ratio);
	}

	/// <summary>
	/// The extra tap gold from the city level, the tap booster and the revival bonus together.
	/// </summary>
	public long GetTapBoost(long value)
	{
		return Extra(value, AdjustMent.CityLevelTapBoost + AdjustMent.TapBoost + AdjustMent.RevivalTapBoost);
	}

	public long GetTaxBoost(long value)
	{
		return Extra(value, AdjustMent.CityLevelTaxBoost + AdjustMent.TaxBoost + AdjustMent.RevivalTaxBoost);
	}

	/// <summary>
	/// The whole amount during a festival: value times the festival ratio, 1 otherwise.
	/// </summary>
	public long GetFestivalBoost(long value)
	{
		return value * AdjustMent.FestivalRatio;
	}

	public long GetTimeResultBoost(long value)
	{
		return Extra(value, AdjustMent.RevivalTimeResult);
	}

	/// <summary>
	/// The part of a city upgrade's cost that the revival cost sale takes off.
	/// </summary>
	public long GetCityUpDiscount(long cost)
	{
		return Extra(cost, AdjustMent.RevivalCityCostSale);
	}

	public long GetPRUpDiscount(long cost)
	{
		return Extra(cost, AdjustMent.RevivalPRCostSale);
	}

	/// <summary>
	/// Makes the loading screen once, kept across scenes, and sets its captions in the current
	/// language. It starts hidden.
	/// </summary>
	public void LoadingImageInit()
	{
		if (m_LoadingImage == null)
		{
			m_LoadingImage = (GameObject)Instantiate(Resources.Load(DirectoryPath.Prefabs_UI + "/UILoadingImage"));
			DontDestroyOnLoad(m_LoadingImage);
		}
		m_LoadingImage.GetComponent<UILoadingImageTextSet>().TextSetting();
		m_LoadingImage.SetActive(false);
	}

	public void OnLoadImage()
	{
		if (m_LoadingImage != null)
			m_LoadingImage.SetActive(true);
	}

	public void OffLoadImage()
	{
		if (m_LoadingImage != null)
			m_LoadingImage.SetActive(false);
	}

	/// <summary>
	/// A new Game scene starts with fresh multipliers, so a festival of the last scene ends with it.
	/// </summary>
	public void InitGameScene()
	{
		AdjustMent = new AdjustMent();
	}

	/// <summary>
	/// Before a reload: an ad may have slowed time, and the loading wait runs on scaled time.
	/// </summary>
	public void InitSceneLoad()
	{
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Shares the fail screen's screenshot.
	/// </summary>
	public void TryPostTwitter()
	{
		SocialShare.Share(Application.persistentDataPath + "/" + ScreenShotFileName);
	}

	/// <summary>
	/// A fetched sheet arrives. The coupon sheet becomes the coupon table, and each new code gets an
	/// unused entry in the profile.
	/// </summary>
	public void OnGoogleDocText(string type, string text)
	{
		if (type == "Coupon")
		{
			LoadCouponTable = SingletonMonoBehaviour<TableManager>.Instance.LoadCouponTable(text);
			AddCouponUseage();
		}
	}

	/// <summary>
	/// The coupon checks index CouponUseage by code, so every loaded code needs an entry.
	/// </summary>
	public void AddCouponUseage()
	{
		if (!LoadCouponTable)
			return;

		List<TBCoupon> couponList = SingletonMonoBehaviour<TableManager>.Instance.GetCouponList();
		for (int i = 0; i < couponList.Count; i++)
		{
			if (!UserInfo.CouponUseage.ContainsKey(couponList[i].CouponCode))
				UserInfo.CouponUseage.Add(couponList[i].CouponCode, false);
		}
	}
}
