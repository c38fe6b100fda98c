/*
 * A popup showing the age-based purchase limits for the shop. Init fills the text fields from
 * system text entries, the player's birth year and month, the charged total and the first three
 * purchase limit entries. The close button or the back key runs EndProcessing, and the dialog
 * exits once the last group has closed.
 */
using UnityEngine;
using Evlelia;

namespace Evlelia
{
	public class AgeLimitDialog : Menu
	{
		private const int MENU_POP = 0;
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.D;

		public static readonly string[] MenuNames =
		{
			"MenuPrefabs/shop/popup_shop_age_limit",
		};

		/// <summary>
		/// Defaults to true; InitParam must run before OnLoaded for a change to take effect in
		/// Init.
		/// </summary>
		private bool f_iconShown = true;

		public void InitParam(bool iconShown)
		{
			f_iconShown = iconShown;
		}

		protected override void OnReady()
		{
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("AgeLimitDialog");
			Load(MENU_POP);
		}

		/// <summary>
		/// No resources are requested here; Init applies MenuNames with SetData.
		/// </summary>
		protected override void OnLoad(int groupNo)
		{
		}

		protected override void OnLoaded(int groupNo)
		{
			Init();
			Open(MENU_POP);
			ShowBase();
		}

		protected override void OnOpened(int groupNo)
		{
			Task.EnableBackKey(BACK_KEY_GROUP);
			EnableButton();
		}

		/// <summary>
		/// Exit waits for every group to close, not just for the close call in EndProcessing.
		/// </summary>
		protected override void OnLastClosed()
		{
			Exit();
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			switch (spriteIndex)
			{
				case 0:
					{
						switch (buttonName)
						{
							case "button_close":
								EndProcessing();
								break;
						}
					}
					break;
			}
		}

		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			EndProcessing();
		}

		private void Init()
		{
			SetData(MenuNames, MENU_POP);
			SetDepth(1024);
			// The close button is drawn one level above the popup body.
			SetDepth(1025, MENU_POP, "button_close");

			string text = Data.GetSystemText("220010");
			SetText(text, MENU_POP, "text_1");
			text = Data.GetSystemText("220040");
			SetText(text, MENU_POP, "text_2");
			text = Data.GetSystemText("220020");
			SetText(text, MENU_POP, "text_birth");
			text = Data.GetSystemText("220030");
			// Each ReplaceString call fills one named placeholder in the fetched text with a saved
			// value.
			text = Data.ReplaceString(text, "year", Work.serverSaveData.birthYear.ToString());
			text = Data.ReplaceString(text, "month", Work.serverSaveData.birthMonth.ToString());
			SetText(text, MENU_POP, "text_birth_number");
			text = Data.GetSystemText("220140");
			SetText(text, MENU_POP, "text_paid");
			text = Data.GetSystemText("101060");
			text = Data.ReplaceString(text, "num", Work.serverSaveData.chargedPrice.ToString());
			SetText(text, MENU_POP, "text_paid_number");
			text = Data.GetSystemText("220190");
			// The three limit rows read entries 0, 1 and 2, so the purchase limit list needs at
			// least three entries.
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
			text = Data.ReplaceString(text, "money", Data.GetPurchaseLimitInfoList()[0].limit.ToString());
			SetText(text, MENU_POP, "text_limit_r1");
			text = Data.GetSystemText("220240");
			text = Data.ReplaceString(text, "money", Data.GetPurchaseLimitInfoList()[1].limit.ToString());
			SetText(text, MENU_POP, "text_limit_r2");
			text = Data.GetSystemText("220270");
			text = Data.ReplaceString(text, "money", Data.GetPurchaseLimitInfoList()[2].limit.ToString());
			SetText(text, MENU_POP, "text_limit_r3");

			SetButtonSound(Constant.SE_CANCEL, MenuSprite.ButtonStatus.Decided, "button_close", MENU_POP);
			// Without the icon, both the icon base and its texture are hidden.
			if (f_iconShown == false)
			{
				Hide(MENU_POP, "item_icon_base");
				Hide(MENU_POP, "textures_item_icon");
			}
		}

		/// <summary>
		/// Input is locked before the close starts, so the button and the back key cannot fire it
		/// twice.
		/// </summary>
		private void EndProcessing()
		{
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
			Close(MENU_POP);
			HideBase();
		}
	}
}
