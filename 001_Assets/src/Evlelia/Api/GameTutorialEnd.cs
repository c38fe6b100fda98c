/*
 * Tutorial form of the battle-end call: it sets its own ApiType and serializes a Request that adds
 * tutorialId to the GameEnd request fields.
 */
namespace Evlelia.Api
{
	/// <summary>
	/// 戦闘を終了.
	/// </summary>
	public class GameTutorialEnd : GameEnd
	{
		/// <summary>
		/// The new modifier hides GameEnd.Request and adds tutorialId in its own wrapper.
		/// </summary>
		public new class Request : GameEnd.Request
		{
			private CryptInt f_tutorialId = new CryptInt();
			public int tutorialId
			{
				get { return f_tutorialId.value; }
				set { f_tutorialId.value = value; }
			}
		}

		/// <summary>
		/// requestのJSONをシリアライズするオブジェクト
		/// </summary>
		public Request request = new Request();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GameTutorialEnd()
		{
			type = Network.ApiType.GameTutorialEnd;
		}

		/// <summary>
		/// サーバーに送信するJSON文字列
		/// </summary>
		public override string ConvertRequestToJson()
		{
			// Serializes this class's request, the one that carries tutorialId.
			return JsonHelper.ObjectToJson(request);
		}
	}
}
