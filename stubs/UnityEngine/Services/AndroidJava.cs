// Stand-in for Unity 4's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): calls go by reflection to C# "Java" classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// What Unity raises when the Java side throws or a class, method or field is missing.
	/// </summary>
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message, Exception inner = null)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// A "Java" object: a C# object whose instance (and static) members are reached by name.
	/// </summary>
	public class AndroidJavaObject
	{
		private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private readonly object m_target;
		private readonly Type m_type;

		protected AndroidJavaObject(object target, Type type)
		{
			m_target = target;
			m_type = type;
		}

		/// <summary>
		/// Wraps a stand-in's own object as a Java object (null stays null).
		/// </summary>
		public static AndroidJavaObject Wrap(object target)
		{
			if (target == null)
			{
				return null;
			}
			AndroidJavaObject wrapped = target as AndroidJavaObject;
			return wrapped != null ? wrapped : new AndroidJavaObject(target, target.GetType());
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Convert<T>(Invoke(methodName, args));
		}

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo field;
			PropertyInfo property;
			FindStatic(fieldName, out field, out property);
			return Convert<T>(field != null ? field.GetValue(null) : property.GetValue(null));
		}

		public void SetStatic<T>(string fieldName, T val)
		{
			FieldInfo field;
			PropertyInfo property;
			FindStatic(fieldName, out field, out property);
			object value = Unwrap(val, field != null ? field.FieldType : property.PropertyType);
			if (field != null)
			{
				field.SetValue(null, value);
			}
			else
			{
				property.SetValue(null, value);
			}
		}

		/// <summary>
		/// For a class: static methods; for an object: its methods. Chosen by name and argument count (the first whose
		/// parameters take the arguments).
		/// </summary>
		private object Invoke(string methodName, object[] args)
		{
			BindingFlags flags = MemberFlags | BindingFlags.Static | (m_target != null ? BindingFlags.Instance : 0);
			List<MethodInfo> candidates = Hierarchy().SelectMany(t => t.GetMethods(flags))
				.Where(m => m.Name == methodName && m.GetParameters().Length == args.Length).ToList();
			if (candidates.Count == 0)
			{
				throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " with " + args.Length + " argument(s) in " + m_type.FullName);
			}
			foreach (MethodInfo method in candidates)
			{
				object[] converted;
				if (TryArguments(method.GetParameters(), args, out converted))
				{
					try
					{
						return method.Invoke(method.IsStatic ? null : m_target, converted);
					}
					catch (TargetInvocationException e)
					{
						throw new AndroidJavaException(e.InnerException.GetType().FullName + ": " + e.InnerException.Message, e.InnerException);
					}
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName + " in " + m_type.FullName + " does not take the arguments given");
		}

		private void FindStatic(string name, out FieldInfo field, out PropertyInfo property)
		{
			field = null;
			property = null;
			foreach (Type type in Hierarchy())
			{
				field = type.GetField(name, MemberFlags | BindingFlags.Static);
				property = type.GetProperty(name, MemberFlags | BindingFlags.Static);
				if (field != null || property != null)
				{
					return;
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + name + " in " + m_type.FullName);
		}

		private IEnumerable<Type> Hierarchy()
		{
			for (Type type = m_type; type != null; type = type.BaseType)
			{
				yield return type;
			}
		}

		private static bool TryArguments(ParameterInfo[] parameters, object[] args, out object[] converted)
		{
			converted = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				try
				{
					converted[i] = Unwrap(args[i], parameters[i].ParameterType);
				}
				catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A wrapped object becomes its target; a primitive or string is converted to the parameter's type.
		/// </summary>
		private static object Unwrap(object arg, Type parameterType)
		{
			AndroidJavaObject wrapped = arg as AndroidJavaObject;
			if (wrapped != null)
			{
				arg = wrapped.m_target;
			}
			if (arg == null || parameterType.IsInstanceOfType(arg))
			{
				return arg;
			}
			return System.Convert.ChangeType(arg, parameterType);
		}

		/// <summary>
		/// T = AndroidJavaObject wraps; T = AndroidJavaObject[] wraps each element; primitives and strings convert.
		/// </summary>
		private static T Convert<T>(object result)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)Wrap(result);
			}
			if (typeof(T) == typeof(AndroidJavaObject[]))
			{
				return result == null ? default(T) : (T)(object)((IEnumerable)result).Cast<object>().Select(Wrap).ToArray();
			}
			if (result == null)
			{
				return default(T);
			}
			if (result is T)
			{
				return (T)result;
			}
			return (T)System.Convert.ChangeType(result, typeof(T));
		}
	}

	/// <summary>
	/// A "Java" class: the C# type whose full name is the Java class name, looked up in the loaded assemblies and the
	/// assemblies they reference (loaded on demand, e.g. Plugins).
	/// </summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		private static readonly Dictionary<string, Type> m_classes = new Dictionary<string, Type>();

		public AndroidJavaClass(string className)
			: base(null, FindClass(className))
		{
		}

		private static Type FindClass(string className)
		{
			Type found;
			if (!m_classes.TryGetValue(className, out found))
			{
				found = Search(className);
				if (found == null)
				{
					throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
				}
				m_classes[className] = found;
			}
			return found;
		}

		private static Type Search(string className)
		{
			HashSet<string> seen = new HashSet<string>();
			Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (queue.Count > 0)
			{
				Assembly assembly = queue.Dequeue();
				if (!seen.Add(assembly.FullName))
				{
					continue;
				}
				if (IsFramework(assembly.GetName()))
				{
					continue;
				}
				Type type = assembly.GetType(className);
				if (type != null)
				{
					return type;
				}
				foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
				{
					if (seen.Contains(reference.FullName) || IsFramework(reference))
					{
						continue;
					}
					try
					{
						queue.Enqueue(Assembly.Load(reference));
					}
					catch (Exception e) when (e is System.IO.FileNotFoundException || e is System.IO.FileLoadException || e is BadImageFormatException)
					{
						seen.Add(reference.FullName);
					}
				}
			}
			return null;
		}

		private static bool IsFramework(AssemblyName name)
		{
			return name.Name == "System" || name.Name == "mscorlib" || name.Name == "netstandard"
				|| name.Name.StartsWith("System.") || name.Name.StartsWith("Microsoft.");
		}
	}

	/// <summary>
	/// JNI housekeeping: nothing to do without a Java VM.
	/// </summary>
	public static class AndroidJNI
	{
		public static int AttachCurrentThread()
		{
			return 0;
		}

		public static int PushLocalFrame(int capacity)
		{
			return 0;
		}

		public static IntPtr PopLocalFrame(IntPtr result)
		{
			return IntPtr.Zero;
		}
	}
}
