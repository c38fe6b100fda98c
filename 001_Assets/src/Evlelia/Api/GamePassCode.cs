/*
 * Retrieves a pass code for a game without sending any request data: ConvertRequestToJson returns
 * an empty string, and the parsed Response carries the header and passCode. Offline, only a
 * success header is produced.
 */
using static Evlelia.Network;

namespace Evlelia.Api
{
    public class GamePassCode : Base
    {
        public GamePassCode()
        {
            type = ApiType.GamePassCode;
        }
        
		public override Header GetHeader()
		{
			if( response != null )
			{
				return response.header;
			}
			return null;
		}

        /// <summary>
        /// The Request type has no fields, so there is no body to serialize.
        /// </summary>
        public override string ConvertRequestToJson()
        {
            return string.Empty;
        }
    
        public override void ConvertJsonToResponse()
        {
            response = JsonHelper.JsonToObject<Response>(responseData);
        }
        
        /// <summary>
        /// No passCode is created on the offline path.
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

        }

        public class Response : BaseResponse
        {
            public Response()
            {
            }

            /// <summary>
            /// Read and written only through passCode.
            /// </summary>
            private CryptString f_passCode = new CryptString();
            public string passCode {
                get { return f_passCode.value; }
                set { f_passCode.value = value; }
            }
        }
        public Response response;
        public Request request = new Request();
    }
}
