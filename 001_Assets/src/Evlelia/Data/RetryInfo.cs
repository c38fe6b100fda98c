/*
 * Holds the cost of one retry step: a retry count and the gold and coin amounts it takes. Each
 * property reads or writes its field's value, with no derived values.
 */
namespace Evlelia {
	public class RetryInfo {
		/// <summary>
		/// All three start from default(CryptInt); gold and coin are separate values, and neither
		/// is worked out from the other.
		/// </summary>
		CryptInt		f_numOfRetryGames					= default(CryptInt);			// リトライ数
		CryptInt		f_numOfGolds						= default(CryptInt);			// 消費ゴールド
		CryptInt		f_numOfCoins						= default(CryptInt);			// 消費コイン
//--------------------------------------------------------------------------------
		/// <summary>リトライ数</summary>
		public int numOfRetryGames {
			get { return f_numOfRetryGames.value; }
			set { f_numOfRetryGames.value = value; }
		}
		/// <summary>消費ゴールド</summary>
		public int numOfGolds {
			get { return f_numOfGolds.value; }
			set { f_numOfGolds.value = value; }
		}
		/// <summary>消費コイン</summary>
		public int numOfCoins {
			get { return f_numOfCoins.value; }
			set { f_numOfCoins.value = value; }
		}
	}
}
