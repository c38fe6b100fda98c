/*
 * Describes the home-update call, which sends no request body and reads back a response with
 * existsNewInfoDt, existsUnreadMail and existsUnreadFriendDetail. GetHeader returns null until
 * ConvertJsonToResponse or CreateOfflineResponse has set response.
 */
namespace Evlelia.Api
{
	/// <summary>
	/// ホーム更新API
	/// </summary>
	public class HomeUpdate : Base
	{
		/// <summary>
		/// responseのJSONをデシリアライズしたオブジェクト
		/// </summary>
		public Response response;

		/// <summary>
		/// requestのJSONをシリアライズするオブジェクト
		/// </summary>
		public Request request = new Request();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HomeUpdate()
		{
			type = Network.ApiType.HomeUpdate;
		}

		/// <summary>
		/// サーバーレスポンスのヘッダ部分を返す
		/// </summary>
		public override Header GetHeader()
		{
			return (response != null)? response.header: null;
		}

		/// <summary>
		/// requestのオブジェクトをJSONに変換
		/// </summary>
		/// <returns></returns>
		public override string ConvertRequestToJson()
		{
			// Returns an empty string instead of serializing request, since this Request class
			// declares no fields of its own.
			return string.Empty;
		}

		/// <summary>
		/// responseのJSONをオブジェクトに変換
		/// </summary>
		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}

		/// <summary>
		/// 通信なし用のレスポンス生成
		/// </summary>
		public override void CreateOfflineResponse()
		{
			// The offline response sets only the header; the three response fields keep whatever
			// their wrappers start with.
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
		}

		/// <summary>
		/// リクエストクラス
		/// </summary>
		public class Request : BaseRequest
		{
		}

		/// <summary>
		/// レスポンスクラス
		/// </summary>
		public class Response : BaseResponse
		{
			/// <summary>
			/// existsNewInfoDt is a long in a CryptLong, while the two unread flags are ints in
			/// CryptInt wrappers.
			/// </summary>
			private CryptLong f_existsNewInfoDt = new CryptLong();
			public long existsNewInfoDt
			{
				get { return f_existsNewInfoDt.value; }
				set { f_existsNewInfoDt.value = value; }
			}

			private CryptInt f_existsUnreadMail = new CryptInt();
			public int existsUnreadMail
			{
				get { return f_existsUnreadMail.value; }
				set { f_existsUnreadMail.value = value; }
			}

			private CryptInt f_existsUnreadFriendDetail = new CryptInt();
			public int existsUnreadFriendDetail
			{
				get { return f_existsUnreadFriendDetail.value; }
				set { f_existsUnreadFriendDetail.value = value; }
			}
		}
	}
}
