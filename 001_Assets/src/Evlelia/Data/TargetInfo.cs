/*
 * Holds the master data of one battle target: hit points, weapon and attribute settings, attack
 * stats, active and passive skill data, attack timing, collider size, body and type enums, item
 * drop tables, sounds, fly values and resource paths. Each value sits in a CryptInt, CryptFloat,
 * CryptBool, CryptString or CryptArray field that callers reach only through a property. Enum
 * properties store int casts with no range check. Most ints start at 0, but weaponType and
 * attribute start at -1 and weaponProperty at 1, so an unset record reads back those values.
 */
using UnityEngine;
using System;

namespace Evlelia
{
	public class TargetInfo
	{
		/// <summary>
		/// The size argument passed to all five drop arrays below. Changing it changes every one of
		/// them together, keeping the same count across types, IDs, amounts, probabilities and
		/// treasure box types.
		/// </summary>
		static private readonly int DROP_ITEM_MAX = 3;

		CryptInt f_ID = new CryptInt(0);
		public int ID
		{
			set { f_ID.value = value; }
			get { return f_ID.value; }
		}

		CryptString f_name = new CryptString();
		public string name
		{
			set { f_name.value = value; }
			get { return f_name.value; }
		}

		CryptInt f_hitPoint = new CryptInt(0);
		public int hitPoint
		{
			set { f_hitPoint.value = value; }
			get { return f_hitPoint.value; }
		}

		CryptInt f_trajectoryType = new CryptInt(0);
		public Define.TrajectoryType trajectoryType
		{
			set { f_trajectoryType.value = (int)value; }
			get { return (Define.TrajectoryType)f_trajectoryType.value; }
		}

		/// <summary>
		/// Starts at -1, so until it is set the getter returns (Define.WeaponType)(-1), not
		/// whatever enum value is 0.
		/// </summary>
		CryptInt f_weaponType = new CryptInt(-1);
		public Define.WeaponType weaponType
		{
			set { f_weaponType.value = (int)value; }
			get { return (Define.WeaponType)f_weaponType.value; }
		}

		/// <summary>
		/// Starts at 1 rather than 0, so an unset record reads weaponProperty as
		/// (Define.WeaponProperty)1.
		/// </summary>
		CryptInt f_weaponProperty = new CryptInt(1);
		public Define.WeaponProperty weaponProperty
		{
			set { f_weaponProperty.value = (int)value; }
			get { return (Define.WeaponProperty)f_weaponProperty.value; }
		}

		/// <summary>
		/// weaponDistanceX and weaponDistanceY are two separate ints rather than a vector. Each is
		/// set and read on its own.
		/// </summary>
		CryptInt f_weaponDistanceX = new CryptInt(0);
		public int weaponDistanceX
		{
			set { f_weaponDistanceX.value = value; }
			get { return f_weaponDistanceX.value; }
		}

		CryptInt f_weaponDistanceY = new CryptInt(0);
		public int weaponDistanceY
		{
			set { f_weaponDistanceY.value = value; }
			get { return f_weaponDistanceY.value; }
		}

		/// <summary>
		/// Starts at -1, like weaponType, so an unset attribute reads back as
		/// (Define.Attribute)(-1).
		/// </summary>
		CryptInt f_attribute = new CryptInt(-1);
		public Define.Attribute attribute
		{
			set { f_attribute.value = (int)value; }
			get { return (Define.Attribute)f_attribute.value; }
		}

		CryptInt f_attackPoint = new CryptInt(0);
		public int attackPoint
		{
			set { f_attackPoint.value = value; }
			get { return f_attackPoint.value; }
		}

		CryptInt f_defensePoint = new CryptInt(0);
		public int defensePoint
		{
			set { f_defensePoint.value = value; }
			get { return f_defensePoint.value; }
		}

		/// <summary>
		/// A plain int. The property applies no range, so a value above 100 or below 0 is stored
		/// and returned unchanged.
		/// </summary>
		CryptInt f_criticalProbability = new CryptInt(0);
		public int criticalProbability
		{
			set { f_criticalProbability.value = value; }
			get { return f_criticalProbability.value; }
		}

		/// <summary>
		/// The kind of active skill is decided only by this enum. activeSkillParam carries a single
		/// int for it, while the name, detail and effect number are stored alongside.
		/// </summary>
		CryptInt f_activeSkill = new CryptInt(0);
		public Define.ActiveSkill activeSkill
		{
			set { f_activeSkill.value = (int)value; }
			get { return (Define.ActiveSkill)f_activeSkill.value; }
		}
		
		CryptInt f_activeSkillParam = new CryptInt(0);
		public int activeSkillParam
		{
			set { f_activeSkillParam.value = value; }
			get { return f_activeSkillParam.value; }
		}
		
		CryptString f_activeSkillName = new CryptString();
		public string activeSkillName
		{
			set { f_activeSkillName.value = value; }
			get { return f_activeSkillName.value; }
		}
		
		CryptString f_activeSkillDetail = new CryptString();
		public string activeSkillDetail
		{
			set { f_activeSkillDetail.value = value; }
			get { return f_activeSkillDetail.value; }
		}
		
		CryptInt f_activeSkillEffectNumber = new CryptInt(0);
		public int activeSkillEffectNumber
		{
			set { f_activeSkillEffectNumber.value = value; }
			get { return f_activeSkillEffectNumber.value; }
		}
		
		/// <summary>
		/// Explicitly built as false, so activeSkillCutinShown reads false until a caller sets it.
		/// </summary>
		CryptBool f_activeSkillCutinShown = new CryptBool(false);
		public bool activeSkillCutinShown
		{
			set { f_activeSkillCutinShown.value = value; }
			get { return f_activeSkillCutinShown.value; }
		}

		/// <summary>
		/// Unlike the active skill's single param, the passive skill takes its parameters from the
		/// two-entry passiveSkillParams array.
		/// </summary>
		CryptInt f_passiveSkill = new CryptInt(0);
		public Define.PassiveSkill passiveSkill
		{
			set { f_passiveSkill.value = (int)value; }
			get { return (Define.PassiveSkill)f_passiveSkill.value; }
		}

		/// <summary>
		/// Constructed with 2. It is getter-only, so both params are written into this instance.
		/// </summary>
		CryptArray<CryptInt, int> f_passiveSkillParams = new CryptArray<CryptInt, int>(2);
		public CryptArray<CryptInt, int> passiveSkillParams
		{
			get { return f_passiveSkillParams; }
		}

		CryptString f_passiveSkillName = new CryptString();
		public string passiveSkillName
		{
			set { f_passiveSkillName.value = value; }
			get { return f_passiveSkillName.value; }
		}
			
		CryptString f_passiveSkillDetail = new CryptString();
		public string passiveSkillDetail
		{
			set { f_passiveSkillDetail.value = value; }
			get { return f_passiveSkillDetail.value; }
		}

		/// <summary>
		/// attackPatternParam below reads and writes the field f_attackPattenParam, so that field
		/// is the storage for this pattern's parameter.
		/// </summary>
		CryptInt f_attackPattern = new CryptInt(0);
		public Define.TargetAttackPattern attackPattern
		{
			set { f_attackPattern.value = (int)value; }
			get { return (Define.TargetAttackPattern)f_attackPattern.value; }
		}

		CryptInt f_attackPattenParam = new CryptInt(0);
		public int attackPatternParam
		{
			set { f_attackPattenParam.value = value; }
			get { return f_attackPattenParam.value; }
		}

		/// <summary>
		/// numAttackRecastTurn and maxAttackUsed are plain ints. The properties enforce no lower or
		/// upper bound, so 0 or a negative value is stored as given.
		/// </summary>
		CryptInt f_numAttackRecastTurn = new CryptInt(0);
		public int numAttackRecastTurn
		{
			set { f_numAttackRecastTurn.value = value; }
			get { return f_numAttackRecastTurn.value; }
		}

		CryptInt f_maxAttackUsed = new CryptInt(0);
		public int maxAttackUsed
		{
			set { f_maxAttackUsed.value = value; }
			get { return f_maxAttackUsed.value; }
		}

		/// <summary>
		/// colliderWidth and colliderHeight both start at 0.0f and are stored as floats with no
		/// check against negative sizes.
		/// </summary>
		CryptFloat f_colliderWidth = new CryptFloat(0.0f);
		public float colliderWidth
		{
			set { f_colliderWidth.value = value; }
			get { return f_colliderWidth.value; }
		}
		
		CryptFloat f_colliderHeight = new CryptFloat(0.0f);
		public float colliderHeight
		{
			set { f_colliderHeight.value = value; }
			get { return f_colliderHeight.value; }
		}

		CryptInt f_bodyType = new CryptInt(0);
		public Define.BodyType bodyType
		{
			set { f_bodyType.value = (int)value; }
			get { return (Define.BodyType)f_bodyType.value; }
		}

		CryptInt f_type = new CryptInt(0);
		public Define.TargetType type
		{
			set { f_type.value = (int)value; }
			get { return (Define.TargetType)f_type.value; }
		}

		CryptInt f_habitation = new CryptInt(0);
		public Define.TargetHabitation habitation
		{
			set { f_habitation.value = (int)value; }
			get { return (Define.TargetHabitation)f_habitation.value; }
		}

		/// <summary>
		/// Built with no argument, unlike f_activeSkillCutinShown, which passes false explicitly.
		/// </summary>
		CryptBool f_boss = new CryptBool();
		public bool boss
		{
			set { f_boss.value = value; }
			get { return f_boss.value; }
		}

		/// <summary>
		/// Constructed with DROP_ITEM_MAX (3). Like the other four drop arrays, it is getter-only
		/// and filled in place.
		/// </summary>
		CryptArray<CryptInt, int> f_dropItemTypes = new CryptArray<CryptInt, int>(DROP_ITEM_MAX);
		public CryptArray<CryptInt, int> dropItemTypes
		{
			get { return f_dropItemTypes; }
		}

		CryptArray<CryptInt, int> f_dropItemIDs = new CryptArray<CryptInt, int>(DROP_ITEM_MAX);
		public CryptArray<CryptInt, int> dropItemIDs
		{
			get { return f_dropItemIDs; }
		}

		CryptArray<CryptInt, int> f_numDropItems = new CryptArray<CryptInt, int>(DROP_ITEM_MAX);
		public CryptArray<CryptInt, int> numDropItems
		{
			get { return f_numDropItems; }
		}

		/// <summary>
		/// Holds one int per drop slot. Nothing here checks that entries stay within a range or sum
		/// to any total.
		/// </summary>
		CryptArray<CryptInt, int> f_dropItemProbabilities = new CryptArray<CryptInt, int>(DROP_ITEM_MAX);
		public CryptArray<CryptInt, int> dropItemProbabilities
		{
			get { return f_dropItemProbabilities; }
		}

		/// <summary>
		/// The fifth array sized by DROP_ITEM_MAX, so it has the same entry count as the other drop
		/// arrays.
		/// </summary>
		CryptArray<CryptInt, int> f_treasureBoxTypes = new CryptArray<CryptInt, int>(DROP_ITEM_MAX);
		public CryptArray<CryptInt, int> treasureBoxTypes
		{
			get { return f_treasureBoxTypes; }
		}

		CryptString f_missSoundName = new CryptString();
		public string missSoundName
		{
			set { f_missSoundName.value = value; }
			get { return f_missSoundName.value; }
		}

		CryptString f_faintSoundName = new CryptString();
		public string faintSoundName
		{
			set { f_faintSoundName.value = value; }
			get { return f_faintSoundName.value; }
		}

		/// <summary>
		/// flyVectorX, flyVectorY, flyDistance and flyMagnification are four separate floats built
		/// with no constructor argument. Nothing here combines or normalises them.
		/// </summary>
		CryptFloat f_flyVectorX = new CryptFloat();
		public float flyVectorX
		{
			set { f_flyVectorX.value = value; }
			get { return f_flyVectorX.value; }
		}

		CryptFloat f_flyVectorY = new CryptFloat();
		public float flyVectorY
		{
			set { f_flyVectorY.value = value; }
			get { return f_flyVectorY.value; }
		}

		CryptFloat f_flyDistance = new CryptFloat();
		public float flyDistance
		{
			set { f_flyDistance.value = value; }
			get { return f_flyDistance.value; }
		}

		CryptFloat f_flyMagnification = new CryptFloat();
		public float flyMagnification
		{
			set { f_flyMagnification.value = value; }
			get { return f_flyMagnification.value; }
		}

		/// <summary>
		/// attackCountDownMin and attackCountDownMax are stored independently, with no check that
		/// the minimum is not above the maximum.
		/// </summary>
		CryptInt f_attackCountDownMin = new CryptInt();
		public int attackCountDownMin
		{
			set { f_attackCountDownMin.value = value; }
			get { return f_attackCountDownMin.value; }
		}

		CryptInt f_attackCountDownMax = new CryptInt();
		public int attackCountDownMax
		{
			set { f_attackCountDownMax.value = value; }
			get { return f_attackCountDownMax.value; }
		}

		/// <summary>
		/// gameFilePath, cutinFilePath and prefabName are kept as given. No path or name format is
		/// checked here.
		/// </summary>
		CryptString f_gameFilePath = new CryptString();
		public string gameFilePath
		{
			set { f_gameFilePath.value = value; }
			get { return f_gameFilePath.value; }
		}
		
		CryptString f_cutinFilePath = new CryptString();
		public string cutinFilePath
		{
			set { f_cutinFilePath.value = value; }
			get { return f_cutinFilePath.value; }
		}

		CryptString f_prefabName = new CryptString();
		public string prefabName
		{
			set { f_prefabName.value = value; }
			get { return f_prefabName.value; }
		}

		/// <summary>
		/// imageRotate, knockBackEnabled and wigEnabled use CryptBool with no constructor argument.
		/// </summary>
		CryptBool f_imageRotate = new CryptBool();
		public bool imageRotate
		{
			set { f_imageRotate.value = value; }
			get { return f_imageRotate.value; }
		}
		
		CryptBool f_knockBackEnabled = new CryptBool();
		public bool knockBackEnabled
		{
			set { f_knockBackEnabled.value = value; }
			get { return f_knockBackEnabled.value; }
		}
		
		CryptBool f_wigEnabled = new CryptBool();
		public bool wigEnabled
		{
			set { f_wigEnabled.value = value; }
			get { return f_wigEnabled.value; }
		}
	}
}
