/*
 * Drops a set of junk pieces from a hidden holder: each child piece carries the attack prefix from
 * the start, and the holder stays inactive until Activate shows it and starts PHASE_FALL. On the
 * first fall frame every stage ceiling collider becomes a trigger so the pieces can pass through,
 * and all pieces are released downward. After phase time 10, any piece at or below STOP_MAGNITUDE
 * is frozen. When all pieces are frozen or phase time passes 200, the ceilings turn solid again,
 * the pieces lose their attack names and the phase closes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evlelia {
	/**
	 * 落下物ギミック.
	 */
	public class GimmickFallObject : GimmickObject
	{
		private const int PHASE_FALL = 0;
		
		/// <summary>
		/// Speed at or below which a falling piece is frozen.
		/// </summary>
		private static readonly int STOP_MAGNITUDE = 30;
		private List<GameObject> f_gameObjects = new List<GameObject>();
		
		//----------------------------------------------------------------------------
		/**
		 * コンストラクタ.
		 */
		public GimmickFallObject() {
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
				tk2dSprite sprite = t.gameObject.GetComponent<tk2dSprite>();
				AdjustColliderDepth(sprite);
				// Unlike the trap gimmicks, pieces get the attack prefix here and no collision
				// event, so they act only as attack objects.
				t.gameObject.name = GIMMICK_NAME_ATTACK + "junk_" + f_gameObjects.Count;
				f_gameObjects.Add(t.gameObject);
			}
			
			// 自分は隠す
			gameObject.SetActive(false);

			// キャラクターのアニメーターを取得
			f_mainAnimator = gameObject.GetComponent<Animator>();
			f_mainAnimator.Play(Animator.StringToHash("Wait"), 0, 0);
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
				
				// 天井を通れるようにする
				List<GameObject> ceilingObjects = Work.game.GetStage().GetStageConstruct().GetCeilingObjects();
				for (int i = 0; i < ceilingObjects.Count; i++) {
					// Ceilings stay triggers for the whole fall and are switched back only when
					// the phase ends.
					ceilingObjects[i].collider.isTrigger = true;
				}
								
				// リストに溜めた落下物を全部飛ばす
				for (int i = 0; i < f_gameObjects.Count; i++) {
					f_gameObjects[i].rigidbody.isKinematic = false;
					// VelocityChange gives each piece a downward speed of 10 at once, whatever its
					// mass.
					f_gameObjects[i].rigidbody.AddForce(Vector3.down * 10.0f, ForceMode.VelocityChange);
				}

				// 次のフェーズへ
				SetPhaseTime(1);
			}
			else if (GetPhaseTime() > 10) {
				// 全ての岩の速度をベースに判断する
				int stopCnt = 0;
				for (int i = 0; i < f_gameObjects.Count; i++) {
					// A piece frozen in this pass is counted as stopped only on the next update.
					if (f_gameObjects[i].rigidbody.isKinematic == false) {
						if (Mathf.Abs(f_gameObjects[i].rigidbody.velocity.magnitude) <= STOP_MAGNITUDE) {
							f_gameObjects[i].rigidbody.isKinematic = true;							
						}
					}
					else {
						stopCnt++;
					}
				}
				
				// 終了処理
				if (stopCnt == f_gameObjects.Count || GetPhaseTime() > 200) {
					// 天井を戻す
					List<GameObject> ceilingObjects = Work.game.GetStage().GetStageConstruct().GetCeilingObjects();
					// The ceiling list is fetched again here rather than kept from the first
					// frame.
					for (int i = 0; i < ceilingObjects.Count; i++) {
						ceilingObjects[i].collider.isTrigger = false;
					}

					// 落ちてきた判定を停止する
					for (int i = 0; i < f_gameObjects.Count; i++) {
						// Names become "1", "2" and so on by index, which drops the
						// GIMMICK_NAME_ATTACK prefix.
						f_gameObjects[i].name = "" + (i + 1);
					}
					SetPhase(PHASE_CLOSE);
				}
			}
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 挙動開始.
		 */
		public override void Activate() {
			// The holder is shown before the phase is set, so the pieces are active when _Fall
			// releases them.
			gameObject.SetActive(true);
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
			return f_gameObjects[index];
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 親の位置を取得.
		 */
		public override Vector3 GetPosition() {
			return gameObject.transform.position;
		}
		
		//----------------------------------------------------------------------------
		/**
		 * 全部の岩の位置を取得.
		 */
		public override Vector3[] GetPositions() {
			Vector3[] positions = new Vector3[f_gameObjects.Count];
			for (int i = 0; i < f_gameObjects.Count; i++) {
				positions[i].Set(f_gameObjects[i].transform.position.x, f_gameObjects[i].transform.position.y, f_gameObjects[i].transform.position.z);
			}
			return positions;
		}

		//----------------------------------------------------------------------------
		/**
		 * ズーム表示する場所を取得.
		 */
		public override Vector3 GetZoomPosition() {
			Vector3 pos = GetPosition();
			// For a holder at y 500 this returns y 200.
			pos.y -= 300.0f;				// とりあえず画面から落ちたところ
			return pos;
		}
	}
}
