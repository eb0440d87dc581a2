/*
 * Lays out an optional translated title, a coin sprite and a formatted number in one horizontal
 * row. Each part's local x comes from the rendered widths, so the row aligns to m_anchor around
 * m_offset. The layout is rebuilt whenever Value changes or the object is enabled.
 */
using UnityEngine;

public class GoldValue : MonoBehaviour 
{
	[SerializeField]
	private TextMesh m_title = null;
	
	[SerializeField]
	private string m_titleId = null;
	
	[SerializeField]
	private TextMesh m_text = null;
	
	[SerializeField]
	private FESprite m_coin = null;

	[SerializeField]
	private float m_offset = 0.0f;
	
	[SerializeField]
	private float m_spacing = 0.0f;
	
	[SerializeField]
	private int m_defaultValue = 0;
	
	[SerializeField]
	private TextAnchor m_anchor = TextAnchor.MiddleCenter;
	
	/// <summary>
	/// Starts at -1, so the first assignment of any other value runs UpdatePosition.
	/// </summary>
	private int m_value = -1;
	public int Value
	{
		get
		{
			return m_value;
		}
		
		set
		{
			if(value != m_value)
			{
				m_value = value;
				UpdatePosition();
			}
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
	}
	
	private void OnEnable()
	{
		UpdatePosition();
	}
	
	private void UpdatePosition()
	{
		if(m_title != null)
		{
			if(string.IsNullOrEmpty(m_titleId) == true)
			{
				m_title.text = string.Empty;
			}
			else
			{
				m_title.text = TextTranslateScript.Translate(m_titleId);
			}
		}
		
		// Adds group separators using the current culture's separator, with at least one digit,
		// e.g. 1234567 becomes 1,234,567.
		m_text.text = m_value.ToString("#,##0");
		
		float titleWidth = m_title != null ? m_title.renderer.bounds.size.x : 0;
		float textWidth = m_text.renderer.bounds.size.x;
		float coinWidth = m_coin.Size.x;
		
		// Two spacing gaps: one between title and coin, one between coin and text.
		float totalwidth = titleWidth + textWidth + coinWidth + m_spacing * 2;
		
		Vector3 pos = Vector3.zero;
		
		pos.x += m_offset;
		
		// Left anchors start the row at m_offset, centre anchors shift it left by half the total
		// width, and right anchors by the full width. For example, a width of 4 centred at offset
		// 0 starts at -2.
		if(m_anchor == TextAnchor.LowerCenter || m_anchor == TextAnchor.MiddleCenter || m_anchor == TextAnchor.UpperCenter)
		{
			pos.x -= totalwidth * 0.5f;
		}
		else if(m_anchor == TextAnchor.LowerRight || m_anchor == TextAnchor.MiddleRight || m_anchor == TextAnchor.UpperRight)
		{
			pos.x -= totalwidth;	
		}
		
		if(m_title != null)
		{
			// Every text is anchored at its left edge, so its position marks where it begins.
			m_title.anchor = TextAnchor.MiddleLeft;
		}
		m_text.anchor = TextAnchor.MiddleLeft;
		
		if(m_title != null)
		{
			// Each part keeps its own z and y stays zero; only x is laid out.
			pos.z = m_title.transform.localPosition.z;
			m_title.transform.localPosition = pos;
		}
		pos.x += m_spacing + titleWidth;
		
		// The coin is placed by its centre, so x advances half its width before it and half plus
		// spacing after it.
		pos.x += coinWidth * 0.5f;
		
		pos.z = m_coin.transform.localPosition.z;
		m_coin.transform.localPosition = pos;
		
		pos.x += coinWidth * 0.5f + m_spacing;
		pos.z = m_text.transform.localPosition.z;
		
		m_text.transform.localPosition = pos;
		
		
	}

}
