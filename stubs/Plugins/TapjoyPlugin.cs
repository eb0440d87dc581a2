// Stand-in for the Tapjoy offer-wall plugin (TapjoyPlugin events and calls, TapjoyViewType).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TapjoyViewType
{
}

/// <summary>
/// Keeps the player's point balance in memory: 0 unless a test's own call awards points. As with
/// the device plugin, whose answers come back through the engine's message queue, each answer is
/// raised on a later frame (by a "TapjoyPlugin" object it creates), never inside the call itself.
/// </summary>
public static class TapjoyPlugin
{
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;

	private static int m_points;
	private static bool m_logging;
	private static List<Action> m_pending = new List<Action>();
	private static TapjoyAnswers m_answers;

	/// <summary>Stand-in only: the player earned points on the offer wall.</summary>
	public static void TestAwardPoints(int points)
	{
		m_points += points;
	}

	/// <summary>Stand-in only: balance 0, no pending answers, no handlers.</summary>
	public static void TestReset()
	{
		m_points = 0;
		m_logging = false;
		m_pending.Clear();
		connectCallSucceeded = null;
		connectCallFailed = null;
		getTapPointsSucceeded = null;
		getTapPointsFailed = null;
		spendTapPointsSucceeded = null;
		spendTapPointsFailed = null;
		tapPointsEarned = null;
		viewOpened = null;
		viewClosed = null;
	}

	public static void EnableLogging(bool enable)
	{
		m_logging = enable;
	}

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		Log("connect " + appId);
		Answer(() => { if (connectCallSucceeded != null) connectCallSucceeded(); });
	}

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> flags)
	{
		RequestTapjoyConnect(appId, secretKey);
	}

	public static void GetTapPoints()
	{
		Log("get points");
		int points = m_points;
		Answer(() => { if (getTapPointsSucceeded != null) getTapPointsSucceeded(points); });
	}

	/// <summary>
	/// Fails when the balance is short; otherwise deducts and answers the amount spent.
	/// </summary>
	public static void SpendTapPoints(int points)
	{
		Log("spend " + points);
		if (points > m_points)
		{
			Answer(() => { if (spendTapPointsFailed != null) spendTapPointsFailed(); });
		}
		else
		{
			m_points -= points;
			Answer(() => { if (spendTapPointsSucceeded != null) spendTapPointsSucceeded(points); });
		}
	}

	public static void ShowDefaultEarnedCurrencyAlert()
	{
		Debug.Log("[tapjoy] earned currency alert");
	}

	private static void Log(string text)
	{
		if (m_logging)
		{
			Debug.Log("[tapjoy] " + text);
		}
	}

	private static void Answer(Action answer)
	{
		m_pending.Add(answer);
		if (m_answers == null)
		{
			GameObject go = new GameObject("TapjoyPlugin");
			UnityEngine.Object.DontDestroyOnLoad(go);
			m_answers = go.AddComponent<TapjoyAnswers>();
		}
	}

	internal static void DeliverAnswers()
	{
		Action[] answers = m_pending.ToArray();
		m_pending.Clear();
		foreach (Action answer in answers)
		{
			answer();
		}
	}
}

/// <summary>
/// Raises the plugin's queued answers once per frame.
/// </summary>
public class TapjoyAnswers : MonoBehaviour
{
	private void Update()
	{
		TapjoyPlugin.DeliverAnswers();
	}
}
