/*
 * Runs the player-name entry screen: a name popup plus a navigator speech popup over a shared
 * base. The name is typed on the on-screen keyboard, polled in OnUpdate. On decide it goes through
 * Work.bannedWord, which leads to either an error OKDialog or a YesNoDialog confirmation.
 * Confirming sends a PlayerNameRegistry request. Success copies the name into the server save data
 * and exits; an NG-word error from the server restores the screen. Every sub-dialog hides both
 * popups and the base, and OnEventEnded or the error handler shows them again.
 */
using UnityEngine;
using Evlelia.Api;
using RegulationWord = Evlelia.BannedWord;

namespace Evlelia
{
    /// <summary>
    /// 名前入力ダイアログ
    /// </summary>
    public class InputName : MenuEx
    {
        /// <summary>
        /// メニュー番号
        /// </summary>
        const int MENU_UI_POP = 0;
        /// <summary>
        /// The navigator popup is loaded as the second prefab and is always hidden and shown
        /// together with the name popup.
        /// </summary>
        const int MENU_NAVI = 1;
        const int MENU_NUM = 2;

        /// <summary>
        /// 使用フェーズ
        /// </summary>
        const int PHASE_IDLE = 0;
        const int PHASE_KEY_BOARD = 1;

		// メッセージ
		private const int SYSTEM_TEXT_ID_DIALOG_DETAIL		= 230000;		// 説明文
		private const int SYSTEM_TEXT_ID_CONFIRMATION		= 230020;		// 確認文
		/// <summary>
		/// These numeric IDs are turned into lookup keys by concatenating them with an empty
		/// string.
		/// </summary>
		private const int SYSTEM_TEXT_ERROR_NAME_OVER		= 900900;		// 文字数オーバー時のエラー文
		private const int SYSTEM_TEXT_ERROR_BANNED_WORD		= 900901;		// NGワードかどうか
		private const int SYSTEM_TEXT_ERROR_NUMBER_ONLY		= 900902;		// 数字のみかどうか
		private const int SYSTEM_TEXT_ERROR_BANNED_STRING	= 900903;		// 禁止文字列かどうか
		private const int SYSTEM_TEXT_ERROR_NAME_NONE		= 900904;		// 名前が未入力時
		private const int SYSTEM_TEXT_DEFAULT_NAME			= 230070;		// 初期名前
		private const int SYSTEM_TEXT_ID_SERIF				= 230090;		// 朧の台詞

        private OKDialog f_okDialog = null;
        private YesNoDialog f_yesNoDialog = null;

        /// <summary>
        /// Holds the current name, set by Init and then by the keyboard; both the request and the
        /// confirmation text use it.
        /// </summary>
        private string f_name = string.Empty;

        /// <summary>
        /// メニューで使用するプレハブのパス
        /// </summary>
        static readonly string[] MenuNames = new string[]
		{
			Url.MENU_PATH + "title/popup_name_input",
			Url.MENU_PATH + "profile/popup_profile_navi",
		};

        /// <summary>
        /// 更新
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            switch (GetPhase())
            {
            case PHASE_IDLE:
                break;
            case PHASE_KEY_BOARD:
                _KeyBoard();
                break;
            }
        }

        /// <summary>
        /// キーボード
        /// </summary>
        void _KeyBoard()
        {

            // Once the keyboard closes, its text replaces f_name even when empty; the decide
            // handler catches the empty case.
            if (input.keyboard.IsOpen() == false)
            {
                f_name = input.keyboard.GetText();
                SetText(f_name, MENU_UI_POP, "text_name");
                EnableButton();
                SetPhase(PHASE_IDLE);
            }
        }

        /// <summary>
        /// メニュー読み込み準備ができた
        /// </summary>
        protected override void OnReady()
        {
            SetName("InputName");
            Load(MENU_UI_POP);
        }
		
		/// <summary>
		/// ロード
		/// </summary>
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);
		}

        /// <summary>
        /// ロード完了した
        /// </summary>
        protected override void OnLoaded(int groupNo)
        {			
			Init();
			ShowBase();
            // The popup opens after Init has filled texts and depths.
            Open(MENU_UI_POP);
        }

        /// <summary>
        /// オープン完了
        /// </summary>
        protected override void OnOpened(int groupNo)
        {
            EnableButton();
        }

        /// <summary>
        /// たたみ終わったと連絡がきた
        /// </summary>
        protected override void OnLastClosed()
        {
            HideBase();
            Exit();
        }

        /// <summary>
        /// 通信完了が来た
        /// </summary>
        protected override void OnConnectEventEnded(Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            switch (apiType)
            {
            case Network.ApiType.PlayerNameRegistry:					// 名前登録
                // The save data is updated only after the server accepts the name; Exit is called
                // without closing the popup.
                Work.serverSaveData.playerName = f_name;
                Exit();
                break;
            }
        }

        /// <summary>
        /// エラー返ってきた
        /// </summary>
        protected override void OnConnectEventErrored(Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
			switch (apiType)
			{
			case Network.ApiType.PlayerNameRegistry:					// 名前登録
				Evlelia.Api.PlayerNameRegistry api = (Evlelia.Api.PlayerNameRegistry)apiBase;
				// Only the NGWord error is handled: input and all three layers come back, with the
				// helper button disabled.
				Network.ErrorCode error = Network.GetErrorCode(api);
				switch(error)
				{
				case Network.ErrorCode.NGWord:
					EnableButton();
					// ヘルプボタン非表示
					DisableButton(InputName.MENU_UI_POP, "button_helper");
					Show(MENU_UI_POP);
					Show(MENU_NAVI);
					ShowBase();
					break;
				}
                break;
			}
        }

        /// <summary>
        /// イベント終わったのを検知
        /// </summary>
        protected override void OnEventEnded(string taskName)
        {
            switch (taskName)
            {
            // After an error notice, the hidden popups and base are restored so the player can
            // edit the name.
            case "OKDialog":
                EnableButton();
                Show(MENU_UI_POP);
                Show(MENU_NAVI);
                ShowBase();
                break;

            case "YesNoDialog":
                // YES sends the registration; NO or ERROR returns to editing.
                switch (f_yesNoDialog.GetExitCode())
                {
                case YesNoDialog.EXIT_CODE_YES:
                    ConnectPlayerName();
                    break;

                case YesNoDialog.EXIT_CODE_NO:
                case YesNoDialog.EXIT_CODE_ERROR:
                    EnableButton();
                    Show(MENU_UI_POP);
                    Show(MENU_NAVI);
                    ShowBase();
                    break;
                }
                break;
            }
        }

        /// <summary>
        /// ボタンが押された
        /// </summary>
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            switch (spriteIndex)
            {
            case 0:
                switch (buttonName)
                {
                case "button_name":			// 入力
                    OpenKeyBord();
                    break;

                case "button_decided":		// 決定
                    // An empty name skips the word check and shows the "no name" error directly.
                    if (f_name.Length != 0)
                    {
                        // A false result from CheckWord leads to the confirmation; true leads to
                        // an error message chosen by GetErrorType.
                        bool isOk = Work.bannedWord.CheckWord(f_name);
                        if (isOk == false)
                        {
                            OpenYesNoDialog();
                        }
                        else
                        {
                            string errerText = string.Empty;
                            // Any error type not listed leaves the message empty, and the OK
                            // dialog still opens.
                            switch (Work.bannedWord.GetErrorType()) 
							{
							case RegulationWord.FilteringError.BannedWord: 			// NGワード
								errerText = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_BANNED_WORD);		
								break;
							case RegulationWord.FilteringError.BannedString:		// 使えない文字列
								errerText = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_BANNED_STRING);
								break;
							case RegulationWord.FilteringError.LoneNumber:			// 数字のみ
								errerText = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_NUMBER_ONLY);
								break;
							case RegulationWord.FilteringError.LengthOver:			// 文字数オーバー
								errerText = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_NAME_OVER);
								break;
							case RegulationWord.FilteringError.NullString:			// 名前がない
								errerText = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_NAME_NONE);
								break;
							}
                            OpenOKDialog(errerText);
                        }
                    }
                    else // 名前が未入力だった時
                    {
                        string errerText = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_NAME_NONE);
                        OpenOKDialog(errerText);
                    }
                    break;
                }
                break;
            }
        }		

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
//-------------------------------------------------------------

			// 処理して必要なデータを入れておいて
			SetData(MenuNames);
			// ボタンの深さ設定
			SetDepth(512);
			// The default name is both shown and used as the keyboard's starting text.
			f_name = Data.GetSystemText("" + SYSTEM_TEXT_DEFAULT_NAME);
			int depth = GetDepth(MENU_UI_POP);
			SetDepth(depth + 1, MENU_UI_POP, "button_name");
			SetDepth(depth + 1, MENU_UI_POP, "button_decided");
			// The navigator popup is placed one step above the name popup's depth.
			SetDepth(depth + 1, MENU_NAVI, null, null, true);
			// テキスト
			string text = Data.GetSystemText("" + SYSTEM_TEXT_ID_DIALOG_DETAIL);
			SetText(text, MENU_UI_POP, "text_1");
			SetText(f_name, MENU_UI_POP, "text_name");
			SetText(Data.GetSystemText("" + SYSTEM_TEXT_ID_SERIF), MENU_NAVI, "text_1");
			// ボタン
			SetButtonSound("button_name", MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION1);
			SetButtonSound("button_decided", MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION1);
		}
        /// <summary>
        /// 終了処理
        /// </summary>
        void EndProcessing()
        {
            DisableButton();

            Close(MENU_UI_POP);
        }

        /// <summary>
        /// キーボード起動
        /// </summary>
        void OpenKeyBord()
        {
            DisableButton();
            // Preloads the current name so the player edits it rather than starting blank.
            input.keyboard.Open(f_name, 10, false, false);
            SetPhase(PHASE_KEY_BOARD);
        }

        /// <summary>
        /// イベントダイアログ初期化関数
        /// </summary>
        void OpenOKDialog(string text)
        {
            // The caller's screen is hidden; OnEventEnded("OKDialog") restores it.
            DisableButton();
            Hide(MENU_UI_POP);
            Hide(MENU_NAVI);
            HideBase();

            f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
            f_okDialog.InitParam(
                text,
                null,
                1024,
                OKDialog.WindowSize.Auto
            );
        }

        /// <summary>
        /// YesNo問い合わせダイアログ初期化関数
        /// </summary>
        private void OpenYesNoDialog()
        {
            DisableButton();
            Hide(MENU_UI_POP);
            Hide(MENU_NAVI);
            HideBase();

            // The confirmation text puts f_name into the "name" placeholder; the answer returns
            // through OnEventEnded("YesNoDialog").
            f_yesNoDialog = (YesNoDialog)CreateEvent(typeof(YesNoDialog));
            f_yesNoDialog.InitParam(
                Data.ReplaceString(Data.GetSystemText("" + SYSTEM_TEXT_ID_CONFIRMATION), "name", f_name),
                null,
                1024,
                YesNoDialog.WindowSize.Auto
            );
        }

        /// <summary>
        /// Player名前補正のリクエストを送る
        /// </summary>
        void ConnectPlayerName()
        {
            DisableButton();
            // The name is sent as it stands; the result arrives in OnConnectEventEnded or
            // OnConnectEventErrored.
            Evlelia.Api.PlayerNameRegistry api = new Evlelia.Api.PlayerNameRegistry();
            api.request.name = f_name;
            ConnectEvent(api);
        }
    }
}
