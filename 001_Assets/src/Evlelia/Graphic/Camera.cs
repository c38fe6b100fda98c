/*
 * Wraps a Unity camera for 2D drawing. OnAwake gets or adds the component, applies the default
 * orthographic setup and registers the camera with Graphic; OnDestroy unregisters it. The layers
 * to draw form a culling mask, which Raycast also uses to decide which colliders count. f_rect
 * keeps the visible area in virtual screen units.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)カメラ：Unity のカメラを持つ描画オブジェクト。描画するレイヤー（カリングマスク）、深度、表示範囲を設定する
	///</summary>
	public class Camera : GraphicObject
	{
		///<summary>(ja)描画の対象</summary>
		public enum TargetMode
		{
			Target2D,		// (ja)2D（正射影）
		}

		private const float DEFAULT_ORTHOGRAPHIC_SIZE = 320.0f;	// (ja)正射影の大きさ（画面の高さの半分）の既定値
		private const float DEFAULT_POSITION_Z = -1000.0f;		// (ja)カメラの Z 位置の既定値
		private const float DEFAULT_FAR_CLIP_PLANE = 2000.0f;	// (ja)描画する奥行き

		private UnityEngine.Camera f_camera;		// (ja)Unity のカメラ
		private Rect f_rect;						// (ja)表示範囲（仮想の画面の座標）

		public override void OnAwake()
		{
			base.OnAwake();
			f_camera = GetComponent<UnityEngine.Camera>();
			if (f_camera == null)
			{
				f_camera = gameObject.AddComponent<UnityEngine.Camera>();
			}
			SetDefaultSetting(TargetMode.Target2D, false);
			Graphic.GetInstance().OnCameraAdded(this);
		}

		public override void OnDestroy()
		{
			Graphic.GetInstance().OnCameraRemoved(this);
			base.OnDestroy();
		}

		///<summary>
		///(ja)既定の設定にする（2D なら正射影、audioListener なら音も聞く）
		///</summary>
		public void SetDefaultSetting(TargetMode targetMode, bool audioListener)
		{
			f_camera.orthographic = (targetMode == TargetMode.Target2D);
			f_camera.orthographicSize = DEFAULT_ORTHOGRAPHIC_SIZE;
			f_camera.nearClipPlane = -DEFAULT_FAR_CLIP_PLANE * 0.5f;	// (ja)正射影は位置より手前も写す：ステージのカメラは z 0 に置かれ、キャラクターは z < 0
			f_camera.farClipPlane = DEFAULT_FAR_CLIP_PLANE;
			// Clearing only depth lets cameras drawn earlier show through until SetBackGroundColor
			// switches to a solid colour.
			f_camera.clearFlags = CameraClearFlags.Depth;
			// All layers are drawn until ResetCullingMask and SetCullingMask narrow them.
			f_camera.cullingMask = ~0;
			// Height is twice the orthographic size and width follows the screen aspect, so a 1920
			// x 1080 screen gives 640 high by about 1137.8 wide.
			f_rect = new Rect(0.0f, 0.0f, DEFAULT_ORTHOGRAPHIC_SIZE * 2.0f * Screen.width / Screen.height, DEFAULT_ORTHOGRAPHIC_SIZE * 2.0f);
			SetPosition(0.0f, 0.0f, DEFAULT_POSITION_Z);
			if (audioListener)
			{
				EnableAudioListener();
			}
		}

		public UnityEngine.Camera GetCameraOfUnityEngine()
		{
			return f_camera;
		}

		#region 深度・範囲

		public void SetDepth(float depth)
		{
			f_camera.depth = depth;
		}

		public float GetDepth()
		{
			return f_camera.depth;
		}

		public void SetOrthographicSize(float orthographicSize)
		{
			f_camera.orthographicSize = orthographicSize;
		}

		public float GetOrthographicSize()
		{
			return f_camera.orthographicSize;
		}

		///<summary>
		///(ja)表示範囲を設定する（仮想の画面の座標）
		///</summary>
		public void SetRect(float x, float y, float width, float height)
		{
			f_rect = new Rect(x, y, width, height);
		}

		public Rect GetRect()
		{
			return f_rect;
		}

		#endregion

		#region 描画するもの

		///<summary>
		///(ja)描画するレイヤーを無くす
		///</summary>
		public void ResetCullingMask()
		{
			// Call before SetCullingMask to draw only the chosen layers.
			f_camera.cullingMask = 0;
		}

		///<summary>
		///(ja)描画するレイヤーを加える
		///</summary>
		public void SetCullingMask(int layer)
		{
			// Adds one bit: layer 8 adds the value 256.
			f_camera.cullingMask |= (1 << layer);
		}

		private bool IsCulled(int layer)
		{
			return (f_camera.cullingMask & (1 << layer)) == 0;
		}

		public void SetBackGroundColor(Color color)
		{
			f_camera.backgroundColor = color;
			f_camera.clearFlags = CameraClearFlags.SolidColor;
		}

		///<summary>
		///(ja)音を聞く（AudioListener を付ける）
		///</summary>
		public void EnableAudioListener()
		{
			if (GetComponent<AudioListener>() == null)
			{
				gameObject.AddComponent<AudioListener>();
			}
		}

		#endregion

		///<summary>
		///(ja)カメラから見て点 (x, y) にある、このカメラが描画するレイヤーのコライダーの GameObject（無ければ null）
		///</summary>
		public GameObject Raycast(float x, float y, float z)
		{
			// The ray starts at the camera's depth and runs along +Z as far as the far clip plane.
			Vector3 origin = new Vector3(x, y, transform.position.z);
			RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.forward, f_camera.farClipPlane);
			GameObject nearest = null;
			float nearestDistance = float.MaxValue;
			// RaycastAll returns hits in no order, so the nearest hit on a drawn layer is picked
			// by distance. No hit gives null.
			foreach (RaycastHit hit in hits)
			{
				GameObject hitObject = hit.collider.gameObject;
				if (!IsCulled(hitObject.layer) && hit.distance < nearestDistance)
				{
					nearest = hitObject;
					nearestDistance = hit.distance;
				}
			}
			return nearest;
		}
	}
}
