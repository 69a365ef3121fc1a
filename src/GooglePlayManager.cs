using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Google Play services through UnityEngine.Social: sign-in, achievements, the leaderboard and the
/// saved game kept in the cloud.
/// </summary>
public class GooglePlayManager : Singleton<GooglePlayManager>
{
	private const string m_LeaderBoardID = "leaderboard_city";
	private const string m_SavedGameName = "UserInfo";

	public bool bLogin
	{
		get
		{
			return Social.localUser.authenticated;
		}
	}

	/// <summary>
	/// Starts a sign-in.
	/// </summary>
	public void Init()
	{
		Social.localUser.Authenticate(success => MUtil.Log("Google Play sign-in: " + success));
	}

	/// <summary>
	/// Signs in, then shows the player's name.
	/// </summary>
	public void Login()
	{
		Social.localUser.Authenticate(success =>
		{
			if (success)
			{
				SingletonMonoBehaviour<GameManager>.Instance.GameController.SetUserName();
			}
		});
	}

	public string GetUserName()
	{
		return Social.localUser.userName;
	}

	/// <summary>
	/// Reports the achievement; once it is accepted it is marked done in the profile.
	/// </summary>
	public void ActiveAchievements(string key)
	{
		Social.ReportProgress(key, 100.0, success =>
		{
			if (success)
			{
				SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Acheivement[key] = true;
			}
		});
	}

	public void SetScoreOnLeaderBoard(long score)
	{
		Social.ReportScore(score, m_LeaderBoardID, success => MUtil.Log("Leaderboard score " + score + ": " + success));
	}

	/// <summary>
	/// Writes the profile to the cloud, or empties the cloud copy when clear is set. Returns false
	/// when not signed in; otherwise the outcome arrives through GameController.CloudSaveResponse.
	/// </summary>
	public bool SaveToCloud(bool clear)
	{
		if (!bLogin)
		{
			return false;
		}

		string data = clear ? string.Empty : JsonConvert.SerializeObject(SingletonMonoBehaviour<GameManager>.Instance.UserInfo);
		SingletonMonoBehaviour<GameManager>.Instance.GameController.CloudSaveResponse(SavedGames.Write(m_SavedGameName, data));
		return true;
	}

	/// <summary>
	/// Reads the cloud copy into the profile, saves it and restarts the game with it; with no cloud
	/// copy, GameController.LoadFail answers. Returns false when not signed in.
	/// </summary>
	public bool LoadFromCloud()
	{
		if (!bLogin)
		{
			return false;
		}

		string data = SavedGames.Read(m_SavedGameName);
		if (string.IsNullOrEmpty(data))
		{
			SingletonMonoBehaviour<GameManager>.Instance.GameController.LoadFail();
			return true;
		}

		Singleton<DataManager>.Instance.Load(data);
		Singleton<DataManager>.Instance.Save();
		SingletonMonoBehaviour<GameManager>.Instance.GameController.RestartGame();
		return true;
	}
}
