/*
 * Describes a stage limit: an ID, three-entry arrays of name IDs and of Japanese and English
 * names, and a list of Condition entries. Each Condition pairs a LimitStageType with an int value
 * and a LimitStageAcceptance mode. Every scalar is kept in a CryptInt or CryptString behind a
 * plain-typed property.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
	public class StageLimitInfo
	{
		public class Condition
		{
			CryptInt f_limitStageType = new CryptInt(0);
			public Define.LimitStageType limitStageType
			{
				set { f_limitStageType.value = (int)value; }
				get { return (Define.LimitStageType)f_limitStageType.value; }
			}
			
			CryptInt f_value = new CryptInt(0);
			public int value
			{
				set { f_value.value = value; }
				get { return f_value.value; }
			}
			
			CryptInt f_limitStageAcceptance = new CryptInt(0);
			public Define.LimitStageAcceptance limitStageAcceptance
			{
				set { f_limitStageAcceptance.value = (int)value; }
				get { return (Define.LimitStageAcceptance)f_limitStageAcceptance.value; }
			}
		}

		CryptInt f_ID = new CryptInt(0);
		public int ID
		{
			set { f_ID.value = value; }
			get { return f_ID.value; }
		}

		CryptArray<CryptString, string> f_nameIDs = new CryptArray<CryptString, string>(3);
		public CryptArray<CryptString, string> nameIDs
		{
			get { return f_nameIDs; }
		}

		CryptArray<CryptString, string> f_namesOfJapanese = new CryptArray<CryptString, string>(3);
		/// <summary>
		/// names has no language choice. It always returns the same instance as namesOfJapanese,
		/// and the English names are reachable only through namesOfEnglish.
		/// </summary>
		public CryptArray<CryptString, string> names
		{
			get { return namesOfJapanese; }
		}

		public CryptArray<CryptString, string> namesOfJapanese
		{
			get { return f_namesOfJapanese; }
		}

		CryptArray<CryptString, string> f_namesOfEnglish = new CryptArray<CryptString, string>(3);
		public CryptArray<CryptString, string> namesOfEnglish
		{
			get { return f_namesOfEnglish; }
		}

		/// <summary>
		/// A public field that starts as an empty list, which means no conditions. Callers may also
		/// replace it or set it to null.
		/// </summary>
		public List<Condition> conditions = new List<Condition>();
	}
}
