/*
 * Runs a net trap in a barrel: a touch on the barrel trigger latches activation, and once
 * activated it opens, puffs smoke, then damages everything found by one raycast sweep over the net
 * area. CreateObjectInfo picks out the barrel ("1"), the net ("2") and the smoke anchor
 * ("eff_null"), and creates the one effect sprite that every shot reuses. OnUpdate drives
 * PHASE_SHOT, which waits for the open animation to finish, then PHASE_ATTACK, which sweeps on its
 * first frame and then waits for the smoke before PHASE_CLOSE.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia {
	/**
	 * 投網のギミック.
	 */
	public class GimmickCastNet : GimmickObject
	{
		/// <summary>
		/// Indices into f_objects for the barrel trigger, the net and the smoke anchor.
		/// </summary>
		private const int OBJECT_BARREL = 0;
		private const int OBJECT_NET = 1;
		private const int OBJECT_NULL = 2;
		private const int OBJECT_NUM = 3;
		
		private const int PHASE_SHOT = 0;
		private const int PHASE_ATTACK = 1;
		
		/// <summary>
		/// Length of each upward ray used to find targets in the net area.
		/// </summary>
		private static readonly int NET_HEIGHT = 285;
		/// <summary>
		/// Width of the swept area, centred on the net; it also sets the ray count and the length
		/// of the horizontal ray.
		/// </summary>
		private static readonly int NET_ATTACK_RANGE = 500;

		private AnimationSprite			f_effectSprite	= null;

		//----------------------------------------------------------------------------
		/**
		 * コンストラクタ.
		 */
		public GimmickCastNet() {
		}
		
		//----------------------------------------------------------------------------
		/**
		 * オブジェクト及び情報の作成.
		 */
		protected override void CreateObjectInfo() {
			f_objects = new GameObject[OBJECT_NUM];
			
			// キャラクターのアニメーターを取得
			f_mainAnimator = gameObject.GetComponent<Animator>();
			
			// 子供を渡る
			for (int i = 0; i < gameObject.transform.childCount; i++) {
				Transform t = gameObject.transform.GetChild(i);
				if (t.gameObject.name == "1") {
					// The barrel is kinematic with locked depth and rotation, so only its
					// collision events matter.
					t.gameObject.rigidbody.isKinematic = true;
					t.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
					AddCollisionEvent(t.gameObject);
					AdjustColliderDepth(t.gameObject);
					t.gameObject.name = GIMMICK_NAME_TRIGGER + "barrel";
					f_objects[OBJECT_BARREL] = t.gameObject;
				}
				else if (t.gameObject.name == "2") {
					// Removing the net's Rigidbody leaves it out of physics; its hits are found by
					// the raycasts in _Attack.
					Object.Destroy(t.gameObject.rigidbody);
					t.gameObject.name = GIMMICK_NAME_ATTACK + "net";
					Vector3 pos = t.localPosition;
					pos.z = -4.1f;
					t.localPosition = pos;
					f_objects[OBJECT_NET] = t.gameObject;
				}
				else if (t.gameObject.name == "eff_null") {
					f_objects[OBJECT_NULL] = t.gameObject;
				}
			}
			
			// 注目オブジェクトの設定
			f_focusSprite.SetParentGameObject(f_objects[OBJECT_BARREL]);
			f_focusSprite.SetPosition(0.0f, 0.0f, 0.0f);
			
			// エフェクトスプライトを作成(デバッグ的だが)
			f_effectSprite = graphic.AddSprite(typeof(AnimationSprite), Work.game.GetStage().GetStageConstruct()) as AnimationSprite;
			
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 更新.
		 */
		public override void OnUpdate() {
			// フェーズによって動作変更
			int phase = GetPhase();
			switch (phase) {
			case PHASE_SHOT:		_Shot();				break;
			case PHASE_ATTACK:		_Attack();				break;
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
				
				// アニメーションを開封状態に
				f_mainAnimator.Play(Animator.StringToHash("Open"), 0, 0);

				// 煙を吹かす
				f_effectSprite.SetData("AnimPrefabs/game/eff_smoke2");
				f_effectSprite.SetRenderTarget(Define.RenderTarget.GAME_OBJECT_ATTACK, true);
				// Takes the anchor's world position at shot time, so the smoke appears at the
				// barrel mouth.
				f_effectSprite.SetPosition(f_objects[OBJECT_NULL].transform.position);
				f_effectSprite.PlayAnimation("Open");

				// 次のフェーズへ
				SetPhaseTime(1);

				// 砲撃音
				sound.effect.PlayOneShot(Constant.SE_ARROW, 0, 1.0f, 1.0f, 0);
			}
			else if (GetPhaseTime() > 5) {
				// The check only starts once phase time is past 5.
				AnimatorStateInfo info = f_mainAnimator.GetCurrentAnimatorStateInfo(0);
				// The loop runs at most once: it breaks to advance when the current state hash is
				// 0 or Menu.ANIMATION_WAIT_HASH, otherwise it returns and the check repeats on the
				// next update.
				while (true) {
					if (info.nameHash == 0 || info.nameHash == Menu.ANIMATION_WAIT_HASH) {
						break;
					}
					return;
				}
				SetPhase(PHASE_ATTACK);
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 */
		private void _Attack() {
			// 初回
			if (GetPhaseTime() == 0) {

				// 攻撃判定を行う
				Vector3 startPos = f_objects[OBJECT_NET].transform.position;
				Vector2 normal = new Vector2(0.0f, 0.0f);
				// With a range of 500, halfWidth is 250 and num is 10, so upward rays start at net
				// x -250, -200 and so on up to +200, 50 apart.
				float halfWidth = NET_ATTACK_RANGE * 0.5f;
				int num = (int) (NET_ATTACK_RANGE / 50.0f);
				// Holds each object already damaged so that overlapping rays hit it only once; an
				// object is added only when Damage returns true, so a failed hit can be tried
				// again by a later ray.
				List<GameObject> dummy = new List<GameObject>();

				startPos.x -= halfWidth;
				// All rays are cast at depth -10, whatever the net's own depth.
				startPos.z = -10.0f;


				// 上方向判定しつつ
				for (int i = 0; i < num; i++) {
					RaycastHit[] hits = Physics.RaycastAll(startPos, Vector3.up, NET_HEIGHT);
					for (int j = 0; j < hits.Length; j++) {
						if (dummy.Contains(hits[j].collider.gameObject) == false) {
							if (Damage(hits[j], f_objects[OBJECT_NET], ref normal)) {
								dummy.Add(hits[j].collider.gameObject);
							}
						}
					}
					startPos.x += 50.0f;
				}

				// 最後の上判定
				startPos.x = f_objects[OBJECT_NET].transform.position.x + halfWidth;
				RaycastHit[] hits0 = Physics.RaycastAll(startPos, Vector3.up, NET_HEIGHT);
				for (int j = 0; j < hits0.Length; j++) {
					if (dummy.Contains(hits0[j].collider.gameObject) == false) {
						if (Damage(hits0[j], f_objects[OBJECT_NET], ref normal)) {
							dummy.Add(hits0[j].collider.gameObject);
						}
					}
				}


				// 下方向判定
				startPos.x = f_objects[OBJECT_NET].transform.position.x - halfWidth;
				// A horizontal ray at the net's own height, 500 long from the left edge, covers
				// the bottom edge of the area.
				RaycastHit[] hits1 = Physics.RaycastAll(startPos, Vector3.right, NET_ATTACK_RANGE);
				for (int j = 0; j < hits1.Length; j++) {
					if (dummy.Contains(hits1[j].collider.gameObject) == false) {
						if (Damage(hits1[j], f_objects[OBJECT_NET], ref normal)) {
							dummy.Add(hits1[j].collider.gameObject);
						}
					}
				}

			}
			else {
				// ふわふわエフェクトが終わるまで待つ
				if (GetPhaseTime() <= 10 || f_effectSprite.IsAnimating()) return;
				// 次のフェーズへ
				SetPhase(PHASE_CLOSE);
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 衝突処理の登録が終わった直後の更新.
		 */
		protected override void OnCollideBegin(Collider collider, string colliderName) {
			// Forwards with a null param, which OnCollideObject treats as true, so the damage
			// effect is added.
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
			// Disabling the barrel collider and setting f_activated stops a second touch from
			// triggering again.
			f_objects[OBJECT_BARREL].collider.enabled = false;
			f_activated = true;
			if (param == null || (bool)param) {
				AddDamageEffect(collideObject, f_objects[OBJECT_BARREL]);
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
		 * 必要なプレハブ名を取得.
		 */
		public override string[] GetLoadPrefabNames() {
			// Must match the SetData path used for the smoke in _Shot.
			return new string[] {
				"AnimPrefabs/game/eff_smoke2"
			};
		}
	}
}
