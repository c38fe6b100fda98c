// Stand-in for UnityEngine.Caching: there is no asset-bundle cache; it is enabled and cleaning it does nothing.
namespace UnityEngine
{
	public static class Caching
	{
		public static bool enabled { get { return true; } }

		/// <summary>
		/// Always true here; Unity returns false when cached content is still in use.
		/// </summary>
		public static bool CleanCache()
		{
			return true;
		}
	}
}
