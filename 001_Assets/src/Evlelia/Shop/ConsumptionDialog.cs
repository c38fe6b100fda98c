/*
 * Asks whether a continue or a life recovery should be paid for with gold or with coins, showing
 * each balance before and after the cost. InitParam stores the type, both costs and the depth.
 * OnReady loads the single prefab, and OnLoaded fills the prompt and the four balance texts,
 * layers the window above the base and opens it. OnClosed turns the chosen button into
 * EXIT_CODE_USE_GOLD, EXIT_CODE_USE_COIN or EXIT_CODE_CANCEL, and the back key counts as cancel.
 */
using UnityEngine;

namespace Evlelia {
	/// <summary>
	/// 消費確認ダイアログ
	/// </summary>
	public class ConsumptionDialog : Dialog {

		public static readonly string[] MenuNames = {
			"MenuPrefabs/common/popup_finalize_moner"
		};
		
		/// <summary>
		/// 確認タイプ
		/// </summary>
		public enum ConfirmType {
			/// <summary>
			/// コンティニュー
			/// </summary>
			Continue,
			/// <summary>
			/// ライフ回復
			/// </summary>
			LifeRecovery,
		}

		private const int MENU_DIALOG = 0;       // ダイアログ
		
		public const int EXIT_CODE_USE_GOLD = 0;
		public const int EXIT_CODE_USE_COIN = 1;
		public const int EXIT_CODE_CANCEL = 2;
		/// <summary>
		/// The prefab's yes button means gold, ok means coins and no means cancel.
		/// </summary>
		private const string BUTTON_NAME_USE_GOLD = "button_yes";
		private const string BUTTON_NAME_USE_COIN = "button_ok";
		private const string BUTTON_NAME_CANCEL = "button_no";

		// 確認タイプ
		private ConfirmType f_confirmType;

		// ゴールド消費量
		private int f_numRequiredGolds;

		// きょうりゅうコイン消費量
		private int f_numRequiredCoins;

		private int f_depth = 1024;

		public ConsumptionDialog(){}

		public void InitParam(ConfirmType confirmType, int numRequiredGolds, int numRequiredCoins, int depth = 1024)
		{
			f_confirmType = confirmType;
			f_numRequiredGolds = numRequiredGolds;
			f_numRequiredCoins = numRequiredCoins;
			f_depth = depth;
		}

		protected override void OnReady() {
			base.OnReady();
			SetName("ConsumptionDialog");
			
			SetBackKeyGroup(BackKeyGroup.C);

			resourceLoader.LoadRsPrefab(MenuNames);
			Load(0);
		}
		
		protected override void OnLoaded(int groupNo) {
			// The whole array is passed here, and it holds just the one prefab.
			SetData(MenuNames, 0, true, true, true);

			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 1);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_USE_GOLD);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_USE_COIN);
			f_menuSprites[MENU_DIALOG].SetDepth(f_depth + 2, BUTTON_NAME_CANCEL);
			// Only the cancel button gets the cancel sound, and the two pay buttons are left
			// unchanged.
			f_menuSprites[MENU_DIALOG].SetButtonSound(Constant.SE_CANCEL, MenuSprite.ButtonStatus.Decided, BUTTON_NAME_CANCEL);
			
			// The costs must already be stored, because SetText reads the fields rather than
			// taking them as arguments.
			SetText(f_confirmType);
			SetTextOfGold(f_numRequiredGolds);
			SetTextOfCoin(f_numRequiredCoins);

			Open(0);
		}
		
		protected override void OnOpen(int groupNo) {
			base.OnOpen(groupNo);
			
			Menu.f_baseSprite.SetDepth(f_depth);
		}
		
		protected override void OnClosed(int groupNo) {
			switch(f_decidedButtonName) {
			case BUTTON_NAME_USE_GOLD:
				f_exitCode = EXIT_CODE_USE_GOLD;
				break;
			case BUTTON_NAME_USE_COIN:
				f_exitCode = EXIT_CODE_USE_COIN;
				break;
			case BUTTON_NAME_CANCEL:
				f_exitCode = EXIT_CODE_CANCEL;
				break;
			}
			
			base.OnClosed(groupNo);
		}
		
		protected override void OnBackKey() {
			sound.effect.PlayOneShot(Constant.SE_CANCEL);

			f_decidedButtonName = BUTTON_NAME_CANCEL;
			Close(0);
		}

		/// <summary>
		/// テキストをセットする
		/// </summary>
		/// <param name="confirmType">確認タイプ</param>
		private void SetText(ConfirmType confirmType) {
			string systemTextNo = string.Empty;
			switch(confirmType) {
			case ConfirmType.Continue:
				systemTextNo = "222100";
				break;
			case ConfirmType.LifeRecovery:
				systemTextNo = "222130";
				break;
			}
			
			// The numGolds and numCoins tokens in the chosen system text are replaced with the two
			// costs, so costs of 300 and 5 appear as those numbers.
			string text = Data.GetSystemText(systemTextNo);
			text = Data.ReplaceString(text, "numGolds", f_numRequiredGolds.ToString());
			text = Data.ReplaceString(text, "numCoins", f_numRequiredCoins.ToString());

			f_menuSprites[MENU_DIALOG].SetText(text, "text_1");
		}

		/// <summary>
		/// ゴールドの増減量をセットする
		/// </summary>
		/// <param name="numRequiredGolds">消費するゴールド</param>
		private void SetTextOfGold(int numRequiredGolds) {
			// The before text is the raw balance. The after text is the balance minus the cost
			// placed in a system text's num token: a balance of 1000 and a cost of 300 show 700,
			// and a cost above the balance shows a negative number.
			string before = Work.serverSaveData.gold.ToString();
			
			string text = Data.GetSystemText("106000");
			string after = Data.ReplaceString(text, "num", (Work.serverSaveData.gold - numRequiredGolds).ToString());
			
			f_menuSprites[MENU_DIALOG].SetText(before, "text_gold_before");
			f_menuSprites[MENU_DIALOG].SetText(after, "text_gold_after");
		}

		/// <summary>
		/// きょうりゅうコインの増減量をセットする
		/// </summary>
		/// <param name="numRequiredCoins">消費するきょうりゅうコイン</param>
		private void SetTextOfCoin(int numRequiredCoins) {
			// This follows the same steps as the gold version, but uses the coin balance and the
			// coin text parts.
			string before = Work.serverSaveData.coin.ToString();
			
			string text = Data.GetSystemText("106000");
			string after = Data.ReplaceString(text, "num", (Work.serverSaveData.coin - numRequiredCoins).ToString());
			
			f_menuSprites[MENU_DIALOG].SetText(before, "text_coin_before");
			f_menuSprites[MENU_DIALOG].SetText(after, "text_coin_after");
		}
	}
}
