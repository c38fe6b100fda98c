/*
 * Issues an access code for a device. The request carries the device ID and is serialized to JSON;
 * the reply is parsed into Response, and GetHeader exposes that response's header. Both fields sit
 * in CryptString wrappers behind plain string properties. CreateOfflineResponse builds the
 * response locally instead, with a success header and a fixed code.
 */
namespace Evlelia.Api
{
	//------------------------------------------------------------------
	///<summary>
	///(ja)引き継ぎコード発行　クラス
	///</summary>
	//------------------------------------------------------------------
	public class AccessCodeCreate : Base
	{
		public class Request : BaseRequest
		{
			public Request()
			{
			}

			private CryptString f_device_id;
			public string device_id { get { return f_device_id.value; } set { f_device_id.value = value; } }
		}

		public class Response : BaseResponse
		{
			public Response()
			{
			}
			
			private CryptString f_access_code;
			public string access_code { get { return f_access_code.value; } set { f_access_code.value = value; } }
		}

		public Request request = new Request();
		public Response response = null;

		public AccessCodeCreate()
		{
			type = Network.ApiType.AccessCodeCreate;
		}

		public override Header GetHeader()
		{
			// Stays null until ConvertJsonToResponse or CreateOfflineResponse has set response.
			if (response != null) return response.header;
			return null;
		}

		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson(request);
		}

		public override void ConvertJsonToResponse()
		{
			// Reads responseData, so that must already hold the server reply; any earlier response
			// is replaced.
			response = JsonHelper.JsonToObject<Response>(responseData);
		}

		public override void CreateOfflineResponse()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
			response.access_code = "ABCDEFGHIJKLMN";
		}
	}
}
