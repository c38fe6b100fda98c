/*
 * Saves one tutorial's progress: the request carries only tutorialId, serialized through
 * JsonHelper, and the response has just the BaseResponse header. CreateOfflineResponse reports
 * success with error code 0, and GetHeader returns null until a response exists.
 */
using static Evlelia.Network;

namespace Evlelia.Api
{
	/// <summary>
	/// チュートリアル進捗保存クラス
	/// </summary>
	public class TutorialSave : Base
	{
		/// <summary>
		/// 通信リクエストを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Request : BaseRequest
		{
			private CryptInt f_tutorialId = new CryptInt();
			/// <summary>
			/// Held in a Crypt field; set it on the request field before ConvertRequestToJson runs.
			/// </summary>
			public int tutorialId{ get { return f_tutorialId.value; } set { f_tutorialId.value = value; } }				//!< チュートリアルID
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
		/// Hides Base's request through new; all overrides in this class use this field.
		/// </summary>
		public new Request request = new Request();						//!< リクエスト 

		/// <summary>
		/// 通信を生成する
		/// </summary>
		public TutorialSave()
		{
			type = ApiType.TutorialSave;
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
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
		}
	}
}
