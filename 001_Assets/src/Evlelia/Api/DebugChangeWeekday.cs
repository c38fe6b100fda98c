/*
 * Debug API call whose request carries a single int, changeDisplay. It is serialized through
 * JsonHelper after the constructor has set type. The reply comes from responseData or from
 * CreateOfflineResponse. GetHeader returns null until response is set.
 */
namespace Evlelia.Api
{
	public class DebugChangeWeekday : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugChangeWeekday ()
		{
			type = Network.ApiType.DebugChangeWeekday;
		}

		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
		public override string ConvertRequestToJson ()
		{
			return JsonHelper.ObjectToJson(request);
		}
		
		public override void ConvertJsonToResponse ()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		public override void CreateOfflineResponse ()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;

		}

		public class Request : BaseRequest
		{
			/// <summary>
			/// Held in a CryptInt and passed through unchanged by the int property.
			/// </summary>
			private CryptInt f_changeDisplay = new CryptInt();
			public int changeDisplay {
				get {
					return this.f_changeDisplay.value;
				}
				set {
					this.f_changeDisplay.value = value;
				}
			}

		}

		public class Response : BaseResponse
		{
		}
	}
}
