/*
 * Debug API call that sends an event ID and a shown flag. The constructor sets type, request is
 * serialized through JsonHelper, and the reply comes from responseData or CreateOfflineResponse.
 * GetHeader returns null until one of those has set response.
 */
namespace Evlelia.Api
{
	public class DebugEventShow : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugEventShow ()
		{
			type = Network.ApiType.DebugEventShow;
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
			/// Held in a CryptInt, exposed as a plain int like shown below.
			/// </summary>
			private CryptInt f_eventId = new CryptInt();
			public int eventId {
				get {
					return this.f_eventId.value;
				}
				set {
					this.f_eventId.value = value;
				}
			}

			private CryptInt f_shown = new CryptInt(); //!<  (0:未表示 1:表示済)
			public int shown {
				get {
					return this.f_shown.value;
				}
				set {
					this.f_shown.value = value;
				}
			}

		}

		public class Response : BaseResponse
		{
		}
	}
}
