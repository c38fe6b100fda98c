/*
 * Holds the per-character battle state for the game scene: clearing flags between turns, recovery,
 * skill-use counting, and the reaction when a stopped character is struck by a moving one. Bound
 * turns the striker's velocity and this character's weight into a launch velocity, enters the
 * bound phase, shows a combo number from a reusable sprite pool, and sends the striker into its
 * fall phase. Damage wraps the base class damage with passive-skill boosts, a random damage cut
 * and a counter roll. The drain and confusion getters return active-skill parameters while a skill
 * is running and fall back to passive values otherwise. Regeneration and berserk each own one
 * fixed slot of f_effectSprites, 7 and 8.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia {
/// <summary>
/// ゲームシーンでのキャラクター
/// </summary>
public partial class GameCharacter : BaseCharacter
{
	/// <summary>
	/// HORIZONTAL is an alias with the same underlying value as Horizontal, so the two compare
	/// equal.
	/// </summary>
	private enum AttackDirection
	{
		Horizontal,
		Vertical,
		HORIZONTAL = Horizontal,
	}
	
	/** 状態をリセットします */
	public void Reset()
	{
		// f_bounded is not cleared here, so a character that has been knocked away stays
		// ineligible for CanBounded until ResetBound is called.
		f_shot					= false;
		f_playable				= false;
		f_skillUsed				= false;
		f_skillEnabled			= true;
		f_skillFailed			= false;
		f_landEffectPlayed		= false;
		f_collided				= false;
		f_skillAttacked			= false;
		f_layerOffset			= 0.0f;
		// -1 means no attack order yet; Bound assigns one from the incremented f_totalAttackCount.
		f_attackOrder			= -1;
		f_damageObjects.Clear();
		// Moves the physics object back onto its parent's origin, undoing any offset left by an
		// earlier launch.
		f_rigidbody.gameObject.transform.localPosition = Vector3.zero; 
		f_attackSuccess.value	= true;
		f_shadowSprite.Show();
		f_shadowSprite.SetScale(1.0f, 1.0f, 1.0f);
		f_sprite.SetAlpha(1.0f, "body");
		// Only shot-motion characters have a weapon sprite position to restore.
		if (f_attackType == Define.AttackType.SHOT_MOTION) {
		 	f_weaponSprite.ResetPosition();
		}
		RemoveLocus();
		ResetAct();
		ResetAttackObject();
		ResetCounterAttack();
		// Restores trigger mode, which Bound switches off when it launches the character.
		SetTrigger(true);
	}
	
	/**
	 * アクティブスキル使用回数をリセットします
	 */
	public void ResetActiveSkillUseCount()
	{
		f_numActiveSkillUse.value = 0;
	}
	/**
	 * アクティブスキル使用回数を設定します
	 * @param count アクティブスキル使用回数
	 */
	public void SetActiveSkillUseCount(int count)
	{
		f_numActiveSkillUse.value = count;
	}
	/**
	 * アクティブスキル使用回数を取得します
	 * @return 使用回数を返却
	 */
	public int GetActiveSkillUseCount()
	{
		return f_numActiveSkillUse.value;
	}
	

	/// <summary>
	/// ダメージオブジェクトをリセット
	/// </summary>
	public void ResetDamageObject()
	{
		f_damageObjects.Clear();
	}
	
	/// <summary>
	/// 吹き飛びフラグをリセット
	/// </summary>
	public void ResetBound()
	{
		// Clearing this flag is the only way shown here to make CanBounded return true again after
		// a bound.
		f_bounded = false;
	}
	
	
	/**
	 * 回復
	 * @param effectPlayed  演出再生有無
	 * @param delayTime     演出再生までの遅延時間
	 */
	public override void Recovery(bool effectPlayed = true, int delayTime = 0)
	{
		// Base recovery runs first, then the per-turn reset, then active-skill uses go back to
		// zero and HP is refilled.
		base.Recovery(effectPlayed, delayTime);
		
		Reset();
		ResetActiveSkillUseCount();
		
		f_hitPoint = GetHitPointMax();
	}
	
	/// <summary>
	/// Unlike Recovery, this skips the base recovery and keeps the active-skill use count, but it
	/// sets f_recovered and redraws the HP gauge at once.
	/// </summary>
	public void RecoveryImmediately()
	{
		Reset();
		f_hitPoint = GetHitPointMax();
		f_recovered = true;
		ReflectHitPointGauge(false);
	}
	
	/** 궤적 삭제 */
	public void RemoveLocus()
	{
		// Each trail sprite is removed from the graphic manager before the list is emptied, after
		// which ExistsLocus reports false.
		foreach (AnimationSprite s in f_locusSprites) {
			graphic.RemoveSprite(s);
		}
		f_locusSprites.Clear();
	}
	
	/** 궤적 다운그레이드 (간이버전) */
	public void DownGradeLocus()
	{
		// Only recolours the trail; the sprites stay in the list, so ExistsLocus still returns
		// true.
		foreach (AnimationSprite s in f_locusSprites) {
			s.SetColor(LOCUS_COLOR_DOWN_GRADE);
		}
	}
	
	/** 궤적이 남아있는지 */
	public bool ExistsLocus()
	{
		return f_locusSprites.Count > 0;
	}
	
	/**
	 * バウンドする
	 * @param charaObject 衝突キャラ
	 */
	public void Bound(GameObject charaObject)
	{
		// Only a stopped character that CanBounded allows (shot, not yet acted, not the acting
		// character, not already bounded) reacts; f_collided is set even when the striker check
		// below fails.
		if (GetPhase() == PHASE.STOP && CanBounded()) {
			f_collided = true;
			// The collider must belong to a character object named with PREFIX_NAME, but not its
			// weapon object.
			if (charaObject.name != PREFIX_NAME + BaseCharacter.WEAPON_NAME && charaObject.name.StartsWith(PREFIX_NAME)) {
				GameCharacter enemy = SearchBaseCharacter(charaObject, PREFIX_NAME) as GameCharacter;
				
				// The striker must be in motion: not stopped, dead, attacking, shooting, or at the
				// end of a shot trail.
				if (enemy != null && enemy.GetPhase() != PHASE.STOP && enemy.GetPhase() != PHASE.DEAD && enemy.GetPhase() != PHASE.ATTACK && enemy.GetPhase() != PHASE_SHOT && enemy.GetPhase() != PHASE.SHOT_LOCUS_END) {
					// The bound counter is raised before it is read, so both the sound index and
					// the combo number use the new count.
					Work.game.AddNumOfBound();
					
					Vector3 bound = enemy.GetVelocity();
					// Any direction other than Left is treated as Right.
					Direction direction = RaycastDirection(charaObject) == Direction.Left ? Direction.Left : Direction.Right;
					
					// 吹き飛びSEの再生
					sound.effect.PlayOneShot(BoundSoundNames[Work.game.GetNumOfBound()]);
					
					// 攻撃順を設定
					f_attackOrder = ++f_totalAttackCount;
					
					// Blocks any further bound for this character through CanBounded.
					f_bounded = true;
					
					// Physics is switched on and trigger mode off so the rigidbody collides
					// physically while flying.
					EnablePhysics();
					SetTrigger(false);
					
					// 吹き飛びの勢いを和らげる
					
					// チュートリアル用　吹き飛ばし調整
					if (Work.serverSaveData.IsPlayableTutorialID(1) && Work.game.GetTutorialPhaseNo()==11) {
						// 現在番号がタップして攻撃するまでの番号と等しい場合
						// 上に吹き飛ぶように調整
						bound.Set(TUTORIAL_BOUND_POWER_X, TUTORIAL_BOUND_POWER_Y, 0.0f);
					}
					// 比率の低下
					else {
						// Example: a striker velocity of (300, -80) becomes (180, -48); x then
						// takes its sign from direction and y its absolute value, and each is
						// clamped to its range.
						bound *= 0.6f;
						// Left gives a positive x and Right a negative x before clamping.
						bound.x = Mathf.Clamp(Mathf.Abs(bound.x) * (direction == Direction.Left ? 1 : -1), BOUND_VELOCOTY_MIN_X, BOUND_VELOCOTY_MAX_X);
						bound.y = Mathf.Clamp(Mathf.Abs(bound.y), BOUND_VELOCOTY_MIN_Y, BOUND_VELOCOTY_MAX_Y);
						// 横方向に吹き飛ばない場合
						// 横方向に50の速度を与える
						if (bound.x >= 0.0f && bound.x < 50.0f) {
							// Any x below 50 in size becomes exactly ±50 with its sign kept, zero
							// counting as positive, so the launch always has sideways speed.
							bound.x = 50.0f;
						} else if (bound.x < 0.0f && bound.x > -50.0f) {
							bound.x = -50.0f;
						}
						// Scales by (100 - weight)/100 + 0.5: weight 0 gives 1.5, weight 40 gives
						// 1.1, weight 100 gives 0.5.
						bound *= ((100.0f - f_info.weight) / 100.0f) + 0.5f;
					}
					
					if (bound.y < 0.0f) {
						DebugError(" *************************************  " + f_ID);
					}
					// Replaces the current velocity outright instead of adding to it.
					f_rigidbody.velocity = bound;
					
					// 影をなくす
					if (bound.y > 100.0f) {
						// A steep upward launch hides the shadow by zeroing its x and y scale;
						// Reset restores scale 1.
						f_shadowSprite.SetScale(0.0f, 0.0f, 1.0f);
					}
					
					SetPhase(PHASE_BOUND);
					
					
					Vector2 position = new Vector2();
					
					if (direction == Direction.Left) {
						// The hit effect sits on the front edge of the collider, offset by half
						// its width toward the striker's side and raised by half its height; the
						// same point places the combo number.
						position.Set(GetPosition().x + f_halfCollideSize.x, GetPosition().y + f_halfCollideSize.y);
						AddDamageEffect(position);
					} else {
						position.Set(GetPosition().x - f_halfCollideSize.x, GetPosition().y + f_halfCollideSize.y);
						AddDamageEffect(position);
					}
					
					bool added = false;
					// Reuses the first number sprite that is not playing and sets its layer to the
					// negated index.
					for (int i=0; i<f_boundNumberSprites.Count; i++) {
						if (!f_boundNumberSprites[i].IsPlaying()) {
							added = true;
							f_boundNumberSprites[i].Play(BaseCharacter.NumberSprite.Type.Combo, Work.game.GetNumOfBound() + 1, position);
							f_boundNumberSprites[i].SetLayer(-i);
							break;
						}
					}
					if (added == false) {
						// A new number sprite is made only when every pooled one is busy; its
						// layer, minus the current count, equals the negated index it takes once
						// added.
						NumberSprite comboSprite = graphic.AddSprite(typeof(NumberSprite), this) as NumberSprite;
						comboSprite.SetData("MenuPrefabs/game/game_combo_counter");
						comboSprite.SetNumberName("number_00_3");
						comboSprite.Play(BaseCharacter.NumberSprite.Type.Combo, Work.game.GetNumOfBound() + 1, position);
						comboSprite.SetLayer(-f_boundNumberSprites.Count);
						f_boundNumberSprites.Add(comboSprite);
					}
					
					
					// The striker falls only if it is in the fly or bound phase (see Fall).
					enemy.Fall();
				}
			}
		}
		
		
	}
	
	/**
	 * 落下
	 */
	public void Fall()
	{
		// Outside the fly and bound phases this does nothing; otherwise the skill is disabled
		// before the phase changes.
		if ((GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND)) {
			DisableSkill();
			SetPhase(PHASE_FALL);
		}
	}
	
	public bool CanBounded()
	{
		// All three conditions are needed: already shot, not yet acted, and not the character the
		// game marks as acting.
		if (f_shot && !IsActed() && Work.game.GetActCharacterUniqueID() != f_uniqueID.value) {
			return !f_bounded;
		}
		return false;
	}
	
	public bool IsTouched()
	{
		return f_touched;
	}
	
	public void ResetCombination()
	{
		f_combined = false;
	}
	
	public bool IsCombination()
	{
		return f_combined;
	}
	
	public void SetNumOfDefeatEnemy(int num)
	{
		f_numDefeatEnemy.value = num;
	}
	
	public void AddNumOfDefeatEnemy()
	{
		f_numDefeatEnemy.value++;
	}
	
	
	/// <summary>
	/// 波のサイズオフセットを追加
	/// </summary>
	public void AddWaveSize(Vector3 waveSize)
	{
		f_waveSizeOffset += waveSize;
	}

	
	/** キャラクター情報を取得 */
	public CharacterInfo GetInfo()
	{
		return f_info;
	}
	
	/** スキル情報 */
	public CharacterSkillInfo GetSkillInfo()
	{
		return f_skillInfo;
	}
	
	public int GetUniqueID()
	{
		return f_uniqueID.value;
	}
	
	/**
	 * 쓰러뜨린 에너미 수 획득
	 * @return 쓰러뜨린 에너미 수
	 */
	public int GetNumOfDefeatEnemy()
	{
		return f_numDefeatEnemy.value;
	}
	
	public void SetEarnedExpMagnification(int magnification)
	{
		f_earnedExpMagnification = magnification;
	}

	/**
	 * 獲得経験値の倍率
	 * @return 倍率 
	 */
	public int GetEarnedExpMagnification()
	{
		return f_earnedExpMagnification;
	}
	
	public bool IsDefensePointIgnore()
	{
		return f_dpIgnored;
	}
	
	
	/** カットイン */
	public void Cutin()
	{
		f_helper = true;
		f_localLastPhase = GetLastPhase();
		// Re-enters the stored last phase before switching to PHASE.TRUN.
		SetPhase(f_localLastPhase);
		SetPhase(PHASE.TRUN);
	}
	
	public void Skill(bool helper = false)
	{
		f_helper = helper;
		if (!helper) {
			// Using the skill directly consumes f_skillEnabled, which Reset sets back to true;
			// helper use leaves it alone.
			f_skillEnabled = false;
			SetPhase(PHASE_SKILL_CHARGE);
		} else {
			SetPhase(PHASE.HELPER);
		}
	}
	
	public void SkillRandom()
	{
		SetPhase(PHASE.HELPER);
	}
	
	public void SetHelper(bool helper)
	{
		if (helper) {
			// Bound only reacts to objects whose name starts with PREFIX_NAME, so this renaming
			// decides how other characters' Bound handles collisions with this one.
			f_rigidbody.gameObject.name = HELPER_NAME + f_ID;
		} else {
			f_rigidbody.gameObject.name = PREFIX_NAME + f_ID;
		}
	}
	
	/**
	 * 追いかける確率を設定
	 * @param probability 確率  0 .. 100
	 */
	public void SetChaseProbability(int probability)
	{
		f_chaseProbability.value  = probability;
	}
	
	/**
	 * 追いかける確率を取得
	 * @return  probability 確率  0 .. 100
	 */
	public int GetChaseProbability()
	{
		return f_chaseProbability.value;
	}
	
	public bool IsFly()
	{
		// Counts as flying only after the phase has lasted longer than the camera zoom time, so
		// the first part of a flight is not flying for CanDrainHitPoint or CanConfusion.
		if (GetPhase() == PHASE_FLY && GetPhaseTime() > f_cameraZoomTime) {
			return true;
		}
		return false;
	}
	
	public bool IsBound()
	{
		return GetPhase() == PHASE_BOUND;
	}
	
	
	
	public void EnableTutorialCursor()
	{
		f_tutorialCursorEnabled = true;
	}
	
	public void DisableTutorialCursor()
	{
		f_tutorialCursorEnabled = false;
		HideTutorialCursor();
	}
	
	public void HideTutorialCursor()
	{
		if (f_tutorialCursorShown) {
			f_tutorialCursorShown = false;
			Work.tutorial.CloseSwipe();
		}
	}
	
	public void SetAttackRange(float attackRange)
	{
		f_attackRange.value = attackRange;
	}
	
	public void AddEnemyObject(GameObject enemyObject)
	{
		if (GetPhase() == PHASE.ATTACK) {
			// Hit enemy objects are recorded only during the attack phase; calls in other phases
			// are ignored.
			f_attackObjects.Add(enemyObject);
		}
	}
	
	public int GetTotalFaintCount()
	{
		return f_totalFaintCount.value;
	}
	
	
	
	/** ダメージ計算を行い、結果を返します */
	public override bool Damage(int damagePoint, GameObject attackObject, Vector3 colliderA, Vector3 colliderB, bool critically, bool skill, ref Vector2 point, 
		string soundName = null, int delay = 0, int attackCount = -1)
	{
		// ダメージ受ける前の瀕死判定
		bool isFainting = IsFainted();
		// 瀕死判定フラグ
		bool isFainted = false;
		
		// パッシブスキル 怒りを受けているか確認
		if (GetBerserkTurn() > 0) {
			// Damage taken grows by passive parameter 2 percent, truncated: 200 damage at 25
			// becomes 250.
			float berserkUp = damagePoint * ( f_info.passiveSkillParams[2] / 100.0f);
			damagePoint += (int)berserkUp;
		}
		
		// パッシブスキル ソレイユオンリードワンの判定
		if (GetPassiveSkill() == Define.PassiveSkill.ATTACK_ENHANCEMENT_IF_IN_SAME_WAVE) {
			// This boost is added after the berserk boost, so it works on the already raised
			// amount.
			float upRate = damagePoint * (GetPassiveSkillParams()[1] / 100.0f);
			damagePoint += (int)upRate;
		}
		
		// ダメージカット持ちかつ確率に引っかかっているかどうか
		if (GetDamageCutProbability() > 0 && UnityEngine.Random.Range(0, 100) < GetDamageCutProbability()) {
			// The cut applies to the boosted damage: 250 at a rate of 30 removes 75, leaving 175;
			// the result is never below 1.
			float decreaseRate = damagePoint * (f_damageCutRate / 100.0f);
			float tmp = damagePoint - decreaseRate;
			damagePoint = (int)tmp;
			if (damagePoint < 1) {
				damagePoint = 1;
			}
		}
		
		// The wave total records the modified damage before the base class applies it.
		f_waveDamagePoint.value += damagePoint;
		
		isFainted = base.Damage(damagePoint, attackObject, colliderA, colliderB, critically, skill, ref point, soundName, delay, attackCount);

		if (isFainted) {
			// 今回のダメージで初めて瀕死になっているか
			if (!isFainting) {
				// Set only when this hit is the one that first causes fainting; ResetFaintStart
				// clears it.
				f_faintStarted = true;
			}
			// 怒りリセット
			ResetBerserk();
		}
		
		// 発動対象スキルがパッシブ：カウンターになっていないかどうか
		if (!isFainted && !CanCounterAttack() && GetPassiveSkill() == Define.PassiveSkill.COUNTER_ATTACK) {
			// カウンターパッシブになっているかどうか
			// カウンターパッシブ持ちならかつ確率に引っかかっているかどうか
			if (UnityEngine.Random.Range(0, 100) < GetCounterProbability()) {
				// カウンター状態
				f_counterAttacked.value = true;
			}
		}
		
		return isFainted;
	}
	
	public override void DamageDeadly()
	{
		// Marks the first faint just as Damage does, but the total faint count rises only while
		// damage is enabled.
		if (!IsFainted()) {
			f_faintStarted = true;
		}
		
		base.DamageDeadly();
		
		if (f_damageEnabled) {
			f_totalFaintCount.value++;
		}
	}
	
	
	/** ヘルパー攻撃 */
	public bool IsHelperAttack()
	{
		return f_helperAttacked;
	}
	
	/** ヘルパー：ジャンプして飛び出していく */
	public bool IsHelperJumpOut()
	{
		return f_helperJumped;
	}
	
	public bool CanSkillUsed()
	{
		// Allowed only while uses remain and an active skill is assigned.
		bool canUse = f_numActiveSkillUse.value < f_skillInfo.numActiveSkill && f_skillInfo.activeSkill != Define.ActiveSkill.NONE;
		
		// チュートリアル中
		if (canUse) {
			// チュートリアル：スキルが発動可能か
			if ((Work.serverSaveData.IsPlayableTutorialID(1) &&
			    (Work.game.GetTutorialPhaseNo() < 16))
				||
			    (Work.serverSaveData.ExistsTutorialID(1) && Work.serverSaveData.IsPlayableTutorialID(31) &&
			    (Work.game.GetTutorialPhaseNo() < 11))) {
				// Tutorial 1 before phase 16, or tutorial 31 (once tutorial 1 exists) before phase
				// 11, blocks skills.
				canUse = false;
			}
		}
		
		return canUse;
	}
	
	public Vector3 GetLastPosition()
	{
		return f_lastPosition;
	}
	
	
	/** 狙いを定めるときのキャンセル処理 */
	public void ResetAim()
	{
		// Cancels only an aim in progress that was started by touch; other states are left alone.
		if (GetPhase() == PHASE.AIM && f_touched) {
			// 들은 가이드 감추기
			for (int i = 0; i < f_guideSprites.Count; i++) {
				f_guideSprites[i].Hide();
			}
			Work.game.GetStage().GetStageConstruct().HideGimmickFocusSprite();
			f_arrowSprite.Hide();
			f_touched = false;
			// Hides the aiming guides, gimmick focus and arrow, then returns the camera with
			// linear interpolation.
			Work.game.GetStage().ReturnCamera(10, Mathf.InterpolationMode.Linear);
		}
	}
	
	/** 動いているかどうか */
	public bool IsMoving()
	{
		return GetPhase() == PHASE_FLY || GetPhase() == PHASE_BOUND;
	}
	
	/** 攻撃中かどうか */
	public bool IsWeaponAttack()
	{
		return GetPhase() == PHASE.ATTACK || GetPhase() == PHASE_SHOT || GetPhase() == PHASE.HELPER;
	}
	public void ResetWaveDamagePoint()
	{
		f_waveDamagePoint.value = 0;
	}
	public int GetWaveDamagePoint()
	{
		return f_waveDamagePoint.value;
	}		
	
	/**
	 * HP吸収発動確率
	 * @param probability 確率 0..100
	 */
	public void SetDrainHitPointProbability(int probability)
	{
		f_drainHitPointProbability  = probability;
	}
	/**
	 * HP吸収発動確率
	 * @return probability 確率 0..100
	 */
	public int GetDrainHitPointProbability()
	{
		// アクティブスキル「HP吸収」発動中
		if (GetActiveSkill() == Define.ActiveSkill.ABSORPTION_OF_HITPOINT && IsSkill()) {
			// While the drain skill is active, its parameter 1 replaces the stored probability.
			return f_skillInfo.activeSkillParams[1];
		}
		return f_drainHitPointProbability;
	}
	
	/** HPを吸収 */
	public void DrainHitPoint(int damagePoint, Vector3 position)
	{
		// The guide node is looked up on every call and sent to each effect as the target point.
		f_guideNullObject = f_sprite.GetGameObject("null_guide");
		// エフェクト再生＆パーティクルのコリジョンにNULLガイド座標を登録
		// 再生中じゃないエフェクトがあれば再利用
		bool drainEffectPlayed = false;
		// Reuses the first idle drain effect; a new one is created only when all of them are
		// playing.
		for (int i=0; i<f_drainEffects.Count; i++) {
			if (!f_drainEffects[i].IsPlaying()) {
				drainEffectPlayed = true;
				f_drainEffects[i].Play(position, f_guideNullObject.transform.position);
				break;
			}
		}
		// ダメージ表示待ちのがない場合
		if (!drainEffectPlayed) {
			// 新しく作って再生
			DrainEffect effect = DrainEffect.Add();
			effect.Play(position, f_guideNullObject.transform.position);
			f_drainEffects.Add(effect);
		}
		
		
		// アクティブスキル発動中かチェック
		float drainRatio = 0;
		if (GetActiveSkill() == Define.ActiveSkill.ABSORPTION_OF_HITPOINT && IsSkill()) {
			// The active skill uses parameter 2 as its ratio; otherwise passive parameter 1 is
			// used.
			drainRatio = f_skillInfo.activeSkillParams[2];
		} else {
			// パッシブスキル「HPを吸収」
			drainRatio = GetPassiveSkillParams()[1];
		}
		// 300 damage at a ratio of 20 heals 60; 3 damage heals 0.6, which truncates to 0 and is
		// raised to 1; HP is then capped at the maximum.
		int dmgPoint = (int)(damagePoint * (drainRatio / 100.0f));
		if (dmgPoint < 1) {
			dmgPoint = 1;	// 最低でも１回復
		}
		DebugPrint(" > Drain Point : " + dmgPoint + "   ( Damage : " + damagePoint + " )");
		f_hitPoint += dmgPoint;
		// 最大値を超えているなら最大値に修正
		if (f_hitPoint > GetHitPointMax()) {
			f_hitPoint = GetHitPointMax();
		}
	}
	public bool CanDrainHitPoint()
	{
		// HP吸収
		// パッシブ
		if (GetPassiveSkill() == Define.PassiveSkill.ABSORPTION_OF_HITPOINT
			&& IsAttack() && !IsFly() && !IsBound()) {
			// The passive drain applies only while attacking, not during a flight past the zoom
			// time, and not while bound.
			return true;
		}
		// アクティブ
		if (GetActiveSkill() == Define.ActiveSkill.ABSORPTION_OF_HITPOINT && IsSkill()) {
			return true;
		}
		return false;
	}
	
	/**
	 * 混乱させる確率を設定
	 * @param probability 確率 0..100
	 */
	public void SetConfuseProbability(int probability)
	{
		f_confuseProbability.value = probability;
	}
	/**
	 * 混乱させる確率を取得
	 * @return probability 確率 0..100
	 */
	public int GetConfuseProbability()
	{
		// アクティブスキル「混乱させる」発動中
		if (f_skillInfo.activeSkill == Define.ActiveSkill.CAUSE_CONFUSION && IsSkill()) {
			// Active confusion parameters: 0 probability, 1 chance to make the target attack an
			// enemy, 2 max turns, 3 damage magnification; the passive uses only indices 1 to 3.
			return f_skillInfo.activeSkillParams[0];
		}
		return f_confuseProbability.value;
	}
	
	/**
	 * 敵を攻撃させる確率を取得
	 * @return probability 確率 0..100
	 */
	public int GetConfuseAttackProbability()
	{
		if (f_skillInfo.activeSkill == Define.ActiveSkill.CAUSE_CONFUSION && IsSkill()) {
			return f_skillInfo.activeSkillParams[1];
		}
		
		// パッシブスキル「ガードブレイク」
		if (GetPassiveSkill() == Define.PassiveSkill.CONFUSION_ATTACK) {
			return GetPassiveSkillParams()[1];
		}
		
		return 0;
	}
	
	/**
	 * 最大混乱時間を取得
	 * @return ターン数 攻撃するまで行動不能になるターン数
	 */
	public int GetMaxOfConfuseTurn()
	{
		// アクティブスキル「混乱させる」発動中
		if (f_skillInfo.activeSkill == Define.ActiveSkill.CAUSE_CONFUSION && IsSkill()) {
			return f_skillInfo.activeSkillParams[2];
		}
		
		// パッシブスキル「ガードブレイク」
		if (GetPassiveSkill() == Define.PassiveSkill.CONFUSION_ATTACK) {
			return GetPassiveSkillParams()[2];
		}
		
		return 0;
	}

	/**
	 * 敵攻撃時の味方ダメージ倍率を取得
	 * @return 倍率 0〜100
	 */
	public int GetConfuseDamageMagnification()
	{
		// アクティブスキル「混乱させる」発動中
		if (f_skillInfo.activeSkill == Define.ActiveSkill.CAUSE_CONFUSION && IsSkill()) {
			return f_skillInfo.activeSkillParams[3];
		}
		
		// パッシブスキル「ガードブレイク」
		if (GetPassiveSkill() == Define.PassiveSkill.CONFUSION_ATTACK) {
			return GetPassiveSkillParams()[3];
		}
		
		return 0;
	}
	
	/**
	 * 混乱状態にしてよいかどうか
	 * @return 可能なら true
	 */
	public bool CanConfusion()
	{
		// 発動可能かどうか
		// アクティブ発動中
		if (f_skillInfo.activeSkill == Define.ActiveSkill.CAUSE_CONFUSION && IsSkill()) {
			// An active confusion skill always allows it; the passive also requires attacking, not
			// flying, not bound, and no active skill.
			return true;
		}
		// パッシブ
		if (GetPassiveSkill() == Define.PassiveSkill.CONFUSION_ATTACK 
			&& IsAttack() && !IsFly() && !IsBound() && !IsSkill()) {
			return true;
		}
		return false;
	}
	
	/**
	 * ダメージカットオンにする
	 * @param probability 発動確率
	 * @param rate ダメージカット率
	 */
	public void SetDamageCutProbability(int probability, int rate)
	{
		// Damage reads both values: the probability gates the roll and the rate sets the
		// percentage removed.
		f_damageCutProbability = probability;
		f_damageCutRate = rate;
	}
	
	/**
	 * ダメージカットの発動確率取得
	 * @return 発動確率
	 */
	public int GetDamageCutProbability()
	{
		return f_damageCutProbability;
	}
	
	/**
	 * レベルを取得する
	 */
	public int GetLevel()
	{
		return f_level.value;
	}
	
	/** スキル　終了したかどうか 終了なら true を返却 */
	public bool IsSkillFinished()
	{
		return f_skillFinished;
	}
	
	/** ランダムスキルを設定します */
	public void SetRandomActiveSkill(bool skill)
	{
		f_randomActiveSkill = skill;
	}
	
	/** スキルを使ったときに、ランダムスキルのフラグを配列どのインデックスかを設定 */
	public void SetRandomActiveSkillIndex(int index)
	{
		f_randomActiveSkillIndex = index;
	}
	/** ランダムスキルのフラグ配列インデックスを取得します */
	public int GetRandomActiveSkillIndex()
	{
		return f_randomActiveSkillIndex;
	}
	
	/** リジェネ開始 */
	public void SetRegenerate(int turn, int percentage, string effectPath)
	{
		// Restarts the turn count at zero and loads the effect into slot 7 under the character's
		// effect node.
		f_regenerateTurn = 0;
		f_maxRegenerateTurn = turn;
		f_regeneratePercentage = percentage;
		f_effectSprites[7].SetData(effectPath);
		f_effectSprites[7].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
		f_effectSprites[7].SetParentGameObject(f_sprite.GetGameObject("null_eff2"));
		f_effectSprites[7].SetPosition(0, 0, -0.5f);
		f_effectSprites[7].Show();
		f_effectSprites[7].PlayAnimation("Open");
		// Range(0, 17) gives an integer from 0 to 16, so the speed runs from 0.5 to 1.3 in steps
		// of 0.05.
		f_effectSprites[7].SetAnimationSpeed(UnityEngine.Random.Range(0, 17) * 0.05f + 0.5f);
	}
	
	/** リジェネ処理 */
	public void Regeneration()
	{
		f_regenerateTurn++;
		// HPを回復する
		float regeneValue = (f_hitPoint + (float) f_maxHitPoint * ((float) f_regeneratePercentage / 100.0f));
		f_hitPoint = (int)regeneValue;
		if (f_hitPoint > f_maxHitPoint) {
			f_hitPoint = f_maxHitPoint;
		}
		// HPゲージに反映
		ReflectHitPointGauge(true);
		// 回数分処理し終わったらエフェクト停止
		if (!IsRegeneration()) {
			// The effect is hidden once the last turn has run or the character has fainted.
			HideRegenerationEffect();
		}
	}
	
	/** リジェネ回数ターンに達したかどうか */
	public bool IsRegeneration()
	{
		// True only while not fainted and fewer turns have run than the maximum.
		return !IsFainted() && f_maxRegenerateTurn > f_regenerateTurn;
	}
	
	/** リジェネーション再生 */
	public void PlayRegenerationEffect()
	{
		f_effectSprites[7].PlayAnimation("Open");
	}
	
	/** リジェネーションエフェクト停止 */
	public void HideRegenerationEffect()
	{
		f_effectSprites[7].SetData(null);
		f_effectSprites[7].Hide();
	}
	
	/**
	 * 今回のダメージで瀕死になったかどうか
	 */
	public bool IsFaintStart() {
		return f_faintStarted;
	}
	/**
	 * 瀕死になったかどうかのフラグを折る
	 */
	public void ResetFaintStart() {
		f_faintStarted = false;
	}
	
	
	/**********************************/
	/********** 怒り　ここから ********/
	/**********************************/
	public void SetBerserk()
	{
		// Only characters with this passive enter berserk; the turn count comes from passive
		// parameter 0.
		if (GetPassiveSkill() == Define.PassiveSkill.ATK_AP_UEP_CHANGE_BY_OD) {
			f_effectSprites[8].SetData(
				"AnimPrefabs/game/eff_buff_berserk"
			);
			f_effectSprites[8].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK);
			f_effectSprites[8].SetParentGameObject(f_sprite.GetGameObject("null_eff2"));
			f_effectSprites[8].SetPosition(0, 0, -0.5f);
			f_effectSprites[8].Show();
			f_effectSprites[8].PlayAnimation("Open");
			f_berserkTurn = f_info.passiveSkillParams[0];
		}
	}
	public int GetBerserkTurn()
	{
		return f_berserkTurn;
	}
	public void SubBerserkTurn()
	{
		if (GetBerserkTurn() > 0) {
			// The effect in slot 8 is cleared when the count reaches zero; at zero, calls do
			// nothing.
			f_berserkTurn--;
			if (GetBerserkTurn() <= 0) {
				f_effectSprites[8].SetData(null);
				f_effectSprites[8].Hide();
			}
		}
	}
	public void ResetBerserk()
	{
		// Damage calls this when the character faints, ending berserk whatever turns remain.
		f_berserkTurn = 0;
		f_effectSprites[8].SetData(null);
		f_effectSprites[8].Hide();
	}
	
	
	/// <summary>
	/// このターンに攻撃した相手リストを取得します
	/// </summary>
	public List<BaseCharacter> GetDamageEnemies()
	{
		// Returns the list field itself, so changes made by callers affect this character's list.
		return f_damageEnemies;
	}
	
	
	/* 이하는 static */
	
	/**
	 * 力から現在位置を算出します
	 * @param startPosition 初期位置
	 * @param force         力の方向および大きさ
	 * @param mass          重さ
	 * @param gravity       重力ベクトル
	 * @param time          時間
	 * @return 動いた距離
	 */
	public static Vector3 CalcPositionByForce(Vector3 startPosition, Vector3 force, float mass, Vector3 gravity, float gravityScale, float time)
	{
		// 加速度 = 重力 x 重力の倍率 x 時間二乗
		Vector3 acceleration = gravity * 0.5f * gravityScale * (time * time);
		// 力 = 力の速度 = 力 / 重さ x 1フレームの時間 x 時間
		Vector3 velocity = force / mass * Time.fixedDeltaTime * time;
		
		// 位置 = 現在位置 + 力の速度 + 加速度
		return startPosition + (velocity + acceleration);
	}
	
	/**
	 * 速度から現在位置を算出します
	 * @param startPosition 初期位置
	 * @param velocity      速度の方向および大きさ
	 * @param gravity       重力ベクトル
	 * @param time          時間
	 * @return 動いた距離
	 */
	public static Vector3 CalcPositionByVelocity(Vector3 startPosition, Vector3 velocity, Vector3 gravity, float gravityScale, float time)
	{
		// 加速度 = 重力 x 重力の倍率 x 時間二乗
		Vector3 acceleration = gravity * 0.5f * gravityScale * (time * time);
		// Position = start + v·t + ½·g·scale·t²; v (10,0,0), g (0,-10,0), scale 1 and t 2 give
		// start + (20,-20,0).
		Vector3 vec = velocity * time;
		
		// 位置 = 現在位置 + 速度 + 加速度
		return startPosition + (vec + acceleration);
	}
	
	/* チェックフラグをリセットします */
	public static void ResetSplashSEPlay()
	{
		// The flag is static, so one reset clears it for every character.
		f_splashSEPlayed = false;
	}
	
}

}
