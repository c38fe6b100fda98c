/*
 * Breakable shield that blocks one hit. A player character or any object named with the attack
 * prefix, such as a falling rock, that touches it while it waits disables its collider, triggers
 * damage feedback and sends it to the close phase. The close phase plays a break sound before the
 * base close. Hits on characters use AddDamageEffect. For a non-exploding gimmick the shield shows
 * its own shock effect, which OnUpdate removes once it has played.
 */
using UnityEngine;

namespace Evlelia
{
	public class GimmickShield : GimmickObject
	{
		private const int	OBJECT_SHIELD	= 0;
		private const int	OBJECT_NUM		= 1;
		
		/// <summary>
		/// Counts updates while the shock effect is shown.
		/// </summary>
		private int			f_temp			= 0;
		
		public GimmickShield()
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
					f_rigidbodys[OBJECT_SHIELD]					= child.gameObject.rigidbody;
					f_rigidbodys[OBJECT_SHIELD].isKinematic		= true;
					f_rigidbodys[OBJECT_SHIELD].constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
					AddCollisionEvent(child.gameObject);
					
					f_sprites[ OBJECT_SHIELD ]					= child.gameObject.GetComponent<tk2dSprite>();;
					
					AdjustColliderDepth(f_sprites[ OBJECT_SHIELD ]);
					child.gameObject.name						= GIMMICK_NAME_TRIGGER + "shield";
					// The shield is a kinematic trigger frozen in z and in x and y rotation,
					// renamed with the trigger prefix.
					child.gameObject.collider.isTrigger			= true;
					f_objects[ OBJECT_SHIELD ]					= child.gameObject;
				}
			}

			f_mainAnimator = gameObject.GetComponent<Animator>();
			
			
			// The shock effect sprite is created hidden and is shown only for gimmick hits.
			f_damageEffect = graphic.AddSprite(typeof(AnimationSprite),Work.game.GetStage().GetStageConstruct()) as AnimationSprite;
			f_damageEffect.Hide();

			f_focusSprite.SetParentGameObject( f_objects[OBJECT_SHIELD] );
			// Focus marker offset from the shield; it also serves as the impact point for effects.
			f_focusSprite.SetPosition( -20.0f, 80.0f,0.01f );
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			if( f_damageEffect != null && f_damageEffect.IsShown() )
			{
				// The post-increment makes the check pass on the twelfth shown update (f_temp was
				// 11); after that the sprite is removed once its animation stops.
				if(f_temp++>10)
				{
					if(!f_damageEffect.IsAnimating())
					{
						graphic.RemoveSprite(f_damageEffect);
						f_damageEffect = null;
					}
				}
			}
		}
		
		protected	override	void		_Close()
		{
			if( GetPhaseTime() == 0 )
			{
				sound.effect.PlayOneShot(Constant.SE_BREAK, 0, 1.0f, 1.0f);
			}

			base._Close();
		}
		
		protected	override	void	OnCollideBegin(Collider collider, string colliderName)
		{
			OnCollideObject(collider.gameObject,null,null);
		}
		
		protected	override	void	OnCollideObject(GameObject collideObject,object param,GameObject hitObject)
		{
			if( GetPhase() == PHASE_WAIT )
			{
				if(	 collideObject.name.StartsWith(GameCharacter.PREFIX_NAME)
				||	 collideObject.name.StartsWith(GIMMICK_NAME_ATTACK)
				){
					PlayDamageSE();
					
					// Disabling the collider makes the first qualifying hit the only one.
					f_objects[OBJECT_SHIELD].collider.enabled		= false;
					
					if( collideObject.transform.parent != null )
					{
						if( param == null || (bool)param )
						{
							BaseCharacter character	= AddDamageEffect(collideObject,f_objects[OBJECT_SHIELD],f_focusSprite.gameObject);
							// When AddDamageEffect yields no character, the object is looked up as
							// a gimmick instead.
							if( character == null )
							{
								GimmickObject	gimmickObject = SearchGimmickObject(collideObject);
								if( gimmickObject != null && !gimmickObject.IsExplode() )
								{
									Vector3 effectPosition	= f_focusSprite.gameObject.transform.position;
									
									// The sum cancels to the colliding object's x and y, so the
									// effect lands midway between it and the marker: with the
									// marker at (0, 80) and a rock at (100, 0) it appears at (50,
									// 40).
									Vector2 distance		= (Vector2)(f_focusSprite.gameObject.transform.position + (collideObject.transform.position - f_focusSprite.gameObject.transform.position));

									effectPosition.x		= ( distance.x + f_focusSprite.gameObject.transform.position.x ) / 2;
									effectPosition.y		= ( distance.y + f_focusSprite.gameObject.transform.position.y ) / 2;
									
									f_damageEffect.Show();
									f_damageEffect.SetData("AnimPrefabs/game/eff_damage_shock1");
									f_damageEffect.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK,true);
									// The depth is the character damage-effect layer.
									f_damageEffect.SetPosition(effectPosition.x,effectPosition.y,BaseCharacter.LAYER_DAMAGE_EFFECT);
									f_damageEffect.PlayAnimation("Open");
								}
								
							}
						}
					}
					
					
					// The shield closes whether or not an effect was shown.
					SetPhase(PHASE_CLOSE);
				}
			}
		}
	
		
		public	override	void		ResetTrigger()
		{
			base.ResetTrigger();
			f_objects[ OBJECT_SHIELD ].collider.isTrigger = true;
		}
	};
}
