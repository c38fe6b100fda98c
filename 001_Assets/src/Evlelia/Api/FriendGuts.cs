/*
 * API call that sends one friend code and receives a dailyMissionId. request is serialized through
 * JsonHelper. The reply is deserialized from responseData or built offline. The offline reply has
 * only a success header, so dailyMissionId is not set on that path. GetHeader returns null until
 * response has been filled.
 */
namespace Evlelia.Api
{
	public class FriendGuts : Base
	{
		public Response response;
		public Request request = new Request();

		/// <summary>
		/// FriendGuts用コンストラクタ
		/// </summary>
		public FriendGuts ()
		{
			type = Network.ApiType.FriendGuts;
		}

		/// <summary>
		/// Header取得
		/// </summary>
		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
		/// <summary>
		/// requestデータjson変換
		/// </summary>
		public override string ConvertRequestToJson ()
		{
			return JsonHelper.ObjectToJson(request);
		}
		
		/// <summary>
		/// responseデータjson変換
		/// </summary>
		public override void ConvertJsonToResponse ()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		/// <summary>
		/// オフラインレスポンス生成
		/// </summary>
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
			/// <summary>
			/// The only value the reply adds to BaseResponse, held in a CryptInt like the request
			/// field.
			/// </summary>
			private CryptInt f_dailyMissionId = new CryptInt();
			public int dailyMissionId {
				get {
					return this.f_dailyMissionId.value;
				}
				set {
					this.f_dailyMissionId.value = value;
				}
			}

		}
	}
}
