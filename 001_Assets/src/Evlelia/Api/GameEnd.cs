/*
 * Reports the end of a game and receives its rewards. The request carries the game id, a result
 * code, the mission list, the daily mission, per-character experience gains, treasure rewards, a
 * reward triple and a long score, and is serialized whole by ConvertRequestToJson. The parsed
 * Response returns user experience, a clear reward, cleared mission ids, the daily mission id, a
 * cleared-mission count, per-character gains, reward characters and the advertising and
 * expired-area flags. CreateOfflineResponse sets a success header plus empty lists and a zero
 * daily mission id, leaving the other response values at their wrapper defaults.
 */
using System.Collections.Generic;
using static Evlelia.Network;

namespace Evlelia.Api
{
	public class GameEnd : Base
	{
		public GameEnd()
		{
			type = ApiType.GameEnd;
		}
		
		/// <summary>
		/// Returns null if no response has been parsed or built.
		/// </summary>
		public override Header GetHeader()
		{
			return response != null ? response.header : null;
		}
		
		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson(request);
		}
		
		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		/// <summary>
		/// Unlike most offline builders, this one also creates empty lists, so offline code can
		/// loop over clearMissionIds, characters and treasureRewards without a null check.
		/// </summary>
		public override void CreateOfflineResponse() {
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
			response.clearMissionIds = new List<int>();
			response.characters = new List<Character>();
			response.treasureRewards = new List<RewardCharacter>();
			// Zero is written explicitly for the daily mission id.
			response.dailyMissionId = 0;
		}
		
		/// <summary>
		/// Progress for one mission: id, score, whether it was cleared, and a reward type, count
		/// and id. Used both for the missions list and for the daily mission.
		/// </summary>
		public class Mission
		{
			private CryptInt f_missionId = new CryptInt();
			public int missionId {
				get { return f_missionId.value; }
				set { f_missionId.value = value; }
			}
			
			private CryptInt f_score = new CryptInt();
			public int score {
				get { return f_score.value; }
				set { f_score.value = value; }
			}
			
			/// <summary>
			/// Stored in a CryptBool, unlike the integer fields around it.
			/// </summary>
			private CryptBool f_cleared = new CryptBool();
			public bool cleared {
				get { return f_cleared.value; }
				set { f_cleared.value = value; }
			}

			private CryptInt f_rewardType = new CryptInt();
			public int rewardType {
				get { return f_rewardType.value; }
				set { f_rewardType.value = value; }
			}
			private CryptInt f_numRewards = new CryptInt();
			public int numRewards {
				get { return f_numRewards.value; }
				set { f_numRewards.value = value; }
			}
			private CryptInt f_rewardId = new CryptInt();
			public int rewardId {
				get { return f_rewardId.value; }
				set { f_rewardId.value = value; }
			}
		}
		//----------------------
		// キャラクター情報
		//----------------------
        public class Character
        {
        	private CryptInt f_charaId = new CryptInt();
			public int charaId {
				get { return f_charaId.value; }
				set { f_charaId.value = value; }
			}
			/// <summary>
			/// Experience to add for this character; the Response returns the same Character shape
			/// in its characters list.
			/// </summary>
			private CryptInt f_addExp = new CryptInt();
			public int addExp {
				get { return f_addExp.value; }
				set { f_addExp.value = value; }
			}
        }
        
        /// <summary>
        /// Same field set as GachaDraw.Chara but declared separately, so the two types cannot be
        /// used in place of each other.
        /// </summary>
        public class RewardCharacter
        {
			private CryptInt f_charaId = new CryptInt();
			public int charaId {
				get { return f_charaId.value; }
				set { f_charaId.value = value; }
			}
			private CryptInt f_mstCharaId = new CryptInt();
			public int mstCharaId {
				get { return f_mstCharaId.value; }
				set { f_mstCharaId.value = value; }
			}
			private CryptInt f_levelcap = new CryptInt();
			public int levelcap {
				get { return f_levelcap.value; }
				set { f_levelcap.value = value; }
			}
			private CryptInt f_exp = new CryptInt();
			public int exp {
				get { return f_exp.value; }
				set { f_exp.value = value; }
			}
			/// <summary>
			/// Long timestamp-sized value, kept in a CryptLong.
			/// </summary>
			private CryptLong f_lastGetDt = new CryptLong();
			public long lastGetDt {
				get { return f_lastGetDt.value; }
				set { f_lastGetDt.value = value; }
			}
        }
        
        /// <summary>
        /// Request-side treasure entry; the Response's treasureRewards list uses RewardCharacter
        /// instead, so the two lists do not share a type.
        /// </summary>
        public class TreasureReward
        {
        	private CryptInt f_targetId = new CryptInt();
			public int targetId {
				get { return f_targetId.value; }
				set { f_targetId.value = value; }
			}
        	private CryptInt f_type = new CryptInt();
			public int type {
				get { return f_type.value; }
				set { f_type.value = value; }
			}
        	private CryptInt f_rewardId = new CryptInt();
			public int rewardId {
				get { return f_rewardId.value; }
				set { f_rewardId.value = value; }
			}
        	private CryptInt f_num = new CryptInt();
			public int num {
				get { return f_num.value; }
				set { f_num.value = value; }
			}
        }

		public class Request : BaseRequest
		{
			public Request()
			{
			}
			
			private CryptInt f_gameId = new CryptInt();
			public int gameId {
				get { return f_gameId.value; }
				set { f_gameId.value = value; }
			}
			
			/// <summary>
			/// Integer result code for the finished game; this class does not limit its values.
			/// </summary>
			private CryptInt f_result = new CryptInt();
			public int result {
				get { return f_result.value; }
				set { f_result.value = value; }
			}
			
			public List<Mission> missions = new List<Mission>();	// ターゲットミッション
			/// <summary>
			/// Created up front, so a request always carries a daily mission object even when the
			/// caller fills nothing in.
			/// </summary>
			public Mission dailymission = new Mission();			// デイリーミッション
			/// <summary>
			/// All lists start empty rather than null, so the request can be serialized without the
			/// caller creating them.
			/// </summary>
			public List<Character> characters = new List<Character>();
			public List<TreasureReward> treasureRewards = new List<TreasureReward>();


			// ミッションクリア
			private CryptInt f_rewardType = new CryptInt();
			public int rewardType {
				get { return f_rewardType.value; }
				set { f_rewardType.value = value; }
			}
			private CryptInt f_numRewards = new CryptInt();
			public int numRewards {
				get { return f_numRewards.value; }
				set { f_numRewards.value = value; }
			}
			private CryptInt f_rewardId = new CryptInt();
			public int rewardId {
				get { return f_rewardId.value; }
				set { f_rewardId.value = value; }
			}
			/// <summary>
			/// CryptLong here, whereas Mission.score is a CryptInt, so this score can hold values
			/// beyond int range.
			/// </summary>
			private CryptLong f_score = new CryptLong();
			public long score {
				get { return f_score.value; }
				set { f_score.value = value; }
			}
		}

		public class Response : BaseResponse
		{
			public Response()
			{
			}

			private CryptInt f_userExp = new CryptInt();
			public int userExp {
				get { return f_userExp.value; }
				set { f_userExp.value = value; }
			}
			
			private CryptInt f_clearReward = new CryptInt();
			public int clearReward {
				get { return f_clearReward.value; }
				set { f_clearReward.value = value; }
			}
			
			/// <summary>
			/// Null after parsing if the JSON omits it; the offline path sets it to an empty list.
			/// </summary>
			public List<int> clearMissionIds;

			private CryptInt f_dailyMissionId = new CryptInt();
			public int dailyMissionId {
				get { return f_dailyMissionId.value; }
				set { f_dailyMissionId.value = value; }
			}
			
			/// <summary>
			/// Sent as its own value; this code never derives it from clearMissionIds.
			/// </summary>
			private CryptInt f_clearMissionCnt = new CryptInt();
			public int clearMissionCnt {
				get { return f_clearMissionCnt.value; }
				set { f_clearMissionCnt.value = value; }
			}
			/// <summary>
			/// Same Character type as in the request, here as returned by the server.
			/// </summary>
			public List<Character> characters;

			//---------------------------------------------
			// 報酬キャラクター情報
			//---------------------------------------------
			// 受け取れる報酬キャラクター一覧
			public List<RewardCharacter> treasureRewards;
			
			// ================ 
			// 動画広告表示 
			// ================ 
			// 表示する場合：true、表示しない場合：false
    		private CryptBool f_showAdvertising = new CryptBool();
    		public bool showAdvertising 
     		{
    			get { return f_showAdvertising.value; }
    			set { f_showAdvertising.value = value; }
     		}
     		
     		// 動画広告タイプ  ※利用しない場合は 0
     		// 0 = 利用しない
     		// 1 = 終了後広告
     		// 2 = ガチャ誘導
     		// 3 = プレゼント誘導
			private CryptInt f_advertiseType = new CryptInt();
			public int advertiseType {
				get { return f_advertiseType.value; }
				set { f_advertiseType.value = value; }
			}

			/// <summary>
			/// Also present on GameRetire's Response.
			/// </summary>
			private CryptBool f_isExpiredArea = new CryptBool();
			public bool isExpiredArea {
				get { return f_isExpiredArea.value; }
				set { f_isExpiredArea.value = value; }
			}
		}
		public Response response;
		public Request request = new Request();
	}
}
