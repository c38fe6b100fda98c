/*
 * Refills stamina to maxStamina for a watched ad. OnReady refuses when stamina is already full and
 * otherwise applies the same TIME_SHORT rule as the gold menu. When the server says no movie can
 * be shown, the menu exits at once with EXIT_CODE_ERROR instead of showing a dialog.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// スタミナ配布メニュー
	/// </summary>
	public class MovieRewardStamina : BaseMovieReward
	{
		//
		//　システム用テキスト
		//
		protected readonly string SYSTEM_TEXT_REFLECT                               = "222030";
		protected readonly string SYSTEM_TEXT_ADVERTISEMENT_MOVIE_CONFIRM           = "410002";
		protected readonly string SYSTEM_TEXT_ADVERTISEMENT_MOVIE_CONFIRM_STAMINA   = "410001";
		protected readonly string SYSTEM_TEXT_STAMINA_MAXIMUM                       = "222020";

		protected override void OnReady()
		{
			SetName("MovieRewardStamina");

			f_rewardType = Define.RewardType.STAMINA;

			// Full stamina opens the RewardMaximum dialog, whose close exits with EXIT_CODE_BACK.
			if (Work.serverSaveData.stamina >= Work.serverSaveData.maxStamina)
			{
				OpenStaminaMaximumDialog();
			}
			else
			{
				long past = Work.gameTime - Work.lastPlayedMovieTime;
				if (Work.adfurikunMovie.IsPrepareSuccessed() || past > TIME_SHORT)
				{
					ConnectAdvertisementMovieData();
				}
				else
				{
					OpenTimeShortDialog();
				}
			}
		}

		protected override void OnReflectReward()
		{
			// Stamina is set to the maximum rather than incremented, and fullRecoveryTime is
			// zeroed with it.
			Work.serverSaveData.stamina = Work.serverSaveData.maxStamina;
			Work.fullRecoveryTime = 0;
			sound.effect.PlayOneShot(Constant.SE_HEAL);

            var menuHeader = Work.home.GetMenuHeader();
            // The header is updated only while it exists and has not exited.
            if (menuHeader != null && (menuHeader.IsExited() == false))
            {
                menuHeader.SetStamina(Work.serverSaveData.stamina);
            }

			// ローカル通知リセット
			Notification.Cancel();

			OpenReflectDialog();
		}

		/// <summary>
		/// 広告動画再生確認ダイアログ
		/// </summary>
		protected override void OpenAdvertisementMovieConfirmDialog(int playableCount)
		{
			f_yesNoDialogType = YesNoDialogType.AdMovieConfirm;
			string message = string.Empty;
			message = Data.GetSystemText(SYSTEM_TEXT_ADVERTISEMENT_MOVIE_CONFIRM_STAMINA);
			message += "\n";
			message += "\n";
			message += Data.GetSystemText(SYSTEM_TEXT_ADVERTISEMENT_MOVIE_CONFIRM);
			// A single replacement fills "num" with playableCount; the stamina text comes first in
			// the message.
			message = Data.ReplaceString(message, "num", string.Empty + playableCount);
			f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
			f_yesNoDialog.InitParam(
				message
				, null
				, 1024
				, YesNoDialog.WindowSize.Auto
			);
		}

		private void OpenStaminaMaximumDialog()
		{
			f_okDialogType = OKDialogType.RewardMaximum;

			string message = Data.GetSystemText(SYSTEM_TEXT_STAMINA_MAXIMUM);
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(
				message
				, null
				, 1024
				, OKDialog.WindowSize.Auto
			);
		}

		protected override void OnMoviePlaySizeOver()
		{
			// This skips the base OK dialog and ends the menu at once.
			EndProcessing(EXIT_CODE_ERROR);
		}

		/// <summary>
		/// 報酬適用ダイアログ
		/// </summary>
		protected void OpenReflectDialog()
		{
			// Closing this dialog ends the menu with EXIT_CODE_SUCCESS.
			f_okDialogType = OKDialogType.Reflect;

			string message = Data.GetSystemText(SYSTEM_TEXT_REFLECT);
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(
				message
				, null
				, 1024
				, OKDialog.WindowSize.Auto
			);
		}
	}
}
