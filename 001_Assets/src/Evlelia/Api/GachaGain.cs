/*
 * Reuses the whole GachaDraw flow and response, changing only the request so that it also sends a
 * list of character ids.
 */
using System.Collections.Generic;
using static Evlelia.Network;

namespace Evlelia.Api
{
    // GachaDrawとはリクエストの中身だけ違う
    public class GachaGain : GachaDraw
    {
        public GachaGain()
        {
            type = ApiType.GachaGain;
        }
        
        /// <summary>
        /// Required because the request field declared here hides the inherited one; without this
        /// override the inherited method would serialize the base request and drop the chara list.
        /// </summary>
        public override string ConvertRequestToJson()
        {
            return JsonHelper.ObjectToJson(request);
        }
    
        public new class Request : GachaDraw.Request
        {
            public Request()
            {
            }
            /// <summary>
            /// Starts empty, so the list is never null when it is serialized.
            /// </summary>
            public List<int> chara = new List<int>();
        }
        public new Request request = new Request();
    }
}
