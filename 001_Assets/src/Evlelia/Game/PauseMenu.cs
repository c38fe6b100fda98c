/*
 * Builds the two-page pause screen shown during a stage and handles its buttons, sliders and back
 * key. OnReady loads five menu prefabs whose array positions match the MENU_* indices. It fills
 * page one with mission progress in either the cleared or the failed layout, fills page two with
 * volume sliders, and parks page two one screen width to the right. The page buttons slide both
 * pages together, and OnUpdate unlocks input once both have stopped. Resume, the back key and a
 * confirmed give-up record the choice in f_decidedMenuItem and write the slider volumes to device
 * save data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// ポーズメニュー
	/// </summary>
	public class PauseMenu : Menu
	{
		#region 定数
		/// <summary>
		/// メニューアイテム名 : ゲームに戻る
		/// </summary>
		public static readonly int MENU_ITEM_RESUME = 0;

		/// <summary>
		/// メニューアイテム名 : ミッションをあきらめる
		/// </summary>
		public static readonly int MENU_ITEM_GIVE_UP = 1;

		/// <summary>
		/// メニュー名 : ゲームに戻る
		/// </summary>
		private const string BUTTON_NAME_RESUME = "button_restart";

		/// <summary>
		/// メニュー名 : ミッションをあきらめる
		/// </summary>
		private const string BUTTON_NAME_GIVE_UP = "button_cancel";

		/// <summary>
		/// メニュー名 : ページ右切替
		/// </summary>
		private const string BUTTON_NAME_RIGHT = "button_right";

		/// <summary>
		/// メニュー名 : ページ左切替
		/// </summary>
		private const string BUTTON_NAME_LEFT = "button_left";

		/// <summary>
		/// スライダーメニュー名 : BGM
		/// </summary>
		private const string SLIDER_NAME_BGM = "slider_bgm";

		/// <summary>
		/// スライダーメニュー名 : SE
		/// </summary>
		private const string SLIDER_NAME_SE = "slider_se";

		/// <summary>
		/// スライダーメニュー名 : VOICE
		/// </summary>
		private const string SLIDER_NAME_VOICE = "slider_voice";

		/// <summary>
		/// メニュー表示順 : 背景上
		/// </summary>
		private const int MENU_BG_TOP = 0;

		/// <summary>
		/// メニュー表示順 : 背景下 
		/// </summary>
		private const int MENU_BG_BOTTOM = 1;

		/// <summary>
		/// メニュー表示順 : ボタン
		/// </summary>
		private const int MENU_BUTTON = 2;

		/// <summary>
		/// メニュー表示順 : 中央1
		/// </summary>
		private const int MENU_PAGE_01 = 3;

		/// <summary>
		/// メニュー表示順 : 中央2
		/// </summary>
		private const int MENU_PAGE_02 = 4;

		/// <summary>
		/// メニュー数
		/// </summary>
		private const int MENU_NUM = 5;

		/// <summary>
		/// メニューファイル名
		/// </summary>
		public static readonly string[] MenuFileNames =
		{
			"MenuPrefabs/game/game_banner_header",		// ヘッダー
			"MenuPrefabs/game/game_banner_footer",		// フッター
			"MenuPrefabs/game/game_pause_parts",		// ボタンなど
			"MenuPrefabs/game/game_pause_center1",		// 中央
			"MenuPrefabs/game/game_pause_center2"		// 中央
		};

		/// <summary>
		/// 報酬獲得数テキストID
		/// </summary>
		private static readonly string[] RewardTextIDs =
		{
			string.Empty,	// ゲームシーン39 : キャラクター獲得
			"101030",		// ゲームシーン39 : ゲーム内通貨獲得
			"101010",		// ゲームシーン39 : 経験値獲得
			"101020",		// ゲームシーン39 : コイン獲得
			"101040"		// ゲームシーン39 : ダイヤモンド獲得
		};
		#endregion

		#region 変数
		/// <summary>
		/// 終了済みフラグ
		/// </summary>
		private bool f_closed;

		/// <summary>
		/// はい・いいえダイアログ
		/// </summary>
		private YesNoDialog f_yesNoDialog;

		/// <summary>
		/// BGM音量
		/// </summary>
		private int f_bgmVolume;

		/// <summary>
		/// SE音量
		/// </summary>
		private int f_seVolume;

		/// <summary>
		/// ボイス音量
		/// </summary>
		private int f_voiceVolume;

		/// <summary>
		/// ページ行き先番号
		/// </summary>
		private int f_targetPageNo;

		/// <summary>
		/// ページ移動中フラグ
		/// </summary>
		private bool f_pageScrolling;
		#endregion

		#region Protected関数
		/// <summary>
		/// 準備
		/// </summary>
		protected override void OnReady()
		{
			// 名前設定
			SetName("PauseMenu");

			// ポーズ時処理グループ設定
			SetPauseGroup(Task.PauseGroup.H, false);

			// メニューファイル読み込み
			SetData(MenuFileNames, MENU_BG_TOP, true, true, true);

			// ボタン効果音設定
			f_menuSprites[MENU_BUTTON].SetButtonSound(Constant.SE_DECISION1, MenuSprite.ButtonStatus.Decided, BUTTON_NAME_RESUME);
			// Only the two action buttons get the decision sound in this method; the page-arrow
			// buttons are given none here.
			f_menuSprites[MENU_BUTTON].SetButtonSound(Constant.SE_DECISION1, MenuSprite.ButtonStatus.Decided, BUTTON_NAME_GIVE_UP);

			// 補正モード設定
			f_menuSprites[MENU_BG_TOP].SetCorrectionMode(GraphicObject.CorrectionMode.Top, false);
			// Sprite index 0 (header) is pinned to the top edge and index 1 (footer) to the bottom
			// edge.
			f_menuSprites[MENU_BG_BOTTOM].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, false);

			// メニュー表示順設定 
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth + 1, "icon_check", null, false);
			// Parts get depth offsets from f_menuDepth: +2 text sits over +1 icons and panels,
			// which sit over the +0 "common" part. Where a name is set twice, the third argument
			// separates the ui1 copy from the ui2 copy.
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth + 1, "transform", "ui1", false);
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth + 2, "task_message", "ui1", false);
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth + 2, "task_message", "ui2", false);
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth + 1, "top1", null, false);
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth + 1, "top2", null, false);
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth + 1, "achievement", "ui1", false);
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth + 1, "achievement", "ui2", false);
			f_menuSprites[MENU_PAGE_01].SetDepth(f_menuDepth, "common", null, false);
			// The sliders and the top1/top2 headers on the volume page sit one level above its
			// "transform" and "common" parts.
			f_menuSprites[MENU_PAGE_02].SetDepth(f_menuDepth + 1, SLIDER_NAME_BGM, null, false);
			f_menuSprites[MENU_PAGE_02].SetDepth(f_menuDepth + 1, SLIDER_NAME_SE, null, false);
			f_menuSprites[MENU_PAGE_02].SetDepth(f_menuDepth + 1, SLIDER_NAME_VOICE, null, false);
			f_menuSprites[MENU_PAGE_02].SetDepth(f_menuDepth + 1, "top1", null, false);
			f_menuSprites[MENU_PAGE_02].SetDepth(f_menuDepth + 1, "top2", null, false);
			f_menuSprites[MENU_PAGE_02].SetDepth(f_menuDepth, "transform", null, false);
			f_menuSprites[MENU_PAGE_02].SetDepth(f_menuDepth, "common", null, false);
			// All four buttons share the base menu depth.
			f_menuSprites[MENU_BUTTON].SetDepth(f_menuDepth, BUTTON_NAME_RESUME, null, false);
			f_menuSprites[MENU_BUTTON].SetDepth(f_menuDepth, BUTTON_NAME_GIVE_UP, null, false);
			f_menuSprites[MENU_BUTTON].SetDepth(f_menuDepth, BUTTON_NAME_RIGHT, null, false);
			f_menuSprites[MENU_BUTTON].SetDepth(f_menuDepth, BUTTON_NAME_LEFT, null, false);

			// ミッションをあきらめるボタン非表示化
			if (Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31))
			{
				// While tutorial 1 or 31 is still playable, the give-up button is hidden, leaving
				// resume and the page arrows.
				f_menuSprites[MENU_BUTTON].Hide(BUTTON_NAME_GIVE_UP);
			}

			// ミッションページ種別
			string missionPageType = string.Empty;

			// クリア成否
			if (Work.game.GetClearType() == Define.GameClearType.Clear)
			{
				// クリア
				missionPageType = "ui2";

				// ミッションページ画像切替
				f_menuSprites[MENU_PAGE_01].Hide("ui1");
				// Page one holds a failed ("ui1") and a cleared ("ui2") layout, and page two holds
				// "top1" and "top2" headers. One of each pair is shown, and missionPageType
				// carries that choice into the SetText and SetNumberValue calls below.
				f_menuSprites[MENU_PAGE_01].Show("ui2");
				f_menuSprites[MENU_PAGE_02].Hide("top1");
				f_menuSprites[MENU_PAGE_02].Show("top2");
			}
			else
			{
				// ゲームオーバー
				missionPageType = "ui1";

				// ミッションページ画像切替
				f_menuSprites[MENU_PAGE_01].Show("ui1");
				f_menuSprites[MENU_PAGE_01].Hide("ui2");
				f_menuSprites[MENU_PAGE_02].Show("top1");
				f_menuSprites[MENU_PAGE_02].Hide("top2");
			}

			// ステージ情報
			StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);

			// ステージミッション状態情報
			ServerSaveData.StageMissionStatus stageMissionStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);

			// With no mission status for the stage, the mission rows, reward icons and turn
			// numbers stay as loaded. Only the wave number at the end of OnReady still uses
			// missionPageType.
			if (stageMissionStatus != null)
			{
				// クリア問数獲得数
				string text = string.Empty;

				// クリア判定
				if (Work.game.GetClearType() == Define.GameClearType.Clear)
				{
					// In the cleared layout each row's reward count comes from this system text
					// with its "num" placeholder replaced. In the failed layout text stays empty
					// and is not used.
					text = Data.GetSystemText("390020");
				}

				// Rows are addressed with 1-based suffixes, so list entry 0 fills "text_task_1",
				// "clear_mission_1", "text_item_1" and "icon_check" child "1".
				for (int i = 0; i < stageMissionStatus.missionStatusList.Count; i++)
				{
					// A mission whose info lookup returns null is skipped entirely, so its row
					// keeps the prefab's content.
					StageMissionInfo stageMissionInfo = Data.GetStageMissionInfo(stageMissionStatus.missionStatusList[i].ID);

					if (stageMissionInfo != null)
					{
						// ミッション達成状況テキスト設定
						f_menuSprites[MENU_PAGE_01].SetText(stageMissionInfo.name, "text_task_" + (i + 1), missionPageType);

						// クリア判定
						if (Work.game.GetClearType() == Define.GameClearType.Clear)
						{
							// ミッション達成状況画像設定
							if (!stageMissionStatus.missionStatusList[i].cleared)
							{
								// In the cleared layout, the clear mark is shown only for missions
								// flagged cleared. The failed layout instead swaps the check icon
								// between its on and off sprites.
								f_menuSprites[MENU_PAGE_01].Hide("clear_mission_" + (i + 1));
							}
							else
							{
								f_menuSprites[MENU_PAGE_01].Show("clear_mission_" + (i + 1));
							}

							// ミッション獲得数テキスト設定
							f_menuSprites[MENU_PAGE_01].SetText(Data.ReplaceString(text, "num", "" + stageMissionStatus.missionStatusList[i].numRewards), "text_item_" + (i + 1));
						}
						else
						{
							// ミッション成否画像設定
							f_menuSprites[MENU_PAGE_01].ChangeSprite("icon_check_" + (stageMissionStatus.missionStatusList[i].cleared ? "on" : "off"), "" + (i + 1), "icon_check", true);
						}
					}
				}

				// クリア判定
				if (Work.game.GetClearType() == Define.GameClearType.Clear)
				{
					// ミッション報酬アイコン非表示
					f_menuSprites[MENU_PAGE_01].Hide("null_item_icon_1");
					// The three per-mission reward icon slots stay hidden until LoadIconTextures
					// has each texture and shows that slot.
					f_menuSprites[MENU_PAGE_01].Hide("null_item_icon_2");
					f_menuSprites[MENU_PAGE_01].Hide("null_item_icon_3");

					// 残ターン数獲得数
					int lastTurnPoint = Work.serverSaveData.GetWaveStatusList(Work.playStageID)[Work.game.GetWaveCount()].numOfThrowLimits;
					// lastTurnPoint is the current wave's throw limit from server save data,
					// indexed by GetWaveCount. The shown value is (limit - turns used) * 10 +
					// limit: a limit of 5 with 2 turns used gives (5 - 2) * 10 + 5 = 35.
					f_menuSprites[MENU_PAGE_01].SetNumberValue((lastTurnPoint - Work.game.GetNumOfTurn()) * 10 + lastTurnPoint, MenuSprite.AlignmentType.Center, true, "number_02_3", missionPageType);
					// Page two's cleared header gets the same value. The wave figure below it is
					// (wave index + 1) * 10 + numWaves, so wave index 1 of a three-wave stage
					// gives 23.
					f_menuSprites[MENU_PAGE_02].SetNumberValue((lastTurnPoint - Work.game.GetNumOfTurn()) * 10 + lastTurnPoint, MenuSprite.AlignmentType.Center, true, "number_02_3", "top2");

					// クリア問数獲得数
					f_menuSprites[MENU_PAGE_02].SetNumberValue(((Work.game.GetWaveCount() + 1) * 10 + stageInfo.numWaves), MenuSprite.AlignmentType.Center, true, "number_01_3", "top2");

					// アイコンテクスチャ読み込み
					StartCoroutine("LoadIconTextures", stageMissionStatus);
				}
				else
				{
					// ミッション報酬種別
					Define.RewardType rewardType = (Define.RewardType)(stageMissionStatus.rewardType);

					// リソースパス
					string resourcePath = string.Empty;

					// The failed layout shows the stage's single reward. An Item reward takes its
					// icon path from the item table; any other type uses the reward icon table,
					// keyed by the type's integer value.
					if (rewardType == Define.RewardType.Item)
					{
						// アイテム情報
						ItemInfo itemInfo = Data.GetItemInfo(stageMissionStatus.rewardID);

						// If either lookup returns null, resourcePath stays empty, and that empty
						// path is still passed to LoadIconTexture.
						if (itemInfo != null)
						{
							resourcePath = "Textures/" + itemInfo.iconFilePath;
						}
					}
					else
					{
						// 報酬アイコン情報
						RewardIconInfo rewardIconInfo = Data.GetRewardIconInfo((int)rewardType);

						if (rewardIconInfo != null)
						{
							resourcePath = "Textures/" + rewardIconInfo.dailyMissionPath;
						}
					}

					// ミッション報酬画像非表示
					f_menuSprites[MENU_PAGE_01].Hide("null_item_icon");

					// アイコンテクスチャ読み込み
					StartCoroutine("LoadIconTexture", resourcePath);

					// ミッション報酬文言
					string rewardText = string.Empty;

					// キャラクター報酬
					if (rewardType == Define.RewardType.Character)
					{
						// キャラクター情報
						CharacterInfo characterInfo = Data.GetCharacterInfo(stageMissionStatus.rewardID);

						if (characterInfo != null)
						{
							// キャラクター名
							rewardText = characterInfo.name;
						}
					}
					else
					{
						// For non-character rewards, the text ID is picked by the reward type's
						// integer value minus one, and "num" is replaced with the stage's reward
						// count.
						string idx = Data.ReplaceString(Data.GetSystemText(RewardTextIDs[(int)rewardType - 1]), "num", "" + stageMissionStatus.numRewards);
						rewardText = idx;
					}

					// ミッション報酬文言
					f_menuSprites[MENU_PAGE_01].SetText(rewardText, "text_item");

					// ミッション報酬獲得数文言非表示
					f_menuSprites[MENU_PAGE_01].Hide("slash2", missionPageType);
					// The "slash2" part is hidden on both pages in the failed layout only.
					f_menuSprites[MENU_PAGE_02].Hide("slash2", "top1");

					// 残りターン数数値
					f_menuSprites[MENU_PAGE_01].SetNumberValue(Work.game.GetNumOfTotalTurn() + 1, MenuSprite.AlignmentType.Right, false, "number_02_3", missionPageType);
					// The failed layout shows GetNumOfTotalTurn() + 1, right-aligned, on both
					// pages.
					f_menuSprites[MENU_PAGE_02].SetNumberValue(Work.game.GetNumOfTotalTurn() + 1, MenuSprite.AlignmentType.Right, false, "number_02_3", "top1");

					// クリア問数獲得数
					f_menuSprites[MENU_PAGE_02].SetNumberValue(((Work.game.GetWaveCount() + 1) * 10 + stageInfo.numWaves), MenuSprite.AlignmentType.Center, true, "number_01_3", "top1");
				}
			}

			// クリア問数数値
			f_menuSprites[MENU_PAGE_01].SetNumberValue(((Work.game.GetWaveCount() + 1) * 10 + stageInfo.numWaves), MenuSprite.AlignmentType.Center, true, "number_01_3", missionPageType);

			// 音量スライダー値
			f_bgmVolume = Work.deviceSaveData.BGMVolume;
			// Stored volumes are integers out of 100, while the sliders take 0.0 to 1.0, so a
			// stored 80 sets a slider to 0.8.
			f_seVolume = Work.deviceSaveData.SEVolume;
			f_voiceVolume = Work.deviceSaveData.voiceVolume;
			f_menuSprites[MENU_PAGE_02].SetSliderValue(f_bgmVolume / 100.0f, SLIDER_NAME_BGM);
			f_menuSprites[MENU_PAGE_02].SetSliderValue(f_seVolume / 100.0f, SLIDER_NAME_SE);
			f_menuSprites[MENU_PAGE_02].SetSliderValue(f_voiceVolume / 100.0f, SLIDER_NAME_VOICE);

			// 初期ページ設定
			f_menuSprites[MENU_PAGE_02].SetPosition(Work.cameras[0].GetRect().width, 0.0f, 0.0f);

			// ボタン表示・非表示
			f_menuSprites[MENU_BUTTON].Show(BUTTON_NAME_RIGHT);
			// Page one starts on screen, so only the right arrow shows; the left arrow appears
			// after scrolling to page two.
			f_menuSprites[MENU_BUTTON].Hide(BUTTON_NAME_LEFT);

			// バックキー有効
			Task.EnableBackKey(f_backKeyGroup);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void OnUpdate()
		{
			// 親
			base.OnUpdate();

			// ページ移動中
			if (f_pageScrolling && !f_menuSprites[MENU_PAGE_01].IsPositionMoving() && !f_menuSprites[MENU_PAGE_02].IsPositionMoving())
			{
				// ページ終了
				f_pageScrolling = false;

				// ボタン開放
				EnableButton();
				// バックキー開放
				Task.EnableBackKey(f_backKeyGroup);
				// スライダー開放
				f_menuSprites[MENU_PAGE_01].EnableSlider();
				// This runs once per scroll, when both pages report no movement. The arrow leading
				// back to the other page is then shown: target 1 shows the left arrow, target 0
				// the right.
				f_menuSprites[MENU_PAGE_02].EnableSlider();

				// ボタン表示・非表示
				f_menuSprites[MENU_BUTTON].Show(f_targetPageNo == 0 ? BUTTON_NAME_RIGHT : BUTTON_NAME_LEFT);
			}
		}

		/// <summary>
		/// オープン
		/// </summary>
		/// <param name="groupNo">グループ番号</param>
		protected override void OnOpen(int groupNo)
		{
			// 親
			base.OnOpen(groupNo);

			// 終了フラグオフ
			f_closed = false;

			// 基本表示
			ShowBase();
		}

		/// <summary>
		/// オープン完了
		/// </summary>
		/// <param name="groupNo">グループ番号</param>
		protected override void OnOpened(int groupNo)
		{
			// ボタン開放
			EnableButton();
		}

		/// <summary>
		/// 終了
		/// </summary>
		/// <param name="groupNo">グループ番号</param>
		protected override void OnClosed(int groupNo)
		{
			// 終了フラグオン
			f_closed = true;

			// 基本非表示
			HideBase();

			// コルーチン停止
			StopCoroutine("LoadIconTexture");
			// The coroutines were started by name, so they are stopped by name. Once stopped, a
			// texture arriving later no longer shows or retextures icons on the closed menu.
			StopCoroutine("LoadIconTextures");
		}

		/// <summary>
		/// ボタン押下通知
		/// </summary>
		/// <param name="buttonName">ボタン名</param>
		/// <param name="spriteIndex">スプライト番号</param>
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// ボタン無効
			DisableButton();

			// Every press first disables all buttons. Resume then closes the menu, give-up keeps
			// buttons disabled until OnEventEnded, and the arrows keep them disabled until
			// OnUpdate sees the scroll finish.
			switch (buttonName)
			{
				// ゲームに戻る
				case BUTTON_NAME_RESUME:
					{
						// バックキー無効化
						Task.DisableBackKey(f_backKeyGroup);
						// メニュー選択
						f_decidedMenuItem = MENU_ITEM_RESUME;
						// 終了
						Close(0);
						// セーブ
						Save();
					}
					// Save writes the slider volumes to device save data. Without it, the next
					// OnReady would read back the previous values.
					break;

				// ミッションをあきらめる
				case BUTTON_NAME_GIVE_UP:
					{
						// YesNoダイアログ
						f_yesNoDialog = CreateEvent(typeof(YesNoDialog)) as YesNoDialog;

						// ポーズ時処理グループ設定
						f_yesNoDialog.SetPauseGroup(Task.PauseGroup.H, false);

						// テキスト
						f_yesNoDialog.SetText(Data.GetSystemText("310001"));

						// オープン
						f_yesNoDialog.Open(0);
					}
					// The dialog shares pause group H with this menu, and its answer arrives
					// through OnEventEnded. While f_yesNoDialog is non-null, OnBackKey ignores the
					// back key.
					break;

				// ページ右切替
				case BUTTON_NAME_RIGHT:
					{
						// バックキー無効
						Task.DisableBackKey(f_backKeyGroup);
						// スライダー無効
						f_menuSprites[MENU_PAGE_01].DisableSlider();
						// The back key and sliders are locked during the slide and unlocked
						// together in OnUpdate.
						f_menuSprites[MENU_PAGE_02].DisableSlider();

						// ボタン表示・非表示
						f_menuSprites[MENU_BUTTON].Hide(BUTTON_NAME_RIGHT);

						// ページ移動開始
						f_pageScrolling = true;

						// ページ行き先
						f_targetPageNo = 1;

						// ページ移動
						f_menuSprites[MENU_PAGE_01].MovePosition(-Work.cameras[0].GetRect().width, 0.0f, 0.0f, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
						// Page one slides one camera width left while page two slides from its
						// parked spot to 0. Both use the same duration argument of 10, so they
						// move as one strip.
						f_menuSprites[MENU_PAGE_02].MovePosition(0.0f, 0.0f, 0.0f, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
					}
					break;

				// ページ左切替
				case BUTTON_NAME_LEFT:
					{
						// バックキー無効
						Task.DisableBackKey(f_backKeyGroup);
						// スライダー無効
						f_menuSprites[MENU_PAGE_01].DisableSlider();
						f_menuSprites[MENU_PAGE_02].DisableSlider();

						// ボタン表示・非表示
						f_menuSprites[MENU_BUTTON].Hide(BUTTON_NAME_LEFT);

						// ページ移動開始
						f_pageScrolling = true;

						// ページ行き先
						f_targetPageNo = 0;

						// ページ移動
						f_menuSprites[MENU_PAGE_01].MovePosition(0.0f, 0.0f, 0.0f, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
						// The left arrow reverses the slide: page one returns to 0 and page two
						// goes back to one width right.
						f_menuSprites[MENU_PAGE_02].MovePosition(Work.cameras[0].GetRect().width, 0.0f, 0.0f, 10, Mathf.InterpolationMode.Sub, Mathf.InterpolationLoopType.None);
					}
					break;
			}
		}

		/// <summary>
		/// スライダー値変化中通知
		/// </summary>
		/// <param name="sliderName">スライダー名</param>
		/// <param name="spriteIndex">スプライト番号</param>
		protected override void OnSliderChanging(string sliderName, int spriteIndex)
		{
			// スライダー値
			float val = f_menuSprites[MENU_PAGE_02].GetSliderValue(sliderName) * 100.0f;
			// The cast truncates, so a slider at 0.456 gives 45.6 and a volume of 45.
			int volume = (int)val;
			switch (sliderName)
			{
				// BGM
				case SLIDER_NAME_BGM:
					{
						// BGM音量
						f_bgmVolume = volume;
						// The new level reaches the stream's master volume at once, but reaches
						// device save data only when Save runs.
						sound.stream.SetMasterVolume(f_bgmVolume / 100.0f);
					}
					break;

				// SE
				case SLIDER_NAME_SE:
					{
						// SE音量
						f_seVolume = volume;
						sound.effect.SetMasterVolume(f_seVolume / 100.0f);
					}
					break;

				// VOICE
				case SLIDER_NAME_VOICE:
					{
						// ボイス音量
						f_voiceVolume = volume;
						sound.voice.SetMasterVolume(f_voiceVolume / 100.0f);
					}
					break;
			}
		}

		/// <summary>
		/// イベント終了通知
		/// </summary>
		/// <param name="taskName">タスク名</param>
		protected override void OnEventEnded(string taskName)
		{
			// 基本表示
			ShowBase();

			// 終了コード
			if (f_yesNoDialog.GetExitCode() == 0)
			{
				// メニュー選択
				f_decidedMenuItem = MENU_ITEM_GIVE_UP;
				// セーブ
				Save();
			}
			else
			{
				// ボタン開放
				EnableButton();
			}

			// YesNoダイアログ
			f_yesNoDialog = null;
		}

		/// <summary>
		/// バックキー通知
		/// </summary>
		protected override void OnBackKey()
		{
			// While the give-up dialog is open, the back key does nothing. Otherwise it acts like
			// the resume button and plays the same decision sound that button was given.
			if (f_yesNoDialog == null)
			{
				// SE再生
				sound.effect.PlayOneShot(Constant.SE_DECISION1);

				// バックキー無効
				Task.DisableBackKey(f_backKeyGroup);
				// ボタン無効
				DisableButton();

				// メニュー選択
				f_decidedMenuItem = MENU_ITEM_RESUME;
				// 終了
				Close(0);
				// セーブ
				Save();
			}
		}

		/// <summary>
		/// セーブ
		/// </summary>
		private void Save()
		{
			// 音量設定
			Work.deviceSaveData.BGMVolume = f_bgmVolume;
			// A volume that no slider touched keeps the value read from device save data in
			// OnReady.
			Work.deviceSaveData.SEVolume = f_seVolume;
			Work.deviceSaveData.voiceVolume = f_voiceVolume;

			// セーブ
			Work.deviceSaveData.Save();
		}
		#endregion

		#region Private関数
		/// <summary>
		/// アイコンテクスチャ読み込みコルーチン
		/// </summary>
		private IEnumerator LoadIconTexture(string textureName)
		{
			// Requests the texture, then polls once per frame until the resource store holds it.
			// The reward icon stays hidden until that point.
			resourceLoader.LoadRsTexture(textureName, this);
			while (!resource.ExistsRsTexture(textureName))
			{
				yield return null;
			}

			// ミッション報酬アイコン表示
			f_menuSprites[MENU_PAGE_01].Show("null_item_icon");

			// テクスチャ更新
			f_menuSprites[MENU_PAGE_01].SetTexture(textureName, "null_item_icon");
		}

		/// <summary>
		/// アイコンテクスチャ読み込みコルーチン
		/// </summary>
		private IEnumerator LoadIconTextures(ServerSaveData.StageMissionStatus stageMissionStatus)
		{
			// Icons load one after another in list order, and slot i + 1 shows the icon for entry
			// i.
			for (int i = 0; i < stageMissionStatus.missionStatusList.Count; i++)
			{

				// ミッション報酬種別
				Define.RewardType rewardType = (Define.RewardType)(stageMissionStatus.missionStatusList[i].rewardType);

				// リソースパス
				string resourcePath = string.Empty;

				if (rewardType == Define.RewardType.Item)
				{
					// アイテム情報
					ItemInfo itemInfo = Data.GetItemInfo(stageMissionStatus.missionStatusList[i].rewardID);

					if (itemInfo != null)
					{
						resourcePath = "Textures/" + itemInfo.iconFilePath;
					}
				}
				else
				{
					// 報酬アイコン情報
					RewardIconInfo rewardIconInfo = Data.GetRewardIconInfo((int)rewardType);

					if (rewardIconInfo != null)
					{
						resourcePath = "Textures/" + rewardIconInfo.dailyMissionPath;
					}
				}

				// A texture already in the resource store is used at once without a new load
				// request.
				if (!resource.ExistsRsTexture(resourcePath))
				{
					resourceLoader.LoadRsTexture(resourcePath, this);
					while (!resource.ExistsRsTexture(resourcePath))
					{
						yield return null;
					}
				}

				// ミッション報酬アイコン表示
				f_menuSprites[MENU_PAGE_01].Show("null_item_icon_" + (i + 1)); 

				// テクスチャ更新
				f_menuSprites[MENU_PAGE_01].SetTexture(resourcePath, "null_item_icon_" + (i + 1));
			}

			yield break;
		}
		#endregion

		#region パブリック関数
		/// <summary>
		/// 終了済み取得
		/// </summary>
		/// <returns>終了フラグ</returns>
		public bool IsClosed()
		{
			// Returns true from OnClosed until the next OnOpen. It is false before the first
			// close, since the field defaults to false.
			return f_closed;
		}
		#endregion
	}
}
