/*
 * Holds tk2d sprite collection data read from Resources by name; the getter returns null when
 * nothing of that type is held.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)スプライトコレクションのリソース：コレクションデータ（プレハブのコンポーネント）
	///</summary>
	public class RsSpriteCollection : RsObject
	{
		public tk2dSpriteCollectionData GetSpriteCollectionData()
		{
			return f_object as tk2dSpriteCollectionData;
		}

		public override bool Load(string fileName)
		{
			f_object = Resources.Load(fileName, typeof(tk2dSpriteCollectionData));
			return (f_object != null);
		}
	}
}
