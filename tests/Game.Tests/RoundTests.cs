using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>A round in the venue: throws, scoring, the end of each mode, pause.</summary>
	public class RoundTests : GameTest
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public RoundTests()
		{
			Console.SetOut(m_log);
		}

		public override void Dispose()
		{
			Console.SetOut(m_console);
			base.Dispose();
		}

		static Game_Script Game { get { return Game_Script.Instance; } }

		/// <summary>From the start to the front end, then into the venue for that mode, as the play menu leaves it.</summary>
		static void StartRound(Settings.GameTypes mode, int lives = 0)
		{
			Driver.Start();
			Driver.Wait(6.0f);
			Settings.GameType = mode;
			Settings.NumLives.Value = lives > 0 ? lives : BallManager.Instance.GetBalls(mode);
			Application.LoadLevel("Gym Scene");
			Driver.Wait(0.5f);
			Assert.Equal("Tap to start", Driver.TextOf("CountDown"));
			Driver.Tap(240, 400);
			Driver.Wait(3.5f);
			ReadyToThrow();
		}

		/// <summary>Runs until the ball waits for a throw, tapping tutorial prompts away.</summary>
		static void ReadyToThrow()
		{
			for(int i = 0; i < 600; i++)
			{
				if(Game.m_currentState == Game_Script.TakeThrow && Game.Ball.m_currentState == BasketBall_Script.AwaitThrow)
				{
					return;
				}
				if(JourneyManager.Instance.ActiveModal != null)
				{
					Driver.Tap(240, 400);
				}
				Driver.Wait(0.1f);
			}
			Assert.Fail("no throw offered");
		}

		/// <summary>Waits for the ball, then swipes the wanted length times scale plus extra pixels.</summary>
		static void Shoot(float scale, float extra = 0)
		{
			ReadyToThrow();
			Assert.True(Throw(scale, extra));
		}

		/// <summary>Runs until the thrown ball has fallen under the hoop and the round moves on.</summary>
		static void Settle()
		{
			for(int i = 0; i < 300 && (Game.m_currentState == Game_Script.TakeThrow || Game.m_currentState == Game_Script.WatchNew); i++)
			{
				Engine.Frame();
			}
		}

		/// <summary>Runs until the round has ended and the score screen is loaded.</summary>
		static void WaitForScores(float seconds)
		{
			for(float t = 0; t < seconds && Application.loadedLevelName != "Scores Scene"; t += 0.5f)
			{
				Driver.Wait(0.5f);
			}
			Assert.Equal("Scores Scene", Application.loadedLevelName);
		}

		/// <summary>Scores the waiting ball straight away, as its crossing of the hoop would; returns the points.</summary>
		static int Hoop(bool scored = true)
		{
			int before = Game.getTotalScore();
			Game.updateScore(scored, Game.Ball);
			return Game.getTotalScore() - before;
		}

		void NoExceptions()
		{
			Assert.DoesNotContain("[exception]", m_log.ToString());
		}

		[Fact]
		public void ArcadeRoundScoresMissesMovesAndEndsWhenTheClockRunsOut()
		{
			StartRound(Settings.GameTypes.Arcade);
			Assert.Equal(1, Game.m_DistanceIndex);

			// The wanted swipe: a perfect hoop, 1000 x 3 (no contact) x 1.5 (distance). A hoop moves
			// the shooter to another distance.
			Shoot(1.0f);
			Settle();
			Assert.Equal(1, Settings.Statistics.HoopsScored);
			Assert.Equal("4,500", Driver.TextOf("Score"));
			Assert.Equal("4500", Driver.TextOf("ScoreInfo"));
			Assert.Equal("Perfect!", Driver.TextOf("Message"));
			Assert.Equal("Perfect!", Driver.TextOf("ThrowStatus"));
			ReadyToThrow();
			Assert.NotEqual(1, Game.m_DistanceIndex);

			// Three short swipes miss; then the shooter moves.
			int spot = Game.m_DistanceIndex;
			for(int i = 0; i < 3; i++)
			{
				Assert.Equal(spot, Game.m_DistanceIndex);
				Shoot(0.4f);
				Settle();
				Assert.Equal("Too soft", Driver.TextOf("ThrowStatus"));
				Assert.Equal("Miss", Driver.TextOf("ScoreInfo"));
				ReadyToThrow();
			}
			Assert.NotEqual(spot, Game.m_DistanceIndex);

			// Time runs out while the ball waits; then the score screen.
			Assert.Equal(10, Game.Lives.NumLives);
			WaitForScores(95.0f);
			Assert.Equal(4500, Settings.Statistics.ArcadeScore);
			Assert.Equal(4, Settings.Statistics.ShotsTaken);
			Assert.Equal(3, Settings.Statistics.LostBalls);
			NoExceptions();
		}

		[Fact]
		public void PowerUpBallFarHoopReplayAndSlamDunk()
		{
			StartRound(Settings.GameTypes.Arcade);
			// The inspector's test type: the power-up due is Fire.
			SceneKit.Set(Game.PowerUpSelector, "m_test", PowerUpType.Fire);
			Hud hud = new Hud();

			// Five hoops in a row earn a power-up ball; a hoop from the far spot is replayed first.
			bool replayed = false;
			for(int i = 0; i < 5; i++)
			{
				Assert.Equal(PowerUpType.None, Game.Ball.PowerUp);
				bool far = Game.m_DistanceIndex == 2;
				Shoot(1.0f);
				Settle();
				if(far)
				{
					Assert.Equal(Game_Script.Replay, Game.m_currentState);
					Assert.Equal(0, hud.Camera.cullingMask);
					replayed = true;
				}
				ReadyToThrow();
				Assert.Equal(1 << Scenes.HudLayer, hud.Camera.cullingMask);
			}
			Assert.True(replayed);
			Assert.Equal(5, Settings.Statistics.HoopsScored);
			Assert.Equal(PowerUpType.Fire, Game.Ball.PowerUp);
			Assert.True(Game.m_ballPowerEffects[(int)PowerUpType.Fire].gameObject.activeSelf);

			// Scored, it sets the hoop on fire.
			Shoot(1.0f);
			Settle();
			Assert.Equal(PowerUpType.Fire, Game.ActivePowerUp);
			Assert.True(Game.hoopFire.activeSelf);

			// A tap on the ball in flight, close to the hoop, dunks it: twice the points.
			Shoot(1.0f);
			BasketBall_Script ball = Game.Ball;
			Vector3 hoop = Game.currentCourt.scoreLocation.transform.position;
			for(int i = 0; i < 90 && new Vector3(ball.transform.position.x - hoop.x, 0, ball.transform.position.z - hoop.z).magnitude > 1.2f; i++)
			{
				Engine.Frame();
			}
			Vector3 p = Camera.main.WorldToScreenPoint(ball.transform.position + ball.rigidbody.velocity * Engine.FrameTime);
			Driver.Tap(p.x, p.y);
			Settle();
			Assert.True(ball.isSlamdunk());
			Assert.Equal(1, Settings.Statistics.Slamdunks);
			Assert.Equal(7, Settings.Statistics.HoopsScored);
			NoExceptions();
		}

		[Fact]
		public void SurvivalEndsWhenTheLivesAreGoneAndTwentyFiveShotsAfterTheLast()
		{
			StartRound(Settings.GameTypes.Survival, 2);
			Assert.Equal(2, Game.Lives.NumLives);
			Shoot(0.4f);
			Settle();
			Assert.Equal(1, Game.Lives.NumLives);
			Shoot(0.4f);
			Settle();
			Assert.Equal(Game_Script.EndOfGame, Game.m_currentState);
			Assert.Equal("Game over", Driver.TextOf("CountDown"));
			WaitForScores(5.0f);
			Assert.Equal(2, Settings.Statistics.LostBalls);
			Assert.Equal(2, Settings.Statistics.ShotsTaken);

			// 25 shots, with balls enough for every miss: the round ends after the 25th.
			BallManager.Instance.OwnedBalls.Value = 30;
			Settings.GameType = Settings.GameTypes.Traditional;
			Application.LoadLevel("Gym Scene");
			Driver.Wait(0.5f);
			Driver.Tap(240, 400);
			Driver.Wait(3.5f);
			for(int i = 1; i <= 25; i++)
			{
				Shoot(0.4f);
				// A ball back from the pool records on from its last sample; its replay starts there.
				BallHistory history = Game.Ball.History;
				Assert.InRange(history.Samples[0].m_time - history.ReplayStartTime, 0.0f, 0.05f);
				Settle();
				Assert.Equal(i + "/25", Driver.TextOf("Shots"));
			}
			Assert.Equal("Finished!", Driver.TextOf("CountDown"));
			WaitForScores(5.0f);
			Assert.Equal(25, Settings.Statistics.ShotsTaken);
			NoExceptions();
		}

		[Fact]
		public void TwentyFiveShotsEndWithNoBallManagerAndNoCountdown()
		{
			// The venue with no ball manager (ten lives) and a HUD without its countdown.
			Driver.Start();
			Driver.Wait(6.0f);
			UnityEngine.Object.Destroy(BallManager.Instance.gameObject);
			Settings.GameType = Settings.GameTypes.Traditional;
			Application.LoadLevel("Gym Scene");
			Driver.Wait(0.5f);
			SceneKit.Set(HudEventsScript.Instance, "m_countDown", null);
			Driver.Tap(240, 400);
			Driver.Wait(3.5f);
			for(int i = 1; i <= 25; i++)
			{
				Shoot(0.4f);
				Settle();
			}
			Assert.Equal(Game_Script.EndOfGame, Game.m_currentState);
			NoExceptions();
		}

		[Fact]
		public void PauseStopsTimeResumesSwapsHandsAndQuitChargesTheLostBalls()
		{
			StartRound(Settings.GameTypes.Arcade);
			int owned = BallManager.Instance.OwnedBalls.Value;
			Shoot(0.4f);
			Settle();
			ReadyToThrow();
			Hud hud = new Hud();
			Assert.True(hud.Left.localPosition.x < 0);

			// The back key pauses: time stands still under the menu.
			Driver.Key(KeyCode.Escape);
			Driver.Wait(0.3f);
			Assert.True(Globals.GamePaused);
			Assert.Equal(0.0f, Time.timeScale);
			string time = Driver.TextOf("Time");
			Driver.Wait(3.0f);
			Assert.Equal(time, Driver.TextOf("Time"));

			// The hand button swaps the HUD's sides.
			Assert.True(Driver.Tap("Hand"));
			Driver.Wait(0.1f);
			Assert.Equal(Settings.Handedness.Left, Settings.GetHands());
			Assert.True(hud.Left.localPosition.x > 0);
			Assert.True(hud.Right.localPosition.x < 0);

			// Resume: the clock runs again.
			Assert.True(Driver.Tap("Resume"));
			Driver.Wait(3.0f);
			Assert.False(Globals.GamePaused);
			Assert.NotEqual(time, Driver.TextOf("Time"));

			// The HUD's pause button, then quit: the lost ball is charged, back to the front end.
			Assert.True(Driver.Tap("Pause"));
			Driver.Wait(0.3f);
			Assert.True(Globals.GamePaused);
			Assert.True(Driver.Tap("Quit"));
			Driver.Wait(0.5f);
			Assert.Equal("Frontend Scene", Application.loadedLevelName);
			Assert.Equal(owned - 1, BallManager.Instance.OwnedBalls.Value);
			Assert.False(Globals.GamePaused);
			Assert.Equal(1.0f, Time.timeScale);
			NoExceptions();
		}

		[Fact]
		public void BonusesStackMultiplyAndRoundUpToTen()
		{
			StartRound(Settings.GameTypes.Arcade);
			BasketBall_Script ball = Game.Ball;
			Collider board = GameObject.Find("Backboard").collider;

			// From the middle spot (x 1.5): perfect x3; the backboard x2 (no longer perfect); a dunk x2.
			Assert.Equal(4500, Hoop());
			Game.Multiplier.Reset(0);
			ball.SendMessage("OnCollisionEnter", new Collision(board, Vector3.zero));
			Assert.Equal(3000, Hoop());
			Assert.Equal("Rebound!", Driver.TextOf("Message"));
			Game.Multiplier.Reset(0);
			SceneKit.Set(ball, "m_bSlamDunked", true);
			Assert.Equal(6000, Hoop());

			// Points round up to the next 10: 1000 x 3 x 1.2345 = 3703 gives 3710; at the
			// multiplier's next level (x1.5) 5554 gives 5560.
			SceneKit.Set(ball, "m_bSlamDunked", false);
			SceneKit.Set(ball, "m_bCollision", false);
			SceneKit.Set(ball, "m_bBackboard", false);
			ball.m_fDificulty = 1.2345f;
			Game.Multiplier.Reset(0);
			Assert.Equal(3710, Hoop());
			Game.Multiplier.Reset(1);
			Assert.Equal(5560, Hoop());

			// A hoop from the far spot that touched something is a three-pointer.
			ball.SendMessage("OnCollisionEnter", new Collision(board, Vector3.zero));
			Game.m_DistanceIndex = 2;
			Hoop();
			Assert.Equal("Three pointer!", Driver.TextOf("Message"));

			// Each hoop is counted once at its distance.
			Assert.Equal(6, Settings.Statistics.HoopsScored);
			Assert.Equal(5, Settings.Statistics.DistanceScored[1]);
			Assert.Equal(1, Settings.Statistics.DistanceScored[2]);
			Assert.Equal(3, Settings.Statistics.PerfectHoops);
			Assert.Equal(3, Settings.Statistics.Rebounds);
			Assert.Equal(1, Settings.Statistics.Slamdunks);

			// Two hoops from level 0 fill the multiplier's bar (50% each): the next level.
			Game.Multiplier.Reset(0);
			Hoop();
			Hoop();
			Assert.Equal(1, Game.Multiplier.Level);
			Assert.Equal(1.5f, Game.Multiplier.ScoreBoost);
			NoExceptions();
		}

		[Fact]
		public void PowerUpsBoostTheNextHoopsAndChangeTheRound()
		{
			StartRound(Settings.GameTypes.Arcade);
			BasketBall_Script ball = Game.Ball;

			// Fire: x5, then x10; it goes out five shots after it was lit.
			ball.PowerUp = PowerUpType.Fire;
			Assert.Equal(4500, Hoop());
			Assert.True(Game.hoopFire.activeSelf);
			ball.PowerUp = PowerUpType.None;
			Game.Multiplier.Reset(0);
			Assert.Equal(4500 * 5, Hoop());
			Assert.Equal("4500 x 5", Driver.TextOf("ScoreInfo"));
			Game.Multiplier.Reset(0);
			Assert.Equal(4500 * 10, Hoop());
			Hoop(false);
			Hoop(false);
			Assert.True(Game.hoopFire.activeSelf);
			Hoop(false);
			Assert.False(Game.hoopFire.activeSelf);
			Assert.Equal(PowerUpType.None, Game.ActivePowerUp);

			// Magic: x2, then x4.
			ball.PowerUp = PowerUpType.Magic;
			Game.Multiplier.Reset(0);
			Hoop();
			Assert.True(Game.hoopMagic.activeSelf);
			ball.PowerUp = PowerUpType.None;
			Game.Multiplier.Reset(0);
			Assert.Equal(4500 * 2, Hoop());
			Game.Multiplier.Reset(0);
			Assert.Equal(4500 * 4, Hoop());

			// Time extend: ten more seconds. Simplify: the sweet spot back to its widest.
			float time = Game.getGameTime();
			ball.PowerUp = PowerUpType.TimeExtend;
			Hoop();
			Assert.Equal(time + 10.0f, Game.getGameTime(), 3);
			// (The hoop that brings it narrows it by one.)
			ball.PowerUp = PowerUpType.Simplify;
			Hoop();
			Assert.Equal(19.0f, Game.DesiredSweetSpot);
			NoExceptions();
		}

		[Fact]
		public void SweetSpotGradesTheSwipeShrinksWithHoopsAndWidensWithMisses()
		{
			StartRound(Settings.GameTypes.Arcade);
			// At its widest (20) a swipe within 10% of the swipe range of the wanted length is
			// still perfect: 20 px over is in, 30 px over is too hard.
			Assert.Equal(20.0f, Game.SweetSpot);
			Shoot(1.0f, 20);
			Settle();
			Assert.Equal("Perfect!", Driver.TextOf("ThrowStatus"));
			Assert.Equal(1, Settings.Statistics.HoopsScored);
			Assert.Equal(19.0f, Game.DesiredSweetSpot);
			Shoot(1.0f, 30);
			Settle();
			Assert.Equal("Too hard", Driver.TextOf("ThrowStatus"));

			// One narrower a hoop down to 5, one wider a miss up to 20; the spot follows at 50 a second.
			for(int i = 0; i < 20; i++)
			{
				Hoop();
			}
			Assert.Equal(5.0f, Game.DesiredSweetSpot);
			Driver.Wait(0.5f);
			Assert.Equal(5.0f, Game.SweetSpot);
			for(int i = 0; i < 20; i++)
			{
				Hoop(false);
			}
			Assert.Equal(20.0f, Game.DesiredSweetSpot);
			NoExceptions();
		}

		[Fact]
		public void SurvivalMissesCostLivesUnlessAmnestyAndExtraLivesComeBack()
		{
			StartRound(Settings.GameTypes.Survival, 3);
			BasketBall_Script ball = Game.Ball;
			Hoop(false);
			Assert.Equal(2, Game.Lives.NumLives);

			// Amnesty: five shots (this one counted) in which a miss costs no life.
			ball.PowerUp = PowerUpType.Amnesty;
			Hoop();
			Assert.Equal(4, Game.Lives.Amnesty);
			ball.PowerUp = PowerUpType.None;
			for(int i = 0; i < 4; i++)
			{
				Hoop(false);
			}
			Assert.Equal(2, Game.Lives.NumLives);
			Assert.Equal(0, Game.Lives.Amnesty);
			Hoop(false);
			Assert.Equal(1, Game.Lives.NumLives);

			// An extra life, and the ball it stands for is not charged.
			int lost = Settings.Statistics.LostBalls;
			ball.PowerUp = PowerUpType.ExtraLife;
			Hoop();
			Assert.Equal(2, Game.Lives.NumLives);
			Assert.Equal(lost - 1, Settings.Statistics.LostBalls);
			NoExceptions();
		}

		[Fact]
		public void PowerUpChoiceFollowsTheMode()
		{
			StartRound(Settings.GameTypes.Arcade);
			Assert.Equal(PowerUpType.None, Game.PowerUpSelector.SelectPowerUp(false));
			Assert.Equal("Fire Magic Simplify TimeExtend", Choices());
			// Survival's round (a bag of five lives) draws from its own list.
			Settings.GameType = Settings.GameTypes.Survival;
			Game.Lives.Reset(5);
			Game.PowerUpSelector.Reset();
			Assert.Equal("Fire Magic Simplify ExtraLife Amnesty", Choices());
		}

		/// <summary>The types a hundred forced choices give, in PowerUpType order.</summary>
		static string Choices()
		{
			bool[] seen = new bool[8];
			for(int i = 0; i < 100; i++)
			{
				seen[(int)Game.PowerUpSelector.SelectPowerUp(true)] = true;
			}
			string list = string.Empty;
			for(int i = 0; i < seen.Length; i++)
			{
				list += seen[i] ? (list.Length > 0 ? " " : string.Empty) + (PowerUpType)i : string.Empty;
			}
			return list;
		}

		/// <summary>The HUD's camera and its two sides.</summary>
		class Hud
		{
			public readonly Camera Camera = HudEventsScript.Instance.HudCamera;
			public readonly Transform Left = HudEventsScript.Instance.leftSide.transform;
			public readonly Transform Right = HudEventsScript.Instance.rightSide.transform;
		}
	}
}
