/*
 * Asks whether to send a friend request to a found user, showing their icon, name, level and time
 * since last play. InitParam stores the data and starts the load, so OnLoaded always has it;
 * OnLoad also loads the icon texture when the character is known. On close, yes maps to
 * EXIT_CODE_FRIEND_REQUEST, while no, close and the back key map to EXIT_CODE_FRIEND_SEARCH, which
 * FriendMenu uses to reopen the search dialog.
 */
using UnityEngine;

namespace Evlelia
{
	public class FriendRequestDialog : Dialog
	{
		public const int EXIT_CODE_FRIEND_REQUEST = 0;
		public const int EXIT_CODE_FRIEND_SEARCH = 1;
		private const int MENU_POPUP = 0;
		private const int MENU_BACK = 1;

		private const string BUTTON_NAME_YES = "button_yes";
		private const string BUTTON_NAME_NO = "button_no";
		private const string BUTTON_NAME_CLOSE = "button_close";

		private string f_userName;
		private int f_exp;
		private long f_lastLoginDate;
		private CharacterInfo f_characterInfo;

		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/friends/popup_friends_add"
		};

		/// <summary>
		/// OnReady does not load, so nothing is shown until this is called.
		/// </summary>
		public void InitParam(string userName, int userExp, int characterID, long lastLoginDate)
		{
			f_userName = userName;
			f_characterInfo = Data.GetCharacterInfo(characterID);
			f_exp = userExp;
			f_lastLoginDate = lastLoginDate;

			Load();
		}

		protected override void OnReady()
		{
			base.OnReady();

			SetName("FriendRequestDialog");
		}
		
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);

			// The icon texture is loaded only when the character id resolved.
			if(f_characterInfo != null)
			{
				resourceLoader.LoadRsTexture(Constant.ROOT_PATH_TEXTURE + f_characterInfo.iconFilePath);
			}
		}
		
		protected override void OnLoaded(int groupNo)
		{
			SetData(MenuNames, 0, true, true, true);
			
			SetDepth(513, 0);
			SetDepth(514, 0, "contents_friends");
			SetDepth(514, 0, BUTTON_NAME_YES);
			SetDepth(514, 0, BUTTON_NAME_NO);
			SetDepth(514, 0, BUTTON_NAME_CLOSE);
			
			// テクスチャ添付
			if(f_characterInfo != null)
			{
				SetTexture(Constant.ROOT_PATH_TEXTURE + f_characterInfo.iconFilePath, 0, "null_game_helper");
			}
			
			SetText(f_userName, 0, "text_friend_name");
			
			// 得る情報
			SetText(CalcUserLevelToString(f_exp), 0, "text_level");
			SetText(CalcDifferenceTimeToString(f_lastLoginDate), 0, "text_last_play");
			
			// The "friendName" placeholder in the message is replaced by the user's name.
			string text = Data.GetSystemText("210030");
			text = Data.ReplaceString(text, "friendName", f_userName);
			SetText(text, 0, "text_friends_add");
			
			// ボタン押せない
			Hide(0, BUTTON_NAME_CLOSE);
			
			SetButtonSound(BUTTON_NAME_NO, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_POPUP);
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
			base.OnOpened(groupNo);
			EnableButton();
		}
		
		protected override void OnClosed(int groupNo)
		{
			switch(f_decidedButtonName)
			{
			case BUTTON_NAME_YES:
				f_exitCode = EXIT_CODE_FRIEND_REQUEST;
				break;

			case BUTTON_NAME_NO:
				f_exitCode = EXIT_CODE_FRIEND_SEARCH;
				break;

			case BUTTON_NAME_CLOSE:
				f_exitCode = EXIT_CODE_FRIEND_SEARCH;
				break;
			}
			
			base.OnClosed(groupNo);
		}

		protected override void OnBackKey()
		{
			// 他にダイアログが出ていたらコールバックされないです
			sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1f, 1f, 0f);
			
			// Naming the close button before Close makes OnClosed return EXIT_CODE_FRIEND_SEARCH.
			f_decidedButtonName = BUTTON_NAME_CLOSE;
			Close();
		}
	}
}
