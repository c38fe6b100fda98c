/*
 * Describes the mail-list call, which sends an empty body and reads back a list of Mail entries.
 * Each entry holds an id, title, body, read status, attachment data and two long fields, limitDt
 * and regDt. ConvertJsonToResponse fills response from the inherited responseData through
 * JsonHelper, and CreateOfflineResponse sets only a success header. GetHeader returns null until
 * one of these has run.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	/// <summary>
	/// メール一覧
	/// </summary>
	public class MailList : Base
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
		public MailList()
		{
			type = Network.ApiType.MailList;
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
			// No request data is serialized, because the Request class here declares no fields.
			return string.Empty;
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
			// mails is not set here, so the offline response has a null mail list.
			response.header.error_code = 0;
		}

		#region namespace

		/// <summary>
		/// メールの情報
		/// </summary>
		public class Mail
		{
			private CryptInt f_mailId = new CryptInt();
			public int mailId
			{
				get { return f_mailId.value; }
				set { f_mailId.value = value; }
			}

			private CryptString f_body = new CryptString();
			public string body
			{
				get { return f_body.value; }
				set { f_body.value = value; }
			}

			private CryptString f_title = new CryptString();
			public string title
			{
				get { return f_title.value; }
				set { f_title.value = value; }
			}

			/// <summary>
			/// ステータス NEW 未読 READ 既読
			/// </summary>
			private CryptString f_status = new CryptString();
			/// <summary>
			/// status is a string, not an enum, so callers compare it as text.
			/// </summary>
			public string status
			{
				get { return f_status.value; }
				set { f_status.value = value; }
			}

			/// <summary>
			/// 添付タイプ(1:ジェム、2:ゴールド、3:経験値、4:スタミナ回復、5:キャラ、6:アイテム）
			/// </summary>
			private CryptInt f_attachType = new CryptInt();
			/// <summary>
			/// attachType, attachId and attachCnt together describe one attachment per mail, and
			/// nothing here checks that attachId is set only for the kinds listed above.
			/// </summary>
			public int attachType
			{
				get { return f_attachType.value; }
				set { f_attachType.value = value; }
			}

			/// <summary>
			/// 添付ID（5、6の場合のみ）
			/// </summary>
			private CryptInt f_attachId = new CryptInt();
			public int attachId
			{
				get { return f_attachId.value; }
				set { f_attachId.value = value; }
			}

			private CryptInt f_attachCnt = new CryptInt();
			public int attachCnt
			{
				get { return f_attachCnt.value; }
				set { f_attachCnt.value = value; }
			}

			/// <summary>
			/// limitDt and regDt are longs held in CryptLong wrappers.
			/// </summary>
			private CryptLong f_limitDt = new CryptLong();
			public long limitDt
			{
				get { return f_limitDt.value; }
				set { f_limitDt.value = value; }
			}

			private CryptLong f_regDt = new CryptLong();
			public long regDt
			{
				get { return f_regDt.value; }
				set { f_regDt.value = value; }
			}
		}

		#endregion
		#region namespace

		/// <summary>
		/// リクエストクラス
		/// </summary>
		public class Request : BaseRequest
		{
		}

		#endregion
		#region namespace

		/// <summary>
		/// レスポンスクラス
		/// </summary>
		public class Response : BaseResponse
		{
			/// <summary>
			/// mails has no initializer and stays null unless JSON parsing or the caller sets it.
			/// </summary>
			public List<Mail> mails;
		}

		#endregion
	}
}
