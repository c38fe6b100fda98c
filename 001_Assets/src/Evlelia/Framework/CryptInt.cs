/*
 * Holds an int XORed with a key from CryptSimple.GetNextKey. Every write draws a new key, and a
 * read XORs with the same key again to restore the value.
 */
namespace Evlelia
{
	/// <summary>
	/// 暗号化された int.
	/// </summary>
	public struct CryptInt : ICrypt<int>
	{
		private int f_key;
		private int f_data;

		public CryptInt(int value)
		{
			f_key = 0;
			f_data = 0;
			this.value = value;
		}

		public int value
		{
			get { return f_data ^ f_key; }
			set { f_key = CryptSimple.GetNextKey(); f_data = value ^ f_key; }
		}
	}
}
