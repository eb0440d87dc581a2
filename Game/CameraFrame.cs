using UnityEngine;

/// <summary>
/// A camera pose given as a location and a point to look at. BuildQuat turns the pair into the
/// rotation m_Quat, which CameraScript blends between two frames.
/// </summary>
public class CameraFrame
{
	public Camera camera;
	public Vector3 Location;
	public Vector3 Target;
	public Quaternion m_Quat = Quaternion.identity;

	/// <summary>
	/// Call after changing Location or Target. A target on the location keeps the last rotation.
	/// </summary>
	public void BuildQuat()
	{
		Vector3 forward = Target - Location;
		if (forward.sqrMagnitude > 0.0f)
		{
			m_Quat = Quaternion.LookRotation(forward, Vector3.up);
		}
	}
}
