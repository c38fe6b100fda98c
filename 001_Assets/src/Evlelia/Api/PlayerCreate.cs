/*
 * Creation call that sends an empty body and gets back a numeric user code and a device id. The
 * parsed reply fills response, and GetHeader returns null until one exists. Offline, fixed values
 * for both fields are returned along with a success header.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class PlayerCreate : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
				private CryptString f_device_id = new CryptString(); public string device_id { get { return f_device_id.value; } set { f_device_id.value = value; } }
			}
			public class Response : BaseResponse {
				private CryptInt f_userCode = new CryptInt(); public int userCode { get { return f_userCode.value; } set { f_userCode.value = value; } }
				private CryptString f_deviceId = new CryptString(); public string deviceId { get { return f_deviceId.value; } set { f_deviceId.value = value; } }
			}
			public PlayerCreate() {
				type = Network.ApiType.PlayerCreate;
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
				// Both values are literals, so every offline creation yields the same user code
				// and device id.
				response.userCode = 12345678;
				response.deviceId = "A0B1C2D3E4F5G6H7";
			}
		}
	}
}
