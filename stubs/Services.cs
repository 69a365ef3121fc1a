// Plain stand-ins for the outside services, which are not rebuilt here: banner ads
// (GoogleMobileAds), rewarded ads (Unity Ads: ready once initialised, Show reports Finished; Vungle:
// available once initialised, a play reports a completed view), Google Play's sign-in,
// achievements and leaderboard through UnityEngine.Social (a local player, signed in on the frame after
// Authenticate is asked), a saved-games store keeping the cloud copy in a folder, and a share sheet
// that records what was shared.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GoogleMobileAds.Api
{
	public enum AdSize { Banner }

	public enum AdPosition { Top, Bottom }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request) { }

		public void Show() { }
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; internal set; }

		public static void Initialize(string gameId) { isInitialized = true; }

		public static bool IsReady(string placementId) { return isInitialized; }

		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}

public class AdFinishedEventArgs
{
	public bool IsCompletedView;
}

public static class Vungle
{
	public static bool initialized { get; internal set; }

	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string appId) { initialized = true; }

	public static bool isAdvertAvailable() { return initialized; }

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		if (onAdFinishedEvent != null) onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = initialized });
	}

	public static void onPause() { }

	public static void onResume() { }

	internal static void Reset()
	{
		initialized = false;
		onAdFinishedEvent = null;
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string userName { get { return authenticated ? "Player" : string.Empty; } }

			/// <summary>Answers on the next frame, as a sign-in round trip would.</summary>
			public void Authenticate(Action<bool> callback)
			{
				Engine.Later(() =>
				{
					authenticated = true;
					callback(true);
				});
			}
		}

		private static LocalUser s_User = new LocalUser();
		/// <summary>What was reported or shown, in order.</summary>
		public static readonly List<string> achievements = new List<string>();
		public static readonly List<long> scores = new List<long>();
		public static readonly List<string> shownBoards = new List<string>();

		public static ILocalUser localUser { get { return s_User; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (s_User.authenticated) achievements.Add(achievementID);
			callback(s_User.authenticated);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (s_User.authenticated) scores.Add(score);
			callback(s_User.authenticated);
		}

		public static void ShowAchievementsUI() { shownBoards.Add("achievements"); }

		public static void ShowLeaderboardUI() { shownBoards.Add("leaderboard"); }

		internal static void Reset()
		{
			s_User = new LocalUser();
			achievements.Clear();
			scores.Clear();
			shownBoards.Clear();
		}
	}
}

/// <summary>The cloud copy of a saved game, kept as files in the folder "cloud" in persistentDataPath.</summary>
public static class SavedGames
{
	private static string PathOf(string name)
	{
		string dir = Path.Combine(Application.persistentDataPath, "cloud");
		Directory.CreateDirectory(dir);
		return Path.Combine(dir, name);
	}

	public static bool Write(string name, string data)
	{
		File.WriteAllText(PathOf(name), data);
		return true;
	}

	/// <summary>The saved text, or null when there is none.</summary>
	public static string Read(string name)
	{
		string path = PathOf(name);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}
}

/// <summary>The share sheet: records each image shared.</summary>
public static class SocialShare
{
	public static readonly List<string> shared = new List<string>();

	public static void Share(string imagePath) { shared.Add(imagePath); }
}

internal static class ServiceStandIns
{
	internal static void Reset()
	{
		UnityEngine.Advertisements.Advertisement.isInitialized = false;
		Vungle.Reset();
		Social.Reset();
		SocialShare.shared.Clear();
	}
}
