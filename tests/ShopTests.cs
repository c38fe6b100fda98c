/*
 * Runs the coin and gold shops from Home with server replies set in advance, then checks the
 * request bodies, the dialog texts in the log and the coin and gold numbers in the header.
 * StartToGoldShop takes a player with no gold from the stamina button to the gold shop and returns
 * the run, which each gold test disposes. GoogleIAB decides whether the next purchase succeeds,
 * and Dispose resets it after every test.
 */
using Evlelia.Stubs;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// The shops from Home: coins for gold (CoinShop), gold for money through the billing stand-in (GoldShop).
	[Collection("engine")]
	public class ShopTests : System.IDisposable
	{
		///<summary>No purchase let through and nothing owned is left in the billing stand-in for another test.</summary>
		public void Dispose()
		{
			GoogleIAB.Reset();
		}

		/// <summary>
		/// Player data with goldCnt changed from 50 to 0; this depends on that exact text appearing
		/// in PLAYER_DATA.
		/// </summary>
		private static string NO_GOLD_PLAYER { get { return GameRun.PLAYER_DATA.Replace("\"goldCnt\":50", "\"goldCnt\":0"); } }

		[Fact]
		public void CoinShopSellsTheRepliedProductsForGoldAndRefusesWithTooLittleGold()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("PaymentCoinList", "{\"shopIds\":[1,2,3]}");
				run.SetReply("PaymentCoin", "{\"result\":true}");
				HomeTests.StartToHomeMenu(run);
				run.Run("tap button_shop_coin_a/button", "wait 150", "dump");
				Assert.Contains("button_coin_2/text_coin \"[FFFFFF]コイン6000枚[-]\"", run.log);

				// (ja)ゴールド10枚でコイン1100枚とおまけ100枚：ログインボーナスで3300枚なので4500枚に
				run.Run("tap button_coin_1/button", "wait 60", "tap button_yes/button", "wait 60", "dump", "tap button_ok/button", "wait 60");
				// The first product button, button_coin_1, sends coinShopId 2.
				Assert.Contains("\"coinShopId\":2", run.server.GetLastRequest("PaymentCoin"));
				Assert.Contains("コインは4500枚になりました", run.log);

				// (ja)残り40枚では50枚の商品は買えない
				run.Run("tap button_coin_2/button", "wait 60", "dump", "tap button_ok/button", "wait 30", "key escape", "wait 150");
				// Only 40 gold is left after the purchase, less than the 50 the second product
				// costs, so a refusal dialog shows.
				Assert.Contains("text_dialog \"[FFFFFF]ゴールドが足りません[-]\"", run.log);
				// (ja)戻るキーでホームのメニューへ
				Assert.Contains("end CoinShop", run.log);
				Assert.Contains("start HomeMenu", run.log.Substring(run.log.LastIndexOf("end CoinShop")));
				// This is still the earlier request, because the refused purchase sent nothing.
				Assert.Contains("\"coinShopId\":2", run.server.GetLastRequest("PaymentCoin"));
				Assert.Equal(4500, HomeTests.GetHeaderNumber("coin", "number_00_2"));
				// The 50 gold at start minus 10 leaves 40.
				Assert.Equal(40, HomeTests.GetHeaderNumber("gold", "number_00_2"));
			}
		}

		[Fact]
		public void ServerErrorCodeShowsItsOwnMessageAndTheLogListsTheRequest()
		{
			using (GameRun run = new GameRun())
			{
				run.SetReply("PaymentCoinList", "{\"shopIds\":[1,2,3]}");
				// The second argument gives the reply a status with error code 901106; the dialog
				// text checked below belongs to that code.
				run.SetReply("PaymentCoin", "{\"result\":false}", "{\"status\":-1,\"status_param\":\"\",\"error_code\":901106}");
				HomeTests.StartToHomeMenu(run);
				run.Run("tap button_shop_coin_a/button", "wait 150", "tap button_coin_1/button", "wait 60", "tap button_yes/button", "wait 60", "dump");
				// (ja)コインが上限を超える（CoinSizeOver）：エラーダイアログはそのコードの文章、サーバーの代わりは受けたリクエストをログに書く
				Assert.Contains("text_dialog \"[FFFFFF]コインが上限を超えるため受け取れません[-]\"", run.log);
				Assert.Contains("POST /PaymentCoin {\"coinShopId\":2}", run.log);
				run.Run("tap button_ok/button", "wait 60");
				// The coins stay at 3300 after the failed payment.
				Assert.Equal(3300, HomeTests.GetHeaderNumber("coin", "number_00_2"));
			}
		}

		///<summary>
		///Home as a player without gold, then to the gold shop by the stamina button's shortage question (no stamina bought).
		///</summary>
		private static GameRun StartToGoldShop()
		{
			GameRun run = new GameRun();
			HomeTests.StartToHomeMenu(run, NO_GOLD_PLAYER);
			run.SetReply("AdvertisementMovieData", "{\"showMovie\":false}");
			run.Run("tap button_shop_stamina_a/button", "wait 60", "tap button_yes/button", "wait 60", "dump");
			// With no gold, the stamina purchase asks to go to the gold shop; tapping yes there
			// buys no stamina.
			Assert.Contains("ゴールドが1枚足りません。ゴールドのショップへ行きますか？", run.log);
			run.Run("tap button_yes/button", "wait 150", "dump");
			Assert.Null(run.server.GetLastRequest("PaymentGuts"));
			Assert.Contains("button_gold_2/text_price \"[FFFFFF]5800[-]\"", run.log);
			return run;
		}

		[Fact]
		public void GoldPurchaseThatTheTestLetsThroughSendsTheReceiptAndAddsTheGold()
		{
			using (GameRun run = StartToGoldShop())
			{
				// Without this call the purchase stays unpaid, as in the next test.
				GoogleIAB.SucceedNextPurchase();
				run.Run("tap button_gold_1/button", "wait 60", "key escape", "wait 150");
				string request = run.server.GetLastRequest("PaymentAndroid");
				Assert.Contains("\"goldShopId\":2", request);
				Assert.Contains("jp.evlelia.gold010", request);
				// 0 gold plus 11 from the first product.
				Assert.Equal(11, HomeTests.GetHeaderNumber("gold", "number_00_2"));
				Assert.Equal(0, EngineLoop.exceptionCount);
			}
		}

		[Fact]
		public void UnpaidPurchaseAsksToRetryAndLeavesGoldUnchanged()
		{
			using (GameRun run = StartToGoldShop())
			{
				// No is tapped at the retry question, so no receipt is sent.
				run.Run("tap button_gold_1/button", "wait 60", "dump", "tap button_no/button", "wait 30", "key escape", "wait 150");
				Assert.Contains("送金処理に失敗しました。もう一度試しますか？", run.log);
				Assert.Null(run.server.GetLastRequest("PaymentAndroid"));
				Assert.Equal(0, HomeTests.GetHeaderNumber("gold", "number_00_2"));
			}
		}
	}
}
