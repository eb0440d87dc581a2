/*
 * Plays the game's menus and rounds through Driver and PlayMenu to check the ball economy from end
 * to end: balls lost in a round, timed free refills capped at ten, ball counts per mode and bag
 * size, points turned into balls, and the invite, like and rate rewards. Several tests set
 * BallManager values or PlayerPrefs keys directly to reach a state quickly, then read back menu
 * texts or manager fields. WaitLong lets the multi-minute refill timer run in coarse one-second
 * frames.
 */
using System;
using System.Globalization;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BallsTests : GameTest
	{
		/// <summary>Waits a long span of the clock (minutes of the ball timer) in one-second frames.</summary>
		static void WaitLong(float seconds)
		{
			// Both settings are saved first and restored in finally, so a failing wait cannot
			// leave later tests running with one-second frames and physics steps.
			float frame = Engine.FrameTime;
			float step = Time.fixedDeltaTime;
			// The frame length and the fixed step are changed together, so the clock and physics
			// both advance one second per frame and a long wait needs far fewer frames.
			Engine.FrameTime = 1.0f;
			Time.fixedDeltaTime = 1.0f;
			try
			{
				Driver.Wait(seconds);
			}
			finally
			{
				Engine.FrameTime = frame;
				Time.fixedDeltaTime = step;
			}
		}

		[Fact]
		public void LostBallsComeOffAndAFreeBallComesBack()
		{
			PlayMenu.Open();
			// A full stock of 10 shows no refill countdown, so its text is null.
			Assert.Equal("10", Driver.TextOf("OwnedBallsValue"));
			Assert.Null(Driver.TextOf("BallsReplenish"));

			// A Survival round with one miss, left from the pause menu.
			PlayMenu.TapAndWait("PlayGame");
			// These taps, waits and the swipe are timed to give exactly one missed throw, which
			// the LostBalls check confirms; changing them can change that count.
			Driver.Wait(0.5f);
			Driver.Tap(240, 400);
			Driver.Wait(3.5f);
			Driver.Tap(240, 400);
			Driver.Wait(0.5f);
			Driver.Swipe(240, 102, 240, 202, 0.3f);
			Driver.Wait(4.0f);
			Assert.Equal(1, Settings.Statistics.LostBalls);
			PlayMenu.TapAndWait("Pause");
			PlayMenu.TapAndWait("Quit");
			Driver.Wait(0.5f);
			Assert.Equal("PlayMenu", PlayMenu.Panel());

			// The miss leaves 9 balls and a 300-second countdown. Waiting those 300 seconds brings
			// the tenth ball back and removes the countdown.
			Assert.Equal("9", Driver.TextOf("OwnedBallsValue"));
			Assert.Equal("300", Driver.TextOf("BallsReplenish"));
			WaitLong(300.0f);
			Assert.Equal("10", Driver.TextOf("OwnedBallsValue"));
			Assert.Null(Driver.TextOf("BallsReplenish"));
		}

		[Fact]
		public void FreeBallsCatchUpToTheMaximumOutsideRounds()
		{
			PlayMenu.Open();
			BallManager balls = BallManager.Instance;
			// This is eight below the cap of 10, so a full 300-second period starts.
			balls.OwnedBalls.Value = 2;
			Assert.Equal(300.0f, balls.ReplenishIn, 1);

			// None come back during a round; afterwards every period passed counts.
			balls.InGame = true;
			// The 1000 seconds pay nothing during the round. Once InGame is false they count as 3
			// whole periods (2 + 3 = 5), and the 100 seconds left over leave 200 on the timer,
			// which the extra 0.1-second wait lowers slightly.
			WaitLong(1000.0f);
			Assert.Equal(2, balls.OwnedBalls.Value);
			balls.InGame = false;
			Driver.Wait(0.1f);
			Assert.Equal(5, balls.OwnedBalls.Value);
			Assert.InRange(balls.ReplenishIn, 199.0f, 200.0f);

			// Never past the free maximum; above it nothing counts down.
			WaitLong(3000.0f);
			Assert.Equal(10, balls.OwnedBalls.Value);
			// At 15, above the cap, two periods pass with no change and no countdown text.
			balls.OwnedBalls.Value = 15;
			WaitLong(600.0f);
			Assert.Equal(15, balls.OwnedBalls.Value);
			Assert.Null(Driver.TextOf("BallsReplenish"));
		}

		[Fact]
		public void SurvivalTakesOneBagAndTheBiggestBagHidesTheOffer()
		{
			PlayMenu.Open();
			BallManager balls = BallManager.Instance;
			// From a full stock Survival takes 5 and Arcade 10; with only 3 owned, Survival gets
			// those 3.
			Assert.Equal(5, balls.GetBalls(Settings.GameTypes.Survival));
			Assert.Equal(10, balls.GetBalls(Settings.GameTypes.Arcade));
			balls.OwnedBalls.Value = 3;
			Assert.Equal(3, balls.GetBalls(Settings.GameTypes.Survival));
			Assert.NotNull(Driver.Find("BagPlus"));

			// A stored bag index of 9 is read back as 2, the largest bag, so BagSize equals
			// MaxBagSize and the BagPlus offer is gone after a frame.
			PlayerPrefs.SetInt("bag_index", 9);
			Assert.Equal(2, balls.BagIndex);
			Assert.Equal(balls.MaxBagSize, balls.BagSize.Value);
			Driver.Wait(0.1f);
			Assert.Null(Driver.Find("BagPlus"));

			// The bag shows in Survival only.
			PlayMenu.TapAndWait("GameMode");
			Assert.Null(Driver.Find("BuyBag"));
		}

		[Fact]
		public void TapjoyPointsTurnIntoBallsOnce()
		{
			// Points awarded before the menu opens are turned into balls at start: 10 + 7 = 17.
			TapjoyPlugin.TestAwardPoints(7);
			PlayMenu.Open();
			Assert.Equal("17", Driver.TextOf("OwnedBallsValue"));

			// The plugin reports the fetched increase as earned: the points are not credited again.
			Action<int> earned = (Action<int>)typeof(TapjoyPlugin).GetField("tapPointsEarned", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			earned(7);
			Driver.Wait(1.0f);
			Assert.Equal(17, BallManager.Instance.OwnedBalls.Value);

			// The balance is spent: a new start finds nothing more.
			PlayMenu.Open();
			Driver.Wait(1.0f);
			Assert.Equal(17, BallManager.Instance.OwnedBalls.Value);
		}

		[Fact]
		public void InvitingThreeFriendsWithOneRewardLeftPaysOneAndHidesTheOffer()
		{
			// With one invite already counted, the offer shows 5 balls. Three recipients pay those
			// 5 only once (10 to 15) and raise the count by one, to 2, which hides the offer.
			GameFacebook.NumInvitesMade.Value = 1;
			PlayMenu.Open();
			Assert.Equal("5", Driver.TextOf("InviteRewardText"));

			FB.TestRecipients = new string[] { "ann", "bob", "cat" };
			PlayMenu.TapAndWait("InvitePressed");
			Assert.Equal(15, BallManager.Instance.OwnedBalls.Value);
			Assert.Equal(2, GameFacebook.NumInvitesMade.Value);
			Assert.Null(Driver.Find("InviteReward"));
		}

		[Fact]
		public void InviteRewardsNeedRecipientsAndComeBackAfterTwelveHours()
		{
			PlayMenu.Open();

			// A cancelled request pays nothing; one friend of two rewards leaves the offer up.
			PlayMenu.TapAndWait("InvitePressed");
			Assert.Equal(10, BallManager.Instance.OwnedBalls.Value);
			FB.TestRecipients = new string[] { "ann" };
			PlayMenu.TapAndWait("InvitePressed");
			Assert.Equal(15, BallManager.Instance.OwnedBalls.Value);
			Assert.NotNull(Driver.Find("InviteReward"));

			// Hidden while the invites ran out under 12 hours ago; then a new window, its count cleared.
			InvitesRanOutHoursAgo(11);
			Driver.Wait(0.1f);
			Assert.Null(Driver.Find("InviteReward"));
			InvitesRanOutHoursAgo(13);
			Driver.Wait(0.1f);
			Assert.NotNull(Driver.Find("InviteReward"));
			Assert.Equal(0, GameFacebook.NumInvitesMade.Value);
		}

		/// <summary>
		/// Writes the moment that many hours before now, in UTC, as DateTime ticks in
		/// invariant-culture digits under invite_reset_time, which these tests use to move the
		/// 12-hour window.
		/// </summary>
		static void InvitesRanOutHoursAgo(int hours)
		{
			long ticks = DateTime.UtcNow.AddHours(-hours).Ticks;
			PlayerPrefs.SetString("invite_reset_time", ticks.ToString(CultureInfo.InvariantCulture));
		}

		[Fact]
		public void TheLikePopupPaysItsGoldOnce()
		{
			PlayMenu.Open();
			PlayMenu.TapAndWait("Like");
			Assert.Equal("Facebook_popup", PlayMenu.Panel());
			// The reward is shown with a thousands separator.
			Assert.Equal("1,000", Driver.TextOf("Facebook_popupGoldText"));
			PlayMenu.TapAndWait("Ok");
			Assert.Equal("PlayMenu", PlayMenu.Panel());
			// Ok pays the 1000 into TotalEarnings, sets Liked and opens the like page through
			// Engine.
			Assert.Equal(1000, Settings.TotalEarnings);
			Assert.True(Settings.Liked);
			Assert.Equal("http://127.0.0.1:5080/facebook", Engine.LastUrl);

			// The like button takes turns with the rate popup.
			PlayMenu.TapAndWait("Like");
			Assert.Equal("Rate_reward", PlayMenu.Panel());
			PlayMenu.TapAndWait("NotNow");
			PlayMenu.TapAndWait("Like");
			PlayMenu.TapAndWait("Ok");
			Assert.Equal(1000, Settings.TotalEarnings);
		}

		[Fact]
		public void NotNowStampsTheTimeAndLeavesTheRewardForLater()
		{
			PlayMenu.Open();
			PlayMenu.TapAndWait("Like");
			PlayMenu.TapAndWait("NotNow");
			PlayMenu.TapAndWait("Like");
			PlayMenu.TapAndWait("NotNow");
			// Declining both popups stamps both times in prefs and pays nothing.
			Assert.NotNull(PlayerPrefs.GetString("timestamp_liked", null));
			string stamp = PlayerPrefs.GetString("timestamp_rated", null);
			Assert.NotNull(stamp);
			Assert.Equal(0, Settings.TotalEarnings);
			Assert.False(Settings.Rated);

			// Two more taps bring the rate popup round again. Accepting it pays 1000, sets Rated
			// and stamps a time no earlier than the first one.
			PlayMenu.TapAndWait("Like");
			PlayMenu.TapAndWait("NotNow");
			PlayMenu.TapAndWait("Like");
			Assert.Equal("Rate_reward", PlayMenu.Panel());
			PlayMenu.TapAndWait("Ok");
			Assert.Equal(1000, Settings.TotalEarnings);
			Assert.True(Settings.Rated);
			Assert.True(DateTime.Parse(PlayerPrefs.GetString("timestamp_rated", null)) >= DateTime.Parse(stamp));
		}
	}
}
