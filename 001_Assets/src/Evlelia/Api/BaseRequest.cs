/*
 * Empty base type for every API request payload.
 */
namespace Evlelia
{
	public class BaseRequest
	{}
}
