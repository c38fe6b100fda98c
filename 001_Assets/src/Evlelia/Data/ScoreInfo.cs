/*
 * Holds one score entry: a score type stored as an int and cast on access, a detail text, a point
 * value and a flag for showing a count. Each property reads or writes its field's value.
 */
namespace Evlelia {
	/// <summary>スコア情報</summary>
	public class ScoreInfo {
		CryptInt	f_type		= default(CryptInt);			// 種別
		CryptString	f_detailText= default(CryptString);			// 詳細テキスト
		CryptInt	f_point		= default(CryptInt);			// ポイント
		CryptBool	f_numShown	= default(CryptBool);			// 数表示(4個以上)					*v5.9.1:スコア変更

//--------------------------------------------------------------------------------
		/// <summary>種別</summary>
		public Define.ScoreType type {
			// Unchecked int-to-ScoreType cast, so an undefined value comes back as its raw number
			// instead of throwing.
			get { return (Define.ScoreType)f_type.value; }
			set { f_type.value = (int)value; }
		}
		/// <summary>詳細テキスト</summary>
		public string detailText {
			get { return f_detailText.value; }
			set { f_detailText.value = value; }
		}
		/// <summary>ポイント</summary>
		public int point {
			get { return f_point.value; }
			set { f_point.value = value; }
		}
		/// <summary>数表示(4個以上)</summary>
		public bool numShown {
			get { return f_numShown.value; }
			set { f_numShown.value = value; }
		}
	}
}
