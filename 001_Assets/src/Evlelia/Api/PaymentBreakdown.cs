/*
 * Describes a call that sends no request body and reads back two counts, freeGoldCnt and
 * chargeGoldCnt. GetHeader returns null until ConvertJsonToResponse or CreateOfflineResponse has
 * set response.
 */
namespace Evlelia.Api
{
	/// <summary>
	/// 内訳出力API
	/// </summary>
	public class PaymentBreakdown : Base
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
		public PaymentBreakdown()
		{
			type = Network.ApiType.PaymentBreakdown;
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
			// Returns an empty string, since Request declares no fields.
			return string.Empty;
		}

		/// <summary>
		/// responseのJSONをオブジェクトに変換
		/// </summary>
		public override void ConvertJsonToResponse()
		{
			// Replaces any earlier response with the one parsed from responseData.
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
			// The offline response sets only the header; both counts keep the starting value of
			// their CryptInt wrappers.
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
			/// Both counts are ints held in CryptInt wrappers and are read and written through
			/// their properties.
			/// </summary>
			private CryptInt f_freeGoldCnt = new CryptInt();
			public int freeGoldCnt
			{
				get { return f_freeGoldCnt.value; }
				set { f_freeGoldCnt.value = value; }
			}

			private CryptInt f_chargeGoldCnt = new CryptInt();
			public int chargeGoldCnt
			{
				get { return f_chargeGoldCnt.value; }
				set { f_chargeGoldCnt.value = value; }
			}
		}
	}
}
