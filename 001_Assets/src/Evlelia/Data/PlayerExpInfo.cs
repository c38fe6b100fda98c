/*
 * Holds the values tied to one player level: the level itself, the total experience, the total
 * stamina, and the stamina, gold and coin reward amounts. Each property reads or writes its
 * field's value with no checks or derived values.
 */
namespace Evlelia {
	public class PlayerExpInfo {
		/// <summary>
		/// All six fields start from an explicit 0, so a fresh instance reads 0 everywhere until
		/// filled.
		/// </summary>
		CryptInt	f_level						= new CryptInt(0);			// レベル
		CryptInt	f_numOfTotalExps			= new CryptInt(0);			// 合算経験値
		CryptInt	f_numOfTotalStaminas		= new CryptInt(0);			// 合計スタミナ
		CryptInt	f_numOfRewardStaminas		= new CryptInt(0);			// ご褒美用スタミナ数
		CryptInt	f_numOfRewardGolds			= new CryptInt(0);			// ご褒美用ゴールド数
		CryptInt	f_numOfRewardCoins			= new CryptInt(0);			// ご褒美用コイン数


//--------------------------------------------------------------------------------
		/// <summary>レベル</summary>
		public int level {
			get { return f_level.value; }
			set { f_level.value = value; }
		}
		/// <summary>合算経験値</summary>
		public int numOfTotalExps {
			get { return f_numOfTotalExps.value; }
			set {f_numOfTotalExps.value = value; }
		}
		/// <summary>合計スタミナ</summary>
		public int numOfTotalStaminas {
			get { return f_numOfTotalStaminas.value; }
			set { f_numOfTotalStaminas.value = value; }
		}
		/// <summary>ご褒美用スタミナ数</summary>
		public int numOfRewardStaminas {
			get { return f_numOfRewardStaminas.value; }
			set { f_numOfRewardStaminas.value = value; }
		}
		/// <summary>ご褒美用ゴールド数</summary>
		public int numOfRewardGolds {
			get { return f_numOfRewardGolds.value; }
			set { f_numOfRewardGolds.value = value; }
		}
		/// <summary>ご褒美用コイン数</summary>
		public int numOfRewardCoins {
			get { return f_numOfRewardCoins.value; }
			set { f_numOfRewardCoins.value = value; }
		}
	}
}
