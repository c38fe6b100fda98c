/*
 * Runs one enemy target of a stage battle on top of BaseCharacter. CreateSprite builds its body,
 * collider, weapon and HP gauge from a TargetInfo record and a placement chip. OnUpdate then
 * drives a per-frame phase machine through looking, attacking, skill cutin, skill, knock-back, hit
 * stop, countdown, confused self-attack and faint. Hits arrive through the Damage overloads and
 * the CollisionEvent callbacks, which set knock-back distance, fly vector and ailments and queue
 * hit-stop records; OnUpdate uses those records to slow and then freeze Time.timeScale before
 * releasing the attacker. Static drop-rate and magnification settings are shared by all enemies.
 */
namespace Evlelia {
	using UnityEngine;
	using System.Collections.Generic;

	public class Enemy : BaseCharacter {
		/// <summary>
		/// Prefix for the names of this enemy's rigidbody object and weapon objects. Collision and
		/// ray code tells enemy objects from player ones by testing StartsWith against this prefix
		/// and GameCharacter.PREFIX_NAME, so renaming either one changes which objects count as
		/// hits.
		/// </summary>
		public static readonly string PREFIX_NAME = "enemy_";
		/// <summary>
		/// Frames the knock-back slide takes to move out in _KnockBack; the slide back starts 10
		/// frames after this.
		/// </summary>
		private static readonly int KNOCK_BACK_TIME = 2;
		/// <summary>
		/// Tint applied to the three countdown digits whenever the remaining count is 1 or less;
		/// ResetCountDown sets them back to white above that.
		/// </summary>
		private static readonly Color COLOR_NUMBER_ATTENTION = new Color(1.0f, 64.0f/255.0f, 64.0f/255.0f);
		/// <summary>
		/// Number of ailment slots. Slot i owns effect sprite EFFECT_AILMENT_1 + i, so a stun and a
		/// confusion can be held at the same time, but a third ailment finds no free slot and its
		/// setter does nothing.
		/// </summary>
		private static readonly int AILMENT_MAX = 2;
		/// <summary>
		/// Offsets, added to the enemy position, where the two damage effects appear when a
		/// confused enemy strikes itself in _AttackConfuse.
		/// </summary>
		private static readonly Vector2[] ConfuseDamagePoints = new Vector2[]
		{
			new Vector2(-30.0f, 150.0f),
			new Vector2(40.0f, 30.0f),
		};

		/// <summary>
		/// Enemy-only phase ids, dispatched near the end of OnUpdate; they must stay distinct from
		/// the base phase ids used elsewhere in the phase machine.
		/// </summary>
		private const int PHASE_KNOCK_BACK = 13;
		private const int PHASE_HIT_STOP = 14;
		private const int PHASE_COUNT_DOWN = 15;
		private const int PHASE_ATTACK_CONFUSE = 16;
		/// <summary>
		/// These names reuse base ids, so checks against them cannot tell faint from the base
		/// defeat phase, nor attack-wait from look from camera focus; IsDefeat, FlyChain and the
		/// unload block in _Skill all rely on that sharing.
		/// </summary>
		private const int PHASE_FAINT = PHASE_DEFEAT;
		private const int PHASE_ATTACK_WAIT = PHASE_CAMERA_FOCUS;
		private const int PHASE_LOOK = PHASE_CAMERA_FOCUS;
		/// <summary>
		/// Depth of the darkened backdrop shown during the ATTACK_CONFUSE skill; the targeted
		/// character is placed at one less (LAYER_CHARACTER_LAST) and this enemy is placed at the
		/// same value, so both sit apart from the backdrop.
		/// </summary>
		private const float LAYER_SKILL_BASE = -15f;
		private const float LAYER_CHARACTER_LAST = LAYER_SKILL_BASE - 1f;
		private const int ATTACK_STEP_PECK_DESCENT = 0;
		private const int ATTACK_STEP_PECK = 1;
		private const int ATTACK_STEP_PECK_ASCENT = 2;
		/// <summary>
		/// Slots 5 and 6 of f_effectSprites hold the two ailment effects. The array is sized to
		/// EFFECT_EX_NUM in OnAwake; slots 0, 1 and 2 are used for the weapon effect, the defeat
		/// effect and the countdown-mode landing effect.
		/// </summary>
		private const int EFFECT_AILMENT_1 = 5;
		private const int EFFECT_AILMENT_2 = 6;
		private const int EFFECT_EX_NUM = 7;

		/// <summary>
		/// Contents of one ailment slot; None marks the slot as free, which is what GetAilmentIndex
		/// searches for with its default argument.
		/// </summary>
		private enum AilmentType {
			None    = 0,
			Stun    = 1,
			Confuse = 2,
		}

		/// <summary>
		/// Static and shared by every enemy: percentage boosts added to the drop chance of record
		/// tickets and of characters in _Defeat. Values sit in CryptInt and are read and written
		/// through .value.
		/// </summary>
		private static CryptInt f_ticketDropRate = new CryptInt(0);
		private static CryptInt f_characterDropRate = new CryptInt(0);
		/// <summary>
		/// Copied into each enemy's own magnification in CreateSprite, so a change made later
		/// reaches only enemies created afterwards.
		/// </summary>
		private static float f_attackPointMagnificationAll = 0.0f;
		/// <summary>
		/// Extra count added to each RECORD_TICKET item drop when it is above zero.
		/// </summary>
		private static CryptInt f_ticketNumber = new CryptInt(0);

		/// <summary>
		/// Placement chip given by SetChipInfo. Its position, rotation and scale are applied at
		/// creation and again when recovery starts, and the ATTACK_CONFUSE skill moves the enemy
		/// back to its chip position.
		/// </summary>
		private StageConstruct.ChipInfo f_chipInfo = null;
		/// <summary>
		/// Looked up in CreateSprite from the enemy ID; stats, skill data, sounds and fly settings
		/// are all read from it afterwards.
		/// </summary>
		private TargetInfo f_info = null;
		private StillSprite[] f_skillSprites = null;
		/// <summary>
		/// Total turn number when the active skill last started, written at cutin and at skill
		/// frame 0; -1 means never used, which lets the recast test in Attack pass at once.
		/// </summary>
		private CryptInt f_lastActiveSkillTurn = new CryptInt(-1);
		/// <summary>
		/// Active-skill uses so far, incremented at skill frame 0 and compared with maxAttackUsed
		/// in Attack.
		/// </summary>
		private CryptInt f_numActiveSkill = new CryptInt(0);
		/// <summary>
		/// Camera shake radius for the HIT_STOP skill; it starts at 50 and is reduced per frame
		/// while the shake runs.
		/// </summary>
		private float f_shakeAmount = 0;
		/// <summary>
		/// PROMINENCE sub-step: 2 while the inner object moves down toward the ground, 1 while the
		/// attack motion plays, 0 while it moves back to its start.
		/// </summary>
		private int f_attackStep = 0;
		/// <summary>
		/// Index into the GameCharacter array of the character chosen by ATTACK_CONFUSE, kept
		/// across the frames of that skill.
		/// </summary>
		private CryptInt f_skillTempValue = new CryptInt(0);
		/// <summary>
		/// Clones spawned by the CLONE skill. Attack lets CLONE fire again only when every entry is
		/// fainted, and that test also passes while the list is empty, so the first use is not
		/// blocked.
		/// </summary>
		private List<Enemy> f_skillEnemies = new List<Enemy>();
		/// <summary>
		/// Stun turns left. While above zero CanAttack returns false and PlayMotion replaces the
		/// idle motion with Lose.
		/// </summary>
		private CryptInt f_disableTurn = new CryptInt(0);
		/// <summary>
		/// Signed knock-back distance chosen in Damage from the damage size; it is negative when
		/// the hit came from the left.
		/// </summary>
		private int f_knockBackAmount = 0;
		/// <summary>
		/// Shared by two paths: in _CameraFocus it marks an attack dropped because of confusion,
		/// and in a PROMINENCE attack AddDamageEffect sets it so the enemy returns without
		/// striking.
		/// </summary>
		private bool f_attackCancelled = false;
		/// <summary>
		/// Used by MILITARY and TORNADO: true once the embedded _Attack has reached idle, after
		/// which the skill only waits for its effect to stop.
		/// </summary>
		private bool f_attackEnded = false;

		/// <summary>
		/// Pending hit-stop records, one per hit received. While any remain, OnUpdate controls
		/// Time.timeScale and returns before the phase handlers run.
		/// </summary>
		private List<AttackData> f_attackData = new List<AttackData>();
		/// <summary>
		/// One hit-stop record: the attacking character, the weapon sprite if the hit came from a
		/// weapon, frames elapsed, and whether the attacker's physics was paused here and has to be
		/// resumed on release.
		/// </summary>
		private class AttackData {
			public GameCharacter attackCharacter = null;
			public GameWeaponSprite attackWeaponSprite = null;
			public int stopTime = 0;
			public bool lastPhysics = false;
		}
		/// <summary>
		/// Offset a defeated enemy travels in countdown mode. Damage computes it, _Defeat moves the
		/// body along it, and other enemies read it through GetFlyVector to blend into their own
		/// flight.
		/// </summary>
		private Vector3 f_flyVector = new Vector3();
		/// <summary>
		/// How many enemies this defeated one has struck while flying; each adds one more power of
		/// the decay rate in FlyChain.
		/// </summary>
		private CryptInt f_numTargetBound = new CryptInt(0);
		/// <summary>
		/// Turns left before this enemy attacks in countdown mode; the value is drawn on the HP
		/// gauge.
		/// </summary>
		private CryptInt f_numCountDown = new CryptInt(0);
		private CryptInt f_numSufferDamage = new CryptInt();
		/// <summary>
		/// Created on the first drop and reused for every later drop from this enemy.
		/// </summary>
		private DropItemSprite f_dropItemSprite = null;
		/// <summary>
		/// Body prefab path. It also names the inner object that PROMINENCE moves, that
		/// IsPositionMoving checks and that CancelMovePosition stops.
		/// </summary>
		private string f_prefabName = string.Empty;
		/// <summary>
		/// Set when stun turns reach zero; it keeps the Lose motion in place until
		/// ResetDisableTurnEffect clears it.
		/// </summary>
		private bool f_disableTurnReset = false;
		/// <summary>
		/// Random flight length in frames for the countdown-mode defeat, chosen at defeat frame 0.
		/// </summary>
		private int f_defeatTime = 0;
		/// <summary>
		/// Damage of the final blow in countdown mode; FlyChain derives chain damage from it.
		/// </summary>
		private int f_defeatDamage = 0;
		/// <summary>
		/// World point of the null_guide node at creation; HP drained from this enemy is sent from
		/// this point.
		/// </summary>
		private Vector3 f_guideNullPosition = new Vector3();
		/// <summary>
		/// Scale tween on the countdown label; _CountDown replays it and waits for the component to
		/// disable itself.
		/// </summary>
		private TweenScale f_countDownTween = null;
		/// <summary>
		/// Makes the attacker's defeat count rise only once per enemy, however many lethal hits
		/// land.
		/// </summary>
		private bool f_fainted = false;
		/// <summary>
		/// Prefab path of the current stun effect, compared with other enemies' paths before the
		/// prefab is unloaded.
		/// </summary>
		private string f_disableEffectPath = null;
		/// <summary>
		/// Confusion settings copied from the attacker. f_confuseTurn is -1 when not confused and
		/// counts turns from 0 while confused.
		/// </summary>
		private CryptInt f_confuseAttackProbability = new CryptInt(0);
		private CryptInt f_confuseDamageMagnification = new CryptInt(0);
		private CryptInt f_confuseTurn = new CryptInt(-1);
		private CryptInt f_maxConfuseTurn = new CryptInt(0);
		/// <summary>
		/// Set when confusion has run out; keeps the Lose motion in place until RecoverConfuse
		/// clears it.
		/// </summary>
		private bool f_confuseReset = false;
		/// <summary>
		/// Phase time at which the confused self-hit landed, or -1 while still waiting for the
		/// attack motion to end.
		/// </summary>
		private int f_tempTime = 0;
		private AilmentType[] f_ailmentTypes = new AilmentType[AILMENT_MAX];
		/// <summary>
		/// Frame counter from 0 to 99 that drives the alternation of the two ailment effects when
		/// both slots are filled.
		/// </summary>
		private int f_ailmentEffectTime = 0;
		/// <summary>
		/// Stops the alternation; set while the confused attack swaps its effects and by
		/// HideAilmentEffect, cleared by ShowAilmentEffect.
		/// </summary>
		private bool f_ailmentEffectPause = false;
		/// <summary>
		/// Set on the first pass through _Defeat. A later entry hides the enemy and idles at once,
		/// and Damage no longer enters hit stop.
		/// </summary>
		private bool f_defeated = false;
		/// <summary>
		/// Character credited with the defeating blow; handed on to enemies struck in a fly chain.
		/// </summary>
		private GameCharacter f_attackCharacter = null;

		/// <summary>
		/// Sizes the effect array to seven slots before base.OnAwake, loads the enemy HP gauge
		/// hidden, and starts the enemy facing left.
		/// </summary>
		public override void OnAwake()
		{
			f_effectSprites = new AnimationSprite[EFFECT_EX_NUM];

			base.OnAwake();
			SetName("Enemy");

			f_hitPointSprite.SetData("MenuPrefabs/game/game_life_enemy");
			f_hitPointSprite.Hide();

			f_direction = Direction.Left;
		}

		/// <summary>
		/// Frame order: base update, HP gauge, hit-stop records, ailment blink, enemy phase
		/// handler, drop absorption. The hit-stop block can return early, which skips everything
		/// after it for that frame.
		/// </summary>
		public override void OnUpdate()
		{
			int phase = GetPhase();
			// Ends true only when base.OnUpdate left the phase as it was, so an enemy phase
			// handler never runs on the same frame the base switched phases.
			bool phaseChanged = true;

			base.OnUpdate();

			if (phase != GetPhase())
				phaseChanged = false;

			if (f_hitPointGaugeEnabled)
			{
				// The gauge stays managed while the enemy is alive, and also while fainted but
				// knocked back or in the look phase.
				if (!IsFainted() || GetPhase() == PHASE_KNOCK_BACK || GetPhase() == PHASE_LOOK)
				{
					// The gauge follows the body when the camera moved, when a character is
					// touched, or during knock-back; otherwise it counts idle frames toward
					// hiding.
					if (IsNeedHitPointGaugeUpdatePosition() || Work.game.IsCharacterTouched() || GetPhase() == PHASE_KNOCK_BACK)
					{
						UpdateHitPointGaugePosition();
					}
					else if (GetPhase() != PHASE_COUNT_DOWN)
					{
						// Counts up from the reset in UpdateHitPointGaugePosition and hides
						// exactly when it reaches HP_GAUGE_TIME_HIDE; the countdown phase does not
						// count, so the countdown label stays visible.
						if (++f_hitPointGaugeTime == HP_GAUGE_TIME_HIDE)
							f_hitPointSprite.Hide();
					}
				}
			}

			// Each record: stopTime 0 runs at half speed, 1 freezes time, 2 to 4 stay frozen, and
			// at 5 the attacker is released and the record dropped. With several records, the last
			// one written in the loop decides the scale. When the list empties, time returns to
			// normal speed.
			if (f_attackData.Count > 0)
			{
				bool attackEnded = false;
				for (int i = 0; i < f_attackData.Count; i++)
				{
					if (f_attackData[i].stopTime == 0)
						Time.timeScale = 0.5f;
					if (f_attackData[i].stopTime == 1)
						Time.timeScale = 0.0f;
					else if (f_attackData[i].stopTime > 4)
					{
						// Only records whose attacker had its physics paused at the hit restore
						// that attacker's movement here.
						if (f_attackData[i].lastPhysics && f_attackData[i].attackCharacter != null)
						{
							if (f_attackData[i].attackCharacter.IsPhysicsPausing())
								f_attackData[i].attackCharacter.ResumePhysics();
							Vector3 attackVelocity = f_attackData[i].attackCharacter.GetBoundVelocity();
							// An x of infinity means no bounce velocity is stored, which is also
							// the value written back below. The fallback halves the attacker's
							// velocity and clamps both parts to 5..400, with x pointing away from
							// this enemy: velocity (-900, 20) halves to (-450, 10), giving x 400
							// and y 10, or x -400 if the attacker is to the left.
							if (attackVelocity.x == Mathf.Infinity)
							{
								attackVelocity = f_attackData[i].attackCharacter.GetVelocity() * 0.5f;
								attackVelocity.x = Mathf.Clamp(Mathf.Abs(attackVelocity.x), 5.0f, 400.0f);
								if (f_attackData[i].attackCharacter.GetPosition().x < GetPosition().x)
									attackVelocity.x = -attackVelocity.x;
								attackVelocity.y = Mathf.Clamp(Mathf.Abs(attackVelocity.y), 5.0f, 400.0f);
							}
							// Weapon hits do not overwrite the attacker's velocity; only the
							// stored bounce is cleared.
							if (f_attackData[i].attackWeaponSprite == null)
								f_attackData[i].attackCharacter.SetVelocity(attackVelocity);
							f_attackData[i].attackCharacter.SetBoundVelocity(Mathf.Infinity, Mathf.Infinity, 0.0f);
						}
						// Entries are set to null rather than removed so the index loop stays
						// valid; the null check below skips them, and RemoveAll compacts the list
						// afterwards.
						f_attackData[i] = null;
					}
					if (f_attackData[i] != null)
						f_attackData[i].stopTime++;
				}
				f_attackData.RemoveAll(
					delegate(AttackData enemy)
					{
						return enemy == null;
					});

				if (f_attackData.Count == 0)
				{
					Time.timeScale = 1.0f;
					attackEnded = true;
				}

				// While records remain, the phase time is written back with its current value and
				// the method returns, so phase handlers, ailment blink and drop absorption wait
				// until the last record clears.
				if (!attackEnded)
				{
					SetPhaseTime(GetPhaseTime());
					return;
				}
			}

			if (!f_ailmentEffectPause)
			{
				// True only when both slots hold an ailment. The two effects then alternate: slot
				// one opens at counter 0, slot two at 50, and the counter wraps at 100, so each
				// shows for 50 frames.
				bool normalState = true;
				for (int i = 0; i < f_ailmentTypes.Length; i++)
				{
					if (f_ailmentTypes[i] == AilmentType.None)
					{
						normalState = false;
						break;
					}
				}

				if (normalState)
				{
					if (f_ailmentEffectTime % 100 == 0)
					{
						f_effectSprites[EFFECT_AILMENT_1].Show();
						f_effectSprites[EFFECT_AILMENT_2].Hide();
						f_effectSprites[EFFECT_AILMENT_1].PlayAnimation("Open");
					}
					else if (f_ailmentEffectTime % 100 == 50)
					{
						f_effectSprites[EFFECT_AILMENT_1].Hide();
						f_effectSprites[EFFECT_AILMENT_2].Show();
						f_effectSprites[EFFECT_AILMENT_2].PlayAnimation("Open");
					}
					if (++f_ailmentEffectTime >= 100)
						f_ailmentEffectTime = 0;
				}
			}

			// Only the enemy-only phases are handled here; base phases are run by base.OnUpdate.
			if (phaseChanged)
			{
				switch (GetPhase())
				{
				case PHASE_KNOCK_BACK: _KnockBack(); break;
				case PHASE_HIT_STOP: _HitStop(); break;
				case PHASE_COUNT_DOWN: _CountDown(); break;
				case PHASE_ATTACK_CONFUSE: _AttackConfuse(); break;
				}
			}

			// Once the drop animation has finished, the drop is sent toward the menu; IsAbsorption
			// keeps it from being restarted each frame.
			if (f_dropItemSprite != null && !f_dropItemSprite.IsAbsorption() && f_dropItemSprite.IsShown() && !f_dropItemSprite.IsPlaying())
				f_dropItemSprite.Absorption();
		}

		public override void OnLateUpdate()
		{
			// From frame 40 of ATTACK_CONFUSE, after the camera has been sent to the target, the
			// backdrop is re-centred on the camera every late frame so it tracks the camera's
			// move.
			if (GetPhase() == PHASE_SKILL && f_info.activeSkill == Define.ActiveSkill.ATTACK_CONFUSE && f_baseSprite.IsShown() && GetPhaseTime() >= 40)
			{
				Vector3 cameraPosition = Work.game.GetStage().GetStageCamera().GetPosition();
				f_baseSprite.SetPosition(cameraPosition.x, cameraPosition.y, LAYER_SKILL_BASE);
			}
		}

		public override void OnDestroy()
		{
			// Calls ResumeMotion on each attacker still held by a pending hit-stop record when
			// this enemy is destroyed.
			for (int i = 0; i < f_attackData.Count; i++)
			{
				if (f_attackData[i] != null && f_attackData[i].attackCharacter != null)
					f_attackData[i].attackCharacter.ResumeMotion();
			}
		}

		/// <summary>
		/// Frame 0 focuses the camera, rolls whether confusion drops the attack and preloads what
		/// the next phase needs. After CAMERA_FOCUS_TIME, once the camera has stopped, it chooses
		/// confused attack, cutin, skill or normal attack.
		/// </summary>
		protected override void _CameraFocus()
		{
			if (GetPhaseTime() == 0)
			{
				f_defaultCameraMagnification = Work.game.GetStage().GetMagnification();
				FocusStageCamera(GetPosition(), CAMERA_FOCUS_TIME);
				f_attackCancelled = false;
				// Random.Range(0, 100) yields 0..99, so a probability of 30 cancels on 30 of every
				// 100 rolls; only confused enemies roll at all.
				if (GetConfuseTurn() >= 0 && Random.Range(0, 100) < f_confuseAttackProbability.value)
					f_attackCancelled = true;
				if (f_attackCancelled)
				{
					resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_debuff_confuse2", null);
				}
				else if (f_skillAttacked && f_info.activeSkillCutinShown)
				{
					// Only skill attacks with a cutin preload here. Manual progress mode is set
					// back to Auto once loading has ended, just before the phase is left below.
					resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
					resourceLoader.LoadRsTexture("Textures/" + f_info.cutinFilePath, null);
					if (f_info.activeSkill == Define.ActiveSkill.HIT_STOP)
					{
						resourceLoader.LoadRsPrefab("SpritePrefabs/game_skill/skill_gimmick14103_garakuta", null);
						// The id is the area's gimmick path or, when that is -1, the stage id
						// divided by 1000 with integer division (5002 / 1000 = 5). The unload
						// after the skill repeats this derivation, so the dependency prefab is
						// loaded and released as a pair.
						int gimmickPath = Data.GetAreaInfo(Work.decidedAreaID).gimmickPath;
						if (gimmickPath == -1)
							gimmickPath = Work.playStageID / 1000;
						if (gimmickPath != 14103)
							resourceLoader.LoadRsPrefab("DependencyPrefabs/game/object/GameObjectTextures_14103", null);
					}
					else if (f_info.activeSkill == Define.ActiveSkill.ZTORM)
						resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_shell1", null);
					resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_cutin_enemy1", null);
					ActiveSkillInfo skillInfo = Data.GetActiveSkillInfo(f_info.activeSkill);
					for (int i = 0; i < skillInfo.effectPrefixPaths.Length; i++)
					{
						if (!string.IsNullOrEmpty(skillInfo.effectPrefixPaths[i]))
						{
							string path = "AnimPrefabs/" + skillInfo.effectPrefixPaths[i];
							if (skillInfo.effectTypeNumbers[i] == -1)
								resourceLoader.LoadRsPrefab(path, null);
							else
							{
								// Both operands are int, so they are added before the string is
								// appended: type number 10 with effect number 3 appends 12; the
								// body-type variant then adds "03" for body type index 2, and the
								// shared variant adds "01". Effect numbers of 0 or less add
								// nothing.
								path += skillInfo.effectTypeNumbers[i] + (f_info.activeSkillEffectNumber <= 0 ? 0 : f_info.activeSkillEffectNumber - 1);
								resourceLoader.LoadRsPrefab(path + string.Format("{0:D2}", (int)f_info.bodyType + 1), null);
								resourceLoader.LoadRsPrefab(path + "01", null);
							}
						}
					}
				}
			}
			else if (GetPhaseTime() > CAMERA_FOCUS_TIME && !Work.game.GetStage().GetStageCamera().IsPositionMoving())
			{
				// Reached only after focus time has passed and the camera has stopped. Skill
				// attacks stay here until preloading ends, then go to cutin or straight to the
				// skill.
				if (f_attackCancelled)
					SetPhase(PHASE_ATTACK_CONFUSE);
				else if (f_skillAttacked)
				{
					if (!resourceLoader.IsLoading())
					{
						resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
						if (f_info.activeSkillCutinShown)
							SetPhase(PHASE_CUTIN);
						else
							SetPhase(PHASE_SKILL);
					}
				}
				else
					SetPhase(PHASE_ATTACK);
			}
		}

		/// <summary>
		/// Runs the normal attack by weapon type and returns the enemy to idle with a reset
		/// countdown when it is done; MILITARY and TORNADO also call it from the skill phase.
		/// </summary>
		protected override void _Attack()
		{
			// Tested only at phase time 0: an enemy without weapon data idles at once.
			if (GetPhaseTime() == 0 && f_weaponInfo == null)
			{
				Idle();
				return;
			}

			switch(f_weaponInfo.type) {
			case Define.WeaponType.THROW:
			case Define.WeaponType.TACKLE:
			case Define.WeaponType.PECK:
			{
				// Throw, tackle and peck launch the weapon only when the animation raises
				// PARAM_NAME_ATTACK_THROW, then track it until its shot ends.
				if (GetPhaseTime() == 0)
				{
					f_collideElapsedTime = 0;
					f_attackStarted = false;
					// Peck uses the reversed Range2 motion; _AttackConfuse repeats the same
					// choice.
					if (f_weaponInfo.type == Define.WeaponType.PECK)
						PlayMotion(MotionType.Range2Reverse, false);
					else
						PlayMotion(f_weaponInfo.motionType, false);
					if (!string.IsNullOrEmpty(f_weaponInfo.attackSoundName))
						sound.effect.PlayOneShot(f_weaponInfo.attackSoundName);
				}
				else if (!f_attackStarted)
				{
					string[] parameters = f_animPlayer.GetParameters();
					if (parameters != null)
					{
						for (int i = 0; i < parameters.Length; i++)
						{
							// Resetting the parameter consumes it, so the launch happens once per
							// attack.
							if (parameters[i] == PARAM_NAME_ATTACK_THROW)
							{
								f_attackStarted = true;
								f_animPlayer.ResetParameter(parameters[i]);
								f_weaponSprite.Show();
								f_weaponSprite.ResetPosition();
								f_weaponSprite.SetPosition(0.0f, 0.0f, -1.0f);
								// Parabola shots get an initial velocity; straight shots move over
								// distanceX / shotSpeed frames, truncated to int: 600 / 25 gives
								// 24 frames.
								if (f_trajectoryType == Define.TrajectoryType.PARABOLA)
									f_weaponSprite.Shot(new Vector3(-f_info.weaponDistanceX, f_info.weaponDistanceY, 0.0f));
								else
									f_weaponSprite.MovePosition(f_info.weaponDistanceX, f_info.weaponDistanceY, -1.0f, (int)(f_info.weaponDistanceX / f_weaponInfo.shotSpeed));
								f_effectSprites[0].Show();
								f_effectSprites[0].PlayAnimation("Open");
							}
						}
					}
				}

				if (f_attackStarted)
				{
					MoveStageCamera(GetPositionOfWeapon(), Work.game.GetStage().GetMagnification());
					if (f_weaponSprite.IsShot())
					{
						Collider hitCollider = f_weaponSprite.GetHitCollider();
						if (hitCollider != null)
						{
							// A player object gets the weapon passed to its own CollisionEvent,
							// which handles the damage; any other collider only gets a forced
							// effect drawn.
							if (hitCollider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME))
							{
								CollisionEvent collisionEvent = hitCollider.gameObject.GetComponent<CollisionEvent>();
								if (collisionEvent != null)
									collisionEvent.CollideObject(f_weaponSprite.GetGameObject());
							}
							else if (f_info.weaponProperty == Define.WeaponProperty.ATTACK && f_weaponInfo.damageEffectForced)
							{
								Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
								Vector3 position = f_weaponSprite.GetPosition();
								RaycastHit hit;
								// A ray from the weapon toward the hit object's centre finds a
								// surface point. The infinity sentinel left in place means no
								// point was found, and then no effect or sound is played.
								if (Physics.Raycast(position, hitCollider.gameObject.transform.position - position, out hit))
									point.Set(hit.point.x, hit.point.y);
								if (point.x != Mathf.Infinity)
								{
									// ダメージエフェクト表示
									AddDamageEffect(point, (Define.WeaponType)(-1), f_weaponSprite);
									if (!string.IsNullOrEmpty(f_weaponInfo.friendDamageSoundName))
										sound.effect.PlayOneShot(f_weaponInfo.friendDamageSoundName);
								}
							}
						}
					}
					else
					{
						// First frame after the shot ends: the weapon is reattached to the body,
						// and if it hit nothing the counter jumps straight to the end of the wait.
						if (f_collideElapsedTime == 0)
						{
							f_weaponSprite.SetParentGameObject(f_sprite.gameObject);
							if (f_weaponSprite.GetHitCollider() == null)
								f_collideElapsedTime = SHOT_TIME_FINISH_WAIT;
						}
						// After SHOT_TIME_FINISH_WAIT frames, or at once when the weapon has no
						// collide sprite, the weapon goes back under null_throw hidden and the
						// enemy idles.
						if (f_collideElapsedTime++ > SHOT_TIME_FINISH_WAIT || (f_weaponInfo != null && string.IsNullOrEmpty(f_weaponInfo.collideSpriteName)))
						{
							f_weaponSprite.SetParentGameObject(f_sprite.GetGameObject("null_throw"));
							f_weaponSprite.SetPosition(0.0f, 0.0f, 0.0f);
							f_weaponSprite.Hide();
							ResetCountDown();
							Idle();
							f_effectSprites[0].SetAlpha(1.0f);
							f_effectSprites[0].Hide();
						}
					}
				}
				break;
			}
			// Strikes in place when a player is already in reach; otherwise moves the inner object
			// down to the ground, strikes there, and climbs back up.
			case Define.WeaponType.PROMINENCE: {
				if (GetPhaseTime() == 0)
				{
					bool hit = false;
					Vector3 position = GetPosition();
					// Three rows of ray pairs at heights y, y + h/2 and y + h: each row casts left
					// over one width from the right edge (x + w/2), then right over one width from
					// x - w/2.
					position.x += f_info.colliderWidth * 0.5f;
					for (int i = 0; i < 3; i++)
					{
						RaycastHit[] hits = Physics.RaycastAll(
							position,
							Vector3.left,
							f_info.colliderWidth);
						for (int j = 0; j < hits.Length; j++)
						{
							if (DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
								hit = true;
						}
						position.x -= f_info.colliderWidth;
						hits = Physics.RaycastAll(
							position,
							Vector3.right,
							f_info.colliderWidth);
						for (int j = 0; j < hits.Length; j++)
						{
							if (DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
								hit = true;
						}
						position.x += f_info.colliderWidth;
						position.y += f_info.colliderHeight * 0.5f;
					}

					if (hit)
					{
						f_attackStep = 1;
						PlayMotion(f_weaponInfo.motionType, false);
					}
					else
					{
						f_attackStep = 2;
						f_attackCancelled = false;
						// Looks for the highest ground hit on a ray cast down from 100 units left
						// of the enemy; when none is found, 300 below the sprite is used.
						float characterY = -Mathf.Infinity;
						position = GetPosition();
						position.x -= 100.0f;
						RaycastHit[] hits = Physics.RaycastAll(
							position,
							Vector3.down,
							1000.0f);
						if (hits != null)
						{
							for (int i = 0; i < hits.Length; i++)
							{
								if (hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME))
								{
									if (characterY < hits[i].point.y)
										characterY = hits[i].point.y;
								}
							}
						}
						if (characterY == -Mathf.Infinity)
							characterY = f_sprite.transform.position.y - 300.0f;
						float distanceY = characterY + f_halfCollideSize.y - f_sprite.transform.position.y;
						// Move time is |distance| / 25 frames clamped to 3..8: -180 gives 7, -50
						// gives 2 raised to 3, and -400 gives 16 cut to 8.
						int time = (int)(Mathf.Abs(distanceY) / 25.0f);
						if (time < 3)
							time = 3;
						else if (time > 8)
							time = 8;
						f_sprite.MovePosition(100.0f, distanceY, 0.0f, time,
							Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0,
							f_prefabName);
					}
				}
				else if (f_attackStep == 2)
				{
					if (!f_sprite.IsPositionMoving(f_prefabName))
					{
						// A damage effect during the descent cancelled the attack, so the enemy
						// returns without striking; this return uses divisor 20 instead of 25.
						if (f_attackCancelled)
						{
							f_attackStep = 0;
							int time = (int)(Mathf.Abs(f_sprite.GetPosition(f_prefabName).y) / 20.0f);
							if (time < 3)
								time = 3;
							else if (time > 8)
								time = 8;
							f_sprite.MovePosition(0.0f, 0.0f, 0.0f, time,
								Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0,
								f_prefabName);
						}
						else
						{
							f_attackStep = 1;
							PlayMotion(f_weaponInfo.motionType, false);
							bool hit = false;
							// After the descent the reach is doubled to two collider widths per
							// ray.
							float characterWidth = f_info.colliderWidth * 2.0f;
							Vector3 position = GetPosition();
							position.x += f_info.colliderWidth * 0.5f;
							for (int i = 0; i < 3; i++)
							{
								RaycastHit[] hits = Physics.RaycastAll(
									position,
									Vector3.left,
									characterWidth);
								for (int j = 0; j < hits.Length; j++)
								{
									if (DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
										hit = true;
								}
								position.x -= characterWidth;
								hits = Physics.RaycastAll(
									position,
									Vector3.right,
									characterWidth);
								for (int j = 0; j < hits.Length; j++)
								{
									if (DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
										hit = true;
								}
								position.x += characterWidth;
								position.y += f_info.colliderHeight * 0.5f;
							}
							if (hit)
							{
								if (!string.IsNullOrEmpty(f_weaponInfo.attackSoundName))
									sound.effect.PlayOneShot(f_weaponInfo.attackSoundName);
							}
							else if (!string.IsNullOrEmpty(f_info.missSoundName))
								sound.effect.PlayOneShot(f_info.missSoundName);
						}
					}
				}
				else if (f_attackStep == 1)
				{
					if (!IsMotioning(f_weaponInfo.motionType))
					{
						f_attackStep = 0;
						int time = (int)(Mathf.Abs(f_sprite.GetPosition(f_prefabName).y) / 25.0f);
						if (time < 3)
							time = 3;
						else if (time > 8)
							time = 8;
						f_sprite.MovePosition(0.0f, 0.0f, 0.0f, time,
							Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, 0,
							f_prefabName);
					}
				}
				else if (f_attackStep == 0)
				{
					// Idles once the return move has finished.
					if (!f_sprite.IsPositionMoving(f_prefabName))
					{
						ResetCountDown();
						Idle();
					}
				}
				break;
			}
			// Bomb: jump at frame 0, blast at frame 20 along two rays three widths long, one
			// rightward from 1.5 widths left and one leftward from 1.5 widths right; the list
			// keeps an object hit by the first ray from being damaged again by the second.
			case Define.WeaponType.BOMB: {
				if (GetPhaseTime() == 0)
				{
					PlayMotion(f_weaponInfo.motionType, false);
					sound.effect.PlayOneShot(Constant.SE_JUMP);
				}
				else if (GetPhaseTime() == 20)
				{
					List<GameObject> hitObjects = new List<GameObject>();
					Vector3 position = GetPosition();
					position.x -= f_info.colliderWidth * 1.5f;
					position.y += 10.0f;
					RaycastHit[] hits = Physics.RaycastAll(
						position,
						Vector3.right,
						f_info.colliderWidth * 3.0f);
					for (int j = 0; j < hits.Length; j++)
					{
						if (DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
							hitObjects.Add(hits[j].collider.gameObject);
					}
					position.x += f_info.colliderWidth * 3.0f;
					hits = Physics.RaycastAll(
						position,
						Vector3.left,
						f_info.colliderWidth * 3.0f);
					for (int j = 0; j < hits.Length; j++)
					{
						if (!hitObjects.Contains(hits[j].collider.gameObject) && DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
							hitObjects.Add(hits[j].collider.gameObject);
					}
				}
				else if (GetPhaseTime() > 20)
				{
					if (!IsMotioning(f_weaponInfo.motionType))
					{
						ResetCountDown();
						Idle();
					}
				}
				break;
			}
			// Melee: a single strike at frame 0 using double-width ray pairs, damaging each object
			// at most once; the attack ends when the motion stops.
			default: {
				if (GetPhaseTime() == 0)
				{
					PlayMotion(f_weaponInfo.motionType, false);
					bool hit = false;
					float characterWidth = f_info.colliderWidth * 2.0f;
					List<GameObject> hitObjects = new List<GameObject>();
					Vector3 position = GetPosition();
					position.x += f_info.colliderWidth * 0.5f;
					for (int i = 0; i < 3; i++)
					{
						RaycastHit[] hits = Physics.RaycastAll(
							position,
							Vector3.left,
							characterWidth);
						for (int j = 0; j < hits.Length; j++)
						{
							if (!hitObjects.Contains(hits[j].collider.gameObject) && DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
							{
								hitObjects.Add(hits[j].collider.gameObject);
								hit = true;
							}
						}
						position.x -= characterWidth;
						hits = Physics.RaycastAll(
							position,
							Vector3.right,
							characterWidth);
						for (int j = 0; j < hits.Length; j++)
						{
							if (!hitObjects.Contains(hits[j].collider.gameObject) && DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
							{
								hitObjects.Add(hits[j].collider.gameObject);
								hit = true;
							}
						}
						position.x += characterWidth;
						position.y += f_info.colliderHeight * 0.5f;
					}

					// Kick and punch skip the hit and miss sounds here; their sound comes from
					// PlayMotionSound, called every frame below.
					if (f_weaponInfo.type != Define.WeaponType.KICK && f_weaponInfo.type != Define.WeaponType.PUNCH)
					{
						if (hit)
						{
							if (!string.IsNullOrEmpty(f_weaponInfo.attackSoundName))
								sound.effect.PlayOneShot(f_weaponInfo.attackSoundName);
						}
						else if (!string.IsNullOrEmpty(f_info.missSoundName))
							sound.effect.PlayOneShot(f_info.missSoundName);
					}

					// When reached from the MILITARY or TORNADO skill the phase is PHASE_SKILL, so
					// the punch and kick effect is not shown there.
					if (GetPhase() == PHASE_ATTACK)
					{
						if (f_weaponInfo.type == Define.WeaponType.PUNCH || f_weaponInfo.type == Define.WeaponType.KICK)
						{
							f_effectSprites[0].Show();
							f_effectSprites[0].PlayAnimation("Open");
						}
					}
				}
				else if (!IsMotioning(f_weaponInfo.motionType))
				{
					f_effectSprites[0].SetAlpha(1.0f);
					f_effectSprites[0].Hide();
					ResetCountDown();
					Idle();
				}
				if (f_weaponInfo.type == Define.WeaponType.KICK || f_weaponInfo.type == Define.WeaponType.PUNCH)
					PlayMotionSound();
				break;
			}
			}
			// Keeps the shadow horizontally under the transformed object.
			if (f_transformObject != null)
				f_shadowSprite.SetPosition(f_transformObject.transform.localPosition.x, 0.0f, 0.0f);
		}

		/// <summary>
		/// Frame 0 handles the defeat once: sound, effect, at most one item drop, and in countdown
		/// mode the start of the flight. Later frames finish the flight or the base fall.
		/// </summary>
		protected override void _Defeat()
		{
			if (GetPhaseTime() == 0)
			{
				DisableHitPointGauge();
				// A repeated defeat skips everything and idles with the enemy hidden.
				if (f_defeated)
				{
					Hide();
					f_effectSprites[1].Hide();
					Idle();
					return;
				}
				f_defeated = true;
				if (!f_defeatSEPlayed)
				{
					f_defeatSEPlayed = true;
					sound.effect.PlayOneShot("Sounds/se/" + f_info.faintSoundName);
				}

				// 倒した際のエフェクト
				if (f_info.attackPoint > 0 && !IsIdle())
				{
					// Shown only for enemies that can attack and are not idle at the moment of
					// defeat.
					f_effectSprites[1].Show();
					f_effectSprites[1].SetPosition(GetPosition().x, GetPosition().y, GetPosition().z - 2.0f);
					f_effectSprites[1].PlayAnimation("Open");
				}

				// Rolls each drop in order out of 10000; the first success ends the loop, so one
				// defeat gives at most one drop. Boosts are percentages: a base of 500 with a
				// ticket rate of 20 becomes 600, a 6% chance.
				int successDropItems = f_info.dropItemIDs.Length;
				for (int i = 0; i < successDropItems; i++)
				{
					if (f_info.dropItemIDs[i] > 0 && Work.game.CanDropItem(f_ID, f_info.dropItemTypes[i], f_info.dropItemIDs[i]))
					{
						int result = Random.Range(0, 10000);
						int probability = f_info.dropItemProbabilities[i];
						if (f_info.dropItemTypes[i] == Define.REWARD_TYPE_ITEM)
						{
							ItemInfo item = Data.GetItemInfo(f_info.dropItemIDs[i]);
							if (item != null && item.ability == Define.ItemAbility.RECORD_TICKET)
								probability = (int)(probability + (probability * (GetTicketDropRate() / 100.0f)));
						}
						else if (f_info.dropItemTypes[i] == Define.REWARD_TYPE_CHARACTER)
							probability = (int)(probability + (probability * (GetCharacterDropRate() / 100.0f)));

						if (result < probability)
						{
							int amount = f_info.numDropItems[i];
							if (f_info.dropItemTypes[i] == Define.REWARD_TYPE_CHARACTER)
							{
								ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(f_info.dropItemIDs[i]);
								CharacterInfo charaInfo = Data.GetCharacterInfo(f_info.dropItemIDs[i]);
								if (charaStatus != null && charaInfo != null)
								{
									// The top level for this rarity is the last cap before the
									// first zero entry. If the owned character's current cap
									// already reaches it, this drop is skipped and the next one is
									// tried.
									List<LevelUpCapInfo> list = Data.GetCharacterLevelupCapInfoList();
									int maxlevel = 0;
									for (int j = 0; j < list.Count; j++)
									{
										if (list[j].maxlevels[(int)charaInfo.rarity] == 0)
											break;
										maxlevel = list[j].maxlevels[(int)charaInfo.rarity];
									}
									if (maxlevel <= Data.GetCharacterLevelupCapInfo(charaStatus.levelcap).maxlevels[(int)charaInfo.rarity])
										continue;
								}
							}
							else if (f_info.dropItemTypes[i] == Define.REWARD_TYPE_COIN && Work.game.GetCoinMagnification() > 0)
								amount += (int)Mathf.Floor(amount * (Work.game.GetCoinMagnification() / 100.0f));
							else if (f_info.dropItemTypes[i] == Define.REWARD_TYPE_ITEM && GetIncreaseTicketNumber() > 0)
							{
								ItemInfo item = Data.GetItemInfo(f_info.dropItemIDs[i]);
								if (item != null && item.ability == Define.ItemAbility.RECORD_TICKET)
									amount += GetIncreaseTicketNumber();
							}

							sound.effect.PlayOneShot(Constant.SE_ITEMDROP);
							Work.game.AddDropItem(f_ID, (Define.RewardType)f_info.dropItemTypes[i], (Define.TreasureBoxType)f_info.treasureBoxTypes[i], f_info.dropItemIDs[i], amount);
							if (f_dropItemSprite == null)
								f_dropItemSprite = graphic.AddSprite(typeof(DropItemSprite)) as DropItemSprite;
							f_dropItemSprite.Play((Define.RewardType)f_info.dropItemTypes[i], (Define.TreasureBoxType)f_info.treasureBoxTypes[i], GetPosition().x, GetPosition().y, GetPosition().z - 1.0f);

							break;
						}
					}
				}

				if (Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN)
				{
					// Flight lasts 8..15 frames, since the upper bound is excluded. The body tilts
					// against the flight direction, and physics is turned off so only the scripted
					// move applies.
					f_defeatTime = Random.Range(8, 16);
					PlayMotion(MotionType.Damage1, false);
					DisablePhysics();
					EnableCollider();
					SetTrigger();
					if (f_flyVector.magnitude > 0.0f)
						f_sprite.SetRotation(0.0f, 0.0f, ((f_flyVector.x >= 0.0f) ? -1 : 1) * DEFEAT_ROTATION);
					f_shadowSprite.Hide();
					MovePosition(f_sprite.GetPosition() + f_flyVector,
						f_defeatTime, Mathf.InterpolationMode.Sub);
					// Phase time 1 keeps the frame-0 block from running again next frame.
					SetPhaseTime(1);
				}
			}
			else if (Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN)
			{
				// One frame before landing the landing effect plays, the body hides on landing,
				// and the enemy idles once its drop animation is done.
				if (GetPhaseTime() == f_defeatTime - 1)
				{
					f_effectSprites[2].Show();
					f_effectSprites[2].SetPosition(GetPosition().x, GetPosition().y, LAYER_DAMAGE_EFFECT);
					f_effectSprites[2].PlayAnimation("Open");
				}
				else if (GetPhaseTime() == f_defeatTime)
				{
					f_sprite.SetRotation(0.0f, 0.0f, 0.0f);
					Hide();
				}
				else if (GetPhaseTime() > f_defeatTime)
				{
					if (f_dropItemSprite == null || !f_dropItemSprite.IsPlaying())
					{
						f_effectSprites[1].Hide();
						ResetCountDown();
						Idle();
					}
				}
			}

			// Other modes use the base fall. Once the fall angle reaches 90, the enemy hides and
			// idles after its drop has played.
			if (Work.game.GetClearType() != Define.GameClearType.ATTACK_COUNT_DOWN)
			{
				base._Defeat();
				if (GetPhaseTime() == 0)
					SetPhaseTime(1);

				if (f_defeatAngle >= 90.0f)
				{
					// If the base moved the phase to attack-wait, it is forced back into faint at
					// time 1 so the fall is finished here.
					if (GetPhase() == PHASE_ATTACK_WAIT)
					{
						SetPhase(PHASE_FAINT);
						SetPhaseTime(1);
					}
					else if (f_dropItemSprite == null || !f_dropItemSprite.IsPlaying())
					{
						Hide();
						f_effectSprites[1].Hide();
						Idle();
					}
				}
			}
		}

		/// <summary>
		/// Frame 0 hides the item menu and every HP gauge and plays the cutin. When it ends, the
		/// cutin assets are released, the gauges restored, and the skill phase entered.
		/// </summary>
		protected override void _Cutin()
		{
			if (GetPhaseTime() == 0)
			{
				Work.game.GetGameMenu().HideItem();
				f_lastActiveSkillTurn.value = Work.game.GetNumOfTotalTurn();
				GameCharacter[] gameCharacters = Work.game.GetCharacters();
				List<Enemy> gameEnemies = Work.game.GetEnemies();
				for (int i = 0; i < gameCharacters.Length; i++)
					gameCharacters[i].DisableHitPointGauge();
				for (int i = 0; i < gameEnemies.Count; i++)
					gameEnemies[i].DisableHitPointGauge();
				f_skillCutin.Play(SkillCutin.Mode.ActiveSkill, SkillCutin.OffenseType.Enemy, this);
			}
			else if (!f_skillCutin.IsPlaying())
			{
				resource.UnloadRsTexture("Textures/" + f_info.cutinFilePath);
				resource.UnloadRsPrefab("MenuPrefabs/game/game_cutin_enemy1");
				Work.game.GetGameMenu().ShowItem();

				GameCharacter[] gameCharacters = Work.game.GetCharacters();
				List<Enemy> gameEnemies = Work.game.GetEnemies();
				for (int i = 0; i < gameCharacters.Length; i++)
					gameCharacters[i].EnableHitPointGauge();
				for (int i = 0; i < gameEnemies.Count; i++)
					gameEnemies[i].EnableHitPointGauge();

				SetPhase(PHASE_SKILL);
			}
		}

		/// <summary>
		/// Each skill branch ends by closing the speed lines, resetting the countdown and calling
		/// Idle; the block after the switch then releases the skill's preloaded prefabs.
		/// </summary>
		protected override void _Skill()
		{
			if (GetPhaseTime() == 0)
			{
				f_lastActiveSkillTurn.value = Work.game.GetNumOfTotalTurn();
				f_numActiveSkill.value++;
				f_speedLineSprite.Open();
			}

			switch (f_info.activeSkill)
			{
			// Adds activeSkillParam hit points to each non-fainted enemy, this one included,
			// capped at the maximum by the AddHitPoint override, with one effect per enemy
			// reached.
			case Define.ActiveSkill.DEFENSE_DOWN:
			{
				if (GetPhaseTime() == 0)
					PlayMotion(MotionType.Squat, true);
				else if (GetPhaseTime() == 15)
				{
					PlayMotion(MotionType.JumpBegin, true);
					List<Enemy> gameCharacters = Work.game.GetEnemies();
					int numOfEffects = 0;
					for (int i = 0; i < gameCharacters.Count; i++)
					{
						if (!gameCharacters[i].IsFainted())
						{
							gameCharacters[i].AddHitPoint(f_info.activeSkillParam);
							numOfEffects++;
						}
					}
					if (f_info.activeSkillEffectNumber != 0)
					{
						ActiveSkillInfo skillInfo = Data.GetActiveSkillInfo(f_info.activeSkill);
						f_skillEffectSprites = new AnimationSprite[numOfEffects];
						int effectIndex = 0;
						for (int i = 0; i < gameCharacters.Count; i++)
						{
							if (!gameCharacters[i].IsFainted())
							{
								Vector3 characterPosition = gameCharacters[i].GetPosition();
								f_skillEffectSprites[effectIndex] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
								SetSkillEffectSprite(effectIndex, skillInfo, f_info.activeSkillEffectNumber, f_info.bodyType);
								f_skillEffectSprites[effectIndex].SetPosition(characterPosition.x, characterPosition.y, LAYER_SKILL_EFFECT);
								effectIndex++;
							}
						}
					}
				}
				else if (f_info.activeSkillEffectNumber != 0 && GetPhaseTime() > 15 || f_info.activeSkillEffectNumber == 0 && GetPhaseTime() > 30)
				{
					for (int i = 0; i < f_skillEffectSprites.Length; i++)
					{
						if (f_skillEffectSprites[i].IsAnimating())
							return;
					}
					DeleteSkillEffectSprite();
					f_speedLineSprite.Close();
					ResetCountDown();
					Idle();
				}
				break;
			}
			// Revives the first fainted enemy whose ID equals activeSkillParam and pans the camera
			// to it; the skill ends after frame 65.
			case Define.ActiveSkill.REVIVE:
			{
				if (GetPhaseTime() == 0)
					PlayMotion(MotionType.Squat, true);
				else if (GetPhaseTime() == 15)
				{
					PlayMotion(MotionType.JumpBegin, true);
					List<Enemy> gameEnemies = Work.game.GetEnemies();
					for (int i = 0; i < gameEnemies.Count; i++)
					{
						if (gameEnemies[i].IsFainted() && gameEnemies[i].GetID() == f_info.activeSkillParam)
						{
							gameEnemies[i].Recovery();
							MoveStageCamera(gameEnemies[i].GetPosition(), 1.0f, 5);
							break;
						}
					}
				}
				else if (GetPhaseTime() > 60 + 5)
				{
					f_speedLineSprite.Close();
					ResetCountDown();
					Idle();
				}
				break;
			}
			// Fires activeSkillParam copies of the weapon when the throw parameter appears, or at
			// once for non-normal attack types, then tracks them until every shot has ended.
			case Define.ActiveSkill.PIERCE:
			case Define.ActiveSkill.ULTIMATE_BULLET1:
			case Define.ActiveSkill.BULLET_RAIN:
			{
				if (GetPhaseTime() == 0)
				{
					f_attackStarted = false;
					f_lastCameraPosition.Set(Mathf.Infinity, Mathf.Infinity, 0.0f);
					if (f_attackType == Define.AttackType.NORMAL)
						PlayMotion(f_weaponInfo.motionType, false);
					else
						PlayMotion(MotionType.JumpBegin, true);
				}

				if (!f_attackStarted)
				{
					bool throwing = false;
					if (f_attackType == Define.AttackType.NORMAL)
					{
						string[] parameters = f_animPlayer.GetParameters();
						if (parameters != null)
						{
							for (int i = 0; i < parameters.Length; i++)
							{
								if (parameters[i] == PARAM_NAME_ATTACK_THROW)
								{
									throwing = true;
									f_animPlayer.ResetParameter(parameters[i]);
									break;
								}
							}
						}
					}
					else
						throwing = true;
					if (throwing)
					{
						f_attackStarted = true;
						sound.effect.PlayOneShot(Constant.SE_THROW);
						f_skillWeaponSprites = new GameWeaponSprite[f_info.activeSkillParam];
						string path = "AnimPrefabs/" + f_weaponInfo.gameFilePath;
						Vector3 throwVector = new Vector3(SKILL_THROWING_POWER, SKILL_THROWING_POWER, 0.0f);
						GameObject nullGameObject = f_sprite.GetGameObject("null_throw");
						for (int i = 0; i < f_skillWeaponSprites.Length; i++)
						{
							f_skillWeaponSprites[i] = graphic.AddSprite(typeof(GameWeaponSprite), this) as GameWeaponSprite;
							f_skillWeaponSprites[i].SetData(path);
							f_skillWeaponSprites[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
							f_skillWeaponSprites[i].SetProperty(f_info.weaponProperty);
							f_skillWeaponSprites[i].SetCheckPrefixName(GameCharacter.PREFIX_NAME);
							f_skillWeaponSprites[i].SetType(f_info.weaponType);
							if (f_attackType == Define.AttackType.WAIT)
							{
								f_skillWeaponSprites[i].SetParentGameObject(f_sprite.gameObject);
								f_skillWeaponSprites[i].SetPosition(nullGameObject.transform.position - f_sprite.gameObject.transform.position);
							}
							else
							{
								f_skillWeaponSprites[i].SetParentGameObject(nullGameObject);
								f_skillWeaponSprites[i].SetPosition(0.0f, 0.0f, 0.0f);
							}
							f_skillWeaponSprites[i].SetScale(1.0f, 1.0f, 1.0f);
							GameObject weaponGameObject = f_skillWeaponSprites[i].GetGameObject(path);
							// Each copy gets its own name under this enemy's prefix so it can be
							// told apart from the main weapon.
							weaponGameObject.name = PREFIX_NAME + "weapon_skill_" + i;
							weaponGameObject.collider.isTrigger = true;
							weaponGameObject.rigidbody.isKinematic = true;
							if (f_info.activeSkill == Define.ActiveSkill.ULTIMATE_BULLET1)
							{
								if (f_trajectoryType == Define.TrajectoryType.PARABOLA)
									f_skillWeaponSprites[i].Shot(throwVector, i * 10);
								else
								{
									f_skillWeaponSprites[i].SetRotation(0.0f, 0.0f, 0.0f);
									f_skillWeaponSprites[i].MovePosition(SKILL_THROWING_DISTANCE, 0, -1.0f, (int)(SKILL_THROWING_DISTANCE / f_weaponInfo.shotSpeed),
										Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None, i * 10);
								}
							}
							else if (f_trajectoryType == Define.TrajectoryType.PARABOLA)
								f_skillWeaponSprites[i].Shot(new Vector3(400.0f + (i * 100.0f), 400.0f + (i * 100.0f), 0.0f));
							else
							{
								// Integer division pairs the shots: i = 0..4 gives 0, 30, 30, 60,
								// 60. The sign alternates by parity and is flipped for
								// BULLET_RAIN; angles above 90 become 0.
								float angle = 30 * ((i + 1) / 2);
								if (f_info.activeSkill == Define.ActiveSkill.BULLET_RAIN)
									angle *= i % 2 == 0 ? 1 : -1;
								else
									angle *= i % 2 == 0 ? -1 : 1;
								if (angle > 90.0f)
									angle = 0.0f;
								float distanceX = Mathf.Cos(angle) * SKILL_THROWING_DISTANCE;
								float distanceY = Mathf.Sin(angle) * SKILL_THROWING_DISTANCE;
								f_skillWeaponSprites[i].SetRotation(0.0f, 0.0f, angle);
								f_skillWeaponSprites[i].MovePosition(distanceX, distanceY, -1.0f, (int)(SKILL_THROWING_DISTANCE / f_weaponInfo.shotSpeed));
							}
						}
					}
				}
				else
				{
					// The camera follows the highest shown weapon. The infinite start value makes
					// the first frame focus, after which it refocuses only when that point has
					// moved left.
					Vector3 position = new Vector3(-Mathf.Infinity, -Mathf.Infinity, 0.0f);
					for (int i = 0; i < f_skillWeaponSprites.Length; i++)
					{
						if (f_skillWeaponSprites[i].IsShown())
						{
							if (position.y < f_skillWeaponSprites[i].transform.position.y)
								position = f_skillWeaponSprites[i].transform.position;
						}
					}
					if (position.x == -Mathf.Infinity)
						position = GetPosition();
					if (f_lastCameraPosition.x > position.x)
					{
						f_lastCameraPosition = position;
						FocusStageCamera(position);
					}
					// Shots that have ended are hidden and counted; when all of them have ended,
					// the sprites are removed and the enemy idles.
					int hideCount = 0;
					for (int i = 0; i < f_skillWeaponSprites.Length; i++)
					{
						if (f_skillWeaponSprites[i].IsShot())
						{
							Collider hitCollider = f_skillWeaponSprites[i].GetHitCollider();
							if (hitCollider != null)
							{
								if (hitCollider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME))
								{
									CollisionEvent collisionEvent = hitCollider.gameObject.GetComponent<CollisionEvent>();
									if (collisionEvent != null)
										collisionEvent.CollideObject(f_skillWeaponSprites[i].GetGameObject());
								}
								else if (f_info.weaponProperty == Define.WeaponProperty.ATTACK && f_weaponInfo.damageEffectForced)
								{
									Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
									Vector3 p = f_skillWeaponSprites[i].GetPosition();
									RaycastHit hit;
									if (Physics.Raycast(p, hitCollider.gameObject.transform.position - p, out hit))
										point.Set(hit.point.x, hit.point.y);
									if (point.x != Mathf.Infinity)
									{
										// ダメージエフェクト表示
										AddDamageEffect(point, (Define.WeaponType)(-1), f_skillWeaponSprites[i]);
										if (!string.IsNullOrEmpty(f_weaponInfo.friendDamageSoundName))
											sound.effect.PlayOneShot(f_weaponInfo.friendDamageSoundName);
									}
								}
							}
						}
						else
						{
							hideCount++;
							f_skillWeaponSprites[i].Hide();
						}
					}
					if (hideCount == f_skillWeaponSprites.Length)
					{
						ResetCountDown();
						f_speedLineSprite.Close();
						foreach (GameWeaponSprite weaponSprite in f_skillWeaponSprites)
							graphic.RemoveSprite(weaponSprite);
						f_effectSprites[0].SetAlpha(1.0f);
						f_effectSprites[0].Hide();
						Idle();
					}
				}
				break;
			}
			// Runs the normal attack inside the skill phase with camera scaling frozen;
			// GetNumOfSkillAttack returns activeSkillParam in this phase, so each hit lands that
			// many times.
			case Define.ActiveSkill.MILITARY:
			case Define.ActiveSkill.TORNADO:
			{
				if (GetPhaseTime() == 0)
				{
					if (f_info.activeSkillEffectNumber != 0)
					{
						ActiveSkillInfo skillInfo = Data.GetActiveSkillInfo(f_info.activeSkill);
						f_skillEffectSprites = new AnimationSprite[1];
						f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
						SetSkillEffectSprite(0, skillInfo, f_info.activeSkillEffectNumber, f_info.bodyType);
						f_skillEffectSprites[0].SetParentGameObject(f_rigidbody.gameObject);
						f_skillEffectSprites[0].SetScale(1.0f, 1.0f, 1.0f);
						f_skillEffectSprites[0].SetPosition((f_info.activeSkill == Define.ActiveSkill.TORNADO) ?  0.0f : 240.0f, 0.0f, LAYER_SKILL_EFFECT);
					}
					f_attackEnded = false;
					MoveStageCamera(GetPosition(), Work.game.GetStage().GetSaveMagnification(), 0, Mathf.InterpolationMode.Linear);
					Work.game.GetStage().SaveCamera();
					Work.game.GetStage().SetIgnoreMoveScale();
					FocusStageCamera(GetPosition(), 0, 1.0f, false);
				}

				// When the embedded attack reaches idle, the saved camera is restored and the
				// phase is set to PHASE_SKILL again to wait for the effect.
				if (!f_attackEnded)
				{
					_Attack();
					if (IsIdle())
					{
						f_attackEnded = true;
						Work.game.GetStage().ReturnCamera(0, Mathf.InterpolationMode.Linear);
						Work.game.GetStage().ResetIgnoreMoveScale();
						FocusStageCamera(GetPosition());
						SetPhase(PHASE_SKILL);
					}
				}

				if (f_attackEnded && !f_skillEffectSprites[0].IsAnimating())
				{
					DeleteSkillEffectSprite();
					f_speedLineSprite.Close();
					ResetCountDown();
					Idle();
				}
				break;
			}
			// One strike at frame 0 with three leftward rays three widths long, rising by half the
			// collide height per row; the skill ends when both the motion and the effect have
			// stopped.
			case Define.ActiveSkill.IMPACT:
			{
				if (GetPhaseTime() == 0)
				{
					PlayMotion(f_weaponInfo.motionType, false);
					f_skillEffectSprites = new AnimationSprite[1];
					f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
					SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_info.activeSkill), f_info.activeSkillEffectNumber, f_info.bodyType);
					Vector3 pos = GetPosition();
					f_skillEffectSprites[0].SetPosition(pos.x, pos.y, pos.z - 1.0f);
					Work.game.GetStage().SaveCamera();
					Work.game.GetStage().SetIgnoreMoveScale();
					FocusStageCamera(GetPosition(), 0, 1.0f, false);

					List<GameObject> hitObjects = new List<GameObject>();
					Vector3 position = GetPosition();
					position.x += f_info.colliderWidth * 0.5f;
					for (int i = 0; i < 3; i++)
					{
						RaycastHit[] hits = Physics.RaycastAll(
							position,
							Vector3.left,
							f_info.colliderWidth * 3.0f);
						for (int j = 0; j < hits.Length; j++)
						{
							if (!hitObjects.Contains(hits[j].collider.gameObject) && DamageObject(hits[j].collider.gameObject, f_rigidbody.gameObject))
								hitObjects.Add(hits[j].collider.gameObject);
						}
						position.y += f_halfCollideSize.y;
					}
				}
				else if (!IsMotioning(f_weaponInfo.motionType) && !f_skillEffectSprites[0].IsAnimating())
				{
					f_speedLineSprite.Close();
					Work.game.GetStage().ReturnCamera(0, Mathf.InterpolationMode.Linear);
					Work.game.GetStage().ResetIgnoreMoveScale();
					FocusStageCamera(GetPosition());
					DeleteSkillEffectSprite();
					f_effectSprites[0].SetAlpha(1.0f);
					f_effectSprites[0].Hide();
					ResetCountDown();
					Idle();
				}
				break;
			}
			// When the throw parameter appears, draws five effects on a circle of radius 150
			// centred 300 left and 200 up, then damages along five leftward rays of 400, starting
			// 100 left and 400 up and stepping down by 100, without per-hit effects.
			case Define.ActiveSkill.SONIC_REAVER1: {
				if (GetPhaseTime() == 0)
				{
					f_attackStarted = false;
					PlayMotion(f_weaponInfo.motionType, false);
				}
				else if (!f_attackStarted)
				{
					if (!string.IsNullOrEmpty(f_weaponInfo.attackSoundName))
						sound.effect.PlayOneShot(f_weaponInfo.attackSoundName);
					string[] parameters = f_animPlayer.GetParameters();
					if (parameters != null)
					{
						for (int i = 0; i < parameters.Length; i++)
						{
							if (parameters[i] == PARAM_NAME_ATTACK_THROW)
							{
								f_attackStarted = true;
								Vector2 point = new Vector2();
								for (int j = 0; j < 5; j++)
								{
									float angle = 72 * j;
									Vector3 bodyPosition = f_rigidbody.transform.position;
									point.Set(bodyPosition.x - 300.0f + Mathf.Cos(angle) * 150.0f,
											  bodyPosition.y + 200.0f + Mathf.Sin(angle) * 150.0f);
									AddDamageEffect(point, (Define.WeaponType)(-1));
								}
								Vector3 damagePosition = GetPosition();
								damagePosition.x -= 100.0f;
								damagePosition.y += 400.0f;
								for (int j = 0; j < 5; j++)
								{
									RaycastHit[] hits = Physics.RaycastAll(
										damagePosition,
										Vector3.left,
										400.0f);
									for (int k = 0; k < hits.Length; k++)
										DamageObject(hits[k].collider.gameObject, f_weaponSprite.GetGameObject(), false);
									damagePosition.y -= 100.0f;
								}
							}
						}
					}
				}
				else if (f_damageEffects.Count == 0)
				{
					f_speedLineSprite.Close();
					ResetCountDown();
					Idle();
					f_effectSprites[0].SetAlpha(1.0f);
					f_effectSprites[0].Hide();
				}
				else
				{
					// Drops null and sprite-less entries, then exits each effect two frames after
					// its Open animation stops; the skill ends once the list is empty.
					f_damageEffects.RemoveAll(
						delegate(BaseCharacter.DamageEffectData e)
						{
							return e == null;
						}
					);
					f_damageEffects.RemoveAll(
						delegate(BaseCharacter.DamageEffectData e)
						{
							return e.animationSprite == null;
						}
					);
					foreach (BaseCharacter.DamageEffectData data in f_damageEffects)
					{
						if (!data.animationSprite.IsAnimating(Menu.ANIMATION_OPEN_HASH))
						{
							if (data.time++ > 1)
								data.animationSprite.Exit();
						}
					}
				}
				break;
			}
			// Hands over to the normal attack phase; GetSkillPower still returns the skill power
			// there because f_skillAttacked stays set.
			case Define.ActiveSkill.SONIC_REAVER2:
			{
				f_speedLineSprite.Close();
				SetPhase(PHASE_ATTACK);
				break;
			}
			// Zooms at frame 0, drops ten weapons along the top edge of the view at frame 6,
			// damages at frame 20, and ends after frame 70.
			case Define.ActiveSkill.GREASE:
			{
				if (GetPhaseTime() == 0)
					Work.game.GetStage().ZoomByCenterPinchPosition(GetPosition().x, 0, 1.0f, 5);
				else if (GetPhaseTime() == 6)
				{
					f_skillWeaponSprites = new GameWeaponSprite[10];
					UnityEngine.Camera cameraOfUnityEngine = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					Vector3 viewport = cameraOfUnityEngine.ViewportToWorldPoint(Vector2.up);
					// Spacing is the camera rect width split into ten, with an 80-unit offset
					// added to each slot.
					float interval = cameraOfUnityEngine.rect.width / 10;
					for (int i = 0; i < f_skillWeaponSprites.Length; i++)
					{
						f_skillWeaponSprites[i] = graphic.AddSprite(typeof(GameWeaponSprite), this) as GameWeaponSprite;
						f_skillWeaponSprites[i].SetData("AnimPrefabs/game_weapon/object_weapon20301011");
						f_skillWeaponSprites[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
						f_skillWeaponSprites[i].SetPosition(viewport.x + interval * i + 80.0f, viewport.y, -1.0f);
						f_skillWeaponSprites[i].SetProperty(f_info.weaponProperty);
						f_skillWeaponSprites[i].SetCheckPrefixName(PREFIX_NAME);
						f_skillWeaponSprites[i].SetType(f_info.weaponType);
						GameObject weaponGameObject = f_skillWeaponSprites[i].GetGameObject("AnimPrefabs/game_weapon/object_weapon20301011");
						weaponGameObject.rigidbody.velocity = Vector3.down * 100.0f;
					}
				}
				else if (GetPhaseTime() == 20)
				{
					for (int i = 0; i < f_skillWeaponSprites.Length; i++)
						f_skillWeaponSprites[i].Hide();
					UnityEngine.Camera cameraOfUnityEngine = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					GameCharacter[] gameCharacters = Work.game.GetCharacters();
					Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
					for (int i = 0; i < gameCharacters.Length; i++)
					{
						if (!gameCharacters[i].IsFainted() && gameCharacters[i].IsShot())
						{
							Vector3 p = cameraOfUnityEngine.WorldToViewportPoint(gameCharacters[i].GetPosition());
							// Viewport coordinates run from 0 to 1; the 0.1 margin also catches
							// characters just outside the screen.
							if (p.x > -0.1f && p.x < 1.1f && p.y > -0.1f && p.y < 1.1f)
							{
								if (gameCharacters[i].GetDamageInvalidCount() <= 0)
								{
									if (gameCharacters[i].CheckDamageInvalid())
										gameCharacters[i].SubDamageInvalidCount(f_skillWeaponSprites[i].gameObject);
									else
									{
										bool critically = false;
										gameCharacters[i].Damage(gameCharacters[i].CalcDamage(GetAttribute(), GetAttackPointOfDefault(),
												GetCriticalProbability(), GetSkillPower(), GetAttackPointMagnification(), ref critically,
												f_skillTargetTypeInfos), f_skillWeaponSprites[i].gameObject, gameCharacters[i].GetPosition(),
												gameCharacters[i].GetPosition(), critically, IsSkill(), ref point, GetDamageSoundName(critically));
									}
								}
								else
									gameCharacters[i].SubDamageInvalidCount(f_skillWeaponSprites[i].gameObject, true);
							}
						}
					}
					// Ten effects along the bottom of the view, randomly jittered, with every odd
					// one raised by 200.
					Vector3 shotPoint = cameraOfUnityEngine.ViewportToWorldPoint(Vector2.zero);
					float shootedInterval = cameraOfUnityEngine.rect.width / 10;
					for (int i = 0; i < 10; i++)
					{
						point.Set(shotPoint.x + shootedInterval * i + Random.Range(-30.0f, 30.0f) + 80.0f,
								-150 + (i % 2 == 0 ? 0 : 200) + Random.Range(-30.0f, 100.0f));
						AddDamageEffect(point, (Define.WeaponType)(-1));
					}
					if (!string.IsNullOrEmpty(f_weaponInfo.friendDamageSoundName))
						sound.effect.PlayOneShot(f_weaponInfo.friendDamageSoundName);
				}
				else if (GetPhaseTime() > 70)
				{
					f_speedLineSprite.Close();
					foreach (GameWeaponSprite weaponSprite in f_skillWeaponSprites)
						graphic.RemoveSprite(weaponSprite);
					ResetCountDown();
					Idle();
				}
				break;
			}
			// Spawns one clone per target chip at frame 15, then waits until every other enemy is
			// idle before finishing.
			case Define.ActiveSkill.CLONE:
			{
				if (GetPhaseTime() == 0)
					PlayMotion(MotionType.CommonNum, false);
				else if (GetPhaseTime() == 15)
				{
					f_skillEnemies.Clear();
					UnityEngine.Camera cameraOfUnityEngine = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					Vector3 viewportPosition = cameraOfUnityEngine.ViewportToWorldPoint(Vector2.one);
					int saveID = Data.GetStageInfo(Work.playStageID).stageNo;
					List<StageConstruct.ChipInfo> chipInfos = Work.game.GetStage().GetStageConstruct().GetTargetNullChipInfos();
					// Sorting by prefab name gives the chips a fixed order; each chip contributes
					// its first target data whose stage number matches the current stage or is -1.
					chipInfos.Sort((a, b)=> {return string.Compare(a.prefabName, b.prefabName);});
					List<StageConstruct.TargetData> chipDatas = new List<StageConstruct.TargetData>();
					for (int i = 0; i < chipInfos.Count; i++)
					{
						for (int j = 0; j < chipInfos[i].targetData.Count; j++)
						{
							if (chipInfos[i].targetData[j].stageNo == saveID ||
								chipInfos[i].targetData[j].stageNo == -1)
							{
								chipDatas.Add(chipInfos[i].targetData[j]);
								break;
							}
						}
					}
					for (int i = 0; i < chipDatas.Count; i++)
					{
						int targetIDIndex = Random.Range(0, chipDatas[i].IDs.Length);
						StageConstruct.ChipInfo chipInfo = Work.game.GetStage().GetStageConstruct().GetChipInfo(chipInfos[i].index);
						int characterID = chipDatas[i].IDs[targetIDIndex];
						// Clones use the generic body prefab for the chosen ID's body type,
						// flipped in x; they start 200 past the right edge of the view and jump
						// into place with delays of 10, 13, 16 frames and so on.
						chipInfo.prefabName = "chara" + string.Format("{0:D2}", (int)Data.GetTargetInfo(characterID).bodyType + 1);
						chipInfo.scaleX = -1.0f;
						Enemy gameCharacter = Work.game.AddEnemy(chipInfo, characterID);
						gameCharacter.SetPosition(viewportPosition.x + 200.0f, chipInfo.positionY, -10.0f);
						gameCharacter.Jump(chipInfo.positionX, chipInfo.positionY, -10.0f, BaseCharacter.Direction.None, 10 + i * 3);
						gameCharacter.DisableHitPointGauge();
						gameCharacter.SetAct();
						f_skillEnemies.Add(gameCharacter);
					}
				}
				else if (GetPhaseTime() > 15 && !IsMotioning(MotionType.CommonNum))
				{
					List<Enemy> gameEnemies = Work.game.GetEnemies();
					for (int i = 0; i < gameEnemies.Count; i++)
					{
						if (!gameEnemies[i].IsIdle() && gameEnemies[i] != this)
							return;
					}
					f_speedLineSprite.Close();
					for (int i = 0; i < gameEnemies.Count; i++)
						gameEnemies[i].EnableHitPointGauge();
					ResetCountDown();
					Idle();
				}
				break;
			}
			// Shakes the camera, drops three objects across the top at frame 65, damages every
			// shot character at frame 75, plays a roll sound at 65, 80 and 90, and ends at frame
			// 135.
			case Define.ActiveSkill.HIT_STOP:
			{
				if (GetPhaseTime() == 0)
				{
					f_shakeAmount = 50.0f;
					PlayMotion(MotionType.CommonNum, false);
				}
				else if (GetPhaseTime() == 65)
				{
					Rect viewportRect = Work.cameras[0].GetRect();
					float width = viewportRect.width * 0.5f - 150.0f;
					float height = viewportRect.height * 0.5f;
					f_skillSprites = new StillSprite[3];
					for (int i = 0; i < f_skillSprites.Length; i++)
					{
						f_skillSprites[i] = graphic.AddSprite(typeof(StillSprite)) as StillSprite;
						f_skillSprites[i].SetData("SpritePrefabs/game_skill/skill_gimmick14103_garakuta");
						f_skillSprites[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
						// Objects sit at x = -width, 0 and width, 100 above the top half-height;
						// their children are held in the plane and their colliders turned off.
						f_skillSprites[i].SetPosition(- width + width * i, height + 100.0f, 0);
						GameObject gameObject = f_skillSprites[i].GetGameObject();
						for (int j = 0; j < gameObject.transform.childCount; j++)
						{
							Transform child = gameObject.transform.GetChild(j);
							child.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ |
								RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
							child.gameObject.collider.enabled = false;
						}
					}
					sound.effect.PlayOneShot(Constant.SE_ROLL);
				}
				else if (GetPhaseTime() == 80)
					sound.effect.PlayOneShot(Constant.SE_ROLL);
				else if (GetPhaseTime() == 90)
					sound.effect.PlayOneShot(Constant.SE_ROLL);

				if (GetPhaseTime() > 65 && GetPhaseTime() < 125)
				{
					float magnification = Work.game.GetStage().GetMagnification();
					float amount = f_shakeAmount * magnification;
					MoveStageCamera(GetPosition() + Random.insideUnitSphere * amount, magnification, 0, Mathf.InterpolationMode.Linear);
					// The radius falls by 1 per frame to 41 at frame 74, by 2 per frame to 1 at
					// frame 94, then by 1 per frame through frame 102.
					if (GetPhaseTime() >= 75 && GetPhaseTime() < 95)
						f_shakeAmount -= 2.0f;
					else if (GetPhaseTime() < 103)
						f_shakeAmount -= 1.0f;
					if (GetPhaseTime() == 75)
					{
						GameCharacter[] gameCharacters = Work.game.GetCharacters();
						Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
						for (int i = 0; i < gameCharacters.Length; i++)
						{
							if (!gameCharacters[i].IsFainted() && gameCharacters[i].IsShot())
							{
								if (gameCharacters[i].GetDamageInvalidCount() <= 0)
								{
									if (gameCharacters[i].CheckDamageInvalid())
										gameCharacters[i].SubDamageInvalidCount(f_targetObject);
									else
									{
										Vector3 characterCenterPosition = gameCharacters[i].GetCenterPosition();
										bool critically = false;
										gameCharacters[i].Damage(gameCharacters[i].CalcDamage(GetAttribute(), GetAttackPointOfDefault(),
												GetCriticalProbability(), GetSkillPower(), GetAttackPointMagnification(), ref critically,
												f_skillTargetTypeInfos), f_targetObject, characterCenterPosition,
												characterCenterPosition, critically, IsSkill(), ref point, GetDamageSoundName(critically));
										AnimationSprite animationSprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
										animationSprite.SetData("AnimPrefabs/game/eff_damage_shock1");
										animationSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
										animationSprite.SetPosition(characterCenterPosition.x, characterCenterPosition.y, LAYER_DAMAGE_EFFECT);
										animationSprite.PlayAnimation("Open");
										DamageEffectData data = new DamageEffectData();
										data.animationSprite = animationSprite;
										f_damageEffects.Add(data);
									}
								}
								else
									gameCharacters[i].SubDamageInvalidCount(f_targetObject, true);
							}
						}
					}
				}
				else if (GetPhaseTime() >= 135)
				{
					f_speedLineSprite.Close();
					DeleteSkillEffectSprite();
					for (int i = 0; i < f_skillSprites.Length; i++)
						graphic.RemoveSprite(f_skillSprites[i]);
					MoveStageCamera(GetPosition(), Work.game.GetStage().GetMagnification());
					ResetCountDown();
					Idle();
				}
				break;
			}
			// At frame 50 fires a shell from null_bullet2 toward the view edge on the side chosen
			// by the chip's x scale sign; at frame 60 damages every shot character; ends once the
			// motion has stopped.
			case Define.ActiveSkill.ZTORM:
			{
				if (GetPhaseTime() == 0)
					PlayMotion(MotionType.CommonNum, false);
				else if (GetPhaseTime() == 50)
				{
					Vector3 bulletPoint = f_sprite.GetGameObject("null_bullet2").transform.position;
					UnityEngine.Camera stageCamera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
					Vector3 targetPoint;
					if (f_chipInfo.scaleX > 0.0f)
					{
						targetPoint = stageCamera.ViewportToWorldPoint(Vector2.one);
						targetPoint.x += 100.0f;
					}
					else
					{
						targetPoint = stageCamera.ViewportToWorldPoint(Vector2.zero);
						targetPoint.x -= 100.0f;
					}
					f_skillEffectSprites = new AnimationSprite[1];
					f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
					SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_info.activeSkill), f_info.activeSkillEffectNumber, f_info.bodyType);
					f_skillEffectSprites[0].SetPosition(bulletPoint.x, bulletPoint.y, LAYER_SKILL_EFFECT);
					f_skillEffectSprites = new AnimationSprite[1];
					f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
					f_skillEffectSprites[0].SetData("AnimPrefabs/game/eff_shell1");
					f_skillEffectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
					f_skillEffectSprites[0].SetPosition(bulletPoint.x, bulletPoint.y, LAYER_SKILL_EFFECT);
					f_skillEffectSprites[0].MovePosition(targetPoint.x, bulletPoint.y + 200.0f, LAYER_SKILL_EFFECT, 10, Mathf.InterpolationMode.Sub);
				}
				else if (GetPhaseTime() == 60)
				{
					GameCharacter[] gameCharacters = Work.game.GetCharacters();
					Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
					for (int i = 0; i < gameCharacters.Length; i++)
					{
						if (!gameCharacters[i].IsFainted() && gameCharacters[i].IsShot())
						{
							if (gameCharacters[i].GetDamageInvalidCount() <= 0)
							{
								if (gameCharacters[i].CheckDamageInvalid())
									gameCharacters[i].SubDamageInvalidCount(f_targetObject);
								else
								{
									Vector3 characterCenterPosition = gameCharacters[i].GetCenterPosition();
									bool critically = false;
									gameCharacters[i].Damage(gameCharacters[i].CalcDamage(GetAttribute(), GetAttackPointOfDefault(),
											GetCriticalProbability(), GetSkillPower(), GetAttackPointMagnification(), ref critically,
											f_skillTargetTypeInfos), f_targetObject, characterCenterPosition,
											characterCenterPosition, critically, IsSkill(), ref point, GetDamageSoundName(critically));
									AnimationSprite animationSprite = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
									animationSprite.SetData("AnimPrefabs/game/eff_damage_shock1");
									animationSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
									animationSprite.SetPosition(characterCenterPosition.x, characterCenterPosition.y, LAYER_DAMAGE_EFFECT);
									animationSprite.PlayAnimation("Open");
									DamageEffectData data = new DamageEffectData();
									data.animationSprite = animationSprite;
									f_damageEffects.Add(data);
								}
							}
							else
								gameCharacters[i].SubDamageInvalidCount(f_targetObject, true);
						}
					}
				}
				if (GetPhaseTime() >= 60 && !IsMotioning(MotionType.CommonNum))
				{
					f_speedLineSprite.Close();
					DeleteSkillEffectSprite();
					ResetCountDown();
					Idle();
				}
				break;
			}
			// Pulls the nearest shot character in front of a dark backdrop, moves beside it at
			// frame 40, strikes at 45, returns at 75, and restores layers and gauges after frame
			// 100.
			case Define.ActiveSkill.ATTACK_CONFUSE:
			{
				if (GetPhaseTime() == 0)
				{
					PlayMotion(MotionType.CommonNum, false);
					DisableCollider();
					SetPosition(f_chipInfo.positionX, f_chipInfo.positionY, LAYER_SKILL_BASE - 1);
					int charaIndex = 0;
					float distance = Mathf.Infinity;
					Vector3 enemyPosition = GetPosition();
					GameCharacter[] gameCharacters = Work.game.GetCharacters();
					// Nearest by squared distance; Attack only allows this skill while at least
					// one character is shot and not fainted.
					for (int i = 0; i < gameCharacters.Length; i++)
					{
						if (!gameCharacters[i].IsFainted() && gameCharacters[i].IsShot())
						{
							Vector3 vector = gameCharacters[i].GetPosition() - enemyPosition;
							float tempDistance = vector.sqrMagnitude;
							if (tempDistance < distance)
							{
								charaIndex = i;
								distance = tempDistance;
							}
						}
					}
					f_skillTempValue.value = charaIndex;
					Vector3 charaPosition = gameCharacters[charaIndex].GetPositionOfSprite();
					gameCharacters[charaIndex].SetPosition(charaPosition.x, charaPosition.y, LAYER_CHARACTER_LAST);
					for (int i = 0; i < gameCharacters.Length; i++)
					{
						if (i != charaIndex)
							gameCharacters[i].DisableHitPointGauge();
					}
					List<Enemy> gameEnemies = Work.game.GetEnemies();
					for (int i = 0; i < gameEnemies.Count; i++)
						gameEnemies[i].DisableHitPointGauge();
					ShowBase(LAYER_SKILL_BASE, 0.5f, 50.0f, 50.0f);
				}
				else if (GetPhaseTime() == 40)
				{
					GameCharacter[] gameCharacters = Work.game.GetCharacters();
					Vector3 cameraPosition = gameCharacters[f_skillTempValue.value].GetPosition();
					FocusStageCamera(cameraPosition, 5, Work.game.GetStage().GetMagnification());
					Vector3 parentPosition = f_sprite.GetParent().transform.position;
					cameraPosition -= parentPosition;
					// Places this enemy to the right of the target by the sum of their half
					// widths, in coordinates relative to the sprite's parent.
					cameraPosition.x += gameCharacters[f_skillTempValue.value].GetHalfCollideSize().x + f_halfCollideSize.x;
					f_sprite.SetPosition(cameraPosition.x, cameraPosition.y, LAYER_SKILL_BASE - 1);
				}
				else if (GetPhaseTime() == 45)
				{
					GameCharacter[] gameCharacters = Work.game.GetCharacters();
					if (gameCharacters[f_skillTempValue.value].GetDamageInvalidCount() <= 0)
					{
						if (gameCharacters[f_skillTempValue.value].CheckDamageInvalid())
							gameCharacters[f_skillTempValue.value].SubDamageInvalidCount(f_targetObject);
						else
						{
							Vector2 point = new Vector2();
							bool critically = false;
							gameCharacters[f_skillTempValue.value].Damage(gameCharacters[f_skillTempValue.value].CalcDamage(GetAttribute(), GetAttackPointOfDefault(),
									GetCriticalProbability(), GetSkillPower(), GetAttackPointMagnification(), ref critically,
									f_skillTargetTypeInfos), f_targetObject, gameCharacters[f_skillTempValue.value].GetPosition(),
									gameCharacters[f_skillTempValue.value].GetPosition(), critically, IsSkill(), ref point, GetDamageSoundName(critically));
						}
					}
					else
						gameCharacters[f_skillTempValue.value].SubDamageInvalidCount(f_targetObject, true);
					f_skillEffectSprites = new AnimationSprite[1];
					f_skillEffectSprites[0] = graphic.AddSprite(typeof(AnimationSprite)) as AnimationSprite;
					SetSkillEffectSprite(0, Data.GetActiveSkillInfo(f_info.activeSkill), 0, f_info.bodyType);
					f_skillEffectSprites[0].SetPosition(GetPosition().x, GetPosition().y, LAYER_SKILL_EFFECT);
				}
				else if (GetPhaseTime() == 75)
				{
					f_sprite.SetPosition(f_chipInfo.positionX, f_chipInfo.positionY, LAYER_SKILL_BASE - 1);
					Vector3 position = GetPosition();
					Vector3 baseSpritePosion = f_baseSprite.GetPosition();
					FocusStageCamera(position, 5, Work.game.GetStage().GetMagnification());
					f_baseSprite.MovePosition(new Vector3(position.x, baseSpritePosion.y, baseSpritePosion.z), 5);
				}
				else if (GetPhaseTime() > 100 && !IsMotioning(MotionType.CommonNum))
				{
					f_speedLineSprite.Close();
					f_sprite.SetPosition(f_chipInfo.positionX, f_chipInfo.positionY, LAYER_CHARACTER);
					GameCharacter[] gameCharacters = Work.game.GetCharacters();
					Vector3 charaPosition = gameCharacters[f_skillTempValue.value].GetPositionOfSprite();
					gameCharacters[f_skillTempValue.value].SetPosition(charaPosition.x, charaPosition.y, LAYER_CHARACTER);
					for (int i = 0; i < gameCharacters.Length; i++)
						gameCharacters[i].EnableHitPointGauge();
					List<Enemy> gameEnemies = Work.game.GetEnemies();
					for (int i = 0; i < gameEnemies.Count; i++)
						gameEnemies[i].EnableHitPointGauge();
					HideBase();
					DeleteSkillEffectSprite();
					ResetCountDown();
					Idle();
					EnableCollider();
				}
				break;
			}
			}

			// Once the skill has ended in the attack-wait phase, unloads what _CameraFocus
			// preloaded, using the same path derivation so every load has a matching release.
			if (GetPhase() == PHASE_ATTACK_WAIT)
			{
				if (f_info.activeSkill == Define.ActiveSkill.HIT_STOP)
				{
					resource.UnloadRsPrefab("SpritePrefabs/game_skill/skill_gimmick14103_garakuta");
					int gimmickPath = Data.GetAreaInfo(Work.decidedAreaID).gimmickPath;
					if (gimmickPath == -1)
						gimmickPath = Work.playStageID / 1000;
					if (gimmickPath != 14103)
						resource.UnloadRsPrefab("DependencyPrefabs/game/object/GameObjectTextures_14103");
				}
				else if (f_info.activeSkill == Define.ActiveSkill.ZTORM)
					resource.UnloadRsPrefab("AnimPrefabs/game/eff_shell1");
				ActiveSkillInfo skillInfo = Data.GetActiveSkillInfo(f_info.activeSkill);
				for (int i = 0; i < skillInfo.effectPrefixPaths.Length; i++)
				{
					if (!string.IsNullOrEmpty(skillInfo.effectPrefixPaths[i]))
					{
						string path = "AnimPrefabs/" + skillInfo.effectPrefixPaths[i];
						if (skillInfo.effectTypeNumbers[i] == -1)
							resource.UnloadRsPrefab(path);
						else
						{
							path += skillInfo.effectTypeNumbers[i] + (f_info.activeSkillEffectNumber <= 0 ? 0 : f_info.activeSkillEffectNumber - 1);
							resource.UnloadRsPrefab(path + string.Format("{0:D2}", (int)f_info.bodyType + 1));
							resource.UnloadRsPrefab(path + "01");
						}
					}
				}
			}
		}

		/// <summary>
		/// Puts the sprite back on its chip placement when recovery starts.
		/// </summary>
		protected override void _Recovery()
		{
			base._Recovery();
			if (GetPhaseTime() == 0 && f_chipInfo != null)
			{
				f_sprite.SetPosition(f_chipInfo.positionX, f_chipInfo.positionY, LAYER_CHARACTER);
				f_sprite.SetRotation(f_chipInfo.rotationX, f_chipInfo.rotationY, f_chipInfo.rotationZ);
				f_sprite.SetScale(f_chipInfo.scaleX, f_chipInfo.scaleY, f_chipInfo.scaleZ);
			}
		}

		/// <summary>
		/// Slides by f_knockBackAmount in 2 frames, starts back 10 frames later over |amount|
		/// frames, and idles once phase time passes 12 + |amount| / 2: for -30, back from frame 12
		/// and idle after frame 27.
		/// </summary>
		private void _KnockBack()
		{
			if (GetPhaseTime() == 0)
			{
				if (f_info.knockBackEnabled)
				{
					f_sprite.MovePosition(f_knockBackAmount, 0.0f, 0, KNOCK_BACK_TIME, Mathf.InterpolationMode.OutCubic, Mathf.InterpolationLoopType.None, 0, "collider2");
					f_shadowSprite.MovePosition(f_knockBackAmount, 0.0f, 0, KNOCK_BACK_TIME, Mathf.InterpolationMode.OutCubic);
				}
				PlayMotion(MotionType.Damage1, false);
			}
			else if (GetPhaseTime() == KNOCK_BACK_TIME + 10)
			{
				if (f_info.knockBackEnabled)
				{
					f_sprite.MovePosition(0.0f, 0.0f, 0, Mathf.Abs(f_knockBackAmount), Mathf.InterpolationMode.OutQuart, Mathf.InterpolationLoopType.None, 0, "collider2");
					f_shadowSprite.MovePosition(0.0f, 0.0f, 0, Mathf.Abs(f_knockBackAmount), Mathf.InterpolationMode.OutQuart);
				}
			}
			else if (GetPhaseTime() > KNOCK_BACK_TIME + 10 + Mathf.Abs(f_knockBackAmount) / 2)
				Idle();
		}

		/// <summary>
		/// Holds the damage motion until hit stop is released, then enters faint; OnUpdate returns
		/// before reaching this handler while records remain.
		/// </summary>
		private void _HitStop()
		{
			if (GetPhaseTime() == 0)
				PlayMotion(MotionType.Damage1, false);
			if (f_attackData.Count == 0)
				SetPhase(PHASE_FAINT);
		}

		/// <summary>
		/// Frame 0 spends one count, replays the tween and redraws the number, red at 1 or less;
		/// the enemy idles once the tween has ended.
		/// </summary>
		private void _CountDown()
		{
			if (GetPhaseTime() == 0)
			{
				f_numCountDown.value--;
				f_countDownTween.enabled = true;
				f_countDownTween.ResetToBeginning();
				f_countDownTween.PlayForward();
				UpdateHitPointGaugePosition();
				f_hitPointSprite.SetNumberValue(f_numCountDown.value, MenuSprite.AlignmentType.Center, false, "number_00_5");
				if (f_numCountDown.value <= 1)
				{
					for (int i = 0; i < 3; i++)
						f_hitPointSprite.SetColor(COLOR_NUMBER_ATTENTION, string.Empty + i, "number_00_5");
				}
			}
			else if (!f_countDownTween.enabled)
				Idle();
		}

		/// <summary>
		/// A confused enemy hits itself: it plays its attack, shows the strike effects, then three
		/// frames later swaps back to the normal confusion effect and deals itself maxHP × rate /
		/// 100, at least 1: a max of 800 at rate 5 gives 40.
		/// </summary>
		private void _AttackConfuse()
		{
			if (GetPhaseTime() == 0)
			{
				f_tempTime = -1;
				if (f_weaponInfo.type == Define.WeaponType.PECK)
					PlayMotion(MotionType.Range2Reverse, false);
				else
					PlayMotion(f_weaponInfo.motionType, false);
				f_ailmentEffectPause = true;
				int index = GetAilmentIndex(AilmentType.Confuse);
				f_effectSprites[EFFECT_AILMENT_1 + index].SetData("AnimPrefabs/game/eff_debuff_confuse2");
				f_effectSprites[EFFECT_AILMENT_1 + index].SetParentGameObject(f_sprite.transform.gameObject);
				f_effectSprites[EFFECT_AILMENT_1 + index].SetPosition(0.0f, 0.0f, -1.0f);
				f_effectSprites[EFFECT_AILMENT_1 + index].Show();
				f_effectSprites[EFFECT_AILMENT_1 + index].PlayAnimation("Open");
			}
			else if (f_tempTime == -1)
			{
				if ((f_weaponInfo.type == Define.WeaponType.PECK && !IsMotioning(MotionType.Range2Reverse)) ||
					(f_weaponInfo.type != Define.WeaponType.PECK && !IsMotioning(f_weaponInfo.motionType)))
				{
					// The self-hit waits both for the motion to end and for at least 30 frames.
					if (GetPhaseTime() >= 30)
					{
						for (int i = 0; i < ConfuseDamagePoints.Length; i++)
						{
							Vector2 point = ConfuseDamagePoints[i];
							point.x += GetPosition().x;
							point.y += GetPosition().y;
							AddDamageEffect(point, (Define.WeaponType)(-1));
						}
						f_tempTime = GetPhaseTime();
						int index = GetAilmentIndex(AilmentType.Confuse);
						f_effectSprites[EFFECT_AILMENT_1 + index].Hide();
					}
				}
			}
			else if (GetPhaseTime() == f_tempTime + 3)
			{
				ResetCountDown();
				f_ailmentEffectPause = false;
				int index = GetAilmentIndex(AilmentType.Confuse);
				f_effectSprites[EFFECT_AILMENT_1 + index].SetData("AnimPrefabs/game/eff_debuff_confuse1");
				f_effectSprites[EFFECT_AILMENT_1 + index].SetParentGameObject(f_sprite.GetGameObject("null_eff2"));
				f_effectSprites[EFFECT_AILMENT_1 + index].SetPosition(0.0f, 0.0f, -0.05f);
				f_effectSprites[EFFECT_AILMENT_1 + index].Show();
				f_effectSprites[EFFECT_AILMENT_1 + index].PlayAnimation("Open");
				resource.UnloadRsPrefab("AnimPrefabs/game/eff_debuff_confuse2");
				float damagePoint = f_maxHitPoint * (f_confuseDamageMagnification.value / 100.0f);
				int damage = (int)damagePoint;
				if (damage < 1)
					damage = 1;
				Vector2 point = new Vector2();
				Damage(damage, null, GetPosition(), GetPosition(), false, false, ref point, GetDamageSoundName(false));
			}
			else if (GetPhaseTime() > f_tempTime + 10 && !IsMotioning(MotionType.Damage1))
				Idle();
		}

		/// <summary>
		/// Builds the enemy from its TargetInfo: stats, countdown, body prefab, one active
		/// collider, weapon sprite, gauge and start placement, in that order.
		/// </summary>
		protected override void CreateSprite()
		{
			f_info = Data.GetTargetInfo(f_ID);
			f_hitPoint = f_info.hitPoint;
			f_maxHitPoint = f_info.hitPoint;
			f_attackPoint = f_info.attackPoint;
			f_defensePoint = f_info.defensePoint;
			f_attribute = f_info.attribute;
			f_trajectoryType = f_info.trajectoryType;

			f_numCountDown.value = 0;
			f_weaponInfo = Data.GetWeaponInfo(f_info.weaponType);
			// Countdown mode starts each enemy at a random count from min to max inclusive;
			// ResetCountDown later always uses max.
			if (Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN)
				f_numCountDown.value = Random.Range(f_info.attackCountDownMin, f_info.attackCountDownMax + 1);

			f_attackPointMagnification = f_attackPointMagnificationAll;

			// Dereferences f_chipInfo directly, so SetChipInfo has to be called before this runs.
			if (f_chipInfo.prefabName.StartsWith("chara_target"))
				f_bodyType = f_info.bodyType;
			else
				f_bodyType = Define.BodyType.A;

			if (string.IsNullOrEmpty(f_info.prefabName))
				f_prefabName = "SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int)f_info.bodyType + 1);
			else
				f_prefabName = "SpritePrefabs/game_chara/" + f_info.prefabName;
			f_sprite.SetData(f_prefabName);
			f_sprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);

			GameObject spriteObject = f_sprite.GetGameObject(f_prefabName);
			f_animPlayer = spriteObject.GetComponent<CharaAnimationPlayer>();
			f_animPlayer.Init();

			// CHASE enemies keep collider2 and others collider1; the unused one loses its
			// rigidbody and collider so only one body takes part in physics.
			if (f_info.type == Define.TargetType.CHASE)
			{
				f_rigidbody = f_sprite.GetGameObject("collider2").GetComponent<Rigidbody>();
				GameObject removeTarget = f_sprite.GetGameObject("collider1");
				Destroy(removeTarget.rigidbody);
				Destroy(removeTarget.collider);
			}
			else
			{
				f_rigidbody = f_sprite.GetGameObject("collider1").GetComponent<Rigidbody>();
				GameObject removeTarget = f_sprite.GetGameObject("collider2");
				Destroy(removeTarget.rigidbody);
				Destroy(removeTarget.collider);
			}
			// Other code finds and identifies the enemy by this name.
			f_rigidbody.gameObject.name = PREFIX_NAME + f_ID;
			// Raises the z inertia to 101 times its value, leaving x and y as they were.
			f_rigidbody.inertiaTensor += new Vector3(0.0f, 0.0f, f_rigidbody.inertiaTensor.z * 100);

			BoxCollider collider = (BoxCollider)f_rigidbody.collider;
			Vector3 targetPosition = collider.center;
			Vector3 targetSize = collider.size;
			// Rotated CHASE images swap width and height and centre the box to the left; all
			// others centre it half the height upward.
			if (f_info.imageRotate && f_info.type == Define.TargetType.CHASE)
			{
				targetPosition.x = -f_info.colliderHeight * 0.5f;
				targetPosition.y = 0.0f;
				targetPosition.z = 0.0f;
				targetSize.x = f_info.colliderHeight;
				targetSize.y = f_info.colliderWidth;
				targetSize.z = COLLIDER_DEPTH;
			}
			else
			{
				targetPosition.x = 0.0f;
				targetPosition.y = f_info.colliderHeight * 0.5f;
				targetPosition.z = 0.0f;
				targetSize.x = f_info.colliderWidth;
				targetSize.y = f_info.colliderHeight;
				targetSize.z = COLLIDER_DEPTH;
			}
			collider.center = targetPosition;
			collider.size = targetSize;

			CollisionEvent collisionEvent = f_rigidbody.gameObject.AddComponent<CollisionEvent>();
			collisionEvent.OnCollideBegin += OnCollideBegin;
			collisionEvent.OnColliding += OnColliding;
			collisionEvent.OnCollideObject += OnCollideObject;

			base.CreateSprite();

			// No attack power means WAIT, and then the body itself becomes f_targetObject and no
			// weapon sprite is created.
			if (f_attackPoint == 0)
				f_attackType = Define.AttackType.WAIT;

			if (f_weaponInfo != null && !string.IsNullOrEmpty(f_weaponInfo.attackEffectFilePath))
			{
				f_effectSprites[0].SetData("AnimPrefabs/" + f_weaponInfo.attackEffectFilePath);
				f_effectSprites[0].SetParentGameObject(f_sprite.GetGameObject(f_weaponInfo.parentObjectName));
				f_effectSprites[0].SetPosition(0.0f, 0.0f, 0.0f);
				f_effectSprites[0].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
				f_animPlayer.AddEffectObject(f_effectSprites[0].GetGameObject(), f_weaponInfo.parentObjectName);
			}
			f_effectSprites[0].Hide();

			if (f_attackType == Define.AttackType.WAIT || f_attackPoint == 0)
				f_targetObject = f_rigidbody.gameObject;
			else
			{
				f_weaponSprite = graphic.AddSprite(typeof(GameWeaponSprite), this) as GameWeaponSprite;
				string path = "AnimPrefabs/" + f_weaponInfo.gameFilePath;
				f_weaponSprite.SetData(path);
				f_weaponSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
				f_weaponSprite.Hide();
				f_weaponSprite.SetParentGameObject(f_sprite.GetGameObject("null_throw"));
				f_weaponSprite.SetPosition(0.0f, 0.0f, 0.0f);
				f_weaponSprite.SetScale(1.0f, 1.0f, 1.0f);
				GameObject weaponSpriteObject = f_weaponSprite.GetGameObject(path);
				weaponSpriteObject.name = PREFIX_NAME + WEAPON_NAME;
				weaponSpriteObject.collider.isTrigger = true;
				weaponSpriteObject.rigidbody.isKinematic = true;
				f_targetObject = f_weaponSprite.GetGameObject();
				f_weaponSprite.SetProperty(f_info.weaponProperty);
				f_weaponSprite.SetCheckPrefixName(GameCharacter.PREFIX_NAME);
				f_weaponSprite.SetType(f_info.weaponType);
			}

			SetTrigger();
			// The weapon parts are shown while their sprite collections are set, then hidden
			// again.
			f_sprite.Show("weapon");
			f_sprite.Show("weapon_sub");
			f_sprite.SetCollection("SpriteCollections/" + f_info.gameFilePath, "wait1", "body");
			f_sprite.SetCollection("SpriteCollections/" + f_info.gameFilePath, "weapon1", "weapon");
			f_sprite.SetCollection("SpriteCollections/" + f_info.gameFilePath, "weapon1_sub1", "weapon_sub");
			f_sprite.Hide("weapon");
			f_sprite.Hide("weapon_sub");
			if (f_info.habitation != Define.TargetHabitation.GROUND) {
				f_shadowSprite.Hide();
			}

			if (f_chipInfo != null)
			{
				f_sprite.SetPosition(f_chipInfo.positionX, f_chipInfo.positionY, LAYER_CHARACTER);
				f_sprite.SetRotation(f_chipInfo.rotationX, f_chipInfo.rotationY, f_chipInfo.rotationZ);
				f_sprite.SetScale(f_chipInfo.scaleX, f_chipInfo.scaleY, f_chipInfo.scaleZ);
			}
			Vector3 guidePosition = f_sprite.GetGameObject("null_guide").transform.localPosition;
			f_guideNullPosition = GetPosition();
			f_guideNullPosition.x += guidePosition.x;
			f_guideNullPosition.y += guidePosition.y;

			// The attribute icon is indexed by the attribute's enum value.
			f_hitPointSprite.ChangeSprite(MenuEx.AttributeIconNames[(int)f_attribute], "attribute");
			f_hitPointSprite.Show();

			if (f_attackPoint > 0 && Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN)
			{
				f_hitPointSprite.Show("countdown");
				f_countDownTween = f_hitPointSprite.GetGameObject("countdown").GetComponent<TweenScale>();
				f_hitPointSprite.SetNumberValue(f_numCountDown.value, MenuSprite.AlignmentType.Center, false,
					"number_00_5");
				if (f_numCountDown.value <= 1)
				{
					for (int i = 0; i < 3; i++)
						f_hitPointSprite.SetColor(COLOR_NUMBER_ATTENTION, string.Empty + i, "number_00_5");
				}
			}

			PlayMotion(MotionType.Idle, true);
			// 刀武器のエフェクトを非表示可能にするため
			GameObject weapon = f_sprite.GetGameObject("weapon");
			Destroy(weapon.collider);
			Destroy(weapon.rigidbody);
		}

		/// <summary>
		/// Caps healing at the TargetInfo hit points and refreshes the gauge.
		/// </summary>
		protected override void AddHitPoint(int hitPoint)
		{
			base.AddHitPoint(hitPoint);
			if (f_hitPoint > f_info.hitPoint)
				f_hitPoint = f_info.hitPoint;
			ReflectHitPointGauge();
		}

		/// <summary>
		/// Converts the body position, lowered by the gauge offset, to screen space with the stage
		/// camera and back to world space with UI camera 0, and restarts the hide timer.
		/// </summary>
		public override void UpdateHitPointGaugePosition()
		{
			Stage stage = Work.game.GetStage();
			f_hitPointCameraPosition = stage.GetStageCamera().GetPosition();
			f_lastCameraMagnification = stage.GetMagnification();

			f_hitPointGaugeTime = 0;
			Vector3 currentPosition = f_sprite.gameObject.transform.position;
			currentPosition.y -= HP_GAUGE_POSITION_OFFSET_Y;
			Vector3 gamePosition = stage.GetStageCamera().GetCameraOfUnityEngine()
				.WorldToScreenPoint(currentPosition);
			Vector3 screenPosition = Work.cameras[0].GetCameraOfUnityEngine()
				.ScreenToWorldPoint(gamePosition);
			f_hitPointSprite.SetPosition(screenPosition);
			f_hitPointSprite.SetDepth(DEPTH_HP_GAUGE, false);
			f_hitPointSprite.Show();
		}

		public override Define.WeaponType GetWeaponType()
		{
			return f_info.weaponType;
		}

		/// <summary>
		/// Forwards the first contact with no param or hit object.
		/// </summary>
		private void OnCollideBegin(Collider collider, string colliderName)
		{
			OnCollideObject(collider.gameObject, null, null);
		}

		/// <summary>
		/// In countdown mode, a fainted flying enemy touching another enemy starts a chain hit.
		/// </summary>
		private void OnColliding(Collider collider, string colliderName)
		{
			if (Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN && GetPhase() == PHASE_FAINT)
			{
				if (collider.gameObject.name.StartsWith(PREFIX_NAME))
					FlyChain(collider.gameObject);
			}
		}

		/// <summary>
		/// Outside its own attack or skill, takes hits from attacking player objects and gimmick
		/// attack objects it has not yet recorded; unhandled contacts may instead start a fly
		/// chain.
		/// </summary>
		private void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
		{
			bool handled = false;
			if (GetPhase() != PHASE_ATTACK && GetPhase() != PHASE_SKILL)
			{
				if (collideObject.name.StartsWith(GameCharacter.PREFIX_NAME) || collideObject.name.StartsWith(GimmickObject.GIMMICK_NAME_ATTACK))
				{
					if (!ExistsAttackObject(collideObject))
					{
						handled = true;
						GameCharacter gameCharacter = SearchBaseCharacter(collideObject, GameCharacter.PREFIX_NAME) as GameCharacter;
						if (gameCharacter != null)
						{
							if (gameCharacter.IsAttack() && !IsFainted())
							{
								gameCharacter.AddEnemyObject(f_rigidbody.gameObject);
								Damage(gameCharacter, collideObject, SearchWeaponSprite(collideObject));
							}
						}
						else if (!collideObject.name.StartsWith(GameCharacter.PREFIX_NAME))
						{
							GimmickObject gimmickObject = SearchGimmickObject(collideObject);
							if (gimmickObject != null)
							{
								// If any of the gimmick's attack objects is already recorded, the
								// whole gimmick is ignored.
								int numOfAttackObjects = gimmickObject.GetNumOfAttackObject();
								for (int i = 0; i < numOfAttackObjects; i++)
								{
									GameObject attackObject = gimmickObject.GetAttackObject(i);
									if (attackObject != null && ExistsAttackObject(attackObject))
										return;
								}
								GimmickInfo info = gimmickObject.GetInfo();
								int value = 0;
								// Without info the gimmick deals 250; otherwise targetDamagePoint
								// × (1 + rate / 100): 200 at a rate of 50 gives 300.
								if (info == null)
									value = 250;
								else
									value = (int)(info.targetDamagePoint * (Work.game.GetGimmickDamageMagnification() / 100.0f + 1));
								Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
								Damage(value, collideObject, f_rigidbody.gameObject.transform.position, collideObject.transform.position, false, false, ref point, Constant.SE_DAMAGE);
								AddDamageEffect(point, Define.WeaponType.PECK);
							}
						}
					}
				}
			}
			if (!handled && GetPhase() == PHASE_FAINT && Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN)
			{
				if (collideObject.name.StartsWith(PREFIX_NAME))
				{
					FlyChain(collideObject);
				}
			}
		}

		private void SetAilmentType(AilmentType ailmentType, int index)
		{
			f_ailmentTypes[index] = ailmentType;
		}

		/// <summary>
		/// Clears the first slot holding the type and returns its index, or -1 when none does.
		/// </summary>
		private int ResetAilmentType(AilmentType ailmentType)
		{
			for (int i = 0; i < f_ailmentTypes.Length; i++)
			{
				if (f_ailmentTypes[i] == ailmentType)
				{
					f_ailmentTypes[i] = AilmentType.None;
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// With the default argument this returns the first free slot.
		/// </summary>
		private int GetAilmentIndex(AilmentType ailmentType = AilmentType.None)
		{
			for (int i = 0; i < f_ailmentTypes.Length; i++)
			{
				if (f_ailmentTypes[i] == ailmentType)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// After slot index has been cleared, shows the other slot's effect if it is hidden, and
		/// restarts the blink counter.
		/// </summary>
		private void ResetAilmentEffectShown(int index)
		{
			f_ailmentEffectTime = 0;
			if (index == 0)
			{
				if (!f_effectSprites[EFFECT_AILMENT_2].IsShown())
				{
					f_effectSprites[EFFECT_AILMENT_2].Show();
					f_effectSprites[EFFECT_AILMENT_2].PlayAnimation("Open");
				}
			}
			else
			{
				if (!f_effectSprites[EFFECT_AILMENT_1].IsShown())
				{
					f_effectSprites[EFFECT_AILMENT_1].Show();
					f_effectSprites[EFFECT_AILMENT_1].PlayAnimation("Open");
				}
			}
		}

		/// <summary>
		/// Hits a player with this enemy's stats GetNumOfSkillAttack times, each hit staggered by
		/// DELAY_TIME_DAMAGE_POINT; returns true when a target was found that this attack object
		/// had not hit yet.
		/// </summary>
		private bool DamageObject(GameObject hitObject, GameObject attackObject, bool damageEffect = true)
		{
			BaseCharacter hitTarget = SearchBaseCharacter(hitObject, GameCharacter.PREFIX_NAME, false);
			if (hitTarget != null && !hitTarget.ExistsAttackObject(attackObject))
			{
				int count = GetNumOfSkillAttack();
				for (int i = 0; i < count; i++)
				{
					if (hitTarget.GetDamageInvalidCount() <= 0)
					{
						if (hitTarget.CheckDamageInvalid())
							hitTarget.SubDamageInvalidCount(attackObject, false);
						else
						{
							Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
							bool critically = false;
							hitTarget.Damage(hitTarget.CalcDamage(GetAttribute(), GetAttackPointOfDefault(), GetCriticalProbability(), 
									GetSkillPower(), GetAttackPointMagnification(), ref critically, f_skillTargetTypeInfos), attackObject,
									hitTarget.GetCenterPosition(),	hitTarget.GetCenterPosition(), critically, IsSkill(), ref point,
									GetDamageSoundName(critically), i * DELAY_TIME_DAMAGE_POINT, count == 1 ? -1 : i);
							if (point.x != Mathf.Infinity && damageEffect)
								AddDamageEffect(point, (Define.WeaponType)(-1));
							// Removing the record between hits lets the next hit of the same
							// attack pass the ExistsAttackObject check.
							if (count > 1 && i < count - 1)
								hitTarget.RemoveAttackObject(attackObject);
						}
					}
					else
						hitTarget.SubDamageInvalidCount(attackObject, true);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// A flying defeated enemy damages a waiting, non-fainted enemy it has not hit yet, with
		/// damage decaying per bounce.
		/// </summary>
		private void FlyChain(GameObject gameObject)
		{
			Enemy enemy = SearchBaseCharacter(gameObject, PREFIX_NAME, false) as Enemy;
			if (enemy != null)
			{
				if (enemy.GetPhase() == PHASE_ATTACK_WAIT)
				{
					if (!enemy.IsFainted())
					{
						if (!enemy.ExistsAttackObject(f_rigidbody.gameObject))
						{
							Work.game.AddNumOfFlyChain();

							Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
							// damage = final blow × (rate / 100)^(bounces + 1), at least 1: 1000
							// at a rate of 80 gives 800, then 640.
							int damage = (int)(f_defeatDamage * Mathf.Pow(Work.enemyDamageDecayRate / 100.0f, f_numTargetBound.value + 1));
							if (damage < 1)
								damage = 1;
							bool success = enemy.Damage(damage, f_rigidbody.gameObject, enemy.GetPosition(), GetPosition(), false, false, ref point, Constant.SE_DAMAGE);
							if (point.x != Mathf.Infinity)
								AddDamageEffect(point, (Define.WeaponType)(-1), null, true);

							f_numTargetBound.value++;
							// An empty record gives this enemy a short hit stop; having no
							// attacker, it is dropped at stopTime 5 with nothing to resume.
							f_attackData.Add(new AttackData());
							enemy.AddAttackObject(f_rigidbody.gameObject);
							// Passes the credit on; under WIND_BLADE, an enemy already damaged by
							// that skill is also knocked back.
							if (success && f_attackCharacter != null)
							{
								enemy.SetAttackCharacter(f_attackCharacter);
								if (f_attackCharacter.IsSkill() && f_attackCharacter.GetActiveSkill() == Define.ActiveSkill.WIND_BLADE)
								{
									List<BaseCharacter> damageEnemies = f_attackCharacter.GetDamageEnemies();
									for (int i = 0; i < damageEnemies.Count; i++)
									{
										if (damageEnemies[i] == enemy)
											enemy.KnockBack();
									}
								}
							}
						}
					}
				}
			}
		}

		private GameCharacter GetAttackCharacter()
		{
			return f_attackCharacter;
		}

		private void SetAttackCharacter(GameCharacter gameCharacter)
		{
			f_attackCharacter = gameCharacter;
		}

		/// <summary>
		/// While stunned or confused, or waiting for either to be cleared, Idle becomes Lose and
		/// the next motion is always Lose.
		/// </summary>
		public override void PlayMotion(MotionType motionType, bool loop = true, MotionType nextMotion = MotionType.None)
		{
			if (GetDisableTurn() > 0 || f_disableTurnReset || GetConfuseTurn() >= 0 || f_confuseReset)
			{
				if (motionType == MotionType.Idle)
					motionType = MotionType.Lose;
				if (nextMotion != MotionType.Lose)
					nextMotion = MotionType.Lose;
			}
			base.PlayMotion(motionType, loop, nextMotion);
		}
		/// <summary>
		/// force bypasses the ailment substitution.
		/// </summary>
		public void PlayMotion(MotionType motionType, bool loop, MotionType nextMotion, bool force)
		{
			if (!force)
				PlayMotion(motionType, loop, nextMotion);
			else
				base.PlayMotion(motionType, loop, nextMotion);
		}

		/// <summary>
		/// Decides whether this turn uses the active skill, then always enters the look phase.
		/// </summary>
		public override void Attack()
		{
			SetAct();
			f_skillAttacked = false;
			if (f_numCountDown.value <= 0 || Work.game.GetClearType() != Define.GameClearType.ATTACK_COUNT_DOWN)
			{
				if (GetConfuseTurn() < 0)
				{
					bool useSkill = f_info.activeSkill != Define.ActiveSkill.NONE;
					// These three skills need at least one shot, non-fainted character.
					if (f_info.activeSkill == Define.ActiveSkill.HIT_STOP || f_info.activeSkill == Define.ActiveSkill.ZTORM || f_info.activeSkill == Define.ActiveSkill.ATTACK_CONFUSE)
					{
						useSkill = false;
						GameCharacter[] gameCharacters = Work.game.GetCharacters();
						for (int i = 0; i < gameCharacters.Length; i++)
						{
							if (!gameCharacters[i].IsFainted() && gameCharacters[i].IsShot())
							{
								useSkill = true;
								break;
							}
						}
					}
					else if (f_info.activeSkill == Define.ActiveSkill.CLONE)
					{
						useSkill = false;
						int faintedCount = 0;
						for (int i = 0; i < f_skillEnemies.Count; i++)
						{
							if (f_skillEnemies[i].IsFainted())
								faintedCount++;
						}
						if (faintedCount == f_skillEnemies.Count)
							useSkill = true;
					}

					if (useSkill)
					{
						// -1 means unlimited uses. The recast test passes when last turn + recast
						// is below the current total: last 3 with recast 2 first passes on turn 6.
						if (f_info.maxAttackUsed == -1 || f_info.maxAttackUsed > f_numActiveSkill.value)
						{
							if (f_lastActiveSkillTurn.value == -1 || f_lastActiveSkillTurn.value + f_info.numAttackRecastTurn < Work.game.GetNumOfTotalTurn())
							{
								switch (f_info.attackPattern)
								{
								case Define.TargetAttackPattern.PROBABILITY:
									int probability = Random.Range(0, 100);
									if (probability < f_info.attackPatternParam)
										f_skillAttacked = true;
									break;
								case Define.TargetAttackPattern.HP_RATE:
									// HP_RATE fires at or below param percent of max: a max of
									// 1000 at 30 fires at 300 or less.
									if (f_hitPoint <= (int)(f_maxHitPoint * f_info.attackPatternParam * 0.01f))
										f_skillAttacked = true;
									break;
								}
							}
						}
					}
				}
			}
			SetPhase(PHASE_LOOK);
		}

		public override bool IsAttack()
		{
			return GetPhase() == PHASE_ATTACK || GetPhase() == PHASE_SKILL;
		}

		public override bool CanAttack()
		{
			return f_info.attackPoint > 0 && GetDisableTurn() <= 0;
		}

		/// <summary>
		/// Counts the hit, resets confusion to its last turn, works out hit direction, knock-back
		/// distance and HP drain; on defeat it sets the fly vector, otherwise it may confuse and
		/// then knocks back.
		/// </summary>
		public override bool Damage(int damagePoint, GameObject attackObject, Vector3 enemyPosition, Vector3 collidePosition, bool critically, bool skill, ref Vector2 point, string soundName = null, int delay = 0, int attackCount = -1)
		{
			f_numSufferDamage.value++;
			if (GetConfuseTurn() >= 0)
				f_confuseTurn.value = f_maxConfuseTurn.value;
			GameCharacter gameCharacter = null;
			bool faint = IsFainted();
			bool exist = ExistsAttackObject(attackObject);
			if (attackObject != null)
			{
				Direction direction = (enemyPosition.x >= collidePosition.x) ? Direction.Right : Direction.Left;
				BaseCharacter attackBaseCharacter = SearchBaseCharacter(attackObject, GameCharacter.PREFIX_NAME, false);
				if (attackBaseCharacter != null)
				{
					gameCharacter = attackBaseCharacter as GameCharacter;
					if (gameCharacter != null)
					{
						// The collider is enabled only for these rays and then restored. Rays
						// along the attacker's move, forward from its position and backward from
						// its last position, decide which side it came from.
						bool enabled = f_rigidbody.collider.enabled;
						f_rigidbody.collider.enabled = true;
						float angle = Vector3.Angle(gameCharacter.GetPosition(), gameCharacter.GetLastPosition());
						float distanceX = gameCharacter.GetPosition().x - gameCharacter.GetLastPosition().x;
						float distanceY = gameCharacter.GetPosition().y - gameCharacter.GetLastPosition().y;
						RaycastHit[] hits = Physics.RaycastAll(gameCharacter.GetPosition(), (Vector3.right * -Mathf.Cos(angle) * distanceX + Vector3.up * Mathf.Sin(angle) * distanceY).normalized, Vector3.Distance(gameCharacter.GetPosition(), gameCharacter.GetLastPosition()) + 10.0f);
						for (int i = 0; i < hits.Length; i++)
						{
							if (hits[i].collider.gameObject == f_rigidbody.gameObject)
							{
								direction = (hits[i].point.x < f_rigidbody.transform.position.x) ? Direction.Right : Direction.Left;
								break;
							}
						}
						Vector3 lastPosition = gameCharacter.GetLastPosition();
						lastPosition.x -= 10.0f;
						lastPosition.y -= 10.0f;
						hits = Physics.RaycastAll(lastPosition, -(Vector3.right * -Mathf.Cos(angle) * distanceX + Vector3.up * Mathf.Sin(angle) * distanceY).normalized, Vector3.Distance(gameCharacter.GetPosition(), gameCharacter.GetLastPosition()) + 10.0f);
						for (int i = 0; i < hits.Length; i++)
						{
							if (hits[i].collider.gameObject == f_rigidbody.gameObject)
							{
								direction = (hits[i].point.x < f_rigidbody.transform.position.x) ? Direction.Right : Direction.Left;
								break;
							}
						}
						f_rigidbody.collider.enabled = enabled;
					}
				}

				f_damageDirection = (direction == Direction.Left) ? Direction.Left : Direction.Right;
			}

			// Distance buckets: below 10 gives 10, below 20 gives 15, below 30 gives 20, below 50
			// gives 30, and anything else 40; 25 from the left gives -20.
			if (damagePoint < 10)
				f_knockBackAmount = 10;
			else if (damagePoint < 20)
				f_knockBackAmount = 15;
			else if (damagePoint < 30)
				f_knockBackAmount = 20;
			else if (damagePoint < 50)
				f_knockBackAmount = 30;
			else
				f_knockBackAmount = 40;
			if (f_damageDirection == Direction.Left)
				f_knockBackAmount = -f_knockBackAmount;

			bool defeated = false;
			defeated = base.Damage(damagePoint, attackObject, enemyPosition, collidePosition, critically, skill, ref point, soundName, delay, attackCount);

			// HPドレイン
			GameCharacter attackGameCharacter = SearchBaseCharacter(attackObject, GameCharacter.PREFIX_NAME) as GameCharacter;
			// Drain happens only on the first hit by this object while the enemy is not yet
			// fainted, at the attacker's probability.
			if (attackGameCharacter != null && !faint && !exist && attackGameCharacter.CanDrainHitPoint() &&
				Random.Range(0, 100) < attackGameCharacter.GetDrainHitPointProbability())
				attackGameCharacter.DrainHitPoint(damagePoint, f_guideNullPosition);

			if (defeated)
			{
				if (Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN)
				{
					f_defeatDamage = damagePoint;
					if (attackObject == null)
					{
						// Without an attack object, the base vector is turned by a random 1..5
						// added to its Atan2 angle in degrees.
						f_flyVector.Set(f_info.flyVectorX, f_info.flyVectorY, 0.0f);
						float angle = (Mathf.Atan2(f_flyVector.x, f_flyVector.y) * Mathf.Rad2Deg) + Random.Range(1, 6);
						f_flyVector.Set(Mathf.Sin(angle) * f_info.flyVectorX, Mathf.Cos(angle) * f_info.flyVectorY, 0.0f);
					}
					else if (attackGameCharacter != null)
					{
						// A moving attacker blends the direction away from it with its velocity,
						// both scaled to flyDistance; ground enemies never get a downward part.
						if (attackGameCharacter.IsMoving())
						{
							Vector3 vector = GetPosition() - attackObject.transform.position;
							float angle = Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
							vector.x = Mathf.Sin(angle);
							vector.y = Mathf.Cos(angle);
							f_flyVector.Set(vector.x * f_info.flyDistance,
								((f_info.habitation == Define.TargetHabitation.GROUND) ? Mathf.Abs(vector.y) : vector.y) * f_info.flyDistance, 0.0f);
							Vector3 attackVector = attackGameCharacter.GetVelocity().normalized;
							attackVector.x = Mathf.Abs(attackVector.x) * ((f_damageDirection == Direction.Left) ? -1 : 1) * f_info.flyDistance;
							attackVector.y = ((f_info.habitation == Define.TargetHabitation.GROUND) ? Mathf.Abs(attackVector.y) : attackVector.y) * f_info.flyDistance;
							vector.x = (f_flyVector.x + attackVector.x) / 2;
							vector.y = (f_flyVector.y + attackVector.y) / 2;
							angle = Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
							vector.x = Mathf.Sin(angle);
							vector.y = Mathf.Cos(angle);
							f_flyVector.Set(vector.x * f_info.flyDistance, vector.y * f_info.flyDistance, 0.0f);
						}
						else
							f_flyVector.Set(f_info.flyVectorX * ((f_damageDirection == Direction.Left) ? -1 : 1), f_info.flyVectorY, 0.0f);
					}
					else if (attackObject.name.StartsWith(GimmickObject.GIMMICK_NAME_ATTACK))
					{
						GimmickObject gimmickObject = SearchGimmickObject(attackObject);
						if (gimmickObject == null)
							f_flyVector.Set(f_info.flyVectorX * ((f_damageDirection == Direction.Left) ? -1 : 1), f_info.flyVectorY, 0.0f);
						else if (gimmickObject.IsExplode())
						{
							Vector3 vector = GetPosition() - attackObject.transform.position;
							float angle = Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
							vector.x = Mathf.Sin(angle);
							vector.y = Mathf.Cos(angle);
							f_flyVector.Set(vector.x * f_info.flyDistance,
								((f_info.habitation == Define.TargetHabitation.GROUND) ? Mathf.Abs(vector.y) : vector.y) * f_info.flyDistance, 0.0f);
						}
						else
							f_flyVector.Set(f_info.flyVectorX * ((f_damageDirection == Direction.Left) ? -1 : 1), f_info.flyVectorY, 0.0f);
					}
					else
					{
						BaseCharacter attackBaseCharacter = SearchBaseCharacter(attackObject, PREFIX_NAME, false);
						if (attackBaseCharacter != null)
						{
							Enemy enemy = attackBaseCharacter as Enemy;
							// Enemies hit by a flying enemy blend in that enemy's fly vector in
							// the same way.
							if (enemy.IsDefeat())
							{
								Vector3 vector = GetPosition() - attackObject.transform.position;
								float angle = Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
								vector.x = Mathf.Sin(angle);
								vector.y = Mathf.Cos(angle);
								f_flyVector.Set(vector.x * f_info.flyDistance,
									((f_info.habitation == Define.TargetHabitation.GROUND) ? Mathf.Abs(vector.y) : vector.y) * f_info.flyDistance, 0.0f);
								Vector3 attackVector = enemy.GetFlyVector().normalized;
								attackVector.x = Mathf.Abs(attackVector.x) * ((f_damageDirection == Direction.Left) ? -1 : 1) * f_info.flyDistance;
								attackVector.y = ((f_info.habitation == Define.TargetHabitation.GROUND) ? Mathf.Abs(attackVector.y) : attackVector.y) * f_info.flyDistance;
								vector.x = (f_flyVector.x + attackVector.x) / 2;
								vector.y = (f_flyVector.y + attackVector.y) / 2;
								angle = Mathf.Atan2(vector.x, vector.y) * Mathf.Rad2Deg;
								vector.x = Mathf.Sin(angle);
								vector.y = Mathf.Cos(angle);
								f_flyVector.Set(vector.x * f_info.flyDistance, vector.y * f_info.flyDistance, 0.0f);
							}
						}
						else
							f_flyVector.Set(f_info.flyVectorX * ((f_damageDirection == Direction.Left) ? -1 : 1), f_info.flyVectorY, 0.0f);
					}
					// Critical hits scale the whole flight by flyMagnification.
					if (critically)
						f_flyVector *= f_info.flyMagnification;
				}
				if (!f_fainted)
				{
					f_fainted = true;
					if (attackGameCharacter != null)
						attackGameCharacter.AddNumOfDefeatEnemy();
				}
				if (IsDefeat())
					DisableHitPointGauge();
				if (gameCharacter != null)
					SetAttackCharacter(gameCharacter);
				// Enters hit stop unless _Defeat has already run.
				if (!f_defeated)
					SetPhase(PHASE_HIT_STOP);
			}
			else
			{
				if (attackObject != null)
				{
					BaseCharacter attackBaseCharacter = SearchBaseCharacter(attackObject, GameCharacter.PREFIX_NAME);
					if (attackBaseCharacter != null)
					{
						GameCharacter attackCharacter = attackBaseCharacter as GameCharacter;
						if (attackCharacter != null && attackCharacter.CanConfusion())
						{
							// Only enemies that can attack and are not already confused can be
							// confused.
							if (f_info.attackPoint > 0 && GetConfuseTurn() < 0 &&
								Random.Range(0, 100) < attackCharacter.GetConfuseProbability())
								SetConfusion(attackCharacter.GetConfuseAttackProbability(),
									attackCharacter.GetMaxOfConfuseTurn(),
									attackCharacter.GetConfuseDamageMagnification());
						}
					}
				}
				SetPhase(PHASE_KNOCK_BACK);
			}
			return defeated;
		}
		/// <summary>
		/// Player contact: records a hit-stop entry and applies the attacker's hits.
		/// </summary>
		public void Damage(GameCharacter gameCharacter, GameObject attackObject, GameWeaponSprite weaponSprite = null)
		{
			if (!ExistsAttackObject(attackObject))
			{
				Vector3 position = f_rigidbody.gameObject.transform.position;
				// The effect point sits 10 above the bottom for hits from below, and 10 below the
				// top for the others.
				if (attackObject.transform.position.y < position.y)
					position.y += 10.0f;
				else
					position.y += f_halfCollideSize.y * 2.0f - 10.0f;

				AttackData data = new AttackData();
				data.attackCharacter = gameCharacter;
				data.attackWeaponSprite = weaponSprite;
				data.stopTime = 0;
				// Body hits pause the attacker's physics; OnUpdate resumes it when the record is
				// released.
				data.lastPhysics = (weaponSprite == null) ? gameCharacter.IsPhysics() : false;
				if (data.lastPhysics)
					gameCharacter.PausePhysics(true);
				f_attackData.Add(data);

				int count = gameCharacter.GetNumOfSkillAttack();
				Vector2 point = new Vector2(Mathf.Infinity, Mathf.Infinity);
				for (int i = 0; i < count; i++)
				{
					int defensePointBackup = f_defensePoint;
					// Defence ignore lasts for a single hit and is restored after each one.
					if (gameCharacter.IsDefensePointIgnore())
						f_defensePoint = 0;
					point.Set(Mathf.Infinity, Mathf.Infinity);
					bool critically = false;
					Damage(CalcDamage(gameCharacter.GetAttribute(), gameCharacter.GetAttackPointOfDefault(),
							gameCharacter.GetCriticalProbability(), gameCharacter.GetSkillPower(),
							gameCharacter.GetAttackPointMagnification(), ref critically,
							gameCharacter.GetPassiveSkillTargetTypeInfos()), attackObject, position,
							attackObject.transform.position, critically, gameCharacter.IsSkill(), ref point,
							gameCharacter.GetDamageSoundName(critically), i * DELAY_TIME_DAMAGE_POINT, count == 1 ? -1 : i);
					if (point.x != Mathf.Infinity)
						gameCharacter.AddDamageEffect(point, (Define.WeaponType)(-1), weaponSprite);
					if (attackObject.name.IndexOf(WEAPON_NAME) >= 0 && weaponSprite != null)
						weaponSprite.SetHitCollider(f_rigidbody.collider);
					if (count > 1 && i < count - 1)
						f_attackObjects.RemoveAll(e => e == attackObject);
					f_defensePoint = defensePointBackup;
				}
			}
		}

		/// <summary>
		/// Raises the magnification to the largest entry matching this enemy's type; it is never
		/// lowered.
		/// </summary>
		public override int CalcDamage(Define.Attribute attribute, int attackPoint, int criticalProbability, float skillPower, float apMagnification, ref bool critically, List<SkillTargetType> skillTargetTypeInfos)
		{
			for (int i = 0; i < skillTargetTypeInfos.Count; i++)
			{
				if (f_info.type == skillTargetTypeInfos[i].type && apMagnification < skillTargetTypeInfos[i].apMagnification)
					apMagnification = skillTargetTypeInfos[i].apMagnification;
			}
			return base.CalcDamage(attribute, attackPoint, criticalProbability, skillPower, apMagnification, ref critically, skillTargetTypeInfos);
		}

		/// <summary>
		/// Skill power counts only in the skill or attack phase, and only when the skill was chosen
		/// this turn.
		/// </summary>
		public override float GetSkillPower()
		{
			if (GetPhase() == PHASE_SKILL || GetPhase() == PHASE_ATTACK)
			{
				if (f_info.activeSkill != Define.ActiveSkill.NONE && f_skillAttacked)
				{
					return Data.GetActiveSkillInfo(f_info.activeSkill).power;
				}
			}
			return 0.0f;
		}

		public override int GetNumOfSkillAttack()
		{
			if (GetPhase() == PHASE_SKILL)
			{
				if (f_info.activeSkill == Define.ActiveSkill.TORNADO || f_info.activeSkill == Define.ActiveSkill.MILITARY)
					return f_info.activeSkillParam;
			}
			return 1;
		}

		public override Define.ActiveSkill GetActiveSkill()
		{
			return f_info.activeSkill;
		}

		public override Define.PassiveSkill GetPassiveSkill()
		{
			return f_info.passiveSkill;
		}

		public override CryptArray<CryptInt, int> GetPassiveSkillParams()
		{
			return f_info.passiveSkillParams;
		}

		public override int GetHitPointMax()
		{
			return f_info.hitPoint;
		}

		public override void ResetDefensePoint()
		{
			f_defensePoint = f_info.defensePoint;
		}

		/// <summary>
		/// Adds TargetInfo's critical chance to the base value.
		/// </summary>
		public override int GetCriticalProbability(bool force = false)
		{
			return base.GetCriticalProbability() + f_info.criticalProbability;
		}

		public override string GetDamageSoundName(bool critical)
		{
			if (f_weaponInfo != null)
			{
				if (critical)
					return f_weaponInfo.friendCriticalSoundName;
				else
					return f_weaponInfo.friendDamageSoundName;
			}
			return null;
		}

		public override AnimationSprite AddDamageEffect(Vector2 point, Define.WeaponType weaponType = (Define.WeaponType)(-1), GameWeaponSprite weaponSprite = null)
		{
			return AddDamageEffect(point, weaponType, weaponSprite, false);
		}
		/// <summary>
		/// Normal effects also stop a PROMINENCE descent; with fix, a shock effect is tracked
		/// directly in f_damageEffects.
		/// </summary>
		public AnimationSprite AddDamageEffect(Vector2 point, Define.WeaponType weaponType, GameWeaponSprite weaponSprite, bool fix)
		{
			if (!fix)
			{
				AnimationSprite animationSprite = base.AddDamageEffect(point, weaponType, weaponSprite);
				if (GetPhase() == PHASE_ATTACK && f_weaponInfo != null)
				{
					if (f_weaponInfo.type == Define.WeaponType.PROMINENCE)
					{
						f_attackCancelled = true;
						f_sprite.CancelMovePosition(f_prefabName);
					}
				}
				return animationSprite;
			}

			AnimationSprite eff = graphic.AddSprite(typeof(AnimationSprite), this) as AnimationSprite;
			eff.SetData("AnimPrefabs/game/eff_damage_shock1");
			eff.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
			eff.SetPosition(point.x, point.y, LAYER_DAMAGE_EFFECT);
			eff.PlayAnimation("Open");
			DamageEffectData data = new DamageEffectData();
			data.animationSprite = eff;
			f_damageEffects.Add(data);
			return eff;
		}

		/// <summary>
		/// Restores full hit points and defence.
		/// </summary>
		public override void Recovery(bool effectPlayed = true, int delayTime = 0)
		{
			base.Recovery(effectPlayed, delayTime);
			ResetDefensePoint();
			f_skillAttacked = false;
			f_hitPoint = f_info.hitPoint;
		}

		public void SetChipInfo(StageConstruct.ChipInfo chipInfo)
		{
			f_chipInfo = chipInfo;
		}

		public TargetInfo GetInfo()
		{
			return f_info;
		}

		public bool IsBoss()
		{
			return f_info.boss;
		}

		/// <summary>
		/// Stun takes a free slot; with none free, the call does nothing. The effect is shown only
		/// when no other ailment is held.
		/// </summary>
		public void SetDisableTurn(int disableTurn, string effectPath)
		{
			int index = GetAilmentIndex(AilmentType.None);
			if (index != -1)
			{
				f_disableTurn.value = disableTurn;
				SetAilmentType(AilmentType.Stun, index);
				if (disableTurn > 0 && !string.IsNullOrEmpty(effectPath))
				{
					f_disableEffectPath = "AnimPrefabs/" + effectPath;
					f_effectSprites[EFFECT_AILMENT_1 + index].SetData("AnimPrefabs/" + effectPath);
					f_effectSprites[EFFECT_AILMENT_1 + index].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
					f_effectSprites[EFFECT_AILMENT_1 + index].SetParentGameObject(f_sprite.GetGameObject("null_eff2"));
					f_effectSprites[EFFECT_AILMENT_1 + index].SetPosition(0.0f, 0.0f, -0.05f);
					bool show = true;
					for (int i = 0; i < f_ailmentTypes.Length; i++)
					{
						if (f_ailmentTypes[i] != AilmentType.Stun && f_ailmentTypes[i] != AilmentType.None)
						{
							show = false;
							break;
						}
					}
					if (show)
					{
						f_effectSprites[EFFECT_AILMENT_1 + index].Show();
						f_effectSprites[EFFECT_AILMENT_1 + index].PlayAnimation("Open");
					}

					if (GetCurrentMotionType() == MotionType.Idle)
						PlayMotion(MotionType.Lose, true);
				}
			}
		}
		public int GetDisableTurn()
		{
			return f_disableTurn.value;
		}
		/// <summary>
		/// Sets the reset flag when the turns reach zero.
		/// </summary>
		public void SubDisableTurn()
		{
			if (GetDisableTurn() > 0)
			{
				f_disableTurn.value--;
				if (GetDisableTurn() == 0)
					f_disableTurnReset = true;
			}
		}
		public bool IsDisableTurnReset()
		{
			return f_disableTurnReset;
		}
		/// <summary>
		/// Clears the stun and unloads its effect unless another live stunned enemy uses the same
		/// path, or any enemy is confused while this path is the confusion effect.
		/// </summary>
		public void ResetDisableTurnEffect()
		{
			f_disableTurnReset = false;
			if (GetConfuseTurn() < 0)
				PlayMotion(MotionType.Idle, true);
			int index = ResetAilmentType(AilmentType.Stun);
			bool resourceUnload = true;
			List<Enemy> gameEnemies = Work.game.GetEnemies();
			for (int i = 0; i < gameEnemies.Count; i++)
			{
				if ((gameEnemies[i] != this && !gameEnemies[i].IsFainted() &&
					gameEnemies[i].GetDisableTurn() > 0 && gameEnemies[i].GetDisableEffectPath() == f_disableEffectPath) ||
					(gameEnemies[i].GetConfuseTurn() >= 0 && "AnimPrefabs/game/eff_debuff_confuse1" == f_disableEffectPath))
				{
					resourceUnload = false;
					break;
				}
			}
			if (resourceUnload)
				resource.UnloadRsPrefab(f_disableEffectPath);
			f_disableEffectPath = null;
			f_effectSprites[EFFECT_AILMENT_1 + index].SetData(null);
			f_effectSprites[EFFECT_AILMENT_1 + index].Hide();
			ResetAilmentEffectShown(index);
		}
		public string GetDisableEffectPath()
		{
			return f_disableEffectPath;
		}

		public Vector3 GetFlyVector()
		{
			return f_flyVector;
		}

		public int GetNumOfSufferDamage()
		{
			return f_numSufferDamage.value;
		}

		public void CountDown()
		{
			SetPhase(PHASE_COUNT_DOWN);
		}

		public bool CanCountDown()
		{
			return Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN && CanAttack() && f_numCountDown.value > 0;
		}

		public int GetNumOfCountDown()
		{
			return f_numCountDown.value;
		}

		public void KnockBack()
		{
			SetPhase(PHASE_KNOCK_BACK);
		}

		public void HitStop()
		{
			SetPhase(PHASE_HIT_STOP);
		}

		public bool IsDefeat()
		{
			return GetPhase() == PHASE_FAINT;
		}
		public void SetConfusion(int attackProbability, int maxTurn, int damageMagnification)
		{
			int index = GetAilmentIndex(AilmentType.None);
			if (index != -1)
			{
				f_confuseAttackProbability.value = attackProbability;
				f_confuseTurn.value = 0;
				f_maxConfuseTurn.value = maxTurn;
				f_confuseDamageMagnification.value = damageMagnification;
				SetAilmentType(AilmentType.Confuse, index);
				f_effectSprites[EFFECT_AILMENT_1 + index].SetData("AnimPrefabs/game/eff_debuff_confuse1");
				f_effectSprites[EFFECT_AILMENT_1 + index].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
				f_effectSprites[EFFECT_AILMENT_1 + index].SetParentGameObject(f_sprite.GetGameObject("null_eff2"));
				f_effectSprites[EFFECT_AILMENT_1 + index].SetPosition(0.0f, 0.0f, -0.05f);
				bool show = true;
				for (int i = 0; i < f_ailmentTypes.Length; i++)
				{
					if (f_ailmentTypes[i] != AilmentType.Confuse && f_ailmentTypes[i] != AilmentType.None)
					{
						show = false;
						break;
					}
				}
				if (show)
				{
					f_effectSprites[EFFECT_AILMENT_1 + index].Show();
					f_effectSprites[EFFECT_AILMENT_1 + index].PlayAnimation("Open");
				}
				if (GetCurrentMotionType() == MotionType.Idle)
					PlayMotion(MotionType.Lose, true);
			}
		}
		public int GetConfuseTurn()
		{
			return f_confuseTurn.value;
		}
		/// <summary>
		/// With max 2, turns 0, 1 and 2 stay confused; at 3 this returns true.
		/// </summary>
		public bool CheckConfuseRecover()
		{
			if (f_confuseTurn.value > f_maxConfuseTurn.value)
			{
				f_confuseReset = true;
				return true;
			}
			return false;
		}
		public void AddConfuseTurn()
		{
			f_confuseTurn.value++;
		}
		public bool IsConfuseRecover()
		{
			return f_confuseReset;
		}
		public void RecoverConfuse()
		{
			f_confuseTurn.value = -1;
			f_confuseReset = false;
			if (GetDisableTurn() <= 0)
				PlayMotion(MotionType.Idle, true);
			int index = ResetAilmentType(AilmentType.Confuse);
			f_effectSprites[EFFECT_AILMENT_1 + index].SetData(null);
			f_effectSprites[EFFECT_AILMENT_1 + index].Hide();
			ResetAilmentEffectShown(index);
		}

		/// <summary>
		/// Restores the count to max; digits turn red at 1 or less and white otherwise.
		/// </summary>
		public void ResetCountDown()
		{
			if (Work.game.GetClearType() == Define.GameClearType.ATTACK_COUNT_DOWN)
			{
				f_numCountDown.value = f_info.attackCountDownMax;
				f_hitPointSprite.SetNumberValue(f_numCountDown.value, MenuSprite.AlignmentType.Center, false, "number_00_5");
				if (f_numCountDown.value <= 1)
				{
					for (int i = 0; i < 3; i++)
						f_hitPointSprite.SetColor(COLOR_NUMBER_ATTENTION, string.Empty + i, "number_00_5");
				}
				if (f_numCountDown.value <= 1)
				{
					for (int i = 0; i < 3; i++)
						f_hitPointSprite.SetColor(COLOR_NUMBER_ATTENTION, string.Empty + i, "number_00_5");
				}
				else
				{
					for (int i = 0; i < 3; i++)
						f_hitPointSprite.SetColor(Color.white, string.Empty + i, "number_00_5");
				}
			}
		}

		/// <summary>
		/// Two ailments restart the blinking; a single ailment shows its effect; none shows
		/// nothing.
		/// </summary>
		public void ShowAilmentEffect()
		{
			f_ailmentEffectPause = false;
			int count = 0;
			for (int i = 0; i < f_ailmentTypes.Length; i++)
			{
				if (f_ailmentTypes[i] == AilmentType.None)
					count++;
			}
			if (count == 0)
				ResetAilmentEffectShown(0);
			else if (count != AILMENT_MAX)
			{
				for (int i = 0; i < f_ailmentTypes.Length; i++)
				{
					if (f_ailmentTypes[i] != AilmentType.None)
					{
						int index = GetAilmentIndex(f_ailmentTypes[i]);
						f_effectSprites[EFFECT_AILMENT_1 + index].Show();
						f_effectSprites[EFFECT_AILMENT_1 + index].PlayAnimation("Open");
						break;
					}
				}
			}
		}
		public void HideAilmentEffect()
		{
			f_ailmentEffectPause = true;
			f_effectSprites[EFFECT_AILMENT_1].Hide();
			f_effectSprites[EFFECT_AILMENT_2].Hide();
		}

		public static void SetTicketDropRate(int rate)
		{
			f_ticketDropRate.value = rate;
		}
		public static int GetTicketDropRate()
		{
			return f_ticketDropRate.value;
		}

		public static void SetCharacterDropRate(int rate)
		{
			f_characterDropRate.value = rate;
		}
		public static int GetCharacterDropRate()
		{
			return f_characterDropRate.value;
		}

		public static void SetAttackPointMagnificationAll(float magnification)
		{
			f_attackPointMagnificationAll = magnification;
		}
		public static float GetAttackPointMagnificationAll()
		{
			return f_attackPointMagnificationAll;
		}

		public static void SetIncreaseTicketNumber(int number)
		{
			Enemy.f_ticketNumber.value = number;
		}
		public static int GetIncreaseTicketNumber()
		{
			return Enemy.f_ticketNumber.value;
		}

		/// <summary>
		/// Drop marker: plays at the enemy, then flies to the menu icon and refreshes the counts.
		/// </summary>
		private class DropItemSprite : AnimationSprite
		{
			private static readonly float ABSORPTION_TIME = 70.0f;

			private Define.RewardType f_rewardType = Define.RewardType.ITEM;
			private bool f_absorption = false;
			private Define.TreasureBoxType f_treasureBoxType = Define.TreasureBoxType.NORMAL;
			private bool f_initialized = false;

			public override void OnAwake()
			{
				base.OnAwake();
				SetName("DropItemSprite");
				Hide();
			}

			public override void OnUpdate()
			{
				base.OnUpdate();
				if (f_absorption && !IsPositionMoving())
				{
					f_absorption = false;
					Work.game.GetGameMenu().SetItemCount(Define.RewardType.COIN, Define.TreasureBoxType.NORMAL, Work.game.GetNumOfDropItems(Define.RewardType.COIN, Define.TreasureBoxType.NORMAL));
					Work.game.GetGameMenu().SetItemCount(Define.RewardType.ITEM, f_treasureBoxType, Work.game.GetNumOfDropItems(Define.RewardType.ITEM, f_treasureBoxType));
					Hide();
				}
			}

			public void Play(Define.RewardType rewardType, Define.TreasureBoxType treasureBoxType, float x, float y, float z)
			{
				// The prefab is changed only when the reward kind or box type differs from the
				// last one.
				if (rewardType == Define.RewardType.COIN)
				{
					if (f_rewardType != Define.RewardType.COIN)
						SetData("AnimPrefabs/game/eff_drop2");
				}
				else if (f_treasureBoxType != treasureBoxType || !f_initialized)
				{
					f_initialized = true;
					if (treasureBoxType == Define.TreasureBoxType.NORMAL)
						SetData("AnimPrefabs/game/eff_drop1");
					else
						SetData("AnimPrefabs/game/eff_drop3");
				}
				f_rewardType = rewardType;
				f_treasureBoxType = treasureBoxType;
				Show();
				SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
				SetPosition(x, y, z);
				PlayAnimation("Open");
			}

			public bool IsPlaying()
			{
				// Counts as playing while animating, or while a non-wait animation controller
				// exists.
				return IsAnimating() || (!IsAnimating(Menu.ANIMATION_WAIT_HASH) && ExistsAnimationController());
			}

			public void Absorption()
			{
				f_absorption = true;
				Camera targetCamera = Work.game.GetStage().GetStageCamera();
				Vector3 position = targetCamera.GetCameraOfUnityEngine().WorldToScreenPoint(GetPosition());
				// Scaling by the ortho-size ratio keeps the on-screen size the same after the
				// camera change.
				float size = Work.cameras[0].GetOrthographicSize() / targetCamera.GetOrthographicSize();
				SetPosition(Work.cameras[0].GetCameraOfUnityEngine().ScreenToWorldPoint(position));
				SetScale(size, size, 1.0f);
				SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
				// Frames = target x / 70, truncated to int: an x of 700 gives 10 frames.
				MovePosition(Work.game.GetGameMenu().GetItemPosition(f_rewardType, f_treasureBoxType), (int)(Work.game.GetGameMenu().GetItemPosition(f_rewardType, f_treasureBoxType).x / ABSORPTION_TIME), Mathf.InterpolationMode.Sub);
			}

			public bool IsAbsorption()
			{
				return f_absorption;
			}
		}
	}
}
