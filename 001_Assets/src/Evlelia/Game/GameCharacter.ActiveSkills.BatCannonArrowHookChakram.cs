/*
 * Runs the time-driven sequences of five active skills: a fan of thrown weapon sprites, a
 * projectile handled by a SkillEffectCannon component, a leap to the left edge of the view
 * followed by an on-screen blast, rows of raycast strikes at an angle, and a horizontal range hit
 * on both sides. Each method takes the skill's elapsed time and builds its sprites at fixed time
 * values. It then waits for animation signals, either a named animator parameter or an animation
 * receive param, and resets each signal once it has been handled. Every method branches on
 * f_helper. The helper version draws in the front render target and reports through
 * f_helperAttacked and AddHelperDamageEffect, while the normal version hits stage objects and can
 * move the stage camera. The methods share f_tempActiveSkillTime and f_tempActiveSkillEnabled as
 * scratch state and finish by setting f_skillFinished.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization.Advanced;
using UnityEngine;
using Gisou;
using Gisou.Messaging;
using Gisou.Scene;
using Gisou.Net;

namespace Evlelia
{
	public partial class GameCharacter : BaseCharacter
	{
		/// <summary>
		/// Spreads activeSkillParams[0] weapon sprites in a fan when the animator raises the throw
		/// parameter, has the camera follow them, and forwards their hits. It finishes 15 ticks
		/// after every weapon is done, or 25 for the helper, which first idles for 5 ticks before
		/// the throw motion starts.
		/// </summary>
		private void PlayShootBat(int time)
		{
			int phaseTime = f_helper ? 5 : 0;

			// Without a helper phaseTime is 0, so this reset and the motion start below both run
			// in the same call.
			if (time == 0)
			{
				f_tempActiveSkillEnabled = false;
				f_tempActiveSkillTime = -1;

				DisableCollider();

				if (f_helper)
				{
					PlayMotion(MotionType.Idle, true);
				}
			}
			if (time == phaseTime)
			{
				PlayMotion(f_weaponInfo.motionType, false);
			}
			if (time >= phaseTime)
			{
				// f_tempActiveSkillEnabled stays false until the throw parameter appears, so the
				// weapons are built once; after that the else branch tracks them.
				if (!f_tempActiveSkillEnabled)
				{
					string[] parameters = f_animPlayer.GetParameters();
					if (parameters != null)
					{
						for (int i = 0; i < parameters.Length; i++)
						{
							if (parameters[i] == PARAM_NAME_ATTACK_THROW)
							{
								f_tempActiveSkillEnabled = true;
								f_animPlayer.ResetParameter(parameters[i]);
								sound.effect.PlayOneShot(Constant.SE_THROW, 0, 1.0f, 1.0f);
								// An x of -Infinity makes the first rightward check at the camera
								// step succeed, so the camera focuses on the first tracked
								// position.
								f_lastCameraPosition.Set(-Mathf.Infinity, Mathf.Infinity, 0);
								f_effectSprites[0].Show();
								f_effectSprites[0].PlayAnimation("Open");
								if (f_helper)
								{
									f_effectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
								}

								// A length of 0 leaves no weapons, and the count check below then
								// passes on the next call.
								f_skillWeaponSprites = new GameWeaponSprite[f_skillInfo.activeSkillParams[0]];
								string weaponResourcePath = "AnimPrefabs/" + f_weaponInfo.gameFilePath;
								for (int i2 = 0; i2 < f_skillWeaponSprites.Length; i2++)
								{
									f_skillWeaponSprites[i2] = graphic.AddSprite(typeof(GameWeaponSprite), this) as GameWeaponSprite;
									f_skillWeaponSprites[i2].SetData(weaponResourcePath);
									f_skillWeaponSprites[i2].SetProperty(f_info.weaponProperty);
									f_skillWeaponSprites[i2].SetCheckPrefixName(Enemy.PREFIX_NAME);
									f_skillWeaponSprites[i2].SetType(f_info.weaponType);

									GameObject throwPoint = f_sprite.GetGameObject("null_throw");
									// The helper copy is placed at the throw point's world
									// position with the sprite's rotation and scale and its
									// collider disabled. The normal copy is parented to the throw
									// point and made a kinematic trigger, so it reports contacts
									// without being pushed by physics.
									if (f_helper)
									{
										f_skillWeaponSprites[i2].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
										f_skillWeaponSprites[i2].DisableCollider();
										f_skillWeaponSprites[i2].ResetPosition();
										f_skillWeaponSprites[i2].SetSkillMode(true);
										f_skillWeaponSprites[i2].SetPosition(throwPoint.transform.position.x, throwPoint.transform.position.y, -5);
										f_skillWeaponSprites[i2].SetRotation(f_sprite.transform.eulerAngles);
										f_skillWeaponSprites[i2].SetScale(f_sprite.transform.lossyScale);
									}
									else
									{
										f_skillWeaponSprites[i2].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
										GameObject weaponObject = f_skillWeaponSprites[i2].GetGameObject(weaponResourcePath);
										weaponObject.name = PREFIX_NAME + "weapon_skill_" + i2;
										weaponObject.collider.isTrigger = true;
										weaponObject.rigidbody.isKinematic = true;
										f_skillWeaponSprites[i2].SetParentGameObject(throwPoint);
										f_skillWeaponSprites[i2].SetPosition(0, 0, 0);
									}


									// Fan angle per weapon: (i2 + 1) / 2 is integer division and
									// the sign alternates. With the 30 step, indices 0 to 4 give
									// 0, 30, -30, 60 and -60; the helper uses a 45 step. Any value
									// above 90, such as 3 * 45 at index 5, falls back to 0.
									float add = (f_helper ? 45 : 30) * ((i2 + 1) / 2) * (i2 % 2 == 0 ? -1 : 1);
									if (add > 90)
									{
										add = 0;
									}
									Vector3 init = Vector3.zero;
									// The throw point's offset from the sprite is added to the
									// target only when f_attackType is None.
									if (f_attackType == Define.AttackType.None)
									{
										init = throwPoint.transform.position - f_sprite.gameObject.transform.position;
									}
									// Example: activeSkillParams[3] of 600, an attack range of 1.0
									// and a shotSpeed of 30 move each weapon 600 units over 20
									// ticks. The helper always uses 350 units over 20 ticks.
									float distance = f_helper ? 350 : f_skillInfo.activeSkillParams[3] * f_attackRange.value;
									float addX = Mathf.Cos(add) * distance;
									float addY = Mathf.Sin(add) * distance;
									f_skillWeaponSprites[i2].MovePosition(
										addX + init.x, addY + init.y, f_helper ? -5 : -1,
										f_helper ? 20 : (int)(distance / f_weaponInfo.shotSpeed), Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None);
								}
								break;
							}
						}
					}
				}
				else
				{
					// A value of -1 means weapons are still out. Once every weapon counts as done,
					// the time is recorded and the branch below waits out the tail.
					if (f_tempActiveSkillTime == -1)
					{
						int count = 0;
						if (f_helper)
						{
							// Each helper weapon that is not shot is hidden and counted as done. A
							// damage effect is added only for those still shown, and the damage
							// sound plays at most once per call.
							bool shot = false;
							for (int i = 0; i < f_skillWeaponSprites.Length; i++)
							{
								if (!f_skillWeaponSprites[i].IsShot())
								{
									if (f_skillWeaponSprites[i].IsShown())
									{
										AddHelperDamageEffect(i);
										if (!shot)
										{
											shot = true;
											sound.effect.PlayOneShot(GetDamageSoundName(false), 0, 1.0f, 1.0f);
										}
									}
									f_skillWeaponSprites[i].Hide();
									f_helperAttacked = true;
									count++;
								}
							}
						}
						else
						{
							// Picks the shown weapon with the greatest y as the camera target. If
							// none is shown, x stays -Infinity and the character's own position is
							// used.
							Vector3 lastPosition = new Vector3(-Mathf.Infinity, -Mathf.Infinity);
							for (int i = 0; i < f_skillWeaponSprites.Length; i++)
							{
								if (f_skillWeaponSprites[i].IsShown())
								{
									if (lastPosition.y < f_skillWeaponSprites[i].transform.position.y)
									{
										lastPosition = f_skillWeaponSprites[i].transform.position;
									}
								}
							}
							if (lastPosition.x == -Mathf.Infinity)
							{
								lastPosition = GetPosition();
							}
							// The camera moves only when the target lies further right than every
							// earlier target, so it never pans back left during the skill.
							if (f_lastCameraPosition.x < lastPosition.x)
							{
								f_lastCameraPosition = lastPosition;
								FocusStageCamera(lastPosition, 0, 0, true);
							}
							for (int i = 0; i < f_skillWeaponSprites.Length; i++)
							{
								// Shot weapons forward each recorded hit. Colliders named with the
								// enemy prefix get null as the third argument, while others
								// receive their own object there.
								if (f_skillWeaponSprites[i].IsShot())
								{
									List<GameWeaponSprite.CollideInfo> infos = f_skillWeaponSprites[i].GetHitCollideInfos();
									for (int k = 0; k < infos.Count; k++)
									{
										if (infos[k].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME))
										{
											CollisionEvent collisionEvent = infos[k].collider.gameObject.GetComponent<CollisionEvent>();
											if (collisionEvent != null)
											{
												collisionEvent.CollideObject(f_skillWeaponSprites[i].GetGameObject(), null, null);
											}
										}
										else
										{
											CollisionEvent collisionEvent = infos[k].collider.gameObject.GetComponent<CollisionEvent>();
											if (collisionEvent != null)
											{
												collisionEvent.CollideObject(f_skillWeaponSprites[i].GetGameObject(), null, infos[k].collider.gameObject);
											}

											// For a passive weapon whose info forces a damage
											// effect, a ray from the weapon toward the hit object
											// finds the point for the effect. If the ray hits
											// nothing, the position stays at Infinity and no
											// effect or sound is added.
											if (f_info.weaponProperty == Define.WeaponProperty.Passive &&
												f_weaponInfo.damageEffectForced)
											{
												Vector2 damagePosition = new Vector2(Mathf.Infinity, Mathf.Infinity);
												Vector3 sourcePosition = f_skillWeaponSprites[i].GetPosition();
												RaycastHit hit;
												if (Physics.Raycast(sourcePosition, infos[k].collider.gameObject.transform.position - sourcePosition, out hit))
												{
													damagePosition.Set(hit.point.x, hit.point.y);
												}
												if (damagePosition.x != Mathf.Infinity)
												{
													AddDamageEffect(damagePosition, (Define.WeaponType)(-1), f_skillWeaponSprites[i]);
													if (!string.IsNullOrEmpty(f_weaponInfo.targetDamageSoundName))
													{
														sound.effect.PlayOneShot(f_weaponInfo.targetDamageSoundName, 0, 1.0f, 1.0f);

													}
												}
											}
										}
									}
								}
								else
								{
									// A weapon that is not shot is hidden and counted as done.
									count++;
									f_skillWeaponSprites[i].Hide();
								}
							}
						}

						// count is rebuilt on every call, so the time is recorded only on a call
						// where all weapons are done together.
						if (count == f_skillWeaponSprites.Length)
						{
							f_tempActiveSkillTime = time;
						}
					}
					else
					{
						// Example: if the weapons finish at time 40, the skill ends at 55, or at
						// 65 for the helper.
						if (f_tempActiveSkillTime + (f_helper ? 25 : 15) <= time)
						{
							f_skillFinished = true;
							f_playable = false;
							f_effectSprites[0].SetAlpha(1.0f);
							f_effectSprites[0].Hide();
						}
					}
				}
				PlayMotionSound();
			}
		}

		/// <summary>
		/// Launches a projectile through a SkillEffectCannon component added to the weapon sprite
		/// when the throw parameter appears. The normal character's camera stays on the projectile,
		/// and the skill ends once the component reports it has ended and the CommonNum motion is
		/// over.
		/// </summary>
		private void PlayFireCannon(int time)
		{
			// Nothing after the time-0 setup runs before phaseTime. At phaseTime the sprites are
			// built, and the else-if means the throw check starts only on the next call.
			int phaseTime = f_helper ? 1 : 15;

			if (time == 0)
			{
				DisableCollider();
				f_tempActiveSkillTime = -1;
				f_tempActiveSkillEnabled = false;
				if (f_helper)
				{
					PlayMotion(MotionType.Idle, true);
				}
				else
				{
					Work.game.GetStage().ZoomByCenterPinchPosition(f_targetObject.transform.position.x, 0, 1.0f, 5);
				}
			}

			if (time == phaseTime)
			{
				PlayMotion(MotionType.CommonNum, false);

				// Sprite 0 is the skill effect attached to the rigidbody, sprite 1 is the
				// projectile from the weapon prefab, and sprite 2 uses the skill info's second
				// effect path. Sprites 1 and 2 stay hidden and are handed to Activate later.
				f_skillEffectSprites = new AnimationSprite[3];
				for (int i = 0; i < f_skillEffectSprites.Length; i++)
				{
					f_skillEffectSprites[i] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				}
				ActiveSkillInfo info = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
				SetSkillEffectSprite(0, info, f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_rigidbody.gameObject);
				f_skillEffectSprites[0].SetPosition(0, 0, 0);

				f_skillEffectSprites[1].SetData("AnimPrefabs/" + f_weaponInfo.gameFilePath);
				f_skillEffectSprites[1].Hide();
				f_skillEffectSprites[2].SetData("AnimPrefabs/" + info.effectPrefixPaths[1]);
				f_skillEffectSprites[2].Hide();
				if (f_helper)
				{
					f_skillEffectSprites[1].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[2].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[1].SetScale(1.3f, 1.3f, 1.0f);
					f_skillEffectSprites[2].SetScale(f_sprite.transform.lossyScale);
				}
				else
				{
					f_skillEffectSprites[1].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
					f_skillEffectSprites[2].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				}
			}
			else if (time > phaseTime)
			{
				if (!f_tempActiveSkillEnabled)
				{
					string[] parameters = f_animPlayer.GetParameters();
					if (parameters != null)
					{
						for (int i = 0; i < parameters.Length; i++)
						{
							if (parameters[i] == PARAM_NAME_ATTACK_THROW)
							{
								f_tempActiveSkillEnabled = true;
								f_animPlayer.ResetParameter(parameters[i]);
								// The projectile starts at the throw point's world position, and
								// its range is activeSkillParams[0] times the attack range.
								f_skillEffectSprites[1].SetPositionOffset(f_sprite.GetGameObject("null_throw").transform.position);
								f_skillEffectSprites[1].Show();
								SkillEffectCannon effect = f_skillEffectSprites[1].GetGameObject().AddComponent<SkillEffectCannon>();
								effect.SetCharacter(this);
								effect.Activate(f_helper, f_skillEffectSprites[1], f_skillEffectSprites[2], f_skillInfo.activeSkillParams[0] * f_attackRange.value);
								// Storing the component in f_skillEffect lets later calls poll it
								// and tear it down.
								f_skillEffect = effect;
								break;
							}
						}
					}
				}
				else
				{
					if (f_helper)
					{
						// The helper reports its hit only once more than 3 ticks have passed after
						// the explosion. An explosion first seen at 30 sets f_helperAttacked from
						// 34 on.
						SkillEffectCannon effect = f_skillEffect as SkillEffectCannon;
						if (effect.IsExplode())
						{
							if (f_tempActiveSkillTime == -1)
							{
								f_tempActiveSkillTime = time;
							}
							else
							{
								if (f_tempActiveSkillTime + 3 < time)
								{
									f_helperAttacked = true;
								}
							}
						}
					}
					// Ending calls Exit, destroys the component and clears the reference. Until
					// then, the normal character's camera follows the projectile.
					if (f_skillEffect.IsEnded() && !IsMotioning(MotionType.CommonNum))
					{
						f_skillFinished = true;
						f_skillEffect.Exit();
						Destroy(f_skillEffect);
						f_skillEffect = null;
					}
					else
					{
						if (!f_helper)
						{
							FocusStageCamera(f_skillEffectSprites[1].gameObject.transform.position, 0, 0, true);
						}
					}
				}
			}
			PlayMotionSound();
		}

		/// <summary>
		/// Leaps the character toward the left edge of the view, then plays the CommonNum motion
		/// with an effect on the null_guide object. The effect's signals play sounds, and for the
		/// normal character they hit everything near the view. The normal character then returns
		/// from beyond the view's left side with a jump to its start position.
		/// </summary>
		private void PlayBurningArrowDrop(int time)
		{
			if (time == 0)
			{
				f_helperJumped = false;
				f_tempActiveSkillTime = -1;
				f_tempActiveSkillEnabled = false;
				DisableCollider();
				if (f_helper)
				{
					// The helper is parented to the first camera, and its target x is minus half
					// that camera's width plus the collider width.
					f_sprite.SetParentGameObject(Work.cameras[0]);
					float x = -Work.cameras[0].GetRect().width * 0.5f;

					Vector3 position = f_sprite.transform.position;
					Vector3 px = position;
					px.x = x + f_info.colliderWidth;
					Vector3[] positions = new Vector3[2];
					// The first point lies halfway in x and 50 units higher, which gives an arc. A
					// move from x 100 to -300 passes through x -100.
					positions[0].Set(px.x - (px.x - position.x) / 2, position.y + 50, -5);
					positions[1].Set(px.x, position.y, -5);
					f_sprite.MovePositions(positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None);
				}
				else
				{
					// The shadow is scaled to zero during the leap and restored to 1 on landing or
					// at the finish.
					f_shadowSprite.SetScale(0, 0);

					// The magnification read before the first zoom is passed to the third zoom
					// call, and the landing x is read from the stage camera between those calls.
					float ex = Work.game.GetStage().GetMagnification();
					Work.game.GetStage().ZoomByCenterPinchPosition(f_targetObject.transform.position.x);

					Camera camera = Work.game.GetStage().GetStageCamera();
					// The target x is the camera's left edge plus the collider width plus 50,
					// minus the rigidbody's local position.
					Vector3 px = -f_rigidbody.transform.localPosition;
					px.x += camera.GetPosition().x - camera.GetRect().width * 0.5f + f_info.colliderWidth + 50;

					Vector3 position = f_sprite.GetPosition();
					f_sprite.SetPosition(position.x, position.y, -17);
					Vector3[] positions = new Vector3[2];
					positions[0].Set(px.x - (px.x - position.x) / 2, position.y + JUMP_HEIGHT, -17);
					positions[1].Set(px.x, position.y, -17);
					f_sprite.MovePositions(positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None);

					Work.game.GetStage().ZoomByCenterPinchPosition(f_targetObject.transform.position.x, 0, ex);
					Work.game.GetStage().ZoomByCenterPinchPosition(f_targetObject.transform.position.x, 0, 1.0f, 5);
				}
				PlayMotion(MotionType.JumpBegin, true);
			}
			else if (time == 3)
			{
				sound.effect.PlayOneShot(Constant.SE_JUMP, 0, 1.0f, 1.0f);
			}
			else if (time == 5)
			{
				PlayMotion(MotionType.JumpEnd, true);
			}
			else if (time == 10)
			{
				PlayMotion(MotionType.Idle, true);
			}
			else if (time == 14)
			{
				// At time 14 the CommonNum motion starts and its effect sprite is attached to
				// null_guide. Every later call checks that effect's receive param.
				PlayMotion(MotionType.CommonNum, false);
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject("null_guide"));
				f_skillEffectSprites[0].SetPosition(0, 0, -1);
				if (f_helper)
				{
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0, 0, 0);
					f_skillEffectSprites[0].SetScale(1.0f, 1.0f, 1.0f);
				}
			}
			if (time >= 14)
			{
				if (!f_tempActiveSkillEnabled)
				{
					// Receive param 0 plays the throw sound, and 1 plays the explosion and the
					// hit. Each is reset after use so it acts once.
					if (f_skillEffectSprites[0].GetAnimationReceiveParam() == 0)
					{
						sound.effect.PlayOneShot(Constant.SE_THROW, 0, 1.0f, 1.0f);
						f_skillEffectSprites[0].ResetAnimationReceiveParam();
					}
					else if (f_skillEffectSprites[0].GetAnimationReceiveParam() == 1)
					{
						sound.effect.PlayOneShot(Constant.SE_EXPLOSION, 0, 1.0f, 1.0f);
						f_skillEffectSprites[0].ResetAnimationReceiveParam();

						if (f_helper)
						{
							f_helperAttacked = true;
						}
						else
						{
							// Enemies that are not fainted are damaged when their position maps
							// into viewport range -0.1 to 1.1 on both axes, which is the view plus
							// a tenth on each side.
							UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
							List<Enemy> enemies = Work.game.GetEnemies();
							for (int i = 0; i < enemies.Count; i++)
							{
								if (!enemies[i].IsFainted())
								{
									Vector3 viewportPoint = camera.WorldToViewportPoint(enemies[i].GetPosition());
									if (viewportPoint.x > -0.1f && viewportPoint.x < 1.1f && viewportPoint.y > -0.1f && viewportPoint.y < 1.1f)
									{
										DamageEnemy(enemies[i], f_rigidbody.gameObject);
									}
								}
							}
							// Each unused gimmick is hit once if any of its positions lies in that
							// range. The break stops its other positions from hitting it again.
							List<GimmickObject> gimmickObjects = Work.game.GetStage().GetStageConstruct().GetGimmickObjects();
							for (int i = 0; i < gimmickObjects.Count; i++)
							{
								if (!gimmickObjects[i].IsUsed())
								{
									Vector3[] positions = gimmickObjects[i].GetPositions();
									if (positions != null)
									{
										for (int k = 0; k < positions.Length; k++)
										{
											Vector3 viewportPoint = camera.WorldToViewportPoint(positions[k]);
											if (viewportPoint.x > -0.1f && viewportPoint.x < 1.1f && viewportPoint.y > -0.1f && viewportPoint.y < 1.1f)
											{
												gimmickObjects[i].CollideObject(f_rigidbody.gameObject);
												break;
											}
										}
									}
								}
							}
						}
					}
				}

				// The end of the CommonNum motion is recorded as T, and the helper finishes and
				// hides at that point.
				if (f_tempActiveSkillTime == -1)
				{
					if (!IsMotioning(MotionType.CommonNum))
					{
						f_tempActiveSkillTime = time;
						if (f_helper)
						{
							f_skillFinished = true;
							Hide();
						}
					}
				}
				else
				{
					// Return path for the normal character, counted from T. At T+20 the sprite is
					// placed 100 units left of the view's lower-left world x at the start y and
					// jumps to the init position; JumpEnd plays at T+25, and the landing effect
					// and sound at T+30. Example: a T of 60 lands at 90.
					if (time == f_tempActiveSkillTime + 20)
					{
						Vector3 destination = Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();
						Vector3 position = f_sprite.GetPosition() + f_transformObject.transform.localPosition;
						UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
						f_sprite.SetPosition(-f_rigidbody.transform.localPosition.x + camera.ViewportToWorldPoint(Vector2.zero).x - 100, destination.y, position.z);
						f_transformObject.transform.localPosition = Vector3.zero;
						position = f_sprite.GetPosition();

						Vector3[] positions = new Vector3[2];
						// The arc's z is the init z plus f_layerOffset, which replaces the depth
						// of -17 set at the start.
						positions[0].Set(destination.x - (destination.x - position.x) / 2, destination.y + JUMP_HEIGHT,
							f_initPosition.z + f_layerOffset);
						positions[1].Set(destination.x, destination.y, f_initPosition.z + f_layerOffset);
						f_sprite.MovePositions(positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None);

						PlayMotion(MotionType.JumpBegin, true);
					}
					else if (time == f_tempActiveSkillTime + 20 + 5)
					{
						PlayMotion(MotionType.JumpEnd, true);
					}
					else if (time > f_tempActiveSkillTime + 20 + 5)
					{
						if (time == f_tempActiveSkillTime + 20 + 5 + 5)
						{
							f_effectSprites[5].Show();
							f_effectSprites[5].PlayAnimation("Open");
							f_shadowSprite.SetScale(1.0f, 1.0f, 1.0f);
							sound.effect.PlayOneShot(Constant.SE_LANDING, 0, 1.0f, 1.0f);

							PlayMotion(MotionType.Idle, true);
						}

						if (!f_sprite.IsPositionMoving())
						{
							f_skillFinished = true;
							f_shadowSprite.SetScale(1.0f, 1.0f, 1.0f);
						}
					}
				}

				PlayMotionSound();
			}
		}

		/// <summary>
		/// Plays the CommonNum motion with an effect on the weapon's parent object. Each animator
		/// parameter named attack plus a number triggers one strike: the helper reports a hit, and
		/// the normal character sweeps rows of raycasts at an angle taken from that number.
		/// </summary>
		private void PlayThrowingGrapplingHook(int time)
		{
			int phaseTime = f_helper ? 3 : 0;

			if (time == 0)
			{
				f_positionCalculated = false;
				if (f_helper)
				{
					PlayMotion(MotionType.Idle, true);
				}
			}
			if (time == phaseTime)
			{
				PlayMotion(MotionType.CommonNum, false);
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				f_skillEffectSprites[0].SetPosition(0, 0, -1.5f);
				if (f_helper)
				{
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0, 0, 0);
					f_skillEffectSprites[0].SetScale(1.0f, 1.0f, 1.0f);
				}
			}
			if (time >= phaseTime)
			{
				// Finishing is flagged as soon as the motion is over, but parameters present in
				// the same call are still handled below.
				if (!IsMotioning(MotionType.CommonNum))
				{
					f_skillFinished = true;
				}
				string[] parameters = f_animPlayer.GetParameters();
				if (parameters != null)
				{
					for (int i = 0; i < parameters.Length; i++)
					{
						if (!string.IsNullOrEmpty(parameters[i]) && parameters[i].StartsWith("attack"))
						{
							// A parameter of attack3 gives index 2. A suffix that is not an
							// integer makes int.Parse throw.
							int index = int.Parse(parameters[i].Replace("attack", string.Empty)) - 1;
							if (f_helper)
							{
								f_skillCutin.ResetSupportSkillAttacked();
								f_helperAttacked = true;
								AddHelperDamageEffect(index, 2);
								sound.effect.PlayOneShot(GetDamageSoundName(false), 0, 1.0f, 1.0f);
							}
							else
							{
								// Clearing f_attackObjects and removing the rigidbody from each
								// enemy's attack objects lets every strike hit the same enemies
								// again.
								f_attackObjects.Clear();
								List<Enemy> enemies = Work.game.GetEnemies();
								for (int k = 0; k < enemies.Count; k++)
								{
									enemies[k].RemoveAttackObject(f_rigidbody.gameObject);
								}
								// Reach is 625 times the attack range. The angle is 19 times the
								// index and is passed to Mathf.Cos and Mathf.Sin.
								float distance = 625 * f_attackRange.value;
								float angle = 19 * index;
								Vector3 position = GetPosition();
								Vector3 slope = (Vector3.right * Mathf.Cos(angle) + Vector3.up * Mathf.Sin(angle)).normalized;
								// widthI shifts each row right by (1 - slope.x) * 25, which is 0
								// for a flat slope.
								float widthI = (1 - slope.x) * 25;
								position.x -= f_halfCollideSize.x;
								position.y += 60;
								// Three rows start at the collider's left edge, the first 60 units
								// up and each next one 25 lower. Each row casts once forward from
								// its start and once backward from its far end.
								for (int k = 0; k < 3; k++)
								{
									RaycastAttack(position, slope, distance);
									position += slope * (distance);
									RaycastAttack(position, -slope, distance);
									position -= slope * (distance);
									position.x += widthI;
									position.y -= 25;
								}
							}
							f_animPlayer.ResetParameter(parameters[i]);
						}
					}
				}
				PlayMotionSound();
			}
		}

		/// <summary>
		/// Plays the CommonNum motion with an effect on the rigidbody. Each signal from that effect
		/// records a time T, after which a horizontal band on both sides of the character is hit at
		/// T+3 and again, higher up, at T+15. The skill finishes after the motion and animation
		/// stop and at least 15 ticks have passed since T.
		/// </summary>
		private void PlayChakramFrontAndRearAttack(int time)
		{
			int phaseTime = f_helper ? 3 : 0;

			if (time == 0)
			{
				f_tempActiveSkillTime = -1;
				f_positionCalculated = false;
				f_damageObjects.Clear();
				DisableCollider();
				if (f_helper)
				{
					// The helper slides 200 units right over 8 ticks before its motion starts at
					// time 3.
					MovePosition(f_sprite.transform.localPosition.x + 200, f_sprite.transform.localPosition.y, f_sprite.transform.localPosition.z, 8, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
				}
			}
			if (time == phaseTime)
			{
				PlayMotion(MotionType.CommonNum, false);
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_rigidbody.gameObject);
				f_skillEffectSprites[0].SetPosition(0, 0, -1);
				if (f_helper)
				{
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0, 0, 0);
					f_skillEffectSprites[0].SetScale(0.8f, 0.8f, 1.0f);
				}
			}
			if (time >= phaseTime)
			{
				if (!IsMotioning(MotionType.CommonNum) && !f_skillEffectSprites[0].IsAnimating() && f_tempActiveSkillTime != -1 && f_tempActiveSkillTime + 15 <= time)
				{
					f_skillFinished = true;
				}

				for (int i = 0; i < f_skillEffectSprites.Length; i++)
				{
					if (f_skillEffectSprites[i] != null && f_skillEffectSprites[i].GetAnimationReceiveParam() == 0)
					{
						// Each new signal moves T forward, so both hit passes below are
						// rescheduled from the latest signal.
						f_tempActiveSkillTime = time;
						sound.effect.PlayOneShot(Constant.SE_CUT4, 0, 1.0f, 1.0f);
						sound.effect.PlayOneShot(Constant.SE_DASH, 0, 1.0f, 1.0f);
						f_skillEffectSprites[i].ResetAnimationReceiveParam();

						if (f_helper)
						{
							f_helperAttacked = true;
							List<int> targets = Work.game.GetHelperTargetIndexes();
							for (int k = 0; k < targets.Count; k++)
							{
								// The helper adds one damage effect per helper target, passing
								// that target's position in the list and the last index.
								AddHelperDamageEffect(k, targets.Count - 1);
							}
						}
					}
				}
			}

			if (f_tempActiveSkillTime != -1)
			{
				if (f_tempActiveSkillTime + 3 == time)
				{
					if (f_helper)
					{
						sound.effect.PlayOneShot(GetDamageSoundName(false), 0, 1.0f, 1.0f);
					}
					else
					{
						// Example: with a range of 1.0 the band starts at x minus 630 and is 1260
						// wide, centred on the character, at y plus half the collider height.
						Vector3 position = GetPosition();
						float distance = 630;
						position.x -= distance * f_attackRange.value;
						position.y += f_halfCollideSize.y;
						DamageRange(position, distance * f_attackRange.value * 2, f_halfCollideSize.y, f_rigidbody.gameObject, f_halfCollideSize.y * 0.25f, AttackDirection.Horizontal, true);
					}
				}
				else if (f_tempActiveSkillTime + 15 == time)
				{
					if (!f_helper)
					{
						Vector3 position = GetPosition();
						float distance = 630;
						// The second pass sits at the collider's full height, and its height is
						// reduced by the barrier value, a quarter of half the collider height. At
						// these two times the helper only plays a sound at T+3 and does nothing at
						// T+15.
						float barrierHeight = f_halfCollideSize.y * 0.25f;
						position.x -= distance * f_attackRange.value;
						position.y += f_info.colliderHeight;
						DamageRange(position, distance * f_attackRange.value * 2, f_halfCollideSize.y - barrierHeight, f_rigidbody.gameObject, barrierHeight, AttackDirection.Horizontal, true);
					}
				}
			}
			PlayMotionSound();
		}
	}
}
