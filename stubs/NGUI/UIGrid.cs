// Stand-in for NGUI's UIGrid: lays its children out in cells (cellWidth x cellHeight, maxPerLine per line, by pivot) as NGUI does: once when it starts (then it disables itself), and on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
	}

	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200.0f;
	public float cellHeight = 200.0f;
	public bool hideInactive = false;
	public OnReposition onReposition;

	private void Start()
	{
		Reposition();
		enabled = false;
	}

	private void Update()
	{
		Reposition();
		enabled = false;
	}

	/// <summary>
	/// The children to lay out (without the inactive ones if hideInactive), in the order of sorting.
	/// </summary>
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
		if (sorting == Sorting.Alphabetic)
		{
			// Names are compared ordinally here, by character codes, while NGUI sorts by name with
			// string.Compare, which follows the current culture, so names that differ only in case
			// or accents may come out in another order.
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		else if (sorting == Sorting.Horizontal)
		{
			list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		}
		else if (sorting == Sorting.Vertical)
		{
			list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		}
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		int maxX = 0;
		int maxY = 0;
		for (int i = 0; i < list.Count; i++)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			if (arrangement == Arrangement.Horizontal)
			{
				t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);
			}
			else
			{
				t.localPosition = new Vector3(cellWidth * y, -cellHeight * x, depth);
			}
			maxX = System.Math.Max(maxX, x);
			maxY = System.Math.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = GetPivotOffset(pivot);
			float fx;
			float fy;
			if (arrangement == Arrangement.Horizontal)
			{
				fx = Mathf.Lerp(0.0f, maxX * cellWidth, po.x);
				fy = Mathf.Lerp(-maxY * cellHeight, 0.0f, po.y);
			}
			else
			{
				fx = Mathf.Lerp(0.0f, maxY * cellWidth, po.x);
				fy = Mathf.Lerp(-maxX * cellHeight, 0.0f, po.y);
			}
			for (int i = 0; i < list.Count; i++)
			{
				Transform t = list[i];
				Vector3 pos = t.localPosition;
				pos.x -= fx;
				pos.y -= fy;
				t.localPosition = pos;
			}
		}
		if (onReposition != null)
		{
			onReposition();
		}
	}

	/// <summary>
	/// NGUI's pivot offset: x 0 left .. 1 right, y 0 bottom .. 1 top.
	/// </summary>
	private static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
		{
			v.x = 0.5f;
		}
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
		{
			v.x = 1.0f;
		}
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
		{
			v.y = 0.5f;
		}
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
		{
			v.y = 1.0f;
		}
		return v;
	}
}
