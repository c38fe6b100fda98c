/*
 * Runs three active skills for a game character, one frame per call, with `time` counting frames
 * from 0. Each skill has two forms chosen by `f_helper`. The helper form offsets sprites and the
 * helper target enemies and sets `f_helperAttacked`. The other form saves the stage camera, enters
 * boss event mode and ignores move scale, then restores all three before it ends. The skills share
 * the `f_tempActiveSkill*` scratch fields, which are reset at frame 0, and take their timing cues
 * from animation parameters. Each signals its end by setting `f_skillFinished` and plays motion
 * sounds on every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public partial class GameCharacter : BaseCharacter
	{
		/// <summary>
		/// The pounce has five stages: a target is picked at frame 0 and the camera moves at frame
		/// 20. At `effectTime` an effect sprite is spawned by the target, and its receive params
		/// cue sounds, damage and a decaying shake. The skill ends a while after the effect
		/// animation stops.
		/// </summary>
		private void PlayDogPounce(int time) {
			// The helper spawns its effect at frame 1. The normal form waits until frame 25, so
			// the camera focus that starts at frame 20 comes first.
			int effectTime = ((!this.f_helper) ? 25 : 1);
			if (time == 0) {
				base.PlayMotion(MotionType.CommonNum, false, MotionType.None);
				// Each -1 is a sentinel: index means no target, count means no shake is running,
				// and time means the effect has not ended yet. The branches below test these
				// values.
				this.f_tempActiveSkillIndex = -1;
				this.f_tempActiveSkillCount = -1;
				this.f_tempActiveSkillTime = -1;
				List<Enemy> enemies = Work.game.GetEnemies();
				// This is a nearest-enemy search that skips fainted enemies. If the list is empty
				// or every enemy has fainted, the index stays -1 and the skill aims 200 units to
				// the right of the character instead.
				float min = Mathf.Infinity;
				for (int i = 0; i < enemies.Count; i++) {
					if (!enemies[i].IsFainted()) {
						float distance = Vector3.Distance(enemies[i].GetPosition(), this.GetPosition());
						if (distance < min) {
							min = distance;
							this.f_tempActiveSkillIndex = i;
						}
					}
				}
			}
			else if (time == 20 && !this.f_helper) {
				Stage stage = Work.game.GetStage();
				// The camera snaps onto the character in zero frames before `SaveCamera`. That
				// saved state is the one `ReturnCamera` restores when the skill ends.
				this.MoveStageCamera(this.GetPosition(), stage.GetSaveMagnification(), 0, Mathf.InterpolationMode.Linear, true);
				stage.SaveCamera();
				stage.SetBossEventMode();
				stage.SetIgnoreMoveScale();
				if (this.f_tempActiveSkillIndex == -1) {
					this.f_tempActiveSkillPosition = this.GetPosition();
					this.f_tempActiveSkillPosition.x += 200f;
				}
				else {
					this.f_tempActiveSkillPosition = Work.game.GetEnemies()[this.f_tempActiveSkillIndex].GetPosition();
				}
				// The camera pans to the target over 3 frames at magnification 1, and this point
				// also becomes the centre of the later camera shake.
				this.FocusStageCamera(this.f_tempActiveSkillPosition, 3, 1f, false);
			}
			// With a target, the effect sits 170 units left of the enemy at the enemy's height.
			// For example, an enemy at x=900 puts the effect at x=730.
			if (time == effectTime) {
				Vector3 position = this.GetPosition();
				if (this.f_helper) {
					position.x += 270f;
				}
				else if (this.f_tempActiveSkillIndex == -1) {
					position.x += 200f;
				}
				else {
					List<Enemy> enemies = Work.game.GetEnemies();
					position.x = enemies[this.f_tempActiveSkillIndex].GetPosition().x - 170f;
					position.y = enemies[this.f_tempActiveSkillIndex].GetPosition().y;
				}
				this.f_skillEffectSprites = new AnimationSprite[1];
				this.f_skillEffectSprites[0] = base.graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				base.SetSkillEffectSprite(0, Data.GetActiveSkillInfo(this.f_skillInfo.activeSkill), this.f_skillInfo.activeSkillEffectNumber, this.f_info.bodyType, 0, "Open");
				this.f_skillEffectSprites[0].SetPosition(position.x, position.y, LAYER_SKILL_EFFECT);
				if (this.f_helper) {
					// The helper's effect copies the character sprite's rotation and world scale
					// so it matches the helper's on-screen pose.
					this.f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					this.f_skillEffectSprites[0].SetRotation(base.f_sprite.transform.eulerAngles);
					this.f_skillEffectSprites[0].SetScale(base.f_sprite.transform.lossyScale);
				}
			}
			else if (this.f_tempActiveSkillTime == -1 && time > effectTime + 5) {
				if (!this.f_skillEffectSprites[0].IsAnimating()) {
					this.f_tempActiveSkillTime = time;
				}
			}
			else if (this.f_tempActiveSkillTime != -1) {
				// Ten frames after the effect ends, the normal form pans the camera back to the
				// character over 5 frames at the saved magnification.
				if (this.f_tempActiveSkillTime + 10 == time) {
					if (!this.f_helper) {
						Stage stage = Work.game.GetStage();
						this.FocusStageCamera(this.GetPosition(), 5, stage.GetSaveMagnification(), true);
					}
				}
				else if (this.f_tempActiveSkillTime + 25 < time && this.f_tempActiveSkillCount == -1) {
					this.f_skillFinished = true;
					if (this.f_helper) {
						List<Enemy> enemies = Work.game.GetEnemies();
						List<int> helperTargetIndexes = Work.game.GetHelperTargetIndexes();
						for (int i = 0; i < helperTargetIndexes.Count; i++) {
							// This clears the shake offsets left on the helper targets and on the
							// character.
							enemies[helperTargetIndexes[i]].SetPositionOffset(0f, 0f, 0f);
						}
						this.SetPositionOffset(0f, 0f, 0f);
					}
					else {
						Stage stage = Work.game.GetStage();
						stage.ReturnCamera(0, Mathf.InterpolationMode.Linear);
						stage.ResetBossEventMode();
						stage.ResetIgnoreMoveScale();
						if (this.f_tempActiveSkillIndex != -1) {
							this.FocusStageCamera(this.GetPosition(), 0, 0f, true);
						}
					}
				}
			}
			if (this.f_skillEffectSprites != null) {
				for (int i = 0; i < this.f_skillEffectSprites.Length; i++) {
					if (this.f_skillEffectSprites[i] != null) {
						// Receive params act as one-shot cues from the effect animation, and each
						// one is reset after it is handled. Param 0 is the jump sound.
						if (this.f_skillEffectSprites[i].GetAnimationReceiveParam() == 0) {
							base.sound.effect.PlayOneShot(Constant.SE_JUMP, 0, 1f, 1f, 0f);
							this.f_skillEffectSprites[i].ResetAnimationReceiveParam();
						}
						else if (this.f_skillEffectSprites[i].GetAnimationReceiveParam() >= 1 && this.f_skillEffectSprites[i].GetAnimationReceiveParam() <= 6) {
							if (this.f_skillEffectSprites[i].GetAnimationReceiveParam() == 1) {
								this.f_tempActiveSkillCount = 0;
							}
							if (this.f_helper) {
								if (this.f_skillEffectSprites[i].GetAnimationReceiveParam() == 6) {
									this.f_helperAttacked = true;
									base.sound.effect.PlayOneShot(base.GetDamageSoundName(false), 0, 1f, 1f, 0f);
								}
							}
							else if (this.f_tempActiveSkillIndex != -1 && this.f_skillEffectSprites[i].GetAnimationReceiveParam() == 3) {
								Enemy enemy = Work.game.GetEnemies()[this.f_tempActiveSkillIndex];
								base.DamageEnemy(enemy, null, null, null, false, true, 0, -1);
								enemy.ResetCameraShakeCount();
							}
							base.sound.effect.PlayOneShot(Constant.SE_BITE, 0, 1f, 1f, 0f);
							this.f_skillEffectSprites[i].ResetAnimationReceiveParam();
						}
					}
				}
			}
			if (this.f_tempActiveSkillCount >= 0) {
				// The amplitude decays by a factor of 0.944 per frame, and the post-increment
				// means the first frame uses a full 30. For example, count 10 gives about 16.9 and
				// count 49 gives about 1.8.
				float shakeAmount = 30f * Mathf.Pow(0.944f, this.f_tempActiveSkillCount++);
				if (this.f_helper) {
					// The offset is random within the unit sphere, then its z is zeroed and it is
					// halved, so helper offsets stay within 15 units in x and y.
					Vector3 shakeOffset = Random.insideUnitSphere * shakeAmount;
					shakeOffset.z = 0f;
					shakeOffset *= 0.5f;
					List<Enemy> enemies = Work.game.GetEnemies();
					List<int> helperTargetIndexes = Work.game.GetHelperTargetIndexes();
					for (int i = 0; i < helperTargetIndexes.Count; i++) {
						enemies[helperTargetIndexes[i]].SetPositionOffset(shakeOffset);
					}
					this.SetPositionOffset(shakeOffset);
					this.f_skillEffectSprites[0].SetPositionOffset(shakeOffset);
				}
				else {
					float magnification = Work.game.GetStage().GetMagnification();
					// The normal form shakes the camera around the target point, with the jitter
					// scaled by the current magnification.
					this.MoveStageCamera(this.f_tempActiveSkillPosition + Random.insideUnitSphere * (shakeAmount * magnification), magnification, 0, Mathf.InterpolationMode.Linear, false);
				}
				// After 50 shake frames (counts 0 to 49), the count returns to the -1 sentinel,
				// which allows the finish branch above to run.
				if (this.f_tempActiveSkillCount >= 50) {
					this.f_tempActiveSkillCount = -1;
				}
			}
			base.PlayMotionSound();
		}

		/// <summary>
		/// The bola swing waits for its effect to start, then picks a target. Animation-player cues
		/// move the character, deal damage and finally throw a weapon sprite, which is tracked
		/// until its flight ends.
		/// </summary>
		private void PlaySwingBola(int time) {
			if (time == 0) {
				base.DisableCollider();
				// The index has three states: -1 means waiting for the effect to start,
				// `int.MaxValue` means started with no target (always the case for a helper), and
				// any other value is an enemy index.
				this.f_tempActiveSkillIndex = -1;
				this.f_tempActiveSkillEnabled = false;
				this.f_tempActiveSkillCount = 0;
				this.f_damageObjects.Clear();
				this.f_skillEffectSprites = new AnimationSprite[1];
				this.f_skillEffectSprites[0] = base.graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				base.SetSkillEffectSprite(0, Data.GetActiveSkillInfo(this.f_skillInfo.activeSkill), this.f_skillInfo.activeSkillEffectNumber, this.f_info.bodyType, 0, "Open");
				// The effect is parented to the rigidbody object and placed at the sprite's
				// "null_eff1" point, so it follows the character.
				this.f_skillEffectSprites[0].SetParentGameObject(base.f_rigidbody.gameObject);
				this.f_skillEffectSprites[0].SetPosition(base.f_sprite.GetPosition("null_eff1"));
				if (this.f_helper) {
					this.f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					this.f_skillEffectSprites[0].SetRotation(0f, 0f, 0f);
					this.f_skillEffectSprites[0].SetScale(1f, 1f, 1f);
				}
			}
			// The motion and the target search begin on the first frame the effect is animating.
			// The search is the same nearest non-fainted enemy rule as the pounce.
			if (this.f_tempActiveSkillIndex == -1) {
				if (this.f_skillEffectSprites[0].IsAnimating()) {
					base.PlayMotion(MotionType.CommonNum, false, MotionType.None);
					this.f_tempActiveSkillIndex = int.MaxValue;
					if (!this.f_helper) {
						List<Enemy> enemies = Work.game.GetEnemies();
						float min = Mathf.Infinity;
						for (int i = 0; i < enemies.Count; i++) {
							if (!enemies[i].IsFainted()) {
								float distance = Vector3.Distance(enemies[i].GetPosition(), this.GetPosition());
								if (distance < min) {
									min = distance;
									this.f_tempActiveSkillIndex = i;
								}
							}
						}
					}
				}
			}
			else {
				// Parameters are cue names set by the animation. Each recognised cue is reset
				// after it is handled, so it fires once, while unknown names are left as they are.
				string[] parameters = this.f_animPlayer.GetParameters();
				if (parameters != null) {
					for (int j = 0; j < parameters.Length; j++) {
						if (!string.IsNullOrEmpty(parameters[j])) {
							bool handled = false;
							switch (parameters[j]) {
							// On `chara_move1`, the helper shifts its sprite 200 units right. The
							// normal form with a target jumps to 200 units left of the enemy and
							// takes over the camera. Without a target, the normal form only
							// refocuses the camera.
							case "chara_move1":
								handled = true;
								if (this.f_helper) {
									Vector3 position = this.f_sprite.GetPosition();
									this.f_sprite.SetPosition(position.x + 200f, position.y, position.z);
								}
								else if (this.f_tempActiveSkillIndex == -1 || this.f_tempActiveSkillIndex == int.MaxValue) {
									this.FocusStageCamera(this.GetPosition(), 3, 1f, true);
								}
								else {
									Enemy enemy = Work.game.GetEnemies()[this.f_tempActiveSkillIndex];
									// Subtracting the rigidbody's local offset turns the enemy's
									// sprite position into a root position for this character. The
									// z value keeps the character's own sprite depth, less its
									// layer offset.
									Vector3 positionOfSprite = enemy.GetPositionOfSprite() - base.f_rigidbody.transform.localPosition;
									this.SetPosition(positionOfSprite.x - 200f, positionOfSprite.y, this.GetPositionOfSprite().z - this.f_layerOffset);
									// Scaling the shadow to zero hides it while the character
									// stands beside the enemy.
									this.f_shadowSprite.SetScale(0f, 0f, 1f);
									Stage stage = Work.game.GetStage();
									this.MoveStageCamera(this.GetPosition(), stage.GetSaveMagnification(), 0, Mathf.InterpolationMode.Linear, true);
									stage.SaveCamera();
									stage.SetBossEventMode();
									stage.SetIgnoreMoveScale();
									this.FocusStageCamera(enemy.GetPosition(), 3, 1f, false);
								}
								break;
							case "attack1":
								handled = true;
								if (this.f_helper) {
									this.f_helperAttacked = true;
									this.AddHelperDamageEffect(0, 0);
									base.sound.effect.PlayOneShot(base.GetDamageSoundName(false), 0, 1f, 1f, 0f);
								}
								else if (this.f_tempActiveSkillIndex != -1 && this.f_tempActiveSkillIndex != int.MaxValue) {
									base.DamageEnemy(Work.game.GetEnemies()[this.f_tempActiveSkillIndex], null, null, null, true, true, 0, -1);
								}
								break;
							case "chara_move2":
								handled = true;
								if (this.f_helper) {
									Vector3 position = this.f_sprite.GetPosition();
									this.f_sprite.SetPosition(position.x - 200f, position.y, position.z);
								}
								else {
									// On `chara_move2`, the normal form returns to the stage's
									// character start position at its initial z. The helper undoes
									// its 200-unit shift.
									Vector3 characterInitPosition = Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();
									this.SetPosition(characterInitPosition.x, characterInitPosition.y, this.f_initPosition.z);
									this.FocusStageCamera(this.GetPosition(), 3, 0f, true);
								}
								break;
							case "attack2":
								handled = true;
								if (!this.f_helper) {
									// Only the second `attack2` cue deals damage, because the
									// count starts at 0 and is post-incremented. The range is 400
									// times the attack range value wide and centred on the
									// character. For example, a value of 1.5 gives a width of 600
									// with the left edge 300 units left of the character.
									if (this.f_tempActiveSkillCount++ == 1) {
										Vector3 rangePosition = this.GetPosition();
										float rangeWidth = 400f * this.f_attackRange.value;
										rangePosition.x -= rangeWidth * 0.5f;
										rangePosition.y += this.f_info.colliderHeight;
										base.DamageRange(rangePosition, rangeWidth, this.f_info.colliderHeight, base.f_rigidbody.gameObject, this.f_halfCollideSize.y * 0.25f, AttackDirection.Horizontal, true, true, null, null);
									}
								}
								break;
							case "attack_throw":
								handled = true;
								if (!this.f_helper) {
									Stage stage = Work.game.GetStage();
									// The camera is restored here because the weapon flight that
									// follows is tracked with direct camera focusing.
									stage.ReturnCamera(0, Mathf.InterpolationMode.Linear);
									stage.ResetBossEventMode();
									stage.ResetIgnoreMoveScale();
									this.FocusStageCamera(this.GetPosition(), 0, 0f, true);
								}
								this.f_tempActiveSkillEnabled = true;
								this.f_skillWeaponSprites = new GameWeaponSprite[1];
								string path = "AnimPrefabs/" + this.f_weaponInfo.gameFilePath;
								for (int k = 0; k < this.f_skillWeaponSprites.Length; k++) {
									this.f_skillWeaponSprites[k] = base.graphic.AddSprite(typeof(GameWeaponSprite), this) as GameWeaponSprite;
									this.f_skillWeaponSprites[k].SetData(path);
									this.f_skillWeaponSprites[k].SetProperty(Define.WeaponProperty.Entity);
									this.f_skillWeaponSprites[k].SetCheckPrefixName(Enemy.PREFIX_NAME);
									this.f_skillWeaponSprites[k].SetType(this.f_info.weaponType);
									this.f_skillWeaponSprites[k].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
									GameObject weaponObject = this.f_skillWeaponSprites[k].GetGameObject(path);
									// The weapon collider is a trigger on a kinematic rigidbody,
									// so it moves only by `MovePosition` and reports overlaps
									// without any physics response.
									weaponObject.name = PREFIX_NAME + "weapon_skill_" + k;
									weaponObject.collider.isTrigger = true;
									weaponObject.rigidbody.isKinematic = true;
									GameObject throwNull = this.f_sprite.GetGameObject("null_throw");
									if (this.f_helper) {
										// The helper's weapon rides on the "null_throw" point with
										// its collider disabled, and travels 400 units over 10
										// frames.
										this.f_skillWeaponSprites[k].SetParentGameObject(throwNull);
										this.f_skillWeaponSprites[k].SetScale(1f, 1f, 1f);
										this.f_skillWeaponSprites[k].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
										this.f_skillWeaponSprites[k].DisableCollider();
										this.f_skillWeaponSprites[k].ResetPosition();
										this.f_skillWeaponSprites[k].SetSkillMode(true);
										this.f_skillWeaponSprites[k].SetPosition(0f, 0f, -1f);
										this.f_skillWeaponSprites[k].MovePosition(400f, 0f, -1f, 10, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);
									}
									else {
										Vector3 throwPosition = throwNull.transform.position - base.f_sprite.gameObject.transform.position;
										this.f_skillWeaponSprites[k].SetParentGameObject(base.f_sprite.gameObject);
										this.f_skillWeaponSprites[k].SetPosition(throwPosition);
										// The flight distance is `activeSkillParams[0]`, and the
										// frame count is that distance divided by the shot speed,
										// truncated. For example, 1200 / 40 gives 30 frames.
										this.f_skillWeaponSprites[k].MovePosition(throwPosition.x + this.f_skillInfo.activeSkillParams[0], throwPosition.y, -1f, (int)(this.f_skillInfo.activeSkillParams[0] / this.f_weaponInfo.shotSpeed), Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);
									}
								}
								break;
							}
							if (handled) {
								this.f_animPlayer.ResetParameter(parameters[j]);
							}
						}
					}
				}
			}
			// Once thrown, each weapon is checked every frame. `IsShot` returning false means its
			// flight is over and counts toward finishing.
			if (this.f_tempActiveSkillEnabled) {
				int finishedCount = 0;
				if (this.f_helper) {
					// When the helper's flight ends, hit effects play on every helper target, but
					// only if the weapon was still shown. The weapon is then hidden.
					if (!this.f_skillWeaponSprites[0].IsShot()) {
						if (this.f_skillWeaponSprites[0].IsShown()) {
							List<int> helperTargetIndexes = Work.game.GetHelperTargetIndexes();
							for (int l = 0; l < helperTargetIndexes.Count; l++) {
								this.AddHelperDamageEffect(l, helperTargetIndexes.Count - 1);
							}
							base.sound.effect.PlayOneShot(base.GetDamageSoundName(false), 0, 1f, 1f, 0f);
						}
						this.f_skillWeaponSprites[0].Hide();
						BaseCharacter.f_skillCutin.ResetSupportSkillAttacked();
						this.f_helperAttacked = true;
						finishedCount++;
					}
				}
				else {
					// The camera follows the highest shown weapon, with -Infinity meaning none was
					// found, in which case it falls back to the character. The camera only moves
					// when x increases past the last focused x.
					Vector3 cameraPosition = new Vector3(-Mathf.Infinity, -Mathf.Infinity, 0f);
					for (int m = 0; m < this.f_skillWeaponSprites.Length; m++) {
						if (this.f_skillWeaponSprites[m].IsShown() && cameraPosition.y < this.f_skillWeaponSprites[m].transform.position.y) {
							cameraPosition = this.f_skillWeaponSprites[m].transform.position;
						}
					}
					if (cameraPosition.x == (0f - Mathf.Infinity)) {
						cameraPosition = this.GetPosition();
					}
					if (this.f_lastCameraPosition.x < cameraPosition.x) {
						this.f_lastCameraPosition = cameraPosition;
						this.FocusStageCamera(cameraPosition, 0, 0f, true);
					}
					for (int n = 0; n < this.f_skillWeaponSprites.Length; n++) {
						if (!this.f_skillWeaponSprites[n].IsShot()) {
							finishedCount++;
							this.f_skillWeaponSprites[n].Hide();
							continue;
						}
						List<GameWeaponSprite.CollideInfo> hitCollideInfos = this.f_skillWeaponSprites[n].GetHitCollideInfos();
						for (int hitIndex = 0; hitIndex < hitCollideInfos.Count; hitIndex++) {
							// `f_attackObjects` lets each collider be hit only once per throw.
							if (this.f_attackObjects.Contains(hitCollideInfos[hitIndex].collider.gameObject)) {
								continue;
							}
							// Enemy hits are only forwarded to their `CollisionEvent`. Other
							// colliders are forwarded too and may also get a physical damage
							// effect.
							if (hitCollideInfos[hitIndex].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME)) {
								CollisionEvent enemyCollisionEvent = hitCollideInfos[hitIndex].collider.gameObject.GetComponent<CollisionEvent>();
								if (enemyCollisionEvent != null) {
									enemyCollisionEvent.CollideObject(this.f_skillWeaponSprites[n].GetGameObject());
									this.f_attackObjects.Add(hitCollideInfos[hitIndex].collider.gameObject);
								}
								continue;
							}
							CollisionEvent collisionEvent = hitCollideInfos[hitIndex].collider.gameObject.GetComponent<CollisionEvent>();
							if (collisionEvent != null) {
								collisionEvent.CollideObject(this.f_skillWeaponSprites[n].GetGameObject());
								this.f_attackObjects.Add(hitCollideInfos[hitIndex].collider.gameObject);
							}
							if (this.f_info.weaponProperty == Define.WeaponProperty.Physical && this.f_weaponInfo.damageEffectForced) {
								Vector2 effectPosition = new Vector2(Mathf.Infinity, Mathf.Infinity);
								Vector3 weaponPosition = this.f_skillWeaponSprites[n].GetPosition();
								RaycastHit hitInfo;
								// A raycast from the weapon toward the collider's centre finds a
								// surface point for the effect. If the ray hits nothing, the
								// Infinity sentinel stays and no effect or sound plays.
								if (Physics.Raycast(weaponPosition, hitCollideInfos[hitIndex].collider.gameObject.transform.position - weaponPosition, out hitInfo)) {
									effectPosition.Set(hitInfo.point.x, hitInfo.point.y);
								}
								if (effectPosition.x != Mathf.Infinity) {
									this.AddDamageEffect(effectPosition, Define.WeaponType.Null, this.f_skillWeaponSprites[n]);
									if (!string.IsNullOrEmpty(this.f_weaponInfo.targetDamageSoundName)) {
										base.sound.effect.PlayOneShot(this.f_weaponInfo.targetDamageSoundName, 0, 1f, 1f, 0f);
									}
								}
							}
						}
					}
				}
				// The skill finishes once every weapon's flight has ended.
				if (finishedCount == this.f_skillWeaponSprites.Length) {
					this.f_skillFinished = true;
				}
			}
			base.PlayMotionSound();
		}

		/// <summary>
		/// The hurl waits in idle until frame 7, when the effect and motion start. It then waits
		/// for the throw cue, deals area damage 7 frames later, and ends after the effect animation
		/// and the motion are both done.
		/// </summary>
		private void PlayHurlAreaAttack(int time) {
			if (time == 0) {
				base.DisableCollider();
				this.f_positionCalculated = false;
				this.f_tempActiveSkillUseTime = -1;
				this.f_tempActiveSkillTime = -1;
				this.f_damageObjects.Clear();
				if (!this.f_helper) {
					Stage stage = Work.game.GetStage();
					this.MoveStageCamera(this.GetPosition(), stage.GetSaveMagnification(), 0, Mathf.InterpolationMode.Linear, true);
					stage.SaveCamera();
					stage.SetBossEventMode();
					stage.SetIgnoreMoveScale();
					Vector3 position = this.GetPosition();
					position.x += 400f;
					position.y += 100f;
					// The camera frames a point 400 units right and 100 up from the character over
					// 5 frames at magnification 1.2, so the hurl's landing area is in view.
					this.FocusStageCamera(position, 5, 1.2f, false);
				}
				base.PlayMotion(MotionType.Idle, true, MotionType.None);
			}
			else if (time == 7) {
				base.PlayMotion(MotionType.CommonNum, false, MotionType.None);
				Vector3 position = this.GetPosition();
				this.f_skillEffectSprites = new AnimationSprite[1];
				this.f_skillEffectSprites[0] = base.graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				base.SetSkillEffectSprite(0, Data.GetActiveSkillInfo(this.f_skillInfo.activeSkill), this.f_skillInfo.activeSkillEffectNumber, this.f_info.bodyType, 0, "Open");
				if (this.f_helper) {
					this.f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					// The helper's effect is raised 50 units and copies the sprite's rotation at
					// unit scale.
					this.f_skillEffectSprites[0].SetPosition(position.x, position.y + 50f, LAYER_SKILL_EFFECT);
					this.f_skillEffectSprites[0].SetRotation(base.f_sprite.transform.eulerAngles);
					this.f_skillEffectSprites[0].SetScale(1f, 1f, 1f);
				}
				else {
					this.f_skillEffectSprites[0].SetPosition(position.x, position.y, LAYER_SKILL_EFFECT);
				}
			}
			else if (time > 7) {
				// The throw cue is consumed once and its frame is stored. This stored frame drives
				// both the hit timing and the end checks.
				if (this.f_tempActiveSkillUseTime == -1) {
					string[] parameters = this.f_animPlayer.GetParameters();
					if (parameters != null) {
						for (int i = 0; i < parameters.Length; i++) {
							if (parameters[i] == BaseCharacter.PARAM_NAME_ATTACK_THROW) {
								this.f_animPlayer.ResetParameter(parameters[i]);
								this.f_tempActiveSkillUseTime = time;
								break;
							}
						}
					}
				}
				else {
					// Damage lands 7 frames after the throw cue.
					if (this.f_tempActiveSkillUseTime + 7 == time) {
						if (this.f_helper) {
							this.f_helperAttacked = true;
							List<int> helperTargetIndexes = Work.game.GetHelperTargetIndexes();
							for (int j = 0; j < helperTargetIndexes.Count; j++) {
								this.AddHelperDamageEffect(j, helperTargetIndexes.Count - 1);
							}
							base.sound.effect.PlayOneShot(base.GetDamageSoundName(false), 0, 1f, 1f, 0f);
						}
						else {
							// The damage box starts at the character's left collider edge, 500
							// units up, and spans 1000 by 675. For example, x=100 with a half
							// width of 40 starts the box at x=60.
							Vector3 rangePosition = this.GetPosition();
							rangePosition.x -= this.f_halfCollideSize.x;
							rangePosition.y += 500f;
							base.DamageRange(rangePosition, 1000f, 675f, base.f_rigidbody.gameObject, 25f, AttackDirection.Horizontal, true, true, null, null);
						}
					}
					// The end of the effect animation is only checked after the throw cue, and the
					// frame when it ends is stored.
					if (this.f_tempActiveSkillTime == -1) {
						if (!this.f_skillEffectSprites[0].IsAnimating()) {
							this.f_tempActiveSkillTime = time;
						}
					}
					else if (this.f_helper) {
						if (!this.IsMotioning(MotionType.CommonNum)) {
							this.f_skillFinished = true;
						}
					}
					else if (this.f_tempActiveSkillTime + 20 == time) {
						Stage stage = Work.game.GetStage();
						stage.ReturnCamera(5, Mathf.InterpolationMode.Linear);
						stage.ResetBossEventMode();
						stage.ResetIgnoreMoveScale();
					}
					else if (this.f_tempActiveSkillTime + 27 < time && !this.IsMotioning(MotionType.CommonNum)) {
						this.f_skillFinished = true;
					}
				}
			}
			base.PlayMotionSound();
		}
	}
}
