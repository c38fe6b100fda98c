/*
 * Fetches stage progress for one area: the request carries areaId, and the response carries a list
 * of stages, each with its missions, waves, rewards, high score and first-clear time. The
 * constructor tags the call with ApiType.StageList, and ConvertRequestToJson serializes the
 * request through JsonHelper. Either ConvertJsonToResponse or CreateOfflineResponse then fills
 * response. Each value in Mission, Stage and the request is held in a Crypt field and reached
 * through a property that reads or writes its value.
 */
using System.Collections.Generic;
using static Evlelia.Network;

namespace Evlelia.Api
{
	/// <summary>
	/// ステージ進捗取得クラス
	/// </summary>
	public class StageList : Base
	{
		/// <summary>
		/// One mission of a stage, with its clear flag and the reward it grants; each property
		/// passes straight through to its Crypt field.
		/// </summary>
		public class Mission
		{
			private CryptInt    f_id		= new CryptInt();
			private CryptBool	f_cleared	= new CryptBool();
			private CryptInt 	f_rewardType= new CryptInt();	//!< 報酬種別
			private CryptInt 	f_numRewards= new CryptInt();	//!< 報酬数量
			private CryptInt 	f_rewardId	= new CryptInt();	//!< 報酬ID

			public int			id			{ get { return f_id		.value; } set { f_id      .value = value; } }	//!< ミッションID
			public bool			cleared		{ get { return f_cleared.value; } set { f_cleared .value = value; } }	//!< ミッションにクリア

			public int			rewardType	{ get { return f_rewardType	.value; } set { f_rewardType .value = value; } }	//!< 報酬種別
			public int			numRewards	{ get { return f_numRewards	.value; } set { f_numRewards .value = value; } }	//!< 報酬数量
			public int			rewardId	{ get { return f_rewardId	.value; } set { f_rewardId   .value = value; } }	//!< 報酬ID
		}

		/// <summary>
		/// One wave of a stage: its id, throw limit and min and max counts, each behind a property
		/// over a Crypt field.
		/// </summary>
		public class Wave
		{
			private CryptInt	f_waveId;
			private CryptInt	f_numThrowLimit;

			/// <summary>ウェーブID</summary>
			public int waveId{ get { return f_waveId.value; } set { f_waveId.value = value; } }

			/// <summary>投擲回数制限.0なら無限</summary>
			public int numThrowLimit{ get { return f_numThrowLimit.value; } set { f_numThrowLimit.value = value; } }

			private CryptInt	f_min;

			/// <summary>最小出現数</summary>
			public int min {get { return f_min.value; } set { f_min.value = value; }}

			private CryptInt	f_max;

			/// <summary>最大出現数</summary>
			public int max {get { return f_max.value; } set { f_max.value = value; }}
		}

		public class Stage
		{
			private CryptInt    f_id			= new CryptInt();
			private CryptLong   f_highScore		= new CryptLong();
			private CryptLong   f_firstClearDt	= new CryptLong();
			private CryptInt 	f_rewardType	= new CryptInt();	//!< 報酬種別
			private CryptInt 	f_numRewards	= new CryptInt();	//!< 報酬数量
			private CryptInt 	f_rewardId		= new CryptInt();	//!< 報酬ID
			/// <summary>
			/// Starts as an empty list, like waves below, so a Stage built with new has no null
			/// missions or waves.
			/// </summary>
			public List< Mission >	missions	= new List< Mission >();

			/// <summary>ウェーブID</summary>
			private CryptInt f_waveId;
			public List<Wave> waves = new List<Wave>();

			public int  id			{ get { return f_id			.value; } set { f_id		.value = value; } }	//!< ステージID
			public long highScore	{ get { return f_highScore	.value; } set { f_highScore	.value = value; } }	//!< ハイスコア
			public long firstClearDt{ get { return f_firstClearDt.value; } set { f_firstClearDt.value = value; } }	//!< 初めてクリアした時刻

			public int	rewardType	{ get { return f_rewardType	.value; } set { f_rewardType.value = value; } }	//!< 報酬種別
			public int	numRewards	{ get { return f_numRewards	.value; } set { f_numRewards.value = value; } }	//!< 報酬数量
			public int	rewardId	{ get { return f_rewardId	.value; } set { f_rewardId  .value = value; } }	//!< 報酬ID

			public int waveId { get { return f_waveId.value; } set { f_waveId.value = value; } }
		}

		/// <summary>
		/// 通信リクエストを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Request : BaseRequest
		{
			/// <summary>
			/// The area whose stages are requested; ConvertRequestToJson serializes it into the
			/// body.
			/// </summary>
			private CryptInt f_areaId = new CryptInt();

			/// <summary>エリアID</summary>
			public int areaId{ get { return f_areaId.value; } set { f_areaId.value = value; } }
		}

		/// <summary>
		/// 通信レスポンスを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Response : BaseResponse
		{
			/// <summary>
			/// Not initialized, so it stays null until ConvertJsonToResponse fills it, and it is
			/// still null after CreateOfflineResponse.
			/// </summary>
			public List< Stage >	stages; //!< ステージ情報
		}

		public Response response;               //!< レスポンス 
		/// <summary>
		/// Hides Base's request through new; ConvertRequestToJson serializes this field, so set
		/// areaId here.
		/// </summary>
		public new Request request = new Request();						//!< リクエスト 

		/// <summary>
		/// 通信を生成する
		/// </summary>
		public StageList()
		{
			type = ApiType.StageList;
		}

		public override Header GetHeader()
		{
			// Null until ConvertJsonToResponse or CreateOfflineResponse has run.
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
			// The offline header reports success with error code 0, but stages is left null, so
			// callers must not assume a list.
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
		}
	}
}
