using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Azure leaderboards on the loopback server, and the social platform.</summary>
	public class OnlineTests : GameTest
	{
		static Azure.LocalUser AzureUser
		{
			get { return (Azure.LocalUser)AzurePlatform.Instance.localUser; }
		}

		static void StartSignedIn()
		{
			Driver.Start();
			Driver.Wait(6.0f);
			Until(() => AzureUser.authenticated);
		}

		/// <summary>A round of the mode ends with that score: the score screen, then back to the front end.</summary>
		static void EndRound(Settings.GameTypes mode, int score)
		{
			Settings.GameType = mode;
			Settings.Statistics.Reset();
			Settings.Statistics.ArcadeScore = score;
			Settings.Statistics.TimeTaken = 30.0f;
			Application.LoadLevel("Scores Scene");
			Driver.Wait(0.5f);
			Driver.Key(KeyCode.Escape);
			Driver.Wait(1.0f);
		}

		static Azure.Leaderboard Board(string id, UserScope scope)
		{
			Azure.Leaderboard board = new Azure.Leaderboard();
			board.id = id;
			board.userScope = scope;
			return board;
		}

		static void Load(Azure.Leaderboard board, bool showTop)
		{
			bool done = false;
			board.GetScores(showTop, 5, true, ok => done = true);
			Until(() => done);
		}

		[Fact]
		public void SignsInReportsAndShowsTheTopFiveWithThePlayersOwnRow()
		{
			using(Server.StubServer server = StartServer())
			{
				for(int i = 1; i <= 6; i++)
				{
					Player("p" + i, "Name p" + i, "survival_leaderboard", i * 100);
				}
				StartSignedIn();
				string id = AzureUser.id;
				Assert.Contains("\"name\":\"Unknown\"", Send("api/profiles?id=" + id));

				// The score screen reports 150, sixth of seven, and names the profile after the platform's player.
				EndRound(Settings.GameTypes.Survival, 150);
				Assert.Contains("panel: PlayMenu", Driver.Show());
				Until(() => Driver.TextOf("ScoreRank5") == "6");
				Assert.Equal("Name p6", Driver.TextOf("ScoreName1"));
				Assert.Equal("600", Driver.TextOf("ScoreValue1"));
				Assert.Equal("Name p3", Driver.TextOf("ScoreName4"));
				Assert.Equal("Player", Driver.TextOf("ScoreName5"));
				Assert.Equal("150", Driver.TextOf("ScoreValue5"));

				// The next start finds the profile.
				StartSignedIn();
				Assert.Equal(id, AzureUser.id);
				Assert.Equal("Player", AzureUser.userName);
			}
		}

		[Fact]
		public void RankWindowsFollowThePlayersRankWithinTheBoard()
		{
			using(Server.StubServer server = StartServer())
			{
				for(int i = 1; i <= 17; i++)
				{
					Player("p" + i, "Name p" + i, "arcade_leaderboard", i * 10);
				}
				StartSignedIn();
				string id = AzureUser.id;
				Azure.Leaderboard board = Board("arcade_leaderboard", UserScope.Global);

				// Not on the board yet: the first page.
				Load(board, false);
				Assert.Null(board.localUserScore);
				Assert.Equal(1, board.range.from);

				// 5 is last, 18th of 18: the page from 15, pulled back to end at the board's end.
				Send("tables/score", "userid", id, "leaderboardid", "arcade_leaderboard", "value", "5");
				Load(board, false);
				Assert.Equal(18, board.localUserScore.rank);
				Assert.Equal(18u, board.maxRange);
				Assert.Equal(new int[] { 14, 15, 16, 17, 18 }, Array.ConvertAll(board.scores, s => s.rank));

				// 115 is 7th: the page from 5.
				Send("tables/score", "userid", id, "leaderboardid", "arcade_leaderboard", "value", "115");
				Load(board, false);
				Assert.Equal(7, board.localUserScore.rank);
				Assert.Equal(115, board.localUserScore.value);
				Assert.Equal(new int[] { 5, 6, 7, 8, 9 }, Array.ConvertAll(board.scores, s => s.rank));

				// The top five is the top five whatever the player's rank.
				Load(board, true);
				Assert.Equal(170, board.scores[0].value);
				Assert.Equal(5, board.scores.Length);

				// Users asked again come from the cache.
				IUserProfile[] users = null;
				AzurePlatform.Instance.LoadUsers(new string[] { "p17" }, u => users = u);
				Assert.Equal("Name p17", users[0].userName);
			}
		}

		[Fact]
		public void FriendScopeRanksOnlyFriendsAndThePlayer()
		{
			using(Server.StubServer server = StartServer())
			{
				Player("ann", "Ann", "arcade_leaderboard", 300);
				Player("bob", "Bob", "arcade_leaderboard", 200);
				Player("cy", "Cy", "arcade_leaderboard", 100);
				StartSignedIn();
				Send("tables/score", "userid", AzureUser.id, "leaderboardid", "arcade_leaderboard", "value", "150");
				Azure.Leaderboard board = Board("arcade_leaderboard", UserScope.FriendsOnly);

				// Without a friend list nothing is asked.
				board.maxRange = 0;
				Load(board, false);
				Assert.Null(board.scores);
				Assert.Null(board.localUserScore);

				Azure.Profile bob = new Azure.Profile();
				bob.id = "bob";
				AzureUser.friends = new IUserProfile[] { bob };
				board.maxRange = 0;
				Load(board, false);
				Assert.Equal(2u, board.maxRange);
				Assert.Equal(2, board.localUserScore.rank);
				Assert.Equal(new string[] { "bob", AzureUser.id }, Array.ConvertAll(board.scores, s => s.userID));
			}
		}

		[Fact]
		public void AFailingReplyLeavesThePlayerSignedOutAndTheBoardEmpty()
		{
			// A wrong key: every request is refused. The lookup fails, so no profile is made, and
			// the board answers with nothing loaded.
			using(Server.StubServer server = StartServer("another-key"))
			{
				Driver.Start();
				Driver.Wait(6.0f);
				string id = AzureUser.id;
				Until(() => AzurePlatform.Instance.Users.ContainsKey(id));
				Assert.False(AzureUser.authenticated);

				Azure.Leaderboard board = Board("arcade_leaderboard", UserScope.Global);
				Load(board, true);
				Assert.Null(board.scores);
				Assert.Null(board.localUserScore);
				HiScoreTableData table = new HiScoreTableData();
				bool updated = false;
				table.OnUpdate += t => updated = true;
				table.RequestUpdate("arcade_leaderboard");
				Until(() => updated);
				Assert.Equal(-1, table.LocalRank);
			}
		}

		[Fact]
		public void RankingCardsPlayerRankAndThePlatformPanelFollowReportedScores()
		{
			Driver.Start();
			Driver.Wait(6.0f);
			EndRound(Settings.GameTypes.Arcade, 1234);

			// The play menu shows the player's rank on the mode's board, today and all time.
			Driver.Wait(0.5f);
			Assert.Equal("1", Driver.TextOf("TodaysRank"));
			Assert.Equal("1234", Driver.TextOf("TodaysScore"));
			Assert.Equal("1", Driver.TextOf("AllTimeRank"));

			Assert.True(Driver.Tap("HiScores"));
			Driver.Wait(0.5f);
			Assert.Contains("panel: GooglePlay", Driver.Show());
			for(int i = 0; i < 40 && Driver.TextOf("RankingTitle") != "Arcade - all time"; i++)
			{
				Driver.Wait(0.5f);
			}
			Assert.Equal("1,234", Driver.TextOf("RankingBest"));
			Assert.Equal("1,234", Driver.TextOf("RankingScore"));
			Assert.Equal("1st", Driver.TextOf("RankingRank"));

			string log = Logged(() =>
			{
				Driver.Tap("LeaderboardsPressed");
				Driver.Wait(0.2f);
				Driver.Tap("AchievementsPressed");
				Driver.Wait(0.2f);
			});
			Assert.Contains("gp_arcade_leaderboard: 1 scores, best 1234", log);
			Assert.Contains("gp_ach_top_arcade: 100% (completed)", log);

			Assert.True(Driver.Tap("SignOutPressed"));
			Driver.Wait(0.2f);
			Assert.Null(Driver.Find("SignOutPressed"));
			Assert.False(GameSocial.Instance.isSignedIn);
			// Signed out, nothing reaches the platform.
			bool? answered = null;
			log = Logged(() =>
			{
				GameSocial.Instance.ReportAchievement("ach_ton_up", 10.0f, ok => answered = ok);
				Assert.True(Driver.Tap("LeaderboardsPressed"));
				Assert.True(Driver.Tap("AchievementsPressed"));
			});
			Assert.False(answered);
			Assert.DoesNotContain("[social]", log);
			Assert.True(Driver.Tap("SignInPressed"));
			Driver.Wait(0.2f);
			Assert.Null(Driver.Find("SignInPressed"));
			Assert.NotNull(Driver.Find("SignOutPressed"));
			Assert.True(GameSocial.Instance.isSignedIn);
		}

		[Fact]
		public void AchievementProgressIsKeptAndOnlyARiseIsReported()
		{
			Driver.Start();
			Driver.Wait(6.0f);
			List<float> reported = new List<float>();
			GameSocial.Instance.ReportAchievement("ach_ton_up", 30.0f, ok => reported.Add(30.0f));
			GameSocial.Instance.ReportAchievement("ach_ton_up", 20.0f, ok => reported.Add(20.0f));
			GameSocial.Instance.ReportAchievement("ach_ton_up", 250.0f, ok => reported.Add(100.0f));
			Assert.Equal(new float[] { 30.0f, 100.0f }, reported);
			Assert.Equal(100.0f, MD5Util.GetFloat("ach_ton_up", 0.0f));

			// Kept over a restart, so a new platform session hears nothing below it.
			Driver.Start();
			Driver.Wait(6.0f);
			GameSocial.Instance.ReportAchievement("ach_ton_up", 50.0f, ok => reported.Add(50.0f));
			Assert.Equal(2, reported.Count);

			// Signed out, the platform keeps nothing and a request for scores fails on both answers.
			((ISignInOut)GameSocial.Instance).signOut();
			List<string> failed = new List<string>();
			GameSocial.Instance.OnScoresFailed += (board, error) => failed.Add("scores " + board);
			GameSocial.Instance.OnLocalPlayerScoreFailed += (board, error) => failed.Add("rank " + board);
			GameSocial.Instance.RequestScores("arcade_leaderboard", TimeScope.AllTime, 1, 1);
			Assert.Equal(new string[] { "scores arcade_leaderboard", "rank arcade_leaderboard" }, failed);
		}
	}
}
