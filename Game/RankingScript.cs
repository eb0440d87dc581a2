/// <summary>
/// Fetches and displays leaderboard standings for three game modes, each over all time and today,
/// six in all. Update walks the list one entry per frame and requests any entry not yet received,
/// keeping at most one request in flight through the requested field. The four GameSocial event
/// handlers fill that entry and count down the pending responses. AnimationStart shows the entry at
/// index on the text meshes, and AnimationEnd moves index on to the next entry that has data.
/// </summary>
public class RankingScript : UnityEngine.MonoBehaviour
{

    public UnityEngine.TextMesh m_title;
    public UnityEngine.TextMesh m_bestScore;
    public UnityEngine.TextMesh m_yourScore;
    public UnityEngine.TextMesh m_yourRank;
    public UnityEngine.TextMesh m_debug;
    public LocalizedTextAsset m_translator;

    /// <summary>
    /// Filled in Start, so the Update and Animation methods assume Start has already run.
    /// </summary>
    private Ranking[] rankings;
    /// <summary>
    /// The entry whose responses are pending; null means no request is in flight, and Update only
    /// starts a new one then.
    /// </summary>
    private Ranking requested;
    private int index;
    /// <summary>
    /// Responses still expected for requested; set to 2 by GetRanking and counted down in
    /// RegisterResponse.
    /// </summary>
    private int m_awaitingResponse;
    private int m_numSuccess;
    private int m_updateIndex;

    public class Ranking
    {
        public Ranking(string _title, string _level, bool _todays)
        {
            this.title = _title;
            this.level = _level;
            this.todays = _todays;
        }
        public string title;
        public string level;
        public bool bReceived;
        public bool todays;
        /// <summary>
        /// -1 marks a value that was never received or whose request failed; the display shows "?"
        /// for it.
        /// </summary>
        public int rank = -1;
        public int rankScore = -1;
        public int topScore = -1;
        
    }

    private void Start()
    {
        
        rankings = new Ranking[6];
        
        rankings[0] = new Ranking(Language.Get("fe_survival_alltime"), "survival_leaderboard", false);
        rankings[1] = new Ranking(Language.Get("fe_survival_today"), "survival_leaderboard", true);
        rankings[2] = new Ranking(Language.Get("fe_arcade_alltime"), "arcade_leaderboard", false);
        rankings[3] = new Ranking(Language.Get("fe_arcade_today"), "arcade_leaderboard", true);
        rankings[4] = new Ranking(Language.Get("fe_25shots_alltime"), "25shots_leaderboard", false);
        rankings[5] = new Ranking(Language.Get("fe_25shots_today"), "25shots_leaderboard", true);

    }

    private void OnEnable()
    {
        // Handlers are only attached if GameSocial exists at enable time; OnDisable detaches them
        // under the same check, keeping the pairs balanced.
        if (GameSocial.Instance != null)
        {
            GameSocial.Instance.OnScoresSuccess += OnScoresSuccess;
            GameSocial.Instance.OnScoresFailed += OnScoresFailed;
            GameSocial.Instance.OnLocalPlayerScoreSuccess += OnLocalPlayerScoreSuccess;
            GameSocial.Instance.OnLocalPlayerScoreFailed += OnLocalPlayerScoreFailed;
        }
    }

    private void OnDisable()
    {
        if (GameSocial.Instance != null)
        {
            GameSocial.Instance.OnScoresSuccess -= OnScoresSuccess;
            GameSocial.Instance.OnScoresFailed -= OnScoresFailed;
            GameSocial.Instance.OnLocalPlayerScoreSuccess -= OnLocalPlayerScoreSuccess;
            GameSocial.Instance.OnLocalPlayerScoreFailed -= OnLocalPlayerScoreFailed;
        }
    }

    private void Update()
    {
        if (requested == null)
        {
            // Entries already received are skipped, while failed ones stay false and are retried
            // on a later pass through the list.
            if (rankings[m_updateIndex].bReceived == false)
            {
                GetRanking(rankings[m_updateIndex]);
            }
            m_updateIndex++;
            if (m_updateIndex >= rankings.Length)
            {
                m_updateIndex = 0;
            }
        }
        
        if (m_debug != null)
        {
            m_debug.text = m_awaitingResponse.ToString();
            if (requested != null)
            {
                m_debug.text += requested.level;
            }
        }
    }

    private void OnLocalPlayerScoreSuccess(string leaderboardid, int rank, long score)
    {
        // These handlers write into requested and rely on a request being in flight when they
        // fire.
        requested.rank = rank;
        requested.rankScore = (int)score;

        m_numSuccess++;
        RegisterResponse();
    }

    private void OnLocalPlayerScoreFailed(string leaderboardid, string error)
    {
        requested.rank = -1;
        requested.rankScore = -1;
        RegisterResponse();
    }

    private void OnScoresSuccess(string leaderboardid, UnityEngine.SocialPlatforms.ILeaderboard leaderboard)
    {
        if (leaderboard != null && leaderboard.scores != null && leaderboard.scores.Length > 0)
        {
            requested.topScore = (int)leaderboard.scores[0].value;
        }
        
        m_numSuccess++;
        RegisterResponse();
    }

    private void OnScoresFailed(string leaderboardid, string error)
    {
        requested.topScore = -1;
        RegisterResponse();
    }

    private void RegisterResponse()
    {
        m_awaitingResponse--;
        // The request closes after both responses arrive; it is marked received only if both
        // succeeded, so a single failure leads to a full retry.
        if (m_awaitingResponse <= 0)
        {
            if (m_numSuccess >= 2)
            {
                requested.bReceived = true;
            }
            
            m_numSuccess = 0;
            m_awaitingResponse = 0;
            // Clearing this lets Update move on to the next entry.
            requested = null;
        }
    }
             
    private void GetRanking(Ranking ranking)
    {
        // If the player is not authenticated, nothing is requested and requested stays null, so
        // Update keeps cycling and tries again each frame.
        if (GameSocial.Instance != null && GameSocial.Instance.Authenticated == true)
        {
            requested = ranking;
            m_awaitingResponse = 2; // 1 for local player rank and 1 for best score
            m_numSuccess = 0;

            UnityEngine.SocialPlatforms.TimeScope period = (ranking.todays == true ? UnityEngine.SocialPlatforms.TimeScope.Today : UnityEngine.SocialPlatforms.TimeScope.AllTime);
            // Time scope Today or AllTime follows the entry's todays flag.
            GameSocial.Instance.RequestScores(ranking.level, period, 1, 1);
        }
    }

    private void AnimationStart()
    {
        Ranking ranking = rankings[index];
        update(ranking);
    }

    private void update(Ranking ranking)
    {
        if (m_title != null)
        {
            m_title.text = ranking.title;
        }

        if (m_yourRank != null)
        {
            if (ranking.rank > 0)
            {
                m_yourRank.text = ranking.rank.ToString();
                // Ranks ending in 11 to 13 take "th", so 112 gives "112th", 22 gives "22nd" and
                // 101 gives "101st".
                int lastTwo = ranking.rank % 100;
                bool teen = lastTwo >= 11 && lastTwo <= 13;
                if (!teen && m_yourRank.text.EndsWith("1")) m_yourRank.text += "st";
                else if (!teen && m_yourRank.text.EndsWith("2")) m_yourRank.text += "nd";
                else if (!teen && m_yourRank.text.EndsWith("3")) m_yourRank.text += "rd";
                else m_yourRank.text += "th";
            }
            else
            {
                // Rank 0 and the -1 sentinel both show "?".
                m_yourRank.text = "?";
            }
        }

        if (m_bestScore != null)
        {
            if (ranking.topScore != -1)
            {
                // The "#,0" format adds group separators, so 1234567 becomes "1,234,567" and 7 stays "7".
                m_bestScore.text = ranking.topScore.ToString("#,0");
            }
            else
            {
                m_bestScore.text = "?";
            }
        }

        if (m_yourScore != null)
        {
            if (ranking.rankScore != -1)
            {
                m_yourScore.text = ranking.rankScore.ToString("#,0");
            }
            else
            {
                m_yourScore.text = "?";
            }
        }
    }

    private void AnimationEnd()
    {
        // Remembered so the loop below stops after one full lap.
        int currentIndex = index;

        // Increment index, if it's the end or everything is false then wrap around
        do
        {
            index++;
            if (index >= rankings.Length)
            {
                index = 0;
            }
        }
        while (index != currentIndex && rankings[index].bReceived == false);
    }
}
