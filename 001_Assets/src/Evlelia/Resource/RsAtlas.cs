/*
 * Holds a UIAtlas read from Resources by name; GetAtlas returns null when none is held.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)アトラスのリソース：アトラス（プレハブのコンポーネント。読み込み済みのプレハブと同じ名前で作る）
	///</summary>
	public class RsAtlas : RsObject
	{
		public UIAtlas GetAtlas()
		{
			return f_object as UIAtlas;
		}

		public override bool Load(string fileName)
		{
			f_object = Resources.Load(fileName, typeof(UIAtlas));
			return (f_object != null);
		}
	}
}
