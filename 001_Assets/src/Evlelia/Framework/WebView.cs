/*
 * Drives a native Android web view by creating a Java plugin object and forwarding calls to it
 * through Unity's JNI bridge. OnAwake creates and initializes the plugin and OnDestroy tears it
 * down, so the other methods work only between those two events. The plugin is held in a static
 * field, so every instance of this class shares it. Each forwarding method except Destroy returns
 * quietly while the plugin is null.
 */
using UnityEngine;  
namespace Evlelia{
	public class WebView : Task {
		private static WebView sInstance = null;
		private static AndroidJavaObject plugin;
		private static  AndroidJavaClass unityPlayer;
		
		public override void OnAwake () {
			base.OnAwake();
			Initialize();
		}

		public override void OnDestroy () {
			base.OnDestroy();
			Destroy();
		}

		//开始
		public void Initialize() {
			plugin = new AndroidJavaObject("net.gree.unitywebview.WebViewPlugin");
			plugin.Call("Init", new object[]{"WebView"});
		}
		
		//消除
		public void Destroy() {
			plugin.CallStatic("Destroy");
			Destroy(sInstance);
			sInstance = null;
		}
		//设置访问路径
		public void SetURL(string url) {
			if (plugin == null) return;
			plugin.Call("LoadURL", new object[] { url });
			// Loading a URL also makes the view visible, so callers need no separate SetVisibility
			// call.
			SetVisibility(true);
		}
		//设置可见
		public void SetVisibility(bool visibility) {
			if (plugin == null) return;
			plugin.Call("SetVisibility", new object[] { visibility });
		}
		//返回
		public void GoBack() {
			if (plugin == null) return;
			plugin.Call("GoBack");
		}
		
		//是否能返回(来判断目前页面)
		public bool CanGoBack() {
			if (plugin == null) return false;
			return plugin.Call<bool>("CanGoBack");
		}
		//设置边距
		public void SetMargins(int left, int top, int right, int bottom, bool land = true)
		{
			if ( plugin == null ) return;
			// Each margin is halved by integer division before it is sent, so left 101 reaches the
			// plugin as 50; the land argument is not used here.
			plugin.Call("SetMargins", new object[] { left / 2, top / 2, right / 2, bottom / 2 });
		}
        //大小位置调整
        public void ArrangeScreen(int left , int top , int right , int bottom , float scale ){
		    if ( plugin == null ) return;
            // Each input is an offset from the screen centre divided by scale: with width 1080,
            // left -200 and scale 2, left becomes 540 - 100 = 440.
            left = (int)(Screen.width/2 + left/scale);
            top = (int)(Screen.height/2 + top/scale);
            right = (int)(Screen.width/2 + right/scale);
            bottom = (int)(Screen.height/2 + bottom/scale);
		    // The plugin receives a position plus a width and height, so the right and bottom
		    // edges are turned into sizes here.
		    plugin.Call("ArrangeScreen", new object[] { left, top , right-left, bottom-top });
        }

		//设置背景色
        //Color32成员变量值范围是从0到255，而Color范围为0.0 到 1.0
		public void SetBaseColor(float red, float green, float blue, float alpha)
		{
			if ( plugin == null ) return;
			// Channels in the 0 to 1 range are scaled to 0 to 255 and truncated, so 0.5 becomes
			// 127.
			plugin.Call("SetBaseColor", new object[] { (int)(red * 255f), (int)(green * 255f) ,
					(int)(blue * 255f) , (int)(alpha * 255f)} );
		}
	}  
} 
