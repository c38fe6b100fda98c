/*
 * Reports that an advertisement movie was actually played, sending its ID and reward type. The
 * reply has no body beyond the base header. The request goes out as JSON, and the parsed reply
 * sets response. GetHeader reads that response's header and returns null before it exists.
 * CreateOfflineResponse makes a success header locally instead.
 */
namespace Evlelia.Api
{
	//------------------------------------------------------------------
	///<summary>
	///(ja)実際に広告が流れた時に送る用のクラス
	///</summary>
	//------------------------------------------------------------------
	public class AdvertisementShowedMovie : Base
	{
		public class Request : BaseRequest
		{
			public Request()
			{
			}

			private CryptString f_movieId;
			public string movieId { get { return f_movieId.value; } set { f_movieId.value = value; } }

			private CryptInt f_rewardType;
			public int rewardType { get { return f_rewardType.value; } set { f_rewardType.value = value; } }
		}

		public class Response : BaseResponse
		{
			public Response()
			{
			}
		}

		public Request request = new Request();
		public Response response = null;

		public AdvertisementShowedMovie()
		{
			type = Network.ApiType.AdvertisementShowedMovie;
		}

		public override Header GetHeader()
		{
			if (response != null) return response.header;
			return null;
		}

		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson(request);
		}

		public override void ConvertJsonToResponse()
		{
			// responseData must hold the reply before this runs; the result replaces any earlier
			// response.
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
	}
}
