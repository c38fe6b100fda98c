using System.Collections.Generic;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	///<summary>
	///Team and characters: from Home's team button through the classroom to team edit, where cards are dragged onto the team's places.
	///Places and cards in screen pixels (the menus' camera shows 1136 x 757 menu units in a band of the 640 x 1136 screen).
	///</summary>
	[Collection("engine")]
	public class TeamEditTests : System.IDisposable
	{
		///<summary>A player whose tutorials are done, with three characters (level caps 1 to 3), the first two in team 1 (its leader the first).</summary>
		public const string PLAYER_DATA = "{\"userInfo\":{\"user\":{\"name\":\"Hanako\",\"exp\":120,\"lifeCnt\":20,\"coinCnt\":3000,\"goldCnt\":50}},"
			+ "\"teamInfo\":{\"currentTeamNo\":1,\"team\":[{\"teamNo\":1,\"charaId1\":1,\"charaId2\":2,\"charaId3\":0,\"charaId4\":0,\"charaId5\":0,\"charaId6\":0,\"leader\":1}]},"
			+ "\"charaInfo\":{\"status\":{\"totalCharaCount\":3},\"chara\":[{\"charaId\":1,\"mstCharaId\":10001101,\"levelcap\":1,\"exp\":0,\"status\":\"N\"},"
			+ "{\"charaId\":2,\"mstCharaId\":10002104,\"levelcap\":2,\"exp\":20,\"status\":\"N\"},{\"charaId\":3,\"mstCharaId\":10003101,\"levelcap\":3,\"exp\":100,\"status\":\"N\"}]},"
			+ "\"stageInfo\":{\"clearMissionCnt\":0,\"stage\":[],\"area\":[],\"closedStageIds\":[]},\"itemInfo\":{\"item\":[]},\"tutorialId\":[100,301]}";

		private const string CARD_3 = "274.9 422";		// (ja)3枚目のカード
		private const string PLACE_1 = "179.2 663.8";	// (ja)チームの1番目の場所
		private const string PLACE_2 = "320 663.8";		// (ja)2番目の場所
		private const string OUTSIDE = "560 400";		// (ja)場所でもカードでもないところ

		///<summary>
		///From Main to team edit, as the player of PLAYER_DATA.
		///</summary>
		public static GameRun StartToTeamEdit()
		{
			GameRun run = new GameRun();
			run.SetReply("PlayerDataGet", PLAYER_DATA);
			run.player.Start("Evlelia.Main");
			// (ja)GameRun.StartToHome の道のり、ホームの最初のお知らせを閉じてから、教室、パーティ編成へ
			run.Run("wait 260", "tap button_yes/button", "wait 60", "tap button_name/button", "wait 5", "type Hanako", "wait 10",
				"tap button_decided/button", "wait 30", "tap button_yes/button", "wait 100", "touch 320 568", "wait 200", "key escape", "wait 60", "tap button_team/button", "wait 100", "tap button_formation/button", "wait 150");
			return run;
		}

		[Fact]
		public void TeamEditSavesTheNewOrderAndLeaderAndHomeShowsTheTeam()
		{
			using (GameRun run = StartToTeamEdit())
			{
				Assert.Contains("start TeamEdit", run.log);
				// (ja)3人目をリーダーの場所へ（1人目と入れ替わる）、2番目の場所のキャラを1番目へ（リーダーは3人目のまま）
				run.Run("drag " + CARD_3 + " " + PLACE_1 + " 10", "wait 20", "drag " + PLACE_2 + " " + PLACE_1 + " 10", "wait 20",
					"tap MenuPrefabs/common/button_back/button", "wait 100");

				string request = run.server.GetLastRequest("PartyRegistry");
				Assert.Contains("{\"teamNo\":1,\"leader\":3,\"characters\":[2,3,0,0,0,0]", request);
				Assert.Contains("end TeamEdit (exit 0)", run.log);

				run.Run("tap MenuPrefabs/common/button_back/button", "wait 100");
				Assert.Contains("start HomeMenu", run.log.Substring(run.log.IndexOf("end TeamEdit")));
				ServerSaveData.TeamStatus team = Work.serverSaveData.GetTeamStatus(1);
				Assert.Equal(new int[] { 2, 3, 0, 0, 0, 0 }, new int[] { team.characterIDs[0], team.characterIDs[1], team.characterIDs[2], team.characterIDs[3], team.characterIDs[4], team.characterIDs[5] });
				Assert.Equal(3, team.leader);
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void SortShowsLevelsAndCapsAndFiltersHideCards()
		{
			using (GameRun run = StartToTeamEdit())
			{
				// (ja)並び替え：レベル、降順
				run.Run("tap button_sort_5/button", "wait 40", "tap button_3/button", "wait 3", "tap button_desc/button", "wait 3", "tap button_decided/button", "wait 40");
				Assert.Equal(new string[] { "Lv.3/30", "Lv.2/25", "Lv.1/20" }, GetCardTexts());

				// (ja)フィルター：属性2（チョキ）だけ
				run.Run("tap button_sort_5/button", "wait 40", "tap button_index/button", "wait 3", "tap button_2/button", "wait 3", "tap button_decided/button", "wait 40");
				Assert.Equal(new string[] { "Lv.2/25" }, GetCardTexts());

				// (ja)所属：グループ2（誰もいない）
				run.Run("tap button_sort_4/button", "wait 40", "tap button_3/button", "wait 3", "tap button_decided/button", "wait 40", "dump");
				Assert.Empty(GetCardTexts());
				Assert.Contains("ui_formation_bottom/text_1 \"[FFFFFF]Set none[-]\"", run.log);
			}
		}

		[Fact]
		public void AnEmptyTeamIsRefusedAndNotSaved()
		{
			using (GameRun run = StartToTeamEdit())
			{
				run.Run("drag " + PLACE_1 + " " + OUTSIDE + " 10", "wait 20", "drag " + PLACE_2 + " " + OUTSIDE + " 10", "wait 20",
					"tap MenuPrefabs/common/button_back/button", "wait 60", "dump");

				Assert.Contains("start OKDialog", run.log);
				Assert.Contains("\"[FFFFFF]Team member none[-]\"", run.log);
				Assert.Null(run.server.GetLastRequest("PartyRegistry"));
				Assert.DoesNotContain("end TeamEdit", run.log);
			}
		}

		///<summary>
		///The resources the run loaded stay in Resource's instance after EngineLoop.Reset: drop it, so that the next test starts without them.
		///</summary>
		public void Dispose()
		{
			typeof(Resource).GetField("f_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		}

		///<summary>
		///The texts of the cards that are shown, left to right.
		///</summary>
		private static string[] GetCardTexts()
		{
			SortedDictionary<float, string> texts = new SortedDictionary<float, string>();
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				foreach (UILabel label in root.GetComponentsInChildren<UILabel>(false))
				{
					Transform card = label.transform.parent.parent;
					if (label.name == "text_a" && card.name.StartsWith("card_"))
					{
						texts[card.position.x] = label.text.Replace("[FFFFFF]", string.Empty).Replace("[-]", string.Empty);
					}
				}
			}
			return new List<string>(texts.Values).ToArray();
		}
	}
}
