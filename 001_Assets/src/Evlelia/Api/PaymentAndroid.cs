/*
 * Describes the Android payment-verification call. The request carries a goldShopId, a receipt and
 * a signature, and the response carries a bool result. CreateOfflineResponse returns a success
 * header without contacting the server.
 */
namespace Evlelia.Api
{
	/// <summary>
	/// Android課金認証 API
	/// </summary>
	public class PaymentAndroid : Base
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
		public PaymentAndroid()
		{
			type = Network.ApiType.PaymentAndroid;
		}

		/// <summary>
		/// サーバーレスポンスのヘッダ部分を返す
		/// </summary>
		public override Header GetHeader()
		{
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
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			// result is not set offline, so it keeps the starting value of its CryptBool.
			response.header.error_code = 0;
		}

		/// <summary>
		/// リクエストクラス
		/// </summary>
		public class Request : BaseRequest
		{
			/// <summary>
			/// goldShopId is an int kept in a CryptInt.
			/// </summary>
			private CryptInt f_goldShopId = new CryptInt();
			public int goldShopId
			{
				get { return f_goldShopId.value; }
				set { f_goldShopId.value = value; }
			}

			/// <summary>
			/// receipt and signature are strings held in CryptString wrappers, and the caller sets
			/// them before ConvertRequestToJson.
			/// </summary>
			private CryptString f_receipt = new CryptString();
			public string receipt
			{
				get { return f_receipt.value; }
				set { f_receipt.value = value; }
			}

			private CryptString f_signature = new CryptString();
			public string signature
			{
				get { return f_signature.value; }
				set { f_signature.value = value; }
			}

			/// <summary>
			/// test has only a getter and always returns 0; it has no wrapper and cannot be set.
			/// </summary>
			public int test
			{
				get { return 0; }
			}
		}

		/// <summary>
		/// レスポンスクラス
		/// </summary>
		public class Response : BaseResponse
		{
			/// <summary>
			/// result is a bool kept in a CryptBool.
			/// </summary>
			private CryptBool f_result = new CryptBool();
			public bool result
			{
				get { return f_result.value; }
				set { f_result.value = value; }
			}
		}
	}
}
