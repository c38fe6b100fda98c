/*
 * Holds one item record: an ID, localized name and detail text, a price, card icon, icon, effect
 * and telop file paths, an ability with a float parameter, a shop display flag, an item type, and
 * two caps. Each property reads or writes its field's value, and the ability and type enums are
 * kept as ints that are cast on access. The name and detail getters always give the Japanese text,
 * and the English text has its own properties.
 */
namespace Evlelia {
	public class ItemInfo {
		CryptInt	f_ID				= default(CryptInt);		// ID
		CryptString	f_nameID			= default(CryptString);		// 名前ID
		CryptString	f_nameOfJapanese	= default(CryptString);		// 名前
		CryptString f_nameOfEnglish		= default(CryptString);		// 名前
		/// <summary>
		/// Plain int; whatever price is set is returned as is.
		/// </summary>
		CryptInt	f_price				= default(CryptInt);		// 値段

		CryptString f_cardIconFilePath	= default(CryptString);		// カードアイコンファイルパス

		CryptString f_iconFilePath		= default(CryptString);		// アイコンファイルパス				*v5.1.2:ルーレット対応
		CryptString	f_detailID			= default(CryptString);		// 詳細ID
		CryptString f_detailOfJapanese	= default(CryptString);		// 詳細
		CryptString f_detailOfEnglish	= default(CryptString);		// 詳細
		CryptInt	f_ability			= default(CryptInt);		// 能力
		CryptFloat	f_parameter			= default(CryptFloat);		// 値
		CryptString	f_effectFilePath	= default(CryptString);		// エフェクトファイルパス

		/// <summary>テロップファイルパス</summary>
		CryptString	f_telopFilePath		= default(CryptString);

		CryptBool	f_shopArranged		= default(CryptBool);		// ショップ陳列フラグ
		CryptInt	f_type				= default(CryptInt);		// タイプ
		CryptInt	f_maxProperty		= default(CryptInt);		// 所持可能数上限
		CryptInt	f_maxShown			= default(CryptInt);		// ショップ陳列最大数(所持可能数に制限)

//--------------------------------------------------------------------------------
		/// <summary>ID</summary>
		public int ID {
			get { return f_ID.value; }
			set { f_ID.value = value; }
		}
		/// <summary>名前ID</summary>
		public string nameID {
			get { return f_nameID.value; }
			set { f_nameID.value = value; }
		}
		/// <summary>名前</summary>
		public string name {
			// Read-only and always the Japanese name.
			get { return this.nameOfJapanese; }
		}
		/// <summary>名前</summary>
		public string nameOfJapanese {
			get { return f_nameOfJapanese.value; }
			set { f_nameOfJapanese.value = value; }
		}
		/// <summary>名前</summary>
		public string nameOfEnglish {
			get { return f_nameOfEnglish.value; }
			set { f_nameOfEnglish.value = value; }
		}
		/// <summary>値段</summary>
		public int price {
			get { return f_price.value; }
			set { f_price.value = value; }
		}
		/// <summary>カードアイコンファイルパス</summary>
		public string cardIconFilePath {
			get { return f_cardIconFilePath.value; }
			set { f_cardIconFilePath.value = value; }
		}

		/// <summary>アイコンファイルパス</summary>
		public string iconFilePath {
			get { return f_iconFilePath.value; }
			set { f_iconFilePath.value = value; }
		}
		/// <summary>詳細ID</summary>
		public string detailID {
			get { return f_detailID.value; }
			set { f_detailID.value = value; }
		}
		/// <summary>詳細</summary>
		public string detail {
			// Read-only and always the Japanese detail text.
			get { return this.detailOfJapanese; }
		}
		/// <summary>詳細</summary>
		public string detailOfJapanese {
			get { return f_detailOfJapanese.value; }
			set { f_detailOfJapanese.value = value; }
		}
		/// <summary>詳細</summary>
		public string detailOfEnglish {
			get { return f_detailOfEnglish.value; }
			set { f_detailOfEnglish.value = value; }
		}
		/// <summary>能力</summary>
		public Define.ItemAbility ability {
			// Unchecked int-to-ItemAbility cast; what parameter means depends on which ability is
			// set, and nothing here links the two.
			get { return (Define.ItemAbility)f_ability.value; }
			set { f_ability.value = (int)value; }
		}
		/// <summary>値</summary>
		public float parameter {
			// The only float value in the class, kept in a CryptFloat and returned as it was set.
			get { return f_parameter.value; }
			set { f_parameter.value = value; }
		}
		/// <summary>エフェクトファイルパス</summary>
		public string effectFilePath {
			get { return f_effectFilePath.value; }
			set { f_effectFilePath.value = value; }
		}
		/// <summary>テロップファイルパス</summary>
		public string telopFilePath {
			get { return f_telopFilePath.value; }
			set { f_telopFilePath.value = value; }
		}
		/// <summary>ショップ陳列フラグ</summary>
		public bool shopArranged {
			// Stored and returned unchanged; nothing in the class reads it.
			get { return f_shopArranged.value; }
			set { f_shopArranged.value = value; }
		}
		/// <summary>タイプ</summary>
		public Define.ItemType type {
			// Stored as an int and cast to ItemType on each read, with no check that the value is
			// a defined member.
			get { return (Define.ItemType)f_type.value; }
			set { f_type.value = (int)value; }
		}
		/// <summary>所持可能数上限</summary>
		public int maxProperty {
			get { return f_maxProperty.value; }
			set { f_maxProperty.value = value; }
		}
		/// <summary>ショップ陳列最大数(所持可能数に制限)</summary>
		public int maxShown {
			// Stored as given; nothing here clamps it against maxProperty, so any limit between
			// the two has to be applied by the caller.
			get { return f_maxShown.value; }
			set { f_maxShown.value = value; }
		}
	}
}
