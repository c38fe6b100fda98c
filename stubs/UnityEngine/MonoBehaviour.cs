// Stand-in for UnityEngine.MonoBehaviour: a script component; the engine calls its Awake/OnEnable/Start/Update/LateUpdate/FixedUpdate/OnDisable/OnDestroy (see EngineLoop) and runs its coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool f_isAwake;
		internal bool f_isStarted;
		internal bool f_isEnableSent;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (!CanStartCoroutine())
			{
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (!CanStartCoroutine())
			{
				return null;
			}
			MethodInfo method = EngineLoop.FindCoroutineMethod(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] arguments = null;
			if (method.GetParameters().Length == 1)
			{
				arguments = new object[] { value };
			}
			IEnumerator routine = (IEnumerator)method.Invoke(this, arguments);
			if (routine == null)
			{
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}

		private bool CanStartCoroutine()
		{
			if (f_isDestroyed || ReferenceEquals(gameObject, null) || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return false;
			}
			return true;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineLoop.StopCoroutines(this, routine, null, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null)
			{
				return;
			}
			EngineLoop.StopCoroutines(this, null, routine, null);
		}

		public void StopCoroutine(string methodName)
		{
			if (methodName == null)
			{
				return;
			}
			EngineLoop.StopCoroutines(this, null, null, methodName);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopAllCoroutines(this);
		}
	}
}
