/*
 * Asks whether a daily gacha can be used: the request names a gacha, a daily gacha and a device
 * value, and the Response comes back with the header and one boolean result. ConvertJsonToResponse
 * fills it from responseData; CreateOfflineResponse supplies only a success header, so result
 * keeps the CryptBool's initial value on that path.
 */
using static Evlelia.Network;

namespace Evlelia.Api
{
    public class GachaCheckDaily : Base
    {
        public GachaCheckDaily()
        {
            type = ApiType.GachaCheckDaily;
        }
        
		/// <summary>
		/// Returns null before any response has been parsed or built.
		/// </summary>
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
        /// Sets only header fields; result is left at whatever a fresh CryptBool holds.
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

            private CryptInt f_gachaId = new CryptInt();
            public int gachaId {
                get { return f_gachaId.value; }
                set { f_gachaId.value = value; }
            }

            /// <summary>
            /// Sent alongside gachaId; both are separate values, each held in its own CryptInt.
            /// </summary>
            private CryptInt f_dailyGachaId = new CryptInt();
            public int dailyGachaId {
                get { return f_dailyGachaId.value; }
                set { f_dailyGachaId.value = value; }
            }

            /// <summary>
            /// Starts at 1 through the CryptInt constructor, so the request carries 1 unless the
            /// caller assigns another value.
            /// </summary>
            private CryptInt f_device = new CryptInt( 1 );
            public int device {
                get { return f_device.value; }
                set { f_device.value = value; }
            }
        }

        public class Response : BaseResponse
        {
            public Response()
            {
            }

            /// <summary>
            /// The single answer of this call, read through the result property.
            /// </summary>
            private CryptBool f_result = new CryptBool();
            public bool result {
                get { return f_result.value; }
                set { f_result.value = value; }
            }
        }
        public Response response;
        public Request request = new Request();
    }
}
