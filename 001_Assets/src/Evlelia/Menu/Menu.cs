/*
 * Loads menu sprites from prefab files, tags each with a group number, and moves groups through
 * load, open and close stages over successive updates, calling virtual hooks that a derived menu
 * overrides. Load queues groups, and UpdateLoad handles one at a time: it calls OnLoad, then calls
 * OnLoaded once the resource loader is idle. Open and Close move a group number between the
 * opening, opened and closing lists, and the next update finishes those moves with OnOpened,
 * OnClosed and OnLastClosed. Each update also polls sliders and buttons on sprites marked to
 * consume input, and watches a tutorial started through SetTutorialID. Lists indexed by sprite
 * index hold each sprite's group and flags, while one backdrop sprite in static fields is shared
 * by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)メニュー：プレハブのメニュースプライトをグループごとに読み込み、開き、閉じるタスク.
	///(ja)ボタン、スライダー、スクロールの通知とバックキーを受け、子のイベント（ダイアログなど）を作る.
	///(ja)流れ：OnReady（作られた時）→ Load → OnLoad → OnLoaded（SetData して Open）→ OnOpen → OnOpened → … Close → OnClose → OnClosed → OnLastClosed
	///</summary>
	public class Menu : Task
	{
		/// <summary>
		/// GetTargetIndexes expands this value to every non-null sprite, while any other negative
		/// or out-of-range index matches no sprite, so the call does nothing.
		/// </summary>
		public const int TARGET_ALL_SPRITE = -1;	// (ja)全てのメニュースプライトが対象
		public const int GROUP_DEFAULT = 0;			// (ja)既定のグループ

		protected const string ANIMATION_OPEN = "Open";		// (ja)開く時のアニメーション
		protected const string ANIMATION_CLOSE = "Close";	// (ja)閉じる時のアニメーション
		public static readonly int ANIMATION_OPEN_HASH = Animator.StringToHash(ANIMATION_OPEN);	// (ja)開く時のアニメーションのステート
		public static readonly int ANIMATION_CLOSE_HASH = Animator.StringToHash(ANIMATION_CLOSE);	// (ja)閉じる時のアニメーションのステート
		public static readonly int ANIMATION_IDLE_HASH = Animator.StringToHash("Idle");			// (ja)待機のアニメーションのステート
		public static readonly int ANIMATION_WAIT_HASH = Animator.StringToHash("Base Layer.Wait");	// (ja)待ちのアニメーションのステート（nameHash はフルパス）
		public const int LAYER_SPACE = 10;			// (ja)描画深度の層ひとつの幅（層の中の部品は +1 … +9）
		protected const int RP_SHOP = 512;			// (ja)ショップから開くダイアログの描画深度
		protected const int RP_DAILY_MISSION = 512;	// (ja)デイリーミッションの描画深度

		///<summary>(ja)開き方</summary>
		public enum Openness
		{
			Default,	// (ja)全てのグループ（既定のグループ）を開く
		}

		///<summary>(ja)位置の補正（GraphicObject.CorrectionMode と同じ値）</summary>
		public enum CorrectionMode
		{
			/// <summary>
			/// These values mirror GraphicObject.CorrectionMode, so
			/// SetCorrectionMode(CorrectionMode) can cast straight across to the other enum.
			/// </summary>
			Top = (int)GraphicObject.CorrectionMode.Top,
			Bottom = (int)GraphicObject.CorrectionMode.Bottom,
		}

		/// <summary>
		/// Only the first CreateBaseSprite call makes this sprite, and it is then reused.
		/// SetBaseDepth, ShowBase and HideBase on any menu therefore act on the same object.
		/// </summary>
		protected static MenuSprite f_baseSprite = null;		// (ja)ベース（ダイアログの後ろの暗幕）：全メニューで共有
		private static string f_baseFileName = null;			// (ja)ベースのプレハブ
		/// <summary>
		/// Each instance adds itself in OnAwake and removes itself in OnDestroy.
		/// </summary>
		protected static List<Menu> f_menus = new List<Menu>();	// (ja)生きているメニュー

		protected List<MenuSprite> f_menuSprites = new List<MenuSprite>();	// (ja)メニュースプライト
		protected int f_menuDepth = 0;										// (ja)メニューの基準の描画深度
		protected int f_decidedMenuItem = -1;								// (ja)決定されたメニュー項目（-1：未決定）

		/// <summary>
		/// This list and the three that follow run parallel to f_menuSprites. AddData appends one
		/// entry to each of the five lists, and SetData clears all five together, so index i in any
		/// of them describes the same sprite.
		/// </summary>
		private List<int> f_menuGroups = new List<int>();			// (ja)メニュースプライトのグループ
		private List<bool> f_visibleMenus = new List<bool>();		// (ja)開いた時に表示するか
		private List<bool> f_consumeMenus = new List<bool>();		// (ja)ボタンなどの通知を受けるか
		private List<bool> f_hiddenSprites = new List<bool>();		// (ja)メニューが隠したか（開く時に表示し直す）
		/// <summary>
		/// Works as a first-in, first-out queue, and duplicates are kept, so Load(1) twice gives
		/// two OnLoad(1) calls on separate updates.
		/// </summary>
		private List<int> f_loadGroups = new List<int>();			// (ja)読み込み待ちのグループ
		/// <summary>
		/// UpdateLoad treats any negative value as meaning that no group is loading.
		/// </summary>
		private int f_loadingGroup = -1;							// (ja)読み込み中のグループ
		/// <summary>
		/// Open removes a group from the closing list, Close removes it from the opening and opened
		/// lists, and UpdateOpen moves it from opening to opened. A group therefore sits in at most
		/// one of these three lists.
		/// </summary>
		private List<int> f_openingGroups = new List<int>();		// (ja)開いている途中のグループ
		private List<int> f_openedGroups = new List<int>();		// (ja)開いたグループ
		private List<int> f_closingGroups = new List<int>();		// (ja)閉じている途中のグループ
		/// <summary>
		/// UpdateTutorial polls the tutorial only while this value is zero or more.
		/// </summary>
		private int f_tutorialID = -1;								// (ja)出しているチュートリアル（-1：無し）
		private int f_tutorialPhaseNo = -1;							// (ja)出しているチュートリアルのフェーズ

		/// <summary>
		/// Registers the menu and makes sure the shared backdrop exists before OnReady runs.
		/// OnReady is where a derived menu typically calls Load or SetData.
		/// </summary>
		public override void OnAwake()
		{
			base.OnAwake();
			f_menus.Add(this);
			CreateBaseSprite();
			OnReady();
		}

		public override void OnDestroy()
		{
			f_menus.Remove(this);
			base.OnDestroy();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// Once the task has exited, no stage, button or tutorial polling runs again.
			if (IsExited())
			{
				return;
			}

			// The order matters. UpdateOpen runs after UpdateClose, so a group reopened from an
			// OnClosed handler reaches OnOpened within the same update. UpdateLoad runs after
			// UpdateOpen, so a group opened from OnLoaded only reaches OnOpened on the next
			// update.
			UpdateClose();
			UpdateOpen();
			UpdateLoad();
			UpdateButton();
			UpdateTutorial();
		}

		//----- (ja)派生クラスで実装する通知 -----

		///<summary>(ja)SetTutorialID で出したチュートリアルの説明を全て見終わった時に呼ばれる</summary>
		protected virtual void OnTutorialPageEnded(int tutorialID, int phaseNo) { }

		///<summary>(ja)準備：作られた時に呼ばれる</summary>
		protected virtual void OnReady() { }

		///<summary>(ja)グループの読み込みを始める時に呼ばれる（リソースの読み込みを頼む）</summary>
		protected virtual void OnLoad(int groupNo) { }

		///<summary>(ja)グループの読み込みが終わった時に呼ばれる</summary>
		protected virtual void OnLoaded(int groupNo) { }

		///<summary>(ja)グループを開き始めた時に呼ばれる</summary>
		protected virtual void OnOpen(int groupNo) { }

		///<summary>(ja)グループが開いた時に呼ばれる</summary>
		protected virtual void OnOpened(int groupNo) { }

		///<summary>(ja)グループを閉じ始めた時に呼ばれる</summary>
		protected virtual void OnClose(int groupNo) { }

		///<summary>(ja)グループが閉じた時に呼ばれる</summary>
		protected virtual void OnClosed(int groupNo) { }

		///<summary>(ja)最後のグループが閉じた時に呼ばれる</summary>
		protected virtual void OnLastClosed() { }

		///<summary>(ja)バックキーが押された時に呼ばれる</summary>
		protected override void OnBackKey() { }

		///<summary>(ja)メニュースプライトのボタンが決定された時に呼ばれる</summary>
		protected virtual void OnButtonDecided(string buttonName, int spriteIndex) { }

		///<summary>(ja)コールバックを設定したボタン（SetButtonCallback）が決定された時に呼ばれる</summary>
		protected virtual void OnButtonDecided(GameObject buttonObject) { }

		///<summary>(ja)ボタンが押されている間、毎フレーム呼ばれる</summary>
		protected virtual void OnButtonSelecting(string buttonName, int spriteIndex) { }

		///<summary>(ja)ボタンの押下が決定されずに終わった時に呼ばれる</summary>
		protected virtual void OnButtonCanceled(string buttonName, int spriteIndex) { }

		///<summary>(ja)スライダーの値が変わった時に呼ばれる</summary>
		protected virtual void OnSliderChanging(string sliderName, int spriteIndex) { }

		///<summary>(ja)スクロールが始まった時に呼ばれる</summary>
		protected virtual void OnScrollStarted(string scrollName, int spriteIndex) { }

		///<summary>(ja)スクロールが止まった時に呼ばれる</summary>
		protected virtual void OnScrollFinished(string scrollName, int spriteIndex) { }

		///<summary>(ja)スクロールのセンタリングが始まった時に呼ばれる</summary>
		protected virtual void OnCenterStarted(string scrollName, int spriteIndex) { }

		///<summary>(ja)スクロールのセンタリングが終わった時に呼ばれる</summary>
		protected virtual void OnCenterFinished(string scrollName, int spriteIndex) { }

		///<summary>(ja)作ったイベント（CreateEvent）が始まった時に呼ばれる</summary>
		protected virtual void OnEventBegin(string taskName) { }

		///<summary>(ja)作ったイベント（CreateEvent）が終わった時に呼ばれる</summary>
		protected virtual void OnEventEnded(string taskName) { }

		///<summary>
		///(ja)ボタンのコールバック（MenuSprite.SetButtonCallback に渡す）：OnButtonDecided(GameObject) に届ける
		///</summary>
		protected void OnButtonListenerDecided(GameObject buttonObject)
		{
			// Buttons wired through SetButtonCallback are ignored while the menu is exited or
			// paused.
			if (IsExited() || IsPaused())
			{
				return;
			}
			OnButtonDecided(buttonObject);
		}

		//----- (ja)読み込み、開閉 -----

		///<summary>
		///(ja)グループを読み込む（次の更新で OnLoad、リソースの読み込みが終わったら OnLoaded）
		///</summary>
		public void Load(int groupNo = 0)
		{
			// Nothing happens here beyond queuing; OnLoad runs on a later update, and a group may
			// be queued more than once.
			f_loadGroups.Add(groupNo);
		}

		///<summary>
		///(ja)グループを開く（OnOpen、次の更新で OnOpened）
		///</summary>
		public virtual void Open(int groupNo = 0)
		{
			// A group that is already opening or opened is left alone, so OnOpen is never called
			// twice for it.
			if (IsExited() || f_openingGroups.Contains(groupNo) || f_openedGroups.Contains(groupNo))
			{
				return;
			}
			// Removing the group from the closing list cancels a Close made earlier in the same
			// frame, so that close produces no OnClosed.
			f_closingGroups.Remove(groupNo);
			f_openingGroups.Add(groupNo);
			SetBackKeyOrder();

			for (int i = 0; i < f_menuSprites.Count; i++)
			{
				if (f_menuGroups[i] != groupNo || f_menuSprites[i] == null)
				{
					continue;
				}
				// Only sprites that were flagged visible-on-open and later hidden by this class
				// are shown again. Parts hidden through Hide with a part name stay hidden.
				if (f_visibleMenus[i] && f_hiddenSprites[i])
				{
					f_hiddenSprites[i] = false;
					f_menuSprites[i].Show();
				}
				// Buttons stay disabled throughout opening. Nothing in this class enables them
				// again, so a derived menu must call EnableButton itself, for instance in
				// OnOpened.
				f_menuSprites[i].DisableButton();
				// UpdateOpen does not wait for this animation. The group counts as opened on the
				// next update whether or not an animation controller exists.
				if (f_menuSprites[i].ExistsAnimationController())
				{
					f_menuSprites[i].PlayAnimation(ANIMATION_OPEN, true);
				}
			}
			// The group is already in the opening list here, so IsOpening returns true inside
			// OnOpen.
			OnOpen(groupNo);
		}

		///<summary>
		///(ja)開き方を指定して開く（Default：既定のグループ）
		///</summary>
		public void Open(Openness openness)
		{
			// The openness value is not examined, so every call opens GROUP_DEFAULT.
			Open(GROUP_DEFAULT);
		}

		///<summary>
		///(ja)グループを閉じる（OnClose、次の更新で OnClosed、全て閉じたら OnLastClosed）
		///</summary>
		public virtual void Close(int groupNo = 0)
		{
			// A group that was never opened is still added to the closing list, and OnClose and
			// then OnClosed fire for it anyway.
			if (IsExited() || f_closingGroups.Contains(groupNo))
			{
				return;
			}
			f_openingGroups.Remove(groupNo);
			f_openedGroups.Remove(groupNo);
			f_closingGroups.Add(groupNo);

			// Sprites are not hidden on close; the close animation, where one exists, is the only
			// visual change.
			for (int i = 0; i < f_menuSprites.Count; i++)
			{
				if (f_menuGroups[i] != groupNo || f_menuSprites[i] == null)
				{
					continue;
				}
				f_menuSprites[i].DisableButton();
				if (f_menuSprites[i].ExistsAnimationController())
				{
					f_menuSprites[i].PlayAnimation(ANIMATION_CLOSE, true);
				}
			}
			OnClose(groupNo);
		}

		///<summary>
		///(ja)開いている途中か
		///</summary>
		public bool IsOpening()
		{
			// Returns true while any group is opening, whichever group that is.
			return f_openingGroups.Count > 0;
		}

		private void UpdateLoad()
		{
			// Only one group loads at a time. A queued group starts only after the previous
			// group's OnLoaded has been called.
			if (f_loadingGroup < 0)
			{
				if (f_loadGroups.Count == 0)
				{
					return;
				}
				f_loadingGroup = f_loadGroups[0];
				f_loadGroups.RemoveAt(0);
				// OnLoad runs in the same update as the check below. If OnLoad starts no resource
				// loads, OnLoaded follows in that same update. For example, after Load(1) and
				// Load(2), group 1 completes on one update and group 2 on the next.
				OnLoad(f_loadingGroup);
			}
			// This exit check covers an OnLoad handler that exits the task. In that case OnLoaded
			// is not called.
			if (!IsExited() && !resourceLoader.IsLoading())
			{
				// The slot is cleared before OnLoaded, so the handler sees no load in progress.
				// Any group the handler queues starts on a later update.
				int groupNo = f_loadingGroup;
				f_loadingGroup = -1;
				OnLoaded(groupNo);
			}
		}

		private void UpdateOpen()
		{
			// Iterates over a snapshot because OnOpened handlers may call Open or Close, which
			// changes f_openingGroups.
			int[] groups = f_openingGroups.ToArray();
			for (int i = 0; i < groups.Length && !IsExited(); i++)
			{
				// Remove returns false when an earlier handler in this loop has already closed
				// this group. In that case the group is not promoted and gets no OnOpened.
				if (f_openingGroups.Remove(groups[i]))
				{
					f_openedGroups.Add(groups[i]);
					OnOpened(groups[i]);
				}
			}
		}

		private void UpdateClose()
		{
			// Iterates over a snapshot for the same reason as UpdateOpen: OnClosed handlers may
			// call Open or Close.
			int[] groups = f_closingGroups.ToArray();
			for (int i = 0; i < groups.Length && !IsExited(); i++)
			{
				// Skips any group that an earlier OnClosed handler reopened, since Open removed it
				// from the closing list.
				if (!f_closingGroups.Remove(groups[i]))
				{
					continue;
				}
				OnClosed(groups[i]);
				// Checked after each OnClosed call. For example, if groups 0 and 1 close in the
				// same frame, OnClosed(0) runs while group 1 is still listed, then OnClosed(1)
				// runs, and OnLastClosed fires once.
				if (!IsExited() && f_openingGroups.Count == 0 && f_openedGroups.Count == 0 && f_closingGroups.Count == 0)
				{
					OnLastClosed();
				}
			}
		}

		//----- (ja)ボタン、スライダー、バックキー -----

		private void UpdateButton()
		{
			for (int i = 0; i < f_menuSprites.Count; i++)
			{
				MenuSprite menuSprite = f_menuSprites[i];
				// Sprites added with consumeMenu false never report slider or button activity. The
				// index i is the spriteIndex passed to every hook below.
				if (menuSprite == null || !f_consumeMenus[i])
				{
					continue;
				}

				// Copies the slider list before calling hooks, and returns as soon as a hook exits
				// the task.
				List<MenuSprite.SliderInfo> sliderInfos = new List<MenuSprite.SliderInfo>(menuSprite.GetSliderInfoAll());
				for (int j = 0; j < sliderInfos.Count; j++)
				{
					if (menuSprite.IsSliderVolumeChanged(sliderInfos[j]))
					{
						// On each update, slider changes for a sprite are reported before that
						// sprite's buttons are checked.
						OnSliderChanging(sliderInfos[j].sliderObject.name, i);
						if (IsExited())
						{
							return;
						}
					}
				}

				List<MenuSprite.ButtonInfo> buttonInfos = new List<MenuSprite.ButtonInfo>(menuSprite.GetButtonInfoAll());
				for (int j = 0; j < buttonInfos.Count; j++)
				{
					string buttonName = buttonInfos[j].buttonObject.name;
					if (menuSprite.IsButtonDecided(buttonInfos[j]))
					{
						// (ja)決定は1フレームにひとつ
						menuSprite.ResetButtonListener(buttonName);
						OnButtonDecided(buttonName, i);
						// Returning here ends the whole pass for this update. Later buttons and
						// later sprites are not checked until the next update.
						return;
					}
					// A button reports selecting on every update while it is touched. It reports
					// canceled only on an update when it is not touched.
					if (menuSprite.IsButtonTouched(buttonInfos[j]))
					{
						OnButtonSelecting(buttonName, i);
					}
					else if (menuSprite.IsButtonCanceled(buttonInfos[j]))
					{
						OnButtonCanceled(buttonName, i);
					}
					if (IsExited())
					{
						return;
					}
				}
			}
		}

		///<summary>(ja)開いているメニューがバックキーを受ける（Task.UpdateBackKey）</summary>
		protected override bool IsBackKeyReceivable()
		{
			// Only opened groups count. A group still in the opening list, for the single update
			// before OnOpened, does not take the back key.
			return f_openedGroups.Count > 0;
		}

		//----- (ja)イベント -----

		///<summary>
		///(ja)イベント（子のタスク：ダイアログ、画面など）を作る. 始まりと終わり（Exit）は OnEventBegin / OnEventEnded に届く
		///</summary>
		public Task CreateEvent(Type type)
		{
			Task task = AddTask(type);
			// The new task reports its start and end through OnEventBegin and OnEventEnded, so a
			// derived menu learns the task name without polling it.
			task.SetEvent(OnEventBegin, OnEventEnded);
			return task;
		}

		///<summary>
		///(ja)フェーズを設定する. phaseTimeReset なら同じフェーズでもフェーズ時間を 0 に戻す
		///</summary>
		public void SetPhase(int phase, bool phaseTimeReset)
		{
			// With phaseTimeReset and an unchanged phase, only the phase time is zeroed. In every
			// other case, including an unchanged phase with phaseTimeReset false, SetPhase(phase)
			// is called.
			if (phaseTimeReset && GetPhase() == phase)
			{
				SetPhaseTime(0);
			}
			else
			{
				SetPhase(phase);
			}
		}

		//----- (ja)決定されたメニュー項目 -----

		public virtual bool IsMenuDecided()
		{
			// Nothing in this class assigns a decided item; derived classes write
			// f_decidedMenuItem, and -1 means nothing has been decided.
			return f_decidedMenuItem != -1;
		}

		public int GetDecidedMenu()
		{
			return f_decidedMenuItem;
		}

		public void ResetMenuItem()
		{
			f_decidedMenuItem = -1;
		}

		//----- (ja)チュートリアル -----

		///<summary>
		///(ja)チュートリアル（Work.tutorial）に tutorialID のフェーズ phaseNo の説明を numPages ページ出させる.
		///(ja)見終わったら OnTutorialPageEnded が呼ばれる. baseShown なら後ろを暗くし、touchClosed ならタッチでページを進める
		///</summary>
		public void SetTutorialID(int tutorialID, int phaseNo, int numPages = 1, bool baseShown = false, bool touchClosed = false)
		{
			// With no tutorial object, the call is dropped and any tutorial already being tracked
			// stays tracked.
			if (Work.tutorial == null)
			{
				return;
			}
			f_tutorialID = tutorialID;
			f_tutorialPhaseNo = phaseNo;
			// Passes this menu along with the settings. UpdateTutorial then polls for the end page
			// on every update.
			Work.tutorial.SetTutorialID(tutorialID, phaseNo, numPages, baseShown, touchClosed, this);
		}

		private void UpdateTutorial()
		{
			if (f_tutorialID < 0)
			{
				return;
			}
			if (Work.tutorial == null)
			{
				// If the tutorial object is gone, tracking stops without calling
				// OnTutorialPageEnded.
				f_tutorialID = -1;
				return;
			}
			if (Work.tutorial.IsEndPage())
			{
				int tutorialID = f_tutorialID;
				int phaseNo = f_tutorialPhaseNo;
				// Tracking is cleared before the hook, so the handler can start the next phase
				// with SetTutorialID without having it cleared afterwards.
				f_tutorialID = -1;
				OnTutorialPageEnded(tutorialID, phaseNo);
			}
		}

		//----- (ja)メニュースプライト -----

		///<summary>
		///(ja)メニュースプライトを作り直す（今のものは消す）. visibleMenu：開く時に表示する. visibleSprite：すぐ表示する. consumeMenu：ボタンなどの通知を受ける
		///</summary>
		public void SetData(string[] fileNames, int groupNo = 0, bool visibleMenu = true, bool visibleSprite = true, bool consumeMenu = true)
		{
			// Exits every existing sprite in every group, not only sprites in groupNo. Use AddData
			// to keep the other groups.
			for (int i = 0; i < f_menuSprites.Count; i++)
			{
				if (f_menuSprites[i] != null)
				{
					f_menuSprites[i].Exit();
				}
			}
			f_menuSprites.Clear();
			f_menuGroups.Clear();
			f_visibleMenus.Clear();
			f_consumeMenus.Clear();
			f_hiddenSprites.Clear();
			// Indexes restart at 0, so spriteIndex values held from before this call no longer
			// refer to the same sprites.
			AddData(fileNames, groupNo, visibleMenu, visibleSprite, consumeMenu);
		}

		public void SetData(string fileName, int groupNo = 0, bool visibleMenu = true, bool visibleSprite = true, bool consumeMenu = true)
		{
			SetData(new string[] { fileName }, groupNo, visibleMenu, visibleSprite, consumeMenu);
		}

		///<summary>
		///(ja)メニュースプライトを後ろに足す（ボタンは開くまで無効）
		///</summary>
		public void AddData(string[] fileNames, int groupNo = 0, bool visibleMenu = true, bool visibleSprite = true, bool consumeMenu = true)
		{
			for (int i = 0; i < fileNames.Length; i++)
			{
				MenuSprite menuSprite = graphic.AddMenuSprite(typeof(MenuSprite), this);
				menuSprite.SetData(fileNames[i]);
				// A new sprite starts with its buttons disabled, whatever its group's open state.
				// A sprite added to an already opened group stays inactive until EnableButton is
				// called.
				menuSprite.DisableButton();
				if (!visibleSprite)
				{
					menuSprite.Hide();
				}

				// The index is taken before the append, so it equals the sprite's position in all
				// five lists. The scroll callbacks capture this value.
				int spriteIndex = f_menuSprites.Count;
				f_menuSprites.Add(menuSprite);
				f_menuGroups.Add(groupNo);
				f_visibleMenus.Add(visibleMenu);
				f_consumeMenus.Add(consumeMenu);
				f_hiddenSprites.Add(!visibleSprite);
				SetScrollNotification(menuSprite, spriteIndex);
			}
		}

		public void AddData(string fileName, int groupNo = 0, bool visibleMenu = true, bool visibleSprite = true, bool consumeMenu = true)
		{
			AddData(new string[] { fileName }, groupNo, visibleMenu, visibleSprite, consumeMenu);
		}

		///<summary>
		///(ja)スクロールの動きとセンタリングを OnScrollStarted / OnScrollFinished / OnCenterStarted / OnCenterFinished に届ける
		///</summary>
		private void SetScrollNotification(MenuSprite menuSprite, int spriteIndex)
		{
			// Hooks are wired once, when the sprite is added, so scrolls that appear in the sprite
			// later are not reported.
			List<MenuSprite.ScrollInfo> scrollInfos = menuSprite.GetScrollInfoAll();
			for (int i = 0; i < scrollInfos.Count; i++)
			{
				// Copies the name into a local so that each delegate captures its own scroll's
				// name rather than the shared loop index.
				string scrollName = scrollInfos[i].scrollObject.name;
				// Only the start and finish callbacks are supplied; the two slots between them are
				// passed as null.
				menuSprite.SetScrollNotification(
					delegate() { OnScrollStarted(scrollName, spriteIndex); },
					null,
					null,
					delegate() { OnScrollFinished(scrollName, spriteIndex); },
					scrollInfos[i]);
				menuSprite.SetCenteringNotification(
					delegate() { OnCenterStarted(scrollName, spriteIndex); },
					delegate() { OnCenterFinished(scrollName, spriteIndex); },
					scrollInfos[i]);
			}
		}

		///<summary>
		///(ja)パーツの名前を変える（ボタンなどは新しい名前で呼ぶ）
		///</summary>
		public void SetName(string name, int spriteIndex, string partsName, string parentName = null)
		{
			// spriteIndex is used directly here, not through GetTargetIndexes, so an out-of-range
			// index throws ArgumentOutOfRangeException.
			GameObject partsObject = f_menuSprites[spriteIndex].GetParts(partsName, parentName);
			if (partsObject != null)
			{
				// UpdateButton reads buttonObject.name on each update, so a renamed button is
				// reported to the hooks under its new name.
				partsObject.name = name;
			}
		}

		public MenuSprite GetMenuSprite(int spriteIndex)
		{
			return f_menuSprites[spriteIndex];
		}

		public GameObject GetParts(int spriteIndex, string partsName, string parentName = null)
		{
			return f_menuSprites[spriteIndex].GetParts(partsName, parentName);
		}

		public GameObject GetGameObject(int spriteIndex, string partsName = null, string parentName = null)
		{
			return f_menuSprites[spriteIndex].GetGameObject(partsName, parentName);
		}

		///<summary>
		///(ja)対象のメニュースプライトの番号（TARGET_ALL_SPRITE なら全て）
		///</summary>
		private List<int> GetTargetIndexes(int spriteIndex)
		{
			// For example, with three sprites, index 5 or index -2 yields an empty list, so every
			// caller then does nothing. TARGET_ALL_SPRITE skips sprites that are null.
			List<int> indexes = new List<int>();
			if (spriteIndex == TARGET_ALL_SPRITE)
			{
				for (int i = 0; i < f_menuSprites.Count; i++)
				{
					if (f_menuSprites[i] != null)
					{
						indexes.Add(i);
					}
				}
			}
			else if (spriteIndex >= 0 && spriteIndex < f_menuSprites.Count && f_menuSprites[spriteIndex] != null)
			{
				indexes.Add(spriteIndex);
			}
			return indexes;
		}

		//----- (ja)表示 -----

		public virtual void Show()
		{
			Show(TARGET_ALL_SPRITE);
		}

		public virtual void Hide()
		{
			Hide(TARGET_ALL_SPRITE);
		}

		public void Show(int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				// Only a whole-sprite Show clears the hidden flag. Showing a single part leaves
				// that flag alone.
				if (string.IsNullOrEmpty(partsName))
				{
					f_hiddenSprites[indexes[i]] = false;
					f_menuSprites[indexes[i]].Show();
				}
				else
				{
					f_menuSprites[indexes[i]].Show(partsName, parentName);
				}
			}
		}

		public void Hide(int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				if (string.IsNullOrEmpty(partsName))
				{
					// (ja)開く時にまた表示される（閉じている間に隠したメニュー）
					f_hiddenSprites[indexes[i]] = true;
					f_menuSprites[indexes[i]].Hide();
				}
				else
				{
					// Hiding a single part does not set the hidden flag, so Open does not show
					// that part again.
					f_menuSprites[indexes[i]].Hide(partsName, parentName);
				}
			}
		}

		///<summary>
		///(ja)ベースのプレハブを設定する（次にベースを作る時から）
		///</summary>
		public static void SetBaseFileName(string fileName)
		{
			// This setting applies to every menu. If the backdrop already exists, it is reloaded
			// from the new file at once.
			f_baseFileName = fileName;
			if (f_baseSprite != null)
			{
				f_baseSprite.SetData(fileName);
			}
		}

		private void CreateBaseSprite()
		{
			if (f_baseSprite == null)
			{
				f_baseSprite = graphic.AddMenuSprite(typeof(MenuSprite));
				f_baseSprite.SetOwner(null);	// (ja)全メニューで共有：作ったタスクと共には終わらない
				f_baseSprite.SetName("MenuBase");
				// Uses whatever file name was last set, so SetBaseFileName must be called before
				// the first menu is created for the backdrop to load that prefab.
				f_baseSprite.SetData(f_baseFileName);
				// The backdrop stays hidden until some menu calls ShowBase.
				f_baseSprite.Hide();
			}
		}

		public void ShowBase()
		{
			// CreateBaseSprite makes a new backdrop if the shared one is gone.
			CreateBaseSprite();
			f_baseSprite.Show();
		}

		public void HideBase()
		{
			// Does nothing if no backdrop has been created yet.
			if (f_baseSprite != null)
			{
				f_baseSprite.Hide();
			}
		}

		public void SetBaseDepth(int depth)
		{
			CreateBaseSprite();
			// The depth is shared, so the last menu to call this sets it for the backdrop seen by
			// every menu.
			f_baseSprite.SetDepth(depth);
		}

		//----- (ja)パーツ -----

		public void SetText(string text, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				// An empty part name sends the text to the sprite as a whole, through the overload
				// that takes no part name.
				if (string.IsNullOrEmpty(partsName))
				{
					f_menuSprites[indexes[i]].SetText(text);
				}
				else
				{
					f_menuSprites[indexes[i]].SetText(text, partsName, parentName);
				}
			}
		}

		///<summary>
		///(ja)スプライト（アトラスの絵）を変える. buttonChanged ならボタンの押下時などの絵も変える
		///</summary>
		public void SetSprite(string spriteName, int spriteIndex, string partsName = null, string parentName = null, bool buttonChanged = false)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				// With buttonChanged set, ChangeSprite is used with true, so the button's other
				// states also get the new picture.
				if (buttonChanged)
				{
					f_menuSprites[indexes[i]].ChangeSprite(spriteName, partsName, parentName, true);
				}
				else
				{
					f_menuSprites[indexes[i]].SetSprite(spriteName, partsName, parentName);
				}
			}
		}

		public void SetTexture(string textureName, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetTexture(textureName, partsName, parentName);
			}
		}

		public void SetNumberValue(int volume, MenuSprite.AlignmentType alignmentType, bool numberDigitFixed, int spriteIndex, string numberName, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetNumberValue(volume, alignmentType, numberDigitFixed, numberName, parentName);
			}
		}

		public void SetNumberVolume(int volume, int spriteIndex, string numberName, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetNumberVolume(volume, numberName, parentName);
			}
		}

		public void SetDepth(int depth, int spriteIndex = TARGET_ALL_SPRITE, string partsName = null, string parentName = null, bool inChild = false)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetDepth(depth, partsName, parentName, inChild);
			}
		}

		///<summary>
		///(ja)全てのメニュースプライトの、その名前のパーツの描画深度
		///</summary>
		public void SetDepth(int depth, string partsName, string parentName = null)
		{
			SetDepth(depth, TARGET_ALL_SPRITE, partsName, parentName);
		}

		/// <summary>
		/// Reads a single sprite by direct index, so TARGET_ALL_SPRITE cannot be used here.
		/// </summary>
		public int GetDepth(int spriteIndex, string partsName = null, string parentName = null)
		{
			return f_menuSprites[spriteIndex].GetDepth(partsName, parentName);
		}

		public void SetColor(Color color, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetColor(color, partsName, parentName);
			}
		}

		public void SetAlpha(float alpha, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetAlpha(alpha, partsName, parentName);
			}
		}

		public void SetScale(float x, float y, float z, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetScale(x, y, z, partsName, parentName);
			}
		}

		///<summary>
		///(ja)部品の拡大率を time フレームかけて変える
		///</summary>
		public void MoveScale(float x, float y, float z, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].MoveScale(x, y, z, time, mode, loopType, delay, partsName, parentName);
			}
		}

		///<summary>
		///(ja)部品の拡大率が変わっている途中か
		///</summary>
		public bool IsScaleMoving(int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				// Returns true if any target sprite is still scaling. It returns false for an
				// empty target list.
				if (f_menuSprites[indexes[i]].IsScaleMoving(partsName, parentName))
				{
					return true;
				}
			}
			return false;
		}

		public void SetRotation(float x, float y, float z, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetRotation(x, y, z, partsName, parentName);
			}
		}

		//----- (ja)位置 -----

		public Vector3 GetPosition(int spriteIndex, string partsName = null, string parentName = null)
		{
			return f_menuSprites[spriteIndex].GetPosition(partsName, parentName);
		}

		public void SetPosition(Vector3 position, int spriteIndex, string partsName = null, string parentName = null)
		{
			// Splits the vector and forwards it to the float overload, which handles
			// TARGET_ALL_SPRITE.
			SetPosition(position.x, position.y, position.z, spriteIndex, partsName, parentName);
		}

		public void SetPosition(float x, float y, float z, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetPosition(x, y, z, partsName, parentName);
			}
		}

		///<summary>
		///(ja)画面補正（上寄せ、下寄せなど）の後のワールド位置
		///</summary>
		public Vector3 GetPositionTransform(int spriteIndex, string partsName = null, string parentName = null)
		{
			GameObject partsObject = f_menuSprites[spriteIndex].GetGameObject(partsName, parentName);
			// Returns Vector3.zero when the part is not found, which cannot be told apart from a
			// part placed at the world origin.
			return (partsObject != null) ? partsObject.transform.position : Vector3.zero;
		}

		public Vector3 GetPositionOffset(int spriteIndex, string partsName = null, string parentName = null)
		{
			return f_menuSprites[spriteIndex].GetPositionOffset(partsName, parentName);
		}

		public void SetPositionOffset(float x, float y, float z, int spriteIndex, string partsName = null, string parentName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetPositionOffset(x, y, z, partsName, parentName);
			}
		}

		public void SetCorrectionMode(CorrectionMode correctionMode, int spriteIndex = TARGET_ALL_SPRITE)
		{
			// This cast relies on the matching values declared in the CorrectionMode enum above.
			SetCorrectionMode((GraphicObject.CorrectionMode)correctionMode, spriteIndex);
		}

		public void SetCorrectionMode(GraphicObject.CorrectionMode correctionMode, int spriteIndex = TARGET_ALL_SPRITE)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetCorrectionMode(correctionMode);
			}
		}

		///<summary>
		///(ja)メニュースプライトを別のオブジェクト（スクロールのグリッドなど）の子にする
		///</summary>
		public void SetParent(GameObject parent, int spriteIndex)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetParent(parent);
			}
		}

		public void SetRenderTarget(int target, bool inChild = true, int spriteIndex = TARGET_ALL_SPRITE)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetRenderTarget(target, inChild);
			}
		}

		//----- (ja)ボタン -----

		public virtual void EnableButton(int spriteIndex = TARGET_ALL_SPRITE, string buttonName = null)
		{
			// With no arguments, this enables every button on every sprite.
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				if (string.IsNullOrEmpty(buttonName))
				{
					f_menuSprites[indexes[i]].EnableButton();
				}
				else
				{
					f_menuSprites[indexes[i]].EnableButton(buttonName);
				}
			}
		}

		public virtual void DisableButton(int spriteIndex = TARGET_ALL_SPRITE, string buttonName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				if (string.IsNullOrEmpty(buttonName))
				{
					f_menuSprites[indexes[i]].DisableButton();
				}
				else
				{
					f_menuSprites[indexes[i]].DisableButton(buttonName);
				}
			}
		}

		public bool IsButtonDecided(string buttonName, int spriteIndex)
		{
			return f_menuSprites[spriteIndex].IsButtonDecided(buttonName);
		}

		///<summary>
		///(ja)ボタンの音を設定する（buttonName が空なら全てのボタン）.
		///(ja)一部の呼び出しは音とボタンの名前を逆に（MenuSprite.SetButtonSound の順に）渡す：buttonName がどのボタンの名前でもなく、
		///(ja)soundName が空かボタンの名前なら、入れ替えて受け取る
		///</summary>
		public void SetButtonSound(string buttonName, MenuSprite.ButtonStatus buttonStatus, string soundName = null, int spriteIndex = TARGET_ALL_SPRITE)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			// For example, SetButtonSound("tap", status, "Ok") with no button named "tap" and a
			// button named "Ok" swaps the two, so "Ok" gets the sound "tap". With no button named
			// "tap" and a null soundName, "tap" becomes the sound and buttonName becomes null,
			// which means all buttons.
			if (!string.IsNullOrEmpty(buttonName) && !ExistsButton(indexes, buttonName) && (string.IsNullOrEmpty(soundName) || ExistsButton(indexes, soundName)))
			{
				string name = soundName;
				soundName = buttonName;
				buttonName = name;
			}
			for (int i = 0; i < indexes.Count; i++)
			{
				// The arguments are passed in MenuSprite.SetButtonSound order: the sound first,
				// then the status, then the button name.
				f_menuSprites[indexes[i]].SetButtonSound(soundName, buttonStatus, buttonName);
			}
		}

		private bool ExistsButton(List<int> indexes, string buttonName)
		{
			for (int i = 0; i < indexes.Count; i++)
			{
				// Searches every target sprite and compares names exactly. A button found on any
				// one of them makes the name count as a button.
				List<MenuSprite.ButtonInfo> buttonInfos = f_menuSprites[indexes[i]].GetButtonInfoAll();
				for (int j = 0; j < buttonInfos.Count; j++)
				{
					if (buttonInfos[j].buttonObject.name == buttonName)
					{
						return true;
					}
				}
			}
			return false;
		}

		//----- (ja)スクロール -----

		public void EnableScroll(int spriteIndex = TARGET_ALL_SPRITE, string scrollName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				if (string.IsNullOrEmpty(scrollName))
				{
					f_menuSprites[indexes[i]].EnableScroll();
				}
				else
				{
					f_menuSprites[indexes[i]].EnableScroll(scrollName);
				}
			}
		}

		public void DisableScroll(int spriteIndex = TARGET_ALL_SPRITE, string scrollName = null)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				if (string.IsNullOrEmpty(scrollName))
				{
					f_menuSprites[indexes[i]].DisableScroll();
				}
				else
				{
					f_menuSprites[indexes[i]].DisableScroll(scrollName);
				}
			}
		}

		///<summary>
		///(ja)スクロールの中身を並べ直す. scrollReset なら先頭に戻す
		///</summary>
		public void RepositionScroll(string scrollName, bool scrollReset = true, int spriteIndex = TARGET_ALL_SPRITE)
		{
			// The target sprites are repositioned one after another, and each uses the same
			// scrollReset choice.
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].RepositionScroll(scrollName, scrollReset);
			}
		}

		public void DisableScrollSpring(string scrollName, int spriteIndex = TARGET_ALL_SPRITE)
		{
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].DisableScrollSpring(scrollName);
			}
		}

		public void SetScrollClipRange(Vector4 clipRange, int spriteIndex, string scrollName)
		{
			// Like the other clip accessors here, this one indexes directly and has no
			// TARGET_ALL_SPRITE handling.
			f_menuSprites[spriteIndex].SetScrollClipRange(clipRange, scrollName);
		}

		public Vector4 GetScrollClipRange(int spriteIndex, string scrollName)
		{
			return f_menuSprites[spriteIndex].GetScrollClipRange(scrollName);
		}

		public void SetScrollClipOffset(Vector2 clipOffset, int spriteIndex, string scrollName)
		{
			f_menuSprites[spriteIndex].SetScrollClipOffset(clipOffset, scrollName);
		}

		public Vector2 GetScrollClipOffset(int spriteIndex, string scrollName)
		{
			return f_menuSprites[spriteIndex].GetScrollClipOffset(scrollName);
		}

		///<summary>
		///(ja)スクロールをそのスプライトが中央に来るように動かす
		///</summary>
		public void SetScrollCenterOnChild(Sprite sprite, string scrollName, int spriteIndex)
		{
			// Acts only on the sprite at spriteIndex, which must be a valid index.
			f_menuSprites[spriteIndex].SetScrollCenterOnChild(sprite, scrollName);
		}

		public void SetScrollPivot(Sprite.CenterPoint centerPoint, int spriteIndex, string scrollName)
		{
			f_menuSprites[spriteIndex].SetScrollPivot(centerPoint, scrollName);
		}

		///<summary>
		///(ja)スクロールに縦のスクロールバーを付ける
		///</summary>
		public void SetScrollBarOfVertical(string scrollName, GameObject scrollBarObject, int spriteIndex = TARGET_ALL_SPRITE)
		{
			// With the default TARGET_ALL_SPRITE, the same scroll bar object is handed to the
			// scroll of that name on every sprite.
			List<int> indexes = GetTargetIndexes(spriteIndex);
			for (int i = 0; i < indexes.Count; i++)
			{
				f_menuSprites[indexes[i]].SetScrollBarOfVertical(scrollName, scrollBarObject);
			}
		}
	}
}
