/*
 * Shows the local player's rank and score for today and for all time in the current game type,
 * using a state machine polled from Update. Once the social service is ready, each change of
 * Settings.GameType fetches today's score and then the all-time score, one request at a time. The
 * callbacks only store flags and values, and Update writes the text and moves on. The static
 * updateAchievements, also called by the play menu, reports rank achievements.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Debug = UnityEngine.Debug;

public class PlayerRank : MonoBehaviour 
{
	[SerializeField] TextMesh m_todaysScore;
	[SerializeField] TextMesh m_todaysRank;
	[SerializeField] TextMesh m_allTimeScore;
	[SerializeField] TextMesh m_allTimeRank;

	public enum RankState
	{
		WaitingForReady,
		Ready,
		FetchingTodays,
		FetchingAllTime
	};
	
	RankState m_state = RankState.WaitingForReady;
	/// <summary>
	/// Each request's result flags are cleared by getRank and set by the callbacks; Update waits
	/// until one of them is true.
	/// </summary>
	bool m_failed = false;
	bool m_succeeded = false;
	/// <summary>
	/// Remembers which scope the pending request is for, so that only today's result triggers
	/// achievements.
	/// </summary>
	bool m_todays = false;
	long m_score = 0;
	int m_rank = -1;
	/// <summary>
	/// Starts as Unknown, so the first Ready frame always differs from Settings.GameType and starts
	/// a fetch.
	/// </summary>
	Settings.GameTypes m_current = Settings.GameTypes.Unknown;

	void Start() 
	{
		ChangeState(RankState.WaitingForReady);
	}

	/// <summary>
	/// Runs the entry action for the new state before storing it. Entering FetchingTodays sets all
	/// four texts to "?" and sends the first request.
	/// </summary>
	void ChangeState(RankState newState)
	{
		switch(newState)
		{
			case RankState.WaitingForReady:

				break;
			case RankState.Ready:

				break;
			case RankState.FetchingTodays:

				m_todaysRank.text = "?";
				m_todaysScore.text = "?";
				m_allTimeRank.text = "?";
				m_allTimeScore.text = "?";

				getRank(true);
				break;
			case RankState.FetchingAllTime:

				getRank(false);
				break;
		}

		m_state = newState;
	}
	
	void Update () 
	{
		switch(m_state)
		{
			case RankState.WaitingForReady:

				if( GameSocial.Instance.isReady )
				{
					ChangeState(RankState.Ready);
				}
				break;

			case RankState.Ready:
				
				if(m_current != Settings.GameType)
				{
					m_current = Settings.GameType;
					ChangeState(RankState.FetchingTodays);
				}
				break;

			case RankState.FetchingTodays:

				if(m_succeeded || m_failed)
				{
					updateScore(true);
			
					// If the mode changed during today's fetch, the all-time fetch is skipped;
					// Ready then sees the mismatch and starts over for the new mode.
					if(m_current != Settings.GameType)
					{
						ChangeState(RankState.Ready);
					}
					else
					{
						ChangeState(RankState.FetchingAllTime);
					}
				}

				break;
			case RankState.FetchingAllTime:
				
				if(m_succeeded || m_failed)
				{
					updateScore(false);
					ChangeState(RankState.Ready);
				}
				
				break;

		}

	}

	/// <summary>
	/// Clears both flags before the request. Each handler is removed before it is added, so
	/// repeated calls leave it subscribed only once. Any type other than Arcade or Survival,
	/// Unknown included, uses the 25-shot board.
	/// </summary>
	void getRank(bool todays)
	{
		m_todays = todays;
		m_succeeded = false;
		m_failed = false;
		GameSocial.Instance.OnLocalPlayerScoreSuccess -= HandleAGSLeaderboardsClientRequestLocalPlayerScoreSucceededEvent;
		GameSocial.Instance.OnLocalPlayerScoreSuccess += HandleAGSLeaderboardsClientRequestLocalPlayerScoreSucceededEvent;
		GameSocial.Instance.OnLocalPlayerScoreFailed -= HandleAGSLeaderboardsClientRequestLocalPlayerScoreFailedEvent;
		GameSocial.Instance.OnLocalPlayerScoreFailed += HandleAGSLeaderboardsClientRequestLocalPlayerScoreFailedEvent;

		string board = m_current == Settings.GameTypes.Arcade ? "arcade_leaderboard" : (m_current == Settings.GameTypes.Survival ? "survival_leaderboard" : "25shots_leaderboard");
		GameSocial.Instance.RequestScores(board, todays ? TimeScope.Today : TimeScope.AllTime, 1, 1);
	}

	void OnDestroy()
	{
		if(GameSocial.Instance != null)
		{
			GameSocial.Instance.OnLocalPlayerScoreSuccess -= HandleAGSLeaderboardsClientRequestLocalPlayerScoreSucceededEvent;
			GameSocial.Instance.OnLocalPlayerScoreFailed -= HandleAGSLeaderboardsClientRequestLocalPlayerScoreFailedEvent;
		}
	}

	void HandleAGSLeaderboardsClientRequestLocalPlayerScoreFailedEvent (string board, string error)
	{
		m_failed = true;
		m_rank = -1;
		m_score = 0;
	}

	void HandleAGSLeaderboardsClientRequestLocalPlayerScoreSucceededEvent (string board, int rank, long score)
	{
		m_succeeded = true;
		m_rank = rank;
		m_score = score;
		
		// Only a today-scoped result is checked for achievements.
		if(m_todays)
		{
			updateAchievements(m_current, m_rank);			
		}
	}

	void updateScore( bool todays )
	{
		TextMesh rankText = todays ? m_todaysRank : m_allTimeRank;
		TextMesh scoreText = todays ? m_todaysScore : m_allTimeScore;

		// A rank or score below 1, including the -1 and 0 stored on failure, shows as "-".
		rankText.text = m_rank >= 1 ? m_rank.ToString() : "-";
		scoreText.text = m_score >= 1 ? m_score.ToString() : "-"; 
	}

	/// <summary>
	/// A rank from 1 to 5 reports the mode's rank achievement at 100, and rank 1 also reports its
	/// top achievement. Other ranks and other game types report nothing.
	/// </summary>
	public static void updateAchievements(Settings.GameTypes gameType, int rank)
	{
		if(rank >=1 && rank <= 5)
		{
			if(gameType == Settings.GameTypes.Arcade)
			{
				GameSocial.Instance.ReportAchievement("ach_rank_arcade", 100, null);
			}
			
			if(gameType == Settings.GameTypes.Survival)
			{
				GameSocial.Instance.ReportAchievement("ach_rank_survival", 100, null);
			}
			
			if(gameType == Settings.GameTypes.Traditional)
			{
				GameSocial.Instance.ReportAchievement("ach_rank_shots", 100, null);
			}
		}
		
		if(rank == 1)
		{
			if(gameType == Settings.GameTypes.Arcade)
			{
				GameSocial.Instance.ReportAchievement("ach_top_arcade", 100, null);
			}
			
			if(gameType == Settings.GameTypes.Survival)
			{
				GameSocial.Instance.ReportAchievement("ach_top_survival", 100, null);
			}
			
			if(gameType == Settings.GameTypes.Traditional)
			{
				GameSocial.Instance.ReportAchievement("ach_top_shots", 100, null);
			}
		}
	}


}
