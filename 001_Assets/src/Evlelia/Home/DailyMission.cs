/*
 * Shows today's daily mission, its reward and the player's progress. OnReady turns off the back
 * key and requests DailyData from the server. The response handler stores the mission ID and score
 * and only then calls Load, so the menu is built after the data arrives. OnLoaded runs Init, which
 * looks up the mission, builds the reward and progress texts and picks the cleared or in-progress
 * message, then opens the menu. OnOpened starts a coroutine that loads the reward icon and turns
 * input back on. The close button and the back key both end through EndProcessing, and
 * OnLastClosed stops the coroutine and exits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Evlelia
{
	//!=============================================================================
	//! デイリーミッション
	//!=============================================================================
	public class DailyMission : MenuEx
	{
		public const int TYPE_HOME  = 0;
		public const int TYPE_OTHER = 1;

		//!> メニュー
		private const int MENU_UI_CENTER = 0;
		private const int MENU_NAVI      = 1;  //!< ナビ
        private const int MENU_NUM       = 2;  //!< メニューの数
		//--------------------------------------
		private const int SYSTEM_TEXT_ID_COIN_NUM 	= 101010;	//!< コイン[num]枚
		private const int SYSTEM_TEXT_ID_GOLD_NUM 	= 101020;	//!< ゴールド[num]枚
		private const int SYSTEM_TEXT_ID_ITEM_NUM 	= 101030;	//!< チケット[num]枚
		private const int SYSTEM_TEXT_ID_STAMINA_NUM = 101040;	//!< スタミナ[num]
		//--------------------------------------
		private const int SYSTEM_TEXT_ID_SERIF      = 200000;	//!<まだ途中時のセリフ
		private const int SYSTEM_TEXT_ID_COUNT      = 200010;	//!<今クリアしてる最終値/ミッションのクリア値
		private const int SYSTEM_TEXT_ID_SERIF_CLEAR= 200030;	//!<クリア

		//!> 戻るキー
		private const Task.BackKeyGroup BACK_KEY_GROUP = Task.BackKeyGroup.B; //!< グループ
		//!> リソース名
		//--------------------------------------
		private static readonly string[] MenuNames =
		{
			Constant.ROOT_PATH_PREFAB + "dailymission/popup_dailymission",
			Constant.ROOT_PATH_PREFAB + "dailymission/popup_dailymission_navi",
		};
		//--------------------------------------

		//!> そのほか変数
		//---------------------------------------------
		private int	 f_achievedValue = 0;//!< 達成した数値
		private int  f_targetValue   = 0;//!< 目標の数値
		/// <summary>
		/// Init sets this reward icon path and LoadRewardTexture reads it. It stays empty when no
		/// icon is found.
		/// </summary>
		private string f_textureName = string.Empty;
		/// <summary>
		/// This stays -1 until the DailyData response sets it.
		/// </summary>
		private int  f_missionID     = -1; //!< ミッションID
		// メソッド ---------------------------------------------------------------

		//---------------------------------------------
		// メニューの初期化が終了したコールバック
		protected override void OnReady()
		{
			SetBackKeyGroup(BACK_KEY_GROUP);
			// The back key stays off until OnOpened, so it cannot act while the request and load
			// are pending.
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("DailyMission");

			// Loading starts from the response handler, not here.
			ConnectDailyData();
		}

		//----------------------------------------------------------------------------
		// メニュー読み込み開始のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames, this);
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
			// The coroutine is started by name so that OnLastClosed can stop it by the same name.
			StartCoroutine("LoadRewardTexture");
			EnableButton();
			Task.EnableBackKey(BACK_KEY_GROUP);
		}

		//----------------------------------------------------------------------------
		// メニュー閉じ終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLastClosed()
		{
			StopCoroutine("LoadRewardTexture");
			Exit();
		}

		//----------------------------------------------------------------------------
		// API受信イベント終了時のコールバック
		// apiType: API種別
		// apiBase: APIインスタンス
		// 戻り値:  なし
		//----------------------------------------------------------------------------
		protected override void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase)
		{
			switch(apiType)
			{
			case Network.ApiType.DailyData:			// DailyData
				Api.DailyData dailyData = (Api.DailyData)apiBase;
				f_missionID 		= dailyData.response.dailyMissionId;
				f_achievedValue	= dailyData.response.score;
				// Load is called only after both fields are set, because Init reads them.
				Load();
				break;
			}
		}

		//--------------------------------------------------------------------------
		// API受信エラー終了時のコールバック
		// apiType: API種別
		// apiBase: APIインスタンス
		// 戻り値:  なし
		//--------------------------------------------------------------------------
		protected override void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase)
		{
			switch(apiType)
			{
			case Network.ApiType.DailyData:			// DailyData
				Api.DailyData dailyData = (Api.DailyData)apiBase;
				// Only the listed error codes exit. Any other DailyData error is ignored here, and
				// no Load follows.
				Network.ErrorCode errorCode = Network.GetErrorCode(dailyData);
				switch(errorCode)
				{
				case Network.ErrorCode.SystemError:
				case Network.ErrorCode.ParamInvalid:
				case Network.ErrorCode.UrlNotExists:
				case Network.ErrorCode.EncodeInvalidFormat:
				case Network.ErrorCode.ParamSizeOver:
				case Network.ErrorCode.Authentication:
					Exit(); // アプリ終了
					break;
				}
				break;
			}
		}

		#region	ButtonDecided

		//----------------------------------------------------------------------------
		// ボタン決定時のコールバック
		// buttonName: ボタン名称
		//----------------------------------------------------------------------------
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Only the close button on the central popup is handled; every other button does
			// nothing.
			switch(spriteIndex)
			{
			case MENU_UI_CENTER:
				switch(buttonName)
				{
				case "button_close":
					EndProcessing();
					break;
				}
				break;
			}
		}

		#endregion
		//----------------------------------------------------------------------------
		// 戻るキーのコールバック
		//----------------------------------------------------------------------------
		protected override void OnBackKey()
		{
			// The back key plays the cancel sound and then ends the same way as the close button.
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			EndProcessing();
		}

		//----------------------------------------------------------------------------
		// 初期化
		//----------------------------------------------------------------------------
		private void Init()
		{
			SetData(MenuNames, 0);
			// This may be null, in which case the reward text stays empty, the target stays 0 and
			// the mission name is not set.
			DailyMissionInfo missionInfo = Data.GetDailyMissionInfo(f_missionID);

			// Z設定
			SetDepth(RP_DAILY_MISSION+0,	-1);
			// Depths rise from RP_DAILY_MISSION: the central popup at +1, its close button and
			// text at +2, and the navigator at +3 on top.
			SetDepth(RP_DAILY_MISSION+1, 	MENU_UI_CENTER,MenuNames[MENU_UI_CENTER]);
			SetDepth(RP_DAILY_MISSION+2,	MENU_UI_CENTER,MenuSprite.BUTTON_CLOSE);
			SetDepth(RP_DAILY_MISSION+3, 	MENU_NAVI		  ,MenuNames[MENU_NAVI]);
			SetDepth(RP_DAILY_MISSION+2,	MENU_UI_CENTER,"text");

			f_targetValue = 0;
			string reward = string.Empty;
			if(missionInfo != null)
			{
				switch(missionInfo.rewardType)
				{
					// Each reward type sets the icon path and the reward text. Coin, gold, ticket
					// and stamina rewards fill the num placeholder with rewardValue, so a value of
					// 100 replaces num with 100. A character reward shows the character's name
					// instead.
					case Define.RewardType.Character:

						{
							CharacterInfo info = Data.GetCharacterInfo(missionInfo.rewardID);
							RewardIconInfo icon = Data.GetRewardIconInfo((int)Define.RewardType.Character);

							f_textureName = "Textures/" + icon.dailyMissionPath;
							if(info != null)
								reward = info.name;

						} break;
					case Define.RewardType.Coin:
						{
							RewardIconInfo icon = Data.GetRewardIconInfo((int)Define.RewardType.Coin);
							f_textureName = "Textures/" + icon.dailyMissionPath;
							reward = Data.GetSystemText(""+SYSTEM_TEXT_ID_COIN_NUM);
							reward = Data.ReplaceString(reward, "num", ""+missionInfo.rewardValue);
						} break;
					case Define.RewardType.Gold:
						{
							RewardIconInfo icon = Data.GetRewardIconInfo((int)Define.RewardType.Gold);
							f_textureName = "Textures/" + icon.dailyMissionPath;
							reward = Data.GetSystemText(""+SYSTEM_TEXT_ID_GOLD_NUM);
							reward = Data.ReplaceString(reward, "num", ""+missionInfo.rewardValue);
						} break;
					// An item reward takes its icon from the item's own entry, so an unknown item
					// leaves f_textureName unchanged.
					case Define.RewardType.Item:
						{
							ItemInfo	info = Data.GetItemInfo(missionInfo.rewardID);
							if(info != null)
								f_textureName = "Textures/" + info.iconFilePath;
							reward = Data.GetSystemText(""+SYSTEM_TEXT_ID_ITEM_NUM);
							reward = Data.ReplaceString(reward, "num", ""+missionInfo.rewardValue);
						} break;
					case Define.RewardType.Stamina:
						{
							RewardIconInfo icon = Data.GetRewardIconInfo((int)Define.RewardType.Stamina);
							f_textureName = "Textures/" + icon.dailyMissionPath;
							reward = Data.GetSystemText(""+SYSTEM_TEXT_ID_STAMINA_NUM);
							reward = Data.ReplaceString(reward, "num", ""+missionInfo.rewardValue);
						} break;
				}

				List<DailyMissionInfo.Achieve> infos = missionInfo.achieves;
				// Only the first achievement in the list sets the target.
				DailyMissionInfo.Achieve 		achieve = infos[0];
				if(achieve != null)
				{
					f_targetValue = achieve.value;
				}
			}

			string description = string.Empty;
			// With a target of 0, any score counts as cleared. The stamp stays visible only for a
			// cleared mission.
			if(f_achievedValue >= f_targetValue)
			{
				description = Data.GetSystemText(""+SYSTEM_TEXT_ID_SERIF_CLEAR);
			}else{
				description = Data.GetSystemText(""+SYSTEM_TEXT_ID_SERIF);
				Hide(MENU_UI_CENTER,"stamp");
			}

			// For example, a score of 3 against a target of 5 puts 3 into achieveCount and 5 into
			// clearCount.
			string count = Data.GetSystemText(""+SYSTEM_TEXT_ID_COUNT);
			count = Data.ReplaceString(count, "achieveCount", ""+f_achievedValue);
			count = Data.ReplaceString(count, "clearCount", ""+f_targetValue);

			// テキストの設定
			SetText(description, MENU_NAVI,    MenuSprite.TEXT_1);
			SetText(count,       MENU_UI_CENTER,MenuSprite.TEXT_COUNT);
			SetText(reward,      MENU_UI_CENTER,MenuSprite.TEXT_REWARD);

			if(missionInfo!=null)
				SetText(missionInfo.name,  MENU_UI_CENTER, MenuSprite.TEXT_1);

			// The icon stays hidden until LoadRewardTexture has assigned it.
			Hide(MENU_UI_CENTER, "textures_item_icon");
		}

		//----------------------------------------------------------------------------
		// 終了処理
		//----------------------------------------------------------------------------
		private void EndProcessing()
		{
			// Buttons and the back key are turned off before Close, so no further input arrives
			// during closing.
			HideBase();
			DisableButton();
			Task.DisableBackKey(BACK_KEY_GROUP);
			Close();
		}

		//--------------------------------------------------------------------------
		// 報酬スプライト読み込み
		//--------------------------------------------------------------------------
		private IEnumerator LoadRewardTexture()
		{
			// With no path, the icon slot is shown without a texture being set.
			if(!string.IsNullOrEmpty(f_textureName))
			{
				resourceLoader.LoadRsTexture(f_textureName, this);

				// This polls once per frame until the resource store reports the texture. If it
				// never arrives, the loop runs until OnLastClosed stops it.
				while(!resource.ExistsRsTexture(f_textureName))
					yield return null;

				// スプライトの設定
				SetTexture(f_textureName, MENU_UI_CENTER, "textures_item_icon");
			}

			Show(MENU_UI_CENTER, "textures_item_icon");
		}

		//
		// API接続
		private void ConnectDailyData()
		{
			// The reply is handled in OnConnectEventEnded or OnConnectEventErrored.
			Api.DailyData dailyData = new Api.DailyData();
			ConnectEvent(dailyData);
		}
	}
}
