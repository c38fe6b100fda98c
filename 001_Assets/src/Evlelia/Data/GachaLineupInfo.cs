/*
 * Holds one gacha lineup: an ID plus a list of ProbabilityInfo entries, each pairing a character
 * ID, an integer weight and a rarity stored as an int and read as Define.Rarity. The generic List
 * import is used for that entry list.
 */
using System.Collections.Generic;

namespace Evlelia {
	public class GachaLineupInfo {
		CryptInt		f_ID					= default(CryptInt);			// ID
		public class ProbabilityInfo {
			CryptInt	f_charaID				= default(CryptInt);			// キャラID
			CryptInt	f_weight				= default(CryptInt);			// 出る確率
			CryptInt	f_rarity				= default(CryptInt);			// レアリティ

			public int charaID {
				get { return f_charaID.value; }
				set { f_charaID.value = value; }
			}
			public Define.Rarity rarity {
				get { return (Define.Rarity)f_rarity.value; }
				set { f_rarity.value = (int)value; }
			}

			public int weight {
				get { return f_weight.value; }
				set { f_weight.value = value; }
			}
		}
		/// <summary>
		/// Public field that starts as an empty list; callers add to it, edit it or replace it
		/// outright, and entries keep the order they were added in.
		/// </summary>
		public List< ProbabilityInfo > probabilityInfos = new List<ProbabilityInfo>();
//--------------------------------------------------------------------------------
		/// <summary>ID</summary>
		public int ID {
			get { return f_ID.value; }
			set { f_ID.value = value; }
		}
	}
}
