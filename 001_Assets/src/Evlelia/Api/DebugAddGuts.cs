/*
 * Models a debug API call that sends a num and expects only a header back.
 */
namespace Evlelia.Api
{
	public class DebugAddGuts : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugAddGuts()
		{
			type = Network.ApiType.DebugAddGuts;
		}

		public override Header GetHeader()
		{
			if(response == null)
				return null;

			return response.header;
		}

		public override string ConvertRequestToJson()
		{
			// The body contains only num.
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
			/// Starts at the CryptInt default rather than at 1 as in DebugAddCoin; set it before
			/// ConvertRequestToJson.
			/// </summary>
			private CryptInt f_num = default(CryptInt);

			public int num
			{
				set { f_num.value = value; }
				get { return f_num.value; }
			}

		}

		public class Response : BaseResponse{}
	}
}
