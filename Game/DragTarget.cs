using UnityEngine;

/// <summary>
/// Receives the drag movement of a FrontEndDragItem in place of the item itself.
/// </summary>
[AddComponentMenu("CyraRel/Frontend/Drag Target")]
public class DragTarget : MonoBehaviour
{
	/// <summary>
	/// Moves this object by the pointer movement since the previous drag frame, in world units.
	/// </summary>
	public void updatePos(Vector3 delta)
	{
		transform.position += delta;
	}
}
