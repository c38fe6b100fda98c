/*
 * Holds one combination record: an ID, a name and a property name, each in ID, Japanese and
 * English form, a sort order, a float power, an int-backed attack range, a target count, a file
 * path, four character IDs and four character layer values. Each settable property forwards to the
 * .value of its own wrapper field.
 */
using UnityEngine;

namespace Evlelia {
	public class CombinationInfo {
		#region Crypt values
		private CryptInt
		f_ID = new CryptInt();
		private CryptString
		f_nameID = new CryptString(),
		f_nameOfJapanese = new CryptString(),
		f_nameOfEnglish = new CryptString(),
		f_propertyNameID = new CryptString(),
		f_propertyNameOfJapanese = new CryptString(),
		f_propertyNameOfEnglish = new CryptString();
		/// <summary>
		/// sortOrder starts at -1, so an unset record reads -1 rather than 0.
		/// </summary>
		private CryptInt
		f_sortOrder = new CryptInt(-1);
		private CryptFloat
		f_power = new CryptFloat(0f);
		private CryptInt
		f_attackRange = new CryptInt(0),
		f_numTarget = new CryptInt(0);
		private CryptString
		f_filePath = new CryptString();
		/// <summary>
		/// characterIDs and characterLayers each have four slots; nothing here links their entries.
		/// </summary>
		private CryptArray<CryptInt, int>
		f_characterIDs = new CryptArray<CryptInt, int>(4),
		f_characterLayers = new CryptArray<CryptInt, int>(4);
		#endregion
		
		public CombinationInfo () {}
		
		#region Accessor
		public int ID { set { f_ID.value = value; } get { return f_ID.value; } }
		public string nameID { set { f_nameID.value = value; } get { return f_nameID.value; } }
		/// <summary>
		/// name and propertyName forward to the Japanese strings and have no setters.
		/// </summary>
		public string name { get { return nameOfJapanese; } }
		public string nameOfJapanese { set { f_nameOfJapanese.value = value; } get { return f_nameOfJapanese.value; } }
		public string nameOfEnglish { set { f_nameOfEnglish.value = value; } get { return f_nameOfEnglish.value; } }
		public string propertyNameID { set { f_propertyNameID.value = value; } get { return f_propertyNameID.value; } }
		public string propertyName { get { return propertyNameOfJapanese; } }
		public string propertyNameOfJapanese { set { f_propertyNameOfJapanese.value = value; } get { return f_propertyNameOfJapanese.value; } }
		public string propertyNameOfEnglish { set { f_propertyNameOfEnglish.value = value; } get { return f_propertyNameOfEnglish.value; } }
		public int sortOrder { set { f_sortOrder.value = value; } get { return f_sortOrder.value; } }
		public float power { set { f_power.value = value; } get { return f_power.value; } }
		/// <summary>
		/// The int is cast back unchecked, so an unlisted number yields an undefined
		/// Define.AttackRange value.
		/// </summary>
		public Define.AttackRange attackRange { set { f_attackRange.value = (int)value; } get { return (Define.AttackRange)f_attackRange.value; } }
		public int numTarget { set { f_numTarget.value = value; } get { return f_numTarget.value; } }
		public CryptArray<CryptInt, int> characterIDs { get { return f_characterIDs; } }
		public CryptArray<CryptInt, int> characterLayers { get { return f_characterLayers; } }
		public string filePath { set { f_filePath.value = value; } get { return f_filePath.value; } }
		#endregion
	}
}
