/*
 * Runs one frame of a character's randomly triggered active skill, where `time` counts frames from
 * zero, and must be called once per frame with increasing `time` until `f_skillFinished` becomes
 * true. With `f_randomActiveSkillIndex` at -1 it throws weapon sprites once the animation raises
 * the throw parameter, then tracks their flight until every one has stopped. Otherwise it hides
 * itself, spawns a partner copy of the character at that index to run the partner's skill, then
 * restores itself once the partner faints or goes idle. Frame checkpoints and flags such as
 * `f_tempActiveSkillEnabled`, `f_tempActiveSkillTime` and `f_tempActiveSkillIndex` persist across
 * calls and select the phase.
 */
using System.Collections.Generic;
using UnityEngine;
using Evlelia;
using Evlelia.Serial;


namespace Evlelia {
using CharacterType = Constant.CharacterType;


////////////////////////////////////////////////////////////////
// プレイヤ クラス
////////////////////////////////////////////////////////////////

public partial class GameCharacter	: BaseCharacter {

#region 内部処理


	////////////////////////////////
/// <summary>
/// ランダム発動スキルを再生する
/// </summary>
////////////////////////////////////////////////////////////////////////////////
private void PlayRandomActiveSkill(int time) {

	// パートナーなし（投擲スキル）
	if (f_randomActiveSkillIndex == -1) {

		// 初期化
		if (time == 0) {

			// Frame 0 only starts the weapon motion; no sprites exist yet, so the later phases
			// rely on the throw parameter being raised by this animation.
			PlayMotion(f_weaponInfo.motionType, false, MotionType.None);

			// 擬似アクティブスキルの有効フラグをセット
			f_tempActiveSkillEnabled = false;

		// スローイング射出待ち
		} else if (f_tempActiveSkillEnabled == false) {

			// Polls animation parameters every frame until the throw parameter appears; it is
			// reset after handling so the weapons are created once.
			string[]	paramNames = f_animPlayer.GetParameters();
			if (paramNames != null) {

				for (int i = 0; i < paramNames.Length; i++) {

					if (paramNames[i] == PARAM_NAME_ATTACK_THROW) {

						// 有効フラグをオン
						f_tempActiveSkillEnabled = true;

						// SE
						sound.effect.PlayOneShot(Constant.SE_THROW, 0, 1, 1, 0);

						// カメラ追従位置をリセット
						f_lastCameraPosition.Set(-Mathf.Infinity, Mathf.Infinity, 0);

						// エフェクトスプライトを表示
						f_effectSprites[0].Show();
						f_effectSprites[0].PlayAnimation("Open");
						if (f_helper == true) {
							f_effectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
						}


						// 武器追加
						f_skillWeaponSprites = new GameWeaponSprite[f_skillInfo.activeSkillParams[0]];
						// Every thrown sprite loads the same prefab from the character's weapon
						// path.
						string	filePath = "AnimPrefabs/" + f_weaponInfo.gameFilePath;
						// Launch force scales with attack range; for example a range value of 2
						// doubles both x and y components of `SKILL_THROWING_POWER`.
						Vector3	throwingPower = new Vector3(SKILL_THROWING_POWER, SKILL_THROWING_POWER, 0) * f_attackRange.value;
						for (int j = 0; j < f_skillWeaponSprites.Length; j++) {

							f_skillWeaponSprites[j] = graphic.AddSprite(typeof(GameWeaponSprite), this) as GameWeaponSprite;
							f_skillWeaponSprites[j].SetData(filePath);
							f_skillWeaponSprites[j].SetProperty(f_info.weaponProperty);
							f_skillWeaponSprites[j].SetCheckPrefixName(Enemy.PREFIX_NAME);
							f_skillWeaponSprites[j].SetType(f_info.weaponType);

							// The `null_throw` node of the character sprite is the spawn point for
							// each weapon.
							GameObject	nullObj = f_sprite.GetGameObject("null_throw", null);
							
							// 助っ人
							if (f_helper == true) {

								// In helper mode the weapons are purely visual: drawn in front, no
								// collider, moved by interpolation rather than physics.
								f_skillWeaponSprites[j].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
								f_skillWeaponSprites[j].DisableCollider();
								f_skillWeaponSprites[j].ResetPosition();
								f_skillWeaponSprites[j].SetSkillMode(true);
								f_skillWeaponSprites[j].SetPosition(nullObj.transform.position.x, nullObj.transform.position.y, -5);
								f_skillWeaponSprites[j].SetScale(f_sprite.transform.lossyScale.x, f_sprite.transform.lossyScale.y, 1);
								f_skillWeaponSprites[j].SetRotation(0, 0, f_sprite.transform.eulerAngles.z);
							} else {

								// In normal mode each weapon becomes a kinematic trigger named
								// with `PREFIX_NAME` so collisions can identify it.
								f_skillWeaponSprites[j].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);

								GameObject weaponObject = f_skillWeaponSprites[j].GetGameObject(filePath, null);
								weaponObject.name = PREFIX_NAME + "weapon_skill_" + j;
								weaponObject.collider.isTrigger = true;
								weaponObject.rigidbody.isKinematic = true;

								// Contact attackers parent the weapon to the sprite, offset by the
								// spawn node's relative position; others parent it directly to the
								// spawn node at zero offset.
								if (f_attackType == Define.AttackType.CONTACT) {
									f_skillWeaponSprites[j].SetParentGameObject(f_sprite.gameObject);
									f_skillWeaponSprites[j].SetPosition(nullObj.transform.position - f_sprite.gameObject.transform.position);
								} else {
									f_skillWeaponSprites[j].SetParentGameObject(nullObj);
									f_skillWeaponSprites[j].SetPosition(0, 0, 0);
								}
							}

							// 軌道をセット
							if (f_trajectoryType == Define.TrajectoryType.PARABOLOID) {
								if (f_helper == true) {

									// `eulerAngles.z` is in degrees but `Mathf.Sin` takes radians,
									// so this value comes from the angle treated as radians,
									// scaled by 500.
									float	posY = Mathf.Sin(f_sprite.transform.eulerAngles.z) * 500f;

									Vector3	basePos	 = nullObj.transform.position;
									Vector3[]	positions = new Vector3[2];
									// Two waypoints form the arc: a midpoint 250 right and 200 up
									// plus half the tilt offset, then the end point 500 right at
									// the full tilt offset.
									positions[0].Set(basePos.x + 250, basePos.y + 200 + (posY * 0.5f), -5);
									positions[1].Set(basePos.x + 500, basePos.y + posY,                -5);
									// Each weapon starts `j * 10` frames after the previous one,
									// so three weapons depart at frames 0, 10 and 20 after the
									// throw.
									f_skillWeaponSprites[j].MovePositions(positions, 30, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, j * 10);
								} else {
									// Normal parabolic throws use the physics launch with the
									// range-scaled force and the same staggered delay.
									f_skillWeaponSprites[j].Shot(throwingPower, j * 10);
								}

							} else {

								if (f_helper == true) {
									f_skillWeaponSprites[j].MovePosition(nullObj.transform.position.x + 500f,
																		 nullObj.transform.position.y + Mathf.Sin(f_sprite.transform.eulerAngles.z) * 500f,
																		 -5f, 10,
																		 Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, j * 10);
								} else {
									// Straight throws travel a range-scaled distance; frame count
									// is distance divided by shot speed, e.g. 600 at speed 20
									// takes 30 frames.
									float distance = SKILL_THROWING_DISTANCE * f_attackRange.value;
									f_skillWeaponSprites[j].SetRotation(0, 0, 0);
									f_skillWeaponSprites[j].MovePosition(distance,
										0,
										-1,
										(int)(distance / f_weaponInfo.shotSpeed),
										Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, j * 10);
								}
							}
						}

						// パラメータを消去
						f_animPlayer.ResetParameter(paramNames[i]);
					}
				}
			}

		// スロー攻撃
		} else {

			// Recounted from zero every frame; the skill ends only on a frame where all weapons
			// are stopped.
			int	finished = 0;

			// 助っ人モード
			if (f_helper == true) {

				// 着弾（着弾が複数ある場合の対処のため、SEはフラグ制）
				bool	seFlag = false;

				// A helper weapon that is no longer moving has landed; if still shown it gets a
				// hit effect, then it is hidden and counted.
				for (int j = 0; j < f_skillWeaponSprites.Length; j++) {

					if (f_skillWeaponSprites[j].IsShot() == false) { 
						if (f_skillWeaponSprites[j].IsShown() == true) {

							AddHelperDamageEffect(j);

							// Several weapons can land in one frame, so the hit sound plays at
							// most once per frame.
							if (seFlag == false) {

								seFlag = true;
								sound.effect.PlayOneShot(GetDamageSoundName(false), 0, 1, 1, 0);
							}
						}

						f_skillWeaponSprites[j].Hide();
						f_helperAttacked = true;
						finished++;
					}
				}

			// 通常モード
			} else {

				// 攻撃点の座標
				Vector3	fromPosition = new Vector3(-Mathf.Infinity, -Mathf.Infinity);

				// The camera follows the highest shown weapon; the start y of negative infinity
				// makes any shown weapon win.
				for (int j = 0; j < f_skillWeaponSprites.Length; j++) {

					if (f_skillWeaponSprites[j].IsShown() == true) {

						// 攻撃点の座標
						if (fromPosition.y < f_skillWeaponSprites[j].transform.position.y) {
							fromPosition = f_skillWeaponSprites[j].transform.position;
						}
					}
				}

				// 座標がない場合
				if (fromPosition.x == -Mathf.Infinity) {
					// With no weapon shown, the character's own position is used instead.
					fromPosition = GetPosition();
				}

				// 右にずれていればカメラ位置を変更
				if (f_lastCameraPosition.x < fromPosition.x) {

					// The camera only ever moves right; the throw set the stored x to negative
					// infinity so the first frame always focuses.
					f_lastCameraPosition = fromPosition;	// 座標を更新
					FocusStageCamera(fromPosition, 0, 0, true);
				}

				for (int j = 0; j < f_skillWeaponSprites.Length; j++) {

					// Only moving weapons report hits; stopped ones are hidden and counted below.
					if (f_skillWeaponSprites[j].IsShot() == true) {

						// 当たり判定
						List<GameWeaponSprite.CollideInfo>	colInfos =  f_skillWeaponSprites[j].GetHitCollideInfos();
						// Hit objects whose names start with the enemy prefix receive the weapon
						// as a collision; other hits receive it too.
						for (int k = 0; k < colInfos.Count; k++) {

							// 打った敵に対してダメージ
							if (colInfos[k].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME) == true) {

								CollisionEvent	collision = colInfos[k].collider.gameObject.GetComponent<CollisionEvent>();
								if (collision != null) {
									collision.CollideObject(f_skillWeaponSprites[j].GetGameObject());
								}

							} else {

								CollisionEvent	collision = colInfos[k].collider.gameObject.GetComponent<CollisionEvent>();
								if (collision != null) {
									collision.CollideObject(f_skillWeaponSprites[j].GetGameObject());
								}

								// ダメージエフェクトと効果音（貫通の場合のみ）
								if (f_info.weaponProperty == Define.WeaponProperty.BULLET && f_weaponInfo.damageEffectForced == true) {

									// Infinity marks "no hit point found", so the effect and sound
									// are skipped when the raycast misses.
									Vector2	damagePosition = new Vector2(Mathf.Infinity, Mathf.Infinity);
									Vector3	weaponPosition = f_skillWeaponSprites[j].GetPosition();

									// 壁に当たった場所
									RaycastHit	raycastHit;
									// Casts from the weapon toward the hit object's centre to find
									// where the surface was struck.
									if (Physics.Raycast(weaponPosition, colInfos[k].collider.gameObject.transform.position - weaponPosition, out raycastHit) == true) {
										damagePosition.Set(raycastHit.point.x, raycastHit.point.y);
									}

									// ダメージエフェクトと効果音
									if (damagePosition.x != Mathf.Infinity) {

										// Casting -1 to the weapon type enum passes a value
										// outside the named members.
										AddDamageEffect(damagePosition, (Define.WeaponType)(-1), f_skillWeaponSprites[j]);

										// SE
										if (string.IsNullOrEmpty(f_weaponInfo.targetDamageSoundName) == false) {
											sound.effect.PlayOneShot(f_weaponInfo.targetDamageSoundName, 0, 1, 1, 0);
										}
									}
								}
							}
						}

					// 停止している場合
					} else {

						finished++;
						f_skillWeaponSprites[j].Hide();							
					}
				}
			}

			// 全て投げた場合
			if (finished == f_skillWeaponSprites.Length) {

				// スキル終了
				f_skillFinished = true;

				// 操作可能をオフ
				f_playable = false;

				// 位置を再設定
				Vector3	sp = f_sprite.GetPosition();
				// Keeps the sprite's current x and y but restores the depth the character started
				// at.
				SetPosition(sp.x, sp.y, f_initPosition.z);

				// エフェクトスプライトを消去
				f_effectSprites[0].SetAlpha(1);
				f_effectSprites[0].Hide();

				// 影を表示
				if (f_helper == false) {
					// The shadow grows back only when its x scale is zero.
					if (f_shadowSprite.GetScale().x == 0) {
						f_shadowSprite.MoveScale(1, 1, 1, SHADOW_TIME_SCALE, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0);
					}
				}
			}
			

		}

	// ランダム発動スキル
	} else {

		// スキル攻撃表示までの待ち時間
		int	posY = f_helper == true ? 7 : 0;

		// Frame 0 of the partner skill: reset temporary state and create the single skill effect
		// sprite used by later checkpoints.
		if (time == 0) {

			// あたり判定を無効に
			DisableCollider();

			// -1 in both fields means "partner has not finished yet" and "no pseudo skill"
			// respectively.
			f_tempActiveSkillTime  = -1;
			f_tempActiveSkillIndex = -1;

			if (f_helper == true) {

				PlayMotion(MotionType.Idle, true, MotionType.None);

			} else {

				// ランダム選出したキャラクタが射撃キャラクタ、かつ、画面内ならば擬似スキル有効
				GameCharacter[]	characters = Work.game.GetCharacters();	// キャラ配列取得
				// A partner whose skill is `POWER_UP_RESTART` and who is not fainted gets a pseudo
				// skill only if on screen.
				if (characters[f_randomActiveSkillIndex].GetActiveSkill() == Define.ActiveSkill.POWER_UP_RESTART &&
					characters[f_randomActiveSkillIndex].IsFainted() == false) {

					// スクリーン内に入っているかどうか
					Camera		cameraOfUnityEngine = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();	// カメラ情報（Unity）
					Vector3		uiPoint = cameraOfUnityEngine.WorldToViewportPoint(characters[f_randomActiveSkillIndex].GetPosition());
					// Viewport bounds are widened by 5% on every side, so a character just past
					// the screen edge still counts as visible.
					if (uiPoint.x > -0.05f && uiPoint.x < 1.05f && uiPoint.y > -0.05f && uiPoint.y < 1.05f) {

						// インデックスを記憶
						f_tempActiveSkillIndex = f_randomActiveSkillIndex;

						Vector3	position = characters[f_tempActiveSkillIndex].GetPosition();
						f_effectSprites[3].Show();
						f_effectSprites[3].SetPosition(position.x, position.y, LAYER_SKILL_EFFECT + 8);
						f_effectSprites[3].PlayAnimation("Open");

						// SE
						sound.effect.PlayOneShot(Constant.SE_RESTART, 0, 1, 1, 0);

					// スクリーン外
					} else {

						// 対象のキャラクタを消去
						characters[f_randomActiveSkillIndex].Hide();
						// An off-screen partner is hidden now and is shown again at the end of the
						// skill if it is still able to act.
						characters[f_randomActiveSkillIndex].DisableHitPointGauge();
					}
				}
			}

			// スキル用のエフェクトスプライトを作成
			f_skillEffectSprites = new AnimationSprite[1];
			f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
		}

		// 擬似発動スキルの場合はチャージフェイズ分待つ
		if (f_tempActiveSkillIndex != -1) {
			// A pseudo skill shifts every checkpoint by 15 frames; at frame 0 this sees the index
			// just stored, so the offset applies from the start. Normal runs show at 0, execute at
			// 4, attack at 40; helpers at 7, 11, 47; pseudo skills at 15, 19, 55.
			posY = 15;

			// 対象のキャラクタを消去
			if (time == 4) {
				// During the added 15-frame charge phase the on-field partner is hidden at frame
				// 4.
				GameCharacter[]	characters = Work.game.GetCharacters();	// キャラ配列取得
				characters[f_tempActiveSkillIndex].Hide();
				characters[f_tempActiveSkillIndex].DisableHitPointGauge();
			}
		}

		// スキル攻撃表示
		if (time == (0 + posY)) {

			// SE
			sound.effect.PlayOneShot(Constant.SE_STAMINA, 0, 1, 1, 0);

			// スキル攻撃表示スプライトをセット
			SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType);

			// The announcement sprite sits 5 units nearer on z than the character.
			f_skillEffectSprites[0].SetPosition(GetPosition().x, GetPosition().y, GetPosition().z - 5);

			// 助っ人モード
			if (f_helper == true) {
				f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
				f_skillEffectSprites[0].SetRotation(0, 0, 0);
				f_skillEffectSprites[0].SetScale(f_sprite.transform.lossyScale);
			}

		// スキル実行
		} else if (time == (4 + posY)) {

			if (f_helper == false) {

				// あたり判定を有効に
				EnableCollider();
			}

			// パートナーと同化
			GameCharacter[]	characters = Work.game.GetCharacters();	// キャラ配列取得
			// The spawned partner's initial x is placed 200 left of the stage start and a further
			// 40 per character index, e.g. index 2 gives 280 left.
			Vector3			iniPos	   = Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();
			int				numOfEnemy = characters[f_randomActiveSkillIndex].GetIndex();

			// The partner is a fresh task created from the chosen character's IDs and level but
			// carrying this character's range, attack, attribute and hit points.
			f_randomCharacter   = AddTask(typeof(GameCharacter)) as GameCharacter;

			f_randomCharacter.Create(characters[f_randomActiveSkillIndex].GetID(), characters[f_randomActiveSkillIndex].GetUniqueID(), characters[f_randomActiveSkillIndex].GetLevel());
			if (f_helper == false) {
				f_randomCharacter.SetIndex(numOfEnemy);
			}
			f_randomCharacter.Show();
			f_randomCharacter.SetAttackRange(f_attackRange.value);
			f_randomCharacter.SetAttackPoint(f_attackPoint);
			f_randomCharacter.SetAttribute(f_attribute);
			f_randomCharacter.SetAttributeIcon(f_attribute);
			f_randomCharacter.SetHitPoint(f_hitPoint);
			f_randomCharacter.SetHitPointMax(f_maxHitPoint);
			f_randomCharacter.SetPosition(f_sprite.GetPosition());
			f_randomCharacter.SetInitPosition(iniPos.x - 200 - numOfEnemy * 40, iniPos.y, f_initPosition.z);
			f_randomCharacter.GetGameObjectOfRigidbody().transform.localPosition = f_rigidbody.transform.localPosition;
			// Marking it as a random-skill copy and passing this character's index links the copy
			// back to its origin.
			f_randomCharacter.SetRandomActiveSkill(true);
			f_randomCharacter.SetRandomActiveSkillIndex(f_index);
			f_randomCharacter.PlayMotion(GetCurrentMotionType(), true, MotionType.None);
			// When physics is paused, this character's physics is briefly resumed so its velocity
			// can be read and handed to the partner, then both are paused again.
			if (IsPhysicsPausing() == true) {

				EnablePhysics();
				ResumePhysics();
				f_randomCharacter.SetVelocity(GetVelocity());
				f_randomCharacter.PausePhysics();
				f_randomCharacter.DisablePhysics();
				f_randomCharacter.ResumeMotion();
				f_randomCharacter.SetShadowScale(0, 0, 1);
				PausePhysics();
				DisablePhysics();
			}

			// 助っ人モード
			if (f_helper == true) {

				// For helpers, partners whose skill is neither `INVALID` nor `CHARGE_ATTACK1` are
				// reparented and aligned to this sprite and drawn in front.
				if (characters[f_randomActiveSkillIndex].GetActiveSkill() != Define.ActiveSkill.INVALID &&
					characters[f_randomActiveSkillIndex].GetActiveSkill() != Define.ActiveSkill.CHARGE_ATTACK1
					) {

					f_randomCharacter.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
					f_randomCharacter.SetParent(f_sprite.gameObject.transform.parent.gameObject);
					f_randomCharacter.SetPosition(f_sprite.GetPosition());
					f_randomCharacter.SetScale(f_sprite.GetScale());
					f_randomCharacter.SetRotation(0, 0, 0);
					f_randomCharacter.HideShadow();
				}

				f_randomCharacter.DisableCollider();
				f_randomCharacter.SetSkillMode(true);		// スキルモード
				f_randomCharacter.SetHelper(true);			// 助っ人モード
			}

			// 本体を非表示
			Hide();

			// The original stays hidden and idle while the partner acts.
			PlayMotion(MotionType.Idle, true, MotionType.None);

		// スキル攻撃表示エフェクト
		} else if (time == (40 + posY)) {
			// The helper partner runs its skill directly; a normal partner picks an enemy to
			// attack.
			f_skillEffectSprites[0].Hide();

			if (f_helper == true) {

				// 助っ人攻撃
				f_randomCharacter.Skill();

			} else {

				// 敵を選出して攻撃
				f_randomCharacter.SkillRandom();
			}

		} else if (time > (40 + posY)) {

			// 助っ人攻撃
			if (f_helper == true &&
				f_helperAttacked == false &&
				f_randomCharacter != null &&
				f_randomCharacter.IsHelperAttack() == true
				) {

				f_helperAttacked = true;
			}

			// Until the partner faints or goes idle, each frame just waits; the frame it stops
			// becomes the base time for the return sequence.
			if (f_tempActiveSkillTime == -1) {

				// パートナーが倒れたか待機状態になった場合
				if (f_randomCharacter.IsFainted() == true || f_randomCharacter.IsIdle() == true) {

					// Copies the partner's body position back so this character reappears where
					// the partner ended.
					f_rigidbody.transform.localPosition = f_randomCharacter.GetGameObjectOfRigidbody().transform.localPosition;
					if (f_helper == true) {

						f_randomCharacter.SetParent(f_sprite.gameObject.transform.parent.gameObject);
						f_sprite.SetPosition(f_randomCharacter.GetLocalPositionOfSprite());
					}

					// `CheckScreenOut` runs once, on the frame the partner stops.
					CheckScreenOut();

					f_tempActiveSkillTime = time;
				}

			} else {

				// 演出の待ち時間
				int	waitTime = f_helper == true ? 10 : 20;

				// 演出タイプによる演出
				if (f_tempActiveSkillTime + 5 == time) {

					// カメラ操作
					if (f_helper == false) {

						if (f_tempActiveSkillIndex == -1) {
							// Five frames after the partner stops, the camera focuses on it;
							// pseudo skills use a different focus setting.
							FocusStageCamera(f_randomCharacter.GetPosition(), 3, Work.game.GetStage().GetMagnification());
						} else {
							FocusStageCamera(f_randomCharacter.GetPosition(), 10, 0);
						}
					}

				} else if (f_tempActiveSkillTime + waitTime == time) {

					// スタミナを表示
					sound.effect.PlayOneShot(Constant.SE_STAMINA, 0, 1, 1, 0);
					// Announcement sprite at the partner's spot: 10 frames after stopping for
					// helpers, 20 otherwise.
					Vector3	pos = f_randomCharacter.GetPosition();
					f_skillEffectSprites[0].Show();
					f_skillEffectSprites[0].SetPosition(pos.x, pos.y, GetPosition().z - 5);
					f_skillEffectSprites[0].PlayAnimation("Open");

				} else if (f_tempActiveSkillTime + waitTime + 4 == time || (f_randomCharacter != null && f_randomCharacter.IsFainted() == true)) {

					// 敵を倒した数を引き継ぐ
					SetNumOfDefeatEnemy(GetNumOfDefeatEnemy() + f_randomCharacter.GetNumOfDefeatEnemy());

					// 本体復帰
					if (f_randomCharacter.IsFainted() == true) {
						// A fainted partner takes this character down with it and ends the skill
						// at once; otherwise the original reappears. With waitTime 20 this happens
						// at base plus 24 unless the partner faints first.
						DamageDeadly();
						DisableHitPointGauge();
						f_skillFinished = true;
					} else {
						Show();
					}

					// Physics is enabled and resumed, then disabled again.
					EnablePhysics();
					ResumePhysics();
					DisablePhysics();
					PlayMotion(MotionType.Idle, true, MotionType.None);

					// パートナーを消去
					f_randomCharacter.Exit();
					// Cleared after `Exit` so the guarded checks above skip the released partner
					// on later frames.
					f_randomCharacter = null;

				// 時間の終了判定
				} else if (f_tempActiveSkillTime + waitTime + 4 < time) {

					// 擬似アクティブスキルの場合
					if (f_tempActiveSkillIndex != -1) {

						// チャージフェイズ
						if (f_tempActiveSkillTime + waitTime + 15 == time) {
							// Pseudo skill: with waitTime 20 the restart effect replays at base
							// plus 35, the partner reappears at base plus 45, and the skill ends
							// once that animation stops.
							f_effectSprites[3].PlayAnimation("Open");

							// SE
							sound.effect.PlayOneShot(Constant.SE_RESTART, 0, 1, 1, 0);

						// 本体復帰
						} else if (f_tempActiveSkillTime + waitTime + 25 == time) {
							GameCharacter[]	characters = Work.game.GetCharacters();	// キャラ配列取得
							characters[f_tempActiveSkillIndex].Show();
						
						// 演出終了
						} else if (f_tempActiveSkillTime + waitTime + 25 < time) {
							// Ending waits for the restart animation to finish, so the exact frame
							// depends on its length.
							if (f_effectSprites[3].IsAnimating() == false) {
								GameCharacter[]	characters = Work.game.GetCharacters();	// キャラ配列取得
								characters[f_tempActiveSkillIndex].EnableHitPointGauge();
								f_effectSprites[3].Hide();
								f_skillFinished = true;
							}
						}

					// 本体の場合
					} else {

						// 終了判定
						if (f_tempActiveSkillTime + 40 == time) {

							// 射撃キャラのスキル発動が発動可能で、かつ、まだ倒されていないならば
							GameCharacter[]	characters = Work.game.GetCharacters();	// キャラ配列取得
							// Non-pseudo runs end 40 frames after the partner stopped, showing
							// again an on-field partner hidden earlier if it still has
							// `POWER_UP_RESTART` and is not fainted.
							if (characters[f_randomActiveSkillIndex].GetActiveSkill() == Define.ActiveSkill.POWER_UP_RESTART &&
								characters[f_randomActiveSkillIndex].IsFainted() == false) {

								characters[f_randomActiveSkillIndex].Show();
								characters[f_randomActiveSkillIndex].EnableHitPointGauge();
							}

							// スキル終了
							f_skillFinished = true;
						}
					}
				}
			}
		}
	}

	// モーションサウンド
	PlayMotionSound();
}

#endregion

}

} // Evlelia
