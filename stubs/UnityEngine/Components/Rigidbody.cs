// Stand-in for Unity 4's UnityEngine.Rigidbody: gravity, forces, drag and spin integrated at each fixed step; a minimal contact with box colliders (the body's centre as a point).
using System;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		Vector3 m_velocity;
		Vector3 m_angularVelocity;
		Vector3 m_pendingAcceleration;
		Vector3 m_pendingVelocityChange;

		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;

		public Vector3 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; }
		}

		// Radians per second about the axis.
		public Vector3 angularVelocity
		{
			get { return m_angularVelocity; }
			set { m_angularVelocity = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		// Applied at the next fixed step, as in Unity.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					m_pendingAcceleration += force / mass;
					break;
				case ForceMode.Acceleration:
					m_pendingAcceleration += force;
					break;
				case ForceMode.Impulse:
					m_pendingVelocityChange += force / mass;
					break;
				case ForceMode.VelocityChange:
					m_pendingVelocityChange += force;
					break;
			}
		}

		// Called by the frame loop at each fixed step, after the scripts' FixedUpdate.
		internal override void EngineFixedUpdate()
		{
			Step(Time.fixedDeltaTime);
		}

		internal void Step(float dt)
		{
			Vector3 acceleration = m_pendingAcceleration;
			Vector3 velocityChange = m_pendingVelocityChange;
			m_pendingAcceleration = Vector3.zero;
			m_pendingVelocityChange = Vector3.zero;
			if (isKinematic)
			{
				return;
			}
			if (useGravity)
			{
				acceleration += Physics.gravity;
			}
			m_velocity += velocityChange + acceleration * dt;
			m_velocity *= Math.Max(0f, 1f - drag * dt);
			m_angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
			Transform t = transform;
			Vector3 from = t.position;
			t.position = from + m_velocity * dt;
			Contact(from, t.position);
			float spin = m_angularVelocity.magnitude;
			if (spin > 0f)
			{
				t.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, m_angularVelocity) * t.rotation;
			}
		}

		// When this step's move enters a solid box of another object: the body stays where it was,
		// its velocity along the entered face's normal is reflected (the box's material bounciness,
		// else 0.5), and the object gets OnCollisionEnter.
		void Contact(Vector3 from, Vector3 to)
		{
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || box.isTrigger || box.gameObject == gameObject)
				{
					continue;
				}
				Vector3 a = box.transform.InverseTransformPoint(from) - box.center;
				Vector3 b = box.transform.InverseTransformPoint(to) - box.center;
				float[] o = { a.x, a.y, a.z };
				float[] n = { b.x, b.y, b.z };
				float[] e = { box.size.x * 0.5f, box.size.y * 0.5f, box.size.z * 0.5f };
				if (Math.Abs(n[0]) > e[0] || Math.Abs(n[1]) > e[1] || Math.Abs(n[2]) > e[2])
				{
					continue;
				}
				// The entered face is the one whose slab the move crossed last.
				int axis = -1;
				float entry = -1f;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(o[i]) > e[i])
					{
						float at = (Math.Abs(o[i]) - e[i]) / (Math.Abs(o[i]) - Math.Abs(n[i]));
						if (at > entry)
						{
							entry = at;
							axis = i;
						}
					}
				}
				if (axis < 0)
				{
					continue;
				}
				float side = Math.Sign(o[axis]);
				Vector3 local = new Vector3(axis == 0 ? side : 0f, axis == 1 ? side : 0f, axis == 2 ? side : 0f);
				Vector3 normal = (box.transform.rotation * local).normalized;
				Vector3 before = m_velocity;
				float bounce = box.sharedMaterial != null ? box.sharedMaterial.bounciness : 0.5f;
				float into = Vector3.Dot(m_velocity, normal);
				if (into < 0f)
				{
					m_velocity -= normal * (into * (1f + bounce));
				}
				transform.position = from;
				gameObject.SendMessage("OnCollisionEnter", new Collision(box, before), SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
	}
}
