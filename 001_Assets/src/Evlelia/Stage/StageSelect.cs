/*
 * Shows one area's stage map, moves a marker along a path of guide points to the chosen stage, and
 * then opens that stage's detail dialog. Setup runs in a fixed order: OnReady asks the server for
 * the area's stage list, OnConnectEventEnded stores the area and stage data and calls Load, OnLoad
 * loads the prefabs, and OnLoaded builds the sprites, places the marker and sets f_loaded.
 * OnOpened then starts a tutorial, opens a pending dialog or enables input. Button taps, dialog
 * results and server replies all share state through fields such as f_moveStageNo, f_okDialogType
 * and f_tempExitCode. OnClosed turns that state into the exit code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	/// <summary>
	/// ステージ選択。
	/// </summary>
	public class StageSelect : MenuEx
	{
		#region ENUM

		/// <summary>
		/// ダイアログ種別
		/// </summary>
		public enum OKDialogType
		{
			None		= -1, 	// なし
			/// <summary>
			/// When an OK dialog closes, OnEventEnded handles StageOpen in its own way; any other
			/// value only re-enables control.
			/// </summary>
			StageOpen			, 	// ステージ解放ダイアログ
			StaminaShort		, 	// スタミナ不足ダイアログ
			ClearMissionShort	, 	// クリアミッション不足ダイアログ
			StaminaRecovery			// スタミナ回復ダイアログ
		}

		#endregion
		
		#region CONST

		/// <summary>
		/// 出口コード定義: フレンド選択
		/// </summary>
		public const int EXIT_CODE_FRIEND_SELECT	= 0;
		
		/// <summary>
		/// 出口コード定義: エリア選択
		/// </summary>
		public const int EXIT_CODE_AREA_SELECT		= 1;
		
		/// <summary>
		/// 出口コード定義: ホームへ
		/// </summary>
		public const int EXIT_CODE_HOME				= 2;
		
		/// <summary>
		/// 出口コード定義: ストーリー
		/// </summary>
		public const int EXIT_CODE_STORY				= 3;

		/// <summary>
		/// ガイドのカウント最大値
		/// </summary>
		private const int GUIDE_MAX					= 8;
		
		/// <summary>
		/// 移動スピード
		/// </summary>
		private const int MOVE_RATE					= 20;
		
		/// <summary>
		/// マップの高さ
		/// </summary>
		private const int MAP_HEIGHT				= 994;
		
		/// <summary>
		/// ヘッダーの高さ
		/// </summary>
		private const int HEADER_HEIGHT				= 72;
		
		/// <summary>
		/// フッターの高さ
		/// </summary>
		private const int FOOTER_HEIGHT				= 72;
		
		/// <summary>
		/// アンロック演出時間
		/// </summary>
		private const int UNLOCK_ANIMATION_TIME		= 40;

		/// <summary>
		/// メニューインデックス: シンボル
		/// </summary>
		private const int MENU_SYMBOL				= 0;

		/// <summary>
		/// メニューインデックス: シンボル(影)
		/// </summary>
		private const int MENU_SYMBOL_SHADOW		= 1;

		/// <summary>
		/// メニューインデックス: 戻る
		/// </summary>
		private const int MENU_BACK					= 2;

		/// <summary>
		/// メニューインデックス: ホーム
		/// </summary>
		private const int MENU_HOME					= 3;

		/// <summary>
		/// メニューインデックス: エリア
		/// </summary>
		private const int MENU_AREA					= 4;

		/// <summary>
		/// メニューインデックス: エリアの空
		/// </summary>
		private const int MENU_AREA_SKY				= 5;

		#endregion
		
		#region VARIABLE

		/// <summary>
		/// メニューの名前
		/// </summary>
		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/area/button_area_cursor",			// シンボル
			"MenuPrefabs/area/button_area_cursor_shadow",	// シンボル(影)
			"MenuPrefabs/common/button_back",				// 戻る
			"MenuPrefabs/common/button_home"				// ホーム
		};

		/// <summary>
		/// シンボルのボタン名
		/// </summary>
		private const string BUTTON_NAME_SYMBOL		= "MenuPrefabs/area/button_area_cursor";
		
		/// <summary>
		/// イベントのボタン名
		/// </summary>
		private const string BUTTON_NAME_EVENT		= "button_event";
		
		/// <summary>
		/// 戻るのボタン名
		/// </summary>
		private const string BUTTON_NAME_BACK		= "MenuPrefabs/common/button_back";
		
		/// <summary>
		/// ホームのボタン名
		/// </summary>
		private const string BUTTON_NAME_HOME		= "MenuPrefabs/common/button_home";

		/// <summary>
		/// 決定したボタン名
		/// </summary>
		private string f_decidedButtonName			= null;

		/// <summary>
		/// 直前のステージ番号
		/// </summary>
		private int f_lastPlayStageNo				= 1;
		
		/// <summary>
		/// シンボルのオブジェクト群
		/// </summary>
		private GameObject[] f_guides				= null;
		
		/// <summary>
		/// 吹き出しのスプライト群
		/// </summary>
		private MenuSprite[] f_balloonSprites		= null;
		
		/// <summary>
		/// 鍵のスプライト群
		/// </summary>
		private MenuSprite[] f_lockIconSprites		= null;
		
		/// <summary>
		/// エリア情報
		/// </summary>
		private AreaInfo f_areaInfo					= null;
		
		/// <summary>
		/// エリアステータス
		/// </summary>
		private ServerSaveData.AreaStatus f_areaStatus	= null;
		
		/// <summary>
		/// ステージ情報リスト
		/// </summary>
		private List<StageInfo> f_stageInfoList			= null;
		
		/// <summary>
		/// ステージ詳細ダイアログ
		/// </summary>
		private StageDetailDialog f_stageDetailDialog	= null;
		
		/// <summary>
		/// ダイアログタイプ
		/// </summary>
		private OKDialogType f_okDialogType				= OKDialogType.None;
		
		/// <summary>
		/// OKダイアログ
		/// </summary>
		private OKDialog f_okDialog						= null;
		
		/// <summary>
		/// キャラクター全身絵のファイル名
		/// </summary>
		private string f_iconFilePath					= null;
		
		/// <summary>
		/// クリアしたミッションのスターの数
		/// </summary>
		private int f_numClearMissions					= 0;
		
		/// <summary>
		/// デイリーミッションポップ
		/// </summary>
		private DailyMissionPop f_dailyMissionPop		= null;
		
		/// <summary>
		/// 操作許可フラグ
		/// </summary>
		private bool f_controlEnabled					= true;
		
		/// <summary>
		/// 鍵を隠す時間
		/// </summary>
		private int f_lockIconHideTime					= -1;
		
		/// <summary>
		/// 一時終了コード
		/// </summary>
		private int f_tempExitCode						= -1;
		
		/// <summary>
		/// 目標のガイド名
		/// </summary>
		private string f_targetGuideName				= string.Empty;
		
		/// <summary>
		/// 移動するステージ番号
		/// </summary>
		private int f_moveStageNo						= 0;
		
		/// <summary>
		/// 一時的に移動するステージ番号
		/// </summary>
		private int f_tempMoveStageNo					= -1;

		/// <summary>
		/// 現在のステージ番号
		/// </summary>
		private int f_nowStageNo						= 0;

		/// <summary>
		/// 移動中のガイド
		/// </summary>
		private Vector3 f_nowGuidePosition				= Vector3.zero;
		
		/// <summary>
		/// 移動後のガイド
		/// </summary>
		private Vector3 f_nextGuidePosition				= Vector3.zero;
		
		/// <summary>
		/// 移動しているか
		/// </summary>
		private bool f_moving							= false;
		
		/// <summary>
		/// 移動スピード
		/// </summary>
		private int f_moveSpeed							= 0;
		
		/// <summary>
		/// 移動で進んだ数
		/// </summary>
		private int f_moveStep							= 0;
		
		/// <summary>
		/// 前進中か
		/// </summary>
		private bool f_forward							= false;
		
		/// <summary>
		/// 何か進んでる時に使用するchannel
		/// </summary>
		private Sound.Effect.Channel f_effectChannel	= Sound.Effect.Channel.Error;
		
		/// <summary>
		/// バックキーを押したか
		/// </summary>
		private bool f_backKeyTouched					= false;
		
		/// <summary>
		/// データ初期化完了フラグ
		/// </summary>
		private bool f_loaded							= false;
		
		/// <summary>
		/// 決定時のボタンインデックス
		/// </summary>
		private int f_decidedButtonIndex				= -1;

		/// <summary>
		/// タッチ操作が有効化
		/// </summary>
		private bool f_touchControlEnabled				= false;
		
		/// <summary>
		/// タッチ操作可能な領域の上端
		/// </summary>
		private float f_touchAreaLimitTop				= 0;
		
		/// <summary>
		/// タッチ操作可能な領域の下端
		/// </summary>
		private float f_touchAreaLimitBottom			= 0;
		
		/// <summary>
		/// マップと画面（ヘッダーとフッターを除く）の差
		/// </summary>
		private float f_diffMapHeight					= 0;
                
		/// <summary>
		/// 直前のタッチ位置Y
		/// </summary>
		private float f_lastTouchPositionY				= 0;

		/// <summary>
		/// 位置補正Y
		/// </summary>
		private float f_positionOffsetY					= 0;
        
		/// <summary>
		/// タッチステータス
		/// </summary>
		private TouchPanel.TouchStatus f_touchStatus	= TouchPanel.TouchStatus.None;
        
		/// <summary>
		/// 直前に通ったガイドインデックス
		/// </summary>
		private int f_lastPassingIndex					= 0;

		/// <summary>
		/// 映像視聴によるスタミナ回復ダイアログ
		/// </summary>
		MovieRewardStamina f_movieRewardStamina			= null;

		#endregion

		#region UPDATE

		/// <summary>
		/// 更新
		/// </summary>
		public override void OnUpdate()
		{
			// The base update runs before this menu's own per-frame work.
			base.OnUpdate();

			// f_loaded is set only at the end of OnLoaded, so until then f_guides, f_areaStatus
			// and the sprite arrays can still be null. UpdateScroll runs before UpdateSymbol, so
			// the bobbing offset that UpdateSymbol puts on the marker replaces the plain offset
			// that CorrectScroll gives it.
			if( f_loaded )
			{
				// 一枚絵スクロール
				UpdateScroll();

				// シンボルの更新
				UpdateSymbol();
				
				// ロックアイコン
				UpdateLockIcon();
				
				// ヘッダーダイアログが開かれてるかの確認
				CheckHeaderDialogOpened();
			}
		}

		#endregion

		#region TASK

		/// <summary>
		/// メニューの準備完了時に発生する関数
		/// </summary>
		protected override void OnReady()
		{
			// 名前設定
			SetName( "StageSelect" );
			
			// バックキー禁止
			Task.DisableBackKey( Task.BackKeyGroup.A );

			// タッチ操作可能な領域
			f_touchAreaLimitTop		= display.GetHeight() / 2f - HEADER_HEIGHT;
			// The touch band is centred on zero and trims HEADER_HEIGHT from each end. On an
			// 800-high display it runs from -328 to 328. The next line halves the gap between the
			// 994-high map and the display, so the same display limits scrolling to ±97.
			f_touchAreaLimitBottom	= -(display.GetHeight() / 2f - HEADER_HEIGHT);

			// 画面と一枚絵の差
			f_diffMapHeight			= ( MAP_HEIGHT - display.GetHeight() ) / 2f;

			// ステージリストを取得する
			Evlelia.Api.StageList api	= new Evlelia.Api.StageList();
			// The reply comes back through OnConnectEventEnded, which starts Load. If the request
			// fails, OnConnectEventErrored leaves for area select.
			api.request.areaId			= Work.decidedAreaID;
			ConnectEvent( api );
		}

		/// <summary>
		/// リソース読み込み時に発生する関数
		/// </summary>
		/// <param name="groupNo">グループ番号</param>
		protected override void OnLoad( int groupNo )
		{
			// リソース登録
			resourceLoader.LoadRsPrefab( MenuNames, this );
			// f_areaInfo is assigned in the StageList reply handler, so this method depends on
			// that reply having arrived first. The "_sky" prefab is the background layer that
			// CorrectScroll moves at one fifth of the map's rate.
			resourceLoader.LoadRsPrefab( f_areaInfo.areaPrefabName, this );
			resourceLoader.LoadRsPrefab( f_areaInfo.areaPrefabName + "_sky", this );
			
			// ローカルストレージ中の
			{
				// 吹き出し
				resourceLoader.LoadRsPrefab( "MenuPrefabs/area/ui_guide_story_balloon", this );
				
				// 鍵
				resourceLoader.LoadRsPrefab( "MenuPrefabs/area/ui_guide_key_locked", this );
				// The unlocked-key prefab is loaded now because the StageSave reply later swaps it
				// into a lock icon to play the opening animation.
				resourceLoader.LoadRsPrefab( "MenuPrefabs/area/ui_guide_key_unlock", this );
			}

			// ローカルストレージ上
			{
				// 全身絵
				resourceLoader.LoadRsPrefab( "DependencyPrefabs/game/GameResultMenuTextures", this );
				
				// キャラクター全身絵
				CharacterInfo characterInfo = Data.GetCharacterInfo( Work.serverSaveData.GetCharaMasterID( Work.serverSaveData.myHelperCharaID ) );
				// If no character info is found, f_iconFilePath stays null and no texture load is
				// queued.
				if( characterInfo != null )
				{
					// The "Textures/" prefix is kept in the field because SetTexture in OnLoaded
					// uses the same path.
					f_iconFilePath = "Textures/" + characterInfo.iconFilePath;
					resourceLoader.LoadRsTexture( f_iconFilePath, this );
				}
			}
		}
		
		/// <summary>
		/// リソース配置完了時に発生する関数
		/// </summary>
		/// <param name="groupNo">グループ番号</param>
		protected override void OnLoaded( int groupNo )
		{
			// グラフィック登録
			SetData( MenuNames, 0, true, true, true );

			// The four MenuNames entries line up with MENU_SYMBOL through MENU_HOME, and these two
			// lines add MENU_AREA and MENU_AREA_SKY after them. Reordering either list would shift
			// every sprite index used in this class.
			AddData( f_areaInfo.areaPrefabName,			0,		true, true );
			AddData( f_areaInfo.areaPrefabName + "_sky",	0,		true, true );

			// エリアの構造解析
			AnalyzeAreaData();
			
			// ★の表示
			SetStars();
			
			// 吹き出しの表示
			SetBalloons();
			
			// 鍵の表示
			SetLockIcons();
			
			// ボタン効果音を適用する
			SetButtonSound();
			
			// エリアの更新
			UpdateArea();
			
			// ステージ番号の設定
			{
				// 直前に遊んだステージ
				f_lastPlayStageNo = 1;
				// The loop has no break, so if two entries share the ID, the later one wins. If
				// nothing matches, stage 1 is kept. For example, if the saved ID equals the third
				// entry's ID, the stage number becomes 3. This relies on the list being in
				// stage-number order.
				int numOfStageInfos	= f_stageInfoList.Count;
				for( int i = 0; i < numOfStageInfos; i++ )
				{
					if( Work.deviceSaveData.lastPlayStageID == f_stageInfoList[i].ID )
					{
						f_lastPlayStageNo = i + 1;
					}
				}
				
				// 移動させるステージNo
				f_moveStageNo = f_lastPlayStageNo;
			}
			
			// 直前に遊んだステージへシンボルを移動
			SetSymbol( f_lastPlayStageNo );
			
			// 補正位置を設定
			f_positionOffsetY	= Mathf.Clamp( -f_guides[f_lastPassingIndex].transform.localPosition.y, -f_diffMapHeight, f_diffMapHeight );
			
			// 補正位置を適用する
			CorrectScroll();
			
			// 位置補正設定
			SetCorrectionMode( CorrectionMode.Top, 3 );
						
			// テクスチャ
			{
				// キャラクター
				SetTexture( f_iconFilePath, 0, "texture" );
			}
			
			// サイズと深度設定
			{
				// 元から持ってるテクスチャ
				{
					// 吹き出し
					SetDepth( 11, 0 );
					
					// 鍵
					SetDepth( 12, 0, "mask" );
				}
				
				// スプライト
				{
					// シンボル(影)
					SetDepth( 10, MENU_SYMBOL_SHADOW );
	
					// 背景
					{
						// Relative depths used on this map: area 5, balloons 7 and lock icons 8
						// (set in SetBalloons and SetLockIcons), marker shadow 10, sky 20.
						SetDepth( 5, MENU_AREA );
						SetDepth( 20, MENU_AREA_SKY );
					}
	
					// 全身絵
					SetDepth( 257, MENU_HOME );
				}
			}
			
			// ボタン効果音設定
			SetButtonSound( BUTTON_NAME_SYMBOL, MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION0, MENU_SYMBOL );
			// Back gets the cancel sound, while the marker and home buttons get decision sounds.
			SetButtonSound( BUTTON_NAME_BACK, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, MENU_BACK );
			SetButtonSound( BUTTON_NAME_HOME, MenuSprite.ButtonStatus.Decided, Constant.SE_DECISION1, MENU_HOME );

			// オープン
			Open( Openness.Default );
			
			// ヘッダー
			Work.home.OpenHeader();

			// フッター
			Work.home.OpenFooter( new MenuSprite[]{ GetMenuSprite( MENU_BACK ) } );
			
			// データ初期化完了
			f_loaded = true;
			
			// ワイプ開始
			if( Work.wipe.GetLastPlayMode() == Wipe.PlayMode.WipeOut )
			{
				// A wipe-in is used only after a wipe-out, so the transition mirrors how the
				// previous screen closed. Otherwise the screen fades in.
				Work.wipe.WipeIn( MOVE_RATE );
			}
			else
			{
				Work.wipe.FadeIn();
			}
		}
		
		/// <summary>
		/// オープン完了時に発生する関数
		/// </summary>
		/// <param name="groupNo">グループ番号</param>
		protected override void OnOpened( int groupNo )
		{
			// Checks run in priority order: three tutorials, then a pending area unlock, then a
			// pending daily mission. Only the last branch enables input. In every other branch,
			// input stays off until OnTutorialPageEnded or OnEventEnded turns it back on.
			if( Work.serverSaveData.IsPlayableTutorialID( 1 ) )		// ステージ選択のみ
			{
				// ヘッダーボタン無効
				Work.home.DisableButtonInHeader();	// チュートリアル終了時に、ヘッダーボタンは有効にしない

				// チュートリアルページを開く
				SetTutorialID( 1, 2, 1, true, true );
			}
			else if( Work.serverSaveData.IsPlayableTutorialID( 31 ) )	// 王家の軌跡
			{
				Work.home.DisableButtonInHeader();
				
				// チュートリアルの誘導
				EnableButton( 4, GetStageButtonName( 2 ) );
				// GetPosition gives the button's place on the unscrolled map. Adding the current
				// scroll offset puts the tap marker where the button is actually drawn.
				Vector3 position = GetPosition( 4, GetStageButtonName( 2 ) );
				position.y += f_positionOffsetY;		// スクロールに合わせて補正
				Work.tutorial.OpenTap( position, 1088 );
			}
			else if( Work.serverSaveData.IsPlayableTutorialID( 41 ) )	// フレンド申請
			{
				// ヘッダーボタン無効
				Work.home.DisableButtonInHeader();	// チュートリアル終了時に、ヘッダーボタンは有効にしない

				// チュートリアルページを開く
				SetTutorialID( 41, 0, 1, true, true );
			}
			else if( Work.unlockedAreaID != -1 )
			{
				// エリア解放ダイアログを開く
				OpenUnlockedAreaDialog( Work.unlockedAreaID );
				
				// The value is cleared so the unlock dialog appears only once.
				Work.unlockedAreaID = -1;
			}
			else if( Work.dailyMissionID != -1 )
			{
				// デイリーミッション達成ダイアログを開く
				OpenDailyMissionDialog( Work.dailyMissionID );
				
				// The value is cleared so the daily mission pop appears only once.
				Work.dailyMissionID = -1;
			}
			else
			{
				// 操作許可
				EnableControl();
			}
		}

		/// <summary>
		/// ボタンが決定された時に発生する関数
		/// </summary>
		/// <param name="buttonName">ボタン名</param>
		/// <param name="spriteIndex">スプライトインデックス</param>
		protected override void OnButtonDecided( string buttonName, int spriteIndex )
		{
			// 記憶しておく
			f_decidedButtonName		= buttonName;
			// The sprite index is kept so OnClose can find the tapped button and start the wipe
			// from it.
			f_decidedButtonIndex	= spriteIndex;
	
			// Stage buttons belong to the area sprite (index 4), so they fall through to the
			// default case. The marker is index 0.
			switch( spriteIndex )
			{
				case MENU_BACK:	// 戻る
				case MENU_HOME:	// 全身絵
				{
					// イベント進行用のチュートリアル表示を消す
					if( Work.serverSaveData.IsPlayableTutorialID( 41 ) )
					{
						Work.tutorial.CloseFingerLow();
					}
					
					// 終了処理へ
					Close( Constant.GROUP_A );
					break;
				}
				
				case MENU_SYMBOL:	// シンボル
				{
					// ステージを決定した
					Work.voice.menu.Play( Voice.Menu.StageDecide );
					
					// 移動中以外に決定
					if( !IsSymbolMoving() )
					{
						// f_nowStageNo changes only when the marker arrives, so a tap on the
						// marker is ignored while it is moving.
						StageInfo stageInfo	= Data.GetStageInfo( Work.decidedAreaID, f_nowStageNo );
						if( stageInfo != null )
						{
							// The cost is compared with maximum stamina, not current stamina, so
							// this dialog appears only for stages the player can never pay for at
							// the current level.
							if( stageInfo.useStamina > Work.serverSaveData.maxStamina )
							{
								// スタミナ不足ダイアログを開く
								OpenShortageStaminaDialog( stageInfo.useStamina );
							}
							else
							{
								// 直前プレイステージを発見したステージに更新する
								Work.playStageID	= stageInfo.ID;
	
								// ダイアログを開く
								OpenDialog();
							}
						}
					}
					break;
				}
				
				default:
				{
					// ステージを選択した
					Work.voice.menu.Play( Voice.Menu.StageDecide );

					// ステージ情報
					int stageNo = int.Parse( f_decidedButtonName.Substring( 13 ) );
					// The stage number comes from the button name after the 13-character
					// "button_stage_" prefix. For example, "button_stage_07" gives 7.
					StageInfo stageInfo	= Data.GetStageInfo( Work.decidedAreaID, stageNo );
					if( stageInfo != null )
					{
						// 操作無効
						DisableControl();

						// 一時保存
						int lastPlayStageID	= Work.playStageID;

						// 直前プレイステージを発見したステージに更新する
						Work.playStageID	= stageInfo.ID;
						
						// In the stage-select tutorial, a tap skips movement and unlocking. It
						// raises the header above the overlay, points at the stage description and
						// moves to the next tutorial page.
						if( Work.serverSaveData.IsPlayableTutorialID( 1 ) )			// ステージ選択のみ
						{
							// ヘッダーボタンの表示位置を変更
							Work.home.GetMenuHeader().SetDepth( 1088 );
							
							// チュートリアルページ、誘導を閉じる
							Work.tutorial.CloseTap();
							
							// ステージの説明に関する誘導を表示する
							Work.tutorial.OpenArrow( -200, display.GetRangeTop() - 120, 0, 1098 );

							// チュートリアルページを開く
							SetTutorialID( 1, 3, 1, true, true );
						}
						else if( f_moveStageNo != stageNo )
						{
							// These checks run only when the tapped stage is not the current move
							// target. Tapping the target again opens the detail dialog directly.
							if( stageInfo.useStamina > Work.serverSaveData.maxStamina )
							{
								// スタミナ不足ダイアログを開く
								OpenShortageStaminaDialog( stageInfo.useStamina );
							}
							else if( stageInfo.numRequiredStars > 0 )
							{
								// For example, a stage that needs 5 stars when 3 are cleared shows
								// the shortage message. Work.playStageID is first restored, so
								// OnClose does not save a stage the player cannot enter.
								if( stageInfo.numRequiredStars > f_numClearMissions )
								{
									// 戻しておく
									Work.playStageID	= lastPlayStageID;

									// クリアミッション不足
									f_okDialogType		= OKDialogType.ClearMissionShort;

									// メッセージ
									string message		= Data.GetSystemText( "206040" );
									// The required star count replaces the numClearMissions
									// placeholder in the system text.
									message				= Data.ReplaceString( message, "numClearMissions", stageInfo.numRequiredStars.ToString() );
									// When this dialog closes, OnEventEnded sees ClearMissionShort
									// and only re-enables the input disabled above.
									f_okDialog			= CreateEvent( typeof( OKDialog ) ) as OKDialog;
									f_okDialog.InitParam(
															message,
															null,
															1024,
															OKDialog.WindowSize.Auto );
								}
								else if( Work.serverSaveData.GetClosedStageStatus( Work.decidedAreaID, Work.playStageID ) != null )
								{
									// 解錠
									Evlelia.Api.StageSave api	= new Evlelia.Api.StageSave();
									// The stage has enough stars but is still on the closed list,
									// so the server is asked to unlock it. On success the reply
									// handler plays the key animation and later moves the marker.
									// On error, input is re-enabled and the marker stays where it
									// is.
									api.request.areaId			= Work.decidedAreaID;
									api.request.stageId			= Work.playStageID;
									ConnectEvent( api );
								}
								else
								{
									// 移動
									MoveSymbol( stageNo );
								}
							}
							else
							{
								// 移動
								MoveSymbol( stageNo );
							}
						}
						else
						{
							// ダイアログを開く
							OpenDialog();
						}
					}
					
					break;
				}
			}
		}

		/// <summary>
		/// イベントが終了した時に発生する関数
		/// </summary>
		/// <param name="taskName">タスク名</param>
		protected override void OnEventEnded( string taskName )
		{
			switch( taskName )
			{
				case "MovieRewardStamina" :
				{
					// Per the inline labels, 0 means the video was watched and 2 means the ad
					// failed; both refresh the header's stamina display. 1 means stamina is
					// already full and leads to the recovery confirmation instead.
					switch( f_movieRewardStamina.GetExitCode() )
					{
						case 0:		// 視聴完了
						case 2:		// 広告失敗
						{
							// ヘッダーダイアログ（スタミナ）表示数値更新
							Work.home.GetMenuHeader().SetStamina( Work.serverSaveData.stamina );
							
							// 操作許可
							EnableControl();
							break ;
						}
						case 1:		// スタミナ満タン
						{
							// スタミナ回復ダイアログを開く
							Work.home.GetMenuHeader().ConfirmStaminaRecovery();
							
							// 操作許可
							EnableControl();
							break ;
						}
					}
					break ;
				}
				case "StageDetailDialog":	// ステージ詳細ダイアログ
				{
					// f_stageDetailDialog is the instance created most recently, by OpenDialog or
					// by the tutorial handler.
					switch( f_stageDetailDialog.GetExitCode() )
					{
						case 0:		// 開始
						{
							// 終了処理
							f_tempExitCode = EXIT_CODE_FRIEND_SELECT;
							// The exit code is stored before Close, so OnClosed skips the mapping
							// from button name to exit code.
							Close( Constant.GROUP_A );
							break;
						}
						
						// If stamina is below maximum, the video reward event is created;
						// otherwise the header's recovery confirmation opens. Input is re-enabled
						// immediately in both cases.
						case 1:		// スタミナ回復
						{
							// スタミナが満タンでないなら
							if( Work.serverSaveData.stamina < Work.serverSaveData.maxStamina )
							{
								// スタミナ回復の動画を実行する
								f_movieRewardStamina	= CreateEvent( typeof( MovieRewardStamina ) ) as MovieRewardStamina;
								
								// 操作許可
								EnableControl();
							}
							else
							{
								// スタミナ回復ダイアログを開く
								Work.home.GetMenuHeader().ConfirmStaminaRecovery();
								
								// 操作許可
								EnableControl();
							}
							break;
						}
						
						case 3:		// 次のステージを選ぶ
						{
							// 終了処理
							f_tempExitCode = EXIT_CODE_STORY;
							Close( Constant.GROUP_A );
							break;
						}
						
						// Code 2 and any code not listed above simply give input back.
						default:	// キャンセル
						{
							// 操作許可
							EnableControl();
							break;
						}
					}
					break;
				}
				
				// For a StageOpen dialog, the jingle started in OpenUnlockedAreaDialog on
				// f_effectChannel is faded out. Then either a pending daily mission pop follows or
				// the theme music starts again.
				case "OKDialog":	// OK ダイアログ
				{
					// ステージオープンダイアログ
					if( f_okDialogType == OKDialogType.StageOpen )
					{
						// SE停止
						sound.effect.Stop( f_effectChannel, 0, SoundObject.FadeMode.OutStop );
						
						// デイリーミッション達成
						if( Work.dailyMissionID != -1 )
						{
							// ポップダイアログを開く
							OpenDailyMissionDialog( Work.dailyMissionID );
							
							// Here input stays off, because the DailyMissionPop end handler
							// restarts the music and enables control.
							Work.dailyMissionID = -1;
						}
						else
						{
							// BGMの再生再開
							Work.soundChannel = sound.stream.Play(	Constant.BGM_THEME,
																	0,
																	true,
																	0,
																	1f,
																	1f,
																	0,
																	Sound.Stream.Channel.Error );
							
							// 操作許可
							EnableControl();
						}
					}
					// それ以外
					else
					{
						// 操作許可
						EnableControl();
					}
					break;
				}
				
				// The music restarts and input returns no matter how the pop closed.
				case "DailyMissionPop":	// デイリーミッション達成ポップ
				{
					// BGMの再生再開
					Work.soundChannel = sound.stream.Play(	Constant.BGM_THEME,
															0,
															true,
															0,
															1f,
															1f,
															0,
															Sound.Stream.Channel.Error );
					
					// 操作許可
					EnableControl();
					break;
				}
			}
		}

		/// <summary>
		/// クローズ開始時に発生する関数
		/// </summary>
		/// <param name="groupNo">グループ番号</param>
		protected override void OnClose( int groupNo )
		{
			// The base close runs before this menu saves data and starts the wipe.
			base.OnClose( groupNo );
			
			// 直前にプレイしたステージを触ったことあるステージに変更
			if( Work.deviceSaveData.lastPlayStageID != Work.playStageID )
			{
				// The device save is written only when the value changed. The next visit then
				// starts the marker at the stage last tapped or decided, because Work.playStageID
				// is updated on each of those.
				Work.deviceSaveData.lastPlayStageID = Work.playStageID;
				Work.deviceSaveData.Save();
			}
			
			// 操作禁止
			DisableControl();

			// ワイプ終了
			GameObject wipeButton = null;
			// The index stays -1 only if no button was ever decided on this screen. In that case
			// WipeOut receives null instead of a button object.
			if( f_decidedButtonIndex > -1 )
			{
				wipeButton = f_menuSprites[ f_decidedButtonIndex ].GetParts( "button", f_decidedButtonName );
			}
			Work.wipe.WipeOut( wipeButton );
		}

		/// <summary>
		/// クローズ完了時に発生する関数
		/// </summary>
		/// <param name="groupNo">グループ番号</param>
		protected override void OnClosed( int groupNo )
		{
			// ヘッダー
			Work.home.CloseHeader();
			
			// フッター
			Work.home.CloseFooter();
			
			// 終了コードが一時保存されてなかったら
			if( f_tempExitCode == -1 )
			{
				// OnBackKey stores the back button's name, so a back-key exit also maps to
				// EXIT_CODE_AREA_SELECT. A name that matches no case leaves -1 for Exit.
				switch( f_decidedButtonName )
				{
					case BUTTON_NAME_BACK :
					{
						f_tempExitCode = EXIT_CODE_AREA_SELECT;
						break;
					}
					
					case BUTTON_NAME_EVENT :
					{
						f_tempExitCode = EXIT_CODE_FRIEND_SELECT;
						break;
					}
					
					case BUTTON_NAME_HOME :
					{
						f_tempExitCode = EXIT_CODE_HOME;
						break;
					}
				}
				
			}
			
			// 終了
			Exit( f_tempExitCode );
		}
		
		/// <summary>
		/// サーバーイベント通信終了時の関数
		/// </summary>
		/// <param name="apiType">API タイプ</param>
		/// <param name="apiBase">API 基底</param>
		protected override void OnConnectEventEnded( Network.ApiType apiType, Evlelia.Api.Base apiBase )
		{
			switch( apiType )
			{
				case Network.ApiType.StageSave:	// ステージ保存通信
				{
					// 閉じた状態のステージステータスを削除
					Work.serverSaveData.RemoveClosedStageStatus( Work.decidedAreaID, Work.playStageID );
					
					// 鍵の解錠
					string iconName = "lock_" + Work.decidedAreaID + "_" + Work.playStageID;
					// The name is built the same way as in SetLockIcons. For example, area 3 with
					// stage ID 12 gives "lock_3_12". Only the first matching icon is animated.
					for( int i = 0, length = f_lockIconSprites.Length; i < length; i++ )
					{
						if( f_lockIconSprites[i].GetName() == iconName )
						{
							// 解錠SEを演奏する
							sound.effect.Play(	Constant.SE_STAMINA,
												0,
												false,
												0,
												1f,
												1f,
												0,
												Sound.Effect.Channel.Error );
							
							// アニメーション再生
							f_lockIconSprites[i].SetData( "MenuPrefabs/area/ui_guide_key_unlock" );
							// Depth 8 matches the depth of the lock icons, so the animation part
							// stays at their level.
							f_lockIconSprites[i].SetDepth( 8, "animation" );
							f_lockIconSprites[i].PlayAnimation( "Open" );
							// UpdateLockIcon counts this down once per update. After 40 updates it
							// moves the marker to the stage just unlocked.
							f_lockIconHideTime = UNLOCK_ANIMATION_TIME;
							break;
						}
					}
					break;
				}
				
				case Network.ApiType.StageList:	// ステージリスト通信
				{
					// 取得したデータを更新する
					Evlelia.Api.StageList api	= apiBase as Evlelia.Api.StageList;
					if( api != null )
					{
						// The sync runs only when the cast succeeds. The steps below run either
						// way and read whatever the save data now holds.
						Work.serverSaveData.SyncStageMissionData( Work.decidedAreaID, api.response );
					}

					// ★を集計
					f_numClearMissions = Work.serverSaveData.SearchNumOfClearMission();

					// エリアの構造を解釈
					f_areaInfo			= Data.GetAreaInfo( Work.decidedAreaID );
					// The area status supplies the count of played stages that limits the
					// balloons, icons and enabled buttons.
					f_areaStatus		= Work.serverSaveData.GetAreaStatus( Work.decidedAreaID );

					// ステージ情報リスト
					f_stageInfoList		= Data.GetStageInfoList( Work.decidedAreaID );
					
					// 読み込み開始
					Load( Constant.GROUP_A );
					break;
				}
			}
		}

		/// <summary>
		/// サーバーイベント通信エラー時の関数
		/// </summary>
		/// <param name="apiType">API タイプ</param>
		/// <param name="apiBase">API 基底</param>
		protected override void OnConnectEventErrored( Network.ApiType apiType, Evlelia.Api.Base apiBase )
		{
			switch( apiType )
			{
				case Network.ApiType.StageSave:	// ステージ保存通信
				{
					
					// 操作許可
					EnableControl();
					// After a failed unlock request, input is re-enabled. The lock and marker stay
					// as they were.
					break;
				}
				
				case Network.ApiType.StageList:	// ステージリスト通信
				{
					// 終了処理
					Exit( EXIT_CODE_AREA_SELECT );
					// Without a stage list, nothing can be built, so the menu exits to area
					// select.
					break;
				}
			}
		}
		
		/// <summary>
		/// チュートリアルページ終了時の関数
		/// </summary>
		/// <param name="tutorialID">チュートリアル ID</param>
		/// <param name="phaseNo">フェーズ番号</param>
		protected override void OnTutorialPageEnded( int tutorialID, int phaseNo )
		{
			switch( tutorialID )
			{
				case 1:		// ステージ選択のみ
				{
					switch( phaseNo )
					{
						// After page 2 of the stage-select tutorial, only stage 1's button is
						// enabled, and a tap marker is placed over it with the scroll offset
						// added.
						case 2:
						{
							// 誘導表示
							EnableButton( 4, GetStageButtonName( 1 ) );
							Vector3 position = GetPosition( 4, GetStageButtonName( 1 ) );
							position.y += f_positionOffsetY;		// スクロールに合わせて補正
							Work.tutorial.OpenTap( position, 1088 );
							break;
						}
	
						// After page 3, the header returns from depth 1088 to 256 and the detail
						// dialog opens directly, without moving the marker.
						case 3:
						{
							// 誘導表示を閉じる
							Work.tutorial.CloseArrow();
	
							// ヘッダーの表示位置を戻す
							Work.home.GetMenuHeader().SetDepth( 256 );
	
							// ステージ詳細ダイアログを表示する
							f_stageDetailDialog = CreateEvent( typeof( StageDetailDialog ) ) as StageDetailDialog;
							break;
						}
					}
					break;
				}
				
				case 41:	// フレンド申請
				{
					switch( phaseNo )
					{
						case 0:
						{
							// ボタンを有効化
							EnableButton( 2, BUTTON_NAME_BACK );
							// The friend tutorial allows only the back button and back key. The
							// finger's x comes from GetPosition and its y from
							// GetPositionTransform of the back sprite.
							Task.EnableBackKey( Task.BackKeyGroup.A );
							
							// 戻るボタンの指
							Vector3 position;
							position = new Vector3();
							position.x	= GetPosition( 2, "button" ).x;
							position.y	= GetPositionTransform( 2, "button" ).y;
							position.z	= 0;
							Work.tutorial.OpenFingerLow( position, 1088 );
							break;
						}
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// バックキーが入力された時に発生する関数
		/// </summary>
		protected override void OnBackKey()
		{
			// キャンセル音を再生
			sound.effect.PlayOneShot( Constant.SE_CANCEL, 0, 1f, 1f, 0 );
			
			// バックキーから終了
			f_backKeyTouched	= true;
			// The back button's name is set so OnClosed exits to area select. f_backKeyTouched
			// stops UpdateSymbol from opening the detail dialog if the marker arrives during the
			// close.
			f_decidedButtonName	= BUTTON_NAME_BACK;
			
			// 操作禁止
			DisableControl();
			
			// 終了処理へ
			Close( Constant.GROUP_A );
			
			// ワイプ終了
			Work.wipe.WipeOut( MOVE_RATE );
		}
		
		#endregion
		#region METHOD

		/// <summary>
		/// エリアの構造を解析する
		/// </summary>
		private void AnalyzeAreaData()
		{
			// ガイドの二次元配列を初期化
			int numStageInfos					= f_stageInfoList.Count;
			// The table gets one extra row so guide names with stage numbers up to count+1 still
			// fit. For example, with 5 stages the rows are 0 to 5, and "guide_06_xx" goes to row
			// 5.
			int numStageInfos1					= numStageInfos + 1;
			GameObject[][] guideGameObject4D	= new GameObject[numStageInfos1][];
			for( int stageNo = 0; stageNo < numStageInfos1; stageNo++ )
			{
				guideGameObject4D[stageNo] = new GameObject[GUIDE_MAX];
			}
			
			// ステージ毎のガイドを抽出する
			int numGuideGameObjects	= 0;
			GameObject area			= GetGameObject( MENU_AREA, f_areaInfo.areaPrefabName );
			foreach( Transform childTransform in area.transform )
			{
				GameObject childGameObject	= childTransform.gameObject;

				string childName			= childGameObject.name;
				// Any child whose name contains "guide_" counts as a guide. The name must split as
				// guide_SS_GG; otherwise the parse or the index throws.
				int guideCount				= childName.IndexOf( "guide_" );
				if( guideCount >= 0 )
				{
					// 要素に変換
					string[] childNameSplit	= childName.Split( '_' );
					int index1				= int.Parse( childNameSplit[1] ) - 1;
					int index2				= int.Parse( childNameSplit[2] );
					// For example, "guide_03_02" goes to row 2, column 2. Columns must be below
					// GUIDE_MAX (8).
					guideGameObject4D[index1][index2]	= childGameObject;
					++numGuideGameObjects;
				}
			}
			
			// ガイドをステージ毎に詰める	
			int index					= 0;
			f_guides					= new GameObject[numGuideGameObjects];
			// Guides are flattened stage by stage and column by column. That order is the path the
			// marker walks, one array index per segment.
			for( int stage = 0; stage < numStageInfos1; stage++ )
			{
				for( int guide = 0; guide < GUIDE_MAX; guide++ )
				{
					if( guideGameObject4D[stage][guide] != null )
					{
						f_guides[index++] = guideGameObject4D[stage][guide];
						
						// The bound check comes first so column 7 never reads column 8. A row
						// stops at its first gap, so guides after the gap are not copied.
						if( guide + 1 >= GUIDE_MAX || guideGameObject4D[stage][guide + 1] == null )
						{
							break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// ★を設定する
		/// </summary>
		private void SetStars()
		{
			// エリアの構造に合わせて必要な分を読み込む
			int numStageInfos2	= f_stageInfoList.Count;
			// Each star slot is hidden first and shown again only when at least one mission is
			// cleared. Stages with no mission status stay hidden.
			for( int i = 0; i < numStageInfos2; i++ )
			{
				StageInfo stageInfo		= f_stageInfoList[i];
				Hide( MENU_AREA, "star", GetStageButtonName( stageInfo.stageNo ) );
				
				// ステージのミッション状態
				ServerSaveData.StageMissionStatus stageMissionStatus	= Work.serverSaveData.GetStageMissionStatus( stageInfo.ID );
				if( stageMissionStatus != null )
				{
					// クリアしたミッション数を求める
					int numStars			= 0;
					for( int missionNo = 0; missionNo < 3; missionNo++ )
					{
						// Exactly three mission entries are checked per stage.
						if( stageMissionStatus.missionStatusList[missionNo].cleared == true )
						{
							++numStars;
						}
					}
					
					if( numStars > 0 )
					{
						// For example, two cleared missions with stamp name "shuriken" give
						// "icon_star_2"; any other stamp name gives "icon_stamp_2".
						string iconSpriteName = ( stageInfo.missionStampName == "shuriken" ) ? "icon_star_" : "icon_stamp_";
						SetSprite( iconSpriteName + numStars, MENU_AREA, "star", GetStageButtonName( stageInfo.stageNo ), true );
						Show( MENU_AREA, "star", GetStageButtonName( stageInfo.stageNo ) );
					}
				}
			}
		}
		
		/// <summary>
		/// 吹き出しを設定する
		/// </summary>
		private void SetBalloons()
		{
			// 開放したステージ数
			int lastStageNo		= f_areaStatus.stageStatusList.Count + 1;
			// Open stages are the played ones plus the next one, capped at the total. For example,
			// 3 statuses out of 10 stages open stages 1 to 4, while 10 statuses stay at 10.
			if( lastStageNo > f_stageInfoList.Count ){ lastStageNo = f_stageInfoList.Count; }
			
			// 開放したステージで、かつ吹き出すフラグのあるステージを数える
			int numBalloons		= 0;
			for( int i = 1; i <= lastStageNo; i++ )
			{
				StageInfo stageInfo	= Data.GetStageInfo( Work.decidedAreaID, i );
				// A balloon appears when event slot 0 or slot 2 is not empty. The placement loop
				// below must use the same test, or index would go past the array.
				if( stageInfo.eventFileNames[0] != string.Empty ||
					stageInfo.eventFileNames[2] != string.Empty )
				{
					++numBalloons;
				}
			}
			
			if( numBalloons > 0 )
			{
				// 必要数を追加
				f_balloonSprites	= new MenuSprite[numBalloons];
				for( int i = 0; i < numBalloons; i++ )
				{
					// These sprites are added to the graphic directly, not by menu index, so
					// CorrectScroll moves them one by one.
					f_balloonSprites[i] = graphic.AddMenuSprite( typeof( MenuSprite ) );
					f_balloonSprites[i].SetData( "MenuPrefabs/area/ui_guide_story_balloon" );
				}
				
				// 吹き出す位置に表示する
				int index					= 0;
				for( int i = 1; i <= lastStageNo; i++ )
				{
					StageInfo stageInfo		= Data.GetStageInfo( Work.decidedAreaID, i );
					if( stageInfo.eventFileNames[0] != string.Empty ||
						stageInfo.eventFileNames[2] != string.Empty )
					{
						// 指定ステージに表示
						Vector3 position	= GetPosition( MENU_AREA, GetStageButtonName( stageInfo.stageNo ) );
						f_balloonSprites[index].SetPosition( position );
						f_balloonSprites[index].SetDepth( 7 );
						f_balloonSprites[index].SetName( "balloon_" + stageInfo.ID );
						index++;
					}
					
				}			
			}
		}
		
		/// <summary>
		/// 鍵を設定する
		/// </summary>
		private void SetLockIcons()
		{
			// 閉じたステージ数を数える
			int numClosedStages	= 0;
			// The closed list is filtered twice with the same area test: once to size the array
			// and once to fill it.
			List<ServerSaveData.ClosedStageStatus> closedStageStatusList	= Work.serverSaveData.GetClosedStageStatusList();
			foreach( ServerSaveData.ClosedStageStatus closedStageStatus in closedStageStatusList )
			{
				if( closedStageStatus.areaID == Work.decidedAreaID )
				{
					++numClosedStages;
				}
			}
			
			if( numClosedStages > 0 )
			{
				// 必要数を追加
				f_lockIconSprites	= new MenuSprite[numClosedStages];
				for( int i = 0; i < numClosedStages; i++ )
				{
					f_lockIconSprites[i] = graphic.AddMenuSprite( typeof( MenuSprite ) );
					f_lockIconSprites[i].SetData( "MenuPrefabs/area/ui_guide_key_locked" );
				}
				
				// 鍵を表示しているステージへ表示する
				int index	= 0;
				foreach( ServerSaveData.ClosedStageStatus closedStageStatus in closedStageStatusList )
				{
					if( closedStageStatus.areaID == Work.decidedAreaID )
					{
						// The single-argument overload looks the stage up by ID, not by area and
						// number.
						StageInfo stageInfo	= Data.GetStageInfo( closedStageStatus.stageID );
						
						// 指定ステージに表示
						Vector3 position	= GetPosition( MENU_AREA, GetStageButtonName( stageInfo.stageNo ) );
						f_lockIconSprites[index].SetPosition( position );
						f_lockIconSprites[index].SetDepth( 8 );
						// OnConnectEventEnded finds this icon again by this exact name.
						f_lockIconSprites[index].SetName( "lock_" + stageInfo.areaID + "_" + stageInfo.ID );
						
						// 必要★数
						string title		= Data.GetSystemText( "206060" );
						// The label shows the cleared star count against the stage's required
						// count.
						title				= Data.ReplaceString( title, "nowClearMissions", f_numClearMissions.ToString() );
						title				= Data.ReplaceString( title, "necessaryClearMissions", stageInfo.numRequiredStars.ToString() );
						f_lockIconSprites[index].SetText( title, "text_count" );
						++index;
					}
				}
			}
		}

		/// <summary>
		/// ボタンSEを適用する
		/// </summary>
		private void SetButtonSound()
		{
			// ステージ情報リスト
			List<StageInfo> stageInfoList		= Data.GetStageInfoList( Work.decidedAreaID );
			if( stageInfoList != null )
			{
				foreach( StageInfo stageInfo in stageInfoList )
				{
					// Stage buttons get an empty sound name. Their taps are voiced by the
					// stage-decide voice played in OnButtonDecided.
					SetButtonSound( GetStageButtonName( stageInfo.stageNo ), MenuSprite.ButtonStatus.Decided, string.Empty, MENU_AREA );
				}
			}
		}

		/// <summary>
		/// エリアの更新
		/// </summary>
		private void UpdateArea()
		{
			// 開放したステージ数
			int lastStageNo		= f_areaStatus.stageStatusList.Count + 1;
			// The same open-stage limit is used as in SetBalloons. Stages past it keep the sprite
			// from the prefab.
			if( lastStageNo > f_stageInfoList.Count ){ lastStageNo = f_stageInfoList.Count; }
			
			// ステージアイコンを設定
			for( int i = 1; i <= lastStageNo; i++ )
			{
				StageInfo stageInfo	= Data.GetStageInfo( Work.decidedAreaID, i );
				SetSprite( stageInfo.stageIconSpriteNames[1], MENU_AREA, "1", GetStageButtonName( i ), true );
			}
		}

		/// <summary>
		/// シンボルを設定する
		/// </summary>
		/// <param name="stageNo"></param>
		private void SetSymbol( int stageNo )
		{
			// 現在のステージ
			f_nowStageNo	= stageNo;
			
			// 移動先ガイド名
			string guideName	= GetStageGuideName( stageNo, 0 );
			// The marker snaps to the stage's guide 00. If no guide has that name, the position
			// and f_lastPassingIndex stay unchanged.
			int numGuides		= f_guides.Length;
			for( int i = 0; i < numGuides; i++ )
			{
				if( f_guides[i].name == guideName )
				{
					SetPosition( f_guides[i].transform.localPosition, MENU_SYMBOL );
					SetPosition( f_guides[i].transform.localPosition, MENU_SYMBOL_SHADOW );
					f_lastPassingIndex			= i;
					break;
				}
			}
		}

		/// <summary>
		/// シンボルを移動する
		/// </summary>
		/// <param name="stageNo">ステージ番号</param>
		private void MoveSymbol( int stageNo )
		{
			// A request for the current target is ignored. During a move, a newer request replaces
			// any queued one and is applied when the current segment ends.
			if( f_moveStageNo != stageNo )
			{
				if( f_moving ) // 移動中
				{
					// 収納しておく
					f_tempMoveStageNo	= stageNo;
				}
				else // 移動してない
				{
					// 移動開始
					f_moveStageNo		= stageNo;
					f_targetGuideName	= GetStageGuideName( stageNo, 0 );
					f_moving			= true;
					// Moving to the same or a higher stage number walks forward through f_guides;
					// a lower number walks backward.
					f_forward			= ( f_nowStageNo <= f_moveStageNo );
				}
			}
		}

		/// <summary>
		/// スクロール位置の補正を適用する
		/// </summary>
		private void CorrectScroll()
		{
			// 一枚絵
			SetPositionOffset( 0, f_positionOffsetY, 0, MENU_AREA );
			// The sky moves at one fifth of the map offset. For example, an offset of 50 moves the
			// sky by 10.
			SetPositionOffset( 0, f_positionOffsetY * 0.2f, 0, MENU_AREA_SKY );

			// シンボル
			SetPositionOffset( 0, f_positionOffsetY, 0, MENU_SYMBOL );
			SetPositionOffset( 0, f_positionOffsetY, 0, MENU_SYMBOL_SHADOW );

			// 吹き出し
			if( f_balloonSprites != null )
			{
				for( int i = 0, length = f_balloonSprites.Length; i < length; i++ )
				{
					f_balloonSprites[i].SetPositionOffset( 0, f_positionOffsetY, 0 );
				}
			}

			// 鍵
			if( f_lockIconSprites != null )
			{
				for( int i = 0, length = f_lockIconSprites.Length; i < length; i++ )
				{
					f_lockIconSprites[i].SetPositionOffset( 0, f_positionOffsetY, 0 );
				}
			}
		}

		/// <summary>
		/// 一枚絵スクロール
		/// </summary>
		private void UpdateScroll()
		{
			// Dragging is ignored while touch scroll is off or a header dialog is open.
			if( f_touchControlEnabled && !Work.home.GetMenuHeader().IsDialogOpened() )
			{
				// タッチ位置
				Vector3 position	= input.touchPanel.GetTouchPosition( 0 );
				
				// タッチ状態
				switch( input.touchPanel.GetTouchStatus( 0 ) )
				{
					case TouchPanel.TouchStatus.Began:
					{
						// 操作可能な領域内なら
						if( position.y >= f_touchAreaLimitBottom && position.y <= f_touchAreaLimitTop )
						{
							// A drag always continues from the map's current offset, not from a
							// stale value.
							f_positionOffsetY		= GetPositionOffset( MENU_AREA, null ).y;
							f_lastTouchPositionY	= input.touchPanel.GetTouchPosition( 0 ).y;
							f_touchStatus			= TouchPanel.TouchStatus.Began;
						}
						break;
					}

					case TouchPanel.TouchStatus.Moved:
					{
						// 操作可能な領域内なら
						if( position.y >= f_touchAreaLimitBottom && position.y <= f_touchAreaLimitTop )
						{
							if( f_touchStatus == TouchPanel.TouchStatus.Began )
							{
								// For example, if the finger moves from y 100 to 130, the offset
								// rises by 30, so the map follows the finger. The result is then
								// clamped to ±f_diffMapHeight.
								f_positionOffsetY		-= f_lastTouchPositionY - input.touchPanel.GetTouchPosition( 0 ).y;
								f_positionOffsetY		= Mathf.Clamp( f_positionOffsetY, -f_diffMapHeight, f_diffMapHeight );
								CorrectScroll();
								f_lastTouchPositionY	= input.touchPanel.GetTouchPosition( 0 ).y;
							}
						}
						else
						{
							// Leaving the band ends the drag, and a new Began is needed to resume.
							f_touchStatus = TouchPanel.TouchStatus.None;
						}
						break;
					}

					case TouchPanel.TouchStatus.Ended:
					case TouchPanel.TouchStatus.Canceled:
					case TouchPanel.TouchStatus.Out:
					{
						f_touchStatus = TouchPanel.TouchStatus.None;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// シンボルを更新する
		/// </summary>
		private void UpdateSymbol()
		{
			// 移動中
			if( f_moving )
			{
				// 最初ならスピードを再計算
				if( f_moveStep == 0 )
				{
					// 移動中のガイド位置と移動後のガイド位置
					if( f_forward )
					{
						// At the start of each segment, the endpoints are the guide just passed
						// and its neighbour in path order.
						f_nowGuidePosition	= f_guides[f_lastPassingIndex].transform.localPosition;
						f_nextGuidePosition	= f_guides[f_lastPassingIndex + 1].transform.localPosition;
					}
					else
					{
						f_nowGuidePosition	= f_guides[f_lastPassingIndex].transform.localPosition;
						f_nextGuidePosition	= f_guides[f_lastPassingIndex - 1].transform.localPosition;
					}

					// 速度
					int distance	= (int) Mathf.Sqrt
									(
										( f_nextGuidePosition.x - f_nowGuidePosition.x ) * ( f_nextGuidePosition.x - f_nowGuidePosition.x ) +
										( f_nextGuidePosition.y - f_nowGuidePosition.y ) * ( f_nextGuidePosition.y - f_nowGuidePosition.y )
									);
									
					// For example, a 130-unit segment gives 130 / 20 + 1 = 7 steps. A zero-length
					// segment still takes 1 step.
					f_moveSpeed		= distance / MOVE_RATE + 1;
				}
				
				// 移動終了したら
				if( ++f_moveStep == f_moveSpeed )
				{
					// 移動終了位置へ
					SetPosition( f_nextGuidePosition, MENU_SYMBOL );
					SetPosition( f_nextGuidePosition, MENU_SYMBOL_SHADOW );
					
					// 移動idxを変更
					if( f_forward )
					{
						// The passed-guide index moves one place in the walking direction.
						++f_lastPassingIndex;
					}
					else
					{
						--f_lastPassingIndex;
					}
					
					// ステップクリア
					f_moveStep = 0;
					
					// 移動先ポジションに到達したら
					if( f_guides[f_lastPassingIndex].name == f_targetGuideName )
					{
						// バックキーで終了していなければ
						if( !f_backKeyTouched )
						{	
							// ステージ詳細ダイアログを開く
							OpenDialog();
						}
						
						// 移動後のステージ
						f_nowStageNo = f_moveStageNo;
						
						// 移動終了
						f_moving = false;
						// On arrival the detail dialog opens unless a back-key close is under way.
						// Only then does f_nowStageNo become the target, and the move ends.
						return;
					}
					
					// 一時変数あったら
					if( f_tempMoveStageNo != -1 )
					{
						// 次の移動先に設定
						f_moveStageNo		= f_tempMoveStageNo;
						f_targetGuideName	= GetStageGuideName( f_moveStageNo, 0 );
						// The current stage comes from the guide just reached. For example,
						// "guide_04_01" gives 4. Here the direction test uses strict less-than.
						string[] guideNameElements	= f_guides[f_lastPassingIndex].name.Split( '_' );
						f_nowStageNo		= int.Parse( guideNameElements[1] );
						f_forward			= ( f_nowStageNo < f_moveStageNo );

						// 収納クリア
						f_tempMoveStageNo	= -1;
					}
				}
				// 移動途中なら
				else
				{
					// The movement is linear. At step 3 of 7, the marker sits 3/7 of the way along
					// the segment.
					Vector3 advance	= ( f_nextGuidePosition - f_nowGuidePosition ) / f_moveSpeed;
					SetPosition( ( f_nowGuidePosition + ( advance * f_moveStep ) ), MENU_SYMBOL );
					SetPosition( ( f_nowGuidePosition + ( advance * f_moveStep ) ), MENU_SYMBOL_SHADOW );
				}
			}

			// フェーズ時間を求める
			float phase	= Mathf.Sin( 10 * GetPhaseTime() );
			
			// シンボルにフェーズ効果適用( 座標 )
			SetPositionOffset( 0, f_positionOffsetY + ( phase * 5f ), 0, MENU_SYMBOL );
			
			// シンボルの影にフェーズ効果適用( 拡大縮小 )
			SetScale( 0.95f - ( phase * 0.05f ), 0.95f - ( phase * 0.05f ), 1, MENU_SYMBOL_SHADOW );
		}

		/// <summary>
		/// シンボルの移動中か
		/// </summary>
		private bool IsSymbolMoving()
		{
			return f_moving;
		}
		
		/// <summary>
		/// オブジェクト操作を有効にする
		/// </summary>
		/// <param name="spriteIndex">スプライトインデックス</param>
		/// <param name="buttonName">ボタン名</param>
		public override void EnableButton( int spriteIndex = -1, string buttonName = null )
		{
			// 全て有効になった時は
			if( spriteIndex == -1 && buttonName == null )
			{
				// ボタンを有効にする
				EnableButton( MENU_HOME, BUTTON_NAME_HOME );
				// With no arguments, this enables home, back and the marker, then every stage
				// button up to the open-stage limit.
				EnableButton( MENU_BACK, BUTTON_NAME_BACK );
				EnableButton( MENU_SYMBOL, BUTTON_NAME_SYMBOL );
				
				// ステージボタンを有効にする
				int limit	= f_areaStatus.stageStatusList.Count + 1;
				if( limit > f_stageInfoList.Count ){ limit = f_stageInfoList.Count; }
				// Stage buttons past the limit are skipped, so they stay disabled after
				// DisableButton.
				for( int i = 1, length = f_stageInfoList.Count; i <= length; i++ )
				{
					if( i <= limit )
					{
						EnableButton( MENU_AREA, GetStageButtonName( i ) );
					}
				}
			}
			// 部分的な有効なら
			else
			{
				// Menu.cs定義動作を行う
				base.EnableButton( spriteIndex, buttonName );
			}
		}
		
		/// <summary>
		/// タッチスクロールを有効化
		/// </summary>
		public void EnableTouchScroll()
		{
			f_touchControlEnabled = true;
		}

		/// <summary>
		/// タッチスクロールを無効化
		/// </summary>
		public void DisableTouchScroll()
		{
			f_touchControlEnabled = false;
		}

		/// <summary>
		/// ステージ選択ボタン名を取得する
		/// </summary>
		/// <param name="stageNo">ステージ番号</param>
		/// <returns>ボタン名</returns>
		private string GetStageButtonName( int stageNo )
		{
			// For example, stage 7 gives "button_stage_07". OnButtonDecided later strips this
			// 13-character prefix.
			return "button_stage_" + string.Format( "{0:D2}", stageNo );
		}

		/// <summary>
		/// ガイド名を取得する
		/// </summary>
		/// <param name="stageNo">ステージ番号</param>
		/// <param name="guideNo">ガイド番号</param>
		/// <returns>ガイド名</returns>
		private string GetStageGuideName( int stageNo, int guideNo )
		{
			// For example, stage 3, guide 0 gives "guide_03_00", the format AnalyzeAreaData
			// parses.
			return "guide_" + string.Format( "{0:D2}", stageNo ) + "_" + string.Format( "{0:D2}", guideNo );
		}
		
		#region EVENT_HANLDER
		/// <summary>
		/// ダイアログを開く
		/// </summary>
		private void OpenDialog()
		{
			// チュートリアル用誘導表示を消しておく
			if( Work.serverSaveData.IsPlayableTutorialID( 31 ) )
			{
				Work.tutorial.CloseTap();
			}
			
			// 操作禁止
			DisableTouchScroll();
			// All input stays off until the detail dialog ends and OnEventEnded re-enables it.
			DisableButton();
			Work.home.DisableButtonInHeader();
			Task.DisableBackKey( Task.BackKeyGroup.A );
			
			// ステージ詳細ダイアログを開く
			f_stageDetailDialog	= CreateEvent( typeof( StageDetailDialog ) ) as StageDetailDialog;
		}
		
		/// <summary>
		/// 操作を許可する
		/// </summary>
		private void EnableControl()
		{
			// 操作可能状態の復帰と同時に通信を行う
			Network.EnableConnectWhenResuming();

			// バックキー許可
			Task.EnableBackKey( Task.BackKeyGroup.A );
			
			// ヘッダー操作許可
			Work.home.EnableButtonInHeader();
			
			// スクロール操作をを許可する
			EnableTouchScroll();

			// ボタン操作を許可する
			EnableButton();
		}
		
		/// <summary>
		/// 操作を禁止する
		/// </summary>
		private void DisableControl()
		{
			// 操作禁止
			Task.DisableBackKey( Task.BackKeyGroup.A );
			// This mirrors EnableControl but skips the network call.
			Work.home.DisableButtonInHeader();
			DisableTouchScroll();
			DisableButton();
		}

		/// <summary>
		/// ヘッダーダイアログが開かれてるかを確認する
		/// </summary>
		private void CheckHeaderDialogOpened()
		{
			// f_controlEnabled tracks only the header dialog's state, so each open or close
			// toggles control once rather than every frame.
			if( Work.home.GetMenuHeader().IsDialogOpened() )
			{
				if( f_controlEnabled )
				{
					f_controlEnabled = false;
					DisableControl();
				}
			}
			else
			{
				if( !f_controlEnabled )
				{
					f_controlEnabled = true;
					EnableControl();
				}
			}
		}
		
		/// <summary>
		/// 鍵アイコンの更新
		/// </summary>
		private void UpdateLockIcon()
		{
			// 時間設定されているなら
			if( f_lockIconHideTime != -1 )
			{
				// デクリメント終了で隠す
				if( --f_lockIconHideTime == 0 )
				{
					// -1 marks the timer as idle. When it reaches zero, the marker moves to the
					// stage just unlocked, which is still held in Work.playStageID.
					f_lockIconHideTime = -1;
					
					// シンボルを移動させる
					StageInfo stageInfo = Data.GetStageInfo( Work.playStageID );
					MoveSymbol( stageInfo.stageNo );
				}
			}
		}
		
		/// <summary>
		/// エリア解放ダイアログを開く
		/// </summary>
		private void OpenUnlockedAreaDialog( int unlockedAreaID )
		{
			// ダイアログ形式
			f_okDialogType	= OKDialogType.StageOpen;
			
			// メッセージ
			string message	= Data.GetSystemText( "206030" );
			// If the area is not found, the placeholder stays in the message unreplaced.
			AreaInfo areaInfo	= Data.GetAreaInfo( unlockedAreaID );
			if( areaInfo != null )
			{
				message		= Data.ReplaceString( message, "nextAreaName", areaInfo.name );
			}
					
			// ダイアログを開く
			f_okDialog		= CreateEvent( typeof( OKDialog ) ) as OKDialog;
			// When this dialog closes, OnEventEnded sees StageOpen and stops the jingle started
			// below on f_effectChannel.
			f_okDialog.InitParam(
									message,
									null,
									1024,
									OKDialog.WindowSize.Auto );
			
			// ファンファーレ開始
			f_effectChannel = sound.effect.Play(	Constant.JINGLE_AREA_OPEN,
																0,
																false,
																0,
																1f,
																1f,
																0,
																Sound.Effect.Channel.Error );
		}

		/// <summary>
		/// デイリーミッション達成ダイアログを開く
		/// </summary>
		private void OpenDailyMissionDialog( int missionID )
		{
			// ポップダイアログを開く
			f_dailyMissionPop = CreateEvent( typeof( DailyMissionPop ) ) as DailyMissionPop;
			// The pop's end comes back through OnEventEnded as "DailyMissionPop".
			f_dailyMissionPop.InitParam( missionID, 0 );
		}
		
		/// <summary>
		/// スタミナ不足ダイアログを開く
		/// </summary>
		/// <param name="useStamina">必要スタミナ数</param>
		private void OpenShortageStaminaDialog( int useStamina )
		{
			// ダイアログ形式
			f_okDialogType		= OKDialogType.StaminaShort;
			
			// メッセージ
			int nextLevel	= Work.serverSaveData.level;
			PlayerExpInfo playerExpInfo;
			do
			{
				// This finds the first level above the current one whose total stamina covers the
				// cost. For example, at level 10 with a cost of 30, where level 11 has 28 and
				// level 12 has 31, the result is 12. If the level data runs out, nextLevel ends
				// one past the last level that exists.
				playerExpInfo = Data.GetPlayerExpInfo( ++nextLevel );
			}
			while( playerExpInfo != null && playerExpInfo.numOfTotalStaminas < useStamina );
			string message	= Data.GetSystemText( "206050" );
			message			= Data.ReplaceString( message, "level", nextLevel.ToString() );
			f_okDialog		= CreateEvent( typeof( OKDialog ) ) as OKDialog;
			f_okDialog.InitParam
			(
				message,
				null,
				1024,
				OKDialog.WindowSize.Auto
			);
		}
		#endregion
		#endregion
	}
}
