using UnityEngine;

/// <summary>
/// Spins the object about its Z axis, in edit mode too, one full turn every orbitTime seconds.
/// </summary>
[ExecuteInEditMode]
public class NebulaSpin:MonoBehaviour
{
	public float orbitTime = 1;
	// Use this for initialization
	void Start ()
	{
	
	}
	
// Update is called once per frame
	void Update()
	{
		// Degrees per second, so orbitTime 4 gives 90 degrees each second.
		float speed = 360.0f/orbitTime;
		
		Quaternion q = Quaternion.AngleAxis(speed * Time.deltaTime, Vector3.forward);

		gameObject.transform.rotation *= q;
	}
}
