/*
 * Sets up a standable platform gimmick whose one object is the child named "1". It also reports
 * where the top surface lies, so callers can tell whether a height is on or above it.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)足場ギミック：キャラクターが上に乗れる台
	///</summary>
	public class GimmickStand : GimmickObject
	{
		protected const int OBJECT_STAND = 0;	// (ja)足場
		protected const int OBJECT_NUM = 1;

		///<summary>
		///(ja)オブジェクト情報を作る：子の "1" が足場
		///</summary>
		protected override void CreateObjectInfo()
		{
			// Each array has one slot, filled only if a child named "1" exists. Otherwise the slot
			// stays null.
			f_rigidbodys = new Rigidbody[OBJECT_NUM];
			f_sprites = new tk2dSprite[OBJECT_NUM];
			f_objects = new GameObject[OBJECT_NUM];
			for (int i = 0; i < gameObject.transform.childCount; i++)
			{
				Transform child = gameObject.transform.GetChild(i);
				if (child.gameObject.name == "1")
				{
					f_rigidbodys[OBJECT_STAND] = child.gameObject.rigidbody;
					if (f_rigidbodys[OBJECT_STAND] != null)
					{
						// Starts kinematic with Z and rotation frozen.
						f_rigidbodys[OBJECT_STAND].isKinematic = true;
						f_rigidbodys[OBJECT_STAND].constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
					}
					f_sprites[OBJECT_STAND] = child.gameObject.GetComponent<tk2dSprite>();
					AdjustColliderDepth(f_sprites[OBJECT_STAND]);
					// Renamed with the stand prefix so name checks can recognise it.
					child.gameObject.name = GIMMICK_NAME_STAND + "stand";
					f_objects[OBJECT_STAND] = child.gameObject;
				}
			}
		}

		///<summary>
		///(ja)高さ y が足場の上面以上か（上から乗っているか）
		///</summary>
		public bool IsTopSideOver(float y)
		{
			return y >= GetTopSide();
		}

		///<summary>
		///(ja)足場の上面の高さ
		///</summary>
		protected float GetTopSide()
		{
			// Falls back to the gimmick root when the stand is absent. The top is bounds.center.y
			// + extents.y: centre 100 and extent 20 give 120. Without a collider, the transform's
			// y is used.
			GameObject stand = (f_objects != null && f_objects.Length > OBJECT_STAND && f_objects[OBJECT_STAND] != null) ? f_objects[OBJECT_STAND] : gameObject;
			if (stand.collider != null)
			{
				Bounds bounds = stand.collider.bounds;
				return bounds.center.y + bounds.extents.y;
			}
			return stand.transform.position.y;
		}
	}
}
