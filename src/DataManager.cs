using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads and writes the player's profile (GameManager.UserInfo) as JSON in the persistent data folder.
/// </summary>
public class DataManager : Singleton<DataManager>
{
	private const string m_SaveFileName = "UserInfo.json";

	private string SavePath
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, m_SaveFileName);
		}
	}

	/// <summary>
	/// Loads the given save text, or the local save when the text is empty, or a new profile when
	/// there is neither. Every event of the event table and every loaded coupon gets its entry, since
	/// the checks index them directly.
	/// </summary>
	public void Load(string data)
	{
		if (string.IsNullOrEmpty(data) && File.Exists(SavePath))
		{
			data = File.ReadAllText(SavePath);
		}

		UserInfo userInfo = null;
		if (!string.IsNullOrEmpty(data))
		{
			userInfo = JsonConvert.DeserializeObject<UserInfo>(data);
		}
		SingletonMonoBehaviour<GameManager>.Instance.UserInfo = userInfo ?? new UserInfo();

		List<TBEvent> eventList = SingletonMonoBehaviour<TableManager>.Instance.GetEventList();
		if (eventList != null)
		{
			for (int i = 0; i < eventList.Count; i++)
			{
				if (!SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress.ContainsKey(eventList[i].Idx))
				{
					SingletonMonoBehaviour<GameManager>.Instance.UserInfo.EventProgress.Add(eventList[i].Idx, 0f);
				}
			}
		}

		SingletonMonoBehaviour<GameManager>.Instance.AddCouponUseage();
	}

	/// <summary>
	/// Returns false when the file could not be written.
	/// </summary>
	public bool Save()
	{
		try
		{
			File.WriteAllText(SavePath, JsonConvert.SerializeObject(SingletonMonoBehaviour<GameManager>.Instance.UserInfo));
			return true;
		}
		catch (Exception e)
		{
			MUtil.LogError("Save failed: " + e.Message);
			return false;
		}
	}

	/// <summary>
	/// The tables ship as plain text, so the text is handed back unchanged.
	/// </summary>
	public string Decrypt(string text, string key, bool table, string iv)
	{
		return text;
	}
}
