using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh persistent folder (or one holding a given save), and
/// plays it with the host's commands. The engine is shared state: tests run one after another and
/// each Play resets it.
/// </summary>
public class Play : IDisposable
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "city-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>device sets the device (language, screen) before the first frame; the language is English unless it sets another.</summary>
	public Play(Action<UserInfo> save = null, Action device = null)
	{
		Directory.CreateDirectory(Data);
		if (save != null)
		{
			UserInfo info = new UserInfo();
			save(info);
			File.WriteAllText(Path.Combine(Data, "UserInfo.json"), JsonConvert.SerializeObject(info));
		}
		Start(device);
	}

	public static GameManager Game { get { return GameManager.Instance; } }
	public static UserInfo User { get { return GameManager.Instance.UserInfo; } }
	public static GameController Controller { get { return GameManager.Instance.GameController; } }
	public static UIManager UI { get { return GameManager.Instance.UIManager; } }

	public void Start(Action device = null)
	{
		Program.Start(Path.Combine(AppContext.BaseDirectory, "Resources"), Data, new Uri(Path.Combine(AppContext.BaseDirectory, "Coupon.txt")).AbsoluteUri);
		UnityEngine.Random.InitState(7);
		Application.systemLanguage = SystemLanguage.English;
		if (device != null)
			device();
		Engine.Step(Program.Frame);
	}

	public Play Run(params string[] commands)
	{
		foreach (string command in commands)
			Program.Run(command);
		return this;
	}

	public Play Wait(float seconds) { return Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

	/// <summary>
	/// The intro plays out, and a tap loads the Game scene. The event table is calmed during the
	/// intro, and atIntro may then set what the login checks will meet.
	/// </summary>
	public Play ToGame(Action atIntro = null)
	{
		Run("wait 9");
		Calm();
		if (atIntro != null)
			atIntro();
		return Run("tap", "wait 3");
	}

	/// <summary>A save of a player who played today: no tips, coupons and missions already taken.</summary>
	public static void Returning(UserInfo save)
	{
		save.LoginCount = 1;
		save.LastLogoutTime = DateTime.Now;
		save.CouponUseage["WELCOME"] = save.CouponUseage["WELCOMEAUTO"] = true;
		save.MissionGivenDay = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerDay);
		save.MissionList = new System.Collections.Generic.List<int> { 1, 2, 4, 6, 8 };
		save.MissionCompleteList = new System.Collections.Generic.List<bool> { false, false, false, false, false };
		save.MissionEffectList = new System.Collections.Generic.List<long> { 0, save.CityLevel, 0, 0, 0 };
	}

	/// <summary>A first launch played past the tips and the welcome coupons' message.</summary>
	public Play Playing() { return ToGame().Run("back", "wait 1.5", "back"); }

	/// <summary>Waits (at most a minute) until a vehicle races, as taps pay only then.</summary>
	public Play UntilRacing()
	{
		for (int i = 0; i < 3600 && Game.VehicleManager.GetTapGold() == 0; i++)
			Engine.Step(Program.Frame);
		return this;
	}

	/// <summary>No ruin event can fire: every chance in the event table is set to 0.</summary>
	public static void Calm()
	{
		foreach (TBEvent e in TableManager.Instance.GetEventList())
			e.Probability = e.ChallengeProbability = e.MinProbability = 0f;
	}

	/// <summary>The looping sound on the SoundManager: the BGM.</summary>
	public static AudioSource Bgm { get { return SoundManager.Instance.GetComponent<AudioSource>(); } }

	public static string Label(string path)
	{
		GameObject go = Program.Find(path);
		return go == null ? null : Engine.Has<UILabel>(go).text;
	}

	public static bool Shown(string path) { return Program.Find(path) != null; }

	/// <summary>Every test also fails on an exception the game logged on the way.</summary>
	public void Dispose()
	{
		System.Collections.Generic.List<Exception> thrown = new System.Collections.Generic.List<Exception>(Debug.exceptions);
		Engine.Reset();
		Directory.Delete(Data, true);
		Assert.Empty(thrown);
	}
}
