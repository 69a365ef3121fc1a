using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches a published sheet as text and hands it to GameManager by its type.
/// </summary>
public static class GoSheets
{
	/// <summary>
	/// The download runs on GameManager, so it survives scene loads.
	/// </summary>
	public static void GetGoogleDocText(string url, string type)
	{
		SingletonMonoBehaviour<GameManager>.Instance.StartCoroutine(Download(url, type));
	}

	private static IEnumerator Download(string url, string type)
	{
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			SingletonMonoBehaviour<GameManager>.Instance.OnGoogleDocText(type, www.text);
		}
		else
		{
			MUtil.LogError("GoSheets " + type + ": " + www.error);
		}
	}
}
