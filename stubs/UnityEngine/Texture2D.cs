// Stand-in for UnityEngine.Texture2D: an image asset; a blank placeholder (the game's images are not shipped, Resources answers one for any texture path).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private static Texture2D f_whiteTexture;

		private int f_width;
		private int f_height;

		/// <summary>
		/// Unity's built-in white texture, 4x4 pixels.
		/// </summary>
		public static Texture2D whiteTexture
		{
			get
			{
				if (f_whiteTexture == null)
				{
					f_whiteTexture = new Texture2D();
					f_whiteTexture.name = "UnityWhite";
					f_whiteTexture.f_width = 4;
					f_whiteTexture.f_height = 4;
				}
				return f_whiteTexture;
			}
		}

		/// <summary>
		/// The size in pixels (0 for a placeholder).
		/// </summary>
		public int width { get { return f_width; } }
		public int height { get { return f_height; } }
	}
}
