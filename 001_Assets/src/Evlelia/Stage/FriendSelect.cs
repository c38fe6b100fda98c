/*
 * Runs the helper-selection screen shown before a stage. It shows the chosen team's members in the
 * center menu, lists candidate helpers as scrollable cards, and lets the player pick one by
 * tapping a card or by dragging its mini character onto the helper slot. Startup runs OnReady,
 * then OnLoad and OnLoaded, which build the helper list from a HelperList API response, from the
 * cached Work.helperList or from tutorial data, and then call SetFriendInfoInList,
 * SetTeamInfoInArray, Init and SetTeamMember in that order before opening. Once opened, OnUpdate
 * passes touches to Edit while f_editEnable is set, and the button callbacks, dialog events and
 * detail window each switch that flag together with buttons, scrolling and the back key. Leaving
 * goes through EndProcessing, which saves the team and helper into Work when proceeding and closes
 * the menu so OnLastClosed can Exit with the stored code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// Menu task for the helper screen. Sprite indexes 0 to MENU_NUM-1 are the six menus in
	/// MenuNames, and each helper card follows at MENU_NUM plus its position in f_friendInfoList.
	/// </summary>
	public class FriendSelect : MenuEx
	{
		/// <summary>
		/// Per-card data built by SetFriendInfoInList; only helpers whose character has master data
		/// get an entry.
		/// </summary>
		public class FriendInfo
		{
			/// <summary>
			/// Character master ID, copied from the helper's mstCharaId.
			/// </summary>
			public int ID;
			/// <summary>
			/// Position of this helper in f_helpList. It is kept because helpers without master
			/// data are skipped, so a card's position and its helper's list position can differ.
			/// </summary>
			public int friendIndex;
			/// <summary>
			/// Attribute from master data, used to pick the attribute icon on the helper slot.
			/// </summary>
			public Define.Attribute attribute;
			/// <summary>
			/// Taken from master data; a value above zero makes Init show the card's "icon" part.
			/// </summary>
			public int upgradeID;
		}

		/// <summary>
		/// 終了コード:ステージ選択
		/// </summary>
		public const int EXIT_CODE_STAGE_SELECT = 0;
		/// <summary>
		/// 終了コード:アイテム選択
		/// </summary>
		public const int EXIT_CODE_ITEM_SELECT = 1;
		/// <summary>
		/// 終了コード:ホーム
		/// </summary>
		public const int EXIT_CODE_HOME = 2;

		/// <summary>
		/// 使用するメニューのパス
		/// </summary>
		private static readonly string FRIEND_CARD_NAME = "MenuPrefabs/per_formation/button_card_friends";
		/// <summary>
		/// 使用するヘルパーガイドのパス
		/// </summary>
		private static readonly string EFFECT_GUIDE_HELPER = "MenuPrefabs/per_formation/eff_guide_helper";

		/// <summary>
		/// Texture prefab loaded first in OnLoad for the formation menus.
		/// </summary>
		private static readonly string DEPENDENCY_FORMATION_TEXTURES_NAME = "DependencyPrefabs/formation/FormationMenuTextures";

		/// <summary>
		/// 使用するメニューのパス
		/// </summary>
		private static readonly string[] MenuNames =
		new string[]
		{
			"MenuPrefabs/per_formation/ui_per_formation_top",
			"MenuPrefabs/per_formation/ui_per_formation_center",
			"MenuPrefabs/per_formation/ui_per_formation_bottom",
			"MenuPrefabs/common/button_back",
			"MenuPrefabs/common/button_next",
			"MenuPrefabs/common/button_home"
		};

		/// <summary>
		/// リミットステージエラーメッセージ代換文字列ID
		/// </summary>
		private static readonly string[] LimitStageErrorSystemTextIDs =
		new string[]
		{
			"204020", // パーティにプリペクシャスが含まれていません。
			"204050", // パーティに{categoryName}が含まれていません。
			"204020", // パーティにプリペクシャスが含まれていません。
			"204060", // パーティの{attribute}属性が{numberOfMembers}人です。
			"204040", // パーティの{weaponType}が{numberOfMembers}人です。
			"204020", // パーティにプリペクシャスが含まれていません。
			"204070", // パーティの{rarity}が{numberOfMembers}人です。
			"204090", // パーティ全員のレベルが{totalPartyLevel}です。
			"204030", // パーティー({number}人)に{individualRestrictionName}が含まれていません。
			"204030", // パーティー({number}人)に{individualRestrictionName}が含まれていません。
		};

		/// <summary>
		/// スクロール名
		/// </summary>
		private static readonly string SCROLL_NAME = "scroll_view";

		/// <summary>
		/// メニュー最上部の番号
		/// </summary>
		private const int MENU_UI_TOP      = 0;
		/// <summary>
		/// メニュー中央の番号
		/// </summary>
		private const int MENU_UI_CENTER   = 1;
		/// <summary>
		/// メニュー最下部の番号
		/// </summary>
		private const int MENU_UI_BOTTOM   = 2;
		/// <summary>
		/// 戻るボタンの番号
		/// </summary>
		private const int MENU_BUTTON_BACK = 3;
		/// <summary>
		/// 次へボタンの番号
		/// </summary>
		private const int MENU_BUTTON_NEXT = 4;
		/// <summary>
		/// ホームボタンの番号
		/// </summary>
		private const int MENU_BUTTON_HOME = 5;
		/// <summary>
		/// メニュー数
		/// </summary>
		private const int MENU_NUM         = 6;

		/// <summary>
		/// エラーなし
		/// </summary>
		private const int ERROR_NONE = -1;
		/// <summary>
		/// パーティメンバーが0人
		/// </summary>
		private const int ERROR_TEAM_MEMBER_NONE = 0;
		/// <summary>
		/// ヘルパーが指定されていない
		/// </summary>
		private const int ERROR_FRIEND_NO_SELECT = 1;
		/// <summary>
		/// 出撃不可能のキャラクターが含まれている
		/// </summary>
		private const int ERROR_RESTRICT_CHARACTER = 2;

		/// <summary>
		/// ヘルパーが指定されていない
		/// </summary>
		private const int SYSTEM_TEXT_ID_FRIEND_NO_SELECT = 204000;
		/// <summary>
		/// パーティメンバーが0人
		/// </summary>
		private const int SYSTEM_TEXT_ID_TEAM_MEMBER_NONE = 901000;
		/// <summary>
		/// 出撃不可能のキャラクターが含まれている
		/// </summary>
		private const int SYSTEM_TEXT_ID_NO_USE_CHARACTER = 204010;
		/// <summary>
		/// キャラクターレベルのシステムテキストID
		/// </summary>
		private const int SYSTEM_TEXT_ID_LEVEL = 205010;

		/// <summary>
		/// メニューキャラクターの深度下限値
		/// </summary>
		private const int MENU_CHARACTER_BASE_DEPTH = 10;
		/// <summary>
		/// 詳細画面を表示するタッチカウント
		/// </summary>
		private const int OPEN_DETAIL_CARD_TOUCH_COUNT = 30;
		/// <summary>
		/// Drift in touch units past which a press stops counting: Edit cancels a card press once
		/// the touch moves more than this along x, and a team-member long press once either axis
		/// moves more than this.
		/// </summary>
		private const float SELECT_OFFSET_POSITION = 30f;
		/// <summary>
		/// カードの縦サイズ
		/// </summary>
		private const float GRID_HEIGHT_SIZE = 150;
		/// <summary>
		/// Alpha given to the chosen helper's card texture; alpha 1 restores it when the helper is
		/// deselected.
		/// </summary>
		private const float SELECT_FRIEDN_ALPHA = 0.2f;

		/// <summary>
		/// 戻るキーグループ
		/// </summary>
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.A;

		/// <summary>
		/// 背景色
		/// </summary>
		private static readonly Color DEFAULT_BG_COLOR = new Color(1f, 1f, 1f, 1f);
		/// <summary>
		/// 詳細ウィンドウ背景色
		/// </summary>
		private static readonly Color DETAIL_BG_COLOR = new Color(0.28f, 0.28f, 0.28f, 1f);

		/// <summary>
		/// ミニキャラ移動時のY軸変化角度制限
		/// </summary>
		private static readonly int MINI_CHARACTER_ANGLE_DRAG = 75;
		/// <summary>
		/// ミニキャラ移動時の画面表示位置調整サイズ
		/// </summary>
		private static readonly float MINI_CHARACTER_OFFSET_SIZE = 50f;
		/// <summary>
		/// ミニキャラ移動時の開始位置調整
		/// </summary>
		private static readonly float MINI_CHARACTER_ANGLE_DRAG_HEIGHT = 2f;
		/// <summary>
		/// ミニキャラ表示時のドラッグ座標
		/// </summary>
		private static readonly float MINI_CHARACTER_DRAG_HEIGHT = 50f;
		/// <summary>
		/// Tolerance for a card tap: if the touch moves more than this on either axis,
		/// TouchStatusEnd no longer opens the detail window.
		/// </summary>
		private static readonly float OFFSET_SCROLL_POSITION_CHARA = 5f;

		/// <summary>
		/// キャラクターオブジェクト管理クラス
		/// </summary>
		private MenuCharacter[] f_menuCharacters = new MenuCharacter[MENU_NUM + 1];
		/// <summary>
		/// 助っ人となるキャラクター情報
		/// </summary>
		private List<FriendInfo> f_friendInfoList = new List<FriendInfo>();

		/// <summary>
		/// Mini character that follows the finger while a helper is dragged; it is separate from
		/// the f_menuCharacters array.
		/// </summary>
		private MenuCharacter f_friendCharacter;
		/// <summary>
		/// Set when a detail window is created, and cleared in OnEventEnded after its exit code is
		/// read.
		/// </summary>
		private FriendCharacterDetail f_friendCharacterDetail;
		private YesNoDialog f_yesNoDialog;
		/// <summary>
		/// f_okDialog is set back to null when the OK dialog closes, so Edit can tell whether one
		/// is already open.
		/// </summary>
		private OKDialog f_okDialog;

		/// <summary>
		/// Helper list this screen works on, taken from the API response, Work.helperList or
		/// tutorial data; f_friendInfoList entries point into it through friendIndex.
		/// </summary>
		private List<Evlelia.Api.HelperList.Friend> f_helpList;

		/// <summary>
		/// 選択してきたチーム番号
		/// </summary>
		private int f_saveTeamIndex = -1;

		/// <summary>
		/// Helper guide sprite created in Init; its part "1a" is the end point of the tutorial
		/// swipe guide.
		/// </summary>
		private MenuSprite f_effectMenuSprite;

		/// <summary>
		/// エラー判別フラグ
		/// </summary>
		private int f_errorType = ERROR_NONE;

		/// <summary>
		/// リミットステージエラーが発生しているタイプ
		/// </summary>
		private Define.LimitStageType f_errorLimitStageType;

		/// <summary>
		/// チームデータ
		/// </summary>
		private int[,] f_teamMemberIDs = new int[Define.TEAM_NUM, Define.OPERATIONAL_TEAM_MEMBER_NUM];
		/// <summary>
		/// 半透明表示インデックス
		/// </summary>
		private int f_selectingFriendNumber = -1;
		/// <summary>
		/// Confirmed helper as a position in f_friendInfoList, or -1 for none.
		/// f_selectingFriendNumber above holds the card that is currently pressed, dragged or shown
		/// in the detail window.
		/// </summary>
		private int f_selectedFriendNumber = -1;
		/// <summary>
		/// リーダー
		/// </summary>
		private int[] f_leaderIndexes = new int[Define.TEAM_NUM];
		/// <summary>
		/// ヘルパー数
		/// </summary>
		private int f_numFriends;
		/// <summary>
		/// Index of the displayed team, counted from 0. SetTeamInfoInArray sets it from the 1-based
		/// team number, and the top formation buttons change it.
		/// </summary>
		private int f_selectTeamIndex;
		/// <summary>
		/// While true, OnUpdate runs Edit every frame; it is cleared while dialogs, tutorial steps
		/// or the exit are in progress.
		/// </summary>
		private bool f_editEnable;
		/// <summary>
		/// チュートリアル中か
		/// </summary>
		private bool f_tutorialFlag = false;

		/// <summary>
		/// One-entry helper list built from tutorial data for tutorial 31.
		/// </summary>
		private List<Evlelia.Api.HelperList.Friend> f_tutorialHelperList;

		/// <summary>
		/// f_detailOpen is true while a detail window is open. f_detailOpenCounter counts
		/// OnButtonSelecting calls on a held card and opens the detail once the count passes
		/// OPEN_DETAIL_CARD_TOUCH_COUNT.
		/// </summary>
		private bool f_detailOpen;
		private int f_detailOpenCounter;

		/// <summary>
		/// Long-press state for a team member: enabled by a touch that starts on an occupied team
		/// slot, counted each frame in Edit, and reset in TouchStatusEnd.
		/// </summary>
		private bool f_teamTouchEnable;
		private int f_teamTouchCounter;
		private int f_teamTouchIndex;
		private Vector2 f_teamTouchPosition = new Vector2(0, 0);
		/// <summary>
		/// True from the start of a touch until it drifts more than SELECT_OFFSET_POSITION along x;
		/// OnButtonSelecting and card taps in OnButtonDecided act only while it holds.
		/// </summary>
		private bool f_selectEnable;
		/// <summary>
		/// Screen point where the current touch began; every drift and drag-angle test in Edit
		/// measures from it.
		/// </summary>
		private Vector2 f_touchPosition = new Vector2(0, 0);
		/// <summary>
		/// Set when a long press opens the detail window, so the OnButtonDecided call for the same
		/// press does not reload the detail.
		/// </summary>
		private bool f_firstTouch;
		/// <summary>
		/// Lets a card touch turn into a mini-character drag. TouchStatusBegin sets it only when
		/// the touched card is not the helper already chosen.
		/// </summary>
		private bool f_miniCharacterEnabled;
		/// <summary>
		/// What the current touch acts on: nothing, a helper card, or the dragged mini character
		/// (set by ShowMiniCharacter).
		/// </summary>
		private enum TouchType
		{
			None      = 0,
			Card      = 1,
			Character = 2
		}
		private TouchType f_touchType;
		/// <summary>
		/// Card tap candidate. It is set when a touch starts on a card, cleared when the touch
		/// moves more than OFFSET_SCROLL_POSITION_CHARA, and read by TouchStatusEnd to open the
		/// detail window.
		/// </summary>
		private bool f_detailEnabled;

		/// <summary>
		/// ヘルパーカードタップ時のメニュー位置(常にボタンがある状態なので、Count制御)
		/// </summary>
		private int f_decidedButtonIndex = -1;
		/// <summary>
		/// ヘルパーカードタップ時のメニュー名称(常にボタンがある状態なので、Count制御)
		/// </summary>
		private string f_decidedButtonName;
		
		/// <summary>
		/// 更新処理
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();

			// 編集処理実行フラグが有効な場合は編集処理を実行する
			if (f_editEnable == true)
			{
				// Edit polls the touch panel once per frame while editing is allowed; all drag and
				// long-press handling happens there.
				Edit();
			}
		}

		/// <summary>
		/// 開始直後
		/// </summary>
		protected override void OnReady()
		{
			// The back key stays off until OnOpened, OnEventEnded or TouchStatusEnd enables this
			// group again, so it cannot fire during loading.
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);

			// A team number of -1 means no team was chosen this session, so the saved current team
			// is used instead. Either way the number counts from 1.
			if (Work.selectedTeamNo != -1)
			{
				f_saveTeamIndex = Work.selectedTeamNo;
			}
			else
			{
				f_saveTeamIndex = Work.serverSaveData.currentTeamNo;
			}

			// Tutorials 1 and 31 both run this screen in tutorial mode; OnLoaded and OnOpened
			// check again which of the two is playable.
			if (Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31))
			{
				f_tutorialFlag = true;
			}
			SetName("FriendSelect");
			Load(0);
		}
		
		/// <summary>
		/// 外部リソースロード
		/// </summary>
		/// <param name="groupNo"></param>
		protected override void OnLoad(int groupNo)
		{
			// 画面上で使用するテクスチャのロード
			resourceLoader.LoadRsPrefab(DEPENDENCY_FORMATION_TEXTURES_NAME);

			// フレンド選択画面で使用するメニュープレハブのロード
			resourceLoader.LoadRsPrefab(FriendCharacterDetail.MenuNames);

			// キャラクター選択画面で使用するメニュープレハブをロード
			resourceLoader.LoadRsPrefab("MenuPrefabs/formation/ui_status_center");

			// フレンドカードメニュープレハブのロード
			resourceLoader.LoadRsPrefab(FRIEND_CARD_NAME);

			// フレンド選択画面で使用するメニュープレハブのロード
			resourceLoader.LoadRsPrefab(MenuNames);

			// フレンド選択画面で使用するヘルパーガイドのロード
			resourceLoader.LoadRsPrefab(EFFECT_GUIDE_HELPER);
		}

		/// <summary>
		/// 外部リソース外部ロード後
		/// </summary>
		/// <param name="groupNo"></param>
		protected override void OnLoaded(int groupNo)
		{
			// Creates MENU_NUM + 1 characters. The first OPERATIONAL_TEAM_MEMBER_NUM serve the
			// team slots and the one at index OPERATIONAL_TEAM_MEMBER_NUM serves the chosen
			// helper; all of them start hidden.
			for (int menuCharacterIndex = 0; menuCharacterIndex < MENU_NUM + 1; menuCharacterIndex++)
			{
				// メニュートップに表示するキャラクタの生成
				f_menuCharacters[menuCharacterIndex] =
					AddTask(typeof(MenuCharacter)) as MenuCharacter;
				f_menuCharacters[menuCharacterIndex].DisableUnload();
				f_menuCharacters[menuCharacterIndex].SetDepth(MENU_CHARACTER_BASE_DEPTH);
				f_menuCharacters[menuCharacterIndex].Hide();
			}
			// カーソル時に表示するキャラクターの生成
			f_friendCharacter = AddTask(typeof(MenuCharacter)) as MenuCharacter;
			f_friendCharacter.DisableUnload();
			// Depth 286 is higher than the 256 and 257 that Init gives the top menu and home
			// button, so the dragged mini character is ordered above them.
			f_friendCharacter.SetDepth(286);
			f_friendCharacter.Hide();

			// チュートリアルの場合はキャラクタ選択をスルー
			if (f_tutorialFlag)
			{
				// Tutorial 1 still requests the helper list from the server and does not use any
				// cached Work.helperList.
				if (Work.serverSaveData.IsPlayableTutorialID(1))
				{
					ConnectFriendList();
				}
				else if (Work.serverSaveData.IsPlayableTutorialID(31))
				{
					// チュートリアルヘルパー情報の取得
					TutorialHelperInfo tutorialHelperInfo = Data.GetTutorialHelperInfo();

					// Tutorial 31 skips the request and builds a one-entry list from tutorial
					// data, then runs the same setup sequence as the cached-list branch below.
					f_tutorialHelperList = new List<Evlelia.Api.HelperList.Friend>();
					Evlelia.Api.HelperList.Friend temp = new Evlelia.Api.HelperList.Friend();
					temp.name = tutorialHelperInfo.name;
					temp.code = tutorialHelperInfo.code;
					temp.exp = tutorialHelperInfo.exp;
					temp.isFriend = tutorialHelperInfo.isFriend;
					temp.levelcap = tutorialHelperInfo.levelcap;
					temp.mstCharaId = tutorialHelperInfo.mstCharaId;
					temp.playerExp = tutorialHelperInfo.playerExp;
					f_tutorialHelperList.Add(temp);

					// Reset so that no helper starts selected; SetFriendInfoInList also skips
					// restoring a selection in tutorial mode.
					f_selectedFriendNumber = -1;
					f_helpList = f_tutorialHelperList;
					// The order matters. SetFriendInfoInList fills f_friendInfoList and
					// f_numFriends, which Init needs; SetTeamInfoInArray sets f_selectTeamIndex,
					// which the next SetSprite uses; and Init must build the sprites before
					// SetTeamMember uses them.
					SetFriendInfoInList();
					SetTeamInfoInArray();
					Init();

					// Marks the displayed team's formation button with its "_on" sprite; team
					// index 2 gives "btn_formation_set_3_on" on "button_formation_3".
					SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1) + "_on", 0, "1",
						"button_formation_" + (f_selectTeamIndex + 1), true);

					SetTeamMember(f_selectTeamIndex);

					Work.home.OpenFooter(new MenuSprite[] { f_menuSprites[MENU_BUTTON_BACK], f_menuSprites[MENU_BUTTON_NEXT] });

					Open(0);
					Work.wipe.WipeIn(20);
				}
			}
			// ヘルパーリストが作成されていない場合はAPI発行
			else if (Work.helperList == null)
			{
				// No cached list yet. The request result arrives in OnConnectEventEnded, which
				// runs the same setup and opens the menu.
				ConnectFriendList();
			}
			// ヘルパーリストが作成済みの場合は次の処理へ
			else
			{
				// Reuses the list fetched on an earlier visit instead of calling the API again.
				f_helpList = Work.helperList;
				SetFriendInfoInList();
				SetTeamInfoInArray();
				Init();

				SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1) + "_on", 0, "1",
					"button_formation_" + (f_selectTeamIndex + 1), true);

				SetTeamMember(f_selectTeamIndex);

				Work.home.OpenFooter(new MenuSprite[] { f_menuSprites[MENU_BUTTON_BACK], f_menuSprites[MENU_BUTTON_NEXT] });

				Open(0);
				Work.wipe.WipeIn(20);
			}
		}

		/// <summary>
		/// 開始後
		/// </summary>
		/// <param name="groupNo"></param>
		protected override void OnOpened(int groupNo)
		{
			// Loading progress switches to manual mode and its display closes here; OnLastClosed
			// and the API error path set it back to Auto.
			resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
			resourceLoader.CloseProgress();

			Work.voice.menu.Play(Voice.Menu.GroupSelect);
			// チュートリアル進行中はチュートリアルページを開く
			if (f_tutorialFlag)
			{
				// In tutorial mode all buttons, scrolling and editing stay off, and
				// OnTutorialPageEnded enables only what the current step needs.
				if (Work.serverSaveData.IsPlayableTutorialID(1))
				{
					SetTutorialID(1, 5, 1, true);
				}
				else if (Work.serverSaveData.IsPlayableTutorialID(31))
				{
					SetTutorialID(31, 0, 1, true);
				}

				// 編集可能フラグを無効に
				f_editEnable = false;

				// 編集処理共通メソッド
				SetFriendInfoInCard();

				// 全ボタンの無効化
				DisableButton(-1);

				// スクロール処理無効に
				DisableScroll(MENU_UI_BOTTOM, "scroll_view");
			}
			else
			{
				// 編集可能フラグを有効に
				f_editEnable = true;

				// 編集処理共通メソッド
				SetFriendInfoInCard();

				// 全ボタンの有効化
				EnableButton(-1);

				// The back key was disabled in OnReady and is enabled again only outside the
				// tutorial.
				Task.EnableBackKey(BACK_KEY_GROUP);
			}
		}

		/// <summary>
		/// 終了開始直後
		/// </summary>
		protected override void OnLastClosed()
		{
			// Restores automatic progress and stops icon loading before leaving. StopCoroutine
			// with a name stops only coroutines started with the same string, which is how
			// SetFriendInfoInCard starts LoadCharacterTexture.
			resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
			Work.home.CloseFooter();
			StopCoroutine("LoadCharacterTexture");
			// f_exitCode was stored by EndProcessing or by the API error path: 0 goes to stage
			// select, 1 to item select, 2 to home.
			Exit(f_exitCode);
		}

		/// <summary>
		/// イベント開始後
		/// </summary>
		/// <param name="taskName"></param>
		protected override void OnEventBegin(string taskName)
		{
			switch (taskName)
			{
				case "FriendCharacterDetail":
					// Darkens part "b1" of the bottom menu and hides the team view, formation
					// buttons and footer buttons while the detail window is shown; OnEventEnded
					// restores them.
					SetColor(DETAIL_BG_COLOR, 2, "b1");
					DisableScroll(MENU_UI_BOTTOM, "scroll_view");
					// Enables the bottom menu buttons, which OpenFriendDetail and
					// OpenTeamCharaDetail disable when they create the window.
					EnableButton(MENU_UI_BOTTOM);
					Task.DisableBackKey(BACK_KEY_GROUP);
					Hide(MENU_UI_TOP, "button_formation_1", null);
					Hide(MENU_UI_TOP, "button_formation_2", null);
					Hide(MENU_UI_TOP, "button_formation_3", null);
					Hide(MENU_UI_TOP, "button_formation_4", null);
					Hide(MENU_UI_TOP, "button_formation_5", null);
					SetSprite("title_per_friends", 0, "title", null, true);
					Hide(MENU_BUTTON_NEXT);
					f_effectMenuSprite.Hide();
					Hide(MENU_UI_CENTER);
					Hide(MENU_UI_BOTTOM);
					Hide(MENU_BUTTON_BACK);
					Hide(MENU_BUTTON_HOME);
					for (int menuCharacterIndex = 0; menuCharacterIndex < MENU_NUM + 1; menuCharacterIndex++)
					{
						f_menuCharacters[menuCharacterIndex].Hide();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// イベント終了後
		/// </summary>
		/// <param name="taskName"></param>
		protected override void OnEventEnded(string taskName)
		{
			switch (taskName)
			{
				case "FriendCharacterDetail":
					// Reverses OnEventBegin and clears the long-press state so the next press
					// counts from zero.
					SetColor(DEFAULT_BG_COLOR, 2, "b1");
					f_detailOpen = false;
					f_detailOpenCounter = 0;
					Show(MENU_UI_TOP, "button_formation_1", null);
					Show(MENU_UI_TOP, "button_formation_2", null);
					Show(MENU_UI_TOP, "button_formation_3", null);
					Show(MENU_UI_TOP, "button_formation_4", null);
					Show(MENU_UI_TOP, "button_formation_5", null);
					SetSprite("title_per_formation", 0, "title", null, true);
					Show(MENU_BUTTON_NEXT);
					f_effectMenuSprite.Show();
					Show(MENU_UI_CENTER);
					Show(MENU_UI_BOTTOM);
					Show(MENU_BUTTON_BACK);
					Show(MENU_BUTTON_HOME);
					// Shows again only the occupied team slots (ID not -1), plus the helper slot
					// when a helper is chosen.
					for (int menuCharacterTeamIndex = 0; menuCharacterTeamIndex < Define.OPERATIONAL_TEAM_MEMBER_NUM; menuCharacterTeamIndex++)
					{
						if (f_teamMemberIDs[f_selectTeamIndex, menuCharacterTeamIndex] != -1)
						{
							f_menuCharacters[menuCharacterTeamIndex].Show();
						}
					}
					if (f_selectedFriendNumber != -1)
					{
						f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].Show();
					}
					// Outside the tutorial, input comes back here. In the tutorial it stays off,
					// and the guide below enables just the button that is needed.
					if (f_tutorialFlag == false)
					{
						EnableScroll(MENU_UI_BOTTOM, "scroll_view");
						EnableButton(-1);
						Task.EnableBackKey(BACK_KEY_GROUP);
					}
					// Exit code 1 from the detail window sends the player home through
					// EndProcessing(2); code 0 just returns to this screen.
					switch (f_friendCharacterDetail.GetExitCode())
					{
						case 0:
							break;

						case 1:
							DisableButton(-1);
							Task.DisableBackKey(BACK_KEY_GROUP);
							EndProcessing(2);
							break;
					}
					// Cleared so that the next detail window is created fresh.
					f_friendCharacterDetail = null;

					// チュートリアルメッセージを出す
					if (f_tutorialFlag == true)
					{
						DisableButton(-1);
						// Tutorial guide. If no helper is chosen yet, it shows a swipe from the
						// card grid to guide point "1a", starting at the grid's x and the negated
						// y of the scroll view; otherwise a finger points at the next button.
						if (f_selectedFriendNumber == -1 && f_editEnable == true)
						{
							Vector3 friendspos;
							friendspos.x = GetPosition(MENU_UI_BOTTOM, "grid").x;
							friendspos.y = GetPosition(MENU_UI_BOTTOM, "scroll_view").y * -1;
							friendspos.z = 0;
							Vector3 next = f_effectMenuSprite.GetPosition("1a");
							Work.tutorial.OpenSwipe(friendspos, next, 1088);
						}
						else
						{
							EnableButton(MENU_BUTTON_NEXT);
							Vector3 next;
							next.x = GetPosition(MENU_BUTTON_NEXT, MenuNames[4]).x;
							next.y = GetPositionTransform(MENU_BUTTON_NEXT, "button").y;
							next.z = 0;
							Work.tutorial.OpenFingerLow(next, 1088);
						}
					}
					break;
				case "YesNoDialog":
					// Yes/no dialog opened by OpenErrorDialog when no helper is chosen: code 0
					// proceeds without a helper, and codes 1 and 2 return to editing.
					switch (f_yesNoDialog.GetExitCode())
					{
						case 0:
							GameObject decidedObj = f_yesNoDialog.GetDecidedObject();
							if (decidedObj != null)
							{
								// The wipe starts from the dialog's chosen button when there is
								// one.
								Work.wipe.WipeOut(decidedObj);
							}
							EndProcessing(1);
							break;
						case 1:
						case 2:
							f_editEnable = true;
							EnableButton(-1);
							Task.EnableBackKey(BACK_KEY_GROUP);
							EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
							break;
					}
					break;
				case "OKDialog":
					// OK dialogs block editing. Closing one restores input and sets f_okDialog to
					// null so Edit may open another.
					f_editEnable = true;
					EnableButton(-1);
					Task.EnableBackKey(BACK_KEY_GROUP);
					EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
					f_okDialog = null;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// コネクトイベント
		/// </summary>
		/// <param name="apiType">コネクト種別</param>
		/// <param name="apiBase">コネクト情報</param>
		protected override void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase)
		{
			DebugPrint("OnConnectEventEnded:" + apiType);

			switch (apiType)
			{
				// Stores the response in Work.helperList, so a later visit to this screen reuses
				// it instead of requesting again.
				case Network.ApiType.HelperList:
					Evlelia.Api.HelperList helperList = (Evlelia.Api.HelperList)apiBase;

					f_helpList = helperList.response.friends;
					Work.helperList = f_helpList;

					SetFriendInfoInList();
					SetTeamInfoInArray();
					Init();

					SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1) + "_on", 0, "1",
						"button_formation_" + (f_selectTeamIndex + 1), true);

					SetTeamMember(f_selectTeamIndex);

					Work.home.OpenFooter(new MenuSprite[] { f_menuSprites[MENU_BUTTON_BACK], f_menuSprites[MENU_BUTTON_NEXT] });

					Open(0);
					Work.wipe.WipeIn(20);
					break;
			}
		}

		/// <summary>
		/// コネクトエラーイベント
		/// </summary>
		/// <param name="apiType">コネクト種別</param>
		/// <param name="apiBase">コネクト情報</param>
		protected override void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase)
		{
			switch (apiType)
			{
				case Network.ApiType.HelperList:
					Evlelia.Api.HelperList helperList = (Evlelia.Api.HelperList)apiBase;
					Network.ErrorCode errorCode = Network.GetErrorCode(helperList);

					// Only the listed error codes leave the screen; other codes are not handled
					// here.
					switch (errorCode)
					{
						// サーバーが一時的に利用できないというエラー系は想定なし
						case Network.ErrorCode.SystemError:
						case Network.ErrorCode.ParamInvalid:
						case Network.ErrorCode.UrlNotExists:
						case Network.ErrorCode.EncodeInvalidFormat:
						case Network.ErrorCode.ParamSizeOver:
						case Network.ErrorCode.Authentication:
							// Resets progress to Auto and exits straight to stage select (code 0),
							// without going through EndProcessing.
							resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
							f_editEnable = false;
							f_exitCode = 0;
							Exit(f_exitCode);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// チュートリアルページ終了時に呼ばれる関数
		/// </summary>
		/// <param name="tutorialID"></param>
		/// <param name="phaseNo"></param>
		protected override void OnTutorialPageEnded(int tutorialID, int phaseNo)
		{
			switch (tutorialID)
			{
				// Tutorial 1: when its page closes, a finger guide points at the next button and
				// only that button is enabled.
				case 1:
					Vector3 next;
					Vector3 temp;
					// The guide point combines the next button sprite's x with the y of its
					// "button" transform.
					next.x = GetPosition(MENU_BUTTON_NEXT, MenuNames[4]).x;
					temp = GetPositionTransform(MENU_BUTTON_NEXT, "button");
					next.y = temp.y;
					next.z = 0;
					Work.tutorial.OpenFingerLow(next, 1088);
					EnableButton(MENU_BUTTON_NEXT, MenuNames[4]);
					break;
				case 31:
					switch (phaseNo)
					{
						// Tutorial 31, phase 0: turns editing on so Edit can handle the drag,
						// enables only the first card slot at index MENU_NUM, and shows the swipe
						// guide.
						case 0:
							// 編集可能フラグを有効に
							f_editEnable = true;

							EnableButton(MENU_NUM);
							Vector3 friendspos;
							Vector3 move = f_effectMenuSprite.GetPosition("1a");
							friendspos.x = GetPosition(MENU_UI_BOTTOM, "grid").x;
							friendspos.y = GetPosition(MENU_UI_BOTTOM, "scroll_view").y * -1;
							friendspos.z = 0;
							Work.tutorial.OpenSwipe(friendspos, move, 1088);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// フレンドカードボタン選択中処理(全画面中起動するけど機能は下部フレンド側だけです)
		/// </summary>
		/// <param name="buttonName"></param>
		/// <param name="spriteIndex"></param>
		protected override void OnButtonSelecting(string buttonName, int spriteIndex)
		{
			// Long press on a card. Each call while a card is held adds one to
			// f_detailOpenCounter, and after more than OPEN_DETAIL_CARD_TOUCH_COUNT calls the
			// detail window opens. Movement clears f_selectEnable and stops the count. Sprite
			// indexes at or above MENU_NUM are cards.
			if (f_detailOpen == false && f_selectEnable == true && f_tutorialFlag == false)
			{
				if (spriteIndex >= MENU_NUM)
				{
					f_detailOpenCounter++;
					if (f_detailOpenCounter > OPEN_DETAIL_CARD_TOUCH_COUNT)
					{
						sound.effect.PlayOneShot(Constant.SE_DECISION1);
						// f_firstTouch makes the decide event that ends this same press skip
						// reloading the detail.
						f_firstTouch = true;
						f_detailOpen = true;
						// Card names are "button_friend_" plus the list position, so
						// "button_friend_4" gives 4.
						f_selectingFriendNumber = int.Parse(buttonName.Replace(GetFriendName(-1), string.Empty));

						OpenFriendDetail();
					}
				}
			}
		}
		/// <summary>
		/// フレンドカードボタンキャンセル時処理(全画面中起動するけど機能は下部フレンド側だけです)
		/// </summary>
		/// <param name="buttonName"></param>
		/// <param name="spriteIndex"></param>
		protected override void OnButtonCanceled(string buttonName, int spriteIndex)
		{
			// Resets the long-press counter only while no detail window is open; the assignment to
			// f_detailOpen leaves its value unchanged.
			if (f_detailOpen == false)
			{
				f_detailOpen = false;
				f_detailOpenCounter = 0;
			}
		}
		/// <summary>
		/// フレンドカードボタン決定時処理(全画面中起動するけど機能は下部フレンド側だけです)
		/// </summary>
		/// <param name="buttonName"></param>
		/// <param name="spriteIndex"></param>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Remembered so that EndProcessing can start the wipe from the pressed button's
			// "button" part.
			f_decidedButtonName = buttonName;
			f_decidedButtonIndex = spriteIndex;
			switch (spriteIndex)
			{
				// 戻る
				case MENU_BUTTON_BACK:
					DisableButton(-1);
					Task.DisableBackKey(BACK_KEY_GROUP);
					EndProcessing(0);
					break;
				// ホーム
				case MENU_BUTTON_HOME:
					DisableButton(-1);
					Task.DisableBackKey(BACK_KEY_GROUP);
					EndProcessing(2);
					break;
				// 決定
				case MENU_BUTTON_NEXT:
					// チュートリアル中はリミットステージ確認なしで進める
					if (f_tutorialFlag)
					{
						// In the tutorial the guides close and the screen proceeds without any
						// error check.
						Work.tutorial.CloseSwipe();
						Work.tutorial.CloseFingerLow();
					}

					if (f_tutorialFlag == false)
					{
						// CheckError reports the first problem it finds; any problem opens a
						// dialog instead of proceeding.
						if (CheckError() == true)
						{
							OpenErrorDialog();
						}
						else
						{
							EndProcessing(1);
						}
					}
					else
					{
						EndProcessing(1);
					}
					break;
				// Formation buttons 1 to 5 switch the displayed team. The old team's button gets
				// its plain sprite, f_selectTeamIndex becomes the button number minus 1, the
				// members are redrawn, and the new button gets its "_on" sprite.
				case MENU_UI_TOP:
					switch (buttonName)
					{
						case "button_formation_1":
							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1), 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							f_selectTeamIndex = 0;

							SetTeamMember(f_selectTeamIndex);

							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1) + "_on", 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							break;
						case "button_formation_2":
							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1), 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							f_selectTeamIndex = 1;

							SetTeamMember(f_selectTeamIndex);

							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1) + "_on", 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							break;
						case "button_formation_3":
							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1), 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							f_selectTeamIndex = 2;

							SetTeamMember(f_selectTeamIndex);

							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1) + "_on", 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							break;
						case "button_formation_4":
							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1), 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							f_selectTeamIndex = 3;

							SetTeamMember(f_selectTeamIndex);

							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1) + "_on", 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							break;
						case "button_formation_5":
							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1), 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							f_selectTeamIndex = 4;

							SetTeamMember(f_selectTeamIndex);

							SetSprite("btn_formation_set_" + (f_selectTeamIndex + 1) + "_on", 0, "1",
								"button_formation_" + (f_selectTeamIndex + 1), true);
							break;
					}
					break;
				default:
					// Any other sprite whose button name contains the card prefix is a helper
					// card. Its number is the position in f_friendInfoList, and the card sprite is
					// addressed as that position plus OPERATIONAL_TEAM_MEMBER_NUM, which must be
					// the same sprite Init placed at MENU_NUM plus the position.
					if (f_selectEnable == true && buttonName.IndexOf(GetFriendName(-1)) > -1)
					{
						f_detailOpenCounter = 0;
						int selectNumber = int.Parse(buttonName.Replace(GetFriendName(-1), string.Empty));
						int addSelectNumber = selectNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM;
						FriendInfo friendInfo = f_friendInfoList[selectNumber];
						// With no detail window open, a tap toggles the helper. The previously
						// chosen card is restored first; tapping a different card then selects it,
						// and tapping the chosen card again clears the selection.
						if (f_detailOpen == false)
						{
							if (f_selectedFriendNumber != -1)
							{
								SetAlpha(1f, f_selectedFriendNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM, "textures_chara");
								Hide(f_selectedFriendNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM, "check");
							}

							if (f_selectedFriendNumber != selectNumber)
							{
								sound.effect.PlayOneShot(Constant.SE_SET);
								Work.voice.menu.Play(Voice.Menu.SupportSelect);
								f_selectedFriendNumber = selectNumber;

								SetAlpha(SELECT_FRIEDN_ALPHA, addSelectNumber, "textures_chara");
								Show(addSelectNumber, "check");

								Show(MENU_UI_CENTER, "shadow_7");

								// The "attack_7" mark appears only when the helper's character has
								// the first current event ID.
								if (Work.eventIDs.Length > 0)
								{
									CharacterInfo charaInfo = Data.GetCharacterInfo(friendInfo.ID);
									if (charaInfo != null && charaInfo.eventID == Work.eventIDs[0])
									{
										Show(MENU_UI_CENTER, "attack_7");
									}
									else
									{
										Hide(MENU_UI_CENTER, "attack_7");
									}
								}

								// The helper slot character is shown with the new character ID;
								// SetTeamMember or Init has already set its position.
								f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].Show();

								f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].SetCharacterID(friendInfo.ID);
							}
							else
							{
								sound.effect.PlayOneShot(Constant.SE_DECISION1);
								Hide(MENU_UI_CENTER, "shadow_7");
								Hide(MENU_UI_CENTER, "attack_7");
								f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].Hide();
								f_selectedFriendNumber = -1;
							}
						}
						else
						{
							// With a detail window open, tapping a card switches the detail to
							// that helper, except on the release that opened the window.
							f_selectingFriendNumber = selectNumber;
							if (f_firstTouch == false)
							{
								sound.effect.PlayOneShot(Constant.SE_DECISION1);
								f_friendCharacterDetail.SetHelpInfo(f_helpList[f_friendInfoList[f_selectingFriendNumber].friendIndex]);
							}
							f_firstTouch = false;
						}

						// Tutorial: once a helper is picked, the next button is enabled with a
						// finger guide on it and the first card slot is disabled.
						if (f_tutorialFlag == true)
						{
							EnableButton(MENU_BUTTON_NEXT);
							Work.tutorial.CloseSwipe();
							Vector3 next;
							next.x = GetPosition(MENU_BUTTON_NEXT, MenuNames[4]).x;
							next.y = GetPositionTransform(MENU_BUTTON_NEXT, "button").y;
							next.z = 0;
							Work.tutorial.OpenFingerLow(next, 1088);
							DisableButton(MENU_NUM);
						}
					}
					break;
			}
		}

		/// <summary>
		/// 戻るキー処理
		/// </summary>
		protected override void OnBackKey()
		{
			// 選択ボタン情報の初期化
			f_decidedButtonName = null;
			// Clearing the decided button makes EndProcessing pass null to WipeOut instead of a
			// button object.
			f_decidedButtonIndex = -1;
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			DisableButton(-1);
			EndProcessing(0);
		}
		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Init()
		{
			// Builds the sprite list: the six menu prefabs first, then one card prefab per helper.
			// With 3 helpers the array has 9 entries and the cards sit at 6, 7 and 8.
			string[] buttonNames = new string[MENU_NUM + f_numFriends];
			for (int menuIndex = 0; menuIndex < MENU_NUM; menuIndex++)
			{
				buttonNames[menuIndex] = MenuNames[menuIndex];
			}
			for (int friendNumIndex = 0; friendNumIndex < f_numFriends; friendNumIndex++)
			{
				buttonNames[MENU_NUM + friendNumIndex] = FRIEND_CARD_NAME;
			}

			// ヘルパーガイドの作成
			f_effectMenuSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
			// The helper guide is a separate sprite and is not part of the indexed list.
			f_effectMenuSprite.SetData(EFFECT_GUIDE_HELPER);

			SetData(buttonNames, 0, true, true, true);
			SetCorrectionMode(CorrectionMode.Bottom, MENU_UI_BOTTOM);
			SetCorrectionMode(CorrectionMode.Top, MENU_UI_TOP);
			SetCorrectionMode(CorrectionMode.Top, MENU_BUTTON_HOME);
			
			// 深度制御
			SetDepth(0 , MENU_UI_BOTTOM);
			// The top menu, its formation buttons and the home button get depths 256 and 257,
			// above the bottom menu at 0.
			SetDepth(256 , MENU_UI_TOP);
			SetDepth(257 , MENU_UI_TOP, "button_formation_1");
			SetDepth(257 , MENU_UI_TOP, "button_formation_2");
			SetDepth(257 , MENU_UI_TOP, "button_formation_3");
			SetDepth(257 , MENU_UI_TOP, "button_formation_4");
			SetDepth(257 , MENU_UI_TOP, "button_formation_5");
			SetDepth(257 , MENU_BUTTON_HOME);

			for (int friendIndex = 0; friendIndex < f_numFriends; friendIndex++)
			{
				// 決定ボタンのサウンドを空にする(下地ボタンが呼ばれるので不要)
				int depthSpriteIndex = friendIndex + MENU_NUM;
				// For each card, the decide sound is emptied. The card is renamed "button_friend_"
				// plus its position, which is how every handler later recovers the position. It is
				// then parented to the bottom grid and placed along x in GRID_HEIGHT_SIZE steps,
				// so card 3 sits at x = 450 and keeps its own y and z.
				SetButtonSound(FRIEND_CARD_NAME, MenuSprite.ButtonStatus.Decided, string.Empty, depthSpriteIndex);
				
				// 名称変更
				SetName(GetFriendName(friendIndex), depthSpriteIndex, FRIEND_CARD_NAME);

				// 親の設定
				SetParent(GetGameObject(MENU_UI_BOTTOM, "grid"), depthSpriteIndex);
				// 位置の設定
				SetPosition(GRID_HEIGHT_SIZE * friendIndex,
					GetPosition(depthSpriteIndex).y,
					GetPosition(depthSpriteIndex).z, depthSpriteIndex);

				SetDepth(4, depthSpriteIndex);
				SetDepth(5, depthSpriteIndex, "transform");

				// Card parts stay hidden until SetFriendInfoInCard fills in the text and
				// LoadCharacterTexture sets the icon.
				Hide(depthSpriteIndex, "check");
				Hide(depthSpriteIndex, "textures_chara");
				Hide(depthSpriteIndex, "panel");
				Hide(depthSpriteIndex, "mark_friends");
				Hide(depthSpriteIndex, "text_level");
				SetText(string.Empty, depthSpriteIndex, "text_name");

				// カード上のSEを削除
				SetButtonSound(GetFriendName(friendIndex), MenuSprite.ButtonStatus.Decided, string.Empty, depthSpriteIndex);

				Hide(depthSpriteIndex, "attack");

				if (f_friendInfoList[friendIndex].upgradeID > 0)
				{
					Show(depthSpriteIndex, "icon");
				}
				else
				{
					Hide(depthSpriteIndex, "icon");
				}
			}

			// 戻る処理のキャンセルSE情報
			SetButtonSound(
				MenuNames[MENU_BUTTON_BACK],
				MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);

			Hide(MENU_UI_CENTER, "attack_7");
			Hide(MENU_UI_CENTER, "attribute_7", "normal");
			Hide(MENU_UI_CENTER, "attribute_7", "event");
			// Restores a helper remembered from an earlier visit (found in SetFriendInfoInList).
			// Its card is dimmed and checked, and the helper slot character is placed at
			// "null_chara_7".
			if (f_selectedFriendNumber != -1)
			{
				FriendSelect.FriendInfo info = f_friendInfoList[f_selectedFriendNumber];

				SetAlpha(SELECT_FRIEDN_ALPHA, Define.OPERATIONAL_TEAM_MEMBER_NUM + f_selectedFriendNumber, "textures_chara");
				Show(Define.OPERATIONAL_TEAM_MEMBER_NUM + f_selectedFriendNumber, "check");

				f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].Show();

				f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].SetCharacterID(info.ID);
				Vector3 pos = GetPosition(MENU_UI_CENTER, "null_chara_7");

				f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].SetPosition(pos.x, pos.y, 0);

				Show(MENU_UI_CENTER, "shadow_7");

				// The attribute icon goes on the "event" variant when the character's event ID
				// equals the first current event ID, and on the "normal" variant otherwise.
				bool eventFlg = false;
				if (Work.eventIDs.Length > 0)
				{
					CharacterInfo charaInfo = Data.GetCharacterInfo(info.ID);
					if (charaInfo != null && charaInfo.eventID == Work.eventIDs[0])
					{
						eventFlg = true;
						Show(MENU_UI_CENTER, "attack_7");
						Show(MENU_UI_CENTER, "attribute_7", "event");
						SetSprite(AttributeIconNames[(int)info.attribute], MENU_UI_CENTER, "attribute_7", "event", true);
					}
				}

				if (eventFlg == false)
				{
					Show(MENU_UI_CENTER, "attribute_7", "normal");
					SetSprite(AttributeIconNames[(int)info.attribute], MENU_UI_CENTER, "attribute_7", "normal", true);
				}
			}
			else
			{
				Hide(MENU_UI_CENTER, "shadow_7");
			}
		}

		/// <summary>
		/// 取得したヘルパーリストからフレンド情報リストを作る
		/// </summary>
		private void SetFriendInfoInList()
		{
			// Builds f_friendInfoList in helper order and skips helpers whose character has no
			// master data. For helpers [A without data, B, C], B and C land at positions 0 and 1
			// with friendIndex 1 and 2.
			for (int friendIndex = 0; friendIndex < f_helpList.Count; friendIndex++)
			{
				Evlelia.Api.HelperList.Friend friend = f_helpList[friendIndex];
				FriendInfo friendInfo = new FriendInfo();
				friendInfo.friendIndex = friendIndex;
				friendInfo.ID = friend.mstCharaId;

				CharacterInfo tempInfo = Data.GetCharacterInfo(friendInfo.ID);
				if (tempInfo != null)
				{
					friendInfo.attribute = tempInfo.attribute;
					friendInfo.upgradeID = tempInfo.upgradeID;

					f_friendInfoList.Add(friendInfo);
				}

				// Outside the tutorial, a helper whose user code matches the one chosen last time
				// becomes the selection again, stored as its position in f_friendInfoList; in the
				// example above, a match on C gives 1.
				if (tempInfo != null && Work.selectedHelperUserCode == friend.code && f_tutorialFlag == false)
				{
					f_selectedFriendNumber = f_friendInfoList.Count - 1;
				}
			}
			// f_numFriends sets the length of every later card loop and of the sprite list in
			// Init.
			f_numFriends = f_friendInfoList.Count;
		}

		/// <summary>
		/// フレンドカードの情報設定 初期描画(リスト数の分だけはここで生成)
		/// </summary>
		private void SetFriendInfoInCard()
		{
			// Icon textures load over several frames in a coroutine, while the rest of each card
			// is filled in at once.
			StartCoroutine("LoadCharacterTexture");

			for (int friendIndex = 0; friendIndex < f_numFriends; friendIndex++)
			{
				int addSelectNumber = friendIndex + Define.OPERATIONAL_TEAM_MEMBER_NUM;
				FriendInfo asset = f_friendInfoList[friendIndex];
				Evlelia.Api.HelperList.Friend helperInfo = f_helpList[friendIndex];
				CharacterInfo charaInfo = Data.GetCharacterInfo(asset.ID);

				string characterName = helperInfo.name;
				// Names of 7 or more characters keep their first 5 and gain "..", so "ABCDEFGH"
				// becomes "ABCDE..", while a 6-character name is left as it is.
				if (characterName.Length >= 7)
				{
					characterName = characterName.Remove(5, characterName.Length - 5);
					characterName += "..";
				}
				// Any isFriend value other than 0 shows the friend mark.
				if (helperInfo.isFriend != 0)
				{
					Show(addSelectNumber, "mark_friends");
				}
				SetText(characterName, addSelectNumber, "text_name");

				Show(addSelectNumber, "panel");

				if (charaInfo != null)
				{
					// Rarity sprites are numbered from 1, so rarity value 2 gives "icon_rare_3".
					string spriteName = "icon_rare_" + (((int)charaInfo.rarity) + 1);
					SetSprite(spriteName, addSelectNumber, "rare", null, true);
					SetSprite(GetAttributeSpriteName(charaInfo.attribute), addSelectNumber, "attribute", null, true);

					SetSprite(GetRarityCardBaseSpriteName(charaInfo.rarity), addSelectNumber, "base", null, true);
					SetSprite(Data.GetWeaponInfo(charaInfo.weaponType).cardIconSpriteName,
						addSelectNumber, "weapon", null , true);

					// The level comes from the helper's exp and rarity, and the cap from its
					// levelcap entry for that rarity; both fill the "level" and "levelCap"
					// placeholders in the level text.
					int friendLevel = Data.GetCharacterLevel(helperInfo.exp, (int)charaInfo.rarity);
					int friendCap = Data.GetCharacterLevelupCapInfo(helperInfo.levelcap).maxlevels[(int)charaInfo.rarity];
					string buf = Data.GetSystemText(SYSTEM_TEXT_ID_LEVEL.ToString());
					buf = Data.ReplaceString(buf, "level", friendLevel.ToString());
					buf = Data.ReplaceString(buf, "levelCap", friendCap.ToString());
					SetText(buf.ToString(), addSelectNumber, "text_level");

					Show(addSelectNumber, "text_level");
				}

				// These card parts are raised two steps above the card's own depth.
				SetDepth(GetDepth(addSelectNumber) + 2, addSelectNumber, "check");
				SetDepth(GetDepth(addSelectNumber) + 2, addSelectNumber, "panel");
				SetDepth(GetDepth(addSelectNumber) + 2, addSelectNumber, "level");
				SetDepth(GetDepth(addSelectNumber) + 2, addSelectNumber, "level_max");
				SetDepth(GetDepth(addSelectNumber) + 2, addSelectNumber, "mask");

				// The card's "attack" mark follows the same first-event-ID rule as the helper
				// slot.
				if (Work.eventIDs.Length > 0 && charaInfo != null && charaInfo.eventID == Work.eventIDs[0])
				{
					Show(addSelectNumber, "attack");
				}
				else
				{
					Hide(addSelectNumber, "attack");
				}
			}
		}
		/// <summary>
		/// チーム情報から選択チームのチーム情報を取得
		/// </summary>
		private void SetTeamInfoInArray()
		{
			// Reads every team from save data, with teams numbered from 1. A missing team is
			// created with all slots 0, added to save data, and marked here as empty with no
			// leader.
			for (int teamNumIndex = 0; teamNumIndex < Define.TEAM_NUM; teamNumIndex++)
			{
				ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(teamNumIndex + 1);
				if (teamStatus == null)
				{
					ServerSaveData.TeamStatus newStatus = new ServerSaveData.TeamStatus();
					newStatus.teamNo = teamNumIndex + 1;
					for (int memberindex = 0; memberindex < Define.OPERATIONAL_TEAM_MEMBER_NUM; memberindex++)
					{
						f_teamMemberIDs[teamNumIndex, memberindex] = -1;
						newStatus.characterIDs[memberindex] = 0;
					}
					Work.serverSaveData.AddTeamStatus(newStatus);
					f_leaderIndexes[teamNumIndex] = -1;
				}
				else
				{
					for (int memberindex = 0; memberindex < Define.OPERATIONAL_TEAM_MEMBER_NUM; memberindex++)
					{
						// Slot values 0 and -1 mean empty. Other values are converted to master
						// IDs, and a slot whose master data is missing is also treated as empty,
						// so -1 is the only empty marker in f_teamMemberIDs.
						if (teamStatus.characterIDs[memberindex] == -1 || teamStatus.characterIDs[memberindex] == 0)
						{
							f_teamMemberIDs[teamNumIndex, memberindex] = -1;
						}
						else
						{
							CharacterInfo temp = Data.GetCharacterInfo(
								Work.serverSaveData.GetCharaMasterID(teamStatus.characterIDs[memberindex]));

							if (temp == null)
							{
								f_teamMemberIDs[teamNumIndex, memberindex] = -1;
							}
							else
							{
								f_teamMemberIDs[teamNumIndex, memberindex] =
									Work.serverSaveData.GetCharaMasterID(teamStatus.characterIDs[memberindex]);
							}
						}
						// The leader is matched against the raw slot value, before it is converted
						// to a master ID.
						if (teamStatus.characterIDs[memberindex] == teamStatus.leader)
						{
							f_leaderIndexes[teamNumIndex] = memberindex;
						}
					}
				}
			}
			// f_saveTeamIndex is a 1-based team number, so team 3 selects index 2.
			f_selectTeamIndex = f_saveTeamIndex - 1;
		}

		/// <summary>
		/// 選択チームのメンバー表示
		/// </summary>
		/// <param name="editIndex"></param>
		private void SetTeamMember(int editIndex)
		{
			// Clears the shadow, event mark, attribute icons and leader mark of every slot before
			// drawing the selected team.
			for (int n = 0; n < Define.OPERATIONAL_TEAM_MEMBER_NUM; n++)
			{
				Hide(MENU_UI_CENTER, "shadow_" + (n + 1));
				Hide(MENU_UI_CENTER, "attack_" + (n + 1));
				Hide(MENU_UI_CENTER, "attribute_" + (n + 1), "normal");
				Hide(MENU_UI_CENTER, "attribute_" + (n + 1), "event");
				Hide(MENU_UI_CENTER, "helper_" + (n + 1));
			}
			Show(MENU_UI_CENTER, "normal");
			Show(MENU_UI_CENTER, "event");

			// Unloads the team slot textures, except one shared with the visible helper character,
			// which would otherwise lose its texture.
			for (int memberindex =0; memberindex < Define.OPERATIONAL_TEAM_MEMBER_NUM; memberindex++)
			{
				// 表示中の助っ人キャラクターと同じテクスチャはアンロードしない
				if (f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].IsShown() == false ||
					(f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].IsShown() == true &&
					f_menuCharacters[memberindex].GetTextureName() !=
					f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].GetTextureName())
				    )
				{
					f_menuCharacters[memberindex].UnloadTexture();
				}
			}

			for (int editMemberIndex = 0; editMemberIndex < Define.OPERATIONAL_TEAM_MEMBER_NUM; editMemberIndex++)
			{
				if (f_teamMemberIDs[editIndex, editMemberIndex] != -1)
				{
					Show(MENU_UI_CENTER, "shadow_" + (editMemberIndex + 1));

					// The position is reset before the character ID changes, then moved to the
					// slot's "null_chara_" anchor at z -10.
					f_menuCharacters[editMemberIndex].SetPosition(0, 0, 0);

					Vector3 charapos = GetPosition(MENU_UI_CENTER, "null_chara_" + (editMemberIndex + 1));
					f_menuCharacters[editMemberIndex].Show();
					f_menuCharacters[editMemberIndex].SetCharacterID(
						f_teamMemberIDs[editIndex, editMemberIndex]);
					f_menuCharacters[editMemberIndex].SetPosition(
						charapos.x, charapos.y, -10f);

					CharacterInfo Info = Data.GetCharacterInfo(f_teamMemberIDs[editIndex, editMemberIndex]);

					bool eventFlg = false;
					// Same event rule as the helper slot. Info is expected to be non-null because
					// SetTeamInfoInArray keeps only IDs that have master data.
					if (Work.eventIDs.Length > 0 && Info.eventID == Work.eventIDs[0])
					{
						eventFlg = true;
						Show(MENU_UI_CENTER, "attack_" + (editMemberIndex + 1));
						Show(MENU_UI_CENTER, "attribute_" + (editMemberIndex + 1), "event");
						SetSprite(AttributeIconNames[(int)Info.attribute], MENU_UI_CENTER,
							"attribute_" + (editMemberIndex + 1), "event", true);
					}

					if (eventFlg == false)
					{
						Show(MENU_UI_CENTER, "attribute_" + (editMemberIndex + 1), "normal");
						SetSprite(AttributeIconNames[(int)Info.attribute], MENU_UI_CENTER,
							"attribute_" + (editMemberIndex + 1), "normal", true);
					}

					// The team's leader slot shows its "helper_" mark.
					if (f_leaderIndexes[editIndex] == editMemberIndex)
					{
						Show(MENU_UI_CENTER, "helper_" + (editMemberIndex + 1));
					}
				}
				else
				{
					f_menuCharacters[editMemberIndex].Hide();
				}
			}

			// Anchors the helper character at "null_chara_7" whether or not it is shown.
			Vector3 next = GetPosition(MENU_UI_CENTER, "null_chara_" + 7);
			f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].SetPosition(next.x, next.y, 0);
		}
		/// <summary>
		/// ヘルパーカードのテクスチャロード
		/// </summary>
		/// <returns></returns>
		private IEnumerator LoadCharacterTexture()
		{
			// Loads one icon at a time and yields each frame until the texture exists. It then
			// shows the icon on the card at position + OPERATIONAL_TEAM_MEMBER_NUM and hides the
			// card's "transform" part.
			for (int spriteIndex = 0; spriteIndex < f_numFriends; spriteIndex++)
			{
				FriendInfo sortInfo = f_friendInfoList[spriteIndex];
				CharacterInfo info = Data.GetCharacterInfo(sortInfo.ID);
				string textureName = "Textures/" + info.iconFilePath;

				resourceLoader.LoadRsTexture(textureName, this);
				while (!resource.ExistsRsTexture(textureName))
				{
					yield return null;
				}
				int index = Define.OPERATIONAL_TEAM_MEMBER_NUM + spriteIndex;
				SetTexture(textureName, index, "textures_chara");
				SetDepth(1, index, "textures_chara");
				Show(index, "textures_chara");
				Hide(index, "transform");
			}
		}

		/// <summary>
		/// 画面座標の下にあるオブジェクトを取得
		/// </summary>
		/// <param name="screenPoint"></param>
		/// <returns></returns>
		private GameObject GetCharaUnderScreenPoint(Vector2 screenPoint)
		{
			// Casts a ray from the first camera through the screen point and returns the object of
			// the first collider hit within the layer mask, or null if nothing is hit.
			UnityEngine.Camera uiCamera = Work.cameras[0].GetCameraOfUnityEngine();

			//カメラの位置からタッチしている位置にレイを飛ばす
			Ray ray = uiCamera.ScreenPointToRay(screenPoint);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, 32768))
			{
				GameObject choiceCharaObj = hit.collider.gameObject;
				return choiceCharaObj;
			}
			return null;
		}

		/// <summary>
		/// 終了させる
		/// </summary>
		/// <param name="exitCode">終了番号</param>
		private void EndProcessing(int exitCode)
		{
			// Stops Edit first so that no touch acts during the exit.
			f_editEnable = false;
			// Only proceeding (code 1) stores the team, as a 1-based number, and the helper for
			// the next screen.
			if (exitCode == 1)
			{
				Work.selectedTeamNo = f_selectTeamIndex + 1;
				SaveSelectHelper();
			}
			f_exitCode = exitCode;
			// 戻るキー無効
			Task.DisableBackKey(BACK_KEY_GROUP);

			// ボタン無効
			DisableButton(-1);

			// スクロール無効
			DisableScroll(MENU_UI_BOTTOM, "scroll_view");

			GameObject buttonObj = null;
			// The wipe starts from the pressed button's part when one was recorded; after the back
			// key it gets null.
			if (f_decidedButtonIndex > -1)
			{
				buttonObj = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
			}
			Work.wipe.WipeOut(buttonObj);
			// Close(0) leads to OnLastClosed, which exits with the stored code.
			Close(0);
		}

		/// <summary>
		/// エラー判定処理
		/// </summary>
		/// <returns></returns>
		private bool CheckError()
		{
			// The checks run in a fixed order and stop at the first failure: an empty team, then a
			// stage limit, then no helper. A team that is empty and also has no helper reports
			// only ERROR_TEAM_MEMBER_NONE.
			f_errorType = ERROR_NONE;

			// パーティメンバー判定
			bool teamMemberCheck = false;
			for (int memberIndex = 0; memberIndex < Define.OPERATIONAL_TEAM_MEMBER_NUM; memberIndex++)
			{
				if (f_teamMemberIDs[f_selectTeamIndex, memberIndex] != -1)
				{
					teamMemberCheck = true;
					break;
				}
			}
			if (teamMemberCheck == false)
			{
				f_errorType = ERROR_TEAM_MEMBER_NONE;
			}

			// 使用不可能キャラクターの有無判定
			if (f_errorType == ERROR_NONE)
			{
				Define.LimitStageType limitType = GetErrorLimitStageType();
				if (limitType != Define.LimitStageType.None)
				{
					f_errorType = ERROR_RESTRICT_CHARACTER;
					// The limit type is kept so OpenErrorDialog can pick the message.
					f_errorLimitStageType = limitType;
				}
			}

			// ヘルパー指定
			if (f_errorType == ERROR_NONE)
			{
				if (f_selectedFriendNumber == -1)
				{
					f_errorType = ERROR_FRIEND_NO_SELECT;
				}
			}
			return f_errorType != ERROR_NONE;
		}

		/// <summary>
		/// エラーダイアログの開始
		/// </summary>
		private void OpenErrorDialog()
		{

			// Input stays off until the dialog ends and OnEventEnded restores it.
			f_editEnable = false;
			DisableButton(-1);
			Task.DisableBackKey(BACK_KEY_GROUP);
			DisableScroll(MENU_UI_BOTTOM, "scroll_view");

			switch (f_errorType)
			{
				case ERROR_TEAM_MEMBER_NONE:
					f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
					string systemTextStr0 = Data.GetSystemText(SYSTEM_TEXT_ID_TEAM_MEMBER_NONE.ToString());

					f_okDialog.InitParam(systemTextStr0, null, 1024);
					break;
				// A missing helper gets a yes/no dialog so the player can still proceed without
				// one; the other errors only inform.
				case ERROR_FRIEND_NO_SELECT:
					f_yesNoDialog = (YesNoDialog)CreateEvent(typeof(YesNoDialog));
					string systemTextStr1 = Data.GetSystemText(SYSTEM_TEXT_ID_FRIEND_NO_SELECT.ToString());

					f_yesNoDialog.InitParam(systemTextStr1, null, 1024);
					break;
				case ERROR_RESTRICT_CHARACTER:
					// The message index is the limit type's value minus 1, so a type of value 1
					// uses the first entry of LimitStageErrorSystemTextIDs. None never reaches
					// this lookup because CheckError stores only other types.
					f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
					f_okDialog.InitParam(
						Data.GetSystemText(
							LimitStageErrorSystemTextIDs[(int)f_errorLimitStageType - 1]), null, 1024);
					break;
			}
		}

		/// <summary>
		/// ヘルパーリストの通信開始
		/// </summary>
		private void ConnectFriendList()
		{
			// Area and stage IDs go into the request only when the stage currently counts as a
			// limit stage; otherwise the request keeps its default values.
			Evlelia.Api.HelperList helperListApi = new Evlelia.Api.HelperList();
			StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
			if (stageInfo != null)
			{
				if (IsLimitStage(Data.GetStageLimitInfo(stageInfo.limitID), stageInfo.limitEffectiveRange))
				{
					helperListApi.request.areaId = Work.decidedAreaID;
					helperListApi.request.stageId = Work.playStageID;
				}
			}

			ConnectEvent(helperListApi);
		}

		/// <summary>
		/// 詳細ウィンドウを開く
		/// </summary>
		private void OpenFriendDetail()
		{
			// The detail shows the helper at f_selectingFriendNumber, with its depth taken from
			// the home button sprite.
			f_friendCharacterDetail = (FriendCharacterDetail)CreateEvent(typeof(FriendCharacterDetail));
			f_friendCharacterDetail.InitParam(f_helpList[f_friendInfoList[f_selectingFriendNumber].friendIndex], GetDepth(MENU_BUTTON_HOME));
			DisableScroll(MENU_UI_BOTTOM, "scroll_view");
			DisableButton(MENU_UI_BOTTOM);
			Task.DisableBackKey(BACK_KEY_GROUP);
		}

		/// <summary>
		/// 詳細ウィンドウを開く
		/// </summary>
		private void OpenTeamCharaDetail(int charaID)
		{
			// Same as OpenFriendDetail, but for a team member passed by character master ID.
			f_friendCharacterDetail = (FriendCharacterDetail)CreateEvent(typeof(FriendCharacterDetail));
			f_friendCharacterDetail.InitParam(charaID, GetDepth(MENU_BUTTON_HOME));
			DisableScroll(MENU_UI_BOTTOM, "scroll_view");
			DisableButton(MENU_UI_BOTTOM);
			Task.DisableBackKey(BACK_KEY_GROUP);
		}

		/// <summary>
		/// 選択したヘルパー情報の保存
		/// </summary>
		private void SaveSelectHelper()
		{
			// Copies the chosen helper into Work, or zeroes every one of those fields when none is
			// chosen, so no earlier helper's values remain in them.
			if (f_selectedFriendNumber != -1)
			{
				Evlelia.Api.HelperList.Friend friend = f_helpList[f_friendInfoList[f_selectedFriendNumber].friendIndex];

				Work.selectedHelperUserCode = friend.code;
				Work.selectedHelperCharacterID = friend.mstCharaId;
				Work.selectedHelperCharacterExp = friend.exp;
				Work.selectedHelperLastLoginDt = friend.lastLoginDt;
				Work.selectedHelperName = friend.name;
				Work.selectedHelperPlayerExp = friend.playerExp;
				if (friend.isFriend == 0)
				{
					Work.selectedHelperOfFriend = false;
				}
				else
				{
					Work.selectedHelperOfFriend = true;
				}
			}
			else
			{
				Work.selectedHelperUserCode = 0;
				Work.selectedHelperCharacterID = 0;
				Work.selectedHelperCharacterExp = 0;
				Work.selectedHelperLastLoginDt = 0;
				Work.selectedHelperName = string.Empty;
				Work.selectedHelperOfFriend = false;
				Work.selectedHelperPlayerExp = 0;
			}
		}

		/// <summary>
		/// カードボタンの名前を取得
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		private string GetFriendName(int index)
		{
			// GetFriendName(-1) returns only the prefix "button_friend_", which is used for
			// matching and stripping; GetFriendName(3) returns "button_friend_3".
			string cardName = "button_friend_";
			if (index != -1)
			{
				cardName += index;
			}
			return cardName;
		}

		/// <summary>
		/// 選択画面操作メソッド
		/// </summary>
		private void Edit()
		{
			// Dispatches the first touch by its status, then runs the per-frame checks below
			// whatever the status is.
			switch (input.touchPanel.GetTouchStatus(0))
			{
				case TouchPanel.TouchStatus.Began:
					TouchStatusBegin();
					break;
				case TouchPanel.TouchStatus.Moved:
					TouchStatusMove();
					break;
				case TouchPanel.TouchStatus.None:
				case TouchPanel.TouchStatus.Ended:
				case TouchPanel.TouchStatus.Canceled:
					// End handling runs only when some touch action is active or the mini
					// character is visible.
					if ((f_teamTouchEnable == true || f_miniCharacterEnabled == true ||
						f_detailEnabled == true) || f_friendCharacter.IsShown() == true)
					{
						TouchStatusEnd();
					}
					break;
				default:
					break;
			}
			Vector2 currentPosition = input.touchPanel.GetTouchPoint(0);

			// 移動時は全てのドラッグ処理をキャンセル
			if (f_selectEnable == true &&
			    Mathf.Abs(f_touchPosition.x - currentPosition.x) > SELECT_OFFSET_POSITION)
			{
				// Horizontal drift past SELECT_OFFSET_POSITION means the list is scrolling, so
				// card presses and the long-press count are cancelled.
				f_selectEnable = false;
				f_detailOpenCounter = 0;
			}

			if (f_teamTouchEnable == true && f_tutorialFlag == false)
			{
				// A team-member long press counts frames. Drift over SELECT_OFFSET_POSITION on
				// either axis cancels it, and more than OPEN_DETAIL_CARD_TOUCH_COUNT frames opens
				// that member's detail.
				f_teamTouchCounter++;
				if (Mathf.Abs(f_teamTouchPosition.x - currentPosition.x) > SELECT_OFFSET_POSITION ||
				    Mathf.Abs(f_teamTouchPosition.y - currentPosition.y) > SELECT_OFFSET_POSITION)
				{
					f_teamTouchEnable = false;
				}
				else if (f_teamTouchCounter > OPEN_DETAIL_CARD_TOUCH_COUNT)
				{
					f_detailOpen = true;
					f_teamTouchEnable = false;

					sound.effect.PlayOneShot(Constant.SE_DECISION1);
					OpenTeamCharaDetail(f_teamMemberIDs[f_selectTeamIndex, f_teamTouchIndex]);
				}
			}

			if (f_touchType == TouchType.Card && f_detailEnabled == true)
			{
				if (Mathf.Abs(f_touchPosition.x - currentPosition.x) > OFFSET_SCROLL_POSITION_CHARA ||
				    Mathf.Abs(f_touchPosition.y - currentPosition.y) > OFFSET_SCROLL_POSITION_CHARA)
				{
					// A card touch that moves more than OFFSET_SCROLL_POSITION_CHARA on either
					// axis is no longer a tap, so releasing it will not open the detail window.
					f_detailEnabled = false;
				}
			}

			// Drag from a card into a mini character. This applies only while a card press can
			// still become a drag; stationary or absent touches change nothing.
			if (f_selectingFriendNumber != -1 && f_touchType == TouchType.Card && f_miniCharacterEnabled == true)
			{
				switch (input.touchPanel.GetTouchStatus(0))
				{
					case TouchPanel.TouchStatus.None:
					case TouchPanel.TouchStatus.Stationary:
						break;
					default:
						Vector2 currentPos = input.touchPanel.GetTouchPoint(0);
						// GetAngle measures from a point 2 units below the touch origin. The drag
						// continues only while the angle stays within 90 ±
						// MINI_CHARACTER_ANGLE_DRAG, that is 15 to 165; otherwise the drag option
						// ends.
						float angle = GetAngle(f_touchPosition.x,
							f_touchPosition.y - MINI_CHARACTER_ANGLE_DRAG_HEIGHT, currentPos.x, currentPos.y);
						if (90 - MINI_CHARACTER_ANGLE_DRAG > angle ||  90 + MINI_CHARACTER_ANGLE_DRAG < angle)
						{
							f_miniCharacterEnabled = false;
						}
						else
						{
							// Once the touch has moved MINI_CHARACTER_DRAG_HEIGHT (50) or more
							// along +y, scrolling is locked and the helper is checked against the
							// stage limits before the mini character appears.
							if (currentPos.y - f_touchPosition.y >= MINI_CHARACTER_DRAG_HEIGHT)
							{
								// ヘルパーメニューをスクロールさせない
								f_teamTouchEnable = false;
								f_miniCharacterEnabled = false;
								if (f_tutorialFlag == false )
								{
									f_menuSprites[MENU_UI_BOTTOM].RestrictWithinBounds(SCROLL_NAME, false, true, false);
								}
								DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
								// フレンド詳細を見た後にヘルパーメニューが動くのを防ぐためにミニキャラを表示させる前に
								// エラーメッセージを出す

								Define.LimitStageType limitType = GetErrorLimitStageType(true);
								// In helper mode only character, group and category conditions are
								// checked.
								if (limitType == Define.LimitStageType.None)
								{
									ShowMiniCharacter(f_friendInfoList[f_selectingFriendNumber].ID);
								}
								else
								{
									// 編集を不可能にしてエラーダイアログを出す
									f_editEnable = false;
									DisableButton(-1);
									Task.DisableBackKey(BACK_KEY_GROUP);
									DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
									// Edit runs every frame, so this null check keeps one drag
									// from opening more than one dialog.
									if (f_okDialog == null)
									{
										sound.effect.PlayOneShot(Constant.SE_DECISION1);

										f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
										f_okDialog.InitParam(
											Data.GetSystemText(
												LimitStageErrorSystemTextIDs[(int)limitType - 1]), null, 1024);
									}
								}
							}
						}
						break;
				}
			}
		}
		/// <summary>
		/// タッチ開始時処理
		/// </summary>
		private void TouchStatusBegin()
		{
			// Every touch starts by recording its point, enabling select, and clearing the pressed
			// card and touch type; the object under the point then decides what the touch can
			// become.
			Vector2 position = input.touchPanel.GetTouchPoint(0);
			GameObject charaObj = GetCharaUnderScreenPoint(position);
			f_touchPosition = position;
			f_selectEnable = true;
			f_selectingFriendNumber = -1;
			f_touchType = TouchType.None;

			if (charaObj != null)
			{
				string objName = charaObj.name;
				if (objName.IndexOf("null_chara_") > -1)
				{
					if (f_detailOpen == false)
					{
						// Anchor names carry a 1-based slot number, so "null_chara_3" gives team
						// slot 2. Numbers past the team size are the helper slot.
						int teamIndex = int.Parse(
							objName.Replace("null_chara_", string.Empty)) - 1;
						if (teamIndex < Define.OPERATIONAL_TEAM_MEMBER_NUM)
						{
							// Only occupied slots start a long press.
							if (f_teamMemberIDs[f_selectTeamIndex, teamIndex] != -1)
							{
								f_teamTouchPosition = position;
								f_teamTouchEnable = true;	
								f_teamTouchCounter = 0;
								f_teamTouchIndex = teamIndex;
							}
						}
						else
						{
							// Touching the helper slot while a helper is chosen lifts it: the slot
							// is cleared and the helper becomes a mini character to drag.
							if (f_selectedFriendNumber != -1)
							{
								f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].Hide();
								Hide(MENU_UI_CENTER, "shadow_7");
								Hide(MENU_UI_CENTER, "attack_7");
								Hide(MENU_UI_CENTER, "attribute_7", "normal");
								Hide(MENU_UI_CENTER, "attribute_7", "event");
								FriendInfo friendInfo = f_friendInfoList[f_selectedFriendNumber];
								f_selectingFriendNumber = f_selectedFriendNumber;
								ShowMiniCharacter(friendInfo.ID);
							}
						}
					}
				}
				else if (objName.IndexOf(GetFriendName(-1)) >= 0)
				{
					int touchIndex = int.Parse(objName.Replace(GetFriendName(-1), string.Empty));
					f_touchType = TouchType.Card;
					// Touching the card of the helper already chosen does not start a drag.
					f_miniCharacterEnabled = !(f_selectedFriendNumber == touchIndex);
					f_detailEnabled = true;
					f_selectingFriendNumber = touchIndex;
				}
			}
		}
		/// <summary>
		/// タッチ移動時処理
		/// </summary>
		private void TouchStatusMove()
		{
			// Keeps the dragged character under the finger, MINI_CHARACTER_OFFSET_SIZE units below
			// it.
			if (f_touchType == TouchType.Character)
			{
				Vector3 movedPosition = input.touchPanel.GetTouchPosition(0);
				f_friendCharacter.SetPosition(
					movedPosition.x,
					movedPosition.y - MINI_CHARACTER_OFFSET_SIZE);
			}
		}
		/// <summary>
		/// タッチ終了時処理
		/// </summary>
		private void TouchStatusEnd()
		{
			// Ends every touch action, and outside the tutorial restores scrolling and the back
			// key.
			f_teamTouchEnable = false;
			f_teamTouchCounter = 0;
			f_teamTouchIndex = -1;
			f_miniCharacterEnabled = false;
			if (f_tutorialFlag == false)
			{
				EnableScroll(MENU_UI_BOTTOM, "scroll_view");
				Task.EnableBackKey(BACK_KEY_GROUP);
			}

			if (f_touchType == TouchType.Character)
			{
				if (f_selectingFriendNumber != -1)
				{
					bool canSelect = false;
					f_friendCharacter.ShowParentDisable();
					f_friendCharacter.Hide();
					// A drop counts only when the touch position's y is above -30.
					if (input.touchPanel.GetTouchPosition(0).y > -30)
					{
						canSelect = true;
					}

					// 現在半透明のキャラクタをタッチしている時だけはホーム画面に戻す扱いにする
					if (f_selectingFriendNumber == f_selectedFriendNumber)
					{
						// When the chosen helper itself is dragged, the drop counts only on the
						// helper slot anchor, the "null_chara_" numbered
						// OPERATIONAL_TEAM_MEMBER_NUM + 1; anywhere else the drop deselects it.
						canSelect = false;
						GameObject charaObj = GetCharaUnderScreenPoint(input.touchPanel.GetTouchPoint(0));

						if (charaObj != null && charaObj.name.IndexOf("null_chara_") > -1 &&
							int.Parse(charaObj.name.Replace("null_chara_", string.Empty))
							== Define.OPERATIONAL_TEAM_MEMBER_NUM + 1)
						{
							canSelect = true;
						}
					}

					if (canSelect == true)
					{
						// Drop accepted: the previous choice is restored and the dragged helper
						// becomes the choice, drawn on the helper slot with event marks as in
						// Init.
						if (f_selectedFriendNumber != -1)
						{
							SetAlpha(1f, f_selectedFriendNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM, "textures_chara");
							Hide(f_selectedFriendNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM, "check");
						}
						FriendInfo info = f_friendInfoList[f_selectingFriendNumber];

						sound.effect.PlayOneShot(Constant.SE_SET);
						Work.voice.menu.Play(Voice.Menu.SupportSelect);
						SetAlpha(SELECT_FRIEDN_ALPHA, f_selectingFriendNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM,
							"textures_chara");
						Show(f_selectingFriendNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM, "check");

						Show(MENU_UI_CENTER, "shadow_7");
						Hide(MENU_UI_CENTER, "attack_7");
						Hide(MENU_UI_CENTER, "attribute_7", "normal");
						Hide(MENU_UI_CENTER, "attribute_7", "event");
						bool eventFlg = false;
						if (Work.eventIDs.Length > 0)
						{
							CharacterInfo charaInfo = Data.GetCharacterInfo(info.ID);
							// Relies on master data existing for this helper, which holds for
							// every entry SetFriendInfoInList kept.
							if (charaInfo.eventID == Work.eventIDs[0])
							{
								eventFlg = true;
								Show(MENU_UI_CENTER, "attack_7");

								Show(MENU_UI_CENTER, "attribute_7", "event");
								SetSprite(AttributeIconNames[(int)info.attribute], MENU_UI_CENTER, "attribute_7", "event", true);
							}
						}

						if (eventFlg == false)
						{
							Show(MENU_UI_CENTER, "attribute_7", "normal");
							SetSprite(AttributeIconNames[(int)info.attribute], MENU_UI_CENTER, "attribute_7", "normal", true);
						}

						f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].Show();
						f_menuCharacters[Define.OPERATIONAL_TEAM_MEMBER_NUM].SetCharacterID(info.ID);
						f_selectedFriendNumber = f_selectingFriendNumber;
						f_selectingFriendNumber = -1;

						// In the tutorial, editing stops after the choice and a guide points to
						// the next button.
						if (f_tutorialFlag == true)
						{
							f_editEnable = false;
							EnableButton(MENU_BUTTON_NEXT);
							Work.tutorial.CloseSwipe();
							Vector3 next;
							next.x = GetPosition(MENU_BUTTON_NEXT, MenuNames[4]).x;
							next.y = GetPositionTransform(MENU_BUTTON_NEXT, "button").y;
							next.z = 0;
							Work.tutorial.OpenFingerLow(next, 1088);
							DisableButton(MENU_NUM);
						}
					}
					else
					{
						// Drop rejected: the card is restored, and if it was the chosen helper,
						// the choice is cleared.
						sound.effect.PlayOneShot(Constant.SE_RELEASE);
						SetAlpha(1f, f_selectingFriendNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM, "textures_chara");
						Hide(f_selectingFriendNumber + Define.OPERATIONAL_TEAM_MEMBER_NUM, "check");
						f_friendCharacter.ShowParentDisable();
						f_friendCharacter.Hide();
						if (f_selectingFriendNumber == f_selectedFriendNumber)
						{
							f_selectedFriendNumber = -1;
						}
						f_selectingFriendNumber = -1;
					}
				}
			}
			else if (f_touchType == TouchType.Card && f_detailEnabled == true)
			{
				// A card touch that stayed within OFFSET_SCROLL_POSITION_CHARA opens its detail
				// window on release.
				sound.effect.PlayOneShot(Constant.SE_DECISION1);
				f_detailOpen = true;
				OpenFriendDetail();
				if (f_tutorialFlag == true)
				{
					Work.tutorial.CloseSwipe();
					Work.tutorial.CloseFingerLow();
				}
			}
			f_detailEnabled = false;
		}
		/// <summary>
		/// ミニキャラの表示
		/// </summary>
		/// <param name="masterID"></param>
		private void ShowMiniCharacter(int masterID)
		{
			// The back key is blocked while a character is dragged; TouchStatusEnd enables it
			// again outside the tutorial.
			Task.DisableBackKey(BACK_KEY_GROUP);

			Vector3 position = input.touchPanel.GetTouchPosition(0);
			f_friendCharacter.ShowParentEnable();
			f_friendCharacter.SetPosition(position.x, position.y - MINI_CHARACTER_OFFSET_SIZE);
			f_friendCharacter.SetCharacterID(masterID);
			// From here on, TouchStatusMove makes the character follow the finger and
			// TouchStatusEnd treats the release as a drop.
			f_touchType = TouchType.Character;
			sound.effect.PlayOneShot(Constant.SE_HOLD);
		}

		/// <summary>
		/// ２点間の角度を求める
		/// </summary>
		/// <param name="startXPosition"></param>
		/// <param name="startYPosition"></param>
		/// <param name="endXPosition"></param>
		/// <param name="endYPosition"></param>
		/// <returns></returns>
		public float GetAngle(float startXPosition, float startYPosition, float endXPosition, float endYPosition)
		{
			// 2点間のラジアンの計算
			float angleRadian = Mathf.Atan2(startYPosition - endYPosition, startXPosition - endXPosition);

			// ラジアンから角度の計算
			float angle = (angleRadian * 180) / Mathf.PI + 180;

			// The result lies between 0 and 360 degrees. From (0,0) to (0,10), Atan2(-10,0) is
			// -90° and gives 90; to (-10,0), Atan2(0,10) is 0° and gives 180; to (10,0),
			// Atan2(0,-10) is 180° and gives 360.
			return angle;
		}

		/// <summary>
		/// リミットステージエラーの種別取得
		/// </summary>
		/// <returns></returns>
		private Define.LimitStageType GetErrorLimitStageType(bool helper = false)
		{
			// チーム選択メニューでは出撃ステージを受け取れない為、自前で取得
			StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);

			// A limit applies only to a stage whose limit data IsLimitStage accepts; otherwise the
			// result is None.
			if (stageInfo != null)
			{
				StageLimitInfo limitInfo = Data.GetStageLimitInfo(stageInfo.limitID);

				if (IsLimitStage(limitInfo, stageInfo.limitEffectiveRange))
				{
					List<Define.LimitStageType> errorStageTypes = new List<Define.LimitStageType>();

					// Helper mode checks the pressed helper. Otherwise each occupied team slot is
					// checked, and their error types are merged into one list without duplicates.
					if (helper == true)
					{
						GetErrorLimitStageTypeAll(ref errorStageTypes, limitInfo, true);
					}
					else
					{
						for (int teamMemberIndex = 0; teamMemberIndex < Define.OPERATIONAL_TEAM_MEMBER_NUM;
							teamMemberIndex++)
						{
							if (f_teamMemberIDs[f_selectTeamIndex, teamMemberIndex] != -1)
							{
								GetErrorLimitStageTypeAll(ref errorStageTypes, limitInfo, false, f_teamMemberIDs[f_selectTeamIndex, teamMemberIndex]);
							}
						}
					}

					// The reported type is the first condition, in limit data order, whose type
					// has an error, so the order of conditions decides the message rather than the
					// order of members.
					for (int limitStageTypeIndex = 0; limitStageTypeIndex < limitInfo.conditions.Count;
						limitStageTypeIndex++)
					{
						for (int errorStageTypeIndex = 0; errorStageTypeIndex < errorStageTypes.Count;
							errorStageTypeIndex++)
						{
							if (limitInfo.conditions[limitStageTypeIndex].limitStageType == errorStageTypes[errorStageTypeIndex])
							{
								return limitInfo.conditions[limitStageTypeIndex].limitStageType;
							}
						}
					}
				}
			}
			return Define.LimitStageType.None;
		}

		/// <summary>
		/// リミットステージの条件に関わらず無条件にリミットステージかどうかを返す
		/// </summary>
		/// <param name="limitInfo"></param>
		/// <param name="effectiveRange"></param>
		/// <returns></returns>
		private bool IsLimitStage(StageLimitInfo limitInfo, Define.EffectiveRange effectiveRange)
		{
			// Null limit data means no limit. A When_Challenge limit stops applying once the stage
			// in the decided area has a first-clear time above 0; every other case counts as a
			// limit stage.
			if (limitInfo == null)
			{
				return false;
			}
			if (effectiveRange == Define.EffectiveRange.When_Challenge)
			{
				ServerSaveData.AreaStatus areaStatus = Work.serverSaveData.GetAreaStatus(Work.decidedAreaID);
				if (areaStatus != null)
				{
					ServerSaveData.StageStatus stageStatus = areaStatus.GetStageStatus(Work.playStageID);
					if (stageStatus != null && stageStatus.firstClearDateTime > 0)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// リミットステージエラーの種別取得をすべて取得する
		/// </summary>
		/// <param name="errorStageTypes"></param>
		/// <param name="limitInfo"></param>
		/// <param name="characterID"></param>
		/// <param name="helper"></param>
		private void GetErrorLimitStageTypeAll(
			ref List<Define.LimitStageType> errorStageTypes,
			StageLimitInfo limitInfo, bool helper,
			int characterID = -1)
		{
			// Evaluates each condition for one character; an entry in checkAll is true when that
			// condition gives no error.
			Define.LimitStageType prevLimitStageType = Define.LimitStageType.None;
			int selectSpriteIndex = -1;
			// 各条件に対して条件を満たすかどうか
			bool[] checkAll = new bool[limitInfo.conditions.Count];

			// AndかOrであった時の保存処理用
			List<int> conditionSaveFirstIndexs = new List<int>();
			List<int> conditionSaveSecondIndexs = new List<int>();

			if (helper == true)
			{
				// Helper mode uses the character of the card at f_selectingFriendNumber.
				characterID = f_friendInfoList[f_selectingFriendNumber].ID;
			}
			CharacterInfo characterInfo = Data.GetCharacterInfo(characterID);

			for (int limitStageTypeIndex = 0; limitStageTypeIndex < limitInfo.conditions.Count; limitStageTypeIndex++)
			{
				// comparison stays -1 for conditions that helper mode skips.
				int comparison = -1;
				switch (limitInfo.conditions[limitStageTypeIndex].limitStageType)
				{
					case Define.LimitStageType.Character:
						// Character conditions compare an ID prefix with as many digits as the
						// condition value, so value 1234 against ID 123456 compares 1234 with
						// 1234. The ID must have at least that many digits for Substring.
						int strLength = limitInfo.conditions[limitStageTypeIndex].value.ToString().Length;
						comparison = int.Parse(characterID.ToString().Substring(0, strLength));
						break;
					case Define.LimitStageType.WeaponType:
						if (helper == false)
						{
							comparison = (int)characterInfo.weaponType;
						}
						break;
					case Define.LimitStageType.Group:
						comparison = (int)characterInfo.group;
						break;
					case Define.LimitStageType.ClothesType:
						if (helper == false)
						{
							comparison = (int)characterInfo.clothesType;
						}
						break;
					case Define.LimitStageType.Attribute:
						if (helper == false)
						{
							comparison = (int)characterInfo.attribute;
						}
						break;
					case Define.LimitStageType.CategoryIndex:
						// Only the first category index is compared.
						comparison = characterInfo.categoryIndexs[0];
						break;
					case Define.LimitStageType.Rarity:
						if (helper == false)
						{
							comparison = (int)characterInfo.rarity;
						}
						break;
					case Define.LimitStageType.NumberOfMembers:
						if (helper == false)
						{
							// The member count counts the occupied slots of the displayed team,
							// whatever characterID is.
							comparison = 0;
							for (int teamMemberIndex = 0; teamMemberIndex < Define.OPERATIONAL_TEAM_MEMBER_NUM;
								teamMemberIndex++)
							{
								if (f_teamMemberIDs[f_selectTeamIndex, teamMemberIndex] != -1)
								{
									comparison += 1;
								}
							}
						}
						break;
					case Define.LimitStageType.IndividualLevel:
						if (helper == false)
						{

							ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(characterID);
							if (charaStatus != null)
							{
								comparison = charaStatus.level;
							}
						}
						break;
					case Define.LimitStageType.TotalPartyLevel:
						if (helper == false)
						{
							// Sums the levels of occupied members that have save data.
							comparison = 0;
							for (int teamMemberIndex = 0; teamMemberIndex < Define.OPERATIONAL_TEAM_MEMBER_NUM;
								teamMemberIndex++)
							{
								if (f_teamMemberIDs[f_selectTeamIndex, teamMemberIndex] != -1)
								{
									ServerSaveData.CharaStatus charaStatus =
										Work.serverSaveData.GetCharaStatus(f_teamMemberIDs[f_selectTeamIndex, teamMemberIndex]);

									if (charaStatus != null)
									{
										comparison += charaStatus.level;
									}
								}
							}
						}
						break;
				}
				// A condition's entry is false, meaning an error, when CheckLimitStageAcceptance
				// returns true for it. In helper mode only Character, Group and CategoryIndex are
				// evaluated, and the rest count as true.
				if (helper == false || (helper == true &&
					(limitInfo.conditions[limitStageTypeIndex].limitStageType == Define.LimitStageType.Character ||
						limitInfo.conditions[limitStageTypeIndex].limitStageType == Define.LimitStageType.Group ||
						limitInfo.conditions[limitStageTypeIndex].limitStageType == Define.LimitStageType.CategoryIndex)))
				{
					checkAll[limitStageTypeIndex] = !CheckLimitStageAcceptance(
						limitInfo.conditions[limitStageTypeIndex].limitStageAcceptance,
						limitInfo.conditions[limitStageTypeIndex].value,
						comparison
						);
				}
				else
				{
					// ヘルパーはキャラクター・グループ・カテゴリーの条件のみ確認する
					checkAll[limitStageTypeIndex] = true;
				}

				// Consecutive conditions of the same type that follow a NotMatch form a group. The
				// first index walks back to the earliest NotMatch of that run, and the pair
				// (first, current) is saved.
				if (prevLimitStageType == limitInfo.conditions[limitStageTypeIndex].limitStageType &&
					selectSpriteIndex == (int)Define.LimitStageAcceptance.NotMatch)
				{
					int referenceNumber = limitStageTypeIndex;
					for (int previndex = limitStageTypeIndex - 1; previndex >= 0; previndex--)
					{
						if (limitInfo.conditions[previndex].limitStageType != prevLimitStageType)
						{
							break;
						}
						if (limitInfo.conditions[previndex].limitStageType == prevLimitStageType &&
							limitInfo.conditions[previndex].limitStageAcceptance ==
							Define.LimitStageAcceptance.NotMatch
							&& referenceNumber > previndex)
						{
							referenceNumber = previndex;
						}
					}
					conditionSaveFirstIndexs.Add(referenceNumber);
					conditionSaveSecondIndexs.Add(limitStageTypeIndex);
				}
				// Remembers this condition's type and acceptance for the grouping test on the next
				// condition.
				prevLimitStageType = limitInfo.conditions[limitStageTypeIndex].limitStageType;
				selectSpriteIndex = (int)limitInfo.conditions[limitStageTypeIndex].limitStageAcceptance;
			}

			// 同種類のリミットステージ
			List<bool> tempCheckAll = new List<bool>();

			// Merges the groups. A group counts as true if any of its members is true, its members
			// are not added one by one, and conditions after the group's end are added singly. For
			// [A NotMatch, A NotMatch, B], the pair (0,1) becomes one entry of type A and B is
			// added alone, giving two entries.
			int saveIndex = 0;
			int prevEndIndex = -1;
			List<Define.LimitStageType> tempErrorStageType = new List<Define.LimitStageType>();

			// AndかOr条件であった時、最終的に1つでも条件を満たしていればOKにする
			for (int arrayIndex = 0; arrayIndex < checkAll.Length; arrayIndex++)
			{
				if (saveIndex < conditionSaveFirstIndexs.Count &&
					conditionSaveFirstIndexs[saveIndex] == arrayIndex)
				{
					bool result = false;
					for (int checkIndex = conditionSaveFirstIndexs[saveIndex];
						checkIndex <= conditionSaveSecondIndexs[saveIndex]; checkIndex++)
					{
						if (checkAll[checkIndex] == true)
						{
							result = true;
							break;
						}
					}

					prevEndIndex = conditionSaveSecondIndexs[saveIndex];
					tempCheckAll.Add(result);

					// OrかAndで使われているリミットステージの種類を取り出す
					// 最終的に1つでもOKの場合OK扱いなので、
					// 所属していない条件が並んでいるとエラーメッセージが表示されない
					tempErrorStageType.Add(limitInfo.conditions[conditionSaveFirstIndexs[saveIndex]].limitStageType);

					saveIndex++;
				}
				else if (arrayIndex > prevEndIndex)
				{
					tempCheckAll.Add(checkAll[arrayIndex]);
					tempErrorStageType.Add(limitInfo.conditions[arrayIndex].limitStageType);
				}
			}

			// Each false entry adds its type to errorStageTypes once; duplicates are skipped,
			// including across calls for different members.
			for (int errorIndex = 0; errorIndex < tempCheckAll.Count; errorIndex++)
			{
				if (tempCheckAll[errorIndex] == false && !errorStageTypes.Contains(tempErrorStageType[errorIndex]))
				{
					errorStageTypes.Add(tempErrorStageType[errorIndex]);
				}
			}
		}

		/// <summary>
		/// 条件に沿った比較処理
		/// </summary>
		/// <param name="acceptance"></param>
		/// <param name="referenceValue"></param>
		/// <param name="comparisonValue"></param>
		/// <returns></returns>
		private bool CheckLimitStageAcceptance(Define.LimitStageAcceptance acceptance, int referenceValue, int comparisonValue)
		{
			// referenceValue is the condition's value and comparisonValue the character's, so
			// LowerLimitOrExceeding with value 20 and level 25 tests 20 <= 25 and returns true.
			// Unknown acceptances return false.
			switch (acceptance)
			{
				case Define.LimitStageAcceptance.Match:
					return referenceValue == comparisonValue;
				case Define.LimitStageAcceptance.NotMatch:
					return referenceValue != comparisonValue;
				case Define.LimitStageAcceptance.LowerLimitOrExceeding:
					return referenceValue <= comparisonValue;
				case Define.LimitStageAcceptance.LowerLimit:
					return referenceValue < comparisonValue;
				case Define.LimitStageAcceptance.UpperLimitOrLess:
					return referenceValue >= comparisonValue;
				case Define.LimitStageAcceptance.UpperLimit:
					return referenceValue > comparisonValue;
				default:
					return false;
			}
		}
	}
}
