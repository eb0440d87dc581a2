/*
 * Implements Unity's ISocialPlatform on top of an Azure Mobile Services connector, kept as one
 * persistent scene object. Awake builds the connector from CyraRelSettings, the user cache and a
 * device-bound local user, then starts its sign-in. Later calls reach the connector through the
 * static Service property. Users is a shared id-to-profile cache that LoadUsers, AddProfile and
 * the Score parser add to without replacing entries. Score reporting forwards to the connector and
 * turns its reply string into a bool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Azure;

// ReSharper disable once CheckNamespace
public class AzurePlatform : MonoBehaviour, ISocialPlatform
{	
	public static AzurePlatform Instance { get; private set; }
	
	/// <summary>
	/// Null until Awake has set up an instance and the connector reports it is initialised; callers
	/// check for null before sending requests, as ReportScore does.
	/// </summary>
	public static AzureMobileServices Service { 
		get {
			if (Instance != null && Instance.m_service != null && Instance.m_service.Initialised()) {
				return Instance.m_service;
			}
			
			return null;
		}
	}
 
	/// <summary>
	/// Reads through the static Instance, so every component sees the same cache; it is null before
	/// the first Awake.
	/// </summary>
	public Dictionary<string, IUserProfile> Users {
		get {
			if (Instance != null) {
				return Instance.m_users;
			}
			return null;
		}
	}
 
	private AzureMobileServices m_service;
 
	private Dictionary<string, IUserProfile> m_users;
 
	private Leaderboard m_leaderboard;
 
	void Awake()
	{
		// The first instance wins and survives scene loads; any later copy destroys its own
		// GameObject.
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
			// Initialzise Azure mobile services.
			m_leaderboard = CreateLeaderboard() as Leaderboard;
			m_service = new AzureMobileServices(CyraRelSettings.Instance.AzureUrl,
				CyraRelSettings.Instance.AzureKey, this);
			m_users = new Dictionary<string, IUserProfile>();
			
			m_localUser = new LocalUser();
			// The local user's id is the device identifier, so one device maps to the same profile
			// id across runs.
			m_localUser.id = SystemInfo.deviceUniqueIdentifier;
			m_localUser.userName = "Unknown";
			// Signs in: looks the profile up, and creates it when there is none.
			m_localUser.Authenticate(null);

		} else {
			Destroy(gameObject);
		}
	}

	public void LoadScores(ILeaderboard board, System.Action<bool> callback)
	{
		board.LoadScores(callback);
	}

	/// <summary>
	/// Unknown ids are cached as new profiles holding the id, with the id as the user name; the
	/// callback gets the cached profile of every id asked.
	/// </summary>
	public void LoadUsers (string[] userIDs, System.Action<IUserProfile[]> callback)
	{
		List<IUserProfile> list = new List<IUserProfile>();
		foreach (string userID in userIDs)
		{
			// Existing entries are reused, so a duplicate id in userIDs yields the same profile
			// object twice in the result.
			if (!Users.ContainsKey(userID))
			{
				Profile newUser = new Profile();
				newUser.id = userID;
				newUser.userName = userID;
				
				Users.Add(userID,newUser);
			}
			list.Add(Users[userID]);
		}
		
		if(callback != null)
		{
			IUserProfile[] users = list.ToArray();
			callback(users);
		}
	}
	
	public void ReportProgress (string achievementID, double progress, System.Action<bool> callback)
	{
	}
	
	public void LoadAchievementDescriptions (System.Action<IAchievementDescription[]> callback)
	{
	}
	
	public void LoadAchievements (System.Action<IAchievement[]> callback)
	{
	}
	
	public IAchievement CreateAchievement ()
	{
		return null;
	}
	
	public void ReportScore (long score, string board, System.Action<bool> callback)
	{
		Score newScore = new Score();
		newScore.userID = Social.localUser.id;
		newScore.leaderboardID = board;
		newScore.value = score;
		// Without a ready connector no request is sent and the callback gets false at once.
		if(Service == null)
		{
			if(callback != null) callback(false);
			return;
		}
		Service.ReportScore(newScore, result => {
			if(callback != null)
			{
				// Only a null or empty reply string gives false; any other text gives true.
				if(!string.IsNullOrEmpty(result))
				{
					callback(true);
				}
				else
				{
					callback(false);
				}
			}
		});
	}
	
	public void LoadScores (string leaderboardID, System.Action<IScore[]> callback)
	{
	}
	
	public ILeaderboard CreateLeaderboard ()
	{
		return new Leaderboard();
	}
	
	public void ShowAchievementsUI ()
	{
	}
	
	public void ShowLeaderboardUI ()
	{
	}
	
	public void Authenticate (ILocalUser user, System.Action<bool> callback)
	{
		user.Authenticate(callback);
	}
	
	public void LoadFriends (ILocalUser user, System.Action<bool> callback)
	{
		// A null user is ignored and the callback is not called.
		if(user != null)
		{
			user.Authenticate(callback);
		}
	}
	
	public bool GetLoading (ILeaderboard board)
	{
		return false;
	}
	
	LocalUser m_localUser;
	public ILocalUser localUser {
		get {
			return m_localUser;
		}
	}
	
	/// <summary>
	/// Keeps the first profile stored for an id, so the returned profile may be a different object
	/// from the one passed in.
	/// </summary>
	public IUserProfile AddProfile (Profile profile)
	{
		if (!Users.ContainsKey(profile.id)) {
			Users.Add(profile.id, profile);
		}
		return Users[profile.id];
	}
}

namespace Azure {
	public class Profile : IUserProfile
	{
		public Profile ()
		{
		
		}
	
		/// <summary>
		/// Only id and name take part in JSON (de)serialisation; the other members carry
		/// JsonIgnore.
		/// </summary>
		[Newtonsoft.Json.JsonProperty("id")]
		public string id {
			get;
			set;
		}
	
		[Newtonsoft.Json.JsonProperty("name")]
		public string userName {
			get;
			set;
		}
	
		[Newtonsoft.Json.JsonIgnore]
		public bool isFriend {
			get;
			set;
		}
	
		[Newtonsoft.Json.JsonIgnore]
		public UserState state {
			get;
			set;
		}
	
		[Newtonsoft.Json.JsonIgnore]
		public Texture2D image {
			get;
			set;
		}
		
		[Newtonsoft.Json.JsonIgnore]
		public string picture_url {
			get;
			set;
		}
	}
}

public class AzureResponse<T>
{
	
    public AzureResponse()
    {
    }
    

    public AzureResponseStatus Status { get; set; }

    public T ResponseData { get; set; }

}
