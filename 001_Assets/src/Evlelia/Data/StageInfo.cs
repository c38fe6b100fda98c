/*
 * Holds one stage's master data: numeric settings, enum-typed rules, resource names and small
 * fixed-size arrays. Each scalar sits in a private CryptInt or CryptString field, and callers
 * reach it only through a property that reads or writes that wrapper's value. Callers therefore
 * see plain int, string or enum values. Enum properties store the enum cast to int and cast it
 * back on read. The casts do no range check, so any int set here comes back as that enum type.
 * Array properties hand out the wrapper instance itself and have no setter, so callers fill the
 * existing array in place.
 */
using UnityEngine;

namespace Evlelia
{
	public class StageInfo
	{
		CryptInt f_ID = new CryptInt(0);
		public int ID
		{
			set { f_ID.value = value; }
			get { return f_ID.value; }
		}

		CryptInt f_areaID = new CryptInt(0);
		public int areaID
		{
			set { f_areaID.value = value; }
			get { return f_areaID.value; }
		}

		CryptInt f_stageNo = new CryptInt(0);
		public int stageNo
		{
			set { f_stageNo.value = value; }
			get { return f_stageNo.value; }
		}

		CryptInt f_useStamina = new CryptInt(0);
		public int useStamina
		{
			set { f_useStamina.value = value; }
			get { return f_useStamina.value; }
		}

		CryptInt f_numRequiredStars = new CryptInt(0);
		public int numRequiredStars
		{
			set { f_numRequiredStars.value = value; }
			get { return f_numRequiredStars.value; }
		}

		CryptInt f_numWaves = new CryptInt(0);
		public int numWaves
		{
			set { f_numWaves.value = value; }
			get { return f_numWaves.value; }
		}

		CryptInt f_bossWaveNumber = new CryptInt(0);
		public int bossWaveNumber
		{
			set { f_bossWaveNumber.value = value; }
			get { return f_bossWaveNumber.value; }
		}

		CryptInt f_direction = new CryptInt(0);
		public int direction
		{
			set { f_direction.value = value; }
			get { return f_direction.value; }
		}

		CryptInt f_playerExp = new CryptInt(0);
		public int playerExp
		{
			set { f_playerExp.value = value; }
			get { return f_playerExp.value; }
		}

		CryptInt f_characterExp = new CryptInt(0);
		public int characterExp
		{
			set { f_characterExp.value = value; }
			get { return f_characterExp.value; }
		}

		CryptInt f_coin = new CryptInt(0);
		public int coin
		{
			set { f_coin.value = value; }
			get { return f_coin.value; }
		}

		CryptInt f_recommendLevel = new CryptInt(0);
		public int recommendLevel
		{
			set { f_recommendLevel.value = value; }
			get { return f_recommendLevel.value; }
		}

		/// <summary>
		/// Constructed with 4. The getter returns the same instance on every call, so writes
		/// through it change this stage's stored flags.
		/// </summary>
		CryptArray<CryptBool, bool> f_appearanceAttributes = new CryptArray<CryptBool, bool>(4);
		public CryptArray<CryptBool, bool> appearanceAttributes
		{
			get { return f_appearanceAttributes; }
		}

		CryptInt f_limitEffectiveRange = new CryptInt(0);
		public Define.EffectiveRange limitEffectiveRange
		{
			set { f_limitEffectiveRange.value = (int)value; }
			get { return (Define.EffectiveRange)f_limitEffectiveRange.value; }
		}

		CryptInt f_limitID = new CryptInt(0);
		public int limitID
		{
			set { f_limitID.value = value; }
			get { return f_limitID.value; }
		}

		CryptInt f_gameClearType = new CryptInt(0);
		public Define.GameClearType gameClearType
		{
			set { f_gameClearType.value = (int)value; }
			get { return (Define.GameClearType)f_gameClearType.value; }
		}

		CryptInt f_missionResetTiming = new CryptInt(0);
		public Define.MissionResetTiming missionResetTiming
		{
			set { f_missionResetTiming.value = (int)value; }
			get { return (Define.MissionResetTiming)f_missionResetTiming.value; }
		}

		/// <summary>
		/// Starts at -1 rather than the 0 used by the other ints. Until it is set, the getter
		/// returns (Define.StageType)(-1), not whatever enum value is 0.
		/// </summary>
		CryptInt f_type = new CryptInt(-1);
		public Define.StageType type
		{
			set { f_type.value = (int)value; }
			get { return (Define.StageType)f_type.value; }
		}

		CryptString f_bgmName = new CryptString();
		public string bgmName
		{
			set { f_bgmName.value = value; }
			get { return f_bgmName.value; }
		}

		/// <summary>
		/// Constructed with 4. It is getter-only, so this instance stays attached to the stage for
		/// its whole life.
		/// </summary>
		CryptArray<CryptString, string> f_eventFileNames = new CryptArray<CryptString, string>(4);
		public CryptArray<CryptString, string> eventFileNames
		{
			get { return f_eventFileNames; }
		}

		CryptString f_stageNoSpriteName = new CryptString();
		public string stageNoSpriteName
		{
			set { f_stageNoSpriteName.value = value; }
			get { return f_stageNoSpriteName.value; }
		}

		/// <summary>
		/// Constructed with 2, the smallest of this class's arrays. Callers fill it through the
		/// returned instance.
		/// </summary>
		CryptArray<CryptString, string> f_stageIconSpriteNames = new CryptArray<CryptString, string>(2);
		public CryptArray<CryptString, string> stageIconSpriteNames
		{
			get { return f_stageIconSpriteNames; }
		}

		CryptString f_missionStampName = new CryptString();
		public string missionStampName
		{
			set { f_missionStampName.value = value; }
			get { return f_missionStampName.value; }
		}

		/// <summary>
		/// Constructed with 4, the same count as eventFileNames and appearanceAttributes. Nothing
		/// here ties these arrays' indices to each other.
		/// </summary>
		CryptArray<CryptInt, int> f_expMagnifications = new CryptArray<CryptInt, int>(4);
		public CryptArray<CryptInt, int> expMagnifications
		{
			get { return f_expMagnifications; }
		}
	}
}
