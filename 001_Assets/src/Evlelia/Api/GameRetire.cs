/*
 * Reports that a game was abandoned: the request sends the gameId and the daily mission's id and
 * score, and the Response returns the header, a daily mission id and an expired-area flag.
 * ConvertJsonToResponse parses the reply from responseData; CreateOfflineResponse supplies just a
 * success header, leaving the other two fields at their wrapper defaults. This class uses its own
 * smaller Mission type with only id and score rather than the one in GameEnd.
 */
using static Evlelia.Network;

namespace Evlelia.Api
{
    public class GameRetire : Base
    {
        public GameRetire()
        {
            type = ApiType.GameRetire;
        }
        
		public override Header GetHeader()
		{
			return response != null ? response.header : null;
		}

        public override string ConvertRequestToJson()
        {
            return JsonHelper.ObjectToJson(request);
        }
    
        public override void ConvertJsonToResponse()
        {
            response = JsonHelper.JsonToObject<Response>(responseData);
        }
        
        /// <summary>
        /// Only header fields are set offline.
        /// </summary>
        public override void CreateOfflineResponse() {
            response = new Response();
            response.header = new Header();
            response.header.status = Header.Status.Success;
            response.header.status_param = string.Empty;
            response.header.error_code = 0;
        }

        /// <summary>
        /// Carries just missionId and score, without the clear flag and reward fields that
        /// GameEnd.Mission has.
        /// </summary>
        public class Mission
        {
            private CryptInt f_missionId = new CryptInt();
            public int missionId {
                get { return f_missionId.value; }
                set { f_missionId.value = value; }
            }
            
            private CryptInt f_score = new CryptInt();
            public int score {
                get { return f_score.value; }
                set { f_score.value = value; }
            }
        }

        public class Request : BaseRequest
        {
            public Request()
            {
            }

            private CryptInt f_gameId = new CryptInt();
            public int gameId {
                get { return f_gameId.value; }
                set { f_gameId.value = value; }
            }
            /// <summary>
            /// Created together with the request, so dailymission is never null when serialized,
            /// even if the caller sets nothing.
            /// </summary>
            public GameRetire.Mission dailymission = new GameRetire.Mission();
        }

        public class Response : BaseResponse
        {
            public Response()
            {
            }

            /// <summary>
            /// Taken from the server reply; left at its default on the offline path.
            /// </summary>
            private CryptInt f_dailyMissionId = new CryptInt();
            public int dailyMissionId {
                get { return f_dailyMissionId.value; }
                set { f_dailyMissionId.value = value; }
            }

			private CryptBool f_isExpiredArea = new CryptBool();
			public bool isExpiredArea {
				get { return f_isExpiredArea.value; }
				set { f_isExpiredArea.value = value; }
			}
        }
        public Response response;
        public Request request = new Request();
    }
}
