using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Word-wraps desiredText to 90% of the panel width and resizes the panel to fit.
/// </summary>
public class TextPanelScript : MonoBehaviour
{
	public PlaneMesh panel;

	public TextMesh text;

	private string desiredText = string.Empty;

	public TextPanelScript()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (this.desiredText != null)
		{
			// Runs only while text is pending; a successful wrap sets desiredText to null, so a
			// hidden panel retries each frame until shown.
			this.updateBoxSize();
		}
	}

	public void setText(string _text)
	{
		this.desiredText = _text;
		this.updateBoxSize();
	}

	private void updateBoxSize()
	{
		if (this.text != null && this.panel != null && this.panel.renderer.enabled && this.desiredText != null)
		{
			float x = this.panel.renderer.bounds.size.x;
			float x2 = x * 0.9f;
			string[] array = this.desiredText.Split(new char[]
			{
				' '
			});
			string text = string.Empty;
			string text2 = string.Empty;
			int i = 0;
			List<string> list = new List<string>();
			while (i < array.Length)
			{
				text2 = text;
				text += array[i];
				this.text.text = text;
				float x3 = this.text.renderer.bounds.size.x;
				// A word that alone exceeds the width stays on its own line, since a line is
				// broken only when something precedes it.
				if (x3 > x2 && text2 != string.Empty)
				{
					list.Add(text2);
					// i is not advanced, so the overflowing word is measured again at the start of
					// a new line.
					text = string.Empty;
				}
				else
				{
					text += " ";
					i++;
				}
			}
			if (text != string.Empty)
			{
				list.Add(text);
			}
			text = string.Empty;
			foreach (string str in list)
			{
				text = text + str + "\n";
			}
			this.text.text = text;
			// Height gets 4 units of padding with a floor of 10.
			float num = this.text.renderer.bounds.size.y + 4f;
			if (num < 10f)
			{
				num = 10f;
			}
			if (this.panel != null && this.panel.renderer.bounds.size.y != num)
			{
				this.panel.setActualHeight(num);
			}
			this.desiredText = null;
		}
	}
}
