// Stand-in for SysFontText (the Unity SysFont plugin): a text drawn with the device's system font; nothing is drawn, the text and its settings are kept.
using UnityEngine;

public class SysFontText : MonoBehaviour
{
	public enum PivotAlignment
	{
		Left_Top,
		Center_Top,
		Right_Top,
		Left_Middle,
		Center_Middle,
		Right_Middle,
		Left_Bottom,
		Center_Bottom,
		Right_Bottom,
	}

	private string f_text = string.Empty;
	private Color f_fontColor = Color.white;
	private bool f_isBold;
	private bool f_isItalic;
	private int f_fontSize = 16;
	private SysFont.Alignment f_alignment = SysFont.Alignment.Left;
	private PivotAlignment f_pivot = PivotAlignment.Center_Middle;

	public string Text
	{
		get { return f_text; }
		set { f_text = value; }
	}

	public Color FontColor
	{
		get { return f_fontColor; }
		set { f_fontColor = value; }
	}

	public bool IsBold
	{
		get { return f_isBold; }
		set { f_isBold = value; }
	}

	public bool IsItalic
	{
		get { return f_isItalic; }
		set { f_isItalic = value; }
	}

	public int FontSize
	{
		get { return f_fontSize; }
		set { f_fontSize = value; }
	}

	public SysFont.Alignment Alignment
	{
		get { return f_alignment; }
		set { f_alignment = value; }
	}

	public PivotAlignment Pivot
	{
		get { return f_pivot; }
		set { f_pivot = value; }
	}

	/// <summary>
	/// Redraws the text at once (nothing is drawn).
	/// </summary>
	public void ForceUpdate()
	{
	}
}
