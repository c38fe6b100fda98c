using System.IO;
using Evlelia;
using Evlelia.Stubs;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The start: the Player builds Main and the game runs on to the title screen.
	[Collection("engine")]
	public class PlayerTests : System.IDisposable
	{
		private readonly GameServer f_server = GameServer.Start(null);

		public PlayerTests()
		{
			EngineLoop.Reset();
			EngineLoop.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "evlelia-start-" + System.Guid.NewGuid().ToString("N")));
			Network.serverURL = f_server.url;
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			f_server.Stop();
		}

		[Fact]
		public void MainRunsOnToTheTitleAndItsTermsOfService()
		{
			StringWriter log = new StringWriter();
			Evlelia.Player.Player player = new Evlelia.Player.Player(log);
			Assert.True(player.Start("Evlelia.Main"));
			player.RunFrames(260);
			player.RunCommand("dump");

			string text = log.ToString();
			Assert.Contains("start Title", text);
			Assert.Contains("start TermsOfService", text);
			Assert.NotNull(f_server.GetLastRequest("ServerSetting"));
			Assert.Contains("[button] button_yes/button", text);

			player.RunCommand("tap button_yes/button");
			player.RunFrames(5);
			Assert.Contains("end TermsOfService", log.ToString());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
			[Fact]
		public void MainRunsThroughTheNameEntryAndTheTitleToHome()
		{
			StringWriter log = new StringWriter();
			Evlelia.Player.Player player = new Evlelia.Player.Player(log);
			Assert.True(player.Start("Evlelia.Main"));
			player.RunFrames(260);
			player.RunCommand("tap button_yes/button");
			player.RunFrames(60);
			Assert.Contains("start InputName", log.ToString());

			// (ja)名前入力：キーボードで名前を入れて決定し、確認に「はい」
			player.RunCommand("tap button_name/button");
			player.RunFrames(5);
			player.RunCommand("type Hanako");
			player.RunFrames(10);
			player.RunCommand("dump");
			Assert.Contains("text_name \"[FFFFFF]Hanako[-]\"", log.ToString());
			player.RunCommand("tap button_decided/button");
			player.RunFrames(30);
			player.RunCommand("tap button_yes/button");
			player.RunFrames(100);
			Assert.Contains("end InputName", log.ToString());
			Assert.Contains("Hanako", f_server.GetLastRequest("PlayerNameRegistry"));
			Assert.NotNull(f_server.GetLastRequest("Login"));

			// (ja)タイトル画面をタッチしてホームへ：プロローグのチュートリアルを次へ進める
			player.RunCommand("touch 320 568");
			player.RunFrames(200);
			Assert.Contains("end Title", log.ToString());
			Assert.Contains("start Home", log.ToString());
			player.RunCommand("tap button_1/button");
			player.RunFrames(200);
			player.RunCommand("dump");

			string text = log.ToString();
			Assert.Contains("start HomeMenu", text);
			Assert.Contains("[button] button_play/button", text);
			Assert.Equal(1, CountOccurrences(text, "start Title"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		private static int CountOccurrences(string text, string word)
		{
			int count = 0;
			for (int i = text.IndexOf(word); i >= 0; i = text.IndexOf(word, i + word.Length))
			{
				count++;
			}
			return count;
		}
	}
}
