/*
 * Full-screen ad task that shows nothing and exits on its first OnUpdate call.
 */
namespace Evlelia
{
	///<summary>
	///(ja)全画面広告（アドフリくん）：この環境には広告配信がないため、広告は出ずにすぐ終わる
	///</summary>
	public class Adfurikun : Task
	{
		public override void OnAwake()
		{
			SetName("Adfurikun");
		}

		public override void OnUpdate()
		{
			Exit();
		}
	}
}
