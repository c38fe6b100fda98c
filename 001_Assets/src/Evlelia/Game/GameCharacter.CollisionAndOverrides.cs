/*
 * Handles a game character's collision responses and its overrides of the base character's combat,
 * hit-point gauge and positioning behavior. OnCollideBegin and OnColliding branch on the current
 * phase and on the name of the touched object. Contacts in PHASE_NONE can damage the character
 * through OnCollideObject or knock it back. In moving phases it bounces off targets (BoundTarget,
 * using RaycastDirection and BoundVelocity), walls (BoundWall) and the ceiling, or settles on
 * ground and stands through DisablePhysics. Fields such as f_collideTime, f_lastPosition,
 * f_damageObjects and f_boundVelocity carry state between these per-contact calls, and several
 * damage getters read the same phase value, so a phase change also changes damage figures.
 */
using UnityEngine;

namespace Evlelia
{
	public partial class GameCharacter : BaseCharacter
	{
		/// <summary>
		/// Runs when a contact starts and does nothing in skill mode. Resetting f_collideTime
		/// restarts the frame counter that OnColliding uses for each new contact.
		/// </summary>
		void OnCollideBegin(Collider collider, string colliderName)
		{
			if (!f_skillMode)
			{
				f_collideTime = 0;
				// gimmickOnly is true for every listed phase except PHASE_NONE, which limits the
				// damage check to attack-gimmick names.
				if (GetPhase() == PHASE_NONE ||
					GetPhase() == PHASE_FLY ||
					GetPhase() == PHASE_ATTACK ||
					GetPhase() == PHASE_SHOT ||
					GetPhase() == PHASE_BOUND ||
					GetPhase() == PHASE_SKILL_DO)
				{
					OnCollideObject(collider.gameObject, (GetPhase() != PHASE_NONE));
				}
				
				if (GetPhase() != PHASE_NONE)
				{
					if (collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME) ||
						collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER))
					{
						// Any executing skill blocks the bounce except Grenade and Smash. A
						// defeated enemy is skipped, while an object for which the enemy lookup
						// returns null, such as a trigger gimmick, still bounces.
						if (GetPhase() != PHASE_SKILL_DO || f_skillInfo.activeSkill == Define.ActiveSkill.Grenade || f_skillInfo.activeSkill == Define.ActiveSkill.Smash)
						{
							Enemy	enemy	= SearchBaseCharacter(collider.gameObject, Enemy.PREFIX_NAME, false) as Enemy;
							if ((enemy == null) || (enemy != null && !enemy.IsDefeat()))
							{
								BoundTarget(collider.gameObject);
							}

						}
					}
					else if ((collider.gameObject.name == StageConstruct.WALL_START_NAME && f_rigidbody.velocity.x < 0.0f ||
							  collider.gameObject.name == StageConstruct.WALL_END_NAME && f_rigidbody.velocity.x > 0.0f))
					{
						// Reached only when moving into a wall: the start wall with x velocity
						// below zero or the end wall with x velocity above zero. Moving away from
						// a wall falls through to the later branches.
						BoundWall();
					}
					else if (collider.gameObject.name == StageConstruct.CEILING_NAME)
					{
						// The ceiling ends any skill and plays its effect. If the character is
						// still rising as a trigger, it becomes solid and its vertical velocity is
						// mirrored, e.g. y = 120 becomes -120, so it heads back down.
						DisableSkill();
						f_ceilingEffectManager.Play(GetPosition(), f_rigidbody.gameObject);
						if (f_rigidbody.velocity.y > 0.0f && IsTrigger())
						{
							SetTrigger(false);
							Vector3	velocity	= f_rigidbody.velocity;
							velocity.y			*= -1.0f;
							f_rigidbody.velocity = velocity;
						}
					}
					else if (f_rigidbody.velocity.y < 1.0f)
					{
						// Landing checks run only when y velocity is below 1. A solid stand stops
						// the character if it is above the stand's top side, or no GimmickStand is
						// found, and CheckGimmick or CheckGround passes.
						if (collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND) && !collider.isTrigger && !f_rigidbody.isKinematic)
						{
							GimmickStand	stand	= collider.gameObject.GetComponent<GimmickStand>();
							// The GimmickStand component is looked up on the collider's own object
							// first, then on its parent.
							if (stand == null)
							{
								stand			= collider.gameObject.transform.parent.GetComponent<GimmickStand>();
							}
							if ((stand == null) || (stand != null && stand.IsTopSideOver(GetPosition().y)))
							{
								if (CheckGimmick(collider) || CheckGround())
								{
									DisablePhysics();
								}
							}
						}
						
						// While flying, touching ground (a name ending in the ground name) or the
						// top of a stand ends the skill. Map gimmicks are checked in both cases.
						if (GetPhase() == PHASE_FLY)
						{
							if (collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
							{
								DisableSkill();
							}
							else if (collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
							{
								GimmickStand	stand	= collider.gameObject.GetComponent<GimmickStand>();
								if (stand == null)
								{
									stand			= collider.gameObject.transform.parent.GetComponent<GimmickStand>();
								}
								if (stand != null)
								{
									if (stand.IsTopSideOver(GetPosition().y))
									{
										DisableSkill();
									}
								}
							}
							
							CheckMapGimmick(collider.gameObject);
						}
					}
					else
					{
						// Contacts while rising, with anything not handled above, still run the
						// map gimmick check.
						CheckMapGimmick(collider.gameObject);
					}
					
					// A trigger-mode character touching ground with physics on becomes solid only
					// once its left edge is more than 50 units right of the start wall's inner
					// face (wall x plus half the wall scale). Example: wall x 0 and wall scale x
					// 20 give a face at 10, so the left edge must exceed 60.
					if (IsTrigger() && IsPhysics() && collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
					{
						Vector3	wallPosition	= Work.game.GetStage().GetStageConstruct().GetWallPosition(StageConstruct.WALL_START_NAME);
						wallPosition.x			+= StageConstruct.WALL_OBJECT_SCALE.x * 0.5f;
						if (wallPosition.x + 50.0f < GetPosition().x - f_halfCollideSize.x)
						{
							SetTrigger(false);;
						}
					}
				}
				else
				{
					// In PHASE_NONE the contact knocks the character back when CanBounded allows
					// it.
					if (CanBounded())
					{
						Bound(collider.gameObject);
					}
				}
			}
		}
		
		/// <summary>
		/// Overload that ignores param and hitObject and runs the full check with enemies included.
		/// </summary>
		private void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
		{
			OnCollideObject(collideObject, false);
		}
		
		/// <summary>
		/// Applies damage to this character from an enemy attack or an attack gimmick. It acts only
		/// in PHASE_NONE and only when ExistsAttackObject does not already list the object.
		/// </summary>
		private void OnCollideObject(GameObject collideObject, bool gimmickOnly)
		{
			if (!f_skillMode)
			{
				if ((!gimmickOnly && collideObject.name.StartsWith(Enemy.PREFIX_NAME)) ||
					collideObject.name.StartsWith(GimmickObject.GIMMICK_NAME_ATTACK))
				{
					if (GetPhase() == PHASE_NONE && !ExistsAttackObject(collideObject))
					{
						BaseCharacter	baseCharacter	= SearchBaseCharacter(collideObject, Enemy.PREFIX_NAME, true);
						if (baseCharacter != null)
						{
							if (baseCharacter.IsAttack())
							{
								// A multi-hit skill attack, with its count from
								// GetNumOfSkillAttack, is processed once per hit. Each hit first
								// uses up a pending damage-invalid count, otherwise rolls
								// CheckDamageInvalid, and only then deals damage.
								int	loop	= baseCharacter.GetNumOfSkillAttack();
								// Infinity means no effect point. The check below treats a finite
								// x as a point passed back through the ref argument, and the value
								// is reset before each hit.
								Vector2	animationSpritePoint	= new Vector2(Mathf.Infinity, Mathf.Infinity);
								for (int num = 0; num < loop; num++)
								{
									if (GetDamageInvalidCount() <= 0)
									{
										if (CheckDamageInvalid())
										{
											SubDamageInvalidCount(collideObject, false);
										}
										else
										{
											animationSpritePoint.Set(Mathf.Infinity, Mathf.Infinity);
											bool	critical	= false;
											// Hits are staggered by num * DELAY_TIME_DAMAGE_POINT.
											// The last argument is -1 for a single hit and the hit
											// index otherwise, e.g. a 3-hit attack passes 0, 1, 2
											// with delays of 0, 1 and 2 times the constant.
											Damage(CalcDamage(baseCharacter.GetAttribute(),
															  baseCharacter.GetAttackPointOfDefault(),
															  baseCharacter.GetCriticalProbability(),
															  baseCharacter.GetSkillPower(),
															  baseCharacter.GetAttackPointMagnification(),
															  ref critical,
															  baseCharacter.GetPassiveSkillTargetTypeInfos()),
												   collideObject,
												   f_rigidbody.gameObject.transform.position,
												   collideObject.transform.position,
												   critical,
												   baseCharacter.IsSkill(),
												   ref animationSpritePoint,
												   baseCharacter.GetDamageSoundName(critical),
												   num * DELAY_TIME_DAMAGE_POINT,
												   (loop == 1 ? -1 : num));
											if (animationSpritePoint.x != Mathf.Infinity)
											{
												baseCharacter.AddDamageEffect(animationSpritePoint);
											}
											// The weapon sprite that struck is given this
											// character's collider.
											GameWeaponSprite	weaponSprite	= SearchWeaponSprite(collideObject);
											if (weaponSprite != null)
											{
												weaponSprite.SetHitCollider(f_rigidbody.collider);
											}
											
											// For every hit but the last, all entries for this
											// object are removed from f_attackObjects. Only after
											// the final hit can an entry remain for the
											// ExistsAttackObject check above.
											if (loop > 1 && num < loop - 1)
											{
												f_attackObjects.RemoveAll(delegate(GameObject obj) {
													return obj == collideObject;
												});
											}
										}
									}
									else
									{
										SubDamageInvalidCount(collideObject);
									}
								}
							}
						}
						else if (!collideObject.name.StartsWith(Enemy.PREFIX_NAME))
						{
							// Only attack gimmicks reach here, because the character lookup
							// returned null and the name is not an enemy name.
							GimmickObject	gimmickObject	= SearchGimmickObject(collideObject);
							if (gimmickObject != null)
							{
								// If any of the gimmick's attack objects is already recorded, the
								// whole contact is ignored.
								int	loop	= gimmickObject.GetNumOfAttackObject();
								for (int num = 0; num < loop; num++)
								{
									GameObject	attackObject	= gimmickObject.GetAttackObject(num);
									if (attackObject != null && ExistsAttackObject(attackObject))
									{
										return;
									}
								}
								
								if (GetDamageInvalidCount() <= 0)
								{
									if (CheckDamageInvalid())
									{
										SubDamageInvalidCount(collideObject, false);
									}
									else
									{
										GimmickInfo	info	= gimmickObject.GetInfo();
										int			damage	= 0;
										// Without a GimmickInfo a fixed 10 damage is used,
										// otherwise the info's characterDamagePoint. The hit is
										// passed as non-critical and non-skill, with a fixed
										// sound.
										if (info == null)
										{
											damage			= 10;
										}
										else
										{
											damage			= info.characterDamagePoint;
										}
										Vector2	animationSpritePoint	= new Vector2(Mathf.Infinity, Mathf.Infinity);
										Damage(damage,
											   collideObject,
											   f_rigidbody.gameObject.transform.position,
											   collideObject.transform.position,
											   false,
											   false,
											   ref animationSpritePoint,
											   Constant.SE_DAMAGE2);
										if (animationSpritePoint.x != Mathf.Infinity)
										{
											AddDamageEffect(animationSpritePoint, Define.WeaponType.Gimmick);
										}
									}
								}
								else
								{
									SubDamageInvalidCount(collideObject);
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Runs on each frame of an ongoing contact. In PHASE_NONE it repeats the knock-back check.
		/// Otherwise, with a non-kinematic rigidbody, it handles enemy bounces, settling on ground
		/// or stands, and wall bounces.
		/// </summary>
		void OnColliding(Collider collider, string colliderName)
		{
			if (!f_skillMode)
			{
				if (GetPhase() == PHASE_NONE)
				{
					if (CanBounded())
					{
						Bound(collider.gameObject);
					}
				}
				else if (f_rigidbody != null && !f_rigidbody.isKinematic)
				{
					if (collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME) ||
						collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER))
					{
						// Unlike OnCollideBegin, no skill type is exempt here, so any executing
						// skill suppresses the bounce.
						if (GetPhase() != PHASE_SKILL_DO)
						{
							Enemy	enemy	= SearchBaseCharacter(collider.gameObject, Enemy.PREFIX_NAME, false) as Enemy;
							if ((enemy == null) || (enemy != null && !enemy.IsDefeat()))
							{
								BoundTarget(collider.gameObject);
							}
						}
					}
					else if (collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME) ||
							 collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
					{
						// Starts the Squat motion and records f_lastGroundPosition. This needs a
						// solid collider, no upward velocity, no weapon motion running and a phase
						// other than attack.
						if (GetCurrentMotionType() != MotionType.Squat)
						{
							Vector3	velocity	= f_rigidbody.velocity;
							if (velocity.y <= 0.0f && !collider.isTrigger)
							{
								if (f_weaponInfo == null ||
									f_weaponInfo != null && !IsMotioning(f_weaponInfo.motionType))
								{
									if (GetPhase() != PHASE_ATTACK)
									{
										f_lastGroundPosition	= f_rigidbody.transform.position;
										PlayMotion(MotionType.Squat, false);
									}
								}
							}
						}
						
						// Settling is skipped while Time.timeScale is zero. decel is the distance
						// moved since f_lastPosition. The first frame of each contact is skipped
						// because the post-increment compares the old value 0.
						if (Time.timeScale > 0.0f)
						{
							float	decel	= Mathf.Abs(Vector3.Distance(f_lastPosition, GetPosition()));
							if (f_collideTime++ > 0)
							{
								// Settling is considered once the speed truncates to 55 or less,
								// or the character moved under one unit this frame. For example, a
								// speed of 55.9 truncates to 55 and qualifies.
								if ((int)Mathf.Abs(f_rigidbody.velocity.magnitude) <= 55 || decel < 1.0f)
								{
									// f gates the settle step. On a stand it starts false and the
									// character is made solid. A trigger stand collider is then
									// made solid, with speed cut to 30 percent, only when the
									// character is above its top side or no GimmickStand exists.
									bool	f	= true;
									if (collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
									{
										f	= false;
										
										SetTrigger(false);
										if (collider.isTrigger)
										{
											GimmickStand	stand	= collider.gameObject.GetComponent<GimmickStand>();
											if (stand == null)
											{
												stand			= collider.gameObject.transform.parent.GetComponent<GimmickStand>();
											}
											if ((stand == null) || (stand != null && stand.IsTopSideOver(GetPosition().y)))
											{
												collider.isTrigger		= false;
												f_rigidbody.velocity	*= 0.3f;
												f						= true;
											}
										}
										else
										{
											f						= true;
										}
									}
									
									if (f)
									{
										// Past the start-wall margin, or while bouncing, the
										// character stops once CheckGround passes or it has barely
										// moved for more than 70 contact frames. If its left edge
										// is at or inside the wall's face and x velocity is under
										// 1, it is pushed out and stopped.
										Vector3	wallPosition	= Work.game.GetStage().GetStageConstruct().GetWallPosition(StageConstruct.WALL_START_NAME);
										wallPosition.x			+= StageConstruct.WALL_OBJECT_SCALE.x * 0.5f;
										if (wallPosition.x + 50.0f < GetPosition().x - f_halfCollideSize.x ||
											(GetPhase() == PHASE_BOUND))
										{
											if (CheckGround() || (decel < 1.0f && f_collideTime > 70))
											{
												DisablePhysics();
											}
										}
										else if (wallPosition.x >= GetPosition().x - f_halfCollideSize.x)
										{
											if (f_rigidbody.velocity.x < 1.0f)
											{
												Vector3	position				= f_rigidbody.transform.localPosition;
												// Puts the left edge on the wall face, corrected by
												// the sprite offset, e.g. face 10, half width 16 and
												// sprite offset 4 give x = 22.
												position.x				= wallPosition.x + f_halfCollideSize.x - GetPositionOfSprite().x;
												f_rigidbody.transform.localPosition	= position;
												
												DisablePhysics();
											}
										}
									}
									
									// The gimmick check runs on every slow contact frame whatever
									// f ended up as.
									CheckGimmick(collider);
								}
							}
						}
					}
					else if ((collider.gameObject.name == StageConstruct.WALL_START_NAME && f_rigidbody.velocity.x < 0.0f ||
							  collider.gameObject.name == StageConstruct.WALL_END_NAME && f_rigidbody.velocity.x > 0.0f))
					{
						// Same directional wall rule as in OnCollideBegin.
						BoundWall();
					}
				}
			}
		}
		
		/// <summary>
		/// Caps healing at the maximum after the base adds it. Passing moved = false makes this
		/// class's gauge override skip its rescaling branch.
		/// </summary>
		protected override void AddHitPoint(int hitPoint)
		{
			base.AddHitPoint(hitPoint);
			if (f_hitPoint > GetHitPointMax())
			{
				f_hitPoint	= GetHitPointMax();
			}
			ReflectHitPointGauge(false);
		}
		
		/// <summary>
		/// Records where the gauge was placed so IsNeedHitPointGaugeUpdatePosition can detect
		/// movement. The gauge stays hidden while idle and not shot.
		/// </summary>
		public override void UpdateHitPointGaugePosition()
		{
			base.UpdateHitPointGaugePosition();
			f_lastHitPointGaugePosition	= GetPosition();
			if (!f_shot && GetPhase() == PHASE_NONE)
			{
				f_hitPointSprite.Hide();
			}
		}
		
		/// <summary>
		/// Requests repositioning when the base does or when the character has moved since the last
		/// placement.
		/// </summary>
		protected override bool IsNeedHitPointGaugeUpdatePosition()
		{
			if (base.IsNeedHitPointGaugeUpdatePosition())
			{
				return true;
			}
			return f_lastHitPointGaugePosition != GetPosition();
		}
		
		/// <summary>
		/// Uses the combination-skill phase when the game allows one for this character's unique
		/// ID.
		/// </summary>
		private int GetSkillPhase()
		{
			if (Work.game.CanCombinationSkillUsed(GetUniqueID()))
			{
				return PHASE_COMBINATION_SKILL_DO;
			}
			return PHASE_SKILL_DO;
		}
		
		/// <summary>
		/// Ends the skill, clamps each velocity axis to the range -400 to 400 and reverses x.
		/// Example: (650, -120) becomes (-400, -120).
		/// </summary>
		private void BoundWall()
		{
			DisableSkill();
			
			Vector3	velocity		= f_rigidbody.velocity;
			if (velocity.x > 400.0f)
			{
				velocity.x			= 400.0f;
			}
			else if (velocity.x < -400.0f)
			{
				velocity.x			= -400.0f;
			}
			if (velocity.y > 400.0f)
			{
				velocity.y			= 400.0f;
			}
			else if (velocity.y < -400.0f)
			{
				velocity.y			= -400.0f;
			}
			velocity.x				= -velocity.x;
			f_rigidbody.velocity	= velocity;
		}
		
		/// <summary>
		/// Bounces off a target and, when damaged is true, hurts an enemy. A running weapon attack
		/// motion is skipped first. The bounce needs physics on and happens once per target,
		/// because f_damageObjects records each target. Returns whether it bounced.
		/// </summary>
		private bool BoundTarget(GameObject targetObject, bool damaged = true)
		{
			if (GetPhase() == PHASE_ATTACK ||
				(GetPhase() == PHASE_SKILL_DO && f_attackType == Define.AttackType.Attack))
			{
				if (IsMotioning(f_weaponInfo.motionType))
				{
					SkipAttackMotion();
				}
			}
			
			if (IsPhysics() && f_damageObjects.Find(delegate(GameObject x) {
				return x == targetObject;
			}) == null)
			{
				DisableSkill();
				
				Direction	direction				= RaycastDirection(targetObject);
				BoundVelocity(direction);
				// The resulting velocity is kept in f_boundVelocity, which GetBoundVelocity
				// returns.
				f_boundVelocity						= f_rigidbody.velocity;
				f_damageObjects.Add(targetObject);
				
				if (damaged)
				{
					Enemy	enemyCharacter	= SearchBaseCharacter(targetObject, Enemy.PREFIX_NAME, true) as Enemy;
					// Fainted enemies take no damage. Otherwise the enemy goes through the same
					// invalid-count, invalid-roll, then damage order, with this character as the
					// attacker.
					if (enemyCharacter != null && !enemyCharacter.IsFainted())
					{
						if (enemyCharacter.GetDamageInvalidCount() <= 0)
						{
							if (enemyCharacter.CheckDamageInvalid())
							{
								enemyCharacter.SubDamageInvalidCount(f_rigidbody.gameObject, false);
							}
							else
							{
								enemyCharacter.Damage(this, f_rigidbody.gameObject);
							}
						}
						else
						{
							enemyCharacter.SubDamageInvalidCount(f_rigidbody.gameObject);
						}
					}
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Decides which side of the target was hit. The x comparison gives a default, and two
		/// casts along the last movement, forward from the current position and backward from the
		/// last position shifted by (-10, -10), replace it with the side of the first hit on
		/// raycastObject. With enemy false, positions come from the other GameCharacter and the
		/// casts look for this character's body.
		/// </summary>
		private Direction RaycastDirection(GameObject targetObject, bool enemy = true)
		{
			Vector3		position			= GetPosition();
			Vector3		lastPosition		= f_lastPosition;
			Vector3		targetPosition		= targetObject.transform.position;
			GameObject	raycastObject		= targetObject;
			if (!enemy)
			{
				GameCharacter	gameCharacter	= SearchBaseCharacter(targetObject, PREFIX_NAME, false) as GameCharacter;
				if (gameCharacter != null)
				{
					position					= gameCharacter.GetPosition();
					lastPosition				= gameCharacter.GetLastPosition();
					targetPosition				= GetPosition();
				}
				raycastObject					= f_rigidbody.gameObject;
			}
			
			Direction	direction				= (position.x < targetPosition.x ? Direction.Right : Direction.Left);
			// Colliders must be enabled for RaycastAll to report them. Both states are saved here
			// and restored before returning.
			bool		characterEnabled		= f_rigidbody.collider.enabled;
			bool		targetEnabled			= targetObject.collider.enabled;
			f_rigidbody.collider.enabled		= true;
			targetObject.collider.enabled		= true;
			// The cast length is the distance travelled since the last position plus 20 units.
			float		distance				= Vector3.Distance(position, lastPosition) + 20.0f;
			float		angle					= Vector3.Angle(position, lastPosition);
			float		baseX					= position.x - lastPosition.x;
			float		baseY					= position.y - lastPosition.y;
			RaycastHit[]	hits				= Physics.RaycastAll(position, (Vector3.right * -Mathf.Cos(angle) * baseX + Vector3.up * Mathf.Sin(angle) * baseY).normalized, distance);
			for (int loop = 0; loop < hits.Length; loop++)
			{
				if (hits[loop].collider.gameObject == raycastObject)
				{
					direction = (hits[loop].point.x < targetPosition.x ? Direction.Right : Direction.Left);
					break;
				}
			}
			
			Vector3		raycastPosition		= lastPosition;
			raycastPosition.x				-= 10.0f;
			raycastPosition.y				-= 10.0f;
			hits							= Physics.RaycastAll(raycastPosition, -(Vector3.right * -Mathf.Cos(angle) * baseX + Vector3.up * Mathf.Sin(angle) * baseY).normalized, distance);
			for (int loop = 0; loop < hits.Length; loop++)
			{
				if (hits[loop].collider.gameObject == raycastObject)
				{
					direction = (hits[loop].point.x < targetPosition.x ? Direction.Right : Direction.Left);
					break;
				}
			}

			if (enemy)
			{
				// A rolling-rock trigger gimmick is given the computed direction.
				if (targetObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER))
				{
					GimmickObject	gimmickObject	= SearchGimmickObject(targetObject);
					if (gimmickObject != null)
					{
						GimmickRollRock	gimmickRollRock	= gimmickObject as GimmickRollRock;
						if (gimmickRollRock != null)
						{
							gimmickRollRock.SetDirection(direction);
						}
					}
				}
			}

			f_rigidbody.collider.enabled		= characterEnabled;
			targetObject.collider.enabled		= targetEnabled;
			return direction;
		}
		
		/// <summary>
		/// Halves the velocity, then sets x to point in direction and y upward, each with a
		/// magnitude clamped to 5 to 400. Example: (-300, -900) halves to (-150, -450), which gives
		/// (150, 400) for Right. Certain tutorial states replace the result with fixed values.
		/// </summary>
		private void BoundVelocity(Direction direction)
		{
			Vector3	velocity	= f_rigidbody.velocity * 0.5f;
			velocity.x			= Mathf.Clamp(Mathf.Abs(velocity.x), 5.0f, 400.0f);
			if (direction == Direction.Left)
			{
				velocity.x		= -velocity.x;
			}
			velocity.y			= Mathf.Clamp(Mathf.Abs(velocity.y), 5.0f, 400.0f);
			
			int	phaseNo			= Work.game.GetTutorialPhaseNo();
			if (Work.serverSaveData.IsPlayableTutorialID(1) && phaseNo == 10 && f_attackOrder != -1)
			{
				velocity.Set(-400.0f, 300.0f, 0.0f);
			}
			else if (Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID(31) && phaseNo == 3)
			{
				velocity.Set(-400.0f, 400.0f, 0.0f);
			}
			f_rigidbody.velocity=velocity;
		}
		
		/// <summary>
		/// The single-ID form only logs an error and creates nothing. Characters are built through
		/// the three-argument overload.
		/// </summary>
		public override void Create(int ID)
		{
			this.DebugError(">>>>>>>>>> Please Set CharaStatus !");
		}
		
		/// <summary>
		/// Stores the unique ID and level, then runs the base creation.
		/// </summary>
		public void Create(int ID, int uniqueID, int level)
		{
			f_uniqueID.value			= uniqueID;
			f_level.value				= level;
			base.Create(ID);
		}

		public override void Show()
		{
			base.Show();
			// Re-applies visible status effects when shown: the regeneration effect and, while
			// berserk turns remain, the effect sprite at index 8.
			if (IsRegeneration())
			{
				PlayRegenerationEffect();
			}
			if (GetBerserkTurn() > 0)
			{
				f_effectSprites[8].PlayAnimation("Open");
			}
		}
		
		public override void Idle()
		{
			base.Idle();
			// Clears f_skillAttacked, which GetSkillPower and AddDamageEffect read.
			f_skillAttacked				= false;
		}
		
		public override void Attack()
		{
			// f_attackOrder = -1 makes CanAttack report false. Play resets it to 0.
			f_attackOrder	= -1;
			SetPhase(PHASE_ATTACK, false);
		}
		
		public override bool CanAttack()
		{
			return !(f_attackOrder == -1);
		}
		
		public override bool IsSkill()
		{
			// True while executing a skill or while f_dpIgnored is set.
			if (GetPhase() == PHASE_SKILL_DO || f_dpIgnored)
			{
				return true;
			}
			return false;
		}
		
		public bool IsDamageEffectPositionCalculation()
		{
			return f_positionCalculated;
		}
		
		public void Chase()
		{
			SetAct();
			if (GetPassiveSkill() == Define.PassiveSkill.Revenge)
			{
				// With the Revenge passive, success is a percentage roll against the second
				// parameter, e.g. 30 succeeds for rolls 0 to 29 out of 0 to 99. Without it, the
				// attack succeeds.
				f_attackSuccess.value	= (Random.Range(0, 100) < GetPassiveSkillParams()[1]);
			}
			else
			{
				f_attackSuccess.value = true;
			}
			SetPhase(PHASE_ATTACK, false);
		}
		
		public int GetAttackOrder()
		{
			return f_attackOrder;
		}
		
		public override void SetPosition(float x, float y, float z)
		{
			// Every position set here is shifted in z by f_layerOffset, which Play computes.
			base.SetPosition(x, y, z + f_layerOffset);
		}
		
		public override AnimationSprite AddDamageEffect(Vector2 point, Define.WeaponType weaponType = (Define.WeaponType)(-1), GameWeaponSprite weaponSprite = null)
		{
			return AddDamageEffect(point, weaponType, weaponSprite, true);
		}
		
		public AnimationSprite AddDamageEffect(Vector2 point, Define.WeaponType weaponType, GameWeaponSprite weaponSprite, bool enemy)
		{
			// Weaponless hits while flying, bouncing or falling, and certain skill states, get the
			// generic shock effect, with the variant chosen by enemy. BlueDeath gets its
			// skill-specific effect, and other cases defer to the base. Created sprites are
			// tracked in f_damageEffects.
			if ((weaponType == (Define.WeaponType)(-1) && (GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND || GetPhase() == PHASE_FALL)) ||
				(GetPhase() == PHASE_SKILL_DO &&
				 (f_skillInfo.activeSkill == Define.ActiveSkill.Hammer ||
				  f_skillInfo.activeSkill == Define.ActiveSkill.BlackDeath ||
				  !f_skillAttacked)
				)
				)
			{
				AnimationSprite	sprite	= graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				sprite.SetData(enemy ? "AnimPrefabs/game/eff_damage_shock1" : "AnimPrefabs/game/eff_damage_shock2");
				sprite.SetRenderTarget(Define.UnityLayer.GameForeground.Int(), true);
				sprite.SetPosition(point.x, point.y, LAYER_DAMAGE_EFFECT);
				sprite.PlayAnimation("Open");
				DamageEffectData	effectData	= new DamageEffectData();
				effectData.animationSprite		= sprite;
				f_damageEffects.Add(effectData);
				return sprite;
			}
			else if (f_skillInfo.activeSkill == Define.ActiveSkill.BlueDeath && IsSkill())
			{
				AnimationSprite	animation	= graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
				animation.SetData("AnimPrefabs/" + Data.GetActiveSkillInfo(f_skillInfo.activeSkill).effectPrefixPaths[1]);
				animation.SetRenderTarget(Define.UnityLayer.GameForeground.Int(), true);
				animation.SetPosition(point.x, point.y, LAYER_DAMAGE_EFFECT);
				animation.PlayAnimation("Open");
				DamageEffectData	effectData	= new DamageEffectData();
				effectData.animationSprite		= animation;
				f_damageEffects.Add(effectData);
				return animation;
			}
			else
			{
				return base.AddDamageEffect(point, weaponType, weaponSprite);
			}
		}
		
		/// <summary>
		/// Places an effect at a preset point from SkillCutin.EffectEntryPositions. size defaults
		/// to the skill's first parameter minus one and is clamped to 0 to 4, while attackCount is
		/// capped at 4. Example: a parameter of 7 gives size 6, which is clamped to 4.
		/// </summary>
		protected void AddHelperDamageEffect(int attackCount, int size = -1)
		{
			if (size == -1)
			{
				size	= f_skillInfo.activeSkillParams[0] - 1;
			}
			if (size >= 5)
			{
				size	= 4;
			}
			if (size < 0)
			{
				size = 0;
			}
			if (attackCount >= 5)
			{
				attackCount	= 4;
			}
			Vector3			position		= SkillCutin.EffectEntryPositions[size][attackCount];
			Vector2			damagePosition	= new Vector2(position.x, position.y);
			AnimationSprite	sprite			= AddDamageEffect(damagePosition);
			// Overrides the render target that AddDamageEffect set, moving the effect to the Game
			// layer.
			sprite.SetRenderTarget(Define.UnityLayer.Game.Int(), true);
		}
		
		public override int GetAttackPoint()
		{
			int	attackPoint	= GetAttackPointOfDefault();
			// Applies the magnification as a percentage, e.g. 120 with 50 gives 120 * 1.5 = 180,
			// truncated toward zero.
			return (int)(attackPoint * (1.0f + GetAttackPointMagnification() / 100.0f));
		}
		
		public override int GetAttackPointOfDefault()
		{
			int	attackPoint	= f_attackPoint;
			// Halved with integer division while flying, bouncing or falling, e.g. 75 becomes 37.
			if (GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND || GetPhase() == PHASE_FALL)
			{
				attackPoint	/= 2;
			}
			return attackPoint;
		}
		
		public void SetEventAttackPointMagnification(int eventAttackMagnification)
		{
			f_eventAttackPointMagnification	= eventAttackMagnification;
		}
		
		public int GetEventAttackPointMagnification()
		{
			return f_eventAttackPointMagnification;
		}
		
		public override float GetSkillPower()
		{
			// Skill power counts only in the skill, attack or shot phases, and only once
			// f_skillAttacked is set.
			if (GetPhase() == PHASE_SKILL_DO ||
				GetPhase() == PHASE_ATTACK ||
				GetPhase() == PHASE_SHOT)
			{
				if (f_skillInfo.activeSkill != Define.ActiveSkill.NONE && f_skillAttacked)
				{
					return Data.GetActiveSkillInfo(f_skillInfo.activeSkill).power;
				}
			}
			return 0.0f;
		}
		
		public override int GetNumOfSkillAttack()
		{
			if (GetPhase() == PHASE_SKILL_DO)
			{
				// ThunderBlast and BackAttack hit several times, using their first parameter as
				// the count that OnCollideObject loops over.
				if (f_skillInfo.activeSkill == Define.ActiveSkill.ThunderBlast ||
					f_skillInfo.activeSkill == Define.ActiveSkill.BackAttack)
				{
					return f_skillInfo.activeSkillParams[0];
				}
			}
			return 1;
		}
		
		public override Define.ActiveSkill GetActiveSkill()
		{
			return f_skillInfo.activeSkill;
		}
		
		public int GetActiveSkillEffectNumber()
		{
			return f_skillInfo.activeSkillEffectNumber;
		}
		
		public override Define.PassiveSkill GetPassiveSkill()
		{
			return f_info.passiveSkill;
		}
		
		public override CryptArray<CryptInt, int> GetPassiveSkillParams()
		{
			return f_info.passiveSkillParams;
		}
		
		public override float GetAttackPointMagnification()
		{
			// Sums the base, event and berserk percentages, with the berserk part being the
			// passive's second parameter while berserk turns remain. GetAttackPoint divides this
			// sum by 100.
			float	berserkMagnification	= 0.0f;
			if (GetBerserkTurn() > 0)
			{
				berserkMagnification		= f_info.passiveSkillParams[1];
			}
			return f_attackPointMagnification + f_eventAttackPointMagnification + berserkMagnification;
		}
		
		public float GetOriginAttackPointMagnification()
		{
			return f_attackPointMagnification;
		}
		
		public override int GetCriticalProbability(bool force = false)
		{
			// With force set, the base value is returned unchanged. Otherwise the CriticalUp bonus
			// and the character's own critical probability are added.
			if (force)
			{
				return base.GetCriticalProbability(force);
			}
			int	probability	= base.GetCriticalProbability(false);
			if (f_info.passiveSkill == Define.PassiveSkill.CriticalUp)
			{
				probability	+= f_info.passiveSkillParams[0];
			}
			return probability + f_info.criticalProbability;
		}
		
		public override void SubDamageInvalidCount(GameObject attackObject, bool sub = true)
		{
			base.SubDamageInvalidCount(attackObject, sub);
		}
		
		public override int GetRecoveryTurn()
		{
			// Returns -1 when not fainted, otherwise the faint turns plus the info's recovery
			// turns.
			if (IsFainted())
			{
				return f_numFaintTurn + f_info.recoveryTurn;
			}
			return -1;
		}
		
		public override void ReflectHitPointGauge(bool moved = true)
		{
			base.ReflectHitPointGauge(moved);
			// While idle and not shot, the gauge is rescaled to current HP over max, with negative
			// HP counted as 0, and then hidden. Example: 30 of 120 gives a scale of 0.25.
			if (!f_shot && GetPhase() == PHASE_NONE)
			{
				if (moved)
				{
					f_hitPointSprite.CancelMoveScale("foreground");
					float	size		= (float)(f_hitPoint < 0 ? 0 : f_hitPoint) / (float)f_maxHitPoint;
					f_hitPointSprite.SetScale(size, 1.0f, 1.0f, "foreground");
				}
				f_hitPointSprite.Hide();
			}
		}
		
		public override string GetDamageSoundName(bool critical = false)
		{
			// Flying, bouncing or a combination skill use the generic damage sounds. Other phases
			// use the weapon's sounds.
			if (GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND || GetPhase() == PHASE_COMBINATION_SKILL_DO)
			{
				return (critical ? Constant.SE_DAMAGE_CRITICAL : Constant.SE_DAMAGE);
			}
			return (critical ? f_weaponInfo.targetCriticalSoundName : f_weaponInfo.targetDamageSoundName);
		}
		
		public override void SetVelocity(Vector3 velocity)
		{
			SetVelocity(velocity, false);
		}
		
		public void SetVelocity(Vector3 velocity, bool force)
		{
			// Without force, the velocity changes only in the fly, bound, attack or skill phases,
			// and calls in other phases are ignored.
			if (force || (!force && (GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND || GetPhase() == PHASE_ATTACK || GetPhase() == PHASE_SKILL_DO)))
			{
				base.SetVelocity(velocity);
			}
		}
		
		public void SetBoundVelocity(Vector3 velocity)
		{
			SetBoundVelocity(velocity.x, velocity.y, velocity.z);
		}
		
		public void SetBoundVelocity(float x, float y, float z)
		{
			f_boundVelocity.Set(x, y, z);
		}
		
		public Vector3 GetBoundVelocity()
		{
			return f_boundVelocity;
		}
		
		public override Define.WeaponType GetWeaponType()
		{
			return f_info.weaponType;
		}

		/// <summary>
		/// Makes the character playable and sets its z layer offset, e.g. 2 flying and an initial z
		/// of 5 give -17.01, so z becomes -12.01. It then runs to the stage start, or enters
		/// PHASE_RUN in place when already there and idle.
		/// </summary>
		public void Play()
		{
			f_playable						= true;
			f_layerOffset					= -10.0f - Work.game.GetNumOfFly() - 0.01f - f_initPosition.z;
			f_attackOrder					= 0;
			f_sprite.Show();
			StageConstruct	stageConstruct	= Work.game.GetStage().GetStageConstruct();
			Vector3			position		= stageConstruct.GetCharacterInitPosition();
			if (GetPosition().x != position.x || GetPosition().y != position.y || GetPhase() != PHASE_NONE)
			{
				Run(position.x, position.y, f_initPosition.z + f_layerOffset, PLAY_RUN_TIME);
			}
			else
			{
				// (ja)もういる位置へ：倒れたときの飛び先が残っていれば、そこへ走ってしまう
				f_targetPosition.Set(position.x, position.y, f_initPosition.z + f_layerOffset);
				SetPhase(PHASE_RUN, false);
			}
		}
		
		/// <summary>
		/// Marks the character unplayable and unable to attack. Unless it is already jumping, it
		/// jumps home, which is skipped only when it is already at its initial position in
		/// PHASE_RUN.
		/// </summary>
		public void Return()
		{
			f_playable	= false;
			f_attackOrder	= -1;
			if (!IsJump())
			{
				if (GetPosition().x != f_initPosition.x || GetPosition().y != f_initPosition.y || GetPhase() != PHASE_RUN)
				{
					Jump(f_initPosition.x, f_initPosition.y, f_initPosition.z, Direction.Right, RETURN_JUMP_TIME, false, 0);
				}
			}
		}
		
		public void SetInitPosition(Vector3 position)
		{
			SetInitPosition(position.x, position.y, position.z);
		}
		
		public void SetInitPosition(float x, float y, float z)
		{
			f_initPosition.Set(x, y, z);
		}
		
		public void EnableShot()
		{
			f_shotEnabled	= true;
		}
		
		public void DisableShot()
		{
			f_shotEnabled	= false;
		}
		
		public bool IsShot()
		{
			return f_shot;
		}
	}
}
