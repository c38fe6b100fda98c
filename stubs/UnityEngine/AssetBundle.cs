// Stand-in for UnityEngine.AssetBundle: a downloaded asset file; the stand-in's bundle holds one asset, the file's bytes: a TextAsset, or (for any other engine asset or component type) a blank placeholder as Resources gives.
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private byte[] f_bytes;

		private AssetBundle(string name, byte[] bytes)
		{
			this.name = name;
			f_bytes = bytes;
		}

		/// <summary>
		/// The bundle of the file at path, or null if there is no such file.
		/// </summary>
		public static AssetBundle LoadFromFile(string path)
		{
			if (!System.IO.File.Exists(path))
			{
				return null;
			}
			return new AssetBundle(Path.GetFileName(path), System.IO.File.ReadAllBytes(path));
		}

		public Object LoadAsset(string name, Type type)
		{
			if (f_isDestroyed || type == null)
			{
				return null;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				return new TextAsset(name, f_bytes);
			}
			return Resources.CreatePlaceholder(name, type);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			f_bytes = null;
			f_isDestroyed = true;
		}
	}
}
