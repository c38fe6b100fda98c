/*
 * Shows an age-entry popup where the player types a birth year and month on the on-screen
 * keyboard, next to a three-row purchase-limit table. Button presses, the back key and keyboard
 * polling in OnUpdate all drive a small phase machine. On decide, both values are range-checked,
 * then a YesNoDialog confirms them, and its answer comes back through OnEventEnded. Every path
 * ends either through EndProcessing (store code → Close → OnLastClosed → Exit(code)) or, on
 * confirmation, by a direct Exit with EXIT_CODE_DECIDE. Callers read the result with GetYear and
 * GetMonth.
 */
using System;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// 年齢入力
	/// </summary>
	public class InputAgeDialog : Menu
	{
		// 種類
		private const int INPUT_TYPE_YEAR = 0;
		private const int INPUT_TYPE_MONTH = 1;

		// 終了コード
		public const int EXIT_CODE_DECIDE = 0;
		public const int EXIT_CODE_CLOSE = 1;
		public const int EXIT_CODE_ERROR = 2;

		// メニュー
		private const int MENU_POP  = 0;

		// フェーズ
		private const int PHASE_IDLE = 0;
		private const int PHASE_KEY_BOARD = 1;

		// Backキー
		const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.D;

		// リソースパス
		public static readonly string[] MenuNames = new string[]
		{
			Url.MENU_PATH + "shop/popup_shop_age_input",
		};

		// ダイアログ
		private YesNoDialog f_yesNoDialog = null;

		// 入力状態
		private int f_inputType = -1;
		/// <summary>
		/// Raw keyboard text for each field; it is only turned into numbers by CheckYear,
		/// CheckMouth, GetYear and GetMonth.
		/// </summary>
		private string f_yearText = string.Empty;
		private string f_monthText = string.Empty;

		/// <summary>
		/// 更新
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			switch(GetPhase())
			{
			case PHASE_IDLE:			break;
			// While in PHASE_KEY_BOARD, _KeyBoard is polled every frame until the keyboard reports
			// it has closed.
			case PHASE_KEY_BOARD:		_KeyBoard();	break;
			}
		}

		/// <summary>
		/// キーボード
		/// </summary>
		private void _KeyBoard()
		{
			// f_inputType, set by the OpenKeyBoard methods, decides which field and label get the
			// closed keyboard's text; buttons are re-enabled and the phase returns to idle.
			if(!input.keyboard.IsOpen())
			{
				switch(f_inputType)
				{
				case INPUT_TYPE_YEAR:  f_yearText  = input.keyboard.GetText(); SetText(f_yearText , MENU_POP, "text_year" ); break;
				case INPUT_TYPE_MONTH: f_monthText = input.keyboard.GetText(); SetText(f_monthText, MENU_POP, "text_month"); break;
				}
				EnableButton();
				SetPhase(PHASE_IDLE);
			}
		}

		/// <summary>
		/// リソースロード
		/// </summary>
		protected override void OnReady()
		{
			// The back key stays disabled from load until OnOpened, so it cannot act on a
			// half-opened popup.
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("InputAgeDialog");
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
			Task.EnableBackKey(BACK_KEY_GROUP);
			EnableButton();
		}

		/// <summary>
		/// クローズ
		/// </summary>
		protected override void OnLastClosed()
		{
			// Reached after the Close in EndProcessing, passing on whatever code EndProcessing
			// stored.
			Exit(f_exitCode);
		}

		/// <summary>
		/// ダイアログ閉じた
		/// </summary>
		protected override void OnEventEnded(string taskName)
		{
			switch(taskName)
			{
			case "YesNoDialog":
				// YES stores EXIT_CODE_DECIDE and calls Exit directly rather than Close; NO or
				// ERROR re-shows the popup and base that OpenYesNoDialog hid and restores input.
				switch(f_yesNoDialog.GetExitCode())
				{
				case YesNoDialog.EXIT_CODE_YES:
					f_exitCode = InputAgeDialog.EXIT_CODE_DECIDE;
					Exit();
					break;
				case YesNoDialog.EXIT_CODE_NO:
				case YesNoDialog.EXIT_CODE_ERROR:
					EnableButton();
					Task.EnableBackKey(BACK_KEY_GROUP);
					ShowBase();
					Show(MENU_POP);
					break;
				}
				break;
			}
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
				case "button_decided":			// 決定
					// Both values must parse and be in range, e.g. year "2001" with month "13"
					// fails; a failure ends the whole dialog with EXIT_CODE_ERROR rather than
					// asking again.
					if(CheckYear() && CheckMouth())
					{
						OpenYesNoDialog();
					}
					else
					{
						EndProcessing(EXIT_CODE_ERROR);
					}
					break;
				case "button_close":			// 閉じる
					EndProcessing(EXIT_CODE_CLOSE);
					break;
				case "button_input_year":		// 入力(年)
					OpenKeyBoardYear();
					break;
				case "button_input_month":		// 入力(月)
					OpenKeyBoardMonth();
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
			// Back behaves like the close button, plus the cancel sound.
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			EndProcessing(EXIT_CODE_CLOSE);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			SetData(MenuNames);

			// 深度
			SetDepth(1024);
			// Buttons sit one step above the 1024 popup so they take touches over it.
			SetDepth(1025, MENU_POP, "button_close");
			SetDepth(1025, MENU_POP, "button_decided");
			SetDepth(1025, MENU_POP, "button_input_year");
			SetDepth(1025, MENU_POP, "button_input_month");

			// テキスト
			f_yearText  = Data.GetSystemText("220280");
			// Both fields start with system texts, so those are shown and are what the checks
			// parse if the keyboard is never opened.
			f_monthText = Data.GetSystemText("220290");
			SetText(f_yearText , MENU_POP, "text_year" );
			SetText(f_monthText, MENU_POP, "text_month");

			string text = Data.GetSystemText("220000");
			SetText(text, MENU_POP, "text_1");

			SetButtonSound("button_close", MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
			// 購入制限
			text = Data.GetSystemText("220190");
			// Rows 1–3 read entries 0, 1 and 2 of the purchase-limit list, so the list needs at
			// least three entries or the indexing throws; age1/age2 take
			// moreYeadsOld/lessYeadsOld.
			text = Data.ReplaceString(text, "age1", Data.GetPurchaseLimitInfoList()[0].moreYeadsOld.ToString());
			text = Data.ReplaceString(text, "age2", Data.GetPurchaseLimitInfoList()[0].lessYeadsOld.ToString());
			SetText(text, MENU_POP, "text_limit_l1");

			text = Data.GetSystemText("220220");
			text = Data.ReplaceString(text, "age1", Data.GetPurchaseLimitInfoList()[1].moreYeadsOld.ToString());
			text = Data.ReplaceString(text, "age2", Data.GetPurchaseLimitInfoList()[1].lessYeadsOld.ToString());
			SetText(text, MENU_POP, "text_limit_l2");

			text = Data.GetSystemText("220250");
			text = Data.ReplaceString(text, "age1", Data.GetPurchaseLimitInfoList()[2].moreYeadsOld.ToString());
			text = Data.ReplaceString(text, "age2", Data.GetPurchaseLimitInfoList()[2].lessYeadsOld.ToString());
			SetText(text, MENU_POP, "text_limit_l3");

			SetText(Data.GetSystemText("220200"), MENU_POP, "text_limit_c1");
			SetText(Data.GetSystemText("220230"), MENU_POP, "text_limit_c2");
			SetText(Data.GetSystemText("220260"), MENU_POP, "text_limit_c3");

			text = Data.GetSystemText("220210");
			// The right-hand column puts each entry's limit into the "money" placeholder.
			text = Data.ReplaceString(text, "money", Data.GetPurchaseLimitInfoList()[0].limit.ToString());
			SetText(text, MENU_POP, "text_limit_r1");

			text = Data.GetSystemText("220240");
			text = Data.ReplaceString(text, "money", Data.GetPurchaseLimitInfoList()[1].limit.ToString());
			SetText(text, MENU_POP, "text_limit_r2");

			text = Data.GetSystemText("220270");
			text = Data.ReplaceString(text, "money", Data.GetPurchaseLimitInfoList()[2].limit.ToString());
			SetText(text, MENU_POP, "text_limit_r3");
		}

		/// <summary>
		/// 年入力
		/// </summary>
		private void OpenKeyBoardYear()
		{
			// Input is blocked while the keyboard is up, so only _KeyBoard can end this state.
			Task.DisableBackKey(BACK_KEY_GROUP);
			DisableButton();

			f_inputType = INPUT_TYPE_YEAR;
			// The keyboard starts with the current year text.
			input.keyboard.Open(f_yearText, 4);
			SetPhase(PHASE_KEY_BOARD);
		}

		/// <summary>
		/// 月入力
		/// </summary>
		private void OpenKeyBoardMonth()
		{
			Task.DisableBackKey(BACK_KEY_GROUP);
			DisableButton();

			f_inputType = INPUT_TYPE_MONTH;
			input.keyboard.Open(f_monthText, 2);
			SetPhase(PHASE_KEY_BOARD);
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		private void EndProcessing(int exitCode)
		{
			// コード
			f_exitCode = exitCode;

			// メニュー消す
			Task.DisableBackKey(BACK_KEY_GROUP);
			// Disabling input before Close stops a second button or back press during the close;
			// OnLastClosed then exits with the stored code.
			DisableButton();

			// 閉じる
			Close(MENU_POP);
			HideBase();
		}

		/// <summary>
		/// 年詳細チェック
		/// </summary>
		private bool CheckYear()
		{
			try
			{
				int inputYear = int.Parse(f_yearText);
				// Accepts 1900 up to the current year inclusive, so "1899" fails; non-numeric text
				// throws, is logged, and yields false.
				int nowYear   = int.Parse(Date.NowTimeToString("yyyy"));		// 直近の年
				if(inputYear >= 1900 && inputYear <= nowYear)
				{
					return true;
				}
			}
			catch(Exception e)
			{
				DebugPrint(e.ToString());
			}
			return false;
		}

		/// <summary>
		/// 月詳細チェック
		/// </summary>
		private bool CheckMouth()
		{
			try
			{
				int inputMouth = int.Parse(f_monthText);
				// Accepts 1 to 12 only; "0" and "13" fail.
				if(inputMouth > 0 && inputMouth < 13)
				{
					return true;
				}

			}
			catch(Exception e)
			{
				DebugPrint(e.ToString());
			}
			return false;
		}

		/// <summary>
		/// 年取得
		/// </summary>
		public int GetYear()
		{
			try
			{
				// Returns -1 when the stored text is not an integer.
				return int.Parse(f_yearText);
			}
			catch(Exception e)
			{
				DebugPrint(e.ToString());
			}
			return -1;
		}
		/// <summary>
		/// 月取得
		/// </summary>
		public int GetMonth()
		{
			try
			{
				return int.Parse(f_monthText);
			}
			catch(Exception e)
			{
				DebugPrint(e.ToString());
			}
			return -1;
		}

		/// <summary>
		/// YesNo開く
		/// </summary>
		private void OpenYesNoDialog()
		{
			// Same group as BACK_KEY_GROUP; the popup and base are hidden so only the confirmation
			// shows, with the raw year and month strings put into its text.
			Task.DisableBackKey(Task.BackKeyGroup.D);
			DisableButton();
			HideBase();
			Hide(MENU_POP);

			string text = Data.GetSystemText("220180");
			text = Data.ReplaceString(text, "year", f_yearText);
			text = Data.ReplaceString(text, "month", f_monthText);
			f_yesNoDialog = (YesNoDialog)CreateEvent(typeof(YesNoDialog));
			f_yesNoDialog.InitParam(
				text,
				null,
				1024,
				YesNoDialog.WindowSize.Auto
			);
		}
    }
}
