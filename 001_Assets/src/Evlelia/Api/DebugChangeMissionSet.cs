/*
 * Models a debug API call that sends an areaId and a setNo and expects a header-only reply.
 */
namespace Evlelia.Api
{
	public class DebugChangeMissionSet : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugChangeMissionSet()
		{
			type = Network.ApiType.DebugChangeMissionSet;
		}

		public override Header GetHeader()
		{
			if(response == null)
				return null;

			return response.header;
		}

		public override string ConvertRequestToJson()
		{
			// Both request fields go into one body.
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
			/// Both start at the CryptInt default; set both before ConvertRequestToJson.
			/// </summary>
			private CryptInt f_areaId = default(CryptInt);
			private CryptInt f_setNo = default(CryptInt);
			
			public int areaId
			{
				set { f_areaId.value = value; }
				get { return f_areaId.value; }
			}
			
			public int setNo
			{
				set { f_setNo.value = value; }
				get { return f_setNo.value; }
			}
			
		}

		public class Response : BaseResponse{}
	}

}
