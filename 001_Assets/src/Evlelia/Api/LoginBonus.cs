/*
 * Asks for the login bonus state with an empty request body. The reply carries the current day and
 * three kinds of Bonus data: a single loginbonus, a list named set, and a continueLoginbonus.
 * ConvertJsonToResponse fills response from responseData, and GetHeader yields null until a
 * response is stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia {
	namespace Api {
		public class LoginBonus : Base {
			public Response response;
			public Request request = new Request();
			/// <summary>
			/// One reward entry. Each of its four values sits in a CryptInt and is reached only
			/// through its property.
			/// </summary>
			public class Bonus {
				private CryptInt f_attachType = new CryptInt(); public int attachType { get { return f_attachType.value; } set { f_attachType.value = value; } }
				private CryptInt f_attachId = new CryptInt(); public int attachId { get { return f_attachId.value; } set { f_attachId.value = value; } }
				private CryptInt f_attachCnt = new CryptInt(); public int attachCnt { get { return f_attachCnt.value; } set { f_attachCnt.value = value; } }
				private CryptInt f_day = new CryptInt(); public int day { get { return f_day.value; } set { f_day.value = value; } }
			}
			public class Request : BaseRequest {
			}
			public class Response : BaseResponse {
				/// <summary>
				/// Unlike the other wrapper fields in these classes, f_currentDay is public, so
				/// callers can reach the CryptInt itself as well as the int property.
				/// </summary>
				public CryptInt f_currentDay = new CryptInt(); public int currentDay { get { return f_currentDay.value; } set { f_currentDay.value = value; } }
				public Bonus loginbonus;
				public List<Bonus> set;
				public Bonus continueLoginbonus;
			}
			public LoginBonus() {
				type = Network.ApiType.LoginBonus;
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
			/// <summary>
			/// Offline, only a success header is built. loginbonus, set and continueLoginbonus stay
			/// null and currentDay keeps whatever a fresh CryptInt holds, so callers must check for
			/// null before reading the bonuses.
			/// </summary>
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
