/*
 * Implements four active-skill routines for a game character. Each takes a frame count `time`
 * measured from the skill's start, does its setup when time is 0, checks progress on later frames,
 * and sets f_skillFinished when it is done. They share per-skill scratch fields:
 * f_tempActiveSkillTime, f_tempActiveSkillEnabled, f_damageObjects and the effect sprite arrays.
 * Every routine branches on f_helper. The helper path uses a simplified presentation drawn in
 * front of game objects. The other path moves the stage camera, searches for ground and applies
 * real damage. Two of the routines wait for the animator to raise PARAM_NAME_ATTACK_THROW before
 * firing their attack.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Evlelia
{
    /// <summary>
    /// ゲーム中のキャラクターです。
    /// </summary>
    public partial class GameCharacter : BaseCharacter
    {
        /// <summary>
        /// 下から上に剣を振る。
        /// </summary>
        /// <param name="time">プレイ開始からの時間</param>
        private void PlaySwordRightUnder(int time)
        {
            // A helper gets 15 frames to jump up before the descent starts, while a non-helper
            // descends at once. When phase is 0, the time==0 setup block and the time==phase move
            // block both run in the same call.
            int phase = f_helper ? 15 : 0;
            if (time == 0)  // 開始
            {
                // Physics and the collider are switched off so that iTween alone drives the
                // rigidbody position during the jump and fall. The non-helper path calls
                // ResumePhysics in the finishing branch.
                DisablePhysics();
                DisableCollider();
                ResumeMotion();
                f_positionCalculated = false;

                if (f_helper)
                {
                    PlayMotion(BaseCharacter.MotionType.JumpBegin, false, MotionType.None);

                    Vector3 base_position = f_rigidbody.transform.position;
                    // The helper hops 350 right and 300 up over 8 frames at the configured fps.
                    // For example, at 60 fps that is 8/60 ≈ 0.133 seconds, eased out.
                    iTween.MoveTo(f_rigidbody.gameObject, iTween.Hash("x", base_position.x + 350, "y", base_position.y + 300, "z", base_position.z, "time", 8f / systemConfig.fps, "easetype", iTween.EaseType.easeOutQuad));

                    sound.effect.PlayOneShot(Constant.SE_JUMP);
                }

                // While this flag is false, the impact frame plays the squat motion and the
                // landing sound. Search steps (6) and (7) set it to true so that no landing is
                // shown when no ground was found.
                f_landEffectPlayed = false;
                f_damageObjects.Clear();
            }

            // 移動計算
            if (time == phase)  // 移動開始
            {
                // loop_height becomes the y coordinate the character falls to. Negative infinity
                // stands for "no ground found yet", and each later search step runs only while it
                // is still unset.
                PlayMotion(BaseCharacter.MotionType.JumpEnd, false, MotionType.None);

                // 地面検索
                float loop_height = -Mathf.Infinity;

                // 大ジャンプ計算
                if (f_helper)
                {
                    // The helper lands about 300 below its current position, undoing the hop, plus
                    // a term that depends on the sprite's z rotation. Its fall always takes 2
                    // frames.
                    loop_height = f_rigidbody.position.y - 300 + Mathf.Sin(f_sprite.transform.eulerAngles.z) * SkillCutin.MOTION_MELEE_ADD_X_POSITION;
                    f_tempActiveSkillTime = 2;
                }
                else
                {
                    SetTrigger(true);

                    // (1)真上から地面の高さを求める
                    Vector3 position = GetPosition();
                    // The ray starts 10 above the character so that a floor exactly at its feet is
                    // still hit. Of all hits on ground or stand-gimmick objects within 2000 units
                    // below, the loop keeps the highest point, so the nearest floor under the
                    // character wins over deeper ones.
                    position.y += 10;
                    RaycastHit[] hit_result = Physics.RaycastAll(position, Vector3.down, 2000);
                    for (int i = 0; i < hit_result.Length; i++)
                    {
                        if (hit_result[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME) || hit_result[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                        {
                            if (loop_height < hit_result[i].point.y)
                            {
                                loop_height = hit_result[i].point.y;
                            }
                        }
                    }

                    // (2)真下から高さを求める
                    if (loop_height == -Mathf.Infinity)
                    {
                        // Step (2) moves the start point to 10 below the character (+10, then -20)
                        // and casts 50 upward. This finds a floor the character is sunk into, up
                        // to 40 above its position.
                        position.y -= 20;
                        hit_result = Physics.RaycastAll(position, Vector3.up, 50);
                        for (int i = 0; i < hit_result.Length; i++)
                        {
                            if (hit_result[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME) || hit_result[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                            {
                                if (loop_height < hit_result[i].point.y)
                                {
                                    loop_height = hit_result[i].point.y;
                                }
                            }
                        }
                    }

                    // (3)足元から高さを求める
                    if (loop_height == -Mathf.Infinity)
                    {
                        // Step (3) raises the start point to 10 plus half the collider height
                        // above the character, then casts down half the height plus 10. The ray
                        // therefore ends exactly at the character's position, covering its own
                        // body.
                        position.y += 20 + f_halfCollideSize.y;
                        hit_result = Physics.RaycastAll(position, Vector3.down, f_halfCollideSize.y + 10);
                        for (int i = 0; i < hit_result.Length; i++)
                        {
                            if (hit_result[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME) || hit_result[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                            {
                                if (loop_height < hit_result[i].point.y)
                                {
                                    loop_height = hit_result[i].point.y;
                                }
                            }
                        }
                    }

                    // (4)背景の左端から高さを求める
                    if (loop_height == -Mathf.Infinity)
                    {
                        // Step (4) starts over from the character's position, shifted left by half
                        // the collider width and raised by 10, and casts down 2000. If that also
                        // misses, step (5) shifts right by f_info.colliderWidth from that left
                        // point.
                        position = GetPosition();
                        position.x -= f_halfCollideSize.x;
                        position.y += 10;
                        hit_result = Physics.RaycastAll(position, Vector3.down, 2000);
                        for (int i = 0; i < hit_result.Length; i++)
                        {
                            if (hit_result[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME) || hit_result[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                            {
                                if (loop_height < hit_result[i].point.y)
                                {
                                    loop_height = hit_result[i].point.y;
                                }
                            }
                        }

                        // (5)背景の右端から高さを求める
                        if (loop_height == -Mathf.Infinity)
                        {
                            position.x += f_info.colliderWidth;
                            hit_result = Physics.RaycastAll(position, Vector3.down, 2000);
                            for (int i = 0; i < hit_result.Length; i++)
                            {
                                if (hit_result[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME) || hit_result[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_STAND))
                                {
                                    if (loop_height < hit_result[i].point.y)
                                    {
                                        loop_height = hit_result[i].point.y;
                                    }
                                }
                            }
                        }
                    }

                    // (6)背景スプラッシュ演出を使用しているなら足元のスプラッシュの高さを使う
                    if (loop_height == -Mathf.Infinity)
                    {
                        // Step (6): with no ground found, certain areas or stages that have splash
                        // line objects use the splash height. That height is SPLASH_EFFECT_HEIGHT
                        // offset by the stage construct's y and lowered by half the collider
                        // height.
                        if (Work.decidedAreaID == 13104011 || Work.game.GetStage().GetStageConstruct().GetSplashLineObjects().Count > 0)
                        {
                            loop_height = SPLASH_EFFECT_HEIGHT + Work.game.GetStage().GetStageConstruct().GetPosition().y - f_halfCollideSize.y;
                        }
                        else
                        // (7)画面下から高さを求める
                        {
                            UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
                            // Step (7): otherwise the target is the world y at the bottom-left
                            // corner of the viewport, minus the collider height. This places the
                            // character's full body below the visible area.
                            loop_height = camera.ViewportToWorldPoint(Vector2.zero).y - f_info.colliderHeight + 0;
                        }
                        // With no ground, the fall speed is 60 units per frame, truncated. For
                        // example, a drop of 300 gives 5 frames.
                        f_tempActiveSkillTime = (int)(Mathf.Abs(loop_height - f_rigidbody.transform.position.y) / 60);
                        f_landEffectPlayed = true;
                    }
                    else
                    {
                        // 移動所要時間を決定
                        f_tempActiveSkillTime = (int)(Mathf.Abs(loop_height - f_rigidbody.transform.position.y) / 100);
                        // With ground found, the speed is 100 units per frame, truncated; a drop
                        // of 250 gives 2. The clamp to 1 matters. With 0, the impact frame phase+0
                        // would equal phase, and the time==phase branch would take that frame, so
                        // the impact branch would never run.
                        if (f_tempActiveSkillTime == 0)
                        {
                            f_tempActiveSkillTime = 1;
                        }
                    }

                    // The camera state is saved here so that ReturnCamera(0) in the finishing
                    // branch can restore it. SetIgnoreMoveScale is paired with
                    // ResetIgnoreMoveScale in that same branch.
                    MoveStageCamera(GetPosition(), Work.game.GetStage().GetSaveMagnification(), 0);
                    Work.game.GetStage().SaveCamera();
                    Work.game.GetStage().SetIgnoreMoveScale();
                    FocusStageCamera(GetPosition(), 0, 1);

                    // 着弾エフェクト
                    position = GetPosition();
                    // The damage box starts at the collider's left edge and top, and extends down
                    // to loop_height. For example, with y=500, a collider height of 100 and a
                    // landing at 200, the height is 500+100-200 = 400, covering the whole fall
                    // column.
                    position.x -= f_info.colliderWidth * 0.5f;
                    position.y += f_info.colliderHeight;
                    float damage_height = GetPosition().y + f_info.colliderHeight - loop_height;
                    DamageRange(position, f_info.colliderWidth, damage_height, f_rigidbody.gameObject, f_halfCollideSize.x, AttackDirection.Vertical, true, true);
                }

                // Frames are converted to seconds for iTween: 3 frames at 60 fps is 0.05 seconds.
                // The easeInQuad easing speeds the motion up like a fall. The completion callback
                // clears f_positionMoved, and the finishing branch waits for that.
                float motion_time = f_tempActiveSkillTime / (float)systemConfig.fps;
                iTween.MoveTo(f_rigidbody.gameObject, iTween.Hash("x", f_rigidbody.transform.position.x, "y", loop_height, "z", f_rigidbody.transform.position.z,
                    "time", motion_time, "easetype", iTween.EaseType.easeInQuad, "oncomplete", (System.Action<object>)((param) =>
                {
                    // Until this runs, the finishing branch cannot complete, so the skill stays
                    // active however many frames pass.
                    f_positionMoved = false;

                    if (!f_helper)
                    {
                        FocusStageCamera(GetPosition(), 0, 1);
                    }

                    CheckScreenOut();
                })));

                // スキル画像
                f_skillEffectSprites = new AnimationSprite[1];
                f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
                // ヘルパーの場合、専用の演出へ
                if (f_helper)
                {
                    f_skillEffectSprites[0].SetPosition(f_rigidbody.transform.position.x, -220, LAYER_SKILL_EFFECT);
                    f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                    f_skillEffectSprites[0].SetRotation(0, 0, f_sprite.transform.eulerAngles.z);
                    f_skillEffectSprites[0].SetScale(f_sprite.transform.lossyScale.x, f_sprite.transform.lossyScale.y, 1);
                }
                else
                {
                    f_skillEffectSprites[0].SetPosition(f_rigidbody.transform.position.x, loop_height, -7);
                }
                // This is set after iTween.MoveTo is started and is cleared only in its completion
                // callback.
                f_positionMoved = true;
            }
            else if (time > phase)
            {
                if (!f_helper)
                {
                    // The non-helper camera follows the character on every frame of the descent.
                    FocusStageCamera(GetPosition(), 0, 1);
                }

                // This is the impact frame: phase plus the fall frames. A non-helper with a
                // 2-frame fall hits at time 2, and a helper hits at 15+2 = 17.
                if (time == phase + f_tempActiveSkillTime)    // スキル攻撃
                {
                    if (!f_landEffectPlayed)
                    {
                        PlayMotion(BaseCharacter.MotionType.Squat, false, MotionType.None);
                        if (!f_helper)
                        {
                            sound.effect.PlayOneShot(Constant.SE_LANDING);
                            // For the non-helper, the effect sprite at index 5 is shown and played
                            // together with the landing sound.
                            f_effectSprites[5].Show();
                            f_effectSprites[5].PlayAnimation("Open");
                        }
                    }

                    if (f_helper)
                    {
                        // The helper path calls no DamageRange. It only shows a helper damage
                        // effect, plays the damage sound and sets f_helperAttacked.
                        AddHelperDamageEffect(0, 0);
                        f_helperAttacked = true;
                        sound.effect.PlayOneShot(GetDamageSoundName());
                    }
                }
                else if (time > phase + f_tempActiveSkillTime + 18) // 終了
                {
                    if (!f_positionMoved && !f_skillEffectSprites[0].IsAnimating())
                    {
                        f_skillFinished = true;
                        if (!f_helper)
                        {
                            // This restores the camera saved at the move start, resets the
                            // move-scale override, refocuses, resumes physics and regrows the
                            // shadow if its x scale had reached 0.
                            Work.game.GetStage().ReturnCamera(0);
                            Work.game.GetStage().ResetIgnoreMoveScale();
                            FocusStageCamera(GetPosition(), 0, 0, true);
                            ResumePhysics();
                            // 影を復活
                            if (f_shadowSprite.GetScale().x == 0)
                            {
                                f_shadowSprite.MoveScale(1, 1, 1, SHADOW_TIME_SCALE, Mathf.InterpolationMode.Sub);
                            }

                            f_effectSprites[0].SetAlpha(1);
                            f_effectSprites[0].Hide();

                            CheckScreenOut();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// フリーランチャーを遠距離発射する大技。
        /// </summary>
        /// <param name="time">プレイ開始からの時間</param>
        private void PlayFirelockWideRange(int time)
        {
            if (time == 0)  // 開始
            {
                // Plays the weapon's own motion. f_tempActiveSkillEnabled stays false until the
                // animator signals the throw, and the attack fires once at that point.
                PlayMotion(f_weaponInfo.motionType, false);
                f_tempActiveSkillEnabled = false;
                f_damageObjects.Clear();
            }
            else if (!f_tempActiveSkillEnabled)
            {
                // スキル発動モーションか？
                string[] parameters = f_animPlayer.GetParameters();
                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        // When the animator raises the throw parameter, it is reset right away so
                        // that it is consumed once. Setting the enabled flag keeps this search
                        // from running again.
                        if (parameters[i] == PARAM_NAME_ATTACK_THROW)
                        {
                            f_tempActiveSkillEnabled = true;
                            f_animPlayer.ResetParameter(parameters[i]);
                            f_effectSprites[0].Show();
                            f_effectSprites[0].PlayAnimation("Open");

                            // ダメージエフェクト
                            Vector2 offset = new Vector2();
                            // Five damage effects are placed around a point 300 ahead of and 200
                            // above the character. The x spread is
                            // Cos(72k)*150*f_attackRange.value and the y spread is Sin(72k)*150.
                            // For k=0, Cos is 1 and Sin is 0, so the first effect sits at
                            // x+300+150*range, y+200.
                            for (int k = 0; k < 5; k++)
                            {
                                float deg_2 = 72 * k;
                                float damage_effect_offset = 300 + Mathf.Cos(deg_2) * (150 * f_attackRange.value);
                                float helper_add_offset = 0;
                                if (f_helper)
                                {
                                    // The helper pushes the effects 150 further out and adds a
                                    // vertical offset that depends on the sprite's z rotation.
                                    damage_effect_offset += 150;
                                    helper_add_offset = Mathf.Sin(f_sprite.transform.eulerAngles.z) * damage_effect_offset;
                                }
                                offset.Set(f_rigidbody.transform.position.x + damage_effect_offset, f_rigidbody.transform.position.y + 200 + Mathf.Sin(deg_2) * 150 + helper_add_offset);
                                AnimationSprite sprite = AddDamageEffect(offset);
                                if (f_helper)
                                {
                                    sprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                                }
                            }

                            if (!string.IsNullOrEmpty(f_weaponInfo.attackSoundName))
                            {
                                sound.effect.PlayOneShot(f_weaponInfo.attackSoundName);
                            }

                            // ヘルパーの場合でも範囲攻撃は対象範囲が広すぎるため、演出を簡略化します。
                            if (f_helper)
                            {
                                // The helper only plays effects and the damage sound and sets
                                // f_helperAttacked. It applies no range damage.
                                f_effectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                                f_helperAttacked = true;
                                sound.effect.PlayOneShot(GetDamageSoundName());
                            }
                            else
                            {
                                Vector3 position = GetPosition();
                                // The box starts 300-200*range ahead and is 400*range wide, so its
                                // centre is always 300 ahead whatever the range. With a range of
                                // 1, it spans from +100 to +500.
                                position.x += 300 - 200 * f_attackRange.value;
                                position.y += 400;
                                DamageRange(position, 400 * f_attackRange.value, 450, f_weaponSprite.GetGameObject(), 25, AttackDirection.Horizontal, false, true, false);
                            }
                        }
                    }
                }
            }
            else if (f_damageEffects.Count == 0 && !IsMotioning(f_weaponInfo.motionType))   // 最終フレーム
            {
                f_skillFinished = true;
                f_playable = false;

                // 座標・向き等のリセット
                Vector3 pos = f_sprite.GetPosition();
                // The sprite's x and y are kept, but z goes back to its initial value.
                SetPosition(pos.x, pos.y, f_initPosition.z);
                f_effectSprites[0].SetAlpha(1);
                f_effectSprites[0].Hide();
            }
        }

        /// <summary>
        /// フリーランチャーを使用して、DP無効になる。
        /// </summary>
        /// <param name="time">プレイ開始からの時間</param>
        private void PlayFirelockDPIgnore(int time)
        {
            if (time == 0)  // 開始
            {
                // DP無効
                f_dpIgnored = true;
                if (f_helper)
                {
                    f_weaponSprite.ResetPosition();
                    Vector3 position = f_sprite.GetPosition();
                    // For the helper, f_targetPosition is stored as an offset from the sprite
                    // position to a point 400 beyond the weapon in x, with a y term that depends
                    // on the sprite's rotation.
                    f_targetPosition.x = f_weaponSprite.transform.position.x + 400 - position.x;
                    f_targetPosition.y = f_weaponSprite.transform.position.y - position.y + Mathf.Sin(f_sprite.transform.eulerAngles.z) * 400;
                    f_targetPosition.z = f_weaponSprite.transform.position.z - position.z;
                }
            }

            // The whole shot is delegated on every frame, including frame 0. The helper uses the
            // cut-in variant.
            if (f_helper)
            {
                _CutinShot(time);
            }
            else
            {
                _Shot(time);
            }

            // Once the shot has returned to idle, the character is put back into PHASE_SKILL at
            // phase time 1 and the skill is marked finished.
            if (GetPhase() == PHASE_IDLE)
            {
                f_dpIgnored = false;

                SetPhase(PHASE_SKILL);
                SetPhaseTime(1);
                f_skillFinished = true;
            }
        }

        /// <summary>
        /// 消し炭の矢でスキル成功時に全体に炎攻撃する。
        /// </summary>
        /// <param name="time">プレイ開始からの時間</param>
        private void PlayBurningArrowWhole(int time)
        {
            if (time == 0)  // 開始
            {
                f_tempActiveSkillEnabled = false;
                // A value of -1 means the arrows have not landed. After landing, this field holds
                // the frame of landing, which the final branch measures from.
                f_tempActiveSkillTime = -1;
                PlayMotion(f_weaponInfo.motionType);

                if (!f_helper)
                {
                    // Only the non-helper zooms, centred on the target object's x.
                    Work.game.GetStage().ZoomByCenterPinchPosition(f_targetObject.transform.position.x, 0, 1, 5);
                }
                // The normal weapon sprite is hidden because ten separate arrow sprites are
                // spawned in its place.
                f_weaponSprite.Hide();
            }
            else if (!f_tempActiveSkillEnabled)
            {
                // スキル発動モーションか？
                string[] parameters = f_animPlayer.GetParameters();
                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        if (parameters[i] == PARAM_NAME_ATTACK_THROW)
                        {
                            f_tempActiveSkillEnabled = true;
                            f_animPlayer.ResetParameter(parameters[i]);

                            // 炎用意
                            f_skillWeaponSprites = new GameWeaponSprite[10];
                            UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
                            Vector3 top = camera.ViewportToWorldPoint(Vector2.up);
                            float width = camera.rect.width / 10f;
                            for (int k = 0; k < f_skillWeaponSprites.Length; k++)
                            {
                                f_skillWeaponSprites[k] = graphic.AddSprite(typeof(GameWeaponSprite), this) as GameWeaponSprite;
                                f_skillWeaponSprites[k].SetData("AnimPrefabs/" + f_weaponInfo.gameFilePath);
                                f_skillWeaponSprites[k].SetProperty(f_info.weaponProperty);
                                f_skillWeaponSprites[k].SetCheckPrefixName(Enemy.PREFIX_NAME);
                                f_skillWeaponSprites[k].SetType(f_info.weaponType);
                                f_skillWeaponSprites[k].DisableCollider();
                                // ヘルパーの場合、全体ダメージは時間的にほぼ探索時間に近いため、演出を簡略化します。
                                if (f_helper)
                                {
                                    f_skillWeaponSprites[k].SetSkillMode(true);
                                    f_skillWeaponSprites[k].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                                    f_skillWeaponSprites[k].SetRotation(0, 0, 0);
                                    f_skillWeaponSprites[k].SetScale(f_rigidbody.transform.lossyScale.x, f_rigidbody.transform.lossyScale.y, 1);
                                    // Helper arrows start 50 above the display's top edge. They
                                    // are spaced a seventh of the first camera's width apart,
                                    // starting 80 in from the left range, and move to y 0 over 15.
                                    float offset_position = display.GetRangeLeft() + Work.cameras[0].GetRect().width / 7f * k + 80;
                                    f_skillWeaponSprites[k].SetPosition(offset_position, display.GetRangeTop() + 50, LAYER_SKILL_EFFECT);
                                    f_skillWeaponSprites[k].MovePosition(offset_position, 0, LAYER_SKILL_EFFECT, 15, Mathf.InterpolationMode.Add);
                                }
                                else
                                {
                                    f_skillWeaponSprites[k].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
                                    // Non-helper arrows start at the viewport's top-left world
                                    // point, offset by 80 and spaced by a tenth of
                                    // camera.rect.width. They are given a downward velocity of 100
                                    // and renamed, so that landing is found by the raycast polling
                                    // below.
                                    f_skillWeaponSprites[k].SetPosition(top.x + width * k + 80, top.y, LAYER_SKILL_EFFECT);
                                    GameObject weapon_object = f_skillWeaponSprites[k].GetGameObject();
                                    weapon_object.rigidbody.velocity = Vector3.down * 100;
                                    weapon_object.name = PREFIX_NAME + WEAPON_NAME;
                                }
                            }
                        }
                    }
                }
            }
            else if (f_tempActiveSkillTime == -1)
            {
                if (f_helper)
                {
                    // For the helper, only the first arrow's y is checked. Once it reaches 100 or
                    // lower, all ten impact effects are spawned at once.
                    if (f_skillWeaponSprites[0].GetPosition().y <= 100)
                    {
                        f_tempActiveSkillTime = time;
                        float add_x = Work.cameras[0].GetRect().width / 10f;
                        float position_x = display.GetRangeLeft();
                        for (int k = 0; k < 10; k++)
                        {
                            WeaponInfo weapon_information = Data.GetWeaponInfo(f_weaponInfo.type);
                            string path = weapon_information.damageEffectFilePath;
                            // 上下関係なく、一律で上に修正
                            if (path.IndexOf("under") >= 0 || path.IndexOf("upper") >= 0)
                            {
                                int index = path.LastIndexOf("_");
                                // The five characters after the last underscore are replaced with
                                // "upper". For example, "fire_under" becomes "fire_"+"upper"+"" =
                                // "fire_upper". This assumes the word directly follows that
                                // underscore.
                                path = path.Substring(0, index + 1) + "upper" + path.Substring(index + 5 + 1);
                            }

                            AnimationSprite sprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                            sprite.SetData("AnimPrefabs/" + path);
                            sprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                            // The impacts alternate between two rows, even k at -110 and odd k at
                            // 130. Each gets ±30 x and ±50 y of random jitter.
                            sprite.SetPosition(position_x + add_x * k + Random.Range(-30f, 30f) + 80, (k % 2 == 0 ? -110 : 130) + Random.Range(-50f, 50f), LAYER_DAMAGE_EFFECT);
                            sprite.PlayAnimation("Open");

                            // 着弾リストに追加
                            DamageEffectData data = new DamageEffectData();
                            data.animationSprite = sprite;
                            f_damageEffects.Add(data);
                        }

                        // 消し炭の矢を隠す
                        for (int j = 0; j < f_skillWeaponSprites.Length; j++)
                        {
                            f_skillWeaponSprites[j].Hide();
                        }

                        sound.effect.PlayOneShot(GetDamageSoundName());
                    }
                }
                else
                {
                    UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
                    for (int k = 0; k < f_skillWeaponSprites.Length; k++)
                    {
                        // 範囲内にある炎数確認
                        Vector3 position = f_skillWeaponSprites[k].GetGameObject().transform.position;
                        // バウンスした炎は非表示になるため、但し書き加える
                        Vector3 viewport = camera.WorldToViewportPoint(position);
                        // The ray starts 10 below the bottom of the arrow's collider and reaches
                        // 20 further. An arrow also counts as landed once it falls 10% of the
                        // viewport below the screen, because a bounced arrow might never hit.
                        position.y -= f_skillWeaponSprites[k].GetGameObject().collider.bounds.extents.y + 10;
                        RaycastHit hit_result;
                        if (Physics.Raycast(position, Vector3.down, out hit_result, 20) || viewport.y <= -0.1f)  // 着弾した
                        {
                            // The first landed arrow triggers the whole impact, and the break at
                            // the end stops the loop, so damage is applied once.
                            f_tempActiveSkillTime = time;

                            // 消し炭の矢を隠す
                            for (int j = 0; j < f_skillWeaponSprites.Length; j++)
                            {
                                f_skillWeaponSprites[j].Hide();
                            }

                            // 敵にダメージ
                            List<Enemy> enemies = Work.game.GetEnemies();
                            for (int j = 0; j < enemies.Count; j++)
                            {
                                if (!enemies[j].IsFainted())
                                {
                                    Vector3 enemy_position_viewport = camera.WorldToViewportPoint(enemies[j].GetPosition());
                                    // Every enemy that has not fainted and lies within the
                                    // viewport, widened by 0.1 on each side, is hit. The landed
                                    // arrow's object is used as the damage source.
                                    if (enemy_position_viewport.x > -0.1f && enemy_position_viewport.x < 1.1f && enemy_position_viewport.y > -0.1f && enemy_position_viewport.y < 1.1f)
                                    {
                                        DamageEnemy(enemies[j], f_skillWeaponSprites[k].GetGameObject());
                                    }
                                }
                            }

                            // 足場にダメージ
                            List<GimmickObject> stand_objects = Work.game.GetStage().GetStageConstruct().GetGimmickObjects();
                            for (int j = 0; j < stand_objects.Count; j++)
                            {
                                if (!stand_objects[j].IsUsed())
                                {
                                    Vector3[] stand_positions = stand_objects[j].GetPositions();
                                    if (stand_positions != null)
                                    {
                                        for (int n = 0; n < stand_positions.Length; n++)
                                        {
                                            Vector3 stand_position_viewport = camera.WorldToViewportPoint(stand_positions[n]);
                                            if (stand_position_viewport.x > -0.1f && stand_position_viewport.x < 1.1f && stand_position_viewport.y > -0.1f && stand_position_viewport.y < 1.1f)
                                            {
                                                // A gimmick that is not used collides once as soon
                                                // as any of its positions is inside the widened
                                                // viewport. The break stops further positions from
                                                // colliding it again.
                                                stand_objects[j].CollideObject(f_skillWeaponSprites[k].GetGameObject(), null, null);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            Vector3 damage_effect_launch_position = camera.ViewportToWorldPoint(Vector2.zero);
                            float damage_effect_width = camera.rect.width / 10f;
                            Vector2 offset = new Vector2();
                            for (int n = 0; n < 10; n++)
                            {
                                // Ten impact effects span from the viewport's bottom-left corner.
                                // Odd n are raised by 200, with jitter of -30 to 100 in y and ±30
                                // in x.
                                offset.Set(damage_effect_launch_position.x + damage_effect_width * n + Random.Range(-30f, 30f) + 80, -150 + (n % 2 == 0 ? 0 : 200) + Random.Range(-30f, 100f));
                                AddDamageEffect(offset);
                            }

                            // SE
                            if (!string.IsNullOrEmpty(f_weaponInfo.targetDamageSoundName))
                            {
                                sound.effect.PlayOneShot(f_weaponInfo.targetDamageSoundName);
                            }
                            break;
                        }
                    }
                }
            }
            else if (f_helper || f_tempActiveSkillTime + 30 < time)   // 最終フレーム
            {
                f_skillFinished = true;
                f_playable = false;
                f_effectSprites[0].SetAlpha(1);
                f_effectSprites[0].Hide();
                if (!f_helper)
                {
                    // 影を復活
                    if (f_shadowSprite.GetScale().x == 0)
                    {
                        f_shadowSprite.MoveScale(1, 1, 1, SHADOW_TIME_SCALE, Mathf.InterpolationMode.Sub);
                    }
                }
            }
        }
    }
}
