/*
 * Queues load requests and drains them from the front a few at a time each update, passing each
 * one to resource.LoadRsObject with its owner. It counts the requests and loads since the queue
 * was last empty, which gives a 0–100 progress value, and resets both counts once the queue
 * empties. In auto mode it opens the progress display after the queue has stayed non-empty for a
 * set number of frames and closes it after it has stayed empty for a set number; in manual mode
 * only OpenProgress and CloseProgress do this. Unload calls first cancel a matching queued request
 * and unload from the store only when there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)リソースローダー：読み込みの依頼を順に、1フレームに数ファイルずつ（SystemConfig の並列読み込み数）読み込む。
	///(ja)読み込みが長引いたら（自動モード）、または呼ばれたら（手動モード）プログレスを開き、イベントで知らせる
	///</summary>
	public class ResourceLoader : Object
	{
		///<summary>(ja)プログレスの開閉</summary>
		public enum ProgressMode
		{
			Auto,	// (ja)読み込みが長引いたら開き、終わったら閉じる
			Manual,	// (ja)OpenProgress/CloseProgress で開閉する
		}

		public delegate void ProgressOpenCallback(int progressType);
		public delegate void ProgressUpdateCallback(int progressType, int progress);
		public delegate void ProgressCloseCallback(int progressType);
		public delegate void ProgressShowCallback(int progressType);
		public delegate void ProgressHideCallback(int progressType);
		public delegate void ProgressPositionSetCallback(int progressType, float x, float y, float z);

		///<summary>(ja)読み込みの依頼</summary>
		private class Request
		{
			public Type rsType;		// (ja)リソースの種類
			public string fileName;	// (ja)ファイル名
			public Object owner;	// (ja)持ち主
		}

		/// <summary>
		/// Used when systemConfig is null. A configured value below 1 is raised to 1.
		/// </summary>
		private const int DEFAULT_NUM_OF_PARALLEL_READING_FILES = 3;	// (ja)SystemConfig がない時の並列読み込み数
		/// <summary>
		/// Counted in updates, not seconds, because the counters it is compared with rise by one
		/// per update.
		/// </summary>
		private const int DEFAULT_PROGRESS_DISPLAYED_TIME = 10;			// (ja)SystemConfig がない時のプログレスを開くまでの時間
		private const int DEFAULT_PROGRESS_DELAY_HIDE_TIME = 10;		// (ja)SystemConfig がない時のプログレスを閉じるまでの時間

		private static ResourceLoader f_instance;	// (ja)インスタンス

		private List<Request> f_requests = new List<Request>();	// (ja)読み込み待ちの依頼
		/// <summary>
		/// Rises with each queued request and falls with each cancel. It is reset to zero, together
		/// with f_numOfLoaded, at the end of any update that leaves the queue empty.
		/// </summary>
		private int f_numOfRequests;				// (ja)読み込みが始まってからの依頼数
		/// <summary>
		/// Counts attempts, failed loads included, because LoadRequests increments it after every
		/// call.
		/// </summary>
		private int f_numOfLoaded;					// (ja)そのうち読み込んだ数
		private int f_loadingTime;					// (ja)読み込みが続いている時間（フレーム）
		private int f_idleTime;						// (ja)読み込みが終わってからの時間（フレーム）

		private ProgressMode f_progressMode = ProgressMode.Auto;	// (ja)プログレスの開閉
		private int f_progressType;					// (ja)プログレスの種類（イベントに渡す）
		/// <summary>
		/// Guards OpenProgress and CloseProgress so that each callback fires once per open or
		/// close.
		/// </summary>
		private bool f_progressOpened;				// (ja)プログレスが開いているか

		private ProgressOpenCallback f_onProgressOpen;
		private ProgressUpdateCallback f_onProgressUpdate;
		private ProgressCloseCallback f_onProgressClose;

		///<summary>
		///(ja)インスタンス（毎フレーム読み込みを進めるコンポーネントなので、なければ作る）
		///</summary>
		public static ResourceLoader GetInstance()
		{
			if (f_instance == null)
			{
				// Creates a host GameObject named "ResourceLoader" and adds this class to it as a
				// component.
				f_instance = new GameObject("ResourceLoader").AddComponent<ResourceLoader>();
			}
			return f_instance;
		}

		public override void OnAwake()
		{
			SetName("ResourceLoader");
		}

		public override void OnUpdate()
		{
			// Loads before updating progress, so the value sent this frame already includes the
			// files read this frame.
			LoadRequests();
			UpdateProgress();
		}

		//----- (ja)読み込みの依頼 -----

		public void LoadRsPrefab(string fileName, Object owner = null)
		{
			// Only queues the request; the asset is not available until a later update has
			// processed it, which IsLoading and SearchNumResourcesOfNotLoaded can tell.
			AddRequest(typeof(RsPrefab), fileName, owner);
		}

		public void LoadRsPrefab(string[] fileNames, Object owner = null)
		{
			AddRequests(typeof(RsPrefab), fileNames, owner);
		}

		public void LoadRsTexture(string fileName, Object owner = null)
		{
			AddRequest(typeof(RsTexture), fileName, owner);
		}

		public void LoadRsTexture(string[] fileNames, Object owner = null)
		{
			AddRequests(typeof(RsTexture), fileNames, owner);
		}

		public void LoadRsText(string fileName, Object owner = null)
		{
			AddRequest(typeof(RsText), fileName, owner);
		}

		public void LoadRsBinary(string[] fileNames, Object owner = null)
		{
			AddRequests(typeof(RsBinary), fileNames, owner);
		}

		public void LoadRsSound(string fileName, Object owner = null)
		{
			AddRequest(typeof(RsSound), fileName, owner);
		}

		public void LoadRsSound(string[] fileNames, Object owner = null)
		{
			AddRequests(typeof(RsSound), fileNames, owner);
		}

		public void LoadRsSpriteCollection(string fileName, Object owner = null)
		{
			AddRequest(typeof(RsSpriteCollection), fileName, owner);
		}

		//----- (ja)アンロード（まだ読み込んでいない依頼なら取り消す） -----

		public void UnloadRsPrefab(string fileName, Object owner = null)
		{
			// A still-queued request with the same kind, name and owner is removed instead and
			// never loaded. Otherwise the owner is removed from the loaded asset.
			if (!CancelRequest(typeof(RsPrefab), fileName, owner))
			{
				resource.UnloadRsPrefab(fileName, owner);
			}
		}

		public void UnloadRsTexture(string fileName, Object owner = null)
		{
			if (!CancelRequest(typeof(RsTexture), fileName, owner))
			{
				resource.UnloadRsTexture(fileName, owner);
			}
		}

		//----- (ja)読み込みの状態 -----

		///<summary>
		///(ja)読み込み待ちの依頼があるか
		///</summary>
		public bool IsLoading()
		{
			// Turns false as soon as the last request is taken, even while the display is still
			// open during the hide delay.
			return (f_requests.Count > 0);
		}

		///<summary>
		///(ja)持ち主の依頼でまだ読み込んでいない数
		///</summary>
		public int SearchNumResourcesOfNotLoaded(Object owner)
		{
			int count = 0;
			foreach (Request request in f_requests)
			{
				// Owners are compared by reference, and null counts the requests queued with no
				// owner.
				if (ReferenceEquals(request.owner, owner))
				{
					count++;
				}
			}
			return count;
		}

		//----- (ja)プログレス -----

		///<summary>
		///(ja)プログレスのイベントを設定する（表示/非表示と位置のイベントは、このローダーが呼ぶ場面がないので持たない）
		///</summary>
		public void SetEvent(ProgressOpenCallback onOpen, ProgressUpdateCallback onUpdate, ProgressCloseCallback onClose,
			ProgressShowCallback onShow, ProgressHideCallback onHide, ProgressPositionSetCallback onPositionSet)
		{
			// Each call replaces all three stored callbacks, and passing null clears one.
			f_onProgressOpen = onOpen;
			f_onProgressUpdate = onUpdate;
			f_onProgressClose = onClose;
		}

		public void SetProgressMode(ProgressMode progressMode)
		{
			// Switching to Manual leaves an open display open until CloseProgress is called.
			f_progressMode = progressMode;
		}

		public ProgressMode GetProgressMode()
		{
			return f_progressMode;
		}

		public void SetProgressType(int progressType)
		{
			f_progressType = progressType;
		}

		public void OpenProgress()
		{
			// A second call does nothing, so auto mode, which calls this on every loading frame,
			// fires onOpen only once.
			if (f_progressOpened)
			{
				return;
			}
			f_progressOpened = true;
			// Resets the idle count so that an auto-mode close waits a full delay from this point.
			f_idleTime = 0;
			if (f_onProgressOpen != null)
			{
				f_onProgressOpen(f_progressType);
			}
		}

		public void CloseProgress()
		{
			if (!f_progressOpened)
			{
				return;
			}
			f_progressOpened = false;
			if (f_onProgressClose != null)
			{
				f_onProgressClose(f_progressType);
			}
		}

		public bool IsProgressOpened()
		{
			return f_progressOpened;
		}

		///<summary>
		///(ja)読み込みの進み具合（0～100：今の読み込みが始まってからの依頼のうち読み込んだ割合）
		///</summary>
		public int GetProgress()
		{
			// An empty batch reports 100, as before any request or right after a reset.
			if (f_numOfRequests == 0)
			{
				return 100;
			}
			// Integer division rounds down: 2 of 3 loaded gives 66, and 100 is reached only when
			// every request is done.
			return f_numOfLoaded * 100 / f_numOfRequests;
		}

		//----- (ja)内部処理 -----

		private void AddRequest(Type rsType, string fileName, Object owner)
		{
			// Null and empty names are skipped without being counted.
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}
			Request request = new Request();
			request.rsType = rsType;
			request.fileName = fileName;
			request.owner = owner;
			f_requests.Add(request);
			f_numOfRequests++;
		}

		private void AddRequests(Type rsType, string[] fileNames, Object owner)
		{
			// A null array is ignored, and null or empty entries are skipped by AddRequest.
			if (fileNames == null)
			{
				return;
			}
			foreach (string fileName in fileNames)
			{
				AddRequest(rsType, fileName, owner);
			}
		}

		private bool CancelRequest(Type rsType, string fileName, Object owner)
		{
			// Searches from the back, so when requests are duplicated only the most recently
			// queued one is cancelled per call.
			for (int i = f_requests.Count - 1; i >= 0; i--)
			{
				Request request = f_requests[i];
				if (request.rsType == rsType && request.fileName == fileName && ReferenceEquals(request.owner, owner))
				{
					f_requests.RemoveAt(i);
					// Keeps the progress denominator in step with the requests that will actually
					// be loaded.
					f_numOfRequests--;
					return true;
				}
			}
			return false;
		}

		///<summary>
		///(ja)依頼を先頭から並列読み込み数だけ読み込む
		///</summary>
		private void LoadRequests()
		{
			// With the default this is 3 files per update, and each load runs synchronously within
			// that update.
			int numOfFiles = (systemConfig != null) ? systemConfig.numOfResourceLoaderParallelReadingFiles : DEFAULT_NUM_OF_PARALLEL_READING_FILES;
			if (numOfFiles < 1)
			{
				numOfFiles = 1;
			}
			for (int i = 0; i < numOfFiles && f_requests.Count > 0; i++)
			{
				Request request = f_requests[0];
				// The request leaves the queue before loading, so it is gone even if the load
				// fails. The result of LoadRsObject is not checked.
				f_requests.RemoveAt(0);
				resource.LoadRsObject(request.rsType, request.fileName, request.owner);
				f_numOfLoaded++;
			}
		}

		///<summary>
		///(ja)自動モードの開閉と、開いている間の進み具合のイベント
		///</summary>
		private void UpdateProgress()
		{
			// Both values are frame counts.
			int displayedTime = (systemConfig != null) ? systemConfig.resourceLoaderProgressDisplayedTime : DEFAULT_PROGRESS_DISPLAYED_TIME;
			int delayHideTime = (systemConfig != null) ? systemConfig.resourceLoaderProgressDelayHideTime : DEFAULT_PROGRESS_DELAY_HIDE_TIME;

			// Example with the defaults of 3 files and 10 frames: 33 requests leave 3 queued after
			// frame 10, so loadingTime reaches 10 and the display opens. 30 requests empty the
			// queue on frame 10, which resets the count, so the display never opens.
			if (IsLoading())
			{
				f_loadingTime++;
				f_idleTime = 0;
				if (f_progressMode == ProgressMode.Auto && f_loadingTime >= displayedTime)
				{
					OpenProgress();
				}
			}
			else
			{
				// Any empty frame restarts the loading count, so a later batch must again wait the
				// full displayed time.
				f_loadingTime = 0;
				f_idleTime++;
				if (f_progressMode == ProgressMode.Auto && f_idleTime >= delayHideTime)
				{
					CloseProgress();
				}
			}

			// Sent on every frame while open, including the hide delay. On the frame the queue
			// empties this gives the full ratio, and later idle frames report 100.
			if (f_progressOpened && f_onProgressUpdate != null)
			{
				f_onProgressUpdate(f_progressType, GetProgress());
			}

			if (!IsLoading())
			{
				// Reset after the update is sent, so the next batch's progress starts from zero.
				f_numOfRequests = 0;
				f_numOfLoaded = 0;
			}
		}
	}
}
