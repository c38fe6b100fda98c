/*
 * Keeps one maximum level per rarity in an array whose length is the count of Define.Rarity names
 * minus one; six names, for example, give five slots.
 */
using UnityEngine;

namespace Evlelia {
	public class CollectionLevelCapInfo {
		#region Crypt values
		/// <summary>
		/// レアリティ毎の最大LVの配列.
		/// </summary>
		private CryptArray<CryptInt, int> f_maxLevelCaps  = new CryptArray<CryptInt, int>(System.Enum.GetNames(typeof(Define.Rarity)).Length - 1);
		#endregion
		
		
		public CollectionLevelCapInfo () {}
		
		#region Accessor
		public CryptArray<CryptInt, int> maxLevelCaps { get { return f_maxLevelCaps; } }
		#endregion
	}
}
