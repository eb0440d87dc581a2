using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyraRel
{
	/// <summary>
	/// The studio's other games, for the "more games" wall. The list is asked of the Azure service
	/// (api/games, for this build's store and language) on the first read of Games once the
	/// service is up, and OnGamesLoaded is raised when the answer has been read. Each game is the
	/// table the service sent (id, title, description, url, icon). Until then, or when the
	/// request fails, the list is empty.
	/// </summary>
	public static class GamesWall
	{
		public static Action OnGamesLoaded;

		private static List<Hashtable> m_games = new List<Hashtable>();
		private static bool m_requested = false;

		public static List<Hashtable> Games
		{
			get
			{
				if (!m_requested && AzurePlatform.Service != null)
				{
					m_requested = true;
					// The game ships its text in English only (the Default language sheet).
					string lang = LanguageCode.EN.ToString().ToLower();
					AzurePlatform.Service.GetGames(CyraRelSettings.Instance.Store, lang, OnGames);
				}
				return m_games;
			}
		}

		private static void OnGames(string result)
		{
			// The service answers with a bare JSON array, which is wrapped to be read as a table,
			// as Azure.Leaderboard reads its scores. An error text does not parse, and leaves the
			// list empty.
			Hashtable hash = MiniJsonExtensions.hashtableFromJson("{\"games\":" + result + "}");
			ArrayList games = hash != null ? hash["games"] as ArrayList : null;
			if (games != null)
			{
				foreach (object game in games)
				{
					Hashtable table = game as Hashtable;
					if (table != null)
					{
						m_games.Add(table);
					}
				}
			}

			if (OnGamesLoaded != null)
			{
				OnGamesLoaded();
			}
		}
	}
}
