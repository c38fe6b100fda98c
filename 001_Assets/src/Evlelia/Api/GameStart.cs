/*
 * Describes the battle-start call. Callers fill a Request, which ConvertRequestToJson serializes
 * through JsonHelper. A Response is either parsed by ConvertJsonToResponse from the inherited
 * responseData string or built by CreateOfflineResponse with no server data. GetHeader returns
 * null until one of those two methods has run. Every scalar field of the nested types is kept in a
 * CryptInt, CryptLong, CryptBool or CryptString wrapper and read and written through a property.
 * Character, Helper and Mission are parts of the request; DailyMissionInfo and DropItemInfo are
 * parts of the response.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	/// <summary>
	/// 戦闘開始
	/// </summary>
	public class GameStart : Base
	{
		/// <summary>
		/// responseのJSONをデシリアライズしたオブジェクト
		/// </summary>
		public Response response;

		/// <summary>
		/// requestのJSONをシリアライズするオブジェクト
		/// </summary>
		public Request request = new Request();

		/// <summary>
		/// コンストラクタのデフォルト
		/// </summary>
		public GameStart()
		{
			// This ApiType marks this object among the other Base calls; GameTutorialStart derives
			// from this class and overwrites the value after this constructor has run.
			type = Network.ApiType.GameStart;
		}

		/// <summary>
		/// サーバーレスポンスのヘッダ部分を返す
		/// </summary>
		public override Header GetHeader()
		{
			// Returns null before ConvertJsonToResponse or CreateOfflineResponse has set response,
			// so callers must test for null before reading the status.
			return (response != null)? response.header: null;
		}

		/// <summary>
		/// requestのオブジェクトをJSONに変換
		/// </summary>
		/// <returns></returns>
		public override string ConvertRequestToJson()
		{
			// Only the request object is serialized; response never goes into the outgoing JSON.
			return JsonHelper.ObjectToJson(request);
		}

		/// <summary>
		/// responseのJSONをオブジェクトに変換
		/// </summary>
		public override void ConvertJsonToResponse()
		{
			// Replaces any earlier response, including one made by CreateOfflineResponse, with
			// what JsonHelper parses from the inherited responseData text.
			response = JsonHelper.JsonToObject<Response>(responseData);
		}

		/// <summary>
		/// 通信なし用のレスポンス生成
		/// </summary>
		public override void CreateOfflineResponse()
		{
			// Builds a success response without server data: status Success, an empty status_param
			// and error code 0, so GetHeader reports success.
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
			// gameId is a fixed value here; eventId and dropItemIds stay as empty lists, while
			// dailyMissionInfo and dropItemInfos stay null.
			response.gameId = 15;
		}

		/// <summary>
		/// リクエストするcharacter情報
		/// </summary>
		public class Character
		{
			/// <summary>
			/// The property reads and writes the value held by its private wrapper, so the class
			/// never keeps the plain int in a field of its own; the same pattern repeats for every
			/// wrapped field in this file.
			/// </summary>
			private CryptInt f_charaId = new CryptInt();
			public int charaId
			{
				get { return f_charaId.value; }
				set { f_charaId.value = value; }
			}

			private CryptInt f_exp = new CryptInt();
			public int exp
			{
				get { return f_exp.value; }
				set { f_exp.value = value; }
			}
		}

		/// <summary>
		/// リクエストするhelper情報
		/// </summary>
		public class Helper
		{
			private CryptInt f_friendCode = new CryptInt();
			public int friendCode
			{
				get { return f_friendCode.value; }
				set { f_friendCode.value = value; }
			}

			/// <summary>
			/// Unlike the other wrappers here, this one is built with an explicit starting value of
			/// 0.
			/// </summary>
			private CryptInt f_mstCharaId = new CryptInt(0);
			public int mstCharaId
			{
				get { return f_mstCharaId.value; }
				set { f_mstCharaId.value = value; }
			}
		}

		/// <summary>
		/// 戦闘開始時にもらえるデイリーミッション情報
		/// </summary>
		public class DailyMissionInfo
		{
			private CryptInt f_dailyMissionId = new CryptInt();
			public int dailyMissionId
			{
				get { return f_dailyMissionId.value; }
				set { f_dailyMissionId.value = value; }
			}

			private CryptInt f_score = new CryptInt();
			public int score
			{
				get { return f_score.value; }
				set { f_score.value = value; }
			}

			/// <summary>
			/// regDt is a long, so it uses CryptLong rather than CryptInt.
			/// </summary>
			private CryptLong f_regDt = new CryptLong();
			public long regDt
			{
				get { return f_regDt.value; }
				set { f_regDt.value = value; }
			}
		}

		/// <summary>
		/// ドロップアイテム情報
		/// </summary>
		public class DropItemInfo
		{
			private CryptInt f_targetId = new CryptInt();
			public int targetId
			{
				get { return f_targetId.value; }
				set { f_targetId.value = value; }
			}

			/// <summary>
			/// Starts as an empty list rather than null, so code can add to it or loop over it at
			/// once.
			/// </summary>
			public List<DropItem> dropItems = new List<DropItem>();

			#region namespace

			/// <summary>
			/// ドロップアイテム
			/// </summary>
			public class DropItem
			{
				private CryptInt f_itemId = new CryptInt();
				public int itemId
				{
					get { return f_itemId.value; }
					set { f_itemId.value = value; }
				}

				private CryptInt f_dropCnt = new CryptInt();
				public int dropCnt
				{
					get { return f_dropCnt.value; }
					set { f_dropCnt.value = value; }
				}
			}

			#endregion
		}

		/// <summary>
		/// ミッション情報
		/// </summary>
		public class Mission
		{
			private CryptInt f_id = new CryptInt();
			public int id
			{
				get { return f_id.value; }
				set { f_id.value = value; }
			}

			/// <summary>
			/// cleared is a bool, so it is held in a CryptBool.
			/// </summary>
			private CryptBool f_cleared = new CryptBool();
			public bool cleared
			{
				get { return f_cleared.value; }
				set { f_cleared.value = value; }
			}

			private CryptInt f_rewardType = new CryptInt();
			public int rewardType
			{
				get { return f_rewardType.value; }
				set { f_rewardType.value = value; }
			}

			private CryptInt f_numRewards = new CryptInt();
			public int numRewards
			{
				get { return f_numRewards.value; }
				set { f_numRewards.value = value; }
			}

			private CryptInt f_rewardId = new CryptInt();
			public int rewardId
			{
				get { return f_rewardId.value; }
				set { f_rewardId.value = value; }
			}
		}

		/// <summary>
		/// リクエストクラス
		/// </summary>
		public class Request : BaseRequest
		{
			private CryptInt f_areaId = new CryptInt();
			public int areaId
			{
				get { return f_areaId.value; }
				set { f_areaId.value = value; }
			}

			private CryptInt f_stageId = new CryptInt();
			public int stageId
			{
				get { return f_stageId.value; }
				set { f_stageId.value = value; }
			}

			private CryptInt f_teamNo = new CryptInt();
			public int teamNo
			{
				get { return f_teamNo.value; }
				set { f_teamNo.value = value; }
			}

			/// <summary>
			/// characters, items and target all start as empty lists, and the caller fills them
			/// before ConvertRequestToJson.
			/// </summary>
			public List<Character> characters = new List<Character>();

			public List<int> items = new List<int>();

			/// <summary>
			/// helper is created up front, so its properties can be set directly without a null
			/// check.
			/// </summary>
			public Helper helper = new Helper();

			public List<int> target = new List<int>();

			private CryptInt f_rewardType = new CryptInt();
			public int rewardType
			{
				get { return f_rewardType.value; }
				set { f_rewardType.value = value; }
			}

			private CryptInt f_numRewards = new CryptInt();
			public int numRewards
			{
				get { return f_numRewards.value; }
				set { f_numRewards.value = value; }
			}

			private CryptInt f_rewardId = new CryptInt();
			public int rewardId
			{
				get { return f_rewardId.value; }
				set { f_rewardId.value = value; }
			}

			/// <summary>
			/// missions starts as an empty list of Mission entries.
			/// </summary>
			public List<Mission> missions = new List<Mission>();

			/// <summary>
			/// passCode is the only string field of the request and is held in a CryptString.
			/// </summary>
			private CryptString f_passCode = new CryptString();
			public string passCode
			{
				get { return f_passCode.value; }
				set { f_passCode.value = value; }
			}

			private CryptInt f_waveId = new CryptInt();
			public int waveId
			{
				get { return f_waveId.value; }
				set { f_waveId.value = value; }
			}
		}

		/// <summary>
		/// レスポンスクラス
		/// </summary>
		public class Response : BaseResponse
		{
			public List<int> eventId = new List<int>();

			private CryptInt f_gameId = new CryptInt();
			public int gameId
			{
				get { return f_gameId.value; }
				set { f_gameId.value = value; }
			}

			/// <summary>
			/// dailyMissionInfo has no initializer, so it is null until set, including in the
			/// offline response.
			/// </summary>
			public DailyMissionInfo dailyMissionInfo;

			public List<int> dropItemIds = new List<int>();

			/// <summary>
			/// Unlike dropItemIds, dropItemInfos has no initializer and stays null unless set;
			/// check it for null before looping over it.
			/// </summary>
			public List<DropItemInfo> dropItemInfos;
		}
	}
}
