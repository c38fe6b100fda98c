/*
 * Plays the reward popup for a cleared daily mission. InitParam marks either the close button or
 * the next button as the one to offer, stores the mission ID and calls Load. After loading, Init
 * shows the mission name and hides the stamp and both buttons. OnOpened plays the clear jingle,
 * shows the stamp at its enlarged scale, starts it shrinking, disables buttons and enters the
 * animation phase. OnUpdate then checks the stamp each frame; once it stops scaling, the offered
 * button appears, input is enabled and the phase returns to idle.
 */
using UnityEngine;


namespace Evlelia
{
	//! ジャンプポップアップ(デイリーミッション報酬)
	public class DailyMissionPop : MenuEx
	{
		//!> ボタン
		public const int BUTTON_CLOSE = 0; //!< 閉じる
		/// <summary>
		/// The values 0 and 1 equal MENU_POP_RESULT and MENU_BUTTON_NEXT, which OnButtonDecided
		/// relies on when it switches on spriteIndex.
		/// </summary>
		public const int BUTTON_NEXT  = 1; //!< 次へ

		public const int BUTTON_NUM   = 2; //!< ボタンの数

		//!> メニュー
		private const int MENU_POP_RESULT  = 0;//!<ポップアップ(デイリーミッション報酬)
		private const int MENU_BUTTON_NEXT = 1; //!< 次へボタン
		private const int MENU_NUM        = 2; //!< メニューの数

		//!> フェーズ
		private const int PHASE_IDLE      = 0;//!<なんもしてない
		private const int PHASE_ANIMATION = 1;//!<報酬アニメーション中

		//!> アニメーションフレーム数
		private const int ANIMATION_MOVE_COUNT = 5; // 移動フレーム数
		//!> アニメーションスケール値
		private const float ANIMATION_SCALE_MAX = 3.0f; // スケール最大値
		private const float ANIMATION_SCALE_MIN = 1.0f;// スケール最小値

		//!> 戻るキー
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.D; //!< グループ

		//--------------------------------------
		//!> メニュー配列
		private static readonly string[] MenuNames =
		{
			Constant.ROOT_PATH_PREFAB + "game_result/popup_homework_result",
			Constant.ROOT_PATH_PREFAB + "common/button_next",
		};
		//--------------------------------------

		//!> そのほか変数
		//---------------------------------------------
		private int  f_missionID = -1; //!< ミッションID
		/// <summary>
		/// After InitParam, exactly one entry is true.
		/// </summary>
		private bool[] f_buttonEnable = new bool[BUTTON_NUM];

		//---------------------------------------------
		//! 更新
		public override void OnUpdate()
		{
			base.OnUpdate();

			switch(GetPhase())
			{
			case PHASE_IDLE://!<なんもしてない
				break;
			case PHASE_ANIMATION://!< 報酬アニメーション中
				_Animation();
				break;
			}
		}

		//---------------------------------------------
		//!@brief	ポップアップ(デイリーミッション報酬)アニメーション
		private void _Animation()
		{
			// This runs on each update during PHASE_ANIMATION until the stamp has stopped scaling.
			// Then only the button flagged in f_buttonEnable is shown.
			if(!IsScaleMoving(MENU_POP_RESULT, "stamp"))
			{
				for(int i=0;i<BUTTON_NUM;i++)
				{
					if(f_buttonEnable[i])
					{
						switch(i)
						{
						case BUTTON_CLOSE://!<閉じるボタン
							Show(MENU_POP_RESULT, MenuSprite.BUTTON_CLOSE);
							break;
						case BUTTON_NEXT:
							Show(MENU_BUTTON_NEXT, MenuNames[MENU_BUTTON_NEXT]);
							break;
						}
					}
				}

				EnableButton();
				// Returning to idle makes this reveal happen once.
				SetPhase(PHASE_IDLE);
			}
		}

		//---------------------------------------------
		// メニューの初期化が終了したコールバック
		protected override void OnReady()
		{
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("DailyMissionPop");
		}

		//----------------------------------------------------------------------------
		// メニュー読み込み開始のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);
		}

		//----------------------------------------------------------------------------
		// メニュー読み込み終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLoaded(int groupNo)
		{
			Init();
			ShowBase();
			Open();
		}

		//----------------------------------------------------------------------------
		// メニュー表示終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnOpened(int groupNo)
		{
			sound.effect.PlayOneShot(Constant.JINGLE_DAILY_CLEAR);

			Show(MENU_POP_RESULT, "stamp");
			// Init set the stamp to scale 3 in x and y; this moves it to 1 over
			// ANIMATION_MOVE_COUNT (5) steps.
			MoveScale(ANIMATION_SCALE_MIN, ANIMATION_SCALE_MIN, ANIMATION_SCALE_MIN, ANIMATION_MOVE_COUNT, Mathf.InterpolationMode.Add, Mathf.InterpolationLoopType.None, 0, 0, "stamp");
			// Input stays off until _Animation finishes.
			DisableButton();

			SetPhase(PHASE_ANIMATION);
		}

		//----------------------------------------------------------------------------
		// メニュー閉じ終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLastClosed()
		{
			Exit();
		}

		//----------------------------------------------------------------------------
		// ボタン決定時のコールバック
		// buttonName: ボタン名称
		//----------------------------------------------------------------------------
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// spriteIndex is the menu index: 0 is the result popup with its close button, and 1 is
			// the next button prefab. Both end the popup the same way.
			switch(spriteIndex)
			{
			case BUTTON_CLOSE://!<閉じる
                
				EndProcessing();
                DisableButton();
                break;
			case BUTTON_NEXT://!<次へ
				
				EndProcessing();
                DisableButton();
				break;
			}
		}

		//----------------------------------------------------------------------------
		// 戻るキーのコールバック
		//----------------------------------------------------------------------------
		protected override void OnBackKey()
		{
			// Only the offered button's behaviour runs: close plays the cancel sound, next plays
			// the decision sound, and both end the popup.
			for(int i=0;i<BUTTON_NUM;i++)
			{
				if(f_buttonEnable[i])
				{
					switch(i)
					{//戻るの挙動
					case BUTTON_CLOSE://!<閉じる
						sound.effect.PlayOneShot(Constant.SE_CANCEL);
						EndProcessing();
						break;
					case BUTTON_NEXT://!<次へ
						sound.effect.PlayOneShot(Constant.SE_DECISION0);
						EndProcessing();
						break;
					}
				}
			}
		}

		/* メソッド ---------------------------------------------------------------*/

		private void Init()
		{
			SetData(MenuNames, 0);
			DailyMissionInfo missionInfo = Data.GetDailyMissionInfo(f_missionID);

			// Z設定
			SetDepth(RP_DAILY_MISSION + 0, -1);
			SetDepth(RP_DAILY_MISSION + 15, MENU_POP_RESULT);
			SetDepth(RP_DAILY_MISSION + 10, MENU_POP_RESULT, "transform");
			SetDepth(RP_DAILY_MISSION + 5, MENU_POP_RESULT, "base");
			// The close button sits one above the result popup's own depth of RP_DAILY_MISSION +
			// 15.
			SetDepth(GetDepth(MENU_POP_RESULT) + 1, MENU_POP_RESULT, MenuSprite.BUTTON_CLOSE);
			SetDepth(RP_DAILY_MISSION + 1, MENU_BUTTON_NEXT);
			//!< 上書き用
			SetScale(ANIMATION_SCALE_MAX, ANIMATION_SCALE_MAX, ANIMATION_SCALE_MIN, MENU_POP_RESULT, "stamp");

			//<! 補正
			SetCorrectionMode(GraphicObject.CorrectionMode.Bottom, MENU_BUTTON_NEXT);//!NEXTボタン補正

			if(missionInfo != null)
			{
				// テキストの設定
				SetText(missionInfo.name, MENU_POP_RESULT, "text_homework");
			}

			Hide(MENU_POP_RESULT, "stamp");
			Hide(MENU_POP_RESULT, MenuSprite.BUTTON_CLOSE);
			Hide(MENU_BUTTON_NEXT, MenuNames[MENU_BUTTON_NEXT]);
		}

		// 終了処理
		private void EndProcessing()
		{
			HideBase();
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
			Close();
		}

		/* パラメータ -------------------------------------------------------------*/

		//---------------------------------------------
		/*!
			@brief	パラメータの初期化
			@param	missionID				ミッションID
			@param 	showButtonType	ボタン表示タイプ
		*/
		//---------------------------------------------
		public void InitParam(int missionID, int showButtonType)
		{
			for(int i=0;i<BUTTON_NUM;i++)
			{
				f_buttonEnable[i] = false;
			}

			// showButtonType must be BUTTON_CLOSE (0) or BUTTON_NEXT (1); any other value is
			// outside the array.
			f_buttonEnable[showButtonType] = true;
			f_missionID = missionID;
			// Load comes after the flags and ID are set because Init and _Animation read them.
			Load();
		}
	}
}
