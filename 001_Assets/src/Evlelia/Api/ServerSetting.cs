/*
 * Fetches the server settings: the request has no fields and sends an empty body, and the response
 * holds the API, webview, asset and support URLs. Base drives the exchange through the overrides
 * here. ConvertJsonToResponse or CreateOfflineResponse fills response, and GetHeader returns a
 * header only after one of them has run.
 */
using static Evlelia.Network;

namespace Evlelia.Api
{
	/// <summary>
	/// サーバー情報取得クラス
	/// </summary>
	public class ServerSetting : Base
	{
		/// <summary>
		/// 通信リクエストを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Request : BaseRequest
		{
		}

		/// <summary>
		/// 通信レスポンスを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Response : BaseResponse
		{
			/// <summary>
			/// These fields start from the Network path constants, so a Response built with new, as
			/// in CreateOfflineResponse, carries these defaults.
			/// </summary>
			private CryptString f_apiPath     = new CryptString( Network.PATH_API );
			private CryptString f_webPath     = new CryptString( Network.PATH_WEBVIEW );
			private CryptString f_assetsPath  = new CryptString( Network.PATH_ASSETS );
			private CryptString f_supportPath = new CryptString();	//!< デフォルトブラウザ用URL (2016.01.20 追加)

			public string apiPath		{ get { return f_apiPath.value; }		set { f_apiPath.value = value; } }	//!< APIサーバURL
			public string webPath		{ get { return f_webPath.value; }		set { f_webPath.value = value; } }	//!< 内蔵ブラウザパス
			public string assetsPath	{ get { return f_assetsPath.value; }	set { f_assetsPath.value = value; } }//!< AssetBundlesのURL
			public string supportPath	{ get { return f_supportPath.value; }	set { f_supportPath.value = value; } }//!< デフォルトブラウザ用URL
		}

		public Response				response;										//!< レスポンス 
		/// <summary>
		/// Declared with new, so it hides Base's request; code that sees this object as Base
		/// reaches the base field, not this one.
		/// </summary>
		public new Request			request = new Request();						//!< リクエスト 

		/// <summary>
		/// 通信を生成する
		/// </summary>
		public ServerSetting()
		{
			type = ApiType.ServerSetting;
		}

		/// <summary>
		/// ヘッダーを取得する
		/// </summary>
		/// <returns>ヘッダー</returns>
		public override Header GetHeader()
		{
			if ( response != null )
			{
				return response.header;
			}
			return null;
		}

		/// <summary>
		/// リクエストデータをJSON文字列へ変換する
		/// </summary>
		/// <returns>JSON文字列</returns>
		public override string ConvertRequestToJson()
		{
			// The request has no fields, so an empty string is sent instead of serialized JSON.
			return string.Empty;
		}

		/// <summary>
		/// レスポンスデータをJSONから変換する
		/// </summary>
		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject< Response >( responseData );
		}

		/// <summary>
		/// オフライン時用のレスポンスデータを生成する
		/// </summary>
		public override void CreateOfflineResponse()
		{
			// 正常終了
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
		}
	}
}
