/*
 * Models an API call that posts a bushimoId and gets back only a header. Its Response adds no
 * fields to BaseResponse, so the outcome is read from GetHeader alone.
 */
namespace Evlelia.Api
{
	public class BushimoSend : Base
	{
		public Response response;
		public Request request = new Request();

		public BushimoSend()
		{
			type = Network.ApiType.BushimoSend;
		}

		public override Header GetHeader()
		{
			if(response == null)
				return null;

			return response.header;
		}

		public override string ConvertRequestToJson()
		{
			// The body contains only bushimoId.
			return JsonHelper.ObjectToJson(request);
		}

		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}

		public override void CreateOfflineResponse()
		{
			// The offline reply is a success header with error_code 0 and an empty status_param.
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;

		}

		public class Request : BaseRequest
		{
			private CryptString f_bushimoId = default(CryptString);

			public string bushimoId
			{
				set { f_bushimoId.value = value; }
				get { return f_bushimoId.value; }
			}

		}

		public class Response : BaseResponse
		{
		}

	}

}
