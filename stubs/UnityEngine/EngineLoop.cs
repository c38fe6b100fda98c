// Stand-in for Unity's player loop: UnityEngine.EngineLoop is the stand-in's own class (not a Unity type): the scene's objects, the lifecycle calls (Awake … OnDestroy), coroutines and the end-of-frame Destroy; the Player and the tests run frames with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// One frame (RunFrame): Start (of behaviours that have not started yet), FixedUpdate, physicsStep,
	/// Update, the coroutines' steps, LateUpdate, the WaitForEndOfFrame steps, the Destroy calls of the frame;
	/// then Time advances by one step (1/Application.targetFrameRate). Only active and enabled behaviours
	/// are called; a component added during a frame gets its Start and Update from the next frame.
	/// </summary>
	public static class EngineLoop
	{
		private const double TIME_EPSILON = 1e-9;
		private const BindingFlags METHOD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static List<Transform> f_roots = new List<Transform>();
		private static List<MonoBehaviour> f_behaviours = new List<MonoBehaviour>();
		private static List<Coroutine> f_coroutines = new List<Coroutine>();
		private static List<Object> f_destroyQueue = new List<Object>();
		private static List<Object> f_timedDestroyObjects = new List<Object>();
		private static List<double> f_timedDestroyTimes = new List<double>();
		private static bool f_isInFrame = false;
		private static bool f_isInEndOfFrame = false;
		private static bool f_isQuitRequested = false;
		private static Dictionary<Type, Dictionary<string, MethodInfo>> f_magicMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static Dictionary<Type, Dictionary<string, MethodInfo[]>> f_messageMethods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		private static Dictionary<Type, Dictionary<string, MethodInfo>> f_coroutineMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>
		/// An exception thrown by a game callback is logged and the frame goes on, as in Unity; true: it is thrown on to the caller of RunFrame.
		/// </summary>
		public static bool rethrowExceptions = false;

		/// <summary>
		/// Called once a frame right after the FixedUpdate calls (the physics stand-in steps its bodies here). Reset keeps it.
		/// </summary>
		public static event Action physicsStep;

		/// <summary>
		/// How many exceptions the game's callbacks have thrown (and the stand-in logged) since the last Reset.
		/// </summary>
		public static int exceptionCount { get; private set; }

		/// <summary>
		/// Application.Quit was called.
		/// </summary>
		public static bool isQuitRequested
		{
			get { return f_isQuitRequested; }
		}

		//----- the frame -----

		public static void RunFrame()
		{
			RemoveDestroyedBehaviours();
			MonoBehaviour[] behaviours = f_behaviours.ToArray();
			f_isInFrame = true;
			try
			{
				for (int i = 0; i < behaviours.Length; i++)
				{
					MonoBehaviour behaviour = behaviours[i];
					if (!behaviour.f_isStarted && IsRunning(behaviour))
					{
						behaviour.f_isStarted = true;
						CallMagic(behaviour, "Start");
					}
				}
				if (Time.timeScale > 0.0f)
				{
					CallAll(behaviours, "FixedUpdate");
					if (physicsStep != null)
					{
						physicsStep();
					}
				}
				CallAll(behaviours, "Update");
				StepCoroutines(false);
				CallAll(behaviours, "LateUpdate");
				f_isInEndOfFrame = true;
				StepCoroutines(true);
				f_isInEndOfFrame = false;
				ProcessDestroys();
			}
			finally
			{
				f_isInFrame = false;
				f_isInEndOfFrame = false;
			}
			Time.Advance();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				RunFrame();
			}
		}

		/// <summary>
		/// Destroys every object at once (OnDisable and OnDestroy run), empties the scene, stops every
		/// coroutine and resets Time, Application.targetFrameRate, the quit flag, Random's seed, Screen, Input's keys and fingers and exceptionCount.
		/// The persistent data path and PlayerPrefs stay.
		/// </summary>
		public static void Reset()
		{
			f_isInFrame = false;
			f_isInEndOfFrame = false;
			Transform[] roots = f_roots.ToArray();
			for (int i = 0; i < roots.Length; i++)
			{
				DestroyNow(roots[i].gameObject);
			}
			for (int i = 0; i < f_coroutines.Count; i++)
			{
				f_coroutines[i].f_isDone = true;
			}
			f_coroutines.Clear();
			f_roots.Clear();
			f_behaviours.Clear();
			f_destroyQueue.Clear();
			f_timedDestroyObjects.Clear();
			f_timedDestroyTimes.Clear();
			f_isQuitRequested = false;
			exceptionCount = 0;
			Time.ResetTime();
			Application.targetFrameRate = 60;
			Random.InitState(Random.DEFAULT_SEED);
			Screen.SetResolution(Screen.DEFAULT_WIDTH, Screen.DEFAULT_HEIGHT, true);
			Input.ResetInput();
		}

		/// <summary>
		/// Sends OnApplicationPause(pause) to every behaviour of an active object.
		/// </summary>
		public static void SendApplicationPause(bool pause)
		{
			MonoBehaviour[] behaviours = f_behaviours.ToArray();
			object[] arguments = { pause };
			for (int i = 0; i < behaviours.Length; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (!behaviour.f_isDestroyed && behaviour.f_isAwake && behaviour.gameObject.activeInHierarchy)
				{
					CallMagic(behaviour, "OnApplicationPause", arguments);
				}
			}
		}

		/// <summary>
		/// Sends OnApplicationQuit to every behaviour of an active object.
		/// </summary>
		public static void SendApplicationQuit()
		{
			MonoBehaviour[] behaviours = f_behaviours.ToArray();
			for (int i = 0; i < behaviours.Length; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (!behaviour.f_isDestroyed && behaviour.f_isAwake && behaviour.gameObject.activeInHierarchy)
				{
					CallMagic(behaviour, "OnApplicationQuit");
				}
			}
		}

		/// <summary>
		/// Sets the folder of Application.persistentDataPath (created if missing); PlayerPrefs are kept in it.
		/// Application.temporaryCachePath becomes its subfolder "cache".
		/// </summary>
		public static void SetPersistentDataPath(string path)
		{
			Application.SetPersistentDataPath(path);
		}

		/// <summary>
		/// The scene's root objects (the stand-in's own, for the Player's script).
		/// </summary>
		public static GameObject[] GetRootObjects()
		{
			GameObject[] roots = new GameObject[f_roots.Count];
			for (int i = 0; i < roots.Length; i++)
			{
				roots[i] = f_roots[i].gameObject;
			}
			return roots;
		}

		/// <summary>
		/// A GameObject outside the scene, as a prefab asset is (for the Resources stand-in): it and what is put
		/// under it are never active in the hierarchy (no Awake, Update …; Find does not see them; Reset keeps them).
		/// Instantiate of it gives a live copy in the scene. Parent the children before adding their components.
		/// </summary>
		public static GameObject CreateAsset(string name)
		{
			GameObject asset = new GameObject(name, true);
			asset.f_isAsset = true;
			UnregisterRoot(asset.transform);
			return asset;
		}

		internal static void RequestQuit()
		{
			f_isQuitRequested = true;
		}

		private static bool IsRunning(MonoBehaviour behaviour)
		{
			return !behaviour.f_isDestroyed && behaviour.f_isEnableSent && behaviour.isActiveAndEnabled;
		}

		private static void CallAll(MonoBehaviour[] behaviours, string methodName)
		{
			for (int i = 0; i < behaviours.Length; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (behaviour.f_isStarted && IsRunning(behaviour))
				{
					CallMagic(behaviour, methodName);
				}
			}
		}

		private static void RemoveDestroyedBehaviours()
		{
			int count = 0;
			for (int i = 0; i < f_behaviours.Count; i++)
			{
				if (!f_behaviours[i].f_isDestroyed)
				{
					f_behaviours[count] = f_behaviours[i];
					count++;
				}
			}
			f_behaviours.RemoveRange(count, f_behaviours.Count - count);
		}

		//----- the scene -----

		internal static void RegisterRoot(Transform transform)
		{
			f_roots.Add(transform);
		}

		internal static void UnregisterRoot(Transform transform)
		{
			f_roots.Remove(transform);
		}

		internal static List<Transform> GetRoots()
		{
			return f_roots;
		}

		internal static void RegisterComponent(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				f_behaviours.Add(behaviour);
			}
		}

		//----- lifecycle -----

		/// <summary>
		/// Awake (once) and OnEnable of a component just added to an active object.
		/// </summary>
		internal static void AwakeAndEnable(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null)
			{
				return;
			}
			if (!behaviour.f_isAwake)
			{
				behaviour.f_isAwake = true;
				CallMagic(behaviour, "Awake");
			}
			RefreshEnabledState(behaviour);
		}

		/// <summary>
		/// After gameObject (and so its children) may have become active or inactive: Awake for the
		/// behaviours that become active the first time, OnEnable/OnDisable, and the coroutines of inactive ones stop.
		/// </summary>
		internal static void RefreshActiveState(GameObject gameObject)
		{
			if (gameObject.f_isDestroyed)
			{
				return;
			}
			bool active = gameObject.activeInHierarchy;
			Component[] components = gameObject.GetComponentList().ToArray();
			for (int i = 0; i < components.Length; i++)
			{
				MonoBehaviour behaviour = components[i] as MonoBehaviour;
				if (behaviour == null || behaviour.f_isDestroyed)
				{
					continue;
				}
				if (active && gameObject.activeInHierarchy && !behaviour.f_isAwake)
				{
					behaviour.f_isAwake = true;
					CallMagic(behaviour, "Awake");
				}
				RefreshEnabledState(behaviour);
				if (!gameObject.activeInHierarchy)
				{
					StopAllCoroutines(behaviour);
				}
			}
			Transform transform = gameObject.transform;
			Transform[] children = new Transform[transform.childCount];
			for (int i = 0; i < children.Length; i++)
			{
				children[i] = transform.GetChild(i);
			}
			for (int i = 0; i < children.Length; i++)
			{
				RefreshActiveState(children[i].gameObject);
			}
		}

		/// <summary>
		/// OnEnable or OnDisable when the behaviour's enabled-and-active state has changed.
		/// </summary>
		internal static void RefreshEnabledState(Behaviour target)
		{
			MonoBehaviour behaviour = target as MonoBehaviour;
			if (behaviour == null)
			{
				return;
			}
			bool shouldBeEnabled = behaviour.f_isAwake && behaviour.isActiveAndEnabled;
			if (shouldBeEnabled && !behaviour.f_isEnableSent)
			{
				behaviour.f_isEnableSent = true;
				CallMagic(behaviour, "OnEnable");
			}
			else if (!shouldBeEnabled && behaviour.f_isEnableSent)
			{
				behaviour.f_isEnableSent = false;
				CallMagic(behaviour, "OnDisable");
			}
		}

		//----- destroy -----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay > 0.0f)
			{
				f_timedDestroyObjects.Add(obj);
				f_timedDestroyTimes.Add(Time.f_time + delay);
				return;
			}
			if (!obj.f_isDestroyPending)
			{
				obj.f_isDestroyPending = true;
				f_destroyQueue.Add(obj);
			}
		}

		private static void ProcessDestroys()
		{
			for (int i = 0; i < f_timedDestroyObjects.Count; i++)
			{
				if (Time.f_time + TIME_EPSILON >= f_timedDestroyTimes[i])
				{
					ScheduleDestroy(f_timedDestroyObjects[i], 0.0f);
					f_timedDestroyObjects.RemoveAt(i);
					f_timedDestroyTimes.RemoveAt(i);
					i--;
				}
			}
			while (f_destroyQueue.Count > 0)
			{
				Object[] batch = f_destroyQueue.ToArray();
				f_destroyQueue.Clear();
				for (int i = 0; i < batch.Length; i++)
				{
					DestroyNow(batch[i]);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.f_isDestroyed)
			{
				return;
			}
			GameObject gameObject = obj as GameObject;
			Component component = obj as Component;
			if (gameObject != null)
			{
				DestroyGameObject(gameObject);
			}
			else if (component != null && !ReferenceEquals(component.gameObject, null))
			{
				DestroyComponent(component);
			}
			else
			{
				obj.f_isDestroyed = true;
			}
		}

		// (ja) 子も一緒に：まず全部の OnDisable、次に OnDestroy、最後に階層から外して破棄済みにする
		private static void DestroyGameObject(GameObject gameObject)
		{
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(gameObject, all);
			for (int i = 0; i < all.Count; i++)
			{
				Component[] components = all[i].GetComponentList().ToArray();
				for (int j = 0; j < components.Length; j++)
				{
					MonoBehaviour behaviour = components[j] as MonoBehaviour;
					if (behaviour != null && !behaviour.f_isDestroyed)
					{
						StopAllCoroutines(behaviour);
						if (behaviour.f_isEnableSent)
						{
							behaviour.f_isEnableSent = false;
							CallMagic(behaviour, "OnDisable");
						}
					}
				}
			}
			for (int i = 0; i < all.Count; i++)
			{
				Component[] components = all[i].GetComponentList().ToArray();
				for (int j = 0; j < components.Length; j++)
				{
					MonoBehaviour behaviour = components[j] as MonoBehaviour;
					if (behaviour != null && !behaviour.f_isDestroyed && behaviour.f_isAwake)
					{
						CallMagic(behaviour, "OnDestroy");
						StopAllCoroutines(behaviour);
					}
				}
			}
			if (!gameObject.f_isDestroyed)
			{
				gameObject.transform.Detach();
			}
			for (int i = 0; i < all.Count; i++)
			{
				List<Component> components = all[i].GetComponentList();
				for (int j = 0; j < components.Count; j++)
				{
					components[j].f_isDestroyed = true;
				}
				all[i].f_isDestroyed = true;
			}
		}

		private static void CollectHierarchy(GameObject gameObject, List<GameObject> all)
		{
			if (gameObject.f_isDestroyed)
			{
				return;
			}
			all.Add(gameObject);
			Transform transform = gameObject.transform;
			for (int i = 0; i < transform.childCount; i++)
			{
				CollectHierarchy(transform.GetChild(i).gameObject, all);
			}
		}

		private static void DestroyComponent(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				StopAllCoroutines(behaviour);
				if (behaviour.f_isEnableSent)
				{
					behaviour.f_isEnableSent = false;
					CallMagic(behaviour, "OnDisable");
				}
				if (behaviour.f_isAwake)
				{
					CallMagic(behaviour, "OnDestroy");
				}
				StopAllCoroutines(behaviour);
			}
			component.gameObject.RemoveComponent(component);
			component.f_isDestroyed = true;
		}

		//----- calling the game's methods -----

		private static void CallMagic(MonoBehaviour behaviour, string methodName)
		{
			CallMagic(behaviour, methodName, null);
		}

		// (ja) Unity と同じく、アクセス修飾子を問わず実行時の型とその基底から探す（型ごとにキャッシュ）
		private static void CallMagic(MonoBehaviour behaviour, string methodName, object[] arguments)
		{
			MethodInfo method = FindMagicMethod(behaviour.GetType(), methodName, arguments == null ? 0 : arguments.Length);
			if (method == null)
			{
				return;
			}
			object result = Invoke(method, behaviour, arguments);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !behaviour.f_isDestroyed && behaviour.gameObject.activeInHierarchy)
			{
				StartCoroutine(behaviour, routine, null);
			}
		}

		private static MethodInfo FindMagicMethod(Type type, string methodName, int parameterCount)
		{
			Dictionary<string, MethodInfo> methods;
			if (!f_magicMethods.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				f_magicMethods[type] = methods;
			}
			MethodInfo method;
			if (methods.TryGetValue(methodName, out method))
			{
				return method;
			}
			method = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(METHOD_FLAGS);
				for (int i = 0; i < candidates.Length; i++)
				{
					if (candidates[i].Name == methodName && candidates[i].GetParameters().Length == parameterCount && !candidates[i].IsGenericMethodDefinition)
					{
						method = candidates[i];
						break;
					}
				}
			}
			methods[methodName] = method;
			return method;
		}

		private static object Invoke(MethodInfo method, object target, object[] arguments)
		{
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException e)
			{
				HandleException(e.InnerException != null ? e.InnerException : e);
			}
			return null;
		}

		private static void HandleException(Exception e)
		{
			exceptionCount++;
			Debug.LogException(e);
			if (rethrowExceptions)
			{
				ExceptionDispatchInfo.Capture(e).Throw();
			}
		}

		/// <summary>
		/// SendMessage to one behaviour: calls its method methodName (any access; with value if it takes one). False: it has none.
		/// </summary>
		internal static bool InvokeMessage(MonoBehaviour behaviour, string methodName, object value)
		{
			MethodInfo[] methods = FindMessageMethods(behaviour.GetType(), methodName);
			MethodInfo withoutValue = null;
			MethodInfo withValue = null;
			for (int i = 0; i < methods.Length; i++)
			{
				ParameterInfo[] parameters = methods[i].GetParameters();
				if (parameters.Length == 0)
				{
					if (withoutValue == null)
					{
						withoutValue = methods[i];
					}
				}
				else if (withValue == null)
				{
					Type parameterType = parameters[0].ParameterType;
					if (value != null ? parameterType.IsInstanceOfType(value) : !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null)
					{
						withValue = methods[i];
					}
				}
			}
			object result;
			if (withValue != null && (value != null || withoutValue == null))
			{
				result = Invoke(withValue, behaviour, new object[] { value });
			}
			else if (withoutValue != null)
			{
				result = Invoke(withoutValue, behaviour, null);
			}
			else
			{
				return false;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !behaviour.f_isDestroyed && behaviour.gameObject.activeInHierarchy)
			{
				StartCoroutine(behaviour, routine, null);
			}
			return true;
		}

		private static MethodInfo[] FindMessageMethods(Type type, string methodName)
		{
			Dictionary<string, MethodInfo[]> methods;
			if (!f_messageMethods.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo[]>();
				f_messageMethods[type] = methods;
			}
			MethodInfo[] found;
			if (methods.TryGetValue(methodName, out found))
			{
				return found;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(METHOD_FLAGS);
				for (int i = 0; i < candidates.Length; i++)
				{
					MethodInfo candidate = candidates[i];
					if (candidate.Name == methodName && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethodDefinition && !IsOverridden(candidate, list))
					{
						list.Add(candidate);
					}
				}
			}
			found = list.ToArray();
			methods[methodName] = found;
			return found;
		}

		// (ja) 派生クラスで override 済みの基底の宣言は二重に数えない
		private static bool IsOverridden(MethodInfo method, List<MethodInfo> found)
		{
			MethodInfo baseDefinition = method.GetBaseDefinition();
			for (int i = 0; i < found.Count; i++)
			{
				if (found[i].GetBaseDefinition() == baseDefinition && found[i].GetParameters().Length == method.GetParameters().Length)
				{
					return true;
				}
			}
			return false;
		}

		//----- coroutines -----

		/// <summary>
		/// The coroutine method methodName of a type (any access, returns IEnumerator, at most one parameter).
		/// </summary>
		internal static MethodInfo FindCoroutineMethod(Type type, string methodName)
		{
			Dictionary<string, MethodInfo> methods;
			if (!f_coroutineMethods.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				f_coroutineMethods[type] = methods;
			}
			MethodInfo method;
			if (methods.TryGetValue(methodName, out method))
			{
				return method;
			}
			method = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(METHOD_FLAGS);
				for (int i = 0; i < candidates.Length; i++)
				{
					MethodInfo candidate = candidates[i];
					if (candidate.Name == methodName && candidate.GetParameters().Length <= 1 && typeof(IEnumerator).IsAssignableFrom(candidate.ReturnType))
					{
						method = candidate;
						break;
					}
				}
			}
			methods[methodName] = method;
			return method;
		}

		/// <summary>
		/// Starts a coroutine: its first step runs at once.
		/// </summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine coroutine = new Coroutine(owner, routine, methodName);
			f_coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		private static int GetNextFrame()
		{
			return f_isInFrame ? Time.frameCount + 1 : Time.frameCount;
		}

		private static void Step(Coroutine coroutine)
		{
			if (coroutine.f_isDone)
			{
				return;
			}
			bool moved = false;
			try
			{
				moved = coroutine.f_routine.MoveNext();
			}
			catch (Exception e)
			{
				Finish(coroutine);
				HandleException(e);
				return;
			}
			if (coroutine.f_isDone)
			{
				return;
			}
			if (!moved)
			{
				Finish(coroutine);
				return;
			}
			object current = coroutine.f_routine.Current;
			coroutine.f_waitKind = Coroutine.WaitKind.NextFrame;
			coroutine.f_resumeFrame = GetNextFrame();
			if (current == null)
			{
				return;
			}
			WaitForSeconds waitForSeconds = current as WaitForSeconds;
			if (waitForSeconds != null)
			{
				coroutine.f_waitKind = Coroutine.WaitKind.Seconds;
				coroutine.f_resumeTime = Time.f_time + waitForSeconds.f_seconds;
				return;
			}
			if (current is WaitForEndOfFrame)
			{
				coroutine.f_waitKind = Coroutine.WaitKind.EndOfFrame;
				coroutine.f_resumeFrame = f_isInEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				return;
			}
			Coroutine inner = current as Coroutine;
			IEnumerator nested = current as IEnumerator;
			if (inner == null && nested != null)
			{
				inner = StartCoroutine(coroutine.f_owner, nested, null);
				if (coroutine.f_isDone)
				{
					return;
				}
			}
			if (inner != null && !inner.f_isDone)
			{
				coroutine.f_waitKind = Coroutine.WaitKind.Coroutine;
				if (inner.f_waiters == null)
				{
					inner.f_waiters = new List<Coroutine>();
				}
				inner.f_waiters.Add(coroutine);
			}
		}

		// (ja) 終わったコルーチンを待っていたものは、同じフレームのうちに続きを実行する
		private static void Finish(Coroutine coroutine)
		{
			coroutine.f_isDone = true;
			f_coroutines.Remove(coroutine);
			if (coroutine.f_waiters == null)
			{
				return;
			}
			Coroutine[] waiters = coroutine.f_waiters.ToArray();
			coroutine.f_waiters = null;
			for (int i = 0; i < waiters.Length; i++)
			{
				Coroutine waiter = waiters[i];
				if (!waiter.f_isDone && waiter.f_waitKind == Coroutine.WaitKind.Coroutine)
				{
					if (IsOwnerRunning(waiter))
					{
						Step(waiter);
					}
					else
					{
						Stop(waiter);
					}
				}
			}
		}

		// (ja) 止めたコルーチンを待っていたものは次のフレームに続ける
		private static void Stop(Coroutine coroutine)
		{
			if (coroutine.f_isDone)
			{
				return;
			}
			coroutine.f_isDone = true;
			f_coroutines.Remove(coroutine);
			if (coroutine.f_waiters == null)
			{
				return;
			}
			for (int i = 0; i < coroutine.f_waiters.Count; i++)
			{
				Coroutine waiter = coroutine.f_waiters[i];
				if (waiter.f_waitKind == Coroutine.WaitKind.Coroutine)
				{
					waiter.f_waitKind = Coroutine.WaitKind.NextFrame;
					waiter.f_resumeFrame = GetNextFrame();
				}
			}
			coroutine.f_waiters = null;
		}

		private static bool IsOwnerRunning(Coroutine coroutine)
		{
			MonoBehaviour owner = coroutine.f_owner;
			return !owner.f_isDestroyed && owner.gameObject.activeInHierarchy;
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			Coroutine[] coroutines = f_coroutines.ToArray();
			int frame = Time.frameCount;
			for (int i = 0; i < coroutines.Length; i++)
			{
				Coroutine coroutine = coroutines[i];
				if (coroutine.f_isDone)
				{
					continue;
				}
				if (!IsOwnerRunning(coroutine))
				{
					Stop(coroutine);
					continue;
				}
				if (coroutine.f_resumeFrame > frame)
				{
					continue;
				}
				switch (coroutine.f_waitKind)
				{
					case Coroutine.WaitKind.NextFrame:
						if (!endOfFrame)
						{
							Step(coroutine);
						}
						break;
					case Coroutine.WaitKind.Seconds:
						if (!endOfFrame && Time.f_time + TIME_EPSILON >= coroutine.f_resumeTime)
						{
							Step(coroutine);
						}
						break;
					case Coroutine.WaitKind.EndOfFrame:
						if (endOfFrame)
						{
							Step(coroutine);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Stops owner's coroutines that match routine, coroutine or methodName (the one given).
		/// </summary>
		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
		{
			Coroutine[] coroutines = f_coroutines.ToArray();
			for (int i = 0; i < coroutines.Length; i++)
			{
				Coroutine target = coroutines[i];
				if (!ReferenceEquals(target.f_owner, owner))
				{
					continue;
				}
				if ((routine != null && ReferenceEquals(target.f_routine, routine))
					|| (coroutine != null && ReferenceEquals(target, coroutine))
					|| (methodName != null && target.f_methodName == methodName))
				{
					Stop(target);
				}
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			if (f_coroutines.Count == 0)
			{
				return;
			}
			Coroutine[] coroutines = f_coroutines.ToArray();
			for (int i = 0; i < coroutines.Length; i++)
			{
				if (ReferenceEquals(coroutines[i].f_owner, owner))
				{
					Stop(coroutines[i]);
				}
			}
		}
	}
}
