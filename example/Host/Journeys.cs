using System.Collections.Generic;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	/// <summary>
	/// The tutorials: two journey assets (Resources/Journeys, progress saved under their names), the
	/// persistent JourneyManager that holds them, and in the venue the tutorial items with their
	/// rules, the prompts they show and the journeys' completion listeners.
	/// </summary>
	public static partial class Scenes
	{
		const string Basics = "TutorialBasics";
		const string Modes = "TutorialModes";

		static partial void FrontendJourneys(Transform root)
		{
			JourneyRoot();
		}

		/// <summary>
		/// The manager is a root object that keeps itself across loads; every scene that needs it
		/// holds one, and the copy made by a later load destroys itself.
		/// </summary>
		static void JourneyRoot()
		{
			JourneyManager manager = Make("JourneyManager", (Transform)null, 0, 0).AddComponent<JourneyManager>();
			Set(manager, "m_journeys", new List<Journey>() { LoadJourney(Basics), LoadJourney(Modes) });
		}

		static Journey LoadJourney(string name)
		{
			return (Journey)Resources.Load("Journeys/" + name);
		}

		/// <summary>
		/// The prompts sit in front of the HUD camera, on its layer, laid out in screen pixels. The
		/// first journey teaches the throw (its steps all in a first round); the second tells each
		/// mode once, and the multiplier's first level.
		/// </summary>
		static partial void VenueTutorials(Transform root, Camera hudCamera)
		{
			JourneyRoot();
			Journey basics = LoadJourney(Basics);
			Journey modes = LoadJourney(Modes);

			GameObject layer = Make("Tutorial", root, 0, 0);
			layer.transform.position = hudCamera.transform.position + hudCamera.transform.forward * 10.0f;

			// Where the ball sits on screen before a throw: the pointer and the highlight go there.
			Transform ballSpot = Make("TutorialBallSpot", layer.transform, 0, -300).transform;
			FESprite highlight = Sprite("TutorialHighlight", layer.transform, 0, -300, hudCamera);
			highlight.setSize(160, 160);
			highlight.renderer.sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
			TutorialHighlighter highlighter = highlight.gameObject.AddComponent<TutorialHighlighter>();

			PromptScript ballPrompt = Prompt("BallPrompt", layer.transform, -170, 150, hudCamera, ballSpot, highlighter);
			PromptScript tipPrompt = Prompt("TipPrompt", layer.transform, -170, 300, hudCamera, null, null);
			FESprite swipeHint = Sprite("SwipeHint", layer.transform, 0, -150, hudCamera);
			swipeHint.setSize(60, 120);
			swipeHint.gameObject.SetActive(false);

			Transform items = Make("TutorialItems", root, 0, 0).transform;
			TutorialItemScript welcome = Tip(items, basics, "tut_welcome", ballPrompt, 0, true, 50,
				Milestone("ShotsTaken", JourneyRuleOp.Equal, 0));
			welcome.GameObjects = new List<GameObject>() { swipeHint.gameObject };
			Tip(items, basics, "tut_scored", tipPrompt, 1, true, 100,
				Crumb("tut_welcome", JourneyRuleOp.GThan, 0),
				Milestone("HoopsScored", JourneyRuleOp.GEqual, 1),
				Milestone("LastShotScored", JourneyRuleOp.Equal, 1));
			Tip(items, basics, "tut_missed", tipPrompt, 2, false, 0,
				Crumb("tut_welcome", JourneyRuleOp.GThan, 0),
				Milestone("ShotsTaken", JourneyRuleOp.GThan, 0),
				Milestone("LastShotScored", JourneyRuleOp.NEqual, 1));

			Tip(items, modes, "tut_arcade", tipPrompt, 0, true, 0, Milestone("ArcadeMode", JourneyRuleOp.Equal, 1));
			Tip(items, modes, "tut_survival", tipPrompt, 0, true, 0, Milestone("SurvivalMode", JourneyRuleOp.Equal, 1));
			Tip(items, modes, "tut_25shots", tipPrompt, 0, true, 0, Milestone("TraditionalMode", JourneyRuleOp.Equal, 1));
			Tip(items, modes, "tut_levelup", tipPrompt, 1, false, 0, Milestone("LevelledUp", JourneyRuleOp.GEqual, 1));

			Completion(items, basics);
			Completion(items, modes);
			SetLayer(layer.transform, HudLayer);
		}

		/// <summary>
		/// A word-wrapped text on a plane that grows to fit it, a pointer turned towards the target,
		/// and a "tap to continue" line below; hidden until an item shows it, then scaled in.
		/// </summary>
		static PromptScript Prompt(string name, Transform parent, float x, float y, Camera cam, Transform target, TutorialHighlighter highlighter)
		{
			GameObject go = Make(name, parent, x, y, -1);
			FESprite plane = Sprite(name + "Plane", go.transform, 0, 0, cam);
			plane.Anchor = TextAnchor.UpperLeft;
			FESprite pointer = Sprite(name + "Pointer", go.transform, 0, 0, cam);
			pointer.setSize(40, 40);

			TextMesh text = Text(name + "Text", go.transform, 10, -10, string.Empty);
			text.anchor = TextAnchor.UpperLeft;
			text.characterSize = 24;
			WordWrapScript wrap = text.gameObject.AddComponent<WordWrapScript>();
			Set(wrap, "m_sheet", "Tutorials");
			Set(wrap, "m_lineWidth", 320.0f);

			TextMesh more = Label(name + "Continue", go.transform, 0, 0, "tut_continue");
			more.anchor = TextAnchor.LowerCenter;
			more.characterSize = 18;

			PromptScript prompt = go.AddComponent<PromptScript>();
			Set(prompt, "m_pointer", pointer);
			Set(prompt, "m_plane", plane);
			Set(prompt, "m_text", wrap);
			Set(prompt, "m_continueText", more);
			Set(prompt, "m_target", target);
			Set(prompt, "m_highlighter", highlighter);
			Set(prompt, "m_border", new Vector2(20, 50));
			go.AddComponent<ScaleFromScript>();
			go.SetActive(false);
			return prompt;
		}

		/// <summary>A modal tutorial step: shown once, when all its rules pass, until a tap.</summary>
		static TutorialItemScript Tip(Transform parent, Journey journey, string id, PromptScript prompt, int priority, bool mustSee, float progress, params JourneyRule[] rules)
		{
			TutorialItemScript item = Make(id, parent, 0, 0).AddComponent<TutorialItemScript>();
			item.Journey = journey;
			item.CrumbID = id;
			item.TextID = id;
			item.Prompt = prompt;
			item.Priority = priority;
			item.MustSee = mustSee;
			item.Progress = progress;
			item.Rules = new List<JourneyRule>(rules);
			foreach(JourneyRule rule in rules)
			{
				if(rule.RuleType == JourneyRule.JourneyRuleType.Method)
				{
					rule.MethodComponent = item;
				}
			}
			return item;
		}

		/// <summary>A rule on one of TutorialItemScript's milestone methods (set on the item itself).</summary>
		static JourneyRule Milestone(string method, JourneyRuleOp op, int value)
		{
			JourneyRule rule = new JourneyRule();
			rule.RuleType = JourneyRule.JourneyRuleType.Method;
			rule.MethodName = method;
			rule.Operand = op;
			rule.DesiredValue = value;
			return rule;
		}

		/// <summary>A rule on how often a step of the active journey was shown.</summary>
		static JourneyRule Crumb(string id, JourneyRuleOp op, int value)
		{
			JourneyRule rule = new JourneyRule();
			rule.RuleType = JourneyRule.JourneyRuleType.Crumb;
			rule.CrumbID = id;
			rule.Operand = op;
			rule.DesiredValue = value;
			return rule;
		}

		/// <summary>A journey is done once all its must-see steps were shown.</summary>
		static void Completion(Transform parent, Journey journey)
		{
			JourneyComplete complete = Make(journey.name + "Complete", parent, 0, 0).AddComponent<JourneyComplete>();
			complete.Journey = journey;
		}
	}
}
