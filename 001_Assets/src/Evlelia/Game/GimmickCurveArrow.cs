/*
 * Adds a curved shot to the arrow gimmick: the arrow leaves along its launch angle under physics
 * and is turned each physics step to face its direction of travel. CreateObjectInfo stores the
 * arrow (child "2") in slot 0, the bow (child "1") in slot 1, and any other child as a board.
 * _Attack first runs the base arrow logic, then on its first frame releases the arrow, swaps the
 * bow sprite and disables the board colliders. The arrow is stopped by ground, ceiling or wall-end
 * hits, by low speed or after phase time 300, and then the phase closes. SetTrigger and
 * ResetTrigger also carry the trigger state over to the boards.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia {
	/**
	 * 曲射ギミックのクラス.
	 */
	public class GimmickCurveArrow : GimmickArrow
	{
		/// <summary>
		/// Speed at or below which the flying arrow counts as stopped.
		/// </summary>
		private static readonly int STOP_MAGNITUDE = 50;
		/// <summary>
		/// Any child not named "1" or "2" is a board, so GetComponent may return null here; the
		/// later loops check for that.
		/// </summary>
		private List<tk2dSprite> f_boardSprites		= new List<tk2dSprite>();		// 足場のスプライト
		private Vector3 f_lastPosition				= new Vector3();				// 最後に置いた位置
		
		//----------------------------------------------------------------------------
		/**
		 * コンストラクタ.
		 */
		public GimmickCurveArrow() {
		}
		
		//----------------------------------------------------------------------------
		/**
		 * オブジェクト及び情報の作成.
		 */
		protected override void CreateObjectInfo() {
			// 座標を決定するためだけに使うので作らない
			f_rigidbodys = new Rigidbody[2];
			f_sprites = new tk2dSprite[2];
			// Slot 0 is the arrow and slot 1 the bow, in all three arrays.
			f_objects = new GameObject[2];
			
			// 子供を渡る
			for (int i = 0; i < gameObject.transform.childCount; i++) {
				Transform t = gameObject.transform.GetChild(i);
				if (t.gameObject.name == "1") {
					f_rigidbodys[1] = t.gameObject.rigidbody;
					f_rigidbodys[1].isKinematic = true;
					f_rigidbodys[1].constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
					AddCollisionEvent(t.gameObject);
					f_sprites[1] = t.gameObject.GetComponent<tk2dSprite>();
					AdjustColliderDepth(f_sprites[1]);
					t.gameObject.name = GIMMICK_NAME_TRIGGER + "bow";
					f_objects[1] = t.gameObject;
				}
				else if (t.gameObject.name == "2") {
					f_rigidbodys[0] = t.gameObject.rigidbody;
					f_rigidbodys[0].isKinematic = true;
					// The arrow also freezes Z rotation, since OnFixedUpdate sets its rotation
					// directly.
					f_rigidbodys[0].constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
					f_rigidbodys[0].collider.isTrigger = true;
					AddCollisionEvent(t.gameObject);
					f_sprites[0] = t.gameObject.GetComponent<tk2dSprite>();
					AdjustColliderDepth(f_sprites[0]);
					t.gameObject.name = GIMMICK_NAME_TRIGGER + "arrow";
					f_objects[0] = t.gameObject;
				}
				else {
					f_boardSprites.Add(t.gameObject.GetComponent<tk2dSprite>());
				}
			}
			
			// キャラクターのアニメーターを取得
			f_mainAnimator = gameObject.GetComponent<Animator>();

			// 注目オブジェクトの設定
			f_focusSprite.SetParentGameObject(f_objects[0]);
			f_focusSprite.SetPosition(0.0f, 0.0f, 3.0f);
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 物理挙動を置く更新.
		 */
		public override void OnFixedUpdate() {
			if (GetPhase() == PHASE_ATTACK && f_rigidbodys[0].isKinematic == false) {

				// The angle runs from the last stored position to the current one, for example a
				// move of (+10, +10) gives 45 degrees.
				float curveZ = Mathf.Atan2(f_objects[0].transform.position.y - f_lastPosition.y, f_objects[0].transform.position.x - f_lastPosition.x) * Mathf.Rad2Deg;

				f_objects[0].transform.localRotation = Quaternion.Euler(0, 0, curveZ);

				// Storing the position after the rotation makes each physics step compare against
				// the previous step only.
				f_lastPosition.Set(f_objects[0].transform.position.x, f_objects[0].transform.position.y, f_objects[0].transform.position.z);
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 矢発射.
		 */
		protected override void _Attack() {
			base._Attack();
			
			// 発射瞬間
			if (GetPhaseTime() == 0) {

				// 飛ばした
				f_activated = false;

				// 弾に当たり判定をつける
				f_objects[0].name = GIMMICK_NAME_ATTACK + "arrow";
				f_objects[0].collider.enabled = true;
				f_rigidbodys[0].isKinematic = false;
				
				// 攻撃方法
				f_rigidbodys[0].velocity = new Vector3(1000.0f, f_objects[0].transform.localEulerAngles.z * 20.0f, 0);

				// 最後の位置
				f_lastPosition.Set(f_objects[0].transform.position.x, f_objects[0].transform.position.y, f_objects[0].transform.position.z);

				// 画像差し替え
				f_sprites[1].SetSprite("gimmick24");
				for (int i = 0; i < f_boardSprites.Count; i++) {
					// With the board colliders off, the boards no longer block the released arrow.
					f_boardSprites[i].gameObject.collider.enabled = false;
				}
				
				// 矢発射音
				sound.effect.PlayOneShot(Constant.SE_ARROW, 0, 1.0f, 1.0f, 0);

				// 次のフェーズへ
				SetPhaseTime(1);
			}
			else if (Time.timeScale > 0.0f) {

				// 発射後のみ外に行くと削除
				if (f_rigidbodys[0].isKinematic == true
					|| f_rigidbodys[0].velocity.magnitude <= STOP_MAGNITUDE
					|| GetPhaseTime() > 300) {
					f_rigidbodys[0].isKinematic = true;
					SetPhase(PHASE_CLOSE);
				}
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 衝突処理の登録が終わった直後の更新.
		 */
		protected override void OnCollideBegin(Collider collider, string colliderName) {
			base.OnCollideBegin(collider, colliderName);
			if (GetPhase() == PHASE_ATTACK) {
				// Forwards with a null param, and only while the arrow is in flight.
				OnCollideObject(collider.gameObject, null, null);
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * オブジェクトとの衝突時の処理.
		 */
		protected override void OnCollideObject(GameObject collideObject, object param, GameObject hitObject) {
			base.OnCollideObject(collideObject, param, hitObject);

			// 発射判定
			if (GetPhase() == PHASE_ATTACK) {
				// 足場で止める
				if (collideObject.name.EndsWith(StageConstruct.GROUND_NAME) || collideObject.name.StartsWith(StageConstruct.CEILING_NAME) || collideObject.name.StartsWith(StageConstruct.WALL_END_NAME)) {
					f_rigidbodys[0].isKinematic = true;
				}

			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 有効な衝突チェックに戻す.
		 */
		public override void SetTrigger(bool trigger) {
			base.SetTrigger(trigger);

			for (int i = 0; i < f_boardSprites.Count; i++) {
				// Boards without a sprite or collider are skipped.
				if (f_boardSprites[i] != null && f_boardSprites[i].gameObject.collider != null) {
					f_boardSprites[i].gameObject.collider.isTrigger = trigger;
				}
			}
		}

		//----------------------------------------------------------------------------
		/**
		 * 判定をなしに.
		 */
		public override void ResetTrigger() {
			base.ResetTrigger();
			
			for (int i = 0; i < f_boardSprites.Count; i++) {
				if (f_boardSprites[i] != null && f_boardSprites[i].gameObject.collider != null) {
					// After the base reset the board colliders become solid again.
					f_boardSprites[i].gameObject.collider.isTrigger = false;
				}
			}
		}
	}
}
