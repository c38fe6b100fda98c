/*
 * Detects ground and obstacles and applies area or ray damage for a thrown character, all through
 * Physics raycasts whose hits are classified by collider object name. Names ending with
 * StageConstruct.GROUND_NAME count as ground in CheckGround. Names starting with
 * GimmickObject.GIMMICK_NAME_STAND count as a stand only when the GimmickStand found on the
 * collider or its parent accepts the character's y through IsTopSideOver. Every DamageRange
 * overload ends in the list-based version, which sweeps rays over a rectangle and passes each new
 * collider to DamageObject. DamageObject then calls DamageEnemy once per skill attack or forwards
 * the hit to a gimmick. f_damageObjects and f_attackObjects remember what has already been
 * damaged, so repeated sweeps and rays skip those objects while they stay listed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
    /// <summary>
    /// 投擲キャラクターの基底クラス.
    /// </summary>
    public partial class GameCharacter : BaseCharacter
    {
        /// <summary>
        /// Returns true when the character rests on ground or on an accepting stand, and the body
        /// is not overlapping ground or such a stand. Three short rays cast downward, then two
        /// horizontal rays just below the feet, set the result. If the result is true, up to four
        /// horizontal rays inside the body can clear it again and nudge the velocity sideways. No
        /// ray stops early in the first two phases, so any single qualifying hit is enough.
        /// </summary>
        private bool CheckGround()
        {
            bool result = false;
            Vector3 pos = GetPosition();
            pos.x -= f_halfCollideSize.x - 1;
            // The ray starts 3 above the position and is 15 long, so it reaches 12 below the feet.
            pos.y += 3;
            // Ray origins step across the body: with f_halfCollideSize.x = 20 and x = 0, the rays
            // start at x = -19, 0 and 19. The one-unit inset keeps them just inside the edges.
            for (int i = 0; i < 3; ++i)
            {
                RaycastHit[] hits = Physics.RaycastAll(pos, Vector3.down, 15);
                for (int j = 0; j < hits.Length; ++j)
                {
                    if (hits[j].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                    {
                        result = true;
                    }
                    else if (hits[j].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                    {
                        GimmickStand gs = hits[j].collider.gameObject.GetComponent<GimmickStand>();
                        if (gs == null)
                        {
                            gs = hits[j].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                        }

                        if (gs != null)
                        {
                            // A stand is skipped only when its GimmickStand exists and
                            // IsTopSideOver rejects the character's y. A stand-named collider with
                            // no GimmickStand on itself or its parent still counts as ground.
                            if (gs != null && !gs.IsTopSideOver(GetPosition().y))
                            {
                                continue;
                            }
                        }

                        result = true;
                    }
                }

                pos.x += f_halfCollideSize.x - 1;
            }

            // X 方向 1.
            {
                pos = GetPosition();
                pos.x -= f_halfCollideSize.x - 1;
                // This probe runs 2 below the position, just under the feet, to catch ground the
                // three downward rays missed between their origins.
                pos.y -= 2;
                // With colliderWidth 40 and half size 20, the ray starts at x - 19 and covers 38
                // units, ending at x + 19.
                RaycastHit[] hits = Physics.RaycastAll(pos, Vector3.right, f_info.colliderWidth - 2);
                for (int j = 0; j < hits.Length; ++j)
                {
                    if (hits[j].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                    {
                        result = true;
                    }
                    else if (hits[j].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                    {
                        GimmickStand gs = hits[j].collider.gameObject.GetComponent<GimmickStand>();
                        if (gs == null)
                        {
                            gs = hits[j].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                        }

                        if (gs != null)
                        {
                            if (gs != null && !gs.IsTopSideOver(GetPosition().y))
                            {
                                continue;
                            }
                        }

                        result = true;
                    }
                }
            }

            // X 方向 2.
            {
                // The origin moves to the opposite end and the ray casts back left. A raycast does
                // not report a collider that contains its own origin, so casting in both
                // directions finds a collider that covers either end.
                pos.x += f_info.colliderWidth - 2;
                RaycastHit[] hits = Physics.RaycastAll(pos, Vector3.left, f_info.colliderWidth - 2);
                for (int j = 0; j < hits.Length; ++j)
                {
                    if (hits[j].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                    {
                        result = true;
                    }
                    else if (hits[j].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                    {
                        GimmickStand gs = hits[j].collider.gameObject.GetComponent<GimmickStand>();
                        if (gs == null)
                        {
                            gs = hits[j].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                        }

                        if (gs != null)
                        {
                            if (gs != null && !gs.IsTopSideOver(GetPosition().y))
                            {
                                continue;
                            }
                        }

                        result = true;
                    }
                }
            }

            // Y 方向.
            if (result)
            {
                pos = GetPosition();
                pos.x -= f_halfCollideSize.x;
                // The lower row of overlap rays sits 5 above the feet, so ground directly
                // underfoot is not mistaken for a wall.
                pos.y += 5;
                RaycastHit[] hits;

                // Y = 下段.
                {
                    hits = Physics.RaycastAll(pos, Vector3.right, f_info.colliderWidth);
                    for (int i = 0; i < hits.Length; ++i)
                    {
                        if (hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                        {
                            result = false;
                            Vector3 v = f_rigidbody.velocity;
                            // The character is pushed 10 away from the hit point. A hit at x = 30
                            // with the character at x = 0 subtracts 10 from velocity.x; a hit to
                            // the left adds 10.
                            v.x += (GetPosition().x < hits[i].point.x ? -1 : 1) * 10;
                            f_rigidbody.velocity = v;
                            break;
                        }
                        else if (hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                        {
                            GimmickStand gs = hits[i].collider.gameObject.GetComponent<GimmickStand>();
                            if (gs == null)
                            {
                                gs = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                            }

                            if (gs != null)
                            {
                                if (gs != null && !gs.IsTopSideOver(GetPosition().y))
                                {
                                    continue;
                                }
                            }

                            result = false;
                            Vector3 v = f_rigidbody.velocity;
                            v.x += (GetPosition().x < hits[i].point.x ? -1 : 1) * 10;
                            f_rigidbody.velocity = v;
                            break;
                        }
                    }
                }

                pos.x += f_info.colliderWidth;
                if (result)
                {
                    // This ray repeats the lower-row test from the right end toward the left, for
                    // a collider that contains the left origin.
                    hits = Physics.RaycastAll(pos, Vector3.left, f_info.colliderWidth);
                    for (int i = 0; i < hits.Length; ++i)
                    {
                        if (hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                        {
                            result = false;
                            Vector3 v = f_rigidbody.velocity;
                            v.x += (GetPosition().x < hits[i].point.x ? -1 : 1) * 10;
                            f_rigidbody.velocity = v;
                            break;
                        }
                        else if (hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                        {
                            GimmickStand gs = hits[i].collider.gameObject.GetComponent<GimmickStand>();
                            if (gs == null)
                            {
                                gs = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                            }

                            if (gs != null)
                            {
                                if (gs != null && !gs.IsTopSideOver(GetPosition().y))
                                {
                                    continue;
                                }
                            }

                            result = false;
                            Vector3 v = f_rigidbody.velocity;
                            v.x += (GetPosition().x < hits[i].point.x ? -1 : 1) * 10;
                            f_rigidbody.velocity = v;
                            break;
                        }
                    }
                }

                // Y = 上段.
                pos.x -= f_info.colliderWidth;
                // The upper row lies colliderHeight - 10 above the lower one. With height 60 and
                // the feet at y = 0, the rows are at y = 5 and y = 55, each 5 inside the body.
                pos.y += f_info.colliderHeight - 10f;
                if (result)
                {
                    hits = Physics.RaycastAll(pos, Vector3.right, f_info.colliderWidth);
                    for (int i = 0; i < hits.Length; ++i)
                    {
                        if (hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                        {
                            result = false;
                            Vector3 v = f_rigidbody.velocity;
                            v.x += (GetPosition().x < hits[i].point.x ? -1 : 1) * 10;
                            f_rigidbody.velocity = v;
                            break;
                        }
                        else if (hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                        {
                            GimmickStand gs = hits[i].collider.gameObject.GetComponent<GimmickStand>();
                            if (gs == null)
                            {
                                gs = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                            }

                            if (gs != null)
                            {
                                if (gs != null && !gs.IsTopSideOver(GetPosition().y))
                                {
                                    continue;
                                }
                            }

                            result = false;
                            Vector3 v = f_rigidbody.velocity;
                            v.x += (GetPosition().x < hits[i].point.x ? -1 : 1) * 10;
                            f_rigidbody.velocity = v;
                            break;
                        }
                    }
                }

                pos.x += f_info.colliderWidth;
                if (result)
                {
                    hits = Physics.RaycastAll(pos, Vector3.left, f_info.colliderWidth);
                    for (int i = 0; i < hits.Length; ++i)
                    {
                        if (hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
                        {
                            result = false;
                            Vector3 v = f_rigidbody.velocity;
                            v.x += (GetPosition().x < hits[i].point.x ? -1 : 1) * 10;
                            f_rigidbody.velocity = v;
                            break;
                        }
                        else if (hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                        {
                            GimmickStand gs = hits[i].collider.gameObject.GetComponent<GimmickStand>();
                            if (gs == null)
                            {
                                gs = hits[i].collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                            }

                            if (gs != null)
                            {
                                if (gs != null && !gs.IsTopSideOver(GetPosition().y))
                                {
                                    continue;
                                }
                            }

                            result = false;
                            Vector3 v = f_rigidbody.velocity;
                            v.x += (GetPosition().x < hits[i].point.x ? -1 : 1) * 10;
                            f_rigidbody.velocity = v;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
		/// 次に進む位置までの地面を調べる
		/// </summary>
		/// <param name="nextPosition">Next position.</param>
		private void RaycastGround(Vector3 nextPosition)
        {
            // Probes downward from above the character toward the next position and turns an
            // accepting stand's trigger collider solid. This lets the character land on it instead
            // of passing through.
            Vector3 position = f_rigidbody.transform.position;
            position.x += f_halfCollideSize.x;
            position.y += 10;
            // Both Raycast calls reach 5 below nextPosition. With the transform at y = 100 and the
            // next y at 80, the origin is at 110 and the length is 35.
            Raycast(position, Vector3.down, position.y - nextPosition.y + 5);

            // The origin shifts left by the full collider bounds width, so the second probe runs
            // down the opposite edge.
            position.x -= f_rigidbody.collider.bounds.size.x;
            Raycast(position, Vector3.down, position.y - nextPosition.y + 5);

            // x is reset to the right edge, because the previous step moved it left.
            position.x = f_rigidbody.transform.position.x + f_halfCollideSize.x;
            RaycastHit hit;
            // The length is the vertical gap plus 1, clamped to at least 1. When the next position
            // is higher than the origin, for example an origin at 110 and a next y of 120, the gap
            // is -9, so the length becomes 1.
            float distance = position.y - nextPosition.y + 1;
            if (distance <= 0)
            {
                distance = 1;
            }

            if (Physics.Raycast(position, Vector3.down, out hit, distance))
            {
                // Only stand-named colliders that are still triggers are handled. Ground and
                // stands that are already solid are left as they are.
                if (hit.collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND) && hit.collider.isTrigger)
                {
                    GimmickStand gs = hit.collider.gameObject.GetComponent<GimmickStand>();
                    if (gs == null)
                    {
                        gs = hit.collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                    }

                    // A stand that rejects the character's y through IsTopSideOver stays a
                    // trigger, so the character keeps passing through it.
                    if (gs != null && gs != null && !gs.IsTopSideOver(GetPosition().y))
                    {
                        // 踏んだ踏み台タイプ以外
                    }
                    else
                    {
                        SetTrigger(false);
                        // The stand's own collider is switched to solid, along with the
                        // character's trigger state. Any object touching that collider afterwards
                        // meets a solid body. The velocity is then cut to 30 percent on landing.
                        hit.collider.isTrigger = false;
                        f_rigidbody.velocity *= 0.3f;
                    }
                }
            }
            else
            {
                // The left-edge probe runs only when the right-edge ray hit nothing at all. It
                // uses the half size instead of the bounds width.
                position.x = f_rigidbody.transform.position.x - f_halfCollideSize.x;
                distance = position.y - nextPosition.y + 1;
                if (distance <= 0)
                {
                    distance = 1;
                }

                bool ret = Physics.Raycast(position, Vector3.down, out hit, distance);

                if (ret && hit.collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND) && hit.collider.isTrigger)
                {
                    GimmickStand gs = hit.collider.gameObject.GetComponent<GimmickStand>();
                    if (gs == null)
                    {
                        gs = hit.collider.gameObject.transform.parent.GetComponent<GimmickStand>();
                    }

                    if (gs != null && gs != null && !gs.IsTopSideOver(GetPosition().y))
                    {
                        // 踏んだ踏み台タイプ以外
                    }
                    else
                    {
                        SetTrigger(false);
                        hit.collider.isTrigger = false;
                        f_rigidbody.velocity *= 0.3f;
                    }
                }
            }
        }

        /// <summary>
        ///	ギミックチェック.
        /// </summary>
        private bool CheckGimmick(Collider collider)
        {
            // Returns true and passes the character's velocity to a moving stand when the collider
            // belongs to one and the character is accepted by IsTopSideOver. The GimmickObject is
            // looked up only on the collider's parent. The exact-type comparison means subclasses
            // of GimmickStandMovement are not treated as moving stands.
            if (collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
            {
                GimmickObject gimmickObject = collider.gameObject.transform.parent.gameObject.GetComponent(typeof(GimmickObject)) as GimmickObject;
                if (gimmickObject != null)
                {
                    if (gimmickObject.GetType() == typeof(GimmickStandMovement))
                    {
                        GimmickStandMovement gimmickStandMovement = gimmickObject as GimmickStandMovement;
                        if (gimmickStandMovement.IsTopSideOver(GetPosition().y))
                        {
                            gimmickStandMovement.AddForce(f_rigidbody.velocity);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void CheckMapGimmick(GameObject collideObject)
        {
            // Moves a fast character out of ground it has sunk into. This applies only in fly or
            // bound phases, or in a skill phase while physics is active, and only at a speed of
            // 500 or more against an object whose name starts with the ground name.
            if (GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND || (GetPhase() == PHASE_SKILL && IsPhysics()))
            {
                if (f_rigidbody.velocity.magnitude >= 500 && collideObject.name.StartsWith(StageConstruct.GROUND_NAME))
                {
                    Vector3 position = GetPosition();
                    // The probe point starts 10 inside the right edge and 1 above the feet. The
                    // rays are colliderWidth + 10 long, so they span past both edges of the body.
                    position.x += f_halfCollideSize.x - 10;
                    position.y += 1;
                    float rayLength = f_info.colliderWidth + 10;
                    // Each step moves the probe opposite to the horizontal motion. When velocity.x
                    // is 600, deleteValue is -1, and every blocked step moves the probe 1 left and
                    // 1 up.
                    int deleteValue = f_rigidbody.velocity.x >= 0 ? -1 : 1;
                    // At most 100 steps are tried. If ground is found on every step, the position
                    // is left unchanged.
                    for (int i = 0; i < 100; ++i)
                    {
                        bool isHit = false;
                        RaycastHit[] hits = Physics.RaycastAll(position, Vector3.left, rayLength);
                        for (int j = 0; j < hits.Length; ++j)
                        {
                            if (hits[j].collider.gameObject.name.StartsWith(StageConstruct.GROUND_NAME))
                            {
                                isHit = true;
                                break;
                            }
                        }
                        if (!isHit)
                        {
                            // A second ray casts rightward from further left, catching ground that
                            // contains the first ray's origin. The x shift is undone afterwards,
                            // so only the stepping moves the probe.
                            position.x -= (rayLength - 20);
                            hits = Physics.RaycastAll(position, Vector3.right, rayLength);
                            for (int j = 0; j < hits.Length; ++j)
                            {
                                if (hits[j].collider.gameObject.name.StartsWith(StageConstruct.GROUND_NAME))
                                {
                                    isHit = true;
                                    break;
                                }
                            }
                            position.x += (rayLength - 20);
                        }

                        if (isHit)
                        {
                            position.x += deleteValue;
                            position.y += 1;
                        }
                        else
                        {
                            // This turns the clear probe point back into a character position.
                            // With half size 20, x = 0, y = 0 and 3 steps of -1, the probe is at
                            // (7, 4). It then becomes (7, 3), and the sprite offset is removed
                            // before the rigidbody is placed.
                            position.x -= f_halfCollideSize.x - 20;
                            position.y -= 1;
                            SetPositionOfRigidbody(position - GetPositionOfSprite());
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Damages every collider along one ray, except the character's own collider and objects
        /// already in f_attackObjects. Each object is therefore hit at most once while it remains
        /// in that list.
        /// </summary>
        private void RaycastAttack(Vector3 position, Vector3 direction, float length, bool numberPositionFixed = false)
        {
            RaycastHit[] hits = Physics.RaycastAll(position, direction, length);
            for (int i = 0; i < hits.Length; ++i)
            {
                if (hits[i].collider != f_rigidbody.collider && !f_attackObjects.Contains(hits[i].collider.gameObject))
                {
                    // A null hit position lets DamageEnemy fall back to the enemy's own center.
                    // Otherwise this character's center is passed as the point where the damage
                    // number is shown.
                    Vector3? v = null;
                    if (!numberPositionFixed)
                    {
                        v = GetCenterPosition();
                    }

                    // Only successful damage records the object, cuts the attack motion short and,
                    // in the attack phase, bounces off the target.
                    if (DamageObject(hits[i].collider.gameObject, f_rigidbody.gameObject, null, v))
                    {
                        f_attackObjects.Add(hits[i].collider.gameObject);
                        SkipAttackMotion();

                        if (GetPhase() == PHASE_ATTACK)
                        {
                            BoundTarget(hits[i].collider.gameObject, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Leaves a yellow guide sprite each time the guide object has moved at least 40 units
        /// since the last sprite. This spaces the trail evenly.
        /// </summary>
        private void DrawLucusLine()
        {
            Vector3 position = f_guideNullObject.transform.position - f_waveSizeOffset;
            float distance = Mathf.Abs((position - f_lastLocusPosition).magnitude);
            if (distance >= 40)
            {
                // The last position updates even when the sprite is not drawn, so spacing
                // continues through areas outside the stage.
                f_lastLocusPosition = position;
                // The stored point uses z = -9.5. The wave offset, removed when measuring, is
                // added back when the sprite is placed.
                f_lastLocusPosition.z = -9.5f;

                Vector2 size = Work.game.GetStage().GetStageConstruct().GetAreaSize();
                // Sprites are created only while the point lies strictly inside plus or minus the
                // stage area size on both axes.
                if (Mathf.Abs(f_lastLocusPosition.x) < size.x && Mathf.Abs(f_lastLocusPosition.y) < size.y)
                {
                    AnimationSprite animation = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                    animation.SetData("AnimPrefabs/game/eff_guide_throw");
                    animation.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
                    animation.SetColor(Color.yellow);
                    animation.SetPosition(f_lastLocusPosition + f_waveSizeOffset);
                    animation.Show();
                    // Sprites are numbered by how many already exist: the first is locus_0. They
                    // stay in f_locusSprites after creation.
                    animation.gameObject.name = "locus_" + f_locusSprites.Count;
                    f_locusSprites.Add(animation);
                }
            }
        }
        /// <summary>
        /// Lifts a slow, non-kinematic character off the start wall while time is running. It acts
        /// only below a speed of 50.
        /// </summary>
        private void AddForceWall()
        {
            if (!f_rigidbody.isKinematic && Time.timeScale > 0)
            {
                if (f_rigidbody.velocity.magnitude < 50.0f)
                {
                    Vector3 vec = Work.game.GetStage().GetStageConstruct().GetWallPosition(
                        StageConstruct.WALL_START_NAME);

                    // If the body's left edge is within 50 units of the start wall, or past it,
                    // the velocity becomes (50, 50) and z is kept. For example, with the wall at x
                    // = 0, half size 20 and the character at x = 60, the left edge is at 40, so
                    // the kick applies.
                    if (vec.x + 50.0f >= GetPosition().x - f_halfCollideSize.x)
                    {
                        Vector3 f_vel = f_rigidbody.velocity;
                        f_vel.x = 50.0f;
                        f_vel.y = 50.0f;
                        f_rigidbody.velocity = f_vel;
                    }
                    else if (vec.x > GetPosition().x - f_halfCollideSize.x)
                    {
                        if (f_rigidbody.velocity.x < 1.0f)
                        {
                            Vector3 v = f_rigidbody.transform.localPosition;
                            v.x = vec.x + f_halfCollideSize.x - GetPositionOfSprite().x;
                            f_rigidbody.transform.localPosition = v;
                            DisablePhysics();
                        }
                    }
                }
            }
        }

        /// <summary>
		/// スキルを有効にする
		/// </summary>
		private void EnableSkill()
        {
            // Clearing f_collided re-enables the skill. DisableSkill sets the flag and also hides
            // the skill guide sprite.
            f_collided = false;
        }
        /// <summary>
		/// スキルを無効にする
		/// </summary>
		private void DisableSkill()
        {
            f_collided = true;
            f_skillGuideSprite.Hide();
        }

        /// <summary>
        /// 攻撃モーションを飛ばす.
        /// </summary>
        private void SkipAttackMotion()
        {
            // Jumps to the first frame after the attack frames, but only while the weapon's attack
            // motion is playing and has not yet reached them. This applies only to BOMB and ROCK
            // weapons.
            if (f_animPlayer.GetFrame() < f_animPlayer.GetNumOfAttackFrame((CharaAnimator.AnimType)f_weaponInfo.motionType) && IsMotioning(f_weaponInfo.motionType))
            {
                if (f_info.weaponType == Define.WeaponType.BOMB || f_info.weaponType == Define.WeaponType.ROCK)
                {
                    f_animPlayer.SetFrame(f_animPlayer.GetNumOfAttackFrame((CharaAnimator.AnimType)f_weaponInfo.motionType));
                }
            }
        }

        /// <summary>
        /// Sweeps a rectangle with parallel rays and damages each collider hit. Each ray runs in
        /// both directions so colliders containing either endpoint are found. When the direction's
        /// value is 0, rows run across width and move down by step. Otherwise, columns run down
        /// height and move right by step. The count is floor(extent / step) + 1: height 100 with
        /// step 25 gives 5 rows, at y, y - 25 and so on down to y - 100.
        /// </summary>
        private void DamageRange(Vector3 leftTopPosition, float width, float height, GameObject attackObject, float step = 25, AttackDirection attackDirection = AttackDirection.HORIZONTAL, bool damageEffect = true, bool damageSound = true, object gimmickParam = null, List<Collider> omitColliders = null)
        {
            int num = (int)(((int)attackDirection == 0 ? height : width) / step) + 1;
            for (int j = 0; j < num; j++)
            {
                // 左から右（上から下）.
                RaycastHit[] hits = null;
                if ((int)attackDirection == 0)
                {
                    hits = Physics.RaycastAll(leftTopPosition, Vector3.right, width);
                }
                else
                {
                    hits = Physics.RaycastAll(leftTopPosition, Vector3.down, height);
                }
                for (int i = 0; i < hits.Length; ++i)
                {
                    bool omitFlag = false;
                    if (omitColliders != null)
                    {
                        // Colliders in omitColliders are ignored. A null list means nothing is
                        // omitted.
                        if (omitColliders.Contains(hits[i].collider))
                        {
                            omitFlag = true;
                        }
                    }
                    if (omitFlag)
                    {
                        continue;
                    }
                    // Objects already in f_damageObjects are skipped, so an object crossed by
                    // several rays or sweeps is damaged once.
                    if (f_damageObjects.Contains(hits[i].collider.gameObject))
                    {
                        continue;
                    }

                    if (DamageObject(hits[i].collider.gameObject, attackObject, null, null, damageEffect, damageSound, gimmickParam))
                    {
                        bool damageCheckNext = false;
                        if (GetPhase() == PHASE_ATTACK)
                        {
                            if (hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER) ||
                                hits[i].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME))
                            {
                                // In the attack phase, a trigger gimmick or enemy that BoundTarget
                                // reports true for is not recorded. It can then be damaged again
                                // by later rays of the same sweep.
                                damageCheckNext = BoundTarget(hits[i].collider.gameObject, false);
                            }
                        }

                        if (!damageCheckNext)
                        {
                            f_damageObjects.Add(hits[i].collider.gameObject);
                        }
                    }
                }

                // 右から左（下から上）.
                if ((int)attackDirection == 0)
                {
                    // The origin moves to the far end of the row, or the bottom of the column,
                    // before casting back toward the start.
                    leftTopPosition.x += width;
                    hits = Physics.RaycastAll(leftTopPosition, Vector3.left, width);
                }
                else
                {
                    leftTopPosition.y -= height;
                    hits = Physics.RaycastAll(leftTopPosition, Vector3.up, height);
                }
                for (int i = 0; i < hits.Length; ++i)
                {
                    bool omitFlag = false;
                    if (omitColliders != null)
                    {
                        if (omitColliders.Contains(hits[i].collider))
                        {
                            omitFlag = true;
                        }
                    }
                    if (omitFlag)
                    {
                        continue;
                    }
                    if (f_damageObjects.Contains(hits[i].collider.gameObject))
                    {
                        continue;
                    }

                    if (DamageObject(hits[i].collider.gameObject, attackObject, null, null, damageEffect, damageSound, gimmickParam))
                    {
                        bool damageCheckNext = false;
                        if (GetPhase() == PHASE_ATTACK)
                        {
                            if (hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER) ||
                                hits[i].collider.gameObject.name.StartsWith(Enemy.PREFIX_NAME))
                            {
                                damageCheckNext = BoundTarget(hits[i].collider.gameObject, false);
                            }
                        }

                        if (!damageCheckNext)
                        {
                            f_damageObjects.Add(hits[i].collider.gameObject);
                        }
                    }
                }

                if ((int)attackDirection == 0)
                {
                    // The far-end offset is undone and the next row starts step lower. For
                    // columns, x advances by step and y returns to the top.
                    leftTopPosition.x -= width;
                    leftTopPosition.y -= step;
                }
                else
                {
                    leftTopPosition.x += step;
                    leftTopPosition.y += height;
                }
            }
        }

        private void DamageRange(Vector3 leftTopPosition, float width, float height, GameObject attackObject, float step, AttackDirection attackDirection, bool damageEffect, bool damageSound, object gimmickParam, Collider omitCollider)
        {
            // A single omitted collider is wrapped in a one-item list; null becomes a null list,
            // so nothing is omitted.
            DamageRange(leftTopPosition, width, height, attackObject, step, attackDirection, damageEffect, damageSound, gimmickParam, omitCollider == null ? null : new List<Collider> { omitCollider });
        }

        private void DamageRange(Rect rect, GameObject attackObject, float step = 25, AttackDirection attackDirection = AttackDirection.HORIZONTAL, bool damageEffect = true, bool damageSound = true, object gimmickParam = null, List<Collider> omitColliders = null, float layer = -10)
        {
            // The rect's x and y are used unchanged as the starting corner, and z comes from
            // layer, which defaults to -10.
            DamageRange(new Vector3(rect.x, rect.y, layer), rect.width, rect.height, attackObject, step, attackDirection, damageEffect, damageSound, gimmickParam, omitColliders);
        }

        private void DamageRange(Rect rect, GameObject attackObject, float step, AttackDirection attackDirection, bool damageEffect, bool damageSound, object gimmickParam, Collider omitCollider, float layer)
        {
            DamageRange(new Vector3(rect.x, rect.y, layer), rect.width, rect.height, attackObject, step, attackDirection, damageEffect, damageSound, gimmickParam, omitCollider);
        }

        private void DamageRange(float x, float y, float width, float height, GameObject attackObject, float step = 25, AttackDirection attackDirection = AttackDirection.HORIZONTAL, bool damageEffect = true, bool damageSound = true, object gimmickParam = null, List<Collider> omitColliders = null, float layer = -10)
        {
            DamageRange(new Vector3(x, y, layer), width, height, attackObject, step, attackDirection, damageEffect, damageSound, gimmickParam, omitColliders);
        }

        private void DamageRange(float x, float y, float width, float height, GameObject attackObject, float step, AttackDirection attackDirection, bool damageEffect, bool damageSound, object gimmickParam, Collider omitCollider, float layer)
        {
            DamageRange(new Vector3(x, y, layer), width, height, attackObject, step, attackDirection, damageEffect, damageSound, gimmickParam, omitCollider);
        }

        /// <summary>
		/// 敵またはギミックにダメージを与える
		/// </summary>
		/// <returns>ダメージを与えた場合は true.</returns>
		private bool DamageObject(GameObject hitObject, GameObject attackObject, Vector3? hitPositionA = null, Vector3? hitPositionB = null, bool damageEffect = true, bool damageSound = true, object gimmickParam = null)
        {
            // Enemy
            BaseCharacter enemy = SearchBaseCharacter(hitObject, Enemy.PREFIX_NAME, false);
            if (enemy != null)
            {
                // An enemy is hit once per skill attack. With num = 3, the delays are 0,
                // DELAY_TIME_DAMAGE_POINT and twice that, the attack counts are 0, 1 and 2, and
                // only the first hit may show the effect. A single hit passes -1 as its count.
                int num = GetNumOfSkillAttack();
                for (int i = 0; i < num; ++i)
                {
                    DamageEnemy(enemy, attackObject, hitPositionA, hitPositionB, i == 0 ? damageEffect : false, damageSound, i * DELAY_TIME_DAMAGE_POINT, num == 1 ? -1 : i);
                    // RemoveAttackObject is called on the enemy after every hit except the last.
                    if (num > 1 && i < num - 1)
                    {
                        enemy.RemoveAttackObject(attackObject);
                    }
                }
                return true;
            }
            // Gimmick
            if (hitObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER))
            {
                GimmickObject gimmickObject = SearchGimmickObject(hitObject);
                if (gimmickObject != null)
                {
                    gimmickObject.CollideObject(attackObject, gimmickParam, hitObject);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        ///	敵にダメージを与えます。.
        /// </summary>
        /// <param name="positionA">与えたダメージのポイントを表示する座標.</param>
        /// <param name="positionB">対象の座標.</param>
        private void DamageEnemy(BaseCharacter enemy, GameObject attackObject, Vector3? positionA = null, Vector3? positionB = null, bool damageEffect = true, bool damageSound = true, int delay = 0, int attackCount = -1)
        {
            // While the enemy's invalid count is above zero, no damage is dealt and
            // SubDamageInvalidCount receives true. At zero or below, CheckDamageInvalid decides
            // whether the hit is absorbed, with false passed, or applied.
            if (enemy.GetDamageInvalidCount() <= 0)
            {
                if (enemy.CheckDamageInvalid())
                {
                    enemy.SubDamageInvalidCount(attackObject, false);
                }
                else
                {
                    // Infinity marks "no point written". Damage may fill f_tempPoint by reference,
                    // and the effect is drawn only if it did and damageEffect is set.
                    f_tempPoint.Set(float.PositiveInfinity, float.PositiveInfinity);
                    Vector3 posA = positionA == null ? enemy.GetCenterPosition() : positionA.Value;
                    Vector3 posB = positionB == null ? enemy.GetCenterPosition() : positionB.Value;
                    bool isCritical = false;
                    // The damage amount is computed from this character's attribute, attack,
                    // critical chance, skill power, magnification and skill target infos.
                    // isCritical, set by CalcDamage, chooses the damage sound; a null name is
                    // passed when damageSound is false.
                    enemy.Damage(enemy.CalcDamage(GetAttribute(), GetAttackPointOfDefault(), GetCriticalProbability(false), GetSkillPower(), GetAttackPointMagnification(), ref isCritical, f_skillTargetTypeInfos), attackObject, posA, posB, isCritical, IsSkill(), ref f_tempPoint, damageSound ? GetDamageSoundName(isCritical) : null, delay, attackCount);

                    if (f_tempPoint.x != float.PositiveInfinity && damageEffect)
                    {
                        AddDamageEffect(f_tempPoint);
                    }
                }
            }
            else
            {
                enemy.SubDamageInvalidCount(attackObject, true);
            }
        }
    }
}
