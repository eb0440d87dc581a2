using UnityEngine;

public class CourtScript : MonoBehaviour
{
	// object containing all the hoop and net components of the level
	public GameObject hoopAndNetRoot;
    // where the ball must go in order to get a score
    public GameObject scoreLocation;
	[SerializeField]
	private bool m_rain;
	private float m_rainDelay;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Plays a rain burst on the first frame, since the delay starts at 0, and then every 3
		// seconds.
		if(m_rain)
		{
			m_rainDelay -= Time.deltaTime;
			if(m_rainDelay <= 0.0f)
			{
				ParticlesScript.Instance.Play(ParticlesScript.ParticleType.Rain);
				m_rainDelay = 3.0f;
			}
		}
	} // end Update 
} // end CourtScript
