/*
 * Applies a mosaic shader to the camera image, copying the size field into the material's _Size
 * property before each rendered frame. The base class handles material setup and the fallback
 * copy.
 */
using UnityEngine;

namespace Evlelia
{
	[ExecuteInEditMode]
	public class MosaicCameraEffect : BaseCameraEffect
	{	
		/// <summary>
		/// シェーダー名.
		/// </summary>
		private const string	SHADER_NAME = "Custom/ImageEffect/Mosaic";
	
		[Range(0.0f, 100.0f)]
		[SerializeField]
		public float size;

		private int f_propertyIDSize;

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

			f_propertyIDSize = Shader.PropertyToID("_Size");
		}
		
		/// <summary>
		/// 特殊なマテリアルの管理.
		/// </summary>
		override protected void UpdateMaterial()
		{
			// Skipped when the shader was missing or unsupported.
			if(f_material != null)
			{
				f_material.SetFloat(f_propertyIDSize, size);
			}
		}
	}
}
