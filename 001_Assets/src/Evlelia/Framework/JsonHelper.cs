/*
 * Thin LitJson wrappers: JsonMapper maps JSON text to an object of type T and turns any object
 * back into a JSON string.
 */
using LitJson;

namespace Evlelia
{
	/// <summary>
	/// JSON と オブジェクトの変換.
	/// </summary>
	public class JsonHelper
	{
		public static T JsonToObject<T>(string json)
		{
			return JsonMapper.ToObject<T>(json);
		}

		public static string ObjectToJson(object obj)
		{
			return JsonMapper.ToJson(obj);
		}
	}
}
