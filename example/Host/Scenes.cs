using System;
using System.Collections.Generic;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	/// <summary>
	/// The scenes of the build, made in code as their scene files would hold them.
	/// Application.LoadLevel hands the name here; an unknown name returns false.
	/// </summary>
	public static partial class Scenes
	{
		public const string First = "Startup Scene";

		/// <summary>
		/// The partial Register methods add further scenes to this map in the static constructor. A
		/// duplicate scene name makes Dictionary.Add throw there, which fails the type's
		/// initialiser on its first use.
		/// </summary>
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>()
		{
			{ "Startup Scene", Startup },
			{ "Frontend Scene", Frontend },
		};

		static Scenes()
		{
			// A partial method with no implementing part compiles to nothing, so a game part that
			// is left out is skipped rather than causing an error.
			RegisterVenues(s_builders);
			RegisterScores(s_builders);
		}

		// Each part of the game adds its scenes and its front-end panels in a file of its own.
		static partial void RegisterVenues(Dictionary<string, Action> builders);
		static partial void RegisterScores(Dictionary<string, Action> builders);
		static partial void FrontendServices(Transform root);
		static partial void FrontendSocial(Transform root, Camera cam);
		static partial void FrontendJourneys(Transform root);
		static partial void FrontendPlay(Transform root, Camera cam);
		static partial void FrontendRewards(Transform root, Camera cam);
		static partial void FrontendProfiles(Transform root, Camera cam);
		static partial void VenueTutorials(Transform root, Camera hudCamera);

		public static bool Build(string name)
		{
			Action build;
			// An unknown name builds nothing.
			if(!s_builders.TryGetValue(name, out build))
			{
				return false;
			}
			build();
			return true;
		}

		/// <summary>The startup screens: a splash, then the studio logo, then the front end.</summary>
		static void Startup()
		{
			GameObject root = Make("Startup", (Transform)null, 0, 0);
			UICamera("StartupCamera", root.transform, 4.0f);

			GameObject splash = Make("Splash", root.transform, 0, 0);
			Label("SplashText", splash.transform, 0, 0, "startup_splash");

			GameObject logo = Make("StudioLogo", root.transform, 0, 0);
			Label("StudioLogoText", logo.transform, 0, 0, "startup_studio");
			logo.AddComponent<CyraRelLogoScript>();

			StartupScreensScript screens = root.AddComponent<StartupScreensScript>();
			// Every entry is built by Entry with m_skippable set to true. Here the splash gets 2.0
			// and the logo 3.0 as m_duration.
			screens.m_sequence = new StartupScreensScript.StartUpSequence[]
			{
				Entry(splash, 2.0f),
				Entry(logo, 3.0f),
			};
		}

		static StartupScreensScript.StartUpSequence Entry(GameObject go, float duration)
		{
			StartupScreensScript.StartUpSequence entry = new StartupScreensScript.StartUpSequence();
			entry.m_gameObject = go;
			entry.m_duration = duration;
			entry.m_skippable = true;
			return entry;
		}

		/// <summary>
		/// The front end: one panel manager over the menus, the gold counter and the licence line.
		/// </summary>
		static void Frontend()
		{
			GameObject root = Make("Frontend", (Transform)null, 0, 0);
			Camera cam = UICamera("FrontendCamera", root.transform, 4.0f);
			FrontEndPanelManager manager = root.AddComponent<FrontEndPanelManager>();
			FrontEndScript script = root.AddComponent<FrontEndScript>();
			script.licenceStatus = Text("LicenceStatus", root.transform, 0, -3.8f, string.Empty);

			// The field is named by a string, so renaming m_gold on FrontEndScript is not caught
			// when compiling.
			Set(script, "m_gold", GoldBox("Gold", root.transform, 0, 3.6f, cam, null));

			FrontEndPanel title = Panel<FrontEndPanel>("TitleMenu", root.transform);
			Button("TitleLogo", title.transform, 0, 0.5f, "fe_title");

			FrontEndPanel main = Panel<FrontEndPanel>("MainMenu", root.transform);
			MainMenuScript mainScript = main.gameObject.AddComponent<MainMenuScript>();
			Button("Play", main.transform, 0, 1.5f, "fe_play");
			Button("Options", main.transform, 0, 0.8f, "fe_options");
			Button("HiScores", main.transform, 0, 0.1f, "fe_hiscores");
			Button("Help", main.transform, 0, -0.6f, "fe_help");
			// Of the main menu buttons, only Like is kept on MainMenuScript.
			mainScript.likeButton = Button("Like", main.transform, -1.2f, -1.6f, "fe_like");
			Button("Rate", main.transform, 1.2f, -1.6f, "fe_rate");

			FrontEndPanel options = Panel<FrontEndPanel>("OptionsMenu", root.transform);
			Label("OptionsTitle", options.transform, 0, 2.5f, "fe_options");
			Button("Back", options.transform, 0, -2.5f, "fe_back");

			FrontEndPanel help = Panel<FrontEndPanel>("Help", root.transform);
			Label("HelpBody", help.transform, 0, 1.0f, "fe_help_text");
			Button("Back", help.transform, 0, -2.5f, "fe_back");

			FrontEndPanel quit = Panel<FrontEndPanel>("QuitMenu", root.transform);
			Label("QuitText", quit.transform, 0, 1.0f, "fe_quit_question");
			Button("QuitGame", quit.transform, 0, 0, "fe_yes");
			Button("Back", quit.transform, 0, -0.8f, "fe_no");

			// The partial builders run before getPanels, so every panel, theirs included, already
			// exists when it is called. Keep getPanels last.
			FrontendServices(root.transform);
			FrontendSocial(root.transform, cam);
			FrontendJourneys(root.transform);
			FrontendPlay(root.transform, cam);
			FrontendRewards(root.transform, cam);
			FrontendProfiles(root.transform, cam);
			manager.getPanels();
		}
	}
}
