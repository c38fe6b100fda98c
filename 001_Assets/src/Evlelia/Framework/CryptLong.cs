/*
 * The 64-bit form of CryptInt: every write uses two successive GetNextKey draws, so one write
 * advances the shared key sequence twice.
 */
namespace Evlelia
{
	/// <summary>
	/// 暗号化された long.
	/// </summary>
	public struct CryptLong : ICrypt<long>
	{
		private long f_key;
		private long f_data;

		public CryptLong(long value)
		{
			f_key = 0;
			f_data = 0;
			this.value = value;
		}

		public long value
		{
			get { return f_data ^ f_key; }
			// The second key is cast to uint so that it zero-extends into the low 32 bits. A
			// negative int cast straight to long would sign-extend and set all of the high bits,
			// wiping out the first key.
			set { f_key = ((long)CryptSimple.GetNextKey() << 32) | (uint)CryptSimple.GetNextKey(); f_data = value ^ f_key; }
		}
	}
}
