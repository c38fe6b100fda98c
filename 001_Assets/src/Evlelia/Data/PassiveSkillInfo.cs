/*
 * Holds one passive skill: its type stored as an int and cast to Define.PassiveSkill on each read,
 * plus a name and a detail string returned as given.
 */
namespace Evlelia {
	/// <summary>パッシブスキル情報</summary>
	public class PassiveSkillInfo {
		CryptInt f_type		= new CryptInt(0);
		CryptString	f_name	= default(CryptString);
		CryptString	f_detail= default(CryptString);

//--------------------------------------------------------------------------------
		/// <summary>種類</summary>
		public Define.PassiveSkill type {
			// Starts from an explicit 0, so a fresh instance reports (Define.PassiveSkill)0 until
			// set.
			get { return (Define.PassiveSkill)f_type.value; }
			set { f_type.value = (int)value; }
		}
		/// <summary>名前</summary>
		public string name {
			get { return f_name.value; }
			set { f_name.value = value; }
		}
		/// <summary>詳細</summary>
		public string detail {
			get { return f_detail.value; }
			set { f_detail.value = value; }
		}
	}
}
