/*
 * Fetches the gachas on offer; no request body is sent, and the Response lists GachaInfo entries
 * with an id, a draw maximum and a banner path. ConvertJsonToResponse fills that list from
 * responseData. CreateOfflineResponse instead builds three entries locally from fixed ids, taking
 * limits from TownHouseAssistant and banner paths from Data.GetGachaInfo.
 */
using System.Collections.Generic;
using static Evlelia.Network;

namespace Evlelia.Api
{
    public class GachaList : Base
    {
        public GachaList()
        {
            type = ApiType.GachaList;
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
        /// Request has no fields, so nothing is serialized.
        /// </summary>
        public override string ConvertRequestToJson()
        {
            return string.Empty;
        }
    
        public override void ConvertJsonToResponse()
        {
            response = JsonHelper.JsonToObject<Response>(responseData);
        }
        
        public override void CreateOfflineResponse() {
            response = new Response();
            response.header = new Header();
            response.header.status = Header.Status.Success;
            response.header.status_param = string.Empty;
            response.header.error_code = 0;
            
            // Used only for the ids that are not special-cased below.
            var ass = new TownHouseAssistant();
            var datas = new int[]{
                21200101,
                21200218,
                21100102,
            };
            // Each fixed id becomes one GachaInfo appended in array order, so the offline list
            // always has exactly three entries.
            foreach( var gachaId in datas ) {
                var gacha = new GachaInfo();
                gacha.gachaId = gachaId;
                // The first id is given a hard-coded limit of 10; the other two ask GetDrawbleMax
                // for theirs.
                if( gachaId == 21200101 ) {
                    gacha.max = 10;
                } else {
                    gacha.max = ass.GetDrawbleMax(gachaId);
                }
                // Reads backGroundPath from the gacha's entry in Data; this step depends on Data
                // having an entry for each of the three ids.
                gacha.bannerPath = Data.GetGachaInfo(gachaId).backGroundPath;
                response.gachas.Add(gacha);
            }
        }

        public class GachaInfo
        {
            private CryptInt f_gachaId = new CryptInt();
            public int gachaId {
                get { return f_gachaId.value; }
                set { f_gachaId.value = value; }
            }

            /// <summary>
            /// Defaults to 10 when a parsed entry has no value for it.
            /// </summary>
            private CryptInt f_max = new CryptInt( 10 );
            public int max {
                get { return f_max.value; }
                set { f_max.value = value; }
            }
            
            private CryptString f_bannerPath = new CryptString();
            public string bannerPath {
                get { return f_bannerPath.value; }
                set { f_bannerPath.value = value; }
            }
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
            /// Created with the Response, so the Add calls in CreateOfflineResponse never meet a
            /// null list.
            /// </summary>
            public List<GachaInfo> gachas = new List<GachaInfo>();
        }
        public Response response;
        public Request request = new Request();
    }
}
