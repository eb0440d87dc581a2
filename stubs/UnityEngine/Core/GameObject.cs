// Stand-in for UnityEngine.GameObject: components, activation, layer/tag, messages, Unity 4 shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds its components in a list that starts with its own Transform, registers itself with
	/// Engine when built, and hands activation changes and new components to Engine, which sends
	/// the script messages.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isPrefab;
		internal bool m_dontDestroyOnLoad;

		/// <summary>
		/// Any int is kept here, where Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is kept here, where Unity throws for a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
				{
					if (!t.m_gameObject.m_activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			Engine.OnHierarchyActiveChanged(this, wasActive);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// [RequireComponent] types are added first when missing, as Unity does.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0);
				}
			}
			// A second Transform is added here without complaint, where Unity refuses it with an
			// error.
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Cloner.FillSerialized(c);
			c.m_gameObject = this;
			m_components.Add(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && c is T)
				{
					list.Add((T)c);
				}
			}
			return list.ToArray();
		}

		// Searches this object, then its children depth first; only active objects.
		public Component GetComponentInChildren(Type type)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, false, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, false);
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				result[i] = (T)list[i];
			}
			return result;
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> list, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Transform t in Engine.TreeOf(this))
			{
				if (!includeInactive && !t.m_gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in t.m_gameObject.m_components)
				{
					if (!c.m_destroyed && type.IsInstanceOfType(c))
					{
						list.Add(c);
						if (firstOnly)
						{
							return;
						}
					}
				}
			}
		}

		public void SendMessage(string methodName)
		{
			ScriptMessages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			ScriptMessages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			ScriptMessages.Send(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			ScriptMessages.Send(this, methodName, value, true, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			ScriptMessages.SendUpwards(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			ScriptMessages.SendUpwards(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			ScriptMessages.SendUpwards(this, methodName, value, true, options);
		}

		// First active scene object with that tag, or null.
		public static GameObject FindWithTag(string tag)
		{
			// An undefined tag gives null here, unlike Unity, which throws.
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		// First active scene object with that name; a name with '/' is a path from a root object.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = path.Substring(0, slash);
				foreach (GameObject go in Engine.LiveObjects())
				{
					if (go.m_transform.m_parent == null && go.name == rootName)
					{
						Transform t = go.m_transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}
}
