// Stand-in for UnityEngine.Resources: assets shipped with the game.
namespace UnityEngine
{
	public static class Resources
	{
		public static void UnloadUnusedAssets()
		{
		}
	}
}
