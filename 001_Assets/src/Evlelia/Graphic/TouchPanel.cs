/*
 * Reads Unity's touches at most once per frame, on the first query of that frame, and keeps a
 * status, a screen point and the previous frame's point for each slot. Every public getter calls
 * UpdateStatus first, so callers need no per-frame update. Ended, Canceled and Out turn back to
 * None on the next read unless a touch reports again, and a tracked touch that leaves the screen
 * becomes Out. Points can be mapped into the menu camera's world space, and the first two slots
 * give a pinch test and distance.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)タッチパネル：タッチの状態をフレームごとに読み、番号ごとの状態と位置を返す
	///</summary>
	public class TouchPanel
	{
		///<summary>(ja)タッチの状態</summary>
		public enum TouchStatus
		{
			None,			// (ja)触れていない
			Began,			// (ja)触れた
			Moved,			// (ja)動いた
			Stationary,		// (ja)止まっている
			Ended,			// (ja)離した
			Canceled,		// (ja)取り消された
			Out,			// (ja)画面の外に出た
		}

		///<summary>(ja)タッチの番号</summary>
		public enum TouchNo
		{
			NUMBER_1,
		}

		private const int TOUCH_MAX = 5;		// (ja)扱うタッチの最大数

		/// <summary>
		/// Only slots below this count are answered, though all five are still read.
		/// </summary>
		private int f_touchMax = TOUCH_MAX;										// (ja)扱うタッチの数
		/// <summary>
		/// Starting at -1 makes the first query always read.
		/// </summary>
		private int f_updatedFrame = -1;										// (ja)状態を読んだフレーム
		private TouchStatus[] f_touchStatuses = new TouchStatus[TOUCH_MAX];		// (ja)状態
		private Vector2[] f_touchPoints = new Vector2[TOUCH_MAX];				// (ja)画面の位置
		private Vector2[] f_lastTouchPoints = new Vector2[TOUCH_MAX];			// (ja)前のフレームの画面の位置

		///<summary>
		///(ja)扱うタッチの数を設定する
		///</summary>
		public void SetTouchMax(int touchMax)
		{
			// The count is kept between 1 and 5; 0 gives 1 and 8 gives 5.
			f_touchMax = Mathf.Clamp(touchMax, 1, TOUCH_MAX);
		}

		public TouchStatus GetTouchStatus(int touchNo = 0)
		{
			UpdateStatus();
			// A slot out of range reports None rather than throwing.
			return IsValid(touchNo) ? f_touchStatuses[touchNo] : TouchStatus.None;
		}

		public TouchStatus GetTouchStatus(TouchNo touchNo)
		{
			return GetTouchStatus((int)touchNo);
		}

		///<summary>
		///(ja)タッチの画面の位置（ピクセル）
		///</summary>
		public Vector2 GetTouchPoint(int touchNo)
		{
			UpdateStatus();
			return IsValid(touchNo) ? f_touchPoints[touchNo] : Vector2.zero;
		}

		///<summary>
		///(ja)タッチのメニューの座標での位置
		///</summary>
		public Vector3 GetTouchPosition(int touchNo)
		{
			return ToWorldPosition(GetTouchPoint(touchNo));
		}

		public Vector3 GetTouchPosition(TouchNo touchNo)
		{
			return GetTouchPosition((int)touchNo);
		}

		///<summary>
		///(ja)前のフレームのタッチのメニューの座標での位置
		///</summary>
		public Vector3 GetLastTouchPosition(int touchNo)
		{
			UpdateStatus();
			// For a slot out of range, this is the screen origin mapped through the menu camera,
			// which is not necessarily zero.
			return ToWorldPosition(IsValid(touchNo) ? f_lastTouchPoints[touchNo] : Vector2.zero);
		}

		///<summary>
		///(ja)2本の指で触れているか
		///</summary>
		public bool IsPinching()
		{
			UpdateStatus();
			// Only the first two slots count, and both must be Began, Moved or Stationary;
			// SetTouchMax(1) turns pinching off.
			return f_touchMax >= 2 && IsTouching(0) && IsTouching(1);
		}

		///<summary>
		///(ja)2本の指の間の距離（ピクセル、触れていなければ 0）
		///</summary>
		public float GetPinchDistance()
		{
			if (!IsPinching())
			{
				return 0.0f;
			}
			// The distance is in screen pixels; points (100,200) and (400,600) give 500.
			return (f_touchPoints[0] - f_touchPoints[1]).magnitude;
		}

		private bool IsValid(int touchNo)
		{
			return touchNo >= 0 && touchNo < f_touchMax;
		}

		private bool IsTouching(int touchNo)
		{
			TouchStatus status = f_touchStatuses[touchNo];
			return status == TouchStatus.Began || status == TouchStatus.Moved || status == TouchStatus.Stationary;
		}

		private static Vector3 ToWorldPosition(Vector2 point)
		{
			UnityEngine.Camera menuCamera = Graphic.GetInstance().GetMenuCamera();
			if (menuCamera == null)
			{
				// Without a menu camera the pixel point is returned unchanged.
				return new Vector3(point.x, point.y, 0.0f);
			}
			Vector3 position = menuCamera.ScreenToWorldPoint(new Vector3(point.x, point.y, 0.0f));
			// Z is zeroed so positions compare in X and Y only, whatever the camera's depth.
			position.z = 0.0f;
			return position;
		}

		///<summary>
		///(ja)このフレームのタッチの状態を読む（1フレームに1回）
		///</summary>
		private void UpdateStatus()
		{
			// Time.frameCount limits reads to one per frame, so the last point stays exactly one
			// frame old however many getters run.
			if (f_updatedFrame == Time.frameCount)
			{
				return;
			}
			f_updatedFrame = Time.frameCount;
			for (int i = 0; i < TOUCH_MAX; i++)
			{
				// The previous point is saved before a new touch overwrites it; slots with no
				// touch keep their old point.
				f_lastTouchPoints[i] = f_touchPoints[i];
				TouchStatus lastStatus = f_touchStatuses[i];
				// (ja)指が離れていれば（このフレームに触れていない）なし：前に見た状態を残さない
				f_touchStatuses[i] = (i >= UnityEngine.Input.touchCount || lastStatus == TouchStatus.Ended || lastStatus == TouchStatus.Canceled || lastStatus == TouchStatus.Out) ? TouchStatus.None : lastStatus;
			}

			// Touches past the fifth are ignored.
			for (int i = 0; i < UnityEngine.Input.touchCount && i < TOUCH_MAX; i++)
			{
				Touch touch = UnityEngine.Input.GetTouch(i);
				SetStatus(i, ToStatus(touch.phase), touch.position);
			}
		}

		private void SetStatus(int touchNo, TouchStatus status, Vector2 point)
		{
			// The screen edge counts as inside; on a screen 1080 wide, x = 1080 is inside and 1081
			// is not.
			bool inside = point.x >= 0.0f && point.y >= 0.0f && point.x <= Screen.width && point.y <= Screen.height;
			// The check uses the status left by the aging pass above, so Out is set only for a
			// slot still tracking a touch, and a slot aged to None takes the raw phase.
			if (!inside && status != TouchStatus.None && f_touchStatuses[touchNo] != TouchStatus.None)
			{
				status = TouchStatus.Out;
			}
			f_touchStatuses[touchNo] = status;
			f_touchPoints[touchNo] = point;
		}

		private static TouchStatus ToStatus(TouchPhase phase)
		{
			switch (phase)
			{
			case TouchPhase.Began:
				return TouchStatus.Began;
			case TouchPhase.Moved:
				return TouchStatus.Moved;
			case TouchPhase.Stationary:
				return TouchStatus.Stationary;
			case TouchPhase.Ended:
				return TouchStatus.Ended;
			case TouchPhase.Canceled:
				return TouchStatus.Canceled;
			}
			// Any other phase maps to None.
			return TouchStatus.None;
		}
	}
}
