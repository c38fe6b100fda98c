/*
 * Debug API call with no request body. ConvertRequestToJson returns an empty string instead of
 * serializing request, and Request declares no fields of its own. The reply is deserialized from
 * responseData or built offline as a success header.
 */
namespace Evlelia.Api
{
	public class DebugClearDailyMission : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugClearDailyMission ()
		{
			type = Network.ApiType.DebugClearDailyMission;
		}

		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
		/// <summary>
		/// An empty string is returned, so nothing from request is sent.
		/// </summary>
		public override string ConvertRequestToJson ()
		{
			return string.Empty;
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
		}

		public class Response : BaseResponse
		{
		}
	}
}
