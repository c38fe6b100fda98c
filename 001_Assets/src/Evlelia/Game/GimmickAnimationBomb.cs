/*
 * Runs a bomb gimmick that reacts to a character's touch and later explodes. While the gimmick
 * waits, a character touching the trigger body disables that body and plays the shake animation.
 * The gimmick returns to waiting once the effect child turns itself off. Activate switches to the
 * explode phase, which turns the body into an attack collider and damages everything found by a
 * grid of horizontal raycasts. After the close animation ends, it marks the gimmick used and
 * deactivates it. Each phase does its one-time setup at phase time 0, then sets the time to 1 so
 * the setup does not repeat.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public class GimmickAnimationBomb :  GimmickObject
	{
		private const int OBJECT_BODY = 0;
		private const int OBJECT_EFFECT = 1;
		private const int OBJECT_NUM = 2;

		private const int PHASE_SHAKE = 0;
		private const int PHASE_EXPLODE = 1;

		private AnimationListener f_animationListener;

		/// <summary>
		/// Expects a child named "1" as the body and one named "eff" as the effect, since later
		/// methods index both slots without null checks. The body becomes a trigger collider whose
		/// depth is stretched to 10.
		/// </summary>
		protected override void CreateObjectInfo()
		{
			f_objects = new GameObject[OBJECT_NUM];
			for (int i = 0; i < gameObject.transform.childCount; ++i)
			{
				Transform child = gameObject.transform.GetChild(i);
				if (child.gameObject.name == "1")
				{
					child.gameObject.collider.isTrigger = true;
					AddCollisionEvent(child.gameObject);

					Vector3 s = child.localScale;
					s.z = 10f;
					child.localScale = s;

					child.gameObject.name = GIMMICK_NAME_TRIGGER + "body";
					f_objects[OBJECT_BODY] = child.gameObject;
				}
				else if (child.gameObject.name == "eff")
				{
					f_objects[OBJECT_EFFECT] = child.gameObject;
				}
			}
            // Anchors the focus sprite 50 units above the body, so the body has to be found before
            // this point.
            f_focusSprite.SetParentGameObject(f_objects[OBJECT_BODY]);
			f_focusSprite.SetPosition(0f, 50f, 0f);

			f_mainAnimator = gameObject.GetComponent<Animator>();
			f_animationListener = gameObject.GetComponent<AnimationListener>();

		}
		
		public override void OnUpdate()
		{
			int phase = GetPhase();
			switch (phase)
			{
			case PHASE_SHAKE:
				_Shake();
				break;
			case PHASE_EXPLODE:
				_Explode();
				break;
			}
		}
		
		private void _Shake()
		{
			if (GetPhaseTime() == 0)
			{
				sound.effect.PlayOneShot(Constant.SE_BRUSH);
				
                f_mainAnimator.Play(Animator.StringToHash("Open"));
				
				SetPhaseTime(1);
			}
			else if (GetPhaseTime() > 5)
			{
				// Ends the shake when the effect child has deactivated itself, not after a fixed
				// time.
				if (!f_objects[OBJECT_EFFECT].activeSelf)
				{
					SetPhase(PHASE_WAIT);
				}
			}
		}
		
		private void _Explode()
		{
			if (GetPhaseTime() == 0)
			{
				sound.effect.PlayOneShot(Constant.SE_GUN);
				
				// Cleared while the phase is not PHASE_WAIT, so the collision handler still
				// ignores contacts during the explosion.
				f_activated = false;

				f_objects[OBJECT_BODY].collider.enabled = true;
				f_objects[OBJECT_BODY].name = GimmickObject.GIMMICK_NAME_ATTACK + "bomb";
				
				f_mainAnimator.Play(Animator.StringToHash("Close"));

				// Sweeps 10 horizontal rows, 50 apart, starting at the body's height. Each row
				// casts 800 units rightward from body x minus 400, then back leftward from body x
				// plus 400. Example: a body at (0, 0) is covered from x -400 to 400 at y 0, 50,
				// ..., 450. hitObject stops an object from being damaged twice, but it records an
				// object only when Damage returns true. outMinDistance is shared by every Damage
				// call in the sweep.
				List<GameObject> hitObject = new List<GameObject>();
				Vector3 pos = f_objects[OBJECT_BODY].transform.position;
				Vector2 outMinDistance = new Vector2(Mathf.Infinity, Mathf.Infinity);
				float radius = 800f;
				pos.x -= radius / 2f;
				pos.z = -10f;
				for (int i = 0; i < 10; ++i)
				{
					RaycastHit[] raycastHit = Physics.RaycastAll(pos, Vector3.right, radius);
					for (int j = 0; j < raycastHit.Length; ++j)
					{
						if (!hitObject.Contains(raycastHit[j].collider.gameObject))
						{
							if (Damage(raycastHit[j], f_objects[OBJECT_BODY], ref outMinDistance))
							{
								hitObject.Add(raycastHit[j].collider.gameObject);
							}
						}
					}
					pos.x += radius;
					raycastHit = Physics.RaycastAll(pos, Vector3.left, radius);
					for (int j = 0; j < raycastHit.Length; ++j)
					{
						if (!hitObject.Contains(raycastHit[j].collider.gameObject))
						{
							if (Damage(raycastHit[j], f_objects[OBJECT_BODY], ref outMinDistance))
							{
								hitObject.Add(raycastHit[j].collider.gameObject);
							}
						}
					}
					// Returns to the row's left edge before stepping up, so every row starts at
					// the same x.
					pos.x -= radius;
					pos.y += 50f;
				}
				
				SetPhaseTime(1);
			}
            else if (GetPhaseTime() > 40)
			{
                // Finishes only after phase time passes 40 and the listener reports no animation
                // playing. Then the bomb is marked used, set back to waiting and switched off.
                if (!f_animationListener.IsPlaying())
				{
					f_used.value = true;
					SetPhase(PHASE_WAIT);

                    gameObject.SetActive(false);
				}
			}
		}
		
		protected override void OnCollideBegin(Collider collider, string colliderName)
		{
			OnCollideObject(collider.gameObject, null, null);
		}
		
		protected override void OnCollideObject(GameObject collideObject, System.Object param, GameObject hitObject)
		{
			if (!f_activated)
			{
				if (GetPhase() == PHASE_WAIT)
				{
					if (collideObject.name.StartsWith(GameCharacter.PREFIX_NAME))
					{
						f_objects[OBJECT_BODY].collider.enabled = false;
						f_activated = true;
						
						// A null param counts as true; a non-null param must be a boxed bool, or
						// the cast throws.
						if (param == null || (bool)param)
						{
							AddDamageEffect(collideObject, f_objects[OBJECT_BODY], f_focusSprite.gameObject);
						}
						
						SetPhase(PHASE_SHAKE);									
					}
				}				
			}
		}
		
		public override void Activate()
		{
			SetPhase(PHASE_EXPLODE);	
		}
		
		public override Vector3 GetPosition()
		{
			return f_objects[OBJECT_BODY].transform.position;
		}
		
		public override void ResetTrigger()
		{
			base.ResetTrigger();
			// Restores trigger mode on the body after the base reset.
			f_objects[OBJECT_BODY].collider.isTrigger = true;
		}
		
		public override bool IsExplode()
		{
			return true;
		}
	}
}
