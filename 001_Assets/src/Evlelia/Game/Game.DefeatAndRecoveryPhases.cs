/*
 * Runs the battle flow after each action settles: choosing who acts next, reviving or returning a
 * defeated party, berserk activation, item asset loading and the helper's entry. Each method is a
 * phase handler keyed on the phase timer: setup runs at timer 0, later calls poll for idle
 * characters, finished animations or finished loading, and then SetPhase moves on. The phases pass
 * state through fields: f_nextPhase tells _LoadItem where to go next, f_itemEffectPrefabNames is
 * filled there and unloaded in _ReturnIn or _RecoveryOut, f_recoveryIndexes is built in _Recovery
 * and read in _RecoveryOut, and f_lastCameraMagnification is saved on zoom-in and restored on
 * zoom-out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public partial class Game : Task
	{
		/// <summary>
		/// Decides the next phase once everything on the field is idle: finish or revive, start a
		/// new player round, or let enemies act.
		/// </summary>
		private void _Defeat()
		{
			for (int i = 0; i < this.f_enemies.Count; i++)
			{
				if (!this.f_enemies[i].IsIdle())
				{
					// Resetting the timer while anything still moves means the timer-0 bumper
					// reset below runs on the first call where every enemy and character is idle,
					// not on the first call of the phase.
					this.SetPhaseTime(0);
					return;
				}
			}
			for (int i = 0; i < this.f_characters.Length; i++)
			{
				if (!this.f_characters[i].IsIdle())
				{
					this.SetPhaseTime(0);
					return;
				}
			}
			if (this.GetPhaseTime() == 0)
			{
				this.f_stage.GetStageConstruct().ResetBumperGimmick();
			}
			if (this.CheckFinish())
			{
				this.f_enemyCountDown = false;
				// On a loss, a revival is tried first, then an unused RightPassion item. A win
				// skips both and goes straight to finishing.
				if (this.f_resultCode != Game.ResultCode.Win)
				{
					for (int i = 0; i < this.f_characters.Length; i++)
					{
						// Only the first character that passes CheckRecovery matters, because both
						// branches return. f_currentUseItemID is read right after that check: -1
						// means there is nothing to load, so recovery starts at once. Otherwise
						// the item's assets are loaded first and _LoadItem then continues to
						// PHASE_RECOVERY_IN.
						if (this.CheckRecovery(i))
						{
							if (this.f_currentUseItemID.value == -1)
							{
								this.SetPhase(PHASE_RECOVERY_IN, false);
								return;
							}
							this.f_nextPhase = PHASE_RECOVERY_IN;
							this.SetPhase(PHASE_LOAD_ITEM, false);
							return;
						}
					}
					// Scans the three selected item slots in order. The first unused RightPassion
					// item is consumed here, before its assets load, and the party then returns
					// through PHASE_RETURN_OUT.
					for (int i = 0; i < 3; i++)
					{
						if (Work.selectedItemIDs[i] != -1 && !this.IsItemUsed(Work.selectedItemIDs[i]))
						{
							ItemInfo itemInfo = Data.GetItemInfo(Work.selectedItemIDs[i]);
							if (itemInfo != null && itemInfo.ability == Define.ItemAbility.RightPassion)
							{
								this.f_currentUseItemID.value = Work.selectedItemIDs[i];
								this.UseItem(Work.selectedItemIDs[i]);
								this.f_nextPhase = PHASE_RETURN_OUT;
								this.SetPhase(PHASE_LOAD_ITEM, false);
								return;
							}
						}
					}
				}
				// Reached on a win, or on a loss with neither a revival nor a RightPassion item
				// left.
				this.SetPhase(PHASE_LOAD_FINISH, false);
				return;
			}

			// During the enemy turn, any enemy that has not acted, is not fainted and can attack
			// gets PHASE_ENEMY. In Boss clear type, only enemies whose countdown has reached zero
			// or below qualify.
			if (this.f_enemyTurn)
			{
				for (int i = 0; i < this.f_enemies.Count; i++)
				{
					if (!this.f_enemies[i].IsActed() && !this.f_enemies[i].IsFainted() && this.f_enemies[i].CanAttack())
					{
						if (this.GetClearType() != Define.GameClearType.Boss || (this.GetClearType() == Define.GameClearType.Boss && this.f_enemies[i].GetNumOfCountDown() <= 0))
						{
							this.SetPhase(PHASE_ENEMY, false);
							return;
						}
					}
				}

				// With no enemy left to act, a new player round starts. Per-turn character state
				// is cleared, and the first character that is neither fainted nor shot becomes the
				// actor. Example: if 0 is fainted, 1 is shot and 2 is neither, then f_actIndex
				// becomes 2. If no character qualifies, f_actIndex keeps its old value.
				int nextActIndex = -1;
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					this.f_characters[i].ResetAttackObject();
					this.f_characters[i].ResetDamageObject();
					this.f_characters[i].ResetBound();
					this.f_characters[i].SubBerserkTurn();
					// Fainted characters are greyed out in the menu and, through the else, are
					// never chosen as the actor.
					if (this.f_characters[i].IsFainted())
					{
						this.f_gameMenu.DisableCharacter(this.f_characters[i].GetUniqueID());
					}
					else if (!this.f_characters[i].IsShot() && nextActIndex == -1)
					{
						this.f_actIndex.value = i;
						nextActIndex = i;
					}
					if (this.f_characters[i].ExistsLocus())
					{
						this.f_characters[i].DownGradeLocus();
					}
				}

				for (int i = 0; i < this.f_enemies.Count; i++)
				{
					this.f_enemies[i].ResetAct();
					this.f_enemies[i].SubDisableTurn();
					// Only enemies whose confuse turn is zero or more advance it and are checked
					// for recovery.
					if (this.f_enemies[i].GetConfuseTurn() >= 0)
					{
						this.f_enemies[i].AddConfuseTurn();
						this.f_enemies[i].CheckConfuseRecover();
					}
				}

				// A worn-off disable or confusion on any enemy that is not fainted is shown before
				// berserk and the menu. The first such enemy found triggers the phase.
				for (int i = 0; i < this.f_enemies.Count; i++)
				{
					if (!this.f_enemies[i].IsFainted())
					{
						if (this.f_enemies[i].IsDisableTurnReset())
						{
							this.SetPhase(PHASE_ENEMY_AILMENT_RECOVER, false);
							return;
						}
						if (this.f_enemies[i].IsConfuseRecover())
						{
							this.SetPhase(PHASE_ENEMY_AILMENT_RECOVER, false);
							return;
						}
					}
				}

				// Any character that has just started fainting sends the flow through
				// _PlayerBerserk, which then opens the menu itself.
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					if (this.f_characters[i].IsFaintStart())
					{
						this.SetPhase(PHASE_PLAYER_BERSERK, false);
						return;
					}
				}
				this.SetPhase(PHASE_MENU_OPEN, false);
				return;
			}

			// Not yet in enemy-turn mode. In Boss clear type, the loop only schedules the
			// countdown phase and breaks instead of returning, so f_enemyTurn is set in this same
			// call. The next _Defeat then dispatches enemies from the enemy-turn branch.
			if (this.GetClearType() == Define.GameClearType.Boss)
			{
				for (int i = 0; i < this.f_enemies.Count; i++)
				{
					if (!this.f_enemies[i].IsActed() && !this.f_enemies[i].IsFainted() && this.f_enemies[i].CanAttack())
					{
						this.SetPhase(PHASE_ENEMY_COUNT_DOWN, false);
						break;
					}
				}
			}
			else
			{
				// In other clear types, enemies are sent to PHASE_ENEMY directly while f_enemyTurn
				// stays false. This repeats on each _Defeat until no enemy can act.
				for (int i = 0; i < this.f_enemies.Count; i++)
				{
					if (!this.f_enemies[i].IsActed() && !this.f_enemies[i].IsFainted() && this.f_enemies[i].CanAttack())
					{
						this.SetPhase(PHASE_ENEMY, false);
						return;
					}
				}
			}
			// After this, the next _Defeat takes the enemy-turn branch. There, with no enemy left
			// to act, it starts the player round.
			this.f_enemyTurn = true;
		}

		/// <summary>
		/// At timer 0 it clears every faint-start flag and finds the first character eligible for
		/// berserk: Berserk passive, berserk turn at zero or below, and not fainted. With none, it
		/// opens the menu at once. Otherwise it saves the zoom and pans to that character over 5
		/// ticks.
		/// </summary>
		private void _PlayerBerserk()
		{
			if (this.GetPhaseTime() == 0)
			{
				int berserkIndex = -1;
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					this.f_characters[i].ResetFaintStart();
					if (this.f_characters[i].GetPassiveSkill() == Define.PassiveSkill.Berserk && this.f_characters[i].GetBerserkTurn() <= 0 && !this.f_characters[i].IsFainted() && berserkIndex == -1)
					{
						berserkIndex = i;
					}
				}
				if (berserkIndex == -1)
				{
					this.SetPhase(PHASE_MENU_OPEN, false);
					return;
				}
				this.f_lastCameraMagnification = this.f_stage.GetMagnification();
				this.f_stage.SetBossEventMode();
				this.f_stage.MoveCamera(this.f_characters[berserkIndex].GetPosition(), 1f, 5, Mathf.InterpolationMode.Linear);
			}
			else if (this.GetPhaseTime() == 7)
			{
				this.sound.effect.PlayOneShot(Constant.SE_OSCILLATION, 0, 1f, 1f, 0f);
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					if (this.f_characters[i].GetPassiveSkill() == Define.PassiveSkill.Berserk && this.f_characters[i].GetBerserkTurn() <= 0 && !this.f_characters[i].IsFainted())
					{
						this.f_characters[i].SetBerserk();
					}
				}
			}
			else
			{
				// At timer 30 the camera pans back to the party's start position at the saved
				// magnification over 10 ticks. Once the timer passes 40, boss event mode ends and
				// the menu opens.
				if (this.GetPhaseTime() == 30)
				{
					this.f_stage.MoveCamera(this.f_stage.GetStageConstruct().GetCharacterInitPosition(), this.f_lastCameraMagnification, 10, Mathf.InterpolationMode.Linear);
					return;
				}
				if (this.GetPhaseTime() > 40)
				{
					this.f_stage.ResetBossEventMode();
					this.SetPhase(PHASE_MENU_OPEN, false);
				}
			}
		}

		/// <summary>
		/// Loads the effect and telop prefabs of the item in f_currentUseItemID, with input locked
		/// and the loader in manual progress mode. Then it continues to whatever phase the caller
		/// stored in f_nextPhase.
		/// </summary>
		private void _LoadItem()
		{
			if (this.GetPhaseTime() == 0)
			{
				this.f_gameMenu.DisableButton(-1, null);
				this.f_stage.DisableScroll();
				this.f_stage.DisablePinch();
				base.resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
				ItemInfo itemInfo = Data.GetItemInfo(this.f_currentUseItemID.value);
				if (!string.IsNullOrEmpty(itemInfo.effectFilePath))
				{
					base.resourceLoader.LoadRsPrefab("AnimPrefabs/" + itemInfo.effectFilePath, null);
				}
				if (!string.IsNullOrEmpty(itemInfo.telopFilePath))
				{
					base.resourceLoader.LoadRsPrefab("AnimPrefabs/" + itemInfo.telopFilePath, null);
				}
				// The names are kept so that _ReturnIn or _RecoveryOut can unload them after the
				// effect has played.
				this.f_itemEffectPrefabNames[0] = "AnimPrefabs/" + itemInfo.effectFilePath;
				this.f_itemEffectPrefabNames[1] = "AnimPrefabs/" + itemInfo.telopFilePath;
				// The id is cleared once its assets are queued. _Recovery relies on it being -1
				// until CheckRecovery sets a new one.
				this.f_currentUseItemID.value = -1;
				return;
			}
			else if (!base.resourceLoader.IsLoading())
			{
				// Progress goes back to auto before leaving, so later loads report progress
				// normally again.
				base.resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
				this.SetPhase(this.f_nextPhase, false);
			}
		}

		/// <summary>
		/// Launches the party upward off screen at timer 30 while the RightPassion effect plays.
		/// Once the effect has ended and everyone is idle, it moves to _ReturnIn.
		/// </summary>
		private void _ReturnOut()
		{
			if (this.GetPhaseTime() == 30)
			{
				this.f_actIndex.value = 0;
				this.f_flyCount = 0;
				// Viewport (1,1) maps to the top-right corner in world space, so topRight.y is the
				// top edge of the screen, which is the jump target.
				Vector2 topRight = this.f_stage.GetStageCamera().GetCameraOfUnityEngine().ViewportToWorldPoint(Vector2.one);
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					Vector3 position = this.f_characters[i].GetPosition();
					// Every character is Reset, but only those not fainted jump. Each jump keeps
					// its current x and uses a per-slot depth. Example: slot 2 gets z = 2 *
					// CHARACTER_LAYER_SPACE - 10.
					this.f_characters[i].Reset();
					if (!this.f_characters[i].IsFainted())
					{
						float z = i * Game.CHARACTER_LAYER_SPACE + -10f;
						this.f_characters[i].SetPosition(position.x, position.y, z);
						this.f_characters[i].Jump(position.x, topRight.y, z, BaseCharacter.Direction.Right, 10, false, 0);
					}
				}
				// The effect shown is taken from the first RightPassion item in the full item list
				// that has an effect path.
				List<ItemInfo> itemInfoList = Data.GetItemInfoList();
				for (int i = 0; i < itemInfoList.Count; i++)
				{
					if (itemInfoList[i].ability == Define.ItemAbility.RightPassion && !string.IsNullOrEmpty(itemInfoList[i].effectFilePath))
					{
						this.f_animationSprites[1].SetData("AnimPrefabs/" + itemInfoList[i].effectFilePath);
						this.f_animationSprites[1].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
						this.f_animationSprites[1].SetPosition(0f, 0f, -1f);
						this.f_animationSprites[1].Show();
						this.f_animationSprites[1].PlayAnimation("Open");
						break;
					}
				}
				this.sound.effect.PlayOneShot(Constant.SE_EFFECT2, 0, 1f, 1f, 0f);
				return;
			}
			else if (this.GetPhaseTime() > 35 && !this.f_animationSprites[1].IsAnimating())
			{
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					if (!this.f_characters[i].IsIdle())
					{
						return;
					}
				}
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					this.f_gameMenu.EnableCharacter(this.f_characters[i].GetUniqueID());
				}
				this.SetPhase(PHASE_RETURN_IN, false);
			}
		}

		/// <summary>
		/// Runs the whole party back in from the left edge, fully recovered, under the RightPassion
		/// telop. Once everyone is idle, it unloads the item assets and either finishes or opens
		/// the menu.
		/// </summary>
		private void _ReturnIn()
		{
			if (this.GetPhaseTime() == 0)
			{
				Vector2 topRight = this.f_stage.GetStageCamera().GetCameraOfUnityEngine().ViewportToWorldPoint(Vector2.one);
				Vector3 characterInitPosition = this.f_stage.GetStageConstruct().GetCharacterInitPosition();
				// This reduces to 2 * parentX - topRight.x, the right screen edge mirrored about
				// the stage parent, which is a point off the left side. Example: parentX 0 and
				// topRight.x 600 give startX -600.
				float startX = -(topRight.x - this.f_stage.GetStageConstruct().GetParentObject().transform.localPosition.x) + this.f_stage.GetStageConstruct().GetParentObject().transform.localPosition.x;
				float distance = startX - (characterInitPosition.x - 200f);
				// Run time is the distance to the line-up point divided by 20, clamped to 7..40
				// ticks. Example: startX -600 with an init x of 0 gives a target of -200, a
				// distance of 400 and 20 ticks.
				int runTime = (int)Mathf.Clamp(Mathf.Abs(distance) / 20f, 7f, 40f);
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					this.f_characters[i].Show();
					this.f_characters[i].RecoveryImmediately();
					float z = i * Game.CHARACTER_LAYER_SPACE + -10f;
					// The integer Random.Range(0, 20) returns 0..19, so each character starts 0 to
					// 190 units further left in steps of 10. All share one run time, so their
					// speeds differ slightly.
					this.f_characters[i].SetPosition(startX - UnityEngine.Random.Range(0, 20) * 10, characterInitPosition.y, z);
					// Characters line up 40 units apart to the left of init x - 200, matching the
					// line-up used in _RecoveryOut.
					this.f_characters[i].Run(characterInitPosition.x - 200f - i * 40, characterInitPosition.y, z, runTime);
					int uniqueID = this.f_characters[i].GetUniqueID();
					this.f_gameMenu.ResetCharacterAct(uniqueID);
					this.f_characters[i].ResetRecovery();
					this.f_gameMenu.RecoveryCharacter(uniqueID);
				}
				this.f_stage.MoveCamera(Vector3.zero, 1f, 10, Mathf.InterpolationMode.Linear);
				List<ItemInfo> itemInfoList = Data.GetItemInfoList();
				for (int i = 0; i < itemInfoList.Count; i++)
				{
					if (itemInfoList[i].ability == Define.ItemAbility.RightPassion && !string.IsNullOrEmpty(itemInfoList[i].telopFilePath))
					{
						this.f_animationSprites[0].SetData("AnimPrefabs/" + itemInfoList[i].telopFilePath);
						this.f_animationSprites[0].Show();
						this.f_animationSprites[0].PlayAnimation("Open");
						break;
					}
				}
				this.sound.effect.PlayOneShot(Constant.SE_AGAIN, 0, 1f, 1f, 0f);
				return;
			}
			else if (this.GetPhaseTime() == 40)
			{
				this.f_animationSprites[0].PlayAnimation("Close");
				return;
			}
			else if (this.GetPhaseTime() > 75)
			{
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					if (!this.f_characters[i].IsIdle())
					{
						return;
					}
				}
				this.f_animationSprites[0].Hide();
				// This releases the prefabs that _LoadItem recorded for the item just used.
				for (int i = 0; i < this.f_itemEffectPrefabNames.Length; i++)
				{
					if (!string.IsNullOrEmpty(this.f_itemEffectPrefabNames[i]))
					{
						base.resource.UnloadRsPrefab(this.f_itemEffectPrefabNames[i], null);
					}
				}
				if (this.CheckFinish())
				{
					this.SetPhase(PHASE_LOAD_FINISH, false);
					return;
				}
				this.SetPhase(PHASE_MENU_OPEN, false);
			}
		}

		/// <summary>
		/// Pans the camera to 375 units left of the party's start position, at height 0, under boss
		/// event mode, saving the zoom for _RecoveryOut. After 15 ticks it moves on to _Recovery.
		/// </summary>
		private void _RecoveryIn()
		{
			if (this.GetPhaseTime() == 0)
			{
				this.f_stage.SetBossEventMode();
				this.f_lastCameraMagnification = this.f_stage.GetMagnification();
				Vector3 cameraPosition = this.f_stage.GetStageConstruct().GetCharacterInitPosition();
				cameraPosition.x -= 375f;
				cameraPosition.y = 0f;
				this.f_stage.MoveCamera(cameraPosition, 1f, 10, Mathf.InterpolationMode.Add);
				return;
			}
			if (this.GetPhaseTime() >= 15)
			{
				this.SetPhase(PHASE_RECOVERY, false);
			}
		}

		/// <summary>
		/// Revives every character that passes CheckRecovery, lining them up 150 units apart
		/// leftward from the start position, each 5 ticks later than the previous one. Example: the
		/// second revived character gets Recovery(true, 5) and x = init x - 150.
		/// </summary>
		private void _Recovery()
		{
			if (this.GetPhaseTime() == 0)
			{
				this.f_recoveryIndexes.Clear();
				this.f_recoveryIndex = 0;
				this.f_effectCount = 0;
				this.sound.effect.PlayOneShot(Constant.SE_HEAL, 0, 1f, 1f, 0f);
				// The id is cleared before the loop, so an id present after a CheckRecovery call
				// belongs to that character. It is consumed and cleared again, so the next
				// character starts from -1.
				this.f_currentUseItemID.value = -1;
				Vector3 characterInitPosition = this.f_stage.GetStageConstruct().GetCharacterInitPosition();
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					if (this.CheckRecovery(i))
					{
						this.f_characters[i].Recovery(true, this.f_recoveryIndexes.Count * 5);
						this.f_characters[i].SetPosition(characterInitPosition.x - this.f_recoveryIndexes.Count * 150f, characterInitPosition.y, -17f);
						if (this.f_currentUseItemID.value != -1)
						{
							// Effect sprite slots are created on first use and reused afterwards.
							// They are set up hidden and revealed one by one below.
							if (this.f_effectSprites[this.f_effectCount] == null)
							{
								this.f_effectSprites[this.f_effectCount] = (base.graphic.AddSprite(typeof(AnimationSprite), null) as AnimationSprite);
							}
							Vector3 position = this.f_characters[i].GetPosition();
							this.f_effectSprites[this.f_effectCount].SetData("AnimPrefabs/" + Data.GetItemInfo(this.f_currentUseItemID.value).effectFilePath);
							this.f_effectSprites[this.f_effectCount].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
							this.f_effectSprites[this.f_effectCount].SetPosition(position.x, position.y, -17f);
							this.f_effectSprites[this.f_effectCount].Hide();
							this.f_effectCount++;
							this.UseItem(this.f_currentUseItemID.value);
							this.f_currentUseItemID.value = -1;
						}
						this.f_recoveryIndexes.Add(i);
					}
				}
			}
			// Effect k is shown when the timer equals k * 5. Because the timer-0 block falls
			// through, effect 0 appears in the same call that set it up.
			if (this.f_recoveryIndex < this.f_effectCount && this.GetPhaseTime() == this.f_recoveryIndex * 5)
			{
				this.f_effectSprites[this.f_recoveryIndex].Show();
				this.f_effectSprites[this.f_recoveryIndex].PlayAnimation("Open");
				this.f_recoveryIndex++;
			}
			// The phase ends only when every character is idle and every effect sprite has
			// finished animating. The sprites are then removed and their slots nulled, so the next
			// recovery creates fresh ones.
			if (this.GetPhaseTime() > 0)
			{
				for (int i = 0; i < this.f_characters.Length; i++)
				{
					if (!this.f_characters[i].IsIdle())
					{
						return;
					}
				}
				for (int i = 0; i < this.f_effectSprites.Length; i++)
				{
					if (this.f_effectSprites[i] != null && this.f_effectSprites[i].IsAnimating())
					{
						return;
					}
				}
				for (int i = 0; i < this.f_effectSprites.Length; i++)
				{
					if (this.f_effectSprites[i] != null)
					{
						base.graphic.RemoveSprite(this.f_effectSprites[i]);
						this.f_effectSprites[i] = null;
					}
				}
				this.SetPhase(PHASE_RECOVERY_OUT, false);
			}
		}

		/// <summary>
		/// At timer 0 it places the revived characters: the first entry of f_recoveryIndexes
		/// becomes the actor and stands at the start position, and the rest jump to the line-up at
		/// init x - 200 - index * 40. If the list is empty, f_actIndex keeps its old value. It also
		/// unloads the used item's prefabs.
		/// </summary>
		private void _RecoveryOut()
		{
			if (this.GetPhaseTime() == 0)
			{
				Vector3 characterInitPosition = this.f_stage.GetStageConstruct().GetCharacterInitPosition();
				for (int i = 0; i < this.f_recoveryIndexes.Count; i++)
				{
					if (i == 0)
					{
						this.f_actIndex.value = this.f_recoveryIndexes[i];
						this.f_characters[this.f_recoveryIndexes[i]].SetPosition(characterInitPosition.x, characterInitPosition.y, this.f_recoveryIndexes[i] * Game.CHARACTER_LAYER_SPACE + -10f);
					}
					else
					{
						this.f_characters[this.f_recoveryIndexes[i]].Jump(characterInitPosition.x - 200f - this.f_recoveryIndexes[i] * 40, characterInitPosition.y, this.f_recoveryIndexes[i] * Game.CHARACTER_LAYER_SPACE + -10f, BaseCharacter.Direction.Right, 10, false, 0);
					}
				}
				for (int i = 0; i < this.f_itemEffectPrefabNames.Length; i++)
				{
					if (!string.IsNullOrEmpty(this.f_itemEffectPrefabNames[i]))
					{
						base.resource.UnloadRsPrefab(this.f_itemEffectPrefabNames[i], null);
					}
				}
				return;
			}
			else
			{
				// At timer 10 the camera zooms back to the magnification saved in _RecoveryIn.
				// Once the zoom has finished, boss event mode ends, the actor is re-enabled, and
				// the flow finishes or opens the menu.
				if (this.GetPhaseTime() == 10)
				{
					this.f_stage.MoveCamera(this.f_stage.GetStageConstruct().GetCharacterInitPosition(), this.f_lastCameraMagnification, 10, Mathf.InterpolationMode.Linear);
					return;
				}
				if (this.GetPhaseTime() > 10 && !this.f_stage.IsZooming())
				{
					this.f_stage.ResetBossEventMode();
					this.f_gameMenu.EnableCharacter(this.f_characters[this.f_actIndex.value].GetUniqueID());
					if (this.CheckFinish())
					{
						this.SetPhase(PHASE_LOAD_FINISH, false);
						return;
					}
					this.SetPhase(PHASE_MENU_OPEN, false);
				}
				return;
			}
		}

		/// <summary>
		/// Queues the assets the selected helper needs, skipping anything already present, with
		/// input, gimmicks and the menu disabled. When loading finishes it moves to _HelperIn.
		/// </summary>
		private void _LoadHelperFirst()
		{
			if (this.GetPhaseTime() == 0)
			{
				this.f_stage.DisableScroll();
				this.f_stage.DisablePinch();
				this.f_stage.GetStageConstruct().DisableGimmick();
				this.f_gameMenu.DisableButton(-1, null);
				this.f_gameMenu.Close(0);
				this.f_gameMenu.Hide();
				base.resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
				CharacterInfo characterInfo = Data.GetCharacterInfo(Work.selectedHelperCharacterID);
				// The body prefab is numbered bodyType + 1 in two digits. Example: bodyType 0
				// gives "chara01".
				if (!base.resource.ExistsRsPrefab("SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int)(characterInfo.bodyType + 1))))
				{
					base.resourceLoader.LoadRsPrefab("SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int)(characterInfo.bodyType + 1)), null);
				}
				// Helpers use their boat sprite collection for one specific area or for stages
				// that have splash line objects, if they have a boat path. Otherwise they fall
				// back to the normal collection.
				if (Work.decidedAreaID == 13104011 || this.f_stage.GetStageConstruct().GetSplashLineObjects().Count > 0)
				{
					if (!string.IsNullOrEmpty(characterInfo.gameBoatStageFilePath))
					{
						if (!base.resource.ExistsRsPrefab("SpriteCollections/" + characterInfo.gameBoatStageFilePath))
						{
							base.resourceLoader.LoadRsSpriteCollection("SpriteCollections/" + characterInfo.gameBoatStageFilePath, null);
						}
					}
					else if (!base.resource.ExistsRsPrefab("SpriteCollections/" + characterInfo.gameFilePath))
					{
						base.resourceLoader.LoadRsSpriteCollection("SpriteCollections/" + characterInfo.gameFilePath, null);
					}
				}
				else if (!base.resource.ExistsRsPrefab("SpriteCollections/" + characterInfo.gameFilePath))
				{
					base.resourceLoader.LoadRsSpriteCollection("SpriteCollections/" + characterInfo.gameFilePath, null);
				}
				if (characterInfo.weaponType != Define.WeaponType.Undefined)
				{
					WeaponInfo weaponInfo = Data.GetWeaponInfo(characterInfo.weaponType);
					if (weaponInfo != null)
					{
						if (!string.IsNullOrEmpty(weaponInfo.gameFilePath) && !base.resource.ExistsRsPrefab("AnimPrefabs/" + weaponInfo.gameFilePath))
						{
							base.resourceLoader.LoadRsPrefab("AnimPrefabs/" + weaponInfo.gameFilePath, null);
						}
						if (!string.IsNullOrEmpty(weaponInfo.attackEffectFilePath) && !base.resource.ExistsRsPrefab("AnimPrefabs/" + weaponInfo.attackEffectFilePath))
						{
							base.resourceLoader.LoadRsPrefab("AnimPrefabs/" + weaponInfo.attackEffectFilePath, null);
						}
						if (!string.IsNullOrEmpty(weaponInfo.damageEffectFilePath))
						{
							string damageEffectBaseName = weaponInfo.damageEffectFilePath;
							// Damage effects named with "under" or "upper" come as a pair. The
							// prefix runs up to and including the last underscore, and the suffix
							// starts five characters after it, "xxxxx" being as long as either
							// word. Example: "dmg_upper01" gives "dmg_" and "01", and both
							// "dmg_upper01" and "dmg_under01" are loaded. This assumes the word
							// follows the last underscore directly. Only the upper variant is
							// checked for existence.
							if (damageEffectBaseName.IndexOf("under") >= 0 || damageEffectBaseName.IndexOf("upper") >= 0)
							{
								int lastUnderscoreIndex = damageEffectBaseName.LastIndexOf("_");
								string damageEffectBaseNamePrefix = damageEffectBaseName.Substring(0, lastUnderscoreIndex + 1);
								string damageEffectBaseNameSuffix = damageEffectBaseName.Substring(lastUnderscoreIndex + "xxxxx".Length + 1);
								if (!base.resource.ExistsRsPrefab("AnimPrefabs/" + damageEffectBaseNamePrefix + "upper" + damageEffectBaseNameSuffix))
								{
									base.resourceLoader.LoadRsPrefab("AnimPrefabs/" + damageEffectBaseNamePrefix + "upper" + damageEffectBaseNameSuffix, null);
									base.resourceLoader.LoadRsPrefab("AnimPrefabs/" + damageEffectBaseNamePrefix + "under" + damageEffectBaseNameSuffix, null);
								}
							}
							else if (!base.resource.ExistsRsPrefab("AnimPrefabs/" + damageEffectBaseName))
							{
								base.resourceLoader.LoadRsPrefab("AnimPrefabs/" + damageEffectBaseName, null);
							}
						}
					}
				}
				return;
			}
			else if (!base.resourceLoader.IsLoading())
			{
				base.resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
				this.SetPhase(PHASE_HELPER_IN, false);
			}
		}

		/// <summary>
		/// Spawns the helper at timer 0, picks its skill and targets, and places it off screen
		/// while the camera pans to the target. It moves on to the second helper load once the
		/// timer reaches 10 and the helper is idle.
		/// </summary>
		private void _HelperIn()
		{
			if (this.GetPhaseTime() == 0)
			{
				this.f_numHelperSkill.value = this.f_numHelperSkill.value + 1;
				this.f_totalHelperSkill.value = this.f_totalHelperSkill.value + 1;
				this.f_helperTargetIndexes.Clear();
				CharacterInfo characterInfo = Data.GetCharacterInfo(Work.selectedHelperCharacterID);
				// The helper button is disabled once this battle's use count reaches the
				// character's numSupport.
				if (this.f_numHelperSkill.value >= characterInfo.numSupport)
				{
					this.f_gameMenu.DisableHelper();
				}
				this.f_helperCharacter = (base.AddTask(typeof(GameCharacter), new object[0]) as GameCharacter);
				this.f_helperCharacter.Create(Work.selectedHelperCharacterID, 0, Data.GetCharacterLevel(Work.selectedHelperCharacterExp, (int)characterInfo.rarity));
				this.f_helperCharacter.SetHelper(true);
				// Only a friend's helper applies passive skills: its own (first argument true),
				// any event passive that matches this area and event, and each party member's
				// passive.
				if (Work.selectedHelperOfFriend)
				{
					this.SetHelperPassiveSkill(true, characterInfo.passiveSkill, characterInfo.passiveSkillParams, Work.selectedHelperCharacterID);
					if (Work.eventInfo != null && Work.eventInfo.areaID == Work.decidedAreaID && Work.eventInfo.ID == this.f_helperCharacter.GetInfo().eventID)
					{
						this.SetEventPassiveSkill(this.f_helperCharacter, Work.eventInfo.ID, this.f_helperCharacter.GetInfo().eventPassiveSkills, this.f_helperCharacter.GetInfo().eventPassiveSkillParams, true);
					}
					for (int i = 0; i < this.f_characters.Length; i++)
					{
						this.SetHelperPassiveSkill(false, this.f_characters[i].GetInfo().passiveSkill, this.f_characters[i].GetInfo().passiveSkillParams, this.f_characters[i].GetID());
					}
				}
				float itemAttackUp = 0f;
				// HelperAtkUp parameters from the three selected slots are summed without checking
				// whether the item was used. Example: 0.2 and 0.3 add 0.5 to the base
				// magnification.
				for (int i = 0; i < 3; i++)
				{
					if (Work.selectedItemIDs[i] != -1)
					{
						ItemInfo itemInfo = Data.GetItemInfo(Work.selectedItemIDs[i]);
						if (itemInfo != null && itemInfo.ability == Define.ItemAbility.HelperAtkUp)
						{
							itemAttackUp += itemInfo.parameter;
						}
					}
				}
				this.f_helperCharacter.SetAttackPointMagnification(this.f_helperCharacter.GetOriginAttackPointMagnification() + itemAttackUp);
				CharacterSkillInfo skillInfo = this.f_helperCharacter.GetSkillInfo();
				Define.ActiveSkill activeSkill = skillInfo.activeSkill;
				this.DebugPrint(string.Concat(new object[]
				{
					"    ",
					characterInfo.name,
					"   :   ",
					skillInfo.activeSkill
				}));
				// A Defeat-skill helper borrows a random party member's non-Defeat skill that is
				// useful right now. Heal needs a living damaged member, HealHp a fainted one, and
				// HealAll a living member with a use count above zero. Any other skill always
				// counts as useful. If none is useful, any non-Defeat skill is allowed. If there
				// is none at all, the index is -1 and activeSkill stays Defeat.
				if (this.f_helperCharacter.GetActiveSkill() == Define.ActiveSkill.Defeat)
				{
					List<int> otherSkillIndexes = new List<int>();
					for (int i = 0; i < this.f_characters.Length; i++)
					{
						if (this.f_characters[i].GetActiveSkill() != Define.ActiveSkill.Defeat)
						{
							otherSkillIndexes.Add(i);
						}
					}
					List<int> usableSkillIndexes = new List<int>();
					for (int i = 0; i < otherSkillIndexes.Count; i++)
					{
						if (this.f_characters[otherSkillIndexes[i]].GetActiveSkill() == Define.ActiveSkill.Heal)
						{
							for (int j = 0; j < this.f_characters.Length; j++)
							{
								if (!this.f_characters[j].IsFainted() && this.f_characters[j].GetHitPoint() < this.f_characters[j].GetHitPointMax())
								{
									usableSkillIndexes.Add(otherSkillIndexes[i]);
									break;
								}
							}
						}
						else if (this.f_characters[otherSkillIndexes[i]].GetActiveSkill() == Define.ActiveSkill.HealHp)
						{
							for (int k = 0; k < this.f_characters.Length; k++)
							{
								if (this.f_characters[k].IsFainted())
								{
									usableSkillIndexes.Add(otherSkillIndexes[i]);
									break;
								}
							}
						}
						else if (this.f_characters[otherSkillIndexes[i]].GetActiveSkill() == Define.ActiveSkill.HealAll)
						{
							for (int l = 0; l < this.f_characters.Length; l++)
							{
								if (!this.f_characters[l].IsFainted() && this.f_characters[l].GetActiveSkillUseCount() > 0)
								{
									usableSkillIndexes.Add(otherSkillIndexes[i]);
									break;
								}
							}
						}
						else
						{
							usableSkillIndexes.Add(otherSkillIndexes[i]);
						}
					}
					if (usableSkillIndexes.Count == 0)
					{
						usableSkillIndexes = otherSkillIndexes;
					}
					if (usableSkillIndexes.Count > 0)
					{
						int randomIndex = usableSkillIndexes[UnityEngine.Random.Range(0, usableSkillIndexes.Count)];
						this.f_helperCharacter.SetRandomActiveSkillIndex(randomIndex);
						activeSkill = this.f_characters[randomIndex].GetActiveSkill();
					}
					else
					{
						this.f_helperCharacter.SetRandomActiveSkillIndex(-1);
					}
				}
				Vector3 characterInitPosition = this.f_stage.GetStageConstruct().GetCharacterInitPosition();
				// The camera target defaults to the actor's position and is replaced below when
				// enemies are targeted.
				Vector3 targetPosition = this.f_characters[this.f_actIndex.value].GetPosition();
				if (activeSkill == Define.ActiveSkill.Heal || activeSkill == Define.ActiveSkill.HealHp || activeSkill == Define.ActiveSkill.HealAll)
				{
					targetPosition = characterInitPosition;
					this.f_helperCharacter.Jump(targetPosition.x + 100f, targetPosition.y, -15.5f, BaseCharacter.Direction.Right, 8, false, 0);
				}
				else
				{
					switch (Data.GetActiveSkillInfo(activeSkill).attackRange)
					{
					case Define.AttackRange.Single:
					{
						// Single picks the leftmost enemy that is not fainted. If all are fainted,
						// target index 0 is recorded and the camera target stays on the actor.
						float minX = float.PositiveInfinity;
						int targetIndex = 0;
						for (int m = 0; m < this.f_enemies.Count; m++)
						{
							if (!this.f_enemies[m].IsFainted() && this.f_enemies[m].GetPosition().x < minX)
							{
								targetPosition = this.f_enemies[m].GetPosition();
								minX = targetPosition.x;
								targetIndex = m;
							}
						}
						this.f_helperTargetIndexes.Add(targetIndex);
						break;
					}
					case Define.AttackRange.Multiple:
					{
						// Each pass picks the leftmost enemy not yet chosen, up to
						// HELPER_ATTACK_MULTIPLE_MAX times. The camera aims at the first pick.
						for (int m = 0; m < Game.HELPER_ATTACK_MULTIPLE_MAX; m++)
						{
							float minX = float.PositiveInfinity;
							int targetIndex = -1;
							for (int n = 0; n < this.f_enemies.Count; n++)
							{
								if (!this.f_enemies[n].IsFainted() && this.f_enemies[n].GetPosition().x < minX && !this.f_helperTargetIndexes.Contains(n))
								{
									if (this.f_helperTargetIndexes.Count == 0)
									{
										targetPosition = this.f_enemies[n].GetPosition();
									}
									minX = this.f_enemies[n].GetPosition().x;
									targetIndex = n;
								}
							}
							if (targetIndex != -1)
							{
								this.f_helperTargetIndexes.Add(targetIndex);
							}
						}
						// AllPhysicalUp pads the list to three by repeating it from the start.
						// Example: [4, 1] becomes [4, 1, 4].
						if (activeSkill == Define.ActiveSkill.AllPhysicalUp && this.f_helperTargetIndexes.Count < 3)
						{
							int count = this.f_helperTargetIndexes.Count;
							for (int m = count; m < 3; m++)
							{
								this.f_helperTargetIndexes.Add(this.f_helperTargetIndexes[m - count]);
							}
						}
						break;
					}
					case Define.AttackRange.All:
					{
						// All targets every enemy that is not fainted and aims the camera at the
						// leftmost of them.
						float minX = float.PositiveInfinity;
						for (int m = 0; m < this.f_enemies.Count; m++)
						{
							if (!this.f_enemies[m].IsFainted())
							{
								this.f_helperTargetIndexes.Add(m);
								if (this.f_enemies[m].GetPosition().x < minX)
								{
									targetPosition = this.f_enemies[m].GetPosition();
									minX = targetPosition.x;
								}
							}
						}
						break;
					}
					}
				}
				this.f_helperCharacter.Show();
				this.f_helperCharacter.DisableHitPointGauge();
				Vector3 position = this.f_stage.GetStageCamera().GetPosition();
				float magnification = this.f_stage.GetMagnification();
				// The left viewport edge is read between a zero-duration move to the target and a
				// zero-duration move back to the saved position and magnification. A healer starts
				// 200 units past that edge; any other helper starts 5000 units left of the start
				// position.
				this.f_stage.MoveCamera(targetPosition, 1f, 0, Mathf.InterpolationMode.Linear);
				if (activeSkill == Define.ActiveSkill.Heal || activeSkill == Define.ActiveSkill.HealHp || activeSkill == Define.ActiveSkill.HealAll)
				{
					UnityEngine.Camera cameraOfUnityEngine = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					this.f_helperCharacter.SetPosition(cameraOfUnityEngine.ViewportToWorldPoint(Vector2.zero).x - 200f, characterInitPosition.y, -15.5f);
				}
				else
				{
					this.f_helperCharacter.SetPosition(characterInitPosition.x - 5000f, characterInitPosition.y, -15.5f);
				}
				this.f_stage.MoveCamera(position, magnification, 0, Mathf.InterpolationMode.Linear);
				// Lifting the left camera limit lets the 8-tick pan reach the target. _HelperIn
				// resets the limit before leaving.
				this.f_stage.SetIgnoreLeftLimit();
				this.f_stage.MoveCamera(targetPosition, 1f, 8, Mathf.InterpolationMode.Linear);
				BaseCharacter.OpenSpeedLine(BaseCharacter.SpeedLineSprite.CloseOption.Auto);
				return;
			}
			else if (this.GetPhaseTime() == 8)
			{
				// With no targets, as for a healer, the landing sound plays at timer 8 when the
				// jump lands.
				if (this.f_helperTargetIndexes.Count == 0)
				{
					this.sound.effect.PlayOneShot(Constant.SE_LANDING, 0, 1f, 1f, 0f);
					return;
				}
			}
			else if (this.GetPhaseTime() >= 10 && this.f_helperCharacter.IsIdle())
			{
				this.f_stage.ResetIgnoreLeftLimit();
				this.SetPhase(PHASE_LOAD_HELPER_SECOND, false);
			}
		}
	}
}
