// Stand-in for UnityEngine.Object: names, "fake null" for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId = 1;

		private string m_name = "";
		private int m_instanceId;
		internal bool m_destroyed;

		public Object()
		{
			m_instanceId = s_nextId++;
		}

		// For a copy made without running the constructor (Instantiate of an asset).
		internal void InitCopy(string name)
		{
			m_instanceId = s_nextId++;
			m_name = name;
		}

		// Components share the name of their GameObject (Component overrides these).
		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_instanceId;
		}

		// A destroyed object compares equal to null, as in Unity.
		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		// Clones a GameObject tree (or the tree of a component's GameObject, returning the matching
		// component) or a plain asset object. The result has the original's runtime type.
		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original);
		}

		// Deferred to the end of the frame, as Unity.
		public static void Destroy(Object obj)
		{
			Engine.ScheduleDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
			{
				go = c.gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.FindLive(type);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])Engine.FindLive(typeof(T));
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return Engine.FindLive(type);
		}
	}
}
