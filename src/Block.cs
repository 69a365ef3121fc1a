/*
 * Groups a block's buildings. SetBlock numbers each child of m_BuildingGroupParent in child order,
 * starting from startNum. It records each building's full-size scale and keeps the list, and Init
 * later flattens and hides every listed building. m_FirstBuildGrade and m_LastBuildGrade hold the
 * number range from the last successful SetBlock.
 */
using UnityEngine;
using System.Collections.Generic;

public class Block : MonoBehaviour
{
	public GameObject m_BuildingGroupParent;
	public List<Building> m_BuilingList;
	public int m_FirstBuildGrade = 0;
	public int m_LastBuildGrade = 0;

	void Awake()
	{

	}

	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void Init()
	{
		if (m_BuilingList != null && m_BuilingList.Count > 0)
		{
			for (int i = 0; i < m_BuilingList.Count; i++)
			{
				m_BuilingList[i].SetGrowUp(false);

				m_BuilingList[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Numbers follow child index, so a child without a Building component still uses up a number.
	/// For example, startNum 10 with three children gives 10, 11 and 12 and returns 12. When there
	/// are no children, including a freshly created empty "Buildings" object, it returns 0 and
	/// leaves the grade fields unchanged.
	/// </summary>
	public int SetBlock(int startNum)
	{
		int maxNum = 0;

		List<Building> BuildingList = new List<Building>();

		m_BuilingList.Clear();
		m_BuilingList = new List<Building>();
	
		if (m_BuildingGroupParent == null)
		{
			m_BuildingGroupParent = new GameObject("Buildings");
		}

		for (int i = 0; i < m_BuildingGroupParent.transform.GetChildCount(); i++)
		{
			BuildingList.Add(m_BuildingGroupParent.transform.GetChild(i).GetComponent<Building>());
		}

		if (BuildingList != null && BuildingList.Count > 0)
		{
			for (int i = 0; i < BuildingList.Count; i++)
			{
				if (BuildingList[i] != null)
				{
					BuildingList[i].GetDefaultBlockSclae();
					BuildingList[i].m_BuildingNumber = (i + startNum);
					BuildingList[i].gameObject.name = "Building " + (i + startNum);

					if (maxNum < BuildingList[i].m_BuildingNumber)
					{
						maxNum = BuildingList[i].m_BuildingNumber;
					}
				}
			}

			if (m_BuildingGroupParent.transform.parent != transform)
			{
				m_BuildingGroupParent.transform.parent = transform;
			}
		}
		else
		{
			return 0;
		}

		m_LastBuildGrade = maxNum;
		m_FirstBuildGrade = startNum;

		m_BuilingList = BuildingList;

		return m_LastBuildGrade;
	}
}
