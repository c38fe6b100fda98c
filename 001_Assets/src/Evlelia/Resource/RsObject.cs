/*
 * Base for loaded assets: holds one Unity object plus a list of owners with one entry per load,
 * which Resource uses to decide when to free it. Subclasses override the name-based Load to
 * request a specific asset type. The bundle-based Load is shared and takes its type from the
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)リソースオブジェクト：読み込んだアセットひとつと、それを読み込ませた持ち主（種類ごとに派生する）
	///</summary>
	public class RsObject
	{
		protected UnityEngine.Object f_object;				// (ja)アセット
		/// <summary>
		/// Duplicates and null are allowed. For example, loads by A, A and null give three entries,
		/// and the asset stays until three matching removals.
		/// </summary>
		private List<Object> f_owners = new List<Object>();	// (ja)持ち主（読み込みの回数だけ、null も持ち主）

		///<summary>
		///(ja)Resources から読み込む
		///</summary>
		public virtual bool Load(string fileName)
		{
			f_object = Resources.Load(fileName);
			return (f_object != null);
		}

		///<summary>
		///(ja)ダウンロードしたアセットバンドルから読み込む（取り出したアセットは種類ごとの取得関数が解釈する）
		///</summary>
		public virtual bool Load(AssetBundle assetBundle, string fileName, System.Type assetType)
		{
			// Only the last path segment names the asset inside the bundle.
			f_object = assetBundle.LoadAsset(System.IO.Path.GetFileName(fileName), assetType);
			return (f_object != null);
		}

		///<summary>
		///(ja)アンロード
		///</summary>
		public virtual void Unload()
		{
			// Only drops this reference and leaves the owner list as it is.
			f_object = null;
		}

		public UnityEngine.Object GetObject()
		{
			return f_object;
		}

		public void AddOwner(Object owner)
		{
			f_owners.Add(owner);
		}

		///<summary>
		///(ja)持ち主をひとつ外す（その持ち主がいなければ false）
		///</summary>
		public bool RemoveOwner(Object owner)
		{
			for (int i = 0; i < f_owners.Count; i++)
			{
				// Compares by reference and removes the first match, so one call undoes one load.
				if (ReferenceEquals(f_owners[i], owner))
				{
					f_owners.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		public bool HasOwners()
		{
			return (f_owners.Count > 0);
		}
	}
}
