// Stand-in for NGUI's UIScrollView: moves its panel's object and clipOffset together (MoveRelative, Scroll, ResetPosition); the content's drawn bounds are not known here, so it never restricts nor updates its scroll bars by them.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public float scrollWheelFactor = 0.25f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;
	public Vector3 currentMomentum = Vector3.zero;

	private Vector3 f_startPosition;
	private Vector2 f_startClipOffset;
	private bool f_isStartKept = false;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	private void Awake()
	{
		KeepStart();
	}

	private void KeepStart()
	{
		if (f_isStartKept)
		{
			return;
		}
		f_isStartKept = true;
		f_startPosition = transform.localPosition;
		UIPanel p = panel;
		f_startClipOffset = (p != null) ? p.clipOffset : Vector2.zero;
	}

	/// <summary>
	/// Stops the spring that is moving the view (SpringPanel), if any.
	/// </summary>
	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
		{
			sp.enabled = false;
		}
	}

	/// <summary>
	/// Moves the content: the object by relative, the panel's clipOffset the other way.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		KeepStart();
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector2 clip = p.clipOffset;
			clip.x -= relative.x;
			clip.y -= relative.y;
			p.clipOffset = clip;
		}
		UpdateScrollbars(false);
	}

	/// <summary>
	/// Moves the content by delta along its movement's axis at once (the stand-in has no momentum).
	/// </summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0.0f)
		{
			return;
		}
		DisableSpring();
		if (movement == Movement.Vertical)
		{
			MoveRelative(new Vector3(0.0f, delta, 0.0f));
		}
		else
		{
			MoveRelative(new Vector3(delta, 0.0f, 0.0f));
		}
	}

	/// <summary>
	/// Back to where the content was when the view woke.
	/// </summary>
	public void ResetPosition()
	{
		KeepStart();
		DisableSpring();
		currentMomentum = Vector3.zero;
		MoveRelative(f_startPosition - transform.localPosition);
	}

	/// <summary>
	/// Without the content's bounds nothing is out of them: false, nothing moves.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		return false;
	}

	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		return false;
	}

	public void UpdateScrollbars()
	{
		UpdateScrollbars(true);
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
	}

	/// <summary>
	/// A scroll bar's onChange: the view follows its bars by the content's bounds, which are not known here.
	/// </summary>
	public void OnScrollBar()
	{
	}
}
