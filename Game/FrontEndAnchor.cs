/*
 * Pins the object to a screen edge, corner or centre of the GUI camera's view each LateUpdate,
 * keeping its current depth in front of the camera, and optionally scales it by screen height.
 * Awake runs the same placement once so the object is placed before its first frame, and
 * ExecuteInEditMode makes it run in the editor too.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Anchor")]
[ExecuteInEditMode]
public class FrontEndAnchor : MonoBehaviour
{
	public enum HorizontalAnchor
	{
		Left,
		Center,
		Right
		}
	public enum VerticalAnchor
	{
		Top,
		Center,
		Bottom
		}

	[SerializeField]
	HorizontalAnchor	m_horizontalAnchor	= HorizontalAnchor.Center;
	[SerializeField]
	VerticalAnchor 		m_verticalAnchor	= VerticalAnchor.Center;
	[SerializeField]
	bool				m_autoSize			= false;
	[SerializeField]
	Camera				m_guiCamera	= null;
	[SerializeField]
	float				m_minAutoScale = 0.75f;
	[SerializeField]
	float				m_maxAutoScale = 1.5f;

	float				m_distance		= 1.0f;

	// Use this for initialization
	void Awake ()
	{
		LateUpdate();
	}
	
	void LateUpdate ()
	{
		float	scale = 1.0f;

		if (m_guiCamera == null)
		{
			// The camera found here is stored in the field, so the lookup happens only while no
			// camera is set.
			m_guiCamera	= Utils.FindCamera(transform);
		}

		// Depth of the object along the camera's view direction; it becomes the z of the screen
		// point so ScreenToWorldPoint keeps the object at the same distance from the camera.
		m_distance	= Vector3.Dot(
			m_guiCamera.transform.forward,
			transform.position - m_guiCamera.transform.position);

		Vector3		v	= transform.localPosition;
		switch (m_horizontalAnchor)
		{
		case HorizontalAnchor.Left:		v.x = -Screen.width * 0.5f;		break;
		case HorizontalAnchor.Center:	v.x = 							0.0f;	break;
		case HorizontalAnchor.Right:	v.x = Screen.width * 0.5f;		break;
		}

		switch (m_verticalAnchor)
		{
		case VerticalAnchor.Top:		v.y = Screen.height * 0.5f;		break;
		case VerticalAnchor.Center:		v.y = 							0.0f; 	break;
		case VerticalAnchor.Bottom:		v.y = -Screen.height * 0.5f;	break;
		}

		// Converts the centre-relative offset to pixel coordinates with the origin at bottom-left:
		// on 1280x720 a Left/Top anchor gives (-640+640, 360+360) = (0, 720), the top-left corner.
		v.x	+= Screen.width * 0.5f;
		v.y	+= Screen.height * 0.5f;
		v.z	= m_distance;

		transform.position = m_guiCamera.ScreenToWorldPoint(v);

		if (m_autoSize)
		{
			// scale relative to a screen height of 640, clamped to the allowed range
			scale		= 640.0f / Screen.height;
			// Example: a screen 1280 high gives 0.5, raised to the 0.75 minimum; 480 high gives
			// about 1.33, inside the range.
			scale		= Mathf.Clamp(scale, m_minAutoScale, m_maxAutoScale);

			transform.localScale = new Vector3(scale, scale, scale);
		}
		else
		{
			// Without auto size the scale is reset to one every frame, replacing any scale set
			// elsewhere.
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}

}
