/*
 * Supplies keys from one shared static linear congruential sequence and offers an int cipher that
 * adds a key and then rotates left. DecryptInt undoes EncryptInt when it gets the same key and
 * shift.
 */
namespace Evlelia
{
	/// <summary>
	/// 簡易暗号（キーの加算とビット回転）.
	/// </summary>
	public class CryptSimple
	{
		private static int f_seed = 0x5a3c96e1;

		/// <summary>次の鍵を返す.</summary>
		public static int GetNextKey()
		{
			// The multiply and add wrap on overflow. Every crypt type advances this same seed, so
			// the keys depend on the order of all writes made so far.
			f_seed = unchecked(f_seed * 1103515245 + 12345);
			return f_seed;
		}

		public static int EncryptInt(int value, int key, int shift)
		{
			uint v = unchecked((uint)(value + key));
			// The shift is taken mod 32. With a shift of 0, C# also masks the right shift by 32
			// down to 0, so both halves equal v and the value comes back unrotated.
			shift &= 31;
			return (int)((v << shift) | (v >> (32 - shift)));
		}

		public static int DecryptInt(int value, int key, int shift)
		{
			uint v = (uint)value;
			shift &= 31;
			return unchecked((int)((v >> shift) | (v << (32 - shift))) - key);
		}
	}
}
