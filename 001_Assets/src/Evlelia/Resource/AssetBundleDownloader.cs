/*
 * A Task that downloads one file per request and saves it. RequestToServer stores the request and
 * enters the connect phase. On the next update, _Connect sees phase time 0 and starts the Connect
 * coroutine. That coroutine fetches connectURL plus the relative name with WWW and writes the
 * bytes under the cache's install folder with the same name. It then records timings and size,
 * returns to idle, and fires the finished or errored callback.
 */
using System.Collections;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)アセットバンドルダウンローダー：接続先URL＋ファイル名のアセットをダウンロードし、キャッシュのインストールフォルダ
	///(ja)（リソースが読みに行く場所）に同じ名前で保存する。1回の依頼で1ファイル、開始・終了・エラーをイベントで知らせる
	///</summary>
	public class AssetBundleDownloader : Task
	{
		///<summary>(ja)エラー</summary>
		public enum ErrorCode
		{
			None,		// (ja)なし
			Connect,	// (ja)通信の失敗
			Save,		// (ja)保存の失敗
		}

		///<summary>(ja)ダウンロードの依頼</summary>
		public class RequestInfo
		{
			public string url;		// (ja)ファイル名（接続先URLからの相対）
			public int version;		// (ja)バージョン（-1：指定なし）
			public string hash;		// (ja)ハッシュ
		}

		public delegate void ConnectStartedCallback(string fileName);
		public delegate void ConnectFinishedCallback(string fileName);
		public delegate void ConnectErroredCallback(string fileName);

		private const int PHASE_IDLE = 0;		// (ja)フェーズ：待機
		private const int PHASE_CONNECT = 1;	// (ja)フェーズ：通信

		public string connectURL = string.Empty;	// (ja)接続先URL

		protected ErrorCode f_errorCode = ErrorCode.None;		// (ja)エラー
		/// <summary>
		/// Each request replaces this; Connect compares it by reference to tell whether its own
		/// request is still the latest.
		/// </summary>
		protected RequestInfo f_connectingRequestInfo;			// (ja)通信中の依頼

		private ConnectStartedCallback f_onConnectStarted;
		private ConnectFinishedCallback f_onConnectFinished;
		private ConnectErroredCallback f_onConnectErrored;

		private long f_downloadTime;		// (ja)ダウンロードにかかった時間（ミリ秒）
		/// <summary>
		/// f_saveTime and f_downloadFileSize are set only when the download succeeds, so after a
		/// connect error they keep the previous values.
		/// </summary>
		private long f_saveTime;			// (ja)保存にかかった時間（ミリ秒）
		private int f_downloadFileSize;		// (ja)ダウンロードしたサイズ（バイト）

		public override void OnUpdate()
		{
			if (GetPhase() == PHASE_CONNECT)
			{
				_Connect();
			}
		}

		public void SetEvent(ConnectStartedCallback onConnectStarted, ConnectFinishedCallback onConnectFinished, ConnectErroredCallback onConnectErrored)
		{
			f_onConnectStarted = onConnectStarted;
			f_onConnectFinished = onConnectFinished;
			f_onConnectErrored = onConnectErrored;
		}

		///<summary>
		///(ja)ダウンロードを依頼する（次の更新から通信する）
		///</summary>
		public void RequestToServer(string url, int version, string hash)
		{
			f_connectingRequestInfo = new RequestInfo();
			f_connectingRequestInfo.url = url;
			f_connectingRequestInfo.version = version;
			f_connectingRequestInfo.hash = hash;
			SetPhase(PHASE_CONNECT);
			// Zeroing the phase time lets a request made during a download start its own coroutine
			// on the next update.
			SetPhaseTime(0);
		}

		public long GetDownloadTime()
		{
			return f_downloadTime;
		}

		public long GetSaveTime()
		{
			return f_saveTime;
		}

		public int GetDownloadFileSize()
		{
			return f_downloadFileSize;
		}

		///<summary>
		///(ja)通信フェーズ：最初のフレームで通信を始める
		///</summary>
		protected virtual void _Connect()
		{
			if (GetPhaseTime() == 0)
			{
				f_errorCode = ErrorCode.None;
				StartCoroutine(Connect(f_connectingRequestInfo));
			}
		}

		///<summary>
		///(ja)ダウンロードして保存する
		///</summary>
		protected IEnumerator Connect(RequestInfo requestInfo)
		{
			string fileName = requestInfo.url;
			ErrorCode errorCode = ErrorCode.None;
			if (f_onConnectStarted != null)
			{
				f_onConnectStarted(fileName);
			}

			System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
			// This is plain string concatenation, so connectURL must end with its own separator.
			WWW www = new WWW(connectURL + requestInfo.url);
			yield return www;
			f_downloadTime = stopwatch.ElapsedMilliseconds;

			if (!string.IsNullOrEmpty(www.error))
			{
				f_errorCode = errorCode = ErrorCode.Connect;
			}
			else
			{
				// The stopwatch is restarted so the save time covers only the file write, not the
				// download.
				stopwatch.Reset();
				stopwatch.Start();
				byte[] bytes = www.bytes;
				f_downloadFileSize = bytes.Length;
				if (!File.Write(fileName, File.CACHE_DIRECTORY_NAME + File.ASSET_BUNDLE_INSTALL_DIRECTORY_NAME, bytes))
				{
					f_errorCode = errorCode = ErrorCode.Save;
				}
				f_saveTime = stopwatch.ElapsedMilliseconds;
			}
			www.Dispose();

			// An older coroutine that finishes after a newer request must not drop that request
			// back to idle.
			if (f_connectingRequestInfo == requestInfo)
			{
				SetPhase(PHASE_IDLE);
			}
			// The local errorCode decides which callback this request gets, not the shared
			// f_errorCode, which a later request resets.
			if (errorCode == ErrorCode.None)
			{
				if (f_onConnectFinished != null)
				{
					f_onConnectFinished(fileName);
				}
			}
			else if (f_onConnectErrored != null)
			{
				f_onConnectErrored(fileName);
			}
		}
	}
}
