// Stand-in for NGUI's SpringPanel (with this game's onCentering notification): moves a panel's object towards a target position frame by frame as NGUI's spring does, moving the panel's clipOffset the other way, then runs onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
	public delegate void OnCentering();

	/// <summary>
	/// The spring whose onFinished is running.
	/// </summary>
	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10.0f;
	public OnFinished onFinished;

	/// <summary>
	/// This game's addition: called each frame the spring moves, before it arrives.
	/// </summary>
	public OnCentering onCentering;

	/// <summary>
	/// Starts (or retargets) the spring of go towards the local position pos.
	/// </summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.onCentering = null;
		sp.enabled = true;
		return sp;
	}

	private void Update()
	{
		AdvanceTowardsPosition();
	}

	private void AdvanceTowardsPosition()
	{
		float delta = Time.deltaTime;
		bool trigger = false;
		Transform trans = transform;
		Vector3 before = trans.localPosition;
		Vector3 after = SpringLerp(before, target, strength, delta);
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		trans.localPosition = after;
		Vector3 offset = after - before;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 clip = panel.clipOffset;
			clip.x -= offset.x;
			clip.y -= offset.y;
			panel.clipOffset = clip;
		}
		UIScrollView scrollView = GetComponent<UIScrollView>();
		if (scrollView != null)
		{
			scrollView.UpdateScrollbars(false);
		}
		if (!trigger && onCentering != null)
		{
			onCentering();
		}
		if (trigger && onFinished != null)
		{
			current = this;
			try
			{
				onFinished();
			}
			finally
			{
				current = null;
			}
		}
	}

	/// <summary>
	/// NGUI's framerate-independent spring: per millisecond, strength / 1000 of the way.
	/// </summary>
	private static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1.0f)
		{
			deltaTime = 1.0f;
		}
		int ms = (int)System.Math.Round(deltaTime * 1000.0f);
		float keep = (float)System.Math.Pow(1.0 - Mathf.Clamp01(0.001f * strength), ms);
		return to + (from - to) * keep;
	}
}
