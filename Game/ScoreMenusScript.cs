/*
 * Post-game score screen: Awake counts the play and increments game counters. Start fills the
 * earnings and statistic items from Settings.Statistics, adds this game's earnings to the running
 * total, deducts lost balls, logs analytics and reports scores and achievements. Update either
 * finishes a pending name-entry keyboard or refreshes the total, the social button and the share
 * bonus. While that keyboard is open, handlers that check it do nothing. The static m_shared flag,
 * reset in Awake and set by ShareCallback, limits the share bonus to once per score screen.
 */
using UnityEngine;
using Azure;
using PlayHaven;

public class ScoreMenusScript : MonoBehaviour
{
	[SerializeField]
	private EarningsItem m_hoopsEarnings;
	[SerializeField]
	private EarningsItem m_threePoitnersEarnings;
	[SerializeField]
	private EarningsItem m_reboundEarnings;
	[SerializeField]
	private EarningsItem m_perfectEarnings;
	
	[SerializeField]
	private EarningsItem m_gameEarnings;
	[SerializeField]
	private EarningsItem m_totalEarnings;
	
	[SerializeField]
	private EarningsItem m_shots;
	[SerializeField]
	private EarningsItem m_hoops;
	[SerializeField]
	private EarningsItem m_success;
	[SerializeField]
	private EarningsItem m_ballsUsed;
	
	[SerializeField]
	private EarningsItem m_score;
	
	[SerializeField]
	private Transform m_bonusRoot;
	
	[SerializeField]
	private FrontEndItem m_socialButton;
	
	[SerializeField]
	private PlayHavenContentRequester m_contentRequest;
	
	[SerializeField]
	private GoldValue m_shareBonus;
	
	/// <summary>
	/// Read from the "rated" and "liked" preference keys in Awake.
	/// </summary>
	private int bRated = 0;
	private int bLiked = 0;
	private int numPlays = 0;

	FrontEndPanelManager manager;
	
	private TouchScreenKeyboard m_keyboard;

	/// <summary>
	/// Ten rating titles, from "Fail Snail" to "Superstar".
	/// </summary>
	private string[] Ratings = new string[]
	{
		"Fail Snail",
		"Lame",
		"Has Been",
		"Poor",
		"Average",
		"Amateur",
		"Good",
		"Pro",
		"Star",
		"Superstar"
	};
	
	/// <summary>
	/// Static so the static ShareCallback can read and set it; Awake resets it so each score screen
	/// can award the bonus once.
	/// </summary>
	private static bool m_shared = false;
	
	/// <summary>
	/// Alias for Settings.Statistics, the source of the scores reported and shared here.
	/// </summary>
	private GameStatistics displayScore 
	{ 
		get
		{
			return Settings.Statistics;
		}
	}
	
	void Awake()
	{
		manager = GetComponentInChildren<FrontEndPanelManager>();

		// The play count persists across runs: it is read, incremented and written back, e.g. a
		// stored 4 becomes 5.
		numPlays = PlayerPrefs.GetInt("numPlays", numPlays);
		numPlays		= 1 + numPlays;
		PlayerPrefs.SetInt("numPlays", numPlays);

		bRated = PlayerPrefs.GetInt("rated", bRated);
		bLiked = PlayerPrefs.GetInt("liked", bLiked);

		// Makes ScorePanel the first panel the child panel manager shows.
		if(manager != null)
		{
			manager.setStartPanel("ScorePanel");
		}
		
		Settings.GamesPlayed ++;
		Settings.PopupGames ++;
		
		m_shared = false;
	}
	
	private void OnEnable()
	{
		// Subscribed while enabled and removed in OnDisable, so the static event keeps no handler
		// for a disabled screen.
		GameFacebook.OnShare += ShareCallback;
		
		// The widget is shown and hidden only for one specific platform value.
		if(GameSocial.Instance != null && GameSocial.Instance.Platform == "GREE")
		{
			GameSocial.Instance.ShowWidget();
		}
	}
	
	private void OnDisable()
	{
		GameFacebook.OnShare -= ShareCallback;
		
		if(GameSocial.Instance != null && GameSocial.Instance.Platform == "GREE")
		{
			GameSocial.Instance.HideWidget();
		}
	}

	void Start()
	{
		m_shareBonus.Value = Currency.ShareBonus;
		Settings.GamesPlayedThisSession ++;
		
		// Each item's Earnings is read after its Quantity is set, and the four are summed into
		// this game's earnings.
		m_hoopsEarnings.Quantity = Settings.Statistics.HoopsScored;
		m_threePoitnersEarnings.Quantity = Settings.Statistics.DistanceScored[2];
		m_reboundEarnings.Quantity = Settings.Statistics.Rebounds;
		m_perfectEarnings.Quantity = Settings.Statistics.PerfectHoops;
		
		int totalEarnings = 0;
		totalEarnings += m_hoopsEarnings.Earnings;
		totalEarnings += m_threePoitnersEarnings.Earnings;
		totalEarnings += m_reboundEarnings.Earnings;
		totalEarnings += m_perfectEarnings.Earnings;
		m_gameEarnings.Earnings = totalEarnings;
		
		// This game's sum is added to the persistent total; Update keeps re-showing the total so
		// later changes, such as the share bonus, appear.
		Settings.TotalEarnings += totalEarnings;
		m_totalEarnings.Earnings = Settings.TotalEarnings;
			
		m_shots.Quantity = Settings.Statistics.ShotsTaken;
		m_hoops.Quantity = Settings.Statistics.HoopsScored;
		m_success.Quantity = Settings.Statistics.Percentage;
		m_ballsUsed.Quantity = Settings.Statistics.LostBalls;
		
		// Score source by mode: Arcade, Survival and BinChallenge use ArcadeScore, while
		// Traditional and Marathon use HoopsScored; any other mode leaves m_score unset.
		if(Settings.GameType == Settings.GameTypes.Arcade || Settings.GameType == Settings.GameTypes.Survival || Settings.GameType == Settings.GameTypes.BinChallenge)
		{
			m_score.Quantity = Settings.Statistics.ArcadeScore;
		}
		else
		if(Settings.GameType == Settings.GameTypes.Traditional)
		{
			m_score.Quantity = Settings.Statistics.HoopsScored;
		}
		else
		if(Settings.GameType == Settings.GameTypes.Marathon)
		{
			m_score.Quantity = Settings.Statistics.HoopsScored;
		}
		
		AnalyticManager.logEvent("score", 
			"mode", Settings.GameType.ToString(),
			"hoops", Settings.Statistics.HoopsScored.ToString(),
			"shots", Settings.Statistics.ShotsTaken.ToString(),
			"percentage", Settings.Statistics.Percentage.ToString(),
			"three_pointers", Settings.Statistics.DistanceScored[2].ToString(),
			"rebounds", Settings.Statistics.Rebounds.ToString(),
			"perfects", Settings.Statistics.PerfectHoops.ToString(),
			"game_earnings", totalEarnings.ToString(),
			"used_balls", Settings.Statistics.LostBalls.ToString(),
			"score", displayScore.ArcadeScore.ToString());
			
		AnalyticManager.logEvent("player_stats", 
			"games_played", Settings.GamesPlayed.ToString(),
			"shots_taken", Settings.TotalShots.ToString(),
			"hoops_scores", Settings.TotalHoops.ToString(),
			"total_earnings", Settings.TotalEarnings.ToString());

		// Lost balls are charged here when a game finishes, just as PauseMenuScript.OnQuit charges
		// them on quitting.
		BallManager.Instance.OwnedBalls.Value -= Settings.Statistics.LostBalls;

		if(GameSocial.Instance != null)
		{
			ReportScore();
			// Progress is a percentage: 250 total hoops gives 25 toward 1000 hoops, and 40 games
			// played gives 40 toward 100 games.
			GameSocial.Instance.ReportAchievement("ach_1000_hoops", ((float)Settings.TotalHoops * 100.0f) / 1000.0f);
			GameSocial.Instance.ReportAchievement("ach_ton_up", ((float)Settings.GamesPlayed * 100.0f) / 100.0f);
		}
		
		// Adverts are requested only when they are enabled and a requester is assigned.
		if(m_contentRequest != null && Globals.enableAdverts)
		{
			m_contentRequest.Request();
		}
	}
	
	/// <summary>
	/// The high score is stored per leaderboard under "hiscore_" plus the id, with 0 as the
	/// default.
	/// </summary>
	private int getHiScore()
	{
		string leaderboard = getLeaderboardID();
		int hiScore = 0;
		hiScore = PlayerPrefs.GetInt("hiscore_" + leaderboard, hiScore);
		return hiScore;
	}
	
	private void setHiScore(int value)
	{
		string leaderboard = getLeaderboardID();
		PlayerPrefs.SetInt("hiscore_" + leaderboard, value);
	}
	
	/// <summary>
	/// Only Arcade, Survival and Traditional have an id; every other mode gets string.Empty.
	/// </summary>
	private string getLeaderboardID()
	{
		if(Settings.GameType == Settings.GameTypes.Arcade)
		{
			return "arcade_leaderboard";
		}
		else
		if(Settings.GameType == Settings.GameTypes.Survival)
		{
			return "survival_leaderboard";
		}
		else
		if(Settings.GameType == Settings.GameTypes.Traditional)
		{
			return "25shots_leaderboard";
		}
		return string.Empty;
	}
	
	private void ReportScore()
	{
		// The social report uses ReportToScore, while the Azure report and the local high-score
		// check use AzureScore.
		GameSocial.Instance.ReportScore(getLeaderboardID(), displayScore.ReportToScore);
		
		if(AzurePlatform.Instance != null)
		{
			LocalUser user = AzurePlatform.Instance.localUser as LocalUser;
			if(user != null)
			{
				Azure.Score azureScore = new Score();
				azureScore.leaderboardID = getLeaderboardID();
				azureScore.userID = user.id;
				azureScore.value = displayScore.AzureScore;
				AzurePlatform.Service.ReportScore(azureScore, (result) => { });
			}
			
			// A score that ties or beats the stored high, while FB.IsLoggedIn is false, is saved
			// locally and the Azure profile name is updated. The name comes from the social user
			// name if authenticated, or else from a keyboard that Update finishes.
			if(displayScore.AzureScore >= getHiScore() && !FB.IsLoggedIn)
			{
				setHiScore(displayScore.AzureScore);
				if(GameSocial.Instance.Authenticated)
				{
					user.userName = GameSocial.Instance.UserName;
					AzurePlatform.Service.UpdateProfile(user, (result) => { }); 
				}
				else
				{
					m_keyboard = TouchScreenKeyboard.Open(Settings.getDefaultName());
				}
			}
		}
	}
	
	
	
	void Update()
	{
		// While the name keyboard is open, only its completion is handled and the rest of the
		// per-frame work waits.
		if(m_keyboard != null)
		{
			if(m_keyboard.done)
			{
				string userName = m_keyboard.text;

				LocalUser profile = AzurePlatform.Instance.localUser as LocalUser;
				// Names are capped at 16 characters, e.g. a 20-character entry keeps its first 16.
				if(userName.Length < 16)
				{
					profile.userName = userName;
				}
				else
				{
					profile.userName = userName.Substring(0, 16);
				}
				// Also saved as the default name, which pre-fills the keyboard opened in
				// ReportScore.
				Settings.setDefaultName(profile.userName);
				AzurePlatform.Service.UpdateProfile(profile, (result) => { }); 
				m_keyboard = null;
			}
		}
		else
		{
			m_totalEarnings.Earnings = Settings.TotalEarnings;
			
			if(Input.GetKeyDown (KeyCode.Escape))
			{
	 			//handle Android back button here, return on the title screen
				FrontendLoader.Load();
			}
			
			// Social button visibility follows GameSocial.isReady and is changed only when it
			// differs.
			if(GameSocial.Instance != null && m_socialButton.gameObject.activeSelf != GameSocial.Instance.isReady)
			{
				m_socialButton.gameObject.SetActive(GameSocial.Instance.isReady);
			}
			
			// Each frame the bonus is first hidden and then shown again unless m_shared is set, so
			// it ends the frame visible exactly while m_shared is false.
			if(m_shareBonus.gameObject.activeSelf)
			{
				m_shareBonus.gameObject.SetActive(false);
			}
	
			if(m_shared)
			{
				m_shareBonus.gameObject.SetActive(false);
			}
			else
			{
				m_shareBonus.gameObject.SetActive(true);
			}
		}
	}

	void OnHiScores(FrontEndItem item)
	{
		// Ignored while name entry is open.
		if(GameSocial.Instance != null && m_keyboard == null)
		{
			GameSocial.Instance.ShowLeaderboards();
		}
	}

	void OnBack(FrontEndItem item)
	{
		if(m_keyboard == null)
		{
			item.goBack();
		}
	}

	void OnPlayAgain(FrontEndItem item)
	{
		// Lives come from the ball count for the mode; the venue reloads only if the player owns
		// balls or has infinite balls, otherwise the press has no effect.
		Settings.NumLives.Value = BallManager.Instance.GetBalls(Settings.GameType);

		if(BallManager.Instance.OwnedBalls.Value > 0 || BallManager.Instance.InfiniteBalls)
		{
			Settings.LoadVenue();
		}
	}
	
	void OnQuit(FrontEndItem item)
	{
		if(m_keyboard == null)
		{
			BallManager.Instance.BallReplenishTime.Reset();
			FrontendLoader.Load();
		}
	}
	
	void OnPurchaseContinue(FrontEndItem item)
	{
		int rated = 0;
		rated = PlayerPrefs.GetInt("rated", rated);

		// Goes to ScorePanel when "rated" is 1, otherwise to RatePanel.
		if(rated == 1)
		{
			item.gotoPanel("ScorePanel");
		}
		else
		{
			item.gotoPanel("RatePanel");
		}
	}
	
	void OnBuyDunkadelic(FrontEndItem item)
	{
		Application.OpenURL("https://market.android.com/details?id=cyrarelgames.com.dunkadelic"); 
	}
	
	void OnPlayQuartz(FrontEndItem item)
	{
		Application.OpenURL("https://market.android.com/details?id=com.cyrarelgames.vajewel"); 
	}

	void OnOk(FrontEndItem item)
	{
		item.goBack();
	}
	
	void OnScoresComplete()
	{
		if(m_bonusRoot != null)
		{
			// Reveals the bonus section.
			m_bonusRoot.gameObject.SetActive(true);
		}
	}
	
	void OnShare(FrontEndItem item)
	{
		if(m_keyboard == null)
		{
			// Traditional shares hoops scored; every other mode shares ArcadeScore.
			int score = Settings.GameType == Settings.GameTypes.Traditional ? displayScore.HoopsScored : displayScore.ArcadeScore;
			GameFacebook.ShareScore(score, Settings.GameType);
		}
	}
	
	/// <summary>
	/// Logs the share outcome, using "unknown" for empty text or error. It adds Currency.ShareBonus
	/// to TotalEarnings only on the first callback since Awake, whatever the result.
	/// </summary>
	public static void ShareCallback(FBResult result)
	{
		string text = result.Text;
		string error = result.Error;
		AnalyticManager.logEvent("share", 
			"gamemode", Settings.GameType.ToString(),
			"result", string.IsNullOrEmpty(text) ? "unknown" : text,
			"error", string.IsNullOrEmpty(error) ? "unknown" : error);
		if(!m_shared)
		{
			Settings.TotalEarnings += Currency.ShareBonus;
		}
		m_shared = true;
	}
}
