/*
 * Holds one character's master data in wrapper fields: identifiers and sort keys, names in ID,
 * Japanese and English forms, group and committee, weapon details, combat stats, body and clothes
 * data, a passive skill with parameters and text, event passive skills, support count, upgrade ID,
 * collider size, asset file paths and voice numbers. Each scalar property reads or writes one
 * field's .value, and each array is exposed through a getter-only property that returns its field.
 * The unqualified name getters return the Japanese text. A field's start value is found in its
 * declaration group, which follows wrapper type rather than property order.
 */
using System;
using UnityEngine;

namespace Evlelia {
	public class CharacterInfo {
		#region Crypt values
		/// <summary>
		/// ID, characterID and characterIDSortOrder are three independent ints; nothing here
		/// derives one from another, and each starts from the wrapper's parameterless default.
		/// </summary>
		private CryptInt
		f_ID = new CryptInt(),
		f_characterID = new CryptInt(),
		f_characterIDSortOrder = new CryptInt();
		/// <summary>
		/// Two slots; the getter-only property below returns this field and has no setter, so the
		/// array instance cannot be replaced from outside.
		/// </summary>
		private CryptArray<CryptInt, int>
		f_categoryIndexs = new CryptArray<CryptInt, int>(2);
		/// <summary>
		/// Each visible text comes in three forms, a name ID plus Japanese and English strings; the
		/// Japanese one also backs the matching unqualified getter such as eachName, name or
		/// phoneticName.
		/// </summary>
		private CryptString
		f_eachNameID = new CryptString(),
		f_eachNameOfJapanese = new CryptString(),
		f_eachNameOfEnglish = new CryptString(),
		f_nameID = new CryptString(),
		f_nameOfJapanese = new CryptString(),
		f_nameOfEnglish = new CryptString(),
		f_phoneticNameID = new CryptString(),
		f_phoneticNameOfJapanese = new CryptString(),
		f_phoneticNameOfEnglish = new CryptString();
		/// <summary>
		/// group, sortOrder and weaponType start at -1 instead of 0, so a fresh record reports
		/// (Define.Group)(-1) and (Define.WeaponType)(-1) until set, and a test for an unset record
		/// must compare with -1, not 0.
		/// </summary>
		private CryptInt
		f_group = new CryptInt(-1),
		f_collectionNo = new CryptInt(0),
		f_sortOrder = new CryptInt(-1),
		f_committee = new CryptInt(0),
		f_trajectoryType = new CryptInt(0),
		f_weaponType = new CryptInt(-1);
		private CryptString
		f_weaponTypeNameID = new CryptString();
		/// <summary>
		/// weaponProperty starts at 1, the only field here with that start value, so an unset
		/// record reads as (Define.WeaponProperty)1.
		/// </summary>
		private CryptInt
		f_weaponProperty = new CryptInt(1),
		f_weaponDistanceX = new CryptInt(0),
		f_weaponDistanceY = new CryptInt(0);
		/// <summary>
		/// weaponDistanceText is a separate string and is not built from weaponDistanceX and
		/// weaponDistanceY, so changing those leaves it untouched.
		/// </summary>
		private CryptString
		f_weaponDistanceText = new CryptString(),
		f_weaponTypeOfJapanese = new CryptString(),
		f_weaponTypeOfEnglish = new CryptString();
		/// <summary>
		/// attribute and rarity also start at -1, while the numeric stats after them start at 0;
		/// criticalProbability is a plain int with no range check here.
		/// </summary>
		private CryptInt
		f_attribute = new CryptInt(-1),
		f_rarity = new CryptInt(-1),
		f_attackPoint = new CryptInt(0),
		f_criticalProbability = new CryptInt(0),
		f_hitPoint = new CryptInt(0),
		f_recoveryTurn = new CryptInt(0),
		f_bodyType = new CryptInt(0),
		f_weight = new CryptInt(0),
		f_growthType = new CryptInt(0),
		f_clothesType = new CryptInt(0);
		private CryptString
		f_clothesTypeNameID = new CryptString(),
		f_clothesTypeOfJapanese = new CryptString(),
		f_clothesTypeOfEnglish = new CryptString();

		/// <summary>
		/// passiveSkill stores a Define.PassiveSkill as an int, with four int parameters and its
		/// own name and detail strings kept alongside.
		/// </summary>
		private CryptInt
		f_passiveSkill = new CryptInt(0);
		private CryptArray<CryptInt, int>
		f_passiveSkillParams = new CryptArray<CryptInt, int>(4);
		private CryptString
		f_passiveSkillName = new CryptString(),
		f_passiveSkillDetail = new CryptString();

		/// <summary>
		/// eventID starts at -1, so a record never given an event ID reports -1.
		/// </summary>
		private CryptInt
		f_eventID = new CryptInt(-1);
		/// <summary>
		/// Event passive skills use two skill slots, six parameter slots and two name slots; the
		/// arrays are independent, and no index mapping between them is enforced here.
		/// </summary>
		private CryptArray<CryptInt, int>
		f_eventPassiveSkills = new CryptArray<CryptInt, int>(2),
		f_eventPassiveSkillParams = new CryptArray<CryptInt, int>(6);
		private CryptArray<CryptString, string>
		f_eventPassiveSkillNames = new CryptArray<CryptString, string>(2);
		private CryptInt
		f_numSupport = new CryptInt(0),
		f_upgradeID = new CryptInt(0);
		
		/// <summary>
		/// Collider width and height are floats that start at 0f; nothing here keeps them positive.
		/// </summary>
		private CryptFloat
		f_colliderWidth = new CryptFloat(0f),
		f_colliderHeight = new CryptFloat(0f);
		
		/// <summary>
		/// Asset paths are plain strings, one each for game, menu, mini character, icon, cut-in,
		/// gacha, boat stage, home menu and whole body; none is checked or loaded here.
		/// </summary>
		private CryptString
		f_gameFilePath = new CryptString(),
		f_menuFilePath = new CryptString(),
		f_miniCharaFilePath = new CryptString(),
		f_iconFilePath = new CryptString(),
		f_cutinFilePath = new CryptString(),
		f_gachaFilePath = new CryptString(),
		f_gameBoatStageFilePath = new CryptString(),
		f_homeMenuFilePath = new CryptString(),
		f_wholeBodyFilePath = new CryptString();
		/// <summary>
		/// Three event file path slots, separate from the single-path fields above.
		/// </summary>
		private CryptArray<CryptString, string>
		f_eventFilePaths = new CryptArray<CryptString, string>(3);
		private CryptInt
		f_voiceNoOfGame = new CryptInt(),
		f_voiceNoOfMenu = new CryptInt();
		#endregion
		
		public CharacterInfo () {}
		
		#region Accessor
		public int ID { set { f_ID.value = value; } get { return f_ID.value; } }
		public int characterID { set { f_characterID.value = value; } get { return f_characterID.value; } }
		public int characterIDSortOrder { set { f_characterIDSortOrder.value = value; } get { return f_characterIDSortOrder.value; } }
		public CryptArray<CryptInt, int> categoryIndexs { get { return f_categoryIndexs; } }
		public string eachNameID { set { f_eachNameID.value = value; } get { return f_eachNameID.value; } }
		/// <summary>
		/// eachName, name, phoneticName, weaponTypeName and clothesTypeName each forward to their
		/// Japanese property and have no setter, so they never return the English text.
		/// </summary>
		public string eachName { get { return eachNameOfJapanese; } }
		public string eachNameOfJapanese { set { f_eachNameOfJapanese.value = value; } get { return f_eachNameOfJapanese.value; } }
		public string eachNameOfEnglish { set { f_eachNameOfEnglish.value = value; } get { return f_eachNameOfEnglish.value; } }
		public string nameID { set { f_nameID.value = value; } get { return f_nameID.value; } }
		public string name { get { return nameOfJapanese; } }
		public string nameOfJapanese { set { f_nameOfJapanese.value = value; } get { return f_nameOfJapanese.value; } }
		public string nameOfEnglish { set { f_nameOfEnglish.value = value; } get { return f_nameOfEnglish.value; } }
		public string phoneticNameID { set { f_phoneticNameID.value = value; } get { return f_phoneticNameID.value; } }
		public string phoneticName { get { return phoneticNameOfJapanese; } }
		public string phoneticNameOfJapanese { set { f_phoneticNameOfJapanese.value = value; } get { return f_phoneticNameOfJapanese.value; } }
		public string phoneticNameOfEnglish { set { f_phoneticNameOfEnglish.value = value; } get { return f_phoneticNameOfEnglish.value; } }
		/// <summary>
		/// Enum properties cast the stored int back without checking it, so the -1 start values and
		/// any unlisted number come back as undefined enum values rather than failing.
		/// </summary>
		public Define.Group group { set { f_group.value = (int)value; } get { return (Define.Group)f_group.value; } }
		public int collectionNo { set { f_collectionNo.value = value; } get { return f_collectionNo.value; } }
		public int sortOrder { set { f_sortOrder.value = value; } get { return f_sortOrder.value; } }
		public Define.Committee committee { set { f_committee.value = (int)value; } get { return (Define.Committee)f_committee.value; } }
		public Define.TrajectoryType trajectoryType { set { f_trajectoryType.value = (int)value; } get { return (Define.TrajectoryType)f_trajectoryType.value; } }
		public Define.WeaponType weaponType { set { f_weaponType.value = (int)value; } get { return (Define.WeaponType)f_weaponType.value; } }
		public string weaponTypeNameID { set { f_weaponTypeNameID.value = value; } get { return f_weaponTypeNameID.value; } }
		public string weaponTypeName { get { return weaponTypeNameOfJapanese; } }
		/// <summary>
		/// weaponTypeNameOfJapanese and weaponTypeNameOfEnglish are backed by
		/// f_weaponTypeOfJapanese and f_weaponTypeOfEnglish; the field names drop "Name".
		/// </summary>
		public string weaponTypeNameOfJapanese { set { f_weaponTypeOfJapanese.value = value; } get { return f_weaponTypeOfJapanese.value; } }
		public string weaponTypeNameOfEnglish { set { f_weaponTypeOfEnglish.value = value; } get { return f_weaponTypeOfEnglish.value; } }
		public Define.WeaponProperty weaponProperty { set { f_weaponProperty.value = (int)value; } get { return (Define.WeaponProperty)f_weaponProperty.value; } }
		public int weaponDistanceX { set { f_weaponDistanceX.value = value; } get { return f_weaponDistanceX.value; } }
		public int weaponDistanceY { set { f_weaponDistanceY.value = value; } get { return f_weaponDistanceY.value; } }
		public string weaponDistanceText { set { f_weaponDistanceText.value = value; } get { return f_weaponDistanceText.value; } }
		public Define.Attribute attribute { set { f_attribute.value = (int)value; } get { return (Define.Attribute)f_attribute.value; } }
		public Define.Rarity rarity { set { f_rarity.value = (int)value; } get { return (Define.Rarity)f_rarity.value; } }
		public int attackPoint { set { f_attackPoint.value = value; } get { return f_attackPoint.value; } }
		public int criticalProbability { set { f_criticalProbability.value = value; } get { return f_criticalProbability.value; } }
		public int hitPoint { set { f_hitPoint.value = value; } get { return f_hitPoint.value; } }
		public int recoveryTurn { set { f_recoveryTurn.value = value; } get { return f_recoveryTurn.value; } }
		public Define.BodyType bodyType { set { f_bodyType.value = (int)value; } get { return (Define.BodyType)f_bodyType.value; } }
		public int weight { set { f_weight.value = value; } get { return f_weight.value; } }
		public Define.GrowthType growthType { set { f_growthType.value = (int)value; } get { return (Define.GrowthType)f_growthType.value; } }
		public Define.ClothesType clothesType { set { f_clothesType.value = (int)value; } get { return (Define.ClothesType)f_clothesType.value; } }
		public string clothesTypeNameID { set { f_clothesTypeNameID.value = value; } get { return f_clothesTypeNameID.value; } }
		public string clothesTypeName { get { return clothesTypeNameOfJapanese; } }
		/// <summary>
		/// Backed by f_clothesTypeOfJapanese; as with the weapon type names, the field name drops
		/// "Name".
		/// </summary>
		public string clothesTypeNameOfJapanese { set { f_clothesTypeOfJapanese.value = value; } get { return f_clothesTypeOfJapanese.value; } }
		public string clothesTypeNameOfEnglish { set { f_clothesTypeOfEnglish.value = value; } get { return f_clothesTypeOfEnglish.value; } }
		public Define.PassiveSkill passiveSkill { set { f_passiveSkill.value = (int)value; } get { return (Define.PassiveSkill)f_passiveSkill.value; } }
		/// <summary>
		/// Returns the four-slot array field; with no setter, the array instance cannot be replaced
		/// from outside.
		/// </summary>
		public CryptArray<CryptInt, int> passiveSkillParams { get { return f_passiveSkillParams; } }
		public string passiveSkillName { set { f_passiveSkillName.value = value; } get { return f_passiveSkillName.value; } }
		public string passiveSkillDetail { set { f_passiveSkillDetail.value = value; } get { return f_passiveSkillDetail.value; } }
		public int eventID { set { f_eventID.value = value; } get { return f_eventID.value; } }
		public CryptArray<CryptInt, int> eventPassiveSkills { get { return f_eventPassiveSkills; } }
		public CryptArray<CryptInt, int> eventPassiveSkillParams { get { return f_eventPassiveSkillParams; } }
		public CryptArray<CryptString, string> eventPassiveSkillNames { get { return f_eventPassiveSkillNames; } }
		public int numSupport { set { f_numSupport.value = value; } get { return f_numSupport.value; } }
		public int upgradeID { set { f_upgradeID.value = value; } get { return f_upgradeID.value; } }
		public float colliderWidth { set { f_colliderWidth.value = value; } get { return f_colliderWidth.value; } }
		public float colliderHeight { set { f_colliderHeight.value = value; } get { return f_colliderHeight.value; } }
		public string gameFilePath { set { f_gameFilePath.value = value; } get { return f_gameFilePath.value; } }
		public string menuFilePath { set { f_menuFilePath.value = value; } get { return f_menuFilePath.value; } }
		public string miniCharaFilePath { set { f_miniCharaFilePath.value = value; } get { return f_miniCharaFilePath.value; } }
		public string iconFilePath { set { f_iconFilePath.value = value; } get { return f_iconFilePath.value; } }
		public string cutinFilePath { set { f_cutinFilePath.value = value; } get { return f_cutinFilePath.value; } }
		public string gachaFilePath { set { f_gachaFilePath.value = value; } get { return f_gachaFilePath.value; } }
		public string gameBoatStageFilePath { set { f_gameBoatStageFilePath.value = value; } get { return f_gameBoatStageFilePath.value; } }
		public string homeMenuFilePath { set { f_homeMenuFilePath.value = value; } get { return f_homeMenuFilePath.value; } }
		public string wholeBodyFilePath { set { f_wholeBodyFilePath.value = value; } get { return f_wholeBodyFilePath.value; } }
		public CryptArray<CryptString, string> eventFilePaths { get { return f_eventFilePaths; } }
		public int voiceNoOfGame { set { f_voiceNoOfGame.value = value; } get { return f_voiceNoOfGame.value; } }
		public int voiceNoOfMenu { set { f_voiceNoOfMenu.value = value; } get { return f_voiceNoOfMenu.value; } }
		#endregion
	}
}
