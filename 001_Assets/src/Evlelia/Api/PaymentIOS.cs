/*
 * Sends a gold shop id together with a receipt string, and reads back one boolean result.
 * ConvertRequestToJson serializes the request, ConvertJsonToResponse parses responseData into
 * response, and GetHeader returns null until then. Offline, a success header is produced with
 * result left at its default, so no receipt is looked at.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PaymentIOS : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
				private CryptInt f_goldShopId = new CryptInt(); public int goldShopId { get { return f_goldShopId.value; } set { f_goldShopId.value = value; } }
				private CryptString f_receipt = new CryptString(); public string receipt { get { return f_receipt.value; } set { f_receipt.value = value; } }
				/// <summary>
				/// test has no setter and always returns 0.
				/// </summary>
				public int test { get { return 0; } }
			}
			public class Response : BaseResponse {
				private CryptBool f_result = new CryptBool(); public bool result { get { return f_result.value; } set { f_result.value = value; } }
			}
			public PaymentIOS() {
				type = Network.ApiType.PaymentIOS;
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
