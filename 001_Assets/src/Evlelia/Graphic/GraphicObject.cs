/*
 * Wraps a Unity GameObject hierarchy as a task-driven drawable. Subclasses register parts
 * (GameObjects, some with NGUI widgets) and colliders, and this class sets visibility, layer,
 * colour, position, rotation and scale either on the whole object or on one part found by name.
 * Whole-object values live in fields and are pushed to this object's Transform by ApplyTransform,
 * while part values go straight to each part's Transform or widget. Timed changes become MoveInfo
 * entries queued by StartMove and advanced once per OnUpdate by UpdateMove, which writes through
 * SetValue. Most name-taking setters and movers act on the whole object only when IsWhole agrees,
 * while getters fall back to the whole value for any unmatched name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)描画オブジェクト：スプライトとカメラの基底。パーツ（データから作った GameObject の階層）を持ち、
	///(ja)位置・回転・拡縮・色を設定し、補間方法に従ってフレームごとに動かす
	///</summary>
	public class GraphicObject : Task
	{
		///<summary>(ja)中心点（UIWidget.Pivot の順に 1 から）</summary>
		public enum CenterPoint
		{
			/// <summary>
			/// NONE has the value 0, so LeftTop through RightBottom run from 1 to 9.
			/// </summary>
			NONE,
			LeftTop,
			Top,
			RightTop,
			Left,
			Center,
			Right,
			LeftBottom,
			Bottom,
			RightBottom,
		}

		///<summary>(ja)反転モード</summary>
		public enum FlipMode
		{
			None,
			MirrorH,
			MirrorV,
			Rotate,
		}

		///<summary>(ja)画面の縦の大きさに合わせた位置の補正（見える範囲が設計より高い時に上下の端に寄せる）</summary>
		public enum CorrectionMode
		{
			None,
			Top,
			Bottom,
		}

		///<summary>
		///(ja)パーツ情報：データの中の GameObject ひとつ
		///</summary>
		public class PartsInfo
		{
			public GameObject gameObject;			// (ja)パーツの GameObject
			public UIWidget uiWidget;				// (ja)NGUI のウィジェット（あれば）
			public Color color = Color.white;		// (ja)パーツの色（全体の色と掛け合わせる）
			public Vector3 positionOffset;			// (ja)パーツの位置オフセット
		}

		///<summary>
		///(ja)コライダー情報
		///</summary>
		public class ColliderInfo
		{
			public GameObject gameObject;			// (ja)コライダーの GameObject
			public Collider collider;				// (ja)コライダー
		}

		///<summary>
		///(ja)動きの情報：位置・回転・拡縮・アルファのどれかを、補間方法で時間（フレーム）をかけて動かす
		///</summary>
		private class MoveInfo
		{
			public int kind;						// (ja)動かすもの（MOVE_～）
			public PartsInfo partsInfo;				// (ja)動かすパーツ（null は全体）
			/// <summary>
			/// UpdateMove fills this on the first active frame, not when the move is started, so
			/// any change made during the delay becomes the start point.
			/// </summary>
			public Vector3 from;					// (ja)動き始めの値
			public Vector3[] points;				// (ja)通る値（最後が行き先）
			/// <summary>
			/// Counted in frames: elapsedTime goes up by one per UpdateMove call until it reaches
			/// time.
			/// </summary>
			public int time;						// (ja)時間
			public int elapsedTime;					// (ja)経過時間
			/// <summary>
			/// Counted down by one per frame before the move begins; UpdateMove explains the extra
			/// frame this can cost.
			/// </summary>
			public int delay;						// (ja)待ち時間
			public Mathf.InterpolationMode mode;	// (ja)補間方法
			public bool orientToPath;				// (ja)進む向きに回転するか
		}

		private const int MOVE_POSITION = 0;		// (ja)動き：位置
		private const int MOVE_ROTATION = 1;		// (ja)動き：回転
		private const int MOVE_SCALE = 2;			// (ja)動き：拡縮
		private const int MOVE_ALPHA = 3;			// (ja)動き：アルファ
		private const float BASE_HEIGHT = 640.0f;	// (ja)設計の画面の高さ

		/// <summary>
		/// Show and Hide toggle this object rather than the component's own GameObject, so the
		/// component keeps updating and moving while hidden.
		/// </summary>
		protected GameObject f_gameObject;										// (ja)データから作った GameObject
		protected List<PartsInfo> f_partsList = new List<PartsInfo>();			// (ja)パーツ情報
		protected List<ColliderInfo> f_colliderInfos = new List<ColliderInfo>();	// (ja)コライダー情報
		protected int f_renderTarget;											// (ja)描画先（レイヤー）
		protected Color f_color = Color.white;									// (ja)色
		protected FlipMode f_flipMode = FlipMode.None;							// (ja)反転モード
		protected Camera f_targetCamera;										// (ja)ヒットテストに使うカメラ
		/// <summary>
		/// f_position, f_rotation and f_scale hold the whole object's logical transform;
		/// ApplyTransform combines them with the offset and the height correction.
		/// </summary>
		protected Vector3 f_position = Vector3.zero;							// (ja)位置
		protected Vector3 f_positionOffset = Vector3.zero;						// (ja)位置オフセット
		protected Vector3 f_rotation = Vector3.zero;							// (ja)回転（度）
		protected Vector3 f_scale = Vector3.one;								// (ja)拡縮

		private CorrectionMode f_correctionMode = CorrectionMode.None;			// (ja)位置の補正
		private Task f_owner;													// (ja)持ち主
		/// <summary>
		/// Visibility is kept apart from f_gameObject, so a hidden state still holds for a data
		/// object registered later (see AddPartsInfo).
		/// </summary>
		private bool f_shown = true;											// (ja)表示しているか
		/// <summary>
		/// Holds at most one entry per kind and target, because StartMove cancels any earlier entry
		/// first.
		/// </summary>
		private List<MoveInfo> f_moveInfos = new List<MoveInfo>();				// (ja)動きの情報

		///<summary>(ja)データから作った GameObject（MenuSprite の呼び名）</summary>
		protected GameObject nf
		{
			get { return f_gameObject; }
			set { f_gameObject = value; }
		}

		///<summary>(ja)拡縮（ArrowSprite の呼び名）</summary>
		protected Vector3 mScale
		{
			get { return f_scale; }
		}

		public override void OnAwake()
		{
			base.OnAwake();
			if (systemConfig != null)
			{
				// The default layer comes from the system config when there is one; otherwise
				// f_renderTarget stays 0.
				f_renderTarget = systemConfig.layerDefault2D;
			}
			// Position and scale are read from the Transform so the first ApplyTransform keeps
			// where the object was placed. Rotation is not read, so f_rotation stays zero and the
			// first ApplyTransform resets the local rotation.
			f_position = transform.localPosition;
			f_scale = transform.localScale;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// Moves advance here once per task update, so move time and delay count updates, not
			// seconds.
			UpdateMove();
		}

		public override void OnLateUpdate()
		{
			base.OnLateUpdate();
			// With a correction mode set, the transform is re-applied on every late update,
			// because GetCorrection reads the current display height on each call.
			if (f_correctionMode != CorrectionMode.None)
			{
				ApplyTransform();
			}
		}

		public override void OnDestroy()
		{
			// Pending moves are dropped so none outlives the object.
			f_moveInfos.Clear();
			base.OnDestroy();
		}

		///<summary>
		///(ja)システムコンフィグ（描画の仕組みのクラスが使う）
		///</summary>
		internal SystemConfig GetSystemConfig()
		{
			return systemConfig;
		}

		#region 持ち主

		public void SetOwner(Task owner)
		{
			f_owner = owner;
		}

		public Task GetOwner()
		{
			return f_owner;
		}

		#endregion

		#region パーツ

		///<summary>
		///(ja)GameObject（inChildren なら子孫も）をパーツに加える
		///</summary>
		protected void AddPartsInfo(GameObject partsObject, bool inChildren)
		{
			if (partsObject == null)
			{
				return;
			}
			// Parts are appended in pre-order: the object first, then each child subtree. Name
			// lookups therefore find a parent before its descendants, and earlier siblings before
			// later ones.
			PartsInfo partsInfo = new PartsInfo();
			partsInfo.gameObject = partsObject;
			// uiWidget stays null for objects without an NGUI widget, and the base colour code
			// then leaves them unchanged.
			partsInfo.uiWidget = partsObject.GetComponent(typeof(UIWidget)) as UIWidget;
			f_partsList.Add(partsInfo);
			// The hook runs before any children are added. Colour is not pushed here, so a new
			// part shows f_color only after the next ReflectColor.
			OnPartsInfoToListAdded(partsInfo);
			// If Hide ran before the data object was registered, the object is deactivated now so
			// the hidden state still holds.
			if (partsObject == f_gameObject && !f_shown)
			{
				partsObject.SetActive(false);
			}
			if (inChildren)
			{
				foreach (Transform child in partsObject.transform)
				{
					AddPartsInfo(child.gameObject, true);
				}
			}
		}

		///<summary>
		///(ja)パーツ情報をリストに加えた時に呼ばれる
		///</summary>
		protected virtual void OnPartsInfoToListAdded(PartsInfo partsInfo)
		{
		}

		protected void RemovePartsInfoAll()
		{
			f_partsList.Clear();
			// Part moves are dropped along with the list, because they point at PartsInfo entries
			// that are no longer registered; moves on the whole object keep running.
			f_moveInfos.RemoveAll(move => move.partsInfo != null);
		}

		public PartsInfo GetPartsInfo(string partsName, string parentName = null)
		{
			if (string.IsNullOrEmpty(partsName))
			{
				return null;
			}
			bool parentIgnored = string.IsNullOrEmpty(parentName);
			// The first match in list order wins. When parentName is given, an entry whose name
			// matches but for which FindParentObject returns null is skipped, and the search goes
			// on.
			foreach (PartsInfo partsInfo in f_partsList)
			{
				// Entries whose GameObject has been destroyed compare equal to null under Unity's
				// operator and are passed over.
				if (partsInfo.gameObject != null && partsInfo.gameObject.name == partsName)
				{
					if (parentIgnored || FindParentObject(parentName, partsInfo.gameObject) != null)
					{
						return partsInfo;
					}
				}
			}
			return null;
		}

		public PartsInfo GetPartsInfo(GameObject partsObject)
		{
			if (partsObject != null)
			{
				foreach (PartsInfo partsInfo in f_partsList)
				{
					if (partsInfo.gameObject == partsObject)
					{
						return partsInfo;
					}
				}
			}
			return null;
		}

		///<summary>
		///(ja)パーツの GameObject
		///</summary>
		public GameObject GetParts(string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			return (partsInfo != null) ? partsInfo.gameObject : null;
		}

		///<summary>
		///(ja)パーツの GameObject（パーツ名が無ければこのオブジェクト自身）
		///</summary>
		public GameObject GetGameObject(string partsName, string parentName = null)
		{
			if (string.IsNullOrEmpty(partsName))
			{
				// Returns the component's own GameObject, not the data object f_gameObject.
				return gameObject;
			}
			return GetParts(partsName, parentName);
		}

		///<summary>
		///(ja)パーツ名がこのオブジェクト自身の名前なら、全体を指す
		///</summary>
		private bool IsWhole(string partsName, PartsInfo partsInfo)
		{
			// A name that matches a registered part never counts as whole. Example: for an object
			// named Button with a part Label, "Label" gives that part, "" or "Button" gives the
			// whole object, and "Missing" gives neither, so name-based setters do nothing.
			return partsInfo == null && (string.IsNullOrEmpty(partsName) || partsName == gameObject.name);
		}

		#endregion

		#region コライダー

		///<summary>
		///(ja)GameObject（と子孫）のコライダーを登録する
		///</summary>
		protected void BindColliderAll(GameObject colliderObject)
		{
			if (colliderObject == null)
			{
				return;
			}
			// Inactive children are included, and each call appends, so binding the same object
			// twice lists its colliders twice.
			foreach (Collider collider in colliderObject.GetComponentsInChildren<Collider>(true))
			{
				ColliderInfo colliderInfo = new ColliderInfo();
				colliderInfo.gameObject = collider.gameObject;
				colliderInfo.collider = collider;
				f_colliderInfos.Add(colliderInfo);
			}
		}

		protected void RemoveColliderInfoAll()
		{
			f_colliderInfos.Clear();
		}

		///<summary>
		///(ja)当たり判定を有効にする（このオブジェクトの下のコライダーすべて）
		///</summary>
		public void EnableCollider()
		{
			SetColliderEnabled(true);
		}

		public void DisableCollider()
		{
			SetColliderEnabled(false);
		}

		private void SetColliderEnabled(bool colliderEnabled)
		{
			// Acts on every collider under this component's GameObject, inactive ones too, whether
			// or not it was registered with BindColliderAll.
			foreach (Collider collider in GetComponentsInChildren<Collider>(true))
			{
				collider.enabled = colliderEnabled;
			}
		}

		///<summary>
		///(ja)登録したコライダーを囲む範囲の半分の大きさ
		///</summary>
		public Vector3 GetColliderExtents()
		{
			// Builds the union of the registered colliders' world-space bounds. Destroyed
			// colliders are skipped, and when none is found the result is zero.
			bool found = false;
			Vector3 min = Vector3.zero;
			Vector3 max = Vector3.zero;
			foreach (ColliderInfo colliderInfo in f_colliderInfos)
			{
				if (colliderInfo.collider == null)
				{
					continue;
				}
				Bounds bounds = colliderInfo.collider.bounds;
				Vector3 boundsMin = bounds.center - bounds.extents;
				Vector3 boundsMax = bounds.center + bounds.extents;
				if (found)
				{
					min.Set(System.Math.Min(min.x, boundsMin.x), System.Math.Min(min.y, boundsMin.y), System.Math.Min(min.z, boundsMin.z));
					max.Set(System.Math.Max(max.x, boundsMax.x), System.Math.Max(max.y, boundsMax.y), System.Math.Max(max.z, boundsMax.z));
				}
				else
				{
					min = boundsMin;
					max = boundsMax;
					found = true;
				}
			}
			// Example: bounds centred at 0 and at 3 on x, each with extents 1, give min -1 and max
			// 4, so the x half-size is 2.5.
			return (max - min) * 0.5f;
		}

		///<summary>
		///(ja)点が登録したコライダーの範囲（XY）に入っているか
		///</summary>
		public virtual bool HitTest(float x, float y, float z)
		{
			foreach (ColliderInfo colliderInfo in f_colliderInfos)
			{
				// Only enabled colliders count, z is ignored, and edges are inclusive. Example:
				// centre (10, 5) with extents (2, 1) is hit at x 12, y 5.5.
				if (colliderInfo.collider != null && colliderInfo.collider.enabled)
				{
					Bounds bounds = colliderInfo.collider.bounds;
					if (Mathf.Abs(x - bounds.center.x) <= bounds.extents.x && Mathf.Abs(y - bounds.center.y) <= bounds.extents.y)
					{
						return true;
					}
				}
			}
			return false;
		}

		#endregion

		#region 表示

		public virtual void Show()
		{
			f_shown = true;
			// Only the data object is toggled; parts hidden one by one keep their own active flag.
			if (f_gameObject != null)
			{
				f_gameObject.SetActive(true);
			}
		}

		public virtual void Hide()
		{
			f_shown = false;
			if (f_gameObject != null)
			{
				f_gameObject.SetActive(false);
			}
		}

		public void Show(string partsName, string parentName = null)
		{
			Show(GetPartsInfo(partsName, parentName), partsName);
		}

		public void Hide(string partsName, string parentName = null)
		{
			Hide(GetPartsInfo(partsName, parentName), partsName);
		}

		public void Show(PartsInfo partsInfo)
		{
			Show(partsInfo, null);
		}

		public void Hide(PartsInfo partsInfo)
		{
			Hide(partsInfo, null);
		}

		private void Show(PartsInfo partsInfo, string partsName)
		{
			if (partsInfo != null)
			{
				// A part found by name is toggled directly, and f_shown is not changed.
				partsInfo.gameObject.SetActive(true);
			}
			else if (IsWhole(partsName, partsInfo))
			{
				Show();
			}
		}

		private void Hide(PartsInfo partsInfo, string partsName)
		{
			if (partsInfo != null)
			{
				partsInfo.gameObject.SetActive(false);
			}
			else if (IsWhole(partsName, partsInfo))
			{
				Hide();
			}
		}

		public bool IsShown()
		{
			return f_shown;
		}

		public bool IsShown(string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			if (partsInfo != null)
			{
				// activeSelf is the part's own flag, so a part can read true while the whole
				// object is hidden. A name that is neither a part nor whole yields false.
				return partsInfo.gameObject.activeSelf;
			}
			return IsWhole(partsName, partsInfo) && f_shown;
		}

		#endregion

		#region 描画先

		///<summary>
		///(ja)描画先（レイヤー）を設定する（inChild なら子孫にも）
		///</summary>
		public void SetRenderTarget(int renderTarget, bool inChild = false)
		{
			f_renderTarget = renderTarget;
			// Sets the layer of this component's GameObject. Children, including the data object
			// when it sits below, change only when inChild is true.
			SetLayer(gameObject, renderTarget, inChild);
		}

		public int GetRenderTarget()
		{
			return f_renderTarget;
		}

		private static void SetLayer(GameObject layerObject, int layer, bool inChild)
		{
			layerObject.layer = layer;
			if (inChild)
			{
				foreach (Transform child in layerObject.transform)
				{
					SetLayer(child.gameObject, layer, true);
				}
			}
		}

		#endregion

		#region 色

		public virtual void SetColor(Color color)
		{
			// Changing the whole colour re-applies every part, since each part shows its own
			// colour multiplied by f_color.
			f_color = color;
			ReflectColor();
		}

		public void SetColor(Color color, string partsName, string parentName = null)
		{
			SetColor(color, GetPartsInfo(partsName, parentName), partsName);
		}

		public void SetColor(Color color, PartsInfo partsInfo)
		{
			SetColor(color, partsInfo, null);
		}

		private void SetColor(Color color, PartsInfo partsInfo, string partsName)
		{
			if (partsInfo != null)
			{
				// Only this part is re-applied; f_color still scales it.
				partsInfo.color = color;
				ReflectColor(partsInfo);
			}
			else if (IsWhole(partsName, partsInfo))
			{
				SetColor(color);
			}
		}

		public Color GetColor()
		{
			return f_color;
		}

		public Color GetColor(string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			// Any name that matches no part, even one IsWhole would reject, returns the whole
			// colour.
			return (partsInfo != null) ? partsInfo.color : f_color;
		}

		public virtual void SetAlpha(float alpha)
		{
			f_color.a = alpha;
			ReflectColor();
		}

		public void SetAlpha(float alpha, string partsName, string parentName = null)
		{
			SetAlpha(alpha, GetPartsInfo(partsName, parentName), partsName);
		}

		public void SetAlpha(float alpha, PartsInfo partsInfo)
		{
			SetAlpha(alpha, partsInfo, null);
		}

		private void SetAlpha(float alpha, PartsInfo partsInfo, string partsName)
		{
			if (partsInfo != null)
			{
				partsInfo.color.a = alpha;
				ReflectColor(partsInfo);
			}
			else if (IsWhole(partsName, partsInfo))
			{
				SetAlpha(alpha);
			}
		}

		public float GetAlpha()
		{
			return f_color.a;
		}

		public float GetAlpha(string partsName, string parentName = null)
		{
			return GetAlpha(GetPartsInfo(partsName, parentName));
		}

		public float GetAlpha(PartsInfo partsInfo)
		{
			return (partsInfo != null) ? partsInfo.color.a : f_color.a;
		}

		///<summary>
		///(ja)アルファを時間（フレーム）をかけて変える
		///</summary>
		public void MoveAlpha(float alpha, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0)
		{
			// The target alpha travels in the x component, which matches how GetValue and SetValue
			// pack MOVE_ALPHA.
			StartMove(MOVE_ALPHA, null, new Vector3[] { new Vector3(alpha, 0.0f, 0.0f) }, time, mode, delay, false);
		}

		public void MoveAlpha(float alpha, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			// A name that matches nothing starts no move. The whole object moves only for an empty
			// name or its own name.
			if (partsInfo != null || IsWhole(partsName, partsInfo))
			{
				StartMove(MOVE_ALPHA, partsInfo, new Vector3[] { new Vector3(alpha, 0.0f, 0.0f) }, time, mode, delay, false);
			}
		}

		public bool IsAlphaMoving()
		{
			return IsMoving(MOVE_ALPHA, null);
		}

		public bool IsAlphaMoving(string partsName, string parentName = null)
		{
			return IsMoving(MOVE_ALPHA, GetPartsInfo(partsName, parentName));
		}

		public void CancelMoveAlpha()
		{
			CancelMove(MOVE_ALPHA, null);
		}

		public void CancelMoveAlpha(string partsName, string parentName = null)
		{
			CancelMove(MOVE_ALPHA, GetPartsInfo(partsName, parentName));
		}

		///<summary>
		///(ja)色をオブジェクトに反映する（パーツの色 × 全体の色）
		///</summary>
		protected void ReflectColor()
		{
			foreach (PartsInfo partsInfo in f_partsList)
			{
				ReflectColor(partsInfo);
			}
		}

		private void ReflectColor(PartsInfo partsInfo)
		{
			// Component-wise product. Example: part (1, 0.5, 1, 1) under whole (1, 1, 1, 0.5)
			// becomes (1, 0.5, 1, 0.5).
			Color color = new Color(partsInfo.color.r * f_color.r, partsInfo.color.g * f_color.g, partsInfo.color.b * f_color.b, partsInfo.color.a * f_color.a);
			ReflectColorToObject(color, partsInfo);
		}

		///<summary>
		///(ja)色情報を対象のインスタンスに反映させる（描画の仕組みごとに派生する）
		///</summary>
		protected virtual void ReflectColorToObject(Color color, PartsInfo partsInfo)
		{
			// In this base version, parts without a UIWidget and calls with a null part change
			// nothing.
			if (partsInfo != null && partsInfo.uiWidget != null)
			{
				partsInfo.uiWidget.color = color;
			}
		}

		#endregion

		#region 反転

		public virtual void SetFlipMode(FlipMode flipMode)
		{
			f_flipMode = flipMode;
		}

		public FlipMode GetFlipMode()
		{
			return f_flipMode;
		}

		#endregion

		#region 位置

		public void SetPosition(Vector3 position)
		{
			SetPosition(position.x, position.y, position.z);
		}

		public virtual void SetPosition(float x, float y, float z)
		{
			// Stores the value and applies it at once, so the Transform includes the current
			// offset and correction.
			f_position.Set(x, y, z);
			ApplyTransform();
		}

		public void SetPosition(Vector3 position, string partsName, string parentName = null)
		{
			SetPosition(position.x, position.y, position.z, partsName, parentName);
		}

		public void SetPosition(float x, float y, float z, string partsName, string parentName = null)
		{
			SetValue(MOVE_POSITION, GetPartsInfo(partsName, parentName), partsName, new Vector3(x, y, z));
		}

		public void SetPosition(float x, float y, float z, PartsInfo partsInfo)
		{
			SetValue(MOVE_POSITION, partsInfo, null, new Vector3(x, y, z));
		}

		///<summary>
		///(ja)位置の x, y を設定する（z はそのまま）
		///</summary>
		public void SetPosition(float x, float y)
		{
			// GetPosition is virtual, so the z that is kept is whatever an override returns.
			SetPosition(x, y, GetPosition().z);
		}

		public virtual Vector3 GetPosition()
		{
			return f_position;
		}

		public Vector3 GetPosition(string partsName, string parentName = null)
		{
			// Unmatched names read the whole position, and a part's value has its positionOffset
			// taken off.
			return GetValue(MOVE_POSITION, GetPartsInfo(partsName, parentName));
		}

		public void SetPositionOffset(Vector3 positionOffset)
		{
			SetPositionOffset(positionOffset.x, positionOffset.y, positionOffset.z);
		}

		public void SetPositionOffset(float x, float y, float z)
		{
			f_positionOffset.Set(x, y, z);
			ApplyTransform();
		}

		public void SetPositionOffset(float x, float y, float z, string partsName, string parentName = null)
		{
			SetPositionOffset(x, y, z, GetPartsInfo(partsName, parentName));
		}

		public void SetPositionOffset(float x, float y, float z, PartsInfo partsInfo)
		{
			// A null part sets the whole offset. This includes a name that matched nothing in the
			// string overload.
			if (partsInfo == null)
			{
				SetPositionOffset(x, y, z);
				return;
			}
			// The logical position is read before the offset changes and written back after, so
			// only the offset moves the part. Example: localPosition 10 with offset 2 is logical
			// 8; a new offset 5 makes localPosition 13.
			Vector3 position = GetValue(MOVE_POSITION, partsInfo);
			partsInfo.positionOffset.Set(x, y, z);
			SetValue(MOVE_POSITION, partsInfo, null, position);
		}

		public Vector3 GetPositionOffset()
		{
			return f_positionOffset;
		}

		public Vector3 GetPositionOffset(string partsName, string parentName = null)
		{
			return GetPositionOffset(GetPartsInfo(partsName, parentName));
		}

		public Vector3 GetPositionOffset(PartsInfo partsInfo)
		{
			return (partsInfo != null) ? partsInfo.positionOffset : f_positionOffset;
		}

		///<summary>
		///(ja)位置を時間（フレーム）をかけて動かす（時間 0 ならすぐ）
		///</summary>
		public void MovePosition(Vector3 position, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0)
		{
			StartMove(MOVE_POSITION, null, new Vector3[] { position }, time, mode, delay, false);
		}

		public virtual void MovePosition(float x, float y, float z, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0)
		{
			StartMove(MOVE_POSITION, null, new Vector3[] { new Vector3(x, y, z) }, time, mode, delay, false);
		}

		public void MovePosition(Vector3 position, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, string partsName, string parentName = null)
		{
			MovePosition(position.x, position.y, position.z, time, mode, loopType, delay, partsName, parentName);
		}

		public void MovePosition(float x, float y, float z, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			if (partsInfo != null || IsWhole(partsName, partsInfo))
			{
				StartMove(MOVE_POSITION, partsInfo, new Vector3[] { new Vector3(x, y, z) }, time, mode, delay, false);
			}
		}

		public void MovePosition(float x, float y, float z, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, PartsInfo partsInfo)
		{
			StartMove(MOVE_POSITION, partsInfo, new Vector3[] { new Vector3(x, y, z) }, time, mode, delay, false);
		}

		///<summary>
		///(ja)位置を通る点を順にたどって動かす
		///</summary>
		public virtual void MovePositions(Vector3[] positions, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0, bool orientToPath = false)
		{
			// Each point gets an equal share of the time, whatever its distance (see
			// GetPathValue).
			StartMove(MOVE_POSITION, null, positions, time, mode, delay, orientToPath);
		}

		public void MovePositions(Vector3[] positions, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, bool orientToPath, string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			if (partsInfo != null || IsWhole(partsName, partsInfo))
			{
				StartMove(MOVE_POSITION, partsInfo, positions, time, mode, delay, orientToPath);
			}
		}

		public void MovePositions(Vector3[] positions, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, bool orientToPath, PartsInfo partsInfo)
		{
			StartMove(MOVE_POSITION, partsInfo, positions, time, mode, delay, orientToPath);
		}

		public bool IsPositionMoving()
		{
			return IsMoving(MOVE_POSITION, null);
		}

		public bool IsPositionMoving(string partsName, string parentName = null)
		{
			return IsMoving(MOVE_POSITION, GetPartsInfo(partsName, parentName));
		}

		public bool IsPositionMoving(PartsInfo partsInfo)
		{
			return IsMoving(MOVE_POSITION, partsInfo);
		}

		public void CancelMovePosition()
		{
			CancelMove(MOVE_POSITION, null);
		}

		public void CancelMovePosition(string partsName, string parentName = null)
		{
			CancelMove(MOVE_POSITION, GetPartsInfo(partsName, parentName));
		}

		public void CancelMovePosition(PartsInfo partsInfo)
		{
			CancelMove(MOVE_POSITION, partsInfo);
		}

		#endregion

		#region 位置の補正

		///<summary>
		///(ja)位置の補正を設定する：見える範囲が設計の高さより高い時、上（下）の端からの位置を保つ
		///(ja)（inChild は呼び出し元の指定のまま受け取る。補正はこのオブジェクト全体を動かす）
		///</summary>
		public void SetCorrectionMode(CorrectionMode correctionMode, bool inChild = true)
		{
			f_correctionMode = correctionMode;
			// Applied at once, and again on every late update while the mode is not None.
			ApplyTransform();
		}

		private Vector3 GetCorrection()
		{
			float height = display.GetHeight();
			if (f_correctionMode == CorrectionMode.None || height <= BASE_HEIGHT)
			{
				return Vector3.zero;
			}
			// Example: a display height of 960 gives (960 - 640) / 2 = 160, so Top adds 160 to y
			// and Bottom subtracts it. Heights of 640 or less give no shift.
			float offset = (height - BASE_HEIGHT) * 0.5f;
			return new Vector3(0.0f, (f_correctionMode == CorrectionMode.Top) ? offset : -offset, 0.0f);
		}

		#endregion

		#region 回転

		public void SetRotation(Vector3 rotation)
		{
			SetRotation(rotation.x, rotation.y, rotation.z);
		}

		public virtual void SetRotation(float x, float y, float z)
		{
			f_rotation.Set(x, y, z);
			ApplyTransform();
		}

		public void SetRotation(float x, float y, float z, string partsName, string parentName = null)
		{
			SetValue(MOVE_ROTATION, GetPartsInfo(partsName, parentName), partsName, new Vector3(x, y, z));
		}

		public Vector3 GetRotation()
		{
			return f_rotation;
		}

		public Vector3 GetRotation(string partsName, string parentName = null)
		{
			return GetValue(MOVE_ROTATION, GetPartsInfo(partsName, parentName));
		}

		public void MoveRotation(float x, float y, float z, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0)
		{
			StartMove(MOVE_ROTATION, null, new Vector3[] { new Vector3(x, y, z) }, time, mode, delay, false);
		}

		public void MoveRotation(float x, float y, float z, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			if (partsInfo != null || IsWhole(partsName, partsInfo))
			{
				StartMove(MOVE_ROTATION, partsInfo, new Vector3[] { new Vector3(x, y, z) }, time, mode, delay, false);
			}
		}

		public bool IsRotationMoving()
		{
			return IsMoving(MOVE_ROTATION, null);
		}

		public bool IsRotationMoving(string partsName, string parentName = null)
		{
			return IsMoving(MOVE_ROTATION, GetPartsInfo(partsName, parentName));
		}

		public void CancelMoveRotation()
		{
			CancelMove(MOVE_ROTATION, null);
		}

		public void CancelMoveRotation(string partsName, string parentName = null)
		{
			CancelMove(MOVE_ROTATION, GetPartsInfo(partsName, parentName));
		}

		#endregion

		#region 拡縮

		public void SetScale(Vector3 scale)
		{
			SetScale(scale.x, scale.y, scale.z);
		}

		public virtual void SetScale(float x, float y, float z)
		{
			f_scale.Set(x, y, z);
			ApplyTransform();
		}

		public void SetScale(float x, float y, float z, string partsName, string parentName = null)
		{
			SetValue(MOVE_SCALE, GetPartsInfo(partsName, parentName), partsName, new Vector3(x, y, z));
		}

		///<summary>
		///(ja)拡縮の x, y を設定する（z はそのまま）
		///</summary>
		public void SetScale(float x, float y)
		{
			SetScale(x, y, GetScale().z);
		}

		public Vector3 GetScale()
		{
			return f_scale;
		}

		public Vector3 GetScale(string partsName, string parentName = null)
		{
			return GetValue(MOVE_SCALE, GetPartsInfo(partsName, parentName));
		}

		public void MoveScale(float x, float y, float z, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0)
		{
			StartMove(MOVE_SCALE, null, new Vector3[] { new Vector3(x, y, z) }, time, mode, delay, false);
		}

		public void MoveScale(float x, float y, float z, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			if (partsInfo != null || IsWhole(partsName, partsInfo))
			{
				StartMove(MOVE_SCALE, partsInfo, new Vector3[] { new Vector3(x, y, z) }, time, mode, delay, false);
			}
		}

		public bool IsScaleMoving()
		{
			return IsMoving(MOVE_SCALE, null);
		}

		public bool IsScaleMoving(string partsName, string parentName = null)
		{
			return IsMoving(MOVE_SCALE, GetPartsInfo(partsName, parentName));
		}

		public void CancelMoveScale()
		{
			CancelMove(MOVE_SCALE, null);
		}

		public void CancelMoveScale(string partsName, string parentName = null)
		{
			CancelMove(MOVE_SCALE, GetPartsInfo(partsName, parentName));
		}

		#endregion

		#region 動き

		///<summary>
		///(ja)値（位置・回転・拡縮・アルファ）を設定する
		///</summary>
		private void SetValue(int kind, PartsInfo partsInfo, string partsName, Vector3 value)
		{
			// StartMove and UpdateMove pass a null partsName, and IsWhole(null, null) is true, so
			// their writes to the whole object always go through.
			if (partsInfo == null)
			{
				if (!IsWhole(partsName, partsInfo))
				{
					return;
				}
				switch (kind)
				{
				case MOVE_POSITION:
					f_position = value;
					break;
				case MOVE_ROTATION:
					f_rotation = value;
					break;
				case MOVE_SCALE:
					f_scale = value;
					break;
				case MOVE_ALPHA:
					// Whole alpha goes through the virtual SetAlpha, so subclass overrides see it.
					// It returns before ApplyTransform, since alpha is not part of the transform.
					SetAlpha(value.x);
					return;
				}
				ApplyTransform();
				return;
			}
			Transform partsTransform = partsInfo.gameObject.transform;
			switch (kind)
			{
			case MOVE_POSITION:
				// The part's offset is added here and taken off in GetValue, so moves work in
				// offset-free coordinates.
				partsTransform.localPosition = value + partsInfo.positionOffset;
				break;
			case MOVE_ROTATION:
				partsTransform.localEulerAngles = value;
				break;
			case MOVE_SCALE:
				partsTransform.localScale = value;
				break;
			case MOVE_ALPHA:
				partsInfo.color.a = value.x;
				ReflectColor(partsInfo);
				break;
			}
		}

		private Vector3 GetValue(int kind, PartsInfo partsInfo)
		{
			if (partsInfo == null)
			{
				switch (kind)
				{
				case MOVE_POSITION:
					return f_position;
				case MOVE_ROTATION:
					return f_rotation;
				case MOVE_SCALE:
					return f_scale;
				}
				// Alpha is returned in x with y and z at zero, the same packing the MOVE_ALPHA
				// points use.
				return new Vector3(f_color.a, 0.0f, 0.0f);
			}
			Transform partsTransform = partsInfo.gameObject.transform;
			switch (kind)
			{
			case MOVE_POSITION:
				return partsTransform.localPosition - partsInfo.positionOffset;
			case MOVE_ROTATION:
				// Unity returns localEulerAngles in 0 to 360, so a part set to -30 reads back as
				// 330, and a later move starts from there.
				return partsTransform.localEulerAngles;
			case MOVE_SCALE:
				return partsTransform.localScale;
			}
			return new Vector3(partsInfo.color.a, 0.0f, 0.0f);
		}

		///<summary>
		///(ja)全体の位置・回転・拡縮を Transform に反映する
		///</summary>
		private void ApplyTransform()
		{
			// All three are rewritten on each call, so a direct change to this Transform is lost
			// at the next set, move step or corrected late update.
			transform.localPosition = f_position + f_positionOffset + GetCorrection();
			transform.localEulerAngles = f_rotation;
			transform.localScale = f_scale;
		}

		private void StartMove(int kind, PartsInfo partsInfo, Vector3[] points, int time, Mathf.InterpolationMode mode, int delay, bool orientToPath)
		{
			// Cancelling comes first so there is one move per kind and target. It also runs when
			// the new points are null or empty, so such a call just stops the current move.
			CancelMove(kind, partsInfo);
			if (points == null || points.Length == 0)
			{
				return;
			}
			// With no time and no delay, the last point is applied at once and no move is queued.
			if (time <= 0 && delay <= 0)
			{
				SetValue(kind, partsInfo, null, points[points.Length - 1]);
				return;
			}
			MoveInfo moveInfo = new MoveInfo();
			moveInfo.kind = kind;
			moveInfo.partsInfo = partsInfo;
			// Cloned so later edits to the caller's array do not change the path.
			moveInfo.points = (Vector3[])points.Clone();
			moveInfo.time = time;
			moveInfo.delay = delay;
			moveInfo.mode = mode;
			moveInfo.orientToPath = orientToPath;
			f_moveInfos.Add(moveInfo);
		}

		private bool IsMoving(int kind, PartsInfo partsInfo)
		{
			foreach (MoveInfo moveInfo in f_moveInfos)
			{
				// Targets compare by reference, with null meaning the whole object, so a name that
				// matches no part asks about the whole object.
				if (moveInfo.kind == kind && moveInfo.partsInfo == partsInfo)
				{
					return true;
				}
			}
			return false;
		}

		private void CancelMove(int kind, PartsInfo partsInfo)
		{
			// The value stays wherever the last step left it.
			f_moveInfos.RemoveAll(move => move.kind == kind && move.partsInfo == partsInfo);
		}

		///<summary>
		///(ja)動きを1フレーム進める
		///</summary>
		private void UpdateMove()
		{
			if (f_moveInfos.Count == 0)
			{
				return;
			}
			// Iterates a copy because finished moves are removed from f_moveInfos inside the loop.
			foreach (MoveInfo moveInfo in f_moveInfos.ToArray())
			{
				if (moveInfo.delay > 0)
				{
					moveInfo.delay--;
					// The frame on which delay reaches 0 is still skipped when time is positive.
					// Example: delay 2 with time 3 waits two frames, then steps at rates 1/3, 2/3
					// and 1 on frames 3 to 5. Delay 2 with time 0 takes its single step at rate 1
					// on frame 2.
					if (moveInfo.delay > 0 || moveInfo.time > 0)
					{
						continue;
					}
				}
				if (moveInfo.elapsedTime == 0)
				{
					moveInfo.from = GetValue(moveInfo.kind, moveInfo.partsInfo);
				}
				moveInfo.elapsedTime++;
				// A time of 0 or below gives rate 1, so the move takes one step and ends.
				float rate = (moveInfo.time > 0) ? (float)moveInfo.elapsedTime / moveInfo.time : 1.0f;
				// The linear rate is reshaped by Mathf.Interpolate for the move's mode before it
				// picks a point on the path.
				Vector3 value = GetPathValue(moveInfo, Mathf.Interpolate(moveInfo.mode, rate));
				if (moveInfo.orientToPath && moveInfo.kind == MOVE_POSITION)
				{
					// Direction runs from the value still in place to the new one, and only x and
					// y count. Example: a step of (1, 1) sets rotation to (0, 0, 45). A step with
					// no x or y change keeps the last angle.
					Vector3 direction = value - GetValue(MOVE_POSITION, moveInfo.partsInfo);
					if (direction.x != 0.0f || direction.y != 0.0f)
					{
						SetValue(MOVE_ROTATION, moveInfo.partsInfo, null, new Vector3(0.0f, 0.0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg));
					}
				}
				SetValue(moveInfo.kind, moveInfo.partsInfo, null, value);
				// A move ends on the step where elapsedTime reaches time, after that step's value
				// has been written.
				if (moveInfo.elapsedTime >= moveInfo.time)
				{
					f_moveInfos.Remove(moveInfo);
				}
			}
		}

		///<summary>
		///(ja)動き始めから通る点を順にたどった、進み具合 rate の値
		///</summary>
		private static Vector3 GetPathValue(MoveInfo moveInfo, float rate)
		{
			int count = moveInfo.points.Length;
			// The rate range is cut into one equal slice per point. Slice i runs from the previous
			// point to point i, and the first slice starts from from.
			float position = rate * count;
			int index = (int)position;
			if (index >= count)
			{
				// Rates of 1 or more return the last point exactly.
				return moveInfo.points[count - 1];
			}
			// The cast truncates toward zero, so index drops below 0 only when position is -1 or
			// less. For any negative position, index 0 with a negative fraction extends the line
			// back past from.
			if (index < 0)
			{
				index = 0;
			}
			Vector3 start = (index == 0) ? moveInfo.from : moveInfo.points[index - 1];
			// Example: from (0, 0, 0) with points (10, 0, 0) and (10, 10, 0) at rate 0.75 gives
			// position 1.5, index 1, start (10, 0, 0) and result (10, 5, 0).
			return start + (moveInfo.points[index] - start) * (position - index);
		}

		#endregion
	}
}
