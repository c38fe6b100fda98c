// Stand-in for UnityEngine.Application: an Android player; the data folders are those EngineLoop.SetPersistentDataPath sets (default: a new temporary folder), Quit sets a flag the Player reads.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private const string TEMPORARY_CACHE_FOLDER_NAME = "TemporaryCache";

		private static string f_persistentDataPath = null;
		private static int f_targetFrameRate = 60;

		public static string persistentDataPath
		{
			get
			{
				if (f_persistentDataPath == null)
				{
					SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "evlelia-" + Guid.NewGuid().ToString("N")));
				}
				return f_persistentDataPath;
			}
		}

		/// <summary>
		/// The subfolder "TemporaryCache" of persistentDataPath.
		/// </summary>
		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(persistentDataPath, TEMPORARY_CACHE_FOLDER_NAME);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// The folder of the running program.
		/// </summary>
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		/// <summary>
		/// Frames a second; a frame of EngineLoop is 1/targetFrameRate seconds (60 when not above 0).
		/// </summary>
		public static int targetFrameRate
		{
			get { return f_targetFrameRate; }
			set { f_targetFrameRate = value; }
		}

		public static string version
		{
			get { return "1.0.0"; }
		}

		public static bool runInBackground { get; set; }

		/// <summary>
		/// Sets EngineLoop.isQuitRequested; the Player stops.
		/// </summary>
		public static void Quit()
		{
			EngineLoop.RequestQuit();
		}

		/// <summary>
		/// Opens nothing: logs the address.
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("Application.OpenURL: " + url);
		}

		internal static void SetPersistentDataPath(string path)
		{
			string fullPath = Path.GetFullPath(path);
			Directory.CreateDirectory(fullPath);
			f_persistentDataPath = fullPath;
		}
	}
}
