// Stand-in for UnityEngine.HideFlags: editor and saving flags of an object (nothing reads them here).
namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		DontSave = 52,
	}
}
