/*
 * Runs a gunpowder pot that explodes on Activate and damages everything in a band around it. On
 * its own, a player character's touch only marks the pot. CreateObjectInfo turns child "1" into a
 * kinematic trigger pot and keeps child "null_eff" as the anchor for the explosion animation,
 * which starts hidden. On its first tick the explode phase plays the sound, turns the pot into an
 * attack object and shows the effect. In the same tick it sweeps rays across the area to damage
 * each hit object once, then hides the pot. It then waits until more than 10 ticks have passed and
 * the Open animation has stopped, before marking itself used and returning to PHASE_CLOSED_END.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evlelia
{
	/// <summary>
	/// 火薬ギミックのクラス。
	/// </summary>
	public class GimmickGunpowder : GimmickObject
	{
		#region public 定数

		#endregion

		#region private 定数

		//! オブジェクト配列のインデックス
		private const int OBJECT_POT = 0; //! 火の消えたおかん
		private const int OBJECT_NULL = 1; //! nullオブジェクト
		private const int OBJECT_NUM = 2;

		//! フェーズ
		private const int PHASE_EXPLODE = 0;
		#endregion

		#region インスペクタ設定項目

		#endregion

		#region private メンバ

		#endregion

		#region 参照型のメンバ

        /// <summary>
        /// Explosion animation, created in CreateObjectInfo and shown only during the explode
        /// phase.
        /// </summary>
        AnimationSprite f_effectSprite;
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
            f_objects = new GameObject[OBJECT_NUM];
            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                Transform transform = gameObject.transform.GetChild(i);
                if (transform.gameObject.name == "1")
                {
                    transform.gameObject.rigidbody.isKinematic = true;
                    transform.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
                    transform.gameObject.collider.isTrigger = true;
                    AddCollisionEvent(transform.gameObject);

                    AdjustColliderDepth(transform.gameObject);
                    transform.gameObject.name = GIMMICK_NAME_TRIGGER + "pot";
                    f_objects[0] = transform.gameObject;
                }
                else if (transform.gameObject.name == "null_eff")
                {
                    // This child only positions the explosion effect and gets no physics setup.
                    f_objects[1] = transform.gameObject;
                }
            }

            // フォーカススプライト
            f_focusSprite.SetParentGameObject(f_objects[0]);
            f_focusSprite.SetPosition(0, 50, 2);

            // 爆発エフェクト
            f_effectSprite = graphic.AddSprite(typeof(AnimationSprite), Work.game.GetStage().GetStageConstruct()) as AnimationSprite;
            // Kept hidden until _Explode shows it, so nothing is drawn before the pot goes off.
            f_effectSprite.Hide();
		}
		#endregion

		#region 火薬操作

		#region 各フェーズの共通処理

		/// <summary>
		/// 更新。
		/// </summary>
		public override void OnUpdate()
		{
			int phase = GetPhase();
			if (phase == PHASE_EXPLODE)
			{
				_Explode();
			}
		}

		/// <summary>
		/// 爆発時の処理
		/// </summary>
		private void _Explode()
		{
			if (GetPhaseTime() == 0)
			{
                // Clears the touch guard so OnCollideObject can react again once the phase is back
                // at PHASE_CLOSED_END.
                f_activated = false;
                sound.effect.PlayOneShot(Constant.SE_EXPLOSION);

                // 爆発エフェクトを設定
                f_objects[0].collider.enabled = true;
                // Re-enabling the collider and switching to the attack name prefix turns the pot
                // from a touch trigger into a damaging object.
                f_objects[0].name = GIMMICK_NAME_ATTACK + "pot";
                // This path must match the entry returned by GetLoadPrefabNames.
                f_effectSprite.SetData("AnimPrefabs/game/eff_damage_explode_under1");
                f_effectSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
                f_effectSprite.SetParentGameObject(f_objects[1]);
                f_effectSprite.SetPosition(0, 0, -1);
                f_effectSprite.Show();
                f_effectSprite.PlayAnimation("Open");

                // ダメージ検知
                // ダメージを与えたオブジェクトのリスト
                List<GameObject> damagedList = new List<GameObject>();
                // 初期位置
                Vector3 rayPosition = f_objects[0].transform.position;
                // ダメージウェーブ
                Vector2 wave = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
                // 左右への幅
                float width = f_objects[0].collider.bounds.size.x * 3.0f;
                // 開始位置を左へずらす
                rayPosition.x -= f_objects[0].collider.bounds.size.x * 1.5f;
                // Rays start 10 units above the pot's centre at z = -10. For a pot collider 40
                // wide, width is 120 and each row spans from 60 left to 60 right of the centre.
                rayPosition.y += 10.0f;
                rayPosition.z = -10.0f;
                // 下から上に向かって横薙ぎに判定
                const int AREA = 7;
                // Seven rows 50 apart put the rays at +10, +60 and so on up to +310 above the
                // pot's centre.
                for (int i = 0; i < AREA; ++i)
                {
                    // Each row is cast rightward from its left end and then leftward from its
                    // right end, because Physics.RaycastAll does not report a collider that
                    // contains the ray origin.
                    RaycastHit[] hits = Physics.RaycastAll(rayPosition, Vector3.right, width);
                    for (int j = 0; j < hits.Length; ++j)
                    {
                        // damagedList keeps an object from being damaged twice across both
                        // directions and all rows. An object is added only when Damage returns
                        // true, so one that took no damage can be tried again by a later ray.
                        if (!damagedList.Contains(hits[j].collider.gameObject) && Damage(hits[j], f_objects[0], ref wave))
                        {
                            damagedList.Add(hits[j].collider.gameObject);
                        }
                    }
                    rayPosition.x += width;
                    hits = Physics.RaycastAll(rayPosition, Vector3.left, width);
                    for (int j = 0; j < hits.Length; ++j)
                    {
                        if (!damagedList.Contains(hits[j].collider.gameObject) && Damage(hits[j], f_objects[0], ref wave))
                        {
                            damagedList.Add(hits[j].collider.gameObject);
                        }
                    }
                    // Returns to the left end before stepping up, so every row covers the same
                    // span.
                    rayPosition.x -= width;
                    rayPosition.y += 50;
                }

                // The pot vanishes while the effect keeps playing; SetPhaseTime(1) stops the
                // first-tick work from repeating.
                f_objects[0].SetActive(false);
                SetPhaseTime(1);
            }
            else if (GetPhaseTime() > 10 && !f_effectSprite.IsAnimating(Menu.ANIMATION_OPEN_HASH))
            {
                // Reached when more than 10 ticks have passed and the Open animation is no longer
                // playing, whichever comes later.
                f_used.value = true;
                gameObject.SetActive(false);
                f_effectSprite.Hide();
                SetPhase(PHASE_CLOSED_END);
            }
        }

        #endregion

        #region 共通処理

        /// <summary>
        /// The null param makes the handler add the damage effect for direct collisions.
        /// </summary>
        protected override void OnCollideBegin(Collider collider, string colliderName) { OnCollideObject(collider.gameObject, null, null); }

        /// <summary>
        /// オブジェクトとの接触処理
        /// </summary>
        /// <param name="collideObject">当たり判定のあるゲームオブジェクト</param>
        /// <param name="param">引数</param>
        /// <param name="hitObject">もう一方のゲームオブジェクト</param>
        protected override void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
        {
            // もう反応した火薬は無視する
            if (f_activated == false && GetPhase() == PHASE_CLOSED_END && collideObject.name.StartsWith(GameCharacter.PREFIX_NAME))
            {
                // Reached only while the pot is idle in PHASE_CLOSED_END and not yet touched. A
                // player touch plays the hit sound and turns the collider off, but the explosion
                // itself comes only from Activate.
                PlayDamageSE();
                f_objects[0].collider.enabled = false;
                // 作動中であることをマーク
                f_activated = true;

                if (param == null || (Boolean)param)
                {
                    AddDamageEffect(collideObject, f_objects[0], f_focusSprite.gameObject);
                }
            }
        }

        #endregion

        #region その他

        /// <summary>
		/// 火薬に火をつける。
		/// </summary>
		public override void Activate()
		{
			SetPhase(PHASE_EXPLODE);
		}

        /// <summary>
        /// 座標を取得する
        /// ボスの攻撃目標としてのみ使用
        /// </summary>
        public override Vector3 GetPosition()
        {
            // Returns the pot's world position.
            return f_objects[0].transform.position;
        }

        /// <summary>
        /// 事前に読みこむべきリソースのパスを取得する。
        /// </summary>
        public override string[] GetLoadPrefabNames()
        {
            // Prefab paths to load in advance; this list holds the explosion effect that _Explode
            // sets.
            return new string[]
			{
                "AnimPrefabs/game/eff_damage_explode_under1"
			};
        }

		/// <summary>
		/// 当たり判定をリセットする
		/// </summary>
		public override void ResetTrigger()
		{
			base.ResetTrigger();
			f_objects[0].collider.isTrigger = true;
		}

        /// <summary>
        /// Always returns true for this gimmick.
        /// </summary>
        public override bool IsExplode()
        {
            return true;
        }
		#endregion

		#endregion
		#endregion
	}
}
