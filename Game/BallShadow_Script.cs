/*
 * Keeps this object under the followed transform at a height of 0.01 and holds its starting
 * rotation, so it tracks the ball without turning.
 */
using UnityEngine;

public class BallShadow_Script : MonoBehaviour
{
	public Transform toFollow;

	private Quaternion startRotation;

	private void Start()
	{
		this.startRotation = base.transform.rotation;
	}

	private void FixedUpdate()
	{
	}

	private void Update()
	{
		if (this.toFollow != null)
		{
			Vector3 position = this.toFollow.position;
			position.y = 0.01f;
			base.transform.position = position;
			base.transform.rotation = this.startRotation;
		}
	}
}
