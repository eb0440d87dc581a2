using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Tutorials: journeys shown by rules during a round, a modal prompt per step, progress kept.</summary>
	public class TutorialTests : GameTest
	{
		public class Counter : MonoBehaviour
		{
			public int Value;
			public int Count(JourneyItem item) { return Value; }
		}

		static Journey NewJourney(string name)
		{
			Journey journey = ScriptableObject.CreateInstance<Journey>();
			journey.name = name;
			return journey;
		}

		/// <summary>A scene as the venue holds one: the manager, steps with their rules, completion listeners.</summary>
		static JourneyManager Scene(List<Journey> journeys, System.Action build)
		{
			Engine.BeginLoad();
			JourneyManager manager = new GameObject("JourneyManager").AddComponent<JourneyManager>();
			SceneKit.Set(manager, "m_journeys", journeys);
			build();
			Engine.EndLoad();
			return manager;
		}

		static TutorialItemScript Step(Journey journey, string id, int priority, params JourneyRule[] rules)
		{
			TutorialItemScript item = new GameObject(id).AddComponent<TutorialItemScript>();
			item.Journey = journey;
			item.CrumbID = id;
			item.Priority = priority;
			item.Rules = new List<JourneyRule>(rules);
			return item;
		}

		static JourneyRule Rule(JourneyRule.JourneyRuleType type, string name, JourneyRuleOp op, int value)
		{
			JourneyRule rule = new JourneyRule();
			rule.RuleType = type;
			rule.CrumbID = name;
			rule.MethodName = name;
			rule.Operand = op;
			rule.DesiredValue = value;
			return rule;
		}

		/// <summary>From the title to the first throw of a Survival round in the gym.</summary>
		static void StartRound()
		{
			PlayMenu.Open();
			Driver.Tap("PlayGame");
			Driver.Wait(3.0f);
			Driver.Tap(240, 400);
			Driver.Wait(4.0f);
		}

		/// <summary>Swipes from the ball: the length its throw wants, or a third of it.</summary>
		static void Shoot(bool score)
		{
			if(!Throw(score ? 1.0f : 1.0f / 3))
			{
				Driver.Wait(1.0f);
				return;
			}
			Driver.Wait(4.0f);
		}

		static void TapToContinue()
		{
			Driver.Tap(240, 600);
			Driver.Wait(0.5f);
		}

		[Fact]
		public void AFirstRoundTeachesTheThrowOnceThenTheNextJourneyTellsTheMode()
		{
			StartRound();
			Assert.StartsWith("Swipe up from the ball\ntowards the hoop", Driver.TextOf("BallPromptText"));
			Assert.Equal("Tap to continue", Driver.TextOf("BallPromptContinue"));
			Driver.Wait(2.0f);
			Assert.NotNull(Driver.TextOf("BallPromptText"));
			Assert.True(Driver.Find("TutorialHighlight").renderer.enabled);
			TapToContinue();
			Assert.Null(Driver.TextOf("BallPromptText"));
			Assert.False(Driver.Find("TutorialHighlight").renderer.enabled);

			// A hoop shows the next step; with both must-see steps seen the next journey is active.
			Shoot(true);
			Assert.StartsWith("Nice shot!", Driver.TextOf("TipPromptText"));
			TapToContinue();
			Assert.Equal("TutorialModes", JourneyManager.Instance.ActiveJourney.name);
			Assert.StartsWith("Survival: every miss", Driver.TextOf("TipPromptText"));
			TapToContinue();
			for(int i = 0; i < 20 && Application.loadedLevelName != "Scores Scene"; i++)
			{
				Shoot(false);
			}
			Assert.Equal("Scores Scene", Application.loadedLevelName);

			// After a restart (the game's statics as at load, the prefs kept), steps already seen stay
			// away: the round goes straight to the throw.
			ResetStatics();
			StartRound();
			Assert.Equal("Gym Scene", Application.loadedLevelName);
			Assert.Null(Driver.TextOf("BallPromptText"));
			Assert.Null(Driver.TextOf("TipPromptText"));
			Assert.StartsWith("ball:", Scenes.Aim());
		}

		[Fact]
		public void EachRuleOperatorComparesTheValueWithTheDesiredOne()
		{
			Journey journey = NewJourney("Ops");
			JourneyRule rule = Rule(JourneyRule.JourneyRuleType.Method, "Count", JourneyRuleOp.Equal, 2);
			Counter counter = null;
			TutorialItemScript item = null;
			JourneyManager manager = Scene(new List<Journey>() { journey }, () =>
			{
				counter = new GameObject("Counter").AddComponent<Counter>();
				rule.MethodComponent = counter;
				item = Step(journey, "step", 0, rule);
				item.OnceOnly = false;
			});

			// Values 1, 2 and 3 against a desired 2.
			var table = new Dictionary<JourneyRuleOp, string>()
			{
				{ JourneyRuleOp.Equal, "-+-" }, { JourneyRuleOp.NEqual, "+-+" },
				{ JourneyRuleOp.LThan, "+--" }, { JourneyRuleOp.LEqual, "++-" },
				{ JourneyRuleOp.GThan, "--+" }, { JourneyRuleOp.GEqual, "-++" },
			};
			foreach(KeyValuePair<JourneyRuleOp, string> row in table)
			{
				rule.Operand = row.Key;
				for(int value = 1; value <= 3; value++)
				{
					counter.Value = value;
					manager.CloseModal();
					manager.UpdateItems();
					Assert.True((row.Value[value - 1] == '+') == (manager.ActiveModal == item), row.Key + " " + value);
				}
			}

			// A method the component does not have fails the step.
			rule.MethodName = "NoSuchMilestone";
			rule.Method = null;
			manager.CloseModal();
			manager.UpdateItems();
			Assert.Null(manager.ActiveModal);
		}

		[Fact]
		public void AJourneyCompletesWhenItsMustSeeStepsWereShownAndStaysSoAfterARestart()
		{
			Journey first = NewJourney("First");
			Journey second = NewJourney("Second");
			TutorialItemScript a1 = null, a2 = null, b1 = null;
			JourneyManager manager = Scene(new List<Journey>() { first, second }, () =>
			{
				a1 = Step(first, "a1", 0);
				a2 = Step(first, "a2", 1, Rule(JourneyRule.JourneyRuleType.Crumb, "a1", JourneyRuleOp.GThan, 0));
				TutorialItemScript optional = Step(first, "a3", 2, Rule(JourneyRule.JourneyRuleType.Crumb, "never", JourneyRuleOp.GThan, 0));
				optional.MustSee = false;
				b1 = Step(second, "b1", 0);
				new GameObject("FirstComplete").AddComponent<JourneyComplete>().Journey = first;
				new GameObject("SecondComplete").AddComponent<JourneyComplete>().Journey = second;
			});
			Assert.Same(first, manager.ActiveJourney);

			// One modal at a time, lowest priority first; a step shown once does not come back.
			manager.UpdateItems();
			Assert.Same(a1, manager.ActiveModal);
			manager.CloseModal();
			manager.UpdateItems(false, 0);
			Assert.Same(a2, manager.ActiveModal);
			manager.CloseModal();

			// Both must-see steps seen: the journey is done and the next one shows its first step.
			manager.UpdateItems(false, -1);
			Assert.True(first.IsComplete);
			Assert.Same(second, manager.ActiveJourney);
			Assert.Same(b1, manager.ActiveModal);
			manager.CloseModal();
			manager.Save();
			Assert.Equal(1, PlayerPrefs.GetInt("First_complete", 0));
			manager.Reset();
			Assert.Equal(1, first.CrumbCount("a1"));

			// A fresh start loads the progress saved under each journey's name.
			Engine.Reset();
			Journey second2 = NewJourney("Second");
			TutorialItemScript b1Again = null;
			manager = Scene(new List<Journey>() { NewJourney("First"), second2 }, () =>
			{
				b1Again = Step(second2, "b1", 0);
			});
			Assert.Same(second2, manager.ActiveJourney);
			Assert.Equal(1, second2.CrumbCount("b1"));
			manager.UpdateItems();
			Assert.Null(manager.ActiveModal);
		}
	}
}
