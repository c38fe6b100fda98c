/*
 * Shows a read-only breakdown of the player's gold: free, paid and their total, taken from
 * Work.serverSaveData when the popup loads. Loading, opening and closing follow the menu lifecycle
 * (OnReady → OnLoaded → OnOpened). The close button and the back key both go through
 * EndProcessing, whose Close leads to OnLastClosed and Exit.
 */
using UnityEngine;

namespace Evlelia
{
    /// <summary>
    /// 内訳
    /// </summary>
    public class ItemizeDialog : Menu
    {
        // メニュー
        private const int MENU_POP = 0;

        // Backキー
        const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.D;

        // リソースパス
        public static readonly string[] MenuNames = new string[]
        {
            Url.MENU_PATH + "shop/popup_shop_itemize",
        };

        /// <summary>
        /// リソースロード
        /// </summary>
        protected override void OnReady()
        {
            SetBackKeyGroup(BACK_KEY_GROUP);
            // The back key is held off until OnOpened, once the popup is fully shown.
            Task.DisableBackKey(BACK_KEY_GROUP);
            SetName("ItemizeDialog");
            Load(MENU_POP);
        }

        /// <summary>
        /// ロード
        /// </summary>
        protected override void OnLoaded(int groupNo)
        {
            Init();
            Open(MENU_POP);
            ShowBase();
        }

        /// <summary>
        /// オープン
        /// </summary>
        protected override void OnOpened(int groupNo)
        {
            EnableButton();
            Task.EnableBackKey(BACK_KEY_GROUP);
        }

        /// <summary>
        /// クローズ
        /// </summary>
        protected override void OnLastClosed()
        {
            // Runs after the Close issued by EndProcessing.
            Exit();
        }

        /// <summary>
        /// ボタン
        /// </summary>
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            switch(spriteIndex)
            {
            case 0:
                switch(buttonName)
                {
                case "button_close":			// 閉じる
                    EndProcessing();
                    break;
                }
                break;
            }
        }

        /// <summary>
        ///	Back
        /// </summary>
        protected override void OnBackKey()
        {
            sound.effect.PlayOneShot(Constant.SE_CANCEL);
            EndProcessing();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            SetData(MenuNames);

            // 深度
            SetDepth(1024);
            // Puts the close button above the 1024 popup layer so it receives touches.
            SetDepth(1025, MENU_POP, "button_close");

            // 説明
            string text = Data.GetSystemText("220050");
            SetText(text, MENU_POP, "text_1");
            text = Data.GetSystemText("220090");
            SetText(text, MENU_POP, "text_2");

            // 所有G
            text = Data.GetSystemText("220060");
            SetText(text, MENU_POP, "text_free");

            text = Data.GetSystemText("220070");
            SetText(text, MENU_POP, "text_pay");

            text = Data.GetSystemText("220080");
            SetText(text, MENU_POP, "text_total");

            // 所有Gの数
            text = Data.GetSystemText("101050");
            // All three counts share one template; the total is summed here, e.g. 300 free + 1200
            // charged gives 1500.
            text = Data.ReplaceString(text, "num", Work.serverSaveData.numFreeGold.ToString());
            SetText(text, MENU_POP, "text_free_number");
            text = Data.GetSystemText("101050");
            text = Data.ReplaceString(text, "num", Work.serverSaveData.numChargeGold.ToString());
            SetText(text, MENU_POP, "text_pay_number");
            text = Data.GetSystemText("101050");
            text = Data.ReplaceString(text, "num", (Work.serverSaveData.numChargeGold + Work.serverSaveData.numFreeGold).ToString());
            SetText(text, MENU_POP, "text_total_number");

            // ボタン
            SetButtonSound("button_close", MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        private void EndProcessing()
        {
            // ボタン消す
            DisableButton();
            // Input is disabled before Close so a second press cannot start another close.
            Task.DisableBackKey(BACK_KEY_GROUP);

            // 閉じる
            Close(MENU_POP);
            HideBase();
        }
    }
}
