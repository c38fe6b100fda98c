/*
 * Runs one game as a Task whose behavior is chosen by an integer phase. OnAwake creates the Stage
 * subtask and the animation sprites, resets the item slots, Enemy's static rates and the daily
 * mission ID, and builds the bound power table. OnUpdate calls at most one handler per frame for
 * the current phase, then resets the SE play flags. Loading chains phase 0 → 1 → 2 → 3:
 * _LoadTarget turns each wave's stage text into a TargetParam of chosen enemies, _LoadFirst loads
 * shared texture prefabs and _LoadStage waits for the stage to build. Each of these loaders sends
 * its requests on the phase's first frame and polls on later frames.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evlelia
{
	public partial class Game : Task
	{
		public const int EXIT_CODE_SUCCESS = 0;
		public const int EXIT_CODE_FAILURE = 1;

		// =============================================
		// ゲーム初期化（フェーズ番号：０～２）
		// =============================================
		private const int PHASE_LOAD_TARGET = 0;
		/// <summary>
		/// Loading runs in the order 0, 1, 2 and then 3: _LoadTarget sets PHASE_LOAD_FIRST,
		/// _LoadFirst sets PHASE_LOAD_STAGE and _LoadStage sets PHASE_LOAD.
		/// </summary>
		private const int PHASE_LOAD_FIRST = 1;
		private const int PHASE_LOAD_STAGE = 2;
		// =============================================
		// ネット通信（フェーズ番号：５）
		// =============================================
		private const int PHASE_CONNECT_PASS_CODE = 5;
		// =============================================
		// ゲーム開始（フェーズ番号：３、６～１４）
		// =============================================
		private const int PHASE_LOAD = 3;
		/// <summary>
		/// Numbers between groups (4, 7 to 10, 48, 49 and others) have no case in OnUpdate's
		/// switch, which has no default, so a phase set to one of them runs no handler; only the SE
		/// flag resets after the switch still happen.
		/// </summary>
		private const int PHASE_CONNECT_START = 6;
		private const int PHASE_FADE_IN = 11;		//外部フェードイン
		private const int PHASE_START = 12;
		private const int PHASE_BOSS_START = 13;
		private const int PHASE_BOSS_FOCUS = 14;
		// =============================================
		// アビリティ発動（フェーズ番号：１５～１８）
		// =============================================
		private const int PHASE_PASSIVE_SKILL = 15;
		private const int PHASE_MENU_OPEN = 16;
		private const int PHASE_LOAD_PLAYER_RECOVER = 17;
		private const int PHASE_PLAYER_RECOVER = 18;
		// =============================================
		// プレイヤー手番（フェーズ番号：１９～２６）
		// =============================================
		private const int PHASE_PLAYER = 19;
		private const int PHASE_PLAYER_WAIT = 20;
		private const int PHASE_ENEMY_COUNT_DOWN = 21;
		private const int PHASE_ENEMY = 22;
		private const int PHASE_ENEMY_AILMENT_RECOVER = 23;
		private const int PHASE_GIMMICK = 24;
		private const int PHASE_DEFEAT = 25;
		private const int PHASE_PLAYER_BERSERK = 26;
		// =============================================
		// 画面遷移（フェーズ番号：３０～３９）
		// =============================================
		private const int PHASE_LOAD_ITEM = 30;
		private const int PHASE_RETURN_OUT = 31;
		private const int PHASE_RETURN_IN = 32;
		private const int PHASE_RECOVERY_IN = 33;
		private const int PHASE_RECOVERY = 34;
		private const int PHASE_RECOVERY_OUT = 35;
		private const int PHASE_LOAD_HELPER_FIRST = 39;
		// =============================================
		// ヘルパー（フェーズ番号：４０～４３）
		// =============================================
		private const int PHASE_HELPER_IN = 40;
		private const int PHASE_LOAD_HELPER_SECOND = 41;
		private const int PHASE_HELPER = 42;
		private const int PHASE_HELPER_OUT = 43;

		// =============================================
		// ゲーム終了（フェーズ番号：４４～６６）
		// =============================================
		private const int PHASE_LOAD_FINISH = 44;
		private const int PHASE_FINISH = 45;
		private const int PHASE_SCORE_CALC = 46;
		private const int PHASE_SCROLL_NEXT = 47;
		private const int PHASE_CONNECT_END = 50;
		private const int PHASE_CONNECT_RETIRE = 51;
		private const int PHASE_RESULT_FADE_OUT = 59;	//リザルトシーンの所でフェードアウトできない為、ここでフェードアウトする
		private const int PHASE_RESULT_CREATE = 60;
		private const int PHASE_RESULT_FADE_IN = 61;
		private const int PHASE_RESULT = 62;
		private const int PHASE_FADE_OUT = 63;
		private const int PHASE_CONNECT_PLAYER = 64;
		private const int PHASE_LOAD_PAUSE = 65;
		private const int PHASE_PAUSE = 66;

		// =============================================
		// コンティニュー(フェーズ番号：６９～７６）
		// =============================================
		private const int PHASE_LOAD_CONTINUE = 69;
		private const int PHASE_CONTINUE_CONFIRM = 70;
		private const int PHASE_CONNECT_CONTINUE = 72;
		private const int PHASE_GOLD_SHORTAGE = 73;
		private const int PHASE_GOLD_SHOP_OPEN = 74;
		private const int PHASE_GOLD_SHOP = 75;
		private const int PHASE_GOLD_SHOP_CLOSE = 76;

		// =============================================
		// リスタート(フェーズ番号：８０）
		// =============================================
		private const int PHASE_RESTART = 80;

		// =============================================
		// チュートリアル（フェーズ番号：９０～９６）
		// =============================================
		private const int PHASE_TUTORIAL = 90;
		private const int PHASE_TUTORIAL_CAMERA_MOVE = 91;
		private const int PHASE_TUTORIAL_MENU_TAP = 92;
		private const int PHASE_TUTORIAL_ARROW = 93;
		private const int PHASE_TUTORIAL_SKILL_PAUSE = 94;
		private const int PHASE_TUTORIAL_SKILL_USE = 95;
		private const int PHASE_TUTORIAL_CONTINUE = 96;
		// =============================================
		// チュートリアル終了（フェーズ番号：１００）
		// =============================================
		private const int PHASE_CONNECT_TUTORIAL = 100;

		// =============================================
		private static readonly string[] FileNames = new string[]{
			"MenuPrefabs/game/game_arrow",
			"MenuPrefabs/game/game_damage_counter",
			"MenuPrefabs/game/game_guide_skill",
			"MenuPrefabs/game/eff_line1",
			"MenuPrefabs/game/game_life_enemy",
			"MenuPrefabs/game/game_life_player",
			"AnimPrefabs/game/eff_damage_shock1",
			"AnimPrefabs/game/eff_damage_smoke_upper1",
			"AnimPrefabs/game/eff_smoke3",
			"AnimPrefabs/game/eff_telop_start",
			"AnimPrefabs/game/eff_circle",
			"AnimPrefabs/game/eff_lose",
		};
		
		// =============================================
		private static readonly int BONUS_EXP_ENEMY_DEFEAT = 5;						//敵フィーバー時に増加する獲得経験値
		
		private static readonly string[] CharacterFileNames = new string[]{
			"AnimPrefabs/game/eff_shadow",
			"AnimPrefabs/game/eff_landing",
			"AnimPrefabs/game/eff_guide_throw",		//キャラキター時のコマンド入力ガイドエフェクト
		};
		
// =============================================
		public static readonly int BOUND_POWER_MAX = 100;
		
		private static readonly int HELPER_ATTACK_MULTIPLE_MAX = 3;
		
		private GameResult f_result;
		
		/// <summary>
		/// ANIM_TELOP and ANIM_EFFECT index f_animationSprites; ANIM_NUM sizes that array and
		/// bounds the OnAwake loop, so adding a slot means raising ANIM_NUM as well.
		/// </summary>
		private const int ANIM_TELOP = 0;
		private const int ANIM_EFFECT = 1;
		private const int ANIM_NUM = 2;
		private AnimationSprite[] f_animationSprites = new AnimationSprite[ANIM_NUM];
		
		private AnimationSprite[] f_effectSprites = new AnimationSprite[6];
		
		private GameCharacter[] f_characters;
		private List<Enemy> f_enemies = new List<Enemy>();
		private GameCharacter f_helperCharacter;
		private Stage f_stage;
		private ResultCode f_resultCode;
		
		private List<int> f_bossFocusIndexes = new List<int>();
		
		private Vector3 f_firstTouchPosition = new Vector3();
		private Vector3 f_lastWavePosition = new Vector3();
		private Vector2 f_lastAreaSize = new Vector2();
		
		private CryptInt f_turnCount = new CryptInt();
		private CryptInt f_totalTurnCount = new CryptInt(0);
		private CryptInt f_actIndex = new CryptInt(0);
		private CryptInt f_enemyActIndex = new CryptInt(0);
		private CryptArray<CryptInt, int> f_usedItemIDs = new CryptArray<CryptInt, int>(3);
		private CryptArray<CryptInt, int> f_usedItemCounts = new CryptArray<CryptInt, int>(3);
		private CryptInt f_currentUseItemID = new CryptInt(-1);
		private CryptInt f_numPlayerBound = new CryptInt(0);
		private CryptInt f_totalBoundPower = new CryptInt(0);
		private List<Game.DropItem> f_dropItems = new List<Game.DropItem>();
		
		private int f_nextPhase = PHASE_PLAYER;
		
		private int f_cameraFocusCancelTime = -1;
		/// <summary>
		/// 火力の管理値
		/// </summary>
		private CryptArray<CryptInt, int> f_boundPowers;
		
		private CryptInt f_numHelperSkill = new CryptInt();
		private CryptInt f_gameExitCode = new CryptInt();
		
		private int[] f_alreadyClearMissionIDs = new int[3];
		
		private List<int> f_helperTargetIndexes = new List<int>();
		private CryptInt f_gimmickDamageMagnification = new CryptInt(0);
		private GameMenu f_gameMenu;
		private PauseMenu f_pauseMenu;
		private Dialog f_dialog;
		private FinalizeDialog f_goldDialog;
		/// <summary>
		/// 現在のwave数
		/// </summary>
		private int f_waveCount = 0;
		
		private bool f_enemyTurn = false;
		private bool f_nextEnemyCreated = false;
		
		private bool f_menuTouched = false;
		private bool f_menuHidden = false;
		
		private int f_voiceStopTime = -1;
	
		private GimmickObject f_gimmickObject;
		
		private int f_flyCount = 0;
		private int f_focusTime;
		
		private CryptInt f_numContinueGold = new CryptInt();
		private CryptInt f_coinMagnification = new CryptInt(0);
		/// <summary>
		/// 再生した音声が利用中のものかチェックする用
		/// </summary>
		private bool f_voicePlayed;

		private PassiveSkillTelop f_passiveSkillTelop;
		
		private int f_recoveryIndex = 0;
		
		private float f_lastCameraMagnification = 1f;
		
		private List<int> f_recoveryIndexes = new List<int>();
		
		private int f_effectCount = 0;
		private GoldShop f_goldShop;
		private bool f_enemyCountDown;
		
		private CryptInt f_numTargetKill;
		private CryptInt f_numBossKill;
		private CryptInt f_numActiveSkill;
		private CryptInt f_numCombination;
		private bool f_combinationSEPlayed;
		private CryptInt f_totalHelperSkill;
		private CryptInt f_numContinue;
		private CryptArray<CryptInt, int> f_numBounds = new CryptArray<CryptInt, int>(5);
		private CryptInt f_numActivateGimmick;
		private CryptInt f_numHelperDefeat;
		private CryptInt f_gameID = new CryptInt(0);
		private CryptInt f_dailyMissionID;
		
		private bool f_loaded;
		private bool f_finished;
		private CryptInt f_dailyMissionScore;
		private List<CryptInt> f_stageClearMissionIDs = new List<CryptInt>();
		private CryptInt f_totalPlayerExp = new CryptInt();
		private List<Evlelia.Api.GameEnd.Character> f_resultCharacters = new List<Api.GameEnd.Character>();
		private CryptBool f_dailyMissionCleared;
		private CryptInt f_stageClearCoin = new CryptInt();
		private CryptBool f_adShown = new CryptBool(false);
		private CryptString f_passCode;

		private Api.GameStart f_apiGameStart;
		private Api.GameEnd f_apiGameEnd;
		private Api.GameContinue f_apiGameContinue;
		private Api.GameRetire f_apiGameRetire;
		private Api.GameTutorialStart f_apiGameTutorialStart;
		private Api.GameTutorialEnd f_apiGameTutorialEnd;
		private Api.PlayerDataGet f_apiPlayerData;
		
		// =============================================
		private int f_tutorialPhaseNo = -1;
		private int f_tutorialFlyTime;
		private bool f_menuTutorial;
		
		private List<Evlelia.Api.GameStart.DropItemInfo> f_limitDropItemInfos = new List<Api.GameStart.DropItemInfo>();
		
		private bool f_areaExpired = false;
		
		private Api.GamePassCode f_apiGamePassCode;
		
		private CryptInt f_clearType = new CryptInt();
		private CryptInt f_numTurnLimit = new CryptInt();
		private CryptInt f_numWaveCleanUp = new CryptInt();
		private CryptInt f_numTurnRemainder = new CryptInt();
		private CryptInt f_numOneHitKOEnemy = new CryptInt();
		private CryptInt f_numFlyChainEnemy = new CryptInt();
		private CryptInt f_numNoDamageClear = new CryptInt();
		private CryptInt f_numOneShotClear = new CryptInt();
		private CryptInt f_numTotalDamage = new CryptInt();
		private CryptInt f_numWaveSurvive = new CryptInt();
		
		private int f_numWaveTargetKill;
		private int f_numWaveOneHitKOEnemy;
		private int f_numWaveDamage;
		private bool f_bossBGMPlayed;
		
		private CryptArray<CryptInt, int> f_validDropItemIDs = new CryptArray<CryptInt, int>(0);
		private string[] f_itemEffectPrefabNames = new string[2];
		
		public override void OnAwake()
		{
			SetName("Game");
			
			// =============================================
			// ステージ
			// =============================================
			f_stage = AddTask(typeof(Stage)) as Stage;
			
			// =============================================
			// アニメ
			// =============================================
			for(int i = 0; i < ANIM_NUM; i++)
			{
				// Every slot gets its own AnimationSprite from the graphic, so no slot is null
				// once OnAwake has run.
				f_animationSprites[i] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
			}
			
			// The daily mission ID in the shared Work state is set back to -1 whenever a Game task
			// wakes.
			Work.dailyMissionID = -1;

			input.touchPanel.SetTouchMax(2);
			SetPauseGroup(PauseGroup.H, false);
			
			// Each of the three used item ID slots starts at -1, the same start value
			// f_currentUseItemID has.
			for(int i = 0; i < f_usedItemIDs.Length; i++)
			{
				f_usedItemIDs[i] = -1;
			}
			
			List<BoundPowerInfo> boundPowerInfos = Data.GetBoundPowerInfoList();
			// The array has one slot per info row, but each power is stored at the index given by
			// the row's num field, not at the row index, so the num values must lie in 0 to
			// Count-1; e.g. three rows with num 0, 1 and 2 fill slots 0 to 2 in whatever order the
			// rows come.
			f_boundPowers = new CryptArray<CryptInt,int>(boundPowerInfos.Count);
			for(int i = 0; i < boundPowerInfos.Count; i++)
			{
				f_boundPowers[boundPowerInfos[i].num] = boundPowerInfos[i].power;
			}
			
			f_clearType.value = (int)Data.GetStageInfo(Work.playStageID).gameClearType;
			
			// These are static setters on Enemy, so their values are shared by all enemies rather
			// than held per instance; each game start sets all four back to zero.
			Enemy.SetAttackPointMagnificationAll(0f);
			Enemy.SetTicketDropRate(0);
			Enemy.SetCharacterDropRate(0);
			Enemy.SetIncreaseTicketNumber(0);
			
			// For TURN_LIMIT stages the throw limit is read only from wave 0's status;
			// numOfThrowLimits on later waves is not read here, and an empty wave status list
			// would make the [0] index throw.
			if(GetClearType() == Define.GameClearType.TURN_LIMIT)
			{
				f_numTurnLimit.value = Work.serverSaveData.GetWaveStatusList(Work.playStageID)[0].numOfThrowLimits;
			}
		}
		
		public override void OnUpdate()
		{
			// Only the handler for the current phase runs; a handler that calls SetPhase changes
			// which case is taken on later frames, since the switch is not re-entered in the same
			// frame.
			switch(GetPhase())
			{
				// =============================================
				// ゲーム初期化
				// =============================================
			case PHASE_LOAD_TARGET:
				_LoadTarget();
				break;
			case PHASE_LOAD_FIRST:
				_LoadFirst();
				break;
			case PHASE_LOAD_STAGE:
				_LoadStage();
				break;
			case PHASE_LOAD:
				_Load();
				break;
				// =============================================
				// ネット通信
				// =============================================
			case PHASE_CONNECT_PASS_CODE:
				_ConnectPassCode();
				break;
				// =============================================
				// ゲーム開始
				// =============================================
			case PHASE_CONNECT_START:
				_ConnectStart();
				break;
			case PHASE_FADE_IN:
				_FadeIn();
				break;
			case PHASE_START:
				_Start();
				break;
			case PHASE_BOSS_START:
				_BossStart();
				break;
			case PHASE_BOSS_FOCUS:
				_BossFocus();
				break;
				// =============================================
				// アビリティ発動
				// =============================================
			case PHASE_PASSIVE_SKILL:
				_PassiveSkill();
				break;
			case PHASE_MENU_OPEN:
				_MenuOpen();
				break;
			case PHASE_LOAD_PLAYER_RECOVER:
				_LoadPlayerRecover();
				break;
			case PHASE_PLAYER_RECOVER:
				_PlayerRecover();
				break;
				// =============================================
				// プレイヤー手番
				// =============================================
			case PHASE_PLAYER:
				_Player();
				break;
			case PHASE_PLAYER_WAIT:
				_PlayerWait();
				break;
			case PHASE_ENEMY_COUNT_DOWN:
				_EnemyCountDown();
				break;
			case PHASE_ENEMY:
				_Enemy();
				break;
			case PHASE_ENEMY_AILMENT_RECOVER:
				_EnemyAilmentRecover();
				break;
			case PHASE_GIMMICK:
				_Gimmick();
				break;
			case PHASE_DEFEAT:
				_Defeat();
				break;
			case PHASE_PLAYER_BERSERK:
				_PlayerBerserk();
				break;
				// =============================================
				// 画面遷移
				// =============================================	
			case PHASE_LOAD_ITEM:
				_LoadItem();
				break;
			case PHASE_RETURN_OUT:
				_ReturnOut();
				break;
			case PHASE_RETURN_IN:
				_ReturnIn();
				break;
			case PHASE_RECOVERY_IN:
				_RecoveryIn();
				break;
			case PHASE_RECOVERY:
				_Recovery();
				break;
			case PHASE_RECOVERY_OUT:
				_RecoveryOut();
				break;
			case PHASE_LOAD_HELPER_FIRST:
				_LoadHelperFirst();
				break;
				// =============================================
				// ヘルパー
				// =============================================
			case PHASE_HELPER_IN:
				_HelperIn();
				break;
			case PHASE_LOAD_HELPER_SECOND:
				_LoadHelperSecond();
				break;
			case PHASE_HELPER:
				_Helper();
				break;
			case PHASE_HELPER_OUT:
				_HelperOut();
				break;
			// =============================================
			// ゲーム終了
			// =============================================
			case PHASE_LOAD_FINISH:
				_LoadFinish();
				break;
			case PHASE_FINISH:
				_Finish();
				break;
			case PHASE_SCORE_CALC:
				_ScoreCalc();
				break;
			case PHASE_SCROLL_NEXT:
				_ScrollNext();
				break;
			case PHASE_CONNECT_END:
				_ConnectEnd();
				break;
			case PHASE_CONNECT_RETIRE:
				_ConnectRetire();
				break;
			case PHASE_RESULT_FADE_OUT:
				_ResultFadeOut();
				break;
			case PHASE_RESULT_CREATE:
				_ResultCreate();
				break;
			case PHASE_RESULT_FADE_IN:
				_ResultFadeIn();
				break;
			case PHASE_RESULT:
				_Result();
				break;
			case PHASE_FADE_OUT:
				_FadeOut();
				break;
			case PHASE_CONNECT_PLAYER:
				_ConnectPlayer();
				break;
			case PHASE_LOAD_PAUSE:
				_LoadPause();
				break;
			case PHASE_PAUSE:
				_Pause();
				break;
				// =============================================
				// コンティニュー
				// =============================================
			case PHASE_LOAD_CONTINUE:
				_LoadContinue();
				break;
			case PHASE_CONTINUE_CONFIRM:
				_ContinueConfirm();
				break;
			case PHASE_GOLD_SHORTAGE:
				_GoldShortage();
				break;
			case PHASE_CONNECT_CONTINUE:
				_ConnectContinue();
				break;
			case PHASE_GOLD_SHOP_OPEN:
				_GoldShopOpen();
				break;
			case PHASE_GOLD_SHOP:
				_GoldShop();
				break;
			case PHASE_GOLD_SHOP_CLOSE:
				_GoldShopClose();
				break;
				// =============================================
				// リスタート
				// =============================================
			case PHASE_RESTART:
				_Restart();
				break;
				// =============================================
				// チュートリアル
				// =============================================
			case PHASE_TUTORIAL:
				_Tutorial();
				break;
			case PHASE_TUTORIAL_CAMERA_MOVE:
				_TutorialCameraMove();
				break;
			case PHASE_TUTORIAL_MENU_TAP:
				_TutorialMenuTap();
				break;
			case PHASE_TUTORIAL_ARROW:
				_TutorialArrow();
				break;
			case PHASE_TUTORIAL_SKILL_PAUSE:
				_TutorialSkillPause();
				break;
			case PHASE_TUTORIAL_SKILL_USE:
				_TutorialSkillUse();
				break;
			case PHASE_TUTORIAL_CONTINUE:
				_TutorialContinue();
				break;
				// =============================================
				// チュートリアル終了
				// =============================================
			case PHASE_CONNECT_TUTORIAL:
				_ConnectTutorial();
				break;
			}
			
			// These run after the switch for every phase, including phases with no case.
			BaseCharacter.ResetSEPlay();
			GameCharacter.ResetSplashSEPlay();
		}

		/// <summary>
		/// Builds f_targetParams from the stage text files. On the first frame it opens a manually
		/// driven progress display and requests one RsText per wave; later frames wait for the
		/// loader to go idle, then parse each wave's rows into a TargetParam, move to
		/// PHASE_LOAD_FIRST and unload the same texts. The paths built in the two branches must
		/// match, or the second pass finds no text.
		/// </summary>
		private void _LoadTarget()
		{
			// Requests go out only on the phase's first frame; every later frame just polls the
			// loader.
			if(GetPhaseTime() == 0)
			{
				resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
				resourceLoader.SetProgressType(1);
				resourceLoader.OpenProgress();
				
				// True only when both the area status and the stage status exist and
				// firstClearDateTime is positive; it decides whether the "_c" text variants are
				// loaded.
				bool secondShow = false;
				ServerSaveData.AreaStatus s = Work.serverSaveData.GetAreaStatus(Work.decidedAreaID);
				if(s != null)
				{
					ServerSaveData.StageStatus t = s.GetStageStatus(Work.playStageID);
					if(t != null)
					{
						if(t.firstClearDateTime > 0)
						{
							secondShow = true;
						}
					}
				}
				
				if(GetClearType() == Define.GameClearType.TURN_LIMIT)
				{
					List<ServerSaveData.WaveStatus> wavestatuses = Work.serverSaveData.GetWaveStatusList(Work.playStageID);
					// The folder is the first five characters of wave 0's ID, and each wave file
					// is its own ID plus "_0"; e.g. a wave ID of 10203001 gives folder 10203 and
					// file 10203001_0. An ID shorter than five digits would make Substring throw.
					string stageGroupNoString = wavestatuses[0].ID.ToString().Substring(0, 5);
					for(int waveCount = 0; waveCount < wavestatuses.Count; waveCount++)
					{
						string path = "Texts/Stage/" + stageGroupNoString + "/" + wavestatuses[waveCount].ID + "_0";

						resourceLoader.LoadRsText(path, null);
					}
				}
				else
				{
					// D8 pads the stage ID to eight digits, so stage 1020301 becomes "01020301",
					// giving folder "01020" and base path "Texts/Stage/01020/01020301_"; waves
					// then load as _1, _2 and so on.
					string playStageIDString = string.Format("{0:D8}", Work.playStageID);
					string path = "Texts/Stage/" + playStageIDString.Substring(0, 5) + "/" + playStageIDString + "_";
					StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
					for(int waveCount = 0; waveCount < stageInfo.numWaves; waveCount++)
					{
						//RsTextを読み込む
						resourceLoader.LoadRsText(path + (waveCount+1), null);
						
						// The "_c" variant of each wave is requested only for stages already
						// cleared; TURN_LIMIT stages never request it.
						if(secondShow == true)
						{
							resourceLoader.LoadRsText(path + (waveCount+1) + "_c", null);
						}
					}
				}
			}
			else
			{
				if(resourceLoader.IsLoading() == false)
				{
					StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
					List<ServerSaveData.WaveStatus> wavestatuses = Work.serverSaveData.GetWaveStatusList(Work.playStageID);
					// waveCount starts as the stage's numWaves and is replaced by the wave status
					// count for TURN_LIMIT, matching the loop bounds used when the texts were
					// requested.
					int waveCount = stageInfo.numWaves;
					string path = string.Empty;
					
					if(GetClearType() == Define.GameClearType.TURN_LIMIT)
					{
						path = "Texts/Stage/" + wavestatuses[0].ID.ToString().Substring(0, 5) + "/";
						waveCount = wavestatuses.Count;
					}
					else
					{
						string playStageIDString = string.Format("{0:D8}", Work.playStageID);
						path = "Texts/Stage/" + playStageIDString.Substring(0, 5) + "/" + playStageIDString + "_";
					}
					
					// Recomputed with the same rule as on the first frame, since that local no
					// longer exists.
					bool secondShow = false;
					ServerSaveData.AreaStatus s = Work.serverSaveData.GetAreaStatus(Work.decidedAreaID);
					if(s != null)
					{
						ServerSaveData.StageStatus t = s.GetStageStatus(Work.playStageID);
						if(t != null)
						{
							if(t.firstClearDateTime > 0)
							{
								secondShow = true;
							}
						}
					}
					
					for(int ii = 0; ii < waveCount; ii++)
					{
						RsText rsText = null;
						string path2 = string.Empty;
						path2 = path + (GetClearType() == Define.GameClearType.TURN_LIMIT ? wavestatuses[ii].ID + "_0" : "" + (ii+1));
						// On a cleared non-TURN_LIMIT stage the "_c" text is preferred and the
						// plain text is used when GetRsText returns null for it; TURN_LIMIT and
						// uncleared stages always take the plain text.
						if(secondShow == true)
						{
							if(GetClearType() != Define.GameClearType.TURN_LIMIT)
							{
								rsText = resource.GetRsText(path2 + "_c");
							}
							if(rsText == null)
							{
								rsText = resource.GetRsText(path2);
							}
						}
						else
						{
							rsText = resource.GetRsText(path2);
						}
						
						List<int> enemyIDs = new List<int>();
						List<int> enemyIndexes = new List<int>();
						List<bool> fixes = new List<bool>();
						// A null text leaves the lists empty, so the wave gets a TargetParam of
						// length zero.
						if(rsText != null)
						{
							// Rows are read from index 1 upward until the first null or empty
							// text; index 0 is never read here.
							int j = 1;
							while(true)
							{
								string text = rsText.GetText(j);
								if(string.IsNullOrEmpty(text))
								{
									break;
								}
								// Column 0 is the row index stored in enemyIndexes, column 1
								// starting with "chara" marks a character row, and column 13 holds
								// its enemy entries or "NULL".
								string[] csv = text.Split(new char[]{ ',' });
								//キャラクタの場合、敵データを持っている可能性もあるので設定する
								if(csv[1].StartsWith("chara"))
								{
									if(csv[13] != "NULL")
									{
										// stageNo:fix:n/n/n}
										string[] entries = csv[13].Split(new char[]{ '}' });
										for(int k = 0; k < entries.Length - 1; k++)
										{
											string entry = entries[k].Replace("{", string.Empty);
											int index0 = entry.IndexOf(":");
											int stageNo = int.Parse(entry.Substring(0, index0));
											// The first entry whose stage number equals this
											// stage's stageNo or is -1 wins and the break stops
											// the scan, so each character row adds at most one
											// enemy and an earlier -1 entry beats a later exact
											// match.
											if(stageInfo.stageNo == stageNo ||
											   stageNo == -1)
											{
												// The second colon is searched in the text after the
												// first. For "3:fix:101/102", index0 is 1 and index1
												// is 3, so the candidates come from "101/102" and
												// the flag text is "fix"; for "-1:201" there is no
												// second colon, giving candidate 201 and false.
												int index1 = entry.Remove(0, index0+1).IndexOf(":");
												string[] candidateIDs;
												if(index1 >= 0)
												{
													candidateIDs = entry.Remove(0, (index0+1)+index1+1).Split(new char[]{ '/' });
													fixes.Add(entry.Substring(index0+1, index1).Equals("fix"));
												}
												else
												{
													candidateIDs = entry.Remove(0, index0+1).Split(new char[]{ '/' });
													fixes.Add(false);
												}
												
												// Unity's integer Range excludes its maximum, so
												// this picks each candidate index from 0 to Length -
												// 1 with equal chance.
												int r = UnityEngine.Random.Range(0, candidateIDs.Length);
												
												enemyIDs.Add(int.Parse(candidateIDs[r]));
												enemyIndexes.Add(int.Parse(csv[0]));
												break;
											}
										}
									}
								}
								j++;
							}
						}
						
						int removeNum = 0;
						int fixNum = 0;
						if(GetClearType() == Define.GameClearType.TURN_LIMIT)
						{
							//fixがcount以上あるなら配置以外は除外
							//count以下なら配置をシャッフルしてfixを除く分だけ除去する
							for(int hh = 0; hh < enemyIDs.Count; hh++)
							{
								// Each fixed entry is swapped into the next front slot with its
								// index kept paired, so the first fixNum slots end up holding
								// fixed entries. Entries past hh have not moved yet, so fixes[hh]
								// still matches the entry being checked; e.g. flags false, true,
								// false, true move entries 1 and 3 into slots 0 and 1.
								if(fixes[hh])
								{
									int tmpID = enemyIDs[hh];
									int tmpIndex = enemyIndexes[hh];
									enemyIDs[hh] = enemyIDs[fixNum];
									enemyIDs[fixNum] = tmpID;
									enemyIndexes[hh] = enemyIndexes[fixNum];
									enemyIndexes[fixNum] = tmpIndex;
									fixNum++;
								}
							}
							ServerSaveData.WaveStatus waveStatus = Work.serverSaveData.GetWaveStatusList(Work.playStageID)[ii];
							// The max + 1 bound makes max itself reachable; min 1 and max 3 give a
							// removal count of 1, 2 or 3.
							removeNum = UnityEngine.Random.Range(waveStatus.min, waveStatus.max+1);
							
							// If the entries left after removal could not hold every fixed one,
							// nothing is removed; e.g. five entries with three fixed and a removal
							// count of 3 would keep two, so the count drops to 0 and all five
							// stay.
							if(fixNum > 0 && fixNum > enemyIDs.Count - removeNum)
							{
								this.DebugError("[Error] Fix Count : " + fixNum + ", Remove Count : " + removeNum);
								removeNum = 0;
							}
							
							// A removal that would leave no targets is likewise cancelled; an
							// empty wave reaches this with removeNum above zero and so ends with
							// zero targets.
							if(enemyIDs.Count - removeNum <= 0)
							{
								this.DebugError("[Error] Target Shortage -> Total Count : " + enemyIDs.Count + " < Remove Count : " + removeNum);
								removeNum = 0;
							}

							// Only the non-fixed tail is shuffled: each slot from fixNum on swaps
							// with a slot chosen in fixNum to Count - 1 by the modulo, e.g. five
							// entries with two fixed pick slots 2 to 4 for a nonnegative draw.
							// When every entry is fixed the loop does not run, so the modulo never
							// divides by zero.
							for(int hh = fixNum; hh < enemyIDs.Count; hh++)
							{
								int tmpIndex = Random.NextInt(int.MaxValue, 0) % (enemyIDs.Count - fixNum) + fixNum;
								int tmp = enemyIDs[hh];
								int tmp2 = enemyIndexes[hh];
								enemyIDs[hh] = enemyIDs[tmpIndex];
								enemyIDs[tmpIndex] = tmp;
								enemyIndexes[hh] = enemyIndexes[tmpIndex];
								enemyIndexes[tmpIndex] = tmp2;
							}
						}
						//targetparamにスタックする
						TargetParam targetParam = new TargetParam();
						// The first Count - removeNum entries are kept, which are the fixed ones
						// followed by the shuffled rest, so removal drops entries from the
						// shuffled tail; outside TURN_LIMIT removeNum is 0 and every chosen enemy
						// is kept in row order.
						targetParam.IDs = new CryptArray<CryptInt, int>(enemyIDs.Count - removeNum);
						targetParam.indexes = new CryptArray<CryptInt, int>(enemyIDs.Count - removeNum);
						for(int h = 0; h < targetParam.IDs.Length; h++)
						{
							targetParam.IDs[h] = enemyIDs[h];
							targetParam.indexes[h] = enemyIndexes[h];
						}
						
						// One TargetParam is appended per wave in wave order, so a wave's index is
						// its position in f_targetParams; nothing here clears the list first.
						f_targetParams.Add(targetParam);
					}
					
					// The phase is set before the texts are unloaded, and the unload paths are
					// rebuilt with the same rule as the load paths.
					SetPhase(PHASE_LOAD_FIRST);
					
					for(int ii = 0; ii < waveCount; ii++)
					{
						string path2 = string.Empty;
						path2 = path + (GetClearType() == Define.GameClearType.TURN_LIMIT ? wavestatuses[ii].ID + "_0" : "" + (ii+1));

						resource.UnloadRsText(path2, null);

						if(GetClearType() != Define.GameClearType.TURN_LIMIT)
						{
							resource.UnloadRsText(path2 + "_c", null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Per-wave enemy selections filled by _LoadTarget, one entry for each wave.
		/// </summary>
		private List<TargetParam> f_targetParams = new List<TargetParam>();

		/// <summary>
		/// Loads the shared effect, menu and object texture prefabs and the borderline prefab on
		/// the first frame, plus one gimmick texture set for the area, then moves to
		/// PHASE_LOAD_STAGE once the loader is idle.
		/// </summary>
		private void _LoadFirst()
		{
			if(GetPhaseTime() == 0)
			{
				resourceLoader.LoadRsPrefab("DependencyPrefabs/game/GameEffectTextures");
				resourceLoader.LoadRsPrefab("DependencyPrefabs/game/GameMenuTextures");
				resourceLoader.LoadRsPrefab("DependencyPrefabs/game/object/GameObjectTextures_common");
				resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_borderline");
				
				int gimmickPath = Data.GetAreaInfo(Work.decidedAreaID).gimmickPath;
				// A gimmickPath of -1 falls back to the stage ID divided by 1000 with integer
				// division; e.g. stage 1020301 loads "GameObjectTextures_1020".
				if(gimmickPath == -1)
				{
					gimmickPath = Work.playStageID / 1000;
				}
				resourceLoader.LoadRsPrefab("DependencyPrefabs/game/object/GameObjectTextures_" + gimmickPath);
			}
			else
			{
				if(resourceLoader.IsLoading() == false)
				{
					SetPhase(PHASE_LOAD_STAGE);
				}
			}
		}
		
		/// <summary>
		/// Hands the play stage ID to the Stage subtask on the first frame, then waits for it to
		/// finish loading.
		/// </summary>
		private void _LoadStage()
		{
			if(GetPhaseTime() == 0)
			{
				f_stage.SetStageID(Work.playStageID);
			}
			else
			{
				if(f_stage.IsLoading() == false)
				{
					// The stage construct is checked only after the stage itself reports done, and
					// PHASE_LOAD is set only when both are idle.
					if(f_stage.GetStageConstruct().IsLoading() == false)
					{
						SetPhase(PHASE_LOAD);
					}
				}
			}
		}

		public static readonly int GIMMICK_FOCUS_TIME = 30;//変更する場合はtext参照が必要です

		public static readonly float CHARACTER_LAYER_SPACE = 0.01f;
	}
}
