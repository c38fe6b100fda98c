using System.Collections.Generic;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The story (StoryPlayer from the stage detail's story button) and a new player's tutorial.
	[Collection("engine")]
	public class StoryTests
	{
		private const string AREA_LIST = "{\"mainScenarioAreas\":[{\"areaId\":13101011,\"firstPlayDt\":1,\"clearMissionCnt\":1}],\"subScenarioAreas\":[],\"eventAreas\":[],"
			+ "\"trainingPlaceAreas\":[],\"openAreaId\":[13101011],\"openStage\":[{\"areaId\":13101011,\"stageId\":13101101},{\"areaId\":13101011,\"stageId\":13101102}]}";

		///<summary>The first area's three stages: 1 and 2 cleared once, so that stage 2's detail has its story button.</summary>
		private static readonly string STAGE_LIST = "{\"stages\":[" + GetStage(13101101, 1) + "," + GetStage(13101102, 1) + "," + GetStage(13101103, 0) + "]}";

		private static string GetStage(int stageID, int firstClearDt)
		{
			return "{\"id\":" + stageID + ",\"highScore\":0,\"firstClearDt\":" + firstClearDt + ",\"rewardType\":3,\"numRewards\":50,\"rewardId\":0,\"waveId\":1,"
				+ "\"missions\":[" + GetMission(1) + "," + GetMission(2) + "," + GetMission(3) + "],\"waves\":[]}";
		}

		private static string GetMission(int id)
		{
			return "{\"id\":" + id + ",\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0}";
		}

		private static string GetPlayingClips()
		{
			List<string> names = new List<string>();
			foreach (GameObject root in UnityEngine.EngineLoop.GetRootObjects())
			{
				foreach (AudioSource source in root.GetComponentsInChildren<AudioSource>())
				{
					if (source.isPlaying && source.clip != null)
					{
						names.Add(source.clip.name);
					}
				}
			}
			return string.Join(",", names);
		}

		private static bool ExistsObject(string name)
		{
			foreach (GameObject root in UnityEngine.EngineLoop.GetRootObjects())
			{
				foreach (Transform child in root.GetComponentsInChildren<Transform>())
				{
					if (child.name == name)
					{
						return true;
					}
				}
			}
			return false;
		}

		[Fact]
		public void TheStageStoryShowsItsTextsInOrderAndEndsBackAtTheStageMap()
		{
			using (GameRun run = new GameRun())
			{
				// (ja)起動時のお知らせ（1日1回、つまりプロセスに1回）を出させて、戻るキーで閉じる
				Work.lastStartupInfoViewTime = 0;
				run.SetReply("AreaList", AREA_LIST);
				run.SetReply("StageList", STAGE_LIST);
				run.StartToHome();
				run.Run("key escape", "wait 60", "tap button_play/button", "wait 100", "tap MenuPrefabs/area/button_area_01/button", "wait 200",
					"tap button_stage_02/button", "wait 60", "tap MenuPrefabs/area/button_story_small/button", "wait 90");
				Assert.Contains("start StoryPlayer", run.log);
				Assert.Contains("bgm_story", GetPlayingClips());
				// (ja)乱太郎が出ていて、きり丸は2つ目の会話で出てくる
				Assert.True(ExistsObject("StoryPrefabs/chara/c10001"));
				Assert.False(ExistsObject("StoryPrefabs/chara/c10002"));
				run.Run("dump", "touch 320 568", "wait 90");
				Assert.True(ExistsObject("StoryPrefabs/chara/c10002"));

				// (ja)タッチで会話を進める：開始のストーリーの4つと、終わりのストーリーの3つ
				for (int i = 0; i < 8; i++)
				{
					run.Run("dump", "touch 320 568", "wait 90");
				}
				string[] texts =
				{
					"きり丸、こっちの道で合ってるの？", "乱太郎[-]", "まかせとけって！", "きり丸[-]", "ええっ、それが目当てだったの！？", "さあ行くぞ、乱太郎！",
					"end StoryPlayer", "小銭、どこにもなかった……", "しんべヱが先に拾っちゃったのかもね。", "こうして二人は、学園へ帰っていった。",
				};
				string log = run.log;
				int position = log.IndexOf("start StoryPlayer");
				foreach (string text in texts)
				{
					int next = log.IndexOf(text, position);
					Assert.True(next >= position, text);
					position = next;
				}
				run.Run("wait 60");
				Assert.Contains("start StageSelect", run.log.Substring(position));
				Assert.DoesNotContain("bgm_story", GetPlayingClips());
				Assert.Equal(0, UnityEngine.EngineLoop.exceptionCount);
			}
		}

		///<summary>From the start to Home as GameRun.StartToHome goes, as a player whose PlayerDataGet lists these tutorial ids.</summary>
		private static void StartToHome(GameRun run, string tutorialIDs)
		{
			run.SetReply("PlayerDataGet", GameRun.PLAYER_DATA.Replace("\"tutorialId\":[100,301]", "\"tutorialId\":[" + tutorialIDs + "]"));
			run.player.Start("Evlelia.Main");
			run.Run("wait 260", "tap button_close/button", "wait 30", "tap button_yes/button", "wait 60", "tap button_name/button", "wait 5", "type Hanako", "wait 10",
				"tap button_decided/button", "wait 30", "tap button_yes/button", "wait 100", "touch 320 568", "wait 200");
		}

		[Fact]
		public void ANewPlayersPrologueIsAStoryThenTheTutorialPagesMoveOnByTouchOrTheirButton()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("AreaList", AREA_LIST.Replace(",{\"areaId\":13101011,\"stageId\":13101102}", string.Empty));
				run.SetReply("StageList", STAGE_LIST.Replace("\"firstClearDt\":1", "\"firstClearDt\":0"));
				StartToHome(run, string.Empty);
				// (ja)プロローグ：チュートリアル 1 のフェーズ 0 はスクリプトのページで、ストーリーとして再生される
				for (int i = 0; i < 4; i++)
				{
					run.Run("dump", "touch 320 568", "wait 90");
				}
				run.Run("wait 60", "dump");
				string log = run.log;
				int prologue = log.IndexOf("ここは忍術学園。");
				Assert.True(prologue > log.IndexOf("start StoryPlayer"));
				Assert.True(log.IndexOf("よろしくな！", prologue) > prologue);
				int home = log.IndexOf("start HomeMenu");
				Assert.True(home > log.IndexOf("end StoryPlayer"));
				Assert.Contains("text_1 \"[FFFFFF]忍術学園へようこそ！", log.Substring(home));

				// (ja)ボタンで進むページ、タッチで進むページ
				run.Run("tap button_1/button", "wait 30", "tap button_play/button", "wait 120", "tap MenuPrefabs/area/button_area_01/button", "wait 100", "dump");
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
				StartToHome(run, "51");
				run.Run("dump");
				Assert.Contains("これでチュートリアルはおしまい。", run.log);
				Assert.Null(run.server.GetLastRequest("TutorialSave"));
				run.Run("tap button_1/button", "wait 30");
				Assert.Contains("\"tutorialId\":61", run.server.GetLastRequest("TutorialSave"));
				Assert.True(Work.serverSaveData.ExistsTutorialID(61));
				Assert.True(Work.deviceSaveData.titleCallRandomized);
			}
		}
	}
}
