/*
 * Per-tick handlers for four active skills of a player character: reviving fainted allies, a melee
 * combo, a multi-weapon throw and a sword draw. Each takes a tick counter `time` and branches on
 * exact tick values, so it needs every value from 0 upward to run each step. Each ends by setting
 * f_skillFinished. f_tempActiveSkillEnabled serves as a phase flag, reset near the start of three
 * of them and set once their main action has fired. The non-helper paths call SaveCamera and
 * SetIgnoreMoveScale, then ReturnCamera and ResetIgnoreMoveScale later in the same handler, while
 * helper paths leave the stage camera alone.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
	// プレイヤーキャラクタ.
	public partial class GameCharacter : BaseCharacter
	{
		// 復活.
		private void PlayRevival( int time )
		{
			// Tick 0 resets the finish and phase flags. In this skill the phase flag later records
			// whether the revived allies have been sent jumping.
			if ( time == 0 )
			{
				f_skillFinished = false;
				f_tempActiveSkillEnabled = false;
				PlayMotion( MotionType.Squat );
			}
			else if ( time == 15 )
			{
				PlayMotion( MotionType.Win, true );
				int				revivedCount	= 0;
				GameCharacter[]	characters	= Work.game.GetCharacters();
				// Maps each index in the character array to its recovery turn, with 0 for anyone
				// not fainted, so only fainted characters with a positive turn can be revived
				// below.
				Dictionary<int,int> recoveryTurns = new Dictionary<int,int>();
				for ( int i = 0 ; i < characters.Length ; i++ )
				{
					if ( characters[i].IsFainted() )
					{
						recoveryTurns[i] = characters[i].GetRecoveryTurn();
					}
					else
					{
						recoveryTurns[i] = 0;
					}
				}
				List<KeyValuePair<int,int>>	pairs = new List<KeyValuePair<int,int>>( recoveryTurns );
				// Sorts in descending order of turn. For example {0:0, 1:3, 2:5} becomes indexes
				// 2, 1, 0. List.Sort is not stable, so the order of equal turns is not fixed.
				pairs.Sort( ( KeyValuePair<int,int> a, KeyValuePair<int,int> b ) =>
				{
					return b.Value - a.Value;
				}
				);
			
				// Cleared so the later phases only wait on the characters revived by this use.
				f_tempActiveSkillIndexes.Clear();
			
				Vector3	position	= Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();
				foreach ( KeyValuePair<int,int> pair in pairs )
				{
					if ( pair.Value > 0 )
					{
						// The second argument grows with the array index, so index 2 passes 10.
						characters[pair.Key].Recovery( true, pair.Key * 5 );
						Work.game.GetGameMenu().EnableCharacter( characters[pair.Key].GetUniqueID() );
						// Each revived character stands 150 further left than the previous one,
						// and a helper caster shifts the whole row by one extra slot. For example,
						// the second revival (revivedCount 1) with f_helper set lands at x minus
						// 300.
						characters[pair.Key].SetPosition( position.x - ( revivedCount + ( f_helper ? 1 : 0 ) ) * 150, position.y, -17.0f );
						f_tempActiveSkillIndexes.Add( pair.Key );
						// The limit is checked only after a revival, so at least one fainted
						// character is revived if any exists. With activeSkillParams[0] equal to
						// 2, the loop stops after the second.
						if ( ++revivedCount >= f_skillInfo.activeSkillParams[0] )
						{
							break;
						}
					}
				}
			
				// Boss event mode and the camera move happen only when someone was revived.
				// ResetBossEventMode at the finish step runs either way.
				if ( revivedCount > 0 )
				{
					Work.game.GetStage().SetBossEventMode();
					position.x -= 375;
					position.y = 0;
					MoveStageCamera( position, 1.0f, 5, Mathf.InterpolationMode.Linear, true );
				}
			}
			else if ( time > 30 )
			{
				// First phase after tick 30: wait until every revived character is idle, then send
				// them all jumping once.
				if ( !f_tempActiveSkillEnabled )
				{
					bool	playb = true;
					GameCharacter[]	characters	= Work.game.GetCharacters();
					for ( int i = 0 ; i < f_tempActiveSkillIndexes.Count ; i++ )
					{
						// Comparing against this skips the caster if it is in the list.
						if ( characters[f_tempActiveSkillIndexes[i]] != this && !characters[f_tempActiveSkillIndexes[i]].IsIdle() )
						{
							playb = false;
							break;
						}
					}
				
					if ( playb )
					{
						Vector3	position	= Work.game.GetStage().GetStageConstruct().GetCharacterInitPosition();
						for ( int i = 0 ; i < f_tempActiveSkillIndexes.Count ; i++ )
						{
							// Targets are spread by index. Index 2 jumps to x minus 280, on layer
							// 2 times CHARACTER_LAYER_SPACE minus 10.
							characters[f_tempActiveSkillIndexes[i]].Jump( position.x - 200 - f_tempActiveSkillIndexes[i] * 40, position.y, f_tempActiveSkillIndexes[i] * Game.CHARACTER_LAYER_SPACE - 10.0f, BaseCharacter.Direction.None, 10 );
						}

						f_tempActiveSkillEnabled = true;
					}
				}
				else
				{
					// Second phase: the skill finishes once the jumpers are idle again.
					bool	playb = true;
					GameCharacter[]	characters	= Work.game.GetCharacters();
					for ( int i = 0 ; i < f_tempActiveSkillIndexes.Count ; i++ )
					{
						if ( characters[f_tempActiveSkillIndexes[i]] != this && !characters[f_tempActiveSkillIndexes[i]].IsIdle() )
						{
							playb = false;
							break;
						}
					}
					// With no one revived, the idle check passes at once. Phase one then flips at
					// tick 31, and this guard holds finishing back until tick 36.
					if ( f_tempActiveSkillIndexes.Count == 0 && time <= 35 )
					{
						playb = false;
					}
				
					if ( playb )
					{
						f_skillFinished = true;
						// Undoes the SetBossEventMode from tick 15.
						Work.game.GetStage().ResetBossEventMode();
					}
				}
			}
		}

		// 連続攻撃(近接).
		private void PlayContinuousMelee( int time )
		{
			if ( time == 0 )
			{
				// Helper casters turn off physics and collider. Otherwise the camera state is
				// saved here and restored in the landing branch below.
				f_skillFinished = false;
				if ( f_helper )
				{
					DisablePhysics();
					DisableCollider();
				}
				else
				{
					MoveStageCamera( GetPosition(), Work.game.GetStage().GetSaveMagnification(), 0, Mathf.InterpolationMode.Linear, true );
					Work.game.GetStage().SaveCamera();
					Work.game.GetStage().SetIgnoreMoveScale();
					FocusStageCamera( GetPosition(), 0, 1.0f, false );
				}
			}
		
			if ( f_helper )
			{
				if ( time == 5 )
				{
					// At helper tick 5 the sprite is parented to the first camera and moved
					// through two points in 15 ticks while the weapon motion plays.
					f_sprite.SetParentGameObject( Work.cameras[0] );
					Vector3	position	= f_sprite.transform.position;
					Vector3[]	positions	= new Vector3[2];
					float	wy	= 0.0f;
					// ay adds a vertical drift that follows the sprite's z rotation. wy applies
					// only to weapons other than Yumi and Shuriken.
					float	ay	= Mathf.Sin( f_sprite.transform.eulerAngles.z ) * SkillCutin.MOTION_MELEE_ADD_X_POSITION;
					if ( f_weaponInfo.type != Define.WeaponType.Yumi && f_weaponInfo.type != Define.WeaponType.Shuriken )
					{
						wy = SkillCutin.MOTION_MELEE_ADD_Y_POSITION;
					}
					// The midpoint gets half the x and y offsets plus wy, and the end point gets
					// none of wy, so wy bends the path upward through the middle.
					positions[0].Set( position.x + 0.5f * SkillCutin.MOTION_MELEE_ADD_X_POSITION, position.y + wy + 0.5f * ay, position.z );
					positions[1].Set( position.x + SkillCutin.MOTION_MELEE_ADD_X_POSITION, position.y + ay, position.z );
					f_sprite.MovePositions( positions, 15, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, 0 );
					PlayMotion( f_weaponInfo.motionType );
				}
				else if ( time > 20 && !IsMotioning( f_weaponInfo.motionType ) )
				{
					// The helper finishes once tick 20 has passed and the weapon motion has
					// stopped.
					f_skillFinished = true;
				}
			
				if ( time == 15 )
				{
					// One helper damage effect is added per hit count in activeSkillParams[0],
					// with a single damage sound.
					f_helperAttacked = true;
					for ( int i = 0 ; i < f_skillInfo.activeSkillParams[0] ; i++ )
					{
						AddHelperDamageEffect( i );
					}
					sound.effect.PlayOneShot( GetDamageSoundName(), 0, 1.0f, 1.0f, 0.0f );
				}
			}
			else
			{
				// The attack continues while the body is under physics or in the attack motion, or
				// at tick 0, as long as it is shown.
				if ( ( IsPhysics() || IsMotioning( f_weaponInfo.motionType ) || time == 0 ) && IsShown() )
				{
					_Attack( time );
				}
				else if ( !f_landEffectPlayed )
				{
					// Runs on the first tick that condition fails. It treats this as the landing,
					// restores the camera saved at tick 0, and uses f_landEffectPlayed so it runs
					// once.
					sound.effect.PlayOneShot( Constant.SE_LANDING, 0, 1.0f, 1.0f, 0.0f );
					Work.game.GetStage().ReturnCamera( 0, Mathf.InterpolationMode.Linear );
					Work.game.GetStage().ResetIgnoreMoveScale();
					FocusStageCamera( GetPosition(), 0, 0.0f, true );
					f_landEffectPlayed = true;
					f_effectSprites[5].Show();
					f_effectSprites[5].PlayAnimation( "Open" );
					f_shadowSprite.MoveScale( 1.0f, 1.0f, 1.0f, BaseCharacter.SHADOW_TIME_SCALE );
				}
				else if ( !IsMotioning( f_weaponInfo.motionType ) || !IsShown() )
				{
					// Finishes only when there is no skill effect or it has stopped animating, so
					// a running effect delays the end.
					if ( f_skillEffectSprites == null || !f_skillEffectSprites[0].IsAnimating() )
					{
						EnableHitPointGauge();
						f_effectSprites[0].SetAlpha( 1.0f );
						f_effectSprites[0].Hide();
						f_skillFinished = true;
					}
				}
			}

			// The skill effect is spawned once, when the attack frame of the motion is reached.
			// Helpers are offset by 5 because their motion starts at tick 5: attack frame 12 means
			// tick 12, or 17 for a helper. An effect number of 0 spawns nothing.
			if ( time - ( f_helper ? 5 : 0 ) >= f_animPlayer.GetNumOfAttackFrame( (CharaAnimator.AnimType)f_weaponInfo.motionType ) && f_skillEffectSprites == null && f_skillInfo.activeSkillEffectNumber != 0 )
			{
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite( typeof( AnimationSprite ), this ) as AnimationSprite;
				SetSkillEffectSprite( 0, Data.GetActiveSkillInfo( f_skillInfo.activeSkill ), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open" );
				// Parented to the rigidbody object so the effect follows the body.
				f_skillEffectSprites[0].SetParentGameObject( f_rigidbody.gameObject );
				f_skillEffectSprites[0].SetPosition( 0, 0, LAYER_SKILL_EFFECT );
				if ( f_helper )
				{
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT );
					f_skillEffectSprites[0].SetRotation( 0, 0, 0 );
					f_skillEffectSprites[0].SetScale( 1, 1, 1 );
				}
			}
		}
		
		// 連続攻撃(近接/投擲).
		private void PlayPluralThrowing( int time )
		{
			if ( time == 0 )
			{
				// The phase flag stays false until the weapons are launched.
				f_tempActiveSkillEnabled = false;
			}
			bool shot = false;
			// Long attacks throw when the animation raises PARAM_NAME_ATTACK_THROW. The parameter
			// is reset once consumed so the same signal does not fire again.
			if ( f_attackType == Define.AttackType.Long )
			{
				if ( time == 0 )
				{
					PlayMotion( f_weaponInfo.motionType );
				}
				string[]	strs	= f_animPlayer.GetParameters();
				if ( strs != null )
				{
					foreach ( string str in strs )
					{
						if ( str == PARAM_NAME_ATTACK_THROW )
						{
							shot = true;
							f_animPlayer.ResetParameter( str );
							break;
						}
					}
				}
			}
			else
			{
				// Otherwise a helper throws at tick 5, and a non-helper sets shot every tick. The
				// phase flag limits the launch to the first such tick.
				if ( f_helper )
				{
					if ( time == 5 )
					{
						shot = true;
					}
				}
				else
				{
					shot = true;
				}
				if ( time == 0 )
				{
					if ( f_helper )
					{
						PlayMotion( BaseCharacter.MotionType.JumpBegin );
					}
					else
					{
						// Ground probe: cast up from the feet for one body height. If no ground is
						// found, cast down from head height, and restore the position afterward.
						Vector3	position	= GetPosition();
						bool	up			= false;
						RaycastHit[]	hitsa	= Physics.RaycastAll( position, Vector3.up, f_info.colliderHeight );
						foreach ( RaycastHit hit in hitsa )
						{
							if ( hit.collider.gameObject.name.EndsWith( StageConstruct.GROUND_NAME ) )
							{
								up = true;
								break;
							}
						}
						if ( !up )
						{
							position.y += f_info.colliderHeight;
							hitsa	= Physics.RaycastAll( position, Vector3.down, f_info.colliderHeight );
							foreach ( RaycastHit hit in hitsa )
							{
								if ( hit.collider.gameObject.name.EndsWith( StageConstruct.GROUND_NAME ) )
								{
									up = true;
									break;
								}
							}
							position.y -= f_info.colliderHeight;
						}
						if ( up )
						{
							// Looks for the lowest hit point among ground and stand-gimmick
							// colliders in both directions. a stays Infinity when none qualifies.
							float	a	= Mathf.Infinity;
							hitsa = Physics.RaycastAll( position, Vector3.up, f_info.colliderHeight );
							foreach ( RaycastHit hit in hitsa )
							{
								if ( hit.point.y < a )
								{
									if ( hit.collider.gameObject.name.EndsWith( StageConstruct.GROUND_NAME ) )
									{
										a = hit.point.y;
									}
									else if ( hit.collider.gameObject.name.StartsWith( GimmickObject.GIMMICK_NAME_STAND ) )
									{
										// The GimmickStand may sit on the collider itself or on
										// its parent.
										GimmickStand	gimmick	= hit.collider.gameObject.GetComponent<GimmickStand>();
										if ( gimmick == null )
										{
											gimmick = hit.collider.gameObject.transform.parent.GetComponent<GimmickStand>();
										}
										// A stand hit counts when it has no GimmickStand or when
										// IsTopSideOver passes for the current y.
										if ( gimmick == null || ( gimmick != null && gimmick.IsTopSideOver( GetPosition().y ) ) )
										{
											a = hit.point.y;
										}
									}
								}
							}
							position.y += f_info.colliderHeight;
							hitsa = Physics.RaycastAll( position, Vector3.down, f_info.colliderHeight );
							foreach ( RaycastHit hit in hitsa )
							{
								if ( hit.point.y < a )
								{
									if ( hit.collider.gameObject.name.EndsWith( StageConstruct.GROUND_NAME ) )
									{
										a = hit.point.y;
									}
									else if ( hit.collider.gameObject.name.StartsWith( GimmickObject.GIMMICK_NAME_STAND ) )
									{
										GimmickStand	gimmick	= hit.collider.gameObject.GetComponent<GimmickStand>();
										if ( gimmick == null )
										{
											gimmick = hit.collider.gameObject.transform.parent.GetComponent<GimmickStand>();
										}
										if ( gimmick == null || ( gimmick != null && gimmick.IsTopSideOver( GetPosition().y ) ) )
										{
											a = hit.point.y;
										}
									}
								}
							}

							// Setting the local y to a minus the parent's world y puts the body at
							// a when the parent is unrotated and unscaled. For example, parent y
							// 100 and a 340 give local y 240.
							if ( a != Mathf.Infinity )
							{
								Vector3			localposition	= f_rigidbody.transform.localPosition;
								localposition.y = a - f_rigidbody.transform.parent.position.y;
								f_rigidbody.transform.localPosition = localposition;
							}
						}
						
						// Physics resumes. The body bounces left when its left edge is more than
						// 200 right of the start wall; otherwise it drops straight down.
						EnablePhysics();
						ResumePhysics();
						Vector3	wallPosition	= Work.game.GetStage().GetStageConstruct().GetWallPosition( StageConstruct.WALL_START_NAME );
						if ( wallPosition.x + 200 < GetPosition().x - f_halfCollideSize.x )
						{
							BoundVelocity( Direction.Left );
						}
						else
						{
							f_rigidbody.velocity = Vector3.down;
						}
					}
				}
			}
		
			// Launches the weapons once. Setting the phase flag here sends every later tick to the
			// polling branch.
			if ( shot && !f_tempActiveSkillEnabled )
			{
				f_tempActiveSkillEnabled = true;
				sound.effect.PlayOneShot( Constant.SE_THROW, 0, 1.0f, 1.0f, 0.0f );
				// An x of -Infinity makes the first camera-tracking check pass for any finite
				// position.
				f_lastCameraPosition.Set( -Mathf.Infinity, Mathf.Infinity, 0 );

				if ( f_attackType == Define.AttackType.Long )
				{
					f_effectSprites[0].Show();
					f_effectSprites[0].PlayAnimation( "Open" );
					if ( f_helper )
					{
						f_effectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT );
					}
				}
			
				// The weapon count comes from activeSkillParams[0].
				f_skillWeaponSprites = new GameWeaponSprite[f_skillInfo.activeSkillParams[0]];
				string	filePath = "AnimPrefabs/" + f_weaponInfo.gameFilePath;
				Vector3	power = new Vector3( SKILL_THROWING_POWER, SKILL_THROWING_POWER, 0 ) * f_attackRange.value;
				for ( int i = 0 ; i < f_skillWeaponSprites.Length ; i++ )
				{
					f_skillWeaponSprites[i] = graphic.AddSprite( typeof( GameWeaponSprite ), this ) as GameWeaponSprite;
					f_skillWeaponSprites[i].SetData( filePath );
					f_skillWeaponSprites[i].SetProperty( f_info.weaponProperty );
					f_skillWeaponSprites[i].SetCheckPrefixName( Enemy.PREFIX_NAME );
					f_skillWeaponSprites[i].SetType( f_info.weaponType );
					// null_throw is the launch anchor on the character sprite.
					GameObject	null_throw	= f_sprite.GetGameObject( "null_throw" );

					if ( f_helper )
					{
						// Helper weapons have no collider and draw in front, starting at the
						// anchor at 0.9 times the body scale and tilted with the sprite.
						f_skillWeaponSprites[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT );
						f_skillWeaponSprites[i].DisableCollider();
						f_skillWeaponSprites[i].ResetPosition();
						f_skillWeaponSprites[i].SetSkillMode();
						f_skillWeaponSprites[i].SetPosition( null_throw.transform.position.x, null_throw.transform.position.y, -5 );
						f_skillWeaponSprites[i].SetScale( f_rigidbody.transform.lossyScale.x * 0.9f, f_rigidbody.transform.lossyScale.y * 0.9f, 1 );
						f_skillWeaponSprites[i].SetRotation( 0, 0, f_sprite.transform.eulerAngles.z );
					}
					else
					{
						// Character weapons get an indexed name with PREFIX_NAME, and a trigger
						// collider with a kinematic rigidbody, so physics forces do not move them.
						f_skillWeaponSprites[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK );
						GameObject	game = f_skillWeaponSprites[i].GetGameObject( filePath );
						game.name = PREFIX_NAME + "weapon_skill_" + i;
						game.collider.isTrigger = true;
						game.rigidbody.isKinematic = true;
						if ( f_attackType == Define.AttackType.Short )
						{
							// Short attacks parent to the sprite, offset to the anchor. Long
							// attacks parent to the anchor at zero offset.
							f_skillWeaponSprites[i].SetParentGameObject( f_sprite.gameObject );
							f_skillWeaponSprites[i].SetPosition( null_throw.transform.position - f_sprite.gameObject.transform.position );
						}
						else
						{
							f_skillWeaponSprites[i].SetParentGameObject( null_throw );
							f_skillWeaponSprites[i].SetPosition( 0, 0, 0 );
						}
					}
					
					if ( f_skillInfo.activeSkill == Define.ActiveSkill.Kunai )
					{
						if ( f_trajectoryType == Define.TrajectoryType.Spline )
						{
							if ( f_helper )
							{
								Vector3	position	= null_throw.transform.position;
								Vector3[]	positions	= new Vector3[2];
								float	ay	= Mathf.Sin( f_sprite.transform.eulerAngles.z ) * 500;
								positions[0].Set( position.x + 250, position.y + 200 + ( ay * 0.5f ), -5 );
								positions[1].Set( position.x + 500, position.y + ay, -5 );
								// The trailing argument steps by 10 per weapon: 0, 10, 20, and so
								// on.
								f_skillWeaponSprites[i].MovePositions( positions, 30, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, i * 10 );
							}
							else
							{
								f_skillWeaponSprites[i].Shot( power, i * 10 );
							}
						}
						else
						{
							if ( f_helper )
							{
								float ay = Mathf.Sin( f_sprite.transform.eulerAngles.z ) * 500;
								f_skillWeaponSprites[i].MovePosition( null_throw.transform.position.x + 500, null_throw.transform.position.y + ay, -5, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, i * 10 );
							}
							else
							{
								float	tx = SKILL_THROWING_DISTANCE * f_attackRange.value;
								f_skillWeaponSprites[i].SetRotation( 0, 0, 0 );
								// The duration is distance over shotSpeed, truncated. A tx of 800
								// at speed 30 gives 26.
								f_skillWeaponSprites[i].MovePosition( tx, 0, -1, (int)( tx / f_weaponInfo.shotSpeed ), Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, i * 10 );
							}
						}
					}
					else
					{
						if ( f_trajectoryType == Define.TrajectoryType.Spline )
						{
							if ( f_helper )
							{
								Vector3	position	= null_throw.transform.position;
								Vector3[]	positions	= new Vector3[2];
								// Helper spline points widen with the index, and each later weapon
								// takes 8 more ticks.
								positions[0].Set( position.x + 180 + i * 60, position.y + 80 + i * 70, -5 );
								positions[1].Set( position.x + 360 + i * 120, position.y, -5 );
								f_skillWeaponSprites[i].MovePositions( positions, 15 + i * 8, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, 0 );
							}
							else
							{
								// The launch vector grows with the index: i = 1 gives (410, 600)
								// before scaling by f_attackRange.
								Vector3	p = new Vector3( 400 + i * 10, 300 + i * 300, 0 );
								p *= f_attackRange.value;
								f_skillWeaponSprites[i].Shot( p, 0 );
							}
						}
						else
						{
							// Integer division gives the sequence 0, 30, 30, 60, 60 for i = 0 to
							// 4. TwinKunai makes even indexes positive and odd negative; other
							// skills do the reverse. Any angle above 90, such as 120 at i = 7 or
							// one raised by the helper tilt, resets to 0.
							float	angle = 30 * ( ( i + 1 ) / 2 );
							if ( f_skillInfo.activeSkill == Define.ActiveSkill.TwinKunai )
							{
								angle *= ( i % 2 ) == 0 ? 1 : -1;
							}
							else
							{
								angle *= ( i % 2 ) == 0 ? -1 : 1;
							}
							if ( f_helper )
							{
								angle += f_sprite.transform.eulerAngles.z;
							}
							if ( angle > 90 )
							{
								angle = 0;
							}
							
							Vector3	p2 = Vector3.zero;
							if ( f_attackType == Define.AttackType.Short )
							{
								// Short weapons are parented to the sprite, so the anchor offset
								// is added to the target.
								p2 = null_throw.transform.position - f_sprite.gameObject.transform.position;
							}
							float	distance = f_helper ? 500 : SKILL_THROWING_DISTANCE * f_attackRange.value;
							float	tx = Mathf.Cos( angle ) * distance;
							float	ty = Mathf.Sin( angle ) * distance;
							f_skillWeaponSprites[i].SetRotation( 0, 0, angle );
							// The duration is the travel distance over shotSpeed, truncated.
							f_skillWeaponSprites[i].MovePosition( tx + p2.x, ty + p2.y, f_helper ? -5 : -1, (int)( distance / f_weaponInfo.shotSpeed ), Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0 );
						}
					}
				}
			}
			else if ( f_tempActiveSkillEnabled )
			{
				// finishedCount is recounted every tick. The skill ends only on a tick when every
				// weapon counts as done.
				int finishedCount = 0;
				if ( f_helper )
				{
					bool	soundPlayed = false;
					for ( int i = 0 ; i < f_skillWeaponSprites.Length ; i++ )
					{
						// A helper weapon that is no longer shot is done. If it is still visible,
						// its hit effect is added and the damage sound plays at most once per
						// tick.
						if ( !f_skillWeaponSprites[i].IsShot() )
						{
							if ( f_skillWeaponSprites[i].IsShown() )
							{
								AddHelperDamageEffect( i, -1 );
								if ( !soundPlayed )
								{
									soundPlayed = true;
									sound.effect.PlayOneShot( GetDamageSoundName(), 0, 1.0f, 1.0f, 0.0f );
								}
							}
							f_skillWeaponSprites[i].Hide();
							f_helperAttacked = true;
							finishedCount++;
						}
					}
				}
				else
				{
					// The camera target is the highest visible weapon, falling back to the
					// character when none is visible.
					Vector3	lastCameraPosition	= new Vector3( -Mathf.Infinity, -Mathf.Infinity, 0 );
					for ( int i = 0 ; i < f_skillWeaponSprites.Length ; i++ )
					{
						if ( f_skillWeaponSprites[i].IsShown() )
						{
							if ( lastCameraPosition.y < f_skillWeaponSprites[i].transform.position.y )
							{
								lastCameraPosition = f_skillWeaponSprites[i].transform.position;
							}
						}
					}
				
					if ( lastCameraPosition.x == -Mathf.Infinity )
					{
						lastCameraPosition = GetPosition();
					}
					// The camera only moves when the target x increases, so tracking never pulls
					// back left.
					if ( f_lastCameraPosition.x < lastCameraPosition.x )
					{
						f_lastCameraPosition = lastCameraPosition;
						FocusStageCamera( lastCameraPosition, 0, 0.0f, true );
					}
				
					for ( int i = 0 ; i < f_skillWeaponSprites.Length ; i++ )
					{
						if ( f_skillWeaponSprites[i].IsShot() )
						{
							List<GameWeaponSprite.CollideInfo> collideInfos	= f_skillWeaponSprites[i].GetHitCollideInfos();
							for ( int j = 0 ; j < collideInfos.Count ; j++ )
							{
								// Hits are forwarded to each collider's CollisionEvent. Enemy hits
								// pass only the weapon object; other hits also pass the struck
								// object.
								if ( collideInfos[j].collider.gameObject.name.StartsWith( Enemy.PREFIX_NAME ) )
								{
									CollisionEvent	e	= collideInfos[j].collider.gameObject.GetComponent<CollisionEvent>();
									if ( e != null )
									{
										e.CollideObject( f_skillWeaponSprites[i].GetGameObject() );
									}
								}
								else
								{
									CollisionEvent	e	= collideInfos[j].collider.gameObject.GetComponent<CollisionEvent>();
									if ( e != null )
									{
										e.CollideObject( f_skillWeaponSprites[i].GetGameObject(), null, collideInfos[j].collider.gameObject );
									}
									if ( f_info.weaponProperty == Define.WeaponProperty.Physical && f_weaponInfo.damageEffectForced )
									{
										Vector2	effectPosition	= new Vector2( Mathf.Infinity, Mathf.Infinity );
										Vector3 rayPosition	= f_skillWeaponSprites[i].GetPosition();
										RaycastHit rayHit;
										// The effect is placed where a ray from the weapon toward
										// the struck object's origin hits. If the ray misses, the
										// position stays infinite and no effect is added.
										if ( Physics.Raycast( rayPosition, collideInfos[j].collider.gameObject.transform.position - rayPosition, out rayHit ) )
										{
											effectPosition.Set( rayHit.point.x, rayHit.point.y );
										}
										if ( effectPosition.x != Mathf.Infinity )
										{
											AddDamageEffect( effectPosition, (Define.WeaponType)( -1 ), f_skillWeaponSprites[i] );
											if ( !string.IsNullOrEmpty( f_weaponInfo.targetDamageSoundName ) )
											{
												sound.effect.PlayOneShot( f_weaponInfo.targetDamageSoundName, 0, 1.0f, 1.0f, 0.0f );
											}
										}
									}
								}
							}
						}
						else
						{
							// Weapons no longer shot are counted as done and hidden.
							finishedCount++;
							f_skillWeaponSprites[i].Hide();
						}
					}
				}
				
				// A Short thrower whose rigidbody is not kinematic gets AddForceWall every tick.
				if ( f_attackType == Define.AttackType.Short && !f_rigidbody.isKinematic )
				{
					AddForceWall();
				}
				if ( finishedCount == f_skillWeaponSprites.Length )
				{
					// Once all weapons are done, non-Short attacks always finish. A Short attack
					// finishes when the body is hidden, or when it is kinematic and its weapon
					// motion has stopped.
					if ( ( f_attackType == Define.AttackType.Short && f_rigidbody.isKinematic && !IsMotioning( f_weaponInfo.motionType ) ) || ( f_attackType != Define.AttackType.Short || !IsShown() ) )
					{
						f_skillFinished = true;
						// The position is re-synced from the sprite while keeping the initial z.
						f_playable = false;
						Vector3			position		= f_sprite.GetPosition();
						SetPosition( position.x, position.y, f_initPosition.z );
						f_effectSprites[0].SetAlpha( 1.0f );
						f_effectSprites[0].Hide();
						if ( !f_helper )
						{
							// The shadow is restored only when it was scaled to zero.
							if ( f_shadowSprite.GetScale().x == 0 )
							{
								f_shadowSprite.MoveScale( 1.0f, 1.0f, 1.0f, BaseCharacter.SHADOW_TIME_SCALE );
							}
						}
					}
				}
			}
		}

		// 剣を抜く.
		private void PlaySwordDrawing( int time )
		{
			// Helpers fire the effect at tick 9. Their squat at tick 2 and 250-unit slide at tick
			// 4 lead up to it; non-helpers fire at tick 0.
			int	effectTime	= f_helper ? 9 : 0;
			if ( time == 0 )
			{
				PausePhysics( true );
				DisablePhysics();
				ResumeMotion();
				f_positionCalculated = false;
				f_tempActiveSkillEnabled = false;
				// Cleared so each use starts with an empty list.
				f_damageObjects.Clear();
			
				if ( f_helper )
				{
					DisableCollider();
					PlayMotion( BaseCharacter.MotionType.Idle, true );
				}
			}
			if ( f_helper )
			{
				if ( time == ( effectTime- 7 ) )
				{
					PlayMotion( BaseCharacter.MotionType.Squat );
				}
				if ( time == ( effectTime- 5 ) )
				{
					Vector3			position		= f_sprite.GetPosition();
					f_sprite.MovePosition( position.x + 250, position.y, position.z, 8 );
				}
			}
			if ( time == effectTime )
			{
				PlayMotion( f_weaponInfo.motionType, false );
				f_skillEffectSprites = new AnimationSprite[1];
				f_skillEffectSprites[0] = graphic.AddSprite( typeof( AnimationSprite ), this ) as AnimationSprite;
				SetSkillEffectSprite( 0, Data.GetActiveSkillInfo( f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open" );
				Vector3			position		= GetPosition();
				// The effect is placed at the character with z reduced by 1.
				f_skillEffectSprites[0].SetPosition( position.x, position.y, position.z - 1 );
				if ( f_helper )
				{
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT );
					f_skillEffectSprites[0].SetRotation( 0, 0, 0 );
					f_skillEffectSprites[0].SetScale( f_sprite.transform.lossyScale );
					f_helperAttacked = true;
					AddHelperDamageEffect( 0, 0 );
					sound.effect.PlayOneShot( GetDamageSoundName(), 0, 1.0f, 1.0f, 0.0f );
				}
				else
				{
					// The saved camera state is restored once the motion and effect have ended.
					MoveStageCamera( GetPosition(), Work.game.GetStage().GetSaveMagnification(), 0, Mathf.InterpolationMode.Linear, true );
					Work.game.GetStage().SaveCamera();
					Work.game.GetStage().SetIgnoreMoveScale();
					FocusStageCamera( GetPosition(), 0, 1.0f, false );
				
					Vector3			rangePosition	= GetPosition();
					// The damage box starts half a collider width left and one collider height up,
					// and is 5 collider widths wide scaled by range. Width 100 at range 1 gives
					// 500.
					rangePosition.x -= f_info.colliderWidth * 0.5f;
					rangePosition.y += f_info.colliderHeight;
					DamageRange( rangePosition, f_info.colliderWidth * 5.0f * f_attackRange.value, f_info.colliderHeight, f_rigidbody.gameObject, f_halfCollideSize.y * 0.25f, AttackDirection.Horizontal, true, true );
					f_skillAttacked = false;
				}
			}
			else if ( time > effectTime )
			{
				// Waits for both the weapon motion and the effect animation to end. The phase flag
				// makes the restore-and-delete step run once.
				if ( !f_tempActiveSkillEnabled )
				{
					if ( !IsMotioning( f_weaponInfo.motionType ) && !f_skillEffectSprites[0].IsAnimating() )
					{
						f_tempActiveSkillEnabled = true;
						if ( !f_helper )
						{
							Work.game.GetStage().ReturnCamera( 0, Mathf.InterpolationMode.Linear );
							Work.game.GetStage().ResetIgnoreMoveScale();
							FocusStageCamera( GetPosition(), 0, 0.0f, true );
							EnablePhysics();
							ResumePhysics();
							CheckCollide();
						}
						DeleteSkillEffectSprite();
					}
				}
				else
				{
					// After that, the camera follows the character until physics stops or the body
					// is hidden, which ends the skill.
					if ( !f_helper )
					{
						FocusStageCamera( GetPosition(), 0, 0.0f, true );
					}
					if ( !IsPhysics() || !IsShown() )
					{
						f_skillFinished = true;
						f_effectSprites[0].SetAlpha( 1.0f );
						f_effectSprites[0].Hide();
						// The shadow is restored only for non-helpers whose shadow is at zero
						// scale.
						if ( f_shadowSprite.GetScale().x == 0 && !f_helper )
						{
							f_shadowSprite.MoveScale( 1.0f, 1.0f, 1.0f, BaseCharacter.SHADOW_TIME_SCALE );
						}
					}
				}
			}
		}
	}
}
