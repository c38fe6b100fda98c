/*
 * Submits a store receipt for a daily gacha and receives a success flag and the granted
 * characters. Compared with the Android call, the request holds only a receipt and the fixed test
 * value; the Response has the same result and GachaDraw.Chara list.
 */
using System.Collections.Generic;
using static Evlelia.Network;

namespace Evlelia.Api
{
    public class GachaDailyIOS : Base
    {
        public GachaDailyIOS()
        {
            type = ApiType.GachaDailyIOS;
        }
        
		public override Header GetHeader()
		{
			if( response != null )
			{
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
        /// Local success header only; result and charaIds are not populated.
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
            /// The only data field in this request, kept in a CryptString.
            /// </summary>
            private CryptString f_receipt = new CryptString();
            public string receipt {
                get { return f_receipt.value; }
                set { f_receipt.value = value; }
            }

            /// <summary>
            /// Read-only and fixed at 0; no setter exists.
            /// </summary>
            public int test {
                get { return 0; }
            }
        }

        public class Response : BaseResponse
        {
            public Response()
            {
            }

            private CryptBool f_result = new CryptBool();
            public bool result {
                get { return f_result.value; }
                set { f_result.value = value; }
            }
            /// <summary>
            /// Null unless parsing supplies it.
            /// </summary>
            public List<GachaDraw.Chara> charaIds;
        }
        public Response response;
        public Request request = new Request();
    }
}
