/*
 * Plain data holder for one friend entry, used as the element type of the friend list replies.
 * Each value is kept in a CryptInt, CryptLong or CryptString wrapper and exposed through a plain
 * int, long or string property whose getter and setter pass straight through the wrapper's value
 * member. The class has no methods, so it checks nothing: it holds whatever the deserializer or
 * caller assigns.
 */
namespace Evlelia.Api
{
	public class Friend
	{
		private CryptInt f_code = new CryptInt();
		public int code {
			get {
				return this.f_code.value;
			}
			set {
				this.f_code.value = value;
			}
		}

		private CryptString f_name = new CryptString();
		public string name {
			get {
				return this.f_name.value;
			}
			set {
				this.f_name.value = value;
			}
		}

		private CryptInt f_playerExp = new CryptInt();
		public int playerExp {
			get {
				return this.f_playerExp.value;
			}
			set {
				this.f_playerExp.value = value;
			}
		}

		private CryptInt f_mstCharaId = new CryptInt();
		public int mstCharaId {
			get {
				return this.f_mstCharaId.value;
			}
			set {
				this.f_mstCharaId.value = value;
			}
		}

		private CryptInt f_levelcap = new CryptInt();
		public int levelcap {
			get {
				return this.f_levelcap.value;
			}
			set {
				this.f_levelcap.value = value;
			}
		}

		private CryptInt f_exp = new CryptInt();
		public int exp {
			get {
				return this.f_exp.value;
			}
			set {
				this.f_exp.value = value;
			}
		}

		/// <summary>
		/// lastLoginDt and sendGutsDt are 64-bit values held in CryptLong, unlike the int fields
		/// above.
		/// </summary>
		private CryptLong f_lastLoginDt = new CryptLong();
		public long lastLoginDt {
			get {
				return this.f_lastLoginDt.value;
			}
			set {
				this.f_lastLoginDt.value = value;
			}
		}

		private CryptLong f_sendGutsDt = new CryptLong();
		public long sendGutsDt {
			get {
				return this.f_sendGutsDt.value;
			}
			set {
				this.f_sendGutsDt.value = value;
			}
		}

		// フレンド状態
		private CryptString f_status = new CryptString();
		public string status {
			get {
				return this.f_status.value;
			}
			set {
				this.f_status.value = value;
			}
		}

	}
}
