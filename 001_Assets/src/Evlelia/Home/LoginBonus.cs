/*
 * Shows the login bonus stamp card and, when opened from home, first announces the day's bonus and
 * any consecutive-login bonus in OK dialogs. InitParam stores the caller type and bonus data and
 * calls Load. OnLoaded then builds the card in Init and opens it, and OnOpened picks the flow. For
 * TYPE_OTHER the card is interactive at once. Otherwise the one-frame animation phase hides the
 * card and opens a dialog, and each dialog close in OnEventEnded either opens the
 * consecutive-login dialog or reveals the card. Init fills f_iconNameList, which LoadIconTexture
 * later uses to fill icon slots; closing runs through EndProcessing and ends in OnLastClosed.
 */
using System.Collections;
using System.Collections.Generic;

// メニュー[ログインボーナス]
namespace Evlelia
{
	public class LoginBonus : MenuEx
	{
        // ログインボーナスの呼び出し元
        public const int TYPE_HOME = 0;
        /// <summary>
        /// Only TYPE_HOME keeps the bonus data passed to InitParam, and only TYPE_OTHER makes the
        /// card usable as soon as it opens; every other type waits for the dialog sequence.
        /// </summary>
        public const int TYPE_OTHER = 1;

        // メニューUIに配置したパーツ
        private const int MENU_UI_CENTER = 0;
        /// <summary>
        /// These index MenuNames in order: 0 is the card prefab and 1 the navigator prefab.
        /// OnButtonDecided compares its spriteIndex against them.
        /// </summary>
        private const int MENU_NAVI = 1;
        private const int MENU_NUM = 2;

        // フェーズ
        private const int PHASE_IDLE = 0;
        /// <summary>
        /// The animation phase lasts a single frame: _Animation acts when the phase time is 0 and
        /// then returns to PHASE_IDLE.
        /// </summary>
        private const int PHASE_ANIMATION = 1;

        // 報酬カテゴリ
        private const int ATTACH_TYPE_NONE = 0;
        /// <summary>
        /// Values of attachType in bonus data. ATTACH_TYPE_NONE matches no case in Init or
        /// GetDialogText, so such an entry gets no reward text, no icon path and an empty dialog
        /// text.
        /// </summary>
        private const int ATTACH_TYPE_CHARACTER = 1;
        private const int ATTACH_TYPE_ITEM = 2;
        private const int ATTACH_TYPE_COIN = 3;
        private const int ATTACH_TYPE_GOLD = 4;
        private const int ATTACH_TYPE_STAMINA = 5;

        /// <summary>
        /// Selects the text ID in GetDialogText; any value other than DIALOG_TYPE_LOGIN selects the
        /// consecutive-login text.
        /// </summary>
        private const int DIALOG_TYPE_LOGIN = 0;
        private const int DIALOG_TYPE_CONTINUE_LOGIN = 1;

        // [システム文言] 備考
        private const int SYSTEM_TEXT_ID_DETAIL = 212000;
        // [システム文言] 猫の吹き出し
        private const int SYSTEM_TEXT_ID_SERIF = 212010;

        // [システム文言] ログインボーナスのダイアログ コイン
        private const int SYSTEM_TEXT_ID_LOGIN_DIALOG_COIN = 212020;
        // [システム文言] ログインボーナスのダイアログ ゴールド
        private const int SYSTEM_TEXT_ID_LOGIN_DIALOG_GOLD = 212030;
        // [システム文言] ログインボーナスのダイアログ キャラ
        private const int SYSTEM_TEXT_ID_LOGIN_DIALOG_CHARA = 212040;
        // [システム文言] ログインボーナスのダイアログ アイテム
        private const int SYSTEM_TEXT_ID_LOGIN_DIALOG_ITEM = 212050;
        // [システム文言] ログインボーナスのダイアログ スタミナ
        private const int SYSTEM_TEXT_ID_LOGIN_DIALOG_STAMINA = 212060;

        // [システム文言] 連続ログインボーナスのダイアログ コイン 
        private const int SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_COIN = 212070;
        // [システム文言] 連続ログインボーナスのダイアログ ゴールド
        private const int SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_GOLD = 212080;
        // [システム文言] 連続ログインボーナスのダイアログ キャラ
        private const int SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_CHARA = 212090;
        // [システム文言] 連続ログインボーナスのダイアログ アイテム
        private const int SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_ITEM = 212100;
        // [システム文言] 連続ログインボーナスのダイアログ スタミナ
        private const int SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_STAMINA = 212110;

        // [システム文言] ◯◯コイン
        private const int SYSTEM_TEXT_ID_COIN_NUM = 101010;
        // [システム文言] ◯◯ゴールド
        private const int SYSTEM_TEXT_ID_GOLD_NUM = 101080;
        // [システム文言] ◯◯ (アイテム)
        private const int SYSTEM_TEXT_ID_ITEM_NUM = 101030;
        // [システム文言] ◯◯ (スタミナ)
        private const int SYSTEM_TEXT_ID_STAMINA_NUM = 101100;

        // バックキーグループ
        private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B;

        // テクスチャ読み込み用リスト
        private List<string> f_iconNameList = new List<string>();

        // 報酬情報
        private Evlelia.Api.LoginBonus.Bonus f_loginBonus = null;
        // 連続ログインボーナス情報
        private Evlelia.Api.LoginBonus.Bonus f_continueLoginBonus = null;

        // メニュー種類
        private int f_type = -1;

        // OKダイアログテキスト
        private string f_text = string.Empty;
        // OKダイアログ
        private OKDialog f_okDialog = null;

        // メニュー個別設定
        private static readonly string[] MenuNames = {
			"MenuPrefabs/loginbonus/popup_loginbonus",
			"MenuPrefabs/loginbonus/popup_loginbonus_navi",
		};

		//---------------------------------------
		// イベントハンドラ
		//---------------------------------------

		// 毎フレーム呼ばれる処理
 		public override void OnUpdate() {
 			base.OnUpdate();

 			// Idle does nothing each frame; after the animation phase, progress is driven by the
 			// dialog and button callbacks.
 			switch(GetPhase()) {
				case PHASE_IDLE: {
					break;
				}
				case PHASE_ANIMATION: {
					_Animation();
					break;
				}
			}
 		}

		// アニメーションフェーズの処理
		private void _Animation() {
			// Running only at phase time 0, then switching to idle, makes this happen once. The
			// bonus text is captured into f_text before f_loginBonus is cleared, because
			// OpenOKDialog reads f_text rather than the bonus.
			if (GetPhaseTime() == 0) {
				// OKダイアログテキスト取得
				f_text = GetDialogText(DIALOG_TYPE_LOGIN, f_loginBonus.attachType, f_loginBonus.attachId, f_loginBonus.attachCnt);
				// ログインボーナス情報
				f_loginBonus = null;
				// 非表示
				Hide(MENU_NAVI);
				// The card, navigator and background stay hidden while dialogs are up;
				// OnEventEnded shows them again after the last dialog closes.
				Hide(MENU_UI_CENTER);
				HideBase();
				// OKダイアログ表示
				OpenOKDialog();
				SetPhase(PHASE_IDLE);
			}
		}

 		// 準備処理
		protected override void OnReady() {
			// バックキーグループ設定
			SetBackKeyGroup(Task.BackKeyGroup.B);
			// The back key stays off until OnOpened (TYPE_OTHER) or the last dialog closes, so it
			// cannot close the menu during the dialog sequence.
			Task.DisableBackKey(Task.BackKeyGroup.B);

			// タスク名設定 ( デバッグ時 )
			SetName("LoginBonus");
		}

		// リソースロードメソッド中に呼ばれる処理
		protected override void OnLoad(int groupNo) {
			// UI
			resourceLoader.LoadRsPrefab(MenuNames, null);
		}

		// ロード完了時に呼ばれる処理
		protected override void OnLoaded(int groupNo) {
			// メニュー設定
			Init();

			// 背景表示オン
			ShowBase();

			// メニューを開く
			Open(0);
		}

		// メニュー開いた後に呼ばれる処理
		protected override void OnOpened(int groupNo) {
			// 連続ログインの場合はボタン無効
			if (f_type == TYPE_OTHER) {
				// テクスチャ読み込み
				StartCoroutine("LoadIconTexture");

				// TYPE_OTHER has no dialogs, because InitParam cleared both bonuses, so icons load
				// and input is enabled as soon as the menu opens.
				EnableButton();
				Task.EnableBackKey(Task.BackKeyGroup.B);
			} else {
				// Buttons stay disabled through the dialogs; OnEventEnded re-enables them after
				// the final OK dialog.
				DisableButton();

				// フェーズアニメーション設定
				SetPhase(PHASE_ANIMATION);
			}
		}

		// 最後のメニュー閉じた後に呼ばれる処理
		protected override void OnLastClosed() {
			// テクスチャ読み込みのコルーチンを止める
			StopCoroutine("LoadIconTexture");
			// 終了処理
			Exit();
		}

		//---------------------------------------
		// 他のメソッドから呼ばれる処理
		//---------------------------------------

		// メニュー部品のボタン押された時に呼ばれる処理
		protected override void OnButtonDecided(string buttonName, int spriteIndex) {
			// spriteIndex tells which MenuNames part was pressed. Only the card's close button is
			// handled, and presses on any other part do nothing.
			switch (spriteIndex)
			{
				case MENU_UI_CENTER:
                    switch (buttonName)
                    {
                        // EndProcessing turns off buttons and the back key before Close(0), and
                        // OnLastClosed then stops icon loading and exits.
                        case "button_close":
                            // 終了処理
                            EndProcessing();
                            break;
                    }
                    break;
			}
		}

		// バックキー押された時に呼ばれる処理
		protected override void OnBackKey() {
			// The back key plays the cancel sound itself; the close button's sound comes from
			// SetButtonSound in Init.
			sound.effect.PlayOneShot(Constant.SE_CANCEL);

            // 終了処理
            EndProcessing();
        }

		// 他のタスクの開始時に呼ばれる処理
 		protected override void OnEventBegin(string taskName) {
 			switch(taskName) {
				// OKダイアログが出た時
 				case "OKDialog": {
					// Every OKDialog that begins plays the bonus sound, so the login dialog and
					// the consecutive-login dialog both play it.
					sound.effect.PlayOneShot(Constant.SE_GET_BONUS);
 					break;
				}
			}
		}

		// 他のタスクの終了時に呼ばれる処理
 		protected override void OnEventEnded(string taskName) {
 			// Dialogs are chained. f_continueLoginBonus is cleared before the second dialog opens,
 			// so when that dialog closes the else branch reveals the card. With no consecutive
 			// bonus, the card appears right after the first dialog.
 			switch(taskName) {
				// OKダイアログが閉じた時
 				case "OKDialog": {
                    // 連続ログインイベントがある場合
                    if (f_continueLoginBonus != null) {
                        // OKダイアログテキスト取得
                        f_text = GetDialogText(DIALOG_TYPE_CONTINUE_LOGIN, f_continueLoginBonus.attachType, f_continueLoginBonus.attachId, f_continueLoginBonus.attachCnt);
                        // 情報初期化
                        f_continueLoginBonus = null;
                        // OKダイアログ表示
                        OpenOKDialog();
                    } else {
                        // テクスチャ読み込み
                        StartCoroutine("LoadIconTexture");
                        // 背景UIを表示する
                        ShowBase();
                        // ボタン有効
                        EnableButton();
                        Task.EnableBackKey(Task.BackKeyGroup.B);
                        // 表示
                        Show(MENU_UI_CENTER);
                        Show(MENU_NAVI);
                        // Init hid the close button for non-TYPE_OTHER menus, so it has to be
                        // shown explicitly here once the dialogs are done.
                        Show(MENU_UI_CENTER, "button_close");
                    }

                    break;
				}
			}
		}

		//---------------------------------------
		// メソッド
		//---------------------------------------

		// 初期設定
		private void Init() {
			// メニュー用データ設定
			SetData(MenuNames, MENU_UI_CENTER, true, true, true);

			// 深度設定 ( 背景：1024～1024, キャラ：1027～1027, メニュー: 1024～1026 )
			SetDepth(1024, -1);			// 下固定			背景メニューに対するMenuPartsの深さの下限
			// Depths rise so the background (1024) sits under the card (1025), its close button
			// and text (1026), and the navigator (1027) on top.
			SetDepth(1025, MENU_UI_CENTER);
			SetDepth(1026, MENU_UI_CENTER, "button_close");
			SetDepth(1027, MENU_NAVI);
			SetDepth(1026, MENU_UI_CENTER, "text", null, false);


			// 要らない
 			if (f_type != TYPE_OTHER) {
 				// Menus that open with the dialog sequence start without the close button;
 				// OnEventEnded shows it after the last dialog.
 				Hide(MENU_UI_CENTER, "button_close");
			}
			// 備考
			string systemText = Data.GetSystemText(SYSTEM_TEXT_ID_DETAIL.ToString());
			SetText(systemText, MENU_UI_CENTER, "text_comment");
			Hide(MENU_UI_CENTER, "text_comment");
			// 猫の吹き出し
			systemText = Data.GetSystemText(SYSTEM_TEXT_ID_SERIF.ToString());
			SetText(systemText, MENU_NAVI, "text_1");
			// The speech text is placed one above the navigator's own depth so it draws over the
			// navigator.
			SetDepth(GetDepth(MENU_NAVI) + 1, MENU_NAVI, "text_1", null, false);

            // 現在の日にち
            int currentDay = Work.loginCurrentDay;
            // ログインボーナスリスト
            for (int i = 0; i < Work.loginBonusList.Count; i++)
            {
                // Slots are numbered from 1, so entry i fills stamp_(i+1)day and
                // text_reward_(i+1). Each icon and stamp starts hidden.
                int j = i + 1;
                Hide(MENU_UI_CENTER, "textures_item_icon_" + j);
                Hide(MENU_UI_CENTER, "stamp_" + j + "day");

                // スタンプづけ
                if (currentDay >= j) {
                    // A stamp shows for every day up to the current one. With loginCurrentDay 3,
                    // stamps 1 to 3 appear and later days stay hidden.
                    Show(MENU_UI_CENTER, "stamp_" + j + "day");
                }

                // カウント
                int cnt = Work.loginBonusList[i].attachCnt;
                string systemText2 = string.Empty;
                // 付与カテゴリで分岐
                switch (Work.loginBonusList[i].attachType) {
                    // キャラクター
                    case ATTACH_TYPE_CHARACTER:
                        CharacterInfo charaInfo = Data.GetCharacterInfo(Work.loginBonusList[i].attachId);
                        // A character with no info gets neither name text nor an icon path, so
                        // f_iconNameList gains no entry for that day.
                        if (charaInfo != null) {
                            // キャラ名表示
                            SetText(string.Empty + charaInfo.name, MENU_UI_CENTER, "text_reward_" + j);
                            // アイコンテクスチャ読み込み
                            f_iconNameList.Add(charaInfo.iconFilePath);
                        }
                        break;
                    // コイン
                    case ATTACH_TYPE_COIN:
                        systemText2 = Data.GetSystemText(SYSTEM_TEXT_ID_COIN_NUM.ToString());
                        // The count replaces the "num" placeholder; for example, attachCnt 100
                        // puts "100" where "num" was in the coin text.
                        systemText2 = Data.ReplaceString(systemText2, "num", cnt.ToString());
                        RewardIconInfo coin = Data.GetRewardIconInfo(ATTACH_TYPE_COIN);
                        SetText(systemText2.ToString(), MENU_UI_CENTER, "text_reward_" + j);
                        // Coin, gold and stamina icons come from the reward-icon info keyed by
                        // attach type, using its dailyMissionPath.
                        f_iconNameList.Add(coin.dailyMissionPath);
                        break;
                    // ゴールド
                    case ATTACH_TYPE_GOLD:
                        systemText2 = Data.GetSystemText(SYSTEM_TEXT_ID_GOLD_NUM.ToString());
                        systemText2 = Data.ReplaceString(systemText2, "num", cnt.ToString());
                        RewardIconInfo gold = Data.GetRewardIconInfo(ATTACH_TYPE_GOLD);
                        // i + 1 here is the same slot number as j in the other cases.
                        SetText(systemText2.ToString(), MENU_UI_CENTER, "text_reward_" + (i + 1));
                        f_iconNameList.Add(gold.dailyMissionPath);
                        break;
                    // アイテム
                    case ATTACH_TYPE_ITEM:
                        systemText2 = Data.GetSystemText(SYSTEM_TEXT_ID_ITEM_NUM.ToString());
                        systemText2 = Data.ReplaceString(systemText2, "num", cnt.ToString());
                        ItemInfo itemInfo = Data.GetItemInfo(Work.loginBonusList[i].attachId);
                        SetText(systemText2.ToString(), MENU_UI_CENTER, "text_reward_" + j);
                        // The item's count text is always set, but an item with no info adds no
                        // icon path.
                        if (itemInfo != null) {
                            // アイコンテクスチャ読み込み
                            f_iconNameList.Add(itemInfo.iconFilePath);
                        }
                        break;
                    // スタミナ
                    case ATTACH_TYPE_STAMINA:
                        systemText2 = Data.GetSystemText(SYSTEM_TEXT_ID_STAMINA_NUM.ToString());
                        systemText2 = Data.ReplaceString(systemText2, "num", cnt.ToString());
                        RewardIconInfo stamina = Data.GetRewardIconInfo(ATTACH_TYPE_STAMINA);
                        SetText(systemText2.ToString(), MENU_UI_CENTER, "text_reward_" + j);
                        f_iconNameList.Add(stamina.dailyMissionPath);
                        break;
                }
            }
		
			// ボタンサウンド設定
			// 決定音
			SetButtonSound("button_close", MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION1, MENU_UI_CENTER);
		}

		// メニュー終了処理
		private void EndProcessing() {
			// 背景UIを消す（見えなくするだけ）
            HideBase();
            // タッチ無効
            DisableButton();
            // バックキー無効
            Task.DisableBackKey(Task.BackKeyGroup.B);
            // このタスクを閉じる
            Close(0);
        }

        /// <summary>
		// 初期化
		/// </summary>
        /// <param name="type">Type.</param>
        public void InitParam(int type, Evlelia.Api.LoginBonus.Bonus loginBonus = null, Evlelia.Api.LoginBonus.Bonus continueLoginBonus = null) {
            // タスクの種類
            f_type = type;

            // ログインボーナスの情報
            f_loginBonus = loginBonus;

            // 連続ログインボーナスの情報
            f_continueLoginBonus = continueLoginBonus;

            // ホーム以外から開かれる場合は情報を使わない
            if (f_type != TYPE_HOME) {
                // Only the home flow shows bonus dialogs; other callers get just the card even if
                // they pass bonus data.
                f_loginBonus = null;
                f_continueLoginBonus = null;
            }

            // リソースをロードしてメニューを開く
            Load();
        }

        /// <summary>
        /// OKダイアログ表示
        /// </summary>
        private void OpenOKDialog() {
            // Buttons stay off while a dialog is open; OnEventEnded enables them after the final
            // one.
            DisableButton();

            // OKダイアログ
            f_okDialog = (OKDialog) CreateEvent(typeof(OKDialog));
            // The dialog shows whatever f_text holds, so callers set f_text before calling this.
            f_okDialog.InitParam(f_text, null, 1024, OKDialog.WindowSize.Auto);
        }

        /// <summary>
        /// OKダイアログのテキスト取得
        /// </summary>
        /// <param name="dialogType">Dialog type.</param>
        /// <param name="type">Type.</param>
        /// <param name="ID">Id.</param>
        /// <param name="cnt">Cnt.</param>
        private string GetDialogText(int dialogType, int type, int ID, int cnt) {
            // Stays empty when type matches no case, for example ATTACH_TYPE_NONE.
            string text = string.Empty;
            switch (type) {
                // キャラクター
                case ATTACH_TYPE_CHARACTER:
                    // ログイン
                    if (dialogType == DIALOG_TYPE_LOGIN) {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_LOGIN_DIALOG_CHARA.ToString());
                    // 連続ログイン
                    } else {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_CHARA.ToString());
                    }

                    // The "name" placeholder is replaced only when the character is found; "num"
                    // is replaced either way.
                    CharacterInfo charaInfo = Data.GetCharacterInfo(ID);
                    if (charaInfo != null) {
                        text = Data.ReplaceString(text, "name", charaInfo.name);
                    }

                    text = Data.ReplaceString(text, "num", cnt.ToString());
                    break;
                // コイン
                case ATTACH_TYPE_COIN:
                    // ログイン
                    if (dialogType == DIALOG_TYPE_LOGIN) {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_LOGIN_DIALOG_COIN.ToString());
                    // 連続ログイン
                    } else {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_COIN.ToString());
                    }
                    text = Data.ReplaceString(text, "num", cnt.ToString());
                    break;
                // ゴールド
                case ATTACH_TYPE_GOLD:
                    // ログイン
                    if (dialogType == DIALOG_TYPE_LOGIN) {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_LOGIN_DIALOG_GOLD.ToString());
                    // 連続ログイン
                    } else {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_GOLD.ToString());
                    }
                    text = Data.ReplaceString(text, "num", cnt.ToString());
                    break;
                // アイテム
                case ATTACH_TYPE_ITEM:
                    // ログイン
                    if (dialogType == DIALOG_TYPE_LOGIN) {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_LOGIN_DIALOG_ITEM.ToString());
                    // 連続ログイン
                    } else {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_ITEM.ToString());
                    }

                    // As with characters, "name" is filled only when item info exists, while "num"
                    // is always filled.
                    ItemInfo itemInfo = Data.GetItemInfo(ID);
                    if (itemInfo != null) {
                        text = Data.ReplaceString(text, "name", itemInfo.name);
                    }

                    text = Data.ReplaceString(text, "num", cnt.ToString());
                    break;
                // スタミナ
                case ATTACH_TYPE_STAMINA:
                    // ログイン
                    if (dialogType == DIALOG_TYPE_LOGIN) {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_LOGIN_DIALOG_STAMINA.ToString());
                    // 連続ログイン
                    } else {
                        text = Data.GetSystemText(SYSTEM_TEXT_ID_CONTINUE_LOGIN_DIALG_STAMINA.ToString());
                    }
                    text = Data.ReplaceString(text, "num", cnt.ToString());
                    break;
            }
            return text;
        }

        /// <summary>
        /// Started by name so that OnLastClosed can stop it with StopCoroutine using the same
        /// string. It is started from OnOpened for TYPE_OTHER, or after the last dialog closes
        /// otherwise.
        /// </summary>
        private IEnumerator LoadIconTexture() {
            for (int i = 0; i < f_iconNameList.Count; i++) {
                // Paths in f_iconNameList are relative to the Textures folder.
                string textureName = "Textures/" + f_iconNameList[i];
                // アイコンテクスチャ読み込み
                resourceLoader.LoadRsTexture(textureName, this);
                // 読み込み待ち
                while (!resource.ExistsRsTexture(textureName)) {
                    // Polls once per frame until the texture exists, so icons appear one after
                    // another, each waiting for the one before.
                    yield return null;
                }
                // The i-th collected path fills icon slot i+1, which is then shown.
                SetTexture(textureName, MENU_UI_CENTER, "textures_item_icon_" + (i + 1));
                Show(MENU_UI_CENTER, "textures_item_icon_" + (i + 1));
            }
        }
    }
}
