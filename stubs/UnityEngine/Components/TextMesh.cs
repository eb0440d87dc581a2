// Stand-in for Unity 4's UnityEngine.TextMesh, GUIElement and GUIText: hold their text; a TextMesh's size comes from its lines.
using System;

namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		// Fixed glyph box, in units of characterSize: every character is as wide as GlyphWidth, every line as tall as LineHeight.
		public const float GlyphWidth = 0.5f;
		public const float LineHeight = 1f;

		public string text = "";
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public float characterSize = 1f;

		// The text's box in the object's own space, placed about the origin by the anchor.
		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.TrimEnd('\r').Length);
			}
			float w = longest * characterSize * GlyphWidth;
			float h = lines.Length * characterSize * LineHeight;
			int column = (int)anchor % 3;
			int row = (int)anchor / 3;
			float left = column == 0 ? 0f : column == 1 ? -w * 0.5f : -w;
			float top = row == 0 ? 0f : row == 1 ? h * 0.5f : h;
			return new Bounds(new Vector3(left + w * 0.5f, top - h * 0.5f, 0f), new Vector3(w, h, 0f));
		}
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		public string text = "";
	}
}
