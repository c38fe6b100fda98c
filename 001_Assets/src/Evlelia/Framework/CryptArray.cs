/*
 * Fixed-length array of ICrypt structs. The indexer assigns through f_values[index].value, which
 * changes the struct stored in the array itself rather than a copy.
 */
namespace Evlelia
{
	/// <summary>
	/// 暗号化された値の配列.
	/// </summary>
	public class CryptArray<TCrypt, T> where TCrypt : struct, ICrypt<T>
	{
		private TCrypt[] f_values;

		public CryptArray(int length)
		{
			f_values = new TCrypt[length];
		}

		public T this[int index]
		{
			get { return f_values[index].value; }
			set { f_values[index].value = value; }
		}

		public int Length { get { return f_values.Length; } }
	}
}
