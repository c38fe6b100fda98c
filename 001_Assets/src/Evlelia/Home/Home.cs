/*
 * Runs the home-side screens as a phase state machine. Each frame, OnUpdate runs the handler for
 * the current phase. Each handler creates its child screen task while its field is null, waits for
 * that task to report it has exited, then maps the exit code to the next phase or ends this task
 * with a title or game exit code. _Load has to run first: it loads prefabs, sound and menu voice
 * and creates the shared header and footer that the handlers and the public header/footer methods
 * use. Detours go through shared fields: f_nextPhase holds where to go after a detour,
 * f_returnPhase holds where a shop goes back to, and f_saveTeamIndex sends a server party request
 * when the current team changed.
 */
using UnityEngine;

namespace Evlelia {

// ホーム画面.
public class Home : Task {

	// このタスクの全引数インデックスを列挙する.
	public const int    ARGS_START_PHASE           = 0;  // [int] 開始フェイズ番号 (-1は指定無し).

	// このタスクの終了コードを列挙する.
	public const int    EXIT_CODE_TITLE       = 0;  // 終了してタイトルへ.
	/// <summary>
	/// Passed to Exit by _ItemSelect when its screen exits with EXIT_CODE_GAME; EXIT_CODE_TITLE is
	/// passed by _OtherMenu and by _ConnectPartySelect.
	/// </summary>
	public const int    EXIT_CODE_GAME        = 1;  // 終了してゲームへ.

	/// <summary>
	/// Phase numbers are stored with SetPhase and dispatched by OnUpdate; only _Load creates the
	/// header and footer, so every other phase relies on it having run first.
	/// </summary>
	public const int    PHASE_LOAD                =  0;  // 同期待ち.
	public const int    PHASE_HOME                =  1;  // ホーム画面.
	public const int    PHASE_CLASSROOM           =  2;  // 教室.
	public const int    PHASE_TEAM_EDIT           =  3;  // パーティ編成.
	public const int    PHASE_LIST_OF_NAMES       =  4;  // 名簿.
	public const int    PHASE_AREA_SELECT         =  5;  // 冒険の地図.
	public const int    PHASE_STAGE_SELECT        =  6;  // 練習場紹介.
	public const int    PHASE_FRIEND_SELECT       =  7;  // 助っ人リスト.
	public const int    PHASE_ITEM_SELECT         =  8;  // チャレンジセットの編成.
	public const int    PHASE_TOWN_HOUSE          =  9;  // 魔法の匠.
	public const int    PHASE_DAILY_MISSION       = 10;  // デイリーミッションサポート.
	public const int    PHASE_FRIEND_MENU         = 11;  // ともだちメニュー.
	public const int    PHASE_MAIL                = 12;  // メール.
	public const int    PHASE_GOLD_SHOP           = 13;  // ゴールドショップ.
	public const int    PHASE_COIN_SHOP           = 14;  // コインショップ.
	public const int    PHASE_OTHER_MENU          = 15;  // 各種設定.
	public const int    PHASE_PROLOGUE            = 16;  // プロローグ.
	public const int    PHASE_STORY               = 17;  // ストーリー
	public const int    PHASE_CONNECT_PARTY_SELECT= 18;  // 編成情報を接続.

	public const int    PHASE_COLLECTION          = 20; // コレクション.

	// インスタンス変数.
	HomeMenu       f_homeMenu;       // ホーム画面メニュー.
	MenuHeader     f_menuHeader;     // メニューヘッダー.
	MenuFooter     f_menuFooter;     // メニューフッター.
	Classroom      f_classroom;      // 教室.
	TeamEdit       f_teamEdit;       // パーティ編成.
	Profile        f_profile;        // 名簿.
	Collection     f_collection;     // コレクション.
	AreaSelect     f_areaSelect;     // 冒険の地図.
	StageSelect    f_stageSelect;    // 練習場紹介
	FriendSelect   f_friendSelect;   // 助っ人選択.
	ItemSelect     f_itemSelect;     // チャレンジセット.
	TownHouse      f_townHouse;      // 魔法の匠.
	FriendMenu     f_friendMenu;     // ともだちメニュー.
	Mail           f_mail;           // メール.
	GoldShop       f_goldShop;       // 魔法の店.
	CoinShop       f_coinShop;       // 魔法の石のお店.
	OtherMenu      f_otherMenu;      // その他.
	StoryPlayer    f_storyPlayer;    //ストーリー.

	/// <summary>
	/// Story slot index that _Story starts its search from; the story exit of stage select resets
	/// it to 0, and _Story advances it after each played story.
	/// </summary>
	int            f_playStoryNo;       // 短編再生No.
	/// <summary>
	/// Phase chosen at the end of _Load when no tutorial case applies; it defaults to PHASE_HOME
	/// and InitParam can overwrite it.
	/// </summary>
	int            f_startPhase = PHASE_HOME; // 開始フェイズ.
	/// <summary>
	/// Destination after a detour. It is set by header shop buttons or by _Home before the party
	/// request, then read by the default cases of the exit-code switches and by
	/// _ConnectPartySelect, where -1 means return to the title.
	/// </summary>
	int            f_nextPhase = -1;  // 次のホーム.
	/// <summary>
	/// Phase the gold and coin shops go back to on their back exit; it is set when a header button
	/// closes a screen, or when ItemSelect or TownHouse exits to buy.
	/// </summary>
	int            f_returnPhase = -1; // 複数ホーム間をつなぐ経由ホーム.
	/// <summary>
	/// Team number captured when the home menu is created and compared when it exits; a difference
	/// sends control through PHASE_CONNECT_PARTY_SELECT, which stores the new number again.
	/// </summary>
	int            f_saveTeamIndex = -1;	// 読み込み時のチーム番号.
	/// <summary>
	/// Set by the home menu's susume-adventure exit so that the back exit of stage select returns
	/// home instead of to the area map; it is cleared on every home menu exit before the new exit
	/// code is read.
	/// </summary>
	bool           f_areaSelectSkipped;	// 冒険の地図を経由しないために、遷移を変更したフラグ.

	/// <summary>
	/// Request object kept across frames so _ConnectPartySelect can poll its result; dropped after
	/// success or after a listed error.
	/// </summary>
	Evlelia.Api.PartySelect f_partySelectApi;  // 編成情報取得.

	// メニュー用プレハブ名一覧.
	static readonly string[]       MenuNames =
	{
		"MenuPrefabs/common/ui_header",
		"MenuPrefabs/common/ui_common_bottom",
		"MenuPrefabs/common/popup_finalize_pill",
		"MenuPrefabs/shop/popup_shop_finalize_gold",
		"MenuPrefabs/shop/popup_shop_finalize_guts",
		"MenuPrefabs/shop/popup_shop_itemize",
	};

	// 効果音ファイル名一覧.
	static readonly string[] SoundNames = { Constant.BGM_THEME };

	// 開始フェイズを設定する.
	public void InitParam(int startPhase)
	{
		// Only stored here; _Load reads it after loading finishes, and every tutorial case in
		// _Load takes priority over it.
		f_startPhase = startPhase;
	}

	// 生成時の処理.
	public override void OnAwake()
	{
		SetName("Home");
	}

	// 実行時の処理.
	public override void OnUpdate()
	{
		// The phase handler runs first and may change the phase; the header check below then runs
		// on the same frame whatever phase is active.
		int phase = GetPhase();
		switch (phase){
		case PHASE_LOAD:      _Load();      break;
		case PHASE_HOME:      _Home();      break;
		case PHASE_CLASSROOM: _Classroom(); break;
		case PHASE_TEAM_EDIT: _TeamEdit(); break;
		case PHASE_LIST_OF_NAMES: _ListOfNames(); break;
		case PHASE_AREA_SELECT: _AreaSelect(); break;
		case PHASE_STAGE_SELECT: _StageSelect(); break;
		case PHASE_FRIEND_SELECT: _FriendSelect(); break;
		case PHASE_ITEM_SELECT: _ItemSelect(); break;
		case PHASE_TOWN_HOUSE: _TownHouse(); break;
		case PHASE_FRIEND_MENU: _FriendMenu(); break;
		case PHASE_MAIL: _Mail(); break;
		case PHASE_GOLD_SHOP: _GoldShop(); break;
		case PHASE_COIN_SHOP: _CoinShop(); break;
		case PHASE_OTHER_MENU: _OtherMenu(); break;
		case PHASE_PROLOGUE: _Prologue(); break;
		case PHASE_STORY: _Story(); break;
		case PHASE_CONNECT_PARTY_SELECT: _ConnectPartySelect(); break;
		case PHASE_COLLECTION: _Collection(); break;
		}

		// ヘッダーボタン制御.
		if (f_menuHeader != null){
			// Only the two shop buttons set a destination, but any decided button other than None
			// resets the header and closes the open screen below.
			MenuHeader.Button b = f_menuHeader.GetDecidedButton();
			if (b != MenuHeader.Button.None){
				switch (b){
				// Example: on the home screen, tapping ShopGold sets f_nextPhase to 13 and
				// f_returnPhase to 1. If the home menu then exits with an unlisted code, its
				// default case calls SetPhase(13) to open the gold shop, and the shop's back exit
				// calls SetPhase(1).
				case MenuHeader.Button.ShopCoin:	f_nextPhase = PHASE_COIN_SHOP;	break;
				case MenuHeader.Button.ShopGold:	f_nextPhase = PHASE_GOLD_SHOP;	break;
				}
				// Reset before closing so the same press is not read again on the next frame.
				f_menuHeader.ResetDecidedButton();

				// ホームへ戻るやつ.
				if (f_homeMenu != null){
					Work.wipe.WipeOut(f_menuHeader.GetDecidedButtonObject());	// ワイプへ通知.
					f_returnPhase = PHASE_HOME;
					f_homeMenu.DisableButton();
					f_homeMenu.Close();
				}
				else if (f_classroom != null){
					Work.wipe.WipeOut(f_menuHeader.GetDecidedButtonObject());	// ワイプへ通知.
					f_returnPhase = PHASE_CLASSROOM;
					f_classroom.DisableButton();
					f_classroom.Close();
				}
				else if (f_areaSelect != null){
					Work.wipe.WipeOut(f_menuHeader.GetDecidedButtonObject());	// ワイプへ通知.
					f_returnPhase = PHASE_AREA_SELECT;
					f_areaSelect.DisableButton();
					f_areaSelect.Close();
				}
				else if (f_stageSelect != null){
					Work.wipe.WipeOut(f_menuHeader.GetDecidedButtonObject());	// ワイプへ通知.
					f_returnPhase = PHASE_STAGE_SELECT;
					f_stageSelect.DisableTouchScroll();		// タッチスクロール二重呼び防止(他ボタンを押しても通るように直後に切る).
					f_stageSelect.DisableButton();
					f_stageSelect.Close();
				}
			}
		}
	}

	// ロード.
	void _Load()
	{
		// The phase-time-0 branch issues the load requests; later frames only poll until both the
		// resource loader and the menu voice report loading done.
		if (GetPhaseTime() == 0){
			// メニュー用プレハブをAssetBundleから読み込む.
			resourceLoader.LoadRsPrefab(MenuNames);

			// 効果音をAssetBundleから読み込む.
			resourceLoader.LoadRsSound(SoundNames);

			// ボイスを読み込む.
			if (Work.serverSaveData.ExistsTutorialID(61)){
				// If tutorial ID 61 exists, the voice number saved on the device is loaded;
				// otherwise the fixed value 4 is passed.
				Work.voice.menu.Load(Data.GetVoiceInfoOfMenuList(), Work.deviceSaveData.menuVoiceNo);
			}
			else{
				Work.voice.menu.Load(Data.GetVoiceInfoOfMenuList(), 4);
			}

		} else {
			// 同期待ち.
			if (resourceLoader.IsLoading() == false && Work.voice.menu.IsLoading() == false){
				// ヘッダー生成.
				f_menuHeader = AddTask(typeof(MenuHeader)) as MenuHeader;
				// The header is opened and hidden at once, and the footer is hidden, so screens
				// reveal them later through OpenHeader, ShowHeader, OpenFooter or ShowFooter.
				f_menuHeader.Open();
				f_menuHeader.Hide();
				// フッター生成.
				f_menuFooter = AddTask(typeof(MenuFooter)) as MenuFooter;
				f_menuFooter.Hide();

				// Theme BGM starts here only when tutorial 1 is not playable and both
				// Work.unlockedAreaID and Work.dailyMissionID are -1; on the prologue path,
				// _Prologue starts it when the tutorial reaches its end page.
				if (!Work.serverSaveData.IsPlayableTutorialID(1) && Work.unlockedAreaID == -1 && Work.dailyMissionID == -1){
					Work.soundChannel = sound.stream.Play(Constant.BGM_THEME, 0.0f, true);
				}

				// The tutorial checks run in this order (prologue, stage-select recovery, town
				// house), and any match overrides f_startPhase.
				if (Work.serverSaveData.IsPlayableTutorialID(1)){
					// Prologueチュートリアル中.
					SetPhase(PHASE_PROLOGUE);
				} else if(Work.serverSaveData.ExistsTutorialID(31) && Work.serverSaveData.IsPlayableTutorialID(41)){
					// initForestチュートリアル（StageEntryまで進んだが、finish前にアプリが落とされたパターンのリカバリ）.
					Work.decidedAreaID = 13101011;
					// The recovery case sets Work.decidedAreaID directly and enters stage select
					// without passing the area map.
					SetPhase(PHASE_STAGE_SELECT);
				} else if (Work.serverSaveData.ExistsTutorialID(41) && Work.serverSaveData.IsPlayableTutorialID(51)){
					// コミュニケーションチュートリアル.
					SetPhase(PHASE_TOWN_HOUSE);
				} else if(f_startPhase != -1) {
					// Because f_startPhase defaults to PHASE_HOME, the final else branch runs only
					// after InitParam(-1).
					SetPhase(f_startPhase);
				} else {
					SetPhase(PHASE_HOME);
				}
			}
		}
	}

	// ホーム画面.
	void _Home()
	{
		// Creation also snapshots the current team number so the exit branch can detect a team
		// change made from the home menu.
		if (f_homeMenu == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_menuHeader.ShowEventSprite();
			f_homeMenu = AddTask(typeof(HomeMenu)) as HomeMenu;
			f_saveTeamIndex = Work.serverSaveData.currentTeamNo;
		} else if (f_homeMenu.IsExited()){
			// 終了時一度だけ.
			f_areaSelectSkipped = false;	// フラグリセット.
			f_menuHeader.HideEventSprite();
			// When the team changed, the exit code is only translated into f_nextPhase, and the
			// party request runs first. On success it moves to f_nextPhase, and the -1 from
			// TITLE_BACK makes it go back to the title.
			if (f_saveTeamIndex != Work.serverSaveData.currentTeamNo){
				// チーム番号が変わっていたら.
				SetPhase(PHASE_CONNECT_PARTY_SELECT);
				// This switch has no default, so an unlisted exit code leaves f_nextPhase as a
				// header shop button set it.
				switch (f_homeMenu.GetExitCode()){
				case HomeMenu.EXIT_CODE_ADVENTURE:		f_nextPhase = PHASE_AREA_SELECT;	break;
				case HomeMenu.EXIT_CODE_CLASSROOM:		f_nextPhase = PHASE_CLASSROOM;		break;
				case HomeMenu.EXIT_CODE_TOWN_HOUSE:		f_nextPhase = PHASE_TOWN_HOUSE;		break;
				case HomeMenu.EXIT_CODE_FRIEND_MENU:	f_nextPhase = PHASE_FRIEND_MENU;	break;
				case HomeMenu.EXIT_CODE_MAIL:			f_nextPhase = PHASE_MAIL;			break;
				case HomeMenu.EXIT_CODE_OTHER_MENU:		f_nextPhase = PHASE_OTHER_MENU;		break;
				case HomeMenu.EXIT_CODE_TITLE_BACK:		f_nextPhase = -1;					break;
				// Susume-adventure goes straight to stage select and marks f_areaSelectSkipped, so
				// the back exit of stage select returns home.
				case HomeMenu.EXIT_CODE_SUSUME_ADVENTURE:	f_areaSelectSkipped = true; f_nextPhase = PHASE_STAGE_SELECT;	break;
				}
				// HACK: ホーム画面終了時点で、サーバーから情報を取得してしまう構造にしてるけど、ゲーム終了（Exit）の時にも通信してます.
				// こういう時は使われないはずだから気にしなくていいかな.
			} else {
				// そのまま移行.
				switch (f_homeMenu.GetExitCode()){
				case HomeMenu.EXIT_CODE_ADVENTURE:		SetPhase(PHASE_AREA_SELECT);	break;
				case HomeMenu.EXIT_CODE_CLASSROOM:		SetPhase(PHASE_CLASSROOM);		break;
				case HomeMenu.EXIT_CODE_TOWN_HOUSE:		SetPhase(PHASE_TOWN_HOUSE);		break;
				case HomeMenu.EXIT_CODE_FRIEND_MENU:	SetPhase(PHASE_FRIEND_MENU);	break;
				case HomeMenu.EXIT_CODE_MAIL:			SetPhase(PHASE_MAIL);			break;
				case HomeMenu.EXIT_CODE_OTHER_MENU:		SetPhase(PHASE_OTHER_MENU);		break;
				case HomeMenu.EXIT_CODE_TITLE_BACK:
					// Without a team change, title back sets Work.backToTitle and calls Exit with
					// no code, unlike the party-request path, which passes EXIT_CODE_TITLE.
					Work.backToTitle = true;
					Exit();
					break;
				case HomeMenu.EXIT_CODE_SUSUME_ADVENTURE:	f_areaSelectSkipped = true; SetPhase(PHASE_STAGE_SELECT);	break;
				// Unlisted exit codes go to the destination stored in f_nextPhase, for example
				// after a header shop button set it.
				default:						SetPhase(f_nextPhase);			break;
				}
			}
		}
	}

	// 教室.
	void _Classroom()
	{
		// Team edit, roster and collection each have an exit that returns here, so the classroom
		// acts as their hub.
		if (f_classroom == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_classroom = AddTask(typeof(Classroom)) as Classroom;
		} else if (f_classroom.IsExited()){
			//　終了時一度だけ.
			switch (f_classroom.GetExitCode()){
			case Classroom.EXIT_CODE_TEAM_EDIT:	SetPhase(PHASE_TEAM_EDIT);	break;
			case Classroom.EXIT_CODE_DATA:		SetPhase(PHASE_LIST_OF_NAMES);		break;
			case Classroom.EXIT_CODE_HOME:		SetPhase(PHASE_HOME);		break;
			case Classroom.EXIT_CODE_COLLECTION:		SetPhase(PHASE_COLLECTION);		break;
			// Unlisted exit codes go to f_nextPhase, the value a header shop button sets.
			default:							SetPhase(f_nextPhase);		break;
			}
		}
	}

	// パーティー編成.
	void _TeamEdit()
	{
		// This switch has no default, so an unlisted exit code leaves the phase unchanged and this
		// branch runs again on the next frame.
		if (f_teamEdit == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_teamEdit = AddTask(typeof(TeamEdit)) as TeamEdit;
		} else if (f_teamEdit.IsExited()){
			//　終了時一度だけ.
			switch (f_teamEdit.GetExitCode()){
			case TeamEdit.EXIT_CODE_CLASSROOM:	SetPhase(PHASE_CLASSROOM);	break;
			case TeamEdit.EXIT_CODE_HOME:		SetPhase(PHASE_HOME);		break;
			}
		}
	}

	// 名簿.
	void _ListOfNames()
	{
		// The roster phase is served by the Profile task; it exits only to the classroom or home.
		if (f_profile == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_profile = AddTask(typeof(Profile)) as Profile;
		} else if (f_profile.IsExited()){
			//　終了時一度だけ.
			switch (f_profile.GetExitCode()){
			case Profile.EXIT_CODE_CLASSROOM:	SetPhase(PHASE_CLASSROOM);	break;
			case Profile.EXIT_CODE_HOME:		SetPhase(PHASE_HOME);		break;
			}
		}
	}

	// コレクション.
	void _Collection()
	{
		// Collection mirrors the roster: it is reached from the classroom and exits to the
		// classroom or home.
		if (f_collection == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_collection = AddTask(typeof(Collection)) as Collection;
		} else if (f_collection.IsExited()){
			//　終了時一度だけ.
			switch (f_collection.GetExitCode()){
			case Collection.EXIT_CODE_CLASSROOM:	SetPhase(PHASE_CLASSROOM);	break;
			case Collection.EXIT_CODE_HOME:		SetPhase(PHASE_HOME);		break;
			}
		}
	}

	// 冒険の地図.
	void _AreaSelect()
	{
		// The area map and stage select hide the header's event sprite, which _Home shows on
		// creation and hides on exit.
		if (f_areaSelect == null){
			// 生成時一度だけ.
			f_menuHeader.HideEventSprite();
			Task.UnloadUnusedAssets();
			f_areaSelect = AddTask(typeof(AreaSelect)) as AreaSelect;
		} else
		if (f_areaSelect.IsExited()){
			//　終了時一度だけ.
			switch (f_areaSelect.GetExitCode()){
			case AreaSelect.EXIT_CODE_STAGE_SELECT:	SetPhase(PHASE_STAGE_SELECT);			break;
			case AreaSelect.EXIT_CODE_HOME:			SetPhase(PHASE_HOME);					break;
			// Unlisted exit codes go to f_nextPhase.
			default:								SetPhase(f_nextPhase);	break;
			}
		}
	}
	
	// 練習場紹介.
	void _StageSelect() {

		// Stage select is reached from the area map, the home menu's susume-adventure exit, the
		// helper list, the tutorial recovery in _Load, or the end of _Story.
		if (f_stageSelect == null) {
			// 生成時一度だけ.
			f_menuHeader.HideEventSprite();
			Task.UnloadUnusedAssets();
			f_stageSelect = AddTask(typeof(StageSelect)) as StageSelect;
		} else if (f_stageSelect.IsExited()) {
			//　終了時一度だけ.
			switch (f_stageSelect.GetExitCode()) {
			case StageSelect.EXIT_CODE_FRIEND_SELECT:
				// Clears every Work field that holds a previous helper choice, the cached helper
				// list and the selected team before the helper list opens.
				Work.selectedHelperUserCode = 0;
				Work.selectedHelperCharacterID = 0;
				Work.selectedHelperCharacterExp = 0;
				Work.selectedHelperLastLoginDt = 0;
				Work.selectedHelperName = string.Empty;
				Work.selectedHelperOfFriend = false;
				Work.helperList = null;
				Work.selectedTeamNo = -1;
				SetPhase(PHASE_FRIEND_SELECT);
				break;
			case StageSelect.EXIT_CODE_STORY:
				// The story search restarts from slot 0 each time stage select asks for the story.
				f_playStoryNo = 0;
				SetPhase(PHASE_STORY);
				break;
			case StageSelect.EXIT_CODE_AREA_SELECT:
				// 「冒険を進める→チャレンジセットの編成」によるエリア選択スキーム.
				if (f_areaSelectSkipped) {
					// The back exit goes home when the home menu skipped the area map, and to the
					// area map otherwise.
					SetPhase(PHASE_HOME);
				}
				else {
					// 通常どおりのエリア選択経由.
					SetPhase(PHASE_AREA_SELECT);
				}
				break;
			case StageSelect.EXIT_CODE_HOME:
				SetPhase(PHASE_HOME);
				break;
			default:
				SetPhase(f_nextPhase);
				break;
			}
		}
	}

	// 助っ人リスト.
	void _FriendSelect()
	{
		if (f_friendSelect == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_friendSelect = AddTask(typeof(FriendSelect)) as FriendSelect;
		} else
		if (f_friendSelect.IsExited()){
			//　終了時一度だけ.
			switch (f_friendSelect.GetExitCode()){
			// The helper list sits between stage select and item select, and can go back to
			// either.
			case FriendSelect.EXIT_CODE_ITEM_SELECT:	SetPhase(PHASE_ITEM_SELECT);	break;
			case FriendSelect.EXIT_CODE_STAGE_SELECT:	SetPhase(PHASE_STAGE_SELECT);	break;
			case FriendSelect.EXIT_CODE_HOME:			SetPhase(PHASE_HOME);			break;
			}
		}
	}

	// チャレンジセットの編成.
	void _ItemSelect()
	{
		if (f_itemSelect == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_itemSelect = AddTask(typeof(ItemSelect)) as ItemSelect;
		} else
		if (f_itemSelect.IsExited()){
			//　終了時一度だけ.
			switch (f_itemSelect.GetExitCode()){
			case ItemSelect.EXIT_CODE_FRIEND_SELECT:	SetPhase(PHASE_FRIEND_SELECT);	break;
			// EXIT_CODE_GAME ends this task here, after the stage, helper and item set screens
			// have run.
			case ItemSelect.EXIT_CODE_GAME:				Exit(EXIT_CODE_GAME);			break;
			case ItemSelect.EXIT_CODE_BUY_GOLD:
				// Buying from the item set records it as the return phase so the shop's back exit
				// reopens item select.
				f_returnPhase = PHASE_ITEM_SELECT;
				SetPhase(PHASE_GOLD_SHOP);
				break;
			case ItemSelect.EXIT_CODE_BUY_COIN:
				f_returnPhase = PHASE_ITEM_SELECT;
				SetPhase(PHASE_COIN_SHOP);
				break;
			case ItemSelect.EXIT_CODE_HOME:	SetPhase(PHASE_HOME);			break;
			}
		}
	}

	// 魔法の匠.
	void _TownHouse()
	{
		if (f_townHouse == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_townHouse = AddTask(typeof(TownHouse)) as TownHouse;
		} else
		if (f_townHouse.IsExited()){
			//　終了時一度だけ.
			switch (f_townHouse.GetExitCode()){
			case TownHouse.EXIT_CODE_HOME:		SetPhase(PHASE_HOME);		break;
			// As with item select, town house records itself as the return phase before opening a
			// shop.
			case TownHouse.EXIT_CODE_BUY_GOLD:	f_returnPhase = PHASE_TOWN_HOUSE; SetPhase(PHASE_GOLD_SHOP);	break;
			case TownHouse.EXIT_CODE_BUY_COIN:	f_returnPhase = PHASE_TOWN_HOUSE; SetPhase(PHASE_COIN_SHOP);	break;
			}
		}
	}

	// ともだちメニュー.
	void _FriendMenu()
	{
		if (f_friendMenu == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_friendMenu = AddTask(typeof(FriendMenu)) as FriendMenu;
		} else
		if (f_friendMenu.IsExited()){
			//　終了時一度だけ.
			switch (f_friendMenu.GetExitCode()){
			// Only the home exit code moves on; any other code leaves the friend menu phase as it
			// is.
			case FriendMenu.EXIT_CODE_HOME:	SetPhase(PHASE_HOME);	break;
			}
		}
	}

	// メール.
	void _Mail()
	{
		// Any exit code of the mail screen returns home.
		if (f_mail == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_mail = AddTask(typeof(Mail)) as Mail;
		} else
		if (f_mail.IsExited()){
			//　終了時一度だけ.
			SetPhase(PHASE_HOME);
		}
	}

	// ゴールドショップ.
	void _GoldShop()
	{
		if (f_goldShop == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_goldShop = AddTask(typeof(GoldShop)) as GoldShop;
		} else
		if (f_goldShop.IsExited()){
			//　終了時一度だけ.
			switch (f_goldShop.GetExitCode()){
			// Switching from gold to coin shop keeps f_returnPhase. Example: item select sets it
			// to 8, gold shop moves to coin shop, and the coin shop's back exit calls SetPhase(8).
			case GoldShop.EXIT_CODE_BACK:		SetPhase(f_returnPhase);								break;
			case GoldShop.EXIT_CODE_BUY_COIN:	SetPhase(PHASE_COIN_SHOP);	break;
			}
		}
	}

	// コインショップ.
	void _CoinShop()
	{
		if (f_coinShop == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_coinShop = AddTask(typeof(CoinShop)) as CoinShop;
		} else
		if (f_coinShop.IsExited()){
			//　終了時一度だけ.
			switch (f_coinShop.GetExitCode()){
			case CoinShop.EXIT_CODE_BACK:		SetPhase(f_returnPhase);								break;
			case CoinShop.EXIT_CODE_BUY_GOLD:	SetPhase(PHASE_GOLD_SHOP);	break;
			}
		}
	}

	// その他メニュー.
	void _OtherMenu()
	{
		if (f_otherMenu == null){
			// 生成時一度だけ.
			Task.UnloadUnusedAssets();
			f_otherMenu = AddTask(typeof(OtherMenu)) as OtherMenu;
		} else
		if (f_otherMenu.IsExited()){
			switch (f_otherMenu.GetExitCode()){
			case OtherMenu.EXIT_CODE_HOME:	SetPhase(PHASE_HOME);	break;
			// The title exit of the other menu ends this whole task with EXIT_CODE_TITLE.
			case OtherMenu.EXIT_CODE_TITLE:	Exit(EXIT_CODE_TITLE);	break;
			}
		}
	}

	// プロローグ.
	void _Prologue()
	{
		// The first frame starts tutorial 1 with the given arguments; later frames wait for its
		// end page, then start theme BGM and open home.
		if (GetPhaseTime() == 0){
			Work.tutorial.SetTutorialID(1, 0 ,1);
		} else {
			if (Work.tutorial.IsEndPage()){
				Work.soundChannel = sound.stream.Play(Constant.BGM_THEME, 0.0f, true);
				SetPhase(PHASE_HOME);
			}
		}
	}
	
	// ストーリー.
	void _Story() {		
		if (GetPhaseTime() == 0) {

			// 再生するストーリーを探す.
			int playStoryNo = -1;
			StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
			// eventFileNames holds two names per story slot, at i*2 and i*2+1. Slots 0 and 1 are
			// searched from f_playStoryNo, and a slot counts when its first name is non-empty, so
			// entries up to index 3 can be read.
			for (int i = f_playStoryNo ; i < 2 ; i++ ) {
				if ( stageInfo.eventFileNames[i * 2] != string.Empty) {				
					playStoryNo = i;
					break;
				}
			}
			

			// Example: with slot 0 filled and slot 1 empty, the first pass plays slot 0. After it
			// exits, f_playStoryNo becomes 1, the search finds no name at index 2, and control
			// returns to stage select with theme BGM.
			if (playStoryNo == -1) {
				Work.soundChannel = sound.stream.Play(Constant.BGM_THEME, 0.0f, true);
				SetPhase(PHASE_STAGE_SELECT);
				return;
			}

			// Storing the found slot lets the exit branch move past it; resetting the phase time
			// to 0 on exit reruns the search from the next slot with a new player task.
			f_playStoryNo = playStoryNo;

			// タスク生成
			f_storyPlayer = AddTask(typeof(StoryPlayer)) as StoryPlayer;				
			// 初期化
			f_storyPlayer.InitParam( stageInfo.eventFileNames[f_playStoryNo*2] , stageInfo.eventFileNames[f_playStoryNo*2+1] );
		} else if (f_storyPlayer.IsExited()) {
			// ストーリー再生が終わった段階で、
			// 次のストーリーへ進める
			f_playStoryNo++;
			
			// 初期状態へ
			SetPhaseTime(0);
		}

	}

	//----------------------------.

	// 編成情報取得.
	void _ConnectPartySelect()
	{
		// The phase-time-0 frame sends one request for the current team and records that number,
		// so the next comparison in _Home sees no change.
		if (GetPhaseTime() == 0){
			f_partySelectApi = new Evlelia.Api.PartySelect();
			f_partySelectApi.request.teamNo = Work.serverSaveData.currentTeamNo;
			f_saveTeamIndex = Work.serverSaveData.currentTeamNo;
			
			Network.RequestToServer(f_partySelectApi);

		} else {
			// While the request is connecting, nothing changes; each later frame polls again.
			if (Network.IsConnecting()){
				// 通信中.
			} else {
				// 通信終了.
				if (Network.IsSuccess(f_partySelectApi)){
					f_partySelectApi = null;

					// 次のフェイズへ.
					if (f_nextPhase == -1){
						// -1 in f_nextPhase comes from the home menu's title-back exit.
						Work.backToTitle = true;
						Exit(EXIT_CODE_TITLE);
					} else {
						SetPhase(f_nextPhase);
					}
				} else {
					// Listed error codes drop the request, accept the current team number and go
					// home; any other code leaves the phase as it is, so the result is read again
					// on the next frame.
					Network.ErrorCode errorCode = Network.GetErrorCode(f_partySelectApi);
					switch (errorCode){
					case Network.ErrorCode.SystemError:
					case Network.ErrorCode.ParamInvalid:
					case Network.ErrorCode.UrlNotExists:
					case Network.ErrorCode.EncodeInvalidFormat:
					case Network.ErrorCode.ParamSizeOver:
					case Network.ErrorCode.Authentication:
					case Network.ErrorCode.TeamIDInvalid:
						f_partySelectApi = null;
						f_saveTeamIndex = Work.serverSaveData.currentTeamNo;
						SetPhase(PHASE_HOME);
						break;
					}
				}
			}
		}
	}


	//======================================.
	// その他メニューからアクセス出来る関数群.
	//======================================.

	// ヘッダー開く.
	public void OpenHeader(){
		// The public header and footer methods require _Load to have created f_menuHeader and
		// f_menuFooter; child screens call them to show, hide and enable these shared bars.
		f_menuHeader.UpdateParams();
		f_menuHeader.ResetDecidedButton();	// 未決定にもどしておかないと、タスク起動した瞬間に次タスクへ飛んじゃう.
		f_menuHeader.Show();
	}

	// ヘッダー閉じる.
	public void CloseHeader(){
		f_menuHeader.Hide();
		// Closing also disables the header buttons, whereas ShowHeader only shows the header and
		// leaves button state to EnableButtonInHeader.
		f_menuHeader.DisableButton();
	}

	// ヘッダー表示.
	public void ShowHeader(){
		f_menuHeader.Show();
	}

	// ヘッダーボタン有効.
	public void EnableButtonInHeader(){
		f_menuHeader.EnableButton();
	}

	// ヘッダーボタン無効.
	public void DisableButtonInHeader(){
		f_menuHeader.DisableButton();
	}

	// フッター開く.
	public void OpenFooter(params MenuSprite[] buttonSprites){
		// The sprites get their footer settings before the footer is shown.
		SetFooterButton(buttonSprites);
		f_menuFooter.Show();
	}

	// フッター閉じる.
	public void CloseFooter(){
		f_menuFooter.Hide();
	}

	// フッター表示.
	public void ShowFooter(){
		f_menuFooter.Show();
	}

	// フッター非表示.
	public void HideFooter(){
		f_menuFooter.Hide();
	}

	// ページめくりボタン表示.
	public void ShowFooterPageButton(int pageMax){
		f_menuFooter.ShowPageButton(pageMax);
	}

	// ページめくり非表示.
	public void HideFooterPageButton(){
		f_menuFooter.HidePageButton();
	}

	// ページめくりのボタンが押されたかどうか.
	public bool IsFooterPageButtonDecided(int pageNo){
		return f_menuFooter.IsPageButtonDecided(pageNo);
	}

	// ページめくりボタン有効化.
	public void EnableFooterPageButton(int pageNo = -1){
		// pageNo defaults to -1 and is passed unchanged to the footer.
		f_menuFooter.EnablePageButton(pageNo);
	}

	// ページめくりボタンを無効化.
	public void DisableFooterPageButton(int pageNo = -1){
		f_menuFooter.DisablePageButton(pageNo);
	}

	// ページめくりボタンに色をつける.
	public void ChangeFooterPageButtonColor(int pageNo){
		f_menuFooter.ChangePageButtonColor(pageNo);
	}

	// フッターのボタンをセット.
	public void SetFooterButton(params MenuSprite[] buttonSprites){
		// An empty array changes nothing; every sprite gets bottom correction mode and the same
		// depth, 257.
		int num = buttonSprites.Length;
		if (num > 0){
			// フッター可動域に入れる指定.
			for (int i = 0; i < num; i++){
				buttonSprites[i].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom);
				buttonSprites[i].SetDepth(257);
			}
		}
	}

	// メニューヘッダー取得.
	public MenuHeader GetMenuHeader(){
		// Null until _Load has created the header.
		return f_menuHeader;
	}

	// HomeMenu取得.
	public HomeMenu GetHomeMenu(){
		// Null until the home phase first runs.
		return f_homeMenu;
	}

}
}
