using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Maps the game's own names for leaderboards and achievements (such as "arcade_leaderboard" or
/// "ach_ton_up") to each social platform's ids, and back. A name with no id for the platform is
/// used as its own id; an id with no name gives "unknown", as GameSocial does without this asset.
/// </summary>
public class GameSocialIdentifiers : ScriptableObject
{
	[Serializable]
	public class Identifier
	{
		public string m_name;
		public string m_platform;
		public string m_id;
	}

	[SerializeField] private List<Identifier> m_identifiers = new List<Identifier>();

	public string GetId(string name, string platform)
	{
		foreach (Identifier identifier in m_identifiers)
		{
			if (identifier.m_name == name && identifier.m_platform == platform)
			{
				return identifier.m_id;
			}
		}
		return name;
	}

	public string GetName(string id, string platform)
	{
		foreach (Identifier identifier in m_identifiers)
		{
			if (identifier.m_id == id && identifier.m_platform == platform)
			{
				return identifier.m_name;
			}
		}
		return "unknown";
	}
}
