/*
 * Drives a raster-scroll shader on the camera image, pushing color, frequency, power, speed and
 * angle into the material before each rendered frame.
 */
using UnityEngine;

namespace Evlelia
{
	[ExecuteInEditMode]
	public class RasterScrollCameraEffect : BaseCameraEffect
	{	
		/// <summary>
		/// シェーダー名.
		/// </summary>
		private const string	SHADER_NAME = "Custom/ImageEffect/RasterScroll";
	
		[Range(0.0f, 100.0f)]
		public float		frequency = 0.0f;
		[Range(0.0f, 1.0f)]
		public float		power = 0.0f;
		[Range(0.0f, 100.0f)]
		public float		speed = 0.0f;
		[Range(0.0f, 360.0f)]
		public float		angle = 0.0f;
		[SerializeField]
		public Color		color = Color.white;

		private int			f_propertyIDColor;
		private int			f_propertyIDFreq;
		private int			f_propertyIDPower;
		private int			f_propertyIDSpeed;
		private int			f_propertyIDAngle;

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
		
			// Property IDs are looked up once here, so UpdateMaterial can set values by integer ID
			// each frame.
			f_propertyIDColor = Shader.PropertyToID("_Color");
			f_propertyIDFreq = Shader.PropertyToID("_Frequency");
			f_propertyIDPower = Shader.PropertyToID("_Power");
			f_propertyIDSpeed = Shader.PropertyToID("_Speed");
			f_propertyIDAngle = Shader.PropertyToID("_Angle");
		}
		
		/// <summary>
		/// 特殊なマテリアルの管理.
		/// </summary>
		override protected void UpdateMaterial()
		{
			// Skipped when no material exists, as when the shader is missing or unsupported.
			if(f_material != null)
			{
				f_material.SetColor(f_propertyIDColor, color);
				f_material.SetFloat(f_propertyIDFreq, frequency);
				f_material.SetFloat(f_propertyIDPower, power);
				f_material.SetFloat(f_propertyIDSpeed, speed);
				// The inspector angle is in degrees and is sent in radians: 90 becomes about
				// 1.5708 and 360 about 6.2832.
				f_material.SetFloat(f_propertyIDAngle, angle * Mathf.PI / 180.0f);
			}
		}
	}
}
