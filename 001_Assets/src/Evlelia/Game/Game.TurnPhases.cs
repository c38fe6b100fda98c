/*
 * Runs the battle's turn flow, with one method per phase. Each method does its setup when
 * GetPhaseTime() is 0, then keeps checking on later ticks until it calls SetPhase to hand control
 * to another phase. A usual player turn goes passive-skill telop, menu open, player, player wait,
 * then gimmick; the enemy side goes count-down, enemy, then gimmick; ailment recovery loops back
 * to menu open. The phases share the party array, the enemy list, the game menu, the stage camera
 * and counters such as f_actIndex. Many of them depend on f_gameMenu, which is only created in the
 * passive-skill phase.
 */
using UnityEngine;
using System;
using System.IO;

namespace Evlelia
{
	/// <summary>
	/// バトルゲーム.
	/// </summary>
	public partial class Game : Task
	{
		// バトル進行.
		private void _BossFocus()
		{
			// On the first tick this fades out the channel B stream and plays the alarm on effect
			// channel F. It shows the boss telop, hides every HP gauge and puts the camera into
			// boss-event mode. Because f_focusTime starts at 100, the focus check below also fires
			// on this tick, since 0 % 100 == 0.
			if( GetPhaseTime() == 0 ) {
				sound.stream.Stop( Sound.Stream.Channel.B, 0.16f );
				sound.effect.Play( Constant.SE_ALARM, 0.00f, false, 0, 1.0f, 1.0f, 0.00f, Sound.Effect.Channel.F );

				f_focusTime = 100;
				f_animationSprites[0].SetData( "AnimPrefabs/game/eff_telop_boss" );
				f_animationSprites[0].Show();
				// The number sprite is one-based, so f_waveCount 2 selects "eff_telop_3".
				f_animationSprites[0].SetSprite( "eff_telop_" + ( f_waveCount + 1 ), "num" );
				f_animationSprites[0].PlayAnimation( "Open" );
				// The list is emptied on entry, so each boss is focused once per run of this
				// phase.
				f_bossFocusIndexes.Clear();

				// BossFocus中はHPバー非表示.
				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					f_characters[i].DisableHitPointGauge();
				}
				for( int i=0; i < f_enemies.Count; i++ ) {
					f_enemies[i].DisableHitPointGauge();
				}

				f_stage.SaveCamera();
				f_stage.SetBossEventMode();
				f_stage.SetIgnoreMoveScale();
			} else {
				// The telop is hidden once more than 10 ticks have passed and its animation has
				// reached the idle state hash.
				if( GetPhaseTime() > 10 && f_animationSprites[0].IsShown() && f_animationSprites[0].IsAnimating( Menu.ANIMATION_IDLE_HASH ) ) {
					f_animationSprites[0].Hide();
				}
			}

			// A new boss is picked every f_focusTime ticks. After the first pick the interval
			// drops to 50, so picks land at ticks 0, 100, 150, 200 and so on. The exit check runs
			// one interval after the last boss is shown.
			if( GetPhaseTime() % f_focusTime == 0 ) {
				int enemyIndex = -1;
				float posX = Mathf.Infinity;
				// This takes the unfocused boss with the smallest x, so bosses are shown from left
				// to right. Because the comparison is strict, a tie keeps the lower index.
				for( int i=0; i < f_enemies.Count; i++ ) {
					if( f_enemies[i].IsBoss() && !f_bossFocusIndexes.Contains( i ) ) {
						if( f_enemies[i].GetPosition().x < posX ) {
							posX = f_enemies[i].GetPosition().x;
							enemyIndex = i;
						}
					}
				}
				// This branch runs when no unfocused boss is left, which includes a wave with no
				// bosses at all.
				if( enemyIndex == -1 ) {
					// Bossがいない場合.
					resource.UnloadRsPrefab( "AnimPrefabs/game/eff_telop_boss" );
					SetPhase( PHASE_BOSS_START );
				} else {
					if( f_bossFocusIndexes.Count > 0 ) {
						f_focusTime = 50;
					}
					f_bossFocusIndexes.Add( enemyIndex );
					// The second argument is the magnification, as the other MoveCamera calls in
					// these phases show.
					f_stage.MoveCamera( f_enemies[enemyIndex].GetCenterPosition(), 0.5f, 30, Mathf.InterpolationMode.Sub );
				}
			}
			// This is checked on every tick. When both the alarm on channel F and the channel B
			// stream have stopped, the boss BGM starts on B. It starts again only if B stops
			// later.
			if( !sound.effect.IsPlaying( Sound.Effect.Channel.F ) && !sound.stream.IsPlaying( Sound.Stream.Channel.B ) )
			{
				// サウンド演出終了時にBGMを再開させる.
				sound.stream.Play( Constant.BGM_BOSS1, 0.00f, true, 0, 1.00f, 1.00f, 0.00f, Sound.Stream.Channel.B );
			}
		}

		private void _PassiveSkill()
		{
			// On the first tick the loader is switched to manual progress. One SkillInfo is built
			// per party member, plus an extra slot for a friend's helper. The telop is shown and
			// game voices start loading. Later ticks wait for the telop and the voice load to
			// finish before building the game menu.
			if( GetPhaseTime() == 0 ) {

				// SEをロードし終わったらゲームメニューに移行させるため、手動に
				resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Manual );

				// For example, three party members plus a friend helper give infoNum 4. The helper
				// then fills slot 3 and is flagged true.
				int infoNum = f_characters.Length;
				if( Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend ) {
					infoNum ++;	// もう1体分表示する.
				}
				// Only party IDs are collected, so the helper is left out of the voice load.
				int[] characterIDs = new int[f_characters.Length];
				PassiveSkillTelop.SkillInfo[] skillInfos = new PassiveSkillTelop.SkillInfo[infoNum];
				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					characterIDs[i] = f_characters[i].GetID();
					skillInfos[i] = new PassiveSkillTelop.SkillInfo( f_characters[i].GetInfo(), false );
				}
				if( Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend ) {
					skillInfos[infoNum - 1] = new PassiveSkillTelop.SkillInfo( Data.GetCharacterInfo( Work.selectedHelperCharacterID ), true );
				}
				// While tutorial 1 is playable, no telop is created here, so the later branch
				// waits only for the voice load.
				if( !Work.serverSaveData.IsPlayableTutorialID(1) ) {
					f_passiveSkillTelop = AddTask( typeof(PassiveSkillTelop) ) as PassiveSkillTelop;
					f_passiveSkillTelop.Init( skillInfos );
					f_passiveSkillTelop.Play();
				}

				Work.voice.game.Load( characterIDs );
			} else {
				// Auto progress is restored only after both waits are over, which pairs with the
				// manual mode set on the first tick.
				if( f_passiveSkillTelop == null || f_passiveSkillTelop != null && !f_passiveSkillTelop.IsPlaying() ) {
					if( !Work.voice.game.IsLoading() ) {
						resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Auto );

						if( f_passiveSkillTelop != null ) {
							f_passiveSkillTelop.Exit();
							f_passiveSkillTelop = null;
							resource.UnloadRsPrefab( "MenuPrefabs/game/ui_info_ability" );
							resource.UnloadRsPrefab( "MenuPrefabs/game/ui_info_ability2" );
						}

						// The GameMenu task is created here. The phases below all call f_gameMenu.
						f_gameMenu = AddTask( typeof(GameMenu) ) as GameMenu;
						// In Score mode the wave count comes from the number of saved wave-status
						// entries for the stage. Otherwise it comes from the stage data's
						// numWaves.
						if( GetClearType() == Define.GameClearType.Score ) {
							f_gameMenu.SetWaveMax( Work.serverSaveData.GetWaveStatusList( Work.playStageID ).Count );
						} else {
							f_gameMenu.SetWaveMax( Data.GetStageInfo( Work.playStageID ).numWaves );
						}

						// f_waveCount is zero-based, but the menu shows a one-based number.
						f_gameMenu.SetWaveCount( f_waveCount + 1 );
						f_gameMenu.SelectCharacter( f_characters[f_actIndex.value].GetUniqueID() );
						if( Work.eventInfo != null && Work.eventInfo.areaID == Work.decidedAreaID ) {
							f_gameMenu.SetItemMode( GameMenu.ItemMode.Event );
						} else {
							f_gameMenu.SetItemMode( GameMenu.ItemMode.Normal );
						}

						f_gameMenu.SetItemCount( Define.RewardType.Character, Define.TreasureBoxType.None, GetNumOfDropItems( Define.RewardType.Character, Define.TreasureBoxType.None ) );
						f_gameMenu.SetItemCount( Define.RewardType.Item,      Define.TreasureBoxType.None, GetNumOfDropItems( Define.RewardType.Item,      Define.TreasureBoxType.None ) );
						f_gameMenu.SetItemCount( Define.RewardType.Item,      Define.TreasureBoxType.Normal, GetNumOfDropItems( Define.RewardType.Item,      Define.TreasureBoxType.Normal ) );

						SetPhase( PHASE_MENU_OPEN );
					}
				}
			}
		}

		private void _MenuOpen()
		{
			// On the first tick, a pending recovery or a starting faint sends control to another
			// phase and returns early. Otherwise the wave statistics are recounted and the menu
			// and camera are refreshed. Later ticks wait until after tick 7 and until the camera
			// stops moving.
			if( GetPhaseTime() == 0 ) {

				f_enemyCountDown = false;

				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					// When an item is in use (the ID is not -1), PHASE_RECOVERY_IN is stored in
					// f_nextPhase and the item is loaded first.
					if( CheckRecovery( i ) ) {
						f_characters[f_actIndex.value].Return();
						if( f_currentUseItemID.value == -1 ) {
							SetPhase( PHASE_RECOVERY_IN );
						} else {
							f_nextPhase = PHASE_RECOVERY_IN;
							SetPhase( PHASE_LOAD_ITEM );
						}
						return;
					}
				}
				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					if( f_characters[i].IsFaintStart() ) {
						SetPhase( PHASE_PLAYER_BERSERK );
						return;
					}
				}

				// These totals are rebuilt from scratch every time the menu opens. For example,
				// two fainted enemies hit 1 and 3 times give 2 kills and 1 one-hit KO.
				f_numWaveTargetKill = 0;
				f_numWaveOneHitKOEnemy = 0;
				f_numWaveDamage = 0;
				for( int i = 0 ; i < f_enemies.Count ; i++ )
				{
					f_numWaveDamage += f_enemies[i].GetTotalDamagePoint();
					if( f_enemies[i].IsFainted() )
					{
						if( f_enemies[i].GetNumOfSufferDamage() <= 1 )
						{
							f_numWaveOneHitKOEnemy++;
						}
						f_numWaveTargetKill++;
					}
				}

				// The bound count works as a one-based index, so 3 bounds increments
				// f_numBounds[2]. A count of 0 adds nothing. The count is reset for the next turn
				// either way.
				if( f_numPlayerBound.value > 0 ) {
					f_numBounds[f_numPlayerBound.value - 1]++;
				}
				f_numPlayerBound.value = 0;

				// The menu shows whether each character has acted. A fainted character gets a
				// recovery gauge built from the total turn count, its recovery turn and its faint
				// turn. A character that is recovering has its flag cleared and the menu is told.
				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					int uniqueID = f_characters[i].GetUniqueID();
					if( f_characters[i].IsShot() ) {
						f_gameMenu.SetCharacterAct( uniqueID );
					} else {
						f_gameMenu.ResetCharacterAct( uniqueID );
					}
					if( f_characters[i].IsFainted() ) {
						f_gameMenu.SetCharacterRecoveryGauge( f_totalTurnCount.value, f_characters[i].GetRecoveryTurn(), f_characters[i].GetFaintTurn(), uniqueID );
						if( !f_characters[i].IsShot() ) {
							f_gameMenu.ResetFaintColor( uniqueID );
						}
					} else if( f_characters[i].IsRecovery() ) {
						f_characters[i].ResetRecovery();
						f_gameMenu.RecoveryCharacter( uniqueID );
					}
				}

				f_gameMenu.Open();
				f_gameMenu.SetTurnCount( GetNumOfTotalTurn() + 1 );
				f_gameMenu.SetBoundPower( f_totalBoundPower.value );
				// The remaining throws are the turn limit minus the turns already used.
				f_gameMenu.SetThrowLimit( f_numTurnLimit.value - GetNumOfTurn(), true );
				f_gameMenu.SelectCharacter( -1 );
				if( GetClearType() == Define.GameClearType.Score )
				{
					f_gameMenu.SetScore( GetNumOfTotalScore(true), true );
				}

				f_menuHidden = false;
				f_enemyTurn = false;

				// The camera moves back to the characters' start position at the saved
				// magnification. The later branch waits for this move to finish.
				f_stage.MoveCamera( f_stage.GetStageConstruct().GetCharacterInitPosition(), f_stage.GetSaveMagnification(), 7, Mathf.InterpolationMode.Sub );
				f_gameMenu.DisableButton();

				// f_combinationSEPlayed is only ever set here, so within this code the link-max
				// sound plays once.
				if( f_totalBoundPower.value >= BOUND_POWER_MAX && f_gameMenu.ExistsCombination() && !f_combinationSEPlayed ) {
					f_combinationSEPlayed = true;
					sound.effect.PlayOneShot( Constant.SE_LINK_MAX, 0, 1f, 1f, 0f );
				}
			} else if( GetPhaseTime() > 7 && !f_stage.GetStageCamera().IsPositionMoving() ) {
				// In Score mode the phase also waits for the menu's score display to finish.
				if( GetClearType() != Define.GameClearType.Score || GetClearType() == Define.GameClearType.Score && f_gameMenu.IsScoreFinished() ) {
					StageInfo stageInfo = Data.GetStageInfo( Work.playStageID );
					// Three conditions lead to PHASE_TUTORIAL. The first is tutorial 1 playable
					// with a step below 16. The second is tutorial 1 present and 31 playable at
					// step -1, 3 or 5. The third is 1 and 31 present and 71 playable at step -1,
					// in that area, with the next wave being the boss wave.
					if(    ( Work.serverSaveData.IsPlayableTutorialID(1) && f_tutorialPhaseNo < 16 )
						// 5面前半（1戦目終了後）.
						|| (    Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID( 31 ) 
						     && ( f_tutorialPhaseNo == -1 || f_tutorialPhaseNo == 3 || f_tutorialPhaseNo == 5 ) 
						   )
						// ボス前.
						|| (    Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.ExistsTutorialID( 31 ) && Work.serverSaveData.IsPlayableTutorialID( 71 ) 
						     && f_tutorialPhaseNo == -1 && Work.decidedAreaID == 13101011 && stageInfo.bossWaveNumber == ( f_waveCount + 1 ) 
						   )
					 ) {
						SetPhase( PHASE_TUTORIAL );
					} else {
						// The regeneration check is skipped when the previous phase was
						// PHASE_HELPER_OUT. Any regenerating character triggers it, even a fainted
						// one.
						if( GetLastPhase() != PHASE_HELPER_OUT ) {
							for( int i = 0 ; i < f_characters.Length ; i++ ) {
								// SKILL PASSIVE_HEAL.
								if( f_characters[i].IsRegeneration() ) {
									SetPhase( PHASE_LOAD_PLAYER_RECOVER );
									return;
								}
							}
						}
						SetPhase( PHASE_PLAYER );
					}
				}
			}
		}

		private void _LoadPlayerRecover()
		{
			// f_loaded is true only when this phase requested the prefab. That lets _PlayerRecover
			// unload it without dropping a copy that was already resident.
			if( GetPhaseTime() == 0 ) {
				f_loaded = false;
				if( !resource.ExistsRsPrefab( "AnimPrefabs/game_skill/skill_26101101" ) ) {
					f_loaded = true;
					resourceLoader.LoadRsPrefab( "AnimPrefabs/game_skill/skill_26101101" );
				}
			} else {
				if( !resourceLoader.IsLoading() ) {
					SetPhase( PHASE_PLAYER_RECOVER );
				}
			}
		}

		private void _PlayerRecover()
		{
			// Only characters that are not fainted and are regenerating are healed. Effect sprites
			// are indexed by character slot and reused when they already exist.
			if( GetPhaseTime() == 0 ) {
				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					if( !f_characters[i].IsFainted() && f_characters[i].IsRegeneration() ) {
						// 再生.
						f_characters[i].Regeneration();
						if( f_effectSprites[i] == null ) {
							f_effectSprites[i] = graphic.AddSprite( typeof( AnimationSprite ) ) as AnimationSprite;
						}
						Vector3 basePosition = f_characters[i].GetPosition();
						f_effectSprites[i].SetData( "AnimPrefabs/game_skill/skill_26101101" );
						f_effectSprites[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true );
						f_effectSprites[i].SetPosition( basePosition.x, basePosition.y, -17f );
						f_effectSprites[i].PlayAnimation( "Open" );
					}
				}

				sound.effect.PlayOneShot( Constant.SE_HEAL, 0, 1f, 1f, 0f );
			} else {
				// After tick 5 the phase waits until every character is idle and every effect
				// sprite has stopped animating.
				if( GetPhaseTime() > 5 ) {
					for( int i = 0 ; i < f_characters.Length ; i++ ) {
						if( !f_characters[i].IsIdle() ) {
							return;
						}
					}
					for( int i = 0 ; i < f_effectSprites.Length ; i++ ) {
						if( f_effectSprites[i] != null && f_effectSprites[i].IsAnimating() ) {
							return;
						}
					}
					if( f_loaded ) {
						resource.UnloadRsPrefab( "AnimPrefabs/game_skill/skill_26101101" );
					}
					SetPhase( PHASE_PLAYER );
				}
			}
		}

		private void _Player()
		{
			// On the first tick camera pinch and scroll are enabled and the menu is enabled except
			// the active character's button. The active character is readied, while the others
			// return and lose physics. Every character gets its act reset and its damage and HP
			// gauge enabled.
			if( GetPhaseTime() == 0 ) {
				f_stage.EnablePinch();
				f_stage.EnableScroll();
				f_stage.GetStageConstruct().CloseWallLine();

				f_gameMenu.EnableButton();
				f_gameMenu.DisableCharacterButton( f_actIndex.value );

				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					if( i == f_actIndex.value ) {
						if( f_characters[i].IsIdle() ) {
							f_characters[i].Play();
							// prob runs from 0 to 99, and the first j with prob < 25*(j+1) wins.
							// For example, 60 picks j=2, so each of the four voices has a 25%
							// chance.
							int prob = UnityEngine.Random.Range( 0, 100 );
							for( int j = 0 ; j < 4 ; j++ ) {
								if( prob < 25 * (j+1) ) {	// 25, 50, 75, 100
									Work.voice.game.Play( i, Voice.Game.Play01 + j );
									break;
								}
							}
						}
						f_characters[i].EnableCollider();
						f_characters[i].EnableShot();
					} else {
						if( !f_characters[i].IsIdle() ) {
							f_characters[i].Return();
						}
						f_characters[i].DisablePhysics();
					}
					f_characters[i].ResetAct();
					f_characters[i].EnableDamage();
					f_characters[i].EnableHitPointGauge();
				}

				f_gameMenu.SelectCharacter( f_characters[f_actIndex.value].GetUniqueID() );
			}

			// A touch that begins on the layer-masked collider counts as a menu touch and disables
			// the shot. The shot is enabled again once the touch status returns to None.
			switch( input.touchPanel.GetTouchStatus(0) ) {
			case TouchPanel.TouchStatus.None:
				if( f_menuTouched ) {
					f_characters[f_actIndex.value].EnableShot();
				}
				f_menuTouched = false;
				break;
			case TouchPanel.TouchStatus.Began:
				if( !f_characters[f_actIndex.value].IsTouched() ) {
					UnityEngine.Camera cameraUnity = Work.cameras[0].GetCameraOfUnityEngine();
					// The touch position is treated as a world point. It is converted to screen
					// space before the ray is cast.
					Ray ray = cameraUnity.ScreenPointToRay( cameraUnity.WorldToScreenPoint( input.touchPanel.GetTouchPosition(0) ) );
					RaycastHit hitInfo;
					f_menuTouched = Physics.Raycast( ray, out hitInfo, Mathf.Infinity, 32768 );
					f_firstTouchPosition = input.touchPanel.GetTouchPosition(0);
					if( f_menuTouched ){
						f_characters[f_actIndex.value].DisableShot();
					}
				}
				break;
			case TouchPanel.TouchStatus.Moved:
				if( !f_menuTouched && !f_menuHidden ) {
					// Dragging more than 50 units from the first touch point hides the menu, but
					// only when the touch didn't start on the menu.
					if( Mathf.Abs( ( f_firstTouchPosition - input.touchPanel.GetTouchPosition(0) ).magnitude ) > 50f ) {
						f_menuHidden = true;
						f_gameMenu.Close();
						f_gameMenu.Hide();
					}
				}
				break;
			}

			if( f_menuTouched ) {
				f_stage.DisablePinch();
				f_stage.DisableScroll();
			}

			// Touching the active character hides the menu and disables its buttons.
			if( f_characters[f_actIndex.value].IsTouched() && !f_menuHidden ) {
				f_menuHidden = true;
				f_gameMenu.Close();
				f_gameMenu.Hide();
				f_gameMenu.DisableButton();
			}

			// While the character is being touched or has been shot, the camera is locked. Pause,
			// helper and character switching are only handled outside that state.
			if( f_characters[f_actIndex.value].IsTouched() || f_characters[f_actIndex.value].IsShot() ) {
				f_stage.DisablePinch();
				f_stage.DisableScroll();
			} else {
				if( UnityEngine.Input.GetKeyDown( KeyCode.Escape ) ) {
					sound.effect.PlayOneShot( Constant.SE_DECISION1, 0, 1f, 1f, 0f );
					SetPhase( PHASE_LOAD_PAUSE );
					return;
				}
				if( f_gameMenu.IsMenuDecided() ) {
					if( f_gameMenu.GetDecidedMenu() == GameMenu.MENU_ITEM_PAUSE ) {
						f_gameMenu.ResetMenuItem();
						f_gameMenu.DisableButton();
						SetPhase( PHASE_LOAD_PAUSE );
						return;
					}
					if( f_gameMenu.GetDecidedMenu() == GameMenu.MENU_ITEM_HELPER ) {
						f_gameMenu.ResetMenuItem();
						f_gameMenu.DisableButton();
						f_characters[f_actIndex.value].DisableShot();
						SetPhase( PHASE_LOAD_HELPER_FIRST );
						return;
					}
				} else {
					// If the chosen unique ID isn't found, the index stays the current one.
					// Switching returns the old character and plays the new one.
					if( f_gameMenu.IsCharacterDecided() ) {
						int uniqueID = f_gameMenu.GetSelectedCharacterUniqueID();
						int index = f_actIndex.value;
						for( int i = 0 ; i < f_characters.Length ; i++ ) {
							if( f_characters[i].GetUniqueID() == uniqueID ) {
								index = i;
								break;
							}
						}
						if( f_actIndex.value != index ) {
							f_characters[f_actIndex.value].Return();
							f_characters[index].Play();
							f_characters[index].EnableCollider();
							f_actIndex.value = index;
						}
						f_characters[f_actIndex.value].EnableShot();
					}
				}

				if( !f_stage.IsZooming() ) {
					f_stage.EnablePinch();
					f_stage.EnableScroll();
				}

				// A menu hidden by a drag or a touch reopens once the touch has ended or no touch
				// is present.
				if( f_menuHidden ) {
					if( input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Ended || input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.None ) {
						f_menuHidden = false;
						f_gameMenu.Open();
						f_gameMenu.SelectCharacter( f_characters[f_actIndex.value].GetUniqueID() );
						f_gameMenu.EnableButton();
					}
				}
			}

			// In flight, tutorial 1 at step 13 or tutorial 31 at step 9 pauses for a skill
			// explanation. Otherwise the item display is shown.
			if( f_characters[f_actIndex.value].IsFly() ) {
				if(    ( Work.serverSaveData.IsPlayableTutorialID(1) && f_tutorialPhaseNo == 13 )
					|| ( Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID( 31 ) && f_tutorialPhaseNo == 9 )
				) {
					SetPhase( PHASE_TUTORIAL_SKILL_PAUSE );
					return;
				} else {
					f_gameMenu.ShowItem();
				}
			}

			// アニメーションが終了したら.
			if( f_characters[f_actIndex.value].IsIdle() && f_characters[f_actIndex.value].IsMotioning( BaseCharacter.MotionType.Idle ) ) {
				// The turn ends when the active character is idle in its idle motion. The turn and
				// flight counters go up, and the character is marked as acted. Trails of other
				// characters that have shot are removed.
				f_turnCount.value ++;
				f_flyCount ++;
				f_characters[f_actIndex.value].SetAct();

				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					if( f_characters[i].IsShot() && i != f_actIndex.value ) {
						f_characters[i].RemoveLocus();
					}
				}

				f_gameMenu.DisableCharacter( f_characters[f_actIndex.value].GetUniqueID() );
				f_stage.GetStageConstruct().ResetGimmickTrigger();

				SetPhase( PHASE_PLAYER_WAIT );
			}
		}

		private void _PlayerWait()
		{
			// The phase waits until every enemy and every character is idle; an empty list passes
			// at once. It then resets the stage gimmicks and moves to PHASE_GIMMICK. _Player,
			// _Enemy and _Gimmick all come back through this phase.
			for( int i = 0 ; i < f_enemies.Count ; i++ ) {
				if( !f_enemies[i].IsIdle() ) {
					return;
				}
			}
			for( int i = 0 ; i < f_characters.Length ; i++ ) {
				if( !f_characters[i].IsIdle() ) {
					return;
				}
			}
			f_stage.GetStageConstruct().ResetGimmickTrigger();
			f_stage.GetStageConstruct().ResetBumperGimmick();

			SetPhase( PHASE_GIMMICK );
		}

		private void _EnemyCountDown()
		{
			// On the first tick the camera moves to the leftmost enemy that hasn't acted, isn't
			// fainted and can count down. At tick 5 all such enemies count down. After that, once
			// all enemies are idle, any enemy able to attack with a count of 0 or less leads to
			// PHASE_ENEMY; otherwise the phase moves to PHASE_GIMMICK.
			if( GetPhaseTime() == 0 ) {
				f_enemyCountDown = true;
				int enemyIndex = 0;
				float posX = Mathf.Infinity;
				for( int i = 0 ; i < f_enemies.Count ; i++ ) {
					if( !f_enemies[i].IsActed() && !f_enemies[i].IsFainted() && f_enemies[i].CanCountDown() ) {
						if( posX > f_enemies[i].GetPosition().x ) {
							posX = f_enemies[i].GetPosition().x;
							enemyIndex = i;
						}
					}
				}
				// This call keeps the current magnification.
				f_stage.MoveCamera( f_enemies[enemyIndex].GetPosition(), f_stage.GetMagnification(), 5, Mathf.InterpolationMode.Sub );
			} else if( GetPhaseTime() == 5 ) {
				for( int i = 0 ; i < f_enemies.Count ; i++ ) {
					if( !f_enemies[i].IsActed() && !f_enemies[i].IsFainted() && f_enemies[i].CanCountDown() ) {
						f_enemies[i].CountDown();
					}
				}
			} else {
				if( GetPhaseTime() > 5 ) {
					for( int i = 0 ; i < f_enemies.Count ; i++ ) {
						if( !f_enemies[i].IsIdle() ) {
							return;
						}
					}
					for( int i = 0 ; i < f_enemies.Count ; i++ ) {
						if( !f_enemies[i].IsActed() && !f_enemies[i].IsFainted() && f_enemies[i].CanAttack() && f_enemies[i].GetNumOfCountDown() <= 0 ) {
							SetPhase( PHASE_ENEMY );
							return;
						}
					}
					SetPhase( PHASE_GIMMICK );
				}
			}
		}

		private void _Enemy()
		{
			// The attacker is the leftmost enemy meeting the same condition that _EnemyCountDown
			// used to choose PHASE_ENEMY. All character colliders are enabled first.
			if( GetPhaseTime() == 0 ) {
				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					f_characters[i].EnableCollider();
				}

				f_enemyActIndex.value = -1;
				float posX = Mathf.Infinity;
				for( int i = 0 ; i < f_enemies.Count ; i++ ) {
					if( !f_enemies[i].IsActed() && !f_enemies[i].IsFainted() && f_enemies[i].CanAttack() && f_enemies[i].GetNumOfCountDown() <= 0 ) {
						if( posX > f_enemies[i].GetPosition().x ) {
							posX = f_enemies[i].GetPosition().x;
							f_enemyActIndex.value = i;
						}
					}
				}

					f_enemies[f_enemyActIndex.value].Attack();
					f_enemyTurn = true;
			} else {
				// Once the attacker is idle, the first non-fainted character able to
				// counter-attack chases. Its flag is reset and control goes through
				// PHASE_PLAYER_WAIT; otherwise the phase moves to PHASE_GIMMICK.
				if( f_enemies[f_enemyActIndex.value].IsIdle() ) {
					for( int i = 0 ; i < f_characters.Length ; i++ ) {
						if( !f_characters[i].IsFainted() && f_characters[i].CanCounterAttack() ) {
							f_characters[i].Chase();
							f_characters[i].ResetCounterAttack();
							SetPhase( PHASE_PLAYER_WAIT );
							return;
						}
					}
					SetPhase( PHASE_GIMMICK );
				}
			}
		}

		private void _EnemyAilmentRecover()
		{
			// One enemy is handled per 25-tick cycle. Tick 0 aims the camera at the first
			// non-fainted enemy that needs a disable-turn reset or confuse recovery, and tick 15
			// fixes that same enemy.
			if( GetPhaseTime() == 0 ) {
				for( int i = 0 ; i < f_enemies.Count ; i++ ) {
					if( !f_enemies[i].IsFainted() ) {
						if( f_enemies[i].IsDisableTurnReset() || f_enemies[i].IsConfuseRecover() ) {
							Vector3 enemyPosition = f_enemies[i].GetPosition();
							Vector3 cameraPosition = f_stage.GetStageConstruct().GetParentObject().transform.localPosition;
							float moveCameraY = enemyPosition.y - cameraPosition.y;
							// The zoom grows with height above the stage parent. For example, an
							// offset of 240 on a 960-high rect gives 1.25.
							float focusMagnification = ( moveCameraY / f_stage.GetStageCamera().GetRect().height ) + 1.00f;
							f_stage.MoveCamera( enemyPosition, focusMagnification, 5, Mathf.InterpolationMode.Sub );
							break;
						}
					}
				}
			} else if( GetPhaseTime() == 15 ) {
				for( int i = 0 ; i < f_enemies.Count ; i++ ) {
					if( !f_enemies[i].IsFainted() ) {
						// An enemy with both flags has both cleared in the same pass.
						if( f_enemies[i].IsDisableTurnReset() ) {
							f_enemies[i].ResetDisableTurnEffect();
							if( f_enemies[i].IsConfuseRecover() ) {
								f_enemies[i].RecoverConfuse();
							}
							break;
						} else {
							if( f_enemies[i].IsConfuseRecover() ) {
								f_enemies[i].RecoverConfuse();
								break;
							}
						}
					}
				}
			} else if( GetPhaseTime() >= 25 ) {
				// If another enemy still needs recovery, the phase timer is reset to 0 for a new
				// cycle. Two such enemies therefore take two cycles.
				for( int i = 0 ; i < f_enemies.Count ; i++ ) {
					if( !f_enemies[i].IsFainted() ) {
						if( f_enemies[i].IsDisableTurnReset() || f_enemies[i].IsConfuseRecover() ) {
							SetPhaseTime(0);
							return;
						}
					}
				}

				// Once recovery is done, a starting faint goes to PHASE_PLAYER_BERSERK before the
				// menu is opened.
				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					if( f_characters[i].IsFaintStart() ) {
						SetPhase( PHASE_PLAYER_BERSERK );
						return;
					}
				}

				SetPhase( PHASE_MENU_OPEN );
			}
		}

		private void _Gimmick()
		{
			// On the first tick all attack objects are cleared and the stage is asked for a
			// gimmick to activate. If there is none, a present helper leaves first. Otherwise a
			// counter-attack or forced chase is tried, and everything else ends in PHASE_DEFEAT.
			if( GetPhaseTime() == 0 ) {

				for( int i = 0 ; i < f_characters.Length ; i++ ) {
					f_characters[i].ResetAttackObject();
				}
				for( int i = 0 ; i < f_enemies.Count ; i++ ) {
					f_enemies[i].ResetAttackObject();
				}

				f_gimmickObject = f_stage.GetStageConstruct().GetActivateGimmick();

				if( f_gimmickObject == null ) {
					if( f_helperCharacter != null ) {
						SetPhase( PHASE_HELPER_OUT );
					} else {
						bool finished = CheckFinish();
						if( !finished || f_resultCode != Game.ResultCode.Win ) {
							// This picks the lowest attack order among non-fainted characters able
							// to attack. The start value is the party size, so only smaller orders
							// count; orders 2 and 0 pick the one with 0.
							int counterOrder = f_characters.Length;
							int index = -1;
							for( int i = 0 ; i < f_characters.Length ; i++ ) {
								f_characters[i].ResetDamageObject();
								int order = f_characters[i].GetAttackOrder();
								if( !f_characters[i].IsFainted() && f_characters[i].CanAttack() && order < counterOrder ) {
									counterOrder = order;
									index = i;
								}
							}
							if( index != -1 ) {
								// カウンターアタック開始.
								f_characters[index].Attack();
								SetPhase( PHASE_PLAYER_WAIT );
								return;
							} else if( Work.serverSaveData.IsPlayableTutorialID(1) && f_tutorialPhaseNo > 12 || Work.serverSaveData.ExistsTutorialID(1) ) {
								// カウンター発動せず、含み状態だが、ジャストハズレの場合強制発動.
								// normal tutorial or extra tutorial
								for( int i = 0 ; i < f_characters.Length ; i++ ) {
									if( !f_characters[i].IsFainted() && !f_characters[i].IsActed() && f_characters[i].IsShot() && f_characters[i].GetChaseProbability() > 0 ) {
										for( int trial = 0 ; trial < 2 ; trial++ ) {
											if( UnityEngine.Random.Range( 0, 100 ) < f_characters[i].GetChaseProbability() ) {
												f_characters[i].Chase();
												SetPhase( PHASE_PLAYER_WAIT );
												return;
											}
										}
										f_characters[i].SetAct();
									}
								}
							}
						}
						// This is reached on a finished Win, or when no counter-attack or chase
						// started.
						SetPhase( PHASE_DEFEAT );
					}
				} else {
					// The camera snaps to the gimmick at the saved magnification and is saved
					// there. It then switches to boss-event mode and zooms to the gimmick's own
					// framing. ReturnCamera at GIMMICK_FOCUS_TIME undoes this.
					AddNumOfActivateGimmick();
					f_lastCameraMagnification = f_stage.GetMagnification();
					f_stage.MoveCamera( f_gimmickObject.GetPosition(), f_stage.GetSaveMagnification(), 0, Mathf.InterpolationMode.Linear );
					f_stage.SaveCamera();
					f_stage.SetBossEventMode();
					f_stage.SetIgnoreMoveScale();
					f_stage.MoveCamera( f_gimmickObject.GetZoomPosition(), f_gimmickObject.GetCameraMagnification(), 0, Mathf.InterpolationMode.Linear );
					BaseCharacter.OpenSpeedLine( BaseCharacter.SpeedLineSprite.CloseOption.Auto );
					sound.effect.PlayOneShot( Constant.SE_EFFECT, 0, 1f, 1f, 0f );
				}
			} else {
				if( GetPhaseTime() == GIMMICK_FOCUS_TIME ) {
					// The height is divided by 320 and clamped between the last magnification and
					// the stage maximum. For example, y 480 gives 1.5, but a last value of 2.0
					// keeps 2.0.
					float magnification = f_gimmickObject.GetPosition().y / 320f;
					if( magnification < f_lastCameraMagnification ) {
						magnification = f_lastCameraMagnification;
					} else if( magnification > Work.game.GetStage().GetMaxMagnification() ) {
						magnification = Work.game.GetStage().GetMaxMagnification();
					}
					f_stage.ReturnCamera( 0, Mathf.InterpolationMode.Linear );
					f_stage.ResetBossEventMode();
					f_stage.ResetIgnoreMoveScale();
					f_stage.MoveCamera( f_gimmickObject.GetPosition(), magnification, 0, Mathf.InterpolationMode.Linear );
					f_gimmickObject.Activate();
				} else {
					// After the focus time the camera follows the gimmick. Once the gimmick stops,
					// the timer resets to 0 so the first-tick branch looks for another gimmick.
					if( GetPhaseTime() > GIMMICK_FOCUS_TIME ) {
						f_stage.MoveCamera( f_gimmickObject.GetPosition(), f_stage.GetMagnification(), 0, Mathf.InterpolationMode.Linear );
						if( !f_stage.GetStageConstruct().IsGimmickActivated() ) {
							SetPhaseTime( 0 );
						}
					}
				}
			}
		}
	}
}
