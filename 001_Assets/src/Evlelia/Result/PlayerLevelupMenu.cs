/*
 * Shows the level-up popup. OnReady loads the popup prefab, builds one icon sprite per
 * IconFileNames entry and opens group 0. The caller then fills it with SetPlayerLevel and
 * SetAddParam, which attaches each positive gain icon under the popup's "table" part and hides the
 * rest. Any decided button disables input and closes group 0, and closing hides the base and
 * exits. While tutorial 1 is playable, buttons stay disabled until a tutorial page ends.
 */
using UnityEngine;


namespace Evlelia
{
	///------------------------------------------------------
	/// プレイヤーレベルアップ表示用メニュー.
	///------------------------------------------------------
	public class PlayerLevelupMenu : MenuEx
	{
		//-----------------------------------
		// Constant.
		//-----------------------------------
		/// <summary>次へボタンインデックス.</summary>
		private const int BUTTON_NEXT = 0;

		/// <summary>ボタン数.</summary>
		private const int BUTTON_NUM = 1;

		/// <summary>メニューファイル名.</summary>
		private const string MENU_FILE_NAME = "MenuPrefabs/game_result/popup_lvup";

		/// <summary>
		/// Indices into both IconFileNames and f_iconSprites, so they must follow the array's entry
		/// order.
		/// </summary>
		private const int ICON_GUTS = 0;
		private const int ICON_COIN = 1;
		private const int ICON_GOLD = 2;

		private static readonly string[] IconFileNames = new string[]
		{
			"MenuPrefabs/game_result/item_icon_result_1guts",
			"MenuPrefabs/game_result/item_icon_result_2coin",
			"MenuPrefabs/game_result/item_icon_result_3gold",
		};


		//-----------------------------------
		// Variable.
		//-----------------------------------

		// Menu index.
		private const int MENU_UI = 0;

		/// <summary>
		/// Created in Init, one per IconFileNames entry, and indexed by the ICON_ constants.
		/// </summary>
		private MenuSprite[] f_iconSprites;


		protected override void OnReady()
		{
			SetName("PlayerLevelupMenu");
			SetData(MENU_FILE_NAME, 0, true, true, true);
			// The icon sprites are built before Open, so SetAddParam can index f_iconSprites once
			// the menu is ready.
			Init();
			Open(0);
		}

		//-----------------------------------------------
		// コールバック.
		//-----------------------------------------------
		/// <summary>
		/// オープン時のコールバック
		/// </summary>
		protected override void OnOpen(int groupNo)
		{
			SetBaseDepth(-10);
			base.OnOpen(groupNo);
			ShowBase();
		}

		/// <summary>
		/// オープン終了時のコールバック関数
		/// </summary>
		protected override void OnOpened(int groupNo)
		{
			// During tutorial 1, input stays off and tutorial step (1, 18, 1) runs;
			// OnTutorialPageEnded turns the buttons back on.
			if ( Work.serverSaveData.IsPlayableTutorialID(1) ) {
				DisableButton(-1);
				SetTutorialID(1, 18, 1);
			} else {
				EnableButton(-1);
			}
		}

		/// <summary>
		/// クローズ時のコールバック
		/// </summary>
		protected override void OnClosed(int groupNo)
		{
			HideBase();
			Exit();
		}

		/// <summary>
		/// ボタン選択時のコールバック
		/// </summary>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Input is disabled before closing; OnClosed then hides the base and calls Exit.
			DisableButton(-1);
			Close(0);
		}

		/// <summary>
		/// チュートリアルステップ終了時のコールバック
		/// </summary>
		protected override void OnTutorialPageEnded(int tutorialID, int phaseNo)
		{
			EnableButton(-1);
		}

		private void Init()
		{
			int num = IconFileNames.Length;
			f_iconSprites = new MenuSprite[num];
			for (int i = 0; i < num; i++) {
				f_iconSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
				f_iconSprites[i].SetData(IconFileNames[i]);
			}
		}

		public void SetPlayerLevel(int level)
		{
			string text = Data.GetSystemText("390008");
			// Fills the "{level}" placeholder, e.g. level 12 puts "12" into the template.
			text = text.Replace("{level}", "" + level);
			f_menuSprites[0].SetText(text, "text_lv");
		}

		public void SetAddParam(int addStamina, int maxStamina, int addGold, int addCoin)
		{
			GameObject parts = f_menuSprites[0].GetParts("table");
			// A gain is shown only when it is above zero; a zero or negative value hides that icon
			// instead of attaching it to "table".
			if (addGold > 0) {
				f_iconSprites[ICON_GOLD].SetParent(parts);
				f_iconSprites[ICON_GOLD].SetText("" + addGold, "text_num");
			} else {
				f_iconSprites[ICON_GOLD].Hide();
			}
			if (addCoin > 0) {
				f_iconSprites[ICON_COIN].SetParent(parts);
				f_iconSprites[ICON_COIN].SetText("" + addCoin, "text_num");
			} else {
				f_iconSprites[ICON_COIN].Hide();
			}
			if (addStamina > 0) {
				f_iconSprites[ICON_GUTS].SetParent(parts);
				// maxStamina is treated as the value after the gain, e.g. addStamina 5 and
				// maxStamina 105 show "100→105".
				f_iconSprites[ICON_GUTS].SetText((maxStamina - addStamina) + "→" + maxStamina, "text_num");
			} else {
				f_iconSprites[ICON_GUTS].Hide();
			}
		}
	}
}
