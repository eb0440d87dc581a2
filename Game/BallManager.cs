using System;
using UnityEngine;

/// <summary>
/// Keeps the player's balls across scenes and restarts. Below MaxFreeBalls one free ball comes
/// back every m_replenishTime seconds, also for the time the game was closed, but never during a
/// round. Survival rounds take at most one bag of balls.
/// </summary>
public class BallManager : MonoBehaviour
{
	private const string c_ownedBallsKey = "owned_balls";
	private const string c_replenishTimeKey = "ball_replenish_time";
	private const string c_bagIndexKey = "bag_index";

	[SerializeField]
	private int m_maxFreeBalls = 10;

	// Seconds for one free ball to come back.
	[SerializeField]
	private float m_replenishTime = 300.0f;

	// Balls given for each friend invited.
	[SerializeField]
	private int m_bonusInviteBalls = 5;

	// Balls a Survival round may use, by bag; the last bag is the biggest.
	[SerializeField]
	private int[] m_bagSizes = { 5, 7, 10 };

	// Rounds never run out of balls, for testing.
	[SerializeField]
	private bool m_infiniteBalls = false;

	private IntProperty m_ownedBalls;
	private IntProperty m_bagSize;
	private SavedTimer m_replenish;
	private int m_lastOwned;

	public static BallManager Instance { get; private set; }

	public IntProperty OwnedBalls { get { return m_ownedBalls; } }

	// Starts when the count drops below MaxFreeBalls; the menus also reset it once a round's lost
	// balls are charged.
	public SavedTimer BallReplenishTime { get { return m_replenish; } }

	public int MaxFreeBalls { get { return m_maxFreeBalls; } }

	public int BonusInviteBalls { get { return m_bonusInviteBalls; } }

	public bool InfiniteBalls { get { return m_infiniteBalls; } }

	// True from pressing play until the play menu shows again; no ball comes back meanwhile.
	public bool InGame { get; set; }

	public int BagIndex
	{
		get { return Mathf.Clamp(PlayerPrefs.GetInt(c_bagIndexKey, 0), 0, m_bagSizes.Length - 1); }
	}

	public IntProperty BagSize
	{
		get
		{
			m_bagSize.Value = m_bagSizes[BagIndex];
			return m_bagSize;
		}
	}

	public int MaxBagSize { get { return m_bagSizes[m_bagSizes.Length - 1]; } }

	/// <summary>
	/// Seconds until the next free ball.
	/// </summary>
	public float ReplenishIn
	{
		get
		{
			return Mathf.Max(0.0f, m_replenishTime - (float)m_replenish.Elapsed.TotalSeconds);
		}
	}

	/// <summary>
	/// Balls (lives) for a round of the given mode: Survival takes one bag, capped by the balls
	/// owned; the other modes may use every owned ball.
	/// </summary>
	public int GetBalls(Settings.GameTypes gameType)
	{
		if (gameType == Settings.GameTypes.Survival)
		{
			if (m_infiniteBalls)
			{
				return BagSize.Value;
			}
			return Math.Min(BagSize.Value, OwnedBalls.Value);
		}
		return OwnedBalls.Value;
	}

	/// <summary>
	/// The first instance lives across scene loads; later copies destroy themselves.
	/// </summary>
	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);

			m_ownedBalls = new IntProperty(c_ownedBallsKey, m_maxFreeBalls);
			m_bagSize = new IntProperty(m_bagSizes[0]);
			m_replenish = new SavedTimer(c_replenishTimeKey);
			m_lastOwned = m_ownedBalls.Value;
			m_ownedBalls.OnUpdate += OnOwnedBallsUpdated;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			m_ownedBalls.OnUpdate -= OnOwnedBallsUpdated;
			Instance = null;
		}
	}

	private void Update()
	{
		if (InGame || m_ownedBalls.Value >= m_maxFreeBalls)
		{
			return;
		}

		double elapsed = m_replenish.Elapsed.TotalSeconds;
		if (elapsed >= m_replenishTime)
		{
			// Catches up on every period that has passed, for example while the game was closed,
			// but only up to the free maximum.
			int due = (int)Math.Min(elapsed / m_replenishTime, m_maxFreeBalls - m_ownedBalls.Value);
			m_replenish.Advance(TimeSpan.FromSeconds(due * (double)m_replenishTime));
			m_ownedBalls.Value += due;
		}
	}

	/// <summary>
	/// The countdown starts again when the count falls below the free maximum.
	/// </summary>
	private void OnOwnedBallsUpdated(IntProperty property)
	{
		if (m_lastOwned >= m_maxFreeBalls && property.Value < m_maxFreeBalls)
		{
			m_replenish.Reset();
		}
		m_lastOwned = property.Value;
	}
}
