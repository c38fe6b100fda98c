/*
 * Holds a stage mission: an ID, a name text ID, a name string and a list of Achieve entries. Each
 * Achieve names a MissionParamType, a MissionAcceptance mode and an int value. All scalars are
 * kept in Crypt wrappers behind plain-typed properties, and the enums are stored as int casts.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
	public class StageMissionInfo
	{
		public class Achieve
		{
			CryptInt f_paramType = new CryptInt(0);
			public Define.MissionParamType paramType
			{
				set { f_paramType.value = (int)value; }
				get { return (Define.MissionParamType)f_paramType.value; }
			}
			
			CryptInt f_acceptance = new CryptInt(0);
			public Define.MissionAcceptance acceptance
			{
				set { f_acceptance.value = (int)value; }
				get { return (Define.MissionAcceptance)f_acceptance.value; }
			}
			
			CryptInt f_value = new CryptInt(0);
			public int value
			{
				set { f_value.value = value; }
				get { return f_value.value; }
			}
		}

		CryptInt f_ID = new CryptInt(0);
		public int ID
		{
			set { f_ID.value = value; }
			get { return f_ID.value; }
		}

		CryptString f_nameID = new CryptString();
		public string nameID
		{
			set { f_nameID.value = value; }
			get { return f_nameID.value; }
		}

		CryptString f_name = new CryptString();
		public string name
		{
			set { f_name.value = value; }
			get { return f_name.value; }
		}

		/// <summary>
		/// Starts empty. Entries keep the order in which callers add them, and the field itself can
		/// be reassigned.
		/// </summary>
		public List<Achieve> achieves = new List<Achieve>();
	}
}
