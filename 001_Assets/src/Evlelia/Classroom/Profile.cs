/*
 * Runs a three-level browser of character profiles: top-level categories, then the sub-categories
 * under one of them, then a grid of character faces that match the chosen path. Tapping a face
 * opens a ProfileDetail event. Loading runs OnReady → Load → OnLoad → OnLoaded → Open → OnOpened,
 * and closing ends in OnLastClosed, which exits with f_exitCode. f_selectCategoryIDList is a
 * breadcrumb stack shared by the input handlers: category buttons push onto it, the back button
 * and back key pop it, and the top shortcut tabs trim it. After each change, SetCategoryButton
 * redraws the view chosen by f_categoryType, while CheckSroll cancels a button decision when the
 * touch has dragged a list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Evlelia
{
	/// <summary>
	/// Sprite indices 0 to 6 are the fixed parts listed below. From MENU_UI_NUM on come the
	/// top-level category buttons, followed by the sub-category slots. Character face buttons sit
	/// outside this index range, in f_characterMenuSprites.
	/// </summary>
	public class Profile : MenuEx
	{
		#region プロフィールで使用
			//出撃準備へ戻る
			public const int EXIT_CODE_CLASS_ROOM = 0;
			/// <summary>
			/// Same value as EXIT_CODE_CLASS_ROOM, so either name produces the same exit.
			/// </summary>
			public const int EXIT_CODE_CLASSROOM = EXIT_CODE_CLASS_ROOM;
			//プロフィールを抜ける
			public const int EXIT_CODE_HOME = 1;
		#endregion

		#region 定数
		/// <summary>
		/// These indices must follow the order in which Init passes menus to SetData and AddData,
		/// because sprite indices are handed out in that order; MenuNames is indexed by the same
		/// constants.
		/// </summary>
		private const int MENU_UI_BG			= 0;
		private const int MENU_BUTTON_BACK		= 1;
		private const int MENU_UI_TOP			= 2;
		private const int MENU_BUTTON_HOME		= 3;
		private const int MENU_UI_CENTER_1		= 4;
		private const int MENU_UI_CENTER_2		= 5;
		private const int MENU_UI_CENTER_CHARA	= 6;
		/// <summary>
		/// Count of fixed parts, so the first category button has sprite index 7. Subtracting
		/// MENU_UI_NUM turns a button's sprite index into its position in the category list.
		/// </summary>
		private const int MENU_UI_NUM			= 7;

		// パーツ
		private static readonly string CATEGORY_BUTTON_INDEX_1 = "MenuPrefabs/charalist/button_charalist_index1";
		private static readonly string CATEGORY_BUTTON_INDEX_2 = "MenuPrefabs/charalist/button_charalist_index2";
		private static readonly string CATEGORY_BUTTON_CHARA   = "MenuPrefabs/charalist/button_charalist_face";
		private static readonly string DEPENDENCY_FORMATION_TEXTURES_NAME = "DependencyPrefabs/formation/FormationMenuTextures";
		private	static readonly string[] MenuNames = {
			"MenuPrefabs/charalist/bg_charalist",
			"MenuPrefabs/common/button_back",
			"MenuPrefabs/charalist/ui_charalist_top",
			"MenuPrefabs/common/button_home",
			"MenuPrefabs/charalist/ui_charalist_index1_center",
			"MenuPrefabs/charalist/ui_charalist_index2_center",
			"MenuPrefabs/charalist/ui_charalist_face_center",
		};
		/// <summary>
		/// Sprite shown on an unselected shortcut tab under MENU_UI_TOP.
		/// </summary>
		private static readonly string SHORT_CUT_OFF="button_index_base_off";
		/// <summary>
		/// Sprite shown on the selected shortcut tab; the selected tab's text is also moved by
		/// SHORT_CUT_ON_ADD_POSITION_Y.
		/// </summary>
		private static readonly string SHORT_CUT_ON="button_index_base_on";
	
		/// <summary>
		/// Text IDs are appended to an empty string for the lookup. The ON and OFF texts are
		/// templates whose "num" placeholder is filled either with the SHORTCUT text or with a
		/// category name.
		/// </summary>
		private const int SYSTEM_TEXT_ID_SHORTCUT = 201010;
		private const int SYSTEM_TEXT_ID_SHORTCUT_ON = 201020;
		private const int SYSTEM_TEXT_ID_SHORTCUT_OFF = 201030;

		/// <summary>
		/// Values of f_categoryType. LARGE shows MENU_UI_CENTER_1, SMALL shows MENU_UI_CENTER_2 and
		/// CHARA shows MENU_UI_CENTER_CHARA.
		/// </summary>
		private const int CATEGORY_TYPE_LARGE = 0;
		private const int CATEGORY_TYPE_SMALL = 1;
		private const int CATEGORY_TYPE_CHARA = 2;

		/// <summary>
		/// Name of the scroll view part inside each of the three center panels.
		/// </summary>
		private	static readonly string SCROLL_NAME = "scroll_view";

		//ショートカットの数
		private const int SHORT_CUT_NUM = 3;
		//大カテゴリの数
		private const int CATEGORY_BUTTONS_NUM		= 4;
		//アイコン数
		private const int ICON_BUTTONS_NUM			= 2;
		// バックキーグループ
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.A;

		//集団識別用index1カテゴリのボタン間隔
		private const float GRID_HEIGHT_CATEGORY_INDEX_1 = 96;
		//決定したショートカットのテキスト位置補正
		private const float SHORT_CUT_ON_ADD_POSITION_Y = -4;
		//スクロールのオフセット
		private const float OFFSET_SCROLL_POSITION = 5;
		#endregion

		/// <summary>
		/// Set when a face opens the detail event. The home button and the shortcut tabs end that
		/// event through this reference instead of closing this menu directly.
		/// </summary>
		private ProfileDetail						f_profileDetail;
		/// <summary>
		/// All character infos, ordered by characterID and then by characterIDSortOrder; built once
		/// by SetCharacterInfoSortInList and filtered by SetCategoryButton.
		/// </summary>
		private List<CharacterInfo>					f_characterInfoList = new List<CharacterInfo>();
		/// <summary>
		/// Breadcrumb of the current path. Entry 0 is the categoryID of the first top-level
		/// category, and later entries are the ID values of the chosen categories. Its length is 1
		/// on the top level and 2 or 3 below it.
		/// </summary>
		private List<int>							f_selectCategoryIDList = new List<int>();
		/// <summary>
		/// Categories whose hierarchy is 1. Button i of the top level shows element i after
		/// SetCategoryButton sorts the list by categoryNumber.
		/// </summary>
		private List<CategoryInfo>					f_categoryIndexOneList = new List<CategoryInfo>();
		/// <summary>
		/// After InitCategory this holds every other category. The SMALL view rebuilds it with only
		/// the children being shown, so sub-category button i maps to element i.
		/// </summary>
		private List<CategoryInfo>					f_categoryIndexTowList = new List<CategoryInfo>();
		/// <summary>
		/// Pool of face buttons created on demand; surplus entries are hidden and reused rather
		/// than removed.
		/// </summary>
		private List<MenuSprite>					f_characterMenuSprites = new List<MenuSprite>();
		/// <summary>
		/// Faces of the current character view, one per distinct characterID; entry i is drawn by
		/// f_characterMenuSprites[i].
		/// </summary>
		private List<DrawInfo>						f_categoryCharaList	= new List<DrawInfo>();
		private int									f_categoryType			= 0;
		/// <summary>
		/// Number of sub-category button slots created in Init: the largest number of categories
		/// that share one categoryID.
		/// </summary>
		private int									f_maxIndexTowCategorys	= 0;
		/// <summary>
		/// How many face buttons have been created so far, so that growing the pool starts at the
		/// next unused index.
		/// </summary>
		private int									f_numSaveCharaCategorys	= 0;
		/// <summary>
		/// Shortcut tab chosen last (0 to 2); it is kept for the case where the detail event ends
		/// with EXIT_CODE_SHORTCUT.
		/// </summary>
		private int 								f_selectShortCutIndex = 0;
		/// <summary>
		/// Text height of an unselected tab, captured once in Init; the selected tab's text is
		/// placed 4 units below it.
		/// </summary>
		private float								f_shortCutDefaultTextPositionY;
		/// <summary>
		/// Scroll y of the visible panel when the current touch began.
		/// </summary>
		private float								f_startScrollPosition = 0;
		/// <summary>
		/// Lets OnUpdate run CheckSroll. It is true only between OnOpened and EndProcessing.
		/// </summary>
		private bool								f_checkEnable = false;
		/// <summary>
		/// The initial clip offset, position and clip range of each panel's scroll view are
		/// captured in Init, so that ResetScroll can put a panel back at its start.
		/// </summary>
		private Vector2								f_scrollClipOffsetPositionIndexOne = new Vector2(0,0);
		private Vector3								f_scrollPositionIndexOne = new Vector3(0,0,0);
		private Vector4								f_scrollClipRangeIndexOne = new Vector4(0,0,0,0);
		private Vector2								f_scrollClipOffsetPositionIndexTow = new Vector2(0,0);
		private Vector3								f_scrollPositionIndexTow = new Vector3(0,0,0);
		private Vector4								f_scrollClipRangeIndexTow = new Vector4(0,0,0,0);
		private Vector2								f_scrollClipOffsetPositionIndexChara = new Vector2(0,0);
		private Vector3								f_scrollPositionIndexChara = new Vector3(0,0,0);
		private Vector4								f_scrollClipRangeIndexChara = new Vector4(0,0,0,0);
		/// <summary>
		/// True from the start of a touch until the touch ends or is judged to be a drag.
		/// </summary>
		private bool 								f_touched = false;
		/// <summary>
		/// Cleared by CheckSroll when a touch drags the list, which makes the next decided category
		/// or face button be ignored. Both OnButtonDecided overloads set it back to true.
		/// </summary>
		private bool								f_touchEnable = true;
		/// <summary>
		/// Button decided last, or -1. EndProcessing uses it with f_decidedButtonName to pick the
		/// part that rotates during the wipe-out.
		/// </summary>
		private int									f_decidedButtonIndex = -1;
		private string								f_decidedButtonName;

		public override void OnUpdate()
		{
			// Base update runs first, then the drag check, which samples scroll positions after
			// the frame's own updates.
			base.OnUpdate ();
			
			// 入力チェック
			if( f_checkEnable )
			{
				CheckSroll();
			}
		}

		#region 呼ばれるべき処理
		/// <summary>
		/// The back key stays disabled until OnOpened, so it cannot act while loading.
		/// </summary>
		protected override void OnReady()
		{
			// バックキーグループ設定
			SetBackKeyGroup( BACK_KEY_GROUP );
			// 開始時はインプット禁止
			Task.DisableBackKey( BACK_KEY_GROUP );
			
			SetName("Profile");
			// Starts resource loading for group 0, which leads to OnLoad and then OnLoaded.
			Load (0);
		}

		/// <summary>
		/// Loads every prefab this menu and its detail events use, including the face button prefab
		/// that SetCategoryButton later instantiates through graphic.AddMenuSprite.
		/// </summary>
		protected override void OnLoad(int groupNo)
		{
			//集団識別用
			resourceLoader.LoadRsPrefab(DEPENDENCY_FORMATION_TEXTURES_NAME);
			// 初期ロード
			resourceLoader.LoadRsPrefab(MenuNames);
			//大カテゴリ
			resourceLoader.LoadRsPrefab(CATEGORY_BUTTON_INDEX_1);
			//小カテゴリ
			resourceLoader.LoadRsPrefab(CATEGORY_BUTTON_INDEX_2);
			//キャラ
			resourceLoader.LoadRsPrefab(CATEGORY_BUTTON_CHARA);
			//イベント
			resourceLoader.LoadRsPrefab(ProfileDetail.MenuNames);
			resourceLoader.LoadRsPrefab(ProfileCharacterDetail.MenuNames);
	    }

		protected override void OnLoaded(int groupNo)
		{
			// Order matters: the character and category lists must exist before Init sizes the
			// button slots from them. Init must build the menus before SetCategoryButton draws the
			// first view.
			SetCharacterInfoSortInList();
			InitCategory();

			Init();
			
			// At this point the breadcrumb holds only the root entry and f_categoryType is 0, so
			// this draws the top-level view.
			SetCategoryButton(f_selectCategoryIDList[f_selectCategoryIDList.Count-1],f_categoryType);
			
			// ワイプイン開始
			Work.wipe.WipeIn( 20 );
			// フッターを表示
			Work.home.OpenFooter( GetMenuSprite(MENU_BUTTON_BACK) );
			
			Open(0);
		}
		
		protected override void OnOpened(int groupNo)
		{
			//進捗モードを手動モードに変更
			resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Manual );
			//開いたら進捗を閉じる
			resourceLoader.CloseProgress();

			// Enables the per-frame drag check now that the menu is on screen.
			f_checkEnable = true;
			// 入力有効
			Work.voice.menu.Play(Voice.Menu.Register);

			EnableButton();

			Task.EnableBackKey( BACK_KEY_GROUP );

			// Only the top-level list scrolls at first; the other panels get their scroll enabled
			// when SetCategoryButton shows them.
			EnableScroll(MENU_UI_CENTER_1,SCROLL_NAME);
			DisableScroll(MENU_UI_CENTER_2,SCROLL_NAME);
			DisableScroll(MENU_UI_CENTER_CHARA,SCROLL_NAME);
		}
		
		protected override void OnLastClosed()
		{
			//進捗モードを自動モードに変更
			resourceLoader.SetProgressMode( ResourceLoader.ProgressMode.Auto );
			//フッターを非表示
			Work.home.CloseFooter();
			// f_exitCode was set by whichever handler called EndProcessing before Close(0).
			Exit( f_exitCode );
		}
		
		protected override void OnEventBegin(string taskName)
		{
			switch (taskName)
			{
			// While the detail is shown, the face grid and its scroll are hidden and disabled.
			// Only the home button and the top tabs stay usable, so each of them can end the
			// detail through f_profileDetail.
			case "ProfileDetail":
				Hide( MENU_UI_BG );
				Hide( MENU_UI_CENTER_CHARA );
				Hide( MENU_BUTTON_BACK );
				DisableScroll( MENU_UI_CENTER_CHARA,SCROLL_NAME );
				EnableButton(MENU_BUTTON_HOME);
				EnableButton(MENU_UI_TOP);
				break;
			}
		}
		
		protected override void OnEventEnded(string taskName)
		{
			switch (taskName)
			{
			// Restores everything that OnEventBegin hid, then acts on how the detail was left.
			case "ProfileDetail":
				Show( MENU_UI_BG );
				Show( MENU_UI_CENTER_CHARA );
				Show( MENU_BUTTON_BACK );
				EnableScroll( MENU_UI_CENTER_CHARA,SCROLL_NAME );
				// 入力有効
				EnableButton();
				Task.EnableBackKey( BACK_KEY_GROUP );
				// 戻り値分岐
				switch (f_profileDetail.GetExitCode()) {
				case ProfileDetail.EXIT_CODE_BACK:
					break;
				// A tab was pressed during the detail; OnButtonDecided already set
				// f_selectShortCutIndex and f_categoryType before ending the detail.
				case ProfileDetail.EXIT_CODE_SHORTCUT:
						DecidedShortCut(f_selectShortCutIndex);
					break;
				// Home was pressed during the detail. f_exitCode is set again here because this
				// path does not come through OnButtonDecided's own EndProcessing call.
				case ProfileDetail.EXIT_CODE_END:
					DisableButton();
					Task.DisableBackKey( BACK_KEY_GROUP );
					//　戻り値を作る
					f_exitCode = EXIT_CODE_HOME;
					// 終了処理
					EndProcessing();
					break;
				}
				break;
			}
		}

		protected override void OnButtonDecided(GameObject buttonObject)
		{
			// Skipped when the touch turned into a scroll drag or no face button exists yet;
			// f_touchEnable is restored at the end for the next touch.
			if(f_characterMenuSprites.Count!=0 && f_touchEnable)
			{
				sound.effect.PlayOneShot(Constant.SE_DECISION1, 0, 1, 1, 0);
				
				for (int i = 0; i < f_categoryCharaList.Count; i++) {
					MenuSprite menuSprite = f_characterMenuSprites[i];
					// Each face sprite holds a child named categoryCharaPosition_i, and that child
					// is the object the button callback reports, so matching it finds entry i.
					GameObject gameObject = menuSprite.gameObject.transform.FindChild(GetCategoryCharaListName(i)).gameObject;
					if(gameObject==buttonObject)
					{
						DisableButton();
						Task.DisableBackKey( BACK_KEY_GROUP );
						DisableScroll( MENU_UI_CENTER_CHARA ,SCROLL_NAME);
						// Passes the CharacterInfo ID of the chosen face, which is the owned
						// variant or, for an unowned face, the first variant of that character.
						OpenCharacterDeatil(f_categoryCharaList[i].ID);
						break;
					}
				}
			}
			f_touchEnable=true;
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Kept for EndProcessing to rotate this button during the wipe; every branch that does
			// not close the menu clears them again.
			f_decidedButtonName = buttonName;
			f_decidedButtonIndex = spriteIndex;

			switch (spriteIndex) {
			case MENU_BUTTON_BACK:
				switch (f_categoryType) {
				// On the top level, back leaves the menu with EXIT_CODE_CLASS_ROOM.
				case CATEGORY_TYPE_LARGE:
					//フォーメーション画面へ戻る
					f_exitCode = EXIT_CODE_CLASS_ROOM;
					EndProcessing();
					break;
				// Pops one breadcrumb level. For example, [root, A] becomes [root] and returns to
				// the top level, while [root, A, B] becomes [root, A] and shows A's children
				// through A.childID.
				case CATEGORY_TYPE_SMALL:
					f_decidedButtonName = null;
					f_decidedButtonIndex = -1;
	
					f_selectCategoryIDList.RemoveAt(f_selectCategoryIDList.Count-1);
					int showCategoryID=0;
					if(f_selectCategoryIDList.Count==1){
						f_categoryType = CATEGORY_TYPE_LARGE;
					}else{
						f_categoryType = CATEGORY_TYPE_SMALL;
						showCategoryID = Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).childID;
					}
					//戻る
					SetCategoryButton(showCategoryID, f_categoryType, true);
					break;
				case CATEGORY_TYPE_CHARA:
					f_decidedButtonName = null;
					f_decidedButtonIndex = -1;
	
					f_selectCategoryIDList.RemoveAt(f_selectCategoryIDList.Count-1);
					int show = 0;
					if(f_selectCategoryIDList.Count==1){
						f_categoryType = CATEGORY_TYPE_LARGE;
					}else{
						f_categoryType = CATEGORY_TYPE_SMALL;
						show = Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).childID;
					}
					//戻る
					SetCategoryButton(show, f_categoryType, true);
					break;
				}
				break;
			case MENU_BUTTON_HOME:
				DisableButton();
				Task.DisableBackKey( BACK_KEY_GROUP );
				//ホーム
				f_exitCode = EXIT_CODE_HOME;
				// If the detail is open, ending it with EXIT_CODE_END makes OnEventEnded call
				// EndProcessing; otherwise this menu ends itself.
				if(f_profileDetail!=null){
					f_profileDetail.EndProcessing(ProfileDetail.EXIT_CODE_END);
				}else{
					EndProcessing();
				}
				break;
			case MENU_UI_TOP:
				f_decidedButtonName = null;
				f_decidedButtonIndex = -1;
				switch (buttonName) {
				// Tab 1 always leads back to the top level.
				case "button_back_1":
					f_selectShortCutIndex = 0;
					f_categoryType = CATEGORY_TYPE_LARGE;
					break;
				case "button_back_2":
					// Tab 2 opens the level under the first chosen category. That level is the
					// sub-category list when the category has children (childID not 0) and the
					// face grid otherwise. With a 3-entry breadcrumb, Count-2 is that same first
					// category.
					f_selectShortCutIndex= 1;
					if(f_selectCategoryIDList.Count ==2){
						if(Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).childID !=0){
							f_categoryType = CATEGORY_TYPE_SMALL;
						}else{
							f_categoryType = CATEGORY_TYPE_CHARA;
						}
					}else{
						if(Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-2]).childID !=0){
							f_categoryType = CATEGORY_TYPE_SMALL;
						}else{
							f_categoryType = CATEGORY_TYPE_CHARA;
						}
					}
					break;
				case "button_back_3":
					// Tab 3 only exists in the three-level path, and it shows the face grid.
					f_selectShortCutIndex = 2;
					f_categoryType = CATEGORY_TYPE_CHARA;
					break;
				}
				
				//決定
				if(f_profileDetail!=null){
					// The shortcut is applied in OnEventEnded after the detail closes, so the
					// detail's own teardown finishes first.
					f_profileDetail.EndProcessing(ProfileDetail.EXIT_CODE_SHORTCUT);
				}else{
					DecidedShortCut(f_selectShortCutIndex);
				}
				break;
			default:
				f_decidedButtonName = null;
				f_decidedButtonIndex = -1;
				// Top-level buttons occupy MENU_UI_NUM to MENU_UI_NUM+count-1. With 4 top-level
				// categories, sprite 9 maps to f_categoryIndexOneList[2].
				if (spriteIndex < MENU_UI_NUM + f_categoryIndexOneList.Count) {
					if(f_touchEnable){
						sound.effect.PlayOneShot(Constant.SE_DECISION1, 0, 1, 1, 0);
						CategoryInfo index = f_categoryIndexOneList[spriteIndex - MENU_UI_NUM];
						
						// Pushes the chosen category. Its childID decides whether a sub-category
						// list or the face grid comes next.
						f_selectCategoryIDList.Add(index.ID);
						
						if(index.childID!=0){
							f_categoryType = CATEGORY_TYPE_SMALL;
						}else{
							f_categoryType = CATEGORY_TYPE_CHARA;
						}
						SetCategoryButton(index.childID, f_categoryType);
					}
				} else
				if (spriteIndex < MENU_UI_NUM + f_categoryIndexOneList.Count + f_maxIndexTowCategorys && f_touchEnable)
				{
					// The next f_maxIndexTowCategorys indices are the sub-category slots. A chosen
					// sub-category always leads to the face grid.
					sound.effect.PlayOneShot(Constant.SE_DECISION1, 0, 1, 1, 0);
					f_categoryType = CATEGORY_TYPE_CHARA;
					// With 4 top-level categories, sprite 12 maps to f_categoryIndexTowList[1],
					// the list SetCategoryButton built for the shown parent.
					CategoryInfo index = f_categoryIndexTowList[spriteIndex - (MENU_UI_NUM + f_categoryIndexOneList.Count)];
										
					f_selectCategoryIDList.Add(index.ID);
					SetCategoryButton(index.childID, f_categoryType);
				}
				break;
			}
			f_touchEnable=true;
		}
		
		protected override void OnBackKey()
		{	
			sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1, 1, 0);
			// Mirrors the back button. The top level exits, and both deeper views pop one
			// breadcrumb entry and redraw the parent level.
			switch (f_categoryType) {
			case CATEGORY_TYPE_LARGE:
				f_exitCode = EXIT_CODE_CLASS_ROOM;
				EndProcessing();
				break;
			case CATEGORY_TYPE_SMALL:
			case CATEGORY_TYPE_CHARA:
				f_selectCategoryIDList.RemoveAt(f_selectCategoryIDList.Count-1);
				int show = 0;
				if(f_selectCategoryIDList.Count==1){
					f_categoryType = CATEGORY_TYPE_LARGE;
				}else{
					f_categoryType = CATEGORY_TYPE_SMALL;
					show = Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).childID;
				}
				//戻る
				SetCategoryButton(show, f_categoryType, true);
				break;
			}
		}
		#endregion
		
		#region イベント共通

		// 初期化
		private void Init()
		{
			// One name per button slot: the top-level prefab for each top-level category, then the
			// sub-category prefab repeated f_maxIndexTowCategorys times. These become sprite
			// indices MENU_UI_NUM onward after the fixed menus.
			string[] indexButtonNames = new string[f_categoryIndexOneList.Count + f_maxIndexTowCategorys];
			for (int i = 0; i < f_categoryIndexOneList.Count; i++) {
				indexButtonNames[i] = CATEGORY_BUTTON_INDEX_1;
			}
			for (int i = 0; i < f_maxIndexTowCategorys; i++) {
				indexButtonNames[i + f_categoryIndexOneList.Count] = CATEGORY_BUTTON_INDEX_2;
			}
			
			// メニュー
			SetData(new string[] {
				MenuNames[MENU_UI_BG],
				MenuNames[MENU_BUTTON_BACK],
				MenuNames[MENU_UI_TOP],
				MenuNames[MENU_BUTTON_HOME],
				MenuNames[MENU_UI_CENTER_1],
			}, 0, true, true, true);
			// The two deeper panels go in a second group, and the category buttons are appended in
			// group 0. Indices 5 and 6 therefore follow 0 to 4, and index 7 onward follows them.
			AddData(new string[] {
				MenuNames[MENU_UI_CENTER_2],
				MenuNames[MENU_UI_CENTER_CHARA],
			}, 1, true, true, true);
			AddData(indexButtonNames, 0, true, true, true);

			// ボタンの選択中の表示
			for (int i = 0; i < SHORT_CUT_NUM; i++) {
				// Only tab 1 starts visible and selected; SetCategoryButton shows tabs 2 and 3 as
				// the path deepens.
				Hide(MENU_UI_TOP, "button_back_" + (i+1));
			}
			Show(MENU_UI_TOP, "button_back_1");
			SetSprite(SHORT_CUT_ON, MENU_UI_TOP, "1", "button_back_1");
			SetText(Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT_ON + ""), "num", Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT + "")), MENU_UI_TOP,"text_1");

			//スクロール用位置取得
			f_scrollClipRangeIndexOne = GetScrollClipRange(MENU_UI_CENTER_1,SCROLL_NAME);
			// Captured before any scrolling happens, so that ResetScroll can restore each panel to
			// this start state.
			f_scrollClipOffsetPositionIndexOne = GetScrollClipOffset(MENU_UI_CENTER_1,SCROLL_NAME);
			f_scrollPositionIndexOne = GetPosition(MENU_UI_CENTER_1,SCROLL_NAME);
			f_scrollClipRangeIndexTow = GetScrollClipRange(MENU_UI_CENTER_2,SCROLL_NAME);
			f_scrollClipOffsetPositionIndexTow = GetScrollClipOffset(MENU_UI_CENTER_2,SCROLL_NAME);
			f_scrollPositionIndexTow = GetPosition(MENU_UI_CENTER_2,SCROLL_NAME);
			f_scrollClipRangeIndexChara = GetScrollClipRange(MENU_UI_CENTER_CHARA,SCROLL_NAME);
			f_scrollClipOffsetPositionIndexChara = GetScrollClipOffset(MENU_UI_CENTER_CHARA,SCROLL_NAME);
			f_scrollPositionIndexChara = GetPosition(MENU_UI_CENTER_CHARA,SCROLL_NAME);

			
			//ボタンの選択中以外の表示Yの取得
			f_shortCutDefaultTextPositionY = GetPosition(MENU_UI_TOP,"text_1").y;

			// 詰め
			SetCorrectionMode( GraphicObject.CorrectionMode.Top, MENU_UI_TOP );
			SetCorrectionMode( GraphicObject.CorrectionMode.Top, MENU_BUTTON_HOME );
			
			// イベント表示画面用非表示
			Hide( MENU_UI_CENTER_2 );
			Hide( MENU_UI_CENTER_CHARA );
			
			// 階層設定
			SetDepth(0, MENU_UI_BG);
			// Tabs and the home button are placed above the top bar base, and every panel's
			// "transform" part sits one step above its panel.
			SetDepth(256, MENU_UI_TOP, "base");
			SetDepth(257, MENU_UI_TOP,"button_back_1");
			SetDepth(257, MENU_UI_TOP,"button_back_2");
			SetDepth(257, MENU_UI_TOP,"button_back_3");
			SetDepth(257, MENU_BUTTON_HOME);
			SetDepth(GetDepth(MENU_UI_CENTER_1) + 1, MENU_UI_CENTER_1, "transform");
			SetDepth(GetDepth(MENU_UI_CENTER_2) + 1, MENU_UI_CENTER_2, "transform");
			SetDepth(GetDepth(MENU_UI_CENTER_CHARA) + 1, MENU_UI_CENTER_CHARA, "transform");

			for (int i = 0; i < f_categoryIndexOneList.Count; i++) 
			{
				int menuIndex = MENU_UI_NUM + i;
				// Each top-level button is renamed categoryOnePosition_i and stacked 96 units
				// apart in the grid; i = 2 puts it at y = 192.
				SetName(GetCategoryOneListName(i), menuIndex, CATEGORY_BUTTON_INDEX_1);
				SetParent(GetGameObject(MENU_UI_CENTER_1, "grid"), menuIndex);
				SetPosition(GetPosition(menuIndex).x, GRID_HEIGHT_CATEGORY_INDEX_1 * i, GetPosition(menuIndex).z, menuIndex);
				SetDepth(GetDepth(MENU_UI_CENTER_1) + 2, menuIndex);

				// Buttons start hidden, and SetCategoryButton shows them with their category
				// sprites.
				Hide(menuIndex);
				SetButtonSound(GetCategoryOneListName(i), MenuSprite.ButtonStatus.Decided, string.Empty, menuIndex);
			}
			for (int i = 0; i < f_maxIndexTowCategorys; i++)
			{
				int menuIndex = MENU_UI_NUM + i + f_categoryIndexOneList.Count;
				SetName(GetCategoryTowListName(i), menuIndex, CATEGORY_BUTTON_INDEX_2);
				SetParent(GetGameObject(MENU_UI_CENTER_2, "table"), menuIndex);
				SetDepth(GetDepth(MENU_UI_CENTER_2) + 2, menuIndex);
				Hide(menuIndex);
				SetButtonSound(GetCategoryTowListName(i), MenuSprite.ButtonStatus.Decided, string.Empty, menuIndex);
				
				if(i==0){
					// After the first slot is parented, the table is laid out once;
					// SetCategoryButton lays it out again whenever it fills the slots.
					RepositionScroll( SCROLL_NAME , true, MENU_UI_CENTER_2);
				}
			}
			
			// Gives the back button the cancel sound, while category buttons get an empty decided
			// sound because OnButtonDecided plays the decision sound itself.
			SetButtonSound(MenuNames[MENU_BUTTON_BACK], MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BUTTON_BACK);
		}
		
		private void SetCharacterInfoSortInList(){
			// Sorting by characterID groups all variants of one character next to each other.
			// Index 0 below assumes the list is not empty.
			List<CharacterInfo> characterInfoList = Data.GetCharacterInfos();
			//キャラクターIDからソートしていく
			characterInfoList.Sort((CharacterInfo a, CharacterInfo b) => {
				return a.characterID - b.characterID;
			});
			//先頭のキャラクターIDを保存
			int loadCharacterIDPosition = characterInfoList[0].characterID;
			//該当キャラクターIDのものを集める配列
			List<CharacterInfo> sameCharacterIDList = new List<CharacterInfo>();
			// Collects a run of equal characterID values. When the ID changes, the finished run is
			// sorted by characterIDSortOrder and appended, and the current entry starts a new run.
			for (int i = 0; i < characterInfoList.Count; i++) {
				CharacterInfo donaCharacterInfo = characterInfoList[i];
				if(loadCharacterIDPosition == donaCharacterInfo.characterID){
					//同一キャラクターIDを集める
					CharacterInfo sameCharacterInfo = new CharacterInfo();
					sameCharacterInfo.ID = donaCharacterInfo.ID;
					sameCharacterInfo.characterID = donaCharacterInfo.characterID;
					sameCharacterInfo.characterIDSortOrder = donaCharacterInfo.characterIDSortOrder;
					sameCharacterIDList.Add(sameCharacterInfo);
				}else{
					//同キャラクターが別キャラクターか該当キャラクターを登録
					if(sameCharacterIDList.Count!=0){
						//該当するキャラクターが複数存在する場合
						if(sameCharacterIDList.Count>1){
							//ソートしていく
							sameCharacterIDList.Sort((CharacterInfo a, CharacterInfo b) => {
								return a.characterIDSortOrder - b.characterIDSortOrder;
							});
							for (int j = 0; j < sameCharacterIDList.Count; j++) {
								// Appends the full info from Data, not the three-field copy used
								// only for ordering.
								f_characterInfoList.Add(Data.GetCharacterInfo(sameCharacterIDList[j].ID));
							}	
						}else{
							//該当するキャラクターが1体の場合
							f_characterInfoList.Add(Data.GetCharacterInfo(sameCharacterIDList[0].ID));
						}
					}
					//リストの更新
					sameCharacterIDList.Clear();
					loadCharacterIDPosition = donaCharacterInfo.characterID;
					
					//新しいキャラクターを登録する
					CharacterInfo sameCharacterInfo = new CharacterInfo();
					sameCharacterInfo.ID = donaCharacterInfo.ID;
					sameCharacterInfo.characterID = donaCharacterInfo.characterID;
					sameCharacterInfo.characterIDSortOrder = donaCharacterInfo.characterIDSortOrder;
					sameCharacterIDList.Add(sameCharacterInfo);
				}
			}
			// The last run has no following ID change to flush it, so it is appended here.
			if(sameCharacterIDList.Count!=0){
				//同キャラクターが別キャラクターか該当キャラクターを登録
				//該当するキャラクターが複数存在する場合
				if(sameCharacterIDList.Count>1){
					//ソートしていく
					sameCharacterIDList.Sort((CharacterInfo a, CharacterInfo b) => {
						return a.characterIDSortOrder - b.characterIDSortOrder;
					});
					for (int j = 0; j < sameCharacterIDList.Count; j++) {
						f_characterInfoList.Add(Data.GetCharacterInfo(sameCharacterIDList[j].ID));
					}	
				}else{
					//該当するキャラクターが1体の場合
					f_characterInfoList.Add(Data.GetCharacterInfo(sameCharacterIDList[0].ID));
				}
			}
		}
			
		//カテゴリ初期化
		private void InitCategory()
		{	
			// Clearing keeps the lists from doubling if the method runs again.
			f_categoryIndexOneList.Clear();
			f_categoryIndexTowList.Clear();
			
			List<CategoryInfo> categoryInfoList = Data.GetCategoryInfoList();
			
			//カテゴリデータの配分分割
			for (int i = 0; i < categoryInfoList.Count; i++) {
				CategoryInfo category = categoryInfoList[i];
				if(category.hierarchy==1){
					f_categoryIndexOneList.Add(category);
				}else{
					f_categoryIndexTowList.Add(category);
				}
			}
			// Seeds the breadcrumb with the root entry; this and the index 0 reads below require
			// both lists to be non-empty.
			f_selectCategoryIDList.Add(f_categoryIndexOneList[0].categoryID);
			
			//下階層をソート
			f_categoryIndexTowList.Sort((CategoryInfo a,CategoryInfo b) => {
				return a.categoryID - b.categoryID;
			});
			//同じカテゴリIDの件数の最大値を数える
			int loadParentID = f_categoryIndexTowList[0].categoryID;
			int count = 0;
			// Counts runs of equal categoryID in the sorted list and keeps the longest. For
			// example, IDs [3,3,5,5,5] give runs of 2 and 3, so 3 slots are created.
			for (int i = 0; i < f_categoryIndexTowList.Count; i++) {
				if(loadParentID == f_categoryIndexTowList[i].categoryID){
					count++;
				}else{
					if(f_maxIndexTowCategorys < count){
						f_maxIndexTowCategorys = count;
					}
					loadParentID = f_categoryIndexTowList[i].categoryID;
					count=1;
				}
			}
			if(f_maxIndexTowCategorys < count){
				f_maxIndexTowCategorys = count;
			}
		}
		
		private void ResetScroll(){
			// Puts the panel of the current view back at the clip range, offset and position
			// captured in Init, with its spring disabled so it does not animate back.
			switch (f_categoryType) {
			case CATEGORY_TYPE_LARGE:
				DisableScrollSpring(SCROLL_NAME ,MENU_UI_CENTER_1);
				SetScrollClipRange(f_scrollClipRangeIndexOne,MENU_UI_CENTER_1,SCROLL_NAME);
				SetScrollClipOffset(f_scrollClipOffsetPositionIndexOne,MENU_UI_CENTER_1,SCROLL_NAME);
				SetPosition(f_scrollPositionIndexOne,MENU_UI_CENTER_1,SCROLL_NAME);
				break;
			case CATEGORY_TYPE_SMALL:
				DisableScrollSpring(SCROLL_NAME ,MENU_UI_CENTER_2);
				SetScrollClipRange(f_scrollClipRangeIndexTow,MENU_UI_CENTER_2,SCROLL_NAME);
				SetScrollClipOffset(f_scrollClipOffsetPositionIndexTow,MENU_UI_CENTER_2,SCROLL_NAME);
				SetPosition(f_scrollPositionIndexTow,MENU_UI_CENTER_2,SCROLL_NAME);
				break;
			case CATEGORY_TYPE_CHARA:
				DisableScrollSpring(SCROLL_NAME ,MENU_UI_CENTER_CHARA);
				SetScrollClipRange(f_scrollClipRangeIndexChara,MENU_UI_CENTER_CHARA,SCROLL_NAME);
				SetScrollClipOffset(f_scrollClipOffsetPositionIndexChara,MENU_UI_CENTER_CHARA,SCROLL_NAME);
				SetPosition(f_scrollPositionIndexChara,MENU_UI_CENTER_CHARA,SCROLL_NAME);
				break;
			}
		}
		
		// カテゴリボタン情報セット
		private void SetCategoryButton(int categoryID,int categoryType,bool backButton=false)
		{
			// A fresh forward move starts at the top of the list, while going back keeps the list
			// where it is.
			if(!backButton){
				ResetScroll();
			}
			switch (categoryType) {
			case CATEGORY_TYPE_LARGE:
				// Starts at 1 so that tab 1 is never hidden here.
				for (int i = 1; i < SHORT_CUT_NUM; i++) {
					Hide(MENU_UI_TOP, "button_back_" + (i+1));
				}
				Show(MENU_UI_TOP, "button_back_1");
				SetSprite(SHORT_CUT_ON, MENU_UI_TOP, "1", "button_back_1");
				SetText(Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT_ON + ""), "num", Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT + "")), MENU_UI_TOP,"text_1");
				//選択中のテキスト位置を補正する
				Vector3 areingTextPositoin1 = GetPosition(MENU_UI_TOP,"text_1");
				// Moves the selected tab's text down to its selected height, for example a default
				// y of 10 gives 6.
				SetPosition(areingTextPositoin1.x,f_shortCutDefaultTextPositionY+SHORT_CUT_ON_ADD_POSITION_Y	, areingTextPositoin1.z, MENU_UI_TOP,"text_1");

				
				Hide( MENU_UI_CENTER_CHARA );
				Hide( MENU_UI_CENTER_2 );
				Show( MENU_UI_CENTER_1 );
				// Sorting by categoryNumber sets the on-screen order, and OnButtonDecided maps
				// button i to the same sorted element.
				f_categoryIndexOneList.Sort((CategoryInfo a,CategoryInfo b) => {
					return a.categoryNumber - b.categoryNumber;
				});
				
				for (int i = 0; i < f_categoryIndexOneList.Count; i++) 
				{
					int menuIndex = MENU_UI_NUM + i;
					Show(menuIndex);
					SetSprite(f_categoryIndexOneList[i].spriteName,menuIndex, "2");
					SetSprite("base_contents", menuIndex, "1");
				}
				break;
			case CATEGORY_TYPE_SMALL:
				// The panel header shows the sprite of the category just pushed, and tab 2 becomes
				// the selected tab labelled with its name.
				SetSprite(Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).spriteName,MENU_UI_CENTER_2, "index");
				Hide(MENU_UI_TOP, "button_back_3");
				Show(MENU_UI_TOP, "button_back_2");
				SetSprite(SHORT_CUT_OFF, MENU_UI_TOP, "1", "button_back_1");
				SetSprite(SHORT_CUT_ON, MENU_UI_TOP, "1", "button_back_2");
				SetText(Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT_OFF + ""), "num", Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT + "")), MENU_UI_TOP,"text_1");
				SetText(Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT_ON + ""), "num", Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).name), MENU_UI_TOP,"text_2");
				
				Vector3 areingTextPositoin = GetPosition(MENU_UI_TOP,"text_2");
				SetPosition(areingTextPositoin.x,f_shortCutDefaultTextPositionY+SHORT_CUT_ON_ADD_POSITION_Y	, areingTextPositoin.z, MENU_UI_TOP,"text_2");
				//前回作られていた場合はYの位置を戻す
				areingTextPositoin = GetPosition(MENU_UI_TOP,"text_1");
				// Tab 1 may have been moved while it was selected, so its text goes back to the
				// default height.
				SetPosition(areingTextPositoin.x,f_shortCutDefaultTextPositionY	, areingTextPositoin.z, MENU_UI_TOP,"text_1");
				
				Hide( MENU_UI_CENTER_CHARA );
				Show( MENU_UI_CENTER_2 );
				Hide( MENU_UI_CENTER_1 );

				// Hides faces left over from an earlier face grid.
				for (int i = 0; i < f_categoryCharaList.Count; i++) {
					f_characterMenuSprites[i].Hide();
				}
				
				List<CategoryInfo> categoryInfoList = Data.GetCategoryInfoList();
				f_categoryIndexTowList.Clear();
					// Keeps only categories whose categoryID equals the parent's childID passed
					// in, which gives the children of that parent.
					for (int j = 0; j < categoryInfoList.Count; j++) {
					//指定した大カテゴリIDと一致するのみ取得
					if(categoryID == categoryInfoList[j].categoryID){
						f_categoryIndexTowList.Add(categoryInfoList[j]);
					}
				}
				
				f_categoryIndexTowList.Sort((CategoryInfo a,CategoryInfo b) => {
					return a.categoryNumber - b.categoryNumber;
				});

				for (int i = 0; i < f_categoryIndexTowList.Count; i++)
				{
					// Fills as many slots as there are children. Slots beyond that count keep
					// their hidden state from Init or from a previous CHARA view.
					int menuIndex = MENU_UI_NUM + i + f_categoryIndexOneList.Count;
					Show(menuIndex);
					SetScale(1,1,1,menuIndex,"button");
					SetSprite(f_categoryIndexTowList[i].titleSpriteName,menuIndex,"1");
					SetSprite("base_contents", menuIndex, "\b2");
				}
				if(!backButton){
					// Lays the table out again only on a forward move, so going back keeps the
					// layout.
					RepositionScroll( SCROLL_NAME , false, MENU_UI_CENTER_2);
				}
				EnableScroll(MENU_UI_CENTER_2,SCROLL_NAME);
				break;
			case CATEGORY_TYPE_CHARA:
				SetSprite(Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).spriteName,MENU_UI_CENTER_CHARA, "index");
				// A 2-entry breadcrumb means the face grid sits directly under a top-level
				// category, so two tabs are enough. Otherwise tab 2 names the parent and tab 3,
				// now selected, names the sub-category.
				if(f_selectCategoryIDList.Count ==2){
					Hide(MENU_UI_TOP, "button_back_3");
					Show(MENU_UI_TOP, "button_back_2");
					SetSprite(SHORT_CUT_OFF, MENU_UI_TOP, "1", "button_back_1");
					SetSprite(SHORT_CUT_ON, MENU_UI_TOP, "1", "button_back_2");
					SetText(Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT_OFF + ""), "num", Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT + "")),MENU_UI_TOP,"text_1");
					SetText(Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT_ON + ""), "num", Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).name), MENU_UI_TOP,"text_2");
					
					Vector3 areingTextPositoin2 = GetPosition(MENU_UI_TOP,"text_2");
					SetPosition(areingTextPositoin2.x,f_shortCutDefaultTextPositionY+SHORT_CUT_ON_ADD_POSITION_Y	, areingTextPositoin2.z, MENU_UI_TOP,"text_2");
					areingTextPositoin2 = GetPosition(MENU_UI_TOP,"text_1");
					SetPosition(areingTextPositoin2.x,f_shortCutDefaultTextPositionY	, areingTextPositoin2.z, MENU_UI_TOP,"text_1");
				}else{
					Show(MENU_UI_TOP, "button_back_3");
					SetSprite(SHORT_CUT_OFF, MENU_UI_TOP, "1", "button_back_2");
					SetSprite(SHORT_CUT_ON, MENU_UI_TOP, "1", "button_back_3");
					SetText(Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT_OFF + ""), "num", Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-2]).name), MENU_UI_TOP,"text_2");
					SetText(Data.ReplaceString(Data.GetSystemText(SYSTEM_TEXT_ID_SHORTCUT_ON + ""), "num", Data.GetCategoryInfo(f_selectCategoryIDList[f_selectCategoryIDList.Count-1]).name), MENU_UI_TOP,"text_3");
					
					Vector3 areingTextPositoin3 = GetPosition(MENU_UI_TOP,"text_3");
					SetPosition(areingTextPositoin3.x,f_shortCutDefaultTextPositionY+SHORT_CUT_ON_ADD_POSITION_Y	, areingTextPositoin3.z, MENU_UI_TOP,"text_3");
					areingTextPositoin3 = GetPosition(MENU_UI_TOP,"text_2");
					SetPosition(areingTextPositoin3.x,f_shortCutDefaultTextPositionY	, areingTextPositoin3.z, MENU_UI_TOP,"text_2");
				}
				Show( MENU_UI_CENTER_CHARA );
				Hide( MENU_UI_CENTER_2 );
				Hide( MENU_UI_CENTER_1 );
				
				// Hides every sub-category slot, since this view uses the face pool instead.
				for (int i = 0; i < f_maxIndexTowCategorys; i++)
				{
					int menuIndex = MENU_UI_NUM + i + f_categoryIndexOneList.Count;
					Hide(menuIndex);
				}
				List<int> categoryNumbers = new List<int>();
				categoryNumbers.Clear();
				// Takes the categoryNumber of each chosen category after the root. For example, a
				// breadcrumb [root, A, B] with numbers 2 and 5 gives [2,5].
				for (int i = 1; i < f_selectCategoryIDList.Count; i++) {
					categoryNumbers.Add(Data.GetCategoryInfo(f_selectCategoryIDList[i]).categoryNumber);
				}
				
				
				
				List<CharacterInfo> characterInfoList = f_characterInfoList;
				List<DrawInfo> categoryCharaListTmp = new List<DrawInfo>();
				bool set = true;
				// A character matches when categoryIndexs[j] equals categoryNumbers[j] for every
				// j, so with [2,5] only characters whose first two indexes are 2 and 5 remain.
				for (int i = 0; i < characterInfoList.Count; i++) {
					set = true;
					CharacterInfo profileCharacterInfo = characterInfoList[i];
					for (int j = 0; j < categoryNumbers.Count; j++) {
						if(profileCharacterInfo.categoryIndexs[j]!=categoryNumbers[j]){
							set = false;
						}
					}
					if(set){
						DrawInfo loadSpriteInfo = new DrawInfo();
						// In this temporary list, characterID holds the CharacterInfo ID and ID
						// holds its sortOrder, so the sort below orders entries by sortOrder.
						loadSpriteInfo.characterID = profileCharacterInfo.ID;
						loadSpriteInfo.ID = Data.GetCharacterInfo(profileCharacterInfo.ID).sortOrder;
						categoryCharaListTmp.Add(loadSpriteInfo);
					}
				
				}
			
				//並び順でソート
				categoryCharaListTmp.Sort((DrawInfo a, DrawInfo b) => {
					return a.ID - b.ID;
				});
				
				
				
				// Reduces the sorted variants to one face per characterID: the first owned variant
				// or, when none is owned, the group's first variant marked unowned. set records
				// whether the current group has already produced its face.
				int beforID =0;
				int checkCharacterID =0;
				set = true;
				f_categoryCharaList.Clear();
				
				// Example: v1 (character 10, unowned), v2 (character 10, owned), v3 (character 20,
				// unowned). i=0 opens group 10 with nothing added; i=1 adds v2 as owned; i=2 opens
				// group 20, and as the last entry adds v3 as unowned.
				for (int i = 0; i < categoryCharaListTmp.Count; i++) {
					CharacterInfo _category = Data.GetCharacterInfo(categoryCharaListTmp[i].characterID);
					//キャラクターIDが変わったか確認
					if(checkCharacterID != _category.characterID){
						//前のキャラクターが未所持なら登録する
						if(!set){
							CharacterInfo spriteButtonNameViewChara = Data.GetCharacterInfo(beforID);
							DrawInfo spriteInfo = new DrawInfo();
							spriteInfo.ID = spriteButtonNameViewChara.ID;
							spriteInfo.characterID = spriteButtonNameViewChara.characterID;
							spriteInfo.possess = false;
							f_categoryCharaList.Add(spriteInfo);
						}
						set=false;
						beforID = _category.ID;
						checkCharacterID= _category.characterID;
						ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(_category.ID);
						if (charaStatus != null)
						{
							DrawInfo spriteInfo = new DrawInfo();
							spriteInfo.ID = _category.ID;
							spriteInfo.characterID = _category.characterID;
							spriteInfo.possess = true;
							f_categoryCharaList.Add(spriteInfo);
							set =true;
						}else{
							// The last entry cannot wait for a group change to flush its unowned
							// group, so the face is added here.
							if(i==categoryCharaListTmp.Count-1){
								CharacterInfo spriteButtonNameViewChara = Data.GetCharacterInfo(beforID);
								DrawInfo spriteInfo = new DrawInfo();
								spriteInfo.ID = spriteButtonNameViewChara.ID;
								spriteInfo.characterID = spriteButtonNameViewChara.characterID;
								spriteInfo.possess = false;
								f_categoryCharaList.Add(spriteInfo);
							}
						}
					}else{
						if(!set){
							ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(_category.ID);
							if (charaStatus != null)
							{
								DrawInfo spriteInfo = new DrawInfo();
								spriteInfo.ID = _category.ID;
								spriteInfo.characterID = _category.characterID;
								spriteInfo.possess = true;
								checkCharacterID= _category.characterID;
								f_categoryCharaList.Add(spriteInfo);
								set =true;
							}else{
								if(i==categoryCharaListTmp.Count-1){
									CharacterInfo spriteButtonNameViewChara = Data.GetCharacterInfo(beforID);
									DrawInfo spriteInfo = new DrawInfo();
									spriteInfo.ID = spriteButtonNameViewChara.ID;
									spriteInfo.characterID = spriteButtonNameViewChara.characterID;
									spriteInfo.possess = false;
									f_categoryCharaList.Add(spriteInfo);
								}
							}
						}
					}
				}
				
				// The pool is too small. Existing sprites are shown, and new ones are created for
				// the indices from f_numSaveCharaCategorys up to the needed count.
				if(f_characterMenuSprites.Count<f_categoryCharaList.Count){
					for (int i = 0; i < f_characterMenuSprites.Count; i++) {
						f_characterMenuSprites[i].Show();
						f_characterMenuSprites[i].SetScale(1,1,1,"button");
						f_characterMenuSprites[i].Hide("mask");
						f_characterMenuSprites[i].Show("transform");
					}
					for (int i = 0; i < (f_categoryCharaList.Count - f_numSaveCharaCategorys); i++) {
						int categoryIndex = (f_numSaveCharaCategorys + i); 
						MenuSprite _menuSprite = graphic.AddMenuSprite(typeof(MenuSprite));
						_menuSprite.SetData(CATEGORY_BUTTON_CHARA);
						// The name set here is the one that OnButtonDecided(GameObject) compares
						// against to find the tapped entry.
						_menuSprite.GetGameObject(CATEGORY_BUTTON_CHARA).name = GetCategoryCharaListName(categoryIndex);
						
						_menuSprite.SetParent(GetGameObject(MENU_UI_CENTER_CHARA, "table"));
						
						_menuSprite.SetButtonCallback(OnButtonListenerDecided,GetCategoryCharaListName(categoryIndex));
						
						_menuSprite.SetDepth(GetDepth(MENU_UI_CENTER_CHARA) + 2, false);
						_menuSprite.SetDepth(GetDepth(MENU_UI_CENTER_CHARA) + 3, "mask");
						_menuSprite.SetDepth(GetDepth(MENU_UI_CENTER_CHARA) + 3, "transform");
						_menuSprite.Hide("mask");
						
						_menuSprite.SetButtonSound( string.Empty, MenuSprite.ButtonStatus.Decided, GetCategoryCharaListName(categoryIndex));
						// New buttons stay disabled until LoadCharacterIconTexture fills them;
						// only owned faces are enabled.
						_menuSprite.DisableButton();
						f_characterMenuSprites.Add(_menuSprite);
						// Lays out the table once after its very first face button is parented.
						if(categoryIndex==0){
							RepositionScroll( SCROLL_NAME , true ,MENU_UI_CENTER_CHARA);
						}
					}
					f_numSaveCharaCategorys = f_characterMenuSprites.Count;
				}else{
					// The pool is big enough, so the first Count sprites are reset for refilling
					// and the rest are hidden.
					for (int i = 0; i < f_characterMenuSprites.Count; i++) {
						if(i<f_categoryCharaList.Count){
							f_characterMenuSprites[i].Show();
							f_characterMenuSprites[i].Hide("mask");
							f_characterMenuSprites[i].Show("transform");
							f_characterMenuSprites[i].DisableButton();
							f_characterMenuSprites[i].SetScale(1,1,1,"button");
						}else{
							f_characterMenuSprites[i].Hide();
						}
					}
				}
				if(!backButton){
					RepositionScroll( SCROLL_NAME , false ,MENU_UI_CENTER_CHARA);
				}
				EnableScroll(MENU_UI_CENTER_CHARA,SCROLL_NAME);
				
				// Stopping by name first keeps an earlier fill from writing into sprites that this
				// view now uses for other characters.
				StopCoroutine("LoadCharacterIconTexture");
				StartCoroutine("LoadCharacterIconTexture");
				break;
			}
		}
		
		//ショートカットが押された場合のカテゴリ移動処理
		private void DecidedShortCut(int index){
			// Keeps the breadcrumb up to the tab's entry. Index 0 redraws the top level with a
			// single-entry breadcrumb. For a breadcrumb [root, A, B], index 1 trims it to [root,
			// A] and shows the view under A through A.childID.
			int showCategoryID=0;
			int selectCategoryID=0;
			if(index==0){
				showCategoryID = f_selectCategoryIDList[index];
				for (int i = f_selectCategoryIDList.Count-1; i > index; i--) {
					f_selectCategoryIDList.RemoveAt(i);
				}
			}else{
				selectCategoryID = f_selectCategoryIDList[index];
				showCategoryID = Data.GetCategoryInfo(selectCategoryID).childID;
				for (int i = f_selectCategoryIDList.Count-1; i > index; i--) {
					f_selectCategoryIDList.RemoveAt(i);
				}
			}
			// backButton is true, so scroll positions and table layouts are kept instead of reset.
			SetCategoryButton(showCategoryID, f_categoryType, true);
		}
		#endregion
		
		#region イベント固有
		// 詳細を開く
		private void OpenCharacterDeatil(int characterID) {
			// The detail gets the top bar sprite so its tabs stay usable, which is why
			// OnEventBegin leaves MENU_UI_TOP enabled.
			f_profileDetail =  (ProfileDetail) CreateEvent( typeof(ProfileDetail) );
			// パラメーター登録
			f_profileDetail.InitParam( characterID, GetMenuSprite( MENU_UI_TOP ) );
		}

		//終了
		private void EndProcessing() {
			// 終了しますか？の入力を取らないように
			f_checkEnable = false;
			
			// Stays null unless the last decided button is still recorded, as with the back button
			// on the top level or the home button; in that case the wipe rotates that button's
			// part.
			GameObject rotateObject = null;
			
			if (f_decidedButtonIndex > -1) {
				rotateObject = f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
			}
			
			// ワイプアウト開始
			Work.wipe.WipeOut( rotateObject );
			
			// メニュー入力ロック
			DisableButton();
			// Face buttons sit outside this menu's own sprites, so each of them is disabled
			// separately.
			for (int i = 0; i < f_characterMenuSprites.Count; i++) {
				f_characterMenuSprites[i].DisableButton();
			}
			Task.DisableBackKey( BACK_KEY_GROUP );
			
			//スクロール
			DisableScroll(MENU_UI_CENTER_1,SCROLL_NAME);
			DisableScroll(MENU_UI_CENTER_2,SCROLL_NAME);
			DisableScroll(MENU_UI_CENTER_CHARA,SCROLL_NAME);
			// 終了
			Close(0);
		}
		
		//ゲームオブジェクト名(categoryOnePosition_0)
		private string GetCategoryOneListName(int index) {
			// Builds the object name for a top-level slot, for example categoryOnePosition_3; an
			// index of -1 gives the bare prefix.
			string name = "categoryOnePosition_";
			if (index != -1) { name += index; }
			return name;
		}
		
		//ゲームオブジェクト名(categoryTowPosition_0)
		private string GetCategoryTowListName(int index) {
			// Same pattern for sub-category slots, for example categoryTowPosition_0.
			string name = "categoryTowPosition_";
			if (index != -1) { name += index; }
			return name;
		}
		
		//ゲームオブジェクト名(categoryCharaPosition_0)
		private string GetCategoryCharaListName(int index) {
			// Same pattern for face buttons, for example categoryCharaPosition_12.
			string name = "categoryCharaPosition_";
			if (index != -1) { name += index; }
			return name;
		}
		
		//スクロール取得
		private void  CheckSroll() {
			// Each new touch re-enables button decisions and records the visible panel's scroll y
			// as the drag origin.
			if(input.touchPanel.GetTouchStatus(0)==TouchPanel.TouchStatus.Began){
				f_touched = true;
				f_touchEnable = true;
				switch (f_categoryType) {
				case CATEGORY_TYPE_LARGE:
					f_startScrollPosition =GetPosition(MENU_UI_CENTER_1,SCROLL_NAME).y;
					break;
				case CATEGORY_TYPE_SMALL:
					f_startScrollPosition =GetPosition(MENU_UI_CENTER_2,SCROLL_NAME).y;
					break;
				case CATEGORY_TYPE_CHARA:
					f_startScrollPosition =GetPosition(MENU_UI_CENTER_CHARA,SCROLL_NAME).y;
					break;
				}
			}else if(input.touchPanel.GetTouchStatus(0)==TouchPanel.TouchStatus.Ended){
				f_touched = false;
			}else{
				// Once the visible list has moved more than OFFSET_SCROLL_POSITION, the touch
				// counts as a drag. For example, from 100 to 106 gives a difference of 6, which is
				// more than 5, so the button released under the finger is ignored.
				if(f_touched){
					float curent = 0;
					switch (f_categoryType) {
					case CATEGORY_TYPE_LARGE:
						curent = GetPosition(MENU_UI_CENTER_1,SCROLL_NAME).y;
						break;
					case CATEGORY_TYPE_SMALL:
						curent = GetPosition(MENU_UI_CENTER_2,SCROLL_NAME).y;
						break;
					case CATEGORY_TYPE_CHARA:
						curent = GetPosition(MENU_UI_CENTER_CHARA,SCROLL_NAME).y;
						break;
					}
					if(Mathf.Abs(curent -f_startScrollPosition)>OFFSET_SCROLL_POSITION){
						f_touchEnable = false;
						f_touched =false;
					}
				}
			}
		}
		
		#endregion

		#region
		
		//キャラクターパーツを１フレームに１パーツ生成
		private IEnumerator LoadCharacterIconTexture () {
			// Walks the faces in display order, and entry i fills f_characterMenuSprites[i].
			for (int i = 0; i < f_categoryCharaList.Count; i++) {
				DrawInfo drawInfo = f_categoryCharaList[i];
				CharacterInfo categoryCharaInfo = Data.GetCharacterInfo(drawInfo.ID);
				
				MenuSprite menuSprite = f_characterMenuSprites[i];
				
				
				string textureName = string.Empty;
				ProfileInfo spriteButtonViewCharaIcon = Data.GetProfileInfo(categoryCharaInfo.characterID);
				
				// Icon path comes from the ProfileInfo keyed by the shared characterID, so every
				// variant of a character uses the same icon.
				textureName = "Textures/" + spriteButtonViewCharaIcon.iconPath;
				// An owned face waits, one frame at a time, until its texture exists, then becomes
				// tappable and shows the icon. An unowned face shows the question base and stays
				// disabled without waiting.
				if(drawInfo.possess)
				{
					//テクスチャの読み込み
					resourceLoader.LoadRsTexture(textureName,this);
					while (!resource.ExistsRsTexture(textureName)) { yield return null; };

					menuSprite.EnableButton();
					menuSprite.SetSprite("chara_box_base","base");
					menuSprite.SetTexture(textureName, "textures_chara");

					menuSprite.Show("mask");
					menuSprite.Show("textures_chara");
				}
				else 
				{
					menuSprite.DisableButton();
					menuSprite.SetSprite("chara_box_base_q","base");
					menuSprite.Hide("textures_chara");
					menuSprite.Show("mask");
				}
				// Hides the "transform" part, which SetCategoryButton showed while the entry was
				// being prepared.
				menuSprite.Hide("transform");
			}
			yield break;
		}
		/// <summary>
		/// One face entry. In f_categoryCharaList, ID is the CharacterInfo ID, characterID is the
		/// shared character ID and possess marks ownership. In the temporary list of
		/// SetCategoryButton, ID instead holds sortOrder.
		/// </summary>
		public class DrawInfo {
			public int ID;
			public int characterID;
			public int serachID;
			public int childID;
			public bool possess;
		}
		#endregion
	}
}
