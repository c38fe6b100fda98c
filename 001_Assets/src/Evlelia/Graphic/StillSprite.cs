/*
 * Loads a prefab, places its instance under this object's transform, and keeps a tk2dSprite record
 * for each registered part that carries one. Texture, image, collection, flip, UV and color calls
 * work in one of two ways: they walk every recorded sprite, or they look up one sprite by part
 * name and an optional parent name. For most of these calls an empty part name falls back to the
 * all-sprites form. Animation calls reach each part's tk2dSpriteAnimator, and every part that has
 * been played is remembered so that pausing and resuming touch only those animators. HitTest uses
 * the target camera's raycast when a camera is set; otherwise it runs a rotated-rectangle test
 * against one sprite's size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// 描画オブジェクト / スプライト
	/// 静止画　※テクスチャはスプライトマネージャでセットする
	/// </summary>
	public class StillSprite : Sprite
	{
		/// <summary>
		/// アニメーション情報
		/// </summary>
		public class AnimationInfo
		{
			/// <summary>
			/// Part whose animator was started by PlayAnimation. Entries are matched by reference,
			/// so each part appears at most once.
			/// </summary>
			public PartsInfo partsInfo;
			/// <summary>
			/// Written only by OnPause(true), as whether the animator was running at that moment.
			/// OnPause(false) reads it to decide what to resume, and it keeps that value
			/// afterwards.
			/// </summary>
			public bool playing;

			public AnimationInfo()
			{
			}
		}


		/// <summary>
		/// tk2dSprite情報
		/// </summary>
		public class SpriteInfo
		{
			/// <summary>
			/// Game object of the part. GetSpriteInfo matches it by name against a part name, or by
			/// reference against PartsInfo.gameObject.
			/// </summary>
			public GameObject spriteObject;
			/// <summary>
			/// Component that receives every texture, image, collection, color, flip and UV change
			/// made through this class.
			/// </summary>
			public tk2dSprite sprite;

			public SpriteInfo()
			{
			}
		}


		#region		アクセス禁止

		// アニメーション情報リスト
		protected List<AnimationInfo> f_animationInfoList = new List<AnimationInfo>();
		// tk2dSprite情報リスト
		protected List<SpriteInfo> f_spriteInfos = new List<SpriteInfo>();


		/// <summary>
		/// コンストラクター
		/// </summary>
		public StillSprite() : base()
		{
		}

		#endregion



		#region		イベントメソッド

		/// <summary>
		/// イベントメソッド / 初期化
		/// イベント前に初期化処理を実行する
		/// </summary>
		public override void OnAwake()
		{
			base.OnAwake();

			SetName("StillSprite");
		}


		/// <summary>
		/// イベントメソッド / 更新
		/// イベント時に毎フレーム呼ばれる処理
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
		}


		/// <summary>
		/// イベントメソッド / 後更新
		/// イベント時に毎フレーム後に呼ばれる処理
		/// </summary>
		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
		}


		/// <summary>
		/// イベントメソッド / 破棄
		/// イベント終了時に破棄処理を実行する
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
		}


		/// <summary>
		/// イベントメソッド / 一時停止
		/// </summary>
		public override void OnPause(bool paused)
		{
			base.OnPause(paused);

			// The running state is sampled before anything is paused. Resume then restarts only
			// animators that were running at pause time, and animators that had already stopped
			// stay stopped.
			if ( paused ) {
				foreach ( AnimationInfo animationInfo in f_animationInfoList ) {
					animationInfo.playing = IsAnimationPlaying(animationInfo.partsInfo);
					if ( animationInfo.playing ) {
						tk2dSpriteAnimator animator = GetTk2dSpriteAnimator(animationInfo.partsInfo);
						if ( animator != null ) {
							animator.Pause();
						}
					}
				}
			} else {
				// Resume reuses the flags from the last pause. A part first played while paused
				// keeps the default false and is not resumed here.
				foreach ( AnimationInfo animationInfo in f_animationInfoList ) {
					if ( animationInfo.playing ) {
						tk2dSpriteAnimator animator = GetTk2dSpriteAnimator(animationInfo.partsInfo);
						if ( animator != null ) {
							animator.Resume();
						}
					}
				}
			}
		}

		#endregion



		#region		アクセス許可

		#region		データ設定

		/// <summary>
		/// データの設定
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		public override void SetData(string fileName)
		{
			// The two-argument form receives CenterPoint.Center as the pivot.
			SetData(fileName, CenterPoint.Center);
		}


		/// <summary>
		/// データの設定
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		public void SetData(string fileName, CenterPoint centerPoint)
		{
			// A null or empty file name tears the instance down. It destroys the instance and
			// clears the sprite, part and collider records. With no instance present, the call
			// does nothing and returns.
			if ( string.IsNullOrEmpty(fileName) ) {
				if ( f_gameObject != null ) {
					MonoBehaviour.Destroy(f_gameObject);
					f_gameObject = null;

					f_spriteInfos.Clear();

					RemovePartsInfoAll();

					RemoveColliderInfoAll();
				}

				return;
			}

			// プレハブを取得する
			RsPrefab rsPrefab = resource.GetRsPrefab(fileName);
			// The prefab is null when the resource lookup fails. That leads to the warning below
			// and leaves no instance.
			GameObject prefab = rsPrefab != null ? rsPrefab.GetGameObject() : null;

			// ゲームオブジェクトの生成
			bool created = false;
			// First load: part and collider records are cleared before the new instance registers
			// its own.
			if ( f_gameObject == null ) {
				// 初めて

				RemovePartsInfoAll();

				RemoveColliderInfoAll();

				if ( prefab != null ) {
					// プレハブからインスタンスを生成する
					f_gameObject = MonoBehaviour.Instantiate(prefab, base.transform.localPosition, base.transform.rotation) as GameObject;
					f_gameObject.transform.parent = base.transform;
					// プレハブのローカル変換をそのまま設定する
					f_gameObject.transform.localPosition = prefab.transform.localPosition;
					f_gameObject.transform.localRotation = prefab.transform.localRotation;
					f_gameObject.transform.localScale = prefab.transform.localScale;

					created = true;
				} else if ( string.IsNullOrEmpty(fileName) == false ) {
					this.DebugWarning("[WARNING] File is not loaded! <" + fileName + ">");
				}
			} else if ( f_gameObject == null || f_gameObject.name != fileName ) {
				// 違うやつ

				RemovePartsInfoAll();

				// Reached only when an instance exists and its name differs from fileName. The
				// records and the old instance are removed first. If the new prefab fails to load,
				// no instance remains. With the same name, nothing changes and created stays
				// false.
				RemoveColliderInfoAll();

				if ( f_gameObject != null ) {
					GameObject.Destroy(f_gameObject);
				}
				f_gameObject = null;

				f_spriteInfos.Clear();

				if ( prefab != null ) {
					// プレハブからインスタンスを生成する
					f_gameObject = MonoBehaviour.Instantiate(prefab, base.transform.localPosition, base.transform.rotation) as GameObject;
					f_gameObject.transform.parent = base.transform;
					// プレハブのローカル変換をそのまま設定する
					f_gameObject.transform.localPosition = prefab.transform.localPosition;
					f_gameObject.transform.localRotation = prefab.transform.localRotation;
					f_gameObject.transform.localScale = prefab.transform.localScale;

					created = true;
				} else if ( string.IsNullOrEmpty(fileName) == false ) {
					this.DebugWarning("[WARNING] File is not loaded! <" + fileName + ">");
				}
			}

			// ゲームオブジェクトが生成されたら再設定を行う
			if ( created ) {
				// The instance is named after the file so that a later SetData with the same name
				// is recognized as unchanged. Registering parts (which fills the sprite records
				// through OnPartsInfoToListAdded) must come before the flip and color calls below,
				// because those walk the sprite records. Together they reapply state that was set
				// before the load.
				f_gameObject.name = fileName;

				BindColliderAll(f_gameObject);

				AddPartsInfo(f_gameObject, true);

				SetRenderTarget(f_renderTarget, true);

				SetFlipMode(f_flipMode);

				SetColor(f_color);
				SetAlpha(f_color.a);
			}
		}

		#endregion




		#region		パーツ情報に追加した時のイベント

		/// <summary>
		/// パーツ情報に追加した時のイベント
		/// </summary>
		/// <param name="partsInfo"></param>
		protected override void OnPartsInfoToListAdded(PartsInfo partsInfo)
		{
			// Hook called when a part is registered; a null part is ignored.
			if ( partsInfo != null ) {
				AddSpriteInfo(partsInfo);
			}
		}

		#endregion



		#region		スプライト情報の追加

		/// <summary>
		/// スプライト情報の追加
		/// </summary>
		/// <param name="partsInfo"></param>
		private void AddSpriteInfo(PartsInfo partsInfo)
		{
			// Parts without a game object or without a tk2dSprite get no record, so the sprite
			// calls skip them. For the others, the sprite's current color is copied into
			// partsInfo.color before the record is added.
			if ( partsInfo.gameObject != null ) {
				tk2dSprite sprite = partsInfo.gameObject.GetComponent(typeof(tk2dSprite)) as tk2dSprite;
				if ( sprite != null ) {
					partsInfo.color = sprite.color;

					SpriteInfo spriteInfo = new SpriteInfo();
					spriteInfo.spriteObject = partsInfo.gameObject;
					spriteInfo.sprite = sprite;

					f_spriteInfos.Add(spriteInfo);
				}
			}
		}


		/// <summary>
		/// スプライト情報の取得 : 直接指定
		/// </summary>
		/// <param name="spriteName">スプライト名</param>
		/// <param name="parentName">親スプライト名</param>
		/// <returns></returns>
		protected SpriteInfo GetSpriteInfo(string spriteName, string parentName)
		{
			// With an empty parentName, the first record whose object name equals spriteName wins.
			// Otherwise Object.FindParentObject(parentName, object) must also return non-null. The
			// method returns null when nothing matches.
			bool descentParent = string.IsNullOrEmpty(parentName);

			foreach ( SpriteInfo spriteInfo in f_spriteInfos ) {
				if ( spriteInfo.spriteObject.name == spriteName ) {
					if ( descentParent || (descentParent == false && Object.FindParentObject(parentName, spriteInfo.spriteObject) != null) ) {
						return spriteInfo;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// パーツ情報からスプライト情報の取得
		/// </summary>
		/// <param name="partsInfo"></param>
		/// <returns></returns>
		protected SpriteInfo GetSpriteInfo(PartsInfo partsInfo)
		{
			// Matches by object reference, not by name. A null part, or a part without a sprite
			// record, yields null.
			if ( partsInfo != null ) {
				foreach ( SpriteInfo spriteInfo in f_spriteInfos ) {
					if ( spriteInfo.spriteObject == partsInfo.gameObject ) {
						return spriteInfo;
					}
				}
			}

			return null;
		}

		#endregion



		#region		スプライトアニメーター情報の取得

		/// <summary>
		/// スプライトアニメーター情報の取得
		/// </summary>
		/// <param name="partsName">パーツ名</param>
		/// <returns></returns>
		protected tk2dSpriteAnimator GetTk2dSpriteAnimator(string partsName = null, string parentName = null)
		{
			// Both arguments are optional, but an empty partsName always yields null. An unknown
			// part or a part without an animator also yields null.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				GameObject partsObject = GetParts(partsName, parentName);
				if ( partsObject != null ) {
					return partsObject.GetComponent("tk2dSpriteAnimator") as tk2dSpriteAnimator;
				}
			}

			return null;
		}


		/// <summary>
		/// スプライトアニメーター情報の取得
		/// </summary>
		/// <param name="partsInfo"></param>
		/// <returns></returns>
		protected tk2dSpriteAnimator GetTk2dSpriteAnimator(PartsInfo partsInfo)
		{
			// Looks on the part's own game object only. It returns null for a null part, a missing
			// object or a missing component.
			if ( partsInfo != null ) {
				GameObject partsObject = partsInfo.gameObject;
				if ( partsObject != null ) {
					return partsObject.GetComponent(typeof(tk2dSpriteAnimator)) as tk2dSpriteAnimator;
				}
			}

			return null;
		}

		#endregion





		#region		テクスチャ差し替え設定

		/// <summary>
		/// テクスチャの設定
		/// </summary>
		/// <param name="texture">Texture2D</param>
		/// <param name="spriteInfo">スプライト情報</param>
		protected virtual void SetTexture(Texture texture, SpriteInfo spriteInfo)
		{
			// A null record or a record without a sprite is ignored. A null texture is passed
			// through to tk2dSprite.SetTexture unchanged.
			if ( spriteInfo != null ) {
				tk2dSprite sprite = spriteInfo.sprite;
				if ( sprite != null ) {
					sprite.SetTexture(texture);
				}
			}
		}


		/// <summary>
		/// テクスチャの設定
		/// </summary>
		/// <param name="textureName">テクスチャ名</param>
		/// <param name="spriteInfo">スプライト情報</param>
		protected virtual void SetTexture(string textureName, SpriteInfo spriteInfo)
		{
			// An empty name applies a null texture. An unknown name logs a warning and leaves the
			// sprite untouched.
			Texture texture = null;
			if ( string.IsNullOrEmpty(textureName) == false ) {
				RsTexture rsTexture = resource.GetRsTexture(textureName);
				if ( rsTexture != null ) {
					texture = rsTexture.GetTexture();
					SetTexture(texture, spriteInfo);
				} else {
					this.DebugWarning("[WARNING] File is not loaded! <" + textureName + ">");
				}
			} else {
				SetTexture(texture, spriteInfo);
			}
		}


		/// <summary>
		/// テクスチャの設定
		/// </summary>
		/// <param name="texture">テクスチャ</param>
		public virtual void SetTexture(Texture texture)
		{
			// Applies the same texture to every recorded sprite; does nothing when there are none.
			foreach ( SpriteInfo spriteInfo in f_spriteInfos ) {
				SetTexture(texture, spriteInfo);
			}
		}


		/// <summary>
		/// テクスチャの設定
		/// </summary>
		/// <param name="textureName">テクスチャ名</param>
		public virtual void SetTexture(string textureName)
		{
			// Same name resolution as the per-record form, applied to all sprites: empty means a
			// null texture, and an unknown name means a warning with nothing changed.
			Texture texture = null;
			if ( string.IsNullOrEmpty(textureName) == false ) {
				RsTexture rsTexture = resource.GetRsTexture(textureName);
				if ( rsTexture != null ) {
					texture = rsTexture.GetTexture();
					SetTexture(texture);
				} else {
					this.DebugWarning("[WARNING] File is not loaded! <" + textureName + ">");
				}
			} else {
				SetTexture(texture);
			}
		}



		/// <summary>
		/// テクスチャの設定
		/// </summary>
		/// <param name="texture">Texture2D</param>
		/// <param name="partsName">パーツ名</param>
		public virtual void SetTexture(Texture texture, string partsName, string parentName = null)
		{
			// An empty part name applies the texture to every sprite. An unmatched name reaches
			// SetTexture with null and changes nothing.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				SpriteInfo spriteInfo = GetSpriteInfo(partsName, parentName);
				SetTexture(texture, spriteInfo);
			} else {
				SetTexture(texture);
			}
		}


		/// <summary>
		/// テクスチャの設定
		/// </summary>
		/// <param name="textureName">テクスチャ名</param>
		/// <param name="partsName">パーツ名</param>
		public virtual void SetTexture(string textureName, string partsName, string parentName = null)
		{
			// The part lookup runs only after the texture resolves. An empty part name delegates
			// to the all-sprites form with the name unresolved.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				Texture texture = null;
				if ( string.IsNullOrEmpty(textureName) == false ) {
					RsTexture rsTexture = resource.GetRsTexture(textureName);
					if ( rsTexture != null ) {
						texture = rsTexture.GetTexture();
						SpriteInfo spriteInfo = GetSpriteInfo(partsName, parentName);
						SetTexture(texture, spriteInfo);
					} else {
						this.DebugWarning("[WARNING] File is not loaded! <" + textureName + ">");
					}
				} else {
					SpriteInfo spriteInfo = GetSpriteInfo(partsName, parentName);
					SetTexture(texture, spriteInfo);
				}
			} else {
				SetTexture(textureName);
			}
		}

		#endregion




		#region		イメージ差し替え設定

		/// <summary>
		/// 画像の設定
		/// </summary>
		/// <param name="spriteName">スプライト名</param>
		/// <param name="spriteInfo">スプライト情報</param>
		protected virtual void SetImage(string spriteName, SpriteInfo spriteInfo)
		{
			// The sprite is switched within its current collection, and the existing Collider is
			// then removed with DestroyImmediate. Destroy would defer removal to the end of the
			// frame, so the old collider would still be present when CreateCollider builds one for
			// the new image.
			if ( spriteInfo != null ) {
				tk2dSprite sprite = spriteInfo.sprite;
				if ( sprite != null ) {
					sprite.SetSprite(spriteName);

					// コリジョン設定を行う前に既に設定されているコリジョンを削除する
					Collider oldCollider = sprite.gameObject.GetComponent(typeof(Collider)) as Collider;
					if ( oldCollider != null ) {
						GameObject.DestroyImmediate(oldCollider);
					}

					sprite.CreateCollider();
				}
			}
		}


		/// <summary>
		/// 画像を設定する
		/// </summary>
		/// <param name="spriteName">スプライト名</param>
		public virtual void SetImage(string spriteName)
		{
			// Applies the same sprite name to every recorded sprite.
			foreach ( SpriteInfo spriteInfo  in f_spriteInfos ) {
				SetImage(spriteName, spriteInfo);
			}
		}


		/// <summary>
		/// 画像を設定する
		/// </summary>
		/// <param name="spriteName">スプライト名</param>
		/// <param name="partsName">パーツ名</param>
		public virtual void SetImage(string spriteName, string partsName, string parentName = null)
		{
			// An empty part name applies the image to every sprite.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				SpriteInfo spriteInfo = GetSpriteInfo(partsName, parentName);
				SetImage(spriteName, spriteInfo);
			} else {
				SetImage(spriteName);
			}
		}

		#endregion




		#region		コレクション差し込み設定

		/// <summary>
		/// コレクション差し込みの設定
		/// </summary>
		/// <param name="rsSpriteCollection">RsSpriteCollection</param>
		/// <param name="spriteName">スプライト名</param>
		/// <param name="spriteInfo">スプライト情報</param>
		protected virtual void SetCollection(RsSpriteCollection rsSpriteCollection, string spriteName, SpriteInfo spriteInfo)
		{
			// A null wrapper passes null collection data to tk2dSprite.SetSprite together with the
			// sprite name. A null record or a record without a sprite is ignored.
			if ( spriteInfo != null ) {
				tk2dSpriteCollectionData spriteCollectionData = null;
				if ( rsSpriteCollection != null ) {
					spriteCollectionData = rsSpriteCollection.GetSpriteCollectionData();
				}

				tk2dSprite sprite = spriteInfo.sprite;
				if ( sprite != null ) {
					sprite.SetSprite(spriteCollectionData, spriteName);

					// コリジョンの設定
					sprite.CreateCollider();
				}
			}
		}

		/// <summary>
		/// コレクション差し込みの設定
		/// </summary>
		/// <param name="rsSpriteCollection">RsSpriteCollection</param>
		/// <param name="spriteName">スプライト名</param>
		public virtual void SetCollection(RsSpriteCollection rsSpriteCollection, string spriteName)
		{
			foreach ( SpriteInfo spriteInfo  in f_spriteInfos ) {
				SetCollection(rsSpriteCollection, spriteName, spriteInfo);
			}
		}


		/// <summary>
		/// コレクション差し込みの設定
		/// </summary>
		/// <param name="rsSpriteCollection">RsSpriteCollection</param>
		/// <param name="spriteName">スプライト名</param>
		/// <param name="partsName">パーツ名</param>
		public virtual void SetCollection(RsSpriteCollection rsSpriteCollection, string spriteName, string partsName, string parentName = null)
		{
			if ( string.IsNullOrEmpty(partsName) == false ) {
				SpriteInfo spriteInfo = GetSpriteInfo(partsName, parentName);
				SetCollection(rsSpriteCollection, spriteName, spriteInfo);
			} else {
				SetCollection(rsSpriteCollection, spriteName);
			}
		}

		/// <summary>
		/// コレクション差し込みの設定
		/// </summary>
		/// <param name="collectionName">スプライトコレクション名</param>
		/// <param name="spriteName">スプライト名</param>
		/// <param name="spriteInfo">スプライト情報</param>
		protected virtual void SetCollection(string collectionName, string spriteName, SpriteInfo spriteInfo)
		{
			// An empty collection name goes on as a null collection. A name that fails to load
			// logs a warning and returns before any sprite is touched.
			RsSpriteCollection rsSpriteCollection = null;
			if ( string.IsNullOrEmpty(collectionName) == false ) {
				rsSpriteCollection = resource.GetRsSpriteCollection(collectionName);
				if ( rsSpriteCollection == null ) {
					this.DebugWarning("[WARNING] File is not loaded! <" + collectionName + ">");
					return;
				}
			}

			SetCollection(rsSpriteCollection, spriteName, spriteInfo);
		}


		/// <summary>
		/// コレクション差し込みの設定
		/// </summary>
		/// <param name="collectionName">スプライトコレクション名</param>
		/// <param name="spriteName">スプライト名</param>
		public virtual void SetCollection(string collectionName, string spriteName)
		{
			// The collection is resolved once and then applied to every sprite. A failed load
			// returns before the loop, so no sprite changes.
			RsSpriteCollection rsSpriteCollection = null;
			if ( string.IsNullOrEmpty(collectionName) == false ) {
				rsSpriteCollection = resource.GetRsSpriteCollection(collectionName);
				if ( rsSpriteCollection == null ) {
					this.DebugWarning("[WARNING] File is not loaded! <" + collectionName + ">");
					return;
				}
			}

			foreach ( SpriteInfo spriteInfo  in f_spriteInfos ) {
				SetCollection(rsSpriteCollection, spriteName, spriteInfo);
			}
		}


		/// <summary>
		/// コレクション差し込みの設定
		/// </summary>
		/// <param name="collectionName">スプライトコレクション名</param>
		/// <param name="spriteName">スプライト名</param>
		/// <param name="partsName">パーツ名</param>
		public virtual void SetCollection(string collectionName, string spriteName, string partsName, string parentName = null)
		{
			// An empty part name switches every sprite; otherwise only the first matching record
			// is switched.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				SpriteInfo spriteInfo = GetSpriteInfo(partsName, parentName);
				SetCollection(collectionName, spriteName, spriteInfo);
			} else {
				SetCollection(collectionName, spriteName);
			}
		}

		#endregion




		#region		アニメーション制御

		/// <summary>
		/// アニメーション再生
		/// </summary>
		/// <param name="animationName"></param>
		/// <param name="startTime">ミリ秒</param>
		public virtual void PlayAnimation(string animationName, int startTime = 0)
		{
			// Plays the clip on every registered part. Parts without an animator are skipped by
			// the per-part overload.
			if ( f_partsList != null ) {
				foreach ( PartsInfo partsInfo in f_partsList ) {
					PlayAnimation(animationName, startTime, partsInfo);
				}
			}
		}

		/// <summary>
		/// アニメーション再生
		/// </summary>
		/// <param name="animationName"></param>
		/// <param name="startTime">ミリ秒</param>
		/// <param name="partsInfo"></param>
		protected virtual void PlayAnimation(string animationName, int startTime, PartsInfo partsInfo)
		{
			// The animator is stopped and the clip restarted at a frame derived from milliseconds:
			// startTime × fps / 1000, truncated. For example, 500 ms at 12 fps gives frame 6. An
			// unknown clip name still calls PlayFromFrame, at frame 0.
			if ( partsInfo != null ) {
				tk2dSpriteAnimator animator = GetTk2dSpriteAnimator(partsInfo);
				if ( animator != null ) {
					animator.Stop();
					tk2dSpriteAnimationClip clip = animator.GetClipByName(animationName);
					int startFrame = clip != null ? (int)(startTime * clip.fps / 1000f) : 0;
					animator.PlayFromFrame(animationName, startFrame);

					// The part is tracked once so that OnPause can manage it. This class only adds
					// entries and never removes them.
					AnimationInfo animationInfo = f_animationInfoList.Find(a => a.partsInfo == partsInfo);
					if ( animationInfo == null ) {
						animationInfo = new AnimationInfo();
						animationInfo.partsInfo = partsInfo;
						f_animationInfoList.Add(animationInfo);
					}
				}
			}
		}

		/// <summary>
		/// アニメーション再生
		/// </summary>
		/// <param name="animationName"></param>
		/// <param name="startTime">ミリ秒</param>
		/// <param name="partsName"></param>
		public virtual void PlayAnimation(string animationName, int startTime, string partsName, string parentName = null)
		{
			// An empty part name plays on all parts. An unknown name gives a null part and does
			// nothing.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
				PlayAnimation(animationName, startTime, partsInfo);
			} else {
				PlayAnimation(animationName, startTime);
			}
		}


		/// <summary>
		/// アニメーションストップ
		/// </summary>
		/// <param name="partsInfo"></param>
		public virtual void StopAnimation(PartsInfo partsInfo)
		{
			// Stopping does not drop the tracking entry; the next pause samples the stopped state
			// and leaves the animator alone.
			if ( partsInfo != null ) {
				tk2dSpriteAnimator animator = GetTk2dSpriteAnimator(partsInfo);
				if ( animator != null ) {
					animator.Stop();
				}
			}
		}

		/// <summary>
		/// アニメーションストップ
		/// </summary>
		/// <param name="partsName"></param>
		public virtual void StopAnimation(string partsName, string parentName = null)
		{
			// An empty part name stops every part.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
				StopAnimation(partsInfo);
			} else {
				StopAnimation();
			}
		}


		/// <summary>
		/// アニメーションストップ
		/// </summary>
		public virtual void StopAnimation()
		{
			if ( f_partsList != null ) {
				foreach ( PartsInfo partsInfo in f_partsList ) {
					StopAnimation(partsInfo);
				}
			}
		}


		/// <summary>
		/// アニメーション再生中判定
		/// </summary>
		/// <param name="partsInfo"></param>
		/// <returns></returns>
		public virtual bool IsAnimationPlaying(PartsInfo partsInfo)
		{
			// Returns false for a null part or a part without an animator.
			if ( partsInfo != null ) {
				tk2dSpriteAnimator animator = GetTk2dSpriteAnimator(partsInfo);
				if ( animator != null ) {
					return animator.Playing;
				}
			}

			return false;
		}

		/// <summary>
		/// アニメーション再生中判定
		/// </summary>
		/// <param name="partsName"></param>
		/// <returns></returns>
		public virtual bool IsAnimationPlaying(string partsName, string parentName = null)
		{
			// An empty part name asks whether any part is playing.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				return IsAnimationPlaying(GetPartsInfo(partsName, parentName));
			}

			return IsAnimationPlaying();
		}

		/// <summary>
		/// アニメーション再生中判定
		/// </summary>
		/// <returns></returns>
		public virtual bool IsAnimationPlaying()
		{
			// Returns true as soon as one part's animator reports Playing, and false for no parts.
			if ( f_partsList != null ) {
				foreach ( PartsInfo partsInfo in f_partsList ) {
					if ( IsAnimationPlaying(partsInfo) ) {
						return true;
					}
				}
			}

			return false;
		}

		#endregion



		#region		色制御

		/// <summary>
		/// 色情報を対象のインスタンスに反映させる
		/// </summary>
		/// <param name="color">色情報</param>
		/// <param name="partsInfo">パーツ情報</param>
		protected override void ReflectColorToObject(Color color, PartsInfo partsInfo)
		{
			// The color goes to the part's tk2dSprite through its record. Parts without a sprite
			// record ignore it.
			if ( partsInfo != null ) {
				SpriteInfo spriteInfo = GetSpriteInfo(partsInfo);
				if ( spriteInfo != null ) {
					tk2dSprite sprite = spriteInfo.sprite;
					if ( sprite != null ) {
						sprite.color = color;
					}
				}
			}
		}

		#endregion



		#region		反転モード設定

		/// <summary>
		/// 反転モードを設定する
		/// </summary>
		/// <param name="spriteInfo">スプライト情報</param>
		protected void SetFlipMode(FlipMode flipMode, SpriteInfo spriteInfo)
		{
			if ( spriteInfo != null ) {
				tk2dSprite sprite = spriteInfo.sprite;
				if ( sprite != null ) {
					// MirrorH sets only FlipY, MirrorV sets only FlipX, and Rotate sets both. Any
					// other value leaves both flags as they were.
					switch ( flipMode ) {
					case FlipMode.None:
						sprite.FlipX = false;
						sprite.FlipY = false;
						break;
					case FlipMode.MirrorH:
						sprite.FlipX = false;
						sprite.FlipY = true;
						break;
					case FlipMode.MirrorV:
						sprite.FlipX = true;
						sprite.FlipY = false;
						break;
					case FlipMode.Rotate:
						sprite.FlipX = true;
						sprite.FlipY = true;
						break;
					}
				}
			}
		}


		/// <summary>
		/// 反転モード設定
		/// </summary>
		/// <param name="flipMode">反転モード</param>
		public void SetFlipMode(FlipMode flipMode, string partsName, string parentName = null)
		{
			// Has no empty-name fallback and does not store the mode. SetData therefore does not
			// reapply a flip set this way.
			SpriteInfo spriteInfo = GetSpriteInfo(partsName, parentName);
			SetFlipMode(flipMode, spriteInfo);
		}


		/// <summary>
		/// 反転モード設定
		/// </summary>
		/// <param name="flipMode">反転モード</param>
		public override void SetFlipMode(FlipMode flipMode)
		{
			// The mode is stored so that SetData reapplies it after a new prefab is loaded.
			f_flipMode = flipMode;

			foreach ( SpriteInfo spriteInfo in f_spriteInfos ) {
				SetFlipMode(flipMode, spriteInfo);
			}
		}

		#endregion



		#region		判定

		/// <summary>
		/// ヒットテスト
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <returns></returns>
		public override bool HitTest(float x, float y, float z)
		{
			// With a camera set, the hit counts only if the raycast's object is exactly one of the
			// parts' game objects.
			if ( f_targetCamera != null ) {
				GameObject gObj = f_targetCamera.Raycast(x, y, z);
				foreach ( PartsInfo partsInfo in f_partsList ) {
					if ( gObj == partsInfo.gameObject ) {
						return true;
					}
				}

				return false;
			}

			// スプライトが存在しない場合は処理しない
			if ( f_spriteInfos.Count <= 0 ) {
				return false;
			}

			tk2dSprite sprite = null;
			// The loop keeps the last non-null sprite. Only that sprite's size and center are
			// tested, even when there are several.
			foreach ( SpriteInfo spriteInfo in f_spriteInfos ) {
				if ( spriteInfo != null && spriteInfo.sprite != null ) {
					sprite = spriteInfo.sprite;
				}
			}

			if ( sprite == null ) {
				return false;
			}

			Vector3 position = GetPosition();
			Vector3 rotation = GetRotation() ;
			Vector3 scale = GetScale();

			float sx = 0f;
			float sy = 0f;
			float sw = 1f;
			float sh = 1f;

			float sz = rotation.z;

			// ot converts sprite units. Width is clip size × (sprite scale ÷ ot) × object scale,
			// taken as an absolute value. For example, size 100, sprite scale 1, ot 1 and object
			// scale 2 give sw 200.
			float invOrthoSize = sprite.Collection.invOrthoSize;
			float halfTargetHeight = sprite.Collection.halfTargetHeight;
			float ot = invOrthoSize * halfTargetHeight;
			Vector2 size = sprite.GetClipSize();
			Vector2 scale2 = sprite.scale;

			sw = Mathf.Abs((size.x * (scale2.x / ot)) * scale.x);
			sh = Mathf.Abs((size.y * (scale2.y / ot)) * scale.y);

			// The center point is divided by the sprite's scale and then offset by this object's
			// position.
			Vector2 center = sprite.GetCenterPoint();
			sx = (center.x / scale2.x);
			sy = (center.y / scale2.y);
			sx += position.x;
			sy += position.y;



			// The point's offset is rotated by −rotation.z into the sprite's frame; Mathf.Sin and
			// Mathf.Cos take radians. The hit test is strictly inside the half extents. With sw
			// 200 and no rotation, a point 99 units right is a hit and one 100 units right is not.
			float sin = Mathf.Sin(-sz);
			float cos = Mathf.Cos(-sz);

			float px = 0f;
			float py = 0f;
			float lx = (x - sx);
			float ly = (y - sy);
			px = Mathf.Abs(((lx * cos) - (ly * sin)));
			py = Mathf.Abs(((lx * sin) + (ly * cos)));

			if ( px < sw / 2f && py < sh / 2f ) {
				return true;
			}

			return false;
		}

		#endregion



		#region		UV操作

		/// <summary>
		/// ピクセル座標でUV座標を変更する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void SetUVsFromPixelCoords(float x, float y, string partsName, string parentName = null)
		{
			// Packs the coordinates into a Vector2 and uses the part-name form.
			SetUVsFromPixelCoords(new Vector2(x, y), partsName, parentName);
		}


		/// <summary>
		/// ピクセル座標でUV座標を変更する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		protected void SetUVsFromPixelCoords(float x, float y, SpriteInfo spriteInfo)
		{
			SetUVsFromPixelCoords(new Vector2(x, y), spriteInfo);
		}


		/// <summary>
		/// ピクセル座標でUV座標を変更する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void SetUVsFromPixelCoords(float x, float y)
		{
			SetUVsFromPixelCoords(new Vector2(x, y));
		}


		/// <summary>
		/// ピクセル座標でUV座標を変更する
		/// </summary>
		/// <param name="position"></param>
		public void SetUVsFromPixelCoords(Vector2 position, string partsName, string parentName = null)
		{
			// An empty part name moves the UVs of every sprite.
			if ( string.IsNullOrEmpty(partsName) == false ) {
				SpriteInfo spriteInfo = GetSpriteInfo(partsName, parentName);
				SetUVsFromPixelCoords(position, spriteInfo);
			} else {
				SetUVsFromPixelCoords(position);
			}
		}


		/// <summary>
		/// ピクセル座標でUV座標を変更する
		/// </summary>
		/// <param name="position"></param>
		protected void SetUVsFromPixelCoords(Vector2 position, SpriteInfo spriteInfo)
		{
			// Passes the pixel position to tk2dSprite.SetUVPositionFromPixelCoords. A null record
			// or a record without a sprite is ignored.
			if ( spriteInfo != null ) {
				tk2dSprite sprite = spriteInfo.sprite;
				if ( sprite != null ) {
					sprite.SetUVPositionFromPixelCoords(position);
				}
			}
		}


		/// <summary>
		/// ピクセル座標でUV座標を変更する
		/// </summary>
		/// <param name="position"></param>
		public void SetUVsFromPixelCoords(Vector2 position)
		{
			foreach ( SpriteInfo spriteInfo in f_spriteInfos ) {
				SetUVsFromPixelCoords(position, spriteInfo);
			}
		}

		#endregion
		#endregion
	}
}
