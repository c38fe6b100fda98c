// Stand-in for UnityEngine.AnimatorCullingMode: whether an Animator animates while unseen (kept, no effect: nothing is drawn).
namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2,
	}
}
