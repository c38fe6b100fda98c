/*
 * Holds a gimmick's name, the stage it belongs to and two damage amounts, one dealt to a character
 * and one dealt to a target. Each property passes straight through to its field's value.
 */
namespace Evlelia {
	public class GimmickInfo {
		CryptString		f_name						= default(CryptString);		// 名前
		/// <summary>
		/// The stage ID and both damage amounts are built with an explicit 0, while the name starts
		/// from default(CryptString).
		/// </summary>
		CryptInt		f_stageID					= new CryptInt(0);			// ステージID
		CryptInt		f_characterDamagePoint		= new CryptInt(0);			// キャラクターのダメージ量
		CryptInt		f_targetDamagePoint			= new CryptInt(0);			// ターゲットのダメージ量
//--------------------------------------------------------------------------------
		/// <summary>名前</summary>
		public string name {
			get { return f_name.value; }
			set { f_name.value = value; }
		}
		/// <summary>ステージID</summary>
		public int stageID {
			get { return f_stageID.value; }
			set { f_stageID.value = value; }
		}
		/// <summary>キャラクターへのダメージポイント</summary>
		public int characterDamagePoint {
			get { return f_characterDamagePoint.value; }
			set { f_characterDamagePoint.value = value; }
		}
		/// <summary>ターゲットへのダメージポイント</summary>
		public int targetDamagePoint {
			get { return f_targetDamagePoint.value; }
			set { f_targetDamagePoint.value = value; }
		}
	}
}
