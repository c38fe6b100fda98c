using System.Collections.Generic;
using Evlelia;
using Xunit;

namespace Tests
{
	///<summary>
	///The battle: stage 13101101 (two waves, one enemy each) played from Main, with the Work values that the stage choice sets, to its clear or its retire.
	///</summary>
	[Collection("engine")]
	public class BattleTests
	{
		///<summary>A throw of the character at the start: pulled back to the left and let go.</summary>
		public const string THROW_WAVE_1 = "drag 320 364 200 364 10";
		public const string THROW_WAVE_2 = "drag 320 453 200 453 10";

		///<summary>
		///From Home's menu to the battle as the stage choice leaves it: StageSelect's StageList reply, the area and stage,
		///FriendSelect's team and no helper, ItemSelect's no items; Home then ends to the game.
		///</summary>
		public static void StartBattle(GameRun run)
		{
			Network.SetBackToTitle(false);	// (ja)前のテストの通信エラーが残らないように
			// (ja)GameRun.StartToHome と同じ道のり：キャラクターのレベル上限は character_levelcap_info の番号
			run.SetReply("PlayerDataGet", GameRun.PLAYER_DATA.Replace("\"levelcap\":20", "\"levelcap\":1"));
			run.player.Start("Evlelia.Main");
			run.Run("wait 260", "tap button_yes/button", "wait 60", "tap button_name/button", "wait 5", "type Hanako", "wait 10",
				"tap button_decided/button", "wait 30", "tap button_yes/button", "wait 100", "touch 320 568", "wait 200");
			Evlelia.Api.StageList.Response stageList = new Evlelia.Api.StageList.Response();
			stageList.stages = new List<Evlelia.Api.StageList.Stage>();
			stageList.stages.Add(new Evlelia.Api.StageList.Stage());
			stageList.stages[0].id = 13101101;
			stageList.stages[0].rewardType = 4;
			stageList.stages[0].numRewards = 100;
			for (int i = 1; i <= 3; i++)
			{
				Evlelia.Api.StageList.Mission mission = new Evlelia.Api.StageList.Mission();
				mission.id = i;
				mission.rewardType = 3;
				mission.numRewards = 10 * i;
				stageList.stages[0].missions.Add(mission);
			}
			Work.serverSaveData.SyncStageMissionData(13101011, stageList);
			Work.decidedAreaID = 13101011;
			Work.playStageID = 13101101;
			Work.selectedTeamNo = 1;
			Work.helperList = null;
			for (int i = 0; i < 3; i++)
			{
				Work.selectedItemIDs[i] = -1;
			}
			Work.home.Exit(Home.EXIT_CODE_GAME);
			run.Run("wait 400");
		}

		///<summary>Both waves cleared by throws: each enemy (150 HP) falls to the second throw.</summary>
		public static void ClearStage(GameRun run)
		{
			run.Run(THROW_WAVE_1, "wait 300");
			Assert.Single(Work.game.GetEnemies());
			int hitPoint = Work.game.GetEnemies()[0].GetHitPoint();
			Assert.InRange(hitPoint, 1, 149);
			run.Run(THROW_WAVE_1, "wait 400");
			run.Run(THROW_WAVE_2, "wait 300", THROW_WAVE_2, "wait 300");
		}

		[Fact]
		public void ThrowsDefeatTheEnemiesAndTheClearSendsGameEnd()
		{
			using (GameRun run = new GameRun())
			{
				StartBattle(run);
				Assert.Contains("start Game", run.log);
				Assert.StartsWith("{\"areaId\":13101011,\"stageId\":13101101,\"teamNo\":1,", run.server.GetLastRequest("GameStart"));
				ClearStage(run);
				Assert.Contains("end Enemy", run.log);
				string gameEnd = run.server.GetLastRequest("GameEnd");
				Assert.NotNull(gameEnd);
				Assert.Contains("\"result\":1", gameEnd);
				Assert.Contains("\"characters\":[{\"charaId\":1,\"addExp\":20},{\"charaId\":2,\"addExp\":22}]", gameEnd);
			}
		}
		[Fact]
		public void PauseResumesAndItsGiveUpRetiresWithGameRetire()
		{
			using (GameRun run = new GameRun())
			{
				StartBattle(run);
				run.Run("tap MenuPrefabs/game/button_game_pause/button", "wait 60", "dump", "tap button_restart/button", "wait 60");
				Assert.Contains("ゴールド100枚", run.log);
				Assert.Contains("end PauseMenu", run.log);
				Assert.Contains("start GameMenu", run.log);
				run.Run(THROW_WAVE_1, "wait 300");
				run.Run("key escape", "wait 60", "tap button_cancel/button", "wait 30", "dump");
				Assert.Contains("ミッションをあきらめますか？", run.log);
				run.Run("tap button_yes/button", "wait 100");
				Assert.Equal("{\"gameId\":15,\"dailymission\":{\"missionId\":0,\"score\":0}}", run.server.GetLastRequest("GameRetire"));
				Assert.Null(run.server.GetLastRequest("GameEnd"));
				Assert.Contains("end Game (exit 1)", run.log);
			}
		}
	}
}
