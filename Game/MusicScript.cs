/*
 * Plays the assigned music while the object is enabled and stops it when disabled; an unassigned
 * source is ignored.
 */
using UnityEngine;

public class MusicScript : MonoBehaviour 
{
	public AudioSource m_music;

	void OnEnable () 
	{
		if (m_music != null) 
		{
			m_music.Play();
		}
	}
	
	void OnDisable()
	{
		if (m_music != null) 
		{
			m_music.Stop();
		}
	}
}
