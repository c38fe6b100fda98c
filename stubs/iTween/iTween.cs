// Stand-in for iTween (with this game's C# callbacks): MoveTo, MoveAdd, ScaleTo, RotateAdd add an iTween component to the target that moves it frame by frame over "time" seconds (after "delay") with the ease type, then calls "oncomplete" and removes itself; Stop ends them.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// As iTween: the start values are read when the delay is over; each Update shows the value at the eased share of
/// the time run so far, and the Update after the time is over shows the end value and completes. "oncomplete",
/// "onstart", "onupdate" may be a method name (sent with SendMessage to "...target" or the tweened object, with
/// "...params") or, as this game passes them, an Action&lt;object&gt; (called with "...params" if given, else the tweened object).
/// A new tween of the same kind on an object replaces the running one.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		punch,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	public string id;
	public string type;
	public string method;
	public EaseType easeType = EaseType.easeOutExpo;
	public float time = 1.0f;
	public float delay = 0.0f;
	public LoopType loopType = LoopType.none;
	public bool isRunning = false;
	public bool isPaused = false;

	private Hashtable f_args;
	private float f_waited = 0.0f;
	private float f_runningTime = 0.0f;
	private float f_percentage = 0.0f;
	private bool f_isReverse = false;
	private bool f_isLocal = false;
	private bool f_isStopped = false;
	private Vector3 f_from;
	private Vector3 f_to;
	private Vector3[] f_path;

	//----- the calls -----

	/// <summary>
	/// A Hashtable of the arguments, given as name, value, name, value …
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			table.Add(args[i], args[i + 1]);
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	/// <summary>
	/// Moves to "position" (or "x", "y", "z"), or along "path" (Vector3[]; "movetopath" false starts at the path's first point); "islocal" for the local position.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	/// <summary>
	/// Moves by "amount" (or "x", "y", "z") along the object's own axes.
	/// </summary>
	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "add");
	}

	/// <summary>
	/// Scales to "scale" (or "x", "y", "z").
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "to");
	}

	/// <summary>
	/// Turns by "amount" (or "x", "y", "z") degrees.
	/// </summary>
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "add");
	}

	/// <summary>
	/// Stops and removes every iTween of the object whose type and method begin with type ("move", "scale", "moveto" …).
	/// </summary>
	public static void Stop(GameObject target, string type)
	{
		if (target == null)
		{
			return;
		}
		iTween[] tweens = target.GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; i++)
		{
			string kind = tweens[i].type + tweens[i].method;
			if (type == null || (kind.Length >= type.Length && string.Equals(kind.Substring(0, type.Length), type, StringComparison.OrdinalIgnoreCase)))
			{
				tweens[i].Dispose();
			}
		}
	}

	public static void Stop(GameObject target)
	{
		Stop(target, null);
	}

	private static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null || args == null)
		{
			return;
		}
		iTween[] running = target.GetComponents<iTween>();
		for (int i = 0; i < running.Length; i++)
		{
			if (running[i].type == type && running[i].method == method)
			{
				running[i].Dispose();
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Init(args, type, method);
	}

	private void Init(Hashtable args, string type, string method)
	{
		f_args = args;
		this.type = type;
		this.method = method;
		id = Guid.NewGuid().ToString();
		time = GetFloat("time", 1.0f);
		delay = GetFloat("delay", 0.0f);
		f_isLocal = GetBool("islocal", false);
		object ease = GetArg("easetype");
		if (ease is EaseType)
		{
			easeType = (EaseType)ease;
		}
		else if (ease is string)
		{
			easeType = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true);
		}
		object loop = GetArg("looptype");
		if (loop is LoopType)
		{
			loopType = (LoopType)loop;
		}
		else if (loop is string)
		{
			loopType = (LoopType)Enum.Parse(typeof(LoopType), (string)loop, true);
		}
	}

	//----- the arguments -----

	/// <summary>
	/// The argument of that name (names are read without case).
	/// </summary>
	private object GetArg(string name)
	{
		foreach (DictionaryEntry entry in f_args)
		{
			string key = entry.Key as string;
			if (key != null && string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
			{
				return entry.Value;
			}
		}
		return null;
	}

	private float GetFloat(string name, float fallback)
	{
		object value = GetArg(name);
		return (value != null) ? Convert.ToSingle(value) : fallback;
	}

	private bool GetBool(string name, bool fallback)
	{
		object value = GetArg(name);
		return (value != null) ? Convert.ToBoolean(value) : fallback;
	}

	/// <summary>
	/// The vector argument (a Vector3 or a Transform's) with "x", "y", "z" over base.
	/// </summary>
	private Vector3 GetVector(string name, Vector3 baseValue, bool isLocal)
	{
		Vector3 result = baseValue;
		object value = GetArg(name);
		if (value is Vector3)
		{
			result = (Vector3)value;
		}
		else if (value is Vector2)
		{
			result = (Vector2)value;
		}
		else if (value is Transform)
		{
			Transform t = (Transform)value;
			result = (name == "scale") ? t.localScale : (isLocal ? t.localPosition : t.position);
		}
		if (GetArg("x") != null)
		{
			result.x = GetFloat("x", 0.0f);
		}
		if (GetArg("y") != null)
		{
			result.y = GetFloat("y", 0.0f);
		}
		if (GetArg("z") != null)
		{
			result.z = GetFloat("z", 0.0f);
		}
		return result;
	}

	//----- the run -----

	private void Update()
	{
		if (f_isStopped || isPaused || f_args == null)
		{
			return;
		}
		if (!isRunning)
		{
			f_waited += Time.deltaTime;
			if (f_waited < delay)
			{
				return;
			}
			TweenStart();
		}
		bool isInProgress = f_isReverse ? f_percentage > 0.0f : f_percentage < 1.0f;
		if (isInProgress)
		{
			Apply();
			CallBack("onupdate");
			f_runningTime += Time.deltaTime;
			f_percentage = (time > 0.0f) ? f_runningTime / time : 1.0f;
			if (f_isReverse)
			{
				f_percentage = 1.0f - f_percentage;
			}
		}
		else
		{
			TweenComplete();
		}
	}

	private void TweenStart()
	{
		isRunning = true;
		CallBack("onstart");
		Transform t = transform;
		if (type == "move" && method == "to" && GetArg("path") != null)
		{
			f_path = MakePath(GetArg("path"), f_isLocal ? t.localPosition : t.position, GetBool("movetopath", true));
		}
		else if (type == "move" && method == "to")
		{
			f_from = f_isLocal ? t.localPosition : t.position;
			f_to = GetVector("position", f_from, f_isLocal);
		}
		else if (type == "move")
		{
			f_from = t.position;
			f_to = f_from + t.rotation * GetVector("amount", Vector3.zero, false);
		}
		else if (type == "scale")
		{
			f_from = t.localScale;
			f_to = GetVector("scale", f_from, true);
		}
		else
		{
			f_from = t.localEulerAngles;
			f_to = f_from + GetVector("amount", Vector3.zero, true);
		}
	}

	private void TweenComplete()
	{
		isRunning = false;
		f_percentage = f_isReverse ? 0.0f : 1.0f;
		Apply();
		if (loopType == LoopType.none)
		{
			Dispose();
		}
		else
		{
			if (loopType == LoopType.pingPong)
			{
				f_isReverse = !f_isReverse;
			}
			f_runningTime = 0.0f;
			f_percentage = f_isReverse ? 1.0f : 0.0f;
			isRunning = true;
		}
		CallBack("oncomplete");
	}

	/// <summary>
	/// Shows the value at the current share of the run.
	/// </summary>
	private void Apply()
	{
		float eased = Ease(easeType, Mathf.Clamp01(f_percentage));
		Transform t = transform;
		if (f_path != null)
		{
			Vector3 point = Interp(f_path, eased);
			if (f_isLocal)
			{
				t.localPosition = point;
			}
			else
			{
				t.position = point;
			}
			return;
		}
		Vector3 value = f_from + (f_to - f_from) * eased;
		if (type == "move" && method == "to" && f_isLocal)
		{
			t.localPosition = value;
		}
		else if (type == "move")
		{
			t.position = value;
		}
		else if (type == "scale")
		{
			t.localScale = value;
		}
		else
		{
			t.localEulerAngles = value;
		}
	}

	private void CallBack(string name)
	{
		object callback = GetArg(name);
		if (callback == null)
		{
			return;
		}
		object parameter = GetArg(name + "params");
		Action<object> action = callback as Action<object>;
		if (action != null)
		{
			action((parameter != null) ? parameter : gameObject);
			return;
		}
		Action plain = callback as Action;
		if (plain != null)
		{
			plain();
			return;
		}
		string methodName = callback as string;
		if (methodName != null)
		{
			GameObject target = GetArg(name + "target") as GameObject;
			if (target == null)
			{
				target = gameObject;
			}
			target.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Ends the tween and removes the component.
	/// </summary>
	private void Dispose()
	{
		f_isStopped = true;
		isRunning = false;
		Destroy(this);
	}

	//----- paths and easing -----

	/// <summary>
	/// iTween's Catmull-Rom control points through the path (from the current position unless moveToPath is false).
	/// </summary>
	private static Vector3[] MakePath(object pathArg, Vector3 current, bool moveToPath)
	{
		Vector3[] supplied;
		Transform[] transforms = pathArg as Transform[];
		if (transforms != null)
		{
			supplied = new Vector3[transforms.Length];
			for (int i = 0; i < transforms.Length; i++)
			{
				supplied[i] = transforms[i].position;
			}
		}
		else
		{
			supplied = (Vector3[])pathArg;
		}
		bool plotStart = moveToPath && supplied.Length > 0 && supplied[0] != current;
		int offset = plotStart ? 2 : 1;
		Vector3[] points = new Vector3[supplied.Length + offset + 1];
		if (plotStart)
		{
			points[1] = current;
		}
		Array.Copy(supplied, 0, points, offset, supplied.Length);
		if (points.Length < 4)
		{
			points = new Vector3[] { points[1], points[1], points[1], points[1] };
		}
		points[0] = points[1] + (points[1] - points[2]);
		points[points.Length - 1] = points[points.Length - 2] + (points[points.Length - 2] - points[points.Length - 3]);
		return points;
	}

	private static Vector3 Interp(Vector3[] pts, float t)
	{
		int numSections = pts.Length - 3;
		int currPt = Math.Min((int)Math.Floor(t * numSections), numSections - 1);
		float u = t * numSections - currPt;
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		return 0.5f * ((-a + 3.0f * b - 3.0f * c + d) * (u * u * u) + (2.0f * a - 5.0f * b + 4.0f * c - d) * (u * u) + (-a + c) * u + 2.0f * b);
	}

	/// <summary>
	/// iTween's ease curves from 0 to 1 (some overshoot).
	/// </summary>
	private static float Ease(EaseType ease, float v)
	{
		switch (ease)
		{
		case EaseType.easeInQuad:
			return v * v;
		case EaseType.easeOutQuad:
			return -v * (v - 2.0f);
		case EaseType.easeInOutQuad:
			return InOut(v, 2);
		case EaseType.easeInCubic:
			return v * v * v;
		case EaseType.easeOutCubic:
			return 1.0f - Pow(1.0f - v, 3);
		case EaseType.easeInOutCubic:
			return InOut(v, 3);
		case EaseType.easeInQuart:
			return Pow(v, 4);
		case EaseType.easeOutQuart:
			return 1.0f - Pow(1.0f - v, 4);
		case EaseType.easeInOutQuart:
			return InOut(v, 4);
		case EaseType.easeInQuint:
			return Pow(v, 5);
		case EaseType.easeOutQuint:
			return 1.0f - Pow(1.0f - v, 5);
		case EaseType.easeInOutQuint:
			return InOut(v, 5);
		case EaseType.easeInSine:
			return 1.0f - (float)Math.Cos(v * Math.PI / 2.0);
		case EaseType.easeOutSine:
			return (float)Math.Sin(v * Math.PI / 2.0);
		case EaseType.easeInOutSine:
			return -0.5f * ((float)Math.Cos(Math.PI * v) - 1.0f);
		case EaseType.easeInExpo:
			return (float)Math.Pow(2.0, 10.0 * (v - 1.0));
		case EaseType.easeOutExpo:
			return 1.0f - (float)Math.Pow(2.0, -10.0 * v);
		case EaseType.easeInOutExpo:
			return (v < 0.5f) ? 0.5f * (float)Math.Pow(2.0, 10.0 * (v * 2.0 - 1.0)) : 0.5f * (2.0f - (float)Math.Pow(2.0, -10.0 * (v * 2.0 - 1.0)));
		case EaseType.easeInCirc:
			return 1.0f - (float)Math.Sqrt(1.0 - v * v);
		case EaseType.easeOutCirc:
			return (float)Math.Sqrt(1.0 - (v - 1.0) * (v - 1.0));
		case EaseType.easeInOutCirc:
			return (v < 0.5f) ? 0.5f * (1.0f - (float)Math.Sqrt(1.0 - 4.0 * v * v)) : 0.5f * ((float)Math.Sqrt(1.0 - (2.0 * v - 2.0) * (2.0 * v - 2.0)) + 1.0f);
		case EaseType.spring:
			return ((float)Math.Sin(v * Math.PI * (0.2f + 2.5f * v * v * v)) * (float)Math.Pow(1.0f - v, 2.2f) + v) * (1.0f + (1.2f * (1.0f - v)));
		case EaseType.easeInBounce:
			return 1.0f - BounceOut(1.0f - v);
		case EaseType.easeOutBounce:
			return BounceOut(v);
		case EaseType.easeInOutBounce:
			return (v < 0.5f) ? (1.0f - BounceOut(1.0f - v * 2.0f)) * 0.5f : BounceOut(v * 2.0f - 1.0f) * 0.5f + 0.5f;
		case EaseType.easeInBack:
			return v * v * (2.70158f * v - 1.70158f);
		case EaseType.easeOutBack:
			return 1.0f + (v - 1.0f) * (v - 1.0f) * (2.70158f * (v - 1.0f) + 1.70158f);
		case EaseType.easeInOutBack:
			return (v < 0.5f) ? 0.5f * (4.0f * v * v * (3.5949095f * 2.0f * v - 2.5949095f)) : 0.5f * ((2.0f * v - 2.0f) * (2.0f * v - 2.0f) * (3.5949095f * (2.0f * v - 2.0f) + 2.5949095f) + 2.0f);
		case EaseType.easeInElastic:
			return (v <= 0.0f || v >= 1.0f) ? v : -(float)(Math.Pow(2.0, 10.0 * (v - 1.0)) * Math.Sin((v - 1.075) * (2.0 * Math.PI) / 0.3));
		case EaseType.easeOutElastic:
		case EaseType.easeInOutElastic:
			return (v <= 0.0f || v >= 1.0f) ? v : (float)(Math.Pow(2.0, -10.0 * v) * Math.Sin((v - 0.075) * (2.0 * Math.PI) / 0.3) + 1.0);
		default:
			return v;
		}
	}

	private static float Pow(float v, int n)
	{
		return (float)Math.Pow(v, n);
	}

	private static float InOut(float v, int n)
	{
		return (v < 0.5f) ? 0.5f * Pow(v * 2.0f, n) : 1.0f - 0.5f * Pow((1.0f - v) * 2.0f, n);
	}

	private static float BounceOut(float v)
	{
		if (v < 1.0f / 2.75f)
		{
			return 7.5625f * v * v;
		}
		if (v < 2.0f / 2.75f)
		{
			v -= 1.5f / 2.75f;
			return 7.5625f * v * v + 0.75f;
		}
		if (v < 2.5f / 2.75f)
		{
			v -= 2.25f / 2.75f;
			return 7.5625f * v * v + 0.9375f;
		}
		v -= 2.625f / 2.75f;
		return 7.5625f * v * v + 0.984375f;
	}
}
