// Stand-in for Unity 4's UnityEngine.Collider, BoxCollider and PhysicMaterial: shapes for raycasts, bounds and the rigidbody's plain contact.
using System;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float bounciness;

		public PhysicMaterial(string name)
		{
			this.name = name;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;

		// World-space axis-aligned box around the shape.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Distance along the ray to the shape's surface.
		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}

		// The world box around a local box of a transform (its eight corners).
		internal static Bounds WorldBounds(Transform t, Vector3 localCenter, Vector3 localSize)
		{
			Vector3 e = localSize * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(localCenter - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
				b.Encapsulate(t.TransformPoint(localCenter + corner));
			}
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return WorldBounds(transform, center, size); } }

		// Slab test in the box's own space; the ray parameter is the same there as in the world.
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 scale = transform.lossyScale;
			if (scale.x == 0f || scale.y == 0f || scale.z == 0f)
			{
				return false;
			}
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			Vector3 e = size * 0.5f;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float ei = i == 0 ? e.x : i == 1 ? e.y : e.z;
				if (Math.Abs(di) < 1E-12f)
				{
					if (oi < -ei || oi > ei)
					{
						return false;
					}
					continue;
				}
				float t1 = (-ei - oi) / di;
				float t2 = (ei - oi) / di;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			// A ray starting inside the box does not hit it, as in Unity.
			if (near < 0f)
			{
				return false;
			}
			distance = near;
			return true;
		}
	}
}
