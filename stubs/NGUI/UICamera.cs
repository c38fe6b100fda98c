// Stand-in for NGUI's UICamera: the event system of the menus. No screen is touched here, so the stand-in's own UICamera.Tap(GameObject) gives an object the messages NGUI sends for one touch down and up on it, and Raycast, Press, Drag and Release those of a finger that is dragged.
using UnityEngine;

/// <summary>
/// NGUI sends its events with SendMessage to the touched object (the one whose collider the touch hits):
/// OnPress(true), OnSelect (to the old and the new selection), OnPress(false), OnClick, and OnDoubleClick for a
/// second click on the same object within a quarter second; genericEventHandler, when set, gets a copy of each.
/// </summary>
public class UICamera : MonoBehaviour
{
	private const float DOUBLE_CLICK_TIME = 0.25f;

	/// <summary>
	/// One touch (or the mouse): what it pressed and what it is over.
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public float clickTime = 0.0f;
	}

	/// <summary>
	/// The touch whose events are being sent (null between events).
	/// </summary>
	public static MouseOrTouch currentTouch;

	/// <summary>
	/// The touch's id: -1 for the stand-in's taps (NGUI's left mouse button).
	/// </summary>
	public static int currentTouchID = -1;

	public static GameObject hoveredObject;

	/// <summary>
	/// An object that gets a copy of every event sent.
	/// </summary>
	public static GameObject genericEventHandler;

	public static bool isDragging = false;

	private static GameObject f_selectedObject;
	private static GameObject f_lastClicked;
	private static float f_lastClickTime = -1.0f;
	private static MouseOrTouch f_finger;

	public bool allowMultiTouch = true;
	public LayerMask eventReceiverMask = -1;

	/// <summary>
	/// The object that has the selection; setting it sends OnSelect(false) to the old one and OnSelect(true) to the new.
	/// </summary>
	public static GameObject selectedObject
	{
		get { return f_selectedObject; }
		set
		{
			if (f_selectedObject == value)
			{
				return;
			}
			GameObject old = f_selectedObject;
			f_selectedObject = value;
			if (old != null)
			{
				Notify(old, "OnSelect", false);
			}
			if (value != null)
			{
				Notify(value, "OnSelect", true);
			}
		}
	}

	/// <summary>
	/// Sends an event as NGUI does: to the generic handler (when set) and to the object, if it is active.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return;
		}
		if (genericEventHandler != null && genericEventHandler != go)
		{
			genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Stand-in's own: the object a touch on go hits: go itself if it is active and has an enabled collider, else the
	/// first such object under it (depth first); null if none.
	/// </summary>
	public static GameObject FindTouchTarget(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return null;
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null && col.enabled)
		{
			return go;
		}
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject found = FindTouchTarget(t.GetChild(i).gameObject);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Stand-in's own: the object a finger at the screen point hits, as NGUI's ray from its camera finds it: the nearest
	/// live collider on the mask's layers (null if none, or no camera).
	/// </summary>
	public static GameObject Raycast(Camera cam, Vector2 screenPoint, int mask)
	{
		if (cam == null)
		{
			return null;
		}
		RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(screenPoint), Mathf.Infinity, mask);
		return (hits.Length > 0) ? hits[0].collider.gameObject : null;
	}

	/// <summary>
	/// Stand-in's own: a finger down on go at the screen point: OnPress(true) and the selection. The finger's later
	/// Drag and Release go to go; none is sent when go is null.
	/// </summary>
	public static void Press(GameObject go, Vector2 pos)
	{
		f_finger = null;
		if (go == null)
		{
			return;
		}
		f_finger = new MouseOrTouch();
		f_finger.pos = pos;
		f_finger.current = go;
		f_finger.pressed = go;
		Send(go, "OnPress", true);
		selectedObject = go;
	}

	/// <summary>
	/// Stand-in's own: the pressed finger moved to the screen point: OnDrag(delta) to what it pressed.
	/// </summary>
	public static void Drag(Vector2 pos)
	{
		if (f_finger != null)
		{
			f_finger.delta = pos - f_finger.pos;
			f_finger.totalDelta += f_finger.delta;
			f_finger.pos = pos;
			isDragging = true;
			Send(f_finger.pressed, "OnDrag", f_finger.delta);
			isDragging = false;
		}
	}

	/// <summary>
	/// Stand-in's own: the pressed finger lifted after a drag: OnPress(false) to what it pressed (no click).
	/// </summary>
	public static void Release()
	{
		if (f_finger != null)
		{
			Send(f_finger.pressed, "OnPress", false);
			f_finger = null;
		}
	}

	private static void Send(GameObject go, string funcName, object obj)
	{
		currentTouch = f_finger;
		currentTouchID = 0;
		try
		{
			Notify(go, funcName, obj);
		}
		finally
		{
			currentTouch = null;
			currentTouchID = -1;
		}
	}

	/// <summary>
	/// Stand-in's own: one touch down and up on go (or the object under it that a touch would hit, see FindTouchTarget),
	/// with the events NGUI sends for it: OnPress(true), the selection (OnSelect), OnPress(false), OnClick, and
	/// OnDoubleClick when the same object was clicked less than 0.25 s (of Time) before. False, with nothing sent,
	/// when nothing there can be touched (inactive, or no enabled collider).
	/// </summary>
	public static bool Tap(GameObject go)
	{
		GameObject target = FindTouchTarget(go);
		if (target == null)
		{
			return false;
		}
		MouseOrTouch touch = new MouseOrTouch();
		touch.current = target;
		touch.pressed = target;
		currentTouch = touch;
		currentTouchID = -1;
		try
		{
			hoveredObject = target;
			Notify(target, "OnPress", true);
			selectedObject = target;
			Notify(target, "OnPress", false);
			float time = Time.time;
			bool isDoubleClick = (f_lastClicked == target && f_lastClickTime >= 0.0f && time - f_lastClickTime < DOUBLE_CLICK_TIME);
			touch.clickTime = time;
			f_lastClicked = target;
			f_lastClickTime = isDoubleClick ? -1.0f : time;
			Notify(target, "OnClick", null);
			if (isDoubleClick)
			{
				Notify(target, "OnDoubleClick", null);
			}
		}
		finally
		{
			currentTouch = null;
		}
		return true;
	}
}
