/*
 * Describes one daily mission: an ID, a name ID and name, a reward given by type, value and ID,
 * and a list of Achieve conditions, each pairing a parameter type with an acceptance mode and a
 * target value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia {
	public class DailyMissionInfo {
		/// <summary>
		/// One condition of a mission; its three ints start at 0 and reach callers only as two
		/// enums and an int.
		/// </summary>
		public class Achieve {
			private CryptInt f_paramType = new CryptInt(0);
			private CryptInt f_acceptance = new CryptInt(0);
			private CryptInt f_value = new CryptInt(0);
			
			public Achieve() {}
			
			public Define.MissionAcceptance acceptance{ set { f_acceptance.value = (int)value; } get { return (Define.MissionAcceptance)f_acceptance.value; } }
			public int value{ set { f_value.value = value; } get { return f_value.value; } }
			public Define.DailyMissionParamType paramType { set { f_paramType.value = (int)value; } get { return (Define.DailyMissionParamType)f_paramType.value; } }
		}
		
		#region Crypt values
		private CryptInt f_ID = new CryptInt(0);
		private CryptString f_nameID = new CryptString();
		private CryptString f_name = new CryptString();
		/// <summary>
		/// rewardType starts at 1 rather than 0, so an unset mission reports (Define.RewardType)1.
		/// </summary>
		private CryptInt f_rewardType = new CryptInt(1);
		private CryptInt f_rewardValue = new CryptInt(0);
		private CryptInt f_rewardID = new CryptInt(0);
		#endregion

		/// <summary>
		/// A public field rather than a wrapper: it starts empty, and callers may add to it, remove
		/// from it or replace it, including with null.
		/// </summary>
		public List<Achieve> achieves = new List<Achieve>();
		
		public DailyMissionInfo() {}

		#region Accessor
		public int ID { set { f_ID.value = value; } get { return f_ID.value; } }
		public string nameID { set { f_nameID.value = value; } get { return f_nameID.value; } }
		public string name { set { f_name.value = value; } get { return f_name.value; } }
		public Define.RewardType rewardType { set { f_rewardType.value = (int)value; } get { return (Define.RewardType)f_rewardType.value; } }
		public int rewardValue { set { f_rewardValue.value = value; } get { return f_rewardValue.value; } }
		public int rewardID { set { f_rewardID.value = value; } get { return f_rewardID.value; } }
		#endregion
	}
}
