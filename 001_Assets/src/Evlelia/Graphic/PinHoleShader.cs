/*
 * Caches pin-hole shader parameters and writes them to a material lazily. Each property setter
 * stores its value and raises a matching change flag. ReflectPropertyToMaterial writes only the
 * flagged values and clears their flags, while an enable, disable or color notice makes the next
 * call rewrite all six values. ReflectPropertyFromMaterial pulls values back from a material
 * without touching the flags, so reading never triggers a later write.
 */
using UnityEngine;

namespace Evlelia
{
	public class PinHoleShader : Object
	{
		/// <summary>
		/// プロパティ.
		/// </summary>
		protected const string			PIN_HOLE_PROPERTY_POSITION_X = "_HolePosX";
		/// <summary>
		/// These are the shader property names read and written; a material lacking one is skipped
		/// for that value.
		/// </summary>
		protected const string			PIN_HOLE_PROPERTY_POSITION_Y = "_HolePosY";
		protected const string			PIN_HOLE_PROPERTY_HOLE_SIZE = "_HoleSize";
		protected const string			PIN_HOLE_PROPERTY_BLUR_THICK = "_BlurThick";
		protected const string			PIN_HOLE_PROPERTY_MASK_TEXTURE = "_MaskTex";
		protected const string			PIN_HOLE_PROPERTY_MASK_SIZE = "_MaskSize";

		/// <summary>
		/// ステータス.
		/// </summary>
		private float f_positionX = 0.0f;
		private float f_positionY = 0.0f;
		private float f_size = 0.0f;
		private float f_blurThick = 0.0f;
		private Texture f_maskTexture = null;
		private float f_maskSize = 0.0f;
		
		// 更新フラグ.
		private bool f_changedPositionX = false;
		private bool f_changedPositionY = false;
		private bool f_changedSize = false;
		private bool f_changedBlurThick = false;
		private bool f_changedMaskTexture = false;
		private bool f_changedMaskSize = false;
		/// <summary>
		/// Set by OnEnable and OnDisable, and forces every value to be written on the next
		/// ReflectPropertyToMaterial call.
		/// </summary>
		private bool f_changedActivity = false;
		/// <summary>
		/// Set by ReflectColorToMaterial, with the same force-all effect as the activity flag.
		/// </summary>
		private bool f_changedColor = false;
		
		/// <summary>
		/// 無効化.
		/// </summary>
		override protected void OnDisable()
		{
			f_changedActivity = true;
		}
		
		/// <summary>
		/// 有効化.
		/// </summary>
		override protected void OnEnable()
		{
			f_changedActivity = true;
		}

		/// <summary>
		/// プロパティ.
		/// サイズ.
		/// </summary>
		public float size
		{
			get
			{
				return f_size;
			}
			set
			{
				f_size = value;
				// The flag, not a comparison with the old value, drives the write, so setting the
				// same value again still causes a write.
				f_changedSize = true;
			}
		} //サイズ.

		/// <summary>
		/// プロパティ.
		/// ブラーの太さ.
		/// </summary>
		public float blurThick
		{
			get
			{
				return f_blurThick;
			}
			set
			{
				f_blurThick = value;
				f_changedBlurThick = true;
			}
		}

		/// <summary>
		/// プロパティ.
		/// 座標X.
		/// </summary>
		public float positionX
		{
			get
			{
				return f_positionX;
			}
			set
			{
				f_positionX = value;
				f_changedPositionX = true;
			}	
		}
		
		/// <summary>
		/// プロパティ.
		/// 座標Y.
		/// </summary>
		public float positionY
		{
			get
			{
				return f_positionY;
			}
			set
			{
				f_positionY = value;
				f_changedPositionY = true;
			}	
		}

		/// <summary>
		/// プロパティ.
		/// マスクテクスチャ.
		/// </summary>
		public Texture maskTexture
		{
			get
			{
				return f_maskTexture;
			}
			set
			{
				f_maskTexture = value;
				f_changedMaskTexture = true;
			}
		}

		/// <summary>
		/// プロパティ.
		/// マスクテクスチャサイズ.
		/// </summary>
		public float maskSize
		{
			get
			{
				return f_maskSize;
			}
			set
			{
				f_maskSize = value;
				f_changedMaskSize = true;
			}
		}

		/// <summary>
		/// 色の設定の通知.
		/// </summary>
		public void ReflectColorToMaterial()
		{
			// Does not write a color itself; it only makes the next ReflectPropertyToMaterial call
			// rewrite every cached value.
			f_changedColor = true;
		}

		/// <summary>
		/// マテリアルからプロパティを反映する.
		/// </summary>
		public void ReflectPropertyFromMaterial(Material material)
		{
			// A null material leaves the cached values as they were.
			if (material != null)
			{
				// 位置.
				if (material.HasProperty(PIN_HOLE_PROPERTY_POSITION_X))
				{
					// Assigns the field directly instead of through the property, so no change
					// flag is raised and the value is not written back.
					f_positionX = material.GetFloat(PIN_HOLE_PROPERTY_POSITION_X);
				}

				if (material.HasProperty(PIN_HOLE_PROPERTY_POSITION_Y))
				{
					f_positionY = material.GetFloat(PIN_HOLE_PROPERTY_POSITION_Y);
				}

				// サイズ.
				if (material.HasProperty(PIN_HOLE_PROPERTY_HOLE_SIZE))
				{
					f_size = material.GetFloat(PIN_HOLE_PROPERTY_HOLE_SIZE);
				}

				// ブラーの太さ.
				if (material.HasProperty(PIN_HOLE_PROPERTY_BLUR_THICK))
				{
					f_blurThick = material.GetFloat(PIN_HOLE_PROPERTY_BLUR_THICK);
				}

				// マスクテクスチャ.
				if (material.HasProperty(PIN_HOLE_PROPERTY_MASK_TEXTURE))
				{
					f_maskTexture = material.GetTexture(PIN_HOLE_PROPERTY_MASK_TEXTURE);
				}

				// マスクテクスチャサイズ.
				if (material.HasProperty(PIN_HOLE_PROPERTY_MASK_SIZE))
				{
					f_maskSize = material.GetFloat(PIN_HOLE_PROPERTY_MASK_SIZE);
				}
			}
		}

		/// <summary>
		/// マテリアルにプロパティを反映する.
		/// </summary>
		public void ReflectPropertyToMaterial(Material material)
		{
			// With a null material nothing is written and every flag stays set, so pending changes
			// carry over to the next call.
			if (material != null)
			{
				// 位置.
				if ((f_changedPositionX == true) || (f_changedActivity == true) || (f_changedColor == true))
				{
					if (material.HasProperty(PIN_HOLE_PROPERTY_POSITION_X))
					{
						material.SetFloat(PIN_HOLE_PROPERTY_POSITION_X, f_positionX);
					}
					// The flag is cleared even when the material lacks the property, so the value
					// is not sent to a later material unless set again or forced.
					f_changedPositionX = false;
				}
				
				if ((f_changedPositionY == true) || (f_changedActivity == true) || (f_changedColor == true))
				{
					if (material.HasProperty(PIN_HOLE_PROPERTY_POSITION_Y))
					{
						material.SetFloat(PIN_HOLE_PROPERTY_POSITION_Y, f_positionY);
					}
					f_changedPositionY = false;
				}

				// サイズ.
				if ((f_changedSize == true) || (f_changedActivity == true) || (f_changedColor == true))
				{
					if (material.HasProperty(PIN_HOLE_PROPERTY_HOLE_SIZE))
					{
						material.SetFloat(PIN_HOLE_PROPERTY_HOLE_SIZE, f_size);
					}
					f_changedSize = false;
				}

				// ブラーの太さ.
				if ((f_changedBlurThick == true) || (f_changedActivity == true) || (f_changedColor == true))
				{
					if (material.HasProperty(PIN_HOLE_PROPERTY_BLUR_THICK))
					{
						material.SetFloat(PIN_HOLE_PROPERTY_BLUR_THICK, f_blurThick);
					}
					f_changedBlurThick = false;
				}

				// マスクテクスチャ.
				if ((f_changedMaskTexture == true) || (f_changedActivity == true) || (f_changedColor == true))
				{
					if (material.HasProperty(PIN_HOLE_PROPERTY_MASK_TEXTURE))
					{
						material.SetTexture(PIN_HOLE_PROPERTY_MASK_TEXTURE, f_maskTexture);
					}
					f_changedMaskTexture = false;
				}

				// マスクテクスチャサイズ.
				if ((f_changedMaskSize == true) || (f_changedActivity == true) || (f_changedColor == true))
				{
					if (material.HasProperty(PIN_HOLE_PROPERTY_MASK_SIZE))
					{
						material.SetFloat(PIN_HOLE_PROPERTY_MASK_SIZE, f_maskSize);
					}
					f_changedMaskSize = false;
				}

				// Cleared only after all six values have been checked, so a single forcing flag
				// covers every value in one call.
				f_changedActivity = false;
				f_changedColor = false;
			}
		}
	}
}
