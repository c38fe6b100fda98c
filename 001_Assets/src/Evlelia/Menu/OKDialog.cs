/*
 * Shows a single-button message dialog. InitParam stores the text, optional icon and depth before
 * the dialog runs. OnReady requests both the small and the large prefab, and OnLoaded picks one by
 * the text's line count, hides its close button, layers it above the base, fills it and opens it.
 * Pressing OK closes through Dialog's decide path with EXIT_CODE_OK. The back key plays the cancel
 * sound and closes with EXIT_CODE_CLOSE.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Evlelia {
	/// <summary>
	/// OKダイアログ
	/// </summary>
	public class OKDialog : Dialog {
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
			"MenuPrefabs/common/ui_dialog_s_ok",
			"MenuPrefabs/common/ui_dialog_l_ok"
		};

		private const int WINDOW_LINE_MAX_SMALL = 6; // 小サイズのウィンドウに収められる最大の行数
		private const int WINDOW_LINE_MAX_LARGE = 10; // 大サイズのウィンドウに収められる最大の行数

		private const int MENU_DIALOG = 0;       // ダイアログ

		public const int EXIT_CODE_OK = 0;
		public const int EXIT_CODE_CLOSE = 1;
		private const string BUTTON_NAME_OK = "button_ok";
		private const string BUTTON_NAME_CLOSE = "button_close";

		private string f_text = string.Empty;
		private string f_iconName;

		private int f_depth = 1024;
		private WindowSize f_windowSize = WindowSize.Auto;

		public OKDialog(){}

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
			base.OnReady();
			
			SetName("OKDialog");
			
			// Both size variants are requested here, and OnLoaded decides which one is used.
			resourceLoader.LoadRsPrefab(MenuNames);
			Load(0);
		}
		
		protected override void OnLoaded(int groupNo) {
			// Text of up to 6 lines uses the small window, while 7 lines selects MenuNames[1], the
			// large one.
			int lineCount = Data.SearchCountOfLineInText(f_text);
			if (lineCount <= WINDOW_LINE_MAX_SMALL) {
				SetData(MenuNames[0], 0, true, true, true);
			} else {
				SetData(MenuNames[1], 0, true, true, true);
			}
			
			// With the close button hidden, only OK or the back key can end this dialog.
			f_menuSprites[MENU_DIALOG].Hide(BUTTON_NAME_CLOSE);
			// The window sits one above f_depth, which the base takes in OnOpen, and the button
			// sits two above: depth 1024 gives 1024, 1025 and 1026.
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 1);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_OK);
			
			SetText(f_text);
			SetIcon(f_iconName);
			
			Open(0);
		}

		protected override void OnOpen(int groupNo) {
			base.OnOpen(groupNo);
			
			Menu.f_baseSprite.SetDepth(f_depth);
		}

		protected override void OnClosed(int groupNo) {
			// The stored button name picks the exit code, and any other name leaves the -1 set in
			// Dialog.OnReady.
			switch(f_decidedButtonName) {
			case BUTTON_NAME_OK:
				f_exitCode = EXIT_CODE_OK;
				break;
			case BUTTON_NAME_CLOSE:
				f_exitCode = EXIT_CODE_CLOSE;
				break;
			}
			
			base.OnClosed(groupNo);
		}
		
		protected override void OnBackKey() {
			sound.effect.PlayOneShot(Constant.SE_CANCEL);

			// Storing the close name before Close lets OnClosed report EXIT_CODE_CLOSE even though
			// no button was pressed.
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
