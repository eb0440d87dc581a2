// Stand-in for the PlayHaven content SDK (content requester component and handler argument types).
using UnityEngine;

/// <summary>
/// Requests the interstitial set for its placement. No advert network is reached: the request is
/// logged and nothing is shown.
/// </summary>
public class PlayHavenContentRequester : MonoBehaviour
{
	public string placement = string.Empty;

	public void Request()
	{
		Debug.Log("[playhaven] request " + placement);
	}
}

namespace PlayHaven
{
	public class Error
	{
	}

	public class Purchase
	{
	}

	public class Reward
	{
	}
}
