/*
 * Shows a fixed two-line "wrong answer" notice. Any button or the back key closes it, and OnClosed
 * leaves the result to the base Dialog.
 */
using System;
using UnityEngine;
using Random = Evlelia.Random;

namespace Evlelia
{

	/// <summary>
	/// 不正解ダイアログ
	/// </summary>
	public class MathProblemMissDialog : Dialog
	{
		// メニュー
		private const int MENU_POPUP = 0;

		// ボタン名称
		private const string BUTTON_NAME_OK = "button_ok";

		// リソースパス
		private static readonly string[] MenuNames = new string[]
		{
			Url.MENU_PATH + "shop/popup_shop_question_miss",
		};

		/// <summary>
		/// リソースロード
		/// </summary>
		protected override void OnReady()
		{
			SetName("MathProblemMissDialog");
			SetBackKeyGroup(Task.BackKeyGroup.B);
			Load(MENU_POPUP);
		}

		/// <summary>
		/// ロード
		/// </summary>
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);
		}

		/// <summary>
		/// ロード
		/// </summary>
		protected override void OnLoaded(int groupNo)
		{
			SetData(MenuNames);
			// The popup goes at 513, and OnOpen puts the base sprite at 512 beneath it.
			SetDepth(513, MENU_POPUP, null, null, true);
			SetText(Data.GetSystemText("220340"), MENU_POPUP, "text_1");
			SetText(Data.GetSystemText("220350"), MENU_POPUP, "text_2");
			Open(MENU_POPUP);
		}

		/// <summary>
		/// オープン
		/// </summary>
		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
			Menu.f_baseSprite.SetDepth(512, false);
		}
		/// <summary>
		/// オープン
		/// </summary>
		protected override void OnOpened(int groupNo)
		{
			EnableButton();
			Task.EnableBackKey(Task.BackKeyGroup.B);
		}
		/// <summary>
		/// ボタンが押された
		/// </summary>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Every button closes the notice; only its name is recorded.
			f_decidedButtonName = buttonName;
			DisableButton();
			Task.DisableBackKey(Task.BackKeyGroup.B);
			Close(MENU_POPUP);
		}
		/// <summary>
		/// クローズ
		/// </summary>
		protected override void OnClosed(int groupNo)
		{
			// No exit code is chosen here; the base class handles closing.
			base.OnClosed(groupNo);
		}
		/// <summary>
		/// BackKey
		/// </summary>
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			Task.DisableBackKey(Task.BackKeyGroup.B);
			DisableButton();
			Close(MENU_POPUP);
		}
	}
}
