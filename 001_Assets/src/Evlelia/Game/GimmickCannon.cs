/*
 * Runs a cannon that fires a shell effect along a scripted arc from a muzzle point while an
 * explosion effect plays at the cannon. CreateObjectInfo finds the "cannon" child, which holds the
 * trigger collider, the animator and numbered part sprites, and the "eff_null" muzzle. A touch by
 * an object whose name begins with GameCharacter.PREFIX_NAME during PHASE_WAIT disables the
 * trigger, sets f_activated and adds a damage effect. Activate starts PHASE_SHOT, and OnUpdate
 * calls _Shot every frame until the flight ends and the phase moves to PHASE_CLOSE. GetPosition
 * reports the muzzle until a shell exists, then the shell.
 */
using UnityEngine;

namespace Evlelia {
	/**
	 * 大砲のギミック.
	 */
	public class GimmickCannon : GimmickObject
	{
		/// <summary>
		/// Slot indices shared by f_objects and f_sprites; slots 2 to 5 are filled from children of
		/// "cannon" named "1" to "4".
		/// </summary>
		private const int OBJECT_COLLIDE = 0;
		private const int OBJECT_NULL = 1;
		private const int OBJECT_CANNON_01 = 2;
		private const int OBJECT_CANNON_02 = 3;
		private const int OBJECT_CANNON_03 = 4;
		private const int OBJECT_CANNON_04 = 5;
		private const int OBJECT_NUM = 6;
		
		private const int PHASE_SHOT = 0;
		
		private const int ANIM_SHELL = 0;
		private const int ANIM_EFFECT = 1;
		private const int ANIM_NUM = 2;
		
		/// <summary>
		/// Null until the first shot frame; once set, GetPosition reports this object instead of
		/// the muzzle.
		/// </summary>
		private GameObject				f_shellObject = null;
		/// <summary>
		/// Two sprites created in CreateObjectInfo: ANIM_SHELL for the flying shell and ANIM_EFFECT
		/// for the blast.
		/// </summary>
		private AnimationSprite[]		f_animSprites = new AnimationSprite[ANIM_NUM];
		
		//----------------------------------------------------------------------------
		/**
		 * コンストラクタ.
		 */
		public GimmickCannon() {
		}
		
		//----------------------------------------------------------------------------
		/**
		 * オブジェクト及び情報の作成.
		 */
		protected override void CreateObjectInfo() {
			f_sprites = new tk2dSprite[OBJECT_NUM];
			f_objects = new GameObject[OBJECT_NUM];

			// 子供を渡る
			for (int i = 0; i < gameObject.transform.childCount; i++) {
				Transform t04 = gameObject.transform.GetChild(i);
				if (t04.gameObject.name == "cannon") {
					// 本体
					f_mainAnimator = t04.gameObject.GetComponent<Animator>();
					f_objects[OBJECT_COLLIDE] = t04.gameObject;
					// The body is kinematic and a trigger, so it detects touches without physics
					// moving it.
					t04.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
					t04.gameObject.rigidbody.isKinematic = true;
					AddCollisionEvent(t04.gameObject);
					AdjustColliderDepth(t04.gameObject);
					t04.gameObject.collider.isTrigger = true;
					// The rename happens after the name test, so each child is matched only once;
					// the new name carries the trigger prefix.
					t04.gameObject.name = GIMMICK_NAME_TRIGGER + "cannon";

					for (int j = 0; j < t04.childCount; j++) {
						Transform t03 = t04.GetChild(j);
						// The child name must parse as an integer, for example "1" gives index 0
						// and slot OBJECT_CANNON_01 (2); any other name throws FormatException.
						int index = int.Parse(t03.gameObject.name) - 1;
						f_objects[OBJECT_CANNON_01 + index] = t03.gameObject;
						f_sprites[OBJECT_CANNON_01 + index] = t03.GetComponent<tk2dSprite>();
					}
				}
				else if (t04.gameObject.name == "eff_null") {
					f_objects[OBJECT_NULL] = t04.gameObject;
				}
			}

			// アニメーションスプライトを作成
			for (int i = 0; i < f_animSprites.Length; i++) {
				// One sprite is made for each ANIM_ index, all under the stage construct.
				f_animSprites[i] = graphic.AddSprite(typeof(AnimationSprite), Work.game.GetStage().GetStageConstruct()) as AnimationSprite;
			}
			
			// 注目オブジェクトの設定
			f_focusSprite.SetParentGameObject(f_objects[OBJECT_COLLIDE]);
			f_focusSprite.SetPosition(0.0f, 0.0f, 6.0f);
			
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 更新.
		 */
		public override void OnUpdate() {
			// フェーズによって動作変更
			int phase = GetPhase();
			switch (phase) {
			case PHASE_SHOT:		_Shot();			return;
			}
		}

		//----------------------------------------------------------------------------
		/**
		 */
		private void _Shot() {
			// 初回
			if (GetPhaseTime() == 0) {
				// 作動した
				f_activated = false;
				
				// 砲撃音
				sound.effect.PlayOneShot(Constant.SE_EXPLOSION, 0, 1.0f, 1.0f, 0);
				
				// 爆発を飛ばす
				f_animSprites[ANIM_SHELL].SetData("AnimPrefabs/game/eff_shell1");
				// Parenting this object to eff_null below means every later localPosition write
				// moves the shell relative to the muzzle.
				f_shellObject = f_animSprites[ANIM_SHELL].GetGameObject("AnimPrefabs/game/eff_shell1");
				f_animSprites[ANIM_SHELL].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				f_shellObject.transform.parent = f_objects[OBJECT_NULL].transform;
				f_animSprites[ANIM_SHELL].SetPosition(0.0f, 0.0f, -10.0f, "AnimPrefabs/game/eff_shell1");
				f_animSprites[ANIM_SHELL].SetScale(1.0f, 1.0f, 1.0f, "AnimPrefabs/game/eff_shell1");
				f_animSprites[ANIM_SHELL].Show();
				
				// 発破
				f_animSprites[ANIM_EFFECT].SetData("AnimPrefabs/game/eff_explode1");
				f_animSprites[ANIM_EFFECT].SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				f_animSprites[ANIM_EFFECT].SetParentGameObject(gameObject);
				f_animSprites[ANIM_EFFECT].SetPosition(0.0f, 0.0f, -11.0f);
				f_animSprites[ANIM_EFFECT].SetScale(1.0f, 1.0f, 1.0f);
				f_animSprites[ANIM_EFFECT].Show();
				f_animSprites[ANIM_EFFECT].PlayAnimation("Open");

				// アニメーションを発射状態に
				f_mainAnimator.Play(Animator.StringToHash("Open"), 0, 0);

				// 攻撃の設定
				GameObject shell = f_animSprites[ANIM_SHELL].GetGameObject("1");
				shell.name = GIMMICK_NAME_ATTACK + "cannon";
				shell.rigidbody.isKinematic = true;
				
				// 次のフェーズへ
				SetPhaseTime(1);
			}
			
			// 弾を飛ばす
			float rate = (GetPhaseTime() - 1) / 20.0f;
			// With t as phase time minus 1, rate is t/20 and x is 1000*rate*(2-rate), an ease-out
			// curve: t=0 gives 0, t=10 gives 750, t=20 gives 1000.
			float posX = 1000.0f * -rate * (rate - 2.0f);
			if (GetPhaseTime() - 1 < 10) {
				Vector3 pos = f_shellObject.transform.localPosition;
				pos.x = posX;
				f_shellObject.transform.localPosition = pos;
			}
			else {
				// For t from 10 to 20, rate2 runs from 0 to 1, so the shell drops by the
				// collider's half height times rate2 squared, for example 0.25 of it at t=15.
				float rate2 = (GetPhaseTime() - 1 - 10) / 10.0f;
				Vector3 pos = f_shellObject.transform.localPosition;
				pos.x = posX;
				pos.y = -f_objects[OBJECT_COLLIDE].collider.bounds.extents.y * rate2 * rate2;
				f_shellObject.transform.localPosition = pos;
			}
			
			// 終了処理
			if (GetPhaseTime() - 1 > 20) {
				graphic.RemoveSprite(f_animSprites[ANIM_SHELL]);
				graphic.RemoveSprite(f_animSprites[ANIM_EFFECT]);
				SetPhase(PHASE_CLOSE);
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 衝突処理の登録が終わった直後の更新.
		 */
		protected override void OnCollideBegin(Collider collider, string colliderName) {
			// A null param counts as true in OnCollideObject, so touches arriving here always add
			// the damage effect.
			OnCollideObject(collider.gameObject, null, null);
		}
		
		//----------------------------------------------------------------------------
		/**
		 * オブジェクトとの衝突時の処理.
		 */
		protected override void OnCollideObject(GameObject collideObject, object param, GameObject hitObject) {
			// 作動可能か
			if (f_activated == true) {
				return;
			}
			// 作動したか
			if (GetPhase() != PHASE_WAIT) {
				return;
			}
			// 自機でないか
			if (collideObject.name.StartsWith(GameCharacter.PREFIX_NAME) == false) {
				return;
			}
			
			// 2重防止と作動したことに
			PlayDamageSE();
			// Disabling the trigger and setting f_activated before the effect stops a second touch
			// from triggering again; _Shot clears the flag when firing.
			f_objects[OBJECT_COLLIDE].collider.enabled = false;
			f_activated = true;
			// A boxed false skips the damage effect while keeping the activation; a non-bool param
			// would throw InvalidCastException on the cast.
			if (param == null || (bool) param) {
				AddDamageEffect(collideObject, f_objects[OBJECT_COLLIDE]);
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 挙動開始.
		 */
		public override void Activate() {
			SetPhase(PHASE_SHOT);
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 砲弾のポジションを取得.
		 */
		public override Vector3 GetPosition() {
			if (f_shellObject != null) {
				return f_shellObject.transform.position;
			}
			else {
				// 発射口の位置
				return f_objects[OBJECT_NULL].transform.position;
			}
		}

		//----------------------------------------------------------------------------
		/**
		 * 必要なプレハブ名を取得.
		 */
		public override string[] GetLoadPrefabNames() {
			// These paths must match the ones passed to SetData in _Shot.
			return new string[] {
				"AnimPrefabs/game/eff_shell1",
				"AnimPrefabs/game/eff_explode1"
			};
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 有効な衝突チェックに戻す.
		 */
		public override void ResetTrigger() {
			// Restores the trigger flag on the body collider after the base reset.
			base.ResetTrigger();
			f_objects[OBJECT_COLLIDE].collider.isTrigger = true;
		}
	}
}
