using System;
using UnityEngine;

/// <summary>
/// The HUD's big centre text, on this object's TextMesh. setTime starts a count-in that shows the
/// whole seconds left ("3", "2", "1") until it reaches zero; setText shows a message instead and
/// stops any count.
/// </summary>
public class CountDown : MonoBehaviour
{
	private TextMesh m_text;
	private float m_time = 0.0f;
	private bool m_counting = false;

	private void Awake()
	{
		m_text = GetComponent<TextMesh>();
	}

	private void Update()
	{
		if (m_counting)
		{
			m_time -= Time.deltaTime;
			if (m_time <= 0.0f)
			{
				m_time = 0.0f;
				m_counting = false;
				m_text.text = string.Empty;
			}
			else
			{
				ShowTime();
			}
		}
	}

	/// <summary>
	/// Seconds left of the count-in; zero once it has run out.
	/// </summary>
	public float getTime()
	{
		return m_time;
	}

	public void setTime(float time)
	{
		m_time = time;
		m_counting = true;
		ShowTime();
	}

	public void setText(string text)
	{
		m_counting = false;
		m_text.text = text;
	}

	private void ShowTime()
	{
		// Rounds up, so 2.1 seconds left shows "3".
		m_text.text = ((int)Math.Ceiling(m_time)).ToString();
	}
}
