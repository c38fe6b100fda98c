/*
 * Reports a reached tutorial phase: the request carries tutorialId and phaseNum, and the response
 * lists the rewards granted and the character records returned with them. Reward and Chara are
 * data holders whose properties read and write Crypt fields. As in the other API calls, the
 * constructor sets ApiType.TutorialEvent and ConvertRequestToJson serializes request through
 * JsonHelper. response is filled either from responseData or by CreateOfflineResponse.
 */
using System.Collections.Generic;
using static Evlelia.Network;

namespace Evlelia.Api
{
	/// <summary>
	/// チュートリアルイベント通信クラス
	/// </summary>
	public class TutorialEvent : Base
	{
		/// <summary>
		/// 通信リクエストを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Request : BaseRequest
		{
			private CryptInt f_tutorialId = new CryptInt();		//!< チュートリアルID
			private CryptInt f_phaseNum   = new CryptInt();		//!< 達成したフェーズ番号(1～)

			public int tutorialId	{ get { return f_tutorialId.value; }	set { f_tutorialId.value = value; } }	//!< チュートリアルID
			public int phaseNum		{ get { return f_phaseNum.value; }		set { f_phaseNum.value = value; } }		//!< 達成したフェーズ番号(1～)
		}

		/// <summary>
		/// Character record returned in rewardCharas, with its ids, level cap, experience and
		/// last-get time each held in a Crypt field.
		/// </summary>
		public class Chara
		{
			private CryptInt		f_charaId	 = new CryptInt();
			private CryptInt		f_mstCharaId = new CryptInt();
			private CryptInt		f_levelcap	 = new CryptInt();
			private CryptInt		f_exp		 = new CryptInt();
			private CryptLong		f_lastGetDt	 = new CryptLong();

			public int charaId		{ get { return f_charaId.value; }		set { f_charaId.value = value; } }
			public int mstCharaId	{ get { return f_mstCharaId.value; }	set	{ f_mstCharaId.value = value; } }
			public int levelcap		{ get { return f_levelcap.value; }		set { f_levelcap.value = value; } }
			public int exp			{ get { return f_exp.value; }			set { f_exp.value = value; } }
			public long lastGetDt	{ get { return f_lastGetDt.value; }		set { f_lastGetDt.value = value; } }
		}
		/// <summary>
		/// One granted reward, given as type, id and quantity.
		/// </summary>
		public class Reward
		{
			private CryptInt		f_rewardType = new CryptInt();
			private CryptInt		f_rewardId   = new CryptInt();
			private CryptInt		f_num		 = new CryptInt();	//!< 報酬数量
			/// <summary>
			/// 報酬種別
			/// </summary>
			/// <value>The reward type.</value>
			public int rewardType	{ get {return f_rewardType.value;}		set {f_rewardType.value = value;} }

			/// <summary>
			/// 報酬ID
			/// </summary>
			/// <value>The reward identifier.</value>
			public int rewardId		{ get {return f_rewardId.value;}		set {f_rewardId.value = value;} }

			/// <summary>
			/// 報酬数量
			/// </summary>
			/// <value>The number.</value>
			public int num			{ get {return f_num.value;}				set {f_num.value = value;} }
		}

		/// <summary>
		/// 通信レスポンスを生成する
		/// </summary>
		/// <returns>生成した</returns>
		public class Response : BaseResponse
		{
			public List<TutorialEvent.Reward> rewards;
			public List< TutorialEvent.Chara > rewardCharas;	//!< 更新キャラクター情報
		}

		public Response response;               //!< レスポンス 
		/// <summary>
		/// Hides Base's request through new; set tutorialId and phaseNum here before
		/// ConvertRequestToJson runs.
		/// </summary>
		public new Request request = new Request();						//!< リクエスト 

		/// <summary>
		/// 通信を生成する
		/// </summary>
		public TutorialEvent()
		{
			type = ApiType.TutorialEvent;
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
			// The offline header reports success with error code 0 but grants nothing, because
			// rewards and rewardCharas stay null.
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
		}
	}
}
