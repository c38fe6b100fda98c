/*
 * Holds one category record: two IDs, a name ID with Japanese and English names, a category
 * number, a hierarchy level, a child ID and two sprite names. Each settable property maps to the
 * .value of one wrapper field.
 */
using UnityEngine;

namespace Evlelia {
	public class CategoryInfo {
		#region Crypt values
		private CryptInt
		f_ID = new CryptInt();
		private CryptString
		f_nameID = new CryptString(),
		f_nameOfJapanese = new CryptString(),
		f_nameOfEnglish = new CryptString();
		private CryptInt
		f_categoryID = new CryptInt(),
		f_categoryNumber = new CryptInt(),
		f_hierarchy = new CryptInt(),
		f_childID = new CryptInt();
		private CryptString
		f_spriteName = new CryptString(),
		f_titleSpriteName = new CryptString();
		#endregion
		
		public CategoryInfo () {}
		
		#region Accessor
		/// <summary>
		/// ID and categoryID are separate fields; setting one does not change the other.
		/// </summary>
		public int ID { set { f_ID.value = value; } get { return f_ID.value; } }
		public int categoryID { set { f_categoryID.value = value; } get { return f_categoryID.value; } }
		public int categoryNumber { set { f_categoryNumber.value = value; } get { return f_categoryNumber.value; } }
		public string nameID { set { f_nameID.value = value; } get { return f_nameID.value; } }
		/// <summary>
		/// name has no field of its own and forwards to nameOfJapanese, so it returns the Japanese
		/// name whatever nameOfEnglish holds, and it cannot be set.
		/// </summary>
		public string name { get { return nameOfJapanese; } }
		public string nameOfJapanese { set { f_nameOfJapanese.value = value; } get { return f_nameOfJapanese.value; } }
		public string nameOfEnglish { set { f_nameOfEnglish.value = value; } get { return f_nameOfEnglish.value; } }
		public int hierarchy { set { f_hierarchy.value = value; } get { return f_hierarchy.value; } }
		public int childID { set { f_childID.value = value; } get { return f_childID.value; } }
		public string spriteName { set { f_spriteName.value = value; } get { return f_spriteName.value; } }
		public string titleSpriteName { set { f_titleSpriteName.value = value; } get { return f_titleSpriteName.value; } }
		#endregion
	}
}
