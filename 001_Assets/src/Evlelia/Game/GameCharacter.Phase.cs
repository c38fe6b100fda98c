namespace Evlelia
{
	///<summary>
	///(ja)ゲームキャラクター：他のファイルがフェーズに付けている名前
	///</summary>
	public partial class GameCharacter
	{
		private const int PHASE_NONE = PHASE_IDLE;									// (ja)待機
		private const int PHASE_SKILL_DO = PHASE_SKILL;								// (ja)スキル
		private const int PHASE_COMBINATION_SKILL_DO = PHASE_COMBINATION_SKILL;		// (ja)複合スキル

		///<summary>(ja)フェーズ（名前で）</summary>
		private static class PHASE
		{
			public const int STOP = PHASE_IDLE;				// (ja)止まっている（待機）
			public const int AIM = PHASE_AIM;				// (ja)狙う
			public const int ATTACK = PHASE_ATTACK;			// (ja)攻撃
			public const int DEAD = PHASE_DEFEAT;			// (ja)撃破
			public const int TRUN = PHASE_CUTIN;			// (ja)カットイン（手番）
			public const int HELPER = PHASE_SKILL;			// (ja)助っ人のスキル
			public const int SHOT_LOCUS_END = PHASE_FALL;	// (ja)軌跡の終わり（落下）
		}

		///<summary>(ja)フェーズ（列挙で）</summary>
		private enum ePhase
		{
			IDLE = PHASE_IDLE,		// (ja)待機
			PULL = PHASE_AIM,		// (ja)引っぱる（狙う）
		}

		///<summary>(ja)スキルのフェーズ（値は PHASE_SKILL か PHASE_COMBINATION_SKILL）</summary>
		private enum eSkillPhase
		{
			TYPE_NONE = -1,			// (ja)なし
		}
	}
}
