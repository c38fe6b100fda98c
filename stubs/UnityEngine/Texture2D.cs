// Stand-in for UnityEngine.Texture2D: an image asset; a blank placeholder (the game's images are not shipped, Resources answers one for any texture path).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private static Texture2D s_whiteTexture;

		private int f_width;
		private int f_height;

		/// <summary>
		/// Unity's built-in white texture, 4x4 pixels.
		/// </summary>
		public static Texture2D whiteTexture
		{
			get
			{
				if (s_whiteTexture == null)
				{
					s_whiteTexture = new Texture2D();
					s_whiteTexture.name = "UnityWhite";
					s_whiteTexture.f_width = 4;
					s_whiteTexture.f_height = 4;
				}
				return s_whiteTexture;
			}
		}

		/// <summary>
		/// The size in pixels (0 for a placeholder).
		/// </summary>
		public int width { get { return f_width; } }
		public int height { get { return f_height; } }
	}
}
