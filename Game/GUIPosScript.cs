/*
 * Keeps this transform at a pixel position inside a reference area of screenSize pixels, centred
 * on the camera's view, by converting that position to viewport coordinates in Start and in every
 * Update, in the editor as well as in play mode. setScreenPosition stores a new pixel position and
 * applies it at once. setViewPortPosition goes the other way: it turns a viewport point into
 * reference-area pixels, rounds them to the screenSnap grid and stores them. OnDrawGizmos outlines
 * the reference area in red in the scene view.
 */
using UnityEngine;

[ExecuteInEditMode]
#region GUIPosScript 
public class GUIPosScript : MonoBehaviour 
{
	public Camera		guiCamera;		// This is the camera to draw the GUI to.
	
	/// <summary>
	/// Pixels measured from the bottom-left corner of the reference area, so the default (240, 400)
	/// is the centre of the default 480 by 800 area.
	/// </summary>
	public Vector3		screenPosition= new Vector3(240, 400);		// The screen position to place the transform.

	/// <summary>
	/// Grid step, in pixels, used only by setViewPortPosition when rounding.
	/// </summary>
	public Vector3		screenSnap = (Vector3) new Vector2(5, 5);	// For making the screen align to snap positions.
		
	public Vector3		screenSize = (Vector3) new Vector2(480, 800);
	
	#region Built-in Functions
	
	//Called before the first frame update
	void Start() 
	{
		Vector3 pos = getViewPortPosition();
        transform.position = pos;
	}
	
	//Called once per frame
	void Update ()
	{
		Vector3 pos = getViewPortPosition();
        transform.position = pos;
	}
	
	#endregion Built-in Functions
	
	
	#region Functions
	
	public void setScreenPosition(Vector3 sp)
	{
		screenPosition = sp;
		transform.position = getViewPortPosition();
	}
		
	public void setScreenPosition(float x, float y, float z)
	{ setScreenPosition(new Vector3(x, y, z)); }
		
	/// <summary>
	/// The reference area is centred on the camera, so its corner lies at half the camera size
	/// minus half of screenSize. Example: with a 960 by 1600 camera, (480, 800) + ((240, 400) -
	/// (240, 400)) = (480, 800), which becomes viewport (0.5, 0.5).
	/// </summary>
	public Vector3 getViewPortPosition()
	{
		Vector3 vv = new Vector3();
		
		Camera cc = guiCamera;
		
		// Falls back to the camera tagged MainCamera; with none, the position stays zero.
		if(cc == null) cc = Camera.main;
       
		if(cc != null)
        {
            Vector3 vHalfScreen = new Vector3(cc.pixelWidth * 0.5f, cc.pixelHeight * 0.5f);
            vv = vHalfScreen + (screenPosition - screenSize * 0.5f);

            vv = cc.ScreenToViewportPoint(vv);
            // The depth is taken from the transform, so only x and y follow the screen position.
            vv.z = transform.position.z;
		}
		
		return vv;
	}
	
	/// <summary>
	/// The inverse of getViewPortPosition, then rounded to the nearest snap step. Example: with
	/// snap 5, a pixel x of 237 gives (237 + 2.5) / 5 = 47.9, truncated to 47, stored as 235.
	/// </summary>
	public void setViewPortPosition(Vector3 v)
	{
		Camera cc = guiCamera;
		
		if(cc == null) cc = GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera)) as Camera;
		
		if(cc != null)
		{
			Vector3 vv = new Vector3(v.x * cc.pixelWidth, v.y * cc.pixelHeight);
            Vector3 vHalfScreen = new Vector3(cc.pixelWidth * 0.5f, cc.pixelHeight * 0.5f);
            vv -= vHalfScreen;
            vv += screenSize * 0.5f;

            int ix = (int)((vv.x + screenSnap.x * 0.5f) / screenSnap.x);
            int iy = (int)((vv.y + screenSnap.y * 0.5f) / screenSnap.y);
			
			setScreenPosition(ix * screenSnap.x, iy * screenSnap.y, screenPosition.z);
		}
	}
	
	#endregion Functions
	
	
	#region Editor functions
	
	/// <summary>
	/// Uses only guiCamera, with no fallback, so nothing is drawn while it is unset. The corners
	/// come from guiCamera's pixel size but are turned into world points, 100 units deep, by the
	/// camera currently rendering.
	/// </summary>
	public void OnDrawGizmos() 
	{
		GUIPosScript _script = this;
		bool _enabled = true;
		
		if (_script!=null && _enabled) 
		{
            Camera cc = guiCamera;
			
			if(cc != null)
			{
                Vector3 screenStart = new Vector3(0.0f, 0.0f);
                Vector3 screenEnd = new Vector3(cc.pixelWidth, cc.pixelHeight);

                Vector3 screenCenter = (screenStart + screenEnd) * 0.5f;

                Vector3 xOffset = new Vector3(1.0f, 0) * _script.screenSize.x * 0.5f;
                Vector3 yOffset = new Vector3(0, 1.0f, 0) * _script.screenSize.y * 0.5f;

                Vector3 point0 = screenCenter - xOffset - yOffset;
                Vector3 point1 = screenCenter + xOffset - yOffset;
                Vector3 point2 = screenCenter + xOffset + yOffset;
                Vector3 point3 = screenCenter - xOffset + yOffset;

                point0.z = 100.0f;
                point0 = Camera.current.ScreenToWorldPoint(point0);
                point1.z = 100.0f;
                point1 = Camera.current.ScreenToWorldPoint(point1);
                point2.z = 100.0f;
                point2 = Camera.current.ScreenToWorldPoint(point2);
                point3.z = 100.0f;
                point3 = Camera.current.ScreenToWorldPoint(point3);

                Gizmos.color = new Color(1, 0, 0);
                Gizmos.DrawLine(point0, point1);
                Gizmos.DrawLine(point1, point2);
                Gizmos.DrawLine(point2, point3);
                Gizmos.DrawLine(point3, point0);
            }
		}	
	}
	#endregion EditorFunctions
}
#endregion GUIPosScript 
