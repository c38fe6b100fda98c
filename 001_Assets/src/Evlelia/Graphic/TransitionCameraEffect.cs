/*
 * Drives a mask-based transition shader on the camera image. Before each rendered frame, the size
 * field is sent as _Alpha and the mask texture as _Mask.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// フェードとは違い、マスク画像を使用して、トランジション効果を行う. 
	/// </summary>
	[ExecuteInEditMode]
	public class TransitionCameraEffect : BaseCameraEffect
	{	
		/// <summary>
		/// シェーダー名.
		/// </summary>
		private const string	SHADER_NAME = "Custom/ImageEffect/Transition";
	
		[SerializeField]
		[Range(0.0f, 1.0f)]
		public float		size;
		public Texture 		maskTexture;

		private int f_propertyIDSize;
		private int f_propertyIDTexture;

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
			
			// The size field goes to the shader's _Alpha property, not to one named for size.
			f_propertyIDSize = Shader.PropertyToID("_Alpha");
			f_propertyIDTexture = Shader.PropertyToID("_Mask");
		}
		
		/// <summary>
		/// 特殊なマテリアルの管理.
		/// </summary>
		override protected void UpdateMaterial()
		{
			if(f_material != null)
			{
				f_material.SetFloat(f_propertyIDSize, size);
				// A null maskTexture leaves whatever mask the material already holds instead of
				// clearing it.
				if(maskTexture != null)
				{
					f_material.SetTexture(f_propertyIDTexture, maskTexture);
				}
			}
		}
	}
}
