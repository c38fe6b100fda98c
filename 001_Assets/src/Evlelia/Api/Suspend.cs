/*
 * Sends an empty body and expects only a header in reply. ConvertJsonToResponse parses
 * responseData into response, and GetHeader returns null until then. CreateOfflineResponse returns
 * a bare success header built locally.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class Suspend : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
			}
			public class Response : BaseResponse {
			}
			public Suspend() {
				type = Network.ApiType.Suspend;
			}
			public override Header GetHeader() {
				return response != null ? response.header : null;
			}
			public override string ConvertRequestToJson() {
				return string.Empty;
			}
			public override void ConvertJsonToResponse() {
				response = JsonHelper.JsonToObject<Response>(responseData);
			}
			public override void CreateOfflineResponse() {
				response = new Response();
				response.header = new Header();
				response.header.status = Header.Status.Success;
				response.header.status_param = string.Empty;
				response.header.error_code = 0;
			}
		}
	}
}
