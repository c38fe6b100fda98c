// Stand-in for NGUI's UIProgressBar (with this game's onPressed/onDrag notifications): a value 0..1 (snapped to numberOfSteps) whose changes run onChange; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	public delegate void OnPressed();
	public delegate void OnDrag();
	public delegate void OnDragFinished();

	/// <summary>
	/// The bar whose onChange delegates are running.
	/// </summary>
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnPressed onPressed;
	public OnDrag onDrag;
	public OnDragFinished onDragFinished;
	public int numberOfSteps = 0;

	private float f_value = 1.0f;
	private FillDirection f_fillDirection = FillDirection.LeftToRight;

	/// <summary>
	/// The value, clamped to 0..1 and snapped to the steps; a change runs onChange.
	/// </summary>
	public float value
	{
		get
		{
			if (numberOfSteps > 1)
			{
				return Mathf.Floor(f_value * (numberOfSteps - 1) + 0.5f) / (numberOfSteps - 1);
			}
			return f_value;
		}
		set
		{
			float before = this.value;
			f_value = Mathf.Clamp01(value);
			if (before != this.value && current == null && EventDelegate.IsValid(onChange))
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}

	public FillDirection fillDirection
	{
		get { return f_fillDirection; }
		set { f_fillDirection = value; }
	}
}
