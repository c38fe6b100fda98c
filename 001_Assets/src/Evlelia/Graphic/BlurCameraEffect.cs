/*
 * Blurs the camera image by first downsampling it, then running a vertical and a horizontal blur
 * pass per iteration. The passes alternate between pooled temporary textures.
 */
using UnityEngine;
using System;

namespace Evlelia
{
	[ExecuteInEditMode]
	public class BlurCameraEffect : BaseCameraEffect 
	{

		/// <summary>
		/// シェーダー名.
		/// </summary>
		private const string	SHADER_NAME = "Custom/ImageEffect/Blur";
		private int				f_propertyIDParameter;

		[SerializeField]
		[Range(0.0f, 10.0f)]
		public float blurSize = 0.0f;
		[Range(0, 4)]
		public int blurIterations = 1;
		public BaseCameraEffect.Resolution resolution = BaseCameraEffect.Resolution.Full;

		/// <summary>
		/// シェーダーを取得する.
		/// </summary>
		override protected Shader GetShader() 
		{
			return Shader.Find(SHADER_NAME);
		}

		/// <summary>
		/// マテリアルを生成する.
		/// </summary>
		override protected void Awake()
		{
			base.Awake();

			f_propertyIDParameter = Shader.PropertyToID("_Parameter");
		}

		/// <summary>
		/// 特殊なマテリアルの管理.
		/// </summary>
		override protected void UpdateMaterial()
		{
		}
		
		/// <summary>
		/// カメラのポストエフェクト.
		/// OnRenderを使用する場合はリソースを破棄しないこと.
		/// </summary>
		override protected void OnRenderImage(RenderTexture source, RenderTexture destination) 
		{
			if (CheckResources()) 
			{
				// Full resolution with no iterations would only copy the image, so it is copied
				// directly. At Half or Quarter with zero iterations, the image is still
				// downsampled and stretched back.
				if(resolution == BaseCameraEffect.Resolution.Full && blurIterations == 0)
				{
					Graphics.Blit(source, destination);
					return;
				}

				// p is the scale factor: Half gives p = 0.5, and a 1920x1080 source becomes
				// 960x540.
				float p = 1.0f / (1.0f * (1 << (int)resolution));
				int width = source.width >> (int)resolution;
				int height = source.height >> (int)resolution;
				// Bilinear filtering on the source smooths the downsample in pass 0.
				source.filterMode = FilterMode.Bilinear;

				RenderTexture sourceTemp = CreateTemporaryTexture (width, height, 0, source.format);
				sourceTemp.filterMode = FilterMode.Bilinear;
				Graphics.Blit(source, sourceTemp, f_material, 0);

				for (int i = 0; i < blurIterations; i++)
				{
					// Each iteration widens the spread by one: blurSize 4 at Half gives 2 on the
					// first iteration and 3 on the second.
					float weight = i * 1.0f;

					// 垂直方向にブラー.
					f_material.SetFloat(f_propertyIDParameter, blurSize * p + weight);
					RenderTexture texture = CreateTemporaryTexture(width, height, 0, source.format);
					texture.filterMode = FilterMode.Bilinear;
					Graphics.Blit(sourceTemp, texture, f_material, 1);
					// The previous texture is released as soon as it has been read, so no more
					// than two temporaries are held at once.
					ReleaseTemporaryTexture(sourceTemp);
					sourceTemp = texture;

					// 平行方向にブラー.
					texture = CreateTemporaryTexture(width, height, 0, source.format);
					texture.filterMode = FilterMode.Bilinear;
					Graphics.Blit(sourceTemp, texture, f_material, 2);
					ReleaseTemporaryTexture(sourceTemp);
					sourceTemp = texture;
				}

				Graphics.Blit(sourceTemp, destination);
				// Releases the last temporary after its final copy, so none stays checked out of
				// the pool.
				ReleaseTemporaryTexture(sourceTemp);
			}
			else
			{
				Graphics.Blit(source, destination);
			}
		}
	}
}
