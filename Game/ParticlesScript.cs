using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the venue's one-shot effects. Each Play makes a copy of the effect's prefab, where the
/// prefab stands unless the caller moves it, and removes the copy m_lifeTime seconds later.
/// </summary>
public class ParticlesScript : MonoBehaviour
{
	public enum ParticleType
	{
		Rain,
		Poof
	}

	[SerializeField]
	private GameObject m_rain = null;

	[SerializeField]
	private GameObject m_poof = null;

	[SerializeField]
	private float m_lifeTime = 2.0f;

	private List<GameObject> m_effects = new List<GameObject>();
	private List<float> m_endTimes = new List<float>();

	public static ParticlesScript Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Returns the new effect, or null when the type has no prefab.
	/// </summary>
	public GameObject Play(ParticleType type)
	{
		GameObject prefab = (type == ParticleType.Rain) ? m_rain : m_poof;
		if (prefab == null)
		{
			return null;
		}

		GameObject effect = (GameObject)Instantiate(prefab);
		effect.SetActive(true);
		m_effects.Add(effect);
		m_endTimes.Add(Time.time + m_lifeTime);
		return effect;
	}

	private void Update()
	{
		for (int i = m_effects.Count - 1; i >= 0; --i)
		{
			if (Time.time >= m_endTimes[i])
			{
				if (m_effects[i] != null)
				{
					Destroy(m_effects[i]);
				}
				m_effects.RemoveAt(i);
				m_endTimes.RemoveAt(i);
			}
		}
	}
}
