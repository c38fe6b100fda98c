/*
 * Shows one card for each gold product on this device's platform and runs a purchase as a chain of
 * callbacks. First comes a store buy; then the receipt and signature go to the server through the
 * PaymentAndroid API; then the gold is added locally and the store purchase is consumed.
 * f_buyingInfo marks a purchase in progress: while it is set, button presses and the back key are
 * ignored, and EndBuying clears it and re-enables the buttons. A failed store buy offers a retry
 * dialog, and the other failures end the purchase.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)ゴールドショップ：ゴールドの商品（マスターデータのゴールド価格情報のうち、この端末のもの）をストアで買う.
	///(ja)買えたらレシートをサーバーに送り（PaymentAndroid）、ゴールドを増やしてストアの購入を消費する
	///</summary>
	public class GoldShop : MenuEx
	{
		///<summary>(ja)開き方</summary>
		public enum Type
		{
			Normal,		// (ja)ホームから
			Continue,	// (ja)バトルのコンティニュー（ゴールド不足）から：コインショップへは行けない
		}

		public const int EXIT_CODE_BACK = 0;		// (ja)戻る
		public const int EXIT_CODE_BUY_COIN = 1;	// (ja)コインショップへ

		/// <summary>
		/// These sprite indexes follow the order of MenuNames, and the product cards start at
		/// MENU_NUM.
		/// </summary>
		private const int MENU_UI_CENTER = 0;
		private const int MENU_UI_TOP = 1;
		private const int MENU_BUTTON_BACK = 2;
		private const int MENU_UI_BOTTOM = 3;
		private const int MENU_NUM = 4;
		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/shop/ui_shop_center",
			"MenuPrefabs/shop/ui_shop_gold_top",
			"MenuPrefabs/common/button_back",
			"MenuPrefabs/shop/ui_shop_bottom",
		};
		private const string CARD_NAME = "MenuPrefabs/shop/button_card_gold";	// (ja)商品のカード（商品の数だけ並べる）
		private const float GRID_WIDTH_SIZE = 180f;					// (ja)カードの間隔
		private const string SYSTEM_TEXT_ID_PURCHASE_ERROR = "220160";	// (ja)送金処理に失敗した、もう一度試すか（魔法の匠と同じ）
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B;
		private const string BUTTON_NAME_COIN = "button_coin";		// (ja)コインショップへのボタン
		/// <summary>
		/// Card i is named with this prefix plus i, and OnButtonDecided parses that number back as
		/// an index into f_goldPriceInfos.
		/// </summary>
		private const string BUTTON_NAME_GOLD = "button_gold_";		// (ja)商品のボタン（後ろに番号）

		private Type f_type = Type.Normal;
		private List<GoldPriceInfo> f_goldPriceInfos = new List<GoldPriceInfo>();	// (ja)並べる商品
		/// <summary>
		/// Set from a card press until EndBuying.
		/// </summary>
		private GoldPriceInfo f_buyingInfo;				// (ja)買っている商品
		/// <summary>
		/// Set from the first item the store returns; its productID is consumed once the server
		/// accepts the receipt.
		/// </summary>
		private Store.ItemInfo f_boughtItem;			// (ja)ストアで買えた商品（レシート）
		private Store f_store;
		private YesNoDialog f_yesNoDialog;

		protected override void OnReady()
		{
			SetName("GoldShop");
			SetBackKeyGroup(BACK_KEY_GROUP);
			List<GoldPriceInfo> goldPriceInfos = Data.GetGoldInfoList();
			// Filtering here fixes the order that both the cards and their indexes follow.
			for (int i = 0; i < goldPriceInfos.Count; i++)
			{
				if (goldPriceInfos[i].platform == Network.platformType)
				{
					f_goldPriceInfos.Add(goldPriceInfos[i]);
				}
			}
			// Only the end and error handlers are passed to the store, so all purchase progress
			// comes back through them.
			f_store = AddTask(typeof(Store)) as Store;
			f_store.SetEvent(null, OnStoreEnded, OnStoreErrored);
			f_store.Connect();
			Load();
		}

		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames, this);
			resourceLoader.LoadRsPrefab(CARD_NAME, this);
		}

		///<summary>
		///(ja)コインショップと同じく、商品ごとにカードを下のグリッドに並べて開く
		///</summary>
		protected override void OnLoaded(int groupNo)
		{
			// For example, 3 products give 7 names, with the cards at sprite indexes 4, 5 and 6.
			string[] names = new string[MENU_NUM + f_goldPriceInfos.Count];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = (i < MENU_NUM) ? MenuNames[i] : CARD_NAME;
			}
			SetData(names);
			for (int i = 0; i < f_goldPriceInfos.Count; i++)
			{
				int index = MENU_NUM + i;
				SetName(BUTTON_NAME_GOLD + i, index, CARD_NAME);
				SetParent(GetGameObject(MENU_UI_BOTTOM, "grid"), index);
				// Cards are spaced 180 apart along x, at 0, 180 and 360, keeping the prefab's y
				// and z.
				SetPosition(GRID_WIDTH_SIZE * i, GetPosition(index).y, GetPosition(index).z, index);
				SetText(f_goldPriceInfos[i].gold.ToString(), index, "text_gold");
				SetText(f_goldPriceInfos[i].realMoney.ToString(), index, "text_price");
			}
			SetNumberVolume(Work.serverSaveData.gold, MENU_UI_TOP, "number_gold");
			Hide(MENU_UI_CENTER, "text_comment");
			// The coin button is hidden here, and OnButtonDecided also refuses it for Continue.
			if (f_type == Type.Continue)
			{
				Hide(MENU_UI_TOP, BUTTON_NAME_COIN);
			}
			Open();
		}

		///<summary>
		///(ja)開き方を設定する（コンティニューからはコインショップへ行けない）
		///</summary>
		public void InitParam(Type type)
		{
			f_type = type;
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// While a purchase runs, every button press is ignored.
			if (f_buyingInfo != null)
			{
				return;
			}
			if (spriteIndex == MENU_BUTTON_BACK)
			{
				Close();
				Exit(EXIT_CODE_BACK);
			}
			else if (buttonName == BUTTON_NAME_COIN && f_type == Type.Normal)
			{
				Close();
				Exit(EXIT_CODE_BUY_COIN);
			}
			else if (buttonName.StartsWith(BUTTON_NAME_GOLD))
			{
				int index;
				// The suffix must parse and fall inside the list; any other name is ignored.
				if (int.TryParse(buttonName.Substring(BUTTON_NAME_GOLD.Length), out index) && index >= 0 && index < f_goldPriceInfos.Count)
				{
					f_buyingInfo = f_goldPriceInfos[index];
					// Disabled before the store request; EndBuying or OnOpened turns the buttons
					// back on.
					DisableButton();
					f_store.Request_Buy(f_buyingInfo.productID, false);
				}
			}
		}

		protected override void OnOpened(int groupNo)
		{
			Task.EnableBackKey(BACK_KEY_GROUP);
			EnableButton();
		}

		protected override void OnBackKey()
		{
			if (f_buyingInfo == null)
			{
				Close();
				Exit(EXIT_CODE_BACK);
			}
		}

		///<summary>
		///(ja)ストアの処理が終わった：買えたらレシートをサーバーへ、消費できたら終わり
		///</summary>
		private void OnStoreEnded(Store.RequestType requestType, List<Store.ItemInfo> itemInfoList)
		{
			// A buy that returns a null or empty list matches neither branch.
			if (requestType == Store.RequestType.Buy && f_buyingInfo != null && itemInfoList != null && itemInfoList.Count > 0)
			{
				// Only the first returned item is used.
				f_boughtItem = itemInfoList[0];
				Api.PaymentAndroid apiPayment = new Api.PaymentAndroid();
				apiPayment.request.goldShopId = f_buyingInfo.ID;
				apiPayment.request.receipt = f_boughtItem.originalJson;
				apiPayment.request.signature = f_boughtItem.signature;
				ConnectEvent(apiPayment);
			}
			else if (requestType == Store.RequestType.Consume)
			{
				EndBuying();
			}
		}

		///<summary>
		///(ja)ストアで買えなかった（支払われなかった）：そう知らせて、もう一度試すか聞く
		///</summary>
		private void OnStoreErrored(Store.RequestType requestType, Store.ErrorCode errorCode)
		{
			if (requestType == Store.RequestType.Buy)
			{
				f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
				f_yesNoDialog.InitParam(Data.GetSystemText(SYSTEM_TEXT_ID_PURCHASE_ERROR), null, 1024, YesNoDialog.WindowSize.Auto);
			}
			else
			{
				EndBuying();
			}
		}

		protected override void OnEventEnded(string taskName)
		{
			if (taskName == "YesNoDialog")
			{
				if (f_yesNoDialog.GetExitCode() == YesNoDialog.EXIT_CODE_YES)
				{
					// Retries the same product; f_buyingInfo stays set, so the buttons remain
					// blocked.
					f_store.Request_Buy(f_buyingInfo.productID, false);
				}
				else
				{
					EndBuying();
				}
			}
		}

		///<summary>
		///(ja)サーバーが購入を受け付けた：ゴールドを増やし、ストアの購入を消費する
		///</summary>
		protected override void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase)
		{
			if (apiType == Network.ApiType.PaymentAndroid && f_buyingInfo != null)
			{
				// For example, gold 500 with bonus 50 adds 550 to the saved gold, and the number
				// at the top is refreshed.
				Work.serverSaveData.gold += f_buyingInfo.gold + f_buyingInfo.bonus;
				SetNumberVolume(Work.serverSaveData.gold, MENU_UI_TOP, "number_gold");
				// The result returns as OnStoreEnded with Consume, which ends the purchase.
				f_store.Request_Consume(f_boughtItem.productID);
			}
		}

		protected override void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase)
		{
			// Any API error ends the purchase state, whatever the API type.
			EndBuying();
		}

		private void EndBuying()
		{
			// Clears both fields so the next card press can start a new purchase.
			f_buyingInfo = null;
			f_boughtItem = null;
			EnableButton();
		}
	}
}
