/*
 * Abstract base for save data that moves values through a fixed-size byte buffer with one shared
 * cursor. A subclass sizes the buffer, writes ints, longs and bools in order, adds a checksum over
 * the bytes written, and takes the filled part with GetTempBuffer. Loading copies the file bytes
 * in, resets the cursor, and must read the same fields in the same order. BitConverter uses the
 * machine's byte order.
 */
using System;

namespace Evlelia
{
	///<summary>
	///(ja)保存データの基底：テンポラリバッファへ値を順に書き、チェックサムを付けてファイルに保存する
	///</summary>
	public abstract class SaveData : Object
	{
		private byte[] f_tempBuffer = new byte[0];	// (ja)テンポラリバッファ
		private int f_cursor;						// (ja)読み書き位置

		public abstract bool Init();

		public abstract bool Save();

		public abstract bool Load();

		public abstract bool Delete();

		protected void SetTempBufferSize(int size)
		{
			// Replaces the buffer and throws away anything written earlier, so call it before
			// writing, with a size large enough for every field plus the checksum.
			f_tempBuffer = new byte[size];
			f_cursor = 0;
		}

		protected void InitTempBufferCursor()
		{
			f_cursor = 0;
		}

		///<summary>
		///(ja)書き込んだ分のバッファを返す
		///</summary>
		protected byte[] GetTempBuffer()
		{
			byte[] bytes = new byte[f_cursor];
			// Only the first f_cursor bytes are copied, so after writing one int and one long the
			// result holds 12 bytes.
			Array.Copy(f_tempBuffer, bytes, f_cursor);
			return bytes;
		}

		///<summary>
		///(ja)読み込んだデータをバッファに写す
		///</summary>
		protected bool CopyToTempBuffer(byte[] bytes)
		{
			// Data longer than the buffer is rejected. The Clear call zero-pads shorter data, and
			// the cursor is left unchanged, so call InitTempBufferCursor before reading.
			if (bytes == null || bytes.Length > f_tempBuffer.Length)
			{
				return false;
			}
			Array.Clear(f_tempBuffer, 0, f_tempBuffer.Length);
			Array.Copy(bytes, f_tempBuffer, bytes.Length);
			return true;
		}

		protected bool SetTempBuffer(byte[] bytes)
		{
			return CopyToTempBuffer(bytes);
		}

		protected void WriteBytes(byte[] bytes, int length)
		{
			// The write position comes only from the cursor, so the order of Write calls fixes
			// where each field sits in the saved bytes.
			Array.Copy(bytes, 0, f_tempBuffer, f_cursor, length);
			f_cursor += length;
		}

		protected byte[] ReadBytes(int length)
		{
			byte[] bytes = new byte[length];
			Array.Copy(f_tempBuffer, f_cursor, bytes, 0, length);
			f_cursor += length;
			return bytes;
		}

		protected void WriteInt(int value)
		{
			WriteBytes(BitConverter.GetBytes(value), 4);
		}

		protected int ReadInt()
		{
			return BitConverter.ToInt32(ReadBytes(4), 0);
		}

		protected void WriteLong(long value)
		{
			WriteBytes(BitConverter.GetBytes(value), 8);
		}

		protected long ReadLong()
		{
			return BitConverter.ToInt64(ReadBytes(8), 0);
		}

		protected void WriteBool(bool value)
		{
			WriteBytes(new byte[] { (byte)(value ? 1 : 0) }, 1);
		}

		protected bool ReadBool()
		{
			return ReadBytes(1)[0] != 0;
		}

		///<summary>
		///(ja)読み書き位置までのチェックサムを計算する
		///</summary>
		protected int CalcCheckSum(int seed)
		{
			int checkSum = seed;
			for (int i = 0; i < f_cursor; i++)
			{
				// The checksum covers bytes from 0 up to the cursor, and overflow wraps. With seed
				// 7 and the bytes {1, 2}, it is 7*31+1 = 218, then 218*31+2 = 6760.
				checkSum = unchecked(checkSum * 31 + f_tempBuffer[i]);
			}
			return checkSum;
		}

		protected void WriteCheckSum(int checkSum)
		{
			// Writing the checksum moves the cursor forward by 4, so CalcCheckSum must run before
			// this call for the checksum to leave out its own bytes.
			WriteInt(checkSum);
		}

		protected int ReadCheckSum()
		{
			// Reads from wherever the cursor is, so it gives the stored checksum only once every
			// field before it has been read.
			return ReadInt();
		}
	}
}
