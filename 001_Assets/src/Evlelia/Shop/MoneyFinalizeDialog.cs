/*
 * Shows a confirmation popup whose body texts and button set the caller provides through
 * InitParam. The type chooses between a single OK button and a yes/no pair. Loading starts only
 * inside InitParam, so Init reads values that are already stored. The buttons and the back key go
 * through EndProcessing, which stores an exit code and closes; OnLastClosed then exits with it.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// 幻のG確認
	/// </summary>
	public class MoneyFinalizeDialog : Menu
	{
		// 終了コード
		public const int EXIT_CODE_YES = 0;
		public const int EXIT_CODE_NO = 1;
		public const int EXIT_CODE_OK = 2;

		// ダイアログ種類
		public const int DIALOG_TYPE_OK = 0;
		public const int DIALOG_TYPE_YES_NO = 1;

		// メニュー
		private const int MENU_POP  = 0;

		// Backキー
		const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.D;

		// リソースパス
		public static readonly string[] MenuNames = new string[]
		{
			Url.MENU_PATH + "shop/popup_shop_finalize",
		};

		// 値
		private int f_dialogType	= -1;
		private string f_detailText	= string.Empty;
		private string f_money		= string.Empty;

		/// <summary>
		/// リソースロード
		/// </summary>
		protected override void OnReady()
		{
			// Unlike the sibling dialogs, no Load is issued here; InitParam starts loading.
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("MoneyFinalizeDialog");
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
			Exit(f_exitCode);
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
				case "button_yes":		// はい
					EndProcessing(EXIT_CODE_YES);
					break;
				case "button_no":		// いいえ
					EndProcessing(EXIT_CODE_NO);
					break;
				case "button_ok":		// OK
					EndProcessing(EXIT_CODE_OK);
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
			// For the OK type, back maps to EXIT_CODE_OK; for yes/no it maps to EXIT_CODE_NO; any
			// other type value, such as the initial -1, ignores the back key.
			switch(f_dialogType)
			{
			case DIALOG_TYPE_OK:
				sound.effect.PlayOneShot(Constant.SE_CANCEL);
				EndProcessing(EXIT_CODE_OK);
				break;
			case DIALOG_TYPE_YES_NO:
				sound.effect.PlayOneShot(Constant.SE_CANCEL);
				EndProcessing(EXIT_CODE_NO);
				break;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			SetData(MenuNames);

			// 深度
			SetDepth(1024);
			SetDepth(1025, MENU_POP, "button_yes");
			SetDepth(1025, MENU_POP, "button_no");
			SetDepth(1025, MENU_POP, "button_ok");

			// 説明
			SetText(f_detailText, MENU_POP, "text_1");
			SetText(f_money, MENU_POP, "text_2");
			// The OK type hides yes/no; every other value, including unknown ones, hides the OK
			// button.
			switch(f_dialogType)
			{
			case DIALOG_TYPE_OK:
				Hide(MENU_POP, "button_yes");
				Hide(MENU_POP, "button_no");
				break;
			default:
				Hide(MENU_POP, "button_ok");
				break;
			}
			// ボタン
			SetButtonSound("button_no", MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		private void EndProcessing(int exitCode)
		{
			// コード
			f_exitCode = exitCode;

			// メニュー消す
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
			// OnLastClosed follows this Close and exits with the code stored above.
			Close(MENU_POP);
			HideBase();
		}

		/// <summary>
		/// 引数初期化
		/// </summary>
		public void InitParam(int dialogType, string text, string money)
		{
			// 値
			f_dialogType	= dialogType;
			// Stored before Load, so Init can read them once loading completes.
			f_detailText	= text;
			f_money			= money;

			// ロード
			Load(MENU_POP);
		}
	}
}
