// Stand-in for NGUI's UIPanel: the owner of the widgets under it, with its depth, alpha and clipping region; nothing is drawn, the values set are kept.
using UnityEngine;

public class UIPanel : UIRect
{
	private float f_alpha = 1.0f;
	private int f_depth = 0;
	private Vector2 f_clipOffset = Vector2.zero;
	private Vector4 f_clipRange = new Vector4(0.0f, 0.0f, 300.0f, 200.0f);
	private Vector2 f_clipSoftness = new Vector2(4.0f, 4.0f);

	public override float alpha
	{
		get { return f_alpha; }
		set { f_alpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return f_depth; }
		set { f_depth = value; }
	}

	/// <summary>
	/// How far the clipped content has scrolled (a scroll view moves it against the panel's position).
	/// </summary>
	public Vector2 clipOffset
	{
		get { return f_clipOffset; }
		set { f_clipOffset = value; }
	}

	/// <summary>
	/// The clipping rectangle: centre x, y, then width, height.
	/// </summary>
	public Vector4 baseClipRegion
	{
		get { return f_clipRange; }
		set { f_clipRange = value; }
	}

	public Vector2 clipSoftness
	{
		get { return f_clipSoftness; }
		set { f_clipSoftness = value; }
	}

	public void Refresh()
	{
	}
}
