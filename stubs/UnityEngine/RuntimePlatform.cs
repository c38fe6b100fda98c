// Stand-in for UnityEngine.RuntimePlatform: the platforms the game tells apart (Unity's values).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}
}
