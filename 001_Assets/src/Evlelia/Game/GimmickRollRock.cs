/*
 * Rolling rock held in place by four boards. A touch runs the shared wobble and picks a roll
 * direction away from the character, unless SetDirection has forced one. Activate first plays an
 * opening animation, then hands over to the shared fall. During the fall the boards fade out while
 * the rock rolls horizontally at 500 units per second.
 */
using UnityEngine;

namespace Evlelia
{
	public class GimmickRollRock : GimmickRock
	{
		/// <summary>
		/// Indices 1 to 4 hold the boards; index 0 is the rock slot from GimmickRock.
		/// </summary>
		private const	int		OBJECT_BOARD_1 = 1;
		private const	int		OBJECT_BOARD_2 = 2;
		private const	int		OBJECT_BOARD_3 = 3;
		private const	int		OBJECT_BOARD_4 = 4;
		private const	int		OBJECT_NUM		= 5;
		
		/// <summary>
		/// Extra phase handled here; the base OnUpdate runs first and has no case for it.
		/// </summary>
		private const	int		PHASE_OPEN		= 10;

		/// <summary>
		/// Set by SetDirection; once it is set, touches no longer change the roll direction.
		/// </summary>
		private	bool			f_forced;

		public GimmickRollRock()
		{
		}

		//　初期化
		protected	override void	CreateObjectInfo()
		{
			f_rigidbodys				= new Rigidbody[OBJECT_NUM];
			f_sprites					= new tk2dSprite[OBJECT_NUM];
			f_objects					= new GameObject[OBJECT_NUM];
			
			for(int i = 0; i < gameObject.transform.childCount; i++)
			{
				Transform child = gameObject.transform.GetChild(i);
				
				if( child.gameObject.name == "1" )
				{
					f_rigidbodys[OBJECT_ROCK]			= child.gameObject.rigidbody;
					// Rotation stays free only around z, so the rock can spin as it rolls in the
					// x-y plane.
					f_rigidbodys[OBJECT_ROCK].constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
					AddCollisionEvent(child.gameObject);
					
					f_sprites[ OBJECT_ROCK ]			= child.gameObject.GetComponent<tk2dSprite>();;
					
					AdjustColliderDepth(f_sprites[ OBJECT_ROCK ]);
					child.gameObject.name				= GIMMICK_NAME_TRIGGER + "rock";
					f_objects[ OBJECT_ROCK ]			= child.gameObject;

					// Resting pose that the wobble and the fall reset to.
					f_initPosition						= child.localPosition;
				}
				else if( child.gameObject.name == "2" 
				||		 child.gameObject.name == "3" 
				||		 child.gameObject.name == "4" 
				||		 child.gameObject.name == "5"
				){
					// Board children "2" to "5" map to indices 1 to 4; for example "4" gives 4 - 2
					// = 2, so the slot is OBJECT_BOARD_1 + 2 = 3.
					int objectIndex = int.Parse(child.gameObject.name) - 2;

					f_rigidbodys[OBJECT_BOARD_1+objectIndex]		= child.gameObject.rigidbody;
					f_rigidbodys[OBJECT_BOARD_1+objectIndex].constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
					// Board colliders are turned off, so the boards are visual only.
					f_rigidbodys[OBJECT_BOARD_1+objectIndex].collider.enabled = false;
					
					f_sprites[OBJECT_BOARD_1+objectIndex]			= child.gameObject.GetComponent<tk2dSprite>();;
					f_objects[OBJECT_BOARD_1+objectIndex]			= child.gameObject;
				}
			}

			f_mainAnimator = gameObject.GetComponent<Animator>();
			f_focusSprite.SetParentGameObject( f_objects[ OBJECT_ROCK ] );
			f_focusSprite.SetPosition( 0.0f, 0.0f,0.01f );
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();

			switch( GetPhase() )
			{
				case PHASE_OPEN:	_Open();	break;
				default:					break;
			}
		}
		
		protected	void	_Open()
		{
			if( GetPhaseTime() == 0 )
			{
				f_mainAnimator.Play(Animator.StringToHash("Open"), 0, 0.0f);
				SetPhaseTime(1);
			}
			else if( GetPhaseTime() > 5 )
			{
				// After phase time 5 it waits for the open animation to finish, through the
				// listener if there is one, or else until the animator reaches state hash 0 or
				// idle.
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

				SetPhase(PHASE_FALL);
			}
		}
		
		protected	override	void	_Fall()
		{
			// Read before the base call because the base sets the phase time to 1 on its first
			// frame.
			bool firstFrame = GetPhaseTime() == 0;
			base._Fall();

			if( firstFrame )
			{
				for(int i=1;i<=4;i++)
				{
					// Fades each board, indices 1 to 4, to transparent.
					MoveAlpha(i,0.0f,FADE_OUT_TIME,Mathf.InterpolationMode.Linear);
				}
			}
		}
		
		protected	override	void	OnCollideBegin(Collider collider, string colliderName)
		{
			OnCollideObject(collider.gameObject,null,null);
		}

		protected	override	void	OnCollideObject(GameObject collideObject,object param,GameObject hitObject)
		{
			base.OnCollideObject(collideObject,param,hitObject);


			// Acts only on the touch that has just started the wobble, and only for objects that
			// have a parent.
			if( GetPhase() == PHASE_SHAKE && GetPhaseTime() == 0 && collideObject.transform.parent != null )
			{
				// Puts the trigger name back on the rock.
				f_objects[OBJECT_ROCK].name					= GIMMICK_NAME_TRIGGER + "rock";

				BaseCharacter character = null;
				if( param == null || (bool)param )
				{
					character			= AddDamageEffect(collideObject,f_objects[OBJECT_ROCK]);
				}
				else
				{
					character		= SearchBaseCharacter(collideObject);
				}

				if( character != null && !f_forced )
				{
					// A character at or left of the rock sends it right at +500; one to its right
					// sends it left at -500.
					if( character.GetPosition().x <= f_objects[OBJECT_ROCK].transform.position.x )
					{
						f_velocity.x	= 500.0f;
						f_velocity.y	= 0.0f;
						f_velocity.z	= 0.0f;
					}
					else
					{
						f_velocity.x	= -500.0f;
						f_velocity.y	= 0.0f;
						f_velocity.z	= 0.0f;
					}
				}
			}
		}
		
		public override void Activate()
		{
			// Goes through the opening animation before falling.
			SetPhase(PHASE_OPEN);
		}

		public	override	bool		IsActivated()
		{
			// The open phase also counts as activated.
			return GetPhase() == PHASE_FALL || GetPhase() == PHASE_CLOSE || GetPhase() == PHASE_OPEN;
		}

		public	void				SetDirection(BaseCharacter.Direction charaDirection)
		{
			f_forced	= true;
			if( charaDirection == BaseCharacter.Direction.LEFT )
			{
				f_velocity.x	= -500.0f;
				f_velocity.y	= 0.0f;
				f_velocity.z	= 0.0f;
			}
			else
			{
				f_velocity.x	= 500.0f;
				f_velocity.y	= 0.0f;
				f_velocity.z	= 0.0f;
			}
		}

	};
}
