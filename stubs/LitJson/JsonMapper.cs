// Stand-in for LitJson's JsonMapper: maps public fields and properties, handing on to System.Text.Json.
using System.Text.Json;

namespace LitJson
{
	public class JsonMapper
	{
		private static readonly JsonSerializerOptions f_options = new JsonSerializerOptions { IncludeFields = true };

		public static T ToObject<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, f_options);
		}

		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), f_options);
		}
	}
}
