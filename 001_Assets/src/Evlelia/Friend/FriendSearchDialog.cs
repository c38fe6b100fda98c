/*
 * Shows the player's own user code and lets them type another player's code, then closes with
 * either a search or a cancel result. Pressing the text box opens the on-screen keyboard and locks
 * the dialog. OnUpdate polls until the keyboard closes, then unlocks the dialog and parses the
 * text. The caller reads the parsed code afterwards through GetFriendCode.
 */
using System;
using UnityEngine;
using BackKeyOption = Evlelia.Dialog.DecideOption;

namespace Evlelia
{
	/// <summary>
	/// 自分のIDとユーザーを検索するIDを表示するダイアログ
	/// </summary>
	public class FriendSearchDialog : Dialog
	{
		public const int EXIT_CODE_FRIEND_REQUEST = 0;
		public const int EXIT_CODE_FRIEND_MENU = 1;

		private const int MENU_POPUP = 0;
		private const string BUTTON_NAME_TEXT_BOX = "button_box_friends";
		private const string BUTTON_NAME_SEARCH = "button_search";
		private const string BUTTON_NAME_CLOSE = "button_close";
		
		/// <summary>
		/// Stays -1 until a typed text parses as an int; a later bad entry keeps the last good
		/// value.
		/// </summary>
		private int f_friendCode = -1;
		private bool f_textBoxOpened;

		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/friends/popup_friends_search"
		};

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Polls only while a keyboard opened by this dialog is up.
            if (f_textBoxOpened)
            {
                if (!input.keyboard.IsOpen())
                {
					// キーボード閉じたら
                    EnableButton();
                    Task.EnableBackKey(Task.BackKeyGroup.B);
                    f_textBoxOpened = false;

                    // 数値チェック
                    try
                    {
                        // 入力されたフレンドＩＤをint型へ変換する
                        f_friendCode = int.Parse(input.keyboard.GetText());
                        SetText(f_friendCode.ToString(), 0, "text_id_friends");
                    }
                    catch (System.FormatException e)
                    {
                        DebugPrint(e.ToString());
                    }
                    catch (System.OverflowException e)
                    {
                        DebugPrint(e.ToString());
                    }
                }
            }
        }

		protected override void OnReady()
		{
			SetName("FriendSearchDialog");
			
			SetBackKeyGroup( Task.BackKeyGroup.B );
			
			Load();
		}
		
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);
		}
		
		protected override void OnLoaded(int groupNo)
		{
			SetData(MenuNames, 0, true, true, true);
			
			SetDepth(513, 0);
			SetDepth(514, 0, "contents_friends");
			SetDepth(514, 0, BUTTON_NAME_TEXT_BOX);
			SetDepth(514, 0, BUTTON_NAME_SEARCH);
			SetDepth(514, 0, BUTTON_NAME_CLOSE);
			
			SetText(Work.deviceSaveData.userCode.ToString(), 0, "text_id_me");
			SetText(string.Empty, 0, "text_id_friends");
			
			SetButtonSound(BUTTON_NAME_CLOSE, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_POPUP);

			Open();
		}

		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
			Menu.f_baseSprite.SetDepth(512, false);
		}

		protected override void OnOpened(int groupNo)
		{
			EnableButton();
			Task.EnableBackKey(Task.BackKeyGroup.B);
		}
		
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			if(buttonName == BUTTON_NAME_TEXT_BOX)
			{
				f_textBoxOpened = true;
				// Buttons and the back key are locked while typing and unlocked in OnUpdate once
				// the keyboard closes.
				input.keyboard.Open(string.Empty, 16, false, true);
				DisableButton();
				Task.DisableBackKey(Task.BackKeyGroup.B);
			}
			else
			{
				// Any other button records its name and locks the dialog, and the dialog closes
				// only when the decide option is not Invalid.
				f_decidedButtonName = buttonName;
				f_menuDecided = true;
				DisableButton();
				Task.DisableBackKey(Task.BackKeyGroup.B);
				
				if(f_decideOption != BackKeyOption.Invalid)
				{
					Close();
				}
			}
		}
		
		protected override void OnClosed(int groupNo)
		{
			// Search gives EXIT_CODE_FRIEND_REQUEST and close gives EXIT_CODE_FRIEND_MENU; any
			// other name leaves f_exitCode unchanged.
			switch(f_decidedButtonName)
			{
			case BUTTON_NAME_SEARCH:
				f_exitCode = EXIT_CODE_FRIEND_REQUEST;
				break;

			case BUTTON_NAME_CLOSE:
				f_exitCode = EXIT_CODE_FRIEND_MENU;
				break;
			}
			
			base.OnClosed(groupNo);
		}

		protected override void OnBackKey()
		{
			// 他にダイアログが出ていたらコールバックされないです
			sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1f, 1f, 0f);
			
			Task.DisableBackKey( Task.BackKeyGroup.B );
			// Acts like the close button, so OnClosed returns EXIT_CODE_FRIEND_MENU.
			f_decidedButtonName = BUTTON_NAME_CLOSE;
			DisableButton();
			Close();
		}

		/// <summary>
		/// フレンドのコードを返す.
		/// </summary>
		/// <returns>The friend code.</returns>
		public int GetFriendCode()
		{
			return f_friendCode;
		}
	}
}
