using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's Facebook features: inviting friends, which the play menu rewards, and sharing a
/// score, which the score screen rewards. Each answer comes back through OnInvite or OnShare.
/// The invite count and its timer are kept in PlayerPrefs.
/// </summary>
public static class GameFacebook
{
	private const string c_inviteResetKey = "invite_reset_time";
	private const string c_invitesMadeKey = "invites_made";

	private const string c_inviteTitle = "Shoot some hoops with me";
	private const string c_inviteMessage = "Swipe to throw, sink the shots and try to beat my score!";
	private const string c_shareCaption = "Swipe to throw, sink the shots.";
	private const string c_shareDescription = "Think you can beat it?";

	// The friends a request went to; empty when it was cancelled or failed.
	public static event System.Action<string[]> OnInvite;

	// The result of each score post, whatever it was.
	public static event System.Action<FBResult> OnShare;

	// Time since the invite rewards last ran out; never reset reads as long ago.
	public static readonly SavedTimer InviteResetTime = new SavedTimer(c_inviteResetKey);

	// Invite rewards given since the offer last reappeared.
	public static readonly IntProperty NumInvitesMade = new IntProperty(c_invitesMadeKey, 0);

	public static void Invite()
	{
		FB.AppRequest(c_inviteMessage, c_inviteTitle, OnAppRequest);
	}

	/// <summary>
	/// Posts the score to the player's feed with a link to the store page.
	/// </summary>
	public static void ShareScore(int score, Settings.GameTypes mode)
	{
		string link = (GameSocial.SocialData != null) ? GameSocial.SocialData.StoreUrl : string.Empty;
		string name;
		if (mode == Settings.GameTypes.Traditional)
		{
			name = string.Format("I sank {0} of {1} shots!", score, Settings.shotsTraditional);
		}
		else
		{
			name = string.Format("I scored {0:#,##0} in {1} mode!", score, mode);
		}
		FB.Feed(link, name, c_shareCaption, c_shareDescription, OnFeed);
	}

	private static void OnFeed(FBResult result)
	{
		if (OnShare != null)
		{
			OnShare(result);
		}
	}

	private static void OnAppRequest(FBResult result)
	{
		string[] invites = Recipients(result);
		if (OnInvite != null)
		{
			OnInvite(invites);
		}
	}

	/// <summary>
	/// Reads the "to" list of a request answer, such as {"request":"1","to":["a","b"]}; a
	/// cancelled or failed request has none.
	/// </summary>
	private static string[] Recipients(FBResult result)
	{
		List<string> invites = new List<string>();
		if (result != null && string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.Text))
		{
			Hashtable answer = MiniJsonExtensions.hashtableFromJson(result.Text);
			ArrayList to = (answer != null) ? answer["to"] as ArrayList : null;
			if (to != null)
			{
				foreach (object id in to)
				{
					invites.Add(id.ToString());
				}
			}
		}
		return invites.ToArray();
	}
}
