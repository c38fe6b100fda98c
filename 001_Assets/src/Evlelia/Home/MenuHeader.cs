/*
 * Drives the shared header that shows stamina, max stamina, coins, gold, level and an experience
 * gauge from Work.serverSaveData, and runs the stamina-recovery payment flow. Shop button presses
 * either start a reward-movie event or record a shop choice, which outside code reads with
 * GetDecidedButton and clears with ResetDecidedButton. Finished dialogs and events come back
 * through OnEventEnded, keyed by task name. f_consumptionType carries the chosen payment (gold,
 * coin or item) from the confirmation dialogs to the PaymentGuts request and then to
 * OnConnectEventEnded, which deducts the cost locally. f_dialogOpened, DisableButton and
 * EnableButton keep the header locked while a dialog or request is pending.
 */
using System;

namespace Evlelia
{
	///////////////////////////////////////////////////////////////////////////////////////////////
	//	共通ヘッダー
	///////////////////////////////////////////////////////////////////////////////////////////////
	public class MenuHeader : MenuEx
	{
		#region 定数
		/// <summary>
		/// The gauge turns through |EXP_MAX - EXP_MIN| = 180 degrees between empty and full;
		/// SetParserntEXP interpolates between these two angles.
		/// </summary>
		private const int EXP_MIN 					= 10;							// ゲージの角度(0%)
		private const int EXP_MAX 					= -170;							// ゲージの角度(100%)
		private const int STAMINA_RECOVERY_ITEM_ID 	= 15106011;						// スタミナ回復ガムのアイテムID
		/// <summary>
		/// Index of the only entry in MenuNames, and also the sprite index passed to Show, Hide,
		/// SetDepth and SetCorrectionMode.
		/// </summary>
		private const int MENU_HEADER				= 0;							// メニュー：ヘッダー

		/// <summary>
		/// Each shop has an A and a B part; OnButtonDecided handles both parts of a pair the same
		/// way, and SetDepth lifts all six by one.
		/// </summary>
		private const string BUTTON_NAME_SHOP_STAMINA_A	= "button_shop_stamina_a";	// スプライトのボタン名：スタミナ(A)
		private const string BUTTON_NAME_SHOP_STAMINA_B	= "button_shop_stamina_b";	// スプライトのボタン名：スタミナ(B)
		private const string BUTTON_NAME_SHOP_COIN_A	= "button_shop_coin_a";		// スプライトのボタン名：コイン(A)
		private const string BUTTON_NAME_SHOP_COIN_B	= "button_shop_coin_b";		// スプライトのボタン名：コイン(B)
		private const string BUTTON_NAME_SHOP_GOLD_A	= "button_shop_gold_a";		// スプライトのボタン名：金(A)
		private const string BUTTON_NAME_SHOP_GOLD_B	= "button_shop_gold_b";		// スプライトのボタン名：金(B)
		#endregion

		#region 列挙体
		/// <summary>
		/// Value handed to outside code through GetDecidedButton; None means no shop choice is
		/// pending.
		/// </summary>
		public enum Button
		{
			None		= -1,						// なし
			ShopStamina	= 0,						// ショップ：スタミナ
			ShopCoin,								// ショップ：コイン
			ShopGold								// ショップ：金
		};
		/// <summary>
		/// Records why the current YesNoDialog was opened, so OnEventEnded can tell which shop a
		/// "yes" leads to; only ToGoldShop and ToCoinShop map to a shop button, and every other
		/// type simply unlocks the header.
		/// </summary>
		public enum YesNoDialogType
		{
			None			= -1,
			ToGoldShop		= 0,					// 金のショップへ移動
			ToCoinShop		= 1,					// コインのショップ
			AdMovieConfirm			= 2,					// 広告動画再生確認
			AdMoviePreloadFailed	= 3,					// 広告動画先読み失敗
			AdMoviePlayErrored		= 4,					// 広告動画再生失敗
		};
		#endregion

		// メニューリソースファイル名
		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/common/ui_header"
		};

		// メンバー変数
		private OKDialog f_okDialog;
		private YesNoDialog f_yesNoDialog;									// ダイアログ
		private FinalizeDialog f_finalizeDialog;							// ダイアログ
		private ConsumptionDialog f_consumptionDialog;						// ダイアログ
		/// <summary>
		/// Set by the coin button or by a "yes" on a shop prompt, and kept until ResetDecidedButton
		/// clears it.
		/// </summary>
		private Button f_decidecButton = Button.None;						// 決定したボタン					
		/// <summary>
		/// Read from outside through IsDialogOpened; set when a dialog or the gold movie starts,
		/// and cleared when it closes, when a request fails or on ResetDecidedButton.
		/// </summary>
		private bool f_dialogOpened;										// ダイアログ表示中かどうか
		private YesNoDialogType f_yesNoDialogType = YesNoDialogType.None;	// 使用するYesNoDialog

		private string f_decidedButtonName;									// 選択されたボタンのパーツ名
		/// <summary>
		/// -1 means no payment is chosen; otherwise it holds a Define.ConsumptionType cast to int.
		/// It must stay unchanged until OnConnectEventEnded, because that is where the deduction is
		/// picked from it.
		/// </summary>
		private int f_consumptionType = -1;									// スタミナ消費タイプ
		/// <summary>
		/// Starts at -1, so the first update redraws the countdown unless Work.fullRecoveryTime is
		/// itself -1.
		/// </summary>
		private long f_lastUpdateTime = -1;									// 前回の更新時刻
		/// <summary>
		/// Stays -1 until a button is pressed, and GetDecidedButtonObject returns null while it
		/// does.
		/// </summary>
		private int f_decidedButtonIndex = -1;								// 決定ボタンのスプライトインデックス

		private ItemizeDialog f_itemizeDialog;								// ダイアログ
		private MovieRewardGold f_movieRewardGold;							// 動画リワード:金
		private MovieRewardStamina f_movieRewardStamina;					// 動画リワード:体力

		// 更新
		public override void OnUpdate ()
		{
			base .OnUpdate ( );
			
			// Runs every frame, but it redraws only when the recovery time has changed.
			UpdateRecoveryTime ( );		// 体力回復までの時間を取得
		}
		
		// オーバーライド
		protected override void OnReady ()
		{
			SetName ("MenuHeader");
			SetData (MenuNames, MENU_HEADER, true, true, true);

			SetCorrectionMode (GraphicObject.CorrectionMode.Top, MENU_HEADER);

			// Calls this class's SetDepth(int), which puts the header at 256 and the buttons,
			// level, exp and base2 parts one layer above it at 257.
			SetDepth (256);

			// Fills in the numbers before the header is first shown.
			UpdateParams ( );
		}

		protected override void OnOpen (int groupNo)
		{
			base .OnOpen (groupNo);
			Show (MENU_HEADER);
			// Values are refreshed on every open because they may have changed while the header
			// was closed; UpdateEventSprite then chooses between the ui1 and ui2 layouts.
			UpdateParams ( );
			UpdateEventSprite ( );
		}

		protected override void OnOpened(int groupNo)
		{
			// Buttons become pressable only once opening has finished.
			EnableButton ( );
		}

		protected override void OnButtonDecided (string buttonName, int spriteIndex)
		{

			// Both values are kept so that GetDecidedButtonObject can look up the pressed part
			// afterwards.
			f_decidedButtonName  = buttonName;
			f_decidedButtonIndex = spriteIndex;

			switch (buttonName)
			{
			// スタミナ
			case BUTTON_NAME_SHOP_STAMINA_A:
			case BUTTON_NAME_SHOP_STAMINA_B:
				// The stamina movie's outcome is handled in the "MovieRewardStamina" branch of
				// OnEventEnded, according to its exit code.
				f_movieRewardStamina = this.CreateEvent(typeof(MovieRewardStamina)) as MovieRewardStamina;
				break;
	
			// コイン
			case BUTTON_NAME_SHOP_COIN_A:
			case BUTTON_NAME_SHOP_COIN_B:
				// No dialog is opened for the coin button; the choice is only recorded for outside
				// code to poll, and the buttons are locked.
				f_decidecButton = Button.ShopCoin;
				DisableButton ( );
				break;
	
			// 金
			case BUTTON_NAME_SHOP_GOLD_A:
			case BUTTON_NAME_SHOP_GOLD_B:
				// Locks the header until the "MovieRewardGold" event ends, which redraws gold and
				// unlocks it again.
				f_movieRewardGold = this.CreateEvent(typeof( MovieRewardGold )) as MovieRewardGold;
				f_dialogOpened = true;
				DisableButton ( );
				break;
	
			default:
				break;
			}
		}

		protected override void OnEventEnded (string taskName)
		{
			// taskName names the finished dialog or event. Each branch either chains to the next
			// dialog or request, or clears f_dialogOpened and re-enables the buttons.
			switch (taskName)
			{
			case "MovieRewardGold":
			{
				// The reward movie may have changed gold, so only that figure is redrawn from save
				// data.
				SetGold(Work.serverSaveData.gold);
				f_dialogOpened = false;
				EnableButton ( );
			}
				break;
			case "MovieRewardStamina":
			{
				// Exit codes 0 and 2 end the flow, and 1 continues into ConfirmStaminaRecovery.
				// Any other code changes nothing, leaving the header locked.
				switch( f_movieRewardStamina.GetExitCode() )
				{
				
				case 0:		// 成功
				case 2:		// 動画再生エラー
				{
					// スタミナを更新
					SetStamina(Work.serverSaveData.stamina);
					f_dialogOpened = false;
					EnableButton ();
				}
					break;
				case 1:{	// スタミナ回復へ
					ConfirmStaminaRecovery();
				}
					break;
				default:
					break;
				}

			}
				break;
			case "ItemizeDialog":
			{
				f_dialogOpened = false;
				EnableButton ( );	
			}
				break;
			case "FinalizeDialog":
				// Exit code 0 confirms the payment held in f_consumptionType and sends
				// PaymentGuts; codes 1 and 2 cancel.
				switch (f_finalizeDialog.GetExitCode())
				{
				// OK
				case 0:
					// 金が足りない場合は確認画面へ
					if (f_consumptionType == (int)Define.ConsumptionType.GOLD)
					{
						// Gold is checked again at confirm time. If it is short, a gold-shop
						// prompt shows the shortfall, e.g. cost 5 with 2 held gives "3".
						if (Work.serverSaveData.gold < Work.numOfGoldsRecoveryGuts)
						{
							// 金のショップへ移動
							f_yesNoDialogType = YesNoDialogType.ToGoldShop;

							string text = Data.GetSystemText("222010");
							text = Data.ReplaceString(text, "num", (Work.numOfGoldsRecoveryGuts - Work.serverSaveData.gold).ToString( ) );
							f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
							f_yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);
							// Leaves the exit-code switch, so no PaymentGuts request is sent for a
							// short balance.
							break;
						}
					}
					
					// システム通信APIの取得
					Evlelia.Api.PaymentGuts api = new Evlelia.Api.PaymentGuts ( );
					
					// リクエストデータの生成
					api.request.consumptionType = f_consumptionType;

					// 接続
					ConnectEvent (api);
					break;
					
					// キャンセル
				case 1:		// StaminaRecovery
				case 2:		// LifeRecovery
					f_dialogOpened = false;		// ダイアログを閉じる
					EnableButton ( );
					break;
				}
				break;
				
			case "ConsumptionDialog":
				// Reset first, so the request below is sent only when a branch finds enough funds.
				f_consumptionType = -1;
				
				switch (f_consumptionDialog.GetExitCode())
				{
				// 金
				case 0:
					// 足りない場合は金ショップへ
					if (Work.serverSaveData.gold >= Work.numOfGoldsRecoveryGuts)
					{
						// With enough gold the request goes out straight away, without a second
						// FinalizeDialog.
						f_consumptionType = (int)Define.ConsumptionType.GOLD;
					}
					else {
						// Short on gold: the prompt text carries the shortfall, and a "yes" turns
						// into the ShopGold button.
						f_yesNoDialogType = YesNoDialogType.ToGoldShop;
						string text = Data.GetSystemText("222140");
						text = Data.ReplaceString(text, "num", (Work.numOfGoldsRecoveryGuts - Work.serverSaveData.gold).ToString( ) );
						f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
						f_yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);
					}
					break;
				
				// コイン
				case 1:
					
					// 足りない場合はコインショップへ
					if (Work.serverSaveData.coin >= Work.numOfCoinsRecoveryGuts) {
						f_consumptionType = (int)Define.ConsumptionType.COIN;
						
					} else {
						// Short on coins: same as the gold case, but it leads to ShopCoin and uses
						// the coin shortfall.
						f_yesNoDialogType = YesNoDialogType.ToCoinShop;
						string text = Data.GetSystemText("222150");
						text = Data.ReplaceString(text, "num", (Work.numOfCoinsRecoveryGuts - Work.serverSaveData.coin).ToString( ) );
						f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
						f_yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);
					}
					break;
				
				// キャンセル
				case 2:
					f_dialogOpened = false;		// ダイアログを閉じる
					EnableButton ( );
					break;
				}
				
				// スタミナ回復リクエストを送信
				if (f_consumptionType != -1) {
					// Reached only from case 0 or case 1 with enough funds; cancelling or being
					// short leaves f_consumptionType at -1.
					Evlelia.Api.PaymentGuts api = new Evlelia.Api.PaymentGuts ( );
					
					// リクエストデータの生成
					api.request.consumptionType = f_consumptionType;

					// 接続
					ConnectEvent (api);
				}
				break;
			case "YesNoDialog":
				// Stays None unless "yes" was chosen on a ToGoldShop or ToCoinShop prompt.
				Button shopButton = Button.None;
				if ( f_yesNoDialog.GetExitCode() == 0 )		// はい
				{
					// The pressed dialog object, when there is one, is the target of the wipe
					// effect.
					UnityEngine.GameObject decidedObject = f_yesNoDialog.GetDecidedObject();
					if( decidedObject != null)
					{
						Work.wipe.WipeOut(decidedObject);		// 演出
					}
					switch( f_yesNoDialogType )
					{
					case YesNoDialogType.ToGoldShop:
						shopButton = Button.ShopGold;
						break;
	
					case YesNoDialogType.ToCoinShop:
						shopButton = Button.ShopCoin;
						break;
					
					}
				}
				
				// 外部にボタンイベントを返すかどうか
				if (shopButton != Button.None)
				{
					// f_dialogOpened stays true and the buttons stay locked; ResetDecidedButton
					// clears both the choice and the flag.
					f_decidecButton = shopButton;
				}
				else
				{
					// A "no", or any non-shop prompt type, ends the flow and unlocks the header.
					f_dialogOpened = false;
					EnableButton ( );
				}
				break;
			case "OKDialog":
				f_dialogOpened = false;
				EnableButton ( );
				break;
			}
		}
		
		protected override void OnConnectEventEnded (Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			// Only a PaymentGuts success is handled. It plays the heal sound, fills stamina,
			// deducts the cost picked by f_consumptionType, redraws the header and opens a result
			// FinalizeDialog.
			switch (apiType)
			{
				// 体力購入
			case Network.ApiType.PaymentGuts:
  
				// SE 再生
				sound.effect.Play(Constant.SE_HEAL, 0f, false, 0, 1.0f, 1.0f, 0.0f, Sound.Effect.Channel.Error);
	

				// Captured before stamina is overwritten, so the result dialog can show the old
				// value beside the new one, e.g. 3 and 50.
				int nBeforeStamina = Work.serverSaveData.stamina;
				Notification.Cancel();
				
				// スタミナ回復
				Work.serverSaveData.stamina = Work.serverSaveData.maxStamina;

				// 体力とコインの個数変更、体力回復アイテムの個数変更
				switch ((Define.ConsumptionType)f_consumptionType)
				{
				case Define.ConsumptionType.GOLD:
					Work.serverSaveData.gold -= Work.numOfGoldsRecoveryGuts;		// 金を減らす
					break;
				case Define.ConsumptionType.COIN:
					Work.serverSaveData.coin -= Work.numOfCoinsRecoveryGuts;		// コインを減らす
					break;
				case Define.ConsumptionType.ITEM:
					// GetItemStatus is non-null here, because ConfirmStaminaRecovery chooses ITEM
					// only when the status exists and its count is above zero.
					Work.serverSaveData.GetItemStatus(STAMINA_RECOVERY_ITEM_ID).numOfPossession--;	// アイテムを減らす
					break;
				}
				
				// ヘッダー更新
				UpdateParams ( );
				
				// FinalizeDialog呼び出し
				f_finalizeDialog = CreateEvent(typeof(FinalizeDialog)) as FinalizeDialog;
				// This dialog is stored in f_finalizeDialog, so its close goes through the same
				// "FinalizeDialog" branch of OnEventEnded as the confirmation dialogs.
				f_finalizeDialog.InitParam(2, 0, Data.GetSystemText("222030"), nBeforeStamina.ToString(), Work.serverSaveData.stamina.ToString());//FinalizeDialogに送る数値
				break;
			}
		}
		protected override void OnConnectEventErrored (Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			// On any API error the header is unlocked, and f_consumptionType keeps its value.
			EnableButton ( );
			f_dialogOpened = false;
		}


		// 閉じる
		protected override void OnClosed (int groupNo)
		{
			Hide (MENU_HEADER);
		}

		// 全てのパラメータを更新
		public void UpdateParams ( )
		{
			// Each value is written to both the "number_00_2" and "number_01_2" sets, so the two
			// copies stay in step.
			SetNumberValue(Work.serverSaveData.stamina, MenuSprite.AlignmentType.Right, false, 0, "number_00_2", "stamina");
			SetNumberValue(Work.serverSaveData.maxStamina, MenuSprite.AlignmentType.Right, false, 0, "number_00_2", "stamina_max");
			SetNumberValue(Work.serverSaveData.coin, MenuSprite.AlignmentType.Right, false, 0, "number_00_2", "coin");
			SetNumberValue(Work.serverSaveData.gold, MenuSprite.AlignmentType.Right, false, 0, "number_00_2", "gold");
			
			SetNumberValue(Work.serverSaveData.stamina, MenuSprite.AlignmentType.Right, false, 0, "number_01_2", "stamina");
			SetNumberValue(Work.serverSaveData.maxStamina, MenuSprite.AlignmentType.Right, false, 0, "number_01_2", "stamina_max");
			SetNumberValue(Work.serverSaveData.coin, MenuSprite.AlignmentType.Right, false, 0, "number_01_2", "coin");
			SetNumberValue(Work.serverSaveData.gold, MenuSprite.AlignmentType.Right, false, 0, "number_01_2", "gold");

			SetTotalEXP(Work.serverSaveData.exp, Work.serverSaveData.level);
		}

        public void SetStamina(int stamina)
        {
			// Updates one figure in both number sets through SetNumberVolume, without touching the
			// other values.
			SetNumberVolume(stamina, 0, "number_00_2", "stamina");
			SetNumberVolume(stamina, 0, "number_01_2", "stamina");
        }
		
        public void SetStaminaMax(int maxStamina)
        {
            SetNumberVolume(maxStamina, 0, "number_00_2", "stamina_max");
            SetNumberVolume(maxStamina, 0, "number_01_2", "stamina_max");
        }
		
        public void SetCoin(int coin)
        {
			SetNumberVolume(coin, 0, "number_00_2", "coin");
			SetNumberVolume(coin, 0, "number_01_2", "coin");
        }
		
        public void SetGold(int gold)
        {
			SetNumberVolume(gold, 0, "number_00_2", "gold");
			SetNumberVolume(gold, 0, "number_01_2", "gold");
        }

		public Button GetDecidedButton ()
		{
			// Returns None when no shop choice is pending.
			return f_decidecButton;
		}
		public void ResetDecidedButton ()
		{
			// This clears the lock flag but does not call EnableButton.
			f_decidecButton = Button.None;
			f_dialogOpened = false;
		}
		
		public UnityEngine.GameObject GetDecidedButtonObject()
		{
			// An index of -1 means no button has been pressed since the header was created.
			if( f_decidedButtonIndex > -1 )
			{
				return f_menuSprites[f_decidedButtonIndex].GetParts(f_decidedButtonName);
			}
			return null;
		}
		
		public void SetParserntEXP(int parcentEXP)
        {
            // Exactly 0 and 100 use the fixed angles. Other values give EXP_MIN - 180 * percent /
            // 100, e.g. 25 gives 10 - 45 = -35 degrees. Values outside 0..100 are not clamped.
            if ( parcentEXP == 0 )
            {
                SetRotation ( 0, 0, EXP_MIN, 0, "gauge" );
            }
            else if ( parcentEXP == 100 )
            {
                SetRotation ( 0, 0, EXP_MAX, 0, "gauge" );
            }
            else
            {
			float parcent	 = parcentEXP / 100.0f;
                float rotationNum = System.Math.Abs(EXP_MAX - EXP_MIN);
			
			rotationNum *= parcent;
			rotationNum *= -1;
			
			SetRotation (0, 0, EXP_MIN + rotationNum, 0, "gauge");
            }
        }

		// レベル表示更新
		public void SetTotalEXP(int totalEXP, int level)
		{
			// ゲージ更新
			if (Data.GetPlayerExpInfo(level+1) != null)
			{
				// Worked example: level 5 needs 100 in total and level 6 needs 160, so with 130
				// exp the gain is 60 and the progress 30, giving 50%. The int cast truncates. A
				// null entry for the next level means the top level, so the gauge is drawn full.
				float expUp = Data.GetPlayerExpInfo(level+1).numOfTotalExps - Data.GetPlayerExpInfo(level).numOfTotalExps ;//レベルアップに必要な経験値
				float expNow = totalEXP - Data.GetPlayerExpInfo(level).numOfTotalExps ;//今の経験値

				SetParserntEXP((int)(expNow/expUp*100));
			}
			else
			{
				// 最大レベルはゲージ満タン
				SetParserntEXP(100);
			}

			// レベル更新
			SetLevel(level);
		}
		
		// レベル表示更新
		public void SetLevel(int level)
		{
            // The level is drawn centred into number_00_4 under ui1 and number_01_4 under ui2.
            SetNumberValue(level, MenuSprite.AlignmentType.Center, false, 0, "number_00_4", "ui1");
            SetNumberValue(level, MenuSprite.AlignmentType.Center, false, 0, "number_01_4", "ui2");
		}
		
		// 体力回復時間の表示更新
		private void UpdateRecoveryTime()
		{
			// 値が変わった場合のみ更新
			if (f_lastUpdateTime != Work.fullRecoveryTime)
			{
				// The time is in seconds and split with {0:D2}, which pads to at least two digits;
				// e.g. 3725 gives hh 01, mm 02 and ss 05.
				f_lastUpdateTime = Work.fullRecoveryTime;
				
				if( f_lastUpdateTime > 0 )
				{
					string text;
					string digits;

					text = Data.GetSystemText("105000");

					digits = String.Format("{0:D2}" , f_lastUpdateTime / 60 / 60 );
					text = Data.ReplaceString(text, "hh", digits);
					digits = String.Format("{0:D2}" , ( f_lastUpdateTime % 3600 ) / 60 );
					text = Data.ReplaceString(text, "mm", digits);
					digits = String.Format("{0:D2}" , f_lastUpdateTime % 60 );
					text = Data.ReplaceString(text, "ss", digits);

					SetText(text, 0, "text_stamina", "ui1");
					SetText(text, 0, "text_stamina", "ui2");
					Show (0, "text_stamina", "ui1");
					Show (0, "text_stamina", "ui2");
				}
				else
				{
					// A time of zero or less hides the countdown in both layouts.
					Hide (0, "text_stamina", "ui1");
					Hide (0, "text_stamina", "ui2");
				}
			}
		}
		
		
		// 広告動画データの取得
		public void ConnectAdvertisementMovieData()
		{
			// Completion or failure arrives through OnConnectEventEnded or OnConnectEventErrored.
			Evlelia.Api.AdvertisementMovieData api = new Evlelia.Api.AdvertisementMovieData ( );
			// 接続
			ConnectEvent (api);
		}



		// スタミナ回復の確認
		public void ConfirmStaminaRecovery ()
        {
			// The checks run in order: full stamina opens an OK dialog; an owned recovery item
			// opens a FinalizeDialog for ITEM; an event that allows coin recovery opens a
			// ConsumptionDialog to choose gold or coin; otherwise a FinalizeDialog for GOLD opens.
			// Every path locks the buttons.
			f_dialogOpened = true;
			
			// 体力が満タンの場合→何もしない
			if ( Work.serverSaveData.stamina >= Work.serverSaveData.maxStamina )
			{
				f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
				f_okDialog.InitParam(Data.GetSystemText("222020"), null, 1024, OKDialog.WindowSize.Auto);
			}
			// 体力回復アイテムの所持数が１以上の場合
			else if (Work.serverSaveData.GetItemStatus(STAMINA_RECOVERY_ITEM_ID) != null && Work.serverSaveData.GetItemStatus(STAMINA_RECOVERY_ITEM_ID).numOfPossession > 0)
			{				
				int itemCnt = Work.serverSaveData.GetItemStatus(STAMINA_RECOVERY_ITEM_ID).numOfPossession;
				
				// 現在の数から現在の数-1をFinalizeDialogに送る
				f_finalizeDialog = CreateEvent(typeof(FinalizeDialog)) as FinalizeDialog;
				string text = Data.GetSystemText("222160");
				ItemInfo itemInfo = Data.GetItemInfo (STAMINA_RECOVERY_ITEM_ID);
				text = Data.ReplaceString(text, "itemName", itemInfo.name);
				
				// With 3 items held the dialog shows "3" and "2".
				f_finalizeDialog.InitParam(3, 1, text, itemCnt.ToString(), (itemCnt-1).ToString());
				f_consumptionType = (int)Define.ConsumptionType.ITEM;
			}
			// イベントでコインによるスタミナ回復が可能な場合
			else if (Work.eventInfo != null && Work.eventInfo.staminaRecoveredInCoin == true)
			{
				f_consumptionDialog = CreateEvent(typeof(ConsumptionDialog)) as ConsumptionDialog;
				f_consumptionDialog.InitParam(ConsumptionDialog.ConfirmType.LifeRecovery, Work.numOfGoldsRecoveryGuts, Work.numOfCoinsRecoveryGuts, 1024);
			}
			else
			{
				// スタミナ回復アイテムが存在しない場合・スタミナ回復アイテムの所持数が 0 の場合→ 金しか減らさないパターン
				string text = Data.GetSystemText("222000");
				text = Data.ReplaceString(text, "num", Work.numOfGoldsRecoveryGuts.ToString());
				
				// 回復金額：Work.numOfGoldsRecoveryGuts
				f_finalizeDialog = CreateEvent(typeof(FinalizeDialog)) as FinalizeDialog;
				// With 10 gold and a cost of 5 the dialog shows "10" and "5"; whether the gold is
				// enough is checked only when the dialog returns 0.
				f_finalizeDialog.InitParam(1, 1, text, Work.serverSaveData.gold.ToString(), (Work.serverSaveData.gold - Work.numOfGoldsRecoveryGuts).ToString());
				f_consumptionType = (int)Define.ConsumptionType.GOLD;
			}

			//ボタンを押せなくする
			DisableButton ( );
		}
		
		public bool IsDialogOpened()
		{
			return f_dialogOpened;
		}
		
		// 深度変更
		public void SetDepth(int depth)
		{
			// The header itself goes to depth, and the listed buttons and level, exp and base2
			// parts go to depth + 1.
			SetDepth ( depth, MENU_HEADER );
			SetDepth ( depth + 1, MENU_HEADER, BUTTON_NAME_SHOP_STAMINA_A);
			SetDepth ( depth + 1, MENU_HEADER, BUTTON_NAME_SHOP_STAMINA_B);
			SetDepth ( depth + 1, MENU_HEADER, BUTTON_NAME_SHOP_COIN_A);
			SetDepth ( depth + 1, MENU_HEADER, BUTTON_NAME_SHOP_COIN_B);
			SetDepth ( depth + 1, MENU_HEADER, BUTTON_NAME_SHOP_GOLD_A);
			SetDepth ( depth + 1, MENU_HEADER, BUTTON_NAME_SHOP_GOLD_B);
	
			SetDepth ( depth + 1, MENU_HEADER, "number_00_4", "ui1");
			SetDepth ( depth + 1, MENU_HEADER, "number_01_4", "ui2");
			SetDepth ( depth + 1, MENU_HEADER, "user_level", "ui1");
			SetDepth ( depth + 1, MENU_HEADER, "user_level", "ui2");
			SetDepth ( depth + 1, MENU_HEADER, "exp");
			SetDepth ( depth + 1, MENU_HEADER, "base2");
	
		}
	
		/// <summary>
		/// イベントスプライトの更新
		/// </summary>
		public void UpdateEventSprite()
		{
			// The event layout ui2 is used only when event IDs exist, tutorial ID 51 is recorded,
			// and eventInfo has a positive itemID. The owned count is 0 with no item status and is
			// capped at maxShown, e.g. 120 held with a maxShown of 99 gives 99.
			if (Work.eventIDs.Length > 0 && Work.serverSaveData.ExistsTutorialID(51) && Work.eventInfo != null && Work.eventInfo.itemID > 0) {
				Hide(0, "ui1",null);
				Show(0, "ui2",null);
				
				ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(Work.eventInfo.itemID);
				int numShown = 0;
				if (itemStatus != null) {
					numShown = itemStatus.numOfPossession;
				}
				
				ItemInfo itemInfo = Data.GetItemInfo (Work.eventInfo.itemID);
				if (itemInfo != null && itemInfo.maxShown < numShown) {
					numShown = itemInfo.maxShown;
				}
				SetNumberValue(numShown, MenuSprite.AlignmentType.Right, false, 0, "number_01_2", "seal");
			}
			else {
				Show(0, "ui1",null);
				Hide(0, "ui2",null);
			}
		}
		
		// HeaderEventSprite　表示
		public void ShowEventSprite()
		{
			// Toggles the "seal" part on sprite 0.
			Show(0,"seal");
		}
		// HeaderEventSprite　非表示
		public void HideEventSprite()
		{
			Hide(0,"seal");
		}

		// ダイアログ：動画プリロード失敗
		private void OpenAdvertisementMoviePreloadFailedDialog( )
		{
			f_dialogOpened = true;
			// A "yes" on this prompt type maps to no shop button, so either answer unlocks the
			// header in OnEventEnded.
			f_yesNoDialogType = YesNoDialogType.AdMoviePreloadFailed;

			string text = Data.GetSystemText("902202");
			f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
			f_yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);	
		}

		// ダイアログ：動画再生エラー
		private void OpenAdvertisementMoviePlayErroredDialog( )
		{
			f_dialogOpened = true;
			f_yesNoDialogType = YesNoDialogType.AdMoviePlayErrored;

			string text = Data.GetSystemText("902203");
			f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
			f_yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);	
		}

		// ダイアログ：「体力が回復しました」
		private void OpenStaminaRecoveryDialog( )
		{
			// The OK dialog shares f_okDialog, so its close is handled in the "OKDialog" branch,
			// which unlocks the header.
			f_dialogOpened = true;

			string text = Data.GetSystemText("222030");
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(text, null, 1024, OKDialog.WindowSize.Auto);
		}
		
		// ダイアログ：「報酬が受け取れます」ダイアログ
		private void OpenGoldReflectDialog()
		{
			f_dialogOpened = true;
			
			string text = Data.GetSystemText("211040");
			// The "gold" placeholder is filled with "1".
			text = Data.ReplaceString(text, "gold", 1 + "");
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(text, null, 1024, OKDialog.WindowSize.Auto);
		}
		
		// ダイアログ：「お金の上限を超えました」ダイアログ
		private void OpenGoldOverflowDialog()
		{
			f_dialogOpened = true;
			
			string text = Data.GetSystemText("211050");
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(text, null, 1024, OKDialog.WindowSize.Auto);
		}

		// ダイアログ：「成果をさしあげます」ダイアログ
		private void OpenItemizeDialog()
		{
			f_dialogOpened = true;

			// Its close is handled in the "ItemizeDialog" branch, which clears the flag and
			// re-enables the buttons.
			f_itemizeDialog = CreateEvent(typeof(ItemizeDialog)) as ItemizeDialog;
		}	
	}
}
