/*
 * Converts between local DateTime values and Unix time in whole seconds. GetUnixTime reads ticks
 * as local time, or uses the current time when ticks is negative, and converts to UTC before
 * subtracting the epoch. UnixTimeToDateTime goes the other way and returns local time. The string
 * helpers format and parse through these two methods.
 */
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
		///(ja)日時（DateTime.Ticks、負の値なら現在時刻）のUNIX時間を返す
		///</summary>
		public static long GetUnixTime(long ticks)
		{
			DateTime dateTime = (ticks < 0) ? DateTime.Now : new DateTime(ticks, DateTimeKind.Local);
			// The cast truncates toward zero, so fractional seconds are dropped.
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
			// DateTime.Parse uses the current culture and throws FormatException on text it cannot
			// read. The parsed ticks are then read as local time.
			return GetUnixTime(DateTime.Parse(date).Ticks);
		}
	}
}
