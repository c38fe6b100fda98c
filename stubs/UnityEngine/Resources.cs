// Stand-in for UnityEngine.Resources: the assets shipped with the game, read from the folder Resources.rootPath: <path>.bytes, <path>.txt or <path>.xml is a TextAsset, <path>.prefab.txt a prefab built from its layout (PrefabLayout); the game's art is not shipped, so a prefab, texture, atlas or other engine asset of a path without a file is a blank placeholder, while a missing TextAsset is null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private const string DEFAULT_ROOT_FOLDER = "001_Assets/Resources";

		private static string f_rootPath = null;
		private static Dictionary<string, Object> f_loadedAssets = new Dictionary<string, Object>();

		/// <summary>
		/// The stand-in's own setting: the folder the game's Resources are read from (the Player and the tests set it).
		/// Unset, it is the first "001_Assets/Resources" found in the program's folder or one of its parents.
		/// </summary>
		public static string rootPath
		{
			get
			{
				if (f_rootPath == null)
				{
					f_rootPath = FindDefaultRootPath();
				}
				return f_rootPath;
			}
			set
			{
				f_rootPath = value;
				f_loadedAssets.Clear();
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// The asset at path of the given type: a TextAsset from &lt;path&gt;.bytes or &lt;path&gt;.txt, a GameObject from
		/// &lt;path&gt;.prefab.txt (kept outside the scene until instantiated; for a component type, that component of its root).
		/// Without such a file: null for a TextAsset; a blank placeholder named after the path for a GameObject or another
		/// engine asset type (for a component type, a blank GameObject with that component); an untyped load answers a blank
		/// Texture2D (the one untyped caller, RsTexture, loads images). The same asset is answered until it is unloaded.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || systemTypeInstance == null)
			{
				return null;
			}
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (f_loadedAssets.TryGetValue(key, out asset) && asset != null)
			{
				return asset;
			}
			asset = LoadFile(path, systemTypeInstance);
			if (asset == null)
			{
				asset = CreatePlaceholder(path, systemTypeInstance);
			}
			if (asset != null)
			{
				f_loadedAssets[key] = asset;
			}
			return asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> pair in f_loadedAssets)
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
				{
					keys.Add(pair.Key);
				}
			}
			for (int i = 0; i < keys.Count; i++)
			{
				f_loadedAssets.Remove(keys[i]);
			}
		}

		/// <summary>
		/// Forgets every loaded asset (those still held by the game stay usable); the next Load reads the file again.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
			f_loadedAssets.Clear();
		}

		/// <summary>
		/// The full file name of path with the given ending in the Resources folder, or null if there is no such file.
		/// </summary>
		internal static string FindFile(string path, string ending)
		{
			string root = rootPath;
			if (root == null)
			{
				return null;
			}
			string fileName = Path.Combine(root, path + ending);
			return System.IO.File.Exists(fileName) ? fileName : null;
		}

		private static Object LoadFile(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string fileName = FindFile(path, ".bytes");
				if (fileName == null)
				{
					fileName = FindFile(path, ".txt");
				}
				if (fileName == null)
				{
					fileName = FindFile(path, ".xml");
				}
				if (fileName != null)
				{
					return new TextAsset(name, System.IO.File.ReadAllBytes(fileName));
				}
			}
			bool component = typeof(Component).IsAssignableFrom(type);
			if (type.IsAssignableFrom(typeof(GameObject)) || component)
			{
				string fileName = FindFile(path, PrefabLayout.FILE_ENDING);
				if (fileName != null)
				{
					GameObject prefab = PrefabLayout.Build(name, System.IO.File.ReadAllLines(fileName), fileName);
					return component ? prefab.GetComponent(type) : prefab;
				}
			}
			return null;
		}

		internal static Object CreatePlaceholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(Object))
			{
				type = typeof(Texture2D);
			}
			if (type == typeof(GameObject))
			{
				return EngineLoop.CreateAsset(name);
			}
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				return EngineLoop.CreateAsset(name).AddComponent(type);
			}
			if (type == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
			{
				return null;
			}
			Object placeholder = (Object)Activator.CreateInstance(type);
			placeholder.name = name;
			return placeholder;
		}

		private static string FindDefaultRootPath()
		{
			string[] starts = { AppContext.BaseDirectory, Directory.GetCurrentDirectory() };
			for (int i = 0; i < starts.Length; i++)
			{
				for (DirectoryInfo directory = new DirectoryInfo(starts[i]); directory != null; directory = directory.Parent)
				{
					string candidate = Path.Combine(directory.FullName, DEFAULT_ROOT_FOLDER);
					if (Directory.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return null;
		}
	}
}
