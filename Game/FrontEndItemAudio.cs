/*
 * Plays its own pressed or released clip, plus the parent panel's matching clip when enabled, at
 * the object's position when it receives OnPress(bool), which FrontEndItem sends with true on
 * press and false on release.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Item Audio")]
public class FrontEndItemAudio : MonoBehaviour {

	[SerializeField]
	AudioClip	m_pressed			= null;
	[SerializeField]
	AudioClip	m_released			= null;
	[SerializeField]	
	float		m_volume			= 1.0f;
	[SerializeField]
	bool		m_playPanelAudio	= true;

	FrontEndPanel	m_panel 		= null;

	// Use this for initialization
	void Awake () 
	{
		// The panel is looked up once here and kept for the object's lifetime.
		m_panel		= Utils.FindParentComponent<FrontEndPanel>(gameObject);
	}

	void OnPress(bool press)
	{
		if (press)
		{
			if (m_pressed != null)
			{
				AudioSource.PlayClipAtPoint(m_pressed, transform.position, m_volume);
			}

			// This can play alongside m_pressed; m_playPanelAudio only controls the panel clip.
			if (m_playPanelAudio && m_panel != null && m_panel.PressedAudio != null)
			{
				AudioSource.PlayClipAtPoint( m_panel.PressedAudio, transform.position, m_volume);
			}
		}
		else 
		{
			if (m_released != null)
			{
				AudioSource.PlayClipAtPoint(m_released, transform.position, m_volume);
			}
			
			if (m_playPanelAudio && m_panel != null && m_panel.ReleasedAudio != null)
			{
				AudioSource.PlayClipAtPoint( m_panel.ReleasedAudio, transform.position, m_volume);
			}
		}
	}

}
