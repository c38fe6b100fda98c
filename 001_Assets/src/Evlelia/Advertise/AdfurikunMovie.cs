/*
 * Movie ad task that never becomes ready, because IsPrepareSuccessed always returns false. Play
 * only records FailedPlaying and invokes the error callback that SetEvent registered, if there is
 * one. Reload sets the status back to NotPrepared. A caller that polls GetStatus therefore sees
 * FailedPlaying only between a Play and the next Reload, and it must call SetEvent before Play to
 * hear about the failure.
 */
using System;

namespace Evlelia
{
	///<summary>
	///(ja)動画広告（アドフリくん）：この環境には広告配信がないため、動画は準備されない
	///</summary>
	public class AdfurikunMovie : Task
	{
		///<summary>(ja)動画の状態</summary>
		public enum MovieStatus
		{
			NotPrepared,
			FailedPlaying,
		}

		private MovieStatus f_status = MovieStatus.NotPrepared;	// (ja)状態
		private Action f_onPlayFinished;						// (ja)再生終了時
		private Action f_onPlayErrored;							// (ja)再生失敗時

		public override void OnAwake()
		{
			SetName("AdfurikunMovie");
		}

		public MovieStatus GetStatus()
		{
			return f_status;
		}

		///<summary>
		///(ja)動画の準備ができたか
		///</summary>
		public bool IsPrepareSuccessed()
		{
			return false;
		}

		public void SetEvent(Action onPlayFinished, Action onPlayErrored)
		{
			f_onPlayFinished = onPlayFinished;
			f_onPlayErrored = onPlayErrored;
		}

		///<summary>
		///(ja)動画を再生する（準備されていないので失敗する）
		///</summary>
		public void Play()
		{
			f_status = MovieStatus.FailedPlaying;
			if (f_onPlayErrored != null)
			{
				f_onPlayErrored();
			}
		}

		///<summary>
		///(ja)動画を読み直す
		///</summary>
		public void Reload()
		{
			f_status = MovieStatus.NotPrepared;
		}
	}
}
