/*
 * Controls the social-platform panel. It shows the sign-in or sign-out button and enables the
 * leaderboard and achievement buttons according to GameSocial's sign-in state, and refreshes on
 * GameSocial's sign-in events while enabled. Entering the panel redirects to PlayMenu when the
 * platform is missing or unsupported, or on the first visit when a game was already played this
 * session. The other handlers open GameSocial views or log an analytics event and open a social
 * URL.
 */
using UnityEngine;

public class GooglePlayPanel : MonoBehaviour
{
	private FrontEndPanel m_panel = null;

	[SerializeField]
	private GameObject m_signInButton = null;
	
	[SerializeField]
	private GameObject m_signOutButton = null;

	[SerializeField]
	private FrontEndItemState m_leaderboardsButton = null;	
	
	[SerializeField]
	private FrontEndItemState m_achievementsButton = null;	
	
	/// <summary>
	/// This is GameSocial.Instance cast to ISignInOut. It is null when the instance does not
	/// implement that interface, and then the sign-in and sign-out buttons do nothing.
	/// </summary>
	private ISignInOut m_signInOut = null;
	
	/// <summary>
	/// Counts OnEnterPanel calls during this component's lifetime, so the played-this-session
	/// redirect happens only on the first entry.
	/// </summary>
	private int m_numVisits = 0;
	
	
	// Use this for initialization
	private void Awake ()
	{
		m_panel = gameObject.GetComponent<FrontEndPanel>();	
	}
	
	private void Start()
	{
		m_signInOut = GameSocial.Instance as ISignInOut;
	}
	
	void OnEnterPanel()
	{
		m_numVisits++;
		
		// Check external dependencies
		if(GameSocial.Instance == null || GameSocial.Instance.IsSupported == false)
		{
			// The services cannot be used, so their buttons are disabled and the player is sent
			// straight on to PlayMenu.
			m_leaderboardsButton.Disable = true;
			m_achievementsButton.Disable = true;
	
			m_panel.gotoPanel("PlayMenu");
		}
		else if(Settings.GamesPlayedThisSession > 0 && m_numVisits == 1)
		{
			m_panel.gotoPanel("PlayMenu");
		}
	}
	
	void OnEnable()
	{
		// Handlers are added only while enabled and removed in OnDisable. UpdateButtons runs here
		// at once, because the state may have changed while the panel was disabled.
		if(GameSocial.Instance != null)
		{
			GameSocial.Instance.OnSignedIn += onSignedIn;
			GameSocial.Instance.OnSignInFailed += onSignInFailed;	
			GameSocial.Instance.OnSignedOut += onSignedOut;
			
			UpdateButtons();	
		}
	}
	
	void OnDisable()
	{
		if(GameSocial.Instance != null)
		{
			GameSocial.Instance.OnSignedIn -= onSignedIn;
			GameSocial.Instance.OnSignInFailed -= onSignInFailed;	
			GameSocial.Instance.OnSignedOut -= onSignedOut;
		}
	}
	
	private void UpdateButtons()
	{
		// Requires GameSocial.Instance to be non-null. Here it is reached only after OnEnable's
		// null check or from that instance's own events.
		if(GameSocial.Instance.isSignedIn == true)
		{
			m_signInButton.SetActive(false);
			m_signOutButton.SetActive(true);
			m_leaderboardsButton.Disable = false;
			m_achievementsButton.Disable = false;
		}
		else
		{
			m_signInButton.SetActive(true);
			m_signOutButton.SetActive(false);
			m_leaderboardsButton.Disable = true;
			m_achievementsButton.Disable = true;	
		}	
	}
	
	private void onSignedIn()
	{
		UpdateButtons();
	}
	
	private void onSignInFailed()
	{
		UpdateButtons();
	}
	
	private void onSignedOut()
	{
		UpdateButtons();
	}
	
	private void OnSignInPressed(FrontEndItem item)
	{
		if(m_signInOut != null)
		{
			m_signInOut.signIn();
			// The pressed button is hidden while the request runs. The signed-in or failed event
			// then calls UpdateButtons to show the correct one.
			m_signInButton.SetActive(false);
		}
	}
	
	private void OnSignOutPressed(FrontEndItem item)
	{
		if(m_signInOut != null)
		{
			m_signInOut.signOut();
			m_signOutButton.SetActive(false);
		}
	}
	
	private void OnLeaderboardsPressed(FrontEndItem item)
	{
		GameSocial.Instance.ShowLeaderboards();
	}
	
	private void OnAchievementsPressed(FrontEndItem item)
	{
		GameSocial.Instance.ShowAchievements();
	}
	
	private void OnPlayPressed(FrontEndItem item)
	{
		m_panel.gotoPanel("PlayMenu");
	}
	
	private void OnRateIt(FrontEndItem item)
	{
		AnalyticManager.logEvent("rate");
		Application.OpenURL(GameSocial.SocialData.RateUrl);
	}
	
	private void OnLikeIt(FrontEndItem item)
	{
		AnalyticManager.logEvent("like");
		Application.OpenURL(GameSocial.SocialData.FacebookUrl);
	}
	
	private void OnPlusIt(FrontEndItem item)
	{
		AnalyticManager.logEvent("plus");
		Application.OpenURL(GameSocial.SocialData.GooglePlusUrl);
	}
}
