// Stand-in for Unity 4's UnityEngine.Mesh: holds vertex data (arrays copied in and out, as Unity does) and its bounds.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Vector2[] m_uv1 = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];
		Bounds m_bounds;
		internal MeshFilter m_owner;

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name;
			m_vertices = source.m_vertices;
			m_normals = source.m_normals;
			m_uv = source.m_uv;
			m_uv1 = source.m_uv1;
			m_colors = source.m_colors;
			m_triangles = source.m_triangles;
			m_bounds = source.m_bounds;
		}

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public Vector2[] uv1 { get { return (Vector2[])m_uv1.Clone(); } set { m_uv1 = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }

		// Assigning triangles recalculates the bounds, as in Unity.
		public int[] triangles
		{
			get { return (int[])m_triangles.Clone(); }
			set
			{
				m_triangles = (int[])value.Clone();
				RecalculateBounds();
			}
		}

		public Bounds bounds { get { return m_bounds; } }

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				m_bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			for (int i = 1; i < m_vertices.Length; i++)
			{
				b.Encapsulate(m_vertices[i]);
			}
			m_bounds = b;
		}

		// Reorders data for the GPU in Unity; nothing to do here.
		public void Optimize()
		{
		}
	}
}
