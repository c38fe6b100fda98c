/*
 * Runs three active skills (a rock-break quake, a thrown chain and a piercing thrust), each
 * advanced by a tick counter `time` that must step through every value from 0, because actions
 * fire on exact tick values. They share the skill effect sprite array, the f_tempActiveSkill*
 * scratch fields and the f_skillFinished completion flag. When f_helper is set, each skill shows
 * hits on the enemies listed by GetHelperTargetIndexes and sets f_helperAttacked instead of
 * striking the stage. The normal mode uses raycasts, range damage, camera moves and stage
 * gimmicks.
 */
using UnityEngine;
using System.Collections.Generic;
using static Evlelia.Define;

namespace Evlelia
{
	public partial class GameCharacter : BaseCharacter
	{
		// =========================================================================
		private void PlayBigRockBreakAttack(int time){
			// Tick 0 resets the scratch state: f_tempActiveSkillIndex is reused as the starting
			// shake amplitude (30), and f_tempActiveSkillUseTime is -1 while no shake is running.
			if( time == 0 ){
				f_sePlayed = false;
				f_tempActiveSkillEnabled = false;
				f_tempActiveSkillTime = -1;
				f_tempActiveSkillUseTime = -1;
				f_tempActiveSkillIndex = 30;
				DisableCollider();
			}

			// In helper mode the rock appears 12 ticks later, leaving time for the slide started
			// at tick 2 to play out.
			int RockStartTime = f_helper ? 12 : 0;

			if ( f_helper ){
				if(time == 2){
					Vector3 PlayerPos = f_sprite.GetPosition();
					// Slides the helper 200 units to the right over 8 ticks before the rock
					// appears.
					f_sprite.MovePosition(PlayerPos.x+200f, PlayerPos.y, PlayerPos.z, 8, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0);
				}
			}

			if( time == RockStartTime ){

				PlayMotion(MotionType.CommonNum, false, MotionType.None);
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] =  graphic.AddSprite(typeof( AnimationSprite ), this ) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber,  f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				f_skillEffectSprites[0].SetPosition(0f, 0f, -3f);

			    // The SkillEffectRock component drives the rock itself; later ticks poll it
			    // through f_skillEffect for Activate, IsEnded and Exit.
			    f_skillEffect = f_skillEffectSprites[0].GetGameObject().AddComponent<SkillEffectRock>();
			    f_skillEffect.SetCharacter(this);

				if(f_helper){
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0f, 0f, 0f);
					f_skillEffectSprites[0].SetScale(1f, 1f, 1f);

				}

			} else if ( time > RockStartTime ) {
				// Until the rock is activated, this branch plays timed sounds and waits for
				// animation signals from the effect sprite: 2 starts the shake and 1 releases the
				// rock.
				if (!f_tempActiveSkillEnabled) {
					if( time == (RockStartTime+5) ){
						sound.effect.PlayOneShot(Constant.SE_JUMP, 0, 1.0f, 1.0f, 0.0f);
					} else if( time == (RockStartTime+45) ) {
						sound.effect.PlayOneShot(Constant.SE_JUMP, 0, 1.0f, 1.0f, 0.0f);
					} else if( time == (RockStartTime+60) ) {
						sound.effect.PlayOneShot(Constant.SE_CUT3, 0, 1.0f, 1.0f, 0.0f);
					} else if( time == (RockStartTime+65)) {
						sound.effect.PlayOneShot(Constant.SE_LANDING, 0, 1.0f, 1.0f, 0.0f);
					}

					// f_sePlayed makes signal 2 start the shake only once, even if the sprite
					// reports it on several ticks.
					if (f_skillEffectSprites[0].GetAnimationReceiveParam() == 2) {
						if (!f_sePlayed) {
							sound.effect.PlayOneShot(Constant.SE_OSCILLATION, 0, 1.0f, 1.0f, 0.0f);
							f_sePlayed = true;
							f_tempActiveSkillUseTime = 0;
						}
					}

					if (f_tempActiveSkillUseTime >= 0) {
						// The amplitude drops by 2 each tick until it falls below 10, so it runs
						// 30, 28, ..., 10, 8 and then stays at 8. The counter runs from 0 to 21,
						// giving 22 ticks of shake.
						float fPOS = Mathf.Sin(f_tempActiveSkillUseTime * 60) * f_tempActiveSkillIndex;

						if(f_helper){
							// The helper shakes at half amplitude and moves itself and its
							// targets. The normal mode moves the stage background from its saved
							// position instead.
							fPOS *= 0.5f;

							List<Enemy> enemies = Work.game.GetEnemies();
							List<int> targets = Work.game.GetHelperTargetIndexes();

							for (int i = 0; i < targets.Count; i++) {
								enemies[targets[i]].SetPositionOffset(0f, fPOS, 0f);
							}

							SetPositionOffset(0f, fPOS, 0f);
						}
						else {
							Work.game.GetStage().SetBGOffsetFromSaved(0f, fPOS);
						}
						f_tempActiveSkillUseTime++;
						if( f_tempActiveSkillIndex >= 10 )
							f_tempActiveSkillIndex -= 2;

						// Once the counter passes 21 it goes back to -1, which turns the shake off
						// until it is started again.
						if (f_tempActiveSkillUseTime > 21) {
							f_tempActiveSkillUseTime = -1;
						}
					}

					if (f_skillEffectSprites[0].GetAnimationReceiveParam() == 1) {
						f_tempActiveSkillEnabled = true;
						// f_tempActiveSkillUseTime now stops being a shake counter and holds the
						// activation tick; the helper timings below are measured from it.
						f_tempActiveSkillUseTime = time;

						SkillEffectRock radical = f_skillEffect as SkillEffectRock;

						radical.Activate(f_helper);

						sound.effect.PlayOneShot(Constant.SE_ROLL, 0, 1.0f, 1.0f, 0.0f);	

						// Offsets are zeroed here so a shake cut off by activation leaves nobody
						// displaced.
						if (f_helper) 
						{
							List<Enemy> enemies = Work.game.GetEnemies();
							List<int> targets = Work.game.GetHelperTargetIndexes();

							for (int i = 0; i < targets.Count; i++) {
								enemies[targets[i]].SetPositionOffset(0f, 0f, 0f);
							}

							SetPositionOffset(0f, 0f, 0f);
						}
						else {
							// The normal mode arms the stage gimmick trigger, and the finishing
							// branch resets it.
							Work.game.GetStage().GetStageConstruct().SetGimmickTrigger(true);
							Work.game.GetStage().SetBGOffsetFromSaved(0f, 0f);
						}
					}
				} else {
					if (f_helper) {
						// The decaying shake covers ticks activation+22 through activation+58
						// inclusive, 37 ticks in all.
						int VertAttackTime = 22;
						int VertEndTime = VertAttackTime+36;
						if( f_tempActiveSkillUseTime+VertAttackTime <= time && f_tempActiveSkillUseTime+VertEndTime >= time){
							int CurTime = (time-(f_tempActiveSkillUseTime+VertAttackTime));
							// The offset cycles through up, lower right and lower left every three
							// ticks. At CurTime 10 it takes (0.5, -0.5) scaled by
							// CAMERA_SHAKE_STRENGTH_SMALL times 0.92^10 (about 0.43).
							int AttRate = (CurTime)%3;
							float fPOS_x = 0f;
							float fPOS_y = 0f;
							if(AttRate == 0){
								fPOS_x = 0f;
								fPOS_y = 1f;
							}else if(AttRate == 1){
								fPOS_x = 0.5f;
								fPOS_y = -0.5f;
							}else{
								fPOS_x = -0.5f;
								fPOS_y = -0.5f;
							}

							float fStrength = CAMERA_SHAKE_STRENGTH_SMALL * Mathf.Pow(0.92f, CurTime);
							fPOS_x *= fStrength;
							fPOS_y *= fStrength;
							List<Enemy> enemies = Work.game.GetEnemies();
							List<int> targets = Work.game.GetHelperTargetIndexes();
							
							for (int i = 0; i < targets.Count; i++) {
								enemies[targets[i]].SetPositionOffset(fPOS_x, fPOS_y, 0f);
							}
							
							SetPositionOffset(fPOS_x, fPOS_y, 0f);

							// The last tick of the window zeroes the offsets it just applied, so
							// the shake ends at rest.
							if( (f_tempActiveSkillUseTime+VertEndTime) == time){
								for (int i = 0; i < targets.Count; i++) {
									enemies[targets[i]].SetPositionOffset(0f, 0f, 0f);
								}
								SetPositionOffset(0f, 0f, 0f);
							}
						}

						// The helper's damage display lands 20 ticks after activation, two ticks
						// before its shake begins.
						if (f_tempActiveSkillUseTime+20 == time) {
							f_helperAttacked = true;

							List<int> targets = Work.game.GetHelperTargetIndexes();
							for (int i = 0; i < targets.Count; i++) {
								AddHelperDamageEffect(i, targets.Count - 1);
							}

							sound.effect.PlayOneShot(GetDamageSoundName(), 0, 1.0f, 1.0f, 0.0f);
						}
					}
						
					// Once the rock reports it has ended, the effect plays its close animation,
					// and the skill finishes more than 20 ticks later.
					if ( f_tempActiveSkillTime == -1) {
						if (f_skillEffect.IsEnded()) {
							f_tempActiveSkillTime = time;
							f_skillEffectSprites[0].PlayAnimation("Close");
						}
					} else if (f_tempActiveSkillTime + 20 < time) {
						f_skillFinished = true;

						if (f_helper) {
							List<Enemy> enemies = Work.game.GetEnemies();
							List<int> targets = Work.game.GetHelperTargetIndexes();

							for (int i = 0; i < targets.Count; i++) {
								enemies[targets[i]].SetPositionOffset(0f, 0f, 0f);
							}

							SetPositionOffset(0f, 0f, 0f);

						}
						else {
							Work.game.GetStage().GetStageConstruct().ResetGimmickTrigger();
						}

						// The finishing step restores alpha and hides f_effectSprites[0], then
						// exits and destroys the rock component and clears the reference.
						f_effectSprites[0].SetAlpha(1f);
						f_effectSprites[0].Hide();

						f_skillEffect.Exit();
						Destroy(f_skillEffect);
						f_skillEffect = null;
					}

				}
			}

		}

		// ==================================================================================
		/*
			ビスチェーンスロー
		*/
		void PlayThrowViseChain( int time ){

			// The helper waits 3 ticks before starting, after switching to the idle motion at tick
			// 0.
			int SKILL_START_TIME = ( f_helper ? 3 : 0);

			// 初期化
			if ( time == 0 ){
				f_tempActiveSkillEnabled = false;
				f_attackObjects.Clear();

				if(f_helper){
					PlayMotion(MotionType.Idle, true, MotionType.None);
				}
			}

			if ( time == SKILL_START_TIME ) {
				PlayMotion(MotionType.CommonNum, false, MotionType.None);
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] =  graphic.AddSprite(typeof( AnimationSprite ), this ) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber,  f_info.bodyType, 0, "Open");

				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				f_skillEffectSprites[0].SetPosition(0f, 0f, -1f);

				if(f_helper){
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0f, 0f, 0f);
					f_skillEffectSprites[0].SetScale(1f, 1f, 1f);

				}
				
			} else if(time == SKILL_START_TIME+1) {
				// The weapon sprite is created one tick after the effect sprite and stays
				// unconfigured until the throw parameter appears.
				f_skillWeaponSprites = new GameWeaponSprite[1];
				for( int idx=0; idx<f_skillWeaponSprites.Length; ++idx ) {
					f_skillWeaponSprites[idx] = graphic.AddSprite(typeof( GameWeaponSprite ), this) as GameWeaponSprite;
				}					
			} else if( time == (SKILL_START_TIME+15) && !f_helper) {

                // Sweeps three rows with six raycasts, alternating direction, each fRange long.
                // With attackRange 1, fRange is 400 and the rays start at x-150 and reach x+250.
                // Each row is raised by half the collider height less 1.
                float fRange = 400f * f_attackRange.value;
                Vector3 pos = GetPosition();

                pos.x -= (fRange / 2f) - 50f;
				pos.y++;
				
				RaycastAttack(pos, Vector3.right, fRange, false);

				pos.x += fRange;
				
				RaycastAttack(pos, Vector3.left, fRange, false);
				
				pos.y += f_halfCollideSize.y-1;
				
				RaycastAttack(pos, Vector3.left, fRange, false);

				pos.x -= fRange;
				
				RaycastAttack(pos, Vector3.right, fRange, false);

				pos.y += f_halfCollideSize.y-1;
				
				RaycastAttack(pos, Vector3.right, fRange, false);
				
				pos.x += fRange;
				
				RaycastAttack(pos, Vector3.left, fRange, false);
				
				// Clearing here means the thrown weapon later starts with an empty list of
				// already-hit objects.
				f_attackObjects.Clear();				
			}

			// 発射アニメーション.
			if ( !f_tempActiveSkillEnabled && time >= SKILL_START_TIME) {
				// Polls the animation parameters each tick until PARAM_NAME_ATTACK_THROW appears.
				// That tick launches the weapon, and the break stops the scan after the first
				// match.
				string[] parameters = f_animPlayer.GetParameters();
				if (parameters != null) {
					for( int i=0; i<parameters.Length; ++i ) {
						if (parameters[i] == PARAM_NAME_ATTACK_THROW) {
							f_tempActiveSkillEnabled = true;

							string weaponFilePath = "AnimPrefabs/" + f_weaponInfo.gameFilePath;

							for( int idx=0; idx<f_skillWeaponSprites.Length; ++idx ) {
								f_skillWeaponSprites[idx].SetData(weaponFilePath);
								f_skillWeaponSprites[idx].SetProperty(Define.WeaponProperty.Normal);
								f_skillWeaponSprites[idx].SetCheckPrefixName(Enemy.PREFIX_NAME);
								f_skillWeaponSprites[idx].SetType(f_info.weaponType);
								f_skillWeaponSprites[idx].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
								GameObject skillGO = f_skillWeaponSprites[idx].GetGameObject(weaponFilePath);
								skillGO.name = PREFIX_NAME + "weapon_skill_" + idx;
								// The weapon's collider is a trigger and its rigidbody kinematic,
								// so it moves only by MovePosition and reports overlaps without
								// physics pushes.
								skillGO.collider.isTrigger = true;
								skillGO.rigidbody.isKinematic = true;

								GameObject atkPos = f_sprite.GetGameObject("null_throw");
								
								// The throw angle in degrees comes from activeSkillParams[3] (y)
								// and activeSkillParams[2] (x).
								float rot = Mathf.Atan2(f_skillInfo.activeSkillParams[3], f_skillInfo.activeSkillParams[2] ) * Mathf.Rad2Deg;

								// The helper's weapon has its collider disabled and flies a fixed
								// 500 units along the angle over 10 ticks, starting from the throw
								// anchor.
								if (f_helper) {
									f_skillWeaponSprites[idx].SetParentGameObject(atkPos);
									f_skillWeaponSprites[idx].SetScale(1f, 1f, 1f);
									f_skillWeaponSprites[idx].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
									f_skillWeaponSprites[idx].DisableCollider();
									f_skillWeaponSprites[idx].ResetPosition();
									f_skillWeaponSprites[idx].SetSkillMode(true);
									f_skillWeaponSprites[idx].SetPosition(0f, 0f, -1f);
									float x = Mathf.Cos(rot)*500f;
									float y = Mathf.Sin(rot)*500f;
									f_skillWeaponSprites[idx].MovePosition(x, y, -1.0f, 10 , Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);
									f_skillWeaponSprites[idx].SetRotation(0f, 0f, rot);
								}
								else {
									// The normal weapon is parented to the character body at the
									// anchor's offset and moved to the target point. Travel time
									// is params[2] / shotSpeed truncated to an int, so 600 / 20
									// gives 30 ticks.
									Vector3 diff = atkPos.transform.position - f_sprite.gameObject.transform.position;
									f_skillWeaponSprites[idx].SetParentGameObject(f_sprite.gameObject);
									f_skillWeaponSprites[idx].SetPosition( atkPos.transform.position - f_sprite.gameObject.transform.position );
									f_skillWeaponSprites[idx].MovePosition(f_skillInfo.activeSkillParams[2]+diff.x,
									                                       f_skillInfo.activeSkillParams[3]+diff.y, -1.0f, (int)(f_skillInfo.activeSkillParams[2] / f_weaponInfo.shotSpeed), Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);
									f_skillWeaponSprites[idx].SetRotation(0f, 0f, rot);
								}
							}
							List<Enemy> enemies = Work.game.GetEnemies();
							for (int j = 0; j < enemies.Count; j++) {
								// Only enemies that are not fainted register the weapon as an
								// attack object.
								if (!enemies[j].IsFainted()) {
									enemies[j].AddAttackObject(f_skillWeaponSprites[0].GetGameObject());
								}
							}

							break;
						}
					}
				}
			} else if ( f_tempActiveSkillEnabled ) {

					
					int endWeapCount = 0;
					if (f_helper) {
						
						List<int> targets = Work.game.GetHelperTargetIndexes();
						
						// The helper's weapon counts as finished once it stops being shot. If it
						// was still visible at that point, the damage effects and sound play once
						// before it is hidden.
						if (!f_skillWeaponSprites[0].IsShot()) {
							if (f_skillWeaponSprites[0].IsShown()) {
								for (int i = 0; i < targets.Count; i++) {
									AddHelperDamageEffect(i, targets.Count - 1);
								}
								
								sound.effect.PlayOneShot(GetDamageSoundName(), 0, 1.0f, 1.0f, 0.0f);
							}
							
							f_skillWeaponSprites[0].Hide();
							f_helperAttacked = true;
							endWeapCount++;
						}
					}
					else {
						// Tracks the shown weapon with the highest y. If none is shown, x stays at
						// -Infinity and the character's own position is used instead.
						Vector3 maxy = new Vector3(-Mathf.Infinity, -Mathf.Infinity, 0.0f);
						for( int idx=0; idx<f_skillWeaponSprites.Length; ++idx ) {
							if(f_skillWeaponSprites[idx].IsShown())
							{
								if( maxy.y < f_skillWeaponSprites[idx].transform.position.y){
									maxy = f_skillWeaponSprites[idx].transform.position;
								}
							}
						}
						if( maxy.x == -Mathf.Infinity ){
							maxy = GetPosition();
						}
						
						// The camera only follows to the right: it refocuses only when the tracked
						// x passes the last focused x.
						if( f_lastCameraPosition.x < maxy.x ) {
							f_lastCameraPosition = maxy;
							this.FocusStageCamera(maxy, 0, 0.0f, true);
						}
						
						for( int idx=0; idx<f_skillWeaponSprites.Length; ++idx ) {
							if(f_skillWeaponSprites[idx].IsShot()){
								List<GameWeaponSprite.CollideInfo> hitInfos = f_skillWeaponSprites[idx].GetHitCollideInfos();
								for( int j=0; j<hitInfos.Count; ++j ) {
									// f_attackObjects makes each collider take this weapon's hit
									// only once, however many ticks it stays overlapped.
									if (!f_attackObjects.Contains(hitInfos[j].collider.gameObject)) {
										if (hitInfos[j].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME)) {
											CollisionEvent collisionEvent = hitInfos[j].collider.gameObject.GetComponent<CollisionEvent>();
											if (collisionEvent != null) {
												f_attackObjects.Add(hitInfos[j].collider.gameObject);
												Enemy enemy = SearchBaseCharacter(hitInfos[j].collider.gameObject, Enemy.PREFIX_NAME) as Enemy;
												if (enemy != null) {
													// The weapon is removed from the enemy's attack
													// objects before the collision is delivered, so the
													// enemy is not hit by it again through that path.
													enemy.RemoveAttackObject(f_skillWeaponSprites[idx].GetGameObject());
													collisionEvent.CollideObject(f_skillWeaponSprites[idx].GetGameObject());
													// 状態異常敵味方共通.
													if (enemy.GetDisableTurn() <= 0 &&
													    enemy.GetAttackPointOfDefault() > 0 && !enemy.IsFainted() &&
													    Random.Range(0,100) < f_skillInfo.activeSkillParams[0])
													{
														ActiveSkillInfo skillInfo = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
														enemy.SetDisableTurn(f_skillInfo.activeSkillParams[1], skillInfo.effectPrefixPaths[1]);
													}
												}
											}
										}
                                    else {
										CollisionEvent collisionEvent = hitInfos[j].collider.gameObject.GetComponent<CollisionEvent>();
										if (collisionEvent != null) {
											collisionEvent.CollideObject(f_skillWeaponSprites[idx].GetGameObject());

											// A non-enemy object is recorded only if it has a
											// CollisionEvent; otherwise it is checked again on
											// later ticks while it still overlaps.
											f_attackObjects.Add(hitInfos[j].collider.gameObject);
										}

                                        // チェーンとか棒が対象に対しめり込んで止まる系武器類
                                        if (f_info.weaponProperty == WeaponProperty.Odd && f_weaponInfo.damageEffectForced)
                                        {
                                            // The Infinity sentinel marks "no contact found". A
                                            // raycast from the weapon toward the collider's center
                                            // supplies the contact point where the damage effect
                                            // is placed.
                                            Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);

											Vector3 Pos = f_skillWeaponSprites[idx].GetPosition();
											RaycastHit hit;
	                                        
	                                        if( Physics.Raycast(f_skillWeaponSprites[idx].GetPosition(), 
	                                                            hitInfos[j].collider.gameObject.transform.position - Pos, out hit)) {

	                                            point.Set(hit.point.x, hit.point.y);
	                                        }

	                                        if (point.x != Mathf.Infinity) {
	                                            AddDamageEffect(point, WeaponType.Invalid, f_skillWeaponSprites[idx]);

	                                            if (!string.IsNullOrEmpty(f_weaponInfo.targetDamageSoundName)) {
	                                                sound.effect.PlayOneShot(f_weaponInfo.targetDamageSoundName, 0, 1.0f, 1.0f, 0.0f);
	                                            }
	                                        }
		                                }
		                            }
								}
								}
							} else {
								// A weapon no longer being shot is hidden and counted. The skill
								// ends when every weapon is counted, and the helper also has to
								// wait past tick 75.
								endWeapCount++;
								f_skillWeaponSprites[idx].Hide();
							}
						}
					}
					if( endWeapCount == f_skillWeaponSprites.Length ) {
						if(!f_helper || (f_helper && time > 75))
							f_skillFinished = true;
					}
			}
			// Motion sounds play on every tick, whichever branch ran.
			PlayMotionSound();
		}

		// ==================================================================================
		/*
			貫通スラスト
		*/
		void PlayContinuousThrust( int time ){

			// 初期化
			if ( time == 0 ){
				f_positionCalculated = false;

				if(f_helper){
					PlayMotion(MotionType.Idle, true, MotionType.None);
				}
				else {
					// The normal mode pans the camera 300 units ahead over 3 ticks, keeping the
					// current magnification, so the long thrust stays in view.
					Vector3 cpos = GetPosition();
					cpos.x += 300f;
					MoveStageCamera(cpos, Work.game.GetStage().GetMagnification(), 3, Mathf.InterpolationMode.Linear, true);
				}

				f_damageObjects.Clear();
			}

			// The helper starts the thrust at tick 3 and the normal mode at tick 5. Both hits are
			// timed from this start.
			int hitfTime = f_helper ? 3 : 5;

			if ( time == hitfTime ) {
				PlayMotion(MotionType.CommonNum, false, MotionType.None);
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] =  graphic.AddSprite(typeof( AnimationSprite ), this ) as AnimationSprite;
				SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber,  f_info.bodyType, 0, "Open");
				f_skillEffectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				f_skillEffectSprites[0].SetPosition(0f, 0f, -1f);

				if(f_helper){
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
					f_skillEffectSprites[0].SetRotation(0f, 0f, 0f);
					f_skillEffectSprites[0].SetScale(1f, 1f, 1f);

				}
			} else if ( time == hitfTime+3 ) {
				if(!f_helper){
					Vector3 pos = GetPosition();
					// The damage box starts half a collider left of the character and one collider
					// height up. Its length is colliderWidth × 5 × attackRange, so 200 for a width
					// of 40 and a range of 1.
					pos.x -= f_halfCollideSize.x;
					pos.y += f_info.colliderHeight;
					DamageRange(pos, f_info.colliderWidth * 5f * f_attackRange.value, f_info.colliderHeight, f_rigidbody.gameObject, f_halfCollideSize.y * 0.25f, AttackDirection.Horizontal, true, true);
				}
			} else if ( time > hitfTime+3 ) {
				// The second hit comes 40 ticks after the start and reaches 13 collider widths
				// (520 in the example above). The helper only shows damage effects on its targets.
				if ( time == hitfTime+40 ) {
					if(f_helper){
						f_helperAttacked = true;

						List<int> targets = Work.game.GetHelperTargetIndexes();
						for (int i = 0; i < targets.Count; i++) {
							AddHelperDamageEffect(i, targets.Count - 1);
						}
					}else {
						Vector3 pos = GetPosition();
						pos.x -= f_halfCollideSize.x;
						pos.y += f_info.colliderHeight;
						DamageRange(pos, f_info.colliderWidth * 13f * f_attackRange.value, f_info.colliderHeight, f_rigidbody.gameObject, f_halfCollideSize.y * 0.25f, AttackDirection.Horizontal, true, true);
					}
				}
				// The skill finishes only when the motion and the effect's open animation have
				// both stopped, so whichever lasts longer sets the end.
				if ( !IsMotioning(MotionType.CommonNum) && !f_skillEffectSprites[0].IsAnimating(Menu.ANIMATION_OPEN_HASH) ){
					f_skillFinished = true;					
					f_attackObjects.Clear();
				}
			}
			PlayMotionSound();
		}
	}
}
