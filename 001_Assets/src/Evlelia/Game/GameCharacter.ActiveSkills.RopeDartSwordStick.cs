/*
 * Runs three active skills for a game character, one frame at a time: a multi-hit dash across up
 * to three nearest enemies, a wide slash from the left edge of the view, and a thrown weapon that
 * sweeps a band with raycasts and then damages an area. Each method gets a frame counter `time`.
 * It sets things up on its first frames, then each frame polls animation event parameters and
 * motion state, and finally sets f_skillFinished. State carried between frames lives in fields:
 * f_tempActiveSkillTime holds -1 until a later phase starts and then holds that phase's start
 * frame, and f_tempActiveSkillIndex and f_damageEnemies hold per-skill targets. In helper mode
 * (f_helper) the skills play effects at fixed offsets or per helper target instead of striking
 * chosen enemies.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using LitJson;

using ParameterInfo = Evlelia.GameData.EnemyData.ParameterInfo;
using SubPartInfo = Evlelia.GameData.StageData.PartyInfo.CharacterDataInfo.SubPartInfo;

namespace Evlelia
{
	public partial class GameCharacter : BaseCharacter
	{
		//==============================================================
		//アクティブスキル
		//==============================================================
		/// <summary>
		/// 棒必殺技
		/// </summary>
		private void PlayStickResourcefulAttack(int time)
		{
			// Frame 0 is the setup frame; every later frame goes to the else branch, which reacts
			// to animation events and then runs the jump back.
			if (time == 0)
			{
				//開始モーション再生、変数初期化
				PlayMotion(MotionType.CommonNum, false, MotionType.None);
				// -1 for the time means the return jump has not begun; -1 for the index means no
				// dash target is chosen yet, so an "attack" event arriving before any "chara_move"
				// deals no damage.
				f_tempActiveSkillTime = -1;
				f_tempActiveSkillIndex = -1;
				f_damageEnemies.Clear();

				// The collider is off and the shadow shrunk to nothing for the whole skill; the
				// shadow is restored to full scale on each finishing path.
				DisableCollider();
				f_shadowSprite.SetScale(0f, 0f, 1f);

				//スキルエフェクト生成、再生
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				f_skillEffectSprites[0].SetPosition(0, 0, -1);

				if (f_helper)
				{
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0, 0, 0);
					f_skillEffectSprites[0].SetScale(1, 1, 1);
				}

				// Only the player picks targets. The first three non-fainted enemies fill the
				// list, and each later one replaces the current farthest entry only if it is
				// strictly closer. Example: distances 100, 500 and 300 fill the list; a fourth at
				// 200 replaces the 500 entry.
				if (!f_helper)
				{
					//距離が近い順に敵をソート
					List<Enemy> enemies = Work.game.GetEnemies();
					for (int i = 0; i < enemies.Count; i++)
					{
						if (!enemies[i].IsFainted())
						{
							if (f_damageEnemies.Count < 3)
							{
								f_damageEnemies.Add(enemies[i]);
							}
							else
							{
								float distance = Mathf.Abs(Vector3.Distance(enemies[i].GetPosition(), GetPosition()));
								int farthest = 0;
								for (int j = 1; j < f_damageEnemies.Count; j++)
								{
									if (Mathf.Abs(Vector3.Distance(f_damageEnemies[j].GetPosition(), GetPosition())) > Mathf.Abs(Vector3.Distance(f_damageEnemies[farthest].GetPosition(), GetPosition())))
									{
										farthest = j;
									}
								}
								if (Mathf.Abs(Vector3.Distance(f_damageEnemies[farthest].GetPosition(), GetPosition())) > distance)
								{
									f_damageEnemies[farthest] = enemies[i];
								}
							}
						}
					}
					// Swaps entries when an earlier slot's distance, read once per outer slot
					// before the inner loop, is greater than a later slot's distance to the
					// character.
					for (int i = 0; i < f_damageEnemies.Count - 1; i++)
					{
						float distanceI = Mathf.Abs(Vector3.Distance(f_damageEnemies[i].GetPosition(), GetPosition()));
						for (int j = i + 1; j < f_damageEnemies.Count; j++)
						{
							float distanceJ = Mathf.Abs(Vector3.Distance(f_damageEnemies[j].GetPosition(), GetPosition()));
							if (distanceI > distanceJ)
							{
								BaseCharacter temp = f_damageEnemies[i];
								f_damageEnemies[i] = f_damageEnemies[j];
								f_damageEnemies[j] = temp;
							}
						}
					}
				}
			}
			else
			{
				// The motion raises named event parameters; each handled one is reset afterwards
				// so it is acted on only once.
				string[] parameters = f_animPlayer.GetParameters();
				if (parameters != null)
				{
					for (int i = 0; i < parameters.Length; i++)
					{
						if (String.IsNullOrEmpty(parameters[i]) == false)
						{
							if (parameters[i].StartsWith("chara_move"))
							{
								// "chara_moveN" becomes the zero-based index N-1; int.Parse throws
								// if the suffix is not a whole number.
								int index = int.Parse(parameters[i].Substring("chara_move".Length)) - 1;

								// The helper has no targets and just jumps its sprite by fixed
								// amounts for moves 1 to 3; other indexes leave it in place.
								if (f_helper)
								{
									Vector3 position = f_sprite.GetPosition();
									switch (index)
									{
									case 0: position.x += 150; break;
									case 1: position.x += 320; position.y += 100; break;
									case 2: position.x -= 400; position.y -= 100; break;
									}
									f_sprite.SetPosition(position);
								}
								else
								{
									f_tempActiveSkillIndex = -1;
									// When the motion has more moves than targets, the index
									// wraps. Example: two targets and "chara_move3" give index 2,
									// and 2 % 2 = 0. If that enemy is hidden or defeated, the scan
									// moves forward to the first one that is still standing or is
									// fainted but shown and not defeated; if none is found, the
									// wrapped index stays.
									int enemyIndex = index;
									if (f_damageEnemies.Count > 0)
									{
										if (enemyIndex >= f_damageEnemies.Count)
										{
											enemyIndex = index % f_damageEnemies.Count;
											//倒したキャラクターの次を対象
											if ((f_damageEnemies[enemyIndex].IsFainted() && (f_damageEnemies[enemyIndex] as Enemy).IsDefeat())
												|| !f_damageEnemies[enemyIndex].IsShown())
											{
												for (int j = enemyIndex; j < f_damageEnemies.Count; j++)
												{
													if (!f_damageEnemies[j].IsFainted()
														|| (f_damageEnemies[j].IsFainted() && f_damageEnemies[j].IsShown() && !(f_damageEnemies[j] as Enemy).IsDefeat()))
													{
														enemyIndex = j;
														break;
													}
												}
											}
										}

										// Places the character beside the target. The position is
										// the target's sprite position minus this rigidbody's
										// local offset, shifted by both half widths plus 100. Even
										// indexes go to the left with 50 more. Example: half
										// widths 60 and 40 at index 0 give -250.
										f_tempActiveSkillIndex = enemyIndex;
										Vector3 position = f_damageEnemies[enemyIndex].GetPositionOfSprite() - f_rigidbody.transform.localPosition;
										float offsetX = f_damageEnemies[enemyIndex].GetHalfCollideSize().x + f_halfCollideSize.x + 100;
										if (index % 2 == 0)
										{
											offsetX *= -1;
											offsetX -= 50;
										}
										SetPosition(position.x + offsetX, position.y, position.z);
									}
									// The camera refocuses on each new stand-off position.
									FocusStageCamera(GetPosition(), 3, 0, true);
								}
								f_animPlayer.ResetParameter(parameters[i]);
							}
							else if (parameters[i].StartsWith("attack"))
							{
								int index = int.Parse(parameters[i].Substring("attack".Length)) - 1;

								if (f_helper)
								{
									// The helper makes no damage call; it shows a damage effect at
									// a fixed x offset per attack, marks itself as having attacked
									// and plays the hit sound.
									f_skillCutin.ResetSupportSkillAttacked();
									f_helperAttacked = true;
									Vector3 position = f_sprite.GetPosition();
									float offsetX = 0f;
									switch (index)
									{
									case 0: offsetX = 200; break;
									case 1: offsetX = -50; break;
									case 2: offsetX = 200; break;
									}
									AnimationSprite animSprite = AddDamageEffect(new Vector2(position.x + offsetX, position.y), (Define.WeaponType)(-1), null);
									animSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);

									sound.effect.PlayOneShot(GetDamageSoundName(false));
								}
								else if (f_tempActiveSkillIndex != -1)
								{
									// The rigidbody's object is removed from the enemy's attack
									// objects right after each hit.
									DamageEnemy(f_damageEnemies[f_tempActiveSkillIndex], f_rigidbody.gameObject);
									f_damageEnemies[f_tempActiveSkillIndex].RemoveAttackObject(f_rigidbody.gameObject);
									// Knockback applies only when the target just hit is the last
									// in the list, is fainted, the attack is the first or second,
									// and no chosen enemy is still standing.
									if (f_damageEnemies[f_tempActiveSkillIndex].IsFainted() && f_tempActiveSkillIndex == f_damageEnemies.Count - 1 && index < 2)
									{
										bool alive = false;
										//倒れていない敵がいたら吹き飛ばさない
										for (int j = 0; j < f_damageEnemies.Count; j++)
										{
											if (!f_damageEnemies[j].IsFainted())
											{
												alive = true;
												break;
											}
										}
										if (!alive)
										{
											(f_damageEnemies[f_tempActiveSkillIndex] as Enemy).KnockBack();
										}
									}

									// On the third attack, hit stop goes to earlier entries that
									// are fainted, shown and not yet defeated; the loop stops
									// before the last entry.
									if (index == 2)
									{
										for (int j = 0; j < f_damageEnemies.Count - 1; j++)
										{
											if (f_damageEnemies[j].IsFainted()
												&& f_damageEnemies[j].IsShown() && !(f_damageEnemies[j] as Enemy).IsDefeat())
											{
												(f_damageEnemies[j] as Enemy).HitStop();
											}
										}
									}
								}
								f_animPlayer.ResetParameter(parameters[i]);
							}
						}
					}
				}

				// Once the main motion ends, the skill finishes at once for the helper or when no
				// targets were found; otherwise the jump back starts and its frame is recorded.
				if (f_tempActiveSkillTime == -1)
				{
					if (!IsMotioning(MotionType.CommonNum))
					{
						if (f_helper || f_damageEnemies.Count == 0)
						{
							f_skillFinished = true;
							f_shadowSprite.SetScale(1f, 1f, 1f);
						}
						else
						{
							f_tempActiveSkillTime = time;
							Vector3 initPosition = Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();
							Vector3 position = f_sprite.GetPosition();
							Vector3[] positions = new Vector3[2];
							// The arc peaks halfway between the start x and the current x at
							// JUMP_HEIGHT above the start y, then lands on the start point.
							// Example: start x 0 and current x 600 put the peak at x 300. The z
							// goes back to the initial z plus the layer offset.
							positions[0].Set(initPosition.x - ((initPosition.x - position.x) / 2), initPosition.y + JUMP_HEIGHT, f_initPosition.z + f_layerOffset);
							positions[1].Set(initPosition.x, initPosition.y, f_initPosition.z + f_layerOffset);
							f_sprite.MovePositions(positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None);
							PlayMotion(MotionType.JumpBegin, true, MotionType.None);
						}
					}
				}
				else
				{
					FocusStageCamera(GetPosition(), 0, 0, true);
					// Timing counts from the jump start: JumpEnd at +5, landing effect and sound
					// at +9, and from +10 it waits until movement and the landing effect stop,
					// then clears the target list.
					if (f_tempActiveSkillTime + 5 == time)
					{
						PlayMotion(MotionType.JumpEnd, true, MotionType.None);
					}
					else if (f_tempActiveSkillTime + 9 == time)
					{
						f_effectSprites[5].Show();
						f_effectSprites[5].PlayAnimation("Open");
						f_shadowSprite.SetScale(1f, 1f, 1f);
						sound.effect.PlayOneShot(Constant.SE_LANDING);
					}
					else if (f_tempActiveSkillTime + 10 <= time)
					{
						if (!f_sprite.IsPositionMoving() && !IsMotioning(MotionType.Idle))
						{
							PlayMotion(MotionType.Idle, true, MotionType.None);
						}

						if (!f_sprite.IsPositionMoving() && !f_effectSprites[5].IsAnimating())
						{
							f_effectSprites[5].Hide();
							f_skillFinished = true;
							f_damageEnemies.Clear();
						}
					}
				}
			}
			PlayMotionSound();
		}

		/// <summary>
		/// 剣必殺技
		/// </summary>
		private void PlaySwordSlideWholeAttack(int time)
		{
			// The first frame after startTime is the earliest at which the charge and damage phase
			// can start: after frame 4 for the helper, after frame 15 for the player.
			int startTime = 0;
			//
			//スキル開始時の初期化
			//
			if (time == 0)
			{
				DisableCollider();
				f_tempActiveSkillTime = -1;
			}

			//
			//スキルエフェクトを生成する、カメラを移動するなどの処理
			//
			if (f_helper)
			{
				startTime = 4;
				if (time == 2)
				{
					//助っ人をビューの左端に移動する
					f_sprite.SetParentGameObject(Work.cameras[0]);
					float x = -Work.cameras[0].GetRect().width * 0.5f;
					Vector3 position = f_sprite.transform.position;
					Vector3 toPosition = position;
					toPosition.x = x + (f_info.colliderWidth) + 50;
					f_sprite.MovePosition(toPosition.x, position.y, -5, 8, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
				}
				else if (time == 4)
				{
					PlayMotion(MotionType.CommonNum, false, MotionType.None);
					f_skillEffectSprites = new AnimationSprite[1];
					f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
					SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
					f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject("null_guide"));
					f_skillEffectSprites[0].SetPosition(0, 0, -1);
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0, 0, 0);
					f_skillEffectSprites[0].SetScale(1, 1, 1);
				}
			}
			else
			{
				startTime = 15;
				if (time == 0)
				{
					ShowBase(-16f, 0.25f, 0f, 0f);
					f_shadowSprite.SetScale(0f, 0f, 1f);
					//端にキャラクターがくる時に補正で動いている場合を考慮しズームを戻しておく
					float scale = Work.game.GetStage().GetMagnification();
					Work.game.GetStage().ZoomByCenterPinchPosition(f_targetObject.transform.position.x, 0, 1, 0);
					UnityEngine.Camera unityCamera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					Vector2 viewLeft = unityCamera.ViewportToWorldPoint(Vector2.zero);

					// The target is given relative to the rigidbody's local offset, so the visible
					// character lands a collider width plus 50 in from the view's left edge.
					Vector3 initPosition = -f_rigidbody.transform.localPosition;
					initPosition.x += viewLeft.x + f_info.colliderWidth + 50;
					Vector3 position = f_sprite.GetPosition();
					// z -17 draws the character in front, while standing enemies are pushed back
					// by -4.5 in z and have their HP gauges hidden until the strike.
					f_sprite.SetPosition(position.x, position.y, -17);

					Vector3[] positions = new Vector3[2];
					positions[0].Set(initPosition.x - ((initPosition.x - position.x) / 2), position.y + JUMP_HEIGHT, -17);
					positions[1].Set(initPosition.x, position.y, -17);
					f_sprite.MovePositions(positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None);
					Work.game.GetStage().ZoomByCenterPinchPosition(f_targetObject.transform.position.x, 0, scale, 0);
					Work.game.GetStage().ZoomByCenterPinchPosition(f_targetObject.transform.position.x, 0, 1f, 5);
					//敵キャラクターを奥に行かせる
					List<Enemy> enemies = Work.game.GetEnemies();
					for (int i = 0; i < enemies.Count; i++)
					{
						if (!enemies[i].IsFainted())
						{
							enemies[i].SetPositionOffset(0f, 0f, -4.5f);
							enemies[i].DisableHitPointGauge();
						}
					}
					PlayMotion(MotionType.JumpBegin, true, MotionType.None);
				}
				else if (time == 5)
				{
					PlayMotion(MotionType.JumpEnd, true, MotionType.None);
				}
				else if (time == 10)
				{
					PlayMotion(MotionType.Squat, false, MotionType.None);
				}
				else if (time == 12)
				{
					PlayMotion(MotionType.Idle, true, MotionType.None);
				}
				else if (time == 15)
				{
					PlayMotion(MotionType.CommonNum, false, MotionType.None);
					f_skillEffectSprites = new AnimationSprite[1];
					f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
					SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
					f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject("null_guide"));
					f_skillEffectSprites[0].SetPosition(0, 0, -1);
				}
			}

			//
			//一定フレーム後にチャージを開始し、チャージ終了後はダメージを与え元の位置に戻る
			//
			if (time > startTime)
			{
				// This runs once, on the first frame past startTime after the main motion ends. It
				// records that frame and deals damage.
				if (f_tempActiveSkillTime == -1)
				{
					if (!IsMotioning(MotionType.CommonNum))
					{
						f_tempActiveSkillTime = time;
						if (f_helper)
						{
							f_helperAttacked = true;
							//全員にダメージ
							for (int i = 0; i < Work.game.GetHelperTargetIndexes().Count; i++)
							{
								// Each call gets the helper target's position in the list and the
								// last valid index.
								AddHelperDamageEffect(i, Work.game.GetHelperTargetIndexes().Count - 1);
							}

							sound.effect.PlayOneShot(GetDamageSoundName(false));
						}
						else
						{
							HideBase();

							UnityEngine.Camera unityCamera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
							List<Enemy> enemies = Work.game.GetEnemies();
							for (int i = 0; i < enemies.Count; i++)
							{
								if (!enemies[i].IsFainted())
								{
									enemies[i].SetPositionOffset(0f, 0f, 0);
									enemies[i].EnableHitPointGauge();
									Vector3 viewPosition = unityCamera.WorldToViewportPoint(enemies[i].GetPosition());
									// Only enemies inside the viewport with a 0.1 margin on each
									// side are hit. Example: x = 1.05 is hit and x = 1.2 is not.
									// Every standing enemy gets its z offset and gauge back either
									// way.
									if (viewPosition.x > -0.1F && viewPosition.x < 1.1F && viewPosition.y > -0.1F && viewPosition.y < 1.1F)
									{
										DamageEnemy(enemies[i], f_rigidbody.gameObject);
									}
								}
							}
						}
					}
				}
				else
				{
					if (f_helper)
					{
						// The helper ends 30 frames after the strike, copying its transform
						// object's world position onto the sprite and then zeroing that object's
						// local offset.
						if (time == f_tempActiveSkillTime + 30)
						{
							f_skillFinished = true;
							//座標調整
							f_sprite.SetPosition(f_transformObject.transform.position.x, f_transformObject.transform.position.y, f_sprite.GetPosition().z);
							f_transformObject.transform.localPosition = Vector3.zero;
						}
					}
					else if (time == f_tempActiveSkillTime + 20)
					{
						//座標調整
						Vector3 position = f_sprite.GetPosition() + f_transformObject.transform.localPosition;
						f_sprite.SetPosition(position);
						f_transformObject.transform.localPosition = Vector3.zero;

						//元の位置に戻る
						Vector3 initPosition = Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();

						Vector3[] positions = new Vector3[2];
						positions[0].Set(initPosition.x - ((initPosition.x - position.x) / 2), initPosition.y + JUMP_HEIGHT, f_initPosition.z + f_layerOffset);
						positions[1].Set(initPosition.x, initPosition.y, f_initPosition.z + f_layerOffset);
						f_sprite.MovePositions(positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None);
						PlayMotion(MotionType.JumpBegin, true, MotionType.None);
						sound.effect.PlayOneShot(Constant.SE_JUMP);
					}
					else if (time == f_tempActiveSkillTime + 20 + 5)
					{
						PlayMotion(MotionType.JumpEnd, true, MotionType.None);
					}
					else if (time == f_tempActiveSkillTime + 20 + 10)
					{
						f_effectSprites[5].Show();
						f_effectSprites[5].PlayAnimation("Open");
						f_shadowSprite.SetScale(1f, 1f, 1f);
						sound.effect.PlayOneShot(Constant.SE_LANDING);
						PlayMotion(MotionType.Idle, true, MotionType.None);
					}
					else if (time > f_tempActiveSkillTime + 20 + 10 && !f_sprite.IsPositionMoving())
					{
						f_skillFinished = true;
						f_shadowSprite.SetScale(1f, 1f, 1f);
					}
				}
			}
			PlayMotionSound();
		}

		/// <summary>
		/// 投擲必殺技
		/// </summary>
		private void PlayRopeDartAttack(int time)
		{
			// The helper starts its motion and effect three frames later than the player does.
			int skipTime = 0;
			if (f_helper)
			{
				skipTime = 3;
			}

			//
			//スキル開始時の初期化
			//
			if (time == 0)
			{
				f_positionCalculated = false;
				f_tempActiveSkillTime = -1;
				// Here f_tempActiveSkillIndex counts "attack1" events handled, and the player acts
				// on at most two of them.
				f_tempActiveSkillIndex = 0;
				f_damageObjects.Clear();
			}

			//
			//スキルエフェクトを生成する、カメラを移動するなどの処理
			//
			if (time == skipTime)
			{
				PlayMotion(MotionType.CommonNum, false, MotionType.None);
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				f_skillEffectSprites[0].SetPosition(0, 0, -1);
				if (f_helper)
				{
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetPosition(0, 0, -2);
					f_skillEffectSprites[0].SetRotation(0, 0, 0);
					f_skillEffectSprites[0].SetScale(1, 1, 1);
				}
			}
			else if (time > skipTime)
			{
				string[] parameters = f_animPlayer.GetParameters();
				if (!f_helper && f_tempActiveSkillIndex < 2 && parameters != null)
				{
					for (int i = 0; i < parameters.Length; i++)
					{
						if (String.IsNullOrEmpty(parameters[i]) == false && parameters[i] == "attack1")
						{
							f_tempActiveSkillIndex++;
							// The swept band is 400 times the attack range wide and starts half of
							// it, less 50, left of the character. Example: range 1 gives 400,
							// covering x from -150 to +250. Rays go right and then left along
							// three rows, with the rows spaced half the collider height minus 1
							// apart.
							float distance = 400f * f_attackRange.value;
							Vector3 start = GetPosition();
							start.x -= (distance / 2) - 50;
							start.y += 1;

							RaycastAttack(start, Vector3.right, distance, true);
							start.x += distance;
							RaycastAttack(start, Vector3.left, distance, true);
							start.y += f_halfCollideSize.y - 1;
							RaycastAttack(start, Vector3.left, distance, true);
							start.x -= distance;
							RaycastAttack(start, Vector3.right, distance, true);
							start.y += f_halfCollideSize.y - 1;
							RaycastAttack(start, Vector3.right, distance, true);
							start.x += distance;
							RaycastAttack(start, Vector3.left, distance, true);

							// After each volley the attack object lists are cleared on this
							// character and on every enemy.
							f_attackObjects.Clear();
							List<Enemy> enemies = Work.game.GetEnemies();
							for (int j = 0; j < enemies.Count; j++)
							{
								enemies[j].RemoveAttackObject(f_rigidbody.gameObject);
							}
							f_animPlayer.ResetParameter(parameters[i]);
						}
					}
				}


				if (time > skipTime + 15)
				{
					// After skipTime + 15, the first "camera_move" event records the phase frame;
					// for the player the camera focuses 200 to the right of the character.
					if (f_tempActiveSkillTime == -1 && parameters != null)
					{
						for (int i = 0; i < parameters.Length; i++)
						{
							if (String.IsNullOrEmpty(parameters[i]) == false
								&& parameters[i].StartsWith("camera_move"))
							{
								f_tempActiveSkillTime = time;
								if (!f_helper)
								{
									Vector3 position = GetPosition();
									position.x += 200;
									FocusStageCamera(position, 5, 0, true);
								}
								f_animPlayer.ResetParameter(parameters[i]);
							}
						}
					}

					// Five frames after camera_move, damage lands. The player's damage is centred
					// half a collider width left of and half a height above its position, with the
					// skill's first parameter passed to DamageRange.
					if (f_tempActiveSkillTime != -1 && f_tempActiveSkillTime + 5 == time)
					{
						if (f_helper)
						{
							f_helperAttacked = true;
							//全員にダメージ
							for (int i = 0; i < Work.game.GetHelperTargetIndexes().Count; i++)
							{
								AddHelperDamageEffect(i, Work.game.GetHelperTargetIndexes().Count - 1);
							}

							sound.effect.PlayOneShot(GetDamageSoundName(false));
						}
						else
						{
							Vector3 target = GetPosition();
							target.x -= f_halfCollideSize.x;
							target.y += f_halfCollideSize.y;

							DamageRange(target, (float)f_skillInfo.activeSkillParams[0], 0, f_rigidbody.gameObject, 50f, AttackDirection.Horizontal, true);
						}
					}

					if (!IsMotioning(MotionType.CommonNum))
					{
						// The skill finishes after the motion and the effect's open animation end;
						// the helper also waits until 37 frames after the camera_move frame.
						if (!f_skillEffectSprites[0].IsAnimating(Menu.ANIMATION_OPEN_HASH))
						{
							if (!f_helper || (f_helper && (time > f_tempActiveSkillTime + 37)))
							{
								f_skillFinished = true;
							}
						}
					}
				}
			}
			PlayMotionSound();
		}
	}
}
