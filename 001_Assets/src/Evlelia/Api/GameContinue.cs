/*
 * Sends a continue request for a game: the request names the gameId and a consumption type, and
 * the Response holds only the header. The reply is parsed from responseData or, offline, replaced
 * by a success header, and GetHeader returns it or null if neither has happened.
 */
using static Evlelia.Network;

namespace Evlelia.Api
{
    public class GameContinue : Base
    {
        public GameContinue()
        {
            type = ApiType.GameContinue;
        }
        
		/// <summary>
		/// Null-conditional form of the same header lookup used by the other API classes.
		/// </summary>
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
        /// Offline, the continue is reported as succeeded with error code 0.
        /// </summary>
        public override void CreateOfflineResponse() {
            response = new Response();
            response.header = new Header();
            response.header.status = Header.Status.Success;
            response.header.status_param = string.Empty;
            response.header.error_code = 0;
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
            /// An integer code sent with gameId; this class places no limits on its value.
            /// </summary>
            private CryptInt f_consumptionType = new CryptInt();
            public int consumptionType {
                get { return f_consumptionType.value; }
                set { f_consumptionType.value = value; }
            }
        }

        /// <summary>
        /// No body fields, so callers can read only the header.
        /// </summary>
        public class Response : BaseResponse
        {
            public Response()
            {
            }

        }
        public Response response;
        public Request request = new Request();
    }
}
