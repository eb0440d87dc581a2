/*
 * Holds the state of one leaderboard view: the local user's rank and score, error flags and a
 * dirty flag, with OnUpdate fired when results arrive. The single-argument RequestUpdate fetches
 * the top five directly through an Azure.Leaderboard. The other path asks GameSocial for scores
 * and waits for OnScoresSuccess or OnScoresFailed, which act only on the id given to the latest
 * RequestUpdate.
 */
using System;
using UnityEngine.SocialPlatforms;

public class HiScoreTableData
{
    public ILeaderboard Leaderboard { get; private set; }
    public int LocalRank { get; set; }
    public long LocalScore { get; set; }
    public bool IsDirty { get; set; }
    public ErrorCodes Errors { get; set; }
    public bool ScoresRequested { get; set; }
    public bool LocalScoreRequested { get; set; }
    public Action<HiScoreTableData> OnUpdate;

    string m_leaderboardid;

    public void RequestUpdate(string leaderboardid)
    {
        // Create/Recreate the leaderboard with the new scope
        if (Leaderboard == null) {
            Leaderboard = new Azure.Leaderboard();
        }

        Leaderboard.id = leaderboardid;
        Leaderboard.range = new UnityEngine.SocialPlatforms.Range(1, 5);
        // Scopes: Today, Week, All
        Leaderboard.timeScope = UnityEngine.SocialPlatforms.TimeScope.AllTime;
        Leaderboard.userScope = UnityEngine.SocialPlatforms.UserScope.Global;

        // OnScoresSuccess may have replaced Leaderboard with a non-Azure result. In that case the
        // cast yields null and the GameSocial path is used for today's top five.
        Azure.Leaderboard leaderboard = Leaderboard as Azure.Leaderboard;
        if (leaderboard != null) {
            leaderboard.GetScores(true, 5, true, (result) => {
                if (leaderboard.localUserScore != null) {
                    LocalRank = leaderboard.localUserScore.rank;
                    LocalScore = leaderboard.localUserScore.value;
                }
                else {
                    // -1 and 0 mean the local user has no entry in the result.
                    LocalRank = -1;
                    LocalScore = 0;
                }
                if (OnUpdate != null) {
                    OnUpdate(this);
                }
            });
        }
        else {
            RequestUpdate(leaderboardid, 1, 5, TimeScope.Today);
        }
    }

    public void RequestUpdate(string leaderboardid, int start, int count, UnityEngine.SocialPlatforms.TimeScope scope)
    {
        m_leaderboardid = leaderboardid;
        GetScores(leaderboardid, start, count, scope);
    }

    public void GetScores(string leaderboardid, int start, int count, UnityEngine.SocialPlatforms.TimeScope scope)
    {
        // Only one GameSocial request is outstanding at a time, and calls made meanwhile are
        // dropped.
        if (ScoresRequested == false) {
            ScoresRequested = true;
            // Clears only the leaderboard bit, so a LocalError flag survives.
            Errors &= ~ErrorCodes.LeaderboardError;
            GameSocial.Instance.RequestScores(leaderboardid, scope, start, count);
        }
    }

    public void OnScoresSuccess(string leaderboardid, ILeaderboard leaderboard)
    {
        if (leaderboardid == m_leaderboardid) {
            ScoresRequested = false;
            Leaderboard = leaderboard;

            if (leaderboard != null && leaderboard.localUserScore != null) {
                LocalRank = leaderboard.localUserScore.rank;
                LocalScore = leaderboard.localUserScore.value;
            }
            else {
                LocalRank = -1;
                LocalScore = 0;
            }
            IsDirty = true;

            // While LocalScoreRequested is set, the notification is held back, though IsDirty
            // still records that the data changed.
            if (OnUpdate != null && LocalScoreRequested == false) {
                OnUpdate(this);
            }
        }
    }

    public void OnScoresFailed(string leaderboardid, string error)
    {
        if (leaderboardid == m_leaderboardid) {
            ScoresRequested = false;

            Errors |= ErrorCodes.LeaderboardError;
            IsDirty = true;

            if (OnUpdate != null && LocalScoreRequested == false) {
                OnUpdate(this);
            }
        }
    }

    /// <summary>
    /// The values are bit flags that combine, so 3 means both a local and a leaderboard error.
    /// </summary>
    [Flags]
    public enum ErrorCodes
    {
        Success = 0,
        LocalError = 1,
        LeaderboardError = 2,
    };

}

public class HiScoreTableDataGlobal : HiScoreTableData
{
}

public class HiScoreTableDataTodays : HiScoreTableDataGlobal
{
}
