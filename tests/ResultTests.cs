using Xunit;

namespace Tests
{
	///<summary>
	///The result after a cleared battle: GameEnd's reply (experience, level ups, coins) through GameResult's screens back to Home.
	///</summary>
	[Collection("engine")]
	public class ResultTests
	{
		///<summary>GameStart's reply: item 1 (the first enemy's drop) may drop in this game.</summary>
		public const string GAME_START = "{\"gameId\":15,\"dropItemIds\":[1],\"eventId\":[]}";

		///<summary>
		///GameEnd's reply: the player's experience (from 120 to 300: level 2 to 3), the clear's coins, the first mission cleared,
		///the characters' experience, and the dropped character (the second enemy's drop) as the player's character 3.
		///</summary>
		public const string GAME_END = "{\"userExp\":300,\"clearReward\":100,\"clearMissionIds\":[1],\"dailyMissionId\":0,\"clearMissionCnt\":1,"
			+ "\"characters\":[{\"charaId\":1,\"addExp\":200},{\"charaId\":2,\"addExp\":220}],"
			+ "\"treasureRewards\":[{\"charaId\":3,\"mstCharaId\":10003101,\"levelcap\":1,\"exp\":0,\"lastGetDt\":0}],\"showAdvertising\":false,\"advertiseType\":0,\"isExpiredArea\":false}";

		[Fact]
		public void TheClearShowsTheNewLevelsAndRewardsAsksTheHelperForFriendshipAndGoesBackHome()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("GameStart", GAME_START);
				run.SetReply("GameEnd", GAME_END);
				// (ja)フレンドでない助っ人（Jirou）と、フレンドのチュートリアル（61）を終えたプレイヤー
				BattleTests.StartBattle(run, "button_stage_01", GameRun.PLAYER_DATA.Replace("[100,301]", "[100,301,61]"), "button_friend_1");
				BattleTests.ClearStage(run);
				Assert.Contains("\"treasureRewards\":[{\"targetId\":20101,\"type\":2,\"rewardId\":1,\"num\":1},{\"targetId\":20102,\"type\":1,\"rewardId\":10003101,\"num\":1}]", run.server.GetLastRequest("GameEnd"));
				// (ja)ドロップ：初めてのアイテム（タッチで閉じる）、新しいキャラクター（タッチで閉じる）
				run.Run("wait 600", "tap MenuPrefabs/common/button_next/button", "wait 300", "dump", "touch 320 568", "wait 300", "dump", "touch 320 568", "wait 300");
				Assert.Contains("result_get_newitem/text_name \"[FFFFFF]おにぎり[-]\"", run.log);
				Assert.Contains("ui_townhouse_result_new_center/text_name \"[FFFFFF]しんべヱ[-]\"", run.log);
				Assert.Contains("popup_game_result_2/text_getcoin \"[FFFFFF]コイン100枚[-]\"", run.log);
				run.Run("tap MenuPrefabs/common/button_next/button", "wait 300", "dump");
				Assert.Contains("popup_lvup/text_lv \"[FFFFFF]プレイヤーレベルが3になりました！[-]\"", run.log);
				Assert.Contains("item_icon_result_2coin/text_num \"[FFFFFF]100[-]\"", run.log);
				run.Run("tap button_ok/button", "wait 300", "tap MenuPrefabs/common/button_next/button", "wait 300", "dump");
				Assert.Contains("text_friends_add \"[FFFFFF]Jirouさんにフレンド申請を送りますか？[-]\"", run.log);
				run.Run("tap button_yes/button", "wait 100", "tap button_ok/button", "wait 300");
				Assert.Equal("{\"friendCode\":200002}", run.server.GetLastRequest("FriendRequest"));
				Assert.Contains("end GameResult", run.log);
				Assert.Contains("start Home", run.log.Substring(run.log.IndexOf("end GameResult")));
				Assert.Equal(300, Evlelia.Work.serverSaveData.exp);
				Assert.Equal(1, Evlelia.Work.serverSaveData.GetItemStatus(1).numOfPossession);
				Assert.Equal(10003101, Evlelia.Work.serverSaveData.GetCharaMasterID(3));
			}
		}

		[Fact]
		public void GameEndRefusedByTheServerEndsTheGameWithoutAResult()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("GameEnd", "{}", "{\"status\":0,\"status_param\":\"\",\"error_code\":900100}");
				BattleTests.StartBattle(run);
				BattleTests.ClearStage(run);
				run.Run("wait 300", "dump");
				Assert.NotNull(run.server.GetLastRequest("GameEnd"));
				Assert.DoesNotContain("start GameResult", run.log);
			}
		}
	}
}
