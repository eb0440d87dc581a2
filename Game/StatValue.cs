/*
 * Shows an integer with optional units in one TextMesh and places a translated label beside it.
 * The label's x position comes from the rendered width of the value text, so Units must be set
 * before Value.
 */
using UnityEngine;

public class StatValue : MonoBehaviour
{
	[SerializeField]
	private TextMesh m_label;

	[SerializeField]
	private TextMesh m_value;

	[SerializeField]
	private float m_spacing = 5f;

	[SerializeField]
	private string m_units = string.Empty;

	[SerializeField]
	private bool m_leftToRight;

	private float m_xPos;

	public string Units
	{
		set
		{
			this.m_units = value;
		}
	}

	public string Label
	{
		set
		{
			this.m_label.text = TextTranslateScript.Translate(value);
		}
	}

	public int Value
	{
		set
		{
			this.m_value.text = value.ToString() + this.m_units;
			// The width is read after the text is assigned, so the bounds reflect the new string.
			float valueWidth = this.m_value.renderer.bounds.size.x;
			if (!this.m_leftToRight)
			{
				// Example: value at x = 100, width 20, spacing 5 puts the label at x = 75. Left to
				// right, it goes to x = 125.
				this.m_xPos = this.m_value.transform.position.x - (valueWidth + this.m_spacing);
				Vector3 position = this.m_label.transform.position;
				position.x = this.m_xPos;
				this.m_label.transform.position = position;
			}
			else
			{
				this.m_xPos = this.m_value.transform.position.x + (valueWidth + this.m_spacing);
				Vector3 position = this.m_label.transform.position;
				position.x = this.m_xPos;
				this.m_label.transform.position = position;
			}
		}
	}
}
