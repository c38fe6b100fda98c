/*
 * Thin wrappers over Unity and .NET calls. GetOperationSystem reports iOS only for the iPhone
 * player and reports Android on every other platform, including the editor.
 */
using System;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)端末
	///</summary>
	public class Device
	{
		///<summary>(ja)OS</summary>
		public enum OperationSystem
		{
			Android,
			iOS,
		}

		public static OperationSystem GetOperationSystem()
		{
			return (Application.platform == RuntimePlatform.IPhonePlayer) ? OperationSystem.iOS : OperationSystem.Android;
		}

		///<summary>
		///(ja)ガベージコレクションを始める
		///</summary>
		public static void StartGarbageCollection()
		{
			GC.Collect();
		}

		public static void QuitApplication()
		{
			Application.Quit();
		}
	}
}
