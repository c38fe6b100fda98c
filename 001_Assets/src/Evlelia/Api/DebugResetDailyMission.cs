/*
 * Debug API call that has no request object at all. ConvertRequestToJson returns an empty string.
 * The reply is deserialized from responseData or built by CreateOfflineResponse as a success
 * header. GetHeader returns null before either runs.
 */
namespace Evlelia.Api
{
	public class DebugResetDailyMission : Base
	{
		public Response response;

		public DebugResetDailyMission ()
		{
			type = Network.ApiType.DebugResetDailyMission;
		}

		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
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

		public class Response : BaseResponse
		{
		}
	}
}
