/*
 * Sends the battle-start call under the tutorial ApiType and reuses everything else from
 * GameStart.
 */
namespace Evlelia.Api
{
	/// <summary>
	/// チュートリアルの戦闘開始.
	/// </summary>
	public class GameTutorialStart : GameStart
	{
		public GameTutorialStart()
		{
			type = Network.ApiType.GameTutorialStart;
		}
	}
}
