using UnityEngine;

namespace Evlelia
{
	public class RsTexture : RsObject
	{
		/// <summary>
		/// 構築.
		/// </summary>
		public RsTexture()
		{
		}

		/// <summary>
		/// テクスチャ取得.
		/// </summary>
		public Texture GetTexture()
		{
			return (Texture)f_object;
		}

		/// <summary>
		/// ロード.
		/// </summary>
		public override bool Load(string fileName)
		{
			// An asset that is not a Texture gives null, and Load returns false.
			f_object = Resources.Load(fileName) as Texture;
			return (f_object != null);
		}

		/// <summary>
		/// アンロード.
		/// </summary>
		public override void Unload()
		{
			if (f_object != null)
			{
				// The asset is unloaded before base.Unload, while GetTexture still returns it.
				Resources.UnloadAsset(GetTexture());
			}
			base.Unload ();
		}
	}
}
