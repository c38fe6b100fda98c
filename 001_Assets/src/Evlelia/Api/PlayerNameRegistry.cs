/*
 * Sends a player name and expects only a header back, since Response has no fields. The request is
 * serialized with JsonHelper and the reply parsed from responseData. Offline, a bare success
 * header is returned.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PlayerNameRegistry : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
				/// <summary>
				/// The name goes out as given; this class does no length or content check.
				/// </summary>
				private CryptString f_name = new CryptString(); public string name { get { return f_name.value; } set { f_name.value = value; } }
			}
			public class Response : BaseResponse {
			}
			public PlayerNameRegistry() {
				type = Network.ApiType.PlayerNameRegistry;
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
