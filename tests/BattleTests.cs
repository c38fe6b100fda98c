using Evlelia;
using Xunit;

namespace Tests
{
	///<summary>
	///The battle: stage 13101101 (four waves, one enemy each, the last a boss) played from Main, with the Work values that the stage choice sets, to its clear or its retire.
	///</summary>
	[Collection("engine")]
	public class BattleTests
	{
		///<summary>A throw of the character at the start: pulled back to the left and let go (the stages of one screen's maps).</summary>
		public const string THROW_WAVE_1 = "drag 320 364 200 364 10";
		/// <summary>
		/// This is the same 120-pixel pull to the left as THROW_WAVE_1, but it starts at y 453
		/// instead of 364.
		/// </summary>
		public const string THROW_WAVE_2 = "drag 320 453 200 453 10";
		///<summary>Stage 13101101's throws (its tutorial's maps): as far as the first enemy, one hit on the second wave's enemy, as far as the third wave's enemy and the boss.</summary>
		public const string THROW_1 = "drag 320 364 252 305 10";
		/// <summary>
		/// All three throws start where THROW_1 does (320, 364) and differ only in the release
		/// point. ClearStage depends on where each one lands.
		/// </summary>
		public const string THROW_2 = "drag 320 364 270 320 10";
		public const string THROW_3 = "drag 320 364 262 314 10";

		///<summary>The area map's areas, stage 13101101 open.</summary>
		public const string AREA_LIST = "{\"mainScenarioAreas\":[{\"areaId\":13101011,\"firstPlayDt\":1,\"clearMissionCnt\":0}],"
			+ "\"subScenarioAreas\":[],\"eventAreas\":[],\"trainingPlaceAreas\":[],\"openAreaId\":[13101011],\"openStage\":[{\"areaId\":13101011,\"stageId\":13101101},{\"areaId\":13101011,\"stageId\":13101102},{\"areaId\":13101011,\"stageId\":13101103}]}";

		///<summary>The area's stages: 13101101 to 13101103 not yet cleared, 100 gold for their three missions (coins each).</summary>
		public static readonly string STAGE_LIST = "{\"stages\":[" + STAGE + "," + STAGE.Replace("13101101", "13101102") + "," + STAGE.Replace("13101101", "13101103") + "]}";
		/// <summary>
		/// STAGE must stay const. STAGE_LIST above is initialized first, and a static readonly
		/// STAGE would still be null then, so its Replace call would throw.
		/// </summary>
		private const string STAGE = "{\"id\":13101101,\"highScore\":0,\"firstClearDt\":0,\"rewardType\":4,\"numRewards\":100,\"rewardId\":0,\"waveId\":1,"
			+ "\"missions\":[{\"id\":1,\"cleared\":false,\"rewardType\":3,\"numRewards\":10,\"rewardId\":0},{\"id\":2,\"cleared\":false,\"rewardType\":3,\"numRewards\":20,\"rewardId\":0},"
			+ "{\"id\":3,\"cleared\":false,\"rewardType\":3,\"numRewards\":30,\"rewardId\":0}],\"waves\":[]}";

		/// <summary>
		/// One helper is a friend (isFriend 1) and one is not. StartBattle taps button_friend_0
		/// unless given another button.
		/// </summary>
		public const string HELPER_LIST = "{\"friends\":[{\"code\":200001,\"name\":\"Tarou\",\"playerExp\":300,\"mstCharaId\":10003101,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":1},"
			+ "{\"code\":200002,\"name\":\"Jirou\",\"playerExp\":100,\"mstCharaId\":10020101,\"levelcap\":1,\"exp\":0,\"lastLoginDt\":0,\"isFriend\":0}]}";

		///<summary>
		///From the start through Home's play button, the area, stage 1, its helper and no items to the battle
		///(the characters' level cap is the number of its character_levelcap_info row).
		///</summary>
		public static void StartBattle(GameRun run, string stageButton = "button_stage_01", string playerData = null, string helperButton = "button_friend_0")
		{
			// These replies are set before anything runs, so the screens reached below find them.
			run.SetReply("AreaList", AREA_LIST);
			run.SetReply("StageList", STAGE_LIST);
			run.SetReply("HelperList", HELPER_LIST);
			// If the data lacks the exact text "levelcap":20, Replace does nothing and the level
			// cap stays as given.
			run.StartToHome((playerData ?? GameRun.PLAYER_DATA).Replace("\"levelcap\":20", "\"levelcap\":1"));
			run.Run("key escape", "wait 60", "tap button_play/button", "wait 100", "tap MenuPrefabs/area/button_area_01/button", "wait 100",
				"tap " + stageButton + "/button", "wait 60", "tap MenuPrefabs/common/button_play_guts/button", "wait 120", "touch 320 1000",
				"tap " + helperButton + "/button", "wait 10", "tap MenuPrefabs/common/button_next/button", "wait 120",
				"tap MenuPrefabs/common/button_play/button", "wait 500");
		}

		///<summary>
		///All waves cleared by throws. Stage 13101101: the first enemy falls to the first throw, the second (150 HP) to the second throw of its wave, the third and the boss to one throw each;
		///other stages: each enemy (150 HP) of the two waves falls to the second throw.
		///</summary>
		public static void ClearStage(GameRun run)
		{
			// Work is static state shared across runs. The class's Collection("engine") keeps
			// xUnit from running these tests in parallel against it.
			if (Work.playStageID == 13101101)
			{
				run.Run(THROW_1, "wait 450", THROW_2, "wait 300");
				// Only the second wave's enemy is left after the first throw, and THROW_2 has hit
				// it once without felling it. Its 150 HP must now be between 1 and 149, and the
				// next THROW_2 fells it.
				Assert.Single(Work.game.GetEnemies());
				Assert.InRange(Work.game.GetEnemies()[0].GetHitPoint(), 1, 149);
				run.Run(THROW_2, "wait 450", THROW_3, "wait 450", THROW_3, "wait 400");
				return;
			}
			run.Run(THROW_WAVE_1, "wait 300");
			Assert.Single(Work.game.GetEnemies());
			int hitPoint = Work.game.GetEnemies()[0].GetHitPoint();
			// The first throw must have hurt this enemy but not felled it. The second THROW_WAVE_1
			// fells it, and the two wave-2 throws finish the stage.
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
				// StartsWith pins areaId and stageId (from AREA_LIST and stage button 01) and team
				// 1. The rest of the request is left free.
				Assert.StartsWith("{\"areaId\":13101011,\"stageId\":13101101,\"teamNo\":1,", run.server.GetLastRequest("GameStart"));
				ClearStage(run);
				Assert.Contains("end Enemy", run.log);
				string gameEnd = run.server.GetLastRequest("GameEnd");
				Assert.NotNull(gameEnd);
				Assert.Contains("\"result\":1", gameEnd);
				Assert.Contains("\"characters\":[{\"charaId\":1,\"addExp\":23},{\"charaId\":2,\"addExp\":21}]", gameEnd);
				// This checks that the whole run counted no exception, not only that it reached
				// its end.
				Assert.Equal(0, UnityEngine.EngineLoop.exceptionCount);
			}
		}
		[Fact]
		public void CharactersOfEveryBodyTypeAndTheTargetsOfStage3Load()
		{
			// (ja)体型 0〜9 のキャラクター1人ずつ：チーム1に 0〜5、チーム2に 6〜9
			int[] charaIDs = { 10001101, 10002104, 10003101, 10020101, 10017103, 10022102, 10004101, 10005101, 10006201, 10007201 };
			string charas = string.Empty;
			for (int i = 0; i < charaIDs.Length; i++)
			{
				// charaId i+1 goes with charaIDs[i]. So ids 1-6 fill team 1 and ids 7-10 fill team
				// 2 below.
				charas += (i > 0 ? "," : "") + "{\"charaId\":" + (i + 1) + ",\"mstCharaId\":" + charaIDs[i] + ",\"levelcap\":1,\"exp\":0,\"status\":\"N\"}";
			}
			// Replace needs this exact tail of team 1 in PLAYER_DATA. Without a match, team 2 is
			// never added and bodyTypes comes out short.
			string playerData = GameRun.PLAYER_DATA.Replace("\"charaId3\":0,\"charaId4\":0,\"charaId5\":0,\"charaId6\":0,\"leader\":1}", "\"charaId3\":3,\"charaId4\":4,\"charaId5\":5,\"charaId6\":6,\"leader\":1},"
				+ "{\"teamNo\":2,\"charaId1\":7,\"charaId2\":8,\"charaId3\":9,\"charaId4\":10,\"charaId5\":0,\"charaId6\":0,\"leader\":7}");
			playerData = GameRun.WithCharacters(playerData, charas);
			using (GameRun run = new GameRun())
			{
				System.Collections.Generic.List<int> bodyTypes = new System.Collections.Generic.List<int>();
				StartBattle(run, "button_stage_03", playerData);
				// (ja)ステージ3の1面はターゲット 20003
				Assert.Equal(20003, Work.game.GetEnemies()[0].GetInfo().ID);
				foreach (GameCharacter character in Work.game.GetCharacters())
				{
					bodyTypes.Add((int)character.GetInfo().bodyType);
					Assert.NotNull(character.GetAnimationPlayer());
				}
				// (ja)あきらめてステージの一覧へ、チーム2で1面へ
				run.Run("key escape", "wait 60", "tap button_cancel/button", "wait 30", "tap button_yes/button", "wait 300", "tap button_stage_01/button", "wait 60",
					"tap MenuPrefabs/common/button_play_guts/button", "wait 120", "tap button_formation_2/button", "wait 10", "touch 320 1000", "tap button_friend_0/button", "wait 10",
					"tap MenuPrefabs/common/button_next/button", "wait 120", "tap MenuPrefabs/common/button_play/button", "wait 500");
				foreach (GameCharacter character in Work.game.GetCharacters())
				{
					bodyTypes.Add((int)character.GetInfo().bodyType);
					Assert.NotNull(character.GetAnimationPlayer());
				}
				// The list is sorted because only one character per body type 0-9 matters, not the
				// order the characters come in.
				bodyTypes.Sort();
				Assert.Equal(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, bodyTypes.ToArray());
				run.Run(THROW_1, "wait 450");
				// THROW_1 fells stage 1's first enemy, so the next wave's target, 20102, is now
				// first in the list.
				Assert.Equal(20102, Work.game.GetEnemies()[0].GetInfo().ID);
				Assert.Equal(0, UnityEngine.EngineLoop.exceptionCount);
			}
		}
		[Fact]
		public void PauseResumesAndItsGiveUpRetiresWithGameRetire()
		{
			using (GameRun run = new GameRun())
			{
				StartBattle(run);
				// "dump" writes the pause menu to the log so its text can be checked.
				run.Run("tap MenuPrefabs/game/button_game_pause/button", "wait 60", "dump", "tap button_restart/button", "wait 60");
				// This is the stage's reward of 100 (numRewards in STAGE_LIST).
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
		[Fact]
		public void AllThrownWithoutTheClearAndTooLittleGoldToContinueEndTheGameLost()
		{
			using (GameRun run = new GameRun())
			{
				// Gold is set to 0 (from 50), so the 1-gold continue offered next cannot be paid.
				// A PLAYER_DATA without "goldCnt":50 would leave the gold unchanged.
				StartBattle(run, "button_stage_02", GameRun.PLAYER_DATA.Replace("\"goldCnt\":50", "\"goldCnt\":0"));
				run.Run(THROW_WAVE_1, "wait 300", THROW_WAVE_1, "wait 400", "dump");
				Assert.Contains("popup_shop_finalize_gold/text_1 \"[FFFFFF]1ゴールドでコンティニューしますか？[-]\"", run.log);
				run.Run("tap button_yes/button", "wait 30", "dump");
				Assert.Contains("ui_dialog_s_ok/text_dialog \"[FFFFFF]ゴールドが足りません[-]\"", run.log);
				// The continue is refused for lack of gold, so GameContinue must never be sent. OK
				// then ends the game as lost (result 2).
				Assert.Null(run.server.GetLastRequest("GameContinue"));
				run.Run("tap button_ok/button", "wait 100");
				Assert.Contains("\"result\":2", run.server.GetLastRequest("GameEnd"));
			}
		}
		[Fact]
		public void ATouchInFlightFiresTheActiveSkill()
		{
			using (GameRun run = new GameRun())
			{
				StartBattle(run);
				// The first character must be below full HP here, or the heal checked below would
				// prove nothing.
				run.Run(THROW_1, "wait 450", THROW_2, "wait 300", THROW_2, "wait 450");
				GameCharacter first = Work.game.GetCharacters()[0];
				Assert.True(first.GetHitPoint() < first.GetHitPointMax());
				// (ja)1人目のスキルは回復：飛んでいる間のタッチでカットインのあと全員が回復する
				run.Run(THROW_3, "wait 44", "touch 600 300", "wait 300");
				Assert.Equal(first.GetHitPointMax(), first.GetHitPoint());
			}
		}
		[Fact]
		public void AFirelockCharactersThrowDamagesTheEnemy()
		{
			using (GameRun run = new GameRun())
			{
				// Replace swaps every 10001101 in the data, which puts 10005101 in the team's
				// first place.
				StartBattle(run, playerData: GameRun.PLAYER_DATA.Replace("10001101", "10005101"));
				run.Run(THROW_1, "wait 450");
				Enemy enemy = Work.game.GetEnemies()[0];
				// (ja)1人目は鉄砲（武器タイプ4）：着地して撃ち、2面の敵（150）に当たる
				run.Run(THROW_2, "wait 300");
				// Wave 2's enemy starts at 150 HP, so any damage shows as a lower value.
				Assert.True(enemy.GetHitPoint() < 150);
			}
		}
		///<summary>
		///From the start with the character in the team's first place: the first wave's throw, then the second wave's throw and a touch in flight (the skill), played for the frames given; the second wave's enemy.
		///</summary>
		private static Enemy PlaySkillOnWave2(GameRun run, string charaID, string throwLine, int frames)
		{
			StartBattle(run, playerData: GameRun.PLAYER_DATA.Replace("10001101", charaID));
			run.Run(THROW_1, "wait 450", throwLine, "wait 44");
			// The enemy is taken after the throw but before the touch, so it is the second wave's
			// enemy even if it has left the list by the end.
			Enemy enemy = Work.game.GetEnemies()[0];
			// frames counts from the touch. Each test picks enough frames for its skill to play
			// out.
			run.Run("touch 600 300", "wait " + frames);
			return enemy;
		}
		[Fact]
		public void SwordRightUnderStrikesTheEnemyUnderTheCharacter()
		{
			using (GameRun run = new GameRun())
			{
				// (ja)1人目のスキルは SwordRightUnder：体が当たって（150 → 65）敵の上に着地し、真下へ斬りつける
				Enemy enemy = PlaySkillOnWave2(run, "10004101", THROW_3, 300);
				Assert.True(enemy.GetHitPoint() <= 0);
			}
		}
		[Fact]
		public void ThrowingKnifePluralsSecondKnifeLeavesUpAt30Degrees()
		{
			using (GameRun run = new GameRun())
			{
				// (ja)1人目のスキルは ThrowingKnifePlural：2本目のナイフは前上へ30度（角度は度）で飛び、敵はスキルのダメージを受ける
				Enemy enemy = PlaySkillOnWave2(run, "10020101", THROW_2, 205);
				UnityEngine.Vector3 from = UnityEngine.GameObject.Find(GameCharacter.PREFIX_NAME + "weapon_skill_1").transform.position;
				run.Run("wait 10");
				UnityEngine.Vector3 to = UnityEngine.GameObject.Find(GameCharacter.PREFIX_NAME + "weapon_skill_1").transform.position;
				// tan 30° ≈ 0.577. The range 0.52 to 0.64 allows about 27.5° to 32.6°, measured
				// between positions taken 10 frames apart.
				Assert.InRange((to.y - from.y) / (to.x - from.x), 0.52f, 0.64f);
				Assert.True(enemy.GetHitPoint() <= 0);
			}
		}
		[Fact]
		public void AWeaponSkillHitsAndItsTurnEnds()
		{
			using (GameRun run = new GameRun())
			{
				// (ja)1人目のスキルは ThrowingKnifeContinuous：モーションの投げの合図で投げたナイフが敵に当たり（体は当たらない）、ターンが終わって次の波へ進む
				Enemy enemy = PlaySkillOnWave2(run, "10012301", THROW_2, 250);
				Assert.True(enemy.GetHitPoint() <= 0);
				// This is the same ending as ClearStage on stage 13101101: one THROW_3 for the
				// third wave and one for the boss.
				run.Run("wait 200", THROW_3, "wait 450", THROW_3, "wait 400");
				Assert.Contains("\"result\":1", run.server.GetLastRequest("GameEnd"));
				Assert.Equal(0, UnityEngine.EngineLoop.exceptionCount);
			}
		}
	}
}
