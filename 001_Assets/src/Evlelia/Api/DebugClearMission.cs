/*
 * Debug API call that sends a list of missions, each given by area ID, stage ID and clear count.
 * request is serialized through JsonHelper. The reply carries only the header. It is deserialized
 * from responseData or built by CreateOfflineResponse, and GetHeader returns null until one of the
 * two has run.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	public class DebugClearMission : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugClearMission ()
		{
			type = Network.ApiType.DebugClearMission;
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

		/// <summary>
		/// One mission entry. All three values are ints held in CryptInt wrappers, so setting a
		/// property writes through to the wrapper's value.
		/// </summary>
		public class Mission
		{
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

			private CryptInt f_clearNum = new CryptInt();
			public int clearNum {
				get {
					return this.f_clearNum.value;
				}
				set {
					this.f_clearNum.value = value;
				}
			}

		}

		public class Request : BaseRequest
		{
			/// <summary>
			/// Starts empty, so callers add Mission objects directly. An empty list still produces
			/// a request.
			/// </summary>
			public List<Mission> missions = new List<Mission>(); 
		}

		public class Response : BaseResponse
		{
		}
	}
}
