/*
 * Builds the score screen scene. RegisterScores files Scores under "Scores Scene", and Scores lays
 * out a root that holds a camera, a FrontEndPanelManager and ScoreMenusScript, then adds a score
 * panel and a rate panel. Each stats row comes from Row, and its EarningsItem is stored into a
 * named field of the script through Set. The count-in clip ends in an event. getPanels is called
 * last, once both panels and their children exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	/// <summary>
	/// The score screen after a round: the earnings and stats rows, the share bonus, and the
	/// buttons of ScoreMenusScript, under one panel manager.
	/// </summary>
	public static partial class Scenes
	{
		static partial void RegisterScores(Dictionary<string, Action> builders)
		{
			// Dictionary.Add throws on a duplicate key, so registering this scene twice fails
			// instead of replacing the builder.
			builders.Add("Scores Scene", Scores);
		}

		static void Scores()
		{
			GameObject root = Make("Scores", (Transform)null, 0, 0);
			Camera cam = UICamera("ScoresCamera", root.transform, 4.0f);
			FrontEndPanelManager manager = root.AddComponent<FrontEndPanelManager>();
			ScoreMenusScript script = root.AddComponent<ScoreMenusScript>();

			FrontEndPanel scores = Panel<FrontEndPanel>("ScorePanel", root.transform);
			Label("ScoresTitle", scores.transform, 0, 3.5f, "sc_title");
			Set(script, "m_hoopsEarnings", Row("HoopsEarnings", scores.transform, 2.9f, "sc_hoops", 10, true, true));
			Set(script, "m_threePoitnersEarnings", Row("ThreePointersEarnings", scores.transform, 2.5f, "sc_three_pointers", 25, true, true));
			Set(script, "m_reboundEarnings", Row("ReboundEarnings", scores.transform, 2.1f, "sc_rebounds", 5, true, true));
			Set(script, "m_perfectEarnings", Row("PerfectEarnings", scores.transform, 1.7f, "sc_perfects", 20, true, true));
			// The game and total rows pass valuePerUnit 0 and quantity false, so they get a gold
			// text but no count text.
			Set(script, "m_gameEarnings", Row("GameEarnings", scores.transform, 1.3f, "sc_game_earnings", 0, false, true));
			Set(script, "m_totalEarnings", Row("TotalEarnings", scores.transform, 0.9f, "sc_total_earnings", 0, false, true));
			// The rows from here down pass earnings false, so they get a count text but no gold
			// text.
			Set(script, "m_shots", Row("Shots", scores.transform, 0.4f, "sc_shots", 0, true, false));
			Set(script, "m_hoops", Row("Hoops", scores.transform, 0.0f, "sc_hoops_scored", 0, true, false));
			EarningsItem success = Row("Success", scores.transform, -0.4f, "sc_success", 0, true, false);
			// Success is the only row given units, with m_units set to "%".
			Set(success, "m_units", "%");
			Set(script, "m_success", success);
			Set(script, "m_ballsUsed", Row("BallsUsed", scores.transform, -0.8f, "sc_balls_used", 0, true, false));
			Set(script, "m_score", Row("Score", scores.transform, -1.2f, "sc_score", 0, true, false));

			// The share bonus badge shows once the rows have counted in (the clip's end event).
			GameObject bonus = Make("BonusRoot", scores.transform, 0, -1.65f);
			bonus.SetActive(false);
			Set(script, "m_bonusRoot", bonus.transform);
			Set(script, "m_shareBonus", GoldBox("ShareBonus", bonus.transform, 0, 0, cam, "sc_share_bonus"));

			AnimationClip countIn = Clip("scores_in", 1.0f);
			// The event's time of 1.0 equals the clip's length, so OnScoresComplete fires as the
			// count-in ends. Unity sends it to the components on root, which is where
			// ScoreMenusScript sits.
			countIn.AddEvent(new AnimationEvent() { functionName = "OnScoresComplete", time = 1.0f });
			root.AddComponent<Animation>().clip = countIn;

			// Only HiScores is stored on the script. The other four buttons are built without
			// being assigned to a field.
			Button("Share", scores.transform, -1.2f, -2.15f, "sc_share");
			Set(script, "m_socialButton", Button("HiScores", scores.transform, 1.2f, -2.15f, "fe_hiscores"));
			Button("PlayAgain", scores.transform, -1.2f, -2.75f, "sc_play_again");
			Button("Quit", scores.transform, 1.2f, -2.75f, "sc_quit");
			Button("PurchaseContinue", scores.transform, 0, -3.35f, "sc_continue");

			FrontEndPanel rate = Panel<FrontEndPanel>("RatePanel", root.transform);
			Label("RateText", rate.transform, 0, 1.0f, "sc_rate_text");
			Button("Ok", rate.transform, 0, 0, "sc_ok");
			Button("Back", rate.transform, 0, -0.8f, "fe_back");

			manager.getPanels();
		}

		/// <summary>One row: its title, and the quantity and gold texts it shows.</summary>
		static EarningsItem Row(string name, Transform parent, float y, string key, int valuePerUnit, bool quantity, bool earnings)
		{
			// The row sits at (0, y) under the panel. Its title, count and gold texts sit at x
			// offsets -1.2, 0.6 and 1.6 from it, and the count and gold texts start empty.
			GameObject go = Make(name, parent, 0, y);
			Label(name + "Title", go.transform, -1.2f, 0, key);
			EarningsItem item = go.AddComponent<EarningsItem>();
			if(quantity)
			{
				Set(item, "m_quantityText", Text(name + "Count", go.transform, 0.6f, 0, string.Empty));
			}
			if(earnings)
			{
				Set(item, "m_earningsText", Text(name + "Gold", go.transform, 1.6f, 0, string.Empty));
			}
			Set(item, "m_valuePerUnit", valuePerUnit);
			return item;
		}
	}
}
