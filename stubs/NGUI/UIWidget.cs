// Stand-in for NGUI's UIWidget: a drawn UI element; nothing is drawn, the values set are kept (depth, colour, alpha, size, pivot); panel is the nearest UIPanel up the hierarchy.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	private Color f_color = Color.white;
	private Pivot f_pivot = Pivot.Center;
	private int f_width = 100;
	private int f_height = 100;
	private int f_depth = 0;

	public Color color
	{
		get { return f_color; }
		set { f_color = value; }
	}

	public override float alpha
	{
		get { return f_color.a; }
		set { f_color.a = value; }
	}

	/// <summary>
	/// Enabled and active, and neither it nor its panel fully transparent.
	/// </summary>
	public bool isVisible
	{
		get
		{
			UIPanel p = panel;
			return isActiveAndEnabled && f_color.a > 0.001f && (p == null || p.alpha > 0.001f);
		}
	}

	public int depth
	{
		get { return f_depth; }
		set { f_depth = value; }
	}

	public int width
	{
		get { return f_width; }
		set { f_width = value; }
	}

	public int height
	{
		get { return f_height; }
		set { f_height = value; }
	}

	public Pivot pivot
	{
		get { return f_pivot; }
		set { f_pivot = value; }
	}

	/// <summary>
	/// The nearest UIPanel on this object or up its parents.
	/// </summary>
	public UIPanel panel
	{
		get { return GetComponentInParent<UIPanel>(); }
	}

	public virtual Material material
	{
		get { return null; }
		set { }
	}

	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	public void SetDimensions(int w, int h)
	{
		f_width = w;
		f_height = h;
	}
}
