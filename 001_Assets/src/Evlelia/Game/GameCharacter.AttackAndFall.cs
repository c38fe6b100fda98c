/*
 * Per-phase handlers for a game character's attack, defeat, charged skill, skill wait and falling
 * attack. Each one reads the phase time, does its setup when that time is 0 and runs per-frame
 * logic afterwards. The handlers share state through fields such as f_attackStarted,
 * f_landEffectPlayed, f_skillUsed, f_fallTime and f_randomActiveSkillIndex. They hand control to
 * each other through SetPhase, SetPhaseTime and Idle; for example, a charged skill that flies sets
 * f_skillUsed, so the later fall ends in PHASE_LOAD instead of idle. Hit detection goes through
 * DamageRange for area hits and RaycastAttack for row sweeps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Evlelia{
	public partial class GameCharacter : BaseCharacter
	{
		/// <summary>
		/// At phase time 0 the attack is set up: per-attack flags and hit lists are reset and the
		/// character is launched with a velocity chosen by weapon attack type. A FRONT melee weapon
		/// instead hits immediately. On later frames, ranged weapons wait for an animation
		/// parameter before starting. Hits are checked while airborne or while the motion plays,
		/// and landing in PHASE_ATTACK ends in Idle once the motion finishes.
		/// </summary>
		private void _Attack(int phaseTime)
		{
			if(phaseTime == 0){
				f_attackOrder = -1;
				f_landEffectPlayed = false;
				f_attackStarted = true;
				f_positionCalculated = false;
				
				// Both hit lists start empty for every attack; the attack list is cleared again on
				// landing at the end of the attack.
				f_attackObjects.Clear();
				f_damageObjects.Clear();
				
				EnablePhysics();
				
				SetTrigger(false);
				
				DisableHitPointGauge();
				
				PlayMotion(f_weaponInfo.motionType, false);
				
				f_rigidbody.velocity = Vector3.zero;
				
				if(GetPhase() == PHASE_ATTACK){
					f_effectSprites[0].Show();
					f_effectSprites[0].PlayAnimation("Open");
				}

				if(f_index!=-1 && GetPhase() == PHASE_ATTACK){
					// Random.Range(0,100) yields 0..99, so values 0 to 49 pick ATTACK01 and the
					// rest ATTACK02, an even split.
					Work.voice.game.Play(f_index, UnityEngine.Random.Range(0,100)<50 ? Voice.Game.ATTACK01 : Voice.Game.ATTACK02);
				}
				
				switch(f_weaponInfo.weaponAttackType){
					case Define.WeaponAttackType.BELOW:
						// During tutorial phases 10 and 11 of a playable tutorial ID 1, a fixed
						// launch of (400, 500, 0) replaces AttackVelocities[0].
						if(!Work.serverSaveData.IsPlayableTutorialID(1) || !(Work.game.GetTutorialPhaseNo() == 10 || Work.game.GetTutorialPhaseNo() == 11))
						{
							f_rigidbody.velocity = AttackVelocities[0];
						} else {
							f_rigidbody.velocity = new Vector3(400f, 500f, 0f);
						}
						
						// The shadow is collapsed to zero while the character is airborne;
						// MoveScale on landing grows it back to 1.
						f_shadowSprite.SetScale(0f, 0f, 1f);
						break;
					case Define.WeaponAttackType.BACK:
						if(
							f_info.weaponType != Define.WeaponType.HANDGUN 
							&& f_info.weaponType != Define.WeaponType.SHOTGUN 
							&& f_info.weaponType != Define.WeaponType.BOW
						){
							f_rigidbody.velocity = AttackVelocities[1];
							f_shadowSprite.SetScale(0f, 0f, 1f);
						} else {
							f_landEffectPlayed = true;
							f_attackStarted = false;
						}
						break;
					case Define.WeaponAttackType.UP:
						if(
							f_info.weaponType != Define.WeaponType.HANDGUN
							&& f_info.weaponType != Define.WeaponType.SHOTGUN 
							&& f_info.weaponType != Define.WeaponType.SNIPER_RIFLE 
							&& f_info.weaponType != Define.WeaponType.BOW
						){
							f_rigidbody.velocity = AttackVelocities[3];
							f_shadowSprite.SetScale(0f, 0f, 1f);
						} else {
							f_landEffectPlayed = true;
							f_attackStarted = false;
						}
						break;
					case Define.WeaponAttackType.FRONT:
						// FRONT attacks stay in place with physics off, so no landing effect is
						// wanted. Melee weapons deal one area hit right away, and the listed types
						// defer theirs to later frames.
						DisablePhysics();
						
						f_landEffectPlayed = true;
						
						if(
							f_info.weaponType != Define.WeaponType.FLYING 
							&& f_info.weaponType != Define.WeaponType.HANDGUN 
							&& f_info.weaponType != Define.WeaponType.SHOTGUN 
							&& f_info.weaponType != Define.WeaponType.SNIPER_RIFLE 
							&& f_info.weaponType != Define.WeaponType.BOW 
							&& f_info.weaponType != Define.WeaponType.EXPLOSION
						){
							Vector3 position = GetPosition();
							// The damage box starts at the collider's left edge, one collider
							// height up. Its width is colliderWidth × attackRangeX ×
							// f_attackRange, e.g. 40 × 1.5 × 2 = 120.
							position.x -= f_halfCollideSize.x;
							position.y += f_info.colliderHeight;
							
							DamageRange(
								position, 
								f_info.colliderWidth * f_weaponInfo.attackRangeX * f_attackRange.value, 
								f_info.colliderHeight, 
								f_rigidbody.gameObject, 
								f_halfCollideSize.y * 0.25f, 
								AttackDirection.Horizontal, 
								true, 
								true
							);
						} else {
							f_attackStarted = false;
						}
						break;
				}
				
				f_hitPointSprite.Hide();
			} else {
				// Frames after setup: the wall force is applied before any weapon-specific logic.
				AddForceWall();
				
				if(f_info.weaponType == Define.WeaponType.FLYING){
					// 飛翔型
					if(phaseTime == 16){ // PHASE_SKILL_WAIT
						f_attackStarted = true;
					}
				} else if(
					f_info.weaponType == Define.WeaponType.HANDGUN 
					|| f_info.weaponType == Define.WeaponType.SHOTGUN 
					|| f_info.weaponType == Define.WeaponType.SNIPER_RIFLE 
					|| f_info.weaponType == Define.WeaponType.BOW 
					|| f_info.weaponType == Define.WeaponType.EXPLOSION
				){
					// 左右攻撃
					if(phaseTime == 1 && f_info.weaponType != Define.WeaponType.EXPLOSION){
						float rangeX = f_halfCollideSize.x * 2f * f_attackRange.value;
						
						Vector3 position = GetPosition();
						position.x -= f_halfCollideSize.x * 2;
						position.y++;
						
						RaycastAttack(position, Vector3.right, rangeX, false);
							
						position.x += rangeX;
						
						RaycastAttack(position, Vector3.left, rangeX, false);
						
						position.y += f_halfCollideSize.y - 1;
						
						RaycastAttack(position, Vector3.left, rangeX, false);
						
						position.x -= rangeX;
						
						RaycastAttack(position, Vector3.right, rangeX, false);
						
						position.y += f_halfCollideSize.y - 1;
						RaycastAttack(position, Vector3.right, rangeX, false);
							
						position.x += rangeX;
							
						RaycastAttack(position, Vector3.left, rangeX, false);
					}
				
					// The animation signals the real start. When PARAM_NAME_ATTACK_START appears,
					// the attack starts and BACK/UP attacks launch now. The parameter is then
					// reset so it fires once per occurrence.
					string[] parameters = f_animPlayer.GetParameters();
					if(parameters!=null){
						for(int i=0;i<parameters.Length;i++){
							if(!string.IsNullOrEmpty(parameters[i]) && parameters[i] == PARAM_NAME_ATTACK_START){
								f_attackStarted = true;
								
								switch(f_weaponInfo.weaponAttackType){
									case Define.WeaponAttackType.BACK:
										f_rigidbody.velocity = AttackVelocities[1];
										f_shadowSprite.SetScale(0f, 0f, 1f);
										break;
									case Define.WeaponAttackType.UP:
										f_rigidbody.velocity = AttackVelocities[3];
										f_shadowSprite.SetScale(0f, 0f, 1f);
										break;
								}
								
								f_animPlayer.ResetParameter(PARAM_NAME_ATTACK_START);
							}
						}
					}
				}
					
				// Hit logic runs while the body is still dynamic (airborne) or the weapon motion
				// is still playing; otherwise only the landing branch below can run.
				if(
					!f_rigidbody.isKinematic 
					|| IsMotioning(f_weaponInfo.motionType)
				){
					
					if(IsPhysics()){
						float offsetHPScale = 0f;
						// Helpers and skill use pass an HP offset of 1 to the camera focus; normal
						// attacks pass 0.
						if(f_helper || GetPhase() == PHASE_SKILL){
							offsetHPScale = 1;
						}
						
						FocusStageCamera(GetPosition(), 0, offsetHPScale, GetPhase() == PHASE_ATTACK);
						CheckCollide();
					}
					
					PlayMotionSound();
					
					// Once started, UP attacks and all ranged or flying types use the area hit
					// each frame. FRONT attacks reaching this branch stop after a single area hit.
					// The remaining melee attacks sweep rays.
					if(f_attackStarted){
						if(
							f_weaponInfo.weaponAttackType == Define.WeaponAttackType.UP 
							|| f_info.weaponType == Define.WeaponType.FLYING 
							|| f_info.weaponType == Define.WeaponType.HANDGUN 
							|| f_info.weaponType == Define.WeaponType.SHOTGUN 
							|| f_info.weaponType == Define.WeaponType.SNIPER_RIFLE 
							|| f_info.weaponType == Define.WeaponType.BOW 
							|| f_info.weaponType == Define.WeaponType.EXPLOSION
							
						){
							Vector3 position = GetPosition();
							position.x -= f_halfCollideSize.x;
							position.y += f_info.colliderHeight;
							
							DamageRange(
								position, 
								f_info.colliderWidth * f_weaponInfo.attackRangeX * f_attackRange.value, 
								f_info.colliderHeight, 
								f_rigidbody.gameObject, 
								f_halfCollideSize.y * 0.25f, 
								AttackDirection.Horizontal, 
								true, 
								true
							);
							
							if(f_weaponInfo.weaponAttackType == Define.WeaponAttackType.FRONT){
								f_attackStarted = false;
							}
						} else {
							if(f_weaponObject.activeSelf){
								float rangeX = f_info.colliderWidth * f_weaponInfo.attackRangeX * f_attackRange.value;
								
								Vector3 position = GetPosition();
								position.x -= f_halfCollideSize.x;
								position.y++;
								
								RaycastAttack(position, Vector3.right, rangeX, false);
								
								position.x += rangeX;
								
								RaycastAttack(position, Vector3.left, rangeX, false);
								
								position.y += f_halfCollideSize.y - 1;
								
								RaycastAttack(position, Vector3.left, rangeX, false);
								position.x -= rangeX;
								
								RaycastAttack(position, Vector3.right, rangeX, false);
								
								position.y += f_halfCollideSize.y - 1;
								
								RaycastAttack(position, Vector3.right, rangeX, false);
								
								position.x += rangeX;
								
								RaycastAttack(position, Vector3.left, rangeX, false);
							}
						}
					}
				} else if(f_rigidbody.isKinematic && (GetPhase() == PHASE_ATTACK)){
					if(!f_landEffectPlayed){
						sound.effect.PlayOneShot(Constant.SE_LANDING, 0);
						
						f_landEffectPlayed = true;
						
						f_effectSprites[5].Show();
						f_effectSprites[5].PlayAnimation("Open");
					} else {
						if(!IsMotioning(f_weaponInfo.motionType)){
							f_positionCalculated = true;
							EnableHitPointGauge();
							
							f_attackObjects.Clear();
							SetTrigger(true);
							
							f_shadowSprite.MoveScale(
								1f, 
								1f, 
								1f, 
								SHADOW_TIME_SCALE, 
								Mathf.InterpolationMode.Sub
							);
							
							Idle();
							
							f_effectSprites[0].SetAlpha(1f);
							f_effectSprites[0].Hide();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// At phase time 0 the defeat is registered: attack order cleared, sound, hit voice, hit
		/// effect unless idle, effect 7 cleared and the faint count raised. base._Defeat then runs
		/// every frame. Once f_defeatAngle reaches 90, an idle character restarts the defeat phase
		/// at time 1. Any other character waits for effect 1 to finish, then hides and goes idle.
		/// </summary>
		protected override void _Defeat()
		{
			int stateTime;
			
			stateTime = GetPhaseTime();
			
			if(stateTime == 0){
				f_attackOrder = -1;
				
				// f_defeatSEPlayed is only set here, never cleared, so repeated defeats play the
				// stamina sound once.
				if(!f_defeatSEPlayed){
					f_defeatSEPlayed = true;
					sound.effect.PlayOneShot(Constant.SE_STAMINA, 0);
				}
					
				Work.voice.game.Play(f_index, UnityEngine.Random.Range(0,100)<50 ? Voice.Game.HIT01 : Voice.Game.HIT02);
				
				if(!IsIdle()){
					f_effectSprites[1].Show();
					f_effectSprites[1].SetPosition(GetPosition().x, GetPosition().y, GetPosition().z - 2f);
					f_effectSprites[1].PlayAnimation("Open");
				}
				
				f_effectSprites[7].SetData(null);
				f_effectSprites[7].Hide();
				
				++f_totalFaintCount.value;
			}
			
			base._Defeat();
			
			if(f_defeatAngle >= 90){
				if(IsIdle()){
					SetPhase(PHASE_DEFEAT, false);
					// Setting the time to 1 rather than 0 keeps the time-0 block (voice, effects,
					// faint count) from running again.
					SetPhaseTime(1);
				} else {
					if(!f_effectSprites[1].IsAnimating()){
						Hide();
						f_effectSprites[1].Hide();
						
						Idle();
					}
				}
			}
		}
		
		// タメかつ吹き飛ばし攻撃
		private void _SkillCharge()
		{
			// At time 0 the charge is set up: sound, base shown, the character brought forward to
			// z −17, the success effect attached to the body and, for RANDOM skills, a borrowed
			// skill picked. After more than 10 frames, and once that effect stops animating, z is
			// restored and the character either loads an attack or flies.
			GameCharacter[] chars;
			
			if(GetPhaseTime() == 0){
				sound.effect.PlayOneShot(Constant.SE_CHARGE, 0);
				
				ShowBase(-16f, 0.25f, 0f, 0f);
				
				SetPosition(GetPositionOfSprite().x, GetPositionOfSprite().y, -17f);
				
				f_effectSprites[6].SetData("AnimPrefabs/game/eff_skill_success");
				f_effectSprites[6].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				
				f_effectSprites[6].SetParentGameObject(f_rigidbody.gameObject);
				f_effectSprites[6].SetPosition(0, 0, -1 * 5.0f);
				f_effectSprites[6].Show();
				f_effectSprites[6].PlayAnimation("Open");
				
				// Candidates are the other characters whose skill is not RANDOM. SMITE counts only
				// if someone alive is below max HP; UPPER if anyone is fainted; MONSTER_X if
				// another living character has used its skill; other skills always count. With no
				// qualifying candidate, all candidates are allowed. With none at all, the index
				// stays −1.
				if(f_skillInfo.activeSkill == Define.ActiveSkill.RANDOM){
					f_randomActiveSkillIndex = -1;
					
					chars = Work.game.GetCharacters();
					
					List<int> indices = new List<int>();
					
					for(int i=0;i<chars.Length;i++){
						if(chars[i] != this && chars[i].GetActiveSkill() != Define.ActiveSkill.RANDOM){
							indices.Add(i);
						}
					}
					
					List<int> ridx = new List<int>();
					for(int i=0;i<indices.Count;i++){
						if(chars[indices[i]].GetActiveSkill() == Define.ActiveSkill.SMITE){
							for(int j=0;j<chars.Length;j++){
								if(!chars[j].IsFainted() && chars[j].GetHitPoint() < chars[j].GetHitPointMax()){
									ridx.Add(indices[i]);
									break;
								}
							}
						} else if(chars[indices[i]].GetActiveSkill() == Define.ActiveSkill.UPPER)
						{
							for(int j=0;j<chars.Length;j++){
								if(chars[j].IsFainted()){
									ridx.Add(indices[i]);
									break;
								}
							}
						}
						else if(chars[indices[i]].GetActiveSkill() == Define.ActiveSkill.MONSTER_X)
						{
							for(int j=0;j<chars.Length;j++){
								if(!chars[j].IsFainted() && chars[j].GetActiveSkillUseCount() > 0 && chars[j] != this){
									ridx.Add(indices[i]);
									break;
								}
							}
						} else if(chars[indices[i]].GetActiveSkill() != Define.ActiveSkill.RANDOM){
							ridx.Add(indices[i]);
						}
					}
					
					if(ridx.Count == 0){
						// Example: this RANDOM, A SMITE, B UPPER, C GUN_5 with everyone at full HP
						// and nobody fainted gives ridx = [3]. If C were absent, ridx would be
						// empty and fall back to [1, 2].
						ridx.AddRange(indices);
					}
					
					if(ridx.Count > 0){
						f_randomActiveSkillIndex = ridx[UnityEngine.Random.Range(0, ridx.Count)];
					}
				}
			} else {
				if(GetPhaseTime() > 10){
					if(!f_effectSprites[6].IsAnimating()){
						GameCharacter[] neighbours;
						
						f_effectSprites[6].Hide();
						
						neighbours = Work.game.GetCharacters();
						
						SetPosition(GetPositionOfSprite().x, GetPositionOfSprite().y, f_initPosition.z);
						
						// The loading path is taken for combination skills, for a RANDOM skill
						// whose picked character uses a bow, gun or grenade skill, or for those
						// skills directly. Every other skill flies.
						if(
							f_skillPhase.value == PHASE_COMBINATION_SKILL 
							|| (
								f_skillInfo.activeSkill == Define.ActiveSkill.RANDOM 
								&& f_randomActiveSkillIndex != -1 
								&& (
									neighbours[f_randomActiveSkillIndex].GetActiveSkill() == Define.ActiveSkill.ARROW_BOW
									|| neighbours[f_randomActiveSkillIndex].GetActiveSkill() == Define.ActiveSkill.GUN_5
									|| neighbours[f_randomActiveSkillIndex].GetActiveSkill() == Define.ActiveSkill.GRENADE
								)
							)
						){
							// 攻撃
							SetPhase(PHASE_LOAD, false);
						} else if(
							f_skillPhase.value == PHASE_COMBINATION_SKILL 
							|| f_skillInfo.activeSkill == Define.ActiveSkill.ARROW_BOW
							|| f_skillInfo.activeSkill == Define.ActiveSkill.GUN_5
							|| f_skillInfo.activeSkill == Define.ActiveSkill.GRENADE
						){
							// 攻撃
							SetPhase(PHASE_LOAD, false);
						} else {
							// 飛翔
							EnablePhysics();
							ResumePhysics();
							HideBase();
							
							f_skillUsed = true;
							
							SetPhase(PHASE_FLY, false);
							// The same time value _Fall sets before handing control to _Fly.
							SetPhaseTime(f_cameraZoomTime+1);
						}
					}
				}
			}
		}
		
		// スキル使用処理待ち
		private void _SkillWait()
		{
			// The phase is held until every other character and every enemy is idle; each early
			// return keeps it for another frame. Then the trigger is turned off for physics bodies
			// and the phase moves on to PHASE_CUTIN via f_localLastPhase.
			GameCharacter[] chars;
			List<Enemy> enemies;
			
			if(GetPhaseTime() == 0){
				// The trigger is enabled only on entry, so the body does not collide while
				// waiting.
				SetTrigger(true);
			}
			
			chars = Work.game.GetCharacters();
			enemies = Work.game.GetEnemies();
			for(int i=0;i<chars.Length;i++){
				if(chars[i] != this && !chars[i].IsIdle()){
					return;
				}
			}
			
			for(int i=0;i<enemies.Count;i++){
				if(!enemies[i].IsIdle()){
					return;
				}
			}
			
			if(IsPhysics()){
				SetTrigger(false);
			}
			
			SetPhase(f_localLastPhase, false);
			
			SetPhase(PHASE_CUTIN, false);
		}
		
		// 落下攻撃
		private void _Fall()
		{
			// A horizontal speed below 300 is not a falling attack, so the frame is handed to _Fly
			// with its time forced. Faster characters run the fall logic below.
			if(f_velocity.x < 300f){
				SetPhaseTime(f_cameraZoomTime+1);
				
				_Fly();
			} else {
				int stateTime;
				Vector3 wallPosition;
				
				stateTime = GetPhaseTime();
				
				if(stateTime == 0){
					// Physics is turned off only when the collider's left edge is more than 200
					// past the start wall. Example: wall x 0, position 500, halfX 20 gives 200 <
					// 480, so physics is disabled.
					if(Work.game.GetStage().GetStageConstruct().GetWallPosition(StageConstruct.WALL_START_NAME).x + 200f < GetPosition().x - f_halfCollideSize.x){
						DisablePhysics();
					}
					
					SetTrigger(true);
					
					f_fallTime = -1;
				}
				
				wallPosition = Work.game.GetStage().GetStageConstruct().GetWallPosition(StageConstruct.WALL_START_NAME);
				
				// Near the start wall the character keeps physics: the time is pinned and the
				// method returns before the ground-snapping code for as long as it stays within
				// 200. It finishes once the body is kinematic and the motion has ended.
				if(wallPosition.x + 200f >= GetPosition().x - f_halfCollideSize.x){
					SetPhaseTime(1);
					
					AddForceWall();
					FocusStageCamera(GetPosition(), 0, 0f, true);
					
					DrawLucusLine();
					
					if(!f_rigidbody.isKinematic){
						CheckCollide();
					}
					
					if(f_rigidbody.isKinematic && !IsMotioning(f_weaponInfo.motionType)){
						SetTrigger(true);
						
						if(f_attackType == Define.AttackType.APART){
							Vector3 position;
							
							position = f_sprite.GetPosition();
							SetPosition(position.x, position.y, f_initPosition.z);
						}
						
						if(f_skillUsed){
							PlayMotion(MotionType.Idle, true);
							
							f_attackOrder = -1;
							
							SetPhase(PHASE_LOAD, false);
						} else {
							Idle();
						}
						
						f_skillUsed = false;
						
						f_effectSprites[0].SetAlpha(1f);
						f_effectSprites[0].Hide();
						
						f_shadowSprite.MoveScale(
							1f, 
							1f, 
							1f, 
							SHADOW_TIME_SCALE, 
							Mathf.InterpolationMode.Sub
						);
					}
					
					return;
				}
				
				// At time 1 the landing spot is computed. Horizontal rays across the collider find
				// overlapping ground, and x is pushed out to the nearest side with one unit of
				// clearance. Infinity marks "no overlap".
				if(stateTime == 1){
					DisablePhysics();
					SetTrigger(true);
					
					Vector3 position;
					RaycastHit[] hits;
					
					position = GetPosition();
					position.x += f_halfCollideSize.x;
					hits = Physics.RaycastAll(position, Vector3.left, f_info.colliderWidth);
					
					Vector3 fixXPosition = new Vector3(Mathf.Infinity, Mathf.Infinity, 0f);
					Vector3 basePosition = f_rigidbody.transform.localPosition;
					
					for(int i=0;i<hits.Length;i++){
						if(hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME)){
							Vector3 colliderPosition;
							
							colliderPosition = hits[i].collider.bounds.center;
							
							if(colliderPosition.x > hits[i].point.x){
								Vector3 wallPos;
								wallPos = basePosition;
								// Example: ground center 100, extent 30, hit at 80 (left side),
								// sprite x 0, halfX 20 gives x = 100 − 30 − 0 − 21 = 49, so the
								// right edge (69) sits one unit left of the ground edge (70).
								wallPos.x = colliderPosition.x - hits[i].collider.bounds.extents.x - GetPositionOfSprite().x - (f_halfCollideSize.x + 1);
								
								if(Vector3.Distance(basePosition, wallPos) < Vector3.Distance(basePosition, fixXPosition)){
									fixXPosition = wallPos;
								}
							} else {
								Vector3 wallPos;
								wallPos = basePosition;
								wallPos.x = colliderPosition.x + hits[i].collider.bounds.extents.x  - GetPositionOfSprite().x + (f_halfCollideSize.x + 1);
								
								if(Vector3.Distance(basePosition, wallPos) < Vector3.Distance(basePosition, fixXPosition)){
									fixXPosition = wallPos;
								}
							}
						}
					}
					
					position.x -= f_info.colliderWidth;
					hits = Physics.RaycastAll(position, Vector3.right, f_info.colliderWidth);
					for(int i=0;i<hits.Length;i++){
						if(hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME)){
							Vector3 colliderPosition;
							
							colliderPosition = hits[i].collider.bounds.center;
							
							if(colliderPosition.x > hits[i].point.x){
								Vector3 wallPos;
								wallPos = basePosition;
								wallPos.x = colliderPosition.x - hits[i].collider.bounds.extents.x  - GetPositionOfSprite().x - (f_halfCollideSize.x + 1);
								
								if(Vector3.Distance(basePosition, wallPos) < Vector3.Distance(basePosition, fixXPosition)){
									fixXPosition = wallPos;
								}
							} else {
								Vector3 wallPos;
								wallPos = basePosition;
								wallPos.x = colliderPosition.x + hits[i].collider.bounds.extents.x - GetPositionOfSprite().x + (f_halfCollideSize.x + 1);
								
								if(Vector3.Distance(basePosition, wallPos) < Vector3.Distance(basePosition, fixXPosition)){
									fixXPosition = wallPos;
								}
							}
						}
					}
					
					if(fixXPosition.x != Mathf.Infinity){
						Vector3 wallPos = f_rigidbody.transform.localPosition;
						wallPos.x = fixXPosition.x;
						f_rigidbody.transform.localPosition = wallPos;
					}
					
					position = GetPosition();
					// baseY is the highest ground under the left edge column, found from 10 above
					// the feet down 1000. A stand counts only if IsTopSideOver. A stand-named hit
					// with no GimmickStand found still counts.
					float baseY = -Mathf.Infinity;
					float y;
					
					Vector3 pos = position;
					pos.x -= f_halfCollideSize.x - 1;
					pos.y += 10f;
					hits = Physics.RaycastAll(pos, Vector3.down, 1000f);
					for(int i=0;i<hits.Length;i++){
						if(hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME)){
							if(baseY < hits[i].point.y){
								baseY = hits[i].point.y;
							}
						} else if(hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND)){
							GimmickStand stand;
							
							stand = hits[i].collider.gameObject.GetComponent<GimmickStand>();
							if(!stand){
								stand = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();;
							}
							
							if(stand){
								if(!(null != stand)){
									continue;
								}
								
								if(!stand.IsTopSideOver(GetPosition().y)){
									continue;
								}
							}
							
							if(baseY < hits[i].point.y){
								baseY = hits[i].point.y;
							}
						}
					}
					
					// Two more rays cover the body height: up from the feet, then down from feet +
					// colliderHeight. Any higher ground found snaps local y at once.
					pos.y -= 10f;
					for(int j=0;j<2;j++){
						hits = Physics.RaycastAll(pos, Vector3.up * (j==0?1:-1), f_info.colliderHeight);
						for(int i=0;i<hits.Length;i++){
							if(hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME)){
								if(baseY < hits[i].point.y){
									baseY = hits[i].point.y;
										
									y = baseY - GetPositionOfSprite().y;
									Vector3 localPosition = f_rigidbody.transform.localPosition;
									localPosition.y = y;
									f_rigidbody.transform.localPosition = localPosition;
								}
							} else if(hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND)){
								GimmickStand stand;
								
								stand = hits[i].collider.gameObject.GetComponent<GimmickStand>();
								if(!stand){
									stand = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
								}
								
								if(stand){
									if(!(null != stand)){
										continue;
									}
									
									if(!stand.IsTopSideOver(GetPosition().y)){
										continue;
									}
								}
								
								if(baseY < hits[i].point.y){
									baseY = hits[i].point.y;
									
									y = baseY - GetPositionOfSprite().y;
									Vector3 localPosition = f_rigidbody.transform.localPosition;
									localPosition.y = y;
									f_rigidbody.transform.localPosition = localPosition;
								}
							}
						}
						
						pos.y += f_info.colliderHeight;
					}
					
					// foo repeats the same search for the right edge column (x + halfX − 1).
					float foo = -Mathf.Infinity;
					pos = position;
					pos.x += f_halfCollideSize.x - 1;
					pos.y += 10f;
					hits = Physics.RaycastAll(pos, Vector3.down, 1000f);
					for(int i=0;i<hits.Length;i++){
						if(hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME)){
							if(foo < hits[i].point.y){
								foo = hits[i].point.y;
							}
						} else if(hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND)){
							GimmickStand stand;
							
							stand = hits[i].collider.gameObject.GetComponent<GimmickStand>();
							if(!stand){
								stand = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();;
							}
							
							if(stand){
								if(!(null != stand)){
									continue;
								}
								
								if(!stand.IsTopSideOver(GetPosition().y)){
									continue;
								}
							}
							
							if(foo < hits[i].point.y){
								foo = hits[i].point.y;
							}
						}
					}
					
					pos.y -= 10f;
					for(int j=0;j<2;j++){
						hits = Physics.RaycastAll(pos, Vector3.up * (j==0?1:-1), f_info.colliderHeight);
						for(int i=0;i<hits.Length;i++){
							if(hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME)){
								if(foo < hits[i].point.y){
									foo = hits[i].point.y;
										
									y = foo - GetPositionOfSprite().y;
									Vector3 localPosition = f_rigidbody.transform.localPosition;
									localPosition.y = y;
									f_rigidbody.transform.localPosition = localPosition;
								}
							} else if(hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND)){
								GimmickStand stand;
								
								stand = hits[i].collider.gameObject.GetComponent<GimmickStand>();
								if(!stand){
									stand = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
								}
								
								if(stand){
									if(!(null != stand)){
										continue;
									}
									
									if(!stand.IsTopSideOver(GetPosition().y)){
										continue;
									}
								}
								
								if(foo < hits[i].point.y){
									foo = hits[i].point.y;
									
									y = foo - GetPositionOfSprite().y;
									Vector3 localPosition = f_rigidbody.transform.localPosition;
									localPosition.y = y;
									f_rigidbody.transform.localPosition = localPosition;
								}
							}
						}
						
						pos.y += f_info.colliderHeight;
					}
					
					// bar uses a short center ray from halfY + 10 above the feet down to the feet,
					// so it only catches ground at or above foot level.
					float bar = -Mathf.Infinity;
					position.y += f_halfCollideSize.y + 10f;
					hits = Physics.RaycastAll(position, Vector3.down, f_halfCollideSize.y + 10f);
					for(int i=0;i<hits.Length;i++){
						if(hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME)){
							if(bar < hits[i].point.y){
								bar = hits[i].point.y;
							}
						} else if(hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND)){
							GimmickStand stand;
							
							stand = hits[i].collider.gameObject.GetComponent<GimmickStand>();
							if(!stand){
								stand = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();;
							}
							
							if(stand){
								if(!(null != stand)){
									continue;
								}
								
								if(!stand.IsTopSideOver(GetPosition().y)){
									continue;
								}
							}
							
							if(bar < hits[i].point.y){
								bar = hits[i].point.y;
							}
						}
					}
					
					position = GetPosition();
					
					float fallHeight;
					// With no ground found anywhere, the character falls to the splash line (for
					// the area ID checked here or when splash lines exist) or just below the
					// camera's bottom edge, always in 20 frames.
					if(baseY == -Mathf.Infinity && foo == -Mathf.Infinity && bar == -Mathf.Infinity){
						if(Work.decidedAreaID == 13104011 || Work.game.GetStage().GetStageConstruct().GetSplashLineObjects().Count > 0){
							fallHeight = SPLASH_EFFECT_HEIGHT + Work.game.GetStage().GetStageConstruct().GetPosition().y;
							fallHeight -= f_halfCollideSize.y + 1f;
						} else {
							UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
							
							fallHeight = camera.ViewportToWorldPoint(Vector2.zero).y - f_info.colliderHeight -  1f;
						}
							
						f_fallTime = 20;
					} else {
						fallHeight = baseY;
						if(baseY < foo){
							fallHeight = foo;
						}
						
						if(fallHeight < bar){
							fallHeight = bar;
						}
						
						float distance = position.y - fallHeight;
						// The landing height is the highest of the three. Sqrt(d²) is |d|,
						// truncated: y 600, landing 200, FALL_SPEED 20 give 20 frames; a drop
						// shorter than FALL_SPEED gives 0.
						f_fallTime = (int)(Mathf.Sqrt(distance*distance)/FALL_SPEED);
					}
					
					// iTween time is in seconds, so frames are divided by fps: 20 frames at 60 fps
					// is about 0.33 s, with the fall accelerating.
					iTween.MoveTo(
						f_rigidbody.gameObject, 
						iTween.Hash(
							"x", position.x, 
							"y", fallHeight, 
							"z", position.z, 
							"time", f_fallTime / (float)systemConfig.fps, 
							"easetype", iTween.EaseType.easeInQuad
						)
					);
					
					PlayMotion(MotionType.JumpEnd, true);
				}
				
				// f_fallTime stays −1 until time 1 computes it. The line is drawn until landing,
				// the shadow grows on the landing frame, and the fall finishes 5 frames later.
				// With f_fallTime 0 the grow step is skipped, and SetScale below sets the shadow
				// to full size.
				if(f_fallTime != -1){
					if(stateTime < f_fallTime){
						DrawLucusLine();
					} else if(stateTime == f_fallTime){
						f_shadowSprite.MoveScale(
							1f, 
							1f, 
							1f, 
							SHADOW_TIME_SCALE, 
							Mathf.InterpolationMode.Sub
						);
					} else if(stateTime >= f_fallTime + 5){
						f_shadowSprite.SetScale(1f, 1f, 1f);
						
						CheckScreenOut();
						
						if(f_attackType == Define.AttackType.APART){
							Vector3 position;
							
							position = f_sprite.GetPosition();
							SetPosition(position.x, position.y, f_initPosition.z);
						}
						
						if(f_skillUsed){
							PlayMotion(MotionType.Idle, true);
							
							f_attackOrder = -1;
							
							SetPhase(PHASE_LOAD, false);
						} else {
							Idle();
						}
						
						f_skillUsed = false;
						
						f_effectSprites[0].SetAlpha(1f);
						f_effectSprites[0].Hide();
					}
				}
			}
		}
	}
}
