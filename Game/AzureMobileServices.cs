/*
 * Sends leaderboard, profile, game-list and login requests to an Azure Mobile Services backend
 * through Unity's WWW class. Each public method packs its arguments into a WWWForm and starts the
 * SendData coroutine on the owner MonoBehaviour, so requests run only while that owner is active.
 * SendData adds the application key header, sends the form as a query string for Get or as the
 * body for Post, and hands the reply text or error text to the callback. Friend-scoped variants
 * Post to the same endpoint as their global Get counterparts and add a friends list built by
 * getIds.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Text;
using System.Collections;
using System;
using Azure;
 
/**
 * Azure mobile services connector. 
 */
public class AzureMobileServices
{

	public enum HttpMode
	{
		Get,
		Post
	}
 
	MonoBehaviour m_owner;
 
	string m_url;
 
	string m_key;
 
	public AzureMobileServices (string url, string key, MonoBehaviour owner)
	{
		m_url = url;
 
		m_key = key;
 
		m_owner = owner;
 
		// Ensures a single slash between base and method, so a base of "host" and the method
		// "api/scores" give "host/api/scores".
		if (!m_url.EndsWith ("/")) {
			m_url += "/";
		}
	}
 	
	/// <summary>
	/// Read by FacebookAuthenticate, so it has to be set before that call.
	/// </summary>
	public string AccessToken {
		set;
		get;
	}
	
	public MonoBehaviour Owner
	{
		set { m_owner = value; }
	}
 
	/// <summary>
	/// Returns true here, so AzurePlatform.Service is non-null whenever the instance and the
	/// connector exist.
	/// </summary>
	public bool Initialised ()
	{
		return true;
	}
 
	IEnumerator SendData (string method, WWWForm form, HttpMode mode, Action<string> callback)
	{
 
		string url = m_url + method;
 
		Hashtable headers = form.headers;
 
		headers ["X-ZUMO-APPLICATION"] = m_key;
 
		WWW www;
 
		// Get sends the url-encoded form fields as the query string, for example
		// "leaderboardid=main&skip=0&take=10" after the '?'; Post sends the same bytes as the
		// request body.
		if (mode == HttpMode.Get) {
			string content = Encoding.ASCII.GetString (form.data);
			url += "?" + content;
			www = new WWW (url, null, headers);
		} else {
			www = new WWW (url, form.data, headers);
		}
		
 
		yield return www;
 
		if (www.isDone) {
			// Success and failure reach the same callback, one with the response text and the
			// other with the error message, so the callback cannot tell them apart by type.
			if (string.IsNullOrEmpty (www.error)) {
				if (callback != null) {
					callback (www.text);
				}
			} else {
				if (callback != null) {
					callback (www.error);
				}
			}
		}
	}
 
	public void GetNumGlobalScores (string leaderboardid, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		form.AddField ("leaderboardid", leaderboardid);
 
		m_owner.StartCoroutine (SendData ("api/numscores", form, HttpMode.Get, callback));
	}
	
	public void GetNumFriendScores (string leaderboardid, string[] friends, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		string ids = getIds (friends);
		
		form.AddField ("leaderboardid", leaderboardid);
 
		form.AddField ("friends", ids);
		
		m_owner.StartCoroutine (SendData ("api/numscores", form, HttpMode.Post, callback));
	}
 
	public void GetGlobalScores (string leaderboardid, int from, int count, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
		
		form.AddField ("leaderboardid", leaderboardid);
		
		form.AddField ("skip", from);
		
		form.AddField ("take", count);
		
		m_owner.StartCoroutine (SendData ("api/scores", form, HttpMode.Get, callback));
	}
	
	public void GetFriendScores (string leaderboardid, string[] friends, int skip, int take, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		string ids = getIds (friends);
		
		form.AddField ("leaderboardid", leaderboardid);
		
		form.AddField ("skip", skip);
		
		form.AddField ("take", take);
		
		form.AddField ("friends", ids);
		
		m_owner.StartCoroutine (SendData ("api/scores", form, HttpMode.Post, callback));
	}
	
	public void GetGlobalRank (string userid, string leaderboardid, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		form.AddField ("userid", userid);
 
		form.AddField ("leaderboardid", leaderboardid);
		
		m_owner.StartCoroutine (SendData ("api/userscore", form, HttpMode.Get, callback));
	}
 
	public void GetFriendsRank (string userid, string leaderboardid, string[] friends, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		string ids = getIds (friends);
 
		form.AddField ("userid", userid);
 
		form.AddField ("leaderboardid", leaderboardid);
 
		form.AddField ("friends", ids);
		
		m_owner.StartCoroutine (SendData ("api/userscore", form, HttpMode.Post, callback));
	}
 
	/// <summary>
	/// Posts to the score table rather than to an api/ endpoint, with the value sent as its decimal
	/// text.
	/// </summary>
	public void ReportScore (Score score, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		form.AddField ("userid", score.userID);
 
		form.AddField ("leaderboardid", score.leaderboardID);
 
		form.AddField ("value", score.value.ToString ());
 
		m_owner.StartCoroutine (SendData ("tables/score", form, HttpMode.Post, callback));
 
	}
	
	public void GetProfile (string userid, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		form.AddField ("id", userid);
 
		m_owner.StartCoroutine (SendData ("api/profiles", form, HttpMode.Get, callback));
 
	}
	
	public void UpdateProfile (IUserProfile user, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		form.AddField ("id", user.id);
		
		form.AddField ("name", user.userName);
		
		m_owner.StartCoroutine (SendData ("api/profiles", form, HttpMode.Post, callback));
 
	}
	
	public void AddProfile (Profile profile, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
 
		form.AddField ("id", profile.id);
 
		form.AddField ("name", profile.userName);
 
		m_owner.StartCoroutine (SendData ("tables/profile", form, HttpMode.Post, callback));
 
	}
	
	public void GetGames (string store, string lang, Action<string> callback)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("store", store);
		form.AddField ("lang", lang);
		
		m_owner.StartCoroutine (SendData ("api/games", form, HttpMode.Get, callback));
 
	}

	#region API Based Authentication
	
	public void FacebookAuthenticate ()
	{
		WWWForm form = new WWWForm ();
 
		form.AddField ("access_token", this.AccessToken);
 
		// The reply is only logged; nothing is stored and no caller is told the result.
		m_owner.StartCoroutine (SendData ("login/facebook", form, HttpMode.Post, 
			result => {
				Debug.Log("Azure Facebook : " + result);
			}));
 
	}
	#endregion
	
	#region USEFULL
	/// <summary>
	/// Builds a parenthesised list of quoted ids: ["a", "b"] gives ('a', 'b') and an empty array
	/// gives ().
	/// </summary>
	private string getIds (string[] friends)
	{
		
		string ids = "(";
		for (int i = 0; i < friends.Length; i++) {
			if (i > 0) {
				ids += ", ";
			}
			ids += "'" + friends [i] + "'";
		}
		ids += ")";
 
		return ids;
	}
	#endregion
}
