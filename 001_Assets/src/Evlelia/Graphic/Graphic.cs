/*
 * Keeps one lazily created instance that builds sprites and cameras as new GameObjects carrying
 * the requested GraphicObject component. Each object is parented under an optional task and owned
 * by that task, or by the running task when there is none. Menu sprites are put on layer 15 with
 * their children. GetMenuCamera picks from the cameras reported through OnCameraAdded and
 * OnCameraRemoved. Removal calls the object's own Exit.
 */
using System;
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)グラフィック：スプライトとカメラを作り（親のタスクの下の GameObject として）、消し、カメラを持つ
	///</summary>
	public class Graphic
	{
		public const int MENU_RENDER_TARGET = 15;		// (ja)メニューの描画先（メニューのカメラが描画するレイヤー：ゲームが 32768 で触れたものを探すレイヤー）

		private static Graphic f_instance;				// (ja)インスタンス

		private List<Camera> f_cameras = new List<Camera>();	// (ja)カメラ

		public static Graphic GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Graphic();
			}
			return f_instance;
		}

		///<summary>
		///(ja)スプライトを作る（type は Sprite の派生、parent はスプライトの親で持ち主になるタスク. 無ければ作ったタスクが持ち主）
		///</summary>
		public Sprite AddSprite(Type type, Task parent = null)
		{
			return AddGraphicObject(type, parent) as Sprite;
		}

		///<summary>
		///(ja)メニュースプライトを作る（メニューの描画先に描く）
		///</summary>
		public MenuSprite AddMenuSprite(Type type, Task parent = null)
		{
			MenuSprite menuSprite = AddGraphicObject(type, parent) as MenuSprite;
			if (menuSprite != null)
			{
				menuSprite.SetRenderTarget(MENU_RENDER_TARGET, true);
			}
			return menuSprite;
		}

		public void RemoveSprite(Sprite sprite)
		{
			RemoveGraphicObject(sprite);
		}

		public void RemoveMenuSprite(MenuSprite menuSprite)
		{
			RemoveGraphicObject(menuSprite);
		}

		///<summary>
		///(ja)カメラを作る
		///</summary>
		public Camera AddCamera(Task parent = null)
		{
			return AddGraphicObject(typeof(Camera), parent) as Camera;
		}

		///<summary>
		///(ja)メニューを描画するカメラ（深度の一番大きいもの）の Unity のカメラ
		///</summary>
		public UnityEngine.Camera GetMenuCamera()
		{
			Camera menuCamera = null;
			foreach (Camera camera in f_cameras)
			{
				if (camera == null)
				{
					continue;
				}
				UnityEngine.Camera cameraOfUnityEngine = camera.GetCameraOfUnityEngine();
				// A camera qualifies when bit 15 of its culling mask is set. Among the cameras
				// that qualify, the one with the greatest depth wins, and on equal depth the one
				// listed first stays.
				if ((cameraOfUnityEngine.cullingMask & (1 << MENU_RENDER_TARGET)) != 0 && (menuCamera == null || cameraOfUnityEngine.depth > menuCamera.GetDepth()))
				{
					menuCamera = camera;
				}
			}
			return (menuCamera != null) ? menuCamera.GetCameraOfUnityEngine() : null;
		}

		///<summary>
		///(ja)カメラが作られた時に呼ばれる
		///</summary>
		public void OnCameraAdded(Camera camera)
		{
			// Duplicates are skipped, so each camera appears once and a single Remove takes it
			// out.
			if (!f_cameras.Contains(camera))
			{
				f_cameras.Add(camera);
			}
		}

		///<summary>
		///(ja)カメラが消える時に呼ばれる
		///</summary>
		public void OnCameraRemoved(Camera camera)
		{
			f_cameras.Remove(camera);
		}

		private GraphicObject AddGraphicObject(Type type, Task parent)
		{
			UnityEngine.GameObject graphicGameObject = new UnityEngine.GameObject(type.Name);
			if (parent != null)
			{
				// With worldPositionStays false, the new object's local position, rotation and
				// scale stay at their defaults relative to the parent.
				graphicGameObject.transform.SetParent(parent.transform, false);
			}
			GraphicObject graphicObject = graphicGameObject.AddComponent(type) as GraphicObject;
			// When the added component is not a GraphicObject, its GameObject is destroyed and
			// null is returned.
			if (graphicObject == null)
			{
				UnityEngine.Object.Destroy(graphicGameObject);
				return null;
			}
			// (ja)親なしで作ったものは、作ったタスク（更新中のタスク）が持ち主で、その終了と共に終わる
			graphicObject.SetOwner((parent != null) ? parent : Task.GetRunningTask());
			return graphicObject;
		}

		private void RemoveGraphicObject(GraphicObject graphicObject)
		{
			// Null and already exited objects are ignored, so a second removal does nothing.
			if (graphicObject != null && !graphicObject.IsExited())
			{
				graphicObject.Exit();
			}
		}
	}
}
