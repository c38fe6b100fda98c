/*
 * Drives the game through GameRun to its Home menu with scripted server replies, then checks
 * header numbers, screen texts in run.log and the requests the server received. Each test sets any
 * extra replies first, then calls StartToHomeMenu, which adds the login bonus and movie replies
 * and taps past the opening screens. GetHeaderNumber reads numbers back from the digit sprites in
 * the scene, and CountOf counts screen starts in the log.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Evlelia.Stubs;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// Home from Main: the header's values, the login bonus, the daily mission, stamina for gold, and the buttons to the other screens.
	[Collection("engine")]
	public class HomeTests
	{
		/// <summary>
		/// Day 3 is the current day, and its 300 is the amount the first test expects in the bonus
		/// texts and added to the coin header.
		/// </summary>
		private const string LOGIN_BONUS = "{\"currentDay\":3,\"loginbonus\":{\"attachType\":3,\"attachId\":0,\"attachCnt\":300,\"day\":3},\"set\":["
			+ "{\"attachType\":3,\"attachCnt\":100,\"day\":1},{\"attachType\":4,\"attachCnt\":1,\"day\":2},{\"attachType\":3,\"attachCnt\":300,\"day\":3}]}";

		///<summary>
		///The value a header number shows (its active digits), found by its name under its parent's (number_00_… are the normal header's, number_01_… the event's).
		///</summary>
		public static int GetHeaderNumber(string parentName, string numberName)
		{
			// Only the first number whose own name and parent's name both match is read, so the
			// parent name is what tells the normal header from the event's. Inactive objects are
			// skipped because includeInactive is false, and -1 comes back when nothing matches.
			foreach (GameObject root in EngineLoop.GetRootObjects())
			{
				foreach (Transform part in root.GetComponentsInChildren<Transform>(false))
				{
					if (part.name == numberName && part.parent != null && part.parent.name == parentName)
					{
						string digits = string.Empty;
						// Children are visited in order and each active digit's last sprite
						// character is put in front, so the first child is the ones place: sprites
						// ending 0, 0, 3, 3 build "0", "00", "300", "3300".
						foreach (Transform digit in part)
						{
							if (digit.gameObject.activeSelf)
							{
								string sprite = digit.GetComponent<UISprite>().spriteName;
								digits = sprite.Substring(sprite.Length - 1) + digits;
							}
						}
						// With no active digit the string stays empty and int.Parse throws a
						// FormatException rather than returning 0.
						return int.Parse(digits);
					}
				}
			}
			return -1;
		}

		///<summary>
		///To Home's menu with the login bonus's replies, through its dialog, its screen and the day's news (the web view).
		///</summary>
		public static void StartToHomeMenu(GameRun run, string playerData = null)
		{
			run.SetReply("LoginBonus", LOGIN_BONUS);
			run.SetReply("AdvertisementMovieData", "{\"showMovie\":true,\"movieType\":0,\"movieId\":\"m1\",\"playableCnt\":3}");
			run.StartToHome(playerData ?? GameRun.PLAYER_DATA);
			// The two dumps record the login bonus dialog and screen while they are shown; the
			// first test finds their texts in run.log.
			run.Run("wait 100", "dump", "tap button_ok/button", "wait 60", "dump", "tap button_close/button", "wait 60", "key escape", "wait 60");
		}

		[Fact]
		public void HomeShowsTheRepliesAndRecoversStaminaForGoldWhenNoMovieIsReady()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("DailyData", "{\"dailyMissionId\":2,\"score\":1}");
				StartToHomeMenu(run);
				Assert.Contains("text_dialog \"[FFFFFF]ログインボーナスでコイン300枚を受け取りました[-]\"", run.log);
				Assert.Contains("text_reward_3 \"[FFFFFF]コイン300枚[-]\"", run.log);

				// (ja)ヘッダー：経験値120はレベル2、スタミナ20/22、コインは3000とログインボーナスの300、ゴールド50
				Assert.Equal(2, GetHeaderNumber("ui1", "number_00_4"));
				Assert.Equal(20, GetHeaderNumber("stamina", "number_00_2"));
				Assert.Equal(22, GetHeaderNumber("stamina_max", "number_00_2"));
				Assert.Equal(3300, GetHeaderNumber("coin", "number_00_2"));
				Assert.Equal(50, GetHeaderNumber("gold", "number_00_2"));

				run.Run("tap button_daily/button", "wait 60", "dump", "tap button_close/button", "wait 60");
				Assert.Contains("text_1 \"[FFFFFF]ステージを3回クリア[-]\"", run.log);
				Assert.Contains("text_count \"[FFFFFF]1/3[-]\"", run.log);

				// (ja)動画は準備されない：確認に「はい」、準備失敗に「いいえ」でゴールドでの回復へ
				run.Run("tap button_shop_stamina_a/button", "wait 60", "tap button_yes/button", "wait 200", "dump", "tap button_no/button", "wait 60");
				Assert.Contains("動画の準備ができませんでした", run.log);
				Assert.Null(run.server.GetLastRequest("AdvertisementShowedMovie"));
				run.Run("dump", "tap button_yes/button", "wait 60", "dump");
				// One gold is spent, 50 to 49, and stamina goes from 20 to its maximum of 22.
				Assert.Contains("text_gold_after \"[FFFFFF]49[-]\"", run.log);
				Assert.Contains("\"consumptionType\":1", run.server.GetLastRequest("PaymentGuts"));
				Assert.Equal(22, GetHeaderNumber("stamina", "number_00_2"));
				Assert.Equal(49, GetHeaderNumber("gold", "number_00_2"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void StaminaRecoversWithTheTimeSinceTheLastRefill()
		{
			using (GameRun run = new GameRun())
			{
				// (ja)スタミナ10/22、最後の回復は回復時間（5分）の3回と60秒前：13に回復し、全回復まではあと9回分から60秒を引いた2640秒（から経った秒）
				long lastRefill = Evlelia.Date.GetUnixTime(-1) - 3 * 300 - 60;
				// The regex swaps the player data's stamina count and refill time together; if the
				// pattern found nothing the data would stay as it is and stamina would read 20.
				StartToHomeMenu(run, Regex.Replace(GameRun.PLAYER_DATA, "\"lifeCnt\":20,\"lastLifeRefillDt\":\\d+", "\"lifeCnt\":10,\"lastLifeRefillDt\":" + lastRefill));
				run.Run("dump");
				Assert.Equal(13, GetHeaderNumber("stamina", "number_00_2"));
				Match left = Regex.Match(run.log, "ui1/text_stamina \"\\[FFFFFF\\]全回復まで(\\d+):(\\d+):(\\d+)");
				// The remaining time is turned into seconds and may lie up to 120 below the traced
				// 2640: 9 missing points times 300 s is 2700, less the 60 s already past, less
				// whatever seconds pass before the dump.
				Assert.InRange(int.Parse(left.Groups[1].Value) * 3600 + int.Parse(left.Groups[2].Value) * 60 + int.Parse(left.Groups[3].Value), 2640 - 120, 2640);
			}
		}

		[Theory]
		[InlineData("button_play/button", "AreaSelect")]
		[InlineData("button_team/button", "Classroom")]
		[InlineData("button_submenu_a/button", "OtherMenu")]
		public void EachHomeButtonReachesItsScreenAndBack(string button, string task)
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("AreaList", "{\"openAreaId\":[],\"openStage\":[]}");
				StartToHomeMenu(run);
				// Counted before the tap because the log already holds the start from
				// StartToHomeMenu; coming back must add exactly one more.
				int homeMenus = CountOf(run.log, "start HomeMenu");
				run.Run("tap " + button, "wait 150");
				Assert.Contains("start " + task, run.log);
				run.Run("key escape", "wait 150");
				Assert.Contains("end " + task, run.log);
				Assert.Equal(homeMenus + 1, CountOf(run.log, "start HomeMenu"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		private static int CountOf(string text, string what)
		{
			// Splitting on the text gives one more piece than there are non-overlapping matches,
			// so an empty log or a missing text gives 0.
			return text.Split(what).Length - 1;
		}
	}
}
