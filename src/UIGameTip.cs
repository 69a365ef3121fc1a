using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI game tip.
/// </summary>
public class UIGameTip : UIMenu 
{
	#region Constants (Private)

	/// <summary>
	/// NPC anims.
	/// </summary>
	private static readonly int 	m_Idle						= Animator.StringToHash("Idle");
	
	/// <summary>
	/// The m_ idle2.
	/// </summary>
	private static readonly int	m_Idle2						= Animator.StringToHash("Idle2");
	
	/// <summary>
	/// The m_ talk.
	/// </summary>
	private static readonly int 	m_Talk						= Animator.StringToHash("Talk");
	
	/// <summary>
	/// The m_ cry.
	/// </summary>
	private static readonly int 	m_Cry						= Animator.StringToHash("Cry");

	#endregion
		
	#region	Variables (Public)

	/// <summary>
	/// NPC 그룹 이름.
	/// </summary>
	public string 	m_NPCName						= "Npc02";

	/// <summary>
	/// The m_ start number.
	/// </summary>
	private int		m_StartNumber					= 0;
	
	/// <summary>
	/// The m_ NPC.
	/// </summary>
	public Transform m_NPC;
	
	/// <summary>
	/// The m_ NPC.
	/// </summary>
	public Animator	m_NPCAnim;
	
	/// <summary>
	/// The m_ current number.
	/// </summary>
	public int		m_CurrentNumber				= 0;

	/// <summary>
	/// The tip group list.
	/// </summary>
	public List<Transform>	m_TipList				= new List<Transform>();

	/// <summary>
	/// The m_ close button.
	/// </summary>
	public Transform m_CloseButton;

	/// <summary>
	/// The m_ game tip text set.
	/// </summary>
	public UIGameTipTextSet m_GameTipTextSet;

	#endregion

	#region Variables (Private)

	/// <summary>
	/// The tip group list.
	/// </summary>
	private List<Transform>	m_AllTipList			= new List<Transform>();
	
	/// <summary>
	/// The m_ animations array.
	/// </summary>
	private int[] 	m_AnimsArray 					= new int[3];

	#endregion
	

	#region	Functions (Unity)

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{	
		
	}

	#endregion

	#region	Functions (Private)

	/// <summary>
	/// 팁 인벤토리 셋팅.
	/// </summary>
	public override void Init ()
	{
		// 다시 시작하면 0으로 만들어줌.
		m_CurrentNumber = 0;

		// NPC group
		m_NPC					= ((GameObject)Instantiate(Resources.Load(DirectoryPath.Prefabs_NPC + "/" + m_NPCName))).transform;
		// The guide character is made a child of this popup at first, then moved under each tip's
		// NPCPoint when a tip is shown.
		m_NPC.parent			= this.transform;
		m_NPCAnim 				= m_NPC.GetComponent<Animator>();
		// It stays hidden until a tip with an NPCPoint is shown.
		m_NPC.gameObject.SetActive(false);
		
		// 팁 그룹없으면 내보냄.
		if (m_TipList != null && m_TipList.Count > 0)
		{
			for(int i=0; i<m_TipList.Count; i++)
			{
				// 팁 다음 버튼
				MUtil.AddNGUIButtonOnClickEvent(MUtil.FindChild(m_TipList[i], "Next_Button"), this, "OnNextTip", typeof(int), i, true);
				
				// 팁 다음 버튼 이름 셋팅				
				if( MUtil.FindChild(m_TipList[i], "Next_Button") != null &&
				   MUtil.FindChild(m_TipList[i], "Next_Button").FindChild("Label") != null)
				{
					MUtil.FindChild(m_TipList[i], "Next_Button").FindChild("Label").GetComponent<UILabel>().text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Next");
				}
				
				// 팁 이전 버튼
				MUtil.AddNGUIButtonOnClickEvent(MUtil.FindChild(m_TipList[i], "Previous_Button"), this, "OnPreTip", typeof(int), i, true);
				
				// 이전 버튼 이전 이름 셋팅
				if( MUtil.FindChild(m_TipList[i], "Previous_Button") != null &&
				   MUtil.FindChild(m_TipList[i], "Previous_Button").FindChild("Label") != null)
				{
					MUtil.FindChild(m_TipList[i], "Previous_Button").FindChild("Label").GetComponent<UILabel>().text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Previous");
				}

				// m_AllTipList keeps every tip, because Popup clears m_TipList and refills it,
				// possibly without some tips.
				m_AllTipList.Add(m_TipList[i]);
			}
		}

		// 나가기 버튼.
		MUtil.AddNGUIButtonOnClickEvent(m_CloseButton, SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseGameTip");

		// NPC Animations array set.
		m_AnimsArray[0] = m_Idle;
		// The last entry must stay Talk, since tip "090" picks the last element of this array.
		m_AnimsArray[1]	= m_Idle2;
		m_AnimsArray[2]	= m_Talk;

		// UI Text set.
		m_GameTipTextSet.SetLabels();

		// 비활성화
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 이전팁.
	/// </summary>
	/// <param name="value">Value.</param>
	public void OnPreTip(int value)
	{
		// The index is the clicked tip's position in the list at the time its buttons were bound;
		// the first tip has no earlier one, and then nothing happens.
		int preTip = value - 1;

		Transform gr = preTip >= 0 ? m_TipList[preTip] : null;
		
		if (gr != null)
		{
			for(int i=0; i<m_TipList.Count; i++)
			{
				if (i != preTip)
				{
					if (m_TipList[i].gameObject.activeSelf == true)
					{
						m_TipList[i].gameObject.SetActive(false);
					}
				}
				else
				{
					if (m_TipList[i].gameObject.activeSelf == false)
					{
						m_TipList[i].gameObject.SetActive(true);
					}
				}
			}

			Transform point = MUtil.FindChild(gr, "NPCPoint");
			
			if(point)
			{
				if (m_NPC.gameObject.activeSelf == false)
				{
					m_NPC.gameObject.SetActive(true);
				}
				
				m_NPC.parent			= point;
				m_NPC.localPosition 	= Vector3.zero;
				m_NPC.localScale 		= Vector3.one;							
				

				// Tips "000" and "060" always play Cry; other tips pick at random among Idle,
				// Idle2 and Talk.
				if (gr.name.Equals("000"))
				{
					m_NPCAnim.SetTrigger(m_Cry);
				}
				else if (gr.name.Equals("060"))
				{
					m_NPCAnim.SetTrigger(m_Cry);
				}
				else
				{
					// Random.value can return 1.0, giving an index equal to the length, so it is
					// stepped back to the last element.
					int tmp = (int)(m_AnimsArray.Length * UnityEngine.Random.value);
					if (tmp == m_AnimsArray.Length)
					{
						tmp--;
					}
					
					m_NPCAnim.SetTrigger(m_AnimsArray[tmp]);
				}

			}
			else
			{
				if (m_NPC.gameObject.activeSelf == true)
				{
					m_NPC.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Ons the next tip.
	/// </summary>
	/// <param name="value">Value.</param>
	public void OnNextTip(int value)
	{
		// The last tip's Next button is also bound to close the popup in Popup; the last tip has no
		// tip after it, and then nothing happens here.
		int nextTip = value + 1;
		
		Transform gr = nextTip < m_TipList.Count ? m_TipList[nextTip] : null;
		
		if (gr != null)
		{
			for(int i=0; i<m_TipList.Count; i++)
			{
				if (i != nextTip)
				{
					if (m_TipList[i].gameObject.activeSelf == true)
					{
						m_TipList[i].gameObject.SetActive(false);
					}
				}
				else
				{
					if (m_TipList[i].gameObject.activeSelf == false)
					{
						m_TipList[i].gameObject.SetActive(true);
					}
				}
			}

			Transform point = MUtil.FindChild(gr, "NPCPoint");
			
			if(point)
			{
				if (m_NPC.gameObject.activeSelf == false)
				{
					m_NPC.gameObject.SetActive(true);
				}
				
				m_NPC.parent			= point;
				m_NPC.localPosition 	= Vector3.zero;
				m_NPC.localScale 		= Vector3.one;

				if (gr.name.Equals("000"))
				{
					m_NPCAnim.SetTrigger(m_Cry);
				}
				else if (gr.name.Equals("060"))
				{
					m_NPCAnim.SetTrigger(m_Cry);
				}
				else if (gr.name.Equals("090"))
				{
					// Tip "090" always plays the last array element, Talk.
					m_NPCAnim.SetTrigger(m_AnimsArray[m_AnimsArray.Length - 1]);
				}
				else
				{
					int tmp = (int)(m_AnimsArray.Length * UnityEngine.Random.value);
					if (tmp == m_AnimsArray.Length)
					{
						tmp--;
					}
					
					m_NPCAnim.SetTrigger(m_AnimsArray[tmp]);
				}
			}
			else
			{
				if (m_NPC.gameObject.activeSelf == true)
				{
					m_NPC.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Sorts by name.
	/// </summary>
	/// <param name="obj1">First transform.</param>
	/// <param name="obj2">Second transform.</param>
	private int SortByName (Transform obj1, Transform obj2)
	{
		// Tips are ordered by name with an ordinal string comparison, so names such as "000",
		// "060" and "090" sort by their digits.
		return obj1.name.CompareTo(obj2.name);
	}

	#endregion

	#region	Functions (Public)

	/// <summary>
	/// 셋팅용
	/// </summary>
	/// <param name="on">If set to <c>true</c>.</param>
	public override void Popup(bool on)
	{
		// on
		if (on == true)
		{
			// 다시시작하면 다시 처음으로...
			m_CurrentNumber = 0;

			// 팁갯수
			int tipCount	= m_AllTipList.Count;

			// 문파 팁 제외 리스트
			List<Transform> noList = new List<Transform>();

			// 팁 리스트 초기화.
			m_TipList.Clear();
			// 팁 리스트 셋팅
			if (m_AllTipList != null && m_AllTipList.Count > 0)
			{
				// All tips are copied back first, then removed as needed, so a tip dropped on one
				// opening can come back on the next.
				for(int i=0; i<tipCount; i++)
				{
					m_TipList.Add(m_AllTipList[i]);

					// 문파 팁제외
					if (m_TipList[i].name.Equals("000") ||
					    m_TipList[i].name.Equals("090"))
					{
						noList.Add(m_TipList[i]);
					}
				}

				// 이벤트 참여를 안했으면...
				if (SingletonMonoBehaviour<GameManager>.Instance.GameController.m_OnFirstGameTip == false)
				{
					int noCount = noList.Count; 

					if (noCount > 0)
					{
						for(int i=0; i<noCount; i++)
						{
							m_TipList.Remove(noList[i]);

							if (noList[i].gameObject.activeSelf == true)
							{
								noList[i].gameObject.SetActive(false);
							}
						}
					}
				}

				// Sorting comes after removal so that list positions, which the buttons carry as
				// their index, are counted over the tips actually shown.
				m_TipList.Sort(SortByName);

			}

			// 팁 그룹없으면 내보냄.
			if (m_TipList != null && m_TipList.Count > 0)
			{
				for(int i=0; i<m_TipList.Count; i++)
				{
					// Buttons are bound again on every opening because each tip's position can
					// shift when tips are removed.
					MUtil.AddNGUIButtonOnClickEvent(MUtil.FindChild(m_TipList[i], "Previous_Button"), this, "OnPreTip", typeof(int), i, true);
					MUtil.AddNGUIButtonOnClickEvent(MUtil.FindChild(m_TipList[i], "Next_Button"), this, "OnNextTip", typeof(int), i, true);
					if (i == m_TipList.Count - 1)
					{
						// The last tip's Next button also gets a close handler, so Next ends the
						// tips instead of going past the end.
						MUtil.AddNGUIButtonOnClickEvent(MUtil.FindChild(m_TipList[i], "Next_Button"), SingletonMonoBehaviour<GameManager>.Instance.UIManager, "CloseGameTip", null, null, true);
					}

					if (i != m_CurrentNumber)
					{
						if (m_TipList[i].gameObject.activeSelf == true)
						{
							m_TipList[i].gameObject.SetActive(false);
						}
					}
					else
					{
						if (m_TipList[i].gameObject.activeSelf == false)
						{
							m_TipList[i].gameObject.SetActive(true);
						}
					}
				}

				// m_CurrentNumber is 0 here, so the first tip after sorting opens, with the guide
				// placed at its NPCPoint if it has one.
				Transform point = MUtil.FindChild(m_TipList[m_CurrentNumber], "NPCPoint");

				if(point)
				{
					if (m_NPC.gameObject.activeSelf == false)
					{
						m_NPC.gameObject.SetActive(true);
					}
					
					m_NPC.parent			= point;
					m_NPC.localPosition 	= Vector3.zero;
					m_NPC.localScale 		= Vector3.one;

					if (m_TipList[m_CurrentNumber].name.Equals("000"))
					{
						m_NPCAnim.SetTrigger(m_Cry);
					}
					else if (m_TipList[m_CurrentNumber].name.Equals("060"))
					{
						m_NPCAnim.SetTrigger(m_Cry);
					}
					else if (m_TipList[m_CurrentNumber].name.Equals("090"))
					{
						m_NPCAnim.SetTrigger(m_AnimsArray[m_AnimsArray.Length - 1]);
					}
					else
					{
						int tmp = (int)(m_AnimsArray.Length * UnityEngine.Random.value);
						if (tmp == m_AnimsArray.Length)
						{
							tmp--;
						}
						
						m_NPCAnim.SetTrigger(m_AnimsArray[tmp]);
					}
				}
				else
				{
					if (m_NPC.gameObject.activeSelf == true)
					{
						m_NPC.gameObject.SetActive(false);
					}
				}
			}
		}
		// off
		else
		{
			// 화면이 나와서 처리안되었으면.
			if(!SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_isSpawn)
			{	
				// 최초 로그인 값 셋팅.
				SingletonMonoBehaviour<GameManager>.Instance.GameController.m_OnFirstGameTip = false;
				
				// 게스트 로그인 체크.
				SingletonMonoBehaviour<GameManager>.Instance.GameController.StartCoroutine("LoginFailCheck");
				
				SingletonMonoBehaviour<GameManager>.Instance.VehicleManager.m_isSpawn = true;
			}

			gameObject.SetActive(false);
		}
	}

	#endregion

}
