using UnityEngine;

/// <summary>
/// An int that tells its listeners when it changes. Made with a PlayerPrefs key, the value lives
/// in PlayerPrefs, so it is read fresh on every get and outlives a restart.
/// </summary>
public class IntProperty
{
	private string m_key;
	private int m_value;

	// Raised after every change of Value, with this property; setting the same value raises nothing.
	public event System.Action<IntProperty> OnUpdate;

	public IntProperty(int value)
	{
		m_value = value;
	}

	public IntProperty(string key, int defaultValue)
	{
		m_key = key;
		m_value = defaultValue;
	}

	public int Value
	{
		get
		{
			if (m_key != null)
			{
				return PlayerPrefs.GetInt(m_key, m_value);
			}
			return m_value;
		}
		set
		{
			if (value == Value)
			{
				return;
			}

			if (m_key != null)
			{
				PlayerPrefs.SetInt(m_key, value);
			}
			else
			{
				m_value = value;
			}

			if (OnUpdate != null)
			{
				OnUpdate(this);
			}
		}
	}
}
