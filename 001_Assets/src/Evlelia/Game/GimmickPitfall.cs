/*
 * Runs a pit trap that, once activated, catches the characters and enemies standing fully over the
 * pit, opens it, tweens them down toward an anchor while dealing deadly damage, plays a smoke
 * effect, and finally hides them and closes. CreateObjectInfo finds the pit body and the anchor
 * among the children by name and builds the hidden smoke sprite. Activate starts the fall phase,
 * whose first update calls ResetObjectInfos to fill the list that the later steps of _Fall reuse.
 * Only bodies found at that first update are affected, even if others step on before the pit
 * opens.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
	public class GimmickPitfall : GimmickObject
	{
		/// <summary>
		/// Snapshot of one caught body: the object and its world position at capture time, which
		/// the fall tween uses as its reference.
		/// </summary>
		private class ObjectInfo
		{
			public Vector3 position = new Vector3();
			public GameObject gameObject = null;
		};

		/// <summary>
		/// Indices into f_objects: the pit body, and the empty object that marks where fallen
		/// bodies and the smoke effect go.
		/// </summary>
		private const int OBJECT_PIT	= 0;
		private const int OBJECT_NULL	= 1;
		private const int OBJECT_NUM		= 2;

		private const int PHASE_FALL = 0;
		private AnimationSprite f_effectSprite = null;
		private List<ObjectInfo> f_objectInfos = new List<ObjectInfo>();

		public GimmickPitfall()
		{
		}

		//　初期化
		protected	override void	CreateObjectInfo()
		{
			// Child "1" becomes the pit and "eff_null" the anchor; either slot stays null if no
			// child has that name.
			f_objects	= new GameObject[2];

			for(int i = 0; i < gameObject.transform.childCount; i++)
			{
				Transform child = gameObject.transform.GetChild(i);

				if( child.gameObject.name == "1" )
				{
					// The pit is a kinematic trigger frozen in z and rotation, so it can overlap
					// bodies without being pushed by them.
					child.gameObject.rigidbody.isKinematic = true;
					child.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
					child.gameObject.collider.isTrigger	= true;
					
					AdjustColliderDepth(child.gameObject);
					
					f_objects[ OBJECT_PIT ] = child.gameObject;
				}
				else if( child.gameObject.name == "eff_null" )
				{
					f_objects[ OBJECT_NULL ] = child.gameObject;
				}
			}

			f_mainAnimator = gameObject.GetComponent<Animator>();

			// The smoke sprite is built once here and is shown only during the fall.
			f_effectSprite = graphic.AddSprite(typeof(AnimationSprite),Work.game.GetStage().GetStageConstruct()) as AnimationSprite;
			f_effectSprite.Hide();

		}

		public override void OnUpdate()
		{

			switch( GetPhase() )
			{
				case PHASE_FALL:	_Fall();	break;
			}
		}

		void _Fall()
		{
			if( GetPhaseTime() == 0 )
			{
				// Phase time 0 clears the activated flag, takes the snapshot of who is on the pit
				// and starts the opening animation.
				f_activated	= false;
					ResetObjectInfos();

				f_mainAnimator.Play(Animator.StringToHash("Open"), 0, 0.0f);
				SetPhaseTime(1);
			}
			else if( GetPhaseTime() == 10 )
			{

				sound.effect.PlayOneShot(Constant.SE_TRAP_OPEN, 0, 1.0f, 1.0f);
				for(int i=0; i<f_objectInfos.Count; i++)
				{
					ObjectInfo ObjectInfo	= f_objectInfos[i];

					// Depth trace: for a body caught at z = 2, newZ starts at 12 and becomes -12 +
					// 0.12 = -11.88, which is written to the local z, and the tween aims at z =
					// -11.88 + 2 = -9.88.
					float newZ				= ObjectInfo.position.z - (-10.0f);
					Vector3 localPosition	= ObjectInfo.gameObject.transform.localPosition;
							newZ			= -newZ + newZ * 0.01f;
							localPosition.z = newZ;

					ObjectInfo.gameObject.transform.localPosition	= localPosition;

					// The tween keeps the caught x, drops to the anchor's height and lasts 15
					// frames at the configured frame rate, easing in so the fall speeds up.
					iTween.MoveTo(ObjectInfo.gameObject,iTween.Hash("x",ObjectInfo.position.x,"y",f_objects[OBJECT_NULL].transform.position.y,"z",newZ + ObjectInfo.position.z,"time",15.0f/systemConfig.fps,"easetype",iTween.EaseType.easeInCubic));

					// Bodies that resolve to a character lose their shadow and gauge and take
					// deadly damage; other bodies only fall.
					BaseCharacter character = SearchBaseCharacter(ObjectInfo.gameObject);
					if( character != null )
					{
						character.HideShadow();
						character.DamageDeadly();
						character.DisableHitPointGauge();
					}
				}
				
				f_effectSprite.SetData("AnimPrefabs/game/eff_smoke1");
				f_effectSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK,true);
				f_effectSprite.SetPosition(f_objects[OBJECT_NULL].transform.position.x,f_objects[OBJECT_NULL].transform.position.y,f_objects[OBJECT_NULL].transform.position.z - 5.0f);
				f_effectSprite.Show();
				f_effectSprite.PlayAnimation("Open");
			}
			else if( GetPhaseTime() > 40 )
			{
				// After phase time 40 the phase waits for the smoke animation to end before
				// cleaning up.
				if(f_effectSprite.IsAnimating())
					return;

				f_effectSprite.Hide();

				for(int i=0; i<f_objectInfos.Count; i++)
				{
					ObjectInfo ObjectInfo	= f_objectInfos[i];

					// The owning GraphicObject is looked for two levels above the caught object,
					// then four levels up, to match either nesting depth.
					GraphicObject	graphicObject	= ObjectInfo.gameObject.transform.parent.parent.GetComponent(typeof(GraphicObject)) as GraphicObject;
					if( graphicObject == null )
					{
						graphicObject = ObjectInfo.gameObject.transform.parent.parent.parent.parent.GetComponent(typeof(GraphicObject)) as GraphicObject;
					}
					
					if( graphicObject != null )
					{
						BaseCharacter character = graphicObject.GetOwner() as BaseCharacter;
						if( character != null )
						{
							character.Hide();
							character.Idle();
						}
					}
				}

				SetPhase(PHASE_CLOSE);
			}
		}

		void ResetObjectInfos()
		{
			f_objectInfos.Clear();

			float min;
			float max;

			// min and max bound the pit's x range; with the pit at x = 100 and a half-width of 50
			// they are 50 and 150.
			min	= f_objects[OBJECT_PIT].transform.position.x - f_objects[OBJECT_PIT].collider.bounds.extents.x;
			max	= f_objects[OBJECT_PIT].transform.position.x + f_objects[OBJECT_PIT].collider.bounds.extents.x;

			Vector3 position = f_objects[OBJECT_PIT].transform.position;

			position.x -= f_objects[OBJECT_PIT].collider.bounds.extents.x;
			// Both sweeps run 10 units above the pit centre at z = -10.
			position.y += 10.0f;
			position.z	= -10.0f;

			// The first sweep starts at the pit's left edge and runs right for the width plus 2.
			// Unity raycasts do not report colliders that contain their origin, so the reversed
			// sweep from the right edge catches what this one misses.
			RaycastHit[] hitInfos = Physics.RaycastAll(position,Vector3.right,f_objects[OBJECT_PIT].collider.bounds.size.x + 2.0f);
			if( hitInfos != null )
			{
				foreach ( RaycastHit hitInfo in hitInfos )
				{
					// A body hit by both sweeps, or twice in one sweep, is recorded once.
					if( f_objectInfos.Find(pram => pram.gameObject == hitInfo.collider.gameObject) != null )
					{
						continue;
					}

					if( hitInfo.collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) || hitInfo.collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME) )
					{
						// Only bodies lying fully inside [min, max] are caught: in the example
						// above, one at x = 140 with a half-width of 15 spans 125 to 155 and is
						// left out.
						if( hitInfo.collider.gameObject.transform.position.x - hitInfo.collider.bounds.extents.x >= min 
						&&	hitInfo.collider.gameObject.transform.position.x + hitInfo.collider.bounds.extents.x <= max	
						){
							f_objectInfos.Add(new ObjectInfo());
							f_objectInfos[f_objectInfos.Count-1].position		= hitInfo.collider.gameObject.transform.position;
							f_objectInfos[f_objectInfos.Count-1].gameObject		= hitInfo.collider.gameObject;
						}
					}
				}
			}

			position.x += f_objects[OBJECT_PIT].collider.bounds.size.x;

			hitInfos = Physics.RaycastAll(position,Vector3.left,f_objects[OBJECT_PIT].collider.bounds.size.x + 2.0f);
			if( hitInfos != null )
			{
				foreach ( RaycastHit hitInfo in hitInfos )
				{
					if( f_objectInfos.Find(pram => pram.gameObject == hitInfo.collider.gameObject) != null )
					{
						continue;
					}

					if( hitInfo.collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) || hitInfo.collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME) )
					{
						if( hitInfo.collider.gameObject.transform.position.x - hitInfo.collider.bounds.extents.x >= min 
						&&	hitInfo.collider.gameObject.transform.position.x + hitInfo.collider.bounds.extents.x <= max	
						){
							f_objectInfos.Add(new ObjectInfo());
							f_objectInfos[f_objectInfos.Count-1].position		= hitInfo.collider.gameObject.transform.position;
							f_objectInfos[f_objectInfos.Count-1].gameObject		= hitInfo.collider.gameObject;
						}
					}
				}
			}
		}

		public	override	void		Activate()
		{
			SetPhase(PHASE_FALL);
		}

		public	override	Vector3		GetPosition()
		{
			return f_objects[OBJECT_PIT].transform.position;
		}

		public override string[] GetLoadPrefabNames()
		{
			// Matches the path _Fall passes to the smoke sprite's SetData; keep the two in step.
			string[] effectPrefabNames = { "AnimPrefabs/game/eff_smoke1" };
			return effectPrefabNames;
		}
		

		public	override	void		ResetTrigger()
		{
			// Restores the pit's trigger flag after the base reset.
			base.ResetTrigger();
			f_objects[ OBJECT_PIT ].collider.isTrigger = true;
		}


	};
}
