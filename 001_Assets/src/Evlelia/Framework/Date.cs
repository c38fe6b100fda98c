using System;

namespace Evlelia
{
	///<summary>
	///(ja)日時（UNIX時間は秒）
	///</summary>
	public class Date
	{
		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		///<summary>
		///(ja)UNIX時間を返す（負の値なら現在時刻）
		///</summary>
		public static long GetUnixTime(long time)
		{
			if (time < 0)
			{
				return GetUnixTime(DateTime.Now);
			}
			return time;
		}

		///<summary>
		///(ja)日時のUNIX時間を返す
		///</summary>
		public static long GetUnixTime(DateTime dateTime)
		{
			return (long)(dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
		}

		///<summary>
		///(ja)UNIX時間を日時（ローカル）に変換する
		///</summary>
		public static DateTime UnixTimeToDateTime(long unixTime)
		{
			return UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
		}

		public static string TimeToString(long unixTime, string format)
		{
			return UnixTimeToDateTime(unixTime).ToString(format);
		}

		public static string NowTimeToString(string format)
		{
			return DateTime.Now.ToString(format);
		}

		public static long StringToTime(string date)
		{
			return GetUnixTime(DateTime.Parse(date));
		}
	}
}
