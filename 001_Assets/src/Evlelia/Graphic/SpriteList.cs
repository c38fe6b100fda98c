/*
 * Finds a sprite by exact name in an array set on the component, skipping null entries. The first
 * match wins, and null comes back when nothing matches or the array is null.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)スプライトリスト：差し替えに使う画像（UnityEngine.Sprite）を名前で引く
	///</summary>
	public class SpriteList : MonoBehaviour
	{
		public UnityEngine.Sprite[] sprites = new UnityEngine.Sprite[0];	// (ja)画像

		///<summary>
		///(ja)名前の画像（無ければ null）
		///</summary>
		public UnityEngine.Sprite GetSprite(string spriteName)
		{
			if (sprites != null)
			{
				foreach (UnityEngine.Sprite sprite in sprites)
				{
					if (sprite != null && sprite.name == spriteName)
					{
						return sprite;
					}
				}
			}
			return null;
		}
	}
}
