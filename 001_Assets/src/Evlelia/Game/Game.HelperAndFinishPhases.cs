/*
 * Runs a support helper's turn in a battle and the end of a wave or stage, one phase at a time,
 * driven by the phase's elapsed time. At GetPhaseTime() == 0 each phase does its setup; on later
 * times it polls for a condition and then calls SetPhase. The helper path loads resources, plays a
 * cutin, applies the attack or a jump-in entrance, and unloads what it loaded. The finish path
 * loads a win or loss telop, tallies wave results, plays the ending sequence and picks score, next
 * wave, continue or result. Shared state includes f_helperCharacter, f_helperTargetIndexes,
 * f_characters, f_enemies and the resource loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public partial class Game : Task
	{
		/// <summary>
		/// On the first time, the loader is switched to manual progress and loads are queued for
		/// the helper's cutin texture, cutin prefab, miss popup and skill effects. Later times wait
		/// until nothing is loading, restore auto progress and move to PHASE_HELPER.
		/// </summary>
		private void _LoadHelperSecond()
		{
			if (GetPhaseTime() == 0)
			{
				resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
				CharacterInfo info = f_helperCharacter.GetInfo();
				CharacterSkillInfo skillInfo = f_helperCharacter.GetSkillInfo();
				Define.ActiveSkill activeSkill = skillInfo.activeSkill;
				int activeSkillEffectNumber = skillInfo.activeSkillEffectNumber;
				Define.BodyType bodyType = info.bodyType;

				// A Berserk helper borrows the active skill, effect number and body type of the
				// party member at GetRandomActiveSkillIndex; -1 means no member was picked, and
				// the helper's own values are kept.
				if (skillInfo.activeSkill == Define.ActiveSkill.Berserk)
				{
					int randomActiveSkillIndex = f_helperCharacter.GetRandomActiveSkillIndex();
					if (randomActiveSkillIndex != -1)
					{
						activeSkill = f_characters[randomActiveSkillIndex].GetActiveSkill();
						activeSkillEffectNumber = f_characters[randomActiveSkillIndex].GetActiveSkillEffectNumber();
						bodyType = f_characters[randomActiveSkillIndex].GetBodyType();
					}

					// アクティブスキルのエフェクト読み込み
					if (randomActiveSkillIndex != -1)
					{
						// This block takes the effect list of the helper's own skill and the
						// helper's own effect number and body type, and it loads without checking
						// ExistsRsPrefab first.
						ActiveSkillInfo activeSkillInfo = Data.GetActiveSkillInfo(skillInfo.activeSkill);
						for (int i = 0; i < activeSkillInfo.effectPrefixPaths.Length; i++)
						{
							if (!string.IsNullOrEmpty(activeSkillInfo.effectPrefixPaths[i]))
							{
								string text = "AnimPrefabs/" + activeSkillInfo.effectPrefixPaths[i];
								if (activeSkillInfo.effectTypeNumbers[i] == -1)
								{
									resourceLoader.LoadRsPrefab(text, null);
								}
								else
								{
									// Effect numbers start at 1, and 0 or less adds no offset. For
									// example, effect number 3 gives offset 2, so effect type 1
									// becomes suffix 3. A body type with int value 1 then adds
									// "02", because {0:D2} pads (int)bodyType + 1 to two digits.
									int effectNumberOffset = f_helperCharacter.GetActiveSkillEffectNumber() <= 0 ? 0 : f_helperCharacter.GetActiveSkillEffectNumber() - 1;
									text += (activeSkillInfo.effectTypeNumbers[i] + effectNumberOffset);
									resourceLoader.LoadRsPrefab(text + string.Format("{0:D2}", (int)f_helperCharacter.GetBodyType() + 1), null);
									// Body types other than AA also load the "01" variant of the
									// same effect.
									if (f_helperCharacter.GetBodyType() != Define.BodyType.AA)
									{
										resourceLoader.LoadRsPrefab(text + "01", null);
									}
								}
							}
						}
					}
				}

				// カットイン画像のリソースを確認し読み込み
				if (!resource.ExistsRsPrefab("Textures/" + info.cutinFilePath))
				{
					resourceLoader.LoadRsTexture("Textures/" + info.cutinFilePath, null);
				}

				// カットインプレハブのリソースを確認し読み込み
				if (!resource.ExistsRsPrefab("MenuPrefabs/game/game_cutin_player1"))
				{
					resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_cutin_player1", null);
				}

				// 目潰しMISS用の読み込み
				if (activeSkill == Define.ActiveSkill.Item && !resource.ExistsRsPrefab("MenuPrefabs/game/game_damage_miss"))
				{
					// The miss popup is needed only for the Item skill, because only Item hits can
					// miss in _HelperOut.
					resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_damage_miss", null);
				}

				// アクティブスキルのエフェクト
				if (activeSkillEffectNumber != 0)
				{
					// Effects are loaded for the skill actually used, after the Berserk
					// substitution. The whole step is skipped when the effect number is 0. An
					// effectTypeNumbers entry of -1 means the prefix path is the full prefab name
					// with no suffix.
					ActiveSkillInfo activeSkillInfo = Data.GetActiveSkillInfo(activeSkill);
					for (int i = 0; i < activeSkillInfo.effectPrefixPaths.Length; i++)
					{
						if (!string.IsNullOrEmpty(activeSkillInfo.effectPrefixPaths[i]))
						{
							string text = "AnimPrefabs/" + activeSkillInfo.effectPrefixPaths[i];
							if (activeSkillInfo.effectTypeNumbers[i] == -1)
							{
								if (!resource.ExistsRsPrefab(text))
								{
									resourceLoader.LoadRsPrefab(text, null);
								}
							}
							else
							{
								text += (activeSkillInfo.effectTypeNumbers[i] + ((activeSkillEffectNumber <= 0) ? 0 : activeSkillEffectNumber - 1));
								if (!resource.ExistsRsPrefab(text + string.Format("{0:D2}", (int)bodyType + 1)))
								{
									resourceLoader.LoadRsPrefab(text + string.Format("{0:D2}", (int)bodyType + 1), null);
								}
								if (bodyType != Define.BodyType.AA && !resource.ExistsRsPrefab(text + "01"))
								{
									resourceLoader.LoadRsPrefab(text + "01", null);
								}
							}
						}
					}
				}
			}
			else if (!resourceLoader.IsLoading())
			{
				// Auto progress is restored before the phase changes, so the next phases do not
				// stay in manual mode.
				resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
				SetPhase(PHASE_HELPER, false);
			}
		}

		/// <summary>
		/// On the first time, a helper with no targets only plays its own cutin; otherwise the
		/// support skill cutin plays. All HP gauges are hidden for the cutin. Later times wait
		/// until the cutin has stopped and the helper is idle, then move to PHASE_HELPER_OUT.
		/// </summary>
		private void _Helper()
		{
			if (GetPhaseTime() == 0)
			{
				if (f_helperTargetIndexes.Count == 0)
				{
					// カットインタイム
					f_helperCharacter.Cutin();
				}
				else
				{
					// スキルカットイン演出再生
					var effect = f_helperCharacter.GetSkillInfo().activeSkill;
					if (effect == Define.ActiveSkill.Berserk)
					{
						var index = f_helperCharacter.GetRandomActiveSkillIndex();
						if (index != -1)
						{
							effect = f_characters[index].GetActiveSkill();
						}
					}
					// Target indexes can repeat when one enemy is hit more than once, so the list
					// is made unique. For example, indexes [2, 2, 0] become enemies 2 and 0. For
					// skills whose range is All, the list stays empty.
					List<BaseCharacter> targets = new List<BaseCharacter>();
					if (Data.GetActiveSkillInfo(effect).attackRange != Define.AttackRange.All)
					{
						for (int i = 0; i < f_helperTargetIndexes.Count; ++i)
						{
							if (!targets.Contains(f_enemies[f_helperTargetIndexes[i]]))
							{
								targets.Add(f_enemies[f_helperTargetIndexes[i]]);
							}
						}
					}
					BaseCharacter.GetSkillCutin().Play(SkillCutin.Mode.SupportSkill, SkillCutin.OffenseType.Friend, new List<BaseCharacter>() { f_helperCharacter }, targets, 0);
				}

				// ヒットポイントゲージを非表示にする
				for (int i = 0; i < f_characters.Length; i++)
				{
					f_characters[i].DisableHitPointGauge();
				}
				for (int i = 0; i < f_enemies.Count; i++)
				{
					f_enemies[i].DisableHitPointGauge();
				}
			}
			else if (!BaseCharacter.GetSkillCutin().IsPlaying() && f_helperCharacter.IsIdle())
			{
				// 終了
				SetPhase(PHASE_HELPER_OUT, false);
			}
		}

		/// <summary>
		/// On the first time, this phase either starts the helper's jump-in (no targets) or applies
		/// every hit of the skill to each target. It then shows the HP gauges again and unloads
		/// resources that _LoadHelperSecond loaded and nothing else still needs. Later times wait
		/// for the entrance or the hit reactions to end, then the helper exits.
		/// </summary>
		private void _HelperOut()
		{
			// カットイン演出が終わったらアニメーションを行う
			if (GetPhaseTime() == 0)
			{
				// 各種情報を格納
				CharacterInfo info = f_helperCharacter.GetInfo();
				CharacterSkillInfo skillInfo = f_helperCharacter.GetSkillInfo();
				Define.ActiveSkill activeSkill = f_helperCharacter.GetSkillInfo().activeSkill;
				CryptArray<CryptInt, int> activeSkillParams = skillInfo.activeSkillParams;
				int activeSkillEffectNumber = skillInfo.activeSkillEffectNumber;

				// 狂化スキルだった場合ランダムで選んだキャラクターのスキルステータスに変更する
				if (skillInfo.activeSkill == Define.ActiveSkill.Berserk)
				{
					// The borrowed skill's params and effect number replace the helper's own, so
					// hit counts, chances and effect unloading all follow the substituted skill.
					int randomActiveSkillIndex = f_helperCharacter.GetRandomActiveSkillIndex();
					if (randomActiveSkillIndex != -1)
					{
						activeSkill = f_characters[randomActiveSkillIndex].GetActiveSkill();
						activeSkillParams = f_characters[randomActiveSkillIndex].GetSkillInfo().activeSkillParams;
						activeSkillEffectNumber = f_characters[randomActiveSkillIndex].GetSkillInfo().activeSkillEffectNumber;
					}
				}

				if (f_helperTargetIndexes.Count == 0)
				{
					// The jump starts 300 units left of the world x of the camera's viewport
					// origin, at the height of the stage's character start position.
					sound.effect.PlayOneShot(Constant.SE_JUMP);
					UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					UnityEngine.Vector3 position = f_stage.GetStageConstruct().GetCharacterInitPosition();
					f_helperCharacter.Jump(camera.ViewportToWorldPoint(UnityEngine.Vector2.zero).x - 300,
						position.y, -15.5f, BaseCharacter.Direction.Right, 8, false);
				}
				else
				{
					//エフェクト
					Vector2 effectPosition = new Vector2();
					//アクティブスキル使用
					var activeSkillInfo = Data.GetActiveSkillInfo(activeSkill);

					// A numAttack of -1 means the hit count is taken from param 0. The Item skill
					// always takes its hit count from param 1.
					int attackCount = activeSkillInfo.numAttack;
					if (attackCount == -1) attackCount = activeSkillParams[0];
					if (activeSkill == Define.ActiveSkill.Item) attackCount = activeSkillParams[1];

					// This counter is declared outside the target loop, so it keeps growing across
					// targets and is never reset within this phase.
					int differentialDelayTime = 0;
					for (int i = 0; i < f_helperTargetIndexes.Count; i++)
					{
						Enemy enemy = f_enemies[f_helperTargetIndexes[i]];
						bool critical = false;
						bool isDamage = false;

						// The target's defense is set to 0 only while its hits are applied, and it
						// is restored after the hit loop.
						if (f_helperCharacter.IsDefensePointIgnore())
						{
							enemy.SetDefensePoint(0);
						}

						int changeAccuracy = 0;
						for (int a = 0; a < attackCount; a++)
						{
							critical = false;
							// Each hit of a multi-hit attack is delayed one step more than the
							// previous one. For example, hit index 2 waits 2 ×
							// DELAY_TIME_DAMAGE_POINT.
							int DelayTime = a * BaseCharacter.DELAY_TIME_DAMAGE_POINT;
							bool result = true;
							// For single-hit skills, a later target whose index also appears
							// elsewhere in the list raises the shared counter and uses it as the
							// delay. For example, indexes [4, 4] give the second entry a delay of
							// 1 × DELAY_TIME_DAMAGE_POINT, so its damage number shows after the
							// first. Because the counter persists, later targets keep the delay
							// reached so far.
							if (i > 0 && attackCount == 1)
							{
								for (int j = 0; j < f_helperTargetIndexes.Count; j++)
								{
									if (i != j)
									{
										if (f_helperTargetIndexes[i] == f_helperTargetIndexes[j])
										{
											differentialDelayTime++;
											break;
										}
									}
								}
								if (differentialDelayTime > 0)
								{
									DelayTime = differentialDelayTime * BaseCharacter.DELAY_TIME_DAMAGE_POINT;
								}
							}

							if (activeSkill == Define.ActiveSkill.Item)
							{
								// The number of misses so far is a - changeAccuracy. Once misses
								// reach params[1] - params[2], every remaining hit lands; before
								// that, a hit lands on a params[0] percent roll. For example, with
								// 3 hits and params[2] = 1, two misses force the third hit to
								// land.
								if (activeSkillParams[1] - a + changeAccuracy <= activeSkillParams[2] || UnityEngine.Random.Range(0, 100) < activeSkillParams[0])
								{
									changeAccuracy++;
								}
								else
								{
									result = false;
									effectPosition.Set(enemy.GetPosition().x, enemy.GetPosition().y);
									enemy.PlayNumberSprite(BaseCharacter.NumberSprite.Type.Miss, 0, DelayTime);
								}
							}
							// The helper defeat count goes up when Damage returns true. isDamage
							// keeps the result of the last hit that landed, and it stays false
							// when no hit landed.
							if (result)
							{
								// ダメージを与える
								if (isDamage = enemy.Damage(enemy.CalcDamage(f_helperCharacter.GetAttribute(),
																			f_helperCharacter.GetAttackPointOfDefault(),
																			f_helperCharacter.GetCriticalProbability(false),
																			activeSkillInfo.power,
																			f_helperCharacter.GetAttackPointMagnification(),
																			ref critical,
																			f_helperCharacter.GetPassiveSkillTargetTypeInfos()),
																			null,
																			enemy.GetPosition(),
																			enemy.GetPosition(),
																			critical,
																			true, ref effectPosition,
																			f_helperCharacter.GetDamageSoundName(critical), DelayTime))
								{
									f_numHelperDefeat.value++;
								}
							}
						}

						// 防御ポイントを元に戻す
						if (f_helperCharacter.IsDefensePointIgnore())
						{
							enemy.ResetDefensePoint();
						}

						// Status effects are rolled only when the last landed hit did not return
						// true from Damage, or when no hit landed.
						if (!isDamage)
						{
							// EnemyCountDown takes effect prefix 1 and LoadPlayerRecover takes
							// prefix 2. The disable turn count is params[1], and the chance is
							// params[0] percent.
							if (activeSkill == Define.ActiveSkill.EnemyCountDown ||
								activeSkill == Define.ActiveSkill.LoadPlayerRecover)
							{
								string prefix = string.Empty;
								if (activeSkill == Define.ActiveSkill.EnemyCountDown)
								{
									prefix = activeSkillInfo.effectPrefixPaths[1];
								}
								else
								{
									prefix = activeSkillInfo.effectPrefixPaths[2];
								}
								// 継続ターン無しかつ、防御力がゼロより大きい時のみ判定(防御力0は無敵を示す)
								if (enemy.GetDisableTurn() <= 0 && enemy.GetAttackPointOfDefault() > 0 &&
									UnityEngine.Random.Range(0, 100) < activeSkillParams[0])
								{
									enemy.SetDisableTurn(activeSkillParams[1], prefix);
								}
							}
							else if (activeSkill == Define.ActiveSkill.EnemyConfuse)
							{
								// 混乱ターン無しかつ、防御力がゼロより大きい時のみ判定(防御力0は無敵を示す)
								if (enemy.GetConfuseTurn() < 0 && enemy.GetAttackPointOfDefault() > 0 &&
									UnityEngine.Random.Range(0, 100) < activeSkillParams[0])
								{
									enemy.SetConfusion(activeSkillParams[1], activeSkillParams[2], activeSkillParams[3]);
								}
							}
						}
					}
				}

				// ヒットポイントゲージを表示する
				bool hasHelper = false;
				// If any party member has the skill that was used, the miss popup stays loaded.
				// The unload check below tests the helper's own skill, not the substituted one.
				bool hasskill = false;
				for (int i = 0; i < f_characters.Length; i++)
				{
					f_characters[i].EnableHitPointGauge();
					if (f_characters[i].GetID() == Work.selectedHelperCharacterID)
					{
						hasHelper = true;
					}
					if (f_characters[i].GetActiveSkill() == activeSkill)
					{
						hasskill = true;
					}
				}
				for (int i = 0; i < f_enemies.Count; i++)
				{
					f_enemies[i].EnableHitPointGauge();
				}

				// キャラアニメ
				if (!hasHelper)
				{
					// For the area ID compared here, or for stages with splash line objects, the
					// boat-stage sprite collection is unloaded when info defines one; otherwise
					// the normal game sprite collection is unloaded.
					if (Work.decidedAreaID == 13104011 || f_stage.GetStageConstruct().GetSplashLineObjects().Count > 0)
					{
						if (!string.IsNullOrEmpty(info.gameBoatStageFilePath))
						{
							resource.UnloadRsSpriteCollection("SpriteCollections/" + info.gameBoatStageFilePath);
						}
						else
						{
							resource.UnloadRsSpriteCollection("SpriteCollections/" + info.gameFilePath);
						}
					}
					else
					{
						resource.UnloadRsSpriteCollection("SpriteCollections/" + info.gameFilePath);
					}
				}

				// 目潰しMISS用の破棄
				if (!hasskill && skillInfo.activeSkill == Define.ActiveSkill.Item)
				{
					resource.UnloadRsPrefab("MenuPrefabs/game/game_damage_miss");
				}

				// カットイン画像の破棄
				resource.UnloadRsTexture("Textures/" + info.cutinFilePath);

				// カットインプレハブの破棄
				resource.UnloadRsPrefab("MenuPrefabs/game/game_cutin_player1");

				// アクティブスキルのエフェクト
				if (activeSkillEffectNumber != 0)
				{
					// Each effect is unloaded unless something still shows it. That is the case
					// when a disabled enemy's effect path matches it, when any enemy is confused
					// and it is the confuse effect, or when a party member's passive skill uses
					// it. The comparison uses the base path, before any number suffix is added.
					ActiveSkillInfo activeSkillInfo = Data.GetActiveSkillInfo(activeSkill);
					for (int i = 0; i < activeSkillInfo.effectPrefixPaths.Length; i++)
					{
						if (!string.IsNullOrEmpty(activeSkillInfo.effectPrefixPaths[i]))
						{
							string text = "AnimPrefabs/" + activeSkillInfo.effectPrefixPaths[i];
							bool isUnloadEffect = true;
							for (int j = 0; j < f_enemies.Count; j++)
							{
								// 敵がディセーブル状態かつ、ディセーブルエフェクトと一致していたらUnloadしない
								if (f_enemies[j].GetDisableTurn() > 0 && text == f_enemies[j].GetDisableEffectPath())
								{
									isUnloadEffect = false;
									break;
								}
								if (f_enemies[j].GetConfuseTurn() >= 0 && text == "AnimPrefabs/game/eff_debuff_confuse1")
								{
									isUnloadEffect = false;
									break;
								}
							}
							for (int j = 0; j < f_characters.Length; j++)
							{
								if (f_characters[j].GetPassiveSkill() == Define.PassiveSkill.HighEnemyFainting && text == "AnimPrefabs/game_skill/skill_26101101")
								{
									isUnloadEffect = false;
									break;
								}
								if (f_characters[j].GetPassiveSkill() == Define.PassiveSkill.EnemyAilmentRecover && text == "AnimPrefabs/game/eff_debuff_confuse1")
								{
									isUnloadEffect = false;
									break;
								}
							}
							if (isUnloadEffect)
							{
								if (activeSkillInfo.effectTypeNumbers[i] == -1)
								{
									resource.UnloadRsPrefab(text);
								}
								else
								{
									text += (activeSkillInfo.effectTypeNumbers[i] + (activeSkillEffectNumber <= 0 ? 0 : activeSkillEffectNumber - 1));
									// The body type suffix here comes from the helper's own
									// info.bodyType.
									resource.UnloadRsPrefab(text + string.Format("{0:D2}", (int)info.bodyType + 1));
									if (info.bodyType != Define.BodyType.AA)
									{
										resource.UnloadRsPrefab(text + "01");
									}
								}
							}
						}
					}
				}
			}
			else
			{
				//出現待機
				if (f_helperTargetIndexes.Count == 0 && GetPhaseTime() < 20) return;

				//攻撃終了待ち
				for (int i = 0; i < f_helperTargetIndexes.Count; i++)
				{
					// With targets, the phase waits until every target is idle and none is still
					// showing damage numbers.
					if (!f_enemies[f_helperTargetIndexes[i]].IsIdle() || f_enemies[f_helperTargetIndexes[i]].IsDamageNumberPlaying()) return;
				}
				//出現終了待ち
				if (f_helperTargetIndexes.Count == 0 && !f_helperCharacter.IsIdle()) return;

				//ギミック有効化
				f_stage.GetStageConstruct().EnableGimmick();

				//退場
				f_helperCharacter.Exit();
				// The helper reference is cleared here, so code that runs after this must not use
				// f_helperCharacter.
				f_helperCharacter = null;
				if (CheckFinish())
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
		/// A win with another wave left skips loading and goes straight to PHASE_FINISH. A final
		/// win loads the finish telop, and a loss loads the failed telop. Either load is then
		/// waited on in manual progress mode.
		/// </summary>
		private void _LoadFinish()
		{
			if (GetPhaseTime() == 0)
			{
				f_gameMenu.HideItem();
				if (f_resultCode == Game.ResultCode.Win)
				{
					if (!f_stage.ExistsNextWave())
					{
						resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
						resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_telop_finish", null);
					}
					else
					{
						SetPhase(PHASE_FINISH);
					}
				}
				else
				{
					resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
					resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_telop_failed", null);
				}
			}
			else if (!resourceLoader.IsLoading())
			{
				resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
				SetPhase(PHASE_FINISH);
			}
		}

		private void _Finish()
		{
			if (GetPhaseTime() == 0)
			{
				f_finished = false;
				// isLive stays true only when every character is fainted. number keeps the first
				// non-fainted character, replaced by any later non-fainted one that IsShot. For
				// example, [alive, fainted, alive and shot] gives 2.
				bool isLive = true;
				int number = -1;
				for (int i = 0; i < f_characters.Length; i++)
				{
					if (!f_characters[i].IsFainted())
					{
						isLive = false;
						if (number == -1 || f_characters[i].IsShot())
						{
							number = i;
						}
					}
					// The berserk turn count is lowered for every character, fainted ones
					// included.
					f_characters[i].SubBerserkTurn();
				}
				// When all characters are fainted the stage zooms out. Otherwise the camera moves
				// to the acting character, or to number if that character is fainted. Both take 10
				// ticks when another wave follows and 15 ticks otherwise.
				if (isLive)
				{
					f_stage.Zoom(1, f_stage.ExistsNextWave() ? 10 : 15);
				}
				else
				{
					f_stage.MoveCamera(f_characters[f_characters[f_actIndex.value].IsFainted() ? number : f_actIndex.value].GetPosition(), 1, f_stage.ExistsNextWave() ? 10 : 15, Mathf.InterpolationMode.Linear);
				}
				// チュートリアル進行用音声再生
				if (Work.serverSaveData.IsPlayableTutorialID(1))
				{
					if (f_tutorialPhaseNo == 8)
					{
						Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_03);
					}
					else if (f_tutorialPhaseNo == 11)
					{
						Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_06);
					}
					else if (f_tutorialPhaseNo == 14)
					{
						Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_03);
					}
				}
				else if (Work.serverSaveData.IsPlayableTutorialID(31))
				{
					if (f_tutorialPhaseNo == 3)
					{
						Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_03);
					}
				}

				// 敵討伐リザルト情報解析
				f_numWaveTargetKill = 0;
				f_numWaveOneHitKOEnemy = 0;
				f_numWaveDamage = 0;
				int defeatCount = 0;
				for (int i = 0; i < f_enemies.Count; i++)
				{
					// 全滅チェック
					if (f_enemies[i].IsFainted())
					{
						// A fainted enemy counts as a kill, and a boss kill is also counted. It
						// counts as a one-hit KO when it suffered damage at most once. Total
						// damage adds up over all enemies, fainted or not.
						defeatCount++;
						// 敵討伐数を保存
						f_numTargetKill.value = f_numTargetKill.value + 1;
						if (f_enemies[i].IsBoss())
						{
							// ボス討伐数を保存
							f_numBossKill.value = f_numBossKill.value + 1;
						}
						// 敵一撃KOの保存
						if (f_enemies[i].GetNumOfSufferDamage() <= 1)
						{
							f_numOneHitKOEnemy.value++;
						}
					}
					// ダメージ量の保存
					f_numTotalDamage.value += f_enemies[i].GetTotalDamagePoint();
				}
				// ダメージ数集計
				if (GetClearType() == Define.GameClearType.DefeatNumber)
				{
					// The cleanup count applies only when every enemy is fainted. The turns left
					// are added, so a limit of 5 at turn 3 adds 2, and a clear within 1 turn also
					// counts as a one-shot clear.
					if (defeatCount == f_enemies.Count)
					{
						f_numWaveCleanUp.value++;
						f_numTurnRemainder.value += (f_numTurnLimit.value - GetNumOfTurn());
						if (GetNumOfTurn() <= 1)
						{
							f_numOneShotClear.value++;
						}
					}
					// Each character's wave damage is summed and then reset for the next wave. A
					// sum of 0 counts as a no-damage clear, and each non-fainted character adds
					// one survivor.
					int numWaveDamage = 0;
					for (int i = 0; i < f_characters.Length; i++)
					{
						numWaveDamage += f_characters[i].GetWaveDamagePoint();
						f_characters[i].ResetWaveDamagePoint();
						// ウェーブ内生存者
						if (!f_characters[i].IsFainted())
						{
							f_numWaveSurvive.value++;
						}
					}
					if (numWaveDamage == 0)
					{
						f_numNoDamageClear.value++;
					}
				}
				if (f_numPlayerBound.value > 0)
				{
					// f_numBounds is a histogram indexed by bound count minus one. For example, 3
					// bounds increments f_numBounds[2]. The count is then reset for the next wave.
					f_numBounds[f_numPlayerBound.value - 1] += 1;
				}
				f_numPlayerBound.value = 0;
			}
			if (f_resultCode == Game.ResultCode.Win)
			{
				if (GetPhaseTime() == 0)
				{
					// The wave counter is incremented only on the first time of a win.
					f_waveCount++;
				}
				if (f_stage.ExistsNextWave())
				{
					if (GetPhaseTime() == 0)
					{
						if (GetClearType() == Define.GameClearType.DefeatNumber)
						{
							f_gameMenu.OpenScore();
							f_gameMenu.SetThrowLimit(f_numTurnLimit.value - GetNumOfTurn(), true);
						}
					}
					else if (GetPhaseTime() > 10)
					{
						// Types other than DefeatNumber move to PHASE_SCROLL_NEXT once 10 ticks
						// have passed. DefeatNumber waits for the score display to finish and goes
						// through PHASE_SCORE_CALC first.
						if (GetClearType() != Define.GameClearType.DefeatNumber || (GetClearType() == Define.GameClearType.DefeatNumber && f_gameMenu.IsScoreFinished()))
						{
							if (GetClearType() == Define.GameClearType.DefeatNumber)
							{
								SetPhase(PHASE_SCORE_CALC, false);
							}
							else
							{
								SetPhase(PHASE_SCROLL_NEXT, false);
							}
						}
					}
				}
				else
				{
					if (GetPhaseTime() == 0)
					{
						// ボイスフラグを初期化
						f_voicePlayed = false;
						// -1 marks that the finish voice has not yet been seen to stop.
						f_voiceStopTime = -1;
						// 終了フラグ
						f_finished = true;
					}
					else if (GetPhaseTime() == 10)
					{
						sound.stream.Stop(Sound.Stream.Channel.B, 0.5f, SoundObject.FadeMode.OutStop);
						sound.effect.Play(Constant.SE_FINISH, 0, false, 0, 1, 1, 0, Sound.Effect.Channel.F);
						Work.voice.gameMenu.Play(Voice.GameMenu.Finish);
						f_animationSprites[0].SetData("AnimPrefabs/game/eff_telop_finish");
						f_animationSprites[0].Show();
						f_animationSprites[0].PlayAnimation("Open");
						for (int i = 0; i < f_characters.Length; i++)
						{
							if (!f_characters[i].IsFainted())
							{
								f_characters[i].PlayMotion(BaseCharacter.MotionType.Win);
							}
						}
					}
					else if (GetPhaseTime() == 55)
					{
						// ジングル再生
						sound.effect.Play(Constant.JINGLE_WIN, 0, false, 0, 1, 1, 0, Sound.Effect.Channel.F);
					}
					else if (GetPhaseTime() == 80)
					{
						f_animationSprites[0].PlayAnimation("Close");
					}
					else if (GetPhaseTime() > 110 && f_voicePlayed && !sound.effect.IsPlaying(Sound.Effect.Channel.F))
					{
						// The phase leaves only after tick 110, once the win voice has been
						// started and channel F is silent. The tutorial with ID 1 goes to result
						// creation, and all other cases go to connect end.
						f_animationSprites[0].Hide();
						resource.UnloadRsPrefab("AnimPrefabs/game/eff_telop_finish");
						if (!Work.serverSaveData.IsPlayableTutorialID(1))
						{
							FadeOutResult(PHASE_CONNECT_END);
						}
						else
						{
							FadeOutResult(PHASE_RESULT_CREATE);
						}
					}
					// f_voiceStopTime is set once, on the first tick after 10 when no game menu
					// voice is playing. Thirty ticks later, Win1 or Win2 plays with equal chance.
					// For example, a stop at tick 40 plays the win voice at tick 70.
					if (f_voiceStopTime != -1)
					{
						// ボイス停止から一定時間後に勝利ボイス再生
						if (GetPhaseTime() >= f_voiceStopTime + 30 && !f_voicePlayed)
						{
							f_voicePlayed = true;
							if (UnityEngine.Random.Range(0, 100) < 50)
							{
								Work.voice.gameMenu.Play(Voice.GameMenu.Win1);
							}
							else
							{
								Work.voice.gameMenu.Play(Voice.GameMenu.Win2);
							}
						}
					}
					else if (GetPhaseTime() > 10 && !Work.voice.gameMenu.IsPlaying())
					{
						f_voiceStopTime = GetPhaseTime();
					}
				}
			}
			else
			{
				// When a continue is still possible (turns remain, or the clear type is not
				// DefeatNumber), the stream is only muted so it can be brought back. Otherwise it
				// is stopped.
				if (GetPhaseTime() == 0)
				{
					if (f_numTurnLimit.value - GetNumOfTurn() > 0 || GetClearType() != Define.GameClearType.DefeatNumber)
					{
						sound.stream.SetVolume(Sound.Stream.Channel.B, 0, 0.5f);
					}
					else
					{
						sound.stream.Stop(Sound.Stream.Channel.B, 0.5f, SoundObject.FadeMode.OutStop);
					}
				}
				else if (GetPhaseTime() == 10)
				{
					sound.effect.Play(Constant.SE_FINISH, 0, false, 0, 1, 1, 0, Sound.Effect.Channel.F);
					if (UnityEngine.Random.Range(0, 100) < 50)
					{
						Work.voice.gameMenu.Play(Voice.GameMenu.Lose1);
					}
					else
					{
						Work.voice.gameMenu.Play(Voice.GameMenu.Lose2);
					}
					f_animationSprites[0].SetData("AnimPrefabs/game/eff_telop_failed");
					f_animationSprites[0].Show();
					f_animationSprites[0].PlayAnimation("Open");
					for (int i = 0; i < f_characters.Length; i++)
					{
						if (!f_characters[i].IsFainted())
						{
							f_characters[i].PlayMotion(BaseCharacter.MotionType.Lose);
						}
					}
				}
				else if (GetPhaseTime() == 55)
				{
					// ジングル再生
					sound.effect.Play(Constant.JINGLE_LOSE, 0, false, 0, 1, 1, 0, Sound.Effect.Channel.F);
				}
				else if (GetPhaseTime() == 80)
				{
					f_animationSprites[0].PlayAnimation("Close");
				}
				else if (GetPhaseTime() > 55 && !sound.effect.IsPlaying(Sound.Effect.Channel.F))
				{
					if (sound.stream.GetVolume(Sound.Stream.Channel.B) == 0)
					{
						if (f_numTurnLimit.value - GetNumOfTurn() > 0 || GetClearType() != Define.GameClearType.DefeatNumber)
						{
							sound.stream.SetVolume(Sound.Stream.Channel.B, 1, 0.5f);
						}
					}
					if (GetPhaseTime() > 110)
					{
						f_animationSprites[0].Hide();
						resource.UnloadRsPrefab("AnimPrefabs/game/eff_telop_failed");
						if (Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31))
						{
							SetPhase(PHASE_TUTORIAL_CONTINUE);
						}
						else if (f_numTurnLimit.value - GetNumOfTurn() > 0 || GetClearType() != Define.GameClearType.DefeatNumber)
						{
							// The continue count goes up by one but is capped at the number of
							// retry entries. For example, with 3 entries it stays at 3.
							List<RetryInfo> retryInfoList = Data.GetRetryInfoList();
							f_numContinue.value = f_numContinue.value + 1;
							if (f_numContinue.value > retryInfoList.Count)
							{
								f_numContinue.value = retryInfoList.Count;
							}
							SetPhase(PHASE_LOAD_CONTINUE);
						}
						else
						{
							FadeOutResult(PHASE_CONNECT_END);
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows the total score on the game menu on the first time, then waits for the score
		/// display to finish before moving to PHASE_SCROLL_NEXT.
		/// </summary>
		private void _ScoreCalc()
		{
			if (GetPhaseTime() == 0)
			{
				f_gameMenu.SetScore(GetNumOfTotalScore(true));
			}
			else
			{
				if (f_gameMenu.IsScoreFinished())
				{
					SetPhase(PHASE_SCROLL_NEXT);
				}
			}
		}
	}
}
