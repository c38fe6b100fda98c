/*
 * Models a debug API call that sends four integers (areaId, type, rewardId and num) and expects a
 * header-only reply.
 */
namespace Evlelia.Api
{
	public class DebugAreaDropCount : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugAreaDropCount()
		{
			// This sets Base.type, the ApiType tag, which is separate from Request.type below.
			type = Network.ApiType.DebugAreaDropCount;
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
			/// All four fields start at the CryptInt default and are serialized together.
			/// </summary>
			private CryptInt f_areaId = default(CryptInt);
			private CryptInt f_type = default(CryptInt);
			private CryptInt f_rewardId = default(CryptInt);
			private CryptInt f_num = default(CryptInt);

			public int areaId
			{
				set { f_areaId.value = value; }
				get { return f_areaId.value; }
			}

			/// <summary>
			/// An int payload field of the request, unrelated to the Network.ApiType tag stored in
			/// Base.type.
			/// </summary>
			public int type
			{
				set { f_type.value = value; }
				get { return f_type.value; }
			}

			public int rewardId
			{
				set { f_rewardId.value = value; }
				get { return f_rewardId.value; }
			}

			public int num
			{
				set { f_num.value = value; }
				get { return f_num.value; }
			}

		}

		public class Response : BaseResponse{}
	}
}
