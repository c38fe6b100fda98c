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
			+ "\"charaInfo\":{\"status\":{\"totalCharaCount\":1},\"chara\":[{\"charaId\":1,\"mstCharaId\":10001101,\"levelcap\":20,\"exp\":0,\"status\":\"N\"}]},"
			+ "\"stageInfo\":{\"clearMissionCnt\":0,\"stage\":[],\"area\":[],\"closedStageIds\":[]},\"itemInfo\":{\"item\":[]},\"tutorialId\":[]}";

		///<summary>
		///From Main through the terms, the name entry and the title's touch to Home, as a new player (or with this player data).
		///</summary>
		public static void StartAsNewPlayer(GameRun run, string playerData = NEW_PLAYER_DATA)
		{
			run.SetReply("PlayerDataGet", playerData);
			run.player.Start("Evlelia.Main");
			run.Run("wait 260", "tap button_close/button", "wait 30", "tap button_yes/button", "wait 60", "tap button_name/button", "wait 5", "type Hanako", "wait 10",
				"tap button_decided/button", "wait 30", "tap button_yes/button", "wait 100", "touch 320 568");
		}

		[Fact]
		public void ThePrologueStoryShowsItsTextsInOrderAndEndsAtHome()
		{
			using (GameRun run = new GameRun())
			{
				StartAsNewPlayer(run);
				run.Run("wait 250", "dump");
				Assert.Contains("start StoryPlayer", run.log);
				Assert.True(IsBgmPlaying("bgm_story"));
				Assert.False(IsShown("AnimPrefabs/story/chara_10001"));
				// (ja)タッチを待つ間は次へ進まない
				run.Run("wait 60");
				Assert.DoesNotContain("ぼく、乱太郎", run.log);

				run.Run("touch 320 568", "wait 100", "dump");
				Assert.True(IsShown("AnimPrefabs/story/chara_10001"));
				Assert.DoesNotContain("end StoryPlayer", run.log);
				run.Run("touch 320 568", "wait 60");

				string log = run.log;
				int first = log.IndexOf("text_message \"[FFFFFF]ここは忍術学園。一年は組のよい子たちが忍者を目指して学んでいる。[-]\"");
				int second = log.IndexOf("text_message \"[FFFFFF]ぼく、乱太郎！いっしょに修行しよう！[-]\"");
				Assert.True(first >= 0 && second > first);
				// (ja)二つ目は乱太郎の台詞：名前が出る
				Assert.Contains("text_name \"[FFFFFF]乱太郎[-]\"", log);
				Assert.True(log.IndexOf("end StoryPlayer") > second);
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
				for (int i = 0; i < 400 && (label == null || label.text.Length == 0); i++)
				{
					run.Run("wait 1");
					GameObject message = GameObject.Find("text_message");
					label = (message != null) ? message.GetComponent<UILabel>() : null;
				}
				Assert.True(label.text.Length < 30);
				run.Run("touch 320 568", "wait 30", "dump");
				string log = run.log;
				Assert.Contains("text_message \"[FFFFFF]ここは忍術学園。一年は組のよい子たちが忍者を目指して学んでいる。[-]\"", log);
				Assert.DoesNotContain("ぼく、乱太郎", log);
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		///<summary>Whether an active object of that name is under the story.</summary>
		public static bool IsShown(string name)
		{
			GameObject story = GameObject.Find("StoryPlayer");
			if (story == null)
			{
				return false;
			}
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
				if (source.isPlaying && source.clip != null && source.clip.name.EndsWith(name))
				{
					return true;
				}
			}
			return false;
		}
	}
}
