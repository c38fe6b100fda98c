/*
 * Abstract base for every API call. It keeps the raw request and response text, an error code and
 * an ApiType tag, and declares the four operations each call implements. The responseData getter
 * reshapes the stored JSON before subclasses parse it.
 */
using System;

namespace Evlelia.Api
{
	public abstract class Base
	{
		private readonly string JSON_DATA_TAG = "\"data\":{";
		/// <summary>
		/// Starts at -1 until a code is assigned.
		/// </summary>
		private CryptInt f_errorCode = new CryptInt(-1);
		public int errorCode { set { f_errorCode.value = value; } get { return f_errorCode.value; } }

		private CryptString f_responseData = default(CryptString);
		public string responseData { set { f_responseData.value = value; } get 
			{
				string s = f_responseData.value;

				// When the tag is absent, the text is returned unchanged.
				int ret = s.IndexOf(JSON_DATA_TAG);

				if(ret >= 0)
				{
					// This removes every occurrence of the tag. The loop then drops each '}' that
					// pushes the brace count below zero. For example, {"header":{},"data":{"a":1}}
					// becomes {"header":{},"a":1}} and the counts run 1,2,1,0,-1, so the last
					// brace is removed.
					s = s.Replace(JSON_DATA_TAG, string.Empty);

					int count = 0;
					int index = 0;

					foreach(char c in s)
					{
						if(c == '{')
						{
							count++;
						}
						else if(c == '}')
						{
							count--;

							if(count < 0)
							{
								s = s.Remove(index, 1);
							}
						}

						index++;

					}

				}

				return s;

			} 
		}
		
		private CryptString f_requestData = default(CryptString);
		public string requestData { set { f_requestData.value = value; } get { return f_requestData.value; } }

		public Network.ApiType type = Network.ApiType.None;

		public bool errorDialogOpen = true;

		public abstract Header GetHeader();

		public abstract string ConvertRequestToJson();

		public abstract void ConvertJsonToResponse();

		public abstract void CreateOfflineResponse();
	}

}
