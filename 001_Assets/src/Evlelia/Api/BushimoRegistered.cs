/*
 * Models an API call that sends a bushimoId and parses a reply holding an integer isRegistered. It
 * derives from PlayerDataGet, but its Response extends BaseResponse rather than
 * PlayerDataGet.Response.
 */
namespace Evlelia.Api
{
	public class BushimoRegistered : PlayerDataGet
	{
		public Response response;
		public Request request = new Request();
		
		public BushimoRegistered()
		{
			type = Network.ApiType.BushimoRegistered;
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
		
		/// <summary>
		/// Delegates to PlayerDataGet's offline reply; this class's response field is not assigned
		/// here.
		/// </summary>
		public override void CreateOfflineResponse()
		{
			base.CreateOfflineResponse();
			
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
			public CryptInt f_isRegistered = default(CryptInt);

			/// <summary>
			/// Carried as an int, not a bool.
			/// </summary>
			public int isRegistered
			{
				set { f_isRegistered.value = value; }
				get { return f_isRegistered.value; }
			}

		}
	}
}
