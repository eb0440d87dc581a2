using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Localised text: the language sheets, the translators that read them, the text assets.</summary>
	public class TextTests : GameTest
	{
		/// <summary>The translated labels on screen still showing their key.</summary>
		static List<string> Untranslated()
		{
			List<string> keys = new List<string>();
			foreach(TextMesh mesh in Driver.Texts())
			{
				TextTranslateScript label = mesh.GetComponent<TextTranslateScript>();
				if(label != null && mesh.text == label.m_key)
				{
					keys.Add(mesh.name + ": " + label.m_key);
				}
			}
			return keys;
		}

		[Fact]
		public void EveryScreenOfTheFrontEndShowsItsTextFromTheSheet()
		{
			Driver.Start();
			Driver.Wait(6.0f);
			Assert.Empty(Untranslated());
			Assert.Equal("Tap to begin", Driver.TextOf("TitleLogoText"));
			Driver.Tap("TitleLogo");
			Driver.Wait(0.5f);
			Assert.Equal("Play", Driver.TextOf("PlayText"));
			foreach(string screen in new string[] { "Options", "Help", "Play" })
			{
				Assert.True(Driver.Tap(screen));
				Driver.Wait(0.5f);
				Assert.Empty(Untranslated());
				Driver.Key(KeyCode.Escape);
				Driver.Wait(0.5f);
			}
			Driver.Tap("Help");
			Driver.Wait(0.5f);
			Assert.Equal("Swipe from the ball towards the hoop to shoot.\nScore in a row to raise your multiplier.", Driver.TextOf("HelpBody"));
		}

		[Fact]
		public void AMissingKeyOrSheetShowsTheKey()
		{
			Assert.Equal("Time's up!", TextTranslateScript.Translate("fe_times_up"));
			Assert.Equal("no_such_key", TextTranslateScript.Translate("no_such_key"));
			Assert.Equal(string.Empty, Language.Get(null));

			// Tutorial steps read their own sheet, not the default one.
			Assert.Equal("tut_arcade", Language.Get("tut_arcade"));
			TutorialItemScript step = new GameObject("Step").AddComponent<TutorialItemScript>();
			step.TextID = "tut_arcade";
			Assert.StartsWith("Arcade: score as many points", step.Description);
			Assert.Equal("fe_play", Language.Get("fe_play", "NoSuchSheet"));

			// The text asset of the mode names (read by the ranking cards and the hiscores menu) too.
			Assert.Equal("fe_survival", ((LocalizedTextAsset)Resources.Load("LocalizedText")).Translate("fe_survival"));
		}
	}
}
