// Stand-in for Unity's message dispatch: script methods found by name (any access level, inherited).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	internal static class ScriptMessages
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// The methods of that name with 0 or 1 parameters, from the most derived class that declares any.
		private static MethodInfo[] Lookup(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_cache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_cache[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
			{
				return found;
			}
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
					{
						list.Add(m);
					}
				}
				if (list.Count > 0)
				{
					found = list.ToArray();
					break;
				}
			}
			byName[name] = found;
			return found;
		}

		// The method to call for a message with or without an argument, or null.
		private static MethodInfo Pick(Type type, string name, object value, bool hasValue)
		{
			MethodInfo none = null;
			MethodInfo one = null;
			foreach (MethodInfo m in Lookup(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					none = none ?? m;
				}
				else if (value == null || ps[0].ParameterType.IsInstanceOfType(value))
				{
					one = one ?? m;
				}
			}
			if (hasValue)
			{
				return one ?? none;
			}
			return none ?? one;
		}

		internal static object Invoke(object target, MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// Calls a parameterless engine message (Awake, Update, ...) if the script declares it.
		internal static void Call(object target, string name)
		{
			foreach (MethodInfo m in Lookup(target.GetType(), name))
			{
				if (m.GetParameters().Length == 0)
				{
					Invoke(target, m, null);
					return;
				}
			}
		}

		// Calls the method on every script of the object; inactive objects get no messages.
		private static bool SendTo(GameObject go, string name, object value, bool hasValue)
		{
			if (go.m_isPrefab || go.m_destroyed || !go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
				{
					continue;
				}
				MethodInfo m = Pick(mb.GetType(), name, value, hasValue);
				if (m != null)
				{
					received = true;
					Invoke(mb, m, value);
				}
			}
			return received;
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = SendTo(go, name, value, hasValue);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		internal static void SendUpwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = go.m_transform; t != null; t = t.m_parent)
			{
				received |= SendTo(t.m_gameObject, name, value, hasValue);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}
	}
}
