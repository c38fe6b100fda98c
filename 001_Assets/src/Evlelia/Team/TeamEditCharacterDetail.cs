/*
 * Shows one character's details from the team edit screen, built on the CharacterDetail base
 * class. InitParam stores the character ID and calls Open directly. OnOpen then runs Init to set
 * the detail type, menus, depths and hidden parts, refreshes the character info and opens the home
 * footer before the base open runs. The back button or back key exits with code 0, and the home
 * button exits with 1.
 */
namespace Evlelia
{
	using UnityEngine;

	//!=============================================================================
	//! 編成-キャラクター詳細
	//!=============================================================================
	public class TeamEditCharacterDetail : CharacterDetail
	{
		// 終了コード
		public const int EXIT_CODE_BACK = 0; // 戻る
		public const int EXIT_CODE_HOME = 1; // ホーム

		// メニュー
		private const int MENU_UI_MAIN    = 0; // メイン
		private const int MENU_UI_TOP     = 1; // 上
		private const int MENU_BUTTON_BACK = 2; // 戻るボタン
		private const int MENU_BUTTON_HOME = 3; // ホームボタン
		private const int MENU_BG         = 4; // BG
		private const int MENU_NUM        = 5; // メニューの数

		// 戻るキー
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B; // グループ

		// リソース名
		public static readonly string[] MenuNames =
		{
			Constant.ROOT_PATH_PREFAB + "formation/ui_status_center",
			Constant.ROOT_PATH_PREFAB + "formation/ui_formation_top",
			Constant.ROOT_PATH_PREFAB + "common/button_back",
			Constant.ROOT_PATH_PREFAB + "common/button_home",
			Constant.ROOT_PATH_PREFAB + "charalist/bg_charalist",
		};

		// パラメータ
		private int f_saveCharacterID = -1; // 確認する武将ID

		//----------------------------------------------------------------------------
		// メニューの初期化が完了したコールバック
		//----------------------------------------------------------------------------
		protected override void OnReady()
		{
			// 戻るキーグループ設定
			SetBackKeyGroup(BACK_KEY_GROUP);
			// 戻るキー停止
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("TeamEditCharacterDetail");
		}

		//----------------------------------------------------------------------------
		// メニュー表示開始のコールバック
		//----------------------------------------------------------------------------
		protected override void OnOpen(int groupNo)
		{
			Init();
			SetCharacterInfo();
			// The footer is tied to the back button's sprite. When Work.home is null, no footer is
			// opened.
			if(Work.home != null) Work.home.OpenFooter(GetMenuSprite(MENU_BUTTON_BACK));
			// base.OnOpen runs last, after Init has set up the menus.
			base.OnOpen(groupNo);
		}

		//----------------------------------------------------------------------------
		// メニュー表示終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnOpened(int groupNo)
		{
			// Buttons and the back key are enabled only once the open has finished.
			EnableButton();
			// 戻るキー開始
			Task.EnableBackKey(BACK_KEY_GROUP);
		}

		//----------------------------------------------------------------------------
		// メニュー閉じ終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnClosed(int groupNo)
		{
			if(Work.home != null) Work.home.CloseFooter();
			// Closing also removes the footer and exits with whatever code is in f_exitCode.
			Exit(f_exitCode);
		}

		//----------------------------------------------------------------------------
		// ボタン決定時のコールバック
		// buttonName: ボタン名称
		//----------------------------------------------------------------------------
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			switch(spriteIndex)
			{
			// spriteIndex is the menu index from MenuNames, so only the back and home button
			// prefabs react.
			case MENU_BUTTON_BACK: // 戻るボタン
				{
					EndProcessing(EXIT_CODE_BACK);
				}
				break;
			case MENU_BUTTON_HOME: // ホームボタン
				{
					EndProcessing(EXIT_CODE_HOME);
				}
				break;
			}
		}

		//----------------------------------------------------------------------------
		// 戻るキーのコールバック
		//----------------------------------------------------------------------------
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			EndProcessing(EXIT_CODE_BACK);
		}

		//----------------------------------------------------------------------------
		/*!
			@brief	パラメータの初期化
			@param	characterID 確認するキャラクターID
		*/
		//----------------------------------------------------------------------------
		public void InitParam(int characterID)
		{
			f_saveCharacterID = characterID;
			// Open, not Load, is called here; the menus are set up in OnOpen.
			Open();
		}

		//----------------------------------------------------------------------------
		// 初期化
		//----------------------------------------------------------------------------
		public void Init()
		{
			// The detail type and stored ID are set before SetData runs.
			SetDetailType(0, f_saveCharacterID);
			SetData(MenuNames, 0);
			// Back and home buttons at depth 266 draw above the top bar at 256.
			SetDepth(266, MENU_BUTTON_BACK);
			SetDepth(256, MENU_UI_TOP, null, null, true);
			SetDepth(266, MENU_BUTTON_HOME);
			SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_BUTTON_BACK);
			SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_BUTTON_HOME);
			SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_UI_TOP);
			// In this view, formation tabs 0 to 5 and the change, scale and complete parts are
			// hidden.
			Hide(MENU_UI_TOP, "button_formation_1");
			Hide(MENU_UI_TOP, "button_formation_2");
			Hide(MENU_UI_TOP, "button_formation_3");
			Hide(MENU_UI_TOP, "button_formation_4");
			Hide(MENU_UI_TOP, "button_formation_5");
			Hide(MENU_UI_TOP, "button_formation_0");
			Hide(MENU_UI_MAIN, "button_change");
			Hide(MENU_UI_MAIN, "button_scale");
			Hide(MENU_UI_MAIN, "complete");
			SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);
			SetSpriteIndex(MENU_UI_MAIN);
		}

		// 武将情報の設定
		private void SetCharacterInfo()
		{
			UpdateCharacterInfo();
		}

		//----------------------------------------------------------------------------
		// 終了処理
		//----------------------------------------------------------------------------
		private void EndProcessing(int exitCode)
		{
			// Input, the back key and the footer are shut off before Exit, which receives the
			// stored code directly.
			f_exitCode = exitCode;
			DisableButton();
			// 戻るキー終了
			Task.DisableBackKey(BACK_KEY_GROUP);
			if(Work.home != null) Work.home.CloseFooter();
			Exit(f_exitCode);
		}

		//----------------------------------------------------------------------------
		/*!
			@brief	スプライト名取得
			@param	index 取得するインデックス
			@return	スプライト名
		*/
		//----------------------------------------------------------------------------
		protected override string GetCardName(int index)
		{
			string name = "button_card_";
			// An index of -1 returns the bare prefix, and an index of 3 returns button_card_3.
			if(index != -1)
			{
				name += index;
			}
			return name;
		}
	}
}
