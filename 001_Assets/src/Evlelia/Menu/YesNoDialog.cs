/*
 * Shows a two-choice confirmation dialog whose result is read as an exit code: YES, NO, or CLOSE
 * when the back key is used. It chooses a small or large prefab by line count in OnLoaded, hides
 * the close button, layers the window and buttons above the base and opens it. The No and close
 * buttons are also given the cancel sound. OnReady sets the name, back-key group and loading
 * itself.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Evlelia {
	/// <summary>
	/// Yes,Noダイアログ
	/// </summary>
	public class YesNoDialog : Dialog {
		/// <summary>
		/// ウィンドウのサイズ
		/// </summary>
		public enum WindowSize {
			/// <summary>
			/// 小
			/// </summary>
			Small,
			/// <summary>
			/// 大
			/// </summary>
			Large,
			/// <summary>
			/// 自動選択
			/// </summary>
			Auto,
		}

		public static readonly string[] MenuNames = {
			"MenuPrefabs/common/ui_dialog_s_yesno",
			"MenuPrefabs/common/ui_dialog_l_yesno"
		};
		
		private const int WINDOW_LINE_MAX_SMALL = 6; // 小サイズのウィンドウに収められる最大の行数
		private const int WINDOW_LINE_MAX_LARGE = 10; // 大サイズのウィンドウに収められる最大の行数

		private const int MENU_DIALOG = 0;       // ダイアログ
		
		public const int EXIT_CODE_YES = 0;
		public const int EXIT_CODE_NO = 1;
		public const int EXIT_CODE_CLOSE = 2;
		public const int EXIT_CODE_YESNO_YES = EXIT_CODE_YES;		// (ja)別名：はい
		public const int EXIT_CODE_YESNO_NO = EXIT_CODE_NO;		// (ja)別名：いいえ
		public const int EXIT_CODE_YESNO_CANCEL = EXIT_CODE_CLOSE;	// (ja)別名：閉じた（キャンセル）
		public const int EXIT_CODE_OK = EXIT_CODE_CLOSE;			// (ja)別名：閉じるボタン
		public const int EXIT_CODE_ERROR = -1;					// (ja)選ばずに終わった（Dialog の終了コードの初期値）
		private const string BUTTON_NAME_YES = "button_yes";
		private const string BUTTON_NAME_NO = "button_no";
		private const string BUTTON_NAME_CLOSE = "button_close";

		private string f_text = string.Empty;
		private string f_iconName;

		private int f_depth = 1024;
		private WindowSize f_windowSize = WindowSize.Auto;

		public YesNoDialog(){}

		public void InitParam(string text,
		                      [Optional] [DefaultParameterValue(null)] string iconName,
		                      [Optional] [DefaultParameterValue(1024)] int depth,
		                      [Optional] [DefaultParameterValue(WindowSize.Auto)] WindowSize windowSize)
		{
			f_text = text;
			f_iconName = iconName;
			f_depth = depth;
			f_windowSize = windowSize;
		}

		protected override void OnReady() {
			SetName("YesNoDialog");
			
			// Group C is the one that Dialog.OnOpened enables and Dialog.OnClose disables.
			SetBackKeyGroup(BackKeyGroup.C);

			// Both size variants are requested here, and OnLoaded decides which one is used.
			resourceLoader.LoadRsPrefab(MenuNames);
			Load(0);
		}
		
		protected override void OnLoaded(int groupNo) {
			// Up to 6 lines selects the small window, while 8 lines selects MenuNames[1], the
			// large one.
			int lineCount = Data.SearchCountOfLineInText(f_text);
			if (lineCount <= WINDOW_LINE_MAX_SMALL) {
				SetData(MenuNames[0], 0, true, true, true);
			}
			else {
				SetData(MenuNames[1], 0, true, true, true);
			}
			
			// With the close button hidden, only Yes, No or the back key can end this dialog.
			f_menuSprites[MENU_DIALOG].Hide(BUTTON_NAME_CLOSE);
			// The window sits one above f_depth and the buttons two above: depth 1024 gives 1025
			// and 1026, with the base at 1024.
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 1);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_YES);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_NO);
			// No and close play the cancel sound on decision, and Yes is left unchanged.
			f_menuSprites[MENU_DIALOG].SetButtonSound(Constant.SE_CANCEL, MenuSprite.ButtonStatus.Decided, BUTTON_NAME_NO);
			f_menuSprites[MENU_DIALOG].SetButtonSound(Constant.SE_CANCEL, MenuSprite.ButtonStatus.Decided, BUTTON_NAME_CLOSE);
			
			SetText(f_text);
			SetIcon(f_iconName);
			
			Open(0);
		}

		protected override void OnOpen(int groupNo) {
			base.OnOpen(groupNo);
			
			Menu.f_baseSprite.SetDepth(f_depth);
		}
		
		protected override void OnClosed(int groupNo) {
			// The stored name is mapped to its code, and a name not listed leaves f_exitCode
			// unchanged.
			switch(f_decidedButtonName) {
			case BUTTON_NAME_YES:
				f_exitCode = EXIT_CODE_YES;
				break;
			case BUTTON_NAME_NO:
				f_exitCode = EXIT_CODE_NO;
				break;
			case BUTTON_NAME_CLOSE:
				f_exitCode = EXIT_CODE_CLOSE;
				break;
			}

			base.OnClosed(groupNo);
		}
		
		protected override void OnBackKey() {
			sound.effect.PlayOneShot(Constant.SE_CANCEL);

			// Storing the close name before Close makes OnClosed report EXIT_CODE_CLOSE.
			f_decidedButtonName = BUTTON_NAME_CLOSE;
			Close(0);
		}

		/// <summary>
		/// テキストをセットする
		/// </summary>
		/// <param name="text">テキスト</param>
		public void SetText(string text) {
			f_text = text;
			// Before OnLoaded fills f_menuSprites, only the field is updated, and OnLoaded applies
			// it later.
			if (f_menuSprites.Count > 0) {
				f_menuSprites[MENU_DIALOG].SetText(f_text, "text_dialog");
			}
		}

		/// <summary>
		/// アイコンをセットする
		/// </summary>
		/// <param name="iconName">アイコンの名前</param>
		public void SetIcon(string iconName) {
			f_iconName = iconName;
			if (f_menuSprites.Count > 0) {
				// A null name hides the icon part, and any other value swaps that sprite in and
				// shows it.
				if (f_iconName != null) {
					f_menuSprites[MENU_DIALOG].ChangeSprite(f_iconName, "icon");
					f_menuSprites[MENU_DIALOG].Show("icon");
				} else {
					f_menuSprites[MENU_DIALOG].Hide("icon");
				}
			}
		}
	}
}
