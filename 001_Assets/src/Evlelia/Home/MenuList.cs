/*
 * Runs a menu screen built from four prefabs. It loads them, opens a footer holding the back and
 * credit buttons, and sends each button press either to a child event (settings, login bonus,
 * profile change, dialogs, web views, itemize list) or to a phase polled each frame. While a child
 * event, phase or server request is running, buttons and the back key are disabled, and the
 * matching end, error or phase handler enables them again. Leaving always goes through
 * EndProcessing, which stores an exit code, starts the wipe-out and closes; OnLastClosed then
 * closes the footer and exits with that code for the parent task to read.
 */
using UnityEngine;
using Evlelia.Api;

namespace Evlelia
{
    public class MenuList : MenuEx
    {
        /// <summary>
        /// Exit codes stored in f_exitCode by EndProcessing; OtherMenu reads BACK and TITLE from
        /// GetExitCode and maps them onto its own codes.
        /// </summary>
        public const int EXIT_CODE_BACK                 = 0;    //!< 終了コード：
        public const int EXIT_CODE_ETC                  = 1;    //!< 終了コード：
        public const int EXIT_CODE_HELP                 = 2;    //!< 終了コード：
        public const int EXIT_CODE_HELPER_SELECT        = 3;    //!< 終了コード：
        public const int EXIT_CODE_TITLE                = 4;    //!< 終了コード：

        /// <summary>
        /// Sprite indices that follow the order of MenuNames, so MENU_BUTTON_BACK (1) is the sprite
        /// made from "MenuPrefabs/common/button_back"; OnButtonDecided compares spriteIndex against
        /// these values.
        /// </summary>
        private const int                   MENU_UI_CENTER              = 0;    //!< メニュー：UI（中央）
        private const int                   MENU_BUTTON_BACK            = 1;    //!< メニュー：ボタン（戻る）
        private const int                   MENU_BUTTON_CREDIT          = 2;    //!< メニュー：ボタン（クレジット）
        private const int                   MENU_UI_TOP                 = 3;    //!< メニュー：UI（上部）
        private const int                   MENU_NUM                    = 4;    //!< メニュー：数

        /// <summary>
        /// Prefab paths loaded in OnLoad and registered in Init; any reordering must be matched in
        /// the MENU_* indices above.
        /// </summary>
        private static readonly string[]    MenuNames                   = new string[]
        {
            "MenuPrefabs/menu/ui_menu_center",
            "MenuPrefabs/common/button_back",
            "MenuPrefabs/menu/button_credit",
            "MenuPrefabs/menu/ui_menu_top",
        };

        /// <summary>
        /// Phases dispatched from OnUpdate; the handlers treat GetPhaseTime() == 0 as the entry
        /// update of a phase and use later updates to poll.
        /// </summary>
        private const int                   PHASE_IDLE              = 0;    //!< フェーズ：待機
        private const int                   PHASE_BUSHIMO           = 1;    //!< フェーズ：武士もナビ起動
        private const int                   PHASE_CONTACT           = 2;    //!< フェーズ：お問い合わせ起動
        private const int                   PHASE_ITEMIZE           = 3;    //!< フェーズ：明細リスト起動
        
        /// <summary>
        /// Passed to Data.GetSystemText as strings built with "" + id.
        /// </summary>
        private const int                   SYSTEM_TEXT_ID_RESOUCE_DOWNLOAD     = 104000;   //!< システムテキストID：リソース再ダウンロード
        private const int                   SYSTEM_TEXT_ID_BUSHIMO_COOPERATION  = 213000;   //!< システムテキストID：武士もナビ引継完了
        private const int                   SYSTEM_TEXT_ID_BUSHIMO_REGISTRATION = 213010;   //!< システムテキストID：武士もナビ登録完了

        /// <summary>
        /// Values of isRegistered in the BushimoRegistered response: 0 leads to ConnectBushimoSend,
        /// 1 to ConnectBushimoMigration, and any other value sends nothing further.
        /// </summary>
        private const int                   BUSHIMO_RESPONSE_TYPE_SEND        = 0;    //!< 登録状態：送信
        private const int                   BUSHIMO_RESPONSE_TYPE_MIGRATION   = 1;    //!< 登録状態：引継

        //!< バックキーグループ
        private const Task.BackKeyGroup     BACK_KEY_GROUP  = Task.BackKeyGroup.A;

        private Setting                     f_setting       = null;                     //!< 設定
        private LoginBonus                  f_loginBonus    = null;                     //!< ログインボーナス
        private ProfileChange               f_profileChange = null;                     //!< プロフィール変更
        private YesNoDialog                 f_yesNoDialog   = null;                     //!< YESNOダイアログ
        private OKDialog                    f_okDialog      = null;                     //!< OKダイアログ
        private NintamaWebView              f_nintamaWebView= null;                     //!< 忍ネットビュー
        /// <summary>
        /// The name and sprite index of the last decided button; EndProcessing uses them to find
        /// the GameObject the wipe-out starts from, and -1 means no button, as set by OnBackKey.
        /// </summary>
        private string                      f_decidedButtonName = null;                 //!< 決定したボタンの名前
        private int                         f_decidedButtonIndex = -1;                  //!< 決定したボタンのインデックス
        private ItemizeDialog               f_itemizeDialog = null;                     //!< 明細リストダイアログ

    #region Evlelia.Menu
        public override void OnUpdate()
        {
            // The base update runs before the phase dispatch; PHASE_IDLE does nothing, so the menu
            // just waits for button and event callbacks.
            base.OnUpdate();
            switch (GetPhase())
            {
            case PHASE_IDLE:
                break;
            case PHASE_BUSHIMO:
                _Bushimo();
                break;
            case PHASE_CONTACT:
                _Contact();
                break;
            case PHASE_ITEMIZE:
                _Itemize();
                break;
            }
        }
        
        private void _Bushimo()
        {
            // On entry, connect and start the SDK login with the user code, game version and
            // player name; later updates wait until IsConnecting turns false.
            if (GetPhaseTime() == 0)
            {
                Work.bushimo.Connect();
                BushimoSDK.Login(Work.deviceSaveData.userCode.ToString(), Constant.GAME_VERSION, Work.serverSaveData.playerName);
            }
            else if (!Work.bushimo.IsConnecting())
            {
                if (Work.bushimo.IsLogin())
                {
                    // Only a successful login leads to the registration query; input is restored
                    // and the phase returns to idle either way.
                    ConnectBushimoRegistation();
                }
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                SetPhase(PHASE_IDLE);
            }
        }

        private void _Contact()
        {
            // When a support path is configured, the contact page opens in the browser with the
            // user code appended, e.g. userCode 12345 gives supportPath + "?player-id=12345", and
            // the phase ends in the same update.
            if (!string.IsNullOrEmpty(Network.supportPath))
            {
                string url = Network.supportPath;
                url += "?player-id=";
                url += "" + Work.deviceSaveData.userCode;

                Application.OpenURL(url);

                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                SetPhase(PHASE_IDLE);
                return;
            }


            // Reached only without a support path: the entry update opens the SDK contact app, and
            // later updates wait for the connection to finish before restoring input.
            if (GetPhaseTime() == 0)
            {
                Work.bushimo.Connect();
                BushimoSDK.OpenContactApp(Work.deviceSaveData.userCode.ToString(), Constant.GAME_VERSION, Work.serverSaveData.playerName);
            }
            else if(!Work.bushimo.IsConnecting())
            {
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                SetPhase(PHASE_IDLE);
            }
        }

        private void _Itemize()
        {
            // Nothing to wait for here, so input is restored and the phase ends on the first
            // update.
            EnableButton();
            EnableBackKey(BACK_KEY_GROUP);
            SetPhase(PHASE_IDLE);
        }

        protected override void OnReady()
        {
            // The back key stays disabled from here until OnOpened, so it cannot end the menu
            // while it is still loading or opening.
            SetBackKeyGroup(BACK_KEY_GROUP);
            DisableBackKey(BACK_KEY_GROUP);
            SetName("MenuList");
            Load();
        }

        protected override void OnLoad(int groupNo)
        {
           resourceLoader.LoadRsPrefab(MenuNames);
        }

        protected override void OnLoaded(int groupNo)
        {
            // Init must run before Open and before the footer call, because it fills f_menuSprites
            // through SetData; the footer receives the back and credit sprites from there.
            Init();
            Open();
            Work.wipe.WipeIn();
            Work.home.OpenFooter(f_menuSprites[MENU_BUTTON_BACK], f_menuSprites[MENU_BUTTON_CREDIT]);
        }

        /// <summary>
        /// Input is enabled only after the open transition finishes.
        /// </summary>
        protected override void OnOpened(int groupNo)
        {
            EnableButton();
            EnableBackKey(BACK_KEY_GROUP);
        }

        protected override void OnLastClosed()
        {
            // f_exitCode was set by EndProcessing before Close, so the parent sees the code chosen
            // there.
            Work.home.CloseFooter();
            Exit(f_exitCode);
        }

        protected override void OnEventEnded(string taskName)
        {
            // taskName is the name the finished child event set; most children only need input
            // restored.
            switch(taskName)
            {
            case "Setting":
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                break;
            case "LoginBonus":
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                break;
            case "ProfileChange":
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                break;
            case "YesNoDialog":
                // Dialog exit codes: 0 yes, 1 no, 2 back.
                switch(f_yesNoDialog.GetExitCode())
                {
                case 1: //!< いいえ
                case 2: //!< 戻る
                    EnableButton();
                    EnableBackKey(BACK_KEY_GROUP);
                    break;

                case 0: //!< はい
                    // Confirming the redownload saves assetBundleVersion as -1, raises backToTitle
                    // and resourceRedownload, fades the stream out over 0.16 s and exits with
                    // EXIT_CODE_TITLE, which OtherMenu turns into its own title exit.
                    Work.deviceSaveData.assetBundleVersion = -1;
                    Work.deviceSaveData.Save();

                    Work.backToTitle = true;
                    Work.resourceRedownload = true;

                    sound.stream.Stop(Work.soundChannel, 0.16f, SoundObject.FadeMode.OutStop);

                    EndProcessing(EXIT_CODE_TITLE);
                    break;
                }
                break;
            case "OKDialog":
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                break;
            case "NintamaWebView":
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                break;
            case "ItemizeDialog":
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                break;
            }
        }

        protected override void OnConnectEventEnded(Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            // Handles successful server responses; input stays disabled until the dialog opened
            // here ends, and its OnEventEnded case enables it again.
            switch(apiType)
            {
            case Network.ApiType.BushimoSend:
                // A successful send marks this device as linked, saves it and hides the button
                // before showing the completion text.
                Work.deviceSaveData.bushimo = true;
                Work.deviceSaveData.Save();

                Hide(MENU_UI_CENTER,"button_menu_bushimo");
                string deviceText = Data.GetSystemText("" + SYSTEM_TEXT_ID_BUSHIMO_REGISTRATION);
                OpenOKDialog(deviceText);
                break;
            case Network.ApiType.BushimoMigration:
                // The migration response replaces the local device ID and user code and syncs the
                // player data, so the saved identity switches to the linked account.
                BushimoMigration bushimoMigration = (BushimoMigration)apiBase;
                Work.deviceSaveData.bushimo = true;
                Work.deviceSaveData.deviceID = bushimoMigration.response.deviceId;
                Work.deviceSaveData.userCode = bushimoMigration.response.userCode;
                Work.deviceSaveData.Save();

                Work.serverSaveData.SyncPlayerData(bushimoMigration.response);
                Hide(MENU_UI_CENTER, "button_menu_bushimo");
                string migrationText = Data.GetSystemText("" + SYSTEM_TEXT_ID_BUSHIMO_COOPERATION);
                OpenOKDialog(migrationText);
                break;
            case Network.ApiType.BushimoRegistered:
                BushimoRegistered bushimoRegistered = (BushimoRegistered)apiBase;
                switch (bushimoRegistered.response.isRegistered)
                {
                case BUSHIMO_RESPONSE_TYPE_SEND:
                    ConnectBushimoSend();
                    break;
                case BUSHIMO_RESPONSE_TYPE_MIGRATION:
                    ConnectBushimoMigration();
                    break;
                }
                break;
            case Network.ApiType.PaymentBreakdown:
                PaymentBreakdown paymentBreakdown = (PaymentBreakdown)apiBase;
                // Stores the charge and free gold counts and clears paymentBreakDown, so the next
                // press opens the itemize dialog without a new request.
                Work.serverSaveData.numChargeGold = paymentBreakdown.response.chargeGoldCnt;
                Work.serverSaveData.numFreeGold = paymentBreakdown.response.freeGoldCnt;
                Work.paymentBreakDown = false;
                OpenItemizeDialog();
                break;
            }
        }

        protected override void OnConnectEventErrored(Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            // Only BushimoIDOverlap on send and BushimoIDNotRegistered on migration are acted on
            // here, both by leaving the menu with EXIT_CODE_BACK; a failed payment breakdown
            // restores input so the menu stays usable.
            switch(apiType)
            {
            case Network.ApiType.BushimoSend:
                BushimoSend bushimoSend = (BushimoSend)apiBase;
                Network.ErrorCode bushimoSendcode = Network.GetErrorCode(bushimoSend);
                switch (bushimoSendcode)
                {
                case Network.ErrorCode.BushimoIDOverlap:
                    EndProcessing(EXIT_CODE_BACK);
                    break;
                }
                break;
            case Network.ApiType.BushimoMigration:
                BushimoMigration bushimoMigration = (BushimoMigration)apiBase;
                Network.ErrorCode bushimoMigrationcode = Network.GetErrorCode(bushimoMigration);
                switch (bushimoMigrationcode)
                {
                case Network.ErrorCode.BushimoIDNotRegistered:
                    EndProcessing(EXIT_CODE_BACK);
                    break;
                }
                break;
            case Network.ApiType.PaymentBreakdown:
                EnableButton();
                EnableBackKey(BACK_KEY_GROUP);
                break;
            }
        }
    #endregion

        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            // Recorded before the dispatch so that any EndProcessing reached from this press can
            // start the wipe-out from this button.
            f_decidedButtonName = buttonName;
            f_decidedButtonIndex = spriteIndex;

            switch (spriteIndex)
            {
            // Back and credit are matched by sprite index alone; the center UI holds several
            // buttons, so they are told apart by name.
            case MENU_BUTTON_BACK:
                EndProcessing(EXIT_CODE_BACK);
                break;
            case MENU_BUTTON_CREDIT:
                OpenCredit();
                break;
            case MENU_UI_CENTER:
                switch(buttonName)
                {
                case "button_menu_setting":
                    OpenSetting();
                    break;
                case "button_menu_help":
                    OpenHelp();
                    break;
                case "button_menu_login":
                    OpenLoginBonus();
                    break;
                case "button_menu_profile":
                    OpenProfileChange();
                    break;
                case "button_menu_redownload":
                    OpenResourceDownLoad();
                    break;
                case "button_menu_userpolicy":
                    OpenUserpolicy();
                    break;
                case "button_menu_bushimo":
                    // Input is disabled first; it comes back when ItemizeDialog ends or when the
                    // payment breakdown request errors. The request is sent only while
                    // Work.paymentBreakDown is set.
                    DisableButton();
                    DisableBackKey(BACK_KEY_GROUP);

                    if (Work.paymentBreakDown)
                    {
                        ConnectPaymentBreakDown();
                    }
                    else
                    {
                        OpenItemizeDialog();
                    }
                    break;
                case "button_menu_contact":
                    // The contact flow runs from OnUpdate, starting on the next update in
                    // PHASE_CONTACT.
                    DisableButton();
                    DisableBackKey(BACK_KEY_GROUP);
                    SetPhase(PHASE_CONTACT);
                    break;
                }
                break;
            }
        }

        protected override void OnBackKey()
        {
            // Clearing the decided button makes EndProcessing pass a null button to the wipe-out.
            f_decidedButtonName = null;
            f_decidedButtonIndex = -1;
            sound.effect.PlayOneShot(Constant.SE_CANCEL);
            EndProcessing(EXIT_CODE_BACK);
        }

        private void Init()
        {
            // Registers the four prefabs as menu sprites, gives the top UI its depth and top
            // correction, and makes the back button play the cancel sound on decide.
            SetData(MenuNames, 0, true, true, true);
            SetDepth(256, MENU_UI_TOP, null, null, false);
            SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_UI_TOP);
            SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, 1); //!< 戻るボタンの決定時の音を変更
            Show(MENU_UI_CENTER, "button_menu_redownload");
        }

        private void EndProcessing(int exitCode)
        {
            // Storing the code here lets OnLastClosed pass it to Exit once closing completes;
            // disabling input first keeps a second press from starting another close.
            f_exitCode = exitCode;
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
            GameObject button = null;
            // A decided button is looked up as the "button" part with the recorded name in its
            // sprite, e.g. index 1 with the back button's name; otherwise null goes to WipeOut.
            if (f_decidedButtonIndex > -1)
            {
                button = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
            }
            Work.wipe.WipeOut(button);
            Close();
        }
        
        private void OpenSetting()
        {
            // Each Open* method creates the child event and then disables input; OnEventEnded
            // enables it again when that event ends.
            f_setting = CreateEvent(typeof(Setting)) as Setting;
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }
        
        private void OpenLoginBonus()
        {
            f_loginBonus = CreateEvent(typeof(LoginBonus)) as LoginBonus;
            f_loginBonus.InitParam(1);

            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }
        
        private void OpenProfileChange()
        {
            f_profileChange = CreateEvent(typeof(ProfileChange)) as ProfileChange;
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }
        
        private void OpenResourceDownLoad()
        {
            // The dialog result is read in OnEventEnded under "YesNoDialog" through f_yesNoDialog.
            f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;

            string text = Data.GetSystemText("" + SYSTEM_TEXT_ID_RESOUCE_DOWNLOAD);
            f_yesNoDialog.InitParam(text, "icon_index_smartphone", 1024, YesNoDialog.WindowSize.Auto);
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }

        private void OpenOKDialog(string text)
        {
            f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
            f_okDialog.InitParam(text, null, 1024, OKDialog.WindowSize.Auto);
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }

        private void OpenHelp()
        {
            // Help, credit and user policy share f_nintamaWebView, and each call replaces the
            // previous reference.
            f_nintamaWebView = CreateEvent(typeof(NintamaWebView)) as NintamaWebView;
            f_nintamaWebView.InitParam(9, 1024, -1);   //!< ヘルプページ
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }
        
        private void OpenCredit()
        {
            f_nintamaWebView = CreateEvent(typeof(NintamaWebView)) as NintamaWebView;
            f_nintamaWebView.InitParam(5, 1024, -1);   //!< クレジットページ
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }

        private void OpenUserpolicy()
        {
            f_nintamaWebView = CreateEvent(typeof(NintamaWebView)) as NintamaWebView;
            f_nintamaWebView.InitParam(1, 1024, -1);   //!< 利用規約ページ
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }

        private void OpenItemizeDialog()
        {
            f_itemizeDialog = CreateEvent(typeof(ItemizeDialog)) as ItemizeDialog;
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
        }

        private void ConnectBushimoRegistation()
        {
            // Each Connect* method disables input, fills the request with the current bushimo ID
            // and sends it; the result arrives in OnConnectEventEnded or OnConnectEventErrored
            // under the matching ApiType.
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
            BushimoRegistered bushimoRegistered = new BushimoRegistered();
            bushimoRegistered.request.bushimoId = Work.bushimo.GetBushimoID();
            ConnectEvent(bushimoRegistered);
        }

        private void ConnectBushimoMigration()
        {
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
            BushimoMigration bushimoMigration = new BushimoMigration();
            bushimoMigration.request.bushimoId = Work.bushimo.GetBushimoID();
            ConnectEvent(bushimoMigration);
        }

        private void ConnectBushimoSend()
        {
            DisableButton();
            DisableBackKey(BACK_KEY_GROUP);
            BushimoSend bushimoSend = new BushimoSend();
            bushimoSend.request.bushimoId = Work.bushimo.GetBushimoID();
            ConnectEvent(bushimoSend);
        }

        private void ConnectPaymentBreakDown()
        {
            // Input is not disabled here; the caller in OnButtonDecided has already done it.
            PaymentBreakdown paymentBreakdown = new PaymentBreakdown();
            ConnectEvent(paymentBreakdown);
        }

    }
}
