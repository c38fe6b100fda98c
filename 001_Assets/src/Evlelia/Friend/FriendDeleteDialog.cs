/*
 * Asks the player to confirm deleting a friend. InitParam stores the friend's name, experience and
 * last-login time, looks up the character from characterID, and then calls Load. OnLoad requests
 * the popup prefab, and OnLoaded fills it in, sets draw depths and calls Open. When the popup has
 * closed, OnClosed turns the pressed button name into an exit code before handing over to the base
 * Dialog: 0 for yes, and 1 for no or close. The close button is hidden, so it is chosen only
 * through the back key.
 */
using UnityEngine;

namespace Evlelia
{
	//!=============================================================================
	//! フレンド削除メッセージウィンドウ
	//!=============================================================================
	public class FriendDeleteDialog : Dialog
	{
		// 終了コード
		public const int EXIT_CODE_FRIEND_DELETE = 0; // フレンド削除
		/// <summary>
		/// The _OK and _BACK names are aliases with the same values, 0 and 1, so callers may test
		/// either name.
		/// </summary>
		public const int EXIT_CODE_FRIEND_DELETE_OK = EXIT_CODE_FRIEND_DELETE;
		public const int EXIT_CODE_FRIEND_DETAIL = 1; // フレンド詳細
		public const int EXIT_CODE_FRIEND_DELETE_BACK = EXIT_CODE_FRIEND_DETAIL;

		// メニュー
		private const int MENU_POPUP = 0; // ポップアップ

		// ボタン名称
		private const string BUTTON_NAME_YES		= "button_yes";
		private const string BUTTON_NAME_NO			= "button_no";
		private const string BUTTON_NAME_CLOSE		= "button_close";

		// リソース名
		private static readonly string[] MenuNames =
		{
			Constant.ROOT_PATH_PREFAB + "friends/popup_friends_delete",
		};

		// パラメータ
		private string f_userName;
		private int f_exp;
		private long f_lastLoginDate;
		private CharacterInfo f_characterInfo;

		//----------------------------------------------------------------------------
		// パラメータの初期化
		// userName: フレンド名
		// userExp: フレンドユーザ経験値
		// characterID: 武将ID
		// lastLoginDate: フレンド最終ログイン日
		//----------------------------------------------------------------------------
		public void InitParam(string userName, int userExp, int characterID, long lastLoginDate)
		{
			f_userName		= userName;
			// This is null when no character matches the ID, and OnLoaded then leaves the icon
			// texture unset.
			f_characterInfo = Data.GetCharacterInfo(characterID);
			f_exp			= userExp;
			f_lastLoginDate = lastLoginDate;
			// Load comes last because OnLoaded reads every field stored above.
			Load();
		}

		//----------------------------------------------------------------------------
		// メニューの初期化が終了したコールバック
		//----------------------------------------------------------------------------
		protected override void OnReady()
		{
			base.OnReady();
			SetName("FriendDeleteDialog");
		}

		//----------------------------------------------------------------------------
		// メニュー読み込み開始のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);
		}

		//----------------------------------------------------------------------------
		// メニュー読み込み終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLoaded(int groupNo)
		{
			SetData(MenuNames, 0);
			// 階層設定
			SetDepth(RP_SHOP + 1, 0);
			// The popup sits one layer above RP_SHOP, which OnOpen gives to the base sprite. Its
			// contents and all three buttons sit two layers above RP_SHOP, so they draw over the
			// popup.
			SetDepth(RP_SHOP + 2, 0, MenuSprite.CONTENTS_FRIENDS);
			SetDepth(RP_SHOP + 2, 0, BUTTON_NAME_YES);
			SetDepth(RP_SHOP + 2, 0, BUTTON_NAME_NO);
			SetDepth(RP_SHOP + 2, 0, BUTTON_NAME_CLOSE);

			// スプライトの設定
			if(f_characterInfo != null)
			{
				SetTexture(Constant.ROOT_PATH_TEXTURE + f_characterInfo.iconFilePath,     0, "null_game_helper");
			}

			// テキストの設定
			SetText(f_userName,    0, MenuSprite.TEXT_FRIEND_NAME);
			SetText(CalcUserLevelToString(f_exp),    0, MenuSprite.TEXT_LEVEL);
			SetText(CalcDifferenceTimeToString(f_lastLoginDate),0, MenuSprite.TEXT_LAST_PLAY);
			SetText(Data.GetSystemText("210050"), 0, "text_friends_add");
			// ボタンのサウンド指定
			SetButtonSound(BUTTON_NAME_NO			, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
			// Close gets the same cancel sound as no, and yes gets no sound here. The close button
			// is then hidden but stays selectable by name from OnBackKey.
			SetButtonSound(BUTTON_NAME_CLOSE		, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
			// スプライトを非表示
			Hide(MENU_POPUP, BUTTON_NAME_CLOSE);
			// Open呼ぶと、最初に表示する
			Open();
		}

		//----------------------------------------------------------------------------
		// メニュー表示開始のコールバック
		//----------------------------------------------------------------------------
		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
			// 画面にレイヤー変更
			f_baseSprite.SetDepth(RP_SHOP);
		}

		//----------------------------------------------------------------------------
		// メニュー表示終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnOpened(int groupNo)
		{
			base.OnOpened(groupNo);
			// Buttons are enabled only here, after the opening has ended.
			EnableButton();
		}

		//----------------------------------------------------------------------------
		// メニュー閉じ終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnClosed(int groupNo)
		{
			// Any other button name leaves f_exitCode as it was. The code is set before
			// base.OnClosed runs, so the base class sees the final value.
			switch (f_decidedButtonName)
			{
			case BUTTON_NAME_YES:
				f_exitCode = EXIT_CODE_FRIEND_DELETE;
				break;
			case BUTTON_NAME_NO:
				f_exitCode = EXIT_CODE_FRIEND_DETAIL;
				break;
			case BUTTON_NAME_CLOSE:
				f_exitCode = EXIT_CODE_FRIEND_DETAIL;
				break;
			}
			base.OnClosed(groupNo);
		}

		//----------------------------------------------------------------------------
		// 戻るキーのコールバック
		//----------------------------------------------------------------------------
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			// Naming the close button makes OnClosed report EXIT_CODE_FRIEND_DETAIL, the same as
			// pressing no.
			f_decidedButtonName = BUTTON_NAME_CLOSE;
			Close();
		}
	}
}
