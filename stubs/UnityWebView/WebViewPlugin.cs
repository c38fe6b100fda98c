// Stand-in for the unity-webview Android plug-in (the Java class net.gree.unitywebview.WebViewPlugin that the game reaches through AndroidJavaObject): there is no web view; LoadURL prints "web view: <url>", CanGoBack answers false, the other calls do nothing.
using System;
using System.IO;

namespace Evlelia.Stubs
{
	public class WebViewPlugin
	{
		public const string JAVA_CLASS_NAME = "net.gree.unitywebview.WebViewPlugin";

		/// <summary>Where LoadURL prints (the Player sets its log).</summary>
		public static TextWriter output = Console.Out;

		/// <summary>
		/// A call of the plug-in's Java method; what it answers (default for all but none here).
		/// </summary>
		public void Call(string methodName, object[] args)
		{
			if (methodName == "LoadURL" && args.Length > 0)
			{
				output.WriteLine("web view: " + (args[0] as string));
			}
		}
	}
}
