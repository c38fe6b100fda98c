// Stand-in for NGUI's UIWrapContent: places its children itemSize apart along the scroll view's axis, in the order of their positions (SortBasedOnScrollMovement).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	public void SortBasedOnScrollMovement()
	{
		bool isHorizontal = true;
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView != null && scrollView.movement == UIScrollView.Movement.Vertical)
		{
			isHorizontal = false;
		}
		Transform t = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			children.Add(t.GetChild(i));
		}
		if (isHorizontal)
		{
			children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		}
		else
		{
			children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		}
		for (int i = 0; i < children.Count; i++)
		{
			Transform child = children[i];
			float z = child.localPosition.z;
			child.localPosition = isHorizontal ? new Vector3(i * itemSize, 0.0f, z) : new Vector3(0.0f, -i * itemSize, z);
		}
	}
}
