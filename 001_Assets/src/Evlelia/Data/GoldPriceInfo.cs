/*
 * Describes one gold purchase option on one platform: a product ID, the real-money price, a
 * display price string, the gold bought, the bonus gold and an icon name. All values are stored as
 * given. The only derived value is totalGold.
 */
namespace Evlelia {
	/// <summary>ゴールド値段情報</summary>
	public class GoldPriceInfo {
		CryptInt		f_ID						= default(CryptInt);		// ID
		CryptInt		f_platform					= default(CryptInt);		// プラットフォーム
		CryptString		f_productID					= default(CryptString);		// プロダクトID
		CryptInt		f_realMoney					= default(CryptInt);		// 課金

		/// <summary>表示用金額文字列(\500→500円)</summary>
		CryptString		f_formattedPrice			= default(CryptString);

		CryptInt		f_gold						= default(CryptInt);		// ゴールド購入量
		CryptInt		f_bonus						= default(CryptInt);		// おまけゴールド								*v6.1.2:ボーナスゴールド

		CryptString		f_iconName					= default(CryptString);		// アイコン
//--------------------------------------------------------------------------------
		/// <summary>ID</summary>
		public int ID {
			get { return f_ID.value; }
			set { f_ID.value = value; }
		}
		/// <summary>プラットフォーム</summary>
		public Define.PlatformType platform {
			// Stored as an int and cast to PlatformType without any check on each read.
			get { return (Define.PlatformType)f_platform.value; }
			set { f_platform.value = (int)value; }
		}
		/// <summary>プロダクトID</summary>
		public string productID {
			get { return f_productID.value; }
			set { f_productID.value = value; }
		}
		/// <summary>課金</summary>
		public int realMoney {
			get { return f_realMoney.value; }
			set { f_realMoney.value = value; }
		}

		/// <summary>表示用金額文字列</summary>
		public string formattedPrice {
			get { return f_formattedPrice.value; }
			set { f_formattedPrice.value = value; }
		}

		/// <summary>ゴールド</summary>
		public int gold {
			get { return f_gold.value; }
			set { f_gold.value = value; }
		}
		/// <summary>おまけゴールド									*v6.1.2:ボーナスゴールド</summary>
		public int bonus {
			get { return f_bonus.value; }
			set { f_bonus.value = value; }
		}
		/// <summary>合計</summary>
		public int totalGold {
			// Worked out again on every read, not stored: with gold 500 and bonus 50 it returns
			// 550. Changing either property changes the result, and the addition is an ordinary
			// int sum with no clamp.
			get { return gold + bonus; }
		}

		/// <summary>アイコン名</summary>
		public string iconName {
			get { return f_iconName.value; }
			set { f_iconName.value = value; }
		}
	}
}
