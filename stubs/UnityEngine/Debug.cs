// Stand-in for UnityEngine.Debug: the log, written to the console (warnings and errors to the error stream).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			// Always false in this stub, unlike Unity, where the editor and development builds
			// give true.
			get { return false; }
		}

		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			Console.Out.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}
	}
}
