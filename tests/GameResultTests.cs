/*
 * Plays a whole battle through the scripted GameRun, feeding canned server replies, and then walks
 * its result screens. PlayToResult sets the replies, starts at Home with the level cap lowered and
 * tutorial 61 added, walks the menus into the stage, and clears it with BattleTests.ClearStage. It
 * returns the run, which the caller disposes. Each test taps through the popups in order. Every
 * "dump" appends the current texts to run.log, so later asserts search the whole accumulated log.
 * The class runs in the shared "engine" collection.
 */
using Evlelia;
using Xunit;

namespace Tests
{
	///<summary>
	///The result after a battle: from the stage choice into the battle, its clear (GameEnd's reply), the result's screens and back to Home.
	///</summary>
	[Collection("engine")]
	public class GameResultTests
	{
		/// <summary>
		/// Only one area and one stage are open. PlayToResult rewrites both ids to match the area
		/// it is asked for.
		/// </summary>
		private const string AREA_LIST = "{\"mainScenarioAreas\":[{\"areaId\":13101011,\"firstPlayDt\":1,\"clearMissionCnt\":0}],"
			+ "\"subScenarioAreas\":[],\"eventAreas\":[],\"trainingPlaceAreas\":[],\"openAreaId\":[13101011],\"openStage\":[{\"areaId\":13101011,\"stageId\":13101101}]}";

		///<summary>A stage of the area: mission 1 cleared before, each mission rewarding coins.</summary>
		private static string GetStageList(int stageID)
		{
			// The stage arrives with a high score of 200 and mission 1 already cleared. Each of
			// the three missions rewards 100, and the first clear rewards 50.
			return "{\"stages\":[{\"id\":" + stageID + ",\"highScore\":200,\"firstClearDt\":0,\"rewardType\":3,\"numRewards\":50,\"rewardId\":0,\"waveId\":1,"
				+ "\"missions\":[{\"id\":1,\"cleared\":true,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0},{\"id\":2,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0},"
				+ "{\"id\":3,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0}],\"waves\":[]}]}";
		}

		private const string HELPER_LIST = "{\"friends\":[{\"code\":200002,\"name\":\"Jirou\",\"playerExp\":100,\"mstCharaId\":10020101,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":0}]}";

		///<summary>The server's answer to the clear: experience, the clear coins, mission 2 and the day's mission cleared, the new character among the drops.</summary>
		private const string GAME_END = "{\"userExp\":400,\"clearReward\":300,\"clearMissionIds\":[1,2],\"dailyMissionId\":1,\"clearMissionCnt\":2,"
			+ "\"characters\":[{\"charaId\":1,\"addExp\":150},{\"charaId\":2,\"addExp\":40}],"
			+ "\"treasureRewards\":[{\"charaId\":3,\"mstCharaId\":10003101,\"levelcap\":1,\"exp\":0,\"lastGetDt\":1}],\"showAdvertising\":true}";

		///<summary>
		///The battle's start: the day's mission 1; the server lets the enemy (20101) drop the rice ball (15101011) once; its second drop is then the character 10003101.
		///</summary>
		private const string GAME_START = "{\"gameId\":1,\"eventId\":[],\"dailyMissionInfo\":{\"dailyMissionId\":1,\"score\":0,\"regDt\":0},\"dropItemIds\":[15101011],\"dropItemInfos\":[{\"targetId\":20101,\"dropItems\":[{\"itemId\":15101011,\"dropCnt\":1}]}]}";

		///<summary>
		///From the start through the stage choice (the area's stage, the helper, no items) into the battle, played by throws to its clear.
		///</summary>
		private static GameRun PlayToResult(string gameEnd, int areaNo = 1, string gameEndHeader = GameRun.SUCCESS_HEADER)
		{
			GameRun run = new GameRun();
			// Area ids step by 1000 per area number: areaNo 1 gives 13101011 and areaNo 2 gives
			// 13102011. The stage id is the area id plus 90, giving 13101101 and 13102101. The
			// button name below appends areaNo to "button_area_0", so it expects a single digit.
			int areaID = 13100011 + areaNo * 1000;
			run.SetReply("AreaList", AREA_LIST.Replace("13101011", areaID.ToString()).Replace("13101101", (areaID + 90).ToString()));
			run.SetReply("HelperList", HELPER_LIST);
			run.SetReply("StageList", GetStageList(areaID + 90));
			run.SetReply("GameStart", GAME_START);
			// The header argument lets a test answer GameEnd with an error status instead of
			// success.
			run.SetReply("GameEnd", gameEnd, gameEndHeader);
			// The level cap goes from 20 to 1, and 61 is put first in the player's tutorialId list
			// before Home is reached.
			run.StartToHome(GameRun.PLAYER_DATA.Replace("\"levelcap\":20", "\"levelcap\":1").Replace("\"tutorialId\":[", "\"tutorialId\":[61,"));
			// The path matches BattleTests.StartBattle, except for the area button and a final
			// wait of 400 frames instead of 500.
			run.Run("key escape", "wait 60", "tap button_play/button", "wait 100", "tap MenuPrefabs/area/button_area_0" + areaNo + "/button", "wait 100",
				"tap button_stage_01/button", "wait 60", "tap MenuPrefabs/common/button_play_guts/button", "wait 120", "touch 320 1000",
				"tap button_friend_0/button", "wait 10", "tap MenuPrefabs/common/button_next/button", "wait 120", "tap MenuPrefabs/common/button_play/button", "wait 400");
			// ClearStage branches on Work.playStageID. Stage 13101101 takes the four-wave throws;
			// the area-2 stage id takes the two-wave path.
			BattleTests.ClearStage(run);
			return run;
		}

		[Fact]
		public void TheResultShowsTheLevelsAndScoreFromGameEndAndGoesBackHome()
		{
			using (GameRun run = PlayToResult(GAME_END))
			{
				// The GameEnd request reports result 1, the clear. GAME_END, the reply to it, then
				// fills the result screens.
				Assert.Contains("\"result\":1", run.server.GetLastRequest("GameEnd"));
				// (ja)ミッション、経験値とドロップ（新しいアイテムはタッチで閉じる）、新しいキャラ
				run.Run("wait 200", "tap MenuPrefabs/common/button_next/button", "wait 350", "dump", "touch 320 568", "wait 200", "dump", "touch 320 568", "wait 100");
				// The coin line is GAME_END's clearReward of 300. With userExp 400, the experience
				// text and the header's player level (3) come from the level thresholds.
				Assert.Contains("popup_game_result_2/text_getcoin \"[FFFFFF]コイン300枚[-]\"", run.log);
				Assert.Contains("popup_game_result_2/text_exp \"[FFFFFF]100/[-]\"", run.log);
				Assert.Contains("popup_game_result_2/text_exp_max \"[FFFFFF]300[-]\"", run.log);
				Assert.Equal(3, HomeTests.GetHeaderNumber("user_level", "number_00_4"));
				// The rice-ball drop comes from GAME_START's drop list for target 20101. The new
				// character comes from treasureRewards (mstCharaId 10003101).
				Assert.Contains("result_get_newitem/text_name \"[FFFFFF]おにぎり[-]\"", run.log);
				Assert.Contains("result_get_newitem/text_num \"[FFFFFF]1[-]\"", run.log);
				Assert.Contains("ui_townhouse_result_new_center/text_name \"[FFFFFF]しんべヱ[-]\"", run.log);
				// (ja)プレイヤーのレベルアップ、キャラの経験値
				run.Run("tap MenuPrefabs/common/button_next/button", "wait 100", "dump", "tap button_ok/button", "wait 300", "dump");
				Assert.Contains("popup_lvup/text_lv \"[FFFFFF]プレイヤーレベルが3になりました！[-]\"", run.log);
				Assert.Contains("item_icon_result_1guts/text_num \"[FFFFFF]22→23[-]\"", run.log);
				Assert.Contains("ui_game_result_exp/text_exp \"[FFFFFF]30/80[-]\"", run.log);
				// Characters 1 and 2 get GAME_END's addExp of 150 and 40, which gives the saved
				// levels 4 and 2. Unique id 3 exists only because the treasure reward added it.
				Assert.Equal(4, Work.serverSaveData.GetCharaStatusOfUniqueID(1).level);
				Assert.Equal(2, Work.serverSaveData.GetCharaStatusOfUniqueID(2).level);
				Assert.NotNull(Work.serverSaveData.GetCharaStatusOfUniqueID(3));
				// (ja)今日のミッション達成、助っ人へのフレンド申請、広告はなく、ホームへ
				run.Run("tap MenuPrefabs/common/button_next/button", "wait 100", "dump", "tap MenuPrefabs/common/button_next/button", "wait 100", "dump");
				// GAME_END's dailyMissionId 1 marks the day's mission cleared, so its popup shows
				// the mission text.
				Assert.Contains("popup_homework_result/text_homework \"[FFFFFF]敵を10体倒す[-]\"", run.log);
				run.Run("tap button_yes/button", "wait 100", "dump", "tap button_ok/button", "wait 300", "dump");
				// The helper has isFriend 0 in HELPER_LIST, so the result offers a friend request.
				// Tapping yes sends FriendRequest carrying the helper's code, 200002.
				Assert.Contains("text_friends_add \"[FFFFFF]Jirouさんにフレンド申請を送りますか？[-]\"", run.log);
				Assert.Contains("200002", run.server.GetLastRequest("FriendRequest"));
				Assert.Contains("text_dialog \"[FFFFFF]フレンド申請を送りました[-]\"", run.log);
				// The advertising task ends and the game task exits with code 0. Searching only
				// from "end Game" onward checks that Home starts after the game has ended.
				Assert.Contains("end Adfurikun", run.log);
				Assert.Contains("end Game (exit 0)", run.log);
				Assert.Contains("start Home", run.log.Substring(run.log.IndexOf("end Game")));
				// (ja)ホームはステージの地図へ戻る（★と吹き出しを置いて）、例外なし
				Assert.Contains("[button] button_stage_01/button", run.log.Substring(run.log.IndexOf("start StageSelect", run.log.IndexOf("end Game"))));
				Assert.Equal(0, UnityEngine.EngineLoop.exceptionCount);
				// (ja)ヘッダー：コインは 3000 + クリア 300 + ミッション 100 + レベルアップ 100、スタミナは全回復
				Assert.Equal(3500, HomeTests.GetHeaderNumber("coin", "number_00_2"));
				Assert.Equal(23, HomeTests.GetHeaderNumber("stamina", "number_00_2"));
				// (ja)ゴールドは 50 + 今日のミッション 100 + レベルアップ 1
				Assert.Equal(151, HomeTests.GetHeaderNumber("gold", "number_00_2"));
				Assert.Equal(3, HomeTests.GetHeaderNumber("ui1", "number_00_4"));
			}
		}

		///<summary>One part of the score in the dump of ScoreDetail: its name, its count and its points.</summary>
		private static string GetScoreLine(string name, string count, string points)
		{
			// PARTS rebuilds how the three labels follow each other in a dump: a newline, a
			// two-space indent, then the shared path. The expected string therefore matches one
			// contiguous block of the log.
			const string PARTS = "\n  MenuPrefabs/game_result/result_text_score/";
			return "result_text_score/text_1 \"[FFFFFF]" + name + "[-]\"" + PARTS + "text_2 \"[FFFFFF]" + count + "[-]\"" + PARTS + "text_3 \"[FFFFFF]" + points + "[-]\"";
		}

		[Fact]
		public void AScoreStageShowsTheScoreAndItsParts()
		{
			// (ja)2つ目のエリアのステージ1はスコアのステージ（クリアタイプ3）
			using (GameRun run = PlayToResult(GAME_END, 2))
			{
				// button_detail opens the score breakdown. The dumps before and after it capture
				// the total on both popups.
				run.Run("wait 150", "dump", "tap button_detail/button", "wait 60", "dump");
				// (ja)スコアはゲームが数えたもの：倒した敵 2、全滅、ノーコンティニュー、与えたダメージ
				string score = Work.game.GetNumOfTotalScore().ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
				Assert.Contains("popup_game_result_4/text_score_1 \"[FFFFFF]" + score + "[-]\"", run.log);
				Assert.Contains("popup_game_result_5/text_score_1 \"[FFFFFF]" + score + "点[-]\"", run.log);
				Assert.Contains(GetScoreLine("倒した敵", "×2", "200"), run.log);
				Assert.Contains(GetScoreLine("敵を全滅", "×1", "300"), run.log);
				// Damage counts in units of 850: the shown count is the damage score divided by
				// 850 with integer division. For example, 2550 shows ×3.
				Assert.Contains(GetScoreLine("与えたダメージ", "×" + Work.game.GetNumOfScore(Define.ScoreType.DelAllDamage) / 850, Work.game.GetNumOfScore(Define.ScoreType.DelAllDamage).ToString()), run.log);
				// The total adds the enemies (200), the wipe-out (300), a fixed 350 and the damage
				// score. The 350 is the one part not checked line by line here.
				Assert.Equal(Work.game.GetNumOfTotalScore(), 200 + 300 + 350 + Work.game.GetNumOfScore(Define.ScoreType.DelAllDamage));
				// back2 closes the detail screen. The next button then moves on to the coin popup,
				// like the first test.
				run.Run("tap MenuPrefabs/common/button_back2/button", "wait 60", "tap MenuPrefabs/common/button_next/button", "wait 350", "dump");
				Assert.Contains("popup_game_result_2/text_getcoin \"[FFFFFF]コイン300枚[-]\"", run.log);
				// (ja)スコアの画面の「次へ」はその画面とともに消え、結果の「次へ」でステージの地図まで戻る
				run.Run("touch 320 568", "wait 200", "tap MenuPrefabs/common/button_next/button", "wait 100", "tap button_ok/button", "wait 300", "tap MenuPrefabs/common/button_next/button",
					"wait 100", "tap MenuPrefabs/common/button_next/button", "wait 100", "tap button_no/button", "wait 400", "dump");
				// After the game ends, the stage map comes back with its stage button.
				Assert.Contains("[button] button_stage_01/button", run.log.Substring(run.log.IndexOf("end Game")));
				Assert.Equal(0, UnityEngine.EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void AnErrorFromGameEndGoesBackHomeWithoutTheResult()
		{
			// GameEnd answers with an error header carrying code 900700, and its body holds only
			// an empty clearMissionIds.
			using (GameRun run = PlayToResult("{\"clearMissionIds\":[]}", 1, "{\"status\":-1,\"status_param\":\"\",\"error_code\":900700}"))
			{
				run.Run("wait 100", "dump", "tap button_ok/button", "wait 200");
				Assert.Contains("text_dialog \"[FFFFFF]このエリアの期間は終わりました[-]\"", run.log);
				Assert.DoesNotContain("start GameResult", run.log);
				Assert.Contains("end Game (exit 1)", run.log);
				Assert.Contains("start Home", run.log.Substring(run.log.IndexOf("end Game")));
				// Coins stay at the starting 3000, so nothing from the failed clear is added.
				Assert.Equal(3000, Work.serverSaveData.coin);
			}
		}
	}
}
