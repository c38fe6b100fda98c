// Stand-in for UnityEngine.RenderTexture: a texture a camera draws into; nothing is drawn, the size and format are kept.
namespace UnityEngine
{
	/// <summary>
	/// Keeps only size, depth and format; GetTemporary always builds a new texture and
	/// ReleaseTemporary does nothing, unlike Unity, which pools and reuses temporary textures.
	/// </summary>
	public class RenderTexture : Texture
	{
		private int f_width;
		private int f_height;
		private int f_depth;
		private RenderTextureFormat f_format;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			f_width = width;
			f_height = height;
			f_depth = depth;
			f_format = format;
		}

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public int width
		{
			get { return f_width; }
			set { f_width = value; }
		}

		public int height
		{
			get { return f_height; }
			set { f_height = value; }
		}

		public int depth
		{
			get { return f_depth; }
			set { f_depth = value; }
		}

		public RenderTextureFormat format
		{
			get { return f_format; }
			set { f_format = value; }
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return new RenderTexture(width, height, depthBuffer, RenderTextureFormat.Default);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}
}
