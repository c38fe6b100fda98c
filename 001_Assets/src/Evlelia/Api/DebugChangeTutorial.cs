/*
 * Debug API call that sends a list of tutorial IDs and receives rewards and reward characters.
 * request is serialized through JsonHelper, and ConvertJsonToResponse deserializes responseData
 * into Response, whose lists use the nested Reward and Chara types. CreateOfflineResponse fills
 * only the header. GetHeader returns null until response exists.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	public class DebugChangeTutorial : Base
	{
		public Response response;
		public Request request = new Request();

		public DebugChangeTutorial ()
		{
			type = Network.ApiType.DebugChangeTutorial;
		}

		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
		public override string ConvertRequestToJson ()
		{
			return JsonHelper.ObjectToJson(request);
		}
		
		public override void ConvertJsonToResponse ()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		public override void CreateOfflineResponse ()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;

		}

		/// <summary>
		/// Character entry in the reply. Each field sits in a CryptInt or CryptLong wrapper behind
		/// a plain property; lastGetDt is the only 64-bit value.
		/// </summary>
		public class Chara
		{
			private CryptInt f_charaId = new CryptInt();
			public int charaId {
				get {
					return this.f_charaId.value;
				}
				set {
					this.f_charaId.value = value;
				}
			}

			private CryptInt f_mstCharaId = new CryptInt();
			public int mstCharaId {
				get {
					return this.f_mstCharaId.value;
				}
				set {
					this.f_mstCharaId.value = value;
				}
			}

			private CryptInt f_levelcap = new CryptInt();
			public int levelcap {
				get {
					return this.f_levelcap.value;
				}
				set {
					this.f_levelcap.value = value;
				}
			}

			private CryptInt f_exp = new CryptInt();
			public int exp {
				get {
					return this.f_exp.value;
				}
				set {
					this.f_exp.value = value;
				}
			}

			private CryptLong f_lastGetDt = new CryptLong();
			public long lastGetDt {
				get {
					return this.f_lastGetDt.value;
				}
				set {
					this.f_lastGetDt.value = value;
				}
			}

		}

		/// <summary>
		/// Reward entry in the reply, made of three ints, each held in a CryptInt.
		/// </summary>
		public class Reward
		{
			private CryptInt f_rewardType = new CryptInt();
			public int rewardType {
				get {
					return this.f_rewardType.value;
				}
				set {
					this.f_rewardType.value = value;
				}
			}

			private CryptInt f_rewardId = new CryptInt();
			public int rewardId {
				get {
					return this.f_rewardId.value;
				}
				set {
					this.f_rewardId.value = value;
				}
			}

			private CryptInt f_num = new CryptInt();
			public int num {
				get {
					return this.f_num.value;
				}
				set {
					this.f_num.value = value;
				}
			}

		}

		public class Request : BaseRequest
		{
			/// <summary>
			/// Starts as an empty list, so callers can add IDs without creating the list first.
			/// </summary>
			public List<int> tutorialId = new List<int>(); 
		}

		public class Response : BaseResponse
		{
			/// <summary>
			/// Both lists stay null after CreateOfflineResponse, so code that reads them offline
			/// must check for null.
			/// </summary>
			public List<Reward> rewards;
			public List<Chara> rewardCharas;
		}
	}
}
