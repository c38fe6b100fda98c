/*
 * Shows a subtraction puzzle made from random numbers, reads the typed answer from the on-screen
 * keyboard, and turns the outcome into an exit code. OnLoaded builds the question and stores the
 * correct answer. OnUpdate watches for the keyboard closing and parses what was typed. Pressing a
 * button or the back key records a button name in the base Dialog's f_decidedButtonName. OnClosed
 * then maps that name and the stored input to success, failure, no input or close.
 */
using System;
using UnityEngine;
using Random = Evlelia.Random;

namespace Evlelia
{
    /// <summary>
    /// 算数の問題ダイアログ
    /// </summary>
    public class MathProblemDialog : Dialog
    {
        // 終了コード
        public const int EXIT_CODE_SUCCESS = 0;		// 正解
        public const int EXIT_CODE_FAILED = 1;		// 不正解
        public const int EXIT_CODE_NOT_INPUT = 2;	// 未入力
        public const int EXIT_CODE_CLOSE = 3;		// 閉じる

        // メニュー
        private const int MENU_POPUP = 0;

        // ボタン名称
        private const string BUTTON_NAME_TEXT_BOX = "button_box_answer";
        private const string BUTTON_NAME_OK = "button_ok";
        private const string BUTTON_NAME_CLOSE = "button_close";

        // リソースパス
        private static readonly string[] MenuNames = new string[]
        {
            Url.MENU_PATH + "shop/popup_shop_question_input",
        };

        // ローカルフィールド
        private bool f_textBoxOpened = false;
        /// <summary>
        /// The correct result and the last successfully parsed answer.
        /// </summary>
        private int f_answer = 0;
        private int f_inputValue = 0;
        /// <summary>
        /// Stays empty until some keyboard text parses as an integer; OnClosed uses this to tell
        /// "no input" apart from a wrong answer.
        /// </summary>
        private string f_inputString = string.Empty;

        /// <summary>
        /// 更新
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            // f_textBoxOpened is set when the keyboard opens, so this block runs once per keyboard
            // session, right after it closes.
            if (f_textBoxOpened && !input.keyboard.IsOpen())
            {
                EnableButton();
                Task.EnableBackKey(Task.BackKeyGroup.B);
                f_textBoxOpened = false;
                try
                {
                    // The integer is parsed before the string is stored, so on a FormatException
                    // both keep their earlier values; the label shows the parsed number, so "007"
                    // displays as "7".
                    f_inputValue = int.Parse(input.keyboard.GetText());
                    f_inputString = input.keyboard.GetText();
                    SetText(f_inputValue.ToString(), MENU_POPUP, "text_answer");
                }
                catch (FormatException e)
                {
                    // テキストボックスにアルファベットが入力された際の想定外エラー
                    // ここでエラーが出ても特に処理は必要ないのでデバッグ表示するのみ
                    DebugPrint(e.ToString());
                }
            }
        }

        /// <summary>
        /// リソースロード
        /// </summary>
        protected override void OnReady()
        {
            SetName("MathProblemDialog");
            SetBackKeyGroup(Task.BackKeyGroup.B);
            Load(MENU_POPUP);
        }

        /// <summary>
        /// ロード
        /// </summary>
        protected override void OnLoad(int groupNo)
        {
			resourceLoader.LoadRsPrefab(MenuNames);
        }

        /// <summary>
        /// ロード
        /// </summary>
        protected override void OnLoaded(int groupNo)
        {
            SetData(MenuNames);
            // The popup goes at 513; OnOpen lowers the base sprite to 512 beneath it.
            SetDepth(513, MENU_POPUP, null, null, true);
			SetText(Data.GetSystemText("220310"), MENU_POPUP, "text_1");
			SetText(Data.GetSystemText("220320"), MENU_POPUP, "text_2");
            int first = Random.NextInt(99, 10);
            int second = Random.NextInt(9, 2);
            // The answer always equals the third random draw: with first 12, second 3 and draw 20,
            // subtrahend is 36−20=16 and the answer is 36−16=20.
            int subtrahend = first * second - Random.NextInt(first * second - 10, 10);
            f_answer = first * second - subtrahend;
            string question = Data.GetSystemText("220330");
            question = Data.ReplaceString(question, "a", first.ToString());
            question = Data.ReplaceString(question, "b", second.ToString());
            question = Data.ReplaceString(question, "c", subtrahend.ToString());
            SetText(question, MENU_POPUP, "text_question");
            SetText(string.Empty, MENU_POPUP, "text_answer");
            SetButtonSound(BUTTON_NAME_CLOSE, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
            Open(MENU_POPUP);
        }

        /// <summary>
        /// オープン
        /// </summary>
        protected override void OnOpen(int groupNo)
        {
            base.OnOpen(groupNo);
            // Keeps the base sprite one step under the 513 popup.
            Menu.f_baseSprite.SetDepth(512, false);
        }
        /// <summary>
        /// オープン
        /// </summary>
        protected override void OnOpened(int groupNo)
        {
			EnableButton();
            Task.EnableBackKey(Task.BackKeyGroup.B);
        }
        /// <summary>
        /// ボタンが押された
        /// </summary>
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            if (buttonName == BUTTON_NAME_TEXT_BOX)
            {
                f_textBoxOpened = true;
                input.keyboard.Open(string.Empty, 16);
                DisableButton();
                Task.DisableBackKey(Task.BackKeyGroup.B);
            }
            else
            {
                // Any other button records its name and marks the menu decided; the popup is
                // closed here unless f_decideOption is Ready.
                f_decidedButtonName = buttonName;
                f_menuDecided = true;
                DisableButton();
                Task.DisableBackKey(Task.BackKeyGroup.B);
                if (f_decideOption != DecideOption.Ready)
                {
                    Close(MENU_POPUP);
                }
            }
        }

        /// <summary>
        /// クローズ
        /// </summary>
        protected override void OnClosed(int groupNo)
        {
            // The order matters: close wins over everything, then missing input, then the answer
            // comparison.
            if (f_decidedButtonName == BUTTON_NAME_CLOSE)
            {
                f_exitCode = EXIT_CODE_CLOSE;
            }
            else if (String.IsNullOrEmpty(f_inputString))
            {
                f_exitCode = EXIT_CODE_NOT_INPUT;
            }
            else if (f_inputValue == f_answer)
            {
                f_exitCode = EXIT_CODE_SUCCESS;
            }
            else
            {
                f_exitCode = EXIT_CODE_FAILED;
            }
            base.OnClosed(groupNo);
        }

        /// <summary>
        /// BackKey
        /// </summary>
        protected override void OnBackKey()
        {
            sound.effect.PlayOneShot(Constant.SE_CANCEL);
            Task.DisableBackKey(Task.BackKeyGroup.B);
            // Recording the close button name makes OnClosed report EXIT_CODE_CLOSE for the back
            // key.
            f_decidedButtonName = BUTTON_NAME_CLOSE;
            DisableButton();
            Close(MENU_POPUP);
        }
    }
}
