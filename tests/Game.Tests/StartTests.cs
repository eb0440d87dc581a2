/*
 * Drives one fresh start from the startup scene into the front end, checking that the gold label
 * shows the saved total with a digit separator, that Options and Help each lead back to the main
 * menu, and that Escape, once no panel history remains, opens the quit panel whose button requests
 * the quit.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void StartupScreensLeadToTheMainMenuAndNavigationWorks()
		{
			Settings.TotalEarnings = 1234;
			Driver.Start();
			Assert.Equal("Startup Scene", Application.loadedLevelName);
			// Six seconds of run time is enough for the startup screens to hand over to the front
			// end scene.
			Driver.Wait(6.0f);
			Assert.Equal("Frontend Scene", Application.loadedLevelName);
			Assert.Contains("panel: TitleMenu", Driver.Show());
			Assert.Equal("1,234", Driver.TextOf("GoldText"));

			Assert.True(Driver.Tap("TitleLogo"));
			Driver.Wait(0.2f);
			Assert.Contains("panel: MainMenu", Driver.Show());

			Assert.True(Driver.Tap("Options"));
			Driver.Wait(0.2f);
			Assert.Contains("panel: OptionsMenu", Driver.Show());

			Driver.Key(KeyCode.Escape);
			Driver.Wait(0.2f);
			Assert.Contains("panel: MainMenu", Driver.Show());

			Assert.True(Driver.Tap("Help"));
			Driver.Wait(0.2f);
			Assert.True(Driver.Tap("Back"));
			Driver.Wait(0.2f);
			Assert.Contains("panel: MainMenu", Driver.Show());

			// With the history spent, the back key asks to quit.
			Driver.Key(KeyCode.Escape);
			Driver.Wait(0.2f);
			Driver.Key(KeyCode.Escape);
			Driver.Wait(0.2f);
			Assert.Contains("panel: QuitMenu", Driver.Show());
			Assert.True(Driver.Tap("QuitGame"));
			Assert.True(Engine.QuitRequested);
		}
	}
}
