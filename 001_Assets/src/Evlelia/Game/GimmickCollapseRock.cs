/*
 * Runs a rockfall: each child rock is a trigger until activation, when the rocks are released with
 * set pushes and tracked until they stop. CreateObjectInfo gives each rock a name ending in its
 * list index, which OnCollideBegin parses to learn which rock was touched before OnCollideObject
 * disables every rock and adds the damage effect. In PHASE_FALL, rocks from index 2 on launch at
 * once, rock 0 at phase time 10 and rock 1 at 20; after that, each frame freezes any rock that is
 * slow or off screen. The phase closes when every rock is frozen or phase time passes 200.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia {
	/**
	 * 落石のギミック.
	 */
	public class GimmickCollapseRock : GimmickObject
	{
		private const int PHASE_FALL = 0;
		
		/// <summary>
		/// Speed at or below which a moving rock is frozen in place.
		/// </summary>
		private static readonly int STOP_MAGNITUDE = 50;
		private List<GameObject> f_gameObjects = new List<GameObject>();
		/// <summary>
		/// Index of the touched rock, or -1 when unknown; OnCollideObject then picks the nearest
		/// rock.
		/// </summary>
		private int f_objectIndex = -1;

		//----------------------------------------------------------------------------
		/**
		 * コンストラクタ.
		 */
		public GimmickCollapseRock() {
		}
				
		//----------------------------------------------------------------------------
		/**
		 * オブジェクト及び情報の作成.
		 */
		protected override void CreateObjectInfo() {
			// 子供を渡る
			for (int i = 0; i < gameObject.transform.childCount; i++) {
				Transform t = gameObject.transform.GetChild(i);
				t.gameObject.rigidbody.isKinematic = true;
				t.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
				AddCollisionEvent(t.gameObject);
				tk2dSprite sprite = t.gameObject.GetComponent<tk2dSprite>();
				AdjustColliderDepth(sprite);
				// The suffix is the rock's index in f_gameObjects, for example "rock_3", which
				// OnCollideBegin parses back.
				t.gameObject.name = GIMMICK_NAME_TRIGGER + "rock_" + f_gameObjects.Count;
				f_gameObjects.Add(t.gameObject);
			}
			
			// キャラクターのアニメーターを取得
			f_mainAnimator = gameObject.GetComponent<Animator>();
			
			// 注目オブジェクトの設定
			f_focusSprite.SetParentGameObject(gameObject);
			f_focusSprite.SetPosition(0.0f, 0.0f, -1.0f);
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 更新.
		 */
		public override void OnUpdate() {
			// フェーズによって動作変更
			int phase = GetPhase();
			switch (phase) {
			case PHASE_FALL:		_Fall();			return;
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 */
		private void _Fall() {
			// 初回
			if (GetPhaseTime() == 0) {
				// 作動した
				f_activated = false;

				// 丸太が転がる音を鳴らす
				sound.effect.PlayOneShot(Constant.SE_ROLL, 0, 1.0f, 1.0f, 0);
				
				// リストに溜めた岩を全部飛ばす
				for (int i = 0; i < f_gameObjects.Count; i++) {

					// 上にある二つは無効にする
					if (i == 0 || i == 1) {
						// The first two rocks stay inert here and are launched later, at phase
						// time 10 and 20.
						f_gameObjects[i].collider.enabled = false;
					}
					else {
						f_gameObjects[i].collider.enabled = true;
						// Releasing the rock hands it to physics; VelocityChange sets speed at
						// once regardless of mass.
						f_gameObjects[i].rigidbody.isKinematic = false;
						if (i == 0 || i == 3) {
							// Index 3 is pushed 100 left, index 4 100 right, and any other rock 80
							// straight down.
							f_gameObjects[i].rigidbody.AddForce(Vector3.down * 1.0f + Vector3.left * 100.0f, ForceMode.VelocityChange);
						}
						else if (i == 4) {
							f_gameObjects[i].rigidbody.AddForce(Vector3.down * 1.0f + Vector3.right * 100.0f, ForceMode.VelocityChange);
						}
						else {
							f_gameObjects[i].rigidbody.AddForce(Vector3.down * 80.0f, ForceMode.VelocityChange);
						}
						f_gameObjects[i].name = GIMMICK_NAME_ATTACK + "rock_" + i;
					}
				}
				SetPhaseTime(1);
			}
			else if (GetPhaseTime() == 10) {
				f_gameObjects[0].collider.enabled = true;
				f_gameObjects[0].rigidbody.isKinematic = false;
				f_gameObjects[0].rigidbody.AddForce(Vector3.down * 1.0f + Vector3.left * 100.0f, ForceMode.VelocityChange);
				f_gameObjects[0].name = GIMMICK_NAME_ATTACK + "rock_" + 1;
			}
			else if (GetPhaseTime() == 20) {
				f_gameObjects[1].collider.enabled = true;
				f_gameObjects[1].rigidbody.isKinematic = false;
				f_gameObjects[1].rigidbody.AddForce(Vector3.down * 1.0f + Vector3.right * 100.0f, ForceMode.VelocityChange);
				f_gameObjects[1].name = GIMMICK_NAME_ATTACK + "rock_" + 1;
			}
			else if (GetPhaseTime() > 20) {
				// 全ての岩の速度をベースに判断する
				int stopCnt = 0;
				for (int i = 0; i < f_gameObjects.Count; i++) {
					// A rock frozen in this pass is counted as stopped only on the next update,
					// when it reaches the else branch.
					if (f_gameObjects[i].rigidbody.isKinematic == false) {
						// 移動力が一定値以下になったら止める
						if (Mathf.Abs(f_gameObjects[i].rigidbody.velocity.magnitude) <= STOP_MAGNITUDE) {
							f_gameObjects[i].rigidbody.isKinematic = true;							
						}
						else {
							// カメラの外にいったら止める
							UnityEngine.Camera camera = Work.game.GetStage().GetStageCamera().GetCameraOfUnityEngine();
							Vector3 pos = camera.WorldToViewportPoint(f_gameObjects[i].transform.position);
							// Viewport coordinates outside -0.1 to 1.1 mean the rock is more than
							// 10% of the screen past an edge.
							if (pos.x <= -0.1f || pos.x >= 1.1f || pos.y <= -0.1f || pos.y >= 1.1f) {
								f_gameObjects[i].rigidbody.isKinematic = true;
							}
						}
					}
					else {
						stopCnt++;
					}
				}
				
				// 終了処理
				if (stopCnt == f_gameObjects.Count || GetPhaseTime() > 200) {
					SetPhase(PHASE_CLOSE);
				}
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 衝突処理の登録が終わった直後の更新.
		 */
		protected override void OnCollideBegin(Collider collider, string colliderName) {
			// 作動可能か
			if (f_activated == true) {
				return;
			}
			// 作動したか
			if (GetPhase() != PHASE_WAIT) {
				return;				
			}
			// 自機でないか
			if (collider.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) == false) {
				return;
			}

			// 何番目とぶつかったか
			f_objectIndex = int.Parse(colliderName.Substring(colliderName.LastIndexOf("_") + 1));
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
			if (collideObject.gameObject.name.StartsWith(GameCharacter.PREFIX_NAME) == false) {
				return;
			}
			
			// 2重防止と作動したことに
			PlayDamageSE();
			
			//あたり判定
			for (int i = 0; i < f_gameObjects.Count; i++) {
				//全てのあたり判定を無効
				f_gameObjects[i].collider.enabled = false;
			}
			f_activated = true;

			if (param == null || (bool) param) {
				// 以前の仕様に合わせるため、.tmxで指定されていないときは最も近い岩にダメージをつける
				if (f_objectIndex == -1) {
					// Direct calls that do not pass through OnCollideBegin leave the index at -1,
					// so the closest rock by distance is chosen; for example rocks 40 and 15 units
					// away give the one at 15.
					float min = Mathf.Infinity;
					for (int i = 0; i < f_gameObjects.Count; ++i) {
						Vector3 a = f_gameObjects[i].transform.position;
						Vector3 b = collideObject.transform.position;
						float dist = (a-b).magnitude;
						if (dist < min) {
							min = dist;
							f_objectIndex = i;
						}
					}
				}
				AddDamageEffect(collideObject, f_gameObjects[f_objectIndex]);
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 挙動開始.
		 */
		public override void Activate() {
			SetPhase(PHASE_FALL);
		}
		
		//----------------------------------------------------------------------------
		/**
		 * ギミック攻撃オブジェクトの数を取得.
		 */
		public override int GetNumOfAttackObject() {
			return f_gameObjects.Count;
		}

		//----------------------------------------------------------------------------
		/**
		 * ギミック攻撃オブジェクトの取得.
		 */
		public override GameObject GetAttackObject(int index = 0) {
			// The index must be below GetNumOfAttackObject, or the list throws
			// ArgumentOutOfRangeException.
			return f_gameObjects[index];
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 全部の岩の位置を取得.
		 */
		public override Vector3[] GetPositions() {
			// Vector3 is a struct, so Set on an array element writes straight into the array.
			Vector3[] positions = new Vector3[f_gameObjects.Count];
			for (int i = 0; i < f_gameObjects.Count; i++) {
				positions[i].Set(f_gameObjects[i].transform.position.x, f_gameObjects[i].transform.position.y, f_gameObjects[i].transform.position.z);
			}
			return positions;
		}
	}
}
