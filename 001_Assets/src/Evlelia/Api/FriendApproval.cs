/*
 * API call that sends one friend code. request is serialized through JsonHelper. The reply is
 * deserialized from responseData or, offline, built as a success header with error code 0.
 * GetHeader returns null until one of those two has filled response.
 */
namespace Evlelia.Api
{
	public class FriendApproval : Base
	{
		public Response response;
		public Request request = new Request();

		public FriendApproval ()
		{
			type = Network.ApiType.FriendApproval;
		}

		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
		public override string ConvertRequestToJson ()
		{
			return JsonHelper.ObjectToJson(request);
		}
		
		public override void ConvertJsonToResponse ()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		public override void CreateOfflineResponse ()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;

		}

		public class Request : BaseRequest
		{
			/// <summary>
			/// Held in a CryptInt and read and written as a plain int.
			/// </summary>
			private CryptInt f_friendCode = new CryptInt();
			public int friendCode {
				get {
					return this.f_friendCode.value;
				}
				set {
					this.f_friendCode.value = value;
				}
			}

		}

		public class Response : BaseResponse
		{
		}
	}
}
