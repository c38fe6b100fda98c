using System.IO;
using System.Security;

using UnityEngine;

namespace Evlelia
{
	//------------------------------------------------------------------
	///<summary>
	///(ja)メインクラス
	///</summary>
	//------------------------------------------------------------------
	public class Main : Task
	{
		private const int PHASE_CI_OPEN                         = 0;    // (ja)フェーズ：CIオープン
		private const int PHASE_CI                              = 1;    // (ja)フェーズ：CI
		private const int PHASE_CI_CLOSE                        = 2;    // (ja)フェーズ：CIクローズ
		private const int PHASE_CI_OTHER_OPEN                   = 3;    // (ja)フェーズ：CI(他)オープン
		private const int PHASE_CI_OTHER                        = 4;    // (ja)フェーズ：CI(他)
		private const int PHASE_CI_OTHER_CLOSE                  = 5;    // (ja)フェーズ：CI(他)クローズ

		private const int PHASE_TITLE                           = 6;    // (ja)フェーズ：タイトル
		private const int PHASE_HOME                            = 7;    // (ja)フェーズ：ホーム
		private const int PHASE_GAME                            = 8;    // (ja)フェーズ：ゲーム
		private const int PHASE_STORY                           = 9;    // (ja)フェーズ：ストーリー
		private const int PHASE_QUIT                            = 10;   // (ja)フェーズ：アプリ終了
		private const int PHASE_BACK_TO_TITLE                   = 11;   // (ja)フェーズ：タイトルに戻る

		private const int PHASE_CONNECT_TEST                    = 99;   // (ja)フェーズ：通信テスト

		private const int MENU_SPRITE_CI                        = 0;    // (ja)メニュースプライト：CI
		private const int MENU_SPRITE_LOADING                   = 1;    // (ja)メニュースプライト：ローディング
		private const int MENU_SPRITE_NUM                       = 2;    // (ja)メニュースプライト数

		public static readonly string DEPENDENCY_COMMON_SETTINGS_NAME = "DependencyPrefabs/common/CommonSettings";
		public static readonly string DEPENDENCY_COMMON_MENU_TEXTURES_NAME = "DependencyPrefabs/common/CommonMenuTextures";

		public static readonly string[] InAppCommonMenuNames =
		{
			Constant._MENU_PREFABS_PATH_ + "common/button_back",
			Constant._MENU_PREFABS_PATH_ + "common/button_decided",
			Constant._MENU_PREFABS_PATH_ + "common/button_next",
			Constant._MENU_PREFABS_PATH_ + "common/ui_common_bottom",
			Constant._MENU_PREFABS_PATH_ + "common/ui_dialog_s_ok",
			Constant._MENU_PREFABS_PATH_ + "common/ui_dialog_l_ok",
			Constant._MENU_PREFABS_PATH_ + "common/ui_dialog_s_yesno",
			Constant._MENU_PREFABS_PATH_ + "common/ui_dialog_l_yesno",
			Constant._MENU_PREFABS_PATH_ + "common/popup_nowloading_short",
			Constant._MENU_PREFABS_PATH_ + "common/popup_nowloading_long",
			Constant._MENU_PREFABS_PATH_ + "connecting/ui_connecting_top"
		};

		public static readonly string[] InAppCommonSoundNames = new string[]
		{
			Constant.SE_TAP,
			Constant.SE_DECISION0,
			Constant.SE_DECISION1,
			Constant.SE_DECISION2,
			Constant.SE_CANCEL,
			Constant.SE_ERROR
		};

		public static readonly string[] CommonSoundNames = new string[]
		{
			Constant.JINGLE_START,
			Constant.JINGLE_WIN,
			Constant.JINGLE_LOSE,
			Constant.JINGLE_DAILY_CLEAR,
			Constant.JINGLE_PLEVELUP,
			Constant.JINGLE_AREA_OPEN,
			Constant.JINGLE_STAGE_MISSION,
			Constant.JINGLE_GACHA_GET,
			Constant.JINGLE_SYNTHESIS,
			Constant.JINGLE_RANK,

			Constant.SE_BUY,
			Constant.SE_PAGE,
			Constant.SE_HOLD,
			Constant.SE_SET,
			Constant.SE_RELEASE,
			Constant.SE_DRAG,
			Constant.SE_JUMP,
			Constant.SE_THROW,
			Constant.SE_CUTIN,
			Constant.SE_ITEMDROP,
			Constant.SE_DAMAGE,
			Constant.SE_IMPATIENCE,
			Constant.SE_STAMINA,
			Constant.SE_ALARM,
			Constant.SE_FINISH,
			Constant.SE_RUN,
			Constant.SE_BREAK,
			Constant.SE_CUT,
			Constant.SE_SHURIKEN,
			Constant.SE_GUN,
			Constant.SE_HEAL,
			Constant.SE_CHARGE,
			Constant.SE_BLOW,
			Constant.SE_PECK,
			Constant.SE_BITE,
			Constant.SE_EXPLOSION,
			Constant.SE_OSCILLATION,
			Constant.SE_ARROW,
			Constant.SE_ROLL,
			Constant.SE_BRIDGE,
			Constant.SE_RESULT,
			Constant.SE_GAUGE,
			Constant.SE_ITEMOPEN,
			Constant.SE_CLEVELUP,
			Constant.SE_HAPPY,
			Constant.SE_SAD,
			Constant.SE_SUPRISE,
			Constant.SE_NOTICE,
			Constant.SE_QUESTION,
			Constant.SE_WORRY,
			Constant.SE_DASH,
			Constant.SE_FALL,
			Constant.SE_BRUSH,
			Constant.SE_BEE,
			Constant.SE_SPLASH_WATER,
			Constant.SE_SWITCH,
			Constant.SE_TRAP_OPEN,
			Constant.SE_FALLOUT,
			Constant.SE_HIT_COMBO1,
			Constant.SE_HIT_COMBO2,
			Constant.SE_HIT_COMBO3,
			Constant.SE_HIT_COMBO4,
			Constant.SE_HIT_COMBO5,
			Constant.SE_GUARD,
			Constant.SE_AGAIN,
			Constant.SE_EFFECT,
			Constant.SE_RESTART,
			Constant.SE_MISS_BIG,
			Constant.SE_MISS_SMALL,
			Constant.SE_DAMAGE_CRITICAL,
			Constant.SE_DAMAGE2,
			Constant.SE_DAMAGE2_CRITICAL,
			Constant.SE_LANDING,
			Constant.SE_PLAYER_SHOT,
			Constant.SE_EFFECT2,
			Constant.SE_GET_BONUS,
			Constant.SE_KIHADA,
			Constant.SE_BLOW2,
			Constant.SE_CHAIN,
			Constant.SE_CUT2,
			Constant.SE_CUT3,
			Constant.SE_CUT4,
			Constant.SE_HIGH_SCORE,
			Constant.SE_LINK_MAX,
			Constant.SE_POINT_UP,
			Constant.SE_SCORE,
			Constant.SE_SCORE2,
			Constant.SE_SHURIKEN2,
			Constant.SE_SPEAR,
			Constant.SE_SPEAR2,
			Constant.SE_SPRING,
			Constant.SE_THROWING_COUNT,
			Constant.SE_WIND_PRESSURE,
			Constant.SE_SWING
		};

		private Title               f_title;        // (ja)タイトル
		private Download            f_download;     // (ja)ダウンロード
		private StageInfo           f_stageInfo;    // (ja)現在遊んでいるステージの情報
		private StoryPlayer         f_storyPlayer;  // (ja)ストーリー再生

		private MenuSprite[]        f_menuSprites = new MenuSprite[2];  // (ja)メニュースプライト

		private bool                f_ciWipeOpened; // (ja)CIワイプオープン済みか
	
		private int                 f_nextPhase = -1;   // (ja)次のフェーズ番号

		private int                 f_homePhase = -1;   // (ja)ホームフェーズ番号

		private int                 f_garbageCollectionTime;    // (ja)ガベージコレクションタイム


		public override void OnAwake()
		{
			SetName("Main");
			SetCamera();
		}

		public override void OnStart()
		{
#if (!UNITY_EDITOR)
			if (Work.IsSystemLowMemory())
			{
				systemConfig.numOfResourceLoaderParallelReadingFiles = 2;
			}
#endif

			display.Adjust(Work.cameras[0], 1136, 640);
			display.CalcViewportSize(Work.cameras[0]);

			resource.LoadRsPrefab(Constant._FONT_PREFABS_PATH_+"unity_font", null);
			resource.LoadRsPrefab(Constant._MENU_PREFABS_PATH_+"common/plane_sprite", null);
			resource.LoadRsPrefab(Constant._MENU_PREFABS_PATH_+"common/wipe_sprite", null);

			Menu.SetBaseFileName(Constant._MENU_PREFABS_PATH_+"common/plane_sprite");

			Work.main = this;
			Work.wipe = AddTask(typeof(Wipe)) as Wipe;
			Work.wipe.Blank(Color.black);
			Work.adfurikunMovie = AddTask(typeof(AdfurikunMovie)) as AdfurikunMovie;
		}

		public override void OnUpdate()
		{
			switch (GetPhase())
			{
			case PHASE_CI_OPEN:
				_CiOpen();
				break;
			case PHASE_CI:
				_Ci();
				break;
			case PHASE_CI_CLOSE:
				_CiClose();
				break;
			case PHASE_CI_OTHER_OPEN:
				_CiOtherOpen();
				break;
			case PHASE_CI_OTHER:
				_CiOther();
				break;
			case PHASE_CI_OTHER_CLOSE:
				_CiOtherClose();
				break;
			case PHASE_TITLE:
				_Title();
				break;
			case PHASE_HOME:
				_Home();
				break;
			case PHASE_GAME:
				_Game();
				break;
			case PHASE_QUIT:
				_Quit();
				break;
			case PHASE_STORY:
				_Story();
				break;
			case PHASE_BACK_TO_TITLE:
				_BackToTitle();
				break;
			case PHASE_CONNECT_TEST:
				_ConnectTest();
				break;
			}

			long gameTime = Date.GetUnixTime(-1);
			Work.gameTime += gameTime - Work.lastUpdateGameTime;
			Work.lastUpdateGameTime = gameTime;
			UpdateStamina();
		}

		public override void OnDestroy()
		{
			foreach (Camera camera in Work.cameras)
			{
				if (camera != null)
				{
					camera.Exit();
				}
			}
			
			Work.cameras = null;
		}

		public override void OnSuspend()
		{
		}

		public override void OnResume()
		{
			Notification.ClearBadge();
		}

		private void _CiOpen()
		{
			if (GetPhaseTime() == 0)
			{
				resourceLoader.LoadRsPrefab(Constant._MENU_PREFABS_PATH_+"ci/ci_bushimo", null);

				Work.bushimo = AddTask(typeof(BushimoData)) as BushimoData;
				Work.bushimo.Connect();
				BushimoSDK.RequestBushimoId();

				Data.ReadStartUp();

				Work.deviceSaveData = DeviceSaveData.CreateInstance();
				Work.deviceSaveData.Load();
			}
			else if (!f_ciWipeOpened && !resourceLoader.IsLoading() &&
						!Work.bushimo.IsConnecting() && !Data.IsStartUpReading())
			{
				f_menuSprites[0] = graphic.AddMenuSprite(typeof(MenuSprite), null);
				f_menuSprites[0].SetData(Constant._MENU_PREFABS_PATH_+"ci/ci_bushimo");

				Work.wipe.Hide();
				f_ciWipeOpened = true;

				Work.voice = AddTask(typeof(Voice)) as Voice;
				Work.voice.startUp = AddTask(typeof(SingleVoice)) as SingleVoice;
				Work.voice.startUp.InitParam(Data.GetVoiceInfoOfStartUpList());
				Work.voice.startUp.Load(-1);
			}
			else
			if (f_ciWipeOpened && !Work.voice.startUp.IsLoading())
			{
				f_ciWipeOpened = false;
				SetPhase(PHASE_CI);
			}
		}

		private void _Ci()
		{
			if (GetPhaseTime() == 0)
			{
				Work.serverSaveData = ServerSaveData.CreateInstance();

				sound.stream.SetMasterVolume(Work.deviceSaveData.BGMVolume/100f);
				sound.effect.SetMasterVolume(Work.deviceSaveData.SEVolume/100f);
				sound.voice.SetMasterVolume(Work.deviceSaveData.voiceVolume/100f);
				sound.voice.SetSystemVolume(0.8f);
				Work.voice.startUp.Play();

				Work.bannedWord = new NintamaBannedWord();
				Work.bannedWord.InitParam(
					10, 
					false, 
					0, 
					true, 
					true, 
					false, 
					false, 
					false, 
					false, 
					false, 
					false, 
					false, 
					false, 
					false, 
					false, 
					20124, 
					29081);

				// (ja)PUSH通知
				Notification.Setup();

				Data.CreateInstance();
				Network.CreateInstance();
				Network.DisableConnectWhenResuming();

				if (!Network.IsResourceDownloadEnabled())
				{
					File.DeleteDirectory(File.CACHE_DIRECTORY_NAME + File.ASSET_BUNDLE_INSTALL_DIRECTORY_NAME);
				}

				Data.ReadAll();
			}
			else if (!Data.IsReading())
			{
				SetPhase(PHASE_CI_CLOSE);
			}
		}

		private void _CiClose()
		{
			if (GetPhaseTime() == 0)
			{
				Work.wipe.FadeOut(15);
			}
			else if (!Work.wipe.IsPlaying())
			{
				resourceLoader.UnloadRsPrefab(Constant._MENU_PREFABS_PATH_+"ci/ci_bushimo", null);
				SetPhase(PHASE_CI_OTHER_OPEN);
			}
		}

		private void _CiOtherOpen()
		{
			if (GetPhaseTime() == 0)
			{
				resourceLoader.LoadRsPrefab(Constant._MENU_PREFABS_PATH_+"ci/ci_developer", null);
			}
			else
			if (!f_ciWipeOpened && !resourceLoader.IsLoading())
			{
				f_menuSprites[0].SetData(Constant._MENU_PREFABS_PATH_+"ci/ci_developer");
				f_ciWipeOpened = true;
				Work.wipe.FadeIn(15);
			}
			else
			if (f_ciWipeOpened && !Work.wipe.IsPlaying())
			{
				f_ciWipeOpened = false;
				SetPhase(PHASE_CI_OTHER);
			}
		}

		private void _CiOther()
		{
			if (GetPhaseTime() == 0)
			{
				resource.LoadRsPrefab(InAppCommonMenuNames, null);

				resourceLoader.SetEvent(OnProgressOpen, OnProgressUpdate, OnProgressClose, OnProgressShow, OnProgressHide, OnProgressPositionSet);
				resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
				resourceLoader.SetProgressType(0);

				if (Work.tips == null)
				{
					Work.tips = AddTask(typeof(Tips)) as Tips;
				}
			}
			else
			if (GetPhaseTime() == 30)
			{
				SetPhase(PHASE_CI_OTHER_CLOSE);
			}
		}

		private void _CiOtherClose()
		{
			if (GetPhaseTime() == 0)
			{
				Work.wipe.FadeOut(15);
			}
			else if (!Work.wipe.IsPlaying())
			{
				Work.voice.startUp.Stop(0);
				Work.voice.startUp.Exit();
				Work.voice.startUp = null;

				resourceLoader.UnloadRsPrefab(Constant._MENU_PREFABS_PATH_+"ci/ci_developer", null);
				graphic.RemoveMenuSprite(f_menuSprites[0]);

				SetPhase(PHASE_TITLE);
			}
		}

		private void _Title()
		{
			if (f_title == null)
			{
				Work.home = null;
				Work.game = null;

				f_title = AddTask(typeof(Title)) as Title;
			}
			else if (f_title.IsExited())
			{
				f_title = null;
				if (Work.quitApplication)
				{
					SetPhase(PHASE_QUIT);
				}
				else
				{
					if (Work.tutorial != null)
					{
						Work.tutorial.Exit();
					}
					SetPhase(PHASE_HOME);
				}
			}
		}

		private void _Home()
		{
			if (Work.home == null)
			{
				Work.game = null;
				Task.UnloadUnusedAssets();
				Device.StartGarbageCollection();

				// (ja)チュートリアル再生可否判定
				if (Work.serverSaveData.IsPlayableTutorialID(71) ||
					Work.serverSaveData.IsPlayableTutorialID(301))
				{
					// (ja)チュートリアルタスクが未入手の場合は作成
					if (Work.tutorial == null)
					{
						Work.tutorial = AddTask(typeof(Tutorial)) as Tutorial;
						Work.voice.tutorial.Load();
					}
				}
				else
				{
					if (Work.tutorial != null)
					{
						Work.tutorial.Exit();
					}
					Work.voice.tutorial.Unload();
				}

				Work.home = AddTask(typeof(Home)) as Home;
				Work.home.InitParam(f_homePhase);
				f_homePhase = -1;
			}
			else if (Work.home.IsExited())
			{
				switch (Work.home.GetExitCode())
				{
				case 0:
					SetPhase(PHASE_TITLE);
					break;
				case 1:
					// (ja)チュートリアルが終了している場合
					if (Work.serverSaveData.ExistsTutorialID(21))
					{
						// (ja)戦国タイムアタックイベントステージの場合で、イベント開始イベント再生条件を満たしていたら再生する
						f_stageInfo = Data.GetStageInfo(Work.playStageID);
						if (f_stageInfo != null && f_stageInfo.eventFileNames[0] != string.Empty)
						{
							ServerSaveData.AreaStatus areaStatus = Work.serverSaveData.GetAreaStatus(f_stageInfo.areaID);
							if (areaStatus != null)
							{
								ServerSaveData.StageStatus stageStatus = areaStatus.GetStageStatus(f_stageInfo.ID);
								if (stageStatus == null || stageStatus.firstClearDateTime <= 0)
								{
									f_nextPhase = PHASE_GAME;
									SetPhase(PHASE_STORY);
									break;
								}
							}
						}

						SetPhase(PHASE_GAME);
					}
					else
					{
						SetPhase(PHASE_GAME);
					}
					break;
				}
			}
			else if (Network.IsBackToTitle())
			{
				SetPhase(PHASE_BACK_TO_TITLE);
			}
		}

		private void _Game()
		{
			if (Work.game == null)
			{
				Work.home = null;
				Task.UnloadUnusedAssets();
				Device.StartGarbageCollection();

				Work.firstClear = false;

				Work.game = AddTask(typeof(Game)) as Game;
			}
			else if (Work.game.IsExited())
			{
				if (Work.serverSaveData.IsPlayableTutorialID(11))
				{
					f_homePhase = 1;
					SetPhase(PHASE_HOME);
				}
				else
				{
					f_homePhase = 6;
					if (Work.game.IsAreaExpired())
					{
						f_homePhase = 5;
					}

					if (Work.game.GetExitCode() == 0)
					{
						// (ja)戦国タイムアタックイベントステージの場合で、ゲーム内ミッション達成の場合はミッション達成イベント再生へ移行
						f_stageInfo = Data.GetStageInfo(Work.playStageID);
						if (f_stageInfo != null && f_stageInfo.eventFileNames[2] != string.Empty &&
							Work.firstClear)
						{
							f_nextPhase = PHASE_HOME;	// playStageIDが書き換わるので、HOMEへ移行するかの判別はフェーズ側で行う
							SetPhase(PHASE_STORY);
							return;
						}
						SetPhase(PHASE_HOME);
					}
					else
					{
						SetPhase(PHASE_HOME);
					}
				}
			}
			else if (Network.IsBackToTitle())
			{
				SetPhase(PHASE_BACK_TO_TITLE);
			}
		}

		private void _Story()
		{
			if (GetPhaseTime() == 0)
			{
				f_storyPlayer = AddTask(typeof(StoryPlayer)) as StoryPlayer;

				if (f_nextPhase == PHASE_GAME)
				{
					// (ja)戦国タイムアタックイベントステージの場合は開始イベントにする
					f_storyPlayer.InitParam(f_stageInfo.eventFileNames[0], 
											f_stageInfo.eventFileNames[1]);
				}
				else if (f_nextPhase == PHASE_HOME)
				{
					// (ja)戦国タイムアタックイベントステージの場合はミッション達成イベントにする
					f_storyPlayer.InitParam(f_stageInfo.eventFileNames[2], 
											f_stageInfo.eventFileNames[3]);
				}
			}
			else
			if (f_storyPlayer.IsExited())
			{
				SetPhase(f_nextPhase);
			}
		}

		private void _Quit()
		{
			if (GetPhaseTime() == 0)
			{
				Device.QuitApplication();
			}
		}

		private void _ConnectTest()
		{
		}

		private void _BackToTitle()
		{
			// (ja)おかしくなったらとりあえず止めさせておく
			if (GetPhaseTime() == 0)
			{
				if (Work.wipe.GetPlayMode() == Wipe.PlayMode.Normal)
				{
					Work.wipe.FadeOut(15);
					SetPhaseTime(0);
				}
				else if (!Work.wipe.IsPlaying())
				{
					if (Work.wipe.GetPlayMode() == Wipe.PlayMode.Blank)
					{
						if (Work.home != null)
						{
							Work.home.Exit();
						}
						else if (Work.game != null)
						{
							Work.game.Exit();
						}

						if (Work.tutorial != null)
						{
							Work.tutorial.Exit();
						}
					}
					else
					{
						SetPhaseTime(0);
					}
				}
				else
				{
					SetPhaseTime(0);
				}
			}
			else
			{
				bool isExited = false;
				if (Work.home != null)
				{
					if (Work.home.IsExited())
					{
						isExited = true;
					}
				}
				else if (Work.game != null)
				{
					if (Work.game.IsExited())
					{
						isExited = true;
					}
				}
				else
				{
					isExited = true;
				}

				if (isExited)
				{
					// (ja)一時停止中の場合があるので終了させておく
					sound.stream.Stop(Work.soundChannel, 0.5f, SoundObject.FadeMode.OutStop);

					Network.SetBackToTitle(false);
					Work.backToTitle = true;
					SetPhase(PHASE_TITLE);
				}
			}
		}

		// (ja)カメラ設定
		private void SetCamera()
		{
			if (Work.cameras == null)
			{
				Work.cameras = new Camera[2];
			}

			if (Work.cameras[0] == null)
			{
				GameObject gameObject = GameObject.Find("Camera");
				if (gameObject != null)
				{
					Work.cameras[0] = gameObject.AddComponent<Camera>();
				}
				else
				{
					Work.cameras[0] = graphic.AddCamera(null);
				}
				Work.cameras[0].SetDepth(5);
			}
			
			Work.cameras[0].EnableAudioListener();

			if (Work.cameras[1] == null)
			{
				Work.cameras[1] = graphic.AddCamera(null);
			}
			Work.cameras[1].SetOrthographicSize(320);
			Work.cameras[1].SetRect(0, 0, 1136, 640);
			Work.cameras[1].ResetCullingMask();
			Work.cameras[1].SetCullingMask(20);
			Work.cameras[1].SetDepth(8);

			// (ja)当たり判定付きメニューを動作させるための設定でございます。
			// (ja)Camera.currentがnullなので、メニューにレイを飛ばせずにクリックができずにいる。
			// (ja)しかしレイを出すためのスクリプトは必要である。(マウスのクリック判定処理と連動しているので)
			UICamera menuUICamera = Work.cameras[1].gameObject.AddComponent<UICamera>();
			menuUICamera.allowMultiTouch = false;
			// (ja)↓イベントを受け取るオブジェクトのレイヤーを、メニュー画面のレイヤーに設定
			menuUICamera.eventReceiverMask = 
				( 1 << 20 ) ;
			display.Adjust(Work.cameras[1], 1136, 640);
		}

		public void OnProgressOpen(int progressType)
		{
			if (progressType == 1)
			{
				Work.tips.SetDepth(1184);
				Work.tips.Show();
			}

			if (f_menuSprites[1] == null)
			{
				f_menuSprites[1] = graphic.AddMenuSprite(typeof(MenuSprite), null);
				f_menuSprites[1].SetData(Constant._MENU_PREFABS_PATH_+"common/popup_nowloading_short");
				f_menuSprites[1].SetDepth(1184, false);
				f_menuSprites[1].DisableCollider();
			}
			f_menuSprites[1].PlayAnimation("Open", true, null, null);
			f_menuSprites[1].Show();
			if (f_menuSprites[1].IsAlphaMoving())
			{
				f_menuSprites[1].CancelMoveAlpha();
			}
			f_menuSprites[1].SetAlpha(0.5f);
			f_menuSprites[1].MoveAlpha(1, 3, Mathf.InterpolationMode.Linear);

			f_garbageCollectionTime = 0;
		}

		public void OnProgressUpdate(int progressType, int progress)
		{
			if (f_garbageCollectionTime++ >= systemConfig.fps)
			{
				Device.StartGarbageCollection();
				f_garbageCollectionTime = 0;
			}
		}

		public void OnProgressClose(int progressType)
		{
			if (progressType == 1)
			{
				Work.tips.Hide();
			}

			if (f_menuSprites[1] != null)
			{
				f_menuSprites[1].PlayAnimation("Close", true, null, null);

				if (f_menuSprites[1].IsAlphaMoving())
				{
					f_menuSprites[1].CancelMoveAlpha();
				}
				f_menuSprites[1].MoveAlpha(0, 5, Mathf.InterpolationMode.Linear);
			}
		}

		public void OnProgressShow(int progressType)
		{
			if (f_menuSprites[1] != null)
			{
				if (progressType == 1)
				{
					Work.tips.Show();
				}

				f_menuSprites[1].Show();
			}
		}

		public void OnProgressHide(int progressType)
		{
			if (f_menuSprites[1] != null)
			{
				if (progressType == 1)
				{
					Work.tips.Hide();
				}

				f_menuSprites[1].Hide();
			}
		}

		public void OnProgressPositionSet(int progressType, float x, float y, float z)
		{
			f_menuSprites[1].SetPositionOffset(x, y, z);
		}

		public void UpdateStamina()
		{
			if (Work.serverSaveData != null)
			{
				if (Work.serverSaveData.stamina >= Work.serverSaveData.maxStamina)
				{
					Work.fullRecoveryTime = 0;
					return;
				}

				long diff = Work.gameTime - Work.serverSaveData.lastLifeRefillDate;
				for (int i = Work.serverSaveData.stamina; i < Work.serverSaveData.maxStamina; ++i)
				{
					if (diff >= Work.staminaRecoveryTime)
					{
						Work.serverSaveData.lastLifeRefillDate += Work.staminaRecoveryTime;
						diff = Work.gameTime - Work.serverSaveData.lastLifeRefillDate;
						++Work.serverSaveData.stamina;
					}
					if (Work.serverSaveData.stamina >= Work.serverSaveData.maxStamina)
					{
						break;
					}
				}

				// (ja)上限に達した場合はnowを入れといて、0になるところに入れとく
				if (Work.serverSaveData.stamina >= Work.serverSaveData.maxStamina)
				{
					Work.fullRecoveryTime = 0;
				}
				else
				{
					Work.fullRecoveryTime = (Work.serverSaveData.maxStamina-Work.serverSaveData.stamina)*Work.staminaRecoveryTime-diff;
				}

				if (Work.home != null && !Work.home.IsExited())
				{
					MenuHeader menuHeader = Work.home.GetMenuHeader();
					if (menuHeader != null && !menuHeader.IsExited())
					{
						menuHeader.SetStamina(Work.serverSaveData.stamina);
					}
				}
			}
		}

		// (ja)デバイストークンを送信
		public void SendDeviceToken(string deviceToken)
		{
			Work.deviceToken = deviceToken;
		}

	}
}
