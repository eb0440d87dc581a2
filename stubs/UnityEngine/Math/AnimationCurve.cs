// Stand-in for Unity 4's UnityEngine.AnimationCurve and Keyframe (evaluated linearly between keys, clamped outside).
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		float m_time;
		float m_value;

		public Keyframe(float time, float value)
		{
			m_time = time;
			m_value = value;
		}

		public float time { get { return m_time; } }
		public float value { get { return m_value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_keys = (Keyframe[])keys.Clone();
			Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			if (m_keys.Length == 0)
			{
				return 0f;
			}
			if (time <= m_keys[0].time)
			{
				return m_keys[0].value;
			}
			for (int i = 1; i < m_keys.Length; i++)
			{
				Keyframe a = m_keys[i - 1];
				Keyframe b = m_keys[i];
				if (time <= b.time)
				{
					float span = b.time - a.time;
					float t = span > 0f ? (time - a.time) / span : 1f;
					return a.value + (b.value - a.value) * t;
				}
			}
			return m_keys[m_keys.Length - 1].value;
		}
	}
}
