/*
 * Keeps one persistent object that reads the Tapjoy currency balance and turns it into owned
 * balls. Plugin events, such as views opening or closing, points being earned or a failed fetch,
 * set a dirty flag. Update then runs a state machine that fetches the balance, asks to spend all
 * of it, and credits BallManager with each amount the spend callback reports. Callbacks move the
 * state on from the awaiting states. Start requests a connection only when an app id for "tapjoy"
 * is configured.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTapJoy : MonoBehaviour 
{
	//PRIVATE MEMBERS
	private static GameTapJoy instance = null;
	private enum TapJoyState
	{
		Idle = 0,
		GetPoints = 1,
		AwaitingGetPoints = 2,
		SpendPoints = 3,
		AwaitingSpendPoints = 4,
	}
	
	private bool m_connected;
	private TapJoyState m_state;
	private int m_ballsToAdd;
	/// <summary>
	/// Starts true, so the first Update in Idle triggers a balance fetch.
	/// </summary>
	private bool m_pointsDirty = true;

	//UNITY WORKFLOW FUNCTIONS
	private void Awake()
	{
		if (instance==null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
			TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
			TapjoyPlugin.tapPointsEarned += HandleEarnedPoints;
			TapjoyPlugin.getTapPointsSucceeded += HandleTapjoyPlugingetTapPointsSucceeded;
			TapjoyPlugin.getTapPointsFailed += HandleTapjoyPlugingetTapPointsFailed;
			TapjoyPlugin.spendTapPointsSucceeded += HandlePointsSpentSucceeded;
			TapjoyPlugin.spendTapPointsFailed += HandlePointsSpentFailed;
			TapjoyPlugin.viewClosed += HandleTapjoyPluginviewClosed;
			TapjoyPlugin.viewOpened += HandleTapjoyPluginviewOpened;
			ChangeState(TapJoyState.Idle);
		}
		else
			Destroy(gameObject);
	}

	void HandleTapjoyPluginviewOpened (TapjoyViewType viewType)
	{
		m_pointsDirty = true;
	}

	void HandleTapjoyPluginviewClosed (TapjoyViewType viewType)
	{
		m_pointsDirty = true;
	}
	
	private void HandleTapjoyPlugingetTapPointsSucceeded (int points)
	{
		Debug.Log("TAPJOY receive points = " + points.ToString());
		// The whole fetched balance becomes the amount to spend; the spend request is sent on the
		// next Update.
		m_ballsToAdd = points;
		ChangeState(TapJoyState.SpendPoints);
	}
	
	private void HandleTapjoyPlugingetTapPointsFailed ()
	{
		Debug.Log("TAPJOY receive points failed");
		m_pointsDirty = true;
		ChangeState(TapJoyState.Idle);
	}
	
	void HandlePointsSpentSucceeded (int points)
	{
		Debug.Log("TAPJOY spend points = " + points.ToString());

		BallManager.Instance.OwnedBalls.Value+=points;
		// Subtracts what was credited, and schedules another fetch if anything is left. For
		// example, fetching 10 and spending 7 leaves 3, which sets the dirty flag.
		m_ballsToAdd-= points;
		if (m_ballsToAdd>0)
		{
			m_pointsDirty = true;
		}
		
		ChangeState(TapJoyState.Idle);
	}

	void HandlePointsSpentFailed ()
	{
		Debug.Log("TAPJOY spend points failed");
		// Retries the spend with the same m_ballsToAdd on the next Update, without fetching the
		// balance again.
		ChangeState(TapJoyState.SpendPoints);
	}

	private void Start()
	{
		AppId id = GameSocial.SocialData.GetAppId("tapjoy");

		if (id!=null)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNI.AttachCurrentThread();
			}

			TapjoyPlugin.EnableLogging(true);

			if(Application.platform == RuntimePlatform.Android)
			{
				TapjoyPlugin.RequestTapjoyConnect(id.m_id, id.m_secret);
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Dictionary<string, string> flags = new Dictionary<string, string>();
				flags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");

				TapjoyPlugin.RequestTapjoyConnect(id.m_id, id.m_secret, flags);
			}
		}
	}

	void ChangeState(TapJoyState newState)
	{
		Debug.Log("TAPJOY - State = " + newState.ToString());

		switch(newState)
		{
		case TapJoyState.Idle:
			break;
		case TapJoyState.GetPoints:
			break;
		case TapJoyState.AwaitingGetPoints:
			break;
		case TapJoyState.SpendPoints:
			break;
		case TapJoyState.AwaitingSpendPoints:
			break;
		default:
			break;
		}

		m_state = newState;
	}

	private void Update()
	{
		switch(m_state)
		{
		case TapJoyState.Idle:
			{
				if (m_pointsDirty)
				{
					ChangeState(TapJoyState.GetPoints);
				}
			}
			break;

		case TapJoyState.GetPoints:
			{
				// Cleared before the request, so any event that arrives while awaiting sets it
				// again and causes another fetch once the state is back in Idle.
				m_pointsDirty = false;
				TapjoyPlugin.GetTapPoints();
				ChangeState(TapJoyState.AwaitingGetPoints);
			}
			break;

		// Stays here until a get-points callback changes the state; no timeout moves it on.
		case TapJoyState.AwaitingGetPoints:
			break;

		case TapJoyState.SpendPoints:
			{
				TapjoyPlugin.SpendTapPoints(m_ballsToAdd);
				ChangeState(TapJoyState.AwaitingSpendPoints);
			}
			break;

		case	TapJoyState.AwaitingSpendPoints:
			break;
		default:
			break;
		}
	}

	private void HandleTapjoyConnectSuccess()
	{
		m_connected = true;
	}

	private void HandleTapjoyConnectFailed()
	{
	}

	private void HandleEarnedPoints(int points)
	{
		// Earned points are already in the balance, so they are credited by the fetch-then-spend cycle.
		m_pointsDirty = true;
		
		TapjoyPlugin.ShowDefaultEarnedCurrencyAlert();
	}
}
