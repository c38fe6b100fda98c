/*
 * Base for every API response payload, holding the shared header.
 */
namespace Evlelia
{
	public class BaseResponse
	{
		public Header header;
	}
}
