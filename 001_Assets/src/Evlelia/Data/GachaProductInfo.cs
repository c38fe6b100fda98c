/*
 * Maps a gacha ID to a store product for one platform: the platform and charge type are stored as
 * ints and cast to Define enums on each read, while the product ID string and the real-money
 * amount are kept as given. Each property reads or writes its field's value.
 */
namespace Evlelia {
	/// <summary>ガチャプロダクト情報</summary>
	public class GachaProductInfo {
		CryptInt			f_ID						= default(CryptInt);		// ガチャID
		CryptInt			f_platform					= default(CryptInt);		// プラットフォーム
		CryptInt			f_moneyType					= default(CryptInt);		// 課金種別
		CryptString			f_productID					= default(CryptString);		// プロダクトID
		CryptInt			f_realMoney					= default(CryptInt);		// 課金
//--------------------------------------------------------------------------------
		/// <summary>ID</summary>
		public int ID {
			get { return f_ID.value; }
			set { f_ID.value = value; }
		}
		/// <summary>プラットフォーム</summary>
		public Define.PlatformType platform {
			// Unchecked cast, so an int that matches no PlatformType member comes back as its raw
			// number.
			get { return (Define.PlatformType)f_platform.value; }
			set { f_platform.value = (int)value; }
		}
		/// <summary>課金種別</summary>
		public Define.GachaMoneyType moneyType {
			get { return (Define.GachaMoneyType)f_moneyType.value; }
			set { f_moneyType.value = (int)value; }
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
	}
}
