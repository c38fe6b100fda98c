/*
 * Phase handlers of the Game task for the back half of a session: moving to the next wave,
 * reporting the end or retirement to the server, tearing down the stage for the result scene,
 * showing the result, the final fade and exit, and loading the pause menu. Each handler is called
 * repeatedly while its phase is active. When GetPhaseTime() is 0 it does one-time setup, and later
 * calls poll stage, loader, wipe, network or child task until they finish, then SetPhase hands
 * control on. They share the f_ fields: f_resultCode, f_apiGameEnd and f_apiGameTutorialEnd,
 * f_dropItems, f_stageClearMissionIDs and f_gameExitCode, which _FadeOut or _ConnectPlayer finally
 * passes to Exit.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using static Evlelia.Define;


//----------------------------------------------------
// GameTask.
//----------------------------------------------------
namespace Evlelia {
public partial class Game : Task {
/// <summary>
/// Runs in stages. Frame 0 stops combat and sends living characters running; frame 1 starts the
/// stage's next wave. Once the stage has built it, one pass starts resource loading and a later
/// pass creates hidden enemies. When the stage stops moving, characters and enemies are placed and
/// shown.
/// </summary>
private void _ScrollNext() {
	if (GetPhaseTime() == 0) {
		resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);

		// Tutorial 1 at tutorial phases 11 or 14, or tutorial 31 (after tutorial 1) at phases 4 or
		// 10, diverts to PHASE_TUTORIAL before any wave state is touched, and the rest of this
		// frame is skipped.
		if (( Work.serverSaveData.IsPlayableTutorialID(1) 
				&& ( f_tutorialPhaseNo == 11   || f_tutorialPhaseNo == 14 ) ) ||
		    ( Work.serverSaveData.ExistsTutorialID(1) 
				&& Work.serverSaveData.IsPlayableTutorialID(31) && (f_tutorialPhaseNo == 4 || f_tutorialPhaseNo == 10) )
		  ) {
			SetPhase(PHASE_TUTORIAL, false);
			return;
		}

		// Saved before NextWave replaces the construct's contents; the final branch uses them for
		// the zoom and for the offset between the old and new wave positions.
		f_lastAreaSize = f_stage.GetStageConstruct().GetAreaSize();
		f_lastWavePosition = f_stage.GetStageConstruct().GetParentObject().transform.localPosition;

		// Only non-fainted characters move: 30 units to the right, with 30 as the duration
		// argument, playing the run motion; all of them lose collider, physics, damage and gauge.
		for (int i = 0; i < f_characters.Length; i++) {
			f_characters[i].DisableCollider();
			f_characters[i].DisablePhysics();
			f_characters[i].DisableDamage();
			f_characters[i].DisableHitPointGauge();
			if (!f_characters[i].IsFainted()) {
				Vector3 position = f_characters[i].GetPositionOfSprite();
				f_characters[i].MovePosition(position.x+30, position.y, position.z, 30, Mathf.InterpolationMode.Linear);
				f_characters[i].PlayMotion(BaseCharacter.MotionType.Run);
			}
		}

		// The run effect keeps playing through loading; effect channel G is stopped once loading
		// starts below.
		sound.effect.Play(Constant.SE_RUN, 0, true);

		// Per-wave counters restart here, so the new wave begins from a clean turn, result and
		// flight state.
		f_actIndex.value = 0;
		f_nextEnemyCreated = false;
		f_loaded = false;
		f_turnCount.value = 0;
		f_resultCode = ResultCode.None;
		f_flyCount = 0;
		// For QualityScore stages the throw limit is reloaded from the server wave status indexed
		// by f_waveCount; for other clear types the previous limit is kept.
		if (GetClearType() == Define.GameClearType.QualityScore) {
			f_numTurnLimit.value = Work.serverSaveData.GetWaveStatusList(Work.playStageID)[f_waveCount].numOfThrowLimits;
		}

		// Releases the resources of the wave just finished; the Enemy objects themselves are
		// exited later, when loading begins.
		for (int i = 0; i < f_enemies.Count; i++) {
			UnloadTargetResource(Data.GetTargetInfo(f_enemies[i].GetID()));
		}
		UnloadUnusedAssets();
		Device.StartGarbageCollection();

	}else if (GetPhaseTime() == 1) {
		StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
		// bossWaveNumber is compared with f_waveCount + 1; for example f_waveCount 2 matches a
		// boss wave number of 3, and the boss BGM is then preloaded.
		if (stageInfo.bossWaveNumber == f_waveCount + 1) {
			resourceLoader.LoadRsSound(Constant.BGM_BOSS1);
		}
		f_stage.NextWave();

	}else if (f_stage.IsFinishedCreateNext() && !f_nextEnemyCreated) {

		// Reached only after the stage has finished building the next wave and before enemies
		// exist. f_loaded splits this into a single loading kickoff and later polling passes.
		StageConstruct construct = f_stage.GetStageConstruct();

		if (!f_loaded) {
			for (int i = 0; i < f_enemies.Count; i++) {
				f_enemies[i].Exit();
			}

			sound.effect.Stop(Sound.Effect.Channel.G);

			resourceLoader.OpenProgress();

			// In tutorial 31 at phase 5 the bound power is filled to BOUND_POWER_MAX for the new
			// wave.
			if (Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID(31) && f_tutorialPhaseNo == 5) {
				f_totalBoundPower.value = BOUND_POWER_MAX;
			}

			f_loaded = true;

			List<string> fileNames = new List<string>();
			// Loads the current wave's target resources; the filled fileNames list is not read
			// again here.
			LoadTargetsResource(f_waveCount, ref fileNames);

			// Cancels the run started in frame 0 so living characters stand idle while loading.
			for (int i = 0; i < f_characters.Length; i++) {
				if (!f_characters[i].IsFainted()) {
					f_characters[i].CancelMovePosition();
					f_characters[i].Idle();
				}
			}

			if (Data.GetStageInfo(Work.playStageID).bossWaveNumber == f_waveCount + 1) {
				resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_telop_boss");
			}

			if (GetClearType() == Define.GameClearType.QualityScore) {
				f_gameMenu.HideScore();
			}
			// Shows the throw limit set in frame 0, so QualityScore stages display the new wave's
			// value.
			f_gameMenu.SetThrowLimit(f_numTurnLimit.value);
			f_gameMenu.HideItem();

		}else if (!construct.IsLoading() && !resourceLoader.IsLoading()) {
			// Set first so enemy creation happens once; from the next call the chain falls through
			// to the placement branch.
			f_nextEnemyCreated = true;
			f_enemies.Clear();

			// IDs[i] is paired with indexes[i], which selects the enemy chip info in the new
			// construct. Enemies stay hidden until placement.
			for (int i = 0; i < f_targetParams[f_waveCount].IDs.Length; i++) {
				Enemy enemy = AddEnemy(construct.GetEnemyChipInfo(f_targetParams[f_waveCount].indexes[i]), f_targetParams[f_waveCount].IDs[i]);
				enemy.Hide();
			}

			for (int i = 0; i < f_characters.Length; i++) {
				f_characters[i].Reset();
				// Every character, fainted or not, is reset and parked at x -2000 until placement;
				// only living ones are shown.
				f_characters[i].SetPosition(-2000f, 0f, 0f);
				if (!f_characters[i].IsFainted()) {
					f_characters[i].Show();
				}
			}

		}

	}else if (!f_stage.IsMovingToNextWave()) {
		resourceLoader.CloseProgress();
		resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);


		// Zooms using the previous wave's area size, with 1136 added to its height.
		f_stage.ZoomHorizon((int)f_lastAreaSize.x, (int)f_lastAreaSize.y + 1136);
		f_stage.SaveCamera();

		StageConstruct construct = f_stage.GetStageConstruct();
		Vector3 charPosition = construct.GetCharacterInitPosition();
		// Horizontal shift between the new and old wave parents. For example, old x 0 and new x
		// 1500 give (1500, 0, 0), which each character receives through AddWaveSize.
		Vector3 moveBaseP = new Vector3(construct.GetParentObject().transform.localPosition.x - f_lastWavePosition.x, 0, 0);

		// Ends as the index of the first non-fainted character, or stays -1 if all have fainted.
		f_actIndex.value = -1;
		bool begin = false;
		if (Work.serverSaveData.IsPlayableTutorialID(1) && f_tutorialPhaseNo == 8) {
			begin = true;
		}

		for (int i = 0; i < f_characters.Length; i++) {
			// Depth per slot is i * CHARACTER_LAYER_SPACE - 10, so later slots get larger z.
			float z = (float)i * CHARACTER_LAYER_SPACE + -10f;
			f_characters[i].ResetCombination();
			// Characters start 600 left of the init position and run to a formation x - 200 -
			// 40*i; for example slot 2 stops at x - 280. In tutorial 1 at phase 8, slot 0 runs to
			// x itself instead.
			f_characters[i].SetPosition(charPosition.x - 600f, charPosition.y, z);
			f_characters[i].SetInitPosition(charPosition.x - 200f - 40 * i, charPosition.y, z);
			f_characters[i].AddWaveSize(moveBaseP);
			if (!f_characters[i].IsFainted()) {
				f_characters[i].Show();
				if (f_actIndex.value == -1) {
					f_actIndex.value = i;
				}
				f_characters[i].EnableCollider();
				f_gameMenu.EnableCharacter(f_characters[i].GetUniqueID());
				if (i == 0 && begin) {
					f_characters[i].Run(charPosition.x, charPosition.y, z, 10);
				}else {
					f_characters[i].Run(charPosition.x - 200f - 40 * i, charPosition.y, z, 10);
				}
			}else {
				f_characters[i].Hide();
			}
		}

		for (int i = 0; i < f_enemies.Count; i++) {
			f_enemies[i].Show();
		}
		SetCharacterAttackPointByWave();

		StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
		// A boss wave goes through PHASE_BOSS_FOCUS; any other wave goes straight to PHASE_START.
		if (stageInfo.bossWaveNumber == f_waveCount + 1) {
			SetPhase(PHASE_BOSS_FOCUS, false);
		}else {
			SetPhase(PHASE_START, false);
		}

	}
}
/// <summary>
/// Frame 0 builds and sends the end-of-game request. Once the network is idle, a successful
/// response updates the save data, grants rewards and chooses the next phase; a failure sets exit
/// code 1 and fades out.
/// </summary>
private void _ConnectEnd() {
	if (GetPhaseTime() == 0) {
		Network.DisableLoadingSprite();
		resourceLoader.OpenProgress();

		StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);

		// While tutorial 1 or 31 is playable, a GameTutorialEnd is sent with result fixed to 1;
		// otherwise the result is f_resultCode as an int.
		bool tutorial = (Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31));
		Api.GameEnd api;

		if (tutorial) {
			api = new Api.GameTutorialEnd(); 
			api.request.result = 1;
		}
		//チュートリアルでない場合 
		else {
			api = new Api.GameEnd();
			api.request.result = (int)f_resultCode;
		}

		api.request.gameId = f_gameID.value;

		if (GetClearType() == Define.GameClearType.QualityScore) {
			api.request.score = GetNumOfTotalScore();
		}

		// Flushes a pending bound count: a value n above 0 adds one to f_numBounds[n-1], so 3
		// increments f_numBounds[2]. Resetting to 0 keeps it from being counted twice.
		if (f_numPlayerBound.value > 0) {
			f_numBounds[f_numPlayerBound.value - 1] ++;
		}
		f_numPlayerBound.value = 0;

		ServerSaveData.StageMissionStatus stageMissionStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
		// One mission entry per stage mission status, copying its reward fields and adding a score
		// built from the mission's achieve conditions.
		for (int i = 0; i < stageMissionStatus.missionStatusList.Count; i++) {

			StageMissionInfo missionInfo = Data.GetStageMissionInfo(stageMissionStatus.missionStatusList[i].ID);

			Api.GameEnd.Mission mission = new Api.GameEnd.Mission();
			mission.missionId = stageMissionStatus.missionStatusList[i].ID;
			mission.rewardType = stageMissionStatus.missionStatusList[i].rewardType;
			mission.numRewards = stageMissionStatus.missionStatusList[i].numRewards;
			mission.rewardId = stageMissionStatus.missionStatusList[i].rewardID;

			int score = 0;
			// score is not reset between achieves: summing cases add onto earlier achieves, while
			// assigning cases replace the running value.
			foreach (StageMissionInfo.Achieve info in missionInfo.achieves) {
				switch (info.paramType) {
				case  MissionParamType.AttackNum:				score = f_totalTurnCount.value;break;
				case  MissionParamType.TotalDamage:				for (int j = 0; j < f_characters.Length; j++) {score += f_characters[j].GetTotalDamagePoint();}break;
				case  MissionParamType.StageClear:				score = (f_resultCode == ResultCode.Win) ? 1 : 0;break;
				case  MissionParamType.CharacterDeath:			for (int j = 0; j < f_characters.Length; j++) {score += f_characters[j].GetTotalFaintCount();}break;
				case  MissionParamType.ActiveSkill:				score = f_numActiveSkill.value + f_totalHelperSkill.value;break;
				// Sums the bound counts from index value-1 to the end. For example, value 2 counts
				// every bound of level 2 or more.
				case  MissionParamType.OverPower:				for (int j = (info.value - 1); j < f_numBounds.Length; j++) {score += f_numBounds[j];}break;
				case  MissionParamType.CombinationAttack:		score = f_numCombination.value;break;
				case  MissionParamType.GimmickAttack:			score = f_numActivateGimmick.value;break;
				case  MissionParamType.LimitPower:				score = f_totalHelperSkill.value;break;
				case  MissionParamType.RecoverCount:			score = f_numHelperDefeat.value;break;
				case  MissionParamType.Score:					if (GetClearType() == Define.GameClearType.QualityScore) {score = GetNumOfTotalScore();} else {score = 0;}break;
				}
			}
			mission.score = score;
			api.request.missions.Add(mission);
		}

		// Each achieve writes f_dailyMissionScore plus its own score to the request, so the last
		// achieve's value is the one sent. NoFaint scores 1 only if no character has any total
		// damage point.
		api.request.dailymission.missionId = f_dailyMissionID.value;
		DailyMissionInfo dailyMission = Data.GetDailyMissionInfo(f_dailyMissionID.value);
		if (dailyMission != null) {
			for (int i = 0; i < dailyMission.achieves.Count; i++) {
				int score = 0;
				switch (dailyMission.achieves[i].paramType) {
				case  DailyMissionParamType.TargetKill:			score = f_numTargetKill.value;break;
				case  DailyMissionParamType.TargetKillBoss:		score = f_numBossKill.value;break;
				case  DailyMissionParamType.ActiveSkill:		score = f_numActiveSkill.value;break;
				case  DailyMissionParamType.MultiAttack:		score = f_numCombination.value;break;
				case  DailyMissionParamType.LimitPower:			score = f_totalHelperSkill.value;break;
				case  DailyMissionParamType.ThrowCnt:			score = 1;break;
				case  DailyMissionParamType.GameClear:			score = (f_resultCode == ResultCode.Win) ? 1 : 0;break;
				case  DailyMissionParamType.NoFaint:
					score = 1;
					for (int j = 0; j < f_characters.Length; j++) {if (f_characters[j].GetTotalDamagePoint() > 0) {score = 0;break;}}
					break;
				}
				api.request.dailymission.score = f_dailyMissionScore.value + score;
			}
		}

		// Example exp trace: characterExp 100 and magnification 150 give expM 1.5. A win with no
		// defeats gives tempPoint 100 and bonus 150, so addExp is 250 before attribute scaling. On
		// a loss, defeat exp is dropped and the base is scaled by
		// stageFailureCharaExpMagnification percent. Attributes other than the four listed keep
		// the unscaled value.
		for (int i = 0; i < f_characters.Length; i++) {
			Api.GameEnd.Character character = new Api.GameEnd.Character();
			float expM = (f_characters[i].GetEarnedExpMagnification() == 0) ? 0 : (f_characters[i].GetEarnedExpMagnification() / 100f);
			float expM1 = ((f_characters[i].GetNumOfDefeatEnemy() == 0) ? 0 : (f_characters[i].GetNumOfDefeatEnemy() * BONUS_EXP_ENEMY_DEFEAT/ 100f));
			int expV = (int)(stageInfo.characterExp * expM1);

			character.charaId = f_characters[i].GetUniqueID();
			int orgPoint = stageInfo.characterExp;
			if (f_resultCode != ResultCode.Win) {
				expV = 0;
				orgPoint = orgPoint * Work.stageFailureCharaExpMagnification / 100;
			}
			int tempPoint = orgPoint + expV;
			float bonusPoint = tempPoint * expM;
			character.addExp = tempPoint + (int)bonusPoint;
			switch (f_characters[i].GetAttribute()) {
			case  Define.Attribute.Fire:		character.addExp = character.addExp * stageInfo.expMagnifications[0] / 100;	break;
			case  Define.Attribute.Water:		character.addExp = character.addExp * stageInfo.expMagnifications[1] / 100;	break;
			case  Define.Attribute.Leaf:		character.addExp = character.addExp * stageInfo.expMagnifications[2] / 100;	break;
			case  Define.Attribute.Earth:		character.addExp = character.addExp * stageInfo.expMagnifications[3] / 100;	break;
			}

			api.request.characters.Add(character);
		}

		// Drop rewards are reported only on a win; otherwise the list is emptied, so later phases
		// see no drops.
		if (f_resultCode == ResultCode.Win) {
			for (int i = 0; i < f_dropItems.Count; i++) {
				Api.GameEnd.TreasureReward treasureReward = new Api.GameEnd.TreasureReward();
				treasureReward.targetId = f_dropItems[i].targetID;
				treasureReward.type = f_dropItems[i].treasureReward.type;
				treasureReward.rewardId = f_dropItems[i].treasureReward.rewardId;
				treasureReward.num = f_dropItems[i].treasureReward.num;
				api.request.treasureRewards.Add(treasureReward);
			}
		}else {
			f_dropItems.Clear();
		}

		api.request.rewardType = stageMissionStatus.rewardType;
		api.request.numRewards = stageMissionStatus.numRewards;
		api.request.rewardId = stageMissionStatus.rewardID;


		// Tutorial requests also carry tutorialId 1 or 31. The request is kept in
		// f_apiGameTutorialEnd and regular ones in f_apiGameEnd, since the polling branch checks
		// those fields.
		if (tutorial) {
			f_apiGameTutorialEnd = api as Api.GameTutorialEnd ;
			f_apiGameTutorialEnd.request.gameId 		= api.request.gameId;
			f_apiGameTutorialEnd.request.result 		= api.request.result;
			f_apiGameTutorialEnd.request.missions.Clear();
			for(int i=0;i<api.request.missions.Count;i++){
				f_apiGameTutorialEnd.request.missions.Add( api.request.missions[i] );
			}
			f_apiGameTutorialEnd.request.characters.Clear();
			for(int i=0;i<api.request.characters.Count;i++){
				f_apiGameTutorialEnd.request.characters.Add( api.request.characters[i] );
			}
			f_apiGameTutorialEnd.request.treasureRewards.Clear();
			for(int i=0;i<api.request.treasureRewards.Count;i++){
				f_apiGameTutorialEnd.request.treasureRewards.Add( api.request.treasureRewards[i] );			
			}
			f_apiGameTutorialEnd.request.tutorialId 	= Work.serverSaveData.IsPlayableTutorialID(1) ? 1 : 31;
			Network.RequestToServer(f_apiGameTutorialEnd);
	

		}else {
			f_apiGameEnd = api;
			Network.RequestToServer(f_apiGameEnd);
		}


	}else if (!Network.IsConnecting()) {
		Network.EnableLoadingSprite();
		resourceLoader.CloseProgress();

		// Success means whichever of the two stored requests was sent succeeded; api then refers
		// to that one.
		if (((f_apiGameEnd != null && Network.IsSuccess(f_apiGameEnd)) || (f_apiGameTutorialEnd != null && Network.IsSuccess(f_apiGameTutorialEnd))) ) {
			Api.GameEnd api = (f_apiGameEnd == null) ? f_apiGameTutorialEnd : f_apiGameEnd;

			// On a win, a stage status is created if missing, and the first clear time and
			// Work.firstClear are set only the first time.
			ServerSaveData.AreaStatus areaStatus = Work.serverSaveData.GetAreaStatus(Work.decidedAreaID);
			if (areaStatus != null) {
				if (f_resultCode == ResultCode.Win) {
					ServerSaveData.StageStatus stageStatus = areaStatus.GetStageStatus(Work.playStageID);
					if (stageStatus == null) {
						stageStatus = new ServerSaveData.StageStatus();
						stageStatus.ID = Work.playStageID;
						areaStatus.stageStatusList.Add(stageStatus);
					}
					if (stageStatus.firstClearDateTime == 0) {
						stageStatus.firstClearDateTime = Work.gameTime;
						Work.firstClear = true;
					}
				}

				ServerSaveData.StageMissionStatus stageMissionStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
				// Reads the first three mission statuses, so at least three are expected. Missions
				// already cleared before this response are recorded first.
				for (int i = 0; i < 3; i++) { if (stageMissionStatus.missionStatusList[i].cleared) { f_alreadyClearMissionIDs[i] = stageMissionStatus.missionStatusList[i].ID; } }


				bool clearedNewMission = false;
				// Each mission the server reports cleared is matched against the first three
				// statuses. Only one not yet cleared locally grants its reward and is marked
				// cleared, so a mission never pays twice.
				for (int i = 0; i < api.response.clearMissionIds.Count; i++) {
					for (int j = 0; j < 3; j++) {
						if (api.response.clearMissionIds[i] == stageMissionStatus.missionStatusList[j].ID) {
							if (!stageMissionStatus.missionStatusList[j].cleared) {
								clearedNewMission = true;

								RewardType rewardType = (RewardType)stageMissionStatus.missionStatusList[j].rewardType;
								int rewardID = stageMissionStatus.missionStatusList[j].rewardID;
								int value = stageMissionStatus.missionStatusList[j].numRewards;
								ReflectReward(rewardType, rewardID, value);

								stageMissionStatus.missionStatusList[j].cleared = true;
							}
							break;
						}
					}
				}
				for(int i=0;i<3;i++){if (stageMissionStatus.missionStatusList[i].cleared) { f_stageClearMissionIDs.Add(new CryptInt(stageMissionStatus.missionStatusList[i].ID)); } }

				// The stage-level reward is granted only when this run cleared a new mission and
				// the cleared list now holds three entries.
				if (clearedNewMission && f_stageClearMissionIDs.Count == 3) {
					RewardType rewardType = (RewardType)stageMissionStatus.rewardType;
					int rewardID = stageMissionStatus.rewardID;
					int value = stageMissionStatus.numRewards;
					ReflectReward(rewardType, rewardID, value);
				}
			}
			// On a win, stages of the area are sorted by stageNo descending. Only clearing the
			// highest-numbered one adds the unlock area (if absent) and stamps the area's clear
			// time.
			if (f_resultCode == ResultCode.Win) {
				List<StageInfo> stageInfoList = Data.GetStageInfoList(Work.decidedAreaID);
				stageInfoList.Sort(delegate(StageInfo a, StageInfo b) { return (b.stageNo - a.stageNo); });
				if (stageInfoList[0].ID == Work.playStageID) {
					AreaInfo areaInfo = Data.GetAreaInfo(Work.decidedAreaID);
					if (Work.serverSaveData.GetAreaStatus(areaInfo.unlockAreaID) == null) {
						ServerSaveData.AreaStatus area = new ServerSaveData.AreaStatus();
						area.ID = areaInfo.unlockAreaID;
						Work.serverSaveData.AddAreaStatus(area);
						Work.unlockedAreaID = areaInfo.unlockAreaID;
					}
					if (areaStatus != null) {
						areaStatus.firstClearDateTime = Work.gameTime;
					}
				}
			}

			f_totalPlayerExp.value = api.response.userExp;
			// Copies the server-confirmed exp per character for the result screen.
			for (int i = 0; i < api.response.characters.Count; i++) {
				Api.GameEnd.Character character = new Api.GameEnd.Character();
				character.charaId = api.response.characters[i].charaId;
				character.addExp = api.response.characters[i].addExp;
				f_resultCharacters.Add(character);
			}
			// Each returned character reward fills the first drop item with the same reward id and
			// no status yet, so duplicate drops are filled one by one in order. Max level comes
			// from the levelcap table indexed by rarity.
			if (api.response.treasureRewards != null) {
				for (int i = 0; i < api.response.treasureRewards.Count; i++) {
					for (int j = 0; j < f_dropItems.Count; j++) {
						if (f_dropItems[j].rewardCharaStatus == null && f_dropItems[j].treasureReward.rewardId == api.response.treasureRewards[i].mstCharaId) {
							Rarity rarity= Data.GetCharacterInfo(api.response.treasureRewards[i].mstCharaId).rarity;
							f_dropItems[j].rewardCharaStatus = new ServerSaveData.CharaStatus();
							f_dropItems[j].rewardCharaStatus.ID = api.response.treasureRewards[i].mstCharaId;
							f_dropItems[j].rewardCharaStatus.uniqueID = api.response.treasureRewards[i].charaId;
							f_dropItems[j].rewardCharaStatus.levelcap = api.response.treasureRewards[i].levelcap;
							f_dropItems[j].rewardCharaStatus.maxlevel = Data.GetCharacterLevelupCapInfo(api.response.treasureRewards[i].levelcap).maxlevels[(int)rarity];
							f_dropItems[j].rewardCharaStatus.exp = api.response.treasureRewards[i].exp;
							f_dropItems[j].rewardCharaStatus.level = Data.GetCharacterLevel(api.response.treasureRewards[i].exp , (int)rarity);
							f_dropItems[j].rewardCharaStatus.lastGetDt = api.response.treasureRewards[i].lastGetDt;
							break;
						}
					}
				}
			}

			// A nonzero daily mission id means the daily mission was cleared, and its reward is
			// applied from master data.
			f_dailyMissionCleared.value = (api.response.dailyMissionId != 0);
			f_stageClearCoin.value = api.response.clearReward;
			f_adShown.value = api.response.showAdvertising;

			if (f_dailyMissionCleared.value) {
				DailyMissionInfo dailyMISsionInfo = Data.GetDailyMissionInfo(api.response.dailyMissionId);
				if (dailyMISsionInfo != null) {
					RewardType rewardType = dailyMISsionInfo.rewardType;
					int rewardID = dailyMISsionInfo.rewardID;
					int value = dailyMISsionInfo.rewardValue;
					ReflectReward(rewardType, rewardID, value);
				}
			}
			Work.serverSaveData.numOfClearMissions = api.response.clearMissionCnt;

			// Exit code 0 means success. Tutorial 1 fades out because its result screen was shown
			// earlier; tutorial 31 is marked done and shows the result like a normal game.
			f_gameExitCode.value = 0;
			if (Work.serverSaveData.IsPlayableTutorialID(1)) {
				SetPhase(PHASE_FADE_OUT, false);
			}else if (Work.serverSaveData.IsPlayableTutorialID(31)) {
				Work.serverSaveData.AddTutorialID(31);
				SetPhase(PHASE_RESULT_CREATE, false);
			}else {
				SetPhase(PHASE_RESULT_CREATE, false);
			}

			if (api.response.isExpiredArea) {
				f_areaExpired = true;
			}
		}else {
			// On failure the result screen is skipped: exit code 1 and fade out.
			resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);		
			f_gameExitCode.value = 1;
			SetPhase(PHASE_FADE_OUT, false);
		}

		// Both fields are cleared so a later session's success check cannot see a stale request.
		f_apiGameEnd = null;
		f_apiGameTutorialEnd = null;
	}
}
/// <summary>
/// Sends the retire request with daily mission progress, then applies any daily reward. Success or
/// not, it leaves with exit code 1 through PHASE_FADE_OUT.
/// </summary>
private void _ConnectRetire() {
	if (GetPhaseTime() == 0) {
		// Fainted enemies of the current wave are added to the kill and boss-kill counters before
		// the daily score is built.
		for (int i = 0; i < f_enemies.Count; i++) {
			if (f_enemies[i].IsFainted()) {
				f_numTargetKill.value ++;
				if (f_enemies[i].IsBoss())
					f_numBossKill.value ++;
			}
		}

		f_apiGameRetire = new Api.GameRetire();
		f_apiGameRetire.request.gameId = f_gameID.value;
		f_apiGameRetire.request.dailymission.missionId = f_dailyMissionID.value;
		DailyMissionInfo dailyMission = Data.GetDailyMissionInfo(f_dailyMissionID.value);
		if (dailyMission != null) {
			for (int i = 0; i < dailyMission.achieves.Count; i++) {
				int score = 0;
				switch (dailyMission.achieves[i].paramType) {
				case  DailyMissionParamType.TargetKill:			score = f_numTargetKill.value;break;
				case  DailyMissionParamType.TargetKillBoss:		score = f_numBossKill.value;break;
				case  DailyMissionParamType.ActiveSkill:		score = f_numActiveSkill.value;break;
				case  DailyMissionParamType.MultiAttack:		score = f_numCombination.value;break;
				case  DailyMissionParamType.LimitPower:			score = f_totalHelperSkill.value;break;
				case  DailyMissionParamType.ThrowCnt:			score = 1;break;
				// Unlike the end request, GameClear scores 1 here; as there, the last achieve's
				// value is the one sent.
				case  DailyMissionParamType.GameClear:			score = 1;break;
				case  DailyMissionParamType.NoFaint:
					score = 1;
					for (int j = 0; j < f_characters.Length; j++) {if (f_characters[j].GetTotalDamagePoint() > 0) {score = 0; break;}}
					break;
				}
				f_apiGameRetire.request.dailymission.score = f_dailyMissionScore.value + score;
			}
		}
		Network.RequestToServer(f_apiGameRetire);
	}else if (!Network.IsConnecting()) {
		if (Network.IsSuccess(f_apiGameRetire)) {
			// A daily mission id of 0 stores -1 in Work.dailyMissionID; any other id stores it and
			// applies that mission's reward.
			if (f_apiGameRetire.response.dailyMissionId == 0) {
				Work.dailyMissionID = -1;
			}else {
				Work.dailyMissionID = f_apiGameRetire.response.dailyMissionId;
				DailyMissionInfo dailyMISsionInfo = Data.GetDailyMissionInfo(Work.dailyMissionID);
				RewardType rewardType = dailyMISsionInfo.rewardType;
				int rewardID = dailyMISsionInfo.rewardID;
				int value = dailyMISsionInfo.rewardValue;
				ReflectReward(rewardType, rewardID, value);
			}

			if (f_apiGameRetire.response.isExpiredArea) {
				f_areaExpired = true;
			}
		}
		f_apiGameRetire = null;

		f_gameExitCode.value = 1;
		SetPhase(PHASE_FADE_OUT, false);
	}
}
/// <summary>
/// Fades out, then removes the game menu and its prefabs, starts the stage's result build (polled
/// by _ResultCreate), releases enemy resources before exiting enemies, and moves to f_nextPhase.
/// </summary>
private void _ResultFadeOut() {
	if (GetPhaseTime() == 0) {
		resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
		Work.wipe.FadeOut(5);
		for (int i = 0; i < f_characters.Length; i++) {
			f_characters[i].DisablePhysics();
			f_characters[i].DisableDamage();
			f_characters[i].DisableHitPointGauge();
		}

	}else if (!Work.wipe.IsPlaying()) {
		f_gameMenu.Exit();
		f_gameMenu = null;
		resource.UnloadRsPrefab(FileNames);
		resource.UnloadRsPrefab(GameMenu.MenuFileNames);
		resource.UnloadRsPrefab("MenuPrefabs/game/game_borderline");
		f_stage.CreateResult();

		for (int i = 0; i < f_enemies.Count; i++) {
			UnloadTargetResource(Data.GetTargetInfo(f_enemies[i].GetID()));
		}

		for (int i = 0; i < f_enemies.Count; i++) {
			f_enemies[i].Exit();
		}

		UnloadUnusedAssets();
		Device.StartGarbageCollection();

		SetPhase(f_nextPhase, false);
	}
}
/// <summary>
/// Waits for the result build. Characters are spaced 180 apart around the area's right edge plus
/// half the camera width; baseP = 90*(n-1) centers the row, so 3 characters get offsets -180, 0 and
/// 180.
/// </summary>
private void _ResultCreate() {
	if (f_stage.IsFinishedCreateResult()) {

		StageConstruct construct = f_stage.GetStageConstruct();

		Vector3 stagePosition = construct.GetParentObject().transform.localPosition;
		Vector3 charPosition = construct.GetCharacterResultPosition();
		charPosition.x += stagePosition.x;
		Vector2 areaSize = construct.GetAreaSize();
		
		float cameraHW = f_stage.GetStageCamera().GetRect().width * 0.5f;
		float posX = stagePosition.x + areaSize.x;
		float baseP = 90 * (f_characters.Length - 1);

		for (int i = 0; i < f_characters.Length; i++) {
			float z = (float)i * CHARACTER_LAYER_SPACE + -10f;
			f_characters[i].Reset();
			f_characters[i].SetPosition(posX + i * 180 - baseP + cameraHW, charPosition.y, z);
			f_characters[i].Show();
			f_characters[i].SetShadowScale(1f, 1f, 1f);
			f_characters[i].HideRegenerationEffect();
			f_characters[i].Idle();
		}

		SetPhase(PHASE_RESULT_FADE_IN, false);
	}
}
/// <summary>
/// Unloads the stage BGM and boss BGM while fading in, then enters PHASE_RESULT once the wipe ends.
/// </summary>
private void _ResultFadeIn() {
	if (GetPhaseTime() == 0) {
		resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
		StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
		resource.UnloadRsSound("Sounds/bgm/" + stageInfo.bgmName);
		resource.UnloadRsSound(Constant.BGM_BOSS1);
		Work.wipe.FadeIn(5);

	}else if (!Work.wipe.IsPlaying()) {
		SetPhase(PHASE_RESULT, false);
	}
}
/// <summary>
/// A null f_result marks the first call, which creates the GameResult task; later calls wait for it
/// to exit. In tutorial 1 the result is shown before the server call, so cleared missions, exp and
/// coin are filled from local data, and PHASE_CONNECT_END follows.
/// </summary>
private void _Result() {
	if (f_result == null) {
		sound.stream.SetVolume(Sound.Stream.Channel.B, 1f, 0);

		if (Work.serverSaveData.IsPlayableTutorialID(1)) {
			StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);

			f_stageClearMissionIDs.Clear();
			ServerSaveData.StageMissionStatus stageMissionStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
			for (int i = 0; i < stageMissionStatus.missionStatusList.Count; i++) { f_stageClearMissionIDs.Add(new CryptInt(stageMissionStatus.missionStatusList[i].ID)); }

			f_totalPlayerExp.value = stageInfo.playerExp + Work.serverSaveData.exp;
			f_stageClearCoin.value = stageInfo.coin;
		}

		f_result = AddTask(typeof(GameResult)) as GameResult;

	}else if (f_result.IsExited()) {
		f_result = null;

		if (Work.serverSaveData.IsPlayableTutorialID(1)) {
			SetPhase(PHASE_CONNECT_END, false);
		}else {
			f_gameExitCode.value = 0;
			SetPhase(PHASE_FADE_OUT, false);
		}
	}
}
/// <summary>
/// Fades out over 15 while stopping channel B. It then limits touches to one, kills the stage and
/// unloads voices. Tutorial 1 continues to PHASE_CONNECT_PLAYER; every other game exits with
/// f_gameExitCode.
/// </summary>
private void _FadeOut() {
	if (GetPhaseTime() == 0) {
		Work.wipe.FadeOut(15);
		sound.stream.Stop(Sound.Stream.Channel.B, 0.5f, SoundObject.FadeMode.OutStop);
	}else if (!Work.wipe.IsPlaying()) {
		input.touchPanel.SetTouchMax(1);
		f_stage.Kill();
		Work.voice.gameMenu.Unload();
		Work.voice.game.Unload();

		if (Work.serverSaveData.IsPlayableTutorialID(1)) {
			SetPhase(PHASE_CONNECT_PLAYER, false);
		}else {
			Exit(f_gameExitCode.value);
		}
	}
}
/// <summary>
/// Marks tutorial 1 done before fetching player data, syncs the save data only on success, and
/// exits either way.
/// </summary>
private void _ConnectPlayer() {
	if (GetPhaseTime() == 0) {
		Work.serverSaveData.AddTutorialID(1);
		f_apiPlayerData = new Api.PlayerDataGet();
		Network.RequestToServer(f_apiPlayerData);

	}else if (!Network.IsConnecting()) {
		if (Network.IsSuccess(f_apiPlayerData)) {
			Work.serverSaveData.SyncPlayerData(f_apiPlayerData.response);
		}
		f_apiPlayerData = null;

		Exit(f_gameExitCode.value);
	}
}
/// <summary>
/// Freezes scrolling, pinch, menu buttons and all physics. The aim is reset only when an acting
/// character exists, and PHASE_PAUSE follows once the four pause prefabs have loaded.
/// </summary>
private void _LoadPause() {
	if (GetPhaseTime() == 0) {
		f_stage.DisableScroll();
		f_stage.DisablePinch();
		f_gameMenu.DisableButton();
		for (int i = 0; i < f_characters.Length; i++) {
			f_characters[i].PausePhysics();
			f_characters[i].DisableTutorialCursor();
			f_characters[i].DisableShot();
		}
		for (int i = 0; i < f_enemies.Count; i++) {
			f_enemies[i].PausePhysics();
		}
		if (f_actIndex.value != -1) {
			f_characters[f_actIndex.value].ResetAim();
		}
		resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_banner_header");
		resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_pause_parts");
		resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_pause_center1");
		resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_pause_center2");
	}else if (!resourceLoader.IsLoading()) {
		SetPhase(PHASE_PAUSE, false);
	}
}

}
}
