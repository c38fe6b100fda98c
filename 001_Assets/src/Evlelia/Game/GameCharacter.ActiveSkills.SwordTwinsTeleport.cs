/*
 * Runs three active-skill sequences for a game character, each called with a time counter and
 * acting at exact time values, so the counter needs to pass through every integer from 0, where
 * per-use state is reset. Each routine branches on f_helper. The helper variant adds helper damage
 * effects. The other variant chooses enemies, calls DamageEnemy and steers the stage camera, and
 * in the support and teleport attacks it also teleports the character. The routines share the
 * f_damageEnemies target list, the f_skillEffectSprites array and the f_tempActiveSkill* fields,
 * where -1 marks an unset value, and they signal completion through f_skillFinished. The support
 * and teleport attacks react to parameters raised by the animation player, handling chara_move and
 * attack events once each, and then fly the character back along a two-point arc to the stage's
 * initial character position.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia
{
    public partial class GameCharacter : BaseCharacter
    {
        // 剣連続ワイドレンジ攻撃処理.
        private void PlayContinuousSwordWideRange( int time )
        {
            // A helper waits 3 ticks before the weapon motion and target choice, and other uses
            // wait 10; every later hit time is an offset from this value.
            int WAIT_TIME = ( !f_helper ) ? 10 : 3;

            // The time-0 setup resets the hit index and the target list, so state left from an
            // earlier use does not carry into this one; the character idles in a loop until
            // WAIT_TIME.
            if ( time == 0 ) {

                f_tempActiveSkillIndex = 0;
                f_damageEnemies.Clear( );

                // 接触判定を消す.
                this.DisableCollider( );

                // カメラフォーカス.
                if ( !f_helper )
                    this.FocusStageCamera( this.GetPosition( ), 5, 1.0f, true );

                PlayMotion( MotionType.Idle, true );

            }

            // At WAIT_TIME the non-looping weapon motion starts, the shadow is scaled to zero and
            // the targets are chosen; the end of this motion later gates completion.
            if ( time == WAIT_TIME ) {

                PlayMotion( f_weaponInfo.motionType, false );

                ( f_shadowSprite as Sprite ).SetScale( 0.0f, 0.0f, 1.0f );

                // ターゲットを決める.
                List<Enemy>	enemies = Work.game.GetEnemies( );
                // Helper targets come straight from the game's helper index list, which is used as
                // indexes into the enemy list with no fainted or on-screen check.
                if ( f_helper ) {
                    List<int> indexes = Work.game.GetHelperTargetIndexes( );
                    for ( int i = 0; i < indexes.Count; i++ )
                        f_damageEnemies.Add( enemies[indexes[i]] );
                }
                else {
                    // カメラを取得.
                    Camera	camera = Work.game.GetStage( ).GetStageCamera( ).GetCameraOfUnityEngine( );

                    // Non-helper targets are non-fainted enemies whose viewport position lies
                    // within a 10% margin around the screen, with at most three kept.
                    for ( int i = 0; i < enemies.Count; i++ ) {
                        if ( !enemies[i].IsFainted( ) ) {
                            Vector3 pos = camera.WorldToViewportPoint( enemies[i].GetPosition( ) );
                            // Viewport coordinates run from 0 to 1 across the visible screen, so
                            // an enemy at x = 1.05, just past the right edge, still counts, while
                            // one at x = 1.2 is skipped.
                            if ( pos.x > -0.1f && pos.x < 1.1f && pos.y > -0.1f && pos.y < 1.1f ) {
                                // The first three qualifying enemies fill the list; after that, a
                                // candidate replaces the first kept enemy, in list order, that is
                                // farther away than it.
                                if ( f_damageEnemies.Count < 3 )
                                    f_damageEnemies.Add( enemies[i] );
                                else {
                                    float code = Mathf.Abs( Vector3.Distance( (enemies[i] as BaseCharacter).GetPosition( ), this.GetPosition( ) ) );
                                    for ( int j = 0; j < f_damageEnemies.Count; j++ ) {
                                        // Example: with kept distances 300, 500 and 200, a
                                        // candidate at 400 replaces the 500 entry, a candidate at
                                        // 250 replaces the 300 entry because the scan stops at the
                                        // first farther one, and a candidate at 600 is dropped.
                                        if ( Mathf.Abs( Vector3.Distance( f_damageEnemies[j].GetPosition( ), this.GetPosition( ) ) ) > code ) {
                                            f_damageEnemies[j] = ( enemies[i] as BaseCharacter );
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // 近い順に並び直す.
                    for ( int i = 0; i < f_damageEnemies.Count - 1; i++ ) {
                        // The order left in f_damageEnemies after this pass is the hit order,
                        // because the hits below walk the list by index.
                        float code = Mathf.Abs( Vector3.Distance( f_damageEnemies[i].GetPosition( ), this.GetPosition( ) ) );
                        for ( int j = (i + 1); j < f_damageEnemies.Count; j++ ) {
                            float code2 = Mathf.Abs( Vector3.Distance( f_damageEnemies[j].GetPosition( ), this.GetPosition( ) ) );
                            if ( code > code2 ) {
                                BaseCharacter	temp = f_damageEnemies[i];
                                f_damageEnemies[i] = f_damageEnemies[j];
                                f_damageEnemies[j] = temp;
                            }
                        }
                    }
                }

                // Each target gets one effect slot; the slots start null and are filled one at a
                // time as each hit fires. With no targets the array is empty, a case the finish
                // check below handles.
                f_skillEffectSprites = new AnimationSprite[f_damageEnemies.Count];
            }
            else if ( time == (WAIT_TIME + 4) ) {

                // 剣.
                sound.effect.PlayOneShot( Constant.SE_CUT3 );

            }

            // Hit k lands at WAIT_TIME + 4 + 4k. With the non-helper wait of 10 and three targets,
            // the hits land at 14, 18 and 22, and the first one shares its tick with the sword
            // sound above. The Count check stops further hits once every target has been struck.
            if ( f_damageEnemies.Count > f_tempActiveSkillIndex && time == (WAIT_TIME + 4 + 4 * f_tempActiveSkillIndex) ) {

                // スキルエフェクトを表示.
                Vector3 pos = f_damageEnemies[f_tempActiveSkillIndex].GetPosition( );
                // A new sprite fills this target's slot; it is then configured through the same
                // index and placed at the target's x and y on the skill effect layer.
                f_skillEffectSprites[f_tempActiveSkillIndex] = graphic.AddSprite( typeof( AnimationSprite ), this ) as AnimationSprite;
                this.SetSkillEffectSprite( f_tempActiveSkillIndex, Data.GetActiveSkillInfo( f_skillInfo.activeSkill ), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open" );
                f_skillEffectSprites[f_tempActiveSkillIndex].SetPosition( pos.x, pos.y, LAYER_SKILL_EFFECT );

                if ( f_helper ) {
                    // The helper effect takes the render target, rotation and world scale of this
                    // character's sprite object.
                    f_skillEffectSprites[f_tempActiveSkillIndex].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true );
                    f_skillEffectSprites[f_tempActiveSkillIndex].SetRotation( f_sprite.gameObject.transform.eulerAngles );
                    f_skillEffectSprites[f_tempActiveSkillIndex].SetScale( f_sprite.gameObject.transform.lossyScale );

                    // ダメージ.
                    this.AddHelperDamageEffect( f_tempActiveSkillIndex, f_damageEnemies.Count - 1 );
                    // A helper hit adds the helper damage effect for this slot, out of Count - 1,
                    // and records that the helper has attacked; no DamageEnemy call is made.
                    f_helperAttacked = true;

                    sound.effect.PlayOneShot( this.GetDamageSoundName( false ) );
                }
                else {
                    // ダメージ.
                    DamageEnemy( f_damageEnemies[f_tempActiveSkillIndex], f_rigidbody.gameObject, null, null, true, true );

                    // 最後の相手にダメージ.
                    if ( f_tempActiveSkillIndex == f_damageEnemies.Count - 1 ) {
                        // On the final hit, every target that is fainted but not defeated gets a
                        // hit stop; earlier hits instead knock back only the target just struck,
                        // if it is fainted.
                        for ( int i = 0; i < f_damageEnemies.Count; i++ ) {
                            Enemy	target = f_damageEnemies[i] as Enemy;
                            if ( f_damageEnemies[i].IsFainted( ) && !target.IsDefeat( ) )
                                target.HitStop( );
                        }
                    }
                    else {
                        // ノックバック.
                        if ( f_damageEnemies[f_tempActiveSkillIndex].IsFainted( ) )
                            ( f_damageEnemies[f_tempActiveSkillIndex] as Enemy ).KnockBack( );
                    }
                }

                // Advancing the index moves the next hit 4 ticks later and keeps the count to one
                // hit per target.
                f_tempActiveSkillIndex++;

            }

            // Completion waits until the tick is past the last hit slot and the weapon motion has
            // ended; with a wait of 10 and three targets, that is after tick 26. The shadow hidden
            // at WAIT_TIME is restored here.
            if ( time > (WAIT_TIME + 4 + 4 * f_damageEnemies.Count) && !IsMotioning( f_weaponInfo.motionType ) ) {

                // 影を表示してスキルエフェクトが終わっていたら終了.
                if ( (f_shadowSprite as Sprite).GetScale( ).x == 0.0f )
                    (f_shadowSprite as Sprite).SetScale( 1.0f, 1.0f, 1.0f );

                // Only the first effect sprite's animation is checked before finishing; with no
                // targets, the skill finishes as soon as the time and motion condition holds.
                if ( f_skillEffectSprites.Length > 0 ) {
                    if ( !f_skillEffectSprites[0].IsAnimating( ) )
                        f_skillFinished = true;
                }
                else
                    f_skillFinished = true;

            }

        }


        // サポートアタック処理.
        private void PlayTwinsSupportAttack( int time )
        {
            // The -1 values mean no recorded return time, no move duration and no partner
            // character; the partner index stays -1 unless a matching on-screen character is found
            // at tick 5.
            if ( time == 0 ) {

                f_tempActiveSkillEnabled = false;
                f_tempActiveSkillUseTime = -1;
                f_tempActiveSkillTime = -1;
                f_tempActiveSkillIndex = -1;

                f_damageEnemies.Clear( );

                // 接触判定を消す.
                this.DisableCollider( );

                PlayMotion( MotionType.Idle, true );

                // Effect sprite 3 is the burst shown at a partner character's position, and it
                // starts hidden.
                f_effectSprites[3].Hide( );

                // カメラフォーカス.
                if ( !f_helper ) {
                    // A non-helper use also hides the HP gauges of non-fainted enemies; the chosen
                    // target's gauge comes back when it is picked, and the others come back at the
                    // jump end of the return flight.
                    this.FocusStageCamera( this.GetPosition( ), 5, 1.0f, true );
                    List<Enemy>	enemies = Work.game.GetEnemies( );
                    for ( int i = 0; i < enemies.Count; i++ ) {
                        if ( !enemies[i].IsFainted( ) )
                            enemies[i].DisableHitPointGauge( );
                    }
                }

                // A single effect sprite is created now and configured when the skill motion
                // starts.
                f_skillEffectSprites = new AnimationSprite[1];
                f_skillEffectSprites[0] = graphic.AddSprite( typeof( AnimationSprite ), this ) as AnimationSprite;
            }

            // count decides when the skill motion starts, at 5 + count: tick 6 for a helper, tick
            // 11 for a non-helper, and tick 30 for a non-helper with an on-screen partner.
            int	count = 1;
            if ( !f_helper ) {
                count = 6;
                // At tick 5 a non-helper looks for a partner: a non-fainted character whose ID
                // equals activeSkillParams[0], skipping index f_randomActiveSkillIndex when
                // f_randomActiveSkill is set.
                if ( time == 5 ) {
                    // バトルキャラを検索.
                    Camera	camera = Work.game.GetStage( ).GetStageCamera( ).GetCameraOfUnityEngine( );
                    GameCharacter[] characters = Work.game.GetCharacters( );
                    for ( int i = 0; i < characters.Length; i++ ) {
                        if ( characters[i].GetCharacterID( ) == f_skillInfo.activeSkillParams[0] && !characters[i].IsFainted( ) ) {
                            if ( !f_randomActiveSkill || (f_randomActiveSkill && f_randomActiveSkillIndex != i) ) {
                                Vector3 pos = camera.WorldToViewportPoint( characters[i].GetPosition( ) );
                                // If the partner is within a 5% viewport margin, it is recorded in
                                // f_tempActiveSkillIndex and effect 3 plays at its position with
                                // the restart sound. If it is off screen, it is hidden with its
                                // gauge off and no index is recorded.
                                if ( pos.x > -0.05f && pos.x < 1.05f && pos.y > -0.05f && pos.y < 1.05f ) {
                                    f_tempActiveSkillIndex = i;

                                    Vector3 position = characters[i].GetPosition( );
                                    f_effectSprites[3].Show( );
                                    f_effectSprites[3].SetPosition( position.x, position.y, LAYER_SKILL_EFFECT + 8.0f );
                                    f_effectSprites[3].PlayAnimation( "Open" );
                                    sound.effect.PlayOneShot( Constant.SE_RESTART );
                                }
                                else {
                                    characters[i].Hide( );
                                    characters[i].DisableHitPointGauge( );
                                }
                            }
                            // The loop stops at the first matching ID, even when that character
                            // was excluded, so later characters with the same ID are not
                            // considered here.
                            break;
                        }
                    }
                }
            }

            // テンポラリアクティブスキル関連.
            if ( f_tempActiveSkillIndex != -1 ) {
                // A partner pushes the skill start to tick 30, and at tick 15 the partner itself
                // is hidden along with its gauge.
                count = 25;
                if ( time == 15 ) {
                    // バトルキャラを消す.
                    GameCharacter[] characters = Work.game.GetCharacters( );
                    characters[f_tempActiveSkillIndex].Hide( );
                    characters[f_tempActiveSkillIndex].DisableHitPointGauge( );
                }
            }

            // The Skill2 motion and the effect start on the same tick; the effect is parented to
            // the rigidbody's object at local z -1.6.
            if ( time == (5 + count) ) {

                PlayMotion( BaseCharacter.MotionType.Skill2, false );

                this.SetSkillEffectSprite( 0, Data.GetActiveSkillInfo( f_skillInfo.activeSkill ), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open" );

                // エフェクトを親につける.
                f_skillEffectSprites[0].SetParentGameObject( f_rigidbody.gameObject );
                f_skillEffectSprites[0].SetPosition( 0.0f, 0.0f, -1.6f );

                // Helper effects draw to the front game-object render target with zero rotation
                // and unit scale.
                if ( f_helper ) {
                    f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true );
                    f_skillEffectSprites[0].SetRotation( 0.0f, 0.0f, 0.0f );
                    f_skillEffectSprites[0].SetScale( 1.0f, 1.0f, 1.0f );
                }

            }


            if ( time >= (5 + count) ) {

                // This event phase runs until f_tempActiveSkillUseTime records the tick on which
                // the return phase begins.
                if ( f_tempActiveSkillUseTime == -1 ) {

                    // Effect 3 is hidden once its animation has played out.
                    if ( f_effectSprites[3].IsShown( ) && !f_effectSprites[3].IsAnimating( ) )
                        f_effectSprites[3].Hide( );

                    // Parameters raised by the animation player drive the hits. Each non-empty
                    // parameter is reset after this pass, so an event acts once; names beginning
                    // with se_ are reset without any action here.
                    string[]	parameters = f_animPlayer.GetParameters( );
                    if ( parameters != null ) {
                        for ( int i = 0; i < parameters.Length; i++ ) {
                            if ( !string.IsNullOrEmpty( parameters[i] ) ) {
                                if ( !parameters[i].StartsWith( "se_" ) ) {
                                    // chara_move1 teleports the character: a helper steps 120
                                    // units right of its sprite, and a non-helper jumps beside the
                                    // nearest non-fainted enemy.
                                    if ( parameters[i] == "chara_move1" ) {
                                        if ( f_helper ) {
                                            Vector3 pos = f_sprite.GetPosition( );
                                            this.SetPosition( pos.x + 120, pos.y, f_initPosition.z );
                                        }
                                        else {
                                            // 影をフェードアウト.
                                            ( f_shadowSprite as Sprite ).SetScale( 0.0f, 0.0f, 1.0f );

                                            // ターゲットを決める.
                                            List<Enemy>	enemies = Work.game.GetEnemies( );
                                            // Starting from infinity lets the first non-fainted
                                            // enemy win the comparison. index stays -1 when all
                                            // enemies are fainted; then no target is added and the
                                            // character stays where it is.
                                            float		code = Mathf.Infinity;
                                            int			index = -1;
                                            for ( int j = 0; j < enemies.Count; j++ ) {
                                                if ( !enemies[j].IsFainted( ) ) {
                                                    float dist = Vector3.Distance( enemies[j].GetPosition( ), this.GetPosition( ) );
                                                    if ( dist < code ) {
                                                        code = dist;
                                                        index = j;
                                                    }
                                                }
                                            }
                                            if ( index != -1 ) {
                                                f_damageEnemies.Add( enemies[index] as BaseCharacter );
                                                enemies[index].EnableHitPointGauge( );

                                                // 敵の位置を飛んでくる.
                                                Vector3 offset = enemies[index].GetPositionOfSprite( ) - f_rigidbody.transform.localPosition; // 親とのオフセット.
                                                // The gap between the two centres is both half
                                                // collide widths plus 200. Example: an enemy half
                                                // width of 60 and an own half width of 40 give 300,
                                                // so the character lands 300 units left of the
                                                // enemy.
                                                float width = enemies[index].GetHalfCollideSize( ).x + this.f_halfCollideSize.x + 200;
                                                // x and y come from the offset computed against the
                                                // body's local position, while z stays at the
                                                // initial depth.
                                                this.SetPosition( offset.x - width, offset.y, f_initPosition.z );
                                                this.FocusStageCamera( this.GetPosition( ), 3, 0.0f, true );
                                            }
                                        }
                                    }
                                    else if ( parameters[i].StartsWith( "attack" ) ) {
                                        // A helper attack adds damage effect 0 on the first hit
                                        // and effect 1 on later ones, resets the cut-in's support
                                        // particle and plays the damage sound picked with false.
                                        if ( f_helper ) {
                                            if ( !f_helperAttacked )
                                                AddHelperDamageEffect( 0, 1 );
                                            else
                                                AddHelperDamageEffect( 1, 1 );

                                            // スキルカットインパーティクルをリセット.
                                            f_skillCutin.ResetSupportSkillAttacked( );

                                            f_helperAttacked = true;

                                            sound.effect.PlayOneShot( this.GetDamageSoundName( false ) );
                                        }
                                        else {
                                            // Without a target, an attack event does nothing for a
                                            // non-helper. The attack object is removed after the
                                            // damage, and only the attack1 event knocks a fainted
                                            // target back.
                                            if ( f_damageEnemies.Count > 0 ) {
                                                // ダメージ.
                                                DamageEnemy( f_damageEnemies[0], f_rigidbody.gameObject, null, null, true, true );

                                                // 攻撃オブジェクトを削除.
                                                f_damageEnemies[0].RemoveAttackObject( f_rigidbody.gameObject );

                                                // ノックバック.
                                                if ( parameters[i] == "attack1" && f_damageEnemies[0].IsFainted( ) )
                                                    ( f_damageEnemies[0] as Enemy ).KnockBack( );
                                            }
                                        }
                                    }
                                }
                                f_animPlayer.ResetParameter( parameters[i] );
                            }
                        }
                    }

                    // Once Skill2 ends, the character idles; with no target, the shadow scaled to
                    // zero at the move event grows back to full size over 2 steps.
                    if ( !this.IsMotioning( BaseCharacter.MotionType.Skill2 ) && !this.IsMotioning( BaseCharacter.MotionType.Idle ) ) {
                        PlayMotion( BaseCharacter.MotionType.Idle, true );
                        if ( f_damageEnemies.Count == 0 && !f_helper ) {
                            f_shadowSprite.MoveScale( 1.0f, 1.0f, 1.0f, 2, Evlelia.Math.InterpolationMode.Linear );
                        }
                    }

                    // The event phase ends when Skill2 is over, the effect has stopped animating
                    // and the shadow is no longer scaling or is hidden.
                    if ( !this.IsMotioning( BaseCharacter.MotionType.Skill2 ) && !f_skillEffectSprites[0].IsAnimating( ) ) {
                        if ( !f_shadowSprite.IsScaleMoving( ) || !f_shadowSprite.IsShown( ) ) {
                            // A helper, or a non-helper with neither a target nor a partner,
                            // finishes here. Otherwise the return phase starts at this tick, with
                            // a move time of 0 when nothing was hit, so its timings count straight
                            // from this tick.
                            if ( f_helper || (f_damageEnemies.Count == 0 && f_tempActiveSkillIndex == -1) ) {
                                f_skillFinished = true;
                            }
                            else {
                                f_tempActiveSkillUseTime = time;
                                if ( f_damageEnemies.Count == 0 )
                                    f_tempActiveSkillTime = 0;
                            }

                            // 各キャラを消す間にバトルキャラ表示.
                            if ( !f_helper ) {
                                // Other non-fainted characters with the partner ID, apart from the
                                // recorded partner and the excluded random index, are restored
                                // here. An on-screen one reopens the skill, overriding a finish
                                // set just above, and plays effect 3 at its position. An
                                // off-screen one is shown at once with its gauge and physics.
                                GameCharacter[] characters = Work.game.GetCharacters( );
                                for ( int i = 0; i < characters.Length; i++ ) {
                                    if ( characters[i].GetCharacterID( ) == f_skillInfo.activeSkillParams[0] && !characters[i].IsFainted( ) && f_tempActiveSkillIndex != i ) {
                                        if ( !f_randomActiveSkill || (f_randomActiveSkill && f_randomActiveSkillIndex != i) ) {
                                            // カメラを取得.
                                            Camera	camera = Work.game.GetStage( ).GetStageCamera( ).GetCameraOfUnityEngine();

                                            // 画面内かどうか.
                                            Vector3 pos = camera.WorldToViewportPoint( characters[i].GetPosition( ) );
                                            if ( pos.x > -0.05f && pos.x < 1.05f && pos.y > -0.05f && pos.y < 1.05f ) {
                                                f_skillFinished = false;

                                                // テンポラリアクティブスキルで移動する.
                                                f_tempActiveSkillUseTime = time;
                                                f_tempActiveSkillTime = 0;

                                                Vector3 position = characters[i].GetPosition( );
                                                f_effectSprites[3].Show( );
                                                f_effectSprites[3].SetPosition( position.x, position.y, LAYER_SKILL_EFFECT + 8.0f );
                                                f_effectSprites[3].PlayAnimation( "Open" );
                                                sound.effect.PlayOneShot( Constant.SE_RESTART );
                                            }
                                            else {
                                                characters[i].Show( );
                                                characters[i].EnableHitPointGauge( );
                                                characters[i].EnablePhysics( );
                                                characters[i].ResumePhysics( );
                                                characters[i].DisablePhysics( );
                                            }
                                        }
                                    }
                                }
                            }



                        }
                    }

                    // 足音.
                    this.PlayMotionSound( );
                }

                // The return phase is driven by tick offsets from f_tempActiveSkillUseTime.
                if ( f_tempActiveSkillUseTime != -1 ) {

                    // Only a character that reached a target flies home.
                    if ( f_damageEnemies.Count > 0 ) {

                        // テンポラリアクティブスキルで移動する.
                        if ( f_tempActiveSkillUseTime == time ) {
                            // 移動開始.
                            Vector3 posPlayer = Work.game.GetStage( ).GetStageConstruct( ).GetCharacterInitPosition( );
                            // posEnemy holds this character's own sprite position, next to the
                            // target, and posPlayer is the stage's initial character position.
                            Vector3 posEnemy = f_sprite.GetPosition( );
                            Vector3[] posArray = new Vector3[2];
                            float dist = Vector3.Distance( posEnemy, posPlayer );

                            // The arc apex sits halfway in x and top units above the higher of the
                            // two points; top rises from 100 to 200 when the two points are within
                            // 100 units vertically. Example: home at (0, 0) and the sprite at
                            // (800, 50) give top 200, an apex at (400, 250) and a distance of
                            // about 802.
                            float top = 100;
                            if ( Mathf.Abs( posEnemy.y - posPlayer.y ) < 100 )
                                top = 200;
                            posArray[0].Set( posPlayer.x - (posPlayer.x - posEnemy.x) * 0.5f, (posEnemy.y > posPlayer.y ? posEnemy.y : posPlayer.y) + top, f_initPosition.z + f_layerOffset );
                            posArray[1].Set( posPlayer.x, posPlayer.y, f_initPosition.z + f_layerOffset );

                            // Flight time grows in steps with distance: under 500 takes 8 ticks,
                            // under 1000 takes 10, under 2000 takes 14, and anything farther takes
                            // 18. The 802 example takes 10.
                            if ( dist < 500 )
                                f_tempActiveSkillTime = 8;
                            else if ( dist < 1000 )
                                f_tempActiveSkillTime = 10;
                            else if ( dist < 2000 )
                                f_tempActiveSkillTime = 14;
                            else
                                f_tempActiveSkillTime = 18;

                            // The move time stored here sets the later jump-end, landing and
                            // partner ticks.
                            f_sprite.MovePositions( posArray, f_tempActiveSkillTime, Evlelia.Math.InterpolationMode.OutSine );

                            sound.effect.PlayOneShot( Constant.SE_JUMP );

                            this.PlayMotion( MotionType.JumpBegin, false );

                            // The camera is aimed at home plus the body's local offset, the same
                            // offset that was removed when teleporting.
                            this.FocusStageCamera( posPlayer + f_rigidbody.transform.localPosition, 3, 0.0f, true );
                        }
                        else if ( f_tempActiveSkillUseTime + f_tempActiveSkillTime / 2 == time ) {
                            // The halving uses integer division: a 10-tick flight switches to the
                            // jump-end motion at UseTime + 5 and shows the enemies' HP gauges
                            // again.
                            this.PlayMotion( MotionType.JumpEnd, false );

                            // 相手のHPゲージ表示.
                            List<Enemy>	enemies = Work.game.GetEnemies( );
                            for ( int i = 0; i < enemies.Count; i++ ) {
                                if ( !enemies[i].IsFainted( ) )
                                    enemies[i].EnableHitPointGauge( );
                            }
                        }
                        else if ( f_tempActiveSkillUseTime + f_tempActiveSkillTime == time ) {
                            // Effect 5 opens on the landing tick, which is UseTime + 10 for a
                            // 10-tick flight.
                            f_effectSprites[5].Show( );
                            f_effectSprites[5].PlayAnimation( "Open" );
                        }
                        else if ( f_tempActiveSkillUseTime + f_tempActiveSkillTime + 1 == time ) {
                            (f_shadowSprite as Sprite).SetScale( 1.0f, 1.0f, 1.0f );
                            // One tick after landing, the shadow is restored, the landing sound
                            // plays and idling resumes.
                            sound.effect.PlayOneShot( Constant.SE_LANDING );
                            this.PlayMotion( MotionType.Idle, true );
                        }
                    }

                    // Without a partner, the characters sharing the partner ID are shown again 10
                    // ticks after the return phase begins.
                    if ( f_tempActiveSkillIndex == -1 ) {
                        // 各キャラを演出に合わせて表示.
                        if ( f_tempActiveSkillUseTime + 10 == time ) {
                            GameCharacter[] characters = Work.game.GetCharacters( );
                            for ( int i = 0; i < characters.Length; i++ ) {
                                if ( characters[i].GetCharacterID( ) == f_skillInfo.activeSkillParams[0] && !characters[i].IsFainted( ) ) {
                                    if ( !f_randomActiveSkill || (f_randomActiveSkill && f_randomActiveSkillIndex != i) ) {
                                        characters[i].Show( );
                                        characters[i].EnablePhysics( );
                                        characters[i].ResumePhysics( );
                                        characters[i].DisablePhysics( );
                                    }
                                }
                            }
                        }
                    }
                    else if ( f_tempActiveSkillUseTime + f_tempActiveSkillTime == time ) {
                        // バトルキャラの座標を調整.
                        GameCharacter[] characters = Work.game.GetCharacters( );
                        // With a partner, effect 3 plays at the partner's position on the landing
                        // tick, and the partner reappears 10 ticks later.
                        Vector3 position = characters[f_tempActiveSkillIndex].GetPosition( );

                        f_effectSprites[3].Show( );
                        f_effectSprites[3].SetPosition( position.x, position.y, LAYER_SKILL_EFFECT + 8.0f );
                        f_effectSprites[3].PlayAnimation( "Open" );
                        sound.effect.PlayOneShot( Constant.SE_RESTART );
                    }
                    else if ( f_tempActiveSkillUseTime + f_tempActiveSkillTime + 10 == time ) {
                        // バトルキャラを表示.
                        GameCharacter[] characters = Work.game.GetCharacters( );
                        // The partner becomes visible here, but its HP gauge waits for the finish
                        // check below.
                        characters[f_tempActiveSkillIndex].Show( );
                    }

                    // More than 15 ticks after landing, effect 3 is hidden once its animation
                    // ends. This runs before the check below, so both can pass in the same tick.
                    if ( f_tempActiveSkillUseTime + f_tempActiveSkillTime + 15 < time && !f_effectSprites[3].IsAnimating( ) ) {
                        f_effectSprites[3].Hide( );
                    }

                    // Finishing needs effect 3 hidden and the flight over. Example: a 10-tick
                    // flight starting at T with a partner shows the partner at T + 20 and can
                    // finish from T + 26. The gauges of the partner, or of the matching
                    // characters, return on this tick.
                    if ( f_tempActiveSkillUseTime + f_tempActiveSkillTime + 15 < time && !f_effectSprites[3].IsShown( ) && !f_sprite.IsPositionMoving( ) ) {
                        if ( f_tempActiveSkillIndex != -1 ) {
                            GameCharacter[] characters = Work.game.GetCharacters( );
                            characters[f_tempActiveSkillIndex].EnableHitPointGauge( );
                        }
                        else {
                            GameCharacter[] characters = Work.game.GetCharacters( );
                            for ( int i = 0; i < characters.Length; i++ ) {
                                if ( characters[i].GetCharacterID( ) == f_skillInfo.activeSkillParams[0] && !characters[i].IsFainted( ) ) {
                                    if ( !f_randomActiveSkill || (f_randomActiveSkill && f_randomActiveSkillIndex != i) ) {
                                        characters[i].EnableHitPointGauge( );
                                    }
                                }
                            }
                        }

                        f_skillFinished = true;
                    }
                }
            }
        }


        // テレポートアタック処理.
        private void PlayTeleportAttack( int time )
        {
            // Unlike the other two skills, Skill2 starts at tick 0 with no wait.
            // f_tempActiveSkillCount counts attack events and picks the target that each move and
            // attack uses.
            if ( time == 0 ) {
                PlayMotion( BaseCharacter.MotionType.Skill2, false );

                f_tempActiveSkillUseTime = -1;
                f_tempActiveSkillTime = 0;
                f_tempActiveSkillCount = 0;

                f_damageEnemies.Clear( );

                // 接触判定を消す.
                this.DisableCollider( );

                // One effect sprite is created and configured immediately.
                f_skillEffectSprites = new AnimationSprite[1];
                f_skillEffectSprites[0] = graphic.AddSprite( typeof( AnimationSprite ), this ) as AnimationSprite;
                this.SetSkillEffectSprite( 0, Data.GetActiveSkillInfo( f_skillInfo.activeSkill ), f_skillInfo.activeSkillEffectNumber, f_info.bodyType, 0, "Open" );

                // エフェクトを親につける.
                f_skillEffectSprites[0].SetParentGameObject( f_sprite.GetGameObject( "null_eff1" ) );
                // The effect's parent is the sprite's child object named null_eff1, and the effect
                // sits at that object's origin.
                f_skillEffectSprites[0].SetPosition( 0.0f, 0.0f, 0.0f );

                if ( f_helper ) {
                    f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true );
                    f_skillEffectSprites[0].SetRotation( 0.0f, 0.0f, 0.0f );
                    f_skillEffectSprites[0].SetScale( 1.0f, 1.0f, 1.0f );
                }
                else {
                    // ターゲットを決める.
                    List<Enemy>	enemies = Work.game.GetEnemies( );
                    // Non-helper targets are up to two non-fainted enemies, with no screen check;
                    // the ordering pass below runs after each enemy is considered.
                    for ( int i = 0; i < enemies.Count; i++ ) {
                        if ( !enemies[i].IsFainted( ) ) {
                            if ( f_damageEnemies.Count < 2 )
                                f_damageEnemies.Add( enemies[i] as BaseCharacter );
                            else {
                                float code = Mathf.Abs( Vector3.Distance( enemies[i].GetPosition( ), this.GetPosition( ) ) );
                                // When the list is full, the scan runs from the last kept slot
                                // back to the first and replaces the first farther entry it finds.
                                // Example: kept distances of 200 and 500 with a candidate at 300
                                // become 200 and 300.
                                for ( int j = f_damageEnemies.Count - 1; j >= 0; j-- ) {
                                    if ( Mathf.Abs( Vector3.Distance( f_damageEnemies[j].GetPosition( ), this.GetPosition( ) ) ) > code ) {
                                        f_damageEnemies[j] = enemies[i] as BaseCharacter;
                                        break;
                                    }
                                }
                            }
                            // 近い順に並び直す.
                            for ( int j = 0; j < f_damageEnemies.Count - 1; j++ ) {
                                // Slot 0 is used by the first move and attack and slot 1 by the
                                // second, so the order left here sets which target is visited
                                // first.
                                float code = Mathf.Abs( Vector3.Distance( f_damageEnemies[j].GetPosition( ), this.GetPosition( ) ) );
                                for ( int k = (j + 1); k < f_damageEnemies.Count; k++ ) {
                                    float code2 = Mathf.Abs( Vector3.Distance( f_damageEnemies[k].GetPosition( ), this.GetPosition( ) ) );
                                    if ( code > code2 ) {
                                        BaseCharacter	temp = f_damageEnemies[j];
                                        f_damageEnemies[j] = f_damageEnemies[k];
                                        f_damageEnemies[k] = temp;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // This event phase runs on every call, including tick 0 right after the setup above,
            // until Skill2 ends.
            if ( f_tempActiveSkillUseTime == -1 ) {
                string[]	parameters = f_animPlayer.GetParameters( );
                if ( parameters != null ) {
                    for ( int i = 0; i < parameters.Length; i++ ) {
                        if ( !string.IsNullOrEmpty( parameters[i] ) ) {
                            if ( !parameters[i].StartsWith( "se_" ) ) {
                                // Any chara_move event teleports the character. A helper nudges
                                // its sprite 110 right and 50 up on the first move and 50 right
                                // and 50 down afterwards, since the count only advances on
                                // attacks.
                                if ( parameters[i].StartsWith( "chara_move" ) ) {
                                    if ( f_helper ) {
                                        Vector3 pos = f_sprite.GetPosition( );
                                        f_sprite.SetPosition( pos.x + ((f_tempActiveSkillCount == 0) ? 110 : 50), pos.y + ((f_tempActiveSkillCount == 0) ? 50 : -50), pos.z );
                                    }
                                    else {
                                        // 影をフェードアウト.
                                        ( f_shadowSprite as Sprite ).SetScale( 0.0f, 0.0f, 1.0f );

                                        if ( f_damageEnemies.Count > 0 ) {
                                            // A move uses the same target as the attack that
                                            // follows it; with two targets, counts 0, 1 and 2 pick
                                            // targets 0, 1 and 0.
                                            int index = f_tempActiveSkillCount % f_damageEnemies.Count;
                                            Vector3 pos = f_damageEnemies[index].GetPositionOfSprite( );
                                            // Example: an enemy half width of 50 and an own half
                                            // width of 40 give a gap of 240 to the left of the
                                            // enemy. The camera focuses on that point before the
                                            // parent offset is removed.
                                            pos.x -= f_damageEnemies[index].GetHalfCollideSize( ).x + this.f_halfCollideSize.x + 150;
                                            this.FocusStageCamera( pos, 3, 0.0f, true );
                                            pos -= f_rigidbody.transform.localPosition; // 親とのオフセット.
                                            this.SetPosition( pos.x, pos.y, f_initPosition.z );
                                        }
                                    }
                                }
                                else if ( parameters[i].StartsWith( "attack" ) ) {
                                    if ( f_helper ) {
                                        f_helperAttacked = true;

                                        // スキルカットインパーティクルをリセット.
                                        f_skillCutin.ResetSupportSkillAttacked( );

                                        // Helper damage effects go to every helper target,
                                        // numbered from the attack count, out of the number of
                                        // helper targets.
                                        List<int> indexes = Work.game.GetHelperTargetIndexes( );
                                        for ( int j = 0; j < indexes.Count; j++ )
                                            AddHelperDamageEffect( (j + f_tempActiveSkillCount), indexes.Count );

                                        // Every attack after the first passes true when picking
                                        // the damage sound.
                                        sound.effect.PlayOneShot( this.GetDamageSoundName( (f_tempActiveSkillCount != 0) ) );
                                    }
                                    else {
                                        if ( f_damageEnemies.Count > 0 ) {
                                            // Each attack hits the target that the preceding move
                                            // chose.
                                            int index = f_tempActiveSkillCount % f_damageEnemies.Count;

                                            // ダメージ.
                                            DamageEnemy( f_damageEnemies[index], f_rigidbody.gameObject, null, null, true, false );

                                            // 攻撃オブジェクトを削除.
                                            f_damageEnemies[index].RemoveAttackObject( f_rigidbody.gameObject );

                                            // ノックバック.
                                            if ( f_tempActiveSkillCount == 0 ) {
                                                // The first attack knocks back its target if it is
                                                // fainted; later attacks give a hit stop to every
                                                // fainted, undefeated and shown target.
                                                if ( f_damageEnemies[index].IsFainted( ) )
                                                    ( f_damageEnemies[index] as Enemy ).KnockBack( );
                                            }
                                            else {
                                                for ( int j = 0; j < f_damageEnemies.Count; j++ ) {
                                                    Enemy	target = f_damageEnemies[j] as Enemy;
                                                    if ( target.IsFainted( ) && !target.IsDefeat( ) && target.IsShown( ) )
                                                        target.HitStop( );
                                                }
                                            }

                                            sound.effect.PlayOneShot( this.GetDamageSoundName( (f_tempActiveSkillCount != 0) ) );
                                        }
                                        else {
                                            // Without targets, later attack events grow the shadow
                                            // back to full size over 3 steps.
                                            if ( f_tempActiveSkillCount != 0 ) {
                                                // 影.
                                                ( f_shadowSprite as Sprite ).MoveScale( 1.0f, 1.0f, 1.0f, 3, Evlelia.Math.InterpolationMode.Linear );
                                            }
                                        }
                                    }

                                    // The count advances for helper and non-helper alike, after
                                    // the hit, so the next move picks the following target.
                                    f_tempActiveSkillCount += 1;
                                }
                            }
                            // The parameter is reset so the same event is not handled again on a
                            // later tick.
                            f_animPlayer.ResetParameter( ( parameters[i] ) );
                        }
                    }
                }

                // The end of Skill2 starts the return phase at this tick, and the block below sees
                // the new value in the same call.
                if ( !this.IsMotioning( BaseCharacter.MotionType.Skill2 ) ) {
                    f_tempActiveSkillUseTime = time;
                }

                this.PlayMotionSound( );
            }


            if ( f_tempActiveSkillUseTime != -1 ) {

                // With no target, the skill finishes 6 ticks after Skill2 ends and returns to the
                // idle loop.
                if ( f_tempActiveSkillUseTime + 6 == time && f_damageEnemies.Count == 0 ) {
                    // 赤枠魔法にしないように.
                    f_skillFinished = true;

                    this.PlayMotion( MotionType.Idle, true );
                }

                // テンポラリアクティブスキルで移動する.
                if ( f_tempActiveSkillUseTime + 15 == time ) {
                    // 移動開始.
                    Vector3 posPlayer = Work.game.GetStage( ).GetStageConstruct( ).GetCharacterInitPosition( );
                    // Fifteen ticks after Skill2 ends, the character flies home along the same arc
                    // as in the support attack, but with a base apex height of 130 and a camera
                    // argument of 5 instead of 3.
                    Vector3 posEnemy = f_sprite.GetPosition( );
                    Vector3[] posArray = new Vector3[2];
                    float dist = Vector3.Distance( posEnemy, posPlayer );

                    float top = 130;
                    if ( Mathf.Abs( posEnemy.y - posPlayer.y ) < 100 )
                        top = 200;
                    posArray[0].Set( posPlayer.x - (posPlayer.x - posEnemy.x) * 0.5f, (posEnemy.y > posPlayer.y ? posEnemy.y : posPlayer.y) + top, f_initPosition.z + f_layerOffset );
                    posArray[1].Set( posPlayer.x, posPlayer.y, f_initPosition.z + f_layerOffset );

                    // The duration steps are the same as in the support attack; for example, a
                    // distance of 1500 gives 14 ticks.
                    if ( dist < 500 )
                        f_tempActiveSkillTime = 8;
                    else if ( dist < 1000 )
                        f_tempActiveSkillTime = 10;
                    else if ( dist < 2000 )
                        f_tempActiveSkillTime = 14;
                    else
                        f_tempActiveSkillTime = 18;

                    f_sprite.MovePositions( posArray, f_tempActiveSkillTime, Evlelia.Math.InterpolationMode.OutSine );

                    this.PlayMotion( MotionType.JumpBegin, false );

                    sound.effect.PlayOneShot( Constant.SE_JUMP );

                    this.FocusStageCamera( posPlayer + f_rigidbody.transform.localPosition, 5, 0.0f, true );
                }
                else if ( f_tempActiveSkillUseTime + 15 < time ) {
                    // With a 14-tick flight starting at T + 15, the jump end comes at T + 22,
                    // effect 5 at T + 29 and the landing at T + 30; the skill then finishes on a
                    // later tick once the sprite has stopped.
                    if ( f_tempActiveSkillUseTime + 15 + f_tempActiveSkillTime / 2 == time ) {
                        this.PlayMotion( MotionType.JumpEnd, false );
                    }
                    else if ( f_tempActiveSkillUseTime + 15 + f_tempActiveSkillTime == time ) {
                        f_effectSprites[5].Show( );
                        f_effectSprites[5].PlayAnimation( "Open" );
                    }
                    else if ( f_tempActiveSkillUseTime + 15 + f_tempActiveSkillTime + 1 == time ) {
                        (f_shadowSprite as Sprite).SetScale( 1.0f, 1.0f, 1.0f );
                        sound.effect.PlayOneShot( Constant.SE_LANDING );
                        this.PlayMotion( MotionType.Idle, true );

                    }
                    else if ( f_tempActiveSkillUseTime + 15 + f_tempActiveSkillTime + 1 < time && !f_sprite.IsPositionMoving( ) ) {
                        // The skill finishes only after the landing tick and once the sprite's
                        // position movement has ended.
                        f_skillFinished = true;
                    }
                }
            }
        }

    }
}
