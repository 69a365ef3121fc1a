/*
 * Controls one building's height. GetDefaultBlockSclae records its full scale, and SetGrowUp snaps
 * it flat (y of 0) or back to full and marks it static. GrowUpBuilding animates it to full scale
 * over 3 seconds through iTween.
 */
using UnityEngine;
using System.Collections;

public class Building : MonoBehaviour 
{
    private Transform tr;

	public Vector3 m_DefaultBlockScale;
	public int m_BuildingNumber = 0;

	void Awake()
	{
		tr = transform;
	}

	/// <summary>
	/// Takes the building's scale as its full-grown size.
	/// </summary>
	public void GetDefaultBlockSclae()
	{
		m_DefaultBlockScale = transform.localScale;
	}

	public void SetGrowUp(bool up = true)
	{
        // tr is normally cached in Awake, which Unity does not run on an object that has never
        // been active, so it is filled here when missing.
        if (tr == null)
        {
            tr = transform;
        }

		float sclaeY = 0;
		if (up)
		{
			sclaeY = m_DefaultBlockScale.y;
		}

		tr.localScale = new Vector3(m_DefaultBlockScale.x, sclaeY, m_DefaultBlockScale.z);

		gameObject.isStatic = true;
    }

	public void SetActive(bool value = true)
	{
		gameObject.SetActive(value);
	}

	public void GrowUpBuilding(bool up = true)
	{
        Hashtable v = new Hashtable();

        v.Add("scale", m_DefaultBlockScale);
        v.Add("islocal", true);
        v.Add("time", 3f);
        v.Add("easetype", iTween.EaseType.easeOutElastic);
        v.Add("oncomplete", "ItweenEnd");

		v.Add("name", "building" + m_BuildingNumber.ToString());

		iTween.ScaleTo(gameObject, v);
	}

	private void ItweenEnd()
	{
	}

	private void GetTemp()
	{
	}
}
