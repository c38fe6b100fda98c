// Stand-in for NGUI's UIButton: a button (with a collider) whose OnClick runs its onClick delegates while it is enabled; its state picks the colour and the sprite name shown (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	/// <summary>
	/// The button whose onClick delegates are running.
	/// </summary>
	public static UIButton current;

	public bool dragHighlight = false;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	private string f_normalSprite;

	/// <summary>
	/// The sprite name shown in the normal state (read from the target's UISprite when the button wakes).
	/// </summary>
	public string normalSprite
	{
		get { return f_normalSprite; }
		set
		{
			f_normalSprite = value;
			if (state == State.Normal)
			{
				ShowSprite(value);
			}
		}
	}

	/// <summary>
	/// Enabled with an enabled collider; setting it switches the collider (or, without one, the component).
	/// </summary>
	public override bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider col = GetComponent<Collider>();
			return col != null && col.enabled;
		}
		set
		{
			if (isEnabled == value)
			{
				return;
			}
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
			else
			{
				enabled = value;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (f_normalSprite == null && tweenTarget != null)
		{
			UISprite sprite = tweenTarget.GetComponent<UISprite>();
			if (sprite != null)
			{
				f_normalSprite = sprite.spriteName;
			}
		}
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		switch (state)
		{
		case State.Hover:
			ShowSprite(string.IsNullOrEmpty(hoverSprite) ? f_normalSprite : hoverSprite);
			break;
		case State.Pressed:
			ShowSprite(string.IsNullOrEmpty(pressedSprite) ? f_normalSprite : pressedSprite);
			break;
		case State.Disabled:
			ShowSprite(string.IsNullOrEmpty(disabledSprite) ? f_normalSprite : disabledSprite);
			break;
		default:
			ShowSprite(f_normalSprite);
			break;
		}
	}

	private void ShowSprite(string spriteName)
	{
		UISprite sprite = (tweenTarget != null) ? tweenTarget.GetComponent<UISprite>() : null;
		if (sprite != null && !string.IsNullOrEmpty(spriteName))
		{
			sprite.spriteName = spriteName;
		}
	}
}
