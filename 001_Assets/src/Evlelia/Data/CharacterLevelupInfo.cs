/*
 * Holds level-up data for one level: the experience needed for the next level per evolution stage,
 * and per-level and cumulative increases in attack and hit points, indexed per the field comments
 * by evolution stage together with how many times the maximum was reached. Each array property
 * returns its fixed-size array field, and level is the only settable value.
 */
using UnityEngine;

namespace Evlelia {
	/// <summary>
	/// エンティティ - キャラクターのレベルアップ情報.
	/// </summary>
	public class CharacterLevelupInfo {
		#region Crypt values
		/// <summary>
		/// レベル.
		/// </summary>
		private CryptInt f_level = new CryptInt(0);
		/// <summary>
		/// 次のレベルアップに必要な経験値(配列の添え字は進化段階).
		/// </summary>
		private CryptArray<CryptInt, int> f_needExps = new CryptArray<CryptInt, int>(5);
		/// <summary>
		/// 上昇する攻撃力(配列の添え字は進化段階と最大値の達成カウント).
		/// </summary>
		private CryptArray<CryptInt, int> f_upOffensivePowers  = new CryptArray<CryptInt, int>(15);
		/// <summary>
		/// 上昇する攻撃力の累計(配列の添え字は進化段階と最大値の達成カウント).
		/// </summary>
		private CryptArray<CryptInt, int> f_totalUpOffensivePowers  = new CryptArray<CryptInt, int>(15);
		/// <summary>
		/// 上昇する体力(配列の添え字は進化段階と最大値の達成カウント).
		/// </summary>
		private CryptArray<CryptInt, int> f_upOffensiveHitPoints = new CryptArray<CryptInt, int>(15);
		/// <summary>
		/// 上昇する体力の累計(配列の添え字は進化段階と最大値の達成カウント).
		/// </summary>
		private CryptArray<CryptInt, int> f_totalUpOffensiveHitPoints = new CryptArray<CryptInt, int>(15);
		#endregion


		public CharacterLevelupInfo () {}
		
		#region Accessor
		public int level { set { f_level.value = value; } get { return f_level.value; } }
		/// <summary>
		/// needExps has five slots and each increase array has fifteen; the mapping from stage and
		/// count to a slot is not defined in this class.
		/// </summary>
		public CryptArray<CryptInt, int> needExps { get { return f_needExps; } }
		public CryptArray<CryptInt, int> upOffensivePowers { get { return f_upOffensivePowers; } }
		public CryptArray<CryptInt, int> totalUpOffensivePowers { get { return f_totalUpOffensivePowers; } }
		public CryptArray<CryptInt, int> upOffensiveHitPoints { get { return f_upOffensiveHitPoints; } }
		public CryptArray<CryptInt, int> totalUpOffensiveHitPoints { get { return f_totalUpOffensiveHitPoints; } }
		#endregion
	}
}
