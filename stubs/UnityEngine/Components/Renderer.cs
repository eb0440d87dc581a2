// Stand-in for Unity 4's UnityEngine.Renderer, MeshRenderer, TrailRenderer and MeshFilter: nothing is drawn; they hold their data and give bounds.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public Material sharedMaterial;

		// The renderer's own copy of its material, made on first use, as in Unity.
		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial.m_owner != this)
				{
					sharedMaterial = new Material(sharedMaterial);
					sharedMaterial.name += " (Instance)";
					sharedMaterial.m_owner = this;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
			}
		}

		// World box around the text of a TextMesh on the object, else around its MeshFilter's mesh.
		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text != null)
				{
					Bounds local = text.LocalBounds();
					return Collider.WorldBounds(transform, local.center, local.size);
				}
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null)
				{
					Bounds local = filter.sharedMesh.bounds;
					return Collider.WorldBounds(transform, local.center, local.size);
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// The filter's own copy of its mesh, made on first use, as in Unity.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh.m_owner != this)
				{
					sharedMesh = new Mesh(sharedMesh);
					sharedMesh.m_owner = this;
				}
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				if (value != null)
				{
					value.m_owner = this;
				}
			}
		}
	}
}
