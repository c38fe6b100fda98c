/*
 * Describes the mail-receive call. The request lists the ids of the mails to take, and the
 * response returns successList with one Mail entry per mail received. Each Mail carries its
 * attachment type, id and count, plus one Item and one Chara object. Request and response pass
 * through JsonHelper, and GetHeader returns null until a response exists.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	/// <summary>
	/// メールを受け取る
	/// </summary>
	public class MailReceive : Base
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
		public MailReceive()
		{
			type = Network.ApiType.MailReceive;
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
			// successList is not created offline, so readers must handle a null list.
			response.header.error_code = 0;
		}

		#region namespace

		/// <summary>
		/// キャラの情報
		/// </summary>
		public class Chara
		{
			/// <summary>
			/// Chara holds a character's ids, level cap, experience and a long lastGetDt, each in a
			/// wrapper.
			/// </summary>
			private CryptInt f_charaId = new CryptInt();
			public int charaId
			{
				get { return f_charaId.value; }
				set { f_charaId.value = value; }
			}

			private CryptInt f_mstCharaId = new CryptInt();
			public int mstCharaId
			{
				get { return f_mstCharaId.value; }
				set { f_mstCharaId.value = value; }
			}

			private CryptInt f_levelcap = new CryptInt();
			public int levelcap
			{
				get { return f_levelcap.value; }
				set { f_levelcap.value = value; }
			}

			private CryptInt f_exp = new CryptInt();
			public int exp
			{
				get { return f_exp.value; }
				set { f_exp.value = value; }
			}

			private CryptLong f_lastGetDt = new CryptLong();
			public long lastGetDt
			{
				get { return f_lastGetDt.value; }
				set { f_lastGetDt.value = value; }
			}
		}

		#endregion
		#region namespace

		/// <summary>
		/// 道具の情報
		/// </summary>
		public class Item
		{
			/// <summary>
			/// Item holds a reward type, a reward id and a count, each in a CryptInt.
			/// </summary>
			private CryptInt f_rewardType = new CryptInt();
			public int rewardType
			{
				get { return f_rewardType.value; }
				set { f_rewardType.value = value; }
			}

			private CryptInt f_rewardId = new CryptInt();
			public int rewardId
			{
				get { return f_rewardId.value; }
				set { f_rewardId.value = value; }
			}

			private CryptInt f_num = new CryptInt();
			public int num
			{
				get { return f_num.value; }
				set { f_num.value = value; }
			}
		}

		#endregion
		#region namespace

		/// <summary>
		/// メール情報
		/// </summary>
		public class Mail
		{
			/// <summary>
			/// This Mail has only id and attachment fields; title, body and status belong to
			/// MailList.Mail, which is a separate class.
			/// </summary>
			private CryptInt f_mailId = new CryptInt();
			public int mailId
			{
				get { return f_mailId.value; }
				set { f_mailId.value = value; }
			}

			private CryptInt f_attachType = new CryptInt();
			public int attachType
			{
				get { return f_attachType.value; }
				set { f_attachType.value = value; }
			}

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
			/// items and charas are single objects despite their plural names, and they stay null
			/// until set.
			/// </summary>
			public Item items;

			public Chara charas;
		}

		#endregion
		#region namespace

		/// <summary>
		/// リクエストクラス
		/// </summary>
		public class Request : BaseRequest
		{
			/// <summary>
			/// mailId starts empty; add one id for each mail to receive before
			/// ConvertRequestToJson.
			/// </summary>
			public List<int> mailId = new List<int>();
		}

		#endregion
		#region namespace

		/// <summary>
		/// レスポンスクラス
		/// </summary>
		public class Response : BaseResponse
		{
			/// <summary>
			/// 受取成功したメールのリスト
			/// </summary>
			public List<Mail> successList;
		}

		#endregion
	}
}
