/*
 * Runs the per-frame handlers for a playable character's normal shot, skill cut-in, cut-in shot
 * and active skill phases. Each handler is called once per frame and branches on the frame count
 * since its phase began: it does setup at frame 0 and polls for completion on later frames. Both
 * shot handlers wait for the animator to raise the throw parameter before launching the weapon
 * sprite, so the motion decides when the weapon is released. The cut-in handler picks voice lines
 * and damage targets and plays the cut-in. When the cut-in stops, it unloads the cut-in resources
 * and moves on to the skill or combination-skill phase. The skill handler looks up a per-skill
 * method by reflection and calls it every frame until that method sets f_skillFinished, then tears
 * down effects and returns to idle; the stamina recovery routine follows that frame-by-frame
 * pattern.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Evlelia
{
	public partial class GameCharacter : BaseCharacter
	{
		/// <summary>
		/// Drives one frame of a normal shot. A phaseTime of -1 is a sentinel meaning "read the
		/// current phase frame"; callers may pass an explicit frame instead. State carries across
		/// frames in f_attackStarted, f_collideElapsedTime and the weapon sprite.
		/// </summary>
		private void _Shot(int phaseTime=-1)
		{
			if(phaseTime == -1)
			{
				phaseTime = GetPhaseTime();
			}

			// Frame 0 clears hits, attack order and the collide timer so nothing from an earlier
			// shot leaks in. It also resets the weapon parent scale to unmirrored, because the
			// failed-attack branch below flips it to -1 on x.
			if(phaseTime == 0)
			{
				f_attackOrder = -1;
				f_collideElapsedTime = 0;
				f_attackStarted = false;
				f_damageObjects.Clear();
				f_hitPointSprite.Hide();
				f_weaponSprite.GetParent().transform.localScale = Vector3.one;
				f_weaponSprite.EnableCollider();
				PlayMotion(f_weaponInfo.motionType, false, MotionType.None);
				// The attack voice plays only when the current phase is PHASE_SHOT, so other
				// phases that reuse this handler start silently.
				if(GetPhase() == PHASE_SHOT)
				{
					Work.voice.game.Play(f_index, UnityEngine.Random.Range(0, 100) < 50 ? Voice.Game.Attack21 : Voice.Game.Attack22);
				}

				SetTrigger(true);
			}

			// Polls the animator parameters every frame until the motion raises the throw
			// parameter. Resetting that parameter at once keeps the launch from firing a second
			// time.
			if(!f_attackStarted)
			{
				string[] animNames = f_animPlayer.GetParameters();
				if(animNames != null)
				{
					for(int i = 0; i < animNames.Length; i++)
					{
						if(animNames[i] == PARAM_NAME_ATTACK_THROW)
						{
							f_attackStarted = true;
							f_animPlayer.ResetParameter(animNames[i]);

							if(!string.IsNullOrEmpty(f_weaponInfo.attackSoundName))
							{
								sound.effect.PlayOneShot(f_weaponInfo.attackSoundName, 0, 1.0f, 1.0f, 0.0f);
							}

							// A false f_attackSuccess marks a failed attack. The emote effect
							// plays, the target comes from passive skill params 3 and 2, and the
							// weapon is mirrored.
							if(!f_attackSuccess.value)
							{
								f_effectSprites[9].SetData("AnimPrefabs/game/eff_emote1");
								f_effectSprites[9].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
								f_effectSprites[9].SetPosition(f_sprite.GetGameObject("null_eff2").transform.position);
								f_effectSprites[9].Show();
							}

							f_weaponSprite.Show();

							f_weaponSprite.ResetPosition();

							// 射出する方向と角速度を計算する.
							f_weaponSprite.SetPosition(0.0f, 0.0f, -1.0f);
							switch(f_trajectoryType)
							{
							// Thrown is a timed linear move to a fixed point. Example: a distance
							// of (600, 300) with attack range 1.5 gives target (900, 450) and
							// rotation atan2(450, 900) ≈ 26.6°. With shotSpeed 30 the move lasts
							// 900 / 30 = 30 frames, because only the x distance sets the duration.
							case Define.TrajectoryType.Thrown:
								if(f_attackSuccess.value)
								{
									f_targetPosition.x = f_info.weaponDistanceX;
									f_targetPosition.y = f_info.weaponDistanceY;
								}
								else
								{
									f_targetPosition.x = GetPassiveSkillParams()[3];
									f_targetPosition.y = GetPassiveSkillParams()[2];
									f_weaponSprite.GetParent().transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
								}
								f_targetPosition *= f_attackRange.value;
								float angle = Mathf.Atan2(f_targetPosition.y, f_targetPosition.x) * Mathf.Rad2Deg;
								f_weaponSprite.SetRotation(0.0f, 0.0f, angle);
								f_weaponSprite.MovePosition(f_targetPosition.x, f_targetPosition.y, -1.0f, (int)(f_targetPosition.x / f_weaponInfo.shotSpeed), Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None);
								break;
							// Straight turns the scaled distance into a velocity and hands it to
							// the weapon sprite, which then moves on its own. In the failed branch
							// x is negated as well as the parent being mirrored.
							case Define.TrajectoryType.Straight:
								if(f_attackSuccess.value)
								{
									f_velocity.x = f_info.weaponDistanceX;
									f_velocity.y = f_info.weaponDistanceY;
								}
								else
								{
									f_velocity.x = -GetPassiveSkillParams()[3];
									f_velocity.y = GetPassiveSkillParams()[2];
									f_weaponSprite.GetParent().transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
								}
								f_velocity.z = 0.0f;
								f_velocity *= f_attackRange.value;
								f_weaponSprite.Shot(f_velocity);
								break;
							// Homing multiplies only the x distance by attack range; y and
							// shotSpeed are passed as they stand.
							case Define.TrajectoryType.Homing:
								float targetX = 0.0f;
								float targetY = 0.0f;
								if(f_attackSuccess.value)
								{
									targetX = f_info.weaponDistanceX;
									targetY = f_info.weaponDistanceY;
								}
								else
								{
									targetX = GetPassiveSkillParams()[3];
									targetY = GetPassiveSkillParams()[2];
									f_weaponSprite.GetParent().transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
								}
								f_weaponSprite.Shot(targetX * f_attackRange.value, targetY, f_weaponInfo.shotSpeed);
								break;
							}

							f_effectSprites[0].Show();
							f_effectSprites[0].PlayAnimation("Open");
							// Set after launch, so the failed-attack path covers this one throw
							// until the flag is cleared again.
							f_attackSuccess.value = true;

							// Stops scanning parameters once the throw has been handled.
							break;
						}
					}
				}
			}

			// After launch the camera follows the weapon, except for the two beam_ufo weapon
			// types.
			if(f_attackStarted)
			{
				if(f_weaponInfo.type != Define.WeaponType.beam_ufo_1
				&& f_weaponInfo.type != Define.WeaponType.beam_ufo_2)
				{
					FocusStageCamera(GetPositionOfWeapon());
				}

				// IsShot true means the weapon is still in flight, and hits are dispatched every
				// frame. Enemy colliders are recognised by the name prefix and get the
				// one-argument CollideObject. Any other collider also receives its own game
				// object. For atari weapons with damageEffectForced, it additionally gets a damage
				// effect and sound at the hit point.
				if(f_weaponSprite.IsShot())
				{
					// 攻撃命中時.
					List<GameWeaponSprite.CollideInfo> infos = f_weaponSprite.GetHitCollideInfos();
					for(int i = 0; i < infos.Count; i++)
					{
						Vector2 point = infos[i].point;
						if(infos[i].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME))
						{
							CollisionEvent ce = infos[i].collider.gameObject.GetComponent<CollisionEvent>();
							if(ce != null)
							{
								ce.CollideObject(f_weaponSprite.GetGameObject());
							}
						}
						else
						{
							CollisionEvent ce = infos[i].collider.gameObject.GetComponent<CollisionEvent>();
							if(ce != null)
							{
								ce.CollideObject(f_weaponSprite.GetGameObject(), null, infos[i].collider.gameObject);
							}
							if(f_info.weaponProperty == Define.WeaponProperty.atari && f_weaponInfo.damageEffectForced)
							{
								AddDamageEffect(point, Define.WeaponType.invalid, f_weaponSprite);
								if(!string.IsNullOrEmpty(f_weaponInfo.targetDamageSoundName))
								{
									sound.effect.PlayOneShot(f_weaponInfo.targetDamageSoundName, 0, 1.0f, 1.0f, 0.0f);
								}
							}
						}

						// cfbullet_shei_get adds a 400×400 area hit. Example: a weapon at (1000,
						// 300) with collider half-height 50 gives point (800, 450), raised to 650
						// when the hit collider's name ends in the ground name. Every direct-hit
						// collider goes into the exclusion list. The break limits area damage to
						// one per frame.
						if(f_info.weaponType == Define.WeaponType.cfbullet_shei_get)
						{
							// 範囲ダメージ判定.
							point.x = f_weaponSprite.GetPosition().x - 200.0f;
							point.y = f_weaponSprite.GetPosition().y + 200.0f - f_weaponSprite.GetColliderExtents().y;
							if(infos[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
							{
								point.y += 200.0f;
							}
							List<Collider> except = new List<Collider>();
							for(int j = 0; j < infos.Count; j++)
							{
								except.Add(infos[j].collider);
							}
							DamageRange(point.x, point.y, 400.0f, 400.0f, f_weaponSprite.GetGameObject(), 25.0f, AttackDirection.Horizontal, false, false, false, except, -10.0f);

							break;
						}
					}
					// An atari weapon with no collide sprite name disappears on the first frame it
					// hits anything.
					if(infos.Count > 0 && string.IsNullOrEmpty(f_weaponInfo.collideSpriteName) && f_info.weaponProperty == Define.WeaponProperty.atari)
					{
						f_weaponSprite.Hide();
					}
				}
				else
				{
					// 当たり判定を消してから終了する.
					if(f_collideElapsedTime == 0)
					{
						// The collider is disabled on the first frame after flight ends. If no
						// hits remain, the counter jumps straight to SHOT_TIME_FINISH_WAIT;
						// otherwise it counts up from 0.
						f_weaponSprite.DisableCollider();
						if(f_weaponSprite.GetHitCollideInfos().Count == 0)
						{
							f_collideElapsedTime = SHOT_TIME_FINISH_WAIT;
						}
					}

					// 終了する.
					if(f_collideElapsedTime++ > SHOT_TIME_FINISH_WAIT || f_weaponInfo != null && string.IsNullOrEmpty(f_weaponInfo.collideSpriteName))
					{
						// The end check post-increments the counter. After the jump, WAIT > WAIT
						// fails once and passes on the next frame, so a clean finish takes two
						// frames; with pending hits it takes WAIT + 2 frames. A weapon with no
						// collide sprite name ends on the first frame.
						f_effectSprites[9].Hide();
						// Speed lines are closed only when the shot followed the skill phase.
						if(GetLastPhase() == PHASE_SKILL)
						{
							f_speedLineSprite.Close();
						}

						f_dpIgnored = false;
						f_playable = false;
						f_weaponSprite.SetPosition(0.0f, 0.0f);
						f_weaponSprite.Hide();
						// The character takes the sprite's current x and y but returns to its
						// initial depth.
						Vector3 position = f_sprite.GetPosition();
						SetPosition(position.x, position.y, f_initPosition.z);
						f_weaponSprite.SetScale(1.0f, 1.0f);
						Idle();

						f_effectSprites[0].SetAlpha(1.0f);
						f_effectSprites[0].Hide();
					}
				}
			}
		}

		/// <summary>
		/// Runs the skill cut-in. Frame 0 prepares and starts it, and each later frame checks
		/// whether it is still playing. On the first frame it is not, the handler restores the
		/// scene and sets the next phase.
		/// </summary>
		protected override void _Cutin()
		{
			if(GetPhaseTime() == 0)
			{
				f_attackOrder = -1;
				f_damageEnemies.Clear();

				// 演出用表示.
				Work.game.GetGameMenu().HideItem();
				// Physics is paused and disabled only when coming from flight; the ending branch
				// resumes it for that same case.
				if(GetLastPhase() == PHASE_FLY)
				{
					// 浮遊していたらポーズしていたフィジックスを止める.
					if(IsPhysics())
					{
						PausePhysics(true);
						DisablePhysics();
					}
				}
				ResumeMotion();
				HideBase();
				// Every hit point gauge is hidden for the cut-in and re-enabled when it ends, and
				// each enemy's attack object is reset.
				GameCharacter[] friends = Work.game.GetCharacters();
				List<Enemy>  enemies = Work.game.GetEnemies();
				// ヒットゲージを消す.
				for(int i = 0; i < friends.Length; i++)
				{
					friends[i].DisableHitPointGauge();
				}
				for(int i = 0; i < enemies.Count; i++)
				{
					enemies[i].DisableHitPointGauge();
					enemies[i].ResetAttackObject();
				}

				// スキル名ボイスを設定.
				if(f_skillPhase.value == PHASE_SKILL || f_helper)
				{
					// 自分のアクティブスキル名ボイス.
					if(f_index != -1)
					{
						// 自分のアクティブスキルのボイスID候補.
						List<int> voices = new List<int>();
						// Voice IDs are stored 1-based, with -1 for an empty slot; each kept entry
						// becomes a 0-based offset from ActiveSkillName1. Example: {3, -1, 5}
						// gives offsets 2 and 4, and one of them is chosen at random.
						for(int j = 0; j < f_skillInfo.activeSkillVoices.Length; j++)
						{
							if(f_skillInfo.activeSkillVoices[j] != -1)
							{
								voices.Add(f_skillInfo.activeSkillVoices[j] - 1);
							}
						}
						if(voices.Count > 0)
						{
							// ランダムで一つを選択して再生する.
							int index = UnityEngine.Random.Range(0, voices.Count);
							Work.voice.game.Play(f_index, (Voice.Game)((int)Voice.Game.ActiveSkillName1 + voices[index]));
						}
					}

					// カットインを再生.
					f_skillCutin.Play(SkillCutin.Mode.ActiveSkill, SkillCutin.OffenseType.Friend, this, null, 0);
				}
				else
				{
					// Combination voices are stored three per combination, so a match at position
					// j reads entries j*3 to j*3+2 as offsets from CombinationSkillName1. Only the
					// first matching ID is used.
					if(f_index != -1)
					{
						for(int j = 0; j < f_skillInfo.combinationIDs.Length; j++)
						{
							if(f_skillInfo.combinationIDs[j] == f_combinationInfo.ID)
							{
								List<int> voices = new List<int>();
								for(int k = 0; k < 3; k++)
								{
									int index = j * 3 + k;
									if(f_skillInfo.combinationVoices[index] != -1)
									{
										voices.Add(f_skillInfo.combinationVoices[index] - 1);
									}
								}
								if(voices.Count > 0)
								{
									int index = UnityEngine.Random.Range(0, voices.Count);
									Work.voice.game.Play(f_index, (Voice.Game)((int)Voice.Game.CombinationSkillName1 + voices[index]));
								}
								break;
							}
						}
					}

					// ダメージ判定があるキャラを洗い出して判定するようにしておく.
					if(f_combinationInfo.attackRange == Define.AttackRange.Forward || f_combinationInfo.numTarget == 1)
					{
						// Single target: the nearest non-fainted enemy. target starts at 0, so
						// when no enemy qualifies, enemies[0] is the one added.
						float min = Mathf.Infinity;
						int target = 0;
						for(int i = 0; i < enemies.Count; i++)
						{
							if(!enemies[i].IsFainted())
							{
								float distance = Vector3.Distance(enemies[i].GetPosition(), GetPosition());
								if(distance < min)
								{
									min = distance;
									target = i;
								}
							}
						}
						f_damageEnemies.Add(enemies[target]);
					}
					else if(f_combinationInfo.attackRange == Define.AttackRange.Near)
					{
						// Near: min and target hold up to numTarget closest distances in ascending
						// order, with -1 marking unused slots. Each enemy goes into the first slot
						// it beats, shifting later slots down and dropping the last. Example with
						// numTarget 2 and distances 500, 300, 800: [500, ∞], then [300, 500], and
						// 800 fits nowhere.
						float[] min = new float[f_combinationInfo.numTarget];
						int[] target = new int[f_combinationInfo.numTarget];
						for(int i = 0; i < f_combinationInfo.numTarget; i++)
						{
							min[i] = Mathf.Infinity;
							target[i] = -1;
						}

						for(int i = 0; i < enemies.Count; i++)
						{
							if(!enemies[i].IsFainted())
							{
								float distance = Vector3.Distance(enemies[i].GetPosition(), GetPosition());
								for(int j = 0; j < f_combinationInfo.numTarget; j++)
								{
									if(distance < min[j])
									{
										for(int k = f_combinationInfo.numTarget - 1; k >= j + 1; k--)
										{
											min[k] = min[k - 1];
											target[k] = target[k - 1];
										}
										min[j] = distance;
										target[j] = i;

										break;
									}
								}

								// This pass swaps any out-of-order pair, so the arrays stay
								// ascending after each insertion.
								for(int j = 0; j < f_combinationInfo.numTarget; j++)
								{
									for(int k = f_combinationInfo.numTarget - 1; k > j; k--)
									{
										if(min[j] > min[k])
										{
											float tempMin = min[j];
											min[j] = min[k];
											min[k] = tempMin;
											int tempTarget = target[j];
											target[j] = target[k];
											target[k] = tempTarget;
										}
									}
								}
							}
						}

						// Unfilled -1 slots are skipped, so having fewer enemies than numTarget
						// just yields a shorter list.
						for(int i = 0; i < target.Length; i++)
						{
							if(target[i] != -1)
							{
								f_damageEnemies.Add(enemies[target[i]]);
							}
						}
					}
					else
					{
						// Every other attack range targets all non-fainted enemies.
						for(int i = 0; i < enemies.Count; i++)
						{
							if(!enemies[i].IsFainted())
							{
								f_damageEnemies.Add(enemies[i]);
							}
						}
					}

					// カットインを再生.
					f_skillCutin.Play(SkillCutin.Mode.CombinationSkill, SkillCutin.OffenseType.Friend, f_combinationCharacters, f_damageEnemies, f_combinationInfo.ID);
				}
			}
			else if(!f_skillCutin.IsPlaying())
			{
				// カットイン テクスチャのアンロード処理.
				resourceLoader.UnloadRsTexture("Textures/"+f_info.cutinFilePath);
				
				// 演出用表示を元に戻す.
				Work.game.GetGameMenu().ShowItem();
				// Reached on the first frame after frame 0 on which the cut-in is no longer
				// playing.
				GameCharacter[] friends = Work.game.GetCharacters();
				List<Enemy>  enemies = Work.game.GetEnemies();
				// ヒットゲージを表示する.
				for(int i = 0; i < friends.Length; i++)
				{
					friends[i].EnableHitPointGauge();
				}
				for(int i = 0; i < enemies.Count; i++)
				{
					enemies[i].EnableHitPointGauge();
				}

				// Helpers go straight to PHASE_SKILL without the prefab cleanup or physics
				// handling below.
				if(f_helper)
				{
					SetPhase(PHASE_SKILL, false);
				}
				else
				{
					// Having any combination partners sends the character to the combination-skill
					// phase instead.
					int nextPhase = PHASE_SKILL;
					if(f_combinationCharacters.Count > 0)
					{
						nextPhase = PHASE_COMBINATION_SKILL;
					}
					if(f_skillPhase.value == PHASE_SKILL)
					{
						resource.UnloadRsPrefab("MenuPrefabs/game/game_cutin_player1");
					}
					else
					{
						// 使用したカットインテクスチャ・カットインビューを削除.
						for(int i = 0; i < f_combinationCharacters.Count; i++)
						{
							// Each partner is cast to GameCharacter so its cut-in texture can be
							// unloaded. The prefab name ends in the partner count; for example,
							// two partners give "game_cutin_player2".
							GameCharacter friend = f_combinationCharacters[i] as GameCharacter;
							resource.UnloadRsTexture("Textures/"+friend.GetInfo().cutinFilePath);
						}
						resource.UnloadRsPrefab("MenuPrefabs/game/game_cutin_player"+f_combinationCharacters.Count);
					}

					// 浮遊して動く前に飛んでいたらポーズしていたフィジックスを続ける.
					if(GetLastPhase() == PHASE_FLY || GetLastPhase() == PHASE_SKILL_CHARGE)
					{
						// Physics paused at frame 0 resumes only for an active-skill follow-up
						// from flight or skill charge. yukkuri_ouhurei with a random index uses
						// the active skill of the friend at that index instead. The three shooting
						// skills leave physics off.
						if(nextPhase == PHASE_SKILL && IsPhysicsPausing())
						{
							Define.ActiveSkill activeSkill = f_skillInfo.activeSkill;
							if(f_skillInfo.activeSkill == Define.ActiveSkill.yukkuri_ouhurei && f_randomActiveSkillIndex != -1)
							{
								activeSkill = friends[f_randomActiveSkillIndex].GetActiveSkill();
							}
							if(activeSkill != Define.ActiveSkill.dm4m_simple
							&& activeSkill != Define.ActiveSkill.hoshi_no_ame
							&& activeSkill != Define.ActiveSkill.danmaku_kekkai) // シューティング系は続けない.
							{
								EnablePhysics();
								ResumePhysics();
							}
						}
					}

					f_effectSprites[6].Hide();

					SetPhase(nextPhase, false);
				}
			}
		}

		/// <summary>
		/// Runs the cut-in shot for the current phase frame.
		/// </summary>
		protected override void _CutinShot()
		{
			_CutinShot(GetPhaseTime());
		}

		/// <summary>
		/// Plays the weapon throw during a skill. f_tempActiveSkillTime holds the frame the throw
		/// fired on, and stays -1 until then.
		/// </summary>
		private void _CutinShot(int phaseTime)
		{
			if(phaseTime == 0)
			{
				f_tempActiveSkillTime = -1;
				PlayMotion(f_weaponInfo.motionType, false, MotionType.None);
				// Skill mode is switched on here and off again when the throw ends.
				f_weaponSprite.SetSkillMode(true);
			}

			if(f_tempActiveSkillTime == -1)
			{
				string[] animNames = f_animPlayer.GetParameters();
				if(animNames != null)
				{
					for(int i = 0; i < animNames.Length; i++)
					{
						// Unlike _Shot, there is no break after a match, so the loop keeps
						// checking the remaining names.
						if(animNames[i] == PARAM_NAME_ATTACK_THROW)
						{
							f_tempActiveSkillTime = phaseTime;
							if(!string.IsNullOrEmpty(f_weaponInfo.attackSoundName))
							{
								sound.effect.PlayOneShot(f_weaponInfo.attackSoundName, 0, 1.0f, 1.0f, 0.0f);
							}
							f_weaponSprite.Show();
							// The weapon is drawn on the front layer with its collider disabled; a
							// helper's hit is applied separately five frames later.
							f_weaponSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
							f_weaponSprite.DisableCollider();

							// 射出位置/速度を生成.
							f_weaponSprite.ResetPosition();
							if(f_trajectoryType == Define.TrajectoryType.Thrown)
							{
								// Thrown moves toward f_targetPosition as it stands, over 700 /
								// shotSpeed frames; for example, shotSpeed 35 gives 20 frames.
								int time = (int)(700.0f / f_weaponInfo.shotSpeed);
								f_weaponSprite.SetPosition(0.0f, 0.0f, -1.0f);
								f_weaponSprite.SetRotation(0.0f, 0.0f, Mathf.Atan2(f_targetPosition.y, f_targetPosition.x) * Mathf.Rad2Deg);
								f_targetPosition.z = -1.0f;
								f_weaponSprite.MovePosition(f_targetPosition, time, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None);
							}
							else if(f_trajectoryType == Define.TrajectoryType.Straight)
							{
								// 配置変更.
								f_targetPosition += f_sprite.GetPosition();
								// Straight adds the character position to the target, reparents
								// the weapon under the first camera, and scales it by 1.5 through
								// the name-based overload. The throw position is then divided by
								// the same 1.5.
								Vector3 throwPos = f_sprite.GetGameObject("null_throw").transform.position;
								f_weaponSprite.SetParentGameObject(Work.cameras[0].gameObject);
								f_weaponSprite.SetScale(1.5f, 1.5f, 1.0f, f_weaponSprite.GetGameObject().name, null);
								f_weaponSprite.SetScale(1.0f, 1.0f, 1.0f);
								throwPos /= 1.5f;
								f_weaponSprite.SetPosition(throwPos.x, throwPos.y, throwPos.z - 1.0f);

								// 移動開始.
								Vector3[] targets = new Vector3[2];
								// Two-point arc: a waypoint at half the target x, lifted by a
								// fifth of the horizontal gap between weapon and target, then the
								// target itself. Example: weapon x 100 and target (800, 200) give
								// the waypoint (400, 340).
								targets[0].Set(f_targetPosition.x * 0.5f, f_targetPosition.y + Mathf.Abs(f_weaponSprite.GetPosition().x - f_targetPosition.x) / 5.0f, throwPos.z - 1.0f);
								targets[1].Set(f_targetPosition.x, f_targetPosition.y, throwPos.z - 1.0f);
								// The duration is 3% of the straight-line distance, clamped to
								// 10–20 frames. A distance of 500 gives 15 frames, 200 gives 10,
								// and 1000 gives 20.
								int moveFrame = (int)(Vector3.Distance(throwPos, f_targetPosition) * 0.03f);
								if(moveFrame < 10)
								{
									moveFrame = 10;
								}
								else if(moveFrame > 20)
								{
									moveFrame = 20;
								}
								f_weaponSprite.MovePositions(targets, moveFrame, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, 0, false);
							}
							else
							{
								// Other trajectory types start at the origin; the homing path is
								// placed frame by frame below.
								f_weaponSprite.SetPosition(0.0f, 0.0f, -1.0f);
							}

							f_effectSprites[0].Show();
							f_effectSprites[0].PlayAnimation("Open");
							f_effectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);

							f_animPlayer.ResetParameter(animNames[i]);
						}
					}
				}
			}

			if(f_tempActiveSkillTime != -1)
			{
				bool end = false;

				// For homing, time grows by 15 per frame after the throw and ends once it reaches
				// 180, which is the 12th frame after release. Until then the weapon is placed
				// directly at x = sin(time)·400 and y = -sin(2·time)·60.
				if(f_trajectoryType == Define.TrajectoryType.Homing)
				{
					int time = (phaseTime - f_tempActiveSkillTime) * 15;
					if(time >= 180)
					{
						end = true;
					}
					else
					{
						float x = Mathf.Sin(time) * 400.0f;
						float y = -Mathf.Sin(time * 2) * 60.0f;
						f_weaponSprite.SetPosition(x, y, -1.0f);
					}
				}
				else if(phaseTime > f_tempActiveSkillTime && !f_weaponSprite.IsPositionMoving())
				{
					// Other trajectory types end on any frame after the throw frame once the
					// weapon's move has stopped.
					end = true;
				}

				if(end)
				{
					// Helpers additionally wait until the weapon motion has finished.
					if(!f_helper || f_helper && !IsMotioning(f_weaponInfo.motionType))
					{
						f_weaponSprite.SetSkillMode(false);
						f_weaponSprite.GetGameObject().rigidbody.isKinematic = true;
						// A Straight weapon goes back under null_throw at the origin with unit
						// scale, undoing the reparent to the camera.
						if(f_trajectoryType == Define.TrajectoryType.Straight)
						{
							// 配置をキャラクターの子に戻す.
							f_weaponSprite.SetParentGameObject(f_sprite.GetGameObject("null_throw"));
							f_weaponSprite.SetPosition(0.0f, 0.0f);
							f_weaponSprite.SetScale(1.0f, 1.0f, 1.0f, f_weaponSprite.GetGameObject().name, null);
							f_weaponSprite.SetScale(1.0f, 1.0f, 1.0f);
						}
						f_weaponSprite.Hide();

						f_effectSprites[0].SetAlpha(1.0f);
						f_effectSprites[0].Hide();
						f_effectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);

						// 元の位置にキャラクターを戻す.
						ReturnLast();

						// Only helpers leave the phase here, returning to idle with skillAttacked
						// cleared and physics disabled.
						if(f_helper)
						{
							f_skillAttacked = false;
							DisablePhysics();
							SetPhase(PHASE_IDLE, false);
						}
					}
				}

				// ヘルパーキャラは攻撃判定を入れる.
				if(f_helper && phaseTime == f_tempActiveSkillTime + 5)
				{
					// The helper's damage effect and sound fire exactly five frames after the
					// throw, 100 left of target x at the weapon's height; f_helperAttacked records
					// that the hit happened.
					f_helperAttacked = true;
					AnimationSprite effectSprite =AddDamageEffect(new Vector2(f_targetPosition.x - 100.0f, f_weaponSprite.transform.position.y), Define.WeaponType.invalid, null);
					effectSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					sound.effect.PlayOneShot(GetDamageSoundName(false), 0, 1.0f, 1.0f, 0.0f);
				}
			}
		}

		/// <summary>
		/// Per-frame driver of the active skill phase. It runs setup at frame 0, delegates each
		/// frame to the skill's own handler, and cleans up after that handler sets f_skillFinished.
		/// </summary>
		protected override void _Skill()
		{
			if(GetPhaseTime() == 0)
			{
				// Frame 0 marks a skill in progress and counts this use. The global skill counter,
				// speed lines and sound effect apply to non-helpers only.
				f_skillAttacked = true;
				f_skillFinished = false;
				f_helperJumped = true;
				f_numActiveSkillUse.value = f_numActiveSkillUse.value + 1;

				if(!f_helper)
				{
					// スキル発動数を 1 増やす.
					Work.game.AddNumOfActiveSkill();

					// スピードラインを発動させる.
					f_speedLineSprite.Open(SpeedLineSprite.CloseOption.None);

					// スキル発動SEを再生する.
					sound.effect.PlayOneShot(Constant.SE_EFFECT, 0, 1.0f, 1.0f, 0.0f);
				}

				f_positionCalculated = true;

				// スキルの演出処理メソッドを取得しておく.
				f_methodInfo = typeof(GameCharacter).GetMethod(SkillMethodNames[(int)f_skillInfo.activeSkill], BindingFlags.Instance | BindingFlags.NonPublic);
			}

			// For StraightMove attacks, collisions are checked manually while the rigidbody is
			// non-kinematic.
			if(f_attackType == Define.AttackType.StraightMove && !f_rigidbody.isKinematic)
			{
				CheckCollide();
			}

			if(!f_skillFinished)
			{
				// f_methodInfo was found at frame 0 by reflection: its name comes from
				// SkillMethodNames indexed by the activeSkill enum value, as a non-public instance
				// method of GameCharacter. Each handler therefore takes one int, the phase frame,
				// and must eventually set f_skillFinished. If no method has that name,
				// f_methodInfo is null and this call throws.
				f_methodInfo.Invoke(this, new object[]{GetPhaseTime()});
			}
			else
			{
				// Cleanup can be held back. hale waits until no enemy's damage effect is playing,
				// and kaidou_kiyouko waits until its drain effects are gone; each early return
				// repeats the check next frame.
				if(f_skillInfo.activeSkill == Define.ActiveSkill.hale)
				{
					// ハレの特別処理で待ち続けるフェーズがあるので、スキルの終了時にはアイドルではない場合アイドルにしておく.
					if(!IsMotioning(MotionType.Idle) && !f_helper)
					{
						PlayMotion(MotionType.Idle);
					}

					// ダメージエフェクトが出ている間は終了しない.
					List<Enemy> enemies = Work.game.GetEnemies();
					for(int i = 0; i < enemies.Count; i++)
					{
						if(enemies[i].IsDamageEffectPlaying())
						{
							return;
						}
					}
				}
				else if(f_skillInfo.activeSkill == Define.ActiveSkill.kaidou_kiyouko && f_drainEffects.Count > 0)
				{
					return;
				}

				// The per-skill weapon sprites are removed from graphics and the list is dropped.
				if(f_skillWeaponSprites != null)
				{
					foreach(GameWeaponSprite gameWeaponSprite in f_skillWeaponSprites)
					{
						graphic.RemoveSprite(gameWeaponSprite);
					}
					f_skillWeaponSprites = null;
				}

				f_positionCalculated = true;
				DeleteSkillEffectSprite();
				f_speedLineSprite.Close();
				EnableCollider();
				SetTrigger(true);
				if(IsPhysicsPausing())
				{
					ResumePhysics();
				}

				// Helpers with the listed skills go to PHASE_IDLE with physics off and
				// skillAttacked cleared. Other helpers and all non-helpers go through Idle().
				if(f_helper)
				{
					if(f_skillInfo.activeSkill == Define.ActiveSkill.dm4m_simple
					|| f_skillInfo.activeSkill == Define.ActiveSkill.mottyatattcha
					|| f_skillInfo.activeSkill == Define.ActiveSkill.gin_neko_slider
					|| f_skillInfo.activeSkill == Define.ActiveSkill.mike_q
					|| f_skillInfo.activeSkill == Define.ActiveSkill.jotou_no_zuzaki
					|| f_skillInfo.activeSkill == Define.ActiveSkill.mahou_tsukai
					|| f_skillInfo.activeSkill == Define.ActiveSkill.sarori
					|| f_skillInfo.activeSkill == Define.ActiveSkill.gin_gosan_chen
					|| f_skillInfo.activeSkill == Define.ActiveSkill.kitsune_bi
					|| f_skillInfo.activeSkill == Define.ActiveSkill.tsunaide
					|| f_skillInfo.activeSkill == Define.ActiveSkill.hale
					|| f_skillInfo.activeSkill == Define.ActiveSkill.yuki_onna
					|| f_skillInfo.activeSkill == Define.ActiveSkill.kaze_kiri
					|| f_skillInfo.activeSkill == Define.ActiveSkill.kaidou_kiyouko
					|| f_skillInfo.activeSkill == Define.ActiveSkill.boost
					|| f_skillInfo.activeSkill == Define.ActiveSkill.materia_sokushi
					|| f_skillInfo.activeSkill == Define.ActiveSkill.famicom_pulldown
					|| f_skillInfo.activeSkill == Define.ActiveSkill.majikakaru
					|| f_skillInfo.activeSkill == Define.ActiveSkill.kasou_no_sisin
					|| f_skillInfo.activeSkill == Define.ActiveSkill.gonzales_lightwing
					|| f_skillInfo.activeSkill == Define.ActiveSkill.kokoro_sansui)
					{
						// シューティングスキルは四方に飛ばなければならないので除外.
						f_skillAttacked = false;
						DisablePhysics();
						SetPhase(PHASE_IDLE, false);
					}
					else
					{
						Idle();
					}
				}
				else
				{
					Idle();
				}

				// ドレインスキル用エフェクトのアンロード.
				if(f_skillInfo.activeSkill == Define.ActiveSkill.kaidou_kiyouko)
				{
					resource.UnloadRsPrefab("AnimPrefabs/game/eff_drain1");
				}

				// スキル演出終了時にエフェクトを消しておく.
				if(f_skillInfo.activeSkillEffectNumber != 0)
				{
					// Each effect prefab is unloaded unless something still uses it. That covers
					// an enemy with disable turns left whose disable effect is this file, and the
					// confuse effect while any enemy's confuse turn is at least 0. It also covers
					// a friend whose passive skill uses mini_koumori's skill file or the confuse
					// effect.
					ActiveSkillInfo info = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
					for(int i = 0; i < info.effectPrefixPaths.Length; i++)
					{
						if(!string.IsNullOrEmpty(info.effectPrefixPaths[i]))
						{
							string fileName = "AnimPrefabs/"+info.effectPrefixPaths[i];

							// 混乱攻撃はスキルが終わっても残るのでスキップ.
							bool delete = true;
							List<Enemy> enemies = Work.game.GetEnemies();
							for(int j = 0; j < enemies.Count; j++)
							{
								if(enemies[j].GetDisableTurn() > 0 && fileName == enemies[j].GetDisableEffectPath())
								{
									delete = false;
									break;
								}
								else if(enemies[j].GetConfuseTurn() >= 0 && fileName == "AnimPrefabs/game/eff_debuff_confuse1")
								{
									delete = false;
									break;
								}
							}
							GameCharacter[] friends = Work.game.GetCharacters();
							for(int j = 0; j < friends.Length; j++)
							{
								if(friends[j].GetPassiveSkill() == Define.PassiveSkill.mini_koumori && fileName == "AnimPrefabs/game_skill/skill_26101101")
								{
									// ミニコウモリの常時発動スキルはスキップ.
									delete = false;
									break;
								}
								else if(friends[j].GetPassiveSkill() == Define.PassiveSkill.kyouron_siteitai && fileName == "AnimPrefabs/game/eff_debuff_confuse1")
								{
									// 混乱エフェクトを使うパッシブスキルはスキップ.
									delete = false;
									break;
								}
							}

							if(delete)
							{
								if(info.effectTypeNumbers[i] == -1)
								{
									resource.UnloadRsPrefab(fileName);
								}
								else
								{
									// The two ints are added before being appended as text.
									// Example: type 1 with effectNumber 3 gives 1 + 2 = 3, and
									// body type 0 then adds "01", giving "…301". An effectNumber
									// below zero counts as 0, and the "01" variant is also
									// unloaded unless the body type is nyagari.
									fileName += info.effectTypeNumbers[i] + (f_skillInfo.activeSkillEffectNumber <= 0 ? 0 : f_skillInfo.activeSkillEffectNumber - 1);
									resource.UnloadRsPrefab(fileName+string.Format("{0:D2}", (int)f_info.bodyType + 1));
									if(f_info.bodyType != Define.BodyType.nyagari)
									{
										resource.UnloadRsPrefab(fileName+"01");
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Stamina recovery skill, stepped by the frame time. Frame 0 squats and focuses the camera
		/// on the caster, frame 15 heals, and frames after 30 wait for the heal effects before
		/// finishing.
		/// </summary>
		private void PlayStaminaRecovery(int time)
		{
			if(time == 0)
			{
				PlayMotion(MotionType.Squat, false);
				f_tempActiveSkillTime = -1;
				FocusStageCamera(GetPosition(), 3);
			}
			else if(time == 15)
			{
				PlayMotion(MotionType.Win);
				sound.effect.PlayOneShot(Constant.SE_HEAL, 0, 1.0f, 1.0f, 0.0f);

				GameCharacter[] friends = Work.game.GetCharacters();
				float min = Mathf.Infinity;
				int target = -1;

				List<GameCharacter> healedFriends = new List<GameCharacter>();
				List<int> moveIndices = new List<int>();
				// For a non-helper with a random skill, the camera target starts at the random
				// index; the nearest healed friend replaces it if anyone is healed.
				if(!f_helper && f_randomActiveSkill)
				{
					target = f_randomActiveSkillIndex;
				}
				for(int i = 0; i < friends.Length; i++)
				{
					if(!friends[i].IsFainted())
					{
						if(friends[i].GetHitPoint() < friends[i].GetHitPointMax())
						{
							// The heal is a percentage of max HP taken from param 0, truncated;
							// max 1200 with param 25 heals 300. Fainted friends and friends at
							// full HP are skipped and get no heal, effect or voice.
							int heal = (int)(friends[i].GetHitPointMax() * (f_skillInfo.activeSkillParams[0] * 0.01f));
							friends[i].AddHitPoint(heal);
							healedFriends.Add(friends[i]);

							// Only friends with a game voice entry can be picked for the heal
							// voice.
							if(Data.GetVoiceInfoOfGame(friends[i].GetInfo().voiceNoOfGame) != null)
							{
								moveIndices.Add(friends[i].GetIndex());
							}

							float distance = Vector3.Distance(friends[i].GetPosition(), GetPosition());
							if(distance < min)
							{
								min = distance;
								target = i;
							}
						}
					}
				}

				if(target != -1)
				{
					FocusStageCamera(friends[target].GetPosition(), 3);
				}

				// スキル演出用エフェクト作成.
				if(f_skillInfo.activeSkillEffectNumber != 0)
				{
					ActiveSkillInfo info = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
					// One effect sprite is made per healed friend. When no one was healed the
					// array is empty, so the wait below passes at once.
					f_skillEffectSprites = new AnimationSprite[healedFriends.Count];
					for(int i = 0; i < healedFriends.Count; i++)
					{
						Vector3 position = healedFriends[i].GetPosition();
						f_skillEffectSprites[i] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
						SetSkillEffectSprite(i, info, f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
						f_skillEffectSprites[i].SetPosition(position.x, position.y, LAYER_SKILL_EFFECT);
					}
				}

				// 回復したキャラにボイスがあれば専用ボイスを流す.
				if(moveIndices.Count > 0)
				{
					Work.voice.game.Play(moveIndices[Random.NextInt(int.MaxValue, 0) % moveIndices.Count], UnityEngine.Random.Range(0, 100) < 50 ? Voice.Game.Heal21 : Voice.Game.Heal22);
				}
			}
			else if(time > 30)
			{
				// The first frame after 30 records the time. If any heal effect is still
				// animating, it resets to -1 and returns, so the record is retried each frame
				// until all effects finish. The loop tests effectNumber first, so the array is
				// never touched when no effects were made.
				if(f_tempActiveSkillTime == -1)
				{
					f_tempActiveSkillTime = time;

					// エフェクトがアニメーション中なら終了しない.
					for(int i = 0; f_skillInfo.activeSkillEffectNumber != 0 && i < f_skillEffectSprites.Length; i++)
					{
						if(f_skillEffectSprites[i].IsAnimating())
						{
							f_tempActiveSkillTime = -1;
							return;
						}
					}
				}
				else if(f_tempActiveSkillTime + 1 == time)
				{
					// One frame after the recorded time, the camera returns to the caster.
					FocusStageCamera(GetPosition(), 3);
				}
				else if(f_tempActiveSkillTime + 3 <= time)
				{
					// Helpers finish 3 frames after the recorded frame; non-helpers finish exactly
					// 15 frames after it.
					if(f_helper)
					{
						f_skillFinished = true;
					}
					else if(f_tempActiveSkillTime + 15 == time)
					{
						f_skillFinished = true;
					}
				}
			}
		}
	}
}
