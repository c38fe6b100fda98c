/*
 * Plays the post-battle result screen as a phase machine that OnUpdate advances once per tick,
 * with phase time 0 used as each phase's first tick. It loads resources, then shows either the
 * mission-stamp screen or, for a special clear, the score screen. The flow then animates player
 * experience, opens each dropped reward and stores it in the server save data, and shows any
 * cap-overflow notices and new characters. After that come the stamina refill on player level-up,
 * character experience, the daily mission popup, the helper friend request, an optional ad and a
 * music fade before the task exits. Phases share state through the f_ fields, such as f_growing,
 * f_nextPhase and the reward lists, so each phase relies on values set by the ones before it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
	public class GameResult : Task
	{
		/// <summary>
		/// Size of every per-slot array below; slot i always pairs with f_team.characterIDs[i].
		/// </summary>
		const int TEAM_CHARA_MAX = 6;
		
		/// <summary>
		/// Phase IDs passed to SetPhase and matched in OnUpdate; the numbers are identifiers and do
		/// not follow the order in which the flow visits the phases, and 18 to 20 are not defined.
		/// </summary>
		const int PHASE_RESOURCE_LOAD = 0;
		const int PHASE_STAGE_EVALUATION = 1;
		const int PHASE_REWARD_GET = 2;
		const int PHASE_ITEM_GET = 3;
		const int PHASE_PLAYER_GROWTH = 4;
		const int PHASE_ITEM_LOAD_WAIT = 5;
		const int PHASE_ITEM_OPEN = 6;
		const int PHASE_ITEM_OVER_DIALOG = 7;
		const int PHASE_STAMINA_RECOVERY = 8;
		const int PHASE_CHARA_GROWTH = 9;
		const int PHASE_MISSION_RESULT = 10;
		const int PHASE_FRIEND_REQUEST = 11;
		const int PHASE_FRIEND_CONNECT = 12;
		const int PHASE_FRIEND_END = 13;
		const int PHASE_AD = 14;
		const int PHASE_SOUND_STOP = 15;
		const int PHASE_SCORE_DIALOG = 16;
		const int PHASE_SCORE_DETAIL = 17;
		const int PHASE_CHARACTER_GET = 21;
		
		/// <summary>
		/// One reward entry, filled from a drop's treasure reward; the class keeps its rewards in
		/// three lists: f_rewardItemList, f_firstItemList and f_overItemInfos.
		/// </summary>
		public class RewardItem
		{
			public Define.RewardType type;
			public int ID;
			public int num;
			public Define.TreasureBoxType treasureBoxType;
		}
		
		/// <summary>
		/// Phase that _ItemGet moves to after its gift dialogs; _RewardGet sets it to
		/// PHASE_PLAYER_GROWTH and _MissionResult sets it to PHASE_FRIEND_REQUEST.
		/// </summary>
		int f_nextPhase;
		ResultMenu f_resultMenu = null;
		ResultScoreMenu f_resultScoreMenu = null;
		ScoreDetail f_scoreDetail;
		CharaLevelupMenu f_charaLevelupMenu;
		PlayerLevelupMenu f_playerLevelupMenu;
		OKDialog f_okDialog = null;
		GiftDialog f_giftDialog = null;
		FriendRequestDialog f_friendRequestDialog = null;
		NewItem f_newItem = null;
		/// <summary>
		/// Number of stamps currently drawn by _StageEvaluation; it counts up toward
		/// f_getShurikenNum.
		/// </summary>
		int f_shurikenCount;
		bool f_charaLevelupDone;
		int f_itemDialogCount;
		
		//レベルアップ表示用
		int f_playerLevel = 0;
		/// <summary>
		/// Player level before this result's experience is added; _StaminaRecovery compares it with
		/// f_playerLevel to decide whether a level-up happened.
		/// </summary>
		int f_oldLevel = 0;
		/// <summary>
		/// Experience needed to go from the current player level to the next one, taken from
		/// GetNeedRankupPlayerExp.
		/// </summary>
		int f_expMax = 0;
		/// <summary>
		/// Player experience still to pour in, one point per tick in _PlayerGrowth;
		/// GetNeedRankupPlayerExp zeroes it at the top level.
		/// </summary>
		int f_addExp = 0;
		/// <summary>
		/// Number of slots that _CharaGrowth walks; OnAwake counts the filled slots and then sets
		/// it to 6.
		/// </summary>
		int f_teamCharaNum = 0;
		/// <summary>
		/// Number of stage missions cleared in this game, counted by CheckShurikenCount from
		/// OnAwake.
		/// </summary>
		int f_getShurikenNum;
		
		DailyMissionInfo f_dailyMissionInfo = null;
		Adfurikun f_adfurikun = null;
		Evlelia.Api.FriendRequest f_friendRequest = null;
		/// <summary>
		/// Index of the next entry in f_rewardItemList that _ItemOpen will process.
		/// </summary>
		int f_dropItemCount;
		/// <summary>
		/// Player experience inside the current level, which is the part the gauge shows, not the
		/// save data total.
		/// </summary>
		int f_exp;
		/// <summary>
		/// Flag shared between phases; _StageEvaluation uses it as "stamps finished", _PlayerGrowth
		/// as "gauge running", and _CharaGrowth as "adding done, wait for the button".
		/// </summary>
		bool f_growing = true;

		/// <summary>
		/// Per-slot character data prepared in OnAwake and _CharaGrowth; f_charaExp and
		/// f_charaExpMax hold in-level values for the gauge, while f_charaAddExp holds the
		/// experience still to add.
		/// </summary>
		int[] f_charaAddExp = new int[TEAM_CHARA_MAX];
		Define.Rarity[] f_charaRarity = new Define.Rarity[TEAM_CHARA_MAX];
		Define.GrowthType[] f_growthType = new Define.GrowthType[TEAM_CHARA_MAX];
		int[] f_charaExp = new int[TEAM_CHARA_MAX];
		/// <summary>
		/// Highest level each slot may reach, read from the level-cap table at the character's
		/// rarity.
		/// </summary>
		int[] f_charaLevelMax = new int[TEAM_CHARA_MAX];
		int f_dailyMissionID = -1;
		int[] f_charaLevel = new int[TEAM_CHARA_MAX];
		int[] f_charaExpMax = new int[TEAM_CHARA_MAX];

		ServerSaveData.TeamStatus f_team = null;
		/// <summary>
		/// Status objects from the save data, one per filled slot; _CharaGrowth writes the new exp
		/// and level into them as it animates.
		/// </summary>
		ServerSaveData.CharaStatus[] f_charaStatus = new ServerSaveData.CharaStatus[TEAM_CHARA_MAX];

		AnimationSprite[] f_emotionSprites = new AnimationSprite[TEAM_CHARA_MAX];
		AnimationSprite[] f_effectSprites = new AnimationSprite[TEAM_CHARA_MAX];
		/// <summary>
		/// Ticks since PlayEffect last ran for each slot; UpdateEffect hides the emotion sprite
		/// once a slot's count passes 30.
		/// </summary>
		int[] f_effectCount = new int[TEAM_CHARA_MAX];
		
		/// <summary>
		/// Sums of the per-level rewards gathered as the player levels up in _PlayerGrowth;
		/// _StaminaRecovery grants the gold and coin and shows all three.
		/// </summary>
		int f_addGuts = 0;
		int f_addGold = 0;
		int f_addCoin = 0;
		int f_levelupCount = 0;
		/// <summary>
		/// Count of missions already cleared before this game; _StageEvaluation uses it to fill
		/// clear marks from slot 1 upward and as the stamp count to start from.
		/// </summary>
		int f_checkedCount;
		
		List<RewardItem> f_rewardItemList = new List<RewardItem>();
		List<RewardItem> f_firstItemList = new List<RewardItem>();
		/// <summary>
		/// One notice per item ID, or one per gold or coin type, whose reward was cut at the
		/// possession cap; _ItemOverDialog removes entries from the front as each notice closes.
		/// </summary>
		List<RewardItem> f_overItemInfos = new List<RewardItem>();
		CharacterGetEffect f_characterGetEffect = null;

		/// <summary>
		/// Prefabs queued in the first tick of _ResourceLoad; FileNames2 is queued later by
		/// _StageEvaluation or _ScoreDialog, and _RewardGet waits for it to finish loading.
		/// </summary>
		static readonly string[] FileNames1 =
		{
			"MenuPrefabs/game_result/popup_game_result_2",
		};

		static readonly string[] FileNames2 =
		{
			"MenuPrefabs/game_result/ui_game_result_exp",
			"AnimPrefabs/game/eff_result_emotion",
			"AnimPrefabs/game/eff_result_statusup",
			"MenuPrefabs/game_result/popup_homework_result",
			"MenuPrefabs/game_result/popup_lvup",
			"MenuPrefabs/game_result/item_icon_result_1guts",
			"MenuPrefabs/game_result/item_icon_result_2coin",
			"MenuPrefabs/game_result/item_icon_result_3gold",
		};
		
		/// <summary>
		/// Fills the per-slot arrays before the first update; slots whose character ID is zero or
		/// less keep their default values and get no sprites.
		/// </summary>
		public override void OnAwake()
		{
			SetName("GameResult");
			
			f_team = Work.serverSaveData.GetTeamStatus(Work.selectedTeamNo);
			
			for (int i=0; i<TEAM_CHARA_MAX; i++)
			{
				if (f_team.characterIDs[i] <= 0) continue;
				
				//モーション
				Work.game.PlayCharacterMotion(f_team.characterIDs[i], BaseCharacter.MotionType.Idle);
				
				//ステータス取得
				f_charaStatus[i] = Work.serverSaveData.GetCharaStatusOfUniqueID(f_team.characterIDs[i]);
				
				//獲得経験値
				f_charaAddExp[i] = Work.game.GetCharacterEarnedExp(f_team.characterIDs[i]);
				
				//現在のレベルから、レベル上限を求める
				LevelUpCapInfo levelCap = Data.GetCharacterLevelupCapInfo(f_charaStatus[i].levelcap);
				
				//キャラ情報取得
				int charaID = Work.serverSaveData.GetCharaMasterID(f_team.characterIDs[i]);
				CharacterInfo chara = Data.GetCharacterInfo(charaID);
				
				// 喜怒哀楽
				f_emotionSprites[i] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
				
				// ステータス上昇
				f_effectSprites[i] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
				
				//キャラのレア度から、それぞれの成長タイプのレベルキャップを取る
				f_charaRarity[i] = chara.rarity;
				f_growthType[i] = chara.growthType;
				
				// The cap table gives one maximum level per rarity, so the character's rarity
				// value selects the entry.
				f_charaLevelMax[i] = levelCap.maxlevels[((int)chara.rarity)];
				
				f_teamCharaNum++;
			}

			// Every later slot loop runs over all six slots and relies on the character ID check
			// to skip empty ones.
			f_teamCharaNum = 6;

			//獲得経験値
			f_addExp = Work.game.GetPlayerEarnedExp();
			
			//デイリーミッションID取得
			f_dailyMissionID = Work.game.GetDailyMissionID();
			
			//デイリーミッション情報取得
			f_dailyMissionInfo = Data.GetDailyMissionInfo(f_dailyMissionID);
			
			// _StageEvaluation needs f_getShurikenNum from its first tick, so it is counted here.
			CheckShurikenCount();
		}
		
		public override void OnDestroy ()
		{
		}
		
		/// <summary>
		/// Runs the current phase's handler, then UpdateEffect on every tick whatever the phase, so
		/// level-up effects keep timing out during later phases.
		/// </summary>
		public override void OnUpdate()
		{
			switch( GetPhase() )
			{
			case PHASE_RESOURCE_LOAD:			_ResourceLoad();			break;
			case PHASE_STAGE_EVALUATION:		_StageEvaluation();			break;
			case PHASE_SCORE_DIALOG:			_ScoreDialog();				break;
			case PHASE_SCORE_DETAIL:			_ScoreDetail();				break;
			case PHASE_REWARD_GET:				_RewardGet();				break;
			case PHASE_ITEM_GET:				_ItemGet();					break;
			case PHASE_PLAYER_GROWTH:			_PlayerGrowth();			break;
			case PHASE_ITEM_LOAD_WAIT:			_ItemLoadWait();			break;
			case PHASE_ITEM_OPEN:				_ItemOpen();				break;
			case PHASE_ITEM_OVER_DIALOG:		_ItemOverDialog();			break;
			case PHASE_STAMINA_RECOVERY:		_StaminaRecovery();			break;
			case PHASE_CHARA_GROWTH:			_CharaGrowth();				break;
			case PHASE_MISSION_RESULT:			_MissionResult();			break;
			case PHASE_FRIEND_REQUEST:			_FriendRequest();			break;
			case PHASE_FRIEND_CONNECT:			_FriendConnect();			break;
			case PHASE_FRIEND_END:				_FriendEnd();				break;
			case PHASE_AD:						_Ad();						break;
			case PHASE_SOUND_STOP:				_SoundStop();				break;
			case PHASE_CHARACTER_GET:			_CharacterGet();			break;
			}
			
			// Runs after the phase handler, so a PlayEffect call in this tick has its count raised
			// to 1 in the same tick.
			UpdateEffect();
		}
		
		/// <summary>
		/// Queues all loads on phase time 0, then waits on later ticks until the loader is idle
		/// before starting the music and choosing the first visible screen.
		/// </summary>
		void _ResourceLoad()
		{
			//読込開始
			if (GetPhaseTime() == 0)
			{
				//サウンドロード
				resourceLoader.LoadRsSound(Constant.BGM_RESULT);
				
				//リソース読込開始
				//Prefab
				resourceLoader.LoadRsPrefab("DependencyPrefabs/game/GameResultMenuTextures");
				resourceLoader.LoadRsPrefab(FileNames1);
				
				StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
				// A special clear goes through the score screens, so their prefabs are loaded only
				// in that case.
				if (Work.game.GetClearType() == Define.GameClearType.Special)
				{
					resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/popup_game_result_4");
					resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/popup_game_result_5");
					resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/result_text_score");
					resourceLoader.LoadRsPrefab("MenuPrefabs/common/button_back2");
					resourceLoader.LoadRsPrefab("MenuPrefabs/common/ui_scroll_bar");
				}
				if (stageInfo.missionStampName == "shuriken")
				{
					resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/popup_game_result_1");
				}
				else
				{
					resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/popup_game_result_3");
				}
				List<Game.DropItem> dropItems = Work.game.GetDropItems();
				bool bLoadItem = false;
				bool bLoadChara = false;
				// Character drops need the character icon and new-character prefabs; all other
				// drops need the item icon; each of these is loaded at most once through the two
				// flags.
				for (int i = 0; i < dropItems.Count; i++)
				{
					if (dropItems[i].treasureReward.type == (int)Define.RewardType.Character && !bLoadChara)
					{
						bLoadChara = true;
						resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/chara_icon");
						resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/result_get_newchara");
					}
					else
					{
						if (!bLoadItem)
						{
							bLoadItem = true;
							resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/item_icon");
						}
						// The new-item popup prefab is queued for each drop whose item is not yet
						// in the save data, so it is ready when _ItemOpen shows NewItem.
						if (dropItems[i].treasureReward.type == (int)Define.RewardType.Item && IsNewItem(dropItems[i].treasureReward.rewardId))
						{
							resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/result_get_newitem");
						}
					}
				}
			}
			//読込終了
			else if (!resourceLoader.IsLoading())
			{
				// Sets channel B to full volume and plays the result music on it; _SoundStop later
				// fades out the same channel.
				sound.stream.SetVolume(Sound.Stream.Channel.B, 1f, 0.0f);
				sound.stream.Play(Constant.BGM_RESULT, 0.0f, true, 0, 1.0f, 1.0f, 0.0f, Sound.Stream.Channel.B);
				
				// A special clear goes to the score dialog and creates ResultMenu there later; any
				// other result creates ResultMenu now for _StageEvaluation.
				if (Work.game.GetClearType() == Define.GameClearType.Special)
				{
					SetPhase(PHASE_SCORE_DIALOG, false);
				}
				else
				{
					//結果画面表示
					f_resultMenu = AddTask(typeof(ResultMenu)) as ResultMenu;
					SetPhase(PHASE_STAGE_EVALUATION, false);
				}
			}
		}
		
		/// <summary>
		/// Shows the mission stamps and animates them in, one stamp every 10 ticks, then plays a
		/// voice line and shows the next button; once the menu reports a choice, it moves on to
		/// PHASE_REWARD_GET.
		/// </summary>
		void _StageEvaluation()
		{
			int time = GetPhaseTime();
			
			if (time == 0)
			{
				ServerSaveData.StageMissionStatus smStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
				int stampNumber = smStatus.numRewards;
				f_growing = false;
				f_shurikenCount = 0;

				// All three clear marks are reset first, because the loop below fills them packed
				// from slot 1 rather than at each mission's own index.
				for (int i = 0; i < 3; i++)
				{
					f_resultMenu.CheckClearMark(i + 1, false);
				}
				
				// A mission cleared in this game gets its mission mark at its own index, while an
				// already-cleared mission takes the next free clear-mark slot through
				// f_checkedCount.
				for (int i = 0; i < 3; i++)
				{
					if (Work.game.IsStageMissionClear(smStatus.missionStatusList[i].ID))
					{
						f_resultMenu.CheckMissionMark(i + 1);
					}
					if (Work.game.IsStageMissionAlreadyClear(smStatus.missionStatusList[i].ID))
					{
						f_resultMenu.CheckClearMark(f_checkedCount + 1, true);
						f_checkedCount++;
					}
				}
				
				f_resultMenu.Open(0);
				
				resourceLoader.LoadRsPrefab(FileNames2);
				
				// Stamps already earned before this game are shown from the start, so only the new
				// ones animate.
				f_shurikenCount = f_checkedCount;
				Define.RewardType rewardType = (Define.RewardType)smStatus.rewardType;
				f_resultMenu.SetStageMissionReward(rewardType, -1, stampNumber);	//特殊報酬判定をチェックしないように
			}
			else if (f_resultMenu.GetDecidedMenu() != -1)
			{
				f_resultMenu.ResetMenuItem();
				SetPhase(PHASE_REWARD_GET, false);
				return;
			}
			
			// Steps at ticks 30, 40, 50 and so on; for example, with 1 stamp already held and
			// f_getShurikenNum at 3, stamp 2 appears at tick 30 and stamp 3 at tick 40.
			if (time > 20 && time % 10 == 0)
			{
				StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
				if (f_shurikenCount < f_getShurikenNum)
				{
					f_resultMenu.SetShuriken(f_shurikenCount + 1);
					if (stageInfo.missionStampName == "shuriken")
					{
						sound.effect.PlayOneShot(Constant.SE_RESULT);
					}
					else
					{
						sound.effect.PlayOneShot(Constant.SE_SET);
					}
					f_shurikenCount ++;
				}
			}
			
			// f_growing was set to false on tick 0, so the voice line and next button fire only
			// once, on the first tick the count is reached.
			if (f_shurikenCount >= f_getShurikenNum && !f_growing)
			{
				ServerSaveData.StageMissionStatus smStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
				int count = 0;
				for (int i = 0; i < 3; i++)
				{
					if (Work.game.IsStageMissionAlreadyClear(smStatus.missionStatusList[i].ID))
					{
						count ++;
					}
				}
				// The all-clear voice plays when this game cleared all three missions and at least
				// one was not cleared before; otherwise a non-win plays the failure voice and a
				// win plays the clear voice.
				if (f_getShurikenNum == 3 && count < 3)
				{
					Work.voice.gameMenu.Play(Voice.GameMenu.MissionAllClear);	// 全クリ
				}
				else if (Work.game.GetResultCode() != Game.ResultCode.Win)
				{
					Work.voice.gameMenu.Play(Voice.GameMenu.MissionFailure);	// おしい
				}
				else
				{
					Work.voice.gameMenu.Play(Voice.GameMenu.MissionClear);		// クリア
				}
				
				f_resultMenu.ShowNextButton(0);
				f_growing = true;
			}
			
			//タッチでスキップ
			if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began)
			{
				// A touch jumps the count to the target and draws every stamp from 1, so the
				// completion block above fires on the next tick.
				f_shurikenCount = f_getShurikenNum;
				for (int i = 0; i < f_shurikenCount; i++)
				{
					f_resultMenu.SetShuriken(i + 1);
				}
			}
		}

		/// <summary>
		/// Score screen for special clears; it creates ResultScoreMenu once and reuses it when
		/// returning from the score detail, and closes the detail view if one is open.
		/// </summary>
		void _ScoreDialog()
		{
			if (GetPhaseTime() == 0)
			{
				if (f_resultScoreMenu == null)
				{
					StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
					ServerSaveData.StageStatus stageStatus;
					ServerSaveData.AreaStatus area;
					// The high score stays 0 if the stage info or its area status cannot be found.
					long highScore = 0;

					if (stageInfo != null)
					{
						area = Work.serverSaveData.GetAreaStatus(stageInfo.areaID);
						if (area != null)
						{
							stageStatus = area.GetStageStatus(stageInfo.ID);
							highScore = stageStatus.highScore;
						}
					}

					f_resultScoreMenu = AddTask(typeof(ResultScoreMenu)) as ResultScoreMenu;
					f_resultScoreMenu.SetStageMissionReward(Work.serverSaveData.GetStageMissionStatus(Work.playStageID));
					f_resultScoreMenu.SetScore(Work.game.GetNumOfTotalScore());
					f_resultScoreMenu.SetHighScore(highScore);
					f_resultScoreMenu.Open(0);
				}
				else
				{
					// Coming back from _ScoreDetail reopens the existing menu instead of building
					// a new one; ShowNextButton is called here with -1.
					f_resultScoreMenu.Open(0);
					f_resultScoreMenu.ShowNextButton(-1);
				}
				if (f_scoreDetail != null)
				{
					f_scoreDetail.Close(0);
				}
			}
			else if (f_resultScoreMenu.GetDecidedMenu() != -1)
			{
				switch (f_resultScoreMenu.GetDecidedMenu())
				{
				// This choice skips _StageEvaluation: it creates ResultMenu, queues FileNames2 and
				// goes straight to the reward phase, disposing of both score tasks.
				case 0://ミッション結果一覧へ
					//結果画面表示
					f_resultMenu = AddTask(typeof(ResultMenu)) as ResultMenu;
					resourceLoader.LoadRsPrefab(FileNames2);
					SetPhase(PHASE_REWARD_GET, false);
					f_resultScoreMenu.Exit();
					f_resultScoreMenu = null;
					if (f_scoreDetail != null)
					{
						f_scoreDetail.Exit();
						f_scoreDetail = null;
					}
					break;
				case 1://スコア詳細
					SetPhase(PHASE_SCORE_DETAIL, false);
					break;
				}
			}
		}

		/// <summary>
		/// Creates ScoreDetail on first entry and reuses it afterwards; it swaps it in for the
		/// score menu, and any choice returns to _ScoreDialog, which closes it.
		/// </summary>
		void _ScoreDetail()
		{
			if (GetPhaseTime() == 0)
			{
				if (f_scoreDetail == null)
				{
					f_scoreDetail = AddTask(typeof(ScoreDetail)) as ScoreDetail;
				}

				f_scoreDetail.SetScore(Work.game.GetNumOfTotalScore());
				f_scoreDetail.Open(0);
				f_resultScoreMenu.Close(0);
			}
			else if (f_scoreDetail.GetDecidedMenu() != -1)
			{
				SetPhase(PHASE_SCORE_DIALOG, false);
			}
		}

		/// <summary>
		/// Waits until FileNames2 has loaded, then grants the clear coin, prepares the player level
		/// gauge from the save data total and routes through _ItemGet before the growth phase.
		/// </summary>
		void _RewardGet()
		{
			//リソース読込終了
			if (!resourceLoader.IsLoading())
			{
				// お金付与
				int clearCoin = Work.game.GetClearRewardCoin();
				// The clear coin is added here without the 99999999 cap that _ItemOpen applies to
				// coin drops.
				Work.serverSaveData.coin += clearCoin;
				
				// 経験値
				f_exp = GetPlayerLevelExp(Work.serverSaveData.exp);
				
				//プレイヤーのレベル取得
				f_playerLevel = Data.GetPlayerLevel(Work.serverSaveData.exp);
				//プレイヤーのレベルを保存
				f_oldLevel = f_playerLevel;
				
				//次のレベルアップに必要な経験値は？
				f_expMax = GetNeedRankupPlayerExp(f_playerLevel);
				
				// These two menu parts are built only now, because their prefabs come from
				// FileNames2.
				f_resultMenu.Create(1);
				f_resultMenu.Create(2);
				f_resultMenu.SetPlayerLevel(f_playerLevel);
				f_resultMenu.SetPlayerExp(f_exp, f_expMax);
				f_resultMenu.SetClearCoin(clearCoin);
				
				// _ItemGet reads this after showing its gift dialogs, or right away when there are
				// none.
				f_nextPhase = PHASE_PLAYER_GROWTH;
				SetPhase(PHASE_ITEM_GET, false);
			}
		}
		
		/// <summary>
		/// Shows one GiftDialog per f_firstItemList entry in turn and then goes to f_nextPhase; an
		/// empty list passes through on tick 0. f_firstItemList gets entries only in CheckNewItem.
		/// </summary>
		void _ItemGet()
		{
			if (GetPhaseTime() == 0)
			{
				if (f_firstItemList.Count == 0)
				{
					SetPhase(f_nextPhase, false);
					return;
				}
				f_itemDialogCount = 0;
			}
			else if (GetPhaseTime() == 1)
			{
				// The dialog for the current index is created on tick 1; the branches below rewind
				// to tick 1 for each further entry.
				RewardItem item = f_firstItemList[f_itemDialogCount];
				
				f_giftDialog = AddTask(typeof(GiftDialog)) as GiftDialog;
				f_giftDialog.SetItemID(item.type, item.ID, item.num);
				f_giftDialog.Open (0);
			}
			else
			{
				if (f_giftDialog != null)
				{
					if (f_giftDialog.IsExited())
					{
						f_itemDialogCount ++;
						if (f_itemDialogCount >= f_firstItemList.Count)
						{
							f_firstItemList.Clear();
							SetPhase(f_nextPhase, false);
						}
						else
						{
							// Rewinding to tick 1 makes the next tick create the dialog for the
							// next entry.
							SetPhaseTime(1);
						}
						f_giftDialog = null;
					}
				}
				else if (f_okDialog != null && f_okDialog.IsExited())
				{
					f_itemDialogCount ++;
					if (f_itemDialogCount >= f_firstItemList.Count)
					{
						f_firstItemList.Clear();
						SetPhase(f_nextPhase, false);
					}
					else
					{
						SetPhaseTime(1);
					}
					f_okDialog = null;
				}
			}
		}
		
		/// <summary>
		/// On tick 0 it copies the drops into f_rewardItemList and opens the gauge panel; every
		/// tick after that moves one point of f_addExp into the player total and handles level-ups
		/// as they happen.
		/// </summary>
		void _PlayerGrowth()
		{
			if (GetPhaseTime() == 0)
			{
				f_rewardItemList.Clear();
				List<Game.DropItem> dropItems = Work.game.GetDropItems();
				f_firstItemList.Clear();

				// Entries keep the drop order, which _ItemOpen and _CharacterGet use as the icon
				// index.
				for (int i = 0; i < dropItems.Count; i++)
				{
					Game.DropItem dropItem = dropItems[i];
					Evlelia.Api.GameEnd.TreasureReward treasureReward = dropItem.treasureReward;
					RewardItem item = new RewardItem();
					item.type = (Define.RewardType)treasureReward.type;
					item.ID = treasureReward.rewardId;
					item.num = treasureReward.num;
					item.treasureBoxType = dropItem.treasureBoxType;
					f_rewardItemList.Add(item);
				}

				f_resultMenu.Open(1);
				
				f_resultMenu.SetDropItemList(f_rewardItemList);
				
				f_growing = true;
			}
			
			// The gauge sound plays on every second tick while this phase runs.
			if (GetPhaseTime() % 2 == 0)
			{
				sound.effect.Play(Constant.SE_GAUGE, 0.0f, false, 0, 1.0f, 1.0f, 0.0f, Sound.Effect.Channel.B);
			}
			// When f_addExp runs out, the item phases start with the first reward.
			if (f_addExp <= 0)
			{
				f_dropItemCount = 0;
				SetPhase(PHASE_ITEM_LOAD_WAIT, false);
				f_growing = false;
			}
			else
			{
				//一人ずつ
				f_addExp--;
				// Both the in-level value and the save data total move together, so f_exp stays
				// equal to the total minus the start of the current level.
				f_exp++;
				Work.serverSaveData.exp++;
				
				//タッチでスキップ
				if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began)
				{
					if (f_addExp > 0)
					{
						// A touch adds all the remaining experience at once; the level is then
						// recomputed from the new total instead of stepping one level per tick.
						f_exp += f_addExp;
						Work.serverSaveData.exp += f_addExp;

						int newLevel = 0;
						newLevel = Data.GetPlayerLevel(Work.serverSaveData.exp);

						// Rewards are summed for every level crossed; for example, going from
						// level 4 to 6 adds the rewards of levels 5 and 6.
						for (int i = f_playerLevel + 1; i <= newLevel; i ++)
						{
							PlayerExpInfo info = Data.GetPlayerExpInfo(i);
							f_addGuts += info.numOfRewardStaminas;
							f_addGold += info.numOfRewardGolds;
							f_addCoin += info.numOfRewardCoins;
						}
						if (f_playerLevel < newLevel)
						{
							sound.effect.PlayOneShot(Constant.JINGLE_PLEVELUP);
							f_levelupCount ++;
						}
						f_playerLevel = newLevel;
						f_exp = GetPlayerLevelExp(Work.serverSaveData.exp);
						// The level and in-level exp are taken again from the new total, so the
						// gauge starts at the right place in the new level.
						f_playerLevel = Data.GetPlayerLevel(Work.serverSaveData.exp);
						f_expMax = GetNeedRankupPlayerExp(f_playerLevel);
						f_resultMenu.SetPlayerLevel(f_playerLevel, true);
						if (f_expMax != -1)
						{
							f_resultMenu.SetPlayerExp(f_exp, f_expMax);
						}
						f_addExp = 0;
					}
				}
				
				// Max 越えたかどうか
				if (f_exp >= f_expMax)
				{
					// One-step level-up; for example, with f_exp at 9 and f_expMax at 10, this
					// tick brings f_exp to 10, so the level goes up, f_exp drops to 0 and f_expMax
					// becomes the next level's requirement.
					f_playerLevel ++;
					f_levelupCount ++;
					int newMax = GetNeedRankupPlayerExp(f_playerLevel);
					
					PlayerExpInfo playerExpInfo = Data.GetPlayerExpInfo(f_playerLevel);
					
					// Subtracting the old requirement carries any overflow into the new level.
					f_exp -= f_expMax;
					f_addGuts += playerExpInfo.numOfRewardStaminas;
					f_addGold += playerExpInfo.numOfRewardGolds;
					f_addCoin += playerExpInfo.numOfRewardCoins;
					
					f_expMax = newMax;
					f_resultMenu.SetPlayerLevel(f_playerLevel, true);
					f_resultMenu.SetPlayerExp(f_exp, f_expMax);

					sound.effect.PlayOneShot(Constant.JINGLE_PLEVELUP);
				}
				else
				{
					f_resultMenu.SetPlayerExp(f_exp);
				}
			}
		}
		
		/// <summary>
		/// Waits for any loads still queued before items start opening.
		/// </summary>
		void _ItemLoadWait()
		{
			if (!resourceLoader.IsLoading())
			{
				SetPhase(PHASE_ITEM_OPEN, false);
			}
		}
		
		/// <summary>
		/// Processes one reward on phase time 0, waits a set number of ticks, then jumps back to 0
		/// for the next reward. After the last one, at tick 40 it either switches to _CharacterGet
		/// or shows the next button, at tick 45 it shows overflow notices, and after tick 50 it
		/// waits for the button.
		/// </summary>
		void _ItemOpen()
		{
			if (GetPhaseTime() == 0)
			{
				// アイテムあるかどうか
				if (f_dropItemCount < f_rewardItemList.Count)
				{
					//次のアイテム取得
					RewardItem rewardItem = f_rewardItemList[f_dropItemCount];
					
					// Character rewards get no icon here; _CharacterGet opens those icons.
					if (rewardItem.type != Define.RewardType.Character)
					{
						f_resultMenu.OpenItem(f_dropItemCount, rewardItem.type, rewardItem.ID, rewardItem.num);
					}
					
					f_dropItemCount++;
					// A character reward with more rewards after it restarts at tick 0 for the
					// next one; if it is the last reward, the phase jumps to tick 30 to reach the
					// end checks.
					if (rewardItem.type == Define.RewardType.Character)
					{
						if (f_dropItemCount < f_rewardItemList.Count)
						{
							SetPhaseTime(0);
						}
						else
						{
							SetPhaseTime(30);
						}
					}
					else
					{
						// This check runs before the save step below adds the ItemStatus; if the
						// order were reversed, every item would already be owned and no new-item
						// popup would appear.
						if (rewardItem.type == Define.RewardType.Item && IsNewItem(rewardItem.ID))
						{
							f_newItem = AddTask(typeof(NewItem)) as NewItem;
							f_newItem.SetItemID(rewardItem.ID, rewardItem.num);
						}
						else
						{
							//次のアイテム獲得までのウェイト
							SetPhaseTime(30);
						}
					}
					
					//サーバーセーブ
					switch (rewardItem.type)
					{
					// Possession is capped at the item's maxProperty; for example, holding 98 with
					// a cap of 99 and receiving 5 adds 1 and records a notice for the item ID. A
					// first-time item is added in full without checking the cap.
					case Define.RewardType.Item:
						ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(rewardItem.ID);
						if (itemStatus != null)
						{
							int num = rewardItem.num;
							ItemInfo itemInfo = Data.GetItemInfo(rewardItem.ID);
							if (itemInfo != null && itemStatus.numOfPossession + num > itemInfo.maxProperty)	// 上限を超えるものは捨てる
							{
								num = itemInfo.maxProperty - itemStatus.numOfPossession;
								bool found = false;
								for (int i = 0; i < f_overItemInfos.Count; i++)
								{
									if (f_overItemInfos[i].ID == rewardItem.ID)
									{
										found = true;
										break;
									}
								}
								if (!found)
								{
									RewardItem overItem = new RewardItem();
									overItem.type = Define.RewardType.Item;
									overItem.ID = rewardItem.ID;
									f_overItemInfos.Add(overItem);
								}
							}
							itemStatus.numOfPossession += num;
						}
						else
						{
							itemStatus = new ServerSaveData.ItemStatus();
							itemStatus.ID = rewardItem.ID;
							itemStatus.numOfPossession = rewardItem.num;
							
							Work.serverSaveData.AddItemStatus(itemStatus);
						}
						break;
						
					case Define.RewardType.Gold:
						// Gold is capped at 99999; for example, 99990 plus 20 adds 9 and records
						// one gold notice, no matter how many gold drops overflow.
						if (Work.serverSaveData.gold + rewardItem.num > 99999)			// 上限を超えるものは捨てる
						{
							int num = 99999 - Work.serverSaveData.gold;
							bool found = false;
							for (int i = 0; i < f_overItemInfos.Count; i++)
							{
								if (f_overItemInfos[i].type == Define.RewardType.Gold)
								{
									found = true;
									break;
								}
							}
							if (!found)
							{
								RewardItem overItem = new RewardItem();
								overItem.type = Define.RewardType.Gold;
								overItem.ID = rewardItem.ID;
								f_overItemInfos.Add(overItem);
							}
							Work.serverSaveData.gold += num;
						}
						else
						{
							Work.serverSaveData.gold += rewardItem.num;
						}
						break;
						
					case Define.RewardType.Coin:
						// Coin follows the same rule with a cap of 99999999.
						if (Work.serverSaveData.coin + rewardItem.num > 99999999)		// 上限を超えるものは捨てる
						{
							int num = 99999999 - Work.serverSaveData.coin;
							bool found = false;
							for (int i = 0; i < f_overItemInfos.Count; i++)
							{
								if (f_overItemInfos[i].type == Define.RewardType.Coin)
								{
									found = true;
									break;
								}
							}
							if (!found)
							{
								RewardItem overItem = new RewardItem();
								overItem.type = Define.RewardType.Coin;
								overItem.ID = rewardItem.ID;
								f_overItemInfos.Add(overItem);
							}
							Work.serverSaveData.coin += num;
						}
						else
						{
							Work.serverSaveData.coin += rewardItem.num;
						}
						break;
					};
				}
				else
				{
					// With every reward processed, the time jumps forward, and the later checks at
					// 35, 40, 45 and 50 decide what comes next.
					SetPhaseTime(9);
				}
			}
			
			//新規獲得アイテムの場合
			if (f_newItem != null)
			{
				//0.5秒後に表示
				if (GetPhaseTime() == 20)
				{
					// The popup opens 20 ticks into the wait; the 30-tick skip above is not set in
					// this case, so the phase stays here until a touch.
					f_newItem.Open(0);
				}
				
				//タッチでスキップ
				if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began)
				{
					// Only a touch closes the new-item popup; the time resets to 0 so the next
					// reward is processed on the next tick.
					f_newItem.Exit();
					f_newItem = null;
					SetPhaseTime(0);
				}
			}
			else
			{
				//次のアイテムがあって一定時間経過
				if (f_dropItemCount < f_rewardItemList.Count && GetPhaseTime() == 35) 
				{
					// After a normal item, whose time was set to 30, the next reward starts 5
					// ticks later.
					SetPhaseTime(0);
				}
				else if (GetPhaseTime() == 40)
				{
					// Any character reward in the list switches to _CharacterGet; that phase
					// returns at tick 41 so this check does not run again.
					for (int i = 0; i <  f_rewardItemList.Count ; i++)
					{
						if (f_rewardItemList[i].type == Define.RewardType.Character)
						{
							SetPhase(PHASE_CHARACTER_GET, false);
							return;
						}
					}
					f_resultMenu.ShowNextButton(1);
				}
				else if (GetPhaseTime() == 45 && f_overItemInfos.Count > 0)
				{
					// The overflow notices come after the next button is shown; _ItemOverDialog
					// returns at tick 51 to wait for the button.
					SetPhase(PHASE_ITEM_OVER_DIALOG, false);
				}
				else if (GetPhaseTime() > 50)
				{
					// Past tick 50, the phase only waits for the menu choice.
					if (f_resultMenu.GetDecidedMenu() != -1)
					{
						f_resultMenu.ResetMenuItem();
						
						SetPhase(PHASE_STAMINA_RECOVERY, false);
					}
				}
			}
		}

		/// <summary>
		/// Shows one OKDialog per f_overItemInfos entry, starting from the front, with the item
		/// name or a gold or coin label put into the message.
		/// </summary>
		void _ItemOverDialog()
		{
			if (f_okDialog == null)
			{
				f_okDialog = AddTask(typeof(OKDialog)) as OKDialog;
				string text = Data.GetSystemText("390010");
				switch (f_overItemInfos[0].type)
				{
				case Define.RewardType.Item:
					ItemInfo itemInfo = Data.GetItemInfo(f_overItemInfos[0].ID);
					if (itemInfo != null)
					{
						text = Data.ReplaceString(text, "name", itemInfo.name);
					}
					break;
				case Define.RewardType.Gold:
					text = Data.ReplaceString(text, "name", Data.GetSystemText("390011"));
					break;
				case Define.RewardType.Coin:
					text = Data.ReplaceString(text, "name", Data.GetSystemText("390012"));
					break;
				}
				f_okDialog.InitParam(text);
			}
			else if (f_okDialog.IsExited())
			{
				f_okDialog = null;
				// When the last notice closes, the phase returns to _ItemOpen at tick 51, past the
				// item and overflow checks, so it waits only for the next button.
				f_overItemInfos.RemoveAt(0);
				if (f_overItemInfos.Count == 0)
				{
					SetPhase(PHASE_ITEM_OPEN, false);
					SetPhaseTime(51);
				}
			}
		}

		/// <summary>
		/// Skipped when the player level did not change; otherwise it refills stamina, grants the
		/// gold and coin from the crossed levels and shows PlayerLevelupMenu until it exits.
		/// </summary>
		void _StaminaRecovery()
		{
			//レベルアップしてないならスキップ
			if (GetPhaseTime() == 0)
			{
				if (f_oldLevel == f_playerLevel)
				{
					SetPhase(PHASE_CHARA_GROWTH, false);
					return;
				}
				
				//レベルアップしてるなら全回復
				Work.serverSaveData.stamina = Work.serverSaveData.maxStamina;
				sound.effect.PlayOneShot(Constant.SE_HEAL);
				Work.fullRecoveryTime = 0;
				Notification.Cancel();
				
				// Gold and coin from the level rewards are added here with no cap check.
				Work.serverSaveData.gold += f_addGold;
				Work.serverSaveData.coin += f_addCoin;

				f_playerLevelupMenu = AddTask(typeof(PlayerLevelupMenu)) as PlayerLevelupMenu;
				f_playerLevelupMenu.SetPlayerLevel(f_playerLevel);
				// f_addGuts is only shown in the menu; the stamina itself was just set to
				// maxStamina.
				f_playerLevelupMenu.SetAddParam(f_addGuts, Work.serverSaveData.maxStamina, f_addGold, f_addCoin);

				sound.effect.PlayOneShot(Constant.JINGLE_PLEVELUP);
			}
			else
			{
				if (f_playerLevelupMenu.IsExited())
				{
					SetPhase(PHASE_CHARA_GROWTH, false);
				}
			}
		}
		
		/// <summary>
		/// Tick 0 builds CharaLevelupMenu from the slot data; after that, each tick adds one exp
		/// point to each character that still has some to add. f_growing stays false while any
		/// character is still gaining, and when none is, it turns true and the next button is
		/// shown.
		/// </summary>
		void _CharaGrowth()
		{
			if (GetPhaseTime() == 0)
			{
				f_charaLevelupDone = false;
				f_growing = false;
				
				Vector3 cameraPos = Work.game.GetStage().GetStageCamera().GetPosition();
				
				//キャラレベルアップパネル表示
				f_charaLevelupMenu = AddTask (typeof(CharaLevelupMenu)) as CharaLevelupMenu;
				f_charaLevelupMenu.Open(0);
				
				// Each panel is placed at the character's position relative to the stage camera
				// and starts from the level and exp stored in the save data.
				for (int i=0; i<f_teamCharaNum; i++)
				{
					if (f_team.characterIDs[i] <= 0)
					{
						f_charaLevelupMenu.Hide(i);
						continue;
					}
					
					//レベルアップパネルに座標をセット
					Vector3 charaPos = Work.game.GetCharacterPosition(f_team.characterIDs[i]);
					charaPos.x -= cameraPos.x;
					charaPos.y -= cameraPos.y;
					
					//必要経験値
					f_charaExpMax[i] = GetNeedRankupCharacterExp(f_charaStatus[i].level, f_charaRarity[i]);

					//表示する経験値をあらかじめ計算、オーバーしてもSEを出すため
					f_charaExp[i] = GetCharacterLevelExp(f_charaStatus[i].exp, f_charaRarity[i]);

					// GetCharacterLevelExp returns -1 at the top level of the table, and a full
					// bar is shown in that case.
					if (f_charaExp[i] == -1)
					{
						f_charaExp[i] = f_charaExpMax[i];
					}
					f_charaLevel[i] = f_charaStatus[i].level;
					
					f_charaLevelupMenu.SetPosition(i, charaPos.x, charaPos.y);
					f_charaLevelupMenu.SetCharaLevel(i, f_charaStatus[i].level);
					f_charaLevelupMenu.SetExp(i, f_charaStatus[i].exp, f_charaExpMax[i]);
					
					//加算経験値がレベルキャップ以上になった時点で加算値をゼロにする
					if (f_charaStatus[i].level > f_charaLevelMax[i])
					{
						// A character already above its cap gets no more experience.
						f_charaAddExp[i] = 0;
					}
				}
				
				//いない仲間のウィンドウは非表示
				for (int i = f_teamCharaNum; i < TEAM_CHARA_MAX; i ++)
				{
					f_charaLevelupMenu.Hide(i);
				}
			}
			else
			{
				if (f_charaLevelupMenu.GetDecidedMenu() != -1)
				{
					SetPhase(PHASE_MISSION_RESULT, false);
				}
			}
			
			// Stays true only if no slot had exp to add on this tick; the loop below clears it.
			f_charaLevelupDone = true;
			
			//仲間一人ずつ加算
			for (int i=0; i<f_teamCharaNum; i++)
			{
				if (f_team.characterIDs[i] <= 0) continue;
				
				//加算経験値があるなら加算処理
				if (f_charaAddExp[i] > 0)
				{
					// The level before this point is kept so a level-up can be detected after the
					// exp is added.
					int oldLevel = f_charaLevel[i];

					//一人ずつ
					f_charaAddExp[i]--;
					f_charaStatus[i].exp ++;

					f_charaExpMax[i] = GetNeedRankupCharacterExp(f_charaStatus[i].level, f_charaRarity[i]);
					f_charaExp[i] = GetCharacterLevelExp(f_charaStatus[i].exp, f_charaRarity[i]);
					if (f_charaExp[i] == -1)
					{
						f_charaExp[i] = f_charaExpMax[i];
					}

					// The level is recomputed from the total exp and the rarity, not stepped by
					// one, so one point can cross more than one table level.
					f_charaLevel[i] = Data.GetCharacterLevel(f_charaStatus[i].exp, (int)f_charaRarity[i]);
					f_charaLevelupMenu.SetExp(i, f_charaExp[i], f_charaExpMax[i]);

					f_charaLevelupDone = false;
					
					//レベルキャップ以上になった時点で加算値をゼロにする
					if (f_charaLevel[i] > f_charaLevelMax[i])
					{
						// When the cap is passed, the level is clamped and the remaining exp is
						// dropped, which stops this character's adding.
						f_charaLevel[i] = f_charaLevelMax[i];
						f_charaAddExp[i] = 0;
					}
					
					// レベルが上がったら
					if (oldLevel != f_charaLevel[i])
					{
						// 演出上げる
						CharacterLevelupInfo lvinfo = Data.GetCharacterLevelupInfo(f_charaLevel[i]);
						// The growth type selects the column in the level-up table; a zero gain
						// hides that stat's arrow in PlayEffect.
						bool pow = true;
						bool hp = true;
						int g = (int)f_growthType[i];
						if (lvinfo.upOffensivePowers[g] == 0)
						{
							pow = false;
						}
						if (lvinfo.upOffensiveHitPoints[g] == 0)
						{
							hp = false;
						}
						PlayEffect(i, pow, hp);
						
						Work.game.PlayCharacterMotion(f_team.characterIDs[i], BaseCharacter.MotionType.Win);
					}
					
					f_charaLevelupMenu.SetCharaLevel(i, f_charaLevel[i]);
					f_charaStatus[i].level = f_charaLevel[i];
					f_charaLevelupMenu.SetCharaLevel(i, f_charaLevel[i]);
				}
			}
			
			//加算中はスキップ
			if (f_growing)
			{
				// Once adding is done and the button is shown, the sound, touch skip and done
				// check below are all skipped.
				return;
			}
			
			if (GetPhaseTime() % 2 == 0)
			{
				sound.effect.Play(Constant.SE_GAUGE, 0.0f, false, 0, 1.0f, 1.0f, 0.0f, Sound.Effect.Channel.B);
			}
			
			//タッチでスキップ
			if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began)
			{
				// A touch adds all the remaining exp to each character at once, with a single
				// effect for all the levels crossed.
				for (int i=0; i<f_teamCharaNum; i++)
				{
					if (f_team.characterIDs[i] <= 0) continue;
					
					if (f_charaAddExp[i] > 0)
					{
						int oldLevel = f_charaLevel[i];
						
						f_charaExp[i] += f_charaAddExp[i];
						f_charaStatus[i].exp += f_charaAddExp[i];
						f_charaAddExp[i] = 0;
						f_charaLevelupMenu.SetExp(i, f_charaExp[i]);
						
						f_charaLevel[i] = Data.GetCharacterLevel(f_charaStatus[i].exp, (int)f_charaRarity[i]);
						
						//レベルキャップ以上になった時点で加算値をゼロにする
						if (f_charaLevel[i] > f_charaLevelMax[i])
						{
							f_charaLevel[i] = f_charaLevelMax[i];
						}
						
						// レベルが上がったら
						if (oldLevel != f_charaLevel[i])
						{
							// 演出上げる
							bool pow = false;
							bool hp = false;
							int g = (int)f_growthType[i];
							// An arrow shows if any crossed level raises the stat; for example,
							// going from level 3 to 5 checks levels 4 and 5.
							for (int j = oldLevel + 1; j <= f_charaLevel[i];j++)
							{
								CharacterLevelupInfo lvinfo = Data.GetCharacterLevelupInfo(j);
								if (lvinfo.upOffensivePowers[g] > 0)
								{
									pow = true;
								}
								if (lvinfo.upOffensiveHitPoints[g] > 0)
								{
									hp = true;
								}
							}
							PlayEffect(i, pow, hp);
							
							Work.game.PlayCharacterMotion(f_team.characterIDs[i], BaseCharacter.MotionType.Win);
						}
						
						
						f_charaLevelupMenu.SetCharaLevel(i, f_charaLevel[i]);
						f_charaStatus[i].level = f_charaLevel[i];
						//必要経験値
						f_charaExpMax[i] = GetNeedRankupCharacterExp(f_charaStatus[i].level, f_charaRarity[i]);
						
						f_charaExp[i] = GetCharacterLevelExp(f_charaStatus[i].exp, f_charaRarity[i]);
						if (f_charaExp[i] == -1)
						{
							f_charaExp[i] = f_charaExpMax[i];
						}

						f_charaLevelupMenu.SetExp(i, f_charaExp[i], f_charaExpMax[i]);
					}
				}
			}
			
			//加算終了
			if (f_charaLevelupDone)
			{
				// Marks the end so that the early return above runs on later ticks; the menu's
				// choice then leads to PHASE_MISSION_RESULT.
				f_growing = true;
				
				//決定待ち開始
				f_charaLevelupMenu.ShowNextButton();
			}
		}
		
		
		/// <summary>
		/// Shows the daily mission popup only if the daily mission was cleared, then passes through
		/// _ItemGet with an empty list on its way to the friend request.
		/// </summary>
		void _MissionResult()
		{
			if (GetPhaseTime() == 0)
			{
				f_growing = true;
				
				//ミッションクリア判定
				if (!IsClearedMission())
				{
					SetPhase(PHASE_FRIEND_REQUEST, false);
					return;
				}
				
				//ミッション成功画面表示
				f_resultMenu.SetDailyMissionID(f_dailyMissionInfo.ID);
				f_resultMenu.OpenDailyMissionPop();

				Work.voice.gameMenu.Play(Voice.GameMenu.HomeworkClear);		// やったね
			}
			else
			{
				if (f_resultMenu.GetDailyMissionPopClosed())
				{
					f_resultMenu.ResetMenuItem();
					
					// Clearing the list makes _ItemGet go straight on to PHASE_FRIEND_REQUEST.
					f_nextPhase = PHASE_FRIEND_REQUEST;
					f_firstItemList.Clear();
					SetPhase(PHASE_ITEM_GET, false);
				}
			}
		}
		
		/// <summary>
		/// Offers a friend request for the helper used in this game; it skips to the ad when there
		/// was no helper, when the helper is already a friend, or when tutorial ID 61 is not
		/// recorded.
		/// </summary>
		void _FriendRequest()
		{
			if (GetPhaseTime() == 0)
			{
				//フレンドが助っ人でなければ、スキップ
				if ((Work.selectedHelperCharacterID == 0 && Work.selectedHelperCharacterExp == 0) || Work.selectedHelperOfFriend)
				{
					SetPhase(PHASE_AD);
				}
				else if (!Work.serverSaveData.ExistsTutorialID(61))
				{
					SetPhase(PHASE_AD);
				}
				else
				{
					f_friendRequestDialog = AddTask(typeof(FriendRequestDialog)) as FriendRequestDialog;
					f_friendRequestDialog.InitParam(Work.selectedHelperName, Work.selectedHelperCharacterExp, Work.selectedHelperCharacterID, Work.selectedHelperLastLoginDt);
				}
			}
			else if (f_friendRequestDialog.IsExited())
			{
				// Only exit code 0 sends the request; any other code goes to the ad.
				int ret = f_friendRequestDialog.GetExitCode();
				switch (ret)
				{
				case 0:
					SetPhase(PHASE_FRIEND_CONNECT);
					break;
				default:
					SetPhase(PHASE_AD);
					break;
				}
				f_friendRequestDialog = null;
			}
		}
		
		/// <summary>
		/// Sends the friend request on tick 0 and polls each tick until the connection finishes;
		/// success shows a confirmation and failure goes straight to the ad.
		/// </summary>
		void _FriendConnect()
		{
			if (GetPhaseTime() == 0)
			{
				f_friendRequest = new Evlelia.Api.FriendRequest();
				f_friendRequest.request.friendCode = Work.selectedHelperUserCode;
				Network.SetEvent(null, null, null);
				Network.RequestToServer(f_friendRequest, -1, false);
			}
			else
			{
				if (!Network.IsConnecting())
				{
					if (Network.IsSuccess(f_friendRequest))
					{
						SetPhase(PHASE_FRIEND_END);
					}
					else
					{
						SetPhase(PHASE_AD);
					}
				}
			}
		}
		
		/// <summary>
		/// Shows the confirmation text in an OKDialog and moves to the ad once it closes.
		/// </summary>
		void _FriendEnd()
		{
			if (GetPhaseTime() == 0)
			{
				f_okDialog = AddTask(typeof(OKDialog)) as OKDialog;
				f_okDialog.SetText(Data.GetSystemText("210040"));
				f_okDialog.Open(0);
			}
			else
			{
				if (f_okDialog.IsExited())
				{
					SetPhase(PHASE_AD);
					f_okDialog = null;
				}
			}
		}
		
		/// <summary>
		/// Creates the ad task only when the game allows it and waits for it to exit; otherwise it
		/// goes straight on to stopping the music.
		/// </summary>
		void _Ad()
		{
			if (GetPhaseTime() == 0)
			{
				//フルスクリーン広告表示
				if(Work.game.CanAdShown())
				{
					f_adfurikun = AddTask(typeof(Adfurikun)) as Adfurikun;
				}
				else
				{
					SetPhase(PHASE_SOUND_STOP);
				}
			}
			else
			{
				if (f_adfurikun.IsExited())
				{
					SetPhase(PHASE_SOUND_STOP);
				}
			}
		}
		
		/// <summary>
		/// Starts a 0.5-second fade-out of the result music on channel B and then calls Exit on
		/// this task.
		/// </summary>
		void _SoundStop()
		{
			if(GetPhaseTime() == 0)
			{
				sound.stream.Stop(Sound.Stream.Channel.B, 0.5f, SoundObject.FadeMode.OutStop);
			}
			
			if(0.5f <= GetPhaseTime())
			{
				Exit();
			}
		}
		/// <summary>
		/// Creates CharacterGetEffect from every drop that carries a character status; when it
		/// exits, it writes those characters to the save data and returns to _ItemOpen at tick 41.
		/// </summary>
		void _CharacterGet()
		{
			if (f_characterGetEffect == null)
			{
				f_characterGetEffect = AddTask(typeof(CharacterGetEffect)) as CharacterGetEffect;
				
				List<Game.DropItem> dropItems = Work.game.GetDropItems();
				List<int> ids = new List<int>();
				List<int> uniqueIDs = new List<int>();
				List<int> caps = new List<int>();
				// The three lists are parallel, and index k in each describes the same dropped
				// character.
				for (int i = 0; i < dropItems.Count; i++)
				{
					if (dropItems[i].rewardCharaStatus != null)
					{
						ids.Add(dropItems[i].rewardCharaStatus.ID);
						uniqueIDs.Add(dropItems[i].rewardCharaStatus.uniqueID);
						caps.Add(dropItems[i].rewardCharaStatus.levelcap);
					}
				}
				f_characterGetEffect.InitParam(ids, uniqueIDs, caps);
			}
			else if (f_characterGetEffect.IsExited())
			{
				List<Game.DropItem> dropItems = Work.game.GetDropItems();
				for (int i = 0; i < dropItems.Count; i++)
				{
					if (dropItems[i].rewardCharaStatus != null)
					{
						//追加時に登録済みの人の詳細も追加しないようにしたいので、ここでサーバーセーブを更新
						ServerSaveData.CharaStatus status = Work.serverSaveData.GetCharaStatusOfUniqueID(dropItems[i].rewardCharaStatus.uniqueID);
						// A character not yet in the save data is added in full; an existing one
						// has its cap, max level, exp, level and get date overwritten.
						if (status == null)
						{
							status = new ServerSaveData.CharaStatus();
							status.ID = dropItems[i].rewardCharaStatus.ID;
							status.uniqueID = dropItems[i].rewardCharaStatus.uniqueID;
							status.levelcap = dropItems[i].rewardCharaStatus.levelcap;
							status.maxlevel = dropItems[i].rewardCharaStatus.maxlevel;
							status.exp = dropItems[i].rewardCharaStatus.exp;
							status.level = dropItems[i].rewardCharaStatus.level;
							status.lastGetDt = dropItems[i].rewardCharaStatus.lastGetDt;
							status.readStatus = dropItems[i].rewardCharaStatus.readStatus;

							Work.serverSaveData.AddCharaStatus(status);
						}
						else
						{
							//レベルキャップの値を更新
							status.levelcap = dropItems[i].rewardCharaStatus.levelcap;
							status.maxlevel = dropItems[i].rewardCharaStatus.maxlevel;
							status.exp = dropItems[i].rewardCharaStatus.exp;
							status.level = dropItems[i].rewardCharaStatus.level;
							status.lastGetDt = dropItems[i].rewardCharaStatus.lastGetDt;
						}
					}
				}
				f_characterGetEffect = null;
				SetPhase(PHASE_ITEM_OPEN, false);
				// Tick 41 is past the tick-40 character check, so this phase is not entered a
				// second time.
				SetPhaseTime(41);
			}
			
			// デモしてもらうために
			if (Work.wipe.GetPlayMode() == Wipe.PlayMode.Blank)
			{
				// On each tick while the wipe is Blank, the next button is shown and every
				// character reward icon is opened at its drop index, the ones _ItemOpen skipped.
				f_resultMenu.ShowNextButton(1);
				for (int i = 0; i < f_rewardItemList.Count; i ++)
				{
					RewardItem rewardItem = f_rewardItemList[i];
					if (rewardItem.type == Define.RewardType.Character)
					{
						f_resultMenu.OpenItem(i, rewardItem.type, rewardItem.ID, rewardItem.num);
					}
				}
			}
		}

		/// <summary>
		/// Asks the game whether the daily mission was cleared; _MissionResult uses this to decide
		/// whether to show the popup.
		/// </summary>
		bool IsClearedMission()
		{
			//ミッションクリア判定
			return Work.game.IsDailyMissionClear();
		}
		
		//レベルアップに必要な経験値を取得
		int GetNeedRankupPlayerExp(int level)
		{
			// The requirement is the gap between this level's and the next level's total exp; for
			// example, totals of 200 and 260 give 60.
			PlayerExpInfo pExpLevel = Data.GetPlayerExpInfo(level);
			PlayerExpInfo pExpNext = Data.GetPlayerExpInfo(level + 1);
			
			//レベルアップできない（最低保証が消える、消える前にレベルキャップ突破）
			if (pExpNext == null)
			{
				// At the top level of the table, the remaining player exp is zeroed and the
				// level's own total is returned, so _PlayerGrowth ends on its next tick.
				f_addExp = 0;
				return pExpLevel.numOfTotalExps;
			}
			
			return pExpNext.numOfTotalExps - pExpLevel.numOfTotalExps;
		}

		//先輩レベルアップに必要な経験値を取得
		int GetNeedRankupCharacterExp(int level, Define.Rarity rarity)
		{
			// Same gap rule as the player version, using the needExps column for the rarity; at
			// the top level the level's own value is returned.
			CharacterLevelupInfo cExpLevel = Data.GetCharacterLevelupInfo(level);
			CharacterLevelupInfo cExpNext = Data.GetCharacterLevelupInfo(level + 1);
			
			//レベルアップできない
			if (cExpNext == null)
			{
				//必要経験値は、そのレベルのままにして返す
				return cExpLevel.needExps[(int)rarity];
			}
			
			return cExpNext.needExps[(int)rarity] - cExpLevel.needExps[(int)rarity];
		}

		/// <summary>
		/// Gives exp inside the level; for example, a total of 230 at a level starting at 200 gives
		/// 30.
		/// </summary>
		int GetPlayerLevelExp(int totalExp)
		{
			int level = Data.GetPlayerLevel(totalExp);
			PlayerExpInfo info = Data.GetPlayerExpInfo(level);
			return totalExp - info.numOfTotalExps;
		}
		
		//レベルを尋ねるのは、必要経験値を求めるためだけ
		int GetCharacterLevelExp(int totalExp, Define.Rarity rarity)
		{
			// Gives total exp minus the rarity's requirement for the current level, or -1 when the
			// table has no next level.
			int level = Data.GetCharacterLevel(totalExp,(int)rarity);

			CharacterLevelupInfo info = Data.GetCharacterLevelupInfo(level);
			
			CharacterLevelupInfo nextInfo = Data.GetCharacterLevelupInfo(level + 1);
			if (nextInfo == null)
			{
				return -1;
			}
			
			return totalExp - info.needExps[(int)rarity];
		}
		
		/// <summary>
		/// Counts the stage missions cleared in this game, and stays at 0 when the stage has no
		/// mission status.
		/// </summary>
		void CheckShurikenCount()
		{
			f_getShurikenNum = 0;
			ServerSaveData.StageMissionStatus smStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
			if (smStatus != null)
			{
				for (int i = 0; i < 3; i++)
				{
					if (Work.game.IsStageMissionClear(smStatus.missionStatusList[i].ID))
					{
						f_getShurikenNum ++;
					}
				}
			}
		}
		
		/// <summary>
		/// Adds to an existing item; for a first-time item, it creates the status, adds it to the
		/// save data and queues a gift dialog entry in f_firstItemList.
		/// </summary>
		void CheckNewItem(int itemID, int num)
		{
			ServerSaveData.ItemStatus status = Work.serverSaveData.GetItemStatus(itemID);
			if(status != null)
			{
				status.numOfPossession += num;
				return;
			}
			
			status = new ServerSaveData.ItemStatus();
			status.ID = itemID;
			status.numOfPossession = num;
			
			RewardItem item = new RewardItem();
			item.type = Define.RewardType.Item;
			item.ID = itemID;
			item.num = num;
			f_firstItemList.Add(item);
			
			Work.serverSaveData.AddItemStatus(status);
		}
		
		/// <summary>
		/// An item is new exactly when the save data has no status for its ID.
		/// </summary>
		bool IsNewItem(int itemID)
		{
			ServerSaveData.ItemStatus status = Work.serverSaveData.GetItemStatus(itemID);
			if(status != null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Places the emotion and status-up sprites at the character's position plus its effect
		/// offset, plays both, and resets the slot's timeout count.
		/// </summary>
		void PlayEffect(int index, bool powerUp = true, bool staminaUp = true)
		{
			if (f_team.characterIDs[index] <= 0) return;
			
			//座標取得
			Vector3 charaPos = Work.game.GetCharacterPosition(f_team.characterIDs[index]);
			Vector3 effPos = Work.game.GetCharacterEffectPosition(f_team.characterIDs[index]);
			charaPos.x += effPos.x;
			charaPos.y += effPos.y;
			
			// エモーション
			f_emotionSprites[index].Show();
			f_emotionSprites[index].SetData("AnimPrefabs/game/eff_result_emotion");
			f_emotionSprites[index].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			f_emotionSprites[index].SetPosition(charaPos);
			f_emotionSprites[index].PlayAnimation("Open");
			
			// ステータス上昇
			f_effectSprites[index].Show();
			f_effectSprites[index].SetData("AnimPrefabs/game/eff_result_statusup");
			f_effectSprites[index].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
			f_effectSprites[index].SetPosition(charaPos);
			f_effectSprites[index].PlayAnimation("Open");
			// Part "2" of the status-up sprite is the power arrow and part "1" is the stamina
			// arrow, each shown or hidden by its flag.
			if (!powerUp)
			{
				f_effectSprites[index].Hide("2");
			}
			else
			{
				f_effectSprites[index].Show("2");
			}
			if (!staminaUp)
			{
				f_effectSprites[index].Hide("1");
			}
			else
			{
				f_effectSprites[index].Show("1");
			}
			f_effectCount[index] = 0;
			
			sound.effect.PlayOneShot(Constant.SE_CLEVELUP);
		}

		/// <summary>
		/// Past 30 ticks since the last effect, it hides the emotion sprite and sets the Idle
		/// motion again on every tick.
		/// </summary>
		void UpdateEffect()
		{
			for (int i = 0; i < TEAM_CHARA_MAX; i ++)
			{
				if (f_team.characterIDs[i] <= 0) continue;
				
				f_effectCount[i] ++;
				if (f_effectCount[i] > 30)
				{
					f_emotionSprites[i].Hide();
					Work.game.PlayCharacterMotion(f_team.characterIDs[i], BaseCharacter.MotionType.Idle);
				}
			}
		}
	}
}
