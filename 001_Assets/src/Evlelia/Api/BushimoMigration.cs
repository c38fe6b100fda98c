/*
 * Models an API call that sends a bushimoId and parses a reply extending PlayerDataGet.Response
 * with deviceId and userCode. It derives from PlayerDataGet and declares its own request and
 * response fields of the nested types below.
 */
namespace Evlelia.Api
{
	public class BushimoMigration : PlayerDataGet
	{
		public Response response;
		public Request request = new Request();

		public BushimoMigration()
		{
			type = Network.ApiType.BushimoMigration;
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
		/// Runs only PlayerDataGet's offline reply; nothing here assigns this class's response
		/// field, so GetHeader returns null until ConvertJsonToResponse runs.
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

		/// <summary>
		/// Inherits every field of PlayerDataGet.Response, so a parsed reply carries that data plus
		/// the two fields below.
		/// </summary>
		public class Response : PlayerDataGet.Response
		{
			private CryptString f_deviceId = default(CryptString);
			private CryptInt f_userCode = default(CryptInt);
			
			public string deviceId
			{
				set { f_deviceId.value = value; }
				get { return f_deviceId.value; }
			}

			public int userCode
			{
				set { f_userCode.value = value; }
				get { return f_userCode.value; }
			}
		}



	}
}
