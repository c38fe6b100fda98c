/*
 * Sends a birth year and month and expects only a header in reply, since Response has no fields.
 * The request is serialized with JsonHelper and the reply parsed from responseData. The offline
 * path returns a bare success header.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PlayerBirth : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
				/// <summary>
				/// There is no range check here: whatever year and month the caller sets is what
				/// the request object holds.
				/// </summary>
				private CryptInt f_year = new CryptInt(); public int year { get { return f_year.value; } set { f_year.value = value; } }
				private CryptInt f_month = new CryptInt(); public int month { get { return f_month.value; } set { f_month.value = value; } }
			}
			public class Response : BaseResponse {
			}
			public PlayerBirth() {
				type = Network.ApiType.PlayerBirth;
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
