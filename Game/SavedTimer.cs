using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Time since the last Reset, kept in PlayerPrefs so it keeps counting across restarts, the time
/// the game was closed included. A timer that was never reset reads as started long ago.
/// While the game runs the clock follows Time.realtimeSinceStartup, so pausing does not stop it.
/// </summary>
public class SavedTimer
{
	private static bool s_started = false;
	private static DateTime s_base;
	private static float s_lastRealtime;

	private string m_key;

	public SavedTimer(string key)
	{
		m_key = key;
	}

	public TimeSpan Elapsed
	{
		get
		{
			return Now - new DateTime(Start, DateTimeKind.Utc);
		}
	}

	public void Reset()
	{
		Start = Now.Ticks;
	}

	/// <summary>
	/// Moves the start later by the given time, keeping whatever has run past it.
	/// </summary>
	public void Advance(TimeSpan time)
	{
		Start = Start + time.Ticks;
	}

	private long Start
	{
		get
		{
			long ticks;
			if (long.TryParse(PlayerPrefs.GetString(m_key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
			{
				return ticks;
			}
			return 0;
		}
		set
		{
			PlayerPrefs.SetString(m_key, value.ToString(CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// The wall clock at the first use, moved on by the game's real-time clock from then on. If that
	/// clock starts again from zero the base moves up, so time never runs backwards.
	/// </summary>
	private static DateTime Now
	{
		get
		{
			float realtime = Time.realtimeSinceStartup;
			if (!s_started)
			{
				s_base = DateTime.UtcNow.AddSeconds(-realtime);
				s_started = true;
			}
			else if (realtime < s_lastRealtime)
			{
				s_base = s_base.AddSeconds(s_lastRealtime - realtime);
			}
			s_lastRealtime = realtime;
			return s_base.AddSeconds(realtime);
		}
	}
}
