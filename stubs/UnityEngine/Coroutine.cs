// Stand-in for UnityEngine.Coroutine: a running coroutine (what StartCoroutine returns); EngineLoop steps it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum WaitKind
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			Coroutine,
		}

		internal MonoBehaviour f_owner;
		internal IEnumerator f_routine;
		internal string f_methodName;
		internal bool f_isDone;
		internal WaitKind f_waitKind;
		internal int f_resumeFrame;
		internal double f_resumeTime;
		internal List<Coroutine> f_waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			f_owner = owner;
			f_routine = routine;
			f_methodName = methodName;
		}
	}
}
