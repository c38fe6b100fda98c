/*
 * Runs a collapsing bridge gimmick. CreateObjectInfo gathers the plate pieces and the two pile
 * groups, records the bridge's outer left and right edges and renames the pieces so collision
 * handlers can read a slot index back from the name. When a character hits a pile while the
 * gimmick is waiting, OnCollideObject marks it activated, spawns a damage effect at the struck
 * piece, closes both pile animators and swaps the plate sprites. Activate enters the fall phase:
 * _Fall uses ResetObjectInfos to reparent characters and enemies on the bridge under it, kills the
 * characters, and drops the bridge below the camera. When the move finishes it hides them,
 * restores their parents and disables the gimmick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	public class GimmickBridge : GimmickObject
	{
		private const int OBJECT_BRIDGE = 0;
		private const int OBJECT_PILE_1 = 1;
		private const int OBJECT_PILE_2 = 2;
		private const int OBJECT_PILE_3 = 3;
		private const int OBJECT_PILE_4 = 4;
		private const int OBJECT_NUM = 5;
		
		private const int ANIMATOR_PILE_1 = 0;
		private const int ANIMATOR_PILE_2 = 1;
		private const int ANIMATOR_NUM = 2;

		private const int PHASE_FALL = 0;

		/// <summary>
		/// Smoke effect shown when the bridge is deep in its fall; it is created hidden and only
		/// made visible at phase time 50.
		/// </summary>
		private AnimationSprite f_effectSprite = null;
		/// <summary>
		/// One SpriteList per plate piece, in child order; ResetObjectInfos uses entry 0 as the
		/// height reference, so at least one plate must exist.
		/// </summary>
		private List<SpriteList> f_plateSpriteList = new List<SpriteList>();
		/// <summary>
		/// Objects carried down with the bridge, each with the parent it had before being
		/// reparented so it can be put back.
		/// </summary>
		private List<ObjectInfo> f_objectInfos = new List<ObjectInfo>();
		private Animator[] f_animators = new Animator[ANIMATOR_NUM];

		/// <summary>
		/// World points at the outer left and right edges of the plate span; x is taken from
		/// collider bounds, y and z from the plate that set the edge.
		/// </summary>
		private Vector3 f_leftPosition = new Vector3();
		private Vector3 f_rightPosition = new Vector3();
		/// <summary>
		/// Slot in f_objects where the damage effect appears; -1 means not chosen yet, so
		/// OnCollideObject picks one itself.
		/// </summary>
		private int f_pileIndex = -1;

		public GimmickBridge()
		{
		}

		protected override void CreateObjectInfo()
		{
			f_objects = new GameObject[OBJECT_NUM];

			// Start the edges at opposite infinities so the first plate always replaces both, and
			// later plates only widen the span.
			f_leftPosition.Set(Mathf.Infinity, 0.0f, 0.0f);
			f_rightPosition.Set(-Mathf.Infinity, 0.0f, 0.0f);

			for (int i = 0; i < gameObject.transform.childCount; ++i)
			{
				Transform parentTransform = gameObject.transform.GetChild(i);
				
				if (parentTransform.gameObject.name == "plate")
				{
					f_objects[OBJECT_BRIDGE] = parentTransform.gameObject;
					foreach (Transform transform in parentTransform)
					{
						AdjustColliderDepth(transform.gameObject);
						// Plates are kinematic and locked to the XY plane, so they move only when
						// the gimmick moves the bridge.
						transform.rigidbody.constraints = RigidbodyConstraints.FreezeRotation
														| RigidbodyConstraints.FreezePositionZ;
						transform.rigidbody.isKinematic = true;
						// Each plate gets a unique name ending in its list index, e.g. the third
						// plate ends in "bridge_2".
						transform.gameObject.name = GIMMICK_NAME_STAND + "bridge_" + f_plateSpriteList.Count;
						f_plateSpriteList.Add(transform.gameObject.GetComponent<SpriteList>());
						
						// Left edge is centre minus half width: a plate at x 120 with extent 40
						// gives 80, kept if smaller than the current edge.
						if (f_leftPosition.x > transform.position.x - transform.collider.bounds.extents.x)
						{
							f_leftPosition.Set(transform.position.x - transform.collider.bounds.extents.x,
											   transform.position.y,
											   transform.position.z);
						}
						if (f_rightPosition.x < transform.position.x + transform.collider.bounds.extents.x)
						{
							f_rightPosition.Set(transform.position.x + transform.collider.bounds.extents.x,
											   transform.position.y,
											   transform.position.z);
						}
					}
				}
				else if (parentTransform.gameObject.name == "pile_l")
				{
					// The animator sits on the pile's first child, whose own children are the
					// hittable pile pieces.
					Transform parentPileTransform = parentTransform.GetChild(0);
					int offsetIndex = 0;
					f_animators[ANIMATOR_PILE_1] = parentPileTransform.gameObject.GetComponent<Animator>();
					f_animators[ANIMATOR_PILE_1].Play(Animator.StringToHash("Wait"), 0, 0.0f);
					foreach (Transform transform in parentPileTransform)
					{
						// Left-pile pieces fill consecutive slots from 1, so two pieces take slots
						// 1 and 2 and leave 3 and 4 for the right pile.
						f_objects[OBJECT_PILE_1 + (offsetIndex++)] = transform.gameObject;						
						AddCollisionEvent(transform.gameObject);
						AdjustColliderDepth(transform.gameObject);
						// The name ends in the slot number, e.g. "pile_2", which OnCollideBegin
						// parses back into f_pileIndex.
						transform.gameObject.name = GIMMICK_NAME_TRIGGER + "pile_" + (OBJECT_PILE_1 + (offsetIndex - 1));
					}
				}
				else if (parentTransform.gameObject.name == "pile_r")
				{
					Transform parentPileTransform = parentTransform.GetChild(0);
					int offsetIndex = 0;
					f_animators[ANIMATOR_PILE_2] = parentPileTransform.gameObject.GetComponent<Animator>();
					f_animators[ANIMATOR_PILE_2].Play(Animator.StringToHash("Wait"), 0, 0.0f);
					foreach (Transform transform in parentPileTransform)
					{
						// Right-pile pieces fill consecutive slots from 3, which the five-slot
						// array and the 1..4 loops in OnCollideObject expect to end at 4.
						f_objects[OBJECT_PILE_3 + (offsetIndex++)] = transform.gameObject;
						AddCollisionEvent(transform.gameObject);
						AdjustColliderDepth(transform.gameObject);
						transform.gameObject.name = GIMMICK_NAME_TRIGGER + "pile_" + (OBJECT_PILE_3 + (offsetIndex - 1));
					}
				}
			}

			f_effectSprite = graphic.AddSprite(typeof(AnimationSprite), Work.game.GetStage().GetStageConstruct()) as AnimationSprite;
			f_effectSprite.Hide();
		}

		public override void OnStart()
		{
			// Focus marker sits at the centre of the plate span: edges at -100 and 300 give x 100.
			f_focusSprite.SetPosition(f_leftPosition.x + (f_rightPosition.x - f_leftPosition.x) * 0.5f,
									  f_objects[OBJECT_BRIDGE].transform.position.y,
									  1.0f);
		}

		public override void OnUpdate()
		{
			int phase = GetPhase();
			switch (phase)
			{
			case PHASE_FALL:
				_Fall();
				break;
			}
		}

		private void _Fall()
		{
			if (GetPhaseTime() == 0)
			{
				// Clearing the flag here lets collisions count again after the fall returns the
				// gimmick to PHASE_WAIT.
				f_activated = false;

				sound.effect.PlayOneShot(Constant.SE_BRIDGE, 0);

				CancelMovePosition(0);

				// Puts back any objects left over from an earlier capture before ResetObjectInfos
				// clears the list and rebuilds it.
				if (f_objectInfos != null)
				{
					foreach (ObjectInfo objectInfo in f_objectInfos)
					{
						if (objectInfo != null)
						{
							objectInfo.gameObject.transform.parent = objectInfo.parent.transform;
						}
					}
				}

				// Captures everything on the bridge and makes it a child of the bridge, so it
				// rides the fall.
				ResetObjectInfos();

				foreach (ObjectInfo objectInfo in f_objectInfos)
				{
					// The character's GraphicObject is looked for two levels above the collider
					// object, then four levels above if not found there.
					GraphicObject graphicObject = objectInfo.parent.transform.parent.GetComponent(typeof(GraphicObject)) as GraphicObject;
					if (graphicObject == null)
					{
						graphicObject = objectInfo.parent.transform.parent.parent.parent.GetComponent(typeof(GraphicObject)) as GraphicObject;
					}
					if (graphicObject != null)
					{
						BaseCharacter baseCharacter = graphicObject.GetOwner() as BaseCharacter;
						if (baseCharacter != null)
						{
							baseCharacter.DamageDeadly();
							baseCharacter.DisableHitPointGauge();
							baseCharacter.HideShadow();
						}
					}
				}

				UnityEngine.Camera stageCamera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
				// Viewport (0, 0) is the camera's bottom-left corner; the bridge is sent 300 units
				// below it so it leaves the screen entirely.
				Vector3 bottom = stageCamera.ViewportToWorldPoint(Vector2.zero);
				MovePosition(0,
							 f_objects[OBJECT_BRIDGE].transform.position.x,
							 bottom.y - 300.0f,
							 f_objects[OBJECT_BRIDGE].transform.position.z,
							 60,
							 Mathf.InterpolationMode.InCubic);

				f_effectSprite.SetData("AnimPrefabs/game/eff_smoke4");
				f_effectSprite.Hide();

				// Moves the phase clock past 0 so the setup block above is not run again on the
				// next update.
				SetPhaseTime(1);
			}
			else if (GetPhaseTime() == 50)
			{
				f_effectSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				// Smoke is placed at the horizontal centre of the span at a fixed y of -600, 5
				// units nearer on z than the bridge.
				f_effectSprite.SetPosition(f_leftPosition.x + (f_rightPosition.x - f_leftPosition.x) * 0.5f,
										   -600.0f,
										   f_objects[OBJECT_BRIDGE].transform.position.z - 5.0f);
				f_effectSprite.Show();
				f_effectSprite.PlayAnimation("Open");

				sound.effect.PlayOneShot(Constant.SE_FALLOUT, 0);
			}
			else if (GetPhaseTime() > 50)
			{
				// Cleanup waits until the bridge move on channel 0 has finished, however long
				// after time 50 that is.
				if (!IsPositionMoving(0))
				{
					if (f_objectInfos != null)
					{
						foreach (ObjectInfo objectInfo in f_objectInfos)
						{
							if (objectInfo != null)
							{
								GraphicObject graphicObject = objectInfo.parent.transform.parent.GetComponent(typeof(GraphicObject)) as GraphicObject;
								if (graphicObject == null)
								{
									graphicObject = objectInfo.parent.transform.parent.parent.parent.GetComponent(typeof(GraphicObject)) as GraphicObject;
								}
								if (graphicObject != null)
								{
									BaseCharacter baseCharacter = graphicObject.GetOwner() as BaseCharacter;
									if (baseCharacter != null)
									{
										baseCharacter.Hide();
									}
								}
								// Restores the original parent; the character is already dead and
								// hidden, so it stays behind when the gimmick object is disabled
								// next.
								objectInfo.gameObject.transform.parent = objectInfo.parent.transform;
							}
						}
					}
					f_objectInfos.Clear();

					// Marks the gimmick as spent before the whole object is switched off.
					f_used.value = true;

					gameObject.SetActive(false);

					SetPhase(PHASE_WAIT);
				}
			}
		}

		protected override void OnCollideBegin(Collider collider, string colliderName)
		{
			if (!f_activated)
			{
				if (GetPhase() == PHASE_WAIT)
				{
					if (collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME))
					{
						// Only characters hitting a pile set the index here; "pile_3" gives 3. If
						// the text after the last underscore is not a number, TryParse leaves 0,
						// the bridge slot.
						int idIndex = colliderName.LastIndexOf("_");
						if (idIndex >= 0 && idIndex < colliderName.Length)
						{
							int.TryParse(colliderName.Substring(idIndex + 1), out f_pileIndex);
						}

						OnCollideObject(collider.gameObject, null, null);
					}
				}
			}
		}

		protected override void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
		{
			if (!f_activated)
			{
				if (GetPhase() == PHASE_WAIT)
				{
					if (collideObject.name.StartsWith(GameCharacter.PREFIX_NAME))
					{
						PlayDamageSE();

						for (int i = OBJECT_PILE_1; i <= OBJECT_PILE_4; ++i)
						{
							// Piles stop taking hits at once, so the same strike cannot trigger
							// the gimmick a second time.
							f_objects[i].collider.enabled = false;
							f_objects[i].collider.isTrigger = true;
						}

						f_activated = true;

						// A null param means an ordinary hit; a param of false skips the damage
						// effect but still closes the piles.
						if (param == null || ((bool)param) == true)
						{
							if (f_pileIndex == -1)
							{
								if (hitObject == null)
								{
									// With no hit object and no parsed index, the nearest pile
									// wins: distances 50, 20, 80 and 30 for slots 1 to 4 give slot
									// 2.
									float distance = Mathf.Infinity;
									for (int i = OBJECT_PILE_1; i <= OBJECT_PILE_4; ++i)
									{
										Vector3 deltaPosition = f_objects[i].transform.position - collideObject.transform.position;
										float deltaDistance = deltaPosition.magnitude;
										if (deltaDistance < distance)
										{
											distance = deltaDistance;
											f_pileIndex = i;
										}
									}
								}
								else
								{
									// Defaults to the bridge slot, then takes the trailing number
									// of the hit object's name if it parses.
									f_pileIndex = OBJECT_BRIDGE;

									int idIndex = hitObject.name.LastIndexOf("_");
									if (idIndex >= 0 && idIndex < hitObject.name.Length)
									{
										int.TryParse(hitObject.name.Substring(idIndex + 1), out f_pileIndex);
									}
								}
							}

							AddDamageEffect(collideObject, f_objects[f_pileIndex], null);
						}

						f_animators[ANIMATOR_PILE_1].Play(Animator.StringToHash("Close"), 0, 0.0f);
						f_animators[ANIMATOR_PILE_2].Play(Animator.StringToHash("Close"), 0, 0.0f);

						foreach (SpriteList spriteList in f_plateSpriteList)
						{
							SpriteRenderer spriteRenderer = spriteList.renderer as SpriteRenderer;
							// Every plate switches to its "parts2" sprite to show the bridge has
							// been struck.
							spriteRenderer.sprite = spriteList.GetSprite("parts2");
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds characters and enemies standing on the bridge with four ray sweeps and reparents
		/// each under the bridge object. Hits count only if the collider name has a character or
		/// enemy prefix and the object's x lies within the plate span. Sweeps after the first skip
		/// objects already recorded, so each object is added once.
		/// </summary>
		private void ResetObjectInfos()
		{
			f_objectInfos.Clear();

			// Rays start at the left edge, 10 units above the first plate, at z -10.
			Vector3 origin = f_plateSpriteList[0].gameObject.transform.position;
			origin.x = f_leftPosition.x;
			origin.y += 10.0f;
			origin.z = -10.0f;

			// First sweep runs right across the full span width; e.g. edges at 80 and 480 give a
			// length of 400.
			RaycastHit[] raycastHits = Physics.RaycastAll(origin, Vector3.right, f_rightPosition.x - f_leftPosition.x);
			if (raycastHits != null && raycastHits.Length > 0)
			{
				foreach (RaycastHit raycastHit in raycastHits)
				{
					if (raycastHit.collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) ||
						raycastHit.collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME))
					{
						if (raycastHit.collider.gameObject.transform.position.x >= f_leftPosition.x &&
							raycastHit.collider.gameObject.transform.position.x <= f_rightPosition.x)
						{
							f_objectInfos.Add(new ObjectInfo());
							f_objectInfos[f_objectInfos.Count - 1].parent = raycastHit.collider.gameObject.transform.parent.gameObject;
							f_objectInfos[f_objectInfos.Count - 1].gameObject = raycastHit.collider.gameObject;
							f_objectInfos[f_objectInfos.Count - 1].gameObject.transform.parent = f_objects[OBJECT_BRIDGE].transform;
						}
					}
				}
			}

			// Second sweep runs 60 units above the plate to catch taller bodies or ones in the
			// air.
			origin.y += 50.0f;

			raycastHits = Physics.RaycastAll(origin, Vector3.right, f_rightPosition.x - f_leftPosition.x);
			if (raycastHits != null && raycastHits.Length > 0)
			{
				foreach (RaycastHit raycastHit in raycastHits)
				{
					if (raycastHit.collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) ||
						raycastHit.collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME))
					{
						if (raycastHit.collider.gameObject.transform.position.x >= f_leftPosition.x &&
							raycastHit.collider.gameObject.transform.position.x <= f_rightPosition.x)
						{
							if (f_objectInfos.Find(x => x.gameObject == raycastHit.collider.gameObject) == null)
							{
								f_objectInfos.Add(new ObjectInfo());
								f_objectInfos[f_objectInfos.Count - 1].parent = raycastHit.collider.gameObject.transform.parent.gameObject;
								f_objectInfos[f_objectInfos.Count - 1].gameObject = raycastHit.collider.gameObject;
								f_objectInfos[f_objectInfos.Count - 1].gameObject.transform.parent = f_objects[OBJECT_BRIDGE].transform;
							}
						}
					}
				}
			}

			// Back to plate height (+10 +50 -60); short upward rays at each edge catch bodies
			// standing on the ends.
			origin.y -= 60.0f;
			raycastHits = Physics.RaycastAll(origin, Vector3.up, 20.0f);
			if (raycastHits != null)
			{
				foreach (RaycastHit raycastHit in raycastHits)
				{
					if (raycastHit.collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) ||
						raycastHit.collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME))
					{
						if (raycastHit.collider.gameObject.transform.position.x >= f_leftPosition.x &&
							raycastHit.collider.gameObject.transform.position.x <= f_rightPosition.x)
						{
							if (f_objectInfos.Find(x => x.gameObject == raycastHit.collider.gameObject) == null)
							{
								f_objectInfos.Add(new ObjectInfo());
								f_objectInfos[f_objectInfos.Count - 1].parent = raycastHit.collider.gameObject.transform.parent.gameObject;
								f_objectInfos[f_objectInfos.Count - 1].gameObject = raycastHit.collider.gameObject;
								f_objectInfos[f_objectInfos.Count - 1].gameObject.transform.parent = f_objects[OBJECT_BRIDGE].transform;
							}
						}
					}
				}
			}

			origin.x = f_rightPosition.x;
			raycastHits = Physics.RaycastAll(origin, Vector3.up, 20.0f);
			if (raycastHits != null)
			{
				foreach (RaycastHit raycastHit in raycastHits)
				{
					if (raycastHit.collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) ||
						raycastHit.collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME))
					{
						if (raycastHit.collider.gameObject.transform.position.x >= f_leftPosition.x &&
							raycastHit.collider.gameObject.transform.position.x <= f_rightPosition.x)
						{
							if (f_objectInfos.Find(x => x.gameObject == raycastHit.collider.gameObject) == null)
							{
								f_objectInfos.Add(new ObjectInfo());
								f_objectInfos[f_objectInfos.Count - 1].parent = raycastHit.collider.gameObject.transform.parent.gameObject;
								f_objectInfos[f_objectInfos.Count - 1].gameObject = raycastHit.collider.gameObject;
								f_objectInfos[f_objectInfos.Count - 1].gameObject.transform.parent = f_objects[OBJECT_BRIDGE].transform;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts the fall; _Fall does its setup on the first update in that phase.
		/// </summary>
		public override void Activate()
		{
			SetPhase(PHASE_FALL);
		}

		/// <summary>
		/// Pairs a captured collider object with its parent from before capture.
		/// </summary>
		private class ObjectInfo
		{
			public GameObject parent;
			public GameObject gameObject;
			
			public ObjectInfo()
			{
			}
		}
	}
}
