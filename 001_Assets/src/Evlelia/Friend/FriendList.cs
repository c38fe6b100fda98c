/*
 * Runs one of three friend screens, chosen by InitParam: the friend list, incoming requests to
 * approve or reject, or the player's own pending requests. Startup is chained through callbacks.
 * InitParam loads the background group and OnLoaded opens it. OnOpened fetches the matching list
 * from the server, OnConnectEventEnded sorts it and loads the row prefabs and icons, and OnLoaded
 * then builds the rows in the CreateFriendList coroutine. A row button records its index and
 * action, disables input and opens a dialog; OnEventEnded turns the dialog result into an API
 * call, and the API result is shown in an OKDialog whose close OnEventEnded handles again. The
 * fields f_selectedFriendNo and f_decidedButtonType carry the choice across these steps, and some
 * outcomes end the screen with one of the exit codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evlelia;
using Evlelia.Api;

namespace Evlelia
{
	public class FriendList : MenuEx
	{
		/// <summary>
		/// Which list the screen shows; None until InitParam sets it, and it picks both the fetch
		/// API and the kind of row buttons.
		/// </summary>
		public enum ListType
		{
			None = -1,
			Friend,
			FriendJoin,
			FriendRequest
		}

		/// <summary>
		/// Exit codes passed to Exit; each pair of names shares one value, and codes 1 to 3 match
		/// the Friend, FriendJoin and FriendRequest lists that OnConnectEventErrored returns to.
		/// </summary>
		public const int EXIT_CODE_FRIEND_MENU = 0;
		public const int EXIT_CODE_BACK = EXIT_CODE_FRIEND_MENU;
		public const int EXIT_CODE_FRIEND_LIST = 1;
		public const int EXIT_CODE_MOVE = EXIT_CODE_FRIEND_LIST;
		public const int EXIT_CODE_FRIEND_LIST_JOIN = 2;
		public const int EXIT_CODE_MOVE_FRIEND_JOIN = EXIT_CODE_FRIEND_LIST_JOIN;
		public const int EXIT_CODE_FRIEND_LIST_REQUEST = 3;
		public const int EXIT_CODE_MOVE_FRIEND_REQUEST = EXIT_CODE_FRIEND_LIST_REQUEST;
		/// <summary>
		/// Row count from which the list scrolls; the Friend list uses one less because its caution
		/// panel takes the first slot (see CreateFriendList).
		/// </summary>
		public const int SCROLL_ENABLE_FRIEND_NUM = 5;

		/// <summary>
		/// Action behind the last pressed button; Delete is never set by a button but by confirming
		/// FriendDeleteDialog.
		/// </summary>
		private enum ButtonType
		{
			None = -1,
			Detail,
			Present,
			Cancel,
			Approve,
			Reject,
			Delete
		}

		/// <summary>
		/// Load group numbers passed through Load, OnLoad, OnLoaded and Open.
		/// </summary>
		private const int MENU_GROUP_BG = 0;
		private const int MENU_GROUP_FRIENDS = 1;

		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/friends/ui_friends_center"
		};

		private static readonly string[] ScrollMenuNames = 
		{
			"MenuPrefabs/friends/button_contents_friends",
			"MenuPrefabs/friends/button_present",
			"MenuPrefabs/friends/button_cansel",
			"MenuPrefabs/friends/buttons_join",
			"MenuPrefabs/friends/ui_friends_caution",
			"MenuPrefabs/common/ui_scroll_bar"
		};

		private const int MENU_BG = 0;

		/// <summary>
		/// Indexes into ScrollMenuNames.
		/// </summary>
		private const int SCROLL_MENU_GROUNDWORK = 0;
		private const int SCROLL_MENU_PRESENT = 1;
		private const int SCROLL_MENU_CANCEL = 2;
		private const int SCROLL_MENU_JOIN = 3;
		private const int SCROLL_MENU_CAUTION = 4;
		private const int SCROLL_MENU_SCROLL_BAR = 5;

		private const string SCROLL_NAME_FRIEND_LIST = "scroll_view";

		private ListType f_listType = ListType.None;
		private string f_decidedButtonName;
		/// <summary>
		/// Index into f_friendList and both sprite arrays for the row acted on; set by
		/// OnButtonDecided and read by every later dialog and API callback.
		/// </summary>
		private int f_selectedFriendNo = -1;
		private MenuSprite[] f_friendSprites;
		private MenuSprite[] f_eventButtonSprites;
		private MenuSprite f_scrollBarSprite;
		private MenuSprite f_cautionSprite;
		/// <summary>
		/// Chooses the OKDialog text after FriendDelete and what happens when the OKDialog closes.
		/// </summary>
		private ButtonType f_decidedButtonType = ButtonType.None;
		private FriendDetailDialog f_friendDetailDialog;
		private FriendPresentDialog f_friendPresentDialog;
		private FriendDeleteDialog f_friendDeleteDialog;
		private List<Api.Friend> f_friendList;
		private YesNoDialog f_yesNoDialog;
		private OKDialog f_okDialog;
		private DailyMissionPop f_dailyMissionPop;
		/// <summary>
		/// True only on the Friend list, where the caution panel sits in slot 0 and pushes each
		/// friend row down one slot.
		/// </summary>
		private bool f_cautionInserted = false;
		/// <summary>
		/// -1 means no daily mission popup is pending; set from a FriendGuts response and reset
		/// when the popup opens.
		/// </summary>
		private int f_dailyMissionID = -1;

		public FriendList()
		{
		}

		/// <summary>
		/// Must be called first: the list type set here drives every later step, and loading the
		/// background group starts the chain of load callbacks.
		/// </summary>
		public void InitParam(ListType listType)
		{
			f_listType = listType;

			Load(MENU_GROUP_BG);
		}

		protected override void OnReady()
		{
			// シーン名を設定
			SetName("FriendList");
		}

		protected override void OnLoad(int groupNo)
		{
			switch (groupNo)
			{
				case MENU_GROUP_BG:
					resourceLoader.LoadRsPrefab(FriendList.MenuNames);
					break;
				// Runs only after the list response, so f_friendList is set; an icon texture is
				// loaded for each friend with known character info, using the same path
				// CreateFriendButton later applies.
				case MENU_GROUP_FRIENDS:
					resourceLoader.LoadRsPrefab(FriendList.ScrollMenuNames, this);

					for (int i = 0, num = f_friendList.Count; i < num; i++)
					{
						CharacterInfo characterInfo = Data.GetCharacterInfo(f_friendList[i].mstCharaId);
						if (characterInfo != null) resourceLoader.LoadRsTexture(Constant.ROOT_PATH_TEXTURE + characterInfo.iconFilePath, this);
					}
					break;
			}
		}

		protected override void OnLoaded(int groupNo)
		{
			switch (groupNo)
			{
				// bg and text_comment start hidden; SetNoBuddyText shows text_comment when a list
				// is empty.
				case MENU_GROUP_BG:
					SetData(FriendList.MenuNames);
					Hide(0, "bg");
					Hide(0, "text_comment");

					Open(MENU_GROUP_BG);
					break;
				case MENU_GROUP_FRIENDS:
					// On the Friend list the caution panel is placed before any row and the scroll
					// repositioned at once; an empty list also disables scrolling here, since
					// CreateFriendList will not run.
					if (f_listType == ListType.Friend)
					{
						f_cautionInserted = true;
						GameObject grid = GetParts(MENU_GROUP_BG, "grid");
						CreateCaution(grid);
						RepositionScroll(SCROLL_NAME_FRIEND_LIST, true, 0);	
						if (f_friendList.Count == 0) DisableScroll(MENU_GROUP_BG, SCROLL_NAME_FRIEND_LIST);
					}
					if (f_friendList.Count > 0)
					{
						StartCoroutine("CreateFriendList");
					}
					else
					{
						SetNoBuddyText(f_listType);
					}
					break;
			}
		}

		protected override void OnOpened(int groupNo)
		{
			switch (groupNo)
			{
				case MENU_GROUP_BG:
					// Buttons are enabled before the list request; EnableButton skips rows while
					// f_friendList is still null.
					EnableButton();

					// Each list type has its own fetch API; all three responses are handled alike
					// in OnConnectEventEnded.
					switch (f_listType)
					{
						case ListType.Friend:
							Api.FriendList friendList = new Api.FriendList();
							ConnectEvent(friendList);
							break;
						case ListType.FriendJoin:
							Api.FriendRequestList friendRequestList = new Api.FriendRequestList();
							ConnectEvent(friendRequestList);
							break;
						case ListType.FriendRequest:
							Api.FriendPendingList friendPendingList = new Api.FriendPendingList();
							ConnectEvent(friendPendingList);
							break;
					}
					break;
			}
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			f_decidedButtonName = buttonName;
		}

		/// <summary>
		/// Button names carry the row index after a fixed prefix, and the substring offset must
		/// equal the prefix length: 7 for friend_ and cancel_, 8 for present_ and approve_. For
		/// example a parent named friend_3 gives Substring(7) = 3, so row 3. Each branch disables
		/// input before opening its dialog, and OnEventEnded re-enables it.
		/// </summary>
		protected override void OnButtonDecided(GameObject buttonObject)
		{
			GameObject parentObject = buttonObject.transform.parent.gameObject;
			if (parentObject.name.IndexOf("friend_") >= 0)
			{
				f_selectedFriendNo = int.Parse(parentObject.name.Substring(7));
				f_decidedButtonType = ButtonType.Detail;

				Api.Friend friend = f_friendList[f_selectedFriendNo];
				DisableButton();
				f_friendDetailDialog = CreateEvent(typeof(FriendDetailDialog)) as FriendDetailDialog;
				f_friendDetailDialog.InitParam(friend.name,
											   friend.playerExp,
											   friend.mstCharaId,
											   friend.exp,
											   friend.lastLoginDt,
											   f_listType == ListType.Friend,
											   friend.levelcap);
			}
			else if (parentObject.name.IndexOf("present_") >= 0)
			{
				f_selectedFriendNo = int.Parse(parentObject.name.Substring(8));
				f_decidedButtonType = ButtonType.Present;

				Api.Friend friend = f_friendList[f_selectedFriendNo];
				DisableButton();
				f_friendPresentDialog = CreateEvent(typeof(FriendPresentDialog)) as FriendPresentDialog;
				f_friendPresentDialog.InitParam(friend.name,
				                                friend.playerExp,
				                                friend.mstCharaId,
				                                friend.lastLoginDt);
			}
			else if (parentObject.name.IndexOf("cancel_") >= 0)
			{
				f_selectedFriendNo = int.Parse(parentObject.name.Substring(7));
				f_decidedButtonType = ButtonType.Cancel;

				DisableButton();
				f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
				f_yesNoDialog.InitParam(Data.GetSystemText("210090"));
			}
			else if (buttonObject.name.IndexOf("approve_") >= 0)
			{
				f_selectedFriendNo = int.Parse(buttonObject.name.Substring(8));
				f_decidedButtonType = ButtonType.Approve;
				string message = Data.ReplaceString(Data.GetSystemText("210120"), "friendName", f_friendList[f_selectedFriendNo].name);

				DisableButton();
				f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
				f_yesNoDialog.InitParam(message);
			}
			else if (buttonObject.name.IndexOf("reject_") >= 0)
			{
				f_selectedFriendNo = int.Parse(buttonObject.name.Substring(7));
				f_decidedButtonType = ButtonType.Reject;

				DisableButton();
				f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;
				f_yesNoDialog.InitParam(Data.GetSystemText("210130"));
			}
		}

		/// <summary>
		/// Dispatches on the name of the dialog that closed; the saved dialog fields and
		/// f_decidedButtonType tell which exit code and which row to act on.
		/// </summary>
		protected override void OnEventEnded(string taskName)
		{
			switch (taskName)
			{
				case "FriendDetailDialog":
					switch (f_friendDetailDialog.GetExitCode())
					{
						case FriendDetailDialog.EXIT_CODE_FRIEND_DETAIL_BACK:
							// The request list has no unread marks and rows already 'R' need no
							// call, so only an unread row sends FriendRead, whose response
							// re-enables input.
							if (f_listType == ListType.FriendRequest)
							{
								EnableButton();
							}
							else
							{
								if (f_friendList[f_selectedFriendNo].status == "R")
								{
									EnableButton();
								}
								else
								{
									// お友達詳細画面
									Api.FriendRead friendRead = new Api.FriendRead();
									friendRead.request.friendCode = f_friendList[f_selectedFriendNo].code;
									ConnectEvent(friendRead);
								}
							}
							break;
						case FriendDetailDialog.EXIT_CODE_FRIEND_DETAIL_DELETE:
							// お友達削除画面
							Api.Friend friend = f_friendList[f_selectedFriendNo];
							f_friendDeleteDialog = CreateEvent(typeof(FriendDeleteDialog)) as FriendDeleteDialog;
							f_friendDeleteDialog.InitParam(friend.name, friend.playerExp, friend.mstCharaId, friend.lastLoginDt);
							break;
					}
					break;
				case "FriendDeleteDialog":
					switch (f_friendDeleteDialog.GetExitCode())
					{
						// Delete is recorded so the FriendDelete response picks the deletion
						// message and the OKDialog handler removes the row.
						case FriendDeleteDialog.EXIT_CODE_FRIEND_DELETE_OK:
							// お友達削除
							f_decidedButtonType = ButtonType.Delete;
							Api.FriendDelete friendDelete = new Api.FriendDelete();
							friendDelete.request.friendCode = f_friendList[f_selectedFriendNo].code;
							ConnectEvent(friendDelete);
							break;
						// Backing out of deletion reopens the detail dialog for the same row with
						// the same arguments as OnButtonDecided.
						case FriendDeleteDialog.EXIT_CODE_FRIEND_DELETE_BACK:
							// お友達詳細画面
							Api.Friend friend = f_friendList[f_selectedFriendNo];
							f_friendDetailDialog = CreateEvent(typeof(FriendDetailDialog)) as FriendDetailDialog;
							f_friendDetailDialog.InitParam(friend.name,
																  friend.playerExp,
																  friend.mstCharaId,
																  friend.exp,
																  friend.lastLoginDt,
                                                                  f_listType == ListType.Friend,
                                                                  friend.levelcap);
							break;
					}
					break;
				case "FriendPresentDialog":
					switch (f_friendPresentDialog.GetExitCode())
					{
						case FriendPresentDialog.EXIT_CODE_FRIEND_PRESENT_NO:
							EnableButton();
							break;
						case FriendPresentDialog.EXIT_CODE_FRIEND_PRESENT_YES:
							// フレンドスタミナ送付
							Api.FriendGuts friendGuts = new Api.FriendGuts();
							friendGuts.request.friendCode = f_friendList[f_selectedFriendNo].code;
							ConnectEvent(friendGuts);
							break;
					}
					break;
				case "YesNoDialog":
					switch (f_yesNoDialog.GetExitCode())
					{
						case YesNoDialog.EXIT_CODE_YESNO_YES:
							// Cancel and Reject both call FriendDelete; only f_decidedButtonType
							// tells their messages and follow-ups apart.
							switch (f_decidedButtonType)
							{
								case ButtonType.Cancel: // 申請キャンセル
									Api.FriendDelete friendDelete = new Api.FriendDelete();
									friendDelete.request.friendCode = f_friendList[f_selectedFriendNo].code;
									ConnectEvent(friendDelete);
									break;
								case ButtonType.Approve: // 友達申請受諾
									Api.FriendApproval friendApproval = new Api.FriendApproval();
									friendApproval.request.friendCode = f_friendList[f_selectedFriendNo].code;
									ConnectEvent(friendApproval);
									break;
								case ButtonType.Reject: // 友達申請拒否
									Api.FriendDelete friendDeleteReject = new Api.FriendDelete();
									friendDeleteReject.request.friendCode = f_friendList[f_selectedFriendNo].code;
									ConnectEvent(friendDeleteReject);
									break;
							}
							break;
						case YesNoDialog.EXIT_CODE_YESNO_NO:
						case YesNoDialog.EXIT_CODE_YESNO_CANCEL:
							EnableButton();
							break;
					}
					break;
				// Runs when the result message shown by OnConnectEventEnded closes; the follow-up
				// depends on the action that led to it.
				case "OKDialog":
					switch (f_decidedButtonType)
					{
						case ButtonType.Present: // フレンドスタミナ送付メッセージ表示
							// Sending stamina hides that row's present button; a daily mission
							// reported by FriendGuts is shown afterwards, once.
							f_eventButtonSprites[f_selectedFriendNo].Hide();
							if (f_dailyMissionID != -1)
							{
								OpenDailyMisiion();
							}
							break;
						case ButtonType.Cancel: // 申請キャンセル
							Exit(EXIT_CODE_FRIEND_LIST_REQUEST);
							break;
						case ButtonType.Approve: // 友達申請受諾
						case ButtonType.Reject: // 友達申請拒否
							// Only approval adds a friend, so only it raises the parent
							// FriendMenu's count.
							if (f_decidedButtonType == ButtonType.Approve)
							{
								FriendMenu friendMenu = GetParent().GetComponent(typeof(FriendMenu)) as FriendMenu;
								friendMenu.SetFriendCount(friendMenu.GetFriendCount() + 1);
							}
							// The row is marked read so UpdateMark can clear the parent's mark
							// when no unread rows remain.
							f_friendList[f_selectedFriendNo].status = "R";
							UpdateMark();
							Exit(EXIT_CODE_FRIEND_LIST_JOIN);
							break;
						case ButtonType.Delete: // お友達削除
							f_friendList[f_selectedFriendNo].status = "R";
							UpdateMark();
							// The row is detached and removed, but f_friendList and the sprite
							// arrays keep their length, so the other rows' indexes and friend_N
							// names stay valid.
							f_friendSprites[f_selectedFriendNo].ResetParent();
							graphic.RemoveMenuSprite(f_friendSprites[f_selectedFriendNo]);							
							RepositionScroll(SCROLL_NAME_FRIEND_LIST, false, 0);
							FriendMenu friMenu = GetParent().GetComponent(typeof(FriendMenu)) as FriendMenu;
							friMenu.SetFriendCount(friMenu.GetFriendCount() - 1);

							// Rows that still have a parent are counted as the remaining friends;
							// with two friends and one deleted the count is 1 and the empty-list
							// text stays hidden.
							int aliveCount = 0;
							for(int i = 0 ; i < f_friendList.Count ; i++)
							{
								if(f_friendSprites[i] != null && f_friendSprites[i].GetParent() != null) aliveCount++;
							}
							if(aliveCount <= 0) SetNoBuddyText(f_listType);
							EnableButton();
							break;
					}
					break;
				case "DailyMissionPop":
					break;
			}
		}

		protected override void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase)
		{
			switch (apiType)
			{
				case Network.ApiType.FriendList:
				case Network.ApiType.FriendRequestList:
				case Network.ApiType.FriendPendingList:
					switch (apiType)
					{
						case Network.ApiType.FriendList:
							Api.FriendList friendList = (Api.FriendList)apiBase;
							f_friendList = friendList.response.friends;
							break;
						case Network.ApiType.FriendRequestList:
							Api.FriendRequestList friendRequestList = (Api.FriendRequestList)apiBase;
							f_friendList = friendRequestList.response.friends;
							break;
						case Network.ApiType.FriendPendingList:
							Api.FriendPendingList friendPendingList = (Api.FriendPendingList)apiBase;
							f_friendList = friendPendingList.response.friends;
							break;
					}
					// Sorted by lastLoginDt descending, so the most recently active friend is row
					// 0; these sorted indexes are the row numbers used from here on.
					f_friendList.Sort((Api.Friend a, Api.Friend b) => (int)(b.lastLoginDt - a.lastLoginDt));
					Load(MENU_GROUP_FRIENDS);
					break;
				case Network.ApiType.FriendGuts:
					Api.FriendGuts friendGuts = (Api.FriendGuts)apiBase;
					// A dailyMissionId of 0 means no mission, and the stored id is left as it was.
					if (friendGuts.response.dailyMissionId != 0)
					{
						f_dailyMissionID = friendGuts.response.dailyMissionId;
					}
					f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
					f_okDialog.InitParam(Data.GetSystemText("210010"));
					break;
				case Network.ApiType.FriendApproval:
					string messageApproval = Data.ReplaceString(Data.GetSystemText("210070"), "friendName", f_friendList[f_selectedFriendNo].name);
					f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
					f_okDialog.InitParam(messageApproval);
					break;
				case Network.ApiType.FriendDelete:
					f_okDialog = CreateEvent(typeof(OKDialog)) as OKDialog;
					string str = null;
					// The same API answers cancel, reject and delete; the recorded button type
					// picks the message.
					switch (f_decidedButtonType)
					{
						case ButtonType.Cancel:
							str = "210100";
							break;
						case ButtonType.Reject:
							str = "210080";
							break;
						case ButtonType.Delete:
							str = "210060";
							break;
					}
					f_okDialog.InitParam(Data.GetSystemText(str));
					break;
				case Network.ApiType.FriendRead:
					f_friendList[f_selectedFriendNo].status = "R";
					UpdateMark();
					f_friendSprites[f_selectedFriendNo].Hide("icon_update");
					EnableButton();
					break;
			}
		}

		/// <summary>
		/// Errors meaning the friend's state has changed on the server end the screen with the exit
		/// code for the current list (1, 2 or 3 for Friend, FriendJoin, FriendRequest); any other
		/// error only re-enables input.
		/// </summary>
		protected override void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase)
		{
			Network.ErrorCode errorCode = Network.GetErrorCode(apiBase);

			switch (errorCode)
			{
				// [E234202]フレンド申請を取り消す画面に遷移時にすでに申請済み
				// [E234203]フレンド申請受諾/拒否の画面に遷移時にすでに解禁済み
				// [E234204]フレンド詳細画面に遷移時にフレンドリストAPI（code）と再取得APIで取ったユーザーIDが別人 
				case Network.ErrorCode.FriendAlreadyRequested:
				case Network.ErrorCode.FriendResponseWaited:
				case Network.ErrorCode.NotFriend:
				// [E234302]フレンドスタミナ送る時に申請してない人だった
				case Network.ErrorCode.GutsAlreadySent:
				case Network.ErrorCode.FriendAlready:
				case Network.ErrorCode.PlayerCodeNotApplied:
				case Network.ErrorCode.FriendAlreadyRequestDeleted:
					switch (f_listType)
					{
						case ListType.Friend: // お友達一覧に戻る
							Exit(EXIT_CODE_FRIEND_LIST);
							break;
						case ListType.FriendJoin: // 友達申請受諾/拒否に戻る
							Exit(EXIT_CODE_FRIEND_LIST_JOIN);
							break;
						case ListType.FriendRequest: // フレンド申請一覧に戻る
							Exit(EXIT_CODE_FRIEND_LIST_REQUEST);
							break;
					}
					break;
				default:
					EnableButton();
					break;
			}
		}

		/// <summary>
		/// All row sprites are created up front so both arrays are full before any row is filled.
		/// Row 0 and the last row are built at once and the middle rows one per frame: with five
		/// friends rows 0 and 4 appear first, then 1, 2 and 3 over three frames; with one or two
		/// friends the loop does nothing.
		/// </summary>
		private IEnumerator CreateFriendList()
		{
			int numFriends = f_friendList.Count;
			f_friendSprites = new MenuSprite[numFriends];
			f_eventButtonSprites = new MenuSprite[numFriends];
			for (int i = 0; i < numFriends; i++)
			{
				f_friendSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
				f_eventButtonSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
			}

			GameObject grid = GetParts(MENU_GROUP_BG, "grid");
			CreateFriendButton(0, grid, f_cautionInserted);

			// The Friend list already repositioned the scroll when it inserted the caution panel
			// in OnLoaded.
			if (f_listType != ListType.Friend)	
				RepositionScroll(SCROLL_NAME_FRIEND_LIST, true, 0);

			// The caution panel fills one slot on the Friend list, so four friends already scroll
			// there while the other lists need five.
			bool scrollEnabled = f_listType == ListType.Friend ? numFriends >= (SCROLL_ENABLE_FRIEND_NUM-1) : numFriends >= SCROLL_ENABLE_FRIEND_NUM;
			if (scrollEnabled)
			{
				CreateScrollBar();
			}
			else
			{
				DisableScroll(MENU_GROUP_BG, SCROLL_NAME_FRIEND_LIST);
			}

			if (numFriends >= 2) CreateFriendButton(numFriends-1, grid, f_cautionInserted);

			for (int i = 1; i < numFriends-1; ++i)
			{
                CreateFriendButton(i, grid, f_cautionInserted);
				yield return null;
            }

			yield return null;
		}
		
		/// <summary>
		/// The caution panel is placed at the grid origin, slot 0, which is why friend rows shift
		/// down one slot when f_cautionInserted is set.
		/// </summary>
		private void CreateCaution(GameObject grid)
		{
			f_cautionSprite = graphic.AddMenuSprite((typeof(MenuSprite)));
			f_cautionSprite.SetData(ScrollMenuNames[SCROLL_MENU_CAUTION]);
			f_cautionSprite.SetText(Data.GetSystemText("210140"), "text_1");
			f_cautionSprite.SetParent(grid);
			f_cautionSprite.SetPosition(0, 0, 0);
			f_cautionSprite.SetDepth(74, false);
		}

		/// <summary>
		/// Fills the pre-created row sprite for one entry. Rows are 120 units apart, so with the
		/// caution panel row 2 sits at y = -360 and without it at -240. The name friend_N lets
		/// OnButtonDecided recover N; the row is drawn at depth 74, its mask at 76.
		/// </summary>
		private void CreateFriendButton(int buttonNo, GameObject grid, bool cautionInserted = false)
		{
			f_friendSprites[buttonNo].SetData(ScrollMenuNames[SCROLL_MENU_GROUNDWORK]);
			f_friendSprites[buttonNo].SetName("friend_" + buttonNo);
			f_friendSprites[buttonNo].SetParent(grid);
			f_friendSprites[buttonNo].SetPosition(0, -120 * (cautionInserted ? buttonNo+1 : buttonNo), 0);
			f_friendSprites[buttonNo].SetDepth(74, false);
			f_friendSprites[buttonNo].SetButtonCallback(this.OnButtonListenerDecided, ScrollMenuNames[SCROLL_MENU_GROUNDWORK], null);
			f_friendSprites[buttonNo].SetText(f_friendList[buttonNo].name, "text_friends_name");
			// Level text is system text 101000 with 'n' replaced by the level derived from
			// playerExp.
			string text = Data.ReplaceString(Data.GetSystemText("101000"), "n", Data.GetPlayerLevel(f_friendList[buttonNo].playerExp).ToString());
			f_friendSprites[buttonNo].SetText(text, "text_level");
			f_friendSprites[buttonNo].SetText(CalcDifferenceTimeToString(f_friendList[buttonNo].lastLoginDt), "text_last_play");
			CharacterInfo characterInfo = Data.GetCharacterInfo(f_friendList[buttonNo].mstCharaId);
			if (characterInfo != null) f_friendSprites[buttonNo].SetTexture(Constant.ROOT_PATH_TEXTURE + characterInfo.iconFilePath, "textures_chara");
			f_friendSprites[buttonNo].SetDepth(76, "mask");
			// icon_update starts hidden and is shown only for unread ('N') rows on the Friend and
			// join lists.
			f_friendSprites[buttonNo].Hide("icon_update");

			// null_button決めた位置に合わせて配置
			GameObject transformTemp = f_friendSprites[buttonNo].GetGameObject("null_button");

			switch (f_listType)
			{
				case ListType.Friend:
					// フレンドスタミナ送付ボタン[現在index]
					// お互いに適当な問い合わせ時間とりきめり
					// 〜（現在日付）的な感じになる
					int h = Work.presentStaminaResetTime % 100;
					int m = (Work.presentStaminaResetTime / 100) % 100;
					int s = Work.presentStaminaResetTime / 10000;
					string date = Date.NowTimeToString("yyyy/MM/dd " + s + ":" + m + ":" + h);
					long dateLong = Date.StringToTime(date);
					if (f_friendList[buttonNo].sendGutsDt > dateLong)
					{
						f_eventButtonSprites[buttonNo].Hide();
					}

					// ###はお友達一覧に更新アイコンが必要
					// 未読（詳細確認）状態ならオンにしてください
					if (f_friendList[buttonNo].status == "N")
					{
						f_friendSprites[buttonNo].Show("icon_update");
					}
					break;
				case ListType.FriendJoin:
					// button_1 and button_2 are renamed approve_N and reject_N; OnButtonDecided
					// parses these names and EnableButton and DisableButton address them by the
					// same names.
					f_eventButtonSprites[buttonNo].SetData(ScrollMenuNames[SCROLL_MENU_JOIN]);

					GameObject gameObject1 = f_eventButtonSprites[buttonNo].GetGameObject("button_1");
					gameObject1.name = "approve_" + buttonNo;
					f_eventButtonSprites[buttonNo].SetButtonCallback(this.OnButtonListenerDecided, gameObject1.name);
					
					GameObject gameObject2 = f_eventButtonSprites[buttonNo].GetGameObject("button_2");
					gameObject2.name = "reject_" + buttonNo;
					f_eventButtonSprites[buttonNo].SetButtonCallback(this.OnButtonListenerDecided, gameObject2.name);
					
					if (f_friendList[buttonNo].status == "N")
					{
						f_friendSprites[buttonNo].Show("icon_update");
					}
					break;
				case ListType.FriendRequest:
					f_eventButtonSprites[buttonNo].SetData(ScrollMenuNames[SCROLL_MENU_CANCEL]);
					f_eventButtonSprites[buttonNo].SetName("cancel_" + buttonNo);
					f_eventButtonSprites[buttonNo].SetButtonCallback(this.OnButtonListenerDecided, ScrollMenuNames[SCROLL_MENU_CANCEL]);
					break;
			}

			// On the join and request lists the event buttons are moved to null_button's position,
			// attached to the row's groundwork part and drawn at depth 75, between the row and its
			// mask.
			if (f_listType != ListType.Friend)
			{
				f_eventButtonSprites[buttonNo].SetPosition(transformTemp.transform.position);
				f_eventButtonSprites[buttonNo].SetParent(f_friendSprites[buttonNo].GetGameObject(ScrollMenuNames[SCROLL_MENU_GROUNDWORK]));
				f_eventButtonSprites[buttonNo].SetDepth(75, false);
			}
		}		

		/// <summary>
		/// The bar is attached to the background at x = 480, linked to the scroll view's vertical
		/// axis, and starts at the top with slider value 0.
		/// </summary>
		private void CreateScrollBar()
		{
			f_scrollBarSprite = graphic.AddMenuSprite(typeof(MenuSprite));
			f_scrollBarSprite.SetData(ScrollMenuNames[SCROLL_MENU_SCROLL_BAR]);
			f_scrollBarSprite.SetParent(GetMenuSprite(MENU_GROUP_BG));
			f_scrollBarSprite.SetPosition(480, 0, 0);
			f_scrollBarSprite.SetDepth(84, false);
			SetScrollBarOfVertical(SCROLL_NAME_FRIEND_LIST, f_scrollBarSprite.GetGameObject("background"), MENU_GROUP_BG);
			f_scrollBarSprite.SetSliderDirection(MenuSprite.SliderDirection.TopToBottom, "slider_common");
			f_scrollBarSprite.SetSliderValue(0, "slider_common");
		}

		public ListType GetListType()
		{
			return f_listType;
		}

		/// <summary>
		/// The id is reset after the popup is created so a later OK dialog does not show the same
		/// mission again.
		/// </summary>
		private void OpenDailyMisiion()
		{
			f_dailyMissionPop = CreateEvent(typeof(DailyMissionPop)) as DailyMissionPop;
			f_dailyMissionPop.InitParam(f_dailyMissionID, 0);
			f_dailyMissionID = -1;
		}

		/// <summary>
		/// allRead becomes true when any row is still unread ('N'); only when none are left does
		/// the parent FriendMenu hide the mark for the Friend or join tab. The request list has no
		/// such mark, so nothing changes there.
		/// </summary>
		private void UpdateMark()
		{
			bool allRead = false;
			for(int i = 0, num = f_friendList.Count ; i < num ; i++)
			{
				if(f_friendList[i].status == "N") 
				{
					allRead = true;
					break;
				}
			}

			if(!allRead)
			{
				FriendMenu friendMenu = GetParent().GetComponent(typeof(FriendMenu)) as FriendMenu;
				switch(f_listType)
				{
					case ListType.Friend:
						friendMenu.HideUpdateMarkOfFriend(); 
						break;
					case ListType.FriendJoin:
						friendMenu.HideUpdateMarkOfFriendJoin(); 
						break;
				}
			}
		}

		/// <summary>
		/// Re-enables the base menu, every row and its event buttons, the parent FriendMenu and the
		/// back key. The null checks matter because this runs from OnOpened before any list arrives
		/// and before CreateFriendList allocates the arrays. Event buttons are addressed by all
		/// three names because each list type has only some of them.
		/// </summary>
		public override void EnableButton(int spriteIndex = -1, string buttonName = null)
		{
			base.EnableButton(spriteIndex, buttonName);
			if (f_friendList != null)
			{
				for (int i = 0, num = f_friendList.Count; i < num; i++)
				{
					if (f_friendSprites != null && f_friendSprites[i] != null)
					{
						f_friendSprites[i].EnableButton(ScrollMenuNames[SCROLL_MENU_GROUNDWORK]);
					}
					if (f_eventButtonSprites != null && f_eventButtonSprites[i] != null)
					{
						f_eventButtonSprites[i].EnableButton(ScrollMenuNames[SCROLL_MENU_CANCEL]);
						f_eventButtonSprites[i].EnableButton("approve_" + i);
						f_eventButtonSprites[i].EnableButton("reject_" + i);
					}
				}
			}
			FriendMenu friendMenu = GetParent().GetComponent(typeof(FriendMenu)) as FriendMenu;
			friendMenu.EnableButton();
			Task.EnableBackKey(Task.BackKeyGroup.A);
		}

		/// <summary>
		/// Mirrors EnableButton; called before each dialog so that nothing, the back key included,
		/// reacts until the dialog's outcome re-enables input.
		/// </summary>
		public override void DisableButton(int spriteIndex = -1, string buttonName = null)
		{
			base.DisableButton(spriteIndex, buttonName);
			if (f_friendList != null)
			{
				for (int i = 0, num = f_friendList.Count; i < num; i++)
				{
					if (f_friendSprites != null && f_friendSprites[i] != null)
					{
						f_friendSprites[i].DisableButton(ScrollMenuNames[SCROLL_MENU_GROUNDWORK]);
					}
					if (f_eventButtonSprites != null && f_eventButtonSprites[i] != null)
					{
						f_eventButtonSprites[i].DisableButton(ScrollMenuNames[SCROLL_MENU_CANCEL]);
						f_eventButtonSprites[i].DisableButton("approve_" + i);
						f_eventButtonSprites[i].DisableButton("reject_" + i);
					}
				}
			}
			FriendMenu friendMenu = GetParent().GetComponent(typeof(FriendMenu)) as FriendMenu;
			friendMenu.DisableButton();
			Task.DisableBackKey(Task.BackKeyGroup.A);
		}

		/// <summary>
		/// Picks the empty-list message for the list type and shows it in text_comment, which stays
		/// hidden from the background load until now.
		/// </summary>
		private void SetNoBuddyText(ListType listType)
		{
			string systemTextID = string.Empty;
			switch(listType)
			{
				case ListType.Friend:
					systemTextID = "210150";
					break;
				case ListType.FriendJoin:
					systemTextID = "210160";
					break;
				case ListType.FriendRequest:
					systemTextID = "210170";
					break;
			}
			SetText(Data.GetSystemText(systemTextID), MENU_GROUP_BG, "text_comment");
			Show(0, "text_comment");
		}
	}
}
