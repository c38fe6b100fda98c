 /*
  * Builds the area selection menu. OnReady sends an AreaList request through ConnectEvent. When it
  * ends, OnConnectEventEnded adds newly opened areas and their stages to the save data, updates
  * the shared event info, and calls Load, which runs OnLoad and then OnLoaded to fetch the
  * resources and build one button per area. Tutorial progress decides which controls work once the
  * menu has opened. Picking an area, the back button or the back key closes the menu: OnClose
  * wipes out from the chosen object, and OnClosed exits with a code for stage select or home.
  * Sprite indexes depend on a fixed area order (event, training, main, sub), which
  * CreateButtonOfArea and SetControlButtonOfScroll must both follow.
  */
 using UnityEngine;
using System.Collections.Generic;
//----------------------------------------------------------------------
// エリア選択メニュー
//----------------------------------------------------------------------
using Evlelia.Api;
namespace Evlelia{
	public class AreaSelect : MenuEx {
		//----------------------------------------------------------------------
		// 定数定義
		//----------------------------------------------------------------------
		public const int	EXIT_CODE_STAGE_SELECT	= 0;
		public const int	EXIT_CODE_HOME			= 1;

		/// <summary>
		/// Loaded together in OnLoad; the array order gives the MENU_BG (0) and MENU_BACK (1)
		/// indexes used with SetData, Open and GetMenuSprite.
		/// </summary>
		private static readonly string[]	MenuNames	=
		{
			"MenuPrefabs/area/ui_area_select",
			"MenuPrefabs/common/button_back"
		};

		//----------------------------------------------------------------------
		// 定数定義
		//----------------------------------------------------------------------
		private const float		SCROLL_WIDTH		= 272.0f;
		/// <summary>
		/// Used with SCROLL_WIDTH in CalcButtonNo: button n counts as centred when the scroll x is
		/// within 10 of -n*272.
		/// </summary>
		private const float		SCROLL_WIDTH_DIFF	= 10.0f;

		private const int		MENU_BG			= 0;
		private const int		MENU_BACK		= 1;

		/// <summary>
		/// Tutorial IDs checked against the save data; the first three restrict the controls on
		/// open, and TUTORIAL_AREA_UNLOCK decides whether event, training and sub scenario areas
		/// get buttons at all.
		/// </summary>
		private const int		TUTORIAL_STAGE_01		= 1;
		private const int		TUTORIAL_COIN_01		= 31;
		private const int		TUTORIAL_GACHA_01		= 41;
		private const int		TUTORIAL_AREA_UNLOCK	= 61;

		private const int		LAYER_TUTORIAL_TAP_OVER	= 1088;
		/// <summary>
		/// Multiplied by an area's stage count in GetTotalStarsOfArea, so an area with 5 stages
		/// shows a maximum of 15.
		/// </summary>
		private const int		NUM_STARS_EACH_STAGE	= 3;

		//----------------------------------------------------------------------
		// 定数定義
		//----------------------------------------------------------------------
		private const string	BUTTON_NAME_BACK			= "MenuPrefabs/common/button_back";
		private const string	SCROLL_NAME_AREA_LIST		= "scroll_view";
		private const string	BUTTON_TEXTURE_PATH 		= "Textures/button_area/";
		/// <summary>
		/// Joined to BUTTON_TEXTURE_PATH; shown on buttons of areas that have no entry in the save
		/// data.
		/// </summary>
		private const string	BUTTON_NAME_LOCK_TEXTURE	= "button_area_locked";
	
		//----------------------------------------------------------------------
		// メンバ変数定義
		//----------------------------------------------------------------------
		private MenuSprite[]				f_buttonSprites;
		/// <summary>
		/// Set by the back button or the back key; OnClose and OnClosed read it to choose the wipe
		/// target and the exit code.
		/// </summary>
		private string						f_decidedButtonName;
		private int							f_numAreas;
		/// <summary>
		/// Set only in OnConnectEventEnded; OnLoad and the button methods dereference it, so they
		/// rely on the request having finished first.
		/// </summary>
		private Api.AreaList				f_areaList			= null;
		/// <summary>
		/// Becomes true in OnOpened, so the countdown refresh in OnUpdate does not run before the
		/// menu is shown.
		/// </summary>
		private bool                        f_opened            = false;
		/// <summary>
		/// Parent object of the pressed area button; OnClose wipes out from it.
		/// </summary>
		private GameObject					f_decidedAreaObject	= null;
		/// <summary>
		/// Tracks the last state applied, so CheckHeaderDialogOpened calls EnableControl or
		/// DisableControl only when the dialog state changes, not on every update.
		/// </summary>
		private	bool						f_isControllEnabled	= true;
		/// <summary>
		/// True when the back key closed the menu; OnClose then passes a null target to WipeOut.
		/// </summary>
		private bool						f_decidedBackKey	= false;
		/// <summary>
		/// Sprite indexes of the buttons that show an event countdown, refreshed periodically from
		/// OnUpdate.
		/// </summary>
		private List<int>					f_eventSpriteIndexes = new List<int>();

		//---------------------------------------------------------------------
		// Taskの実行関数
		// 関数名		:OnUpdate
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:Taskから呼び出される処理関数
		//---------------------------------------------------------------------
		public override void OnUpdate(){
			base.OnUpdate ();
			CheckHeaderDialogOpened();
			// Refreshes the countdowns only when the phase time is a multiple of 30 (0, 30, 60 …),
			// not on every update.
			if(f_opened&&GetPhaseTime()%30==0){
				for(int i=0;i<f_eventSpriteIndexes.Count;i++){
					UpdateEventTimeText(f_eventSpriteIndexes[i]);
				}
			}
		}
		//---------------------------------------------------------------------
		// Taskの実行関数
		// 関数名		:OnReady
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:Taskから呼び出される処理関数
		//---------------------------------------------------------------------
		protected override void OnReady(){
			SetName ("AreaSelect");
			// -1 means no area has been chosen; OnClose and OnClosed test it to tell an area
			// choice apart from back.
			Work.decidedAreaID = -1;
			AreaList	areaList			= new AreaList();
			// Loading waits for this request: OnConnectEventEnded calls Load(MENU_BG), and on
			// error the menu exits to home instead.
			ConnectEvent(areaList);
		}

		//---------------------------------------------------------------------
		// Menuの初期化
		// 関数名		:OnLoad
		// 引数			:groupNo
		// 返値			:なし
		// 関数説明		:読み込み開始のタイミングで呼ばれる処理関数
		//---------------------------------------------------------------------
		protected override void OnLoad(int groupNo){
			resourceLoader.LoadRsPrefab(MenuNames, this);
			resourceLoader.LoadRsTexture(BUTTON_TEXTURE_PATH + BUTTON_NAME_LOCK_TEXTURE, this);
			// Names from all four area types are gathered without duplicates, so a prefab or
			// texture shared by several areas is requested once.
			List<string>	buttonPrefabNames	= new List<string>();
			List<string>	buttonSpriteNames	= new List<string>();
			// Each index is cast to Define.AreaType; an index matching none of the cases, or a
			// type with a null list, leaves areaInfoList null and is skipped.
			for (int i = 0; i < 4; ++i){
                List<AreaList.AreaInfo>		areaInfoList	= null;
				switch ((Define.AreaType)i){
				case Define.AreaType.MainScenario:	areaInfoList	= f_areaList.response.mainScenarioAreas;		break;
				case Define.AreaType.SubScenario:	areaInfoList	= f_areaList.response.subScenarioAreas;			break;
				case Define.AreaType.Event:			areaInfoList	= f_areaList.response.eventAreas;				break;
				case Define.AreaType.TrainingPlace: areaInfoList	= f_areaList.response.trainingPlaceAreas;		break;
				}
				if (areaInfoList != null){
					foreach (AreaList.AreaInfo areaInfo in areaInfoList){
						// Areas without local area info add no resources here, and SetButtonOfArea
						// gives them a sprite with no prefab data.
						AreaInfo	info		= Data.GetAreaInfo(areaInfo.areaId);
						if (info != null){
							if (!buttonPrefabNames.Exists(name => name == info.buttonPrefabName)){
								buttonPrefabNames.Add(info.buttonPrefabName);
							}
							// The comparison uses the full path, because the full path is what the
							// list stores.
							if (!buttonSpriteNames.Exists(name => name == BUTTON_TEXTURE_PATH + info.buttonSpriteName)){
								buttonSpriteNames.Add(BUTTON_TEXTURE_PATH + info.buttonSpriteName);
							}
						}
					}
				}
			}
			resourceLoader.LoadRsPrefab(buttonPrefabNames.ToArray(), this);
			resourceLoader.LoadRsTexture(buttonSpriteNames.ToArray(), this);
		}
		//---------------------------------------------------------------------
		// Menuの初期化
		// 関数名		:OnLoaded
		// 引数			:groupNo
		// 返値			:なし
		// 関数説明		:読み込み終了のタイミングで呼ばれる処理関数
		//---------------------------------------------------------------------
		protected override void OnLoaded(int groupNo){
			SetData(MenuNames, MENU_BG, true, true, true);
			// Must follow SetData, which sets up the background menu whose "grid" part the buttons
			// are parented to.
			CreateButtonOfArea();
			SetButtonSound(BUTTON_NAME_BACK,		MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL, 1);
            // The scroll starts disabled; OnOpened turns it on through EnableControl unless a
            // tutorial keeps it off.
            DisableScroll(MENU_BG, SCROLL_NAME_AREA_LIST);
			Open(MENU_BG);
			Work.home.OpenHeader();
			Work.home.OpenFooter(new MenuSprite[]{GetMenuSprite(MENU_BACK)});
			// After a wipe-out the screen wipes in over 20; otherwise it fades in over 15.
			if(Work.wipe.GetLastPlayMode() == Wipe.PlayMode.WipeOut){
				Work.wipe.WipeIn(20);
			} else {
				Work.wipe.FadeIn(15);
			}
		}

		//---------------------------------------------------------------------
		// Menuのイベント
		// 関数名		:OnOpened
		// 引数			:groupNo
		// 返値			:なし
		// 関数説明		:表示終了のタイミングで呼ばれる処理関数
		//---------------------------------------------------------------------
		protected override void OnOpened(int groupNo){
            f_opened            = true;
			Work.voice.menu.Play(Voice.Menu.AreaSelect);
			// During the first stage or coin tutorial the header and scrolling are disabled while
			// the area buttons are enabled, and a tap prompt is placed at the scroll view.
			if (Work.serverSaveData.IsPlayableTutorialID(TUTORIAL_STAGE_01)
				||
				Work.serverSaveData.IsPlayableTutorialID(TUTORIAL_COIN_01)){
				Work.home.DisableButtonInHeader();
				DisableScroll(MENU_BG, SCROLL_NAME_AREA_LIST);
				EnableButtonOfScroll();
				Vector3				position  = GetPosition(MENU_BG, SCROLL_NAME_AREA_LIST);
 				Work.tutorial.OpenTap(position, LAYER_TUTORIAL_TAP_OVER);
			} else if (Work.serverSaveData.IsPlayableTutorialID(TUTORIAL_GACHA_01)){
				Task.EnableBackKey(Task.BackKeyGroup.A);
				EnableButton(MENU_BACK, BUTTON_NAME_BACK);
				Work.home.DisableButtonInHeader();
				DisableScroll(MENU_BG, SCROLL_NAME_AREA_LIST);
				DisableButtonOfScroll();
				Vector3				position  = new Vector3();
				// x and y come from two different position getters, and z is forced to 0.
				position.x = GetPosition(MENU_BACK, "button").x;
				position.y = GetPositionTransform(MENU_BACK, "button").y;
				position.z = 0.0f;
				Work.tutorial.OpenFingerLow(position, LAYER_TUTORIAL_TAP_OVER);
			} else {
				// With no pending tutorial, every control is enabled.
				EnableControl();
			}
        }
		//---------------------------------------------------------------------
		// Menuのイベント
		// 関数名		:OnButtonDecided
		// 引数			:buttonName		: ボタン名
		// 　　			:spriteIndex	: スプライトの番号
		// 返値			:なし
		// 関数説明		:ボタンが押された時に呼ばれる関数
		//---------------------------------------------------------------------
		protected override void OnButtonDecided(string buttonName, int spriteIndex){
			// The name is stored so that OnClose and OnClosed can choose the wipe target and the
			// exit code; only the back button closes the menu here.
			f_decidedButtonName = buttonName;
			switch (f_decidedButtonName){
			case BUTTON_NAME_BACK:	Close(MENU_BG);	break;
			}
		}
		//---------------------------------------------------------------------
		// Menuのイベント
		// 関数名		:OnButtonDecided
		// 引数			:buttonObject	: ボタンのオブジェ
		// 返値			:なし
		// 関数説明		:ボタンが押された時に呼ばれる関数
		//---------------------------------------------------------------------
		protected override void OnButtonDecided(GameObject buttonObject){
			// SetButtonOfArea names each button's sprite after its area ID, so the parent's name
			// parses back to the ID; a parent named "12" gives decidedAreaID 12. int.Parse throws
			// on a name that is not numeric.
			GameObject	areaObject	= buttonObject.transform.parent.gameObject;
			Work.decidedAreaID = int.Parse(areaObject.name);
			f_decidedAreaObject = areaObject;
			Close(MENU_BG);
		}
		//---------------------------------------------------------------------
		// Menuのイベント
		// 関数名		:OnClose
		// 引数			:groupNo
		// 返値			:なし
		// 関数説明		:クローズ開始のタイミングで呼ばれる処理関数
		//---------------------------------------------------------------------
		protected override void OnClose(int groupNo){
			base.OnClose(groupNo);
			// Closing during any of the three tutorials removes the tap and finger overlays.
			if (Work.serverSaveData.IsPlayableTutorialID(TUTORIAL_STAGE_01)
				||
				Work.serverSaveData.IsPlayableTutorialID(TUTORIAL_COIN_01)
				||
				Work.serverSaveData.IsPlayableTutorialID(TUTORIAL_GACHA_01)){
				Work.tutorial.CloseTap();
				Work.tutorial.CloseFingerLow();
			}
			// Input stays blocked for the rest of the close.
			DisableControl();
			GameObject	targetObject	= null;
			// The wipe target is the area object when an area was picked, the back button part
			// when back was pressed, and null for the back key. The back key also sets
			// f_decidedButtonName, so f_decidedBackKey has to be tested first.
			if (!f_decidedBackKey){
				if (Work.decidedAreaID != -1){
					targetObject	= f_decidedAreaObject;
				} else if (!string.IsNullOrEmpty(f_decidedButtonName)){
					targetObject = f_menuSprites[MENU_BACK].GetParts("button");
				}
			}
			Work.wipe.WipeOut(targetObject);
		}
		//---------------------------------------------------------------------
		// Menuのイベント
		// 関数名		:OnClosed
		// 引数			:groupNo
		// 返値			:なし
		// 関数説明		:クローズ終了のタイミングで呼ばれる処理関数
		//---------------------------------------------------------------------
		protected override void OnClosed(int groupNo){
			Work.home.CloseHeader();
			Work.home.CloseFooter();
			// Stays -1 for Exit when neither an area nor back was chosen.
			int		exitCode	= -1;
			if (Work.decidedAreaID != -1){
				exitCode = EXIT_CODE_STAGE_SELECT;
			} else if (f_decidedButtonName == BUTTON_NAME_BACK){
				exitCode = EXIT_CODE_HOME;
			}
			Exit(exitCode);
		}
		//---------------------------------------------------------------------
		// AndroidのBackKey対応
		// 関数名		:OnBackKey
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:バックキーをイベントを処理する
		//---------------------------------------------------------------------
		protected override void OnBackKey(){
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			// Marks the back-key close so that OnClose wipes without a target, and sets the back
			// button name so that OnClosed still exits to home.
			f_decidedBackKey = true;
			f_decidedButtonName = BUTTON_NAME_BACK;
			Close(MENU_BG);
		}
		//---------------------------------------------------------------------
		// 　Menuのイベント
		// 関数名		:OnConnectEventEnded
		// 引数			:api		: api
		// 返値			:なし
		// 関数説明		:接続が終了した時に呼ばれる処理関数
		//---------------------------------------------------------------------
		protected override void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase){
			switch (apiType){
			case Network.ApiType.AreaList:	
				f_areaList = (Api.AreaList)apiBase;
				// Runs once per opened area ID in the response.
				for (int i = 0; i < f_areaList.response.openAreaId.Count; i++) {
					//開いたエリアが新規ならセーブにＩＤを追加し、そのエリアのステージも追加する。
					if (Work.serverSaveData.GetAreaStatus(f_areaList.response.openAreaId[i])==null) {
						ServerSaveData.AreaStatus areaStatus=new ServerSaveData.AreaStatus();
						areaStatus.ID = f_areaList.response.openAreaId[i];
						Work.serverSaveData.AddAreaStatus(areaStatus);
						for (int j = 0; j < f_areaList.response.openStage.Count; j++) {
							if(f_areaList.response.openStage[j].areaId==f_areaList.response.openAreaId[i]
							&&areaStatus.GetStageStatus(f_areaList.response.openStage[j].stageId)==null){
								ServerSaveData.StageStatus	stageStatus=new ServerSaveData.StageStatus();
								stageStatus.ID = f_areaList.response.openStage[j].stageId;
								areaStatus.stageStatusList.Add(stageStatus);
							}
						}
					}
					
					//開いたエリアうちにイベントがあったらイベント情報を上書きする
					EventInfo eventInfo=Data.GetEventInfoList().Find(x => x.areaID == f_areaList.response.openAreaId[i]);
					// A different event replaces the stored one. Its end time is built by parsing
					// endDay and endTime joined with a space, and DateTime.Parse throws if that
					// text is not a valid date.
					if(eventInfo!=Work.eventInfo&&eventInfo!=null){//イベント更新したら
						Work.eventInfo=eventInfo;
						Work.eventEndTime=Date.GetUnixTime(System.DateTime.Parse(Work.eventInfo.endDay+" "+Work.eventInfo.endTime).Ticks);
					}else if(Work.eventInfo!=null&&!f_areaList.response.openAreaId.Contains(Work.eventInfo.areaID)){
						Work.eventInfo=null;//イベント消えたら
					}
				}
				// Loading starts only now, because OnLoad reads f_areaList.
				Load(MENU_BG);		
				break;
			}

		}
		//---------------------------------------------------------------------
		// 　Menuのイベント
		// 関数名		:OnConnectEventErrored
		// 引数			:api		: api
		// 返値			:なし
		// 関数説明		:apiで失敗した時に呼ばれる処理関数
		//---------------------------------------------------------------------
		protected override void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase){
			switch (apiType){
			case Network.ApiType.AreaList:
				Exit(EXIT_CODE_HOME);
				break;
			}
		}
		//---------------------------------------------------------------------
		// Menuエリアセレクトの
		// 関数名		:CreateButtonOfArea
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:エリアのボタンを生成する
		//---------------------------------------------------------------------
		private void CreateButtonOfArea(){
			// The array size comes from GetNumAreas, which counts only main scenario areas until
			// TUTORIAL_AREA_UNLOCK exists, matching the loops below. With the unlock, 1 event, 0
			// training, 3 main and 2 sub areas give a size of 6: index 0 is the event area, 1–3
			// are main and 4–5 are sub.
			f_numAreas		= GetNumAreas();
			f_buttonSprites	= new MenuSprite[f_numAreas];
			int			spriteNo				= 0;
			// Cleared so that a rebuild keeps no stale indexes.
			f_eventSpriteIndexes.Clear();
			if (Work.serverSaveData.ExistsTutorialID(TUTORIAL_AREA_UNLOCK)){
				if (f_areaList.response.eventAreas != null){
					foreach (AreaList.AreaInfo areaInfo in f_areaList.response.eventAreas){
						SetButtonOfArea(spriteNo++, areaInfo.areaId, areaInfo.firstPlayDt, areaInfo.clearMissionCnt);
					}
				}
				if (f_areaList.response.trainingPlaceAreas != null){
					foreach (AreaList.AreaInfo areaInfo in f_areaList.response.trainingPlaceAreas){
						SetButtonOfArea(spriteNo++, areaInfo.areaId, areaInfo.firstPlayDt, areaInfo.clearMissionCnt);
					}
				}
			}
			if (f_areaList.response.mainScenarioAreas != null){
				foreach (AreaList.AreaInfo areaInfo in f_areaList.response.mainScenarioAreas){
					SetButtonOfArea(spriteNo++, areaInfo.areaId, areaInfo.firstPlayDt, areaInfo.clearMissionCnt);
				}
			}
			if (Work.serverSaveData.ExistsTutorialID(TUTORIAL_AREA_UNLOCK)){
				if (f_areaList.response.subScenarioAreas != null){
					foreach (AreaList.AreaInfo areaInfo in f_areaList.response.subScenarioAreas){
						SetButtonOfArea(spriteNo++, areaInfo.areaId, areaInfo.firstPlayDt, areaInfo.clearMissionCnt);
					}
				}
			}
		}
		//---------------------------------------------------------------------
		// Menuステージセレクトの内部処理
		// 関数名		:GetNumAreas
		// 引数			:なし
		// 返値			:エリア数
		// 関数説明		:エリアの数を返す
		//---------------------------------------------------------------------
		private int GetNumAreas(){
			int		numAreas	= 0;
			// Returns 0 while the area list is missing.
			if (f_areaList != null){
				if (f_areaList.response.mainScenarioAreas != null){
					numAreas += f_areaList.response.mainScenarioAreas.Count;
				}
				if (Work.serverSaveData.ExistsTutorialID(TUTORIAL_AREA_UNLOCK)){
					if (f_areaList.response.subScenarioAreas != null){
						numAreas += f_areaList.response.subScenarioAreas.Count;
					}
					if (f_areaList.response.eventAreas != null){
						numAreas += f_areaList.response.eventAreas.Count;
					}
					if (f_areaList.response.trainingPlaceAreas != null){
						numAreas += f_areaList.response.trainingPlaceAreas.Count;
					}
				}
			}
			return numAreas;
		}
		//---------------------------------------------------------------------
		// Menuステージセレクトの内部処理
		// 関数名		:SetButtonOfArea
		// 引数			:spriteNo	: スプライトの配列位置
		// 　			:areaID		: エリアのＩＤ
		// 返値			:なし
		// 関数説明		:ステージのボタンに必要なパラメータをセットする
		//---------------------------------------------------------------------
		private void SetButtonOfArea(int spriteNo, int areaID, long firstPlayTime, int numOfClearMissions){
			GameObject		grid					= GetParts(MENU_BG, "grid");
			UIGrid			uiGrid					= grid.GetComponent(typeof(UIGrid)) as UIGrid;
			List<ServerSaveData.AreaStatus>		statusList				= Work.serverSaveData.GetAreaStatusList();
			AreaInfo		areaInfo				= Data.GetAreaInfo(areaID);
			// A sprite is created even when the area info is missing, so every index in the array
			// is filled.
			f_buttonSprites[spriteNo]				= graphic.AddMenuSprite(typeof(MenuSprite), null);
			if (areaInfo != null){
				f_buttonSprites[spriteNo].SetData(areaInfo.buttonPrefabName);
				f_buttonSprites[spriteNo].SetName(areaInfo.ID.ToString());
				f_buttonSprites[spriteNo].SetParent(grid);
				// Buttons are laid out by index; with a cell width of 272, index 2 sits at x 544.
				f_buttonSprites[spriteNo].SetPosition(spriteNo * uiGrid.cellWidth, 0.0f, 0.0f);
			
				// Starts disabled; SetControlButtonOfScroll later enables it for areas that are in
				// the save data.
				f_buttonSprites[spriteNo].DisableButton(areaInfo.buttonPrefabName);
				
				//エリアのタイプ別に表示の出し分け
				switch(areaInfo.type){
				case Define.AreaType.MainScenario:
					f_buttonSprites[spriteNo].Show("normal");
					break;
				default:
					f_buttonSprites[spriteNo].Hide("normal");
					break;
				}
				f_buttonSprites[spriteNo].Hide("event");//あとから上書きするもの				

				//ローカルのセーブデータにｉｄが含まれていなければ簡易表示
				if(statusList.Find(c => c.ID == areaInfo.ID)==null){
					f_buttonSprites[spriteNo].SetTexture(BUTTON_TEXTURE_PATH + BUTTON_NAME_LOCK_TEXTURE, "1");
					f_buttonSprites[spriteNo].Hide("star");	
					f_buttonSprites[spriteNo].Hide("star_max");	
					f_buttonSprites[spriteNo].Hide("bar");	
					f_buttonSprites[spriteNo].Hide("icon_new");
				}else{
					f_buttonSprites[spriteNo].SetTexture(BUTTON_TEXTURE_PATH + areaInfo.buttonSpriteName, "1");
					f_buttonSprites[spriteNo].SetButtonCallback(OnButtonListenerDecided, areaInfo.buttonPrefabName);
					//達成済ミッション
					f_buttonSprites[spriteNo].SetNumberValue(numOfClearMissions, MenuSprite.AlignmentType.Right, false, "number_00_2", "star");
					//達成可能数
					f_buttonSprites[spriteNo].SetNumberValue(GetTotalStarsOfArea(areaInfo.ID), MenuSprite.AlignmentType.Right, false, "number_00_2", "star_max");
					// "icon_new" is hidden once the area has a first play time above 0; otherwise
					// it is left as the prefab has it.
					if(firstPlayTime>0){
						f_buttonSprites[spriteNo].Hide("icon_new");
					}
				}
			}
			//イベント周りの表示
			EventInfo eventInfo=Data.GetEventInfoList().Find(x => x.areaID == areaID);
			if(eventInfo!=null){
				f_eventSpriteIndexes.Add(spriteNo);
				f_buttonSprites[spriteNo].Show("event");//あとから上書きするもの	
				UpdateEventTimeText(spriteNo);
			}
		}
		//---------------------------------------------------------------------
		// Menuステージセレクトの内部処理
		// 関数名		:CalcButtonNo
		// 引数			:なし
		// 返値			:ボタンの番号
		// 関数説明		:表示されているステージの番号を返す
		//---------------------------------------------------------------------
		private int CalcButtonNo(){
			// Returns the index of the button whose snap point the scroll x lies at. With x 0 it
			// returns 0 and with -544 it returns 2; with -136, which is within 10 of no multiple
			// of -272, it returns -1.
			float	scrollX	= GetPositionTransform(MENU_BG, SCROLL_NAME_AREA_LIST).x;
			for (int n = 0; n < f_numAreas; n++){
				float	index	= -n * SCROLL_WIDTH;
				if (scrollX >= index - SCROLL_WIDTH_DIFF  && scrollX <= index + SCROLL_WIDTH_DIFF){
					return n;
				}
			}
			return -1;
		}
		//---------------------------------------------------------------------
		// ステージの決定を出来るようにする
		// 関数名		:EnableButtonOfScroll
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:エリアの選択ボタンを有効にする
		//---------------------------------------------------------------------
		public void EnableButtonOfScroll(){
			SetControlButtonOfScroll(true);
		}
		//---------------------------------------------------------------------
		// ステージの決定を出来ないようにする
		// 関数名		:DisableButtonOfScroll
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:エリアの選択ボタンを無効にする
		//---------------------------------------------------------------------
		public void DisableButtonOfScroll(){
			SetControlButtonOfScroll(false);
		}
		//---------------------------------------------------------------------
		// ステージの決定を制御する
		// 関数名		:SetControlButtonOfScroll
		// 引数			:enabled	: 有効か無効か
		// 返値			:なし
		// 関数説明		:エリアセレクトの選択ボタンを制御する
		//---------------------------------------------------------------------
		public void SetControlButtonOfScroll(bool enabled){
			// Must visit the areas in the same order and under the same tutorial condition as
			// CreateButtonOfArea, or spriteNo would point at another area's sprite.
			int		spriteNo		= 0;
			if (Work.serverSaveData.ExistsTutorialID(TUTORIAL_AREA_UNLOCK)){
				if (f_areaList.response.eventAreas != null){
					foreach (AreaList.AreaInfo areaInfo in f_areaList.response.eventAreas){
						if (enabled){
							EnableButtonOfArea(spriteNo++, areaInfo.areaId);
						} else {
							DisableButtonOfArea(spriteNo++, areaInfo.areaId);
						}
					}
				}
				if (f_areaList.response.trainingPlaceAreas != null){
					foreach (AreaList.AreaInfo areaInfo in f_areaList.response.trainingPlaceAreas){
						if (enabled){
							EnableButtonOfArea(spriteNo++, areaInfo.areaId);
						} else {
							DisableButtonOfArea(spriteNo++, areaInfo.areaId);
						}
					}
				}
			}
			if (f_areaList.response.mainScenarioAreas != null){
				foreach (AreaList.AreaInfo areaInfo in f_areaList.response.mainScenarioAreas){
					if (enabled){
						EnableButtonOfArea(spriteNo++, areaInfo.areaId);
					} else {
						DisableButtonOfArea(spriteNo++, areaInfo.areaId);
					}
				}
			}
			if (Work.serverSaveData.ExistsTutorialID(TUTORIAL_AREA_UNLOCK)){
				if (f_areaList.response.subScenarioAreas != null){
					foreach (AreaList.AreaInfo areaInfo in f_areaList.response.subScenarioAreas){
						if (enabled){
							EnableButtonOfArea(spriteNo++, areaInfo.areaId);
						} else {
							DisableButtonOfArea(spriteNo++, areaInfo.areaId);
						}
					}
				}
			}
		}
		//---------------------------------------------------------------------
		// Menuステージセレクトの内部処理
		// 関数名		:EnableButtonOfArea
		// 引数			:spriteNo		: スプライトの配列位置
		// 　			:areaID			: エリアのＩＤ
		// 返値			:なし
		// 関数説明		:ボタンを有効にする
		//---------------------------------------------------------------------
		public void EnableButtonOfArea(int spriteNo, int areaID){
			List<ServerSaveData.AreaStatus>		statusList				= Work.serverSaveData.GetAreaStatusList();
			AreaInfo		info					= Data.GetAreaInfo(areaID);
			// Only areas in the save data that have area info are enabled, matching the unlocked
			// display in SetButtonOfArea.
			if (statusList.Find(c => c.ID == areaID) != null && info != null){
				f_buttonSprites[spriteNo].EnableButton(info.buttonPrefabName);
			}
		}
		//---------------------------------------------------------------------
		// Menuステージセレクトの内部処理
		// 関数名		:DisableButtonOfArea
		// 引数			:spriteNo		: スプライトの配列位置
		// 　			:areaID			: エリアのＩＤ
		// 返値			:なし
		// 関数説明		:ボタンを無効にする
		//---------------------------------------------------------------------
		public void DisableButtonOfArea(int spriteNo, int areaID){
			AreaInfo		info	= Data.GetAreaInfo(areaID);
			if (info != null){
				f_buttonSprites[spriteNo].DisableButton(info.buttonPrefabName);
			}
		}
		//---------------------------------------------------------------------
		// Menuエリアセレクトの内部処理
		// 関数名		:GetTotalStarsOfArea
		// 引数			:areaID		: エリアのＩＤ
		// 返値			:獲得出来る最大星数
		// 関数説明		:獲得出来る最大星数を取得する
		//---------------------------------------------------------------------
		private int GetTotalStarsOfArea(int areaID){
			int				total	= 0;
			List<StageInfo>	stages	= Data.GetStageInfoList(areaID);
			if (stages != null){
				// A missing stage list gives 0.
				total = stages.Count * NUM_STARS_EACH_STAGE;
			}
			return total;
		}
		//---------------------------------------------------------------------
		// フッタ内部処理
		// 関数名		:EnableControl
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:ボタン操作を可能にする
		//---------------------------------------------------------------------
		private void EnableControl(){
			// Turns on the back key, this menu's buttons, scrolling, the area buttons and the
			// header buttons; DisableControl turns off the same set.
			Task.EnableBackKey(Task.BackKeyGroup.A);
			EnableButton();
			EnableScroll(MENU_BG, SCROLL_NAME_AREA_LIST);
			EnableButtonOfScroll();
			Work.home.EnableButtonInHeader();
		}
		//---------------------------------------------------------------------
		// フッタ内部処理
		// 関数名		:DisableControl
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:ボタン操作を不可にする
		//---------------------------------------------------------------------
		private void DisableControl(){
			Task.DisableBackKey(Task.BackKeyGroup.A);
			DisableButton();
			DisableScroll(MENU_BG, SCROLL_NAME_AREA_LIST);
			DisableButtonOfScroll();
			Work.home.DisableButtonInHeader();
		}
		//---------------------------------------------------------------------
		// フッタ内部処理
		// 関数名		:CheckHeaderDialogOpened
		// 引数			:なし
		// 返値			:なし
		// 関数説明		:ダイアログ操作を監視する
		//---------------------------------------------------------------------
		private void CheckHeaderDialogOpened(){
			// Checked on every update: controls are disabled while a header dialog is open and
			// enabled again once it closes.
			if(Work.home.GetMenuHeader().IsDialogOpened()){
				if(f_isControllEnabled){
					f_isControllEnabled=false;
					DisableControl();
				}
			}else{
				if(!f_isControllEnabled){
					f_isControllEnabled=true;
					EnableControl();
				}
			}
		}
		//---------------------------------------------------------------------
		// エリアセレクトの内部処理
		// 関数名		:UpdateEventTimeText
		// 引数			:spriteNo	: スプライトの配列位置
		// 返値			:なし
		// 関数説明		:残り時間表示を丸める
		//---------------------------------------------------------------------
		void UpdateEventTimeText(int spriteNo){
			string				text;
			// Times are in seconds, as the divisions show. 90061 s gives 1 day, so the day text is
			// used; 7200 s gives 0 days and 2 hours; 1800 s gives 30 minutes.
			long				remainedTime	= Work.eventEndTime-Work.gameTime;
			long				remainedMin		= remainedTime%3600/60;
			long				remainedHour	= remainedTime/60/60;
			long				remainedDay		= remainedTime/3600/24;
			// A time of zero or below shows the ended text.
			if(remainedTime<=0){
				text	= Data.GetSystemText("110003");
			}else if(remainedDay>0){
				text	= Data.ReplaceString(Data.GetSystemText("110000"), 0, ""+remainedDay);
			}else if(remainedHour>0){
				text	= Data.ReplaceString(Data.GetSystemText("110001"), 0, ""+remainedHour);
			}else{
				text	= Data.ReplaceString(Data.GetSystemText("110002"), 0, ""+remainedMin);
			}		
			f_buttonSprites[spriteNo].SetText(text, "text_count");//あとから上書きするもの				
		}
	}
	/* vim:set expandtab: */
}
