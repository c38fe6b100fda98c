// Stand-in for UnityEngine.Sprite (Unity's, not Evlelia.Sprite): an image region that a SpriteRenderer shows; a blank placeholder with a name.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
