/*
 * API call that fetches event IDs, open area IDs and open stages, and sends no request body. The
 * reply is deserialized from responseData into Response. CreateOfflineResponse builds a success
 * header along with three empty lists.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	public class EventList : Base
	{
		public Response response;
		public Request request = new Request();

		public EventList ()
		{
			type = Network.ApiType.EventList;
		}

		public override Header GetHeader ()
		{
			if(response != null) return response.header; return null;
		}
		
		public override string ConvertRequestToJson ()
		{
			return string.Empty;
		}
		
		public override void ConvertJsonToResponse ()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		public override void CreateOfflineResponse ()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;
			// The offline path sets every list to an empty list rather than leaving it null, so
			// code that loops over them works without a server.
			response.eventId = new List<int> ();
			response.openAreaId = new List<int> ();
			response.openStage = new List<Stage> ();

		}

		/// <summary>
		/// An open stage, given as an area ID paired with a stage ID, each held in a CryptInt.
		/// </summary>
		public class Stage
		{
			private CryptInt f_areaId = new CryptInt();
			public int areaId {
				get {
					return this.f_areaId.value;
				}
				set {
					this.f_areaId.value = value;
				}
			}

			private CryptInt f_stageId = new CryptInt();
			public int stageId {
				get {
					return this.f_stageId.value;
				}
				set {
					this.f_stageId.value = value;
				}
			}

		}

		public class Request : BaseRequest
		{
		}

		public class Response : BaseResponse
		{
			public List<int> eventId;
			public List<int> openAreaId;
			public List<Stage> openStage;
		}
	}
}
