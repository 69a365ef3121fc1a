/*
 * Shows a scrollable table of festival levels, with one spawned row per TBFestivalLevel listing
 * its ratio, time and ad result count ranges, and marks the user's current level. Init calls UISet
 * to fill the caption labels and spawn the rows into the grid, binds the close button to
 * UIManager.CloseFestivalLevelList, then hides itself. Popup(true) looks for the row whose name is
 * the zero-padded current level. It copies that level's values into a separate pointer object
 * placed on that row and into m_UserCurrentLevel, hides that row and shows all others. Row names,
 * built the same way in UISet and Popup, are the only link between a row and its level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// m_SpawnObjectList holds the spawned rows in table order and m_nowLevelPefabs the single pointer
/// object; both are filled by UISet and reused by each Popup.
/// </summary>
public class UIFestivalEffect : UIMenu 
{
	#region Variables (Public)

	/// <summary>
	/// UI 축제단계 스크롤 뷰
	/// </summary>
	public UIScrollView m_UIScrollViewFestivalLevel;

	/// <summary>
	/// UI 축제단계 그리드
	/// </summary>
	public UIGrid m_UIGridFestivalLevel;

	/// <summary>
	/// UI 닫기 버튼
	/// </summary>
	public Transform m_CloseButton;

	/// <summary>
	/// UI 타이틀
	/// </summary>
	public UILabel m_UILabelTitle;	
	
	/// <summary>
	/// UI 축제단계
	/// </summary>
	public UILabel m_UILabelFestivalLevel;

	/// <summary>
	/// UI LABEL 광고시간 확률 
	/// </summary>
	public UILabel m_UILabelRatio;

	/// <summary>
	/// UI LABEL 광고시간
	/// </summary>
	public UILabel m_UILabelTime;

	/// <summary>
	/// UI LABEL 포인트 획득
	/// </summary>
	public UILabel m_UIlabelPoint;

	/// <summary>
	/// UI 안내문
	/// </summary>
	public UILabel m_Discription;

	/// <summary>
	/// UI LABEL 레벨
	/// </summary>
	public UILabel m_UILabelLV;	

	/// <summary>
	/// UI LABEL 축제단계
	/// </summary>
	public UILabel m_UILabelFLV;

	#endregion

	#region Variables (Private)

	/// <summary>
	/// 축제레벨단계 프리팹
	/// </summary>
	private Transform m_nowLevelPefabs;
	
	/// <summary>
	/// 현재 축제단계 포인터
	/// </summary>
	public Transform m_UserCurrentLevel;

	/// <summary>
	/// 프리스 리스트
	/// </summary>
	public List<Transform> m_SpawnObjectList = new List<Transform>(); 

	/// <summary>
	/// 축제단계 리스트 
	/// </summary>
	public List<TBFestivalLevel> m_FestivalLevelList = new List<TBFestivalLevel>(); 

	#endregion

	#region Function (Unity)

	private void Start()
	{
		
	}

	/// <summary>
	/// 초기화
	/// </summary>
	public override void Init()
	{

		// Rows are spawned here once; Popup calls UISet again only while no rows exist.
		UISet ();

		// button 
		MUtil.AddNGUIButtonOnClickEvent(m_CloseButton
		                                , SingletonMonoBehaviour<GameManager>.Instance.UIManager
		                                , "CloseFestivalLevelList"
		                                );

		// The object stays hidden until UIManager opens it.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// UI 셋팅
	/// </summary>
	private void UISet()
	{
		// The same min and max captions are written under each of the three heading labels.
		string min = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Min");
		string max = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Max");
		
		// label 
		m_UILabelTitle.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetCaption("FestivalEffect_Title");
		m_UILabelRatio.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetCaption("FestivalEffect_Ratio");
		m_UILabelTime.text 		= SingletonMonoBehaviour<TableManager>.Instance.GetCaption("FestivalEffect_Time");
		m_UIlabelPoint.text 	= SingletonMonoBehaviour<TableManager>.Instance.GetCaption("FestivalEffect_Point");

		// Each heading label must have children named "UILabel_Min" and "UILabel_Max".
		MUtil.FindChildCompoenet<UILabel>(m_UILabelRatio.transform, "UILabel_Min")
			.text = min;
		
		MUtil.FindChildCompoenet<UILabel>(m_UILabelRatio.transform, "UILabel_Max")
			.text = max;
		
		
		MUtil.FindChildCompoenet<UILabel>(m_UILabelTime.transform, "UILabel_Min")
			.text = min;
		
		MUtil.FindChildCompoenet<UILabel>(m_UILabelTime.transform, "UILabel_Max")
			.text = max;		
		
		
		MUtil.FindChildCompoenet<UILabel>(m_UIlabelPoint.transform, "UILabel_Min")
			.text = min;
		
		MUtil.FindChildCompoenet<UILabel>(m_UIlabelPoint.transform, "UILabel_Max")
			.text = max;
		
		// label 
		m_Discription.text 		= SingletonMonoBehaviour<TableManager>.Instance.GetCaption("FestivalEffect_Discription");
		m_UILabelLV.text 		= SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Level_English");
		m_UILabelFLV.text 		= SingletonMonoBehaviour<TableManager>.Instance.GetCaption("FestivalLevelFLV");
		
		// spawn 
		m_FestivalLevelList = SingletonMonoBehaviour<TableManager>.Instance.GetFestivalLevelList ();
		// Every level row is spawned from this single UI prefab.
		string prefabName = "UILabelLevelEffect";
		
		// With an empty table, no rows and no pointer object are spawned. Popup then finds no rows
		// to loop over, so it never touches the missing pointer.
		if (m_FestivalLevelList.Count > 0)
		{
			for (int i = 0; i < m_FestivalLevelList.Count; i++)
			{			
				// Each row is parented to the grid so that the grid's Reposition lays it out.
				Transform SpawnObject = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("UI", prefabName
				                                                                            , DirectoryPath.Prefabs_UI, m_UIGridFestivalLevel.transform);
				
				string name = string.Empty;
				
				// Names are padded to two digits, so Idx 7 becomes "07" and Idx 12 stays "12".
				// Popup pads the current level the same way to find its row.
				if (m_FestivalLevelList[i].Idx < 10)
				{
					name = "0" + m_FestivalLevelList[i].Idx.ToString();
				}
				else
				{
					name = m_FestivalLevelList[i].Idx.ToString();
				}
				
				SpawnObject.name = name;
				// The local y of i is only a starting placement; the Reposition call after the
				// loop arranges the rows.
				SpawnObject.localPosition = new Vector3 (0, i, 0);
				SpawnObject.localScale = Vector3.one;
				
				// The child names below must exist in the row prefab; the same names are also
				// looked up on the pointer and on m_UserCurrentLevel.
				MUtil.FindChildCompoenet<UILabel>(SpawnObject, "Level")
					.text = m_FestivalLevelList[i].Idx.ToString();
				
				MUtil.FindChildCompoenet<UILabel>(SpawnObject, "UILabelRange_Min")
					.text = m_FestivalLevelList[i].RatioMin.ToString();
				
				MUtil.FindChildCompoenet<UILabel>(SpawnObject, "UILabelRange_Max")
					.text = m_FestivalLevelList[i].RatioMax.ToString();

				MUtil.FindChildCompoenet<UILabel>(SpawnObject, "UILabelTime_Min")
					.text = m_FestivalLevelList[i].TimeMin.ToString();
				
				MUtil.FindChildCompoenet<UILabel>(SpawnObject, "UILabelTime_Max")
					.text = m_FestivalLevelList[i].TimeMax.ToString();
				
				MUtil.FindChildCompoenet<UILabel>(SpawnObject, "UILabelResultCount_Min")
					.text = m_FestivalLevelList[i].ADResultCountMin.ToString();
				
				MUtil.FindChildCompoenet<UILabel>(SpawnObject, "UILabelResultCount_Max")
					.text = m_FestivalLevelList[i].ADResultCountMax.ToString();
				
				// Popup walks this list to find and hide the current level's row.
				m_SpawnObjectList.Add(SpawnObject);
			}
			
			// The grid is laid out once, after every row exists.
			m_UIGridFestivalLevel.Reposition();
			
			
			// 현재 단계 포인터 가져오기
			m_nowLevelPefabs = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("UI", "UILabelNowLevelEffect"
			                                                                            , DirectoryPath.Prefabs_UI, m_UIGridFestivalLevel.transform); 
			// The pointer starts at the grid origin; Popup moves it onto the matching row.
			m_nowLevelPefabs.localPosition = Vector3.zero;
			m_nowLevelPefabs.localScale = Vector3.one;
			
		}

	}


	private void Update()
	{
		
	}

	#endregion

	#region Function (Public)
	
	/// <summary>
	/// 닫기
	/// </summary>
	public override void Popup(bool on) 
	{		
		if (on == true)
		{
			// 프리팹이 없으면 
			if (m_SpawnObjectList.Count == 0)
			{
				// An empty list means the rows were never spawned, so spawning is tried again
				// before matching.
				UISet ();
			}

			// tf is the user's festival level, and firstLv is its table row, whose values fill the
			// pointer and m_UserCurrentLevel.
			int tf = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.FestivalLevel;
			
			TBFestivalLevel firstLv = SingletonMonoBehaviour<TableManager>.Instance.GetFestivalLevel(tf);
			
			m_UILabelFestivalLevel.text = tf.ToString();
			
			string name = string.Empty;
			
			// This is the same padding as the row names, so level 5 gives "05" and matches the row
			// named "05".
			if (tf < 10)
			{
				name = "0" + tf.ToString();
			}
			else
			{
				name = tf.ToString();
			}
			
			//활성화 비활성화 제어 
			if (m_SpawnObjectList.Count > 0)
				
			{
				// Only the matching row is hidden and every other row is re-enabled, so a row
				// hidden on an earlier opening comes back. If no name matches, every row is shown
				// and the pointer keeps its old place and text.
				for (int i = 0; i < m_SpawnObjectList.Count; i++)
				{
					
					if (m_SpawnObjectList[i].name.Equals(name))
					{						
						
						// A world position is copied, so the pointer lands exactly where the
						// hidden row sits, even though it was placed among the rows.
						m_nowLevelPefabs.position = m_SpawnObjectList[i].position;
						
						// The pointer takes the row's name; its labels are then filled from
						// firstLv.
						m_nowLevelPefabs.name = m_SpawnObjectList[i].name;
						
						MUtil.FindChildCompoenet<UILabel>(m_nowLevelPefabs, "Level")
							.text = firstLv.Idx.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_nowLevelPefabs, "UILabelRange_Min")
							.text = firstLv.RatioMin.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_nowLevelPefabs, "UILabelRange_Max")
							.text = firstLv.RatioMax.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_nowLevelPefabs, "UILabelTime_Min")
							.text = firstLv.TimeMin.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_nowLevelPefabs, "UILabelTime_Max")
							.text = firstLv.TimeMax.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_nowLevelPefabs, "UILabelResultCount_Min")
							.text = firstLv.ADResultCountMin.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_nowLevelPefabs, "UILabelResultCount_Max")
							.text = firstLv.ADResultCountMax.ToString();
						
						
						// 해당 프리팹 비활성화 
						m_SpawnObjectList[i].gameObject.SetActive(false);
						
						// 유저포인터 셋팅
						MUtil.FindChildCompoenet<UILabel>(m_UserCurrentLevel, "Level")
							.text = firstLv.Idx.ToString();
						
						// m_UserCurrentLevel is a separate, inspector-assigned transform that gets
						// the same values as the pointer.
						MUtil.FindChildCompoenet<UILabel>(m_UserCurrentLevel, "UILabelRange_Min")
							.text = firstLv.RatioMin.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_UserCurrentLevel, "UILabelRange_Max")
							.text = firstLv.RatioMax.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_UserCurrentLevel, "UILabelTime_Min")
							.text = firstLv.TimeMin.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_UserCurrentLevel, "UILabelTime_Max")
							.text = firstLv.TimeMax.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_UserCurrentLevel, "UILabelResultCount_Min")
							.text = firstLv.ADResultCountMin.ToString();
						
						MUtil.FindChildCompoenet<UILabel>(m_UserCurrentLevel, "UILabelResultCount_Max")
							.text = firstLv.ADResultCountMax.ToString();						
						
					}
					else
					{
						// 다시 켜주는거 확인
						if(m_SpawnObjectList[i].gameObject.activeSelf == false)
						{
							m_SpawnObjectList[i].gameObject.SetActive(true);
						}						
					}
				}
				// The grid is laid out again after the visibility changes, then the scroll view is
				// reset.
				m_UIGridFestivalLevel.Reposition();
				m_UIScrollViewFestivalLevel.ResetPosition();
			}
		}
		else
		{
			// Popup(false) only hides the object; spawned rows and the pointer are kept for the
			// next opening.
			gameObject.SetActive(false);
		}
	}


	#endregion 

}
