/*
 * Runs the pre-stage item selection screen. It lists the shop items that suit the current stage as
 * cards in a scrolling grid and lets the player mark up to three. It keeps a coin total for marked
 * items the player owns none of, and buys those through the ItemBuy API when Play is pressed.
 * Control runs OnReady → Load → OnLoad → OnLoaded (Init, Open) → OnOpened, then button and event
 * handlers. Every exit goes through EndProcessing and Close(0) to OnLastClosed, which saves the
 * chosen IDs into Work.selectedItemIDs and exits. The f_inputLocked flag is shared across these
 * handlers and blocks touch handling while a dialog, request or close is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;


namespace Evlelia
{
public class ItemSelect : MenuEx
{
	/// <summary>
	/// Per-card state: price comes from item data, num is the player's possession count from server
	/// save data (0 when no status exists), and selected is toggled by taps on the card.
	/// </summary>
	public class Info
	{
		public int ID;
		public int price;
		public int num;
		public bool selected;
	}
	
	/// <summary>
	/// Codes stored in f_exitCode and passed to Exit; the BUY names are aliases with the same
	/// values as the SHOP ones.
	/// </summary>
	public const int EXIT_CODE_FRIEND_SELECT	= 0;
	public const int EXIT_CODE_GAME				= 1;
	public const int EXIT_CODE_SHOP_GOLD		= 2;
	public const int EXIT_CODE_BUY_GOLD = EXIT_CODE_SHOP_GOLD;
	public const int EXIT_CODE_SHOP_COIN		= 3;
	public const int EXIT_CODE_BUY_COIN = EXIT_CODE_SHOP_COIN;
	public const int EXIT_CODE_HOME				= 4;
	
	/// <summary>
	/// Sprite indices in the order of MenuNames; item cards follow at MENU_NUM + i, so card 2 is
	/// sprite 8.
	/// </summary>
	private const int MENU_UI_TOP			= 0;
	private const int MENU_UI_CENTER		= 1;
	private const int MENU_UI_BOTTOM		= 2;
	private const int MENU_BUTTON_BACK		= 3;
	private const int MENU_BUTTON_PLAY		= 4;
	private const int MENU_BUTTON_HOME		= 5;
	private const int MENU_NUM				= 6;
	
	private const int SYSTEM_TEXT_ID_ITEM_NUM	= 203010;
	private const int SYSTEM_TEXT_ID_SERIF		= 203000;
	private const int SYSTEM_TEXT_ID_ERROR_COIN	= 900201;
	
	private const int RICE_BOLL_ID = 15101011;
	/// <summary>
	/// More cards than this turns scrolling on in OnLoaded.
	/// </summary>
	private const int SCROLL_ITEM_NUM = 7;
	/// <summary>
	/// Horizontal move, in touch-point units, after which a touch counts as a drag rather than a
	/// tap.
	/// </summary>
	private const float SELECT_OFFSET_POSITION = 3;
	private const float SELECT_ITEM_ALPHA = 0.2f;
	
	private const float GRID_WIDTH = 150;
	
	private OKDialog f_okDialog			= null;
	/// <summary>
	/// Number of selected cards, held to at most 3 by OnButtonDecided.
	/// </summary>
	private int f_numSelectItems		= 0;
	private int f_numCoins				= 0;
	private int f_numGolds				= 0;
	/// <summary>
	/// Sum of prices of selected cards with num == 0; checked against coins before buying and
	/// subtracted from coins after a successful purchase.
	/// </summary>
	private int f_amount				= 0;
	private bool f_tutorialFlag			= false;
	private bool f_scrollEnable			= false;
	private bool f_selectEnable			= false;
	private bool f_inputLocked			= false;
	private Vector2 f_touchPosition		= new Vector2(0, 0);
	private List<ItemSelect.Info> f_itemInfoList	= new List<ItemSelect.Info>();
	/// <summary>
	/// IDs sent with ItemBuy; kept until the success handler so local possession counts can be
	/// raised for the same IDs.
	/// </summary>
	private List<int> f_buyItemInfoList				= new List<int>();
	/// <summary>
	/// Last decided button, read by EndProcessing to choose the object the wipe-out starts from;
	/// OnBackKey resets both fields so no object is used.
	/// </summary>
	private string f_decidedButtonName				= null;
	private int f_decidedButtonIndex				= -1;
	
	private const Task.BackKeyGroup BACK_KEY_GROUP		= Task.BackKeyGroup.A;
	
	/// <summary>
	/// Order must match the MENU_* index constants.
	/// </summary>
	private static readonly string[] MenuNames		= new string[]{ "MenuPrefabs/per_itemshop/ui_per_itemshop_top", "MenuPrefabs/per_itemshop/ui_per_itemshop_center", "MenuPrefabs/per_itemshop/ui_per_itemshop_bottom", "MenuPrefabs/common/button_back", "MenuPrefabs/common/button_play", "MenuPrefabs/common/button_home" };
	private static readonly string SCROLL_NAME		= "scroll_view";
	private static readonly string ITEM_CARD_NAME	= "MenuPrefabs/per_itemshop/button_card_item";
	
	private MovieRewardGold f_movieRewardGold		= null;

	/// <summary>
	/// Tells taps from drags on the card grid: a new touch records its position and enables the
	/// cards, and moving more than SELECT_OFFSET_POSITION sideways disables them so a scroll does
	/// not select. Release re-enables them. Example: touch begins at x=100 and moves to x=104,
	/// |100−104| = 4 &gt; 3, so the cards are disabled.
	/// </summary>
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		// Sprites are empty until Init has run; touch handling is also skipped when scrolling is
		// off, during the tutorial, or while input is locked.
		if( f_menuSprites.Count == 0 || f_scrollEnable == false || f_tutorialFlag || f_inputLocked )
		{
			return;
		}
		
		//touch
		if( input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began )
		{
			f_touchPosition = input.touchPanel.GetTouchPoint(0);
			f_selectEnable = true;
			
			for( int i = 0; i < f_itemInfoList.Count; ++i )
			{
				EnableButton(MENU_NUM + i);
			}
		}
		else if( input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Ended )
		{
			for( int i = 0; i < f_itemInfoList.Count; ++i )
			{
				EnableButton(MENU_NUM + i);
			}
		}
		else if( f_selectEnable )
		{
			if( Mathf.Abs(f_touchPosition.x - input.touchPanel.GetTouchPoint(0).x) > SELECT_OFFSET_POSITION )
			{
				f_selectEnable = false;
				
				for( int i = 0; i < f_itemInfoList.Count; ++i )
				{
					DisableButton(MENU_NUM + i);
				}
			}
		}
	}
	
	/// <summary>
	/// The back key stays disabled until OnOpened decides which input to allow; coin and gold are
	/// copied here for the displays that Init builds.
	/// </summary>
	protected override void OnReady()
	{
		SetBackKeyGroup(BACK_KEY_GROUP);
		Task.DisableBackKey(BACK_KEY_GROUP);
		
		if( Work.serverSaveData.IsPlayableTutorialID(1) ||
			Work.serverSaveData.IsPlayableTutorialID(31) )
		{
			f_tutorialFlag = true;
		}
		
		f_numCoins = Work.serverSaveData.coin;
		f_numGolds = Work.serverSaveData.gold;
		
		SetName("ItemSelect");
		Load(0);
	}

	protected override void OnLoad(int groupNo)
	{
		//load
		resourceLoader.LoadRsPrefab(ITEM_CARD_NAME);
		resourceLoader.LoadRsPrefab(MenuNames);
	}

	/// <summary>
	/// Init must run first because Open and the footer call both use the sprites that Init creates.
	/// </summary>
	protected override void OnLoaded(int groupNo)
	{
		Init();
		
		if( f_itemInfoList.Count > SCROLL_ITEM_NUM )
		{
			f_scrollEnable = true;
		}
		
		Open(0);
		
		Work.wipe.WipeIn(20);
		Work.home.OpenFooter(f_menuSprites[MENU_BUTTON_BACK], f_menuSprites[MENU_BUTTON_PLAY]);
	}
	
	/// <summary>
	/// Both branches start the texture coroutine. In the tutorial, all input is shut off and only
	/// the tutorial's own buttons are enabled; otherwise, buttons and the back key are enabled, and
	/// scrolling too when there are enough cards.
	/// </summary>
	protected override void OnOpened(int groupNo)
	{
		Work.voice.menu.Play(Voice.Menu.ItemSelect);
		
		resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
		
		// Closes a progress display that is already open before this screen took manual control of
		// it.
		if( resourceLoader.IsProgressOpened() ) //先にIn中の処理を行ってしまった場合
		{
			resourceLoader.CloseProgress();
		}
		
		if( f_tutorialFlag )
		{
			StartCoroutine("LoadItemTexture");
			
			//全ボタンを押せないようにしておく
			DisableButton();
			Task.DisableBackKey(Task.BackKeyGroup.A);
			DisableScroll();
			
			if( Work.serverSaveData.IsPlayableTutorialID(1) ) //ご飯
			{	
				EnableButton(MENU_BUTTON_PLAY, MenuNames[MENU_BUTTON_PLAY]);
				
				Vector3 position;
				position.x = GetPosition(MENU_BUTTON_PLAY, MenuNames[MENU_BUTTON_PLAY]).x;
				position.y = GetGameObject(MENU_BUTTON_PLAY, "button").transform.position.y;
				position.z = 0f;
				Work.tutorial.OpenFingerLow(position, 1088);
			}
			else if( Work.serverSaveData.IsPlayableTutorialID(31) )
			{
				SetTutorialID(31, 1, 1, true, true);
			}
		}
		else
		{
			StartCoroutine("LoadItemTexture");
			
			EnableButton();
			Task.EnableBackKey(Task.BackKeyGroup.A);
			
			if( f_scrollEnable )
			{
				EnableScroll();
			}
		}
	}

	/// <summary>
	/// Reached after Close(0) from EndProcessing; the selection is saved whatever the exit code,
	/// and the loader stops before Exit.
	/// </summary>
	protected override void OnLastClosed()
	{
		resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
		
		Work.home.CloseFooter();
		
		Save();
		
		StopCoroutine("LoadItemTexture");

		Exit(f_exitCode);
	}

	/// <summary>
	/// Restores the input taken away by OpenOKDialog or by the gold button; after the gold movie,
	/// the gold display is refreshed from save data.
	/// </summary>
	protected override void OnEventEnded(string taskName)
	{
		switch( taskName )
		{
		case "OKDialog":
			f_inputLocked = false;
			EnableButton();
			Task.EnableBackKey(Task.BackKeyGroup.A);
			EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
			break;
			
		case "MovieRewardGold":
			EnableButton();
			Task.EnableBackKey(Task.BackKeyGroup.A);
			EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
			
			f_numGolds = Work.serverSaveData.gold;
			
			SetNumberValue(f_numGolds,  MenuSprite.AlignmentType.Right, false, 0, "number_00_2", "gold");
			break;
		}
	}

	/// <summary>
	/// On purchase success, coins drop by f_amount and each bought ID gains one possession, with a
	/// new status of 1 created when none exists. The screen then closes with the f_exitCode set
	/// before ConnectItemBuy, and the stream fades out.
	/// </summary>
	protected override void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase)
	{
		switch( apiType )
		{
		case Network.ApiType.ItemBuy:
			//通貨を差し引く
			Work.serverSaveData.coin -= f_amount;
			
			//ローカルに持っている情報を更新
			for( int i = 0; i < f_buyItemInfoList.Count; ++i )
			{
				if( Work.serverSaveData.GetItemStatus(f_buyItemInfoList[i]) != null )
				{
					Work.serverSaveData.GetItemStatus(f_buyItemInfoList[i]).numOfPossession += 1;
				}
				else
				{
					ServerSaveData.ItemStatus itemStatus = new ServerSaveData.ItemStatus();
					itemStatus.ID = f_buyItemInfoList[i];
					itemStatus.numOfPossession = 1;
					
					Work.serverSaveData.AddItemStatus(itemStatus);
				}
			}
			
			EndProcessing(f_exitCode);
			sound.stream.Stop(Work.soundChannel, 0.5f, SoundObject.FadeMode.OutStop);
			break;
		}
	}

	/// <summary>
	/// For the listed error codes, input is unlocked and re-enabled while the selection stays as it
	/// was, so Play can be pressed again.
	/// </summary>
	protected override void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase)
	{
		switch( apiType )
		{
		case Network.ApiType.ItemBuy:
			Api.ItemBuy api = (Api.ItemBuy)apiBase;
			Network.ErrorCode errorCode = Network.GetErrorCode(api);
			
			switch( errorCode )
			{
			case Network.ErrorCode.SystemError:
			case Network.ErrorCode.ParamInvalid:
			case Network.ErrorCode.UrlNotExists:
			case Network.ErrorCode.EncodeInvalidFormat:
			case Network.ErrorCode.ParamSizeOver:
			case Network.ErrorCode.Authentication:
			case Network.ErrorCode.ItemSizeOver:
			case Network.ErrorCode.ItemHaveSizeOver:
			case Network.ErrorCode.ItemIDInvalid:
			case Network.ErrorCode.CoinUseShort:
				f_inputLocked = false;
				EnableButton();
				Task.EnableBackKey(Task.BackKeyGroup.A);
				EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Phase 1 enables only the card whose ID is RICE_BOLL_ID and shows a tap marker at its x
	/// position; if no card matches, index stays 0 and the marker uses the first card. Phase 2
	/// follows the card tap (NextPhase in OnButtonDecided) and leaves only Play enabled, with a
	/// finger marker.
	/// </summary>
	protected override void OnTutorialPageEnded(int tutorialID, int phaseNo)
	{
		switch( phaseNo )
		{
		case 1: //ご飯
			
			int index = 0;
			
			for( int i = 0; i < f_itemInfoList.Count; ++i )  //ご飯を選択
			{
				if( f_itemInfoList[i].ID == RICE_BOLL_ID )
				{
					index = i;

					EnableButton(MENU_NUM + i, GetItemButtonName(i));
				}
			}
			
			Vector3 position;
			position.x = GetPositionTransform(MENU_NUM + index).x;
			// Uses the negated y of the scroll view as the marker height.
			position.y = GetPosition(MENU_UI_BOTTOM, SCROLL_NAME).y * -1;
			position.z = 0;
			Work.tutorial.OpenTap(position, 1088);
			break;
			
		case 2:
			DisableButton();
			
			EnableButton(MENU_BUTTON_PLAY, MenuNames[MENU_BUTTON_PLAY]);
			
			Vector3 target;
			target.x = GetPosition(MENU_BUTTON_PLAY, MenuNames[MENU_BUTTON_PLAY]).x;
			target.y = GetGameObject(MENU_BUTTON_PLAY, "button").transform.position.y;
			target.z = 0f;
			Work.tutorial.OpenFingerLow(target, 1088);
			
			break;
		}
	}

	/// <summary>
	/// The name and index are stored before the switch so that EndProcessing can find the pressed
	/// button for the wipe.
	/// </summary>
	protected override void OnButtonDecided(string buttonName, int spriteIndex)
	{
		f_decidedButtonName = buttonName;
		f_decidedButtonIndex = spriteIndex;
		
		switch( spriteIndex )
		{
		case MENU_UI_TOP:
			switch( buttonName )
			{
			case "button_shop_coin":

				EndProcessing(EXIT_CODE_SHOP_COIN);

				break;
			case "button_shop_gold":

				//全ボタンを押せないようにしておく
				DisableButton();
				Task.DisableBackKey(Task.BackKeyGroup.A);
				DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

								// Input stays disabled until OnEventEnded receives
								// "MovieRewardGold".
								f_movieRewardGold = (MovieRewardGold)CreateEvent(typeof(MovieRewardGold));
				
				break;
			}
			break;
		
		case MENU_BUTTON_HOME:
			EndProcessing(EXIT_CODE_HOME);
			break;

			case MENU_BUTTON_BACK:
			
			EndProcessing(EXIT_CODE_FRIEND_SELECT);
			break;
			
		case MENU_BUTTON_PLAY:
			
			// The tutorial path skips the coin check.
			if( f_tutorialFlag )
			{
				Work.tutorial.CloseTap();
				Work.tutorial.CloseFingerLow();
				
				f_exitCode = EXIT_CODE_GAME;
				ConnectItemBuy();
			}
			else
			{
				// Example: 100 coins and f_amount 150 opens the shortage dialog; with 200 coins
				// the purchase starts.
				if( Work.serverSaveData.coin < f_amount ) //コインが足りない場合
				{
					OpenOKDialog();
				}
				else
				{
					f_exitCode = EXIT_CODE_GAME;
					ConnectItemBuy();
				}
			}
			break;
			
		default:
			// Card buttons are named "button_card_item_N"; removing the prefix leaves N. For
			// example, "button_card_item_4" gives index 4 and sprite 10.
			if( buttonName.IndexOf(GetItemButtonName(-1)) > -1 )
			{
				int index = int.Parse(buttonName.Replace(GetItemButtonName(-1), string.Empty));
				int menuIndex = MENU_NUM + index;
				
				ItemSelect.Info itemSelectInfo = f_itemInfoList[index];
				
				ItemInfo itemInfo = Data.GetItemInfo(itemSelectInfo.ID);

				// The detail text updates on every card tap, even when a fourth selection is
				// refused.
				SetText(itemInfo.detail, MENU_UI_CENTER, "text_comment");
				
				if( itemSelectInfo.selected == false )
				{
					if( f_numSelectItems < 3 )
					{
						// Only unowned items add to the cost. Example: selecting an unowned
						// 50-coin item and an owned item gives f_amount 50.
						if( itemSelectInfo.num == 0 ) //所持数が0の場合価格を追加
						{
							f_amount += itemSelectInfo.price;
						}
						
						itemSelectInfo.selected = true;
						++f_numSelectItems;
						
						Show(menuIndex, "check");
						SetAlpha(SELECT_ITEM_ALPHA, menuIndex, "textures_item");
			
						if( f_tutorialFlag )
						{
							Work.tutorial.CloseTap();
							Work.tutorial.NextPhase();
							
							DisableButton();
						}
					}
				}
				else
				{
					if( itemSelectInfo.num == 0 ) //所持数が0の場合価格を数から減らす
					{
						f_amount -= itemSelectInfo.price;
					}
					
					itemSelectInfo.selected = false;
					--f_numSelectItems;
					
					Hide(menuIndex, "check");
					SetAlpha(1.0f, menuIndex, "textures_item");
				}
				
				// Shows the remaining slots, 3 minus the selected count.
				SetNumberValue(3 - f_numSelectItems,  MenuSprite.AlignmentType.Right, false, 2, "number_00_2", "count");
			}
			break;
		}
	}

	/// <summary>
	/// Clearing the decided button makes EndProcessing wipe out with no source object.
	/// </summary>
	protected override void OnBackKey()
	{
		f_decidedButtonName = null;
		f_decidedButtonIndex = -1;
		
		sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1, 1, 0);
		
		EndProcessing(EXIT_CODE_FRIEND_SELECT);
	}


	/// <summary>
	/// Builds the sprite list as the six fixed menus plus one card prefab per item, then lays the
	/// cards out GRID_WIDTH apart; card 3 sits at x = 450. Item textures start hidden and are shown
	/// by LoadItemTexture.
	/// </summary>
	private void Init()
	{
		SetItemInfoInList(); //アイテム情報リストの準備
		
		int gridNum = f_itemInfoList.Count;
		
		//メニュー用のデータを準備
		string[] list = new string[MENU_NUM + gridNum];
		
		for( int i = 0; i < MENU_NUM; ++i )
		{
			list[i] = MenuNames[i];
		}
		
		for( int i = 0; i < gridNum; ++i )
		{
			list[MENU_NUM + i] = ITEM_CARD_NAME;
		}
		
		SetData(list, MENU_UI_TOP, true, true, true);
		
		//相対的位置設定
		SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_UI_BOTTOM);
		SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_UI_TOP);
		SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_BUTTON_HOME);
		
		//depth設定
		SetDepth(0, MENU_UI_BOTTOM, null, null, false);
		SetDepth(1, MENU_UI_BOTTOM, SCROLL_NAME, null, false);
			
		SetDepth(256, MENU_UI_TOP, null, null, false);
		SetDepth(257, MENU_UI_TOP, "button_shop_coin", null, false);
		SetDepth(257, MENU_UI_TOP, "button_shop_gold", null, false);
			
		SetDepth(257, MENU_BUTTON_HOME, null, null, false);
		
		//値を表示
		SetNumberValue(f_numCoins, MenuSprite.AlignmentType.Right, false, 0, "number_00_2", "coin");
		SetNumberValue(f_numGolds, MenuSprite.AlignmentType.Right, false, 0, "number_00_2", "gold");
		SetNumberValue(3, MenuSprite.AlignmentType.Right, false, 2, "number_00_2", "count");

		//テキスト表示
		string systemText = Data.GetSystemText(string.Empty + SYSTEM_TEXT_ID_SERIF);
		SetText(systemText, MENU_UI_CENTER, "text_comment");
		
		//グリッドを作成
		for( int i = 0; i < gridNum; ++i )
		{
			int menuIndex = MENU_NUM + i;
			
			//名前をつける
			string name = GetItemButtonName(i);
			
			SetName(name, menuIndex, ITEM_CARD_NAME);
			
			//親設定
			SetParent(GetGameObject(MENU_UI_BOTTOM, "grid"), menuIndex);
			
			//位置は手動でずらす
			SetPosition(GRID_WIDTH * i, GetPosition(menuIndex).y, GetPosition(menuIndex).z, menuIndex);
			
			//非表示を切り替え
			Hide(menuIndex, "check");
			Hide(menuIndex, "textures_item");
			
			//depth設定
			SetDepth(2, menuIndex, "check", null, false);
			SetDepth(3, menuIndex, "transform", null, false);
			SetDepth(5, menuIndex, "price", null, false);
			SetDepth(11, menuIndex, "transform2", null, false);
			
			//アイテム詳細の情報を元に表示
			ItemSelect.Info itemSelectInfo = f_itemInfoList[i];
			ItemInfo itemInfo = Data.GetItemInfo(itemSelectInfo.ID);
			
			SetText(itemInfo.name, menuIndex, "text_name");
			
			// Count label is the system text followed by the possession number.
			string count = Data.GetSystemText(string.Empty + SYSTEM_TEXT_ID_ITEM_NUM) + itemSelectInfo.num;
			
			if( itemSelectInfo.num != 0 )
			{
				Show(menuIndex, "text_count");
				SetText(count, menuIndex, "text_count");
				
				SetNumberValue(itemSelectInfo.price, MenuSprite.AlignmentType.Right, false, menuIndex, "number_00_2", "price");
			}
			else
			{
				Show(menuIndex, "text_count");
				SetText(count, menuIndex, "text_count");
				
				SetNumberValue(itemSelectInfo.price, MenuSprite.AlignmentType.Right, false, menuIndex, "number_00_2", "price");
			}
		}
			
		//ボタンSEの変更
		SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);
		SetButtonSound(MenuNames[MENU_BUTTON_PLAY], MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION2, MENU_BUTTON_PLAY);
	}
	
	/// <summary>
	/// Keeps shop-arranged items, dropping POINT_CLOSE items on POINT_AND_LEVEL stages and
	/// SCORE_CLOSE items on every other stage type. Possession counts come from save data, with 0
	/// when there is no status.
	/// </summary>
	private void SetItemInfoInList()
	{
		Define.GameClearType gameClearType = Data.GetStageInfo(Work.playStageID).gameClearType;
		List<ItemInfo> itemInfoList = Data.GetItemInfoList();
		
		for( int i = 0; i < itemInfoList.Count; ++i )
		{
			ItemInfo itemInfo = itemInfoList[i];
			
			if( itemInfo.shopArranged == true )
			{
				if( (gameClearType == Define.GameClearType.POINT_AND_LEVEL && itemInfo.type != Define.ItemType.POINT_CLOSE) ||
					(gameClearType != Define.GameClearType.POINT_AND_LEVEL && itemInfo.type != Define.ItemType.SCORE_CLOSE) )
				{
					ItemSelect.Info itemSelectInfo = new ItemSelect.Info();
					itemSelectInfo.selected = false;
					itemSelectInfo.ID = itemInfo.ID;
					itemSelectInfo.price = itemInfo.price;
					itemSelectInfo.num = 0;
					
					ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(itemSelectInfo.ID);
					if( itemStatus != null )
					{
						itemSelectInfo.num = itemStatus.numOfPossession;
					}

					f_itemInfoList.Add(itemSelectInfo);
				}
			}
		}
	}
		

	/// <summary>
	/// Loads card textures one at a time: a missing texture is requested and then polled once per
	/// frame until it exists. The card then shows it, hides its "transform" part and raises the
	/// mask depth. OnLastClosed stops this coroutine.
	/// </summary>
	private IEnumerator LoadItemTexture()
	{
		for( int i=0; i< f_itemInfoList.Count; i++ )
		{
			ItemSelect.Info itemInfo = f_itemInfoList[i];
			ItemInfo itemInfoDetail = Data.GetItemInfo(itemInfo.ID);
			
			string textureName = "Textures/" + itemInfoDetail.cardIconFilePath;
			
			if( ! resource.ExistsRsTexture(textureName) )
			{
				resourceLoader.LoadRsTexture(textureName, this);
				
				while( ! resource.ExistsRsTexture(textureName) )
				{
					yield return null;
				}
			}
			
			int index = MENU_NUM + i;
			
			SetTexture(textureName, index, "textures_item");
			Show(index, "textures_item");
			Hide(index, "transform");
			
			// ソート優先順位
			SetDepth(10, index, "mask", null, false);
		}
	}
	
	
	/// <summary>
	/// All three slots are reset to -1, then filled with selected IDs in list order; the three-item
	/// cap keeps selectedCount within the array.
	/// </summary>
	private void Save()
	{
		//選択したアイテムIDをグローバル変数に保存
		for( int i=0; i<3; ++i )
		{
			Work.selectedItemIDs[i] = -1;
		}

		int selectedCount = 0;

		for( int i = 0; i < f_itemInfoList.Count; ++i )
		{
			ItemSelect.Info itemInfo = f_itemInfoList[i];
			
			if( itemInfo.selected == false )
			{
				continue;
			}
	
			//最大3つしか保持できない
			Work.selectedItemIDs[selectedCount] = itemInfo.ID;
			++selectedCount;
		}
	}

	/// <summary>
	/// A game exit clears the helper list and fades out; any other exit wipes out from the decided
	/// button. Input is locked before Close(0), which leads on to OnLastClosed.
	/// </summary>
	private void EndProcessing(int exitCode)
	{
		bool loadScene = false;
		
		if( exitCode == EXIT_CODE_GAME )
		{
			Work.helperList = null;
			Work.wipe.FadeOut(15);
			loadScene = true;
		}

		f_exitCode = exitCode;
		f_inputLocked = true;
		
		DisableButton();
		Task.DisableBackKey(Task.BackKeyGroup.A);
		DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
		
		if( ! loadScene )
		{
			GameObject decidedButtonObject = null;
			
			if( f_decidedButtonIndex > -1 )
			{
				decidedButtonObject = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
			}
			
			Work.wipe.WipeOut(decidedButtonObject);
		}
		
		Close(0);
	}

	/// <summary>
	/// OKダイアログを開く
	/// </summary>
	private void OpenOKDialog()
	{
		DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
		
		DisableButton();
		Task.DisableBackKey(Task.BackKeyGroup.A);
		
		f_inputLocked = true;
		f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));

		//コインが足りません
		string systemText = Data.GetSystemText(string.Empty + SYSTEM_TEXT_ID_ERROR_COIN);
	
		f_okDialog.InitParam(systemText, null, 1024, OKDialog.WindowSize.Auto);
	}

	/// <summary>
	/// API：アイテム購入の通信を実行
	/// </summary>
	private void ConnectItemBuy()
	{
		DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
		
		DisableButton();
		Task.DisableBackKey(Task.BackKeyGroup.A);
		
		f_inputLocked = true;
		f_buyItemInfoList.Clear();
		
		for( int i = 0; i < f_itemInfoList.Count; ++i )
		{
			ItemSelect.Info itemInfo = f_itemInfoList[i];
			
			//持ち込み数０かつ選択したアイテムを保存
			if( itemInfo.selected && itemInfo.num == 0 )
			{
				f_buyItemInfoList.Add(itemInfo.ID);
			}
		}
		
		if( f_buyItemInfoList.Count != 0 )
		{
			Api.ItemBuy api = new Api.ItemBuy();
			api.request.itemId = f_buyItemInfoList;
			ConnectEvent(api);
		}
		else
		{
			EndProcessing(f_exitCode);
			sound.stream.Stop(Work.soundChannel, 0.5f, SoundObject.FadeMode.OutStop);
		}
	}

	/// <summary>
	/// アイテム画像ボタンの名前を取得
	/// </summary>
	/// <returns>名前</returns>
	/// <param name="index">Index.</param>
	private string GetItemButtonName(int index)
	{
		string buttonName = "button_card_item_";
		if( index != -1 )
		{
			buttonName += index;
		}
		
		return buttonName;
	}

	/// <summary>
	/// 体力消費
	/// </summary>
	private void ConsumeStamina()
	{
		StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
		
		//ローカル通知を行うかどうか確認する
		if( Work.serverSaveData.stamina >= Work.serverSaveData.maxStamina &&
			Work.serverSaveData.stamina - stageInfo.useStamina < Work.serverSaveData.maxStamina ) 
		{
			Work.serverSaveData.lastLifeRefillDate = Work.gameTime;
		}
		
		Work.serverSaveData.stamina -= stageInfo.useStamina; //現在のスタミナからステージの消費分を引く

		if( Work.serverSaveData.stamina < 0 )
		{
			Work.serverSaveData.stamina = 0;
		}
		
		// プッシュ通知で送る
		if ((Work.deviceSaveData.push == true) && (Work.serverSaveData.stamina < Work.serverSaveData.maxStamina))
		{
			// スタミナひとつあたりの回復時間
			int nStamina = Work.serverSaveData.maxStamina - Work.serverSaveData.stamina;
			long pushTime = (Work.staminaRecoveryTime * nStamina) * 1000;
			
			Notification.Play("忍たま",  
			                          "スタミナが回復しました（仮）", 
			                          pushTime);
		}
	}
}
}
