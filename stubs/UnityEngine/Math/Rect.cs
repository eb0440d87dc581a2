// Stand-in for Unity 4's UnityEngine.Rect (x, y, width, height; min/max edges derived).
namespace UnityEngine
{
	public struct Rect
	{
		float m_x;
		float m_y;
		float m_width;
		float m_height;

		public Rect(float left, float top, float width, float height)
		{
			m_x = left;
			m_y = top;
			m_width = width;
			m_height = height;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		/// <summary>
		/// These edges are get-only here, while in Unity setting one moves that edge and keeps the
		/// opposite one.
		/// </summary>
		public float xMin { get { return m_x; } }
		public float yMin { get { return m_y; } }
		public float xMax { get { return m_x + m_width; } }
		public float yMax { get { return m_y + m_height; } }
	}
}
