/*
 * Loads the player's full saved state in one call with an empty request body. The nested classes
 * mirror the reply: a user record, team lineups, owned characters and a helper, stage and area
 * progress, items, one daily mission record and a list of tutorial ids. Each scalar is held in a
 * Crypt wrapper behind a property. ConvertJsonToResponse parses responseData into this tree, and
 * GetHeader returns null until it exists. CreateOfflineResponse builds a small starting state
 * locally with the same shape, though several branches stay null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PlayerDataGet : Base {
			public Response response;
			public Request request = new Request();

			// Request
			public class Request : BaseRequest {
				// Requestは現状なし
			}

			// Response
			public class UserInfo {
				/// <summary>
				/// Every field below is read and written through its property, which forwards to
				/// the Crypt wrapper field next to it. The same pattern repeats through all the
				/// nested classes in this file.
				/// </summary>
				public class User {
					private CryptString f_name = new CryptString(); public string name { get { return f_name.value; } set { f_name.value = value; } }
					private CryptInt f_exp = new CryptInt(); public int exp { get { return f_exp.value; } set { f_exp.value = value; } }
					private CryptInt f_lifeCnt = new CryptInt(); public int lifeCnt { get { return f_lifeCnt.value; } set { f_lifeCnt.value = value; } }
					private CryptInt f_coinCnt = new CryptInt(); public int coinCnt { get { return f_coinCnt.value; } set { f_coinCnt.value = value; } }
					private CryptInt f_goldCnt = new CryptInt(); public int goldCnt { get { return f_goldCnt.value; } set { f_goldCnt.value = value; } }
					/// <summary>
					/// Both Dt values are stored as long. Offline, only lastLifeRefillDt is set, to
					/// 1000000; lastLoginbonusDt keeps the wrapper default.
					/// </summary>
					private CryptLong f_lastLifeRefillDt = new CryptLong(); public long lastLifeRefillDt { get { return f_lastLifeRefillDt.value; } set { f_lastLifeRefillDt.value = value; } }
					private CryptLong f_lastLoginbonusDt = new CryptLong(); public long lastLoginbonusDt { get { return f_lastLoginbonusDt.value; } set { f_lastLoginbonusDt.value = value; } }
					/// <summary>
					/// This flag is an int, not a bool, while haveAnsweredQuestion below uses a
					/// CryptBool. Compare it as a number.
					/// </summary>
					private CryptInt f_isBirthYearMonthRegistered = new CryptInt(); public int isBirthYearMonthRegistered { get { return f_isBirthYearMonthRegistered.value; } set { f_isBirthYearMonthRegistered.value = value; } }
					private CryptInt f_birthYear = new CryptInt(); public int birthYear { get { return f_birthYear.value; } set { f_birthYear.value = value; } }
					private CryptInt f_birthMonth = new CryptInt(); public int birthMonth { get { return f_birthMonth.value; } set { f_birthMonth.value = value; } }
					private CryptInt f_chargedPrice = new CryptInt(); public int chargedPrice { get { return f_chargedPrice.value; } set { f_chargedPrice.value = value; } }
					private CryptBool f_haveAnsweredQuestion = new CryptBool(); public bool haveAnsweredQuestion { get { return f_haveAnsweredQuestion.value; } set { f_haveAnsweredQuestion.value = value; } }
				}
				public User user;
			}
			/// <summary>
			/// Offline, currentTeamNo is 1, which equals the teamNo given to team[0].
			/// </summary>
			public class TeamInfo {
				private CryptInt f_currentTeamNo = new CryptInt(); public int currentTeamNo { get { return f_currentTeamNo.value; } set { f_currentTeamNo.value = value; } }
				/// <summary>
				/// A lineup of six character slots, a leader and a list of combination ids. The
				/// slot values match charaId entries in CharaInfo: offline data uses 101 to 106 in
				/// both places.
				/// </summary>
				public class Team {
					private CryptInt f_teamNo = new CryptInt(); public int teamNo { get { return f_teamNo.value; } set { f_teamNo.value = value; } }
					private CryptInt f_charaId1 = new CryptInt(); public int charaId1 { get { return f_charaId1.value; } set { f_charaId1.value = value; } }
					private CryptInt f_charaId2 = new CryptInt(); public int charaId2 { get { return f_charaId2.value; } set { f_charaId2.value = value; } }
					private CryptInt f_charaId3 = new CryptInt(); public int charaId3 { get { return f_charaId3.value; } set { f_charaId3.value = value; } }
					private CryptInt f_charaId4 = new CryptInt(); public int charaId4 { get { return f_charaId4.value; } set { f_charaId4.value = value; } }
					private CryptInt f_charaId5 = new CryptInt(); public int charaId5 { get { return f_charaId5.value; } set { f_charaId5.value = value; } }
					private CryptInt f_charaId6 = new CryptInt(); public int charaId6 { get { return f_charaId6.value; } set { f_charaId6.value = value; } }
					private CryptInt f_leader = new CryptInt(); public int leader { get { return f_leader.value; } set { f_leader.value = value; } }
					/// <summary>
					/// Starts as an empty list, and stays empty in the offline response.
					/// </summary>
					public List<int> combinationIds = new List<int>();
				}
				/// <summary>
				/// An array rather than a list. The offline response gives it exactly six entries.
				/// </summary>
				public Team[] team;
			}
			public class CharaInfo {
				/// <summary>
				/// Offline, a Status is created but totalCharaCount is never set, so it keeps the
				/// wrapper default.
				/// </summary>
				public class Status {
					private CryptInt f_totalCharaCount = new CryptInt(); public int totalCharaCount { get { return f_totalCharaCount.value; } set { f_totalCharaCount.value = value; } }
				}
				public Status status;
				public class Chara {
					private CryptInt f_charaId = new CryptInt(); public int charaId { get { return f_charaId.value; } set { f_charaId.value = value; } }
					private CryptInt f_mstCharaId = new CryptInt(); public int mstCharaId { get { return f_mstCharaId.value; } set { f_mstCharaId.value = value; } }
					private CryptInt f_levelcap = new CryptInt(); public int levelcap { get { return f_levelcap.value; } set { f_levelcap.value = value; } }
					private CryptInt f_exp = new CryptInt(); public int exp { get { return f_exp.value; } set { f_exp.value = value; } }
					private CryptLong f_lastGetDt = new CryptLong(); public long lastGetDt { get { return f_lastGetDt.value; } set { f_lastGetDt.value = value; } }
                                        /// <summary>
                                        /// The wrapper is built with "N", so a character whose
                                        /// status is never assigned reads "N".
                                        /// </summary>
                                        private CryptString f_status = new CryptString("N"); public string status { get { return f_status.value; } set { f_status.value = value; } }
				}
				/// <summary>
				/// Offline, this list holds six characters built from two paired tables.
				/// </summary>
				public List<Chara> chara;
				public class Helper {
					private CryptInt f_charaId = new CryptInt(); public int charaId { get { return f_charaId.value; } set { f_charaId.value = value; } }
				}
				/// <summary>
				/// A single helper entry, not a list. Offline, its charaId is the only field set.
				/// </summary>
				public Helper helper;
			}
			/// <summary>
			/// clearMissionCnt is not set offline and keeps the wrapper default.
			/// </summary>
			public class StageInfo {
				private CryptInt f_clearMissionCnt = new CryptInt(); public int clearMissionCnt { get { return f_clearMissionCnt.value; } set { f_clearMissionCnt.value = value; } }
				public class StageNow {
					private CryptInt f_gameId = new CryptInt(); public int gameId { get { return f_gameId.value; } set { f_gameId.value = value; } }
				}
				public List<StageNow> stageNow;
				public class Stage {
					private CryptInt f_areaId = new CryptInt(); public int areaId { get { return f_areaId.value; } set { f_areaId.value = value; } }
					private CryptInt f_stageId = new CryptInt(); public int stageId { get { return f_stageId.value; } set { f_stageId.value = value; } }
					private CryptLong f_firstClearDt = new CryptLong(); public long firstClearDt { get { return f_firstClearDt.value; } set { f_firstClearDt.value = value; } }
					/// <summary>
					/// Starts as an empty list for each Stage.
					/// </summary>
					public List<int> clearMissionIds = new List<int>();
				}
				public List<Stage> stage;
				public class Area {
					private CryptInt f_areaId = new CryptInt(); public int areaId { get { return f_areaId.value; } set { f_areaId.value = value; } }
					private CryptLong f_firstClearDt = new CryptLong(); public long firstClearDt { get { return f_firstClearDt.value; } set { f_firstClearDt.value = value; } }
				}
				public List<Area> area;
				public class ClosedStage {
					private CryptInt f_areaId = new CryptInt(); public int areaId { get { return f_areaId.value; } set { f_areaId.value = value; } }
					private CryptInt f_stageId = new CryptInt(); public int stageId { get { return f_stageId.value; } set { f_stageId.value = value; } }
				}
				/// <summary>
				/// Offline, stageNow, stage and area are created, but closedStageIds is left null.
				/// </summary>
				public List<ClosedStage> closedStageIds;
			}
			public class ItemInfo {
				public class Item {
					private CryptInt f_itemId = new CryptInt(); public int itemId { get { return f_itemId.value; } set { f_itemId.value = value; } }
					private CryptInt f_num = new CryptInt(); public int num { get { return f_num.value; } set { f_num.value = value; } }
				}
				/// <summary>
				/// Offline, itemInfo is created but this array is left null, so callers must check
				/// it before iterating.
				/// </summary>
				public Item[] item;
			}
                        /// <summary>
                        /// A single record, not a list. The offline response leaves it null.
                        /// </summary>
                        public class DailyMissionInfo {
                                private CryptInt f_dailyMissionId = new CryptInt(); public int dailyMissionId { get { return f_dailyMissionId.value; } set { f_dailyMissionId.value = value; } }
                                private CryptInt f_score = new CryptInt(); public int score { get { return f_score.value; } set { f_score.value = value; } }
                                private CryptLong f_regDt = new CryptLong(); public long regDt { get { return f_regDt.value; } set { f_regDt.value = value; } }
                        }
			public class Response : BaseResponse {
				public UserInfo userInfo;
				public TeamInfo teamInfo;
				public CharaInfo charaInfo;
				public StageInfo stageInfo;
				public ItemInfo itemInfo;
                                public DailyMissionInfo dailyMissionInfo;
                                /// <summary>
                                /// Offline, this stays null like dailyMissionInfo.
                                /// </summary>
                                public List<int> tutorialId;
			}


			public PlayerDataGet() {
				type = Network.ApiType.PlayerDataGet;
			}
			public override Header GetHeader() {
				return response != null ? response.header : null;
			}
			public override string ConvertRequestToJson() {
				return string.Empty;
			}
			public override void ConvertJsonToResponse() {
				response = JsonHelper.JsonToObject<Response>(responseData);
			}
			/// <summary>
			/// The header is set to success first, so GetHeader reports success for the locally
			/// built state.
			/// </summary>
			public override void CreateOfflineResponse() {
				response = new Response();
				response.header = new Header();
				response.header.status = Header.Status.Success;
				response.header.status_param = string.Empty;
				response.header.error_code = 0;

				// response.userInfo
				response.userInfo = new UserInfo();
				// These containers are created before their children are assigned, because each
				// later line dereferences them. dailyMissionInfo and tutorialId are never created
				// here.
				response.teamInfo = new TeamInfo();
				response.charaInfo = new CharaInfo();
                                response.itemInfo = new ItemInfo();
				response.stageInfo = new StageInfo();

				// The user starts with a fixed name, zero exp, coins and gold, and 10 lives.
				// Fields not set here, such as birth data and chargedPrice, keep their wrapper
				// defaults.
				response.userInfo.user = new UserInfo.User();
				response.userInfo.user.name = "忍たま";
				response.userInfo.user.exp = 0;
				response.userInfo.user.lifeCnt = 10;
				response.userInfo.user.coinCnt = 0;
				response.userInfo.user.goldCnt = 0;
				response.userInfo.user.lastLifeRefillDt = 1000000;

				response.teamInfo.currentTeamNo = 1;
				// Six teams are built. Index i gets teamNo i + 1, so index 0 becomes team 1 and
				// index 5 becomes team 6. Every team gets the same six ids, 101 to 106, and leader
				// is never set.
				response.teamInfo.team = new TeamInfo.Team[6];
				for (int i = 0; i < 6; ++i) {
					response.teamInfo.team[i] = new TeamInfo.Team();
					response.teamInfo.team[i].teamNo = i + 1;
					response.teamInfo.team[i].charaId1 = 101;
					response.teamInfo.team[i].charaId2 = 102;
					response.teamInfo.team[i].charaId3 = 103;
					response.teamInfo.team[i].charaId4 = 104;
					response.teamInfo.team[i].charaId5 = 105;
					response.teamInfo.team[i].charaId6 = 106;
				}

				response.charaInfo.status = new CharaInfo.Status();
				response.charaInfo.chara = new List<CharaInfo.Chara>();
				response.charaInfo.helper = new CharaInfo.Helper();

				// The two tables are paired by index. Index 0 makes a character with charaId 101
				// and mstCharaId 10001101, and index 5 one with 106 and 10022102. The loop runs
				// six times, so both tables need at least six entries.
				int[] mstCardIdTbl = { 10001101, 10002104, 10003101, 10020101, 10017103, 10022102 };
				int[] cardIdTbl = { 101, 102, 103, 104, 105, 106 };
				for (int i = 0; i < 6; ++i) {
					CharaInfo.Chara chara = new CharaInfo.Chara();
					chara.charaId = cardIdTbl[i];
					chara.mstCharaId = mstCardIdTbl[i];
					// Each character starts at levelcap 1 with zero exp and lastGetDt 0. status
					// keeps its "N" initial value.
					chara.levelcap = 1;
					chara.exp = 0;
					chara.lastGetDt = 0;
					response.charaInfo.chara.Add( chara );
				}

				// The helper gets 10001101, the same number used as mstCharaId at index 0.
				response.charaInfo.helper.charaId = 10001101;

				// stageNow and stage start as empty lists.
				response.stageInfo.stageNow = new List<StageInfo.StageNow>();
				response.stageInfo.stage = new List<StageInfo.Stage>();
				response.stageInfo.area = new List<StageInfo.Area>();

				// One area entry with a fixed id is added. Its firstClearDt keeps the wrapper
				// default.
				StageInfo.Area area = new StageInfo.Area();
				area.areaId = 13101011;
				response.stageInfo.area.Add( area );
			}
		}
	}
}
