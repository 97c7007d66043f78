// Part of the Unity stand-in: Material and Shader, kept as named properties; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader by name; Find hands out one instance per name.</summary>
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}
	}

	/// <summary>A material: a shader and the property values set on it.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material(Shader shader)
		{
			this.shader = shader;
			mainTextureScale = Vector2.one;
		}

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Texture mainTexture
		{
			get { Texture t; return m_Textures.TryGetValue("_MainTex", out t) ? t : null; }
			set { m_Textures["_MainTex"] = value; }
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		/// <summary>The colour last set under the name; white when none was.</summary>
		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
	}
}
