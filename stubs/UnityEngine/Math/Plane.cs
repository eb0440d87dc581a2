// Stand-in for Unity 4's UnityEngine.Plane (normal and distance from the origin).
using System;

namespace UnityEngine
{
	public struct Plane
	{
		Vector3 m_normal;
		float m_distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_normal = inNormal.normalized;
			m_distance = -Vector3.Dot(m_normal, inPoint);
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, m_normal);
			float toPlane = -Vector3.Dot(ray.origin, m_normal) - m_distance;
			if (Math.Abs(along) < 1E-06f)
			{
				enter = 0f;
				return false;
			}
			enter = toPlane / along;
			return enter > 0f;
		}
	}
}
