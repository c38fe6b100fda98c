/*
 * Shows the inn's draw dialog for one gacha and returns the player's choice as an exit code.
 * InitParam looks up the gacha, stores the owned coin, gold and ticket counts, and calls Load,
 * which leads to OnLoad fetching the dialog prefab and texture. OnLoaded then builds the menu in
 * Init, lays it out for the owned money and draw limit in SetGradeInfoInDialog, and opens it.
 * Every button press and the back key end in EndProcessing, which stores f_exitCode and closes the
 * menu. OnLastClosed then passes that code to Exit.
 */
using UnityEngine;

namespace Evlelia {
	/**
	 * 町の宿屋の各種ダイアログ管理クラス.
	 */
	public class TownHouseDialog : Menu {
		/// <summary>
		/// Index of the only menu sprite; MENU_NUM sizes the one-entry name array built in Init.
		/// </summary>
		private const int MENU_DIALOG = 0;
		private const int MENU_NUM = 1;
		/** 戻るボタンで閉じた時の終了コード. */
		public const int EXIT_CODE_BACK = 0;
		/** タッチパネルで1回引く時を選んだ時の終了コード. */
		public const int EXIT_CODE_ONCE = 1;
		/** タッチパネルで整列させる時を選んだ時の終了コード. */
		public const int EXIT_CODE_LINE_UP = 2;
		/** タッチパネルでコイン購入を選んだ時の終了コード. */
		public const int EXIT_CODE_COIN_SHOP = 3;
		/** タッチパネルでゴールド購入を選んだ時の終了コード. */
		public const int EXIT_CODE_GOLD_SHOP = 4;
		/** タッチパネルではいいいえダイアログを選んだ時の終了コード. */
		public const int EXIT_CODE_YES_NO_DIALOG = 5;
		/// <summary>
		/// SetGradeInfoInDialog renames the buy button to one of these by money type, so
		/// OnButtonDecided receives a press on it under this name.
		/// </summary>
		private static readonly string BUTTON_NAME_COIN = "button_shop_coin";
		private static readonly string BUTTON_NAME_GOLD = "button_shop_gold";
		
		/// <summary>
		/// Shared by SetBackKeyGroup and every enable or disable call in this class.
		/// </summary>
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.C;
		
		/// <summary>
		/// Built in InitParam from the gacha's pop paths and loaded in OnLoad; Init also uses
		/// f_popMenuName as the menu name.
		/// </summary>
		private string f_popMenuName = string.Empty;
		private string f_popTextureName = string.Empty;
		private MenuSprite f_headerSprite;
		private GachaInfo f_gachaInfo;
		private int f_numPossesCoin;
		private int f_numPossesGold;
		// Task.ShopBuyResultによって無料の残回数が減った可能性があるため、Ticket数は変更する可能性が高いのでフィールドで保持する
		private int f_numPossesTicket;
		/// <summary>
		/// Prices of one draw and of the plural draw, copied from the gacha info in Init before
		/// SetGradeInfoInDialog compares them with the owned money.
		/// </summary>
		private int f_onePlace;
		private int f_tenPlace;
		private int f_gachaID = -1;
		/// <summary>
		/// Number of draws the plural button asks for; SetGradeInfoInDialog sets it, and a plural
		/// press adds 10 to it before it becomes the exit code.
		/// </summary>
		private int f_numPossiblePlay;
		private Define.PossibleDecision f_moreThanOnceEnable;
		private bool f_tutorialFlag = false;
		/// <summary>
		/// Set during layout for repeat-draw gachas when the money falls short of the plural price;
		/// a plural press then ends with EXIT_CODE_YES_NO_DIALOG instead of a draw count.
		/// </summary>
		private bool f_errowEnable = false;
		/// <summary>
		/// Draw limit from InitParam; 0, 10 and any other value each select a different layout.
		/// </summary>
		private int f_max;
		/// <summary>
		/// Read in OnOpened to disable a button that the layout showed as empty; Init resets both
		/// to true on every load.
		/// </summary>
		private bool f_onceEnbale = true;
		private bool f_tenEnable = true;

		/// <summary>
		/// The back key stays off until OnOpened, so it can't close the dialog while it is still
		/// loading.
		/// </summary>
		protected override void OnReady() {
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("TownHouseDialog");
		}
		
		/** 初期化命令 */
		protected override void OnLoad(int groupNo) {
			// The paths come from InitParam, which has to run first because its Load call is what
			// leads here.
			resourceLoader.LoadRsPrefab(f_popMenuName);
			resourceLoader.LoadRsTexture(f_popTextureName);
		}
		
		/// <summary>
		/// Order matters: Init resets the enable flags and builds the menu, then
		/// SetGradeInfoInDialog hides parts and clears flags on it. Open comes last, so OnOpened
		/// reads the final flags.
		/// </summary>
		protected override void OnLoaded(int groupNo) {
			Init();
			SetGradeInfoInDialog();
			Open(groupNo);
		}
		
		protected override void OnOpened(int groupNo) {
			// チュートリアル
			if(f_tutorialFlag) {
				DisableButton();
				Task.DisableBackKey(BACK_KEY_GROUP);
				EnableButton(MENU_DIALOG, "button_townhouse_once");
				Vector3 position = GetPosition(MENU_DIALOG,"button_townhouse_once");
				Work.tutorial.OpenTap(position,1074);
			} else {
				// Every button is enabled first, then those that SetGradeInfoInDialog marked as
				// having no draws are turned off again.
				Task.EnableBackKey(BACK_KEY_GROUP);
				EnableButton();
				if(!f_onceEnbale) {
					DisableButton(MENU_DIALOG, "button_townhouse_once");
				}
				if(!f_tenEnable) {
					DisableButton(MENU_DIALOG, "button_townhouse_plural");
				}
			}
		}
		
		/** 終了命令 */
		protected override void OnLastClosed() {
			Exit(f_exitCode);
		}
		
		/// <summary>
		/// Only the dialog sprite exists, so only MENU_DIALOG is handled. A button name with no
		/// case here does nothing.
		/// </summary>
		protected override void OnButtonDecided(string buttonName, int spriteIndex) {
			switch(spriteIndex) {
			case MENU_DIALOG:
				switch(buttonName) {
				case "button_townhouse_once":
					if(f_tutorialFlag) {
						Work.tutorial.CloseTap();
					}
					
					// The lot voice is skipped only for a gold gacha when the saved gold is below
					// the price of one draw; the exit code is the same either way.
					if(f_gachaInfo.moneyType != Define.GachaMoneyType.Gold || Work.serverSaveData.gold >= f_onePlace) {
						Work.voice.menu.Play(Voice.Menu.TapNormalLot);
					}
					
					EndProcessing(EXIT_CODE_ONCE);
					break;
				case "button_townhouse_plural":
					// The exit code becomes the draw count plus 10, which keeps it above the fixed
					// codes 0 to 5. For example, a count of 5 from the Forbid layout ends with 15.
					f_numPossiblePlay +=10;
					// When f_errowEnable is set, the caller gets the yes/no code with the decision
					// sound instead of the special voice.
					if(f_errowEnable) {
						EndProcessing(EXIT_CODE_YES_NO_DIALOG);
						sound.effect.PlayOneShot(Constant.SE_DECISION0);
					} else {
						Work.voice.menu.Play(Voice.Menu.TapSpecialLot);
						EndProcessing(f_numPossiblePlay);
					}
					break;
				case "button_shop_coin":
				{
					// The wipe starts from the pressed button's own object when the prefab has
					// one; the exit code is sent either way.
					MenuSprite dialogMenuSprite = f_menuSprites[spriteIndex];
					GameObject bottonObj = dialogMenuSprite.GetParts("button", buttonName);
					if(bottonObj != null) {
						Work.wipe.WipeOut(bottonObj);
					}
					EndProcessing(EXIT_CODE_COIN_SHOP);
					break;
				}
				case "button_shop_gold":
				{
					MenuSprite dialogMenuSprite = f_menuSprites[spriteIndex];
					GameObject bottonObj = dialogMenuSprite.GetParts("button", buttonName);
					if(bottonObj != null) {
						Work.wipe.WipeOut(bottonObj);
					}
					EndProcessing(EXIT_CODE_GOLD_SHOP);
					break;
				}
				// The close button takes the same path as the back key; its cancel sound comes
				// from SetButtonSound in Init.
				case "button_close":
					DecedeBackButton();
					break;
				}
				break;
			}
		}
		protected override void OnBackKey() {
			DebugPrint("OnBackKey");
			// The back key plays the cancel sound itself because no button press is involved.
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			DecedeBackButton();
		}
		
		private void Init() {
			f_onceEnbale = true;
			f_tenEnable  = true;
			f_onePlace   = f_gachaInfo.onePlace;
			f_tenPlace   = f_gachaInfo.temPlace;
			f_moreThanOnceEnable = f_gachaInfo.moreThanOnceEnable;
			
			string[] menuNames = new string[MENU_NUM];
			menuNames[MENU_DIALOG] = f_popMenuName;
			SetData(menuNames, 0);
			// Buttons sit one step above the dialog's base depth and text five steps above, so
			// text draws over the buttons.
			SetDepth(1024);
			ShowBase();
			int menuDepth = GetDepth(MENU_DIALOG, menuNames[MENU_DIALOG]);
			SetDepth(menuDepth + 1, MENU_DIALOG, "button_townhouse_once");
			SetDepth(menuDepth + 1, MENU_DIALOG, "button_townhouse_plural");
			SetDepth(menuDepth + 1, MENU_DIALOG, "button_townhouse_buy");
			SetDepth(menuDepth + 1, MENU_DIALOG, "button_close");
			SetDepth(menuDepth + 5, MENU_DIALOG, "text");
			
			SetText(f_gachaInfo.word, MENU_DIALOG, "text_supplement");
			SetText(f_gachaInfo.detail, MENU_DIALOG, "text_comment");
			
			// The draw buttons use the default decided sound, buy uses SE_DECISION1 and close uses
			// SE_CANCEL.
			SetButtonSound("button_townhouse_once", Evlelia.MenuSprite.ButtonStatus.Decided);
			SetButtonSound("button_townhouse_plural", Evlelia.MenuSprite.ButtonStatus.Decided);
			SetButtonSound("button_townhouse_buy", Evlelia.MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION1);
			SetButtonSound("button_close", Evlelia.MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
			
			SetTexture(f_popTextureName, MENU_DIALOG, "textures");
		}
		
		///パラメータ初期化
		public void InitParam(int numCoin, int numGold, int numTicket, MenuSprite headerSprite, int gachaID, int max, bool tutorialFlag) {
			// An unknown gacha ID ends the dialog with EXIT_CODE_BACK before anything is stored,
			// and Load is not called.
			f_gachaInfo = Data.GetGachaInfo(gachaID);
			if(f_gachaInfo == null) {
				EndProcessing(EXIT_CODE_BACK);
				return;
			}
			f_numPossesCoin	  = numCoin;
			f_numPossesGold   = numGold;
			f_numPossesTicket = numTicket;
			f_headerSprite	= headerSprite;
			f_tutorialFlag	= tutorialFlag;
			f_gachaID = gachaID;
			f_popMenuName 	= "MenuPrefabs/" + f_gachaInfo.popPath;
			f_popTextureName   = "Textures/" + f_gachaInfo.popTexturePath;
			f_max			  = max;
			// Load starts the OnLoad and OnLoaded chain, so every field above has to be set before
			// it.
			Load(GROUP_DEFAULT);
		}
		
		private void SetGradeInfoInDialog() {
			// The money type picks which owned count is used; a type that is not listed leaves 0.
			int numPossesMoney = 0;
			
			switch (f_gachaInfo.moneyType) {
			case Define.GachaMoneyType.Coin:
				numPossesMoney = f_numPossesCoin;
				break;
			case Define.GachaMoneyType.Gold:
				numPossesMoney = f_numPossesGold;
				break;
			case Define.GachaMoneyType.Ticket:
				numPossesMoney = f_numPossesTicket;
				break;
			// Rare money types count as owning 1, whatever the player holds.
			case Define.GachaMoneyType.RareCoin:
				numPossesMoney = 1;
				break;
			case Define.GachaMoneyType.RareGold:
				numPossesMoney = 1;
				break;
			}
			
			// f_max picks the layout: 0 means no draws are left, 10 is a ten-draw gacha, and any
			// other value is a gacha limited to f_max draws.
			if(f_max == 0) {
				// 制限回数によって表示する文言が変わる
				//引ける回数が0のガチャ
				Hide(MENU_DIALOG, "button_townhouse_buy");
				Hide(MENU_DIALOG, "number_00_3");
				switch(f_moreThanOnceEnable) {
				// 複数回引けるガチャ
				case Define.PossibleDecision.Possible:
					// Both draw buttons are shown as empty with their prices, and OnOpened
					// disables both.
					f_tenEnable  = false;
					f_onceEnbale = false;
					Hide(MENU_DIALOG, "text_supplement");
					SetSprite("btn_gacha_empty", MENU_DIALOG, "1", "button_townhouse_once", true);
					SetSprite("btn_gacha_empty", MENU_DIALOG, "1", "button_townhouse_plural", true);
					SetText("" + f_onePlace, MENU_DIALOG, "text_once");
					SetText("" + f_tenPlace, MENU_DIALOG, "text_plural");
					break;
				// 複数回引けないガチャ
				case Define.PossibleDecision.Forbid:
					f_onceEnbale = false;
					Hide(MENU_DIALOG, "text_plural");
					Hide(MENU_DIALOG, "2", "price");
					Hide(MENU_DIALOG, "text_supplement");
					Hide(MENU_DIALOG, "button_townhouse_plural");
					SetText("" + f_onePlace, MENU_DIALOG, "text_once");
					SetSprite("btn_gacha_empty", MENU_DIALOG, "1", "button_townhouse_once", true);
					// The once button takes the buy button's place. text_once is shifted left by
					// the price icon's x while the icon moves to x 0, so the pair keeps its
					// spacing.
					Vector3 position = GetPosition(MENU_DIALOG,"button_townhouse_buy");
					GetMenuSprite(MENU_DIALOG).SetPosition(position, "button_townhouse_once");
					position = GetPosition(MENU_DIALOG,"text_once");
					position.x -= f_menuSprites[MENU_DIALOG].GetPosition("1","price").x;
					GetMenuSprite(MENU_DIALOG).SetPosition(position, "text_once");
					position = f_menuSprites[MENU_DIALOG].GetPosition("1","price");
					position.x = 0;
					GetMenuSprite(MENU_DIALOG).SetPosition(position, "1", "price");
					break;
				}
			}else if(f_max == 10){
				//引ける回数が10回のガチャ
				if(numPossesMoney < f_onePlace && f_gachaInfo.moneyType == Define.GachaMoneyType.Coin) {
					Hide(MENU_DIALOG, "text_supplement");
					
					if(f_gachaInfo.moneyType == Define.GachaMoneyType.Gold) {
						Hide(MENU_DIALOG, "button_townhouse_buy");
					}
					Hide(MENU_DIALOG, "button_townhouse_once");
					Hide(MENU_DIALOG, "button_townhouse_plural");
					Hide(MENU_DIALOG, "text_once");
					Hide(MENU_DIALOG, "text_plural");
					Hide(MENU_DIALOG, "1", "price");
					Hide(MENU_DIALOG, "2", "price");
				}else if(numPossesMoney < (f_onePlace*2)) {///1回分しか買えない場合は多い方だけを表示する。
					switch(f_moreThanOnceEnable) {
					// 複数回引けるガチャ
					case Define.PossibleDecision.Possible:
						// The plural button stays at 10 draws, but f_errowEnable sends its press
						// to the yes/no exit.
						f_errowEnable = true;
						Hide(MENU_DIALOG, "button_townhouse_buy");
						SetText("" + f_onePlace, MENU_DIALOG, "text_once");
						SetText("" + f_tenPlace, MENU_DIALOG, "text_plural");
						SetSprite ("number_3_"+10, MENU_DIALOG, "1", "number_00_3", true);
						f_numPossiblePlay = 10;
						break;
					// 複数回引けないガチャ
					case Define.PossibleDecision.Forbid:
						// This uses the same single-button layout as the no-draws case, but the
						// once button keeps its normal sprite and stays enabled.
						Hide(MENU_DIALOG, "button_townhouse_buy");
						Hide(MENU_DIALOG, "text_plural");
						Hide(MENU_DIALOG, "2", "price");
						Hide(MENU_DIALOG, "text_supplement");
						Hide(MENU_DIALOG, "button_townhouse_plural");
						SetText("" + f_onePlace, MENU_DIALOG, "text_once");
						Vector3 position = GetPosition(MENU_DIALOG,"button_townhouse_buy");
						GetMenuSprite(MENU_DIALOG).SetPosition(position, "button_townhouse_once");
						position = GetPosition(MENU_DIALOG,"text_once");
						position.x -= f_menuSprites[MENU_DIALOG].GetPosition("1","price").x;
						GetMenuSprite(MENU_DIALOG).SetPosition(position, "text_once");
						position = f_menuSprites[MENU_DIALOG].GetPosition("1","price");
						position.x = 0;
						GetMenuSprite(MENU_DIALOG).SetPosition(position, "1", "price");
						break;
					}
				}else if(numPossesMoney >= f_tenPlace) {
					// 10回買える処理
					f_numPossiblePlay = 10;
					Hide(MENU_DIALOG, "button_townhouse_buy");
					SetText("" + f_onePlace, MENU_DIALOG, "text_once");
					SetText("" + f_tenPlace, MENU_DIALOG, "text_plural");
					SetSprite ("number_3_10", MENU_DIALOG, "1", "number_00_3", true);
				}else {
					switch(f_moreThanOnceEnable) {
					// 複数回引けるガチャ
					case Define.PossibleDecision.Possible:
						f_errowEnable = true;
						Hide(MENU_DIALOG, "button_townhouse_buy");
						SetText("" + f_onePlace, MENU_DIALOG, "text_once");
						SetText("" + f_tenPlace, MENU_DIALOG, "text_plural");
						SetSprite ("number_3_"+10, MENU_DIALOG, "1", "number_00_3", true);
						break;
					// 複数回引けないガチャ
					case Define.PossibleDecision.Forbid:
						// As many draws as the money covers: 550 / 100 gives 5 by integer
						// division, so the plural text shows 500 and the sprite is number_3_5.
						f_numPossiblePlay = (numPossesMoney/f_onePlace);
						Hide(MENU_DIALOG, "button_townhouse_buy");
						SetText("" + f_onePlace, MENU_DIALOG, "text_once");
						SetText("" + (f_numPossiblePlay*f_onePlace), MENU_DIALOG, "text_plural");
						SetSprite ("number_3_"+(f_numPossiblePlay), MENU_DIALOG, "1", "number_00_3", true);
						break;
					}
				}
			}else {
				//ガチャの制限回数が1のガチャ
				if(numPossesMoney < f_onePlace && f_gachaInfo.moneyType == Define.GachaMoneyType.Coin) {
					Hide(MENU_DIALOG, "text_supplement");
					
					if(f_gachaInfo.moneyType == Define.GachaMoneyType.Gold) {
						Hide(MENU_DIALOG, "button_townhouse_buy");
					}
					Hide(MENU_DIALOG, "button_townhouse_once");
					Hide(MENU_DIALOG, "button_townhouse_plural");
					Hide(MENU_DIALOG, "text_once");
					Hide(MENU_DIALOG, "text_plural");
					Hide(MENU_DIALOG, "1", "price");
					Hide(MENU_DIALOG, "2", "price");
				}else if( numPossesMoney < (f_onePlace*2)) {////お金が1回の掛け金しかない場合。
					switch(f_moreThanOnceEnable) {
					// 複数回引けるガチャ
					case Define.PossibleDecision.Possible:
						// The plural button is shown as empty and OnOpened disables it, leaving
						// only the single draw.
						Hide(MENU_DIALOG, "text_supplement");
						Hide(MENU_DIALOG, "button_townhouse_buy");
						Hide(MENU_DIALOG, "number_00_3");
						SetText("" + f_tenPlace, MENU_DIALOG, "text_plural");
						SetText("" + f_onePlace, MENU_DIALOG, "text_once");
						SetSprite("btn_gacha_empty", MENU_DIALOG, "1", "button_townhouse_plural", true);
						f_tenEnable  = false;
						break;
					// 複数回引けないガチャ
					case Define.PossibleDecision.Forbid:
						Hide(MENU_DIALOG, "button_townhouse_buy");
						Hide(MENU_DIALOG, "text_plural");
						Hide(MENU_DIALOG, "2", "price");
						Hide(MENU_DIALOG, "text_supplement");
						Hide(MENU_DIALOG, "button_townhouse_plural");
						SetText("" + f_onePlace, MENU_DIALOG, "text_once");
						Vector3 position = GetPosition(MENU_DIALOG,"button_townhouse_buy");
						GetMenuSprite(MENU_DIALOG).SetPosition(position, "button_townhouse_once");
						position = GetPosition(MENU_DIALOG,"text_once");
						position.x -= f_menuSprites[MENU_DIALOG].GetPosition("1","price").x;
						GetMenuSprite(MENU_DIALOG).SetPosition(position, "text_once");
						position = f_menuSprites[MENU_DIALOG].GetPosition("1","price");
						position.x = 0;
						GetMenuSprite(MENU_DIALOG).SetPosition(position, "1", "price");
						break;
					}
				}else {////お金が大丈夫な場合
					// The money is capped at the limit's total. With f_max 3, onePlace 100 and 700
					// owned, it becomes 300, so the Forbid case below offers 3 draws for 300.
					int maxNum = (f_onePlace*f_max);
					if(numPossesMoney > maxNum) {
						numPossesMoney = maxNum;
					}
					switch(f_moreThanOnceEnable) {
					// 複数回引けるガチャ
					case Define.PossibleDecision.Possible:
						Hide(MENU_DIALOG, "text_supplement");
						Hide(MENU_DIALOG, "button_townhouse_buy");
						Hide(MENU_DIALOG, "number_00_3");
						SetText("" + f_tenPlace, MENU_DIALOG, "text_plural");
						SetText("" + f_onePlace, MENU_DIALOG, "text_once");
						SetSprite("btn_gacha_empty", MENU_DIALOG, "1", "button_townhouse_plural", true);
						f_tenEnable  = false;
						break;
					// 複数回引けないガチャ
					case Define.PossibleDecision.Forbid:
						// A limit of 1 uses the single-button layout, while larger limits offer a
						// multi-draw count.
						if(f_max == 1) {////上限ガチャか1回限定ガチャか
							Hide(MENU_DIALOG, "button_townhouse_buy");
							Hide(MENU_DIALOG, "text_plural");
							Hide(MENU_DIALOG, "2", "price");
							Hide(MENU_DIALOG, "text_supplement");
							Hide(MENU_DIALOG, "button_townhouse_plural");
							SetText("" + f_onePlace, MENU_DIALOG, "text_once");
							Vector3 position = GetPosition(MENU_DIALOG,"button_townhouse_buy");
							GetMenuSprite(MENU_DIALOG).SetPosition(position, "button_townhouse_once");
							position = GetPosition(MENU_DIALOG,"text_once");
							position.x -= f_menuSprites[MENU_DIALOG].GetPosition("1","price").x;
							GetMenuSprite(MENU_DIALOG).SetPosition(position, "text_once");
							position = f_menuSprites[MENU_DIALOG].GetPosition("1","price");
							position.x = 0;
							GetMenuSprite(MENU_DIALOG).SetPosition(position, "1", "price");
						}else {
							f_numPossiblePlay = (numPossesMoney/f_onePlace);
							Hide(MENU_DIALOG, "button_townhouse_buy");
							SetText("" + f_onePlace, MENU_DIALOG, "text_once");
							SetText("" + (f_numPossiblePlay*f_onePlace), MENU_DIALOG, "text_plural");
							SetSprite ("number_3_"+(f_numPossiblePlay), MENU_DIALOG, "1", "number_00_3", true);
						}
						break;
					}
				}
			}
			
			// ボタンの名前だけ変更する
			switch (f_gachaInfo.moneyType) {
			case Define.GachaMoneyType.Coin:
				SetName (BUTTON_NAME_COIN, MENU_DIALOG, "button_townhouse_buy");
				break;
			case Define.GachaMoneyType.Gold:
				SetName (BUTTON_NAME_GOLD, MENU_DIALOG, "button_townhouse_buy");
				break;
			}
		}
		
		/**
		 * 終了処理.
		 */
		public void EndProcessing(int exitCode) {
			// The header's buttons are turned off as well, so nothing under the dialog reacts
			// while it closes.
			if(f_headerSprite != null) {
				f_headerSprite.DisableButton();
			}
			// Stored for OnLastClosed, which passes it to Exit once the close finishes.
			f_exitCode = exitCode;
			HideBase();
			Close(GROUP_DEFAULT);
			// Buttons and the back key are turned off at once, to stop further presses while the
			// close runs.
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
		}
		
		/**
		 * 戻るボタンが押されたとき.
		 */
		public void DecedeBackButton() {
			EndProcessing(EXIT_CODE_BACK);
		}
	}
}
