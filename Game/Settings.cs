using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Game-wide settings and player totals. Everything that must outlive a restart is read from and
/// written to PlayerPrefs on each access; the round's statistics, the lives for the next round and
/// the chosen ball only last while the game runs.
/// </summary>
public static class Settings
{
	// Values index the five hiscore tables and the mode icon arrays, so the playable modes stay
	// below 5. Unknown means no mode chosen yet.
	public enum GameTypes
	{
		Arcade = 0,
		Survival,
		Traditional,
		BinChallenge,
		Marathon,
		Unknown = -1
	}

	public enum Courts
	{
		Yard = 0,
		Park,
		Gym,
		OuterSpace
	}

	public enum SkillLevels
	{
		Beginner = 0,
		Amateur,
		Pro,
		NBAStar
	}

	// Left is 0 and Right 1: the pause menu indexes its two hand textures with these.
	public enum Handedness
	{
		Left = 0,
		Right
	}

	// Shots in a Traditional (25 shot) round, and in a Marathon round.
	public const int shotsTraditional = 25;
	public const int shotsMarathon = 100;

	private const string c_gameTypeKey = "game_type";
	private const string c_courtKey = "court";
	private const string c_skillLevelKey = "skill_level";
	private const string c_handsKey = "hands";
	private const string c_totalEarningsKey = "total_earnings";
	private const string c_playerLevelKey = "player_level";
	private const string c_gamesPlayedKey = "games_played";
	private const string c_popupGamesKey = "popup_games";
	private const string c_totalHoopsKey = "total_hoops";
	private const string c_totalShotsKey = "total_shots";
	// The score screen reads "rated" itself, so the flags keep these plain names.
	private const string c_ratedKey = "rated";
	private const string c_likedKey = "liked";
	private const string c_googledKey = "googled";
	private const string c_defaultNameKey = "default_name";
	private const string c_timestampPrefix = "timestamp_";
	private const string c_initialisedKey = "settings_initialised";

	// Statistics of the round being played, or of the last one until the next starts.
	public static readonly GameStatistics Statistics = new GameStatistics();

	// Lives (balls) for the next round; the play menu fills it from BallManager.GetBalls.
	public static readonly IntProperty NumLives = new IntProperty(0);

	// The ball the player picked; null plays the ball prefab's own definition.
	public static BallDefinition currentBall = null;

	// Counts rounds finished since the game started.
	public static int GamesPlayedThisSession = 0;

	/// <summary>
	/// Called each time the front end loads. On the first run it stores the default of every
	/// setting, so the saved settings are complete from then on.
	/// </summary>
	public static void Initialise()
	{
		if (PlayerPrefs.GetInt(c_initialisedKey, 0) == 0)
		{
			GameType = GameType;
			Court = Court;
			SkillLevel = SkillLevel;
			PlayerPrefs.SetInt(c_handsKey, (int)GetHands());
			TotalEarnings = TotalEarnings;
			PlayerLevel = PlayerLevel;
			setDefaultName(getDefaultName());
			PlayerPrefs.SetInt(c_initialisedKey, 1);
			PlayerPrefs.Save();
		}
	}

	public static GameTypes GameType
	{
		get { return (GameTypes)PlayerPrefs.GetInt(c_gameTypeKey, (int)GameTypes.Survival); }
		set { PlayerPrefs.SetInt(c_gameTypeKey, (int)value); }
	}

	public static Courts Court
	{
		get { return (Courts)PlayerPrefs.GetInt(c_courtKey, (int)Courts.Gym); }
		set { PlayerPrefs.SetInt(c_courtKey, (int)value); }
	}

	public static SkillLevels SkillLevel
	{
		get { return (SkillLevels)PlayerPrefs.GetInt(c_skillLevelKey, (int)SkillLevels.Pro); }
		set { PlayerPrefs.SetInt(c_skillLevelKey, (int)value); }
	}

	public static Handedness GetHands()
	{
		return (Handedness)PlayerPrefs.GetInt(c_handsKey, (int)Handedness.Right);
	}

	public static void SwapHands()
	{
		Handedness hands = (GetHands() == Handedness.Right) ? Handedness.Left : Handedness.Right;
		PlayerPrefs.SetInt(c_handsKey, (int)hands);
	}

	/// <summary>
	/// Gold. Kept through MD5Util, so an edited value in the prefs file reads back as zero.
	/// </summary>
	public static int TotalEarnings
	{
		get { return MD5Util.GetInt(c_totalEarningsKey, 0); }
		set { MD5Util.SetInt(c_totalEarningsKey, value); }
	}

	/// <summary>
	/// Level plus progress towards the next one; rounds start their multiplier from it.
	/// </summary>
	public static float PlayerLevel
	{
		get { return PlayerPrefs.GetFloat(c_playerLevelKey, 0.0f); }
		set { PlayerPrefs.SetFloat(c_playerLevelKey, value); }
	}

	public static int GamesPlayed
	{
		get { return PlayerPrefs.GetInt(c_gamesPlayedKey, 0); }
		set { PlayerPrefs.SetInt(c_gamesPlayedKey, value); }
	}

	public static int PopupGames
	{
		get { return PlayerPrefs.GetInt(c_popupGamesKey, 0); }
		set { PlayerPrefs.SetInt(c_popupGamesKey, value); }
	}

	public static int TotalHoops
	{
		get { return PlayerPrefs.GetInt(c_totalHoopsKey, 0); }
		set { PlayerPrefs.SetInt(c_totalHoopsKey, value); }
	}

	public static int TotalShots
	{
		get { return PlayerPrefs.GetInt(c_totalShotsKey, 0); }
		set { PlayerPrefs.SetInt(c_totalShotsKey, value); }
	}

	/// <summary>
	/// Percentage of all shots that scored, truncated like GameStatistics.Percentage; 0 before any
	/// shot.
	/// </summary>
	public static int TotalShotSuccess
	{
		get
		{
			int shots = TotalShots;
			if (shots == 0)
			{
				return 0;
			}
			return (int)(TotalHoops * 100.0f / shots);
		}
	}

	public static bool Rated
	{
		get { return PlayerPrefs.GetInt(c_ratedKey, 0) == 1; }
		set { PlayerPrefs.SetInt(c_ratedKey, value ? 1 : 0); }
	}

	public static bool Liked
	{
		get { return PlayerPrefs.GetInt(c_likedKey, 0) == 1; }
		set { PlayerPrefs.SetInt(c_likedKey, value ? 1 : 0); }
	}

	public static bool Googled
	{
		get { return PlayerPrefs.GetInt(c_googledKey, 0) == 1; }
		set { PlayerPrefs.SetInt(c_googledKey, value ? 1 : 0); }
	}

	/// <summary>
	/// Stores when the named event last happened (UTC, round-trip format) under "timestamp_" + name.
	/// </summary>
	public static void SetTimestamp(string name)
	{
		PlayerPrefs.SetString(c_timestampPrefix + name, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The name offered when a score needs one: the last name entered, or Globals.userName before
	/// any.
	/// </summary>
	public static string getDefaultName()
	{
		return PlayerPrefs.GetString(c_defaultNameKey, Globals.userName);
	}

	public static void setDefaultName(string name)
	{
		PlayerPrefs.SetString(c_defaultNameKey, name);
	}

	/// <summary>
	/// Loads the venue scene of the chosen court.
	/// </summary>
	public static void LoadVenue()
	{
		Application.LoadLevel(VenueScene(Court));
	}

	private static string VenueScene(Courts court)
	{
		switch (court)
		{
		case Courts.Yard:
			return "Yard Scene";
		case Courts.Park:
			return "Park Scene";
		case Courts.OuterSpace:
			return "OuterSpace Scene";
		default:
			return "Gym Scene";
		}
	}
}
