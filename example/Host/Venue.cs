using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	/// <summary>
	/// The venue scenes, one a court. The world is in metres: the hoop's score point 3.05 above the
	/// floor at the origin, the backboard behind it (+x), and the shooter (the main camera on a
	/// rotator turning about the hoop) 7.1 back along -x. The HUD and the pause menu sit in front of
	/// their own camera, laid out in screen pixels (480x800, origin in the middle).
	/// </summary>
	public static partial class Scenes
	{
		public const int HudLayer = 8;

		static partial void RegisterVenues(Dictionary<string, Action> builders)
		{
			builders["Gym Scene"] = () => Venue(Settings.Courts.Gym);
			builders["Yard Scene"] = () => Venue(Settings.Courts.Yard);
			builders["Park Scene"] = () => Venue(Settings.Courts.Park);
			builders["OuterSpace Scene"] = () => Venue(Settings.Courts.OuterSpace);
		}

		/// <summary>
		/// Where the ball waiting for a throw sits on screen, and the swipe length (pixels) its
		/// throw wants from there: what the throw indicator's sweet spot shows the player.
		/// </summary>
		public static string Aim()
		{
			Game_Script game = Game_Script.Instance;
			if(game == null || game.m_currentState != Game_Script.TakeThrow || game.Ball.m_currentState != BasketBall_Script.AwaitThrow)
			{
				return "no ball waiting\n";
			}
			Vector3 p = Camera.main.WorldToScreenPoint(game.Ball.transform.position);
			return string.Format(CultureInfo.InvariantCulture, "ball: {0:0} {1:0} swipe {2:0}\n", p.x, p.y, game.Ball.DesiredSwipeDistance * Globals.Dpi);
		}

		static void Venue(Settings.Courts court)
		{
			// Each court has its floor and surroundings; rain falls on the park.
			Color floor = new Color(0.8f, 0.6f, 0.35f);
			Color sky = new Color(0.6f, 0.5f, 0.4f);
			switch(court)
			{
			case Settings.Courts.Yard:
				floor = new Color(0.5f, 0.5f, 0.5f);
				sky = new Color(0.5f, 0.7f, 1.0f);
				break;
			case Settings.Courts.Park:
				floor = new Color(0.3f, 0.4f, 0.3f);
				sky = new Color(0.4f, 0.4f, 0.5f);
				break;
			case Settings.Courts.OuterSpace:
				floor = new Color(0.1f, 0.1f, 0.2f);
				sky = new Color(0, 0, 0);
				break;
			}

			GameObject courtRoot = Make(court + "Court", (Transform)null, 0, 0);
			CourtScript courtScript = courtRoot.AddComponent<CourtScript>();
			Set(courtScript, "m_rain", court == Settings.Courts.Park);
			Make("Floor", courtRoot.transform, 0, 0).AddComponent<MeshRenderer>().sharedMaterial = Mat("Floor", floor);
			Make("Backdrop", courtRoot.transform, 12, 5).AddComponent<MeshRenderer>().sharedMaterial = Mat("Backdrop", sky);
			GameObject hoop = Make("HoopAndNet", courtRoot.transform, 0, 0);
			courtScript.hoopAndNetRoot = hoop;
			courtScript.scoreLocation = Make("ScoreLocation", hoop.transform, 0, 3.05f);
			// The backboard's face is 0.4 behind the hoop; the box is deep enough that no physics step
			// of a ball passes through it.
			BoxCollider board = Make("Backboard", hoop.transform, 0.55f, 3.45f).AddComponent<BoxCollider>();
			board.size = new Vector3(0.3f, 1.05f, 1.8f);
			board.sharedMaterial = new PhysicMaterial("Backboard");
			board.sharedMaterial.bounciness = 0.5f;
			Transform low = Make("CameraLow", courtRoot.transform, 0, 1.0f).transform;
			Transform high = Make("CameraHigh", courtRoot.transform, 0, 3.05f).transform;

			// The shooter: the camera, and the balls placed in front of it, turn about the hoop.
			GameObject rotator = Make("ShotRotator", (Transform)null, 0, 0);
			GameObject eye = Make("MainCamera", rotator.transform, -7.1f, 1.65f);
			eye.tag = "MainCamera";
			eye.transform.rotation = Quaternion.LookRotation(low.position - eye.transform.position);
			Camera cam = eye.AddComponent<Camera>();
			cam.fieldOfView = 60.0f;
			cam.nearClipPlane = 0.1f;
			cam.farClipPlane = 200.0f;
			cam.cullingMask = ~(1 << HudLayer);
			CameraScript eyeScript = eye.AddComponent<CameraScript>();
			Set(eyeScript, "m_target1", low);
			Set(eyeScript, "m_target2", high);

			ParticlesScript particles = Make("Particles", (Transform)null, 0, 0).AddComponent<ParticlesScript>();
			Set(particles, "m_rain", Effect("Rain"));
			Set(particles, "m_poof", Effect("Poof"));

			// The HUD first: the round finds it (HudEventsScript.Instance) when it wakes.
			GameObject hud = Make("Hud", (Transform)null, 0, -2000);
			Camera hudCam = UICamera("HudCamera", hud.transform, 400.0f);
			hudCam.gameObject.tag = "Untagged";
			hudCam.depth = 1;
			hudCam.cullingMask = 1 << HudLayer;
			HudEventsScript events = hud.AddComponent<HudEventsScript>();
			events.HudCamera = hudCam;
			Set(events, "m_showLayerMask", (LayerMask)(1 << HudLayer));
			Set(events, "m_hideLayerMask", (LayerMask)0);
			Transform contents = Make("Contents", hud.transform, 0, 0).transform;
			Set(events, "m_contents", contents.gameObject);

			FrontEndPanelManager hudPanels = hud.AddComponent<FrontEndPanelManager>();
			hudPanels.panelCameras = new Camera[] { hudCam };
			FrontEndPanel hudPanel = Make("HudPanel", contents, 0, 0).AddComponent<FrontEndPanel>();
			events.leftSide = Make("LeftSide", hudPanel.transform, -190, 0);
			HudButton("Pause", events.leftSide.transform, 0, 360, "fe_pause");
			hudPanels.getPanels();

			ScoreboardScript scoreboard = Make("Scoreboard", contents, 0, 0).AddComponent<ScoreboardScript>();
			Set(scoreboard, "m_score", HudText("Score", scoreboard.transform, 0, 370, 30));
			Set(scoreboard, "m_time", HudText("Time", scoreboard.transform, 0, 335, 24));
			Set(scoreboard, "m_shots", HudText("Shots", scoreboard.transform, 0, 305, 24));

			events.rightSide = Make("RightSide", contents, 190, 0);
			Lives(events.rightSide.transform, hudCam);

			CountDown countDown = HudText("CountDown", contents, 0, 100, 60).gameObject.AddComponent<CountDown>();
			Set(events, "m_countDown", countDown);

			TextMesh messageText = HudText("Message", contents, 0, 180, 40);
			MessageScript message = messageText.gameObject.AddComponent<MessageScript>();
			Set(message, "m_testIds", new string[] { "fe_perfect", "fe_rebound", "fe_three_pointer" });
			Set(message, "m_colors", new Color[] { Color.yellow, new Color(0, 1, 1), Color.green });
			Set(message, "m_textMesh", messageText);
			Animation messageAnim = message.gameObject.AddComponent<Animation>();
			messageAnim.playAutomatically = false;
			messageAnim.clip = Clip("message_show", 1.5f);
			Set(events, "m_message", message);

			TextMesh infoText = HudText("ScoreInfo", contents, 0, 250, 36);
			AnimatedInfo info = infoText.gameObject.AddComponent<AnimatedInfo>();
			info.startPos = courtScript.scoreLocation.transform.position + new Vector3(0, 0.5f, 0);
			Set(events, "m_scoreInfo", info);

			PowerBarScript powerBar = Make("PowerBar", contents, -200, -250).AddComponent<PowerBarScript>();
			powerBar.frame = Plane("PowerFrame", powerBar.transform, 0, 0, hudCam, 30, 350);
			powerBar.target = Plane("PowerTarget", powerBar.transform, 0, 0, hudCam, 30, 10);
			powerBar.power = Plane("Power", powerBar.transform, 0, 0, hudCam, 30, 350);
			events.powerBar = powerBar;

			FadeScript fader = Plane("Fader", contents, 0, 0, hudCam, 480, 800).gameObject.AddComponent<FadeScript>();
			fader.transform.localPosition = new Vector3(0, 0, -2);
			Set(events, "m_fader", fader);

			GameObject indicator = Make("ThrowIndicator", contents, 200, -250);
			ThrowIndicatorScript throwIndicator = indicator.AddComponent<ThrowIndicatorScript>();
			Set(throwIndicator, "m_background", Plane("IndicatorBackground", indicator.transform, 0, 0, hudCam, 40, 200));
			Set(throwIndicator, "m_plane", Plane("IndicatorBar", indicator.transform, 0, 0, hudCam, 40, 30));
			Set(throwIndicator, "m_sweetSpot", Plane("SweetSpot", indicator.transform, 0, 0, hudCam, 40, 28));
			Set(throwIndicator, "m_foreground", Plane("IndicatorForeground", indicator.transform, 0, 0, hudCam, 40, 200));
			Gradient gradient = new Gradient();
			gradient.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 0.5f), new GradientColorKey(Color.red, 1) },
				new GradientAlphaKey[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
			Set(throwIndicator, "m_gradient", gradient);
			Set(throwIndicator, "m_hudCamera", hudCam);
			Set(throwIndicator, "m_status", HudText("ThrowStatus", contents, 0, 40, 30));

			PauseMenuScript pause = PauseMenu(hud.transform, hudCam);

			// The round.
			GameObject gameRoot = Make("Game", (Transform)null, 0, 0);
			Game_Script game = gameRoot.AddComponent<Game_Script>();
			game.MainCamera = cam;
			game.ShotRotator = rotator;
			game.currentCourt = courtScript;
			game.BallPrefab = BallPrefab(board.sharedMaterial);
			game.powerBar = powerBar;
			game.pauseMenu = pause;
			game.hoopFire = Effect("HoopFire");
			game.hoopMagic = Effect("HoopMagic");
			// One slot a PowerUpType value; None has no effect.
			game.m_ballPowerEffects = new TrackObject[]
			{
				null, Track("FireBallEffect"), Track("MagicBallEffect"), Track("SimplifyBallEffect"), Track("TimeBallEffect"),
				Track("ExtraLifeBallEffect"), Track("SlamdunkBallEffect"), Track("AmnestyBallEffect"),
			};
			Set(eyeScript, "m_game", game);
			Set(throwIndicator, "m_game", game);

			// The multiplier: each hoop fills the bar by the boost curve (percent), which drains over
			// the depletion time (seconds); a full bar is the next level of the score boosts.
			MultiplierScript multiplier = Make("Multiplier", gameRoot.transform, 0, 0).AddComponent<MultiplierScript>();
			Set(multiplier, "m_depletionTime", new AnimationCurve(new Keyframe(0, 20), new Keyframe(1, 8)));
			Set(multiplier, "m_boostCurve", new AnimationCurve(new Keyframe(0, 50), new Keyframe(1, 20)));
			Set(multiplier, "m_scoreBoosts", new float[] { 1.0f, 1.5f, 2.0f, 2.5f, 3.0f });
			Set(game, "m_multiplier", multiplier);
			Set(game, "m_powerUpSelector", Make("PowerUpSelector", gameRoot.transform, 0, 0).AddComponent<PowerUpSelectScript>());

			// The replay's camera angles, each looking at the hoop.
			ReplayScript replay = Make("Replay", gameRoot.transform, 0, 0).AddComponent<ReplayScript>();
			Set(replay, "m_camera", eyeScript);
			ReplayAngle("ReplayCamLeft", replay.transform, new Vector3(-1.5f, 2.2f, -2.5f), high.position);
			ReplayAngle("ReplayCamLow", replay.transform, new Vector3(-1.0f, 0.8f, 2.5f), high.position);
			ReplayAngle("ReplayCamHigh", replay.transform, new Vector3(-2.5f, 5.0f, 1.0f), high.position);
			Set(game, "m_replay", replay);

			SetLayer(hud.transform, HudLayer);
			VenueTutorials(hud.transform, hudCam);
		}

		/// <summary>Ten life icons in a column; each plays its clip when lost or won back.</summary>
		static void Lives(Transform parent, Camera hudCam)
		{
			LivesScript lives = Make("Lives", parent, 0, 0).AddComponent<LivesScript>();
			AnimationClip lost = Clip("life_lost", 0.5f);
			AnimationClip award = Clip("life_award", 0.5f);
			LifeScript[] icons = new LifeScript[10];
			for(int i = 0; i < icons.Length; i++)
			{
				PlaneMesh icon = Plane("Life" + i, lives.transform, 0, 360 - 32 * i, hudCam, 28, 28);
				Animation anim = icon.gameObject.AddComponent<Animation>();
				anim.playAutomatically = false;
				anim.AddClip(lost, lost.name);
				anim.AddClip(award, award.name);
				icons[i] = icon.gameObject.AddComponent<LifeScript>();
				Set(icons[i], "m_life", anim);
				Set(icons[i], "m_deathAnim", lost);
				Set(icons[i], "m_awardAnim", award);
			}
			Set(lives, "m_lives", icons);
		}

		/// <summary>The pause menu, over the HUD: resume, the hand the player throws with, quit.</summary>
		static PauseMenuScript PauseMenu(Transform hud, Camera hudCam)
		{
			GameObject go = Make("PauseMenu", hud, 0, 0, -5);
			PauseMenuScript pause = go.AddComponent<PauseMenuScript>();
			FrontEndPanelManager panels = go.AddComponent<FrontEndPanelManager>();
			panels.panelCameras = new Camera[] { hudCam };
			FrontEndPanel panel = Make("PausePanel", go.transform, 0, 0).AddComponent<FrontEndPanel>();
			Label("PausedTitle", panel.transform, 0, 200, "fe_paused").characterSize = 40;
			HudButton("Resume", panel.transform, 0, 60, "fe_resume");
			FrontEndButton hand = HudButton("Hand", panel.transform, 0, -40, "fe_hand");
			HudButton("Quit", panel.transform, 0, -140, "fe_quit");
			pause.m_handIcon = Plane("HandIcon", hand.transform, -110, 0, hudCam, 40, 40);
			pause.m_handTextures = new Texture[] { new Texture2D(64, 64) { name = "hand_left" }, new Texture2D(64, 64) { name = "hand_right" } };
			panels.getPanels();
			return pause;
		}

		/// <summary>
		/// The ball (an asset): a root the round parents to the shooter, with the body 0.7 above
		/// it (in the player's hands), and its shadow on the floor.
		/// </summary>
		static GameObject BallPrefab(PhysicMaterial board)
		{
			GameObject ball = Make("Ball", (Transform)null, 0, 0);
			GameObject body = Make("BallBody", ball.transform, 0, 0.7f);
			body.AddComponent<MeshFilter>();
			body.AddComponent<MeshRenderer>().sharedMaterial = Mat("Ball", new Color(1.0f, 0.5f, 0.1f));
			body.AddComponent<Rigidbody>();
			body.AddComponent<BallHistory>();
			BasketBall_Script script = body.AddComponent<BasketBall_Script>();
			script.backBoardMaterial = board;
			script.fireBall = Mat("FireBall", Color.red);
			script.magicBall = Mat("MagicBall", new Color(1, 0, 1));
			script.simplifyBall = Mat("SimplifyBall", Color.green);
			script.timeBall = Mat("TimeBall", new Color(0, 0, 1));
			BallDefinition standard = ScriptableObject.CreateInstance<BallDefinition>();
			standard.name = "Standard";
			standard.material = body.renderer.sharedMaterial;
			script.m_defaultDefinition = standard;
			Make("BallShadow", ball.transform, 0, 0.01f).AddComponent<BallShadow_Script>().toFollow = body.transform;
			Engine.MakePrefab(ball);
			return ball;
		}

		static void ReplayAngle(string name, Transform parent, Vector3 position, Vector3 lookAt)
		{
			GameObject go = Make(name, parent, position.x, position.y, position.z);
			go.transform.rotation = Quaternion.LookRotation(lookAt - position);
			go.AddComponent<CameraPos>();
		}

		/// <summary>An effect asset: copies of it are placed where it plays.</summary>
		static GameObject Effect(string name)
		{
			GameObject go = Make(name, (Transform)null, 0, 0);
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name, Color.white);
			Engine.MakePrefab(go);
			return go;
		}

		/// <summary>A power-up ball's effect asset: its copy follows the ball.</summary>
		static TrackObject Track(string name)
		{
			GameObject go = Make(name, (Transform)null, 0, 0);
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name, Color.white);
			TrackObject track = go.AddComponent<TrackObject>();
			Engine.MakePrefab(go);
			return track;
		}

		static Material Mat(string name, Color color)
		{
			Material material = new Material(Shader.Find("Diffuse"));
			material.name = name;
			material.color = color;
			return material;
		}

		static TextMesh HudText(string name, Transform parent, float x, float y, float size)
		{
			TextMesh text = Text(name, parent, x, y, string.Empty);
			text.characterSize = size;
			text.renderer.sharedMaterial = Mat(name, Color.white);
			return text;
		}

		static FrontEndButton HudButton(string name, Transform parent, float x, float y, string key)
		{
			FrontEndButton button = Button(name, parent, x, y, key);
			button.GetComponent<BoxCollider>().size = new Vector3(160, 60, 1);
			button.textItem.characterSize = 24;
			return button;
		}

		/// <summary>A plane sized in screen pixels before the first frame, as the editor leaves it.</summary>
		static PlaneMesh Plane(string name, Transform parent, float x, float y, Camera cam, float width, float height)
		{
			GameObject go = Make(name, parent, x, y);
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name, Color.white);
			PlaneMesh plane = go.AddComponent<PlaneMesh>();
			plane.SizeMode = PlaneMesh.SizeModes.Pixels;
			plane.defaultScreenHeight = Screen.height;
			plane.ManualCamera = cam;
			plane.setSize(width, height);
			return plane;
		}

		static void SetLayer(Transform t, int layer)
		{
			t.gameObject.layer = layer;
			for(int i = 0; i < t.childCount; i++)
			{
				SetLayer(t.GetChild(i), layer);
			}
		}
	}
}
