/*
 * Makes a platform movable: a push releases its rigidbody and applies only the horizontal part of
 * the force.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)動く足場ギミック：上に乗ったキャラクターの勢いで動く
	///</summary>
	public class GimmickStandMovement : GimmickStand
	{
		///<summary>
		///(ja)足場に力（速度）を加える
		///</summary>
		public void AddForce(Vector3 force)
		{
			Rigidbody rigidbody = (f_rigidbodys != null && f_rigidbodys.Length > OBJECT_STAND) ? f_rigidbodys[OBJECT_STAND] : null;
			if (rigidbody == null)
			{
				return;
			}
			// Stays non-kinematic after the first push, with only X left free.
			rigidbody.isKinematic = false;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			rigidbody.AddForce(new Vector3(force.x, 0.0f, 0.0f));
		}
	}
}
