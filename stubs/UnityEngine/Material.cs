// Stand-in for UnityEngine.Material: a shader and its property values; nothing is drawn. A stand-in shader has every property, so HasProperty is true and the values set are kept and read back (unset: 0 or null).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private const string MAIN_TEXTURE = "_MainTex";

		private Shader f_shader;
		private Dictionary<int, float> f_floats = new Dictionary<int, float>();
		private Dictionary<int, Color> f_colors = new Dictionary<int, Color>();
		private Dictionary<int, Texture> f_textures = new Dictionary<int, Texture>();
		private Dictionary<int, Vector2> f_textureOffsets = new Dictionary<int, Vector2>();

		public Material(Shader shader)
		{
			f_shader = shader;
			if (shader != null)
			{
				name = shader.name;
			}
		}

		public Shader shader
		{
			get { return f_shader; }
			set { f_shader = value; }
		}

		public Texture mainTexture
		{
			get { return GetTexture(MAIN_TEXTURE); }
			set { SetTexture(MAIN_TEXTURE, value); }
		}

		public bool HasProperty(string propertyName)
		{
			return propertyName != null;
		}

		public void SetFloat(string propertyName, float value)
		{
			SetFloat(Shader.PropertyToID(propertyName), value);
		}

		public void SetFloat(int nameID, float value)
		{
			f_floats[nameID] = value;
		}

		public float GetFloat(string propertyName)
		{
			return GetFloat(Shader.PropertyToID(propertyName));
		}

		public float GetFloat(int nameID)
		{
			float value;
			return f_floats.TryGetValue(nameID, out value) ? value : 0.0f;
		}

		public void SetColor(int nameID, Color value)
		{
			f_colors[nameID] = value;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			SetTexture(Shader.PropertyToID(propertyName), texture);
		}

		public void SetTexture(int nameID, Texture texture)
		{
			f_textures[nameID] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			return GetTexture(Shader.PropertyToID(propertyName));
		}

		public Texture GetTexture(int nameID)
		{
			Texture value;
			return f_textures.TryGetValue(nameID, out value) ? value : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			f_textureOffsets[Shader.PropertyToID(propertyName)] = offset;
		}

		/// <summary>
		/// Copies every property value of source (the shader stays).
		/// </summary>
		public void CopyPropertiesFromMaterial(Material source)
		{
			if (source == null)
			{
				return;
			}
			f_floats = new Dictionary<int, float>(source.f_floats);
			f_colors = new Dictionary<int, Color>(source.f_colors);
			f_textures = new Dictionary<int, Texture>(source.f_textures);
			f_textureOffsets = new Dictionary<int, Vector2>(source.f_textureOffsets);
		}
	}
}
