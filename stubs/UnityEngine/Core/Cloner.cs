// Stand-in for Unity's Instantiate: copies a GameObject tree and its components field by field.
// Script fields are copied as Unity serializes them (public or [SerializeField], of serializable
// types); engine components (this assembly) have all their fields copied. References to objects
// inside the copied tree point at their copies; arrays, lists and serializable classes are copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Builds the copy in two passes. CloneTree first makes blank objects and components for the
	/// whole tree and records each original-to-copy pair in a reference map. CopyFields then fills
	/// every copied component, swapping references to tree members for their copies. Engine
	/// receives each new component only after all fields are set, so Awake and OnEnable see
	/// finished data. The root copy takes the original's world position, rotation and lossy scale
	/// as its local values.
	/// </summary>
	internal static class Cloner
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxDepth = 10;

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The thing you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component component = original as Component;
			GameObject go = component != null ? component.m_gameObject : original as GameObject;
			if (go == null)
			{
				Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				copy.InitCopy(original.name + "(Clone)");
				map[original] = copy;
				CopyFields(original, copy, map);
				return copy;
			}

			List<Component> sources = new List<Component>();
			GameObject clone = CloneTree(go, null, map, sources);
			clone.name = go.name + "(Clone)";
			clone.m_transform.m_localPosition = go.m_transform.position;
			clone.m_transform.m_localRotation = go.m_transform.rotation;
			clone.m_transform.m_localScale = go.m_transform.lossyScale;
			foreach (Component source in sources)
			{
				CopyFields(source, map[source], map);
			}
			foreach (Component source in sources)
			{
				Engine.OnComponentAdded((Component)map[source]);
			}
			return component != null ? (Object)map[component] : clone;
		}

		// The objects and (blank) components of the tree, with the original's transform values.
		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject clone = new GameObject(source.name);
			clone.m_activeSelf = source.m_activeSelf;
			clone.layer = source.layer;
			clone.tag = source.tag;
			map[source] = clone;
			map[source.m_transform] = clone.m_transform;
			clone.m_transform.m_localPosition = source.m_transform.m_localPosition;
			clone.m_transform.m_localRotation = source.m_transform.m_localRotation;
			clone.m_transform.m_localScale = source.m_transform.m_localScale;
			if (parent != null)
			{
				clone.m_transform.SetParentRaw(parent);
			}
			foreach (Component c in source.m_components)
			{
				if (c is Transform || c.m_destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = clone;
				clone.m_components.Add(copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in source.m_transform.m_children)
			{
				CloneTree(child.m_gameObject, clone.m_transform, map, sources);
			}
			return clone;
		}

		// Copies the fields declared below the core classes (Behaviour's enabled included).
		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(Behaviour))
				{
					((Behaviour)target).m_enabled = ((Behaviour)source).m_enabled;
					continue;
				}
				if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject))
				{
					continue;
				}
				CopyDeclaredFields(t, source, target, map, 0);
			}
		}

		private static void CopyDeclaredFields(Type t, object source, object target, Dictionary<object, object> map, int depth)
		{
			bool engine = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsLiteral || (!engine && !IsSerialized(f)))
				{
					continue;
				}
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
			}
		}

		// Unity's serializer never leaves a script's serialized array or list null: it holds an empty one.
		internal static void FillSerialized(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!f.IsLiteral && f.GetValue(c) == null && IsSerialized(f) && (f.FieldType.IsArray || f.FieldType.IsGenericType))
					{
						f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
					}
				}
			}
		}

		private static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return IsSerializableType(f.FieldType);
		}

		private static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly)
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType)
			{
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
			{
				return false;
			}
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Type t = value.GetType();
			Object asset = value as Object;
			if (asset != null)
			{
				object mapped;
				return map.TryGetValue(asset, out mapped) ? mapped : asset;
			}
			if (t.IsPrimitive || t.IsEnum || value is string)
			{
				return value;
			}
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					array.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
				}
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, depth + 1));
				}
				return list;
			}
			bool engine = t.Assembly == typeof(Object).Assembly;
			if (t.IsValueType && engine)
			{
				return value;
			}
			if (!engine && !IsSerializableType(t))
			{
				return value;
			}
			if (depth >= MaxDepth)
			{
				return null;
			}
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
			{
				CopyDeclaredFields(bt, value, copy, map, depth + 1);
			}
			return copy;
		}
	}
}
