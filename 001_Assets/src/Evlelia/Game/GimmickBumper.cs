/*
 * Runs a bumper gimmick that knocks physics-driven characters away from it. CreateObjectInfo sets
 * up the child named "1" as a kinematic trigger that raises collision events. OnCollideObject
 * finds the touching character, keeps a per-character record, and on a fresh contact sets its
 * rigidbody velocity away from the bumper, weaker with each repeat. OnFixedUpdate ages each record
 * so continuous contact is not treated as fresh. Each bounce starts the collision phase, which
 * plays the "Open" animation and returns to waiting when the animator is back in Wait.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public class GimmickBumper : GimmickObject
	{
		private const int OBJECT_BUMPER = 0;
		private const int OBJECT_NUM = 1;
		
		private const int PHASE_COLLISION = 0;

		/// <summary>
		/// Contact history per character; entries stay until ResetCollideInfo clears them, so the
		/// weakening carries across separate touches.
		/// </summary>
		private List<CollideInfo> f_collideInfos = new List<CollideInfo>();
						
		public GimmickBumper()
		{
		}

		private static readonly int ANIMATION_WAIT_HASH = Animator.StringToHash("Base Layer.Wait");

		protected override void CreateObjectInfo()
		{			
			f_objects = new GameObject[OBJECT_NUM];

			for (int i = 0; i < gameObject.transform.childCount; ++i)
			{
				Transform parentTransform = gameObject.transform.GetChild(i);
				
				if (parentTransform.gameObject.name == "1")
				{
					// The bumper body is a kinematic trigger locked to the XY plane; it reports
					// touches and does not push through physics.
					parentTransform.gameObject.rigidbody.isKinematic = true;
					parentTransform.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeRotation
																	 | RigidbodyConstraints.FreezePositionZ;
					parentTransform.gameObject.collider.isTrigger = true;
					
					AddCollisionEvent(parentTransform.gameObject);
					
					parentTransform.gameObject.name = GIMMICK_NAME_BUMPER + "circle";
					f_objects[OBJECT_BUMPER] = parentTransform.gameObject;
				}
			}

			f_focusSprite.SetParentGameObject(f_objects[OBJECT_BUMPER]);
			// The focus marker follows the bumper, offset 0.1 toward negative z.
			f_focusSprite.SetPosition(0.0f, 0.0f, -0.1f);

			f_mainAnimator = gameObject.GetComponent<Animator>();
		}

		public override void OnUpdate()
		{
			int phase = GetPhase();
			switch (phase)
			{
			case PHASE_COLLISION:
				_Collision();
				break;
			}
		}

		public override void OnFixedUpdate()
		{
			for (int i = 0; i < f_collideInfos.Count; ++i)
			{
				// Counts fixed steps since last contact, but only while the character's physics
				// runs, so paused time does not make a contact count as fresh.
				if (f_collideInfos[i].gameCharacter.IsPhysics())
				{
					f_collideInfos[i].time++;
				}
			}
		}

		private void _Collision()
		{
			if (GetPhaseTime() == 0)
			{
				f_mainAnimator.Play(Animator.StringToHash("Open"), 0, 0.0f);
				f_objects[OBJECT_BUMPER].collider.isTrigger = true;

				SetPhaseTime(1);
			}
			else if (GetPhaseTime() > 5)
			{
				AnimatorStateInfo stateInfo = f_mainAnimator.GetCurrentAnimatorStateInfo(0);
				// A hash of 0 or the Wait state means the animation has settled, so the bumper
				// goes back to waiting.
				if (stateInfo.nameHash != 0 && stateInfo.nameHash != ANIMATION_WAIT_HASH)
				{
					return;
				}

				SetPhase(PHASE_WAIT);
			}
		}

		protected override void OnCollideBegin(Collider collider, string colliderName)
		{
			OnCollideObject(collider.gameObject, null, null);
		}

		protected override void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
		{
			// Only character bodies react; colliders whose names contain the weapon name and
			// kinematic rigidbodies are ignored.
			if (collideObject.name.StartsWith(GameCharacter.PREFIX_NAME) &&
				collideObject.name.IndexOf(BaseCharacter.WEAPON_NAME) == -1)
			{
				if (collideObject.rigidbody == null ||
					collideObject.rigidbody != null && collideObject.rigidbody.isKinematic == false)
				{
					// The GraphicObject is looked for two levels above the collider object, then
					// four levels above.
					GameObject parent = collideObject.transform.parent.parent.gameObject;
					GraphicObject graphicObject = parent.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;

					if (graphicObject == null)
					{
						parent = collideObject.transform.parent.parent.parent.parent.gameObject;
						graphicObject = parent.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
					}

					if (graphicObject != null)
					{
						GameCharacter chara = graphicObject.GetOwner() as GameCharacter;
						if (chara != null)
						{
							if (chara.IsPhysics())
							{
								bool isNewContact = false;
								CollideInfo collideInfo = f_collideInfos.Find(x => x.gameCharacter == chara);
								if (collideInfo == null)
								{
									isNewContact = true;
									collideInfo = new CollideInfo(chara);
									f_collideInfos.Add(collideInfo);
								}
								else
								{
									// Time above 1 means at least two physics steps without
									// contact, so this touch is new; time 0 or 1 means continuous
									// contact and no bounce.
									if (collideInfo.time > 1)
									{
										isNewContact = true;
									}
									collideInfo.time = 0;
								}

								if (isNewContact)
								{
									// Each bounce weakens the next by 10%: count 0 gives 1.0,
									// count 3 gives 0.7, and at count 10 the factor is 0, so it
									// stops bouncing.
									float effect = 1.0f - (float)collideInfo.count * 0.1f;
									if (effect > 0.0f)
									{
										sound.effect.PlayOneShot(Constant.SE_SPRING, 0);

										float power = chara.GetVelocity().magnitude * 1.5f;
										Vector3 direction = f_objects[OBJECT_BUMPER].transform.position -
															chara.GetCenterPosition();
										float radian = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
										direction.x = Mathf.Sin(radian);
										direction.y = Mathf.Cos(radian);
										direction.z = 0.0f;
										// Power is speed times 1.5, clamped to 600..900: speed 300
										// gives 600, speed 500 gives 750, before the effect
										// factor.
										Vector3 velocity = -direction * Mathf.Clamp(power, 600.0f, 900.0f) * effect;
										if (velocity.x == 0.0f)
										{
											// A zero horizontal part is set to 1, so the velocity
											// always has some x component.
											velocity.x = 1.0f;
										}

										// A paused character briefly has physics enabled and
										// resumed so the new velocity can be set, then is paused
										// and disabled again.
										bool isPause = chara.IsPhysicsPausing();
										if (isPause)
										{
											chara.EnablePhysics();
											chara.ResumePhysics();
										}
										if (collideObject.rigidbody != null)
										{
											collideObject.rigidbody.velocity = velocity;
										}
										if (isPause)
										{
											chara.PausePhysics(true);
											chara.DisablePhysics();
										}

										collideInfo.count++;
										if (GetPhase() != PHASE_COLLISION)
										{
											SetPhase(PHASE_COLLISION);
										}
									}
									else if (chara.GetVelocity().magnitude == 0.0f)
									{
										bool isPause = chara.IsPhysicsPausing();
										if (isPause)
										{
											chara.EnablePhysics();
											chara.ResumePhysics();
										}
										if (f_objects[OBJECT_BUMPER].transform.position.x > collideObject.transform.position.x)
										{
											if (collideObject.rigidbody != null)
											{
												collideObject.rigidbody.velocity = Vector3.left;
											}
										}
										else
										{
											if (collideObject.rigidbody != null)
											{
												collideObject.rigidbody.velocity = Vector3.right;
											}
										}
										if (isPause)
										{
											chara.PausePhysics(true);
											chara.DisablePhysics();
										}
									}
								}
							}
						}
					}
				}
			}
		}

		public override void ResetTrigger()
		{
			base.ResetTrigger();
			// Keeps the bumper a trigger after the base reset.
			f_objects[OBJECT_BUMPER].collider.isTrigger = true;
		}

		public override bool IsActivated()
		{
			return false;
		}

		public override bool IsFixed()
		{
			return true;
		}

		/// <summary>
		/// Clears all contact records, so every character's next touch gets full bounce strength
		/// again.
		/// </summary>
		public void ResetCollideInfo()
		{
			f_collideInfos.Clear();
		}
		
		/// <summary>
		/// Per-character contact state: time counts physics steps since last contact and count is
		/// the number of bounces given.
		/// </summary>
		private class CollideInfo
		{
			public GameCharacter gameCharacter;
			public int time;
			public int count;
			
			public CollideInfo(GameCharacter character)
			{
				gameCharacter = character;
			}
		}
	}
}
