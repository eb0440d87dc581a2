using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class Scenes
	{
		// The courts left to right as the play menu indexes them.
		static readonly Settings.Courts[] s_playCourts =
		{
			Settings.Courts.Gym, Settings.Courts.Yard, Settings.Courts.Park, Settings.Courts.OuterSpace,
		};

		/// <summary>
		/// Choosing a game: the play menu (court, mode, top five, locks, balls, invites), the
		/// purchase popup of a locked court, the games wall, the level, arena and pre-game menus,
		/// and the loading menu that opens the venue.
		/// </summary>
		static partial void FrontendPlay(Transform root, Camera cam)
		{
			FrontEndPanel panel = Panel<FrontEndPanel>("PlayMenu", root);
			Transform p = panel.transform;
			PlayMenuScript play = panel.gameObject.AddComponent<PlayMenuScript>();

			// Balls owned, the countdown to the next free one, and the way to more.
			GameObject owned = Make("OwnedBalls", p, -1.2f, 3.0f);
			StatValue stat = owned.AddComponent<StatValue>();
			Set(stat, "m_label", Label("OwnedBallsLabel", owned.transform, -0.4f, 0, "fe_balls"));
			Set(stat, "m_value", Text("OwnedBallsValue", owned.transform, 0.4f, 0, "0"));
			Set(stat, "m_spacing", 0.1f);
			Set(stat, "m_leftToRight", true);
			OwnedBallsUI ownedUI = owned.AddComponent<OwnedBallsUI>();
			Set(ownedUI, "m_stats", stat);
			Set(ownedUI, "m_replenish", Text("BallsReplenish", owned.transform, 0, -0.3f, string.Empty));
			PlayButton("BuyBalls", p, 1.6f, 3.0f, "fe_buy_balls");

			// The courts sit 400 units apart under a root the menu slides.
			GameObject courts = Make("Locations", p, 0, 2.0f);
			play.locations_root = courts;
			play.locations = new LocationLock[s_playCourts.Length];
			for(int i = 0; i < s_playCourts.Length; i++)
			{
				play.locations[i] = Court(courts.transform, i * 400.0f, s_playCourts[i]);
			}
			play.left = PlayButton("Left", p, -1.9f, 2.0f, "fe_arrow_left", 0.6f).gameObject;
			play.right = PlayButton("Right", p, 1.9f, 2.0f, "fe_arrow_right", 0.6f).gameObject;

			// The mode button is the mode's picture; its description shows below.
			FrontEndButton mode = PlayButton("GameMode", p, 0, 1.2f, "fe_mode");
			play.gamemode = mode.gameObject;
			play.gamemode_materials = new Material[] { PlayMaterial("ModeSurvival"), PlayMaterial("ModeArcade"), PlayMaterial("Mode25Shots") };
			play.info = Text("Info", p, 0, 0.75f, string.Empty);

			PlayerRankBox(p, 0, 0.2f);
			Set(play, "m_hiscoreTableUI", HiScoreBox(p, 0, -0.3f));

			// Invites: the reward badge shows while an invite still pays.
			FrontEndButton invite = PlayButton("InvitePressed", p, -1.6f, -2.3f, "fe_invite");
			Set(play, "m_inviteReward", GoldBox("InviteReward", invite.transform, 0, 0.35f, cam, "fe_invite_reward"));
			PlayButton("Like", p, 0, -2.3f, "fe_like");
			Set(play, "m_socialButton", PlayButton("HiScores", p, 1.6f, -2.3f, "fe_hiscores"));

			Set(play, "m_moreGamesButton", PlayButton("MoreGames", p, -1.6f, -2.9f, "fe_more_games").gameObject);
			Set(play, "m_rateButton", PlayButton("RateIt", p, 0, -2.9f, "fe_rate").gameObject);
			FrontEndButton bag = PlayButton("BuyBag", p, 1.6f, -2.9f, "fe_bag");
			Set(play, "m_bagButton", bag.gameObject);
			Set(play, "m_buyBag", Label("BagPlus", bag.transform, 0.6f, 0, "fe_plus_sign").gameObject);

			PlayButton("Back", p, -1.6f, -3.5f, "fe_back");
			play.playButton = PlayButton("PlayGame", p, 1.6f, -3.5f, "fe_play").gameObject;
			play.unlockButton = PlayButton("UnLock", p, 1.6f, -3.5f, "fe_unlock").gameObject;

			PlayHavenContentRequester adverts = panel.gameObject.AddComponent<PlayHavenContentRequester>();
			adverts.placement = "play_menu";
			Set(play, "m_contentRequest", adverts);
			Set(play, "m_log", root.Find("Log").GetComponent<LogScript>());
			Set(play, "m_purchasePopup", PurchasePanel(root, cam));

			FrontEndPanel wall = Panel<FrontEndPanel>("GamesWallUI", root);
			Label("GamesWallTitle", wall.transform, 0, 3.0f, "fe_more_games");
			Button("Back", wall.transform, 0, -3.5f, "fe_back");

			LevelPanel(root);
			ArenaPanel(root);
			PreGamePanel(root);

			FrontEndPanel loading = Panel<FrontEndPanel>("LoadingMenu", root);
			loading.gameObject.AddComponent<LoadingMenuScript>();
			Label("LoadingText", loading.transform, 0, 0, "fe_loading");
		}

		/// <summary>A court: its picture is the button that plays it, or offers its unlock.</summary>
		static LocationLock Court(Transform parent, float x, Settings.Courts court)
		{
			string name = "Court" + court;
			GameObject go = Make(name, parent, x, 0);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = PlayMaterial(name);
			go.AddComponent<BoxCollider>().size = new Vector3(2.2f, 0.9f, 0.1f);
			Set(go.AddComponent<FrontEndItem>(), "m_onReleasedEvent", "OnLocationButton");
			Label(name + "Name", go.transform, 0, 0.15f, "fe_court_" + court.ToString().ToLower());
			GameObject lockUI = Label(name + "Lock", go.transform, 0, -0.2f, "fe_locked").gameObject;

			LocationLock lockScript = go.AddComponent<LocationLock>();
			ProductData product = CourtProduct(court);
			Set(lockScript, "m_court", court);
			Set(lockScript, "m_product", product);
			Set(lockScript, "m_forceUnLocked", product == null);
			Set(lockScript, "m_lockUI", lockUI);
			return lockScript;
		}

		/// <summary>The top five of the mode: a title row and five rows of rank, name and score.</summary>
		static HiScoreTable HiScoreBox(Transform parent, float x, float y)
		{
			GameObject go = Make("HiScoreTable", parent, x, y);
			HiScoreTable table = go.AddComponent<HiScoreTable>();
			table.titleMaterial = PlayMaterial("HiScoreTitle");
			table.itemMaterial = PlayMaterial("HiScoreItem");
			table.highlightMaterial = PlayMaterial("HiScoreHighlight");

			table.tableTitle = Make("HiScoreTitle", go.transform, 0, 0).AddComponent<HiScoreItemScript>();
			table.tableTitle.scoreName = Label("HiScoreTitleText", table.tableTitle.transform, 0, 0, "fe_top_five");
			table.m_scoreItems = new HiScoreItemScript[5];
			for(int i = 0; i < 5; i++)
			{
				string n = (i + 1).ToString();
				HiScoreItemScript row = Make("HiScoreRow" + n, go.transform, 0, -0.3f * (i + 1)).AddComponent<HiScoreItemScript>();
				row.scorePos = Text("ScoreRank" + n, row.transform, -1.8f, 0, string.Empty);
				row.scoreName = Text("ScoreName" + n, row.transform, -0.4f, 0, string.Empty);
				row.scoreScore = Text("ScoreValue" + n, row.transform, 1.5f, 0, string.Empty);
				table.m_scoreItems[i] = row;
			}
			return table;
		}

		/// <summary>A locked court's offer: unlock with gold (shown while the gold covers it) or buy.</summary>
		static PurchasePopup PurchasePanel(Transform root, Camera cam)
		{
			FrontEndPanel panel = PlayPopup("PurchasePopup", root);
			Transform p = panel.transform;
			PurchasePopup popup = panel.gameObject.AddComponent<PurchasePopup>();
			Set(popup, "m_title", Text("PurchaseTitle", p, 0, 1.5f, string.Empty));
			Set(popup, "m_description", Text("PurchaseDescription", p, 0, 1.0f, string.Empty));
			Set(popup, "m_coinPrice", GoldBox("PurchasePrice", p, 0, 0.4f, cam, null));
			Set(popup, "m_coinsButton", Button("UnlockWithCoins", p, 0, -0.3f, "fe_unlock_coins").gameObject);
			Button("UnlockPurchase", p, 0, -1.0f, "fe_unlock_buy");
			Button("Cancel", p, 0, -1.7f, "fe_cancel");
			return popup;
		}

		static void LevelPanel(Transform root)
		{
			FrontEndPanel panel = Panel<FrontEndPanel>("LevelMenu", root);
			panel.gameObject.AddComponent<LevelMenuScript>();
			Label("LevelTitle", panel.transform, 0, 3.0f, "fe_skill");
			Button("Beginner", panel.transform, 0, 1.8f, "fe_beginner");
			Button("Amateur", panel.transform, 0, 1.1f, "fe_amateur");
			Button("Pro", panel.transform, 0, 0.4f, "fe_pro");
			Button("NBAStar", panel.transform, 0, -0.3f, "fe_nba_star");
			Button("Back", panel.transform, 0, -3.5f, "fe_back");
		}

		static void ArenaPanel(Transform root)
		{
			FrontEndPanel panel = Panel<FrontEndPanel>("ArenaMenu", root);
			panel.gameObject.AddComponent<ArenaMenuScript>();
			Label("ArenaTitle", panel.transform, 0, 3.0f, "fe_arena");
			Button("Gym", panel.transform, 0, 1.8f, "fe_court_gym");
			Button("Yard", panel.transform, 0, 1.1f, "fe_court_yard");
			Button("Park", panel.transform, 0, 0.4f, "fe_court_park");
			Button("Back", panel.transform, 0, -3.5f, "fe_back");
		}

		/// <summary>The chosen mode, skill and venue as icons, each picture indexed by its setting.</summary>
		static void PreGamePanel(Transform root)
		{
			FrontEndPanel panel = Panel<FrontEndPanel>("PreGameMenu", root);
			PreGameMenuScript pre = panel.gameObject.AddComponent<PreGameMenuScript>();
			Label("PreGameTitle", panel.transform, 0, 3.0f, "fe_ready");
			pre.gameModeIcon = Make("ModeIcon", panel.transform, -1.5f, 1.5f).AddComponent<PlaneMesh>();
			pre.skillIcon = Make("SkillIcon", panel.transform, 0, 1.5f).AddComponent<PlaneMesh>();
			pre.venueIcon = Make("VenueIcon", panel.transform, 1.5f, 1.5f).AddComponent<PlaneMesh>();
			pre.gameModeMaterials = PlayMaterials("Icon", typeof(Settings.GameTypes), 5);
			pre.skillMaterials = PlayMaterials("Icon", typeof(Settings.SkillLevels), 4);
			pre.venueMaterials = PlayMaterials("Icon", typeof(Settings.Courts), 4);
			pre.loading = Label("PreGameLoading", panel.transform, 0, 0, "fe_loading").gameObject;
			Button("Play", panel.transform, 0, -2.0f, "fe_play");
			Button("Back", panel.transform, 0, -3.5f, "fe_back");
		}

		/// <summary>A popup panel: it opens over the panel below, in front of its items.</summary>
		static FrontEndPanel PlayPopup(string name, Transform root)
		{
			FrontEndPanel panel = Panel<FrontEndPanel>(name, root);
			panel.IsPopup = true;
			panel.transform.localPosition = new Vector3(0, 0, -2.0f);
			return panel;
		}

		/// <summary>A play menu button, narrower than the standard so three fit a row.</summary>
		static FrontEndButton PlayButton(string name, Transform parent, float x, float y, string key, float width = 1.5f)
		{
			FrontEndButton button = Button(name, parent, x, y, key);
			button.GetComponent<BoxCollider>().size = new Vector3(width, 0.5f, 0.1f);
			return button;
		}

		static Material PlayMaterial(string name)
		{
			Material material = new Material(Shader.Find("Unlit/Transparent"));
			material.name = name;
			return material;
		}

		/// <summary>One material per enum value, in value order, named prefix + member name.</summary>
		static Material[] PlayMaterials(string prefix, System.Type values, int count)
		{
			Material[] materials = new Material[count];
			for(int i = 0; i < count; i++)
			{
				materials[i] = PlayMaterial(prefix + System.Enum.GetName(values, i));
			}
			return materials;
		}
	}
}
