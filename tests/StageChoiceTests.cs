using System.Text.RegularExpressions;
using Evlelia;
using Xunit;

namespace Tests
{
	///<summary>
	///The stage choice: from Home's play button through the area map, a stage map, the stage's detail, the helper
	///and the items to the battle's start, as the player chooses them.
	///</summary>
	[Collection("engine")]
	public class StageChoiceTests
	{
		///<summary>Two areas on the map, both open; stage 1 of the first area is cleared.</summary>
		private const string AREA_LIST = "{\"mainScenarioAreas\":[{\"areaId\":13101011,\"firstPlayDt\":1,\"clearMissionCnt\":1},{\"areaId\":13102011,\"firstPlayDt\":0,\"clearMissionCnt\":0}],"
			+ "\"subScenarioAreas\":[],\"eventAreas\":[],\"trainingPlaceAreas\":[],\"openAreaId\":[13101011,13102011],\"openStage\":[{\"areaId\":13101011,\"stageId\":13101101}]}";

		///<summary>The missions of a stage: mission 1 cleared, each rewarding coins.</summary>
		private const string MISSIONS = "\"missions\":[{\"id\":1,\"cleared\":true,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0},"
			+ "{\"id\":2,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0},{\"id\":3,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0}],\"waves\":[]";

		///<summary>The helpers: the first one's character is not in this client's master data, so it gets no card (cards 0 and 1 are Tarou and Jirou).</summary>
		private const string HELPER_LIST = "{\"friends\":[{\"code\":200000,\"name\":\"Saburou\",\"playerExp\":100,\"mstCharaId\":99999999,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":1},"
			+ "{\"code\":200001,\"name\":\"Tarou\",\"playerExp\":300,\"mstCharaId\":10003101,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":1},"
			+ "{\"code\":200002,\"name\":\"Jirou\",\"playerExp\":100,\"mstCharaId\":10020101,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":0}]}";

		/// <summary>
		/// Builds the StageList reply. Every stage gets the same missions and a first-clear reward
		/// of 50 with rewardType 3. With no ids the list is just {"stages":[]}.
		/// </summary>
		private static string GetStageList(params int[] stageIDs)
		{
			string stages = string.Empty;
			foreach (int stageID in stageIDs)
			{
				// The comma goes before every stage but the first, so the ids (1, 2) give
				// "{...},{...}".
				stages += (stages.Length > 0 ? "," : string.Empty) + "{\"id\":" + stageID + ",\"highScore\":0,\"firstClearDt\":0,\"rewardType\":3,\"numRewards\":50,\"rewardId\":0,\"waveId\":1," + MISSIONS + "}";
			}
			return "{\"stages\":[" + stages + "]}";
		}

		///<summary>
		///From the start to the area map with this player's data: the startup notice is closed by the back key.
		///</summary>
		private static GameRun StartToAreaSelect(string playerData, string areaList = AREA_LIST)
		{
			GameRun run = new GameRun();
			run.SetReply("AreaList", areaList);
			run.SetReply("HelperList", HELPER_LIST);
			run.StartToHome(playerData);
			run.Run("key escape", "wait 60", "tap button_play/button", "wait 100");
			return run;
		}

		///<summary>
		///From the area map through stage 1 of the first area and its first helper to the item choice.
		///</summary>
		private static void GoToItemSelect(GameRun run)
		{
			run.SetReply("StageList", GetStageList(13101101, 13101102, 13101103));
			run.Run("tap MenuPrefabs/area/button_area_01/button", "wait 100", "tap button_stage_01/button", "wait 60",
				"tap MenuPrefabs/common/button_play_guts/button", "wait 120", "touch 320 1000", "tap button_friend_0/button", "wait 10",
				"tap MenuPrefabs/common/button_next/button", "wait 120");
		}

		[Fact]
		public void TheChosenStageHelperAndItemsReachTheBattlesStart()
		{
			using (GameRun run = StartToAreaSelect(GameRun.PLAYER_DATA))
			{
				// (ja)ステージ3はまだ開いていないので選べない
				run.SetReply("StageList", GetStageList(13101101, 13101102, 13101103));
				// Tapping stage 3 must find nothing on screen. That failed tap, and no
				// StageDetailDialog starting, are what show the stage can't be chosen.
				run.Run("tap MenuPrefabs/area/button_area_01/button", "wait 100", "tap button_stage_03/button", "wait 60");
				Assert.Contains("tap: nothing on screen matches button_stage_03/button", run.log);
				Assert.DoesNotContain("start StageDetailDialog", run.log);
				run.Run("tap button_stage_01/button", "wait 60", "dump");
				// The StageList request carries the area whose button was tapped.
				Assert.Contains("{\"areaId\":13101011}", run.server.GetLastRequest("StageList"));
				// The player starts with 20 stamina, so this stage costs 20 - 14 = 6.
				Assert.Contains("text_guts \"[FFFFFF]スタミナ 20 → 14[-]\"", run.log);
				Assert.Contains("text_item \"[FFFFFF]コイン50枚[-]\"", run.log);

				// (ja)カードの長押しで助っ人の詳細、バックキーで戻る（Player のスクリプトには長押しが無い）
				run.Run("tap MenuPrefabs/common/button_play_guts/button", "wait 120", "touch 320 1000");
				// The script has no long press, so the press is sent straight to the card. It is
				// held for 40 frames, and the dump is taken before the release.
				UnityEngine.GameObject card = UnityEngine.GameObject.Find("button_friend_0").transform.Find("button").gameObject;
				UICamera.Notify(card, "OnPress", true);
				run.Run("wait 40", "dump");
				UICamera.Notify(card, "OnPress", false);
				// Card 0 is Tarou because the first helper's character gets no card.
				Assert.Contains("text_name_helper \"[FFFFFF]Tarou[-]\"", run.log);
				// Only the log from the detail's start on is searched, so earlier dumps that
				// listed card 1 don't count.
				Assert.DoesNotContain("[button] button_friend_1/button", run.log.Substring(run.log.LastIndexOf("start FriendCharacterDetail")));
				run.Run("key escape", "wait 60");
				Assert.Contains("end FriendCharacterDetail", run.log);

				// Card 1 is Jirou, so the helper sent is friendCode 200002. Item cards 0 and 2
				// become itemId [15101011,3].
				run.Run("tap button_friend_1/button", "wait 10", "tap MenuPrefabs/common/button_next/button", "wait 120",
					"tap button_card_item_0/button", "wait 10", "tap button_card_item_2/button", "wait 10", "tap MenuPrefabs/common/button_play/button", "wait 400");
				Assert.Contains("\"itemId\":[15101011,3]", run.server.GetLastRequest("ItemBuy"));
				Assert.Contains("start Game\n", run.log);
				string gameStart = run.server.GetLastRequest("GameStart");
				// StartsWith also pins the order of the first fields.
				Assert.StartsWith("{\"areaId\":13101011,\"stageId\":13101101,\"teamNo\":1,", gameStart);
				Assert.Contains("\"items\":[15101011,3],\"helper\":{\"friendCode\":200002,\"mstCharaId\":10020101}", gameStart);
			}
		}

		[Fact]
		public void TooLittleStaminaShowsTheStageDetailsAndTheLevelDialog()
		{
			// Opens stage 1 of the second area as well, so its button can be tapped.
			string areaList = AREA_LIST.Replace("\"openStage\":[", "\"openStage\":[{\"areaId\":13102011,\"stageId\":13102101},");
			using (GameRun run = StartToAreaSelect(GameRun.PLAYER_DATA.Replace("\"lifeCnt\":20", "\"lifeCnt\":5"), areaList))
			{
				// (ja)ステージ1の報酬はゴールド
				run.SetReply("StageList", new Regex("\"rewardType\":3,\"numRewards\":50").Replace(GetStageList(13102101, 13102102, 13102103), "\"rewardType\":4,\"numRewards\":5", 1));
				run.Run("tap MenuPrefabs/area/button_area_02/button", "wait 100", "tap button_stage_01/button", "wait 60", "dump");
				Assert.Contains("text_guts \"[FFFFFF]スタミナが足りません[-]\"", run.log);
				Assert.Contains("text_item \"[FFFFFF]ゴールド5枚[-]\"", run.log);
				run.Run("tap MenuPrefabs/common/button_close/button", "wait 60", "tap button_stage_02/button", "wait 60", "dump");
				Assert.Contains("text_dialog \"[FFFFFF]スタミナが足りません。プレイヤーレベル10になると遊べます[-]\"", run.log);
			}
		}

		[Fact]
		public void TooFewCoinsForTheChosenItemsGiveTheDialog()
		{
			// The player has only 50 coins. Choosing the item must be refused on the client,
			// before any ItemBuy request.
			using (GameRun run = StartToAreaSelect(GameRun.PLAYER_DATA.Replace("\"coinCnt\":3000", "\"coinCnt\":50")))
			{
				GoToItemSelect(run);
				run.Run("tap button_card_item_0/button", "wait 10", "tap MenuPrefabs/common/button_play/button", "wait 60", "dump");
				Assert.Contains("text_dialog \"[FFFFFF]コインが足りません[-]\"", run.log);
				Assert.Null(run.server.GetLastRequest("ItemBuy"));
				Assert.DoesNotContain("start Game\n", run.log);
			}
		}
	}
}
