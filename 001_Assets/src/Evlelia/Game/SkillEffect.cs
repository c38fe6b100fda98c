/*
 * Skill effects run as per-update state machines. The abstract base keeps a phase number with an
 * update counter, finds the character or gimmick behind a struck collider, and applies damage
 * computed from the stats of the character registered through SetCharacter. The base Update
 * advances the phase counter and then calls OnUpdate, which the two subclasses use to drive a
 * cannon shell and a pair of falling rocks. Each subclass is set up in OnAwake and started by
 * Activate. Each reports hits through CollisionEvent callbacks that skip objects already struck,
 * and signals completion through IsEnded once its activation flag drops. The rock effect also
 * spawns splash sprites in a coroutine and releases them in Exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia {
	/// <summary>
	/// スキル演出基底クラス
	/// </summary>
	public abstract class SkillEffect : Object {

		/// <summary>
		/// Subclasses put this in front of their object names, so the cannon becomes PREFIX_NAME
		/// plus "cannon" and the rock halves become PREFIX_NAME plus "rock_left" and "rock_right".
		/// </summary>
		public static readonly string PREFIX_NAME = "skill_attack_effect_";				//!< 生成するスキルエフェクトのプレハブの接頭語
		private int f_phase = 0;			//!< フェーズ				※setter、getterを用意する
		/// <summary>
		/// Counts base Update calls since the last phase change. SetPhase resets it to 0 and
		/// SetPhaseTime overwrites it.
		/// </summary>
		private int f_phaseTime = 0;		//!< フェーズの経過タイム
		private bool f_phaseChanged = false;	//!< フェーズが変わった・・変わってすぐなら進行しない
		/// <summary>
		/// Damage and the subclass hit handlers read this without a null check, so SetCharacter has
		/// to be called before any hit or damage is processed.
		/// </summary>
		protected BaseCharacter f_character = null;				//!< このスキルを使ったキャラクター

		//--------------------------------------------------
		//	the virtual method - マネージャで更新するので外から触らない /
		//--------------------------------------------------
		protected override void Update()
		{
			// フェーズタイムの更新
			if (f_phaseChanged == true) {			// フェーズ変化が有れば、時間は経過してない
				// The Update right after SetPhase or SetPhaseTime only clears the flag, so
				// OnUpdate sees the fresh value once before counting resumes. Example: SetPhase(1)
				// inside OnUpdate sets the time to 0; the next Update leaves it at 0 and the one
				// after raises it to 1.
				f_phaseChanged = false;				// フェーズ変更無し
			}
			else {
				f_phaseTime++;						// フェーズ時間を追加
			}
			// SkillEffect用のupdate
			OnUpdate();
		}

		//--------------------------------------------------
		//	フェーズのsetter、getter /
		//--------------------------------------------------
		#region phase setter/getter
		/// <summary>
		/// フェーズを設定
		/// </summary>
		/// <param name="phase">フェーズ</param>
		protected void SetPhase(int phase)
		{
			// 前と違うものならフェーズと時間を初期化
			if (f_phase != phase) {
				// Only a different phase gets here. Repeating the current phase leaves the timer
				// running, so calling SetPhase on every update does not restart it.
				f_phase = phase;
				f_phaseTime = 0;
				// Makes the next Update skip its increment, so the new phase starts at 0 rather
				// than 1.
				f_phaseChanged = true;			// フラグ上げる
			}
		}

		/// <summary>
		/// フェーズを取得
		/// </summary>
		/// <returns>フェーズ</returns>
		protected int GetPhase()
		{
			return f_phase;
		}

		/// <summary>
		/// フェーズ時間を設定
		/// </summary>
		/// <param name="phaseTime">フェーズ時間</param>
		protected void SetPhaseTime(int phaseTime)
		{
			// Unlike SetPhase, this always writes and always raises the flag, so the given value
			// survives one Update before counting resumes from it.
			f_phaseTime = phaseTime;

			// フェーズに一度であれば変更済みにする
			f_phaseChanged = true;
		}

		/// <summary>
		/// フェーズ時間を取得
		/// </summary>
		/// <returns>フェーズ時間</returns>
		protected int GetPhaseTime()
		{
			return f_phaseTime;
		}
		#endregion

		//--------------------------------------------------
		//	world/BaseCharacterを探す/
		//--------------------------------------------------
		#region search BaseCharacter
		/// <summary>
		/// BaseCharacterを探す
		/// </summary>
		/// <param name="gameObject">衝突相手</param>
		/// <param name="prefixName">親の名前</param>
		/// <returns>BaseCharacter</returns>
		protected BaseCharacter SearchBaseCharacter(GameObject gameObject, string prefixName)
		{
			// A null collider object yields null instead of a character.
			if (gameObject == null) {
				return null;
			}

			// && binds tighter than ||, so this reads as follows. With no prefix, accept names
			// starting with either the GameCharacter or the Enemy prefix. With a prefix, accept
			// only names starting with that prefix.
			if (string.IsNullOrEmpty(prefixName) == true &&
				(gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) == true ||
				gameObject.name.StartsWith(Enemy.PREFIX_NAME) == true) ||
				(string.IsNullOrEmpty(prefixName) == false && gameObject.name.StartsWith(prefixName) == true)) {
				// The owner is looked up on fixed ancestors: first a GameWeaponSprite on the
				// parent, then a GraphicObject on the grandparent, then a GraphicObject on the
				// great-great-grandparent.
				GameWeaponSprite weaponSprite = gameObject.transform.parent.gameObject.GetComponent(typeof(GameWeaponSprite)) as GameWeaponSprite;
				if (weaponSprite != null) {
					return weaponSprite.GetOwner() as BaseCharacter;
				}

				GraphicObject graphicObject = gameObject.transform.parent.parent.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
				if (graphicObject == null) {
					graphicObject = gameObject.transform.parent.parent.parent.parent.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
				}
				if (graphicObject != null) {
					return graphicObject.GetOwner() as BaseCharacter;
				}
			}
			// Names that don't match and hierarchies without either component give null. Callers
			// cast the result with as, so a character that is not an Enemy also comes out as null
			// in the Enemy lookups.
			return null;
		}
		#endregion

		//--------------------------------------------------
		//	Gimmickを探す/
		//--------------------------------------------------
		#region search GimmickObject
		/// <summary>
		/// GimmickObjectを探す
		/// </summary>
		/// <param name="gameObject">衝突相手</param>
		/// <returns>GimmickObject</returns>
		protected GimmickObject SearchGimmickObject(GameObject gameObject)
		{
			// Checks the object itself, then up to three ancestors, and returns the first
			// GimmickObject found. The walk stops early when a parent is missing.
			GimmickObject gimmick = null;
			if ((gimmick = gameObject.GetComponent<GimmickObject>()) != null) {	// あるならそのまま
				return gimmick;
			}
			else if (gameObject.transform.parent != null) {						// なければ親の子に当たり判定があるか調べる
				if ((gimmick = gameObject.transform.parent.gameObject.GetComponent<GimmickObject>()) != null) {
					return gimmick;
				}
				else if (gameObject.transform.parent.parent != null) {
					if ((gimmick = gameObject.transform.parent.parent.gameObject.GetComponent<GimmickObject>()) != null) {
						return gimmick;
					}
					else if (gameObject.transform.parent.parent.parent != null) {
						if ((gimmick = gameObject.transform.parent.parent.parent.gameObject.GetComponent<GimmickObject>()) != null) {
							return gimmick;
						}
					}
				}
			}
			return null;
		}
		#endregion

		//--------------------------------------------------
		//	ダメージを与える /
		//--------------------------------------------------
		#region Damage methods
		/// <summary>
		/// ダメージを与える
		/// </summary>
		/// <param name="damageCharacter">ダメージを受けるキャラ</param>
		/// <param name="attackObject">攻撃オブジェクト</param>
		protected void Damage(BaseCharacter damageCharacter, GameObject attackObject, bool damageEffect=true, Vector2? point = null)
		{
			if (damageCharacter == null) {
				return;
			}
			// Infinity marks the position as unset. It is passed to the target's Damage by
			// reference, and unless point is supplied, whatever it holds afterwards is where the
			// hit effect is added.
			Vector2 damageEffectPos = new Vector2(Mathf.Infinity, Mathf.Infinity);
			// CalcDamage receives this by reference, and the resulting value is passed on to
			// Damage and GetDamageSoundName, so the critical roll, the damage and the sound agree.
			bool critical = false;
			// The target computes the damage from the attacker's attribute, base attack, critical
			// probability, skill power, attack magnification and passive skill target info. It is
			// then applied with the attacking object, and the target's own position is given for
			// both position arguments.
			damageCharacter.Damage(
				damageCharacter.CalcDamage(
				f_character.GetAttribute(),
				f_character.GetAttackPointOfDefault(),
				f_character.GetCriticalProbability(false),
				f_character.GetSkillPower(),
				f_character.GetAttackPointMagnification(),
				ref critical,
				f_character.GetPassiveSkillTargetTypeInfos()),
				attackObject,
				damageCharacter.GetPosition(), 
				damageCharacter.GetPosition(),
				critical,
				f_character.IsSkill(),
				ref damageEffectPos,
				f_character.GetDamageSoundName(critical));
			// Callers pass false when no per-target effect is wanted, as the cannon blast does for
			// its raycast hits.
			if (damageEffect) {
				f_character.AddDamageEffect(point != null ? point.Value : damageEffectPos, Define.WeaponType.None);
			}
		}
		#endregion

		//--------------------------------------------------
		//	スキル終了チェック /
		//--------------------------------------------------
		/// <summary>
		/// スキル終了チェック
		/// </summary>
		/// <returns>true	終了
		///			false	終了していない</returns>
		public virtual bool IsEnded()
		{
			// Subclasses override this to report completion from their own state; the base has
			// nothing to wait for.
			return true;		// デフォルト実装では演出なしなのでtrue
		}

		//--------------------------------------------------
		//	キャラクターのセッター/
		//--------------------------------------------------
		/// <summary>
		/// このスキルを使用したキャラクターの登録
		/// </summary>
		/// <param name="character"></param>
		public void SetCharacter(BaseCharacter character)
		{
			// Must run before the effect is activated; see f_character.
			f_character = character;
		}

		
		//--------------------------------------------------
		//	終了処理/
		//--------------------------------------------------
		public virtual void Exit() {
		}
	}
	/// <summary>
	/// スキル演出大砲
	/// </summary>
	public class SkillEffectCannon : SkillEffect
	{
		/// <summary>
		/// Set by Activate and cleared once the explosion animation finishes. While it is false,
		/// updates and hits do nothing and IsEnded returns true.
		/// </summary>
		private bool f_activated = false;								//!< 演出表示中か
		/// <summary>
		/// Objects already hit by the flying shell. It stops a second hit when OnColliding keeps
		/// firing for the same contact.
		/// </summary>
		private List<GameObject> f_collideObjects = new List<GameObject>();	//!< 衝突判定を受けたオブジェクト
		/// <summary>
		/// Counts updates after the explosion only.
		/// </summary>
		private int f_activateTime = 0;									//!< 演出表示してからの時間
		/// <summary>
		/// In helper mode the shell follows a fixed path, its collider is off, hit handling returns
		/// early and the blast deals no damage.
		/// </summary>
		private bool f_helper = false;									//!< ヘルパーか
		private AnimationSprite f_shellSprite = null;					//!< 弾のアニメーションスプライト
		private AnimationSprite f_effectSprite = null;					//!< 爆発のアニメーションスプライト
		private bool f_exploded = false;								//!< 爆発したか
		private bool f_shellSpriteShown = false;						//!< 弾を表示する
		/// <summary>
		/// Counts late updates while the shell flies. The first two use a fixed tilt if the shell
		/// has not moved yet.
		/// </summary>
		private int f_moveTime = 0;										//!< 移動してからの時間
		private Vector3 f_lastPosition = new Vector3();					//!< ひとつ前の位置

		//--------------------------------------------------
		//	１回目のUpdateの直前に更新/
		//--------------------------------------------------
		public override void OnAwake()
		{
			// A kinematic body with a trigger collider: the sprite path moves the shell rather
			// than physics, and contacts are reported only through CollisionEvent.
			gameObject.rigidbody.isKinematic = true;
			// 当たり判定
			gameObject.collider.isTrigger = true;	// 当たり判定
			CollisionEvent collision = gameObject.AddComponent<CollisionEvent>();
			collision.OnCollideBegin += new System.Action<Collider, string>(OnCollideBegin);
			// Ongoing contacts call the same handler; f_collideObjects limits each object to a
			// single hit.
			collision.OnColliding += new System.Action<Collider, string>(OnCollideBegin);
			collision.OnCollideObject += new System.Action<GameObject, object, GameObject>(OnCollideObject);

			name = PREFIX_NAME + "cannon";
		}

		//--------------------------------------------------
		//	常時更新/
		//--------------------------------------------------
		public override void OnUpdate()
		{
			// Nothing runs before Activate or after the effect has finished.
			if (f_activated == false) {
				return;
			}
			if (f_exploded != true) {
				// Activate hides the shell, so the shell appears on the first active update rather
				// than at activation.
				if (f_shellSpriteShown == false) {
					f_shellSpriteShown = true;
					ShowShellSprite();
				}
				// The shell explodes when its path movement ends. The trigger collider is disabled
				// so nothing more is hit in flight, and the blast sprite replaces the shell.
				if (f_shellSprite.IsPositionMoving() == false) {
					f_exploded = true;
					sound.effect.PlayOneShot(Constant.SE_EXPLOSION);
					gameObject.collider.enabled = false;
					HideShellSprite();
					f_effectSprite.Show();
					f_effectSprite.PlayAnimation("Open");
					// In helper mode the blast is only shown, 10 units above the shell, and deals
					// no damage.
					if (f_helper) {
						Vector3 shellPosition = gameObject.transform.position;
						f_effectSprite.SetPosition(shellPosition.x, shellPosition.y + 10.0f, shellPosition.z);
					}
					else {
						// 直撃位置決定
						f_effectSprite.SetPosition(gameObject.transform.position);

						// The blast area is 16 rows of horizontal rays over a 400 by 400 square
						// centred on the shell. Each row casts 400 to the right from x-200 and 400
						// to the left from x+200, then steps 25 up. Example: a shell at (0,0)
						// gives rows at y -200, -175 and so on up to 175. Objects in this list are
						// handled once even when several rays hit them.
						List<GameObject> directAttackObjects = new List<GameObject>();
						Vector3 startPosition = gameObject.transform.position;
						// 左右に放出ray
						startPosition.x -= 200.0f;
						startPosition.y -= 200.0f;
						int raycastNum = 16;
						for (int i = 0; i < raycastNum; i++) {
							// Left
							RaycastHit[] hits = Physics.RaycastAll(startPosition, Vector3.right, 200.0f * 2.0f);
							for (int hitNo = 0; hitNo < hits.Length; hitNo++) {
								if (directAttackObjects.Contains(hits[hitNo].collider.gameObject) == false) {
									// Enemy colliders take damage with no per-target effect. Other
									// hits whose names start with the gimmick trigger name are
									// triggered through their CollisionEvent.
									Enemy enemy = SearchBaseCharacter(hits[hitNo].collider.gameObject, Enemy.PREFIX_NAME) as Enemy;
									if(enemy != null) {
										Damage(enemy, f_character.GetGameObjectOfRigidbody(), false);
										enemy.RemoveAttackObject(f_character.GetGameObjectOfRigidbody());
									}
									// ギミック
									else if (hits[hitNo].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER)) {
										// 起動
										CollisionEvent collisionEvent = hits[hitNo].collider.gameObject.gameObject.GetComponent<CollisionEvent>();
										if (collisionEvent != null) {
											collisionEvent.CollideObject(f_character.GetGameObjectOfRigidbody(), false, hits[hitNo].collider.gameObject);
										}
									}
									// Recorded even when neither branch applied, so later rays
									// skip the object.
									directAttackObjects.Add(hits[hitNo].collider.gameObject);
								}
							}
							// Moves to the right edge for the return ray.
							startPosition.x += 200.0f * 2.0f;
							// right
							hits = Physics.RaycastAll(startPosition, Vector3.left, 200.0f * 2.0f);
							for (int hitNo = 0; hitNo < hits.Length; hitNo++) {
								if (directAttackObjects.Contains(hits[hitNo].collider.gameObject) == false) {
									Enemy enemy = SearchBaseCharacter(hits[hitNo].collider.gameObject, Enemy.PREFIX_NAME) as Enemy;
									if (enemy != null) {
										Damage(enemy, f_character.GetGameObjectOfRigidbody(), false);
										enemy.RemoveAttackObject(f_character.GetGameObjectOfRigidbody());
									}
									// ギミック
									else if (hits[hitNo].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER)) {
										// 起動
										CollisionEvent collisionEvent = hits[hitNo].collider.gameObject.gameObject.GetComponent<CollisionEvent>();
										if (collisionEvent != null) {
											collisionEvent.CollideObject(f_character.GetGameObjectOfRigidbody(), false, hits[hitNo].collider.gameObject);
										}
									}
									directAttackObjects.Add(hits[hitNo].collider.gameObject);
								}
							}
							// Back to x-200, then 400/16 = 25 up for the next row.
							startPosition.x -= 200.0f * 2.0f;
							startPosition.y += (200.0f * 2.0f) / (float)raycastNum;
						}
					}
				}
			}
			else {
				// activateTimeとスキルオブジェクトの再生時間の大きい方で判定する
				if (f_activateTime > 10 &&
					f_effectSprite.IsAnimating() == false) {
					// 終了
					f_activated = false;
				}
				// The count is checked before it is incremented, and the first check after the
				// explosion sees 0. So the effect ends on the twelfth update after the exploding
				// one at the earliest, when the count is 11. It ends later if the blast animation
				// is still playing.
				f_activateTime++;
			}
		}

		//--------------------------------------------------
		//	常時更新/
		//--------------------------------------------------
		public override void OnLateUpdate()
		{
			// Shell orientation is tracked only during flight.
			if (f_activated == false || f_exploded == true) {
				return;
			}
			// The rotation is updated when the shell has moved since the last call, or during the
			// first two late updates so a shell that hasn't moved still gets an initial angle.
			if (f_shellSprite.transform.position != f_lastPosition || f_moveTime <= 1) {
				// 飛んでいくアングル
				float angle = 0.0f;
				// A shell that has not moved yet takes a 10 degree tilt.
				if (f_shellSprite.transform.position == f_lastPosition && f_moveTime <= 1) {
					angle = 10.0f;
				}
				else {
					// Otherwise the angle follows the last movement step. Example: a move from
					// (0,0) to (10,10) gives atan2(10,10) = 45 degrees.
					angle = Mathf.Atan2(f_shellSprite.transform.position.y - f_lastPosition.y, f_shellSprite.transform.position.x - f_lastPosition.x) * Mathf.Rad2Deg;
				}
				f_shellSprite.SetRotation(0.0f, 0.0f, angle);
				f_lastPosition.Set(f_shellSprite.transform.position.x, f_shellSprite.transform.position.y, f_shellSprite.transform.position.z);
			}
			f_moveTime++;
		}

		//--------------------------------------------------
		//	他の当たり判定に触れたとき呼び出される /
		//--------------------------------------------------
		private void OnCollideBegin(Collider collider, string colliderName)
		{
			// Trigger contacts carry no parameter and no hit object, and they take the same path
			// as OnCollideObject.
			OnCollideObject(collider.gameObject, null, null);
		}


		//--------------------------------------------------
		//	スキルが当たったとき呼び出される/
		//--------------------------------------------------
		private void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
		{
			// Ignored before activation, in helper mode, and for objects already hit.
			if (f_activated == false ||
				f_helper == true ||
				f_collideObjects.Contains(collideObject)) {
				return;
			}
			// Only names starting with the Enemy prefix or the gimmick trigger name are recorded.
			// Other objects stay unrecorded and are checked again on later contacts.
			if (collideObject.name.StartsWith(Enemy.PREFIX_NAME)) {
				// 当たり判定を追加
				f_collideObjects.Add(collideObject);

				Enemy enemy = SearchBaseCharacter(collideObject, Enemy.PREFIX_NAME) as Enemy;
				if (enemy != null) {
					// 軌道上の当たり判定のため、放物線の中間位置で判定
					Vector2 damageEffectPosition;
					damageEffectPosition = new Vector2();
					// The effect is placed halfway between the enemy and the shell. Example: an
					// enemy at (100,0) and a shell at (300,40) give (200,20).
					damageEffectPosition.x = (collideObject.transform.position.x + this.gameObject.transform.position.x) * 0.5f;
					damageEffectPosition.y = (collideObject.transform.position.y + this.gameObject.transform.position.y) * 0.5f;
					Damage(enemy, f_character.GetGameObjectOfRigidbody(), true, damageEffectPosition);
					enemy.RemoveAttackObject(f_character.GetGameObjectOfRigidbody());
				}
			}
			// ギミック
			else if (collideObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER)) {
				// 当たり判定を追加
				f_collideObjects.Add(collideObject);

				// 起動
				CollisionEvent collisionEvent = collideObject.GetComponent<CollisionEvent>();
				if ( collisionEvent != null ) {
					collisionEvent.CollideObject(f_character.GetGameObjectOfRigidbody(), false);
				}
				// The hit effect goes on the gimmick's position when the attacker's search finds a
				// gimmick, otherwise on the struck collider.
				GimmickObject gimmickObject = f_character.SearchGimmickObject(collideObject);
				if (gimmickObject == null) {
					f_character.AddDamageEffect(new Vector2(collideObject.transform.position.x, collideObject.transform.position.y), Define.WeaponType.None);
				}
				else {
					f_character.AddDamageEffect(new Vector2(gimmickObject.GetPosition().x, gimmickObject.GetPosition().y), Define.WeaponType.None);
				}
			}
		}

		//--------------------------------------------------
		//	弾を表示する /
		//--------------------------------------------------
		private void ShowShellSprite()
		{
			// 弾の再設定
			if (f_shellSprite != null) {
				// Shows every direct child of the shell sprite's object by name; HideShellSprite
				// mirrors this with Hide.
				GameObject gameObject = f_shellSprite.GetGameObject();
				foreach (Transform child in gameObject.transform) {
					f_shellSprite.Show(child.name);
				}
			}
		}

		//--------------------------------------------------
		//	弾を非表示にする /
		//--------------------------------------------------
		private void HideShellSprite()
		{
			// 弾の再設定
			if (f_shellSprite != null) {
				GameObject gameObject = f_shellSprite.GetGameObject();
				foreach (Transform child in gameObject.transform) {
					f_shellSprite.Hide(child.name);
				}
			}
		}

		//--------------------------------------------------
		//	演出開始 /
		//--------------------------------------------------
		public void Activate(bool helper, AnimationSprite shellSprite, AnimationSprite effectSprite, float distance=0)
		{
			// shellSprite must not be null, because its position is read straight away to seed the
			// rotation tracking.
			f_activated = true;
			f_helper = helper;
			f_shellSprite = shellSprite;
			f_effectSprite = effectSprite;
			// Reset so that the next OnUpdate shows the shell again.
			f_shellSpriteShown = false;
			f_lastPosition.Set(f_shellSprite.transform.position.x, f_shellSprite.transform.position.y, f_shellSprite.transform.position.z);
			HideShellSprite();
			// Helper shells follow a fixed two-point path with their collider off. Otherwise the
			// path ends distance units along x at height 0 and passes a point at half that
			// distance. Example: a distance of 600 gives waypoints at x 300 and at (600, 0, -1).
			if (helper) {
				Vector3[] positions = new Vector3[2] ;
				positions[0].Set(160.0f, 30.0f, -1.0f);
				positions[1].Set(320.0f, -10.0f, -1.0f);
				f_shellSprite.MovePositions(positions, 10, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, 0, false);
				gameObject.collider.enabled = false;
			}
			else {
				Vector3[] positions = new Vector3[2] ;
				positions[0].Set(distance * 0.5f, Mathf.Tan(10.0f) * (distance * 0.5f), -1.0f);
				positions[1].Set(distance, 0.0f, -1.0f);
				f_shellSprite.MovePositions(positions, 20, Mathf.InterpolationMode.OutSine, Mathf.InterpolationLoopType.None, 0, false);
			}
		}

		/// <summary>
		/// Ends once the blast animation is over, which OnUpdate signals by clearing f_activated.
		/// </summary>
		public override bool IsEnded()
		{
			return (f_activated == false);
		}

		/// <summary>
		/// Becomes true as soon as the shell stops, before the blast animation ends.
		/// </summary>
		public bool IsExplode()
		{
			return f_exploded;
		}
	}

	/// <summary>
	/// スキル演出岩落とし
	/// </summary>
	public class SkillEffectRock : SkillEffect
	{
		/// <summary>
		/// Set by Activate. Cleared when both rocks have stopped, on timeout, or when the helper
		/// timing in OnUpdate runs out.
		/// </summary>
		private bool f_activated = false;								//!< オブジェクトの更新を行うか
		private List<GameObject> f_collideObjects = new List<GameObject>();	//!< 衝突判定を受けたオブジェクト
		private int f_activateTime = 0;									//!< 演出開始からの時間
		private bool f_helper = false;
		/// <summary>
		/// Index 0 is the left rock and 1 the right. OnAwake fills both, and every loop over this
		/// array treats them alike.
		/// </summary>
		private Rigidbody[] f_rigidbodies = new Rigidbody[OBJECT_NUM];
		/// <summary>
		/// Each rock's initial local z rotation, used when choosing the size subtracted for a
		/// splash.
		/// </summary>
		private float[] f_defaultRotations = new float[OBJECT_NUM];
		private float f_colliderSizeWidth = 0.0f;						//!< 左右オブジェクトの当たり判定の幅
		private float f_colliderSizeHeight = 0.0f;						//!< 左右オブジェクトの当たり判定の高さ
		/// <summary>
		/// Created on the first splash and reused by later ones; Exit releases them.
		/// </summary>
		private AnimationSprite[] f_splashEffects = new AnimationSprite[SPLASH_NUM];
		/// <summary>
		/// True while a splash coroutine runs. Finishing waits for it to clear.
		/// </summary>
		private bool f_splashEffectPlay = false;						//!< スプラッシュ再生中
		private static readonly int OBJECT_LEFT = 0;					//!< 左のオブジェクトインデックス
		private static readonly int OBJECT_RIGHT = 1;					//!< 右のオブジェクトインデックス
		private static readonly int OBJECT_NUM = 2;						//!< オブジェクトの数
		/// <summary>
		/// Compared against velocity.magnitude, so a rock moving at 20 units per second or less
		/// counts as stopped.
		/// </summary>
		private static readonly int STOP_MAGNITUDE = 20;				//!< 移動速度がこの値以下になったら止まる
		private static readonly int SPLASH_NUM = 6;						//!< スプラッシュエフェクトの数

		//--------------------------------------------------
		//	１回目のUpdateの直前に更新/
		//--------------------------------------------------
		public override void OnAwake()
		{
			// 岩のスプライト切り替え
			GameObject rock = FindChildObject("rock", gameObject);
			// The children named left and right must exist and carry a Rigidbody, because the
			// lines below use them directly.
			rock.SetActive(true);			// 1体目の画像を表示

			GameObject left = FindChildObject("left", gameObject);
			// Both halves start kinematic, so they hang still until Activate hands them to
			// physics.
			f_rigidbodies[OBJECT_LEFT] = left.rigidbody;
			f_rigidbodies[OBJECT_LEFT].isKinematic = true;
			CollisionEvent collideLeft = left.gameObject.AddComponent<CollisionEvent>();
			collideLeft.OnCollideBegin += new System.Action<Collider, string>(OnCollideBegin);
			collideLeft.OnColliding += new System.Action<Collider, string>(OnCollideBegin);
			collideLeft.OnCollideObject += new System.Action<GameObject, object, GameObject>(OnCollideObject);
			left.name = PREFIX_NAME + "rock_left";
			GameObject right = FindChildObject("right", gameObject);
			f_rigidbodies[OBJECT_RIGHT] = right.rigidbody;
			f_rigidbodies[OBJECT_RIGHT].isKinematic = true;
			CollisionEvent collideRight = right.gameObject.AddComponent<CollisionEvent>();
			collideRight.OnCollideBegin += new System.Action<Collider, string>(OnCollideBegin);
			collideRight.OnColliding += new System.Action<Collider, string>(OnCollideBegin);
			collideRight.OnCollideObject += new System.Action<GameObject, object, GameObject>(OnCollideObject);
			right.name = PREFIX_NAME + "rock_right";

			// left right の初期回転角度
			f_defaultRotations[OBJECT_LEFT] = f_rigidbodies[OBJECT_LEFT].gameObject.transform.localEulerAngles.z;
			f_defaultRotations[OBJECT_RIGHT] = f_rigidbodies[OBJECT_RIGHT].gameObject.transform.localEulerAngles.z;

			// 当たり判定サイズ取得
			Collider[] colliders = f_rigidbodies[OBJECT_LEFT].gameObject.GetComponents<Collider>();
			// Collider sizes are read from the left half only and are reused for both halves.
			for (int i = 0; i < colliders.Length; i++) {
				f_colliderSizeWidth += colliders[i].bounds.extents.x;
				if (f_colliderSizeHeight < colliders[i].bounds.extents.x) {
					f_colliderSizeHeight = colliders[i].bounds.extents.x;
				}
			}
		}

		//--------------------------------------------------
		//	常時更新/
		//--------------------------------------------------
		public override void OnUpdate()
		{
			// 更新しないなら即return
			if (f_activated == false) {
				return;
			}
			// Helper rocks only play the tweens started in Activate. The count is checked before
			// it is incremented, so they end on the 52nd update, when the count is 51.
			if (f_helper) {
				if (f_activateTime > 50) {
					f_activated = false;			// 完了
				}
			}
			else {
				// Counts the rocks found stopped in this update, including those already kinematic
				// from earlier updates. No rock is checked during the first 31 updates, while the
				// count runs from 0 to 30.
				int stopCount = 0;					// オブジェクトが停止した数
				if (f_activateTime > 30) {
					bool audio = false;         // スプラッシュSE再生済みか
					// 停止したか調べる
					for (int i = 0; i < f_rigidbodies.Length; i++) {
						// A moving rock is stopped by the first of these that holds: a speed of at
						// most STOP_MAGNITUDE, reaching water, or leaving the view.
						if (f_rigidbodies[i].isKinematic == false) {
							if (f_rigidbodies[i].velocity.magnitude <= STOP_MAGNITUDE) {
								f_rigidbodies[i].isKinematic = true;
								stopCount++;
							}
							else {
								// 水に浸かったか調べる コロシアム
								if (Work.decidedAreaID == AreaCId.Coliseum) {
									// In the Coliseum area the water is a fixed height above the
									// stage. A rock within 100 units above that line stops and
									// splashes.
									float height = GameCharacter.SPLASH_EFFECT_HEIGHT + Work.game.GetStage().GetStageConstruct().GetPosition().y;
									if (f_rigidbodies[i].transform.position.y <= height + 100.0f) {
										f_rigidbodies[i].isKinematic = true;
										stopCount++;
										float splashPosY = f_rigidbodies[i].transform.position.y;
										// 縦横の当たり判定の大きさを引く
										int rotateRockNo = (int)Mathf.Abs((f_rigidbodies[i].transform.localEulerAngles.z - f_defaultRotations[i]) / 360.0f / 45.0f);
										if (rotateRockNo == 0 || rotateRockNo == 1 || rotateRockNo == 3 || rotateRockNo == 4 || rotateRockNo == 5 || rotateRockNo == 7 || rotateRockNo == 8) {
											splashPosY -= f_colliderSizeWidth;
										}
										else {
											splashPosY -= f_colliderSizeHeight;
										}
										StartCoroutine(CreateSplashEffect(i, f_rigidbodies[i].transform.position.x, splashPosY));
										// The flag is per update, so two rocks hitting water
										// together play the sound only once.
										if (!audio) {
											audio = true;
											sound.effect.PlayOneShot(Constant.SE_SPLASH_WATER);
										}
									}
								}
								// 水に沈むギミック
								else if (Work.game.GetStage().GetStageConstruct().GetSplashLineObjects().Count > 0) {
									// 下に壁があれば沈む
									float wallY = -Mathf.Infinity;
									// Elsewhere, when the stage has splash lines, the surface is
									// the highest top edge among the lines hit by rays cast down
									// and up from the rock. If no line is hit, wallY stays
									// negative infinity and the rock is not stopped here.
									Vector3 rockPosition = f_rigidbodies[i].transform.position;
									RaycastHit[] lineHits = Physics.RaycastAll(rockPosition, Vector3.down, GameCharacter.SPLASH_CHECK_RAY_LENGTH);
									for (int hitNo = 0; hitNo < lineHits.Length; hitNo++) {
										if (lineHits[hitNo].collider.gameObject.name == StageConstruct.SPLASH_LINE_NAME) {
											float pos = lineHits[hitNo].collider.gameObject.transform.position.y + lineHits[hitNo].collider.bounds.size.y * 0.5f;
											if (wallY < pos) {
												wallY = pos;
											}
										}
									}
									// 上に壁があれば沈む
									lineHits = Physics.RaycastAll(rockPosition, Vector3.up, GameCharacter.SPLASH_CHECK_RAY_LENGTH);
									for (int hitNo = 0; hitNo < lineHits.Length; hitNo++) {
										if (lineHits[hitNo].collider.gameObject.name == StageConstruct.SPLASH_LINE_NAME) {
											float pos = lineHits[hitNo].collider.gameObject.transform.position.y + lineHits[hitNo].collider.bounds.size.y * 0.5f;
											if (wallY < pos) {
												wallY = pos;
											}
										}
									}
									float objectSizeY = 0.0f;
									// 縦横の当たり判定の大きさを引く
									int rotateRockNo = (int)Mathf.Abs((f_rigidbodies[i].transform.localEulerAngles.z - f_defaultRotations[i]) / 360.0f / 45.0f);
									if (rotateRockNo == 0 || rotateRockNo == 1 || rotateRockNo == 3 || rotateRockNo == 4 || rotateRockNo == 5 || rotateRockNo == 7 || rotateRockNo == 8) {
										objectSizeY = f_colliderSizeWidth;
									}
									else {
										objectSizeY = f_colliderSizeHeight;
									}
									// The rock stops when its centre is within objectSizeY of the
									// surface, and the splash starts that far below the centre.
									// Example: with the surface at 0 and a size of 40, a rock at
									// 35 stops and splashes at -5.
									if (f_rigidbodies[i].transform.position.y <= wallY + objectSizeY) {
										f_rigidbodies[i].isKinematic = true;
										stopCount++;
										float splashPosY = f_rigidbodies[i].transform.position.y - objectSizeY;
										StartCoroutine(CreateSplashEffect(i, f_rigidbodies[i].transform.position.x, splashPosY));
										if (!audio) {
											audio = true;
											sound.effect.PlayOneShot(Constant.SE_SPLASH_WATER);
										}
									}
								}
								// Rocks still moving stop when they leave a margin around the
								// viewport: x outside -0.1 to 1.1, or y outside -0.2 to 1.1.
								if (f_rigidbodies[i].isKinematic == false) {
									// 画面外確認
									UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
									Vector3 screenPosition = camera.WorldToViewportPoint(f_rigidbodies[i].transform.position);
									if (screenPosition.x <= -0.1f || screenPosition.x >= 1.1f || screenPosition.y <= -0.2f || screenPosition.y >= 1.1f) {
										f_rigidbodies[i].isKinematic = true;
										stopCount++;
									}
								}
							}
						}
						else {
							stopCount++;
						}
					}
				}
				// Finishes when both rocks are stopped or after 300 updates, but not while a
				// splash coroutine is running. ResetWallTrigger undoes the SetWallTrigger(true)
				// call from Activate.
				if (stopCount == f_rigidbodies.Length || f_activateTime > 300) {
					if (f_splashEffectPlay == false) {
						for (int i = 0; i < f_rigidbodies.Length; i++) {
							f_rigidbodies[i].isKinematic = true;
						}
						Work.game.GetStage().GetStageConstruct().ResetWallTrigger();
						f_activated = false;		// 完了
					}
				}
			}
			// Counted in both helper and normal mode.
			f_activateTime++;
		}

		/// <summary>
		/// スプラッシュエフェクトの作成
		/// </summary>
		/// <param name="index">岩オブジェクトのインデックス</param>
		/// <param name="x">x座標</param>
		/// <param name="y">y座標</param>
		private IEnumerator CreateSplashEffect(int index, float x, float y)
		{
			// Set first so that OnUpdate cannot finish while the splash plays.
			f_splashEffectPlay = true;
			for (int i = 0; i < f_splashEffects.Length; i++) {
				if (f_splashEffects[i] == null) {
					f_splashEffects[i] = graphic.AddSprite(typeof(AnimationSprite), f_character) as AnimationSprite;
				}
				f_splashEffects[i].SetData("AnimPrefabs/game/eff_splash1");
				// The sprites form two rows of three, in columns at x-120, x-20 and x+80. The
				// first three sit 100 above y and the last three sit at y. Example: x 500 and y
				// 200 give (380,300) for the first sprite and (480,200) for the fifth.
				f_splashEffects[i].SetPosition(x - 120.0f + 100 * (i % 3), y - 100 * (i / 3) + 100.0f, BaseCharacter.LAYER_FRONT_EFFECT);
				f_splashEffects[i].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK); 
				f_splashEffects[i].Hide();
			}
			// 下段のスプラッシュを再生
			for (int i = 3; i < SPLASH_NUM; i++) {
				f_splashEffects[i].Show();
				f_splashEffects[i].PlayAnimation("Open");
			}
			// The rock sinks 50 units in 0.2 seconds while the lower row plays. Then the upper row
			// starts and the rock is deactivated.
			iTween.MoveTo(f_rigidbodies[index].gameObject, iTween.Hash("y", f_rigidbodies[index].transform.position.y - 50.0f, "time", 0.2f));
			yield return new WaitForSeconds(0.2f);
			for (int i = 0; i < 3; i++) {
				f_splashEffects[i].Show();
				f_splashEffects[i].PlayAnimation("Open");
			}
			f_rigidbodies[index].gameObject.SetActive(false);
			yield return new WaitForSeconds(0.2f);		// ほぼ同時なので連動して消す
			// エフェクトが終了するまで待つ 1つ目のエフェクトで判断
			while(f_splashEffects[0].IsAnimating()) {
				yield return null;
			}
			// Released only after sprite 0 finishes, which is taken as the end of all six.
			f_splashEffectPlay = false;
		}

		//--------------------------------------------------
		//	他の当たり判定に触れたとき呼び出される /
		//--------------------------------------------------
		private void OnCollideBegin(Collider collider, string colliderName)
		{
			// Trigger contacts carry no parameter and no hit object, and they take the same path
			// as OnCollideObject.
			OnCollideObject(collider.gameObject, null, null);
		}

		//--------------------------------------------------
		//	スキルが当たったとき呼び出される/
		//--------------------------------------------------
		private void OnCollideObject(GameObject collideObject, object param, GameObject hitObject)
		{
			// The same gating as the cannon: inactive, helper and repeated objects are ignored.
			if (f_activated == false ||
				f_helper == true ||
				f_collideObjects.Contains(collideObject)) {
				return;
			}
			if (collideObject.name.StartsWith(Enemy.PREFIX_NAME)) {
				// 当たり判定を追加
				f_collideObjects.Add(collideObject);

				// ダメージ
				Enemy enemy = null;
				// The owner is resolved inline, like SearchBaseCharacter, but a weapon sprite also
				// has the left rock's collider registered, whichever half made contact. Only Enemy
				// owners take damage, with the default hit effect at the position Damage leaves.
				GameWeaponSprite weaponSprite = collideObject.transform.parent.gameObject.GetComponent(typeof(GameWeaponSprite)) as GameWeaponSprite;
				if (weaponSprite != null) {
					weaponSprite.SetHitCollider(f_rigidbodies[OBJECT_LEFT].collider);	// 左の当たり判定を登録
					enemy = weaponSprite.GetOwner() as Enemy;
				}
				else {
					GraphicObject graphicObject = collideObject.transform.parent.parent.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
					if (graphicObject == null) {
						graphicObject = collideObject.transform.parent.parent.parent.parent.gameObject.GetComponent(typeof(GraphicObject)) as GraphicObject;
					}
					if (graphicObject != null) {
						enemy = graphicObject.GetOwner() as Enemy;
					}
				}
				if (enemy != null) {
					Damage(enemy, f_character.GetGameObjectOfRigidbody());
				}
			}
			// ギミック
			else if (collideObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER)) {
				// 当たり判定を追加
				f_collideObjects.Add(collideObject);

				// 起動
				CollisionEvent collisionEvent = collideObject.GetComponent<CollisionEvent>();
				if ( collisionEvent != null ) {
					collisionEvent.CollideObject(f_character.GetGameObjectOfRigidbody(), false);
				}
				GimmickObject gimmickObject = f_character.SearchGimmickObject(collideObject);
				if (gimmickObject == null) {
					f_character.AddDamageEffect(new Vector2(collideObject.transform.position.x, collideObject.transform.position.y), Define.WeaponType.None);
				}
				else {
					f_character.AddDamageEffect(new Vector2(gimmickObject.GetPosition().x, gimmickObject.GetPosition().y), Define.WeaponType.None);
				}
			}
		}

		//--------------------------------------------------
		//	演出開始 /
		//--------------------------------------------------
		public void Activate(bool helper)
		{
			f_activated = true;
			f_helper = helper;
			// Helper rocks have all colliders turned off and are tweened. Both shift 250 left, the
			// left half up 30 and the right half down 30, and they rotate 70 degrees in opposite
			// directions over 40 / systemConfig.fps seconds. Example: at 60 fps each tween lasts
			// about 0.67 seconds.
			if (helper) {
				// 当たり判定消去
				Collider[] colliders = f_rigidbodies[OBJECT_LEFT].gameObject.GetComponents<Collider>();
				for (int i = 0; i < colliders.Length; i++) {
					colliders[i].enabled = false;
				}
				colliders = f_rigidbodies[OBJECT_RIGHT].gameObject.GetComponents<Collider>();
				for (int i = 0; i < colliders.Length; i++) {
					colliders[i].enabled = false;
				}
				iTween.MoveAdd(f_rigidbodies[OBJECT_LEFT].gameObject, iTween.Hash("x", -250, "y", 30, "islocal", true, "time", 40.0f / systemConfig.fps, "easeType", iTween.EaseType.easeInQuad));
				iTween.MoveAdd(f_rigidbodies[OBJECT_RIGHT].gameObject, iTween.Hash("x", -250, "y", -30, "islocal", true, "time", 40.0f / systemConfig.fps, "easeType", iTween.EaseType.easeInQuad));
				iTween.RotateAdd(f_rigidbodies[OBJECT_LEFT].gameObject, iTween.Hash("z", 70, "time", 40.0f / systemConfig.fps, "easeType", iTween.EaseType.easeInQuad));
				iTween.RotateAdd(f_rigidbodies[OBJECT_RIGHT].gameObject, iTween.Hash("z", -70, "time", 40.0f / systemConfig.fps, "easeType", iTween.EaseType.easeInQuad));
			}
			else {
				// The wall triggers stay on until OnUpdate finishes and calls ResetWallTrigger.
				Work.game.GetStage().GetStageConstruct().SetWallTrigger(true);		// 壁の当たり判定あり

				// 当たり判定オン
				for (int i = 0; i < f_rigidbodies.Length; i++) {
					// Physics takes over and the halves are pushed apart at 10 units per second,
					// the left half to the left and the right half to the right.
					f_rigidbodies[i].isKinematic = false;
				}
				f_rigidbodies[OBJECT_LEFT].velocity = Vector3.left * 10.0f;		// 沈むように両サイド
				f_rigidbodies[OBJECT_RIGHT].velocity = Vector3.right * 10.0f;
			}
		}

		/// <summary>
		/// True once OnUpdate has cleared f_activated.
		/// </summary>
		public override bool IsEnded()
		{
			return (f_activated == false);
		}

		//--------------------------------------------------
		//	終了処理/
		//--------------------------------------------------
		public override void Exit()
		{
			// Only sprites created by a splash are released. Slots never filled stay null and are
			// skipped.
			for (int i = 0; i < f_splashEffects.Length; i++) {
				if (f_splashEffects[i] != null) {
					graphic.RemoveSprite(f_splashEffects[i]);
				}
			}
		}
	}
}
