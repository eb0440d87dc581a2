using UnityEngine;

/// <summary>
/// Keeps this object (a ball's power-up effect) on targetObject, after everything has moved for
/// the frame.
/// </summary>
public class TrackObject : MonoBehaviour
{
	public GameObject targetObject = null;

	private void LateUpdate()
	{
		if (targetObject != null)
		{
			transform.position = targetObject.transform.position;
		}
	}
}
