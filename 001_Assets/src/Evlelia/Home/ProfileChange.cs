/*
 * Profile popup that shows the player name, user code and helper character icon, and lets the
 * player change the name. A name edit goes through the on-screen keyboard phase, a local
 * banned-word check, a yes/no confirmation and a PlayerNameRegistry request, and the new name is
 * written to serverSaveData only when that request succeeds. f_playerName holds the pending name
 * across these steps. Each dialog hides the popup, navigator and base while it is open, and the
 * dialog end or error handlers show them again and restore input with button_helper kept disabled.
 */
using UnityEngine;
using System.Collections;
using Evlelia.Api;

namespace Evlelia
{
    public class ProfileChange : MenuEx
    {
        /// <summary>
        /// Order matches MENU_POP (0) and MENU_NAVI (1).
        /// </summary>
        private static readonly string[] MenuNames = new string[]
        {
            "MenuPrefabs/profile/popup_profile",
            "MenuPrefabs/profile/popup_profile_navi",
        };

        private const int                   MENU_POP                = 0;    //!< メニュー：ポップアップ
        private const int                   MENU_NAVI               = 1;    //!< メニュー：ナビゲーター
        private const int                   MENU_NUM                = 2;    //!< メニュー：数
        /// <summary>
        /// Master ID of the helper character, resolved in OnReady and used by LoadCharacterTexture
        /// to find the icon.
        /// </summary>
        private int f_characterID = -1;

        private const int PHASE_IDLE                = 0;    //!< フェーズ：待機
        private const int PHASE_KEY_BOARD           = 1;    //!< フェーズ：キーボード表示

        private const int                   SYSTEM_TEXT_ERROR_NAME_OVER     = 900900;   //!< システムテキストID：エラー（名前長すぎ）
        private const int                   SYSTEM_TEXT_ERROR_BANNED_WORD   = 900901;   //!< システムテキストID：エラー（禁止ワード）
        private const int                   SYSTEM_TEXT_ERROR_NUMBER_ONLY   = 900902;   //!< システムテキストID：エラー（数字のみNG）
        private const int                   SYSTEM_TEXT_ERROR_BANNED_STRING = 900903;   //!< システムテキストID：エラー（禁止文字含まれる）
        private const int                   SYSTEM_TEXT_ERROR_NAME_NONE     = 900904;   //!< システムテキストID：エラー（名前なしエラー）  
        private const int                   SYSTEM_TEXT_ID_CONFIRMATION     = 213020;
        private const int                   SYSTEM_TEXT_ID_SERIF = 213030; //!< システムテキストID：台詞
 
        private OKDialog                    f_okDialog              = null;                     //!< OKダイアログ
        private YesNoDialog                 f_yesNoDialog           = null;                     //!< YesNoダイアログ
        /// <summary>
        /// Pending name: starts as the server-side name in OnReady and is replaced by the keyboard
        /// text.
        /// </summary>
        private string f_playerName = "";
        
        //!< バックキーグループ
        private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B;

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

        private void _KeyBoard()
        {
            //------------------------------- キーボード閉じたフラグ
            if (!input.keyboard.IsOpen())
            {
                // Polled each update until the keyboard closes; the text is taken even if
                // unchanged and becomes the pending name shown in the popup.
                f_playerName = input.keyboard.GetText();
                SetText(f_playerName, MENU_POP, "text_name");
                EnableButton();
                // Input comes back as in OnOpened, with button_helper left disabled.
                DisableButton(MENU_POP, "button_helper");
                EnableBackKey(BACK_KEY_GROUP);
                SetPhase(PHASE_IDLE);
            }
        }

#region Evlelia.MenuEx
        protected override void OnReady()
        {
            SetName("ProfileChange");
            SetBackKeyGroup(BACK_KEY_GROUP);
            DisableBackKey(BACK_KEY_GROUP);
            // Both values are read before Load so that Init and the texture coroutine can use
            // them.
            f_playerName = Work.serverSaveData.playerName;
            f_characterID = Work.serverSaveData.GetCharaMasterID(Work.serverSaveData.myHelperCharaID);
            Load();
        }

        protected override void OnLoad(int groupNo)
        {
            resourceLoader.LoadRsPrefab(MenuNames);
        }

        protected override void OnLoaded(int groupNo)
        {
            // Init hides "textures" until LoadCharacterTexture has set the icon, which starts
            // after Open and runs across later frames.
            Init();
            ShowBase();
            Open();
            StartCoroutine("LoadCharacterTexture");
        }

        protected override void OnOpened(int groupNo) 
        {
            EnableButton();
            EnableBackKey(BACK_KEY_GROUP);
            DisableButton(MENU_POP, "button_helper");
        }

        protected override void OnLastClosed()
        {
            Exit(f_exitCode);
        }

        protected override void OnConnectEventEnded(Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            switch(apiType)
            {
            case Network.ApiType.PlayerNameRegistry:
                // The pending name is committed only here, after the server accepted it.
                Work.serverSaveData.playerName = f_playerName;
                DisableButton();
                DisableBackKey(BACK_KEY_GROUP);
                Exit();
                break;
            }
        }

        protected override void OnConnectEventErrored(Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            switch(apiType)
            {
            //---------------------- プレイヤー名変更　エラー結果
            case Network.ApiType.PlayerNameRegistry:
                PlayerNameRegistry playerNameRegistry = (PlayerNameRegistry)apiBase;
                Network.ErrorCode nameRegiErrorCode = Network.GetErrorCode(playerNameRegistry);
                // Only an NG word error restores the popup and input here; other error codes
                // change nothing in this handler.
                switch(nameRegiErrorCode)
                {
                //---------------------- NG Word エラー
                case Network.ErrorCode.NGWord:
                    EnableButton();
                    EnableBackKey(BACK_KEY_GROUP);
                    DisableButton(MENU_POP, "button_helper");
                    Show(MENU_POP);
                    Show(MENU_NAVI);
                    ShowBase();
                    break;
                }
                break;
            }
        }

        protected override void OnEventEnded(string taskName)
        {
            switch (taskName)
            {
            case "OKDialog":
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                DisableButton(MENU_POP, "button_helper");
                Show(MENU_POP);
                Show(MENU_NAVI);
                ShowBase();
                break;
            case "YesNoDialog":
                switch (f_yesNoDialog.GetExitCode())
                {
                // Input stays disabled from OpenYesNoDialog until the request ends or errors.
                case 0: //!< はい
                    ConnectPlayerName();
                    break;
                case 1: //!< いいえ
                case 2: //!< 戻る
                    EnableButton();
                    DisableButton(MENU_POP, "button_helper");
                    EnableBackKey(BACK_KEY_GROUP);
                    // 0 and 1 are MENU_POP and MENU_NAVI.
                    Show(0);
                    Show(1);
                    ShowBase();
                    break;
                }
                break;
            }
        }
#endregion
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            switch (spriteIndex)
            {
            case MENU_POP:
                switch(buttonName)
                {
                case "button_close":
                    EndProcessing();
                    break;
                case "button_decided":
                    //---------------------- 　プレイヤー名の文字チェック
                    //---------------------- 　サーバー側にもチェックあり
                    if (f_playerName != Work.serverSaveData.playerName && f_playerName.Length != 0)
                    {
                        bool chechWord = Work.bannedWord.CheckWord(f_playerName);
                        // CheckWord returning true leads to the error branch; false goes to the
                        // confirmation, with "name" in the text replaced by the pending name.
                        if (!chechWord)
                        {
                            OpenYesNoDialog(Data.ReplaceString(Data.GetSystemText("" + SYSTEM_TEXT_ID_CONFIRMATION), "name", f_playerName));
                        }
                        else
                        {
                            string text = "";
                            // Maps the error type to a message; a type not listed leaves text as
                            // "" and the OK dialog opens with that.
                            switch (Work.bannedWord.GetErrorType())
                            {
                            case 2:     //!< 禁止ワード
                                text = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_BANNED_WORD);
                                break;
                            case 1:     //!< 禁止文字
                                text = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_BANNED_STRING);
                                break;
                            case 3:     //!< 数字のみ
                                text = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_NUMBER_ONLY);
                                break;
                            case 15:    //!< 文字数超過
                                text = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_NAME_OVER);
                                break;
                            case 8:     //!< 文字なし
                                text = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_NAME_NONE);
                                break;
                            }
                            OpenOKDialog(text);
                        }
                    }
                    else if (f_playerName.Length == 0)
                    {
                        string text = Data.GetSystemText("" + SYSTEM_TEXT_ERROR_NAME_NONE);
                        OpenOKDialog(text);
                    }
                    else
                    {
                        EndProcessing();
                    }
                    break;
                case "button_name":
                    OpenKeyBoard();
                    break;
                }
                break;
            }
        }

        protected override void OnBackKey()
        {
            // Closing by back key keeps the server name unchanged, since only a successful request
            // writes it.
            sound.effect.PlayOneShot(Constant.SE_CANCEL);
            EndProcessing();
        }

        private void Init()
        {
            SetData(MenuNames);
            // Three consecutive depths order the base, the popup and the navigator.
            SetDepth(1024, -1, null, null, false);//!< 管理画面
            SetDepth(1025, MENU_POP, null, null, true); //!< 親メニュー
            SetDepth(1026, MENU_NAVI, null, null, true); //!< 子メニュー

            //------------- テクスチャの非表示
            Hide(0, "textures");

            //------------- プレイヤー名をセット
            SetText(f_playerName, MENU_POP, "text_name");

            //------------- プレイヤーID
            SetText(Work.deviceSaveData.userCode.ToString(), MENU_POP, "text_id_me");

            SetText(Data.GetSystemText("" + SYSTEM_TEXT_ID_SERIF), MENU_NAVI, "text_1");

            SetButtonSound("button_close", MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL); //!< ×ボタンの決定時の音を変更
        }

        private void EndProcessing()
        {
            // No exit code is set here, so OnLastClosed exits with whatever f_exitCode already
            // holds.
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
            HideBase();
            Close();
        }

        private void OpenOKDialog(string text)
        {
            // The popup, navigator and base are hidden before the dialog is created; OnEventEnded
            // under "OKDialog" shows them again.
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
            Hide(MENU_POP);
            Hide(MENU_NAVI);
            HideBase();
            f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
            f_okDialog.InitParam(text, null, 1024, OKDialog.WindowSize.Auto);
        }

        //---------------------- YesNoDialog作成
        private void OpenYesNoDialog(string text)
        {
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
            Hide(MENU_POP);
            Hide(MENU_NAVI);
            HideBase();
            // Read back in OnEventEnded under "YesNoDialog" through f_yesNoDialog.
            f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
            f_yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);
        }

        //---------------------- キーボードの表示
        private void OpenKeyBoard()
        {
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
            // Input stays disabled until _KeyBoard sees the keyboard closed.
            input.keyboard.Open(f_playerName, 10, false, false);
            SetPhase(PHASE_KEY_BOARD);
        }

        //---------------------- プレイヤー名変更
        private void ConnectPlayerName()
        {
            // Sends the pending name; success and error arrive in OnConnectEventEnded and
            // OnConnectEventErrored.
            PlayerNameRegistry playerNameRegistry = new PlayerNameRegistry();
            playerNameRegistry.request.name = f_playerName;
            ConnectEvent(playerNameRegistry);
        }

        private IEnumerator LoadCharacterTexture()
        {
            var charaInfo = Data.GetCharacterInfo(f_characterID);
            // Without character info no texture is loaded, but "textures" is still shown
            // afterwards.
            if (charaInfo != null)
            {
                string textureName = "Textures/" + charaInfo.iconFilePath;
                resourceLoader.LoadRsTexture(textureName, this);
                // Waits one frame at a time until the requested texture is present in the
                // resources, then assigns it to the popup.
                while (!resource.ExistsRsTexture(textureName))
                {
                    yield return null;
                }

                SetTexture(textureName, MENU_POP, "textures");
            }

            Show(0, "textures");
            yield break;
        }
}

}
