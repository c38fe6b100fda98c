/*
 * Models a debug API call that sends one mstCharaId and receives a single character record:
 * charaId, mstCharaId, levelcap, exp and lastGetDt. These fields sit directly on Response rather
 * than in a list. Offline, they keep their defaults under a success header.
 */
namespace Evlelia.Api
{
	public class DebugAddChara : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugAddChara()
		{
			type = Network.ApiType.DebugAddChara;
		}

		public override Header GetHeader()
		{
			if(response == null)
				return null;

			return response.header;
		}

		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson(request);
		}

		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}

		public override void CreateOfflineResponse()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;

		}

		public class Request : BaseRequest
		{
			/// <summary>
			/// This is the only request field, and it is what ConvertRequestToJson sends.
			/// </summary>
			private CryptInt f_mstCharaId = default(CryptInt);

			public int mstCharaId
			{
				set { f_mstCharaId.value = value; }
				get { return f_mstCharaId.value; }
			}

		}

		public class Response : BaseResponse
		{
			/// <summary>
			/// The reply carries both charaId and mstCharaId as separate values.
			/// </summary>
			private CryptInt f_charaId = default(CryptInt);
			private CryptInt f_mstCharaId = default(CryptInt);
			private CryptInt f_levelcap = default(CryptInt);
			private CryptInt f_exp = default(CryptInt);
			/// <summary>
			/// This is a CryptLong, whereas DebugAddAll.Character stores lastGetDt as a CryptInt.
			/// </summary>
			private CryptLong f_lastGetDt = default(CryptLong);

			public int charaId
			{
				set { f_charaId.value = value; }
				get { return f_charaId.value; }
			}

			public int mstCharaId
			{
				set { f_mstCharaId.value = value; }
				get { return f_mstCharaId.value; }
			}

			public int levelcap
			{
				set { f_levelcap.value = value; }
				get { return f_levelcap.value; }
			}

			public int exp
			{
				set { f_exp.value = value; }
				get { return f_exp.value; }
			}

			public long lastGetDt
			{
				set { f_lastGetDt.value = value; }
				get { return f_lastGetDt.value; }
			}

		}

	}
}
