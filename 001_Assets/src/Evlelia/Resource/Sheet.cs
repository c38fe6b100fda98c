/*
 * Abstract table reader: subclasses supply cell access and the table size, and use the two helpers
 * to decode big-endian integers and to bounds-check cells.
 */
using System;

namespace Evlelia
{
	///<summary>
	///(ja)シート：表（マスターデータ）のセルを列と行で読む基底（データの持ち方は派生クラスが決める）
	///</summary>
	public abstract class Sheet
	{
		public abstract int GetInteger(int column, int row);

		public abstract string GetString(int column, int row);

		public abstract float GetFloat(int column, int row);

		public abstract int GetColumnMax();

		public abstract int GetRowMax();

		///<summary>
		///(ja)バイト列の startIndex から4バイトをビッグエンディアンの32bit整数として読む
		///</summary>
		protected int ToInt32(byte[] bytes, int startIndex)
		{
			// For example, the bytes 00 00 01 02 give 258 on any machine. If fewer than four bytes
			// remain from startIndex, Array.Copy throws.
			byte[] value = new byte[4];
			Array.Copy(bytes, startIndex, value, 0, 4);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(value);
			}
			return BitConverter.ToInt32(value, 0);
		}

		///<summary>
		///(ja)列と行が表の中か
		///</summary>
		protected bool CheckLimit(int column, int row)
		{
			// Both maxima are exclusive, so valid indexes run from 0 to max minus 1.
			return (0 <= column && column < GetColumnMax() && 0 <= row && row < GetRowMax());
		}
	}
}
