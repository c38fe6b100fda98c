/*
 * Three frame-driven active skills for a character: a thrown weapon that can lead into a
 * dash-and-strike on the enemy it hits, a knife slash that hits in front and then behind, and an
 * overhead flail swing. Each method is meant to be called once per frame with a frame counter that
 * begins at 0, and it acts only on the frames its branches name. The methods share scratch fields
 * (f_tempActiveSkillTime, f_tempActiveSkillIndex, f_tempActiveSkillUseTime,
 * f_tempActiveSkillEnabled, f_damageObjects), which each method resets on frame 0 before using
 * them. Helper characters run shortened visual-only variants that set f_helperAttacked instead of
 * dealing damage through DamageEnemy or DamageRange. Each skill ends by setting f_skillFinished
 * and hiding effect sprite 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evlelia {
	public partial class GameCharacter : BaseCharacter {

		// 砂まき攻撃
		private void PlaySandAttack(int time) {
			// Frame 0 clears every scratch marker to -1 or false, because the later phases treat
			// -1 as "not yet reached" when deciding which branch to run.
			if (time == 0) {
				// 状態の初期化
				f_tempActiveSkillTime = -1;
				f_tempActiveSkillIndex = -1;
				f_tempActiveSkillUseTime = -1;
				f_tempActiveSkillEnabled = false;
				f_positionCalculated = false;
				// スキルモーション再生
				PlayMotion(MotionType.CommonNum, false, MotionType.None);
				// 当たり判定オフ
				DisableCollider();
				// 武器スプライト生成
				f_skillWeaponSprites = new GameWeaponSprite[1];
				// Only one weapon sprite is created here; it is configured at SHOT_TIME_READY,
				// because its prefab is loaded then.
				f_skillWeaponSprites[0] = graphic.AddSprite(typeof(GameWeaponSprite), this) as GameWeaponSprite;
			} else if (time == SHOT_TIME_READY) {
				// 武器データ登録
				string weaponPrefabPath = "AnimPrefabs/" + f_weaponInfo.gameFilePath;
				// The prefab path is kept in weaponPrefabPath because the non-helper branch below
				// looks up the weapon's game object by that same path.
				f_skillWeaponSprites[0].SetData(weaponPrefabPath);
				f_skillWeaponSprites[0].SetProperty(Define.WeaponProperty.Physics);
				f_skillWeaponSprites[0].SetCheckPrefixName(Enemy.PREFIX_NAME);
				f_skillWeaponSprites[0].SetType(f_info.weaponType);
				// 武器の移動開始
				GameObject weaponObject = f_sprite.GetGameObject("null_throw");
				if (f_helper) {
					f_skillWeaponSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillWeaponSprites[0].DisableCollider();
					f_skillWeaponSprites[0].ResetPosition();
					f_skillWeaponSprites[0].SetSkillMode(true);
					// The helper weapon is not launched by physics: it starts at the locator with
					// z -5 and is tweened along a fixed arc.
					f_skillWeaponSprites[0].SetPosition(weaponObject.transform.position.x, weaponObject.transform.position.y, -5);
					Vector3 weaponInitPosition = weaponObject.transform.position;
					// Arc points are relative to the start. For a start of (0,0), the weapon peaks
					// at (250,200) and lands at (500,0) after 20 frames.
					Vector3[] weaponMovePositions = new Vector3[] {
						new Vector3(weaponInitPosition.x + 250, weaponInitPosition.y + 200, -5),
						new Vector3(weaponInitPosition.x + 500, weaponInitPosition.y, -5),
					};
					f_skillWeaponSprites[0].MovePositions(weaponMovePositions, 20, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None);
				}else {
					f_skillWeaponSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
					GameObject weaponObject2 = f_skillWeaponSprites[0].GetGameObject(weaponPrefabPath);
					// The non-helper weapon is a kinematic trigger, so Shot is left to drive its
					// flight and its hits are read later through GetHitCollideInfos.
					weaponObject2.collider.isTrigger = true;
					weaponObject2.rigidbody.isKinematic = true;
					if (f_attackType == Define.AttackType.Range) {
						// A ranged attacker parents the weapon to its whole sprite and keeps the
						// locator's offset from it; other attackers parent it directly to the
						// locator at zero offset.
						f_skillWeaponSprites[0].SetParentGameObject(f_sprite.gameObject);
						f_skillWeaponSprites[0].SetPosition(weaponObject.transform.position - f_sprite.gameObject.transform.position);
					}else {
						f_skillWeaponSprites[0].SetParentGameObject(weaponObject);
						f_skillWeaponSprites[0].SetPosition(0, 0, 0);
					}
					// Launch force grows linearly with attack range. For example, a range value of
					// 2 gives twice SKILL_THROWING_POWER on both x and y.
					f_skillWeaponSprites[0].Shot(new Vector3(SKILL_THROWING_POWER, SKILL_THROWING_POWER, 0) * f_attackRange.value);
				}
				sound.effect.PlayOneShot(Constant.SE_MISS_SMALL, 0);
			} else if (time > SHOT_TIME_READY) {
				// Phase 1 (the weapon is in flight) lasts while f_tempActiveSkillTime is still -1;
				// phase 2 starts once that field holds a start frame.
				if (f_tempActiveSkillTime == -1) {
					// 武器のアニメーション終了時、エフェクト再生
					bool end = false;
					if (f_helper) {
						// The helper steps back 30 units at frame 5 after the throw, and at frame
						// 15 spawns the impact effect 500 units right of the locator, where the
						// arc lands.
						if (time == 5 + SHOT_TIME_READY) {
							Vector3 supportPosition = f_sprite.GetPosition();
							f_sprite.MovePosition(supportPosition.x - 30, supportPosition.y, supportPosition.z, 25, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
						}
						if (time == 15 + SHOT_TIME_READY) {
							GameObject weaponObject = f_sprite.GetGameObject("null_throw");
							// Two effect slots are allocated because phase 2 fills slot 1.
							f_skillEffectSprites = new AnimationSprite[2];
							f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
							SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 1, "Open");
							f_skillEffectSprites[0].SetPosition(weaponObject.transform.position.x + 500, weaponObject.transform.position.y + 10, -12);
							f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
							sound.effect.PlayOneShot(Constant.SE_RESTART, 0);
							f_helperAttacked = true;
						}
						// For the helper, the flight phase ends as soon as the weapon reports it
						// is no longer shot.
						if (!f_skillWeaponSprites[0].IsShot()) {
							f_skillWeaponSprites[0].Hide();
							end = true;
						}
					}else {
						// 武器のカメラフォーカス
						Vector3 foucusPosition = new Vector3(-Mathf.Infinity, -Mathf.Infinity, 0);
						if (f_skillWeaponSprites[0].IsShown()) {
							if (foucusPosition.y < f_skillWeaponSprites[0].transform.position.y) {
								foucusPosition = f_skillWeaponSprites[0].transform.position;
							}
						}
						if (foucusPosition.x == -Mathf.Infinity) {
							foucusPosition = GetPosition();
						}
						// The camera follows only when the target has moved further right than
						// f_lastCameraPosition, so it never pans back left during the throw.
						if (f_lastCameraPosition.x < foucusPosition.x) {
							f_lastCameraPosition = foucusPosition;
							FocusStageCamera(foucusPosition, 0, 0);
						}
						if (f_skillWeaponSprites[0].IsShot()) {
							// 敵または弾へのダメージ確認
							List<GameWeaponSprite.CollideInfo> hitCollideInfos = f_skillWeaponSprites[0].GetHitCollideInfos();
							// Each hit replaces f_skillEffectSprites with a fresh two-slot array
							// and spawns an impact effect in slot 0.
							for (int i = 0; i < hitCollideInfos.Count; i++) {
								f_skillEffectSprites = new AnimationSprite[2];
								f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
								SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 1, "Open");
								Vector3 weaponPosition = f_skillWeaponSprites[0].GetPosition();
								// This works out to the collider's position, so the effect is
								// placed halfway between weapon and target. For example, a weapon
								// at (0,0) and a target at (100,40) give an effect at (50,20).
								Vector3 enemyPosition = (weaponPosition + (hitCollideInfos[i].collider.transform.position - weaponPosition));
								f_skillEffectSprites[0].SetPosition((enemyPosition.x + weaponPosition.x) / 2.0f, (enemyPosition.y + weaponPosition.y) / 2.0f, LAYER_DAMAGE_EFFECT);
								// Colliders whose names start with Enemy.PREFIX_NAME are enemies;
								// all other hit colliders are handled as projectiles.
								if (hitCollideInfos[i].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME)) {
									// 敵
									CollisionEvent rigidbodyEvent = hitCollideInfos[i].collider.gameObject.GetComponent<CollisionEvent>();
									if (rigidbodyEvent != null) {
										Enemy enemy = SearchBaseCharacter(hitCollideInfos[i].collider.gameObject, Enemy.PREFIX_NAME, false) as Enemy;
										if (enemy != null) {
											List<Enemy> enemies = Work.game.GetEnemies();
											for (int j = 0; j < enemies.Count; j++) {
												if (enemies[j] == enemy) {
													// The enemy's position in Work.game.GetEnemies() is
													// stored; phase 2 uses this index to find the target
													// again. A later hit in the same flight overwrites
													// it.
													f_tempActiveSkillIndex = j;
													enemy.PlayMotion(BaseCharacter.MotionType.Damage1, false, BaseCharacter.MotionType.Idle);
													sound.effect.PlayOneShot(Constant.SE_RESTART, 0);
													break;
												}
											}
										}
									}
								} else {
									// 弾
									CollisionEvent rigidbodyEvent = hitCollideInfos[i].collider.gameObject.GetComponent<CollisionEvent>();
									if (rigidbodyEvent != null) {
										// The projectile receives the collision event as if it had
										// hit this character's rigidbody.
										rigidbodyEvent.CollideObject(f_rigidbody.gameObject, null, hitCollideInfos[i].collider.gameObject);
									}
									if (f_info.weaponProperty == Define.WeaponProperty.Physics && f_weaponInfo.damageEffectForced) {
										// ダメージエフェクトを強制表示
										Vector2 targetPosition = new Vector2(Mathf.Infinity, Mathf.Infinity);
										Vector3 rayPosition = f_skillWeaponSprites[0].GetPosition();
										RaycastHit rayInfo;
										// The ray runs from the weapon toward the projectile's
										// center, and the first surface it hits gives the effect
										// position. If nothing is hit, x stays infinite and no
										// effect is added.
										if (Physics.Raycast(rayPosition, hitCollideInfos[i].collider.gameObject.transform.position - rayPosition, out rayInfo)) {
											targetPosition.Set(rayInfo.point.x, rayInfo.point.y);
										}
										if (targetPosition.x != Mathf.Infinity) {
											AddDamageEffect(targetPosition, (Define.WeaponType)(-1), f_skillWeaponSprites[0]);
											if (!string.IsNullOrEmpty(f_weaponInfo.targetDamageSoundName)) {
												sound.effect.PlayOneShot(f_weaponInfo.targetDamageSoundName, 0);
											}
										}
									}
								}
							}
						} else {
							f_skillWeaponSprites[0].Hide();
							end = true;
						}
					}
					// 攻撃モーション終了後に再生
					if (end && !IsMotioning(f_weaponInfo.motionType)) {
						foreach (GameWeaponSprite weaponSprite in f_skillWeaponSprites) {
							graphic.RemoveSprite(weaponSprite);
						}
						f_skillWeaponSprites = null;
						// Phase 2 is scheduled for the next frame only if an enemy was hit, or
						// always for a helper; otherwise the skill ends here and the character is
						// restored to its starting depth.
						if (f_tempActiveSkillIndex != -1 || f_helper) {
							f_tempActiveSkillTime = time + 1;
						} else {
							f_skillFinished = true;
							f_playable = false;
							Vector3 ownerPosition = f_sprite.GetPosition();
							SetPosition(ownerPosition.x, ownerPosition.y, f_initPosition.z);
							f_effectSprites[0].SetAlpha(1);
							f_effectSprites[0].Hide();
							// A zero shadow scale means the shadow was hidden, so it is grown back
							// to full size over SHADOW_TIME_SCALE frames.
							if (f_shadowSprite.GetScale().x == 0) {
								SetTrigger(true);
								f_shadowSprite.MoveScale(1, 1, 1, SHADOW_TIME_SCALE, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
							}
						}
					}
				} else if (time >= f_tempActiveSkillTime) {
					// Phase 2 timeline, counted from f_tempActiveSkillTime plus this wait (2
					// frames for a helper, 10 otherwise): the dash happens at +0, the strike at
					// +10, hit sounds at +16, +22, +28 and +34, and the helper hand-off at +18.
					int waitTime = f_helper ? 2 : 10;
					if (time == f_tempActiveSkillTime + waitTime) {
						if (!f_helper) {
							// 敵をフォーカス
							foreach (GameCharacter character in Work.game.GetCharacters()) {
								// Hit-point gauges on all characters and on every enemy except the
								// target are hidden, so only the target's gauge stays visible
								// while the camera zooms in.
								character.DisableHitPointGauge();
							}
							List<Enemy> enemies = Work.game.GetEnemies();
							for (int i = 0; i < enemies.Count; i++) {
								if (i != f_tempActiveSkillIndex) {
									enemies[i].DisableHitPointGauge();
								}
							}
							Vector3 targetPosition = enemies[f_tempActiveSkillIndex].GetPosition();
							FocusStageCamera(targetPosition, 5, Work.game.GetStage().GetMagnification());
							// 対象へゆっくり移動
							Vector3 parentPosition = f_rigidbody.transform.parent.position;
							// The enemy's world position is turned into the rigidbody's local
							// space, and the rigidbody's current local position is saved so that
							// the jump back can return to it.
							targetPosition -= parentPosition;
							// The character stops beside the target, clear of both half-widths
							// plus 100. For example, an enemy at local x 800 with half-widths 40
							// and 30 puts the character at x 630.
							targetPosition.x -= enemies[f_tempActiveSkillIndex].GetHalfCollideSize().x + f_halfCollideSize.x + 100;
							f_tempActiveSkillPosition = f_rigidbody.transform.localPosition;
							f_rigidbody.transform.localPosition = new Vector3(targetPosition.x, targetPosition.y, -5);
						}
						f_shadowSprite.SetScale(0, 0, 1.0f);
					} else if (time == f_tempActiveSkillTime + waitTime + 10) {
						// スキルモーション再生
						PlayMotion(MotionType.Skill2, false, MotionType.None);
						// エフェクト生成
						f_skillEffectSprites[1] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
						SetSkillEffectSprite(1, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
						f_skillEffectSprites[1].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
						f_skillEffectSprites[1].SetPosition(0, 0, -1);
						if (f_helper) {
							// ヘルパー/スキルカットイン時に制御を引き継がせる
							Vector3 supportPosition = f_sprite.GetPosition();
							f_sprite.CancelMovePosition();
							f_sprite.MovePosition(supportPosition.x + 210, supportPosition.y, supportPosition.z, 3, Mathf.InterpolationMode.InCubic, Mathf.InterpolationLoopType.None);
							f_skillEffectSprites[1].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
							f_skillEffectSprites[1].SetRotation(0, 0, 0);
							f_skillEffectSprites[1].SetScale(1, 1, 1);
							AddHelperDamageEffect(0, -1);
						} else {
							// ダメージ処理
							List<Enemy> enemies = Work.game.GetEnemies();
							// Damage is dealt once at the strike frame; the later sounds only
							// accompany the rest of the motion.
							DamageEnemy(enemies[f_tempActiveSkillIndex], f_targetObject);
							// A disable is tried only on an enemy that is not already disabled,
							// has a positive default attack and is not fainted.
							// activeSkillParams[0] is the percent chance (a value of 30 succeeds
							// when Random.Range(0,100) returns 0–29), and activeSkillParams[1] is
							// the number of turns.
							if (
								enemies[f_tempActiveSkillIndex].GetDisableTurn() <= 0
								&& enemies[f_tempActiveSkillIndex].GetAttackPointOfDefault() > 0 && !enemies[f_tempActiveSkillIndex].IsFainted()
								&& UnityEngine.Random.Range(0, 100) < f_skillInfo.activeSkillParams[0]
							) {
								// 行動不能付与
								ActiveSkillInfo tempActiveSkillInfo = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
								enemies[f_tempActiveSkillIndex].SetDisableTurn(f_skillInfo.activeSkillParams[1], tempActiveSkillInfo.effectPrefixPaths[2]);
							}
						}
						sound.effect.PlayOneShot(Constant.SE_DAMAGE2, 0);
					} else if (time == f_tempActiveSkillTime + waitTime + 10 + 6) {
						sound.effect.PlayOneShot(Constant.SE_DAMAGE2, 0);
					} else if (time == f_tempActiveSkillTime + waitTime + 10 + 8) {
						if (f_helper) {
							// At +18 the helper tells the skill cut-in that its support attack is
							// done and marks itself as having attacked.
							BaseCharacter.f_skillCutin.ResetSupportSkillAttacked();
							f_helperAttacked = true;
						}
					} else if (time == f_tempActiveSkillTime + waitTime + 10 + 12) {
						sound.effect.PlayOneShot(Constant.SE_DAMAGE2, 0);
					} else if (time == f_tempActiveSkillTime + waitTime + 10 + 18) {
						sound.effect.PlayOneShot(Constant.SE_DAMAGE2, 0);
					} else if (time == f_tempActiveSkillTime + waitTime + 10 + 24) {
						sound.effect.PlayOneShot(Constant.SE_DAMAGE2, 0);
					} else if (time > f_tempActiveSkillTime + waitTime + 10 + 24) {
						// スキルモーション再生終了か、スキル発動後の遷移
						if (!IsMotioning(MotionType.Skill2) && f_tempActiveSkillUseTime == -1)  {
							f_tempActiveSkillUseTime = time;
						} else if (time == f_tempActiveSkillUseTime + 10) {
							if (f_helper) {
								f_skillFinished = true;
								f_effectSprites[0].SetAlpha(1);
								f_effectSprites[0].Hide();
							} else {
								// 敵から離れる処理
								PlayMotion(MotionType.JumpBegin, false, MotionType.None);
								sound.effect.PlayOneShot(Constant.SE_JUMP, 0);
								// The return path goes from the current position, through a
								// midpoint raised by JUMP_HEIGHT, back to the saved position. For
								// example, from x 630 to a saved x 0, the peak is at x 315.
								Vector3[] jumpPositions = new Vector3[3];
								Vector3 tagetPosition = f_rigidbody.transform.localPosition;
								jumpPositions[0].Set(tagetPosition.x, tagetPosition.y, tagetPosition.z);
								jumpPositions[1].Set(f_tempActiveSkillPosition.x - (f_tempActiveSkillPosition.x - tagetPosition.x) / 2.0f, f_tempActiveSkillPosition.y + JUMP_HEIGHT, f_tempActiveSkillPosition.z);
								jumpPositions[2].Set(f_tempActiveSkillPosition.x, f_tempActiveSkillPosition.y, f_tempActiveSkillPosition.z);
								// The tween lasts ten frames converted to seconds (about 0.17 s at
								// 60 fps). Its completion callback sets f_tempActiveSkillEnabled,
								// which gates the final branch below.
								iTween.MoveTo(f_rigidbody.gameObject, iTween.Hash("path", jumpPositions, "movetopath", false, "time", 10f / systemConfig.fps, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "oncomplete", (Action<object>)delegate(object param) {
									PlayMotion(MotionType.Idle, true, MotionType.None);
									f_tempActiveSkillEnabled = true;
								}));
							}
						} else if (time == f_tempActiveSkillUseTime + 15) {
							PlayMotion(MotionType.JumpEnd, false, MotionType.None);
						} else if (time == f_tempActiveSkillUseTime + 20) {
							f_effectSprites[5].Show();
							f_effectSprites[5].PlayAnimation("Open");
							f_shadowSprite.SetScale(1.0f, 1.0f, 1.0f);
							sound.effect.PlayOneShot(Constant.SE_LANDING, 0);
							PlayMotion(MotionType.Idle, true, MotionType.None);
						} else if (time > f_tempActiveSkillUseTime + 20 && f_tempActiveSkillEnabled) {
							f_shadowSprite.SetScale(1.0f, 1.0f, 1.0f);
							if (!f_helper) {
								// 引き戻し
								foreach (GameCharacter character in Work.game.GetCharacters()) {
									character.EnableHitPointGauge();
								}
								List<Enemy> enemies = Work.game.GetEnemies();
								for (int i = 0; i < enemies.Count; i++) {
									if (i != f_tempActiveSkillIndex) {
										enemies[i].EnableHitPointGauge();
									}
								}
								FocusStageCamera(GetPosition(), 0, 0);
							}
							if (!IsPhysics() || !IsShown()) {
								f_skillFinished = true;
								f_effectSprites[0].SetAlpha(1);
								f_effectSprites[0].Hide();
							}
						}
						// While the jump tween runs, the camera follows the character every frame.
						if (!f_tempActiveSkillEnabled && f_tempActiveSkillUseTime != -1 && !f_helper) {
							FocusStageCamera(GetPosition(), 0, 0);
						}
					}
				}
			}
		}

		// スモールナイフ前後攻撃モーション
		private void PlaySmallKnifeFrontAndRearAttack(int time) {
			// Physics is paused and disabled for the whole skill, and damaged-object tracking
			// starts empty.
			if (time == 0) {
				// 物理演算を一時オフ
				PausePhysics(true);
				DisablePhysics();
				ResumeMotion();
				f_damageObjects.Clear();
				if (f_helper) {
					DisableCollider();
					// モーション再生
					PlayMotion(MotionType.Squat, false, MotionType.None);
				}
			}
			// A helper runs the whole timeline 8 frames later, after a squat and a 200-unit
			// forward hop at frame 3.
			int addCheckTime = 0;
			if (f_helper) {
				addCheckTime = 8;
				if (time == 3) {
					MovePosition(f_sprite.transform.localPosition.x + 200, f_sprite.transform.localPosition.y + 10, f_sprite.transform.localPosition.z, 5, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
				}
			}
			if (time == addCheckTime) {
				// モーション再生
				PlayMotion(MotionType.CommonNum, false, MotionType.None);
				// スキルエフェクト表示
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				f_skillEffectSprites[0].SetPosition(0, 0, -1);
				// 攻撃時の距離
				if (f_helper) {
					// ヘルパー攻撃
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0, 0, 0);
					f_skillEffectSprites[0].SetScale(1, 1, 1);
					f_helperAttacked = true;
					// エモーション表示
					AnimationSprite emotionSprite = AddDamageEffect(new Vector2(GetPosition().x + f_halfCollideSize.x, GetPosition().y + f_halfCollideSize.y));
					emotionSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					// ダメージ効果音
					sound.effect.PlayOneShot(GetDamageSoundName(), 0);
				} else {
					// カメラフォーカス
					MoveStageCamera(GetPosition(), Work.game.GetStage().GetSaveMagnification(), 0, Mathf.InterpolationMode.Linear, true);
					Work.game.GetStage().SaveCamera();
					Work.game.GetStage().SetIgnoreMoveScale();
					FocusStageCamera(GetPosition(), 0, 1.0f, false);
					// The reach is four collider widths scaled by attack range. For example, a
					// width of 100 and a range of 1 give a reach of 400.
					float addAttackWidth = f_info.colliderWidth * 4 * f_attackRange.value;
					Vector3 startPositionFront = GetPosition();
					// The front sweep starts half a collider width behind the character's x and
					// reaches forward. With a width of 100 and a reach of 400, it covers x-50 to
					// x+350.
					startPositionFront.x -= f_info.colliderWidth * 0.5f;
					startPositionFront.y += f_info.colliderHeight;
					// 前方攻撃
					DamageRange(startPositionFront, addAttackWidth, f_info.colliderHeight, f_rigidbody.gameObject, f_halfCollideSize.y * 0.25f, AttackDirection.Horizontal, false, true, false);
				}
				sound.effect.PlayOneShot(Constant.SE_CUT, 0);
			} else if (time == addCheckTime + 5) {
				sound.effect.PlayOneShot(Constant.SE_CUT, 0);
			} else if (time == addCheckTime + 10) {
				sound.effect.PlayOneShot(Constant.SE_CUT, 0);
			} else if (time == addCheckTime + 15) {
				// The rear sweep, 15 frames after the front one, mirrors it behind the character.
				// With the same numbers, its start is x-350, so it covers x-350 to x+50.
				if (!f_helper) {
					float addAttackWidth = f_info.colliderWidth * 4 * f_attackRange.value;
					Vector3 startPositionRear = GetPosition();
					startPositionRear.x -= addAttackWidth - f_info.colliderWidth * 0.5f;
					startPositionRear.y += f_info.colliderHeight;
					// 後方攻撃
					DamageRange(startPositionRear, addAttackWidth, f_info.colliderHeight, f_rigidbody.gameObject, f_halfCollideSize.y * 0.25f, AttackDirection.Horizontal, false, true, false);
				}
				sound.effect.PlayOneShot(Constant.SE_CUT, 0);
			} else if (time == addCheckTime + 15 + 5) {
				sound.effect.PlayOneShot(Constant.SE_CUT, 0);
			} else if (time == addCheckTime + 15 + 10) {
				sound.effect.PlayOneShot(Constant.SE_CUT, 0);
			} else if (time > addCheckTime + 15 + 10 && !IsMotioning(MotionType.CommonNum)) {
				// モーション再生終了時処理
				f_damageObjects.Clear();
				if (!f_helper) {
					// フォーカス修正
					FocusStageCamera(GetPosition(), 0, 0);
				}
				// The finishing check repeats on every frame after the motion ends, until physics
				// is off or the character is hidden.
				if (!IsPhysics() || !IsShown()) {
					// スキル終了
					f_skillFinished = true;
					if (!f_helper) {
						// カメラフォーカス
						Work.game.GetStage().ReturnCamera(0, Mathf.InterpolationMode.Linear);
						Work.game.GetStage().ResetIgnoreMoveScale();
						FocusStageCamera(GetPosition(), 0, 0);
					}
					f_effectSprites[0].SetAlpha(1);
					f_effectSprites[0].Hide();
				}
			}
		}

		// タテ大薙ぎ攻撃
		private void PlaySwingFlailDown(int time) {
			// Frame 0 resets the end marker that the final branch uses to time the finish.
			if (time == 0) {
				DisableCollider();
				f_positionCalculated = false;
				f_tempActiveSkillTime = -1;
				f_damageObjects.Clear();
			}
			int addCheckTime = 0;
			// A helper starts 12 frames later and first slides 100 units forward at frame 2.
			if (f_helper) {
				addCheckTime = 12;
				if (time == 2) {
					Vector3 supportPosition = f_sprite.GetPosition();
					f_sprite.MovePosition(supportPosition.x + 100, supportPosition.y, supportPosition.z, 5, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
				}
			}
			if (time == addCheckTime) {
				// モーション再生
				PlayMotion(MotionType.CommonNum, false, MotionType.None);
				// スキルエフェクト表示
				f_sprite.Hide("weapon");
				f_sprite.Hide("weapon_sub");
				if (!f_helper) {
					FocusStageCamera(GetPosition(), 3, CAMERA_MAGNIFICATION_MIN);
				}
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				// The effect's local z is offset by the sprite's z.
				f_skillEffectSprites[0].SetPosition(0, 0, LAYER_SKILL_EFFECT - f_sprite.GetPosition().z);
				if (f_helper) {
					// ヘルパー攻撃
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0, 0, 0);
					f_skillEffectSprites[0].SetScale(1, 1, 1);
				}
				// アニメーション再生座標を調整
				f_animPlayer.AddEffectObject(f_skillEffectSprites[0].GetGameObject(), f_weaponInfo.parentObjectName);
			} else if (time == 5 + addCheckTime) {
				// The shadow collapses at frame 5 while the character is airborne, and is restored
				// at frame 20 on landing.
				f_shadowSprite.SetScale(0, 0, 1.0f);
				sound.effect.PlayOneShot(Constant.SE_JUMP, 0);
			} else if (time == 7 + addCheckTime) {
				if (!f_helper) {
					Vector3 startPosition = f_rigidbody.transform.position;
					// The first vertical sweep, at frame 7, is one collider width wide and starts
					// two collider heights above the rigidbody, covering that height plus 0.2.
					float addAttackHeight = f_info.colliderHeight * 2;
					startPosition.x -= f_info.colliderWidth * 0.5f;
					startPosition.y += addAttackHeight;
					DamageRange(startPosition, f_info.colliderWidth, addAttackHeight + 0.2f, f_rigidbody.gameObject, f_halfCollideSize.x, AttackDirection.Vertical, true);
				}
			} else if (time == 18 + addCheckTime) {
				sound.effect.PlayOneShot(Constant.SE_THROW, 0);
				if (f_helper) {
					f_helperAttacked = true;
				} else {
					Vector3 startPosition = f_transformObject.transform.position;
					float addAttackHeight = f_info.colliderHeight * 2;
					startPosition.x -= f_info.colliderWidth * 0.5f;
					startPosition.y += f_info.colliderHeight;
					// The second vertical sweep, at frame 18, starts one collider height above the
					// transform object and is eight half-widths wide, so it is four times wider
					// than the first.
					DamageRange(startPosition, f_halfCollideSize.x * 8, addAttackHeight + 0.2f, f_rigidbody.gameObject, f_halfCollideSize.x, AttackDirection.Vertical, true);
				}
			} else if (time == 19 + addCheckTime) {
				if (f_helper) {
					sound.effect.PlayOneShot(GetDamageSoundName(), 0);
				}
			} else if (time == 20 + addCheckTime) {
				f_shadowSprite.SetScale(1.0f, 1.0f, 1.0f);
				sound.effect.PlayOneShot(Constant.SE_LANDING, 0);
			} else if (time == 25 + addCheckTime) {
				if (!f_helper) {
					Vector3 startPosition = f_transformObject.transform.position;
					// The final horizontal sweep at frame 25 covers three collider widths,
					// starting 2.5 widths behind the character. For example, a width of 100 covers
					// x-250 to x+50.
					float addAttackWidth = f_info.colliderWidth * 3;
					startPosition.x -= f_info.colliderWidth * 2.5f;
					startPosition.y += f_info.colliderHeight;
					DamageRange(startPosition, addAttackWidth, f_info.colliderHeight, f_rigidbody.gameObject, f_halfCollideSize.y * 0.25f, AttackDirection.Horizontal, true);
				}
			} else if (time > 25 + addCheckTime && !IsMotioning(MotionType.CommonNum)) {
				// After the motion ends, a helper idles for 3 extra frames before finishing; other
				// characters finish on the same frame.
				int limit = f_helper ? 3 : 0;
				if (f_tempActiveSkillTime == -1) {
					f_tempActiveSkillTime = time;
					if (f_helper) {
						PlayMotion(MotionType.Idle, true, MotionType.None);
					}
				}
				if (f_tempActiveSkillTime + limit == time) {
					// スキル終了
					f_skillFinished = true;
					f_animPlayer.RemoveEffectObject(f_skillEffectSprites[0].GetGameObject());
					f_effectSprites[0].SetAlpha(1);
					f_effectSprites[0].Hide();
				}
			}
		}
	}
}
