/*
 * Shows a confirmation or result popup that compares a before amount with an after amount, using
 * either yes/no buttons or a single OK button. The caller creates it, then InitParam stores the
 * texts, picks one of four popup prefabs by type and calls Load, and OnLoaded builds the popup in
 * Init and opens it. A button or the back key sets f_exitCode through EndProcessing and closes the
 * popup, and OnLastClosed passes that code to Exit for the caller to read. SetTextPosition can be
 * called before or after loading; an early call is stored and applied in Init.
 */
using UnityEngine;

/// <summary>
/// ジェム・体力を使用する確認ダイアログ表示
/// </summary>
namespace Evlelia
{
    public class FinalizeDialog : Menu
    {
        /// <summary>
        /// Exit codes read by the caller: YES and NO come from the yes/no layout, OK from the OK
        /// layout.
        /// </summary>
        public const int EXIT_CODE_YES = 0;
        public const int EXIT_CODE_NO = 1;
        public const int EXIT_CODE_OK = 2;

        /// <summary>
        /// Chooses the button layout: DIALOG_TYPE_OK shows only button_ok, and DIALOG_TYPE_YES_NO
        /// shows button_yes and button_no.
        /// </summary>
        public const int DIALOG_TYPE_OK = 0;
        public const int DIALOG_TYPE_YES_NO = 1;

        /// <summary>
        /// ダイアログ種類
        /// </summary>
        public const int TYPE_COIN = 0;
        /// <summary>
        /// The four types map one-to-one onto MenuNames through the MENU_TYPE_* constants in
        /// InitParam.
        /// </summary>
        public const int TYPE_GOLD = 1;
        public const int TYPE_STAMINA = 2;
        public const int TYPE_ITEM = 3;

        /// <summary>
        /// メニュー種類
        /// </summary>
        private const int MENU_TYPE_COIN = 0;
        private const int MENU_TYPE_GOLD = 1;
        private const int MENU_TYPE_STAMINA = 2;
        private const int MENU_TYPE_ITEM = 3;

        private const int MENU_POP = 0;
        private const int MENU_NUM = 1;

        /// <summary>
        /// Public so the caller can preload these prefabs; the coin shop loads them in its OnLoad.
        /// </summary>
        public static readonly string[] MenuNames = 
        {
            "MenuPrefabs/shop/popup_shop_finalize_coin",
            "MenuPrefabs/shop/popup_shop_finalize_gold",
            "MenuPrefabs/shop/popup_shop_finalize_guts",
            "MenuPrefabs/common/popup_finalize_pill"
        };

        const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.D;

        private string f_detailText = "";

        private string f_beforeText = "";
        private string f_afterText = "";

        private int f_type = -1;

        private int f_dialogType = -1;

        /// <summary>
        /// A single slot holding the prefab chosen by InitParam; an unknown type leaves it null.
        /// </summary>
        private string[] f_menuNames = new string[MENU_NUM];

        /// <summary>
        /// Positive infinity means no position was requested; SetTextPosition stores a point here
        /// when it is called before loading.
        /// </summary>
        private Vector2 f_textPoint = new Vector2(float.PositiveInfinity, float.PositiveInfinity);

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected override void OnReady()
        {
            //======================================
            // バックキーグループセット
            //======================================
            SetBackKeyGroup(BACK_KEY_GROUP);
            // The back key stays off until OnOpened.
            Task.DisableBackKey(BACK_KEY_GROUP);
            SetName("FinalizeDialog");
        }

        /// <summary>
        /// ロード完了処理
        /// </summary>
        /// <param name="groupNo">SetResourcesListで定義されたグループ番号</param>
        protected override void OnLoaded(int groupNo)
        {
            Init();

            //======================================
            // UIを開く
            //======================================
            Open(MENU_POP);

            // Paired with HideBase in EndProcessing.
            ShowBase();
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

            // 決定ボタン有効
            EnableButton();
        }

        /// <summary>
        /// 最終クローズ処理
        /// </summary>
        protected override void OnLastClosed()
        {
            // Hands over the code that EndProcessing set, so the caller's GetExitCode reads the
            // button that was pressed.
            Exit(f_exitCode);
        }
        
        /// <summary>
        /// ボタン決定処理
        /// </summary>
        /// <param name="buttonName">選択ボタン名</param>
        /// <param name="spriteIndex">MenuSpriteの配列番号</param>
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            switch (spriteIndex)
            {
                //ポップ部分
                case MENU_POP:
                    {
                        switch (buttonName)
                        {
                            //決定
                            case "button_yes":
                                {
                                    EndProcessing(EXIT_CODE_YES);
                                    break;
                                }
                            //もどる
                            case "button_no":
                                {
                                    EndProcessing(EXIT_CODE_NO);
                                    break;
                                }
                            case "button_ok":
                                {
                                    EndProcessing(EXIT_CODE_OK);
                                    break;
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
            // The back key follows the visible buttons: the OK layout exits with OK and the yes/no
            // layout with NO, while any other dialog type ignores the key.
            switch (f_dialogType)
            {
                case DIALOG_TYPE_OK:
                    {
                        sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1, 1, 0);
                        EndProcessing(EXIT_CODE_OK);
                        break;
                    }
                case DIALOG_TYPE_YES_NO:
                    {
                        sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1, 1, 0);
                        EndProcessing(EXIT_CODE_NO);
                        break;
                    }
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // MenuPrefabs（親Prefab名）のインスタンスを作り、各MenuSpriteにセットする
            SetData(f_menuNames, 0, true, true, true);
            
            SetDepth(1024);
            SetDepth(1025, 0, "button_yes");
            SetDepth(1025, 0, "button_no");
            SetDepth(1025, 0, "button_ok");

            // before and after must be integer strings or int.Parse throws. before > after (a
            // spend) selects text 106000; otherwise (a gain or no change) it selects 106010, and
            // both insert the after value as num.
            int before = int.Parse(f_beforeText);
            int after = int.Parse(f_afterText);
            string partsOfFinalizeText = "";
            if (before > after)
            {
                partsOfFinalizeText = Data.ReplaceString(Data.GetSystemText("" + 106000), "num", f_afterText);
            }
            else
            {
                partsOfFinalizeText = Data.ReplaceString(Data.GetSystemText("" + 106010), "num", f_afterText);
            }

            // The detail text and the before value are shown as given, and the after slot gets the
            // text built above.
            SetText(f_detailText, 0, "text_1");
            SetText(f_beforeText, 0, "text_gold_before");
            SetText(partsOfFinalizeText, 0, "text_gold_after");

            SetButtonSound("button_no", MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, 0);

            //ダイアログ種類で表示を出し分ける
            switch (f_dialogType)
            {
                // Only the buttons of the chosen layout remain visible.
                case DIALOG_TYPE_OK:
                    {
                        Hide(0, "button_yes");
                        Hide(0, "button_no");
                        break;
                    }
                case DIALOG_TYPE_YES_NO:
                    {
                        Hide(0, "button_ok");
                        break;
                    }
            }

            //変更してるならテキストの位置を調整する
            if (f_textPoint.x != float.PositiveInfinity)
            {
                // Only x is checked because SetTextPosition sets x and y together; this runs when
                // SetTextPosition was called before Init, while f_menuSprites was still empty.
                SetTextPosition(f_textPoint.x, f_textPoint.y);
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

            // Buttons and back key are turned off so the dialog takes no further input while it
            // closes.
            DisableButton();
            Task.DisableBackKey(BACK_KEY_GROUP);
            Close();
            HideBase();
        }

        /// <summary>
        /// パラメーターセット
        /// </summary>
        /// <param name="type">表示パーツの種類</param>
        /// <param name="dialogType">ダイアログの種類(YesNoか、OKのみか)</param>
        /// <param name="text">文言</param>
        /// <param name="before">変更前の数</param>
        /// <param name="after">変更後の数</param>
        public void InitParam(int type, int dialogType, string text, string before, string after)
        {
            f_type = type;
            f_dialogType = dialogType;
            f_detailText = text;
            f_beforeText = before;
            f_afterText = after;

            // An unknown type leaves the prefab slot unset.
            switch (f_type)
            {
                case TYPE_COIN:
                    {
                        f_menuNames[MENU_POP] = MenuNames[MENU_TYPE_COIN];
                        break;
                    }
                case TYPE_GOLD:
                    {
                        f_menuNames[MENU_POP] = MenuNames[MENU_TYPE_GOLD];
                        break;
                    }
                case TYPE_STAMINA:
                    {
                        f_menuNames[MENU_POP] = MenuNames[MENU_TYPE_STAMINA];
                        break;
                    }
                case TYPE_ITEM:
                    {
                        f_menuNames[MENU_POP] = MenuNames[MENU_TYPE_ITEM];
                        break;
                    }
            }
            // Loading starts here, so every field must already be set; OnLoaded and Init read
            // them.
            Load();
        }

        /// <summary>
        /// 文言の座標を設定する
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetTextPosition(float x, float y)
        {
            //もしロード開始している場合は、MenuSpriteのポジションを指定する
            if (f_menuSprites.Count > 0)
            {
                // Once menu sprites exist, the text_1 part is moved directly and keeps its current
                // z.
                SetPosition(x, y, GetPosition(0, "text_1").z, 0, "text_1");
            }
            else
            {
                f_textPoint.Set(x, y);
            }
        }

        /// <summary>
        /// Vector2 overload that forwards to the float version.
        /// </summary>
        public void SetTextPosition(Vector2 point)
        {
            SetTextPosition(point.x, point.y);
        }
    }
}
