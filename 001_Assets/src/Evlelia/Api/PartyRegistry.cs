/*
 * Describes the party-registration call. It sends a list of Team entries together with a team
 * number and a changeStatus list, and it receives a response that holds only the header. The
 * request goes out through JsonHelper, and CreateOfflineResponse builds a success header without
 * server data.
 */
namespace Evlelia.Api
{
	/// <summary>
	/// パーティ編成.
	/// </summary>
	public class PartyRegistry : Base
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
		public PartyRegistry()
		{
			type = Network.ApiType.PartyRegistry;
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
		public override string ConvertRequestToJson()
		{
			// Serializes the whole request, including every Team in teams.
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
			response.header.error_code = 0;
		}

		/// <summary>
		/// チーム情報
		/// </summary>
		public class Team
		{
			private CryptInt f_teamNo = new CryptInt();
			public int teamNo
			{
				get { return f_teamNo.value; }
				set { f_teamNo.value = value; }
			}

			/// <summary>
			/// characters is a fixed array of six ints that all start at 0; unlike the other
			/// scalars, it is not held in a wrapper.
			/// </summary>
			public int[] characters = new int[6];

			private CryptInt f_leader = new CryptInt();
			public int leader
			{
				get { return f_leader.value; }
				set { f_leader.value = value; }
			}

			/// <summary>
			/// combinationIds starts as an empty list of ints.
			/// </summary>
			public System.Collections.Generic.List<int> combinationIds = new System.Collections.Generic.List<int>();
		}

		/// <summary>
		/// リクエスト情報
		/// </summary>
		public class Request : BaseRequest
		{
			/// <summary>
			/// チーム情報
			/// </summary>
			public System.Collections.Generic.List<Team> teams = new System.Collections.Generic.List<Team>();

			/// <summary>
			/// This teamNo is separate from the teamNo on each Team in teams.
			/// </summary>
			private CryptInt f_teamNo = new CryptInt();
			public int teamNo
			{
				get { return f_teamNo.value; }
				set { f_teamNo.value = value; }
			}

			/// <summary>
			/// changeStatus starts empty and is a plain List&lt;int&gt;.
			/// </summary>
			public System.Collections.Generic.List<int> changeStatus = new System.Collections.Generic.List<int>();
		}

		/// <summary>
		/// レスポンス情報
		/// </summary>
		public class Response : BaseResponse
		{
		}
	}
}
