/*
 * Keeps the raw bit pattern of a float in a CryptInt by using BitConverter. NaN payloads and
 * negative zero therefore round-trip exactly, which a numeric conversion would not guarantee.
 */
using System;

namespace Evlelia
{
	/// <summary>
	/// 暗号化された float.
	/// </summary>
	public struct CryptFloat : ICrypt<float>
	{
		private CryptInt f_bits;

		public CryptFloat(float value)
		{
			f_bits = new CryptInt();
			this.value = value;
		}

		public float value
		{
			get { return BitConverter.Int32BitsToSingle(f_bits.value); }
			set { f_bits.value = BitConverter.SingleToInt32Bits(value); }
		}
	}
}
