/*
 * Models one asset-download API call. A Request carrying assetsVersion and device is serialized by
 * ConvertRequestToJson. The reply text held in responseData is parsed by ConvertJsonToResponse
 * into a Response listing files to delete, files to add, a server version and an asset URL.
 * GetHeader exposes the reply header, and CreateOfflineResponse builds a local success reply when
 * no server reply is parsed.
 */
using System.Collections.Generic;

namespace Evlelia.Api
{
	public class AssetsDownload : Base
	{
		public Response response;
		public Request request = new Request();

		public AssetsDownload()
		{
			// The tag is set once here so code holding only a Base can tell which API this
			// instance represents.
			type = Network.ApiType.AssetsDownload;
		}

		public override Header GetHeader()
		{
			// Returns null until ConvertJsonToResponse or CreateOfflineResponse has assigned
			// response.
			if(response == null)
				return null;

			return response.header;
		}

		public override string ConvertRequestToJson()
		{
			return JsonHelper.ObjectToJson(request);
		}

		public override void ConvertJsonToResponse()
		{
			// responseData is read through Base's getter, which first lifts the members of the
			// "data" object to the top level, so Response fields match keys found inside "data".
			response = JsonHelper.JsonToObject<Response>(responseData);
		}

		public override void CreateOfflineResponse()
		{
			// The offline reply has a success header with error_code 0, empty file lists and
			// default serverVersion and assetUrl.
			response = new Response();
			response.header = new Header();
			response.header.status = Header.Status.Success;
			response.header.status_param = string.Empty;
			response.header.error_code = 0;

		}

		/// <summary>
		/// One entry of addFiles: a URL, a size and a hash string.
		/// </summary>
		public class FileInfo
		{
			private CryptString f_url = default(CryptString);
			private CryptInt f_size = default(CryptInt);
			private CryptString f_hash = default(CryptString);

			public string url
			{
				set { f_url.value = value; }
				get { return f_url.value; }
			}

			public int size
			{
				set { f_size.value = value; }
				get { return f_size.value; }
			}

			public string hash
			{
				set { f_hash.value = value; }
				get { return f_hash.value; }
			}

		}

		public class Request : BaseRequest
		{
			private CryptInt f_assetsVersion = default(CryptInt);
			private CryptInt f_device = default(CryptInt);

			public int assetsVersion
			{
				set { f_assetsVersion.value = value; }
				get { return f_assetsVersion.value; }
			}

			public int device
			{
				set { f_device.value = value; }
				get { return f_device.value; }
			}

		}

		public class Response : BaseResponse
		{
			/// <summary>
			/// Both lists start empty rather than null.
			/// </summary>
			public List<string> deleteFiles = new List<string>();
			public List<FileInfo> addFiles = new List<FileInfo>();
			private CryptInt f_serverVersion = default(CryptInt);
			private CryptString f_assetUrl = default(CryptString);

			public int serverVersion
			{
				set { f_serverVersion.value = value; }
				get { return f_serverVersion.value; }
			}

			public string assetUrl
			{
				set { f_assetUrl.value = value; }
				get { return f_assetUrl.value; }
			}
		}

	}

}
