/*
 * Plays the tutorial's steps through scripted taps, touches, drags and waits against canned server
 * replies. It then checks the page texts dumped into run.log, the request bodies and the tutorial
 * IDs in Work.serverSaveData. The stage and area replies feed the adventure screens.
 * PlayerWhoHasDone and StartAtTheLastPage build player data that has reached a given step.
 * AssertPagesInOrder checks that page texts appear one after another in the log. For the battle
 * tutorials, the expected page texts are read from Data.GetTutorialInfoList rather than written
 * out, so they follow whatever that data holds.
 */
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The tutorial: a new player's first pages after the prologue, and the last page whose end saves the progress on the server.
	[Collection("engine")]
	public class TutorialTests
	{
		/// <summary>
		/// One uncleared stage with three missions and no waves. The id 13101101 occurs only once,
		/// so a Replace on it yields the same stage under another id.
		/// </summary>
		private static readonly string STAGE = "{\"id\":13101101,\"highScore\":0,\"firstClearDt\":0,\"rewardType\":3,\"numRewards\":50,\"rewardId\":0,\"waveId\":1,\"missions\":["
			+ "{\"id\":1,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0},{\"id\":2,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0},"
			+ "{\"id\":3,\"cleared\":false,\"rewardType\":3,\"numRewards\":100,\"rewardId\":0}],\"waves\":[]}";
		/// The first area's three stages as StageList gives them.
		private const string AREA_LIST = "{\"mainScenarioAreas\":[{\"areaId\":13101011,\"firstPlayDt\":0,\"clearMissionCnt\":0}],\"subScenarioAreas\":[],\"eventAreas\":[],"
			+ "\"trainingPlaceAreas\":[],\"openAreaId\":[13101011],\"openStage\":[{\"areaId\":13101011,\"stageId\":13101101}]}";
		///<summary>A pull past each guided step's window (the game sets it to the window's edge).</summary>
		private const string GUIDED_THROW = "drag 320 364 240 290 10";
		///<summary>From the helper's card up to its place (the helper page of tutorial 31 asks for the drag).</summary>
		private const string HELPER_DRAG = "drag 330 550 330 800 10";
		///<summary>A plain throw along the ground, as far as stage 13101102's enemy.</summary>
		private const string FREE_THROW = "drag 320 364 250 364 10";
		/// <summary>
		/// STAGE is static readonly rather than const, so it must stay declared above this field.
		/// Static initializers run in text order, and if STAGE were moved below, it would still be
		/// null here.
		/// </summary>
		private static readonly string STAGE_LIST = "{\"stages\":[" + STAGE + "," + STAGE.Replace("13101101", "13101102") + "," + STAGE.Replace("13101101", "13101103") + "]}";

		/// <summary>
		/// Follows a new player from the prologue through the first adventure and the guided battle
		/// to the result pages. It checks that only GameTutorialStart and GameTutorialEnd are sent,
		/// never GameStart or GameEnd.
		/// </summary>
		[Fact]
		public void TheOfflineNewPlayersPagesLeadThroughTheStageChoiceAndTheGuidedThrowsOfTheTutorialBattleToGameTutorialEnd()
		{
			using (GameRun run = new GameRun())
			{
				// Every reply is set before StartToHome, since the screens ask for them during the
				// scripted steps.
				run.SetReply("StageList", STAGE_LIST);
				run.SetReply("HelperList", "{\"friends\":[{\"code\":200001,\"name\":\"Tarou\",\"playerExp\":300,\"mstCharaId\":10003101,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":1}]}");
				run.SetReply("AreaList", AREA_LIST);
				// (ja)チュートリアルの戦いでは敵はキャラクターを落とさない（サーバーが数 0 と返す）
				run.SetReply("GameTutorialStart", "{\"gameId\":7,\"eventId\":[],\"dropItemIds\":[],\"dropItemInfos\":[{\"targetId\":20102,\"dropItems\":[{\"itemId\":10003101,\"dropCnt\":0}]}]}");
				// (ja)PlayerDataGet の返事なし：オフラインの新しいプレイヤー（6人のチーム）
				run.StartToHome(GameRun.NO_PLAYER_DATA);
				// The two touches move through the prologue story until StoryPlayer ends.
				run.Run("wait 50", "touch 320 568", "wait 100", "touch 320 568", "wait 100", "dump");
				Assert.Contains("end StoryPlayer", run.log);
				// (ja)ページを読むまで冒険には出られない
				run.Run("tap button_play/button", "wait 30");
				Assert.DoesNotContain("start AreaSelect", run.log);
				// Reads each page with button_1 or a touch and goes through area, stage,
				// play_guts, next and play. Each dump records the page showing at that moment, for
				// AssertPagesInOrder.
				run.Run("tap button_1/button", "wait 30", "tap button_play/button", "wait 120",
					"tap MenuPrefabs/area/button_area_01/button", "wait 100", "dump", "touch 320 568", "wait 30", "dump", "tap button_stage_01/button", "wait 60", "dump", "touch 320 568",
					"wait 30", "dump", "tap button_1/button", "wait 30", "tap MenuPrefabs/common/button_play_guts/button", "wait 120", "dump", "tap button_1/button", "wait 30",
					"tap MenuPrefabs/common/button_next/button", "wait 120", "tap MenuPrefabs/common/button_play/button", "wait 300");
				// The request carries the first stage and the offline team of six, charaIds 101 to
				// 106, each with exp 0.
				Assert.Contains("\"stageId\":13101101,", run.server.GetLastRequest("GameTutorialStart"));
				Assert.Contains("\"characters\":[{\"charaId\":101,\"exp\":0},{\"charaId\":102,\"exp\":0},{\"charaId\":103,\"exp\":0},{\"charaId\":104,\"exp\":0},{\"charaId\":105,\"exp\":0},{\"charaId\":106,\"exp\":0}]", run.server.GetLastRequest("GameTutorialStart"));
				Assert.Null(run.server.GetLastRequest("GameStart"));
				// (ja)どの引っぱりもその手順の範囲より遠く：ゲームが範囲の端に合わせる。1面で1投、2面で2人目と1人目、3面へ1投と必殺技、4面のボスへ（案内なしの）1投
				run.Run("dump", "touch 320 568", "wait 60", "dump", "touch 320 568", "wait 60", "dump", "touch 320 568", "wait 60", GUIDED_THROW, "wait 500", "dump",
					"touch 320 568", "wait 30", "tap button_chara_2/button", "wait 60", "dump", "touch 320 568", "wait 60", GUIDED_THROW, "wait 500", "dump",
					"touch 320 568", "wait 60", GUIDED_THROW, "wait 500", "dump", "touch 320 568", "wait 400", "dump", "touch 320 568", "wait 60", GUIDED_THROW, "wait 100", "dump",
					"touch 320 568", "wait 30", "touch 320 568", "wait 400", "dump", "touch 320 568", "wait 400", "dump", "touch 320 568", "wait 60", BattleTests.THROW_3, "wait 500");
				// GameTutorialEnd is not sent when the battle ends, only after the result pages
				// below.
				Assert.Null(run.server.GetLastRequest("GameTutorialEnd"));
				// (ja)結果のページ（クリア、プレイヤーとキャラのレベルアップ）を経て GameTutorialEnd、ホームへ
				run.Run("dump", "tap button_1/button", "wait 100", "tap MenuPrefabs/common/button_next/button", "wait 150",
					"touch 320 568", "wait 60", "tap MenuPrefabs/common/button_next/button", "wait 150", "dump", "touch 320 568", "wait 60", "tap button_1/button", "wait 60",
					"tap button_ok/button", "wait 150", "dump", "touch 320 568", "wait 60", "tap MenuPrefabs/common/button_next/button", "wait 300");
				// (ja)ページ 1_1〜1_19 が順に（ページの文は tutorial_info のもの）
				string[] pages = new string[19];
				foreach (TutorialInfo info in Data.GetTutorialInfoList())
				{
					if (info.ID == 1 && info.phase >= 1)
					{
						pages[info.phase - 1] = info.text;
					}
				}
				AssertPagesInOrder(run.log, pages);
				string end = run.server.GetLastRequest("GameTutorialEnd");
				// gameId 7 is the one GameTutorialStart's reply gave, so the end request refers to
				// the same game.
				Assert.StartsWith("{\"tutorialId\":1,\"gameId\":7,\"result\":1,", end);
				Assert.Null(run.server.GetLastRequest("GameEnd"));
				// Searching only after end GameResult makes sure Home starts after the result, not
				// at the run's first Home. If the log lacks end GameResult, IndexOf gives -1 and
				// Substring throws.
				Assert.Contains("start Home", run.log.Substring(run.log.IndexOf("end GameResult")));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void TheLastPageSavesTheTutorialOnTheServer()
		{
			// Starts at Home with tutorial 51 done, and the first dump is expected to show the
			// last page.
			using (GameRun run = StartAtTheLastPage())
			{
				run.Run("dump");
				Assert.Contains("text_1 \"[FFFFFF]これでチュートリアルはおしまい。たくさん修行してね！[-]\"", run.log);
				run.Run("tap button_1/button", "wait 60");
				// The save request names 61, and the same ID is then recorded in the save data.
				Assert.Contains("\"tutorialId\":61", run.server.GetLastRequest("TutorialSave"));
				Assert.True(Work.serverSaveData.ExistsTutorialID(61));
				// (ja)保存が終わるとホームが使えるようになり、ログインの案内が出る
				Assert.Contains("/web/information", run.log);
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void AFailedSaveKeepsTheTutorialUndoneAndShowsItsPageAgain()
		{
			using (GameRun run = StartAtTheLastPage())
			{
				// The second argument is the reply's status part with an error code, so this save
				// fails and an error dialog appears. button_ok closes it.
				run.SetReply("TutorialSave", "{\"tutorialId\":0}", "{\"status\":0,\"status_param\":\"\",\"error_code\":900100}");
				run.Run("tap button_1/button", "wait 60", "dump", "tap button_ok/button", "wait 60");
				Assert.Contains("text_dialog", run.log);
				// The request was still sent, but tutorial 61 is not recorded and the information
				// page is not opened.
				Assert.NotNull(run.server.GetLastRequest("TutorialSave"));
				Assert.False(Work.serverSaveData.ExistsTutorialID(61));
				Assert.DoesNotContain("/web/information", run.log);
				// (ja)エラーダイアログの後、同じページがまた出て、次の保存が通ればホームが使える
				run.Run("dump");
				// LastIndexOf limits the search to after the dialog's button_ok, so the page shown
				// before the failed save cannot pass this check.
				Assert.Contains("text_1 \"[FFFFFF]これでチュートリアルはおしまい。", run.log.Substring(run.log.LastIndexOf("tap button_ok")));
				// A reply without an error lets the next save succeed. Opening the town house
				// afterwards shows that Home is usable.
				run.SetReply("TutorialSave", "{\"tutorialId\":61}");
				run.Run("tap button_1/button", "wait 60", "key escape", "wait 30", "tap button_gacha/button", "wait 100");
				Assert.True(Work.serverSaveData.ExistsTutorialID(61));
				Assert.Contains("start TownHouse", run.log);
			}
		}

		[Fact]
		public void BackFromTheTutorialBattleTheTeamPagesLeadToTheTeamsSaveOnTheServer()
		{
			using (GameRun run = new GameRun())
			{
				// A player back from the tutorial battle with only tutorial 1 done.
				run.StartToHome(PlayerWhoHasDone("1"));
				run.Run("wait 60", "dump", "tap button_1/button", "wait 30", "dump", "tap button_1/button", "wait 30", "tap button_team/button", "wait 200",
					"tap button_formation/button", "wait 200", "dump", "touch 320 568", "wait 30");
				// Tutorial 11 is already recorded by the time the formation screen's page has been
				// read.
				Assert.True(Work.serverSaveData.ExistsTutorialID(11));
				// (ja)3人目のカードを3番目の場所へ引っぱると次のページ（NextPhase）、それを見終わると戻るボタンが使える
				run.Run("drag 274.9 422 460.8 663.8 10", "wait 30", "dump", "touch 320 568", "wait 30", "tap MenuPrefabs/common/button_back/button", "wait 200");
				AssertPagesInOrder(run.log, "おかえりなさい！修行はどうだった？", "「教室」で仲間の編成ができるよ。", "新しい仲間をチームに入れよう。", "「戻る」で教室を出よう。");
				// Assert.Equal needs the whole body to match, so the team save sends nothing but
				// tutorial id 21.
				Assert.Equal("{\"tutorialId\":21}", run.server.GetLastRequest("TutorialSave"));
				Assert.True(Work.serverSaveData.ExistsTutorialID(21));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void OnStageTwoTheHelperIsDraggedToItsPlaceAndTheRiceBallIsTaken()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("StageList", STAGE_LIST);
				run.SetReply("AreaList", AREA_LIST);
				// Tutorials 1, 11 and 21 are done, so stage two's tutorial 31 comes next.
				run.StartToHome(PlayerWhoHasDone("1,11,21"));
				// (ja)ホームから冒険、ステージ2、助っ人（カードを場所へ引っぱる）、アイテム（おにぎりだけが選べる）
				run.Run("wait 60", "tap button_play/button", "wait 120", "tap MenuPrefabs/area/button_area_01/button", "wait 100", "tap button_stage_02/button", "wait 60",
					"tap MenuPrefabs/common/button_play_guts/button", "wait 120", "dump", "tap button_1/button", "wait 30", HELPER_DRAG, "wait 30", "tap MenuPrefabs/common/button_next/button",
					"wait 120", "dump", "touch 320 568", "wait 30", "tap button_card_item_1/button", "tap button_card_item_0/button", "wait 30", "dump", "touch 320 568", "wait 30",
					"tap MenuPrefabs/common/button_play/button", "wait 200");
				AssertPagesInOrder(run.log, "助っ人はフレンドから選べるよ。", "アイテムを持っていくと修行が楽になるよ。", "アイテムを選んだら出発！");
				// Only one item id is bought, although button_card_item_1 is tapped before
				// button_card_item_0.
				Assert.Equal("{\"itemId\":[15101011]}", run.server.GetLastRequest("ItemBuy"));
				string start = run.server.GetLastRequest("GameTutorialStart");
				Assert.Contains("\"stageId\":13101102,", start);
				// No HelperList reply is set in this test, yet after HELPER_DRAG the start request
				// carries a helper with friendCode 100000.
				Assert.Contains("\"items\":[15101011],\"helper\":{\"friendCode\":100000,\"mstCharaId\":10004101}", start);
				// (ja)戦い：仕掛けの岩、案内つきの1投、助っ人ボタン、ゲージと合体技の矢印、高く跳んだところで必殺技、残りのウェーブを投げて GameTutorialEnd
				run.Run("wait 100", "dump", "touch 320 568", "wait 60", "dump", "touch 320 568", "wait 120", GUIDED_THROW, "wait 1000", "dump", "touch 320 568", "wait 60",
					"tap button_helper/button", "wait 600", "dump", "touch 320 568", "wait 300", "dump", "touch 320 568", "wait 100", "dump", "touch 320 568", "wait 100", "dump",
					"touch 320 568", "wait 30", "dump", "touch 320 568", "wait 60", "drag 320 364 240 250 10", "wait 300", "dump", "touch 320 568", "wait 1100");
				// The guided part ends with waves still left, so no end request has been sent yet.
				Assert.Null(run.server.GetLastRequest("GameTutorialEnd"));
				// Five plain throws clear the remaining waves, and only then is GameTutorialEnd
				// sent.
				run.Run(FREE_THROW, "wait 400", FREE_THROW, "wait 400", "dump", "touch 320 568", "wait 300", FREE_THROW, "wait 400", FREE_THROW, "wait 400", FREE_THROW, "wait 500");
				string[] pages = new string[10];
				foreach (TutorialInfo info in Data.GetTutorialInfoList())
				{
					// Phase 3 goes to index 0 and phase 12 to index 1. Phases 4 to 11 go to phase
					// - 2, so phase 4 is index 2 and phase 11 is index 9, filling all ten slots.
					if (info.ID == 31 && info.phase >= 3)
					{
						// (ja)3 の次は 12（岩を見せる）、それから 4〜11
						pages[info.phase == 3 ? 0 : info.phase == 12 ? 1 : info.phase - 2] = info.text;
					}
				}
				AssertPagesInOrder(run.log, pages);
				Assert.StartsWith("{\"tutorialId\":31,\"gameId\":", run.server.GetLastRequest("GameTutorialEnd"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void TheTownHousePagesLeadToTheTutorialGachaAndHomesLastPage()
		{
			using (GameRun run = new GameRun())
			{
				// Two list entries. button_gacha_1 is the second, the one-draw gacha 21200101.
				run.SetReply("GachaList", "{\"gachas\":[{\"gachaId\":21100102,\"max\":10,\"bannerPath\":\"Gacha/banner_normal\"},{\"gachaId\":21200101,\"max\":1,\"bannerPath\":\"\"}]}");
				run.SetReply("StageList", STAGE_LIST);
				run.SetReply("AreaList", AREA_LIST);
				// (ja)重みの一番大きい金吾は、もう育成上限まで持っている
				run.StartToHome(PlayerWhoHasDone("1,11,21,31").Replace("\"status\":\"N\"}]}", "\"status\":\"N\"},{\"charaId\":4,\"mstCharaId\":10006201,\"levelcap\":4,\"exp\":0,\"status\":\"N\"}]}"));
				// (ja)ステージ選択から戻るよう案内され、ホームから里庵へ
				run.Run("wait 100", "dump", "touch 320 568", "wait 30", "tap MenuPrefabs/common/button_back/button", "wait 200", "tap MenuPrefabs/common/button_back/button", "wait 200",
					"tap button_gacha/button", "wait 200");
				// Five pages of the town house tutorial, each read with button_1. After them,
				// tutorial 41 is saved.
				for (int i = 0; i < 5; i++)
				{
					run.Run("dump", "tap button_1/button", "wait 30");
				}
				Assert.True(Work.serverSaveData.ExistsTutorialID(41));
				run.Run("tap button_gacha_1/button", "wait 100", "tap button_townhouse_once/button", "wait 100", "touch 320 568", "wait 60", "touch 320 568", "wait 60", "dump",
					"tap MenuPrefabs/common/button_back/button", "wait 100", "tap MenuPrefabs/common/button_back/button", "wait 200", "dump");
				AssertPagesInOrder(run.log, "「里庵」で新しい仲間に会えるよ。", "引いてみよう！", "里庵で仲間を呼ぶにはゴールドを使うよ。", "ゴールドをプレゼント！これで仲間を呼んでみよう。",
					"フレンドと助け合って修行しよう。", "ゴールドの里庵をタッチしよう。", "これでチュートリアルはおしまい。たくさん修行してね！");
				// (ja)チュートリアルのガチャはサーバーに引かず、里庵の抽選でチュートリアルのラインナップから一人来る（育成上限のキャラは来ない）
				string log = run.log;
				// 31 is the length of the text before the name. character_0/text_name is 21
				// characters, and a space, the quote and the 8 of [FFFFFF] bring it to 31. The
				// name runs to the next [, where the closing color tag begins.
				int name = log.IndexOf("character_0/text_name \"[FFFFFF]") + 31;
				// The drawn name must belong to some character in the probabilityInfos of lineup
				// 21000101.
				Assert.Contains(Data.GetGachaLineupInfo(21000101).probabilityInfos, info => Data.GetCharacterInfo(info.charaID).name == log.Substring(name, log.IndexOf('[', name) - name));
				Assert.DoesNotContain("金吾", log);
				Assert.Null(run.server.GetLastRequest("GachaGain"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		/// <summary>
		/// Each page must appear in the log after the previous one, because the search for a page
		/// starts one past where the last was found. Since last begins at -1, the first search
		/// starts at 0. For example, if A is found at 120, B is searched from 121. If B is then
		/// missing, IndexOf gives -1 and the assertion fails with B's text as its message.
		/// </summary>
		private static void AssertPagesInOrder(string log, params string[] pages)
		{
			int last = -1;
			foreach (string page in pages)
			{
				int next = log.IndexOf("text_1 \"[FFFFFF]" + page + "[-]\"", last + 1);
				Assert.True(next > last, page);
				last = next;
			}
		}

		///<summary>
		///A player back from the tutorial battle with three characters (the third, of attribute Type4, not yet in the team's place the team page asks for), in area 13101011,
		///who has done these tutorials.
		///</summary>
		private static string PlayerWhoHasDone(string tutorialIDs)
		{
			// Each Replace matches exact text in PLAYER_DATA and silently does nothing if the text
			// differs. In turn, it swaps the tutorial list [100,301] for the given IDs, sets
			// charaId3 to 3, raises totalCharaCount from 2 to 3, appends character 3 with
			// mstCharaId 10020101, and records stage 13101101 as cleared in area 13101011.
			return GameRun.PLAYER_DATA.Replace("[100,301]", "[" + tutorialIDs + "]").Replace("\"charaId3\":0", "\"charaId3\":3").Replace("\"totalCharaCount\":2", "\"totalCharaCount\":3")
				.Replace("\"status\":\"N\"}]}", "\"status\":\"N\"},{\"charaId\":3,\"mstCharaId\":10020101,\"levelcap\":1,\"exp\":0,\"status\":\"N\"}]}")
				.Replace("\"stage\":[],\"area\":[]", "\"stage\":[{\"areaId\":13101011,\"stageId\":13101101,\"firstClearDt\":1,\"clearMissionIds\":[]}],\"area\":[{\"areaId\":13101011,\"firstClearDt\":0}]");
		}

		///<summary>
		///From the start to Home as a player who has done every tutorial but the last page (61).
		///</summary>
		private static GameRun StartAtTheLastPage()
		{
			GameRun run = new GameRun();
			// Only tutorial 51 is in the new player's list when the run reaches Home.
			run.StartToHome(StoryTests.NEW_PLAYER_DATA.Replace("\"tutorialId\":[]", "\"tutorialId\":[51]"));
			return run;
		}
	}
}
