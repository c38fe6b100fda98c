/*
 * Runs an arrow trap whose bow is child "1" and whose arrow is child "2". Both start kinematic,
 * and on the attack phase the arrow is launched along +X. The phase switches to closing once the
 * arrow stops on ground, a ceiling or an end wall, or after 300 frames.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)直射ギミック：弓から矢がまっすぐ飛ぶ（子の "1" が弓、"2" が矢）
	///</summary>
	public class GimmickStraightArrow : GimmickArrow
	{
		private const float SHOT_SPEED = 1000.0f;		// (ja)矢の速さ
		private const int SHOT_TIME_MAX = 300;			// (ja)飛んでいる時間の上限（フレーム）

		///<summary>
		///(ja)オブジェクト情報を作る
		///</summary>
		protected override void CreateObjectInfo()
		{
			f_rigidbodys = new Rigidbody[OBJECT_NUM];
			f_sprites = new tk2dSprite[OBJECT_NUM];
			f_objects = new GameObject[OBJECT_NUM];
			for (int i = 0; i < gameObject.transform.childCount; i++)
			{
				Transform child = gameObject.transform.GetChild(i);
				// Children with any other name are skipped and fill no slot.
				int index = (child.gameObject.name == "1") ? OBJECT_BOW : (child.gameObject.name == "2") ? OBJECT_ARROW : -1;
				if (index < 0)
				{
					continue;
				}
				f_rigidbodys[index] = child.gameObject.rigidbody;
				if (f_rigidbodys[index] != null)
				{
					f_rigidbodys[index].isKinematic = true;
					// Only X movement is left free, so the launched arrow flies straight.
					f_rigidbodys[index].constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
				}
				AddCollisionEvent(child.gameObject);
				f_sprites[index] = child.gameObject.GetComponent<tk2dSprite>();
				AdjustColliderDepth(child.gameObject);
				child.gameObject.name = GIMMICK_NAME_TRIGGER + ((index == OBJECT_BOW) ? "bow" : "arrow");
				f_objects[index] = child.gameObject;
			}
			f_mainAnimator = gameObject.GetComponent<Animator>();
		}

		///<summary>
		///(ja)矢を発射する：まっすぐ飛び、止まるか時間が来たら閉じる
		///</summary>
		protected override void _Attack()
		{
			base._Attack();
			// Phase time 0 marks the first attack frame. SetPhaseTime(1) moves past it, so the
			// launch happens only once.
			if (GetPhaseTime() == 0)
			{
				f_activated = false;
				f_objects[OBJECT_ARROW].name = GIMMICK_NAME_ATTACK + "arrow";
				f_objects[OBJECT_ARROW].collider.enabled = true;
				f_rigidbodys[OBJECT_ARROW].isKinematic = false;
				f_rigidbodys[OBJECT_ARROW].velocity = new Vector3(SHOT_SPEED, 0.0f, 0.0f);
				sound.effect.PlayOneShot(Constant.SE_ARROW, 0, 1.0f, 1.0f, 0);
				SetPhaseTime(1);
			}
			else if (f_rigidbodys[OBJECT_ARROW].isKinematic || GetPhaseTime() > SHOT_TIME_MAX)
			{
				// The arrow turns kinematic again when OnCollideObject stops it, which ends the
				// shot here. Going past SHOT_TIME_MAX ends it as well.
				f_rigidbodys[OBJECT_ARROW].isKinematic = true;
				SetPhase(PHASE_CLOSED);
			}
		}

		///<summary>
		///(ja)衝突：地面・天井・端の壁で矢を止める
		///</summary>
		protected override void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
		{
			base.OnCollideObject(collideObject, param, hitObject);
			// Ground is matched by name suffix, ceilings and end walls by prefix. Outside the
			// attack phase, collisions do not stop the arrow.
			if (GetPhase() == PHASE_ATTACK && (collideObject.name.EndsWith(StageConstruct.GROUND_NAME) || collideObject.name.StartsWith(StageConstruct.CEILING_NAME) || collideObject.name.StartsWith(StageConstruct.WALL_END_NAME)))
			{
				f_rigidbodys[OBJECT_ARROW].isKinematic = true;
			}
		}
	}
}
