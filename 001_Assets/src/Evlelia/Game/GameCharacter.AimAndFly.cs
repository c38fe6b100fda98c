/*
 * Drives a player character's slingshot turn: aiming by dragging away from the character, flying
 * under physics, and the camera-focus and attack phases. _Aim runs every frame of the aim phase.
 * On its first frame it resets per-turn state and caches the guide anchor; after that it turns
 * touch input into f_velocity, draws a dotted trajectory preview from it, and on release either
 * switches to the fly phase or returns the camera. _Fly launches the rigidbody with that stored
 * f_velocity after an optional camera zoom delay, offers the active skill while airborne, and ends
 * the turn after landing. Tutorial steps limit the accepted drag to fixed windows, both while
 * dragging and on release.
 */
using UnityEngine;

namespace Evlelia
{
	public partial class GameCharacter : BaseCharacter
	{
		/// <summary>
		/// Called each frame of the aim phase. The phase-time-zero block must run before the touch
		/// handling, because the trajectory and the arrow both read f_guideNullObject.
		/// </summary>
		private void _Aim()
		{
			// First frame of the phase: clear the previous turn's touch state and place the
			// tutorial marker for the current tutorial step.
			if(GetPhaseTime() == 0){
				f_touched = false;
				f_totalAttackCount = 0;
				if(f_weaponSprite != null){
					f_weaponSprite.ResetPosition();
				}
				
				UpdateHitPointGaugePosition();
				
				// The marker is only repositioned for the listed tutorial steps; in any other step
				// it is shown but keeps its previous position.
				if(f_tutorialCircle != null){
					int tutorialPhase = Work.game.GetTutorialPhaseNo();
					if(Work.serverSaveData.IsPlayableTutorialID(1))
					{
						f_tutorialCircle.Show();
						if(tutorialPhase == 8) f_tutorialCircle.SetPosition(1100, -50, LAYER_FRONT_EFFECT);
						else if(tutorialPhase == 10) f_tutorialCircle.SetPosition(4030, -50, LAYER_FRONT_EFFECT);
						else if(tutorialPhase == 11) f_tutorialCircle.SetPosition(Work.game.GetCharacters()[1].GetPosition().x, -50, LAYER_FRONT_EFFECT);
						else if(tutorialPhase == 13) f_tutorialCircle.SetPosition(6860, -100, LAYER_FRONT_EFFECT);
					} else if(Work.serverSaveData.IsPlayableTutorialID(31))
					{
						f_tutorialCircle.Show();
						if(tutorialPhase == 3) f_tutorialCircle.SetPosition(990, 50, LAYER_FRONT_EFFECT);
						else if(tutorialPhase == 9) f_tutorialCircle.SetPosition(7550, -50, LAYER_FRONT_EFFECT);
					}
				}

				// Anchor on the character sprite, used as the trajectory start point and as the
				// arrow's screen position.
				f_guideNullObject = f_sprite.GetGameObject("null_guide");
			}
			
			// Hand-cursor hint, shown only after the tutorial page has ended and only in the
			// tutorial steps that expect a shot.
			if(Work.tutorial != null && 
			   Work.tutorial.IsEndPage() && f_tutorialCursorEnabled
			)
			{
				// チュートリアルカーソル制御
				int tutorialPhase = Work.game.GetTutorialPhaseNo();
				if( (Work.serverSaveData.IsPlayableTutorialID(1) && (tutorialPhase == 8 || tutorialPhase == 10 || tutorialPhase == 11 || tutorialPhase == 13)) ||
				    (Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID(31) && (tutorialPhase == 3 || tutorialPhase == 9)) 
				){
					// The hint appears only while the screen is untouched and the stage camera is
					// at rest. Any touch, inertia or zoom closes it, and f_tutorialCursorShown
					// stops OpenSwipe and CloseSwipe from being called every frame.
					if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.None && Work.game.GetStage().IsStoppedInertia() &&
					   !Work.game.GetStage().IsZooming()
					){
						if(!f_tutorialCursorShown){
							f_tutorialCursorShown = true;
							Vector3 pos = GetPosition();
							// Convert the character position from stage-camera space to the world
							// space of cameras[0], where the tutorial overlay is placed.
							Vector3 screenPos = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine().WorldToScreenPoint(pos);
							Vector3 worldPos = Work.cameras[0].GetCameraOfUnityEngine().ScreenToWorldPoint(screenPos);
							float zoomFactor = Work.game.GetStage().GetMaxMagnification();
							float minZoomFactor = Work.game.GetStage().GetMinMagnification();
							// Raise the cursor by a share of the collider half-height that shrinks
							// as the stage zooms in: share = (max - current) / (max - min). At
							// minimum magnification the full half-height is added; at maximum,
							// none.
							worldPos.y += f_halfCollideSize.y * ((zoomFactor - minZoomFactor - (Work.game.GetStage().GetMagnification() - minZoomFactor)) / (zoomFactor - minZoomFactor)); 
							// 透明な押せない前Viewに移動（手だけ表示
							
							Vector2 fixedWorldPos = worldPos;
							// The swipe end point sits 30 units left of and 30 below the start, so
							// the hint points down and to the left of the character.
							fixedWorldPos.x -= 30;
							fixedWorldPos.y -= 30;
							
							Work.tutorial.OpenSwipe(worldPos, fixedWorldPos, 1088); 
						}
					}else if(f_tutorialCursorShown){
						f_tutorialCursorShown = false;
						Work.tutorial.CloseSwipe();
					}
				}
			}
			
			// Shot input: None, Began and the later statuses are handled separately. Only a touch
			// that began on the character sets f_touched and is tracked afterwards.
			if(f_shotEnabled){
				TouchPanel.TouchStatus status = input.touchPanel.GetTouchStatus(0);
				if(status == TouchPanel.TouchStatus.None){
					// The touch disappeared without an Ended status, so the aim is cancelled
					// without firing.
					if(f_touched){
						for(int i=0; i<f_guideSprites.Count; ++i){
							f_guideSprites[i].Hide();
						}
						Work.game.GetStage().GetStageConstruct().HideGimmickFocusSprite();
						f_arrowSprite.Hide();
						
						f_touched = false;
						Work.game.GetStage().ReturnCamera(10, Mathf.InterpolationMode.Linear);
					}
				}else if(status == TouchPanel.TouchStatus.Began && !Work.game.GetStage().IsZooming()){
					// タッチ開始を検知
					UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					// The touch position is in menu-camera world space. It is converted to screen
					// coordinates and cast as a ray through the stage camera, and only a hit on
					// the character's own collider starts an aim.
					Ray ray = camera.ScreenPointToRay(graphic.GetMenuCamera().WorldToScreenPoint(input.touchPanel.GetTouchPosition(0)));
					RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, 256);
					foreach (RaycastHit hit in hits)
					{
						if(hit.collider.gameObject == f_rigidbody.gameObject){
							// Remember the magnification at touch start. The drag zoom never goes
							// below it, and _Fly zooms back to it.
							f_defaultCameraMagnification = Work.game.GetStage().GetMagnification();
							if(!Work.game.GetStage().IsZooming()){
								Work.game.GetStage().SaveCamera();
							}
							// Zoom on the character's x position at the magnification just
							// recorded.
							Work.game.GetStage().ZoomByCenterPinchPosition(f_rigidbody.gameObject.transform.position.x, 0, f_defaultCameraMagnification);
							
							f_touched = true;
							f_sePlayed = false;

							f_firstTouchPosition = input.touchPanel.GetTouchPosition(0);
							// Cleared so that a release before any valid drag fails the launch
							// check.
							f_velocity = Vector3.zero;

							Vector3 playerScreenPos = camera.WorldToScreenPoint(f_guideNullObject.transform.position);
							Vector3 playerWorldPos = Work.cameras[0].GetCameraOfUnityEngine().ScreenToWorldPoint(playerScreenPos);
							f_arrowSprite.SetPosition(playerWorldPos);
							f_arrowSprite.SetCirclePosition(f_rigidbody.transform.position.x, f_rigidbody.transform.position.y);
							f_arrowSprite.SetPower(0f, 0f);
							for(int i=0; i<f_guideSprites.Count; ++i){
								f_guideSprites[i].Hide();
							}
							break;
						}
					}
				}else if(f_touched){
					// Release: hide the previews and decide whether to fire, using the f_velocity
					// built on the last Moved frame.
					if(status == TouchPanel.TouchStatus.Ended){
						for(int i=0; i<f_guideSprites.Count; ++i){
							f_guideSprites[i].Hide();
						}
						Work.game.GetStage().GetStageConstruct().HideGimmickFocusSprite();
						f_arrowSprite.Hide();
						
						bool accept = true;
						int tutorialPhase = Work.game.GetTutorialPhaseNo();
						if(Work.serverSaveData.IsPlayableTutorialID(1)){
							// Dividing by -FLY_POWER recovers the drag stored on the last Moved
							// frame, since f_velocity = -drag * FLY_POWER. Tutorial steps reject a
							// release whose drag lies outside their window, so a grey preview
							// never fires.
							Vector3 v = f_velocity / -FLY_POWER;
							if(tutorialPhase == 8){
								if(v.x < -110 || v.x > -105 || v.y < -100 || v.y > -90){
									accept = false;
								}
							}else if(tutorialPhase == 10){
								if(v.x < -115 || v.x > -105 || v.y < -85 || v.y > -80){
									accept = false;
								}
							}else if(tutorialPhase == 11){
								if(v.x < -95 || v.x > -80 || v.y < -83 || v.y > -73){
									accept = false;
								}
							}else if(tutorialPhase == 13){
								if(v.x <= -95 || v.x >= -85 || v.y <= -85 || v.y >= -75){
									accept = false;
								}
							}
						} else if(Work.serverSaveData.IsPlayableTutorialID(31))
						{
							Vector3 v = f_velocity / -FLY_POWER;
							if(tutorialPhase == 3){
								if(v.x < -115 || v.x > -110 || v.y < -95 || v.y > -90){
									accept = false;
								}
							}else if(tutorialPhase == 9){
								// Step 9 needs v.x equal to -100, the value the Moved step clamps
								// any farther drag to, and v.y below -100.
								if(v.x != -100 || v.y >= -100){
									accept = false;
								}
							}
						}
						
						// Fire only if the velocity magnitude is at least 70. A downward y is
						// replaced with 0.1 before the phase change, and _Fly later applies this
						// velocity to the rigidbody.
						if(f_velocity.magnitude >= 70 && accept){
							// 発射
							if(f_velocity.y < 0){
								f_velocity.y = 0.1f;
							}
							SetPhase(PHASE_FLY, false);
						}else{
							// 発射せずに戻る
							f_touched = false;
							// Not fired: the phase stays the same so the player can aim again, and
							// the camera eases back.
							Work.game.GetStage().ReturnCamera(10, Mathf.InterpolationMode.Linear);
						}
					}else{
						UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
						
						// empty->menu
						Vector3 playerScreenPos = camera.WorldToScreenPoint(f_guideNullObject.transform.position);
						// Each held frame, keep the arrow on the character by converting from
						// stage-camera space to menu-camera space.
						Vector3 playerWorldPos = graphic.GetMenuCamera().ScreenToWorldPoint(playerScreenPos);
						f_arrowSprite.SetPosition(playerWorldPos);
						f_arrowSprite.SetCirclePosition(f_rigidbody.transform.position.x, f_rigidbody.transform.position.y);
						if(status == TouchPanel.TouchStatus.Moved){
							for(int i=0; i<f_guideSprites.Count; ++i){
								f_guideSprites[i].Hide();
							}
							Work.game.GetStage().GetStageConstruct().ResetGimmickFocusSprite();

							// The drag is measured from the first touch point, in menu-camera
							// space.
							Vector3 drag = input.touchPanel.GetTouchPosition(0) - f_firstTouchPosition;
							Vector2 areaSize = Work.game.GetStage().GetStageConstruct().GetAreaSize(); // ステージ範囲サイズ
							
							// Downward drag is capped by yLimit = areaSize.y * 0.5 /
							// maxMagnification * 0.57. For example, an area height of 1000 and a
							// maximum magnification of 2 give 142.5.
							float yLimit = areaSize.y * 0.5f / Work.game.GetStage().GetMaxMagnification() * 0.57f;
							if(drag.y < -yLimit){
								drag.y = -yLimit;
							}
							// Shrink the drag by 1% per step, keeping its direction, until its
							// length is below areaSize.magnitude / (FLY_POWER * 2). All the work
							// happens in the loop header.
							for(float power = areaSize.magnitude / (FLY_POWER * 2); drag.magnitude >= power; drag *= 0.99f){ }
							// Only a drag at least 30 to the left and at least 70 long produces a
							// shot; any other drag clears f_velocity in the else branch below.
							if(-drag.x >= 30 && drag.magnitude >= 70){ // ちゃんと反発方向を向いていたら

								// In tutorial steps, a drag past the far edge of the window is
								// clamped to that edge, and one short of the near edge sets accept
								// to false. Here accept only turns the preview grey; the release
								// check is what enforces it.
								bool accept = true;
								int tutorialPhase = Work.game.GetTutorialPhaseNo();
								if(Work.serverSaveData.IsPlayableTutorialID(1)){
									if(tutorialPhase == 8){
										if(drag.x < -110){
											drag.x = -110;
										}else if(drag.x > -105){
											accept = false;
										}
										if(drag.y < -100){
											drag.y = -100;
										}else if(drag.y > -90){
											accept = false;
										}
									}else if(tutorialPhase == 10){
										if(drag.x < -115){
											drag.x = -115;
										}else if(drag.x > -105){
											accept = false;
										}
										if(drag.y < -85){
											drag.y = -85;
										}else if(drag.y >= -80){
											accept = false;
										}
									}else if(tutorialPhase == 11){
										if(drag.x < -95){
											drag.x = -95;
										}else if(drag.x > -80){
											accept = false;
										}
										if(drag.y < -83){
											drag.y = -83;
										}else if(drag.y >= -73){
											accept = false;
										}
									}else if(tutorialPhase == 13){
										if(drag.x < -90){
											drag.x = -90;
										}else if(drag.x >= -85){
											accept = false;
										}
										if(drag.y < -80){
											drag.y = -80;
										}else if(drag.y >= -75){
											accept = false;
										}
									}
									
								}else if(Work.serverSaveData.IsPlayableTutorialID(31))
								{
									if(tutorialPhase == 3){
										if(drag.x < -115){
											drag.x = -115;
										}else if(drag.x > -110){
											accept = false;
										}
										if(drag.y < -95){
											drag.y = -95;
										}else if(drag.y > -90){
											accept = false;
										}
									}else if(tutorialPhase == 9){
										if(drag.x < -100){
											drag.x = -100;
										}else{
											accept = false;
										}
										if(drag.y < -150){
											drag.y = -150;
										}else if(drag.y >= -100){
											accept = false;
										}
									}
								}
								
								// The drag sound plays once per touch; f_sePlayed is cleared when
								// the touch begins.
								if(!f_sePlayed){
									f_sePlayed = true;
									sound.effect.PlayOneShot(Constant.SE_DRAG, 0, 1f, 1f, 0);
								}
								
								// The velocity points opposite to the drag and is scaled by
								// FLY_POWER; _Fly applies this value to the rigidbody.
								f_velocity = -drag * FLY_POWER;
								Vector3 pos = f_guideNullObject.transform.position; // 軌道始点
								// maxYVelocityPos stays at the start point if the loop ends before
								// a guide sprite is counted. lastGuidePos ends at the highest
								// sample before the path starts falling. Both feed the checks
								// after the loop.
								Vector3 maxYVelocityPos = pos;
								Vector3 lastGuidePos = pos;
								Vector3 prevPos = Vector3.zero;
								Vector3 posKeep = Vector3.zero;
								if(f_velocity.x >= 0){
									Vector3 min = Vector3.one * Mathf.Infinity;
									float yacc = 0;
									// Sample the arc with CalcPositionByVelocity; its last
									// argument starts at 0 and grows by 0.03 each iteration.
									posKeep = CalcPositionByVelocity(pos, f_velocity, Physics.gravity, 1, yacc);
									Vector3 prevFrameGuidePos = posKeep;
									GameObject weaponObj = (f_weaponSprite == null ? null : f_weaponSprite.GetGameObject());
									Vector3 prevEnableGuidePos = new Vector3(Mathf.Infinity, Mathf.Infinity, 0);
									int j;
									// j counts placed guide sprites. The loop ends when more than
									// GUIDE_SPRITE_MAX have been placed, when a sample drops below
									// the stage camera view, or when a segment hits a stopping
									// object.
									for(j=0; ; ){
										bool interact = true;
										if(j == 1) maxYVelocityPos = prevFrameGuidePos;
										// min holds the previous sample, so lastGuidePos is
										// updated only while the samples are still rising.
										if(min.x == Mathf.Infinity || prevFrameGuidePos.y > min.y) lastGuidePos.Set(prevFrameGuidePos.x, prevFrameGuidePos.y, prevFrameGuidePos.z);
										min = prevFrameGuidePos;
										
										if(j > GUIDE_SPRITE_MAX) break;
										
										bool guideDrawed = false;
										// Place a dot only after the path has moved at least 40
										// units horizontally from the previous dot. The infinite
										// starting value makes the first sample always qualify.
										if(Mathf.Abs(prevFrameGuidePos.x - prevEnableGuidePos.x) >= 40){
											prevEnableGuidePos = prevFrameGuidePos;
											
											// Guide sprites are created on demand and reused
											// across frames and turns. j never exceeds the list
											// length, so at most one sprite is added per pass.
											if(j >= f_guideSprites.Count){
												AnimationSprite guideSprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
												guideSprite.SetData("AnimPrefabs/game/eff_guide_throw");
												guideSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
												f_guideSprites.Add(guideSprite);
											}
											f_guideSprites[j].SetPosition(prevFrameGuidePos.x, prevFrameGuidePos.y - 8, prevFrameGuidePos.z);
											f_guideSprites[j].Show();
											if(Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31)){
												f_guideSprites[j].SetColor(accept ? Color.white : Color.gray);
											}
											
											Vector3 vecpos = camera.WorldToViewportPoint(prevFrameGuidePos);
											// A viewport y below -0.1 means the sample is under
											// the visible area, so the preview stops there.
											if(vecpos.y <= -0.1f){
												break;
											}
											++j;
											guideDrawed = true;
										}
											
										prevPos = prevFrameGuidePos;
										prevFrameGuidePos = CalcPositionByVelocity(pos, f_velocity, Physics.gravity, 1, yacc += 0.03f);

										if(guideDrawed){
											Vector3 ggpos = prevPos;
											// Cast from an earlier dot toward the dot just placed
											// (or from that dot itself when it is the only one) to
											// find what the path would hit.
											Vector3 bgpos = f_guideSprites[j > 1 ? j - 2 : j - 1].GetPosition();
											ggpos.y -= 8;
											Vector3 bgvec = ggpos - bgpos;
											float bgr = Mathf.Atan2(bgvec.y, bgvec.x) * Mathf.Rad2Deg;
											Vector3 bgnorm = (Vector3.right * Mathf.Cos(bgr) + Vector3.up * Mathf.Sin(bgr)).normalized;
											
											float bgdist = Vector3.Distance(bgpos, ggpos);
											
											RaycastHit[] hits = Physics.RaycastAll(bgpos, bgnorm, bgdist + 1);
											for(int k=0; k<hits.Length; ++k){
												// The character and its weapon are ignored. Object
												// names decide what stops the preview, and stand
												// gimmicks count only when the segment angle is zero
												// or below.
												if(hits[k].collider.gameObject != f_rigidbody.gameObject && hits[k].collider.gameObject != weaponObj){
													if(hits[k].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME) || 
													   hits[k].collider.gameObject.name.StartsWith(StageConstruct.CEILING_NAME) ||
													   hits[k].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER) ||
													   hits[k].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_BUMPER) ||
													   hits[k].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME) ||
													   hits[k].collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME)  ||
													   (hits[k].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND) && bgr <= 0)
													){
														// Move the last dot to the hit point instead of
														// adding one after it, unless j is already
														// GUIDE_SPRITE_MAX - 1 or more.
														if (j > 0) --j;
														
														if(j < GUIDE_SPRITE_MAX - 1){
															if(j >= f_guideSprites.Count){
																AnimationSprite guideSprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
																guideSprite.SetData("AnimPrefabs/game/eff_guide_throw");
																guideSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
																f_guideSprites.Add(guideSprite);
															}
															
															f_guideSprites[j].SetPosition(hits[k].point.x, hits[k].point.y, prevFrameGuidePos.z);
															f_guideSprites[j].Show();
															if(Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31)){
																f_guideSprites[j].SetColor(accept ? Color.white : Color.gray);
															}
														}
														
														// ギミックがあればトリガー（反射含む）効果を表示する
														if(hits[k].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER) || hits[k].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_BUMPER)){
															// Trigger and bumper gimmicks on the path show their
															// focus effect.
															GimmickObject go = SearchGimmickObject(hits[k].collider.gameObject);
															if(go != null){
																go.ShowFocus();
															}
														}
														
														interact = false;
														break;
													}
												}
											}
										}
										
										if(!interact) break;
									}
								}
								
								Work.game.GetStage().GetStageConstruct().CancelGimmickFocusSprite();

								// This is the angle from the start to the apex. If the apex lies
								// more than 30 degrees below horizontal, or the loop ended before
								// its first dot was counted, the aim is cancelled as if released
								// early.
								float angleToMax = Mathf.Atan2(lastGuidePos.y - pos.y, lastGuidePos.x - pos.x) * Mathf.Rad2Deg;
								
								if(angleToMax < -30 || pos == maxYVelocityPos){
									// 下向きに撃たれたら発射禁止
									f_touched = false;
									for(int i=0; i<f_guideSprites.Count; ++i){
										f_guideSprites[i].Hide();
									}
									Work.game.GetStage().ReturnCamera(10, Mathf.InterpolationMode.Linear);
									f_arrowSprite.Hide();
								}else{
									angleToMax = Mathf.Atan2(maxYVelocityPos.y - pos.y, maxYVelocityPos.x - pos.x) * Mathf.Rad2Deg;
									f_arrowSprite.SetPower(drag.magnitude, angleToMax);
									
									// ズーム再設定
									float mag = drag.magnitude / 62; // 枡目1-10(広すぎ
									// Zoom follows drag length as magnitude / 62, clamped to [min,
									// max + 0.03] and then raised to at least the touch-start
									// magnification. For example, a drag of 124 asks for 2.
									if(mag < Work.game.GetStage().GetMinMagnification()) mag = Work.game.GetStage().GetMinMagnification();
									else if(mag > Work.game.GetStage().GetMaxMagnification() + 0.03f) mag = Work.game.GetStage().GetMaxMagnification() + 0.03f;
									if(mag < f_defaultCameraMagnification) mag = f_defaultCameraMagnification; // 今の倍率より下にはしない（カメラが寄る
									
									Work.game.GetStage().ZoomByCenterPinchPosition(f_rigidbody.gameObject.transform.position.x, 0, mag);
								}
							}else{
								// The drag is too short or not leftward enough: clear the velocity
								// so releasing now does not fire.
								f_velocity = Vector3.zero;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Fly phase: setup on the first frame, launch at f_cameraZoomTime, then per-frame flight,
		/// skill input and landing handling.
		/// </summary>
		private void _Fly()
		{
			if(GetPhaseTime() == 0){
				HideTutorialCursor();
				f_shot = true;
				f_touched = false;
				f_landEffectPlayed = false;
				f_collided = false;
				f_skillAttacked = false;
				f_skillPhase.value = GetSkillPhase();
				// If the stored magnification differs from the current one, the camera moves back
				// over 10 frames and the launch waits until frame 12. Otherwise the launch happens
				// on frame 0, in this same call.
				if(f_defaultCameraMagnification < CAMERA_MAGNIFICATION_MIN){
					f_defaultCameraMagnification = CAMERA_MAGNIFICATION_MIN;
				}
				if(f_defaultCameraMagnification == Work.game.GetStage().GetMagnification()){
					f_cameraZoomTime = 0;
				}else{
					f_cameraZoomTime = 12;
					MoveStageCamera(GetPosition(), f_defaultCameraMagnification, 10, Mathf.InterpolationMode.Linear);
				}
				f_hitPointSprite.Hide();
				Work.game.AddNumOfTotalTurn();

				if(f_skillEnabled){
					// During the early tutorial steps the skill is switched off for this flight.
					if(
						(Work.serverSaveData.IsPlayableTutorialID(1) && Work.game.GetTutorialPhaseNo() < 16) 
						||(Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID(31) && Work.game.GetTutorialPhaseNo() < 11)){
						f_skillEnabled = false; // チュートリアル用芝刈りんスキル未使用制御
					}
				}
				if(f_tutorialCircle != null){
					f_tutorialCircle.Hide();
				}
			}
			
			// Launch: give the stored f_velocity to the now non-kinematic rigidbody and start
			// recording the trail from the current position.
			if(GetPhaseTime() == f_cameraZoomTime){
				EnablePhysics();
				SetTrigger(false);
				sound.effect.PlayOneShot(Constant.SE_PLAYER_SHOT, 0, 1f, 1f, 0);

				f_rigidbody.isKinematic = false;
				f_rigidbody.velocity = f_velocity;
				
				f_shadowSprite.SetScale(0, 0, 1);
				
				//記録の開始
				f_lastLocusPosition = f_rigidbody.transform.position - f_waveSizeOffset;
				f_lastLocusPosition.z = 0.1f;
				Work.game.GetStage().GetStageConstruct().OpenWallLine();
			}
			// Flight frames start after the launch frame and do not include it.
			if(GetPhaseTime() > f_cameraZoomTime){
				AddForceWall();

				//記録軌跡の描画
				FocusStageCamera(GetPosition());
				DrawLucusLine();
			
				// Skill input is checked only while the rigidbody is non-kinematic; the landing
				// branch below waits for it to be kinematic with physics not paused.
				if(f_rigidbody.isKinematic == false){
					CheckCollide();
					
					Vector3 startPos = Work.game.GetStage().GetStageConstruct().GetWallPosition(StageConstruct.WALL_START_NAME); // ステージ左端
					// The skill is offered only before the first collision and once the
					// character's left edge is more than 50 units past the start wall.
					if(f_collided == false && f_skillEnabled == true){
						if(startPos.x + 50 < GetPosition().x - f_halfCollideSize.x){ // ステージ左端から50以上離れていたら
							
							bool enable = true;
							
							// In the skill phase the guide appears only when the skill can do
							// something. Uses must remain, and recovery skills need a target: a
							// hurt living character, a fainted one, or another living character
							// that has used its active skill.
							if(f_skillPhase.value == PHASE_SKILL){
								if(f_numActiveSkillUse.value >= f_skillInfo.numActiveSkill){ // アクティブスキル回数終了
									enable = false;
								}else if(f_skillInfo.activeSkill == Define.ActiveSkill.HitPointRecovery){
									enable = false;
									GameCharacter[] characters = Work.game.GetCharacters();
									for(int j=0; j<characters.Length; ++j){
										if(!characters[j].IsFainted() && characters[j].GetHitPoint() < characters[j].GetHitPointMax()){
											enable = true;
											break;
										}
									}
								}else if(f_skillInfo.activeSkill == Define.ActiveSkill.Revival){
									enable = false;
									GameCharacter[] characters = Work.game.GetCharacters();
									for(int j=0; j<characters.Length; ++j){
										if(characters[j].IsFainted()){
											enable = true;
											break;
										}
									}
								}else if(f_skillInfo.activeSkill == Define.ActiveSkill.AllRecovery){
									enable = false;
									GameCharacter[] characters = Work.game.GetCharacters();
									for(int j=0; j<characters.Length; ++j){
										if(!characters[j].IsFainted() && 
										   characters[j].GetActiveSkillUseCount() > 0 &&
										   characters[j] != this){
											enable = true;
											break;
										}
									}
								}
							}
							
							if(enable){
								f_skillGuideSprite.Show();
								f_skillGuideSprite.SetSprite(f_skillPhase.value == PHASE_SKILL ? "guide_skill" : "guide_combination", "name", null);
							}else{
								f_skillGuideSprite.Hide();
							}
							
							// A tap uses up the skill chance whenever the character has an active
							// skill, even one with no effect. Only an effective skill pauses
							// physics and switches to skill charge.
							if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began){
								f_skillGuideSprite.Hide();
							
								if(f_skillInfo.activeSkill != Define.ActiveSkill.None){
									f_skillEnabled = false;
									if(enable)
									{
										PausePhysics(true);
										DisablePhysics();
										SetPhase(PHASE_SKILL_CHARGE, false);
										return;
									}
								}
								// Otherwise the failure effect plays, at most once while
								// f_skillFailed stays set.
								if(!f_skillFailed){
									f_skillFailed = true;
									f_effectSprites[6].SetData("AnimPrefabs/game/eff_skill_failed");
									f_effectSprites[6].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
									f_effectSprites[6].SetParentGameObject(f_rigidbody.gameObject);
									f_effectSprites[6].SetPosition(0, 0, -1);
									f_effectSprites[6].Show();
									f_effectSprites[6].PlayAnimation("Open");
								}
							}
						}
					}
				}
				
				// 着弾後、スキル発動後の"攻撃"モーション終了後にアイドリング
				if(f_rigidbody.isKinematic == true && IsPhysicsPausing() == false){
					// Landing: the first frame plays the sound and effect. Later frames wait for
					// the weapon motion to finish before leaving the phase.
					f_skillGuideSprite.Hide();
					if(f_landEffectPlayed == false){
						sound.effect.PlayOneShot(Constant.SE_LANDING, 0, 1f, 1f, 0);
						f_landEffectPlayed = true;
						f_effectSprites[5].Show();
						f_effectSprites[5].PlayAnimation("Open");
						
					}else if(!IsMotioning(f_weaponInfo.motionType)){
						Work.game.AddNumOfFlyPower();

						SetTrigger(true);
						
						// After a skill, the character goes to the load phase with the attack
						// order reset; otherwise Idle is called.
						if(f_skillUsed){
							PlayMotion(MotionType.Idle);
							f_attackOrder = -1;
							SetPhase(PHASE_LOAD);
						}else{
							Idle();
						}
						f_skillUsed = false;
						f_effectSprites[0].SetAlpha(1);
						f_effectSprites[0].Hide();
						f_shadowSprite.MoveScale(1, 1, 1, SHADOW_TIME_SCALE, Mathf.InterpolationMode.Sub);
					}
				}
			}
		}
		
		/// <summary>
		/// Pans the camera to the character over CAMERA_FOCUS_TIME, then waits for the camera to
		/// stop before starting the attack phase for near attackers or the shot phase for all
		/// others.
		/// </summary>
		protected override void _CameraFocus()
		{
			if(GetPhaseTime() == 0){
				f_defaultCameraMagnification = Work.game.GetStage().GetMagnification();
				FocusStageCamera(GetPosition(), CAMERA_FOCUS_TIME);
			}else if(GetPhaseTime() > CAMERA_FOCUS_TIME &&
			         !Work.game.GetStage().GetStageCamera().IsPositionMoving())
			{
				if(f_attackType == Define.AttackType.Near){
					SetPhase(PHASE_ATTACK);
				}else{
					SetPhase(PHASE_SHOT);
				}
			}
		}
		
		/// <summary>
		/// Passes the current phase time to the _Attack overload that takes a frame count.
		/// </summary>
		protected override void _Attack()
		{
			_Attack(GetPhaseTime());
		}

	}
}
