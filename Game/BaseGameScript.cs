/*
 * Base for game-mode state machines. It keeps the running total score and game timer in fields,
 * while shot and hoop counts live in the shared Settings.Statistics. At the end of a game,
 * updateFinalScore copies the score, time and skill level into that shared store. updateScore does
 * nothing here, for modes to override.
 */
using UnityEngine;

public class BaseGameScript<entity_type> : StateMachine<entity_type>, IGameScript where entity_type : StateMachine<entity_type>
{
	protected int m_TotalScore;

	protected bool m_bInProgress;

	protected float m_fGameTimer;

	public LivesScript Lives
	{
		get
		{
			return LivesScript.Instance;
		}
	}

	public int DesiredJourneyGroup
	{
		get;
		set;
	}

	public bool InProgress
	{
		get
		{
			return this.m_bInProgress;
		}
		set
		{
			this.m_bInProgress = value;
		}
	}

	public virtual void updateScore(bool bScore, BasketBall_Script ball)
	{
	}

	public void resetScore()
	{
		this.m_TotalScore = 0;
		// Clears the shared statistics as well, so counts from earlier games do not carry into the
		// new one.
		Settings.Statistics.Reset();
	}

	public void updateFinalScore()
	{
		Settings.Statistics.ArcadeScore = this.m_TotalScore;
		Settings.Statistics.TimeTaken = this.m_fGameTimer;
		Settings.Statistics.SkillLevel = Settings.SkillLevel;
	}

	public virtual void addShot()
	{
		Settings.Statistics.ShotsTaken++;
	}

	public virtual void addSuccess()
	{
		Settings.Statistics.HoopsScored++;
	}

	public int getHoopsScored()
	{
		return Settings.Statistics.HoopsScored;
	}

	public int getSuccessful()
	{
		// Returns the same count as getHoopsScored.
		return Settings.Statistics.HoopsScored;
	}

	public int getShotsTaken()
	{
		return Settings.Statistics.ShotsTaken;
	}

	public int getTotalScore()
	{
		return this.m_TotalScore;
	}

	public float getGameTime()
	{
		return this.m_fGameTimer;
	}

	public GameObject scoreLocation()
	{
		return base.gameObject;
	}

	/// <summary>
	/// The explicit interface member forwards to the base class's SendMessage.
	/// </summary>
	void IGameScript.SendMessage(Hash message)
	{
		base.SendMessage(message);
	}
}
