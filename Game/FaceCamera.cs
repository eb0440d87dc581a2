using UnityEngine;

/// <summary>
/// Turns this object every frame, in edit mode too, so its forward axis points at the camera.
/// </summary>
[ExecuteInEditMode]
public class FaceCamera : MonoBehaviour
{
	public Camera cam;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		if(cam != null)
		{
			Vector3 delta = (cam.transform.position - this.transform.position);
			
			transform.rotation = Quaternion.LookRotation(delta);
		}
	}
}
