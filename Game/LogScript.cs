using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An on-screen debug log: each line goes to the console and, when this object has a TextMesh,
/// the most recent lines are shown on it, newest last.
/// </summary>
[AddComponentMenu("CyraRel/Debug/Log")]
public class LogScript : MonoBehaviour
{
	[SerializeField] private int m_maxLines = 10;

	private List<string> m_lines = new List<string>();

	public void Log(string text)
	{
		Debug.Log(text);

		m_lines.Add(text);
		if (m_lines.Count > m_maxLines)
		{
			m_lines.RemoveAt(0);
		}

		// Looked up on each call, since callers may log before this object has woken.
		TextMesh textMesh = GetComponent<TextMesh>();
		if (textMesh != null)
		{
			textMesh.text = string.Join("\n", m_lines.ToArray());
		}
	}
}
