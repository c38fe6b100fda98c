/*
 * Holds one event record: an ID, a name ID string with Japanese and English name text, a start and
 * an end each split into a day string and a time string, an area ID, an item ID and a flag about
 * stamina recovery paid in coins. Each field is a Crypt wrapper, and each public property reads or
 * writes that wrapper's value, so callers only ever see plain int, string and bool values. The day
 * and time strings are stored exactly as given; nothing in the class parses, joins or compares
 * them.
 */
namespace Evlelia {
	public class EventInfo {
		CryptInt	f_ID				= default(CryptInt);		// ID
		CryptString	f_nameID			= default(CryptString);		// 名前ID
		CryptString	f_nameOfJapanese	= default(CryptString);		// 名前
		CryptString f_nameOfEnglish		= default(CryptString);		// 名前
		CryptString	f_beginDay			= default(CryptString);		// 開始日
		CryptString f_beginTime			= default(CryptString);		// 開始時間
		CryptString	f_endDay			= default(CryptString);		// 終了日
		CryptString f_endTime			= default(CryptString);		// 終了時間
		CryptInt	f_areaID			= default(CryptInt);		// エリアID
		CryptInt	f_itemID			= default(CryptInt);		// アイテムID

		/// <summary>スタミナ回復時、ジェムの代わりにコインを使うかどうか</summary>
		CryptBool	f_staminaRecoveredInCoin	= default(CryptBool);

//--------------------------------------------------------------------------------
		/// <summary>ID</summary>
		public int ID {
			// Every property in the class has this shape: the getter returns the wrapper's value
			// and the setter writes into that same wrapper, so the wrapper instance itself is
			// never swapped out.
			get { return f_ID.value; }
			set { f_ID.value = value; }
		}
		/// <summary>名前ID</summary>
		public string nameID {
			get { return f_nameID.value; }
			set { f_nameID.value = value; }
		}
		/// <summary>名前</summary>
		public string name {
			// Read-only, and it returns the Japanese text every time; nameOfEnglish is never
			// picked here, so English display has to call nameOfEnglish directly.
			get { return this.nameOfJapanese; }
		}
		/// <summary>名前</summary>
		public string nameOfJapanese {
			get { return f_nameOfJapanese.value; }
			set { f_nameOfJapanese.value = value; }
		}
		/// <summary>名前</summary>
		public string nameOfEnglish {
			get { return f_nameOfEnglish.value; }
			set { f_nameOfEnglish.value = value; }
		}

		/// <summary>開始日</summary>
		public string beginDay {
			get { return f_beginDay.value; }
			set { f_beginDay.value = value; }
		}
		/// <summary>開始時間</summary>
		public string beginTime {
			get { return f_beginTime.value; }
			set { f_beginTime.value = value; }
		}
		/// <summary>終了日</summary>
		public string endDay {
			get { return f_endDay.value; }
			set { f_endDay.value = value; }
		}
		/// <summary>終了時間</summary>
		public string endTime {
			get { return f_endTime.value; }
			set { f_endTime.value = value; }
		}

		/// <summary>エリアID</summary>
		public int areaID {
			get { return f_areaID.value; }
			set { f_areaID.value = value; }
		}
		/// <summary>アイテムID</summary>
		public int itemID {
			get { return f_itemID.value; }
			set { f_itemID.value = value; }
		}

		/// <summary>スタミナ回復時、ジェムの代わりにコインを使うかどうか</summary>
		public bool staminaRecoveredInCoin {
			// Exposes the stored flag as a plain bool; the field starts from default(CryptBool)
			// like every other field in this class.
			get { return f_staminaRecoveredInCoin.value; }
			set { f_staminaRecoveredInCoin.value = value; }
		}
	}
}
