// Stand-in for Unity's default social platform: a local one keeping scores and achievement progress in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms.Impl
{
	/// <summary>
	/// Signs in one local user (id "local", name "Player"). Reports need a signed-in user. Every reported score is
	/// kept (one entry per report, stamped with the real clock, DateTime.Now); boards rank them high first (ties:
	/// earlier first). Today = reported on today's calendar date, Week = in the last 7 days. The user has no friends,
	/// so FriendsOnly holds the user's own scores. Callbacks run synchronously.
	/// </summary>
	public class LocalSocialPlatform : ISocialPlatform
	{
		private readonly LocalSocialUser m_user = new LocalSocialUser();
		private readonly List<LocalSocialScore> m_scores = new List<LocalSocialScore>();
		private readonly List<LocalSocialAchievement> m_achievements = new List<LocalSocialAchievement>();

		public ILocalUser localUser
		{
			get { return m_user; }
		}

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			user.Authenticate(callback);
		}

		public void LoadFriends(ILocalUser user, Action<bool> callback)
		{
			user.LoadFriends(callback);
		}

		/// <summary>
		/// Only the signed-in local user is known; other ids are left out.
		/// </summary>
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			List<IUserProfile> users = new List<IUserProfile>();
			if (m_user.authenticated && Array.IndexOf(userIDs, m_user.id) >= 0)
			{
				users.Add(m_user);
			}
			Answer(callback, users.ToArray());
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (m_user.authenticated)
			{
				m_scores.Add(new LocalSocialScore(this, board, score, m_user.id, DateTime.Now, 0));
			}
			Answer(callback, m_user.authenticated);
		}

		/// <summary>
		/// Keeps the highest progress reported for the achievement.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (m_user.authenticated)
			{
				LocalSocialAchievement kept = m_achievements.Find(a => a.id == achievementID);
				if (kept == null)
				{
					kept = new LocalSocialAchievement(achievementID, 0.0);
					m_achievements.Add(kept);
				}
				kept.percentCompleted = Math.Max(kept.percentCompleted, progress);
			}
			Answer(callback, m_user.authenticated);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] achievements = new IAchievement[0];
			if (m_user.authenticated)
			{
				achievements = m_achievements.Select(a => (IAchievement)new LocalSocialAchievement(a.id, a.percentCompleted)).ToArray();
			}
			Answer(callback, achievements);
		}

		/// <summary>
		/// The local platform has no achievement catalogue: always an empty array.
		/// </summary>
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			Answer(callback, new IAchievementDescription[0]);
		}

		public IAchievement CreateAchievement()
		{
			return new LocalSocialAchievement(null, 0.0);
		}

		/// <summary>
		/// The whole board, all time, every user.
		/// </summary>
		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			IScore[] scores = new IScore[0];
			if (m_user.authenticated)
			{
				scores = Ranked(leaderboardID, TimeScope.AllTime, UserScope.Global, null).ToArray();
			}
			Answer(callback, scores);
		}

		public ILeaderboard CreateLeaderboard()
		{
			return new LocalSocialLeaderboard(this);
		}

		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			board.LoadScores(callback);
		}

		public bool GetLoading(ILeaderboard board)
		{
			return board.loading;
		}

		public void ShowLeaderboardUI()
		{
			if (!m_user.authenticated)
			{
				Debug.Log("[social] leaderboards: not signed in");
				return;
			}
			List<string> boards = m_scores.Select(s => s.leaderboardID).Distinct().ToList();
			Debug.Log("[social] leaderboards: " + boards.Count);
			foreach (string board in boards)
			{
				List<LocalSocialScore> ranked = Ranked(board, TimeScope.AllTime, UserScope.Global, null);
				Debug.Log("[social]   " + board + ": " + ranked.Count + " scores, best " + ranked[0].formattedValue);
			}
		}

		public void ShowAchievementsUI()
		{
			if (!m_user.authenticated)
			{
				Debug.Log("[social] achievements: not signed in");
				return;
			}
			Debug.Log("[social] achievements: " + m_achievements.Count);
			foreach (LocalSocialAchievement achievement in m_achievements)
			{
				Debug.Log("[social]   " + achievement.id + ": " + achievement.percentCompleted.ToString("0.#") + "%" + (achievement.completed ? " (completed)" : ""));
			}
		}

		/// <summary>
		/// The board's kept scores within the scopes (and the user filter, when not null), high first, as new
		/// entries ranked 1, 2, ...
		/// </summary>
		internal List<LocalSocialScore> Ranked(string board, TimeScope timeScope, UserScope userScope, string[] userFilter)
		{
			DateTime now = DateTime.Now;
			return m_scores
				.Where(s => s.leaderboardID == board)
				.Where(s => timeScope == TimeScope.AllTime || (timeScope == TimeScope.Today ? s.date.Date == now.Date : s.date > now.AddDays(-7)))
				.Where(s => userScope == UserScope.Global || s.userID == m_user.id)
				.Where(s => userFilter == null || Array.IndexOf(userFilter, s.userID) >= 0)
				.OrderByDescending(s => s.value)
				.Select((s, i) => new LocalSocialScore(this, s.leaderboardID, s.value, s.userID, s.date, i + 1))
				.ToList();
		}

		internal bool SignedIn(out string userID)
		{
			userID = m_user.id;
			return m_user.authenticated;
		}

		private static void Answer<T>(Action<T> callback, T result)
		{
			if (callback != null)
			{
				callback(result);
			}
		}
	}

	public class LocalSocialUser : ILocalUser
	{
		private static readonly IUserProfile[] m_noFriends = new IUserProfile[0];

		public string userName { get; private set; } = "";

		public string id { get; private set; } = "";

		public bool isFriend
		{
			get { return false; }
		}

		public UserState state
		{
			get { return authenticated ? UserState.Online : UserState.Offline; }
		}

		public Texture2D image
		{
			get { return null; }
		}

		public IUserProfile[] friends
		{
			get { return m_noFriends; }
		}

		public bool authenticated { get; private set; }

		public bool underage
		{
			get { return false; }
		}

		public void Authenticate(Action<bool> callback)
		{
			id = "local";
			userName = "Player";
			authenticated = true;
			Debug.Log("[social] signed in as " + userName);
			if (callback != null)
			{
				callback(true);
			}
		}

		public void LoadFriends(Action<bool> callback)
		{
			if (callback != null)
			{
				callback(authenticated);
			}
		}
	}

	public class LocalSocialScore : IScore
	{
		private readonly LocalSocialPlatform m_platform;

		internal LocalSocialScore(LocalSocialPlatform platform, string leaderboardID, long value, string userID, DateTime date, int rank)
		{
			m_platform = platform;
			this.leaderboardID = leaderboardID;
			this.value = value;
			this.userID = userID;
			this.date = date;
			this.rank = rank;
		}

		public string leaderboardID { get; set; }

		public long value { get; set; }

		public string userID { get; private set; }

		public DateTime date { get; private set; }

		public string formattedValue
		{
			get { return value.ToString(); }
		}

		public int rank { get; private set; }

		public void ReportScore(Action<bool> callback)
		{
			m_platform.ReportScore(value, leaderboardID, callback);
		}
	}

	public class LocalSocialAchievement : IAchievement
	{
		internal LocalSocialAchievement(string id, double percentCompleted)
		{
			this.id = id;
			this.percentCompleted = percentCompleted;
		}

		public string id { get; set; }

		public double percentCompleted { get; set; }

		public bool completed
		{
			get { return percentCompleted >= 100.0; }
		}
	}

	/// <summary>
	/// Default range (1, 10), AllTime, Global. LoadScores answers at once: false when nobody is signed in.
	/// </summary>
	public class LocalSocialLeaderboard : ILeaderboard
	{
		private readonly LocalSocialPlatform m_platform;
		private string[] m_userFilter;

		internal LocalSocialLeaderboard(LocalSocialPlatform platform)
		{
			m_platform = platform;
			range = new Range(1, 10);
			timeScope = TimeScope.AllTime;
			userScope = UserScope.Global;
		}

		public void SetUserFilter(string[] userIDs)
		{
			m_userFilter = userIDs;
		}

		/// <summary>
		/// scores = the ranks from range.from to range.from + range.count - 1 (all when count is 0);
		/// localUserScore = the user's best entry in scope; maxRange = entries in scope.
		/// </summary>
		public void LoadScores(Action<bool> callback)
		{
			string userID;
			bool signedIn = m_platform.SignedIn(out userID);
			if (signedIn)
			{
				List<LocalSocialScore> ranked = m_platform.Ranked(id, timeScope, userScope, m_userFilter);
				maxRange = (uint)ranked.Count;
				localUserScore = ranked.Find(s => s.userID == userID);
				scores = ranked.Where(s => s.rank >= range.from && (range.count <= 0 || s.rank < range.from + range.count)).ToArray();
			}
			if (callback != null)
			{
				callback(signedIn);
			}
		}

		public bool loading
		{
			get { return false; }
		}

		public string id { get; set; }

		public UserScope userScope { get; set; }

		public Range range { get; set; }

		public TimeScope timeScope { get; set; }

		public IScore localUserScore { get; private set; }

		public uint maxRange { get; private set; }

		public IScore[] scores { get; private set; }

		public string title
		{
			get { return id; }
		}
	}
}
