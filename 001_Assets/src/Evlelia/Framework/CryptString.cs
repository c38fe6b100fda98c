/*
 * Stores each character XORed with the low 16 bits of the key plus the character's index, so the
 * same letter encodes differently at different positions. Null is kept as a null array and reads
 * back as null; an empty string becomes an empty array and reads back as an empty string.
 */
namespace Evlelia
{
	/// <summary>
	/// 暗号化された string.
	/// </summary>
	public struct CryptString : ICrypt<string>
	{
		private int f_key;
		private char[] f_data;

		public CryptString(string value)
		{
			f_key = 0;
			f_data = null;
			this.value = value;
		}

		public string value
		{
			get
			{
				if(f_data == null)
				{
					return null;
				}
				char[] chars = new char[f_data.Length];
				for(int i = 0; i < chars.Length; i++)
				{
					chars[i] = (char)(f_data[i] ^ (char)(f_key + i));
				}
				return new string(chars);
			}
			set
			{
				if(value == null)
				{
					f_data = null;
					return;
				}
				// A new key is drawn only for non-null values. Setting null leaves the old key in
				// place, but the getter returns null before it uses the key.
				f_key = CryptSimple.GetNextKey();
				f_data = new char[value.Length];
				for(int i = 0; i < value.Length; i++)
				{
					f_data[i] = (char)(value[i] ^ (char)(f_key + i));
				}
			}
		}
	}
}
