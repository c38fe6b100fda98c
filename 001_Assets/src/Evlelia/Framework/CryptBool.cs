/*
 * Stores a bool as 0 or 1 inside a CryptInt, so every write draws a fresh key. Any nonzero decoded
 * value reads as true.
 */
namespace Evlelia
{
	/// <summary>
	/// 暗号化された bool.
	/// </summary>
	public struct CryptBool : ICrypt<bool>
	{
		private CryptInt f_data;

		public CryptBool(bool value)
		{
			f_data = new CryptInt();
			this.value = value;
		}

		public bool value
		{
			get { return f_data.value != 0; }
			set { f_data.value = value ? 1 : 0; }
		}
	}
}
