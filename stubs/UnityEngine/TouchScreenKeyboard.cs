// Stand-in for UnityEngine.TouchScreenKeyboard: the device's on-screen keyboard; no keyboard is shown, the stand-in's own Type(text) enters a text into the open keyboard and closes it (the Player's "type" and the tests use it).
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default,
	}

	public class TouchScreenKeyboard
	{
		private static TouchScreenKeyboard f_open;

		private string f_text;
		private bool f_active;
		private bool f_done;

		private TouchScreenKeyboard(string text)
		{
			f_text = (text != null) ? text : string.Empty;
			f_active = true;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			if (f_open != null)
			{
				f_open.f_active = false;
			}
			f_open = new TouchScreenKeyboard(text);
			return f_open;
		}

		public string text
		{
			get { return f_text; }
			set { f_text = (value != null) ? value : string.Empty; }
		}

		public bool active
		{
			get { return f_active; }
			set { f_active = value; }
		}

		public bool done
		{
			get { return f_done; }
		}

		/// <summary>
		/// The stand-in's own: the user types text into the open keyboard and closes it (done). False if none is open.
		/// </summary>
		public static bool Type(string text)
		{
			if (f_open == null || !f_open.f_active || f_open.f_done)
			{
				return false;
			}
			f_open.text = text;
			f_open.f_done = true;
			f_open.f_active = false;
			return true;
		}
	}
}
