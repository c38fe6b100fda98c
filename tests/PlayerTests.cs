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
	}
}
