/*
 * Reuses PlayerCreate and only changes the ApiType it is sent as.
 */
namespace Evlelia.Api
{
	public class FestivalPlayer : PlayerCreate {
		public FestivalPlayer () {
			type = Network.ApiType.FestivalPlayer;
		}
	}
}
