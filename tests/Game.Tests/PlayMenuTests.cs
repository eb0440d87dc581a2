using AndroidStandIns;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The way to the play menu, and what tests of it share.</summary>
	static class PlayMenu
	{
		/// <summary>Starts the program and goes to the play menu as the player does.</summary>
		public static void Open()
		{
			Driver.Start();
			Driver.Wait(6.0f);
			// A start after an earlier one in the same run opens on the play menu itself.
			if(Driver.Tap("TitleLogo"))
			{
				Driver.Wait(0.3f);
				Driver.Tap("Play");
			}
			Driver.Wait(0.5f);
			Assert.Equal("PlayMenu", Panel());
		}

		public static string Panel()
		{
			return Driver.Find("Frontend").GetComponent<FrontEndPanelManager>().GoingToPanel.name;
		}

		public static void TapAndWait(string name)
		{
			Assert.True(Driver.Tap(name), name + " is not on screen");
			Driver.Wait(0.3f);
		}

		public static LocationLock Court(Settings.Courts court)
		{
			return Driver.Find("Court" + court).GetComponent<LocationLock>();
		}
	}

	public class PlayMenuTests : GameTest
	{
		[Fact]
		public void ChooseCourtAndModeThenPlayOpensTheVenue()
		{
			using(Server.StubServer server = StartServer())
			{
				string[] names = { "Ann", "Bob", "Sam", "Cat", "Dan", "Eve" };
				for(int i = 0; i < names.Length; i++)
				{
					// The player (on this device) is Sam.
					Player(names[i] == "Sam" ? SystemInfo.deviceUniqueIdentifier : names[i], names[i], "survival_leaderboard", 900 - 100 * i);
				}
				Player("Zed", "Zed", "arcade_leaderboard", 1234);
				PlayMenu.Open();

				// Survival's top five, the player (named Sam) third and highlighted.
				Until(() => Driver.TextOf("ScoreName3") == "Sam");
				Assert.Equal("Ann", Driver.TextOf("ScoreName1"));
				Assert.Equal("900", Driver.TextOf("ScoreValue1"));
				Assert.Equal("Dan", Driver.TextOf("ScoreName5"));
				Assert.Equal("HiScoreHighlight", Driver.Find("ScoreName3").renderer.sharedMaterial.name);
				Assert.Equal("HiScoreItem", Driver.Find("ScoreName2").renderer.sharedMaterial.name);

				// Yard is locked: the unlock button shows instead of play.
				PlayMenu.TapAndWait("Right");
				Assert.Equal(Settings.Courts.Yard, Settings.Court);
				Assert.NotNull(Driver.Find("UnLock"));
				Assert.Null(Driver.Find("PlayGame"));
				PlayMenu.TapAndWait("Left");
				Assert.Equal(Settings.Courts.Gym, Settings.Court);
				Assert.Null(Driver.Find("Left"));

				PlayMenu.TapAndWait("GameMode");
				Assert.Equal(Settings.GameTypes.Arcade, Settings.GameType);
				Assert.Equal("Arcade: score all you can before the clock runs out.", Driver.TextOf("Info"));
				Until(() => Driver.TextOf("ScoreName1") == "Zed");
				Assert.Equal("1,234", Driver.TextOf("ScoreValue1"));
				PlayMenu.TapAndWait("GameMode");
				Assert.Equal(Settings.GameTypes.Traditional, Settings.GameType);
				Assert.StartsWith("25 Shots", Driver.TextOf("Info"));
				PlayMenu.TapAndWait("GameMode");
				Assert.Equal(Settings.GameTypes.Survival, Settings.GameType);

				// A Survival round takes one bag of the owned balls.
				PlayMenu.TapAndWait("PlayGame");
				Driver.Wait(0.3f);
				Assert.Equal("Gym Scene", Application.loadedLevelName);
				Assert.Equal(5, Settings.NumLives.Value);
				// The menu is gone: a late answer of the games wall no longer reaches it.
				Assert.Null(CyraRel.GamesWall.OnGamesLoaded);
			}
		}

		[Fact]
		public void UnlockACourtWithGoldAndItStaysUnlocked()
		{
			Settings.TotalEarnings = 1500;
			PlayMenu.Open();
			PlayMenu.TapAndWait("Right");
			PlayMenu.TapAndWait("CourtYard");
			Assert.Equal("PurchasePopup", PlayMenu.Panel());
			Assert.Equal("Yard", Driver.TextOf("PurchaseTitle"));
			Assert.Equal("1,000", Driver.TextOf("PurchasePriceText"));

			PlayMenu.TapAndWait("UnlockWithCoins");
			Assert.Equal("PlayMenu", PlayMenu.Panel());
			Assert.Equal(500, Settings.TotalEarnings);
			Assert.Equal(2.0f, Settings.PlayerLevel);
			Assert.NotNull(Driver.Find("PlayGame"));

			// Started again, the menu comes back to the Yard, open.
			PlayMenu.Open();
			Assert.Equal(Settings.Courts.Yard, Settings.Court);
			Assert.False(PlayMenu.Court(Settings.Courts.Yard).Locked);
			Assert.NotNull(Driver.Find("PlayGame"));
		}

		[Fact]
		public void LockedCourtsOpenOnlyForTheFullPriceOrAPaidPurchase()
		{
			Settings.TotalEarnings = 999;
			PlayMenu.Open();
			Assert.False(PlayMenu.Court(Settings.Courts.Gym).Locked);
			LocationLock yard = PlayMenu.Court(Settings.Courts.Yard);
			Assert.True(yard.Locked);

			// Too little gold: no gold button, and buying with it does nothing.
			PlayMenu.TapAndWait("Right");
			PlayMenu.TapAndWait("CourtYard");
			Assert.Null(Driver.Find("UnlockWithCoins"));
			Assert.False(yard.BuyWithCoins());

			// The store takes no payment: the buy fails and the court stays locked.
			PlayMenu.TapAndWait("UnlockPurchase");
			Assert.Equal("PlayMenu", PlayMenu.Panel());
			Assert.True(yard.Locked);
			Assert.Equal(999, Settings.TotalEarnings);

			// A purchase the store grants unlocks it, paying its level points, not gold.
			GoogleBilling.TestGrant(Scenes.YardProductId);
			PlayMenu.TapAndWait("CourtYard");
			PlayMenu.TapAndWait("UnlockPurchase");
			Assert.False(yard.Locked);
			Assert.Equal(999, Settings.TotalEarnings);
			Assert.Equal(2.0f, Settings.PlayerLevel);
			Assert.NotNull(Driver.Find("PlayGame"));
		}

		[Fact]
		public void PurchasesOwnedAtStartUnlockTheirCourts()
		{
			GoogleBilling.TestGrant(Scenes.ParkProductId);
			PlayMenu.Open();
			Assert.False(PlayMenu.Court(Settings.Courts.Park).Locked);
			Assert.True(PlayMenu.Court(Settings.Courts.OuterSpace).Locked);
			Assert.True(PlayMenu.Court(Settings.Courts.Yard).Locked);
		}

		/// <summary>Nothing in the game leads to the level menu; the panel manager is sent there.</summary>
		[Fact]
		public void LevelArenaAndPreGameMenusSetSkillCourtAndIcons()
		{
			PlayMenu.Open();
			Driver.Find("Frontend").GetComponent<FrontEndPanelManager>().gotoPanel("LevelMenu");
			Driver.Wait(0.3f);
			PlayMenu.TapAndWait("Amateur");
			Assert.Equal(Settings.SkillLevels.Amateur, Settings.SkillLevel);
			Assert.Equal("ArenaMenu", PlayMenu.Panel());
			PlayMenu.TapAndWait("Park");
			Assert.Equal(Settings.Courts.Park, Settings.Court);
			Assert.Equal("PreGameMenu", PlayMenu.Panel());
			Assert.Equal("IconSurvival", Driver.Find("ModeIcon").renderer.sharedMaterial.name);
			Assert.Equal("IconAmateur", Driver.Find("SkillIcon").renderer.sharedMaterial.name);
			Assert.Equal("IconPark", Driver.Find("VenueIcon").renderer.sharedMaterial.name);
			PlayMenu.TapAndWait("Play");
			Driver.Wait(0.3f);
			Assert.Equal("Park Scene", Application.loadedLevelName);
		}
	}
}
