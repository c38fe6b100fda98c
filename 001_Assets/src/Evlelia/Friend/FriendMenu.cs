/*
 * Runs the friends screen, with three tabs (friend list, join requests and incoming requests), a
 * search flow and a back button. The first open and each tab change call the FriendDetail API. Its
 * reply refreshes the update marks and the friend count, then creates a FriendList child event of
 * the type in f_nextListType. Search is a chain of child events and API calls: FriendSearchDialog
 * supplies a code, FriendSearch looks it up, FriendRequestDialog confirms, FriendRequest sends it
 * and OKDialog reports the result. Buttons and back key group A go off when a step starts and come
 * back on when the chain ends or fails.
 */
using UnityEngine;

namespace Evlelia
{
	public class FriendMenu : MenuEx
	{
		/// <summary>
		/// Exit code used when the menu closes through the back button, the back key or a failed
		/// FriendDetail call; any other close exits with -1.
		/// </summary>
		public const int EXIT_CODE_HOME = 0;

		/// <summary>
		/// Indexes of the four MenuNames prefabs, used as sprite indexes.
		/// </summary>
		private const int MENU_HEADER = 0;
		private const int MENU_BG = 1;
		private const int MENU_SEARCH = 2;
		private const int MENU_BACK = 3;

		private const string BUTTON_NAME_BACK = "MenuPrefabs/common/button_back";
		private const string BUTTON_NAME_SEARCH = "MenuPrefabs/friends/button_friends_search";
		private const string BUTTON_NAME_TAB_LIST = "button_tab_list";
		private const string BUTTON_NAME_TAB_JOIN = "button_tab_join";
		private const string BUTTON_NAME_TAB_REQUEST = "button_tab_request";

		/// <summary>
		/// Code from the last successful FriendSearch; FriendRequest sends it once the player
		/// confirms in FriendRequestDialog.
		/// </summary>
		private int f_searchFriendCode = -1;
		/// <summary>
		/// OnClosed maps this name to the exit code, so every close path sets it before Close.
		/// </summary>
		private string f_decidedButtonName;
		private int f_numFriends;
		
		/// <summary>
		/// List type that the next FriendDetail reply opens; it is set before each FriendDetail
		/// call.
		/// </summary>
		private FriendList.ListType f_nextListType = FriendList.ListType.None;
		
		private FriendList f_friendList; 
		private FriendSearchDialog f_friendSearchDialog;
		private FriendRequestDialog f_friendRequestDialog;
		private OKDialog f_okDialog;
		

		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/friends/ui_friends_top",
			"MenuPrefabs/friends/ui_friends_center",
			BUTTON_NAME_SEARCH,
			BUTTON_NAME_BACK
		};

		protected override void OnReady()
		{
			SetName("FriendMenu");

			Load(0);
		}

		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);
		}

		protected override void OnLoaded(int groupNo)
		{
			SetData(MenuNames, 0, true, true, true);

			SetCorrectionMode(CorrectionMode.Top, 0);

			// The header sprite gets depth 256, and the tabs and friend count get 257 so they sit
			// above it.
			SetDepth(256, 0);
			SetDepth(257, 0, BUTTON_NAME_TAB_LIST);
			SetDepth(257, 0, BUTTON_NAME_TAB_JOIN);
			SetDepth(257, 0, BUTTON_NAME_TAB_REQUEST);
			SetDepth(257, 0, "friends_count");

			// 隅っこなので最背面
			SetDepth(64, MENU_BG);

			SetButtonSound(BUTTON_NAME_BACK, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BACK);

			Hide(MENU_BG, "scroll_view");
			Hide(MENU_BG, "collision");
			Hide(MENU_BG, "text_comment");

			// The list tab is marked selected to match the first FriendDetail call, which OnOpened
			// makes for the friend list.
			ChangeTab(BUTTON_NAME_TAB_LIST);

			Open();

			// The marks and the count stay hidden until the first FriendDetail reply supplies
			// them.
			HideUpdateMarkOfFriend();
			HideUpdateMarkOfFriendJoin();
			HideFriendCount();

			// Puts the back and search buttons in the footer.
			Work.home.OpenFooter(new []{GetMenuSprite(MENU_BACK)});
			Work.home.OpenFooter(new []{GetMenuSprite(MENU_SEARCH)});

			Work.wipe.WipeIn(20);
		}

		protected override void OnOpened(int groupNo)
		{
            // The first list opened is always the friend list.
            f_nextListType = FriendList.ListType.Friend;

			Evlelia.Api.FriendDetail api = new Evlelia.Api.FriendDetail();
			ConnectEvent(api);
		}

		/// <summary>
		/// メニュー（のスプライト）が押された
		/// </summary>
		/// <param name="buttonName">Button name.</param>
		/// <param name="spriteIndex">Sprite index.</param>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Kept for OnClosed, which uses it to pick the exit code.
			f_decidedButtonName = buttonName;
			switch (buttonName)
			{
			// Each tab case does nothing when its list type is already showing. Otherwise it
			// highlights the tab, stops and exits the current list, and calls FriendDetail again
			// so the marks, the count and the new list come from fresh data.
			case BUTTON_NAME_TAB_LIST:
				// 友達一覧
				if (f_friendList.GetListType() != FriendList.ListType.Friend)
				{
					ChangeTab(buttonName);
					if (f_friendList != null)
					{
						// The CreateFriendList coroutine is stopped by name before Exit so it does
						// not keep running on the old list.
						f_friendList.StopCoroutine("CreateFriendList");
						f_friendList.Exit();
					}
					// 自分の友達一覧は毎回新規取得
					f_nextListType = FriendList.ListType.Friend;
					Evlelia.Api.FriendDetail api = new Evlelia.Api.FriendDetail();
					ConnectEvent(api);
				}

				break;

			case BUTTON_NAME_TAB_JOIN:
				// 友達参加申請一覧（自分が招待している）
				if (f_friendList.GetListType() != FriendList.ListType.FriendJoin)
				{
					ChangeTab(buttonName);
					if (f_friendList != null)
					{
						f_friendList.StopCoroutine("CreateFriendList");
						f_friendList.Exit();
					}
					// 参加申請一覧は毎回新規取得
					f_nextListType = FriendList.ListType.FriendJoin;
					Evlelia.Api.FriendDetail api = new Evlelia.Api.FriendDetail();
					ConnectEvent(api);
				}

				break;

			case BUTTON_NAME_TAB_REQUEST:
				// 友達申請一覧（自分が招待されている）
				if (f_friendList.GetListType() != FriendList.ListType.FriendRequest)
				{
					ChangeTab(buttonName);
					if (f_friendList != null)
					{
						f_friendList.StopCoroutine("CreateFriendList");
						f_friendList.Exit();
					}
					// 他の人からの招待申請一覧は毎回新規取得
					f_nextListType = FriendList.ListType.FriendRequest;
					Evlelia.Api.FriendDetail api = new Evlelia.Api.FriendDetail();
					ConnectEvent(api);
				}

				break;

			// The menu, the list and the back key stay disabled while the search chain runs; they
			// come back when it ends in OnEventEnded or OnConnectEventEnded.
			case BUTTON_NAME_SEARCH:
				Task.DisableBackKey(Task.BackKeyGroup.A);
				// メニューが閉じるまでボタン無効
				DisableButton();
				f_friendList.DisableButton();
				f_friendSearchDialog = CreateEvent(typeof(FriendSearchDialog)) as FriendSearchDialog;
				break;

			// Buttons are locked before Close so nothing else can be pressed during the wipe,
			// which starts from the pressed button's part.
			case BUTTON_NAME_BACK:
				Task.DisableBackKey(Task.BackKeyGroup.A);
				// メニューが閉じるまでボタン無効
				DisableButton();
				f_friendList.DisableButton();
				Close();

				Work.wipe.WipeOut(f_menuSprites[spriteIndex].GetParts("button", f_decidedButtonName));
				break;
			}
		}

		/// <summary>
		/// Called when a child event ends: the task name picks which dialog or list finished, and
		/// its exit code picks the next step.
		/// </summary>
		protected override void OnEventEnded(string taskName)
		{
			switch (taskName)
			{
			case "FriendList":
				// どっち選んだか確認
				switch (f_friendList.GetExitCode())
				{
				// When the list leaves with back, only the menu's buttons are turned on again.
				case FriendList.EXIT_CODE_BACK:
					// ボタン有効
					EnableButton();
					break;

				// The MOVE codes replace the list with a new FriendList of the given type, without
				// a new FriendDetail call.
				case FriendList.EXIT_CODE_MOVE:
					// リストを切り替える
					// 友達一覧
					f_friendList = CreateEvent(typeof(FriendList)) as FriendList;
					f_friendList.InitParam(FriendList.ListType.Friend);
					break;

				case FriendList.EXIT_CODE_MOVE_FRIEND_REQUEST:
					// リストを切り替える
					// 友達申請一覧
					f_friendList = CreateEvent(typeof(FriendList)) as FriendList;
					f_friendList.InitParam(FriendList.ListType.FriendRequest);
					break;

				case FriendList.EXIT_CODE_MOVE_FRIEND_JOIN:
					// リストを切り替える
					// 参加申請一覧
					f_friendList = CreateEvent(typeof(FriendList)) as FriendList;
					f_friendList.InitParam(FriendList.ListType.FriendJoin);
					break;
				}

				break;

			case "FriendSearchDialog":
				// 検索するかどうか
				switch (f_friendSearchDialog.GetExitCode())
				{
				case FriendSearchDialog.EXIT_CODE_FRIEND_MENU:
					f_friendList.EnableButton();
					// メニュー有効
					EnableButton();
					Task.EnableBackKey(Task.BackKeyGroup.A);
					break;

				case FriendSearchDialog.EXIT_CODE_FRIEND_REQUEST:
					// 送られて来たIDコードで検索
					Evlelia.Api.FriendSearch api = new Evlelia.Api.FriendSearch();
					api.request.friendCode = f_friendSearchDialog.GetFriendCode();
					ConnectEvent(api);
					break;
				}
				break;


			case "FriendRequestDialog":
				// ユーザー検索ダイアログを開くかどうか
				switch (f_friendRequestDialog.GetExitCode())
				{
					// Confirming sends a request for the code saved from the search reply.
					// Declining reopens the search dialog instead of the menu, so the buttons stay
					// disabled.
					case FriendRequestDialog.EXIT_CODE_FRIEND_REQUEST:
						Evlelia.Api.FriendRequest api = new Evlelia.Api.FriendRequest();
						api.request.friendCode = f_searchFriendCode;
						ConnectEvent(api);
						break;

					case FriendRequestDialog.EXIT_CODE_FRIEND_SEARCH:
						f_friendSearchDialog = CreateEvent(typeof(FriendSearchDialog)) as FriendSearchDialog;
						break;
				}
				break;

			// End of the chain: the list, the menu buttons and the back key are all turned on
			// again.
			case "OKDialog":
				f_friendList.EnableButton();
				EnableButton();
				Task.EnableBackKey(Task.BackKeyGroup.A);
				break;
			}
		}

		/// <summary>
		/// メニューが閉じた
		/// </summary>
		/// <param name="groupNo">Group no.</param>
		protected override void OnClosed(int groupNo)
		{
			// Closes the footer opened in OnLoaded before Exit.
			Work.home.CloseFooter();

			int exitCode = -1;
			switch (f_decidedButtonName)
			{
			case BUTTON_NAME_BACK:
				exitCode = EXIT_CODE_HOME;
				break;
			}

			// Stops the list's CreateFriendList coroutine so it does not run after this menu
			// exits.
			if (f_friendList != null)
			{
				f_friendList.StopCoroutine("CreateFriendList");
			}

			Exit(exitCode);
		}

		/// <summary>
		/// 接続完了
		/// </summary>
		/// <param name="apiType">Api type.</param>
		/// <param name="apiBase">Api base.</param>
		protected override void OnConnectEventEnded(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			switch (apiType)
			{
			case Network.ApiType.FriendSearch:
				{
					// いるかどうかで処理分ける
					Evlelia.Api.FriendSearch api = (Evlelia.Api.FriendSearch)apiBase;
					// A null friends entry means no user matched, so the chain ends here and
					// everything is re-enabled.
					if (api.response.friends != null)
					{
						// 保持しておく
						f_searchFriendCode = api.response.friends.code;
						f_friendRequestDialog = CreateEvent(typeof(FriendRequestDialog)) as FriendRequestDialog;
						f_friendRequestDialog.InitParam(api.response.friends.name, api.response.friends.playerExp, api.response.friends.mstCharaId, api.response.friends.lastLoginDt);
					}
					else
					{
						// ボタン有効
						f_friendList.EnableButton();
						EnableButton();
						Task.EnableBackKey(Task.BackKeyGroup.A);
					}
				}
				break;

			case Network.ApiType.FriendRequest:
				// 友達申請したので結果を表示
				f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
				// The OKDialog's end, handled in OnEventEnded, re-enables the screen.
				f_okDialog.InitParam(Data.GetSystemText("210040"), "icon_index_friends_add", 1024, OKDialog.WindowSize.Auto);
				break;

			case Network.ApiType.FriendDetail:
				{
					// レスポンスを使って編集したりとか
					Evlelia.Api.FriendDetail api = (Evlelia.Api.FriendDetail)apiBase;

					// 更新通知
					if (api.response.listUnlookCnt > 0)
					{
						ShowUpdateMarkOfFriend();
					}
					else
					{
						HideUpdateMarkOfFriend();
					}

					if (api.response.requestListUnlookCnt > 0)
					{
						ShowUpdateMarkOfFriendJoin();
					}
					else
					{
						HideUpdateMarkOfFriendJoin();
					}

					// 友達の数
					SetFriendCount(api.response.frinedCnt);
					ShowFriendCount();

					// 友達一覧を開く
					f_friendList = CreateEvent(typeof(FriendList)) as FriendList;
					f_friendList.InitParam(f_nextListType);
					// ボタン有効
					EnableButton();
					Task.EnableBackKey(Task.BackKeyGroup.A);
				}
				break;

			default:
				break;
			}
		}

		/// <summary>
		/// 通信が失敗した場合
		/// </summary>
		protected override void OnConnectEventErrored(Network.ApiType apiType, Evlelia.Api.Base apiBase)
		{
			switch (apiType)
			{
			// If the list data cannot be fetched, the menu closes as if back were pressed, so
			// OnClosed returns EXIT_CODE_HOME.
			case Network.ApiType.FriendDetail:
				// 一覧が取れなかったら閉じる
				f_decidedButtonName = BUTTON_NAME_BACK;
				DisableButton();
				Close();

				Work.wipe.WipeOut(20);
				break;

			default:
				// ボタン有効
				f_friendList.EnableButton();
				EnableButton();
				Task.EnableBackKey(Task.BackKeyGroup.A);
				break;
			}
		}

		protected override void OnBackKey()
		{
			// 他にダイアログが出ていたらコールバックされないです
			sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1f, 1f, 0f);

			Task.DisableBackKey(Task.BackKeyGroup.A);
			// Same string as BUTTON_NAME_BACK, so OnClosed returns EXIT_CODE_HOME.
			f_decidedButtonName = "MenuPrefabs/common/button_back";
			DisableButton();
			Close();

			Work.wipe.WipeOut(20);
		}

		/// <summary>
		/// フレンドＬＩＳＴタブの更新通知を表示.
		/// </summary>
		public void ShowUpdateMarkOfFriend()
		{
			Show(0, "icon_update", BUTTON_NAME_TAB_LIST);
		}

		/// <summary>
		/// フレンドＬＩＳＴタブの更新通知を非表示.
		/// </summary>
		public void HideUpdateMarkOfFriend()
		{
			Hide(0, "icon_update", BUTTON_NAME_TAB_LIST);
		}

		/// <summary>
		/// フレンド参加申請一覧タブの更新通知を表示.
		/// </summary>
		public void ShowUpdateMarkOfFriendJoin()
		{
			Show(0, "icon_update", BUTTON_NAME_TAB_JOIN);
		}

		/// <summary>
		/// フレンド参加申請一覧タブの更新通知を非表示.
		/// </summary>
		public void HideUpdateMarkOfFriendJoin()
		{
			Hide(0, "icon_update", BUTTON_NAME_TAB_JOIN);
		}

		/// <summary>
		/// フレンドの数を表示.
		/// </summary>
		/// <param name="numFriends">Friends count.</param>
		public void SetFriendCount(int numFriends)
		{
			// Example: with 12 friends and Work.numOfFriends at 50, the "nowFriends" placeholder
			// in the system text becomes 12 and "maxFriends" becomes 50. The number is also kept
			// for GetFriendCount.
			f_numFriends = numFriends;
			string text = Data.GetSystemText("210110");
			text = Data.ReplaceString(text, "nowFriends", numFriends.ToString());
			text = Data.ReplaceString(text, "maxFriends", Work.numOfFriends.ToString());

			SetText(text, 0, "text_friends_count");
		}

		/// <summary>
		/// ユーザーの現在の友達の数を返します.
		/// </summary>
		/// <returns>The friend count.</returns>
		public int GetFriendCount()
		{
			return f_numFriends;
		}

		/// <summary>
		/// フレンドカウント表示.
		/// </summary>
		public void ShowFriendCount()
		{
			Show(0, "friends_count");
		}

		/// <summary>
		/// 非表示にします.
		/// </summary>
		public void HideFriendCount()
		{
			Hide(0, "friends_count");
		}

		/// <summary>
		/// 選択中のタブを示す.
		/// </summary>
		/// <param name="buttonName">Button name.</param>
		private void ChangeTab(string buttonName)
		{
			// All three tabs are first reset to their normal sprite, then only the named tab gets
			// its "_on" sprite; an unknown name leaves every tab unselected.
			SetSprite("btn_friend_tab_list", 0, "1", BUTTON_NAME_TAB_LIST, true);
			SetSprite("btn_friend_tab_join", 0, "1", BUTTON_NAME_TAB_JOIN, true);
			SetSprite("btn_friend_tab_request", 0, "1", BUTTON_NAME_TAB_REQUEST, true);

			switch (buttonName)
			{
			case BUTTON_NAME_TAB_LIST:
				SetSprite("btn_friend_tab_list_on", 0, "1", BUTTON_NAME_TAB_LIST, true);
				break;

			case BUTTON_NAME_TAB_JOIN:
				SetSprite("btn_friend_tab_join_on", 0, "1", BUTTON_NAME_TAB_JOIN, true);
				break;

			case BUTTON_NAME_TAB_REQUEST:
				SetSprite("btn_friend_tab_request_on", 0, "1", BUTTON_NAME_TAB_REQUEST, true);
				break;
			}
		}
	}
}
