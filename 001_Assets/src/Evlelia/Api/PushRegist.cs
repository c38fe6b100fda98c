/*
 * Sends a registration id string and an OS number, and expects only a header back. The request
 * object is serialized with JsonHelper, the reply is parsed into response, and GetHeader returns
 * null until one exists. Offline, a bare success header is returned.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PushRegist : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
				private CryptString f_registId = new CryptString(); public string registId { get { return f_registId.value; } set { f_registId.value = value; } }
				/// <summary>
				/// A plain number on this side; this class does no mapping from platform to value.
				/// </summary>
				private CryptInt f_osId = new CryptInt(); public int osId { get { return f_osId.value; } set { f_osId.value = value; } }
			}
			public class Response : BaseResponse {
			}
			public PushRegist() {
				type = Network.ApiType.PushRegist;
			}
			public override Header GetHeader() {
				return response != null ? response.header : null;
			}
			public override string ConvertRequestToJson() {
				return JsonHelper.ObjectToJson(request);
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
