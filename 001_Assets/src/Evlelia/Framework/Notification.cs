/*
 * Local notification calls that never schedule or show anything. Play only writes a Debug.Log
 * line, and Setup, Cancel and ClearBadge have empty bodies.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)ローカル通知（この環境では端末の通知センターがないためログに出す）
	///</summary>
	public class Notification
	{
		public static void Setup()
		{
		}

		///<summary>
		///(ja)通知を予約する（delay はミリ秒）
		///</summary>
		public static void Play(string title, string message, long delay)
		{
			Debug.Log("Notification: " + title + " / " + message + " in " + delay + " ms");
		}

		public static void Cancel()
		{
		}

		public static void ClearBadge()
		{
		}
	}
}
