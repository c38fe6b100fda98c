using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The tutorial: a new player's first pages after the prologue, and the last page whose end saves the progress on the server.
	[Collection("engine")]
	public class TutorialTests
	{
		[Fact]
		public void ANewPlayersPagesShowTheirTextsAndLeadThroughTheStageChoiceToTheTutorialBattle()
		{
			using (GameRun run = new GameRun())
			{
				string stage = "{\"id\":13101101,\"highScore\":0,\"firstClearDt\":0,\"rewardType\":3,\"numRewards\":50,\"rewardId\":0,\"waveId\":1,\"missions\":["
					+ "{\"id\":1,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0},{\"id\":2,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0},"
					+ "{\"id\":3,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0}],\"waves\":[]}";
				run.SetReply("StageList", "{\"stages\":[" + stage + "," + stage.Replace("13101101", "13101102") + "," + stage.Replace("13101101", "13101103") + "]}");
				run.SetReply("HelperList", "{\"friends\":[{\"code\":200001,\"name\":\"Tarou\",\"playerExp\":300,\"mstCharaId\":10003101,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":1}]}");
				run.SetReply("AreaList", "{\"mainScenarioAreas\":[{\"areaId\":13101011,\"firstPlayDt\":0,\"clearMissionCnt\":0}],\"subScenarioAreas\":[],\"eventAreas\":[],"
					+ "\"trainingPlaceAreas\":[],\"openAreaId\":[13101011],\"openStage\":[{\"areaId\":13101011,\"stageId\":13101101}]}");
				run.StartToHome(StoryTests.NEW_PLAYER_DATA);
				run.Run("wait 50", "touch 320 568", "wait 100", "touch 320 568", "wait 100", "dump");
				Assert.Contains("end StoryPlayer", run.log);
				Assert.Contains("text_1 \"[FFFFFF]ホームだよ。まずは「冒険」から修行に出かけよう！[-]\"", run.log);
				// (ja)ページを読むまで冒険には出られない
				run.Run("tap button_play/button", "wait 30");
				Assert.DoesNotContain("start AreaSelect", run.log);
				run.Run("tap button_1/button", "wait 30");
				Assert.Null(GameObject.Find("text_1"));
				run.Run("tap button_play/button", "wait 120");
				Assert.Contains("start AreaSelect", run.log);
				Assert.Null(run.server.GetLastRequest("TutorialSave"));

				// (ja)ステージの地図、ステージ、助っ人の説明を経て、チュートリアルの戦いへ
				run.Run("tap MenuPrefabs/area/button_area_01/button", "wait 100", "dump", "touch 320 568", "wait 30", "tap button_stage_01/button", "wait 60", "touch 320 568", "wait 30",
					"dump", "tap button_1/button", "wait 30", "tap MenuPrefabs/common/button_play_guts/button", "wait 120", "dump", "tap button_1/button", "wait 30",
					"tap MenuPrefabs/common/button_next/button", "wait 120", "tap MenuPrefabs/common/button_play/button", "wait 300", "dump");
				string log = run.log;
				string[] pages = { "修行するステージを選んでね。", "「スタート」で修行を始めよう！", "いっしょに戦う助っ人を選んでね。", "キャラクターを引っぱって、離すと飛んでいくよ。" };
				int last = 0;
				foreach (string page in pages)
				{
					int next = log.IndexOf("text_1 \"[FFFFFF]" + page + "[-]\"");
					Assert.True(next > last, page);
					last = next;
				}
				Assert.Contains("13101101", run.server.GetLastRequest("GameTutorialStart"));
				Assert.Null(run.server.GetLastRequest("GameStart"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void TheLastPageSavesTheTutorialOnTheServer()
		{
			using (GameRun run = StartAtTheLastPage())
			{
				run.Run("dump");
				Assert.Contains("text_1 \"[FFFFFF]これでチュートリアルはおしまい。たくさん修行してね！[-]\"", run.log);
				run.Run("tap button_1/button", "wait 60");
				Assert.Contains("\"tutorialId\":61", run.server.GetLastRequest("TutorialSave"));
				Assert.True(Work.serverSaveData.ExistsTutorialID(61));
				// (ja)保存が終わるとホームが使えるようになり、ログインの案内が出る
				Assert.Contains("/web/information", run.log);
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void AFailedSaveKeepsTheTutorialUndone()
		{
			using (GameRun run = StartAtTheLastPage())
			{
				run.SetReply("TutorialSave", "{\"tutorialId\":0}", "{\"status\":0,\"status_param\":\"\",\"error_code\":900100}");
				run.Run("tap button_1/button", "wait 60", "dump", "tap button_ok/button", "wait 60");
				Assert.Contains("text_dialog", run.log);
				Assert.NotNull(run.server.GetLastRequest("TutorialSave"));
				Assert.False(Work.serverSaveData.ExistsTutorialID(61));
				Assert.DoesNotContain("/web/information", run.log);
			}
		}

		///<summary>
		///From the start to Home as a player who has done every tutorial but the last page (61).
		///</summary>
		private static GameRun StartAtTheLastPage()
		{
			GameRun run = new GameRun();
			run.StartToHome(StoryTests.NEW_PLAYER_DATA.Replace("\"tutorialId\":[]", "\"tutorialId\":[51]"));
			return run;
		}
	}
}
