/*
 * Models a debug API call that sends one integer, shown, and expects a header-only reply.
 */
namespace Evlelia.Api
{
	public class DebugAreaShowAll : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugAreaShowAll()
		{
			type = Network.ApiType.DebugAreaShowAll;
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
			/// Sent as an int, not a bool; it starts at the CryptInt default until set.
			/// </summary>
			private CryptInt f_shown = default(CryptInt);

			public int shown
			{
				set { f_shown.value = value; }
				get { return f_shown.value; }
			}

		}

		public class Response : BaseResponse{}
	}
}
