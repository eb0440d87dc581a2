/*
 * Checks how profile slots are named, kept in PlayerPrefs and read back, reaching them through the
 * title, Options and Profiles screens. One test names a free slot with the on-screen keyboard,
 * then resets statics while keeping prefs, as a restart would, and selects the slot again. The
 * other writes prefs keys before UserProfile.initialise reads them.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ProfileTests : GameTest
	{
		static void OpenProfiles()
		{
			Driver.Start();
			Driver.Wait(6.0f);
			Assert.True(Driver.Tap("TitleLogo"));
			Driver.Wait(0.2f);
			Assert.True(Driver.Tap("Options"));
			Driver.Wait(0.2f);
			Assert.True(Driver.Tap("Profiles"));
			Driver.Wait(0.2f);
			Assert.Contains("panel: ProfileSelect", Driver.Show());
		}

		[Fact]
		public void AFreeProfileIsNamedAndKeptAfterARestart()
		{
			OpenProfiles();
			Assert.Equal("free slot", Driver.TextOf("Profile2Name"));
			Assert.True(Driver.Tap("Profile2"));
			Assert.Equal("Profile 2", Engine.Keyboard.text);

			// The label follows the typing while the keyboard is open.
			Engine.Keyboard.text = "An";
			// One frame lets the label pick up the changed keyboard text before it is read.
			Engine.Frame();
			Assert.Equal("An", Driver.TextOf("Profile2Name"));
			Assert.Contains("panel: ProfileSelect", Driver.Show());

			Assert.True(Driver.Type("Ann"));
			Driver.Wait(0.2f);
			Assert.Contains("panel: MainMenu", Driver.Show());

			// A restart: the game's statics as at load; the prefs file is kept.
			ResetStatics();
			OpenProfiles();
			Assert.Equal("Ann", Driver.TextOf("Profile2Name"));
			Assert.Equal("free slot", Driver.TextOf("Profile1Name"));
			Assert.True(Driver.Tap("Profile2"));
			Driver.Wait(0.2f);
			// A slot that already has a name is chosen at once, with no keyboard.
			Assert.Null(Engine.Keyboard);
			Assert.Contains("panel: MainMenu", Driver.Show());
			Assert.Equal("Ann", UserProfile.current.name);
		}

		[Fact]
		public void ProfilesLoadByTheirSlotAndSaveUnderTheirStoredId()
		{
			// These keys are written before initialise reads them: an available flag of 0 marks
			// slot 3 as taken, while slot 0, with no keys, stays available.
			PlayerPrefs.SetInt("profile3_available", 0);
			PlayerPrefs.SetString("profile3_name", "Bo");
			PlayerPrefs.SetInt("profile4_id", 1);
			UserProfile.initialise();
			Assert.Equal(5, UserProfile.profiles.Length);
			Assert.False(UserProfile.profiles[3].bAvailable);
			Assert.Equal("Bo", UserProfile.profiles[3].name);
			Assert.True(UserProfile.profiles[0].bAvailable);

			// Slot 4 read a stored id of 1, so it saves over profile 1's keys.
			UserProfile.profiles[4].name = "Cy";
			UserProfile.profiles[4].Save();
			Assert.Equal("Cy", PlayerPrefs.GetString("profile1_name"));
			Assert.False(PlayerPrefs.HasKey("profile4_name"));
		}
	}
}
