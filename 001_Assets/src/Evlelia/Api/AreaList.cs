/*
 * Fetches the player's progress. The reply holds area lists for main scenario, sub scenario, event
 * and training-place areas, the IDs of open areas, and the open stages as area and stage pairs.
 * The request sends no body. The parsed reply becomes response, and GetHeader returns its header.
 * Offline, only a success header is created.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	//------------------------------------------------------------------
	///<summary>
	///(ja)現在の進行状況を取得　クラス
	///</summary>
	//------------------------------------------------------------------
	public class AreaList : Base
	{
		public class Request : BaseRequest
		{
			public Request()
			{
			}
		}
		
		public class Response : BaseResponse
		{
			public List<AreaInfo> mainScenarioAreas;
			public List<AreaInfo> subScenarioAreas;
			public List<AreaInfo> eventAreas;
			public List<AreaInfo> trainingPlaceAreas;
			public List<int> openAreaId;
			/// <summary>
			/// Each Stage entry pairs a stage ID with the ID of the area it belongs to.
			/// </summary>
			public List<Stage> openStage;
		}
		
		public class AreaInfo
		{
			private CryptInt f_areaId;
			public int areaId { get { return f_areaId.value; } set { f_areaId.value = value; } }
			
			private CryptLong f_firstPlayDt;
			public long firstPlayDt { get { return f_firstPlayDt.value; } set { f_firstPlayDt.value = value; } }
			
			private CryptInt f_clearMissionCnt;
			public int clearMissionCnt { get { return f_clearMissionCnt.value; } set { f_clearMissionCnt.value = value; } }
		}
		
		public class Stage
		{
			private CryptInt f_areaId;
			public int areaId { get { return f_areaId.value; } set { f_areaId.value = value; } }
			
			private CryptInt f_stageId;
			public int stageId { get { return f_stageId.value; } set { f_stageId.value = value; } }
		}

		public Request request = new Request();
		public Response response = null;
		
		public AreaList()
		{
			type = Network.ApiType.AreaList;
		}
		
		public override Header GetHeader()
		{
			// Null until a response has been parsed or built offline.
			return response!= null?response.header:null;
		}
		
		public override string ConvertRequestToJson()
		{
			// Returns an empty string, so no JSON body is sent even though a request object
			// exists.
			return string.Empty;
		}
		
		public override void ConvertJsonToResponse()
		{
			response = JsonHelper.JsonToObject<Response>(responseData);
		}
		
		public override void CreateOfflineResponse()
		{
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			// None of the six list fields has an initializer, so after this they are all null, and
			// offline callers must check for null before iterating.
			response.header.error_code = 0;
		}
	}
}
