/*
 * Holds one passive skill set: an ID, Japanese and English name and property-name text with their
 * ID strings, a sort order, a Crypt array of character IDs and a file path. The name and
 * propertyName getters always give the Japanese text. characterIDs has no setter, so its contents
 * are filled in place. Each other property reads or writes its field's value.
 */
namespace Evlelia {
	/// <summary>パッシブスキルセット情報</summary>
	public class PassiveSkillSetInfo {
		CryptInt	f_ID							= default(CryptInt);						// ID

		CryptString	f_nameID						= default(CryptString);						// 名前ID
		CryptString	f_nameOfJapanese				= default(CryptString);						// 名前
		CryptString f_nameOfEnglish					= default(CryptString);						// 名前

		CryptString	f_propertyNameID				= default(CryptString);						// 特性名ID
		CryptString	f_propertyNameOfJapanese		= default(CryptString);						// 特性名
		CryptString f_propertyNameOfEnglish			= default(CryptString);						// 特性名

		/// <summary>
		/// Starts at -1 rather than 0, so a set that was never given a sort order reads back as -1.
		/// </summary>
		CryptInt	f_sortOrder						= new CryptInt(-1);							// ソート順
		/// <summary>
		/// Built once with 4 as its constructor argument and shared through the characterIDs
		/// getter.
		/// </summary>
		CryptArray< CryptInt, int >	f_characterIDs	= new CryptArray< CryptInt, int >( 4 );	// キャラID(4番目がマスターの場合あり)

		CryptString	f_filePath						= default(CryptString);						// ファイルパス*2016.2.21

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

		/// <summary>特性名ID</summary>
		public string propertyNameID {
			get { return f_propertyNameID.value; }
			set { f_propertyNameID.value = value; }
		}
		/// <summary>特性名</summary>
		public string propertyName {
			// Read-only and always the Japanese property name.
			get { return this.propertyNameOfJapanese; }
		}
		/// <summary>特性名</summary>
		public string propertyNameOfJapanese {
			get { return f_propertyNameOfJapanese.value; }
			set { f_propertyNameOfJapanese.value = value; }
		}
		/// <summary>特性名</summary>
		public string propertyNameOfEnglish {
			get { return f_propertyNameOfEnglish.value; }
			set { f_propertyNameOfEnglish.value = value; }
		}

		/// <summary>ソート順</summary>
		public int sortOrder {
			get { return f_sortOrder.value; }
			set { f_sortOrder.value = value; }
		}

		/// <summary>キャラID(4番目がマスターの場合あり)</summary>
		public CryptArray< CryptInt, int > characterIDs {
			// Returns the same array each time; writes through it change this set's character IDs.
			get { return f_characterIDs; }
		}

		/// <summary>ファイルパス*2016.2.21</summary>
		public string filePath {
			get { return f_filePath.value; }
			set { f_filePath.value = value; }
		}
	}
}
