/*
 * Abstract base for a leaderboard and achievement service, kept across scenes as one static
 * instance. The first copy to wake claims the instance, hooks its logging handlers into the score
 * callbacks and survives scene loads, while any later copy destroys its own GameObject. Start
 * begins sign-in and Update forwards to the overridable Poll. Subclasses supply the platform calls
 * and report back through PlayerAuthenticated and the public callback fields. Identifiers
 * translate game-side names to per-platform IDs using Platform.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

[AddComponentMenu("CyraRel/Game Social/Base")]
public abstract class GameSocial : MonoBehaviour 
{
	//---------------------------------------------------------
	// Vars
	public LogScript m_log;
    /// <summary>
    /// Optional; when unset, GetContentId returns names unchanged and GetContentName yields
    /// "unknown".
    /// </summary>
    [SerializeField] private GameSocialIdentifiers m_identifiers;
    [SerializeField] private GameSocialData m_socialData;

    // delegate
    public System.Action<string, ILeaderboard> OnScoresSuccess;
    public System.Action<string,string> OnScoresFailed;
    public System.Action OnSignedIn;
    public System.Action OnSignInFailed;
    public System.Action OnSignedOut;
    public System.Action<string, int, long> OnLocalPlayerScoreSuccess;
    public System.Action<string, string> OnLocalPlayerScoreFailed;

	//---------------------------------------------------------
	// properties
	public abstract bool IsSupported { get; }
	public abstract string Platform { get; }
	public abstract bool isSignedIn { get; }
	public abstract string UserName { get; }

    public bool Authenticated { get; set; }

    bool m_ready = false;
    public virtual bool isReady
    {
        get
        {
            return m_ready;
        }
        set
        {
            m_ready = value;
        }

    }

	//---------------------------------------------------------
	// get me!
	private static GameSocial m_instance = null;
	/// <summary>
	/// Null until the first Awake runs.
	/// </summary>
	public static GameSocial Instance { get { return m_instance; } }
	public static GameSocial @get ()
	{
		return m_instance;
	}

	//---------------------------------------------------------
	void Awake ()
	{
        if (m_instance == null)
        {
            m_instance = this;
            Authenticated = false;

            // Keeps this object and the instance reference alive through scene changes.
            DontDestroyOnLoad(gameObject);

            OnScoresSuccess += onScoresSuccess;
            OnScoresFailed += onScoresFailed;

            m_users = new Dictionary< string, IUserProfile>();
        }
        else
        {
            // The duplicate removes its whole GameObject, so any other components on it go too.
            Destroy(gameObject);
        }
	}

	//---------------------------------------------------------
	void OnDestroy ()
	{
		// Only the registered instance unhooks and closes, so duplicates destroyed in Awake cannot
		// close the live service.
		if( this == Instance )
		{
			OnScoresSuccess -= onScoresSuccess;
			OnScoresFailed -= onScoresFailed;

			// close if this has initialised
			Close();
		}
	}

    void onScoresSuccess(string leaderboardid, ILeaderboard leaderboard)
    {
        // -1 marks a missing leaderboard or score array, which keeps it apart from a real empty
        // result of 0.
        int numScores = leaderboard != null ? (leaderboard.scores != null ? leaderboard.scores.Length : -1) : -1;

        if (m_log != null) m_log.Log("Scores Succeded - " + leaderboardid + "num scores " + numScores);
        
    }
    void onScoresFailed(string leaderboardid, string error)
    {
        if (m_log != null) m_log.Log("Scores Failed - " + leaderboardid + " " + error);
    }


    //---------------------------------------------------------
    public GameSocialIdentifiers Identifiers
    {
        get
        {
            return m_identifiers;
        }
    }

    //---------------------------------------------------------
	public abstract void Authenticate (); 

	//---------------------------------------------------------
	public abstract void ShowLeaderboards();
    public abstract void ShowLeaderboard(string leaderboard);
	public abstract void ShowAchievements();
	public abstract void Close();

	//---------------------------------------------------------
	public abstract void ReportScore(string leaderboardid, long score);
	public abstract void RequestScores(string leaderboardid, TimeScope scope, int start, int count);

	// visual
	public abstract void ShowWidget();
	public abstract void HideWidget();

	//---------------------------------------------------------
	void Start()
	{
		// Awake resets Authenticated to false, so sign-in normally starts here unless something
		// set the flag in between.
		if (!Authenticated)
			Authenticate ();
	}

	//---------------------------------------------------------
	void Update ()
	{
		Poll ();
	}

	//---------------------------------------------------------
	protected virtual void Poll()
	{
	}

    //---------------------------------------------------------
    protected void PlayerAuthenticated(string alias)
    {
        // Subclasses call this once sign-in completes, setting the flag Start checks.
        Authenticated = true;

        if (m_log != null) m_log.Log("Player - " + alias);
    }

	//---------------------------------------------------------
	protected string GetContentId(string name)
	{
		if (m_identifiers != null)
		{
			return m_identifiers.GetId (name, Platform);
		}
		return name;
	}

	//---------------------------------------------------------
	protected string GetContentName(string id)
	{
		if (m_identifiers != null)
		{
			return m_identifiers.GetName(id, Platform);
		}
		return "unknown";
	}

    //---------------------------------------------------------
	// Achievements Only
	public void ReportAchievement(string id, float progress, Action<bool> func = null)
	{
		// check if complete
		float storedProg = MD5Util.GetFloat(id, 0.0f);

		// bound and compare 
		progress = Mathf.Clamp(progress, 0.0f, 100.0f);
		// Only progress above the stored value is sent: stored 50 and new 40 is dropped, while 150
		// is clamped to 100 and sent.
		if( storedProg < progress)
		{
			AnalyticManager.logEvent("achievement", id, progress.ToString());

			ReportProgress(id, progress, func);
			// Saved right after ReportProgress is called, without waiting for func.
			MD5Util.SetFloat(id, progress);
		}
	}

    protected abstract void ReportProgress(string id, float percentage, Action<bool> callback);

    public static GameSocialData SocialData
    {
        get
        {
            // Null when there is no instance or no data asset is assigned.
            if (m_instance != null && m_instance.m_socialData != null)
                return m_instance.m_socialData;

            return null;
        }
    }

    private Dictionary<string, IUserProfile> m_users = new Dictionary<string, IUserProfile>();
    public Dictionary<string, IUserProfile> Users
    {
        get
        {
            return m_users;
        }
    }

    /// <summary>
    /// Returns null here; platform subclasses may override it.
    /// </summary>
    public virtual ILocalUser User
    {
        get
        {
            return null;
        }
    }

}
