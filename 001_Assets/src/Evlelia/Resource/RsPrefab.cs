/*
 * Holds a prefab GameObject read from Resources by name; GetGameObject returns null when nothing
 * is held.
 */
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)プレハブのリソース：インスタンス化する元の GameObject
	///</summary>
	public class RsPrefab : RsObject
	{
		public GameObject GetGameObject()
		{
			return f_object as GameObject;
		}

		public override bool Load(string fileName)
		{
			f_object = Resources.Load(fileName, typeof(GameObject));
			return (f_object != null);
		}
	}
}
