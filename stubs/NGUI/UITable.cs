// Stand-in for NGUI's UITable: lays its children out in rows of `columns` (0: one row), each cell as large as the largest widget size in its row and column, plus padding; on Reposition (and once when it starts).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offsets each child by the padded sizes of earlier columns and rows, with y negated for Down.
/// </summary>
public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	public delegate void OnReposition();

	public int columns = 0;
	public Direction direction = Direction.Down;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;

	private void Start()
	{
		Reposition();
		enabled = false;
	}

	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeInHierarchy)
			{
				list.Add(child);
			}
		}
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int count = list.Count;
		int perRow = (columns > 0) ? columns : System.Math.Max(count, 1);
		int rows = (count + perRow - 1) / perRow;
		float[] widths = new float[perRow];
		float[] heights = new float[System.Math.Max(rows, 1)];
		for (int i = 0; i < count; i++)
		{
			// Only the first UIWidget found sizes a cell here, unlike NGUI, which measures the
			// bounds of all the child's widgets.
			UIWidget widget = list[i].GetComponentInChildren<UIWidget>();
			float w = (widget != null) ? widget.width : 0.0f;
			float h = (widget != null) ? widget.height : 0.0f;
			widths[i % perRow] = System.Math.Max(widths[i % perRow], w);
			heights[i / perRow] = System.Math.Max(heights[i / perRow], h);
		}
		float sign = (direction == Direction.Down) ? -1.0f : 1.0f;
		for (int i = 0; i < count; i++)
		{
			int column = i % perRow;
			int row = i / perRow;
			float x = padding.x;
			for (int c = 0; c < column; c++)
			{
				x += widths[c] + padding.x * 2.0f;
			}
			float y = padding.y;
			for (int r = 0; r < row; r++)
			{
				y += heights[r] + padding.y * 2.0f;
			}
			Transform t = list[i];
			t.localPosition = new Vector3(x, sign * y, t.localPosition.z);
		}
		if (onReposition != null)
		{
			onReposition();
		}
	}
}
