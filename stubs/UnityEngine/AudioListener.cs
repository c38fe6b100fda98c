// Stand-in for UnityEngine.AudioListener: the component that hears the scene's sounds; there is no output, so it holds nothing.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
	}
}
