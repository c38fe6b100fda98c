/*
 * Fits a design-size screen onto the real screen through one camera. It remembers the visible area
 * in virtual units, its centre and the pixels per unit. Adjust sets the camera's viewport,
 * orthographic size and rect; CalcViewportSize recomputes the same values from the camera as it
 * stands. The centre is captured at either call, so the range getters follow camera moves only
 * after one of them runs again.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)画面：仮想の画面（設計の大きさ）を実際の画面に合わせ、見える範囲を計算する
	///</summary>
	public class Display
	{
		///<summary>(ja)画面の合わせ方</summary>
		public enum AdjustMode
		{
			RatioFixed,		// (ja)縦横比が設定の範囲（SystemConfig.displayRatioFixedMin～Max）なら画面いっぱいに広げ、外れた分は黒帯にする
			LetterBox,		// (ja)設計の縦横比のまま、余った分は黒帯にする
		}

		private static Display f_instance;	// (ja)インスタンス

		private float f_width;				// (ja)見える範囲の幅（仮想の画面の座標）
		private float f_height;				// (ja)見える範囲の高さ
		private Vector2 f_center;			// (ja)見える範囲の中心
		private float f_screenScale = 1.0f;	// (ja)仮想の画面の 1 が実際の画面の何ピクセルか

		public static Display GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Display();
			}
			return f_instance;
		}

		///<summary>
		///(ja)設計の大きさ（width × height）の画面をカメラで実際の画面に合わせる
		///</summary>
		public void Adjust(Camera camera, int width, int height)
		{
			float screenRatio = (float)Screen.width / Screen.height;
			float ratio = (float)width / height;
			SystemConfig systemConfig = camera.GetSystemConfig();
			if (systemConfig != null && systemConfig.displayAdjustMode == AdjustMode.RatioFixed)
			{
				// Only in RatioFixed mode does the screen's own ratio, clamped to the configured
				// range, replace the design ratio. Otherwise the design shape is kept.
				ratio = Mathf.Clamp(screenRatio, systemConfig.displayRatioFixedMin, systemConfig.displayRatioFixedMax);
			}

			// (ja)見える範囲：設計の大きさを縦横比に合わせて広げる
			if (ratio >= (float)width / height)
			{
				f_height = height;
				f_width = height * ratio;
			}
			else
			{
				f_width = width;
				f_height = width / ratio;
			}

			// (ja)カメラ：見える範囲を写し、縦横比の合わない分は黒帯にする
			Rect viewport = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
			// A screen wider than the chosen ratio gets side bars, and a taller one gets bars
			// above and below. For a 960 x 640 design kept at 1.5 on a 2400 x 1080 screen, the
			// viewport is 0.675 wide at x 0.1625, and the scale is 1080 / 640 = 1.6875.
			if (screenRatio > ratio)
			{
				viewport.width = ratio / screenRatio;
				viewport.x = (1.0f - viewport.width) * 0.5f;
			}
			else
			{
				viewport.height = screenRatio / ratio;
				viewport.y = (1.0f - viewport.height) * 0.5f;
			}
			camera.GetCameraOfUnityEngine().rect = viewport;
			camera.SetOrthographicSize(f_height * 0.5f);
			camera.SetRect(0.0f, 0.0f, f_width, f_height);
			f_screenScale = (Screen.height * viewport.height) / f_height;
			f_center = new Vector2(camera.GetPosition().x, camera.GetPosition().y);
		}

		///<summary>
		///(ja)カメラの今の設定から見える範囲を計算する
		///</summary>
		public void CalcViewportSize(Camera camera)
		{
			UnityEngine.Camera cameraOfUnityEngine = camera.GetCameraOfUnityEngine();
			Rect viewport = cameraOfUnityEngine.rect;
			f_height = camera.GetOrthographicSize() * 2.0f;
			// Width uses the viewport's pixel aspect, so it matches whatever rect the camera has.
			f_width = f_height * (Screen.width * viewport.width) / (Screen.height * viewport.height);
			f_screenScale = (Screen.height * viewport.height) / f_height;
			f_center = new Vector2(camera.GetPosition().x, camera.GetPosition().y);
		}

		public float GetHeight()
		{
			return f_height;
		}

		public float GetRangeLeft()
		{
			return f_center.x - f_width * 0.5f;
		}

		public float GetRangeRight()
		{
			return f_center.x + f_width * 0.5f;
		}

		public float GetRangeTop()
		{
			return f_center.y + f_height * 0.5f;
		}

		public float GetRangeBottom()
		{
			return f_center.y - f_height * 0.5f;
		}

		public float GetScreenScale()
		{
			return f_screenScale;
		}
	}
}
