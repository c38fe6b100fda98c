/*
 * Drives the game from Home into the town house with scripted input and canned server replies,
 * then checks the dumped screens in run.log, the request bodies the server side recorded and
 * Work.serverSaveData. ToTownHouse sets the GachaList and GachaPassCode replies before
 * StartToHome, so they are in place whenever the screens ask for them. Each test then adds the
 * GachaGain or paid-draw replies it needs before tapping. Chara builds the character objects used
 * both in player data and in replies. Store state a test sets up is reset in Dispose.
 */
using System.Text.RegularExpressions;
using Evlelia;
using Evlelia.Stubs;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The town house (gacha), from Home's town house button: the list, a draw and its result screens, the age check before a paid draw.
	[Collection("engine")]
	public class TownHouseTests : System.IDisposable
	{
		///<summary>
		///The store's product list goes with the test.
		///</summary>
		public void Dispose()
		{
			// xUnit builds a new instance for each test and calls Dispose when it ends, so a
			// product listed by the paid-draw test is not there for the daily-gacha test, which
			// needs an empty list.
			GoogleIAB.Reset();
		}

		/// The normal gacha (coins), the premium gacha (gold) and the once-a-day paid gacha.
		private const string GACHA_LIST = "{\"gachas\":[{\"gachaId\":21100102,\"max\":10,\"bannerPath\":\"Gacha/banner_normal\"},"
			+ "{\"gachaId\":21200218,\"max\":10,\"bannerPath\":\"Gacha/banner_premium\"},{\"gachaId\":21100101,\"max\":1,\"bannerPath\":\"\"}]}";

		/// <summary>
		/// Path prefix of the detail page for a character the player already had. It fills each {0}
		/// in the level-cap assertions, whose lines follow the dump's two-space indent.
		/// </summary>
		private const string MAX_CENTER = "MenuPrefabs/townhouse/ui_townhouse_result_max_center";

		/// <summary>
		/// Builds one character object with exp 0 and a fixed lastGetDt. For example, Chara(3,
		/// 10011301, 3) gives charaId 3, mstCharaId 10011301 and levelcap 3.
		/// </summary>
		private static string Chara(int charaId, int mstCharaId, int levelcap)
		{
			return "{\"charaId\":" + charaId + ",\"mstCharaId\":" + mstCharaId + ",\"levelcap\":" + levelcap + ",\"exp\":0,\"lastGetDt\":1700000000}";
		}

		/// <summary>
		/// Starts a run at Home and opens the town house. The pass code a1b2c3 set here is what the
		/// GachaGain request must carry back, as the ten-draw test checks.
		/// </summary>
		private static GameRun ToTownHouse(string playerData = null)
		{
			GameRun run = new GameRun();
			run.SetReply("GachaList", GACHA_LIST);
			run.SetReply("GachaPassCode", "{\"passCode\":\"a1b2c3\"}");
			run.StartToHome(playerData);
			run.Run("key escape", "wait 60", "tap button_gacha/button", "wait 200");
			return run;
		}

		[Fact]
		public void TenDrawsShowEachResultThenTheListAndTooLittleGoldIsRefused()
		{
			// (ja)伝七（レアリティ3）も育成上限3で持っている
			using (GameRun run = ToTownHouse(GameRun.PLAYER_DATA.Replace("}]},\"stage", "}," + Chara(3, 10011301, 3) + "]},\"stage")))
			{
				// (ja)持っている乱太郎と伝七（レベル上限が上がる）、新しいしんべヱが二度（二度目は持っている）、ほか新しいキャラ
				string charas = Chara(1, 10001101, 2) + "," + Chara(11, 10003101, 1) + "," + Chara(12, 10020101, 1) + "," + Chara(13, 10017103, 1) + ","
					+ Chara(14, 10022102, 1) + "," + Chara(2, 10002104, 2) + "," + Chara(16, 10004101, 1) + "," + Chara(17, 10005101, 1) + ","
					+ Chara(11, 10003101, 2) + "," + Chara(3, 10011301, 4);
				// Ten objects for ten draws, in draw order, so the result screens show them as
				// character_0 to character_9. The reply's gold of 0 is what
				// Work.serverSaveData.gold reads afterwards, and it leaves too little gold for the
				// last draw.
				run.SetReply("GachaGain", "{\"coin\":3000,\"gold\":0,\"charaIds\":[" + charas + "]}");
				// button_gacha_1 is the second list entry, the premium gacha, as the gachaId in
				// the request shows. button_townhouse_plural asks for the ten-draw.
				run.Run("tap button_gacha_1/button", "wait 60", "tap button_townhouse_plural/button", "wait 60", "touch 320 568", "wait 60");
				// One dump per result screen, with each touch moving on to the next. The dump
				// after the loop shows the screen the last touch leads to.
				for (int i = 0; i < 10; i++)
				{
					run.Run("dump", "touch 320 568", "wait 30");
				}
				run.Run("dump");

				// GetLastRequest returns the body of the latest GachaGain request, so only the
				// ten-draw is checked here: the premium gachaId, a count of 10 and the pass code.
				string request = run.server.GetLastRequest("GachaGain");
				Assert.Contains("\"gachaId\":21200218", request);
				Assert.Contains("\"count\":10", request);
				Assert.Contains("\"passCode\":\"a1b2c3\"", request);
				Assert.Equal(0, Work.serverSaveData.gold);
				// (ja)一人ずつ詳細：持っていたキャラは四人（それぞれのレベル上限とその段階の前後）、新しいキャラは六人
				Assert.Equal(4, Regex.Matches(run.log, "ui_townhouse_result_max_center/text_name ").Count);
				Assert.Equal(6, Regex.Matches(run.log, "ui_townhouse_result_new_center/text_name ").Count);
				// Each assertion starts mid-line at the end of text_levelcap_level1 and covers the
				// next three lines of one detail page: the cap step and max level before, then
				// after. The two pages move from step 0 to 1 and from step 2 to 3 of 3. Their max
				// level rises by 5, from 20 to 25 and from 50 to 55.
				Assert.Contains("level1 \"[FFFFFF]Lv.1/20[-]\"\n  {0}/text_levelcap_level2 \"[FFFFFF]上限Lv.0/3[-]\"\n  {0}/text_levelcap_limit1 \"[FFFFFF]Lv.1/25にアップ[-]\"\n  {0}/text_levelcap_limit2 \"[FFFFFF]上限Lv.1/3[-]\"".Replace("{0}", MAX_CENTER), run.log);
				Assert.Contains("level1 \"[FFFFFF]Lv.1/50[-]\"\n  {0}/text_levelcap_level2 \"[FFFFFF]上限Lv.2/3[-]\"\n  {0}/text_levelcap_limit1 \"[FFFFFF]Lv.1/55にアップ[-]\"\n  {0}/text_levelcap_limit2 \"[FFFFFF]上限Lv.3/3[-]\"".Replace("{0}", MAX_CENTER), run.log);
				Assert.Contains("character_0/max \"MAX\"", run.log);
				Assert.Contains("character_1/new \"NEW\"", run.log);
				Assert.Contains("character_8/max \"MAX\"", run.log);
				Assert.Contains("character_9/max \"MAX\"", run.log);
				// No dump of the ten-draw results lists button_again.
				Assert.DoesNotContain("[button] button_again/button", run.log);

				// (ja)ゴールドが足りない：ガチャを引かずにゴールド不足のダイアログ
				run.Run("tap MenuPrefabs/common/button_back/button", "wait 60", "tap button_gacha_1/button", "wait 60", "tap button_townhouse_once/button", "wait 30", "dump");
				Assert.Contains("text_dialog \"[FFFFFF]ゴールドが足りないため、ガチャを引けません[-]\"", run.log);
				// Must still be 0 at the end, so the engine counted no exception while the screens
				// played.
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void DailyGachaWithNoProductListedDrawsFromItsLineup()
		{
			// (ja)ストアに商品がない：1日1回ガチャは普通のガチャとして自分のラインナップから引き、結果へ。
			// (ja)ラインナップのほかのキャラは育成上限4で持っている：残る最高レアリティの二人（重み1ずつ）の後ろの留三郎も引ける
			int[] owned = { 10001101, 10002104, 10003101, 10020101, 10017103, 10022102, 10004101, 10005101, 10006201, 10007201, 10008201,
				10009201, 10010201, 10011301, 10012301, 10013301, 10014301, 10015401, 10016401, 10018401, 10023101, 10024101 };
			// Builds the comma-separated list for every id in owned, giving charaIds 1 to 22 at
			// levelcap 4. Because i = 0 adds no leading comma, the list starts Chara(1, 10001101,
			// 4),Chara(2, 10002104, 4),...
			string charas = string.Empty;
			for (int i = 0; i < owned.Length; i++)
			{
				charas += (i > 0 ? "," : "") + Chara(i + 1, owned[i], 4);
			}
			using (GameRun run = ToTownHouse(GameRun.WithCharacters(GameRun.PLAYER_DATA, charas)))
			{
				// The reply names 10021501, the same character the request must carry in its chara
				// array.
				run.SetReply("GachaGain", "{\"coin\":3000,\"gold\":50,\"charaIds\":[" + Chara(23, 10021501, 1) + "]}");
				// Seeds Unity's random generator so the weighted pick from the lineup gives the
				// same character on every run. The assertion on the request's chara array depends
				// on this seed.
				UnityEngine.Random.InitState(3);
				// button_gacha_2 is the third entry, the once-a-day gacha 21100101.
				run.Run("tap button_gacha_2/button", "wait 60", "tap button_townhouse_once/button", "wait 60", "touch 320 568", "wait 60", "touch 320 568", "wait 60", "dump");
				Assert.Contains("\"chara\":[10021501]", run.server.GetLastRequest("GachaGain"));
				Assert.Contains("\"gachaId\":21100101", run.server.GetLastRequest("GachaGain"));
				// With no product listed, the daily draw sends no GachaCheckDaily request and goes
				// straight to GachaGain.
				Assert.Null(run.server.GetLastRequest("GachaCheckDaily"));
				Assert.Contains("character_0/new \"NEW\"", run.log);
			}
		}

		[Fact]
		public void PaidDrawAsksTheBirthOnceRefusesAMinorAndChecksTheSumAndTheDay()
		{
			// Listing a product for the daily gacha at 120 sends button_gacha_2 down the paid
			// path: birth month, consent, sum, purchase. The chargedPrice checked later matches
			// this 120.
			GoogleIAB.ListProduct("jp.evlelia.gacha.daily", "¥120");
			using (GameRun run = ToTownHouse())
			{
				// (ja)未成年の生年月：保護者の同意を尋ね、「いいえ」でガチャを開かない
				run.Run("tap button_gacha_2/button", "wait 60", "tap button_input_year/button", "wait 5", "type 2012", "wait 5",
					"tap button_input_month/button", "wait 5", "type 4", "wait 5", "tap button_decided/button", "wait 30", "tap button_yes/button", "wait 60", "dump");
				Assert.Contains("\"year\":2012", run.server.GetLastRequest("PlayerBirth"));
				Assert.Contains("保護者の同意を得ていますか", run.log);
				// Answering no ends it there, and TownHouseDialog never starts.
				run.Run("tap button_no/button", "wait 30");
				Assert.DoesNotContain("start TownHouseDialog", run.log);

				// (ja)二度目は生年月を尋ねない。同意して引くと計算問題：間違えると間違いのダイアログ、正しければ CalcSave から購入（払われない）
				run.SetReply("GachaDailyPassCode", "{\"passCode\":\"d4e5f6\"}");
				// The typed answer 1 is expected to be wrong, which brings up
				// MathProblemMissDialog. The two button_ok taps close it and lead back to a
				// question.
				run.Run("tap button_gacha_2/button", "wait 60", "tap button_yes/button", "wait 60", "tap button_townhouse_once/button", "wait 60",
					"tap button_box_answer/button", "wait 5", "type 1", "wait 5", "tap button_ok/button", "wait 30", "tap button_ok/button", "wait 30", "dump");
				// A single InputAgeDialog start in the whole log shows the birth month was kept
				// from the first visit.
				Assert.Single(Regex.Matches(run.log, "start InputAgeDialog"));
				Assert.Contains("\"gachaId\":21100101", run.server.GetLastRequest("GachaCheckDaily"));
				Assert.Contains("start MathProblemMissDialog", run.log);
				// Reads only the last question shown, after the miss, in the form a × b - c, and
				// computes a*b - c. For 7 × 8 - 5, the typed answer is 51.
				Match sum = Regex.Match(run.log.Substring(run.log.LastIndexOf("text_question")), "(\\d+) × (\\d+) - (\\d+)");
				int answer = int.Parse(sum.Groups[1].Value) * int.Parse(sum.Groups[2].Value) - int.Parse(sum.Groups[3].Value);
				run.Run("tap button_box_answer/button", "wait 5", "type " + answer, "wait 5", "tap button_ok/button", "wait 60", "dump");
				Assert.NotNull(run.server.GetLastRequest("CalcSave"));
				// A right answer sends CalcSave and sets haveAnsweredQuestion. The purchase then
				// fails, since no success was arranged for it.
				Assert.True(Work.serverSaveData.haveAnsweredQuestion);
				Assert.Contains("送金処理に失敗しました", run.log);

				// (ja)もう一度（テストが支払わせる）：レシートがサーバーに届き、消費してから結果
				GoogleIAB.SucceedNextPurchase();
				run.SetReply("GachaDailyAndroid", "{\"result\":true,\"charaIds\":[" + Chara(21, 10015401, 1) + "]}");
				run.Run("tap button_yes/button", "wait 60", "touch 320 568", "wait 60", "touch 320 568", "wait 60", "dump");
				Assert.Contains("\"receipt\":", run.server.GetLastRequest("GachaDailyAndroid"));
				Assert.Equal(120, Work.serverSaveData.chargedPrice);
				Assert.Contains("character_0/new \"NEW\"", run.log);

				// (ja)今日はもう引いた：サーバーのエラーを出す
				run.SetReply("GachaCheckDaily", "{\"result\":false}", "{\"status\":-1,\"status_param\":\"\",\"error_code\":901603}");
				run.Run("tap MenuPrefabs/common/button_back/button", "wait 60", "tap button_gacha_2/button", "wait 60", "tap button_yes/button", "wait 60", "tap button_townhouse_once/button", "wait 60", "dump");
				Assert.Contains("本日はもう引けません", run.log);
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}
	}
}
