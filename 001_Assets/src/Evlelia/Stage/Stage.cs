/*
 * Runs a stage's background and ground through a frame-driven phase machine. SetStageID starts
 * text loading, and _TextLoad parses a per-wave text into a prefab list and a movement rectangle.
 * _Load then creates two StageConstruct tasks and the StageBG, after which _Main applies pinch,
 * scroll and timed zoom and clamps the background into that rectangle. NextWave and CreateResult
 * start the next-wave chain (phases 4 to 7) and the result chain (10 to 12), and both end back in
 * _Main. The two StageConstruct slots alternate through f_activeStageIndex. f_stageBG exists only
 * once _Load has finished, so the camera methods depend on that phase having passed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace Evlelia
{
	/// <summary>
	/// Loading and wave transitions advance in OnUpdate: SetStageID, NextWave and CreateResult just
	/// set a phase, and the private handlers poll the resource loader each frame before moving on.
	/// </summary>
	public class Stage : Task
	{
		//=========================================================================================
		// 定数宣言
		//=========================================================================================
		private const int		STAGE_HEIGHT			= 640;

		/// <summary>
		/// Each inertia frame after a touch ends multiplies the leftover scroll by this. A 10-unit
		/// fling drops to 8.5, 7.225 and so on, and falls under the length 1.0 that
		/// IsStoppedInertia checks after 15 frames.
		/// </summary>
		private const float		REDUCE_RATE				= 0.85f;						// 減速率
		/// <summary>
		/// Frame count that _NextMove gives the background to pan to the new wave's start X;
		/// _NextLoad waits for this pan as well as for loading.
		/// </summary>
		private const int		NEXT_WAVE_TIME			= 20;							// 次のウェーブへ移行中の時間
		/// <summary>
		/// Magnification change per pinch frame in UpdatePinch, applied only when the pinch
		/// distance moved by more than 0.5 since the last frame.
		/// </summary>
		private const float		MAG_ADD_SIZE			= 0.10f;						// ピンチ1ステップの倍率変化の増減値

		/// <summary>
		/// Used in the left clamp as (half stage width × magnification) − half width − this,
		/// floored at 0. With width 1136 the offset stays 0 until magnification passes about 1.88
		/// (1068 / 568).
		/// </summary>
		private const float		LEFT_LIMIT				= 500.0f;						// ステージの左側へ移動できる量・・・ユニット無しの場合のじゃないと表示がおかしい
		/// <summary>
		/// Extra margin taken off the right clamp, so the centre stops 100 units short of the
		/// wave's right edge minus half the visible width.
		/// </summary>
		private const float		LIMIT_ALLOWANCES		= 100.0f;						// 余裕

		//----------------------------------------
		// フェーズ
		//----------------------------------------
		private const int		PHASE_IDLE				= 0;							// 待機
		private const int		PHASE_TEXT_LOAD			= 1;							// テキスト読み込み
		private const int		PHASE_LOAD				= 2;							// 素材読み込み
		private const int		PHASE_MAIN				= 3;							// メインループ
		/// <summary>
		/// IsMovingToNextWave tests phase &gt;= 4, so this value and every later one, including the
		/// result phases, count as moving to the next wave; the numeric order matters.
		/// </summary>
		private const int		PHASE_NEXTTEXT			= 4;							// テキスト読み込み
		private const int		PHASE_NEXTMOVE			= 5;							// 移動
		private const int		PHASE_NEXTLOAD			= 6;							// 素材読み込み

		private const int		PHASE_NEXTMAKE			= 7;							// ステージ作成
		
		/// <summary>
		/// Result phases run 10 → 11 → 12 → _Main, started by CreateResult.
		/// </summary>
		private const int		PHASE_RESULT_LOAD		= 10;							// リザルト用素材読み込み
		private const int		PHASE_RESULT_BG_LOAD	= 11;							// リザルト用BG素材読み込み
		private const int		PHASE_RESULT_MAKE		= 12;							// リザルト用作成


		// ステージの数
		private const int		STAGE_MAX				= 2;							// ステージ数

		/// <summary>
		/// Loaded in _Load alongside the stage prefabs and turned into the sprite that slides over
		/// the screen while _NextMove to _NextMake swap waves.
		/// </summary>
		private const string	WIPE_FILENAME			= "MenuPrefabs/common/wipe_slide";


		//=========================================================================================
		// 変数宣言
		//=========================================================================================
		// オブジェクト
		private StageConstruct[]	f_stageConstruct		= new StageConstruct[STAGE_MAX];		// ステージ情報
		/// <summary>
		/// Assigned only in _Load once loading completes. Almost every public camera method
		/// dereferences it, so they rely on that point having passed.
		/// </summary>
		public StageBG				f_stageBG;									// 背景管理

		/// <summary>
		/// Filled by SaveCamera and read by ReturnCamera and GetSaveMagnification, so SaveCamera
		/// has to run before a return is meaningful.
		/// </summary>
		private CameraInfo			f_saveCameraInfo		= new CameraInfo();			// 保存したカメラの情報

		private int					f_stageID;									// 現在ステージID
		private int					f_waveID;									// 現在ウェーブID
		/// <summary>
		/// Starts at 1 and is incremented by NextWave before the next file name is built, so in
		/// normal mode the first wave's texts end in _1. In explore mode it is the 1-based index
		/// into the save data's wave list.
		/// </summary>
		private int					f_waveCount				= 1;				// 現在のウェーブ数

		private bool				f_enablePinch;								// ピンチ許可フラグ
		/// <summary>
		/// Both flags are cleared in OnAwake, NextWave and _ResultLoad; only EnablePinch and
		/// EnableScroll turn them back on, and _Main consults them every frame.
		/// </summary>
		private bool				f_enableScroll;								// スクロール許可フラグ

		private Vector3				f_scrollInertia			= new Vector3();	// スクロールの慣性

		private Rect				f_waveLimit;								// ウェーブの移動範囲

		/// <summary>
		/// Prefab names from the current _bg text; a blank line leaves its slot null. _NextMove
		/// compares it against the next wave's list to decide what to unload.
		/// </summary>
		private string[]			f_loadPrefabs;								// ロードするプレファブリスト

		/// <summary>
		/// Path of the _bg text in use, so the phase that parses it and the one that unloads it
		/// name the same file even after the wave counter has changed.
		/// </summary>
		private string				f_tempTextFileName		= string.Empty;		// テキストファイル名の一時格納用

		/// <summary>
		/// Pinch distance from the previous frame; reset to 0 whenever no pinch is active.
		/// </summary>
		private float				f_lastPinchDistance;						// 最後のピンチ距離

		/// <summary>
		/// Timed zoom state: while this is set, UpdateZoom adds f_zoomAddValue to the magnification
		/// on each _Main frame and counts f_zoomCount down to 0.
		/// </summary>
		private bool				f_zooming;									// ズーム中か
		private int					f_zoomCount;								// ズームカウント
		private float				f_zoomAddValue;								// ズーム値

		/// <summary>
		/// Width of the view in stage units at magnification 1, recomputed in OnAwake from a fixed
		/// 640-unit height.
		/// </summary>
		private float				f_stageWidth			= 1136;				// ステージの幅はwidth固定

		/// <summary>
		/// Slot of f_stageConstruct in use. NextWave and _ResultLoad advance it modulo STAGE_MAX,
		/// so 0 and 1 alternate.
		/// </summary>
		private int					f_activeStageIndex		= 0;				// 現在使っているステージインデックス

		/// <summary>
		/// Stage X origin of the current wave. _NextMake adds the wave width to it, and the result
		/// paths overwrite it with the character's result X.
		/// </summary>
		private float				f_startX;									// 移動するための開始地点
		private float				f_startY;									// 移動するための開始地点

		/// <summary>
		/// Cleared by NextWave and set on the first frame of _NextMake; IsFinishedCreateNext
		/// reports it.
		/// </summary>
		private bool				f_load;										// ロードが終わっているか

		private MenuSprite			f_wipeSprite;

		/// <summary>
		/// While set, _Main skips its clamp, and the SetBG/MoveBG helpers skip the left, top and
		/// bottom clamps but keep the right one.
		/// </summary>
		private bool				f_bossEventMode;							// ボスイベント中か
		private bool				f_cleared;									// クリア済みか
		/// <summary>
		/// Set by ZoomByCenterPinchPosition and SetIgnoreLeftLimit. _Main also clears it on any
		/// frame where touch 0 has status None.
		/// </summary>
		private bool				f_leftLimitIgnore;							// 左端の移動制限を無視するか

		/// <summary>
		/// Cleared at the start of _ResultLoad and set once _ResultMake sees the result ground
		/// finish loading.
		/// </summary>
		private bool				f_resultAreaCreated;		// リザルト用のエリアが作成されているか

		/// <summary>
		/// Computes f_stageWidth from the screen aspect with the height fixed at 640 units; a
		/// 1920×1080 screen gives 1920 × 640 / 1080 ≈ 1137.8, replacing the 1136 initial value.
		/// </summary>
		public override void OnAwake()
		{
			//----------------------------------------
			// 基本設定
			//----------------------------------------
			SetName("Stage");
		
			//----------------------------------------
			// 変数初期化
			//----------------------------------------
			f_enablePinch	= false;
			f_enableScroll	= false;

			//----------------------------------------
			// ステージ幅は横幅から設定
			//----------------------------------------
			f_stageWidth	= Screen.width*640f/Screen.height;
		}

		public override void OnStart()
		{

		}

		/// <summary>
		/// Dispatches on the current phase alone. Phase 0 and values not listed do nothing, so work
		/// starts only when SetStageID, NextWave or CreateResult sets a phase.
		/// </summary>
		public override void OnUpdate()
		{
			switch(GetPhase())
			{
				// テキストロード
				case PHASE_TEXT_LOAD	: _TextLoad();	break;
				// ロード
				case PHASE_LOAD			: _Load();				break;						// ロード
				case PHASE_MAIN			: _Main();				break;						// メインループ
				// 次の移動
				case PHASE_NEXTTEXT		: _NextText();			break;						// テキストロード
				case PHASE_NEXTMOVE		: _NextMove();			break;						// 移動
				case PHASE_NEXTLOAD		: _NextLoad();			break;						// ロード
				case PHASE_NEXTMAKE		: _NextMake();			break;						// ステージ作成
				// リザルト

				case PHASE_RESULT_LOAD	: _ResultLoad();		break;						// ロード

				case PHASE_RESULT_BG_LOAD	: _ResultBGLoad();		break;					// 背景ロード

				case PHASE_RESULT_MAKE	: _ResultMake();		break;						// ステージ作成
			}
		}

		public override void OnDestroy()
		{

		}

		/// <summary>
		/// テキストファイル読み込み
		/// </summary>
		private void _TextLoad()
		{
			// 最初
			if(GetPhaseTime() == 0)
			{
				// セーブデータデータからステージのクリアを確認する
				ServerSaveData.AreaStatus stStage = Work.serverSaveData.GetAreaStatus(Work.decidedAreaID);
				
				// Marks the stage cleared when the save data holds a positive first-clear time for
				// this area and stage; a missing area or stage leaves f_cleared as it was.
				if (stStage != null)
				{
					ServerSaveData.StageStatus stStageStatus = stStage.GetStageStatus(Work.playStageID);
					
					if (stStageStatus != null)
					{
						if (stStageStatus.firstClearDateTime > 0)
						{
							f_cleared = true;
						}
					}
				}

				// ステージのIDからファイル名を構築する
				int stageID			= f_stageID;
				// Explore mode names files by the wave ID with wave number 0; otherwise it uses
				// the stage ID and f_waveCount.
				int stageWaveCount	= f_waveCount;
				if(Work.game.GetClearType() == Define.GameClearType.EXPLORE)
				{
					stageID			= f_waveID;
					stageWaveCount	= 0;
				}
				// The ID is zero-padded to 8 digits and its first 5 characters form the folder, so
				// stage 1234567 in wave 1 gives Texts/Stage/01234/01234567_1_bg.
				f_tempTextFileName = "Texts/Stage/" +  string.Format("{0:D8}",stageID).Substring(0,5) + "/" +  string.Format("{0:D8}",stageID) + "_" + stageWaveCount + "_bg";
				resourceLoader.LoadRsText(f_tempTextFileName);

				var strDir = string.Format("{0:D8}",stageID).Substring(0,5);
				resourceLoader.LoadRsText("Texts/Stage/" + strDir + "/" +  string.Format("{0:D8}",stageID)   + "_" + stageWaveCount);
				// Cleared stages also load the _c variant of the wave text, outside explore mode
				// only.
				if(f_cleared == true && Work.game.GetClearType() != Define.GameClearType.EXPLORE)
				{
					resourceLoader.LoadRsText("Texts/Stage/" + strDir + "/" +  string.Format("{0:D8}",stageID)   + "_" + stageWaveCount     + "_c");
				}
			}
			//---------------------------
			// ロード完了後
			//---------------------------
			else if(resourceLoader.IsLoading() == false)
			{
				// 分解して素材名を構築する
				RsText stPhase1RsText = resource.GetRsText(f_tempTextFileName);
				if(stPhase1RsText != null)
				{
					int nPrefab;
					string	strWork		= stPhase1RsText.GetText(0);
					string[]	strBuff		= strWork.Split(',');
					int nIndex = 0;
					nPrefab						= int.Parse(strBuff[nIndex++]);
					f_loadPrefabs				= new string[nPrefab];
					strWork = stPhase1RsText.GetText(1);
					strBuff	= strWork.Split(',');
					nIndex	 =0;
					f_waveLimit.x			= 0;
					f_waveLimit.y			= 0;
					f_waveLimit.width		= float.Parse(strBuff[nIndex++], CultureInfo.InvariantCulture);
					f_waveLimit.height		= float.Parse(strBuff[nIndex++], CultureInfo.InvariantCulture);

					for(int i = 0; i < nPrefab ; i++)
					{
						strWork = stPhase1RsText.GetText(i + 2);			// ライン
						// Blank lines are skipped, leaving that array slot null.
						if(string.IsNullOrEmpty(strWork))continue;
						strBuff = strWork.Split(',');						// ライン分解
						f_loadPrefabs[i] = strBuff[0];

					}

				}

				// Moves on whether or not the text was found.
				SetPhase(PHASE_LOAD);
			}

		}

		/// <summary>
		/// 素材読み込み
		/// </summary>
		private void _Load()
		{
			// 最初
			if(GetPhaseTime() == 0)
			{
				//----------------------------------------
				// 最初の地面作成
				//----------------------------------------
				f_startX	= 0;
				f_startY		= 55;		// BGの後ろに隠れるようにするため、少し上にしておく
				// ステージ作成
				for (int i = 0; i < STAGE_MAX; i++)
				{
					// Both slots are created up front at the same origin so the wave chain can
					// alternate between them; Show, Hide and the wave and result builders index
					// both slots.
					f_stageConstruct[i] = AddTask(typeof(StageConstruct)) as StageConstruct;
					f_stageConstruct[i].SetPosition(f_startX,f_startY);
				}

				//----------------------------------------
				// 素材リソースの読み込み依頼
				//----------------------------------------
				resourceLoader.LoadRsPrefab(f_loadPrefabs, this);
				resourceLoader.LoadRsPrefab(WIPE_FILENAME, this);

				// 読み込み終了後の効率化を図るためここで作成する
				f_activeStageIndex = 0;
				f_stageConstruct[f_activeStageIndex].Create(Work.game.GetClearType() == Define.GameClearType.EXPLORE ? f_waveID : f_stageID );

			}
			//---------------------------
			// ロード完了後
			//---------------------------
			else if(resourceLoader.IsLoading() == false)
			{
				// ワイプ用のスプライトを作成
				f_wipeSprite = graphic.AddMenuSprite(typeof(MenuSprite));
				f_wipeSprite.SetData(WIPE_FILENAME);
				f_wipeSprite.Hide();
				f_wipeSprite.SetDepth(1152);

				// BG
				f_stageBG = AddTask(typeof(StageBG)) as StageBG;
				f_stageBG.SetStartPosition(f_startX,f_startY);
				f_stageBG.SetStageID(Work.game.GetClearType() == Define.GameClearType.EXPLORE ? f_waveID : f_stageID );
				f_stageBG.SetMagnificationMinMax(1.0f,3.3f);


				// Releases the _bg text loaded in _TextLoad now that it has been parsed.
				resource.UnloadRsText(f_tempTextFileName, this);

				var strDir = string.Format("{0:D8}",f_stageID).Substring(0,5);
				resource.UnloadRsText("Texts/Stage/" + strDir + "/" +  string.Format("{0:D8}",f_stageID)   + "_1", this);
				
				if(f_cleared == true && Work.game.GetClearType() != Define.GameClearType.EXPLORE)
				{
					resource.UnloadRsText("Texts/Stage/" + strDir + "/" +  string.Format("{0:D8}",f_stageID)   + "_1" + "_c", this);
				}

				SetPhase(PHASE_MAIN);
			}

		}

		/// <summary>
		/// メインループ
		/// </summary>
		private void _Main()
		{
			if(f_enablePinch == true)
			{
				UpdatePinch();
			}

			if(f_enableScroll == true)
			{
				UpdateScroll();
			}


			if(f_zooming == true)
			{
				UpdateZoom();
			}
			// Ending the touch drops the temporary left-limit exemption granted by
			// ZoomByCenterPinchPosition.
			if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.None)
			{
				f_leftLimitIgnore = false;
			}

			//----------------------------------------
			// 移動制限
			//	・ボスイベント中であれば作用しない
			// 	・エリアは座標を決めているので、当たり判定に引っかかって飛ばされてしまう
			//----------------------------------------
			if(f_bossEventMode == false)
			{
				
				// The clamp runs after pinch, scroll and zoom, so whatever they did this frame is
				// pulled back inside the wave rectangle. Only the right edge, the bottom (y above
				// y + height) and, unless exempt, the left edge are enforced here. With width
				// 1136, magnification 1 and a 3000-wide wave at x 0, x is capped at 3000 − 568 −
				// 100 = 2332.
				float stageMagnification	= f_stageBG.GetMagnification();
				Vector3 rest				= f_stageBG.GetPosition();
				
				// 右端
				float addWidth				= f_stageWidth/2*f_stageBG.GetMagnification();			// addWidthはもらっているんじゃなくて毎回使用時に計算させる
				
				if(rest.x > f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES)
				{
					rest.x = f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES;
				}
				if(rest.y > f_waveLimit.y + f_waveLimit.height)
				{
					rest.y = f_waveLimit.y + f_waveLimit.height;
				}
				// ユニットのあるなしにかかわらず、左端は決めておく。
				if(f_leftLimitIgnore == false)
				{
					// At magnification 3.3 with width 1136: 568 × 3.3 − 568 − 500 = 806.4, so x
					// may not go below wave x + 806.4.
					float fOffsetX				= (f_stageWidth/2)*stageMagnification - f_stageWidth/2 - LEFT_LIMIT;		// マイナスにならないよう、できる限り
					if(fOffsetX < 0)
					{
						fOffsetX = 0;
					}
					if(rest.x < f_waveLimit.x + fOffsetX)
					{
						rest.x = f_waveLimit.x + fOffsetX;
					}
				}

				f_stageBG.SetPosition(rest);

			}
		}

		private void _NextText()
		{
			// Waits for the texts requested in NextWave.
			if(!resourceLoader.IsLoading())
			{
				SetPhase(PHASE_NEXTMOVE);				
			}
		}

		private void _NextMove()
		{
			if(GetPhaseTime() == 0)
			{				
				// Slides the wipe in from x 1500 to 0 over 10 frames while the background pans to
				// f_startX over 20.
				f_wipeSprite.Show();
				f_wipeSprite.SetPosition(1500, 0, 0);
				f_wipeSprite.MovePosition(0,0,0,10);
				//
				// 背景の移動
				//
				f_stageBG.MovePosition(f_startX,0,NEXT_WAVE_TIME);
			}
			// 一定時間たったら次の素材を取得
			else if(GetPhaseTime() >= 3)
			{
				// From phase time 3 on, parses the next wave's _bg text, named in NextWave, the
				// same way _TextLoad does. If it is missing, the current list is kept, every entry
				// matches itself and nothing is unloaded. Width and height change here, and
				// _NextMake later shifts x by this new width.
				string[]	nextPrefabs = f_loadPrefabs;
				RsText		rsText		= resource.GetRsText(f_tempTextFileName);
				if(rsText != null)
				{
					string	strWork		= rsText.GetText(0);
					string[]	strBuff		= strWork.Split(',');
					int nPrefab;
					int nIndex = 0;
					nPrefab						= int.Parse(strBuff[nIndex++]);
					nextPrefabs					= new string[nPrefab];
					strWork = rsText.GetText(1);
					strBuff	= strWork.Split(',');
					nIndex	 =0;
					f_waveLimit.width		= float.Parse(strBuff[nIndex++], CultureInfo.InvariantCulture);
					f_waveLimit.height		= float.Parse(strBuff[nIndex++], CultureInfo.InvariantCulture);

					for(int i = 0; i < nPrefab ; i++)
					{
						strWork = rsText.GetText(i + 2);			// ライン
						if(string.IsNullOrEmpty(strWork))continue;
						strBuff = strWork.Split(',');						// ライン分解
						
						nextPrefabs[i] = strBuff[0];					
					}

				}
				
				// 現在のロードプレファブを削除する
				for(int i = 0; i < f_loadPrefabs.Length ; i++)
				{
					// Unloads only prefabs absent from the next list, so assets shared between
					// waves stay loaded.
					bool bUnload = true;
					for(int j = 0; j < nextPrefabs.Length ; j++)
					{
						if(f_loadPrefabs[i] == nextPrefabs[j])
						{
							bUnload = false;
							break;
						}
					}
					if(bUnload == true)
					{
						// アンロード
						resource.UnloadRsPrefab(f_loadPrefabs[i]);
					}
				}
				// 次を見ていく
				f_loadPrefabs = nextPrefabs;

				SetPhase(PHASE_NEXTLOAD);				
			}
		}

		private void _NextLoad()
		{
			if(GetPhaseTime() == 0)
			{
				// Requests only prefabs not already held, which after the unload pass in _NextMove
				// means those new to this wave.
				for(int i = 0; i < f_loadPrefabs.Length ; i++)
				{
					// ロードされていないものだけ読み込む
					if(!resource.ExistsRsPrefab(f_loadPrefabs[i]))
					{
						resourceLoader.LoadRsPrefab(f_loadPrefabs[i]);
					}
				}
			}
			// 素材読み込み完了
			else if(!resourceLoader.IsLoading() && f_stageBG.IsPositionMoving() == false)
			{
				// Reached only when the loads and the background pan started in _NextMove have
				// both finished.
				SetPhase(PHASE_NEXTMAKE);	
			}

		}

		/// <summary>
		/// 次のウェーブに移る
		/// </summary>
		private void _NextMake()
		{
			// On the first frame, advances f_startX by the new wave width, builds the new ground
			// in the now-active slot and destroys the other slot. With slot 1 active after
			// NextWave, slot 1 is built and slot 0, the previous wave's, is destroyed.
			if(GetPhaseTime() == 0)
			{				
				//----------------------------------------
				// X座標を更新
				//----------------------------------------
				f_startX	+= f_waveLimit.width;

				Work.game.HideCharacters();
				
				// ステージ移動を開始
				f_stageBG.NextWave(f_startX,0);

				// 新しいステージを戦闘用に変更
				if(Work.game.GetClearType() == Define.GameClearType.EXPLORE)
				{
					// Explore mode builds from the wave ID with wave number 0, matching how its
					// texts were named.
					f_stageConstruct[f_activeStageIndex].CreateNext(f_waveID,f_startX,f_startY,0);
				}
				else
				{
					f_stageConstruct[f_activeStageIndex].CreateNext(f_stageID,f_startX,f_startY,f_waveCount);
				}

				f_stageBG.DestroyLastLayer();

				f_stageConstruct[(f_activeStageIndex + 1)%STAGE_MAX].DestroyStage(0);	// 現在のステージを撤去・・・背景にかぶらないように

				//----------------------------------------
				// 読み込み終了
				//----------------------------------------
				f_load		= true;
				// テキスト削除
				//		ウェーブ数が変わっているので注意
				string fileName = "Texts/Stage/" +  string.Format("{0:D8}",f_stageID).Substring(0,5) + "/" +  string.Format("{0:D8}",f_stageID)   + "_" + (f_waveCount);
				// The name uses f_stageID and f_waveCount, which NextWave has already incremented.
				resource.UnloadRsText(fileName, this);

				if(f_cleared == true && Work.game.GetClearType() != Define.GameClearType.EXPLORE)
				{
					fileName = "Texts/Stage/" +  string.Format("{0:D8}",f_stageID).Substring(0,5) + "/" +  string.Format("{0:D8}",f_stageID)   + "_" + (f_waveCount) + "_c";
					resource.UnloadRsText(fileName, this);
				}
				resource.UnloadRsText(f_tempTextFileName, this);
			}
			else
			{
				// Later frames wait for the new ground; only then does the clamp rectangle shift
				// right by the wave width, so the old limits hold during the build.
				if(!f_stageConstruct[f_activeStageIndex].IsLoading())
				{
					//----------------------------------------
					// 移動制限値をずらす
					//----------------------------------------
					f_waveLimit.x		+= f_waveLimit.width;
					// Slides the wipe back out to x −1500 over 10 frames.
					f_wipeSprite.MovePosition(-1500,0,0,10);
					
					SetPhase(PHASE_MAIN);
				}
			}
		}

		/// <summary>
		/// リザルト背景読み込み
		/// </summary>
		private void _ResultLoad()
		{
			if(GetPhaseTime() == 0)
			{
				f_resultAreaCreated = false;
				// 壁を削除・・撤去開始時に必ず落ちるわけではないので、前作業での壁を削除する。
				f_stageConstruct[f_activeStageIndex].RemoveWall();					// 地面変化で壁も消えるけど、もしなかった場合も考えて、壁（柱）も消しておく
				// Switches slots so _ResultMake can build the result ground in the free slot and
				// then destroy the one just used.
				f_activeStageIndex = (f_activeStageIndex + 1)%STAGE_MAX;

				// ピンチ・スクロールを無効にする
				DisablePinch();
				DisableScroll();

				// テキストファイル取得
				string strDir = string.Format("{0:D8}",(Work.game.GetClearType() == Define.GameClearType.EXPLORE ? f_waveID : f_stageID)).Substring(0,5);

				// Result texts sit in the stage folder and use the folder name plus 000_0, so
				// stage 1234567 gives Texts/Stage/01234/01234000_0 and its _bg companion.
				string fileName		= "Texts/Stage/" + strDir + "/" + strDir + "000_0";
				// 素材読み込み
				resourceLoader.LoadRsText(fileName);
				// 素材読み込み
				f_tempTextFileName	= fileName + "_bg";
				resourceLoader.LoadRsText(f_tempTextFileName);

			}
			else if(!resourceLoader.IsLoading())
			{
				SetPhase(PHASE_RESULT_BG_LOAD);
			}

		}


		/// <summary>
		/// リザルト背景読み込み
		/// </summary>
		private void _ResultBGLoad()
		{

			// 最初
			if(GetPhaseTime() == 0)
			{
				string[]	strResultPrefabs			= null;
				// Parses the result _bg text like _TextLoad but changes only the wave width and
				// height; f_waveLimit.x keeps its last wave value. The prefab list is local, so
				// f_loadPrefabs is left as it was.
				RsText		pResultTextTmp		= resource.GetRsText(f_tempTextFileName);
				if(pResultTextTmp != null)
				{
					string	strWork		= pResultTextTmp.GetText(0);
					string[]	strBuff		= strWork.Split(',');
					int nPrefab;
					int nIndex = 0;
					nPrefab						= int.Parse(strBuff[nIndex++]);
					strResultPrefabs					= new string[nPrefab];
					strWork =pResultTextTmp.GetText(1);
					strBuff	= strWork.Split(',');
					nIndex	 =0;
					f_waveLimit.width		= float.Parse(strBuff[nIndex++], CultureInfo.InvariantCulture);
					f_waveLimit.height		= float.Parse(strBuff[nIndex++], CultureInfo.InvariantCulture);
					for(int i = 0; i < nPrefab ; i++)
					{
						strWork = pResultTextTmp.GetText(i + 2);			// ライン
						if(string.IsNullOrEmpty(strWork))continue;
						strBuff = strWork.Split(',');						// ライン分解
						
						strResultPrefabs[i] = strBuff[0];					
					}

				}
				resourceLoader.LoadRsPrefab(strResultPrefabs);
			}
			else if(!resourceLoader.IsLoading())
			{
				SetPhase(PHASE_RESULT_MAKE);
			}
		}



		/// <summary>
		/// リザルト用作成開始
		/// </summary>
		private void _ResultMake()
		{
			if(GetPhaseTime() == 0)
			{
				// 地面作成
				f_stageConstruct[f_activeStageIndex].CreateResult( Work.game.GetClearType() == Define.GameClearType.EXPLORE ? f_waveID : f_stageID );


				// 地面消去
				f_stageConstruct[(f_activeStageIndex + 1)%STAGE_MAX].DestroyStage(0);


				f_stageBG.CreateResult(0,-50);									// 下に移動させ切れき外に表示されるようにしておく 
				f_stageBG.DestroyLastLayer();
				
			}
			else
			{
				// ロード完了を待つ
				if(!f_stageConstruct[f_activeStageIndex].IsLoading())
				{
					// 作成完了を告げる
					f_resultAreaCreated = true;


					// Once the ground is ready, centres 50 units above the character's result
					// position. The move goes straight to StageBG, so none of this class's clamps
					// apply, and boss event mode keeps _Main from clamping it afterwards.
					Vector3 vecResultStage = f_stageConstruct[f_activeStageIndex].GetCharacterResultPosition();
					f_startX = vecResultStage.x;

					// ボスイベントモードに設定
					SetBossEventMode();
					f_stageBG.SetIgnoreMoveScale();
					// 中心をキャラクターの所に移動させる・・・横は動かさない
					f_stageBG.MovePosition(f_startX,vecResultStage.y + 50,0);


					// 中心を動かしておく
					float mag		= f_stageBG.GetMagnification();
					float cam		= Work.cameras[0].GetOrthographicSize();
					// Magnification is the camera's orthographic size over 320, half the 640 stage
					// height; a size of 320 gives 1.0 and 480 gives 1.5.
					mag				= cam/320;
					Zoom(mag, 0);
					
					SetPhase(PHASE_MAIN);


				}
			}

		}

		/// <summary>
		/// ステージ情報取得
		/// </summary>
		/// <returns>ステージ情報管理クラス</returns>
		public StageConstruct GetStageConstruct()
		{
			// Falls back to the first non-null slot, and returns null only when neither slot
			// exists, as before _Load.
			if(f_stageConstruct[f_activeStageIndex] != null)
			{
				return f_stageConstruct[f_activeStageIndex];
			}

			// 掛けていれば、足りている方のを返す
			for (int i = 0; i < STAGE_MAX; i++)
			{
				if(f_stageConstruct[i] != null)
				{
					return f_stageConstruct[i];
				}
			}

			return null;
		}

		/// <summary>
		/// ステージ情報管理クラス取得
		/// </summary>
		/// <returns>ステージ情報管理クラス</returns>
		public StageBG GetStageBG()
		{
			return f_stageBG;
		}

		/// <summary>
		/// ステージ殺害
		/// </summary>
		public void Kill()
		{
			f_stageBG.Kill();
		}

		//---------------------------------------------------------
		/// 読み込み中か
		///	@return true:読み込み中 false:ロード完了
		//---------------------------------------------------------
		public bool IsLoading()
		{
			// True only in phases 1 and 2; false in every other phase, including the wave and
			// result chains.
			return ( GetPhase() == PHASE_LOAD || GetPhase() == PHASE_TEXT_LOAD ) ? true : false;
		}
		
		//---------------------------------------------------------
		/// 次ステージへの準備が終わったか
		/// @return true:終わっている false:終わっていない
		//---------------------------------------------------------
		public bool IsFinishedCreateNext()
		{
			return f_load;
		}

		//---------------------------------------------------------
		/// 次へ移行中
		///	@param true : 移行中 false ; 移行中ではない
		//---------------------------------------------------------
		public bool IsMovingToNextWave()
		{
			// Uses numeric order, so phases 4–7 and result phases 10–12 all count.
			return (GetPhase() >= PHASE_NEXTTEXT);
		}

		/// <summary>
		/// ステージID設定
		/// </summary>
		/// <param name="stageID">ステージID</param>
		public void SetStageID(int stageID)
		{
			// Entry point for loading. In explore mode the first wave ID is taken from entry 0 of
			// the save data's wave list for this stage, so that list needs at least one entry.
			f_stageID = stageID;
			if(Work.game.GetClearType() == Define.GameClearType.EXPLORE)
			{
				// ステージIDからウェーブリストを取得して一番目のウェーブをセットする
				List<ServerSaveData.WaveStatus> waveStatusList = Work.serverSaveData.GetWaveStatusList(stageID);
				f_waveID = waveStatusList[0].ID;
			}

			SetPhase(PHASE_TEXT_LOAD);
		}


		/// <summary>
		/// 次のウェーブへ進める
		/// </summary>
		public void NextWave()
		{
			// 壁を削除
			f_stageConstruct[f_activeStageIndex].RemoveWall();
			// Switches to the other construct slot before anything is loaded; _NextMake builds
			// into it.
			f_activeStageIndex = (f_activeStageIndex + 1)%STAGE_MAX;
			
			f_load		= false;

			// ピンチ・スクロールを無効にする
			DisablePinch();
			DisableScroll();

			// 今のウェーブを消す
			f_waveCount++;
			// f_waveCount has just been incremented, so moving on from wave 1 loads the _2 files.
			// In explore mode the new count minus 1 indexes the wave list, so count 2 reads entry
			// 1.
			int stageID = f_stageID;
			int stageWaveCount = f_waveCount;
			if(Work.game.GetClearType() == Define.GameClearType.EXPLORE)
			{
				// ウェーブIDを配列から取得
				List<ServerSaveData.WaveStatus> waveStatusList = Work.serverSaveData.GetWaveStatusList(f_stageID);
				f_waveID = waveStatusList[f_waveCount - 1].ID;
				stageID = f_waveID;
				stageWaveCount = 0;
			}

			// テキストファイル読み込み
			string fileName = "Texts/Stage/" +  string.Format("{0:D8}",stageID).Substring(0,5) + "/" +  string.Format("{0:D8}",stageID) + "_" + stageWaveCount;
			resourceLoader.LoadRsText(fileName, this);
			if(f_cleared == true && Work.game.GetClearType() != Define.GameClearType.EXPLORE)
			{
				fileName = "Texts/Stage/" +  string.Format("{0:D8}",stageID).Substring(0,5) + "/" +  string.Format("{0:D8}",stageID) + "_" + stageWaveCount + "_c";
				resourceLoader.LoadRsText(fileName, this);
			}
			
			// The _bg name is kept so _NextMove parses it and _NextMake unloads it.
			f_tempTextFileName = "Texts/Stage/" +  string.Format("{0:D8}",stageID).Substring(0,5) + "/" +  string.Format("{0:D8}",stageID) + "_" + stageWaveCount + "_bg";
			
			resourceLoader.LoadRsText(f_tempTextFileName, this);

			SetPhase(PHASE_NEXTTEXT);
		}
		
		/// <summary>
		/// Timed form of the last step of _ResultMake: pans to 50 above the character's result
		/// position and zooms to orthographic size / 320 over the same number of frames.
		/// </summary>
		public void MoveToResult(int time)
		{
			// 中心をキャラクターの所に移動させる
			Vector3 vecResultStage = f_stageConstruct[f_activeStageIndex].GetCharacterResultPosition();
			float mag = f_stageBG.GetMagnification();
			f_startX = vecResultStage.x;

			// ボスイベントモードに設定
			SetBossEventMode();
			f_stageBG.SetIgnoreMoveScale();
			f_stageBG.MovePosition(f_startX,vecResultStage.y + 50,time);

			// 倍率が戻ったらの倍率も戻しておく
			float cam		= Work.cameras[0].GetOrthographicSize();
			mag				= cam/320;
			Zoom(mag,time);
		}

		/// <summary>
		/// 結果画面に戻ったりするのに移動中かを取得する
		/// </summary>
		/// <returns>移動中の場合はTrueを返す</returns>
		public bool IsMovingToResult()
		{
			// 背景が移動しているか
			return f_stageBG.IsPositionMoving();
		}

		/// <summary>
		/// 次のウェーブが存在するかを確認する<br />
		/// 探索の場合は以下を確認<br />
		///  - 次のウェーブが存在するか<br />
		/// 通常戦闘の場合は以下を確認<br />
		///  - 次のウェーブが存在するか<br />
		/// </summary>
		/// <returns>次のウェーブが存在するか</returns>
		public bool ExistsNextWave()
		{

			// f_waveCount is the 1-based current wave, so a larger count means a wave remains:
			// with 3 waves this is true at waves 1 and 2 and false at 3. A missing list or stage
			// info gives false.
			if(Work.game.GetClearType() == Define.GameClearType.EXPLORE)
			{
				// ウェーブが存在するか
				List<ServerSaveData.WaveStatus> waveStatusList = Work.serverSaveData.GetWaveStatusList(f_stageID);
				if(waveStatusList != null && waveStatusList.Count > f_waveCount)
				{
					return true;
				}
			}
			else
			{
				// ウェーブが存在するか
				StageInfo stStage = Data.GetStageInfo(f_stageID);
				if( stStage != null && stStage.numWaves > f_waveCount )
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// ボスイベントモード設定・・・カメラ視点移動系で移動制限を無視する
		/// </summary>
		public void SetBossEventMode()
		{
			// Sets both this class's flag, which turns off the clamps here, and StageBG's own
			// mode.
			f_bossEventMode = true;
			f_stageBG.SetBossEventMode();
		}
		/// <summary>
		/// ボスイベントモードを解除
		/// </summary>
		public void ResetBossEventMode()
		{
			f_bossEventMode = false;
			f_stageBG.ResetBossEventMode();
		}

		public void SetIgnoreMoveScale()
		{
			f_stageBG.SetIgnoreMoveScale();
		}

		public void ResetIgnoreMoveScale()
		{
			f_stageBG.ResetIgnoreMoveScale();
		}

		/// <summary>
		/// ピンチ有効
		/// </summary>
		public void EnablePinch()
		{
			f_enablePinch = true;
		}

		/// <summary>
		/// ピンチ無効
		/// </summary>
		public void DisablePinch()
		{
			f_enablePinch = false;
		}

		/// <summary>
		/// スクロール有効
		/// </summary>
		public void EnableScroll()
		{
			f_enableScroll = true;
		}
		
		/// <summary>
		/// スクロール無効
		/// </summary>
		public void DisableScroll()
		{
			f_enableScroll = false;
		}
		
		/// <summary>
		/// ズームを行う
		/// </summary>
		/// <param name="magnification">倍率</param>
		/// <param name="time">時間</param>
		public void Zoom(float magnification, int time)
		{
			// 値が変わるのか
			if(time == 0)
			{
				// 一気に値を変える
				f_stageBG.SetMagnification(magnification);
			}
			else
			{
				// ズーム中へ
				f_zooming		= true;
				// Spreads the change evenly: going from 1.0 to 2.0 over 10 frames adds 0.1 per
				// _Main frame.
				f_zoomCount		= time;
				float stageMag	= f_stageBG.GetMagnification();
				f_zoomAddValue = (magnification - stageMag)/time;
			}
		}

		/// <summary>
		/// 渡された座標を横幅いっぱいに映すように倍率を計算してそこへ移動する
		/// </summary>
		public void Zoom(int leftPosition,int rightPosition,int upPosition,int downPosition,int time, Mathf.InterpolationMode	mode)
		{
			//　時間に応じて変化させる
			if(time == 0)
			{
				Zoom(leftPosition,rightPosition,upPosition,downPosition);
			}
			else
			{
				// ズーム中へ
				f_zooming = true;
				f_zoomCount = time;


				// 一発で座標を作っておく
				float posX			= (rightPosition + leftPosition)/2;
				float posY			= (upPosition + downPosition)/2;
				MoveBGPosition(posX,posY,time,mode);

				float stageMag	= f_stageBG.GetMagnification();
				// カメラと同じかどうか
				int nRight , nLeftt,nBottom,nTop;
				nRight	= rightPosition - leftPosition;
				nTop	= upPosition - downPosition;
				// どっちが大きいかで倍率を決める
				float horizonMag	= nRight/f_stageWidth;
				float verticalMag	= (float)nTop/STAGE_HEIGHT;

				// 横の方が大きい・・・合わせなければいけないので
				if(horizonMag > verticalMag)
				{
					f_zoomAddValue = (horizonMag - stageMag)/time;
				}
				// 縦の方が大きい・・・合わせなければいけないので
				else
				{
					f_zoomAddValue = (verticalMag - stageMag)/time;
				}

			}
		}
		/// <summary>
		/// 渡された座標を横幅いっぱいに映すように倍率を計算してそこへ移動する
		/// </summary>
		public void Zoom(int leftPosition,int rightPosition,int upPosition,int downPosition)
		{
			// 右座標と左座標の中心を求める
			int posX	= (rightPosition + leftPosition)/2;
			int posY	= (upPosition + downPosition)/2;
			// 倍率は通常座標で求める
			SetBGPosition(posX,posY);
			// カメラと同じかどうか
			int nRight , nLeftt,nBottom,nTop;
			nRight	= rightPosition - leftPosition;
			nTop	= upPosition - downPosition;
			// どっちが大きいかで倍率を決める
			float horizonMag	= nRight/f_stageWidth;
			float verticalMag	= (float)nTop/STAGE_HEIGHT;
			// 横の方が大きい・・・合わせなければいけないので
			if(horizonMag > verticalMag)
			{
				f_stageBG.SetMagnification(horizonMag);
			}
			// 縦の方が大きい・・・合わせなければいけないので
			else
			{
				f_stageBG.SetMagnification(verticalMag);

			}
		}

		/// <summary>
		/// 指定した範囲に収まるように調整
		/// </summary>
		public void ZoomHorizon(int leftPosition,int rightPosition)
		{
			// Keeps the current y and fits only the horizontal span; 0 to 2272 with width 1136
			// gives magnification 2.0.
			Vector3 nowPosition = f_stageBG.GetPosition();
			// 右座標と左座標の中心を求める
			float posX			= (rightPosition + leftPosition)/2;
			SetBGPosition(posX,nowPosition.y);						// yが大きいとキャラが下のほうになってふ
			int nRight		= rightPosition - leftPosition;
			
			float horizonMag	= nRight/f_stageWidth;
			f_stageBG.SetMagnification(horizonMag);
		}
		
		public void ZoomHorizon(int leftPosition,int rightPosition,int time,Mathf.InterpolationMode	mode=Mathf.InterpolationMode.Linear)
		{
			if(time == 0)
			{
				ZoomHorizon(leftPosition,rightPosition);
			}
			else
			{
				// The pan follows the given interpolation mode, while UpdateZoom steps the
				// magnification linearly over the same frames.
				f_zooming		= true;
				f_zoomCount		= time;

				Vector3 nowPosition = f_stageBG.GetPosition();
				// 右座標と左座標の中心を求める
				// 右から座標を入れる
				float posX			= (rightPosition + leftPosition)/2;
				// 時間指定のある移動に置き換える
				MoveBGPosition(posX,nowPosition.y,time,mode);

				// 倍率は通常座標で求める
				// カメラと同じかどうか
				float nowMag		= f_stageBG.GetMagnification();
				int nRight			= rightPosition - leftPosition;
				float horizonMag	= nRight/f_stageWidth;
				// どっちが大きいかで倍率を決める

				f_zoomAddValue = (horizonMag - nowMag)/time;

			}
		}

		public void ZoomVertical(int upPosition,int downPosition)
		{
			// Keeps the current x and fits the vertical span to the 640-unit height, so up 960 and
			// down 0 give 1.5.
			Vector3 nowPosition = f_stageBG.GetPosition();
			// 右座標と左座標の中心を求める
			float posY			= (upPosition + downPosition)/2;
			SetBGPosition(nowPosition.x,posY);						// yが大きいとキャラが下のほうになってふ
			int nUp = upPosition - downPosition;
			float verticalMag	= (float)nUp/STAGE_HEIGHT;
			f_stageBG.SetMagnification(verticalMag);
		}
		
		public void ZoomVertical(int upPosition,int downPosition,int time,Mathf.InterpolationMode	mode=Mathf.InterpolationMode.Linear)
		{
			if(time == 0)
			{
				ZoomVertical(upPosition,downPosition);
			}
			else
			{
				f_zooming		= true;
				f_zoomCount		= time;

				Vector3 nowPosition = f_stageBG.GetPosition();
				// 右座標と左座標の中心を求める
				float posY			= (upPosition + downPosition)/2;
				// 時間指定のある移動に置き換える
				MoveBGPosition(nowPosition.x,posY,time,mode);

				// 倍率は通常座標で求める
				// カメラと同じかどうか
				float nowMag		= f_stageBG.GetMagnification();
				int nUp				= upPosition - downPosition;
				float verticalMag	= (float)nUp/STAGE_HEIGHT;
				// どっちが大きいかで倍率を決める

				f_zoomAddValue = (verticalMag - nowMag)/time;
				

			}
		}

		/// <summary>
		/// 指定した座標を中心に拡大する
		/// </summary>
		public void ZoomByCenterPinchPosition(float positionX, float positionY = 0, float magnification = 1.0f, int time = 0)
		{
			float beforeMagnification	= f_stageBG.GetMagnification();
			Vector3 centerPosition		= f_stageBG.GetPosition();

			// Lifts the left clamp for this zoom; _Main restores it once touch 0 reports no touch.
			f_leftLimitIgnore			= true;

			// 値が変わるのか
			if(time == 0)
			{
				// ズームしない
				f_zooming	= false;
				f_zoomCount	= 0;
				// 一気に値を変える
				f_stageBG.SetMagnification(magnification);
				// ズームと同時に画面の座標もずらさないといけない
				float zoomPositionX = positionX + ((centerPosition.x - positionX)/beforeMagnification)*magnification;
				float zoomPositionY = positionY + ((centerPosition.y - positionY)/beforeMagnification)*magnification;
				SetBGPosition(zoomPositionX,zoomPositionY);
			}
			else
			{
				// ズーム中へ
				f_zooming		= true;
				f_zoomCount		= time;
				f_zoomAddValue	= (magnification - beforeMagnification)/time;
				
				// ズームと同時に画面の座標もずらさないといけない
				float zoomPositionX = positionX + ((centerPosition.x - positionX)/beforeMagnification)*magnification;
				float zoomPositionY = positionY + ((centerPosition.y - positionY)/beforeMagnification)*magnification;

				
				// Passes the target magnification so the clamps use the view width after the zoom,
				// not the current one.
				MoveBGPosition(zoomPositionX,zoomPositionY,time,Mathf.InterpolationMode.Linear,magnification);
			}
			
		}
		
		/// <summary>
		/// 指定した場所から戻った際に、保存していた位置に戻す
		/// </summary>
		/// <param name="time">移動時間</param>
		/// <param name="mode">補間モード</param>
		public void ReturnCamera(int time,Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear)
		{
			// Restores what SaveCamera stored. A timed return pans with the given mode and steps
			// magnification linearly through UpdateZoom.
			if(time == 0)
			{
				SetBGPosition(f_saveCameraInfo.centerPosition.x,f_saveCameraInfo.centerPosition.y);
				f_stageBG.SetMagnification(f_saveCameraInfo.magnification);
			}
			else
			{
				// 移動中の倍率を保存
				float nowMag		= f_stageBG.GetMagnification();

				f_zooming			= true;
				f_zoomCount			= time;
				
				// 一発で座標を作っておく
				MoveBGPosition(f_saveCameraInfo.centerPosition.x,f_saveCameraInfo.centerPosition.y,time,mode);
				f_zoomAddValue = (f_saveCameraInfo.magnification - nowMag)/time;
			}
			
		}

		/// <summary>
		/// ズーム中かを取得する
		/// </summary>
		/// <returns>ズーム中の場合はTrue</returns>
		public bool IsZooming()
		{
			return f_zooming;
		}
		
		public void ResetIgnoreLeftLimit()
		{
			f_leftLimitIgnore = false;
		}
		public void SetIgnoreLeftLimit()
		{
			f_leftLimitIgnore = true;
		}

		public void SaveCamera()
		{
			// 現在のカメラを保存しておく
			f_saveCameraInfo.centerPosition = f_stageBG.GetPosition();
			f_saveCameraInfo.magnification = f_stageBG.GetMagnification();
		}
		
		/// <summary>
		/// カメラの回転を設定する
		/// </summary>
		/// <param name="angle">角度	</param>
		public void SetRotation(float angle)
		{
			f_stageBG.SetRotation(angle);
		}
		
		//-----------------------------------------------------
		// カメラの移動
		//	中心点を指定した時間にかけて移動する
		//	@param position 座標
		//	@parma magnification 移動後の倍率
		//	@parma time 時間
		//	@param mode モード
		//-----------------------------------------------------
		public void MoveCamera(Vector3 position, float magnification, int time, Mathf.InterpolationMode mode)
		{
			// 別になるのであれば、入れておく
			float nowMag = f_stageBG.GetMagnification();
			// Growing magnification forces linear interpolation for the pan, while shrinking keeps
			// the caller's mode. When magnification is unchanged, the clamp uses the current
			// value.
			if(nowMag != magnification)
			{
				// 大きくなるのであれば
				if(nowMag < magnification)
				{
					mode = Mathf.InterpolationMode.Linear;
				}
				
				// 時間が０であるなら
				if(time == 0)
				{
					// 一気に値を変える
					f_stageBG.SetMagnification(magnification);
				}
				else
				{
					f_zooming		= true;
					f_zoomCount		= time;
					f_zoomAddValue = (magnification - nowMag)/time;
				}
				MoveBGPosition(position.x,position.y,time,mode,magnification);
			}
			else
			{
				MoveBGPosition(position.x,position.y,time,mode);
			}
			
		}
		//-----------------------------------------------------
		// カメラの移動キャンセル
		//	カメラの動きをその場で止める
		//-----------------------------------------------------
		public void CancelMoveCamera()
		{
			// Stops both the pan and the timed zoom, leaving the magnification wherever the zoom
			// had reached.
			f_stageBG.CancelMovePosition();
			f_zooming = false;
		}
		/// <summary>
		/// ステージカメラを取得する
		/// </summary>
		/// <returns>ステージカメラ</returns>
		public Camera GetStageCamera()
		{
			return f_stageBG.GetStageCamera();
		}
		
		/// <summary>
		/// ニアBGカメラを取得する
		/// </summary>
		/// <returns>ニアBGカメラ</returns>
		public Camera GetNearBGCamera()
		{
			return f_stageBG.GetNearBGCamera();
		}
		
		/// <summary>
		/// ズームを止める
		/// </summary>
		public void StopZoom()
		{
			// Only the magnification stepping stops; a pan in progress keeps running.
			f_zooming = false;
		}

		/// <summary>
		/// ステージ拡大率取得
		/// </summary>
		/// <returns>倍率</returns>
		public float GetMagnification()
		{
			return f_stageBG.GetMagnification();
		}
		
		/// <summary>
		/// 最大拡大率取得
		/// </summary>
		/// <returns>倍率</returns>
		public float GetMaxMagnification()
		{
			return f_stageBG.GetMaxMagnification();
		}

		/// <summary>
		/// 最小拡大率取得
		/// </summary>
		/// <returns>倍率</returns>
		public float GetMinMagnification()
		{
			return f_stageBG.GetMinMagnification();
		}
		
		/// <summary>
		/// 保存している拡大率取得
		/// </summary>
		/// <returns>倍率</returns>
		public float GetSaveMagnification()
		{
			return f_saveCameraInfo.magnification;
		}

		/// <summary>
		/// 慣性が止まったか
		/// </summary>
		/// <returns>true:止まっている false:動いている</returns>
		public bool IsStoppedInertia()
		{
			// Compares the squared length with 1, so this turns true once inertia is under 1 unit
			// per frame; z is ignored.
			if(f_scrollInertia.x * f_scrollInertia.x + f_scrollInertia.y * f_scrollInertia.y < 1.0f)
			{
				return true;
			}

			return false;
		}
		

		/// <summary>
		/// 背景の座標を設定
		/// </summary>
		/// <param name="position">設定する座標</param>
		private void SetBGPosition(Vector3 position)
		{
			// The SetBGPosition, SetBGPositionOffset and MoveBGPosition overloads share one clamp.
			// Left is wave x plus the magnification-based offset (0 while exempt), top is wave y
			// and bottom is y + height, all skipped in boss event mode. The right edge is applied
			// after them, even in boss event mode.
			float x = position.x;
			float y = position.y;

			float addWidth				= f_stageWidth/2*f_stageBG.GetMagnification();
			float fOffsetX				= addWidth - f_stageWidth/2 - LEFT_LIMIT;		// マイナスにならないよう、できる限り
			if(fOffsetX < 0)
			{
				fOffsetX = 0;
			}
			if(f_leftLimitIgnore == true)
			{
				fOffsetX = 0.0f;
			}
			// ボスイベント中以外は
			if(f_bossEventMode == false)
			{
				if(x < f_waveLimit.x + fOffsetX)
				{
					x = f_waveLimit.x + fOffsetX;
				}
				// 上端
				if(y < f_waveLimit.y)
				{
					y = f_waveLimit.y;
				}
				
				// 下端
				if(y > f_waveLimit.y + f_waveLimit.height)
				{
					y = f_waveLimit.y + f_waveLimit.height;
				}
			}
			// 右端
			if(x > f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES)
			{
				x = f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES;
			} 

			f_stageBG.SetPosition(x, y);
		}
		
		/// <summary>
		/// 背景の座標を設定
		/// </summary>
		/// <param name="positionx">設定する座標x</param>
		/// <param name="positiony">設定する座標y</param>
		private void SetBGPosition(float positionx, float positiony)
		{
			

			float fOffsetX				= (f_stageWidth/2)*f_stageBG.GetMagnification() - f_stageWidth/2 - LEFT_LIMIT;		// マイナスにならないよう、できる限り
			if(fOffsetX < 0)
			{
				fOffsetX = 0;
			}
			if(f_leftLimitIgnore == true)
			{
				fOffsetX = 0.0f;
			}
			// ボスイベント中以外は
			if(f_bossEventMode == false)
			{
				if(positionx < f_waveLimit.x + fOffsetX)
				{
					positionx = f_waveLimit.x + fOffsetX;
				}
				// 上端
				if(positiony < f_waveLimit.y)
				{
					positiony = f_waveLimit.y;
				}

				// 下端
				if(positiony > f_waveLimit.y + f_waveLimit.height)
				{
					positiony = f_waveLimit.y + f_waveLimit.height;
				}
			}

			float addWidth				= f_stageWidth/2*f_stageBG.GetMagnification();
			// 右端
			if(positionx > f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES)
			{
				positionx = f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES;
			} 

			f_stageBG.SetPosition(positionx, positiony);
		}
		
		/// <summary>
		/// 背景の座標をずらす・・・制限付き
		/// </summary>
		/// <param name="offsetX">設定する座標</param>
		/// <param name="offsetY">設定する座標</param>
		private void SetBGPositionOffset(float offsetX, float offsetY)
		{
			// 現在の座標を求める
			Vector3 stagePos	= f_stageBG.GetPosition();
			// The offset is added to the current position before clamping; UpdateScroll sends
			// finger deltas and inertia through here.
			float x = stagePos.x + offsetX;
			float y = stagePos.y + offsetY;


			float fOffsetX				= (f_stageWidth/2)*f_stageBG.GetMagnification() - f_stageWidth/2 - LEFT_LIMIT;		// マイナスにならないよう、できる限り
			if(fOffsetX < 0)
			{
				fOffsetX = 0;
			}
			if(f_leftLimitIgnore == true)
			{
				fOffsetX = 0.0f;
			}
			// ボスイベント中以外は
			if(f_bossEventMode == false)
			{
				if(x < f_waveLimit.x + fOffsetX)
				{
					x = f_waveLimit.x + fOffsetX;
				}
				// 上端
				if(y < f_waveLimit.y)
				{
					y = f_waveLimit.y;
				}

				// 下端
				if(y > f_waveLimit.y + f_waveLimit.height)
				{
					y = f_waveLimit.y + f_waveLimit.height;
				}
			}
			// 右端
			float addWidth				= f_stageWidth/2*f_stageBG.GetMagnification();
			if(x > f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES)
			{
				x = f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES;
			} 

			f_stageBG.SetPosition(x, y);
		}

		/// <summary>
		/// 背景の座標を移動
		/// </summary>
		/// <param name="position">背景の座標</param>
		/// <param name="time">時間</param>
		/// <param name="mode">補間モード</param>
		/// <param name="magnification">拡大率</param>
		private void MoveBGPosition(Vector3 position, int time, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, float magnification = 0)
		{
			float x = position.x;
			float y = position.y;

			float addWidth;
			// A magnification of 0 or less means the current one is used; callers that also zoom
			// pass the target so the clamp matches the view after the zoom.
			if(magnification <= 0.0f)
			{
				addWidth				= f_stageWidth/2*f_stageBG.GetMagnification();
			}
			else
			{
				addWidth				= f_stageWidth/2*magnification;
			}

			float offsetX				= addWidth - f_stageWidth/2 - LEFT_LIMIT;		// マイナスにならないよう、できる限り
			if(offsetX < 0)
			{
				offsetX = 0;
			}
			if(f_leftLimitIgnore == true)
			{
				offsetX = 0.0f;
			}
			// ボスイベント中以外は
			if(f_bossEventMode == false)
			{
				if(x < f_waveLimit.x + offsetX)
				{
					x = f_waveLimit.x + offsetX;
				}
				// 上端
				if(y < f_waveLimit.y)
				{
					y = f_waveLimit.y;
				}

				// 下端
				if(y > f_waveLimit.y + f_waveLimit.height)
				{
					y = f_waveLimit.y + f_waveLimit.height;
				}
			}
			// 右端
			if(x > f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES)
			{
				x = f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES;
			}

			// 移動を開始する
			f_stageBG.MovePosition(x, y, time, mode);
		}
		
		/// <summary>
		/// 背景の座標を設定
		/// </summary>
		/// <param name="position">設定する座標</param>
		private void MoveBGPosition(float positionx, float positiony, int time, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear, float magnification = 0)
		{
			float addWidth;
			if(magnification <= 0.0f)
			{
				addWidth				= f_stageWidth/2*f_stageBG.GetMagnification();
			}
			else
			{
				addWidth				= f_stageWidth/2*magnification;
			}
			
			float fOffsetX				= addWidth - f_stageWidth/2 - LEFT_LIMIT;		// マイナスにならないよう、できる限り
			if(fOffsetX < 0)
			{
				fOffsetX = 0;
			}
			if(f_leftLimitIgnore == true)
			{
				fOffsetX = 0.0f;
			}
			// ボスイベント中以外は
			if(f_bossEventMode == false)
			{
				if(positionx < f_waveLimit.x + fOffsetX)
				{
					positionx = f_waveLimit.x + fOffsetX;
				}

				// 上端
				if(positiony < f_waveLimit.y)
				{
					positiony = f_waveLimit.y;
				}

				// 下端
				if(positiony > f_waveLimit.y + f_waveLimit.height)
				{
					positiony = f_waveLimit.y + f_waveLimit.height;
				}
			}

			// 右端

			if(positionx > f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES)
			{
				positionx = f_waveLimit.x + f_waveLimit.width - addWidth - LIMIT_ALLOWANCES;
			} 

			// 移動を開始する
			f_stageBG.MovePosition(positionx, positiony, time, mode);
		}
		
		/// <summary>
		/// セーブ位置からの背景の座標をずらす
		/// </summary>
		/// <param name="offsetX">ずらすX座標</param>
		/// <param name="offsetY">ずらすY座標</param>
		public void SetBGOffsetFromSaved(float offsetX, float offsetY)
		{
			// Handed straight to StageBG with no clamp applied here.
			f_stageBG.SetCameraOffset(offsetX, offsetY);
		}

		/// <summary>
		/// ピンチ・・・ステージBGのみ
		/// </summary>
		private void UpdatePinch()
		{
			// ピンチ中
			if(input.touchPanel.IsPinching() == false)
			{
				f_lastPinchDistance = 0;
				return;
			}

			// 現在のピンチ差
			float nowPinchDistance = input.touchPanel.GetPinchDistance();

			// 現在の倍率
			float nowMagnification = f_stageBG.GetMagnification();
		
			// 左右どちらにスライドさせたかを確認・・・現在の倍率を変更可能かも付け加えた条件にする
			bool zoomIn = false;
			bool zoomOut = false;
			// A 0.5 dead zone: a shrinking distance adds MAG_ADD_SIZE, a growing one subtracts it,
			// and smaller changes leave the magnification alone.
			if( nowPinchDistance + 0.5f < f_lastPinchDistance )
			{
				zoomIn = true;
			}
			// ズームアウト
			else if ( nowPinchDistance > f_lastPinchDistance + 0.5f )
			{
				zoomOut = true;
			}
			
			// 倍率を更新する
			if( zoomIn == true )
			{
				// 拡大
				f_stageBG.SetMagnification(nowMagnification + MAG_ADD_SIZE);
			}
			else if( zoomOut == true )
			{
				// 縮小
				f_stageBG.SetMagnification(nowMagnification - MAG_ADD_SIZE);
			}

			// Stored on every pinching frame, so each step compares against the previous frame
			// only.
			f_lastPinchDistance = nowPinchDistance;
		}

		/// <summary>
		/// スクロール
		/// </summary>
		private void UpdateScroll()
		{
			// ニアBGカメラ
			UnityEngine.Camera pCamera = Work.cameras[0].GetCameraOfUnityEngine();

			// ニアBGカメラからヒットするかどうかで処理を分ける
			Ray ray = pCamera.ScreenPointToRay(pCamera.WorldToScreenPoint(input.touchPanel.GetTouchPosition(0)));
			RaycastHit hitInfo;
			// A hit on any collider within 32768 units along the ray blocks drag scrolling, but
			// not the release or the inertia.
			bool bIsHit = Physics.Raycast(ray, out hitInfo, 32768f);

			// リリースされた
			if(input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Ended)
			{
				Vector3 lastPosition = input.touchPanel.GetLastTouchPosition(0);
				Vector3 nowPosition = input.touchPanel.GetTouchPosition(0);
				// On release, inertia is the last frame's delta: a finger moving from x 200 to 180
				// gives +20, which the final branch then applies and decays.
				f_scrollInertia.x = lastPosition.x - nowPosition.x;
				f_scrollInertia.y = lastPosition.y - nowPosition.y;
				f_scrollInertia.z = 0;
			}
			// 押している間は、方向を求めて移動する
			else if( input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Stationary ||
				     input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Moved )
			{

				// 遠くのBGのコライダーをタップしたらスクロールしない
				if( bIsHit == true )
				{
					return;
				}

				// ピンチ中はスクロールしない
				if( input.touchPanel.IsPinching() == true )
				{
					return;
				}

				// 動こうとしているので、みていく
				// 以前の場所と現在の場所を見て、差を求める
				Vector3 lastPosition = input.touchPanel.GetLastTouchPosition(0);
				Vector3 nowPosition = input.touchPanel.GetTouchPosition(0);
				// Dragging clears inertia, so only the final frame's motion carries on after
				// release.
				f_scrollInertia.x=f_scrollInertia.y=f_scrollInertia.z=0;
				float _x = lastPosition.x - nowPosition.x;
				float _y = lastPosition.y - nowPosition.y;

				// ステージを移動する
				SetBGPositionOffset(_x,_y);
			}
			// それ以外は慣性を使って移動させる
			else
			{
				// Runs for any status other than Ended, Stationary and Moved, including frames
				// with no touch.
				SetBGPositionOffset(f_scrollInertia.x,f_scrollInertia.y);
				f_scrollInertia.x *= REDUCE_RATE;
				f_scrollInertia.y *= REDUCE_RATE;
			}
		}
		
		private void UpdateZoom()
		{
			// Adds the step to the current value, so a pinch during a timed zoom shifts the end
			// result by the pinch amount. Stepping stops after f_zoomCount frames.
			float m	= f_stageBG.GetMagnification();
			// 倍率を求める
			m += f_zoomAddValue;
			// 値の変更をしておく
			f_stageBG.SetMagnification(m);

			// カウント中か
			f_zoomCount--;
			// カウントが終わっている
			if(f_zoomCount <= 0)
			{
				// ズームを止めておく
				f_zooming = false;
			}

		}

		/// <summary>
		/// クリア済みステージかを取得する
		/// </summary>
		/// <returns>クリア済みステージ時はTrue</returns>
		public bool IsCleared()
		{
			return f_cleared;
		}

		/// <summary>
		/// 表示する
		/// </summary>
		public void Show()
		{
			// 地形を表示する
			for (int i = 0; i < STAGE_MAX; i++)
			{
				// Indexes both construct slots, created when _Load starts, and f_stageBG, created
				// when _Load finishes.
				f_stageConstruct[i].Show();
			}

			f_stageBG.Show();
		}
		
		/// <summary>
		/// 非表示にする
		/// </summary>
		public void Hide()
		{
			// 地形を非表示にする
			for (int i = 0; i < STAGE_MAX; i++)
			{
				f_stageConstruct[i].Hide();
			}

			f_stageBG.Hide();
		}

		/// <summary>
		/// 結果画面BGの作成開始
		/// </summary>
		public void CreateResult()
		{

			// Only sets the phase; IsFinishedCreateResult turns true once _ResultMake completes.
			SetPhase(PHASE_RESULT_LOAD);
		}

		/// <summary>
		/// 作成完了したか
		/// </summary>
		/// <returns>trueで成功</returns>
		public bool IsFinishedCreateResult()
		{
			return f_resultAreaCreated;
		}

		/// <summary>
		/// Snapshot of StageBG's centre and magnification, written by SaveCamera.
		/// </summary>
		private class CameraInfo
		{
			public float magnification;						// 倍率
			public Vector3 centerPosition = new Vector3(0,0,0);
		}
	}
}
