// Stand-in for UnityEngine.Camera (Unity's, not Evlelia.Camera): nothing is drawn, the settings are kept, and the point conversions compute from the transform, the viewport rect, Screen's size and the projection (orthographic or perspective).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The camera looks along its transform's forward (+z when not rotated). Viewport (0..1) and screen (pixels)
	/// points carry in z the distance from the camera, as in Unity.
	/// </summary>
	public class Camera : Behaviour
	{
		private static List<Camera> f_cameras = new List<Camera>();

		private bool f_orthographic = false;
		private float f_orthographicSize = 5.0f;
		private float f_fieldOfView = 60.0f;
		private float f_nearClipPlane = 0.3f;
		private float f_farClipPlane = 1000.0f;
		private float f_depth = 0.0f;
		private Rect f_rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		private int f_cullingMask = -1;
		private CameraClearFlags f_clearFlags = CameraClearFlags.Skybox;
		private Color f_backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0.0f);
		private RenderTexture f_targetTexture;

		public Camera()
		{
			f_cameras.Add(this);
		}

		/// <summary>
		/// The first enabled camera of an active object tagged "MainCamera".
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera[] cameras = f_cameras.ToArray();
				for (int i = 0; i < cameras.Length; i++)
				{
					if (cameras[i].f_isDestroyed)
					{
						f_cameras.Remove(cameras[i]);
					}
					else if (cameras[i].isActiveAndEnabled && cameras[i].gameObject.tag == "MainCamera")
					{
						return cameras[i];
					}
				}
				return null;
			}
		}

		public bool orthographic
		{
			get { return f_orthographic; }
			set { f_orthographic = value; }
		}

		public float orthographicSize
		{
			get { return f_orthographicSize; }
			set { f_orthographicSize = value; }
		}

		public float fieldOfView
		{
			get { return f_fieldOfView; }
			set { f_fieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return f_nearClipPlane; }
			set { f_nearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return f_farClipPlane; }
			set { f_farClipPlane = value; }
		}

		public float depth
		{
			get { return f_depth; }
			set { f_depth = value; }
		}

		/// <summary>
		/// The part of the screen drawn into, normalized (0..1).
		/// </summary>
		public Rect rect
		{
			get { return f_rect; }
			set { f_rect = value; }
		}

		/// <summary>
		/// The part of the screen (or of the target texture) drawn into, in pixels.
		/// </summary>
		public Rect pixelRect
		{
			get
			{
				float width = (f_targetTexture != null) ? f_targetTexture.width : Screen.width;
				float height = (f_targetTexture != null) ? f_targetTexture.height : Screen.height;
				return new Rect(f_rect.x * width, f_rect.y * height, f_rect.width * width, f_rect.height * height);
			}
		}

		public int pixelWidth
		{
			get { return (int)pixelRect.width; }
		}

		public int pixelHeight
		{
			get { return (int)pixelRect.height; }
		}

		public float aspect
		{
			get
			{
				Rect pixels = pixelRect;
				return (pixels.height > 0.0f) ? pixels.width / pixels.height : 1.0f;
			}
		}

		public int cullingMask
		{
			get { return f_cullingMask; }
			set { f_cullingMask = value; }
		}

		public CameraClearFlags clearFlags
		{
			get { return f_clearFlags; }
			set { f_clearFlags = value; }
		}

		public Color backgroundColor
		{
			get { return f_backgroundColor; }
			set { f_backgroundColor = value; }
		}

		public RenderTexture targetTexture
		{
			get { return f_targetTexture; }
			set { f_targetTexture = value; }
		}

		//----- conversions -----

		/// <summary>
		/// Half the view's height at the distance z from the camera.
		/// </summary>
		private float GetHalfHeight(float z)
		{
			if (f_orthographic)
			{
				return f_orthographicSize;
			}
			return z * (float)Math.Tan(f_fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = GetHalfHeight(position.z);
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2.0f * halfWidth, (position.y - 0.5f) * 2.0f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = GetHalfHeight(local.z);
			float halfWidth = halfHeight * aspect;
			float x = (halfWidth != 0.0f) ? local.x / (2.0f * halfWidth) + 0.5f : 0.5f;
			float y = (halfHeight != 0.0f) ? local.y / (2.0f * halfHeight) + 0.5f : 0.5f;
			return new Vector3(x, y, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			float x = (pixels.width != 0.0f) ? (position.x - pixels.x) / pixels.width : 0.0f;
			float y = (pixels.height != 0.0f) ? (position.y - pixels.y) / pixels.height : 0.0f;
			return new Vector3(x, y, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		/// <summary>
		/// A ray from the near plane through the screen point (x, y), along the view.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 viewport = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, f_nearClipPlane));
			if (f_orthographic)
			{
				return new Ray(near, transform.rotation * Vector3.forward);
			}
			return new Ray(transform.position, near - transform.position);
		}
	}
}
