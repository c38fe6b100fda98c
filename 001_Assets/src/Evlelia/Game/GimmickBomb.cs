/*
 * Runs a bomb gimmick that a character sets off by touch and that explodes once activated. Contact
 * while waiting disables the bomb's trigger and plays its open animation without changing phase.
 * Activate starts the ignition phase, which plays the close animation and moves on once the
 * animator is idle. The explode phase damages everything found by a grid of raycasts, hides the
 * bomb and shows an explosion sprite. When that sprite's open animation ends, it removes the
 * sprite, marks the gimmick used and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public class GimmickBomb :  GimmickObject
	{
		private const int OBJECT_BOMB = 0;
		private const int OBJECT_NUM = 1;

		private const int PHASE_IGNITION = 0;
		private const int PHASE_EXPLODE = 1;

		private AnimationSprite f_effectSprite;

		/// <summary>
		/// Takes only the first child named "1", because the loop breaks there. Its rigidbody is
		/// made kinematic and locked in z and rotation, and its trigger collider is stretched to a
		/// depth of 10.
		/// </summary>
		protected override void CreateObjectInfo()
		{
			f_objects = new GameObject[OBJECT_NUM];
			for (int i = 0; i < gameObject.transform.childCount; ++i)
			{
				Transform child = gameObject.transform.GetChild(i);
				if (child.gameObject.name == "1")
				{
					child.gameObject.rigidbody.isKinematic = true;
					child.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
					child.gameObject.collider.isTrigger = true;
					AddCollisionEvent(child.gameObject);

					Vector3 s = child.localScale;
					s.z = 10f;
					child.localScale = s;

					child.gameObject.name = GIMMICK_NAME_TRIGGER + "bomb";
					f_objects[OBJECT_BOMB] = child.gameObject;
					break;
				}
			}
			f_focusSprite.SetParentGameObject(f_objects[OBJECT_BOMB]);
			f_focusSprite.SetPosition(0f, 0f, 0f);

			// The explosion sprite is created hidden up front; it is configured and shown only
			// when the bomb explodes.
			f_effectSprite = graphic.AddSprite(typeof(AnimationSprite), Work.game.GetStage().GetStageConstruct()) as AnimationSprite;
			f_effectSprite.Hide();

            f_mainAnimator = gameObject.GetComponent<Animator>();
		}
		
		public override void OnUpdate()
		{
			int phase = GetPhase();
			switch (phase)
			{
			case PHASE_IGNITION:
				_Ignition();
				break;
			case PHASE_EXPLODE:
				_Explode();
				break;
			}
		}
		
		private void _Ignition()
		{
			if (GetPhaseTime() == 0)
			{
				f_activated = false;
				
				f_mainAnimator.Play(Animator.StringToHash("Close"));
				
				SetPhaseTime(1);
			}
			else if (GetPhaseTime() > 5)
			{
                AnimatorStateInfo currentState = f_mainAnimator.GetCurrentAnimatorStateInfo(0);
                // Treats a zero state hash or the idle hash as the end of the close animation.
                // This check starts only after phase time passes 5.
                if ((currentState.nameHash == 0) || (currentState.nameHash == Menu.ANIMATION_IDLE_HASH))
				{
					SetPhase(PHASE_EXPLODE);
				}
			}
		}
		
		private void _Explode()
		{
			if (GetPhaseTime() == 0)
			{
				sound.effect.PlayOneShot(Constant.SE_EXPLOSION);
												
				f_objects[OBJECT_BOMB].collider.enabled = true;
				f_objects[OBJECT_BOMB].name = GimmickObject.GIMMICK_NAME_ATTACK + "bomb";

				// This path must match the one returned by GetLoadPrefabNames.
				f_effectSprite.SetData("AnimPrefabs/game/eff_damage_explode1");
				f_effectSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				f_effectSprite.SetParentGameObject(gameObject);
				f_effectSprite.SetPosition(0f, 0f, -10);
				f_effectSprite.Show();
				f_effectSprite.PlayAnimation("Open");

				// Sweeps 18 rows, 50 apart, from 150 below the bomb up to 700 above it. Each row
				// casts 900 units rightward from bomb x minus 450, then leftward from bomb x plus
				// 450. Example: a bomb at (0, 0) is covered from x -450 to 450 at y -150, -100,
				// ..., 700. An object is recorded only when Damage returns true, so an object that
				// was not damaged can be tried again on a later row. outMinDistance is shared
				// across the whole sweep.
				List<GameObject> hitObject = new List<GameObject>();
				Vector3 pos = f_objects[OBJECT_BOMB].transform.position;
				Vector2 outMinDistance = new Vector2(Mathf.Infinity, Mathf.Infinity);
				float radius = 900f;
				pos.x -= radius / 2f;
				pos.y -= 150f;
				pos.z = -10f;
				for (int i = 0; i < 18; ++i)
				{
					RaycastHit[] raycastHit = Physics.RaycastAll(pos, Vector3.right, radius);
					for (int j = 0; j < raycastHit.Length; ++j)
					{
						if (!hitObject.Contains(raycastHit[j].collider.gameObject))
						{
							if (Damage(raycastHit[j], f_objects[OBJECT_BOMB], ref outMinDistance))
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
							if (Damage(raycastHit[j], f_objects[OBJECT_BOMB], ref outMinDistance))
							{
								hitObject.Add(raycastHit[j].collider.gameObject);
							}
						}
					}
					pos.x -= radius;
					pos.y += 50f;
				}
				
				// The bomb body is hidden right after the sweep, while the explosion sprite keeps
				// playing.
				f_objects[OBJECT_BOMB].SetActive(false);

				SetPhaseTime(1);
			}
			else if (GetPhaseTime() > 10)
			{
				// Cleanup waits until phase time passes 10 and the sprite's open animation has
				// stopped. The sprite is removed before the gimmick is deactivated.
				if (!f_effectSprite.IsAnimating(Menu.ANIMATION_OPEN_HASH))
				{
					f_used.value = true;
					graphic.RemoveSprite(f_effectSprite);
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
						PlayDamageSE();
						
						f_objects[OBJECT_BOMB].collider.enabled = false;
						
						f_mainAnimator.Play(Animator.StringToHash("Open"));
						
						f_activated = true;
						
						// A null param counts as true; a non-null param must be a boxed bool, or
						// the cast throws.
						if (param == null || (bool)param)
						{
							AddDamageEffect(collideObject, f_objects[OBJECT_BOMB], null);
						}
					}
				}
			}
		}
		
		public override void Activate()
		{
			SetPhase(PHASE_IGNITION);
		}
		
		public override Vector3 GetPosition()
		{
			return f_objects[OBJECT_BOMB].transform.position;
		}

		/// <summary>
		/// Lists the explosion prefab that _Explode passes to SetData.
		/// </summary>
		public override string[] GetLoadPrefabNames()
		{
			return new string[]{"AnimPrefabs/game/eff_damage_explode1"};
		}

		public override void ResetTrigger()
		{
			base.ResetTrigger();
			
			f_objects[OBJECT_BOMB].collider.isTrigger = true;
		}
		
		public override bool IsExplode()
		{
			return true;
		}
	}
}
