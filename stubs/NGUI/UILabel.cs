// Stand-in for NGUI's UILabel: a text widget; nothing is drawn, the text and its settings are kept and read back.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	private string f_text = string.Empty;
	private UIFont f_font;
	private int f_fontSize = 16;
	private bool f_supportEncoding = true;
	private NGUIText.Alignment f_alignment = NGUIText.Alignment.Automatic;
	private Overflow f_overflow = Overflow.ShrinkContent;
	private Color f_effectColor = Color.black;

	public string text
	{
		get { return f_text; }
		set { f_text = (value != null) ? value : string.Empty; }
	}

	public UIFont bitmapFont
	{
		get { return f_font; }
		set { f_font = value; }
	}

	public int fontSize
	{
		get { return f_fontSize; }
		set { f_fontSize = value; }
	}

	/// <summary>
	/// Whether [colour] tags in the text are read as colours.
	/// </summary>
	public bool supportEncoding
	{
		get { return f_supportEncoding; }
		set { f_supportEncoding = value; }
	}

	public NGUIText.Alignment alignment
	{
		get { return f_alignment; }
		set { f_alignment = value; }
	}

	public Overflow overflowMethod
	{
		get { return f_overflow; }
		set { f_overflow = value; }
	}

	public Color effectColor
	{
		get { return f_effectColor; }
		set { f_effectColor = value; }
	}
}
