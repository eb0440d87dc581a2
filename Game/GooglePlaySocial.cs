using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The social platform of the Google build, on Unity's Social API (its active platform). The
/// game's leaderboard and achievement names are turned into the platform's ids through
/// GameSocial's identifiers. Sign-in runs at start (GameSocial.Start) and again from the Google
/// Play panel; the platform counts as ready once the first sign-in attempt has answered.
/// </summary>
[AddComponentMenu("CyraRel/Game Social/Google Play")]
public class GooglePlaySocial : GameSocial, ISignInOut
{
	//---------------------------------------------------------
	// properties
	public override bool IsSupported
	{
		// Google Play game services exist on Android devices only.
		get { return Application.platform == RuntimePlatform.Android; }
	}

	public override string Platform
	{
		get { return "google"; }
	}

	/// <summary>
	/// Signing out only leaves the game's session: the platform's user stays authenticated.
	/// </summary>
	public override bool isSignedIn
	{
		get { return Authenticated && Social.localUser.authenticated; }
	}

	public override string UserName
	{
		get { return Social.localUser.userName; }
	}

	public override ILocalUser User
	{
		get { return Social.localUser; }
	}

	//---------------------------------------------------------
	// sign in / out
	public override void Authenticate()
	{
		Social.localUser.Authenticate(OnAuthenticated);
	}

	private void OnAuthenticated(bool success)
	{
		isReady = true;

		if (success)
		{
			Users[Social.localUser.id] = Social.localUser;
			PlayerAuthenticated(Social.localUser.userName);

			if (OnSignedIn != null)
				OnSignedIn();
		}
		else
		{
			Authenticated = false;

			if (OnSignInFailed != null)
				OnSignInFailed();
		}
	}

	/// <summary>
	/// Starts a sign-in and returns whether the player is signed in when the call returns; the
	/// result also comes through OnSignedIn / OnSignInFailed.
	/// </summary>
	public bool signIn()
	{
		Authenticate();
		return isSignedIn;
	}

	public void signOut()
	{
		Users.Remove(Social.localUser.id);
		Authenticated = false;

		if (OnSignedOut != null)
			OnSignedOut();
	}

	/// <summary>
	/// The Social API holds nothing that needs closing.
	/// </summary>
	public override void Close()
	{
	}

	//---------------------------------------------------------
	// platform UI
	public override void ShowLeaderboards()
	{
		if (!isSignedIn)
			return;

		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// The Social API shows all leaderboards together, so this shows them all.
	/// </summary>
	public override void ShowLeaderboard(string leaderboard)
	{
		ShowLeaderboards();
	}

	public override void ShowAchievements()
	{
		if (!isSignedIn)
			return;

		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Google Play has no widget.
	/// </summary>
	public override void ShowWidget()
	{
	}

	public override void HideWidget()
	{
	}

	//---------------------------------------------------------
	// scores
	public override void ReportScore(string leaderboardid, long score)
	{
		if (!isSignedIn)
			return;

		Social.ReportScore(score, GetContentId(leaderboardid), success =>
		{
			if (m_log != null) m_log.Log("ReportScore - " + leaderboardid + " " + score + " " + success);
		});
	}

	/// <summary>
	/// Answers through OnScoresSuccess / OnScoresFailed with the leaderboard loaded for the range
	/// [start, start + count), and through OnLocalPlayerScoreSuccess / OnLocalPlayerScoreFailed with
	/// the player's own rank and score on it (-1 and -1 when the player has no entry). Both answer
	/// with the name the caller asked for. Without a signed-in player both fail at once.
	/// </summary>
	public override void RequestScores(string leaderboardid, TimeScope scope, int start, int count)
	{
		if (!isSignedIn)
		{
			ScoresFailed(leaderboardid, "not signed in");
			return;
		}

		ILeaderboard leaderboard = Social.CreateLeaderboard();
		leaderboard.id = GetContentId(leaderboardid);
		leaderboard.timeScope = scope;
		leaderboard.userScope = UserScope.Global;
		leaderboard.range = new UnityEngine.SocialPlatforms.Range(start, count);
		leaderboard.LoadScores(success =>
		{
			if (!success)
			{
				ScoresFailed(leaderboardid, "scores not loaded");
				return;
			}

			OnScoresSuccess(leaderboardid, leaderboard);

			IScore own = leaderboard.localUserScore;
			if (OnLocalPlayerScoreSuccess != null)
				OnLocalPlayerScoreSuccess(leaderboardid, own != null ? own.rank : -1, own != null ? own.value : -1);
		});
	}

	private void ScoresFailed(string leaderboardid, string error)
	{
		OnScoresFailed(leaderboardid, error);

		if (OnLocalPlayerScoreFailed != null)
			OnLocalPlayerScoreFailed(leaderboardid, error);
	}

	//---------------------------------------------------------
	// achievements
	protected override void ReportProgress(string id, float percentage, Action<bool> callback)
	{
		if (!isSignedIn)
		{
			if (callback != null)
				callback(false);
			return;
		}

		Social.ReportProgress(GetContentId(id), percentage, success =>
		{
			if (callback != null)
				callback(success);
		});
	}
}
