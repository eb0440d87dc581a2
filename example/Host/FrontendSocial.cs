using System.Collections.Generic;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class Scenes
	{
		// The game's names for its boards and achievements; the platform knows them by its own ids.
		static readonly string[] s_socialNames =
		{
			"arcade_leaderboard", "survival_leaderboard", "25shots_leaderboard",
			"ach_1000_hoops", "ach_ton_up", "ach_perfect_25", "ach_hiscore_arcade", "ach_hiscore_survival",
			"ach_five_streak", "ach_ten_streak", "ach_three_pinter", "ach_training",
			"ach_rank_arcade", "ach_rank_survival", "ach_rank_shots", "ach_top_arcade", "ach_top_survival", "ach_top_shots",
		};

		/// <summary>
		/// The online services (the Google Play social platform and the Azure leaderboards, both
		/// persistent root objects) and the GooglePlay panel, which the play menu's hiscores button
		/// opens: sign in / out, the platform's leaderboards and achievements, a ranking card, and
		/// the rate / like / +1 pages.
		/// </summary>
		static partial void FrontendSocial(Transform root, Camera cam)
		{
			GooglePlaySocial social = Make("GameSocial", (Transform)null, 0, 0).AddComponent<GooglePlaySocial>();
			Set(social, "m_socialData", SocialData());
			Set(social, "m_identifiers", SocialIdentifiers());

			Make("AzurePlatform", (Transform)null, 0, 0).AddComponent<AzurePlatform>();

			// Project setting: item states wake before the panels that set them on enable.
			Engine.ExecutionOrder[typeof(FrontEndItemState)] = -100;

			FrontEndPanel panel = Panel<FrontEndPanel>("GooglePlay", root);
			Label("GooglePlayTitle", panel.transform, 0, 3.0f, "fe_google_play");
			GameObject signIn = Button("SignInPressed", panel.transform, 0, 2.2f, "fe_sign_in").gameObject;
			GameObject signOut = Button("SignOutPressed", panel.transform, 0, 2.2f, "fe_sign_out").gameObject;
			FrontEndItemState leaderboards = Dimmable(Button("LeaderboardsPressed", panel.transform, 0, 1.4f, "fe_leaderboards"));
			FrontEndItemState achievements = Dimmable(Button("AchievementsPressed", panel.transform, 0, 0.7f, "fe_achievements"));
			RankingCard(panel.transform, 0, -0.7f);
			Button("RateIt", panel.transform, -1.2f, -2.2f, "fe_rate");
			Button("LikeIt", panel.transform, 1.2f, -2.2f, "fe_like");
			Button("PlusIt", panel.transform, -1.2f, -2.9f, "fe_plus");
			Button("PlayPressed", panel.transform, 1.2f, -2.9f, "fe_play");

			GooglePlayPanel google = panel.gameObject.AddComponent<GooglePlayPanel>();
			Set(google, "m_signInButton", signIn);
			Set(google, "m_signOutButton", signOut);
			Set(google, "m_leaderboardsButton", leaderboards);
			Set(google, "m_achievementsButton", achievements);
		}

		static GameSocialData SocialData()
		{
			CyraRelSettings settings = CyraRelSettings.Instance;
			CyraRelSettings.UrlSettings urls = (CyraRelSettings.UrlSettings)Get(settings, "m_urls");
			GameSocialData data = ScriptableObject.CreateInstance<GameSocialData>();
			Set(data, "m_facebookUrl", urls.m_facebookUrl);
			Set(data, "m_googlePlusUrl", urls.m_googlePlusUrl);
			Set(data, "m_rateUrl", urls.m_playStoreUrl);
			Set(data, "m_storeUrl", urls.m_playStoreUrl);
			AppId tapjoy = new AppId();
			tapjoy.m_name = "tapjoy";
			tapjoy.m_id = "local-tapjoy-app";
			tapjoy.m_secret = "local-tapjoy-secret";
			Set(data, "m_appIds", new List<AppId>() { tapjoy });
			return data;
		}

		static GameSocialIdentifiers SocialIdentifiers()
		{
			List<GameSocialIdentifiers.Identifier> list = new List<GameSocialIdentifiers.Identifier>();
			foreach(string name in s_socialNames)
			{
				GameSocialIdentifiers.Identifier id = new GameSocialIdentifiers.Identifier();
				id.m_name = name;
				id.m_platform = "google";
				id.m_id = "gp_" + name;
				list.Add(id);
			}
			GameSocialIdentifiers identifiers = ScriptableObject.CreateInstance<GameSocialIdentifiers>();
			Set(identifiers, "m_identifiers", list);
			return identifiers;
		}

		/// <summary>A button that greys out: its renderers need materials to tint.</summary>
		static FrontEndItemState Dimmable(FrontEndButton button)
		{
			Material material = PlayMaterial(button.name);
			button.upMaterial = material;
			foreach(MeshRenderer r in button.GetComponentsInChildren<MeshRenderer>(true))
			{
				r.sharedMaterial = material;
			}
			return button.gameObject.AddComponent<FrontEndItemState>();
		}

		/// <summary>
		/// A card that turns over every three seconds, showing one board at a time (mode, today or
		/// all time): the best score, the player's score and rank.
		/// </summary>
		static void RankingCard(Transform parent, float x, float y)
		{
			GameObject card = Make("RankingCard", parent, x, y);
			RankingScript ranking = card.AddComponent<RankingScript>();
			ranking.m_title = Text("RankingTitle", card.transform, 0, 0.5f, string.Empty);
			Label("RankingBestLabel", card.transform, -1.2f, 0, "fe_best_score");
			ranking.m_bestScore = Text("RankingBest", card.transform, -1.2f, -0.4f, string.Empty);
			Label("RankingScoreLabel", card.transform, 0, 0, "fe_your_score");
			ranking.m_yourScore = Text("RankingScore", card.transform, 0, -0.4f, string.Empty);
			Label("RankingRankLabel", card.transform, 1.2f, 0, "fe_your_rank");
			ranking.m_yourRank = Text("RankingRank", card.transform, 1.2f, -0.4f, string.Empty);

			AnimationClip turn = Clip("ranking_turn", 3.0f);
			turn.wrapMode = WrapMode.Loop;
			turn.AddEvent(new AnimationEvent() { functionName = "AnimationStart", time = 0.1f });
			turn.AddEvent(new AnimationEvent() { functionName = "AnimationEnd", time = 2.9f });
			Animation animation = card.AddComponent<Animation>();
			animation.AddClip(turn, turn.name);
			animation.clip = turn;
		}

		/// <summary>
		/// The player's rank and score today and all time on the board of the chosen mode, as the
		/// play menu shows it.
		/// </summary>
		static void PlayerRankBox(Transform parent, float x, float y)
		{
			GameObject box = Make("PlayerRank", parent, x, y);
			Label("TodayLabel", box.transform, -1.2f, 0.3f, "fe_today");
			Label("AllTimeLabel", box.transform, 1.2f, 0.3f, "fe_all_time");
			PlayerRank rank = box.AddComponent<PlayerRank>();
			Set(rank, "m_todaysRank", Text("TodaysRank", box.transform, -1.6f, 0, "?"));
			Set(rank, "m_todaysScore", Text("TodaysScore", box.transform, -0.8f, 0, "?"));
			Set(rank, "m_allTimeRank", Text("AllTimeRank", box.transform, 0.8f, 0, "?"));
			Set(rank, "m_allTimeScore", Text("AllTimeScore", box.transform, 1.6f, 0, "?"));
		}
	}
}
