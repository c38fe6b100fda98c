/*
 * Saves progress for one stage: the request carries areaId and stageId, serialized through
 * JsonHelper, and the response carries only the header from BaseResponse. response is null until
 * ConvertJsonToResponse or CreateOfflineResponse runs, and until then GetHeader returns null.
 */
using static Evlelia.Network;

namespace Evlelia.Api
{
	/// <summary>
	/// ステージ進捗保存クラス
	/// </summary>
	public class StageSave : Base
	{
		/// <summary>
		/// 通信リクエストを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Request : BaseRequest
		{
			private CryptInt f_areaId  = new CryptInt();
			private CryptInt f_stageId = new CryptInt();

			/// <summary>エリアID</summary>
			public int areaId{ get { return f_areaId.value; } set { f_areaId.value = value; } }

			/// <summary>ステージID</summary>
			public int stageId{ get { return f_stageId.value; } set { f_stageId.value = value; } }
		}

		/// <summary>
		/// 通信レスポンスを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Response : BaseResponse
		{
		}

		public Response response;               //!< レスポンス 
		/// <summary>
		/// Hides Base's request through new, so set areaId and stageId on this field before
		/// ConvertRequestToJson runs.
		/// </summary>
		public new Request request = new Request();						//!< リクエスト 

		/// <summary>
		/// 通信を生成する
		/// </summary>
		public StageSave()
		{
			type = ApiType.StageSave;
		}

		public override Header GetHeader()
		{
			return ( response != null ) ? response.header : null;
		}

		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson( request );
		}

		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject< Response >( responseData );
		}

		public override void CreateOfflineResponse()
		{
			// 正常終了
			response = new Response();
			// Offline, the call is reported as a success with error code 0; the response has
			// nothing beyond the header to fill.
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
		}
	}
}
