/*
 * Lets a Define.UnityLayer be written as layer.Int() to get its integer layer number.
 */
namespace Evlelia
{
	///<summary>
	///(ja)Define.UnityLayer の拡張：レイヤーの番号を返す
	///</summary>
	public static class UnityLayerExtension
	{
		public static int Int(this Define.UnityLayer unityLayer)
		{
			return (int)unityLayer;
		}
	}
}
