using System.Collections.Generic;

namespace Evlelia.Api
{
	/// <summary>
	/// Sends the ids in mailId. errorMailIds lists the ones that failed.
	/// </summary>
	public class MailRead : Base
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
		public MailRead()
		{
			type = Network.ApiType.MailRead;
		}

		/// <summary>
		/// サーバーレスポンスのヘッダ部分を返す
		/// </summary>
		public override Header GetHeader()
		{
			// Returns null until a response has been parsed or created offline.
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
			return JsonHelper.ObjectToJson(request);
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
			// The offline response leaves errorMailIds null, so callers must check it before
			// iterating.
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
			/// <summary>
			/// Starts empty, not null. Several ids can go in one call.
			/// </summary>
			public List<int> mailId = new List<int>();
		}

		/// <summary>
		/// レスポンスクラス
		/// </summary>
		public class Response : BaseResponse
		{
			/// <summary>
			/// 失敗したメールのID
			/// </summary>
			public List<int> errorMailIds;
		}
	}
}
