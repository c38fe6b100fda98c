// Stand-in for UnityEngine.AudioClip: a sound asset without samples; it has a name and a length (a placeholder clip lasts PLACEHOLDER_LENGTH seconds, so that waits for its end end).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>
		/// The length of a placeholder clip (Resources gives placeholders for audio), in seconds.
		/// </summary>
		public const float PLACEHOLDER_LENGTH = 1.0f;

		/// <summary>
		/// Every clip here lasts one second; in Unity, length is the clip's real duration.
		/// </summary>
		private float f_length = PLACEHOLDER_LENGTH;

		/// <summary>
		/// Seconds.
		/// </summary>
		public float length
		{
			get { return f_length; }
		}
	}
}
