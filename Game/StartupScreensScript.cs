/*
 * Plays a list of startup screens in order, showing each entry's object for its duration or until
 * a click skips a skippable one, then loads m_loadLevel. Start hides every object and moves to the
 * first active entry. getNextSequence moves index past inactive entries, hides the previous
 * object, shows the new one and resets the timer.
 */
using UnityEngine;

public class StartupScreensScript : MonoBehaviour {
	
	[System.Serializable]
	public class StartUpSequence
	{
		public bool m_skippable;
		public GameObject m_gameObject;
		public bool m_active = true;
		public float m_duration = 3.0f;
	}
	
	public StartUpSequence[] m_sequence;
	
	public StartUpSequence sequence
	{
		get
		{
			// Any index out of range yields null, including -1 during Start and the position past
			// the last entry.
			if (index >= 0 && index < m_sequence.Length)
			{
				return m_sequence[index];
			}
			return null;
		}
	}
	
	public string m_loadLevel = "Frontend Scene";
	
	float timer = 0;
	int index = 0;
	bool finished = false;
	
	// Use this for initialization
	void Start () {
		// reset sequences
		index = -1;
		
		foreach (StartUpSequence s in m_sequence)
		{
			if (s.m_gameObject != null)
			{
				s.m_gameObject.SetActive(false);
			}
		}
		
		finished = getNextSequence();
	}
	
	// Update is called once per frame
	void Update () {
		// Once finished, or with no current entry, LoadLevel is called every frame until the scene
		// switches.
		if (finished == true || sequence == null)
		{
			Application.LoadLevel(m_loadLevel);
		}
		else
		{
			timer += Time.deltaTime;
			
			if (timer > sequence.m_duration || (Input.GetMouseButtonDown(0) && sequence.m_skippable == true))
			{
				finished = getNextSequence();
			}
		}
	}
	
	bool getNextSequence()
	{
		// disable previous
		StartUpSequence previous = sequence;
		
		// get next sequence
		index++;
		
		while (index < m_sequence.Length)
		{
			// Inactive entries are skipped.
			if (m_sequence[index].m_active == false)
			{
				index++;
			}
			else
			{
				break;
			}
		}
		
		if (index >= m_sequence.Length)
		{
			// finished all sequences.
			return true;
		}
		
		// set current and next start sequences.
		if (previous != null && previous.m_gameObject != null)
		{
			previous.m_gameObject.SetActive(false);
		}
		
		if (sequence != null && sequence.m_gameObject != null)
		{
			sequence.m_gameObject.SetActive(true);
		}
		this.timer = 0;
		
		return false;
	}
}
