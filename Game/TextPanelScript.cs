/*
 * Word-wraps text to 90% of the panel's rendered width by measuring the TextMesh after each word,
 * then resizes the panel height to fit. setText stores the text and tries at once. If the
 * references are missing or the panel is hidden, Update retries every frame until a layout
 * succeeds and clears the pending text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextPanelScript : MonoBehaviour
{
	public PlaneMesh panel;

	public TextMesh text;

	private string desiredText = string.Empty;

	private void Start()
	{
	}

	private void Update()
	{
		if (this.desiredText != null)
		{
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
			float panelWidth = this.panel.renderer.bounds.size.x;
			float maxWidth = panelWidth * 0.9f;
			string[] words = this.desiredText.Split(new char[]
			{
				' '
			});
			string line = string.Empty;
			string previousLine = string.Empty;
			int i = 0;
			List<string> lines = new List<string>();
			while (i < words.Length)
			{
				previousLine = line;
				line += words[i];
				this.text.text = line;
				float lineWidth = this.text.renderer.bounds.size.x;
				// When a word overflows a non-empty line, the previous line is kept and the same
				// word is retried on a fresh line, since i does not advance. A single word wider
				// than the limit still takes a line of its own.
				if (lineWidth > maxWidth && previousLine != string.Empty)
				{
					lines.Add(previousLine);
					line = string.Empty;
				}
				else
				{
					line += " ";
					i++;
				}
			}
			if (line != string.Empty)
			{
				lines.Add(line);
			}
			line = string.Empty;
			foreach (string wrappedLine in lines)
			{
				line = line + wrappedLine + "\n";
			}
			this.text.text = line;
			// Adds 4 units of padding and keeps the panel at least 10 high.
			float height = this.text.renderer.bounds.size.y + 4f;
			if (height < 10f)
			{
				height = 10f;
			}
			if (this.panel != null && this.panel.renderer.bounds.size.y != height)
			{
				this.panel.setActualHeight(height);
			}
			// Null marks the layout as done, so Update stops re-measuring.
			this.desiredText = null;
		}
	}
}
