/*
 * Shows a popup with a loaded image, the NPC, caption text and the player's revival count, last
 * city level and last population, and offers a share button once a screenshot exists. Init wires
 * the close and share buttons and hides the panel. PopMessage fills the panel and shows the close
 * button after 3.5 seconds. Update checks for the screenshot file and a network connection until
 * it shows the share button, and then stops checking. CloseMessage hides that button, clears the
 * flag and deletes the screenshot so the next popup starts over.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class UIImageMessage : UIMenu
{
	public UILabel m_UILabelTitle;

	public UILabel m_UILabelAnimText;

	public UILabel m_UILabelRevival;

	public UILabel m_UILabelRevivalCount;

	public UILabel m_UILabelCityLevel;

	public UILabel m_UILabelCityLevelCount;

	public UILabel m_UILabelPopulation;

	public UILabel m_UILabelPopulationCount;

	public UITexture m_UITextureMainImage;

	public Transform m_NPCPos;

	public Transform m_CloseButton;

	public UILabel m_UILabelDiscription;

	public UILabel m_UILabelDiscriptionDefault;

	public GameObject m_UIButtonTwitter;

	public GameObject m_TwitterButtonParent;

	/// <summary>
	/// Becomes true once the share button has been shown, which stops the check in Update; only
	/// CloseMessage sets it back to false.
	/// </summary>
	private bool m_PostTwitter;

	public override void Awake()
	{
	}

	public override void Init()
	{
		m_PostTwitter = false;
		MUtil.AddNGUIButtonOnClickEvent(m_CloseButton, SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseImageMessage");
		// Registers two targets on the share button, TryPostTwitter on GameController and
		// HideTwitterButton on this panel.
		MUtil.AddNGUIButtonOnClickEvent(m_UIButtonTwitter.transform, SingletonMonoBehaviour<GameManager>.Instance.GameController, "TryPostTwitter");
		MUtil.AddNGUIButtonOnClickEvent(m_UIButtonTwitter.transform, this, "HideTwitterButton");
		m_TwitterButtonParent.SetActive(false);
		base.gameObject.SetActive(false);
		if (base.gameObject.activeSelf)
		{
			m_CloseButton.gameObject.SetActive(false);
		}
	}

	public override void Update()
	{
		base.Update();
		if (!m_PostTwitter)
		{
			// Sharing needs both the screenshot at persistentDataPath/ScreenShotFileName and some
			// network reachability. Until both hold, the button stays hidden and the check repeats
			// every frame.
			bool canShare = File.Exists(Application.persistentDataPath + "/" + SingletonMonoBehaviour<GameManager>.Instance.ScreenShotFileName) && Application.internetReachability != NetworkReachability.NotReachable;
			m_TwitterButtonParent.SetActive(canShare);
			m_PostTwitter = canShare;
		}
	}

	/// <summary>
	/// Hides the close button first if the panel is already active, so a repeated popup cannot be
	/// closed until CloseButtonOn shows the button again.
	/// </summary>
	public void PopMessage(string caption, string discription, string image)
	{
		if (base.gameObject.activeSelf)
		{
			m_CloseButton.gameObject.SetActive(false);
		}
		if (SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC != null)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.gameObject.SetActive(true);
			// Moves the shared NPC under m_NPCPos and resets its local transform so it sits
			// exactly on that anchor at unit scale, then fires its Cry trigger.
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.parent = m_NPCPos;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.localScale = Vector3.one;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.localPosition = Vector3.zero;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPC.localRotation = Quaternion.identity;
			SingletonMonoBehaviour<GameManager>.Instance.UIManager.m_NPCAnim.SetTrigger("Cry");
		}
		m_UITextureMainImage.mainTexture = Resources.Load(DirectoryPath.Prefabs_Texture + "/" + image, typeof(Texture)) as Texture;
		m_UILabelTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("CityFail_Title", string.Empty);
		m_UILabelRevival.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_ChallengeCount", string.Empty);
		// Shows RevivalCount minus one; for example, a stored count of 3 displays 2.
		m_UILabelRevivalCount.text = (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.RevivalCount - 1).ToString();
		m_UILabelCityLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_CityLevel", string.Empty);
		m_UILabelCityLevelCount.text = SingletonMonoBehaviour<GameManager>.Instance.LastLevel.ToString();
		m_UILabelPopulation.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Population", string.Empty);
		m_UILabelPopulationCount.text = SingletonMonoBehaviour<GameManager>.Instance.LastPopulation.ToString();
		m_UILabelAnimText.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption(caption, string.Empty);
		// Only the key CityFail_D_01 goes to the default description label, and any other key goes
		// to the other label. The unused label is hidden so only one is shown.
		if (discription.Equals("CityFail_D_01"))
		{
			if (m_UILabelDiscription.gameObject.activeSelf)
			{
				m_UILabelDiscription.gameObject.SetActive(false);
			}
			m_UILabelDiscriptionDefault.gameObject.SetActive(true);
			m_UILabelDiscriptionDefault.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption(discription, string.Empty);
		}
		else
		{
			if (m_UILabelDiscriptionDefault.gameObject.activeSelf)
			{
				m_UILabelDiscriptionDefault.gameObject.SetActive(false);
			}
			m_UILabelDiscription.gameObject.SetActive(true);
			m_UILabelDiscription.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption(discription, string.Empty);
		}
		// The coroutine is started by name, and each call to PopMessage starts its own timer.
		StartCoroutine("CloseButtonOn");
	}

	private IEnumerator CloseButtonOn()
	{
		// WaitForSeconds uses scaled time, so a zero time scale holds the close button hidden.
		yield return new WaitForSeconds(3.5f);
		m_CloseButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the share button without resetting m_PostTwitter, so Update does not show it again
	/// until CloseMessage runs.
	/// </summary>
	private void HideTwitterButton()
	{
		if (m_TwitterButtonParent.activeSelf)
		{
			m_TwitterButtonParent.SetActive(false);
		}
	}

	/// <summary>
	/// Deleting the screenshot means Update's next check finds no file, so the share button stays
	/// hidden until a new screenshot is written.
	/// </summary>
	public void CloseMessage()
	{
		m_TwitterButtonParent.SetActive(false);
		m_PostTwitter = false;
		if (File.Exists(Application.persistentDataPath + "/" + SingletonMonoBehaviour<GameManager>.Instance.ScreenShotFileName))
		{
			File.Delete(Application.persistentDataPath + "/" + SingletonMonoBehaviour<GameManager>.Instance.ScreenShotFileName);
		}
	}

	public override void Start()
	{
		base.Start();
	}
}
