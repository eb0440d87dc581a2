using UnityEngine;

/// <summary>
/// A ball's look and handling, kept as an asset. The four stats run from 0 to 10; BasketBall_Script
/// turns them into its throw time, meter size and accuracy multipliers.
/// </summary>
public class BallDefinition : ScriptableObject
{
	// Used when materials is empty.
	public Material material;

	// One is picked at random for each ball, when there are any.
	public Material[] materials;

	public float throwTime = 5.0f;

	public float meterSize = 5.0f;

	public float distanceAccuracy = 5.0f;

	public float directionAccuracy = 5.0f;
}
