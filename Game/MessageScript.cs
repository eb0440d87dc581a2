/*
 * Shows a HUD message, using the enum value as an index into the parallel serialized text-id and
 * colour arrays. The text is translated and the colour applied before the object is activated and
 * its animation played.
 */
using UnityEngine;

public class MessageScript : MonoBehaviour 
{
	[SerializeField]
	string[] m_testIds;
	
	public enum HudMessage
	{
		Perfect,
		Rebound,
		ThreePointer,
	}
	
	[SerializeField]
	Color[] m_colors;
	[SerializeField]
	TextMesh m_textMesh;
	
	public void StartMessage(HudMessage message)
	{
		m_textMesh.text = TextTranslateScript.Translate(m_testIds[(int)message]);
		m_textMesh.renderer.material.SetColor("_Color", m_colors[(int)message]);
		m_textMesh.renderer.material.SetColor("_Secondary", m_colors[(int)message]);
		
		gameObject.SetActive(true);
		animation.Play();
	}
}
