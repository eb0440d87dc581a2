/*
 * Runs a basketball shooting game as a chain of nested State<Game_Script> states. TapToStart and
 * CountIn reset the session; NextThrow spawns a pooled ball at the current shot angle; TakeThrow
 * waits for the BallThrown message; WatchNew follows the ball until its result is known; Replay or
 * MoveToNextShot then moves the camera and loops back to NextThrow, until EndOfGame and
 * ShowScores. Ball scripts report each result through updateScore, which updates score,
 * statistics, streaks, lives and power-up counters. The counter m_nScoresReceived is compared with
 * Settings.Statistics.ShotsTaken, so a game ends only once every thrown ball has reported or the
 * clock overruns by two seconds.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class Game_Script : BaseGameScript<Game_Script>
{
	public enum tGameLevel
	{
		Beginnner = 0,
		Amateur,
		Pro,
		NBAPro
	};
	/// <summary>
	/// Tracks a streak of consecutive hoops; each new hoop is weighted by its position in the
	/// streak.
	/// </summary>
	public class ScoringRun
	{
		public int m_nShots;
		public int m_Score;

		public ScoringRun()
		{
			m_nShots = 0;
			m_Score = 0;
		}
		
		/// <summary>
		/// Counts the shot, then multiplies the value by the new count. With 1000 per hoop, the
		/// first call returns 1000, the second 2000 and the third 3000, leaving m_Score at 6000.
		/// </summary>
		public int addScore( int score_value )
		{
			int output = 0;
			m_nShots++;
			output = m_nShots * score_value;
			m_Score += output;
			
			return( output );
		}
	}
	
	/// <summary>
	/// Starting value and upper bound of the sweet spot. updateScore clamps DesiredSweetSpot
	/// between 5 and this value, and activateHoopSimplify restores it.
	/// </summary>
	const float c_defaultSweetSpotSize = 20;

	// Basic parameters
	public tGameLevel GameLevel = tGameLevel.Amateur;
	public	float RotationSpeed = 180.0f;
	public	int HoopScore = 1000;
	/// <summary>
	/// Seconds on the clock for Arcade games; every other game type starts the timer at zero and
	/// counts up.
	/// </summary>
	public float GameTime = 90.0f;
	/// <summary>
	/// Cap on live balls enforced by createBall; createBalls pools twice this many.
	/// </summary>
	public	int MaxBalls = 5;
	/// <summary>
	/// Whole seconds left on the Arcade clock from which UpdateGameTimer plays countDownSound at
	/// each second boundary.
	/// </summary>
	public int countDownTime = 5;
	
	// Sweet Spot (perfect strike size)
	public float SweetSpot { get; set; }
	
	// Desired Sweet Spot (perfect strike size - affected by other things
	public float DesiredSweetSpot { get; set; }

	public int shotsPerDirection = 3;	// number of shots that will be thrown in the same direction
	public float TimeBetweenShots = 0.2f;// the amount of time to wait before checking what type of shot the player made

	public Camera MainCamera;
	/// <summary>
	/// Parent of each spawned ball; its yaw sets the shot direction, and Blockers turn towards its
	/// rotation.
	/// </summary>
	public GameObject ShotRotator;
	public GameObject Blockers;
	
	/// <summary>
	/// Scale per distance index 0 to 2, applied to the shot position's x and y. Index 2 is the far
	/// spot, which shows the ThreePointer message and triggers a replay after a hoop.
	/// </summary>
	public Vector3[]  m_distanceScales = {new Vector3 ( 0.75f, 1.0f, 1.0f ), new Vector3( 1.0f, 1.0f, 1.0f ), new Vector3( 1.25f, 1.0f, 1.0f ) };
	public float[]    m_optimalPower = { 0.35f, 0.6f, 0.9f };
	public float	 m_fDistanceMultiplier = 1;
	/// <summary>
	/// Also selects the DistanceScored statistics slot and the ball difficulty of 1.0, 1.5 or 2.0
	/// in createBall.
	/// </summary>
	public int        m_DistanceIndex = 1;
	public bool       m_DistanceScored = false;
	
	/// <summary>
	/// Read by activateHoopTime: with n of 1 the clock gains 5 × 1 × 2 = 10 seconds.
	/// </summary>
	public float powerUpDuration = 5.0f;
	
	/// <summary>
	/// Script of the ball most recently spawned by createBall; the states and updateScore treat it
	/// as the current shot.
	/// </summary>
	private BasketBall_Script activeBallScript;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only when it still points at this object, so
	/// destroying a second instance leaves the live reference intact.
	/// </summary>
	public static Game_Script Instance
	{
		get;
		private set;
	}

	// member functions
    private void Awake()
	{ 
		// Set before the rest of Awake so it is already available to Start and to any code reached
		// from here.
		Instance = this;

		if (m_hud != null)
		{
			// Links the scoreboard under the HUD back to this script when both exist.
			ScoreboardScript scoreboard = m_hud.GetComponentInChildren<ScoreboardScript>();
			if( scoreboard != null )
			{
				scoreboard.GameScript = this;
			}
		}
		
		// Replaces the assigned hoop effect prefabs with scene copies that later calls move and
		// toggle; from here on these fields refer to the copies.
		hoopFire = Instantiate(hoopFire) as GameObject;
		hoopMagic  = Instantiate(hoopMagic) as GameObject;

		// Does the same for each ball power effect; null slots stay null, and
		// deactivateBallEffects and ActiveBallEffect skip them.
		for (int i = 0; i < m_ballPowerEffects.Length; ++i)
		{
			TrackObject powerEffect = m_ballPowerEffects[i];
			
			if (powerEffect != null)
			{
				m_ballPowerEffects[i] = Instantiate(powerEffect) as TrackObject;
			}
		}

		// Snapshot of the cameras present during Awake; cameras created later are not in the
		// array.
		Cameras = GameObject.FindObjectsOfType<Camera>();
	}
	
	private void OnEnable()
	{
		// Shows the social widget while this script is enabled, but only for one specific platform
		// string; OnDisable hides it under the same condition.
		if (GameSocial.Instance != null && GameSocial.Instance.Platform == "GREE")
		{
			GameSocial.Instance.ShowWidget();
		}
	}

	private void OnDisable()
	{
		if (GameSocial.Instance != null && GameSocial.Instance.Platform == "GREE")
		{
			GameSocial.Instance.HideWidget();
		}
	}

	private void OnDestroy()
	{
		// clean up the reference to us as the current game script
		if (this == Instance)
		{
			Instance = null;
		}
	}

	private void Start() 
	{
		// Balls must exist before TapToStart is entered, because its Enter calls startNewGame,
		// which disables every pooled ball. The power bar sizing below also reads balls[0].
		createBalls();
		
		// Start initial state
		ChangeState( Game_Script.TapToStart  );
		
		// The effects were only cloned in Awake, so they are switched off here before play.
		deactivateBallEffects();
		deactivateHoopEffects();
		
		if( pauseMenu != null )
		{
			pauseMenu.gameObject.SetActive( false );
		}
		
		if( Blockers != null )
		{
			Blockers.SetActive( false );
		}
		
		if( powerBar != null )
		{
			BasketBall_Script[] ballScripts = balls[0].GetComponentsInChildren<BasketBall_Script>(true);
			if( ballScripts != null )
			{
				// The first pooled ball supplies the stroke length; the bar then stays hidden
				// until startNewGame decides whether to show it.
				powerBar.setSize( ballScripts[0].StrokeLength );
			}
			powerBar.gameObject.SetActive( false );
		}

		// Cached once, so every miss in updateScore reuses the translated text.
		m_missText = Language.Get("fe_miss");
	}
	
	public BasketBall_Script Ball
	{
		get
		{
			return activeBallScript;
		}
	}
	
	public MultiplierScript Multiplier
	{
		get
		{
			return m_multiplier;
		}
	}
	
	public PowerUpSelectScript PowerUpSelector
	{
		get
		{
			return m_powerUpSelector;
		}
	}

	public int NumSlamdunks 
	{ 
		get;
		set;
	}

	/// <summary>
	/// WatchNew increments this after each hoop, and Replay.Enter sets it back to 0.
	/// </summary>
	public int NumHoopsSinceLastReplay 
	{ 
		get;
		set;
	}
	
	/// <summary>
	/// Misses since the shot position last changed. At 3, MoveToNextShot forces a new position and
	/// zeroes it; a hoop also zeroes it.
	/// </summary>
	public int CurrentShotMisses 
	{ 
		get;
		set;
	}

	public HudEventsScript m_hud
	{
		get 
		{ 
			// Read through the HUD singleton on every access rather than cached.
			return HudEventsScript.Instance; 
		}
	}

	public CountDown countDown
	{
		get
		{
			return HudEventsScript.Instance.CountDown;
		}
	}
	/// <summary>
	/// Resets every per-game value. Both TapToStart.Enter and CountIn.Enter call it, so a game is
	/// reset twice before play starts. Arcade starts the clock at GameTime and counts down; every
	/// other type starts at 0.
	/// </summary>
	public void startNewGame()
	{
		if( Settings.GameType == Settings.GameTypes.Arcade )
		{
			m_fGameTimer = GameTime;
		}
		else
		{
			m_fGameTimer = 0.0f;
		}
		Settings.Statistics.Reset();
		NumSlamdunks = 0;
		m_nScoresReceived = 0;
		m_CurrentRun = null;
		m_ScoringRuns.Clear();
		CurrentShotMisses = 0;
		// With no ball manager, or with infinite balls, lives are fixed at 10; otherwise the
		// configured number is used.
		if( BallManager.Instance == null || BallManager.Instance.InfiniteBalls )
		{
			Lives.Reset(10);
		}
		else
		{
			Lives.Reset(Settings.NumLives.Value);
		}
		SweetSpot = c_defaultSweetSpotSize;
		DesiredSweetSpot = SweetSpot;
		resetScore();
		
		// setup variables controlled by Settings initially, but might be modified during the course of the game
		m_ShotDirectionIndex = 2;
		// Together with index 2 set above, the angle works out as 2 × 40 − 80 = 0 degrees, so the
		// first throw is straight ahead.
		m_DirectionShotsRemaining = shotsPerDirection;
		m_bEndOfGameSoundPlayed = false;
		
		if ( powerBar != null )
		{
			// The power bar starts empty with its target at the midpoint.
			powerBar.setPower( 0.0f );
			powerBar.setTarget( 0.5f );
		}
		
		// reset powerups state
		m_activePowerUp = PowerUpType.None;
		m_numPowerUpShotsScored = 0;
		m_numPowerUpShotsRemaining = 0;
		// The power-up countdown begins at the selector's frequency; updateScore lowers it by one
		// per hoop while no power-up is active.
		m_numShotsUntilNextPowerUp = PowerUpSelector.Frequency;
		
		// disable all balls
		if( balls != null )
		{
			foreach( GameObject ball in balls )
			{
				ball.SetActive( false );
			}
		}
		
		// do not move this below any other code - always reset effects regardless of whether they were active or not since we don't have a reference to the currently active power up
		deactivateBallEffects();
		deactivateHoopEffects(); // deactivate all hoop effects immediately
		
		// reset the power up selector - create a new random schedule of power ups
		m_powerUpSelector.Reset();

		// reset the score multipers
		Multiplier.Reset(Settings.PlayerLevel);
		
		//reset the hud
		m_fDistance = 0.5f;
		// Middle distance index 1 gives the first ball a difficulty of 1.5 and an unscaled shot
		// position.
		m_fDistanceMultiplier = 1;
		m_DistanceIndex = 1;
		m_DistanceScored = false;
		if( m_hud != null )
		{
			m_hud.Reset();
		}

		if( powerBar != null )
		{
			// The bar is hidden for BinChallenge and for the Pro and NBAStar skill levels, and
			// shown otherwise.
			if( Settings.GameType == Settings.GameTypes.BinChallenge || Settings.SkillLevel == Settings.SkillLevels.Pro || Settings.SkillLevel == Settings.SkillLevels.NBAStar )
			{
				powerBar.gameObject.SetActive( false );
			}
			else
			{
				powerBar.gameObject.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Read-only to other classes; code inside this class writes m_activePowerUp directly.
	/// </summary>
	public PowerUpType ActivePowerUp
	{
		get
		{
			return m_activePowerUp;
		}
		private set
		{
			m_activePowerUp = value;
		}
	}
	
	/// <summary>
	/// Freezes the session: it stops progress and the multiplier, closes any open streak into
	/// m_ScoringRuns so the last streak is kept, then finalises the score and statistics. Called
	/// from EndOfGame.Enter.
	/// </summary>
	public void endOfGame()
	{
		m_bInProgress = false;
		Multiplier.Paused = true;
		if( m_CurrentRun != null )
		{
			m_ScoringRuns.Add( m_CurrentRun );
		}
		m_CurrentRun = null;
		updateFinalScore();
		
		// save journey items straight away
		JourneyManager.Instance.Save();
		
		// Copy this game stats into the totals
		Settings.TotalShots += Settings.Statistics.ShotsTaken;
		// Lifetime shot and hoop totals grow by this game's counts.
		Settings.TotalHoops += Settings.Statistics.HoopsScored;

		if (GameSocial.Instance != null)
		{
			updateAchievements();
		}
	
		// level up
		if( Settings.GameType == Settings.GameTypes.Arcade || Settings.GameType == Settings.GameTypes.Survival )
		{
			// Only Arcade and Survival store the multiplier's level plus progress as the player
			// level; Multiplier.Reset reads that value in the next startNewGame.
			Settings.PlayerLevel = Multiplier.Level + Multiplier.Progress;
		}
		
		// turn off blockers
		if( Blockers != null )
		{
			Blockers.SetActive( false );
		}
		
		if ( powerBar != null )
		{
			powerBar.gameObject.SetActive( false );
		}
	}

	public UnityEngine.Camera[] Cameras 
	{ 
		get; 
		private set; 
	}

	/// <summary>
	/// Reports progress as a percentage of a target. Traditional counts hoops out of 25, so 10
	/// hoops gives 40. Arcade uses score out of 250000, so 125000 gives 50. Survival uses score out
	/// of 1000000. A value past the target gives more than 100.
	/// </summary>
	private void updateAchievements()
	{
		if( Settings.GameType == Settings.GameTypes.Traditional )
		{
			GameSocial.Instance.ReportAchievement("ach_perfect_25", (Settings.Statistics.HoopsScored * 100.0f) / 25.0f );		
		}
		if( Settings.GameType == Settings.GameTypes.Arcade )
		{
			GameSocial.Instance.ReportAchievement("ach_hiscore_arcade", (Settings.Statistics.ArcadeScore * 100.0f) / 250000.0f );	
		}
		if( Settings.GameType == Settings.GameTypes.Survival )
		{
			GameSocial.Instance.ReportAchievement("ach_hiscore_survival", (Settings.Statistics.ArcadeScore * 100.0f) / 1000000.0f );
		}
	}

	/// <summary>
	/// Fills the pool with MaxBalls × 2 inactive balls, 10 with the default of 5, named BasketBall0
	/// upward. Each ball's script is linked to this game, the court's score location, the camera
	/// and the power bar, and gets the selected ball definition or its own default.
	/// </summary>
	private void createBalls()
	{
		int ballsCreated = MaxBalls * 2;
		balls = new GameObject[ballsCreated];
		
		// create the balls
		for (int i = 0; i < ballsCreated; ++i)
		{
			GameObject ball = (GameObject)UnityEngine.Object.Instantiate(BallPrefab);
			
			ball.SetActive(false);
			balls[i] = ball;

			ball.name = "BasketBall" + i.ToString();

			BasketBall_Script[] basketBallScripts = ball.GetComponentsInChildren<BasketBall_Script>(true);
		
			if( basketBallScripts != null && basketBallScripts.Length > 0 )
			{
				// store references
				basketBallScripts[0].MainGameScript = this;
				basketBallScripts[0].scoreLocation = currentCourt.scoreLocation;
				basketBallScripts[0].mainCamera = MainCamera;
				basketBallScripts[0].powerBar = powerBar;
				basketBallScripts[0].Definition = Settings.currentBall != null ?
					Settings.currentBall :
					basketBallScripts[0].m_defaultDefinition;
				basketBallScripts[0].setDefaultBall();
			}
			
			ball.SetActive( false );
		}
	}
	
	/// <summary>
	/// Returns the shot position in ShotRotator space. When newPosition is set, it redraws a
	/// distance index from 0 to 2 until it differs from the current one, so a new position always
	/// changes distance. Index 0 gives x = −7.1 × 0.75 = −5.325, index 1 gives −7.1 and index 2
	/// gives −8.875, with y = 1.65 and z = 0.
	/// </summary>
	private Vector3 CalculateShotLocalPosition(bool newPosition)
	{
		Vector3 scale;
		Vector3 position;

		if( newPosition )
		{
			int next = m_DistanceIndex;
			while (next == m_DistanceIndex)
			{
				next = UnityEngine.Random.Range(0, 3);
			}
			m_DistanceIndex = next;			
		}
		
		scale = m_distanceScales[m_DistanceIndex];
		position.x = -7.1f * scale.x;
		position.y = 1.65f * scale.y;
		position.z = 0;
		
		return position;
	}
	
	/// <summary>
	/// Returns a yaw about the up axis. A new rotation redraws the direction index from 0 to 4
	/// until it differs from the previous one, except at Beginner, where it stays at 2. The angle
	/// is index × 40 − 80, so indices 0 to 4 give −80, −40, 0, 40 and 80 degrees.
	/// </summary>
	private Quaternion CalculateShotRotation(bool newRotation)
	{
		if( newRotation )
		{
			if (Settings.SkillLevel != Settings.SkillLevels.Beginner)
			{		
				int next = m_ShotDirectionIndex;
				while (next == m_ShotDirectionIndex)
				{
					// Random selection
					m_ShotDirectionIndex = UnityEngine.Random.Range(0, 5);
				}
			}
			else
			{
				// Only in the middle
				m_ShotDirectionIndex = 2;
			}
		}
		
		float newAngle = m_ShotDirectionIndex * (m_fShotDirectionStep) - 80.0f;
		return Quaternion.AngleAxis(newAngle, Vector3.up);
	}

	/// <summary>
	/// Arcade counts down; Survival and every other type count up. Arcade beeps when the
	/// whole-second part drops while it was at most countDownTime and above zero. With 5, going
	/// from 5.02 to 4.99 beeps (5 to 4), and 1.01 to 0.98 beeps (1 to 0). Nothing beeps once the
	/// truncated value is 0, because casting −0.3 to int also gives 0.
	/// </summary>
	private void UpdateGameTimer()
	{
		if (Settings.GameType == Settings.GameTypes.Arcade ||
		    Settings.GameType == Settings.GameTypes.Survival)
		{
			int prevTimer = (int)m_fGameTimer;
			
			if (Settings.GameType == Settings.GameTypes.Arcade)
			{
				m_fGameTimer -= Time.deltaTime;

				int nextTimer = (int)m_fGameTimer;
				
				if (prevTimer <= countDownTime && prevTimer > 0 && prevTimer != nextTimer)
				{
					if (countDownSound != null)
					{
						AudioSource.PlayClipAtPoint(countDownSound, transform.position);
					}
				}

			}
			else if (Settings.GameType == Settings.GameTypes.Survival)
			{
				m_fGameTimer += Time.deltaTime;
			}

			// Power-up ball failure is checked only in the two modes that hand out power-up balls.
			checkIfPowerUpBallFailed();
		}
		else
		{
			m_fGameTimer += Time.deltaTime;
		}
	}
	
	public override void UpdateLogic(float fTime) 
	{ 
		// Always call the base logic first
		base.UpdateLogic(fTime);
		
		// The multiplier is paused whenever InProgress is false, which includes the tutorial, the
		// replay and the end of the game.
		Multiplier.Paused = InProgress ? false : true;

		if( m_bInProgress )
		{			
			// Calculate the time remaining
			UpdateGameTimer();	
			
			// Update the net effect
			if( Blockers != null && Blockers.activeSelf )
			{
				// Blockers turn towards the shot direction at no more than 60 degrees per second.
				Blockers.transform.rotation = Quaternion.RotateTowards( Blockers.transform.rotation, ShotRotator.transform.rotation, 60.0f * Time.deltaTime );
			}
		}

		// update the sweet spo towards the desired sweet spot
		float delta = DesiredSweetSpot - SweetSpot;

		// SweetSpot moves towards DesiredSweetSpot by at most 50 units per second. At 60 frames
		// per second each step is about 0.83, so closing a gap from 5 to 20 takes 15 / 50 = 0.3
		// seconds.
		const float SweetSpotPerSecond = 50.0f;
		float maxAdjustment = SweetSpotPerSecond * Time.deltaTime;

		SweetSpot += Mathf.Clamp(delta, -maxAdjustment, maxAdjustment);

		// Pause button
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if (Input.GetKeyDown( KeyCode.Escape ) && pauseMenu != null)
			{
				Pause();
			}
			else if( pauseMenu != null && pauseMenu.gameObject.activeSelf )
			{
				pauseMenu.gameObject.SetActive( false );
			}
		}
	}
	/// <summary>
	/// Sets the global pause flag and, when Globals.enablePauseMenu is set, shows pauseMenu.
	/// </summary>
	public void Pause()
	{
		Globals.GamePaused = true;
		if( Globals.enablePauseMenu )
		{
			pauseMenu.gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// While paused, Escape clears the global pause flag and hides the pause menu.
	/// </summary>
	public override void UpdatePaused(float fTime)
	{ 
		// Always call the base logic first
		base.UpdatePaused(fTime);

		// Pause button
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			Globals.GamePaused = false;
			if( pauseMenu != null )
			{
				pauseMenu.gameObject.SetActive( false );
			}
		}
	}

	/* END OF METHODS *\
	 * START OF STATES *
	\* **************** */
	public static State<Game_Script> TapToStart = new state_TapToStart();
	/// <summary>
	/// Waiting screen: it resets the game on entry, shows the tap prompt and moves to CountIn when
	/// the left button or a tap is released.
	/// </summary>
	public class state_TapToStart : State<Game_Script>
	{
		public override void Enter()
		{
			Owner.startNewGame();
			
			if( Owner.countDown != null )
			{
				Owner.countDown.setText( TextTranslateScript.Translate( "fe_tap_to_start" ) );
			}
		}
		
		public override void Execute() 
		{
			// Start wait for user input and transition to start game state
			if (Input.GetMouseButtonUp(0))
			{
				Owner.ChangeState( Game_Script.CountIn );
			}
		}
		
		public override void Exit()
		{
			if( Owner.countDown != null )
			{
				Owner.countDown.setText( string.Empty );
			}
		}
	}	
	
	public static State<Game_Script> CountIn = new state_CountIn();
	/// <summary>
	/// Three-second count-in. When a countDown widget exists, its own time decides the switch to
	/// StartGame; otherwise m_fTimer counts the 3 seconds here.
	/// </summary>
	public class state_CountIn : State<Game_Script>
	{
		public override void Enter()
		{
			Owner.startNewGame();
			Owner.m_fTimer = 3.0f;

			if( Owner.countDown != null )
			{
				Owner.countDown.setTime( 3.0f );
			}
		}
	
		public override void Execute()
		{
			Owner.m_fTimer -= Time.deltaTime;

			if( Owner.countDown != null )
			{
				if( Owner.countDown.getTime() <= 0.0f )
				{
					Owner.ChangeState( Game_Script.StartGame );
				}
			}
			else if( Owner.m_fTimer <= 0.0f )
			{
				Owner.ChangeState( Game_Script.StartGame );
			}
		}
		
		public override void Exit()
		{
			if( Owner.countDown != null )
			{
				Owner.countDown.setText( string.Empty );
			}
		}
	}	
	
	public static State<Game_Script> StartGame = new state_StartGame();
	/// <summary>
	/// Passes straight through: it marks the game in progress, plays the start sound, clears
	/// leftover journey items and moves to NextThrow from Enter.
	/// </summary>
	public class state_StartGame : State<Game_Script>
	{
		public override void Enter()
		{
			Owner.InProgress = true;
			Owner.PlayStartGameSound();
			
			Owner.DesiredJourneyGroup = -1;
			
			//Clear up any Journey items in case there are any left over - items are saved instantly, no reason to update on game over
			JourneyManager.Instance.ClearItems();
			
			// Advance to first shot
			Owner.ChangeState( Game_Script.NextThrow );
		}
		
		public override void Execute()
		{
		}
		
		public override void Exit()
		{
		}
	}
	
	public static State<Game_Script> NextThrow = new state_NextThrow();
	/// <summary>
	/// Points ShotRotator at the current direction index and records that angle in
	/// m_fLastShotDirection. It then spawns the next ball through createBall and hands on to
	/// TutorialStep from Enter.
	/// </summary>
	public class state_NextThrow : State<Game_Script>
	{
		public override void Enter()
		{
			// Calculate the angle to the camera and set it
			if( Owner.ShotRotator != null )
			{
				Owner.m_fLastShotDirection = Owner.m_ShotDirectionIndex * (Owner.m_fShotDirectionStep) - 80.0f;
				Owner.ShotRotator.transform.rotation = Quaternion.AngleAxis( Owner.m_fLastShotDirection, Vector3.up );
			}

			// Create a new ball and make it child of the ShotRotater object
			Owner.createBall();
			
			// Change to new state
			ChangeState( Game_Script.TutorialStep );
		}
	}

	// Special state to put the game on hold while tutorial stuff is done
	public static State<Game_Script> TutorialStep = new state_TutorialStep();
	/// <summary>
	/// Holds play while a journey modal is open, with InProgress false so UpdateLogic pauses the
	/// multiplier. Each tap closes the modal and refreshes items for DesiredJourneyGroup. Once no
	/// modal remains, it moves to TakeThrow, and Exit sets InProgress back to true.
	/// </summary>
	public class state_TutorialStep : State<Game_Script>
	{
		public override void Enter()
		{
			JourneyManager.Instance.UpdateItems();

			Owner.InProgress = false;
			
			//desiredJourneyGroup==0 means is the default group, others a pseudo-chapter
			if(JourneyManager.Instance.ActiveModal != null)
			{
				Owner.DesiredJourneyGroup = JourneyManager.Instance.ActiveModal.Group;
			}
			else
			{
				Owner.DesiredJourneyGroup = -1;
			}
		}
	
		public override void Execute() 
		{
			// check if anything tutorial related is going on and wait for them to finish before continuing (otherwise move onto take throw)
			if( JourneyManager.Instance.ActiveModal != null )
			{
				// Run the tutorials...
				if( Input.GetMouseButtonUp( 0 ) )
				{
					//close the pop-up
					JourneyManager.Instance.CloseModal();
					
					//update any buttons that need to be activated and deactivated (both directions)
					JourneyManager.Instance.UpdateItems(false, Owner.DesiredJourneyGroup);
				}
			}
			else
			{
				ChangeState( Game_Script.TakeThrow );
			}
		}
		
		public override void Exit()
		{
			Owner.InProgress = true;
		}
	}
	
	public static State<Game_Script> TakeThrow = new state_TakeThrow();
	/// <summary>
	/// Puts the active ball into AwaitThrow and copies SweetSpot to it on every update. When
	/// BallThrown arrives, that ball is kept in m_thrownBall and play moves to WatchNew.
	/// </summary>
	public class state_TakeThrow : State<Game_Script>
	{
		public override void Enter()
		{
			Owner.activeBallScript.ChangeState( BasketBall_Script.AwaitThrow );
		}
		
		public override void Execute()
		{	
			Owner.Ball.SweetSpotSize = Owner.SweetSpot;

			if( Owner.m_fGameTimer < 0 && Settings.GameType == Settings.GameTypes.Arcade )
			{
				Owner.PlayEndOfGameSound();

				if( Owner.countDown != null )
				{
					Owner.countDown.setText( TextTranslateScript.Translate( "fe_times_up" ) );
				}
				
				// The game ends once every thrown ball has reported, or once the clock passes −2,
				// so a missing report delays the end by at most two seconds.
				if( Owner.m_nScoresReceived == Settings.Statistics.ShotsTaken || Owner.m_fGameTimer < -2.0f )
				{
					Owner.ChangeState( Game_Script.EndOfGame );
				}
				
			}
		}
		
		public override void Exit()
		{
		}
		
		public override bool OnMessage( Message msg )
		{
			if (msg.m_Hash == Messages.BallThrown)
			{
				Owner.m_thrownBall = Owner.activeBallScript;
				Owner.ChangeState(Game_Script.WatchNew);
				return true;
			}
			
			return false;
		}
	}
	
	public static State<Game_Script> WatchNew = new state_WatchNew();
	public class state_WatchNew : State<Game_Script>
	{
		/// <summary>
		/// Records the shot and starts the TimeBetweenShots delay, which gates the end of
		/// Traditional and Marathon games.
		/// </summary>
		public override void Enter()
		{
			Owner.addShot();
			Owner.m_fShotDelay = Owner.TimeBetweenShots;
		}
		
		public override void Execute()
		{
			// End conditions are checked in order: out of owned balls, Arcade time-out,
			// Traditional or Marathon shot quota reached after the delay, any other negative
			// timer. Otherwise the ball is followed.
			Owner.m_fShotDelay -= Time.deltaTime;
			
			if( BallManager.Instance != null && Settings.Statistics.LostBalls >= BallManager.Instance.OwnedBalls.Value && !BallManager.Instance.InfiniteBalls )
			{
				Owner.PlayEndOfGameSound();

				if( Owner.countDown != null )
				{
					Owner.countDown.setText( TextTranslateScript.Translate( "fe_no_more_balls" ) );
				}

				// we wait until all scores have been received until we count it as the end of the game
				if( Owner.m_nScoresReceived == Settings.Statistics.ShotsTaken || Owner.m_fGameTimer < -2.0f )
				{
					Owner.ChangeState( Game_Script.EndOfGame );
				}				
				
			}
			// end of game if out of time
			else if( Owner.m_fGameTimer < 0 && Settings.GameType == Settings.GameTypes.Arcade )
			{
				Owner.PlayEndOfGameSound();

				if( Owner.countDown != null )
				{
					Owner.countDown.setText( TextTranslateScript.Translate( "fe_times_up" ) );
				}
				
				if( Owner.m_nScoresReceived == Settings.Statistics.ShotsTaken || Owner.m_fGameTimer < -2.0f )
				{
					Owner.ChangeState( Game_Script.EndOfGame );
				}
				
			}
			else if( (Settings.GameType == Settings.GameTypes.Traditional && Settings.Statistics.ShotsTaken == Settings.shotsTraditional) ||
			         (Settings.GameType == Settings.GameTypes.Marathon && Settings.Statistics.ShotsTaken == Settings.shotsMarathon) )
			{
				if( Owner.m_fShotDelay < 0 )
				{
					Owner.PlayEndOfGameSound();

					if( Owner.countDown != null )
					{
						Owner.countDown.setText( TextTranslateScript.Translate( "fe_finished" ) );
					}
					Owner.ChangeState( Game_Script.EndOfGame );
				}
			}
			else if( Owner.m_fGameTimer < 0 )
			{
				Owner.ChangeState( Game_Script.EndOfGame );
			}
			else
			{
				// While the ball is above the hoop and more than 0.12 units from it (0.0144 is
				// compared with the squared distance), the replay start keeps being moved to the
				// current record time.
				if( Owner.activeBallScript.transform.position.y > Owner.currentCourt.scoreLocation.transform.position.y )
				{
					float distance = (Owner.activeBallScript.transform.position - Owner.currentCourt.scoreLocation.transform.position).sqrMagnitude;
					if (distance > 0.0144f)
					{						
						Owner.activeBallScript.History.ReplayStartTime = Owner.activeBallScript.History.RecordTime;
					}
				}
				
				// The result is judged only when the ball is falling, more than 1.25 units below
				// the hoop, and every shot taken has reported. A hoop from distance index 2 goes
				// to Replay, a Survival miss with no lives left ends the game, and anything else
				// goes to MoveToNextShot.
				if( Owner.activeBallScript.rigidbody.velocity.y < 0 )
				{
					if( Owner.activeBallScript.transform.position.y < Owner.currentCourt.scoreLocation.transform.position.y - 1.25f )
					{
						if( Owner.m_nScoresReceived == Settings.Statistics.ShotsTaken )
						{	
							if( Owner.activeBallScript.isScored() )
							{
								Owner.NumHoopsSinceLastReplay++;
								if( Owner.m_DistanceIndex == 2 )
								{
									Owner.ChangeState( Game_Script.Replay );
								}
								else
								{						
									Owner.ChangeState( Game_Script.MoveToNextShot );
								}
							}
							else if( Settings.GameType == Settings.GameTypes.Survival && Owner.Lives.NumLives <= 0 )
							{
								Owner.ChangeState( Game_Script.EndOfGame );
							}
							else
							{
								Owner.ChangeState( Game_Script.MoveToNextShot );
							}
						}
					}
				}
			}
		}
		
		public override void Exit()
		{
		}
		
		public override bool OnMessage( Message msg )
		{
			return false;
		}
	}	
	
	public static State<Game_Script> Replay = new state_Replay();
	/// <summary>
	/// Plays the replay with the HUD hidden and progress off, and restarts NumHoopsSinceLastReplay
	/// at 0. Exit sets the ball back to Active and restores the HUD and progress before
	/// MoveToNextShot.
	/// </summary>
	public class state_Replay : State<Game_Script>
	{
		public override void Enter()
		{
			Owner.activeBallScript.ChangeState( BasketBall_Script.Replay );
			Owner.m_replay.Play();
			HudEventsScript.Instance.Hide();
			Owner.InProgress = false;
			Owner.NumHoopsSinceLastReplay = 0;
		}
	
		public override void Execute()
		{
			if( Owner.m_replay.Finished )
			{
				Owner.ChangeState( Game_Script.MoveToNextShot );
			}
		}
		
		public override void Exit()
		{
			Owner.activeBallScript.ChangeState( BasketBall_Script.Active );
			HudEventsScript.Instance.Show();
			Owner.InProgress = true;

		}
	}
	
	public static State<Game_Script> MoveToNextShot = new state_MoveToNextShot();
	/// <summary>
	/// Tweens the camera and ShotRotator to the next shot over m_timer seconds, then goes to
	/// NextThrow. The temp object is created once and reused as the tween target on later entries.
	/// </summary>
	public class state_MoveToNextShot : State<Game_Script>
	{
		GameObject m_temp;
		float m_timer = 0;
		
		public override void Enter()
		{
			iTween.EaseType easeType = iTween.EaseType.easeInOutQuad;
			
			if( m_temp == null )
			{
				m_temp = new GameObject("temp");
			}

			bool newPos = false;
			
			// Position and direction change only after a hoop or after the third miss at the same
			// spot. Otherwise both are recomputed from the unchanged indices, and the camera
			// returns to the same place.
			if( Owner.activeBallScript.isScored() || Owner.CurrentShotMisses >= 3 )
			{
				newPos = true;
				Owner.CurrentShotMisses = 0;
			}
			
			m_temp.transform.localPosition = Owner.CalculateShotLocalPosition(newPos);
			m_temp.transform.rotation = Owner.CalculateShotRotation(newPos);

			// The duration is the longer of distance / 5 and angle / 90: a 5-unit move with an
			// 80-degree turn gives max(1.0, 0.89) = 1.0 second.
			float transitionTime = (m_temp.transform.localPosition - Owner.MainCamera.transform.localPosition).magnitude / 5;
			float rotationTime = Quaternion.Angle(Owner.ShotRotator.transform.rotation, m_temp.transform.rotation) / 90;
			
			m_timer = Mathf.Max(transitionTime, rotationTime);
			
			iTween.MoveTo( Owner.MainCamera.gameObject, iTween.Hash( "position", m_temp.transform, "time", m_timer, "easeType", easeType, "islocal", true ) );
			iTween.RotateTo( Owner.ShotRotator.gameObject, iTween.Hash( "rotation", m_temp.transform, "time", m_timer, "easeType", easeType, "islocal", false ) );
		}
	
		public override void Execute()
		{
			m_timer -= Time.deltaTime;
			
			if (m_timer < 0)
			{
				Owner.ChangeState( Game_Script.NextThrow );
			}
		}
		
		public override void Exit()
		{
		}
	}
	
	public static State<Game_Script> RotateCamera = new state_RotateCamera();
	/// <summary>
	/// Picks a new direction, fixed at 2 for Beginner and otherwise any index from 0 to 4 other
	/// than the current one, and resets the per-direction shot count.
	/// </summary>
	public class state_RotateCamera : State<Game_Script>
	{
		public override void Enter()
		{
			// Calculate the current rotation of the shot rotation
			Owner.m_fLastShotDirection = Owner.m_ShotDirectionIndex * (Owner.m_fShotDirectionStep) - 80.0f;
		
			// Generate the next random location
			if (Settings.SkillLevel != Settings.SkillLevels.Beginner)
			{		
				int next = Owner.m_ShotDirectionIndex;
				while (next == Owner.m_ShotDirectionIndex)
				{
					// Random selection
					Owner.m_ShotDirectionIndex = UnityEngine.Random.Range(0, 5);
				}
			}
			else
			{
				// Only in the middle
				Owner.m_ShotDirectionIndex = 2;
			}
			
			// Count down of number of shots to keep at new rotation
			Owner.m_DirectionShotsRemaining = Owner.shotsPerDirection;
		}
			
		/// <summary>
		/// Turns ShotRotator at RotationSpeed degrees per second, then goes to TakeThrow. From 0 to
		/// 40 degrees at 180 per second and 60 frames per second, each step is 3 degrees, so it
		/// reaches the target in 14 frames and switches once the clamped difference comes out 0. A
		/// negative clock ends the game instead.
		/// </summary>
		public override void Execute()
		{
			if (Owner.m_fGameTimer < 0)
			{
				if (Owner.m_nScoresReceived == Settings.Statistics.ShotsTaken || Owner.m_fGameTimer < -2.0f )
				{
					Owner.ChangeState( Game_Script.EndOfGame );
				}
			}
			else
			{
				// Rotate the shooter around...
				float angle = Owner.m_ShotDirectionIndex * (Owner.m_fShotDirectionStep) - 80.0f;
				float maxD = Owner.RotationSpeed * Time.deltaTime;
				
				// Calculate diff...
				float diff = angle - Owner.m_fLastShotDirection;
				diff = Mathf.Clamp( diff, -maxD, maxD );
				Owner.m_fLastShotDirection += diff;
				Owner.ShotRotator.transform.rotation = Quaternion.AngleAxis( Owner.m_fLastShotDirection, Vector3.up );
				
				// Done rotating?
				if( diff == 0 )
				{
					Owner.ChangeState( Game_Script.TakeThrow );
				}
			}
		}
		
		public override void Exit()
		{
		}
	}
	
	public static State<Game_Script> Reset = new state_Reset();
	/// <summary>
	/// On a tap, sends Reset to the active ball and returns to TakeThrow; taps are ignored while
	/// there is no active ball.
	/// </summary>
	public class state_Reset : State<Game_Script>
	{
		public override void Enter()
		{
		}
	
		public override void Execute()
		{
			if ( Input.GetMouseButtonUp( 0 ))
			{
				if( null != Owner.activeBallScript )
				{
					Owner.activeBallScript.SendMessage( Messages.Reset );
					Owner.ChangeState( Game_Script.TakeThrow );
				}
			}
		}
		
		public override void Exit()
		{
		}
	}
	
	public static State<Game_Script> ShowScores = new state_ShowScores();
	/// <summary>
	/// Loads the scene named Scores Scene on entry. A PlayAgain message restarts at TapToStart;
	/// other messages go to the base handler.
	/// </summary>
	public class state_ShowScores : State<Game_Script>
	{
		public override void Enter()
		{
			Application.LoadLevel("Scores Scene");
		}
	
		public override void Execute()
		{
		}
		
		public override void Exit()
		{
		}
		
		public override bool OnMessage( Message msg )
		{
			if (msg.m_Hash == Messages.PlayAgain)
			{
				Owner.ChangeState(Game_Script.TapToStart);
				return true;
			}
			
			return base.OnMessage(msg);
		}
	}

	public static State<Game_Script> EndOfGame = new state_EndOfGame();
	public class state_EndOfGame : State<Game_Script>
	{
		// Wait for animation, then advance to scores
		public override void Enter()
		{
			// Wait for animation...
			Owner.m_fShotDelay = 4.0f;
			// The 4-second m_fShotDelay set above keeps the end message on screen before
			// ShowScores.
			Owner.endOfGame();

			if( Owner.countDown != null )
			{
				// The message follows the first cause that applies, and running out of balls takes
				// priority over game type; Marathon and other types leave the text unchanged.
				if( BallManager.Instance != null && Settings.Statistics.LostBalls >= BallManager.Instance.OwnedBalls.Value && !BallManager.Instance.InfiniteBalls )
				{
					Owner.countDown.setText( TextTranslateScript.Translate( "fe_no_more_balls" ) );
				}
				else if( Settings.GameType == Settings.GameTypes.Arcade )
				{
					Owner.countDown.setText( TextTranslateScript.Translate( "fe_times_up" ) );
				}
				else if( Settings.GameType == Settings.GameTypes.Traditional )
				{
					Owner.countDown.setText( TextTranslateScript.Translate( "fe_finished" ) );
				}
				else if( Settings.GameType == Settings.GameTypes.Survival )
				{
					Owner.countDown.setText( TextTranslateScript.Translate( "fe_gameover" ) );
				}
			}
		}
	
		public override void Execute() 
		{
			Owner.m_fShotDelay -= Time.deltaTime;
			
			// All done - swap to score state
			if( Owner.m_fShotDelay < 0)
			{
				Owner.ChangeState( Game_Script.ShowScores );
			}
		}
		
		public override void Exit()
		{
			if( Owner.countDown != null )
			{
				Owner.countDown.setText( string.Empty );
			}
		}
	}
	
	/// <summary>
	/// Handles each ball's result. A hoop is worth HoopScore, doubled for a slamdunk, doubled for a
	/// backboard hit and tripled for a clean shot. That is then multiplied by ball difficulty and
	/// the multiplier boost, and rounded up to a multiple of ten: (1231 + 9) / 10 × 10 = 1240,
	/// while 1230 stays 1230. A clean dunk gives 1000 × 2 × 3 = 6000, × difficulty 2.0 = 12000, ×
	/// boost 1.25 = 15000.
	/// </summary>
	public override void updateScore( bool bScore, BasketBall_Script ball)
	{
		if( bScore )
		{
			Settings.Statistics.HoopsScored++;
			Settings.Statistics.DistanceScored[m_DistanceIndex]++;
		}
		if(!bScore)
		{
			Settings.Statistics.Misses++;
			Settings.Statistics.LostBalls++;
		}
		
		Settings.Statistics.LastShotScored = bScore;
		
		// Each report counts here, hit or miss, so WatchNew and TakeThrow can compare it with
		// ShotsTaken.
		m_nScoresReceived++;

		if(bScore)
		{
			// A streak begins at the first hoop after a miss or after startNewGame.
			if(m_CurrentRun == null)
			{
				m_CurrentRun = new ScoringRun();
			}
		
			int scoreValue = HoopScore;
	
			// enable power ups
			if( null != Multiplier )
			{
				Multiplier.Boost();
			}
			
			m_DistanceScored = true;
			
			if (ball.isSlamdunk())
			{
				// Double points for a dunk
				scoreValue *= 2;
				Settings.Statistics.Slamdunks++;
			}

			if (ball.hitBackboard())
			{
				scoreValue *= 2;
				Settings.Statistics.Rebounds++;
			}

			if (!ball.hasCollided())
			{
				// Bonus for perfect
				scoreValue *= 3;
				Settings.Statistics.PerfectHoops++;
			}
			
			// Only one HUD message shows, in this priority: Perfect, then ThreePointer from
			// distance index 2, then Rebound.
			if(!ball.hasCollided())
			{
				HudEventsScript.Instance.Message.StartMessage( MessageScript.HudMessage.Perfect );
			}
			else if( m_DistanceIndex == 2 )
			{
				HudEventsScript.Instance.Message.StartMessage( MessageScript.HudMessage.ThreePointer );
			}
			else if(ball.hitBackboard())
			{
				HudEventsScript.Instance.Message.StartMessage( MessageScript.HudMessage.Rebound );
			}
			
			// Consider the current distance
			scoreValue = (int)(scoreValue * ball.m_fDificulty);

			// consider the multiplier applied to the score
			int finalScore = (int)(scoreValue * Multiplier.ScoreBoost);

			// round to the nearest 10
			finalScore = ((finalScore + 9) / 10) * 10;
			
			// update power ups
			if( m_activePowerUp != PowerUpType.None )
			{
				// Hoops during an active power-up raise its boost count. Otherwise each hoop
				// brings the next forced power-up one shot closer, stopping at 0.
				m_numPowerUpShotsScored++;
			}
			else
			{
				// only count down if a power up is not active...
				if( m_numShotsUntilNextPowerUp > 0 )
				{
					m_numShotsUntilNextPowerUp--;
				}
			}
			
			if( Settings.GameType == Settings.GameTypes.Arcade ||
			    Settings.GameType == Settings.GameTypes.Survival )
			{
				if( m_activePowerUp == PowerUpType.Fire )
				{
					// The count already includes this hoop, so Fire gives ×5 on the first boosted
					// hoop and ×10 on the second; activation resets the count to 0.
					int boost = m_numPowerUpShotsScored * 5;
					
					HudEventsScript.Instance.ScoreNotification( finalScore + " x " + boost, true );
					
					finalScore *= boost;
				}
				else if ( m_activePowerUp == PowerUpType.Magic )
				{
					// Magic follows the same pattern at ×2, then ×4.
					int boost = m_numPowerUpShotsScored * 2;
					
					HudEventsScript.Instance.ScoreNotification( finalScore + " x " + boost, true );
					
					finalScore *= boost;
				}
				else
				{
					HudEventsScript.Instance.ScoreNotification( finalScore.ToString(), true);
				}
			}
			else
			{
				// Modes other than Arcade and Survival show a fixed label instead of the points.
				HudEventsScript.Instance.ScoreNotification( "SCORE", true);
			}
	
			// Score the running total
			m_TotalScore += finalScore;
	
			// Add to the run
			m_CurrentRun.addScore(finalScore);

			// Report to GameSocial
			if (GameSocial.Instance != null)
			{
				// The streak achievements fire when the run reaches exactly 5 and exactly 10
				// hoops.
				if( m_CurrentRun.m_nShots == 5 )
				{
					GameSocial.Instance.ReportAchievement("ach_five_streak", 100);
				}
				if( m_CurrentRun.m_nShots == 10 )
				{
					GameSocial.Instance.ReportAchievement("ach_ten_streak", 100);
				}
				if( m_DistanceIndex == 2 )
				{
					GameSocial.Instance.ReportAchievement("ach_three_pinter", 100);
				}
			}
			// Explode some effects
			GameObject effect = ParticlesScript.Instance.Play(ParticlesScript.ParticleType.Poof);
			if (effect != null)
			{
				effect.transform.position = currentCourt.scoreLocation.transform.position;
			}

			if (ball != null && ball.PowerUp != PowerUpType.None)
			{
				// The power-up is enabled only after this hoop's points are added, so the hoop
				// that earns Fire or Magic is not boosted itself.
				EnablePowerUp(ball.PowerUp);
			}
			
			// Trim the sweet spot			
			DesiredSweetSpot -= 1; // shrink
			// Each hoop shrinks the target sweet spot by 1 and each miss widens it by 1; the final
			// clamp keeps it between 5 and 20.
			CurrentShotMisses= 0 ; 
		}
		else
		{
			// A miss ends and stores the current streak, resets the power-up countdown to the full
			// frequency and counts towards the three misses that force a new position.
			if( powerUpFail != null && ball.PowerUp != PowerUpType.None )
			{
				AudioSource.PlayClipAtPoint( powerUpFail, transform.position );
			}

			if( m_CurrentRun != null )
			{
				m_ScoringRuns.Add( m_CurrentRun );
			}
			m_CurrentRun = null;

			HudEventsScript.Instance.ScoreNotification( m_missText, false);
			DesiredSweetSpot += 1; //widen
			
			// Survival costs a life per miss only when no amnesty remains.
			if(Settings.GameType == Settings.GameTypes.Survival && Lives.Amnesty <= 0)
			{
				Lives.Dec(1);
			}

			m_numShotsUntilNextPowerUp = m_powerUpSelector.Frequency;
			CurrentShotMisses ++;
		}

		//manual clamp
		if( Lives.Amnesty > 0)
		{
			// Amnesty drops by one per reported shot, hit or miss. AwardAmnesty sets 5 during a
			// hoop and this line runs in the same call, leaving 4, so the next four misses cost no
			// life.
			Lives.Amnesty--;
		}

		// deactivate power up if it was displaying a message over the hoop
		if( activeBallScript.PowerUp == PowerUpType.None && m_activePowerUp != PowerUpType.None )
		{
			// Power-up duration counts shots. Activation sets 5, each later report whose active
			// ball carries no power-up lowers it, and the hoop effects switch off at 0.
			m_numPowerUpShotsRemaining--;
			if( m_numPowerUpShotsRemaining <= 0 )
			{
				deactivateHoopEffects();
			}
		}
		
		DesiredSweetSpot = Mathf.Clamp(DesiredSweetSpot, 5, c_defaultSweetSpotSize);
	}

	/// <summary>
	/// Plays the success sound and applies the effect with a fixed n of 1. Fire and Magic light
	/// hoop effects, Simplify restores the sweet spot target, TimeExtend adds clock time, and the
	/// rest award a life, a slamdunk or amnesty. Other types only play the sound.
	/// </summary>
	private void EnablePowerUp( PowerUpType type )
	{
		int multiplier = 1;

		// play the power up sound
		if( powerUpSuccess != null )
		{
			AudioSource.PlayClipAtPoint( powerUpSuccess, transform.position );
		}

		if( type == PowerUpType.Fire )
		{
			activateHoopFire( multiplier );
		}
		else if( type == PowerUpType.Magic )
		{
			activateHoopMagic( multiplier );
		}
		
		else if( type == PowerUpType.Simplify )
		{
			activateHoopSimplify( multiplier );
		}
		else if( type == PowerUpType.TimeExtend )
		{
			activateHoopTime( multiplier );
		}
		else if( type == PowerUpType.ExtraLife )
		{
			AwardLife();
		}
		else if( type == PowerUpType.Slamdunk )
		{
			AwardSlamdunk();
		}
		else if( type == PowerUpType.Amnesty )
		{
			AwardAmnesty();
		}
	}
	
	private void AwardLife()
	{
		if( Lives != null )
		{
			Lives.AwardLife();
			
			//player shouldn't be punished for this
			Settings.Statistics.LostBalls--;
		}
	}

	private void AwardSlamdunk()
	{
		m_availableSlamdunks++;
	}

	private void AwardAmnesty()
	{
		if( Lives != null )
		{
			Lives.Amnesty = 5;
		}
	}

	/// <summary>
	/// Fire and Magic both reset the scored count, give 5 shots of duration and write
	/// m_activePowerUp, so only one of them is active at a time.
	/// </summary>
	private void activateHoopFire( int n )
	{
		m_numPowerUpShotsScored = 0;
		m_numPowerUpShotsRemaining = 5;
		m_activePowerUp = PowerUpType.Fire;
		
		if( hoopFire != null )
		{
			hoopFire.transform.position = currentCourt.scoreLocation.transform.position;
			hoopFire.SetActive( true );
		}
	}

	private void activateHoopMagic( int n )
	{
		m_numPowerUpShotsScored = 0;
		m_numPowerUpShotsRemaining = 5;
		m_activePowerUp = PowerUpType.Magic;

		if( hoopMagic != null )
		{
			hoopMagic.transform.position = currentCourt.scoreLocation.transform.position;
			hoopMagic.SetActive( true );
		}
	}
	
	private void activateHoopSimplify( int n )
	{
		// Only the target resets; UpdateLogic eases SweetSpot back up at 50 units per second.
		DesiredSweetSpot = c_defaultSweetSpotSize;
	}
	
	private void activateHoopTime( int n )
	{		
		// In Survival this adds to the elapsed time rather than the time left.
		float extraTime = powerUpDuration * n * 2.0f;
		m_fGameTimer += extraTime;
	}

	/// <summary>
	/// Traditional and Marathon have fixed quotas; other types report the shots taken so far.
	/// </summary>
	public int getTargetShots()
	{
		if( Settings.GameType == Settings.GameTypes.Traditional )
		{
			return Settings.shotsTraditional;
		}
		else if( Settings.GameType == Settings.GameTypes.Marathon )
		{
			return Settings.shotsMarathon;
		}
		
		return getShotsTaken();
	}

	/// <summary>
	/// Returns an inactive pooled ball, scanning in a circle from lastBallIndex. The returned slot
	/// becomes the next start point and is skipped while it stays active. With no pool, it builds a
	/// standalone ball that deleteBall later destroys. Returns null when every pooled ball is
	/// active.
	/// </summary>
	GameObject getNewBall()
	{
		if (balls == null || balls.Length == 0)
		{
			// no reference to pool of game objects create one and return it
			// (i.e. do not add it to the main lists of balls used by the code)

			GameObject ballObject = (GameObject)UnityEngine.Object.Instantiate( BallPrefab );
			BasketBall_Script basketBallScript = (BasketBall_Script)ballObject.GetComponentInChildren(typeof(BasketBall_Script));
			
			if( basketBallScript != null )
			{
				// store references
				basketBallScript.MainGameScript = this;
				basketBallScript.powerBar = powerBar;
				basketBallScript.setDefaultBall();
			}
			return ballObject;
		}
		
		for (int i = 0, index = lastBallIndex; i < balls.Length; ++i)
		{
			if (!balls[index].activeSelf)
			{
				// found an inactive ball - let's be a bit smarter about which ball we activate next time by incrementing to the next
				// (i.e. stops last used ball being reused too quickly)
				lastBallIndex = index;

				return balls[index];
			}

			index++;
			if (index >= balls.Length)
			{
				index = 0;
			}
		}

		return null;
	}
	
	private void deactivateHoopEffects()
	{
		if( hoopFire != null )
		{
			hoopFire.gameObject.SetActive( false );
		}
		
		if( hoopMagic != null )
		{
			hoopMagic.gameObject.SetActive( false );
		}
		
		m_numPowerUpShotsRemaining = 0;
		m_activePowerUp = PowerUpType.None;
	}
	
	/// <summary>
	/// Retires the oldest live ball. If it was still waiting for a result, it counts as reported,
	/// which keeps m_nScoresReceived in step with ShotsTaken for the end-of-game checks. A power-up
	/// ball also loses its effects.
	/// </summary>
	private void deleteBall()
	{
		// Only destroy if not at max limits
		if (m_Balls.Count > 0)
		{
			GameObject ball = m_Balls[0];
			
			BasketBall_Script ballScript = ball.GetComponentInChildren<BasketBall_Script>();
			
			if (ballScript != null && ballScript.m_bCheckForScore)
			{
				m_nScoresReceived++;
			}
			
			if( powerUpBall != null && ball == powerUpBall.transform.parent.gameObject )
			{
				powerUpBall = null;
				deactivateBallEffects();
			}

			m_Balls.Remove( ball );
			
			ball.SetActive( false );
			
			if (balls == null || balls.Length == 0)
			{
				// temporary ball created as a fallback from getNewBall destroy it and allow the GC to reclaim the resource
				// (i.e. this wasn't in the main pool)
				GameObject.Destroy(ball);
			}
		}
	}
		
	/// <summary>
	/// Retires the oldest ball when MaxBalls are live, then places the new one under ShotRotator,
	/// 1.75 units ahead of the camera along the horizontal and at y = 0.
	/// </summary>
	private void createBall()
	{
		if (m_Balls.Count >= MaxBalls)
		{
			deleteBall();
		}
		
		if (BallPrefab != null)
		{
			GameObject ball = getNewBall();
			
			ball.SetActive(true);
	
			ball.transform.parent = ShotRotator.transform;
			ball.transform.position = MainCamera.transform.position;
			
			// Adjust a fixed distance towards the court...
			Vector3 forward = MainCamera.transform.forward;
			forward.y = 0;
			forward.Normalize();
	
			ball.transform.position += forward * 1.75f;
	
			Vector3 pos = ball.transform.position;
			pos.y = 0;
			ball.transform.position = pos;
	
			activeBallScript = ball.GetComponentInChildren<BasketBall_Script>();
			
			if( activeBallScript != null )
			{
				activeBallScript.reset();
				// Distance indices 0, 1 and 2 give difficulties 1.0, 1.5 and 2.0, which multiply
				// the points in updateScore.
				activeBallScript.m_fDificulty = 1.0f + (m_DistanceIndex * 0.5f);
				activeBallScript.SweetSpotSize = SweetSpot;
				activeBallScript.setDefaultBall();
				
				activeBallScript.transform.rotation = Quaternion.LookRotation( -( MainCamera.transform.position - activeBallScript.transform.position ), -Vector3.up );
	
				if( allowPowerUpBalls() )
				{
					// Once the countdown reaches 0, the selector is forced to produce a power-up,
					// and any pick restarts the countdown.
					bool forceGeneration = (m_numShotsUntilNextPowerUp <= 0) ? true : false;
					
					PowerUpType type = m_powerUpSelector.SelectPowerUp(forceGeneration);
					if( type != PowerUpType.None )
					{
						m_numShotsUntilNextPowerUp = m_powerUpSelector.Frequency;
						applyPowerUp( activeBallScript, type );
						powerUpBall = activeBallScript;
					}
				}
				
				// if there is currently an active power up then the next ball should be part of the active power up
				if( m_activePowerUp == PowerUpType.Magic )
				{
					// While Magic is active, every new ball is switched to magic as well.
					activeBallScript.setMagicOn();
				}
			}
			m_Balls.Add( ball );
		}
	}
	
	/// <summary>
	/// Once the power-up ball stops waiting for a result, its effect is removed and the fail sound
	/// plays.
	/// </summary>
	private void checkIfPowerUpBallFailed()
	{
		if( powerUpBall != null && powerUpBall != null && !powerUpBall.m_bCheckForScore )
		{
			deactivateBallEffects();
			powerUpBall = null;
			
			if( powerUpFail != null )
			{
				AudioSource.PlayClipAtPoint( powerUpFail, transform.position );
			}
		}
	}

	private void PlayStartGameSound()
	{
		if( startOfGameSound != null )
		{
			AudioSource.PlayClipAtPoint(startOfGameSound, transform.position);
		}
	}

	private void PlayEndOfGameSound()
	{
		// The flag stops the sound replaying on the frames where the end checks run again;
		// startNewGame clears it.
		if ((endOfGameSound != null) && !m_bEndOfGameSoundPlayed)
		{
			AudioSource.PlayClipAtPoint(endOfGameSound, transform.position);

			// make sure end of game does not get played twice
			m_bEndOfGameSoundPlayed = true;
		}
	}

	private void applyPowerUp( BasketBall_Script ballScript, PowerUpType powerUpType )
	{
		ballScript.setType( powerUpType );
		
		// Only one ball effect shows at a time: all are switched off before the new one starts
		// tracking this ball.
		deactivateBallEffects();
		ActiveBallEffect(ballScript);
		
		powerUpBall = ballScript;
	}

	private void deactivateBallEffects()
	{
		for( int i = 0; i < m_ballPowerEffects.Length; ++i )
		{
			if( m_ballPowerEffects[i] != null )
			{
				m_ballPowerEffects[i].gameObject.SetActive( false );
			}
		}
		
		powerUpBall = null;
	}
	
	private void ActiveBallEffect( BasketBall_Script ballScript )
	{
		TrackObject powerEffect = null;
		
		// m_ballPowerEffects is indexed by the PowerUpType value, so its order must match the
		// enum; the effect follows the ball through targetObject.
		if ((powerEffect = m_ballPowerEffects[(int)ballScript.PowerUp]) != null)
		{
			powerEffect.gameObject.SetActive(true);
			powerEffect.targetObject = ballScript.gameObject;
		}
	}

	public bool allowPowerUpBalls()
	{
		// True only in Arcade or Survival when no power-up ball is in flight and no power-up is
		// active.
		bool bAllow = false;
		
		// arcade mode or survival mode...
		if( Settings.GameType == Settings.GameTypes.Arcade  || Settings.GameType == Settings.GameTypes.Survival )
		{
			// no power up balls currently being thrown
			if( powerUpBall == null || !powerUpBall.isThrown() )
			{
				// no current power up active
				if( m_activePowerUp == PowerUpType.None )
				{
					bAllow = true;
				}
			}
		}

		return bAllow;
	}
	
	// Data
	public	float m_fDistance;
	public GameObject BallPrefab;
	public PowerBarScript powerBar;
	public GameObject ScoreItemPrefab;
	public CourtScript currentCourt;
	public GameObject hoopFire = null;
	public GameObject hoopMagic = null;
	/// <summary>
	/// Assigned in the inspector; Awake replaces each entry with a scene copy.
	/// </summary>
	public TrackObject[] m_ballPowerEffects;
	public PauseMenuScript pauseMenu;
	
	public AudioClip startOfGameSound;
	public AudioClip endOfGameSound;
	public AudioClip countDownSound;
	
	public AudioClip powerUpSuccess;
	public AudioClip powerUpFail;
	public AudioClip powerUpAward;
	
	
	private TextMesh ballTimeExtension;
	/// <summary>
	/// Null between streaks; a miss or endOfGame moves it into m_ScoringRuns.
	/// </summary>
	private ScoringRun m_CurrentRun;
	private bool m_bEndOfGameSoundPlayed;
	/// <summary>
	/// Results reported this game, including balls retired by deleteBall before reporting.
	/// </summary>
	private int m_nScoresReceived;
	/// <summary>
	/// Shared by WatchNew for the end-of-quota delay and by EndOfGame for the 4-second hold.
	/// </summary>
	private float m_fShotDelay;
	private float m_fTimer;
	private float m_fLastShotDirection;
    private List<GameObject> m_Balls = new List<GameObject>();
	private List<ScoringRun> m_ScoringRuns = new List<ScoringRun>();
	/// <summary>
	/// Direction index from 0 to 4 and a 40-degree step; the angle is index × step − 80.
	/// </summary>
	private int m_ShotDirectionIndex = 2;
	private float m_fShotDirectionStep = 40.0f;
	private int m_DirectionShotsRemaining = 1;
	/// <summary>
	/// Hoops left before createBall forces a power-up; startNewGame sets it from the selector.
	/// </summary>
	private int m_numShotsUntilNextPowerUp = 5;
	private Vector3 vOffset = new Vector3();
	/// <summary>
	/// Pool built by createBalls; getNewBall hands out inactive entries and deleteBall deactivates
	/// them.
	/// </summary>
	private GameObject[] balls;
	private BasketBall_Script powerUpBall;
	private PowerUpType m_activePowerUp;
	private int m_numPowerUpShotsRemaining;
	private int m_numPowerUpShotsScored;
	private int m_availableSlamdunks;
	private float m_fHoopEffectTime;
	private string m_missText;
	
	private int lastBallIndex = 0;

	/// <summary>
	/// Set by TakeThrow when the BallThrown message arrives.
	/// </summary>
	public BasketBall_Script m_thrownBall;

	[SerializeField]
	private MultiplierScript m_multiplier = null;

	[SerializeField]
	private PowerUpSelectScript m_powerUpSelector;

	[SerializeField]
	private ReplayScript m_replay = null;
}
