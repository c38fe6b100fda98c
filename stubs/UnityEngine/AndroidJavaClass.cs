// Stand-in for UnityEngine.AndroidJavaClass: a Java class on Android; there is no Java here, so calls do nothing and answer default values.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
