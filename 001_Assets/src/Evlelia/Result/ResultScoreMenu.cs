/*
 * Shows the score result. OnReady loads the popup and a hidden next button, and callers set the
 * score, high score and mission rewards. OnUpdate then runs a count-up phase and an event phase.
 * The count-up raises the shown score each frame, or jumps to the final score on a touch, and
 * flags a new high score. In the event phase, new clear marks appear at phase time 10 and the next
 * button at 20. Reward icons load through the LoadIconTexture coroutine, and f_decidedMenuItem
 * tells the caller whether next or detail was chosen.
 */
using UnityEngine;


namespace Evlelia
{
	///------------------------------------------------------
	/// リザルト表示用メニュー.
	///------------------------------------------------------
	public class ResultScoreMenu : MenuEx
	{
		//--------------------------------------------
		// inner classes
		//--------------------------------------------

		private  class IconData
		{
			public int			itemID;
			public string		textureName;
			public MenuSprite	targetSprite;
			public string		targetPartsName;
			public bool			loaded;
		}


		//-----------------------------------
		// Constant.
		//-----------------------------------
		/// <summary>次へメニュー項目.</summary>
		public const int MENU_ITEM_NEXT = 0;
		/// <summary>
		/// Set when the button named BUTTON_NAME_DETAIL is decided.
		/// </summary>
		public const int MENU_ITEM_DETAIL = 1;
		/// <summary>メニューファイル名.</summary>
		public static readonly string[] MenuFileNames1 = {
			"MenuPrefabs/game_result/popup_game_result_4",
		};
		public static readonly string[] MenuFileNames2 = {
			"MenuPrefabs/game_result/popup_game_result_5",
		};

		// Button index.
		/// <summary>次へボタンインデックス.</summary>
		private const int			BUTTON_NEXT		= 0;
		/// <summary>ボタン数.</summary>
		private const int			BUTTON_NUM		= 1;

		/// <summary>カウントアップ時間.</summary>
		private const int			COUNT_UP_TIME			= 60;		// 時間変更するとスコア初期値も変更する必要あり（DungeonManager.cs)

		/// <summary>ボタンメニューファイル名.</summary>
		private static readonly string[] ButtonMenuNames = { 
			"MenuPrefabs/common/button_next",
		};

		/// <summary>詳細ボタン名.</summary>
		private static readonly string BUTTON_NAME_DETAIL = "button_detail";

		/// <summary>
		/// Phase numbers that OnUpdate switches on: the score count-up first, then the timed reveal
		/// events.
		/// </summary>
		private const int		PHASE_COUNTUP			= 0;
		private const int		PHASE_EVENT				= 1;


		//-----------------------------------
		// Variable.
		//-----------------------------------
		/// <summary>ボタン用スプライト配列.</summary>
		private MenuSprite[]		f_buttonSprites;
		/// <summary>最後に開いたメニュー.</summary>
		private int					f_nowOpenedMenu = -1;
		/// <summary>EXPゲージMAX.</summary>
		private int					f_expMax;
		/// <summary>アイコンデータ.</summary>
		private System.Collections.Generic.List<IconData> f_iconDataList = new System.Collections.Generic.List<IconData>();
		/// <summary>スコア.</summary>
		private long				f_score;
		/// <summary>
		/// f_highScore is compared with f_score when counting ends; f_tempScore is the value shown
		/// while counting up toward f_score.
		/// </summary>
		private long				f_highScore;
		private long				f_tempScore;
		/// <summary>ステージミッション状態.</summary>
		private ServerSaveData.StageMissionStatus	f_missionStatus;



		protected override void OnReady()
		{
			SetName("ResultScoreMenu");
			SetData("MenuPrefabs/game_result/popup_game_result_4", 0, true, true, true);
			// The three reward icon slots stay hidden until LoadIconTexture fills them.
			f_menuSprites[0].Hide("null_item_icon_1");
			f_menuSprites[0].Hide("null_item_icon_2");
			f_menuSprites[0].Hide("null_item_icon_3");
			CreateNextButton();
		}

		//---------------------------------------------
		// callbacks
		//---------------------------------------------
		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
			f_menuSprites[0].Hide("balloon_newscore");
			// -1 means nothing is chosen yet; input stays off until ShowNextButton.
			f_decidedMenuItem = -1;
			DisableButton(-1);
		}

		protected override void OnOpened(int groupNo)
		{
			f_nowOpenedMenu = groupNo;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			switch (GetPhase())
			{
			case PHASE_COUNTUP:
				_CountUp();
				break;
			case PHASE_EVENT:
				_Event();
				break;
			}
		}

		private void _CountUp()
		{
			if ( f_tempScore < f_score )
			{
				// Steps by a sixtieth of the score, at least 1, e.g. 12345 steps by 205 and is
				// reached on the 61st frame, then clamped; the minimum of 1 keeps scores under 60
				// moving.
				f_tempScore += System.Math.Max(1L, f_score / COUNT_UP_TIME);

				if ( input.touchPanel.GetTouchStatus() == TouchPanel.TouchStatus.Began )
				{
					// A fresh touch skips straight to the final score.
					f_tempScore = f_score;
				}

				if ( f_tempScore >= f_score )
				{
					f_tempScore = f_score;

					// ハイスコアなら
					if ( f_score > f_highScore )
					{
						// ハイスコアの吹き出し表示
						f_menuSprites[0].Show("balloon_newscore");
						// ハイスコアサウンドをならす
						sound.effect.PlayOneShot(Constant.SE_HIGH_SCORE);

						// ディクリメントを止めて新記録のスコアをガツンと表示
						f_menuSprites[0].SetText( GetScoreText(f_score) , "text_score_2" );
					}
					else
					{
						// The score did not beat the stored high score (an equal score counts as
						// not new), so the plain score sound plays.
						sound.effect.PlayOneShot(Constant.SE_SCORE);
					}

					SetPhase(PHASE_EVENT);
				}

				// カウントアップ音を1秒に20回鳴らす
				if ( GetPhaseTime() % (60 / 20) == 0 )
				{
					// Plays on phase frames that are multiples of 3, on channel B.
					sound.effect.Play(Constant.SE_POINT_UP, 0, false, 0, 1f, 1f, 0f, Sound.Effect.Channel.B);
				}

				f_menuSprites[0].SetText( GetScoreText(f_tempScore) , "text_score_1" );
			}
			else
			{
				// Covers a score already reached, such as 0, by going straight to the event phase.
				f_menuSprites[0].SetText( GetScoreText(f_tempScore) , "text_score_1" );
				SetPhase(PHASE_EVENT);
			}
		}

		private void _Event()
		{
			// カウントアップが終わると4枠すべての把握ができたと思われるので、ミッションクリアマーク表示
			if ( GetPhaseTime() == 10 )
			{
				// Uses the status stored by SetStageMissionReward, which must run before phase
				// time 10; a mark appears only for missions cleared in this play and not cleared
				// before.
				for (int i = 0 ; i < f_missionStatus.missionStatusList.Count ; ++ i)
				{
					var missionStatus = f_missionStatus.missionStatusList[i];
					if ( 
						Work.game.IsStageMissionClear(missionStatus.ID) && 
						Work.game.IsStageMissionAlreadyClear(missionStatus.ID) == false )
					{			// クリアしており、クリアしていなかったミッションだったら
						f_menuSprites[0].Show("clear_mission_" + (i + 1));
					}
				}
				sound.effect.PlayOneShot(Constant.SE_SET);
			}

			if ( GetPhaseTime() == 20 )
			{
				// Shows the button and enables input together.
				ShowNextButton();
			}
		}

		protected override void OnClosed(int groupNo)
		{
			f_buttonSprites[0].Hide();
			f_menuSprites[groupNo].Hide();
			// Stops by name because the coroutine was started by name.
			StopCoroutine("LoadIconTexture");
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			DisableButton(-1);
			// Only the detail button records a choice here; other names leave the -1 set in
			// OnOpen.
			if (buttonName == BUTTON_NAME_DETAIL) {
				f_decidedMenuItem = MENU_ITEM_DETAIL;
			}
		}

		protected override void OnButtonDecided(GameObject buttonObject)
		{
			GameObject parent = buttonObject.transform.parent.gameObject;
			GameObject grandParent = parent.transform.parent.gameObject;
			switch (grandParent.name) {
			case "button_next":
				// Records "next" before closing so the caller sees it once closed.
				f_decidedMenuItem = MENU_ITEM_NEXT;
				Close(f_nowOpenedMenu);
				break;
			default:
				break;
			}
		}

		public void SetScore(int score)
		{
			f_score = score;
		}

		public void SetHighScore(long highScore)
		{
			f_highScore = highScore;
			// Shown at once; on a new high score, _CountUp later overwrites text_score_2 with the
			// new score.
			f_menuSprites[0].SetText( GetScoreText(f_highScore) , "text_score_2" );
		}

		public void SetStageMissionReward(ServerSaveData.StageMissionStatus status)
		{
			f_iconDataList.Clear();
			f_missionStatus = status;
			for (int i = 0; i < status.missionStatusList.Count; ++i)
			{
				var status_mission= status.missionStatusList[i];
				var type = status_mission.rewardType;
				var itemNum = status_mission.numRewards;
				var itemID = status_mission.rewardID;

				var iconData = new IconData();
				// Each mission's reward count goes into the "{num}" placeholder.
				var text = Data.GetSystemText("390020");
				text = text.Replace("{num}", "" + itemNum);

				// Hides the mark for missions not cleared before; _Event shows it if they are
				// cleared in this play.
				if ( Work.game.IsStageMissionAlreadyClear(status_mission.ID) == false )
				{
					f_menuSprites[0].Hide("clear_mission_" + (i+1));
				}
				f_menuSprites[0].SetText(text, "text_item_" + (i+1));

				switch ((Define.RewardType)type)
				{
					case Define.RewardType.Fish:
						RewardIconInfo fishIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Fish );
						iconData.textureName = "Textures/" + fishIconInfo.dailyMissionPath;
						break;
					case Define.RewardType.Item:
						ItemInfo itemInfo = Data.GetItemInfo(itemID);
						iconData.itemID = itemID;
						iconData.textureName = "Textures/" + itemInfo.iconFilePath;
						break;
					case Define.RewardType.Coin:
						RewardIconInfo coinIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Coin );
						iconData.textureName = "Textures/" + coinIconInfo.dailyMissionPath;
						break;
					case Define.RewardType.Gold:
						RewardIconInfo moneyIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Gold );
						iconData.textureName = "Textures/" + moneyIconInfo.dailyMissionPath;
						break;
					case Define.RewardType.Stamina:
						RewardIconInfo gutsIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Stamina );
						iconData.textureName = "Textures/" + gutsIconInfo.dailyMissionPath;
						break;
				}

				iconData.targetSprite = f_menuSprites[0];
				// Slot i + 1 matches the text_item and clear_mission parts of the same mission.
				iconData.targetPartsName = "null_item_icon_" + (i + 1);
				f_menuSprites[0].Hide("null_item_icon_" + (i + 1));
				f_iconDataList.Add(iconData);
			}
			// Hides clear marks for slots past the list, up to the third.
			for (int i = status.missionStatusList.Count; i < 3; ++i)
			{
				f_menuSprites[0].Hide("clear_mission_" + (i+1));
			}

			var stageMissionStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
			// Caps mission labels at three, even if the list is longer.
			for (int i = 0 ; i < System.Math.Min(3, stageMissionStatus.missionStatusList.Count) ; ++ i)
			{
				var missionStatus = stageMissionStatus.missionStatusList[i];
				var missionInfo = Data.GetStageMissionInfo(missionStatus.ID);
				f_menuSprites[0].SetText(missionInfo.name, "text_mission_" + (i+1));
			}

			StartCoroutine("LoadIconTexture");
		}

		/// <summary>
		/// スコアをコンマ付きのcharにして返す
		/// </summary>
		/// <returns>返す文字列</returns>
		/// <param name="score">Score.</param>
		private string GetScoreText(long score){
			string ret_n = string.Empty;
			string m = string.Empty;
			string k = string.Empty;
			string scoreStr = string.Empty;

			// Inserts thousands separators with zero-padded groups, e.g. 1234567 gives
			// "1,234,567", 45678 gives "45,678" and 999 stays "999".
			if( score > 999999){
				ret_n = ""+ score / 1000000;
				m = string.Format("{0:D3}",score%1000000/1000);
				k = string.Format("{0:D3}",score%1000);
				scoreStr = ret_n + "," + m +"," + k;

			}else if( score > 999 ){
				m = ""+ (score%1000000/1000);
				k = string.Format("{0:D3}",score%1000);
				scoreStr = m + "," + k;
			}else{
				k = ""+ (score%1000);
				scoreStr = k;
			}
			return scoreStr;
		}

		/// <summary>
		/// 次へボタンの生成.
		/// </summary>
		private void CreateNextButton()
		{
			f_buttonSprites = new MenuSprite[BUTTON_NUM];
			for (int i = 0 ; i < BUTTON_NUM ; ++ i) {
				f_buttonSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
				f_buttonSprites[i].SetData(ButtonMenuNames[i]);
				f_buttonSprites[i].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom);
				f_buttonSprites[i].SetName("button_next");
				f_buttonSprites[i].SetDepth(200);
				f_buttonSprites[i].Hide();

				// Clicks on this child reach OnButtonDecided(GameObject), which matches its
				// grandparent's name.
				GameObject buttonObject = f_buttonSprites[i].GetGameObject("button");
				var nguiButtonEvent = buttonObject.AddComponent(typeof(NGUIButtonEvent)) as NGUIButtonEvent;
				nguiButtonEvent.SetCallbackObject(this.gameObject);
			}
		}

		public void ShowNextButton(int index = -1)
		{
		    f_buttonSprites[0].Show();
		   	EnableButton(-1);
		}

		/// <summary>
		/// Loads entries in list order, waiting a frame at a time until each texture exists.
		/// </summary>
		private System.Collections.IEnumerator LoadIconTexture()
		{
			for (int i = 0; i < f_iconDataList.Count; i++)
			{
				var textureName = f_iconDataList[i].textureName;

				resourceLoader.LoadRsTexture(textureName, this);

				while (!resource.ExistsRsTexture(textureName))
				{
					yield return null;
				}
				var sprite = f_iconDataList[i].targetSprite;
				// Only entries with a target sprite get the texture applied and their slot shown.
				if ( sprite != null )
				{
					sprite.Show();
					sprite.SetTexture(textureName, f_iconDataList[i].targetPartsName);
					// NGUI上で上手くスケールしないようなので、再表示して調整させる
					sprite.Show(f_iconDataList[i].targetPartsName);
				}
			}
			yield break;
		}

	}
}
