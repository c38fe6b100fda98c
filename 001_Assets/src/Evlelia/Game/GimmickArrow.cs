/*
 * Shared behaviour for arrow gimmicks: subclasses fill f_objects with an arrow and a bow and
 * supply _Attack. Activate switches to the attack phase, which runs _Attack on every OnUpdate. A
 * character contact while waiting plays the damage sound and disables both colliders.
 */
using UnityEngine;

namespace Evlelia
{
	public abstract class GimmickArrow : GimmickObject
	{
		protected const int OBJECT_ARROW = 0;
		protected const int OBJECT_BOW = 1;
		protected const int OBJECT_NUM = 2;

		protected const int PHASE_ATTACK = 0;

		public override void OnUpdate()
		{
			int phase = GetPhase();
			switch (phase)
			{
			case PHASE_ATTACK:
				_Attack();
				break;
			}
		}

		protected virtual void _Attack()
		{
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
						
						f_objects[OBJECT_BOW].collider.enabled = false;
						f_objects[OBJECT_ARROW].collider.enabled = false;
						f_activated = true;
						
						// The damage effect is anchored on the bow, and a null param counts as
						// true.
						if (param == null || (bool)param)
						{
							AddDamageEffect(collideObject, f_objects[OBJECT_BOW], null);
						}
					}
				}
			}
		}
		
		public override void Activate()
		{
			SetPhase(PHASE_ATTACK);
		}

		public override Vector3 GetPosition()
		{
			return f_objects[OBJECT_ARROW].transform.position;
		}
	}
}
