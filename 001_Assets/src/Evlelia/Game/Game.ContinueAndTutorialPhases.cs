/*
 * Runs the pause menu, the pay-gold-to-continue flow and the guided tutorial steps as separate
 * phase handlers of the Game task. Each handler does its setup when GetPhaseTime() is 0 and, on
 * later calls, checks whether a dialog, load, request or fade has finished before calling SetPhase
 * to move on. Child tasks are kept in fields (f_pauseMenu, f_goldDialog, f_goldShop, f_dialog) and
 * set back to null after they exit, so a null field means the handler builds a new one on its next
 * call. The continue flow runs from the prefab load, through confirm, then either a gold shortage
 * or the server request, and ends in restart. The tutorial handlers pass control back and forth
 * through PHASE_TUTORIAL, with f_tutorialPhaseNo counting the current step.
 */
using Evlelia.Api;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public partial class Game : Task
	{
		/// <summary>
		/// The first call builds the menu and pauses play; later calls do nothing until the player
		/// gives up or the menu closes.
		/// </summary>
		private void _Pause()
		{
			if(f_pauseMenu == null)	//メニュー生成とゲーム状況を一時停止にする
			{
				f_gameMenu.Hide();
				f_gameMenu.ShowItem();
				f_pauseMenu = AddTask(typeof(PauseMenu)) as PauseMenu;
				f_pauseMenu.Open(0);

				// Pauses PauseGroup values 0 to 6 inclusive; the unpause loop further down uses
				// the same range, so every group paused here is released.
				for(int i=0; i<=6; i++) Task.Pause((Task.PauseGroup)i, true);
			}
			else if(f_pauseMenu.GetDecidedMenu() == PauseMenu.MENU_ITEM_GIVE_UP || f_pauseMenu.IsClosed())
			{
				// Only RESUME returns to play; give up, or a close with any other choice, takes
				// the retire branch.
				if(f_pauseMenu.GetDecidedMenu() == PauseMenu.MENU_ITEM_RESUME)	//メニューを選択しない場合
				{
					f_gameMenu.Show();

					for(int i=0; i<f_characters.Length; i++)	//ゲームを再開する
					{
						f_characters[i].ResumePhysics();
						f_characters[i].EnableTutorialCursor();
					}
					for(int i=0; i<f_enemies.Count; i++)
					{
						f_enemies[i].ResumePhysics();
					}

					// f_menuTutorial is set by _TutorialMenuTap, so pausing during that tutorial
					// step resumes back into it rather than into normal play.
					if(f_menuTutorial)	//チュートリアルのメニュータップの場合
					{
						SetPhase(PHASE_TUTORIAL_MENU_TAP);
					}
					else	//通常のゲーム中フェーズ開始
					{
						SetPhase(PHASE_PLAYER);
					}
				}
				else
				{
					for(int i=0; i<f_characters.Length; i++)
					{
						f_characters[i].DisableShot();
					}

					SetPhase(PHASE_CONNECT_RETIRE);	//途中やめをする
				}

				// Unpausing happens on both branches, before the menu is torn down.
				for(int i=0; i<=6; i++) Task.Pause((Task.PauseGroup)i, false);

				f_pauseMenu.HideBase();
				f_pauseMenu.Exit();
				// Clearing the field lets the next _Pause call build a new menu.
				f_pauseMenu = null;

				// The menu's prefabs are released only after its task has exited, and then unused
				// assets are purged.
				resource.UnloadRsPrefab("MenuPrefabs/game/game_banner_header", null);
				resource.UnloadRsPrefab("MenuPrefabs/game/game_pause_parts", null);
				resource.UnloadRsPrefab("MenuPrefabs/game/game_pause_center1", null);
				resource.UnloadRsPrefab("MenuPrefabs/game/game_pause_center2", null);

				Task.UnloadUnusedAssets();
			}
		}

		private void _LoadContinue()
		{
			// The first tick starts loading the gold-confirm popup prefab; later ticks wait until
			// the loader is idle before showing the dialog.
			if(GetPhaseTime() == 0)
			{
				resourceLoader.LoadRsPrefab("MenuPrefabs/shop/popup_shop_finalize_gold");
			}
			else if(!resourceLoader.IsLoading())
			{
				SetPhase(PHASE_CONTINUE_CONFIRM);
			}
		}
		
		private void _ContinueConfirm()
		{
			if(f_goldDialog == null)
			{
				List<RetryInfo> infoList = Data.GetRetryInfoList();

				// Reset to 0 first, so the cost stays 0 when no RetryInfo entry matches the
				// current continue count.
				f_numContinueGold.value = 0;

				foreach(RetryInfo info in infoList)
				{
					// Takes the first entry whose retry count equals f_numContinue; for example,
					// with f_numContinue 2 and an entry {2, 50}, the cost is 50.
					if(info.numOfRetryGames == f_numContinue.value)	//続きからやる場合に必要なゴールド数
					{
						f_numContinueGold.value = info.numOfGolds;
						break;
					}
				}

				f_goldDialog = AddTask(typeof(FinalizeDialog)) as FinalizeDialog;
				// Shows the cost, the current gold and the gold after paying; with 30 gold and a
				// cost of 50 the last value reads -20, because the shortage check only runs after
				// Yes.
				f_goldDialog.InitParam(1, 1, Data.ReplaceString(Data.GetSystemText("310000"), "gold", "" + f_numContinueGold.value), "" + Work.serverSaveData.gold, "" + (Work.serverSaveData.gold - f_numContinueGold.value));
				f_goldDialog.SetTextPosition(0, 70);
			}
			else if(f_goldDialog.IsExited())
			{
				// Exit code 0 is the Yes button; any other code takes the decline branch.
				if(f_goldDialog.GetExitCode() == 0)	//はい押下
				{
					if(Work.serverSaveData.gold < f_numContinueGold.value)
					{
						SetPhase(PHASE_GOLD_SHORTAGE);
					}
					else
					{
						resource.UnloadRsPrefab("MenuPrefabs/shop/popup_shop_finalize_gold", null);
						SetPhase(PHASE_CONNECT_CONTINUE);
					}
				}
				else
				{
					resource.UnloadRsPrefab("MenuPrefabs/shop/popup_shop_finalize_gold", null);
					FadeOutResult(PHASE_CONNECT_END);
				}

				// Cleared on every exit path, so returning to this phase (for example from
				// _GoldShopClose) rebuilds the dialog with a fresh cost and gold total.
				f_goldDialog = null;
			}
		}

		private void _GoldShortage() 
		{
			if(GetPhaseTime() == 0)
			{
				OKDialog dialog = AddTask(typeof(OKDialog)) as OKDialog;
				dialog.SetText(Data.GetSystemText("310003"));
				
				// Kept in f_dialog so that later ticks can poll whether it has exited.
				f_dialog = dialog;
			}
			else if(f_dialog.IsExited())
			{
				FadeOutResult(PHASE_CONNECT_END);
				f_dialog = null;
			}
		}
		
		private void _ConnectContinue()
		{
			if(GetPhaseTime() == 0)
			{
				f_apiGameContinue = new Evlelia.Api.GameContinue();
				f_apiGameContinue.request.gameId = f_gameID.value;
				f_apiGameContinue.request.consumptionType = 1;
				
				// The request is sent only on the first tick; later ticks wait until Network stops
				// connecting.
				Network.RequestToServer(f_apiGameContinue, -1, false, true);
			}
			else if(!Network.IsConnecting())
			{
				if(Network.IsSuccess(f_apiGameContinue))
				{
					// Local gold is reduced only after the server reports success, by the same
					// cost the dialog showed.
					Work.serverSaveData.gold = Work.serverSaveData.gold - f_numContinueGold.value;

					SetPhase(PHASE_RESTART);
				}
				else
				{
					// On failure the game ends without taking any gold locally.
					SetPhase(PHASE_CONNECT_END);
				}
				
				f_apiGameContinue = null;
			}
		}

		private void _GoldShopOpen()
		{
			if(GetPhaseTime() == 0)
			{
				// The fade-out must finish before the shop opens, and _GoldShopClose fades back in
				// the same way.
				Work.wipe.FadeOut(15);
			}
			else if(!Work.wipe.IsPlaying())
			{
				SetPhase(PHASE_GOLD_SHOP);
			}
		}

		private void _GoldShop()
		{
			if(f_goldShop == null)
			{
				f_goldShop = AddTask(typeof(GoldShop)) as GoldShop;
				f_goldShop.InitParam(GoldShop.Type.Continue);
				
				// The stage is hidden while the shop is open and shown again in _GoldShopClose.
				f_stage.Hide();
			}
			else if(f_goldShop.IsExited())
			{
				f_goldShop = null;
				
				SetPhase(PHASE_GOLD_SHOP_CLOSE);
			}
		}

		private void _GoldShopClose()
		{
			if(GetPhaseTime() == 0)
			{
				Work.wipe.FadeIn(15);
				
				// The fade-in starts together with showing the stage; the phase then waits for it
				// to finish and returns to the continue dialog.
				f_stage.Show();
			}
			else if(!Work.wipe.IsPlaying())
			{
				SetPhase(PHASE_CONTINUE_CONFIRM);
			}
		}

		/// <summary>
		/// Runs in three stages: setup and voice at tick 0, a full reset of characters and enemies
		/// at tick 20, and then a wait until every character is idle.
		/// </summary>
		private void _Restart()
		{
			if(GetPhaseTime() == 0)
			{
				f_flyCount = 0;
				f_actIndex.value = 0;

				f_stage.DisableScroll();
				f_stage.DisablePinch();
				f_gameMenu.DisableButton();
				f_gameMenu.EnableHelper();
				f_stage.MoveCamera(Vector3.zero, 1.0f, 10, Mathf.InterpolationMode.Add);

				// Random.Range with int arguments excludes the maximum, so mod is 0 to 99; values
				// 0 to 49 pick Continue1, an even split.
				int mod = UnityEngine.Random.Range(0, 100);
				
				if(mod < 50)
				{
					Work.voice.gameMenu.Play(Voice.GameMenu.Continue1);
				}
				else
				{
					Work.voice.gameMenu.Play(Voice.GameMenu.Continue2);
				}
			}
			else if(GetPhaseTime() == 20)
			{
				StageConstruct construct = f_stage.GetStageConstruct();
				Vector3 init = construct.GetCharacterInitPosition();

				for(int i=0; i<f_characters.Length; i++)
				{
					// Layers the characters in depth: index 0 sits at z -10 and each later index
					// moves further by CHARACTER_LAYER_SPACE.
					float z = i * CHARACTER_LAYER_SPACE + -10f;

					f_characters[i].Reset();
					f_characters[i].ResetCombination();
					f_characters[i].Hide();
					f_characters[i].Recovery(true, i*5);
					// Places them in a row to the left of the start point: index 0 at init.x-200,
					// index 2 at init.x-280.
					f_characters[i].SetPosition(init.x-200-40*i, init.y, z);
					f_characters[i].DisableHitPointGauge();
					f_characters[i].ResetBerserk();
					f_characters[i].EnableCollider();
					f_gameMenu.EnableCharacter(f_characters[i].GetUniqueID());
					f_gameMenu.ResetFaintColor(f_characters[i].GetUniqueID());
				}
				
				for(int i=0; i<f_enemies.Count; i++)
				{
					f_enemies[i].ResetAct();
					
					// Only enemies whose countdown has reached zero or below are reset; the rest
					// keep their current count.
					if(f_enemies[i].GetNumOfCountDown() <= 0)
					{
						f_enemies[i].ResetCountDown();
					}
				}
			}
			else if(GetPhaseTime() > 20)
			{
				for(int i=0; i<f_characters.Length; i++)
				{
					// Returning leaves the phase unchanged, so the check repeats on later ticks
					// until all characters are idle.
					if(!f_characters[i].IsIdle())
						return;
				}

				if(CheckFinish())
				{
					SetPhase(PHASE_LOAD_FINISH);
				}
				else
				{
					SetPhase(PHASE_MENU_OPEN);
				}
			}
		}
		
		/// <summary>
		/// Each entry advances f_tutorialPhaseNo by one and shows that page; when the page ends,
		/// the switch sends control to the handler for that step, which later returns to
		/// PHASE_TUTORIAL.
		/// </summary>
		private void _Tutorial()
		{
			if(GetPhaseTime() == 0)
			{
				f_stage.DisableScroll();
				f_stage.DisablePinch();
				f_gameMenu.DisableButton();
				
				// -1 marks the first entry; it is set one below the first step, because the
				// pre-increment below adds one (ID 1 starts at 6, ID 31 at 3).
				if(f_tutorialPhaseNo == -1)
				{
					if(Work.serverSaveData.IsPlayableTutorialID(1))
					{
						f_tutorialPhaseNo = 5;	//メニュー的チュートリアルのフェーズから開始する
					}
					else if(Work.serverSaveData.IsPlayableTutorialID(31))
					{
						f_tutorialPhaseNo = 2;	//救済的チュートリアルのフェーズから開始する
					}
				}
				
				int tutorialID = 0;
				
				if(Work.serverSaveData.IsPlayableTutorialID(1))
				{
					tutorialID = 1;
				}
				else if(Work.serverSaveData.IsPlayableTutorialID(31))
				{
					tutorialID = 31;
				}
				else
				{
					tutorialID = 71;
				}
				
				// With the pre-increment, the stored and passed value is the new step, for example
				// 5 becomes 6.
				Work.tutorial.SetTutorialID(tutorialID, ++f_tutorialPhaseNo, 1, true, true);

				if( (Work.serverSaveData.IsPlayableTutorialID(1) && f_tutorialPhaseNo == 7) ||
				    (Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID(31) && f_tutorialPhaseNo == 12) )
				{
					Work.tutorial.HideBase();
				}
				
				if(tutorialID == 1 && f_tutorialPhaseNo == 7)	
				{
					Work.tutorial.OpenArrow(0, 100.0f, 0, 1088);
					Work.tutorial.SetRotationArrow(0, 0, 180);
				}
				
				// -1 means no acting character, so there is nobody to disable.
				if(f_actIndex.value != -1)
				{
					f_characters[f_actIndex.value].DisableShot();
				}
			}
			else if(Work.tutorial.IsEndPage())
			{
				if(Work.serverSaveData.IsPlayableTutorialID(1))
				{
					// Step numbers not listed leave the phase unchanged.
					switch(f_tutorialPhaseNo)
					{
					case  6:	SetPhase(PHASE_TUTORIAL_CAMERA_MOVE); break;	
					case  7:	SetPhase(PHASE_TUTORIAL_CAMERA_MOVE); break;	
					case  8:	Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_04);	SetPhase(PHASE_PLAYER); break;			
					case  9:	SetPhase(PHASE_TUTORIAL_MENU_TAP); break;			
					case 10:	Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_04);	SetPhase(PHASE_PLAYER); break;						
					case 11:	SetPhase(PHASE_PLAYER); break;							
					case 12:	SetPhase(PHASE_SCROLL_NEXT); break;						
					case 13:	Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_09);	SetPhase(PHASE_PLAYER); break;					
					case 14:	SetPhase(PHASE_TUTORIAL_SKILL_USE); break;				
					case 15:	SetPhase(PHASE_SCROLL_NEXT); break;							
					case 16:	Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_07);	SetPhase(PHASE_PLAYER); break;				
					}
				}
				else if(Work.serverSaveData.IsPlayableTutorialID(31))
				{
					switch(f_tutorialPhaseNo)
					{
					// Steps 3 and 12 are paired with _TutorialCameraMove: 3 sets 12, the camera
					// move lowers it to 11, and the next entry here raises it back to 12 and shows
					// that page.
					case 3:		f_tutorialPhaseNo = 12;
						SetPhase(PHASE_TUTORIAL_CAMERA_MOVE); break;					
					case 4:		Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_04);	SetPhase(PHASE_TUTORIAL_MENU_TAP); break;			
					case 5:		SetPhase(PHASE_SCROLL_NEXT); break;						
					case 6:		SetPhase(PHASE_TUTORIAL_ARROW); break;					
					case 7:		SetPhase(PHASE_TUTORIAL_ARROW); break;					
					// Resetting the phase time makes the first-tick branch run again in this
					// phase, which moves on to step 9 without leaving the phase.
					case 8:		SetPhaseTime(0);	break;								
					case 9:		Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_04);	SetPhase(PHASE_PLAYER); break;					
					case 10:	SetPhase(PHASE_TUTORIAL_SKILL_USE); break;				
					case 11:	Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_10);	SetPhase(PHASE_SCROLL_NEXT); break;					
					// Setting 3 makes _TutorialCameraMove move the camera back to the characters;
					// when tutorial ID 1 exists, it then goes straight to PHASE_PLAYER.
					case 12:	f_tutorialPhaseNo = 3;
						SetPhase(PHASE_TUTORIAL_CAMERA_MOVE); break;					
					}
				}
				else
				{
					// When neither tutorial 1 nor 31 is playable, the tutorial is saved through
					// PHASE_CONNECT_TUTORIAL.
					SetPhase(PHASE_CONNECT_TUTORIAL);
				}
			}
			
			// Checked on every call: it closes the arrow opened for step 7 once GetNumOfPage()
			// returns 2.
			if(Work.serverSaveData.IsPlayableTutorialID(1) && f_tutorialPhaseNo == 7 && Work.tutorial.GetNumOfPage() == 2)	
			{
				Work.tutorial.CloseArrow();
			}
		}
		
		private void _TutorialCameraMove()
		{
			if(GetPhaseTime() == 0)
			{
				if( Work.serverSaveData.IsPlayableTutorialID(1) )
				{
					if( f_tutorialPhaseNo == 6 )
					{
						// Finds the enemy with the smallest x; on a tie, the earliest index is
						// kept.
						int i = 0;
						float x = Mathf.Infinity;
						
						for(int j=0; j<f_enemies.Count; j++)
						{
							if( x > f_enemies[j].GetPosition().x)
							{
								x = f_enemies[j].GetPosition().x;
								i = j;
							}
						}
						
						f_stage.MoveCamera(f_enemies[i].GetPosition(), 1.0f, 10, Mathf.InterpolationMode.Sub);
					}
					else
					{
						//鬼に差し掛かったらカメラはプレイヤー位置に移動する
						f_stage.MoveCamera(f_stage.GetStageConstruct().GetCharacterInitPosition(), (float)f_stage.GetSaveMagnification(), 10, Mathf.InterpolationMode.Linear);
					}
				}
				else if(f_tutorialPhaseNo == 12)
				{
					// Lowered to 11 so the next PHASE_TUTORIAL entry raises it back to 12.
					f_tutorialPhaseNo = 11;
					
					Vector3 pos = f_stage.GetStageConstruct().GetGimmickPosition();
					f_stage.MoveCamera(pos, 1.0f, 10, Mathf.InterpolationMode.Sub);
				}
				else
				{
					f_stage.MoveCamera(f_stage.GetStageConstruct().GetCharacterInitPosition(), (float)f_stage.GetSaveMagnification(), 10, Mathf.InterpolationMode.Linear);
				}
			}
			else if(GetPhaseTime() > 10)
			{
				if(Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID(31) && f_tutorialPhaseNo == 3)
				{
					SetPhase(PHASE_PLAYER);	//救済的チュートリアルのフラグがある場合かつ救済的チュートリアルを実行する場合は、即通常の操作へ移行する
				}
				else
				{
					SetPhase(PHASE_TUTORIAL);
				}
			}
		}
		
		private void _TutorialMenuTap()
		{
			if(GetPhaseTime() == 0)
			{
				// Read by _Pause so that resuming returns here; it is cleared once a helper or a
				// character is chosen.
				f_menuTutorial = true;

				f_gameMenu.DisableButton();
				f_gameMenu.EnableButton();
				
				if(Work.serverSaveData.IsPlayableTutorialID(1))
				{
					Work.tutorial.OpenTap( f_gameMenu.GetCharacterPositionByIndex(1), 1088);
				}
				else
				{
					Vector3 pos = f_gameMenu.GetMenuPosition(GameMenu.MENU_ITEM_HELPER);
					pos.y -= 50;
					Work.tutorial.OpenTap(pos, 1088);
				}
			}
			else if(Input.GetKeyDown(KeyCode.Escape))
			{
				Work.tutorial.CloseTap();

				sound.effect.PlayOneShot(Constant.SE_DECISION1);
				
				SetPhase(PHASE_LOAD_PAUSE);
			}
			else if(f_gameMenu.IsMenuDecided())
			{
				Work.tutorial.CloseTap();
				
				if(f_gameMenu.GetDecidedMenu() == GameMenu.MENU_ITEM_PAUSE)
				{
					f_gameMenu.ResetMenuItem();
					SetPhase(PHASE_LOAD_PAUSE);
				}
				else if(f_gameMenu.GetDecidedMenu() == GameMenu.MENU_ITEM_HELPER)
				{
					f_menuTutorial = false;

					f_gameMenu.ResetMenuItem();
					
					f_characters[f_actIndex.value].DisableShot();	//ヘルパーが飛んで行くタイミングでターゲット親方が有効になる為、ここでオフにしておく
					
					SetPhase(PHASE_LOAD_HELPER_FIRST);
				}
			}
			else if(f_gameMenu.IsCharacterDecided())
			{
				f_menuTutorial = false;

				Work.tutorial.CloseTap();
				
				int uniqueID = f_gameMenu.GetSelectedCharacterUniqueID();

				// Defaults to the current character, so an unknown unique ID leaves the active
				// character as it is.
				int index = f_actIndex.value;

				for(int i=0; i<f_characters.Length; i++)
				{
					if(f_characters[i].GetUniqueID() == uniqueID)
					{
						index = i;
						break;
					}
				}
				
				if(f_actIndex.value != index)
				{
					// The previous character is sent home before the selected one starts playing.
					f_characters[f_actIndex.value].Return();	//選択前に呼び出し中の親方がいたら帰宅させる
					
					f_characters[index].Play();
					f_characters[index].EnableCollider();
					
					f_actIndex.value = index;
				}
				
				f_characters[f_actIndex.value].EnableShot();	//ターゲット親方を有効にする
				
				SetPhase(PHASE_TUTORIAL);
			}
		}
		
		private void _TutorialArrow()
		{
			if(GetPhaseTime() == 0)
			{
				// Step 6 points the arrow at the bound gauge; any other step points at the
				// combination icon, with a smaller offset.
				if(f_tutorialPhaseNo == 6)
				{
					Vector3 pos = f_gameMenu.GetBoundGaugePosition();

					Work.tutorial.OpenArrow(pos.x, pos.y + 150, 0, 1088);
					Work.tutorial.SetRotationArrow(0, 0, 180);
				}
				else
				{
					Vector3 pos = f_gameMenu.GetCombinationIconPosition();

					Work.tutorial.OpenArrow(pos.x, pos.y+100, 0, 1088);	
					Work.tutorial.SetRotationArrow(0, 0, 180);
				}
			}
			else if(GetPhaseTime() > 50)
			{
				Work.tutorial.CloseArrow();
				SetPhase(PHASE_TUTORIAL);
			}
		}
		
		private void _TutorialSkillPause()
		{
			if(GetPhaseTime() == 0)
			{
				if(Work.serverSaveData.IsPlayableTutorialID(1) && f_tutorialPhaseNo == 13)
				{
					// The tick limit for step 13 of tutorial 1 is 25; step 9 of tutorial 31 gets
					// 45.
					f_tutorialFlyTime = 25;
				}
				else if(Work.serverSaveData.IsPlayableTutorialID(31) && f_tutorialPhaseNo == 9)
				{
					f_tutorialFlyTime = 45;
				}
			}

			// Step 9 waits only for a height of 200 and also turns off physics; other steps stop
			// at the tick limit or at a height of 70.
			if(f_tutorialPhaseNo == 9)	//救済的チュートリアルのジャンプするまで弾き続ける処理の時専用の処理
			{
				if(f_characters[f_actIndex.value].GetPosition().y >= 200.0f)
				{
					f_characters[f_actIndex.value].PausePhysics(true);
					f_characters[f_actIndex.value].DisablePhysics();
					
					SetPhase(PHASE_TUTORIAL);
				}
			}
			else if(GetPhaseTime() == f_tutorialFlyTime || f_characters[f_actIndex.value].GetPosition().y >= 70.0f)
			{
				f_characters[f_actIndex.value].PausePhysics(true);

				SetPhase(PHASE_TUTORIAL);
			}
		}

		private void _TutorialSkillUse()
		{
			if(GetPhaseTime() == 0)
			{
				Work.tutorial.OpenTap(0, 0, 0, 1088);				
			}
			
			// Only a touch starting on touch index 0 triggers the skill.
			if( input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began )
			{
				Work.tutorial.CloseTap();
				
				f_characters[f_actIndex.value].DisablePhysics();
				f_characters[f_actIndex.value].Skill(false);
				
				SetPhase(PHASE_PLAYER);	//スキルを使ったらメニュー処理開始			
				// Set right after the phase change, so PHASE_PLAYER starts at time 1 and its
				// GetPhaseTime() == 0 branch, if any, does not run.
				SetPhaseTime(1);			
				
			}
		}
		
		private void _TutorialContinue()
		{
			if(GetPhaseTime() == 0)
			{
				// Tutorial ID 500 starts at page 0, and restart follows once its last page ends.
				Work.tutorial.SetTutorialID(500, 0, 1, true, true);
			}
			else if(Work.tutorial.IsEndPage())
			{
				SetPhase(PHASE_RESTART);
			}
		}
		
		private void _ConnectTutorial()
		{
			if(GetPhaseTime() == 0)
			{
				Work.tutorial.Save();
			}
			else if(!Work.tutorial.IsConnecting())
			{
				// ID 71 is added locally only after the save has finished connecting; then play
				// resumes.
				Work.serverSaveData.AddTutorialID(71);
				SetPhase(PHASE_PLAYER);
			}
		}
	}
}
