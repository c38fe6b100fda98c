/*
 * Runs a hanging beehive that drops and releases three bees. A player character's first touch
 * casts two rays down from the nest's lower corners to find the highest ground beneath it, stores
 * that landing height and starts a short swing. After the swing the nest waits idle in
 * PHASE_CLOSED_END until Activate starts the fall. On landing an effect plays and the bee parent
 * scales up from zero. The bees then fly off along two waypoints with their colliders on, and
 * everything fades before the gimmick is hidden. While the bees are out, each update also circles
 * every bee around its recorded start position.
 */
using UnityEngine;
using System;

namespace Evlelia
{
	/// <summary>
	/// はちの巣ギミックのクラス。
	/// </summary>
	public class GimmickHoneycomb : GimmickObject
	{
		#region public 定数

		#endregion

		#region private 定数

		/// <summary>
		/// Sets the length of the bee arrays and of the loops over slots 2 to 4;
		/// GetNumOfAttackObject reports the same count.
		/// </summary>
		private static readonly int BEE_MAX = 3;

		//! オブジェクト配列のインデックス
		private const int OBJECT_NEST = 0; //! 通常の巣
		private const int OBJECT_BEE_PARENT = 1; //! 蜂親
		private const int OBJECT_BEE_01 = 2; //! はち1
		private const int OBJECT_BEE_02 = 3; //! はち2
		private const int OBJECT_BEE_03 = 4; //! はち3
		private const int OBJECT_NUM = 5;

		//! フェーズ
		private const int PHASE_SHAKE = 0;
		private const int PHASE_FALL = 1;
		private const int PHASE_APPEAR = 2;
		private const int PHASE_ATTACK = 3;
		private const int PHASE_FADE_OUT = 4;

		//! 設定値
		private static readonly int[] BeeDegrees = new int[]{40, 30, 50};
		/// <summary>
		/// Per-bee angle steps and radii, indexed like the bees; each array needs at least BEE_MAX
		/// entries.
		/// </summary>
		private static readonly Vector2[] BeeRadiuses = new Vector2[]{new Vector2(-25, 15),
			new Vector2(10, 20), new Vector2(10, 5)};
		#endregion

		#region インスペクタ設定項目

		#endregion

		#region private メンバ

		//! 落下する座標
		private float f_targetHeight;
		//! 蜂の初期位置
		private Vector3[] f_beePositions = new Vector3[BEE_MAX];
		//! 蜂の円運動用角度
		private int[] f_angles = new int[BEE_MAX];
		#endregion

		#region 参照型のメンバ

		//! 着地するエフェクト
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
            f_rigidbodys = new Rigidbody[OBJECT_NUM];
            f_sprites = new tk2dSprite[OBJECT_NUM];
            f_objects = new GameObject[OBJECT_NUM];
            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                Transform transform = gameObject.transform.GetChild(i);

                // 通常の巣
                if (transform.gameObject.name == "1")
                {
                    // The nest starts kinematic with all rotation frozen, so it hangs in place
                    // until the scripted fall moves it.
                    f_rigidbodys[0] = transform.gameObject.rigidbody;
                    f_rigidbodys[0].constraints = RigidbodyConstraints.FreezePositionZ
                        | RigidbodyConstraints.FreezeRotation;
                    f_rigidbodys[0].isKinematic = true;
                    AddCollisionEvent(transform.gameObject);
                    f_sprites[0] = transform.gameObject.GetComponent<tk2dSprite>();

                    AdjustColliderDepth(f_sprites[0]);
                    transform.gameObject.name = GIMMICK_NAME_TRIGGER+"nest";
                    f_objects[0] = transform.gameObject;
                }
                // 蜂親
                else if (transform.gameObject.name == "2")
                {
                    transform.gameObject.SetActive(true);

                    // 蜂
                    for (int j = 0; j < transform.childCount; ++j)
                    {
                        Transform child = transform.GetChild(j);
                        // Bee j goes to slot 2 + j, so the bee parent may hold at most BEE_MAX
                        // children; a fourth would index past f_beePositions.
                        f_rigidbodys[2 + j] = child.gameObject.rigidbody;
                        f_rigidbodys[2 + j].constraints = RigidbodyConstraints.FreezePositionZ
                            | RigidbodyConstraints.FreezeRotation;
                        f_rigidbodys[2 + j].isKinematic = true;
                        f_sprites[2 + j] = child.gameObject.GetComponent<tk2dSprite>();

                        AdjustColliderDepth(f_sprites[2 + j]);
                        // Bees carry the attack name prefix, while the nest carries the trigger
                        // prefix.
                        child.gameObject.name = GIMMICK_NAME_ATTACK+"bee";
                        f_objects[2 + j] = child.gameObject;
                        // These local start positions are the centres of the circular motion
                        // applied in OnUpdate.
                        f_beePositions[j].Set(
                            child.gameObject.transform.localPosition.x,
                            child.gameObject.transform.localPosition.y,
                            child.gameObject.transform.localPosition.z
                        );
                    }

                    f_objects[1] = transform.gameObject;
                    // Vector3.forward is (0, 0, 1), which gives the bee parent zero width and
                    // height until _Apeear scales it up.
                    f_objects[1].gameObject.transform.localScale = Vector3.forward;
                    // The bee parent stays inactive until the appear phase turns it on.
                    transform.gameObject.SetActive(false);
                }
            }

            // フォーカススプライト
            f_focusSprite.SetParentGameObject(f_objects[0]);
            f_focusSprite.SetPosition(0, 0, 0.01f);

            // 着地するエフェクト
            f_effectSprite = graphic.AddSprite(typeof(AnimationSprite), Work.game.GetStage().GetStageConstruct()) as AnimationSprite;
		}
		#endregion

		#region 迎撃操作

		#region 各フェーズの共通処理

		/// <summary>
		/// 更新。
		/// </summary>
		public override void OnUpdate()
		{
            int phase = GetPhase();
            // A phase handler may change the phase, so the bee motion below reads the phase again
            // after the switch.
            switch (phase)
			{
            case PHASE_SHAKE:
                _Shake();
                break;
            case PHASE_FALL:
                _Fall();
                break;
            case PHASE_APPEAR:
                _Apeear();
                break;
            case PHASE_ATTACK:
                _Attack();
                break;
            case PHASE_FADE_OUT:
                _FadeOut();
                break;
			}

            // 蜂操作
            if (GetPhase() == PHASE_APPEAR || GetPhase() == PHASE_ATTACK)
            {
                // Each tick a bee sits at x = start.x + cos(angle) * radius.x and y = start.y +
                // sin(angle) * radius.y. For bee 0 at angle 0 that is start.x - 25 and start.y.
                // Its angle then grows by a fixed 40 per tick, so the motion depends on update
                // count, not elapsed time.
                for (int i = 0; i < BEE_MAX; ++i)
                {
                    Vector3 position = f_beePositions[i];
                    position.x += Mathf.Cos(f_angles[i]) * BeeRadiuses[i].x;
                    position.y += Mathf.Sin(f_angles[i]) * BeeRadiuses[i].y;
                    f_objects[2 + i].transform.localPosition = position;
                    f_angles[i] += BeeDegrees[i];
                }
            }
		}

        private void _Shake()
        {
            // 回転させて対称な形で戻す
            if (GetPhaseTime() == 0)
            {
                // The swing goes to 30 over 7 ticks, then at tick 8 to -30 over 14, at tick 23
                // back to 0 over 7, and ends at tick 31. SetPhaseTime(1) moves the clock off 0 so
                // the first step is not repeated.
                MoveRotation(0, 0, 0, 30, 7, Mathf.InterpolationMode.Linear);
                SetPhaseTime(1);
            }
            else if (GetPhaseTime() == 8)
            {
                MoveRotation(0, 0, 0, -30, 14, Mathf.InterpolationMode.Linear);
            }
            else if (GetPhaseTime() == 23)
            {
                MoveRotation(0, 0, 0, 0, 7, Mathf.InterpolationMode.Linear);
            }
            else if (GetPhaseTime() >= 31) // 揺れ時間終了すると次のフェーズ
            {
                // The swing ends in the idle PHASE_CLOSED_END; the fall only starts when Activate
                // is called.
                SetPhase(PHASE_CLOSED_END);
            }
        }

        private void _Fall()
        {
            if (GetPhaseTime() == 0)
            {
                // Stops any unfinished swing and sets the nest upright before the fall begins.
                CancelMoveRotation(0);
                f_objects[0].transform.localRotation = Quaternion.Euler(0, 0, 0);
                f_rigidbodys[0].isKinematic = true;
                f_rigidbodys[0].collider.isTrigger = true;
                Vector3 position = gameObject.transform.position;
                // Moves to the stored landing height over 20 ticks, keeping the current x and z.
                MovePosition(-1, position.x, f_targetHeight, position.z, 20, Mathf.InterpolationMode.Add);
            }
            else if (!IsPositionMoving(-1))
            {
                // 着地するエフェクト
                f_effectSprite.SetData("AnimPrefabs/game/eff_landing");
                f_effectSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
                // The landing effect is placed 40 below the gimmick's position and one unit nearer
                // in z.
                f_effectSprite.SetPosition(
                    gameObject.transform.position.x,
                    gameObject.transform.position.y - 40,
                    gameObject.transform.position.z - 1
                );
                f_effectSprite.PlayAnimation("Open");

                SetPhase(PHASE_APPEAR);
            }
        }

        private void _Apeear()
        {
            if (GetPhaseTime() == 0)
            {
                for (int i = 0; i < BEE_MAX; ++i)
                {
                    // Bees are shown with their colliders off, so they cannot hit anything until
                    // the attack phase.
                    f_rigidbodys[2 + i].isKinematic = true;
                    f_rigidbodys[2 + i].collider.enabled = false;
                    f_rigidbodys[2 + i].collider.isTrigger = true;
                    f_objects[2 + i].SetActive(true);
                    Vector3 localPosition = f_objects[2 + i].transform.localPosition;
                    // A z of -1.1 puts each bee in front of the nest.
                    localPosition.z = -1.1f;
                    f_objects[2 + i].transform.localPosition = localPosition;
                }

                Vector3 scale = Vector3.one;
                // Mirrors the target scale when the parent is flipped horizontally: a parent x
                // scale of -1 gives (-1, 1, 1), and any other parent scale gives (1, 1, 1). A
                // parent transform must exist.
                if (gameObject.transform.parent.localScale.x == -1)
                {
                    scale.x *= -1;
                }

                // 蜂を出現させる
                f_objects[1].SetActive(true);
                // Grows the bee parent from its zero size to the target scale over 5 ticks.
                MoveScale(1, scale, 5, Mathf.InterpolationMode.Sub);
            }
            else if (!IsScaleMoving(-1))
            {
                SetPhase(PHASE_ATTACK);
            }
        }

        private void _Attack()
        {
            if (GetPhaseTime() == 0)
            {
                sound.effect.PlayOneShot(Constant.SE_BEE);
                f_activated = false;
                for (int i = 0; i < BEE_MAX; ++i)
                {
                    // Bee colliders turn on only here, at the start of the attack.
                    f_objects[2 + i].collider.enabled = true;
                }

                // 移動終了位置
                UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
                // Viewport point (1, 1) is the camera's top-right corner; only its world y is used
                // below.
                Vector3 backTop = camera.ViewportToWorldPoint(Vector2.one);
                Vector3 position = f_objects[1].transform.position;
                Vector3[] targets = new Vector3[2];
                // The two waypoints are relative to the bee parent. Starting from (0, 100) with a
                // camera top y of 400, they are (850, 400) and then (1500, 650), covered over 70
                // ticks.
                targets[0].Set(position.x + 850, position.y + 300, position.z);
                targets[1].Set(position.x + 1500, position.y + backTop.y + 150, position.z);
                MovePositions(1, targets, 70, Mathf.InterpolationMode.Add, false);

                // Keeps the setup from repeating; the phase then ends once the movement stops.
                SetPhaseTime(1);
            }
            else if (!IsPositionMoving(-1))
            {
                SetPhase(PHASE_FADE_OUT);
            }
        }

        private void _FadeOut()
        {
            // 透明にする
            for (int i = 0; i < f_sprites.Length; ++i)
            {
                // f_sprites[1] is never filled, because the bee parent gets no sprite entry, so
                // null slots are skipped.
                if (f_sprites[i] != null)
                {
                    Color color = f_sprites[i].color;
                    // Alpha falls linearly from 1 to 0 over FADE_OUT_TIME ticks; with a fade time
                    // of 20, tick 5 gives 0.75. A sprite is deactivated once its alpha is exactly
                    // 0.
                    color.a = (float)(FADE_OUT_TIME - GetPhaseTime()) / (float)FADE_OUT_TIME;
                    f_sprites[i].color = color;
                    if (color.a == 0)
                    {
                        f_sprites[i].gameObject.SetActive(false);
                    }
                }
            }

            // At the end the nest is marked used, the landing effect is hidden and the whole
            // gimmick is deactivated.
            if (GetPhaseTime() >= FADE_OUT_TIME)
            {
                f_used.value = true;
                f_effectSprite.Hide();
                gameObject.SetActive(false);
                SetPhase(PHASE_CLOSED_END);
            }
        }

        #endregion

        #region 共通処理

        /// <summary>
        /// The null param lets the handler add the damage effect for direct collisions.
        /// </summary>
        protected override void OnCollideBegin(Collider collider, string colliderName) { OnCollideObject(collider.gameObject, null, null); }

        /// <summary>
        /// 巣の起動
        /// </summary>
        /// <param name="collideObject">プレイヤーのゲームオブジェクト</param>
        protected override void OnCollideObject(
            GameObject collideObject,
            object param,
            GameObject hitObject)
        {
            // もう反応した巣は無視する
            // プレイヤーからのオブジェクト以外の接触は無視する
            if (f_activated == false && GetPhase() == PHASE_CLOSED_END && collideObject.name.StartsWith(GameCharacter.PREFIX_NAME))
            {
                // Only an idle, untouched nest reacts to a player character; f_activated then
                // blocks further touches.
                PlayDamageSE();
                f_activated = true;
                f_objects[0].collider.enabled = false;

                // 下方向にRayを飛ばし地面と衝突した箇所の高さを落下先とする
                f_targetHeight = -Mathf.Infinity;
                // 左下から
                Vector3 position = f_sprites[0].gameObject.transform.position;
                // Each ray starts at the nest's centre height, shifted left or right by half its
                // collider width.
                position.x -= f_sprites[0].gameObject.collider.bounds.extents.x;
                RaycastHit[] hits = Physics.RaycastAll(position, Vector3.down, 1000);
                if (hits != null)
                {
                    for (int i = 0; i < hits.Length; ++i)
                    {
                        // Only colliders whose names end with the ground name count, and the
                        // highest hit point is kept.
                        if (hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                        {
                            if (f_targetHeight < hits[i].point.y)
                            {
                                f_targetHeight = hits[i].point.y;
                            }
                        }
                    }
                }
                // 右下から
                position = f_sprites[0].gameObject.transform.position;
                position.x += f_sprites[0].gameObject.collider.bounds.extents.x;
                // The highest ground hit from both rays wins, and half the nest's height is then
                // added so its centre rests above it: a hit at 120 with extents.y of 30 gives 150.
                // If neither ray hits ground, the target stays at negative infinity.
                hits = Physics.RaycastAll(position, Vector3.down, 640);
                if (hits != null)
                {
                    for (int i = 0; i < hits.Length; ++i)
                    {
                        if (hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                        {
                            if (f_targetHeight < hits[i].point.y)
                            {
                                f_targetHeight = hits[i].point.y;
                            }
                        }
                    }
                }
                // 足場の底分を補正
                f_targetHeight += f_sprites[0].gameObject.collider.bounds.extents.y;

                if (param == null || (Boolean)param)
                    AddDamageEffect(collideObject, f_objects[0]);

                // Starts only the swing; the fall waits for Activate.
                SetPhase(PHASE_SHAKE);
            }
        }

        #endregion

        #region その他

        /// <summary>
        /// ギミックが起動しているかどうか
        /// </summary>
        public override bool IsActivated()
        {
            // The nest counts as activated from the fall through the fade, but not while idle or
            // swinging.
            return GetPhase() != PHASE_CLOSED_END && GetPhase() != PHASE_SHAKE;
        }

        /// <summary>
		/// 迎撃を開始する
		/// </summary>
		public override void Activate()
		{
			SetPhase(PHASE_FALL);
		}

        /// <summary>
        /// 座標を取得する
		/// ボスの攻撃目標としてのみ使用
        /// </summary>
        public override Vector3 GetPosition()
        {
            // Returns the bee parent's position, not the nest's.
            return f_objects[1].transform.position;
        }

        /// <summary>
        /// はちの数を取得する。
        /// </summary>
		public override int GetNumOfAttackObject()
        {
            return BEE_MAX;
        }

		/// <summary>
        /// 攻撃処理を行うオブジェクトを取得する
        /// </summary>
        public override GameObject GetAttackObject(int index = 0)
        {
            // Valid for index 0 to BEE_MAX - 1, which maps to slots 2 to 4; the default of 0 gives
            // the first bee.
            return f_objects[2 + index];
        }
		#endregion
		#endregion
		#endregion
	}
}
