// Stand-in for UnityEngine.RuntimeAnimatorController: the state machine an Animator plays; a placeholder with a name (the stand-in Animator plays any state by name).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}
}
