/*
 * Runs the title screen as a phase machine. OnUpdate calls one handler per frame for the current
 * phase; each handler starts its work on the phase's first frame (phase time 0), polls on later
 * frames, and calls SetPhase when the work is done. The main path loads title and common
 * resources, fetches server paths, creates or authenticates the player, syncs player data, gets
 * server time and logs in. It then restores unconsumed store purchases one at a time before
 * waiting on the title menu. Dialogs for terms of service, name entry, account migration, save
 * failure and store errors are child tasks whose exit codes are polled. Callers set f_nextPhase
 * before entering the shared asset-bundle phases, which jump there when done;
 * Work.deviceSaveData.assetBundleVersion only moves forward once deletion or download has
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Evlelia.Api;

namespace Evlelia
{
public class Title : Task
{
	private const int CI_TIME = 60;

	/// <summary>
	/// Indices into both MenuNames and f_menuSprites, so each sprite gets the prefab at the same
	/// position in Init.
	/// </summary>
	private const int MENU_UI_CENTER = 0;
	private const int MENU_UI_BOTTOM = 1;
	private const int MENU_UI_TOP = 2;
	
	private const int MENU_NUM = 3;

	// フェーズ
	// ロード、オープン
	private const int PHASE_LOAD = 0;
	/// <summary>
	/// Phase values passed to SetPhase and matched in OnUpdate; a value with no case, such as the
	/// -1 used after quitting, makes every later update do nothing.
	/// </summary>
	private const int PHASE_OPEN = 1;
	// 共通データ読み込み
	private const int PHASE_COMMON_DATA_LOAD = 2;
	// サーバー設定
	private const int PHASE_SERVER_SETTING = 3;
	// プレイヤーデータ作成
	private const int PHASE_PLAYER_DATA_CREATE = 4;
	// 認証
	private const int PHASE_AUTHENTICATE = 5;
	// プレイヤーデータ同期
	private const int PHASE_PLAYER_DATA_SYNC = 6;
	// サーバー時刻取得
	private const int PHASE_SERVER_TIME_GET = 7;
	// ログイン
	private const int PHASE_LOGIN = 8;
	// デバイストークン送信
	private const int PHASE_DEVICE_TOKEN_SEND = 9;
	// 課金チェック
	private const int PHASE_PURCHASE_CHECK = 10;
	// 課金リストア
	private const int PHASE_RESTORE = 11;
	// 消費
	private const int PHASE_CONSUME = 12;
	// 選択
	private const int PHASE_SELECT = 13;
	// 再ダウンロード
	private const int PHASE_RESOUCE_DOWNLOAD = 14;

	// 利用規約
	private const int PHASE_TERMS_OF_SERVICE = 15;
	// 利用規約非同意
	private const int PHASE_TERMS_OF_SERVICE_DISAGREE = 16;

	// データ引き継ぎ確認
	private const int PHASE_DATA_MIGRATION_CONFIRM = 17;
	// 武士問ログイン
	private const int PHASE_BUSHIMO_LOGIN = 18;
	// 武士問登録確認
	private const int PHASE_BUSHIMO_REGISTATION_CHECK = 19;
	// 武士問登録エラー
	private const int PHASE_BUSHIMO_REGISTATION_ERROR = 20;
	// データ引き継ぎ実行
	private const int PHASE_DATA_MIGRATION = 21;
	// データ引き継ぎ成功
	private const int PHASE_DATA_MIGRATION_SUCCESS = 22;

	// 名前設定
	private const int PHASE_NAME_SETTING = 23;

	// 終了
	private const int PHASE_CLOSE = 24;

	// メンテナンス
	private const int PHASE_MAINTENANCE = 25;
	// リソースアセットリスト入手
	private const int PHASE_ASSET_LIST_GET = 26;
	// リソースアセット削除
	private const int PHASE_ASSET_DELETE = 27;
	// リソースアセットダウンロード
	private const int PHASE_ASSET_DOWNLOAD = 28;

	// セーブ失敗
	private const int PHASE_SAVE_FAILED = 29;
	// 終了確認
	private const int PHASE_QUIT_CONFIRM = 30;

	// ストアエラー
	private const int PHASE_STORE_ERROR = 31;
	// アセット全削除
	private const int PHASE_ASSET_DELETE_ALL = 32;

	private const int PHASE_ASSET_REDOWNLOAD = 33;

	// クライアントセーブデータ送信
	private const int PHASE_CLIENT_SAVEDATA_SEND = 34;
	
	/// <summary>
	/// System text IDs are turned into strings by concatenation ("" + id) before being passed to
	/// Data.GetSystemText.
	/// </summary>
	private const int SYSTEM_TEXT_ID_RESOUCE_DOWNLOAD = 104000;
	private const int SYSTEM_TEXT_ID_SAVE_FAILED = 901501;		// セーブ失敗
	
	/// <summary>
	/// Order must follow MENU_UI_CENTER, MENU_UI_BOTTOM and MENU_UI_TOP, because Init pairs each
	/// sprite with the prefab at the same index.
	/// </summary>
	private static readonly string[] MenuNames = new string[MENU_NUM]
	{
		"MenuPrefabs/title/ui_title_center",
		"MenuPrefabs/title/ui_title_bottom",
		"MenuPrefabs/title/ui_title_top",
	};

	private static readonly string[] SoundNames = new string[]
	{
		Constant.BGM_TITLE,
	};

	// メニュースプライト
	private MenuSprite[] f_menuSprites = new MenuSprite[MENU_NUM];
	private TermsOfService f_termsOfService;
	private DataMigrationDialog f_dataMigrationDialog;
	private InputName f_inputName;
	private OKDialog f_okDialog;
	private YesNoDialog f_yesNoDialog;
	private Store f_store;
	/// <summary>
	/// Index into f_restoreItemInfoList of the purchase that _Restore and _Consume are handling;
	/// _PurchaseCheck resets it to 0, and _Consume advances it.
	/// </summary>
	private int f_requestCount;
	PaymentAndroid f_paymentAndroid;
	PaymentIOS f_paymentIOS;
	BushimoRegistered f_bushimoRegistered;
	BushimoMigration f_bushimoMigration;
	ServerSetting f_serverSetting;
    ClientSavedata f_clientSavedata;
	// デイリーガチャ（Android）
	GachaDailyAndroid f_gachaDailyAndroid;
    // デイリーガチャ（IOS）
    GachaDailyIOS f_gachaDailyIOS;
    // ガチャ商品情報
    GachaProductInfo f_gachaProductInfo;
	// リストア対象商品情報リスト
	List<Store.ItemInfo> f_restoreItemInfoList;
	/// <summary>
	/// Frame counter driving the logo pulse in _Select; it grows by one per update while the menu
	/// waits.
	/// </summary>
	int f_logoUpdateTime;
	/// <summary>
	/// Set after name entry or a successful migration; _DeviceTokenSend reads it to choose its next
	/// phase.
	/// </summary>
	bool f_firstResisted = false;
	/// <summary>
	/// Written by the FileDeleteAll coroutine and polled by _AssetDeleteAll, which cannot advance
	/// until the coroutine sets it.
	/// </summary>
	bool f_finishedDelete = false;
	// 次のフェーズ
	int f_nextPhase = -1;
	Vector3 f_scaleOfLogo = Vector3.one;
	/// <summary>
	/// Filled in OnStart from the menu camera and handed to the data-migration dialog in
	/// _DataMigrationConfirm.
	/// </summary>
	Vector3 f_dialogBaseSpriteScale = Vector3.one;	
		
	AccessCodeCreate f_accessCodeCreate;
	PlayerCreate	 f_playerCreate;
	PlayerDataGet	 f_playerDataGet;
	Login 			 f_playerLogin;
	CommonTime 		 f_commonTime;
	
	DebugAddAll		 f_debugAddAll;
	
	PushRegist		 f_pushRegist;
	
	AssetsDownload	f_assetsDownload;

	public override void	OnAwake()
	{
		SetName("Title");
	}
	
	/// <summary>
	/// _ResouceDownLoad saves assetBundleVersion -1 before the full asset wipe, and only
	/// _AssetDeleteAll resets it to 0 when the wipe ends. Seeing -1 at start therefore means a wipe
	/// did not complete, so the task finishes it first and then continues into PHASE_LOAD through
	/// f_nextPhase.
	/// </summary>
	public override void	OnStart()
	{
		// 戻るキー無効
		DisableBackKey(BackKeyGroup.A);
		
		// メニュースプレート作成
		for(int i = 0; i < MENU_NUM; i ++)
		{
			f_menuSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite), null);
		}
				
		// フェーズセット
		if(Work.deviceSaveData.assetBundleVersion == -1)
		{
			f_nextPhase = PHASE_LOAD;
			SetPhase(PHASE_ASSET_DELETE_ALL);
		}
			
		// ViewportToWorldPoint(1,1) gives the world position of the menu camera's top-right
		// corner. Doubling x and y gives the full view width and height when that view is centred
		// on the origin.
		f_dialogBaseSpriteScale = graphic.GetMenuCamera().ViewportToWorldPoint(Vector2.one);
		f_dialogBaseSpriteScale.x *= 2f;
		f_dialogBaseSpriteScale.y *= 2f;
		
		// The store connection is opened here, well before _PurchaseCheck asks it for the
		// inventory.
		f_store = AddTask(typeof(Store)) as Store;
		f_store.Connect(Constant.STORE_PUBLIC_KEY_BRIBETOR);
	}
	
	public override void	OnUpdate()
	{
		// Each handler runs once per frame while its phase is current. A handler that never calls
		// SetPhase keeps the task in that phase.
		switch(GetPhase())
		{
		case PHASE_LOAD:
			_Load();
			break;
		case PHASE_COMMON_DATA_LOAD:
			_CommonDataLoad();
			break;
		case PHASE_OPEN:
			_Open();
			break;
		case PHASE_SERVER_SETTING:
			_ServerSetting();
			break;
		case PHASE_PLAYER_DATA_CREATE:
			_PlayerDataCreate();
			break;
		case PHASE_AUTHENTICATE:
			_Authenticate();
			break;
		case PHASE_PLAYER_DATA_SYNC:
			_PlayerDataSync();
			break;
		case PHASE_SERVER_TIME_GET:
			_ServerTimeGet();
			break;
		case PHASE_LOGIN:
			_Login();
			break;
		case PHASE_DEVICE_TOKEN_SEND:
			_DeviceTokenSend();
			break;
		case PHASE_PURCHASE_CHECK:
			_PurchaseCheck();
			break;
		case PHASE_RESTORE:
			_Restore();
			break;
		case PHASE_CONSUME:
			_Consume();
			break;
		case PHASE_SELECT:
			_Select();
			break;
		case PHASE_RESOUCE_DOWNLOAD:
			_ResouceDownLoad();
			break;
		case PHASE_TERMS_OF_SERVICE:
			_TermsOfService();
			break;
		case PHASE_TERMS_OF_SERVICE_DISAGREE:
			_TermsOfServiceDisagree();
			break;
		case PHASE_NAME_SETTING:
			_NameStting();
			break;
		case PHASE_DATA_MIGRATION_CONFIRM:
			_DataMigrationConfirm();
			break;
		case PHASE_BUSHIMO_LOGIN:
			_BushimoLogin();
			break;
		case PHASE_BUSHIMO_REGISTATION_CHECK:
			_BushimoRegistationCheck();
			break;
		case PHASE_BUSHIMO_REGISTATION_ERROR:
			_BushimoRegistationError();
			break;
		case PHASE_DATA_MIGRATION:
			_DataMigration();
			break;
		case PHASE_DATA_MIGRATION_SUCCESS:
			_DataMigrationSuccess();
			break;
		case PHASE_CLOSE:
			_Close();
			break;
		case PHASE_ASSET_LIST_GET:
			_AssetListGet();
			break;
		case PHASE_ASSET_DELETE:
			_AssetDelete();
			break;
		case PHASE_ASSET_DOWNLOAD:
			_AssetDownload();
			break;
		case PHASE_SAVE_FAILED:
			_SaveFailed();
			break;
		case PHASE_QUIT_CONFIRM:
			_QuitConfirm();
			break;
		case PHASE_STORE_ERROR:
			_StoreError();
			break;
		case PHASE_ASSET_DELETE_ALL:
			_AssetDeleteAll();
			break;
		case PHASE_ASSET_REDOWNLOAD:
			_AssetRedownload();
			break;
		case PHASE_CLIENT_SAVEDATA_SEND:
			_ClientSavedataSend();
			break;
		default:
			break;
		}
	}

	// ロード
	void	_Load()
	{
		// The first frame starts the title prefab, BGM and title-voice loads; later frames wait
		// until both loaders report they are idle.
		if(GetPhaseTime() == 0)
		{
			// プレハブ、サウンドリソースロード
			resourceLoader.LoadRsPrefab(MenuNames, null);
			resourceLoader.LoadRsSound(SoundNames, null);
			
			// CI再生制御（起動状態中にCI再生は1回のみ）
			if (Work.deviceSaveData.titleCallRandomized)
			{
				// CIのみ
				Work.voice.title.Load( -1 );
			}
			else
			{
				// CI＋メッセージ
				Work.voice.title.Load( 1 );
			}				
		}
		else
		{
			// Both the voice loader and the resource loader must be finished, or _Open would show
			// sprites and play sounds that are not loaded yet.
			if(Work.voice.title.IsLoading() || resourceLoader.IsLoading())
			{
				// まだロード中
				return;
			}

			// Both branches open the title; the returning case also clears Work.backToTitle so it
			// does not carry over to the next visit.
			if(Work.backToTitle)
			{
				// タイトルに戻ってきた
				Work.backToTitle = false;
				SetPhase(PHASE_OPEN);
			}
			else
			{
				SetPhase(PHASE_OPEN);
			}
		}
	}
	
	// オープン
	void	_Open()
	{
		// The first frame builds the sprites through Init and starts a 15-frame fade-in. Once the
		// wipe stops, the BGM and title voice start and the device data is saved before common
		// data loads.
		if(GetPhaseTime() == 0)
		{
			// 初期化
			Init();
			
			// とりあえず非表示で保持
			f_menuSprites[MENU_UI_BOTTOM].Show();
			f_menuSprites[MENU_UI_BOTTOM].Hide("button_redownload");
			
			f_menuSprites[MENU_UI_CENTER].Show();
			f_menuSprites[MENU_UI_CENTER].Hide("eff_stamp");
			
			// フェードイン
			Work.wipe.FadeIn(15);
		}
		else
		{
			if(!Work.wipe.IsPlaying())
			{
				// The returned channel is kept in Work.soundChannel so _Close can fade this exact
				// stream out.
				Work.soundChannel = sound.stream.Play(Constant.BGM_TITLE, 0f, true, 0, 1f, 1f, 0f, Sound.Stream.Channel.Error);
				Work.voice.title.Play();
				
				// デバイスデータ保存
				if(!Work.deviceSaveData.Save())
				{
					// A failed device save goes to a dialog that ends the application instead of
					// continuing the login flow.
					SetPhase(PHASE_SAVE_FAILED);
					return;
				}

                // 成功
                Network.DisableHiddenLoadingSpriteToConnectEnded();
                SetPhase(PHASE_COMMON_DATA_LOAD);
			}
		}
	}

    // 共通データ読み込み
    void _CommonDataLoad()
    {
        // Frame 0 opens the progress display, frame 1 queues all loads against the Main task, and
        // later frames wait for the loader to go idle. Only then are progress and shaders
        // finalised.
        if (GetPhaseTime() == 0)
        {
            resourceLoader.OpenProgress();
        }
        else if (GetPhaseTime() == 1)
        {
            // The parent's Main component is passed as the owner of these common resources rather
            // than this title task.
            Task task = GetParent().GetComponent<Main>();

			// Common sounds load only when resource download is disabled or some asset bundle
			// version (> 0) is already installed. For example, on a fresh install with download
			// enabled and version 0, this step is skipped.
			if (Network.IsResourceDownloadEnabled() == false)
			{
				resourceLoader.LoadRsSound(Main.CommonSoundNames, task);
			}
			else if (Work.deviceSaveData.assetBundleVersion > 0)
			{
            resourceLoader.LoadRsSound(Main.CommonSoundNames, task);
			}
            // The settings and menu-texture prefabs and the in-app common sounds are queued on
            // every run of this phase.
            resourceLoader.LoadRsPrefab(Main.DEPENDENCY_COMMON_SETTINGS_NAME, task);
			resourceLoader.LoadRsPrefab(Main.DEPENDENCY_COMMON_MENU_TEXTURES_NAME, task);
			resourceLoader.LoadRsSound(Main.InAppCommonSoundNames, task);
		}
		else
		{
			if(resourceLoader.IsLoading())
			{
				// まだロード中
				return;
			}

			// The progress display is switched to automatic mode only after the common load has
			// finished.
			resourceLoader.CloseProgress();
			resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);

			WarmupAllShaders();
			
			SetPhase(PHASE_SERVER_SETTING);
		}
	}
	
	void _ServerSetting()
	{
		if(GetPhaseTime() == 0)
		{
			// The server paths in the response are stored on Network for every later request. The
			// player goes to creation when no user code (<= 0) or no device ID is saved, and to
			// authentication otherwise.
			f_serverSetting = new ServerSetting();
			Network.RequestToServer(f_serverSetting, -1, false, true);
		}
		else
		{
			if(Network.IsConnecting())
			{
				return;
			}

			if(Network.IsSuccess(f_serverSetting))
			{
				Network.apiPath = f_serverSetting.response.apiPath;
				Network.webPath = f_serverSetting.response.webPath;
				Network.assetsPath = f_serverSetting.response.assetsPath;
				Network.supportPath = f_serverSetting.response.supportPath;
				if(Work.deviceSaveData.userCode <= 0
				   || string.IsNullOrEmpty(Work.deviceSaveData.deviceID))
				{
					SetPhase(PHASE_PLAYER_DATA_CREATE);
				}
				else
				{
					SetPhase(PHASE_AUTHENTICATE);
				}
			}
		}
	}
	
	void _PlayerDataCreate()
	{
		if(GetPhaseTime() == 0)
		{
			// The new user code and device ID are saved to the device before authentication, which
			// sends that device ID.
			f_playerCreate = new PlayerCreate();
			Network.RequestToServer(f_playerCreate, -1, false, true);
		}
		else 
		{
			if(Network.IsConnecting())
			{
				return;
			}
			if(Network.IsSuccess(f_playerCreate))
			{
				Work.deviceSaveData.userCode = f_playerCreate.response.userCode;
				Work.deviceSaveData.deviceID = f_playerCreate.response.deviceId;
				Work.deviceSaveData.Save();
				f_playerCreate = null;
				SetPhase(PHASE_AUTHENTICATE);
			}
			else
			{
				this.DebugPrint("PlayerDataCreate Error");
			}
		}
	}
	
	void _Authenticate()
	{
		if(GetPhaseTime() == 0)
		{
			// Authentication sends the saved device ID and uses different RequestToServer
			// arguments (0, true) than the other calls.
			f_accessCodeCreate = new AccessCodeCreate();
			f_accessCodeCreate.request.device_id = Work.deviceSaveData.deviceID;
			this.DebugPrint("[USER CODE]:" + Work.deviceSaveData.userCode);
			Network.RequestToServer(f_accessCodeCreate, 0, true, true);
		}
		else 
		{
			if(Network.IsConnecting())
			{
				return;
			}

			if(Network.IsSuccess(f_accessCodeCreate))
			{
				// Reconnect-on-resume is switched on only after authentication has succeeded.
				Network.EnableConnectWhenResuming();
				SetPhase(PHASE_PLAYER_DATA_SYNC);
			}
			else
			{
				this.DebugPrint("AccsessCodeCreate Error");
			}
		}
	}
	
	void _PlayerDataSync()
	{
		if(GetPhaseTime() == 0)
		{
			// The response is merged into Work.serverSaveData, which the following checks on the
			// tutorial list and player name read.
			f_playerDataGet = new PlayerDataGet ();
			Network.RequestToServer(f_playerDataGet, -1, false, true);
		}
		else 
		{
			if(Network.IsConnecting())
			{
				return;
			}

			if(Network.IsSuccess(f_playerDataGet))
			{
				PlayerDataGet.Response	response = f_playerDataGet.response;
				
				Work.serverSaveData.SyncPlayerData(response);
				f_playerDataGet = null;
				
				// Once this flag is set and saved, every later _Load takes the titleCallRandomized
				// branch. It is raised here only when the synced data contains the checked
				// tutorial ID.
				if (!Work.deviceSaveData.titleCallRandomized &&
						Work.serverSaveData.ExistsTutorialID(61))
				{
					// 優先タイトルCI済みフラグ更新
					Work.deviceSaveData.titleCallRandomized = true;
					Work.deviceSaveData.Save();
				}
				
				// Terms take priority over name entry, and both dialogs first hide the loading
				// sprite. Only a player who has accepted the terms and has a name goes straight to
				// the server-time request.
				if(!Work.deviceSaveData.termsOfServiceAccepted)
				{
					// 利用規約未承認
					Network.EnableHiddenLoadingSpriteToConnectEnded();
					Network.HideLoadingSprite();
					SetPhase(PHASE_TERMS_OF_SERVICE);
				}
				else if(string.IsNullOrEmpty(Work.serverSaveData.playerName))
				{
					// プレイヤー名未設定
					Network.EnableHiddenLoadingSpriteToConnectEnded();
					Network.HideLoadingSprite();
					SetPhase(PHASE_NAME_SETTING);
				}
				else
				{
					SetPhase(PHASE_SERVER_TIME_GET);
				}
			}
		}
	}
	
	void _ServerTimeGet()
	{
		if(GetPhaseTime() == 0)
		{
			// On success the flow moves to login, and from there to the purchase check.
			f_commonTime = new CommonTime ();
			Network.RequestToServer(f_commonTime, -1, true, true);
		}
		else 
		{
			if(Network.IsConnecting())
			{
				return;
			}
			if(Network.IsSuccess(f_commonTime))
			{
				f_commonTime = null;
				SetPhase(PHASE_LOGIN);
			}
		}
	}
	
	void _Login()
	{
		if(GetPhaseTime() == 0)
		{
			// After login, unconsumed store purchases are checked before the menu appears.
			f_playerLogin = new Login ();
			Network.RequestToServer(f_playerLogin, -1, true, true);
		}
		else 
		{
			if(Network.IsConnecting())
			{
				return;
			}
			if(Network.IsSuccess(f_playerLogin))
			{
				f_playerLogin = null;
				SetPhase(PHASE_PURCHASE_CHECK);
			}
		}
	}
    
    void _ClientSavedataSend()
    {
        if(GetPhaseTime() == 0)
        {
            // The tap count is reset to 0 and saved only after the server accepts it, so a failed
            // send keeps the count.
            f_clientSavedata = new ClientSavedata();
            f_clientSavedata.request.movieTapCnt = Work.deviceSaveData.numOfPlayMovieTapped;
            Network.RequestToServer(f_clientSavedata, -1, true, true);
        }
        else 
        {
            if(Network.IsConnecting())
            {
                return;
            }
            if(Network.IsSuccess(f_clientSavedata))
            {
                Work.deviceSaveData.numOfPlayMovieTapped = 0;
                Work.deviceSaveData.Save();
                f_clientSavedata = null;
                SetPhase(PHASE_PURCHASE_CHECK);
            }
        }
    }
	
	void _DeviceTokenSend()
	{
		if(GetPhaseTime() == 0)
		{
			// A null token or one shorter than 10 characters sends nothing and goes straight to
			// the purchase check.
			if(Work.deviceToken == null || Work.deviceToken.Length < 10)
			{
				SetPhase(PHASE_PURCHASE_CHECK);
				return;
			}
			f_pushRegist = new PushRegist();
			f_pushRegist.request.registId = Work.deviceToken;
			f_pushRegist.request.osId = (int)Network.RegistIDPhaseType.iOS;
			Network.RequestToServer(f_pushRegist, -1, true, true);
		}
		else 
		{
			if(Network.IsConnecting())
			{
				return;
			}
			
			// The next phase is chosen once the request ends, whether or not it succeeded: menu
			// after first registration, otherwise the purchase check.
			if(f_firstResisted)
			{
				SetPhase(PHASE_SELECT);
			}
			else
			{
				SetPhase(PHASE_PURCHASE_CHECK);
			}
		}
	}
	
	void _PurchaseCheck()
	{
		if(GetPhaseTime() == 0)
		{
			// Asks the store for owned, unconsumed items; the store's connect flag is polled until
			// the answer arrives.
			f_store.Request_InventoryGet();
		}
		else if(!f_store.IsConnect())
		{
			if(f_store.IsSuccess())
			{
				// The item list is kept so _Restore and _Consume can walk it from index 0.
				if(f_store.GetItemInfoList().Count > 0)
				{
					f_restoreItemInfoList = f_store.GetItemInfoList();
					f_requestCount = 0;
					SetPhase(PHASE_RESTORE);
				}
				else
				{
					SetPhase(PHASE_SELECT);
				}
			}
			else
			{
				// Only NotSupported stops the game with the store-error dialog. Any other store
				// failure still lets the player reach the menu.
				if(f_store.GetErrorCode() == Store.ErrorCode.NotSupported)
				{
					SetPhase(PHASE_STORE_ERROR);
				}
				else
				{
					SetPhase(PHASE_SELECT);
				}
			}
		}
	}

	void _Restore()
	{
		if(GetPhaseTime() == 0)
		{
			f_gachaDailyAndroid = null;
			f_paymentAndroid = null;
            
            // Products found by Data.GetGachaProductInfo are sent as daily-gacha receipts, and all
            // others as gold purchases. Both send the item's originalJson as UTF-8 bytes in Base64
            // and the signature URL-escaped.
            f_gachaProductInfo = Data.GetGachaProductInfo(f_restoreItemInfoList[f_requestCount].productID);
            if (f_gachaProductInfo != null)
            {
                // デイリーガチャ
				byte[] data= Encoding.UTF8.GetBytes(f_restoreItemInfoList[f_requestCount].originalJson);
				// The other request field is cleared to null at the start, so the result branch
				// below can tell which kind of request was sent.
				f_gachaDailyAndroid = new GachaDailyAndroid();
				f_gachaDailyAndroid.request.receipt = System.Convert.ToBase64String(data);
				f_gachaDailyAndroid.request.signature = WWW.EscapeURL(f_restoreItemInfoList[f_requestCount].signature);
				Network.RequestToServer(f_gachaDailyAndroid, -1, false, true);
            }
			else
            {
                // 通常課金
				byte[] data = Encoding.UTF8.GetBytes(f_restoreItemInfoList[f_requestCount].originalJson);
				f_paymentAndroid = new PaymentAndroid();
				// goldShopId comes from the gold table entry whose product ID matches the store
				// item.
				f_paymentAndroid.request.goldShopId = Data.GetGoldInfoFromProductID(f_restoreItemInfoList[f_requestCount].productID).ID;
				f_paymentAndroid.request.receipt = System.Convert.ToBase64String(data);
				f_paymentAndroid.request.signature = WWW.EscapeURL(f_restoreItemInfoList[f_requestCount].signature);
				Network.RequestToServer(f_paymentAndroid, -1, false, true);
            }
		}
		else 
		{
			// After the response, a success or a ReuseReceipt error leads to consumption. Any
			// other error goes to the menu without consuming, leaving this and any later items
			// unrestored for now.
			if(Network.IsConnecting())
			{
				return;
			}

			if(f_gachaDailyAndroid != null)
			{
				if(Network.IsSuccess(f_gachaDailyAndroid))
				{
					// デイリーガチャ成功
                    if (f_gachaDailyAndroid.response != null)
                    {
                        // Granted characters are applied locally by RestoredGacha, and the
                        // product's realMoney is added to chargedPrice.
                        List<GachaDraw.Chara> charaInfoList = f_gachaDailyAndroid.response.charaIds;
                        
                        // 自動実行
                        RestoredGacha(charaInfoList);
                        // サーバーセーブデータに購入金額を保持
                        Work.serverSaveData.chargedPrice += f_gachaProductInfo.realMoney;
                    }
					SetPhase(PHASE_CONSUME);
    			}
    			else
    			{
					// ReuseReceipt still consumes the item, so the same receipt is not offered for
					// restore again.
					if(Network.GetErrorCode(f_gachaDailyAndroid) == Network.ErrorCode.ReuseReceipt)
					{
						// 他ユーザのレシートの購入
						SetPhase(PHASE_CONSUME);
					}
					else
					{
						SetPhase(PHASE_SELECT);
					}
    			}
			}
			else if(f_paymentAndroid != null)
			{
				if(Network.IsSuccess(f_paymentAndroid))
				{
					// 購入成功
					GoldPriceInfo	gpi = Data.GetGoldInfoFromProductID(f_restoreItemInfoList[f_requestCount].productID);
					// Gold and charged price are updated locally from the gold table, not from the
					// response.
					Work.serverSaveData.gold += gpi.gold;
					Work.serverSaveData.chargedPrice += gpi.realMoney;
					SetPhase(PHASE_CONSUME);
				}
				else
				{
					if(Network.GetErrorCode(f_paymentAndroid) == Network.ErrorCode.ReuseReceipt)
					{
						// 他ユーザのレシートの購入
						SetPhase(PHASE_CONSUME);
					}
					else
					{
						SetPhase(PHASE_SELECT);
					}
				}
			}
		}
	}
	
	void _Consume()
	{
		if(GetPhaseTime() == 0)
		{
			// The store is asked to consume the current product; the code below runs once the
			// store is idle, whatever the outcome.
			f_store.Request_Consume(f_restoreItemInfoList[f_requestCount].productID);
		}
		else if(!f_store.IsConnect())
		{
			// RestoredGacha already sets this flag, so the branch only runs when no gacha was
			// restored first. In that case it marks the daily restore as used and clears the
			// recorded character ID to -1.
			if(!Work.deviceSaveData.restoredDailyGacha)
			{
				// 自動実行済み(毎日購入可だが、本機能では1日のみ)
				Work.deviceSaveData.restoredDailyGacha = true;
				Work.deviceSaveData.restoredDailyGachaCharacterID = -1;
				Work.deviceSaveData.Save();
			}
			
			// With two items, the flow runs restore 0, consume 0 (count 1 < 2), restore 1, consume
			// 1 (count 2), then goes to the menu.
			f_requestCount ++;
			if(f_requestCount >= f_restoreItemInfoList.Count)
			{
				SetPhase(PHASE_SELECT);
			}
			else
			{
				SetPhase(PHASE_RESTORE);
			}
		}
	}
	
	void _Select()
	{
		if(GetPhaseTime() == 0)
		{
			// A pending Work.resourceRedownload request is handled first: the asset list is
			// checked, and this phase is re-entered with the flag cleared.
			if(Work.resourceRedownload)
			{
				Work.resourceRedownload = false;
				
				f_nextPhase = PHASE_SELECT;
				SetPhase(PHASE_ASSET_LIST_GET);
				return;
			}

			// 戻るキー有効
			EnableBackKey(BackKeyGroup.A);
			
			// From here the menu is live: the back key, the redownload button and the user ID line
			// are set up once on entry.
			Network.EnableHiddenLoadingSpriteToConnectEnded();
			Network.HideLoadingSprite();
			// 再ダウンロードボタン表示
			f_menuSprites[MENU_UI_BOTTOM].Show("button_redownload");
			f_menuSprites[MENU_UI_BOTTOM].EnableButton("button_redownload");
			f_menuSprites[MENU_UI_BOTTOM].SetButtonSound(Constant.SE_DECISION2, MenuSprite.ButtonStatus.Decided
			                                             , "button_redownload");
			
			// ユーザーID表示
			if(Work.deviceSaveData.userCode <= 0)
			{
				// With no user code (<= 0), the user ID line is hidden.
				f_menuSprites[MENU_UI_TOP].Hide("text");
				f_menuSprites[MENU_UI_TOP].Hide("text_user");
			}
			else
			{
				f_menuSprites[MENU_UI_TOP].Show("text");
				f_menuSprites[MENU_UI_TOP].Show("text_user");
				f_menuSprites[MENU_UI_TOP].SetText(Data.ReplaceString(Data.GetSystemText(""+ 230100), "id",
				                                                       "" + Work.deviceSaveData.userCode), "text_user");
			}
		}
		else
		{
			// The button check comes first, so a tap on the redownload button is not also taken as
			// the screen tap that starts the game.
			if(f_menuSprites[MENU_UI_BOTTOM].IsButtonDecided("button_redownload"))
			{
				// 戻るキー無効
				DisableBackKey(BackKeyGroup.A);
				
				// 再ダウンロード
				SetPhase(PHASE_RESOUCE_DOWNLOAD);
				f_menuSprites[MENU_UI_BOTTOM].DisableButton("button_redownload");
			}
			else if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Ended)
			{
				// 戻るキー無効
				DisableBackKey(BackKeyGroup.A);
				
				// タイトルへ
				sound.effect.PlayOneShot(Constant.SE_DECISION2);
				f_menuSprites[MENU_UI_BOTTOM].DisableButton("button_redownload");

				// Starting the game first checks assets; PHASE_CLOSE then fades out and exits the
				// task.
				f_nextPhase = PHASE_CLOSE;
				SetPhase(PHASE_ASSET_LIST_GET);
			}

			// Mathf.Sin reads 5 * frame as radians, so the scale stays between 0.97 and 1.03. At
			// frame 0 it is 1.0; at frame 1, sin(5) ≈ -0.959 gives about 1.029.
			f_scaleOfLogo.x = 1.0f - Mathf.Sin(5 * f_logoUpdateTime) * 0.03f;
			f_scaleOfLogo.y = f_scaleOfLogo.x;
			GameObject	logo = f_menuSprites[MENU_UI_CENTER].GetGameObject("logo1");
			logo.transform.localScale = f_scaleOfLogo;
			logo = f_menuSprites[MENU_UI_CENTER].GetGameObject("logo2");
			logo.transform.localScale = f_scaleOfLogo;
			f_logoUpdateTime ++;
		}
	}
	
	// リソース再ダウンロード
	void	_ResouceDownLoad()
	{
		if(GetPhaseTime() == 0)
		{
			// Asks whether to download all resources again; the dialog's exit code picks the path.
			f_yesNoDialog = AddTask(typeof(YesNoDialog)) as YesNoDialog;
			string text = Data.GetSystemText(""+SYSTEM_TEXT_ID_RESOUCE_DOWNLOAD);
			f_yesNoDialog.InitParam(text, "icon_index_smartphone");
		}
		else
		{
			if(f_yesNoDialog.IsExited())
			{
				int	exit = f_yesNoDialog.GetExitCode();
				
				switch(exit)
				{
				// Yes saves version -1 before the wipe, so an interrupted wipe resumes at the next
				// start. After the wipe, PHASE_ASSET_REDOWNLOAD fetches the full list and returns
				// to the menu.
				case 0:
					Work.deviceSaveData.assetBundleVersion = -1;
					Work.deviceSaveData.Save();
					f_nextPhase = PHASE_ASSET_REDOWNLOAD;
					SetPhase(PHASE_ASSET_DELETE_ALL);
					break;
				case 1:
				case 2:
					// キャンセル
					f_menuSprites[MENU_UI_BOTTOM].EnableButton("button_redownload");
					SetPhase(PHASE_SELECT);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Entered after the full wipe; the asset list is fetched with version 0, and the flow then
	/// returns to the menu.
	/// </summary>
	void _AssetRedownload()
	{
		f_nextPhase = PHASE_SELECT;
		SetPhase(PHASE_ASSET_LIST_GET);
	}
	
	void	_TermsOfService()
	{
		if(GetPhaseTime() == 0)
		{
			// Exit code 0 accepts the terms, and 1 refuses them, which shows a notice and reopens
			// the terms.
			f_termsOfService = AddTask(typeof(TermsOfService)) as TermsOfService;
		}
		else
		{
			if(f_termsOfService.IsExited())
			{
				int	exit = f_termsOfService.GetExitCode();
				
				switch(exit)
				{
				case 0:
					// 同意
					Work.deviceSaveData.termsOfServiceAccepted = true;
					Work.deviceSaveData.Save();
					Work.deviceSaveData.dataMigrationConfirmed = true;
					Work.deviceSaveData.Save();
					SetPhase(PHASE_NAME_SETTING);
					break;
				case 1:
					// 不同意
					SetPhase(PHASE_TERMS_OF_SERVICE_DISAGREE);
					break;
				}
			}
		}
	}
	
	void	_TermsOfServiceDisagree()
	{
		if(GetPhaseTime() == 0)
		{
			// The loop only ends when the terms are accepted, because this notice always returns
			// to them.
			f_okDialog = AddTask(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(Data.GetSystemText("230060"));
		}
		else
		{
			if(f_okDialog.IsExited())
			{
				// 利用規約表示に戻る
				SetPhase(PHASE_TERMS_OF_SERVICE);
			}
		}
	}
	
	
	
	void	_DataMigrationConfirm()
	{
		if(GetPhaseTime() == 0)
		{
			// The dialog gets the scale computed in OnStart. Exit 0 starts account migration, and
			// 1 starts as a new player.
			f_dataMigrationDialog = AddTask(typeof(DataMigrationDialog)) as DataMigrationDialog;
			f_dataMigrationDialog.SetBaseSpriteScale(f_dialogBaseSpriteScale);
		}
		else
		{
			if(f_dataMigrationDialog.IsExited())
			{
				int	exit = f_dataMigrationDialog.GetExitCode();
				
				switch(exit)
				{
				case 0:
					// 引き継ぐ
					if(!Work.bushimo.IsLogin())
					{
						// ログインしてない
						SetPhase(PHASE_BUSHIMO_LOGIN);
					}
					else
					{
						// ログイン済み
						SetPhase(PHASE_BUSHIMO_REGISTATION_CHECK);
					}
					break;
				case 1:
					// 新規
					Work.deviceSaveData.dataMigrationConfirmed= true;
					Work.deviceSaveData.Save();
					SetPhase(PHASE_NAME_SETTING);
					break;
				}
			}
		}
	}
	
	void	_BushimoLogin()
	{
		if(GetPhaseTime() == 0)
		{
			// Work.bushimo.Connect is called before BushimoSDK.Login, and the result is read from
			// Work.bushimo once it stops connecting.
			Work.bushimo.Connect();
			BushimoSDK.Login(Work.deviceSaveData.userCode.ToString(), Constant.GAME_VERSION,
			                 Data.GetSystemText("230070"));
		}
		else
		{
			if(!Work.bushimo.IsConnecting())
			{
				if(Work.bushimo.IsLogin())
				{
					SetPhase(PHASE_BUSHIMO_REGISTATION_CHECK);
				}
				else
				{
					SetPhase(PHASE_DATA_MIGRATION_CONFIRM);
				}
			}
		}
	}
	
	void	_BushimoRegistationCheck()
	{
		if(GetPhaseTime() == 0)
		{
			// The server is asked whether the account ID from Work.bushimo is registered: 0 shows
			// the error notice, and 1 starts migration. A failed request also shows the error
			// notice.
			f_bushimoRegistered = new BushimoRegistered();
			f_bushimoRegistered.request.bushimoId = Work.bushimo.GetBushimoID();
			Network.RequestToServer(f_bushimoRegistered, -1, false, true);
		}
		else
		{
			if(!Network.IsConnecting())
			{
				if(Network.IsSuccess(f_bushimoRegistered))
				{
					switch(f_bushimoRegistered.response.isRegistered)
					{
					case 0:
						SetPhase(PHASE_BUSHIMO_REGISTATION_ERROR);
						break;
					case 1:
						SetPhase(PHASE_DATA_MIGRATION);
						break;
					}
				}
				else
				{
					SetPhase(PHASE_BUSHIMO_REGISTATION_ERROR);
				}
			}
		}
	}
	
	void	_BushimoRegistationError()
	{
		if(GetPhaseTime() == 0)
		{
			// After the notice, the player goes on as a new player through name entry.
			f_okDialog = AddTask(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(Data.GetSystemText("230050"));
		}
		else 
		{
			if(f_okDialog.IsExited())
			{
				// 新規に
				Work.deviceSaveData.dataMigrationConfirmed = true;
				Work.deviceSaveData.Save();
				SetPhase(PHASE_NAME_SETTING);
			}
		}
	}
	
	void	_DataMigration()
	{
		if(GetPhaseTime() == 0)
		{
			// On success the device switches to the migrated account's device ID and user code and
			// merges its player data. On failure the migration choice is asked again.
			f_bushimoMigration = new BushimoMigration();
			f_bushimoMigration.request.bushimoId = Work.bushimo.GetBushimoID();
			Network.RequestToServer(f_bushimoMigration, -1, false, true);
		}
		else 
		{
			if(!Network.IsConnecting())
			{
				if(Network.IsSuccess(f_bushimoMigration))
				{
					Work.deviceSaveData.bushimo = true;
					Work.deviceSaveData.dataMigrationConfirmed = true;
					
					Work.deviceSaveData.deviceID = f_bushimoMigration.response.deviceId;
					Work.deviceSaveData.userCode = f_bushimoMigration.response.userCode;
					Work.deviceSaveData.Save();
					
					Work.serverSaveData.SyncPlayerData(f_bushimoMigration.response);
					
					SetPhase(PHASE_DATA_MIGRATION_SUCCESS);
				}
				else
				{
					// 失敗したら確認へ戻る
					SetPhase(PHASE_DATA_MIGRATION_CONFIRM);
				}
			}
		}
	}
	
	void	_DataMigrationSuccess()
	{
		if(GetPhaseTime() == 0)
		{
			// After the success notice, name entry is skipped and login continues with the
			// server-time request.
			f_okDialog = AddTask(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(Data.GetSystemText("230040"));
		}
		else 
		{
			if(f_okDialog.IsExited())
			{
				f_firstResisted = true;
				SetPhase(PHASE_SERVER_TIME_GET);
			}
		}
	}
	
	void	_NameStting()
	{
		if(GetPhaseTime() == 0)
		{
			// Any exit of the name dialog counts as done; the flow marks first registration and
			// continues to login.
			f_inputName = AddTask(typeof(InputName)) as InputName;
		}
		else
		{
			if(f_inputName.IsExited())
			{
				f_firstResisted = true;
				SetPhase(PHASE_SERVER_TIME_GET);
			}
		}
	}

	// 終了
	void	_Close()
	{
		if(GetPhaseTime() == 0)
		{
			// Fades the picture out over 15 frames and fades BGM and voice over 0.5; the voice is
			// unloaded and the task exits only after the wipe ends.
			Work.wipe.FadeOut(15);
			sound.stream.Stop(Work.soundChannel, 0.5f, SoundObject.FadeMode.OutStop);
			Work.voice.title.Stop(0.5f);
		}
		else
		{
			if(!Work.wipe.IsPlaying())
			{
				Work.voice.title.Unload();
				Exit();
			}
		}
	}

	// セーブ失敗
	void	_SaveFailed()
	{
		if(GetPhaseTime() == 0)
		{
			// After the notice, Work.quitApplication is set before the title closes.
			f_okDialog = AddTask(typeof(OKDialog)) as OKDialog;
			string text = Data.GetSystemText(""+SYSTEM_TEXT_ID_SAVE_FAILED);
			f_okDialog.InitParam(text);
		}
		else
		{
			if(f_okDialog.IsExited())
			{
				Work.quitApplication = true;
				SetPhase(PHASE_CLOSE);
			}
		}
	}
	
	void	_StoreError()
	{
		if(GetPhaseTime() == 0)
		{
			// The loading sprite is hidden first so the store-error dialog is not covered.
			Network.HideLoadingSprite();
			
			f_okDialog = AddTask(typeof(OKDialog)) as OKDialog;
			string text = Data.GetSystemText("902200");
			f_okDialog.InitParam(text);
		}
		else
		{
			if(f_okDialog.IsExited())
			{
				Work.quitApplication = true;
				SetPhase(PHASE_CLOSE);
			}
		}
	}
	
	// 終了確認
	void	_QuitConfirm()
	{
		if(GetPhaseTime() == 0)
		{
			// Exit 0 quits; 1 and 2 cancel, and the flow goes back to _Select, whose first frame
			// enables the back key again.
			f_yesNoDialog = AddTask(typeof(YesNoDialog)) as YesNoDialog;
			string text = Data.GetSystemText("230080");
			f_yesNoDialog.InitParam(text);
		}
		else
		{
			if(f_yesNoDialog.IsExited())
			{
				int	exit = f_yesNoDialog.GetExitCode();
				
				switch(exit)
				{
				case 0:
					// そ〜れポチっとな
					Device.QuitApplication();
					// Phase -1 has no case in OnUpdate, so nothing else runs while the application
					// closes.
					SetPhase(-1);
					break;
				case 1:
				case 2:
					// キャンセル
					SetPhase(PHASE_SELECT);
					break;
				}
			}
		}
	}
	
	void _Maintenance()
	{
	}
	
	/// <summary>
	/// Gets the server's asset list and decides between delete, download or going straight to
	/// f_nextPhase. The request goes out on phase frame 3 and the reply is read on later frames.
	/// </summary>
	void _AssetListGet()
	{
		// セレクト時に繋がらないと止まるのを解消
		Network.EnableHiddenLoadingSpriteToConnectEnded();
		
		// With resource download off, the flow goes to f_nextPhase on the first call and sends no
		// request.
		if (Network.IsResourceDownloadEnabled() == false)
		{
			SetPhase(f_nextPhase);
			return;
		}
		
		if(GetPhaseTime() == 0)
		{
			// A leftover -1 becomes 0 and the install directory is removed, so the server is asked
			// for the full set.
			if(Work.deviceSaveData.assetBundleVersion == -1)
			{
				Work.deviceSaveData.assetBundleVersion = 0;
				File.DeleteDirectory(File.CACHE_DIRECTORY_NAME + File.ASSET_BUNDLE_INSTALL_DIRECTORY_NAME);
			}
		}
		else if(GetPhaseTime() == 3)
		{
			// A missing install directory resets both saved versions to 0, so everything is
			// requested again.
			if(!File.ExistsAssetInstallDirectory())
			{
				Work.deviceSaveData.assetBundleVersion = 0;
				Work.deviceSaveData.lastAssetBundleVersion = 0;
				Work.deviceSaveData.Save();
			}
			
			f_assetsDownload = new AssetsDownload();
			f_assetsDownload.request.assetsVersion = Work.deviceSaveData.assetBundleVersion;
			f_assetsDownload.request.device = (int)Network.platformType;

			Network.RequestToServer(f_assetsDownload, -1, false, true);
		}
		else if(GetPhaseTime() > 3)
		{
			if(Network.IsConnecting())
			{
				return;
			}

			if(Network.IsSuccess(f_assetsDownload))
			{
				// Equal versions mean nothing to change. Otherwise both work lists are rebuilt
				// from scratch, and the response's asset URL becomes the download endpoint.
				if (Work.deviceSaveData.assetBundleVersion != f_assetsDownload.response.serverVersion)
				{
					Work.assetDownloadList.Clear();
					Work.assetDeleteList.Clear();
					
					Network.assetsDataURLEndPoint = f_assetsDownload.response.assetUrl;
					foreach(string fileName in f_assetsDownload.response.deleteFiles)
					{
						Work.assetDeleteList.Add(fileName);
					}
					foreach(AssetsDownload.FileInfo fileInfo in f_assetsDownload.response.addFiles)
					{
						Work.assetDownloadList.Add(fileInfo);
					}

					// Saved download progress is reset only when the target version or the file
					// count changes. For example, with a saved target of 7, a server version of 7
					// and the same count, the earlier counters are kept.
					if (Work.deviceSaveData.lastAssetBundleVersion != f_assetsDownload.response.serverVersion ||
					    Work.deviceSaveData.numOfDownloadFiles != Work.assetDownloadList.Count)
					{
						Work.deviceSaveData.lastAssetBundleVersion = f_assetsDownload.response.serverVersion;
						Work.deviceSaveData.assetBundleDownloadTotalSize = 0;
						Work.deviceSaveData.numOfDownloadingFiles = 0;
						Work.deviceSaveData.numOfDownloadFiles = Work.assetDownloadList.Count;
						Work.deviceSaveData.assetBundleDownloadTime = 0;
						Work.deviceSaveData.assetBundleSaveTime = 0;
						Work.deviceSaveData.Save();
					}

					// DLファイルある場合はDELは実行しない
					if (Work.deviceSaveData.numOfDownloadingFiles > 0)
					{
						// While files from a download are counted as in progress, deletion is
						// skipped and the list goes straight to download.
						Work.assetDeleteList.Clear();
					}
					
					// Deletion runs before download; after either one, assetBundleVersion is set
					// to lastAssetBundleVersion.
					if(Work.assetDeleteList.Count > 0)
					{
						// 削除を実行するフェーズの切り替え
						SetPhase(PHASE_ASSET_DELETE);
					}
					else if(Work.assetDownloadList.Count > 0)
					{
						SetPhase(PHASE_ASSET_DOWNLOAD);
					}
					else
					{
						SetPhase(f_nextPhase);
					}
				}
				else
				{
					SetPhase(f_nextPhase);
				}
			}
		}
	}
	
	/// <summary>
	/// Deletes each listed file that exists under the install directory, yielding a frame after
	/// every 10 deletions. With 25 existing files it pauses after the 10th and 20th; missing files
	/// are skipped and not counted.
	/// </summary>
	IEnumerator DeleteFile()
	{
		int	max = Work.assetDeleteList.Count;
		if(max > 0)
		{
			int count = 0;
			this.DebugPrint("=========================");
			foreach(string deleteFile in Work.assetDeleteList)
			{
				this.DebugPrint("DELETE:" + deleteFile);
				
				if(File.Exists(deleteFile, File.CACHE_DIRECTORY_NAME + File.ASSET_BUNDLE_INSTALL_DIRECTORY_NAME))
				{
					File.Delete(deleteFile, File.CACHE_DIRECTORY_NAME + File.ASSET_BUNDLE_INSTALL_DIRECTORY_NAME);
					// Only deletions that actually happen advance the counter that paces the
					// yields.
					if((++ count) % 10 == 0)
					{
						yield return null;
					}
				}
			}
			this.DebugPrint("=========================");
			Work.assetDeleteList.Clear();
		}
		yield return null;
	
	}

	/// <summary>
	/// The list is cleared by DeleteFile when it finishes, so later frames see a count of 0 and
	/// continue to download or to f_nextPhase.
	/// </summary>
	private void _AssetDelete()
	{
		int count = Work.assetDeleteList.Count;
		// With version 0, deletion is skipped even if files are listed.
		if(Work.deviceSaveData.assetBundleVersion == 0)
		{
			count = 0;
		}
		
		if (count == 0)
		{
			if(Work.assetDownloadList.Count > 0)
			{
				SetPhase(PHASE_ASSET_DOWNLOAD);
			}
			else
			{
				Work.deviceSaveData.assetBundleVersion = Work.deviceSaveData.lastAssetBundleVersion;
				Work.deviceSaveData.Save();
				
				SetPhase(f_nextPhase);
			}
		}
		else if(GetPhaseTime() == 0)
		{
			// The coroutine is started once on the first frame; frames after that only wait for
			// the list to empty.
			StartCoroutine(DeleteFile());
		}
	}
	
	// ファイル削除
	private void _AssetDeleteAll()
	{
		// Shows the loading sprite and starts FileDeleteAll. When the coroutine sets
		// f_finishedDelete, both saved versions are set to 0 and the flow moves to f_nextPhase.
		if(GetPhaseTime() == 0)
		{
			Network.ShowLoadingSprite();
			f_finishedDelete = false;
			StartCoroutine(FileDeleteAll());
		}
		else
		{
			if(f_finishedDelete)
			{
				Work.deviceSaveData.assetBundleVersion = 0;
				Work.deviceSaveData.lastAssetBundleVersion = 0;
				Work.deviceSaveData.Save();
				SetPhase(f_nextPhase);
			}
		}
	}
	
	/// <summary>
	/// Removes every subdirectory and file under the install directory, then the directory itself.
	/// f_finishedDelete is set at the end even when the directory does not exist.
	/// </summary>
	IEnumerator FileDeleteAll()
	{
		string rootDirectoryName = File.GetCurrentDirectory() + File.CACHE_DIRECTORY_NAME + File.ASSET_BUNDLE_INSTALL_DIRECTORY_NAME;
		if (System.IO.Directory.Exists(rootDirectoryName))
		{
			string[] directoryNames = System.IO.Directory.GetDirectories(rootDirectoryName);
			string[] fileNames = System.IO.Directory.GetFiles(rootDirectoryName, "*");
			
			foreach(string directoryName in directoryNames)
			{
				this.DebugPrint("=========================");
				this.DebugPrint("DELETE DIR:" + directoryName);
				File.DeleteDirectory(rootDirectoryName + directoryName);
				this.DebugPrint("=========================");
				// Yields once per subdirectory so large deletions are spread over frames; files
				// are deleted without pausing.
				yield return null;
			}
			foreach(string fileName in fileNames)
			{
				this.DebugPrint("=========================");
				this.DebugPrint("DELETE FILE:" + fileName);
				File.Delete(fileName, rootDirectoryName);
				this.DebugPrint("=========================");
			}

			File.DeleteDirectory(File.CACHE_DIRECTORY_NAME + File.ASSET_BUNDLE_INSTALL_DIRECTORY_NAME);
		}
		
		f_finishedDelete = true;

		yield return null;
	}
	
	void _AssetDownload()
	{
		if(GetPhaseTime() == 0)
		{
			// The Download task is kept in Work.download while it runs; when it exits, the
			// reference is cleared and the target version is saved as installed.
			Work.download =  AddTask(typeof(Download)) as Download;
		}
		else 
		{
			if(Work.download.IsExited())
			{
				Work.download = null;
				Work.deviceSaveData.assetBundleVersion = Work.deviceSaveData.lastAssetBundleVersion;
				Work.deviceSaveData.Save();
				SetPhase(f_nextPhase);
			}
		}
	}
	
	/// <summary>
	/// Points each sprite at its prefab and fills in the version and user ID text. The bottom and
	/// centre sprites and the redownload button stay hidden and disabled until _Open and _Select
	/// show them.
	/// </summary>
	void	Init()
	{
		for(int i = 0; i < MENU_NUM; i ++)
		{
			f_menuSprites[i].SetData(MenuNames[i]);
		}
		
		// バージョン表示
		string	version = Data.ReplaceString(Data.GetSystemText("101110"), "version", Constant.GAME_VERSION);
		f_menuSprites[MENU_UI_BOTTOM].SetText(version, "text_version");
		// ユーザーID表示
		if(Work.deviceSaveData.userCode <= 0)
		{
			f_menuSprites[MENU_UI_TOP].Hide("text");
			f_menuSprites[MENU_UI_TOP].Hide("text_user");
		}
		else
		{
			f_menuSprites[MENU_UI_TOP].SetText(Data.ReplaceString(Data.GetSystemText(""+230100), "id",
	                                                       "" + Work.deviceSaveData.userCode), "text_user");
		}
		
		// Bottom and top sprites use the Bottom and Top correction modes, which the centre sprite
		// does not set.
		f_menuSprites[MENU_UI_BOTTOM].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom);
		f_menuSprites[MENU_UI_TOP].SetCorrectionMode(GraphicObject.CorrectionMode.Top);

		// とりあえず肩の外に
		f_menuSprites[MENU_UI_BOTTOM].Hide();
		f_menuSprites[MENU_UI_CENTER].Hide();
		
		f_menuSprites[MENU_UI_BOTTOM].DisableButton("button_redownload");
	}
	
	//-----------------------------------
	// 再購入尾ガチャ商品の実行
	//-----------------------------------
	void RestoredGacha(List<GachaDraw.Chara> charaInfoList)
	{
		// Applies the characters from a restored daily gacha to the local data and records them as
		// one history entry. The restoredDailyGachaCharacterID ends up with the last character in
		// the list.
		ServerSaveData.RestoredGachaStatus restoredGachaStatus = new ServerSaveData.RestoredGachaStatus();

		foreach(GachaDraw.Chara charaInfo in charaInfoList)
		{
			//----------------------------
			// DailyGachaResultViewに表示用
			//----------------------------
			GachaDraw.Chara chara = new GachaDraw.Chara();
			chara.charaId = charaInfo.charaId;
			chara.mstCharaId = charaInfo.mstCharaId;
			chara.levelcap = charaInfo.levelcap;
			chara.exp = charaInfo.exp;
			chara.lastGetDt = charaInfo.lastGetDt;
			
			// 獲得履歴
			restoredGachaStatus.AddCharaInfo(chara);
			
			//----------------------------
			// キャラステータス更新
			//----------------------------
			ServerSaveData.CharaStatus cs = Work.serverSaveData.GetCharaStatus(charaInfo.mstCharaId);
			// This is written on every pass, so with three characters the saved ID is the third
			// one's mstCharaId.
			Work.deviceSaveData.restoredDailyGachaCharacterID = charaInfo.mstCharaId;

			// Unknown characters are added with readStatus "N". Existing ones only have levelcap
			// and lastGetDt updated, and their exp is left unchanged.
			if(cs == null)
			{
				ServerSaveData.CharaStatus newCs = new ServerSaveData.CharaStatus();
				
				newCs.ID = charaInfo.mstCharaId;
				newCs.uniqueID = charaInfo.charaId;	// UNIQUEIDは、フロントのみ使用
				newCs.lastGetDt = charaInfo.lastGetDt;
				newCs.levelcap	= charaInfo.levelcap;
				newCs.exp	= charaInfo.exp;
				newCs.readStatus = "N";
				
				// フロントのデータセットだけではなく、プレイヤーモジュールのデータセットが必須とのこと
				Work.serverSaveData.AddCharaStatus(newCs);
			}
			else
			{
				// POST_RESPONSEフォーマットに合わせてlimitbreak、equipはIDではなくlevelcap、uniqueIDであることに注意。
				cs.levelcap	= charaInfo.levelcap;
				cs.lastGetDt= charaInfo.lastGetDt;
			}			
		}
		
		// 履歴追加
		Work.serverSaveData.AddRestoredGachaStatus(restoredGachaStatus);

		// Setting this flag means _Consume's branch does not run for this item, so the character
		// ID set above is kept.
		Work.deviceSaveData.restoredDailyGacha = true;
		Work.deviceSaveData.Save();
	}

	//--------------------------------------------------------
	// canBackKeyフラグが立っている時に OnBackKey メソッドが呼ばれます
	//--------------------------------------------------------
	protected override void OnBackKey()
	{
		// Plays the cancel sound, disables the back key so a repeat press does nothing, and opens
		// the quit dialog.
		sound.effect.PlayOneShot(Constant.SE_CANCEL);

		// これ以降処理をするため、戻るキー不可能とします
		DisableBackKey(BackKeyGroup.A);

		SetPhase(PHASE_QUIT_CONFIRM);
	}
}
}
