/*
 * Swaps one object between its full model (m_source) and a flat billboard based on camera
 * distance. Awake hides everything except the first billboard, which must exist, and each
 * setDirection call then decides which of the two renders.
 */
using UnityEngine;
using System.Collections.Generic;

public class BillboardInstance : MonoBehaviour 
{
	public GameObject m_source;
	public List<GameObject> m_billboardElevations;

	void Awake()
	{
		if (m_source != null)
			m_source.renderer.enabled = false;

		foreach(GameObject go in m_billboardElevations)
		{
			go.renderer.enabled = false;
		}

		m_billboardElevations[0].renderer.enabled = true;
	}

	public void setDirection(Camera cam, Vector3 direction)
	{
		// Measures depth along the camera's view axis rather than straight-line distance.
		float dist = Vector3.Dot(transform.position - cam.transform.position, cam.transform.forward );
		if (dist >= 150f)
		{
			if (m_source != null)
				m_source.renderer.enabled = false;
			m_billboardElevations[0].renderer.enabled = true;
		
			m_billboardElevations[0].transform.forward = direction;
		}
		else
		{
			if (m_source != null)
				m_source.renderer.enabled = true;
			m_billboardElevations[0].renderer.enabled = false;
		}
	}
}
