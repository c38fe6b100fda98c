/*
 * Pressure switch tied to a pit trap: a player character touching the button plays a sound,
 * disables the button, swaps its sprite and marks it activated. Activate fires the linked pitfall
 * and waits until that pitfall starts closing. The switch then plays its own close animation. Once
 * the pitfall is inactive and the animation has stopped, it marks itself used and deactivates its
 * game object.
 */
using UnityEngine;

namespace Evlelia
{
	public class GimmickPitfallSwitch : GimmickSwitch
	{
		private const int OBJECT_BUTTON	= 0;
		private const int OBJECT_NUM 	= 1;
		private const int PHASE_FALL	= 0;

		[SerializeField]
		private GimmickPitfall			f_pitfallGimmick;
		private SpriteRenderer[]		f_spriteRenderers;
		private SpriteList				f_spriteList;

		public GimmickPitfallSwitch()
		{
		}

		//　初期化
		protected	override void	CreateObjectInfo()
		{
			f_spriteRenderers			= new SpriteRenderer[1];
			f_objects					= new GameObject[1];

			for(int i = 0; i < gameObject.transform.childCount; i++)
			{
				Transform child = gameObject.transform.GetChild(i);

				// Child "1" is the button: a kinematic trigger that raises collision events and is
				// renamed with the trigger prefix.
				if( child.gameObject.name == "1" )
				{
					child.gameObject.rigidbody.isKinematic = true;
					child.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
					child.gameObject.collider.isTrigger		= true;

					f_spriteList							= child.gameObject.GetComponent<SpriteList>();

					AddCollisionEvent(child.gameObject);

										
					f_spriteRenderers[ OBJECT_BUTTON ]		= child.gameObject.GetComponent<SpriteRenderer>();

					AdjustColliderDepth(child.gameObject);
					child.gameObject.name					= GIMMICK_NAME_TRIGGER + "switch";
					f_objects[ OBJECT_BUTTON ]				= child.gameObject;
				}
			}

			f_mainAnimator = gameObject.GetComponent<Animator>();

			// The focus marker is attached to the button, offset only in z.
			f_focusSprite.SetParentGameObject( f_objects[OBJECT_BUTTON] );
			f_focusSprite.SetPosition( 0.0f, 0.0f,2.0f );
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
				f_activated	= false;
				// Phase time 0 starts the linked pit's own fall phase.
				f_pitfallGimmick.Activate();
				SetPhaseTime(1);
			}
			else if( f_pitfallGimmick.IsClosing() )
			{
				SetPhase(PHASE_CLOSE);
			}
		}


		protected	override	void	_Close()
		{
			if( GetPhaseTime() == 0 )
			{
				f_mainAnimator.Play(Animator.StringToHash("Close"), 0, 0.0f);
			}
			else if( !f_pitfallGimmick.IsActivated() )
			{
				 
				if( f_mainAnimListener == null )
				{
					AnimatorStateInfo currentInfo = f_mainAnimator.GetCurrentAnimatorStateInfo(0);
					if( currentInfo.nameHash != 0 && currentInfo.nameHash != Menu.ANIMATION_IDLE_HASH )
					{
						return;
					}
				}
				else
				{
					if( f_mainAnimListener.IsPlaying() )
						return;
				}
				
				// Marking the switch used and deactivating its object keep it from firing again.
				f_used.value	= true;
				gameObject.SetActive(false);

				SetPhase(PHASE_WAIT);
			}

		}

		protected	override	void	OnCollideBegin(Collider collider, string colliderName)
		{
			OnCollideObject(collider.gameObject,null,null);
		}


		protected	override	void	OnCollideObject(GameObject collideObject,object param,GameObject hitObject)
		{
			if( !f_activated )
			{
				// Only player characters press the button; enemies are ignored.
				if( collideObject.name.StartsWith(GameCharacter.PREFIX_NAME) )
				{
					sound.effect.PlayOneShot(Constant.SE_SWITCH, 0, 1.0f, 1.0f);

					// Disabling the collider and setting f_activated make the first press the only
					// one until a reset.
					f_objects[OBJECT_BUTTON].collider.enabled	= false;
					f_spriteRenderers[OBJECT_BUTTON].sprite		= f_spriteList.GetSprite("parts2");

					f_activated									= true;
					
					// ダメージを与える
					if( param == null || (bool)param )
					{
						AddDamageEffect(collideObject,f_objects[OBJECT_BUTTON]);
					}
				}
			}
		}
	

		public	override	void		Activate()
		{
			SetPhase(PHASE_FALL);
		}

		public	override	void				SetActivateGimmick(GimmickObject gimmickObject)
		{
			f_pitfallGimmick = gimmickObject as GimmickPitfall;
		}

		public	override	Vector3		GetPosition()
		{
			return f_pitfallGimmick.GetPosition();
		}

		
		
		public	override	void		ResetTrigger()
		{
			base.ResetTrigger();
			f_objects[ OBJECT_BUTTON ].collider.isTrigger = true;
		}
	};
}
