// Stand-in for UnityEngine.Sprite (Unity's, not Evlelia.Sprite): an image region that a SpriteRenderer shows; a blank placeholder with a name.
namespace UnityEngine
{
	public class Sprite : Object
	{
		/// <summary>
		/// A sprite of a region of the texture (nothing is drawn: it takes the texture's name).
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			// Unlike Unity, rect, pivot and pixelsPerUnit are ignored here.
			Sprite sprite = new Sprite();
			sprite.name = texture.name;
			return sprite;
		}
	}
}
