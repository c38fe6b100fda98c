/*
 * Shows a popup with another player's icon, name, level, time since last play and a stamina gift
 * message, and turns the chosen button into an exit code. InitParam stores every value that
 * OnLoaded writes into the texts, so it must run before loading finishes; OnReady starts the load
 * itself.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// フレンド受け取りダイアログ
	/// </summary>
	public class FriendPresentDialog : Dialog
	{
		/// <summary>
		/// The PRESENT_YES and PRESENT_NO names are aliases: yes gives 0, and no and close both
		/// give 1.
		/// </summary>
		public const int EXIT_CODE_PRESENT = 0;
		public const int EXIT_CODE_FRIEND_PRESENT_YES = EXIT_CODE_PRESENT;
		public const int EXIT_CODE_FRIEND_LIST = 1;
		public const int EXIT_CODE_FRIEND_PRESENT_NO = EXIT_CODE_FRIEND_LIST;

		private const int MENU_POPUP = 0;

		private const string BUTTON_NAME_YES = "button_yes";
		private const string BUTTON_NAME_NO = "button_no";
		private const string BUTTON_NAME_CLOSE = "button_close";

		private string f_userName;
		private int f_exp;
		private long f_lastLoginDate;
		/// <summary>
		/// Null when Data.GetCharacterInfo finds no character, in which case the icon texture is
		/// skipped.
		/// </summary>
		private CharacterInfo f_characterInfo;

		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/friends/popup_friends_present"
		};
		
		public void InitParam(string userName, int userExp, int characterID, long lastLoginDate)
		{
			f_userName = userName;
			f_characterInfo = Data.GetCharacterInfo(characterID);
			f_exp = userExp;
			f_lastLoginDate = lastLoginDate;
		}

		protected override void OnReady()
		{
			SetName("FriendPresentDialog");
			
			Load();
		}
		
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);
		}
		
		protected override void OnLoaded(int groupNo)
		{
			SetData(MenuNames, 0, true, true, true);
			
			// The base sprite is at 512, the popup at 513, and its contents and buttons at 514,
			// which keeps them layered in that order.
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
			// The "n" placeholder in the message is replaced by Work.numOfPresentStaminas.
			SetText(Data.ReplaceString(Data.GetSystemText("210000"), "n", Work.numOfPresentStaminas.ToString()), 0, "text_friends_add");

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
		}
		
		/// <summary>
		/// Any other button name leaves f_exitCode as it was before base.OnClosed runs.
		/// </summary>
		protected override void OnClosed(int groupNo)
		{
			switch(f_decidedButtonName)
			{
			case BUTTON_NAME_YES:
				f_exitCode = EXIT_CODE_PRESENT;
				break;
				
			case BUTTON_NAME_NO:
				f_exitCode = EXIT_CODE_FRIEND_LIST;
				break;
				
			case BUTTON_NAME_CLOSE:
				f_exitCode = EXIT_CODE_FRIEND_LIST;
				break;
			}
			
			base.OnClosed(groupNo);
		}
	}
}
