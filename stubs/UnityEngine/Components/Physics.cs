// Stand-in for Unity 4's UnityEngine.Physics, RaycastHit, Collision and ForceMode: raycasts against live colliders' shapes.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public struct RaycastHit
	{
		Collider m_collider;

		internal RaycastHit(Collider collider)
		{
			m_collider = collider;
		}

		public Collider collider { get { return m_collider; } }
	}

	// What OnCollisionEnter receives; the rigidbody sends one when its move enters a solid box collider.
	public class Collision
	{
		Collider m_collider;
		Vector3 m_relativeVelocity;

		public Collision(Collider collider, Vector3 relativeVelocity)
		{
			m_collider = collider;
			m_relativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return m_collider; } }
		public Vector3 relativeVelocity { get { return m_relativeVelocity; } }
	}

	public class Physics
	{
		// Every layer but Ignore Raycast (2).
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity
		{
			get { return new Vector3(0f, -9.81f, 0f); }
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		// The nearest enabled collider on an active object whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			float best = distance;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				float d;
				if (c.Intersect(ray, out d) && d <= best)
				{
					best = d;
					hitInfo = new RaycastHit(c);
					found = true;
				}
			}
			return found;
		}
	}
}
