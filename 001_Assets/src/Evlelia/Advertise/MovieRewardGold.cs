/*
 * Gives one gold coin per watched ad, with gold capped at 99999. OnReady refuses when the cap is
 * reached. Otherwise it requests movie data if a movie is already prepared or more than TIME_SHORT
 * has passed since the last view, and opens the TimeShort dialog if not. After the server confirms
 * the view, OnReflectReward adds the coin locally, updates the header and opens a dialog whose
 * close exits with EXIT_CODE_SUCCESS.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// コイン配布メニュー
	/// </summary>
	public class MovieRewardGold : BaseMovieReward
	{
		//
		//　システム用テキスト
		//
		protected readonly string SYSTEM_TEXT_REFLECT                               = "211040";
		protected readonly string SYSTEM_TEXT_ADVERTISEMENT_MOVIE_CONFIRM           = "410002";
		protected readonly string SYSTEM_TEXT_ADVERTISEMENT_MOVIE_CONFIRM_GOLD      = "410003";
		protected readonly string SYSTEM_TEXT_GOLD_MAXIMUM                          = "900814";

		protected override void OnReady()
		{
			SetName("MovieRewardGold");

			f_rewardType = Define.RewardType.GDO;

			// At 99999 the RewardMaximum dialog opens, and closing it exits with EXIT_CODE_BACK.
			if (Work.serverSaveData.gold >= 99999)
			{
				OpenGoldMaximumDialog();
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
			// The clamp keeps the total at 99999. For example, 99998 becomes 99999, and a value
			// already at the cap stays there.
			Work.serverSaveData.gold += 1;
			if (Work.serverSaveData.gold > 99999)
			{
				Work.serverSaveData.gold = 99999;
			}
            var menuHeader = Work.home.GetMenuHeader();
            // The header is updated only while it exists and has not exited.
            if (menuHeader != null && (menuHeader.IsExited() == false))
            {
                menuHeader.SetGold(Work.serverSaveData.gold);
            }

			OpenReflectDialog();
		}

		/// <summary>
		/// 広告動画再生確認ダイアログ
		/// </summary>
		protected override void OpenAdvertisementMovieConfirmDialog(int playableCount)
		{
			f_yesNoDialogType = YesNoDialogType.AdMovieConfirm;
			string message = string.Empty;
			message = Data.GetSystemText(SYSTEM_TEXT_ADVERTISEMENT_MOVIE_CONFIRM_GOLD);
			// The first "num" becomes 1 before the second text is appended, so that text's "num"
			// is left for playableCount.
			message = Data.ReplaceString(message, "num", string.Empty + 1);
			message += "\n";
			message += "\n";
			message += Data.GetSystemText(SYSTEM_TEXT_ADVERTISEMENT_MOVIE_CONFIRM);
			message = Data.ReplaceString(message, "num", string.Empty + playableCount);
			f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
			f_yesNoDialog.InitParam(
				message
				, null
				, 1024
				, YesNoDialog.WindowSize.Auto
			);
		}

		private void OpenGoldMaximumDialog()
		{
			f_okDialogType = OKDialogType.RewardMaximum;

			string message = Data.GetSystemText(SYSTEM_TEXT_GOLD_MAXIMUM);
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(
				message
				, null
				, 1024
				, OKDialog.WindowSize.Auto
			);
		}

		/// <summary>
		/// 報酬適用ダイアログ
		/// </summary>
		protected void OpenReflectDialog()
		{
			f_okDialogType = OKDialogType.Reflect;

			string message = Data.GetSystemText(SYSTEM_TEXT_REFLECT);
			// The "gold" placeholder shows the single coin granted.
			message = Data.ReplaceString(message, "gold", string.Empty + 1);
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
