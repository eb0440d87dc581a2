/*
 * Implements Unity's ILeaderboard over the Azure service reached through AzurePlatform. GetScores
 * runs the _GetScores coroutine, which fetches the board size (only for a player-centred view) and
 * the local user's rank, places the visible range, and reloads the page through LoadScores only
 * when the range moved, nothing is loaded or an update is forced. userScope picks the service
 * calls: Global uses the global ones, any other scope sends the friend IDs from getFriends. Parsed
 * scores are linked to profiles in the shared AzurePlatform.Instance.Users cache.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Azure
{
	public class Leaderboard : IDisposable, ILeaderboard
	{
		private UserScope m_userScope;
		private Range m_range;
		private TimeScope m_timeScope;
		/// <summary>
		/// Holds whatever Score.Create returned for the rank reply; LoadUserScore clears it before
		/// each request.
		/// </summary>
		private IScore m_localUserScore 		= null;
		/// <summary>
		/// Board size used to clamp the player-centred window; GetMaxRange sets it to 0 before each
		/// request, and it stays 0 if no count can be parsed.
		/// </summary>
		private uint m_maxRange 				= 5;
		/// <summary>
		/// Visible page, replaced as a whole by ParseScores; null before any load and after a null
		/// or unparseable reply.
		/// </summary>
		private IScore[] m_scores 				= null;
		private string m_title 					= string.Empty;

		private bool m_loading                  = false;
		private string[] m_userIdsFilter        = null;

		private Action<bool> m_callback         = null;
		private int m_count                     = 0;
		/// <summary>
		/// Number of service requests _GetScores still waits for; callbacks decrement it while the
		/// coroutine polls it each frame, and volatile makes each poll reread the value.
		/// </summary>
		private volatile int pending;

		public void Dispose()
		{
			Debug.Log("Leaderboard disposed");
		}

		public void SetUserFilter(string[] userIDs)
		{
			m_userIdsFilter = userIDs;
		}

        /// <summary>
        /// Returns at once; the work runs as a coroutine on AzurePlatform.Instance and the callback
        /// fires later.
        /// </summary>
        public void GetScores(bool showTop, int numScoresToGet, bool forceUpdate, Action<bool> callback)
        {
            AzurePlatform.Instance.StartCoroutine(_GetScores(showTop, numScoresToGet, forceUpdate, callback));
        }

        /// <summary>
        /// Coroutine body. The `pending` counter holds the number of requests still awaiting their
        /// callback. Each wait loop yields frames until every one has called back, whether it
        /// succeeded or not.
        /// </summary>
        private IEnumerator _GetScores(bool showTop, int numScoresToGet, bool forceUpdate, Action<bool> callback)
        {
            // The old range is kept so the reload test below can tell whether the window moved.
            Range lastRange = this.range;

            // The size and rank requests start together and are awaited in one loop, so the
            // counter is reset at the start of each run.
            pending = 0;
            // The window around the player's rank is clamped to the board's end, so the total
            // count is fetched each time the window is placed.
            if (!showTop)
            {
                pending++;
                GetMaxRange((bool result) =>
                {
                    pending--;
                });
            }
            pending++;
            // The rank is fetched for both views, but only the player-centred view uses it, to
            // place the window.
            LoadUserScore((bool result) => 
            {
                pending--;
            });
            while (pending > 0)
                yield return null;

            if (!showTop)
            {
                if (localUserScore != null)
                {
                    int userRank = localUserScore.rank;

                    // Snaps the window to a multiple of the page size, then clamps it to the end
                    // of the board. With rank 17, page 5 and maxRange 18: 17/5*5 = 15, end 20 >
                    // 18, so top becomes 14 and the range is (14, 5). A rank under 5 gives 0,
                    // which is bumped to 1 because ranks are 1-based. numScoresToGet must be
                    // positive, since zero throws DivideByZeroException.
                    int top_pos = (userRank / numScoresToGet) * numScoresToGet;
                    if (top_pos == 0)
                        top_pos++;
                    int end_pos = top_pos + numScoresToGet;
                    if (end_pos > maxRange)
                    {
                        // With maxRange 0, as after a failed count, this gives 1 - numScoresToGet,
                        // which the next check lifts to 1.
                        top_pos = (int)maxRange - numScoresToGet + 1;
                        if (top_pos < 1)
                            top_pos = 1;
                    }

                    range = new Range(top_pos, numScoresToGet);
                }
                else
                {
                    // With no rank (request failed or no friend list), the player-centred view
                    // falls back to the top page.
                    range = new Range(1, numScoresToGet);
                }
            }
            else
            {
                range = new Range(1, numScoresToGet);
            }

            // Reload only if the range changed, nothing is loaded yet or an update is forced
            if (range.from != lastRange.from || range.count != lastRange.count || scores == null || scores.Length == 0 || forceUpdate)
            {
                pending++;
                LoadScores((bool result) =>
                {
                    pending--;
                });
            }
            while (pending > 0)
                yield return null;

            // The callback always gets true, even when a request reported failure; callers read
            // scores or localUserScore to see what loaded.
            if (callback != null)
                callback(true);
        }

        /// <summary>
        /// Fetch the maxrange to our UI overlay
        /// </summary>
        public void GetMaxRange(Action<bool> callback)
        {
            // Global boards ask for the total count; every other scope counts only among the IDs
            // from getFriends.
            if (this.m_userScope == UserScope.Global)
            {
                // Zeroed before the request, so while it is in flight, and after a reply without a
                // count, the board size reads as 0.
                this.m_maxRange = 0;
                AzurePlatform.Service.GetNumGlobalScores(this.id,

                    delegate(string result)
                    {
                        if (result != null)
                        {
                            Hashtable hash = MiniJsonExtensions.hashtableFromJson(result);
                            // The count is parsed from its text form; uint.TryParse writes 0 into
                            // m_maxRange when the text is not a whole non-negative number.
                            if (hash != null && hash.ContainsKey("count"))
                                uint.TryParse(hash["count"].ToString(), out this.m_maxRange);
                        }

                        if (callback != null)
                        {
                            // True means only that a reply arrived; a reply without a usable count
                            // still reports success.
                            if (result != null)
                                callback(true);
                            else
                                callback(false);
                        }

                    }

                );
            }
            else
            {
                string[] userIds = getFriends();

                this.m_maxRange = 0;
                // getFriends gives null when there is no local user or friend list; then nothing
                // is requested, m_maxRange stays 0 and the callback gets false at once.
                if (userIds != null)
                {
                    AzurePlatform.Service.GetNumFriendScores(this.id, userIds,

                        delegate(string result)
                        {
                            if (result != null)
                            {
                                Hashtable hash = MiniJsonExtensions.hashtableFromJson(result);
                                if (hash != null && hash.ContainsKey("count"))
                                    uint.TryParse(hash["count"].ToString(), out this.m_maxRange);
                            }

                            if (callback != null)
                            {
                                if (result != null)
                                    callback(true);
                                else
                                    callback(false);
                            }

                        }

                    );
                }
                else if (callback != null)
                {
                    callback(false);
                }
            }
        }

        /// <summary>
        /// Loads just the visible scores
        /// </summary>
        public void LoadScores(Action<bool> callback)
        {
            if (this.m_userScope == UserScope.Global)
            {
                // Range.from is 1-based, so one is subtracted; range (14, 5) sends start 13 and
                // count 5.
                AzurePlatform.Service.GetGlobalScores(this.id, m_range.from - 1, m_range.count,

                    delegate(string result)
                    {
                        // Load Scores
                        ParseScores(result);

                        // Safety for retries
                        if (callback != null)
                        {
                            // Success is judged by whether ParseScores produced an array, which
                            // may be empty; a null reply gives false.
                            if (m_scores != null)
                                callback(true);
                            else
                                callback(false);
                        }

                    }

                );
            }
            else
            {
                string[] userIds = getFriends();

                // Without a friend list no request is made and the callback gets false, leaving
                // m_scores as it was.
                if (userIds != null)
                {
                    AzurePlatform.Service.GetFriendScores(this.id, userIds, m_range.from - 1, m_range.count,

                        delegate(string result)
                        {
                            // Load Scores
                            ParseScores(result);

                            // Safety for retries
                            if (callback != null)
                            {
                                if (m_scores != null)
                                    callback(true);
                                else
                                    callback(false);
                            }

                        }

                    );
                }
                else if (callback != null)
                {
                    callback(false);
                }
            }
        }

        public void LoadUserScore(Action<bool> callback)
        {
            // Cleared first, so a rank from an earlier run is not used while this request runs or
            // after it fails.
            this.localUserScore = null;
            if (this.m_userScope == UserScope.Global)
            {
                AzurePlatform.Service.GetGlobalRank(AzurePlatform.Instance.localUser.id, id,

                    delegate(string result)
                    {
                        // A null return from Score.Create gives false here and makes _GetScores
                        // fall back to the top page.
                        m_localUserScore = Score.Create(result);
                        // Safety for retries
                        if (callback != null)
                        {
                            if (localUserScore != null)
                                callback(true);
                            else
                                callback(false);
                        }
                    }

                );
            }
            else
            {
                string[] userIds = getFriends();

                if (userIds != null)
                {
                    // The rank is computed among the friend IDs, which include the local user's
                    // own ID.
                    AzurePlatform.Service.GetFriendsRank(AzurePlatform.Instance.localUser.id, this.id, userIds,

                        delegate(string result)
                        {
                            m_localUserScore = Score.Create(result);

                            // Safety for retries
                            if (callback != null)
                            {
                                if (localUserScore != null)
                                    callback(true);
                                else
                                    callback(false);
                            }

                        }

                    );
                }
                else if (callback != null)
                {
                    callback(false);
                }
            }
        }

        /// <summary>
        /// Parses the scores pulled from Azure
        /// </summary>
        private void ParseScores(string json)
        {
            // Cleared up front, so a null or unparseable reply leaves no scores rather than the
            // previous page.
            m_scores = null;
            if (json != null)
            {
                // The reply is read as a bare JSON array and wrapped in an object so
                // hashtableFromJson can return a Hashtable: [a, b] becomes {"scores":[a, b]}.
                json = "{\"scores\":" + json + "}";
                var scoresHash = MiniJsonExtensions.hashtableFromJson(json);

                if (scoresHash != null)
                {
                    var scoreList = scoresHash ["scores"] as ArrayList;
                    List<Score> scores = new List<Score>();
                    // Null entries are skipped; each other entry becomes one Score, in reply
                    // order.
                    foreach (Hashtable scoreHash in scoreList)
                    {
                        if (scoreHash != null)
                        {
                            var score = new Score(scoreHash);
                            scores.Add(score);
                        }
                    }
                    m_scores = scores.ToArray();
                }

                // We should load the players up front to our array
                UpdateProfiles();
            }
        }

        /// <summary>
        /// Links each score to the profile in the shared AzurePlatform.Instance.Users cache. An
        /// unseen ID first gets a new Profile carrying only the score's name, so later scores for
        /// that user reuse the same entry.
        /// </summary>
        private void UpdateProfiles()
        {
            if (m_scores != null)
            {
                foreach (Score score in m_scores)
                {
                    if (score != null)
                    {
                        IUserProfile profile;
                        if (!AzurePlatform.Instance.Users.TryGetValue(score.userID, out profile))
                        {
                            Profile infoProfile = new Profile();
                            infoProfile.userName = score.name;
                            AzurePlatform.Instance.Users.Add(score.userID, infoProfile);
                            profile = infoProfile;
                        }
                        score.User = profile;
                    }
                }
            }
        }

        /// <summary>
        /// Friend IDs in friend order with the local user's ID last: friends A and B give [A, B,
        /// self], and an empty friend array gives [self]. Returns null when there is no local user
        /// or friend array, which makes every non-global call report false.
        /// </summary>
        private string[] getFriends()
        {
            if (AzurePlatform.Instance.localUser != null && AzurePlatform.Instance.localUser.friends != null)
            {
                int localCount = AzurePlatform.Instance.localUser.friends.Length;
                string[] userIds = new string[localCount + 1];
                for (int i = 0; i < localCount; i++)
                {
                    userIds[i] = AzurePlatform.Instance.localUser.friends[i].id;
                }
                // The local user is always counted among the friends
                userIds[localCount] = AzurePlatform.Instance.localUser.id;

                return userIds;
            }

            return null;
        }

		private void LoadUsers(Action<bool> callback)
        {
			var users = AzurePlatform.Instance.Users;

            List<string> unLoadedIds = new List<string>();

            foreach (Score score in scores)
            {
                if (users.ContainsKey(score.userID))
                {
                    score.User = users[score.userID] as Profile;
                }
                else
                    unLoadedIds.Add(score.userID);
            }
            
            if (unLoadedIds.Count > 0)
            {
                Social.LoadUsers(unLoadedIds.ToArray(), (profiles) =>
                {
                    foreach (Score score in scores)
                    {
                        if (score.User == null && users.ContainsKey(score.userID))
                            score.User = users[score.userID] as Profile;
                    }

                    if (callback != null)
                        callback(true);
                });
            }
            else
            {
                if (callback != null)
                    callback(true);
            }
        }
        
        #region Properties

        public bool loading
        {
            get { return m_loading; }
        }

        /// <summary>
        /// Board identifier sent with every service call.
        /// </summary>
        public string id
        {
            get; set;
        }

        public UserScope userScope
        {
            get { return m_userScope; }
            set { m_userScope = value; }
        }

        public Range range
        {
            get { return m_range; }
            set { m_range = value; }
        }

        public TimeScope timeScope
        {
            get { return m_timeScope; }
            set { m_timeScope = value; }
        }

        /// <summary>
        /// Only this class writes it, through LoadUserScore and its reply callbacks.
        /// </summary>
        public IScore localUserScore
        {
            get { return m_localUserScore; }
            private set { m_localUserScore = value; }
        }

        public uint maxRange
        {
            get { return m_maxRange; }
            set { m_maxRange = value; }
        }

        /// <summary>
        /// Read-only; ParseScores is its only writer.
        /// </summary>
        public IScore[] scores
        {
            get { return m_scores; }
        }

        public string title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        #endregion
    }
}
