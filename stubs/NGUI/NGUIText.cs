// Stand-in for NGUI's NGUIText: the text layout helper; only its alignment kinds are used.
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}
}
