/*
 * Asks a yes/no question about data migration in a popup. The close button exists in the prefab
 * but is hidden once the popup opens. OnClosed turns the pressed button's name, recorded by the
 * base Dialog, into an exit code.
 */
namespace Evlelia
{
    /// <summary>
    /// ダイアログ "データ移行をしますか？"
    /// </summary>
	public class DataMigrationDialog : Dialog 
	{
//-------------------------------------------------

		/// <summary>
		/// 終了コード
		/// </summary>
		public const int EXIT_CODE_YES = 0;
		public const int EXIT_CODE_NO  = 1;

		/// <summary>
		/// メニューグループ
		/// </summary>
		const int MENU_POPUP = 0;
		
		/// <summary>
		/// メニューで使用するプレハブのパス
		/// </summary>
		static readonly string[] MenuNames = new string[]
		{
			Url.MENU_PATH + "title/popup_data_migration",
		};

		/// <summary>
		/// ボタン名
		/// </summary>
		const string BUTTON_NAME_YES = "button_yes";
		const string BUTTON_NAME_NO = "button_no";
		const string BUTTON_NAME_CLOSE = "button_close";
		
//-------------------------------------------------

        /// <summary>
		/// メニューのスワップ準備ができた
		/// </summary>
		protected override void OnReady()
		{
			SetName("DataMigrationDialog");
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
		/// メニューのロードが完了した
		/// </summary>
		protected override void OnLoaded(int groupNo)
		{
			// Data
			SetData(MenuNames);
			// ボタンの深さ設定
			SetDepth(513, MENU_POPUP);
			// Buttons at 514 sit over the 513 popup; OnOpen lowers the base sprite to 512 so it
			// lies under both.
			SetDepth(514, MENU_POPUP, BUTTON_NAME_YES);
			SetDepth(514, MENU_POPUP, BUTTON_NAME_NO);
			// The close button gets a depth but is hidden right after Open, leaving only yes and
			// no.
			SetDepth(514, MENU_POPUP, BUTTON_NAME_CLOSE);
			
			// テキストセット
			SetText(Data.GetSystemText("230030"), MENU_POPUP, "text_dialog");
			
			// ボタンのサウンドセット
			SetButtonSound(BUTTON_NAME_NO, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
			
			// ダイアログ表示
			Open(MENU_POPUP);
			
			// 閉じるボタンは非表示
			Hide(MENU_POPUP, BUTTON_NAME_CLOSE);
		}

		/// <summary>
		/// ダイアログオープン方法定義（ダイアログ背景「はい」「いいえ」が押せるように調整）
		/// </summary>
		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
			Menu.f_baseSprite.SetDepth(512, false);
		}
		
		/// <summary>
		/// メニューの描画が完了した
		/// </summary>
		protected override void OnOpened(int groupNo)
		{
			// Only buttons are enabled; this class sets no back key group.
			EnableButton();
		}
		
		/// <summary>
		/// 閉じたのを通知された
		/// </summary>
		protected override void OnClosed(int groupNo)
		{
			// Names other than yes or no leave f_exitCode as it was before calling the base.
			switch(f_decidedButtonName)
			{
			case BUTTON_NAME_YES:
				f_exitCode = DataMigrationDialog.EXIT_CODE_YES;
				break;
			case BUTTON_NAME_NO:
				f_exitCode = DataMigrationDialog.EXIT_CODE_NO;
				break;
			}

			base.OnClosed(groupNo);
		}	
	}
}
