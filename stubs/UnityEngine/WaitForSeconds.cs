// Stand-in for UnityEngine.WaitForSeconds: a coroutine waits this many seconds of (scaled) stand-in time.
namespace UnityEngine
{
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float f_seconds;

		public WaitForSeconds(float seconds)
		{
			f_seconds = seconds;
		}
	}
}
