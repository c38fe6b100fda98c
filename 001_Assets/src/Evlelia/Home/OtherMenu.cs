/*
 * Parent task that runs MenuList as a child and passes its result up. OnUpdate steps through load,
 * open, menu list and close phases: it waits for resource loading and for the wipe, adds MenuList
 * once and polls it until it exits, maps its exit code onto this task's own codes, and exits after
 * the closing wipe has finished.
 */
namespace Evlelia
{
    public class OtherMenu : Task
    {
        public const int EXIT_CODE_BACK     = 0; //!< 終了コード：戻る
        /// <summary>
        /// Same value as EXIT_CODE_BACK (0), so a caller checking either constant gets the same
        /// result.
        /// </summary>
        public const int EXIT_CODE_HOME = EXIT_CODE_BACK;
        public const int EXIT_CODE_TITLE    = 1; //!< 終了コード：タイトル

        private const int PHASE_LOAD                = 0;    //!< フェーズ:ロード
        private const int PHASE_OPNE                = 1;    //!< フェーズ:オープン
        private const int PHASE_MENU_LIST           = 2;    //!< フェーズ: メニューリスト
        private const int PHASE_CLOSE               = 3;    //!< フェーズ:クローズ

        private MenuList f_menuList = null;         //!< メニュー一覧


        public override void OnAwake()
        {
            SetName("OtherMenu");
        }

        public override void OnUpdate()
        {
            switch(GetPhase())
            {
            case PHASE_LOAD:
                _Load();
                break;
            case PHASE_OPNE:
                _Open();
                break;
            case PHASE_MENU_LIST:
                _MenuList();
                break;
            case PHASE_CLOSE:
                _Close();
                break;
            }
        }


        private void _Load()
        {
            if (!resourceLoader.IsLoading())
            {
                SetPhase(PHASE_OPNE);
            }
        }

        private void _Open()
        {
            // The entry update is skipped, so the wipe state is checked from the next update on.
            if (GetPhaseTime() == 0)
            {
                return;
            }

            //--------------------------------------- フェード中
            if (Work.wipe.IsPlaying())
            {
                return;
            }

            SetPhase(PHASE_MENU_LIST);
        }

        private void _MenuList()
        {
            // The child is added on the first update of this phase; later updates only poll it.
            if (f_menuList == null)
            {
                f_menuList = AddTask(typeof(MenuList)) as MenuList;
                return;
            }
            //--------------------------------------- メニュー一覧の処理中
            if (!f_menuList.IsExited())
            {
                return;
            }

            //--------------------------------------- 終了コードで分岐
            switch (f_menuList.GetExitCode())
            {
            case MenuList.EXIT_CODE_BACK://戻る
                f_exitCode = EXIT_CODE_BACK;
                SetPhase(PHASE_CLOSE);
                break;
            case MenuList.EXIT_CODE_TITLE:
                f_exitCode = EXIT_CODE_TITLE;
                SetPhase(PHASE_CLOSE);
                break;
            }
        }

        private void _Close()
        {
            // Same waiting pattern as _Open: skip the entry update, then exit once the wipe has
            // stopped.
            if (GetPhaseTime() == 0)
            {
                return;
            }

            //--------------------------------------- フェード中
            if (Work.wipe.IsPlaying())
            {
                return;
            }

            Exit(f_exitCode);
        }
    }
}
