/*
 * Runs the classroom menu screen, from which the player goes to team edit, the list of names, the
 * collection, or back home. OnReady starts loading the background group, OnLoaded sets depths and
 * sounds, opens the screen, shows the header and footer and wipes in, and OnOpened then enables
 * either one tutorial target or full control. A decided button or the back key stores the button
 * name and closes the background. OnClose disables control and wipes out, and OnClosed turns the
 * stored name into an exit code. Every frame, the header dialog state turns control off or on
 * through f_controlEnabled.
 */
using UnityEngine;

namespace Evlelia
{
    /// <summary>
    /// メニュー画面(教室)クラス
    /// </summary>
    public class Classroom : MenuEx
    {
        //-----<定数>-----
        /// <summary>
        /// 終了コード
        /// </summary>
        public const int EXIT_CODE_TEAM_EDIT = 0;
        /// <summary>
        /// EXIT_CODE_DATA has the same value as EXIT_CODE_LIST_OF_NAMES (1), so a caller cannot
        /// tell the two apart by exit code.
        /// </summary>
        public const int EXIT_CODE_LIST_OF_NAMES = 1;
        public const int EXIT_CODE_DATA = EXIT_CODE_LIST_OF_NAMES;
        public const int EXIT_CODE_HOME = 2;
        public const int EXIT_CODE_COLLECTION = 3;

        // メニュー番号
        private const int MENU_BG = 0;
        /// <summary>
        /// These numbers match the order of the paths in MenuNames (background 0, UI 1, back button
        /// 2), so the two must be changed together.
        /// </summary>
        private const int MENU_UI = 1;
        private const int MENU_BACK = 2;

        /// <summary>
        /// ボタン名
        /// </summary>
        private const string BUTTON_NAME_BACK = "MenuPrefabs/common/button_back";
        /// <summary>
        /// Unlike the other button names, this is the full prefab path, the same string as the back
        /// entry in MenuNames. OnBackKey stores it so that OnClosed maps the key to EXIT_CODE_HOME.
        /// </summary>
        private const string BUTTON_NAME_TEAM_EDIT = "button_formation";
        private const string BUTTON_NAME_LIST_OF_NAMES = "button_list";
        private const string BUTTON_NAME_COLLECTION = "button_collection";

        //-----<変数>-----
        /// <summary>
        /// コントロールの有効・無効
        /// </summary>
        private bool f_controlEnabled = true;

        /// <summary>
        /// 押されたボタン名
        /// </summary>
        private string f_decidedButtonName;
        /// <summary>
        /// 押されたボタンのインデックス
        /// </summary>
        private int f_decidedButtonIndex = -1;

        //-----<関数>-----
        /// <summary>
        /// メニューのディレクトリ名＋メニュー名
        /// </summary>
        private static readonly string[] MenuNames = new string[]
		{
			"MenuPrefabs/classroom/bg_classroom",
			"MenuPrefabs/classroom/ui_classroom",
			"MenuPrefabs/common/button_back",
		};

        /// <summary>
        /// 毎フレーム呼ばれるメソッドです。
        /// </summary>
        public override void OnUpdate()
        {
            // The base update runs first, and then the header dialog is checked once per frame.
            base.OnUpdate();

            CheckHeaderDialogOpened();
        }

        /// <summary>
        /// タスクの開始直後に呼ばれるメソッド
        /// </summary>
        protected override void OnReady()
        {
            SetName("Classroom");

            Load(MENU_BG);
        }

        /// <summary>
        /// 読み込み時に呼ばれるメソッド
        /// </summary>
        protected override void OnLoad(int groupNo)
        {
            // All three prefabs are requested in one call, whatever groupNo is.
            resourceLoader.LoadRsPrefab(MenuNames);
        }

        /// <summary>
        /// 読み込み完了時に呼ばれるメソッド
        /// </summary>
        protected override void OnLoaded(int groupNo)
        {
            SetData(MenuNames, MENU_BG, true, true, true);

            // The background is at depth 0 and the UI at 64. The three buttons are at 65 so they
            // draw above the rest of the UI.
            SetDepth(0, MENU_BG);
            SetDepth(64, MENU_UI);
            SetDepth(65, MENU_UI, BUTTON_NAME_TEAM_EDIT);
            SetDepth(65, MENU_UI, BUTTON_NAME_LIST_OF_NAMES);
            SetDepth(65, MENU_UI, BUTTON_NAME_COLLECTION);

            // Team edit and list buttons get an empty decided sound, and the collection button is
            // given none. Only the back button plays the cancel sound effect.
            SetButtonSound(BUTTON_NAME_TEAM_EDIT, MenuSprite.ButtonStatus.Decided, string.Empty, MENU_UI);
            SetButtonSound(BUTTON_NAME_LIST_OF_NAMES, MenuSprite.ButtonStatus.Decided, string.Empty, MENU_UI);

            SetButtonSound(BUTTON_NAME_BACK, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BACK);

            Open(MENU_BG);

            Work.home.OpenHeader();
            // The footer receives the back-button sprite, so the back button is shown inside the
            // footer.
            Work.home.OpenFooter(new MenuSprite[] { GetMenuSprite(MENU_BACK) });
            Work.wipe.WipeIn(20);
        }

        /// <summary>
        /// 開いた完了時に呼ばれるメソッド
        /// </summary>
        protected override void OnOpened(int groupNo)
        {
            // In tutorial 21 only the team edit button is enabled, with a tap marker on it. In
            // tutorial 31 only the back button and back key are enabled, with a finger pointer.
            // Otherwise all controls are enabled.
            if (Work.serverSaveData.IsPlayableTutorialID(21))
            {
                // ヘッダーのボタンを押下不可にする
                Work.home.DisableButtonInHeader();

                EnableButton(MENU_UI, BUTTON_NAME_TEAM_EDIT);

                Vector3 position = GetPosition(MENU_UI, BUTTON_NAME_TEAM_EDIT);
                Work.tutorial.OpenTap(position, 1088);
            }
            else if(Work.serverSaveData.IsPlayableTutorialID(31))
            {
                // ヘッダーのボタンを押下不可にする
                Work.home.DisableButtonInHeader();

                EnableButton(MENU_BACK, BUTTON_NAME_BACK);

                Task.EnableBackKey(Task.BackKeyGroup.A);

                // The pointer takes x from GetPosition, y from GetPositionTransform, and a z of 0.
                Vector3 position = new Vector3();
                position.x = GetPosition(MENU_BACK, "button").x;
                position.y = GetPositionTransform(MENU_BACK, "button").y;
                position.z = 0f;
                Work.tutorial.OpenFingerLow(position, 1088);
            }
            else
            {
                EnableControl();
            }
        }

        /// <summary>
        /// ボタンが押された時に呼ばれるメソッド
        /// NOTE:ButtonManagerにより呼ばれます
        /// </summary>
        /// <param name="buttonName">押されたボタン名</param>
        /// <param name="spriteIndex">押されたオブジェクトのSpriteIndex</param>
        protected override void OnButtonDecided(string buttonName, int spriteIndex)
        {
            // Both values are kept for later: OnClose uses the sprite index to find the pressed
            // button for the wipe, and OnClosed uses the name to choose the exit code.
            f_decidedButtonName = buttonName;
            f_decidedButtonIndex = spriteIndex;

            // 押されたボタンに応じて再生するボイスを切り替え
            PlayVoice(f_decidedButtonName);

            // Only these four names close the screen. Any other name only reaches PlayVoice, which
            // does nothing for it.
            switch (f_decidedButtonName)
            {
                case BUTTON_NAME_TEAM_EDIT:
                case BUTTON_NAME_LIST_OF_NAMES:
                case BUTTON_NAME_BACK:
                case BUTTON_NAME_COLLECTION:
                    Close(MENU_BG);
                    break;
            }
        }

        /// <summary>
        /// 閉じた時に呼ばれるメソッド
        /// </summary>
        protected override void OnClose(int groupNo)
        {
            base.OnClose(groupNo);

            // Both tutorial markers are closed if either tutorial step is active.
            if (Work.serverSaveData.IsPlayableTutorialID(21)
                || Work.serverSaveData.IsPlayableTutorialID(31))
            {
                Work.tutorial.CloseTap();
                Work.tutorial.CloseFingerLow();
            }
            DisableControl();

            GameObject clockHandObject = null;
            // The index stays -1 when no button was decided, for example when the back key is the
            // first input. WipeOut then receives a null object.
            if (f_decidedButtonIndex > -1)
            {
                clockHandObject = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
            }
            Work.wipe.WipeOut(clockHandObject);
        }

        /// <summary>
        /// 閉じ終わった時に呼ばれるメソッド
        /// </summary>
        protected override void OnClosed(int groupNo)
        {
            Work.home.CloseHeader();
            Work.home.CloseFooter();

            // If the stored name matches no case, for example when it is null, the exit code stays
            // -1.
            int exitCode = -1;
            switch (f_decidedButtonName)
            {
                case BUTTON_NAME_TEAM_EDIT:
                    exitCode = EXIT_CODE_TEAM_EDIT;
                    break;
                case BUTTON_NAME_LIST_OF_NAMES:
                    exitCode = EXIT_CODE_LIST_OF_NAMES;
                    break;
                case BUTTON_NAME_BACK:
                    exitCode = EXIT_CODE_HOME;
                    break;
                case BUTTON_NAME_COLLECTION:
                    exitCode = EXIT_CODE_COLLECTION;
                    break;
            }

            Exit(exitCode);
        }

        /// <summary>
        /// 戻るキーが押された時に呼ばれるメソッド
        /// </summary>
        protected override void OnBackKey()
        {
            // The back key is disabled right away so it cannot fire again while closing. The
            // stored name is set to the back button so OnClosed returns EXIT_CODE_HOME.
            sound.effect.PlayOneShot(Constant.SE_CANCEL);
            Task.DisableBackKey(Task.BackKeyGroup.A);

            f_decidedButtonName = BUTTON_NAME_BACK;

            DisableButton();
            Close(MENU_BG);
            Work.wipe.WipeOut(20);
        }

        //------ 処理系 ------

        /// <summary>
        /// ボタンを押すの音声
        /// </summary>
        /// <param name="buttonName">押されたボタン名</param>
        private void PlayVoice(string buttonName)
        {
            // Only team edit and list of names have voices; the back and collection buttons are
            // silent here.
            switch (buttonName)
            {
                case BUTTON_NAME_TEAM_EDIT:
                    Work.voice.menu.Play(Voice.Menu.TapMakeGroup);
                    break;
                case BUTTON_NAME_LIST_OF_NAMES:
                    Work.voice.menu.Play(Voice.Menu.TapRegister);
                    break;
            }
        }

        /// <summary>
        /// コントロールを有効化します。
        /// </summary>
        private void EnableControl()
        {
            // Mirror of DisableControl: back key group A, the screen's buttons and the header
            // buttons are switched together.
            Task.EnableBackKey(Task.BackKeyGroup.A);
            EnableButton();

            Work.home.EnableButtonInHeader();
        }

        /// <summary>
        /// コントロールを無効化します。
        /// </summary>
        private void DisableControl()
        {
            Task.DisableBackKey(Task.BackKeyGroup.A);
            DisableButton();

            Work.home.DisableButtonInHeader();
        }

        /// <summary>
        /// ヘッダーのダイアログが開いているのかを確認します。
        /// </summary>
        private void CheckHeaderDialogOpened()
        {
            // f_controlEnabled makes this react only to a change, so EnableControl or
            // DisableControl runs once per transition rather than every frame.
            if (Work.home.GetMenuHeader().IsDialogOpened())
            {
                // 制御中ならコントロール無効化
                if (f_controlEnabled)
                {
                    f_controlEnabled = false;
                    DisableControl();
                }
            }
            else
            {
                // 無効中なら有効化
                if (!f_controlEnabled)
                {
                    f_controlEnabled = true;
                    EnableControl();
                }
            }
        }
    }
}
