/*
 * Manages a daily mission panel backed by lists on the player's UserInfo. Init sets the title and
 * draws a new set of missions when the list is empty or the stored day has changed. It then spawns
 * one row per mission under the grid, wires the close button and hides the panel. Popup(true)
 * later fills each row from the mission table and from the completion and progress lists. Those
 * lists are indexed in parallel with MissionList, so Init must run first and the lists must keep
 * the same length.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMission : UIMenu
{
	public UIButton m_CloseButton;

	public UILabel m_UILabelTitle;

	public UILabel m_UILabelSucessCount;

	public UILabel m_UILabelTargetCount;

	public UIGrid m_MissionGrid;

	/// <summary>
	/// Holds one spawned row per entry in MissionList, in the same order, and SetMissionGrid reads
	/// row i for mission i.
	/// </summary>
	private List<Transform> m_MissionPrefabList = new List<Transform>();

	public override void Awake()
	{
	}

	public override void Start()
	{
	}

	public override void Init()
	{
		m_UILabelTitle.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("UiMission_01", string.Empty);
		SetMissionList();
		MUtil.AddNGUIButtonOnClickEvent(m_CloseButton, SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseMission");
		base.gameObject.SetActive(false);
	}

	private void SetMissionList()
	{
		// New missions are drawn when none exist or when the stored day differs from today. The
		// day is counted from the calendar's start, so the same date in a later month is another day.
		if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList.Count == 0 || SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionGivenDay != (int)(UnbiasedTime.Instance.Now().Ticks / System.TimeSpan.TicksPerDay))
		{
			// Five missions are drawn, one from each of categories 1 through 5, through
			// MissionSet.
			int count = 5;
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList = MissionSet(count);
			// The completion and effect lists are rebuilt to match the new MissionList, and every
			// mission starts as not complete.
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionCompleteList = new List<bool>();
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList = new List<long>();
			for (int i = 0; i < SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList.Count; i++)
			{
				SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionCompleteList.Add(false);
			}
			List<int> missionList = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList;
			for (int j = 0; j < missionList.Count; j++)
			{
				TBMission mission = SingletonMonoBehaviour<TableManager>.Instance.GetMission(missionList[j]);
				// Missions whose Effect is CityLv start their effect value at the player's current
				// CityLevel, and all other missions start at 0.
				if (mission.Effect.Equals("CityLv"))
				{
					SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList.Add(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel);
				}
				else
				{
					SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList.Add(0L);
				}
			}
			// Raises GameController's m_PopDailyMission flag each time a new set of missions is
			// drawn.
			SingletonMonoBehaviour<GameManager>.Instance.GameController.m_PopDailyMission = true;
			// Stores today's day number with the same formula as the check above; the two must
			// stay identical, or the missions would be redrawn on every Init.
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionGivenDay = (int)(UnbiasedTime.Instance.Now().Ticks / System.TimeSpan.TicksPerDay);
		}
		// Each row is spawned from the UIButtonMission prefab as a child of the grid, with its
		// local scale and position reset.
		m_MissionPrefabList = new List<Transform>();
		for (int k = 0; k < SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList.Count; k++)
		{
			Transform missionRow = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("UI", "UIButtonMission", DirectoryPath.Prefabs_UI, m_MissionGrid.transform);
			missionRow.localScale = Vector3.one;
			missionRow.localPosition = Vector3.zero;
			m_MissionPrefabList.Add(missionRow);
		}
	}

	/// <summary>
	/// Returns the Idx of the mission TableManager gives for each category from 1 to count, so a
	/// count of 5 yields five indices in category order.
	/// </summary>
	private List<int> MissionSet(int count)
	{
		List<int> list = new List<int>();
		for (int i = 1; i <= count; i++)
		{
			list.Add(SingletonMonoBehaviour<TableManager>.Instance.GetMissionForCategory(i).Idx);
		}
		return list;
	}

	/// <summary>
	/// Popup(true) refreshes the rows but does not activate the panel itself, while Popup(false)
	/// hides it.
	/// </summary>
	public override void Popup(bool on)
	{
		if (on)
		{
			SetMissionGrid();
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void SetMissionGrid()
	{
		List<int> missionList = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionList;
		int missionCount = 0;
		int completeCount = 0;
		for (int i = 0; i < missionList.Count; i++)
		{
			// missionCount counts all missions shown and completeCount counts completed ones. For
			// example, 5 missions with 2 done set the target label to 5 and the success label to 2.
			missionCount++;
			TBMission mission = SingletonMonoBehaviour<TableManager>.Instance.GetMission(missionList[i]);
			MUtil.FindChildCompoenet<UILabel>(m_MissionPrefabList[i], "UILabelTitle").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption(mission.Discription, string.Empty);
			// The target caption is a format string whose placeholder receives the mission's
			// EffetValue.
			MUtil.FindChildCompoenet<UILabel>(m_MissionPrefabList[i], "UILabelEffect").text = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetCaption(mission.TargetCaption, string.Empty), mission.EffetValue);
			MUtil.FindChildCompoenet<UISprite>(m_MissionPrefabList[i], "UISpriteMissionIcon").spriteName = mission.Icon;
			// All three reward icons are hidden first so that at most the one matching Reward
			// (Ruby, Auto or Ardor) shows, and any other value shows none.
			MUtil.FindChild(m_MissionPrefabList[i], "UIRewardAuto").gameObject.SetActive(false);
			MUtil.FindChild(m_MissionPrefabList[i], "UIRewardRuby").gameObject.SetActive(false);
			MUtil.FindChild(m_MissionPrefabList[i], "UIRewardArdor").gameObject.SetActive(false);
			MUtil.FindChildCompoenet<UILabel>(m_MissionPrefabList[i], "UILabelRewardPoint").text = mission.RewardValue.ToString();
			if (mission.Reward.Equals("Ruby"))
			{
				MUtil.FindChild(m_MissionPrefabList[i], "UIRewardRuby").gameObject.SetActive(true);
			}
			else if (mission.Reward.Equals("Auto"))
			{
				MUtil.FindChild(m_MissionPrefabList[i], "UIRewardAuto").gameObject.SetActive(true);
			}
			else if (mission.Reward.Equals("Ardor"))
			{
				MUtil.FindChild(m_MissionPrefabList[i], "UIRewardArdor").gameObject.SetActive(true);
			}
			// Completed missions show the UiMission_03 caption in place of their progress, and all
			// other missions show their current MissionEffectList value.
			if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionCompleteList[i])
			{
				completeCount++;
				MUtil.FindChild(m_MissionPrefabList[i], "UILabelEffectValue").gameObject.SetActive(false);
				MUtil.FindChild(m_MissionPrefabList[i], "UILabelComplete").gameObject.SetActive(true);
				MUtil.FindChildCompoenet<UILabel>(m_MissionPrefabList[i], "UILabelComplete").text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("UiMission_03", string.Empty);
			}
			else
			{
				MUtil.FindChild(m_MissionPrefabList[i], "UILabelComplete").gameObject.SetActive(false);
				MUtil.FindChild(m_MissionPrefabList[i], "UILabelEffectValue").gameObject.SetActive(true);
				MUtil.FindChildCompoenet<UILabel>(m_MissionPrefabList[i], "UILabelEffectValue").text = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.MissionEffectList[i].ToString();
			}
		}
		m_UILabelTargetCount.text = missionCount.ToString();
		m_UILabelSucessCount.text = completeCount.ToString();
	}

	public override void Update()
	{
	}
}
