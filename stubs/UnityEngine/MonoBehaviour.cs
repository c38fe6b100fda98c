// Stand-in for UnityEngine.MonoBehaviour.
namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
	}
}
