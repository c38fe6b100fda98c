// Stand-in for NGUI's TweenScale: tweens its object's localScale from `from` to `to` (see UITweener).
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1.0f - factor) + to * factor;
	}
}
