/*
 * Extends BaseCharacter with the player-side phases (aim, fly, skill charge, skill wait, fall,
 * shot, bound) and the engine hooks that drive them. OnAwake builds a set of static sprites and
 * helpers once, shared by every GameCharacter, plus per-instance effect and hit point sprites.
 * Each frame OnUpdate runs the base update and then the handler for the current phase, but only if
 * the base update left the phase unchanged; it also hides the hit point gauge after a delay and
 * steers drain effects. OnFixedUpdate checks collisions during physics phases. Suspend, resume and
 * pause keep f_taskPaused and the physics pause state in step, and OnDestroy resets the shared
 * statics.
 */
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
    public partial class GameCharacter : BaseCharacter
    {
        /// <summary>
        /// The player phases take consecutive values from 13 (PHASE_AIM) to 19 (PHASE_BOUND).
        /// Inserting a phase in the middle shifts every later value, and the switch in OnUpdate and
        /// the physics checks compare against these numbers.
        /// </summary>
        private const int PHASE_AIM = 13;
        private const int PHASE_FLY = PHASE_AIM + 1;
        private const int PHASE_SKILL_CHARGE = PHASE_FLY + 1;
        private const int PHASE_SKILL_WAIT = PHASE_SKILL_CHARGE + 1;
        private const int PHASE_FALL = PHASE_SKILL_WAIT + 1;
        private const int PHASE_SHOT = PHASE_FALL + 1;
        private const int PHASE_BOUND = PHASE_SHOT + 1;

        /// <summary>
        /// Slot indices into f_effectSprites, which OnAwake sizes to EFFECT_EX_NUM (10), so valid
        /// slots run 0 to 9; EFFECT_EX_NUM - 1 is 9, the same slot as EFFECT_SINGLE.
        /// </summary>
        private const int EFFECT_LAND = 5;
        private const int EFFECT_SKILL = 6;
        private const int EFFECT_REGENERATE = 7;
        private const int EFFECT_BERSERK = 8;
        private const int EFFECT_SINGLE = 9;
        /// <summary>
        /// This is the array length, not a slot; using it as an index would go one past the end.
        /// </summary>
        private const int EFFECT_EX_NUM = 10;

        public static readonly string PREFIX_NAME = "player_";
        /// <summary>
        /// Evaluates to "player_helper", because static readonly initializers run in textual order
        /// and PREFIX_NAME is set first.
        /// </summary>
        public static readonly string HELPER_NAME = PREFIX_NAME + "helper";
        public static readonly float FLY_POWER = 8.0f;
        public static readonly float NEXT_POSITION_SECOND = 0.035f;
        static readonly float JUMP_RETURN_HEIGHT = 10.0f;
        static readonly int GUIDE_SPRITE_MAX = 100;
        /// <summary>
        /// Lower and upper limits per axis. The X range is symmetric around zero (-1000 to 1000),
        /// while Y stays positive (50 to 500).
        /// </summary>
        static readonly float BOUND_VELOCOTY_MIN_X = -1000.0f;
        static readonly float BOUND_VELOCOTY_MAX_X = 1000.0f;
        static readonly float BOUND_VELOCOTY_MIN_Y = 50.0f;
        static readonly float BOUND_VELOCOTY_MAX_Y = 500.0f;
        static readonly int FALL_SPEED = 10;
        public static readonly float SPLASH_EFFECT_HEIGHT = -70.0f;
        public static readonly float SPLASH_CHECK_RAY_LENGTH = 50.0f;
        static readonly float TUTORIAL_BOUND_POWER_X = 300.0f;
        static readonly float TUTORIAL_BOUND_POWER_Y = 500.0f;
        /// <summary>
        /// RGBA components on Unity's 0 to 1 scale, fully opaque.
        /// </summary>
        private static readonly Color LOCUS_COLOR_DOWN_GRADE = new Color(0.6f, 0.58f, 0.19f, 1.0f);
        static readonly int PLAY_RUN_TIME = 6;
        static readonly int RETURN_JUMP_TIME = 7;
        static readonly string PARAM_NAME_ATTACK_START = "attack_start";

        /// <summary>
        /// Five combo hit sounds, so any index into this array must stay within 0 to 4.
        /// </summary>
        private static readonly string[] BoundSoundNames = new string[]{
            Constant.SE_HIT_COMBO1,
            Constant.SE_HIT_COMBO2,
            Constant.SE_HIT_COMBO3,
            Constant.SE_HIT_COMBO4,
            Constant.SE_HIT_COMBO5
        };
        /// <summary>
        /// Four velocity vectors; the third entry is the zero vector.
        /// </summary>
        static readonly Vector3[] AttackVelocities = new Vector3[]{
            new Vector3(300.0f, 500.0f, 0.0f),
            new Vector3(600.0f, 100.0f, 0.0f),
            new Vector3(0.0f, 0.0f, 0.0f),
            new Vector3(400.0f, 200.0f, 0.0f),
        };

        /// <summary>
        /// Each entry sits at the index of the skill named in its trailing comment, so the array
        /// index is the skill number, and adding or removing an entry shifts every later skill.
        /// Several skills share a name: PlayPluralThrowing appears three times and
        /// PlayContinuousMelee twice. string.Empty marks the five skills with no entry (SKILL_NONE
        /// and the four DEKA slots).
        /// </summary>
        private static readonly string[] SkillMethodNames = new string[] {
            string.Empty/*SKILL_NONE*/,
            "PlayStaminaRecovery"/*SKILL_HPRECOVER*/,
            "PlayRevival"/*SKILL_AUTOHPRECOVER*/,
            "PlayPluralThrowing"/*SKILL_3POINTTRIPLE*/,
            "PlayPluralThrowing"/*SKILL_2POINTTRIPLE*/,
            "PlaySwordDrawing"/*SKILL_SWORDSWING*/,
            "PlayContinuousMelee"/*SKILL_SWORDSWING3POINT*/,
            "PlaySwordRightUnder"/*SKILL_SWORDRIGHTUNDER*/,
            "PlayContinuousMelee"/*SKILL_SWORD5POINT*/,
            "PlayPluralThrowing"/*SKILL_5POINTTRIPLE*/,
            "PlayFirelockWideRange"/*SKILL_FIRELOCKAREA*/,
            "PlayFirelockDPIgnore"/*SKILL_FIRELOCKDPIGNORE*/,
            "PlayBurningArrowWhole"/*SKILL_BURNINGARROWWHOLE*/,
            string.Empty/*SKILL_DEKA1_NONE*/,
            string.Empty/*SKILL_DEKA2_NONE*/,
            string.Empty/*SKILL_DEKA3_NONE*/,
            string.Empty/*SKILL_DEKA4_NONE*/,
            "PlaySandAttack"/*SKILL_SANDATTACK*/,
            "PlaySmallKnifeFrontAndRearAttack"/*SKILL_SKNIFE_FRONTREAR_ATTACK*/,
            "PlaySwingFlailDown"/*SKILL_THROW_CHAIN*/,
            "PlayBigRockBreakAttack"/*SKILL_BIG_ROCK_BREAK_ATTACK*/,
            "PlayThrowViseChain"/*SKILL_THROW_VISE_CHAIN*/,
            "PlayContinuousThrust"/*SKILL_SPEAR_CONTINUOUS_ATTACK*/,
            "PlayRopeDartAttack"/*SKILL_ROPEDART_ATTACK*/,
            "PlaySwordSlideWholeAttack" /*SKILL_SWORD_SLIDE_WHOLE_ATTACK*/,
            "PlayStickResourcefulAttack" /*SKILL_STICK_RESOURCEFUL_ATTACK*/,
            "PlayRandomActiveSkill"/*SKILL_RANDOM_ACTIVESKILL*/,
            "PlayAttackAndRegeneration"/*SKILL_ATTACK_REGEN*/,
            "PlayActiveSkillRecovery"/*SKILL_ACTIVESKILL_RECOVERY*/,
            "PlayHazyFan"/*SKILL_HAZY_FAN_ATTACK*/,
            "PlayThrowingKnifeAreaAttack"/*SKILL_NIFE_TORNADO_ATTACK*/,
            "PlayDogPounce"/*SKILL_DOG_ATTACK*/,
            "PlaySwingBola"/*SKILL_TURN_BOLA_ATTACK*/,
            "PlayHurlAreaAttack"/*SKILL_THROW_NET_ATTACK*/,
            "PlayShootBat"/*SKILL_SHOOT_BAT_ATTACK*/,
            "PlayFireCannon"/*SKILL_ANTITANK_ATTACK*/,
            "PlayBurningArrowDrop"/*SKILL_BURNING_ARROW_RAIN*/,
            "PlayThrowingGrapplingHook"/*SKILL_THROW_GRAPPLING_ATTACK*/,
            "PlayChakramFrontAndRearAttack"/*SKILL_CHAKRAM_FRONT_AND_REAR_ATTACK*/,
            "PlayBeatGiftBag"/*SKILL_BEAT_PRESENTS_ATTACK*/,
            "PlayHairdrassing"/*SKILL_HAIRDRASSING*/,
            "PlayFirstAidKitAttack"/*SKILL_FIRST_AID_KIT_ATTACK*/,
            "PlaySnipeAttack"/*SKILL_SNIPE_ATTACK*/,
            "PlayContinuousSwordWideRange"/*SKILL_CONTINOUS_SWORD_WIDERANGE_ATTACK*/,
            "PlayTwinsSupportAttack" /*SKILL_TWINS_SUPPORT_ATTACK*/,
            "PlayTeleportAttack" /*SKILL_TELEPORT_ATTACK*/
        };

        /// <summary>
        /// Static fields shared by all GameCharacter instances. OnAwake creates each one only when
        /// it is still empty or null, and OnDestroy on a non-helper, non-random-skill character
        /// clears part of them.
        /// </summary>
        private static List<AnimationSprite> f_guideSprites = new List<AnimationSprite>();
        private static GameObject f_guideNullObject = null;
        private static ArrowSprite f_arrowSprite = null;
        private static int f_totalAttackCount = 0;
        private static List<NumberSprite> f_boundNumberSprites = new List<NumberSprite>();
        private static MenuSprite f_skillGuideSprite = null;
        private static Vector2 f_tempPoint = new Vector2();
        private static AnimationSprite f_tutorialCircle = null;
        private static CeilingEffectManager f_ceilingEffectManager = null;
        private static bool f_splashSEPlayed = false;

        /// <summary>
        /// Per-instance state for one character; the f_temp* and f_random* groups below belong to
        /// active skill handling.
        /// </summary>
        private CharacterInfo f_info;
        private CombinationInfo f_combinationInfo;
        private CharacterSkillInfo f_skillInfo;
        private float f_layerOffset;
        private int f_collideTime;
        private int f_cameraZoomTime;
        private int f_earnedExpMagnification;
        private int f_fallTime;
        private bool f_touched;
        private bool f_shot;
        private bool f_playable;
        private bool f_positionMoved;
        private bool f_combined;
        private bool f_sePlayed;
        private bool f_bounded;
        private bool f_skillUsed;
        private bool f_dpIgnored;
        private bool f_landEffectPlayed;
        private bool f_collided;
        private bool f_helper;
        private bool f_helperAttacked;
        private bool f_helperJumped;
        private bool f_skillFailed;
        private bool f_taskPaused;
        private int f_fixedUpdateTime;
        private int f_localLastPhase;
        private Vector3 f_firstTouchPosition = new Vector3();
        private MethodInfo f_methodInfo;
        private List<AnimationSprite> f_locusSprites = new List<AnimationSprite>();
        private Vector3 f_lastLocusPosition = new Vector3();
        private Vector3 f_initPosition = new Vector3();
        private Vector3 f_velocity = new Vector3();
        private Vector3 f_waveSizeOffset = new Vector3();
        private Vector3 f_lastGroundPosition = new Vector3();
        private Vector3 f_lastPosition = new Vector3();
        private Vector3 f_boundVelocity = new Vector3();
        private Vector3 f_lastHitPointGaugePosition = new Vector3();
        private List<GameObject> f_damageObjects = new List<GameObject>();
        private List<BaseCharacter> f_combinationCharacters = new List<BaseCharacter>();
        private List<BaseCharacter> f_damageEnemies = new List<BaseCharacter>();
        private CryptFloat f_attackRange = new CryptFloat(1.0f);
        private CryptInt f_uniqueID = new CryptInt(0);
        private CryptInt f_level = new CryptInt(0);
        private CryptInt f_numDefeatEnemy   /*킬 횟수*/ = default(CryptInt);
        private int f_attackOrder = -1;
        private CryptInt f_chaseProbability = new CryptInt(0);
        private CryptInt f_skillPhase = new CryptInt((int)eSkillPhase.TYPE_NONE);
        private CryptInt f_numActiveSkillUse = new CryptInt(0);
        private bool f_shotEnabled = true;
        private bool f_skillEnabled = true;
        private CryptBool f_attackSuccess = new CryptBool(true);
        private bool f_positionCalculated = true;
        private int f_tempActiveSkillTime;
        private int f_tempActiveSkillUseTime;
        private int f_tempActiveSkillCount;
        private Vector3 f_tempActiveSkillPosition = new Vector3();
        private int f_tempActiveSkillIndex = -1;
        private List<int> f_tempActiveSkillIndexes = new List<int>();
        private int f_randomActiveSkillIndex = -1;
        private bool f_tempActiveSkillEnabled;
        private SkillEffect f_skillEffect;
        private bool f_skillFinished;
        private GameCharacter f_randomCharacter;
        private bool f_randomActiveSkill;
        private int f_regenerateTurn;
        private int f_maxRegenerateTurn;
        private int f_regeneratePercentage;
        private CryptInt f_totalFaintCount = new CryptInt(0);
        private bool f_tutorialCursorShown;
        private bool f_tutorialCursorEnabled = true;
        private int f_eventAttackPointMagnification;
        private CryptInt f_waveDamagePoint = default(CryptInt);
        private int f_drainHitPointProbability;
        private int f_damageCutProbability;
        private int f_damageCutRate;
        private List<DrainEffect> f_drainEffects = new List<DrainEffect>();
        private bool f_faintStarted;
        private CryptInt f_confuseProbability = new CryptInt(0);
        private int f_berserkTurn;

        public override void OnAwake()
        {
            // Sized to EFFECT_EX_NUM (10) before base.OnAwake runs. The SetData and Hide calls at
            // the end of this method use slots 5 and 9 without creating them here.
            f_effectSprites = new AnimationSprite[EFFECT_EX_NUM];

            base.OnAwake();

            SetName("GameCharacter");
            // Only the first character to wake finds the static list empty, so it builds a pool of
            // ten hidden throw-guide sprites that later characters reuse. The pool is not sized
            // from GUIDE_SPRITE_MAX.
            if (f_guideSprites.Count == 0)
            {
                for (int i = 0; i < 10; i++)
                {
                    AnimationSprite sprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                    sprite.SetData("AnimPrefabs/game/eff_guide_throw");
                    sprite.SetRenderTarget((int)GraphicController.eRenderTarget.WORLDCAMERA);
                    sprite.Hide();
                    f_guideSprites.Add(sprite);
                }
            }
            // The arrow and its circle sprite are created together, and the circle is handed to
            // the arrow so the two stay paired for the whole static lifetime.
            if (f_arrowSprite == null)
            {
                f_arrowSprite = graphic.AddMenuSprite(typeof(ArrowSprite), this) as ArrowSprite;
                f_arrowSprite.SetData("MenuPrefabs/game/game_arrow");
                f_arrowSprite.Hide();

                AnimationSprite sprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
                sprite.SetData("AnimPrefabs/game/eff_circle");
                sprite.SetRenderTarget((int)GraphicController.eRenderTarget.WORLDCAMERA);
                sprite.Hide();
                f_arrowSprite.SetCircleSprite(sprite);
            }
            if (f_skillGuideSprite == null)
            {
                // Passes null rather than this as the owner, unlike the guide and arrow sprites
                // above.
                f_skillGuideSprite = graphic.AddMenuSprite(typeof(MenuSprite), null);
                f_skillGuideSprite.SetData("MenuPrefabs/game/game_guide_skill");
                f_skillGuideSprite.Hide();
            }
            if (f_tutorialCircle == null)
            {
                // The focus circle is created only while tutorial 1 or 31 is playable. Otherwise
                // it stays null, and OnPause skips its tween handling through the null check.
                if (Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31))
                {
                    f_tutorialCircle = graphic.AddSprite(typeof(AnimationSprite), null) as AnimationSprite;
                    f_tutorialCircle.SetData("AnimPrefabs/game/eff_circle_focus");
                    f_tutorialCircle.SetRenderTarget((int)GraphicController.eRenderTarget.WORLDCAMERA);
                    f_tutorialCircle.Hide();
                }
            }
            if (f_ceilingEffectManager == null)
            {
                // The ceiling effect manager is added as a task only when the current stage has at
                // least one ceiling object.
                if (Work.game.GetStage().GetStageConstruct().GetCeilingObjects().Count > 0)
                {
                    f_ceilingEffectManager = AddTask(typeof(CeilingEffectManager)) as CeilingEffectManager;
                }
            }

            // Uses the player-specific life gauge prefab and starts hidden until the gauge logic
            // shows it.
            f_hitPointSprite.SetData("MenuPrefabs/game/game_life_player");
            f_hitPointSprite.Hide();
            f_effectSprites[EFFECT_LAND].SetData("AnimPrefabs/game/eff_landing");
            f_effectSprites[EFFECT_LAND].SetRenderTarget((int)GraphicController.eRenderTarget.WORLDCAMERA);
            f_effectSprites[EFFECT_LAND].Hide();
            f_effectSprites[EFFECT_EX_NUM - 1].Hide();
        }

        public override void OnUpdate()
        {
            // The phase is captured before base.OnUpdate. If the base update switches phase this
            // frame, the phase handler is skipped, so the new phase's handler first runs on the
            // next frame.
            int lastPhase = GetPhase();
            bool localPhaseEqual = true;
            base.OnUpdate();
            if (lastPhase != GetPhase())
            {
                localPhaseEqual = false;
            }
            // Resetting the counter each frame makes OnFixedUpdate skip collision on the first
            // fixed step after this Update.
            f_fixedUpdateTime = 0;

            if (localPhaseEqual)
            {
                switch (GetPhase())
                {
                    case PHASE_AIM:
                        _Aim();
                        break;
                    case PHASE_FLY:
                        _Fly();
                        break;
                    case PHASE_SKILL_CHARGE:
                        _SkillCharge();
                        break;
                    case PHASE_SKILL_WAIT:
                        _SkillWait();
                        break;
                    case PHASE_FALL:
                        _Fall();
                        break;
                    case PHASE_SHOT:
                        _Shot();
                        break;
                    case PHASE_BOUND:
                        _Bound();
                        break;
                }
            }

            // The gauge is only handled while enabled, while the character is not fainted and not
            // flying. It follows the character either after a shot when idle, pulling or waiting
            // on a skill, or at any time during aim.
            if (f_hitPointGaugeEnabled && !IsFainted() && GetPhase() != PHASE_FLY)
            {
                if ((f_shot && (GetPhase() == (int)ePhase.IDLE ||
                                GetPhase() == (int)ePhase.PULL ||
                                GetPhase() == PHASE_SKILL_WAIT)) ||
                    GetPhase() == PHASE_AIM
                    )
                {
                    if (IsNeedHitPointGaugeUpdatePosition())
                    {
                        UpdateHitPointGaugePosition();
                    }
                    else
                    {
                        //aim 중에는 시간 지나도 HpBar 숨겨지지 않는다(SOL-981)
                        if (GetPhase() != PHASE_AIM)
                        {
                            // The equality test makes Hide fire only on the frame the counter
                            // reaches HP_GAUGE_TIME_HIDE. On later frames the counter keeps rising
                            // past it without hiding again.
                            if (++f_hitPointGaugeTime == HP_GAUGE_TIME_HIDE)
                            {
                                f_hitPointSprite.Hide();
                            }
                        }
                    }
                }
            }

            if (f_drainEffects.Count > 0)
            {
                // Null entries are purged before the index loop so that the IsFinish, IsPlaying
                // and SetToPosition calls never run on a null element.
                f_drainEffects.RemoveAll(x => x == null);
                for (int i = 0; i < f_drainEffects.Count; i++)
                {
                    // A finished drain first refreshes the gauge while keeping its current
                    // visibility, then starts the recovery play on this character.
                    if (f_drainEffects[i].IsFinish())
                    {
                        ReflectHitPointGauge(f_hitPointSprite.IsShown());
                        f_drainEffects[i].PlayRecovery(this);
                    }

                    // Effects still playing are re-aimed every frame at the shared
                    // f_guideNullObject's position. Those no longer playing are passed to
                    // DrainEffect.Remove but stay in this list.
                    if (f_drainEffects[i].IsPlaying())
                    {
                        f_drainEffects[i].SetToPosition(f_guideNullObject.transform.position);
                    }
                    else
                    {
                        DrainEffect.Remove(f_drainEffects[i]);
                    }
                }
            }
        }

        public override void OnFixedUpdate()
        {
            // Collisions are only checked in the physics-driven phases (fly, attack, fall, skill,
            // bound), while physics is active and the task is not suspended or paused.
            if (GetPhase() == PHASE_FLY || GetPhase() == PHASE_ATTACK || GetPhase() == PHASE_FALL || GetPhase() == PHASE_SKILL || GetPhase() == PHASE_BOUND)
            {
                if (IsPhysics())
                {
                    if (!f_taskPaused)
                    {
                        // Worked case: Update sets the counter to 0. The first fixed step tests 0
                        // > 0, which is false, and leaves the counter at 1; the second tests 1 > 0
                        // and calls CheckCollide. With a single fixed step between frames, no
                        // check runs.
                        if (f_fixedUpdateTime++ > 0)
                        {
                            CheckCollide();
                        }
                    }
                }
            }
        }

        public override void OnLateUpdate()
        {
            if (!IsExited())
            {
                // Runs after all Update calls, so f_lastPosition holds where the character ended
                // the frame; it stops updating once the character has exited.
                f_lastPosition = GetPosition();
            }
        }

        public override void OnDestroy()
        {
            // Helper and random-skill characters share the statics with the main character, so
            // destroying them leaves the statics intact. When the main character is destroyed the
            // pools and counters are reset, and the next OnAwake rebuilds them. f_tutorialCircle
            // and f_ceilingEffectManager are not reset here.
            if (!f_helper && !f_randomActiveSkill)
            {
                f_guideSprites.Clear();
                f_boundNumberSprites.Clear();
                f_arrowSprite = null;
                f_totalAttackCount = 0;
                f_skillGuideSprite = null;
            }
        }

        public override void OnSuspend()
        {
            // Does nothing while IsPausing() is true, so a suspend during a pause leaves
            // f_taskPaused and physics as OnPause set them.
            if (!IsPausing())
            {
                f_taskPaused = true;

                if (GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND || GetPhase() == PHASE_ATTACK || GetPhase() == PHASE_FALL || GetPhase() == PHASE_SKILL)
                {
                    // Physics is paused only if it is active and not already paused, which avoids
                    // pausing twice.
                    if (IsPhysics() && !IsPhysicsPausing())
                    {
                        PausePhysics(false);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of OnSuspend for the same phases. Physics is resumed only when it is currently
        /// paused and f_forcePaused is not set, so a forced pause outlasts the resume.
        /// </summary>
        public override void OnResume()
        {
            if (!IsPausing())
            {
                f_taskPaused = false;

                if (GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND || GetPhase() == PHASE_ATTACK || GetPhase() == PHASE_FALL || GetPhase() == PHASE_SKILL)
                {
                    if (IsPhysicsPausing() && !f_forcePaused)
                    {
                        ResumePhysics();
                    }
                }
            }
        }

        public override void OnPause(bool paused)
        {
            base.OnPause(paused);
            // Unlike OnSuspend, this sets the flag unconditionally, so both pausing and unpausing
            // reach OnFixedUpdate's f_taskPaused check.
            f_taskPaused = paused;

            if (GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND || GetPhase() == PHASE_ATTACK || GetPhase() == PHASE_FALL || GetPhase() == PHASE_SKILL)
            {
                if (paused)
                {
                    if (IsPhysics() && !IsPhysicsPausing())
                    {
                        PausePhysics(false);
                    }
                }
                else
                {
                    if (IsPhysicsPausing() && !f_forcePaused)
                    {
                        ResumePhysics();
                    }
                }
            }

            if (f_tutorialCircle != null)
            {
                // GetComponentsInChildren also returns the root's own Transform, so tweeners on
                // the circle itself are toggled as well as those on its children. Disabling them
                // freezes the focus animation for the length of the pause.
                Transform[] transforms = f_tutorialCircle.GetGameObject().transform.GetComponentsInChildren<Transform>();
                foreach (Transform item in transforms)
                {
                    UITweener[] tweeners = item.GetComponents<UITweener>();
                    if (tweeners != null)
                    {
                        for (int i = 0; i < tweeners.Length; i++)
                        {
                            tweeners[i].enabled = !paused;
                        }
                    }
                }
            }
        }

        protected override void _Run()
        {
            base._Run();
            // Aiming starts only from idle and only when f_playable is set. The flag is cleared
            // first, so each time it is raised the character enters PHASE_AIM exactly once.
            if (IsIdle())
            {
                if (f_playable)
                {
                    f_playable = false;
                    SetPhase(PHASE_AIM, false);
                }
            }
        }
    }
}
