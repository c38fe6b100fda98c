/*
 * Models the friend-request call: the constructor sets ApiType.FriendRequest, and the request
 * object carries the target friend code that ConvertRequestToJson serializes. A reply is turned
 * into a header-only Response either by parsing responseData or by CreateOfflineResponse, which
 * builds a success header locally. GetHeader exposes that header once either step has run.
 */
using static Evlelia.Network;

namespace Evlelia.Api
{
    public class FriendRequest : Base
    {
        public FriendRequest()
        {
            type = ApiType.FriendRequest;
        }

        public override Header GetHeader()
        {
            if (response != null) {
                return response.header;
            }
            return null;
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
        /// Builds a reply with status Success, an empty status_param and error code 0, so later
        /// header checks see a clean result.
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

            /// <summary>
            /// The target code sits in a CryptInt wrapper and is reached only through the
            /// friendCode property.
            /// </summary>
            private CryptInt f_friendCode = new CryptInt();
            public int friendCode {
                get { return f_friendCode.value; }
                set { f_friendCode.value = value; }
            }
        }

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
