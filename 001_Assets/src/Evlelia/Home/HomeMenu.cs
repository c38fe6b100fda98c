/**
 * @brief Home画面のクラス
 * @file  HomeMenu.cs
 */
using Evlelia.Api;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Evlelia 
{
	/**
	 * @brief Home画面のクラス
	 */
	public class HomeMenu : MenuEx
	{
		public const int EXIT_CODE_CLASSROOM		= 0;	///< クラスルーム画面
		public const int EXIT_CODE_ENTRANCE			= 1;	///< エントランス画面
		/// <summary>
		/// Aliases share their targets' values: ADVENTURE equals ENTRANCE (1), FRIEND_MENU equals
		/// FRIEND (3), TITLE_BACK equals TITLE (6) and SUSUME_ADVENTURE equals EVENT_STAGE (7). A
		/// caller comparing against either name gets the same result. OnClosed is the only place in
		/// this class that picks one of these values.
		/// </summary>
		public const int EXIT_CODE_ADVENTURE = EXIT_CODE_ENTRANCE;
		public const int EXIT_CODE_TOWN_HOUSE		= 2;	///< 里庵画面
		public const int EXIT_CODE_FRIEND			= 3;	///< フレンド画面
		public const int EXIT_CODE_FRIEND_MENU = EXIT_CODE_FRIEND;
		public const int EXIT_CODE_MAIL				= 4;	///< メール画面
		public const int EXIT_CODE_OTHER_MENU		= 5;	///< その他のメニュー画面
		public const int EXIT_CODE_TITLE			= 6;	///< タイトル画面
		public const int EXIT_CODE_TITLE_BACK = EXIT_CODE_TITLE;
		public const int EXIT_CODE_EVENT_STAGE		= 7;	///< イベント画面 (時限イベント)
		public const int EXIT_CODE_SUSUME_ADVENTURE = EXIT_CODE_EVENT_STAGE;

		/// <summary>
		/// Horizontal step between enabled team panels in the scroll grid. OnLoaded places panels
		/// at multiples of it, and GetTeamIndex divides the scroll distance by it. For example, the
		/// third enabled panel sits at x = 1344.
		/// </summary>
		private const float GRID_WIDTH = 672;					///< プレイヤーキャラの1つのフレーム幅
		/// <summary>
		/// Gap between the team page dots. OnLoaded centres the row of dots around x = 0 using this
		/// spacing.
		/// </summary>
		private const float DOT_SPACE = 32;						///< ドットの間隔
	

		/// <summary>
		/// Codes compared with Bonus.attachType. The reward switch in OnConnectEventEnded only
		/// changes local data for COIN, GOLD, ITEM and STAMINA; NONE and CHARACTER pass through
		/// unchanged.
		/// </summary>
		private const int ATTACH_TYPE_NONE			= 0;		///< アイテムなし
		private const int ATTACH_TYPE_CHARACTER		= 1;		///< キャラクター
		private const int ATTACH_TYPE_ITEM			= 2;		///< アイテム
		private const int ATTACH_TYPE_COIN			= 3;		///< コイン
		private const int ATTACH_TYPE_GOLD			= 4;		///< 金貨
		private const int ATTACH_TYPE_STAMINA		= 5;		///< スタミナ

		/// <summary>
		/// Indexes into f_menuSprites. They follow the order of MenuNames. The five team panels
		/// come after these, at MENU_NUM through MENU_NUM + 4.
		/// </summary>
		private const int MENU_BG					= 0;		///< 背景メニューのインデックス
		private const int MENU_BOTTOM				= 1;		///< 下部メニューメニューのインデックス
		private const int MENU_CENTER_1				= 2;		///< 中央メニューのインデックス
		private const int MENU_CENTER_2				= 3;		///< 中央メニューのインデックス
		private const int MENU_CENTER_BG			= 4;		///< 中央メニューのインデックス
		private const int MENU_NUM					= 5;

		/// <summary>
		/// Index into ScrollMenuNames. That one prefab is instantiated five times, once per team.
		/// </summary>
		private const int SCROLL_MENU_TEAM			= 0;

		/// <summary>
		/// Tag strings of buttons in the menu prefabs. OnButtonDecided, OnClosed and PlayVoice all
		/// switch on these constants, so a tag must match exactly for its button to do anything.
		/// </summary>
		private const string BUTTON_NAME_CLASSROOM		= "button_team";
		private const string BUTTON_NAME_ENTRANCE		= "button_play";
		private const string BUTTON_NAME_TOWN_HOUSE		= "button_gacha";
		private const string BUTTON_NAME_DAILY_MISSION	= "button_daily";
		private const string BUTTON_NAME_OTHER_MENU_A	= "button_submenu_a";
		private const string BUTTON_NAME_OTHER_MENU_B	= "button_submenu_b";
		private const string BUTTON_NAME_FRIEND_A		= "button_friends_a";
		private const string BUTTON_NAME_FRIEND_B		= "button_friends_b";
		private const string BUTTON_NAME_INFO			= "button_info";
		private const string BUTTON_NAME_MAIL			= "button_mail";
		private const string BUTTON_NAME_BACK			= "button_back";
		private const string BUTTON_NAME_EVENT			= "button_event";

		private NintamaWebView f_nintamaWebView						= null;
		/// <summary>
		/// Last decided button. OnClose reads it to choose between fade and wipe, and OnClosed maps
		/// it to an exit code. The back-key dialog sets it to BUTTON_NAME_BACK.
		/// </summary>
		private string f_decidedButtonName							= null;
		private DailyMission f_dailyMission							= null;
		private YesNoDialog f_yesNoDialog							= null;
		private OKDialog f_okDialog									= null;
		private LoginBonus f_loginBonus								= null;
		/// <summary>
		/// Zero-based team that was current when the menu loaded (currentTeamNo - 1). It is not
		/// changed by scrolling; GetTeamIndex counts enabled teams relative to it.
		/// </summary>
		private int f_teamIndex										= 0;
		/// <summary>
		/// Number of teams holding at least one member. It is only incremented, in
		/// SetTeamInfoInArray, and never reset in this class.
		/// </summary>
		private int f_numTeamEnables								= 0;
		/// <summary>
		/// Master character IDs per [team, slot]. Members are packed to the front of each row, and
		/// unused slots hold -1.
		/// </summary>
		private int[,] f_teamMemberIDs								= new int[5, 6];
		/// <summary>
		/// Set in OnOpened. Until then, OnUpdate and OnScrollFinished skip the page-dot refresh.
		/// </summary>
		private bool f_opened										= false;
		private bool[] f_teamEnables								= new bool[5];
		/// <summary>
		/// Clip offset applied in OnLoaded to bring the current team into view. GetTeamIndex adds
		/// it back to the scroll_view x to measure how far the user has scrolled since loading.
		/// </summary>
		private float f_offsetScrollPositionX						= 0.0f;
		/// <summary>
		/// Remembers whether CheckHeaderDialogOpened last disabled control. This makes disable and
		/// enable run once per change, not every frame.
		/// </summary>
		private bool f_controlEnabled								= true;
		/// <summary>
		/// Type last passed to OpenWebView. When the view ends, 8 (startup info) continues to
		/// HomeUpdate, while any other type, such as 7 from the info button, just re-enables
		/// control.
		/// </summary>
		private int f_webViewType									= -1;
		/// <summary>
		/// f_connected, f_loaded and f_eventSet gate the opening of the menu. Loading and the
		/// EventList request run in parallel. Whichever finishes second calls Open, and f_eventSet
		/// makes sure that happens only once.
		/// </summary>
		private bool f_connected									= false;
		private bool f_loaded										= false;
		private bool f_eventSet										= false;
		/// <summary>
		/// Packed slot index of each team's leader, or -1 when no leader was found.
		/// </summary>
		private int[] f_leaderIndexes								= new int[5];
		/// <summary>
		/// Capacity error from a failed LoginBonus call. While set, the retry shows a no-bonus
		/// LoginBonus event followed by an explanatory OK dialog; the value is reset to None when
		/// that dialog closes.
		/// </summary>
		private Network.ErrorCode f_loginBonusError					= Network.ErrorCode.None;
		
		/// <summary>
		/// Order must match the MENU_* constants, because OnLoaded copies these by index into the
		/// sprite list.
		/// </summary>
		private static readonly string[] MenuNames = new string[]
		{
			"MenuPrefabs/home/bg_home",
			"MenuPrefabs/home/ui_home_bottom",
			"MenuPrefabs/home/ui_home_1_center",
			"MenuPrefabs/home/ui_home_2_center",
			"MenuPrefabs/home/contents_team_bg",
		};
		
		private static readonly string[] ScrollMenuNames = new string[]
		{
			"MenuPrefabs/home/contents_team",
		};
		
		/**
		 * @brief 毎フレームの更新処理
		 */
		public override void OnUpdate()
		{
			// Page dots and the event countdown are refreshed here once the menu is open. Header
			// dialogs are checked every frame, even before opening.
			base.OnUpdate();

			CheckHeaderDialogOpened();

			if (f_opened)
			{
				// When the finger lifts or the touch is cancelled, the centred team panel is
				// worked out again. OnScrollFinished repeats the same work after the scroll
				// settles.
				if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Ended ||
					input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Canceled)
				{
					// The centred object is compared against each team panel's gameObject to find
					// which team i is showing.
					GameObject centeredObject = f_menuSprites[MENU_CENTER_1].GetScrollCenteredObject("scroll_view", null);
					for (int i = 0; i < 5; ++i)
					{
						if (GetMenuSprite(MENU_NUM + i).gameObject == centeredObject)
						{
							// Disabled teams have no panel and no dot, so team i's dot is i minus
							// the number of disabled teams before it. For example, with enabled
							// {T,F,T,T,F} and i = 3, one team is disabled before it, so dot j = 2
							// (the third) turns on.
							int disabledMarginingNum = 0;
							for (int j = 0; j < i; ++j)
							{
								if (!f_teamEnables[j])
								{
									++disabledMarginingNum;
								}
							}
							for (int j = 0; j < 5; ++j)
							{
								// Dots at or beyond the enabled count were hidden in OnLoaded and
								// are left alone here.
								if (j < f_numTeamEnables)
								{
									if (j + disabledMarginingNum == i)
									{
										SetSprite("home_team_dot_on", MENU_CENTER_2, "" + (j + 1), "dot", true);
									}
									else
									{
										SetSprite("home_team_dot_off", MENU_CENTER_2, "" + (j + 1), "dot", true);
									}
								}
							}
							// The number sprite shows the team's own 1-based number, not its dot
							// position.
							SetSprite("home_team_num_" + (i + 1), MENU_CENTER_2, "num", null, true);
							break;
						}
					}
				}

				// The countdown text is rebuilt every 30 phase frames rather than every frame.
				if (GetPhaseTime() % 30 == 0)
				{
					UpdateEventTimeText ();
				}
			}
		}

		
		/**
		 * @brief 読み込み準備
		 */
		protected override void OnReady()
		{
			SetName("HomeMenu");
			// Event IDs start empty so that the Length checks in OnLoaded see 0 until an EventList
			// response fills them.
			Work.eventIDs = new CryptArray<CryptInt, int> (0);
			// The back key stays off until EnableControl runs after tutorial 61 has been recorded.
			Task.DisableBackKey(Task.BackKeyGroup.A);
			// Resource loading and the EventList request start together. OnLoaded or the EventList
			// response, whichever comes last, opens the menu.
			Load(0);
			ConnectEventList ();
		}
		
		/**
		 * @brief 別スレッドで読み込む処理
		 * @param groupNo グループ番号
		 */
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab("DependencyPrefabs/home/HomeMenuTextures");
			resourceLoader.LoadRsPrefab(MenuNames);
			resourceLoader.LoadRsPrefab(ScrollMenuNames);
		}
		
		/**
		 * @brief 読み込み完了
		 * @param groupNo グループ番号
		 */
		protected override void OnLoaded(int groupNo)
		{
			// Must run first, because everything below reads f_teamEnables, f_numTeamEnables,
			// f_leaderIndexes and f_teamMemberIDs.
			SetTeamInfoInArray();
			f_teamIndex = Work.serverSaveData.currentTeamNo - 1;
			
			{
				// Five fixed prefabs followed by five copies of the team panel, so sprite index
				// MENU_NUM + i is team i.
				string[] menuNames = new string[MENU_NUM + 5];
				for(int i = 0 ; i < MENU_NUM ; ++i)
				{
					menuNames[i] = MenuNames[i];
				}
				for(int i = 0 ; i < 5 ; ++i)
				{
					menuNames[i + MENU_NUM] = ScrollMenuNames[SCROLL_MENU_TEAM];
				}
				SetData(menuNames, 0, true, true);
			}
			SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_BG);
			SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_BOTTOM);
			SetDepth(0, MENU_BG);
			SetDepth(84, MENU_BOTTOM);
			SetDepth(84, MENU_BOTTOM, "near_l");
			SetDepth(84, MENU_BOTTOM, "near_r");
			SetDepth(76, MENU_CENTER_1);
			SetDepth(73, MENU_CENTER_1, "scroll_view");
			SetDepth(94, MENU_CENTER_2);
			SetDepth(64, MENU_CENTER_BG);
			
			// "new" badges start hidden. The HomeUpdate response shows the info badge when there
			// is newer information.
			Hide(MENU_BOTTOM, "new", BUTTON_NAME_INFO);
			Hide(MENU_BOTTOM, "new", BUTTON_NAME_MAIL);
			Hide(MENU_BOTTOM, "new", BUTTON_NAME_FRIEND_A);
			Hide(MENU_BOTTOM, "new", BUTTON_NAME_FRIEND_B);
			Hide(MENU_BOTTOM, "new", BUTTON_NAME_OTHER_MENU_A);
			Hide(MENU_BOTTOM, "new", BUTTON_NAME_OTHER_MENU_B);
			Hide(MENU_BOTTOM, "new", BUTTON_NAME_EVENT);
			
			SetButtonSound(BUTTON_NAME_TOWN_HOUSE,		MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_CENTER_2);
			SetButtonSound(BUTTON_NAME_CLASSROOM,		MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_CENTER_2);
			SetButtonSound(BUTTON_NAME_DAILY_MISSION,	MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_CENTER_2);
			SetButtonSound(BUTTON_NAME_ENTRANCE,		MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_BOTTOM);
			SetButtonSound(BUTTON_NAME_INFO,			MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_BOTTOM);
			SetButtonSound(BUTTON_NAME_MAIL,			MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_BOTTOM);
			SetButtonSound(BUTTON_NAME_FRIEND_A,		MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_BOTTOM);
			SetButtonSound(BUTTON_NAME_FRIEND_B,		MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_BOTTOM);
			SetButtonSound(BUTTON_NAME_OTHER_MENU_A,	MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_BOTTOM);
			SetButtonSound(BUTTON_NAME_OTHER_MENU_B,	MenuSprite.ButtonStatus.Decided,				string.Empty,		MENU_BOTTOM);

			// Friend and mail buttons are hidden entirely, even though their sounds were set
			// above.
			Hide (MENU_BOTTOM, BUTTON_NAME_FRIEND_A);
			Hide (MENU_BOTTOM, BUTTON_NAME_FRIEND_B);
			Hide (MENU_BOTTOM, BUTTON_NAME_MAIL);

			SetSprite("home_team_num_" + (f_teamIndex + 1), MENU_CENTER_2, "num", null, true);
			
			// dotの数の数
			float offsetX = 0;
			// offsetX is the x of the first dot, chosen so the row is centred on 0. For n = 4
			// (even): -(32 * 1 + 16) = -48, giving dots at -48, -16, 16 and 48. For n = 3 (odd):
			// -(32 * 1) = -32, giving dots at -32, 0 and 32.
			if(f_numTeamEnables == 1)
			{
				offsetX = 0;
			}
			else if(f_numTeamEnables % 2 == 0)
			{
				offsetX = -(DOT_SPACE * (f_numTeamEnables / 2 - 1) + 16);
			}
			else if(f_numTeamEnables % 2 == 1)
			{
				offsetX = -(DOT_SPACE * (f_numTeamEnables / 2));
			}


			// Counts the disabled teams before the current team to find the dot that represents
			// it.
			int disabledMarginingNum = 0;
			for(int i = 0 ; i < f_teamIndex ; ++i)
			{
				if(!f_teamEnables[i])
				{
					++disabledMarginingNum;
				}
			}
			for(int i = 0 ; i < 5 ; ++i)
			{
				if (i >= f_numTeamEnables)
				{
					Hide (MENU_CENTER_2, "" + (i + 1), "dot");
				}
				else
				{
					Vector3 pos = f_menuSprites[MENU_CENTER_2].GetPosition("" + (i + 1), "dot");
					f_menuSprites[MENU_CENTER_2].SetPosition(new Vector3(offsetX + DOT_SPACE * i, pos.y, pos.z), "" + (i + 1), "dot");
					// Only the current team's dot is given the "on" sprite here; the other visible
					// dots are not changed at this point.
					if (i + disabledMarginingNum == f_teamIndex)
					{
						SetSprite("home_team_dot_on", MENU_CENTER_2, "" + (i + 1), "dot", true);
					}
				}
			}

			// count is the number of enabled panels placed so far. Enabled panels are parented
			// into the grid side by side, and disabled ones are not. For example, with enabled
			// {T,F,T}, team 1 sits at 0 and team 3 at 672.
			int count = 0;
			for(int i = 0 ; i < 5 ; ++i)
			{
				// Both the menu sprite and its game object are renamed "team_N" so the five copies
				// of the same prefab can be told apart.
				GetMenuSprite(MENU_NUM + i).name = "team_" + (i + 1);
				GetGameObject(MENU_NUM + i, ScrollMenuNames[SCROLL_MENU_TEAM]).name = "team_" + (i + 1);
					
				int spriteIndex = MENU_NUM + i;
				if (f_teamEnables[i])
				{
					// "inline" is drawn one step below the centre menu and each "mask" two steps
					// below. Masks stay hidden until LoadTexture has set their textures.
					SetDepth(GetDepth(MENU_CENTER_1, null) - 1, spriteIndex, "inline");
					SetParent(GetGameObject(MENU_CENTER_1, "grid"), spriteIndex);
					Vector3 pos = GetPosition(spriteIndex);
					SetPosition(GRID_WIDTH * count, pos.y, pos.z, spriteIndex);
					for (int j = 0; j < 6; ++j)
					{
						SetDepth(GetDepth(MENU_CENTER_1, null) - 2, spriteIndex, "mask", "chara_" + (j + 1));
						Hide (spriteIndex, "mask", "chara_" + (j + 1));
						// The index marker is shown only on the leader's packed slot. With a
						// leader index of -1, no marker shows.
						if (f_leaderIndexes[i] == j)
						{
							Show (spriteIndex, "index", "chara_" + (j + 1));
						}
						else
						{
							Hide (spriteIndex, "index", "chara_" + (j + 1));
						}
					}
				}
				else
				{
					// A disabled team's panel keeps none of its character parts visible.
					Hide(spriteIndex, "inline");
					for (int j = 0; j < 6; ++j)
					{
						Hide(spriteIndex, "mask", "chara_" + (j + 1));
						Hide(spriteIndex, "base", "chara_" + (j + 1));
						Hide(spriteIndex, "index", "chara_" + (j + 1));
					}
				}
			}

			// Scrolling stays off until OnOpened. The coroutine fills in portraits one by one in
			// the background.
			DisableScroll(MENU_CENTER_1, "scroll_view");
			StartCoroutine ("LoadTexture");
			
			// Converts f_teamIndex into its position among enabled panels. For example, if
			// f_teamIndex = 2 and team 2 is disabled, the position is 1, giving x = 672.
			disabledMarginingNum = 0;
			for (int i = 0; i < f_teamIndex; ++i)
			{
				if (!f_teamEnables[i])
				{
					++disabledMarginingNum;
				}
			}
			float screenMatchPosX = Mathf.Floor(GRID_WIDTH * (f_teamIndex - disabledMarginingNum));
			f_offsetScrollPositionX = screenMatchPosX;
			// With spring off, the clip offset is moved by +x and scroll_view by -x together, so
			// the current panel is in view without animation. GetTeamIndex depends on the stored
			// f_offsetScrollPositionX matching this shift.
			DisableScrollSpring("scroll_view", MENU_CENTER_1);
			SetScrollClipRange(GetScrollClipRange(MENU_CENTER_1, "scroll_view"), MENU_CENTER_1, "scroll_view");
			SetScrollClipOffset(new Vector2(screenMatchPosX, 0.0f), MENU_CENTER_1, "scroll_view");
			SetPosition(new Vector3(screenMatchPosX * -1, 0.0f, 0.0f), MENU_CENTER_1, "scroll_view");

			f_loaded = true;
			// The EventList response has already arrived, so the menu opens here. Otherwise the
			// EventList handler opens it once loading is done.
			if (f_connected && ! f_eventSet) {
				f_eventSet = true;
				Open();				
				// The event layout of the bottom menu is used only when events exist and tutorial
				// 51 is recorded; otherwise the normal layout is used.
				if (Work.eventIDs.Length > 0 && Work.serverSaveData.ExistsTutorialID (51)) {
					Hide (MENU_BOTTOM, "normal", null);
					Show (MENU_BOTTOM, "event", null);
					UpdateEventTimeText();
				} else {
					Show (MENU_BOTTOM, "normal", null);
					Hide (MENU_BOTTOM, "event", null);
				}
				Work.home.OpenHeader ();

				// Wipe in if the previous screen ended with a wipe out, otherwise fade in.
				if (Work.wipe.GetLastPlayMode () == Wipe.PlayMode.WipeOut) {
					Work.wipe.WipeIn (20);
				} else {
					Work.wipe.FadeIn (15);
				}
			}
		}

		/**
		* @brief メニューが開いた時に呼ばれます。
		* @param groupNo グループ番号
		*/
		protected override void OnOpened(int groupNo)
		{
			f_opened = true;
			EnableScroll(MENU_CENTER_1, "scroll_view");
			// With a single enabled team there is nothing to scroll to.
			if (f_numTeamEnables == 1) {
				DisableScroll(MENU_CENTER_1, "scroll_view");
			}
			// The first playable tutorial among 1, 11, 21, 31, 41 and 61 starts, with header
			// buttons disabled. Only when none is pending does the login check start. For tutorial
			// 61, OnTutorialSaveConnectEnded starts that check later.
			if (Work.serverSaveData.IsPlayableTutorialID(1)) {
				Work.home.DisableButtonInHeader ();
				SetTutorialID(1, 1);
			} else if(Work.serverSaveData.IsPlayableTutorialID(11)) {
				Work.home.DisableButtonInHeader ();
				SetTutorialID(11, 0);
			} else if(Work.serverSaveData.IsPlayableTutorialID(21)) {
				Work.home.DisableButtonInHeader ();
				SetTutorialID(21, 0);
			} else if(Work.serverSaveData.IsPlayableTutorialID(31)) {
				Work.home.DisableButtonInHeader ();
				EnableButton(MENU_BOTTOM, BUTTON_NAME_ENTRANCE);
				// Pointer placed at the entrance button's x and 30 units above the bottom menu's
				// transform; OnTutorialPageEnded uses the same placement for tutorial 1.
				Vector3 pos;
				pos = new Vector3();
				pos.x = GetPosition(MENU_BOTTOM, BUTTON_NAME_ENTRANCE).x;
				pos.y = GetPositionTransform(MENU_BOTTOM).y + 30;
				pos.z = 0.0f;
				Work.tutorial.OpenFingerLow(pos, 1088);
			} else if(Work.serverSaveData.IsPlayableTutorialID(41)) {
				Work.home.DisableButtonInHeader ();
				// Only the town house button is enabled, and a tap indicator is shown on it.
				EnableButton(MENU_CENTER_2, BUTTON_NAME_TOWN_HOUSE);
				Vector3 pos = GetPosition(MENU_CENTER_2, BUTTON_NAME_TOWN_HOUSE);
				Work.tutorial.OpenTap(pos, 1088);
			} else if(Work.serverSaveData.IsPlayableTutorialID(61)) {
				Work.home.DisableButtonInHeader ();
				SetTutorialID(61, 0);
			} else {
				Work.home.EnableButtonInHeader();
				CheckLoginTime();
			}
		}
		
		/**
		* @brief ボタンが押された時に呼ばれます。
		* @param buttonName ボタンのタグ名
		* @param spriteIndex メニューのインデックス番号
		*/
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Stored for OnClose and OnClosed, which decide the transition and the exit code from
			// it.
			f_decidedButtonName = buttonName;
			PlayVoice(f_decidedButtonName);
			switch (f_decidedButtonName)
			{
				// Screen-changing buttons: tutorial pointers are closed for tutorials 1, 21, 31
				// and 41, input is disabled, and a wipe runs from the pressed button. Close then
				// leads through OnClose and OnClosed to Exit.
				case BUTTON_NAME_CLASSROOM:
				case BUTTON_NAME_ENTRANCE:
				case BUTTON_NAME_TOWN_HOUSE:
				case BUTTON_NAME_FRIEND_A:
				case BUTTON_NAME_FRIEND_B:
				case BUTTON_NAME_MAIL:
				case BUTTON_NAME_OTHER_MENU_A:
				case BUTTON_NAME_OTHER_MENU_B:
					if (Work.serverSaveData.IsPlayableTutorialID (1) || Work.serverSaveData.IsPlayableTutorialID (21)
						|| Work.serverSaveData.IsPlayableTutorialID (31) || Work.serverSaveData.IsPlayableTutorialID (41)) {
						Work.tutorial.CloseTap ();
						Work.tutorial.CloseFingerLow ();
					}
					DisableButton();
					Work.wipe.WipeOut(f_menuSprites[spriteIndex].GetParts("button", buttonName));
					Close();
					break;
				case BUTTON_NAME_DAILY_MISSION:
					// Control comes back in OnEventEnded when the "DailyMission" event ends.
					DisableControl();
					f_dailyMission = CreateEvent(typeof(DailyMission)) as DailyMission;
					break;
				case BUTTON_NAME_INFO:
					DisableControl();
					// Type 7 is not the startup type 8, so closing this view only re-enables
					// control.
					OpenWebView(7);
					break;
				case BUTTON_NAME_EVENT:
					DisableControl();
					// Requests the event list again. Because f_opened is now true, the response
					// either shows an OK dialog or closes toward the event stage.
					// f_decidedButtonName already holds the event button, which OnClosed maps to
					// EXIT_CODE_EVENT_STAGE.
					ConnectEventList();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Picks the text for one of the six capacity errors. It is only called from OnEventEnded
		/// for those codes. When the dialog closes, the "OKDialog" case continues the startup
		/// chain.
		/// </summary>
		private void OpenLoginBonusErrorDialog()
		{
			string textID = string.Empty;
			switch(f_loginBonusError)
			{
				case Network.ErrorCode.CoinSizeOver:		textID = "901106";		break;
				case Network.ErrorCode.CoinHaveSizeOver:	textID = "901107";		break;
				case Network.ErrorCode.GoldSizeOver:		textID = "900812";		break;
				case Network.ErrorCode.GoldHaveSizeOver:	textID = "900813";		break;
				case Network.ErrorCode.ItemSizeOver:		textID = "211120";		break;
				case Network.ErrorCode.ItemHaveSizeOver:	textID = "211110";		break;
			}
			f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
			f_okDialog.InitParam(Data.GetSystemText(textID), null, 1024, OKDialog.WindowSize.Auto);
		}
		
		/**
		 * @brief 呼び出したスレッド（処理）が終了した時に呼ばれます。
		 * @param taskName タスク名
		 */
		protected override void OnEventEnded(string taskName)
		{
			switch (taskName)
			{
				case "LoginBonus":
				UnityEngine.Debug.Log("OnEventEnded: " + f_loginBonusError);
					// The LoginBonus event has closed. If a capacity error is pending, it is
					// explained first; otherwise the header is refreshed and the startup chain
					// continues.
					if ( f_loginBonusError == Network.ErrorCode.CoinSizeOver ||
						 f_loginBonusError == Network.ErrorCode.CoinHaveSizeOver ||
						 f_loginBonusError == Network.ErrorCode.GoldSizeOver ||
						 f_loginBonusError == Network.ErrorCode.GoldHaveSizeOver ||
						 f_loginBonusError == Network.ErrorCode.ItemSizeOver ||
						 f_loginBonusError == Network.ErrorCode.ItemHaveSizeOver )
					{
						OpenLoginBonusErrorDialog();
					}
					else
					{
						// ヘッダーをサーバから取得した情報で再構築
						Work.home.GetMenuHeader().UpdateParams();
						// Next comes the daily startup web view, and after it HomeUpdate.
						CheckWebViewOfStartup();
					}
					break;
				case "DailyMission":
					EnableControl();
					break;
				case "NintamaWebView":
					// The close time is saved so the HomeUpdate response can tell whether newer
					// information exists.
					Work.deviceSaveData.lastInfoSawDate = Work.gameTime;
					Work.deviceSaveData.Save();
					Hide (MENU_BOTTOM, "new", BUTTON_NAME_INFO);
					// For the startup view, "not today" stores today as a yyyyMMdd integer, which
					// CheckWebViewOfStartup compares against. HomeUpdate follows, and its response
					// re-enables control.
					if (f_webViewType == 8)
					{
						if (f_nintamaWebView.GetNotSeeTodayChecked())
						{
							Work.deviceSaveData.notSeeStartupInfoTime = int.Parse(Date.TimeToString(Work.gameTime, "yyyyMMdd"));
							Work.deviceSaveData.Save();
						}
						ConnectHomeUpdate();
					}
					else
					{
						EnableControl();
					}
					break;
				case "YesNoDialog":
					// Back-key confirmation. Exit code 0 fades out the stream over 0.5, marks BACK
					// and closes, which leads to a fade-out and EXIT_CODE_TITLE. Codes 1 and 2
					// restore control. Other codes do nothing.
					switch (f_yesNoDialog.GetExitCode())
					{
						case 0:
							sound.stream.Stop(Work.soundChannel, 0.5f, SoundObject.FadeMode.OutStop);
							f_decidedButtonName = BUTTON_NAME_BACK;
							Close();
							break;
						case 1:
						case 2:
							EnableControl();
							break;
					}

					break;
				case "OKDialog":
					// After the capacity-error dialog, the error is cleared and the chain
					// continues as in the normal LoginBonus path. Other OK dialogs, such as the
					// restore or no-event dialog, only restore control.
					if (f_loginBonusError != Network.ErrorCode.None)
					{
						f_loginBonusError = Network.ErrorCode.None;
						// ヘッダーをサーバから取得した情報で再構築
						Work.home.GetMenuHeader().UpdateParams();
						CheckWebViewOfStartup();
					}
					else
					{
						EnableControl();
					}
					break;
				default:
					break;
			}
		}

		/**
		 * @brief サーバへの接続開始時に呼ばれる
		 * @param apiType 接続先の識別子
		 */
		protected override void OnConnectEventBegin(Network.ApiType apiType, Api.Base apiBase)
		{
			DebugPrint("OnConnectEventBegin:" + apiType);
		}

		/**
		 * @brief サーバへの接続終了時に呼ばれる
		 * @param apiType 接続先の識別子
		 */
		protected override void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase)
		{
			DebugPrint("OnConnectEventEnded:" + apiType);
			switch (apiType)
			{
				case Network.ApiType.LoginBonus:
					Api.LoginBonus loginBonusApi = (Api.LoginBonus) apiBase;
					// The bonus list and current day are kept in Work. CheckLoginTime treats a
					// null list as a reason to log in again.
					Work.loginBonusList = loginBonusApi.response.set;
					Work.loginCurrentDay = loginBonusApi.response.currentDay;

					// When a bonus was granted, both the regular and the continuous bonus are
					// applied to local save data before the LoginBonus event opens.
					if (loginBonusApi.response.loginbonus != null)
					{
						// ログインボーナス設定情報
						Api.LoginBonus.Bonus lastLoginBonus = null;
						// Pass 0 takes the regular bonus, pass 1 the continuous one. A null bonus
						// is skipped.
						for (int i = 0 ; i < 2 ; ++i)
						{
							// サーバの情報が上書きされてしまうのを防ぐため、ここでServerSaveDataを更新する
							if (i == 0)
							{
								lastLoginBonus = loginBonusApi.response.loginbonus;
							}
							else if (i == 1)
							{
								lastLoginBonus = loginBonusApi.response.continueLoginbonus;
							}
							
							if (lastLoginBonus == null)
							{
								continue;
							}
							
							int attachType = lastLoginBonus.attachType;
							int attachId = lastLoginBonus.attachId;
							int attachNum = lastLoginBonus.attachCnt;
							
							// 受け取ったアイテムをユーザーステータスに反映させる
							switch (attachType)
							{
								case ATTACH_TYPE_COIN:
									// Coins are capped at 99999999 and gold at 99999. For example,
									// gold at 99990 plus 20 becomes 99999.
									Work.serverSaveData.coin += attachNum;
									if (Work.serverSaveData.coin > 99999999)
									{
										Work.serverSaveData.coin = 99999999;
									}
									break;
								case ATTACH_TYPE_GOLD:
									Work.serverSaveData.gold += attachNum;
									if (Work.serverSaveData.gold > 99999)
									{
										Work.serverSaveData.gold = 99999;
									}
									break;
								case ATTACH_TYPE_ITEM:
									// An owned item is clipped to its maxProperty. For example,
									// max 99, owned 95 and 10 received gives attachNum 4, ending
									// at 99. A new item is added with the full count and no
									// clipping.
									ServerSaveData.ItemStatus status = Work.serverSaveData.GetItemStatus (attachId);
									if(status != null)
									{
										ItemInfo info = Data.GetItemInfo(attachId);
										if (info != null && status.numOfPossession + attachNum > info.maxProperty)
										{
											attachNum = info.maxProperty - status.numOfPossession;
										}
										status.numOfPossession += attachNum;
									}
									else
									{
										status = new ServerSaveData.ItemStatus();
										status.ID = attachId;
										status.numOfPossession = attachNum;
										Work.serverSaveData.AddItemStatus(status);
									}
									break;
								case ATTACH_TYPE_STAMINA:
									Work.serverSaveData.stamina += attachNum;
									if ( Work.serverSaveData.stamina > Work.serverSaveData.maxStamina )
									{
										// Stamina is capped at the current maxStamina.
										Work.serverSaveData.stamina = Work.serverSaveData.maxStamina;
									}
									break;
							}
						}
						OpenLoginBonus(loginBonusApi.response.loginbonus, loginBonusApi.response.continueLoginbonus);
					}
					else if (f_loginBonusError != Network.ErrorCode.None)
					{
						// No bonus in the response, but a capacity error was remembered from the
						// failed call: the no-bonus LoginBonus event opens. When it ends,
						// OnEventEnded shows the error dialog.
						OpenLoginBonus();
					}
					else
					{
						CheckWebViewOfStartup();
					}
					break;

				case Network.ApiType.HomeUpdate:
					HomeUpdate homeUpdateApi = (HomeUpdate) apiBase;
					// The info badge appears when the server's newest-info time is later than the
					// time the info view was last closed.
					if (Work.deviceSaveData.lastInfoSawDate < homeUpdateApi.response.existsNewInfoDt)
					{
						Show(MENU_BOTTOM, "new", BUTTON_NAME_INFO);
					}
					// A restored daily gacha is reported once. The flag and character ID are then
					// cleared and saved, and control returns when the OK dialog closes.
					if (Work.deviceSaveData.restoredDailyGacha)
					{
						OpenRestoreDialog();
						Work.deviceSaveData.restoredDailyGacha = false;
						Work.deviceSaveData.restoredDailyGachaCharacterID = -1;
						Work.deviceSaveData.Save();
					}
					else
					{
						if (Work.deviceSaveData.restoredDailyGachaCharacterID != -1)
						{
							Work.deviceSaveData.restoredDailyGachaCharacterID = -1;
							Work.deviceSaveData.Save();
						}
						EnableControl();
					}
					break;
				case Network.ApiType.Login:
					// The chain is: Login response, then LoginBonus request, then bonus or startup
					// view, then HomeUpdate, then EnableControl.
					ConnectLoginBonus();
					break;
				case Network.ApiType.EventList:

					Evlelia.Api.EventList eventsAPI = (Evlelia.Api.EventList)apiBase;

					// IDs are copied into Work. The first ID decides Work.eventInfo and the end
					// time that UpdateEventTimeText counts down to.
					Work.eventIDs = new CryptArray<CryptInt, int> (eventsAPI.response.eventId.Count);
					for (int i = 0; i < eventsAPI.response.eventId.Count; ++i) {
						Work.eventIDs [i] = eventsAPI.response.eventId [i];						
					}

					if (Work.eventIDs.Length > 0) {
						Work.eventInfo = Data.GetEventInfo (Work.eventIDs [0]);
						if (Work.eventInfo != null) {
							// endDay and endTime are joined with a space, parsed as a DateTime,
							// and converted to unix time through its ticks.
							Work.eventEndTime = Date.GetUnixTime (System.DateTime.Parse (Work.eventInfo.endDay + " " + Work.eventInfo.endTime).Ticks);
						}
					} else {
						Work.eventInfo = null;
					}

					// イベントであけたエリアを開ける
					for(int i = 0 ; i < eventsAPI.response.openAreaId.Count ; ++i)
					{
						if(Work.serverSaveData.GetAreaStatus(eventsAPI.response.openAreaId[i]) == null)
						{
							ServerSaveData.AreaStatus areaS = new ServerSaveData.AreaStatus();
							areaS.ID = eventsAPI.response.openAreaId[i];
							Work.serverSaveData.AddAreaStatus(areaS);

							for(int j = 0 ; j < eventsAPI.response.openStage.Count ; ++j)
							{
								if(eventsAPI.response.openStage[j].areaId == eventsAPI.response.openAreaId[i] &&
								   areaS.GetStageStatus(eventsAPI.response.openStage[j].stageId) == null)
								{
									ServerSaveData.StageStatus stageS = new ServerSaveData.StageStatus();
									stageS.ID = eventsAPI.response.openStage[j].stageId;
									areaS.stageStatusList.Add(stageS);
								}
							}
						}
					}

					f_connected = true;
					// Same opening sequence as the end of OnLoaded, for when loading finished
					// first. If loading is still running, only the data is stored and OnLoaded
					// opens the menu later.
					if (f_loaded && !f_eventSet)
					{
						f_eventSet = true;
						Open();				
						Work.home.OpenHeader ();

						if (Work.wipe.GetLastPlayMode () == Wipe.PlayMode.WipeOut) {
							Work.wipe.WipeIn (20);
						} else {
							Work.wipe.FadeIn (15);
						}
						if (eventsAPI.response.eventId.Count > 0 && Work.serverSaveData.ExistsTutorialID (51)) {
							Hide (MENU_BOTTOM, "normal", null);
							Show (MENU_BOTTOM, "event", null);
							UpdateEventTimeText();
						} else {
							Show (MENU_BOTTOM, "normal", null);
							Hide (MENU_BOTTOM, "event", null);
						}
					}
					else if (f_opened)
					{
						if (eventsAPI.response.eventId.Count == 0) {
							f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
							f_okDialog.InitParam(Data.GetSystemText("110010"), null, 1024, OKDialog.WindowSize.Auto);
						} else {
							EventInfo theEvent = Data.GetEventInfo(eventsAPI.response.eventId[0]);
							if (theEvent != null) {
								Work.decidedAreaID = theEvent.areaID;
								
								Work.wipe.WipeOut(f_menuSprites[MENU_BOTTOM].GetParts("button", BUTTON_NAME_EVENT));
								Close();
							} else {
								f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
								f_okDialog.InitParam(Data.GetSystemText("110010"), null, 1024, OKDialog.WindowSize.Auto);
							}
						}

						if (eventsAPI.response.eventId.Count > 0 && Work.serverSaveData.ExistsTutorialID (51)) {
							Hide (MENU_BOTTOM, "normal", null);
							Show (MENU_BOTTOM, "event", null);
						} else {
							Show (MENU_BOTTOM, "normal", null);
							Hide (MENU_BOTTOM, "event", null);
						}
					}

					// The header's event sprite is refreshed only when the current event has an
					// item ID above 0.
					if (Work.eventIDs.Length > 0 && Work.eventInfo!=null && Work.eventInfo.itemID > 0) {
						Work.home.GetMenuHeader().UpdateEventSprite();
					}

					break;
			}
		}

		/**
		 * @brief サーバへの接続が失敗した時に呼ばれる
		 *
		 * アプリ終了した場合は呼ばれない
		 * @param apiType 接続先の識別子
		 */
		protected override void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase)
		{
			// For a LoginBonus capacity error, the code is remembered and the request sent again,
			// so the retried response can open the no-bonus LoginBonus path. Any other LoginBonus
			// error refreshes the header and continues the chain. Other API types are not handled
			// here.
			switch (apiType) {
			case Network.ApiType.LoginBonus:
				{
					Api.LoginBonus loginBonusApi = (Api.LoginBonus) apiBase;
					switch (Network.GetErrorCode(loginBonusApi))
					{
					case Network.ErrorCode.CoinSizeOver:
					case Network.ErrorCode.CoinHaveSizeOver:
					case Network.ErrorCode.GoldSizeOver:
					case Network.ErrorCode.GoldHaveSizeOver:
					case Network.ErrorCode.ItemSizeOver:
					case Network.ErrorCode.ItemHaveSizeOver:
						// Createでエラーが出たので、headerを再構築しないと反映されない
						f_loginBonusError = Network.GetErrorCode(loginBonusApi);
						UnityEngine.Debug.Log("f_loginBonusError = " + f_loginBonusError);
						ConnectLoginBonus();
						break;
					default:
						// ヘッダーをサーバから取得した情報で再構築
						Work.home.GetMenuHeader().UpdateParams();
						CheckWebViewOfStartup();
						break;
					}
				}
				break;
			}
		}

		/**
		 * @brief チュートリアルページが終了した時に呼ばれます。
		 * @param tutorialID チュートリアルのID
		 * @param phaseNo フェーズ番号
		 */
		protected override void OnTutorialPageEnded(int tutorialID, int phaseNo)
		{
			switch (tutorialID)
			{
				case 1:
					// Phase 1 of tutorial 1 points at the entrance button, using the same
					// placement as tutorial 31 in OnOpened.
					if(phaseNo == 1)
					{
						EnableButton(MENU_BOTTOM, BUTTON_NAME_ENTRANCE);
						Vector3 pos;
						pos = new Vector3();
						pos.x = GetPosition(MENU_BOTTOM, BUTTON_NAME_ENTRANCE).x;
						pos.y = GetPositionTransform(MENU_BOTTOM).y + 30;
						pos.z = 0.0f;
						Work.tutorial.OpenFingerLow(pos, 1088);
					}
					break;
				case 11:
					// Tutorial 11 is recorded locally, and tutorial 21 starts straight away at
					// phase 0.
					Work.serverSaveData.AddTutorialID(11);
					SetTutorialID(21, 0);
					break;
				case 21:
					if(phaseNo == 0)
					{
						// Only the classroom button is enabled, with a tap indicator and a voice
						// line.
						Work.home.DisableButtonInHeader ();
						EnableButton(MENU_CENTER_2, BUTTON_NAME_CLASSROOM);
						Vector3 pos = GetPosition(MENU_CENTER_2, BUTTON_NAME_CLASSROOM);
						Work.tutorial.OpenTap(pos, 1088);
						Work.voice.tutorial.Play(Constant.VOICE_TUTORIAL_09);
					}
					break;
				case 61:
					// Tutorial 61 is saved to the server; OnTutorialSaveConnectEnded continues
					// from there.
					Work.tutorial.Save ();
					break;
				default:
					break;
			}
		}
		
		/**
		 * @brief チュートリアル保存処理が終了した時に呼ばれます。
		 * @param tutorialID チュートリアルのID
		 */
		protected override void OnTutorialSaveConnectEnded(int tutorialID)
		{
			// In this class, Work.tutorial.Save is only called for tutorial 61, so 61 is recorded
			// here. Then the header is unlocked and the login check that OnOpened skipped is run.
			Work.serverSaveData.AddTutorialID(61);
			Work.home.EnableButtonInHeader ();
			CheckLoginTime ();
			Work.deviceSaveData.titleCallRandomized = true;
			Work.deviceSaveData.Save();
		}

		/**
		 * @brief Menuを終了する時に呼ばれる。
		 * @param groupNo グループ番号
		 */
		protected override void OnClose(int groupNo)
		{
			// The team under the scroll is read before scrolling is disabled. Its leader's unique
			// ID becomes the helper, looked up with the master ID held in f_teamMemberIDs.
			int teamIndex = GetTeamIndex();
			if (f_leaderIndexes[teamIndex] != -1) {
				Work.serverSaveData.myHelperCharaID = Work.serverSaveData.GetCharaStatus (f_teamMemberIDs [teamIndex, f_leaderIndexes [teamIndex]]).uniqueID;
			}
			DisableScroll(MENU_CENTER_1, "scroll_view");
			// Stored 1-based, so the next OnLoaded starts on this team.
			Work.serverSaveData.currentTeamNo = teamIndex + 1;
			base.OnClose(groupNo);
			Task.DisableBackKey(Task.BackKeyGroup.A);
			DisableButton();
			Work.home.DisableButtonInHeader();

			// Back leaves with a 15-frame fade; every other exit uses a 20-frame wipe.
			if (f_decidedButtonName == BUTTON_NAME_BACK)
			{
				Work.wipe.FadeOut(15);
			}
			else
			{
				Work.wipe.WipeOut(20);			
			}
		}
		
		/**
		 * @brief Menuが終了した時に呼ばれる。
		 * @param groupNo グループ番号
		 */
		protected override void OnClosed(int groupNo)
		{
			Work.home.CloseHeader();
			// Stays -1 when the decided name matches no case, for example when it is null.
			int exitCode = -1;
			switch (f_decidedButtonName)
			{
				case BUTTON_NAME_CLASSROOM:
					exitCode = EXIT_CODE_CLASSROOM;
					break;
				case BUTTON_NAME_ENTRANCE:
					exitCode = EXIT_CODE_ENTRANCE;
					break;
				case BUTTON_NAME_TOWN_HOUSE:
					exitCode = EXIT_CODE_TOWN_HOUSE;
					break;
				case BUTTON_NAME_FRIEND_A:
				case BUTTON_NAME_FRIEND_B:
					exitCode = EXIT_CODE_FRIEND;
					break;
				case BUTTON_NAME_MAIL:
					exitCode = EXIT_CODE_MAIL;
					break;
				case BUTTON_NAME_OTHER_MENU_A:
				case BUTTON_NAME_OTHER_MENU_B:
					exitCode = EXIT_CODE_OTHER_MENU;
					break;
				case BUTTON_NAME_BACK:
					exitCode = EXIT_CODE_TITLE;
					break;
				case BUTTON_NAME_EVENT:
					exitCode = EXIT_CODE_EVENT_STAGE;
					break;
			}
			Exit(exitCode);
		}
		
		/**
		 * @brief バックキーが押された時に呼び出される
		 */
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			DisableControl();
			// Result is handled in the "YesNoDialog" case of OnEventEnded.
			f_yesNoDialog = (YesNoDialog)CreateEvent(typeof(YesNoDialog));
			f_yesNoDialog.InitParam(Data.GetSystemText("232000"), null, 1024, YesNoDialog.WindowSize.Auto);
		}
		
		/**
		 * @brief スクロール終了時に呼ばれます。
		 * @param scrollName スクロールの名前
		 * @param spriteIndex メニューのインデックス番号
		 */
		protected override void OnScrollFinished(string scrollName, int spriteIndex)
		{
			// Same dot and number refresh as the touch-end branch of OnUpdate, run once the scroll
			// stops.
			if (spriteIndex == MENU_CENTER_1 && f_opened)
			{
				GameObject centeredObject = f_menuSprites[MENU_CENTER_1].GetScrollCenteredObject("scroll_view", null);
				for(int i = 0 ; i < 5 ; ++i)
				{
					if(GetMenuSprite(MENU_NUM + i).gameObject == centeredObject)
					{
						int disabledMarginingNum = 0;
						for(int j = 0 ; j < i ; ++j)
						{
							if(!f_teamEnables[j])
							{
								++disabledMarginingNum;
							}
						}
						for (int j = 0; j < 5; ++j)
						{
							if (j < f_numTeamEnables)
							{
								if (j + disabledMarginingNum == i)
								{
									SetSprite("home_team_dot_on", MENU_CENTER_2, "" + (j + 1), "dot", true);
								}
								else
								{
									SetSprite("home_team_dot_off", MENU_CENTER_2, "" + (j + 1), "dot", true);
								}
							}
						}
						SetSprite("home_team_num_" + (i + 1), MENU_CENTER_2, "num", null, true);
						break;
					}
				}
			}
		}

		/**
		* @brief ログインボーナスを開く（ログインボーナス有り）
		*/
		private void OpenLoginBonus(Api.LoginBonus.Bonus loginBonus, Api.LoginBonus.Bonus continueLoginBonus)
		{
			f_loginBonus = (LoginBonus)CreateEvent(typeof(LoginBonus));
			// Mode 0 carries the granted bonuses. Mode 1 in the overload below carries none and is
			// used after a capacity error.
			f_loginBonus.InitParam(0, loginBonus, continueLoginBonus);
		}

		/**
		* @brief ログインボーナスを開く（ログインボーナス無し）
		*/
		private void OpenLoginBonus()
		{
			f_loginBonus = (LoginBonus)CreateEvent(typeof(LoginBonus));
			f_loginBonus.InitParam(1, null, null);
		}
		
		/**
		* @brief WebViewを起動する
		*/
		private void OpenWebView(int webViewType)
		{
			// The type is kept for OnEventEnded. Input, header and scroll stay disabled until the
			// view ends.
			f_webViewType = webViewType;
			DisableButton();
			Work.home.DisableButtonInHeader();
			DisableScroll(MENU_CENTER_1, "scroll_view");
			f_nintamaWebView = (NintamaWebView)CreateEvent(typeof(NintamaWebView));
			f_nintamaWebView.InitParam(f_webViewType, 1024);
		}
		
		/**
		* @brief ガチャキャラの復元ダイアログを開く
		*/
		private void OpenRestoreDialog()
		{
			DisableButton();
			Work.home.DisableButtonInHeader();
			DisableScroll(MENU_CENTER_1, "scroll_view");
			f_okDialog = (OKDialog)CreateEvent(typeof(OKDialog));
			string replaceText = string.Empty;
			// The character is named only when both its master info and its owned status are
			// found. The text is "NNNN name", with collectionNo padded to four digits, so 12
			// becomes "0012". Otherwise a generic message is used.
			if (Work.deviceSaveData.restoredDailyGachaCharacterID != -1)
			{
				CharacterInfo restoredDailyGachaCharacter = Data.GetCharacterInfo(Work.deviceSaveData.restoredDailyGachaCharacterID);
				if (restoredDailyGachaCharacter != null)
				{
					ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(Work.deviceSaveData.restoredDailyGachaCharacterID);
					if (charaStatus != null)
					{
						string tempString = string.Format("{0:D4}",restoredDailyGachaCharacter.collectionNo);
						replaceText = (tempString + " " + restoredDailyGachaCharacter.name);
					}
				}
			}
			if (string.IsNullOrEmpty(replaceText))
			{
				f_okDialog.InitParam(Data.GetSystemText(Network.TEXT_ID_ERROR_902304), null, 1024, OKDialog.WindowSize.Auto);
			}
			else
			{
				string replacedText = Data.GetSystemText(Network.TEXT_ID_ERROR_902308);
				replacedText = Data.ReplaceString(replacedText, "name", replaceText);
				f_okDialog.InitParam(replacedText, null, 1024, OKDialog.WindowSize.Auto);
			}
		}

		private void CheckWebViewOfStartup()
		{	//単純文字列比較ではOverflowが発生する可能があるので、一旦intにする
			// Dates are compared as yyyyMMdd integers, so a later day is always a larger number.
			// Work.lastStartupInfoViewTime is updated even when the view is not shown. This limits
			// the check to once per day, and days up to the stored "not today" date are skipped.
			int nowDate = int.Parse(Date.TimeToString(Work.gameTime, "yyyyMMdd"));
			if (nowDate > Work.lastStartupInfoViewTime)
			{
				Work.lastStartupInfoViewTime = nowDate;
				if (nowDate > Work.deviceSaveData.notSeeStartupInfoTime)
				{
					DisableControl();
					OpenWebView(8);
					return;
				}
			}
			ConnectHomeUpdate();
		}

		private void CheckLoginTime()
		{
			int resetTime = Work.loginBonusResetTime;
			System.DateTime tempDateTime = Date.UnixTimeToDateTime(Work.serverSaveData.lastLoginbonusDate);
			System.DateTime nowDateTime = Date.UnixTimeToDateTime(Work.gameTime);
			bool needLogin = false;
			// On the same calendar day, a new login is needed only if the reset time falls after
			// the last bonus time and at or before now. Times are HHmmss integers. For example,
			// with reset 40000, a last bonus at 31000 and now 40500, a login is needed. Any other
			// day always needs one.
			if (tempDateTime.Year == nowDateTime.Year && tempDateTime.Month == nowDateTime.Month && tempDateTime.Day == nowDateTime.Day)
			{
				int lastLoginTime = tempDateTime.Hour * 10000 + tempDateTime.Minute * 100 + tempDateTime.Second;
				if (resetTime > lastLoginTime)
				{
					int currentTime = nowDateTime.Hour * 10000 + nowDateTime.Minute * 100 + nowDateTime.Second;
					if (resetTime <= currentTime)
					{
						needLogin = true;
					}
				}
			}
			else
			{
				needLogin = true;
			}
			// A missing bonus list forces a login even when the times say none is due.
			if (Work.loginBonusList == null || needLogin)
			{
				ConnectLogin();
			}
			else
			{
				CheckWebViewOfStartup();
			}
		}

		/**
		* @brief ログインを通知
		*/
		private void ConnectLogin()
		{
			Login login = new Login();
			ConnectEvent(login);
		}
		

		/**
		* @brief ログインボーナスの通知
		*/
		private void ConnectLoginBonus()
		{
			// The bonus date is stamped before the request, so CheckLoginTime treats today's reset
			// as handled. The capacity-error retry stamps it again.
			Work.serverSaveData.lastLoginbonusDate = Work.gameTime;
			Api.LoginBonus loginBonus = new Api.LoginBonus();
			ConnectEvent(loginBonus);
		}

		/**
		* @brief ホーム情報取得
		*/
		private void ConnectHomeUpdate()
		{
			HomeUpdate homeUpdate = new HomeUpdate();
			ConnectEvent(homeUpdate);
		}

		/**
		 * @brief イベント取得
		 */
		private void ConnectEventList()
		{
			EventList eventList = new EventList ();
			ConnectEvent (eventList);
		}

		private void SetTeamInfoInArray()
		{
			for(int i = 0 ; i < 5 ; ++ i)
			{
				// Teams are numbered 1 to 5. A missing team is added to the save with six zero IDs
				// and starts with no members or leader here.
				ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(i + 1);
				if(teamStatus == null) 
				{
					f_leaderIndexes[i] = -1;
					ServerSaveData.TeamStatus newTeamStatus = new ServerSaveData.TeamStatus();
					newTeamStatus.teamNo = i + 1;
					for(int j = 0 ; j < 6 ; ++j)
					{
						f_teamMemberIDs[i, j] = -1;
						newTeamStatus.characterIDs[j] = 0;
					}
					Work.serverSaveData.AddTeamStatus(newTeamStatus);
				}
				else
				{
					f_leaderIndexes[i] = -1;
					int characterIndex = 0;
					for(int j = 0 ; j < 6 ; ++j)
					{
						f_teamMemberIDs[i, j] = -1;
						// Both -1 and 0 mean an empty slot. Members with known info are packed to
						// the front by characterIndex. The leader index records the packed
						// position reached when the leader's ID is met.
						if(teamStatus.characterIDs[j] != -1)
						{
							if(teamStatus.characterIDs[j] != 0)
							{
								if (teamStatus.characterIDs[j] == teamStatus.leader)
								{
									f_leaderIndexes[i] = characterIndex;
								}
								CharacterInfo characterInfo = Data.GetCharacterInfo(Work.serverSaveData.GetCharaMasterID(teamStatus.characterIDs[j]));
								if(characterInfo != null)
								{
									f_teamMemberIDs[i, characterIndex++] = Work.serverSaveData.GetCharaMasterID(teamStatus.characterIDs[j]);
								}
							}
						}
					}
				}
					
			}

			// A team is enabled when any of its packed slots holds an ID.
			for (int i = 0; i < 5; ++i)
			{
				bool addThis = false;
				for(int j = 0 ; j < 6 ; ++j)
				{
					if (f_teamMemberIDs[i,j] != -1)
					{
						addThis = true;
					}
				}
				if (addThis)
				{
					f_numTeamEnables ++;
					f_teamEnables[i] = true;
				}
				else
				{
					f_teamEnables[i] = false;
				}
			}

			// During tutorial 21, the first team's third slot is cleared after the enabled count
			// has been taken, so only LoadTexture skips that portrait.
			if (Work.serverSaveData.IsPlayableTutorialID(21))
			{
				f_teamMemberIDs[0, 2] = -1;
			}
		}
		
		private int GetTeamIndex()
		{
			// screenMatch is 0 right after OnLoaded, because scroll_view x equals
			// -f_offsetScrollPositionX. Scrolling toward later teams makes it negative.
			int screenMatch = (int)GetPosition(MENU_CENTER_1, "scroll_view").x;
			screenMatch += (int)f_offsetScrollPositionX;
			// isMinus is true when screenMatch is 0 or positive, which walks backward through the
			// teams; negative values walk forward.
			bool isMinus = screenMatch >= 0 ? true : false;
			screenMatch = Mathf.Abs(screenMatch);

			// Rounds the distance to whole panels, rounding up past half a panel, then wraps by
			// the number of enabled teams. For example, -700 gives 700 / 672 = 1 with remainder
			// 28, so margin is 1.
			int margin = screenMatch / (int)GRID_WIDTH;
			margin = screenMatch % GRID_WIDTH > GRID_WIDTH / 2 ? margin + 1 : margin;
			margin %= f_numTeamEnables;
			
			int result = 0;
			
			// Steps from f_teamIndex in the chosen direction, counting only enabled teams until
			// margin is reached, and wraps negatives by adding 5. For example, from 2 with team 4
			// disabled and margin 1 forward: index 3 is skipped and the result is 4.
			if(margin != 0)
			{
				int offset = isMinus == true ? -1 : 1;
				int loopCount = 0;
				while(loopCount < margin)
				{
					if(f_teamIndex + offset < 0)
					{
						offset += 5;
					}
					result = (f_teamIndex + offset)%5;
					if(f_teamEnables[result])
					{
						++loopCount;
					}
					
					offset = isMinus == true ? offset - 1 : offset + 1;
				}
			}
			else
			{
				result = f_teamIndex;
			}
			return result;
		}

		/**
		* @brief Textureを読み込む階層
		*/
		IEnumerator LoadTexture()
		{
			// Teams are visited starting at the current team and wrapping around, so its portraits
			// appear first. For example, currentTeamNo 4 gives the order 3, 4, 0, 1, 2.
			int index = Work.serverSaveData.currentTeamNo - 1;
			for (int i = 0; i < 5; ++i) {
				int innerIndex = (index + i) % 5;
				if (f_teamEnables [innerIndex]) {
					for (int j = 0; j < 6; ++j) {
						if (f_teamMemberIDs [innerIndex, j] != -1) {
							CharacterInfo info = Data.GetCharacterInfo (f_teamMemberIDs [innerIndex, j]);
							if (info != null) {
								string name = "Textures/" + info.homeMenuFilePath;
								resourceLoader.LoadRsTexture (name, this);
								string baseName = string.Empty;
								string attributeName = string.Empty;
								// Each attribute picks a matching base and attribute texture pair;
								// Janken uses the stone textures.
								switch (info.attribute) {
								case Define.Attribute.Janken:
									baseName = "Textures/ui/home_bg_stone";
									attributeName = "Textures/ui/home_attribute_stone";
									break;
								case Define.Attribute.Scissors:
									baseName = "Textures/ui/home_bg_scissors";
									attributeName = "Textures/ui/home_attribute_scissors";
									break;
								case Define.Attribute.Paper:
									baseName = "Textures/ui/home_bg_paper";
									attributeName = "Textures/ui/home_attribute_paper";
									break;
								case Define.Attribute.All:
									baseName = "Textures/ui/home_bg_all";
									attributeName = "Textures/ui/home_attribute_all";
									break;
								}

								// Shared base and attribute textures are requested only if they
								// are not already present.
								if (!resource.ExistsRsTexture (baseName)) {
									resourceLoader.LoadRsTexture (baseName, this);
								}
								if (!resource.ExistsRsTexture (attributeName)) {
									resourceLoader.LoadRsTexture (attributeName, this);
								}
								// Waits one frame at a time until the portrait and both shared
								// textures exist, then shows the character's mask.
								while (!resource.ExistsRsTexture(name) || !resource.ExistsRsTexture (baseName) || !resource.ExistsRsTexture (attributeName))
								{
									yield return null;
								}
								SetTexture (name, MENU_NUM + innerIndex, "textures_chara", "chara_" + (j + 1));
								SetTexture (baseName, MENU_NUM + innerIndex, "base", "chara_" + (j + 1));
								SetTexture (attributeName, MENU_NUM + innerIndex, "attribute", "chara_" + (j + 1));
								Show (MENU_NUM + innerIndex, "mask", "chara_" + (j + 1));
							}
						}
					}
				}
			}
			yield break;
		}
		
		private void PlayVoice(string buttonName)
		{
			// Voice is played only for the listed buttons. Daily missions also play a voice. Event
			// and back play none.
			switch(buttonName)
			{
				case BUTTON_NAME_TOWN_HOUSE:
					Work.voice.menu.Play(Voice.Menu.TapHermitage);
					break;
				case BUTTON_NAME_CLASSROOM:
					Work.voice.menu.Play(Voice.Menu.TapClassroom);
					break;
				case BUTTON_NAME_DAILY_MISSION:
					Work.voice.menu.Play(Voice.Menu.TapHomework);
					break;
				case BUTTON_NAME_ENTRANCE:
					Work.voice.menu.Play(Voice.Menu.TapGate);
					break;
				case BUTTON_NAME_INFO:
					Work.voice.menu.Play(Voice.Menu.TapNews);
					break;
				case BUTTON_NAME_MAIL:
					Work.voice.menu.Play(Voice.Menu.TapMail);
					break;
				case BUTTON_NAME_FRIEND_A:
				case BUTTON_NAME_FRIEND_B:
					Work.voice.menu.Play(Voice.Menu.TapFriend);
					break;
				case BUTTON_NAME_OTHER_MENU_A:
				case BUTTON_NAME_OTHER_MENU_B:
					Work.voice.menu.Play(Voice.Menu.TapMenu);
					break;
				default:
					break;
			}
		}

		/**
		* @brief ボタンなどを使用できるようにする
		*/
		private void EnableControl()
		{
			// The back key comes back only after tutorial 61 is recorded. Scrolling comes back
			// only when more than one team is enabled, matching OnOpened.
			if (Work.serverSaveData.ExistsTutorialID (61))
			{
				Task.EnableBackKey(Task.BackKeyGroup.A);
			}
			EnableButton();
			Work.home.EnableButtonInHeader();
			if (f_numTeamEnables != 1)
			{
				EnableScroll(MENU_CENTER_1, "scroll_view");
			}
		}
		
		/**
		* @brief ボタンなどを使用できないようにする
		*/
		private void DisableControl()
		{
			Task.DisableBackKey (Task.BackKeyGroup.A);
			DisableButton();
			Work.home.DisableButtonInHeader();
			DisableScroll(MENU_CENTER_1, "scroll_view");
		}
		
		/**
		* @brief ダイアログが開いていたらコントロールを殺す
		*/
		private void CheckHeaderDialogOpened()
		{
			// Reacts only on changes, so a header dialog disables control once when it opens and
			// enables it once when it closes.
			if(Work.home.GetMenuHeader().IsDialogOpened())
			{
				if(f_controlEnabled)
				{
					f_controlEnabled = false;
					DisableControl();
				}
			}
			else
			{
				if(!f_controlEnabled)
				{
					f_controlEnabled = true;
					EnableControl();
				}
			}
		}

		private void UpdateEventTimeText()
		{
			// remainTime is in seconds. Days are shown while at least one day is left, then hours,
			// then minutes. For example, 5400 gives hours = 1 (minutes 30 are not shown), and 1800
			// gives minutes = 30. Zero or less shows the ended text.
			long remainTime = Work.eventEndTime - Work.gameTime;
			long remainMinutes = (remainTime % 3600) / 60; // 60秒
			long remainHour = (remainTime / 60) / 60; // 1時間
			long remainDay = ((remainTime / 60) / 60) / 24; // 1日

			string text = string.Empty;
			if (remainTime <= 0) {
				text = Data.GetSystemText ("110003");
			} else if (remainDay > 0) {
				text = Data.ReplaceString (Data.GetSystemText ("110000"), 0, "" + remainDay);
			} else if (remainHour > 0) {
				text = Data.ReplaceString (Data.GetSystemText ("110001"), 0, "" + remainHour);
			} else {
				text = Data.ReplaceString (Data.GetSystemText ("110002"), 0, "" + remainMinutes);
			}
			SetText (text, MENU_BOTTOM, "text_count");
		}

		/// <summary>
		/// Shows or hides the event button on the bottom menu, independently of the normal and
		/// event layouts switched elsewhere.
		/// </summary>
		public void ShowEventSprite() {
			Show (MENU_BOTTOM, BUTTON_NAME_EVENT, null);
		}

		public void HideEventSprite() {
			Hide (MENU_BOTTOM, BUTTON_NAME_EVENT, null);
		}
	}
}
