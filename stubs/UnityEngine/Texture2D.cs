// Stand-in for UnityEngine.Texture2D: an image asset; a blank placeholder (the game's images are not shipped, Resources answers one for any texture path).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
	}
}
