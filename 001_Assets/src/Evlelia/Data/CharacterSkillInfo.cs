/*
 * Holds one character's active-skill data keyed by characterID: the skill kind as an int-backed
 * enum, name, detail, helper name and helper detail strings, a skill count, an effect number, four
 * parameters, four voice numbers, and combination IDs with their voices. Each settable property
 * forwards to one wrapper field.
 */
using UnityEngine;

namespace Evlelia {
	public class CharacterSkillInfo {
		#region Crypt values
		private CryptInt f_characterID = new CryptInt(0);
		private CryptInt f_activeSkill = new CryptInt(0);
		private CryptString f_activeSkillName = new CryptString();
		private CryptString f_activeSkillDetail = new CryptString();
		private CryptString f_activeSkillHelperName = new CryptString();
		private CryptString f_activeSkillHelperDetail = new CryptString();
		private CryptInt f_numActiveSkill = new CryptInt(0);
		private CryptInt f_activeSkillEffectNumber = new CryptInt(0);
		private CryptArray<CryptInt, int> f_activeSkillParams = new CryptArray<CryptInt, int>(4);
		private CryptArray<CryptInt, int> f_activeSkillVoices = new CryptArray<CryptInt, int>(4);
		/// <summary>
		/// Three combination IDs sit beside nine combination voice slots; the arrays are sized
		/// independently, and nothing here ties a voice slot to a combination ID.
		/// </summary>
		private CryptArray<CryptInt, int> f_combinationIDs = new CryptArray<CryptInt, int>(3);
		private CryptArray<CryptInt, int> f_combinationVoices = new CryptArray<CryptInt, int>(9);
		#endregion

		public CharacterSkillInfo() {}
		
		#region Accessor
		public int characterID { set { f_characterID.value = value; } get { return f_characterID.value; } }
		/// <summary>
		/// Stored as an int, so a value with no matching Define.ActiveSkill name still round-trips
		/// unchanged.
		/// </summary>
		public Define.ActiveSkill activeSkill { set { f_activeSkill.value = (int)value; } get { return (Define.ActiveSkill)f_activeSkill.value; } }
		/// <summary>
		/// activeSkillParams and activeSkillVoices both have four slots but are separate arrays.
		/// </summary>
		public CryptArray<CryptInt, int> activeSkillParams { get { return f_activeSkillParams; } }
		public string activeSkillName { set { f_activeSkillName.value = value; } get { return f_activeSkillName.value; } }
		public string activeSkillDetail { set { f_activeSkillDetail.value = value; } get { return f_activeSkillDetail.value; } }
		public string activeSkillHelperName { set { f_activeSkillHelperName.value = value; } get { return f_activeSkillHelperName.value; } }
		public string activeSkillHelperDetail { set { f_activeSkillHelperDetail.value = value; } get { return f_activeSkillHelperDetail.value; } }
		public int numActiveSkill { set { f_numActiveSkill.value = value; } get { return f_numActiveSkill.value; } }
		public int activeSkillEffectNumber { set { f_activeSkillEffectNumber.value = value; } get { return f_activeSkillEffectNumber.value; } }
		public CryptArray<CryptInt, int> activeSkillVoices { get { return f_activeSkillVoices; } }
		public CryptArray<CryptInt, int> combinationIDs { get { return f_combinationIDs; } }
		public CryptArray<CryptInt, int> combinationVoices { get { return f_combinationVoices; } }
		#endregion
	}
}
