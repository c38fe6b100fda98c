/*
 * Shared behaviour for rock gimmicks. A player character touching a waiting rock starts a short
 * wobble that returns it to the wait phase still armed. Activate then starts the fall, where the
 * rock becomes a dynamic body launched with f_velocity and named as an attack. The fall ends once
 * the rock is slow enough or has left the camera view, and the phase then moves to close.
 * Subclasses fill f_objects and f_rigidbodys at OBJECT_ROCK and set f_initPosition.
 */
using UnityEngine;

namespace Evlelia
{
	public abstract class GimmickRock : GimmickObject
	{
		/// <summary>
		/// Speed at or below which a falling rock counts as stopped.
		/// </summary>
		protected static readonly int	STOP_MAGNITUDE	= 50;
		protected const	int		OBJECT_ROCK	= 0;

		protected const	int		PHASE_SHAKE		= 0;
		protected const	int		PHASE_FALL		= 1;
		
		/// <summary>
		/// Launch velocity for the fall; it stays zero unless a subclass sets it.
		/// </summary>
		protected		Vector3		f_velocity		= new Vector3();
		protected		Vector3		f_initPosition	= new Vector3();

		public override	void	OnUpdate()
		{
			switch( GetPhase() )
			{
				case PHASE_SHAKE:	_Shake();	break;
				case PHASE_FALL:	_Fall();	break;
			}
		}
		
		protected	virtual	void	_Shake()
		{
			if( GetPhaseTime() == 0 )
			{
				// Wobble trace of the x offset from the start: -5 at time 0, +5 at 4, 0 at 7, +10
				// at 11, then a snap back to f_initPosition from 15, with the rotation target set
				// to 15, -15 and 0 at times 0, 4 and 11.
				MoveRotation(0,0.0f,0.0f,15.0f,3,Mathf.InterpolationMode.Linear);
				
				Vector3 localPosition	= f_objects[OBJECT_ROCK].transform.localPosition;
						localPosition.x -= 5.0f;
				f_objects[OBJECT_ROCK].transform.localPosition	= localPosition;
				
				SetPhaseTime(1);
			}
			else if( GetPhaseTime() == 4 )
			{
				MoveRotation(0,0.0f,0.0f,-15.0f,6,Mathf.InterpolationMode.Linear);

				Vector3 localPosition	= f_objects[OBJECT_ROCK].transform.localPosition;
						localPosition.x += 10.0f;
				f_objects[OBJECT_ROCK].transform.localPosition	= localPosition;
			}
			else if( GetPhaseTime() == 7 )
			{
				Vector3 localPosition	= f_objects[OBJECT_ROCK].transform.localPosition;
						localPosition.x -= 5.0f;
				f_objects[OBJECT_ROCK].transform.localPosition	= localPosition;
			}
			else if( GetPhaseTime() == 11 )
			{
				MoveRotation(0,0.0f,0.0f,0.0f,3,Mathf.InterpolationMode.Linear);
				
				Vector3 localPosition	= f_objects[OBJECT_ROCK].transform.localPosition;
						localPosition.x += 10.0f;
				f_objects[OBJECT_ROCK].transform.localPosition	= localPosition;
			}
			else if( GetPhaseTime() >= 15 )
			{
				f_objects[OBJECT_ROCK].transform.localPosition	= f_initPosition;
				// The rock goes back to waiting with f_activated still set, so later touches are
				// ignored until the fall clears it.
				SetPhase(PHASE_WAIT);
			}
		}
		
		protected	virtual	void	_Fall()
		{
			if( GetPhaseTime() == 0 )
			{
				sound.effect.PlayOneShot(Constant.SE_ROLL, 0, 1.0f, 1.0f);
				
				// Cancels any wobble still running so the physics start from the resting pose.
				CancelMoveRotation(0);
				f_objects[OBJECT_ROCK].transform.localPosition	= f_initPosition;
				f_activated											= false;
				
				f_objects[OBJECT_ROCK].collider.enabled				= true;
				f_objects[OBJECT_ROCK].collider.isTrigger			= false;
				// The attack prefix lets gimmicks such as a shield react to the rolling rock.
				f_objects[OBJECT_ROCK].name							= GIMMICK_NAME_ATTACK + "rock";
				
				f_rigidbodys[OBJECT_ROCK].isKinematic				= false;
				f_rigidbodys[OBJECT_ROCK].velocity					= f_velocity;
				
				SetPhaseTime(1);
			}
			else if( GetPhaseTime() > 10 )
			{
				if( !f_rigidbodys[OBJECT_ROCK].isKinematic )
				{

					// This check runs only after phase time 10, which gives the launch time to
					// build speed.
					if( f_rigidbodys[OBJECT_ROCK].velocity.magnitude <= STOP_MAGNITUDE )
					{
						f_rigidbodys[OBJECT_ROCK].isKinematic	= true;
					}
					else
					{
						UnityEngine.Camera unityCamera		= Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
						// Viewport coordinates run from 0 to 1 across the view; the 0.1 margin
						// lets the rock go slightly off screen before it stops.
						Vector3 screenPoint		= unityCamera.WorldToViewportPoint(f_objects[OBJECT_ROCK].transform.position);
						if( screenPoint.x <= -0.1f
						||	screenPoint.x >= 1.1f
						||	screenPoint.y <= -0.1f
						||	screenPoint.y >= 1.1f
						){
							f_rigidbodys[OBJECT_ROCK].isKinematic	= true;
						}
					}
				}
				else
				{
					// The move to PHASE_CLOSE comes one update after the rock is made kinematic.
					SetPhase(PHASE_CLOSE);
				}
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
				if( GetPhase() == PHASE_WAIT )
				{
					// Only player characters start the wobble.
					if( collideObject.name.StartsWith(GameCharacter.PREFIX_NAME) )
					{
						PlayDamageSE();
						
						f_objects[OBJECT_ROCK].collider.enabled	= false;

						f_activated	= true;
						
						SetPhase(PHASE_SHAKE);
					}
				}
			}
		}
		
		public	override	bool		IsActivated()
		{
			// Waiting and shaking do not count as activated.
			return GetPhase() == PHASE_FALL || GetPhase() == PHASE_CLOSE;
		}

		public	override	void		Activate()
		{
			SetPhase(PHASE_FALL);
		}
	
		public	override	Vector3		GetPosition()
		{
			return f_objects[OBJECT_ROCK].transform.position;
		}
	
	};
}
