/*
 * Holds one reward kind and two icon paths, one for mail and one for daily missions. The kind is
 * stored as an int and cast to Define.RewardType on each read and write.
 */
namespace Evlelia {
	public class RewardIconInfo {
		/// <summary>
		/// Built with 1 rather than 0, so a fresh instance reports (Define.RewardType)1 until a
		/// type is set.
		/// </summary>
		CryptInt		f_rewardType					= new CryptInt(1);			// 種類
		CryptString		f_mailPath						= default(CryptString);		// メールパス
		CryptString		f_dailyMissionPath				= default(CryptString);		// デイリーミッションパス														*v5.4.1:デイリーミッション
//--------------------------------------------------------------------------------
		/// <summary>種類</summary>
		public Define.RewardType rewardType {
			get { return (Define.RewardType)f_rewardType.value; }
			set { f_rewardType.value = (int)value; }
		}
		/// <summary>メールパス</summary>
		public string mailPath {
			get { return f_mailPath.value; }
			set { f_mailPath.value = value; }
		}
		/// <summary>パス																			*v5.4.1:デイリーミッション</summary>
		public string dailyMissionPath {
			get { return f_dailyMissionPath.value; }
			set { f_dailyMissionPath.value = value; }
		}
	}
}
