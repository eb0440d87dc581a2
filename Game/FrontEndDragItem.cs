/*
 * Drag item that moves either itself or a DragTarget by how far the pointer travelled since the
 * previous drag callback. Positions are where the pointer ray meets the z = 0 plane of a UI
 * camera, or raw screen coordinates when no camera is available. OnPressed must run first so the
 * first delta starts at the press point.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Drag Item")]
public class FrontEndDragItem : FrontEndItem
{
	public Camera	uiCamera		= null;
	public DragTarget target		= null;

	Plane plane = new Plane (new Vector3 (0, 0, -1), Vector3.zero);

	Vector3 startPos				= new Vector3 ();
	Vector3 endPos					= new Vector3 ();
	Vector3 lastPos					= new Vector3 ();
	Vector3 delta					= new Vector3 ();

	public Vector3 getPosition()
	{
		// if no camera is explicitly set then try to get one from the panel manager
		if (uiCamera == null) 
		uiCamera	= Panel.PanelManager.GetCamera(this);

		if (uiCamera != null)
		{
			Ray ray = uiCamera.ScreenPointToRay (Input.mousePosition);
			float dist = 0.0f;
			plane.Raycast(ray, out dist);
			return ray.GetPoint(dist);
		}

		// This fallback is in pixels, so drag deltas are then pixel distances.
		return Input.mousePosition;
	}
	
	public override void OnPressed()
	{
		startPos = getPosition ();
		lastPos = startPos;
		
		base.OnPressed ();
	}
	
	public override void OnDrag()
	{
		Vector3 currPos = getPosition();
		// Delta from the last callback, not from the press: pointer x at 2, then 5, moves by 3.
		delta = currPos - lastPos;
		lastPos = currPos;

		if (null != target)
		{
			target.updatePos (delta);
		}
		else
		{
			transform.position += delta;
		}

		base.OnDrag ();
	}
	
	public override void OnReleased()
	{
		endPos = getPosition ();

		base.OnReleased ();
	}
	

}
