/*
 * Debug API call that sends an area ID and a stage ID. The constructor sets type, and request is
 * serialized through JsonHelper. The reply is deserialized from responseData or built offline as a
 * success header with error code 0. GetHeader returns null before either has run.
 */
namespace Evlelia.Api
{
	public class DebugChangeWaveSet : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugChangeWaveSet ()
		{
			type = Network.ApiType.DebugChangeWaveSet;
		}

		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
		public override string ConvertRequestToJson ()
		{
			return JsonHelper.ObjectToJson(request);
		}
		
		public override void ConvertJsonToResponse ()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		public override void CreateOfflineResponse ()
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
			/// Both IDs are stored in CryptInt wrappers and exposed as plain ints through their
			/// value member.
			/// </summary>
			private CryptInt f_areaId = new CryptInt();
			public int areaId {
				get {
					return this.f_areaId.value;
				}
				set {
					this.f_areaId.value = value;
				}
			}

			private CryptInt f_stageId = new CryptInt();
			public int stageId {
				get {
					return this.f_stageId.value;
				}
				set {
					this.f_stageId.value = value;
				}
			}

		}

		public class Response : BaseResponse
		{
		}
	}
}
