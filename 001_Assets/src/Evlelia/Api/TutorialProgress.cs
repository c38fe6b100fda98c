/*
 * Fetches tutorial progress as a list of tutorial ids. The request has no fields but is still
 * serialized through JsonHelper. response and its header stay null until ConvertJsonToResponse or
 * CreateOfflineResponse runs.
 */
using System.Collections.Generic;
using static Evlelia.Network;

namespace Evlelia.Api
{
	/// <summary>
	/// チュートリアル進捗取得クラス
	/// </summary>
	public class TutorialProgress : Base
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
			/// CreateOfflineResponse leaves this null, so offline callers get a success header with
			/// no ids.
			/// </summary>
			public List< int > tutorialIds;	//!< チュートリアルID
		}

		public Response response;               //!< レスポンス 
		public new Request request = new Request();						//!< リクエスト 

		/// <summary>
		/// 通信を生成する
		/// </summary>
		public TutorialProgress()
		{
			type = ApiType.TutorialProgress;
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
