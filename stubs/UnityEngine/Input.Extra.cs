// Stand-in for UnityEngine.Input (continued): the fingers on the screen; none unless the stand-in's own SetTouches gives some.
namespace UnityEngine
{
	public static partial class Input
	{
		private static Touch[] f_touches = new Touch[0];

		/// <summary>
		/// How many fingers are on the screen.
		/// </summary>
		public static int touchCount
		{
			get { return f_touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return f_touches[index];
		}

		/// <summary>
		/// The stand-in's own: the fingers the screen reports from now on (none: an empty array).
		/// </summary>
		public static void SetTouches(Touch[] touches)
		{
			f_touches = (touches != null) ? (Touch[])touches.Clone() : new Touch[0];
		}
	}
}
