/*
 * Keeps each loaded asset in a two-level map, first by resource kind and then by file name, and
 * counts its users by keeping one owner entry per load. LoadRsObject is the single way in: it
 * reuses an existing entry, or else creates the kind's object, tries a downloaded asset bundle
 * first and falls back to the object's own Load. UnloadRsObject removes one owner entry and
 * forgets the asset only when none remain. Atlases are the exception: one is built on demand from
 * a loaded prefab of the same name and dropped together with that prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)リソース：読み込んだアセットを種類と名前で持ち、持ち主（タスクなど、null も可）が読み込んだ回数だけ残す
	///</summary>
	public class Resource
	{
		/// <summary>
		/// Created on the first GetInstance call and returned by every later call, so all callers
		/// share one store.
		/// </summary>
		private static Resource f_instance;	// (ja)インスタンス

		/// <summary>
		/// Outer key is the RsObject subclass passed as rsType, and the inner key is the file name
		/// exactly as given. The same name under two kinds therefore gives two separate entries.
		/// </summary>
		private Dictionary<Type, Dictionary<string, RsObject>> f_rsObjects = new Dictionary<Type, Dictionary<string, RsObject>>();	// (ja)種類ごとの読み込み済みリソース

		public static Resource GetInstance()
		{
			if (f_instance == null)
			{
				f_instance = new Resource();
			}
			return f_instance;
		}

		//----- (ja)読み込み（すぐに読む。順番に読むのは ResourceLoader） -----

		public void LoadRsPrefab(string fileName, Object owner = null)
		{
			// Loads synchronously before returning. A null owner counts as an owner like any
			// other.
			LoadRsObject(typeof(RsPrefab), fileName, owner);
		}

		public void LoadRsPrefab(string[] fileNames, Object owner = null)
		{
			foreach (string fileName in fileNames)
			{
				LoadRsObject(typeof(RsPrefab), fileName, owner);
			}
		}

		///<summary>
		///(ja)種類と名前のリソースを読み込み、持ち主を加える（読み込み済みなら持ち主を加えるだけ）
		///</summary>
		public RsObject LoadRsObject(Type rsType, string fileName, Object owner)
		{
			// Null and empty names are rejected here, so the maps never hold an empty key.
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}
			// A repeated load of the same kind and name only adds another owner. For example,
			// loading twice with owner A and then unloading once with A keeps the asset.
			RsObject rsObject = FindRsObject(rsType, fileName);
			if (rsObject == null)
			{
				// rsType must be RsObject or a subclass with a public parameterless constructor;
				// for any other type the cast gives null and the next line throws.
				rsObject = Activator.CreateInstance(rsType) as RsObject;
				// The bundle is tried first, and Load from Resources runs only if the bundle is
				// absent or lacks the asset. If both fail, nothing is stored and no owner is
				// added.
				if (!LoadFromAssetBundle(rsObject, fileName) && !rsObject.Load(fileName))
				{
					Debug.LogWarning("[Resource] cannot load " + rsType.Name + " <" + fileName + ">");
					return null;
				}
				// Stored only after a successful load, so a name that failed is tried again on the
				// next request.
				GetRsObjects(rsType)[fileName] = rsObject;
			}
			// Owners are kept as a list, so the same owner loading twice needs two unloads.
			rsObject.AddOwner(owner);
			return rsObject;
		}

		///<summary>
		///(ja)ダウンロード済みのアセットバンドル（キャッシュのインストールフォルダにあるファイル）があればそこから読む
		///</summary>
		private bool LoadFromAssetBundle(RsObject rsObject, string fileName)
		{
			// The path is the persistent data path, then the cache and install directory names
			// joined into one folder name, then fileName with any subfolders it carries.
			string path = System.IO.Path.Combine(Application.persistentDataPath, File.CACHE_DIRECTORY_NAME + File.ASSET_BUNDLE_INSTALL_DIRECTORY_NAME, fileName);
			// Unity returns null when no bundle file is there, which sends the caller to the
			// Resources fallback.
			AssetBundle assetBundle = AssetBundle.LoadFromFile(path);
			if (assetBundle == null)
			{
				return false;
			}
			// The asset is looked up by the last path segment of fileName, using the type given by
			// GetAssetType.
			bool loaded = rsObject.Load(assetBundle, fileName, GetAssetType(rsObject));
			// Unload(false) releases the bundle but keeps the assets already taken from it, so the
			// stored reference stays usable.
			assetBundle.Unload(false);
			return loaded;
		}

		///<summary>
		///(ja)リソースの種類が読むアセットの型
		///</summary>
		private static Type GetAssetType(RsObject rsObject)
		{
			// Maps each kind to the Unity type it is read as. RsPrefab and any unlisted kind fall
			// through to GameObject.
			if (rsObject is RsText || rsObject is RsBinary)
			{
				return typeof(TextAsset);
			}
			if (rsObject is RsTexture)
			{
				return typeof(Texture);
			}
			if (rsObject is RsSound)
			{
				return typeof(AudioClip);
			}
			if (rsObject is RsSpriteCollection)
			{
				return typeof(tk2dSpriteCollectionData);
			}
			if (rsObject is RsAtlas)
			{
				return typeof(UIAtlas);
			}
			return typeof(GameObject);
		}

		//----- (ja)アンロード（持ち主をひとつ外し、持ち主がいなくなったら解放する） -----

		public void UnloadRsPrefab(string fileName, Object owner = null)
		{
			// Once no prefab of that name remains, the atlas built from it is unloaded and removed
			// whatever its own owner list holds.
			UnloadRsObject(typeof(RsPrefab), fileName, owner);
			if (!ExistsRsPrefab(fileName))
			{
				RsObject rsAtlas = FindRsObject(typeof(RsAtlas), fileName);
				if (rsAtlas != null)
				{
					rsAtlas.Unload();
					GetRsObjects(typeof(RsAtlas)).Remove(fileName);
				}
			}
		}

		/// <summary>
		/// The same owner is removed once for each name.
		/// </summary>
		public void UnloadRsPrefab(string[] fileNames, Object owner = null)
		{
			for (int i = 0; i < fileNames.Length; i++)
			{
				UnloadRsPrefab(fileNames[i], owner);
			}
		}

		public void UnloadRsTexture(string fileName, Object owner = null)
		{
			UnloadRsObject(typeof(RsTexture), fileName, owner);
		}

		public void UnloadRsText(string fileName, Object owner = null)
		{
			UnloadRsObject(typeof(RsText), fileName, owner);
		}

		public void UnloadRsBinary(string fileName, Object owner = null)
		{
			UnloadRsObject(typeof(RsBinary), fileName, owner);
		}

		public void UnloadRsSound(string fileName, Object owner = null)
		{
			UnloadRsObject(typeof(RsSound), fileName, owner);
		}

		public void UnloadRsSound(string[] fileNames, Object owner = null)
		{
			foreach (string fileName in fileNames)
			{
				UnloadRsObject(typeof(RsSound), fileName, owner);
			}
		}

		public void UnloadRsSpriteCollection(string fileName, Object owner = null)
		{
			UnloadRsObject(typeof(RsSpriteCollection), fileName, owner);
		}

		public void UnloadRsObject(Type rsType, string fileName, Object owner)
		{
			// Only null is checked; an empty name simply finds nothing.
			if (fileName == null)
			{
				return;
			}
			RsObject rsObject = FindRsObject(rsType, fileName);
			// Unknown names, and owners not in the list, are ignored, so an extra unload leaves
			// other owners untouched.
			if (rsObject == null || !rsObject.RemoveOwner(owner))
			{
				return;
			}
			// The asset is freed only when the last owner entry has gone.
			if (!rsObject.HasOwners())
			{
				rsObject.Unload();
				GetRsObjects(rsType).Remove(fileName);
			}
		}

		//----- (ja)存在確認と取得 -----

		public bool ExistsRsPrefab(string fileName)
		{
			// Exists and Get look up without loading and without adding an owner.
			return (GetRsPrefab(fileName) != null);
		}

		public bool ExistsRsTexture(string fileName)
		{
			return (GetRsTexture(fileName) != null);
		}

		public bool ExistsRsText(string fileName)
		{
			return (GetRsText(fileName) != null);
		}

		public bool ExistsRsSpriteCollection(string fileName)
		{
			return (GetRsSpriteCollection(fileName) != null);
		}

		public RsPrefab GetRsPrefab(string fileName)
		{
			return FindRsObject(typeof(RsPrefab), fileName) as RsPrefab;
		}

		public RsTexture GetRsTexture(string fileName)
		{
			return FindRsObject(typeof(RsTexture), fileName) as RsTexture;
		}

		public RsText GetRsText(string fileName)
		{
			return FindRsObject(typeof(RsText), fileName) as RsText;
		}

		public RsBinary GetRsBinary(string fileName)
		{
			return FindRsObject(typeof(RsBinary), fileName) as RsBinary;
		}

		public RsSound GetRsSound(string fileName)
		{
			return FindRsObject(typeof(RsSound), fileName) as RsSound;
		}

		public RsSpriteCollection GetRsSpriteCollection(string fileName)
		{
			return FindRsObject(typeof(RsSpriteCollection), fileName) as RsSpriteCollection;
		}

		///<summary>
		///(ja)アトラス：アトラスは読み込み済みのプレハブ（同じ名前）から作り、そのプレハブと一緒に解放する
		///</summary>
		public RsAtlas GetRsAtlas(string fileName)
		{
			// Returns the existing atlas, or builds one only while a prefab of that name is
			// loaded; otherwise it returns null.
			RsAtlas rsAtlas = FindRsObject(typeof(RsAtlas), fileName) as RsAtlas;
			if (rsAtlas == null && ExistsRsPrefab(fileName))
			{
				// Built with a null owner and freed through UnloadRsPrefab rather than by owner
				// counting.
				rsAtlas = LoadRsObject(typeof(RsAtlas), fileName, null) as RsAtlas;
			}
			return rsAtlas;
		}

		private RsObject FindRsObject(Type rsType, string fileName)
		{
			RsObject rsObject;
			// A null name counts as not found; Dictionary would throw on a null key.
			if (fileName != null && GetRsObjects(rsType).TryGetValue(fileName, out rsObject))
			{
				return rsObject;
			}
			return null;
		}

		private Dictionary<string, RsObject> GetRsObjects(Type rsType)
		{
			Dictionary<string, RsObject> rsObjects;
			// Creates the inner map on first use of a kind, so even a lookup of a kind never
			// loaded adds an empty map.
			if (!f_rsObjects.TryGetValue(rsType, out rsObjects))
			{
				rsObjects = new Dictionary<string, RsObject>();
				f_rsObjects[rsType] = rsObjects;
			}
			return rsObjects;
		}
	}
}
