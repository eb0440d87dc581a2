using UnityEngine;

/// <summary>
/// A timed transition. Play starts it; when m_duration seconds have passed it tells the panel
/// above it (SendMessageUpwards "OnTweenComplete", which FrontEndPanelTween waits for). Playing
/// again restarts it.
/// </summary>
[AddComponentMenu("CyraRel/Tween/Base")]
public class TweenBase : MonoBehaviour
{
	[SerializeField] private float m_duration = 0.5f;

	private float m_time = 0.0f;
	private bool m_playing = false;

	public virtual void Play()
	{
		m_time = 0.0f;
		m_playing = true;
	}

	void Update()
	{
		if (m_playing)
		{
			m_time += Time.deltaTime;
			if (m_time >= m_duration)
			{
				m_playing = false;
				SendMessageUpwards("OnTweenComplete", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
