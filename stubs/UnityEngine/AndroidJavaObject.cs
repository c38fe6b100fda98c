// Stand-in for UnityEngine.AndroidJavaObject: a Java object on Android; there is no Java here, so calls do nothing and answer default values, except those of a plug-in stand-in (the web view's WebViewPlugin).
using System;
using Evlelia.Stubs;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private WebViewPlugin f_webViewPlugin;

		public AndroidJavaObject(string className, params object[] args)
		{
			if (className == WebViewPlugin.JAVA_CLASS_NAME)
			{
				f_webViewPlugin = new WebViewPlugin();
			}
		}

		public void Call(string methodName, params object[] args)
		{
			if (f_webViewPlugin != null)
			{
				f_webViewPlugin.Call(methodName, args);
			}
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (f_webViewPlugin != null)
			{
				f_webViewPlugin.Call(methodName, args);
			}
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public void Dispose()
		{
		}
	}
}
