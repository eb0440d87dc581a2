/*
 * Runs the play menu, where the player steps through four courts and three game modes. Each frame,
 * Update writes the chosen court and mode into Settings, slides the court strip toward the chosen
 * slot and switches the play and unlock buttons to match that court's lock state. Five hi-score
 * tables listen to the social score events. The table for the current game type is requested once
 * the local user is authenticated, is requested up to two more times while it reports an error,
 * and a successful result goes to the score UI and the rank achievements. IAPManager callbacks
 * unlock courts, Facebook invite callbacks pay out bonus balls, and OnDestroy removes each handler
 * that Awake and Start subscribed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PlayHaven;

using UnityEngine.SocialPlatforms;

public class PlayMenuScript : MonoBehaviour
{
	public GameObject locations_root;
	public GameObject left;
	public GameObject right;
	public TextMesh info;
	public Material[] info_materials;
	public GameObject gamemode;
	public Material[] gamemode_materials;
	public GameObject playButton;
	public GameObject unlockButton;
	public LocationLock[] locations;

	[SerializeField] PlayHavenContentRequester m_contentRequest;
	[SerializeField] HiScoreTable			   m_hiscoreTableUI;
	[SerializeField] LogScript				   m_log;
	[SerializeField] FrontEndItem 			   m_socialButton;
	[SerializeField] PurchasePopup			   m_purchasePopup;
	[SerializeField] GoldValue				   m_inviteReward;
	[SerializeField] GameObject				   m_bagButton;
	[SerializeField] GameObject				   m_buyBag;
	[SerializeField] GameObject				   m_moreGamesButton;
	[SerializeField] GameObject				   m_rateButton;

	/// <summary>
	/// Selected court slot, 0 to 3, mapped by updateSettings to Gym, Yard, Park and OuterSpace;
	/// OnLeft and OnRight keep it in that range.
	/// </summary>
	int location_index = 0;
	/// <summary>
	/// Selected mode, 0 to 2, mapped to Survival, Arcade and Traditional; it also indexes
	/// m_descriptions and gamemode_materials, so their order must match.
	/// </summary>
	int game_mode = 0;
	/// <summary>
	/// Set by OnGameMode and cleared by the next Update, which snaps the strip straight to its
	/// target instead of easing toward it.
	/// </summary>
	bool bJump = false;

	string[] m_descriptions;
	HiScoreTableData [] m_hiscoreTables;
	/// <summary>
	/// Stays false until the first RequestLeaderboard; while false, Update makes that first request
	/// as soon as the user is authenticated.
	/// </summary>
	bool m_scoresRequested = false;
	private FrontEndPanel m_panel;
	/// <summary>
	/// Counts the repeat requests made after the current table reports an error; Update stops at 2,
	/// and a new first request or a mode change resets it to 0.
	/// </summary>
	private int m_retries = 0;
	/// <summary>
	/// Static, so it survives this panel being destroyed and rebuilt; OnPlayGame sets it, and later
	/// Start and OnEnterPanel calls use it to request ads and refresh court locks.
	/// </summary>
	private static bool m_gamePlayed = false;
	
	/// <summary>
	/// Hides the more-games button until OnGamesLoaded finds games and subscribes the purchase
	/// callbacks that OnDestroy removes.
	/// </summary>
	private void Awake()
	{
		m_panel = gameObject.GetComponent<FrontEndPanel>();
		
		m_moreGamesButton.SetActive(false);
		IAPManager.OnGetPurchasesSucceeded += OnGetPurchases;
		IAPManager.OnBuyProductSucceeded   += OnBuyProduct;
	}
	

	void Start () 
	{
		// Five tables, always indexed by the integer value of Settings.GameType, so any game type
		// used here must have a value below 5.
		m_hiscoreTables = new HiScoreTableData[5];
		for(int i=0; i<m_hiscoreTables.Length; ++i)
		{
			m_hiscoreTables[i] = new HiScoreTableData();
			m_hiscoreTables[i].OnUpdate += OnTableUpdated;
			
			if(GameSocial.Instance != null)
			{
				// Every table receives every score event, and OnTableUpdated ignores the tables
				// that do not match the current game type.
				GameSocial.Instance.OnScoresSuccess += m_hiscoreTables[i].OnScoresSuccess;
				GameSocial.Instance.OnScoresFailed  += m_hiscoreTables[i].OnScoresFailed;
			}
		}

		if(info!=null)
		{
			// Filled in game_mode order: index 0 is survival, 1 is arcade and 2 is the 25-shot
			// mode.
			m_descriptions = new string[3];
			m_descriptions[0] = TextTranslateScript.Translate("fe_survival_description");
			m_descriptions[1] = TextTranslateScript.Translate("fe_arcade_description");
			m_descriptions[2] = TextTranslateScript.Translate("fe_25shot_description");
			updateDescription();
		}

		// Ad content is requested only on returns to this menu after a game was played, because
		// m_gamePlayed is static.
		if (m_contentRequest != null && Globals.enableAdverts && m_gamePlayed)
		{
			m_contentRequest.Request();
		}

		if(m_inviteReward != null)
		{
			m_inviteReward.Value = BallManager.Instance.BonusInviteBalls;
			UpdateInviteReward();
		}

		BallManager.Instance.InGame = false;

		if(GameSocial.Instance != null && GameSocial.Instance.Platform == "gree")
		{
			GameSocial.Instance.ShowWidget();
		}

		GameFacebook.OnInvite += HandleInvite;
		
		CyraRel.GamesWall.OnGamesLoaded += OnGamesLoaded;
	}
		
	/// <summary>
	/// Shows the more-games button only while the first court is selected and the games wall has at
	/// least one game; Update also calls this each frame, so the button follows court changes.
	/// </summary>
	private void OnGamesLoaded()
	{
		if(CyraRel.GamesWall.Games.Count > 0 && location_index == 0)
		{
			m_moreGamesButton.SetActive(true);
		}
		else
		{
			m_moreGamesButton.SetActive(false);
		}
	}
	
	private void RequestLeaderboard()
	{
		if(m_log != null)
		{
			m_log.Log("-----------------------------");
			m_log.Log("RequestLeaderboard - " + Settings.GameType.ToString());
		}

		// Each handled game type requests its own leaderboard ID. Any other type requests nothing,
		// yet m_scoresRequested is still set below.
		switch(Settings.GameType)
		{
		case Settings.GameTypes.Arcade:
			m_hiscoreTables[(int)Settings.GameType].RequestUpdate("arcade_leaderboard");
			break;
		case Settings.GameTypes.Traditional:
			m_hiscoreTables[(int)Settings.GameType].RequestUpdate("25shots_leaderboard");
			break;
		case Settings.GameTypes.Survival:
			m_hiscoreTables[(int)Settings.GameType].RequestUpdate("survival_leaderboard");
			break;
		}
		
		m_scoresRequested = true;
	}
	
	private bool toggle = false;
	/// <summary>
	/// Alternates between two panels, so successive presses open them in turn.
	/// </summary>
	private void OnLike(FrontEndItem item)
	{
		if(!toggle)
		{
			m_panel.gotoPanel("Facebook_popup");
		}
		else
		{
			m_panel.gotoPanel("Rate_reward");
		}
		toggle = !toggle;
	}
	
	private void OnDestroy()
	{
		if(GameSocial.Instance != null && GameSocial.Instance.Platform == "gree")
		{
			GameSocial.Instance.HideWidget();
		}
		
		IAPManager.OnGetPurchasesSucceeded -= OnGetPurchases;
		IAPManager.OnBuyProductSucceeded   -= OnBuyProduct;
		
		GameFacebook.OnInvite -= HandleInvite;
		CyraRel.GamesWall.OnGamesLoaded -= OnGamesLoaded;

		if(m_hiscoreTables != null)
		{
			foreach(HiScoreTableData data in m_hiscoreTables)
			{
				data.OnUpdate -= OnTableUpdated;
				
				if(GameSocial.Instance != null)
				{
					GameSocial.Instance.OnScoresSuccess -= data.OnScoresSuccess;
					GameSocial.Instance.OnScoresFailed  -= data.OnScoresFailed;
				}
			}
		}
	}

	/// <summary>
	/// After a game has been played, refreshes every court's lock and moves Settings.Court to the
	/// first court still locked. It then maps Settings back into location_index and game_mode,
	/// leaving them unchanged if no case matches, before updateSettings writes them back.
	/// </summary>
	private void OnEnterPanel()
	{
		if(m_gamePlayed)
		{
			bool courtSet = false;
			for(int i=0; i<locations.Length; ++i)
			{
				locations[i].Refresh();
				
				if(locations[i].Locked && !courtSet)
				{
					Settings.Court = locations[i].Court;
					courtSet = true;
				}
			}
		}
		
		if(Settings.Court == Settings.Courts.Gym)
		{
			location_index = 0;
		}
		if(Settings.Court == Settings.Courts.Yard)
		{
			location_index = 1;
		}
		if(Settings.Court == Settings.Courts.Park)
		{
			location_index = 2;
		}
		if(Settings.Court == Settings.Courts.OuterSpace)
		{
			location_index = 3;
		}
		
		if(Settings.GameType == Settings.GameTypes.Survival)
		{
			game_mode = 0;
		}
		if(Settings.GameType == Settings.GameTypes.Arcade)
		{
			game_mode = 1;
		}
		if(Settings.GameType == Settings.GameTypes.Traditional)
		{
			game_mode = 2;
		}
	
		updateDescription();
		updateSettings();
	}
	
	/// <summary>
	/// While subscribing, every court unlocks. Otherwise each purchase unlocks the first court
	/// whose productId matches it, ignoring case, and courts with a null productId never match.
	/// </summary>
	private void OnGetPurchases(List<PurchaseData> purchases)
	{
		if(IAPManager.Instance.Subscribing)
		{
			foreach(LocationLock location in locations)
			{
				location.Locked = false;
			}
		}
		else
		{
			List<LocationLock> locks = new List<LocationLock>(locations);
			
			foreach(PurchaseData purchase in purchases)
			{
				// Copies the loop variable into a local for the lambda below.
				PurchaseData data = purchase;
				LocationLock location = locks.Find(l => l.productId != null && l.productId.Equals(data.productId, StringComparison.CurrentCultureIgnoreCase));
				
				if(location != null)
				{
					location.Locked = false;
				}
			}
		}
	}
	
	/// <summary>
	/// A subscription adds the product's award points to the player level, marks subscribing and
	/// calls Subscribe on every court; any other product calls Purchased on the first court with a
	/// matching productId.
	/// </summary>
	private void OnBuyProduct(PurchaseData purchase)
	{
		if(purchase.productId == IAPManager.Instance.SubscribeId)
		{
			StoreProduct productInfo = IAPManager.Instance.GetSubscriptionInfo();
			
			if(productInfo != null)
			{
				Settings.PlayerLevel += productInfo.data.awardPoints;
			}
			
			IAPManager.Instance.Subscribing = true;
			
			foreach(LocationLock location in locations)
			{
				location.Subscribe();
			}
		}
		else
		{
			List<LocationLock> locks = new List<LocationLock>(locations);
			
			LocationLock location = locks.Find(l => l.productId != null && l.productId.Equals(purchase.productId, StringComparison.CurrentCultureIgnoreCase));
			
			if(location != null)
			{
				location.Purchased();
			}
		}
	}
		
	/// <summary>
	/// Only the table for the current game type, and only when it reports Success, reaches the
	/// score UI and the rank achievements; other updates are only logged.
	/// </summary>
	private void OnTableUpdated(HiScoreTableData tableData)
	{
		if(m_log != null)
		{
			m_log.Log("OnTableUpdated - " + (tableData.Leaderboard != null ? tableData.Leaderboard.id : "unknown") + " " + tableData.Errors.ToString() );
		}

		if( tableData == m_hiscoreTables[(int)Settings.GameType] && tableData.Errors == HiScoreTableData.ErrorCodes.Success)
		{	
			if(m_hiscoreTableUI != null)
			{
				if(m_log != null)
				{
					m_log.Log("setScores - " + Settings.GameType.ToString());
				}
				m_hiscoreTableUI.setScores(tableData, 0);
			}
			
			PlayerRank.updateAchievements(Settings.GameType, tableData.LocalRank);
		}
	}

	void updateDescription()
	{	
		// m_descriptions is built only when info exists, so this check also keeps info from being
		// used while null.
		if( m_descriptions != null )
		{
			info.text =  m_descriptions[game_mode];
		}
	}

	void Update () 
	{
		
		// Rewrites Settings from the indices every frame, so a Court or GameType set elsewhere is
		// overwritten while this menu runs.
		updateSettings();

		if(	!m_scoresRequested && 
			AzurePlatform.Instance != null && 
			AzurePlatform.Instance.localUser.authenticated)
		{
			m_retries = 0;
			RequestLeaderboard();
		}

		float targetX = 0.0f;

		// The BinChallenge type always targets slot 4, past the four selectable courts.
		int slot = location_index;
		
		if( Settings.GameType == Settings.GameTypes.BinChallenge )
		{
			slot = 4;
		}
		
		// Slots sit 400 units apart, so slot 2 gives a target x of -800.
		targetX = (float)slot * -400.0f;

		// The play and unlock buttons are opposites, shown for unlocked and locked courts
		// respectively, and SetActive is called only when a state actually has to change.
		if(locations != null && slot < locations.Length)
		{
			bool isLocked = locations[slot].Locked;
			
			if( !isLocked && playButton != null && !playButton.activeSelf )
			{
				playButton.SetActive(true);
			}
			if( isLocked && playButton != null && playButton.activeSelf )
			{
				playButton.SetActive(false);
			}
			if( !isLocked && unlockButton != null && unlockButton.activeSelf )
			{
				unlockButton.SetActive(false);
			}
			if( isLocked && unlockButton != null && !unlockButton.activeSelf )
			{
				unlockButton.SetActive(true);
			}
		}


		if( locations_root != null )
		{
			Vector3 pos = locations_root.transform.position;
			
			if(bJump)
			{
				pos.x = targetX;
				bJump = false;
			}
			else
			{
				// Moves 20 percent of the remaining distance each frame: from 0 toward -400, x
				// goes to -80, then -144, and so on, so the speed depends on frame rate.
				float dist = targetX - pos.x;
				pos.x += dist * 0.2f; 
			}
			locations_root.transform.position = pos;
		}

		if(game_mode == 3)
		{
			if( left != null && left.activeSelf )
			{
				left.SetActive(false);
			}
			if( right != null && right.activeSelf )
			{
				right.SetActive(false);
			}

			locations[0].renderer.enabled = false;
			locations[1].renderer.enabled = false;
			locations[2].renderer.enabled = false;
			locations[3].renderer.enabled = false;
		}
		else
		{
			if( left != null )
			{
				// The left arrow is hidden on the first court and the right arrow on the last.
				left.SetActive( (location_index==0 ? false:true) );
			}
			if( right != null )
			{
				right.SetActive( (location_index==3 ? false:true) );
			}
			
			locations[0].renderer.enabled = true;
			locations[1].renderer.enabled = true;
			locations[2].renderer.enabled = true;
			locations[3].renderer.enabled = true;
		}

		// A material is applied only when exactly three are assigned, one per game_mode.
		if( gamemode != null && gamemode_materials != null && gamemode_materials.Length==3 )
		{
			gamemode.renderer.sharedMaterial = gamemode_materials[ game_mode ];
		}

		if(m_socialButton != null && GameSocial.Instance != null && m_socialButton.gameObject.activeSelf != GameSocial.Instance.isReady)
		{
			m_socialButton.gameObject.SetActive(GameSocial.Instance.isReady);
		}

		if(m_bagButton != null)
		{
			m_bagButton.SetActive(Settings.GameType == Settings.GameTypes.Survival ? true : false);
		}

		if(m_buyBag != null)
		{
			// The buy-bag button is hidden once the bag size equals the maximum.
			m_buyBag.SetActive(BallManager.Instance.BagSize.Value == BallManager.Instance.MaxBagSize ? false : true);
		}

		UpdateInviteReward();

		// Repeats the request while the user is authenticated and the current table has not
		// reached Success, at most two times before m_retries is reset.
		if (AzurePlatform.Instance != null &&
			AzurePlatform.Instance.localUser.authenticated && 
			m_hiscoreTables[(int)Settings.GameType].Errors != HiScoreTableData.ErrorCodes.Success &&
			m_retries < 2)
		{
			m_retries++;
			RequestLeaderboard();
		}

		OnGamesLoaded();
		// The rate button shows only on the first court, after at least five games have been
		// played.
		m_rateButton.SetActive((location_index <= 0 && Settings.GamesPlayed >= 5) ? true : false);
	}
	
	void OnLeft(FrontEndItem item)
	{
		if( location_index>0 )
		{	
			location_index --;
		}
	}

	
	void OnRight(FrontEndItem item)
	{
		if( location_index<3 )
		{	
			location_index ++;
		}
	}

	/// <summary>
	/// Plays only from an unlocked court. Settings is refreshed first, so the ball count and the
	/// analytics event use the current mode and court.
	/// </summary>
	void OnPlayGame(FrontEndItem item)
	{
		if( !locations[location_index].Locked )
		{
			updateSettings();
			Settings.NumLives.Value = BallManager.Instance.GetBalls(Settings.GameType);
			BallManager.Instance.InGame = true;

			AnalyticManager.logEvent("play_game", "mode", Settings.GameType.ToString(), "court", Settings.Court.ToString());
			
			m_gamePlayed = true;
			item.gotoPanel ("LoadingMenu");
		}
	}

	void OnRateIt(FrontEndItem item)
	{
		AnalyticManager.logEvent("rate");
		Application.OpenURL(GameSocial.SocialData.RateUrl);
	}

	/// <summary>
	/// Cycles the mode 0, 1, 2, 0. It makes the strip snap, shows the cached table for the new mode
	/// at once, then starts a fresh request with the retry count reset.
	/// </summary>
	void OnGameMode(FrontEndItem item)
	{
		game_mode ++;
		if( game_mode>2 )
		{
			game_mode = 0;
		}
		bJump = true;
		updateDescription();
		updateSettings();
		
		if(m_log != null)
		{
			m_log.Log("setScores - " + Settings.GameType.ToString());
		}
		// updateSettings has just changed Settings.GameType, so this index selects the new mode's
		// table.
		m_hiscoreTableUI.setScores(m_hiscoreTables[(int)Settings.GameType], 0);
		
		m_retries = 0;
		
		RequestLeaderboard();
	}

	void OnMoreGames(FrontEndItem item)
	{
		m_panel.gotoPanel("GamesWallUI");
	}

	/// <summary>
	/// Cycles the skill level through 0, 1, 2 and back to 0.
	/// </summary>
	void OnSkillLevel(FrontEndItem item)
	{
		int i = (int)Settings.SkillLevel;

		i++;
		if(i>2)
		{
			i = 0;
		}

		Settings.SkillLevel = (Settings.SkillLevels)i;
	}

	/// <summary>
	/// Tapping an unlocked court starts the game. Tapping a locked one opens the purchase popup for
	/// that court.
	/// </summary>
	void OnLocationButton(FrontEndItem item)
	{
		LocationLock loc = item.gameObject.GetComponent<LocationLock>();
		
		if(loc != null)
		{
			loc.ShowLock = true;
			
			if(!loc.Locked)
			{
				OnPlayGame(item);
			}
			else
			{
				m_purchasePopup.Location = loc;
				m_panel.gotoPanel("PurchasePopup");
			}
		}
	}

	/// <summary>
	/// Index values outside the handled cases leave Court or GameType unchanged; the skill level is
	/// set to Pro on every call.
	/// </summary>
	void updateSettings()
	{
		switch(location_index)
		{
			case 0:
				Settings.Court = Settings.Courts.Gym; break;
			case 1:
				Settings.Court = Settings.Courts.Yard; break;
			case 2:
				Settings.Court = Settings.Courts.Park; break;
			case 3:
				Settings.Court = Settings.Courts.OuterSpace; break;
		}
		
		switch(game_mode)
		{
			case 0:
				Settings.GameType = Settings.GameTypes.Survival; break;
			case 1:
				Settings.GameType = Settings.GameTypes.Arcade; break;
			case 2:
				Settings.GameType = Settings.GameTypes.Traditional; break;
		}

		Settings.SkillLevel = Settings.SkillLevels.Pro;
	}

	void OnUnLock()
	{
		Application.OpenURL("http://store.example/preloaded/basketballdunkadelic");
	}

	/// <summary>
	/// On the google platform a separate panel opens. Other supported platforms show their native
	/// leaderboards, and an unsupported or missing social service does nothing.
	/// </summary>
	void OnHiScores(FrontEndItem item)
	{
		if(GameSocial.Instance != null && GameSocial.Instance.IsSupported)
		{
			if(GameSocial.Instance.Platform == "google")
			{
				m_panel.gotoPanel("GooglePlay");
			}
			else
			{
				GameSocial.Instance.ShowLeaderboards();
			}
		}
	}

	/// <summary>
	/// The reward badge shows once more than 720 minutes have passed since InviteResetTime was last
	/// reset. The moment it reappears, the invite count returns to 0 and the value is refreshed,
	/// and it stays hidden until then.
	/// </summary>
	private void UpdateInviteReward()
	{
		if(m_inviteReward != null)
		{
			if(GameFacebook.InviteResetTime.Elapsed.TotalMinutes > 12*60)
			{
				if(!m_inviteReward.gameObject.activeSelf)
				{
					m_inviteReward.gameObject.SetActive(true);
					m_inviteReward.Value = BallManager.Instance.BonusInviteBalls;
					GameFacebook.NumInvitesMade.Value = 0;
				}
			}
			else
			{
				if(m_inviteReward.gameObject.activeSelf)
				{
					m_inviteReward.gameObject.SetActive(false);
				}
			}
		}
	}

	private void OnInvitePressed(FrontEndItem item)
	{
		GameFacebook.Invite();
		UpdateInviteReward();
	}

	/// <summary>
	/// Pays BonusInviteBalls for each invited recipient, for up to two rewarded invites per window.
	/// For example, with one invite already made and three recipients, numRewards is Clamp(3, 0, 1)
	/// = 1, which brings the count to 2, resets the timer and hides the badge.
	/// </summary>
	private void HandleInvite (string[] invites)
	{
		if(m_inviteReward != null && m_inviteReward.gameObject.activeSelf && invites != null && invites.Length > 0)
		{
			int numRewards = 2 - GameFacebook.NumInvitesMade.Value;
			numRewards = Mathf.Clamp(invites.Length, 0, numRewards);

			AnalyticManager.logEvent("invite_reward", 
			                         "amount", (BallManager.Instance.BonusInviteBalls * numRewards).ToString(),
			                         "total_earnings", Settings.TotalEarnings.ToString(),
			                         "num_recepients", invites.Length.ToString(),
			                         "num_rewards", numRewards.ToString());

			// Runs even when numRewards is 0, adding nothing.
			BallManager.Instance.OwnedBalls.Value += BallManager.Instance.BonusInviteBalls * numRewards;
			Debug.Log("INVITE reward = " + numRewards);

			if(numRewards > 0)
			{
				GameFacebook.NumInvitesMade.Value += numRewards;

				if(GameFacebook.NumInvitesMade.Value >= 2)
				{
					GameFacebook.InviteResetTime.Reset();
				}
			}
			
			Debug.Log("INVITE remaining rewards = " + GameFacebook.NumInvitesMade.Value);
			UpdateInviteReward();
		}
	}

	private void OnBuyBag(FrontEndItem item)
	{
		// Opens the bag popup unless BagIndex is 2.
		if(BallManager.Instance.BagIndex != 2)
		{
			m_panel.gotoPanel("BuyBagPopup");
		}
	}
	
	private void OnBuyBalls(FrontEndItem item)
	{
		m_panel.gotoPanel("BuyBallsPopup");
	}
}
