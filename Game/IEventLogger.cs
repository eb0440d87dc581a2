using UnityEngine;
using System.Collections;

/// <summary>
/// The name-only overload spares callers a Hashtable when an event has no parameters.
/// </summary>
public interface IEventLogger
{
	void LogEvent(string name);

	// Hashtable is still the best thing in Unity to marshall a dictionary
	// Flurry supports this natively
	// GA4Unity can use this and provide simple get/set methods
	void LogEvent(string name, Hashtable table);
}
