using Evlelia;
using Xunit;

namespace Tests
{
	/// A new player's tutorial: after the prologue, the pages of tutorial_info as the screens show them, and the saved steps.
	[Collection("engine")]
	public class TutorialTests
	{
		///<summary>The first area, open with its first stage, nothing cleared.</summary>
		private const string AREA_LIST = "{\"mainScenarioAreas\":[{\"areaId\":13101011,\"firstPlayDt\":0,\"clearMissionCnt\":0}],\"subScenarioAreas\":[],\"eventAreas\":[],"
			+ "\"trainingPlaceAreas\":[],\"openAreaId\":[13101011],\"openStage\":[{\"areaId\":13101011,\"stageId\":13101101}]}";

		private static readonly string STAGE_LIST = "{\"stages\":[" + GetStage(13101101) + "," + GetStage(13101102) + "," + GetStage(13101103) + "]}";

		private static string GetStage(int stageID)
		{
			string mission = "{\"id\":1,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0}";
			return "{\"id\":" + stageID + ",\"highScore\":0,\"firstClearDt\":0,\"rewardType\":3,\"numRewards\":50,\"rewardId\":0,\"waveId\":1,"
				+ "\"missions\":[" + mission + "," + mission.Replace("\"id\":1", "\"id\":2") + "," + mission.Replace("\"id\":1", "\"id\":3") + "],\"waves\":[]}";
		}

		[Fact]
		public void AfterThePrologueTheTutorialPagesMoveOnByTheirButtonOrATouch()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("AreaList", AREA_LIST);
				run.SetReply("StageList", STAGE_LIST);
				StoryTests.StartAsNewPlayer(run);
				run.Run("wait 250", "touch 320 568", "wait 100", "touch 320 568", "wait 100", "dump");
				string log = run.log;
				int home = log.IndexOf("start HomeMenu");
				Assert.True(home > log.IndexOf("end StoryPlayer"));
				Assert.Contains("text_1 \"[FFFFFF]忍術学園へようこそ！", log.Substring(home));

				// (ja)ボタンで進むページ（ホーム、ステージの詳細）、タッチで進むページ（ステージの地図）
				run.Run("tap button_1/button", "wait 30", "tap button_play/button", "wait 120", "tap MenuPrefabs/area/button_area_01/button", "wait 100", "dump");
				System.Console.WriteLine(run.log.Substring(home));
				Assert.Contains("光っているステージを押してね", run.log.Substring(home));
				run.Run("touch 320 568", "wait 30", "tap button_stage_01/button", "wait 60", "dump", "touch 320 568", "wait 30", "dump");
				log = run.log.Substring(home);
				Assert.True(log.IndexOf("「出撃」を押すと") > log.IndexOf("そのステージの課題が見られるよ"));
				Assert.Equal(0, UnityEngine.EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void TheLastTutorialStepIsSavedOnTheServerAndHomeGoesOn()
		{
			using (GameRun run = new GameRun())
			{
				// (ja)チュートリアル 51 まで済んだプレイヤー：ホームが最後の説明（61）を出す
				run.SetReply("PlayerDataGet", GameRun.PLAYER_DATA.Replace("\"tutorialId\":[100,301]", "\"tutorialId\":[51]"));
				run.player.Start("Evlelia.Main");
				run.Run("wait 260", "tap button_close/button", "wait 30", "tap button_yes/button", "wait 60", "tap button_name/button", "wait 5", "type Hanako", "wait 10",
					"tap button_decided/button", "wait 30", "tap button_yes/button", "wait 100", "touch 320 568", "wait 200", "dump");
				Assert.Contains("これでチュートリアルはおしまい。", run.log);
				Assert.Null(run.server.GetLastRequest("TutorialSave"));
				run.Run("tap button_1/button", "wait 30");
				Assert.Contains("\"tutorialId\":61", run.server.GetLastRequest("TutorialSave"));
				Assert.True(Work.serverSaveData.ExistsTutorialID(61));
				Assert.True(Work.deviceSaveData.titleCallRandomized);
			}
		}

		[Fact]
		public void AFailedSaveKeepsTheLastStepUndone()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("TutorialSave", "{\"tutorialId\":0}", "{\"status\":0,\"status_param\":\"\",\"error_code\":900100}");
				run.StartToHome(GameRun.PLAYER_DATA.Replace("\"tutorialId\":[100,301]", "\"tutorialId\":[51]"));
				run.Run("tap button_1/button", "wait 60", "dump", "tap button_ok/button", "wait 60");
				Assert.Contains("text_dialog", run.log);
				Assert.NotNull(run.server.GetLastRequest("TutorialSave"));
				Assert.False(Work.serverSaveData.ExistsTutorialID(61));
				Assert.False(Work.deviceSaveData.titleCallRandomized);
			}
		}
	}
}
