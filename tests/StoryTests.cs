/*
 * Drives the game from Main to Home through a GameRun as a new player, then steps the story with
 * touches and waits and checks the log's dumped texts, their order, and which BGM the Sound
 * object's audio sources are playing. StartAsNewPlayer and StartToTheEventStage set the server
 * replies before starting, so each reply is in place when a screen asks for it. IsShown and
 * IsBgmPlaying read the live scene rather than the log. Several tests also require
 * EngineLoop.exceptionCount to stay at zero. The xUnit collection attribute keeps these tests from
 * running in parallel with the other engine tests.
 */
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The story: StoryPlayer plays a shipped script through Home (the prologue of a new player's tutorial).
	[Collection("engine")]
	public class StoryTests
	{
		///<summary>A new player: no tutorial done yet.</summary>
		public const string NEW_PLAYER_DATA = "{\"userInfo\":{\"user\":{\"name\":\"Hanako\",\"exp\":0,\"lifeCnt\":20,\"coinCnt\":3000,\"goldCnt\":50}},"
			+ "\"teamInfo\":{\"currentTeamNo\":1,\"team\":[{\"teamNo\":1,\"charaId1\":1,\"charaId2\":0,\"charaId3\":0,\"charaId4\":0,\"charaId5\":0,\"charaId6\":0,\"leader\":1}]},"
			+ "\"charaInfo\":{\"status\":{\"totalCharaCount\":1},\"chara\":[{\"charaId\":1,\"mstCharaId\":10001101,\"levelcap\":1,\"exp\":0,\"status\":\"N\"}]},"
			+ "\"stageInfo\":{\"clearMissionCnt\":0,\"stage\":[],\"area\":[],\"closedStageIds\":[]},\"itemInfo\":{\"item\":[]},\"tutorialId\":[]}";

		///<summary>
		///From Main through the terms, the name entry and the title's touch to Home, as a new player (or with this player data).
		///</summary>
		public static void StartAsNewPlayer(GameRun run, string playerData = NEW_PLAYER_DATA)
		{
			// Set before Start, so the player data reply is ready when startup requests it.
			run.SetReply("PlayerDataGet", playerData);
			run.player.Start("Evlelia.Main");
			// Each wait gives the next screen frames to appear; a tap sent before its button
			// exists finds nothing on screen and the script goes astray. The closing touch at 320
			// 568 is the middle of the 640 x 1136 screen, which leaves the title.
			run.Run("wait 260", "tap button_close/button", "wait 30", "tap button_yes/button", "wait 60", "tap button_name/button", "wait 5", "type Hanako", "wait 10",
				"tap button_decided/button", "wait 30", "tap button_yes/button", "wait 100", "touch 320 568");
		}

		[Fact]
		public void ThePrologueStoryShowsItsTextsInOrderAndEndsAtHome()
		{
			using (GameRun run = new GameRun())
			{
				StartAsNewPlayer(run);
				// The long wait lets Home hand over to the story; dump writes the shown texts into
				// the log.
				run.Run("wait 250", "dump");
				Assert.Contains("start StoryPlayer", run.log);
				Assert.True(IsBgmPlaying("bgm_story"));
				// No character stands on screen before the first touch.
				Assert.False(IsShown("AnimPrefabs/story/chara_10001"));
				// (ja)タッチを待つ間は次へ進まない
				run.Run("wait 60");
				Assert.DoesNotContain("ぼく、乱太郎", run.log);

				// The first touch moves to the spoken line, which brings the character in, while
				// the story keeps running.
				run.Run("touch 320 568", "wait 100", "dump");
				Assert.True(IsShown("AnimPrefabs/story/chara_10001"));
				Assert.DoesNotContain("end StoryPlayer", run.log);
				// The second touch passes the last line and ends the story.
				run.Run("touch 320 568", "wait 60");

				string log = run.log;
				int first = log.IndexOf("text_message \"[FFFFFF]ここは忍術学園。一年は組のよい子たちが忍者を目指して学んでいる。[-]\"");
				int second = log.IndexOf("text_message \"[FFFFFF]ぼく、乱太郎！いっしょに修行しよう！[-]\"");
				// IndexOf gives -1 for a missing text, so this checks that both lines were dumped
				// and that the narration came first.
				Assert.True(first >= 0 && second > first);
				// (ja)二つ目は乱太郎の台詞：名前が出る
				Assert.Contains("text_name \"[FFFFFF]乱太郎[-]\"", log);
				Assert.True(log.IndexOf("end StoryPlayer") > second);
				// Home starts only after the story has ended, and the music switches from the
				// story's BGM to the theme.
				Assert.True(log.IndexOf("start HomeMenu") > log.IndexOf("end StoryPlayer"));
				Assert.False(IsBgmPlaying("bgm_story"));
				Assert.True(IsBgmPlaying("bgm_theme"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void ATouchWhileTheTextIsTypedShowsItAllAndDoesNotSkipTheTouchWait()
		{
			using (GameRun run = new GameRun())
			{
				StartAsNewPlayer(run);
				// (ja)文字送りの途中でタッチ：文が全て出て、タッチ待ちはそのまま
				UILabel label = null;
				// Polls one frame at a time, for at most 400 frames, until text_message exists and
				// its label holds any text.
				for (int i = 0; i < 400 && (label == null || label.text.Length == 0); i++)
				{
					run.Run("wait 1");
					GameObject message = GameObject.Find("text_message");
					label = (message != null) ? message.GetComponent<UILabel>() : null;
				}
				// The label still holds fewer characters than the full first line, so the touch
				// below lands while the text is being typed.
				Assert.True(label.text.Length < 30);
				run.Run("touch 320 568", "wait 30", "dump");
				string log = run.log;
				// The touch completes the whole line but does not count as the touch that moves
				// on, so the second line is still absent.
				Assert.Contains("text_message \"[FFFFFF]ここは忍術学園。一年は組のよい子たちが忍者を目指して学んでいる。[-]\"", log);
				Assert.DoesNotContain("ぼく、乱太郎", log);
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void AClearedEventStagesStoryButtonPlaysItsTwoStoriesAndReturnsToTheStageMap()
		{
			using (GameRun run = new GameRun())
			{
				// A firstClearDt of 1 marks the stage as cleared, which shows the story button.
				StartToTheEventStage(run, 1);
				run.Run("tap MenuPrefabs/area/button_story_small/button", "wait 120", "dump");
				Assert.True(IsBgmPlaying("bgm_story"));
				// After three touches the first story is over and the second one plays with its
				// own BGM.
				run.Run("touch 320 568", "wait 100", "dump", "touch 320 568", "wait 60", "dump", "touch 320 568", "wait 120", "dump");
				Assert.True(IsBgmPlaying("bgm_funny"));
				run.Run("touch 320 568", "wait 60", "dump", "touch 320 568", "wait 100");

				string log = run.log;
				string[] texts = { "裏山に何かいるみたいだよ。", "乱太郎、待ってくれよ～！", "きり丸、あそこを見て！", "なんだ、ただのタヌキだったのか。", "学園に帰ろう！" };
				// Starts from the stage map's exit with code 3, so every line has to come after
				// it; a missing line gives -1 and fails with its text as the message.
				int last = log.IndexOf("end StageSelect (exit 3)");
				foreach (string text in texts)
				{
					int next = log.IndexOf("text_message \"[FFFFFF]" + text + "[-]\"");
					Assert.True(next > last, text);
					last = next;
				}
				Assert.Contains("text_name \"[FFFFFF]きり丸[-]\"", log);
				// Splitting on a text gives one more part than it has occurrences, so 2 means
				// exactly two stories ended.
				Assert.Equal(2, log.Split("end StoryPlayer").Length - 1);
				Assert.True(log.LastIndexOf("start StageSelect") > log.LastIndexOf("end StoryPlayer"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void AnEventStageNotYetClearedPlaysItsStartStoryBeforeTheBattle()
		{
			using (GameRun run = new GameRun())
			{
				// A single helper, so button_friend_0 is that one.
				run.SetReply("HelperList", "{\"friends\":[{\"code\":200001,\"name\":\"Tarou\",\"playerExp\":300,\"mstCharaId\":10003101,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":1}]}");
				// A firstClearDt of 0: the stage is not cleared yet.
				StartToTheEventStage(run, 0);
				run.Run("tap MenuPrefabs/common/button_play_guts/button", "wait 120", "touch 320 1000", "tap button_friend_0/button", "wait 10",
					"tap MenuPrefabs/common/button_next/button", "wait 120", "tap MenuPrefabs/common/button_play/button", "wait 300", "dump");
				Assert.Contains("text_message \"[FFFFFF]裏山に何かいるみたいだよ。[-]\"", run.log);
				// The trailing newline matches only the Game screen itself and not longer names
				// that begin with Game.
				Assert.DoesNotContain("] start Game\n", run.log);
				run.Run("touch 320 568", "wait 100", "touch 320 568", "wait 60", "touch 320 568", "wait 200");
				Assert.True(run.log.IndexOf("] start Game\n") > run.log.IndexOf("end StoryPlayer"));
				// The closing story's line is not shown, so only the start story plays before the
				// battle.
				Assert.DoesNotContain("なんだ、ただのタヌキだったのか。", run.log);
			}
		}

		///<summary>
		///From the start to the event area's stage detail: the stage cleared at firstClearDt (0: not yet), tutorial 21 (the battle's) and 61 (the areas') done.
		///</summary>
		private static void StartToTheEventStage(GameRun run, int firstClearDt)
		{
			string missions = "{\"id\":1,\"cleared\":true,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0}";
			// Copies mission 1 as missions 2 and 3, so all three are cleared, matching the area's
			// clearMissionCnt of 3.
			missions += "," + missions.Replace("\"id\":1", "\"id\":2") + "," + missions.Replace("\"id\":1", "\"id\":3");
			run.SetReply("AreaList", "{\"mainScenarioAreas\":[],\"subScenarioAreas\":[],\"eventAreas\":[{\"areaId\":13901011,\"firstPlayDt\":1,\"clearMissionCnt\":3}],"
				+ "\"trainingPlaceAreas\":[],\"openAreaId\":[13901011],\"openStage\":[{\"areaId\":13901011,\"stageId\":13901101}]}");
			run.SetReply("StageList", "{\"stages\":[{\"id\":13901101,\"highScore\":0,\"firstClearDt\":" + firstClearDt + ",\"rewardType\":3,\"numRewards\":50,\"rewardId\":0,\"waveId\":1,\"missions\":[" + missions + "],\"waves\":[]}]}");
			// Each Replace works only if GameRun.PLAYER_DATA holds that exact text; otherwise the
			// string is left unchanged and the stage, area and tutorials are not added.
			run.StartToHome(GameRun.PLAYER_DATA.Replace("\"stage\":[]", "\"stage\":[{\"areaId\":13901011,\"stageId\":13901101,\"firstClearDt\":" + firstClearDt + "}]")
				.Replace("\"area\":[]", "\"area\":[{\"areaId\":13901011,\"firstClearDt\":0}]").Replace("\"tutorialId\":[100,301]", "\"tutorialId\":[21,61,100,301]"));
			// Closes Home's notice, then opens the area map, the event area's button 91 and its
			// first stage's detail.
			run.Run("key escape", "wait 60", "tap button_play/button", "wait 100", "tap MenuPrefabs/area/button_area_91/button", "wait 100",
				"tap button_stage_01/button", "wait 60");
		}

		///<summary>Whether an active object of that name is under the story.</summary>
		public static bool IsShown(string name)
		{
			// GameRun.PLAYER_DATA aside, Find returns null when no active StoryPlayer exists, and
			// the method then answers false.
			GameObject story = GameObject.Find("StoryPlayer");
			if (story == null)
			{
				return false;
			}
			// Without includeInactive, only active objects are returned, the story itself among
			// them, so hidden children count as not shown.
			foreach (Transform transform in story.GetComponentsInChildren<Transform>())
			{
				if (transform.name == name)
				{
					return true;
				}
			}
			return false;
		}

		///<summary>Whether the stream plays that BGM.</summary>
		public static bool IsBgmPlaying(string name)
		{
			foreach (AudioSource source in GameObject.Find("Sound").GetComponents<AudioSource>())
			{
				// EndsWith lets a clip whose name carries a prefix still match.
				if (source.isPlaying && source.clip != null && source.clip.name.EndsWith(name))
				{
					return true;
				}
			}
			return false;
		}
	}
}
