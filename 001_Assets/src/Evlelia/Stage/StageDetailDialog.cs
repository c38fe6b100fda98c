/*
 * Shows a stage's detail popup before play and turns the player's choice into an exit code.
 * OnReady looks up the stage, its mission status and its area status, queues the needed textures
 * and prefabs, and requests the load. OnLoaded attaches and layers the prefabs and ends by calling
 * Open. OnOpen fills in the texts, sprites and textures, and OnOpened enables input according to
 * the tutorial state. A button press, the back key or a tap outside the window stores
 * f_decidedButtonName and closes the dialog, and OnClosed maps that name to f_exitCode.
 */
namespace Evlelia {
	using UnityEngine;

	public class StageDetailDialog : Dialog {
		/// <summary>
		/// The MENU_ constants 0 to 3 follow the order in which OnLoaded attaches the prefabs: the
		/// popup and close button from this array, then the play button, then the story button.
		/// </summary>
		public static readonly string[] MenuNames = new string[] {
			"MenuPrefabs/area/popup_stage_info",
			BUTTON_NAME_CLOSE,
		};

		/// <summary>
		/// OnClosed sets one of these codes. EXIT_CODE_BUY is used when a play button was pressed
		/// while stamina was short.
		/// </summary>
		public const int EXIT_CODE_PLAY = 0;
		public const int EXIT_CODE_BUY = 1;
		public const int EXIT_CODE_BACK = 2;
		public const int EXIT_CODE_STORY = 3;

		/// <summary>
		/// UpdateTouch treats a touch at x &lt;= -450 or x &gt;= 450 as outside the window. For
		/// example, x = -500 counts as outside and x = 0 does not.
		/// </summary>
		private const int WINDOW_LIMIT_LEFT = -450;
		private const int WINDOW_LIMIT_RIGHT = 450;

		private const int MENU_DETAIL = 0;
		private const int MENU_CLOSE = 1;
		private const int MENU_PLAY = 2;
		private const int MENU_STORY = 3;

		/// <summary>
		/// The large play button is the default. The small play and story pair replaces it once the
		/// stage has been cleared and has event files.
		/// </summary>
		private const string BUTTON_NAME_PLAY = "MenuPrefabs/common/button_play_guts";
		private const string BUTTON_NAME_PLAY_SMALL = "MenuPrefabs/area/button_play_small";
		private const string BUTTON_NAME_STORY_SMALL = "MenuPrefabs/area/button_story_small";
		private const string BUTTON_NAME_CLOSE = "MenuPrefabs/common/button_close";

		/// <summary>
		/// Challenge row i uses two labels, text_(i+1) and text_(i+1+3). With a value of 3 that
		/// gives text_1 to text_3 and text_4 to text_6.
		/// </summary>
		private static readonly int CHALLENGE_REQUIREMENT_MAX = 3;
		private static readonly int TARGET_ATTRIBUTE_MAX = 3;

		/// <summary>
		/// This dark grey dims attribute icons whose appearance flag is false.
		/// </summary>
		private static readonly Color COLOR_INVALID_ATTRIBUTE = new Color(50f / 255f, 50f / 255f, 50f / 255f);

		/// <summary>
		/// These fields are filled in OnReady and read by every later callback. f_stageStatus stays
		/// null when the area has no saved status.
		/// </summary>
		private StageInfo f_stageInfo;
		private ServerSaveData.StageStatus f_stageStatus;
		private ServerSaveData.StageMissionStatus f_stageMissionStatus;
		private string f_playButtonName;
		private string f_storyButtonName;

		/// <summary>
		/// This value is computed once in OnReady and is not refreshed while the dialog is open.
		/// </summary>
		private bool f_staminaLacked;

		/// <summary>
		/// This flag gates UpdateTouch. It becomes true only in the non-tutorial branch of OnOpened
		/// and is cleared on any decision.
		/// </summary>
		private bool f_touchControlEnabled;
		/// <summary>
		/// This field tracks whether the current touch began outside the window. None means no
		/// outside tap is in progress.
		/// </summary>
		private TouchPanel.TouchStatus f_touchStatus;

		//============================================================
		//更新
		//============================================================
		public override void OnUpdate() { //毎回通る
			base.OnUpdate();

			UpdateTouch();
		}

		//============================================================
		//ダイアログ
		//============================================================
		protected override void OnReady() { //準備が完了した後に
			base.OnReady();

			SetName("StageDetailDialog"); //名前

			// Work.playStageID must already name the stage before the dialog becomes ready.
			f_stageInfo = Data.GetStageInfo(Work.playStageID);  //ゲームデータから、ステージの情報を

			// Stamina is lacking only when the cost is higher than what the player has. For
			// example, a cost of 10 with 8 stamina sets this flag, while a cost of 10 with 10
			// stamina does not.
			f_staminaLacked = (f_stageInfo.useStamina > Work.serverSaveData.stamina); //スタミナが足りていなければ真

			f_stageMissionStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);  //セーブデータから、ミッションの達成状況を取り出して

			// Survival stages carry a reward for each of the first three missions, while other
			// stages carry one reward on the mission status itself.
			if (f_stageInfo.gameClearType == Define.GameClearType.SURVIVAL) { //生存タイプであれば
				for (int i = 0; i < 3; i++) {
					resourceLoader.LoadRsTexture(GetIconTextureName((Define.RewardType)f_stageMissionStatus.missionStatusList[i].rewardType, f_stageMissionStatus.missionStatusList[i].rewardID), null); //テクスチャーをロードする
				}
			} else {
				resourceLoader.LoadRsTexture(GetIconTextureName((Define.RewardType)f_stageMissionStatus.rewardType, f_stageMissionStatus.rewardID), null); //ロードする、テクスチャ
			}

			resourceLoader.LoadRsPrefab(MenuNames, null); //ロードする、PREFA

			// When there is no area status, f_stageStatus stays null and the stage is treated as
			// never cleared.
			ServerSaveData.AreaStatus areaStatus = Work.serverSaveData.GetAreaStatus(f_stageInfo.areaID);  //セーブデータから、地形状況を受け取って

			if (areaStatus != null) {
				f_stageStatus = areaStatus.GetStageStatus(f_stageInfo.ID);  //ステージごとにあって
			}

			f_playButtonName = BUTTON_NAME_PLAY; //初期化
			// The play and story buttons are switched to the small pair only after a first clear,
			// and only when event file slot 0 or slot 2 is non-empty. Otherwise f_storyButtonName
			// stays null, and the later code uses null to mean "no story button".
			if (f_stageStatus != null && f_stageStatus.firstClearDateTime > 0) {
				if (f_stageInfo.eventFileNames[0] != string.Empty || f_stageInfo.eventFileNames[2] != string.Empty) {
					f_playButtonName = BUTTON_NAME_PLAY_SMALL;
					f_storyButtonName = BUTTON_NAME_STORY_SMALL;
				}
			}

			resourceLoader.LoadRsPrefab(f_playButtonName, null); //ロードする、PREFA

			if (f_storyButtonName != null) { //ストーリーがあればロードせよ、PREFA
				resourceLoader.LoadRsPrefab(f_storyButtonName, null);
			}

			Load(MENU_DETAIL); //メニューダイアログをロードする
		}

		protected override void OnLoaded(int groupNo) { //ロードされたら
			// MenuNames is attached first so that the popup and close button get indices 0 and 1,
			// ahead of play and story.
			AddData(MenuNames, MENU_DETAIL, true, true, true); //メニューダイアログを元の親にくっつける

			AddData(f_playButtonName, MENU_DETAIL, true, true); //メニューダイアログを元の親にくっつける

			if (f_storyButtonName != null) {
				AddData(f_storyButtonName, MENU_DETAIL, true, true); //メニューダイアログを元の親にくっつける
			}

			// Drawing layers are set here: the base sprite is at 1024 (set in OnOpen), the popup
			// at 1025, its named children at 1026 to 1027, play and story at 1028, and close at
			// 1029. The tutorial finger at 1034 draws above all of them.
			SetDepth(1025, MENU_DETAIL); //深度を変更する、メニューダイアログ更
			SetDepth(1026, MENU_DETAIL, "task_message", null);
			SetDepth(1027, MENU_DETAIL, "icon_dart", null);
			SetDepth(1027, MENU_DETAIL, "icon_check", null);
			SetDepth(1027, MENU_DETAIL, "icon_achievement", null);
			SetDepth(1027, MENU_DETAIL, "ui1", null);
			SetDepth(1027, MENU_DETAIL, "ui2", null);
			SetDepth(1027, MENU_DETAIL, "challenge_message", null);
			SetDepth(1027, MENU_DETAIL, "attribute", null);
			SetDepth(1029, MENU_CLOSE); //深度を変更する
			SetDepth(1028, MENU_PLAY); //深度を変更する
			if (f_storyButtonName != null) {
				SetDepth(1028, MENU_STORY); //深度を変更する
			}
			// The ui1 layout lists tasks for normal stages, and ui2 is the survival layout.
			if (f_stageInfo.gameClearType == Define.GameClearType.SURVIVAL) {
				Hide(MENU_DETAIL, "ui1", null);  //タスクのタグをかくす
				Show(MENU_DETAIL, "ui2", null);  //生存タグを表す
			} else {
				Show(MENU_DETAIL, "ui1", null); //表示する
				Hide(MENU_DETAIL, "ui2", null); //隠す
			}

			// When stamina is short, no decision sound is set on play. Pressing play still closes
			// the dialog, and OnClosed then reports EXIT_CODE_BUY.
			if (!f_staminaLacked) {
				SetButtonSound(f_playButtonName, MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION2, MENU_PLAY);  //ボタンの音を設定する、ゲームスタート決定
			}
			SetButtonSound(BUTTON_NAME_CLOSE, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_CLOSE);  //ボタンの音を設定する、閉じる決

			// The stamina cost is shown on the play button itself, right-aligned.
			SetNumberValue(f_stageInfo.useStamina, MenuSprite.AlignmentType.Right, false, MENU_PLAY, "number_00_2", null); // 設定せよ、数字、ゲーム開始

			Open(MENU_DETAIL); //OPEN
		}

		protected override void OnOpen(int groupNo) { //OPENS

			base.OnOpen(groupNo); //メインのOPENを通せ

			Menu.f_baseSprite.SetDepth(1024, false); //深度を変更する

			// maxLen is 6 because "999999" has six characters, so the format "{0:D6}" renders a
			// zero score as "000000".
			int maxNum = 999999; //数の最大値
			int maxLen = maxNum.ToString().Length;

			// Survival clear marks are hidden here and shown again further below, one for each
			// cleared mission. A mission whose reward has no texture name has its icon hidden.
			if (f_stageInfo.gameClearType == Define.GameClearType.SURVIVAL) { //生存タイプであれば
				for (int i = 0; i < 3; i++) {
					Hide(MENU_DETAIL, "clear_mission_" + (i + 1), null); //かくせよ

					string fileName = GetIconTextureName((Define.RewardType)f_stageMissionStatus.missionStatusList[i].rewardType, f_stageMissionStatus.missionStatusList[i].rewardID); //補足されたイテｍのファイル名を取得
					if (fileName != null) {
						SetTexture(fileName, MENU_DETAIL, "null_item_icon_" + (i + 1), null); //設置されたテクスチャー
					} else {
						Hide(MENU_DETAIL, "null_item_icon_" + (i + 1), null); //隠す
					}

					SetText(Data.ReplaceString(Data.GetSystemText("390020"), "num", "" + f_stageMissionStatus.missionStatusList[i].numRewards), MENU_DETAIL, "text_item_" + (i + 1), null); //セットせよ、テキスト、gftデータシステムテキスト、数をf.ステージミッションステータス
				}
				SetText(string.Format("{0:D" + maxLen + "}", 0), MENU_DETAIL, "text_score_1", null);  //スコアだけは設定せよ
			} else { // それ以外は
				for (int i = 0; i < 3; i++) {
					Hide(MENU_DETAIL, "shuriken_" + (i + 1), null);  //かくせよ
					Hide(MENU_DETAIL, "stamp_" + (i + 1), null);  //かくせよ
					// The target sprite name is missionStampName with "_target" appended. It is
					// set on the parts "1" to "3" under icon_dart.
					SetSprite(f_stageInfo.missionStampName + "_target", MENU_DETAIL, "" + (i + 1), "icon_dart", true);  //セットせよ、スプライト
				}
				string fileName = GetIconTextureName((Define.RewardType)f_stageMissionStatus.rewardType, f_stageMissionStatus.rewardID); //補足されたイテｍのファイル名を取得
				if (fileName != null) {
					SetTexture(fileName, MENU_DETAIL, "null_item_icon", null); // セットせよ、テクスチャ、メニューダイアログ定数、ヌルイテムアイコン
				} else {
					Hide(MENU_DETAIL, "null_item_icon", null); //隠す
				}

				SetText(GetRewardItemNumText((Define.RewardType)f_stageMissionStatus.rewardType, f_stageMissionStatus.numRewards), MENU_DETAIL, "text_item", null); // テキストを更新する
			}
			// The stamp stays hidden unless a survival high score exists or at least one normal
			// mission is cleared.
			Hide(MENU_DETAIL, "stamp", null); //スタンプを隠す

			if (f_stageMissionStatus != null) { // もしf.ステージミッションステータスが存在している場合
				for (int i = 0; i < f_stageMissionStatus.missionStatusList.Count; i++) {
					StageMissionInfo stageMissionInfo = Data.GetStageMissionInfo(f_stageMissionStatus.missionStatusList[i].ID);
					// Each mission name goes under ui2 or ui1, whichever layout was made visible
					// in OnLoaded.
					SetText(stageMissionInfo.name, MENU_DETAIL, "text_task_" + (i + 1), (f_stageInfo.gameClearType == Define.GameClearType.SURVIVAL) ? "ui2" : "ui1");
				}

				// stampNum counts cleared missions, and stamps are shown in sequence no matter
				// which mission was cleared. For example, if missions 1 and 3 are cleared, stamps
				// _1 and _2 appear, checks appear on missions 1 and 3, and stamp_verygood is
				// chosen.
				int stampNum = 0;
				for (int i = 0; i < 3; i++) { //三回回す
					if (f_stageMissionStatus.missionStatusList[i].cleared) { //もしクリアだった場合
						if (f_stageInfo.gameClearType == Define.GameClearType.SURVIVAL) { // m.ゲームクリアタイプが生存だった場合
							Show(MENU_DETAIL, "clear_mission_" + (i + 1), null); // 隠しているUIを再度表示
						} else {
							Show(MENU_DETAIL, f_stageInfo.missionStampName + "_" + (stampNum + 1), null);
							stampNum++;
							SetSprite("icon_check_on", MENU_DETAIL, "check_mission_" + (i + 1), "ui1", true);
						}
					}
				}

				if (f_stageInfo.gameClearType == Define.GameClearType.SURVIVAL) {
					if (f_stageStatus != null && f_stageStatus.highScore > 0) {
						Show(MENU_DETAIL, "stamp", null); // 文字を表す
						// The high score uses group separators from the current culture, so 12345
						// shows as "12,345" under an English culture.
						SetText(string.Format("{0:#,0}", f_stageStatus.highScore), MENU_DETAIL, "text_score_1", null); // 勝ってるのなら

					} else {
						SetText(string.Format("{0:D" + maxLen + "}", 0), MENU_DETAIL, "text_score_1", null); //　負けてるのならスコア0を出せ
					}
				} else {
					if (stampNum > 0) {
						Show(MENU_DETAIL, "stamp", null); //　クリア時には
					}
					// With stampNum 0 no case matches, and the stamp stays hidden.
					switch (stampNum) {
						case 1: // 一個押してる場合はグットだせ
							SetSprite("stamp_good", MENU_DETAIL, "stamp", null, true); //スタンプを置け
							break;
						case 2:
							SetSprite("stamp_verygood", MENU_DETAIL, "stamp", null, true);
							break;
						case 3:
							SetSprite("stamp_excellent", MENU_DETAIL, "stamp", null, true);
							break;
					}
				}
			}

			if (f_staminaLacked) { //もしもスタミナが足りていない場合、
				SetText(Data.GetSystemText("206020"), MENU_DETAIL, "text_guts", null);
			} else {
				// The text fills in the current stamina and the stamina left after paying. For
				// example, 30 stamina with a cost of 10 fills in "30" and "20".
				string text = Data.GetSystemText("206010"); //スタミナが足りていてる場合は、
				text = Data.ReplaceString(text, "nowStamina", Work.serverSaveData.stamina.ToString());
				text = Data.ReplaceString(text, "afterStamina", (Work.serverSaveData.stamina - f_stageInfo.useStamina).ToString()); //アフターのあとスタミナから使われたスタミナを引いた値を出せ。
				SetText(text, MENU_DETAIL, "text_guts", null); //最終的な表示を決定して表現する

			}
			// ---------------------  外枠の表示 ---------------------

			SetSprite(f_stageInfo.stageNoSpriteName, MENU_DETAIL, "stage_number", null, true);

			StageLimitInfo stageLimitInfo = Data.GetStageLimitInfo(f_stageInfo.limitID); //リミットした情報を得てしていせよ
			// && binds tighter than ||, so the limits are skipped when there is no limit info,
			// when the range is NONE, or when the range is FIRST_ONLY and the stage is already
			// cleared. In those cases the loop starts at i = 1, hiding rows 2 and 3, and row 1
			// shows a fixed system text instead. A FIRST_ONLY stage that was never cleared goes to
			// the else branch.
			if (stageLimitInfo == null || f_stageInfo.limitEffectiveRange == Define.EffectiveRange.NONE || f_stageInfo.limitEffectiveRange == Define.EffectiveRange.FIRST_ONLY && f_stageStatus != null && f_stageStatus.firstClearDateTime > 0) {
				for (int i = 1; i < CHALLENGE_REQUIREMENT_MAX; i++) {
					Hide(MENU_DETAIL, "text_" + (i + 1), "challenge_message"); // テキストを隠せ
					Hide(MENU_DETAIL, "text_" + (i + CHALLENGE_REQUIREMENT_MAX + 1), "challenge_message");
				}

				SetText(Data.GetSystemText("206070"), MENU_DETAIL, "text_1", "challenge_message");
 			} else { // それ以外に入る情報がある場合
				// Each limit name fills its row, and an empty name hides both labels of that row.
				// The loop runs over names.Length, not CHALLENGE_REQUIREMENT_MAX.
				for (int i = 0; i < stageLimitInfo.names.Length; i++) {
					if (string.IsNullOrEmpty(stageLimitInfo.names[i])) {
						Hide(MENU_DETAIL, "text_" + (i + 1), "challenge_message");
						Hide(MENU_DETAIL, "text_" + (i + CHALLENGE_REQUIREMENT_MAX + 1), "challenge_message");
					} else {
						SetText(stageLimitInfo.names[i], MENU_DETAIL, "text_" + (i + 1), "challenge_message");
					}
				}
			}

			// The first three appearance flags color attribute_1 to attribute_3 white when true
			// and dim grey when false.
			for (int j = 0; j < TARGET_ATTRIBUTE_MAX; j++) {
				if (f_stageInfo.appearanceAttributes[j]) {
					SetColor(Color.white, MENU_DETAIL, "attribute_" + (j + 1), "attribute");
				} else {
					SetColor(COLOR_INVALID_ATTRIBUTE, MENU_DETAIL, "attribute_" + (j + 1), "attribute");
				}
			}

			SetNumberValue(f_stageInfo.recommendLevel, MenuSprite.AlignmentType.Right, false, MENU_DETAIL, "number_00_1", "level"); // 表示する、数値

			// Without a story button, play sits at null_button. With one, story takes the left
			// anchor and play takes the right anchor.
			if (f_storyButtonName == null) {

				SetPosition(GetPosition(MENU_DETAIL, "null_button"), MENU_PLAY, f_playButtonName); // メニューダイアログにNULLボタンをおいてプレイボタンに表示せよ

			} else { // それ以外は

				SetPosition(GetPosition(MENU_DETAIL, "null_button_l"), MENU_STORY, f_storyButtonName);

				SetPosition(GetPosition(MENU_DETAIL, "null_button_r"), MENU_PLAY, f_playButtonName); //メニューダイアルの右ボタンを置いてそこに、プレイボタン

			}

			SetPosition(GetPosition(MENU_DETAIL, "null_button_close"), MENU_CLOSE, null); // 閉じるボタンをそのまま表示

		}

		protected override void OnOpened(int groupNo) {

			// In tutorial 1, the play button is enabled later, in OnTutorialPageEnded at phase 4.
			// Both tutorial branches leave touch control off and set no back key. The tutorial 31
			// branch enables only the play button and points the finger at it.
			if (Work.serverSaveData.IsPlayableTutorialID(1)) {
				SetTutorialID(1, 4, 1);
			} else if (Work.serverSaveData.IsPlayableTutorialID(31)) {
				EnableButton(MENU_PLAY, f_playButtonName); // ボタンを使用可能
				Vector3 worldPos = GetPositionTransform(MENU_PLAY, "button");
				Work.tutorial.OpenFingerLow(worldPos, 1034);

			} else {
				f_touchControlEnabled = true; //　タッチ操作ができるのための
				EnableButton(); //　他の全ボタンを有効に
 				Task.EnableBackKey(Task.BackKeyGroup.C); // BGKEYをセットして
			}
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex) { // ボタンが押されたらここが呼ばれるよん
			// The name is stored before Close so that OnClosed can pick the exit code. Clearing
			// touch control and disabling the buttons stops a second decision while the dialog is
			// closing.
			f_decidedButtonName = buttonName;
			f_touchControlEnabled = false; // タッチ操作を禁止
			DisableButton();
			Close(MENU_DETAIL); // メニューダイアログ定数
			// The tutorial pointers are closed when play is chosen during either tutorial. The
			// wipe-out starts only for a play that can proceed, or for story. Close, and play with
			// short stamina, leave without a wipe.
			if (f_decidedButtonName == f_playButtonName) {
				if (Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31)) {
					Work.tutorial.CloseTap();
					Work.tutorial.CloseFingerLow();
				}
				if (!f_staminaLacked) {
					Work.wipe.WipeOut(f_menuSprites[spriteIndex].GetParts("button", buttonName));
				}
			} else if (f_decidedButtonName == f_storyButtonName) {
				Work.wipe.WipeOut(f_menuSprites[spriteIndex].GetParts("button", buttonName));
			}
		}

		protected override void OnTutorialPageEnded(int tutorialID, int phaseNo) {
			if (tutorialID == 1 && phaseNo == 4) {
				EnableButton(MENU_PLAY, f_playButtonName);
				Vector3 worldPos = GetPositionTransform(MENU_PLAY, "button");
				Work.tutorial.OpenFingerLow(worldPos, 1034);
			}
		}
		protected override void OnClosed(int groupNo) {
			// Both play buttons give BUY or PLAY depending on stamina. Story gives STORY and fades
			// out the stream over 0.5 seconds. Close gives BACK. The code is set before
			// base.OnClosed runs.
			switch (f_decidedButtonName) {
				case BUTTON_NAME_PLAY:
				case BUTTON_NAME_PLAY_SMALL:
					f_exitCode = f_staminaLacked ? EXIT_CODE_BUY : EXIT_CODE_PLAY;
					break;
				case BUTTON_NAME_STORY_SMALL:
					f_exitCode = EXIT_CODE_STORY;
					sound.stream.Stop(Work.soundChannel, 0.5f, SoundObject.FadeMode.OutStop);
					break;
				case BUTTON_NAME_CLOSE:
					f_exitCode = EXIT_CODE_BACK;
					break;
			}
			base.OnClosed(groupNo);
		}

		/// <summary>
		/// The back key behaves like the close button. The cancel sound is played directly here.
		/// </summary>
		protected override void OnBackKey() {
			sound.effect.PlayOneShot(Constant.SE_CANCEL, 0, 1.0f, 1.0f, 0f);
			f_decidedButtonName = BUTTON_NAME_CLOSE;
			Close(MENU_DETAIL);
		}

		//============================================================
		//独自UIの基盤 ---------------------- ↓↓↓↓↓ 独自UIの基盤  ↓↓↓↓↓  -------------------------------
		//============================================================

		//============================================================
		/// <summary>
		/// タッチの更新
		/// </summary>
		//============================================================
		private void UpdateTouch() {
			// A Began touch outside the window records Began. Moved outside advances Began to
			// Moved, and Moved inside clears the status to None. Ended outside while Began or
			// Moved plays the cancel sound and closes as Back. Canceled or Out clears the status.
			// For example, a touch that begins at x = -500, moves to x = 0 and ends at x = -500
			// does not close the dialog.
			if (f_touchControlEnabled) {
				Vector3 touchPos = input.touchPanel.GetTouchPosition(TouchPanel.TouchNo.NUMBER_1);

				switch (input.touchPanel.GetTouchStatus(TouchPanel.TouchNo.NUMBER_1)) {
					case TouchPanel.TouchStatus.Began:
						if (touchPos.x <= WINDOW_LIMIT_LEFT || touchPos.x >= WINDOW_LIMIT_RIGHT) {
							f_touchStatus = TouchPanel.TouchStatus.Began;
						}
						break;
					case TouchPanel.TouchStatus.Moved:
						if (touchPos.x <= WINDOW_LIMIT_LEFT || touchPos.x >= WINDOW_LIMIT_RIGHT) {
							if (f_touchStatus == TouchPanel.TouchStatus.Began) {
								f_touchStatus = TouchPanel.TouchStatus.Moved;
							}
						} else {
							f_touchStatus = TouchPanel.TouchStatus.None;
						}
						break;
					case TouchPanel.TouchStatus.Ended:
						if (touchPos.x <= WINDOW_LIMIT_LEFT || touchPos.x >= WINDOW_LIMIT_RIGHT) {
							if (f_touchStatus == TouchPanel.TouchStatus.Began || f_touchStatus == TouchPanel.TouchStatus.Moved) {
								sound.effect.Play(Constant.SE_CANCEL, 0, false, 0, 1.0f, 1.0f, 0f, Sound.Effect.Channel.Error);
								f_touchControlEnabled = false;
								DisableButton();
								f_decidedButtonName = BUTTON_NAME_CLOSE;
								Close(MENU_DETAIL);
							}
						}
						break;
					case TouchPanel.TouchStatus.Canceled:
					case TouchPanel.TouchStatus.Out:
						f_touchStatus = TouchPanel.TouchStatus.None;
						break;
				}
			}
		}

		/// <summary>
		/// Four reward types take their path from the reward icon table keyed by the type. ITEM
		/// uses rewardID to look up the item's icon. Any other type returns null, and the callers
		/// then hide the icon.
		/// </summary>
		private string GetIconTextureName(Define.RewardType rewardType, int rewardID) {
			switch (rewardType) {
				case Define.RewardType.SICK_ROOM:
				case Define.RewardType.EXPERIENCE_COUNT:
					RewardIconInfo rewardIconInfo = Data.GetRewardIconInfo((int)rewardType); //リワードアイコンからゲットしてＤＡＴＡを取り出す
					return "Textures/" + rewardIconInfo.dailyMissionPath;
				case Define.RewardType.MANI: //金
				case Define.RewardType.GOLD: //コイン
					RewardIconInfo rewardIconInfo2 = Data.GetRewardIconInfo((int)rewardType);  //おなじ報酬ゲット
					return "Textures/" + rewardIconInfo2.dailyMissionPath; //これも
				case Define.RewardType.ITEM: //アイテムの場合
					ItemInfo itemInfo = Data.GetItemInfo(rewardID);  //アイテムの情報をゲットして
					return "Textures/" + itemInfo.iconFilePath;
				default:
					return null;
			}
		}

		/// <summary>
		/// The two count-only types show the bare number, and the other known types put the number
		/// into a system text at "num". An unknown type shows "0".
		/// </summary>
		private string GetRewardItemNumText(Define.RewardType rewardType, int numRewards) {
			switch (rewardType) {
				case Define.RewardType.SICK_ROOM:
				case Define.RewardType.EXPERIENCE_COUNT:
					return numRewards.ToString();
				case Define.RewardType.MANI:
					return Data.ReplaceString(Data.GetSystemText("101010"), "num", numRewards.ToString());
				case Define.RewardType.GOLD:
					return Data.ReplaceString(Data.GetSystemText("101020"), "num", numRewards.ToString());
				case Define.RewardType.ITEM:
					return Data.ReplaceString(Data.GetSystemText("101030"), "num", numRewards.ToString());
				default:
					return "0";
			}
		}
	}
}
