// Stand-in for NGUI's UIButtonColor: a button's colours per state (normal, hover, pressed, disabled) and its current state, which follows OnPress; nothing is drawn.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = new Color(225.0f / 255.0f, 200.0f / 255.0f, 150.0f / 255.0f, 1.0f);
	public Color pressed = new Color(183.0f / 255.0f, 163.0f / 255.0f, 123.0f / 255.0f, 1.0f);
	public Color disabledColor = Color.gray;
	public float duration = 0.2f;

	private Color f_defaultColor = Color.white;
	private State f_state = State.Normal;

	public Color defaultColor
	{
		get { return f_defaultColor; }
		set { f_defaultColor = value; }
	}

	public State state
	{
		get { return f_state; }
		set { SetState(value, false); }
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	protected virtual void Awake()
	{
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null)
		{
			f_defaultColor = widget.color;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			SetState(isPressed ? State.Pressed : State.Normal, false);
		}
	}

	/// <summary>
	/// Enters the state and shows its colour on the target's widget (at once; the stand-in does not fade).
	/// </summary>
	public virtual void SetState(State state, bool instant)
	{
		f_state = state;
		UpdateColor(instant);
	}

	public void UpdateColor(bool instant)
	{
		UIWidget widget = (tweenTarget != null) ? tweenTarget.GetComponent<UIWidget>() : null;
		if (widget == null)
		{
			return;
		}
		switch (f_state)
		{
		case State.Hover:
			widget.color = hover;
			break;
		case State.Pressed:
			widget.color = pressed;
			break;
		case State.Disabled:
			widget.color = disabledColor;
			break;
		default:
			widget.color = f_defaultColor;
			break;
		}
	}
}
