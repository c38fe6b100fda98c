/*
 * Reads, writes, checks and deletes files under Application.persistentDataPath. Each call names a
 * file and a subfolder, and GetPath joins them onto that root with Path.Combine. Write creates the
 * subfolder first and turns IO failures into false. Read returns null for a missing file, and
 * Delete returns false when there is no file to delete.
 */
using System.IO;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)ファイル：保存データ・キャッシュのフォルダ（Application.persistentDataPath の下）
	///</summary>
	public class File
	{
		public const string DOCUMENT_DIRECTORY_NAME = "Documents/";
		public const string CACHE_DIRECTORY_NAME = "Caches/";
		public const string ASSET_BUNDLE_INSTALL_DIRECTORY_NAME = "AssetBundles/";

		///<summary>
		///(ja)保存データの置き場所（Application.persistentDataPath、最後に /）
		///</summary>
		public static string GetCurrentDirectory()
		{
			// Built by string concatenation with a trailing slash, so the folder constants, which
			// also end in a slash, can be appended directly.
			return Application.persistentDataPath + "/";
		}

		///<summary>
		///(ja)アセットバンドルを入れるフォルダがあるか
		///</summary>
		public static bool ExistsAssetInstallDirectory()
		{
			// Checks persistentDataPath/Caches/AssetBundles/, which is the asset bundle folder
			// nested inside the cache folder.
			return Directory.Exists(GetCurrentDirectory() + CACHE_DIRECTORY_NAME + ASSET_BUNDLE_INSTALL_DIRECTORY_NAME);
		}

		private static string GetPath(string fileName, string directoryName)
		{
			return Path.Combine(Application.persistentDataPath, directoryName, fileName);
		}

		public static bool Write(string fileName, string directoryName, byte[] bytes)
		{
			try
			{
				string path = GetPath(fileName, directoryName);
				// WriteAllBytes does not create folders, so the target folder is made first.
				// CreateDirectory does nothing when the folder already exists.
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				System.IO.File.WriteAllBytes(path, bytes);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		///<summary>
		///(ja)ファイルを読む（なければ null）
		///</summary>
		public static byte[] Read(string fileName, string directoryName)
		{
			string path = GetPath(fileName, directoryName);
			if (!System.IO.File.Exists(path))
			{
				return null;
			}
			return System.IO.File.ReadAllBytes(path);
		}

		public static bool Exists(string fileName, string directoryName)
		{
			return System.IO.File.Exists(GetPath(fileName, directoryName));
		}

		public static bool Delete(string fileName, string directoryName)
		{
			string path = GetPath(fileName, directoryName);
			if (!System.IO.File.Exists(path))
			{
				return false;
			}
			System.IO.File.Delete(path);
			return true;
		}

		public static void DeleteDirectory(string directoryName)
		{
			string path = Path.Combine(Application.persistentDataPath, directoryName);
			if (Directory.Exists(path))
			{
				// Passing true removes the folder together with everything inside it.
				Directory.Delete(path, true);
			}
		}
	}
}
