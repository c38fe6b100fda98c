/*
 * Singleton component that sends API requests to the server one at a time and moves each request
 * forward frame by frame through OnUpdate. RequestToServer wraps an Api.Base in a Connection
 * together with the callbacks set by SetEvent, then queues it. The first queued connection starts
 * at once when nothing is in flight, and EndConnection starts the next one. A connection passes
 * through PHASE_CONNECT, which waits for a JSON POST (or an offline response) and parses it, and
 * through PHASE_ERROR_DIALOG, which holds a failure dialog open and may resend. EndConnection then
 * records the result on the API object, notifies, and returns to PHASE_IDLE. Callers poll
 * IsConnecting, then read IsSuccess or GetErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// サーバー通信.
	/// </summary>
	public class Network : Object
	{
		/// <summary>API の種類（API クラスひとつにひとつ）.</summary>
		public enum ApiType
		{
			/// <summary>
			/// StartConnection appends each member name unchanged to the API path, so renaming a
			/// member changes the endpoint the request is posted to.
			/// </summary>
			None,
			AccessCodeCreate,
			AdvertisementMovieData,
			AdvertisementShowedMovie,
			AreaList,
			AssetsDownload,
			BushimoMigration,
			BushimoRegistered,
			BushimoSend,
			CalcSave,
			ClientSavedata,
			CommonTime,
			DailyData,
			DebugAddAll,
			DebugAddChara,
			DebugAddCoin,
			DebugAddFriend,
			DebugAddGold,
			DebugAddGuts,
			DebugAddItem,
			DebugAreaDropCount,
			DebugAreaShowAll,
			DebugChangeCharaExp,
			DebugChangeCharaLevelcap,
			DebugChangeContinuousLogin,
			DebugChangeDailyMission,
			DebugChangeExp,
			DebugChangeMissionSet,
			DebugChangeScore,
			DebugChangeTotalLogin,
			DebugChangeTutorial,
			DebugChangeWaveSet,
			DebugChangeWeekday,
			DebugClearDailyGacha,
			DebugClearDailyMission,
			DebugClearMission,
			DebugClearStage,
			DebugEventGachaShow,
			DebugEventShow,
			DebugInitialize,
			DebugOpenArea,
			DebugOpenStage,
			DebugResetDailyMission,
			DebugResetGutsPresent,
			DebugResetLoginBonus,
			DebugResetWeekday,
			EventList,
			FestivalPlayer,
			FriendApproval,
			FriendDelete,
			FriendDetail,
			FriendGuts,
			FriendList,
			FriendPendingList,
			FriendRead,
			FriendRequest,
			FriendRequestList,
			FriendSearch,
			GachaCheckDaily,
			GachaDailyAndroid,
			GachaDailyIOS,
			GachaDailyPassCode,
			GachaDraw,
			GachaGain,
			GachaList,
			GachaPassCode,
			GameContinue,
			GameEnd,
			GamePassCode,
			GameRetire,
			GameStart,
			GameTutorialEnd,
			GameTutorialStart,
			HelperList,
			HelperSelect,
			HomeUpdate,
			ItemBuy,
			Login,
			LoginBonus,
			MailDelete,
			MailList,
			MailRead,
			MailReceive,
			MailUnread,
			PartyRegistry,
			PartySelect,
			PaymentAndroid,
			PaymentBreakdown,
			PaymentCheckBirth,
			PaymentCoin,
			PaymentCoinList,
			PaymentGoldList,
			PaymentGuts,
			PaymentIOS,
			PlayerBirth,
			PlayerCreate,
			PlayerDataGet,
			PlayerNameRegistry,
			PushRegist,
			ServerSetting,
			StageList,
			StageSave,
			Suspend,
			TutorialEvent,
			TutorialProgress,
			TutorialSave,
		}

		/// <summary>エラーコード（ヘッダーの error_code）.</summary>
		public enum ErrorCode
		{
			/// <summary>
			/// GetErrorCode maps an API's errorCode to these values. None covers both success and
			/// no answer yet, and unknown server numbers become SystemError.
			/// </summary>
			None,
			Failed,
			SystemError,
			TimeOut,
			Authentication,
			NotSupported,
			ParamInvalid,
			ParamSizeOver,
			EncodeInvalidFormat,
			UrlNotExists,
			NGWord,
			UsageProhibitedCharacter,
			ReuseReceipt,
			ChargeLimitExceeded,
			BirthdayNotRegistered,
			AccessCodeNotExists,
			PlayerCodeNotApplied,
			BushimoIDNotRegistered,
			BushimoIDOverlap,
			CharacterIDInvalid,
			CombinationCharacterNotExists,
			CombinationIDInvalid,
			TeamIDInvalid,
			ItemIDInvalid,
			ItemHaveSizeOver,
			ItemSizeOver,
			CoinHaveSizeOver,
			CoinSizeOver,
			CoinUseShort,
			GoldHaveSizeOver,
			GoldSizeOver,
			GoldUseShort,
			AreaExpired,
			GachaDrawCountInvalid,
			GachaExpired,
			GachaIDInvalid,
			GachaLimitExceeded,
			GachaPassCodeExpired,
			GachaPassCodeInvalid,
			GachaPassCodeUsedAlready,
			MailIDInvalid,
			MailReceivedAlready,
			MailReceivedExpiration,
			FriendAlready,
			FriendAlreadyRequestDeleted,
			FriendAlreadyRequested,
			FriendResponseWaited,
			NotFriend,
			GutsAlreadySent,
		}

		/// <summary>Web ビューの種類.</summary>
		public enum WebviewType
		{
			/// <summary>
			/// GetWebviewURL appends the lowercased member name to the web path, so Help requests
			/// the page "help".
			/// </summary>
			Information,
			Help,
			GachaList,
			Maintenance,
			Policy,
			Privacy,
			TradeLaw,
			Settlement,
			Copyright,
			Credit,
		}

		/// <summary>プッシュ通知 ID 登録の OS.</summary>
		public enum RegistIDPhaseType
		{
			iOS,
		}

		/// <summary>(ja)接続するサーバー（DeviceSaveData.connectServerType）.</summary>
		public enum ServerType
		{
			None,		// (ja)サーバーのアドレス設定（serverURL）のサーバー
			Offline,	// (ja)通信しない：API クラスのオフライン応答（CreateOfflineResponse）
		}

		/// <summary>(ja)接続イベントの通知先（開始、終了、エラー）.</summary>
		public delegate void ConnectEventCallback(ApiType apiType, Api.Base apiBase);

		/// <summary>(ja)通信ひとつ（API と送り方と通知先）.</summary>
		private class Connection
		{
			public Api.Base api;
			public int timeOut;
			public bool hideLoadingSprite;
			public bool retry;
			/// <summary>
			/// These are copied from the static callbacks when the request is made, so a later
			/// SetEvent does not change where a queued connection reports.
			/// </summary>
			public ConnectEventCallback onBegin;
			public ConnectEventCallback onEnded;
			public ConnectEventCallback onErrored;
		}

		// (ja)パス：サーバーのアドレス（serverURL）からの相対、または URL. ServerSetting の応答で置き換わる
		public const string PATH_API = "";				// (ja)API はサーバーの直下：<serverURL><ApiType 名>
		public const string PATH_WEBVIEW = "web/";		// (ja)内蔵ブラウザのページ
		public const string PATH_ASSETS = "assets/";	// (ja)アセットバンドル

		// (ja)エラーの文章（システムテキスト ID）. サーバーのエラーコードはその文章の ID でもある
		public const string TEXT_ID_ERROR_900005 = "900005";	// (ja)保存領域が足りない
		public const string TEXT_ID_ERROR_900008 = "900008";	// (ja)通信エラー
		public const string TEXT_ID_ERROR_900011 = "900011";	// (ja)データに問題（アプリを終了して修復）
		public const string TEXT_ID_ERROR_900200 = "900200";	// (ja)ゴールドが足りない
		public const string TEXT_ID_ERROR_902303 = "902303";	// (ja)ストアへの接続に失敗
		public const string TEXT_ID_ERROR_902304 = "902304";	// (ja)購入の復元に失敗
		public const string TEXT_ID_ERROR_902308 = "902308";	// (ja)購入の復元に失敗（キャラクター名入り）

		// (ja)API の errorCode：ヘッダーの error_code、または通信側の値
		private const int ERROR_NUMBER_NONE = -1;				// (ja)応答なし（未送信、通信中）
		private const int ERROR_NUMBER_SUCCESS = 0;				// (ja)成功
		/// <summary>
		/// Failures found on the client are negative. Zero means success, and server numbers are
		/// positive and mapped in GetErrorCodeOfNumber.
		/// </summary>
		private const int ERROR_NUMBER_FAILED = -2;				// (ja)通信失敗（HTTP のエラー、読めない応答）
		private const int ERROR_NUMBER_TIME_OUT = -3;			// (ja)時間切れ
		/// <summary>
		/// Used when the header reports failure but carries error_code 0. It is also the text ID
		/// the error dialog shows in that case.
		/// </summary>
		private const int ERROR_NUMBER_SYSTEM_ERROR = 900100;	// (ja)サーバーのエラー（コードなし）

		/// <summary>
		/// OnUpdate does nothing while idle; only the connect and error-dialog phases move forward
		/// each frame.
		/// </summary>
		private const int PHASE_IDLE = 0;			// (ja)フェーズ：待機
		private const int PHASE_CONNECT = 1;		// (ja)フェーズ：通信中
		private const int PHASE_ERROR_DIALOG = 2;	// (ja)フェーズ：エラーダイアログ

		/// <summary>
		/// Timeouts are counted in frames, so seconds are multiplied by an FPS. These defaults give
		/// 120 × 30 = 3600 frames.
		/// </summary>
		private const int NETWORK_TIME_OUT_DEFAULT = 120;	// (ja)SystemConfig が無いときのタイムアウト（秒）
		private const int FPS_DEFAULT = 30;					// (ja)SystemConfig が無いときの FPS
		private const string CONTENT_TYPE = "application/json";

		// (ja)アセットバンドルをダウンロードするか（タイトルが AssetsDownload の版を見て Download で落とす. 落としたファイルはアプリ内の Resources より先に読む）
		private const bool RESOURCE_DOWNLOAD_ENABLED = true;

		/// <summary>
		/// When this is empty, GetURL cannot build an absolute address, and StartConnection logs an
		/// error without sending.
		/// </summary>
		public static string serverURL = string.Empty;						// (ja)サーバーのアドレス（例 http://127.0.0.1:8080/）. 起動側（プレイヤー）が設定する
		public static ServerType connectServerType = ServerType.None;		// (ja)接続するサーバー（DeviceSaveData がビルドに入るまでの置き場. 入ったら Work.deviceSaveData.connectServerType を読む）
		public static string apiPath = PATH_API;							// (ja)API のパス
		public static string webPath = PATH_WEBVIEW;						// (ja)内蔵ブラウザのパス
		public static string assetsPath = PATH_ASSETS;						// (ja)アセットバンドルのパス
		public static string supportPath = string.Empty;					// (ja)外部ブラウザで開くサポートの URL
		public static string assetsDataURLEndPoint = string.Empty;			// (ja)アセットバンドルの置き場所（AssetsDownload の応答）

		private static Network f_instance = null;
		private static bool f_connectWhenResuming = false;				// (ja)復帰時にサーバーへ接続するか
		private static bool f_backToTitle = false;						// (ja)タイトルに戻るか
		private static bool f_loadingSpriteEnabled = true;				// (ja)通信中のローディング表示を出すか
		private static bool f_hiddenLoadingSpriteToConnectEnded = true;	// (ja)通信が終わったらローディング表示を消すか
		private static bool f_loadingSpriteShown = false;				// (ja)ローディング表示中か（表示物はメニュー基盤とともに）
		private static ConnectEventCallback f_onBegin = null;			// (ja)通知先：開始
		private static ConnectEventCallback f_onEnded = null;			// (ja)通知先：終了（成功）
		private static ConnectEventCallback f_onErrored = null;			// (ja)通知先：エラー

		private List<Connection> f_waitingConnections = new List<Connection>();	// (ja)順番待ちの通信
		private Connection f_connection = null;		// (ja)通信中
		/// <summary>
		/// The request in flight. It is disposed and cleared whenever a connection fails, finishes
		/// or resends, or when the component is destroyed.
		/// </summary>
		private WWW f_www = null;
		private int f_phase = PHASE_IDLE;
		/// <summary>
		/// Counts only frames spent waiting for f_www, and resets on every send, retries included.
		/// </summary>
		private int f_frames = 0;					// (ja)通信を始めてからのフレーム数

		///<summary>
		///(ja)通信のオブジェクトを作る（フレームごとに通信を進める）
		///</summary>
		public static Network CreateInstance()
		{
			// Created on first use; later calls return the same instance until it is destroyed.
			if (f_instance == null)
			{
				f_instance = new GameObject("Network").AddComponent(typeof(Network)) as Network;
			}
			return f_instance;
		}

		public override void OnAwake()
		{
			SetName("Network");
		}

		public override void OnDestroy()
		{
			DisposeWWW();
			// Only the registered instance clears the static field, so destroying a second
			// component leaves the singleton in place.
			if (f_instance == this)
			{
				f_instance = null;
			}
		}

		public override void OnResume()
		{
			// Resyncs the server time on resume only if EnableConnectWhenResuming was called.
			if (f_connectWhenResuming)
			{
				RequestToServerResuming();
			}
		}

		//----- (ja)通信 -----

		///<summary>
		///(ja)API をサーバーへ送る. 通信はひとつずつ（通信中なら順番待ち）. 結果は IsConnecting が false になってから IsSuccess / GetErrorCode で見る.
		///timeOut：秒（0 以下なら SystemConfig.networkTimeOut）. hideLoadingSprite：ローディング表示を出さない. retry：エラーダイアログで再試行を選べる.
		///</summary>
		public static void RequestToServer(Api.Base api, int timeOut = -1, bool hideLoadingSprite = false, bool retry = false)
		{
			Connection connection = new Connection();
			connection.api = api;
			connection.timeOut = timeOut;
			connection.hideLoadingSprite = hideLoadingSprite;
			connection.retry = retry;
			// The callbacks are captured here, when the request is made, not when the connection
			// starts.
			connection.onBegin = f_onBegin;
			connection.onEnded = f_onEnded;
			connection.onErrored = f_onErrored;
			// If nothing is in flight, the connection starts and onBegin fires before this method
			// returns.
			CreateInstance().AddConnection(connection);
		}

		///<summary>
		///(ja)復帰時の接続：サーバー時刻を取り直す（通信中ならしない）
		///</summary>
		public static void RequestToServerResuming()
		{
			// Skipped while anything is in flight or queued, so resuming never adds a time request
			// behind other work.
			if (IsConnecting())
			{
				return;
			}
			Connection connection = new Connection();
			// Sent with no callbacks, no retry and no loading sprite. On success, ReceiveResponse
			// updates Work.gameTime.
			connection.api = new Api.CommonTime();
			connection.timeOut = -1;
			connection.hideLoadingSprite = true;
			CreateInstance().AddConnection(connection);
		}

		///<summary>
		///(ja)以後の RequestToServer の通知先（開始、終了、エラー. null なら通知しない）
		///</summary>
		public static void SetEvent(ConnectEventCallback onBegin, ConnectEventCallback onEnded, ConnectEventCallback onErrored)
		{
			f_onBegin = onBegin;
			f_onEnded = onEnded;
			f_onErrored = onErrored;
		}

		public static bool IsConnecting()
		{
			// True while a connection is running or waiting, and false when no instance exists
			// yet.
			return f_instance != null && (f_instance.f_connection != null || f_instance.f_waitingConnections.Count > 0);
		}

		public static bool IsSuccess(Api.Base api)
		{
			return api != null && api.errorCode == ERROR_NUMBER_SUCCESS;
		}

		///<summary>
		///(ja)API のエラー（成功、未応答なら None）
		///</summary>
		public static ErrorCode GetErrorCode(Api.Base api)
		{
			if (api == null)
			{
				return ErrorCode.None;
			}
			// ERROR_NUMBER_NONE and ERROR_NUMBER_SUCCESS both give None, so callers tell pending
			// from success with IsConnecting or IsSuccess.
			switch (api.errorCode)
			{
			case ERROR_NUMBER_NONE:
			case ERROR_NUMBER_SUCCESS:
				return ErrorCode.None;
			case ERROR_NUMBER_FAILED:
				return ErrorCode.Failed;
			case ERROR_NUMBER_TIME_OUT:
				return ErrorCode.TimeOut;
			}
			return GetErrorCodeOfNumber(api.errorCode);
		}

		///<summary>
		///(ja)ヘッダーの error_code のエラー. 番号はそのエラーの文章のシステムテキスト ID
		///</summary>
		private static ErrorCode GetErrorCodeOfNumber(int number)
		{
			switch (number)
			{
			case 900100: return ErrorCode.SystemError;
			case 900101: return ErrorCode.Authentication;
			case 900102: return ErrorCode.NotSupported;
			case 900103: return ErrorCode.ParamInvalid;
			case 900104: return ErrorCode.ParamSizeOver;
			case 900105: return ErrorCode.EncodeInvalidFormat;
			case 900106: return ErrorCode.UrlNotExists;
			case 900901: return ErrorCode.NGWord;
			case 900903: return ErrorCode.UsageProhibitedCharacter;
			case 902300: return ErrorCode.ReuseReceipt;
			case 902301: return ErrorCode.ChargeLimitExceeded;
			case 902302: return ErrorCode.BirthdayNotRegistered;
			case 900400: return ErrorCode.AccessCodeNotExists;
			case 900401: return ErrorCode.PlayerCodeNotApplied;
			case 900402: return ErrorCode.BushimoIDNotRegistered;
			case 900403: return ErrorCode.BushimoIDOverlap;
			case 900500: return ErrorCode.CharacterIDInvalid;
			case 900501: return ErrorCode.CombinationCharacterNotExists;
			case 900502: return ErrorCode.CombinationIDInvalid;
			case 900503: return ErrorCode.TeamIDInvalid;
			case 900600: return ErrorCode.ItemIDInvalid;
			case 211110: return ErrorCode.ItemHaveSizeOver;
			case 211120: return ErrorCode.ItemSizeOver;
			case 901107: return ErrorCode.CoinHaveSizeOver;
			case 901106: return ErrorCode.CoinSizeOver;
			case 900201: return ErrorCode.CoinUseShort;
			case 900813: return ErrorCode.GoldHaveSizeOver;
			case 900812: return ErrorCode.GoldSizeOver;
			case 900200: return ErrorCode.GoldUseShort;
			case 900700: return ErrorCode.AreaExpired;
			case 901600: return ErrorCode.GachaDrawCountInvalid;
			case 901601: return ErrorCode.GachaExpired;
			case 901602: return ErrorCode.GachaIDInvalid;
			case 901603: return ErrorCode.GachaLimitExceeded;
			case 901604: return ErrorCode.GachaPassCodeExpired;
			case 901605: return ErrorCode.GachaPassCodeInvalid;
			case 901606: return ErrorCode.GachaPassCodeUsedAlready;
			case 901700: return ErrorCode.MailIDInvalid;
			case 901701: return ErrorCode.MailReceivedAlready;
			case 901702: return ErrorCode.MailReceivedExpiration;
			case 901800: return ErrorCode.FriendAlready;
			case 901801: return ErrorCode.FriendAlreadyRequestDeleted;
			case 901802: return ErrorCode.FriendAlreadyRequested;
			case 901803: return ErrorCode.FriendResponseWaited;
			case 901804: return ErrorCode.NotFriend;
			case 901805: return ErrorCode.GutsAlreadySent;
			}
			// Any number not listed, including a positive number the client does not know, is
			// treated as SystemError.
			return ErrorCode.SystemError;
		}

		//----- (ja)ローディング表示 -----

		public static void EnableLoadingSprite()
		{
			f_loadingSpriteEnabled = true;
		}

		public static void DisableLoadingSprite()
		{
			f_loadingSpriteEnabled = false;
			// Disabling also hides a sprite that is already shown.
			f_loadingSpriteShown = false;
		}

		public static void ShowLoadingSprite()
		{
			// Shows the sprite only if it is enabled, so a disabled sprite stays hidden even when
			// a connection asks for it.
			f_loadingSpriteShown = f_loadingSpriteEnabled;
		}

		public static void HideLoadingSprite()
		{
			f_loadingSpriteShown = false;
		}

		public static void EnableHiddenLoadingSpriteToConnectEnded()
		{
			f_hiddenLoadingSpriteToConnectEnded = true;
		}

		public static void DisableHiddenLoadingSpriteToConnectEnded()
		{
			f_hiddenLoadingSpriteToConnectEnded = false;
		}

		//----- (ja)復帰時の接続、タイトルへ戻る -----

		public static void EnableConnectWhenResuming()
		{
			f_connectWhenResuming = true;
		}

		public static void DisableConnectWhenResuming()
		{
			f_connectWhenResuming = false;
		}

		public static bool IsConnectWhenResuming()
		{
			return f_connectWhenResuming;
		}

		public static void SetBackToTitle(bool backToTitle)
		{
			f_backToTitle = backToTitle;
		}

		public static bool IsBackToTitle()
		{
			return f_backToTitle;
		}

		//----- (ja)アドレス -----

		///<summary>(ja)端末の種類（AssetsDownload の device）</summary>
		public static Define.PlatformType platformType
		{
			get { return (Device.GetOperationSystem() == Device.OperationSystem.iOS) ? Define.PlatformType.iOS : Define.PlatformType.Android; }
		}

		public static bool IsResourceDownloadEnabled()
		{
			return RESOURCE_DOWNLOAD_ENABLED;
		}

		///<summary>
		///(ja)内蔵ブラウザのページの URL
		///</summary>
		public static string GetWebviewURL(WebviewType type)
		{
			return GetURL(webPath) + type.ToString().ToLowerInvariant();
		}

		///<summary>
		///(ja)アセットバンドルの版の置き場所の URL
		///</summary>
		public static string GetAssetsDataURL(int version)
		{
			// The endpoint from AssetsDownload takes priority over assetsPath. With assetsPath
			// "assets/" and version 3, the path becomes <server>/assets/3/.
			string path = string.IsNullOrEmpty(assetsDataURLEndPoint) ? assetsPath : assetsDataURLEndPoint;
			return GetURL(path) + version + "/";
		}

		///<summary>
		///(ja)パスの URL（URL ならそのまま、でなければ serverURL からの相対）
		///</summary>
		private static string GetURL(string path)
		{
			if (path == null)
			{
				path = string.Empty;
			}
			// A path containing "://" is already absolute and is returned unchanged. With no
			// serverURL, the relative path is returned as it is.
			if (path.IndexOf("://") >= 0 || string.IsNullOrEmpty(serverURL))
			{
				return path;
			}
			string server = serverURL.EndsWith("/") ? serverURL : serverURL + "/";
			return server + path.TrimStart('/');
		}

		//----- (ja)フレームごとの処理 -----

		public override void OnUpdate()
		{
			switch (f_phase)
			{
			case PHASE_CONNECT:
				UpdateConnect();
				break;
			case PHASE_ERROR_DIALOG:
				UpdateErrorDialog();
				break;
			}
		}

		private void AddConnection(Connection connection)
		{
			// Resets the result so IsSuccess is false and GetErrorCode is None until this
			// connection ends.
			connection.api.errorCode = ERROR_NUMBER_NONE;
			f_waitingConnections.Add(connection);
			// Starts only when idle. Otherwise, when the current connection ends, EndConnection
			// picks this one up in queue order.
			if (f_connection == null)
			{
				StartNextConnection();
			}
		}

		private void StartNextConnection()
		{
			// The queue is first in, first out.
			f_connection = f_waitingConnections[0];
			f_waitingConnections.RemoveAt(0);
			// StartConnection runs first, so when onBegin fires the request JSON is already built
			// and the loading sprite is shown.
			StartConnection();
			if (f_connection.onBegin != null)
			{
				f_connection.onBegin(f_connection.api.type, f_connection.api);
			}
		}

		///<summary>
		///(ja)送る（オフラインなら次のフレームでオフライン応答）
		///</summary>
		private void StartConnection()
		{
			Api.Base api = f_connection.api;
			api.errorCode = ERROR_NUMBER_NONE;
			// Rebuilt on every send, so a retry posts the request as it stands when it is resent.
			api.requestData = api.ConvertRequestToJson();
			f_phase = PHASE_CONNECT;
			f_frames = 0;
			if (!f_connection.hideLoadingSprite)
			{
				ShowLoadingSprite();
			}

			DisposeWWW();
			// Offline mode creates no WWW; the next UpdateConnect builds the offline response
			// instead.
			if (connectServerType == ServerType.Offline)
			{
				return;
			}
			string url = GetURL(apiPath) + api.type.ToString();
			// Without a scheme nothing is sent and f_www stays null, so the next UpdateConnect
			// ends the connection as FAILED.
			if (url.IndexOf("://") < 0)
			{
				Debug.LogError("Network: no server address (serverURL) for " + url);
				return;
			}
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = CONTENT_TYPE;
			// Passing a body makes WWW send a POST, with the request JSON in UTF-8 and a JSON
			// Content-Type header.
			f_www = new WWW(url, Encoding.UTF8.GetBytes(api.requestData ?? string.Empty), headers);
		}

		private void UpdateConnect()
		{
			Api.Base api = f_connection.api;
			if (connectServerType == ServerType.Offline)
			{
				api.CreateOfflineResponse();
				ReceiveResponse();
				return;
			}
			if (f_www == null)
			{
				FailConnection(ERROR_NUMBER_FAILED);
				return;
			}
			// While the download runs, each frame is counted against GetTimeOutFrames.
			if (!f_www.isDone)
			{
				f_frames++;
				if (f_frames >= GetTimeOutFrames(f_connection.timeOut))
				{
					Debug.LogWarning("Network: " + api.type + " timed out");
					FailConnection(ERROR_NUMBER_TIME_OUT);
				}
				return;
			}
			// HTTP or transport errors are handled like an unreadable reply: both become
			// ERROR_NUMBER_FAILED.
			if (!string.IsNullOrEmpty(f_www.error))
			{
				Debug.LogWarning("Network: " + api.type + " failed: " + f_www.error);
				FailConnection(ERROR_NUMBER_FAILED);
				return;
			}

			// The raw reply text is kept on the API before it is parsed.
			api.responseData = f_www.text;
			try
			{
				// Any exception while parsing the reply is caught and turned into a failure
				// instead of escaping OnUpdate.
				api.ConvertJsonToResponse();
			}
			catch (Exception e)
			{
				Debug.LogWarning("Network: " + api.type + " reply unreadable: " + e.Message);
				FailConnection(ERROR_NUMBER_FAILED);
				return;
			}
			ReceiveResponse();
		}

		///<summary>
		///(ja)応答のヘッダーで決める：成功、またはエラーコード
		///</summary>
		private void ReceiveResponse()
		{
			DisposeWWW();
			Api.Base api = f_connection.api;
			Header header = api.GetHeader();
			// A reply with no header counts as a failed connection.
			if (header == null)
			{
				FailConnection(ERROR_NUMBER_FAILED);
				return;
			}
			if (header.status != Header.Status.Success)
			{
				// A failed status with error_code 0 is reported as 900100, so the dialog still has
				// a text ID.
				FailConnection((header.error_code != 0) ? header.error_code : ERROR_NUMBER_SYSTEM_ERROR);
				return;
			}

			api.errorCode = ERROR_NUMBER_SUCCESS;
			// CommonTime replies also set the game clock and record the local time at which it was
			// set.
			if (api.type == ApiType.CommonTime)
			{
				// (ja)ゲーム内時刻をサーバー時刻に合わせる
				Work.gameTime = ((Api.CommonTime)api).response.unix_time;
				Work.lastUpdateGameTime = Date.GetUnixTime(-1L);
			}
			EndConnection();
		}

		///<summary>
		///(ja)エラーで終える（API の errorDialogOpen ならエラーダイアログを開いて、閉じてから）
		///</summary>
		private void FailConnection(int errorNumber)
		{
			DisposeWWW();
			Api.Base api = f_connection.api;
			api.errorCode = errorNumber;
			// APIs with errorDialogOpen set to false end at once and report through onErrored
			// without a dialog.
			if (!api.errorDialogOpen)
			{
				EndConnection();
				return;
			}
			// Transport failures and timeouts share text 900008. Any server number is its own text
			// ID, so 900200 shows text "900200".
			string textID = (errorNumber == ERROR_NUMBER_FAILED || errorNumber == ERROR_NUMBER_TIME_OUT) ? TEXT_ID_ERROR_900008 : errorNumber.ToString();
			OpenErrorDialog(textID, f_connection.retry);
			f_phase = PHASE_ERROR_DIALOG;
			// Checked in the same frame; while the dialog is open, later frames keep calling
			// UpdateErrorDialog.
			UpdateErrorDialog();
		}

		///<summary>
		///(ja)エラーダイアログが閉じたら、再試行なら送り直し、でなければ終える
		///</summary>
		private void UpdateErrorDialog()
		{
			if (IsErrorDialogOpen())
			{
				return;
			}
			// A retry resends the same connection without calling onBegin again and without
			// re-queuing, so it keeps its place ahead of waiting connections.
			if (f_connection.retry && IsRetrySelected())
			{
				StartConnection();
			}
			else
			{
				// Without retry, or when the dialog closes without a yes, the connection ends and
				// keeps its error code.
				EndConnection();
			}
		}

		///<summary>
		///(ja)通信を終えて通知し、順番待ちの次の通信を始める
		///</summary>
		private void EndConnection()
		{
			Connection connection = f_connection;
			// Cleared before the callback runs, so a callback that requests another API starts it
			// at once through AddConnection.
			f_connection = null;
			f_phase = PHASE_IDLE;
			DisposeWWW();

			// (ja)メンテナンス、バージョンが古い、サーバー停止：タイトルに戻る
			Header header = connection.api.GetHeader();
			// Any header status ordered at or below Header.Status.Maintenance sets the
			// back-to-title flag, whether or not the call succeeded. This depends on the enum
			// order of Header.Status.
			if (header != null && header.status <= Header.Status.Maintenance)
			{
				f_backToTitle = true;
			}
			// After DisableHiddenLoadingSpriteToConnectEnded, the sprite stays up when a
			// connection ends.
			if (f_hiddenLoadingSpriteToConnectEnded)
			{
				HideLoadingSprite();
			}

			// Exactly one of onEnded or onErrored fires for each connection, chosen by the final
			// errorCode.
			ConnectEventCallback callback = IsSuccess(connection.api) ? connection.onEnded : connection.onErrored;
			if (callback != null)
			{
				callback(connection.api.type, connection.api);
			}

			// Checks f_connection again because a callback may already have started a connection.
			if (f_connection == null && f_waitingConnections.Count > 0)
			{
				StartNextConnection();
			}
		}

		private int GetTimeOutFrames(int timeOut)
		{
			// Defaults apply when systemConfig is missing. A positive timeOut replaces only the
			// seconds, so timeOut 10 at 30 FPS gives 300 frames.
			int seconds = (systemConfig != null) ? systemConfig.networkTimeOut : NETWORK_TIME_OUT_DEFAULT;
			int fps = (systemConfig != null) ? systemConfig.fps : FPS_DEFAULT;
			if (timeOut > 0)
			{
				seconds = timeOut;
			}
			return seconds * fps;
		}

		private void DisposeWWW()
		{
			if (f_www != null)
			{
				f_www.Dispose();
				f_www = null;
			}
		}

		//----- (ja)エラーダイアログ -----

		private Dialog f_errorDialog = null;	// (ja)開いているエラーダイアログ

		///<summary>
		///(ja)エラーダイアログを開く（retry なら「再試行」を選べる YesNoDialog、でなければ OKDialog）.
		///(ja)画面のポーズに止められないよう、どの画面の子でもないタスクとして System のポーズグループで動かす
		///</summary>
		private void OpenErrorDialog(string textID, bool retry)
		{
			Debug.LogWarning("Network: error dialog, text " + textID);
			string text = Data.GetSystemText(textID);
			if (retry)
			{
				// Retry dialogs offer a yes/no choice; IsRetrySelected later reads its exit code.
				YesNoDialog yesNoDialog = new GameObject("YesNoDialog").AddComponent(typeof(YesNoDialog)) as YesNoDialog;
				yesNoDialog.InitParam(text);
				f_errorDialog = yesNoDialog;
			}
			else
			{
				OKDialog okDialog = new GameObject("OKDialog").AddComponent(typeof(OKDialog)) as OKDialog;
				okDialog.InitParam(text);
				f_errorDialog = okDialog;
			}
			f_errorDialog.SetPauseGroup(Task.PauseGroup.System);
		}

		///<summary>(ja)エラーダイアログが開いているか</summary>
		private bool IsErrorDialogOpen()
		{
			// The dialog counts as closed once it has exited; IsRetrySelected is read only after
			// that.
			return f_errorDialog != null && !f_errorDialog.IsExited();
		}

		///<summary>(ja)エラーダイアログで「再試行」（YesNoDialog の「はい」）が選ばれたか</summary>
		private bool IsRetrySelected()
		{
			YesNoDialog yesNoDialog = f_errorDialog as YesNoDialog;
			// An OKDialog fails the cast, so non-retry dialogs never report a retry.
			return (object)yesNoDialog != null && yesNoDialog.GetExitCode() == YesNoDialog.EXIT_CODE_YES;
		}
	}
}
