/*
 * Runs four frame-driven active-skill routines for a game character, each called once per frame
 * with a counter `time` that starts at 0. Frame 0 resets the shared temp fields
 * (`f_tempActiveSkillCount`, `f_tempActiveSkillTime`, `f_tempActiveSkillUseTime`,
 * `f_tempActiveSkillIndex`) that later frames use as "not yet happened" markers (-1) or anchors.
 * Later steps key off fixed frame offsets or off events reported by an effect sprite's animation
 * through `GetAnimationReceiveParam`, which is reset after each is handled so every event acts
 * once. Each routine branches on `f_helper`: the helper path draws effects in front and only shows
 * damage via `AddHelperDamageEffect`, while the main path damages enemies. Each routine sets
 * `f_skillFinished` when it is done.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Evlelia {
	public partial class GameCharacter : BaseCharacter {
		//プレゼントを投げるパターンのアクティブスキルの動作
		private void PlayBeatGiftBag(int time) {
			//発動用モーションの開始時間を求める
			int motion_time = (f_helper ? 7 : 0);

			//モーション開始
			if(time == 0) {
				//変数の初期化
				f_tempActiveSkillCount = 0;
				f_positionCalculated = false;

				//ダメージを与えたオブジェクトの情報をクリア
				f_damageObjects.Clear();

				//コリジョンを無効に
				DisableCollider();
			}

			//ヘルパーの時は移動
			if(f_helper == true && time == 2) {
				Vector3 helper_move_pos = f_sprite.GetPosition();
				// The helper slides 200 units right over 8 frames, starting at frame 2, which is
				// before its skill motion begins at frame 7.
				f_sprite.MovePosition(helper_move_pos.x + 200f, helper_move_pos.y, helper_move_pos.z, 8, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0);
			}

			//発動用のモーション開始
			if(time == motion_time) {
				//モーションの設定
				PlayMotion(BaseCharacter.MotionType.Skill2, false);

				// A single effect sprite is parented to the rigidbody object, so it follows the
				// character's body for the whole motion.
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_rigidbody.gameObject);
				f_skillEffectSprites[0].SetPosition(0f, 0f, -1f);

				if(f_helper == true) {
					// The helper's effect renders in the front layer with zero rotation and unit
					// scale, so it is not drawn inherited-transformed behind the field.
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
					f_skillEffectSprites[0].SetRotation(0f, 0f, 0f);
					f_skillEffectSprites[0].SetScale(1f, 1f, 1f);
				}

			//発動用モーション終了待ち
			}else if(time > motion_time) {
				// Setting `f_skillFinished` does not return, so the sound and hit checks below
				// still run on this same frame.
				if(IsMotioning(BaseCharacter.MotionType.Skill2) == false) {
					f_skillFinished = true;
				}

				//モーション開始音の再生
				if(f_skillEffectSprites[0].GetAnimationReceiveParam() == 0) {
					sound.effect.PlayOneShot(Constant.SE_BLOW2);
					f_skillEffectSprites[0].ResetAnimationReceiveParam();
				}

				//アクティブスキルの発動
				if(time == motion_time + (7 + f_tempActiveSkillCount * 15) && f_tempActiveSkillCount < 4) {
					if(f_helper == true) {
						//応援スキルの発動
						BaseCharacter.f_skillCutin.ResetSupportSkillAttacked();
						// The helper never damages anything; it passes the hit index and the last
						// index 3 so the four damage displays are numbered 0..3.
						f_helperAttacked = true;
						AddHelperDamageEffect(f_tempActiveSkillCount, 3);
						sound.effect.PlayOneShot(GetDamageSoundName(false));

					}else {
						//本体の時はダメージの範囲を確認
						Vector3 pos = GetPosition();
						// The damage box starts 240 units behind the character and 30 above its
						// collider height. For example, with `colliderHeight` 200 the origin is
						// raised by 230 and the width is 300.
						pos.x -= 240f;
						pos.y += f_info.colliderHeight + 30f;
						float width = f_info.colliderHeight + 100f;

						// The reach of 580 is scaled by the attack-range multiplier, so range
						// buffs lengthen the throw.
						DamageRange(pos, 580f * f_attackRange.value, width, f_rigidbody.gameObject, width / 10f, AttackDirection.Horizontal, true, true, null, null);

						//敵キャラクターにダメージを与えたオブジェクト登録の解除
						List<Enemy> enemies = Work.game.GetEnemies();
						// Clearing this attacker from every enemy, and the enemy entries from
						// `f_damageObjects` below, between strikes lets the same enemies be hit
						// again by each of the four strikes.
						for(int i = 0; i < enemies.Count; i++) {
							enemies[i].RemoveAttackObject(f_rigidbody.gameObject);
						}

						//ダメージを与えたオブジェクトの情報でエネミーのパターンのみ消す
						f_damageObjects.RemoveAll(delegate (GameObject x) { return x.name.StartsWith(Enemy.PREFIX_NAME); });
					}

					// The count only advances after a strike fires, which moves the next strike's
					// frame 15 later.
					f_tempActiveSkillCount++;
				}
			}

			//モーション再生時の音の再生
			PlayMotionSound();
		}

		//ウィッグ変えるパターンのアクティブスキルの動作
		private void PlayHairdrassing(int time) {
			//モーションファイルに設定されてる武器出現のタイミング
			int motion_time = (f_helper ? 3 : 10);

			//モーション開始
			if(time == 0) {
				// -1 in both temp times means the wig event and the damage step have not happened
				// yet.
				DisableCollider();
				f_tempActiveSkillUseTime = -1;
				f_tempActiveSkillTime = -1;
				f_positionCalculated = false;

				//ダメージを与えた敵キャラクターをクリア
				f_damageEnemies.Clear();

				//応援スキルの時はターゲットの敵キャラクターを入れる
				if(f_helper == true) {
					// Helper targets come as indexes into `GetEnemies()`, so each index must be in
					// range of that list.
					List<Enemy> enemies = Work.game.GetEnemies();
					List<int> indexes = Work.game.GetHelperTargetIndexes();

					for(int i = 0; i < indexes.Count; i++) {
						f_damageEnemies.Add(enemies[indexes[i]]);
					}

					//少し飛ばす
					Vector3 move_pos = f_sprite.GetPosition();
					// The helper moves 60 units left over 6 frames; its z comes from the
					// transform's local position rather than from `GetPosition()`.
					f_sprite.MovePosition(move_pos.x - 60f, move_pos.y, f_sprite.transform.localPosition.z, 6, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0);

				//自分がやる時はスキルを使う座標へステージカメラをズームアップさせながら移動
				}else {
					// The camera zooms toward a point 480 units ahead over 5 frames.
					Vector3 pos = GetPosition();
					pos.x += 480f;
					FocusStageCamera(pos, 5, 1f);

					//敵キャラクターを一時的に非表示に
					List<Enemy> enemies = Work.game.GetEnemies();
					for(int i = 0; i < enemies.Count; i++) {
						// Hit-point gauges of living enemies are hidden during the cut scene and
						// re-enabled after the damage step.
						if(enemies[i].IsFainted() == false) {
							enemies[i].DisableHitPointGauge();
						}
					}
				}
			}

			//指定された時間でアクティブスキル発動
			if(time == motion_time) {
				//モーションの設定
				PlayMotion(BaseCharacter.MotionType.CommonNum, false);

				//ベースは消す
				f_shadowSprite.SetScale(0f, 0f, 1f);

				//本体の時はベースいろんな設定や対象の敵キャラクター決める
				if(f_helper == false) {
					//アクティブスキルの発動
					ShowBase(-15f, 0.25f, 0f, 0f);

					//前面に出す
					Vector3 front_player_pos = f_sprite.GetPosition();
					// z -16 pulls the character in front of the enemies, which are themselves
					// pushed to z -5.5 below.
					f_sprite.SetPosition(front_player_pos.x, front_player_pos.y, -16f);

					//敵キャラクターの選択
					Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					// Only living enemies inside the viewport, with a 5% margin on each side
					// (-0.05..1.05), become targets; each gets a z offset that the damage step
					// clears.
					List<Enemy> enemies = Work.game.GetEnemies();
					for(int i = 0; i < enemies.Count; i++) {
						if(enemies[i].IsFainted() == false) {
							Vector3 point = camera.WorldToViewportPoint(enemies[i].GetPosition());
							if(point.x > -0.05f && point.x < 1.05f && point.y > -0.05f && point.y < 1.05f) {
								f_damageEnemies.Add(enemies[i]);
								enemies[i].SetPositionOffset(0f, 0f, -5.5f);
							}
						}
					}

					//左にいる敵キャラクターから順に配置
					f_damageEnemies.Sort((BaseCharacter a, BaseCharacter b) => {
						// Positions are scaled by 10 and truncated before subtracting, so enemies
						// closer than 0.1 on x compare as equal. For example, x 12.34 and 12.36
						// both become 123.
						return (int)(a.GetPosition().x * 10f) - (int)(b.GetPosition().x * 10f);
					});
				}

				//エフェクトスプライトの作成
				int enemies_count = 0;

				// Only wig-enabled enemies get a wig sprite slot, but every target has its ailment
				// effect hidden and is put into idle.
				for(int i = 0; i < f_damageEnemies.Count; i++) {
					Enemy enemy = f_damageEnemies[i] as Enemy;
					if(enemy.GetInfo().wigEnabled == true) {
						enemies_count++;
					}

					//状態異常のエフェクトを消す
					enemy.HideAilmentEffect();

					//モーションの設定
					enemy.PlayMotion(BaseCharacter.MotionType.Idle, true, BaseCharacter.MotionType.None, true);
				}

				// Slot 0 holds the main effect and slots 1..n are filled later, one per wig enemy.
				// Until then they stay null, which is why the close-sound loop checks for null.
				f_skillEffectSprites = new AnimationSprite[1 + enemies_count];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				// This effect attaches to the character sprite's "null_guide" object rather than
				// to the rigidbody.
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject("null_guide"));
				f_skillEffectSprites[0].SetPosition(0f, 0f, -0.01f);

				//応援の場合は前面に出す
				if(f_helper == true) {
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
					f_skillEffectSprites[0].SetRotation(0f, 0f, 0f);
					f_skillEffectSprites[0].SetScale(1f, 1f, 1f);
				}

			//発動タイミング終了待ち
			}else if(time > motion_time) {
				//カットのタイミングで敵キャラクター一時停止
				if(time == motion_time + 1) {
					// Targets are frozen one frame after the skill motion starts and resume in the
					// damage step.
					for(int i = 0; i < f_damageEnemies.Count; i++) {
						f_damageEnemies[i].PauseMotion();
					}
				}

				//カットのSE再生
				if(f_skillEffectSprites[0].GetAnimationReceiveParam() == 0) {
					sound.effect.PlayOneShot(Constant.SE_CUT);
					f_skillEffectSprites[0].ResetAnimationReceiveParam();
				}

				//ウィッグエフェクトが出る時間を取得
				if(f_skillEffectSprites[0].GetAnimationReceiveParam() == 1) {
					// Animation event 1 anchors the staggered wig timing to the current frame.
					f_tempActiveSkillTime = time;
					f_skillEffectSprites[0].ResetAnimationReceiveParam();
				}

				// Wig k appears at anchor + 3k, one per frame match. For example, an anchor of 30
				// with three wig enemies gives frames 30, 33 and 36. The break stops after one
				// creation, and enemies without a wig consume no slot.
				if(f_tempActiveSkillTime != -1) {
					int enemies_count = 0;

					//敵キャラクターそれぞれにウィッグエフェクトを出す
					for(int i = 0; i < f_damageEnemies.Count; i++) {
						Enemy enemy = f_damageEnemies[i] as Enemy;
						if(enemy.GetInfo().wigEnabled == true) {
							if(f_tempActiveSkillTime + (3 * enemies_count) == time) {
								f_skillEffectSprites[enemies_count + 1] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
								SetSkillEffectSprite(enemies_count + 1, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 1, "Open");
								f_skillEffectSprites[enemies_count + 1].SetParentGameObject(f_damageEnemies[i].GetGameObjectOfSprite("null_eff2"));
								f_skillEffectSprites[enemies_count + 1].SetPosition(0f, 0f, 0.5f);

								//キャラクターごとに左右反転
								Vector3 flip = f_skillEffectSprites[enemies_count + 1].transform.localScale;
								// The x scale is negated to mirror the wig effect for each enemy.
								f_skillEffectSprites[enemies_count + 1].SetScale(-flip.x, flip.y, flip.z);

								//ランダムでスプライトを表示
								SpriteList list = f_skillEffectSprites[enemies_count + 1].GetGameObject("wig").GetComponent<SpriteList>();
								// `Random.Range` with integer bounds excludes the upper bound, so
								// any entry of the "wig" sprite list can be chosen.
								f_skillEffectSprites[enemies_count + 1].SetSprite(list.sprites[Random.Range(0, list.sprites.Length)].name, "wig");

								//応援の場合は前面に出す
								if(f_helper == true) {
									f_skillEffectSprites[enemies_count + 1].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
									f_skillEffectSprites[enemies_count + 1].SetRotation(0f, 0f, 0f);
								}

								break;
							}

							enemies_count++;
						}
					}
				}

				//ウィッグスプライトを閉じる時のSE再生
				for(int i = 1; i < f_skillEffectSprites.Length; i++) {
					// Slot 0 is skipped; each wig sprite's event 0 plays its closing sound once.
					if(f_skillEffectSprites[i] != null && f_skillEffectSprites[i].GetAnimationReceiveParam() == 0) {
						sound.effect.PlayOneShot(Constant.SE_STAMINA);
						f_skillEffectSprites[i].ResetAnimationReceiveParam();
					}
				}

				//ダメージを与える処理
				if(f_tempActiveSkillUseTime == -1) {
					// Damage happens once, on the first frame the skill motion is no longer
					// playing. Storing the frame here also anchors the return sequence at +40,
					// +45, +50 and +60.
					if(IsMotioning(BaseCharacter.MotionType.CommonNum) == false) {
						//アクティブスキルの発動時間保存
						f_tempActiveSkillUseTime = time;

						//ベースを消す
						HideBase();

						//敵キャラクターにダメージを与える
						for(int i = 0; i < f_damageEnemies.Count; i++) {
							// This undoes the z -5.5 offset given at selection.
							f_damageEnemies[i].SetPositionOffset(0f, 0f, 0f);

							//状態異常エフェクトの表示
							Enemy enemy = f_damageEnemies[i] as Enemy;
							enemy.ShowAilmentEffect();

							//モーションの設定
							enemy.PlayMotion(BaseCharacter.MotionType.Idle, true, BaseCharacter.MotionType.None);
							enemy.ResumeMotion();

							//ダメージを与える処理
							if(f_helper == false) {
								// Only the main character deals real damage; the helper path only
								// displays it.
								DamageEnemy(f_damageEnemies[i], f_rigidbody.gameObject);
							}
						}

						//応援スキルの場合はダメージ表示の追加
						if(f_helper == true) {
							f_helperAttacked = true;
							List<int> indexes = Work.game.GetHelperTargetIndexes();
							for(int i = 0; i < indexes.Count; i++) {
								// Each target index gets a display numbered i out of the last
								// index (`Count - 1`).
								AddHelperDamageEffect(i, indexes.Count - 1);
							}
							sound.effect.PlayOneShot(GetDamageSoundName(false));

						//本体の場合はヒットポイントゲージ再表示
						}else {
							List<Enemy> enemies = Work.game.GetEnemies();
							for(int i = 0; i < enemies.Count; i++) {
								if(enemies[i].IsFainted() == false) {
									enemies[i].EnableHitPointGauge();
									enemies[i].UpdateHitPointGaugePosition();
								}
							}
						}
					}

				//ダメージ発生終わってから一定時間後表示を戻す
				}else if(time == f_tempActiveSkillUseTime + 40) {
					//応援スキルの時はフィールドに戻す
					if(f_helper == true) {
						// The helper finishes here at +40, and the main character continues on to
						// +60.
						f_skillFinished = true;
						// The helper sprite is moved back under the first camera at the transform
						// object's world position, then the transform offset is zeroed.
						f_sprite.SetParentGameObject(Work.cameras[0]);
						f_sprite.SetPosition(f_transformObject.transform.position.x, f_transformObject.transform.position.y, f_sprite.GetPosition().z);
						f_transformObject.transform.localPosition = Vector3.zero;

					//自分自身の位置に戻す
					}else {
						//スプライトのポジションがズレてるのを連動
						Vector3 sprite_pos = f_sprite.GetPosition() + f_transformObject.transform.localPosition;
						f_sprite.SetPosition(sprite_pos);
						f_transformObject.transform.localPosition = Vector3.zero;

						//初期ポジションへ移動させる
						Vector3 init_pos = Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();
						Vector3[] move_positions = new Vector3[2];
						// Two-point jump: the first point sits halfway in x at the initial y plus
						// `JUMP_HEIGHT`, the second at the initial position, over 10 frames. For
						// example, init x 0 and sprite x 600 put the apex at x 300. This matches
						// the landing at +50.
						move_positions[0].Set(init_pos.x - ((init_pos.x - sprite_pos.x) / 2f), init_pos.y + JUMP_HEIGHT, f_initPosition.z + f_layerOffset);
						move_positions[1].Set(init_pos.x, init_pos.y, f_initPosition.z + f_layerOffset);
						f_sprite.MovePositions(move_positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, 0);
						PlayMotion(BaseCharacter.MotionType.JumpBegin, true);

						//ジャンプ時の音を再生
						sound.effect.PlayOneShot(Constant.SE_JUMP);
					}

				//ジャンプ中の一定時間後に空中のモーションにする
				}else if(time == f_tempActiveSkillUseTime + 45) {
					//空中のモーション設定
					PlayMotion(BaseCharacter.MotionType.JumpEnd, true);

				//着地時にエフェクトを再生する
				}else if(time == f_tempActiveSkillUseTime + 50) {
					// Slot 5 of `f_effectSprites` plays the landing effect, and the shadow hidden
					// at the motion start is restored.
					f_effectSprites[5].Show();
					f_effectSprites[5].PlayAnimation("Open");
					f_shadowSprite.SetScale(1f, 1f, 1f);
					sound.effect.PlayOneShot(Constant.SE_LANDING);

					//着地時のモーション設定
					PlayMotion(BaseCharacter.MotionType.Idle, true);

				//移動が終わってから一定時間後にスキル終了
				}else if(time == f_tempActiveSkillUseTime + 60) {
					f_skillFinished = true;
				}
			}

			//モーション再生時の音の再生
			PlayMotionSound();
		}

		//応急手当するパターンのアクティブスキルの動作
		private void PlayFirstAidKitAttack(int time) {
			//モーションファイルに設定されてる各タイミング
			int appear_time = (f_helper == true ? 2 : 10);

			//モーション開始
			if(time == 0) {
				//変数の初期化
				f_positionCalculated = false;
				// -1 marks the drop event, first-fall anchor and target as not yet known; the
				// count tracks fall events.
				f_tempActiveSkillUseTime = -1;
				f_tempActiveSkillTime = -1;
				f_tempActiveSkillIndex = -1;
				f_tempActiveSkillCount = 0;

				//コリジョンを無効に
				DisableCollider();

				if(f_helper == false) {
					//技を出す座標へステージカメラをズームアップさせながら移動
					Vector3 pos = GetPosition();
					// The camera zooms toward a point 100 units ahead over 7 frames.
					pos.x += 100f;
					FocusStageCamera(pos, 7, 1f);

				//応援の時は待機モーションに
				}else {
					PlayMotion(BaseCharacter.MotionType.Idle, true);
				}
			}

			//発動用モーション開始
			if(time == appear_time) {
				//モーションの設定
				PlayMotion(BaseCharacter.MotionType.CommonNum, false);

				// Slot 1 stays null until two frames after animation event 2.
				f_skillEffectSprites = new AnimationSprite[2];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_rigidbody.gameObject);
				f_skillEffectSprites[0].SetPosition(0f, 0f, -1f);

				if(f_helper == true) {
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
					f_skillEffectSprites[0].SetRotation(0f, 0f, 0f);
					f_skillEffectSprites[0].SetScale(1f, 1f, 1f);

					//移動する
					Vector3 move_pos = f_sprite.GetPosition();
					// The helper drifts 50 units left over 15 frames.
					f_sprite.MovePosition(move_pos.x - 50f, move_pos.y, move_pos.z, 15, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0);

				//本体の時はジャンプさせる
				}else {
					// The main character's shadow follows the rigidbody and shrinks to zero over 3
					// frames. It regrows at +52 and is reattached to `f_transformObject` when the
					// skill finishes.
					f_shadowSprite.SetParentGameObject(f_rigidbody.gameObject);
					f_shadowSprite.SetPosition(0f, 0f, 0f);
					f_shadowSprite.SetRotation(0f, 0f, 0f);
					f_shadowSprite.MoveScale(0f, 0f, 1f, 3, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);
				}
			}

			//アクティブスキル発動
			if(time >= appear_time) {
				//モーション開始時とダメージ時の音を出す
				int anim_param = f_skillEffectSprites[0].GetAnimationReceiveParam();
				// Events 0 and 1 only play sounds; event 2 starts the drop phase.
				if(anim_param == 0) {
					sound.effect.PlayOneShot(Constant.SE_DAMAGE);
					f_skillEffectSprites[0].ResetAnimationReceiveParam();

				}else if(anim_param == 1) {
					sound.effect.PlayOneShot(Constant.SE_FALL);
					f_skillEffectSprites[0].ResetAnimationReceiveParam();

				//エフェクトを出す時間を求める
				}else if(anim_param == 2) {
					//アクティブスキルの発動時間保存
					f_tempActiveSkillUseTime = time;

					//ステージカメラのポジションを一番近い敵キャラクターにする
					if(f_helper == false) {
						//近い敵キャラクターを探す
						List<Enemy> enemies = Work.game.GetEnemies();
						// The nearest living enemy is found by 3D distance, and the first one
						// found wins ties. The index stays -1 if every enemy has fainted.
						float min_distance = Mathf.Infinity;
						for(int i = 0; i < enemies.Count; i++) {
							if(enemies[i].IsFainted() == false) {
								float distance = Vector3.Distance(enemies[i].GetPosition(), GetPosition());
								if(distance < min_distance) {
									min_distance = distance;
									f_tempActiveSkillIndex = i;
								}
							}
						}

						//敵キャラクターが見つからない場合は自分の位置にカメラを合わせる
						if(f_tempActiveSkillIndex == -1) {
							Vector3 pos = GetPosition();
							pos.x += 400f;
							FocusStageCamera(pos, 3, 1f);

						//見つかった時は画面の位置を調整して演出
						}else {
							Vector3 point = enemies[f_tempActiveSkillIndex].GetPosition();
							// The camera is offset ahead of the target by half the camera rect
							// width minus 230. For example, a width of 1280 gives +410.
							point.x += (Work.game.GetStage().GetStageCamera().GetRect().width * 0.5f) - 230f;
							FocusStageCamera(point, 3, 1f);
						}
					}

					//モーションを一時停止させる
					PauseMotion();

					f_skillEffectSprites[0].ResetAnimationReceiveParam();
				}

				if(f_tempActiveSkillUseTime != -1) {
					//キャラクターの左上にエフェクトの表示
					if(f_tempActiveSkillUseTime + 2 == time) {
						//アイテム落としを演出するエフェクト
						f_skillEffectSprites[1] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
						SetSkillEffectSprite(1, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 1, "Open");

						//位置の計算は応援と本体で異なる
						if(f_helper == true) {
							f_skillEffectSprites[1].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
							f_skillEffectSprites[1].SetPosition(0f, -150f, -1f);
							f_skillEffectSprites[1].SetRotation(0f, 0f, 0f);
							f_skillEffectSprites[1].SetScale(1f, 1f, 1f);

						}else {
							//一番近い敵キャラクターがいなかった時
							if(f_tempActiveSkillIndex == -1) {
								Vector3 user_point = GetPosition();
								// With no target, the item drops 250 units ahead of the character
								// at y -70.
								f_skillEffectSprites[1].SetPosition(user_point.x + 250f, -70f, BaseCharacter.LAYER_SKILL_EFFECT);

							//敵キャラクターのX座標から位置を求める
							}else {
								List<Enemy> enemies = Work.game.GetEnemies();
								// The drop x comes from the target rigidbody's world position,
								// while y is fixed at -70.
								Vector3 point = enemies[f_tempActiveSkillIndex].GetGameObjectOfRigidbody().transform.position;
								f_skillEffectSprites[1].SetPosition(point.x, -70f, BaseCharacter.LAYER_SKILL_EFFECT);
							}
						}
					}

					//エフェクトのアニメが一定フレーム再生した後
					if(f_tempActiveSkillUseTime + 2 < time) {
						//モーション開始時の音を出す
						if(f_skillEffectSprites[1].GetAnimationReceiveParam() == 0) {
							// Every fall event is counted, but only the first sets
							// `f_tempActiveSkillTime`, which anchors all later steps.
							sound.effect.PlayOneShot(Constant.SE_FALLOUT);
							f_tempActiveSkillCount++;
							if(f_tempActiveSkillCount == 1) {
								f_tempActiveSkillTime = time;
							}
							f_skillEffectSprites[1].ResetAnimationReceiveParam();
						}
					}

					if(f_tempActiveSkillTime != -1) {
						//ダメージを与える
						if(time == f_tempActiveSkillTime + 10) {
							if(f_helper == true) {
								sound.effect.PlayOneShot(Constant.SE_DAMAGE);

								//それぞれの敵キャラクターのダメージのモーションに切り替え
								List<Enemy> enemies = Work.game.GetEnemies();
								List<int> indexes = Work.game.GetHelperTargetIndexes();
								for(int i = 0; i < indexes.Count; i++) {
									enemies[indexes[i]].PlayMotion(BaseCharacter.MotionType.Damage1, false);
								}
							}

							if(f_helper == false) {
								Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();

								//敵キャラクターにダメージを与える
								List<Enemy> enemies = Work.game.GetEnemies();
								// The main character damages every living enemy within the
								// viewport with a 10% margin, wider than the wig skill's 5%.
								for(int i = 0; i < enemies.Count; i++) {
									if(enemies[i].IsFainted() == false) {
										Vector3 po_enemy = camera.WorldToViewportPoint(enemies[i].GetPosition());
										if(po_enemy.x > -0.1f && po_enemy.x < 1.1f && po_enemy.y > -0.1f && po_enemy.y < 1.1f) {
											DamageEnemy(enemies[i], f_rigidbody.gameObject);
										}
									}
								}

								//ギミックオブジェクトにダメージを与える
								List<GimmickObject> gimmick_objects = Work.game.GetStage().GetStageConstruct().GetGimmickObjects();
								// Only unused gimmicks with a non-null point list are checked. One
								// visible point is enough, and the break ensures `CollideObject`
								// is called once per gimmick.
								for(int i = 0; i < gimmick_objects.Count; i++) {
									if(gimmick_objects[i].IsUsed() == false) {
										Vector3[] collider_points = gimmick_objects[i].GetPositions();
										if(collider_points != null) {
											for(int j = 0; j < collider_points.Length; j++) {
												Vector3 po_gimmi = camera.WorldToViewportPoint(collider_points[j]);
												if(po_gimmi.x > -0.1f && po_gimmi.x < 1.1f && po_gimmi.y > -0.1f && po_gimmi.y < 1.1f) {
													gimmick_objects[i].CollideObject(f_rigidbody.gameObject, null, null);
													break;
												}
											}
										}
									}
								}
							}

						//応援スキルの場合はダメージ表示の追加
						}else if(time == f_tempActiveSkillTime + 15) {
							if(f_helper == true) {
								List<int> indexes = Work.game.GetHelperTargetIndexes();
								for(int i = 0; i < indexes.Count; i++) {
									AddHelperDamageEffect(i, indexes.Count - 1);
								}
							}

						//応援の終了時に敵キャラクター元に戻す
						}else if(time == f_tempActiveSkillTime + 49 && f_helper == true) {
							List<Enemy> enemies = Work.game.GetEnemies();
							List<int> indexes = Work.game.GetHelperTargetIndexes();
							for(int i = 0; i < indexes.Count; i++) {
								// At +49 the helper's targets return to idle.
								enemies[indexes[i]].PlayMotion(BaseCharacter.MotionType.Idle, true);
							}
						}

						//カメラを元に戻す
						if(time == f_tempActiveSkillTime + 40) {
							if(f_helper == false) {
								FocusStageCamera(GetPosition(), 7, 1f);
							}

						//モーション開始から一定時間後にモーションを再生
						}else if(time == f_tempActiveSkillTime + 52) {
							// This resumes the motion paused at event 2; the shadow regrows over
							// 10 frames.
							ResumeMotion();

							if(f_helper == false) {
								f_shadowSprite.MoveScale(1f, 1f, 1f, 10, Mathf.InterpolationMode.Add, Mathf.InterpolationLoopType.None, 0);
							}

						//応援する場合はスキル終了時に少し動かす
						}else if(time == f_tempActiveSkillTime + 55 && f_helper == true) {
							Vector3 move_pos = f_sprite.GetPosition();
							// The helper drifts 30 units right over 6 frames at the end.
							f_sprite.MovePosition(move_pos.x + 30f, move_pos.y, move_pos.z, 6, Mathf.InterpolationMode.OutCubic, Mathf.InterpolationLoopType.None, 0);
						}
							
						//モーション完了待ち
						if(IsMotioning(BaseCharacter.MotionType.CommonNum) == false && f_tempActiveSkillTime + 92 < time && f_skillEffectSprites[1].IsAnimating() == false) {
							//本体の場合はデフォルトに戻す
							if(f_helper == false) {
								// The shadow is reattached to the transform object at default
								// position, rotation and scale.
								f_shadowSprite.SetParentGameObject(f_transformObject);
								f_shadowSprite.SetPosition(0f, 0f, 0f);
								f_shadowSprite.SetRotation(0f, 0f, 0f);
								f_shadowSprite.SetScale(1f, 1f, 1f);
							}

							//スキル使用終わり
							f_skillFinished = true;
						}
					}
				}

				//モーション再生時の音の再生
				PlayMotionSound();
			}
		}

		//スナイプショットパターンのアクティブスキルの動作
		private void PlaySnipeAttack(int time) {
			// This skill starts its motion on frame 0 and creates its effect immediately, so slot
			// 0 exists for the event checks below from the first call.
			if(time == 0) {
				//モーションの設定
				PlayMotion(BaseCharacter.MotionType.Skill3, false);
				f_tempActiveSkillIndex = -1;
				f_tempActiveSkillTime = -1;

				//コリジョンを無効に
				DisableCollider();

				//エフェクトスプライトの作成
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_rigidbody.gameObject);
				f_skillEffectSprites[0].SetPosition(0f, 0f, -1f);

				if(f_helper == true) {
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
					f_skillEffectSprites[0].SetRotation(0f, 0f, 0f);
					f_skillEffectSprites[0].SetScale(1f, 1f, 1f);
				}

			//投げる前に武器表示から投げる音の再生
			}else if(time == 4) {
				//ベースを隠して投げる音を再生
				f_shadowSprite.SetScale(0f, 0f, 1f);
				// From frame 4 the shadow is hidden; it is restored on landing or immediately if
				// there is no target.
				sound.effect.PlayOneShot(Constant.SE_SHURIKEN);
			}

			//モーション開始時とダメージ時、移動時の音を出す
			int anim_param = f_skillEffectSprites[0].GetAnimationReceiveParam();
			// Events 0, 1 and 2 play the hit, move and explosion sounds.
			if(anim_param == 0) {
				sound.effect.PlayOneShot(Constant.SE_DAMAGE2);
				f_skillEffectSprites[0].ResetAnimationReceiveParam();

			}else if(anim_param == 1) {
				sound.effect.PlayOneShot(Constant.SE_JUMP);
				f_skillEffectSprites[0].ResetAnimationReceiveParam();

			}else if(anim_param == 2) {
				sound.effect.PlayOneShot(Constant.SE_EXPLOSION);
				f_skillEffectSprites[0].ResetAnimationReceiveParam();
			}

			// The first phase lasts while the anchor is -1. Once `Skill3` ends, the anchor is set
			// and the return jump phase runs.
			if(f_tempActiveSkillTime == -1) {
				//アニメーションで指示されてるイベントの処理
				string[] parameters = f_animPlayer.GetParameters();
				if(parameters != null) {
					for(int i = 0; i < parameters.Length; i++) {
						if(!string.IsNullOrEmpty(parameters[i])) {
							//敵キャラクターの手前まで移動
							if(parameters[i].StartsWith("chara_move")) {
								//応援スキルの場合は飛んでいく
								if(f_helper == true) {
									Vector3 pos = f_sprite.GetPosition();
									// The helper jumps 150 units right instantly, without
									// interpolation.
									f_sprite.SetPosition(pos.x + 150f, pos.y, pos.z);

								//本体の場合は敵キャラクターの目の前まで移動
								}else {
									//近くにいる敵キャラクターを探す
									List<Enemy> enemies = Work.game.GetEnemies();
									// The nearest living enemy by 3D distance becomes the target,
									// kept in `f_tempActiveSkillIndex` for the attack events.
									float min_distance = Mathf.Infinity;
									for(int j = 0; j < enemies.Count; j++) {
										if(enemies[j].IsFainted() == false) {
											float distance = Vector3.Distance(enemies[j].GetPosition(), GetPosition());
											if(distance < min_distance) {
												min_distance = distance;
												f_tempActiveSkillIndex = j;
											}
										}
									}

									//敵キャラクターが見つかった場合は移動
									if(f_tempActiveSkillIndex != -1) {
										// The character is placed at the target's sprite position
										// relative to its own rigidbody, pulled back by both half
										// collider widths plus 100. For example, halves of 80 and
										// 60 stop it 240 short.
										Vector3 distance = enemies[f_tempActiveSkillIndex].GetPositionOfSprite() - f_rigidbody.transform.localPosition;
										float half_size_x = enemies[f_tempActiveSkillIndex].GetHalfCollideSize().x + f_halfCollideSize.x + 100f;

										SetPosition(distance.x - half_size_x, distance.y, f_initPosition.z);
										// A duration of 0 snaps the camera onto the new position.
										FocusStageCamera(GetPosition(), 0, 0f);
									}
								}

								f_animPlayer.ResetParameter(parameters[i]);
							
							//ダメージを与える処理
							}else if(parameters[i].StartsWith("attack")) {
								//応援スキルの場合のダメージ表示の追加
								if(f_helper == true) {
									// The first helper attack shows display 0 and later ones
									// display 1, out of a last index of 1.
									if(f_helperAttacked == true) {
										AddHelperDamageEffect(1, 1);

									}else {
										AddHelperDamageEffect(0, 1);
									}

									BaseCharacter.f_skillCutin.ResetSupportSkillAttacked();
									f_helperAttacked = true;

								//本体の場合にダメージを与えられる敵キャラクターがいたらダメージを与える
								}else if(f_tempActiveSkillIndex != -1) {
									List<Enemy> enemies = Work.game.GetEnemies();

									DamageEnemy(enemies[f_tempActiveSkillIndex], f_rigidbody.gameObject, null, null, true, false);

									//敵キャラクターにダメージを与えたオブジェクト登録の解除
									enemies[f_tempActiveSkillIndex].RemoveAttackObject(f_rigidbody.gameObject);

									//2回目のダメージで敵キャラクターが死んだのならノックバックさせる
									if(parameters[i] == "attack1" && enemies[f_tempActiveSkillIndex].IsFainted() == true) {
										enemies[f_tempActiveSkillIndex].KnockBack();
									}
								}
								
								f_animPlayer.ResetParameter(parameters[i]);
							}
						}
					}
				}

				//モーションが完了したら終了
				if(IsMotioning(BaseCharacter.MotionType.Skill3) == false) {
					if(f_helper == true) {
						f_skillFinished = true;
						PlayMotion(BaseCharacter.MotionType.Idle, true);
					}else {
						// The main character records the anchor. With no target it restores the
						// shadow and finishes at once; otherwise it squats and starts the return
						// phase on the next frame.
						f_tempActiveSkillTime = time;
						if(f_tempActiveSkillIndex == -1) {
							f_shadowSprite.SetScale(1f, 1f, 1f);
							f_skillFinished = true;

						}else {
							//敵キャラクターに攻撃できたらしゃがむモーションに
							PlayMotion(BaseCharacter.MotionType.Squat, false);
						}
					}
				}

				//モーション再生時の音の再生
				PlayMotionSound();

			//移動元に戻ってからすぐに移動して終了
			}else {
				//カメラは常に自分の位置を向くように
				FocusStageCamera(GetPosition(), 0, 0f);

				if(f_tempActiveSkillTime + 5 == time) {
					//初期位置へ移動させる
					Vector3 init_pos = Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();
					Vector3 sprite_pos = f_sprite.GetPosition();
					Vector3[] move_positions = new Vector3[2];
					// This uses the same midpoint-apex path as the wig skill's return: 10 frames
					// starting at anchor +5, landing at +15.
					move_positions[0].Set(init_pos.x - ((init_pos.x - sprite_pos.x) / 2f), init_pos.y + JUMP_HEIGHT, f_initPosition.z + f_layerOffset);
					move_positions[1].Set(init_pos.x, init_pos.y, f_initPosition.z + f_layerOffset);
					f_sprite.MovePositions(move_positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, 0);

					//ジャンプ時の音を再生
					sound.effect.PlayOneShot(Constant.SE_JUMP);
					PlayMotion(BaseCharacter.MotionType.JumpBegin, true);

				}else if(f_tempActiveSkillTime + 10 == time) {
					//空中のモーション設定
					PlayMotion(BaseCharacter.MotionType.JumpEnd, true);

				//中盤で着地
				}else if(f_tempActiveSkillTime + 15 == time) {
					f_effectSprites[5].Show();
					f_effectSprites[5].PlayAnimation("Open");
					f_shadowSprite.SetScale(1f, 1f, 1f);
					sound.effect.PlayOneShot(Constant.SE_LANDING);

					//着地時のモーション設定
					PlayMotion(BaseCharacter.MotionType.Idle, true);

					//移動が完了してたらスキル終わり
				}else if(f_tempActiveSkillTime + 15 < time && f_sprite.IsPositionMoving() == false) {
					f_skillFinished = true;
				}
			}
		}
	}
}
