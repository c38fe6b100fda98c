using System.IO;
using Evlelia;
using Evlelia.Stubs;
using UnityEngine;

namespace Tests
{
	///<summary>
	///One run of the game from Main in the Player, with its own data folder, its own server replies and its log.
	///Dispose it at the end of the test.
	///</summary>
	public class GameRun : System.IDisposable
	{
		///<summary>The reply header of a success.</summary>
		public const string SUCCESS_HEADER = "{\"status\":1,\"status_param\":\"\",\"error_code\":0}";

		///<summary>A player whose tutorials are done, with two characters in team 1; stamina 20 of 22, last refilled now.</summary>
		public static string PLAYER_DATA { get { return "{\"userInfo\":{\"user\":{\"name\":\"Hanako\",\"exp\":120,\"lifeCnt\":20,\"lastLifeRefillDt\":" + Date.GetUnixTime(-1) + ",\"coinCnt\":3000,\"goldCnt\":50}},"
			+ "\"teamInfo\":{\"currentTeamNo\":1,\"team\":[{\"teamNo\":1,\"charaId1\":1,\"charaId2\":2,\"charaId3\":0,\"charaId4\":0,\"charaId5\":0,\"charaId6\":0,\"leader\":1}]},"
			+ "\"charaInfo\":{\"status\":{\"totalCharaCount\":2},\"chara\":[{\"charaId\":1,\"mstCharaId\":10001101,\"levelcap\":1,\"exp\":0,\"status\":\"N\"},{\"charaId\":2,\"mstCharaId\":10002104,\"levelcap\":1,\"exp\":0,\"status\":\"N\"}]},"
			+ "\"stageInfo\":{\"clearMissionCnt\":0,\"stage\":[],\"area\":[],\"closedStageIds\":[]},\"itemInfo\":{\"item\":[]},\"tutorialId\":[100,301]}"; } }

		/// <summary>
		/// A GUID per run keeps a leftover folder from another run from giving this run its
		/// replies.
		/// </summary>
		private readonly string f_responsesDir = Path.Combine(Path.GetTempPath(), "evlelia-replies-" + System.Guid.NewGuid().ToString("N"));
		private readonly StringWriter f_log = new StringWriter();
		///<summary>The log as the Player and the server's thread write it: one writer at a time.</summary>
		private readonly TextWriter f_logWriter;
		public readonly GameServer server;
		public readonly Evlelia.Player.Player player;
		///<summary>The persistent data folder (a new one, or the one a run before used).</summary>
		public readonly string dataPath;
		///<summary>The folder whose files the server gives to GET requests (the Player's --assets): the downloads.</summary>
		public readonly string assetsDir = Path.Combine(Path.GetTempPath(), "evlelia-assets-" + System.Guid.NewGuid().ToString("N"));

		public GameRun(string dataPath = null)
		{
			EngineLoop.Reset();
			this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "evlelia-run-" + System.Guid.NewGuid().ToString("N"));
			EngineLoop.SetPersistentDataPath(this.dataPath);
			Directory.CreateDirectory(f_responsesDir);
			// The server reads the reply files from f_responsesDir, so a SetReply made after this
			// point still changes what the next request gets.
			server = GameServer.Start(f_responsesDir, assetsDir);
			Network.serverURL = server.url;
			// (ja)新しいプロセスと同じく：今日のログインボーナスと起動時のお知らせはまだ、タイトルへ戻る指示もない（ほかのテストが残した値）
			Work.loginBonusList = null;
			Work.lastStartupInfoViewTime = 0;
			Network.SetBackToTitle(false);
			// The log is wrapped before the Player gets it, because the server's thread writes to
			// it too.
			f_logWriter = TextWriter.Synchronized(f_log);
			player = new Evlelia.Player.Player(f_logWriter);
		}

		public string log
		{
			get
			{
				// (ja)書いている途中の行を読まない（同期された書き手はそれ自身で排他する）
				lock (f_logWriter)
				{
					return f_log.ToString();
				}
			}
		}

		///<summary>
		///The server's reply to the API from now on: the header and the data (a JSON object).
		///</summary>
		public void SetReply(string apiName, string data, string header = SUCCESS_HEADER)
		{
			// One file per API. A later SetReply for the same name overwrites the file.
			System.IO.File.WriteAllText(Path.Combine(f_responsesDir, apiName + ".json"), "{\"header\":" + header + ",\"data\":" + data + "}");
		}

		///<summary>
		///Script lines, as the Player reads them from a script file.
		///</summary>
		public void Run(params string[] lines)
		{
			foreach (string line in lines)
			{
				player.RunCommand(line);
			}
		}

		///<summary>The player data with its owned characters replaced by charas (the characters' JSON objects, comma-separated).</summary>
		public static string WithCharacters(string playerData, string charas)
		{
			// The +9 is the length of "chara":[, so the new objects go right after the bracket.
			// The tail from ]},"stageInfo" keeps the array's closing.
			return playerData.Substring(0, playerData.IndexOf("\"chara\":[") + 9) + charas + playerData.Substring(playerData.IndexOf("]},\"stageInfo\""));
		}

		///<summary>For StartToHome: no PlayerDataGet reply.</summary>
		public const string NO_PLAYER_DATA = "";

		///<summary>
		///From Main through the terms (the web page and its question, agreed), the name entry and the title's touch to Home's menu, as a player whose tutorials are done
		///(null: that player; NO_PLAYER_DATA: no PlayerDataGet reply, the offline new player).
		///</summary>
		public void StartToHome(string playerData = null)
		{
			// With NO_PLAYER_DATA no file is written, so the server has no PlayerDataGet reply;
			// null falls back to PLAYER_DATA.
			if (playerData != NO_PLAYER_DATA)
			{
				SetReply("PlayerDataGet", playerData ?? PLAYER_DATA);
			}
			player.Start("Evlelia.Main");
			Run("wait 260", "tap button_yes/button", "wait 60", "tap button_name/button", "wait 5", "type Hanako", "wait 10",
				"tap button_decided/button", "wait 30", "tap button_yes/button", "wait 100", "touch 320 568", "wait 200");
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			server.Stop();
			// (ja)読み込んだリソースは次のテストに残さない
			typeof(Resource).GetField("f_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		}
	}
}
