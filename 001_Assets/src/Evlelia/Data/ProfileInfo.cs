/*
 * Holds one character profile: an ID, a number string, and for age, constellation, blood type,
 * class type, affiliation, graduate and detail an ID string plus Japanese and English text, along
 * with a portrait path and a round icon path. Each text item has three properties: the ID, the
 * Japanese and English settable pair, and a short read-only getter that always returns the
 * Japanese text. The English variants are only reached through their own properties. No value is
 * parsed or checked; every property passes through its field's value.
 */
namespace Evlelia {
	public class ProfileInfo {
		CryptInt	f_ID				= default(CryptInt);			// ID
		/// <summary>
		/// Kept as a string, not an int, so it is returned with the exact text it was given.
		/// </summary>
		CryptString	f_number			= default(CryptString);			// 番号
		/// <summary>
		/// Age is held as text, not a number, so no arithmetic or comparison on it happens here.
		/// </summary>
		CryptString	f_ageID				= default(CryptString);			// 年齢ID
		CryptString	f_ageOfJapanese		= default(CryptString);			// 年齢
		CryptString f_ageOfEnglish		= default(CryptString);			// 年齢
		CryptString	f_constellationID	= default(CryptString);			// 星座ID
		CryptString	f_constellationOfJapanese	= default(CryptString);	// 星座
		CryptString	f_constellationOfEnglish	= default(CryptString);	// 星座
		CryptString	f_bloodTypeID		= default(CryptString);			// 血液型ID
		CryptString	f_bloodTypeOfJapanese	= default(CryptString);		// 血液型
		CryptString	f_bloodTypeOfEnglish	= default(CryptString);		// 血液型
		CryptString	f_classTypeID		= default(CryptString);			// クラス属性ID
		CryptString	f_classTypeOfJapanese	= default(CryptString);		// クラス属性
		CryptString	f_classTypeOfEnglish	= default(CryptString);		// クラス属性
		CryptString	f_affiliationID		= default(CryptString);			// 所属ID
		CryptString	f_affiliationOfJapanese	= default(CryptString);		// 所属
		CryptString	f_affiliationOfEnglish	= default(CryptString);		// 所属
		/// <summary>
		/// Same ID, Japanese and English pattern as the other profile text groups.
		/// </summary>
		CryptString f_graduateID        = default(CryptString);			// 卒業
		CryptString f_graduateOfJapanese= default(CryptString);			// 卒業
		CryptString f_graduateOfEnglish = default(CryptString);			// 卒業
		CryptString	f_picturePath		= default(CryptString);			// 似顔絵ファイルパス
		CryptString	f_iconPath			= default(CryptString);			// 丸アイコンファイルパス
		CryptString	f_detailID			= default(CryptString);			// 詳細ID
		CryptString	f_detailOfJapanese	= default(CryptString);			// 詳細
		/// <summary>
		/// Last of the text fields; detail follows the same three-way pattern as the others.
		/// </summary>
		CryptString f_detailOfEnglish	= default(CryptString);			// 詳細
//--------------------------------------------------------------------------------
		/// <summary>ID</summary>
		public int ID {
			get { return f_ID.value; }
			set { f_ID.value = value; }
		}
		/// <summary>番号</summary>
		public string number {
			get { return f_number.value; }
			set { f_number.value = value; }
		}
		/// <summary>年齢ID</summary>
		public string ageID {
			get { return f_ageID.value; }
			set { f_ageID.value = value; }
		}
		/// <summary>年齢</summary>
		public string age {
			// Read-only and always the Japanese age text.
			get { return this.ageOfJapanese; }
		}
		/// <summary>年齢</summary>
		public string ageOfJapanese {
			get { return f_ageOfJapanese.value; }
			set { f_ageOfJapanese.value = value; }
		}
		/// <summary>年齢</summary>
		public string ageOfEnglish {
			get { return f_ageOfEnglish.value; }
			set { f_ageOfEnglish.value = value; }
		}
		/// <summary>星座ID</summary>
		public string constellationID {
			get { return f_constellationID.value; }
			set { f_constellationID.value = value; }
		}
		/// <summary>星座</summary>
		public string constellation {
			// Read-only and always the Japanese constellation text.
			get { return this.constellationOfJapanese; }
		}
		/// <summary>星座</summary>
		public string constellationOfJapanese {
			get { return f_constellationOfJapanese.value; }
			set { f_constellationOfJapanese.value = value; }
		}
		/// <summary>星座</summary>
		public string constellationOfEnglish {
			get { return f_constellationOfEnglish.value; }
			set { f_constellationOfEnglish.value = value; }
		}
		/// <summary>血液型ID</summary>
		public string bloodTypeID {
			get { return f_bloodTypeID.value; }
			set { f_bloodTypeID.value = value; }
		}
		/// <summary>血液型</summary>
		public string bloodType {
			// Read-only and always the Japanese blood type text.
			get { return this.bloodTypeOfJapanese; }
		}
		/// <summary>血液型</summary>
		public string bloodTypeOfJapanese {
			get { return f_bloodTypeOfJapanese.value; }
			set { f_bloodTypeOfJapanese.value = value; }
		}
		/// <summary>血液型</summary>
		public string bloodTypeOfEnglish {
			get { return f_bloodTypeOfEnglish.value; }
			set { f_bloodTypeOfEnglish.value = value; }
		}
		/// <summary>クラス属性ID</summary>
		public string classTypeID {
			get { return f_classTypeID.value; }
			set { f_classTypeID.value = value; }
		}
		/// <summary>クラス属性</summary>
		public string classType {
			// Read-only and always the Japanese class type text.
			get { return this.classTypeOfJapanese; }
		}
		/// <summary>クラス属性</summary>
		public string classTypeOfJapanese {
			get { return f_classTypeOfJapanese.value; }
			set { f_classTypeOfJapanese.value = value; }
		}
		/// <summary>クラス属性</summary>
		public string classTypeOfEnglish {
			get { return f_classTypeOfEnglish.value; }
			set { f_classTypeOfEnglish.value = value; }
		}

		/// <summary>所属ID</summary>
		public string affiliationID {
			get { return f_affiliationID.value; }
			set { f_affiliationID.value = value; }
		}
		/// <summary>所属</summary>
		public string affiliation {
			// Read-only and always the Japanese affiliation text.
			get { return this.affiliationOfJapanese; }
		}
		/// <summary>所属</summary>
		public string affiliationOfJapanese {
			get { return f_affiliationOfJapanese.value; }
			set { f_affiliationOfJapanese.value = value; }
		}
		/// <summary>所属</summary>
		public string affiliationOfEnglish {
			get { return f_affiliationOfEnglish.value; }
			set { f_affiliationOfEnglish.value = value; }
		}

		/// <summary>卒業</summary>
		public string graduateID {
			get { return f_graduateID.value; }
			set { f_graduateID.value = value; }
		}
		/// <summary>卒業</summary>
		public string graduate {
			// Read-only and always the Japanese graduate text.
			get { return this.graduateOfJapanese; }
		}
		/// <summary>卒業</summary>
		public string graduateOfJapanese {
			get { return f_graduateOfJapanese.value; }
			set { f_graduateOfJapanese.value = value; }
		}
		/// <summary>卒業</summary>
		public string graduateOfEnglish {
			get { return f_graduateOfEnglish.value; }
			set { f_graduateOfEnglish.value = value; }
		}
		
		/// <summary>似顔絵</summary>
		public string picturePath {
			// Portrait file path, stored and returned as given; nothing here loads or checks the
			// file.
			get { return f_picturePath.value; }
			set { f_picturePath.value = value; }
		}
		/// <summary>丸アイコン</summary>
		public string iconPath {
			// Round icon file path, stored and returned as given.
			get { return f_iconPath.value; }
			set { f_iconPath.value = value; }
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
	}
}
