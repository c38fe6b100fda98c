/*
 * Models an API call that sends one integer, movieTapCnt, and expects a header-only reply.
 * Offline, it builds a success header instead.
 */
namespace Evlelia.Api
{
	public class ClientSavedata : Base
	{
		public Response response;
		public Request request = new Request();

		public ClientSavedata()
		{
			type = Network.ApiType.ClientSavedata;
		}

		public override Header GetHeader()
		{
			if(response == null)
				return null;
			
			return response.header;
		}
		
		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson(request);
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
			
		}

		public class Request : BaseRequest
		{
			/// <summary>
			/// Holds the CryptInt default until set; it is the request's only field.
			/// </summary>
			private CryptInt f_movieTapCnt = default(CryptInt);
			public int movieTapCnt
			{
				set { f_movieTapCnt.value = value; }
				get { return f_movieTapCnt.value; }
			}
		}

		public class Response : BaseResponse{}

	}

}
