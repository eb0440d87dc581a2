/*
 * Serializable event record whose constructor assigns a new GUID string as its identifier.
 */
using System;
using UnityEngine;

[Serializable]
public class EventDefinition
{
	[SerializeField]
	public string UniqueID;

	[SerializeField]
	public string Name;
	
	[SerializeField]
	public string Description;
	
	public EventDefinition()
	{
        UniqueID = System.Guid.NewGuid().ToString();
	}
}
