/*
 * Provides the shared base for stage gimmicks: a per-frame phase clock, the close-out sequence,
 * collider depth fixes, character and gimmick lookup from hit colliders, gimmick damage,
 * tween-state flags and a focus highlight sprite. Awake creates the hidden focus sprite, lets the
 * subclass fill its object arrays and animator through CreateObjectInfo, sizes the movement flag
 * arrays from f_objects, and starts in PHASE_WAIT. Each frame, Update clears the phase-changed
 * mark, runs the subclass OnUpdate, and runs _Close while the phase is PHASE_CLOSE. LateUpdate
 * then advances the phase time unless the phase or its time was set during that frame. Collision
 * callbacks from CollisionEvent components, and forced collisions through CollideObject, pass a
 * gate set by EnableCollide/DisableCollide before reaching the virtual handlers.
 */
using System;
using UnityEngine;

namespace Evlelia
{
    //--------.--------.--------.--------.--------.--------.--------.--------
    /// <summary>
    /// ギミック基底クラス.
    /// ギミックで使われているオブジェクトはGimmickObjectで統括する.
    /// </summary>
	public abstract partial class GimmickObject : Object
	{
        //--------------------------------------------------------------------
        public static readonly string GIMMICK_NAME_PREFIX = "gimmick_";
        /// <summary>
        /// Every gimmick object name starts with GIMMICK_NAME_PREFIX. Damage matches a hit
        /// collider's name against GIMMICK_NAME_TRIGGER to tell a gimmick part apart from a
        /// character or enemy.
        /// </summary>
        public static readonly string GIMMICK_NAME = GIMMICK_NAME_PREFIX + "object_";
        public static readonly string GIMMICK_NAME_TRIGGER = GIMMICK_NAME_PREFIX + "trigger_";
        public static readonly string GIMMICK_NAME_STAND = GIMMICK_NAME_PREFIX + "stand_";
        public static readonly string GIMMICK_NAME_ATTACK = GIMMICK_NAME_PREFIX + "attack_";
        public static readonly string GIMMICK_NAME_BUMPER = GIMMICK_NAME_PREFIX + "bumper_";

        //--------------------------------------------------------------------
        /// <summary>
        /// フェード.
        /// </summary>
        protected static readonly int FADE_OUT_TIME = 10;

        /// <summary>
        /// 当たり判定深さ.
        /// </summary>
		protected static readonly float COLLIDER_DEPTH = 150f;

        /// <summary>
        /// フェーズ.
        /// </summary>
        protected const int PHASE_WAIT = 98;
        /// <summary>
        /// These two phase values are reserved. IsActivated treats every phase except PHASE_WAIT as
        /// active, and Update calls _Close every frame while the phase equals PHASE_CLOSE. A
        /// subclass that uses 98 or 99 for a phase of its own would therefore trigger that
        /// behaviour.
        /// </summary>
        protected const int PHASE_CLOSE = 99;

        //--------------------------------------------------------------------
        /// <summary>
        /// 各スプライトのRigidbodyへの参照.
        /// </summary>
        protected Rigidbody[] f_rigidbodys;

        /// <summary>
        /// 各スプライトへの参照.
        /// </summary>
        protected tk2dSprite[] f_sprites;

        /// <summary>
        /// 各ゲームオブジェクトへの参照.
        /// </summary>
        protected GameObject[] f_objects;

        /// <summary>
        /// 稼働状態かどうか.
        /// </summary>
		protected bool f_activated;

        /// <summary>
        /// ギミック情報.
        /// </summary>
        protected GimmickInfo f_info;

        /// <summary>
        /// ギミックインデックス.
        /// </summary>
		protected int f_index = -1;

        /// <summary>
        /// ギミック名称.
        /// ゲーム情報CSV内のGimmickInfoの配列の要素を取得.
        /// </summary>
		protected string f_name = string.Empty;

        /// <summary>
        /// フェーズ.
        /// </summary>
        private int f_phase;
        /// <summary>
        /// f_phaseTime counts frames spent in the current phase. f_phaseChanged records that
        /// SetPhaseTime ran during this frame, so LateUpdate leaves the new value untouched instead
        /// of incrementing it straight away.
        /// </summary>
        private int f_phaseTime;
        private bool f_phaseChanged;

        /// <summary>
        /// 一度使われたかどうか.
        /// </summary>
		protected CryptBool f_used = new CryptBool(false);

        /// <summary>
        /// アニメータ.
        /// </summary>
        protected Animator f_mainAnimator;

        /// <summary>
        /// アニメーションリスナー.
        /// 再生完了の検知.
        /// </summary>
        protected AnimationListener f_mainAnimListener;

        /// <summary>
        /// フォーカス有効.
        /// </summary>
        protected bool f_focusEnabled;

        /// <summary>
        /// フォーカスアニメーションのスプライト.
        /// </summary>
        protected AnimationSprite f_focusSprite;

        /// <summary>
        /// 衝突判定を実行するかどうか.
        /// </summary>
        private bool f_enableCollide = true;

        /// <summary>
        /// ダメージエフェクトのスプライト.
        /// </summary>
        protected AnimationSprite f_damageEffect;

        //--------------------------------------------------------------------
        /// <summary>
        /// 移動.
        /// </summary>
        private bool[] f_positionMoves;
        /// <summary>
        /// These flags track tweens. Each array is indexed like f_objects, and the single bools
        /// stand for the gimmick's own gameObject, which is index -1. The Is...Moving queries read
        /// them, and the On...Complete callbacks and Cancel methods clear them.
        /// </summary>
        private bool[] f_rotateMoves;
        private bool[] f_scaleMoves;
        private bool[] f_alphaMoves;
        private bool f_positionMoved;
        private bool f_rotateMoved;
        private bool f_scaleMoved;
        private bool f_alphaMoved;

        //--------------------------------------------------------------------
		protected GimmickObject()
		{
		}

        /// <summary>
        /// 初期化前.
        /// </summary>
        protected override void Awake()
        {
            // フォーカス.
            f_focusSprite = (graphic.AddSprite(typeof(AnimationSprite), Work.game.GetStage().GetStageConstruct())) as AnimationSprite;
            // The focus effect is attached to the stage construct and drawn on the
            // GAME_OBJECT_ATTACK render target. It stays hidden until ShowFocus.
            f_focusSprite.SetData("AnimPrefabs/game/eff_gimmick_operate");
            f_focusSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
            f_focusSprite.Hide();

            // 初期化.
            CreateObjectInfo();

            // 移動.
            if (f_objects != null) {
                // The flag arrays are sized only after CreateObjectInfo has run, because that is
                // where a subclass fills f_objects. If it leaves f_objects null, the arrays stay
                // null and every per-index query returns false.
                f_positionMoves = new bool[f_objects.Length];
                f_rotateMoves = new bool[f_objects.Length];
                f_scaleMoves = new bool[f_objects.Length];
                f_alphaMoves = new bool[f_objects.Length];
            }

            // アニメーションリスナー.
            if (f_mainAnimator != null) {
                // The listener is looked up only when CreateObjectInfo set f_mainAnimator. When
                // the animator's object has no AnimationListener, _Close falls back to polling the
                // animator state hash.
                f_mainAnimListener = f_mainAnimator.gameObject.GetComponent<AnimationListener>();
            }

            // フェーズ.
            SetPhase(PHASE_WAIT);
        }

        /// <summary>
        /// 更新.
        /// </summary>
        protected override void Update()
        {
            // The mark is cleared before OnUpdate runs. As a result, only a phase or phase-time
            // change made during this frame's OnUpdate or _Close stops the LateUpdate increment.
            f_phaseChanged = false;

            // 更新.
            OnUpdate();

            // クローズ.
            if (GetPhase() == PHASE_CLOSE)
                _Close();
        }

        /// <summary>
        /// 遅延更新.
        /// </summary>
        protected override void LateUpdate()
        {
            // Worked example: OnUpdate calls SetPhase(5), so the time becomes 0 and this increment
            // is skipped. On the next frame OnUpdate still reads 0, and LateUpdate then raises it
            // to 1. The first update after a change therefore always sees time 0.
            if (!f_phaseChanged)
                ++f_phaseTime;
        }

        /// <summary>
        /// フェーズを設定する.
        /// </summary>
        /// <param name="phase">フェーズ.</param>
        protected void SetPhase(int phase)
        {
            // Setting the phase it already has does nothing. For example, calling
            // SetPhase(PHASE_CLOSE) every frame while closing keeps the phase time counting
            // instead of restarting _Close at time 0.
            if (f_phase != phase) {
                f_phase = phase;
                SetPhaseTime(0);
            }
        }

        /// <summary>
        /// フェーズを取得する.
        /// </summary>
        /// <returns>フェーズ.</returns>
        protected int GetPhase()
        {
            return f_phase;
        }

        /// <summary>
        /// フェーズ内時間を設定する.
        /// </summary>
        /// <param name="phaseTime">フェーズ内時間.</param>
        protected void SetPhaseTime(int phaseTime)
        {
            // Besides storing the value, this marks the frame as changed, so LateUpdate will not
            // add one on top of a value written during this frame.
            f_phaseTime = phaseTime;
            f_phaseChanged = true;
        }

        /// <summary>
        /// フェーズ内時間を取得する.
        /// </summary>
        /// <returns>フェーズ内時間.</returns>
        protected int GetPhaseTime()
        {
            return f_phaseTime;
        }

        /// <summary>
        /// 情報を生成する.
        /// </summary>
        protected virtual void CreateObjectInfo()
        {
        }

        /// <summary>
        /// 終了する.
        /// </summary>
        protected virtual void _Close()
        {
            // Without an animator, closing finishes in a single frame. Otherwise, at phase time 0
            // the Close state is played and the time is forced to 1; after that, nothing happens
            // until the time exceeds 5. Trace: 1 on the play frame, then 2 to 6 over the next five
            // LateUpdates, so completion is first checked six frames after Close began.
            if (f_mainAnimator == null) {
                // The finishing steps are the same on both paths. Marking the gimmick used makes
                // IsUsed return true, deactivating hides it, and returning to PHASE_WAIT makes
                // IsActivated return false and stops Update from calling _Close.
                f_used.value = true;
                gameObject.SetActive(false);
                SetPhase(PHASE_WAIT);
            }
            else {
                if (GetPhaseTime() == 0) {
                    f_mainAnimator.Play(Animator.StringToHash("Close"), 0, 0f);
                    SetPhaseTime(1);
                }
                else {
                    if (GetPhaseTime() > 5) {
                        if (f_mainAnimListener == null) {
                            // Without a listener, closing is treated as finished once the base
                            // layer reports either a zero state hash or the idle hash. Any other
                            // state, such as Close still running, makes it wait another frame.
                            AnimatorStateInfo info = f_mainAnimator.GetCurrentAnimatorStateInfo(0);
                            if (info.nameHash != 0 &&
                                info.nameHash != Menu.ANIMATION_IDLE_HASH)
                                return;
                        }
                        else {
                            // With a listener, closing waits for as long as the listener reports
                            // that an animation is playing.
                            if (f_mainAnimListener.IsPlaying())
                                return;
                        }

                        // This is reached only after the wait of more than five frames and the
                        // playback check have both passed. From then on it behaves exactly like
                        // the no-animator branch above.
                        f_used.value = true;
                        gameObject.SetActive(false);
                        SetPhase(PHASE_WAIT);
                    }
                }
            }
        }

        /// <summary>
        /// 当たり判定深さを調整する.
        /// </summary>
        /// <param name="sprite">スプライト.</param>
        protected void AdjustColliderDepth(tk2dSprite sprite)
        {
            if (sprite != null) {
                // For a tk2d sprite, the sprite's own z scale is forced to 10 whatever it was
                // before. The collider is then deepened separately.
                Vector3 scale = sprite.scale;
                scale.z = 10f;
                sprite.scale = scale;

                // 同じBoxColliderが複数使われている場合修正できない.
                System.Type type = sprite.gameObject.collider.GetType();
                // Only BoxCollider and MeshCollider are adjusted, and the type is compared
                // exactly. A collider of any other type gets the sprite scale change but no depth
                // change.
                if (type == typeof(BoxCollider)) {
                    BoxCollider collider = sprite.gameObject.collider as BoxCollider;
                    Vector3 size = collider.size;
                    size.z = GimmickObject.COLLIDER_DEPTH;
                    collider.size = size;
                }
                else if (type == typeof(MeshCollider)) {
                    // 原因は不明だが、MeshColliderを適応した場合、sizeを横変数に保持している値で更新するとエラーが発生してしまう.
                    // 回避する方法.
                    // 一時的にsize.zを0にしたのを横変数に値として保持して、ゲームオブジェクトのサイズにして回避.
                    Vector3 scale2 = sprite.gameObject.transform.localScale;
                    // Here the depth is applied through the transform instead, giving a z scale of
                    // 150 × 2 = 300 rather than a collider size.
                    scale2.z = GimmickObject.COLLIDER_DEPTH * 2f;
                    sprite.gameObject.transform.localScale = scale2;
                }
            }
        }

        /// <summary>
        /// 当たり判定深さを調整する.
        /// </summary>
        /// <param name="gameObject">ゲームオブジェクト.</param>
        protected void AdjustColliderDepth(GameObject gameObject)
        {
            // The GameObject overload raises the z scale only when it is below 1, rather than
            // forcing it. For example, 0.2 becomes 1 while 3 stays 3. The MeshCollider branch
            // below then overwrites z with 300 in any case.
            if (gameObject != null) {
                // 初期状態の奥行がゼロの場合、Z軸で当たり判定しなくなるので、調整する.
                if (gameObject.transform.localScale.z < 1f) {
                    Vector3 scale = gameObject.transform.localScale;
                    scale.z = 1f;
                    gameObject.transform.localScale = scale;
                }

                // 同じBoxColliderが複数使われている場合修正できない.
                System.Type type = gameObject.collider.GetType();
                // This is the same exact-type dispatch as in the sprite overload. A BoxCollider
                // gets a z size of COLLIDER_DEPTH (150), and other collider types are left
                // unchanged.
                if (type == typeof(BoxCollider)) {
                    BoxCollider collider = gameObject.collider as BoxCollider;
                    Vector3 size = collider.size;
                    size.z = GimmickObject.COLLIDER_DEPTH;
                    collider.size = size;
                }
                else if (type == typeof(MeshCollider)) {
                    // 原因は不明だが、MeshColliderを適応した場合、sizeを横変数に保持している値で更新するとエラーが発生してしまう.
                    // 回避する方法.
                    // 一時的にsize.zを0にしたのを横変数に値として保持して、ゲームオブジェクトのサイズにして回避.
                    Vector3 scale = gameObject.transform.localScale;
                    scale.z = GimmickObject.COLLIDER_DEPTH * 2f;
                    gameObject.transform.localScale = scale;
                }
            }
        }

        /// <summary>
        /// ダメージエフェクトを追加する.
        /// 空中以外では発動しない.
        /// </summary>
        /// <param name="collideObject">衝突したオブジェクト.</param>
        /// <param name="attackObject">衝突した際に攻撃を行うオブジェクト.</param>
        /// <param name="positionObject">対象の座標を取得するためのオブジェクト.</param>
        protected BaseCharacter AddDamageEffect(GameObject collideObject, GameObject attackObject, GameObject positionObject = null)
        {
            // The method requires a parented collide object and an attack object, and acts only on
            // objects whose names carry the character or enemy prefix. In every other case it
            // returns null and shows no effect.
            if (collideObject != null && collideObject.transform.parent != null && attackObject != null) {
                if (collideObject.name.StartsWith(GameCharacter.PREFIX_NAME) ||
                    collideObject.name.StartsWith(Enemy.PREFIX_NAME)) {
                    // There are two routes to the owning character. The first is a
                    // GameWeaponSprite on the parent, which also records the attacking collider as
                    // its hit collider. The second is a GraphicObject on the grandparent, and
                    // failing that on the object four levels up.
                    GameWeaponSprite weaponSprite = collideObject.transform.parent.gameObject.GetComponent(typeof(GameWeaponSprite)) as GameWeaponSprite;
                    BaseCharacter baseCharacter = null;
                    if (weaponSprite != null) {
                        // コリジョンからウエポンスプライトを取得できた人の場合.
                        weaponSprite.SetHitCollider(attackObject.collider);
                        baseCharacter = weaponSprite.GetOwner() as BaseCharacter;
                    }
                    else
                    {
                        // コリジョンからウエポンスプライトを取得できなかった場合.
                        GraphicObject graphicObject = collideObject.transform.parent.parent.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
                        if (graphicObject == null) {
                            graphicObject = collideObject.transform.parent.parent.parent.parent.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
                        }

                        if (graphicObject != null) {
                            baseCharacter = graphicObject.GetOwner() as BaseCharacter;
                        }
                    }

                    if (baseCharacter != null) {
                        if (positionObject == null) {
                            // When no separate position object is given, the attack object's
                            // position is used both as the reference point and for the midpoint
                            // below.
                            positionObject = attackObject;
                        }

                        GameCharacter gameCharacter = baseCharacter as GameCharacter;
                        // The effect is skipped only for a GameCharacter using a bow while it is
                        // not flying. Enemies and other non-GameCharacter owners always get the
                        // effect.
                        if (baseCharacter.GetWeaponType() != Define.WeaponType.BOW ||
                            gameCharacter == null ||
                            (gameCharacter != null && gameCharacter.IsFly())) {
                            Vector3 damagePosition = positionObject.transform.position;
                            if (gameCharacter == null ||
                                (gameCharacter != null && gameCharacter.IsDamageEffectPositionCalculation())) {
                                // collidePosition reduces to the collide object's x and y. The
                                // effect is then placed halfway between the two objects; for
                                // example, a position object at (0,0) and a collider at (4,2) give
                                // (2,1). Otherwise the position object's own position is used.
                                Vector2 collidePosition = positionObject.transform.position + (collideObject.transform.position - positionObject.transform.position);
                                damagePosition.x = (collidePosition.x + positionObject.transform.position.x) / 2f;
                                damagePosition.y = (collidePosition.y + positionObject.transform.position.y) / 2f;
                            }
                        
                            baseCharacter.AddDamageEffect(new Vector2(damagePosition.x, damagePosition.y), Define.WeaponType.NONE, null);
                        }
                        // The owner is returned even when the bow rule suppressed the effect, so
                        // callers can act on the hit character either way.
                        return baseCharacter;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// ベースキャラクターを探す.
        /// </summary>
        /// <param name="gameObject">探すゲームオブジェクト.</param>
        /// <returns>BaseCharacter.</returns>
        protected BaseCharacter SearchBaseCharacter(GameObject gameObject)
        {
            // Only objects named with the character or enemy prefix are searched. The
            // GraphicObject is looked for on the parent, then the grandparent, then the object
            // four levels up, and the owner of the first one found is returned.
            if (gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) ||
                gameObject.name.StartsWith(Enemy.PREFIX_NAME)) {
                GameObject baseCharacterObject = gameObject.transform.parent.gameObject;
                GraphicObject graphicObject = baseCharacterObject.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
                if (graphicObject == null) {
                    baseCharacterObject = gameObject.transform.parent.parent.gameObject;
                    graphicObject = baseCharacterObject.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
                    if (graphicObject == null) {
                        baseCharacterObject = gameObject.transform.parent.parent.parent.parent.gameObject;
                        graphicObject = baseCharacterObject.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
                    }
                }

                // If no GraphicObject was found, or its owner is not a BaseCharacter, the result
                // is null.
                if (graphicObject != null) {
                    BaseCharacter baseCharacter = graphicObject.GetOwner() as BaseCharacter;
                    return baseCharacter;
                }
            }

            return null;
        }

        /// <summary>
        /// ギミックオブジェクトを探す.
        /// </summary>
        /// <param name="gameObject">探すゲームオブジェクト.</param>
        /// <returns>GimmickObject.</returns>
        protected GimmickObject SearchGimmickObject(GameObject gameObject)
        {
            // The search checks the object itself, then walks up at most three ancestors. It stops
            // early at the root of the hierarchy and returns null if none of them carries a
            // GimmickObject.
            GimmickObject gimmickObject = gameObject.GetComponent<GimmickObject>();
            if (gimmickObject == null && gameObject.transform.parent != null) {
                gimmickObject = gameObject.transform.parent.gameObject.GetComponent<GimmickObject>();
                if (gimmickObject == null && gameObject.transform.parent.parent != null) {
                    gimmickObject = gameObject.transform.parent.parent.gameObject.GetComponent<GimmickObject>();
                    if (gimmickObject == null && gameObject.transform.parent.parent.parent != null) {
                        gimmickObject = gameObject.transform.parent.parent.parent.gameObject.GetComponent<GimmickObject>();
                    }
                }
            }

            return gimmickObject;
        }

        /// <summary>
        /// 衝突イベントを登録する.
        /// </summary>
        /// <param name="collideObject">衝突先オブジェクト.</param>
        protected void AddCollisionEvent(GameObject collideObject)
        {
            // Each call adds a new CollisionEvent component and subscribes to it through the
            // private gate methods. This is why DisableCollide silences these events without the
            // events needing to be unsubscribed.
            CollisionEvent collisionEvent = collideObject.AddComponent<CollisionEvent>();
            collisionEvent.OnCollideBegin += OnCollideBeginParent;
            collisionEvent.OnCollideObject += OnCollideObjectParent;
        }

        /// <summary>
        /// ダメージを与える.
        /// </summary>
        protected bool Damage(RaycastHit hit, GameObject attackObject, ref Vector2 point)
        {
            // Character and enemy hits return true whenever an owner is found, even when the hit
            // only consumes damage invalidation instead of dealing damage. Gimmick-trigger hits
            // and unknown colliders always return false.
            if (hit.collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) ||
                hit.collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME)) {
                // キャラクターの場合.
                BaseCharacter baseCharacter = SearchBaseCharacter(hit.collider.gameObject);
                if (baseCharacter != null) {
                    // While the invalidation count is above zero, the hit only decrements it,
                    // passing true. When the count is zero or below and CheckDamageInvalid holds,
                    // it decrements with false. Only when neither applies is real damage dealt.
                    if (baseCharacter.GetDamageInvalidCount() <= 0) {
                        if (baseCharacter.CheckDamageInvalid()) {
                            baseCharacter.SubDamageInvalidCount(attackObject, false);
                        } else {
                            // The damage is 10 when SetName found no gimmick info for this name
                            // and stage.
                            int damagePoint = 10;
                            if (f_info != null) {
                                if (hit.collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME)) {
                                    // Enemy damage is scaled by the game's gimmick magnification
                                    // percentage, and the fraction is truncated by the int cast.
                                    // For example, a targetDamagePoint of 20 with a magnification
                                    // of 50 gives 20 × 1.5 = 30. Other characters take
                                    // characterDamagePoint unscaled.
                                    damagePoint = (int)(f_info.targetDamagePoint * ((Work.game.GetGimmickDamageMagnification() / 100f) + 1f));
                                }
                                else {
                                    damagePoint = f_info.characterDamagePoint;
                                }
                            }

                            baseCharacter.Damage(damagePoint, attackObject, baseCharacter.GetPosition(), attackObject.transform.position, false, false, ref point, Constant.SE_DAMAGE, 0, -1);
                        }
                    }
                    else {
                        baseCharacter.SubDamageInvalidCount(attackObject, true);
                    }
                    return true;
                }
            }
            else if (hit.collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER)) {
                // ギミックの場合.
                GimmickObject gimmickObject = SearchGimmickObject(hit.collider.gameObject);
                // The type comparison is exact, so only a GimmickShield itself matches and
                // subclasses of it do not. The attack is forwarded to that collider's
                // CollisionEvent as if the shield had been struck.
                if (gimmickObject != null && gimmickObject.GetType() == typeof(Evlelia.GimmickShield)) {
                    CollisionEvent collisionEvent = hit.collider.gameObject.GetComponent<CollisionEvent>();
                    if (collisionEvent != null) {
                        collisionEvent.CollideObject(attackObject, false, null);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// ダメージSEを鳴らす.
        /// </summary>
        protected void PlayDamageSE()
        {
            BaseCharacter.PlayDamageSE(Constant.SE_DAMAGE);
        }

        /// <summary>
        /// オブジェクトを移動させる.
        /// </summary>
        protected void MovePosition(int objectIndex, Vector3 position, int time, Mathf.InterpolationMode interpolationMode = Mathf.InterpolationMode.Linear)
        {
            // The Vector3 overloads in this group only split the vector into its components and
            // pass the same time and interpolation mode on.
            MovePosition(objectIndex, position.x, position.y, position.z, time, interpolationMode);
        }

        /// <summary>
        /// オブジェクトを回転させる.
        /// </summary>
        protected void MoveRotation(int objectIndex, Vector3 rotation, int time, Mathf.InterpolationMode interpolationMode = Mathf.InterpolationMode.Linear)
        {
            MoveRotation(objectIndex, rotation.x, rotation.y, rotation.z, time, interpolationMode);
        }

        /// <summary>
        /// オブジェクトを拡縮させる.
        /// </summary>
        protected void MoveScale(int objectIndex, Vector3 scale, int time, Mathf.InterpolationMode interpolationMode = Mathf.InterpolationMode.Linear)
        {
            MoveScale(objectIndex, scale.x, scale.y, scale.z, time, interpolationMode);
        }

        /// <summary>
        /// オブジェクトが移動中かどうかを取得する.
        /// </summary>
        /// <param name="objectIndex">objectIndex.</param>
        /// <returns>true 移動中/false 待機中.</returns>
        protected bool IsPositionMoving(int objectIndex = -1)
        {
            // An index of -1 asks about anything at all: it is true if the gimmick's own object or
            // any listed object is moving. An explicit index reads only that slot, ignores the
            // own-object flag, and returns false when out of range.
            if (objectIndex == -1 && f_positionMoved) {
                return true;
            }
            else {
                if (f_positionMoves != null) {
                    if (objectIndex == -1) {
                        for (int cntI = 0; cntI < f_positionMoves.Length; ++cntI) {
                            if (f_positionMoves[cntI]) {
                                return true;
                            }
                        }
                    }
                    else if (objectIndex >= 0 && objectIndex < f_positionMoves.Length) {
                        return f_positionMoves[objectIndex];
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// This follows the same rules as IsPositionMoving, applied to the rotation flags.
        /// </summary>
        protected bool IsRotationMoving(int objectIndex = -1)
        {
            if (objectIndex == -1 && f_rotateMoved) {
                return true;
            }
            else {
                if (f_rotateMoves != null) {
                    if (objectIndex == -1) {
                        for (int cntI = 0; cntI < f_rotateMoves.Length; ++cntI) {
                            if (f_rotateMoves[cntI]) {
                                return true;
                            }
                        }
                    }
                    else if (objectIndex >= 0 && objectIndex < f_rotateMoves.Length) {
                        return f_rotateMoves[objectIndex];
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This follows the same rules as IsPositionMoving, applied to the scale flags.
        /// </summary>
        protected bool IsScaleMoving(int objectIndex = -1)
        {
            if (objectIndex == -1 && f_scaleMoved) {
                return true;
            }
            else {
                if (f_scaleMoves != null) {
                    if (objectIndex == -1) {
                        for (int cntI = 0; cntI < f_scaleMoves.Length; ++cntI) {
                            if (f_scaleMoves[cntI]) {
                                return true;
                            }
                        }
                    }
                    else if (objectIndex >= 0 && objectIndex < f_scaleMoves.Length) {
                        return f_scaleMoves[objectIndex];
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// This follows the same rules as IsPositionMoving, applied to the alpha flags.
        /// </summary>
        protected bool IsAlphaMoving(int objectIndex = -1)
        {
            if (objectIndex == -1 && f_alphaMoved) {
                return true;
            }
            else {
                if (f_alphaMoves != null) {
                    if (objectIndex == -1) {
                        for (int cntI = 0; cntI < f_alphaMoves.Length; ++cntI) {
                            if (f_alphaMoves[cntI]) {
                                return true;
                            }
                        }
                    }
                    else if (objectIndex >= 0 && objectIndex < f_alphaMoves.Length) {
                        return f_alphaMoves[objectIndex];
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// オブジェクトの移動をキャンセルする.
        /// </summary>
        /// <param name="objectIndex">objectIndex.</param>
        protected void CancelMovePosition(int objectIndex = -1)
        {
            // An index of -1 stops the position tween on the gimmick's own gameObject. An index of
            // 0 or more stops it on that listed object. Any index below -1 does nothing, and
            // nothing happens at all while f_objects is null, even for -1. Only iTween tweens of
            // the "move" type are stopped.
            if (f_objects != null && objectIndex < f_objects.Length) {
                GameObject target = null;
                if (objectIndex == -1) {
                    target = gameObject;
                    f_positionMoved = false;
                }
                else if (objectIndex >= 0) {
                    target = f_objects[objectIndex];
                    f_positionMoves[objectIndex] = false;
                }
                if (target != null) {
                    iTween.Stop(target, "move");
                }
            }
        }
        /// <summary>
        /// This follows the same rules as CancelMovePosition, clearing the rotation flag and
        /// stopping iTween tweens of the "rotate" type.
        /// </summary>
        protected void CancelMoveRotation(int objectIndex = -1)
        {
            if (f_objects != null && objectIndex < f_objects.Length) {
                GameObject target = null;
                if (objectIndex == -1) {
                    target = gameObject;
                    f_rotateMoved = false;
                }
                else if (objectIndex >= 0) {
                    target = f_objects[objectIndex];
                    f_rotateMoves[objectIndex] = false;
                }
                if (target != null) {
                    iTween.Stop(target, "rotate");
                }
            }
        }
        /// <summary>
        /// This follows the same rules as CancelMovePosition, clearing the scale flag and stopping
        /// iTween tweens of the "scale" type.
        /// </summary>
        protected void CancelMoveScale(int objectIndex = -1)
        {
            if (f_objects != null && objectIndex < f_objects.Length) {
                GameObject target = null;
                if (objectIndex == -1) {
                    target = gameObject;
                    f_scaleMoved = false;
                }
                else if (objectIndex >= 0) {
                    target = f_objects[objectIndex];
                    f_scaleMoves[objectIndex] = false;
                }
                if (target != null) {
                    iTween.Stop(target, "scale");
                }
            }
        }

        /// <summary>
        /// 衝突した.
        /// </summary>
        /// <param name="collider">collider.</param>
        private void OnCollideBeginParent(Collider collider, string colliderName)
        {
            // This is the single gate for collision-begin events from every CollisionEvent
            // registered through AddCollisionEvent.
            if (f_enableCollide) {
                OnCollideBegin(collider, colliderName);
            }
        }

        /// <summary>
        /// キャラクターと衝突した時呼ばれる.
        /// </summary>
        /// <param name="collideObject">衝突オブジェクト.</param>
        /// <param name="param">引数.</param>
        /// <param name="hitObject">攻撃を行ったオブジェクト.</param>
        private void OnCollideObjectParent(GameObject collideObject, object param, GameObject hitObject)
        {
            // Registered CollisionEvents and the public CollideObject both pass through here, so
            // DisableCollide suppresses forced collisions as well.
            if (f_enableCollide) {
                OnCollideObject(collideObject, param, hitObject);
            }
        }

        /// <summary>
        /// 衝突した.
        /// </summary>
        /// <param name="collider">collider.</param>
        protected virtual void OnCollideBegin(Collider collider, string colliderName)
        {
        }

        /// <summary>
        /// キャラクターと衝突した時呼ばれる.
        /// </summary>
        /// <param name="collideObject">衝突オブジェクト.</param>
        /// <param name="param">引数.</param>
        /// <param name="hitObject">攻撃を行ったオブジェクト.</param>
        protected virtual void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
        {
        }

        /// <summary>
        /// 移動完了.
        /// </summary>
        /// <param name="spriteIndex">spriteIndex.</param>
        private void OnMovePositionComplete(int spriteIndex)
        {
            // The completion callbacks use the same index scheme as the queries: -1 clears the
            // gimmick's own flag, and any other value clears that slot in the array.
            if (spriteIndex == -1)
                f_positionMoved = false;
            else
                f_positionMoves[spriteIndex] = false;
        }

        /// <summary>
        /// 回転完了.
        /// </summary>
        /// <param name="spriteIndex">spriteIndex.</param>
        private void OnMoveRotateComplete(int spriteIndex)
        {
            if (spriteIndex == -1)
                f_rotateMoved = false;
            else
                f_rotateMoves[spriteIndex] = false;
        }

        /// <summary>
        /// 拡縮完了.
        /// </summary>
        /// <param name="spriteIndex">spriteIndex.</param>
        private void OnMoveScaleComplete(int spriteIndex)
        {
            if (spriteIndex == -1) 
                f_scaleMoved = false;
            else
                f_scaleMoves[spriteIndex] = false;
        }

        /// <summary>
        /// 透明度完了.
        /// </summary>
        /// <param name="spriteIndex">spriteIndex.</param>
        private void OnMoveAlphaComplete(int spriteIndex)
        {
            if (spriteIndex == -1)
                f_alphaMoved = false;
            else
                f_alphaMoves[spriteIndex] = false;
        }

        /// <summary>
        /// 起動しているかどうかを取得する.
        /// </summary>
		public virtual bool IsActivated()
		{
            // Activation is judged from the phase alone: any phase except PHASE_WAIT counts as
            // active. It is independent of the f_activated flag, which is read only by
            // CanActivated.
            return GetPhase() != PHASE_WAIT;
		}

        /// <summary>
        /// 終了中かどうか.
        /// </summary>
        public virtual bool IsClosing()
        {
            // This is true only during the PHASE_CLOSE phase, before _Close has finished and
            // returned the gimmick to PHASE_WAIT.
            return GetPhase() == PHASE_CLOSE;
        }

        /// <summary>
        /// 起動しているかどうかを設定する.
        /// </summary>
        public virtual void SetActivated(bool activated)
        {
            // This flag records only whether the gimmick may be activated. It does not change the
            // phase.
            f_activated = activated;
        }

        /// <summary>
        /// 起動できるかどうかを取得する.
        /// </summary>
        public virtual bool CanActivated()
        {
            return f_activated;
        }

        /// <summary>
        /// 起動.
        /// </summary>
        public virtual void Activate()
        {
        }

        /// <summary>
        /// 位置.
        /// </summary>
        /// <returns>position.</returns>
        public virtual Vector3 GetPosition()
        {
            return gameObject.transform.position;
        }

        /// <summary>
        /// スポーン座標の取得.
        /// </summary>
        public virtual Vector3[] GetPositions()
        {
            // Each element is written in place, which works because an array element is a variable
            // rather than a copy. The result holds current world positions in f_objects order, or
            // null when the subclass set no objects.
            if (f_objects != null) {
                Vector3[] positions = new Vector3[f_objects.Length];
                for (int cntI = 0; cntI < f_objects.Length; ++cntI) {
                    positions[cntI].Set(f_objects[cntI].transform.position.x, f_objects[cntI].transform.position.y, f_objects[cntI].transform.position.z);
                }
                return positions;
            }
            return null;
        }

        /// <summary>
        /// ズーム時のポジションを取得する.
        /// </summary>
        /// <returns>position.</returns>
        public virtual Vector3 GetZoomPosition()
        {
            // By default the zoom target is the gimmick's own world position.
            return GetPosition();
        }

        /// <summary>
        /// インデックスを設定する.
        /// </summary>
        /// <param name="index">インデックス.</param>
        public virtual void SetIndex(int index)
        {
            // The index is kept for callers of GetIndex. Nothing in this class uses it otherwise.
            f_index = index;
        }

        /// <summary>
        /// キャラクターインデックスを取得する.
        /// </summary>
        /// <returns>キャラクターインデックス.</returns>
        public virtual int GetIndex()
        {
            return f_index;
        }

        /// <summary>
        /// 名称を設定し、ギミック情報を取得する.
        /// </summary>
        /// <param name="name">ギミック名称.</param>
        public void SetName(string name)
        {
            // Gimmick info is looked up by both the name and the current stage ID. If nothing
            // matches and f_info ends up null, Damage falls back to 10 points.
            f_name = name;
            f_info = Data.GetGimmickInfo(f_name, Work.playStageID);
        }

        /// <summary>
        /// ギミック情報を取得する.
        /// </summary>
        /// <returns>ギミック情報.</returns>
        public virtual GimmickInfo GetInfo()
        {
            // This returns the info loaded by SetName, or null if SetName has not been called.
            return f_info;
        }

        /// <summary>
        /// 攻撃判定数.
        /// </summary>
        public virtual int GetNumOfAttackObject()
        {
            // By default the gimmick has zero attack objects, and GetAttackObject returns null.
            return 0;
        }

        /// <summary>
        /// 攻撃判定を取得する.
        /// </summary>
        public virtual GameObject GetAttackObject(int index = 0)
        {
            return null;
        }

        /// <summary>
        /// ロードするPrefabを取得する.
        /// </summary>
        public virtual string[] GetLoadPrefabNames()
        {
            // A null result means there are no extra prefabs to load for this gimmick.
            return null;
        }

        /// <summary>
        /// ロードしたPrefabをセットする.
        /// </summary>
        public virtual void SetLoadPrefab()
        {
        }

        /// <summary>
        /// 衝突判定を実行するように設定する.
        /// </summary>
        public void EnableCollide()
        {
            // Collision handling is enabled by default. This call restores it after
            // DisableCollide.
            f_enableCollide = true;
        }

        /// <summary>
        /// 衝突判定を実行しないように設定する.
        /// </summary>
        public void DisableCollide()
        {
            f_enableCollide = false;
        }

        /// <summary>
        /// 特定のオブジェクトと衝突しているかのように処理する。
        /// </summary>
        /// <param name="collideObject">衝突アイテム.</param>
        /// <param name="param">引数.</param>
        /// <param name="hitObject">攻撃を行ったオブジェクト.</param>
        public void CollideObject(GameObject collideObject, object param = null, GameObject hitObject = null)
        {
            // The call goes through the collide gate, so it has no effect while DisableCollide is
            // in force.
            OnCollideObjectParent(collideObject, param, hitObject);
        }

        /// <summary>
        /// ギミックが解放されているか.
        /// </summary>
        public bool IsUsed()
        {
            // The value becomes true only when _Close finishes and deactivates the gimmick.
            return f_used.value;
        }

        /// <summary>
        /// フォーカスを解除する.
        /// </summary>
        public void ResetFocus()
        {
            // This clears the flag only. The focus sprite stays visible until HideFocus is called.
            f_focusEnabled = false;
        }

        /// <summary>
        /// フォーカスを表示.
        /// </summary>
        public void ShowFocus()
        {
            // The effect is reset only when it is not already shown, so repeated calls do not
            // restart the Open animation. The prefab object and its direct children are
            // reactivated first, because an earlier hide may have deactivated them.
            f_focusEnabled = true;
            if (!f_focusSprite.IsShown()) {
                GameObject gameObject = f_focusSprite.GetGameObject("AnimPrefabs/game/eff_gimmick_operate", null);
                gameObject.SetActive(true);
                for (int cntI = 0; cntI < gameObject.transform.childCount; ++cntI) {
                    gameObject.transform.GetChild(cntI).gameObject.SetActive(true);
                }

                f_focusSprite.Show();
                f_focusSprite.PlayAnimation("Open");
            }
        }

        /// <summary>
        /// フォーカスを消す.
        /// </summary>
        public void HideFocus()
        {
            // Both the sprite and its named prefab instance are hidden, which is why ShowFocus
            // reactivates that object before showing it.
            f_focusEnabled = false;
            f_focusSprite.Hide();
            f_focusSprite.Hide("AnimPrefabs/game/eff_gimmick_operate", null);
        }

        public bool IsFocusEnabled()
        {
            return f_focusEnabled;
        }

        /// <summary>
        /// カメラ拡大倍率を取得する.
        /// </summary>
        public virtual float GetCameraMagnification()
        {
            // The default camera magnification is 0.5. A subclass can override it to zoom
            // differently on this gimmick.
            return 0.5f;
        }

        //--------------------------------------------------------------------
        public virtual void SetTrigger(bool trigger)
        {
            // Only the colliders of the listed objects are switched. Entries that are null or have
            // no collider are skipped, and the gimmick's own collider is left alone.
            if (f_objects != null) {
                for (int cntI = 0; cntI < f_objects.Length; ++cntI) {
                    if (f_objects[cntI] != null && f_objects[cntI].collider != null) {
                        f_objects[cntI].collider.isTrigger = trigger;
                    }
                }
            }
        }

        /// <summary>
        /// トリガーをリセット.
        /// </summary>
        public virtual void ResetTrigger()
        {
            // This has the same effect as SetTrigger(false). It returns every listed collider to
            // solid collision.
            if (f_objects != null) {
                for (int cntI = 0; cntI < f_objects.Length; ++cntI) {
                    if (f_objects[cntI] != null && f_objects[cntI].collider != null) {
                        f_objects[cntI].collider.isTrigger = false;
                    }
                }
            }
        }

        /// <summary>
        /// 爆発状態かどうか調べる.
        /// </summary>
        public virtual bool IsExplode()
        {
            // By default the gimmick is never in an exploded state.
            return false;
        }

        /// <summary>
        /// 固定化.
        /// </summary>
        public virtual bool IsFixed()
        {
            // By default the gimmick is never fixed.
            return false;
        }
	}
}
