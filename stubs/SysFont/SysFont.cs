// Stand-in for SysFont (the Unity SysFont plugin): its alignment values.
public static class SysFont
{
	public enum Alignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}
}
