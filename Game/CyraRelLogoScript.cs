using UnityEngine;

public class CyraRelLogoScript : MonoBehaviour
{
	private float m_fTimer		= 0.0f;			// How long the logo was displayed for
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		m_fTimer += Time.deltaTime;
		// Leaves after two seconds or on the first tap, whichever comes first.
		if(m_fTimer > 2.0f || Input.GetMouseButtonDown(0) == true)
		{
			FrontendLoader.Load();
		}
	}
	
	void OnEnterPanel()
	{
		// Restarts the two-second count each time the panel is shown.
		m_fTimer		= 0;
	}
}
