/*
 * Login call that sends an empty body and gets back two login counters. The constructor tags the
 * call with its ApiType. Once the network layer fills responseData, ConvertJsonToResponse parses
 * it into response; until then GetHeader returns null. CreateOfflineResponse builds a successful
 * reply locally instead, with both counters at zero.
 */
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class Login : Base {
			public Response response;
			public Request request = new Request();

			public class Request : BaseRequest {
			}

			public class LoginData {
				/// <summary>
				/// Each counter lives in a CryptInt field and is read or written only through the
				/// property beside it.
				/// </summary>
				private CryptInt f_totalLoginCnt = new CryptInt(); public int totalLoginCnt { get { return f_totalLoginCnt.value; } set { f_totalLoginCnt.value = value; } }
				private CryptInt f_continueLoginCnt = new CryptInt(); public int continueLoginCnt { get { return f_continueLoginCnt.value; } set { f_continueLoginCnt.value = value; } }
			}
			public class Response : BaseResponse {
				public LoginData loginData;
			}
			public Login() {
				type = Network.ApiType.Login;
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
				response.loginData = new LoginData();
				response.loginData.totalLoginCnt = 0;
				response.loginData.continueLoginCnt = 0;
			}
		}
	}
}
