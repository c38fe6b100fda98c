/*
 * Sets up a three-piece falling rock on top of GimmickRock and adjusts how it reacts when the
 * shake phase starts. CreateObjectInfo maps the children named "1", "2" and "3" to slots 0 to 2.
 * Each piece's rigidbody is held to its Z depth, with only Z rotation free. Only piece 1 gets
 * collision events, the trigger name, the focus sprite and the stored initial position. After the
 * base collision handling runs, the first tick of the shake phase sets a fixed velocity and
 * switches off the colliders of pieces 2 and 3. It also adds a damage effect when the colliding
 * object has a parent.
 */
using UnityEngine;
using System;

namespace Evlelia
{
	/// <summary>
	/// 落下岩ギミックのクラス。
	/// </summary>
	public class GimmickFallRock : GimmickRock
	{
		#region public 定数

		#endregion

		#region private 定数

		//! オブジェクト配列のインデックス
		private const int OBJECT_BOARD_1 = 1; //! 1枚目
		private const int OBJECT_BOARD_2 = 2; //! 2枚目
		private const int OBJECT_NUM = 3;

		#endregion

		#region インスペクタ設定項目

		#endregion

		#region private メンバ

		#endregion

		#region 参照型のメンバ

		#endregion

		#region 本体

		#region オブジェクトの生成
		/// <summary>
		/// オブジェクト情報を生成する。
		/// </summary>
		protected override void CreateObjectInfo()
        {
            // 各オブジェクトの取得
            // いらない物も取得してしまうので無駄が多い (childCountとobjects配列の要素数が合わない)
            f_rigidbodys = new Rigidbody[OBJECT_NUM];
            f_sprites = new tk2dSprite[OBJECT_NUM];
            f_objects = new GameObject[OBJECT_NUM];
            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                Transform transform = gameObject.transform.GetChild(i);

                // 1枚目の岩(本体)
                if (transform.gameObject.name == "1")
                {
                    f_rigidbodys[0] = transform.gameObject.rigidbody;
                    // Freezing X and Y rotation but not Z lets each piece spin only in the screen
                    // plane while staying at its depth.
                    f_rigidbodys[0].constraints = RigidbodyConstraints.FreezePositionZ
                        | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    AddCollisionEvent(transform.gameObject);
                    f_sprites[0] = transform.gameObject.GetComponent<tk2dSprite>();

                    AdjustColliderDepth(f_sprites[0]);
                    transform.gameObject.name = GIMMICK_NAME_TRIGGER+"rock";
                    f_objects[0] = transform.gameObject;
                    // Only piece 1's local position is recorded as the initial position; pieces 2
                    // and 3 record none.
                    f_initPosition = transform.localPosition;
                }
                else if (transform.gameObject.name == "2")
                {
                    f_rigidbodys[1] = transform.gameObject.rigidbody;
                    f_rigidbodys[1].constraints = RigidbodyConstraints.FreezePositionZ
                        | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    f_sprites[1] = transform.gameObject.GetComponent<tk2dSprite>();
                    f_objects[1] = transform.gameObject;
                }
                else if (transform.gameObject.name == "3")
                {
                    f_rigidbodys[2] = transform.gameObject.rigidbody;
                    f_rigidbodys[2].constraints = RigidbodyConstraints.FreezePositionZ
                        | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    f_sprites[2] = transform.gameObject.GetComponent<tk2dSprite>();
                    f_objects[2] = transform.gameObject;
                }
            }

            // アニメーター取得
            f_mainAnimator = gameObject.GetComponent<Animator>();

            // フォーカススプライト
            f_focusSprite.SetParentGameObject(f_objects[0]);
            // This must follow the loop, because slot 0 is filled there; the focus sprite sits at
            // offset (0, 0, 1) on piece 1.
            f_focusSprite.SetPosition(0, 0, 1);
        }
        #endregion

        #region 当たり判定

        /// <summary>
        /// オブジェクトとの接触処理
        /// </summary>
        /// <param name="collideObject">
        /// 当たり判定のあるゲームオブジェクト
        /// </param>
        /// <param name="param">
        /// 引数
        /// </param>
        /// <param name="hitObject">
        /// もう一方のゲームオブジェクト
        /// </param>
        protected override void OnCollideObject(
            GameObject collideObject,
            object param,
            GameObject hitObject)
        {
            // The base handler runs first, so any phase or phase time it sets is what the check
            // below reads.
            base.OnCollideObject(collideObject, param, hitObject);

            // フェーズと経過時間を取得
            if (GetPhase() == PHASE_SHAKE && GetPhaseTime() == 0)
            {
                // 攻撃時
	            if (collideObject.transform.parent!=null) {
	                // This branch runs only when the colliding object has a parent transform. The
	                // trigger name is put back on piece 1 before a boxed false in param can
	                // suppress the damage effect.
	                f_objects[0].name = GIMMICK_NAME_TRIGGER+"rock";
	                if (param==null || (Boolean)param) AddDamageEffect(collideObject, f_objects[0]);
                }
                // The velocity is overwritten with (-500, -100, 0) each time this block runs,
                // whatever value it held before.
                f_velocity.x = -500.0f;
                f_velocity.y = -100.0f;
                f_velocity.z = 0.0f;

                // Pieces 2 and 3 lose their colliders here while piece 1 keeps its own.
                f_objects[1].collider.enabled = false;
                f_objects[2].collider.enabled = false;
            }
        }

        #endregion
        #endregion
    }
}
