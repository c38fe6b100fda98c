/*
 * Sends a consumption type number and expects only a header back, since Response adds no fields.
 * The request is serialized with JsonHelper and the reply is parsed from responseData. Offline, a
 * success header is returned with nothing else.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PaymentGuts : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
				/// <summary>
				/// Set this before ConvertRequestToJson runs, because its value is the whole
				/// content of the request.
				/// </summary>
				private CryptInt f_consumptionType = new CryptInt(); public int consumptionType { get { return f_consumptionType.value; } set { f_consumptionType.value = value; } }
			}
			public class Response : BaseResponse {
			}
			public PaymentGuts() {
				type = Network.ApiType.PaymentGuts;
			}
			public override Header GetHeader() {
				if (response != null) {
					return response.header;
				}
				return null;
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
