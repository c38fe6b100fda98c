namespace Evlelia.Api
{
	/// <summary>
	/// 未読のメール存在確認
	/// </summary>
	public class MailUnread : Base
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
		public MailUnread()
		{
			// Identifies this call to the network layer; each API class sets its own ApiType in
			// its constructor.
			type = Network.ApiType.MailUnread;
		}

		/// <summary>
		/// サーバーレスポンスのヘッダ部分を返す
		/// </summary>
		public override Header GetHeader()
		{
			// Null until ConvertJsonToResponse or CreateOfflineResponse has run, so callers get no
			// header before then.
			if(response != null)
			{
				return response.header;
			}

			return null;
		}

		/// <summary>
		/// requestのオブジェクトをJSONに変換
		/// </summary>
		/// <returns></returns>
		public override string ConvertRequestToJson()
		{
			// The Request has no fields, so an empty string is returned instead of serialized
			// JSON.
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
			// Offline stub: a success header with error code 0. The exists field is not assigned
			// here.
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
		}

		#region namespace

		/// <summary>
		/// リクエストクラス
		/// </summary>
		public class Request : BaseRequest
		{
		}

		#endregion
		#region namespace

		/// <summary>
		/// レスポンスクラス
		/// </summary>
		public class Response : BaseResponse
		{
			/// <summary>
			/// 0：なし 1：あり
			/// </summary>
			private CryptInt f_exists = new CryptInt();
			public int exists
			{
				get { return f_exists.value; }
				set { f_exists.value = value; }
			}
		}

		#endregion
	}
}
