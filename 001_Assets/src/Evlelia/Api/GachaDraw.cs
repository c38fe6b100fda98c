/*
 * Performs a gacha draw: the request sends a draw count that starts at 1, the gacha id and a pass
 * code, and the Response returns one item, gold and coin totals and the characters obtained.
 * ConvertJsonToResponse parses responseData into that Response, and CreateOfflineResponse creates
 * only a success header. The nested Chara type is also reused by the daily-gacha replies and by
 * GachaGain, which subclasses this class. Every numeric or string value is held in a private Crypt
 * wrapper and is reached only through a plain property of the same name.
 */
using System.Collections.Generic;
using static Evlelia.Network;

namespace Evlelia.Api
{
    public class GachaDraw : Base
    {
        public GachaDraw()
        {
            type = ApiType.GachaDraw;
        }
        
		/// <summary>
		/// Null until response has been set by parsing or by the offline builder.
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
        /// item and charaIds stay null and gold and coin keep their wrapper defaults, so offline
        /// callers get no draw results.
        /// </summary>
        public override void CreateOfflineResponse() {
            response = new Response();
            response.header = new Header();
            response.header.status = Header.Status.Success;
            response.header.status_param = string.Empty;
            response.header.error_code = 0;
        }

        /// <summary>
        /// One character received from a draw; it also appears in GachaDailyAndroid and
        /// GachaDailyIOS responses.
        /// </summary>
        public class Chara
        {
            private CryptInt f_charaId = new CryptInt();
            public int charaId {
                get { return f_charaId.value; }
                set { f_charaId.value = value; }
            }
            
            private CryptInt f_mstCharaId = new CryptInt();
            public int mstCharaId {
                get { return f_mstCharaId.value; }
                set { f_mstCharaId.value = value; }
            }
            
            private CryptInt f_levelcap = new CryptInt();
            public int levelcap {
                get { return f_levelcap.value; }
                set { f_levelcap.value = value; }
            }
            
            private CryptInt f_exp = new CryptInt();
            public int exp {
                get { return f_exp.value; }
                set { f_exp.value = value; }
            }
            
            /// <summary>
            /// The only long-valued field of Chara, kept in a CryptLong instead of a CryptInt.
            /// </summary>
            private CryptLong f_lastGetDt = new CryptLong();
            public long lastGetDt {
                get { return f_lastGetDt.value; }
                set { f_lastGetDt.value = value; }
            }
        }
        
        /// <summary>
        /// An item entry as an id and a count.
        /// </summary>
        public class Item
        {
            private CryptInt f_id = new CryptInt();
            public int id {
                get { return f_id.value; }
                set { f_id.value = value; }
            }

            private CryptInt f_cnt = new CryptInt();
            public int cnt {
                get { return f_cnt.value; }
                set { f_cnt.value = value; }
            }
        }

        public class Request : BaseRequest
        {
            public Request()
            {
            }

            /// <summary>
            /// Begins at 1, so a request sent without setting count asks for a single draw.
            /// </summary>
            private CryptInt f_count = new CryptInt( 1 );
            public int count {
                get { return f_count.value; }
                set { f_count.value = value; }
            }

            private CryptInt f_gachaId = new CryptInt();
            public int gachaId {
                get { return f_gachaId.value; }
                set { f_gachaId.value = value; }
            }

            /// <summary>
            /// Sent with the draw; the value comes from the caller, for example a code returned by
            /// GachaPassCode or GachaDailyPassCode.
            /// </summary>
            private CryptString f_passCode = new CryptString();
            public string passCode {
                get { return f_passCode.value; }
                set { f_passCode.value = value; }
            }
        }

        public class Response : BaseResponse
        {
            public Response()
            {
            }

            /// <summary>
            /// A single Item, not a list; null on the offline path.
            /// </summary>
            public Item item;

            private CryptInt f_gold = new CryptInt();
            public int gold {
                get { return f_gold.value; }
                set { f_gold.value = value; }
            }

            private CryptInt f_coin = new CryptInt();
            public int coin {
                get { return f_coin.value; }
                set { f_coin.value = value; }
            }

            /// <summary>
            /// The characters granted by the draw, null unless the JSON supplies them.
            /// </summary>
            public List<Chara> charaIds;
        }
        public Response response;
        public Request request = new Request();
    }
}
