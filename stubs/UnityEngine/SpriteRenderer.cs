// Stand-in for UnityEngine.SpriteRenderer: draws a Unity Sprite; nothing is drawn, the sprite and colour set are kept.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		private Sprite f_sprite;
		private Color f_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		public Sprite sprite
		{
			get { return f_sprite; }
			set { f_sprite = value; }
		}

		public Color color
		{
			get { return f_color; }
			set { f_color = value; }
		}
	}
}
