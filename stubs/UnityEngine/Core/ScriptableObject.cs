// Stand-in for UnityEngine.ScriptableObject and UnityEngine.TextAsset (data assets).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		// Awake and OnEnable run on creation, as Unity.
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Wake(so);
			return so;
		}

		internal static void Wake(ScriptableObject so)
		{
			ScriptMessages.Call(so, "Awake");
			ScriptMessages.Call(so, "OnEnable");
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	public class TextAsset : Object
	{
		internal string m_text;

		public string text
		{
			get { return m_text; }
		}
	}
}
