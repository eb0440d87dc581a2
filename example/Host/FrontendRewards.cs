using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The popups the play menu opens: the one-time gold rewards for a like and for a rating,
		/// and the ball and bag offers.
		/// </summary>
		static partial void FrontendRewards(Transform root, Camera cam)
		{
			RewardPanel("Facebook_popup", root, cam, 0, "liked", "fe_like_reward_text");
			RewardPanel("Rate_reward", root, cam, 2, "rated", "fe_rate_reward_text");

			// Nothing in the game sells bags or balls: these only tell where balls come from.
			foreach(string name in new string[] { "BuyBagPopup", "BuyBallsPopup" })
			{
				FrontEndPanel offer = PlayPopup(name, root);
				Label(name + "Text", offer.transform, 0, 0.5f, name == "BuyBagPopup" ? "fe_buy_bag_text" : "fe_buy_balls_text");
				Button("Back", offer.transform, 0, -1.0f, "fe_back");
			}
		}

		/// <summary>
		/// A reward popup: its text, the gold it pays, OK (opens the page, pays once) and Not now.
		/// destination indexes RewardPopup's pages: 0 Facebook, 1 store, 2 rate, 3 Google+.
		/// </summary>
		static void RewardPanel(string name, Transform root, Camera cam, int destination, string eventName, string textKey)
		{
			FrontEndPanel panel = PlayPopup(name, root);
			Transform p = panel.transform;
			WordWrapScript text = Text(name + "Text", p, 0, 1.2f, string.Empty).gameObject.AddComponent<WordWrapScript>();
			Set(text, "m_lineWidth", 4.0f);
			GoldValue shadow = GoldBox(name + "GoldShadow", p, 0.03f, 0.17f, cam, null);
			GoldValue gold = GoldBox(name + "Gold", p, 0, 0.2f, cam, null);
			Button("Ok", p, 0, -0.6f, "fe_ok");
			Button("NotNow", p, 0, -1.3f, "fe_not_now");

			RewardPopup reward = panel.gameObject.AddComponent<RewardPopup>();
			// The field's enum type is private to RewardPopup.
			Set(reward, "m_url", System.Enum.ToObject(Get(reward, "m_url").GetType(), destination));
			Set(reward, "m_content", text);
			Set(reward, "m_gold", gold);
			Set(reward, "m_goldShadow", shadow);
			Set(reward, "m_contentId", textKey);
			Set(reward, "m_event", eventName);
			Set(reward, "m_reward", 1000);
		}
	}
}
