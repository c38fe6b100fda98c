/*
 * Runs Main from a data folder through the terms, the name entry and the title to Home, then
 * checks the screen log, the requests the server received and the dumped UI. The first test reuses
 * that data folder for a second start, which must skip the terms and the name entry and quit from
 * the title. The second test follows the refusal paths of both screens. The third writes a
 * rewritten text sheet under the assets folder and has the download at the title replace the
 * game's text with it.
 */
using System.IO;
using System.Text;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The start: from Main through the terms, the name entry and the title to Home, on script lines alone.
	[Collection("engine")]
	public class PlayerTests
	{
		[Fact]
		public void MainRunsThroughTheTermsTheNameEntryAndTheTitleToHomeThenASecondRunSkipsThem()
		{
			string dataPath;
			using (GameRun run = new GameRun())
			{
				run.StartToHome();
				run.Run("dump");
				string text = run.log;
				Assert.Contains("web view: " + Network.GetWebviewURL(Network.WebviewType.Policy), text);
				Assert.Contains("end TermsOfService (exit 0)", text);
				Assert.Contains("Hanako", run.server.GetLastRequest("PlayerNameRegistry"));
				Assert.NotNull(run.server.GetLastRequest("Login"));
				Assert.Contains("end Title", text);
				Assert.Contains("start HomeMenu", text);
				// (ja)ホームの dump：ホームのボタンがあり、タイトルのメニューは残っていない
				string home = text.Substring(text.LastIndexOf("touch 320 568"));
				Assert.Contains("[button] button_play/button", home);
				Assert.DoesNotContain("MenuPrefabs/title/", home);
				Assert.DoesNotContain("button_redownload", home);
				Assert.Equal(0, EngineLoop.exceptionCount);
				dataPath = run.dataPath;
			}

			// (ja)同じデータで二度目：規約と名前入力は出ない. タイトルでバックキー → 終了確認 →「はい」で終了
			using (GameRun run = new GameRun(dataPath))
			{
				// The reply is set before Main starts, so it is already in place when Main
				// requests it.
				run.SetReply("PlayerDataGet", GameRun.PLAYER_DATA);
				run.player.Start("Evlelia.Main");
				run.Run("wait 300", "key escape", "wait 30", "dump");
				Assert.DoesNotContain("start TermsOfService", run.log);
				Assert.DoesNotContain("start InputName", run.log);
				// Escape at the title opens a dialog with system text 230080; the quit flag stays
				// false until yes is tapped.
				Assert.Contains("text_dialog \"[FFFFFF]" + Data.GetSystemText("230080") + "[-]\"", run.log);
				Assert.False(EngineLoop.isQuitRequested);
				run.Run("tap button_yes/button", "wait 30");
				Assert.True(EngineLoop.isQuitRequested);
				// Quitting from the title means Home never starts in this run.
				Assert.DoesNotContain("start Home", run.log);
			}
		}

		[Fact]
		public void DecliningTheTermsAsksAgainAndTheNameEntryRefusesAnEmptyNameAndABannedWord()
		{
			using (GameRun run = new GameRun())
			{
				run.player.Start("Evlelia.Main");
				// Declining ends TermsOfService with exit 1 and shows system text 230060; after ok
				// the terms page opens again, which is why two web views are counted.
				run.Run("wait 260", "tap button_no/button", "wait 60", "dump");
				Assert.Contains("end TermsOfService (exit 1)", run.log);
				Assert.Contains("text_dialog \"[FFFFFF]" + Data.GetSystemText("230060") + "[-]\"", run.log);
				run.Run("tap button_ok/button", "wait 30");
				Assert.Equal(2, CountOccurrences(run.log, "web view: "));

				run.Run("wait 60", "tap button_yes/button", "wait 60");
				run.Run("tap button_name/button", "wait 5", "type ", "wait 10", "tap button_decided/button", "wait 30", "dump", "tap button_ok/button", "wait 30");
				Assert.Contains("text_dialog \"[FFFFFF]" + Data.GetSystemText("900904") + "[-]\"", run.log);
				run.Run("tap button_name/button", "wait 5", "type ばか", "wait 10", "tap button_decided/button", "wait 30", "dump", "tap button_ok/button", "wait 30");
				Assert.Contains("text_dialog \"[FFFFFF]" + Data.GetSystemText("900901") + "[-]\"", run.log);
				// Neither refused name produced a PlayerNameRegistry request.
				Assert.Null(run.server.GetLastRequest("PlayerNameRegistry"));

				run.Run("tap button_name/button", "wait 5", "type Hanako", "wait 10", "tap button_decided/button", "wait 30", "tap button_yes/button", "wait 100");
				Assert.Contains("end InputName", run.log);
				Assert.Contains("Hanako", run.server.GetLastRequest("PlayerNameRegistry"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void ANewerAssetVersionAtTheTitleDownloadsASheetThatTheGameReadsFromThenOn()
		{
			using (GameRun run = new GameRun())
			{
				// (ja)サーバーの版 2：システムテキストの表を一枚. 落とした表では版の表示が変わる
				string sheet = Path.Combine(run.assetsDir, "assets", "2", "Excels", "text", "text_system");
				Directory.CreateDirectory(Path.GetDirectoryName(sheet));
				byte[] bytes = System.IO.File.ReadAllBytes(Path.Combine(Resources.rootPath, "Excels/text/text_system.bytes"));
				// The first 4 bytes are a header that is copied unchanged; each following byte is
				// XORed with 0xAA and rotated right by 3 bits to give the text.
				byte[] text = new byte[bytes.Length - 4];
				for (int i = 0; i < text.Length; i++)
				{
					int code = bytes[4 + i] ^ 0xAA;
					text[i] = (byte)((code >> 3) | (code << 5));
				}
				// Only the row for key 101110 changes: " (downloaded)" is appended to it.
				text = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(text).Replace("101110,Ver.{version}", "101110,Ver.{version} (downloaded)"));
				byte[] downloaded = new byte[4 + text.Length];
				System.Array.Copy(bytes, downloaded, 4);
				// Applies the inverse of the loop above: rotate left by 3, drop the bits shifted
				// past the byte with & 0xFF, then XOR with 0xAA, so the game reads the new sheet
				// the same way it reads the shipped one.
				for (int i = 0; i < text.Length; i++)
				{
					downloaded[4 + i] = (byte)((((text[i] << 3) | (text[i] >> 5)) & 0xFF) ^ 0xAA);
				}
				System.IO.File.WriteAllBytes(sheet, downloaded);
				// The reply lists one added file, whose size equals the length of the bytes just
				// written, and leaves the hash empty.
				run.SetReply("AssetsDownload", "{\"serverVersion\":2,\"assetUrl\":\"\",\"deleteFiles\":[],\"addFiles\":[{\"url\":\"Excels/text/text_system\",\"size\":" + downloaded.Length + ",\"hash\":\"\"}]}");

				run.StartToHome();
				run.Run("wait 100");
				// The request carried assetsVersion 0, the version of a new data folder.
				Assert.Contains("\"assetsVersion\":0", run.server.GetLastRequest("AssetsDownload"));
				Assert.Contains("end Download", run.log);
				Assert.Contains("start HomeMenu", run.log);
				// The download copies the file byte for byte into the data folder's asset cache.
				Assert.Equal(downloaded, System.IO.File.ReadAllBytes(Path.Combine(run.dataPath, "Caches/AssetBundles/Excels/text/text_system")));
				// From then on Data reads the cached sheet, so the system text shows the changed
				// row.
				Assert.Equal("Ver.{version} (downloaded)", Data.GetSystemText("101110"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		private static int CountOccurrences(string text, string word)
		{
			int count = 0;
			// Each search resumes after the end of the last match, so overlaps are not counted;
			// for example, "aaa" contains "aa" once.
			for (int i = text.IndexOf(word); i >= 0; i = text.IndexOf(word, i + word.Length))
			{
				count++;
			}
			return count;
		}
	}
}
