/*
 * A graphic object whose look comes from a loaded prefab. SetData instantiates the prefab as a
 * child, registers its parts and colliders, and reapplies the render target, flip mode and color
 * held by the base object. Size and material can be set for the whole sprite or for one part. With
 * no part given, SetSize only records the size, and the material goes to the instance's own
 * Renderer.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)スプライト：プレハブのデータから作る描画オブジェクト
	///</summary>
	public class Sprite : GraphicObject
	{
		public const string TEXTURE_PROPERTY_DEFAULT_MASK = "_MaskTex";	// (ja)マスクテクスチャのプロパティ名

		protected Vector2 f_size = Vector2.zero;								// (ja)大きさ

		public override void OnAwake()
		{
			base.OnAwake();
			SetName("Sprite");
		}

		///<summary>
		///(ja)データ（読み込んであるプレハブ）を設定する：プレハブのインスタンスを作ってパーツにする（空ならデータを外す）
		///</summary>
		public virtual void SetData(string fileName)
		{
			// Part and collider records are cleared even when no instance existed.
			if (string.IsNullOrEmpty(fileName))
			{
				if (f_gameObject != null)
				{
					Destroy(f_gameObject);
					f_gameObject = null;
				}
				RemovePartsInfoAll();
				RemoveColliderInfoAll();
				return;
			}
			// The same name means this prefab is already in place, so nothing is rebuilt and the
			// registered parts stay.
			if (f_gameObject != null && f_gameObject.name == fileName)
			{
				return;
			}

			RsPrefab rsPrefab = resource.GetRsPrefab(fileName);
			GameObject prefab = (rsPrefab != null) ? rsPrefab.GetGameObject() : null;

			// The old instance and its records go before the null check, so a missing prefab
			// leaves the sprite empty rather than still showing the old one.
			RemovePartsInfoAll();
			RemoveColliderInfoAll();
			if (f_gameObject != null)
			{
				Destroy(f_gameObject);
				f_gameObject = null;
			}
			if (prefab == null)
			{
				DebugWarning("[WARNING] File is not loaded! <" + fileName + ">");
				return;
			}

			// The instance is spawned at this object's position and then reparented; its local
			// transform is copied from the prefab so it sits relative to this sprite as it did in
			// the prefab.
			f_gameObject = Instantiate(prefab, transform.localPosition, transform.rotation) as GameObject;
			f_gameObject.transform.parent = transform;
			f_gameObject.transform.localPosition = prefab.transform.localPosition;
			f_gameObject.transform.localRotation = prefab.transform.localRotation;
			f_gameObject.transform.localScale = prefab.transform.localScale;
			// Naming the instance after the file is what lets the same-name check above skip a
			// reload.
			f_gameObject.name = fileName;

			BindColliderAll(f_gameObject);
			AddPartsInfo(f_gameObject, true);
			// Settings held from before are pushed to the new parts, since those parts did not
			// exist when the settings were made.
			SetRenderTarget(f_renderTarget, true);
			SetFlipMode(f_flipMode);
			SetColor(f_color);
		}

		#region 大きさ

		public virtual void SetSize(float width, float height)
		{
			f_size.x = width;
			f_size.y = height;
		}

		/// <summary>
		/// With a part, the size becomes that part's local X and Y scale with Z kept, and f_size is
		/// not touched.
		/// </summary>
		public virtual void SetSize(float width, float height, PartsInfo partsInfo)
		{
			if (partsInfo == null)
			{
				SetSize(width, height);
				return;
			}
			Vector3 scale = partsInfo.gameObject.transform.localScale;
			partsInfo.gameObject.transform.localScale = new Vector3(width, height, scale.z);
		}

		public void SetSize(float width, float height, string partsName, string parentName = null)
		{
			PartsInfo partsInfo = GetPartsInfo(partsName, parentName);
			// A name that matches no part does nothing; an empty name with no match sets the
			// whole-sprite size.
			if (partsInfo != null || string.IsNullOrEmpty(partsName))
			{
				SetSize(width, height, partsInfo);
			}
		}

		#endregion

		#region マテリアル

		public virtual void SetMaterial(Material material)
		{
			// Nothing happens when no prefab is loaded or the instance has no Renderer.
			Renderer renderer = (f_gameObject != null) ? f_gameObject.GetComponent<Renderer>() : null;
			if (renderer != null)
			{
				renderer.material = material;
			}
		}

		public virtual void SetMaterial(Material material, PartsInfo partsInfo)
		{
			if (partsInfo == null)
			{
				SetMaterial(material);
				return;
			}
			Renderer renderer = partsInfo.gameObject.GetComponent<Renderer>();
			if (renderer != null)
			{
				renderer.material = material;
			}
		}

		protected virtual Material GetMaterial()
		{
			Renderer renderer = (f_gameObject != null) ? f_gameObject.GetComponent<Renderer>() : null;
			// Reading Renderer.material gives this renderer its own material instance, so edits do
			// not reach other objects sharing the asset.
			return (renderer != null) ? renderer.material : null;
		}

		protected virtual Material GetMaterial(PartsInfo partsInfo)
		{
			if (partsInfo == null)
			{
				return GetMaterial();
			}
			Renderer renderer = partsInfo.gameObject.GetComponent<Renderer>();
			return (renderer != null) ? renderer.material : null;
		}

		#endregion
	}
}
