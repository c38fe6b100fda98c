// Stand-in for NGUI's UIEventTrigger (with this game's onPressEx/onReleaseEx/onClickEx lists): turns the NGUI messages its object gets into runs of its delegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	/// <summary>
	/// The trigger whose delegates are running.
	/// </summary>
	public static UIEventTrigger current;

	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDoubleClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();
	public List<EventDelegate> onDragOver = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();

	/// <summary>
	/// This game's addition: run right after onPress.
	/// </summary>
	public List<EventDelegate> onPressEx = new List<EventDelegate>();

	/// <summary>
	/// This game's addition: run right after onRelease.
	/// </summary>
	public List<EventDelegate> onReleaseEx = new List<EventDelegate>();

	/// <summary>
	/// This game's addition: run right after onClick.
	/// </summary>
	public List<EventDelegate> onClickEx = new List<EventDelegate>();

	private void Run(List<EventDelegate> list, List<EventDelegate> extra)
	{
		if (current != null)
		{
			return;
		}
		current = this;
		try
		{
			EventDelegate.Execute(list);
			if (extra != null)
			{
				EventDelegate.Execute(extra);
			}
		}
		finally
		{
			current = null;
		}
	}

	private void OnHover(bool isOver)
	{
		Run(isOver ? onHoverOver : onHoverOut, null);
	}

	private void OnPress(bool pressed)
	{
		if (pressed)
		{
			Run(onPress, onPressEx);
		}
		else
		{
			Run(onRelease, onReleaseEx);
		}
	}

	private void OnSelect(bool selected)
	{
		Run(selected ? onSelect : onDeselect, null);
	}

	private void OnClick()
	{
		Run(onClick, onClickEx);
	}

	private void OnDoubleClick()
	{
		Run(onDoubleClick, null);
	}

	private void OnDragStart()
	{
		Run(onDragStart, null);
	}

	private void OnDragEnd()
	{
		Run(onDragEnd, null);
	}

	private void OnDragOver(GameObject go)
	{
		Run(onDragOver, null);
	}

	private void OnDragOut(GameObject go)
	{
		Run(onDragOut, null);
	}

	private void OnDrag(Vector2 delta)
	{
		Run(onDrag, null);
	}
}
