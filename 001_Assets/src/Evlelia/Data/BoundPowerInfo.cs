/*
 * Pairs a count of combined character IDs with the ability bonus for that count, as its field
 * comments state; both ints start at 0 and are reached only through num and power.
 */
using UnityEngine;

namespace Evlelia {
	/// <summary>
	/// エンティティ - 能力アップ値情報.
	/// </summary>
	public class BoundPowerInfo {
		#region Crypt values
		/// <summary>
		/// キャラクターIDの組み合わせ数.
		/// </summary>
		private CryptInt f_num = new CryptInt(0);
		/// <summary>
		/// 能力アップ値.
		/// </summary>
		private CryptInt f_power = new CryptInt(0);
		#endregion

		public BoundPowerInfo() {}
		
		#region Accessor
		public int num { set { f_num.value = value; } get { return f_num.value; } }
		public int power { set { f_power.value = value; } get { return f_power.value; } }
		#endregion
	}
}
