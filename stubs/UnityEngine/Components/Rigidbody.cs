// Stand-in for Unity 4's UnityEngine.Rigidbody: gravity, forces, drag and spin integrated at each fixed step; no collision response.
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
			t.position = t.position + m_velocity * dt;
			float spin = m_angularVelocity.magnitude;
			if (spin > 0f)
			{
				t.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, m_angularVelocity) * t.rotation;
			}
		}
	}
}
