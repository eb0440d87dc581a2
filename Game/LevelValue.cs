/*
 * Shows the player level counted from 1 and a row of filled or empty stars, refreshing whenever
 * Settings.PlayerLevel changes.
 */
using UnityEngine;

public class LevelValue : MonoBehaviour 
{
	[SerializeField]
	private StatValue m_statValue = null;
	
	[SerializeField]
	private GameObject[] m_stars = null;

	[SerializeField]
	private GameObject[] m_emptyStars = null;
	
	
	/// <summary>
	/// -1 makes the first Update after Start see no change; any later level change triggers
	/// Refresh.
	/// </summary>
	private float m_level = -1.0f;
	
	void Start () 
	{
		Refresh();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_level != Settings.PlayerLevel)
		{
			Refresh();
		}
	}
	
	private void Refresh()
	{
		m_level = Settings.PlayerLevel;
		
		m_statValue.Value = (int)m_level + 1;
		
		// One star per four levels. For example, PlayerLevel 7 shows 8 with 2 filled stars. Filled
		// stars take the first starCount slots and empty stars take the rest.
		int starCount = (int)((m_level + 1) / 4);
		
		if(m_stars != null)
		{
			for(int i = 0; i < m_stars.Length; i++)
			{
				m_stars[i].SetActive(i < starCount ? true : false);	
			}
		}
		
		if(m_emptyStars != null)
		{
			for(int i = 0; i < m_emptyStars.Length; i++)
			{
				m_emptyStars[i].SetActive(i >= starCount ? true : false);	
			}
		}
	}
	
}
