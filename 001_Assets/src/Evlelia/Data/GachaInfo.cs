/*
 * Holds one gacha entry: its ID and type, localized name, detail and word text, the start and end
 * as day and time strings, the money type, a ticket ID, two price ints, flags for the ten-pull and
 * for repeated pulls, a sound type, five probability slots, and the asset paths and sort order
 * used for its screen. Enum-typed properties are stored as ints and cast on each read and write.
 * The name, detail and word getters always return the Japanese text. The probabilities array is
 * the only member with no setter; callers change it in place.
 */
namespace Evlelia {
	public class GachaInfo {
		CryptInt		f_ID							= default(CryptInt);				// ID
		/// <summary>
		/// Unlike most fields here, which start from default(CryptInt), the type is built with an
		/// explicit 0, so a fresh instance reports (Define.GachaType)0 until a type is set.
		/// </summary>
		CryptInt		f_type							= new CryptInt(0);					// タイプ

		CryptString		f_nameID						= default(CryptString);				// 名前ID
		CryptString		f_nameOfJapanese				= default(CryptString);				// 名前
		CryptString		f_nameOfEnglish					= default(CryptString);				// 名前
		CryptString		f_beginDay						= default(CryptString);				// 開始日
		CryptString		f_beginTime						= default(CryptString);				// 開始時間
		CryptString		f_endDay						= default(CryptString);				// 終了日
		CryptString		f_endTime						= default(CryptString);				// 終了時間
		CryptInt		f_moneyType						= default(CryptInt);				// マネータイプ
		CryptInt		f_ticketID						= default(CryptInt);				// チケットID
		CryptInt		f_onePlace						= default(CryptInt);				// 【プレイス】一回
		CryptInt		f_temPlace						= default(CryptInt);				// 【プレイス】十回
		CryptInt		f_tenEnable						= default(CryptInt);				// 【ガチャ】十連ガチャ可能
		CryptInt		f_moreThanOnceEnable			= default(CryptInt);				// 複数回可能
		CryptInt		f_soundType						= default(CryptInt);				// 【ガチャ】SE
		/// <summary>
		/// Built once per instance with 5 as its constructor argument; the probabilities getter
		/// hands out this same object, so any write made through it changes this gacha's data.
		/// </summary>
		CryptArray< CryptFloat, float >	f_probabilities	= new CryptArray< CryptFloat, float >( 5 );

		CryptString		f_detailID						= default(CryptString);				// 詳細ID
		CryptString		f_detailOfJapanese				= default(CryptString);				// 詳細
		CryptString		f_detailOfEnglish				= default(CryptString);				// 詳細

		CryptString		f_wordID						= default(CryptString);				// 文言ID
		CryptString		f_wordOfJapanese				= default(CryptString);				// 文言
		CryptString		f_wordOfEnglish					= default(CryptString);				// 文言


		CryptString		f_backGroundPath				= default(CryptString);				// 【ガチャ】背景パス
		CryptString		f_buttonPath					= default(CryptString);				// 【ガチャ】押下ボタンパス
		CryptString		f_popPath						= default(CryptString);				// 【ガチャ】ポップパス
		CryptString		f_effectPath					= default(CryptString);				// 【ガチャ】エフェクトパス
		CryptString		f_popTexturePath				= default(CryptString);				// 【ガチャ】ポップテクスチャパス
		CryptInt		f_backGroundSortOrder			= default(CryptInt);				// 【ガチャ】背景ソートオーダー

//--------------------------------------------------------------------------------
		/// <summary>ID</summary>
		public int ID {
			get { return f_ID.value; }
			set { f_ID.value = value; }
		}

		/// <summary>タイプ</summary>
		public Define.GachaType type {
			// The stored int is cast straight to the enum. C# does not check such casts, so an int
			// with no matching GachaType member comes back as that raw number instead of throwing.
			get { return (Define.GachaType)f_type.value; }
			// Stores the enum's underlying int, so a later read gives back the same enum value.
			set { f_type.value = (int)value; }
		}

		/// <summary>名前ID</summary>
		public string nameID {
			get { return f_nameID.value; }
			set { f_nameID.value = value; }
		}
		/// <summary>名前</summary>
		public string name {
			// Read-only and always the Japanese name; nameOfEnglish has to be read separately.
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


		/// <summary>マネータイプ</summary>
		public Define.GachaMoneyType moneyType {
			// Same unchecked int-to-enum cast as type; the value is whatever int was last set or
			// loaded.
			get { return (Define.GachaMoneyType)f_moneyType.value; }
			set { f_moneyType.value = (int)value; }
		}
		/// <summary>チケットID</summary>
		public int ticketID {
			get { return f_ticketID.value; }
			set { f_ticketID.value = value; }
		}
		/// <summary>【プレイス】一回</summary>
		public int onePlace {
			// onePlace and temPlace are two independent ints; neither is worked out from the
			// other, so both have to be filled in.
			get { return f_onePlace.value; }
			set { f_onePlace.value = value; }
		}
		/// <summary>【プレイス】十回</summary>
		public int temPlace {
			get { return f_temPlace.value; }
			set { f_temPlace.value = value; }
		}
		/// <summary>10連ガチャ可能かどうか</summary>
		public Define.PossibleDecision tenEnable {
			// Held as an int and read as PossibleDecision, so the flag has as many states as that
			// enum has values, not just two.
			get { return (Define.PossibleDecision)f_tenEnable.value; }
			set { f_tenEnable.value = (int)value; }
		}
		/// <summary>複数回可能かどうか</summary>
		public Define.PossibleDecision moreThanOnceEnable {
			get { return (Define.PossibleDecision)f_moreThanOnceEnable.value; }
			set { f_moreThanOnceEnable.value = (int)value; }
		}
		/// <summary>サウンドタイプ</summary>
		public Define.GachaSoundType soundType {
			get { return (Define.GachaSoundType)f_soundType.value; }
			set { f_soundType.value = (int)value; }
		}

		/// <summary>レアリティの確率</summary>
		public CryptArray< CryptFloat, float > probabilities {
			// No setter, so the array cannot be replaced, only changed element by element.
			get { return f_probabilities; }
		}

		/// <summary>詳細ID</summary>
		public string detailID {
			get { return f_detailID.value; }
			set { f_detailID.value = value; }
		}
		/// <summary>詳細</summary>
		public string detail {
			// Read-only and always the Japanese detail text.
			get { return this.detailOfJapanese; }
		}
		/// <summary>詳細</summary>
		public string detailOfJapanese {
			get { return f_detailOfJapanese.value; }
			set { f_detailOfJapanese.value = value; }
		}
		/// <summary>詳細</summary>
		public string detailOfEnglish {
			get { return f_detailOfEnglish.value; }
			set { f_detailOfEnglish.value = value; }
		}


		/// <summary>文言ID</summary>
		public string wordID {
			get { return f_wordID.value; }
			set { f_wordID.value = value; }
		}
		/// <summary>文言</summary>
		public string word {
			// Read-only and always the Japanese word text.
			get { return this.wordOfJapanese; }
		}
		/// <summary>文言</summary>
		public string wordOfJapanese {
			get { return f_wordOfJapanese.value; }
			set { f_wordOfJapanese.value = value; }
		}
		/// <summary>文言</summary>
		public string wordOfEnglish {
			get { return f_wordOfEnglish.value; }
			set { f_wordOfEnglish.value = value; }
		}


		/// <summary>【ガチャ】背景パス</summary>
		public string backGroundPath {
			get { return f_backGroundPath.value; }
			set { f_backGroundPath.value = value; }
		}
		/// <summary>【ガチャ】押下ボタンパス</summary>
		public string buttonPath {
			get { return f_buttonPath.value; }
			set { f_buttonPath.value = value; }
		}
		/// <summary>【ガチャ】ポップパス</summary>
		public string popPath {
			get { return f_popPath.value; }
			set { f_popPath.value = value; }
		}
		/// <summary>【ガチャ】エフェクトパス</summary>
		public string effectPath {
			get { return f_effectPath.value; }
			set { f_effectPath.value = value; }
		}
		/// <summary>【ガチャ】ポップテクスチャパス</summary>
		public string popTexturePath {
			get { return f_popTexturePath.value; }
			set { f_popTexturePath.value = value; }
		}
		/// <summary>【ガチャ】背景ソートオーダー</summary>
		public int backGroundSortOrder {
			// Plain int with no range check; whatever value is set is returned unchanged.
			get { return f_backGroundSortOrder.value; }
			set { f_backGroundSortOrder.value = value; }
		}
	}
}
