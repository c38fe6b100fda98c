// Stand-in for UnityEngine.Input: the keys (Android's back key is Escape); a key is down in the frame after the stand-in's own PressKey (the Player and the tests press it).
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Input
	{
		private static Dictionary<KeyCode, int> f_keyDownFrames = new Dictionary<KeyCode, int>();

		/// <summary>
		/// The key went down in this frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			int frame;
			return f_keyDownFrames.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		/// <summary>
		/// The stand-in's own: the key goes down in the next frame that EngineLoop runs (in the running frame, if called during one).
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			f_keyDownFrames[key] = Time.frameCount;
		}

		/// <summary>
		/// No key pressed and no finger on the screen (EngineLoop.Reset: the frame count starts again).
		/// </summary>
		internal static void ResetInput()
		{
			f_keyDownFrames.Clear();
			SetTouches(null);
		}
	}
}
