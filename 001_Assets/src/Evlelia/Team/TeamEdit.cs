/*
 * Runs the party-formation screen, where up to five saved parties of six slots are edited by
 * dragging character cards, special-technique buttons and combination images. OnReady restores the
 * saved sort and filter settings and requests the event list. OnLoaded builds the owned-card list,
 * the per-team arrays, the special-technique list and the recommended team, then opens the menus;
 * OnOpened either starts a tutorial or enables input. While f_editEnable is true, OnUpdate routes
 * each frame's touch through Edit to TouchStatusBegin, TouchStatusMove and TouchStatusEnd. Those
 * handlers change the working slots in f_editMemberIDs, the leader in f_leaderIndexes and the
 * sockets in f_combinationIDs, and SaveEditMember copies the slots back into f_teamMemberIDs.
 * Leaving through back or home goes through CheckConnectAndError, which compares the edits with
 * the snapshots taken at load and sends PartyRegistry or PartySelect before EndProcessing wipes
 * out and closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Evlelia.Api;

namespace Evlelia
{
	/// <summary>
	/// The MenuEx base class calls the overrides below (OnReady, OnLoad, OnLoaded, OnOpened,
	/// OnUpdate and the event, network and tutorial callbacks), and f_exitCode is handed to Exit
	/// when the last group closes.
	/// </summary>
	public class TeamEdit : MenuEx
	{
		/// <summary>
		/// Values stored in f_exitCode and passed to Exit from OnLastClosed. The back button and
		/// back key choose the first value, and the home button or the detail event's exit code 1
		/// choose EXIT_CODE_HOME. EXIT_CODE_CLASSROOM is only an alias and has the same value, 0.
		/// </summary>
		public const int EXIT_CODE_CLASS_ROOM = 0;
		public const int EXIT_CODE_CLASSROOM = EXIT_CODE_CLASS_ROOM;
		public const int EXIT_CODE_HOME = 1;

		//////////////////////////////////////////////////
		// private
		//////////////////////////////////////////////////

		private const int MENU_UI_TOP = 0;
		private const int MENU_UI_CENTER = 1;
		private const int MENU_UI_BOTTOM = 2;
        private const int MENU_UI_BOTTOM_SET = 3;
		private const int MENU_BUTTON_BACK = 4;
		private const int MENU_BUTTON_HOME = 5;
		private const int MENU_LEADER = 6;
		private const int MENU_COMBINATION = 7;
		private const int MENU_COMBINATION_DETAIL = 8;
		/// <summary>
		/// These indices address both MenuNames and f_menuSprites. MENU_NUM is the count of fixed
		/// menus, and one special-technique button menu per list entry is appended after it at
		/// index MENU_NUM + i, so with three techniques the buttons sit at indices 9, 10 and 11.
		/// </summary>
		private const int MENU_NUM = 9;

        private const int SET_TYPE_COMBINATION = 0;
        private const int SET_TYPE_PASSIVE_SKILL_SET = 1;

		/// <summary>
		/// SortCharacter compares f_orderType against the literal 1 for descending order, and any
		/// other value sorts ascending.
		/// </summary>
		public const int ORDER_TYPE_ASCENDING = 0;
		public const int ORDER_TYPE_DESCENDING = 1;

        /// <summary>
        /// Touch state for the current gesture. TouchStatusBegin sets BEGIN when a card is pressed,
        /// Edit moves it to CHARACTER or COMBINATION once an upward drag starts, and TouchStatusEnd
        /// sets it back to NONE after acting on the release.
        /// </summary>
        private const int CARD_SELECT_TYPE_NONE = -1;   //移動量オーバー
        private const int CARD_SELECT_TYPE_BEGIN = 0;   //タッチ開始
        private const int CARD_SELECT_TYPE_CHARACTER = 1;   //キャラ
        private const int CARD_SELECT_TYPE_COMBINATION = 2; //組合せ

        /// <summary>
        /// f_drawCardType takes one of these values. CHARACTER and SPECIAL_TECHNIQUE swap back and
        /// forth through ChangeDrawCardType, while COMBINATION is the separate socket screen that
        /// button_sort_7 opens and BackCombinationScreen leaves by restoring f_lastDrawCardType.
        /// </summary>
        private const int DRAW_CARD_TYPE_CHARACTER = 0;     //キャラ
        private const int DRAW_CARD_TYPE_SPECIAL_TECHNIQUE = 1; //特殊技
        private const int DRAW_CARD_TYPE_COMBINATION = 2;   //組合せ

        /// <summary>
        /// The system text IDs below are turned into strings with + "" before being passed to
        /// Data.GetSystemText.
        /// </summary>
        private const int SYSTEM_TEXT_ID_TEAM_MEMBER_NONE = 901000; //パーティーに誰も編成されていないときに表示するワードのID

        private const int SYSTEM_TEXT_ID_SET_NONE = 205000;     //リストにキャラクターが表示されてない場合のテキストID

        private const int SYSTEM_TEXT_ID_NO_USE_CHARACTER = 205020;      //使用できないキャラクターがセットされている場合のテキストID
        private const int SYSTEM_TEXT_ID_NO_USE_SET = 205030;       //使用できない組合せがセットされている場合のテキストID
        private const int SYSTEM_TEXT_ID_LEVEL = 205010;        //レベルのテキストID

        private const int SYSTEM_TEXT_ID_COMBINATION_NONE = 205001;     //組合せ画面に組合せが表示されていないときに表示する文言ID
        private const int SYSTEM_TEXT_ID_COMBINATION_CHARA = 205015;    //キャラ紹介文言ID

        /// <summary>
        /// Every call in this class that enables or disables the back key uses this group, either
        /// through the constant or by naming Task.BackKeyGroup.A directly, which is the same value.
        /// </summary>
        private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.A;

        /// <summary>
        /// SetSpecialTechniqueInList sets f_setScrollEnable only when the list holds more than this
        /// many entries. With five techniques the horizontal-swipe check in Edit becomes active;
        /// with four it never does.
        /// </summary>
        private const int SCROLL_DISABLE_SET_NUM = 4;   //誰も編成していないと見なされるチームの数字

        //チュートリアル
        private const int TUTORIAL_CHARA_INDEX = 2;	//杏音を移動

        /// <summary>
        /// Passed to MenuCharacter.MovePosition as the length of the slide from the drop point to
        /// the slot marker.
        /// </summary>
        private const int MOVE_COUNT = 5;	//動かす秒数

		/// <summary>
		/// GetAngle returns 90 for a straight upward drag. A drag counts as upward only while its
		/// angle stays between 90 − 75 = 15 and 90 + 75 = 165, so anything flatter or pointing
		/// downward turns off mini-character dragging for that touch.
		/// </summary>
		private const int MINI_CHARACTER_ANGLE_DRAG = 75;	//カード上で指をドラッグ中にミニキャラが表示される角度	真上から左右それぞれ

		/// <summary>
		/// Subtracted from the touch y whenever the dragged mini character or a dropped team member
		/// is placed at the finger.
		/// </summary>
		private const float MINI_CHARACTER_OFFSET_SIZE = 50.0f;	//ミニキャラを指より上に表示するためのドラッグ中のオフセットサイズ
        private const float SELECT_CARD_ALPHA = 0.2f;   //選択した時のカードのアルファ値

		/// <summary>
		/// In the special-technique list, a horizontal move of more than 30 from the touch start
		/// clears f_setSelectEnable, so a swipe through the list does not also press a technique
		/// button.
		/// </summary>
		private const float OFFSET_SCROLL_POSITION_SET = 30.0f;	//縦スクロールに切り替わるオフセットサイズ
		/// <summary>
		/// Moving more than 5 in x or y after touching a card cancels opening the detail view on
		/// release, so scrolling the list never counts as a tap.
		/// </summary>
		private const float OFFSET_SCROLL_POSITION_CHARA = 5.0f;	//チームメンバーカード画面に戻る時のオフセットサイズ

		/// <summary>
		/// Subtracted from the start y before GetAngle is called. With no movement at all the angle
		/// then comes out as atan2(−2, 0) → −90° + 180 = 90°, which is inside the accepted range,
		/// so a finger that has not moved yet is not rejected.
		/// </summary>
		private const float MINI_CHARACTER_ANGLE_DRAG_HEIGHT = 2.0f;	//角度判定をとる時のオフセットy軸方向
		/// <summary>
		/// After the direction check passes, the finger must rise at least this far above the touch
		/// start before the card turns into a draggable mini character or combination image.
		/// </summary>
		private const float MINI_CHARACTER_DRAG_HEIGHT = 50.0f;	//角度判定に引っかかる時にミニキャラがドラッグを検知するまでのオフセットサイズ

        /// <summary>
        /// OnLoad queues these prefab paths for loading. CARD_NAME is instantiated for each
        /// character card, and SPECIAL_TECHNIQUE_PREFAB_NAME for each technique button, combination
        /// socket and combination card.
        /// </summary>
        private static readonly string CARD_NAME = "MenuPrefabs/formation/card";
        private static readonly string SPECIAL_TECHNIQUE_PREFAB_NAME = "MenuPrefabs/formation/button_set";
        private static readonly string DEPENDENCY_FORMATION_TEXTURES_NAME = "DependencyPrefabs/formation/FormationMenuTextures";
        private static readonly string EFFECT_SMOKE = "MenuPrefabs/formation/eff_formation_smoke";

        /// <summary>
        /// The order must match the MENU_ index constants, because Init copies the first MENU_NUM
        /// entries position by position and SetDepth and SetButtonSound look up entries by those
        /// indices.
        /// </summary>
        private static readonly string[] MenuNames = new string[]{
            "MenuPrefabs/formation/ui_formation_top",
            "MenuPrefabs/formation/ui_formation_center",
            "MenuPrefabs/formation/ui_formation_bottom",
            "MenuPrefabs/formation/ui_formation_set_bottom",
            "MenuPrefabs/common/button_back",
            "MenuPrefabs/common/button_home",
            "MenuPrefabs/formation/button_leader",
			"MenuPrefabs/formation/ui_formation_center_set",
            "MenuPrefabs/formation/ui_status_center_set",
		};

        /// <summary>
        /// Indexed by (int)f_groupFilterType + 1 in UpdateFilterType, so the first entry is used
        /// for a group value of −1. Both this array and GroupFilterIconNames have 13 entries and
        /// must stay the same length.
        /// </summary>
        private static readonly string[] GroupFilterTextNames = new string[]{
			"index_cl_100",
			"index_cl_101",
			"index_cl_102",
			"index_cl_103",
			"index_cl_104",
			"index_cl_105",
			"index_cl_106",
			"index_cl_107",
			"index_cl_108",
			"index_cl_109",
			"index_cl_110",
			"index_cl_111",
			"index_cl_999",
		};

        /// <summary>
        /// Icon sprite names that pair with GroupFilterTextNames and use the same index offset of
        /// one.
        /// </summary>
        private static readonly string[] GroupFilterIconNames = new string[]{
			"button_s_cl_100",
			"button_s_cl_101",
			"button_s_cl_102",
			"button_s_cl_103",
			"button_s_cl_104",
			"button_s_cl_105",
			"button_s_cl_106",
			"button_s_cl_107",
			"button_s_cl_108",
			"button_s_cl_109",
			"button_s_cl_110",
			"button_s_cl_111",
			"button_s_cl_999",
        };

        /// <summary>
        /// Child object name of the horizontal scroll view inside both MENU_UI_BOTTOM and
        /// MENU_UI_BOTTOM_SET. Every scroll enable, disable and reset call passes it.
        /// </summary>
        private static readonly string SCROLL_NAME = "scroll_view";
        /// <summary>
        /// Applied to the "b1" element of the bottom menu when no card or combination remains to
        /// show, and swapped back to white as soon as at least one does.
        /// </summary>
        private static readonly Color COLOR_SET_NONE = new Color(0.47f, 0.439f, 0.439f, 1.0f);

        /// <summary>
        /// Written into combination slot 0 of the first team by SaveTeamMemberData, and into the
        /// edited team by ConnectTeamMemberID, while tutorial 21 runs.
        /// </summary>
        private static readonly int TUTORIAL_COMBINATION_ID = 20100101; //チュートリアルで設置する組合せID

        /// <summary>
        /// UpdateFilterType maps attribute values 0, 1 and 2 to bit shifts 0 to 2, which are the
        /// FilterType.Attribute1 to Attribute3 bits of f_filterTypes.
        /// </summary>
        private static readonly int[] AttributeBitShift = new int[]{
            (0),
            (1),
            (2),
            (-1),   // (ja)全属性（Type4）：どの属性の絞り込みにも合う
        };

        /// <summary>
        /// Indexed directly by PanelInfo.group in UpdatePanelSprite when sorting by group, so the
        /// 12 entries cover group values 0 through 11.
        /// </summary>
        private static readonly string[] GroupSystemTextIDs = new string[]{
            ("205040"),
            ("205050"),
            ("205060"),
            ("205070"),
            ("205080"),
            ("205090"),
            ("205100"),
            ("205110"),
            ("205120"),
            ("205140"),
            ("205150"),
            ("205160"),
        };

		//////////////////////////////////////////////////
		// 変数
		//////////////////////////////////////////////////
		private MenuCharacter f_selectCharacter;    //カードドラッグ時に出現するミニキャラ
        /// <summary>
        /// Created as an event when a tapped card opens its detail view. OnEventEnded reads its
        /// exit code and may switch f_exitCode to home.
        /// </summary>
        private TeamEditCharacterDetail f_characterDetail;  //キャラの紹介イベント
        private OKDialog f_okDialog;    //OKダイアログ
        /// <summary>
        /// Set to SortType.None while the special-technique list is shown. f_saveSortType keeps the
        /// real sort at that time, so OnLastClosed and the sort dialog use the saved value instead
        /// of None.
        /// </summary>
        private SortType f_sortType;    //数字とネーム　レアリティ以外の並び替え
        private SortType f_saveSortType;    //数字　ネームなどのSaveしてる並び替え
        /// <summary>
        /// Gates OnUpdate's call to Edit. It is cleared while any dialog, detail event, tutorial
        /// step or exit sequence is active, and set again when that ends.
        /// </summary>
        private bool f_editEnable;  //編集可能か
        /// <summary>
        /// True only when more techniques exist than SCROLL_DISABLE_SET_NUM. While true, Edit
        /// watches for horizontal swipes in the technique list.
        /// </summary>
        private bool f_setScrollEnable; //組合せスクロール可能か
        /// <summary>
        /// Armed on every touch start and cleared either by a horizontal swipe or by the first
        /// technique button press, so each touch can pick at most one technique.
        /// </summary>
        private bool f_setSelectEnable; //カードセレクト可能か
        /// <summary>
        /// Set when a card is touched. Leaving it set until release opens the detail view; any drag
        /// beyond the small offset clears it.
        /// </summary>
        private bool f_detailEnable;    //詳細表示
        /// <summary>
        /// Set when an unselected card is touched, and cleared once the drag is judged too sideways
        /// or has already produced a mini character.
        /// </summary>
        private bool f_miniCharacterEnable; //ミニキャラ表示
		private int f_orderType;	//リストの表示順序
		/// <summary>
		/// Number of owned characters, shown as the maximum next to the count of listed cards.
		/// </summary>
		private int f_maxCharacters;	//最大リストの描画数
		/// <summary>
		/// Zero-based team index from 0 to 4, used as the first index of the per-team arrays.
		/// Server team numbers are this value plus one.
		/// </summary>
		private int f_teamEditIndex;	//編集するパーティー

        /// <summary>
        /// Always one of the DRAW_CARD_TYPE values. It decides which bottom menu is visible and how
        /// ResetScroll, SetCharacterInfoInCard and the release handler behave.
        /// </summary>
        private int f_drawCardType; //カードの表示タイプ
        /// <summary>
        /// Makes sure the first wipe-in runs once. OnLoaded starts it if no network request is
        /// pending, and otherwise the EventList reply starts it once all resources have loaded.
        /// </summary>
        private bool f_connected;   //NetworkConnect

        private GroupFilterDialog f_groupFilterDialog;  //所属フィルターダイアログ
        private SortDialog f_sortDialog;    //ソート条件
		/// <summary>
		/// Bit set indexed by FilterType values. A value of 0 means no filter, so every card within
		/// the group filter is listed.
		/// </summary>
		private int f_filterTypes;	//属性と武器種のフィルター条件

        /// <summary>
        /// Both grids are disabled in Init, so their cellWidth is only read as spacing while this
        /// class places children itself at x = cellWidth × position.
        /// </summary>
        private UIGrid f_defaultUIGrid; //カードのUIGrid
        private UIGrid f_combinationUIGrid; //組合せのUIGrid
        private UIScrollView f_scrollView;  //スクロールビュー

        /// <summary>
        /// One MenuCharacter per team slot. TouchStatusEnd swaps array entries when members trade
        /// places, so the object in entry i is always the one drawn at slot i.
        /// </summary>
        private MenuCharacter[] f_teamMemberCharacters = new MenuCharacter[6];  //編集しているチームのキャラクター
        /// <summary>
        /// One entry per owned character. SortCharacter reorders the list in place and then renames
        /// each card's GameObject to its new index, so raycast names like "card_12" keep pointing
        /// at the right entry.
        /// </summary>
        private List<PanelInfo> f_panelInfos = new List<PanelInfo>();   //キャラクター情報を保存しているリスト
        private bool f_leaderTouched;   //リーダータッチしてるか
        /// <summary>
        /// Button name and menu index from OnButtonDecided. EndProcessing uses them to find the
        /// part the wipe-out starts from, and they are reset to null and −1 for every button that
        /// does not leave the screen.
        /// </summary>
        private string f_decidedButtonName; //タッチしたボタンの名前
        /// <summary>
        /// Draw type in effect before the combination screen opened, which BackCombinationScreen
        /// restores.
        /// </summary>
        private int f_lastDrawCardType;   //前のカードの表示タイプ
        /// <summary>
        /// Floating combination image that follows the finger while a combination is dragged, and
        /// that also shows the combination in the detail view.
        /// </summary>
        private MenuSprite f_selectCombinationSprite;   //組み合わせ画像
        /// <summary>
        /// Kept so that any running texture load for the floating sprite is stopped before a new
        /// one starts, and when the screen closes.
        /// </summary>
        private IEnumerator f_selectCombinationCoroutine;   //画像をロードしてるコルーチン
        private bool f_combinationDetailShown;	//組み合わせ詳細を表示しているか

		/// <summary>
		/// One smoke animation per slot, positioned on the slot markers in Init and played whenever
		/// a character newly enters that slot.
		/// </summary>
		private MenuSprite[] f_effectSmokeSprites = new MenuSprite[6];	//キャラクターを加入する時の煙エフェクトを表示する用に使用

        private List<SpecialTechniqueInfo> f_specialTechniqueInfoList = new List<SpecialTechniqueInfo>();   //特殊技情報を保存しているリスト

        //////////////////////////////////////////////////
        // 演出関係
        //////////////////////////////////////////////////
        private bool f_lastPaused = false;

        /// <summary>
        /// Unique IDs whose read status changed from N to R while the screen was open. They travel
        /// as changeStatus in PartyRegistry or PartySelect, and a non-empty list forces a
        /// PartySelect even when no party changed.
        /// </summary>
        private List<int> f_newCardReadCharaID = new List<int>();   //読んだNEWカードのキャラクターID保持用リスト

        /// <summary>
        /// Master character IDs indexed by [team, slot], with −1 for an empty slot.
        /// f_saveTeamMemberIDs keeps the values as loaded, so CheckConnectAndError can detect
        /// changes.
        /// </summary>
        private int[,] f_teamMemberIDs = new int[5, 6]; //セーブがあるチームメンバーID
		private int[,] f_saveTeamMemberIDs = new int[5, 6];	//戦闘画面に戻った時に使用するセーブがあるチームメンバーID

        /// <summary>
        /// Working copy of the six slots of the team being edited. All touch handlers change this
        /// array, and SaveEditMember copies it back into f_teamMemberIDs.
        /// </summary>
        private int[] f_editMemberIDs = new int[6]; //チームメンバーID
        /// <summary>
        /// Filled by SetRecommendedInArray with up to six owned IDs of distinct characters, ordered
        /// by attack power, and −1 for unfilled slots.
        /// </summary>
        private int[] f_recommendTeamMemberIDs = new int[6];    //おすすめのチームメンバー
		/// <summary>
		/// Stays −1 outside tutorials, and is 21 or 301 when OnReady finds that tutorial playable.
		/// Many handlers branch on it to restrict input.
		/// </summary>
		private int f_tutorialIndex = -1;	//チュートリアル進行管理変数	初期は-1
		/// <summary>
		/// List index of the card whose detail view was opened, read back in OnEventEnded to update
		/// the card's NEW badge.
		/// </summary>
		private int f_detailSelectListIndex = -1;	//キャラクター詳細に移行する時にカードリストの番号を渡す変数
		/// <summary>
		/// Slot the current drag started from, or −1 when the drag started from the card list.
		/// TouchStatusEnd uses it to tell a swap between slots from an insertion.
		/// </summary>
		private int f_selectEditTeamMemberIndex = -1;	//タッチしてるチームメンバーのIndex
		/// <summary>
		/// Index into f_panelInfos of the card being dragged or tapped. It is valid only while a
		/// gesture involves a character card.
		/// </summary>
		private int f_selectPanelIndex = -1;    //パネルをタッチした時に呼び出されるパネルのIndex保持
		/// <summary>
		/// Index into f_combinationPanelInfos of the combination card touched in the current
		/// gesture, or −1 when the drag started from a socket or from something else.
		/// </summary>
		private int f_selectCombinationPanelIndex = -1; //組合せパネルインデックス
        private int f_cardSelectType = CARD_SELECT_TYPE_NONE;    //TouchStatusがEndの時にカードのどの並び替えかを判断する
        private Vector2 f_setCardTouchPosition = new Vector2(0.0f, 0.0f);   //設定カードのタッチポジション
        private Vector2 f_cardTouchPosition = new Vector2(0.0f, 0.0f);  //カードのタッチポジション
        /// <summary>
        /// Entry 0 holds values for the character list scroll in MENU_UI_BOTTOM, and entry 1 holds
        /// values for MENU_UI_BOTTOM_SET. Init records them once, and ResetScroll restores them.
        /// </summary>
        private Vector2[] f_initScrollClipOffsets = new Vector2[2]; //スクロールの初期クリップオフセット
        private Vector4[] f_initScrollClipRanges = new Vector4[2]; //スクロールの初期クリップレンジ
        /// <summary>
        /// Group chosen in the group filter dialog. None shows every group.
        /// </summary>
        private Define.Group f_groupFilterType = Define.Group.None; //所属グループタイプ

		/// <summary>
		/// Leader slot per team as loaded, compared with f_leaderIndexes to detect a changed
		/// leader.
		/// </summary>
		private int[] f_saveLeaderIndexes = new int[6];	//戦闘画面から戻る時に使用するセーブがあるパーティーリーダーID
		/// <summary>
		/// Leader slot for each team, or −1 for none. Only entries 0 to 4 are used, one per team.
		/// </summary>
		private int[] f_leaderIndexes = new int[6];	//パーティーリーダーIndex
		private int f_decidedButtonIndex = -1;	//セレクトボタンの数字

        /// <summary>
        /// Difference between the finger and the leader diamond at touch start, so the diamond
        /// moves without jumping under the finger.
        /// </summary>
        private Vector3 f_leaderOffsetPosition;	//パーティーリーダーアイコンを表示しているひし形のオフセット位置

        /// <summary>
        /// Combination cards buildable from the current members. CreateCombinationPanel removes and
        /// rebuilds all of them every time the combination screen opens.
        /// </summary>
        private List<CombinationPanelInfo> f_combinationPanelInfos = new List<CombinationPanelInfo>();
        private Vector3[] f_initScrollPositions = new Vector3[2];   //スクロールの初期ポジション
        /// <summary>
        /// The three socket sprites, parented to set_1 to set_3 of the MENU_COMBINATION menu and
        /// named combination_set_0 to combination_set_2.
        /// </summary>
        private MenuSprite[] f_combinationSprites = new MenuSprite[3];  //組合せ画像
		/// <summary>
		/// Combination IDs per [team, socket] as loaded, compared with f_combinationIDs to decide
		/// whether a PartyRegistry is needed.
		/// </summary>
		private int[,] f_initCombinationIDs = new int[5, 3];	//セーブがある組合せID保存
		/// <summary>
		/// Live combination IDs per [team, socket], with −1 for an empty socket. They are filled in
		/// Init from the server save and sent in full by ConnectTeamMemberID.
		/// </summary>
		private int[,] f_combinationIDs = new int[5, 3];	//組合せIDを保存
        /// <summary>
        /// One texture-loading coroutine per socket, each stopped before the socket gets a new one
        /// so an old load cannot overwrite a newer image.
        /// </summary>
        private IEnumerator[] f_combinationCoroutines = new IEnumerator[3]; //組合せ画像ロードコルーチン
        /// <summary>
        /// Socket the current drag started from, or −1 when the drag started from a combination
        /// card.
        /// </summary>
        private int f_selectCombinationIndex = -1; //ソケットのインデックス

        //////////////////////////////////////////////////

        public override void OnUpdate()
        {
            // Runs the base update first, then does all touch handling only while editing is
            // allowed.
            base.OnUpdate();

            if (f_editEnable)
            {
                Edit();

                // With no arguments this acts only while the card scroll still has momentum of at
                // least 0.1, which hides cards far from view and shows the ones scrolling in.
                UpdatePanelShown();
            }
        }

        public override void OnLateUpdate()
        {
            // f_lastPaused is set by OnPause, so this block runs once on the first late update
            // after a pause.
            if (f_lastPaused == true)
            {
                f_lastPaused = false;

                // 最後にポーズ状態が解除されたときの処理

                // スプライトのコライダーが機能しなくなるので回避
                if (f_drawCardType == DRAW_CARD_TYPE_COMBINATION)
                {
                    //ソケットのコライダーをonにする
                    for (int i = 0; i < f_combinationSprites.Length; i++)
                    {
                        // Sockets are named "combination_set_" + index in OnLoaded, so the same
                        // name finds each socket's collider here.
                        f_combinationSprites[i].GetGameObject("combination_set_" + i).collider.enabled = true;
                    }
                    //カードのコライダーをonにする
                    for (int i = 0; i < f_combinationPanelInfos.Count; i++)
                    {
                        // Combination cards are named "combination_" + their list position when
                        // CreateCombinationPanel builds them.
                        f_combinationPanelInfos[i].menuSprite.GetGameObject("combination_" + i).collider.enabled = true;   //リストにコライダーが機能していなかったものを有効化
                    }
                }
            }
        }

        /// <summary>
        /// Only the pause itself is recorded. The collider repair happens in OnLateUpdate after
        /// play resumes.
        /// </summary>
        public override void OnPause(bool paused)
        {
            if (paused)
            {
                // ポーズ状態になっていたらフラグONにする
                f_lastPaused = true;
            }
        }

		//最初に実行
		protected override void OnReady()
		{
            // Blocks the back key for this group until OnOpened, or a tutorial step, enables it
            // again.
            SetBackKeyGroup(BACK_KEY_GROUP);

            // ダイアログ表示中は戻る禁止
            Task.DisableBackKey(BACK_KEY_GROUP);

			// Progress is driven manually while this screen loads, and OnLastClosed switches it
			// back to Auto.
			resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);

			// Tutorial 21 is checked first, so if both tutorials are playable, 301 waits for a
			// later visit.
			if(Work.serverSaveData.IsPlayableTutorialID(21))
			{
				f_tutorialIndex = 21;
			}
			else if(Work.serverSaveData.IsPlayableTutorialID(301))
			{
				f_tutorialIndex = 301;
			}

			SetName("TeamEdit");
			// Load(0), Open(0) and Close(0) all use menu group 0, the only group this screen uses.
			Load(0);

            // Restores the sort, order, attribute and weapon filter and group filter that
            // OnLastClosed saved the last time this screen closed.
            f_sortType = Work.deviceSaveData.teamEditSortType;
            f_orderType = Work.deviceSaveData.teamEditSortOrder;
            f_filterTypes = Work.deviceSaveData.teamEditFilterTypes;
            f_groupFilterType = Work.deviceSaveData.teamEditGroupType;

			// Asks the server for the current events. OnConnectEventEnded stores them, and that
			// data decides the event attack and attribute marks on cards and slots.
			Api.EventList eventList = new Api.EventList();
			ConnectEvent(eventList);
		}

		protected override void OnLoad(int groupNo)
		{
            // Queues every prefab this screen instantiates, including those of the detail event,
            // before OnLoaded creates anything.
            resourceLoader.LoadRsPrefab(DEPENDENCY_FORMATION_TEXTURES_NAME);
			resourceLoader.LoadRsPrefab(TeamEditCharacterDetail.MenuNames);
			resourceLoader.LoadRsPrefab(CARD_NAME);
            resourceLoader.LoadRsPrefab(SPECIAL_TECHNIQUE_PREFAB_NAME);
			resourceLoader.LoadRsPrefab(EFFECT_SMOKE);
			resourceLoader.LoadRsPrefab(MenuNames);
		}

		protected override void OnLoaded(int groupNo)
		{
			// The home footer is closed while this screen is shown.
			Work.home.CloseFooter ();

            for (int i = 0; i < 6; i++)
            {
                // Each slot gets its own MenuCharacter task, drawn just above the menus and hidden
                // until SetTeamMember gives it a character.
                f_teamMemberCharacters[i] = AddTask(typeof(MenuCharacter)) as MenuCharacter;
                f_teamMemberCharacters[i].SetDepth(f_menuDepth + 1);
                f_teamMemberCharacters[i].Hide();
            }

            // The dragged mini character uses the fixed depth 286, so it appears above the 256–260
            // range used by the bottom menu and cards.
            f_selectCharacter = AddTask(typeof(MenuCharacter)) as MenuCharacter;
            f_selectCharacter.SetDepth(286);
            f_selectCharacter.Hide();

			//煙エフェクトスプライト生成
			for (int i = 0; i < 6; i++)
			{
				// Smoke effects stay hidden until a slot gains a character. Init positions them on
				// the null_chara markers.
				f_effectSmokeSprites [i] = graphic.AddMenuSprite (typeof(MenuSprite));
                f_effectSmokeSprites[i].Hide();
                f_effectSmokeSprites[i].SetData(EFFECT_SMOKE);
                f_effectSmokeSprites[i].SetDepth(f_menuDepth + 10, "animation");
            }

            // The shared floating combination sprite also uses depth 286, and it stays hidden
            // until a combination is dragged or its detail is shown.
            f_selectCombinationSprite = graphic.AddMenuSprite(typeof(MenuSprite));
            InitCombinationSprite(f_selectCombinationSprite, 286);
            f_selectCombinationSprite.Hide("check");
            f_selectCombinationSprite.Hide();

			// The order matters. The card list and team arrays must exist before SetTeamMember,
			// and the special-technique list must be built before Init sizes the menu array with
			// one extra menu per technique.
			SetCharacterInfoSortInList ();
			SetCharacterInfoInList ();
			SetTeamInfoInArray ();
            SetSpecialTechniqueInList();
            SetRecommendedInArray ();

			Init ();

            // Switches the current team's tab to its "_on" sprite. The team-switch handler later
            // swaps the sprites again when another tab is chosen.
            SetSprite("btn_formation_set_" + (f_teamEditIndex + 1) + "_on", 0, ("1"), "button_formation_" + (f_teamEditIndex + 1));

			// 組み合わせ説明文
			Hide(MENU_UI_BOTTOM_SET, "text_1");
			// The empty-list message for the set menu is filled in now but stays hidden until
			// OnOpened or CreateCombinationPanel decides it is needed.
			SetText(Data.GetSystemText(SYSTEM_TEXT_ID_COMBINATION_NONE + ""), MENU_UI_BOTTOM_SET, "text_1");
			SetDepth(GetDepth(MENU_UI_BOTTOM) + 1, MENU_UI_BOTTOM_SET);

            // Fills the slots, check marks and leader for the current team. It also calls
            // CheckCombination and CheckCombinationID(−1), so combinations whose members are
            // missing are dropped from the start.
            SetTeamMember(f_teamEditIndex);	//パーティー編成変更
            UpdateFilterType();
			// All cards start unloaded, so this also starts the CreateCharacterPanel coroutine,
			// which loads textures and creates card sprites over the next frames.
			SortCharacter (f_sortType);
            ResetScroll();
			SetCharacterInfoInCard();

            // Cards created by CreatePanelSprite during opening hide themselves. They, and the
            // cards hidden below, are shown again by UpdatePanelShown in OnOpened.
            Open(0);

            // スプライトを非表示にしておく
            for (int i = 0; i < f_panelInfos.Count; i++)
            {
                // Card sprites may not exist yet, because CreateCharacterPanel creates them
                // lazily.
                if (f_panelInfos[i].menuSprite != null)
                {
                    f_panelInfos[i].menuSprite.Hide();
                }
            }

            // Technique buttons are hidden until the technique view is opened.
            for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
            {
                Hide(i + MENU_NUM);
            }

            //組合せソケットを生成
            for (int i = 0; i < f_combinationSprites.Length; i++)
            {
                // Each socket is parented to set_1, set_2 or set_3 inside the combination menu and
                // centred on it, so its position follows the menu layout.
                f_combinationSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
                InitCombinationSprite(f_combinationSprites[i], f_menuDepth + 1, "combination_set_" + i);
                f_combinationSprites[i].SetParent(f_menuSprites[MENU_COMBINATION].GetGameObject("base", "set_" + (i + 1)));
                f_combinationSprites[i].SetPosition(0.0f, 0.0f, 0.0f);
                f_combinationSprites[i].Hide("check");
                f_combinationSprites[i].Hide();
            }

            // Both combination menus start hidden. button_sort_7 shows MENU_COMBINATION, and a tap
            // on a combination card shows the detail menu.
            Hide(MENU_COMBINATION);
            Hide(MENU_COMBINATION_DETAIL);
			
            // If no network request is pending, the wipe-in starts now. Otherwise the EventList
            // reply starts it once loading has finished.
            if (!f_connected && !Network.IsConnecting())
            {
                f_connected = true;
                Work.wipe.WipeIn (20);
            }
		}

        /// <summary>
        /// Runs after the open. If the wipe is not yet back to normal, WaitWipe polls and calls
        /// this method again, so the setup below runs once the wipe has finished.
        /// </summary>
        protected override void OnOpened(int groupNo)
        {
			//表示されるカードだけ表示
			UpdatePanelShown(-1, true);

			//ワイプが終了しバトル終了の音楽が流れ終わった時チュートリアル表示
			if (Work.wipe.GetPlayMode () == Wipe.PlayMode.Normal)
            {
				// Starts the screen's menu voice together with the special-technique texture
				// loading.
				Work.voice.menu.Play (Voice.Menu.MakeGroup);

                // 特殊技のテクスチャをロード
                StartCoroutine("LoadSpecialTechniqueTexture");

                // The set menu's message is made visible inside a menu that is hidden right away,
                // so it only appears when MENU_UI_BOTTOM_SET is shown later.
                Show(MENU_UI_BOTTOM_SET, "text_1");
                Hide(MENU_UI_BOTTOM_SET);

                // Both tutorials lock every input and let the tutorial pages unlock it step by
                // step. Outside tutorials, editing, buttons, back key and scroll are all enabled.
                switch (f_tutorialIndex)
                {
                // Tutorial 21 starts at its page 1. OnTutorialPageEnded then places the swipe
                // guide and sets f_editEnable.
                case 21:
                    // チュートリアルメッセージ処理開始
                    SetTutorialID(21, 1, 1, true, true);

                    //ドラッグキャンセル禁止
                    f_editEnable = false;

                    // 操作禁止
                    DisableButton();

                    //動作禁止
                    Task.DisableBackKey(BACK_KEY_GROUP);
                    DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                    break;

                // Tutorial 301 starts at page 0 and only shows messages. When it ends,
                // OnTutorialPageEnded unlocks everything.
                case 301:	//パーティー編成 読み込み完了後チュートリアル
                    //チュートリアルメッセージ処理開始
                    SetTutorialID(301, 0, 1, true, true);

                    //ドラッグキャンセル禁止
                    f_editEnable = false;

                    // 操作禁止
                    DisableButton();

                    //動作禁止
                    Task.DisableBackKey(BACK_KEY_GROUP);
                    DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                    break;

                default:
                    // ドラッグキャンセル開始
                    f_editEnable = true;

                    // 操作開始
                    EnableButton();

                    //カードリストのスクロール開始
                    Task.EnableBackKey(BACK_KEY_GROUP);
                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                    break;
                }
            }
			//それ以外の場合ワイプを待つコルーチンに移行し、ほかの動作を防ぐ
			else
            {
                // Defers the whole OnOpened setup, so no input opens while the wipe is still
                // playing.
                StartCoroutine("WaitWipe", groupNo);
            }
        }

        // ワイプを待つコルーチン
        private IEnumerator WaitWipe(int groupNo)
        {
            // Waits until the wipe is in its normal mode and no longer playing, the same state
            // OnOpened checks.
            while (Work.wipe.GetPlayMode() != Wipe.PlayMode.Normal || Work.wipe.IsPlaying())
            {
                yield return null;
            }

            // Re-entering OnOpened is safe because the wipe is now normal, so this path cannot
            // start another wait.
            OnOpened(groupNo);
        }

        protected override void OnLastClosed()
        {
            // While the technique view is active f_sortType is None, so the sort type saved before
            // switching is persisted instead.
            Work.deviceSaveData.teamEditSortType = ((f_sortType == SortType.None) ? f_saveSortType : f_sortType);
            Work.deviceSaveData.teamEditSortOrder = f_orderType;
            Work.deviceSaveData.teamEditFilterTypes = f_filterTypes;
            Work.deviceSaveData.teamEditGroupType = f_groupFilterType;
            Work.deviceSaveData.Save();

            // Stops every coroutine that could still touch sprites after the screen is gone: card
            // loading, technique textures, socket textures and the floating combination image.
            StopCoroutine("LoadSpecialTechniqueTexture");
            StopCoroutine("CreateCharacterPanel");

            for (int i = 0; i < 3; i++)
            {
                if (f_combinationCoroutines[i] != null)
                {
                    StopCoroutine(f_combinationCoroutines[i]);
                }
            }

			if(f_selectCombinationCoroutine != null)
			{
				StopCoroutine(f_selectCombinationCoroutine);
			}

            StopCoroutine("SetCombinationTextures");

            // Gives progress control back to the resource loader, since OnReady set it to Manual.
            resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
			Exit(f_exitCode);
        }

        protected override void OnEventBegin(string taskName)
        {
            switch (taskName)
            {
            // The detail event covers the whole screen, so every menu and button is hidden and
            // input is disabled until OnEventEnded restores it.
            case "TeamEditCharacterDetail":
                Hide(MENU_UI_BOTTOM_SET);
                Hide(MENU_UI_BOTTOM);
                Hide(MENU_UI_CENTER);
                Hide(MENU_UI_TOP);

                Hide(MENU_BUTTON_HOME);
                Hide(MENU_BUTTON_BACK);

                // 選択中のものだけEnable状態で非表示にしておく
                f_selectCharacter.ShowParentDisable();
                // ShowParentDisable and then Hide is used on the dragged and slot characters;
                // OnEventEnded undoes it with ShowParentEnable and shows only occupied slots.
                f_selectCharacter.Hide();

                for (int i = 0; i < 6; i++)
                {
                    f_teamMemberCharacters[i].ShowParentDisable();
                    f_teamMemberCharacters[i].Hide();
                }

                DisableButton();

                Task.DisableBackKey(BACK_KEY_GROUP);
                DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                break;
            }
        }

        protected override void OnEventEnded(string taskName)
        {
            switch (taskName)
            {
            case "TeamEditCharacterDetail":
                // Restores the bottom menu matching the list type that was showing when the detail
                // opened.
                if (f_drawCardType == DRAW_CARD_TYPE_CHARACTER)
                {
                    Show(MENU_UI_BOTTOM);
                }
                else
                {
                    Show(MENU_UI_BOTTOM_SET);
                }

                Show(MENU_UI_CENTER);
                Show(MENU_UI_TOP);

                Show(MENU_BUTTON_HOME);
                Show(MENU_BUTTON_BACK);

                if (f_panelInfos[f_detailSelectListIndex].badgeShown)   //new表示してういたら
                {
                    f_panelInfos[f_detailSelectListIndex].badgeShown = true;

                    ServerSaveData.CharaStatus status = Work.serverSaveData.GetCharaStatus(f_panelInfos[f_detailSelectListIndex].ID);
                    // A card still unread on the server changes to "R" locally, and its unique ID
                    // is queued so that the exit request reports the change.
                    if (status.readStatus == "N")
                    {
                        status.readStatus = "R";
                        f_newCardReadCharaID.Add(status.uniqueID);
                    }
                }

                // The card sprite exists only once it has been created, so the NEW badge is hidden
                // only when there is a sprite.
                if (f_panelInfos[f_detailSelectListIndex].menuSprite != null)   //スクロールしてたら
                {
                    f_panelInfos[f_detailSelectListIndex].menuSprite.Hide("new");
                }

                f_selectCharacter.ShowParentEnable();
                for (int i = 0; i < 6; i++)
                {
                    f_teamMemberCharacters[i].ShowParentEnable();
                    // Only slots that hold a character are shown again. Empty slots keep their
                    // hidden MenuCharacter.
                    if (f_editMemberIDs[i] != -1)
                    {
                        f_teamMemberCharacters[i].Show();
                    }
                }

                //ドラッグキャンセル開始
                f_editEnable = true;

                // 操作開始
                EnableButton();

                //カードリストのスクロール開始
                Task.EnableBackKey(BACK_KEY_GROUP);
                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

                // Exit code 1 from the detail view leaves for home through the normal save path.
                // Exit code 0 just continues editing.
                switch (f_characterDetail.GetExitCode ())
                {
                // ケースで分けるのは、今後、イベント終了コードに別の意味を持たせる可能性を考慮し、今のうちに分けておくため
                case 0:
				break;

                //gclへ遷移
                case 1:
					f_exitCode = EXIT_CODE_HOME;
					CheckConnectAndError();
				break;
                }
                break;

            // The OK dialog only reports a problem, so closing it simply gives editing back.
            case "OKDialog":
                //ドラッグキャンセル開始
                f_editEnable = true;

                // 操作開始
                EnableButton();

                //動作開始
                Task.EnableBackKey(BACK_KEY_GROUP);
                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                break;
            // Exit code 0 is the confirm button. The list is rebuilt only when the group changed
            // or when the technique view was showing, because the technique view first switches
            // back to character cards.
            case "GroupFilterDialog":
                if (f_groupFilterDialog.GetExitCode() == 0)   //確定ボタンを押したら
                {
                    Define.Group groupType = f_groupFilterDialog.GetSelectGroup();
                    if (f_groupFilterType != groupType || f_drawCardType == DRAW_CARD_TYPE_SPECIAL_TECHNIQUE)
                    {
                        if (f_drawCardType == DRAW_CARD_TYPE_SPECIAL_TECHNIQUE)
                        {
                            // Called with the current technique type, ChangeDrawCardType switches
                            // the view back to CHARACTER.
                            ChangeDrawCardType(f_drawCardType); //組合わせを通常のキャラクターに戻す
                        }

                        f_groupFilterType = groupType;
                        UpdateFilterType(); //グループのフィルターをかける
                        SortCharacter(f_sortType);
                        ResetScroll();
                        SetCharacterInfoInCard();
                    }
                }

                //ドラッグキャンセル開始
                f_editEnable = true;

                // 操作開始
                EnableButton();

                //スクロール開始
                Task.EnableBackKey(BACK_KEY_GROUP);
                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                break;
            // Exit code 0 confirms. Order and filters are applied before SortCharacter, so the
            // sort runs on the final shown set and its tie-breaks use the new order.
            case "SortDialog":
                if (f_sortDialog.GetExitCode() == 0)  //確定ボタンを押したら
                {
                    if (f_drawCardType == DRAW_CARD_TYPE_SPECIAL_TECHNIQUE)
                    {
                        ChangeDrawCardType(f_drawCardType); //組合わせを通常のキャラクターに戻す
                    }
                    f_orderType = f_sortDialog.GetOrderType();
                    f_filterTypes = f_sortDialog.GetFilterTypes();
                    UpdateFilterType(); //属性、武器フィルター
                    SortCharacter(f_sortDialog.GetSortType());
                    ResetScroll();
                    SetCharacterInfoInCard();
                }
                //ドラッグキャンセル開始
                f_editEnable = true;

                // 操作開始
                EnableButton();

                //スクロール開始
                Task.EnableBackKey(BACK_KEY_GROUP);
                EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                break;
            }
        }

        /// <summary>
        /// For the listed error codes, editing and input are enabled again so the player can
        /// correct the party and try to leave again. For any other code, input stays disabled as
        /// CheckConnectAndError left it.
        /// </summary>
        protected override void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase)
        {
            switch (apiType)
            {
                case Network.ApiType.PartyRegistry:
                    PartyRegistry partyRegistry = (PartyRegistry)apiBase;
                    Network.ErrorCode errorCode = Network.GetErrorCode(partyRegistry);

                    switch (errorCode)
                    {
                        // Validation failures for the party registration, such as bad team or
                        // character IDs or invalid combinations, plus general request errors, all
                        // lead to the same recovery.
                        case Network.ErrorCode.TeamIDInvalid:        //チームID
                        case Network.ErrorCode.CharacterIDInvalid: //キャラクターID
                        case Network.ErrorCode.UsageProhibitedCharacter:  //所持していないキャラのIDが入っていた
                        case Network.ErrorCode.CombinationCharacterNotExists:    //同名キャラクターがパーティ内に２人以上
                        case Network.ErrorCode.CombinationIDInvalid:     //組合わせIDが無効
                        case Network.ErrorCode.SystemError:
                        case Network.ErrorCode.ParamInvalid:
                        case Network.ErrorCode.UrlNotExists:
                        case Network.ErrorCode.EncodeInvalidFormat:
                        case Network.ErrorCode.ParamSizeOver:
                        case Network.ErrorCode.Authentication:
                            //ドラッグキャンセル開始
                            f_editEnable = true;
                            EnableButton();
                            Task.EnableBackKey(BACK_KEY_GROUP);
                            EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            break;
                    }
                    break;
                // The PartySelect errors get the same recovery, except that
                // UsageProhibitedCharacter is not in this list.
                case Network.ApiType.PartySelect:
                    PartySelect partySelect = (PartySelect)apiBase;
                    Network.ErrorCode errorCode2 = Network.GetErrorCode(partySelect);

                    switch (errorCode2)
                    {
                        case Network.ErrorCode.SystemError:
                        case Network.ErrorCode.ParamInvalid:
                        case Network.ErrorCode.UrlNotExists:
                        case Network.ErrorCode.EncodeInvalidFormat:
                        case Network.ErrorCode.ParamSizeOver:
                        case Network.ErrorCode.Authentication:
                        case Network.ErrorCode.TeamIDInvalid:  //チームID
                        case Network.ErrorCode.CharacterIDInvalid: //キャラクターID
                        case Network.ErrorCode.CombinationCharacterNotExists:   //同名キャラクターがパーティ内に２人以上
                        case Network.ErrorCode.CombinationIDInvalid:     //組合わせIDが無効
                            //ドラッグキャンセル開始
                            f_editEnable = true;
                            EnableButton();
                            Task.EnableBackKey(BACK_KEY_GROUP);
                            EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                            break;
                    }
                    break;
            }
        }

        protected override void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase)
        {
            switch(apiType)
            {
            // After a party is saved, a tutorial run first saves tutorial progress, and
            // OnTutorialSaveConnectEnded then calls EndProcessing. Outside tutorials the screen
            // closes right away.
            case Network.ApiType.PartyRegistry:
                switch (f_tutorialIndex)
                {
                case 21:
                case 301:
                    Work.tutorial.Save ();
                    break;

                default:
			        EndProcessing();
                    break;
                }
                break;

            case Network.ApiType.PartySelect:
                switch (f_tutorialIndex)
                {
                case 21:
                case 301:
                    Work.tutorial.Save ();
                    break;

                default:
                    EndProcessing();
                    break;
                }
                break;
 
            // Copies the event IDs into the CryptArray. The first ID is treated as the active
            // event for every event check on this screen.
            case Network.ApiType.EventList:
                EventList eventList = (EventList)apiBase;
                Work.eventIDs = new CryptArray<CryptInt, int>(eventList.response.eventId.Count);
				for (int i = 0; i < Work.eventIDs.Length; ++i)
				{
					Work.eventIDs[i] = eventList.response.eventId[i];
				}

				if (Work.eventIDs.Length > 0)
                {
                    Work.eventInfo = Data.GetEventInfo(Work.eventIDs[0]);

					// ローカルで行動可能時間を更新する必要があるので、行動期限（UNIX時間）を取得する
					// （行動可能な時刻を計算するためのAPIが本API以外にはないため）
					Work.eventEndTime = Date.GetUnixTime(System.DateTime.Parse(Work.eventInfo.endDay + " " + Work.eventInfo.endTime).Ticks);
				}
				else
                {
                    Work.eventInfo = null;
                }

                // Adds any open area missing from the local save, together with the open stages of
                // that area that are not already recorded.
                for (int h = 0; h < eventList.response.openAreaId.Count; h++)
                {
                    if (Work.serverSaveData.GetAreaStatus(eventList.response.openAreaId[h]) == null)
                    {
                        ServerSaveData.AreaStatus area = new ServerSaveData.AreaStatus();
                        area.ID = eventList.response.openAreaId[h];
                        Work.serverSaveData.AddAreaStatus(area);

                        for (int i = 0; i < eventList.response.openStage.Count; i++)
                        {
                            if (eventList.response.openStage[i].areaId == eventList.response.openAreaId[h] && area.GetStageStatus(eventList.response.openStage[i].stageId) == null)
                            {
                                ServerSaveData.StageStatus status = new ServerSaveData.StageStatus();
                                status.ID = eventList.response.openStage[i].stageId;
                                area.stageStatusList.Add(status);
                            }
                        }
                    }
                }

                // Starts the wipe-in once, and only when no resource for this screen is still
                // unloaded. Otherwise OnLoaded starts it.
                if (!f_connected && resourceLoader.SearchNumResourcesOfNotLoaded(this) == 0)
                {
                    f_connected = true;
                    Work.wipe.WipeIn(20);
                }
                break;
            }

			return;
		}

		// チュートリアルの進行が終了した時にコールされます
		protected override void OnTutorialPageEnded(int tutorialID, int phaseNo)
		{
			// Tutorial 21 has two prompts. After page 1 a swipe guide is shown from the third card
			// to the third slot, and after page 2 a finger points at the back button.
			if (tutorialID == 21)
			{
                switch (phaseNo)
                {
                case 1:
                    //杏音の位置にフキダシを出す
                    Vector3 poss;
                    // The card position is the grid x plus two cell widths, and the y is the
                    // negated scroll view y. For example, with grid x = 10 and cell width 120 the
                    // guide starts at x = 250.
                    poss.x = GetPosition (MENU_UI_BOTTOM, "grid").x + (f_defaultUIGrid.cellWidth * TUTORIAL_CHARA_INDEX);
                    poss.y = GetPosition (MENU_UI_BOTTOM, SCROLL_NAME).y * -1.0f;
                    poss.z = 0.0f;

                    //杏音の位置にスワイプを生成
                    Work.tutorial.OpenSwipe (poss, GetPosition (MENU_UI_CENTER, "null_chara_3"), 1088);

                    // Dragging is enabled only after the swipe guide is in place. TouchStatusEnd
                    // then allows drops only on slots other than 0 and 1.
                    f_editEnable = true;
                    break;

                case 2:
                    //戻るボタンの位置にフキダシを出す
                    Vector3 _poss;
                    // The finger prompt uses the world position of the back button's "button"
                    // object.
                    _poss.x = GetGameObject (MENU_BUTTON_BACK, "button").transform.position.x;
                    _poss.y = GetGameObject (MENU_BUTTON_BACK, "button").transform.position.y;
                    _poss.z = 0.0f;

                    //戻るボタンの位置にフキダシを生成
                    Work.tutorial.OpenFingerLow (_poss, 1088);

                    // 戻るボタン許可
                    EnableButton(MENU_BUTTON_BACK);

                   //戻るボタン処理許可
                    Task.EnableBackKey(BACK_KEY_GROUP);
                    break;
                }
			}
            else if (tutorialID == 301)	//パーティー編成
            {
				// チュートリアル終了
                f_editEnable = true;
                // Tutorial 301 is messages only, so when any of its pages ends, everything is
                // unlocked.
                EnableButton ();
                Task.EnableBackKey (Task.BackKeyGroup.A);
				EnableScroll (MENU_UI_BOTTOM, SCROLL_NAME);
            }
        }

		// チュートリアルセーブ通信が終了した時にコールされます
		protected override void OnTutorialSaveConnectEnded(int tutorialID)
		{
			// Records the tutorial as done locally and then runs the normal exit, because the
			// tutorial save replaced the EndProcessing call.
			Work.serverSaveData.AddTutorialID(tutorialID);
			EndProcessing();
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Kept for EndProcessing, which starts the wipe-out from the pressed button. Every
			// branch that does not leave the screen resets both values.
			f_decidedButtonName = buttonName;
			f_decidedButtonIndex = spriteIndex;

			switch (spriteIndex)
			{
				// Home sets the exit code and goes through the same validation and save path as
				// the back button.
				case MENU_BUTTON_HOME:
					f_exitCode = EXIT_CODE_HOME;
					CheckConnectAndError();
					break;
				case MENU_BUTTON_BACK:
					// On the combination screen, back closes the detail view or the combination
					// screen instead of leaving.
					if (f_drawCardType == DRAW_CARD_TYPE_COMBINATION)
					{
						//ドラッグキャンセル開始編集をキャンセルして前の画面に戻る
						BackCombinationScreen();
					}
					else
					{
						f_exitCode = EXIT_CODE_CLASS_ROOM;

						// 操作禁止
						DisableButton();

						Task.DisableBackKey(BACK_KEY_GROUP);
						DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

						// In tutorial 21 the first team is saved from the working slots before
						// validation, and the finger prompt on the back button is removed.
						switch (f_tutorialIndex)
						{
							case 21:
								// チュートリアル用戻るボタン非表示コマンド
								Work.tutorial.CloseFingerLow ();
								SaveEditMember( f_teamEditIndex );
								CheckConnectAndError();
								break;
							default:
								CheckConnectAndError();
								break;
						}
					}
					break;
                // Sort and filter buttons live in the bottom menu. Pressing one disables editing
                // while its dialog is open, and OnEventEnded re-enables it.
                case MENU_UI_BOTTOM:
                {
                    f_decidedButtonName = null;
                    f_decidedButtonIndex = -1;

                    switch (buttonName)
                    {
						//所属フィルター
						case "button_sort_4":
							f_editEnable = false;
							DisableButton();
							Task.DisableBackKey(BACK_KEY_GROUP);
							DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

							f_groupFilterDialog = CreateEvent(typeof(GroupFilterDialog)) as GroupFilterDialog;
							f_groupFilterDialog.InitParam(f_groupFilterType);
							break;
						//並び替え
						case "button_sort_5":
							f_editEnable = false;
							DisableButton();
							Task.DisableBackKey(BACK_KEY_GROUP);
							DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

							f_sortDialog = CreateEvent(typeof(SortDialog)) as SortDialog;
							// The dialog gets the saved sort type when the technique view is
							// active, so it never shows None as the current sort.
							f_sortDialog.InitParam(((f_sortType == SortType.None) ? f_saveSortType : f_sortType), f_orderType, f_filterTypes);
							break;
						//特殊技とキャラクターの表示切替
						case "button_sort_6":
							// The first press switches to the technique view. The sort type is
							// stashed and set to None, and CheckCombination marks techniques whose
							// members are all in the party. The second press restores filtering
							// and the stashed sort.
							if (f_drawCardType == DRAW_CARD_TYPE_CHARACTER)
							{
								ChangeSortSprite(SortType.None, f_sortType);
								f_saveSortType = f_sortType;
								f_sortType = SortType.None;
								Hide(MENU_UI_BOTTOM, "text_1");
								SetColor(Color.white, MENU_UI_BOTTOM, "b1");
								ChangeDrawCardType(f_drawCardType);
								ResetScroll();
								CheckCombination();
								SetCharacterInfoInCard();
							}
							else
							{
								ChangeDrawCardType(f_drawCardType);
								UpdateFilterType();
								SortCharacter(f_saveSortType);
								ResetScroll();
								SetCharacterInfoInCard();
							}
							break;
						//組合せ画面を開く
						case "button_sort_7":
							// Stops background card loading while the combination screen is shown.
							// BackCombinationScreen restarts it if any card is still unloaded.
							for (int i = 0; i < f_panelInfos.Count; i++)
							{
								if (f_panelInfos[i].loaded == false)
								{
									StopCoroutine("CreateCharacterPanel");
									break;
								}
							}

							// Remembers which list was showing, so that BackCombinationScreen can
							// return to it.
							f_lastDrawCardType = f_drawCardType;
							f_drawCardType = DRAW_CARD_TYPE_COMBINATION;
							Show(MENU_COMBINATION);
							Show(MENU_UI_BOTTOM_SET);
							Hide(MENU_UI_BOTTOM, "set");
							Hide(MENU_UI_BOTTOM, "button_sort_4");
							Hide(MENU_UI_BOTTOM, "button_sort_5");
							Hide(MENU_UI_BOTTOM, "button_sort_6");
							Hide(MENU_UI_BOTTOM, "button_sort_7");
							Hide(MENU_UI_BOTTOM, SCROLL_NAME);
							Hide(MENU_UI_BOTTOM, "text_1");
							Hide(MENU_UI_CENTER);
							Hide(MENU_UI_TOP, "button_formation_0");
							Hide(MENU_UI_TOP, "button_formation_1");
							Hide(MENU_UI_TOP, "button_formation_2");
							Hide(MENU_UI_TOP, "button_formation_3");
							Hide(MENU_UI_TOP, "button_formation_4");
							Hide(MENU_UI_TOP, "button_formation_5");
							Hide(MENU_LEADER);
							SetSprite("title_formation_set", MENU_UI_TOP, "title");

							// Team characters are hidden while the combination screen is shown, so
							// they do not overlap the sockets.
							for (int i = 0; i < f_teamMemberCharacters.Length; i++)
							{
								f_teamMemberCharacters[i].ShowParentDisable();
								f_teamMemberCharacters[i].Hide();
							}

							for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
							{
								Hide(MENU_NUM + i);
							}

							// Puts the set scroll back to its initial clip and position before the
							// combination cards are built into its grid.
							DisableScrollSpring(SCROLL_NAME, MENU_UI_BOTTOM_SET);
							SetScrollClipRange(f_initScrollClipRanges[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);
							SetScrollClipOffset(f_initScrollClipOffsets[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);
							SetPosition(f_initScrollPositions[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);

							// Builds the buildable combination cards and loads the socket images
							// at the same time; both continue over later frames.
							StartCoroutine("CreateCombinationPanel");
							StartCoroutine("SetCombinationTextures");
							break;
                    }
                    break;
                }
                case MENU_UI_TOP:
                {
                    f_decidedButtonName = null;
                    f_decidedButtonIndex = -1;

                    switch (buttonName)
                    {
						//おすすめ編成
						case "button_formation_0":
							// Replaces the current team with the recommended one, saves it into
							// f_teamMemberIDs, and redraws it through SetTeamMember.
							SetRecommendedTeamMember();
							SaveEditMember(f_teamEditIndex);
							SetTeamMember(f_teamEditIndex);
							break;
						//パーティー切替
						case "button_formation_1":
						case "button_formation_2":
						case "button_formation_3":
						case "button_formation_4":
						case "button_formation_5":
							// The old tab is switched off and the current slots are saved before
							// f_teamEditIndex changes. For example, "button_formation_3" gives
							// index 3 − 1 = 2, the third team.
							SetSprite("btn_formation_set_" + (f_teamEditIndex + 1), MENU_UI_TOP, "1", "button_formation_" + (f_teamEditIndex + 1));
							SaveEditMember(f_teamEditIndex);
							f_teamEditIndex = int.Parse(buttonName.Replace("button_formation_", string.Empty)) - 1;
							SetSprite("btn_formation_set_" + (f_teamEditIndex + 1) + "_on", MENU_UI_TOP, "1", "button_formation_" + (f_teamEditIndex + 1));
							SetTeamMember(f_teamEditIndex);
							break;
                    }
                    break;
                }
				// The leader diamond is moved by dragging in the touch handlers, so its press does
				// nothing here.
				case MENU_LEADER:
					f_decidedButtonName = null;
					f_decidedButtonIndex = -1;
					break;
				default:
					f_decidedButtonName = null;
					f_decidedButtonIndex = -1;
                    // Technique buttons are named "button_card_set_N" in Init, and N is the index
                    // into f_specialTechniqueInfoList. f_setSelectEnable limits each touch to one
                    // press and is cleared when the touch starts swiping.
                    if (buttonName.IndexOf(GetCardSetName()) > -1 && f_setSelectEnable)
                    {
                        f_setSelectEnable = false;
                        sound.effect.PlayOneShot (Constant.SE_DECISION1);

                        int number = int.Parse(buttonName.Replace(GetCardSetName(), string.Empty));
                        bool set = SetSpecialTechniqueTeamMember(number);
                        f_specialTechniqueInfoList[number].selected = set;
                    }
					break;
			}
		}

		/// <summary>
		/// Behaves like the back button. Its sound is played here directly, and the decided button
		/// is cleared, so the wipe-out has no button to start from.
		/// </summary>
		protected override void OnBackKey()
        {
            //Backボタン効果音シールがセットされているため再生を試みる
            sound.effect.PlayOneShot(Constant.SE_CANCEL);

            if (f_drawCardType == DRAW_CARD_TYPE_COMBINATION)
            {
                //ドラッグキャンセル開始編集をキャンセルして前の画面に戻る
                BackCombinationScreen();
            }
            else
            {
                f_decidedButtonName = null;
                f_decidedButtonIndex = -1;
                f_exitCode = EXIT_CODE_CLASS_ROOM;

                // 操作禁止
                DisableButton();

                Task.DisableBackKey(BACK_KEY_GROUP);
                DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

                switch (f_tutorialIndex)
                {
                    case 21:
                        // チュートリアル用戻るボタン非表示コマンド
                        Work.tutorial.CloseFingerLow();
                        SaveEditMember(f_teamEditIndex);
                        CheckConnectAndError();
                        break;
                    default:
                        CheckConnectAndError();
                        break;
                }
            }
        }

        //////////////////////////////////////////////////
        
        // シーン初期化
        private void Init()
		{
            // The list of read NEW cards restarts empty each time the screen initialises.
            f_newCardReadCharaID.Clear(); //記録を全リセット

            //以下データ設置
            string[] menuNames = new string[MENU_NUM + f_specialTechniqueInfoList.Count];
			// The menu list is the fixed menus followed by one copy of the technique prefab for
			// each technique, matching the MENU_NUM + i indices used elsewhere.
			for (int i = 0; i < MENU_NUM; i++)
			{
				menuNames[i] = MenuNames[i];
			}
			int firstSetMenuIndex = MENU_NUM;
            for (int j = 0; j < f_specialTechniqueInfoList.Count; j++)
			{
				menuNames[j + firstSetMenuIndex] = SPECIAL_TECHNIQUE_PREFAB_NAME;
			}

            SetData(menuNames
                , (0)
                , true
                , true
                , true
			);

			//ボトムにあるUIをそろえる
            SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_BUTTON_BACK);

            // Both UIGrids are disabled so they do not reposition children. Their cellWidth is
            // only used as spacing by ResetScroll, CreatePanelSprite and CreateCombinationPanel.
            GameObject gridObject = GetGameObject(MENU_UI_BOTTOM, "grid");

            if (gridObject != null) {
                f_defaultUIGrid = gridObject.GetComponent<UIGrid>();
                f_defaultUIGrid.enabled = false;
            }

            gridObject = GetGameObject(MENU_UI_BOTTOM_SET, "grid");

            if (gridObject != null) {
                f_combinationUIGrid = gridObject.GetComponent<UIGrid>();
                f_combinationUIGrid.enabled = false;
            }

            // The scroll view's momentum decides in UpdatePanelShown whether visibility needs
            // updating in a given frame.
            f_scrollView = GetGameObject(MENU_UI_BOTTOM, SCROLL_NAME).GetComponent<UIScrollView>();

            // Captures the initial clip range, clip offset and position of both scrolls, before
            // any scrolling, so ResetScroll can return to them.
            f_initScrollClipRanges[0] = GetScrollClipRange(MENU_UI_BOTTOM, SCROLL_NAME);
            f_initScrollClipOffsets[0] = GetScrollClipOffset(MENU_UI_BOTTOM, SCROLL_NAME);
            f_initScrollClipRanges[1] = GetScrollClipRange(MENU_UI_BOTTOM_SET, SCROLL_NAME);
            f_initScrollClipOffsets[1] = GetScrollClipOffset(MENU_UI_BOTTOM_SET, SCROLL_NAME);
            f_initScrollPositions[0] = GetPosition(MENU_UI_BOTTOM, SCROLL_NAME);
            f_initScrollPositions[1] = GetPosition(MENU_UI_BOTTOM_SET, SCROLL_NAME);

            // Shows the number of listed cards next to the number of owned characters. Both counts
            // are equal at this point, since every owned character has a card.
            SetNumberValue(f_maxCharacters, MenuSprite.AlignmentType.Right, false, MENU_UI_BOTTOM, "number_00_2", "possess_max");
            SetNumberValue(f_panelInfos.Count, MenuSprite.AlignmentType.Right, false, MENU_UI_BOTTOM, "number_00_2", "possess");

            SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_UI_BOTTOM);
            SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_UI_BOTTOM_SET);

            SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_UI_TOP);
            SetCorrectionMode(GraphicObject.CorrectionMode.Top, MENU_BUTTON_HOME);

            // Top and bottom menus sit at depth 256, and the home and back buttons one level above
            // them at 257.
            SetDepth(256, MENU_UI_TOP, null, null, true);
            SetDepth(257, MENU_BUTTON_HOME);

            SetDepth(256, MENU_UI_BOTTOM, null, null, true);
            SetDepth(257, MENU_BUTTON_BACK, MenuNames[MENU_BUTTON_BACK]);
			SetDepth (f_menuDepth + 5, MENU_UI_CENTER, "attack");
			SetDepth (f_menuDepth + 5, MENU_UI_CENTER, "attribute", "event");
			SetDepth (f_menuDepth + 5, MENU_UI_CENTER, "attribute", "normal");
			SetDepth (f_menuDepth + 5, MENU_LEADER);

            // Each technique button gets a decide sound, a name "button_card_set_i" that
            // OnButtonDecided parses, and a place in the set grid at x = cellWidth × i.
            for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
			{
				int setMenuIndex = i + firstSetMenuIndex;

				SetButtonSound(
                    SPECIAL_TECHNIQUE_PREFAB_NAME,
                    MenuSprite.ButtonStatus.Decided,
                    string.Empty,
                    setMenuIndex
				);

                SetName(GetCardSetName(i), setMenuIndex, SPECIAL_TECHNIQUE_PREFAB_NAME);
                SetParent(GetGameObject(MENU_UI_BOTTOM_SET, "grid"), setMenuIndex);
                SetPosition(f_combinationUIGrid.cellWidth * i, GetPosition(setMenuIndex).y, GetPosition(setMenuIndex).z, setMenuIndex);
                // Buttons sit one level above the bottom menu, and their check and transform parts
                // one level above the button.
                SetDepth((GetDepth(MENU_UI_BOTTOM) + 1), setMenuIndex);
                SetDepth((GetDepth(setMenuIndex) + 1), setMenuIndex, "check");
                SetDepth((GetDepth(setMenuIndex) + 1), setMenuIndex, "transform");
				
                Hide(setMenuIndex);
                Hide(setMenuIndex, "textures_chara");
            }

            //エフェクトを置く場所を設定
            for (int i = 0; i < 6; i++)
            {
                // Each smoke effect is placed on the slot marker null_chara_1 to null_chara_6.
                f_effectSmokeSprites[i].SetPosition(GetPosition(MENU_UI_CENTER, "null_chara_" + (i + 1)));
            }

            // Loads the three socket IDs of every team from the server save, filling missing
            // entries with −1. SetTeamInfoInArray runs earlier and adds a team status for any team
            // that was missing.
            for (int i = 0; i < 5; i++)
            {
                var team = Work.serverSaveData.GetTeamStatus(i+1);
                for(int j = 0; j < 3; j++)
                {
                    f_combinationIDs[i, j] = (j < team.combinationIDs.Count) ? team.combinationIDs[j] : -1;
                }
            }

            SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);
        }
		
		//キャラクター数を保存する
		private void SetCharacterInfoSortInList () 
		{
            // Counts owned characters for the maximum shown in the bottom menu.
            f_maxCharacters = Work.serverSaveData.GetCharaStatusList().Count;	//所持キャラクターの数を変数f_maxCharactersに代入
		}

		private void SetCharacterInfoInList()
		{
            // Builds one card entry per owned character. Attack and hit points are computed once
            // here at the character's level, so sorting does not look them up again.
            f_panelInfos.Clear();	//変数f_panelInfosを削除

			List<ServerSaveData.CharaStatus> status = Work.serverSaveData.GetCharaStatusList();

			for (int i = 0; i < status.Count; i++)
			{
				// status[i].ID is looked up as a master character ID, so card IDs and slot IDs use
				// the same ID space.
				CharacterInfo characterInfo = Data.GetCharacterInfo(status[i].ID);
				//リストに情報を入れる。@PanelInfoという名前で扱う
                PanelInfo info = new PanelInfo();
                info.ID = characterInfo.ID;
                info.characterID = characterInfo.characterID;
                info.upgradeID = characterInfo.upgradeID;
                info.lastGetDate = status[i].lastGetDt;
                info.sortOrder = characterInfo.sortOrder;
                info.attackPoint = Data.GetCharacterAttackPoint(characterInfo.ID, status[i].level);
                info.hitPoint = Data.GetCharacterHitPoint(characterInfo.ID, status[i].level);
                info.rarity = (int)characterInfo.rarity;
                info.level = status[i].level;
                info.maxLevel = status[i].maxlevel;
                info.group = (int)characterInfo.group;
                info.attribute = characterInfo.attribute;
                info.weaponType = characterInfo.weaponType;

                // Every card starts unloaded, unselected and shown. UpdateFilterType and
                // SetTeamMember adjust the shown and selected flags before drawing.
                info.loaded = false;
                info.selected = false;
                info.badgeShown = false;
                info.shown = true;
                f_panelInfos.Add(info);
			}
		}

		//設定するチームを呼び出す
		private void SetTeamInfoInArray()
		{
			// Runs for each of the five teams. The leader index starts at −1 and is set only when
			// a member's unique ID equals the saved leader.
			for(int i = 0; i < 5; i++)
			{
				f_leaderIndexes[i] = -1;
                // Server team numbers start at 1, while the arrays here start at 0.
                ServerSaveData.TeamStatus team = Work.serverSaveData.GetTeamStatus(i + 1);	// チーム情報

				//セーブがない場合の初期化
				if (team == null)
                {
                    // A missing team is created with all six character IDs set to 0 and stored, so
                    // later code can always find a team status for numbers 1 to 5.
                    team = new ServerSaveData.TeamStatus();
					team.teamNo = i + 1;

					for(int j = 0; j < 6; j++)
					{
						f_teamMemberIDs[i, j] = -1;
						team.characterIDs[j] = 0;
					}

                    Work.serverSaveData.AddTeamStatus(team);
				}
				//あった場合保存した内容で初期化
				else
                {
					for(int j = 0; j < 6; j++)
					{
                        //記録されていないか所持していないユニークIDだったら 保存されているチームから削除（未編成＝-1）する
                        if (team.characterIDs[j] == -1 || team.characterIDs[j] == 0)
                        {
                            f_teamMemberIDs[i, j] = -1;
                            continue;   //処理を切り、次のループへ
                        }
                        else
                        {
                            //不正なチームメンバーIDなら未編成にする
                            CharacterInfo characterInfo = Data.GetCharacterInfo(Work.serverSaveData.GetCharaMasterID(team.characterIDs[j]));
                            // A saved unique ID whose master ID has no character info is treated
                            // as an empty slot.
                            if (characterInfo == null)
                            {
                                f_teamMemberIDs[i, j] = -1;
                                continue;   //処理を切り、次のループへ
                            }
                        }

						//キャラクターIDは保存しているユニークIDにあるキャラクター情報で上書きする
						f_teamMemberIDs[i, j] = Work.serverSaveData.GetCharaMasterID(team.characterIDs[j]);

						//リーダーキャラあり
                        if (team.leader == team.characterIDs[j])
						{
							// The leader is saved as a unique ID, so it is matched against the raw
							// saved ID, and the slot index becomes the leader index.
							f_leaderIndexes[i] = j;	//リーダーIDを保存
						}
					}
				}

				// Snapshot of the socket IDs as loaded, with −1 where the save lists fewer than
				// three. CheckConnectAndError compares against it.
				for (int j = 0; j < 3; j++)
				{
					//セーブデータがあるか
					if (j < team.combinationIDs.Count)
                    {
						//キャラクター組合わせチームに保存
						f_initCombinationIDs[i, j] = team.combinationIDs[j];
					}
					else
                    {
						//キャラクター組合わせチームに-1保存
                        f_initCombinationIDs[i, j] = (-1);
					}
				}
			}

			// Copies the loaded leaders and members as a baseline. Any difference at exit means
			// PartyRegistry must be sent.
			f_saveLeaderIndexes[0] = f_leaderIndexes[0];
			f_saveLeaderIndexes[1] = f_leaderIndexes[1];
			f_saveLeaderIndexes[2] = f_leaderIndexes[2];
			f_saveLeaderIndexes[3] = f_leaderIndexes[3];
			f_saveLeaderIndexes[4] = f_leaderIndexes[4];

			for(int i = 0 ; i < 5 ; i++)
			{
				for(int j = 0; j < 6; j++)
				{
                    f_saveTeamMemberIDs[i, j] = f_teamMemberIDs[i, j];	//戦闘に戻る時に使用するコピー変数
				}
			}
			//現在のチーム
			f_teamEditIndex = Work.serverSaveData.currentTeamNo - 1;	//表示するパーティー取得

			// The working slots start as a copy of the current team, which is the server's
			// currentTeamNo − 1.
			for(int j = 0; j < 6; j++)
			{
                f_editMemberIDs[j] = f_teamMemberIDs[f_teamEditIndex, j];	//初めて表示する時に使用するコピー変数
			}
			
			//チュートリアルの時 初めての時
			if(f_tutorialIndex == 21)
			{
				// Tutorial 21 always edits the first team and clears slots 2 to 5 in both the team
				// array and the working copy, leaving only slots 0 and 1. The snapshot above was
				// taken earlier, so this counts as a change at exit.
				f_teamEditIndex = 0;
				for(int i = TUTORIAL_CHARA_INDEX; i < 6; i++)
				{
					f_teamMemberIDs[f_teamEditIndex, i] = -1;
					f_editMemberIDs[i] = -1;
				}
			}
		}

        private void SetSpecialTechniqueInList()
        {
            // A technique is listed only when every required character is owned. Each required ID
            // is matched first as a character ID (owned ID / 1000), then as an exact owned ID.
            List<CombinationInfo> combinationInfos = Data.GetCombinationInfos();
            ServerSaveData.CharaStatus ss = null;

            // fullPath[j] records that requirement j matched an exact owned ID rather than a
            // character ID.
            bool[] fullPath = new bool[] { false, false, false, false};
            for (int i = 0; i < combinationInfos.Count; i++)
            {
                CombinationInfo combinationInfo = combinationInfos[i];
                bool use = true;
                int number = 0;
                for (int j = 0; j < 4; j++)
                {
                    fullPath[j] = false;

                    // Entries equal to −1 or 0 mean no character is required in that position.
                    if (combinationInfo.characterIDs[j] != -1 && combinationInfo.characterIDs[j] != 0)
                    {
                        // For example, an owned ID of 123456 has character ID 123456 / 1000 = 123,
                        // so it meets a requirement of 123.
                        ss = Work.serverSaveData.GetCharaStatusList().Find(c => (c.ID / 1000) == combinationInfo.characterIDs[j]);
                        if (ss != null)
                        {
                            number++;
                            continue;
                        }
                        ss = Work.serverSaveData.GetCharaStatusList().Find(c => (c.ID) == combinationInfo.characterIDs[j]);
                        if (ss != null)
                        {
                            fullPath[j] = true;
                            number++;
                            continue;
                        }
                        // One unowned requirement rejects the whole technique.
                        use = false;
                        break;
                    }
                }
                if (use == true)
                {
                    // numPeople counts the non-empty requirements, which
                    // SetSpecialTechniqueTeamMember relies on to know how many slots the technique
                    // fills.
                    SpecialTechniqueInfo info = new SpecialTechniqueInfo();
                    info.ID = combinationInfo.ID;
                    info.numPeople = number;
                    info.selected = false;
                    info.type = 0;
                    info.name = combinationInfo.name;
                    info.detail = combinationInfo.propertyName;
                    info.texturePath = combinationInfo.filePath;
                    info.existTexture = false;
                    for (int j = 0; j < 4; j++)
                    {
                        info.fullPaths[j] = false;

                        if (combinationInfo.characterIDs[j] != -1 && combinationInfo.characterIDs[j] != 0)
                        {
                            if (fullPath[j])
                            {
                                info.fullPaths[j] = true;
                                ss = Work.serverSaveData.GetCharaStatusList().Find(c => (c.ID) == combinationInfo.characterIDs[j]);
                                info.sameCharacterIDs[j] = combinationInfo.characterIDs[j];
                                info.characterIDs[j] = ss.ID;
                                continue;
                            }

                            // For a character-level requirement, the best owned copy is chosen
                            // with CompareToCharacter: higher rarity, then higher attack, then
                            // higher level, then lower sortOrder.
                            List<ServerSaveData.CharaStatus> sslis = Work.serverSaveData.GetCharaStatusList().FindAll(c => (c.ID / 1000) == combinationInfo.characterIDs[j]);
                            sslis.Sort((a, b) =>
                            {
                                return CompareToCharacter(a, b);
                            });

                            info.sameCharacterIDs[j] = combinationInfo.characterIDs[j];
                            info.characterIDs[j] = sslis[0].ID;
                        }
                        else
                        {
                            info.sameCharacterIDs[j] = -1;
                            info.characterIDs[j] = -1;
                        }
                    }

                    f_specialTechniqueInfoList.Add(info);
                }
            }

            // Scrolling detection is enabled only when the list is longer than
            // SCROLL_DISABLE_SET_NUM.
            if(f_specialTechniqueInfoList.Count > SCROLL_DISABLE_SET_NUM)
            {
                f_setScrollEnable = true;
            }
        }

		//おすすめ編成を配列に入れる
		private void SetRecommendedInArray()
		{
            // Builds a temporary record with only ID, character ID and attack point for every
            // owned character, to rank them for the recommended team.
            List<CharacterInfo> allCharaInfo = new List<CharacterInfo>();
            List<CharacterInfo> fixedCharaInfo = new List<CharacterInfo>();

            List<ServerSaveData.CharaStatus> allCharacterStatus = Work.serverSaveData.GetCharaStatusList();

            for (int i = 0; i < allCharacterStatus.Count; i++)
            {
                ServerSaveData.CharaStatus saveData = Work.serverSaveData.GetCharaStatus(allCharacterStatus[i].ID);

                CharacterInfo info = new CharacterInfo();
                info.ID = allCharacterStatus[i].ID;
                // The character ID is the owned ID divided by 1000, the same rule used elsewhere
                // to detect duplicates of one character.
                info.characterID = allCharacterStatus[i].ID / 1000;
                info.attackPoint = Data.GetCharacterAttackPoint(allCharacterStatus[i].ID, saveData.level);

                allCharaInfo.Add(info);
            }

            // Sorts by attack power, highest first.
            allCharaInfo.Sort((a, b) => {
                return b.attackPoint - a.attackPoint;
            });

            // Picks the first six entries with distinct character IDs, so two copies of one
            // character are never recommended together. For example, attacks 900, 850 (same
            // character as 900) and 800 choose 900 and 800.
            for (int i = 0; i < allCharaInfo.Count; i++)
            {
                if (fixedCharaInfo.Count < 6)   //まだ6人に満たなければ
                {
                    bool same = false;
                    for (int j = 0; j < fixedCharaInfo.Count; j++)
                    {
                        if (fixedCharaInfo[j].characterID == allCharaInfo[i].characterID)
                        {
                            same = true;
                        }
                    }

                    if (!same)
                    {
                        fixedCharaInfo.Add(allCharaInfo[i]);
                    }
                }
            }

            // Unfilled recommended slots stay −1 when fewer than six distinct characters are
            // owned.
            for (int i = 0; i < 6; i++)
            {
                if (i < fixedCharaInfo.Count)
                {
                    f_recommendTeamMemberIDs[i] = fixedCharaInfo[i].ID;
                }
                else
                {
                    f_recommendTeamMemberIDs[i] = -1;
                }
            }
        }

		//自分のパーティー変更
		private void SetTeamMember(int editIndex)
		{
			// Clears every slot's cloud, shadow, attack and attribute marks before drawing the
			// team, so marks from the previous team do not remain.
			for (int i = 0; i < 6; i++)
			{
                Hide(MENU_UI_CENTER, "cloud_" + (i + 1));
                Hide(MENU_UI_CENTER, "shadow_" + (i + 1));
				Hide(MENU_UI_CENTER, "attack_" + (i + 1));
				Hide(MENU_UI_CENTER, "attribute_" + (i + 1), "normal");
				Hide(MENU_UI_CENTER, "attribute_" + (i + 1), "event");
			}

			Show (MENU_UI_CENTER, "event");
			Show (MENU_UI_CENTER, "normal");

			// Clears all check marks first. The loop below checks only the cards of members of
			// this team.
			for (int i = 0; i < f_panelInfos.Count; i++)
            {
                f_panelInfos[i].selected = false;
				
                if (f_panelInfos[i].menuSprite != null)
                {
                    f_panelInfos[i].menuSprite.Hide ("check");
					f_panelInfos[i].menuSprite.SetAlpha(1.0f, "textures_chara");
                }
            }

			for (int i = 0; i < 6; i++)
			{
				// Loads the slot from the chosen team into the working array, so the working copy
				// always belongs to editIndex after this call.
				f_editMemberIDs[i] = f_teamMemberIDs[editIndex, i];
				if (f_editMemberIDs[i] != -1)
				{
                    Show(MENU_UI_CENTER, "shadow_" + (i + 1));

					// The character is first moved to the origin and then placed on its marker at
					// z = −10, in front of the menu.
					f_teamMemberCharacters[i].SetPosition(0.0f, 0.0f, 0.0f);

                    Vector3 position = GetPosition(MENU_UI_CENTER, "null_chara_" + (i + 1));

					f_teamMemberCharacters[i].SetCharacterID(f_editMemberIDs[i]);
					f_teamMemberCharacters[i].SetPosition(position.x, position.y, -10.0f);

					CharacterInfo info = Data.GetCharacterInfo(f_editMemberIDs[i]);
					PanelInfo panel = f_panelInfos.Find(c => c.ID == info.ID);

					if (panel.ID == f_editMemberIDs[i])
                    {
                        panel.selected = true;
						
                        if (panel.menuSprite != null)
                        {
                            panel.menuSprite.Show ("check");
							panel.menuSprite.SetAlpha(SELECT_CARD_ALPHA, "textures_chara");
                        }
                    }

					bool eventAttribute = false;
					
					// A member from the first current event gets the attack mark and the event
					// attribute frame, and all other members get the normal frame.
					if(Work.eventIDs.Length > 0 && info.eventID == Work.eventIDs[0])
					{
						eventAttribute = true;
						Show (MENU_UI_CENTER, "attack_" + (i + 1));
						Show (MENU_UI_CENTER, "attribute_" + (i + 1), "event");
						SetSprite (AttributeIconNames [(int)info.attribute], MENU_UI_CENTER, "attribute_" + (i + 1), "event");
					}
					if(!eventAttribute)
					{
						Show (MENU_UI_CENTER, "attribute_" + (i + 1), "normal");
						SetSprite (AttributeIconNames [(int)info.attribute], MENU_UI_CENTER, "attribute_" + (i + 1), "normal");
					}
				}
				else
                {
                    // An empty slot shows its cloud, and its character is hidden and its texture
                    // released.
                    Show(MENU_UI_CENTER, "cloud_" + (i + 1));
					f_teamMemberCharacters[i].Hide();
					f_teamMemberCharacters[i].UnloadTexture();
				}
			}
			// The leader diamond is drawn on null_helper_(leader + 1), or hidden when the team has
			// no leader.
			if (f_leaderIndexes[editIndex] == -1)
            {
                Hide(MENU_LEADER);
			}
			else
            {
                Show(MENU_LEADER);

                SetPosition(GetPosition(MENU_UI_CENTER, "null_helper_" + (f_leaderIndexes[editIndex] + 1)), MENU_LEADER);
			}

            // Redraws the card list with the new check marks, then rechecks technique marks and
            // combinations for the new team.
            SetCharacterInfoInCard();
			CheckCombination();
			// With −1, CheckCombinationID drops every socket combination that needs a character no
			// longer in the team. UpdateCombinationIcon then redraws the three small socket icons.
			CheckCombinationID(-1);

            UpdateCombinationIcon(editIndex);
        }

		//自分のカードリストの更新
		private void SetCharacterInfoInCard()
		{
			// Shows whichever list f_drawCardType selects. In the combination view neither branch
			// runs.
			switch(f_drawCardType)
			{
                case DRAW_CARD_TYPE_CHARACTER:
				Show (MENU_UI_BOTTOM, SCROLL_NAME);
				Show (MENU_UI_BOTTOM, "collision");

				Hide (MENU_UI_BOTTOM_SET);

                for (int i = 0; i < f_panelInfos.Count; i++)
                {
                    if (f_panelInfos[i].menuSprite != null)
                    {
                        // The first and last shown cards stay visible all the time, so the list
                        // keeps its full width. Every other card is shown or hidden by
                        // UpdatePanelShown according to its distance from view.
                        if (i == GetLeftMostPanelIndex() || i == GetRightMostPanelIndex())
                        {
                            f_panelInfos[i].menuSprite.Show();
                        }
                        else
                        {
                            UpdatePanelShown(i, true);
                        }

                        if (f_panelInfos[i].shown)
                        {
                            UpdatePanelSprite(i);
                        }
                    }
                }
				break;
                case DRAW_CARD_TYPE_SPECIAL_TECHNIQUE:
                Hide(MENU_UI_BOTTOM, SCROLL_NAME);
                Hide(MENU_UI_BOTTOM, "collision");

                Show(MENU_UI_BOTTOM_SET);

                // With no techniques, the set menu shows its empty message instead of buttons.
                if (f_specialTechniqueInfoList.Count == 0)
                {
                    Show(MENU_UI_BOTTOM_SET, "text_1");
                }
                else
                {
                    Hide(MENU_UI_BOTTOM_SET, "text_1");
                }
                for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
                {
                    int setMenuIndex = MENU_NUM + i;
                    SpecialTechniqueInfo info = f_specialTechniqueInfoList[i];

                    Show(setMenuIndex);

                    SetText(info.name, setMenuIndex, "text_1");
                    SetText(info.detail, setMenuIndex, "text_2");
                    // type 0 gets the card_set_text_1 label, and any other type gets
                    // card_set_text_2. SetSpecialTechniqueInList always sets 0.
                    if (info.type == 0)
                    {
                        SetSprite("card_set_text_1", setMenuIndex, "index_1");
                    }
                    else
                    {
                        SetSprite("card_set_text_2", setMenuIndex, "index_1");
                    }

					SetDepth(GetDepth(setMenuIndex) + 1, setMenuIndex, "mask");
                }
                break;
			}
		}

		/// <summary>
		/// Three-way compare of two longs. Only when a equals b are numberA and numberB compared.
		/// For example, a = b = 5 with numbers 3 and 7 returns −1, while a = 4, b = 5 returns −1
		/// whatever the numbers are.
		/// </summary>
		private int CompareToLong(long a, long b, int numberA = 0, int numberB = 0)
        {
			int value = 0;
			if (a == b)
            {
				if (numberA < numberB)
                {
					value = -1;
				}
				if (numberA > numberB)
                {
					value = 1;
				}
			}

			if (a < b)
            {
				value = -1;
			}
			if (a > b)
            {
				value = 1;
			}
			return value;
		}

		/// <summary>
		/// Same as CompareToLong for ints. The sorts pass sortOrder as the numbers, so equal keys
		/// keep ascending sortOrder.
		/// </summary>
		private int CompareTo(int a, int b, int numberA = 0, int numberB = 0)
        {
			int value = 0;
			if (a == b)
            {
				if (numberA < numberB)
                {
					value = -1;
				}
				if (numberA > numberB)
                {
					value = 1;
				}
			}

			if (a < b)
            {
				value = -1;
			}
			if (a > b)
            {
				value = 1;
			}
			return value;
		}

        /// <summary>
        /// Used to pick the strongest owned copy of a character for a technique. It orders by
        /// higher rarity first, then higher attack at current level, then higher level, then lower
        /// sortOrder.
        /// </summary>
        private int CompareToCharacter(ServerSaveData.CharaStatus charaA, ServerSaveData.CharaStatus charaB)
        {
            CharacterInfo infoA = Data.GetCharacterInfo(charaA.ID);
            CharacterInfo infoB = Data.GetCharacterInfo(charaB.ID);

            if (infoB.rarity < infoA.rarity)	//比べる
            {
                return (-1);
            }

            if (infoB.rarity > infoA.rarity)	//比べる
            {
                return (1);
            }

            int attackPointA = Data.GetCharacterAttackPoint(charaA.ID, charaA.level);
            int attackPointB = Data.GetCharacterAttackPoint(charaB.ID, charaB.level);

            if (attackPointB < attackPointA)
            {
                return (-1);
            }

            if (attackPointB > attackPointA)
            {
                return (1);
            }

            if (charaB.level < charaA.level)	//比べる
            {
                return (-1);
            }

            if (charaB.level > charaA.level)	//比べる
            {
                return (1);
            }

            if (infoA.sortOrder < infoB.sortOrder)
            {
                return (-1);
            }

            return (1);
        }

        /// <summary>
        /// Each case sorts f_panelInfos in place. Descending swaps only the key arguments, while
        /// the sortOrder tie-break keeps its order, so equal keys stay in ascending sortOrder
        /// either way.
        /// </summary>
        private void SortCharacter(SortType sortType)
        {
            switch (sortType)
            {
                case SortType.GetOrder:
                    if (f_orderType == (1))
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareToLong(b.lastGetDate, a.lastGetDate, a.sortOrder, b.sortOrder);
                        });
                    }
                    else
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareToLong(a.lastGetDate, b.lastGetDate, a.sortOrder, b.sortOrder);
                        });
                    }
                    break;
                // Subtraction is used directly as the comparison result, giving ascending or
                // descending sortOrder.
                case SortType.Number:
                    if (f_orderType == (1))
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return (b.sortOrder - a.sortOrder);
                        });
                    }
                    else
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return (a.sortOrder - b.sortOrder);
                        });
                    }
                    break;

                case SortType.Level:
                    if (f_orderType == (1))
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(b.level, a.level, a.sortOrder, b.sortOrder);
                        });
                    }
                    else
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(a.level, b.level, a.sortOrder, b.sortOrder);
                        });
                    }
                    break;
                case SortType.Group:
                    if (f_orderType == (1))
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(b.group, a.group, a.sortOrder, b.sortOrder);
                        });
                    }
                    else
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(a.group, b.group, a.sortOrder, b.sortOrder);
                        });
                    }
                    break;
                case SortType.Power:
                    if (f_orderType == (1))
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(b.attackPoint, a.attackPoint, a.sortOrder, b.sortOrder);
                        });
                    }
                    else
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(a.attackPoint, b.attackPoint, a.sortOrder, b.sortOrder);
                        });
                    }
                    break;
                case SortType.HitPoint:
                    if (f_orderType == (1))
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(b.hitPoint, a.hitPoint, a.sortOrder, b.sortOrder);
                        });
                    }
                    else
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(a.hitPoint, b.hitPoint, a.sortOrder, b.sortOrder);
                        });
                    }
                    break;
                case SortType.Rarity:
                    if (f_orderType == (1))
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(b.rarity, a.rarity, a.sortOrder, b.sortOrder);
                        });
                    }
                    else
                    {
                        f_panelInfos.Sort((a, b) =>
                        {
                            return CompareTo(a.rarity, b.rarity, a.sortOrder, b.sortOrder);
                        });
                    }
                    break;
            }

            // When leaving the technique view (f_sortType still None), the toggle button is reset
            // to its normal sprite. The sort type is then updated unless None was passed.
            if (f_sortType == SortType.None)
            {
                ChangeSortSprite(SortType.Number,SortType.None);
            }
            if (sortType != SortType.None)
            {
                f_sortType = sortType;
            }

            // The first and last shown cards must exist before anything else, so the list has its
            // full scroll width. The rightmost card goes at position count − 1, where count is the
            // number of shown cards.
            int leftPanelIndex = GetLeftMostPanelIndex();
            int rightPanelIndex = GetRightMostPanelIndex();

            // ソートアルゴリズムの仕様上、左右の端のスプライトがないと側面を表示できないので、
            // 作る必要があれば先に作っておく
            if (leftPanelIndex >= 0 && leftPanelIndex < f_panelInfos.Count && f_panelInfos[leftPanelIndex].menuSprite == null)
            {
                CreatePanelSprite(leftPanelIndex, 0);
            }
            if (rightPanelIndex >= 0 && rightPanelIndex < f_panelInfos.Count && f_panelInfos[rightPanelIndex].menuSprite == null)
            {
                int count = 0;
                for (int i = 0; i < f_panelInfos.Count; i++)
                {
                    if (f_panelInfos[i].shown == true)
                        count++;
                }

                CreatePanelSprite(rightPanelIndex, count - 1);
            }

            // After sorting, each existing card object is renamed to its new list index, so later
            // raycasts parse the right entry.
            bool loadedAll = true;
            for (int i = 0; i < f_panelInfos.Count; i++)
            {
                if (f_panelInfos[i].menuSprite != null)
                {
                    GameObject cardObject = f_panelInfos[i].menuSprite.GetGameObject();
                    if (cardObject != null)
                    {
                        cardObject.name = GetCardCharaName(i);
                    }
                }

                if (f_panelInfos[i].loaded == false)
                {
                    loadedAll = false;
                }
            }

            // もし未コールだったら呼ぶ
            if (loadedAll == false)
            {
                // StartCoroutineでコールされていたコルーチンは停止させてから再度コールする
                StopCoroutine("CreateCharacterPanel");
                StartCoroutine("CreateCharacterPanel");
            }
        }

        //チェンジボタンをセットする
        /* <param name = "onSortType" > Noneの時に強調表示</param> 
         * <param name = "outSortType" > Noneの時に通常の表示</param> */
        private void ChangeSortSprite(SortType onSortType,SortType outSortType)
        {
			// Passing None as the second argument resets button_sort_6 to its normal sprite.
			// Passing None as the first argument switches it to its highlighted sprite.
			if (outSortType == SortType.None) {
				SetSprite ("btn_sort_6", MENU_UI_BOTTOM, "1", "button_sort_6");
			}
			if (onSortType == SortType.None) {
				SetSprite ("btn_sort_6_on", MENU_UI_BOTTOM, "1", "button_sort_6");
			}

		}

		/// <summary>
		/// Marks each technique whose required characters are all in the working slots and shows
		/// its check part. The card list view has no technique buttons, so it returns at once.
		/// </summary>
		private void CheckCombination()
		{
			//カードリストの時は何もしない
			if(f_drawCardType == DRAW_CARD_TYPE_CHARACTER)
			{
				return;
			}

            for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
            {
                Hide(i + MENU_NUM, "check");
            }

            for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
            {
                SpecialTechniqueInfo info = f_specialTechniqueInfoList[i];
                info.selected = false;
                bool selected = true;
                // Type 0 is a character technique. Type 1 adds no condition, so such a technique
                // is always marked selected.
                switch (info.type) //0 キャラクター合技
                {
                    case 0:
                        for (int j = 0; j < 4; j++)
                        {
                            if (info.characterIDs[j] != -1 && info.characterIDs[j] != 0)
                            {
                                bool same = false;
                                for (int k = 0; k < 6; k++)
                                {
                                    if (f_editMemberIDs[k] != -1 && f_editMemberIDs[k] != 0)
                                    {
                                        int charaID = 0;
                                        // A full-path requirement needs the exact ID in a slot. A
                                        // character-level requirement matches any copy whose
                                        // character ID equals sameCharacterIDs[j].
                                        if (info.fullPaths[j])
                                        {
                                            if(f_editMemberIDs[k] == info.characterIDs[j])
                                            {
                                                same = true;
                                            }
                                        }
                                        else
                                        {
                                            charaID = Data.GetCharacterInfo(f_editMemberIDs[k]).characterID;

                                            if (charaID == info.sameCharacterIDs[j])
                                            {
                                                same = true;
                                            }
                                        }
                                    }

                                    // After the last of the six slots, a requirement with no match
                                    // clears selected for the whole technique.
                                    if (k == 5)
                                    {
                                        if (!same)
                                        {
                                            selected = false;
                                        }
                                    }
                                }
                            }
                        }
                    break;
                    case 1://1設置型の技

                    break;
            }
                if (selected)
                {
                    info.selected = true;
                    Show(i + MENU_NUM, "check");
                }
            }
        }

        /// <summary>
        /// Fills the party with a technique's characters. editNumber counts empty slots and
        /// sameNumber counts slots already holding a required character. For example, with two
        /// empty slots, one matching member and a three-person technique, 2 + 1 ≥ 3, so the matched
        /// slot gets the chosen copy and the other two fill empty slots.
        /// </summary>
        private bool SetSpecialTechniqueTeamMember(int number)
        {
            bool[] effectCharacters = new bool[] { false, false, false, false, false, false };
            SpecialTechniqueInfo info = f_specialTechniqueInfoList[number];
            int editNumber = 0;
            int sameNumber = 0;

            int[] sameIndexs = new int[6];

            for (int i = 0; i < 6; i++)
            {
                if (f_editMemberIDs[i] == -1 || f_editMemberIDs[i] == 0)
                {
                    editNumber++;
                }
            }

            // sameIndexs[i] records the slot holding requirement i's character, or −1. The last
            // match wins when several slots hold the same character.
            for (int i = 0; i < info.numPeople; i++)
            {
                sameIndexs[i] = -1;
                for (int j = 0; j < 6; j++)
                {
                    if (f_editMemberIDs[j] != -1 && f_editMemberIDs[j] != 0)
                    {
                        if (Data.GetCharacterInfo(info.characterIDs[i]).characterID == Data.GetCharacterInfo(f_editMemberIDs[j]).characterID)
                        {
                            sameNumber++;
                            sameIndexs[i] = j;
                        }
                    }
                }
            }

            // When empty plus matching slots are enough, matches are replaced in place and the
            // rest fill the first empty slots, so no existing member is displaced.
            if (info.numPeople <= (editNumber + sameNumber))
            {
                for(int i = 0; i < info.numPeople; i++)
                {
                    var sameIndex = sameIndexs[i];
                    if (sameIndex != -1)
                    {
                        // The smoke plays only if the slot actually receives a different copy.
                        effectCharacters[sameIndex] = (f_editMemberIDs[sameIndex] != info.characterIDs[i]);
                        f_editMemberIDs[sameIndex] = info.characterIDs[i];
                    }
                    else
                    {
                        for (int j = 0; j < 6; j++)
                        {
                            if (f_editMemberIDs[j] == -1 || f_editMemberIDs[j] == 0)
                            {
                                effectCharacters[j] = true;
                                f_editMemberIDs[j] = info.characterIDs[i];
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Otherwise, requirements go to matching slots first, then to empty slots, and
                // finally overwrite the first slots not yet used by this technique. indexList
                // stops one requirement from taking another's slot.
                List<int> indexList = new List<int>();
                indexList.Clear();

                bool[] set = new bool[info.numPeople];
                for (int i = 0; i < info.numPeople; i++)
                {
                    set[i] = false;

                    var sameIndex = sameIndexs[i];
                    if (sameIndex != -1)
                    {
                        set[i] = true;
                        indexList.Add(sameIndex);

                        effectCharacters[sameIndex] = (f_editMemberIDs[sameIndex] != info.characterIDs[i]);
                        f_editMemberIDs[sameIndex] = info.characterIDs[i];
                    }
                }

                for (int i = 0; i < info.numPeople; i++)
                {
                    if (set[i] == false)
                    {
                        for (int j = 0; j < 6; j++)
                        {
                            if (f_editMemberIDs[j] == -1 || f_editMemberIDs[j] == 0)
                            {
                                set[i] = true;
                                effectCharacters[j] = true;
                                f_editMemberIDs[j] = info.characterIDs[i];
                                indexList.Add(j);
                                break;
                            }
                        }
                    }
                }

                for (int i = 0; i < info.numPeople; i++)
                {
                    if (set[i] == false)
                    {
                        for(int j = 0; j < 6; j++)
                        {
                            bool over = false;
                            for (int k = 0; k < indexList.Count; k++)
                            {
                                if (j == indexList[k])
                                {
                                    over = true;
                                }
                            }

                            if(!over)
                            {
                                effectCharacters[j] = true;
                                f_editMemberIDs[j] = info.characterIDs[i];
                                set[i] = true;
                                indexList.Add(j);
                                break;
                            }
                        }
                    }
                }
            }

            // If the team had no leader, the first filled slot becomes leader. Every slot that
            // changed plays its smoke.
            for (int i = 0; i < 6; i++)
            {
                if (f_editMemberIDs[i] != -1)
                {
                    if (f_leaderIndexes[f_teamEditIndex] == -1)
                    {
                        f_leaderIndexes[f_teamEditIndex] = i;
                    }
                }
                if (effectCharacters[i])
                {
                    f_effectSmokeSprites[i].Show();
                    f_effectSmokeSprites[i].PlayAnimation("Open");
                }
            }
            // The new slots are saved into the team array and redrawn. The method always returns
            // true, so OnButtonDecided marks the technique selected.
            SaveEditMember(f_teamEditIndex);
            SetTeamMember(f_teamEditIndex);
            return true;
        }

        /// <summary>
        /// Copies the recommended IDs into the working slots. A slot plays smoke only if its ID
        /// changes, and −1 entries also overwrite the slot and empty it.
        /// </summary>
        private void SetRecommendedTeamMember()
        {
            bool[] effectCharacters = new bool[] { false, false, false, false, false, false};

            for(int i = 0; i < 6; i++)
            {
                effectCharacters[i] = false;
                if (f_recommendTeamMemberIDs[i] != -1)
                {
                    if (f_editMemberIDs[i] != f_recommendTeamMemberIDs[i])
                    {
                        effectCharacters[i] = true;
                    }
                    // A new leader is chosen if the team has none or if the current leader's slot
                    // is empty in the recommendation. Since the check runs for each filled slot in
                    // turn, the first filled slot usually ends up as leader.
                    if (f_leaderIndexes[f_teamEditIndex] == -1 || f_recommendTeamMemberIDs[f_leaderIndexes[f_teamEditIndex]] == -1)
                    {
                        f_leaderIndexes[f_teamEditIndex] = i;
                    }
                }
                f_editMemberIDs[i] = f_recommendTeamMemberIDs[i];
            }

            for(int i = 0; i < 6; i++)
            {
                if (effectCharacters[i])
                {
                    f_effectSmokeSprites[i].Show();
                    f_effectSmokeSprites[i].PlayAnimation("Open");
                }
            }
        }

		//スクロールリセット
		private void ResetScroll()
		{
            // Resets both scrolls to the clip and position recorded in Init, then lays out the
            // items of the current view at x = cellWidth × position.
            DisableScrollSpring(SCROLL_NAME, MENU_UI_BOTTOM);

            SetScrollClipRange(f_initScrollClipRanges[0], MENU_UI_BOTTOM, SCROLL_NAME);

            SetScrollClipOffset(f_initScrollClipOffsets[0], MENU_UI_BOTTOM, SCROLL_NAME);

            SetPosition(f_initScrollPositions[0], MENU_UI_BOTTOM, SCROLL_NAME);

            DisableScrollSpring(SCROLL_NAME, MENU_UI_BOTTOM_SET);

            SetScrollClipRange(f_initScrollClipRanges[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);

            SetScrollClipOffset(f_initScrollClipOffsets[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);

            SetPosition(f_initScrollPositions[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);

			switch (f_drawCardType)
			{
                case DRAW_CARD_TYPE_CHARACTER:
                // Only shown cards are counted, so hidden cards keep their old position and the
                // shown ones close up without gaps.
                int count = 0;

				for (int i = 0; i < f_panelInfos.Count; i++)
                {
					if (f_panelInfos[i].shown)
                    {
                        if (f_panelInfos[i].menuSprite != null)
                        {
                            Vector3 position = f_panelInfos[i].menuSprite.GetPosition();
                            f_panelInfos[i].menuSprite.SetPosition(f_defaultUIGrid.cellWidth * count, position.y, position.z);
                        }
                        count++;
                    }
				}

				break;

                case DRAW_CARD_TYPE_SPECIAL_TECHNIQUE:
                for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
                {
                    int number = i + MENU_NUM;

                    SetPosition(f_combinationUIGrid.cellWidth * i, GetPosition(number).y, GetPosition(number).z, number);
                }

				break;

                case DRAW_CARD_TYPE_COMBINATION:
                for (int i = 0; i < f_combinationPanelInfos.Count; i++)
                {
                    f_combinationPanelInfos[i].menuSprite.SetPosition(f_combinationUIGrid.cellWidth * i, 0.0f, 0.0f);
                }
				break;
			}
		}

        //カードの描画するものを変える
        private void ChangeDrawCardType(int drawCardType)
        {
            // Hides every technique button, then swaps CHARACTER and SPECIAL_TECHNIQUE. Callers
            // pass the current type. Passing COMBINATION only hides the buttons.
            for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
            {
                Hide(i + MENU_NUM);
            }

            switch (drawCardType)
            {
                case DRAW_CARD_TYPE_CHARACTER:
                    f_drawCardType = DRAW_CARD_TYPE_SPECIAL_TECHNIQUE;
                    break;
                case DRAW_CARD_TYPE_SPECIAL_TECHNIQUE:
                    f_drawCardType = DRAW_CARD_TYPE_CHARACTER;
                    break;
            }
        }
		
		//パーティー保存
		private void SaveEditMember(int editIndex)
		{
            // Writes the working slots into the team array. Callers run it before switching teams
            // and before checking for changes.
            for (int i = 0; i < 6; i++)
            {
                f_teamMemberIDs[editIndex, i] = f_editMemberIDs[i];
            }
		}

		/// <summary>
		/// Validates and saves on leaving. With a leader and at least one member, the leader
		/// becomes the helper and changes are detected. A changed party, leader or combination
		/// sends PartyRegistry. Otherwise, a different current team or read NEW cards send
		/// PartySelect, and if neither applies the screen closes. With no leader or no member, a
		/// message dialog is shown.
		/// </summary>
		private void CheckConnectAndError()
		{
            //ドラッグキャンセル禁止
            DisableButton();

            Task.DisableBackKey(BACK_KEY_GROUP);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_editEnable = false;

			bool setMember = false;

			// A team counts as set only if a leader index exists and at least one slot is filled.
			if(f_leaderIndexes[f_teamEditIndex] != -1)
			{
				for(int i = 0; i < 6; i++)
				{
					if(f_editMemberIDs[i] != -1)
					{
						setMember = true;
						break;
					}
				}
			}


			if(setMember)
			{	
				//リーダーキャラをヘルパーに設定
				Work.serverSaveData.myHelperCharaID = Work.serverSaveData.GetCharaStatus(f_editMemberIDs[f_leaderIndexes[f_teamEditIndex]]).uniqueID;

				//戻るで帰った時も保存されているか
				SaveEditMember (f_teamEditIndex);

                // Compares all five teams with the load-time snapshots, stopping at the first
                // difference in leader, members or sockets.
                bool savedData = false;
                for(int j = 0; j < 5; j++)
                {

                    if(f_saveLeaderIndexes[j] != f_leaderIndexes[j])
                    {
                        savedData = true;
                    }
                    for (int i = 0; i < 6; i++)
    				{
                        if (f_saveTeamMemberIDs[j, i] != f_teamMemberIDs[j, i])
    					{
                            savedData = true;
                            break;
    					}
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        if (f_combinationIDs[j, i] != f_initCombinationIDs[j, i])
                        {
                            savedData = true;
                            break;
                        }
                    }
                    if(savedData)
                    {
                        break;
                    }
                }

				if (savedData)
				{
					SaveTeamMemberData ();
                    ConnectTeamMemberID  ();	//パーティーセット
                    return;
                }
                else
                {
                    // No party change, but the selected team or read statuses still need to reach
                    // the server.
                    if (Work.serverSaveData.currentTeamNo != (f_teamEditIndex + 1) || f_newCardReadCharaID.Count != 0)
                    {
                        Work.serverSaveData.currentTeamNo = f_teamEditIndex + 1;
                        ConnectSelectTeamIndex();   //パーティー変更セット
                        return;
                    }
                    else
                    {
                        switch (f_tutorialIndex)
                        {
                        case 21:
                        case 301:
                            Work.tutorial.Save ();
                            break;

                        default:
                            EndProcessing();
                            break;
                        }
                    }
                }
			}
			else
            {
                // Editing stays disabled until the dialog closes. OnEventEnded then re-enables it
                // so the player can fill the party.
                OpenOKDialog(Data.GetSystemText(SYSTEM_TEXT_ID_TEAM_MEMBER_NONE + ""));
			}
		}

		/// <summary>
		/// Copies the team arrays into the local server save, as unique IDs (0 for empty). −1
		/// writes all five teams, and any other value writes only that zero-based team. The socket
		/// list is overwritten or grown to three entries.
		/// </summary>
		private void SaveTeamMemberData(int teamNo = -1)
		{
			if (teamNo == -1)
            {
                for (int numTeam = 0; numTeam < 5; numTeam++)
                {
                    ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(numTeam + 1);
                    int ID = 0;

                    //セーブしているチームがなかったら追加
                    if (teamStatus == null)
                    {
                        teamStatus = new ServerSaveData.TeamStatus();
                        teamStatus.teamNo = numTeam + 1;
                        Work.serverSaveData.AddTeamStatus(teamStatus);
                    }

                    for (int i = 0; i < 6; i++)
                    {
                        // Master IDs are turned into unique IDs. A lookup that finds nothing, such
                        // as −1, is stored as 0.
                        ServerSaveData.CharaStatus status = Work.serverSaveData.GetCharaStatus(f_teamMemberIDs[numTeam, i]);
						if (status != null)
                        {
							ID = status.uniqueID;

                            //リーダーキャラクターだった場合
                            if (i == f_leaderIndexes[numTeam])
                            {
                                teamStatus.leader = status.uniqueID;
                            }
                        }
                        else
                        {
                            ID = 0;
                        }

                        teamStatus.characterIDs[i] = ID;
                    }

                    //配列分だけループしたら
                    for (int i = 0; i < 3; i++)
                    {
                        //セーブデータがあるかで分ける
                        if (i < teamStatus.combinationIDs.Count)
                        {
                            teamStatus.combinationIDs[i] = f_combinationIDs[numTeam, i];
                        }
                        else
                        {
                            teamStatus.combinationIDs.Add(f_combinationIDs [numTeam, i]);
                        }
                    }

                    // During tutorial 21, the first team's slot 0 is forced to the tutorial
                    // combination, matching what ConnectTeamMemberID sends.
                    if(f_tutorialIndex == 21 && numTeam == 0)
                    {
                        teamStatus.combinationIDs[0] = TUTORIAL_COMBINATION_ID;
                    }
                }
            }
            else
            {
				ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(teamNo + 1);

				for (int i = 0; i < 6; i++)
                {
					int ID = 0;

                    ServerSaveData.CharaStatus status = Work.serverSaveData.GetCharaStatus(f_teamMemberIDs[teamNo, i]);

                    if (teamStatus == null)
                    {
                        teamStatus = new ServerSaveData.TeamStatus();
						teamStatus.teamNo = i + 1;
                        Work.serverSaveData.AddTeamStatus(teamStatus);
                    }

                    if (status != null)
                    {
						ID = status.uniqueID;

						//リーダーキャラクターだった場合
						if (i == f_leaderIndexes[teamNo])
                        {
                            teamStatus.leader = status.uniqueID;
                        }
                    }
                    else
                    {
                        ID = 0;
                    }

					teamStatus.characterIDs[i] = ID;
                }

                //配列分だけループしたら
                for (int i = 0; i < 3; i++)
                {
                    //セーブデータがあるかで分ける
                    if (i < teamStatus.combinationIDs.Count)
                    {
                        teamStatus.combinationIDs[i] = f_combinationIDs[teamNo, i];
                    }
                    else
                    {
                        teamStatus.combinationIDs.Add(f_combinationIDs [teamNo, i]);
                    }
                }

                if(teamNo == 0 && f_tutorialIndex == 21)
                {
                    teamStatus.combinationIDs[0] = TUTORIAL_COMBINATION_ID;
                }
			}
		}

        /// <summary>
        /// Locks all input, then starts the wipe-out from the pressed button when one was recorded,
        /// and closes group 0. OnLastClosed finishes the exit.
        /// </summary>
        private void EndProcessing()
        {
            //ドラッグキャンセル禁止
            DisableButton();

            // ボタン操作禁止
            Task.DisableBackKey(BACK_KEY_GROUP);
            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
            f_editEnable = false;

            GameObject decidedButton = null;
            // The back key and the non-exit buttons reset the index to −1, so the wipe starts
            // without a button.
            if (f_decidedButtonIndex > -1)
            {
                decidedButton = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
            }

            Work.wipe.WipeOut(decidedButton);
            Close(0);
        }

		//パーティー保存通信
		private void ConnectTeamMemberID()
		{
			// Sends all five teams. Members are unique IDs, with 0 for empty and a leader field
			// set from the leader slot. Each team lists its three socket IDs, including −1.
			PartyRegistry partyRegistry = new PartyRegistry();

            List<PartyRegistry.Team> teams = new List<PartyRegistry.Team>();
			for (int i = 0; i < 5; i++)
			{
                PartyRegistry.Team team = new PartyRegistry.Team();
				team.teamNo = i + 1;	//編成するパーティー番号
                for (int j = 0; j < 6; j++)
				{
					int ID;

                    if (f_teamMemberIDs[i, j] == -1)
					{
						ID = 0;
					}
                    else
                    {
                        // Every non-empty slot must belong to an owned character, because status
                        // is used without a null check.
                        ServerSaveData.CharaStatus status = Work.serverSaveData.GetCharaStatus(f_teamMemberIDs[i, j]);
                        ID = status.uniqueID;

                        //リーダーキャラクターだった場合
                        if (j == f_leaderIndexes[i])
                        {
                            team.leader = status.uniqueID;
                        }
                    }

					team.characters[j] = ID;
				}

				for (int j = 0; j < 3; j++)
				{
					team.combinationIds.Add(f_combinationIDs[i, j]);
				}

                teams.Add(team);
			}

			// In tutorial 21 the edited team, always the first, gets the tutorial combination in
			// socket 0.
			if(f_tutorialIndex == 21)
            {
                teams[f_teamEditIndex].combinationIds[0] = TUTORIAL_COMBINATION_ID;
			}

            // The local current team is updated before the request, and the same number is sent as
            // the selected team.
            Work.serverSaveData.currentTeamNo = f_teamEditIndex + 1;
			partyRegistry.request.teamNo = (f_teamEditIndex + 1);
            partyRegistry.request.teams = teams;
            partyRegistry.request.changeStatus = f_newCardReadCharaID;

            ConnectEvent(partyRegistry);
        }

		//現在編集したいチーム通信
		private void ConnectSelectTeamIndex ()
		{
			// Only changes which team is current and reports read NEW cards, without resending
			// party contents.
			PartySelect partySelect = new PartySelect ();

			partySelect.request.teamNo = (f_teamEditIndex + 1);
            partySelect.request.changeStatus = f_newCardReadCharaID;

            ConnectEvent (partySelect);
		}

		//OKダイアログ表示
		private void OpenOKDialog (string text)
		{
			//ドラッグキャンセル禁止
			f_editEnable = false;

            // 操作禁止
            DisableButton();

            Task.DisableBackKey(Task.BackKeyGroup.A);
			DisableScroll (MENU_UI_BOTTOM, SCROLL_NAME);

			// The dialog's close is handled in OnEventEnded under "OKDialog", which re-enables
			// editing.
			f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
			f_okDialog.InitParam(text, null, 1024, OKDialog.WindowSize.Auto);
		}

		/// <summary>
		/// With no index this returns the prefix "card_" for name tests. With an index, for example
		/// 12, it returns "card_12".
		/// </summary>
		private string GetCardCharaName(int index = -1)
		{
			string name = "card_";
			if (index != -1)
			{
				name += index;
			}
			return name;
		}

		/// <summary>
		/// The same pattern for technique buttons, such as "button_card_set_3". OnButtonDecided
		/// strips the prefix back off to get the list index.
		/// </summary>
		private string GetCardSetName(int index = -1)
		{
			string name = "button_card_set_";
			if (index != -1)
			{
				name += index;
			}
			return name;
		}

		/// <summary>
		/// The touch status decides whether a gesture starts, moves or ends. The BEGIN state then
		/// turns into a drag once the finger moves up far enough.
		/// </summary>
		private void Edit()
		{
			if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began)
			{
				TouchStatusBegin();
			}
			else if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Moved)
			{
				TouchStatusMove();
			}
			else if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Ended || input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.None ||
			        input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Canceled)
			{
				// Outside tutorial 21, a finished touch re-enables the back key that was disabled
				// during the drag.
				if (f_tutorialIndex != 21)
				{
					Task.EnableBackKey(BACK_KEY_GROUP);
				}

				TouchStatusEnd();
			}
			switch(f_cardSelectType)
            {
            //カードをタッチし始めた場合
            case CARD_SELECT_TYPE_BEGIN:
            {
                // Any move beyond OFFSET_SCROLL_POSITION_CHARA cancels the tap-to-detail.
                Vector2 position = input.touchPanel.GetTouchPoint(0);   //タッチ地点

                //詳細表示判定
                if (f_detailEnable)
                {
                    //少しでも動いたら
                    if (Mathf.Abs(f_cardTouchPosition.x - position.x) > OFFSET_SCROLL_POSITION_CHARA || Mathf.Abs(f_cardTouchPosition.y - position.y) > OFFSET_SCROLL_POSITION_CHARA)
                    {
                        f_detailEnable = false;
                    }
                }

                //ミニキャラ判定
                if (f_miniCharacterEnable == true && f_selectCharacter.IsShown() == false && f_selectCombinationSprite.IsShown() == false)
                {
                    Vector2 endPosition = input.touchPanel.GetTouchPoint(0);    //タッチ移動地点
					// A drag starts only when the angle test passes and the finger has risen
					// MINI_CHARACTER_DRAG_HEIGHT above the start. A sideways or downward first
					// move disables dragging for the rest of the touch.
					float angle = GetAngle(f_cardTouchPosition.x, f_cardTouchPosition.y - MINI_CHARACTER_ANGLE_DRAG_HEIGHT, endPosition.x, endPosition.y);

					//ドラッグしている方向が上じゃない時ミニキャラ判定をなくす
					if ((90 - MINI_CHARACTER_ANGLE_DRAG) > angle || (90 + MINI_CHARACTER_ANGLE_DRAG) < angle)
					{
                        f_miniCharacterEnable = false;
                    }
					else if (endPosition.y - f_cardTouchPosition.y >= MINI_CHARACTER_DRAG_HEIGHT)
					{
						f_detailEnable = false;
                        f_miniCharacterEnable = false;

                        // A combination card turns into the floating image. Otherwise a character
                        // card becomes the mini character. Scrolling is disabled either way so the
                        // list stops following the finger.
                        if (f_selectCombinationPanelIndex != -1)
                        {
                            if (f_selectCombinationCoroutine != null)
                            {
                                StopCoroutine(f_selectCombinationCoroutine);
                            }
                            f_selectCombinationCoroutine = SetCombinationTexture(f_selectCombinationSprite, f_combinationPanelInfos[f_selectCombinationPanelIndex].ID);
                            StartCoroutine(f_selectCombinationCoroutine);
                            f_selectCombinationSprite.SetPosition(input.touchPanel.GetTouchPosition(0));

                            f_menuSprites[MENU_UI_BOTTOM_SET].RestrictWithinBounds(SCROLL_NAME, false, true, false);
                            DisableScroll(MENU_UI_BOTTOM_SET, SCROLL_NAME);

                            f_cardSelectType = CARD_SELECT_TYPE_COMBINATION;
                            Task.DisableBackKey(BACK_KEY_GROUP);

                            sound.effect.PlayOneShot(Constant.SE_HOLD);
                        }
                        else
                        {
                            f_menuSprites[MENU_UI_BOTTOM].RestrictWithinBounds(SCROLL_NAME, false, true, false);
                            DisableScroll(MENU_UI_BOTTOM, SCROLL_NAME);

                            SetMiniCharacter();
                        }
                    }
                }
            }
            break;
            }

            // In a scrollable technique list, a horizontal move beyond OFFSET_SCROLL_POSITION_SET
            // clears f_setSelectEnable, so the swipe does not also press a button.
            if (f_setScrollEnable == true && f_drawCardType == DRAW_CARD_TYPE_SPECIAL_TECHNIQUE && f_setSelectEnable == true)
            {
                Vector2 position = input.touchPanel.GetTouchPoint(0);   //タッチ地点

                //縦判定になったら
                if (Mathf.Abs(f_setCardTouchPosition.x - position.x) > OFFSET_SCROLL_POSITION_SET)
                {
                    f_setSelectEnable = false;
                }
            }
		}

		/// <summary>
		/// Starts a character drag. The card is marked selected and dimmed, and the mini character
		/// appears at the finger, offset by MINI_CHARACTER_OFFSET_SIZE.
		/// </summary>
		private void SetMiniCharacter()
        {
            Task.DisableBackKey(BACK_KEY_GROUP);
			f_panelInfos[f_selectPanelIndex].selected = true;

			Vector3 position = input.touchPanel.GetTouchPosition(0);

			f_selectCharacter.ShowParentEnable();
			f_selectCharacter.SetPosition(position.x, position.y - MINI_CHARACTER_OFFSET_SIZE, 0.0f);
			f_selectCharacter.SetCharacterID(f_panelInfos[f_selectPanelIndex].ID);

            if (f_panelInfos[f_selectPanelIndex].menuSprite != null)
            {
                f_panelInfos[f_selectPanelIndex].menuSprite.Show("check");
				f_panelInfos[f_selectPanelIndex].menuSprite.SetAlpha(SELECT_CARD_ALPHA, "textures_chara");
            }

			f_cardSelectType = CARD_SELECT_TYPE_CHARACTER;

			sound.effect.PlayOneShot (Constant.SE_HOLD);
		}

        /// <summary>
        /// Angle in degrees from start to end, turned into the range 0 to 360. For example, an end
        /// point straight above the start gives atan2(−d, 0) = −90°, and adding 180 gives 90.
        /// </summary>
        public float GetAngle(float startXPosition, float startYPosition, float endXPosition, float endYPosition)
        {
            float angle = Mathf.Atan2(startYPosition - endYPosition, startXPosition - endXPosition);
            float returnAngle = angle * 180 / Mathf.PI + 180;

            return returnAngle;
        }

        private void TouchStatusBegin()
        {
            // Each touch resets the one-press technique gate and remembers where it began for the
            // swipe check.
            f_setSelectEnable = true;
            f_setCardTouchPosition = input.touchPanel.GetTouchPoint(0);

            f_selectCombinationPanelIndex = -1;
            f_selectCombinationIndex = -1;

            f_leaderTouched = false;
			Vector2 position = input.touchPanel.GetTouchPoint (0);

            // Finds the topmost touchable object under the finger: a slot marker, a card, a socket
            // or a combination card.
            GameObject cardCharacterObject = GetCharaUnderScreenPoint(position);

            if (cardCharacterObject != null)
            {
                #region 設定済みのチームメンバーをタッチした場合
                // Slot markers are named null_chara_1 to null_chara_6, so "null_chara_3" gives
                // slot index 2.
                if (cardCharacterObject.name.IndexOf("null_chara_") > -1)
                {
                    int index = int.Parse(cardCharacterObject.name.Replace("null_chara_", string.Empty)) - 1;

                    switch (f_tutorialIndex)
                    {
                        case 21:
                        break;

                        default:
                        // Picking up a filled slot empties it right away and shows its cloud.
                        // TouchStatusEnd then swaps it, moves it or puts it back according to
                        // where it is dropped.
                        if (f_editMemberIDs[index] != -1 && cardCharacterObject.name == "null_chara_" + (index + 1))
                        {
                            //誰にキャラクターが設定されているか調査
                            for (int i = 0; i < f_panelInfos.Count; i++)
                            {
                                if (f_panelInfos[i].ID == f_editMemberIDs[index])
                                {
                                    f_selectPanelIndex = i;	//設定キャラクターのインデックス保存
                                }
                            }

                            Hide(MENU_UI_CENTER, "shadow_" + (index + 1));
                            Show(MENU_UI_CENTER, "cloud_" + (index + 1));
                            Hide(MENU_UI_CENTER, "attack_" + (index + 1));
                            Hide(MENU_UI_CENTER, "attribute_" + (index + 1), "normal");
                            Hide(MENU_UI_CENTER, "attribute_" + (index + 1), "event");
                            if (index == f_leaderIndexes[f_teamEditIndex])
                            {
                                Hide(MENU_LEADER);
                            }

                            f_selectEditTeamMemberIndex = index;
                            f_teamMemberCharacters[index].Hide();
                            f_editMemberIDs[index] = -1;

                            SetMiniCharacter();
                        }
                        break;
                    }
                }
                #endregion
                #region カードをタッチした場合
                else if (cardCharacterObject.name.IndexOf(GetCardCharaName()) > -1)
                {
                    int index = int.Parse(cardCharacterObject.name.Replace(GetCardCharaName(), string.Empty));
                    switch (f_tutorialIndex)
                    {
                        // In tutorial 21 only the card at index 2 reacts, and never with the
                        // detail view. A card already in the party cannot be dragged.
                        case 21:
                        if (index == 2)
                        {
                            f_detailEnable = false;
                            f_miniCharacterEnable = true;

                            if (f_panelInfos[index].selected == true)
                            {
                                f_detailEnable = false;
                                f_miniCharacterEnable = false;
                            }

                            f_cardSelectType = CARD_SELECT_TYPE_BEGIN;

                            f_selectPanelIndex = index;
                            f_cardTouchPosition = input.touchPanel.GetTouchPoint(0);
                            f_selectEditTeamMemberIndex = -1;
                        }
                        break;

                        default:
                        // A normal card tap may open the detail view, and dragging is allowed only
                        // for cards not already in the party.
                        f_detailEnable = true;
                        f_miniCharacterEnable = true;
                        if (f_panelInfos[index].selected == true)
                        {
                            f_miniCharacterEnable = false;
                        }

                        f_cardSelectType = CARD_SELECT_TYPE_BEGIN;

                        f_selectPanelIndex = index;
                        f_cardTouchPosition = input.touchPanel.GetTouchPoint(0);
                        f_selectEditTeamMemberIndex = -1;
                        break;
                    }
                }
                #endregion

                #region 組み合わせのソケットをタッチしたら
                else if (cardCharacterObject.name.StartsWith("combination_set_"))
                {
                    // Socket names also contain "combination_", so sockets must be tested before
                    // combination cards. Picking up a socket hides it and floats its current
                    // combination under the finger.
                    f_selectCombinationIndex = int.Parse(cardCharacterObject.name.Replace("combination_set_", string.Empty));
                    if (f_selectCombinationCoroutine != null)
                    {
                        StopCoroutine(f_selectCombinationCoroutine);
                    }
                    f_selectCombinationCoroutine = SetCombinationTexture(f_selectCombinationSprite, f_combinationIDs[f_teamEditIndex, f_selectCombinationIndex]);
                    StartCoroutine(f_selectCombinationCoroutine);
                    f_selectCombinationSprite.SetPosition(input.touchPanel.GetTouchPosition(0));

                    f_cardSelectType = CARD_SELECT_TYPE_COMBINATION;
                    f_combinationSprites[f_selectCombinationIndex].Hide();
                    Task.DisableBackKey(BACK_KEY_GROUP);

                    sound.effect.PlayOneShot (Constant.SE_HOLD);
                }
                #endregion
                #region 組合せのカードをタッチした場合
                else if (cardCharacterObject.name.IndexOf("combination_") >= 0)
                {
                    // A combination card already placed in a socket cannot be dragged again, but
                    // it can still be tapped for its detail.
                    int index = int.Parse(cardCharacterObject.name.Replace("combination_", string.Empty));
                    f_miniCharacterEnable = !f_combinationPanelInfos[index].selected;
                    f_cardSelectType = CARD_SELECT_TYPE_BEGIN;
                    f_cardTouchPosition = input.touchPanel.GetTouchPoint(0);
                    f_detailEnable = true;

                    f_selectCombinationPanelIndex = index;
                }
                #endregion
            }
            //パーティーリーダーのひし形をタッチしたら
            else if (f_tutorialIndex != 21 && f_menuSprites[MENU_LEADER].IsButtonTouched() == true)
            {
                // Stores where the finger grabbed the diamond. The leader cannot be changed in
                // tutorial 21.
                f_leaderOffsetPosition = input.touchPanel.GetTouchPosition(0) - GetPosition(MENU_LEADER);
                f_leaderTouched = true;
            }
        }

		private void TouchStatusMove()
		{
			// Moves whatever is being dragged: the leader diamond keeping its grab offset, the
			// mini character slightly below the finger, or the combination image at the finger.
			if (f_leaderTouched == true)
			{
				//リーダーがタッチされていたら
				Vector3 position = input.touchPanel.GetTouchPosition(0);
                SetPosition(position - f_leaderOffsetPosition, MENU_LEADER);
            }
            else if (f_cardSelectType == CARD_SELECT_TYPE_CHARACTER)
            {
                Vector3 position = input.touchPanel.GetTouchPosition(0);
                f_selectCharacter.SetPosition(position.x, position.y - MINI_CHARACTER_OFFSET_SIZE, 0.0f);
            }
            else if (f_cardSelectType == CARD_SELECT_TYPE_COMBINATION)
            {
                f_selectCombinationSprite.SetPosition(input.touchPanel.GetTouchPosition(0));
            }
        }

		/// <summary>
		/// Settles the gesture on release. It sets the leader, drops a character or a combination,
		/// or opens a detail view, and always ends with the state reset and technique marks
		/// refreshed.
		/// </summary>
		private void TouchStatusEnd()
		{
			//リーダーがタッチされていたら
			if (f_leaderTouched == true)
			{
				f_leaderTouched = false;

                // リーダーキャラクター再設定
                Vector3 position = input.touchPanel.GetTouchPosition(0);

                // A drop counts for a filled slot when it falls within the collider's half-width
                // in x and between the marker's y and y + 2 × half-height + 50. For example, a
                // marker at y = 100 with half-height 40 accepts y from 100 to 230.
                for (int i = 0; i < 6; i++)
                {
                    if (f_editMemberIDs[i] != -1)
                    {
                        GameObject nullChara = GetGameObject(MENU_UI_CENTER, "null_chara_" + (i + 1));

                        if (nullChara != null)
                        {
                            Vector3 nullCharaPosition = nullChara.transform.position;
                            Vector3 nullCharaSize = nullChara.collider.bounds.extents;

                            if (position.x < (nullCharaPosition.x + nullCharaSize.x) && position.y < (nullCharaPosition.y + nullCharaSize.y * 2.0f + 50.0f) && position.x > (nullCharaPosition.x - nullCharaSize.x) && position.y > nullCharaPosition.y)
                            {
                                f_leaderIndexes[f_teamEditIndex] = i;
                                break;
                            }
                        }
                    }
                }

                // 設定が無効だった場合にも再び表示位置を合わせる
                SetPosition(GetPosition(MENU_UI_CENTER, "null_helper_" + (f_leaderIndexes[f_teamEditIndex] + 1)), MENU_LEADER);
            }
            else if (f_cardSelectType != CARD_SELECT_TYPE_NONE)
            {
                // Both scrolls become usable again, except in tutorial 21, where the list stays
                // locked.
                switch (f_tutorialIndex)
                {
                    case 21:
                    break;

                    default:
                    EnableScroll(MENU_UI_BOTTOM, SCROLL_NAME);
                    EnableScroll(MENU_UI_BOTTOM_SET, SCROLL_NAME);
                    break;
                }

                //マウスの位置にアイコン
                if (f_cardSelectType == CARD_SELECT_TYPE_CHARACTER)
                {
                    Vector2 endPosition = input.touchPanel.GetTouchPoint(0);    //タッチ移動地点
                    GameObject cardCharacterObject = GetCharaUnderScreenPoint(endPosition);

                    bool setChara = false;
                    if (cardCharacterObject != null)
                    {
                        if (cardCharacterObject.name.IndexOf("null_chara_") > -1)
                        {
                            // The drop target slot, parsed from null_chara_N as N − 1.
                            int index = int.Parse(cardCharacterObject.name.Replace("null_chara_", string.Empty)) - 1;

                            bool jump = false;
                            switch (f_tutorialIndex)
                            {
                                // In tutorial 21, dropping on slot 0 or 1 is ignored. Any other
                                // slot is accepted and moves the tutorial to its next phase.
                                case 21:
                                if (index == 0 || index == 1)
                                {
                                    jump = true;
                                }
                                else
                                {
                                    f_editEnable = false;
                                    Work.tutorial.CloseSwipe();
                                    Work.tutorial.NextPhase();
                                }
                                break;
                            }

                            if (!jump)
                            {
                                // If any slot, including the target, already holds a copy of the
                                // same character (ID / 1000), that slot is emptied first, so one
                                // character never appears twice.
                                int sameIndex = GetSameCharacterIndex(f_panelInfos[f_selectPanelIndex].ID / 1000);
                                //キャラが被ってる場合
                                if (sameIndex != -1)
                                {
                                    for (int i = 0; i < f_panelInfos.Count; i++)
                                    {
                                        if (f_panelInfos[i].ID == f_editMemberIDs[sameIndex])
                                        {
                                            f_panelInfos[i].selected = false;
                                            if (f_panelInfos[i].menuSprite != null)
                                            {
                                                f_panelInfos[i].menuSprite.Hide("check");
                                                f_panelInfos[i].menuSprite.SetAlpha(1.0f, "textures_chara");
                                            }
                                            break;
                                        }
                                    }

                                    // 被ったキャラは入れ替える
                                    Hide(MENU_UI_CENTER, "shadow_" + (sameIndex + 1));
                                    Show(MENU_UI_CENTER, "cloud_" + (sameIndex + 1));
                                    Hide(MENU_UI_CENTER, "attack_" + (sameIndex + 1));
                                    Hide(MENU_UI_CENTER, "attribute_" + (sameIndex + 1), "normal");
                                    Hide(MENU_UI_CENTER, "attribute_" + (sameIndex + 1), "event");

                                    //被ったキャラの削除
                                    f_teamMemberCharacters[sameIndex].Hide();
                                    f_teamMemberCharacters[sameIndex].UnloadTexture();
                                    // Called before the slot is cleared, so any socket combination
                                    // that needed the removed character is dropped.
                                    CheckCombinationID(f_editMemberIDs[sameIndex]);

                                    f_editMemberIDs[sameIndex] = -1;
                                }

                                setChara = true;

                                f_selectCharacter.ShowParentDisable();
                                f_selectCharacter.Hide();

                                //既に設定されていたカードの処理
                                if (f_editMemberIDs[index] != -1)
                                {
                                    // A drag from one slot onto a filled slot swaps the two
                                    // members. Their MenuCharacter objects are swapped too, and
                                    // the displaced one slides back to the origin slot.
                                    if (f_selectEditTeamMemberIndex != -1)
                                    {
                                        Show(MENU_UI_CENTER, "shadow_" + (f_selectEditTeamMemberIndex + 1));
                                        Hide(MENU_UI_CENTER, "cloud_" + (f_selectEditTeamMemberIndex + 1));
                                        Hide(MENU_UI_CENTER, "attack_" + (f_selectEditTeamMemberIndex + 1));
                                        Hide(MENU_UI_CENTER, "attack_" + (index + 1));

                                        bool selectEventSprite = false;
                                        bool eventSprite = false;

                                        CharacterInfo info = Data.GetCharacterInfo(f_editMemberIDs[index]);

                                        if (Work.eventIDs.Length > 0)
                                        {
                                            CharacterInfo selectInfo = Data.GetCharacterInfo(f_panelInfos[f_selectPanelIndex].ID);
                                            if (selectInfo.eventID == Work.eventIDs[0])
                                            {
                                                eventSprite = true;
                                                Show(MENU_UI_CENTER, "attack_" + (index + 1));
                                            }
                                            else
                                            {
                                                Hide(MENU_UI_CENTER, "attack_" + (index + 1));
                                            }

                                            if (info.eventID == Work.eventIDs[0])
                                            {
                                                selectEventSprite = true;
                                                Show(MENU_UI_CENTER, "attack_" + (f_selectEditTeamMemberIndex + 1));
                                            }
                                            else
                                            {
                                                Hide(MENU_UI_CENTER, "attack_" + (f_selectEditTeamMemberIndex + 1));
                                            }
                                        }

                                        if (selectEventSprite)
                                        {
                                            Hide(MENU_UI_CENTER, "attribute_" + (f_selectEditTeamMemberIndex + 1), "normal");
                                            Show(MENU_UI_CENTER, "attribute_" + (f_selectEditTeamMemberIndex + 1), "event");
                                        }
                                        else
                                        {
                                            Show(MENU_UI_CENTER, "attribute_" + (f_selectEditTeamMemberIndex + 1), "normal");
                                            Hide(MENU_UI_CENTER, "attribute_" + (f_selectEditTeamMemberIndex + 1), "event");
                                        }

                                        if (eventSprite)
                                        {
                                            Hide(MENU_UI_CENTER, "attribute_" + (index + 1), "normal");
                                            Show(MENU_UI_CENTER, "attribute_" + (index + 1), "event");
                                        }
                                        else
                                        {
                                            Show(MENU_UI_CENTER, "attribute_" + (index + 1), "normal");
                                            Hide(MENU_UI_CENTER, "attribute_" + (index + 1), "event");
                                        }

                                        SetSprite(AttributeIconNames[(int)info.attribute], MENU_UI_CENTER, "attribute_" + (f_selectEditTeamMemberIndex + 1), (selectEventSprite ? ("event") : ("normal")));
                                        SetSprite(AttributeIconNames[(int)f_panelInfos[f_selectPanelIndex].attribute], MENU_UI_CENTER, "attribute_" + (index + 1), (eventSprite ? ("event") : ("normal")));

                                        //変数保存
                                        f_editMemberIDs[f_selectEditTeamMemberIndex] = f_editMemberIDs[index];
                                        // The target slot receives the dragged card's ID, and the
                                        // origin slot the displaced ID set on the previous line.
                                        f_editMemberIDs[index] = f_panelInfos[f_selectPanelIndex].ID;

                                        f_teamMemberCharacters[f_selectEditTeamMemberIndex].Show();

                                        MenuCharacter characterChangeObject = f_teamMemberCharacters[f_selectEditTeamMemberIndex];
                                        f_teamMemberCharacters[f_selectEditTeamMemberIndex] = f_teamMemberCharacters[index];
                                        f_teamMemberCharacters[index] = characterChangeObject;

                                        Vector3 swapNullCharaPosition = GetPosition(MENU_UI_CENTER, "null_chara_" + (f_selectEditTeamMemberIndex + 1));

                                        // Only the displaced character animates here. The dropped
                                        // one slides in at the end of this block.
                                        f_teamMemberCharacters[f_selectEditTeamMemberIndex].MovePosition(swapNullCharaPosition, MOVE_COUNT, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);
                                    }
                                    else
                                    {
                                        // A card dragged from the list onto a filled slot replaces
                                        // that member. The old member's card loses its check, and
                                        // smoke marks the change.
                                        Show(MENU_UI_CENTER, "shadow_" + (index + 1));
                                        Hide(MENU_UI_CENTER, "cloud_" + (index + 1));
                                        Hide(MENU_UI_CENTER, "attack_" + (index + 1));

                                        bool eventSprite = false;
                                        if (Work.eventIDs.Length > 0)
                                        {
                                            CharacterInfo selectInfo = Data.GetCharacterInfo(f_panelInfos[f_selectPanelIndex].ID);
                                            if (selectInfo.eventID == Work.eventIDs[0])
                                            {
                                                eventSprite = true;
                                                Show(MENU_UI_CENTER, "attack_" + (index + 1));
                                            }
                                        }
                                        if (eventSprite)
                                        {
                                            Hide(MENU_UI_CENTER, "attribute_" + (index + 1), "normal");
                                            Show(MENU_UI_CENTER, "attribute_" + (index + 1), "event");
                                        }
                                        else
                                        {
                                            Show(MENU_UI_CENTER, "attribute_" + (index + 1), "normal");
                                            Hide(MENU_UI_CENTER, "attribute_" + (index + 1), "event");
                                        }

                                        SetSprite(AttributeIconNames[(int)f_panelInfos[f_selectPanelIndex].attribute], MENU_UI_CENTER, "attribute_" + (index + 1), (eventSprite ? ("event") : ("normal")));
                                        for (int i = 0; i < f_panelInfos.Count; i++)
                                        {
                                            if (f_panelInfos[i].ID == f_editMemberIDs[index])
                                            {
                                                f_panelInfos[i].selected = false;
                                                if (f_panelInfos[i].menuSprite != null)
                                                {
                                                    f_panelInfos[i].menuSprite.Hide("check");
                                                    f_panelInfos[i].menuSprite.SetAlpha(1.0f, "textures_chara");
                                                }
                                            }
                                        }

                                        f_effectSmokeSprites[index].Show();
                                        f_effectSmokeSprites[index].PlayAnimation("Open");
                                        // The old occupant is checked against socket combinations
                                        // before being overwritten.
                                        CheckCombinationID(f_editMemberIDs[index]);
                                        f_editMemberIDs[index] = f_panelInfos[f_selectPanelIndex].ID;
                                    }
                                }
                                else
                                {
                                    Show(MENU_UI_CENTER, "shadow_" + (index + 1));
                                    Hide(MENU_UI_CENTER, "cloud_" + (index + 1));

                                    bool eventSprite = false;
                                    if (Work.eventIDs.Length > 0)
                                    {
                                        CharacterInfo selectInfo = Data.GetCharacterInfo(f_panelInfos[f_selectPanelIndex].ID);
                                        if (selectInfo.eventID == Work.eventIDs[0])
                                        {
                                            eventSprite = true;
                                            Show(MENU_UI_CENTER, "attack_" + (index + 1));
                                        }
                                    }

                                    Show(MENU_UI_CENTER, "attribute_" + (index + 1), (eventSprite ? ("event") : ("normal")));
                                    SetSprite(AttributeIconNames[(int)f_panelInfos[f_selectPanelIndex].attribute], MENU_UI_CENTER, "attribute_" + (index + 1), (eventSprite ? ("event") : ("normal")));

                                    // Moving a member from one slot into an empty slot swaps the
                                    // MenuCharacter objects and leaves the origin empty. A card
                                    // from the list fills the slot and plays smoke.
                                    if (f_selectEditTeamMemberIndex != -1)  //既にスクロール画面側に出している時は入れ替え
                                    {
                                        f_editMemberIDs[f_selectEditTeamMemberIndex] = -1;
                                        f_editMemberIDs[index] = f_panelInfos[f_selectPanelIndex].ID;

                                        MenuCharacter characterChangeObject = f_teamMemberCharacters[f_selectEditTeamMemberIndex];
                                        f_teamMemberCharacters[f_selectEditTeamMemberIndex] = f_teamMemberCharacters[index];
                                        f_teamMemberCharacters[index] = characterChangeObject;
                                    }
                                    else   //スクロール画面から出した時
                                    {
                                        f_editMemberIDs[index] = f_panelInfos[f_selectPanelIndex].ID;

                                        f_effectSmokeSprites[index].Show();
                                        f_effectSmokeSprites[index].PlayAnimation("Open");
                                    }
                                }

                                // The leader follows its character. If the leader's slot was
                                // swapped, the index moves to the other slot. If the leader was
                                // dragged, or was the emptied duplicate, the leader becomes the
                                // target slot.
                                bool show = false;
                                if (f_leaderIndexes[f_teamEditIndex] == index && f_selectEditTeamMemberIndex != -1)
                                {
                                    f_leaderIndexes[f_teamEditIndex] = f_selectEditTeamMemberIndex;

                                    show = true;
                                }
                                else if (f_leaderIndexes[f_teamEditIndex] == f_selectEditTeamMemberIndex ||
                                        (sameIndex != -1 && sameIndex == f_leaderIndexes[f_teamEditIndex]))
                                {
                                    f_leaderIndexes[f_teamEditIndex] = index;

                                    show = true;
                                }

                                if (show)
                                {
                                    Show(MENU_LEADER);
                                    SetPosition(GetPosition(MENU_UI_CENTER, "null_helper_" + (f_leaderIndexes[f_teamEditIndex] + 1)), MENU_LEADER);
                                }


                                // The dropped character starts at the finger and slides to its
                                // marker over MOVE_COUNT.
                                Vector3 position = input.touchPanel.GetTouchPosition(0);

                                f_teamMemberCharacters[index].SetPosition(position.x, position.y - MINI_CHARACTER_OFFSET_SIZE, 0.0f);
                                f_teamMemberCharacters[index].SetCharacterID(f_editMemberIDs[index]);

                                Vector3 nullCharaPosition = GetPosition(MENU_UI_CENTER, "null_chara_" + (index + 1));

                                f_teamMemberCharacters[index].MovePosition(nullCharaPosition, MOVE_COUNT, Mathf.InterpolationMode.Linear, Mathf.InterpolationLoopType.None, 0);

                                //音楽
                                sound.effect.PlayOneShot(Constant.SE_SET);
                            }
                        }
                    }

                    // Released outside any slot: the mini character disappears and the card is
                    // unselected.
                    if (setChara == false)
                    {
                        sound.effect.PlayOneShot(Constant.SE_RELEASE);

                        f_selectCharacter.ShowParentDisable();
                        f_selectCharacter.Hide();

                        //移動先にいないか確認
                        bool writeFlag = true;
                        int index = -1;

                        // Finds the first filled slot as a fallback leader, and also checks
                        // whether the dragged character is still in a slot, in which case its
                        // texture must stay loaded.
                        for (int i = 0; i < f_editMemberIDs.Length; i++)
                        {
                            if (f_editMemberIDs[i] != -1)
                            {
                                if (index == -1)
                                {
                                    index = i;
                                }

                                if (f_editMemberIDs[i] == f_selectCharacter.GetCharacterID())
                                {
                                    writeFlag = false;
                                    break;
                                }
                            }
                        }

                        if (writeFlag)
                        {
                            f_selectCharacter.UnloadTexture();
                        }

                        f_panelInfos[f_selectPanelIndex].selected = false;

                        // If the removed member was leader, the first remaining member becomes
                        // leader, or −1 when the team is now empty.
                        if (f_selectEditTeamMemberIndex == f_leaderIndexes[f_teamEditIndex])
                        {
                            f_leaderIndexes[f_teamEditIndex] = index;

                            if (index != -1)
                            {
                                Show(MENU_LEADER);
                                SetPosition(GetPosition(MENU_UI_CENTER, "null_helper_" + (index + 1)), MENU_LEADER);
                            }
                        }

                        if (f_panelInfos[f_selectPanelIndex].menuSprite != null)
                        {
                            f_panelInfos[f_selectPanelIndex].menuSprite.Hide("check");
                            f_panelInfos[f_selectPanelIndex].menuSprite.SetAlpha(1.0f, "textures_chara");
                        }

                        // Only a member dragged out of a slot can break socket combinations. A
                        // card from the list was never in the team.
                        if (f_selectEditTeamMemberIndex != -1)
                        {
                            CheckCombinationID(f_panelInfos[f_selectPanelIndex].ID);
                        }
                    }
                }
                #region 組み合わせのカードを動かしていたら
                else if (f_cardSelectType == CARD_SELECT_TYPE_COMBINATION)
                {
                    Vector3 position = input.touchPanel.GetTouchPosition(0);
                    bool setCombination = false;
                    
                    // Each socket's hit area is its centre plus or minus half its size. The first
                    // socket under the finger decides the result.
                    for (int i = 0; i < 3; i++)
                    {
                        Vector2 combinationSetSize = f_menuSprites[MENU_COMBINATION].GetSize("base", "set_" + (i+1)) * 0.5f;
                        GameObject combinationSet = f_menuSprites[MENU_COMBINATION].GetGameObject("base", "set_" + (i + 1));
                        if ((combinationSet.transform.position.x - combinationSetSize.x <= position.x) &&
                            (combinationSet.transform.position.x + combinationSetSize.x >= position.x) &&
                            (combinationSet.transform.position.y - combinationSetSize.y <= position.y) &&
                            (combinationSet.transform.position.y + combinationSetSize.y >= position.y))
                        {
                            setCombination = true;

                            // A card dropped on a socket replaces what was there, unchecks the old
                            // card, checks the new one, and loads the socket image.
                            if (f_selectCombinationPanelIndex != -1)
                            {
                                sound.effect.PlayOneShot (Constant.SE_SET);

                                CombinationPanelInfo info = f_combinationPanelInfos[f_selectCombinationPanelIndex];

                                if (f_combinationIDs[f_teamEditIndex, i] != -1)
                                {
                                    for (int j = 0; j < f_combinationPanelInfos.Count; j++)
                                    {
                                        if (f_combinationPanelInfos[j].ID == f_combinationIDs[f_teamEditIndex, i])
                                        {
                                            f_combinationPanelInfos[j].menuSprite.Hide("check");
                                            f_combinationPanelInfos[j].selected = false;
                                            break;
                                        }
                                    }
                                }
                                //変数に保存
                                f_combinationIDs[f_teamEditIndex, i] = info.ID;
                                info.menuSprite.Show("check");
                                info.selected = true;

                                if (f_combinationCoroutines[i] != null)
                                {
                                    StopCoroutine(f_combinationCoroutines[i]);
                                }
                                f_combinationCoroutines[i] = SetCombinationTexture(f_combinationSprites[i], info.ID);
                                StartCoroutine(f_combinationCoroutines[i]);

                                //同じキャラがいた場合は削除処理
                                CombinationInfo combintaionInfo = Data.GetCombinationInfo(info.ID);
                                // Any other socket whose combination shares a required character
                                // with the new one is emptied. Two IDs count as shared when their
                                // first five digits match, so 12345 and 1234567 conflict.
                                for (int j = 0; j < 3; j++)
                                {
                                    if (i != j)
                                    {
                                        if (f_combinationIDs[f_teamEditIndex, j] != -1)
                                        {
                                            CombinationInfo otherCombinationInfo = Data.GetCombinationInfo(f_combinationIDs[f_teamEditIndex, j]);
                                            for (int l = 0; l < otherCombinationInfo.characterIDs.Length; l++)
                                            {
                                                if (otherCombinationInfo.characterIDs[l] > 0)
                                                {
                                                    for (int k = 0; k < combintaionInfo.characterIDs.Length; k++)
                                                    {
                                                        if(combintaionInfo.characterIDs[k] > 0)
                                                        {
                                                            int characterID = otherCombinationInfo.characterIDs[l];
                                                            if(characterID.ToString().Substring(0,5) == combintaionInfo.characterIDs[k].ToString().Substring(0,5))
                                                            {
                                                                f_combinationSprites[j].Hide();
                                                                for (int m = 0; m < f_combinationPanelInfos.Count; m++)
                                                                {
                                                                    if (f_combinationPanelInfos[m].ID == f_combinationIDs[f_teamEditIndex, j])
                                                                    {
                                                                        f_combinationPanelInfos[m].menuSprite.Hide("check");
                                                                        f_combinationPanelInfos[m].selected = false;
                                                                        break;
                                                                    }
                                                                }
                                                                f_combinationIDs[f_teamEditIndex, j] = -1;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    if (f_combinationIDs[f_teamEditIndex, j] == -1)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (f_selectCombinationIndex == i)
                            {
                                // A socket dropped back onto itself is simply shown again.
                                // Dropping it on a different socket counts as a release outside.
                                sound.effect.PlayOneShot (Constant.SE_SET);
                                f_combinationSprites[i].Show();
                            }
                            else
                            {
                                setCombination = false;
                            }
                            break;
                        }
                    }

                    // A socket released outside every socket is emptied, and its card loses its
                    // check. A combination card released outside changes nothing.
                    if (!setCombination)
                    {
                        sound.effect.PlayOneShot (Constant.SE_RELEASE);

                        if (f_selectCombinationIndex != -1)
                        {
                            if (f_combinationIDs[f_teamEditIndex, f_selectCombinationIndex] != -1)
                            {
                                for (int i = 0; i < f_combinationPanelInfos.Count; i++)
                                {
                                    if (f_combinationPanelInfos[i].ID == f_combinationIDs[f_teamEditIndex, f_selectCombinationIndex])
                                    {
                                        f_combinationPanelInfos[i].menuSprite.Hide("check");
                                        f_combinationPanelInfos[i].selected = false;
                                        break;
                                    }
                                }
                            }
                            f_combinationIDs[f_teamEditIndex, f_selectCombinationIndex] = -1;
                        }
                    }

                    f_selectCombinationSprite.Hide();
                }
                #endregion
                else if (f_detailEnable == true)//カードの詳細画面
                {
                    // A tap without drag opens the detail view: the detail event for a character
                    // card, or the detail menu for a combination card.
                    switch (f_drawCardType)
                    {
                    case DRAW_CARD_TYPE_CHARACTER:
                        f_detailSelectListIndex = f_selectPanelIndex;
                        f_editEnable = false;
                        DisableScroll (MENU_UI_BOTTOM, SCROLL_NAME);

                        f_characterDetail = CreateEvent (typeof(TeamEditCharacterDetail)) as TeamEditCharacterDetail;
                        f_characterDetail.InitParam (f_panelInfos [f_selectPanelIndex].ID);

                        sound.effect.PlayOneShot (Constant.SE_DECISION1);
                        break;

                    case DRAW_CARD_TYPE_COMBINATION:
                        f_combinationDetailShown = true;
                        Show(MENU_COMBINATION_DETAIL);
                        Hide(MENU_COMBINATION);
                        SetCombinationDetal(f_combinationPanelInfos[f_selectCombinationPanelIndex].ID);

                        sound.effect.PlayOneShot (Constant.SE_DECISION1);
                        break;
                    }
                }

                // The gesture state is reset whatever happened, and technique marks are recomputed
                // from the new slots.
                f_cardSelectType = CARD_SELECT_TYPE_NONE;
                f_detailEnable = false;
                f_miniCharacterEnable = false;
                CheckCombination ();
            }
		}

		//引数から画面上のキャラを取る　存在しなかったらnullを返す
		private GameObject GetCharaUnderScreenPoint (Vector2 screenPoint)
        {
			// Casts a ray from the first camera through the touch point, against the layer mask
			// given below, and collects all hits.
			UnityEngine.Camera camera = Work.cameras[0].GetCameraOfUnityEngine();
			Ray ray = camera.ScreenPointToRay (screenPoint);
			RaycastHit[] hits = Physics.RaycastAll (ray, Mathf.Infinity, 32768);
            // Any hit named "button" blocks card, slot and socket picking, so a pressed UI button
            // never also starts a drag.
            bool touchEnable = true;
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject.name == "button")
                {
                    // レイヤー前面にボタンがあったら、カードやリーダーの選択を禁止する
                    touchEnable = false;
                    break;
                }
            }

            if (touchEnable)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    // Returns the first hit whose name contains a card, combination or slot
                    // prefix. Hit order is whatever RaycastAll returns.
                    if (hits[i].collider.gameObject.name.IndexOf(GetCardCharaName()) >= 0 || hits[i].collider.gameObject.name.IndexOf("combination_") >= 0 || hits[i].collider.gameObject.name.IndexOf("null_chara_") >= 0)
                    {
                        return hits[i].collider.gameObject;
                    }
                }
            }
            return null;
		}

        // カードにキャラクター画像を順に読み込む
        private IEnumerator CreateCharacterPanel()
        {
            // Loads card textures in three passes: cards in the party first, then every other
            // shown card, then hidden cards. count is each card's position among shown cards,
            // which sets its x position.
            int count = 0;

            // 選択済みのものだけ追加で読み込む
            for (int i = 0; i < f_panelInfos.Count; i++)
            {
                if (f_panelInfos[i].shown == false)
                    continue;

                // Each texture is awaited before its card is set up, so cards appear one by one
                // without blocking the frame.
                if (f_panelInfos[i].selected == true && f_panelInfos[i].loaded == false)
                {
                    yield return StartCoroutine("LoadTexture", i);

                    InitPanelSprite(i, count);
                    f_panelInfos[i].loaded = true;
                }
                count++;
            }
            count = 0;

            // 表示対象のものを先に読み込む
            for (int i = 0; i < f_panelInfos.Count; i++)
            {
                if (f_panelInfos[i].shown == false)
                    continue;

                if (f_panelInfos[i].loaded == false)
                {
                    yield return StartCoroutine("LoadTexture", i);

                    InitPanelSprite(i, count);
                    f_panelInfos[i].loaded = true;
                }
                count++;
            }
            count = 0;

            // 残りを先頭から読み込んでいく
            for (int i = 0; i < f_panelInfos.Count; i++)
            {
                if (f_panelInfos[i].loaded == false)
                {
                    yield return StartCoroutine("LoadTexture", i);

                    InitPanelSprite(i, count);
                    f_panelInfos[i].loaded = true;
                }

                if (f_panelInfos[i].shown == true)
                {
                    count++;
                }
            }
        }

        // 画像読み込み
        private IEnumerator LoadTexture(int index)
        {
            // Requests the character icon and weapon icon if they are not in the resource cache,
            // and waits until both exist.
            CharacterInfo characterInfo = Data.GetCharacterInfo(f_panelInfos[index].ID);
            string textureName = "Textures/" + characterInfo.iconFilePath;
            string weaponName = "Textures/icon_arms/" + Data.GetWeaponInfo(f_panelInfos[index].weaponType).cardIconSpriteName;

            if (!resource.ExistsRsTexture(textureName))
            {
                resourceLoader.LoadRsTexture(textureName, this);
            }

            if (!resource.ExistsRsTexture(weaponName))
            {
                resourceLoader.LoadRsTexture(weaponName, this);
            }

            while (!resource.ExistsRsTexture(textureName) || !resource.ExistsRsTexture(weaponName))
            {
                yield return null;
            }
        }

        private IEnumerator LoadSpecialTechniqueTexture()
        {
            // Loads each technique's image once, then puts it on the button's textures_chara part
            // and hides the transform part.
            for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
            {
                SpecialTechniqueInfo info = f_specialTechniqueInfoList[i];

                string textureName = "Textures/" + info.texturePath;

                if (info.existTexture == false)
                {
                    // 画像がResourceManagerに読み込まれてなかったら読む
                    if (!resource.ExistsRsTexture(textureName))
                    {
                        resourceLoader.LoadRsTexture(textureName, this);

                        while (!resource.ExistsRsTexture(textureName))
                        {
                            yield return null;
                        }
                    }

                    info.existTexture = true;
                }
                int index = i + MENU_NUM;
                SetTexture (textureName, index, "textures_chara");
                Show (index, "textures_chara");
                Hide (index, "transform");
            }
        }

        //コンビネーションのコルーチン
        private IEnumerator CreateCombinationPanel()
        {
            //既にあったら変数を削除
            for (int i = 0; i < f_combinationPanelInfos.Count; i++)
            {
                // Rebuilds the combination cards from scratch each time, so they match the current
                // slots.
                graphic.RemoveMenuSprite(f_combinationPanelInfos[i].menuSprite);
            }
            f_combinationPanelInfos.Clear();

            List<CombinationInfo> infos = Data.GetCombinationInfos();
            for (int i = 0; i < infos.Count; i++)
            {
                for (int j = 0; j < infos[i].characterIDs.Length; j++)
                {
                    bool check = false;
                    // A combination is listed when every required character is in the team. A
                    // requirement matches a member either exactly, or, when it has five digits or
                    // fewer, by the member's ID / 1000. max counts the requirements and matchCount
                    // the matches, starting at 1 for the member already found.
                    if (infos[i].characterIDs[j] != 0)
                    {
                        for (int k = 0; k < 6; k++)
                        {
                            if (f_editMemberIDs[k] != -1)
                            {
                                if (infos[i].characterIDs[j] != f_editMemberIDs[k])
                                {
                                    if (infos[i].characterIDs[j].ToString().Length > 5 || infos[i].characterIDs[j] != (f_editMemberIDs[k] / 1000))
                                    {
                                        continue;
                                    }
                                }
                                check = true;
                                int max = 0;
                                int matchCount = 1;
                                for (int l = 0; l < infos[i].characterIDs.Length; l++)
                                {
                                    if (infos[i].characterIDs[l] != 0)
                                    {
                                        max++;
                                        if (j != l)
                                        {
                                            for (int m = 0; m < 6; m++)
                                            {
                                                if (f_editMemberIDs[m] != -1)
                                                {
                                                    if (k == m)
                                                    {
                                                        continue;
                                                    }
                                                    if (infos[i].characterIDs[l] != f_editMemberIDs[m])
                                                    {
                                                        if (infos[i].characterIDs[l].ToString().Length > 5 || infos[i].characterIDs[l] != (f_editMemberIDs[m] / 1000))
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                    matchCount++;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (max == matchCount)
                                {
                                    CombinationPanelInfo combinationPanel = new CombinationPanelInfo();
                                    combinationPanel.texturePath = "Textures/" + infos[i].filePath;
                                    combinationPanel.ID = infos[i].ID;
                                    combinationPanel.menuSprite = graphic.AddMenuSprite(typeof(MenuSprite));
                                    // Cards are named "combination_N" by position, which
                                    // TouchStatusBegin parses, and placed at cellWidth × N in the
                                    // set grid.
                                    InitCombinationSprite(combinationPanel.menuSprite, 257, "combination_" + f_combinationPanelInfos.Count);
                                    combinationPanel.menuSprite.GetGameObject(SPECIAL_TECHNIQUE_PREFAB_NAME).name = "panel_" + f_combinationPanelInfos.Count;
                                    combinationPanel.menuSprite.SetParent(f_combinationUIGrid.gameObject);
                                    combinationPanel.menuSprite.SetPosition(f_combinationUIGrid.cellWidth * f_combinationPanelInfos.Count, 0.0f, 0.0f);
                                    combinationPanel.menuSprite.SetText(infos[i].name, "text_1");
                                    combinationPanel.menuSprite.GetGameObject("combination_" + f_combinationPanelInfos.Count).collider.enabled = true;
                                    combinationPanel.menuSprite.Hide("check");
                                    // A combination already in one of the team's sockets starts
                                    // checked.
                                    for (int n = 0; n < 3; n++)
                                    {
                                        if (f_combinationIDs[f_teamEditIndex, n] == infos[i].ID)
                                        {
                                            combinationPanel.menuSprite.Show("check");
                                            combinationPanel.selected = true;
                                            break;
                                        }
                                    }
                                    f_combinationPanelInfos.Add(combinationPanel);
                                    break;
                                }
                            }
                        }
                        if (check)
                        {
                            break;
                        }
                    }
                }
            }

            // With no buildable combination, the empty message is shown and the bar is tinted
            // grey.
            if (f_combinationPanelInfos.Count == 0)
            {
                Show(MENU_UI_BOTTOM_SET, "text_1");
                SetColor(COLOR_SET_NONE, MENU_UI_BOTTOM, "b1");
            }
            else
            {
                Hide(MENU_UI_BOTTOM_SET, "text_1");
                SetColor(Color.white, MENU_UI_BOTTOM, "b1");
            }

            // Waits for each card's texture to be in the cache before showing it. Until then its
            // transform part stays visible.
            for (int i = 0; i < f_combinationPanelInfos.Count; i++)
            {
                while (!resource.ExistsRsTexture(f_combinationPanelInfos[i].texturePath))
                {
                    yield return null;
                }
                f_combinationPanelInfos[i].menuSprite.SetTexture(f_combinationPanelInfos[i].texturePath, "textures_chara");
                f_combinationPanelInfos[i].menuSprite.Show("textures_chara");
                f_combinationPanelInfos[i].menuSprite.Hide("transform");
            }
        }

        //コンビネーションテクスチャセット
        private IEnumerator SetCombinationTexture(MenuSprite menuSprite, int combinationID)
        {
            //コンビネーションIDからコンビネーション情報呼び出し
            CombinationInfo combinationInfo = Data.GetCombinationInfo(combinationID);

            // Shows the sprite with the name and placeholder right away, then swaps in the image
            // once its texture exists.
            menuSprite.Show();
            menuSprite.Show("transform");
            menuSprite.Hide("textures_chara");
            menuSprite.SetText(combinationInfo.name, "text_1");

            while (!resource.ExistsRsTexture("Textures/" + combinationInfo.filePath))
            {
                yield return null;
            }
            menuSprite.SetTexture("Textures/" + combinationInfo.filePath, "textures_chara");
            menuSprite.Show("textures_chara");
            menuSprite.Hide("transform");
        }

        //テクスチャセットのコルーチン
        private IEnumerator SetCombinationTextures()
        {
            //スプライトが消えないようにする
            for (int i = 0; i < f_combinationSprites.Length; i++)
            {
                // Empty sockets are hidden, and filled ones show their placeholder until the image
                // arrives. Buttons are disabled, but colliders stay on for raycasts.
                if (f_combinationIDs[f_teamEditIndex, i] == -1)
                {
                    f_combinationSprites[i].Hide();
                }
                else
                {
                    f_combinationSprites[i].Show();
                    f_combinationSprites[i].Hide("textures_chara");
                    f_combinationSprites[i].Show("transform");
                }
                f_combinationSprites[i].DisableButton();
                f_combinationSprites[i].GetGameObject("combination_set_" + i).collider.enabled = true;
            }

            //セットされたテクスチャをセット
            for (int i = 0; i < 3; i++)
            {
                // Socket images load one after another, each awaited before the next starts.
                if (f_combinationIDs[f_teamEditIndex, i] != -1)
                {
                    if (f_combinationCoroutines[i] != null)
                    {
                        StopCoroutine(f_combinationCoroutines[i]);
                    }
                    f_combinationCoroutines[i] = SetCombinationTexture(f_combinationSprites[i], f_combinationIDs[f_teamEditIndex, i]);
                    yield return StartCoroutine(f_combinationCoroutines[i]);
                }
            }
        }

        //キャラクターが編集出来るか調べる
        private bool CanEditCharacter(int characterID)
        {
            // False when any filled slot holds a copy of the same character, by ID / 1000.
            for (int i = 0; i < 6; i++)
            {
                if (f_editMemberIDs[i] != -1)
                {
                    if (f_editMemberIDs[i] / 1000 == characterID)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        //キャラクターIDを渡し、編集中でキャラIDが一緒だったら その場所を返す
        private int GetSameCharacterIndex(int characterID)
        {
            // Returns the first slot holding a copy of the given character, or −1. Slot order
            // matters when more than one slot matches.
            for (int i = 0; i < 6; i++)
            {
                if (f_editMemberIDs[i] != -1)
                {
                    if (f_editMemberIDs[i] / 1000 == characterID)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        //グループ、フィルターの表示更新
        private void UpdateFilterType ()
        {
            // Recomputes which cards are shown. A card must be in the selected group, if any, and
            // must pass both the attribute and weapon filters. A filter with none of its bits set
            // lets everything through.
            int count = 0;

            for (int i = 0; i < f_panelInfos.Count; i++)
            {
                f_panelInfos[i].shown = false;

                if (f_groupFilterType != Define.Group.None)
                {
                    if ((int)f_groupFilterType != f_panelInfos[i].group)    //選択中の所属とキャラの所属が違ったら 表示しない
                    {
                        continue;
                    }
                }

                // For example, with only the Attribute1 bit set, attribute 0 cards pass, attribute
                // 1 cards fail, and all-attribute cards pass because their flag is −1.
                int attributeFlag = ((f_panelInfos[i].attribute == Define.Attribute.None) ? (-1) : (AttributeBitShift[(int)f_panelInfos[i].attribute]));
                int weaponTypeFlag = GetWeaponBitShift(f_panelInfos[i].weaponType);

                //属性の条件
                bool attributeMatched = (attributeFlag == -1) ||
                    (!CheckBitFlag(f_filterTypes, (int)FilterType.Attribute1) && !CheckBitFlag(f_filterTypes, (int)FilterType.Attribute2) && !CheckBitFlag(f_filterTypes, (int)FilterType.Attribute3)) ||
                    CheckBitFlag(f_filterTypes, attributeFlag);

                //武器種の条件
                bool weaponMatched = (!CheckBitFlag(f_filterTypes, (int)FilterType.Weapon1) && !CheckBitFlag(f_filterTypes, (int)FilterType.Weapon2) && !CheckBitFlag(f_filterTypes, (int)FilterType.Weapon3) &&
                    !CheckBitFlag(f_filterTypes, (int)FilterType.Weapon4) && !CheckBitFlag(f_filterTypes, (int)FilterType.WeaponOther)) ||
                    CheckBitFlag(f_filterTypes, weaponTypeFlag);

                // A zero mask shows every card in the group, whatever its attribute or weapon.
                if (f_filterTypes == 0 || (attributeMatched && weaponMatched))
                {
                    count++;
                    f_panelInfos[i].shown = true;
                }
            }

            // With no shown card, the empty-list message and grey bar appear.
            if (count == 0)
            {
                Show(MENU_UI_BOTTOM, "text_1");
                SetText(Data.GetSystemText(SYSTEM_TEXT_ID_SET_NONE + ""), MENU_UI_BOTTOM, "text_1");
                SetColor(COLOR_SET_NONE, MENU_UI_BOTTOM, "b1");
            }
            else
            {
                Hide(MENU_UI_BOTTOM, "text_1");
                SetColor(Color.white, MENU_UI_BOTTOM, "b1");
            }

            // The sprite index is the group value plus one, matching how the name arrays are laid
            // out.
            SetSprite(GroupFilterTextNames[((int)f_groupFilterType + 1)], MENU_UI_BOTTOM, "index", null, false);
            SetSprite(GroupFilterIconNames[((int)f_groupFilterType + 1)], MENU_UI_BOTTOM, "icon", null, false);

        }

        private bool CheckBitFlag (int flags, int shift)
        {
            // For example, flags = 0b101 with shift 2 gives 0b101 & 0b100 ≠ 0, so true. With shift
            // 1 the result is false.
            return (((flags & (1 << shift)) == 0) ? (false) : (true));
        }

        private int GetWeaponBitShift (Define.WeaponType weaponType)
        {
            // Maps the four known weapon types to bits Weapon1 to Weapon4. Any other type uses the
            // WeaponOther bit.
            switch (weaponType)
            {
                case Define.WeaponType.Special:
                    return ((int)FilterType.Weapon1);
                case Define.WeaponType.Martial:
                    return ((int)FilterType.Weapon2);
                case Define.WeaponType.Science:
                    return ((int)FilterType.Weapon3);
                case Define.WeaponType.Unexplained:
                    return ((int)FilterType.Weapon4);
            }
            return ((int)FilterType.WeaponOther);
        }

        //カードのオブジェクトの中に出すキャラクターの見た目を追加
        private void InitPanelSprite(int index, int count)
        {
            // 範囲にまだスプライトがなかったら追加する
            if (f_panelInfos[index].menuSprite == null)
            {
                // CreatePanelSprite may already have made the sprite early for a first or last
                // card, so it is created here only if missing.
                CreatePanelSprite(index, count);
            }

            CharacterInfo characterInfo = Data.GetCharacterInfo(f_panelInfos [index].ID);

            string characterTexturePath = "Textures/" + characterInfo.iconFilePath;
            string weaponTexturePath = "Textures/icon_arms/" + Data.GetWeaponInfo(f_panelInfos[index].weaponType).cardIconSpriteName;

            // The textures were loaded by LoadTexture. Both parts stay hidden until this point.
            f_panelInfos[index].menuSprite.SetTexture(characterTexturePath, "textures_chara");
            f_panelInfos[index].menuSprite.SetTexture(weaponTexturePath, "weapon");

            f_panelInfos[index].menuSprite.Show("textures_chara");
            f_panelInfos[index].menuSprite.Show("weapon");
        }

        //カード画像生成
        private void CreatePanelSprite(int index, int count)
        {
            // 範囲にまだスプライトがなかったら追加する
            if (f_panelInfos[index].menuSprite == null)
            {
                // Each card is a CARD_NAME instance named by its list index and parented to the
                // character grid at x = cellWidth × count, where count is its position among shown
                // cards.
                f_panelInfos[index].menuSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
                f_panelInfos[index].menuSprite.SetData(CARD_NAME);
                f_panelInfos[index].menuSprite.GetGameObject(CARD_NAME).name = GetCardCharaName(index);	// 操作しやすいようにオブジェクト名を変更する
                f_panelInfos[index].menuSprite.SetParent(f_defaultUIGrid.gameObject);	// ボタンリストにオブジェクトをくっつける
                f_panelInfos[index].menuSprite.SetPosition(f_defaultUIGrid.cellWidth * count, 0.0f, 0.0f);

                // Depths stack the card parts from 257 to 260 above the bottom menu's 256.
                f_panelInfos[index].menuSprite.SetDepth(257);
                f_panelInfos[index].menuSprite.SetDepth(258, "mask");
                f_panelInfos[index].menuSprite.SetDepth(259, "check");
                f_panelInfos[index].menuSprite.SetDepth(260, "panel");
                f_panelInfos[index].menuSprite.SetDepth(258, "transform");

                f_panelInfos[index].menuSprite.Hide("textures_chara");
                f_panelInfos[index].menuSprite.Hide("weapon");
                f_panelInfos[index].menuSprite.Hide("transform");

                // The "icon" part shows only for a card with an upgradeID above zero.
                if (f_panelInfos[index].upgradeID > 0)
                {
                    f_panelInfos[index].menuSprite.Show("icon");
                }
                else
                {
                    f_panelInfos[index].menuSprite.Hide("icon");
                }

                f_panelInfos[index].menuSprite.SetSprite(GetRarityCardBaseSpriteName((Define.Rarity)f_panelInfos[index].rarity), "base");
                f_panelInfos[index].menuSprite.SetSprite(GetAttributeSpriteName(f_panelInfos[index].attribute), "attribute");
                // Rarity values start at 0, so the rare icon sprite number is rarity + 1.
                f_panelInfos[index].menuSprite.SetSprite("icon_rare_" + (f_panelInfos[index].rarity + 1), "rare");
                f_panelInfos[index].menuSprite.SetDepth(1, "textures_chara");

                // Draws badges, check marks and the sort label, and shows or hides the card by
                // position.
                UpdatePanelSprite(index);
                UpdatePanelShown(index, true);

                // ロード中かどうか
                if (IsOpening())
                {
                    // Cards created while the screen is still opening are hidden until OnOpened
                    // sets visibility.
                    f_panelInfos[index].menuSprite.Hide();
                }
			}
		}

		//描画更新
		private void UpdatePanelSprite(int index = -1)
		{
			// Index −1 redraws every card by calling itself once per index.
			if(index == -1)
			{
				for(int i = 0; i < f_panelInfos.Count; i++)
				{
					UpdatePanelSprite(i);
				}
			}
			else
			{
                if (f_panelInfos[index].menuSprite != null)
                {
                    if (f_panelInfos[index].badgeShown)
                    {
                        f_panelInfos[index].menuSprite.Show("new");
                    }
                    else
                    {
                        f_panelInfos[index].menuSprite.Hide("new");
                    }

                    // Cards already in the party are checked and dimmed to SELECT_CARD_ALPHA.
                    if (f_panelInfos[index].selected == true)
                    {
                        f_panelInfos[index].menuSprite.Show("check");
						f_panelInfos[index].menuSprite.SetAlpha(SELECT_CARD_ALPHA, "textures_chara");
                    }
                    else
                    {
                        f_panelInfos[index].menuSprite.Hide("check");
						f_panelInfos[index].menuSprite.SetAlpha(1.0f, "textures_chara");
                    }
                    f_panelInfos[index].menuSprite.Hide ("format_a");
                    f_panelInfos[index].menuSprite.Hide ("format_b");

                    // The caption depends on the active sort. Number and Group use format_b with a
                    // profile number or group name, Level and HitPoint use format_a, and every
                    // other sort shows attack.
                    switch (f_sortType)
                    {
                    case SortType.Number:
                        f_panelInfos[index].menuSprite.Show ("format_b");

                        f_panelInfos[index].menuSprite.SetText ((Data.GetProfileInfo(f_panelInfos[index].characterID).number + ""), "text_b");
                        break;
                    case SortType.Group:
                        f_panelInfos[index].menuSprite.Show ("format_b");

                        f_panelInfos[index].menuSprite.SetText (Data.GetSystemText (GroupSystemTextIDs[f_panelInfos[index].group]), "text_b");
                        break;
                    case SortType.Level:
                        f_panelInfos[index].menuSprite.Show ("format_a");

                        // Fills the level and levelCap tokens of the level text with this card's
                        // level and maximum level.
                        string text = Data.GetSystemText (SYSTEM_TEXT_ID_LEVEL + "");
                        text = Data.ReplaceString (text, "level", ((f_panelInfos[index].level) + ""));
                        text = Data.ReplaceString (text, "levelCap", ((f_panelInfos[index].maxLevel) + ""));

                        f_panelInfos[index].menuSprite.SetSprite ("card_text_2", "index");
                        f_panelInfos[index].menuSprite.SetText (text, "text_a");
                        break;
                    case SortType.HitPoint:
                        f_panelInfos[index].menuSprite.Show ("format_a");

                        f_panelInfos[index].menuSprite.SetSprite ("card_text_3", "index");
                        f_panelInfos[index].menuSprite.SetText (string.Empty + (f_panelInfos[index].hitPoint), "text_a");
                        break;
                    default:
                        f_panelInfos[index].menuSprite.Show ("format_a");

                        f_panelInfos[index].menuSprite.SetSprite ("card_text_1", "index");
                        f_panelInfos[index].menuSprite.SetText (((f_panelInfos[index].attackPoint) + ""), "text_a");
                        break;
                    }

                    // The power and level parts sit one level above the card's base depth.
                    int depth = f_panelInfos[index].menuSprite.GetDepth() + 1;
                    f_panelInfos[index].menuSprite.SetDepth(depth, "power");
                    f_panelInfos[index].menuSprite.SetDepth(depth, "level");

                    // The attack mark shows only on cards of characters from the first current
                    // event.
                    f_panelInfos[index].menuSprite.Hide("attack");
                    if(Work.eventIDs.Length > 0)
                    {
                        CharacterInfo info = Data.GetCharacterInfo(f_panelInfos[index].ID);
                        if(info.eventID == Work.eventIDs[0])
                        {
                            f_panelInfos[index].menuSprite.Show("attack");
                        }
                    }
                }
			}
		}	

		//スプライト表示・非表示セット
		private void UpdatePanelShown (int index = -1, bool force = false)
		{
			// Without force, visibility is updated only while the scroll still moves with momentum
			// of 0.1 or more. Otherwise calls return at once.
			if (f_scrollView.currentMomentum.magnitude >= 0.1f || force == true)
            {
				if(index == -1)
				{
					for(int i = 0; i < f_panelInfos.Count; i++)
					{
						UpdatePanelShown(i, force);
					}
				}
                else
                {
                    if (f_panelInfos[index].menuSprite != null)
                    {
                        if(f_panelInfos[index].shown)
                        {
                            // A card is shown when panelPos.x + width/2 lies between panelCenterX
                            // − cellWidth and panelCenterX + width + cellWidth. For example, with
                            // width 640, cell 100 and centre 0, cards at x from −420 to 420 are
                            // shown.
                            float screenWidth = Work.cameras[0].GetRect().width;
                            float panelCenterX = ((-f_scrollView.gameObject.transform.localPosition.x) - f_defaultUIGrid.gameObject.transform.localPosition.x);
                            Vector3 panelPos = f_panelInfos[index].menuSprite.transform.localPosition;

                            // 画面に近い場所だけ表示する
                            if (panelPos.x + screenWidth * 0.5f < panelCenterX + screenWidth + f_defaultUIGrid.cellWidth &&
                                panelCenterX - f_defaultUIGrid.cellWidth < panelPos.x + screenWidth * 0.5f)
                            {
                                if (!f_panelInfos[index].menuSprite.IsShown())
                                {
                                    f_panelInfos[index].menuSprite.Show();
                                }
                            }
                            else
                            {
                                if (f_panelInfos[index].menuSprite.IsShown())
                                {
                                    // The first and last shown cards are never hidden, so the
                                    // scroll keeps its full extent.
                                    if (index != GetLeftMostPanelIndex() && index != GetRightMostPanelIndex())
                                    {
                                        f_panelInfos[index].menuSprite.Hide();
                                    }
                                }
                                else
                                {
                                    if (index == GetLeftMostPanelIndex() || index == GetRightMostPanelIndex())
                                    {
                                        f_panelInfos[index].menuSprite.Show();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Filtered-out cards are hidden too, except for any that are the first
                            // or last shown card.
                            if (f_panelInfos[index].menuSprite.IsShown())
                            {
                                // 非表示中はどれか両はし1枚のみ表示して、残りの虚無を避ける
                                if (index != GetLeftMostPanelIndex() && index != GetRightMostPanelIndex())
                                {
                                    f_panelInfos[index].menuSprite.Hide();
                                }
                            }
                            else
                            {
                                if (index == GetLeftMostPanelIndex() || index == GetRightMostPanelIndex())
                                {
                                    f_panelInfos[index].menuSprite.Show();
                                }
                            }
                        }
                    }
				}
			}
		}

		// 見えてる範囲の左端のカード画像のIndexを返す
		private int GetLeftMostPanelIndex()
		{
			// Returns f_panelInfos.Count when no card is shown, which callers treat as out of
			// range.
			int returnIndex = f_panelInfos.Count;

			for(int i = 0; i < f_panelInfos.Count; i++)
			{
				if(f_panelInfos[i].shown && returnIndex > i)
				{
					returnIndex = i;
				}
			}

			return returnIndex;
		}

		// 見えてる範囲の右端のカード画像のIndexを返す
		private int GetRightMostPanelIndex()
		{
			// Returns −1 when no card is shown.
			int returnIndex = -1;

			for(int i = 0; i < f_panelInfos.Count; i++)
			{
				if(f_panelInfos[i].shown && returnIndex < i)
				{
					returnIndex = i;
				}
			}

			return returnIndex;
		}

        //組合せ削除判定
        private void CheckCombinationID(int removeCharacterID)
        {
            // With −1, every socket combination that needs a character missing from the slots is
            // dropped. With a character ID, only combinations that need that character are
            // dropped, and the check stops at the first such socket.
            for (int i = 0; i < 3; i++)
            {
                if (f_combinationIDs[f_teamEditIndex, i] != -1)
                {
                    CombinationInfo info = Data.GetCombinationInfo(f_combinationIDs[f_teamEditIndex, i]);
                    for (int k = 0; k < info.characterIDs.Length; k++)
                    {
                        if (info.characterIDs[k] > 0)
                        {
                            if (removeCharacterID == -1)
                            {
                                bool sameCharacter = false;
                                for (int j = 0; j < 6; j++)
                                {
                                    if (info.characterIDs[k] != f_editMemberIDs[j])
                                    {
                                        // A requirement with more than five digits must match
                                        // exactly, and a shorter one matches a member's ID / 1000.
                                        if (info.characterIDs[k].ToString().Length > 5 || info.characterIDs[k] != (f_editMemberIDs[j] / 1000))
                                        {
                                            continue;
                                        }
                                    }
                                    sameCharacter = true;
                                    break;
                                }
                                if (!sameCharacter)
                                {
                                    f_combinationIDs[f_teamEditIndex, i] = -1;
                                    break;
                                }
                            }
                            else
                            {
                                string infoCharaIDs = info.characterIDs[k].ToString();
                                string removeCharaIDs = removeCharacterID.ToString();
                                // A long requirement must equal the removed ID. A short one must
                                // equal the removed ID's first five digits.
                                if (infoCharaIDs.Length > 5 && infoCharaIDs == removeCharaIDs || infoCharaIDs.Length <= 5 && infoCharaIDs == removeCharaIDs.Substring(0, 5))
                                {
                                    f_combinationIDs[f_teamEditIndex, i] = -1;
                                    UpdateCombinationIcon(f_teamEditIndex);
                                    break;
                                }
                            }
                        }
                    }
                    if (removeCharacterID != -1 && f_combinationIDs[f_teamEditIndex, i] == -1)
                    {
                        break;
                    }
                }
            }
        }

        private void SetCombinationDetal(int combinationID)
        {
            // Shows the combination image at null_button_set, its name and its effect text, and
            // the name and reading of each required character.
            const int BASE_SYSTEM_TEXT_ID_COMBINATION_CHARA = SYSTEM_TEXT_ID_COMBINATION_CHARA;

            //コンビネーションIDからコンビネーション情報呼び出し
            CombinationInfo combinationInfo = Data.GetCombinationInfo(combinationID);

            //画像表示
            if (f_selectCombinationCoroutine != null)
            {
                StopCoroutine(f_selectCombinationCoroutine);
            }
            f_selectCombinationCoroutine = SetCombinationTexture(f_selectCombinationSprite, combinationID);
            StartCoroutine(f_selectCombinationCoroutine);
            f_selectCombinationSprite.SetPosition(GetPosition(MENU_COMBINATION_DETAIL, "null_button_set"));

            //組合せ名前
            SetText(combinationInfo.name, MENU_COMBINATION_DETAIL, "text_technique_name");

            //技詳細
            SetText(combinationInfo.propertyName, MENU_COMBINATION_DETAIL, "text_technique");

            // Positions with an ID of 0 or less hide their name lines.
            for (int i = 0; i < combinationInfo.characterIDs.Length; i++)
            {
                //フリガナ非表示
                if (combinationInfo.characterIDs[i] <= 0)
                {
                    Hide(MENU_COMBINATION_DETAIL, "text_name_" + (i + 1));
                    Hide(MENU_COMBINATION_DETAIL, "text_name_ruby_" + (i + 1));
                }
                //フリガナ表示
                else
                {
                    Show(MENU_COMBINATION_DETAIL, "text_name_" + (i + 1));
                    Show(MENU_COMBINATION_DETAIL, "text_name_ruby_" + (i + 1));

                    //1CLか完全パスかで分岐
                    string charaName = string.Empty;
                    string charaPhoneticName = string.Empty;

                    // A requirement of five digits or fewer names the first character info with
                    // that character ID. A longer one names that exact character.
                    if(combinationInfo.characterIDs[i].ToString().Length <= 5)
                    {
                        //1CLの場合
                        charaName = Data.GetCharacterInfos().Find(x => x.characterID == combinationInfo.characterIDs[i]).name;
                        charaPhoneticName = Data.GetCharacterInfos().Find(x => x.characterID == combinationInfo.characterIDs[i]).phoneticName;
                    }
                    else
                    {
                        //完全パスの場合
                        charaName = Data.GetCharacterInfo(combinationInfo.characterIDs[i]).name;
                        charaPhoneticName = Data.GetCharacterInfo(combinationInfo.characterIDs[i]).phoneticName;
                    }

                    // The line template gets the 1-based position as "number" and the character's
                    // name as "name".
                    string characterText = Data.ReplaceString(Data.GetSystemText(BASE_SYSTEM_TEXT_ID_COMBINATION_CHARA + ""), "number", ((i + 1) + ""));
                    SetText(Data.ReplaceString(characterText, "name", charaName), MENU_COMBINATION_DETAIL, "text_name_" + (i + 1));
                    SetText(charaPhoneticName, MENU_COMBINATION_DETAIL, "text_name_ruby_" + (i + 1));
                }
            }
        }

        private void BackCombinationScreen()
        {
            // First back closes an open combination detail. Otherwise it leaves the combination
            // screen and restores the previous list view, its menus, the team characters, the
            // leader and the socket icons.
            if (f_combinationDetailShown)
            {
                f_combinationDetailShown = false;
                Hide(MENU_COMBINATION_DETAIL);
                Show(MENU_COMBINATION);
                f_selectCombinationSprite.Hide();
            }
            else
            {
                // 読み込みが終わっていなかったら再開する
                for (int i = 0; i < f_panelInfos.Count; i++)
                {
                    // Card loading that was stopped on entering the combination screen is resumed
                    // if any card is still unloaded.
                    if (f_panelInfos[i].loaded == false)
                    {
                        StartCoroutine("CreateCharacterPanel");
                        break;
                    }
                }

                // Returns to the list view that was showing before, and restores its menus and
                // scroll.
                f_drawCardType = f_lastDrawCardType;
                Hide(MENU_COMBINATION);
                Show(MENU_UI_BOTTOM, "set");
                Show(MENU_UI_BOTTOM, "button_sort_4");
                Show(MENU_UI_BOTTOM, "button_sort_5");
                Show(MENU_UI_BOTTOM, "button_sort_6");
                Show(MENU_UI_BOTTOM, "button_sort_7");
                Show(MENU_UI_CENTER);
                Show(MENU_UI_TOP, "button_formation_0");
                Show(MENU_UI_TOP, "button_formation_1");
                Show(MENU_UI_TOP, "button_formation_2");
                Show(MENU_UI_TOP, "button_formation_3");
                Show(MENU_UI_TOP, "button_formation_4");
                Show(MENU_UI_TOP, "button_formation_5");
                if (f_leaderIndexes[f_teamEditIndex] != -1)
                {
                    Show (MENU_LEADER);
                }

                SetColor(Color.white, MENU_UI_BOTTOM, "b1");

                // Back to the character list, filters are reapplied so the empty message and tint
                // are right. Back to the technique list, the set scroll resets and its buttons are
                // shown again.
                if (f_drawCardType == DRAW_CARD_TYPE_CHARACTER)
                {
                    Show(MENU_UI_BOTTOM, SCROLL_NAME);
                    Hide(MENU_UI_BOTTOM_SET);
                    UpdateFilterType();
                }
                else
                {
                    Hide(MENU_UI_BOTTOM, SCROLL_NAME);

                    SetScrollClipRange(f_initScrollClipRanges[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);

                    SetScrollClipOffset(f_initScrollClipOffsets[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);

                    SetPosition(f_initScrollPositions[1], MENU_UI_BOTTOM_SET, SCROLL_NAME);

                    if (f_specialTechniqueInfoList.Count == 0)
                    {
                        Show(MENU_UI_BOTTOM_SET, "text_1");
                    }
                    else
                    {
                        Hide(MENU_UI_BOTTOM_SET, "text_1");
                    }
                    for (int i = 0; i < f_specialTechniqueInfoList.Count; i++)
                    {
                        Show(MENU_NUM + i);
                    }
                }
                SetSprite("title_formation", MENU_UI_TOP, "title");

                for (int i = 0; i < 6; i++)
                {
                    f_teamMemberCharacters[i].ShowParentEnable();
                    if (f_editMemberIDs[i] != -1)
                    {
                        f_teamMemberCharacters[i].Show();
                    }
                }

                // Stops any card build still running and hides the combination cards. They are
                // rebuilt on the next visit.
                StopCoroutine("CreateCombinationPanel");
                for (int i = 0; i < f_combinationPanelInfos.Count; i++)
                {
                    f_combinationPanelInfos[i].menuSprite.Hide();
                }

                //表示の更新
                UpdateCombinationIcon(f_teamEditIndex);
            }
        }

        //コンビネーションスプライト初期化
        private void InitCombinationSprite(MenuSprite menuSprite, int depth, string buttonName = null)
        {
            // Shared setup for sockets, combination cards and the floating image. Check and
            // transform sit one level above the base, the image starts hidden and button input is
            // off. The optional name renames the button object for raycasts.
            menuSprite.SetData(SPECIAL_TECHNIQUE_PREFAB_NAME);
            menuSprite.SetDepth(depth);
            menuSprite.SetDepth(depth + 1, "check");
            menuSprite.SetDepth(depth + 1, "transform");
            menuSprite.Hide("textures_chara");
            menuSprite.DisableButton();
            if (string.IsNullOrEmpty(buttonName) == false)
            {
                menuSprite.GetGameObject("button").name = buttonName;
            }
        }

        //コンビネーション左上アイコン更新
        private void UpdateCombinationIcon(int editIndex)
        {
            // Resets all three icons, then lights one per filled socket from the first. For
            // example, sockets [−1, 5, 7] light icons 1 and 2.
            int setCount = 0;
            for (int i = 0; i < 3; i++)
            {
                SetSprite("technique_set_icon", MENU_UI_BOTTOM, "icon_set_" + (i + 1));
                if (f_combinationIDs[editIndex, i] != -1)
                {
                    SetSprite("technique_set_icon_on", MENU_UI_BOTTOM, "icon_set_" + (++setCount));
                }
            }
        }

		/// <summary>
		/// None is the marker for the technique view and is never a real sort. The other values
		/// select a branch in SortCharacter and UpdatePanelSprite.
		/// </summary>
		public enum SortType
        {
			None = -1,
			GetOrder = 0,
			Number ,
			Level,
			Group,
			Power,
			HitPoint,
			Rarity,
			Num,
		};

		/// <summary>
		/// Each value is a bit position in f_filterTypes, tested with CheckBitFlag. Attribute bits
		/// are 0 to 2 and weapon bits 3 to 7.
		/// </summary>
		public enum FilterType
        {
			None = -1,
			Attribute1 = 0,
			Attribute2,
			Attribute3,
			Weapon1,
			Weapon2,
			Weapon3,
			Weapon4,
			WeaponOther,
			Num = 8

		};

		/// <summary>
		/// One owned character's card data, cached so sorting and filtering need no repeated
		/// lookups. menuSprite stays null until the card is created.
		/// </summary>
		private class PanelInfo
        {
			public MenuSprite menuSprite;	// キャラ顔スプライト
            /// <summary>
            /// The ID is stored in a CryptInt and read and written through this property.
            /// </summary>
            public int ID { 
				get { return f_ID.value; } 
				set { f_ID.value = value; } 
			}
            public int characterID;
			public int upgradeID;
            public long lastGetDate;
            public int sortOrder;	//ソート表示用
            public int attackPoint;	//何回も取得するのが重いので保持用
            public int hitPoint;	//何回も取得するのが重いので保持用
			public int rarity;		//何回も取得するのが重いので保持用
            /// <summary>
            /// Both enums start at −1 until SetCharacterInfoInList fills them from the character
            /// info.
            /// </summary>
            public Define.Attribute attribute = (Define.Attribute)(-1);
            public int level;		//何回もしゅとくするのが重いので保持用
			public int maxLevel;		//何回もしゅとくするのが重いので保持用
            public Define.WeaponType weaponType = (Define.WeaponType)(-1);
            public int group;
            public bool loaded;
            public bool selected;
            public bool badgeShown;
			public bool shown;    //条件が合ったらShow変数をtrueにする
			public bool helper; //ヘルパーキャラに設定されているかどうか

            private CryptInt f_ID = new CryptInt(0);
        };

        /// <summary>
        /// One buildable combination card with its sprite, texture path and socket check state.
        /// </summary>
        private class CombinationPanelInfo
        {
            public MenuSprite menuSprite;   //スプライト
            public int ID { 
                get { return f_ID.value; } 
                set { f_ID.value = value; } 
            }
            public string texturePath;  //テクスチャパス
            public bool selected;   //セレクトされているか

            private CryptInt f_ID;
        };

        /// <summary>
        /// One listed technique. Its arrays have six entries, but SetSpecialTechniqueInList fills
        /// only the first four: characterIDs holds the chosen owned copies, sameCharacterIDs the
        /// required IDs, and fullPaths whether each requirement was an exact ID.
        /// </summary>
        public class SpecialTechniqueInfo
        {
            public int ID;
            public int numPeople;
            public bool selected;
            public int type;
            public string name;
            public string detail;
            public string texturePath;
            public bool existTexture;
            public bool[] fullPaths = new bool[6];
            public int[] characterIDs = new int[6];
            public int[] sameCharacterIDs = new int[6];
        };
	}
}
