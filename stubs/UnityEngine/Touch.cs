// Stand-in for UnityEngine.Touch and UnityEngine.TouchPhase: one finger on the screen, as Input.GetTouch gives it.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }
	}
}
