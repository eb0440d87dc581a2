using UnityEngine;

/// <summary>
/// Marks a replay camera angle. ReplayScript collects these from its children and copies the
/// position and rotation of one onto the camera.
/// </summary>
public class CameraPos : MonoBehaviour
{
}
