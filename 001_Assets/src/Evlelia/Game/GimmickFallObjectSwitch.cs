/*
 * Drives a switch that releases a linked falling-object gimmick when a player character touches
 * it. A touch in OnCollideObject plays a sound, disables the button collider, swaps its sprite and
 * marks the switch active. Activate then starts the fall phase, which triggers the linked gimmick
 * once and waits until it reports closing. The close phase plays the switch's Close animation.
 * Once the linked gimmick is no longer activated and the animation is idle or finished, it marks
 * the switch used and hides it. Position queries go to the linked gimmick, so that gimmick must be
 * set in the inspector or through SetActivateGimmick first.
 */
using UnityEngine;
using System;

namespace Evlelia
{
	/// <summary>
	/// 落下物スイッチギミックのクラス。
	/// </summary>
	public class GimmickFallObjectSwitch : GimmickSwitch
	{
		#region public 定数

		#endregion

		#region private 定数

		//! オブジェクト配列のインデックス
		private const int OBJECT_BUTTON = 0;
		private const int OBJECT_NUM = 1;

		//! フェーズ
		private const int PHASE_FALL = 0;
		#endregion

		#region インスペクタ設定項目

        [SerializeField]
		private GimmickFallObject f_fallObjectGimmick;

		#endregion

		#region private メンバ

		#endregion

		#region 参照型のメンバ

        SpriteRenderer[] f_spriteRenderers;
        SpriteList f_spriteList;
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
            f_spriteRenderers = new SpriteRenderer[OBJECT_NUM];
            f_objects = new GameObject[OBJECT_NUM];
            // Only the child named "1" is kept, as slot 0; children with any other name are passed
            // over.
            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                Transform transform = gameObject.transform.GetChild(i);

                // 羽
                if (transform.gameObject.name == "1")
                {
                    // The button is made kinematic and a trigger so it registers touches without
                    // being pushed, with its Z position and all rotation held fixed.
                    transform.gameObject.rigidbody.isKinematic = true;
                    transform.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
                    transform.gameObject.collider.isTrigger = true;
                    f_spriteList = transform.gameObject.GetComponent<SpriteList>();
                    AddCollisionEvent(transform.gameObject);
                    f_spriteRenderers[0] = transform.gameObject.GetComponent<SpriteRenderer>();

                    AdjustColliderDepth(transform.gameObject);
                    transform.gameObject.name = GIMMICK_NAME_TRIGGER+"switch";
                    f_objects[0] = transform.gameObject;
                }
            }

            // アニメーター取得
            f_mainAnimator = gameObject.GetComponent<Animator>();

            // フォーカススプライト
            f_focusSprite.SetParentGameObject(f_objects[0]);
            // The focus sprite hangs on the button found by the loop, at offset (0, 0, 2); if no
            // child is named "1", f_objects[0] is null at this point.
            f_focusSprite.SetPosition(0, 0, 2);
		}
		#endregion

		#region 落下物スイッチ操作

		#region 各フェーズの共通処理

		/// <summary>
		/// 更新。
		/// </summary>
		public override void OnUpdate()
		{
			int phase = GetPhase();
			if (phase == PHASE_FALL)
			{
				_Fall();
			}
		}

		/// <summary>
		/// 落下時の処理。
		/// </summary>
		private void _Fall()
		{
			// Phase time 0 is the first tick of the fall phase. Clearing f_activated and
			// activating the linked gimmick happen once, and SetPhaseTime(1) keeps this branch
			// from running again.
			if (GetPhaseTime() == 0)
			{
				f_activated = false;
				f_fallObjectGimmick.Activate();

				// 次のフェーズに変更
				SetPhaseTime(1);
			}
            else if (f_fallObjectGimmick.IsClosing())
            {
                // The switch stays in the fall phase until the linked gimmick reports IsClosing,
                // then hands over to the close phase.
                SetPhase(PHASE_CLOSED);
            }
		}

        #endregion

        #region 共通処理

        protected override void _Close()
        {
            if (GetPhaseTime() == 0)
            {
                // Starts the Close state on layer 0 from its beginning (normalized time 0) on the
                // first tick of the close phase.
                f_mainAnimator.Play(Animator.StringToHash("Close"), 0, 0f);
            }
            else if (!f_fallObjectGimmick.IsActivated())
            {
                // Without an animation listener, completion is judged from the animator state: a
                // name hash of 0 or the idle hash counts as finished, and any other state returns
                // and retries on the next update.
                if (f_mainAnimListener == null)
                {
                    // 待機状態かどうかをチェック
                    AnimatorStateInfo animState = f_mainAnimator.GetCurrentAnimatorStateInfo(0);
                    if (animState.nameHash != 0 && animState.nameHash != Menu.ANIMATION_IDLE_HASH)
                    {
                        return;
                    }
                }
                else
                {
                    // アニメーションの再生終了をチェック
                    if (f_mainAnimListener.IsPlaying())
                    {
                        return;
                    }
                }

                // Reached only once the linked gimmick is inactive and the animation has ended;
                // the switch is marked used, hidden and parked in PHASE_CLOSED_END.
                f_used.value = true;
                gameObject.SetActive(false);
                SetPhase(PHASE_CLOSED_END);
            }
        }

        /// <summary>
        /// Forwards with a null param, which the handler treats like true, so a direct collision
        /// also adds the damage effect.
        /// </summary>
        protected override void OnCollideBegin(Collider collider, string colliderName) { OnCollideObject(collider.gameObject, null, null); }

        /// <summary>
        /// 押しボタンへのプレイヤーの接触
        /// </summary>
        protected override void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
        {
            // もう反応したスイッチは無視する
            if (f_activated == false && collideObject.name.StartsWith(GameCharacter.PREFIX_NAME))
            {
                // f_activated guards this block, so further touches are ignored until the fall
                // phase clears it; turning the collider off stops further contacts as well.
                sound.effect.PlayOneShot(Constant.SE_SWITCH);
                f_objects[0].collider.enabled = false;
                f_spriteRenderers[0].sprite = f_spriteList.GetSprite("parts4");

                // 作動中であることをマーク
                f_activated = true;
                // A boxed false in param suppresses the damage effect; null or true adds it.
                if (param==null || (Boolean)param) AddDamageEffect(collideObject, f_objects[0]);
            }
        }

        #endregion

        #region その他

        /// <summary>
		/// スイッチを作動させる。
		/// </summary>
		public override void Activate()
		{
			SetPhase(PHASE_FALL);
		}

		/// <summary>
		/// 作動させるギミックの設定
		/// </summary>
		public override void SetActivateGimmick(GimmickObject gimmickObject)
		{
			// The as cast leaves the field null for any gimmick that is not a GimmickFallObject.
			f_fallObjectGimmick = gimmickObject as GimmickFallObject;
		}

		/// <summary>
		/// 座標を取得する。
		/// </summary>
		public override Vector3 GetPosition()
		{
			// Reports the linked gimmick's position rather than the switch's own; GetZoomPosition
			// below does the same.
			return f_fallObjectGimmick.GetPosition();
		}

		/// <summary>
		/// ズーム時の座標を取得する。
		/// </summary>
		public override Vector3 GetZoomPosition()
		{
			return f_fallObjectGimmick.GetZoomPosition();
		}

		/// <summary>
		/// 当たり判定をリセットする
		/// </summary>
		public override void ResetTrigger()
		{
			base.ResetTrigger();
			// Restores the button's trigger flag after the base reset has run.
			f_objects[0].collider.isTrigger = true;
		}
		#endregion

		#endregion

		#endregion
	}
}
