/*
 * Runs several active skills one frame at a time. Each routine takes a frame counter `time` that
 * starts at 0, resets the shared scratch fields `f_tempActiveSkillTime`, `f_tempActiveSkillIndex`,
 * `f_tempActiveSkillIndexes` and `f_tempActiveSkillCount` on frame 0, and then fires each step on
 * an exact frame or on a fixed offset from a frame it has recorded. Effect sprites kept in
 * `f_skillEffectSprites` report animation events through `GetAnimationReceiveParam`, and those
 * events trigger the sounds, hits and heals. A helper character only shows damage effects on its
 * helper targets, while a player character applies real damage through viewport tests, ray sweeps
 * or a damage range and also moves the stage camera. Every routine ends by setting
 * `f_skillFinished`, and a step keyed to an exact frame fires only when the method is called with
 * that value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
#region GameCharacters
public partial class GameCharacter : BaseCharacter
{
    // アクティブスキル：けしかける
    private void PlayAttackAndRegeneration(int time)
    {
        // ヘルパーキャラ動作
        if(f_helper)
        {
            // Frame 0 puts the skill in its first phase, where `f_tempActiveSkillTime` of -1 means
            // the first effect is still playing. `f_tempActiveSkillIndex` becomes a bitmask of the
            // animation events that have already been handled.
            if(time == 0)
            {
                f_tempActiveSkillTime = -1;
                f_tempActiveSkillIndex = 0;
                PlayMotion(MotionType.Idle, true);
            }
            else if(time == 3)
            {
                // The skill motion starts on frame 3. The effect sprite is not created until frame
                // 25.
                PlayMotion(MotionType.CommonNum, false, MotionType.None);
            }
            else if(time == 25)
            {
                // A one-slot array is enough for the first effect. It is replaced by a two-slot
                // array once the second phase begins.
                f_skillEffectSprites = new AnimationSprite [1];
                f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                // Variant 0 of the skill's effects is the opening effect. Copying the character
                // sprite's rotation and lossyScale makes the effect match the helper's on-screen
                // orientation and size.
                SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
                f_skillEffectSprites[0].SetPosition(0.0f, 0.0f, -10.0f);
                f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                f_skillEffectSprites[0].SetRotation(f_sprite.transform.eulerAngles);
                f_skillEffectSprites[0].SetScale(f_sprite.transform.lossyScale);
            }
            else if(time > 30)
            {
                // Events are polled on every frame after 30 until the first effect stops
                // animating. The frame on which it stops becomes the origin for every later
                // offset.
                if(f_tempActiveSkillTime == -1)
                {
                    int param = f_skillEffectSprites[0].GetAnimationReceiveParam();
                
                    // `param & 31` keeps the shift inside 0..31. The bit test means an event that
                    // the sprite keeps reporting over several frames is handled only once. For
                    // example, param 2 sets bit value 4, and later frames that still report 2 are
                    // skipped.
                    if(param != -1 && (f_tempActiveSkillIndex & 1 << (param & 31)) == 0)
                    {
                        f_tempActiveSkillIndex |= 1 << (param & 31);
                        
                        // Events 0, 1, 4 and 5 play the fallout sound. Every other event value
                        // plays the damage sound.
                        if(param == 0 || param == 1 || param == 4 || param == 5)
                        {
                            sound.effect.PlayOneShot(Constant.SE_FALLOUT);
                        }
                        else
                            sound.effect.PlayOneShot(Constant.SE_DAMAGE);

                        // Event 2 is the hit. It marks the helper as having attacked and adds one
                        // damage effect per helper target index, passing the last index as the
                        // second argument.
                        if(param == 2)
                        {
                            f_helperAttacked = true;
                        
                            int helperTargetCount = Work.game.GetHelperTargetIndexes().Count;
                        
                            for(int i = 0; i < helperTargetCount; ++ i)
                            {
                                AddHelperDamageEffect(i, helperTargetCount - 1);
                            }
                        }
                    }

                    // When the opening effect stops, it is deleted and the current frame is
                    // stored. For example, if it stops at frame 52, the drop effect appears at 57,
                    // flies in at 97, heals at 99, hides at 101 and the skill ends after 127.
                    if(!f_skillEffectSprites[0].IsAnimating())
                    {
                        DeleteSkillEffectSprite();
                        f_tempActiveSkillTime = time;
                    }
                }
                else if(time == f_tempActiveSkillTime + 5)
                {
                    // Two slots are allocated: slot 0 holds the dropped item and slot 1 holds the
                    // heal effect created at +47.
                    f_skillEffectSprites = new AnimationSprite [2];
                    f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                    SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 1, "Open");
                    Vector3 position = GetPosition();
                    // The item appears 200 units to the right of the character and 5 units nearer
                    // on z, so it is drawn in front.
                    f_skillEffectSprites[0].SetPosition(position.x + 200.0f, position.y, position.z - 5.0f);
                    f_skillEffectSprites[0].SetRotation(f_sprite.transform.eulerAngles);
                    f_skillEffectSprites[0].SetScale(f_sprite.transform.lossyScale);
                    f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                
                    sound.effect.PlayOneShot(Constant.SE_ITEMDROP);
                }
                else if(time == f_tempActiveSkillTime + 45)
                {
                    // The item is paused and then moves over 4 steps to the character's centre,
                    // which is its position raised by half the collider height. At the same time
                    // it shrinks to 0.2 scale, so it looks as if it is picked up.
                    Vector3 position = GetPosition();
                    f_skillEffectSprites[0].PauseAnimation();
                    f_skillEffectSprites[0].MovePosition(
                            position.x,
                            position.y + f_halfCollideSize.y,
                            position.z - 5.0f,
                            4,
                            Mathf.InterpolationMode.Sub);
                    f_skillEffectSprites[0].MoveScale(0.2f, 0.2f, 1.0f, 4,
                            Mathf.InterpolationMode.Sub);
                }
                else if(time == f_tempActiveSkillTime + 47)
                {
                    // The heal effect (variant 2) is placed at the character sprite's `null_eff2`
                    // child object so that it follows the character's pose.
                    ActiveSkillInfo data = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
                    f_skillEffectSprites[1] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                    SetSkillEffectSprite(1, data, f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 2, "Open");
                    Vector3 position = f_sprite.GetGameObject("null_eff2").transform.position;
                    f_skillEffectSprites[1].SetPosition(position.x, position.y, position.z - 5.0f);
                    f_skillEffectSprites[1].SetRotation(f_sprite.transform.eulerAngles);
                    f_skillEffectSprites[1].SetScale(f_sprite.transform.lossyScale);
                    f_skillEffectSprites[1].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                    // Both operands after `+=` are ints, so they are added before being appended
                    // to the string. For example, type number 10 with effect number 3 appends
                    // "12". An effect number of 0 or below adds no offset, and a type number of -1
                    // appends nothing.
                    string path = "AnimPrefabs/" + data.effectPrefixPaths[2];
                    if(data.effectTypeNumbers[2] != -1)
                        path += data.effectTypeNumbers[2] +
                                (f_skillInfo.activeSkillEffectNumber <= 0 ? 0 :
                                        f_skillInfo.activeSkillEffectNumber - 1);

                    // Only characters that are neither fainted nor already regenerating receive
                    // the regeneration, so a running regeneration is never restarted. Skill params
                    // 0 and 1 are passed unchanged.
                    GameCharacter [] characters = Work.game.GetCharacters();
                    for(int i = 0; i < characters.Length; ++ i)
                    {
                        if(!characters[i].IsFainted() && !characters[i].IsRegeneration())
                        {
                            characters[i].SetRegenerate(f_skillInfo.activeSkillParams[0],
                                                        f_skillInfo.activeSkillParams[1], path);
                        }
                    }

                    sound.effect.PlayOneShot(Constant.SE_HEAL);
                }
                else if(time == f_tempActiveSkillTime + 49)
                {
                    // Two frames after the heal, the shrunken item is hidden. It stays allocated
                    // until the skill ends.
                    f_skillEffectSprites[0].Hide();
                }
                else if(time > f_tempActiveSkillTime + 75)
                {
                    // The skill finishes more than 75 frames after the opening effect ended.
                    f_skillFinished = true;
                }
            }
        }
        // プレイヤーキャラ動作
        else
        {
            // The player version resets the same scratch state and zooms the stage camera toward
            // the target object's x position.
            if(time == 0)
            {
                f_tempActiveSkillTime = -1;
                f_tempActiveSkillIndex = 0;
                Work.game.GetStage().ZoomByCenterPinchPosition(
                            f_targetObject.transform.position.x,
                            0,
                            1.0f, 5);
            }

            // プレイヤーキャラ動作
            // 主人公キャラ動作
            if(time == 8)
            {
                // The player starts its motion on frame 8, later than the helper's frame 3.
                PlayMotion(MotionType.CommonNum, false, MotionType.None);
            }
            else if(time == 30)
            {
                // ステージカメラ動作

                Vector3 position = GetPosition();
                // The camera pans 480 units to the right of the character over 7 steps, toward
                // where the opening effect will appear.
                position.x += 480.0f;
                MoveStageCamera(position, 1.0f, 7, Mathf.InterpolationMode.Sub);
            }
            else if(time == 39)
            {
                // エフェクト＠終了位置に移動

                f_skillEffectSprites = new AnimationSprite [1];
                // The opening effect is placed at the camera's x position at y 0, 5 units in front
                // of the character on z.
                f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open");
                Vector3 position = Work.game.GetStage().GetStageCamera().GetPosition();
                f_skillEffectSprites[0].SetPosition(position.x, 0.0f, GetPosition().z - 5.0f);
            }
            else if(time > 45)
            {
                // Events are polled only after frame 45, using the same once-per-event bitmask as
                // the helper branch.
                if(f_tempActiveSkillTime == -1)
                {
                    int param = f_skillEffectSprites[0].GetAnimationReceiveParam();
                    if(param != -1 && (f_tempActiveSkillIndex & 1 << (param & 31)) == 0)
                    {
                        f_tempActiveSkillIndex |= 1 << (param & 31);

                        if(param == 0 || param == 1 || param == 4 || param == 5)
                        {
                            sound.effect.PlayOneShot(Constant.SE_FALLOUT);
                        }
                        else
                            sound.effect.PlayOneShot(Constant.SE_DAMAGE);

                        if(param == 2)
                        {
                            // On event 2, every enemy that is not fainted is damaged if its
                            // viewport position lies within the screen widened by 10% on each side
                            // (-0.1 to 1.1). Enemies far off-screen are not touched.
                            Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
                            List<Enemy> enemies = Work.game.GetEnemies();
                            for(int i = 0; i < enemies.Count; ++ i)
                            {
                                if(!enemies[i].IsFainted())
                                {
                                    Vector3 point = camera.WorldToViewportPoint(enemies[i].GetPosition());
                                    if(point.x > -0.1f && point.x < 1.1f && point.y > -0.1f && point.y < 1.1f)
                                    {
                                        // The character's rigidbody object is passed as the damage
                                        // source.
                                        DamageEnemy(enemies[i], f_rigidbody.gameObject, null, null, true);
                                    }
                                }
                            }

                            // Gimmick objects that are not yet used are tested position by
                            // position. The first position found on screen triggers that gimmick,
                            // and the `break` further down limits each gimmick to one collision.
                            List<GimmickObject> gimmickObjects = Work.game.GetStage().GetStageConstruct().GetGimmickObjects();
                            for(int i = 0; i < gimmickObjects.Count; ++ i)
                            {
                                if(!gimmickObjects[i].IsUsed())
                                {
                                    Vector3[] positions = gimmickObjects[i].GetPositions();
                                    if(positions != null)
                                    {
                                        for(int j = 0; j < positions.Length; ++ j)
                                        {
                                            Vector3 point = camera.WorldToViewportPoint(positions[j]);
                                            if(point.x > -0.1f && point.x < 1.1f && point.y > -0.1f && point.y < 1.1f)
                                            {
                                                // A damage effect is drawn only for gimmicks that
                                                // cannot be activated and are not fixed. The
                                                // collision is sent in every case.
                                                if(!gimmickObjects[i].CanActivated() && !gimmickObjects[i].IsFixed())
                                                {
                                                    // ダメージエフェクト追加
                                                    AddDamageEffect(new Vector2(positions[j].x, positions[j].y));
                                                }

                                                // ギミックオブジェクト当たり判定追加
                                                gimmickObjects[i].CollideObject(f_rigidbody.gameObject);

                                                // Leaving the inner loop here prevents a gimmick
                                                // with several on-screen positions from colliding
                                                // more than once.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // As in the helper branch, the frame on which the opening effect ends becomes
                    // the origin for the later steps.
                    if(!f_skillEffectSprites[0].IsAnimating())
                    {
                        DeleteSkillEffectSprite();
                        f_tempActiveSkillTime = time;
                    }
                }
                else if(time == f_tempActiveSkillTime + 5)
                {
                    // ステージカメラ動作

                    Vector3 position = GetPosition();
                    // Five frames later, the camera returns to the character over 7 steps.
                    MoveStageCamera(position, 1.0f, 7, Mathf.InterpolationMode.Sub);
                }
                else if(time == f_tempActiveSkillTime + 10)
                {
                    // エフェクト＠回復％開始位置に生成

                    f_skillEffectSprites = new AnimationSprite [1];
                    f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                    // The dropped item appears 200 units to the right. Unlike the helper branch,
                    // its render target, rotation and scale are left at their defaults.
                    SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 1, "Open");
                    Vector3 position = GetPosition();
                    f_skillEffectSprites[0].SetPosition(position.x + 200.0f, position.y, position.z - 5.0f);

                    sound.effect.PlayOneShot(Constant.SE_ITEMDROP);
                }
                else if(time == f_tempActiveSkillTime + 60)
                {
                    // エフェクト＠終了位置に移動

                    Vector3 position = GetPosition();
                    // The item flies in and shrinks the same way as in the helper branch, two
                    // frames before the heal check at +62.
                    f_skillEffectSprites[0].PauseAnimation();
                    f_skillEffectSprites[0].MovePosition(
                            position.x,
                            position.y + f_halfCollideSize.y,
                            position.z - 5.0f,
                            4,
                            Mathf.InterpolationMode.Sub);
                    f_skillEffectSprites[0].MoveScale(0.2f, 0.2f, 1.0f, 4,
                            Mathf.InterpolationMode.Sub);
                }
                else if(time == f_tempActiveSkillTime + 62)
                {
                    // If no character can take regeneration because all are fainted or already
                    // regenerating, the skill ends at once. No heal sound plays, and the later
                    // hide step is never reached.
                    bool alive = false;
                    GameCharacter [] characters = Work.game.GetCharacters();
                    for(int i = 0; i < characters.Length; ++ i)
                    {
                        if(!characters[i].IsFainted() && !characters[i].IsRegeneration())
                        {
                            alive = true;
                            break;
                        }
                    }
                    if(!alive)
                    {
                        f_skillFinished = true;
                        return;
                    }

                    ActiveSkillInfo data = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
                    string path = "AnimPrefabs/" + data.effectPrefixPaths[2];
                    if(data.effectTypeNumbers[2] != -1)
                        path += data.effectTypeNumbers[2] + 
                                (f_skillInfo.activeSkillEffectNumber <= 0 ? 0 :
                                        f_skillInfo.activeSkillEffectNumber - 1);

                    // This uses the same filter as the check above, so only the characters counted
                    // there receive the regeneration.
                    for(int i = 0; i < characters.Length; ++ i)
                    {
                        if(!characters[i].IsFainted() && !characters[i].IsRegeneration())
                        {
                            characters[i].SetRegenerate(f_skillInfo.activeSkillParams[0],
                                                            f_skillInfo.activeSkillParams[1], path);

                        }
                    }

                    sound.effect.PlayOneShot(Constant.SE_HEAL);
                }
                else if(time == f_tempActiveSkillTime + 64)
                {
                    // エフェクト＠消去

                    f_skillEffectSprites[0].Hide();
                }
                else if(time > f_tempActiveSkillTime + 90)
                {
                    // スキル終了後に軽い硬直

                    f_skillFinished = true;
                }
            }
        }
        // Motion sounds are advanced on every frame in both branches, including after the skill
        // has been marked as finished.
        PlayMotionSound();
    }

    // アクティブスキル：ためる
    private void PlayActiveSkillRecovery(int time)
    {
        // On frame 0 the target list is cleared. -1 in `f_tempActiveSkillIndex` means no voice was
        // chosen, the enabled flag waits for all effects to end, and the count tracks how many
        // target effects have been spawned.
        if(time == 0)
        {
            f_tempActiveSkillIndexes.Clear();
            f_tempActiveSkillIndex = -1;
            f_tempActiveSkillEnabled = false;
            f_tempActiveSkillCount = 0;

            // The motion starts, and for the player only, the camera focuses on this character.
            PlayMotion(MotionType.CommonNum, false, MotionType.None);

            // ステージカメラ動作
            // ヘルパーキャラとプレイヤーキャラ動作の違い
            if(!f_helper)
                FocusStageCamera(GetPosition(), 3, 0, true);
            // 回復対象選択

            GameCharacter [] characters = Work.game.GetCharacters();
            // Candidates are characters that are not fainted, have a use count above 0, are not
            // this character and do not have RaiseMorale. In random-skill mode, the character at
            // `f_randomActiveSkillIndex` is also excluded.
            List<GameCharacter> targetList = new List<GameCharacter>();
            for(int i = 0; i < characters.Length; ++ i)
            {
                if(!characters[i].IsFainted() &&
                        characters[i].GetActiveSkillUseCount() > 0 &&
                        !System.Object.ReferenceEquals(characters[i], this) &&
                        characters[i].GetActiveSkill() != Define.ActiveSkill.RaiseMorale)
                {
                    if(!f_randomActiveSkill ||
                            (f_randomActiveSkill && f_randomActiveSkillIndex != i))
                    {
                        targetList.Add(characters[i]);
                    }
                }
            }
            // リストをシャッフル
            for(int i = 0; i < targetList.Count; ++ i)
            {
                // Each slot is swapped with a randomly chosen slot. Taking the remainder by the
                // list count keeps the chosen index inside the list.
                int index = Random.NextInt(int.MaxValue, 0) % targetList.Count;
                GameCharacter character = targetList[i];
                targetList[i] = targetList[index];
                targetList[index] = character;
            }
            // The number of targets is the smaller of the candidate count and skill param 0. For
            // example, with 5 candidates and param 0 of 3, the first 3 of the shuffled list are
            // used.
            int count =  targetList.Count < f_skillInfo.activeSkillParams[0] ?
                                    targetList.Count : f_skillInfo.activeSkillParams[0];
            // Slot 0 holds this character's own effect, and slots 1 to count hold one effect per
            // target. They are filled later by the timed spawn step.
            f_skillEffectSprites = new AnimationSprite [count + 1];

            ActiveSkillInfo data = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
            f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
            SetSkillEffectSprite(0, data, f_skillInfo.activeSkillEffectNumber,
                   f_info.bodyType, 0, "Open");
            f_skillEffectSprites[0].SetPosition(GetPosition().x,
                    GetPosition().y, LAYER_SKILL_EFFECT);

            for(int i = 0; i < count; ++ i)
            {
                // Each target's use count is lowered by skill param 1 and clamped at 0. For
                // example, a count of 2 with param 1 of 3 becomes 0. The target's index is kept
                // for the effect step.
                int activeSkillUseCount = targetList[i].GetActiveSkillUseCount()
                                            - f_skillInfo.activeSkillParams[1];
                if(activeSkillUseCount < 0)
                    activeSkillUseCount = 0;
                
                targetList[i].SetActiveSkillUseCount(activeSkillUseCount);

                f_tempActiveSkillIndexes.Add(targetList[i].GetIndex());
            }
        }

        //  演出開始処理
        if(time == 30 + f_tempActiveSkillCount * 10 &&
                f_tempActiveSkillCount < f_tempActiveSkillIndexes.Count)
        {
            //  ステージカメラ動作
            //  1体分のスキル演出
            GameCharacter [] characters = Work.game.GetCharacters();
            // Target k gets its effect on frame 30 + 10k, because the count rises after each
            // spawn. The first spawn also chooses the voice and the camera target.
            if(f_tempActiveSkillCount == 0)
            {
                // This loop collects the targets that have a game voice and finds the target
                // nearest to this character. `currentPlayTimeCount` holds the smallest distance
                // found so far.
                int tempTimeIndex = 0;
                float currentPlayTimeCount = Mathf.Infinity;
                List<int> hasVoiceCharacters = new List<int>();
                for(int i = 0; i < f_tempActiveSkillIndexes.Count; ++ i)
                {
                    if(Data.GetVoiceInfoOfGame(
                            characters[f_tempActiveSkillIndexes[i]].GetInfo().voiceNoOfGame) != null)
                    {
                        hasVoiceCharacters.Add(characters[f_tempActiveSkillIndexes[i]].GetIndex());
                    }

                    float tempDistance = Vector3.Distance(characters[f_tempActiveSkillIndexes[i]].GetPosition(),
                                                            GetPosition());
                    if(tempDistance < currentPlayTimeCount)
                    {
                        currentPlayTimeCount = tempDistance;
                        tempTimeIndex = f_tempActiveSkillIndexes[i];
                    }
                }
                // If any target has a voice, one of them is picked at random and plays either the
                // SkillEffect or the BigDamage voice with equal odds. Its index is kept so the
                // code can wait for the voice to finish.
                if(hasVoiceCharacters.Count > 0)
                {
                    f_tempActiveSkillIndex
                            = hasVoiceCharacters[Random.NextInt(int.MaxValue, 0) % hasVoiceCharacters.Count];
                    Work.voice.game.Play(
                            f_tempActiveSkillIndex,
                            UnityEngine.Random.Range(0, 100) < 50 ? Voice.Game.SkillEffect : Voice.Game.BigDamage);
                }

                // With no voice, the camera focuses on the nearest target. Otherwise it focuses on
                // the character that is speaking, passing a different second argument.
                if(f_tempActiveSkillIndex == -1)
                {
                    FocusStageCamera(characters[tempTimeIndex].GetPosition(), 5, 0, true);
                }
                else
                    FocusStageCamera(characters[f_tempActiveSkillIndex].GetPosition(), 7, 0, true);
            }
            ActiveSkillInfo data = Data.GetActiveSkillInfo(f_skillInfo.activeSkill);
            Vector3 position = characters[f_tempActiveSkillIndexes[f_tempActiveSkillCount]].GetPosition();
            // Slots are filled from the end. With 3 targets, the first spawned effect takes slot 3
            // and the last takes slot 1, so slot 0 is never overwritten.
            int this_skillEffectIndex = f_tempActiveSkillIndexes.Count - f_tempActiveSkillCount;
            f_skillEffectSprites[this_skillEffectIndex] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
            SetSkillEffectSprite(this_skillEffectIndex, data, f_skillInfo.activeSkillEffectNumber, f_info.bodyType,
                    0, "Close");
            f_skillEffectSprites[this_skillEffectIndex].SetPosition(position.x, position.y,
                    LAYER_SKILL_EFFECT);

            // Incrementing the count moves the next spawn 10 frames later and, after the last
            // target, switches to the waiting branch.
            f_tempActiveSkillCount ++;
        }
        else if(f_tempActiveSkillCount == f_tempActiveSkillIndexes.Count)
        {
            // After all effects are spawned, the code waits until frame 40 has passed and any
            // chosen voice has stopped. With no targets, this branch is active from frame 0.
            if(!f_tempActiveSkillEnabled && time > 40)
            {
                if(f_tempActiveSkillIndex == -1 ||
                        (f_tempActiveSkillIndex != -1 &&
                        !Work.voice.game.IsPlaying(f_tempActiveSkillIndex)))
                {
                    // Despite its name, `animating` stays true only when no effect sprite is still
                    // animating. Only then is the skill enabled and the current frame recorded.
                    bool animating = true;
                    for(int i = 0; i < f_skillEffectSprites.Length; ++ i)
                    {
                        if(f_skillEffectSprites[i].IsAnimating())
                        {
                            animating = false;
                            break;
                        }
                    }
                    if(animating)
                    {
                        f_tempActiveSkillEnabled = true;
                        f_tempActiveSkillTime = time;
                    }
                }
            }
            if(f_tempActiveSkillEnabled)
            {
                // ヘルパーキャラ動作
                if(f_helper)
                {
                    // The helper refocuses the camera on itself 5 frames later and finishes at
                    // +15. With no targets, it finishes at once.
                    if(f_tempActiveSkillIndexes.Count > 0)
                    {
                        if(f_tempActiveSkillTime + 5 == time)
                        {
                            FocusStageCamera(GetPosition(), 3, 0, true);
                        }
                        else if(f_tempActiveSkillTime + 15 <= time)
                        {
                            f_skillFinished = true;
                        }
                    }
                    else
                        f_skillFinished = true;
                }
                else
                {
                    //  プレイヤー主人公キャラ
                    if(f_tempActiveSkillTime + 15 == time)
                    {
                        // ステージカメラ動作
                        // ヘルパーキャラとプレイヤーキャラ動作の違い
                        FocusStageCamera(GetPosition(), 3, 0, true);
                    }
                    else if(f_tempActiveSkillTime + 25 <= time)
                    {
                        // スキル終了後に軽い硬直
                        f_skillFinished = true;
                    }
                }
            }
        }
        PlayMotionSound();
        // Recovery sounds are checked on every frame after the motion sounds. Every slot is filled
        // by the time the loop in the waiting branch runs.
        PlayActiveSkillRecoverySE();
    }

    /// <summary>
    /// For each existing effect sprite, event 0 plays the heal sound and event 1 plays the point-up
    /// sound. Resetting the event afterwards makes each sound play once per event.
    /// </summary>
    private void PlayActiveSkillRecoverySE()
    {
        for(int i = 0; i < f_skillEffectSprites.Length; ++ i)
        {
            if(f_skillEffectSprites[i] != null)
            {
                if(f_skillEffectSprites[i].GetAnimationReceiveParam() == 0)
                {
                    sound.effect.PlayOneShot(Constant.SE_HEAL);
                    f_skillEffectSprites[i].ResetAnimationReceiveParam();
                }
                else if(f_skillEffectSprites[i].GetAnimationReceiveParam() == 1)
                {
                    sound.effect.PlayOneShot(Constant.SE_POINT_UP);
                    f_skillEffectSprites[i].ResetAnimationReceiveParam();
                }
            }
        }
    }
    /// <summary>
    /// This skill creates one effect, records the frame of the effect's first event 0, hits two
    /// frames after that and ends once the motion and the effect have both finished.
    /// </summary>
    private void PlayHazyFan(int time)
    {
        if(time == 0)
        {
            // Frame 0 clears the damaged-object list and sets the event frame to -1, which means
            // no event has been seen yet.
            f_positionCalculated = false;
            f_damageObjects.Clear();
            f_tempActiveSkillTime = -1;

            PlayMotion(MotionType.CommonNum, false, MotionType.None);

            Vector3 position = GetPosition();
            f_skillEffectSprites = new AnimationSprite [1];
            f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
            SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber,
                    f_info.bodyType, 0, "Open");
            f_skillEffectSprites[0].SetPosition(position.x, position.y, LAYER_SKILL_EFFECT);

            // The helper draws the effect in front, with no rotation, at a fixed 1.3 scale.
            if(f_helper)
            {
                f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                f_skillEffectSprites[0].SetRotation(0.0f, 0.0f, 0.0f);
                f_skillEffectSprites[0].SetScale(1.3f, 1.3f, 1.0f);
            }
        }
        else
        {
            // The -1 guard makes only the first event 0 count. That frame becomes the origin for
            // the hit, and the heal sound plays once.
            if(f_skillEffectSprites[0].GetAnimationReceiveParam() == 0 && f_tempActiveSkillTime == -1)
            {
                f_tempActiveSkillTime = time;
                sound.effect.PlayOneShot(Constant.SE_HEAL);
                f_skillEffectSprites[0].ResetAnimationReceiveParam();
            }
            // Two frames after the event, the hit is applied.
            if(f_tempActiveSkillTime != -1 && f_tempActiveSkillTime + 2 == time)
            {
                if(f_helper)
                {
                    f_helperAttacked = true;
                    // 対象選択
                    List<int> targetIndexes = Work.game.GetHelperTargetIndexes();
                    for(int i = 0; i < targetIndexes.Count; ++ i)
                    {
                        AddHelperDamageEffect(i, targetIndexes.Count - 1);
                    }
                    sound.effect.PlayOneShot(GetDamageSoundName(false));
                }
                else
                {
                    // The player's damage range is centred 25 units left of and 450 units above
                    // the character, with 750 and 500 passed as its size and 25 as the force along
                    // the horizontal direction.
                    Vector3 position = GetPosition();
                    position.x -= 25.0f;
                    position.y += 450.0f;
                    DamageRange(position, 750, 500, f_rigidbody.gameObject,
                            25.0f, AttackDirection.Horizontal, true, true);
                }
            }
            else if(!IsMotioning(MotionType.CommonNum) &&
                    !f_skillEffectSprites[0].IsAnimating() &&
                    f_tempActiveSkillTime + 10 < time)
            {
                // If event 0 never arrives, the recorded frame stays -1, so the time test passes
                // after frame 9. The skill still ends when the motion and the effect have stopped.
                f_skillFinished = true;
            }
        }
        PlayMotionSound();
    }
    /// <summary>
    /// This skill throws knives along 17 horizontal rows. It collects the enemies on those rows and
    /// damages them over several timed volleys, each of which may miss.
    /// </summary>
    private void PlayThrowingKnifeAreaAttack(int time)
    {
        // The effect and motion start on frame 3 for a helper and on frame 7 for the player.
        int start = f_helper ? 3 : 7;

        if(time == 0)
        {
            f_positionCalculated = false;
            // Here `f_tempActiveSkillTime` holds the frame gap between volleys, using integer
            // division. For example, param 1 of 4 gives 15, so volleys fall on frames 7, 22, 37
            // and 52.
            f_tempActiveSkillTime = 60 / f_skillInfo.activeSkillParams[1];
            f_tempActiveSkillCount = 0;
            // `f_damageEnemies` and `f_tempActiveSkillIndexes` are parallel lists: the entry at
            // the same index in the second list counts the hits landed on that enemy.
            f_damageEnemies.Clear();
            f_tempActiveSkillIndexes.Clear();

            // ステージカメラ動作
            if(f_helper)
            {
                PlayMotion(MotionType.Idle, true);
            }
            else
            {
                Stage stage = Work.game.GetStage();
                // The player snaps the camera to the character at the saved magnification and
                // saves that camera state. It then enters boss-event mode, ignores move scale and
                // eases the focus to a point 300 right and 100 up.
                MoveStageCamera(GetPosition(), stage.GetSaveMagnification(), 0,
                                    Mathf.InterpolationMode.Linear);

                stage.SaveCamera();
                stage.SetBossEventMode();
                stage.SetIgnoreMoveScale();

                Vector3 position = GetPosition();
                position.x += 300.0f;
                position.y += 100.0f;

                FocusStageCamera(position, 5, 1.0f, false);
            }
        }
        else if(time == start)
        {
            PlayMotion(MotionType.CommonNum, false, MotionType.None);

            // エフェクト
            Vector3 position = GetPosition();
            f_skillEffectSprites = new AnimationSprite [1];
            f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
            SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_skillInfo.activeSkill), f_skillInfo.activeSkillEffectNumber, f_info.bodyType,
                    0, "Open");
            f_skillEffectSprites[0].SetPosition(position.x,
                    position.y, LAYER_SKILL_EFFECT);

            if(f_helper)
            {
                f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
                f_skillEffectSprites[0].SetRotation(0.0f, 0.0f, 0.0f);
                f_skillEffectSprites[0].SetScale(f_sprite.transform.lossyScale);
            }
            else
            {
                // The rows start at the left edge of the collider and run from 400 units above
                // down to the feet in 25-unit steps, since 400 - 16 × 25 = 0.
                position.x -= f_halfCollideSize.x;
                position.y += 400.0f;

                // 水平投げナイフ
                for(int i = 0; i < 17; ++ i)
                {
                    // Each row is cast rightward for 920 units and then back from the far end. A
                    // Unity ray does not report a collider that contains its origin, so the return
                    // cast catches enemies overlapping the start point.
                    RaycastHit [] hits = Physics.RaycastAll(position, Vector3.right, 920.0f);
                    for(int j = 0; j < hits.Length; ++ j)
                    {
                        Enemy enemy = SearchBaseCharacter(
                            hits[j].collider.gameObject, Enemy.PREFIX_NAME) as Enemy;

                        // Each enemy is stored once, and a 0 hit count is added alongside it so
                        // the two lists stay aligned.
                        if(enemy && !f_damageEnemies.Contains(enemy))
                        {
                            f_damageEnemies.Add(enemy);
                            f_tempActiveSkillIndexes.Add(0);
                        }
                    }
                    // After both casts, x is restored and the row steps 25 units down.
                    position.x += 920;

                    hits = Physics.RaycastAll(position, Vector3.left, 920.0f);
                    for(int j = 0; j < hits.Length; ++ j)
                    {
                        Enemy enemy = SearchBaseCharacter(
                            hits[j].collider.gameObject, Enemy.PREFIX_NAME) as Enemy;

                        if(enemy && !f_damageEnemies.Contains(enemy))
                        {
                            f_damageEnemies.Add(enemy);
                            f_tempActiveSkillIndexes.Add(0);
                        }
                    }
                    position.x -= 920;

                    position.y -= 25.0f;
                }
            }
        }
        else if(time == 80)
        {
            // On frame 80, the player reverses the camera setup from frame 0: it restores the
            // saved camera, leaves boss-event mode and refocuses on the character.
            if(!f_helper)
            {
                Stage stage = Work.game.GetStage();
                stage.ReturnCamera(0, Mathf.InterpolationMode.Linear);
                stage.ResetBossEventMode();
                stage.ResetIgnoreMoveScale();

                FocusStageCamera(GetPosition(), 0, 0.0f, true);
            }
        }
        else if((f_helper && time > start) || (!f_helper && time > 87))
        {
            // 演出終了
            if(!f_skillEffectSprites[0].IsAnimating() &&
                    !IsMotioning(MotionType.CommonNum))
            {
                // The skill ends only after both the effect animation and the motion have stopped.
                // For the player, this check starts after frame 87, once the camera has been
                // restored.
                f_damageEnemies.Clear();
                f_skillFinished = true;
            }
        }

        if(f_helper)
        {
            // The helper hits only once, on frame gap × (param 1 / 2) using integer division. For
            // example, param 1 of 4 gives 15 × 2 = 30, and param 1 of 5 gives 12 × 2 = 24.
            if(time == f_tempActiveSkillTime * (f_skillInfo.activeSkillParams[1] / 2))
            {
                // All helper targets receive a damage effect, followed by one damage sound.
                f_helperAttacked = true;

                // 対象選択
                List<int> targetIndexes = Work.game.GetHelperTargetIndexes();
                for(int i = 0; i < targetIndexes.Count; ++ i)
                {
                    AddHelperDamageEffect(i, targetIndexes.Count - 1);
                }
                sound.effect.PlayOneShot(GetDamageSoundName(false));
            }
        }
        else
        {
            // ダメージ処理
            if(time >= 7 && (time - 7) % f_tempActiveSkillTime == 0 &&
                    f_tempActiveSkillCount < f_skillInfo.activeSkillParams[1])
            {
                // A volley fires on each frame 7 + k × gap until param 1 volleys have been fired.
                // Enemies that are not fainted are damaged, and the volley number is passed along
                // for display.
                Vector2 point = new Vector2();
                for(int i = 0; i < f_damageEnemies.Count; ++ i)
                {
                    if(!f_damageEnemies[i].IsFainted())
                    {
                        // 残命％オーバー or 必中機能稼動％
                        if(f_skillInfo.activeSkillParams[1] - f_tempActiveSkillCount +
                                f_tempActiveSkillIndexes[i] <= f_skillInfo.activeSkillParams[2] ||
                                UnityEngine.Random.Range(0, 100) < f_skillInfo.activeSkillParams[0])
                        {
                            // A hit is forced once the remaining volleys plus the hits already
                            // landed are at most param 2. Otherwise param 0 is the percent chance
                            // to hit. With 4 volleys and param 2 of 2, an enemy missed twice is
                            // forced to hit on the last two volleys, so it always takes at least 2
                            // hits.
                            DamageEnemy(f_damageEnemies[i], null,
                                    null, null, true, true, 0, f_tempActiveSkillCount);
                            
                            f_tempActiveSkillIndexes[i] ++;
                        }
                        else
                        {
                            // On a miss, the enemy shows a Miss number tagged with the current
                            // volley number.
                            point.Set(f_damageEnemies[i].GetPosition().x,
                                    f_damageEnemies[i].GetPosition().y + f_halfCollideSize.y);
                            f_damageEnemies[i].PlayNumberSprite(
                                NumberSprite.Type.Miss, 0, 0, f_tempActiveSkillCount);
                        }
                    }
                }
                // ギミックダメージ処理
                if(f_tempActiveSkillCount == 0)
                {
                    // Gimmicks are swept only on the first volley, using the same 17 paired row
                    // casts. Each gimmick hit receives a collision together with the collider the
                    // ray struck.
                    Vector3 position = GetPosition();
                    position.x -= f_halfCollideSize.x;
                    position.y += 400.0f;

                    // 水平投げナイフ
                    for(int i = 0; i < 17; ++ i)
                    {
                        RaycastHit [] hits = Physics.RaycastAll(position, Vector3.right, 920.0f);
                        for(int j = 0; j < hits.Length; ++ j)
                        {
                            GimmickObject gimmickObject = SearchGimmickObject(hits[j].collider.gameObject);
                            if(gimmickObject)
                                gimmickObject.CollideObject(f_rigidbody.gameObject, null, hits[j].collider.gameObject);
                        }
                        position.x += 920;

                        hits = Physics.RaycastAll(position, Vector3.left, 920.0f);
                        for(int j = 0; j < hits.Length; ++ j)
                        {
                            GimmickObject gimmickObject = SearchGimmickObject(hits[j].collider.gameObject);
                            if(gimmickObject)
                                gimmickObject.CollideObject(f_rigidbody.gameObject, null, hits[j].collider.gameObject);
                        }
                        position.x -= 920;

                        position.y -= 25.0f;
                    }
                }

                // Counting the volley here, after the damage and gimmick steps, makes the first
                // volley index 0 and stops volleys at param 1.
                f_tempActiveSkillCount ++;
            }
        }
        // 効果音
        if(f_skillEffectSprites != null)
        {
            // On every frame, event 0 from any effect sprite plays the throwing sound once and is
            // then reset.
            for(int i = 0; i < f_skillEffectSprites.Length; ++ i)
            {
                if(f_skillEffectSprites[i] != null)
                {
                    if(f_skillEffectSprites[i].GetAnimationReceiveParam() == 0)
                    {
                        sound.effect.PlayOneShot(Constant.SE_SHURIKEN);
                        f_skillEffectSprites[i].ResetAnimationReceiveParam();
                    }
                }
            }
        }
        // Motion sounds are advanced on every frame, in the same way as the other skills.
        PlayMotionSound();
    }
}
#endregion
}
