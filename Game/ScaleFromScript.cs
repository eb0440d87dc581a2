using UnityEngine;

/// <summary>
/// Pops the object in: Play sets its scale to m_startScale and grows it back to the scale it was
/// made with over m_time seconds.
/// </summary>
public class ScaleFromScript : MonoBehaviour
{
	[SerializeField]
	private Vector3 m_startScale = Vector3.zero;

	[SerializeField]
	private float m_time = 0.25f;

	private Vector3 m_endScale;
	private float m_timer;
	private bool m_playing = false;

	private void Awake()
	{
		m_endScale = transform.localScale;
	}

	public void Play()
	{
		m_timer = 0.0f;
		m_playing = true;
		transform.localScale = m_startScale;
	}

	private void Update()
	{
		if (m_playing)
		{
			m_timer += Time.deltaTime;
			float t = (m_time > 0.0f) ? Mathf.Clamp01(m_timer / m_time) : 1.0f;
			transform.localScale = Vector3.Lerp(m_startScale, m_endScale, t);
			if (t >= 1.0f)
			{
				m_playing = false;
			}
		}
	}
}
