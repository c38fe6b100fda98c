/*
 * Sends a gold shop id and a device number, and reads back one boolean result.
 * ConvertRequestToJson serializes the whole request object, so both properties should be set
 * before the call goes out. The reply is parsed from responseData into response. Offline, only a
 * success header is produced and result keeps its default.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PaymentCheckBirth : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
				private CryptInt f_goldShopId = new CryptInt(); public int goldShopId { get { return f_goldShopId.value; } set { f_goldShopId.value = value; } }
				/// <summary>
				/// The wrapper is constructed with 1, so device holds 1 unless a caller overwrites
				/// it.
				/// </summary>
				private CryptInt f_device = new CryptInt(1); public int device { get { return f_device.value; } set { f_device.value = value; } }
			}
			public class Response : BaseResponse {
				private CryptBool f_result = new CryptBool(); public bool result { get { return f_result.value; } set { f_result.value = value; } }
			}
			public PaymentCheckBirth() {
				type = Network.ApiType.PaymentCheckBirth;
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
