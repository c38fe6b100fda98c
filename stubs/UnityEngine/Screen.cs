// Stand-in for UnityEngine.Screen: a portrait phone screen of 640x1136 pixels.
namespace UnityEngine
{
	public static class Screen
	{
		internal const int DEFAULT_WIDTH = 640;
		internal const int DEFAULT_HEIGHT = 1136;

		private static int f_width = DEFAULT_WIDTH;
		private static int f_height = DEFAULT_HEIGHT;

		public static int width
		{
			get { return f_width; }
		}

		public static int height
		{
			get { return f_height; }
		}

		/// <summary>
		/// Takes effect at once; Unity switches at frame end.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			f_width = width;
			f_height = height;
		}
	}
}
