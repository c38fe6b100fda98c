/*
 * Holds one active skill's settings: a skill kind and an attack range stored as ints and exposed
 * as Define enums, a float power, an attack count, and two three-slot arrays for effect prefix
 * paths and effect type numbers. Each settable property reads or writes the .value of its own
 * wrapper field.
 */
using UnityEngine;

namespace Evlelia {
	public class ActiveSkillInfo {
		#region Crypt values
		private CryptInt f_type = new CryptInt(0);
		private CryptFloat f_power = new CryptFloat(0);
		private CryptInt f_attackRange = new CryptInt(0);
		private CryptInt f_numAttack = new CryptInt(0);
		private CryptArray<CryptString, string> f_effectPrefixPaths = new CryptArray<CryptString, string>(3);
		private CryptArray<CryptInt, int> f_effectTypeNumbers = new CryptArray<CryptInt, int>(3);
		#endregion

		public ActiveSkillInfo(){}
		
		#region Accessor
		public Define.ActiveSkill type { set { f_type.value = (int)value; } get { return (Define.ActiveSkill)f_type.value; } }
		public float power { set { f_power.value = value; } get { return f_power.value; } }
		public Define.AttackRange attackRange { set { f_attackRange.value = (int)value; } get { return (Define.AttackRange)f_attackRange.value; } }
		public int numAttack { set { f_numAttack.value = value; } get { return f_numAttack.value; } }
		public CryptArray<CryptString, string> effectPrefixPaths { get { return f_effectPrefixPaths; } }
		public CryptArray<CryptInt, int> effectTypeNumbers { get { return f_effectTypeNumbers; } }

		/// <summary>
		/// name and detail have no backing field, cannot be set, and return string.Empty on every
		/// read.
		/// </summary>
		public string name { get { return string.Empty; } }
		public string detail { get { return string.Empty; } }
		#endregion
	}
}
