/*
 * Runs a menu that gives a reward for watching a video ad. A subclass calls
 * ConnectAdvertisementMovieData. The AdvertisementMovieData reply either opens a confirm dialog or
 * goes to OnMoviePlaySizeOver. If the user accepts, the movie plays at once, or the menu waits in
 * PHASE_LOAD_WAIT until the movie is prepared or the wait times out. When playback finishes, the
 * menu reports AdvertisementShowedMovie; that reply stamps Work.lastPlayedMovieTime and calls the
 * virtual OnReflectReward. f_okDialogType and f_yesNoDialogType record which dialog is open, so
 * OnEventEnded can map the closing dialog to the next step or to an exit code.
 */
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// リワード広告再生メニュー基底クラス
	/// </summary>
	public class BaseMovieReward : MenuEx
	{
		/// <summary>
		/// OnEventEnded reads this when "OKDialog" ends. MoviePlaySizeOver and TimeShort exit with
		/// EXIT_CODE_ERROR, Reflect exits with EXIT_CODE_SUCCESS, and RewardMaximum or None exit
		/// with EXIT_CODE_BACK.
		/// </summary>
		public enum OKDialogType
		{
			None = -1,

			MoviePlaySizeOver,
			TimeShort,
			Reflect,
			RewardMaximum,
		}

		/// <summary>
		/// OnUpdate does per-frame work only in PHASE_LOAD_WAIT, where it polls whether the movie
		/// is ready.
		/// </summary>
		protected const int PHASE_IDLE        = 0;
		protected const int PHASE_LOAD_WAIT   = 1;

		/// <summary>
		/// These are passed to Exit through EndProcessing.
		/// </summary>
		public const int EXIT_CODE_BACK       = 0;
		public const int EXIT_CODE_ERROR      = 1;
		public const int EXIT_CODE_SUCCESS    = 2;

		/// <summary>
		/// This is the limit for GetPhaseTime in PHASE_LOAD_WAIT; once it is reached, the
		/// preload-failed dialog opens.
		/// </summary>
		protected const int TIME_OUT          = 150;

		/// <summary>
		/// Subclasses compare Work.gameTime minus Work.lastPlayedMovieTime against this when no
		/// movie is prepared. For example, lastPlayedMovieTime 100 and gameTime 120 give past = 20,
		/// which is not above 30, so the TimeShort dialog opens.
		/// </summary>
		protected const int TIME_SHORT        = 30;

		/// <summary>
		/// This tells OnEventEnded what a Yes or No answer should lead to.
		/// </summary>
		public enum YesNoDialogType
		{
			None = -1,

			AdMovieConfirm,
			AdMoviePreloadFailed,
			AdMoviePlayErrored,
		}

		//
		//　システム用テキスト
		//
		protected readonly string SYSTEM_TEXT_MOVIE_PLAY_SIZE_OVER            = "902204";
		protected readonly string SYSTEM_TEXT_ADVERTISEMENT_MOVIE_PRELOAD_FAILED    = "902202";
		protected readonly string SYSTEM_TEXT_ADVERTISEMENT_MOVIE_PLAY_ERRORED      = "902203";
		protected readonly string SYSTEM_TEXT_TIME_SHORT                            = "902205";

		//
		//　OKダイアログ
		//
		protected OKDialog f_okDialog;
		protected OKDialogType f_okDialogType = OKDialogType.None;

		//
		//　再生する動画のID
		//
		protected Define.MovieAdvertiseType f_movieType;
		/// <summary>
		/// This is set from the server reply and sent back in the AdvertisementShowedMovie request.
		/// </summary>
		protected string f_movieID = string.Empty;

		//
		//　確認ダイアログ
		//
		protected YesNoDialog f_yesNoDialog;
		protected YesNoDialogType f_yesNoDialogType = BaseMovieReward.YesNoDialogType.None;

		//
		//　報酬タイプ
		//
		protected Define.RewardType f_rewardType = Define.RewardType.STAMINA;

		public override void OnUpdate()
		{
			base.OnUpdate();
			switch (GetPhase())
			{
			case PHASE_IDLE:
				break;
			case PHASE_LOAD_WAIT:
				_LoadWait();
				break;
			}
		}

		/// <summary>
		/// ロード待ち
        /// [AdfurikunMovie] Prepareは動画データの準備完了時にも呼んでいいが、こだわりが無ければ、タイムアウト判定は自前で行ってほしいとのこと。
		/// </summary>
		private void _LoadWait()
		{
			// A prepared movie plays at once. Otherwise the wait continues until GetPhaseTime
			// reaches TIME_OUT, then the preload-failed dialog offers a retry.
			if (Work.adfurikunMovie.IsPrepareSuccessed())
			{
				// The phase is set to idle before playing, so OnUpdate does not call Play again on
				// later frames.
				SetPhase(PHASE_IDLE, false);

				SetAdvertiseMovieEvent();
				PlayAdvertiseMovie();
			}else if (GetPhaseTime() >= TIME_OUT)
			{
				OpenAdvertisementMoviePreloadFailedDialog();
				SetPhase(PHASE_IDLE, false);
			}
		}

		protected void EndProcessing(int exitCode)
		{
			// The code is stored in f_exitCode before Exit is called with it.
			f_exitCode = exitCode;
			Exit(f_exitCode);
		}

		protected override void OnConnectEventEnded(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			switch (apiType)
			{
			case Network.ApiType.AdvertisementMovieData:
				{
					Evlelia.Api.AdvertisementMovieData api = (Evlelia.Api.AdvertisementMovieData)apiBase;
					// Only a non-null response moves the flow on.
					if (api != null && api.response != null)
					{
						if (api.response.showMovie)
						{
							// The type selects the player branch in SetAdvertiseMovieEvent,
							// PlayAdvertiseMovie and ReloadAdvertiseMovie; playableCnt is used
							// only in the confirm text.
							f_movieType = (Define.MovieAdvertiseType)api.response.movieType;
							f_movieID = api.response.movieId;
							OpenAdvertisementMovieConfirmDialog(api.response.playableCnt);
						}
						else
						{
							// The base version shows an OK dialog that ends with EXIT_CODE_ERROR;
							// the stamina menu exits at once.
							OnMoviePlaySizeOver();
						}
					}
				}
				break;
			case Network.ApiType.AdvertisementShowedMovie:
				{
					// This marks the end of this view; subclasses' OnReady measures TIME_SHORT
					// from it.
					Work.lastPlayedMovieTime = Work.gameTime;

					OnReflectReward();
				}
				break;
			}
		}

		protected override void OnConnectEventErrored(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			switch (apiType)
			{
			case Network.ApiType.AdvertisementMovieData:
				break;
			case Network.ApiType.AdvertisementShowedMovie:
				break;
			}
		}

		protected override void OnEventEnded(string taskName)
		{
			switch (taskName)
			{
			case "OKDialog":
				switch (f_okDialogType)
				{
				case OKDialogType.MoviePlaySizeOver:
					EndProcessing(EXIT_CODE_ERROR);
					break;
				case OKDialogType.TimeShort:
					EndProcessing(EXIT_CODE_ERROR);
					break;
				case OKDialogType.Reflect:
					EndProcessing(EXIT_CODE_SUCCESS);
					break;
				case OKDialogType.RewardMaximum:
					EndProcessing(EXIT_CODE_BACK);
					break;
				default:
					EndProcessing(EXIT_CODE_BACK);
					break;
				}
				break;
			case "YesNoDialog":
				// Exit code 0 takes the accept path; 1 and 2 are both handled as decline.
				switch (f_yesNoDialog.GetExitCode())
				{
				case 0:
					switch (f_yesNoDialogType)
					{
					case YesNoDialogType.AdMovieConfirm:
						// Connect-on-resume stays disabled while the ad runs; every decline path
						// and OnPlayFinished turn it back on.
						Network.DisableConnectWhenResuming();
						Network.EnableLoadingSprite();

						// If the movie is not prepared yet, the loading sprite shows and OnUpdate
						// polls in PHASE_LOAD_WAIT.
						if (!Work.adfurikunMovie.IsPrepareSuccessed())
						{
							Network.ShowLoadingSprite();
							SetPhase(PHASE_LOAD_WAIT, false);
						}
						else
						{
							SetAdvertiseMovieEvent();
							PlayAdvertiseMovie();
						}
						break;
					case YesNoDialogType.AdMoviePreloadFailed:
						Network.DisableConnectWhenResuming();
						Network.EnableLoadingSprite();

						Network.ShowLoadingSprite();
						// A retry after a failed preload waits again in PHASE_LOAD_WAIT.
						SetPhase(PHASE_LOAD_WAIT, false);

						break;
					case YesNoDialogType.AdMoviePlayErrored:
						Network.DisableConnectWhenResuming();
						Network.EnableLoadingSprite();
						// The callbacks are not set again here, because OnPlayErrored leaves the
						// ones registered before the first play in place.
						PlayAdvertiseMovie();
						break;
					}
					break;
				case 1:
				case 2:
					switch (f_yesNoDialogType)
					{
					case YesNoDialogType.AdMovieConfirm:
					case YesNoDialogType.AdMoviePreloadFailed:
						Network.EnableConnectWhenResuming();
						Network.HideLoadingSprite();
						EndProcessing(EXIT_CODE_ERROR);
						break;
					case YesNoDialogType.AdMoviePlayErrored:
						Network.EnableConnectWhenResuming();
						Network.HideLoadingSprite();

						// The callbacks are cleared and the movie reloaded only when the player
						// status is FailedPlaying or NotPrepared.
						if (Work.adfurikunMovie.GetStatus() == AdfurikunMovie.MovieStatus.FailedPlaying || Work.adfurikunMovie.GetStatus() == AdfurikunMovie.MovieStatus.NotPrepared)
						{
							// 再生失敗でReloadを呼ぶと動画広告再生画面が現れなくなったので、通常のエラー扱いの時もResetする
							ResetAdvertiseMovieEvent();
							ReloadAdvertiseMovie();
						}
						EndProcessing(EXIT_CODE_ERROR);
						break;
					}
					break;
				}
				break;
			}
		}

		protected void ConnectAdvertisementMovieData()
		{
			Evlelia.Api.AdvertisementMovieData api = new Evlelia.Api.AdvertisementMovieData();
			// The reward type goes into the request, and the reply's movie data is used for this
			// menu's reward.
			api.request.rewardType = (int)f_rewardType;
			ConnectEvent(api);
		}

         /// <summary>
        /// 報酬を反映する処理
        /// </summary>
		protected virtual void OnReflectReward()
		{
		}

		/// <summary>
		/// 動画を再生しすぎてます
		/// </summary>
		protected virtual void OnMoviePlaySizeOver()
		{
			// This opens an OK dialog whose close ends the menu with EXIT_CODE_ERROR.
			OpenMoviePlaySizeOverDialog();
		}

         /// <summary>
        /// 広告再生終了
        /// </summary>
        protected void OnPlayFinished()
		{
			// This runs as the player's finish callback. It resumes the sound paused in
			// PlayAdvertiseMovie and clears the callbacks before reloading the next movie. The
			// reward is applied only when the AdvertisementShowedMovie reply reaches
			// OnConnectEventEnded.
			this.DebugPrint("OnPlayFinished");
			sound.stream.Pause(Work.soundChannel, false);
			ResetAdvertiseMovieEvent();
			ReloadAdvertiseMovie();

			Network.EnableConnectWhenResuming();
			Network.HideLoadingSprite();

			Evlelia.Api.AdvertisementShowedMovie api = new Evlelia.Api.AdvertisementShowedMovie();
			api.request.movieId = f_movieID;
			api.request.rewardType = (int)f_rewardType;
			ConnectEvent(api);
		}

		/// <summary>
		/// 広告再生中にエラー発生
		/// </summary>
		protected void OnPlayErrored()
		{
			this.DebugPrint("OnPlayErrored");
			// Sound resumes here, but the callbacks stay registered, so a retry from the error
			// dialog can play again.
			sound.stream.Pause(Work.soundChannel, false);
			Network.HideLoadingSprite();
			OpenAdvertisementMoviePlayErroredDialog();
		}

		protected virtual void OpenMoviePlaySizeOverDialog()
		{
			// The type is set before the dialog is created, so OnEventEnded sees the matching
			// value when the dialog closes.
			f_okDialogType = OKDialogType.MoviePlaySizeOver;
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(
				Data.GetSystemText(SYSTEM_TEXT_MOVIE_PLAY_SIZE_OVER)
				, null
				, 1024
				, OKDialog.WindowSize.Auto
			);
		}

		/// <summary>
		/// 広告動画再生確認ダイアログ
		/// </summary>
		protected virtual void OpenAdvertisementMovieConfirmDialog(int playableCount)
		{
			// The base version only sets the type and creates the dialog; the subclasses override
			// it to build the message.
			f_yesNoDialogType = YesNoDialogType.AdMovieConfirm;
			f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
		}

		/// <summary>
		/// 広告動画のプリロードに失敗したダイアログ
		/// </summary>
		protected virtual void OpenAdvertisementMoviePreloadFailedDialog()
		{
			// The loading sprite is hidden and connect-on-resume is restored before asking,
			// because the wait in PHASE_LOAD_WAIT turned both on.
			Network.EnableConnectWhenResuming();
			Network.HideLoadingSprite();

			f_yesNoDialogType = YesNoDialogType.AdMoviePreloadFailed;

			string message = Data.GetSystemText(SYSTEM_TEXT_ADVERTISEMENT_MOVIE_PRELOAD_FAILED);

			f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
			f_yesNoDialog.InitParam(
				message
				, null
				, 1024
				, YesNoDialog.WindowSize.Auto
			);
		}

		/// <summary>
		/// 広告動画再生エラーが発生したダイアログ
		/// </summary>
		protected virtual void OpenAdvertisementMoviePlayErroredDialog()
		{
			// The user may retry playback (Yes) or exit with EXIT_CODE_ERROR (No).
			Network.EnableConnectWhenResuming();
			Network.HideLoadingSprite();

			f_yesNoDialogType = YesNoDialogType.AdMoviePlayErrored;

			string message = Data.GetSystemText(SYSTEM_TEXT_ADVERTISEMENT_MOVIE_PLAY_ERRORED);

			f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
			f_yesNoDialog.InitParam(
				message
				, null
				, 1024
				, YesNoDialog.WindowSize.Auto
			);
		}

		/// <summary>
		/// 動画をダウンロードする前の時間が短い
		/// </summary>
		protected virtual void OpenTimeShortDialog()
		{
			// Closing this dialog ends the menu with EXIT_CODE_ERROR.
			Network.EnableConnectWhenResuming();
			Network.HideLoadingSprite();
			f_okDialogType = OKDialogType.TimeShort;

			string message = Data.GetSystemText(SYSTEM_TEXT_TIME_SHORT);
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(
				message
				, null
				, 1024
				, OKDialog.WindowSize.Auto
			);
		}

		/// <summary>
		/// 広告動画ダウンロード・再生のイベント設定
		/// </summary>
		private void SetAdvertiseMovieEvent()
		{
			// Only ADFURIKUN_MOVIE registers callbacks; other movie types get none.
			switch (f_movieType)
            {
            case Define.MovieAdvertiseType.ADFURIKUN_MOVIE:
                Work.adfurikunMovie.SetEvent(OnPlayFinished, OnPlayErrored);
                break;
            }
		}

		/// <summary>
		/// 広告動画ダウンロード・再生のイベント設定をクリア
		/// </summary>
		private void ResetAdvertiseMovieEvent()
		{
			switch (f_movieType)
            {
            case Define.MovieAdvertiseType.ADFURIKUN_MOVIE:
				Work.adfurikunMovie.SetEvent(null, null);
				break;
			}
		}

		/// <summary>
		/// 広告動画ダウンロード完了確認
		/// </summary>
		private bool IsAdvertiseMoviePrepareSuccessed()
		{
			// This stays false for any movie type other than ADFURIKUN_MOVIE.
			bool isPlayable = false;
			switch (f_movieType)
            {
            case Define.MovieAdvertiseType.ADFURIKUN_MOVIE:
				isPlayable = Work.adfurikunMovie.IsPrepareSuccessed();
				break;
			}
			return isPlayable;
		}

		/// <summary>
		/// 広告動画再生
		/// </summary>
		private void PlayAdvertiseMovie()
		{
			this.DebugPrint("PlayAdvertiseMovie");
			// The sound channel is paused for playback; OnPlayFinished and OnPlayErrored resume
			// it.
			sound.stream.Pause(Work.soundChannel, true);
			Network.HideLoadingSprite();
			switch (f_movieType)
            {
            case Define.MovieAdvertiseType.ADFURIKUN_MOVIE:
                Work.adfurikunMovie.Play();
                break;
            }
		}

		/// <summary>
		/// 次の動画をダウンロードしておく
		/// </summary>
		private void ReloadAdvertiseMovie()
		{
			this.DebugPrint("ReloadAdvertiseMovie");
			// This runs after a finished play, or after a declined retry in a failed state, so a
			// movie is loading for the next request.
			switch (f_movieType)
            {
            case Define.MovieAdvertiseType.ADFURIKUN_MOVIE:
              Work.adfurikunMovie.Reload();
              break;
            }
		}
    }
}
