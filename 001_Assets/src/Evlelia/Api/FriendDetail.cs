/*
 * API call with no request body that reads back three counts. ConvertRequestToJson returns an
 * empty string, and ConvertJsonToResponse fills Response from responseData. CreateOfflineResponse
 * sets only the header, so offline the counts keep whatever default their CryptInt wrappers hold.
 * GetHeader returns null until response exists.
 */
namespace Evlelia.Api
{
	public class FriendDetail : Base
	{
		public Response response;
		public Request request = new Request();

		public FriendDetail ()
		{
			type = Network.ApiType.FriendDetail;
		}

		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
		public override string ConvertRequestToJson ()
		{
			return string.Empty;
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
		}

		public class Response : BaseResponse
		{
			/// <summary>
			/// Each count is an int held in a CryptInt and reached through its value member; the
			/// three are read and written independently.
			/// </summary>
			private CryptInt f_listUnlookCnt = new CryptInt();
			public int listUnlookCnt {
				get {
					return this.f_listUnlookCnt.value;
				}
				set {
					this.f_listUnlookCnt.value = value;
				}
			}

			private CryptInt f_requestListUnlookCnt = new CryptInt();
			public int requestListUnlookCnt {
				get {
					return this.f_requestListUnlookCnt.value;
				}
				set {
					this.f_requestListUnlookCnt.value = value;
				}
			}

			private CryptInt f_frinedCnt = new CryptInt();
			public int frinedCnt {
				get {
					return this.f_frinedCnt.value;
				}
				set {
					this.f_frinedCnt.value = value;
				}
			}

		}
	}
}
