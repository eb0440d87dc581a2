// Stand-in for the game's servers: the in-memory tables (Azure scores and profiles, hiscore entries) and the answers computed from them.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Server
{
	internal sealed class Store
	{
		private sealed class ScoreRow
		{
			public string Id;
			public string UserId;
			public string Board;
			public long Value;
			public long Seq;
		}

		private sealed class HiRow
		{
			public string Game;
			public string Level;
			public string Name;
			public string Device;
			public int[] Values;
			public DateTime Time;
			public long Seq;
		}

		private sealed class GameInfo
		{
			public string Id;
			public string[] Stores;
			public Dictionary<string, string> Title;
			public Dictionary<string, string> Description;
		}

		private static readonly GameInfo[] s_games =
		{
			new GameInfo
			{
				Id = "orbit-gardener", Stores = new[] { "google", "amazon" },
				Title = new Dictionary<string, string> { { "en", "Orbit Gardener" }, { "fr", "Jardinier d'orbite" }, { "de", "Orbitgärtner" } },
				Description = new Dictionary<string, string> { { "en", "Grow plants on tiny planets." }, { "fr", "Faites pousser des plantes sur de petites planètes." }, { "de", "Pflanzen auf kleinen Planeten ziehen." } }
			},
			new GameInfo
			{
				Id = "pebble-derby", Stores = new[] { "google" },
				Title = new Dictionary<string, string> { { "en", "Pebble Derby" }, { "fr", "Derby des galets" } },
				Description = new Dictionary<string, string> { { "en", "Race pebbles down a river." }, { "fr", "Faites la course de galets sur la rivière." } }
			},
			new GameInfo
			{
				Id = "tiny-lighthouse", Stores = new[] { "amazon" },
				Title = new Dictionary<string, string> { { "en", "Tiny Lighthouse" } },
				Description = new Dictionary<string, string> { { "en", "Guide the ships home." } }
			},
		};

		private readonly object m_lock = new object();
		private readonly List<ScoreRow> m_scores = new List<ScoreRow>();
		private readonly Dictionary<string, string> m_profiles = new Dictionary<string, string>();
		private readonly List<HiRow> m_hiscores = new List<HiRow>();
		private long m_seq;

		#region Azure scores

		public Reply InsertScore(Dictionary<string, string> f)
		{
			ScoreRow row = new ScoreRow();
			row.Id = Guid.NewGuid().ToString();
			row.UserId = Need(f, "userid");
			row.Board = Need(f, "leaderboardid");
			row.Value = long.Parse(Need(f, "value"));
			lock (m_lock)
			{
				row.Seq = ++m_seq;
				m_scores.Add(row);
			}
			return Reply.Json(201, new Dictionary<string, object> { { "id", row.Id }, { "userid", row.UserId }, { "leaderboardid", row.Board }, { "value", row.Value } });
		}

		public Reply NumScores(Dictionary<string, string> f)
		{
			lock (m_lock)
			{
				return Reply.Json(200, new Dictionary<string, object> { { "count", Ranked(f).Count } });
			}
		}

		public Reply Scores(Dictionary<string, string> f)
		{
			int skip = Math.Max(0, Int(f, "skip", 0));
			int take = Math.Max(0, Int(f, "take", 50));
			List<object> list = new List<object>();
			lock (m_lock)
			{
				List<ScoreRow> ranked = Ranked(f);
				for (int i = skip; i < ranked.Count && i < skip + take; i++)
				{
					list.Add(ScoreJson(ranked[i], i + 1));
				}
			}
			return Reply.Json(200, list);
		}

		// A user without a score gets an empty body, which the client reads as "no score".
		public Reply UserScore(Dictionary<string, string> f)
		{
			string user = Need(f, "userid");
			lock (m_lock)
			{
				List<ScoreRow> ranked = Ranked(f);
				for (int i = 0; i < ranked.Count; i++)
				{
					if (ranked[i].UserId == user)
					{
						return Reply.Json(200, ScoreJson(ranked[i], i + 1));
					}
				}
			}
			return Reply.Text(200, "");
		}

		// Each user's best score on the board, high first (earlier first on ties). A "friends" field
		// ("('a', 'b')") limits the board to those ids and the asking user.
		private List<ScoreRow> Ranked(Dictionary<string, string> f)
		{
			string board = Need(f, "leaderboardid");
			HashSet<string> friends = null;
			string ids;
			if (f.TryGetValue("friends", out ids))
			{
				friends = new HashSet<string>();
				foreach (string id in ids.Trim().TrimStart('(').TrimEnd(')').Split(','))
				{
					string trimmed = id.Trim().Trim('\'');
					if (trimmed.Length > 0)
					{
						friends.Add(trimmed);
					}
				}
				string user;
				if (f.TryGetValue("userid", out user))
				{
					friends.Add(user);
				}
			}
			Dictionary<string, ScoreRow> best = new Dictionary<string, ScoreRow>();
			foreach (ScoreRow row in m_scores)
			{
				ScoreRow old;
				if (row.Board == board && (friends == null || friends.Contains(row.UserId)) &&
					(!best.TryGetValue(row.UserId, out old) || row.Value > old.Value))
				{
					best[row.UserId] = row;
				}
			}
			List<ScoreRow> ranked = new List<ScoreRow>(best.Values);
			ranked.Sort((a, b) => a.Value != b.Value ? b.Value.CompareTo(a.Value) : a.Seq.CompareTo(b.Seq));
			return ranked;
		}

		private Dictionary<string, object> ScoreJson(ScoreRow row, int rank)
		{
			Dictionary<string, object> json = new Dictionary<string, object>
			{
				{ "id", row.Id }, { "userid", row.UserId }, { "leaderboardid", row.Board }, { "rank", rank }, { "value", row.Value }
			};
			string name;
			if (m_profiles.TryGetValue(row.UserId, out name))
			{
				json["name"] = name;
			}
			return json;
		}

		#endregion

		#region Azure profiles, games, login

		// An unknown id gets an empty body: the client then adds the profile itself.
		public Reply GetProfile(Dictionary<string, string> f)
		{
			string id = Need(f, "id");
			lock (m_lock)
			{
				string name;
				if (m_profiles.TryGetValue(id, out name))
				{
					return Reply.Json(200, ProfileJson(id, name));
				}
			}
			return Reply.Text(200, "");
		}

		public Reply UpdateProfile(Dictionary<string, string> f)
		{
			string id = Need(f, "id");
			string name = Need(f, "name");
			lock (m_lock)
			{
				m_profiles[id] = name;
			}
			return Reply.Json(200, ProfileJson(id, name));
		}

		public Reply InsertProfile(Dictionary<string, string> f)
		{
			string id = Need(f, "id");
			string name = Need(f, "name");
			lock (m_lock)
			{
				if (m_profiles.ContainsKey(id))
				{
					return Reply.Error(409, "A profile with id '" + id + "' already exists");
				}
				m_profiles[id] = name;
			}
			return Reply.Json(201, ProfileJson(id, name));
		}

		private static Dictionary<string, object> ProfileJson(string id, string name)
		{
			return new Dictionary<string, object> { { "id", id }, { "name", name } };
		}

		// The games on the asked store, with title and description in the asked language (English
		// when the game has none in it).
		public static Reply Games(Dictionary<string, string> f)
		{
			string store = Need(f, "store").ToLowerInvariant();
			string lang = Need(f, "lang").ToLowerInvariant();
			if (lang.Length > 2)
			{
				lang = lang.Substring(0, 2);
			}
			List<object> list = new List<object>();
			foreach (GameInfo game in s_games)
			{
				if (Array.IndexOf(game.Stores, store) < 0)
				{
					continue;
				}
				string title;
				string description;
				if (!game.Title.TryGetValue(lang, out title))
				{
					title = game.Title["en"];
				}
				if (!game.Description.TryGetValue(lang, out description))
				{
					description = game.Description["en"];
				}
				list.Add(new Dictionary<string, object>
				{
					{ "id", game.Id }, { "title", title }, { "description", description },
					{ "url", "https://" + store + ".store.example/app/" + game.Id },
					{ "icon", "https://games.example/icons/" + game.Id + ".png" }
				});
			}
			return Reply.Json(200, list);
		}

		// No real Facebook: the user id and token are derived from the posted access token.
		public static Reply LoginFacebook(Dictionary<string, string> f)
		{
			string token;
			if (!f.TryGetValue("access_token", out token) || token.Length == 0)
			{
				return Reply.Error(401, "Missing access_token");
			}
			// Any non-empty token logs in, and the same token always gives the same user id and
			// authentication token. Azure Mobile Services' Facebook login instead checks the token
			// with Facebook and refuses a token that Facebook rejects.
			string hash = Hex(SHA256.HashData(Encoding.UTF8.GetBytes(token)));
			return Reply.Json(200, new Dictionary<string, object>
			{
				{ "user", new Dictionary<string, object> { { "userId", "Facebook:" + hash.Substring(0, 16) } } },
				{ "authenticationToken", hash }
			});
		}

		#endregion

		#region Hiscore server

		// cmd=post|get|ranking; replies are '&'-separated key=value pairs.
		public Reply HiScore(Dictionary<string, string> f)
		{
			string cmd = Need(f, "cmd");
			if (cmd == "post")
			{
				return PostHiScore(f);
			}
			if (cmd != "get" && cmd != "ranking")
			{
				return Reply.Text(400, "result=error&error=unknown cmd");
			}
			bool todays = Get(f, "todays") == "true";
			string device = Get(f, "device");
			string profile = cmd == "get" ? Get(f, "profile") : null;
			StringBuilder text = new StringBuilder();
			lock (m_lock)
			{
				List<HiRow> table = HiTable(Need(f, "game"), Need(f, "level"), todays);
				int index = -1;
				for (int i = 0; i < table.Count && index < 0; i++)
				{
					if ((device != null || profile != null) && (device == null || table[i].Device == device) &&
						(profile == null || table[i].Name == profile))
					{
						index = i;
					}
				}
				int first = 0;
				int count;
				if (cmd == "ranking")
				{
					count = Int(f, "count", 10);
				}
				else
				{
					first = Int(f, "from", 0);
					count = Int(f, "to", -1) - first;
					// A negative start asks for the page of 10 around the profile's entry.
					if (first < 0)
					{
						first = Math.Max(0, index - 5);
						count = 10;
					}
				}
				count = Math.Max(0, Math.Min(count, table.Count - first));
				text.Append("total=").Append(table.Count).Append("&first=").Append(first);
				text.Append("&profile_index=").Append(index).Append("&scores=").Append(count);
				for (int i = first; i < first + count; i++)
				{
					HiRow row = table[i];
					text.Append("&name=").Append(row.Name);
					for (int v = 0; v < 4; v++)
					{
						text.Append("&score").Append(v).Append('=').Append(row.Values[v]);
					}
					text.Append("&data=").Append(row.Values[4]);
				}
			}
			return Reply.Text(200, text.ToString());
		}

		private Reply PostHiScore(Dictionary<string, string> f)
		{
			string name = Need(f, "name");
			string score0 = Need(f, "score0");
			string hash = Hex(MD5.HashData(Encoding.ASCII.GetBytes(name + score0 + "SCORE_HASH_SALT")));
			if (Get(f, "hash") != hash)
			{
				return Reply.Text(403, "result=error&error=bad hash");
			}
			HiRow row = new HiRow();
			row.Game = Need(f, "game");
			row.Level = Need(f, "level");
			// The client splits replies on '&' and '=' and cannot read an empty name.
			row.Name = name.Replace("&", "").Replace("=", "").Trim();
			if (row.Name.Length == 0)
			{
				row.Name = "Player";
			}
			row.Device = Need(f, "device");
			row.Values = new int[] { int.Parse(score0), Int(f, "score1", 0), Int(f, "score2", 0), Int(f, "score3", 0), Int(f, "data", 0) };
			row.Time = DateTime.UtcNow;
			int index;
			lock (m_lock)
			{
				row.Seq = ++m_seq;
				m_hiscores.Add(row);
				index = HiTable(row.Game, row.Level, false).FindIndex(r => r.Device == row.Device && r.Name == row.Name);
			}
			return Reply.Text(200, "result=ok&profile_index=" + index);
		}

		// Best entry of each (device, name) on the game and level, high first; "todays" keeps only
		// entries posted since UTC midnight.
		private List<HiRow> HiTable(string game, string level, bool todays)
		{
			DateTime midnight = DateTime.UtcNow.Date;
			Dictionary<string, HiRow> best = new Dictionary<string, HiRow>();
			foreach (HiRow row in m_hiscores)
			{
				string who = row.Device + "\n" + row.Name;
				HiRow old;
				if (row.Game == game && row.Level == level && (!todays || row.Time >= midnight) &&
					(!best.TryGetValue(who, out old) || row.Values[0] > old.Values[0]))
				{
					best[who] = row;
				}
			}
			List<HiRow> table = new List<HiRow>(best.Values);
			table.Sort((a, b) => a.Values[0] != b.Values[0] ? b.Values[0].CompareTo(a.Values[0]) : a.Seq.CompareTo(b.Seq));
			return table;
		}

		#endregion

		private static string Get(Dictionary<string, string> f, string name)
		{
			string value;
			return f.TryGetValue(name, out value) ? value : null;
		}

		private static string Need(Dictionary<string, string> f, string name)
		{
			string value;
			if (!f.TryGetValue(name, out value))
			{
				throw new FormatException("Missing field '" + name + "'");
			}
			return value;
		}

		private static int Int(Dictionary<string, string> f, string name, int fallback)
		{
			string value;
			return f.TryGetValue(name, out value) ? int.Parse(value) : fallback;
		}

		private static string Hex(byte[] bytes)
		{
			return Convert.ToHexString(bytes).ToLowerInvariant();
		}
	}
}
