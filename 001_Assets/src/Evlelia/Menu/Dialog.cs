/*
 * Runs the shared lifecycle for modal dialogs built on MenuEx. On ready it records which of
 * back-key groups 0 to 9 were enabled and disables them all. Once opening finishes it enables
 * group C and enters the menu-select phase, which turns the buttons on. A button decision stores
 * the button's name and sprite index, disables the buttons and group C, and closes the dialog when
 * AutoClose is set. On close it re-enables the recorded groups, hides the base and exits with
 * f_exitCode, which each subclass sets in its own OnClosed before calling this one.
 */
using UnityEngine;
namespace Evlelia {
	/// <summary>
	/// ダイアログ
	/// </summary>
	public abstract class Dialog : MenuEx {
		/// <summary>
		/// 決定時に自動で閉じるかを示す値。
		/// </summary>
		public enum DecideOption {
			/// <summary>
			/// 自動で閉じない。
			/// </summary>
			None,
			/// <summary>
			/// 自動で閉じる。
			/// </summary>
			AutoClose,
			/// <summary>
			/// Ready and Invalid share None's value, so a dialog given either one does not close
			/// itself when a button is decided.
			/// </summary>
			Ready = None,
			Invalid = None,
		}
		
		private const int PHASE_IDLE = 0;        // アイドル
		private const int PHASE_MENU_SELECT = 1; // メニュー選択
		
		protected const int MENU_WINDOW = 0; // ウィンドウ
		
		protected const int MENU_NUM = 1;       // メニュー数

		// メニュー選択時
		protected bool f_menuDecided;
		protected string f_decidedButtonName;
		/// <summary>
		/// A value of -1 means no button has been decided yet, and GetDecidedObject returns null
		/// while it stays there.
		/// </summary>
		protected int f_decidedButtonIndex = -1;

		/// <summary>
		/// Because the default is AutoClose, OnButtonDecided closes the dialog unless
		/// SetDecideOption changes this before a decision.
		/// </summary>
		protected DecideOption f_decideOption = DecideOption.AutoClose;

		// backKeyStatus[i]はバックキーグループiの状態を記録する。
		// Close()時に再開する必要があるBackKeyGroupを決定するのに用いる。
		protected bool[] f_backKeyStatus = new bool[10];


		protected Dialog() {}

		public override void OnUpdate() {
			base.OnUpdate();
			
			int phase = GetPhase();
			switch(phase) {
			case PHASE_MENU_SELECT: _MenuSelect(); break;
			}
		}

		protected override void OnReady() {
			SetName("Dialog");

			SetBackKeyGroup(BackKeyGroup.C);
			
			// The code stays -1 unless a subclass maps the decided button name to a code before
			// closing.
			f_exitCode = -1;

			// Each group's state is saved before it is disabled, so OnClosed turns back on only
			// the groups that were enabled before the dialog.
			for(int i=0;i<10;i++) {
				f_backKeyStatus[i]=Task.CheckBackKeyEnabled((BackKeyGroup)i);
				Task.DisableBackKey((BackKeyGroup)i);
			}
		}

		protected override void OnLoaded(int groupNo) {
			Menu.f_baseSprite.SetDepth(1024);
		}
		
		protected override void OnOpen(int groupNo) {
			base.OnOpen(groupNo);
			ShowBase();
		}

		protected override void OnOpened(int groupNo) {
			// Group C was disabled in the OnReady loop along with the others, and it is enabled
			// only once opening completes.
			Task.EnableBackKey(BackKeyGroup.C);
			
			if (f_onEventBegin != null) {
				f_onEventBegin(GetName());
			}
			// Entering this phase makes OnUpdate call _MenuSelect, which enables the buttons on
			// its first update.
			SetPhase(PHASE_MENU_SELECT);
		}

		protected override void OnClose(int groupNo) {
			base.OnClose(groupNo);

			Task.DisableBackKey(BackKeyGroup.C);
			f_menuDecided = false;
		}

		protected override void OnClosed(int groupNo) {
			// バックキーは再開の必要があるバックキーグループにのみ実施する。
			for(int i=0;i<10;i++) {
				if(f_backKeyStatus[i]){
					EnableBackKey((BackKeyGroup)i);
				}
			}
			
			// Exit runs last, after the back keys are restored and the base is hidden, using the
			// code the subclass stored.
			HideBase();
			Exit(f_exitCode);
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex) {
			f_decidedButtonName = buttonName;
			f_decidedButtonIndex = spriteIndex;
			
			f_menuDecided = true;
			
			// Buttons and group C are disabled at once, so nothing can be decided again before the
			// close completes.
			DisableButton();
			Task.DisableBackKey(BackKeyGroup.C);
			
			if (f_decideOption == DecideOption.AutoClose) {
				Close(0);
			}
		}

		private void _MenuSelect() {
			// Phase time 0 is the first update after the phase is set, so this reset runs once
			// each time the phase is entered.
			if (GetPhaseTime() == 0) {
				EnableButton();
				f_decidedMenuItem = -1;
				
				f_menuDecided = false;
			}
		}

		public bool IsClosed() {
			// A dialog that is still opening is not reported as closed, because its phase becomes
			// the select phase only in OnOpened.
			if (IsOpening()) {
				return false;
			}
			return GetPhase() == PHASE_IDLE;
		}

		// メニューが決定されたかを返す
		public override bool IsMenuDecided() {
			return f_menuDecided;
		}

		public GameObject GetDecidedObject() {
			if(f_decidedButtonIndex > -1 && f_menuSprites != null) {
				// The stored sprite index picks the menu sprite, and the stored name picks the
				// button part within it.
				return f_menuSprites[f_decidedButtonIndex].GetParts("button", f_decidedButtonName);
			}
			return null;
		}

		public void SetDecideOption(DecideOption decideOption) {
			f_decideOption = decideOption;
		}

		/// <summary>
		/// イベントが始まったり、終わったりしたタイミングで自身に設定されたデリゲートが呼び出されるように設定する。
		/// </summary>
		/// <param name="onEventBegin">イベント開始時のデリゲート</param>
		/// <param name="onEventEnded">イベント終了時のデリゲート</param>
		public override void SetEvent(EventCallback onEventBegin, EventCallback onEventEnded) {
			this.f_onEventBegin = onEventBegin;
			this.f_onEventEnded = onEventEnded;
		}

		/// <summary>
		/// ベース画像のスケールを変更する。
		/// </summary>
		/// <param name="scale">x,yに画像の縮尺率を入れる。</param>
		public void SetBaseSpriteScale(Vector3 scale) {
			if (Menu.f_baseSprite != null) {
				Menu.f_baseSprite.SetScale(scale.x, scale.y, 1f);
			}
		}

		/// <summary>
		/// This hides the MenuEx method. The base sprite is retargeted even after exit, but the
		/// menu sprites are retargeted only while the dialog has not exited.
		/// </summary>
		public new void SetRenderTarget(int target, bool inChild = true, int spriteIndex = -1) {
			if (Menu.f_baseSprite != null) {
				Menu.f_baseSprite.SetRenderTarget(target, inChild);
			}
			if (!IsExited()) {
				base.SetRenderTarget(target, inChild, spriteIndex);
			}
		}
	}
}
