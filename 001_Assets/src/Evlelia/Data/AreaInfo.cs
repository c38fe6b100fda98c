/*
 * Describes one area record: ID, display name, sort number, sprite and prefab names, an unlock
 * area ID, a type, and a viewing period given by begin and end day and time strings plus begin and
 * end days of the week. Every property passes straight through to the .value of its own wrapper
 * field, and enum-typed properties are stored as ints.
 */
using UnityEngine;

namespace Evlelia {
	public class AreaInfo {
		#region Crypt values
		private CryptInt f_ID = new CryptInt(0);
		private CryptString f_name = new CryptString();
		private CryptInt f_sortNo = new CryptInt(0);
		private CryptString f_buttonSpriteName = new CryptString();
		private CryptString f_areaPrefabName = new CryptString();
		/// <summary>
		/// ID and sortNo are created with 0, but this field and those below use the wrapper's
		/// parameterless constructor, so their initial contents come from that constructor.
		/// </summary>
		private CryptInt f_unlockAreaID = new CryptInt();
		private CryptString f_buttonPrefabName = new CryptString();
		private CryptInt f_type = new CryptInt();
		private CryptInt f_viewPeriodType = new CryptInt();
		/// <summary>
		/// Begin and end dates and times are kept as raw strings; nothing here parses or checks
		/// them, so their format is whatever the code that fills this record supplies.
		/// </summary>
		private CryptString f_beginDay = new CryptString();
		private CryptString f_beginTime = new CryptString();
		private CryptString f_endDay = new CryptString();
		private CryptString f_endTime = new CryptString();
		private CryptInt f_beginDayOfTheWeek = new CryptInt();
		private CryptInt f_endDayOfTheWeek = new CryptInt();
		private CryptInt f_gimmickPath = new CryptInt();
		#endregion

		public AreaInfo(){}
		
		#region Accessor
		public int ID { set { f_ID.value = value; } get { return f_ID.value; } }
		public string name { set { f_name.value = value; } get { return f_name.value; } }
		public int sortNo { set { f_sortNo.value = value; } get { return f_sortNo.value; } }
		public string buttonSpriteName { set { f_buttonSpriteName.value = value; } get { return f_buttonSpriteName.value; } }
		public string areaPrefabName { set { f_areaPrefabName.value = value; } get { return f_areaPrefabName.value; } }
		public int unlockAreaID { set { f_unlockAreaID.value = value; } get { return f_unlockAreaID.value; } }
		public string buttonPrefabName { set { f_buttonPrefabName.value = value; } get { return f_buttonPrefabName.value; } }
		/// <summary>
		/// Enum properties store the cast int, and the cast back does not validate it, so an int
		/// outside the enum's named values comes back as-is; for example, storing 7 yields
		/// (Define.AreaType)7.
		/// </summary>
		public Define.AreaType type { set { f_type.value = (int)value; } get { return (Define.AreaType)f_type.value; } }
		public Define.AreaViewPeriodType viewPeriodType { set { f_viewPeriodType.value = (int)value; } get { return (Define.AreaViewPeriodType)f_viewPeriodType.value; } }
		public string beginDay { set { f_beginDay.value = value; } get { return f_beginDay.value; } }
		public string beginTime { set { f_beginTime.value = value; } get { return f_beginTime.value; } }
		public string endDay { set { f_endDay.value = value; } get { return f_endDay.value; } }
		public string endTime { set { f_endTime.value = value; } get { return f_endTime.value; } }
		public Define.DayOfTheWeekType beginDayOfTheWeek { set { f_beginDayOfTheWeek.value = (int)value; } get { return (Define.DayOfTheWeekType)f_beginDayOfTheWeek.value; } }
		public Define.DayOfTheWeekType endDayOfTheWeek { set { f_endDayOfTheWeek.value = (int)value; } get { return (Define.DayOfTheWeekType)f_endDayOfTheWeek.value; } }
		public int gimmickPath { set { f_gimmickPath.value = value; } get { return f_gimmickPath.value; } }
		#endregion
	}
}
