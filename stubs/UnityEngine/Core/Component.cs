// Stand-in for UnityEngine.Component and UnityEngine.Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Accessors, lookups and messages all go through the owning GameObject, so each one behaves as
	/// the matching GameObject call does. Behaviour's enabled setter ignores a repeated value and
	/// passes any real change to Engine.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.m_transform; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		// Hooks for engine components (Rigidbody, Animation, ...): called by the frame loop for every
		// live component on an active object (Behaviours only when enabled). Scripts use messages.
		internal virtual void EngineFixedUpdate()
		{
		}

		internal virtual void EngineUpdate()
		{
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value)
		{
			m_gameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_gameObject.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_gameObject.SendMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			m_gameObject.SendMessageUpwards(methodName);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			m_gameObject.SendMessageUpwards(methodName, value);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			m_gameObject.SendMessageUpwards(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		// Toggling sends OnEnable / OnDisable to scripts on active objects.
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled)
				{
					return;
				}
				m_enabled = value;
				Engine.OnEnabledChanged(this);
			}
		}
	}
}
