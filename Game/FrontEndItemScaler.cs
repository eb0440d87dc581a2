/*
 * Animates local scale between the starting scale and m_pressedScale in response to OnPress(bool),
 * moving a 0..1 press amount toward its target at a fixed rate and passing it through
 * Utils.EaseInOut.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Item Scaler")]
public class FrontEndItemScaler : MonoBehaviour 
{
	[SerializeField]
	Vector3	m_pressedScale					= new Vector3(1.1f, 1.1f, 1.1f);
	[SerializeField]
	float	m_time							= 0.1f;

	private float	m_pressed				= 0;
	private float	m_desired				= 0.0f;
	private float	m_speed					= 1.0f;

	private Vector3	m_defaultScale			= Vector3.one;

	// Use this for initialization
	void Start () 
	{
		m_defaultScale = transform.localScale;
		if (m_time > 0.0f)
		{
			// Rate so a full change takes m_time seconds: 0.1 gives 10 per second; at zero or
			// below the rate stays 1.
			m_speed = 1.0f / m_time;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		float diff 		= m_desired - m_pressed;
		// Each frame moves at most m_speed * deltaTime: at 10 per second and 0.016 s, 0.16.
		m_pressed		+= Mathf.Clamp(diff, -m_speed * Time.deltaTime, m_speed * Time.deltaTime);
		m_pressed		= Mathf.Clamp01(m_pressed);

		transform.localScale	= Vector3.Lerp(m_defaultScale, m_pressedScale, Utils.EaseInOut(m_pressed));
	}

	void OnDisable()
	{
		// Drops the target to released so an interrupted press shrinks back once updates resume.
		m_desired = 0.0f;
	}

	void OnEnable()
	{
		m_desired = 0.0f;
	}

	void OnPress(bool press)
	{
		m_desired = press ? 1.0f : 0.0f;
	}
}
