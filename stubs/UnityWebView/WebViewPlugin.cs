// Stand-in for the unity-webview Android plug-in (the Java class net.gree.unitywebview.WebViewPlugin that the game reaches through AndroidJavaObject): there is no web view; LoadURL keeps the URL and prints "web view: <url>", CanGoBack answers false, the other calls do nothing.
using System;
using System.IO;

namespace Evlelia.Stubs
{
	public class WebViewPlugin
	{
		public const string JAVA_CLASS_NAME = "net.gree.unitywebview.WebViewPlugin";

		/// <summary>Where LoadURL prints (the Player sets its log).</summary>
		public static TextWriter output = Console.Out;

		/// <summary>The page that LoadURL opened last.</summary>
		public string url;

		/// <summary>
		/// A call of the plug-in's Java method; what it answers (default for all but none here).
		/// </summary>
		public void Call(string methodName, object[] args)
		{
			if (methodName == "LoadURL" && args.Length > 0)
			{
				url = args[0] as string;
				output.WriteLine("web view: " + url);
			}
		}
	}
}
