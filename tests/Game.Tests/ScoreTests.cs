using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The score screen after a round, on the services the front end starts.</summary>
	public class ScoreTests : GameTest
	{
		readonly Server.StubServer m_server = StartServer();

		public override void Dispose()
		{
			base.Dispose();
			m_server.Dispose();
		}

		/// <summary>Starts the program into the front end, which makes the persistent services, and waits for the Azure sign-in.</summary>
		static void StartIntoFrontend()
		{
			Driver.Start();
			Driver.Wait(6.0f);
			Until(() => ((Azure.LocalUser)AzurePlatform.Instance.localUser).authenticated);
		}

		/// <summary>Shows the score screen as a round of that mode would leave it.</summary>
		static void ShowScores(Settings.GameTypes mode, int score, int hoops, int shots)
		{
			Settings.GameType = mode;
			GameStatistics stats = Settings.Statistics;
			stats.Reset();
			stats.ArcadeScore = score;
			stats.HoopsScored = hoops;
			stats.ShotsTaken = shots;
			Application.LoadLevel("Scores Scene");
			Driver.Wait(0.1f);
			Assert.Equal("Scores Scene", Application.loadedLevelName);
		}

		/// <summary>Plays the round until the score screen: the wanted swipe for each hoop, short ones after.</summary>
		static void PlayRound(int hoops)
		{
			for(int i = 0; i < 200 && Application.loadedLevelName != "Scores Scene"; i++)
			{
				if(Throw(hoops > 0 ? 1.0f : 0.6f))
				{
					hoops--;
					Driver.Wait(4.0f);
				}
				else
				{
					Driver.Tap(240, 400);
					Driver.Wait(0.5f);
				}
			}
			Driver.Wait(1.5f);
		}

		[Fact]
		public void TheScreenAfterARound()
		{
			PlayMenu.Open();
			Assert.True(Driver.Tap("PlayGame"));
			PlayRound(1);

			// Survival, five balls: one perfect hoop, then five misses.
			Assert.Equal("Scores Scene", Application.loadedLevelName);
			Assert.Equal("1", Driver.TextOf("HoopsEarningsCount"));
			Assert.Equal("1", Driver.TextOf("PerfectEarningsCount"));
			Assert.Equal("30", Driver.TextOf("GameEarningsGold"));
			Assert.Equal("30", Driver.TextOf("TotalEarningsGold"));
			Assert.Equal("6", Driver.TextOf("ShotsCount"));
			Assert.Equal("16%", Driver.TextOf("SuccessCount"));
			Assert.Equal("5", Driver.TextOf("BallsUsedCount"));
			Assert.Equal("4,500", Driver.TextOf("ScoreCount"));
			Assert.Equal("500", Driver.TextOf("ShareBonusText"));
			// A first best, but signed in to the platform: no name is asked.
			Assert.False(Driver.Type("Nobody"));
		}

		[Fact]
		public void EarningsAreAddedToTheTotalOnce()
		{
			StartIntoFrontend();
			Settings.TotalEarnings = 1000;
			ShowScores(Settings.GameTypes.Arcade, 1234, 7, 10);
			Driver.Wait(2.0f);
			Assert.Equal("70", Driver.TextOf("GameEarningsGold"));
			Assert.Equal("1,070", Driver.TextOf("TotalEarningsGold"));
			Assert.Equal(1070, Settings.TotalEarnings);
		}

		[Fact]
		public void ANewBestPerLeaderboardAsksForTheNameCutTo16()
		{
			StartIntoFrontend();
			((GooglePlaySocial)GameSocial.Instance).signOut();
			string id = AzurePlatform.Instance.localUser.id;

			ShowScores(Settings.GameTypes.Arcade, 500, 5, 10);
			Assert.True(Driver.Type("ABCDEFGHIJKLMNOPQRST"));
			Assert.Equal("ABCDEFGHIJKLMNOP", Settings.getDefaultName());
			Until(() => Send("api/profiles?id=" + id).Contains("\"ABCDEFGHIJKLMNOP\""));
			Until(() => Send("api/userscore?leaderboardid=arcade_leaderboard&userid=" + id).Contains("\"value\":500"));
			Assert.Equal(500, PlayerPrefs.GetInt("hiscore_arcade_leaderboard", 0));

			// Each mode keeps its own best: a first Survival score is one, a lower Arcade score is not.
			ShowScores(Settings.GameTypes.Survival, 100, 1, 10);
			Assert.Equal("ABCDEFGHIJKLMNOP", Engine.Keyboard.text);
			Assert.True(Driver.Type("Sam"));
			ShowScores(Settings.GameTypes.Arcade, 400, 4, 10);
			Assert.False(Driver.Type("Nobody"));
			Assert.Equal(500, PlayerPrefs.GetInt("hiscore_arcade_leaderboard", 0));
			Until(() => Send("api/profiles?id=" + id).Contains("\"Sam\""));
		}

		[Fact]
		public void ShareCreditsTheBonusOncePerScreen()
		{
			StartIntoFrontend();
			ShowScores(Settings.GameTypes.Arcade, 100, 1, 10);
			Driver.Wait(1.5f);
			Assert.Equal("500", Driver.TextOf("ShareBonusText"));
			int before = Settings.TotalEarnings;
			int posts = 0;
			GameFacebook.OnShare += result => posts++;

			Assert.True(Driver.Tap("Share"));
			Driver.Wait(0.2f);
			Assert.True(Driver.Tap("Share"));
			Driver.Wait(0.2f);
			Assert.Equal(2, posts);
			Assert.Equal(before + Currency.ShareBonus, Settings.TotalEarnings);
			Assert.Null(Driver.TextOf("ShareBonusText"));

			ShowScores(Settings.GameTypes.Arcade, 100, 0, 10);
			Driver.Wait(1.5f);
			Assert.True(Driver.Tap("Share"));
			Assert.Equal(before + 2 * Currency.ShareBonus, Settings.TotalEarnings);
		}

		[Fact]
		public void PlayAgainNeedsBallsAndQuitOrEscapeLeadsToTheFrontEnd()
		{
			StartIntoFrontend();
			ShowScores(Settings.GameTypes.Arcade, 100, 1, 10);
			Assert.True(Driver.Tap("Quit"));
			Driver.Wait(0.1f);
			Assert.Equal("Frontend Scene", Application.loadedLevelName);

			ShowScores(Settings.GameTypes.Arcade, 100, 1, 10);
			Driver.Key(KeyCode.Escape);
			Driver.Wait(0.1f);
			Assert.Equal("Frontend Scene", Application.loadedLevelName);

			BallManager.Instance.OwnedBalls.Value = 0;
			ShowScores(Settings.GameTypes.Survival, 100, 1, 10);
			Assert.True(Driver.Tap("PlayAgain"));
			Driver.Wait(0.1f);
			Assert.Equal("Scores Scene", Application.loadedLevelName);

			BallManager.Instance.OwnedBalls.Value = 8;
			Assert.True(Driver.Tap("PlayAgain"));
			Driver.Wait(0.1f);
			Assert.Equal("Gym Scene", Application.loadedLevelName);

			// Infinite balls play again with none owned.
			SceneKit.Set(BallManager.Instance, "m_infiniteBalls", true);
			BallManager.Instance.OwnedBalls.Value = 0;
			ShowScores(Settings.GameTypes.Survival, 100, 1, 10);
			Assert.True(Driver.Tap("PlayAgain"));
			Driver.Wait(0.1f);
			Assert.Equal("Gym Scene", Application.loadedLevelName);
		}
	}
}
