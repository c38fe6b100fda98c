/*
 * Keeps one lazily created Input for the whole program, which owns a TouchPanel and a Keyboard,
 * and passes single key presses straight to Unity's input.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)入力：タッチパネルとソフトウェアキーボード、キー
	///</summary>
	public class Input
	{
		private static Input f_instance;	// (ja)インスタンス

		private TouchPanel f_touchPanel = new TouchPanel();	// (ja)タッチパネル
		private Keyboard f_keyboard = new Keyboard();			// (ja)ソフトウェアキーボード

		public static Input GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Input();
			}
			return f_instance;
		}

		public TouchPanel touchPanel
		{
			get { return f_touchPanel; }
		}

		public Keyboard keyboard
		{
			get { return f_keyboard; }
		}

		///<summary>
		///(ja)キーがこのフレームで押されたか（Android のバックキーは Escape）
		///</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			// The name is fully qualified because inside Evlelia the bare name Input means this
			// class.
			return UnityEngine.Input.GetKeyDown(key);
		}
	}
}
