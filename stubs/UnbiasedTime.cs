// Stand-in for the Unbiased Time asset: Now() is the device clock, which runs with the frames the
// engine plays (the wall clock when the engine started, plus the frames' time since).
using System;

public class UnbiasedTime
{
	private static UnbiasedTime s_Instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (s_Instance == null) s_Instance = new UnbiasedTime();
			return s_Instance;
		}
	}

	public DateTime Now() { return UnityEngine.Time.clock; }
}
