/*
 * Plays a frame-driven skill cut-in: a menu sprite with character portraits opens, the attackers
 * and their targets are moved onto it and animated through an attack, then everything is put back.
 * Play stores the mode, the side and copies of the character lists, then sets the first phase.
 * OnUpdate calls one phase method per tick; each phase does its setup when its phase time is 0 and
 * moves on with SetPhase once its wait condition holds. _Open records each character's parent,
 * offsets, shadow and idle state, and ResetCharacter restores from those records, so the two must
 * stay paired. Active skills go straight from open to close. Combination skills run target-in,
 * character-in, the timed attack, target-out and close, while support skills leave either through
 * a wipe fade or through a jump-out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evlelia {
	public class SkillCutin : Task {
		/// <summary>
		/// Chooses the path after _Open: ActiveSkill closes right after the portrait animation,
		/// CombinationSkill runs the timed group attack, and SupportSkill runs the skill of the
		/// helper in f_characters[0].
		/// </summary>
		public enum Mode {
			ActiveSkill,
			CombinationSkill,
			SupportSkill,
		};
		/// <summary>
		/// Which side attacks. Friend puts attackers at negative x and targets at positive x; Enemy
		/// mirrors every x.
		/// </summary>
		public enum OffenseType {
			Friend,
			Enemy,
		}
		/// <summary>
		/// Phase numbers handled by OnUpdate. PHASE_IDLE has no handler, so in that phase the task
		/// does nothing and IsPlaying returns false.
		/// </summary>
		private const int PHASE_IDLE = 0;
		private const int PHASE_OPEN = 1;
		private const int PHASE_TARGET_IN = 2;
		private const int PHASE_CHARACTER_IN = 3;
		private const int PHASE_COMBINATION_SKILL = 4;
		private const int PHASE_SUPPORT_SKILL = 5;
		private const int PHASE_SUPPORT_SKILL_FADE_OUT = 6;
		private const int PHASE_SUPPORT_SKILL_FADE_IN = 7;
		private const int PHASE_CHARACTER_OUT = 8;
		private const int PHASE_TARGET_OUT = 9;
		private const int PHASE_CLOSE = 10;

		/// <summary>
		/// Extra y for enemies whose habitation is SKY, so flying ones sit 50 units above their
		/// slot in every layout.
		/// </summary>
		private static readonly float TARGET_SKY_POSITION_OFFSET = 50.0f;
		/// <summary>
		/// Frame counts passed to Jump for the entrance jump and for the return jump.
		/// </summary>
		private static readonly int FRAME_TIME_JUMP_BEGIN = 10;
		private static readonly int FRAME_TIME_JUMP_ENDED = 20;
		/// <summary>
		/// Combination timing: Win starts at phase time 10, and attacks start at 10 + 25 = 35, plus
		/// DelayTimes[i] when delays are on.
		/// </summary>
		private static readonly int FRAME_TIME_MOTION_SQUAT = 10;
		// 敵の当たり判定がいつ出てくるかも監視して、タイミング調整する
		private static readonly int FRAME_TIME_MOTION_WIN = 25;
		/// <summary>
		/// Dash durations in frames. The straight melee dash uses MOVE_TIME_WEAPON_SWORD and the
		/// two-point ADJUSTED_SPOT path uses MOVE_TIME_WEAPON_KUNAI.
		/// </summary>
		private static readonly int MOVE_TIME_WEAPON_SWORD = 10;
		/// <summary>
		/// A melee dash ends 300 units past the attacker's slot toward the targets. The
		/// ADJUSTED_SPOT path first rises 200 units at the halfway x.
		/// </summary>
		public static readonly float MOTION_MELEE_ADD_X_POSITION = 300.0f;
		public static readonly float MOTION_MELEE_ADD_Y_POSITION = 200.0f;
		private static readonly int MOVE_TIME_WEAPON_KUNAI = 10;
		/// <summary>キャラクターの位置</summary>
		private static readonly Vector3[][] CharacterPositions = new Vector3[][] {
			// １人
			new Vector3[] {
				new Vector3(200, -160, -1),
			},
			// ２人
			new Vector3[] {
				new Vector3(160, -160, -1),
				new Vector3(250, -160 * 1f, -1 * 1.1f),
			},
			// ３人
			new Vector3[] {
				new Vector3(110, -160, -1),
				new Vector3(200, -160, -1 * 1.1f),
				new Vector3(290, -160, -1 * 1.2f),
			},
			// ４人
			new Vector3[] {
				new Vector3(110, -160 * 1f, -1f),
				new Vector3(160, -160 * 0.5f, -1f * 0.5f),
				new Vector3(200, -160, -1 * 1.1f),
				new Vector3(250, -160 * 0.5f, -1f * 0.6f),
			},
			// ５人
			new Vector3[] {
				new Vector3(110, -160 * 1f, -1f),
				new Vector3(160, -160 * 0.5f, -1f * 0.5f),
				new Vector3(200, -160, -1 * 1.1f),
				new Vector3(250, -160 * 0.5f, -1f * 0.6f),
				new Vector3(290, -160, -1 * 1.2f),
			},
		};

		/// <summary>効果エフェクトの位置</summary>
		public static readonly Vector3[][] EffectEntryPositions = new Vector3[][] {
			// １人
			new Vector3[] {
				new Vector3(200, -160, -5),
			},
			// ２人
			new Vector3[] {
				new Vector3(160, -50, -5),
				new Vector3(400, -150, -5),
			},
			// ３人
			new Vector3[] {
				new Vector3(100, -200, -5),
				new Vector3(200, 40, -5),
				new Vector3(400, -150, -5),
			},
			// ４人
			new Vector3[] {
				new Vector3(90, -60, -5),
				new Vector3(210, 100, -5),
				new Vector3(350, -160, -5),
				new Vector3(510, -40, -5),
			},
			// ５人
			new Vector3[] {
				new Vector3(110, -100, -5),
				new Vector3(160, -130, -5),
				new Vector3(200, -160, -5),
				new Vector3(250, -190, -5),
				new Vector3(290, -210, -5),
			},
		};

		/// <summary>
		/// Per-slot frame offsets used only when f_delayTimeFlag is set: slots 0 to 3 attack at
		/// frames 35, 39, 43 and 47, and each slot's hit follows 7 frames after its attack.
		/// </summary>
		public static readonly int[] DelayTimes = new int[] {
			0,4,8,12
		};

		/// <summary>
		/// Record taken in _Open of everything the cut-in changes on one character, so
		/// ResetCharacter can undo it. index is that character's position in f_characters after a
		/// combination reorder.
		/// </summary>
		private class CharacterOriginInfo {
			public int index;
			public GameObject parentObject;
			public bool shadowShown;
			/// <summary>
			/// spritePosition is the sprite's offset from its parent and rigidbodyPosition is the
			/// position's offset from the sprite, both measured before anything moves.
			/// </summary>
			public Vector3 spritePosition = new Vector3();
			public Vector3 rigidbodyPosition = new Vector3();
			public Vector3 shadowScale = new Vector3();
			/// <summary>
			/// Recorded only for attackers; ResetCharacter calls Idle() again when it was true.
			/// </summary>
			public bool idle = true;
		};

		/// <summary>
		/// Creates the one menu sprite reused by every play. _Open loads a prefab into it, and
		/// _Close or _SupportSkillFadeIn unload it with SetData(null).
		/// </summary>
		public override void OnAwake() {
			SetName("SkillCutin");
			f_menuSprite = graphic.AddMenuSprite(typeof(MenuSprite), null);
		}

		/// <summary>
		/// Runs the current phase's handler once per update. Each handler reads GetPhaseTime and
		/// treats 0 as its first tick.
		/// </summary>
		public override void OnUpdate() {
			switch(GetPhase()) {
			case PHASE_OPEN:
				_Open();
				break;
			case PHASE_TARGET_IN:
				_TargetIn();
				break;
			case PHASE_CHARACTER_IN:
				_CharacterIn();
				break;
			case PHASE_COMBINATION_SKILL:
				_CombinationSkill();
				break;
			case PHASE_SUPPORT_SKILL:
				_SupportSkill();
				break;
			case PHASE_SUPPORT_SKILL_FADE_OUT:
				_SupportSkillFadeOut();
				break;
			case PHASE_SUPPORT_SKILL_FADE_IN:
				_SupportSkillFadeIn();
				break;
			case PHASE_CHARACTER_OUT:
				_CharacterOut();
				break;
			case PHASE_TARGET_OUT:
				_TargetOut();
				break;
			case PHASE_CLOSE:
				_Close();
				break;
			}
		}

		/// <summary>
		/// On its first tick this loads the cut-in prefab, assigns portraits and records every
		/// character, and it reorders f_characters for combinations; on later ticks it waits for
		/// the menu's wait animation.
		/// </summary>
		private void _Open() {
			if(GetPhaseTime() == 0) {
				// Record arrays are sized to the lists given to Play and are read again at the end
				// by ResetCharacter.
				f_characterOriginInfos = new CharacterOriginInfo[f_characters.Count];
				f_targetCharacterOriginInfos = new CharacterOriginInfo[f_targetCharacters.Count];
				// Combination ID 0 means there is no combination data, so portrait names and
				// depths keep list order.
				CombinationInfo combinationInfo = f_combinationID == 0 ? null : Data.GetCombinationInfo( f_combinationID );
				// The prefab name encodes the side and attacker count; for example, three Friend
				// attackers give game_cutin_player3. _TargetIn builds the same name to find the
				// object it mounts characters on.
				string path2 = "MenuPrefabs/game/game_cutin_" + ( f_offenseType == OffenseType.Friend ? "player" : "enemy" ) + f_characters.Count;
				f_menuSprite.SetData(path2);
				f_menuSprite.SetScale(1.5f, 1.5f, 1.0f);
				f_menuSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT, true);
				for ( int i = 0; i < f_characters.Count; i++ ) {
					string cutinFilePath = string.Empty;
					if ( f_offenseType == OffenseType.Friend ) {
						// Friend attackers must be GameCharacter and enemy attackers Enemy,
						// because the cast result is used directly.
						GameCharacter gameCharacter = f_characters[i] as GameCharacter;
						cutinFilePath = gameCharacter.GetInfo().cutinFilePath;
					} else {
						Enemy enemy = f_characters[i] as Enemy;
						cutinFilePath = enemy.GetInfo().cutinFilePath;
					}
					// Default portrait slot follows list order, so character i fills
					// portrait_cutin(i + 1).
					string spriteName = "portrait_cutin" + ( i + 1 );
					if ( combinationInfo != null ) {
						// Characters are matched to combination slots by the first five characters
						// of their decimal IDs, so IDs need at least five digits. A match moves
						// the portrait to that slot's sprite name and sets its depth.
						string characterSeriesID = f_characters[i].GetID().ToString().Substring( 0, 5 );
						for ( int j = 0; j < combinationInfo.characterIDs.Length; j++ ) {
							if ( combinationInfo.characterIDs[j] > 0 ) {
								if ( combinationInfo.characterIDs[j].ToString().Substring( 0, 5 ) == characterSeriesID ) {
									spriteName = "portrait_cutin" + ( j + 1 );
									// A layer of -1 selects depth 4 - j, so slot 0 gets 4 and slot
									// 2 gets 2; any other value is used as the depth directly.
									if( combinationInfo.characterLayers[j] == -1 ){
										f_menuSprite.SetDepth( 4-j, spriteName );
									} else {
										f_menuSprite.SetDepth( combinationInfo.characterLayers[j], spriteName );
									}
									break;
								}
							}
						}
					}
					f_menuSprite.SetTexture("Textures/" + cutinFilePath, spriteName);
					f_characterOriginInfos[i] = new CharacterOriginInfo();
					// Offsets are kept relative to the parent and sprite so they still apply after
					// ResetCharacter puts the character back under its old parent.
					f_characterOriginInfos[i].spritePosition = f_characters[i].GetPositionOfSprite() - f_characters[i].GetPositionOfParent();
					f_characterOriginInfos[i].rigidbodyPosition = f_characters[i].GetPosition() - f_characters[i].GetPositionOfSprite();
					f_characterOriginInfos[i].parentObject = f_characters[i].GetParent();
					f_characterOriginInfos[i].shadowShown = f_characters[i].IsShadowShown();
					f_characterOriginInfos[i].shadowScale = f_characters[i].GetShadowScale();
					f_characterOriginInfos[i].idle = f_characters[i].IsIdle();
				}
				// Targets get the same record minus idle, which ResetCharacter does not use for
				// them.
				for ( int k = 0; k < f_targetCharacters.Count; k++ ) {
					f_targetCharacterOriginInfos[k] = new CharacterOriginInfo();
					f_targetCharacterOriginInfos[k].spritePosition = f_targetCharacters[k].GetPositionOfSprite() - f_targetCharacters[k].GetPositionOfParent();
					f_targetCharacterOriginInfos[k].rigidbodyPosition = f_targetCharacters[k].GetPosition() - f_targetCharacters[k].GetPositionOfSprite();
					f_targetCharacterOriginInfos[k].parentObject = f_targetCharacters[k].GetParent();
					f_targetCharacterOriginInfos[k].shadowShown = f_targetCharacters[k].IsShadowShown();
					f_targetCharacterOriginInfos[k].shadowScale = f_targetCharacters[k].GetShadowScale();
				}
				// Rebuilds f_characters in combination slot order, skipping slots whose ID is 0,
				// and stores in each record where that character ended up. Example: slots [B, 0,
				// A] with list [A, B] give the new list [B, A], with A's record index 1 and B's
				// index 0. The records stay in the old order.
				if( combinationInfo != null ){
					BaseCharacter[] characters = new BaseCharacter[f_characters.Count];
					int currentIndex = 0;
					for ( int i = 0; i < combinationInfo.characterIDs.Length; i++ ) {
						if( combinationInfo.characterIDs[i] != 0 ){
							for ( int j = 0; j < f_characters.Count; j++ ) {
								if ( combinationInfo.characterIDs[i].ToString().Substring( 0, 5 ) == f_characters[j].GetID().ToString().Substring( 0, 5 ) ) {
									f_characterOriginInfos[j].index = currentIndex;
									characters[currentIndex++] = f_characters[j];
									break;
								}
							}
						}
					}
					f_characters = new List<BaseCharacter>( characters );
				}
				// The menu is shown and its Open animation started only after all textures and
				// depths are set.
				f_menuSprite.Show();
				f_menuSprite.PlayAnimation( "Open" );
				sound.effect.PlayOneShot( Constant.SE_CUTIN );
			} else if ( f_menuSprite.IsAnimating( Menu.ANIMATION_WAIT_HASH) ) {
				if ( f_mode == Mode.ActiveSkill ) {
					SetPhase( PHASE_CLOSE );
				} else {
					SetPhase( PHASE_TARGET_IN );
				}
			}
		}

		/// <summary>
		/// On its first tick this mounts the attackers and up to five targets on the prefab, sets
		/// their size and facing, and slides the targets in from off-screen. On a later tick it
		/// creates each attacker's effect sprites.
		/// </summary>
		private void _TargetIn() {
			if(GetPhaseTime() == 0) {
				// Off-screen x is half the camera rect width plus 200; for example, a width of
				// 1136 gives 768. Friend plays bring targets in from the positive side and Enemy
				// plays from the negative side.
				Rect rect = Work.cameras[ 0 ].GetRect();
				float x = 0.0f;
				float scaleValue = 0.0f;
				float targetScaleValue = 0.0f;
				if(f_offenseType == OffenseType.Friend) {
					x = (( rect.width * 0.5f ) + 200.0f);
					scaleValue = 1.0f;
					targetScaleValue = -1.0f;
				} else {
					x = -( ( rect.width * 0.5f ) + 200.0f);
					scaleValue = -1.0f;
					targetScaleValue = 1.0f;
				}
				GameObject mountParent = f_menuSprite.GetGameObject( "MenuPrefabs/game/game_cutin_" + ( f_offenseType == OffenseType.Friend ? "player" : "enemy" ) + f_characters.Count );
				for(int i = 0;i < f_characters.Count;i++) {
					// When a Friend helper has a random following index, the skill used for sizing
					// is taken from Work.game's character at that index.
					Define.ActiveSkill activeSkill = f_characters[i].GetActiveSkill();
					if ( f_offenseType == OffenseType.Friend ) {
						GameCharacter gameChr = f_characters[i] as GameCharacter;
						if ( gameChr != null ) {
							int index = gameChr.GetRandomActiveSkillIndex();
							if ( index != -1 ) {
								activeSkill = Work.game.GetCharacters()[index].GetActiveSkill();
							}
						}
					}
					f_characters[i].SetParent(mountParent);
					// These three assist skills draw the attacker at 65% size; the sign of the x
					// scale still comes from scaleValue, so the facing is kept.
					if(f_mode == Mode.SupportSkill && ( activeSkill == Define.ActiveSkill.ASSIST_DYING_ESCAPE_RESURRECTION
						|| activeSkill == Define.ActiveSkill.ASSIST_GUARD_AND_MOVE_EFFECT
						|| activeSkill == Define.ActiveSkill.ASSIST_GUARD_AND_MOVE_EFFECT_SPOT ) ) {
						f_characters[i].SetScale(scaleValue * 0.65f, 0.65f, 1.0f);
					} else {
						f_characters[i].SetScale(scaleValue, 1.0f, 1.0f);
					}
					f_characters[i].SetRotation(0.0f, 0.0f, 0.0f);
					f_characters[i].HideShadow();
					// The collider is off while on the cut-in; ResetCharacter enables it again.
					f_characters[i].DisableCollider();
					f_characters[i].SetSkillMode(true);
				}
				// Only the first five targets are laid out, because CharacterPositions has rows
				// for one to five characters.
				int numTargets = f_targetCharacters.Count;
				if(numTargets > 5) {
					numTargets = 5;
				}
				for(int i = 0;i < numTargets;i++) {
					f_targetCharacters[i].SetParent(mountParent);
					// Reads the skill from the first attacker only. On Friend plays it is replaced
					// by the random following skill when that index is set.
					Define.ActiveSkill activeSkill = f_characters[0].GetActiveSkill();
					Vector3 targetPosition = CharacterPositions[numTargets - 1][i];
					// The spot skill moves targets 30 units toward the centre; the shift is made
					// before the sign flip, so it works on both sides.
					if ( activeSkill == Define.ActiveSkill.ASSIST_GUARD_AND_MOVE_EFFECT_SPOT ) targetPosition.x -= 30.0f;
					targetPosition.x *= scaleValue;
					// On a Friend play the targets must be Enemy objects, because their TargetInfo
					// is read for the SKY offset.
					if(f_offenseType != OffenseType.Enemy) {
						Enemy enemy = f_targetCharacters[i] as Enemy;
						TargetInfo targetInfo = enemy.GetInfo();
						if(targetInfo.habitation == Define.TargetHabitation.SKY) {
							targetPosition.y += TARGET_SKY_POSITION_OFFSET;
						}
						GameCharacter gameChr = f_characters[0] as GameCharacter;
						if ( gameChr != null ) {
							int index = gameChr.GetRandomActiveSkillIndex();
							if ( index != -1 ) {
								activeSkill = Work.game.GetCharacters()[index].GetActiveSkill();
							}
						}
					}
					f_targetCharacters[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
					// Each target starts at off-screen x with its slot's y and z, then
					// MovePosition slides it into the slot over 10 frames.
					f_targetCharacters[i].SetPosition(x,targetPosition.y,targetPosition.z);
					f_targetCharacters[i].SetPositionOfRigidbody(Vector3.zero);
					f_targetCharacters[i].MovePosition(targetPosition,10,Mathf.InterpolationMode.Sub,Mathf.InterpolationLoopType.None, 0);
					if(f_mode == Mode.SupportSkill && (activeSkill == Define.ActiveSkill.ASSIST_DYING_ESCAPE_RESURRECTION
						|| activeSkill == Define.ActiveSkill.ASSIST_GUARD_AND_MOVE_EFFECT || activeSkill == Define.ActiveSkill.ASSIST_GUARD_AND_MOVE_EFFECT_SPOT)) {
						f_targetCharacters[i].SetScale(targetScaleValue * 0.65f, 0.65f, 1.0f);
					} else {
						f_targetCharacters[i].SetScale(targetScaleValue, 1.0f, 1.0f);
					}
					f_targetCharacters[i].SetRotation(0.0f, 0.0f, 0.0f);
					f_targetCharacters[i].HideShadow();
					f_targetCharacters[i].SetSkillMode( true );
				}
			} else if(f_targetCharacters.Count == 0 || GetPhaseTime() >= ((f_targetCharacters.Count - 1) * 3) + 8) {
				// エフェクト生成
				f_orderList.Clear();
				for(int i = 0;i < f_characters.Count;i++) {
					WeaponInfo weaponInfo = Data.GetWeaponInfo(f_characters[i].GetWeaponType());
					// One damage effect per attacker, placed at its EffectEntryPositions slot with
					// x mirrored on Enemy plays, and hidden until its hit frame.
					f_damageEffectSprites[i] = graphic.AddSprite(typeof(AnimationSprite), null) as AnimationSprite;
					f_damageEffectSprites[i].SetData("AnimPrefabs/" + weaponInfo.damageEffectFilePath);
					Vector3 position = EffectEntryPositions[f_characters.Count - 1][i];
					if(f_offenseType == OffenseType.Enemy) {
						position.x *= -1.0f;
					}
					f_damageEffectSprites[i].SetPosition(position);
					f_damageEffectSprites[i].Hide();
					// Attack effects are made only for melee attackers with an attack effect path
					// in a combination play. Each is parented to the named object on the
					// character's sprite and registered with its animation player; ResetCharacter
					// undoes both.
					if(!string.IsNullOrEmpty(weaponInfo.attackEffectFilePath) && f_characters[i].GetAttackType() == Define.AttackType.MELEE && f_mode == Mode.CombinationSkill) {
						f_attackEffectSprites[i] = graphic.AddSprite(typeof(AnimationSprite), null) as AnimationSprite;
						f_attackEffectSprites[i].SetData("AnimPrefabs/" + weaponInfo.attackEffectFilePath);
						f_attackEffectSprites[i].SetParentGameObject(f_characters[i].GetGameObjectOfSprite(weaponInfo.parentObjectName));
						f_attackEffectSprites[i].SetPosition(0,0,0);
						f_attackEffectSprites[i].SetRotation(0,0,0);
						f_attackEffectSprites[i].SetScale(1,1,1);
						f_attackEffectSprites[i].Hide();
						f_characters[i].GetAnimationPlayer().AddEffectObject(f_attackEffectSprites[i].GetGameObject(),weaponInfo.parentObjectName);
					}
					f_orderList.Add(i);
				}
				SetPhase( PHASE_CHARACTER_IN );
			}
		}

		/// <summary>
		/// On its first tick this places each attacker off-screen on its own side and starts a jump
		/// to its slot. Later ticks move to the skill phase once every attacker has landed.
		/// </summary>
		private void _CharacterIn() {
			if(GetPhaseTime() == 0) {
				int scale = 1;
				if(f_offenseType == OffenseType.Friend) {
					// Attackers use the opposite sign to targets, so Friend attackers come in from
					// negative x.
					scale = -1;
				}
				for(int i = 0;i < f_characters.Count;i++) {
					f_characters[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_FRONT);
					f_characters[i].SetPositionOfRigidbody(Vector3.zero);
					Vector3 target = CharacterPositions[f_characters.Count - 1][i];
					target.x *= scale;
					// Lowering z by 1 puts attackers one unit in front of their slot depth; for
					// example, -1 becomes -2.
					target.z -= 1;
					if(f_offenseType == OffenseType.Enemy) {
						Enemy enemy = f_characters[i] as Enemy;
						TargetInfo targetInfo = enemy.GetInfo();
						if(targetInfo.habitation == Define.TargetHabitation.SKY) {
							target.y += TARGET_SKY_POSITION_OFFSET;
						}
					}
					float x = ( ( Work.cameras[ 0 ].GetRect().width * 0.5f ) + 200.0f ) * scale;
					f_characters[i].SetPosition(x,target.y,target.z);
					// A support helper whose skill range is LINE jumps to the fixed point (0,
					// -100, -2); any other helper jumps to its slot.
					if(f_mode == Mode.SupportSkill) {
						Define.ActiveSkill skill;
						if(f_offenseType == OffenseType.Friend) {
							GameCharacter gameChr = f_characters[i] as GameCharacter;
							skill = gameChr.GetSkillInfo().activeSkill;
							if(skill == Define.ActiveSkill.ASSIST_RANDOM_FOLLOWING_EFFECT) {
								int index = gameChr.GetRandomActiveSkillIndex();
								if(index != -1) {
									skill = Work.game.GetCharacters()[index].GetSkillInfo().activeSkill;
								}
							}
						} else {
							Enemy enemy = f_characters[i] as Enemy;
							skill = enemy.GetInfo().activeSkill;
						}
						if(Data.GetActiveSkillInfo(skill).attackRange == Define.AttackRange.LINE) {
							// 上から降りてくる
							f_characters[i].Jump(0.0f,-100.0f,-2.0f,BaseCharacter.Direction.None,FRAME_TIME_JUMP_BEGIN);
						} else {
							f_characters[i].Jump(target,BaseCharacter.Direction.None,FRAME_TIME_JUMP_BEGIN);
						}
					} else {
						// Combination attackers jump to their slots with i * 5 as the last
						// argument (0, 5, 10, ...).
						f_characters[i].Jump(target,BaseCharacter.Direction.None,FRAME_TIME_JUMP_BEGIN,true,i * 5);
					}
				}
			} else {
				for(int i = 0;i < f_characters.Count;i++) {
					// Returns while any attacker is still jumping. Squat is started on each one
					// that has landed, and the whole check repeats next tick.
					if(f_characters[i].IsJump()) {
						return;
					}
					if(!f_characters[i].IsMotioning(BaseCharacter.MotionType.Squat)) {
						f_characters[i].PlayMotion(BaseCharacter.MotionType.Squat, false);
					}
				}
				SetPhase( f_mode == Mode.SupportSkill ? PHASE_SUPPORT_SKILL : PHASE_COMBINATION_SKILL );
			}
		}

		// 合体技
		private void _CombinationSkill() {
			// The first tick clears the per-attacker end flags and counters. Delayed timing is
			// enabled for one combination ID only.
			if(GetPhaseTime() == 0) {
				{
					for ( int i = 0; i < f_actionEnds.Length; i++ ) {
						f_actionEnds[i] = false;
					}
					for ( int i = 0; i < f_animationCounters.Length; i++ ) {
						f_animationCounters[i] = 0;
					}
				}
				//ババンとキャラクターあらわれる用
				f_delayTimeFlag = false; 
				if( f_combinationID == 20103401 ){
					f_delayTimeFlag = true;
				}
			}

			// At phase time 10 every attacker plays Win; every attack and hit frame used below
			// comes later.
			if(GetPhaseTime() == FRAME_TIME_MOTION_SQUAT) {
				for(int i = 0;i < f_characters.Count;i++) {
					f_characters[i].PlayMotion(BaseCharacter.MotionType.Win, false);
				}
			} else if ( f_delayTimeFlag ) {
				// それぞれのDelayT; キャラクターごとのズレ
				for ( int i = 0; i < f_characters.Count; i++ ) {
					// Delayed branch: slot i attacks at 35 + DelayTimes[i] and gets its hit 7
					// frames after that.
					if ( GetPhaseTime() == FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + DelayTimes[i] ) {
						int offset = 1;
						if ( f_offenseType == OffenseType.Friend ) {
							offset = -1;
						}
						// The sound list is created anew for each slot here, so each attacker's
						// attack sound plays on its own delayed frame.
						List<string> playSoundNames = new List<string>();
						WeaponInfo weaponInfo = Data.GetWeaponInfo( f_characters[i].GetWeaponType() );
						if ( !playSoundNames.Contains( weaponInfo.attackSoundName ) ) {
							playSoundNames.Add( weaponInfo.attackSoundName );
							sound.effect.PlayOneShot( weaponInfo.attackSoundName );
						}
						WeaponInfo weaponInfo2 = Data.GetWeaponInfo( f_characters[i].GetWeaponType() );
						// Melee attackers play their weapon motion and move; non-melee attackers
						// start a cut-in shot toward their effect entry point instead.
						if ( f_characters[i].GetAttackType() == Define.AttackType.MELEE ) {
							f_characters[i].PlayMotion( weaponInfo.motionType, false );
							if ( f_attackEffectSprites[i] != null ) {
								f_attackEffectSprites[i].Show();
								f_attackEffectSprites[i].PlayAnimation( "Open" );
							}
							// A RANGED weapon shoots at the effect entry point, moved to the
							// targets' side. For example, a single Friend attacker aims at x 200.
							if ( weaponInfo.weaponAttackType == Define.WeaponAttackType.RANGED ) {
								Vector3 target = EffectEntryPositions[f_characters.Count - 1][i];
								target.x *= offset * -1;
								target.z -= 1;
								f_characters[i].BeginCutinShot( target );
							} else if ( weaponInfo.weaponAttackType == Define.WeaponAttackType.ADJUSTED_SPOT ) {
								// ADJUSTED_SPOT uses a two-point path that goes up at the halfway
								// x, then drops to the end of the dash. For a single Friend
								// attacker at (-200, -160) the path is (-50, 40) then (100, -160),
								// both at z -2.
								Vector3[] positions = new Vector3[2];
								positions[0] = CharacterPositions[f_characters.Count - 1][i];
								positions[1] = CharacterPositions[f_characters.Count - 1][i];
								positions[0].x -= MOTION_MELEE_ADD_X_POSITION * 0.5f;
								positions[0].y += MOTION_MELEE_ADD_Y_POSITION;
								positions[0].z -= 1;
								positions[1].x -= MOTION_MELEE_ADD_X_POSITION;
								positions[1].z -= 1;
								positions[0].x *= offset;
								positions[1].x *= offset;
								// 空にいる場合には、足元に急降下
								if ( f_offenseType == OffenseType.Enemy ) {
									Enemy enemy = f_characters[i] as Enemy;
									TargetInfo targetInfo = enemy.GetInfo();
									if ( targetInfo.habitation == Define.TargetHabitation.SKY ) {
										positions[0].y += TARGET_SKY_POSITION_OFFSET;
										positions[1].y += TARGET_SKY_POSITION_OFFSET;
									}
								}
								f_characters[i].MovePositions( positions, MOVE_TIME_WEAPON_KUNAI, Mathf.InterpolationMode.Linear );
							} else {
								// Default melee is one straight dash to 300 units past the slot.
								// For Friend slot x 200 it ends at (200 - 300) * -1 = 100.
								Vector3 target = CharacterPositions[f_characters.Count - 1][i];
								target.x = ( target.x - MOTION_MELEE_ADD_X_POSITION ) * offset;
								target.z -= 1;
								// 空にいる場合には、足元に急降下
								if ( f_offenseType == OffenseType.Enemy ) {
									Enemy enemy = f_characters[i] as Enemy;
									TargetInfo targetInfo = enemy.GetInfo();
									if ( targetInfo.habitation == Define.TargetHabitation.SKY ) {
										target.y += TARGET_SKY_POSITION_OFFSET;
									}
								}
								f_characters[i].MovePosition( target, MOVE_TIME_WEAPON_SWORD, Mathf.InterpolationMode.Linear );
								if ( f_characters[i].GetWeaponType() == Define.WeaponType.SWORD ) {
									// Sword attackers also run PlaySwordMotion, which pauses the
									// motion at attack_stop markers until the dash ends.
									StartCoroutine( "PlaySwordMotion", f_characters[i] );
								}
							}
						} else {
							Vector3 entryPos = EffectEntryPositions[f_characters.Count - 1][i];
							entryPos.x *= offset * -1;
							entryPos.z -= 1;
							// With yPositionFixed the shot aims at the attacker's own slot height
							// instead of the effect entry height.
							if ( weaponInfo2.yPositionFixed ) {
								entryPos.y = CharacterPositions[f_characters.Count - 1][i].y;
							}
							f_characters[i].BeginCutinShot( entryPos );
						}
					} else if ( GetPhaseTime() > FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + DelayTimes[i] ) {
						if ( f_characters[i].GetWeaponType() == Define.WeaponType.MAGIC ) {
							if ( GetPhaseTime() == FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + 30 ) {
								f_damageEffectSprites[i].Show();
								f_damageEffectSprites[i].PlayAnimation( "Open" );
								// ダメージ音
								WeaponInfo subInfo = Data.GetWeaponInfo( f_characters[i].GetWeaponType() );
								sound.effect.PlayOneShot( f_offenseType == OffenseType.Friend ? subInfo.targetDamageSoundName : subInfo.friendDamageSoundName );
							}
						}
						if ( GetPhaseTime() == FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + 7 + DelayTimes[i] ) {
							if ( i == 0 ) {
								for ( int j = 0; j < f_targetCharacters.Count; j++ ) {
									f_targetCharacters[j].PlayMotion( BaseCharacter.MotionType.Damage1, false, BaseCharacter.MotionType.Idle );
								}
							}
							if ( f_characters[i].GetWeaponType() != Define.WeaponType.MAGIC ) {
								f_damageEffectSprites[i].Show();
								f_damageEffectSprites[i].PlayAnimation( "Open" );
								// ダメージ音
								WeaponInfo subInfo = Data.GetWeaponInfo( f_characters[i].GetWeaponType() );
								sound.effect.PlayOneShot( f_offenseType == OffenseType.Friend ? subInfo.targetDamageSoundName : subInfo.friendDamageSoundName );
							}
							// The break ends the loop for this tick. With the offsets shown, no
							// other slot's attack frame or frame 65 falls on a hit frame, so
							// nothing is skipped.
							break;
						}
					}
				}
				// キャラクターごとのflag
				int endCharacterCounter = 0;
				for ( int i = 0; i < f_characters.Count; i++ ) {
					if ( GetPhaseTime() > FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + DelayTimes[i] ) {
						if ( f_actionEnds[i] == false ) {
							// A melee attacker is done when both its motion and its move have
							// stopped; any other attacker is done when its cut-in shot has
							// stopped. It then jumps back off-screen once, and f_actionEnds stops
							// a second jump.
							if ( ( f_characters[i].GetAttackType() == Define.AttackType.MELEE && !f_characters[i].IsMotioning() && !f_characters[i].IsPositionMoving() ) || ( f_characters[i].GetAttackType() != Define.AttackType.MELEE && !f_characters[i].IsCutinShooting() ) ) {
								f_actionEnds[i] = true;
								int offset = 1;
								if ( f_offenseType == OffenseType.Friend ) {
									offset = -1;
								}
								float x = ( ( Work.cameras[ 0 ].GetRect().width * 0.5f ) + 200.0f ) * offset;
								// The return height is the slot's y minus 10 (f_orderList[i] is
								// i), for example -170 for a slot at -160, with z one unit nearer.
								float y = CharacterPositions[f_characters.Count - 1][f_orderList[i]].y - 10.0f;
								if ( f_offenseType == OffenseType.Enemy ) {
									Enemy enemy = f_characters[i] as Enemy;
									TargetInfo targetInfo = enemy.GetInfo();
									if ( targetInfo.habitation == Define.TargetHabitation.SKY ) {
										y += TARGET_SKY_POSITION_OFFSET;
									}
								}
								f_characters[i].Jump( x, y, CharacterPositions[f_characters.Count - 1][f_orderList[i]].z - 1.0f, ( f_offenseType == OffenseType.Friend ? BaseCharacter.Direction.Left : BaseCharacter.Direction.Right ), FRAME_TIME_JUMP_ENDED );
								if ( f_characters[i].GetAttackType() != Define.AttackType.MELEE ) {
									f_characters[i].EndCutinShot();
								}
							}
						} else {
							endCharacterCounter++;
						}
					}
				}
				// 全キャラジャンプして、下に行き終わるまでだけ待つ
				if ( endCharacterCounter == f_characters.Count && GetPhaseTime() > FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + 7 + ( ( f_characters.Count - 1 ) * 5 ) + 5 ) {
					for ( int i = 0; i < f_characters.Count; i++ ) {
						if ( f_characters[i].IsJump() ) {
							// 自分自身がジャンプ中ならreturn
							return;
						} else if ( f_damageEffectSprites[i].IsAnimating( Menu.ANIMATION_OPEN_HASH ) ) {
							// エフェクト再生中でも、余韻を残すため終了はしない。
							return;
						}
					}
					SetPhase( PHASE_TARGET_OUT );
				}
			} else if ( GetPhaseTime() == FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN ) {
				int offset = 1;
				if ( f_offenseType == OffenseType.Friend ) {
					offset = -1;
				}
				List<string> playSoundNames = new List<string>();
				for ( int i = 0; i < f_characters.Count; i++ ) {
					WeaponInfo weaponInfo = Data.GetWeaponInfo( f_characters[i].GetWeaponType() );
					if ( !playSoundNames.Contains( weaponInfo.attackSoundName ) ) {
						playSoundNames.Add( weaponInfo.attackSoundName );
						sound.effect.PlayOneShot( weaponInfo.attackSoundName );
					}
					WeaponInfo weaponInfo2 = Data.GetWeaponInfo( f_characters[i].GetWeaponType() );
					if ( f_characters[i].GetAttackType() == Define.AttackType.MELEE ) {
						f_characters[i].PlayMotion( weaponInfo.motionType, false );
						if ( f_attackEffectSprites[i] != null ) {
							f_attackEffectSprites[i].Show();
							f_attackEffectSprites[i].PlayAnimation( "Open" );
						}
						if ( weaponInfo.weaponAttackType == Define.WeaponAttackType.RANGED ) {
							Vector3 target = EffectEntryPositions[f_characters.Count - 1][i];
							target.x *= offset * -1;
							target.z -= 1;
							f_characters[i].BeginCutinShot( target );
						} else if ( weaponInfo.weaponAttackType == Define.WeaponAttackType.ADJUSTED_SPOT ) {
							Vector3[] positions = new Vector3[2];
							positions[0] = CharacterPositions[f_characters.Count - 1][i];
							positions[1] = CharacterPositions[f_characters.Count - 1][i];
							positions[0].x -= MOTION_MELEE_ADD_X_POSITION * 0.5f;
							positions[0].y += MOTION_MELEE_ADD_Y_POSITION;
							positions[0].z -= 1;
							positions[1].x -= MOTION_MELEE_ADD_X_POSITION;
							positions[1].z -= 1;
							positions[0].x *= offset;
							positions[1].x *= offset;
							// 空にいる場合には、足元に急降下
							if ( f_offenseType == OffenseType.Enemy ) {
								Enemy enemy = f_characters[i] as Enemy;
								TargetInfo targetInfo = enemy.GetInfo();
								if ( targetInfo.habitation == Define.TargetHabitation.SKY ) {
									positions[0].y += TARGET_SKY_POSITION_OFFSET;
									positions[1].y += TARGET_SKY_POSITION_OFFSET;
								}
							}
							f_characters[i].MovePositions( positions, MOVE_TIME_WEAPON_KUNAI, Mathf.InterpolationMode.Linear );
						} else {
							Vector3 target = CharacterPositions[f_characters.Count - 1][i];
							target.x = ( target.x - MOTION_MELEE_ADD_X_POSITION ) * offset;
							target.z -= 1;
							// 空にいる場合には、足元に急降下
							if ( f_offenseType == OffenseType.Enemy ) {
								Enemy enemy = f_characters[i] as Enemy;
								TargetInfo targetInfo = enemy.GetInfo();
								if ( targetInfo.habitation == Define.TargetHabitation.SKY ) {
									target.y += TARGET_SKY_POSITION_OFFSET;
								}
							}
							f_characters[i].MovePosition( target, MOVE_TIME_WEAPON_SWORD, Mathf.InterpolationMode.Linear );
							if ( f_characters[i].GetWeaponType() == Define.WeaponType.SWORD ) {
								StartCoroutine( "PlaySwordMotion", f_characters[i] );
							}
						}
					} else {
						Vector3 entryPos = EffectEntryPositions[f_characters.Count - 1][i];
						entryPos.x *= offset * -1;
						entryPos.z -= 1;
						if ( weaponInfo2.yPositionFixed ) {
							entryPos.y = CharacterPositions[f_characters.Count - 1][i].y;
						}
						f_characters[i].BeginCutinShot( entryPos );
					}
				}
			} else if ( GetPhaseTime() > FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN ) {
				for ( int i = 0; i < f_characters.Count; i++ ) {
					if ( f_characters[i].GetWeaponType() == Define.WeaponType.MAGIC ) {
						if ( GetPhaseTime() == FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + 30 ) {
							f_damageEffectSprites[i].Show();
							f_damageEffectSprites[i].PlayAnimation( "Open" );
							// ダメージ音
							WeaponInfo subInfo = Data.GetWeaponInfo( f_characters[i].GetWeaponType() );
							sound.effect.PlayOneShot( f_offenseType == OffenseType.Friend ? subInfo.targetDamageSoundName : subInfo.friendDamageSoundName );
						}
					}
					if ( GetPhaseTime() == FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + 7 + ( i * 5 ) ) {
						if(i == 0) {
							for(int j = 0;j < f_targetCharacters.Count;j++) {
								f_targetCharacters[j].PlayMotion(BaseCharacter.MotionType.Damage1, false, BaseCharacter.MotionType.Idle);
							}
						}
						if ( f_characters[i].GetWeaponType() != Define.WeaponType.MAGIC ) {
							f_damageEffectSprites[i].Show();
							f_damageEffectSprites[i].PlayAnimation( "Open" );
							// ダメージ音
							WeaponInfo subInfo = Data.GetWeaponInfo( f_characters[i].GetWeaponType() );
							sound.effect.PlayOneShot( f_offenseType == OffenseType.Friend ? subInfo.targetDamageSoundName : subInfo.friendDamageSoundName );
						}
						// Ends the loop at the slot hit this tick. Frame 65 never equals 42 + 5i,
						// so no magic hit is skipped.
						break;
					}
				}
				// キャラクターごとのflag
				int endCharacterCounter = 0;
				// Same end test as the delayed branch, but every slot is checked as soon as frame
				// 35 has passed.
				for(int i = 0;i < f_characters.Count;i++) {
					if ( f_actionEnds[i] == false ) {
						if ( ( f_characters[i].GetAttackType() == Define.AttackType.MELEE && !f_characters[i].IsMotioning() && !f_characters[i].IsPositionMoving() ) || ( f_characters[i].GetAttackType() != Define.AttackType.MELEE && !f_characters[i].IsCutinShooting() ) ) {
							f_actionEnds[i] = true;
							int scale = 1;
							if ( f_offenseType == OffenseType.Friend ) {
								scale = -1;
							}
							float x = ( ( Work.cameras[ 0 ].GetRect().width * 0.5f ) + 200.0f ) * scale;
							float y = CharacterPositions[f_characters.Count - 1][f_orderList[i]].y - 10.0f;
							if ( f_offenseType == OffenseType.Enemy ) {
								Enemy enemy = f_characters[i] as Enemy;
								TargetInfo targetInfo = enemy.GetInfo();
								if ( targetInfo.habitation == Define.TargetHabitation.SKY ) {
									y += TARGET_SKY_POSITION_OFFSET;
								}
							}
							f_characters[i].Jump( x, y, CharacterPositions[f_characters.Count - 1][f_orderList[i]].z - 1.0f, ( f_offenseType == OffenseType.Friend ? BaseCharacter.Direction.Left : BaseCharacter.Direction.Right ), FRAME_TIME_JUMP_ENDED );
							if ( f_characters[i].GetAttackType() != Define.AttackType.MELEE ) {
								f_characters[i].EndCutinShot();
							}
						}
					} else {
						endCharacterCounter++;
					}
				}
				// 全キャラジャンプして、下に行き終わるまでだけ待つ
				if(endCharacterCounter == f_characters.Count && GetPhaseTime() > FRAME_TIME_MOTION_SQUAT + FRAME_TIME_MOTION_WIN + 7 + ((f_characters.Count - 1) * 5) + 5) {
					for(int i = 0;i < f_characters.Count;i++) {
						if(f_characters[i].IsJump()) {
							// 自分自身がジャンプ中ならreturn
							return;
						} else if(f_damageEffectSprites[i].IsAnimating(Menu.ANIMATION_OPEN_HASH)) {
							// エフェクト再生中でも、余韻を残すため終了はしない。
							return;
						}
					}
					SetPhase( PHASE_TARGET_OUT );
				}
			}
		}
		/// <summary>
		/// Coroutine started by name from the dash code. While the character is still moving, it
		/// checks the motion parameters each frame; an entry starting with attack_stop pauses the
		/// motion and is reset, so it acts once. ResumeMotion runs when the move stops, whether or
		/// not a pause happened.
		/// </summary>
		private IEnumerator PlaySwordMotion( BaseCharacter character ){
			while(character.IsPositionMoving()) {
				string[] parameters = character.GetMotionParameters();
				if(parameters != null) {
					for ( int i = 0; i < parameters.Length; i++ ) {
						if ( !string.IsNullOrEmpty( parameters[i] ) ) {
							if ( parameters[i].StartsWith( "attack_stop" ) ) {
								character.PauseMotion();
								character.ResetMotionParameter( parameters[i] );
							}
						}
					}
				}
				// Waits one frame between checks.
				yield return null;
			}
			character.ResumeMotion();
		}

		/// <summary>
		/// On its first tick this starts the helper's skill on f_characters[0], which must be a
		/// GameCharacter. Once the helper is idle, LINE-range skills leave through a wipe and all
		/// others through a jump-out.
		/// </summary>
		private void _SupportSkill() {
			if(GetPhaseTime() == 0) {
				GameCharacter gameCharacter = f_characters[0] as GameCharacter;
				gameCharacter.Skill( true );
				f_supportSkillAttacked = false;
			} else if(f_characters[0].IsIdle()) {
				GameCharacter gameCharacter = f_characters[0] as GameCharacter;
				Define.ActiveSkill skill = gameCharacter.GetSkillInfo().activeSkill;
				if(skill == Define.ActiveSkill.ASSIST_RANDOM_FOLLOWING_EFFECT) {
					int index = gameCharacter.GetRandomActiveSkillIndex();
					if(index != -1) {
						skill = Work.game.GetCharacters()[index].GetSkillInfo().activeSkill;
					}
				}
				if(Data.GetActiveSkillInfo(skill).attackRange == Define.AttackRange.LINE) {
					// 上にあがっていく
					SetPhase( PHASE_SUPPORT_SKILL_FADE_OUT );
				} else {
					SetPhase(PHASE_CHARACTER_OUT);
				}
			}

			// Runs on every tick of this phase, including the first. The first time IsHelperAttack
			// is true, all targets play Damage1 once; ResetSupportSkillAttacked clears the flag
			// from outside.
			if(!f_supportSkillAttacked) {
				GameCharacter helper = f_characters[0] as GameCharacter;
				if(helper.IsHelperAttack()) {
					f_supportSkillAttacked = true;
					for(int i = 0;i < f_targetCharacters.Count;i++) {
						f_targetCharacters[i].PlayMotion(BaseCharacter.MotionType.Damage1, false, BaseCharacter.MotionType.Idle);
					}
				}
			}
		}

		/// <summary>
		/// Fades the wipe out over 15 frames and waits until it stops playing.
		/// </summary>
		private void _SupportSkillFadeOut() {
			if(GetPhaseTime() == 0) {
				Work.wipe.FadeOut(15);
			} else if(!Work.wipe.IsPlaying()) {
				SetPhase(PHASE_SUPPORT_SKILL_FADE_IN);
			}
		}

		/// <summary>
		/// While the screen is faded, this restores all characters and unloads the cut-in, then
		/// fades back in. Skill mode is cleared only after the fade-in ends, and the task goes idle
		/// without passing through _Close.
		/// </summary>
		private void _SupportSkillFadeIn() {
			if(GetPhaseTime() == 0) {
				Work.wipe.FadeIn(15);
				ResetCharacter();
				f_menuSprite.SetData(null);
				f_menuSprite.Hide();
			} else if(!Work.wipe.IsPlaying()) {
				for(int i = 0;i < f_characters.Count;i++) {
					f_characters[i].SetSkillMode( false );
				}
				for(int i = 0;i < f_targetCharacters.Count;i++) {
					f_targetCharacters[i].SetSkillMode( false );
				}
				SetPhase( PHASE_IDLE );
			}
		}

		/// <summary>
		/// The helper jumps to off-screen x on its own side at y 0 and z -2, facing outward, over
		/// 20 frames. The jump sound plays only if IsHelperJumpOut is true. Targets move out once
		/// the helper is idle.
		/// </summary>
		private void _CharacterOut() {
			if(GetPhaseTime() == 0) {
				int scale = 1;
				if(f_offenseType == OffenseType.Friend) {
					scale = -1;
				}
				float x = (((Work.cameras[0].GetRect().width * 0.5f) + 200.0f) * scale);
				f_characters[0].Jump(x,0.0f,-2.0f,(f_offenseType == OffenseType.Friend ? BaseCharacter.Direction.Left : BaseCharacter.Direction.Right),FRAME_TIME_JUMP_ENDED);
				GameCharacter gameCharacter = f_characters[0] as GameCharacter;
				if ( gameCharacter.IsHelperJumpOut() ) {
					sound.effect.PlayOneShot( Constant.SE_JUMP );
				}
			} else if ( f_characters[0].IsIdle() ) {
				SetPhase( PHASE_TARGET_OUT );
			}
		}

		/// <summary>
		/// At phase time 10 each laid-out target slides back to off-screen x on its side over 10
		/// frames. After frame 30 all characters are restored and the close starts.
		/// </summary>
		private void _TargetOut() {
			if(GetPhaseTime() == 10) {
				Rect rect = Work.cameras[ 0 ].GetRect();
				float x;
				if(f_offenseType == OffenseType.Friend) {
					x = (( rect.width * 0.5f ) + 200.0f);
				} else {
					x = -( ( rect.width * 0.5f ) + 200.0f);
				}
				// Uses the same five-target limit as _TargetIn, so it reads the same layout row.
				int numTargets = System.Math.Min(f_targetCharacters.Count, CharacterPositions.Length);
				for(int i = 0;i < numTargets;i++) {
					Vector3 targetPosition = CharacterPositions[numTargets - 1][i];
					if(f_offenseType != OffenseType.Enemy) {
						Enemy enemy = f_targetCharacters[i] as Enemy;
						TargetInfo targetInfo = enemy.GetInfo();
						if(targetInfo.habitation == Define.TargetHabitation.SKY) {
							targetPosition.y += TARGET_SKY_POSITION_OFFSET;
						}
					}
					f_targetCharacters[i].MovePosition(x,targetPosition.y,targetPosition.z,10,Mathf.InterpolationMode.Sub);
				}
			} else if(GetPhaseTime() > 30) {
				ResetCharacter();
				SetPhase( PHASE_CLOSE );
			}
		}

		/// <summary>
		/// Plays Close. Once the menu sprite stops animating, it clears skill mode on every
		/// character, unloads the prefab and returns to idle.
		/// </summary>
		private void _Close() {
			if(GetPhaseTime() == 0) {
				f_menuSprite.PlayAnimation( "Close" );
			} else if ( !f_menuSprite.IsAnimating() ) {

				for ( int i = 0; i < f_characters.Count; i++ ) {
					f_characters[i].SetSkillMode( false );
				}
				for ( int i = 0; i < f_targetCharacters.Count; i++ ) {
					f_targetCharacters[i].SetSkillMode( false );
				}
				f_menuSprite.SetData( null );
				f_menuSprite.Hide();
				SetPhase( PHASE_IDLE );
			}
		}

		/// <summary>
		/// Undoes _TargetIn and _CharacterIn using the records from _Open. It removes the effect
		/// sprites, then restores each character's parent, offsets, facing scale, collider and
		/// shadow. Attackers are reached through the record's index because f_characters may have
		/// been reordered.
		/// </summary>
		private void ResetCharacter() {
			float scaleValue = 0.0f;
			float targetScaleValue = 0.0f;
			if(f_offenseType == OffenseType.Friend) {
				scaleValue = 1.0f;
				targetScaleValue = -1.0f;
			} else {
				scaleValue = -1.0f;
				targetScaleValue = 1.0f;
			}

			// Expects a damage effect sprite for each attacker, so it must run only after
			// _TargetIn has created them.
			for(int i = 0;i < f_characters.Count;i++) {
				graphic.RemoveSprite(f_damageEffectSprites[i]);
				if(f_attackEffectSprites[i] != null) {
					f_characters[f_characterOriginInfos[i].index].GetAnimationPlayer().RemoveEffectObject(f_attackEffectSprites[i].GetGameObject());
					graphic.RemoveSprite(f_attackEffectSprites[i]);
					f_attackEffectSprites[i] = null;
				}
				f_characters[f_characterOriginInfos[i].index].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
				f_characters[f_characterOriginInfos[i].index].SetParent(f_characterOriginInfos[i].parentObject);
				f_characters[f_characterOriginInfos[i].index].SetPosition(f_characterOriginInfos[i].spritePosition);
				f_characters[f_characterOriginInfos[i].index].SetPositionOfRigidbody(f_characterOriginInfos[i].rigidbodyPosition);
				// The transform offset is zeroed because the stored sprite and rigidbody offsets
				// hold the whole placement.
				f_characters[f_characterOriginInfos[i].index].SetPositionOfTransform(0,0,0);
				f_characters[f_characterOriginInfos[i].index].SetRotation(0.0f, 0.0f, 0.0f);
				f_characters[f_characterOriginInfos[i].index].SetScale(scaleValue, 1.0f, 1.0f);
				f_characters[f_characterOriginInfos[i].index].EnableCollider();
				if(f_characterOriginInfos[i].shadowShown) {
					f_characters[f_characterOriginInfos[i].index].ShowShadow();
				}
				f_characters[f_characterOriginInfos[i].index].SetShadowScale(f_characterOriginInfos[i].shadowScale);
				// 味方キャラ、カットインを戻す際にIdleモーションを適用しておく
				if ( f_offenseType == OffenseType.Friend ) {
					// The Idle motion is forced only when the character is not in its own cut-in.
					if( !f_characters[f_characterOriginInfos[i].index].IsCutin() ){
						f_characters[f_characterOriginInfos[i].index].PlayMotion( BaseCharacter.MotionType.Idle, true );
					}
				}

				// Characters that were idle before the cut-in are set idle again.
				if(f_characterOriginInfos[i].idle) {
					f_characters[f_characterOriginInfos[i].index].Idle();
				}
				// Characters that have acted get EnableCollider again after the Idle call.
				if(f_characters[f_characterOriginInfos[i].index].IsActed()) {
					f_characters[f_characterOriginInfos[i].index].EnableCollider();
				}
			}
			// Targets are never reordered, so record k always belongs to f_targetCharacters[k].
			for(int i = 0;i < f_targetCharacters.Count;i++) {
				f_targetCharacters[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
				f_targetCharacters[i].SetParent(f_targetCharacterOriginInfos[i].parentObject);
				f_targetCharacters[i].SetPosition(f_targetCharacterOriginInfos[i].spritePosition);
				f_targetCharacters[i].SetPositionOfRigidbody(f_targetCharacterOriginInfos[i].rigidbodyPosition);
				f_targetCharacters[i].SetPositionOfTransform(0,0,0);
				f_targetCharacters[i].SetRotation(0.0f, 0.0f, 0.0f);
				f_targetCharacters[i].SetScale(targetScaleValue, 1.0f, 1.0f);
				if(f_targetCharacterOriginInfos[i].shadowShown) {
					f_targetCharacters[i].ShowShadow();
				}
				f_targetCharacters[i].SetShadowScale(f_targetCharacterOriginInfos[i].shadowScale);
			}
		}

		/// <summary>
		/// Entry point. It copies the lists so the reorder in _Open does not change the caller's
		/// lists, and a null list empties the stored one.
		/// </summary>
		public void Play(Mode mode,OffenseType offenseType,List<BaseCharacter> characters,List<BaseCharacter> targetCharacters = null,int combinationID = 0) {
			f_mode = mode;
			f_offenseType = offenseType;
			if(characters == null) {
				f_characters.Clear();
			} else {
				f_characters = new List<BaseCharacter>(characters);
			}
			if(targetCharacters == null) {
				f_targetCharacters.Clear();
			} else {
				f_targetCharacters = new List<BaseCharacter>(targetCharacters);
			}
			// 0 means no combination; any other ID is looked up in _Open.
			f_combinationID = combinationID;
			SetPhase( PHASE_OPEN );
		}

		/// <summary>
		/// Wraps each single character in a one-element list and passes 0 as the combination ID to
		/// the list overload.
		/// </summary>
		public void Play(Mode mode,OffenseType offenseType,BaseCharacter character,BaseCharacter targetCharacter = null,int combinationID = 0) {
			Play(mode,offenseType,new List<BaseCharacter>() { character },targetCharacter == null ? null : new List<BaseCharacter>() { targetCharacter },0);
		}

		/// <summary>
		/// True from Play until a handler sets PHASE_IDLE, at the end of _Close or
		/// _SupportSkillFadeIn.
		/// </summary>
		public bool IsPlaying() {
			return !(GetPhase() == PHASE_IDLE);
		}

		/// <summary>
		/// Clears the once-only helper hit flag read by _SupportSkill.
		/// </summary>
		public void ResetSupportSkillAttacked() {
			f_supportSkillAttacked = false;
		}

		private MenuSprite f_menuSprite;
		private Mode f_mode;
		private OffenseType f_offenseType;
		private List<BaseCharacter> f_characters = new List<BaseCharacter>();
		private List<BaseCharacter> f_targetCharacters = new List<BaseCharacter>();
		/// <summary>
		/// Filled with 0..n-1 in _TargetIn; it selects each attacker's row entry for the return
		/// jump.
		/// </summary>
		private List<int> f_orderList = new List<int>();
		private CharacterOriginInfo[] f_characterOriginInfos;
		private CharacterOriginInfo[] f_targetCharacterOriginInfos;
		private int f_combinationID;
		/// <summary>
		/// Per-attacker arrays have six slots, while the layouts go up to five attackers.
		/// </summary>
		private bool[] f_actionEnds = new bool[6];
		private int[] f_animationCounters = new int[6];
		/// <summary>
		/// Attack effect slots stay null unless _TargetIn made one; ResetCharacter sets them back
		/// to null after removing them.
		/// </summary>
		private AnimationSprite[] f_attackEffectSprites = new AnimationSprite[6];
		private AnimationSprite[] f_damageEffectSprites = new AnimationSprite[6];
		private bool f_supportSkillAttacked;
		/// <summary>
		/// Set on _CombinationSkill's first tick; it selects the delayed timing branch.
		/// </summary>
		private bool f_delayTimeFlag;
	}
}
