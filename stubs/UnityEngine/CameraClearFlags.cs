// Stand-in for UnityEngine.CameraClearFlags: what a camera clears before drawing (kept, no effect: nothing is drawn).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}
}
