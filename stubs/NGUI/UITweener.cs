// Stand-in for NGUI's UITweener: the base of the Tween* components: runs from 0 to 1 over duration seconds of Time (after delay), once, looping or ping-pong, with NGUI's method curves; at the end of a run once it disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// As NGUI: enabled tweens advance in Update (and once in Start and in Play); ResetToBeginning puts the factor
/// back to the start of the current direction; the value shown is Sample(factor) through the method and animationCurve.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>
	/// The tween whose onFinished delegates are running.
	/// </summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));
	public bool ignoreTimeScale = true;
	public float delay = 0.0f;
	public float duration = 1.0f;
	public bool steeperCurves = false;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	private bool f_started = false;
	private float f_startTime = 0.0f;
	private float f_duration = 0.0f;
	private float f_amountPerDelta = 1000.0f;
	private float f_factor = 0.0f;

	/// <summary>
	/// How much of the run one second is (negative when playing in reverse).
	/// </summary>
	public float amountPerDelta
	{
		get
		{
			if (f_duration != duration)
			{
				f_duration = duration;
				f_amountPerDelta = Mathf.Abs((duration > 0.0f) ? 1.0f / duration : 1000.0f) * Sign(f_amountPerDelta);
			}
			return f_amountPerDelta;
		}
	}

	public float tweenFactor
	{
		get { return f_factor; }
		set { f_factor = Mathf.Clamp01(value); }
	}

	protected virtual void Start()
	{
		Update();
	}

	private void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!f_started)
		{
			f_started = true;
			f_startTime = time + delay;
		}
		if (time < f_startTime)
		{
			return;
		}
		f_factor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (f_factor > 1.0f)
			{
				f_factor -= Mathf.Floor(f_factor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (f_factor > 1.0f)
			{
				f_factor = 1.0f - (f_factor - Mathf.Floor(f_factor));
				f_amountPerDelta = -f_amountPerDelta;
			}
			else if (f_factor < 0.0f)
			{
				f_factor = -f_factor;
				f_factor -= Mathf.Floor(f_factor);
				f_amountPerDelta = -f_amountPerDelta;
			}
		}
		if (style == Style.Once && (duration == 0.0f || f_factor > 1.0f || f_factor < 0.0f))
		{
			f_factor = Mathf.Clamp01(f_factor);
			Sample(f_factor, true);
			if (duration == 0.0f || (f_factor == 1.0f && f_amountPerDelta > 0.0f) || (f_factor == 0.0f && f_amountPerDelta < 0.0f))
			{
				enabled = false;
			}
			if (current == null)
			{
				UITweener before = current;
				current = this;
				try
				{
					EventDelegate.Execute(onFinished);
					if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
					{
						eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
					}
				}
				finally
				{
					current = before;
				}
			}
		}
		else
		{
			Sample(f_factor, false);
		}
	}

	/// <summary>
	/// Shows the value at factor (0..1) through the method and the curve.
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn)
		{
			val = 1.0f - Mathf.Sin(0.5f * Mathf.PI * (1.0f - val));
			if (steeperCurves)
			{
				val *= val;
			}
		}
		else if (method == Method.EaseOut)
		{
			val = Mathf.Sin(0.5f * Mathf.PI * val);
			if (steeperCurves)
			{
				val = 1.0f - val;
				val = 1.0f - val * val;
			}
		}
		else if (method == Method.EaseInOut)
		{
			const float PI2 = Mathf.PI * 2.0f;
			val = val - Mathf.Sin(val * PI2) / PI2;
			if (steeperCurves)
			{
				val = val * 2.0f - 1.0f;
				float sign = Sign(val);
				val = 1.0f - Mathf.Abs(val);
				val = 1.0f - val * val;
				val = sign * val * 0.5f + 0.5f;
			}
		}
		else if (method == Method.BounceIn)
		{
			val = BounceLogic(val);
		}
		else if (method == Method.BounceOut)
		{
			val = 1.0f - BounceLogic(1.0f - val);
		}
		OnUpdate((animationCurve != null) ? animationCurve.Evaluate(val) : val, isFinished);
	}

	private static float Sign(float f)
	{
		return (f >= 0.0f) ? 1.0f : -1.0f;
	}

	private static float BounceLogic(float val)
	{
		if (val < 0.363636f)
		{
			val = 7.5685f * val * val;
		}
		else if (val < 0.727272f)
		{
			val = 7.5625f * (val -= 0.545454f) * val + 0.75f;
		}
		else if (val < 0.90909f)
		{
			val = 7.5625f * (val -= 0.818181f) * val + 0.9375f;
		}
		else
		{
			val = 7.5625f * (val -= 0.9545454f) * val + 0.984375f;
		}
		return val;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Runs forward or in reverse from where it is (and advances one step at once, as NGUI).
	/// </summary>
	public void Play(bool forward)
	{
		f_amountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
		{
			f_amountPerDelta = -f_amountPerDelta;
		}
		enabled = true;
		Update();
	}

	/// <summary>
	/// Back to the start of the current direction (the delay counts again).
	/// </summary>
	public void ResetToBeginning()
	{
		f_started = false;
		f_factor = (amountPerDelta < 0.0f) ? 1.0f : 0.0f;
		Sample(f_factor, false);
	}

	public void Toggle()
	{
		if (f_factor > 0.0f)
		{
			f_amountPerDelta = -amountPerDelta;
		}
		else
		{
			f_amountPerDelta = Mathf.Abs(amountPerDelta);
		}
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// Adds (or resets) a tween of type T on go that runs for duration seconds.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.f_started = false;
		comp.duration = duration;
		comp.f_factor = 0.0f;
		comp.f_amountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}
