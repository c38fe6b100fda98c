/*
 * Sends one coin shop id and reads back a boolean result. The request is serialized with
 * JsonHelper, the reply is parsed from responseData into response, and GetHeader returns null
 * until a response is stored. The offline response carries only a success header and leaves result
 * at the CryptBool default.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PaymentCoin : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
				/// <summary>
				/// Set this before ConvertRequestToJson runs, because it is the only value the
				/// request carries.
				/// </summary>
				private CryptInt f_coinShopId = new CryptInt(); public int coinShopId { get { return f_coinShopId.value; } set { f_coinShopId.value = value; } }
			}
			public class Response : BaseResponse {
				private CryptBool f_result = new CryptBool(); public bool result { get { return f_result.value; } set { f_result.value = value; } }
			}
			public PaymentCoin() {
				type = Network.ApiType.PaymentCoin;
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
