/// <summary>
/// The game's analytics entry point: an event name followed by alternating key and value strings,
/// handed on to FlurryManager (which reports on iOS devices only, by its own check).
/// </summary>
public static class AnalyticManager
{
	public static void logEvent(string eventName, params string[] keyValues)
	{
		if (keyValues.Length == 0)
		{
			FlurryManager.logEvent(eventName);
		}
		else
		{
			FlurryManager.logEventWihParams(eventName, keyValues);
		}
	}
}
