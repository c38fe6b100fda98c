/*
 * Models an API call with no request body whose reply carries a unix_time value. Offline, the time
 * comes from Date.GetUnixTime instead of the server.
 */
namespace Evlelia.Api
{
	public class CommonTime : Base
	{
		public Response response;
		public Request request = new Request();
			
		public CommonTime()
		{
			type = Network.ApiType.CommonTime;
		}
			
		public override Header GetHeader()
		{
			if(response == null)
				return null;
				
			return response.header;
		}
			
		public override string ConvertRequestToJson()
		{
			// No body is sent, because Request declares no fields.
			return string.Empty;
		}
			
		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
			
		public override void CreateOfflineResponse()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;

			// Besides the header, this is the only field the offline reply fills.
			response.unix_time = Date.GetUnixTime(-1L);
				
		}
			
		public class Request : BaseRequest{}
			
		public class Response : BaseResponse
		{
			/// <summary>
			/// Starts at -1 rather than 0; the offline path overwrites it.
			/// </summary>
			private CryptLong f_unix_time = new CryptLong(-1L);
			public long unix_time
			{
				set { f_unix_time.value = value; }
				get { return f_unix_time.value; }
			}
		}
			
	}
}
