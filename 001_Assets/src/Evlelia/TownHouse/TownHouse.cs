using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evlelia;
using Evlelia.Api;

namespace Evlelia
{
    /// <summary>
    /// Menu task for the gacha screen. Its state lives in the fields below and changes through the
    /// overridden On* hooks and the private steps they call. Before a step opens a dialog, event or
    /// request, buttons, scrolling and back key group B are disabled, and the handler that ends
    /// that step re-enables them.
    /// </summary>
    public class TownHouse : MenuEx
    {
        /// <summary>
        /// Pairs a gacha's master data with the values the server sends for it in the GachaList
        /// response. bannerPath, when not empty, becomes a banner in SetGachaInfoInList.
        /// </summary>
        public class GetGachaInfo
        {
            public GachaInfo        gachaInfo   = null;
            /// <summary>
            /// Copied from the server's GachaList entry and handed unchanged to TownHouseDialog and
            /// TownHouseReselt.
            /// </summary>
            public int              max         = 0;
            public string           bannerPath  = string.Empty;
        }

        /// <summary>
        /// One drawn character as the result screen receives it, built by SaveGetCharacetrData. ID
        /// is the master character ID. posses is false when this draw first added the character to
        /// save data. levelCap comes from the cap table for a new character, or from its existing
        /// status otherwise.
        /// </summary>
        public class GetCharacterInfo
        {
            public int ID = 0;
            public int levelCap = 0;
            public bool posses = false;
        }

        /// <summary>
        /// One banner in the center scroll. SetGachaInfoInList orders these ascending by sortOrder,
        /// and path is loaded as a texture from under Textures/.
        /// </summary>
        public class BackGroundInfo
        {
            public int      sortOrder   = 0;
            public string   path        = string.Empty;
        }

        /// <summary>
        /// Product record whose four values are each held in a CryptString or CryptInt wrapper and
        /// read or written through that wrapper's value property. moneyType is stored as the enum's
        /// int.
        /// </summary>
        public class ProductInfo
        {
            private CryptString f_productID = new CryptString();
            private CryptString f_formattedPrice = new CryptString();
            private CryptInt f_realMoney = new CryptInt();
            private CryptInt f_moneyType = new CryptInt();

            public string productID
            {
                get { return f_productID.value; }
                set { f_productID.value = value; }
            }

            public string formattedPrice
            {
                get { return f_formattedPrice.value; }
                set { f_formattedPrice.value = value; }
            }

            public int realMoney
            {
                get { return f_realMoney.value; }
                set { f_realMoney.value = value; }
            }

            public Define.GachaMoneyType moneyType
            {
                // The stored int is cast back to GachaMoneyType, so a number outside the enum
                // comes back as that same number rather than failing.
                get { return (Define.GachaMoneyType)f_moneyType.value; }
                set { f_moneyType.value = (int)value; }
            }

            public ProductInfo()
            {
            }
        }
    
        /// <summary>
        /// Records which question the open YesNoDialog is asking. f_yesNoDialogType is set when the
        /// dialog is created, and the YesNoDialog branch of OnEventEnded reads it to route the YES
        /// and NO exit codes.
        /// </summary>
        public enum YesNoDialogType
        {
            None            = -1,

            Minor           = 0,
            ErrorPurchase   = 1,
            ErrorCoin       = 2,
            ErrorGold       = 3,
            AdMovieConfirm  = 4,
            AdMoviePreloadFailed    = 5,
            AdMoviePlayErrored      = 6,
        }
        /// <summary>
        /// Exit codes passed to EndProcessing and, through f_exitCode, to Exit when the last menu
        /// closes. The BUY and HOME names are aliases with equal values.
        /// </summary>
        public const int EXIT_CODE_SHOP_COIN    = 0;
        public const int EXIT_CODE_BUY_COIN = EXIT_CODE_SHOP_COIN;
        public const int EXIT_CODE_SHOP_GOLD    = 1;
        public const int EXIT_CODE_BUY_GOLD = EXIT_CODE_SHOP_GOLD;
        public const int EXIT_CODE_BACK         = 2;
        public const int EXIT_CODE_HOME = EXIT_CODE_BACK;

        /// <summary>
        /// Error kinds stored in f_errorType, by OpenErrorDialog and by a few handlers directly.
        /// The OKDialog branch of OnEventEnded picks the step after the dialog from this value.
        /// ERROR_NONE means no error is pending.
        /// </summary>
        private const int ERROR_NONE            = -1;
        private const int ERROR_INPUT_AGE       = 0;
        private const int ERROR_NETWORK         = 1;
        private const int ERROR_PURCHASE        = 2;
        private const int ERROR_NOT_INPUT       = 3;
        private const int ERROR_NOT_PRODUCT     = 4;
        private const int ERROR_RECEIPT_FAILED  = 5;
        private const int ERROR_GOLD_USE_SHORT = 6;
        /// <summary>
        /// PIVOT_TYPE_ONE has the value 0, the same number as MENU_UI_CENTER, and is passed in
        /// places where a menu index is expected.
        /// </summary>
        private const int PIVOT_TYPE_ONE        = 0;
        private const int PIVOT_TYPE_TOW        = 1;
        private const int PIVOT_TYPE_THERE      = 2;
        private const int PIVOT_TYPE_NUM        = 3;

        /// <summary>
        /// Indexes into MenuNames and into the loaded menu sprites. The order of the MenuNames
        /// array must stay the same as these values, and MENU_NUM is the number of entries Init
        /// copies out of it.
        /// </summary>
        private const int MENU_UI_CENTER        = 0;
        private const int MENU_UI_TOP           = 1;
        private const int MENU_BUTTON_LINE_UP   = 2;
        private const int MENU_BUTTON_BACK      = 3;
        private const int MENU_UI_BOTTOM        = 4;
        private const int MENU_NUM              = 5;

        /// <summary>
        /// Phases read by OnUpdate. Idle holds the banner timer at zero, event advances it, and
        /// fade-out runs _FadeOut.
        /// </summary>
        private const int PHASE_IDLE            = 0;
        private const int PHASE_EVENT           = 1;
        private const int PHASE_FADE_OUT        = 2;

        /// <summary>
        /// The back key group this screen sets for itself. Every enable and disable call below
        /// names group B directly rather than through this constant.
        /// </summary>
        private const Task.BackKeyGroup BACK_KEY_GROUP      = Task.BackKeyGroup.B;
        /// <summary>
        /// Counted in OnUpdate calls spent in PHASE_EVENT, not in seconds. The banner advances once
        /// 500 such calls have passed.
        /// </summary>
        private const int BACK_GROUND_TIME                  = 500; // 背景画像切り替わり時間
        /// <summary>
        /// Gacha ID that is left out of the list outside the tutorial, and the only button kept
        /// enabled at tutorial 51 phase 1.
        /// </summary>
        private const int PREMIUM_ID = 21200101;
        /// <summary>
        /// System text IDs passed as strings to Data.GetSystemText to get dialog messages and the
        /// price template.
        /// </summary>
        private const int SYSTEM_TEXT_ID_ERROR_GOLD = 901900;
        private const int SYSTEM_TEXT_ID_ERROR_COIN = 902100;
        public const int SYSTEM_TEXT_ID_PURCHASE_ERROR = 220160; //未確定取引メッセージ
        public const int SYSTEM_TEXT_ID_INPUT_ERROR = 220170; //生誕入力不備メッセージ
        public const int SYSTEM_TEXT_ID_NETWORK_ERROR = 900008;
        public const int SYSTEM_TEXT_ID_FORGIVE_ME_DETAIL = 202010;
        public const int SYSTEM_TEXT_ID_ERROR_RESTORE = 902304;
        public const int SYSTEM_TEXT_ID_ERROR_STORE_CONNECT_IOS = 902306;
        public const int SYSTEM_TEXT_ID_ERROR_STORE_CONNECT_ANDROID = 902307;
        public const int SYSTEM_TEXT_ID_DAILY_PRICE_FORMAT = 202002;
        /// <summary>
        /// Handles of child event tasks, kept so OnEventEnded can read their exit codes. Each
        /// handle is replaced whenever a new event of that type is created.
        /// </summary>
        private TownHouseDialog         f_townHouseDialog   = null;     // 告知ダイアログ
        private TownHouseEffect         f_townHouseEffect   = null;     // ガチャ演出
        private TownHouseReselt         f_townHouseResult   = null;     // ガチャリザルト
        private YesNoDialog             f_yesNoDialog       = null;     // 選択ダイアログ
        private NintamaWebView          f_townHouseListUp   = null;     // 取得確率一覧
        private NintamaWebView          f_tsctaDialog       = null;     // 特定商取引法確認
        /// <summary>
        /// Characters returned by the last successful draw. Replaced by each GachaGain or daily
        /// validation response, and read by ReflectGachaResult and OpenRestoreDialog.
        /// </summary>
        private System.Collections.Generic.List<Evlelia.Api.GachaDraw.Chara>     f_gachaDrawInfoList     = new System.Collections.Generic.List<Evlelia.Api.GachaDraw.Chara>();    // ガチャサーバー結果情報リスト
        /// <summary>
        /// Gachas shown on the screen, rebuilt from scratch on each GachaList response. Entry i
        /// belongs to button i in f_gachaSpriteList, whose child is named button_gacha_i.
        /// </summary>
        private System.Collections.Generic.List<TownHouse.GetGachaInfo>         f_gachaInfoList         = new System.Collections.Generic.List<TownHouse.GetGachaInfo>();        // 現在存在する全てのガチャ情報リスト

        /// <summary>
        /// Banners built from f_gachaInfoList by SetGachaInfoInList. Entry i belongs to sprite i in
        /// f_backGroundSpriteList.
        /// </summary>
        private System.Collections.Generic.List<TownHouse.BackGroundInfo>       f_backGroundInfoList    = new System.Collections.Generic.List<TownHouse.BackGroundInfo>();      // 背景情報リスト
        /// <summary>
        /// Button sprites, created on demand and never removed. This list can therefore be longer
        /// than f_gachaInfoList, and SetGachaInfo hides the spare sprites.
        /// </summary>
        private System.Collections.Generic.List<MenuSprite>         f_gachaSpriteList           = new System.Collections.Generic.List<MenuSprite>();        // プレハブ内の「ガチャオブジェクトリスト」
        private System.Collections.Generic.List<MenuSprite>         f_backGroundSpriteList      = new System.Collections.Generic.List<MenuSprite>();        // プレハブ内の「背景オブジェクトリスト」
        /// <summary>
        /// Money type of the chosen gacha, with -1 meaning none. It picks which balance the
        /// GachaGain response updates, and it is reset to -1 when the age input dialog is closed.
        /// </summary>
        private Define.GachaMoneyType                               f_moneyType                 = (Define.GachaMoneyType)(-1);             // 選択された通貨のタイプ
        /// <summary>
        /// Rarities handed to TownHouseEffect: every rarity for a ten-result draw, one highest
        /// rarity otherwise, or the first tutorial character's rarity during tutorial 51.
        /// </summary>
        private System.Collections.Generic.List<Define.Rarity>      f_rarytyList                = new System.Collections.Generic.List<Define.Rarity>();     // 演出に必要な「レアリティリスト」

        /// <summary>
        /// Drawn characters for the result screen, filled by SaveGetCharacetrData or by the
        /// tutorial manager at tutorial 51, and stored into Work by OpenResult.
        /// </summary>
        private System.Collections.Generic.List<TownHouse.GetCharacterInfo>     f_getCharacterInfoList  = new System.Collections.Generic.List<TownHouse.GetCharacterInfo>();    // チュートリアル用とホーム切り替え用の「ガチャ獲得キャラクター情報」

        /// <summary>
        /// Grid position read once in Init and restored when four or more gachas switch the bottom
        /// list back to scrolling.
        /// </summary>
        private Vector3                                             f_gridPosition              = new Vector3(0.0f, 0.0f, 0.0f);        // グリッド座標（ガチャリストのスクロール設定に使用）
        private TownHouse.GetGachaInfo          f_selectedGachaDrawInfo     = null; // 選択されたガチャ情報
        /// <summary>
        /// Last menu button pressed. EndProcessing uses the name and index to find the object the
        /// wipe-out starts from, and an index of -1, set by the back key, means there is no such
        /// object.
        /// </summary>
        private string                                              f_decidedButtonName         = null; // 押したボタン名
        private int                                                 f_decidedButtonIndex        = -1;      // 押したボタンのインデックス
        /// <summary>
        /// Draw count for the next request: 1 for a single draw, the dialog exit code minus 10 for
        /// a multi draw, or the result screen's count for a repeat draw.
        /// </summary>
        private int                                                 f_numPlays                  = 0;    // ガチャ回数
        /// <summary>
        /// Local copies of the balances shown in the top bar and passed to the dialogs. They are
        /// read from save data at Init, after the reward movie and after a player data resync, and
        /// written back to save data after a draw.
        /// </summary>
        private int                                                 f_numPossesCoin             = 0;    // コイン所持数
        private int                                                 f_numPossesGold             = 0;    // ゴールド所持数
        /// <summary>
        /// Counts OnUpdate calls in PHASE_EVENT. _Idle holds it at zero.
        /// </summary>
        private int                                                 f_backGroundTimeCounter     = 0;    // 背景切り替えタイム用カウンター
        /// <summary>
        /// Banner currently centered. _Event and the arrow buttons keep it within 0..Count-1 by
        /// wrapping.
        /// </summary>
        private int                                                 f_selectedBackGroundIndex   = 0;    // 選択された背景のインデックス
        /// <summary>
        /// Set in OnReady while tutorial 41 or 51 is playable. While it is set, a single draw skips
        /// the server, and it is cleared once a result opens.
        /// </summary>
        private bool                                                f_tutorialFlag              = false;// チュートリアル中か
        /// <summary>
        /// Set when a saved result exists at start. OnLoaded then skips the wipe-in and OnOpened
        /// opens that result directly.
        /// </summary>
        private bool                                                f_directResultFlag          = false;// 補填ガチャ再抽選フラグ
        /// <summary>
        /// True when four or more gachas make the bottom list scroll. Every path that re-enables
        /// the screen checks it before enabling that scroll.
        /// </summary>
        private bool                                                f_bottomScrollEnable        = false; // 下UIのスクロール許可フラグ
        /// <summary>
        /// Number of gacha button sprites made so far. SetGachaInfoInPrefab only creates the ones
        /// past this count.
        /// </summary>
        private int                                                 f_numSaveGachaSprites       = 0; // プレハブに用意されたガチャボタン数
        /// <summary>
        /// Becomes true in OnOpened. Until then SetGachaInfo leaves every button disabled.
        /// </summary>
        private bool                                                f_opened                    = false; // オープン完了

        //ガチャ
        private bool                                                f_effectEntry               = false; // ガチャ演出に行く行かないのフラグ
        /// <summary>
        /// Store task created in OnReady. Its three callbacks are the OnStoreConnect* methods
        /// below.
        /// </summary>
        private Store                                               f_store                     = null;
        /// <summary>
        /// Distinct, non-empty product IDs from the master product list, sent in the price request.
        /// </summary>
        private System.Collections.Generic.List<string>    f_productIDs                = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Read by the OKDialog end handler to choose what follows the dialog.
        /// </summary>
        private int                                                 f_errorType                 = ERROR_NONE;
        private InputAgeDialog                                      f_inputAgeDialog            = null;
        private AgeLimitDialog                                      f_ageLimitDialog            = null;
        private OKDialog                                            f_okDialog                  = null;
        private MathProblemDialog                                   f_mathProblemDialog         = null;
        private MathProblemMissDialog                               f_mathProblemMissDialog     = null;
        /// <summary>
        /// Starts true and is set false only by the age checks, which never set it back to true.
        /// One adult result therefore holds for the rest of this screen's life.
        /// </summary>
        private bool                                                f_minor                     = true;
        /// <summary>
        /// Passed to Store.DeleteReceiptData after a successful iOS daily validation.
        /// </summary>
        private string                                              f_transactionID             = null;
        /// <summary>
        /// Inventory items from the last InventoryGet, scanned by Restore for a purchase whose
        /// product is in master data.
        /// </summary>
        private System.Collections.Generic.List<Store.ItemInfo>    f_restoreItemInfoList       = null;
        /// <summary>
        /// True while the purchase being validated came from the inventory rather than a new buy.
        /// After validation it chooses between the effect and the restore dialog.
        /// </summary>
        private bool                                                f_restored                  = false;
        private bool                                                f_selectedAgeLimitButton     = false;
        /// <summary>
        /// Set when the player accepts the purchase-error retry. On success it clears f_restored,
        /// so even a replayed purchase takes the normal effect path.
        /// </summary>
        private bool                                                f_retryPurchase             = false;
        /// <summary>
        /// Set whenever a YesNoDialog is created, and read when it ends.
        /// </summary>
        private TownHouse.YesNoDialogType                           f_yesNoDialogType           = TownHouse.YesNoDialogType.None; // YesNoDialogのタイプ
        /// <summary>
        /// Reward movie event opened by the gold button. Its end refreshes gold and restores the
        /// screen.
        /// </summary>
        private MovieRewardGold                                     f_movieRewardGold           = null;

        // 必要なプレハブの定義

        private static readonly string SCROLL_NAME  = "scroll_view";

        // チュートリアル用テクスチャ（スクロールのフリックを無効にするために使用）
        private static readonly string DEPENDENCY_TUTORIAL_TEXTURES_NAME    = "DependencyPrefabs/townhouse/TownhouseMenuTextures";

        // 背景
        private static readonly string BACK_GROUND_NAME = "MenuPrefabs/townhouse/ui_contents_th_banner";

        // ガチャボタン
        private static readonly string GACHA_BUTTON_NAME = "MenuPrefabs/townhouse/button_townhouse_card";

        // 必要なプレハブを配列にまとめる （必須）
        static readonly private string[] MenuNames =
        {
            // 中央
            "MenuPrefabs/townhouse/ui_townhouse_center",
            // 上UI
            "MenuPrefabs/townhouse/ui_townhouse_top",
            // 今月配布点ボタン
            "MenuPrefabs/townhouse/button_townhouselineup",
            // 戻るボタン
            "MenuPrefabs/common/button_back",
            // 下UI
            "MenuPrefabs/townhouse/ui_townhouse_bottom",
        };
        
        /// <summary>
        /// Per-frame entry point: runs the base update, then the handler for the current phase. Any
        /// other phase value does nothing here.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            switch (GetPhase())
            {
                case PHASE_IDLE:
                    _Idle();
                    break;

                case PHASE_EVENT:
                    _Event();
                    break;
                
                case PHASE_FADE_OUT:
                    _FadeOut();
                    break;
            }
        }

        /// <summary>
        /// While idle the counter stays at zero, so auto-rotation restarts a full 500 calls after
        /// the phase returns to PHASE_EVENT, for example after an arrow press has been centred.
        /// </summary>
        private void _Idle()
        {
            // 背景切り替えタイム用カウンターリセット
            f_backGroundTimeCounter = 0;
        }

        /// <summary>
        /// Auto-rotates the banners only when there are two or more. Example with three banners:
        /// after 500 calls the index goes from 2 to 3, wraps to 0, and the center scroll is centred
        /// on banner 0.
        /// </summary>
        private void _Event()
        {
            // 複数の背景があるか
            if (1 < f_backGroundInfoList.Count)
            {
                // 背景切り替え時間管理
                f_backGroundTimeCounter++;
                
                if (BACK_GROUND_TIME <= f_backGroundTimeCounter)
                {
                    f_backGroundTimeCounter = 0;

                    // 次のインデックスに移行
                    f_selectedBackGroundIndex++;

                    // 背景の最大数を超えたか
                    if (f_backGroundInfoList.Count <= f_selectedBackGroundIndex)
                    {
                        // 最初のインデックスに再設定
                        f_selectedBackGroundIndex = 0;
                    }

                    // 上部のスクロールリストを選択状態にする
                    DisableScroll(PIVOT_TYPE_ONE, SCROLL_NAME);
                    // Scrolling stays disabled while centring. OnCenterFinished re-enables it and
                    // sets PHASE_EVENT again.
                    SetScrollCenterOnChild(f_backGroundSpriteList[f_selectedBackGroundIndex], SCROLL_NAME, PIVOT_TYPE_ONE);
                }
            }
        }
        
        /// <summary>
        /// On the first call in this phase it starts a 15-step fade-out. Later calls poll until the
        /// wipe stops playing, then open the effect and switch to idle, so the effect is opened
        /// once.
        /// </summary>
        private void _FadeOut()
        {
            if (GetPhaseTime() == 0)
            {
                Work.wipe.FadeOut(15);
            }
            else if ( !Work.wipe.IsPlaying() )
            {
                OpenEffect();
                
                SetPhase(PHASE_IDLE, false);
            }
        }

        /// <summary>
        /// Runs before loading. It sets back-key handling, reads the tutorial and saved-result
        /// state, creates the store, and starts the EventList request. That response leads to
        /// GachaList, and GachaList leads to Load.
        /// </summary>
        protected override void OnReady()
        {
            // ホームと同じバックキー管理にする
            SetBackKeyGroup(BACK_KEY_GROUP);

            // ロード完了までバックキーが効かないようにする
            Task.DisableBackKey(Task.BackKeyGroup.B);

            // チュートリアルの最中に入ってきたか
            // 41：専用ガチャを一日一回引く(チュートリアル）
            // 51：ガチャをもう一度引く
            if (Work.serverSaveData.IsPlayableTutorialID(41) || Work.serverSaveData.IsPlayableTutorialID(51))
            {
                // Tutorial IDs 41 and 51 are checked again in OnOpened to decide which tutorial
                // page to start.
                f_tutorialFlag = true;
            }

            // 補填ガチャ保存データがあるか
            if (null != Work.townHouseGachaInfo)
            {
                // A saved entry in Work.townHouseGachaInfo means a result was opened and not yet
                // closed with back or another draw.
                f_directResultFlag = true;
            }

            // The store must exist with its callbacks wired before a GachaList response calls
            // Connect or Request_PriceGet on it.
            f_store = AddTask(typeof(Store)) as Store;
            f_store.SetEvent(OnStoreConnectStarted, OnStoreConnectEnded, OnStoreConnectErrored);
            // タスク名
            SetName("TownHouse");

            Evlelia.Api.EventList eventList = new Evlelia.Api.EventList();
            // Start of the loading chain: EventList response, then GachaList, then a price fetch
            // if needed, then Load(MENU_UI_CENTER).
            ConnectEvent(eventList);
        }
    
        /// <summary>
        /// Queues the prefabs, BGM, dialog prefabs and textures. f_gachaInfoList and
        /// f_backGroundInfoList are filled by the GachaList handling before Load is called, so
        /// every button texture is queued here.
        /// </summary>
        protected override void OnLoad(int groupNo)
        {
            resourceLoader.LoadRsPrefab(DEPENDENCY_TUTORIAL_TEXTURES_NAME, this);

            // プレハブの読み込み
            resourceLoader.LoadRsPrefab(MenuNames, this);

            resourceLoader.LoadRsPrefab(GACHA_BUTTON_NAME, this);

            resourceLoader.LoadRsPrefab(BACK_GROUND_NAME, this);

            resourceLoader.LoadRsSound(Constant.BGM_GACHA, this);

            // 生誕年月入力ダイアログの必要プレハブ
            resourceLoader.LoadRsPrefab(InputAgeDialog.MenuNames, this);

            // 生誕年月制限ダイアログの必要プレハブ
            resourceLoader.LoadRsPrefab(AgeLimitDialog.MenuNames, this);

            // ガチャボタンのテクスチャ
            for (int buttonIndex = 0; buttonIndex < f_gachaInfoList.Count; buttonIndex++)
            {
                string textureName = "Textures/" + f_gachaInfoList[buttonIndex].gachaInfo.buttonPath;
                resourceLoader.LoadRsTexture(textureName, this);
            }

            // Only the first banner that has a path is preloaded. LoadBackGroundTexture loads the
            // others after the screen is built.
            for (int backGroundIndex = 0; backGroundIndex < f_backGroundInfoList.Count; backGroundIndex++)
            {
                if (!string.IsNullOrEmpty(f_backGroundInfoList[backGroundIndex].path))
                {
                    string textureName = "Textures/" + f_backGroundInfoList[backGroundIndex].path;
                    resourceLoader.LoadRsTexture(textureName, this);
                    
                    break;
                }
            }
        }
    
        /// <summary>
        /// Init runs first because it sets up the five menus and records the grid position that
        /// SetGachaInfoInPrefab and SetGachaInfo rely on.
        /// </summary>
        protected override void OnLoaded(int groupNo)
        {
            Init();

            // プレハブ内容をリストを使って初期化
            SetGachaInfoInPrefab();

            Open(MENU_UI_CENTER);
            Work.home.OpenFooter(new MenuSprite[] {
                                                               GetMenuSprite(MENU_BUTTON_BACK),
                                                               GetMenuSprite(MENU_BUTTON_LINE_UP)
                                                            });
            // With a saved result the wipe-in is skipped, and the result opens from OnOpened.
            if (false == f_directResultFlag)
            {
                Work.wipe.WipeIn( 20 );
            }
        }
   
        /**
         * MenuOpened 後に呼ばれるハンドラ
         */
        protected override void OnOpened(int groupNo)
        {
            // From here on, SetGachaInfo can leave rebuilt buttons enabled.
            f_opened = true;

            // 下スクロールを無効
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            // Everything starts disabled. Only the normal branch below re-enables it. The tutorial
            // branch leaves it disabled until tutorial 51 phase 1 enables the one tutorial button.
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);

            // ガチャボタンを無効化しておく
            for (int buttonIndex = 0; buttonIndex < f_gachaInfoList.Count; buttonIndex++)
            {
                MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                screeObject.DisableButton(GetButtonGachaNamse(buttonIndex));
            }

            // 補填状態か
            if (true == f_directResultFlag)
            {
                // Compensation path: the currency UI and navigation are hidden, and the saved
                // result opens without a new draw.
                SetPhase(PHASE_IDLE, false);
                
                Hide(MENU_UI_TOP, "button_shop_coin");
                Hide(MENU_UI_TOP, "button_shop_gold");
                Hide(MENU_UI_TOP, "coin");
                Hide(MENU_UI_TOP, "gold");
                Hide(MENU_BUTTON_BACK);
                Hide(MENU_BUTTON_LINE_UP);
                
                OpenResultSkip();
            }
            else
            {
                Work.voice.menu.Play(Voice.Menu.Hermitage);

                // チュートリアル中か
                if (f_tutorialFlag)
                {
                    // ガチャチュートリアル開始
                    if (Work.serverSaveData.IsPlayableTutorialID(41))
                    {
                        // The tutorial IDs and phase arguments are passed as they stand, and the
                        // page ends arrive in OnTutorialPageEnded.
                        SetTutorialID(41, 1, 1);
                    }
                    else if (Work.serverSaveData.IsPlayableTutorialID(51))
                    {
                        SetTutorialID(51, 0, 1);
                    }
                }
                else
                {
                    Task.EnableBackKey(Task.BackKeyGroup.B);
                    EnableButton();
                    EnableScroll();
                    
                    // 下のスクロールもを有効
                    if (f_bottomScrollEnable)
                    {
                        EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                    }

                    // ガチャボタンを有効化
                    for (int buttonIndex = 0; buttonIndex < f_gachaInfoList.Count; buttonIndex++)
                    {
                        MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                        screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                    }
                    
                    // 通常の状態でガチャのフェーズへ
                    SetPhase(PHASE_EVENT, false);
                }
            }
        }
    
        /// <summary>
        /// Stops both texture coroutines by name, which works because SetGachaInfoInPrefab started
        /// them by name. It then exits with the code EndProcessing stored.
        /// </summary>
        protected override void OnLastClosed()
        {
            Work.home.CloseFooter();
            
            StopCoroutine("LoadBackGroundTexture");
            StopCoroutine("LoadButtonTexture");
            
            Exit(f_exitCode);
        }
    
        /// <summary>
        /// The parameter named SCROLL_NAME hides the static field, and the value passed in is used.
        /// </summary>
        protected override void OnCenterStarted(string SCROLL_NAME, int spriteIndex)
        {
            // センター処理開始時
            DisableScroll(PIVOT_TYPE_ONE, SCROLL_NAME);
        }
    
        /// <summary>
        /// Runs after the centring move. Going back to PHASE_EVENT lets auto-rotation count again
        /// from zero.
        /// </summary>
        protected override void OnCenterFinished(string SCROLL_NAME, int spriteIndex)
        {
            // スクロールを有効→スクロールをしない時は有効にする必要がない
            EnableScroll(PIVOT_TYPE_ONE, SCROLL_NAME);
            SetPhase(PHASE_EVENT, false);
        }

        /// <summary>
        /// Prepares the screen as each child event begins. Only the four task names below are
        /// handled.
        /// </summary>
        protected override void OnEventBegin(string taskName)
        {
            switch (taskName)
            {
                case "TownHouseDialog":

                    // ガチャ回数をリセットしておく
                    f_numPlays = 0;
                    break;

                case "TownHouseEffect":

                    // The effect hides all screen UI and rebuilds the list and buttons from the
                    // freshly fetched GachaList. Only after that is f_effectEntry cleared.
                    Task.DisableBackKey(Task.BackKeyGroup.B);
                    
                    // オブジェクトの非表示
                    Hide(MENU_UI_TOP, "button_shop_coin");
                    Hide(MENU_UI_TOP, "button_shop_gold");
                    Hide(MENU_UI_TOP, "coin");
                    Hide(MENU_UI_TOP, "gold");
                    Hide(MENU_BUTTON_BACK);
                    Hide(MENU_BUTTON_LINE_UP);
                    Hide(MENU_UI_CENTER);
                    Hide(MENU_UI_TOP);
                    Hide(MENU_UI_BOTTOM);
                    Work.home.HideFooter();

                    // リストの再編成
                    SetGachaInfoInList();
                    // f_effectEntry is still true at this point, so SetGachaInfo disables every
                    // rebuilt button while the effect plays.
                    SetGachaInfoInPrefab();

                    for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                    {
                        MenuSprite screenObject = f_gachaSpriteList[buttonIndex];
                        screenObject.DisableButton();
                    }
                    // Cleared after the rebuild, so later GachaList or PriceGet responses rebuild
                    // the screen instead of opening the effect.
                    f_effectEntry = false;
                    break;

                case "TownHouseReselt":

                    break;
                    
                case "NintamaWebView":
                    // The web view covers the screen, and its end in OnEventEnded shows these
                    // buttons again.
                    Hide(MENU_BUTTON_BACK);
                    Hide(MENU_BUTTON_LINE_UP);
                    break;
            }
        }

        /// <summary>
        /// Routes the end of each child event by its exit code. Most cancel paths repeat the same
        /// restore: PHASE_EVENT, the back key, buttons, the bottom scroll if f_bottomScrollEnable
        /// is set, each gacha button, then the top bar and footer buttons.
        /// </summary>
        protected override void OnEventEnded(string taskName)
        {
            switch (taskName)
            {
                case "MovieRewardGold":
                    // The reward movie may have changed gold in save data, so the local count and
                    // display are refreshed before restoring the screen.
                    f_numPossesGold = Work.serverSaveData.gold;
                    SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");
                    SetPhase(PHASE_EVENT, false);
                    Task.EnableBackKey(Task.BackKeyGroup.B);
                    EnableButton();

                    // 下のスクロールも有効
                    if (f_bottomScrollEnable)
                    {
                        EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                    }

                    // ガチャボタンを有効化
                    for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                    {
                        MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                        screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                    }

                    Show(MENU_UI_TOP);
                    Show(MENU_BUTTON_BACK);
                    Show(MENU_BUTTON_LINE_UP);
                    break;

                case "InputAgeDialog":
                    // Exit code 1 closes, 0 confirms and 2 means invalid input. Any other code
                    // does nothing, leaving the screen disabled.
                    switch (f_inputAgeDialog.GetExitCode())
                    {
                        // 閉じる
                        case 1:
                            SetPhase(PHASE_EVENT, false);
                            Task.EnableBackKey(Task.BackKeyGroup.B);
                            EnableButton();

                            // 下のスクロールも有効
                            if (f_bottomScrollEnable)
                            {
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }

                            // ガチャボタンを有効化
                            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                            {
                                MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                            }

                            Show(MENU_UI_TOP);
                            Show(MENU_BUTTON_BACK);
                            Show(MENU_BUTTON_LINE_UP);
                            f_selectedAgeLimitButton = false;
                            f_selectedGachaDrawInfo = null;
                            // The selection is dropped, so the next press starts from scratch.
                            f_moneyType = (Define.GachaMoneyType)(-1);
                            break;

                        // 決定
                        case 0:
                            // Sends the chosen year and month. The PlayerBirth response stores
                            // them and redoes the minor check.
                            Evlelia.Api.PlayerBirth playerBirth = new Evlelia.Api.PlayerBirth();
                            playerBirth.request.year = f_inputAgeDialog.GetYear();
                            playerBirth.request.month = f_inputAgeDialog.GetMonth();
                            ConnectEvent(playerBirth);
                            break;

                        // 入力不備
                        case 2:
                            OpenErrorDialog(ERROR_INPUT_AGE);
                            break;
                    }
                    break;

                case "TownHouseDialog":
                    
                    // Exit codes: 0 back, 1 one draw, 3 and 4 shops, 5 not enough currency. Any
                    // other value is the draw count plus 10.
                    switch (f_townHouseDialog.GetExitCode())
                    {
                        // 戻る
                        case 0:
                            SetPhase(PHASE_EVENT, false);
                            Task.EnableBackKey(Task.BackKeyGroup.B);
                            EnableButton();

                            // 下のスクロールも有効
                            if (f_bottomScrollEnable)
                            {
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }

                            // ガチャボタンを有効化
                            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                            {
                                MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                            }

                            Show(MENU_UI_TOP);
                            Show(MENU_BUTTON_BACK);
                            Show(MENU_BUTTON_LINE_UP);
                            break;

                        // 1回引く
                        case 1:
                            // Outside the tutorial, a gold gacha is checked against save-data gold
                            // first. Example: with onePlace 300 and 250 gold, the shortage dialog
                            // opens instead of a draw.
                            if (false == f_tutorialFlag)
                            {
                                // ガチャチュートリアル中では無い場合ゴールド消費ガチャで所持ゴールドが足りているか
                                if (Define.GachaMoneyType.TYPE_GOLD == f_selectedGachaDrawInfo.gachaInfo.moneyType &&
                                    Work.serverSaveData.gold < f_selectedGachaDrawInfo.gachaInfo.onePlace)
                                {
                                    OpenErrorDialog(ERROR_GOLD_USE_SHORT);
                                }
                                else
                                {
                                    DisableButton();
                                    Task.DisableBackKey(Task.BackKeyGroup.B);

                                    f_numPlays = 1;
                                    
                                    // 課金ガチャならチェック
                                    if (IsPurchaseGacha())
                                    {
                                        // A gacha whose money type has a store product status goes
                                        // through the daily check chain. Others go straight to the
                                        // pass-code request.
                                        ConnectCheckDaily();
                                    }
                                    else
                                    {
                                        ConnectGachaPassCode();
                                    }
                                }
                            }
                            else
                            {
                                DisableButton();
                                Task.DisableBackKey(Task.BackKeyGroup.B);
                    
                                f_numPlays = 1;
                    
                                // ガチャチュートリアル中なら直接演出に行く
                                Work.serverSaveData.gold -= f_selectedGachaDrawInfo.gachaInfo.onePlace;
                                f_numPossesGold = Work.serverSaveData.gold;
                                SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");
                                OpenEffect();
                            }
                            break;

                        // コインショップ
                        case 3:
                            DisableButton();
                            Task.DisableBackKey(Task.BackKeyGroup.B);
                            // The coin and gold shop exits leave the screen through EndProcessing.
                            EndProcessing(EXIT_CODE_SHOP_COIN);
                            break;

                        // ゴールドショップ
                        case 4:
                            DisableButton();
                            Task.DisableBackKey(Task.BackKeyGroup.B);
                            EndProcessing(EXIT_CODE_SHOP_GOLD);
                            break;
                            
                        case 5:
                            // A gold shortage shows the OK error, whose end reopens this dialog. A
                            // coin shortage asks whether to go to the shop.
                            if (f_selectedGachaDrawInfo.gachaInfo.moneyType == Define.GachaMoneyType.TYPE_GOLD)
                            {
                                OpenErrorDialog(ERROR_GOLD_USE_SHORT);
                            }
                            else
                            {
                                // 不足確認ダイアログを表示する
                                OpenYesNoDialog();
                            }
                            break;

                        // Example: exit code 20 gives 10 plays, and a gold gacha with onePlace 300
                        // then needs at least 3000 gold.
                        default:

                            // 複数回ボタンが押された場合
                            f_numPlays = f_townHouseDialog.GetExitCode() - 10;

                            // ゴールド消費ガチャで所持ゴールドが足りているか
                            if (Define.GachaMoneyType.TYPE_GOLD == f_selectedGachaDrawInfo.gachaInfo.moneyType &&
                                Work.serverSaveData.gold < f_selectedGachaDrawInfo.gachaInfo.onePlace * f_numPlays)
                            {
                                OpenErrorDialog(ERROR_GOLD_USE_SHORT);
                            }
                            else
                            {
                                // ボタンとスクローラーを無効化
                                DisableButton();

                                // PressBackKeyを受け付けないようにする
                                Task.DisableBackKey(Task.BackKeyGroup.B);
                                // Multi draws always use the pass-code path, whatever the money
                                // type.
                                ConnectGachaPassCode();
                            }
                            break;
                    }
                    break;

                case "TownHouseEffect":

                    // 背景とフッターを表示
                    Work.home.ShowFooter();
                    // After the effect, the screen UI comes back and the result opens using the
                    // list reloaded in OnEventBegin.
                    Show(MENU_UI_CENTER);
                    Show(MENU_UI_TOP);
                    Show(MENU_UI_BOTTOM);

                    // リザルト画面へ
                    OpenResult();
                    
                    break;

                case "TownHouseReselt":

                    // Exit codes: 0 back, 1 draw once, 2 draw again with the result screen's
                    // count, 3 and 4 shops.
                    switch (f_townHouseResult.GetExitCode())
                    {
                        // 戻る
                        case 0:
                            
                            // リザルト情報をクリア
                            Work.townHouseCharacterInfoList = null;
                            // Clearing the saved result means the next visit will not jump to it.
                            // Shop exits 3 and 4 keep it, so coming back from the shop shows this
                            // result again.
                            Work.townHouseGachaInfo = null;
                            
                            SetPhase(PHASE_EVENT, false);
                    
                            // ガチャボタン
                            for (int buttonIndex = 0; buttonIndex < f_gachaInfoList.Count; buttonIndex++)
                            {
                                MenuSprite screenObject = f_gachaSpriteList[buttonIndex];
                                screenObject.EnableButton();
                            }
                    
                            Task.EnableBackKey(Task.BackKeyGroup.B);
                            EnableButton();
                    
                            // 下のスクロールを有効
                            if (f_bottomScrollEnable)
                            {
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }
                            break;

                        // もう一度引く
                        case 1:
                            
                            // リザルト情報をクリア
                            Work.townHouseCharacterInfoList = null;
                            Work.townHouseGachaInfo = null;
                            
                            DisableButton();
                            Task.DisableBackKey(Task.BackKeyGroup.B);

                            f_numPlays = 1;

                            // Same tutorial shortcut as the dialog: local deduction and a direct
                            // effect, with no server request.
                            if (false == f_tutorialFlag)
                            {
                                ConnectGachaPassCode();
                            }
                            else
                            {
                                // ガチャチュートリアル中なら直接演出に行く
                                Work.serverSaveData.gold -= f_selectedGachaDrawInfo.gachaInfo.onePlace;
                                f_numPossesGold = Work.serverSaveData.gold;
                                SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");
                                OpenEffect();
                            }
                            break;

                        // コインショップ
                        case 3:
                            DisableButton();
                            Task.DisableBackKey(Task.BackKeyGroup.B);
                            EndProcessing(EXIT_CODE_SHOP_COIN);
                            break;

                        // ゴールドショップ
                        case 4:
                            DisableButton();
                            Task.DisableBackKey(Task.BackKeyGroup.B);
                            EndProcessing(EXIT_CODE_SHOP_GOLD);
                            break;

                        // 複数回引く
                        case 2:
                            // リザルト情報をクリア
                            Work.townHouseCharacterInfoList = null;
                            Work.townHouseGachaInfo = null;
                            
                            // The count comes from the result screen, and the repeat uses the
                            // pass-code path.
                            f_numPlays = f_townHouseResult.GetNumOfPlay();
                            
                            DisableButton();
                            Task.DisableBackKey(Task.BackKeyGroup.B);
                            ConnectGachaPassCode();
                            break;
                    }

                    // 背景とフッターを表示
                    if (3 != f_townHouseResult.GetExitCode() &&
                        4 != f_townHouseResult.GetExitCode())
                    {
                        // Skipped for the shop exits because EndProcessing is already closing the
                        // screen.
                        Show(MENU_BUTTON_LINE_UP);
                        Show(MENU_BUTTON_BACK);
                        Show(MENU_UI_TOP, "button_shop_coin");
                        Show(MENU_UI_TOP, "button_shop_gold");
                        Show(MENU_UI_TOP, "coin");
                        Show(MENU_UI_TOP, "gold");
                    }
                    break;

                // Both events end the same way: PHASE_EVENT and the usual screen restore.
                case "AgeLimitDialog":
                case "NintamaWebView":
                    SetPhase(PHASE_EVENT, false);
                    EnableButton();
                    Task.EnableBackKey(Task.BackKeyGroup.B);
                    Show(MENU_BUTTON_BACK);
                    Show(MENU_BUTTON_LINE_UP);

                    // ガチャボタンを有効化
                    for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                    {
                        MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                        screeObject.EnableButton();
                    }

                    // 下のスクロールも有効
                    if (f_bottomScrollEnable)
                    {
                        EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                    }
                    break;

                case "YesNoDialog":
                    // Exit 0 is YES; 1 and 2 are both treated as NO.
                    switch (f_yesNoDialog.GetExitCode())
                    {
                        // YES
                        case 0:
                            switch (f_yesNoDialogType)
                            {
                                // YES on a shortage leaves for the shop matching the gacha's money
                                // type. Other money types do nothing here.
                                case YesNoDialogType.ErrorCoin:
                                case YesNoDialogType.ErrorGold:
                                    DisableButton();
                                    
                                    switch (f_selectedGachaDrawInfo.gachaInfo.moneyType)
                                    {
                                        case Define.GachaMoneyType.TYPE_GOLD :
                                            EndProcessing(EXIT_CODE_SHOP_GOLD);
                                            break;
                                            
                                        case Define.GachaMoneyType.TYPE_COIN :
                                            EndProcessing(EXIT_CODE_SHOP_COIN);
                                            break;
                                    }
                                    break;

                                case YesNoDialogType.ErrorPurchase:
                                    // YES on the purchase error retries. It clears the error,
                                    // marks the retry, and asks the store for its inventory so an
                                    // unfinished purchase can be replayed.
                                    f_errorType = ERROR_NONE;

                                    f_retryPurchase = true;
                                    RequestInventory();
                                    break;

                                // YES on the minor warning continues to the gacha dialog.
                                case YesNoDialogType.Minor:
                                    OpenDialog();
                                    break;
                            }
                            break;

                        // NO
                        case 1:
                        case 2:
                            switch (f_yesNoDialogType)
                            {
                                // NO on a shortage goes back to the gacha dialog.
                                case YesNoDialogType.ErrorCoin:
                                case YesNoDialogType.ErrorGold:
                                    OpenDialog();
                                    break;
                                                                
                                case YesNoDialogType.ErrorPurchase:
                                    Task.EnableBackKey(Task.BackKeyGroup.B);
                                    EnableButton();

                                    // 下のスクロールも有効
                                    if (f_bottomScrollEnable)
                                    {
                                        EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                    }

                                    // ガチャボタンを有効化
                                    for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                                    {
                                        MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                        screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                                    }

                                    Show(MENU_UI_TOP);
                                    Show(MENU_BUTTON_BACK);
                                    Show(MENU_BUTTON_LINE_UP);
                                    break;
                            
                                case YesNoDialogType.Minor:
                                    Task.EnableBackKey(Task.BackKeyGroup.B);
                                    EnableButton();

                                    // 下のスクロールも有効
                                    if (f_bottomScrollEnable)
                                    {
                                        EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                    }

                                    // ガチャボタンを有効化
                                    for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                                    {
                                        MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                        screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                                    }

                                    Show(MENU_UI_TOP);
                                    Show(MENU_BUTTON_BACK);
                                    Show(MENU_BUTTON_LINE_UP);
                                    break;
                            }
                            break;
                    }
                    break;

                case "OKDialog":
                    // The step after an OK dialog depends on the error kind stored when it opened.
                    // The default case covers ERROR_NONE, ERROR_PURCHASE and ERROR_NOT_PRODUCT.
                    switch (f_errorType)
                    {
                        case ERROR_INPUT_AGE:
                            f_errorType = ERROR_NONE;
                            OpenInputsAgeDialog();
                            break;

                        // After a failed receipt, only SetBackToTitle(true) is called; the screen
                        // is not restored here.
                        case ERROR_RECEIPT_FAILED:
                            // 対応待ち状態を参照するためにタイトルへ戻る
                            Network.SetBackToTitle(true);
                            break;

                        default:
                            SetPhase(PHASE_EVENT, false);
                            Task.EnableBackKey(Task.BackKeyGroup.B);
                            EnableButton();

                            // 下のスクロールを有効
                            if (f_bottomScrollEnable)
                            {
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }

                            // ガチャボタンを有効化
                            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                            {
                                MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                            }

                            Show(MENU_UI_TOP);
                            Show(MENU_BUTTON_BACK);
                            Show(MENU_BUTTON_LINE_UP);
                            break;

                        case ERROR_NOT_INPUT:
                            // An unanswered math question opens a fresh math dialog.
                            f_errorType = ERROR_NONE;
                            f_mathProblemDialog = CreateEvent(typeof(MathProblemDialog)) as MathProblemDialog;
                            break;
                        
                        case ERROR_NETWORK :
                            // ERROR_NETWORK is set by the price-fetch error before any draw. It
                            // leaves the screen with Exit directly, without the wipe-out.
                            Exit(EXIT_CODE_BACK);
                            break;

                        case ERROR_GOLD_USE_SHORT:
                            // コイン、ゴールド不足Dialogを開く
                            OpenDialog();
                            break;
                    }
                    break;

                case "MathProblemDialog":
                    // Exit codes: 0 answered, 1 wrong, 2 unanswered, 3 cancelled.
                    switch (f_mathProblemDialog.GetExitCode())
                    {
                        // 要求項目に答えられていたとき
                        case 0:
                            Evlelia.Api.CalcSave calcSave = new Evlelia.Api.CalcSave();
                            // CalcSave records the answer. Its response sets haveAnsweredQuestion
                            // and continues to the inventory check.
                            ConnectEvent(calcSave);
                            break;

                        // 間違えたとき
                        case 1:
                            f_mathProblemMissDialog = CreateEvent(typeof(MathProblemMissDialog)) as MathProblemMissDialog;
                            break;

                        // 答えられていなかったとき
                        case 2:
                            f_errorType = ERROR_NOT_INPUT;
                            f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
                            // The stored ERROR_NOT_INPUT makes this dialog's end open a fresh math
                            // dialog.
                            f_okDialog.InitParam(Data.GetSystemText(220360.ToString()), null, 1024, OKDialog.WindowSize.Auto);
                            break;

                        // キャンセルされたとき
                        case 3:
                            SetPhase(PHASE_EVENT, false);
                            Task.EnableBackKey(Task.BackKeyGroup.B);
                            EnableButton();

                            // 下のスクロールを有効
                            if (f_bottomScrollEnable)
                            {
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }

                            // ガチャボタンを有効化
                            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                            {
                                MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                            }

                            Show(MENU_UI_TOP);
                            Show(MENU_BUTTON_BACK);
                            Show(MENU_BUTTON_LINE_UP);
                            break;
                    }
                    break;

                case "MathProblemMissDialog":
                    // A wrong answer shows the miss dialog, and then a fresh math dialog.
                    f_mathProblemDialog = CreateEvent(typeof(MathProblemDialog)) as MathProblemDialog;
                    break;
            }
        }

        /// <summary>
        /// Continues the request chains when a server call succeeds. Each case casts apiBase to the
        /// type of the request that was sent.
        /// </summary>
        protected override void OnConnectEventEnded(Evlelia.Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            // 通信終了時のイベントハンドラ
            switch (apiType)
            {
                case Evlelia.Network.ApiType.GachaPassCode:
                    Evlelia.Api.GachaPassCode gachaPassCode = (Evlelia.Api.GachaPassCode)apiBase;
                    string passCode = gachaPassCode.response.passCode;
                    // The pass code from the server goes into the draw request.
                    ConnectGacha(passCode);
                    break;

                // ガチャ結果
                case Evlelia.Network.ApiType.GachaGain:
                    // The reply to the GachaGain request is read as GachaDraw.
                    Evlelia.Api.GachaDraw gachaDraw = (Evlelia.Api.GachaDraw)apiBase;

                    // APIからの返答を一時的に、保存しておく
                    f_gachaDrawInfoList = gachaDraw.response.charaIds;

                    // 持ち数ガチャ結果更新
                    int possessionTicket = 0;

                    // Only the balance of the money type spent is taken from the response. The
                    // other balances keep their local values before both coin and gold are written
                    // back.
                    switch (f_moneyType)
                    {
                        case Define.GachaMoneyType.TYPE_COIN:
                            f_numPossesCoin = gachaDraw.response.coin;
                            break;

                        case Define.GachaMoneyType.TYPE_GOLD:
                            f_numPossesGold = gachaDraw.response.gold;
                            break;

                        case Define.GachaMoneyType.TYPE_TICKET:
                            possessionTicket = gachaDraw.response.item.cnt;
                            break;
                    }

                    Work.serverSaveData.coin = f_numPossesCoin;
                    Work.serverSaveData.gold = f_numPossesGold;

                    // アイテムの場合は所持しているアイテムデータも更新する
                    if (f_moneyType == Define.GachaMoneyType.TYPE_TICKET && null != gachaDraw.response.item)
                    {
                        // The ticket count from the response is stored on the save-data item
                        // status for the response's item ID.
                        ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(gachaDraw.response.item.id);
                        itemStatus.numOfPossession = possessionTicket;
                    }
                    
                    // 「持ち数」設定
                    SetNumberValue(f_numPossesCoin, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "coin");
                    // After the displays update, the results go into save data and f_rarytyList,
                    // f_effectEntry becomes true, and the list is fetched again. That list handler
                    // then opens the effect instead of rebuilding the screen.
                    SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");

                    // 結果の反映
                    ReflectGachaResult(f_gachaDrawInfoList);

                    // ガチャ演出に進行して良い
                    f_effectEntry = true;
                    // ガチャリスト再取得
                    ConnectGachaList();

                    break;

                // プレイヤーデータの取得
                case Evlelia.Network.ApiType.PlayerDataGet:
                    // Reached after a draw error about a stale or invalid pass code or count. Save
                    // data is resynced, and the list is reloaded and rebuilt, since the error
                    // cleared f_effectEntry.
                    Evlelia.Api.PlayerDataGet playerData = (Evlelia.Api.PlayerDataGet)apiBase;
                    Work.serverSaveData.SyncPlayerData(playerData.response);
                    // 「持ち数」設定
                    f_numPossesCoin = Work.serverSaveData.coin;
                    f_numPossesGold = Work.serverSaveData.gold;
                    SetNumberValue(f_numPossesCoin, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "coin");
                    SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");
                    ConnectGachaList();
                    break;

                // ガチャ一覧取得
                case Evlelia.Network.ApiType.GachaList:
                    Evlelia.Api.GachaList gachaList = (Evlelia.Api.GachaList)apiBase;

                    // The list is rebuilt from scratch on every response.
                    f_gachaInfoList.Clear();
                    for (int index = 0; index < gachaList.response.gachas.Count; index++)
                    {
                        // 課金アイテム限定ガチャはチュートリアル中のみ処理
                        if(gachaList.response.gachas[index].gachaId == PREMIUM_ID && false == f_tutorialFlag)
                        {
                            continue;
                        }                            
                        
                        // 表示対象のガチャか
                        if(
                            Work.serverSaveData.ExistsTutorialID(61) ||
                            (null != Data.GetGachaInfo(gachaList.response.gachas[index].gachaId) &&
                             Define.GachaType.TYPE_MULTI_USE == Data.GetGachaInfo(gachaList.response.gachas[index].gachaId).type) ||
                            21000101 == gachaList.response.gachas[index].gachaId ||
                            PREMIUM_ID == gachaList.response.gachas[index].gachaId)
                       {
                            // Once tutorial 61 exists in save data, every gacha passes the test
                            // above. Before that, only multi-use gachas, 21000101 and PREMIUM_ID
                            // pass. Entries without master data are dropped here in either case.
                            if (null != Data.GetGachaInfo(gachaList.response.gachas[index].gachaId))
                            {
                                TownHouse.GetGachaInfo getGachaInfo = new TownHouse.GetGachaInfo();
                                getGachaInfo.gachaInfo = Data.GetGachaInfo(gachaList.response.gachas[index].gachaId);
                                getGachaInfo.max = gachaList.response.gachas[index].max;
                                getGachaInfo.bannerPath = gachaList.response.gachas[index].bannerPath;
                                f_gachaInfoList.Add(getGachaInfo);
                            }

                           // Debug output only; it does not change the list.
                           if (Work.serverSaveData.ExistsTutorialID(61))
                           {
                               this.DebugPrint("gachas[ " + index + " ]:TUTORIAL_ID_061");
                           }

                           if(gachaList.response.gachas[index].gachaId == 21000101)
                           {
                               this.DebugPrint("gachas[ " + index + " ] = 21000101");
                           }

                           if(gachaList.response.gachas[index].gachaId == 21100101)
                           {
                               this.DebugPrint("gachas[ " + index + " ] = 21100101");
                           }

                           if(gachaList.response.gachas[index].gachaId == 21100102)
                           {
                               this.DebugPrint("gachas[ " + index + " ] = 21100102");
                           }

                           if(gachaList.response.gachas[index].gachaId == PREMIUM_ID)
                           {
                               this.DebugPrint("gachas[ " + index + " ] = 21200101");
                           }
                        }
                    }

                    // すべてのガチャを検索し、ストアから価格を取得する必要のあるガチャが存在するかを検索する
                    bool connect = false;
                    // A price fetch is needed if any listed store-priced gacha has no product
                    // status in save data yet.
                    foreach (TownHouse.GetGachaInfo getGachaInfo in f_gachaInfoList)
                    {
                        if(Define.GachaMoneyType.TYPE_PURCHASE_1 == getGachaInfo.gachaInfo.moneyType ||
                           Define.GachaMoneyType.TYPE_PURCHASE_2 == getGachaInfo.gachaInfo.moneyType)
                        {
                            if(null == Work.serverSaveData.GetGachaProductStatus(getGachaInfo.gachaInfo.moneyType))
                            {
                                connect = true;
                                break;
                            }
                        }
                    }

                    // The store connects for a needed price fetch, or whenever the list is being
                    // rebuilt rather than heading to the effect.
                    if(connect || false == f_effectEntry)
                    {
                        f_store.Connect(Constant.STORE_PUBLIC_KEY_BRIBETOR);
                    }

                    if(connect)
                    {
                        // Product IDs come from master data, with duplicates and empty IDs left
                        // out.
                        f_productIDs.Clear();

                        List<GachaProductInfo> gachaProductInfoList = Data.GetGachaProductInfoList();
                        foreach(GachaProductInfo gachaProductInfo in gachaProductInfoList)
                        {
                            if(false == string.IsNullOrEmpty(gachaProductInfo.productID) && false == f_productIDs.Contains(gachaProductInfo.productID))
                            {
                                f_productIDs.Add(gachaProductInfo.productID);
                            }
                        }

                        if(0 < f_productIDs.Count)
                        {
                            string[] findProductIDsArray = new string[f_productIDs.Count];
                            for(int index = 0; index < f_productIDs.Count; ++index)
                            {
                                findProductIDsArray[index] = f_productIDs[index];
                            }
                            // The PriceGet callback finishes building the list or opens the
                            // effect.
                            f_store.Request_PriceGet(findProductIDsArray);
                        }
                        else
                        {
                            // 演出に行かないときはリストを作成
                            if (false == f_effectEntry)
                            {
                                // リストを作成
                                SetGachaInfoInList();

                                // 初回
                                if (0 == f_menuSprites.Count)
                                {
                                    // No menu sprites yet means the screen has not been loaded, so
                                    // Load runs OnLoad and OnLoaded. Otherwise the existing screen
                                    // is refreshed in place and re-enabled.
                                    Load(MENU_UI_CENTER);
                                }
                                else
                                {
                                    SetGachaInfoInPrefab();
                                    EnableButton();
                                    Task.EnableBackKey(Task.BackKeyGroup.B);
                                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                }
                            }
                            else
                            {
                                // A draw is done and nothing can be priced, so the effect opens.
                                OpenEffect();
                            }
                        }
                    }
                    else
                    {
                        // 演出に行かないときはリストを作成
                        if (false == f_effectEntry)
                        {
                            // リストを作成
                            SetGachaInfoInList();

                            // 初回
                            if (0 == f_menuSprites.Count)
                            {
                                Load(MENU_UI_CENTER);
                            }
                            else
                            {
                                SetGachaInfoInPrefab();
                                EnableButton();
                                Task.EnableBackKey(Task.BackKeyGroup.B);
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }
                        }
                        else
                        {
                            // A draw is done and prices are already known, so the effect opens.
                            OpenEffect();
                        }
                    }

                    break;

                case Evlelia.Network.ApiType.EventList:
                    // イベント情報取得
                    Evlelia.Api.EventList eventList = (Evlelia.Api.EventList) apiBase;
                    // Event IDs are copied into a new CryptArray of the response's size.
                    Work.eventIDs = new CryptArray<CryptInt, int>(eventList.response.eventId.Count);
                    for (int buttonIndex = 0; buttonIndex < eventList.response.eventId.Count; buttonIndex++)
                    {
                        Work.eventIDs[buttonIndex] = eventList.response.eventId[buttonIndex];
                    }

                    // ホームでイベントバナー制御したいので、ここでも保存しておく
                    if (0 < Work.eventIDs.Length)
                    {
                        Work.eventInfo = Data.GetEventInfo(Work.eventIDs[0]);
                        if (Work.eventInfo != null)
                        {
                            // The first event's end is parsed from endDay and endTime joined by a
                            // space, then converted from ticks to Unix time.
                            Work.eventEndTime = Date.GetUnixTime(System.DateTime.Parse(Work.eventInfo.endDay + " " + Work.eventInfo.endTime).Ticks);
                        }
                    }
                    else
                    {
                        Work.eventInfo = null;
                    }

                    for (int buttonIndex = 0; buttonIndex < eventList.response.openAreaId.Count; buttonIndex++)
                    {
                        // Only areas not yet in save data are added. Only for those new areas are
                        // the matching stages from openStage added, skipping stages the area
                        // already holds.
                        if (null == Work.serverSaveData.GetAreaStatus(eventList.response.openAreaId[buttonIndex]))
                        {
                            ServerSaveData.AreaStatus areaStatus = new ServerSaveData.AreaStatus();
                            areaStatus.ID = eventList.response.openAreaId[buttonIndex];
                            Work.serverSaveData.AddAreaStatus(areaStatus);

                            // エリア解放時はstageも解放する
                            for (int stageIndex = 0; stageIndex < eventList.response.openStage.Count; stageIndex++)
                            {
                                if (eventList.response.openStage[stageIndex].areaId == eventList.response.openAreaId[buttonIndex])
                                {
                                    if (null == areaStatus.GetStageStatus(eventList.response.openStage[stageIndex].stageId))
                                    {
                                        ServerSaveData.StageStatus stageStatus = new ServerSaveData.StageStatus();
                                        stageStatus.ID = eventList.response.openStage[stageIndex].stageId;
                                        areaStatus.stageStatusList.Add(stageStatus);
                                    }
                                }
                            }
                        }
                    }
                    // The chain continues to the gacha list.
                    ConnectGachaList();
                    break;

                case Evlelia.Network.ApiType.PlayerBirth:
                    // Stores the birthday and redoes the minor check.
                    Evlelia.Api.PlayerBirth playerBirth = (Evlelia.Api.PlayerBirth)apiBase;
                    Work.serverSaveData.registedBirthday = true;
                    Work.serverSaveData.birthYear = playerBirth.request.year;
                    Work.serverSaveData.birthMonth = playerBirth.request.month;
                    System.DateTime specifyBirth = Date.UnixTimeToDateTime(Work.gameTime);
                    // Example: with birth year B, a game-time year above B+20 means adult. At
                    // exactly B+20, only a birth month earlier than the current month counts as
                    // adult.
                    if ((Work.serverSaveData.birthYear + 20) < specifyBirth.Year)
                    {
                        f_minor = false;
                    }
                    else if ((Work.serverSaveData.birthYear + 20) == specifyBirth.Year && Work.serverSaveData.birthMonth < specifyBirth.Month)
                    {
                        f_minor = false;
                    }

                    if (f_selectedAgeLimitButton)
                    {
                        OpenAgeLimitDialog();
                    }
                    else if(f_minor)
                    {
                        OpenMinorDialog();
                    }
                    else
                    {
                        OpenDialog();
                    }
                    break;

                case Evlelia.Network.ApiType.GachaCheckDaily:
                    // The math question is skipped once save data says it has been answered.
                    if(Work.serverSaveData.haveAnsweredQuestion)
                    {
                        RequestInventory();
                    }
                    else
                    {
                        // 計算問題を行わせる
                        f_mathProblemDialog = CreateEvent(typeof(MathProblemDialog)) as MathProblemDialog;
                    }
                    break;

                case Evlelia.Network.ApiType.CalcSave:
                    Work.serverSaveData.haveAnsweredQuestion = true;
                    RequestInventory();
                    break;

                case Evlelia.Network.ApiType.GachaDailyPassCode:
                    // The daily pass code was granted, so the store purchase starts.
                    RequestBuy();
                    break;

                case Evlelia.Network.ApiType.GachaDailyAndroid:
                    // Validates a store receipt. On success the results are kept and the product
                    // is consumed, and the Consume callback continues the chain.
                    Evlelia.Api.GachaDailyAndroid gachaDailyAndroid = (Evlelia.Api.GachaDailyAndroid)apiBase;
                    if(gachaDailyAndroid.response.result)
                    {
                        f_gachaDrawInfoList = gachaDailyAndroid.response.charaIds;
                        // The product ID comes from the product status for the selected gacha's
                        // money type.
                        ServerSaveData.GachaProductStatus gachaProductStatus = Work.serverSaveData.GetGachaProductStatus(f_selectedGachaDrawInfo.gachaInfo.moneyType);
                        f_store.Request_Consume(gachaProductStatus.productID);
                    }
                    else
                    {
                        // A rejected receipt shows the receipt error, whose end calls
                        // SetBackToTitle.
                        OpenErrorDialog(ERROR_RECEIPT_FAILED);
                    }
                    break;

                case Evlelia.Network.ApiType.GachaDailyIOS:
                    // iOS validation completes the purchase here: the receipt data is deleted, the
                    // charge is added, and then the effect or the restore dialog opens.
                    Evlelia.Api.GachaDailyIOS gachaDailyIOS = (Evlelia.Api.GachaDailyIOS)apiBase;

                    if(gachaDailyIOS.response.result)
                    {
                        Store.DeleteReceiptData(f_transactionID);

                        ServerSaveData.GachaProductStatus gachaProductStatus = Work.serverSaveData.GetGachaProductStatus(f_selectedGachaDrawInfo.gachaInfo.moneyType);
                        Work.serverSaveData.chargedPrice += gachaProductStatus.realMoney;

                        f_gachaDrawInfoList = gachaDailyIOS.response.charaIds;

                        // A retried purchase is treated as a new one, so it goes to the effect.
                        if (f_retryPurchase)
                        {
                            f_retryPurchase = false;
                            f_restored = false;
                        }
                        
                        // A new purchase plays a voice by draw count and reaches the effect
                        // through the list reload.
                        if(false == f_restored)
                        {
                            ReflectGachaResult(f_gachaDrawInfoList);

                            if (1 == f_numPlays)
                            {
                                Work.voice.menu.Play(Voice.Menu.TapNormalLot);
                            }
                            else if (1 < f_numPlays)
                            {
                                Work.voice.menu.Play(Voice.Menu.TapSpecialLot);
                            }

                            f_effectEntry = true;
                            ConnectGachaList();
                        }
                        else
                        {
                            // A replayed purchase saves its results, and the restore dialog is
                            // shown instead of the effect.
                            ReflectGachaResult(f_gachaDrawInfoList);
                            f_restored = false;
                            OpenRestoreDialog();
                        }
                    }
                    else
                    {
                        OpenErrorDialog(ERROR_RECEIPT_FAILED);
                    }
                    break;
            }
        }

        
        /// <summary>
        /// Handles server errors by request type. Only the listed error codes act; any other code
        /// does nothing and leaves the screen disabled.
        /// </summary>
        protected override void OnConnectEventErrored(Evlelia.Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            switch (apiType)
            {
                case Network.ApiType.GachaPassCode:
                    // Clearing f_effectEntry makes any later list response rebuild the screen.
                    f_effectEntry = false;
                    Evlelia.Api.GachaPassCode gachaPassCode = (Evlelia.Api.GachaPassCode)apiBase;
                    Evlelia.Network.ErrorCode gachaPassCodeErrorCode = Network.GetErrorCode(gachaPassCode);
                    switch (gachaPassCodeErrorCode)
                    {
                        case Network.ErrorCode.SystemError:
                        case Network.ErrorCode.ParamInvalid:
                        case Network.ErrorCode.UrlNotExists:
                        case Network.ErrorCode.EncodeInvalidFormat:
                        case Network.ErrorCode.ParamSizeOver:
                        case Network.ErrorCode.Authentication:
                            // ガチャ回数オーバーなど、他のリストを引くことを許す
                            EnableButton();
                            Task.EnableBackKey(Task.BackKeyGroup.B);

                            // 下のスクロールも有効
                            if (f_bottomScrollEnable)
                            {
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }

                            // ガチャボタンを有効化
                            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                            {
                                MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                            }
                            break;
                    }
                    break;

                // ガチャ結果
                case Network.ApiType.GachaGain:
                    f_effectEntry = false;
                    Evlelia.Api.GachaDraw gachaDraw = (Evlelia.Api.GachaDraw)apiBase;
                    Evlelia.Network.ErrorCode gachaDrawErrorCode = Network.GetErrorCode(gachaDraw);
                    switch (gachaDrawErrorCode)
                    {
                        // Pass-code, expiry and count problems resync player data, whose chain
                        // reloads and rebuilds the list.
                        case Network.ErrorCode.GachaExpired:
                        case Network.ErrorCode.GachaPassCodeExpired:
                        case Network.ErrorCode.GachaPassCodeUsedAlready:
                        case Network.ErrorCode.GachaPassCodeInvalid:
                        case Network.ErrorCode.GachaDrawCountInvalid:
                            ConnectPlayerDataGet();
                            break;
                        
                        case Network.ErrorCode.SystemError:
                        case Network.ErrorCode.ParamInvalid:
                        case Network.ErrorCode.UrlNotExists:
                        case Network.ErrorCode.EncodeInvalidFormat:
                        case Network.ErrorCode.ParamSizeOver:
                        case Network.ErrorCode.Authentication:
                        // General errors and shortages just re-enable the screen so another gacha
                        // can be tried.
                        case Network.ErrorCode.GoldUseShort:
                        case Network.ErrorCode.CoinUseShort:
                            // ガチャ回数オーバーなど、他のリストを引くことを許す
                            EnableButton();
                            Task.EnableBackKey(Task.BackKeyGroup.B);

                            // 下のスクロールも有効
                            if (f_bottomScrollEnable)
                            {
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }

                            // ガチャボタンを有効化
                            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                            {
                                MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                            }
                            break;
                    }
                    break;

                // ガチャリスト取得
                case Network.ApiType.GachaList:
                    Evlelia.Api.GachaList gachaList = (Evlelia.Api.GachaList)apiBase;
                    Evlelia.Network.ErrorCode gachaListErrorCode = Network.GetErrorCode(gachaList);
                    switch (gachaListErrorCode)
                    {
                        case Network.ErrorCode.SystemError:
                        case Network.ErrorCode.ParamInvalid:
                        case Network.ErrorCode.UrlNotExists:
                        case Network.ErrorCode.EncodeInvalidFormat:
                        case Network.ErrorCode.ParamSizeOver:
                        case Network.ErrorCode.Authentication:
                            // 初回
                            if (0 == f_menuSprites.Count)
                            {
                                // Before the first load nothing is shown, so the task exits
                                // directly. After it, the screen closes through EndProcessing with
                                // the back code.
                                Exit(EXIT_CODE_BACK);
                            }
                            else
                            {
                                EndProcessing(EXIT_CODE_BACK);
                            }
                            break;
                    }
                    break;
                    
                case Network.ApiType.PlayerBirth:
                    Evlelia.Api.PlayerBirth playerBirth = (Evlelia.Api.PlayerBirth)apiBase;
                    Evlelia.Network.ErrorCode playerBirthErrorCode = Network.GetErrorCode(playerBirth);
                    switch (playerBirthErrorCode)
                    {
                        case Network.ErrorCode.SystemError:
                        case Network.ErrorCode.ParamInvalid:
                        case Network.ErrorCode.UrlNotExists:
                        case Network.ErrorCode.EncodeInvalidFormat:
                        case Network.ErrorCode.ParamSizeOver:
                        case Network.ErrorCode.Authentication:                        
                            // A failed birthday send reopens the input dialog.
                            OpenInputsAgeDialog();
                            break;
                    }
                    break;

                 case Network.ApiType.GachaCheckDaily:
                        // Every purchase-chain error below clears f_effectEntry and, for the
                        // listed codes, restores the screen for another try.
                        f_effectEntry = false;
                        Evlelia.Api.GachaCheckDaily gachaCheckDaily = (Evlelia.Api.GachaCheckDaily)apiBase;
                        Evlelia.Network.ErrorCode gachaCheckDailyErrorCode = Network.GetErrorCode(gachaCheckDaily);
                        switch(gachaCheckDailyErrorCode)
                        {
                            case Network.ErrorCode.SystemError:
                            case Network.ErrorCode.ParamInvalid:
                            case Network.ErrorCode.UrlNotExists:
                            case Network.ErrorCode.EncodeInvalidFormat:
                            case Network.ErrorCode.ParamSizeOver:
                            case Network.ErrorCode.Authentication:
                            case Network.ErrorCode.AccessCodeNotExists:
                            case Network.ErrorCode.BirthdayNotRegistered:
                            case Network.ErrorCode.ChargeLimitExceeded:
                            case Network.ErrorCode.GachaDrawCountInvalid:
                            case Network.ErrorCode.GachaIDInvalid:
                            case Network.ErrorCode.GachaLimitExceeded:
                                EnableButton();
                                Task.EnableBackKey(Task.BackKeyGroup.B);

                                // 下のスクロールも有効
                                if (f_bottomScrollEnable)
                                {
                                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                }

                                // ガチャボタンを有効化
                                for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                                {
                                    MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                    screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                                }
                                break;
                        }
                        break;

                    case Network.ApiType.GachaDailyPassCode:
                         f_effectEntry = false;
                         Evlelia.Api.GachaDailyPassCode gachaDailyPassCode = (Evlelia.Api.GachaDailyPassCode)apiBase;
                         Evlelia.Network.ErrorCode gachaDailyPassCodeErrorCode = Network.GetErrorCode(gachaDailyPassCode);
                         switch(gachaDailyPassCodeErrorCode)
                         {
                            case Network.ErrorCode.SystemError:
                            case Network.ErrorCode.ParamInvalid:
                            case Network.ErrorCode.UrlNotExists:
                            case Network.ErrorCode.EncodeInvalidFormat:
                            case Network.ErrorCode.ParamSizeOver:
                            case Network.ErrorCode.Authentication:
                            case Network.ErrorCode.AccessCodeNotExists:
                                EnableButton();
                                Task.EnableBackKey(Task.BackKeyGroup.B);

                                // 下のスクロールも有効
                                if (f_bottomScrollEnable)
                                {
                                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                }

                                // ガチャボタンを有効化
                                for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                                {
                                    MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                    screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                                }
                                break;
                        }
                        break;

                    case Network.ApiType.GachaDailyIOS:
                        f_effectEntry = false;
                        Evlelia.Api.GachaDailyIOS gachaDailyIOS = (Evlelia.Api.GachaDailyIOS)apiBase;
                        Evlelia.Network.ErrorCode gachaDailyIOSErrorCode = Network.GetErrorCode(gachaDailyIOS);
                        switch(gachaDailyIOSErrorCode)
                        {
                            case Network.ErrorCode.SystemError:
                            case Network.ErrorCode.ParamInvalid:
                            case Network.ErrorCode.UrlNotExists:
                            case Network.ErrorCode.EncodeInvalidFormat:
                            case Network.ErrorCode.ParamSizeOver:
                            case Network.ErrorCode.Authentication:
                            case Network.ErrorCode.AccessCodeNotExists:
                            case Network.ErrorCode.GachaDrawCountInvalid:
                                EnableButton();
                                Task.EnableBackKey(Task.BackKeyGroup.B);

                                // 下のスクロールも有効
                                if (f_bottomScrollEnable)
                                {
                                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                }

                                // ガチャボタンを有効化
                                for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                                {
                                    MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                    screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                                }
                                break;
                        }
                        break;

                    case Network.ApiType.GachaDailyAndroid:
                        f_effectEntry = false;
                        Evlelia.Api.GachaDailyAndroid gachaDailyAndroid = (Evlelia.Api.GachaDailyAndroid)apiBase;
                        Evlelia.Network.ErrorCode gachaDailyAndroidErrorCode = Network.GetErrorCode(gachaDailyAndroid);
                        switch(gachaDailyAndroidErrorCode)
                        {
                            case Network.ErrorCode.SystemError:                            
                            case Network.ErrorCode.ParamInvalid:
                            case Network.ErrorCode.UrlNotExists:
                            case Network.ErrorCode.EncodeInvalidFormat:
                            case Network.ErrorCode.ParamSizeOver:
                            case Network.ErrorCode.Authentication:
                            case Network.ErrorCode.AccessCodeNotExists:
                            case Network.ErrorCode.GachaDrawCountInvalid:
                                Task.EnableBackKey(Task.BackKeyGroup.B);
                                EnableButton();

                                // 下のスクロールも有効
                                if (f_bottomScrollEnable)
                                {
                                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                }

                                // ガチャボタンを有効化
                                for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
                                {
                                    MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                                    screeObject.EnableButton(GetButtonGachaNamse(buttonIndex));
                                }

                                // The Android validation error path also shows the top bar and
                                // footer buttons again.
                                Show(MENU_UI_TOP);
                                Show(MENU_BUTTON_BACK);
                                Show(MENU_BUTTON_LINE_UP);
                                break;
                        }
                        break;
            }
        }
    
        /// <summary>
        /// Advances the gacha tutorials as their pages end. Tutorial 41 ends by saving tutorial 41
        /// and starting 51.
        /// </summary>
        protected override void OnTutorialPageEnded(int tutorialID, int phaseNo)
        {
            switch (tutorialID)
            {
                case 41:
                    switch (phaseNo)
                    {
                        // 0でタップするためここでは処理はしない
                        case 1:
                            // フェーズを進行する
                            Work.tutorial.NextPhase();
                            break;

                        case 2:
                            // 「持ち数」設定
                            f_numPossesGold = Work.serverSaveData.gold;
                            // Gold is refreshed from save data at phase 2, after the tutorial draw
                            // deducted it.
                            SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");
                            Work.tutorial.NextPhase();

                            // ファンファーレ
                            sound.effect.PlayOneShot(Constant.JINGLE_PLEVELUP);
                            break;

                        // Phase 3 marks tutorial 41 done and hands over to tutorial 51.
                        case 3:
                            Work.serverSaveData.AddTutorialID(41);
                            SetTutorialID(51, 0, 1);
                            break;
                    }
                    break;

                case 51:
                    switch (phaseNo)
                    {
                        case 0:
                            Work.tutorial.NextPhase();
                            break;

                        case 1:
                            // ガチャチュートリアルで手に入れるキャラを保存する
                            f_getCharacterInfoList = Work.tutorial.GetTouwnHouseCharacterInfoList();

                            // ガチャチュートリアルで手に入るキャラのレアリティーを設定
                            f_rarytyList.Clear();
                            // The tutorial manager supplies the characters, and only the first
                            // one's rarity goes to the effect.
                            CharacterInfo characterInfo = Data.GetCharacterInfo(f_getCharacterInfoList[0].ID);
                            if (null != characterInfo)
                            {
                                f_rarytyList.Add(characterInfo.rarity);
                            }
                            // タップ誘導位置調整
                            Vector3 tapPosition;
                            tapPosition.x = 0.0f;
                            tapPosition.z = 0.0f;

                            // ガチャチュートリアル以外のガチャボタン無効化
                            for (int index = 0; index < f_gachaInfoList.Count; index++)
                            {
                                // Only the PREMIUM_ID button stays enabled, and its x position
                                // becomes the tap guide's x.
                                MenuSprite gachaButton = f_gachaSpriteList[index];
                                if (PREMIUM_ID == f_gachaInfoList[index].gachaInfo.ID)
                                {
                                    tapPosition.x = gachaButton.gameObject.transform.localPosition.x;
                                    gachaButton.EnableButton(GetButtonGachaNamse(index));
                                }
                                else
                                {
                                    gachaButton.DisableButton(GetButtonGachaNamse(index));
                                }
                            }

                            // チュートリアル用ガチャの位置
                            tapPosition.y =  GetPosition(MENU_UI_BOTTOM, SCROLL_NAME).y * -1;
                            // The tap guide's y is the bottom scroll's y negated.
                            Work.tutorial.OpenTap(tapPosition, 1088);
                            break;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Gacha buttons report here. It finds which button's child named button_gacha_i is the
        /// pressed object, selects entry i, and routes store-priced gachas through the age checks.
        /// </summary>
        protected override void OnButtonDecided(GameObject buttonObject)
        {
            // プレハブからガチャリストが作成されているか
            if (0 != f_gachaSpriteList.Count )
            {                
                for(int buttonIndex = 0 ; buttonIndex < f_gachaSpriteList.Count ; buttonIndex++)
                {
                    MenuSprite gachaButton = f_gachaSpriteList[buttonIndex];
                    GameObject selectButton = gachaButton.gameObject.transform.FindChild(GetButtonGachaNamse(buttonIndex)).gameObject;
                    if(selectButton == buttonObject)
                    {
                        // Entry i of f_gachaInfoList belongs to button i, since both are built in
                        // the same order.
                        f_selectedGachaDrawInfo = f_gachaInfoList[buttonIndex];

                        // 補填ガチャ用に「選択されたガチャの通貨タイプ」を保存する
                        f_moneyType = f_selectedGachaDrawInfo.gachaInfo.moneyType;

                        // ガチャのボイスを選定
                        switch (f_selectedGachaDrawInfo.gachaInfo.soundType)
                        {
                            case Define.GachaSoundType.TYPE_NORMAL:
                                Work.voice.menu.Play(Voice.Menu.NormalLot);
                                break;

                            case Define.GachaSoundType.TYPE_RARE:
                                Work.voice.menu.Play(Voice.Menu.SpecialLot);
                                break;
                        }

                        // Store-priced: without a birthday the input dialog opens. Otherwise the
                        // minor check decides between the warning and the gacha dialog.
                        if(IsPurchaseGacha())
                        {
                            if(!Work.serverSaveData.registedBirthday)
                            {
                                OpenInputsAgeDialog();
                            }
                            else
                            {
                                // Same rule as the PlayerBirth response. Once f_minor is false it
                                // stays false.
                                System.DateTime specifyBirth = Date.UnixTimeToDateTime(Work.gameTime);
                                if ((Work.serverSaveData.birthYear + 20) < specifyBirth.Year)
                                {
                                    f_minor = false;
                                }
                                else if((Work.serverSaveData.birthYear + 20) == specifyBirth.Year && Work.serverSaveData.birthMonth < specifyBirth.Month)
                                {
                                    f_minor = false;
                                }

                                if(f_minor)
                                {
                                    OpenMinorDialog();
                                }
                                else
                                {
                                    OpenDialog();
                                }
                            }
                        }
                        else
                        {
                            // ガチャの確認ダイアログを開く
                            OpenDialog();
                        }

                        // ガチャチュートリアル用ウィンドウ押下時はタップを解除
                        if (f_tutorialFlag)
                        {
                            // The tutorial's tap guide is closed once the tutorial button is
                            // pressed.
                            Work.tutorial.CloseTap();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles menu buttons by menu index and part name. Name and index are saved first for the
        /// wipe-out in EndProcessing.
        /// </summary>
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            f_decidedButtonName = buttonName;
            f_decidedButtonIndex = spriteIndex;
            switch (spriteIndex)
            {
                // 戻る
                case MENU_BUTTON_BACK:
                    DisableButton();
                    Task.DisableBackKey(Task.BackKeyGroup.B);
                    EndProcessing(EXIT_CODE_BACK);
                    break;

                // Opens the line-up web view, with input disabled until it ends.
                case MENU_BUTTON_LINE_UP:
                    DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                    DisableButton();
                    Task.DisableBackKey(Task.BackKeyGroup.B);
                    OpenListUp();
                    break;

                case MENU_UI_CENTER:
                    switch (buttonName)
                    {
                        // 背景右ボタン
                        case "button_cursor_th_r":
                            // 次のインデックスに移行
                            f_selectedBackGroundIndex++;

                            // 背景の最大数を超えたか
                            if (f_backGroundInfoList.Count <= f_selectedBackGroundIndex)
                            {
                                // 最初のインデックスの再設定
                                f_selectedBackGroundIndex = 0;
                            }

                            // 上部のスクロールリストを選択状態にする
                            DisableScroll(PIVOT_TYPE_ONE, SCROLL_NAME);
                            // Right arrow with wrapping: with 3 banners, index 2 becomes 0.
                            // PHASE_IDLE pauses auto-rotation until OnCenterFinished.
                            SetScrollCenterOnChild(f_backGroundSpriteList[f_selectedBackGroundIndex], SCROLL_NAME, PIVOT_TYPE_ONE);
                            SetPhase(PHASE_IDLE, false);
                            break;

                        // 背景左ボタン
                        case "button_cursor_th_l":
                            // 一個前のインデックスに移行
                            f_selectedBackGroundIndex--;

                            // 背景の最低数を超えたか
                            if (0 > f_selectedBackGroundIndex)
                            {
                                // 最後のインデックスに移行
                                f_selectedBackGroundIndex = f_backGroundInfoList.Count - 1;
                            }

                            // 上部のスクロールリストを選択状態にする
                            DisableScroll(PIVOT_TYPE_ONE, SCROLL_NAME);
                            // Left arrow with wrapping: index 0 becomes Count-1.
                            SetScrollCenterOnChild(f_backGroundSpriteList[f_selectedBackGroundIndex], SCROLL_NAME, PIVOT_TYPE_ONE);
                            SetPhase(PHASE_IDLE, false);
                            break;
                    }
                    break;
                    
                case MENU_UI_TOP:
                    switch (buttonName)
                    {
                        // ショップコインボタン
                        case "button_shop_coin":
                            DisableButton();
                            Task.DisableBackKey(Task.BackKeyGroup.B);
                            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

                            // 告知ダイアログが開いていればそちらからコインショップへ
                            if (null != f_townHouseDialog)
                            {
                                // When the gacha dialog is open, it is told to end with code 3,
                                // which its end handler turns into the coin-shop exit.
                                f_townHouseDialog.DisableButton();
                                f_townHouseDialog.EndProcessing(3);
                            }
                            else
                            {
                                EndProcessing(EXIT_CODE_SHOP_COIN);
                            }
                            break;
                
                        // ショップゴールドボタン
                        case "button_shop_gold":
                            DisableButton();
                            Task.DisableBackKey(Task.BackKeyGroup.B);
                            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            // The gold button opens the reward movie instead of leaving. Its end
                            // refreshes gold and restores the screen.
                            f_movieRewardGold = CreateEvent(typeof(MovieRewardGold)) as MovieRewardGold;
                            break;
                    }
                    break;
            }
        }
    
        /// <summary>
        /// Back key: clears the saved button so EndProcessing wipes out without a button object,
        /// plays the cancel sound, and leaves with EXIT_CODE_BACK.
        /// </summary>
        protected override void OnBackKey()
        {
            // 戻るボタン
            f_decidedButtonName = null;
            f_decidedButtonIndex = -1;
            sound.effect.PlayOneShot(Constant.SE_CANCEL);
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            EndProcessing(EXIT_CODE_BACK);
        }
        
        /// <summary>
        /// Sets up the five menus, the top-bar numbers, depths, sounds and correction modes. The
        /// grid position read at the end is the one SetGachaInfo later restores.
        /// </summary>
        private void Init()
        {
        	string[] menuNames = new string[MENU_NUM];
     
            for (int buttonIndex = 0; buttonIndex < MENU_NUM; buttonIndex++)
            {
                menuNames[buttonIndex] = MenuNames[buttonIndex];
            }

            // コインを取得
            f_numPossesCoin = Work.serverSaveData.coin;

            // ゴールドを取得
            f_numPossesGold = Work.serverSaveData.gold;

            // データ作成
            SetData(menuNames, 0);
    
            // いろいろな初期設定
            SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_UI_BOTTOM);
            SetDepth(0, MENU_UI_BOTTOM, null);

            // The top bar draws at depth 256 and its shop buttons at 257, one step above it.
            SetDepth(256, MENU_UI_TOP, null);

            // コインと、コインショップボタンの描画順を設定
            SetDepth(257, MENU_UI_TOP, "button_shop_coin");
            SetDepth(257, MENU_UI_TOP, "button_shop_gold");
            
            // 「持ち数」設定
            SetNumberValue(f_numPossesCoin, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "coin");
            SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");

            // 表示位置によってCorrectionModeを切り替える必要がある
            // 上メニューのみ右上を起点にしたい
            SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_UI_TOP);

            // プレハブのメニューにボタンを押したときの音をセットする
            SetButtonSound("button_shop_coin", MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION1, MENU_UI_TOP);
            SetButtonSound("button_shop_gold", MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION1, MENU_UI_TOP);
            SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);
            SetButtonSound("button_cursor_th_r", MenuSprite.ButtonStatus.Decided, Constant.SE_PAGE, MENU_UI_CENTER);
            SetButtonSound("button_cursor_th_l", MenuSprite.ButtonStatus.Decided, Constant.SE_PAGE, MENU_UI_CENTER);

            // グリッドの座標を保存
            f_gridPosition = GetPosition(MENU_UI_BOTTOM, "grid");
        }

        /// <summary>
        /// Brings the sprite lists up to the current gacha and banner lists, then restarts texture
        /// loading. Example: 3 sprites and 5 gachas create buttons 3 and 4 and set the count to 5.
        /// Later, with 2 gachas, nothing is created and SetGachaInfo hides the spares.
        /// </summary>
        private void SetGachaInfoInPrefab()
        {
            // プレハブ内にガチャ必要数より少ない場合
            if( f_numSaveGachaSprites < f_gachaInfoList.Count)
            {
                for(int buttonIndex = 0 ; buttonIndex < (f_gachaInfoList.Count - f_numSaveGachaSprites) ; buttonIndex++)
                {
                    int index = f_numSaveGachaSprites + buttonIndex;
                    CreateGachaSprite(index);
                }
            }

            // プレハブ内に再度作成しているのでボタン数を更新
            if( f_numSaveGachaSprites < f_gachaInfoList.Count)
            {
                f_numSaveGachaSprites = f_gachaInfoList.Count;
            }

            SetGachaInfo();

            // プレハブ内に無い場合、プレハブを増やす
            if(f_backGroundSpriteList.Count < f_backGroundInfoList.Count)
            {
                int arrayNum = f_backGroundSpriteList.Count;
                for(int buttonIndex = 0 ; buttonIndex < (f_backGroundInfoList.Count - arrayNum) ; buttonIndex++)
                {
                    int index = arrayNum + buttonIndex;
                    CreateBackGroundSprite(index);
                }
            }

            // グリッドの更新
            UIWrapContent wrapContent = f_menuSprites[0].GetGameObject("grid").GetComponent<UIWrapContent>();
            // The center menu's grid is re-sorted after banner sprites may have been added.
            wrapContent.SortBasedOnScrollMovement();

            SetBackGroundInfo();

            // テクスチャのチェック＆読み込み開始
            StopCoroutine("LoadButtonTexture");
            StartCoroutine("LoadButtonTexture");
            StopCoroutine("LoadBackGroundTexture");
            StartCoroutine("LoadBackGroundTexture");
        }

        /**
         * ガチャオブジェクトの作成
         * ※プレハブに用意された分以上にガチャが存在する場合、追加で作成する
         */
        private void CreateGachaSprite(int index)
        {
            // 上のボタンの生成
            MenuSprite gachaButton = graphic.AddMenuSprite(typeof(MenuSprite), this);
            gachaButton.SetData(GACHA_BUTTON_NAME);

            // 名前の変更
            gachaButton.GetGameObject(GACHA_BUTTON_NAME).name = GetButtonGachaNamse(index);

            // グリッドの子供に設定
            gachaButton.SetParent(GetGameObject(MENU_UI_BOTTOM, "grid"));

            // Depthの設定
            gachaButton.SetDepth(1, false);
            
            // ボタンをリストに保存する
            f_gachaSpriteList.Add(gachaButton);
            gachaButton.SetButtonCallback(OnButtonListenerDecided, GetButtonGachaNamse(index));
        }

        /**
         * ガチャ情報の設定
         */
        private void SetGachaInfo()
        {
            // Lays out and fills the gacha buttons. The grid's cellWidth sets their spacing.
            UIGrid grid = GetGameObject(MENU_UI_BOTTOM, "grid").GetComponent(typeof(UIGrid)) as UIGrid;

            // ガチャ情報によってUIを並び直し
            // ガチャ数が3以下なら位置移動
            if (3 >= f_gachaInfoList.Count)
            {
                // 右下の下矢印無効化
                f_bottomScrollEnable = false;

                // グリッドのみ移動(リストを固定する)
                Vector3 gridPosition = GetPosition(MENU_UI_BOTTOM, "grid");
                // Three or fewer gachas: grid and scroll move to x 0 with a centre pivot, and the
                // buttons are placed around the centre.
                SetPosition(0.0f, gridPosition.y, gridPosition.z, MENU_UI_BOTTOM, "grid");
                
                // ピポットを移動
                SetScrollPivot(Sprite.CenterPoint.Center, MENU_UI_BOTTOM, SCROLL_NAME);
                SetScrollClipOffset(Vector2.zero, MENU_UI_BOTTOM, SCROLL_NAME);

                // スクロールの座標設定
                Vector3 scrollPosition = GetPosition(MENU_UI_BOTTOM, SCROLL_NAME);
                SetPosition(0.0f, scrollPosition.y, scrollPosition.z, MENU_UI_BOTTOM, SCROLL_NAME);

                // Example with cellWidth 300: one button at 0, two at -150 and 150, three at -300,
                // 0 and 300. With zero gachas no case matches and all sprites are hidden below.
                switch (f_gachaInfoList.Count)
                {
                    case 1:
                        // 一個ならスクロールリスト＝ボタンエリア
                        f_gachaSpriteList[0].SetPosition(0.0f, f_gachaSpriteList[0].GetPosition().y, f_gachaSpriteList[0].GetPosition().z);
                        break;

                    case 2:
                        // 中心から半セルずつずらす
                        float gachaPositionX = grid.cellWidth / 2.0f;

                        // 左から順繰りに並ばせる
                        f_gachaSpriteList[0].SetPosition(-gachaPositionX, f_gachaSpriteList[0].GetPosition().y, f_gachaSpriteList[0].GetPosition().z);
                        f_gachaSpriteList[1].SetPosition(gachaPositionX, f_gachaSpriteList[1].GetPosition().y, f_gachaSpriteList[1].GetPosition().z);
                        break;

                    case 3:
                        // 3個目とリストの位置がセンターにあっているので、加算不要
                        float gachaPositionX2 = grid.cellWidth;

                        // 左から順繰りに並ばせる
                        f_gachaSpriteList[0].SetPosition(-gachaPositionX2, f_gachaSpriteList[0].GetPosition().y, f_gachaSpriteList[0].GetPosition().z);
                        f_gachaSpriteList[1].SetPosition(0.0f, f_gachaSpriteList[1].GetPosition().y, f_gachaSpriteList[1].GetPosition().z);
                        f_gachaSpriteList[2].SetPosition(gachaPositionX2, f_gachaSpriteList[2].GetPosition().y, f_gachaSpriteList[2].GetPosition().z);
                        break;
                }
            }
            // 4個以上ならスクロールさせる
            else
            {
                // 右下の下矢印有効化
                f_bottomScrollEnable = true;

                // 座標を「最初の座標」へ再設定
                SetPosition(f_gridPosition, MENU_UI_BOTTOM, "grid");
                // Four or more gachas: the saved grid position and a left pivot, with each button
                // at cellWidth times its index. With cellWidth 300, the fifth button sits at 1200.
                SetScrollPivot(Sprite.CenterPoint.Left, MENU_UI_BOTTOM, SCROLL_NAME);
                SetScrollClipOffset(Vector2.zero, MENU_UI_BOTTOM, SCROLL_NAME);

                // スクロールの座標設定
                Vector3 scrollPosition = GetPosition(MENU_UI_BOTTOM, SCROLL_NAME);
                SetPosition(0.0f, scrollPosition.y, scrollPosition.z, MENU_UI_BOTTOM, SCROLL_NAME);

                // ガチャボタンを左から並べる
                for (int buttonIndex = 0;buttonIndex < f_gachaSpriteList.Count;buttonIndex++)
                {
                    if(buttonIndex < f_gachaInfoList.Count)
                    {
                        f_gachaSpriteList[buttonIndex].SetPosition(grid.cellWidth * buttonIndex, f_gachaSpriteList[buttonIndex].GetPosition().y, f_gachaSpriteList[buttonIndex].GetPosition().z);
                    }
                }
            }   

            // ボタンの設定
            for (int gachaIndex = 0; gachaIndex < f_gachaSpriteList.Count; gachaIndex++)
            {
                if(gachaIndex < f_gachaInfoList.Count)
                {
                    // Buttons become pressable only after the screen has opened and while no
                    // effect is pending.
                    MenuSprite screeObject = f_gachaSpriteList[gachaIndex].GetComponent(typeof(MenuSprite)) as MenuSprite;

                    // オープン済みかつ演出に行かない場合のみ有効化
                    if (f_opened && false == f_effectEntry)
                    {
                        screeObject.EnableButton();
                    }
                    else
                    {
                        screeObject.DisableButton();
                    }
                    screeObject.Show();

                    // テクスチャは存在していなければ読み込みを行う
                    string textureName = "Textures/" + f_gachaInfoList[gachaIndex].gachaInfo.buttonPath;

                    // 存在判定
                    if (resource.ExistsRsTexture(textureName))
                    {
                        screeObject.Show("textures");
                        screeObject.SetTexture(textureName, "textures");
                    }
                    else
                    {
                        screeObject.Hide("textures");
                    }

                    // ボタンの文字を設定
                    ServerSaveData.GachaProductStatus gachaProductStatus = Work.serverSaveData.GetGachaProductStatus(f_gachaInfoList[gachaIndex].gachaInfo.moneyType);
                    // A priced product shows the store's formatted price inside the text template.
                    // Otherwise the gacha's onePlace is shown.
                    if(null != gachaProductStatus)
                    {
                        string priceText = Data.GetSystemText(SYSTEM_TEXT_ID_DAILY_PRICE_FORMAT.ToString());
                        priceText = Data.ReplaceString(priceText, "price", gachaProductStatus.formattedPrice);
                        screeObject.SetText(priceText, "text_price");
                    }
                    else
                    {
                        screeObject.SetText(f_gachaInfoList[gachaIndex].gachaInfo.onePlace.ToString(), "text_price");
                    }

                    // ボタンの音を設定
                    switch (f_gachaInfoList[gachaIndex].gachaInfo.soundType)
                    {
                        // Normal and rare gachas get no press sound, because OnButtonDecided plays
                        // a voice for them. Other types use SE_DECISION1.
                        case Define.GachaSoundType.TYPE_NORMAL:
                            screeObject.SetButtonSound(string.Empty, MenuSprite.ButtonStatus.Decided, GetButtonGachaNamse(gachaIndex));
                            break;

                        case Define.GachaSoundType.TYPE_RARE:
                            screeObject.SetButtonSound(string.Empty, MenuSprite.ButtonStatus.Decided, GetButtonGachaNamse(gachaIndex));
                            break;

                        default:
                            screeObject.SetButtonSound(Constant.SE_DECISION1, MenuSprite.ButtonStatus.Decided, GetButtonGachaNamse(gachaIndex));
                            break;
                    }
                }
                else
                {
                    // Spare sprites beyond the list are disabled and hidden.
                    MenuSprite screeObject = f_gachaSpriteList[gachaIndex].GetComponent(typeof(MenuSprite)) as MenuSprite;
                    screeObject.DisableButton();
                    screeObject.Hide();
                }
            }
        }

        /**
         * 背景オブジェクトの作成
         * ※プレハブに用意された分以上に背景が存在する場合、追加作成する
         */
         private void CreateBackGroundSprite(int index)
         {
            // 背景ボタン(今はスクロールだけ)
            MenuSprite backGroundScroll = graphic.AddMenuSprite(typeof(MenuSprite), this);
            backGroundScroll.SetData(BACK_GROUND_NAME);

            // 名前の変更
            backGroundScroll.GetGameObject(BACK_GROUND_NAME).name = "back_ground_" + ( index + 1 );

            // グリッドの子供に設定
            backGroundScroll.SetParent(GetGameObject(MENU_UI_CENTER, "grid"));

            // Depthの設定
            backGroundScroll.SetDepth(0, false);

            // 読みこんでいるリストからテクスチャを設定する
            string textureName = "Textures/" + f_backGroundInfoList[index].path;

            if (resource.ExistsRsTexture(textureName))
            {
                backGroundScroll.Show("textures");
                backGroundScroll.SetTexture(textureName, "textures");
            }
            else
            {
                backGroundScroll.Hide("textures");
            }

            // リストに保存
            f_backGroundSpriteList.Add(backGroundScroll);
        }
    
        /**
         * 背景リストの情報取得と設定
         */
        private void SetBackGroundInfo()
        {
            // 背景テクスチャのバナー設定(今はスクロールだけ)
            for (int bgIndex = 0; bgIndex < f_backGroundSpriteList.Count; bgIndex++)
            {
                // 背景の数より少ない場合、リストの分を表示
                if (bgIndex < f_backGroundInfoList.Count)
                {
                    // Banners are laid 1136 units apart, so banner 2 sits at x 2272. Textures stay
                    // hidden until LoadBackGroundTexture sets them.
                    MenuSprite screenObject = f_backGroundSpriteList[bgIndex];
                    screenObject.Show();
                    screenObject.Hide("textures");

                    // プレハブに入っている背景を横に並べる
                    screenObject.SetPosition(1136.0f * bgIndex, screenObject.GetPosition().y, screenObject.GetPosition().z);
                }
                // 背景リストに存在するのみ表示する、それ以外はおかない
                else
                {
                    f_backGroundSpriteList[bgIndex].Hide();
                }
            }

            // 背景が複数なら左右ボタンを消してはいけない
            if (2 > f_backGroundInfoList.Count)
            {
                // The arrows are shown only when there are two or more banners.
                Hide(MENU_UI_CENTER, "button_cursor_th_r");
                Hide(MENU_UI_CENTER, "button_cursor_th_l");
            }
            else
            {
                Show(MENU_UI_CENTER, "button_cursor_th_r");
                Show(MENU_UI_CENTER, "button_cursor_th_l");
            }

            // 先頭の背景をセンターに移動
            SetScrollCenterOnChild(f_backGroundSpriteList[0], SCROLL_NAME, MENU_UI_CENTER);
        }

        /// <summary>
        /// Opens the gacha dialog for f_selectedGachaDrawInfo, which must be set. A ticket gacha
        /// passes the owned ticket count, which is zero when there is no item status.
        /// </summary>
        private void OpenDialog()
        {
            SetPhase(PHASE_IDLE, false);
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

            // ガチャボタンを無効化しておく
            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
            {
                MenuSprite screeObject = f_gachaSpriteList[buttonIndex];
                screeObject.DisableButton(GetButtonGachaNamse(buttonIndex));
            }

            // ガチャ告知ウィンドウを表示する
            int ticket = 0;
            if(Define.GachaMoneyType.TYPE_TICKET == f_selectedGachaDrawInfo.gachaInfo.moneyType)
            {
                ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(f_selectedGachaDrawInfo.gachaInfo.ticketID);
                if(null != itemStatus)
                {
                    ticket = itemStatus.numOfPossession;
                }
            }

            f_townHouseDialog = CreateEvent(typeof(TownHouseDialog)) as TownHouseDialog;
            f_townHouseDialog.InitParam(f_numPossesCoin,
                                        f_numPossesGold,
                                        ticket,
                                        GetMenuSprite(MENU_UI_TOP),
                                        f_selectedGachaDrawInfo.gachaInfo.ID,
                                        f_selectedGachaDrawInfo.max,
                                        f_tutorialFlag);
        }
    
        /// <summary>
        /// Opens the effect with the selected gacha, f_numPlays and f_rarytyList, which must
        /// already hold the draw's rarities.
        /// </summary>
        private void OpenEffect()
        {
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_townHouseEffect = CreateEvent(typeof(TownHouseEffect)) as TownHouseEffect;

            f_townHouseEffect.InitParam(f_selectedGachaDrawInfo.gachaInfo.ID, f_numPlays, f_rarytyList);
        }

        /** 補填時に結果を開く */
        private void OpenResultSkip()
        {
            // 補填ガチャ用に「選択されたガチャの通貨タイプ」を保存する
            f_moneyType = Work.townHouseGachaInfo.gachaInfo.moneyType;
            
            // チケットの「持ち数」設定
            int ticket = 0;
            // Uses the saved result in Work instead of a new draw. f_selectedGachaDrawInfo becomes
            // the saved entry, so draw-again and shop exits act on that gacha.
            if(Define.GachaMoneyType.TYPE_TICKET == Work.townHouseGachaInfo.gachaInfo.moneyType)
            {
                ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(Work.townHouseGachaInfo.gachaInfo.ticketID);
                if(null != itemStatus)
                {
                    ticket = itemStatus.numOfPossession;
                }
            }

            // 補填用に「選択されたガチャ情報」を保存する
            f_selectedGachaDrawInfo = Work.townHouseGachaInfo;

            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_townHouseResult = CreateEvent(typeof(TownHouseReselt)) as TownHouseReselt;

            f_townHouseResult.InitParam(Work.townHouseCharacterInfoList,
                                        false,
                                        f_numPossesCoin,
                                        f_numPossesGold,
                                        ticket,
                                        Work.townHouseGachaInfo.gachaInfo.ID,
                                        Work.townHouseGachaInfo.max,
                                        Work.townHouseGachaInfo.gachaInfo.moneyType,
                                        f_directResultFlag);

            // フラグをクリア
            f_tutorialFlag = false;
            // Both flags are cleared after f_directResultFlag has been handed to the result
            // screen.
            f_directResultFlag = false;
        }

        /** 通常時に結果を開く */
        private void OpenResult()
        {
            // チケットの「持ち数」設定
            int ticket = 0;
            if(Define.GachaMoneyType.TYPE_TICKET == f_selectedGachaDrawInfo.gachaInfo.moneyType)
            {
                ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(f_selectedGachaDrawInfo.gachaInfo.ticketID);
                if(null != itemStatus)
                {
                    ticket = itemStatus.numOfPossession;
                }
            }

            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

            // 再取得したリストから「選択されたガチャ情報」を更新する
            for (int gachaIndex = 0; gachaIndex < f_gachaInfoList.Count; gachaIndex++)
            {
                // After the effect the list was reloaded, so the selection is moved to the fresh
                // entry with the same ID, for its up-to-date max.
                if (f_gachaInfoList[gachaIndex].gachaInfo.ID == f_selectedGachaDrawInfo.gachaInfo.ID)
                {
                    f_selectedGachaDrawInfo = f_gachaInfoList[gachaIndex];
                    break;
                }
            }
            
            // 保存する
            Work.townHouseCharacterInfoList = null;
            // Saved in Work so a later visit can reopen this result until it is closed by back or
            // another draw.
            Work.townHouseCharacterInfoList = f_getCharacterInfoList;
            Work.townHouseGachaInfo = null;
            Work.townHouseGachaInfo = f_selectedGachaDrawInfo;
            
            f_townHouseResult = CreateEvent(typeof(TownHouseReselt)) as TownHouseReselt;
            f_townHouseResult.InitParam(f_getCharacterInfoList,
                                        f_tutorialFlag, 
                                        f_numPossesCoin, 
                                        f_numPossesGold,
                                        ticket,
                                        f_selectedGachaDrawInfo.gachaInfo.ID,
                                        f_selectedGachaDrawInfo.max,
                                        f_selectedGachaDrawInfo.gachaInfo.moneyType,
                                        f_directResultFlag);

            // チュートリアルフラグをクリア
            f_tutorialFlag = false;
        }

        /// <summary>
        /// Opens the web view with first argument 0. Its end restores the screen.
        /// </summary>
        private void OpenListUp()
        {
            SetPhase(PHASE_IDLE, false);

            // ガチャボタンを無効化
            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
            {
                MenuSprite screenObject = f_gachaSpriteList[buttonIndex];
                screenObject.DisableButton(GetButtonGachaNamse(buttonIndex));
            }

            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_townHouseListUp = CreateEvent( typeof(NintamaWebView)) as NintamaWebView;
            f_townHouseListUp.InitParam(0, 1024, -1);
        }

        /// <summary>
        /// Same steps as OpenListUp, with first argument 11.
        /// </summary>
        private void OpenTsctaDialog()
        {
            SetPhase(PHASE_IDLE, false);

            // ガチャボタンを無効化
            for (int buttonIndex = 0; buttonIndex < f_gachaSpriteList.Count; buttonIndex++)
            {
                MenuSprite screenObject = f_gachaSpriteList[buttonIndex];
                screenObject.DisableButton(GetButtonGachaNamse(buttonIndex));
            }

            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_tsctaDialog = CreateEvent(typeof(NintamaWebView)) as NintamaWebView;
            f_tsctaDialog.InitParam(11, 1024, -1);
        }

        /// <summary>
        /// Shortage question for coin or gold. For other money types the text stays empty and
        /// f_yesNoDialogType keeps its last value.
        /// </summary>
        private void OpenYesNoDialog()
        {
            string menuString = string.Empty;

            if(f_selectedGachaDrawInfo.gachaInfo.moneyType == Define.GachaMoneyType.TYPE_COIN)
            {
                menuString = Data.GetSystemText(SYSTEM_TEXT_ID_ERROR_COIN.ToString());
                f_yesNoDialogType = YesNoDialogType.ErrorCoin;
            }
            else if(f_selectedGachaDrawInfo.gachaInfo.moneyType == Define.GachaMoneyType.TYPE_GOLD)
            {
                menuString = Data.GetSystemText(SYSTEM_TEXT_ID_ERROR_GOLD.ToString());
                f_yesNoDialogType = YesNoDialogType.ErrorGold;
            }

            f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
            f_yesNoDialog.InitParam(menuString, "icon_index_gold", 1024, YesNoDialog.WindowSize.Auto);
        }

        /// <summary>
        /// Starts leaving: disables the gacha buttons, stores the exit code, wipes out from the
        /// last pressed button when one is known, and closes the center menu. OnLastClosed then
        /// exits with the stored code.
        /// </summary>
        private void EndProcessing(int exitCode)
        {
            for(int buttonIndex = 0 ; buttonIndex < f_gachaSpriteList.Count ; buttonIndex++)
            {
                MenuSprite screenObject = f_gachaSpriteList[buttonIndex];
                screenObject.DisableButton(GetButtonGachaNamse(buttonIndex));
            }

            f_exitCode = exitCode;

            GameObject buttonObject = null;
            // The index selects the menu sprite, and the name selects its button part.
            if(-1 < f_decidedButtonIndex)
            {
                buttonObject = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
            }
            
            Work.wipe.WipeOut(buttonObject);

            Close(MENU_UI_CENTER);
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
        }

        /// <summary>
        /// Writes each drawn character into save data and builds the result entries, one per drawn
        /// character and in the same order.
        /// </summary>
        private void SaveGetCharacetrData(System.Collections.Generic.List<Evlelia.Api.GachaDraw.Chara> charaInfoList)
        {
            f_getCharacterInfoList.Clear();

            for (int characterIndex = 0; characterIndex < charaInfoList.Count; characterIndex++)
            {
                TownHouse.GetCharacterInfo getCharacterInfo = new TownHouse.GetCharacterInfo();
                
                // サーバーセーブデータから初回取得判定
                ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(charaInfoList[characterIndex].mstCharaId);
                getCharacterInfo.ID = charaInfoList[characterIndex].mstCharaId;

                // New character: a status with readStatus N is added, posses is false, and
                // levelCap comes from cap row 1 indexed by rarity.
                if (null == charaStatus)
                {
                    // 新規キャラのセーブデータを追加する
                    ServerSaveData.CharaStatus backUpStatus = new ServerSaveData.CharaStatus();
                    backUpStatus.ID = charaInfoList[characterIndex].mstCharaId;
                    backUpStatus.uniqueID = charaInfoList[characterIndex].charaId;
                    backUpStatus.lastGetDt = charaInfoList[characterIndex].lastGetDt;
                    backUpStatus.levelcap = charaInfoList[characterIndex].levelcap;
                    backUpStatus.exp = charaInfoList[characterIndex].exp;
                    backUpStatus.readStatus = "N";
                    Work.serverSaveData.AddCharaStatus(backUpStatus);

                    // 初回取得
                    getCharacterInfo.posses = false;
                    CharacterInfo chara = Data.GetCharacterInfo(charaInfoList[characterIndex].mstCharaId);
                    if (null != chara)
                    {
                        getCharacterInfo.levelCap = Data.GetCharacterLevelupCapInfo(1).maxlevels[(int)chara.rarity];
                    }
                }
                else
                {
                    // 所持済み
                    getCharacterInfo.posses = true;

                    // Owned character: levelCap is read from maxlevel before the response's
                    // levelcap and lastGetDt are written to the status.
                    getCharacterInfo.levelCap = charaStatus.maxlevel;

                    // レベル上限の設定
                    charaStatus.levelcap = charaInfoList[characterIndex].levelcap;

                    // 最終取得情報の設定
                    charaStatus.lastGetDt = charaInfoList[characterIndex].lastGetDt;
                }

                // リザルト情報とチュートリアル用にキャラ情報を保存する
                f_getCharacterInfoList.Add(getCharacterInfo);
            }
        }

        /// <summary>
        /// Builds banners from gachas that have both a background path and a banner path, using the
        /// banner path as the texture.
        /// </summary>
        private void SetGachaInfoInList()
        { 
            // 背景たちを残しておく場所
            f_backGroundInfoList.Clear();
            
            // 背景を追加する
            for (int gachaIndex = 0; gachaIndex < f_gachaInfoList.Count; gachaIndex++)
            {
                if (f_gachaInfoList[gachaIndex].gachaInfo.backGroundPath != string.Empty)
                {
                    // 背景を読み取るデータの設定
                    TownHouse.BackGroundInfo backGroundInfo = new TownHouse.BackGroundInfo();

                    // 告知バナー画像が存在したら、バナー画像を背景に使用する
                    if(false == string.IsNullOrEmpty(f_gachaInfoList[gachaIndex].bannerPath))
                    {
                        backGroundInfo.path = f_gachaInfoList[gachaIndex].bannerPath;
                        backGroundInfo.sortOrder = f_gachaInfoList[gachaIndex].gachaInfo.backGroundSortOrder;
                        f_backGroundInfoList.Add(backGroundInfo);
                    }
                }
            }

            // 複数の背景があるか
            if (1 < f_backGroundInfoList.Count)
            {
                // 「sort_order」を見て並び替える
                f_backGroundInfoList.Sort(
                    (TownHouse.BackGroundInfo a,TownHouse.BackGroundInfo b) =>
                    {
                        // Ascending by sortOrder: 3, 1, 2 become 1, 2, 3. List.Sort is not stable,
                        // so equal values may change places.
                        return ( a.sortOrder - b.sortOrder );
                    }
                );
            }
        }

        // プレイヤーデータ取得
        private void ConnectPlayerDataGet()
        {
            Evlelia.Api.PlayerDataGet playerDataGet = new Evlelia.Api.PlayerDataGet();
            ConnectEvent(playerDataGet);
        }

        private void ConnectGachaList()
        {
            Evlelia.Api.GachaList gachaList = new Evlelia.Api.GachaList();
            ConnectEvent(gachaList);
        }

        /// <summary>
        /// Builds the draw request. Characters are drawn by TownHouseAssistant and sent with the
        /// gacha ID, count and pass code.
        /// </summary>
        private void ConnectGacha(string passCode)
        {
            Evlelia.Api.GachaGain gachaGain = new Evlelia.Api.GachaGain();

            GachaInfo gacha = f_selectedGachaDrawInfo.gachaInfo;
            TownHouseAssistant assistant = new TownHouseAssistant();
            bool tenFixed = false;
            // tenFixed is set only for 10 plays when tenEnable is OK and moreThanOnceEnable is NG.
            if (10 == f_numPlays)
            {
                // 10回天井確定
                if (Define.PossibleDecision.OK == gacha.tenEnable && Define.PossibleDecision.NG == gacha.moreThanOnceEnable)
                {
                    tenFixed = true;
                }
            }
            System.Collections.Generic.List<int> charaIdList = assistant.DrawGacha(gacha.ID, f_numPlays, tenFixed);
            
            foreach (int chara in charaIdList)
            {
                gachaGain.request.chara.Add(chara);
            }

            gachaGain.request.gachaId = gacha.ID;
            gachaGain.request.count = f_numPlays;
            gachaGain.request.passCode = passCode;
            
            ConnectEvent(gachaGain);
        }

        private void ConnectGachaPassCode()
        {
            Evlelia.Api.GachaPassCode gachaPassCode = new Evlelia.Api.GachaPassCode();
            ConnectEvent(gachaPassCode);
        }

        /// <summary>
        /// Requests a daily pass code only when the selected money type has a product status.
        /// </summary>
        private void ConnectGachaDailyPassCode()
        {
            ServerSaveData.GachaProductStatus gachaProductStatus = Work.serverSaveData.GetGachaProductStatus(f_selectedGachaDrawInfo.gachaInfo.moneyType);
            if(null != gachaProductStatus)
            {
                Evlelia.Api.GachaDailyPassCode gachaDailyPassCode = new Evlelia.Api.GachaDailyPassCode();
                gachaDailyPassCode.request.gachaId = f_selectedGachaDrawInfo.gachaInfo.ID;
                ConnectEvent(gachaDailyPassCode);
            }
        }

        /// <summary>
        /// Walks the banners in order. Each missing texture is requested, and the coroutine yields
        /// a frame at a time until it exists before applying it, so one slow texture holds up the
        /// ones after it.
        /// </summary>
        private IEnumerator LoadBackGroundTexture()
        {
            for(int backGroundIndex = 0 ; backGroundIndex < f_backGroundInfoList.Count ; backGroundIndex++)
            {
                if(false == string.IsNullOrEmpty(f_backGroundInfoList[backGroundIndex].path))
                {
                    string textureName = "Textures/" + f_backGroundInfoList[backGroundIndex].path;
                    if (false == resource.ExistsRsTexture(textureName))
                    {
                        resourceLoader.LoadRsTexture(textureName, this);
                        while (false == resource.ExistsRsTexture(textureName) )
                        {
                            yield return null;
                        }
                    }

                    MenuSprite menuSprite = f_backGroundSpriteList[backGroundIndex];
                    menuSprite.SetTexture(textureName, "textures");
                    menuSprite.Show("textures");
                }
            }
            yield break;
        }

        /// <summary>
        /// Same loop as LoadBackGroundTexture for the button textures, in list order.
        /// </summary>
        private IEnumerator LoadButtonTexture()
        {
            for(int buttonIndex = 0 ;buttonIndex < f_gachaInfoList.Count ; buttonIndex++)
            {
                string textureName = "Textures/" + f_gachaInfoList[buttonIndex].gachaInfo.buttonPath;
                if(false == resource.ExistsRsTexture(textureName))
                {
                    resourceLoader.LoadRsTexture(textureName, this);
                    while(false == resource.ExistsRsTexture(textureName))
                    {
                        yield return null;
                    }
                }

                MenuSprite menuSprite = f_gachaSpriteList[buttonIndex];
                menuSprite.SetTexture(textureName, "textures");
                menuSprite.Show("textures");
            }
            yield break;
        }

        /** ガチャボタン名取得*/
        private string GetButtonGachaNamse(int index)
        {
            string buttonName = "button_gacha_";

            // Index 3 gives button_gacha_3; -1 gives the bare prefix.
            if( -1 != index )
            {
                buttonName += index;
            }

            return buttonName;
        }

        /// <summary>
        /// ガチャの結果を反映します
        /// </summary>
        /// <param name="charaInfoList"></param>
        protected void ReflectGachaResult(List<Evlelia.Api.GachaDraw.Chara> charaInfoList)
        {
            //獲得したキャラクター情報を保存
            SaveGetCharacetrData(charaInfoList);

            // ガチャ演出に必要なレアリティーリストを設定する
            f_rarytyList.Clear();

            // 10回ガチャならリストの全てを渡す
            if (10 == charaInfoList.Count)
            {
                // Ten results pass every rarity. charaId is mapped through GetCharaMasterID after
                // SaveGetCharacetrData has added statuses for new characters.
                for (int characterIndex = 0; characterIndex < charaInfoList.Count; characterIndex++)
                {
                    CharacterInfo characterInfo = Data.GetCharacterInfo(Work.serverSaveData.GetCharaMasterID(charaInfoList[characterIndex].charaId));
                    if (null != characterInfo)
                    {
                        f_rarytyList.Add(characterInfo.rarity);
                    }
                }
            }
            // それ以外ならリストのレアリティーが最高のものを積む
            else
            {
                // Otherwise only the highest rarity goes in.
                List<Define.Rarity> rarytyInt = new List<Define.Rarity>();
                rarytyInt.Clear();

                // 適合キャラクターの取得
                for (int characterIndex = 0; characterIndex < charaInfoList.Count; characterIndex++)
                {
                    CharacterInfo characterInfo = Data.GetCharacterInfo(Work.serverSaveData.GetCharaMasterID(charaInfoList[characterIndex].charaId));
                    if (null != characterInfo)
                    {
                        rarytyInt.Add(characterInfo.rarity);
                    }
                }

                // 高レアリティ順にソート
                rarytyInt.Sort(
                    (Define.Rarity a, Define.Rarity b) =>
                    {
                        // Descending by enum value: 1, 3, 2 become 3, 2, 1, and 3 is used.
                        return (int)b - (int)a;
                    }
                );

                // 最もレアリティーの高いキャラをリストに加える
                f_rarytyList.Add(rarytyInt[0]);
            }
        }
        
        /// <summary>
        /// Shows the loading sprite for the store call. The end and error handlers hide it and call
        /// EnableHiddenLoadingSpriteToConnectEnded again.
        /// </summary>
        private void OnStoreConnectStarted(Store.RequestType requestType)
        {
            Network.DisableHiddenLoadingSpriteToConnectEnded();

            Network.ShowLoadingSprite();
        }

        /// <summary>
        /// Continues the purchase and price chains after each store request succeeds.
        /// </summary>
        private void OnStoreConnectEnded(Store.RequestType requestType, List<Store.ItemInfo> itemInfoList)
        {
            Network.HideLoadingSprite();
            Network.EnableHiddenLoadingSpriteToConnectEnded();

            switch(requestType)
            {
                case Store.RequestType.Buy:
                    {
                        // Android purchase: the receipt JSON is UTF-8 encoded to Base64 and the
                        // signature URL-escaped, and both are sent for validation.
                        byte[] originalJsonArray = System.Text.Encoding.UTF8.GetBytes(itemInfoList[0].originalJson);
                        Evlelia.Api.GachaDailyAndroid gachaDailyAndroid = new Evlelia.Api.GachaDailyAndroid();
                        gachaDailyAndroid.request.receipt = System.Convert.ToBase64String(originalJsonArray);
                        gachaDailyAndroid.request.signature = WWW.EscapeURL(itemInfoList[0].signature);
                        ConnectEvent(gachaDailyAndroid);
                    }
                    break;

                // After consumption the charge is added to chargedPrice. A new or retried purchase
                // then goes to the effect through the list reload, and any other one saves its
                // results and opens the restore dialog.
                case Store.RequestType.Consume:
                    ServerSaveData.GachaProductStatus gachaProductStatus = Work.serverSaveData.GetGachaProductStatus(f_selectedGachaDrawInfo.gachaInfo.moneyType);
                    Work.serverSaveData.chargedPrice += gachaProductStatus.realMoney;

                    if(f_retryPurchase)
                    {
                        f_retryPurchase = false;
                        f_restored = false;
                    }

                    if(false == f_restored)
                    {
                        ReflectGachaResult(f_gachaDrawInfoList);

                        if (1 == f_numPlays)
                        {
                            Work.voice.menu.Play(Voice.Menu.TapNormalLot);
                        }
                        else if (1 < f_numPlays)
                        {
                            Work.voice.menu.Play(Voice.Menu.TapSpecialLot);
                        }

                        f_effectEntry = true;
                        ConnectGachaList();
                    }
                    else
                    {
                        ReflectGachaResult(f_gachaDrawInfoList);
                        f_restored = true;
                        OpenRestoreDialog();
                    }
                    break;

                // IAPのプライスを取得
                case Store.RequestType.PriceGet:
                    // Product statuses are rebuilt from store items whose ID matches a master
                    // product. Unmatched items are ignored.
                    Work.serverSaveData.ClearGachaProductStatusList();
                    List<GachaProductInfo> gachaProductInfoList = Data.GetGachaProductInfoList();
                    for(int index = 0; index < itemInfoList.Count; ++index)
                    {
                        // マスターに存在する商品のみ登録する
                        foreach(GachaProductInfo gachaProductInfo in gachaProductInfoList)
                        {
                            if(itemInfoList[index].productID.Equals(gachaProductInfo.productID))
                            {
                                ServerSaveData.GachaProductStatus productStatus = new ServerSaveData.GachaProductStatus();
                                productStatus.ID = gachaProductInfo.ID;
                                productStatus.moneyType = gachaProductInfo.moneyType;
                                productStatus.productID = itemInfoList[index].productID;
                                productStatus.realMoney = itemInfoList[index].price;
                                productStatus.formattedPrice = itemInfoList[index].formattedPrice;
                                Work.serverSaveData.AddGachaProductStatus(productStatus);
                            }
                        }
                    }

                    // 演出に行かないときはリストを作成
                    if (false == f_effectEntry)
                    {
                        // リストを作成
                        SetGachaInfoInList();

                        // 初回
                        if (0 == f_menuSprites.Count)
                        {
                            Load(MENU_UI_CENTER);
                        }
                        else
                        {
                            SetGachaInfoInPrefab();
                            EnableButton();
                            Task.EnableBackKey(Task.BackKeyGroup.B);
                            EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                        }
                    }
                    else
                    {
                        OpenEffect();
                    }
                    break;

                case Store.RequestType.InventoryGet:
                    // If Restore finds nothing to replay, the retry flag is dropped and a new
                    // daily pass code is requested.
                    f_restoreItemInfoList = f_store.GetItemInfoList();

                    if(false == Restore())
                    {
                        f_retryPurchase = false;
                        ConnectGachaDailyPassCode();
                    }
                    break;
            }
        }

        /// <summary>
        /// Store failures: a buy error asks whether to retry. A price error before any draw exits
        /// through the network OK dialog; after a draw it drops store-priced gachas and opens the
        /// effect.
        /// </summary>
        private void OnStoreConnectErrored(Store.RequestType requestType, Store.ErrorCode errorCode)
        {
            Network.HideLoadingSprite();
            Network.EnableHiddenLoadingSpriteToConnectEnded();

            switch(requestType)
            {
                case Store.RequestType.Buy:
                    OpenErrorDialog(ERROR_PURCHASE);
                    break;

                case Store.RequestType.PriceGet:
                    // Other request types do nothing here.
                    if (false == f_effectEntry)
                    {
                        f_errorType = ERROR_NETWORK;
                        f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
                        f_okDialog.InitParam(Data.GetSystemText(SYSTEM_TEXT_ID_ERROR_STORE_CONNECT_ANDROID.ToString()), null, 1162, OKDialog.WindowSize.Auto);     // ストアへの接続に失敗しました。時間をおいて再度お試しください。
                    }
                    else
                    {
                        // 価格取得しないガチャは表示しない
                        f_gachaInfoList.RemoveAll(
                            (TownHouse.GetGachaInfo e) =>
                            {
                                return e.gachaInfo.moneyType == Define.GachaMoneyType.TYPE_PURCHASE_1;
                            }
                        );

                        f_gachaInfoList.RemoveAll(
                            (TownHouse.GetGachaInfo e) =>
                            {
                                return e.gachaInfo.moneyType == Define.GachaMoneyType.TYPE_PURCHASE_2;
                            }
                        );

                        // 演出に進む
                        OpenEffect();
                    }
                    break;
            }
        }

        /// <summary>
        /// True when a gacha is selected and its money type has a store product status.
        /// </summary>
        private bool IsPurchaseGacha()
        {
            // 課金アイテムを使用したガチャか
            if( null != f_selectedGachaDrawInfo && 
                null != f_selectedGachaDrawInfo.gachaInfo && 
                null != Work.serverSaveData.GetGachaProductStatus(f_selectedGachaDrawInfo.gachaInfo.moneyType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disables input, records the error kind and opens the matching dialog. ERROR_PURCHASE
        /// uses a YesNoDialog, and kinds without a case open nothing.
        /// </summary>
        private void OpenErrorDialog(int errorType)
        {
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            
            f_errorType = errorType;
            switch(f_errorType)
            {
                case ERROR_INPUT_AGE:
                    f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
                    f_okDialog.InitParam(Data.GetSystemText(SYSTEM_TEXT_ID_INPUT_ERROR.ToString()), null, 1024, OKDialog.WindowSize.Auto);
                    break;

                case ERROR_NETWORK:
                    f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
                    f_okDialog.InitParam(Data.GetSystemText(SYSTEM_TEXT_ID_NETWORK_ERROR.ToString()), null, 1162, OKDialog.WindowSize.Auto);     // 通信エラーの際に表示する文章
                    break;

                case ERROR_NOT_PRODUCT:
                    f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
                    f_okDialog.InitParam(Data.GetSystemText(Network.TEXT_ID_ERROR_902303), null, 1162, OKDialog.WindowSize.Auto);     // ストアへの接続に失敗しました　時間をおいて再度お試しください。
                    break;

                case ERROR_PURCHASE:
                    // [課金アイテム] 送金処理失敗警告ダイアログを表示する
                    f_yesNoDialogType = YesNoDialogType.ErrorPurchase;
                    f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
                    f_yesNoDialog.InitParam(Data.GetSystemText(SYSTEM_TEXT_ID_PURCHASE_ERROR.ToString()), null, 1024, YesNoDialog.WindowSize.Auto);     // 送金処理に失敗しました。
                    break;

                case ERROR_RECEIPT_FAILED:
                    // [課金アイテム] 致命的エラー警告を表示する
                    f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
                    f_okDialog.InitParam(Data.GetSystemText(Network.TEXT_ID_ERROR_900011), null, 1162, OKDialog.WindowSize.Auto);     // エラーが発生しました。本件用アプリのデータに問題が生じた可能性があります；ゲームを終了しデータの修復作業を行います。再起動し、問題が解決されているか確認してください；
                    break;

                case ERROR_GOLD_USE_SHORT:
                    f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
                    f_okDialog.InitParam(Data.GetSystemText(Network.TEXT_ID_ERROR_900200), null, 1162, OKDialog.WindowSize.Auto);     // ゴールドの数が足りないため、ガチャを引けません
                    break;
            }
        }

        /// <summary>
        /// Clears f_selectedAgeLimitButton and opens the age limit dialog.
        /// </summary>
        private void OpenAgeLimitDialog()
        {
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

            f_selectedAgeLimitButton = false;

            f_ageLimitDialog = CreateEvent(typeof(AgeLimitDialog)) as AgeLimitDialog;
            f_ageLimitDialog.InitParam(false);
        }

        /// <summary>
        /// Builds the restore message from the first drawn character that has master data and a
        /// save status.
        /// </summary>
        private void OpenRestoreDialog()
        {
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            
            string text = string.Empty;
            List<Evlelia.Api.GachaDraw.Chara> charaInfoList = f_gachaDrawInfoList;
            if(null != charaInfoList)
            {
                for(int index = 0; index < charaInfoList.Count; ++index)
                {
                    int masterID = Work.serverSaveData.GetCharaMasterID(charaInfoList[index].charaId);
                    CharacterInfo characterInfo = Data.GetCharacterInfo(masterID);
                    if(null != characterInfo)
                    {
                        ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(masterID);
                        if(null != charaStatus)
                        {
                            // The collection number is padded to four digits, so 7 becomes 0007,
                            // followed by a space and the name.
                            string number = string.Format("{0:D4}", characterInfo.collectionNo);
                            text = number + " " + characterInfo.name;
                            break;
                        }
                    }
                }
            }

            f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
            if(string.IsNullOrEmpty(text))
            {
                f_okDialog.InitParam(Data.GetSystemText(Network.TEXT_ID_ERROR_902304), null, 1024, OKDialog.WindowSize.Auto);
            }
            else
            {
                string errorString = Data.GetSystemText(Network.TEXT_ID_ERROR_902308);
                errorString = Data.ReplaceString(errorString, "name", text);
                f_okDialog.InitParam(errorString, null, 1024, OKDialog.WindowSize.Auto);
            }
        }

        private void OpenInputsAgeDialog()
        {
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_inputAgeDialog = CreateEvent(typeof(InputAgeDialog)) as InputAgeDialog;
        }

        /// <summary>
        /// Warning shown to minors. YES continues to the gacha dialog, and NO restores the screen.
        /// </summary>
        private void OpenMinorDialog()
        {
            // 年齢制限チェック
            // 20歳未満か
            DisableButton();
            Task.DisableBackKey(Task.BackKeyGroup.B);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
            string menuString = Data.GetSystemText(SYSTEM_TEXT_ID_FORGIVE_ME_DETAIL.ToString());
            f_yesNoDialog.InitParam(menuString, "icon_index_gold_add", 1024, YesNoDialog.WindowSize.Large);
            f_yesNoDialogType = YesNoDialogType.Minor;
        }

        /// <summary>
        /// Builds the daily check for the selected gacha. Its product status must exist, which
        /// IsPurchaseGacha checked before this was called.
        /// </summary>
        private void ConnectCheckDaily()
        {
            ServerSaveData.GachaProductStatus gachaProductStatus = Work.serverSaveData.GetGachaProductStatus(f_selectedGachaDrawInfo.gachaInfo.moneyType);

            Evlelia.Api.GachaCheckDaily gachaCheckDaily = new Evlelia.Api.GachaCheckDaily();
            gachaCheckDaily.request.gachaId = f_selectedGachaDrawInfo.gachaInfo.ID;
            gachaCheckDaily.request.dailyGachaId = gachaProductStatus.ID;
            // Device code 1 for iOS and 2 for any other system.
            gachaCheckDaily.request.device = ( Device.GetOperationSystem() == Device.OperationSystem.iOS ) ? 1 : 2;
            ConnectEvent(gachaCheckDaily);
        }

        /// <summary>
        /// Starts the store purchase, or shows the not-product error if the product status is gone.
        /// </summary>
        private void RequestBuy()
        {
            ServerSaveData.GachaProductStatus gachaProductStatus = Work.serverSaveData.GetGachaProductStatus(f_selectedGachaDrawInfo.gachaInfo.moneyType);

            if(null != gachaProductStatus)
            {
                f_store.Request_Buy(gachaProductStatus.productID, false);
            }
            else
            {
                OpenErrorDialog(ERROR_NOT_PRODUCT);
            }
        }

        /// <summary>
        /// Clears f_restored before asking the store for its inventory.
        /// </summary>
        private void RequestInventory()
        {
            f_restored = false;
            f_store.Request_InventoryGet();
        }

        /// <summary>
        /// Replays the first inventory item whose product ID is in master data by sending its
        /// receipt as a new Android validation and setting f_restored. Returns whether one was
        /// sent.
        /// </summary>
        private bool Restore()
        {
            if(null != f_restoreItemInfoList && 0 < f_restoreItemInfoList.Count)
            {
                int length = f_restoreItemInfoList.Count;
                for(int index = 0; index < length; ++index)
                {
                    GachaProductInfo gachaProductInfo = Data.GetGachaProductInfo(f_restoreItemInfoList[index].productID);
                    if(null != gachaProductInfo)
                    {
                        byte[] originalJsonArray = System.Text.Encoding.UTF8.GetBytes(f_restoreItemInfoList[index].originalJson);
                        Evlelia.Api.GachaDailyAndroid gachaDailyAndroid = new Evlelia.Api.GachaDailyAndroid();
                        gachaDailyAndroid.request.receipt = System.Convert.ToBase64String(originalJsonArray);
                        gachaDailyAndroid.request.signature = WWW.EscapeURL(f_restoreItemInfoList[index].signature);
                        ConnectEvent(gachaDailyAndroid);
                        f_restored = true;
                        break;
                    }
                }
            }
            return f_restored;
        }
    }
}
