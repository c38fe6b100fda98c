/*
 * Runs the mail screen. After the prefabs load, it requests the mail list from the server. The
 * first response builds one row sprite and one receive button per mail inside a scroll grid, and
 * later responses refresh those rows. Opening a mail runs Reception, and the receive-all button
 * runs BulkReception. Both check reward caps against Work.serverSaveData and fill f_receiveIDList.
 * ConnectMailReceive then sends the mail IDs, and the MailReceive response applies rewards, drops
 * received mails through UpdateMailList and shows a result dialog or the character effect. Input
 * stays disabled from each button press until the dialog or request it started ends. On exit,
 * player data is fetched again first if anything was received.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Evlelia
{
	/// <summary>
	/// The base class calls the On* overrides for lifecycle, child events, button presses, the back
	/// key and network results. Between those callbacks this class keeps every piece of mail,
	/// dialog and receive state in its own fields, so the order of callbacks decides which fields
	/// are valid.
	/// </summary>
	public class Mail : MenuEx
	{
		/// <summary>メニュートップ.</summary>
		private const int MENU_UI_TOP = 0;
		/// <summary>メニューの背景.</summary>
		private const int MENU_UI_BG = 1;
		/// <summary>メールイベントメッセージ.</summary>
		private const int MENU_UI_CENTER = 2;
		/// <summary>戻るボタン.</summary>
		private const int MENU_BUTTON_BACK  = 3;	
		/// <summary>メールの数値.</summary>
		private const int MENU_UI_COUNT = 4;	
		/// <summary>注意文.</summary>
		private const int MENU_CAUTION = 5;
		/// <summary>メニューの数.</summary>
		private const int MENU_NUM = 6;

		/// <summary>報酬種別無.</summary>
		public const int ATTACH_TYPE_NONE = 0;
		/// <summary>報酬種別キャラクタ.</summary>
		public const int ATTACH_TYPE_CHARA = 1;
		/// <summary>報酬種別アイテム.</summary>
		public const int ATTACH_TYPE_ITEM = 2;
		/// <summary>報酬種別コイン.</summary>
		public const int ATTACH_TYPE_COIN = 3;
		/// <summary>報酬種別ゴールド.</summary>
		public const int ATTACH_TYPE_GOLD = 4;
		/// <summary>報酬種別スタミナ.</summary>
		public const int ATTACH_TYPE_STAMINA = 5;

		/// <summary>Item種別無.</summary>
		private const int ITEM_TYPE_NONE = 0;
		/// <summary>Item種別キャラクター.</summary>
		private const int ITEM_TYPE_CHARACTER = 1;
		/// <summary>Item種別アイテム.</summary>
		private const int ITEM_TYPE_ITEM = 2;
		/// <summary>Item種別コイン.</summary>
		private const int ITEM_TYPE_COIN = 3;
		/// <summary>Item種別ゴールド.</summary>
		private const int ITEM_TYPE_GOLD = 4;
		/// <summary>Item種別スタミナ.</summary>
		private const int ITEM_TYPE_STAMINA = 5;

		/// <summary>報酬獲得チェックスタミナ.</summary>
		private const int CHECK_STAMINA_RECEIVED = 0;
		///<summary>報酬獲得チェックゴールド.</summary>
		private const int CHECK_GOLD_RECEIVED = 1;
		///<summary>報酬獲得チェックコイン.</summary>
		private const int CHECK_COIN_RECEIVED = 2;
		///<summary>報酬獲得チェックアイテム.</summary>
		private const int CHECK_ITEM_RECEIVED = 3;
		///<summary>報酬獲得チェックキャラ.</summary>
		private const int CHECK_CHARA_RECEIVED = 4;
		///<summary>Check数.</summary>
		private const int CHECK_NUM = 5;

		/// <summary>ダイアログ種別OKボタン.</summary>
		private const int DIALOG_TYPE_OK = 0;
		/// <summary>ダイアログ種別YESNOボタン.</summary>
		private const int DIALOG_TYPE_YES_NO = 1;

		/// <summary>OKダイアログ種別Over確認.</summary>
		private const int OK_DIALOG_TYPE_OVER = 0;
		/// <summary>OKダイアログ種別獲得結果.</summary>
		private const int OK_DIALOG_TYPE_RESULT = 1;
		/// <summary>OKダイアログ種別取得一括確認.</summary>
		private const int OK_DIALOG_TYPE_BULK_RECEPTION = 2;

		/// <summary>一括受け取りボタン.</summary>
		private static readonly string BUTTON_BATCH_NAME = "button_batch";

		/// <summary>
		/// Loaded in OnLoad and instanced once in Init, then bound as the vertical bar of the
		/// center menu's scroll view.
		/// </summary>
		private static readonly string SCROLL_BAR_NAME = "MenuPrefabs/common/ui_scroll_bar";

		/// <summary>
		/// Init renames the instance of this prefab to BUTTON_BATCH_NAME so that OnButtonDecided
		/// and the enable and disable calls can find the button by child name.
		/// </summary>
		private static readonly string BUTTON_BATCH_PATH = "MenuPrefabs/mail/button_batch";

		/// <summary>スクロールの名前.</summary>
		private static readonly string SCROLL_NAME = "scroll_view";

		/// <summary>メニューの名前.</summary>
		private static readonly string[] MenuNames = 
		{
			"MenuPrefabs/mail/ui_mail_top",
			"MenuPrefabs/mail/bg_mail",
			"MenuPrefabs/mail/ui_mail",
			"MenuPrefabs/common/button_back",
			"MenuPrefabs/mail/ui_mail_count",
			"MenuPrefabs/mail/ui_mail_caution"
		};

		/// <summary>メール.</summary>
		private static readonly string MAIL_NAME = "MenuPrefabs/mail/button_mail";

		/// <summary>メール受け取り.</summary>
		private static readonly string MAIL_BUTTON_NAME = "MenuPrefabs/mail/button_reception";

		/// <summary>システムテキスト_有効期限.</summary>
		private const int SYSTEM_TEXT_ID_TIME_LIMIT = 211000;
		/// <summary>システムテキスト_最大値.</summary>
		private const int SYSTEM_TEXT_ID_STAMINA_MAX = 211010;
		/// <summary>システムテキスト_スタミナ獲得.</summary>
		private const int SYSTEM_TEXT_ID_STAMINA_RECEIVED = 211020;
		/// <summary>システムテキスト_受け取り失敗.</summary>
		private const int SYSTEM_TEXT_ID_STAMINA_OVER = 211030;
		///<summary>システムテキスト_ゴールド獲得.</summary>
		private const int SYSTEM_TEXT_ID_GOLD_RECEIVED = 211040;
		///<summary>システムテキスト_ゴールド最大値.</summary>
		private const int SYSTEM_TEXT_ID_GOLD_MAX = 211050;
		///<summary>システムテキスト_ゴールドオーバー.</summary>
		private const int SYSTEM_TEXT_ID_GOLD_OVER = 211060;
		///<summary>システムテキスト_コイン獲得.</summary>
		private const int SYSTEM_TEXT_ID_COIN_RECEIVED = 211070;
		///<summary>システムテキスト_コイン最大値.</summary>
		private const int SYSTEM_TEXT_ID_COIN_MAX = 211080;
		///<summary>システムテキスト_コインオーバー.</summary>
		private const int SYSTEM_TEXT_ID_COIN_OVER = 211090;
		///<summary>システムテキスト_アイテム獲得.</summary>
		private const int SYSTEM_TEXT_ID_ITEM_RECEIVED = 211100;
		///<summary>システムテキスト_アイテム最大値.</summary>
		private const int SYSTEM_TEXT_ID_ITEM_MAX = 211110;
		///<summary>システムテキスト_アイテムオーバー.</summary>
		private const int SYSTEM_TEXT_ID_ITEM_OVER = 211120;
		///<summary>システムテキスト_キャラ獲得.</summary>
		private const int SYSTEM_TEXT_ID_CHARA_RECEIVED = 211130;
		///<summary>システムテキスト_注意事項.</summary>
		private const int SYSTEM_TEXT_ID_CAUTION = 211140;
		///<summary>システムテキスト_一括受け取り.</summary>
		private const int SYSTEM_TEXT_ID_BULK_RECEPTION = 211150;
		///<summary>システムテキスト_メールなし.</summary>
		private const int SYSTEM_TEXT_ID_MAIL_NONE = 211160;
		///<summary>システムテキスト_キャラオーバー.</summary>
		private const int SYSTEM_TEXT_ID_CHARA_OVER = 211170;

		///<summary>メール数最大値.</summary>
		private const int MAIL_NAX = 100;

		///<summary>メールグリッド高さ.</summary>
		private const float GRID_HEIGHT_SIZE = 128f;

		/// <summary>戻る可能にするグループ.</summary>
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.A;

		/// <summary>メールダイアログ.</summary>
		private MailDialog f_mailDialog;

		/// <summary>メール情報リスト.</summary>
		private List<GetMailInfo> f_getMailInfoList = new List<GetMailInfo>();

		/// <summary>メールList.</summary>
		private List<Evlelia.Api.MailList.Mail> f_mailList;

		///<summary>メールスプライトリスト.</summary>
		private List<MenuSprite> f_mailSpriteList = new List<MenuSprite>();

		///<summary>メールボタンスプライトリスト.</summary>
		private List<MenuSprite> f_mailButtonSpriteList = new List<MenuSprite>();

		///<summary>スクロールバー.</summary>
		private MenuSprite f_scrollBarSprite;
		///<summary>一括受け取りボタン.</summary>
		private MenuSprite f_batchButtonSprite;

		///<summary>選んだメールのIndex.</summary>
		private int f_selectMailIndex;

		///<summary>メール最大数.</summary>
		private int f_maxMails;

		///<summary>メール枚数.</summary>
		private int f_numMails;

		///<summary>メール前の枚数.</summary>
		private int f_numSaveMails;

		///<summary>OK確認ダイアログ.</summary>
		private OKDialog f_okDialog;

		///<summary>YESNO確認ダイアログ.</summary>
		private YesNoDialog f_yesNoDialog;

		///<summary>受け取りアイテムのIndex.</summary>
		private List<int> f_receiveIDList = new List<int>();

		///<summary>受け取りスタミナ値.</summary>
		private int f_numReceiveStaminas;

		///<summary>受け取りゴールド枚数.</summary>
		private int f_numReceiveGolds;

		///<summary>受け取りコイン枚数.</summary>
		private int f_numReceiveCoins;

		///<summary>受け取りキャラクター.</summary>
		private List<int> f_numReceiveCharaIDList = new List<int>();

		///<summary>受け取りダイアログ詳細のflag 0～4（スタミナ、ゴールド、コイン、アイテム、キャラ）.</summary>
		private bool[] f_dialogDetailFlag = new bool[5];

		///<summary>受け取りアイテムのリスト.</summary>
		private List<SearchInfo> f_numReceiveItems = new List<SearchInfo>();

		///<summary>受け取りキャラのリスト.</summary>
		private List<SearchInfo> f_numReceiveCharas = new List<SearchInfo>();

		///<summary>スライダーの値.</summary>
		private float f_sliderValue;

		///<summary>ダイアログの種類.</summary>
		private int f_dialogType = -1;

		///<summary>ダイアログのテキスト.</summary>
		private string f_dialogText = string.Empty;

		///<summary>OKダイアログの種類.</summary>
		private int f_okDialogType = -1;

		///<summary>スクロールClipOffset位置.</summary>
		private Vector2 f_scrollClipOffsetPosition = new Vector2(0, 0);

		///<summary>スクロール位置.</summary>
		private Vector3 f_scrollPosition = new Vector3(0, 0, 0);

		///<summary>スクロールクリップ範囲.</summary>
		private Vector4 f_scrollClipRange = new Vector4(0, 0, 0, 0);

		///<summary>受け取ったキャラ情報.</summary>
		private List<Api.MailReceive.Mail> f_mailRaceiveList;

		///<summary>暫定的なサウンド調整.</summary>
		private float f_tempSoundVolume;

		///<summary>結果ダイアログのサウンド.</summary>
		private bool f_receiveSoundEnable;

		///<summary>受取ったか.</summary>
		private bool f_received;

		///<summary>ボタンの名前.</summary>
		private string f_decidedButtonName;

		///<summary>ボタンの番号.</summary>
		private int f_decidedButtonIndex=-1;


		/// <summary>準備：メールの初期化を行う.</summary>
		protected override void OnReady()
		{
			// The back key is registered under group A and disabled right away, so it can't fire
			// before the mail list arrives and the menus exist. OnOpened enables it again.
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);

			SetName("Mail");
			
			// Starts loading resource group 0. The base class then calls OnLoad to queue prefabs
			// and calls OnLoaded when they are ready.
			Load(0);
		}

		/// <summary>このイベントで使用するリソースをロードする.</summary>
		protected override void OnLoad(int groupNo)
		{
			// Queues every prefab this screen instances, including the MailDialog menus, so that
			// Init and CreateMailMenuSprite can create sprites later without waiting.
			resourceLoader.LoadRsPrefab(BUTTON_BATCH_PATH,null);
			// スクロールバー
			resourceLoader.LoadRsPrefab(SCROLL_BAR_NAME);
			// メール
			resourceLoader.LoadRsPrefab(MAIL_NAME);
			// 受け取りボタン
			resourceLoader.LoadRsPrefab(MAIL_BUTTON_NAME);
			// Menu
			resourceLoader.LoadRsPrefab(MenuNames);
			// メールダイアログ
			resourceLoader.LoadRsPrefab(MailDialog.MenuNames);
		}

		/// <summary>ロードが完了したら呼ばれる.</summary>
		protected override void OnLoaded(int groupNo)
		{
			// メールリストリクエスト送信
			ConnectMailList();
		}

		/// <summary>イベント処理の開始時に呼ばれる.</summary>
		protected override void OnOpened(int groupNo)
		{
			// Enables the receive button of each current row and the back button. The batch button
			// is set from f_numMails, so with zero mails receive-all stays invalid.
			SetEnableButtons();
			
			Task.EnableBackKey(BACK_KEY_GROUP);
		}

		/// <summary>最後のメニューが閉じられたら呼ばれる.</summary>
		protected override void OnLastClosed()
		{
			// Closes the footer that the first MailList response opened with the back, batch and
			// counter sprites, then ends this event.
			Work.home.CloseFooter();
			Exit();
		}

		/// <summary>子供のイベントが開始したら呼ばれる.</summary>
		protected override void OnEventBegin(string taskName)
		{
			// The bonus sound plays once each time the flag is armed. f_receiveSoundEnable is set
			// just before a result or bulk summary OK dialog opens and is cleared here, so OK
			// dialogs opened for cap warnings stay silent.
			switch (taskName)
			{
			case "OKDialog":
				if (f_receiveSoundEnable)
				{
					f_receiveSoundEnable = false;
					sound.effect.PlayOneShot(Constant.SE_GET_BONUS);
				}
				break;
			}
		}

		/// <summary>子供のイベントが終了したら呼ばれる.</summary>
		protected override void OnEventEnded(string taskName)
		{
			switch (taskName)
			{
			case "MailDialog":
				// Exit code 0 only sends the read state for the selected mail. Exit code 1 runs
				// the cap checks in Reception and then branches on the dialog type they chose.
				switch(f_mailDialog.GetExitCode())
				{
				case 0:
					Task.EnableBackKey(BACK_KEY_GROUP);
					ConnectMailRead();
					break;
				case 1:				
					Reception();
					// The value -1 means the reward fits, so the receive is sent at once.
					// DIALOG_TYPE_OK shows a warning whose end marks the mail read without
					// receiving, because Reception set f_okDialogType to OVER. DIALOG_TYPE_YES_NO
					// asks for confirmation first.
					if(f_dialogType==-1)
					{
						ConnectMailReceive();
					}
					else if(f_dialogType==DIALOG_TYPE_OK)
					{
						OpenOKDialog(f_dialogText);
					}
					else if(f_dialogType==DIALOG_TYPE_YES_NO)
					{
						OpenYesNoDiloag(f_dialogText);
					}
					break;
				}
				break;
			case "YesNoDialog":
				// Exit code 0 goes ahead with the receive and clears the pending dialog state so
				// it can't reopen. Codes 1 and 2 drop the receive and only mark the mail read.
				switch(f_yesNoDialog.GetExitCode())
				{
				case 1:
				case 2:
					Task.EnableBackKey(BACK_KEY_GROUP);
					ConnectMailRead();
					break;
				case 0:
					f_dialogType = -1;
					f_dialogText = string.Empty;
					ConnectMailReceive();
					break;
				}
				break;
			case "OKDialog":
				// The branch depends on why the OK dialog opened: a cap warning (OVER), one step
				// of the result chain (RESULT), or the bulk summary or anything else.
				if (f_okDialogType == OK_DIALOG_TYPE_OVER)
				{
					Task.EnableBackKey(BACK_KEY_GROUP);
					ConnectMailRead();
				}
				else if (f_okDialogType == OK_DIALOG_TYPE_RESULT)
				{
					// Each ResultDialogText call returns the text of one reward and clears the
					// flag it used. Reopening an OK dialog for every non-empty text therefore
					// chains one dialog per reward, with the sound re-armed for each. An empty
					// text ends the chain and gives input back.
					f_dialogText = ResultDialogText();
					if (f_dialogText != string.Empty)
					{
						f_receiveSoundEnable = true;
						OpenOKDialog(f_dialogText);
					}
					else
					{
						// End of the result chain: scrolling, buttons and the back key come back,
						// and the OK type resets so a later OKDialog end isn't taken as a result.
						EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
						SetEnableButtons();
						Task.EnableBackKey(BACK_KEY_GROUP);
						f_okDialogType = -1;
					}
				}
				else
				{
					// Reached after the bulk summary dialog, or when no OK type is set. Input is
					// restored and the type is reset.
					EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
					SetEnableButtons();
					Task.EnableBackKey(BACK_KEY_GROUP);
					f_okDialogType = -1;
				}
				break;
			case "CharacterGetEffect":
				// Received characters reach the save data only after the effect ends. A character
				// not yet owned is added with the ID fields, level cap and exp from the response
				// and read status "N". An owned one has its last-get time, level cap and exp
				// overwritten from the response.
				for(int i=0;i<f_mailRaceiveList.Count;i++)
				{
					if(f_mailRaceiveList[i].charas!=null)
					{
						ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(f_mailRaceiveList[i].charas.mstCharaId);
						if(charaStatus==null)
						{
							charaStatus = new ServerSaveData.CharaStatus();
							charaStatus.ID = f_mailRaceiveList[i].charas.mstCharaId;
							charaStatus.uniqueID = f_mailRaceiveList[i].charas.charaId;
							charaStatus.lastGetDt = f_mailRaceiveList[i].charas.lastGetDt;
							charaStatus.levelcap = f_mailRaceiveList[i].charas.levelcap;
							charaStatus.exp = f_mailRaceiveList[i].charas.exp;
							charaStatus.readStatus = "N";

							Work.serverSaveData.AddCharaStatus(charaStatus);
						}
						else
						{
							charaStatus.lastGetDt = f_mailRaceiveList[i].charas.lastGetDt;
							charaStatus.levelcap = f_mailRaceiveList[i].charas.levelcap;
							charaStatus.exp = f_mailRaceiveList[i].charas.exp;
						}
					}
				}
                // Restores the stream volume saved before the effect muted it, fading over 0.5 as
                // the mute did.
                sound.stream.SetVolume(Work.soundChannel,f_tempSoundVolume,0.5f);
                // After a single receive the screen goes straight back to input. In bulk mode the
                // summary dialog still follows, with its sound armed.
                if (f_okDialogType != OK_DIALOG_TYPE_BULK_RECEPTION)
                {
                    EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
                    SetEnableButtons();
                    Task.EnableBackKey(BACK_KEY_GROUP);
                    f_okDialogType = -1;
                }
                else
                {
                    f_receiveSoundEnable = true;
                    OpenOKDialog(Data.GetSystemText(SYSTEM_TEXT_ID_BULK_RECEPTION.ToString()));
                }
				break;
			}
		}

		/// <summary>通信成功時処理.</summary>
		protected override void OnConnectEventEnded(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			this.DebugPrint("OnConnectEventEnded:" + apiType.ToString());

			switch (apiType)
			{
			case Network.ApiType.MailList:
				Evlelia.Api.MailList mailList = (Evlelia.Api.MailList)apiBase;
				
				// Replaces the raw server list. MailInfoInList rebuilds f_getMailInfoList from it,
				// so received flags from earlier are lost and every entry starts unreceived.
				f_mailList = mailList.response.mails;

				// f_menuSprites is empty only before the first successful list, so this branch
				// builds the whole screen once. Later responses, which follow receive or read
				// errors, only refresh the rows and restore input.
				if (f_menuSprites.Count == 0)
				{
					MailInfoInList();

					// 初期化
					Init();
					InitMailMenuSprites();

					// メインメニュー開始
					Open(MENU_UI_TOP);
					Work.wipe.WipeIn(20);
					// The back button, batch button and mail counter are handed to the home
					// footer. OnLastClosed closes it again.
					Work.home.OpenFooter(new MenuSprite[]{f_menuSprites[MENU_BUTTON_BACK],f_batchButtonSprite,f_menuSprites[MENU_UI_COUNT]});
				}
				else
				{
					MailInfoInList();

					// Creates row sprites for any extra mails, then rewrites every row's text and
					// icon from the new list.
					UpdateMailMenuSprite();

					SetEnableButtons();
					Task.EnableBackKey(BACK_KEY_GROUP);

					// Shows the no-mail comment on the background menu when the list is empty and
					// hides it otherwise, as Init and SetMailInfo also do.
					if (f_numMails == 0)
					{
						Show(MENU_UI_BG, "text_comment", null);
						SetText(Data.GetSystemText(SYSTEM_TEXT_ID_MAIL_NONE.ToString()),MENU_UI_BG, "text_comment", null);
					}
					else
					{
						Hide(MENU_UI_BG, "text_comment",null);
					}

					SetNumberValue(f_numMails, MenuSprite.AlignmentType.Center, false, MENU_UI_COUNT, "number_00_2", "mail_count");
					EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
				}
				break;
			case Network.ApiType.MailReceive:
				bool isChange=false;
				Evlelia.Api.MailReceive mailReceive = (Evlelia.Api.MailReceive)apiBase;
				
				// The response lists only the mails that succeeded. Each one is matched to its
				// GetMailInfo by server ID and flagged received, so that UpdateMailList below
				// drops it.
				f_mailRaceiveList = mailReceive.response.successList;
				for(int i=0;i<f_mailRaceiveList.Count;i++)
				{
					GetMailInfo getMailInfo = f_getMailInfoList.Find(delegate(GetMailInfo info){ return info.ID == f_mailRaceiveList[i].mailId;});
					getMailInfo.received = true;

					// Character rewards are only flagged at this point and are written to the save
					// data when CharacterGetEffect ends. All other rewards update
					// Work.serverSaveData immediately.
					if (f_mailRaceiveList[i].charas != null)
					{
						isChange = true;
						f_received = true;

					}
					else if (f_mailRaceiveList[i].items != null)
					{
						f_received=true;
						// Coin is clamped at 99999999, gold at 99999 and stamina at maxStamina,
						// the same limits that Reception and BulkReception checked. Example: gold
						// 99990 plus 20 gives 100010, which is clamped to 99999.
						switch (f_mailRaceiveList[i].items.rewardType)
						{
						case ITEM_TYPE_ITEM:
							// An item already owned has its count raised. An item not yet owned
							// gets a new status entry with the received count.
							ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(f_mailRaceiveList[i].items.rewardId);
							if (itemStatus != null)
							{
								itemStatus.numOfPossession += f_mailRaceiveList[i].items.num;
							}
							else
							{
								ServerSaveData.ItemStatus acquiredItemStatus = new ServerSaveData.ItemStatus();
								acquiredItemStatus.ID = f_mailRaceiveList[i].items.rewardId;
								acquiredItemStatus.numOfPossession = f_mailRaceiveList[i].items.num;
								
								Work.serverSaveData.AddItemStatus(acquiredItemStatus);
							}
							break;
						case ITEM_TYPE_COIN:
							Work.serverSaveData.coin += f_mailRaceiveList[i].items.num;
							if (Work.serverSaveData.coin > 99999999 ) Work.serverSaveData.coin = 99999999;
							break;
						case ITEM_TYPE_GOLD:
							Work.serverSaveData.gold += f_mailRaceiveList[i].items.num;
							if (Work.serverSaveData.gold > 99999 ) Work.serverSaveData.gold = 99999;
							break;
						case ITEM_TYPE_STAMINA:
							Work.serverSaveData.stamina += f_mailRaceiveList[i].items.num;
							if (Work.serverSaveData.stamina > Work.serverSaveData.maxStamina ) Work.serverSaveData.stamina = Work.serverSaveData.maxStamina;
							break;
						}
					}
				}
				
				// The list must be pruned and f_numMails lowered before the sprites refresh.
				// SetMailInfo then hides the trailing rows and relabels the rest in order, so row
				// button i matches f_getMailInfoList[i] again.
				UpdateMailList();

				UpdateMailMenuSprite();
				// Puts the scroll view back where the user was, using the slider value saved when
				// the mail was opened.
				ResetScroll();

				// Any character in the response plays the character effect first. The stream
				// volume is saved and faded to 0, and the CharacterGetEffect end handler restores
				// it and shows the result.
				if(isChange)
				{
					// The three lists are filled in parallel, one entry per received character, so
					// that index i in each refers to the same character.
					List<int> mstCharaIdList=new List<int>();
					List<int> charaIdList=new List<int>();
					List<int> charaLvCapList=new List<int>();
					for(int i=0;i<f_mailRaceiveList.Count;i++)
					{
						if(f_mailRaceiveList[i].charas!=null)
						{
							mstCharaIdList.Add(f_mailRaceiveList[i].charas.mstCharaId);
							charaIdList.Add(f_mailRaceiveList[i].charas.charaId);
							charaLvCapList.Add(f_mailRaceiveList[i].charas.levelcap);
						}
					}
					CharacterGetEffect characterGetEffect = (CharacterGetEffect)CreateEvent(typeof(CharacterGetEffect));
					characterGetEffect.InitParam(mstCharaIdList,charaIdList,charaLvCapList);
					f_tempSoundVolume = sound.stream.GetVolume(Work.soundChannel);
					sound.stream.SetVolume(Work.soundChannel,0,0.5f);
				}
				else if (f_okDialogType != OK_DIALOG_TYPE_BULK_RECEPTION)
				{
					f_okDialogType = OK_DIALOG_TYPE_RESULT;
					f_receiveSoundEnable = true;
					OpenOKDialog(ResultDialogText());
				}
				else
				{
					f_receiveSoundEnable = true;
					OpenOKDialog(Data.GetSystemText(SYSTEM_TEXT_ID_BULK_RECEPTION.ToString()));
				}
				break;
			case Network.ApiType.MailRead:
				// A successful read only needs input back. The update icon was already hidden in
				// ConnectMailRead.
				EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
				SetEnableButtons();
				Task.EnableBackKey(BACK_KEY_GROUP);
				break;
			case Network.ApiType.PlayerDataGet:
				Evlelia.Api.PlayerDataGet playerDataGet = (Evlelia.Api.PlayerDataGet)apiBase;
				Evlelia.Api.PlayerDataGet.Response response = playerDataGet.response;
				// Reached only from EndProcessing when something was received. The synced player
				// data replaces the values that the receive handler adjusted locally.
				Work.serverSaveData.SyncPlayerData(response);
                GameObject button = null;
                // When a menu button was recorded by OnButtonDecided(string, int), the wipe-out
                // starts from it; otherwise it starts from null.
                if (f_decidedButtonIndex > -1)
                {
                    button = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
                }
                Work.wipe.WipeOut(button);
                Close(0);
				break;
			}
		}
		
		/// <summary>通信失敗時処理.</summary>
		protected override void OnConnectEventErrored(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			switch (apiType)
			{
			case Network.ApiType.MailReceive:	
				Evlelia.Api.MailReceive mailReceive = (Evlelia.Api.MailReceive)apiBase;
				// The error code decides whether the list is fetched again or input is just
				// restored.
				Network.ErrorCode mailReceiveErrorCode = Network.GetErrorCode(mailReceive);
				switch (mailReceiveErrorCode)
				{

				// Already received, expired or invalid mail: the list is fetched again, and its
				// refresh branch rebuilds the rows and re-enables input.
				case Network.ErrorCode.MailReceivedAlready:	// メールが受信済み
				case Network.ErrorCode.MailReceivedExpiration:	// メールが受信期限切れ
				case Network.ErrorCode.MailIDInvalid: // メールが不正
					Task.EnableBackKey(BACK_KEY_GROUP);
					ConnectMailList();
					break;
				// Cap and request errors keep the current list and only give scrolling, buttons
				// and the back key back.
				case Network.ErrorCode.CoinSizeOver:
				case Network.ErrorCode.CoinHaveSizeOver:
				case Network.ErrorCode.GoldSizeOver:
				case Network.ErrorCode.GoldHaveSizeOver:
				case Network.ErrorCode.ItemSizeOver:
				case Network.ErrorCode.ItemHaveSizeOver:
				case Network.ErrorCode.SystemError:		// システムエラー
				case Network.ErrorCode.ParamInvalid:		// リクエストパラメータチェックエラー
				case Network.ErrorCode.UrlNotExists:    	// URL不正
				case Network.ErrorCode.EncodeInvalidFormat:	// パラメータ暗号化エラー
				case Network.ErrorCode.ParamSizeOver:	// パラメータが長さが不正
				case Network.ErrorCode.Authentication:	// 認証情報が不正
					EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
					SetEnableButtons();
					Task.EnableBackKey(BACK_KEY_GROUP);	
					break;
				}
				break;
			case Network.ApiType.MailRead:
				Evlelia.Api.MailRead mailRead = (Evlelia.Api.MailRead)apiBase;
				Network.ErrorCode mailReadErrorCode = Network.GetErrorCode(mailRead);
				switch (mailReadErrorCode)
				{
				// An invalid mail ID on read also fetches the list again, so the row disappears if
				// the server no longer has it.
				case Network.ErrorCode.MailIDInvalid: // メールが不正
					Task.EnableBackKey(BACK_KEY_GROUP);
					ConnectMailList();
					break;
				case Network.ErrorCode.SystemError:		// システムエラー
				case Network.ErrorCode.ParamInvalid:		// リクエストパラメータチェックエラー
				case Network.ErrorCode.UrlNotExists:    	// URL不正
				case Network.ErrorCode.EncodeInvalidFormat:	// パラメータ暗号化エラー
				case Network.ErrorCode.ParamSizeOver:	// パラメータが長さが不正
				case Network.ErrorCode.Authentication:	// 認証情報が不正
					EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
					SetEnableButtons();
					Task.EnableBackKey(BACK_KEY_GROUP);
					break;
				}
				break;
			case Network.ApiType.MailList:
				Evlelia.Api.MailList mailList = (Evlelia.Api.MailList)apiBase;
				Network.ErrorCode mailListErrorCode = Network.GetErrorCode(mailList);
				switch (mailListErrorCode)
				{
				case Network.ErrorCode.SystemError:		// システムエラー
				case Network.ErrorCode.ParamInvalid:		// リクエストパラメータチェックエラー
				case Network.ErrorCode.UrlNotExists:    	// URL不正
				case Network.ErrorCode.EncodeInvalidFormat:	// パラメータ暗号化エラー
				case Network.ErrorCode.ParamSizeOver:	// パラメータが長さが不正
				case Network.ErrorCode.Authentication:	// 認証情報が不正
					// If the first list request fails, there are no menus, so the event exits
					// directly. Otherwise it takes the normal back path through EndProcessing.
					if(f_menuSprites.Count == 0)
					{
						Exit();
					}
					else
					{
						EndProcessing();
					}
					break;
				}
				break;
			}
		}

		/// <summary>ボタンが押された時に呼ばれる.</summary>
		protected override void OnButtonDecided(GameObject buttonObject)
		{
			// Every press first disables all input: menu buttons, the back key, the batch button
			// and the receive button of each row. Whichever dialog or request follows re-enables
			// it when it ends.
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
			f_batchButtonSprite.DisableButton(BUTTON_BATCH_NAME);
			for (int i = 0; i < f_numMails; i++)
			{
				f_mailButtonSpriteList[i].DisableButton();
			}
			
			// Buttons are matched by GameObject identity against children found by name, which is
			// why Init and CreateMailMenuSprite rename their instances.
			if (f_mailButtonSpriteList.Count != 0)
			{
				GameObject button = f_batchButtonSprite.gameObject.transform.FindChild(BUTTON_BATCH_NAME).gameObject;
				if (button == buttonObject)
				{
					// 一括受取りボタンを押した場合
					BulkReception();
					// BulkReception fills f_receiveIDList with every mail that fits, and
					// ConnectMailReceive sends them in one request.
					ConnectMailReceive();
				}
				else
				{
					int count = f_mailButtonSpriteList.Count;
					for (int i = 0; i < count; i++)
					{
						MenuSprite menuSprite = f_mailButtonSpriteList[i];
						
						// Row buttons are named by position, so the matching loop index is also
						// the position in f_getMailInfoList.
						button = menuSprite.gameObject.transform.FindChild(GetMailButtonName(i)).gameObject;
						if (button == buttonObject)
						{
							// 個別受取りボタンを押した場合
							f_sliderValue = f_scrollBarSprite.GetSliderValue("slider_common");
							f_selectMailIndex = i;
							OpenMailDialog();
							break;
						}
					}
				}
			}
		}
		
		/// <summary>ボタンが押された時の個別処理.</summary>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Records the pressed menu button so that the wipe-out in EndProcessing or in the
			// PlayerDataGet handler can start from it.
			f_decidedButtonName = buttonName;
			f_decidedButtonIndex = spriteIndex;
			switch(spriteIndex)
			{
				// 戻る
				case MENU_BUTTON_BACK:
					EndProcessing();
				break;
			}
		}

		/// <summary>Backキーが押された時に呼ばれる.</summary>
		protected override void OnBackKey()
		{
			// The back key plays the cancel sound itself and then leaves through the same path as
			// the back button.
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			EndProcessing();
		}

		/// <summary>タスクの基本初期化を行う.</summary>
		private void Init()
		{
			// メニュー設定
			string[] menuNames = new string[MENU_NUM];
			// Copies the first MENU_NUM prefab paths so that the MENU_* constants index the
			// resulting menus.
			for (int i = 0; i < MENU_NUM; i++)
			{
				menuNames[i] = MenuNames[i];
			}
			SetData(menuNames, 0, true, true, true);

			// スクロール範囲取得
			f_scrollClipRange = GetScrollClipRange(MENU_UI_CENTER, SCROLL_NAME);
			f_scrollClipOffsetPosition = GetScrollClipOffset(MENU_UI_CENTER, SCROLL_NAME);
			f_scrollPosition = GetPosition(MENU_UI_CENTER, SCROLL_NAME);

			// 確認ボタン
			f_batchButtonSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
			// The batch button is a separate sprite that isn't in f_menuSprites, so its callback
			// is bound by name here and it is enabled and disabled through f_batchButtonSprite.
			f_batchButtonSprite.SetData(BUTTON_BATCH_PATH);
			f_batchButtonSprite.GetGameObject(BUTTON_BATCH_PATH).name = BUTTON_BATCH_NAME;
			f_batchButtonSprite.SetButtonCallback(OnButtonListenerDecided, BUTTON_BATCH_NAME);

			// スクロールバー
			f_scrollBarSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
			f_scrollBarSprite.SetData(SCROLL_BAR_NAME);
			// The bar sits at the center menu's null_scroll_bar marker, drives the scroll view
			// from the top down, and is drawn one depth above the center menu.
			f_scrollBarSprite.SetPosition(GetPosition(MENU_UI_CENTER, "null_scroll_bar"));
			SetScrollBarOfVertical(SCROLL_NAME, f_scrollBarSprite.GetGameObject("background"),MENU_UI_CENTER);
			f_scrollBarSprite.SetSliderDirection(MenuSprite.SliderDirection.TopToBottom, "slider_common");
			f_scrollBarSprite.SetDepth(GetDepth(MENU_UI_CENTER,MenuNames[MENU_UI_CENTER]) + 1);

			// 初期設定
			SetDepth(256,MENU_UI_TOP,"base",null,false);
			// The top menu is anchored to the top edge, and the background and center menus take
			// their depths from it in order.
			SetCorrectionMode(GraphicObject.CorrectionMode.Top,MENU_UI_TOP);
			SetDepth(MENU_UI_TOP, MENU_UI_BG);	// メニューの位置を合わせる
			SetDepth(MENU_UI_BG, MENU_UI_CENTER);	// メニューの位置を合わせる
			// The caution text comes from the system text table and is set once, because the same
			// sprite is reused for the whole session.
			SetText(Data.GetSystemText(SYSTEM_TEXT_ID_CAUTION.ToString()),MENU_CAUTION,"text_mail_timelimit",null);

			// The caution menu becomes a child of the grid at y 0, above the first mail row at y
			// -128, so it scrolls with the mails.
			SetParent(GetGameObject(MENU_UI_CENTER,"grid"),MENU_CAUTION);
			SetPosition(GetPosition(MENU_CAUTION,null).x,0,GetPosition(MENU_CAUTION,null).z,MENU_CAUTION);

			// The maximum shown in the counter is fixed at MAIL_NAX. The current count is set both
			// here and on every refresh.
			f_maxMails = MAIL_NAX;
			// メール数
			SetNumberValue(f_numMails, MenuSprite.AlignmentType.Center, false, MENU_UI_COUNT, "number_00_2", "mail_count");
			SetNumberValue(f_maxMails, MenuSprite.AlignmentType.Center, false, MENU_UI_COUNT, "number_00_2", "mail_count_max");

			// メールがない
			if (f_numMails == 0)
			{
				Show(MENU_UI_BG, "text_comment", null);
				SetText(Data.GetSystemText(SYSTEM_TEXT_ID_MAIL_NONE.ToString()),MENU_UI_BG, "text_comment", null);
			}
			else
			{
				Hide(MENU_UI_BG, "text_comment",null);
			}

			// ボタン効果音
			SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);
		}

		/// <summary>メールInfoをリストに格納.</summary>
		private void MailInfoInList()
		{
			// Rebuilds the info list from the server list. index keeps each entry's position in
			// f_mailList, which Reception and BulkReception use to read attach data even after
			// UpdateMailList has removed earlier entries.
			f_getMailInfoList.Clear();

			for (int i = 0; i < f_mailList.Count; i++)
			{
				Evlelia.Api.MailList.Mail mail = f_mailList[i];
				
				GetMailInfo mailInfo = new GetMailInfo();
				mailInfo.type = mail.attachType;		// 種別
				mailInfo.title = mail.title;			// タイトル
				// The expiry is turned into a display string once here, and SetMailInfo puts it
				// into the time-limit text.
				mailInfo.timeLimit = Date.TimeToString(mail.limitDt, @"yyyy/MM/dd HH:mm:ss");	// 有効期限
				mailInfo.detail = mail.body;			// 詳細
				mailInfo.received = false;				// 受取られたかどうか
				mailInfo.iconID = mail.attachId;		// アイコンに使うID
				mailInfo.index = i;
				mailInfo.ID = mail.mailId;
				
				// Status "N" marks the mail unread, so both flags start false and the update icon
				// is shown. firstBrowse later decides whether a read request is sent, and browse
				// decides whether the icon is shown.
				if (mail.status == "N")
				{
					mailInfo.firstBrowse = false;
					mailInfo.browse = false;					// Menu内に更新マークをつけるかどうか
				}
				else
				{
					mailInfo.firstBrowse = true;
					mailInfo.browse = true;					// Menu内に更新マークをつけるかどうか
				}
				
				f_getMailInfoList.Add(mailInfo);
			}
			
			// f_numMails always mirrors the size of f_getMailInfoList. UpdateMailList keeps them
			// equal after receives.
			f_numMails = f_getMailInfoList.Count;
		}
		
		/// <summary>メールのスプライト初期化.</summary>
		private void InitMailMenuSprites()
		{
			f_mailSpriteList.Clear();
			f_mailButtonSpriteList.Clear();
			// メールの作成と初期化
			for (int i = 0; i < f_numMails; i++)
			{
				// Rows are created in order, so sprite i in both sprite lists belongs to mail i.
				CreateMailMenuSprite(i);	
			}

			// 位置調整
			RepositionScroll(SCROLL_NAME, true, MENU_UI_CENTER);

			// f_numSaveMails counts the row sprites that exist. After receives it can be larger
			// than f_numMails, and SetMailInfo hides the extra rows.
			f_numSaveMails = f_numMails;

			SetMailInfo();
		}

		/// <summary>メールのスプライトを作成.</summary>
		private void CreateMailMenuSprite(int index)
		{
			// メールの作成
			MenuSprite menuSprite = graphic.AddMenuSprite(typeof(MenuSprite));
			// Each instance is renamed by index right after loading so that its children can be
			// looked up and its sprite kept separate from the other rows.
			menuSprite.SetData(MAIL_NAME);
			
			menuSprite.GetGameObject(MAIL_NAME).name = GetMailName(index);
			menuSprite.SetParent(GetGameObject(MENU_UI_CENTER, "grid"));
			// Rows step down by GRID_HEIGHT_SIZE. Index 0 sits at y -128 and index 2 at y -384,
			// leaving y 0 for the caution text.
			menuSprite.SetPosition(menuSprite.GetPosition().x, GRID_HEIGHT_SIZE * -(index + 1), menuSprite.GetPosition().z);
			menuSprite.SetDepth(10);
			// Icon, title and time-limit text each sit one depth above the row base so they draw
			// over it.
			menuSprite.SetDepth(menuSprite.GetDepth() + 1, "icon");
			menuSprite.SetDepth(menuSprite.GetDepth() + 1, "text_mail_title");
			menuSprite.SetDepth(menuSprite.GetDepth() + 1, "text_mail_timelimit");
			// The present icon stays hidden until LoadIconTexture has a texture for the row.
			menuSprite.Hide("icon_present");
			f_mailSpriteList.Add(menuSprite);
			
			MenuSprite mailButtonMenuSprite = graphic.AddMenuSprite(typeof(MenuSprite));
			mailButtonMenuSprite.SetData(MAIL_BUTTON_NAME);
			mailButtonMenuSprite.GetGameObject(MAIL_BUTTON_NAME).name = GetMailButtonName(index);
			// The receive button is a child of the row's null_button marker at local origin and
			// one depth above the row, so it moves with the row.
			mailButtonMenuSprite.SetParent(f_mailSpriteList[index].GetGameObject("null_button"));
			mailButtonMenuSprite.SetPosition(0f, 0f, 0f);
			mailButtonMenuSprite.SetDepth(f_mailSpriteList[index].GetDepth() + 1);
			mailButtonMenuSprite.SetButtonCallback(OnButtonListenerDecided, GetMailButtonName(index));
			f_mailButtonSpriteList.Add(mailButtonMenuSprite);
			mailButtonMenuSprite.SetButtonSound(Constant.SE_DECISION1, MenuSprite.ButtonStatus.Decided, GetMailButtonName(index));
		}

		/// <summary>
		/// The row pool only grows. When a refreshed list has more mails than existing rows, the
		/// missing rows are created at the next indexes, and extra rows are hidden by SetMailInfo.
		/// Example: with 3 rows and 5 mails, rows 3 and 4 are created and f_numSaveMails becomes 5.
		/// </summary>
		private void UpdateMailMenuSprite()
		{
			if(f_numSaveMails!=f_numMails && f_numSaveMails<f_numMails)
			{
				for (int i = 0; i < f_numMails - f_numSaveMails ; i++)
				{
					CreateMailMenuSprite(f_numSaveMails+i);
				}
				f_numSaveMails = f_mailSpriteList.Count;
			}
			
			SetMailInfo();
		}
		
		/// <summary>メールのスプライトにInfo格納.</summary>
		private void SetMailInfo()
		{
			// The first pass re-places the rows still in use at their grid slots and hides the
			// extra ones. The second pass writes text and icons for the current mails.
			for (int i = 0; i < f_numSaveMails; i++)
			{
				MenuSprite menuSprite = f_mailSpriteList[i];
				if (i < f_numMails)
				{
					menuSprite.SetPosition(menuSprite.GetPosition().x, GRID_HEIGHT_SIZE * -(i + 1), menuSprite.GetPosition().z);
				}
				else
				{
					menuSprite.Hide();
				}
			}
			
			for (int i = 0; i < f_numMails; i++)
			{
				MenuSprite menuSprite = f_mailSpriteList[i];
				GetMailInfo info = f_getMailInfoList[i];
				
				// The time-limit template from the system text table has its timeLimit placeholder
				// replaced with the string stored by MailInfoInList.
				string text = Data.GetSystemText(SYSTEM_TEXT_ID_TIME_LIMIT.ToString());

				text = Data.ReplaceString(text,"timeLimit",string.Empty+info.timeLimit);

				menuSprite.SetText(info.title, "text_mail_title");
				menuSprite.SetText(text, "text_mail_timelimit");
				// Rows the user has browsed hide the update icon; the others show it.
				if (info.browse)
				{
					menuSprite.Hide("icon_update");
				}
				else
				{
					menuSprite.Show("icon_update");
				}
			}
			// With fewer than three mails the scroll bar is hidden.
			if (f_numMails < 3)
			{
				f_scrollBarSprite.Hide();
			}

			// メールがない
			if (f_numMails == 0)
			{
				Show(MENU_UI_BG, "text_comment", null);
				SetText(Data.GetSystemText(SYSTEM_TEXT_ID_MAIL_NONE.ToString()),MENU_UI_BG, "text_comment", null);
			}
			else
			{
				Hide(MENU_UI_BG, "text_comment",null);
			}

			SetNumberValue(f_numMails, MenuSprite.AlignmentType.Center, false, MENU_UI_COUNT, "number_00_2", "mail_count");

			// Stopping by name before starting ends any run for an older list, so icons aren't
			// written to rows that have just been reassigned.
			StopCoroutine("LoadIconTexture");
			StartCoroutine("LoadIconTexture");
		}

		/// <summary>戻るときの終了処理.</summary>
		private void EndProcessing()
		{
			// Locks all input first so nothing can be pressed while the exit wipe or the player
			// data request runs.
			DisableButton(MENU_BUTTON_BACK);
			Task.DisableBackKey(BACK_KEY_GROUP);
			
			// Row buttons are disabled only for current mails. With zero mails the batch button is
			// already disabled.
			if (f_numMails != 0)
			{
				f_batchButtonSprite.DisableButton(BUTTON_BATCH_NAME);
				for (int i = 0; i < f_numMails; i++)
				{
					f_mailButtonSpriteList[i].DisableButton();
				}
			}

			DisableScroll(MENU_UI_CENTER, SCROLL_NAME);

			// Icon loading stops before the screen closes so the coroutine doesn't touch sprites
			// during the wipe-out.
			StopCoroutine("LoadIconTexture");
			// If anything was received, the player data is fetched first, and the PlayerDataGet
			// handler does the wipe and Close. Otherwise it closes here.
			if(f_received)
			{
				ConnectPlayerData();
			}
			else
			{
                GameObject button = null;
                if (f_decidedButtonIndex > -1)
                {
                    button = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
                }
                Work.wipe.WipeOut(button);
                Close(0);
            }
		}

		/// <summary>メールダイアログ作成.</summary>
		private void OpenMailDialog()
		{
			// Locks input and scrolling until the mail dialog ends. The MailDialog branch of
			// OnEventEnded gives them back.
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
			f_batchButtonSprite.DisableButton(BUTTON_BATCH_NAME);
			DisableScroll(MENU_UI_CENTER, SCROLL_NAME);
			
			GetMailInfo mailInfo = f_getMailInfoList[f_selectMailIndex];
			// The mail counts as browsed as soon as its dialog opens. ConnectMailRead later hides
			// its update icon and sends the read state only if firstBrowse is still false.
			mailInfo.browse = true;
			
			f_mailDialog = (MailDialog)CreateEvent(typeof(MailDialog));
			f_mailDialog.InitParam(f_getMailInfoList[f_selectMailIndex]);
		}

		/// <summary>OK確認ダイアログ作成.</summary>
		private void OpenOKDialog(string text)
		{
			f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
			// Every OK dialog in this screen uses the same parameters and differs only in its
			// text.
			f_okDialog.InitParam(text, null, 1024, OKDialog.WindowSize.Auto);
			
			// The dialog blocks input until the OKDialog branch of OnEventEnded decides what comes
			// next.
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
			f_batchButtonSprite.DisableButton(BUTTON_BATCH_NAME);
		}

		/// <summary>YESNO確認ダイアログ作成.</summary>
		private void OpenYesNoDiloag(string text)
		{
			f_yesNoDialog = (YesNoDialog)CreateEvent(typeof(YesNoDialog));
			// Used only for the confirmation prompts from Reception; its exit code decides between
			// receiving and only marking the mail read.
			f_yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);
			
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
			f_batchButtonSprite.DisableButton(BUTTON_BATCH_NAME);
		}

		/// <summary>受け取り.</summary>
		private void Reception()
		{
			// Sets the OK type to OVER so that any warning OK dialog ends in a read rather than a
			// receive. The other per-receive fields are reset so totals from an earlier receive
			// don't count.
			f_okDialogType = OK_DIALOG_TYPE_OVER;

			f_dialogType = -1;
			f_dialogText = string.Empty;
			for(int i=0;i<CHECK_NUM;i++)
			{
				f_dialogDetailFlag[i] = false;
			}

			f_numReceiveStaminas = 0;
			f_numReceiveCoins = 0;
			f_numReceiveGolds = 0;

			f_numReceiveItems.Clear();
			
			f_receiveIDList.Clear();

			f_numReceiveCharaIDList.Clear();

			GetMailInfo mailInfo = f_getMailInfoList[f_selectMailIndex];
			// index gives the position in f_mailList, whose attachId and attachCnt describe the
			// reward. f_selectMailIndex is the position in the current, possibly pruned, info
			// list.
			int mailIndex = mailInfo.index;

			switch (mailInfo.type)
			{
			// Looks up the level-cap row for the owned cap plus the attach count, or for the count
			// alone when the character isn't owned. A missing row or a zero max level for the
			// character's rarity queues a YES/NO warning. Example: owned cap 3 and attach count 2
			// look up row 5.
			case ITEM_TYPE_CHARACTER:
				f_dialogDetailFlag[CHECK_CHARA_RECEIVED] = true;
				f_numReceiveCharaIDList.Add(f_mailList[mailIndex].attachId);
				CharacterInfo receiveCharacterInfo = Data.GetCharacterInfo(f_mailList[mailIndex].attachId);
				LevelUpCapInfo receiveLevelupCapInfo = null;
				if(receiveCharacterInfo!=null)
				{
					ServerSaveData.CharaStatus receiveCharaStatus = Work.serverSaveData.GetCharaStatus(receiveCharacterInfo.ID);
					if(receiveCharaStatus!=null)
					{
						receiveLevelupCapInfo = Data.GetCharacterLevelupCapInfo(receiveCharaStatus.levelcap + f_mailList[mailIndex].attachCnt);
					}
					else 
					{
						receiveLevelupCapInfo = Data.GetCharacterLevelupCapInfo(f_mailList[mailIndex].attachCnt);
					}
				}

				if(receiveLevelupCapInfo!=null)
				{
					if(receiveLevelupCapInfo.maxlevels[(int)receiveCharacterInfo.rarity]==0)
					{
						f_dialogType = DIALOG_TYPE_YES_NO;
						f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_CHARA_OVER.ToString());
					}
				}
				else 
				{
					f_dialogType = DIALOG_TYPE_YES_NO;
					f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_CHARA_OVER.ToString());
				}
				break;
			case ITEM_TYPE_STAMINA:
				f_dialogDetailFlag[CHECK_STAMINA_RECEIVED] = true;
				// Example: stamina 90, max 100, attach 20 gives 110, which is over the max, so
				// only 10 is counted and the YES/NO text shows 10. When stamina is already at max,
				// an OK warning is shown instead and nothing is received.
				if (Work.serverSaveData.stamina + f_numReceiveStaminas + f_mailList[mailIndex].attachCnt <= Work.serverSaveData.maxStamina)
				{
					f_numReceiveStaminas += f_mailList[mailIndex].attachCnt;
				}
				else
				{
					if (Work.serverSaveData.stamina == Work.serverSaveData.maxStamina)
					{
						f_dialogType = DIALOG_TYPE_OK;
						f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_STAMINA_MAX.ToString());
					}
					else
					{
						f_numReceiveStaminas += (Work.serverSaveData.maxStamina - Work.serverSaveData.stamina);
						f_dialogType = DIALOG_TYPE_YES_NO;
						f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_STAMINA_OVER.ToString());
						f_dialogText = Data.ReplaceString(f_dialogText,"stamina",string.Empty+f_numReceiveStaminas);
					}
				}
				break;
			case ITEM_TYPE_COIN:
				f_dialogDetailFlag[CHECK_COIN_RECEIVED] = true;
				// Coins over 99999999 produce only an OK warning, so the mail isn't received. The
				// text differs depending on whether the player is already at the cap.
				if (Work.serverSaveData.coin + f_numReceiveCoins + f_mailList[mailIndex].attachCnt <= 99999999)
				{
					f_numReceiveCoins += f_mailList[mailIndex].attachCnt;
				}
				else
				{
					f_dialogType = DIALOG_TYPE_OK;
					if (Work.serverSaveData.coin == 99999999)
					{
						f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_COIN_MAX.ToString());
					}
					else
					{
						f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_COIN_OVER.ToString());
					}
				}
				break;
			case ITEM_TYPE_GOLD:
				f_dialogDetailFlag[CHECK_GOLD_RECEIVED] = true;
				// Same rule as coins, with a gold cap of 99999. Example: gold 99950 plus 100 gives
				// 100050, which is over the cap, so the GOLD_OVER text is shown.
				if (Work.serverSaveData.gold + f_numReceiveGolds + f_mailList[mailIndex].attachCnt <= 99999)
				{
					f_numReceiveGolds += f_mailList[mailIndex].attachCnt;
				}
				else
				{
					f_dialogType = DIALOG_TYPE_OK;
					if (Work.serverSaveData.gold == 99999)
					{
						f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_GOLD_MAX.ToString());
					}
					else
					{
						f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_GOLD_OVER.ToString());
					}
				}
				break;
			case ITEM_TYPE_ITEM:
				f_dialogDetailFlag[CHECK_ITEM_RECEIVED] = true;
				// searchInfo.index is used as the running count about to be received for one item
				// ID. Example: own 95 with maxProperty 99 and attach 3 gives 98, which fits, and
				// index becomes 3. With attach 5 the total is 100, which is over, and the
				// ITEM_OVER warning is shown.
				ItemInfo itemInfo = Data.GetItemInfo(f_mailList[mailIndex].attachId);
				ServerSaveData.ItemStatus itemStatus=null;
				SearchInfo searchInfo=null;

				if(itemInfo!=null)
				{
					itemStatus = Work.serverSaveData.GetItemStatus(itemInfo.ID);

					searchInfo = f_numReceiveItems.Find(delegate(SearchInfo info){ return info.ID == itemInfo.ID;});
					if(searchInfo==null)
					{
						searchInfo = new SearchInfo();
						searchInfo.ID = itemInfo.ID;
						searchInfo.index = 0;
						f_numReceiveItems.Add(searchInfo);
					}
				}
				
				if (itemStatus != null)
				{
					if (itemInfo != null && itemStatus.numOfPossession + searchInfo.index + f_mailList[mailIndex].attachCnt <= itemInfo.maxProperty)
					{
                        searchInfo.index += f_mailList[mailIndex].attachCnt;
					}
					else
					{
						f_dialogType = DIALOG_TYPE_OK;
						if (itemInfo != null && itemStatus.numOfPossession == itemInfo.maxProperty)
						{
							f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_ITEM_MAX.ToString());
						}
						else
						{
							f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_ITEM_OVER.ToString());
						}
					}
				}
				else
				{
					if (itemInfo != null && searchInfo.index + f_mailList[mailIndex].attachCnt <= itemInfo.maxProperty)
					{
                        searchInfo.index += f_mailList[mailIndex].attachCnt;
					}
					else
					{
						f_dialogType = DIALOG_TYPE_OK;
						f_dialogText = Data.GetSystemText(SYSTEM_TEXT_ID_ITEM_OVER.ToString());
					}
				}
				break;
			}

			// The selected mail is always queued, even when a warning was raised. The dialog
			// handlers decide whether ConnectMailReceive actually sends it.
			f_receiveIDList.Add(f_selectMailIndex);
		}

		/// <summary>
		/// Walks every unreceived mail in list order and queues only those whose reward still fits
		/// after the earlier ones in the same pass. Mails that don't fit are skipped without a
		/// warning. The running totals make the caps add up. Example: gold 99900 and two 60-gold
		/// mails: the first fits at 99960, and the second would reach 100020, so it is skipped.
		/// </summary>
		private void BulkReception()
		{
			f_okDialogType = OK_DIALOG_TYPE_BULK_RECEPTION;

			for(int i=0;i<CHECK_NUM;i++)
			{
				f_dialogDetailFlag[i] = false;
			}
			
			f_numReceiveStaminas = 0;
			f_numReceiveCoins = 0;
			f_numReceiveGolds = 0;
			
			f_numReceiveItems.Clear();
			
			f_numReceiveCharaIDList.Clear();
			
			f_receiveIDList.Clear();

			f_numReceiveCharas.Clear();

			for (int i = 0; i < f_getMailInfoList.Count; i++)
			{
				if (!f_getMailInfoList[i].received)
				{
					// index points into f_mailList for the attach data, while i is the position in
					// the info list that f_receiveIDList must hold.
					int mailIndex = f_getMailInfoList[i].index;
					GetMailInfo mailInfo = f_getMailInfoList[i];
					switch (mailInfo.type)
					{
					case ITEM_TYPE_CHARACTER:	// キャラ獲得
						f_dialogDetailFlag[CHECK_CHARA_RECEIVED] = true;
						CharacterInfo characterInfo = Data.GetCharacterInfo(f_mailList[mailIndex].attachId);
						if (characterInfo == null)
						{
							break;
						}
						ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(characterInfo.ID);
						
						// Repeat mails for the same character add their counts in one SearchInfo,
						// so each cap check includes the earlier mails of this pass. An unknown
						// character is skipped before any entry is made.
						SearchInfo characterReceiveInfo = f_numReceiveCharas.Find(delegate(SearchInfo info){ return info.ID == characterInfo.ID;});
						if(characterReceiveInfo==null)
						{
							characterReceiveInfo = new SearchInfo();
							characterReceiveInfo.ID = characterInfo.ID;
							characterReceiveInfo.index = 0;
							f_numReceiveCharas.Add(characterReceiveInfo);
						}
						LevelUpCapInfo receiveLevelupCapInfo = null;
						if(charaStatus!=null)
						{
							receiveLevelupCapInfo = Data.GetCharacterLevelupCapInfo(charaStatus.levelcap + characterReceiveInfo.index + f_mailList[mailIndex].attachCnt);
						}
						else 
						{
							receiveLevelupCapInfo = Data.GetCharacterLevelupCapInfo(characterReceiveInfo.index + f_mailList[mailIndex].attachCnt);
						}

						// The mail is queued only when the cap row exists and allows a non-zero
						// max level for the rarity; otherwise it stays in the list.
						if(receiveLevelupCapInfo!=null && receiveLevelupCapInfo.maxlevels[(int)characterInfo.rarity]!=0)
						{
							characterReceiveInfo.index += f_mailList[mailIndex].attachCnt;
							f_receiveIDList.Add(i);
						}
						break;
					case ITEM_TYPE_STAMINA:
						f_dialogDetailFlag[CHECK_STAMINA_RECEIVED] = true;
						// Stamina, coin and gold each compare the current value plus the amount
						// already queued plus this mail against their cap.
						if (Work.serverSaveData.stamina + f_numReceiveStaminas + f_mailList[mailIndex].attachCnt <= Work.serverSaveData.maxStamina)
						{
							f_numReceiveStaminas += f_mailList[mailIndex].attachCnt;
							f_receiveIDList.Add(i);
						}
						break;
					case ITEM_TYPE_COIN:
						f_dialogDetailFlag[CHECK_COIN_RECEIVED] = true;
						if (Work.serverSaveData.coin + f_numReceiveCoins + f_mailList[mailIndex].attachCnt <= 99999999)
						{
							f_numReceiveCoins += f_mailList[mailIndex].attachCnt;
							f_receiveIDList.Add(i);
						}
						break;
					case ITEM_TYPE_GOLD:
						f_dialogDetailFlag[CHECK_GOLD_RECEIVED] = true;
						if (Work.serverSaveData.gold + f_numReceiveGolds + f_mailList[mailIndex].attachCnt <= 99999)
						{
							f_numReceiveGolds += f_mailList[mailIndex].attachCnt;
							f_receiveIDList.Add(i);
						}
						break;
					case ITEM_TYPE_ITEM:
						f_dialogDetailFlag[CHECK_ITEM_RECEIVED] = true;
						ItemInfo itemInfo = Data.GetItemInfo(f_mailList[mailIndex].attachId);
						if (itemInfo == null)
						{
							break;
						}
						ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(itemInfo.ID);

						// Item mails share one running count per item ID, checked against
						// maxProperty with the owned amount added when the item is already owned.
						SearchInfo itemSerchInfo = f_numReceiveItems.Find(delegate(SearchInfo info){ return info.ID == itemInfo.ID;});
						if(itemSerchInfo==null)
						{
							itemSerchInfo = new SearchInfo();
							itemSerchInfo.ID = itemInfo.ID;
							itemSerchInfo.index = 0;
							f_numReceiveItems.Add(itemSerchInfo);
						}

						if (itemStatus != null)
						{
							if (itemInfo != null && itemStatus.numOfPossession + itemSerchInfo.index + f_mailList[mailIndex].attachCnt <= itemInfo.maxProperty)
							{
									itemSerchInfo.index += f_mailList[mailIndex].attachCnt;
									f_receiveIDList.Add(i);
							}
						}
						else
						{
							if (itemInfo != null && itemSerchInfo.index + f_mailList[mailIndex].attachCnt <= itemInfo.maxProperty)
							{
									itemSerchInfo.index += f_mailList[mailIndex].attachCnt;
									f_receiveIDList.Add(i);
							}
						}
						break;
					}
				}
			}
		}

		/// <summary>スクロール状態を再設定する.</summary>
		private void ResetScroll()
		{
			// Turns the spring off and restores the clip range, offset and position saved in Init.
			// It then re-shows the caution text at y 0 and applies the saved slider value while
			// scrolling is briefly enabled. Scrolling is left disabled, and a later dialog end or
			// handler enables it again.
			DisableScrollSpring(SCROLL_NAME,MENU_UI_CENTER);
			SetScrollClipRange(f_scrollClipRange,MENU_UI_CENTER, SCROLL_NAME);
			SetScrollClipOffset(f_scrollClipOffsetPosition,MENU_UI_CENTER, SCROLL_NAME);
			SetPosition(f_scrollPosition,MENU_UI_CENTER, SCROLL_NAME);

			Show(MENU_CAUTION,null,null);
			SetPosition(GetPosition(MENU_CAUTION,null).x,0,GetPosition(MENU_CAUTION,null).z,MENU_CAUTION);

			EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
			// The saved value moves 0.000001 toward the middle, so it stays inside 0 to 1.
			// Example: 1 becomes 0.999999 and 0 becomes 0.000001.
			if (f_sliderValue > 0.5f)
			{
				f_sliderValue -= 0.000001f;
			}
			else
			{
				f_sliderValue += 0.000001f;
			}
			f_scrollBarSprite.SetSliderValue(f_sliderValue,"slider_common");
			DisableScroll(MENU_UI_CENTER, SCROLL_NAME);
		}

		/// <summary>メールリスト取得送信.</summary>
		private void ConnectMailList()
		{
			// The same request serves the first load and every refresh. OnConnectEventEnded tells
			// them apart by whether menus already exist.
			Evlelia.Api.MailList mailList = new Evlelia.Api.MailList();
			
			ConnectEvent(mailList);
		}

		/// <summary>
		/// メール既読送信.
		/// </summary>
		private void ConnectMailRead()
		{
			// A read is sent only the first time a mail is viewed. Otherwise input is restored
			// here, because no MailRead response will arrive to do it.
			List<int> readMailIDList = new List<int>();
			
			readMailIDList.Clear();
			
			GetMailInfo mailInfo = f_getMailInfoList[f_selectMailIndex];
			// The update icon is hidden before the request, so the row looks read even if the
			// request fails.
			f_mailSpriteList[f_selectMailIndex].Hide("icon_update");
			if (!mailInfo.firstBrowse)
			{
				mailInfo.firstBrowse = true;
				readMailIDList.Add(mailInfo.ID);
			}
			
			if (readMailIDList.Count != 0)
			{
				Evlelia.Api.MailRead mailRead = new Evlelia.Api.MailRead();
				mailRead.request.mailId = readMailIDList;
				ConnectEvent(mailRead);
			}
			else
			{
				Task.EnableBackKey(BACK_KEY_GROUP);
				EnableScroll(MENU_UI_CENTER, SCROLL_NAME);
				SetEnableButtons();
			}
		}

		/// <summary>
		/// メール受取送信.
		/// </summary>
		private void ConnectMailReceive()
		{
			// f_receiveIDList holds positions in f_getMailInfoList, which are turned into server
			// mail IDs here. The list must be used before UpdateMailList changes those positions.
			List<int> receiveMailIDList = new List<int>();
			for(int i=0;i<f_receiveIDList.Count;i++)
			{
				int mailID = f_getMailInfoList[f_receiveIDList[i]].ID;
				receiveMailIDList.Add(mailID);
			}

			// An empty list, as from a bulk pass where nothing fits, skips the request and shows
			// the bulk summary instead.
			if (receiveMailIDList.Count != 0)
			{
				Task.DisableBackKey(BACK_KEY_GROUP);
				
				Evlelia.Api.MailReceive mailReceive = new Evlelia.Api.MailReceive();
				mailReceive.request.mailId = receiveMailIDList;
				ConnectEvent(mailReceive);
			}
			else
			{
				f_receiveSoundEnable = true;
				OpenOKDialog(Data.GetSystemText(SYSTEM_TEXT_ID_BULK_RECEPTION.ToString()));
			}
		}

		/// <summary>
		/// Player取得送信.
		/// </summary>
		private void ConnectPlayerData()
		{
			// The response goes to the PlayerDataGet case of OnConnectEventEnded, which syncs the
			// save data and closes the screen.
			Evlelia.Api.PlayerDataGet playerDataGet = new Evlelia.Api.PlayerDataGet();
			ConnectEvent(playerDataGet);
		}

		/// <summary>受け取り結果ダイアログのテキスト.</summary>
		/// <returns><c>string</c>, Dialogのテキスト.</returns>
		private string ResultDialogText()
		{
			// Returns text only for the first set flag in check order (stamina, gold, coin, item,
			// character) and clears that flag. Items are reported one SearchInfo per call, each
			// marked used by setting its ID and index to -1. When no unused item is left, it
			// returns an empty string, which ends the dialog chain. With no flag set, the result
			// is also empty.
			string diglogText = string.Empty;

			for (int i = 0; i < CHECK_NUM; i++)
			{
				if (f_dialogDetailFlag[i])
				{
					switch(i)
					{
					case CHECK_CHARA_RECEIVED:
						diglogText = Data.GetSystemText(SYSTEM_TEXT_ID_CHARA_RECEIVED.ToString());
						// Only the first queued character is named, since a single receive queues
						// exactly one.
						CharacterInfo charaInfo = Data.GetCharacterInfo(f_numReceiveCharaIDList[0]);
						ProfileInfo profileInfo = Data.GetProfileInfo(charaInfo.characterID);
						diglogText = Data.ReplaceString(diglogText,"no",profileInfo.number);
						diglogText = Data.ReplaceString(diglogText,"name",charaInfo.name);
						diglogText = Data.ReplaceString(diglogText,"ruby",charaInfo.phoneticName);
						f_dialogDetailFlag[i] = false;
						break;
					case CHECK_COIN_RECEIVED:
						diglogText = Data.GetSystemText(SYSTEM_TEXT_ID_COIN_RECEIVED.ToString());
						diglogText = Data.ReplaceString(diglogText,"coin",string.Empty+f_numReceiveCoins);
						f_dialogDetailFlag[i] = false;
						break;
					case CHECK_GOLD_RECEIVED:
						diglogText = Data.GetSystemText(SYSTEM_TEXT_ID_GOLD_RECEIVED.ToString());
						diglogText = Data.ReplaceString(diglogText,"gold",string.Empty+f_numReceiveGolds);
						f_dialogDetailFlag[i] = false;
						break;
					case CHECK_STAMINA_RECEIVED:
						diglogText = Data.GetSystemText(SYSTEM_TEXT_ID_STAMINA_RECEIVED.ToString());
						diglogText = Data.ReplaceString(diglogText,"stamina",string.Empty+f_numReceiveStaminas);
						f_dialogDetailFlag[i] = false;
						break;
					case CHECK_ITEM_RECEIVED:
						for(int j=0;j<f_numReceiveItems.Count;j++)
						{
							SearchInfo itemSearchInfo = f_numReceiveItems[j];
							if(itemSearchInfo.ID!=-1)
							{
								diglogText = Data.GetSystemText(SYSTEM_TEXT_ID_ITEM_RECEIVED.ToString());
								diglogText = Data.ReplaceString(diglogText,"itemName",Data.GetItemInfo(itemSearchInfo.ID).name);
								diglogText = Data.ReplaceString(diglogText,"numItems",string.Empty+itemSearchInfo.index);
								itemSearchInfo.ID=-1;
								itemSearchInfo.index=-1;
								return diglogText;
							}
						}
						break;
					}
					return diglogText;
				}
			}
			
			return diglogText;
		}
		
		/// <summary>メールの名前.</summary>
		private string GetMailName(int index)
		{
			// Row names built from the index keep each row's instance name unique.
			string name = "mail_" + index;
			
			return name;
		}
		
		/// <summary>メール受取の名前.</summary>
		private string GetMailButtonName(int index)
		{
			// OnButtonDecided builds the same name to find each row's button, so both must use the
			// same format.
			string name = "button_reception_" + index;
			
			return name;
		}

		/// <summary>IconTexture読み込み.</summary>
		private IEnumerator LoadIconTexture()
		{
			// Runs as a coroutine that SetMailInfo starts by name. For each unreceived mail it
			// builds a path under Textures/ from the reward icon table, or from the item's own
			// icon path for items. It loads the texture if it isn't there yet, waits a frame at a
			// time until it exists, and then shows it on the row.
			for (int i = 0; i < f_numMails; i++)
			{
				if(!f_getMailInfoList[i].received)
				{
					string textureName = "Textures/";
					switch (f_getMailInfoList[i].type)
					{
					case ITEM_TYPE_CHARACTER:
						textureName += Data.GetRewardIconInfo(ITEM_TYPE_CHARACTER).mailPath;
						break;
					case ITEM_TYPE_COIN:
						textureName += Data.GetRewardIconInfo(ITEM_TYPE_COIN).mailPath;
						break;
					case ITEM_TYPE_GOLD:
						textureName += Data.GetRewardIconInfo(ITEM_TYPE_GOLD).mailPath;
						break;
					case ITEM_TYPE_ITEM:
						ItemInfo itemInfo = Data.GetItemInfo(f_getMailInfoList[i].iconID);
						if (itemInfo != null)
						{
							textureName += itemInfo.iconFilePath;
						}
						break;
					case ITEM_TYPE_STAMINA:
						textureName += Data.GetRewardIconInfo(ITEM_TYPE_STAMINA).mailPath;
						break;
					}
					
					MenuSprite menuSprite = f_mailSpriteList[i];
					// The loop waits only when the texture is missing, so icons already loaded are
					// set in the same frame.
					if (!resource.ExistsRsTexture(textureName) && !string.IsNullOrEmpty(textureName))
					{
						resourceLoader.LoadRsTexture(textureName, this);
						while (!resource.ExistsRsTexture(textureName)) yield return null;
					}
					menuSprite.SetTexture(textureName, "icon_present", "icon");
					menuSprite.Show("icon_present");
				}
			}
			
			yield break;
		}

		/// <summary>メールリストの更新.</summary>
		private void UpdateMailList()
		{
			// Keeps only the unreceived entries in their original order. Their index fields still
			// point into f_mailList, and f_numMails is updated to match.
			List<GetMailInfo> list = new List<GetMailInfo>();
			for(int i=0;i<f_getMailInfoList.Count;i++)
			{
				GetMailInfo info = f_getMailInfoList[i];
				if(!info.received)
				{
					list.Add(info);
				}
			}
			
			f_getMailInfoList.Clear();
			f_getMailInfoList = list;
			f_numMails = f_getMailInfoList.Count;
		}

		/// <summary>ボタン有効化.</summary>
		private void SetEnableButtons()
		{
			// Only the buttons of current rows are enabled, and hidden extra rows stay disabled.
			// The batch button is shown as invalid and disabled when there are no mails, and
			// normal and enabled otherwise.
			for(int i=0;i<f_numMails;i++)
			{
				f_mailButtonSpriteList[i].EnableButton();
			}
			EnableButton(MENU_BUTTON_BACK);
			
			if (f_numMails == 0)
			{
				f_batchButtonSprite.SetButtonStatus(MenuSprite.ButtonStatus.Invalided);
				f_batchButtonSprite.DisableButton(BUTTON_BATCH_NAME);
			}
			else
			{
				f_batchButtonSprite.SetButtonStatus(MenuSprite.ButtonStatus.Normal);
				f_batchButtonSprite.EnableButton(BUTTON_BATCH_NAME);
			}
		}

		/// <summary>メール情報</summary>
		public class GetMailInfo
		{
			/// <summary>ID.</summary>
			public int ID;
			/// <summary>種別.</summary>
			public int type;
			/// <summary>タイトル.</summary>
			public string title;
			/// <summary>有効期限.</summary>
			public string timeLimit;
			/// <summary>詳細.</summary>
			public string detail;
			/// <summary>受取った.</summary>
			public bool received;
			/// <summary>はじめての参照.</summary>
			public bool firstBrowse;
			/// <summary>参照したか.</summary>
			public bool browse;
			/// <summary>IconID.</summary>
			public int iconID;
			/// <summary>メールのIndex.</summary>
			public int index;
		}

		/// <summary>
		/// Pairs a master ID with a running amount. The receive checks use index as the count
		/// queued so far for that ID, and ResultDialogText sets both fields to -1 once the entry
		/// has been reported.
		/// </summary>
		public class SearchInfo
		{
			public int ID;
			public int index;
		}
	}
}
