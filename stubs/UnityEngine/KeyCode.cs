// Stand-in for UnityEngine.KeyCode: the keys the game reads (Unity's values); Escape is Android's back key.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}
}
