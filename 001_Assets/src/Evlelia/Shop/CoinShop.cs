/*
 * Runs a shop screen where gold is spent on coin packs. OnReady records the held coin and gold and
 * requests the current lineup. OnConnectEventEnded matches the returned shop IDs against the full
 * price catalog from Data; the first result calls Load, and OnLoad and OnLoaded then build one
 * card sprite per catalog entry behind the four fixed UI prefabs and fill the cards that are on
 * sale. A card press checks funds and opens either an OK dialog or a yes/no FinalizeDialog. YES
 * sends the purchase request; success updates the saved coin and gold and shows an OK
 * FinalizeDialog, and closing that dialog requests the lineup again. Buttons, back key and scroll
 * are turned off before FinalizeDialog, YesNoDialog or the reward screen opens, and the handlers
 * that run when these end either turn input back on or move on to the next request, dialog or
 * exit.
 */
using UnityEngine;
using System.Collections.Generic;
using Evlelia.Api;

/// <summary>
/// コインショップ
/// </summary>
namespace Evlelia
{
    /// <summary>
    /// Sprite slots 0 to 3 hold the fixed UI prefabs and slot MENU_NUM + i holds coin card i, so
    /// card indices are offset by MENU_NUM whenever f_menuSprites is addressed.
    /// </summary>
    public class CoinShop : MenuEx
    {
        public enum YesNoDialogType
        {
            None = -1,
            ToGoldShop,
            ToCoinShop,
        }

        /// <summary>
        /// Records which OK dialog is open, so OnEventEnded knows whether to rebuild the card
        /// layout (LineupChange) or only re-enable input (ShortageGold).
        /// </summary>
        private enum OKDialogType
        {
            ShortageGold,
            LineupChange,
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public const int EXIT_CODE_BACK = 0;
        /// <summary>
        /// ジェムショップ
        /// </summary>
        public const int EXIT_CODE_SHOP_GOLD = 1;
        /// <summary>
        /// Has the same value as EXIT_CODE_SHOP_GOLD, so a caller cannot tell the two apart by exit
        /// code.
        /// </summary>
        public const int EXIT_CODE_BUY_GOLD = EXIT_CODE_SHOP_GOLD;

        /// <summary>
        /// Indices into f_menuSprites, in the same order as MenuNames; MENU_NUM is both the number
        /// of fixed prefabs and the index of the first card slot.
        /// </summary>
        const int MENU_UI_CENTER = 0;
        const int MENU_UI_TOP = 1;
        const int MENU_BUTTON_BACK = 2;
        const int MENU_UI_BOTTOM = 3;
        const int MENU_NUM = 4;

        //メニュー名前リスト
        static readonly string COIN_NAME = "MenuPrefabs/shop/button_card_coin";
        /// <summary>
        /// The order must match the MENU_* indices, because Init copies these paths into
        /// names[0..3] by position.
        /// </summary>
        static readonly string[] MenuNames =
        {
            "MenuPrefabs/shop/ui_shop_center",
            "MenuPrefabs/shop/ui_shop_coin_top",
            "MenuPrefabs/common/button_back",
            "MenuPrefabs/shop/ui_shop_bottom",
        };

        /// <summary>
        /// システムテキストID セリフ
        /// </summary>
        public const int SYSTEM_TEXT_ID_SERIF = 221000;

        /// <summary>
        /// システムテキストID コイン
        /// </summary>
        public const int SYSTEM_TEXT_NUM_COIN = 101010;

        /// <summary>
        /// システムテキストID ジェム購入後の「あと○があります」
        /// </summary>
        public const int SYSTEM_TEXT_ID_AFTER_PURCHASE = 221020;

        /// <summary>
        /// システムテキストID 決定ダイアログ文言
        /// </summary>
        public const int SYSTEM_TEXT_ID_FINALIZE_DETAIL = 221010;

        /// <summary>
        /// システムテキストID 決定ダイアログ文言(ボーナスあり)
        /// </summary>
        public const int SYSTEM_TEXT_ID_FINALIZE_DETAIL_BONUS = 221011;

        /// <summary>
        /// システムテキストID ジェムが足りないテキスト
        /// </summary>
        public const int SYSTEM_TEXT_ID_SHORTAGE_GOLD = 221030;

        /// <summary>
        /// システムテキストID ラインナップ変更テキスト
        /// </summary>
        public const int SYSTEM_TEXT_ID_LINEUP_CHANGE = 221040;

        /// <summary>
        /// システムテキストID ボーナステキスト
        /// </summary>
        public const int SYSTEM_TEXT_ID_BONUS = 221050;

        /// <summary>
        /// Back key group for this screen; it is switched with Task.DisableBackKey and
        /// EnableBackKey around child dialogs and requests, and FinalizeDialog uses group D
        /// instead.
        /// </summary>
        const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B;

        /// <summary>
        /// Horizontal spacing between cards; card i is placed at x = 180 * i inside the grid.
        /// </summary>
        const float GRID_WIDTH_SIZE = 180f;

        //スクロールアイテム数（スクロール可能にする数）
        const int SCROLL_ITEM_NUM = 6;

        //スクロール
        static readonly string SCROLL_NAME = "scroll_view";

        /// <summary>
        /// Cards currently on sale, in the order of the server's shop IDs; entry i drives card
        /// sprite MENU_NUM + i. The list is cleared and rebuilt only when the server list differs
        /// from it.
        /// </summary>
        private List<CoinPriceInfo> f_coinPriceInfoList = new List<CoinPriceInfo>();

        /// <summary>
        /// Latest FinalizeDialog; OnEventEnded reads its exit code.
        /// </summary>
        private FinalizeDialog f_finalizeDialog;

        private YesNoDialog f_yesNoDialog;

        /// <summary>
        /// Shop ID of the card pressed last. ConnectPaymentCoin sends it, and the success handler
        /// uses it again to look up the coin and gold amounts.
        /// </summary>
        private int f_paymentCoinID = -1;

        /// <summary>
        /// Local copies of the held coin and gold shown in the top UI numbers; they are refreshed
        /// from Work.serverSaveData after a purchase or after the gold reward screen.
        /// </summary>
        private int f_numPossesCoin = 0;
        private int f_numPossesGold = 0;

        /// <summary>
        /// Sprite index and part name of the last decided button; EndProcessing uses them to find
        /// the button to wipe out from, and OnBackKey resets them so no button is used.
        /// </summary>
        private int f_decidedButtonIndex = -1;

        private string f_decidedButtonName;

        /// <summary>
        /// Set by OnLoad once the prefabs are requested. OnConnectEventEnded uses it to tell the
        /// first lineup (call Load) from a later change (show the lineup dialog).
        /// </summary>
        private bool f_loaded = false;

        /// <summary>
        /// True when the lineup has more than SCROLL_ITEM_NUM cards; it chooses between centring
        /// the grid and a fixed left offset.
        /// </summary>
        private bool f_scrollEnable = false;

        private UIGrid f_defaultUIGrid;

        private OKDialog f_okDialog;

        private OKDialogType f_okDialogType;

        /// <summary>
        /// Initial scroll clip offset, position and clip range, captured in Init and restored after
        /// a lineup change so the scroll view returns to where it started.
        /// </summary>
        private Vector2 f_scrollClipOffsetPosition = new Vector2(0, 0);
        private Vector3 f_scrollPosition = new Vector3(0, 0, 0);
        private Vector4 f_scrollClipRange = new Vector4(0, 0, 0, 0);

        /// <summary>
        /// Reward screen opened from the gold button; when it ends, OnEventEnded refreshes the gold
        /// display.
        /// </summary>
        private MovieRewardGold f_movieRewardGold;

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void OnReady()
        {
            //======================================
            // バックキーグループセット
            //======================================
            SetBackKeyGroup(BACK_KEY_GROUP);
            // The back key stays off until OnOpened, so it cannot close the screen while the
            // lineup request and loading are still running.
            Task.DisableBackKey(BACK_KEY_GROUP);

            // The held values are taken now so Init can show them before any purchase.
            f_numPossesCoin = Work.serverSaveData.coin;
            f_numPossesGold = Work.serverSaveData.gold;

            SetName("CoinShop");

            //======================================
            // 通信
            //======================================
            PaymentCoinList api = new PaymentCoinList();
            // Loading does not start here; the response handler in OnConnectEventEnded calls Load
            // once the lineup is known.
            ConnectEvent(api);
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        /// <param name="groupNo">SetResourcesListで定義されたグループ番号</param>
        protected override void OnLoad(int groupNo)
        {
            // The guard makes the dialog, card and UI prefabs be requested only once per instance.
            if (!f_loaded)
            {
                //======================================
                // 親プレハブの読み込み
                //======================================
                resourceLoader.LoadRsPrefab(FinalizeDialog.MenuNames, this);
                // A single card prefab is requested; Init reuses this one name for every card
                // slot.
                resourceLoader.LoadRsPrefab(COIN_NAME, this);
                resourceLoader.LoadRsPrefab(MenuNames, this);
                f_loaded = true;
            }
        }

        /// <summary>
        /// ロード完了処理
        /// </summary>
        /// <param name="groupNo">SetResourcesListで定義されたグループ番号</param>
        protected override void OnLoaded(int groupNo)
        {
            //======================================
            // 依存プレハブの読み込みが終わっている場合は初期化処理から
            //======================================
            Init();

            //======================================
            // カードにコイン、ジェム内容セット
            //======================================
            SetCoinPriceInfoInCard();

            //======================================
            // UIを開く
            //======================================
            Open(0);

            //カードのラインナップが変わってないかをチェック
            List<CoinPriceInfo> coinPriceInfoList = Data.GetCoinPriceInfoList();
            // Init created a card for every catalog entry, but only the first
            // f_coinPriceInfoList.Count are on sale, so the rest are hidden. Example: with a
            // lineup of 5 and a catalog of 8, sprites 9, 10 and 11 are hidden.
            for (int i = f_coinPriceInfoList.Count; i < coinPriceInfoList.Count; i++)
            {
                //表示されてない部分を非表示に
                Hide(MENU_NUM + i);
            }

            //======================================
            // UIパーツを徐々に表示
            //======================================
            Work.wipe.WipeIn(20);
            // The back button sprite is handed to the home footer, and OnLastClosed closes the
            // footer again.
            Work.home.OpenFooter(f_menuSprites[MENU_BUTTON_BACK]);
        }

        // MEMO: ★★★ オープン中のUI操作は可能なところだけ書くべし ★★★

        /// <summary>
        /// オープン完了処理
        /// </summary>
        /// <param name="groupNo">SetResourcesListで定義されたグループ番号</param>
        protected override void OnOpened(int groupNo)
        {
            // バックキー操作有効
            Task.EnableBackKey(BACK_KEY_GROUP);

            // スクロール有効化
            EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

            // 決定ボタン有効化
            EnableButton();
        }

        /// <summary>
        /// 最終クローズ処理
        /// </summary>
        protected override void OnLastClosed()
        {
            // Exit passes on f_exitCode, which EndProcessing set before closing.
            Work.home.CloseFooter();
            Exit(f_exitCode);
        }

        /// <summary>
        /// 子画面
        /// </summary>
        /// <param name="taskName">Task名</param>
        protected override void OnEventEnded(string taskName)
        {
            // Dispatches on the name of the child task that just ended; each branch either
            // re-enables shop input or continues the purchase flow.
            switch (taskName)
            {
                case "MovieRewardGold":
                    {
                        EnableButton();
                        Task.EnableBackKey(BACK_KEY_GROUP);
                        EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                        // Gold may have changed on the reward screen, so it is read again from
                        // save data and redrawn.
                        f_numPossesGold = Work.serverSaveData.gold;
                        SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");
                    }
                    break;
                case "FinalizeDialog":
                    {
                        // The same dialog serves both steps of a purchase: YES and NO come from
                        // the confirmation before buying, OK comes from the result dialog after
                        // it.
                        switch (f_finalizeDialog.GetExitCode())
                        {
                            //決定押下
                            case FinalizeDialog.EXIT_CODE_YES:
                                {
                                    // Input stays off here; the purchase response opens the next
                                    // dialog, and one of the listed purchase errors turns input
                                    // back on.
                                    ConnectPaymentCoin();
                                    break;
                                }
                            //キャンセル押下
                            case FinalizeDialog.EXIT_CODE_NO:
                                {
                                    EnableButton();
                                    Task.EnableBackKey(BACK_KEY_GROUP);
                                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                    break;
                                }
                            case FinalizeDialog.EXIT_CODE_OK:
                                {
                                    //ラインナップ取得通信
                                    PaymentCoinList api = new PaymentCoinList();
                                    // After a purchase the lineup is fetched again;
                                    // OnConnectEventEnded either re-enables input when the lineup
                                    // is unchanged or shows the lineup-change dialog.
                                    ConnectEvent(api);
                                    break;
                                }
                        }
                        break;
                    }
                case "YesNoDialog":
                    {
                        switch (f_yesNoDialog.GetExitCode())
                        {
                            //キャンセル押下
                            case YesNoDialog.EXIT_CODE_NO:
                            // OK is handled like NO and simply returns to the shop.
                            case YesNoDialog.EXIT_CODE_OK:
                                {
                                    EnableButton();
                                    Task.EnableBackKey(BACK_KEY_GROUP);
                                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                    break;
                                }
                            //決定押下
                            case YesNoDialog.EXIT_CODE_YES:
                                {
                                    // The wipe-out starts from the button the dialog reports, if
                                    // it reports one, and the shop then closes with
                                    // EXIT_CODE_SHOP_GOLD.
                                    GameObject decidedButtonOjbect = f_yesNoDialog.GetDecidedObject();
                                    if (decidedButtonOjbect != null)
                                    {
                                        Work.wipe.WipeOut(decidedButtonOjbect);
                                    }
                                    EndProcessing(EXIT_CODE_SHOP_GOLD);
                                    break;
                                }
                        }
                        break;
                    }
                case "OKDialog":
                    {
                        // ShortageGold needs no layout work, so only LineupChange has a case; both
                        // types then reach the input re-enable below.
                        switch (f_okDialogType)
                        {
                            case OKDialogType.LineupChange:
                                {
                                    //スクロールあるなしでカードの表示位置を真ん中にする
                                    if (!f_scrollEnable)
                                    {
                                        // Centres the cards: with n cards the grid moves left by
                                        // 90 * (n - 1). Example: 4 cards sit at 0, 180, 360 and
                                        // 540, the grid moves to -270, and the cards span -270 to
                                        // 270.
                                        float posX = (GRID_WIDTH_SIZE / 2 * (f_coinPriceInfoList.Count - 1));
                                        Vector3 gridPosition = new Vector3(-posX, 0, 0);
                                        SetPosition(gridPosition, MENU_UI_BOTTOM, "grid");
                                    }
                                    else
                                    {
                                        // With scrolling, the grid gets a fixed left offset
                                        // instead of being centred.
                                        Vector3 gridPosition = new Vector3(-450, 0, 0);
                                        SetPosition(gridPosition, MENU_UI_BOTTOM, "grid");
                                    }
                                    // Restores the clip range, offset and position captured in
                                    // Init, so the scroll view goes back to the state Init saw.
                                    SetScrollClipRange(f_scrollClipRange, MENU_UI_BOTTOM, SCROLL_NAME);
                                    SetScrollClipOffset(f_scrollClipOffsetPosition, MENU_UI_BOTTOM, SCROLL_NAME);
                                    SetPosition(f_scrollPosition, MENU_UI_BOTTOM, SCROLL_NAME);
                                    // count advances even when a sprite is missing, so card i
                                    // always lands at 180 * i.
                                    int count = 0;
                                    for (int i = 0; i < f_coinPriceInfoList.Count; i++)
                                    {
                                        if (f_menuSprites[i + MENU_NUM] != null)
                                        {
                                            Vector3 positon = f_menuSprites[i + MENU_NUM].GetPosition();
                                            f_menuSprites[i + MENU_NUM].SetPosition(GRID_WIDTH_SIZE * count, positon.y, positon.z);
                                        }
                                        count++;
                                    }
                                    
                                    //カードのラインナップが変わってないかをチェック
                                    SetCoinPriceInfoInCard();
                                    // Cards are shown up to the new lineup length and hidden for
                                    // the rest of the catalog. Example: a lineup of 3 with a
                                    // catalog of 8 shows sprites 4 to 6 and hides 7 to 11.
                                    List<CoinPriceInfo> coinPriceInfoList = Data.GetCoinPriceInfoList();
                                    for (int i = MENU_NUM; i < MENU_NUM + coinPriceInfoList.Count; i++)
                                    {
                                        if (i < f_coinPriceInfoList.Count + MENU_NUM)
                                        {
                                            Show(i);
                                        }
                                        else
                                        {
                                            Hide(i);
                                        }
                                    }
                                    break;
                                }
                        }
                        // Runs for both OK dialog types once any layout work is done.
                        EnableButton();
                        Task.EnableBackKey(BACK_KEY_GROUP);
                        EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                        break;
                    }
            }
        }

        /// <summary>
        /// 通信完了後の処理
        /// </summary>
        /// <param name="apiType">ApiType</param>
        /// <param name="apiBase">ApiBase</param>
        protected override void OnConnectEventEnded(Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            switch (apiType)
            {
                case Network.ApiType.PaymentCoinList:
                    {
                        PaymentCoinList paymentCoinList = (PaymentCoinList)apiBase;
                        // Nothing happens in this branch unless the response carries a shop ID
                        // list.
                        if (paymentCoinList.response != null && paymentCoinList.response.shopIds != null)
                        {
                            // Compares the stored lineup with the server's list position by
                            // position; a different length or any mismatched ID counts as a
                            // change.
                            if (f_coinPriceInfoList.Count > 0)
                            {
                                //IDをチェック
                                bool isDifference = false;
                                if (f_coinPriceInfoList.Count == paymentCoinList.response.shopIds.Count)
                                {
                                    int count = 0;
                                    foreach (int shopId in paymentCoinList.response.shopIds)
                                    {
                                        if (f_coinPriceInfoList[count].ID != shopId)
                                        {
                                            isDifference = true;
                                            break;
                                        }
                                        count++;
                                    }
                                }
                                else
                                {
                                    isDifference = true;
                                }

                                //IDが違うのでクリアしておく
                                if (isDifference)
                                {
                                    // Clearing the list makes the block below rebuild the lineup.
                                    f_coinPriceInfoList.Clear();
                                }
                            }

                            //クリア後データが空だったらデータを入れる
                            if (f_coinPriceInfoList.Count == 0)
                            {
                                // Each server ID is looked up in the full catalog, and IDs not
                                // found there are skipped, so the list can end up shorter than
                                // shopIds.
                                List<CoinPriceInfo> coinPriceInfoList = Data.GetCoinPriceInfoList();
                                foreach (int shopId in paymentCoinList.response.shopIds)
                                {
                                    CoinPriceInfo coinPriceInfo = coinPriceInfoList.Find(s => s.ID.Equals(shopId));
                                    if (coinPriceInfo != null)
                                    {
                                        f_coinPriceInfoList.Add(coinPriceInfo);
                                    }
                                }
                                
                                //スクロール判定
                                if (f_coinPriceInfoList.Count > SCROLL_ITEM_NUM)
                                {
                                    // Scrolling starts at 7 cards, that is, more than
                                    // SCROLL_ITEM_NUM = 6.
                                    f_scrollEnable = true;
                                }
                                else
                                {
                                    f_scrollEnable = false;
                                }

                                //メニューをロードしてないならロードする
                                if (!f_loaded)
                                {
                                    // First lineup: this starts OnLoad and OnLoaded, which build
                                    // the cards from the list just filled.
                                    Load();
                                }
                                else
                                {
                                    //ラインナップ更新
                                    f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
                                    // A later change shows an OK dialog, and OnEventEnded rebuilds
                                    // the layout when it closes.
                                    f_okDialog.InitParam(Data.GetSystemText("" + SYSTEM_TEXT_ID_LINEUP_CHANGE), null, 1162, OKDialog.WindowSize.Auto);
                                    f_okDialogType = OKDialogType.LineupChange;
                                }
                            }
                            else
                            {
                                // The lineup is unchanged, so nothing needs redrawing and input is
                                // simply restored, for example after the result dialog of a
                                // purchase.
                                EnableButton();
                                Task.EnableBackKey(BACK_KEY_GROUP);
                                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            }
                        }
                        break;
                    }
                case Network.ApiType.PaymentCoin:
                    {
                        // On success the saved values are updated locally from the catalog entry
                        // for f_paymentCoinID. Example: 100 coins and 200 gold, with totalCoin 55
                        // and a price of 30, become 155 coins and 170 gold.
                        sound.effect.PlayOneShot(Constant.SE_BUY, 0, 1, 1, 0);

                        // Captured before the update so the result dialog can show the count
                        // before and after.
                        string numPossesBefore = "" + Work.serverSaveData.coin;
                        Work.serverSaveData.coin += Data.GetCoinPriceInfo(f_paymentCoinID).totalCoin;
                        Work.serverSaveData.gold -= Data.GetCoinPriceInfo(f_paymentCoinID).gold;

                        f_numPossesCoin = Work.serverSaveData.coin;
                        f_numPossesGold = Work.serverSaveData.gold;

                        SetNumberValue(f_numPossesCoin, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "coin");
                        SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");

                        string possesCountAfter = "";
                        string systemText = Data.GetSystemText("" + SYSTEM_TEXT_ID_AFTER_PURCHASE);
                        // The num placeholder in the after-purchase text is replaced with the new
                        // coin count.
                        systemText = Data.ReplaceString(systemText, "num", "" + f_numPossesCoin);

                        possesCountAfter = "" + Work.serverSaveData.coin;

                        // An OK-only coin dialog; its OK exit makes OnEventEnded fetch the lineup
                        // again. Here before is less than after, so FinalizeDialog uses system
                        // text 106010 for the after value.
                        OpenFinalizeDialog(FinalizeDialog.TYPE_COIN, FinalizeDialog.DIALOG_TYPE_OK, systemText, numPossesBefore, possesCountAfter);
                        break;
                    }
            }
        }

        /// <summary>
        /// 通信エラー後の処理
        /// </summary>
        /// <param name="apiType">ApiType</param>
        /// <param name="apiBase">ApiBase</param>
        protected override void OnConnectEventErrored(Network.ApiType apiType, Evlelia.Api.Base apiBase)
        {
            switch (apiType)
            {
                case Network.ApiType.PaymentCoinList:
                    {
                        // For the listed error codes the screen exits at once with EXIT_CODE_BACK,
                        // calling Exit directly without the Close and wipe that EndProcessing
                        // performs.
                        PaymentCoinList api = (PaymentCoinList)apiBase;
                        Network.ErrorCode errorCode = Network.GetErrorCode(api);
                        switch (errorCode)
                        {
                            //システムエラー
                            case Network.ErrorCode.SystemError:
                            case Network.ErrorCode.ParamInvalid:
                            case Network.ErrorCode.UrlNotExists:
                            case Network.ErrorCode.EncodeInvalidFormat:
                            case Network.ErrorCode.ParamSizeOver:
                            case Network.ErrorCode.Authentication:
                                {
                                    f_exitCode = EXIT_CODE_BACK;
                                    Exit(f_exitCode);
                                    break;
                                }
                        }
                        break;
                    }
                case Network.ApiType.PaymentCoin:
                    {
                        PaymentCoin api = (PaymentCoin)apiBase;
                        Network.ErrorCode errorCode = Network.GetErrorCode(api);
                        switch (errorCode)
                        {
                            // These purchase errors return the shop to its idle state so that
                            // another card can be chosen.
                            case Network.ErrorCode.CoinSizeOver:
                            case Network.ErrorCode.CoinHaveSizeOver:
                            case Network.ErrorCode.GoldUseShort:
                                {
                                    //受注失敗

                                    //ボタンを再度押せるようにする
                                    EnableButton();
                                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                    Task.EnableBackKey(BACK_KEY_GROUP);
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// ボタン決定処理
        /// </summary>
        /// <param name="buttonName">選択ボタン名</param>
        /// <param name="spriteIndex">MenuSpriteの配列番号</param>
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            // Remembered so EndProcessing can wipe out from this button.
            f_decidedButtonName = buttonName;
            f_decidedButtonIndex = spriteIndex;
            switch (spriteIndex)
            {
                //戻るボタン
                case MENU_BUTTON_BACK:
                    {
                        // The back button closes the shop through the same path as the back key,
                        // but keeps the decided button for the wipe.
                        EndProcessing(EXIT_CODE_BACK);
                        break;
                    }
                //UI部分
                case MENU_UI_TOP:
                    {
                        switch (buttonName)
                        {
                            case "button_shop_gold":
                                {
                                    // The gold reward screen opens with shop input off; the
                                    // MovieRewardGold branch of OnEventEnded turns it back on.
                                    DisableButton();
                                    Task.DisableBackKey(BACK_KEY_GROUP);
                                    DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                                    f_movieRewardGold = (MovieRewardGold)CreateEvent(typeof(MovieRewardGold));
                                    break;
                                }
                        }
                        break;
                    }
                //コイン部分と決定部分
                default:
                    {
                        //コインパート
                        if (buttonName.IndexOf(GetCoinButtonName()) > -1)
                        {
                            // Card buttons are named button_coin_<i>; removing the prefix and
                            // parsing the rest gives the lineup index. Example: button_coin_3
                            // gives 3, which selects f_coinPriceInfoList[3]. A remainder that is
                            // not a number makes int.Parse throw FormatException.
                            int cardIndex = int.Parse(buttonName.Replace(GetCoinButtonName(), ""));
                            CoinPriceInfo coinPriceInfo = f_coinPriceInfoList[cardIndex];

                            //購入ID格納
                            f_paymentCoinID = coinPriceInfo.ID;

                            //ジェムが所持ジェム以下かチェック
                            if (coinPriceInfo.gold > Work.serverSaveData.gold)
                            {
                                //ジェムが足りません
                                string systemText = Data.GetSystemText("310003");

                                // Reached only when the price is above the held gold, so holding
                                // exactly the price is enough to buy. When the dialog ends, the
                                // OKDialog branch re-enables input.
                                f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
                                f_okDialog.InitParam(systemText, null, 1162, OKDialog.WindowSize.Auto);
                                f_okDialogType = OKDialogType.ShortageGold;
                            }
                            else
                            {
                                //決定ダイアログオープン
                                string finalizeText = "";
                                // Bonus cards use the bonus confirmation text, which also has its
                                // bonus placeholder filled.
                                if (coinPriceInfo.bonus > 0)
                                {
                                    finalizeText = Data.GetSystemText("" + SYSTEM_TEXT_ID_FINALIZE_DETAIL_BONUS);
                                    //変数置き換え
                                    finalizeText = Data.ReplaceString(finalizeText, "gold", "" + coinPriceInfo.gold);
                                    finalizeText = Data.ReplaceString(finalizeText, "coin", "" + coinPriceInfo.coin);
                                    finalizeText = Data.ReplaceString(finalizeText, "bonus", "" + coinPriceInfo.bonus);
                                }
                                else
                                {
                                    finalizeText = Data.GetSystemText("" + SYSTEM_TEXT_ID_FINALIZE_DETAIL);
                                    //変数置き換え
                                    finalizeText = Data.ReplaceString(finalizeText, "gold", "" + coinPriceInfo.gold);
                                    finalizeText = Data.ReplaceString(finalizeText, "coin", "" + coinPriceInfo.coin);
                                }

                                // Before and after gold for the dialog. Example: 500 held and a
                                // price of 120 give "500" and "380"; FinalizeDialog sees before >
                                // after and uses text 106000.
                                string numPossesBefore = "" + Work.serverSaveData.gold;
                                string possesCountAfter = "" + (Work.serverSaveData.gold - coinPriceInfo.gold);

                                // YES in this dialog leads to ConnectPaymentCoin with the ID
                                // stored above.
                                OpenFinalizeDialog(FinalizeDialog.TYPE_GOLD, FinalizeDialog.DIALOG_TYPE_YES_NO, finalizeText, numPossesBefore, possesCountAfter);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// バックキー決定処理
        /// </summary>
        protected override void OnBackKey()
        {
            // The back key has no decided button, so EndProcessing passes null to the wipe.
            f_decidedButtonName = null;
            f_decidedButtonIndex = -1;

            sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1, 1, 0);

            EndProcessing(EXIT_CODE_BACK);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // The sprite list covers the whole catalog, not just the lineup, so later lineup
            // changes only show or hide existing cards. Example: a catalog of 8 gives 12 names,
            // and slots 4 to 11 all use COIN_NAME.
            List<CoinPriceInfo> coinPriceInfoList = Data.GetCoinPriceInfoList();
            string[] names = new string[MENU_NUM + coinPriceInfoList.Count];

            for (int i = 0; i < MENU_NUM; i++)
            {
                names[i] = MenuNames[i];
            }

            for (int i = 0; i < coinPriceInfoList.Count; i++)
            {
                names[MENU_NUM + i] = COIN_NAME;
            }

            // MenuPrefabs（親Prefab名）のインスタンスを作り、各MenuSpriteにセットする
            SetData(names, MENU_UI_CENTER, true, true, true);

            // The top UI gets depth 256 and its shop buttons 257; the bottom UI gets 0 and its
            // scroll view 1.
            SetDepth(256, MENU_UI_TOP);

            SetDepth(257, MENU_UI_TOP, "button_shop_coin");
            SetDepth(257, MENU_UI_TOP, "button_shop_gold");

            SetDepth(0, MENU_UI_BOTTOM);
            SetDepth(1, MENU_UI_BOTTOM, SCROLL_NAME);

            SetNumberValue(f_numPossesCoin, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "coin");
            SetNumberValue(f_numPossesGold, MenuSprite.AlignmentType.Right, false, 1, "number_00_2", "gold");

            // The coin shop button is hidden on this screen, while the gold button stays
            // available.
            Hide(MENU_UI_TOP, "button_shop_coin");

            SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_UI_TOP);
            SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_UI_BOTTOM);

            // Captured before any scrolling so the lineup-change handler can restore these values.
            f_scrollClipRange = GetScrollClipRange(MENU_UI_BOTTOM, SCROLL_NAME);
            f_scrollClipOffsetPosition = GetScrollClipOffset(MENU_UI_BOTTOM, SCROLL_NAME);
            f_scrollPosition = GetPosition(MENU_UI_BOTTOM, SCROLL_NAME);

            //スクロールないならポジション中央に修正
            if (!f_scrollEnable)
            {
                // The same centring as in the lineup-change handler: the grid moves 90 * (n - 1)
                // to the left for n cards. With an empty lineup, n - 1 is -1 and the grid moves 90
                // to the right.
                float posX = (GRID_WIDTH_SIZE / 2 * (f_coinPriceInfoList.Count - 1));
                Vector3 gridPosition = new Vector3(-posX, 0, 0);
                SetPosition(gridPosition, MENU_UI_BOTTOM, "grid");
            }
            else
            {
                Vector3 gridPosition = new Vector3(-450, 0, 0);
                SetPosition(gridPosition, MENU_UI_BOTTOM, "grid");
            }

            GameObject gameObject = GetGameObject(MENU_UI_BOTTOM, "grid");
            if (gameObject != null)
            {
                f_defaultUIGrid = gameObject.GetComponent<UIGrid>();
            }
            
            // Every card is named button_coin_<i>, parented to the grid, placed 180 apart and
            // hidden; which cards are shown is decided afterwards.
            for (int i = 0; i < coinPriceInfoList.Count; i++)
            {
                int index = MENU_NUM + i;
                SetName(GetCoinButtonName(i), index, COIN_NAME);
                SetParent(GetGameObject(MENU_UI_BOTTOM, "grid"), index);
                // Only x is laid out; the card keeps the y and z of its prefab.
                SetPosition(GRID_WIDTH_SIZE * i, GetPosition(index).y, GetPosition(index).z, index);
                Hide(index);
            }

            SetSprite("bg_shop_coin", MENU_UI_CENTER, "1");
            SetText(Data.GetSystemText("" + SYSTEM_TEXT_ID_SERIF), MENU_UI_CENTER, "text_comment");
            // The back button plays the cancel sound when decided.
            SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);
        }

        /// <summary>
        /// コインの値段情報を各カードにセットする
        /// </summary>
        private void SetCoinPriceInfoInCard()
        {
            // Fills only the first f_coinPriceInfoList.Count cards; cards beyond that keep their
            // earlier text and are hidden by the callers.
            for (int i = 0; i < f_coinPriceInfoList.Count; i++)
            {
                CoinPriceInfo coinPriceInfo = f_coinPriceInfoList[i];
                int index = MENU_NUM + i;
                // The coin count goes into the num placeholder of the coin text template, while
                // gold is shown as a bare number.
                SetText(Data.ReplaceString(Data.GetSystemText("" + SYSTEM_TEXT_NUM_COIN), "num", "" + coinPriceInfo.coin), index, "text_coin");
                SetText(coinPriceInfo.gold + "", index, "text_gold");

                // The bonus balloon and text appear only when bonus > 0 and are hidden otherwise,
                // so a reused card does not keep an earlier bonus.
                if (coinPriceInfo.bonus > 0)
                {
                    string systemText = Data.ReplaceString(Data.GetSystemText("" + SYSTEM_TEXT_ID_BONUS), "num", "" + coinPriceInfo.bonus);
                    SetText(systemText, index, "text_omake");
                    Show(index, "balloon");
                    Show(index, "text_omake");
                }
                else
                {
                    Hide(index, "balloon");
                    Hide(index, "text_omake");
                }
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <param name="exitCode">このUIを呼び出したクラスに渡したい終了コード</param>
        private void EndProcessing(int exitCode)
        {
            //======================================
            // 終了コードを親クラスのメンバにセットする
            //======================================
            f_exitCode = exitCode;
            //選択ボタンの点滅を止める
            GameObject selectedButton = null;
            // The index is -1 after the back key, so the wipe then gets a null button.
            if (f_decidedButtonIndex > -1)
            {
                // Looks up the button part named buttonName inside the decided sprite.
                selectedButton = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
            }
            Work.wipe.WipeOut(selectedButton);

            // Input is left off because the screen is closing.
            DisableButton();
            Task.DisableBackKey(BACK_KEY_GROUP);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            Close(0);
        }

        /// <summary>
        /// 確認ダイアログオープン
        /// </summary>
        /// <param name="type">種類</param>
        private void OpenFinalizeDialog(int type, int dialogType, string text, string before, string after)
        {
            // Shop input is turned off before the dialog opens; the FinalizeDialog branch of
            // OnEventEnded decides when it comes back.
            DisableButton();
            Task.DisableBackKey(BACK_KEY_GROUP);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            // InitParam picks the prefab and starts loading, so it is called right after
            // CreateEvent.
            f_finalizeDialog = (FinalizeDialog)CreateEvent(typeof(FinalizeDialog));
            f_finalizeDialog.InitParam(type, dialogType, text, before, after);
        }

        /// <summary>
        /// YesNoダイアログオープン
        /// </summary>
        /// <param name="text">文言</param>
        private void OpenYesNoDialog(string text)
        {
            DisableButton();
            Task.DisableBackKey(BACK_KEY_GROUP);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_yesNoDialog = (YesNoDialog)CreateEvent(typeof(YesNoDialog));
            f_yesNoDialog.InitParam(text, null, 1024, YesNoDialog.WindowSize.Auto);
        }

        /// <summary>
        /// 購入通信
        /// </summary>
        private void ConnectPaymentCoin()
        {
            // Buttons and scroll are still off from the confirmation dialog, and the back key is
            // turned off here as well.
            Task.DisableBackKey(BACK_KEY_GROUP);
            PaymentCoin api = new PaymentCoin();
            // f_paymentCoinID was set when the card was pressed.
            api.request.coinShopId = f_paymentCoinID;
            ConnectEvent(api);
        }
        
        /// <summary>
        /// コインボタンのオブジェクト名を取得
        /// </summary>
        /// <param name="index">カードNo</param>
        /// <returns>オブジェクト名</returns>
        private string GetCoinButtonName(int index = -1)
        {
            // With no argument it returns the bare prefix, which is used to match and strip card
            // names; with an index it returns the full name. Example: 2 gives button_coin_2.
            string name = "button_coin_";
            if (index != -1)
            {
                name += index;
            }
            return name;
        }
    }
}
