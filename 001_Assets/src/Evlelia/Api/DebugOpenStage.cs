/*
 * Debug API call that sends one stage ID. request is serialized through JsonHelper, and the reply
 * is deserialized from responseData or built offline as a success header. GetHeader returns null
 * until one of those two has run.
 */
namespace Evlelia.Api
{
	public class DebugOpenStage : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugOpenStage ()
		{
			type = Network.ApiType.DebugOpenStage;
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
			/// Stored in a CryptInt and read and written as a plain int.
			/// </summary>
			private CryptInt f_stageId = new CryptInt(); //!< ステージID
			public int stageId {
				get {
					return this.f_stageId.value;
				}
				set {
					this.f_stageId.value = value;
				}
			}

		}

		public class Response : BaseResponse
		{
		}
	}
}
