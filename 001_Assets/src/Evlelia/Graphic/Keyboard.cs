/*
 * Opens the device's touch screen keyboard, tells whether input is still going on, and reads the
 * text back cut to the length given at Open.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)ソフトウェアキーボード：文字を入力してもらう（TouchScreenKeyboard）
	///</summary>
	public class Keyboard
	{
		private TouchScreenKeyboard f_keyboard;		// (ja)開いているキーボード
		private int f_maxLength;					// (ja)入力できる文字数

		///<summary>
		///(ja)キーボードを開く（text は最初の文字列、maxLength は文字数の上限）
		///</summary>
		public void Open(string text, int maxLength, bool multiLine = false, bool secure = false)
		{
			f_maxLength = maxLength;
			// Autocorrection is turned off, and the keyboard held from any earlier Open is
			// replaced.
			f_keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default, false, multiLine, secure);
		}

		///<summary>
		///(ja)キーボードが開いているか（入力が終わるまで）
		///</summary>
		public bool IsOpen()
		{
			// False before any Open, and once the user has finished or the keyboard has closed.
			return f_keyboard != null && f_keyboard.active && !f_keyboard.done;
		}

		///<summary>
		///(ja)入力された文字列（上限を超えた分は切る）
		///</summary>
		public string GetText()
		{
			if (f_keyboard == null || f_keyboard.text == null)
			{
				return string.Empty;
			}
			string text = f_keyboard.text;
			// A maxLength of zero or less means no cut; with maxLength 5, "abcdefg" becomes
			// "abcde".
			if (f_maxLength > 0 && text.Length > f_maxLength)
			{
				text = text.Substring(0, f_maxLength);
			}
			return text;
		}
	}
}
