using UnityEngine;

/// <summary>
/// Shows the translated text of TextID (from the language sheet m_sheet) on this object's
/// TextMesh, broken into lines at spaces so that no line is wider than m_lineWidth (world units,
/// measured from the rendered bounds). A single word wider than that keeps a line of its own.
/// Setting TextID wraps at once, so the renderer's bounds fit the new text as soon as the setter
/// returns.
/// </summary>
[AddComponentMenu("CyraRel/Text/Word Wrap")]
public class WordWrapScript : MonoBehaviour
{
	[SerializeField] private string m_textId;
	[SerializeField] private string m_sheet = "Default";
	[SerializeField] private float m_lineWidth = 300.0f;

	public string TextID
	{
		get { return m_textId; }
		set
		{
			m_textId = value;
			Wrap();
		}
	}

	void Awake()
	{
		Wrap();
	}

	private void Wrap()
	{
		// Without an id the TextMesh keeps the text it has, as TextTranslateScript does.
		if (string.IsNullOrEmpty(m_textId))
		{
			return;
		}

		TextMesh textMesh = GetComponent<TextMesh>();
		string text = TextTranslateScript.Translate(m_textId, m_sheet);

		// Lines already broken in the text stay broken; each is wrapped on its own.
		string wrapped = string.Empty;
		foreach (string paragraph in text.Split('\n'))
		{
			string line = string.Empty;
			foreach (string word in paragraph.Split(' '))
			{
				string longer = line.Length == 0 ? word : line + " " + word;
				textMesh.text = longer;
				if (line.Length > 0 && renderer.bounds.size.x > m_lineWidth)
				{
					wrapped += line + "\n";
					line = word;
				}
				else
				{
					line = longer;
				}
			}
			wrapped += line + "\n";
		}
		textMesh.text = wrapped.TrimEnd('\n');
	}
}
