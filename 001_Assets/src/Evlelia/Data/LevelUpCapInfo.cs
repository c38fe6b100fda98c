/*
 * Holds a level cap and a Crypt array of per-genre maximum levels. The level cap starts at an
 * explicit 0.
 */
namespace Evlelia {
	/// <summary>アクション属性の上限</summary>
	public class LevelUpCapInfo {
		CryptInt		f_levelCap		= new CryptInt(0);								// レベル上限								*v7.1.2:育成上限UP
		CryptArray< CryptInt, int >	f_maxlevels	= new CryptArray< CryptInt, int >( 5 );	// アクション攻撃のレベル
//--------------------------------------------------------------------------------

		/// <summary>レベル上限</summary>
		public int levelCap {
			get { return f_levelCap.value; }
			set { f_levelCap.value = value; }
		}

		/// <summary>ジャンルごとのレベル限界値</summary>
		public CryptArray< CryptInt, int > maxlevels {
			// Returns the same array instance each time, so callers change limits in place rather
			// than replacing it.
			get { return f_maxlevels; }
		}
	}
}
