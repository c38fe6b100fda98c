/*
 * Drives the game with scripted taps, keys and waits from Home into the other menu, and after each
 * step checks the run's log, the audio sources in the scene and the saved data. OpenMenuList is
 * the shared entry point that both tests call first. The first test then starts Main again on the
 * same data folder to check that the saved BGM volume is applied at start. The second test checks
 * that the name change refuses two names before it sends a third.
 */
using System.Collections.Generic;
using Evlelia;
using Evlelia.Stubs;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The other menu (Home's footer → OtherMenu → MenuList): the settings and the voice list, the profile's name change.
	[Collection("engine")]
	public class OtherMenuTests
	{
		///<summary>From the title to Home, past the startup information page, into the other menu's list.</summary>
		private static void OpenMenuList(GameRun run)
		{
			// (ja)起動時のお知らせ（1日1回、つまりプロセスに1回）を戻るキーで閉じる
			run.StartToHome();
			run.Run("key escape", "wait 60", "tap button_submenu_a/button", "wait 60");
			// Stops the test early if the menu list screen never started, so later taps never run
			// on the wrong screen.
			Assert.Contains("start MenuList", run.log);
		}

		///<summary>The clips of the sources that are playing now.</summary>
		private static List<string> GetPlayingClips()
		{
			List<string> names = new List<string>();
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				foreach (AudioSource source in root.GetComponentsInChildren<AudioSource>())
				{
					if (source.isPlaying && source.clip != null)
					{
						// Each entry is the clip name and its volume joined by a space, for
						// example "bgm_theme 0.3", which is the form the tests search for in the
						// joined list.
						names.Add(source.clip.name + " " + source.volume);
					}
				}
			}
			return names;
		}

		[Fact]
		public void SettingsVoicesAndWebPagesFromTheOtherMenuThenTheSavedBgmVolumeFollowsAfterARestart()
		{
			string dataPath;
			using (GameRun run = new GameRun())
			{
				OpenMenuList(run);
				// (ja)戻るキーで閉じると、保存していない音量は元に戻る
				run.Run("tap button_menu_setting/button", "wait 40", "slide slider_bgm 0.3", "wait 2", "key escape", "wait 40");
				// The slider was moved to 0.3, but escape discarded the change, so the theme still
				// plays at volume 1.
				Assert.Contains("bgm_theme 1", string.Join(",", GetPlayingClips()));
				run.Run("tap button_menu_setting/button", "wait 40");
				run.Run("slide slider_bgm 0.3", "wait 2");
				// This time the setting screen stays open, so the slide applies to the playing
				// theme at once.
				Assert.Contains("bgm_theme 0.3", string.Join(",", GetPlayingClips()));

				// (ja)ボイス一覧：持っているキャラクター2人の枠を順に押す（枠はどれも同じ名前）
				run.Run("tap button_change/button", "wait 60", "tap MenuPrefabs/setting/button_setting_icon/button", "wait 3");
				Assert.Contains("v_title_01", string.Join(",", GetPlayingClips()));
				// Lets the first title voice finish before the second frame is tapped, so the next
				// check sees only the second voice.
				run.Run("wait 60");
				run.Run("tap MenuPrefabs/setting/button_setting_icon/button#2", "wait 3");
				Assert.Contains("v_title_02", string.Join(",", GetPlayingClips()));
				// The two decide taps close the voice list and then the settings, which stores the
				// volume and the voice choice checked below.
				run.Run("wait 60", "tap MenuPrefabs/common/button_decided/button", "wait 60", "tap button_decided/button", "wait 40");

				// (ja)ヘルプとクレジットのページ（Web ビューが開く URL）を開いて閉じ、ホームへ戻る
				run.Run("tap button_menu_help/button", "wait 40", "tap button_close/button", "wait 40",
					"tap MenuPrefabs/menu/button_credit/button", "wait 40", "tap button_close/button", "wait 40",
					"tap MenuPrefabs/common/button_back/button", "wait 80");
				Assert.Contains("web view: " + Network.GetWebviewURL(Network.WebviewType.Help), run.log);
				Assert.Contains("web view: " + Network.GetWebviewURL(Network.WebviewType.Credit), run.log);
				Assert.Contains("end OtherMenu", run.log);
				// The slider's 0.3 is stored as the integer 30.
				Assert.Equal(30, Work.deviceSaveData.BGMVolume);
				Assert.Equal(2, Work.deviceSaveData.menuVoiceNo);
				Assert.Equal(0, EngineLoop.exceptionCount);
				// The data folder is kept so that the second run reads the save written here.
				dataPath = run.dataPath;
			}

			// (ja)同じデータフォルダで起動し直すと、Main が保存した音量をBGMに掛ける
			using (GameRun run = new GameRun(dataPath))
			{
				run.player.Start("Evlelia.Main");
				run.Run("wait 260");
				// Matching " 0.3" accepts any playing clip at that volume, whatever its name.
				Assert.Contains(" 0.3", string.Join(",", GetPlayingClips()));
			}
		}

		[Fact]
		public void TheNameChangeRefusesABannedWordAndAnEmptyNameThenSendsAGoodOne()
		{
			using (GameRun run = new GameRun())
			{
				OpenMenuList(run);
				run.Run("tap button_menu_profile/button", "wait 40", "tap button_name/button", "wait 5", "type ばか", "wait 10",
					"tap button_decided/button", "wait 30", "dump", "tap button_ok/button", "wait 30");
				// The dump writes each label as its path followed by its text wrapped in the
				// [FFFFFF]...[-] tags, so the refusal is found by system text 900901.
				Assert.Contains("ui_dialog_s_ok/text_dialog \"[FFFFFF]" + Data.GetSystemText("900901") + "[-]\"", run.log);
				run.Run("tap button_name/button", "wait 5", "type ", "wait 10", "tap button_decided/button", "wait 30", "dump", "tap button_ok/button", "wait 30");
				Assert.Contains("ui_dialog_s_ok/text_dialog \"[FFFFFF]" + Data.GetSystemText("900904") + "[-]\"", run.log);
				// The request still carries the name sent at first start, so neither refused name
				// reached the server.
				Assert.Contains("Hanako", run.server.GetLastRequest("PlayerNameRegistry"));

				run.Run("tap button_name/button", "wait 5", "type Taro", "wait 10", "tap button_decided/button", "wait 30", "tap button_yes/button", "wait 60");
				// A name is sent only after it passes both checks and is confirmed with yes, and
				// it appears quoted as a JSON string.
				Assert.Contains("\"Taro\"", run.server.GetLastRequest("PlayerNameRegistry"));
				Assert.Contains("end ProfileChange", run.log);
				Assert.Equal("Taro", Work.serverSaveData.playerName);
			}
		}
	}
}
