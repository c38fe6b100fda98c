/*
 * Holds one coin price entry: an ID, gacha coins, paid coins, a gacha coin bonus and an icon name,
 * plus a total that is computed rather than stored.
 */
using UnityEngine;

namespace Evlelia {
	/// <summary>
	/// エンティティ - コイン料金情報.
	/// </summary>
	public class CoinPriceInfo {
		#region Crypt values
		/// <summary>
		/// ID.
		/// </summary>
		private CryptInt f_ID = new CryptInt();
		/// <summary>
		/// ガチャコイン.
		/// </summary>
		private CryptInt f_coin = new CryptInt();
		/// <summary>
		/// 課金コイン.
		/// </summary>
		private CryptInt f_gold = new CryptInt();
		/// <summary>
		/// ガチャコインボーナス.
		/// </summary>
		private CryptInt f_bonus = new CryptInt();
		/// <summary>
		/// アイコンの名前.
		/// </summary>
		private CryptString f_iconName = new CryptString();
		#endregion
		
		public CoinPriceInfo() {}
		
		#region Accessor
		public int ID { set { f_ID.value = value; } get { return f_ID.value; } }
		public int coin { set { f_coin.value = value; } get { return f_coin.value; } }
		public int gold { set { f_gold.value = value; } get { return f_gold.value; } }
		public int bonus { set { f_bonus.value = value; } get { return f_bonus.value; } }
		/// <summary>
		/// Computed on each read as coin plus bonus; for example, coin 100 and bonus 20 give 120,
		/// and gold is not included. Under C#'s default unchecked arithmetic, a sum past
		/// int.MaxValue wraps negative.
		/// </summary>
		public int totalCoin { get { return coin + bonus; } }
		public string iconName { set { f_iconName.value = value; } get { return f_iconName.value; } }
		#endregion
	}
}
