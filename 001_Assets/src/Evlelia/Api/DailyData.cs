/*
 * Models an API call with no request body whose reply holds a daily mission id, a score and regDt.
 * Offline, the reply has a success header and these three keep their defaults.
 */
namespace Evlelia.Api
{
	public class DailyData : Base
	{
		public Response response;
		public Request request = new Request();

		public DailyData()
		{
			type = Network.ApiType.DailyData;
		}

		public override Header GetHeader()
		{
			if(response == null)
				return null;

			return response.header;
		}

		public override string ConvertRequestToJson()
		{
			// No body is sent; Request declares no fields.
			return string.Empty;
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

		public class Request : BaseRequest{}

		public class Response : BaseResponse
		{
			private CryptInt f_dailyMissionId = default(CryptInt);
			private CryptInt f_score = default(CryptInt);
			/// <summary>
			/// regDt is held as a long, unlike the two int fields beside it.
			/// </summary>
			private CryptLong f_regDt = default(CryptLong);

			public int dailyMissionId
			{
				set { f_dailyMissionId.value = value; }
				get { return f_dailyMissionId.value; }
			}
			
			public int score
			{
				set { f_score.value = value; }
				get { return f_score.value; }
			}
			
			public long regDt
			{
				set { f_regDt.value = value; }
				get { return f_regDt.value; }
			}
		}

	}

}
