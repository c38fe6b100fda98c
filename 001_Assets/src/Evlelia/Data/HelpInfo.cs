/*
 * Holds one help entry as four strings: a main category ID, a sub category ID, a detail ID and a
 * prefab name. Each property reads or writes its field's value, and no localized text is kept
 * here.
 */
namespace Evlelia {
	public class HelpInfo {
		
		CryptString		f_mainCategoryID			= default(CryptString);				// メインカテゴリーID
		CryptString		f_subCategoryID				= default(CryptString);				// サブカテゴリーID
		CryptString		f_detailID					= default(CryptString);				// 詳細ID
		CryptString		f_prefabName				= default(CryptString);				// プレファブ名
//--------------------------------------------------------------------------------

		/// <summary>メインカテゴリーID</summary>
		public string mainCategoryID {
			get { return f_mainCategoryID.value; }
			set { f_mainCategoryID.value = value; }
		}

		/// <summary>サブカテゴリーID</summary>
		public string subCategoryID {
			get { return f_subCategoryID.value; }
			set { f_subCategoryID.value = value; }
		}

		/// <summary>詳細ID</summary>
		public string detailID {
			get { return f_detailID.value; }
			set { f_detailID.value = value; }
		}

		/// <summary>プレファブ名</summary>
		public string prefabName {
			// Stored and returned as given; nothing here checks that the name points to a real
			// prefab.
			get { return f_prefabName.value; }
			set { f_prefabName.value = value; }
		}
	}
}
