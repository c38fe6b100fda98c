/*
 * Sends the reward type of an advertisement movie and receives what to play: whether to show a
 * movie, its type and ID, a playable count and two gold counts. The request goes out as JSON, and
 * the parsed reply replaces response. GetHeader returns that response's header. In offline mode
 * only a success header is built.
 */
namespace Evlelia.Api
{
	//------------------------------------------------------------------
	///<summary>
	///(ja)広告動画の情報を送る用のクラス
	///</summary>
	//------------------------------------------------------------------
	public class AdvertisementMovieData : Base
	{
		public class Request : BaseRequest
		{
			public Request()
			{
			}
			
			/// <summary>
			/// Each property in this file passes straight through to its wrapper's value, so
			/// callers read and write plain values and never touch the wrapper itself.
			/// </summary>
			private CryptInt f_rewardType;
			public int rewardType { get { return f_rewardType.value; } set { f_rewardType.value = value; } }
		}
		
		public class Response : BaseResponse
		{
			public Response()
			{
			}

			private CryptBool f_showMovie;
			public bool showMovie { get { return f_showMovie.value; } set { f_showMovie.value = value; } }

			private CryptInt f_movieType;
			public int movieType { get { return f_movieType.value; } set { f_movieType.value = value; } }

			private CryptString f_movieId;
			public string movieId { get { return f_movieId.value; } set { f_movieId.value = value; } }

			private CryptInt f_playableCnt;
			public int playableCnt { get { return f_playableCnt.value; } set { f_playableCnt.value = value; } }
			
			private CryptInt f_freeGoldCnt;
			public int freeGoldCnt { get { return f_freeGoldCnt.value; } set { f_freeGoldCnt.value = value; } }
			
			private CryptInt f_chargeGoldCnt;
			public int chargeGoldCnt { get { return f_chargeGoldCnt.value; } set { f_chargeGoldCnt.value = value; } }
			
		}
		
		public Request request = new Request();
		public Response response = null;
		
		public AdvertisementMovieData()
		{
			type = Network.ApiType.AdvertisementMovieData;
		}
		
		public override Header GetHeader()
		{
			// Null before any response has been parsed or built locally.
			if (response != null) return response.header;
			return null;
		}
		
		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson(request);
		}
		
		public override void ConvertJsonToResponse()
		{
			// Needs responseData filled with the server reply first; the previous response object
			// is discarded.
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		public override void CreateOfflineResponse()
		{
			// Only the header is filled in. showMovie, movieType, movieId and the counts keep
			// whatever a freshly constructed Response holds, so offline callers get no movie data
			// from the server.
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
		}
	}
}
