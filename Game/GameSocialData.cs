using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's pages outside the game (Facebook, Google+, rating and store pages) and the app ids
/// of the services it connects to, found by service name (such as "tapjoy").
/// </summary>
public class GameSocialData : ScriptableObject
{
	[SerializeField] private string m_facebookUrl;
	[SerializeField] private string m_googlePlusUrl;
	[SerializeField] private string m_rateUrl;
	[SerializeField] private string m_storeUrl;
	[SerializeField] private List<AppId> m_appIds = new List<AppId>();

	public string FacebookUrl
	{
		get { return m_facebookUrl; }
	}

	public string GooglePlusUrl
	{
		get { return m_googlePlusUrl; }
	}

	public string RateUrl
	{
		get { return m_rateUrl; }
	}

	public string StoreUrl
	{
		get { return m_storeUrl; }
	}

	/// <summary>
	/// Null when the service has no app id.
	/// </summary>
	public AppId GetAppId(string name)
	{
		foreach (AppId appId in m_appIds)
		{
			if (appId.m_name == name)
			{
				return appId;
			}
		}
		return null;
	}
}
