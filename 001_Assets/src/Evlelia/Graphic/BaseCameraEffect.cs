/*
 * Gives camera post-processing components a shared frame. Each subclass supplies a shader through
 * GetShader and pushes its own values in UpdateMaterial. Awake builds the material once. Every
 * OnRenderImage call runs CheckResources again, rebuilding the material if it was destroyed or its
 * shader changed, then blits the camera image through it. When the shader is unsupported, the
 * component disables itself and frames are copied unchanged.
 */
using System;
using UnityEngine;

namespace Evlelia
{
	[RequireComponent(typeof(Camera))]
	public abstract class BaseCameraEffect : MonoBehaviour 
	{
		///////////////////////////////////////////////////////////////////
		#region Private/Protected Field
	
		public enum Resolution
		{
			/// <summary>
			/// Subclasses use these values as bit shifts on the image size, so Full keeps it, Half
			/// divides it by 2 and Quarter by 4.
			/// </summary>
			Full = 0,
			Half = 1,
			Quarter = 2,
		}

		/// <summary>
		/// マテリアル
		/// </summary>
		protected Material f_material;

		#endregion
		//*****************************************************************
		#region Field

		/// <summary>
		/// サポートを確認する.
		/// </summary>
		protected bool f_supported = true;

		#endregion
		//*****************************************************************
		#region Private/Protected Function

		/// <summary>
		/// 特殊なマテリアルの管理.
		/// </summary>
		protected abstract void UpdateMaterial();

		/// <summary>
		/// シェーダーを取得する.
		/// </summary>
		protected abstract Shader GetShader();

		#endregion
		//*****************************************************************
		#region Monobehaviour

		/// <summary>
		/// 再生.
		/// </summary>
		protected virtual void Awake()
		{
			// シェーダーを取得.
			f_material = CheckShaderAndCreateMaterial(GetShader(), f_material);
		}

		/// <summary>
		/// 有効化.
		/// </summary>
		public virtual void OnEnable()
		{
			f_supported = true;
		}

		/// <summary>
		/// 無効化.
		/// </summary>
		public virtual void OnDisable()
		{
			if (f_material)
			{
				// Unity's null check reports a destroyed object as null, so CheckResources creates
				// a fresh material on the next rendered frame.
				UnityEngine.Object.DestroyImmediate(f_material);
			}
		}

		/// <summary>
		/// カメラのポストエフェクト.
		/// OnRenderを使用する場合はリソースを破棄しないこと.
		/// </summary>
		virtual protected void OnRenderImage(RenderTexture source, RenderTexture destination) 
		{
			if (CheckResources())
			{
				UpdateMaterial();
				// UpdateMaterial runs first so the subclass's current values are on the material
				// for this blit.
				Graphics.Blit(source, destination, f_material);	
			}
			else
			{
				Graphics.Blit(source, destination);
			}
		}

		#endregion
		//*****************************************************************
		#region Static Function

		/// <summary>
		/// シェーダービリティ.
		/// </summary>
		virtual protected Material CheckShaderAndCreateMaterial(Shader shader, Material material) 
		{
			if (shader == null)
			{
				enabled = false;
				return null;
			}

			// Reuses the existing material while its shader still matches, so a new Material is
			// not made every frame.
			if (shader.isSupported && material != null && material.shader == shader)
			{
				return material;
			}

			if (!shader.isSupported) 
			{
				NotSupported ();
				return null;
			}
			
			material = new Material (shader);
			// DontSave keeps this runtime material out of saved scenes, which matters for
			// subclasses that also run in edit mode.
			material.hideFlags = HideFlags.DontSave;

			if (material != null)
			{
				return material;
			}
			
			return null;
		}

		/// <summary>
		/// サポートされていない.
		/// </summary>
		virtual protected void NotSupported() 
		{
			enabled = false;
			f_supported = false;
		}

		/// <summary>
		/// サポートを確認する.
		/// </summary>
		virtual public bool IsSupported()
		{
			return f_supported;
		}

		/// <summary>
		/// リソースを確認する.
		/// </summary>
		virtual protected bool CheckResources () 
		{
			// Reset first, so only a NotSupported call during this check turns the result false.
			f_supported = true;

			f_material = CheckShaderAndCreateMaterial(GetShader(), f_material);

			return f_supported;
		}

		#endregion
		//*****************************************************************
		#region Support

		/// <summary>
		///  テンポラリのテクスチャを生成する.
		/// </summary>
		protected virtual RenderTexture CreateTemporaryTexture(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return RenderTexture.GetTemporary(width, height, depthBuffer, format);
		}
		
		/// <summary>
		/// テンポラリのテクスチャを破棄する.
		/// </summary>
		protected virtual void ReleaseTemporaryTexture(RenderTexture renderTexture)
		{
			RenderTexture.ReleaseTemporary(renderTexture);
		}
		#endregion
	}
}
