// Stand-in for Unity 4's UnityEngine.Gradient and its keys (colour and alpha blended linearly, clamped outside).
using System;

namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		/// <summary>
		/// These keys can be read only through Evaluate here, while Unity's Gradient also has
		/// colorKeys and alphaKeys properties.
		/// </summary>
		GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			m_colorKeys = (GradientColorKey[])colorKeys.Clone();
			Array.Sort(m_colorKeys, (a, b) => a.time.CompareTo(b.time));
			m_alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
			Array.Sort(m_alphaKeys, (a, b) => a.time.CompareTo(b.time));
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			int n = m_colorKeys.Length;
			if (n > 0)
			{
				c = m_colorKeys[n - 1].color;
				if (time <= m_colorKeys[0].time)
				{
					c = m_colorKeys[0].color;
				}
				else
				{
					for (int i = 1; i < n; i++)
					{
						if (time <= m_colorKeys[i].time)
						{
							GradientColorKey a = m_colorKeys[i - 1];
							GradientColorKey b = m_colorKeys[i];
							float span = b.time - a.time;
							c = Color.Lerp(a.color, b.color, span > 0f ? (time - a.time) / span : 1f);
							break;
						}
					}
				}
			}
			c.a = 1f;
			int m = m_alphaKeys.Length;
			if (m > 0)
			{
				c.a = m_alphaKeys[m - 1].alpha;
				if (time <= m_alphaKeys[0].time)
				{
					c.a = m_alphaKeys[0].alpha;
				}
				else
				{
					for (int i = 1; i < m; i++)
					{
						if (time <= m_alphaKeys[i].time)
						{
							GradientAlphaKey a = m_alphaKeys[i - 1];
							GradientAlphaKey b = m_alphaKeys[i];
							float span = b.time - a.time;
							c.a = Mathf.Lerp(a.alpha, b.alpha, span > 0f ? (time - a.time) / span : 1f);
							break;
						}
					}
				}
			}
			return c;
		}
	}
}
