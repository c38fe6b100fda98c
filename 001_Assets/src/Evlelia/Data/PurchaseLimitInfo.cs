/*
 * Holds one purchase limit rule: two year bounds, moreYeadsOld and lessYeadsOld, and a limit
 * value. All three start at an explicit 0 and are stored as given.
 */
namespace Evlelia {
	/// <summary>購入制限情報</summary>
	public class PurchaseLimitInfo {
		CryptInt	f_moreYeadsOld		= new CryptInt(0);			// 年以上
		CryptInt	f_lessYeadsOld		= new CryptInt(0);			// 年未満

		/// <summary>
		/// The class only holds these integers; any ordering between the two bounds, and how the
		/// limit is applied, is up to the caller.
		/// </summary>
		CryptInt	f_limit				= new CryptInt(0);			// 制限

//--------------------------------------------------------------------------------
		/// <summary>年以上</summary>
		public int moreYeadsOld {
			get { return f_moreYeadsOld.value; }
			set { f_moreYeadsOld.value = value; }
		}
		/// <summary>年未満</summary>
		public int lessYeadsOld {
			get { return f_lessYeadsOld.value; }
			set { f_lessYeadsOld.value = value; }
		}
		/// <summary>制限</summary>
		public int limit {
			get { return f_limit.value; }
			set { f_limit.value = value; }
		}
	}
}
