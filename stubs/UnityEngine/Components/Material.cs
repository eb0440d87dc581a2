// Stand-in for Unity 4's UnityEngine.Material, Shader, Texture and Texture2D: named properties held, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader, made once and cached; Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_shaders[name] = shader;
			}
			return shader;
		}
	}

	public sealed class Material : Object
	{
		readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();
		internal Renderer m_owner;

		public Shader shader;

		// Every material starts with a white _Color and an empty _MainTex.
		public Material(Shader shader)
		{
			this.shader = shader;
			m_properties["_Color"] = Color.white;
			m_properties["_MainTex"] = null;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_properties = new Dictionary<string, object>(source.m_properties);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get
			{
				object value;
				m_properties.TryGetValue("_MainTex", out value);
				return value as Texture;
			}
			set
			{
				m_properties["_MainTex"] = value;
			}
		}

		public bool HasProperty(string propertyName)
		{
			return m_properties.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color)
		{
			m_properties[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			object value;
			return m_properties.TryGetValue(propertyName, out value) && value is Color ? (Color)value : new Color(0f, 0f, 0f, 0f);
		}

		/// <summary>
		/// Any name is stored and then passes HasProperty; in Unity, HasProperty depends on the
		/// shader alone.
		/// </summary>
		public void SetFloat(string propertyName, float value)
		{
			m_properties[propertyName] = value;
		}
	}

	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public int width { get { return m_width; } }
		public int height { get { return m_height; } }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
		}
	}
}
