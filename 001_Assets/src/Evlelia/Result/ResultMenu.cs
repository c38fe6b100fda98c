/*
 * Drives the stage result popups. OnReady picks the base prefab by the stage's mission stamp name
 * and builds a hidden next button, Create adds the group 1 or 2 prefab, and callers fill sprites
 * through the setters, which index f_menuSprites[0], [1] and [2] directly. Reward and drop icons
 * are queued as IconData in f_iconDataList and loaded in order by the LoadIconTexture coroutine,
 * which OnClosed stops. Clicks on the next button arrive through NGUIButtonEvent and close the
 * last opened group. The end of the daily mission pop is recorded in f_dailyMissionPopClosed so
 * the caller can poll for it.
 */
using UnityEngine;


namespace Evlelia
{
	///------------------------------------------------------
	/// リザルト表示用メニュー.
	///------------------------------------------------------
	public class ResultMenu : MenuEx
	{
		//--------------------------------------------
		// inner classes
		//--------------------------------------------
		/// <summary>
		/// アイコンデータ
		/// </summary>
		private class IconData
		{
			/// <summary>
			/// textureName is the resource path LoadIconTexture waits for; a null targetSprite
			/// means the texture is only loaded, not applied; itemID is filled only for Item
			/// rewards.
			/// </summary>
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
		public static readonly int MENU_ITEM_NEXT = 0;
		/// <summary>メニューファイル名.</summary>
		public static readonly string[] MenuFileNames1 = {
			"MenuPrefabs/game_result/popup_game_result_2",
		};
		/// <summary>
		/// Prefab list added as group 2 by Create(2); MenuFileNames1 is group 1.
		/// </summary>
		public static readonly string[] MenuFileNames2 = {
			"MenuPrefabs/game_result/popup_homework_result",
		};

		// Button index.
		/// <summary>次へボタンインデックス.</summary>
		private const int			BUTTON_NEXT		= 0;
		/// <summary>ボタン数.</summary>
		private const int			BUTTON_NUM		= 1;

		//CharaBg
		private const int			MENU_BG_RESULT_1		= 0;
		private const int			MENU_BG_RESULT_2		= 1;
		private const int			MENU_BG_RESULT_3		= 2;

		/// <summary>ボタンメニューファイル名.</summary>
		private static readonly string[] ButtonMenuNames = { 
			"MenuPrefabs/common/button_next",
		};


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
		/// <summary>ドロップアイコン用スプライト配列.</summary>
		private MenuSprite[]		f_dropIconSprites;
	/// <summary>
	/// Created by OpenDailyMissionPop through CreateEvent.
	/// </summary>
	private  DailyMissionPop		f_dailyMissionPop;
	/// <summary>
	/// Cleared when the pop opens and set in OnEventEnded when the "DailyMissionPop" task ends;
	/// read through GetDailyMissionPopClosed.
	/// </summary>
	private  bool					f_dailyMissionPopClosed = false;

	/// <summary>
	/// Supplied by SetDailyMissionID and reset to -1 once passed to the pop.
	/// </summary>
	private int						f_dailyMissionID = -1;

	/// <summary>
	/// Last level drawn by SetPlayerLevel; starts at 0, so the first scaled call with a level above
	/// 0 animates.
	/// </summary>
	private	int						f_playerLevel = 0;


		protected override void OnReady()
		{
			SetName("ResultMenu");
			StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
			// Stages whose stamp name is "shuriken" use the result_1 prefab; every other stage
			// uses result_3.
			if (stageInfo.missionStampName == "shuriken") {
				SetData("MenuPrefabs/game_result/popup_game_result_1", 0, true, true, true);
			} else {
				SetData("MenuPrefabs/game_result/popup_game_result_3", 0, true, true, true);
			}
			// The button starts hidden; ShowNextButton or OnTutorialPageEnded reveals it.
			CreateNextButton();
		}

		//---------------------------------------------
		// callbacks
		//---------------------------------------------
		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
			if (groupNo == 0) {
				// The reward icon slot stays hidden until LoadIconTexture applies its texture and
				// shows it.
				f_menuSprites[0].Hide("null_item_icon");
			}
		}

		protected override void OnOpened(int groupNo)
		{
			EnableButton(-1);
			// Stored so the next button closes whichever group opened last.
			f_nowOpenedMenu = groupNo;
		}

		protected override void OnClosed(int groupNo)
		{
			f_buttonSprites[0].Hide();
			f_menuSprites[groupNo].Hide();
			// Reports "next" to the caller whichever group closed.
			f_decidedMenuItem = MENU_ITEM_NEXT;
			// The coroutine was started by name, and Unity's string form of StopCoroutine only
			// stops coroutines started that way.
			StopCoroutine("LoadIconTexture");
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Panel buttons only disable input; the next button is handled by the GameObject
			// overload below.
			DisableButton(-1);
		}

		protected override void OnButtonDecided(GameObject buttonObject)
		{
			// The clicked object is the "button" child; its grandparent is matched by the name
			// CreateNextButton gives the sprite.
			GameObject parent = buttonObject.transform.parent.gameObject;
			GameObject grandParent = parent.transform.parent.gameObject;
			switch (grandParent.name) {
			case "button_next":
				Close(f_nowOpenedMenu);
				break;
			default:
				break;
			}
		}



		/// <summary>
		/// DailyMissionPop終了を記録するコールバック.
		/// </summary>
		protected override void OnEventEnded(string taskName)
		{
			switch (taskName) {
			case "DailyMissionPop":
				f_dailyMissionPopClosed = true;
				break;
			}
		}

		/// <summary>
		/// チュートリアルのページ終了イベント.
		/// </summary>
		/// <param name="tutorialID">Tutorial identifier.</param>
		/// <param name="phaseNo">Phase no.</param>
		protected override void OnTutorialPageEnded(int tutorialID, int phaseNo)
		{
			// Completes the tutorial branch of ShowNextButton by revealing the button after the
			// tutorial page.
			f_buttonSprites[0].Show();
		}

		public void Create(int groupNo)
		{
			// Only groups 1 and 2 add prefabs; any other value does nothing.
			if (groupNo == 1) {
				AddData(MenuFileNames1, 1, true, true, true);
			} else if (groupNo == 2) {
				AddData(MenuFileNames2, 2, true, true, true);
			}
		}

		public void SetShuriken(int shurikenNum)
		{
			// Shows the part named by the count, e.g. 2 shows "shuriken_2".
			string partsName = "shuriken_" + shurikenNum;
			f_menuSprites[0].Show(partsName);
		}

		public void CheckClearMark(int index, bool show)
		{
			string partsName = "shuriken_" + index;
			if (show) {
				f_menuSprites[0].Show(partsName);
			} else {
				f_menuSprites[0].Hide(partsName);
			}
		}

		public void CheckMissionMark(int index)
		{
			// Switches the check part for that mission, e.g. index 1 targets "check_mission_1", to
			// the "icon_check_on" sprite.
			string partsNama = "check_mission_" + index;
			f_menuSprites[0].SetSprite("icon_check_on", partsNama);
		}

		public void ShowStamp()
		{
			f_menuSprites[2].Show("stamp");
			// Shows the stamp part and starts its scale animation toward 1, 1, 1.
			f_menuSprites[2].MoveScale(1, 1, 1f, 5, Evlelia.Mathf.InterpolationMode.Add, Evlelia.Mathf.InterpolationLoopType.None, 0, "stamp");
		}

		public bool IsShownStamp()
		{
			return (!f_menuSprites[2].IsScaleMoving("scale"));
		}

		public void ShowNextButton(int index = -1)
		{
			// The first call (index 0) during tutorial 1 starts tutorial step (1, 17, 1) instead,
			// and the button appears from OnTutorialPageEnded; any other call shows it at once.
			if ( Work.serverSaveData.IsPlayableTutorialID(1) && index == 0 )
			{
				SetTutorialID(1, 17, 1);
			}
			else
			{
			    f_buttonSprites[0].Show();
        }
		}

		public void SetPlayerLevel(int level, bool scaled = false)
		{
			f_menuSprites[1].SetNumberValue(level, MenuSprite.AlignmentType.Right, false, "number_00_4", "user_level");

			// Animates only when scaled is true and the level differs from the last one drawn: the
			// digits jump to scale 2, then move back to 1.
			if ( f_playerLevel != level && scaled )
			{
			  f_menuSprites[1].SetScale(2, 2, 2, "number_00_4");
			  f_menuSprites[1].MoveScale( 1.0f, 1.0f, 1.0f, 15, Evlelia.Mathf.InterpolationMode.Sub, Evlelia.Mathf.InterpolationLoopType.None, 0, "number_00_4");
			}
			f_playerLevel = level;
		}

		public void SetPlayerExp(int value, int max)
		{
			// A max of -1 means a full bar: max becomes value, so the gauge turns all the way.
			if (max == -1) {
				max = value;
			}
			f_expMax = max;
			f_menuSprites[1].SetText("" + value + "/", "text_exp");
			f_menuSprites[1].SetText("" + max, "text_exp_max");
			// The gauge turns 180 degrees for a full bar, offset by 10, e.g. value 50 and max 200
			// give rz 45 and rotation -35; the division is float, so a max of 0 does not throw.
			float rz = 180.0f * value / f_expMax;
			f_menuSprites[1].SetRotation(0, 0, 10 - rz, "gauge");
		}

		/// <summary>
		/// Reuses f_expMax from the two-argument overload, which must run first; until then
		/// f_expMax is 0.
		/// </summary>
		public void SetPlayerExp(int value)
		{
			f_menuSprites[1].SetText("" + value + "/", "text_exp");
			float rz = 180.0f * value / f_expMax;
			f_menuSprites[1].SetRotation(0, 0, 10 - rz, "gauge");
		}

		public void SetClearCoin(int coin)
		{
			var text = Data.GetSystemText("101010");
			// Puts the coin count into the "{num}" placeholder.
			text = text.Replace("{num}", "" + coin);
			f_menuSprites[1].SetText(text, "text_getcoin");
		}

		public void SetStageMissionReward(Define.RewardType type, int itemID, int itemNum)
		{
			// Drops any earlier queue; this method queues exactly one reward icon.
			f_iconDataList.Clear();

			var iconData = new IconData();
			var text = "";
			// Fish keeps empty text, and each non-Fish case below overwrites this with its own
			// template, so the bare count only remains for a type the switch does not handle.
			if (type != Define.RewardType.Fish)
			{
				text += "" + itemNum;
			}
			switch (type)
			{
				case Define.RewardType.Fish:
					RewardIconInfo fishIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Fish );
					iconData.textureName = "Textures/" + fishIconInfo.dailyMissionPath;
					break;
				case Define.RewardType.Item:
					ItemInfo itemInfo = Data.GetItemInfo(itemID);
					iconData.itemID = itemID;
					iconData.textureName = "Textures/" + itemInfo.iconFilePath;
					text = Data.GetSystemText("101030");
					text = text.Replace("{num}", "" + itemNum);
					break;
				case Define.RewardType.Coin:
					RewardIconInfo coinIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Coin );
					iconData.textureName = "Textures/" + coinIconInfo.dailyMissionPath;
					text = Data.GetSystemText("101010");
					text = text.Replace("{num}", "" + itemNum);
					break;
				case Define.RewardType.Gold:
					RewardIconInfo moneyIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Gold );
					iconData.textureName = "Textures/" + moneyIconInfo.dailyMissionPath;
					text = Data.GetSystemText("101020");
					text = text.Replace("{num}", "" + itemNum);
					break;
				case Define.RewardType.Stamina:
					RewardIconInfo gutsIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Stamina );
					iconData.textureName = "Textures/" + gutsIconInfo.dailyMissionPath;
					text = Data.GetSystemText("101040");
					text = text.Replace("{num}", "" + itemNum);
					break;
			}

			var stageMissionStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
			// Reads exactly three entries of the stage's missionStatusList to label text_mission_1
			// through text_mission_3.
			for (int i = 0 ; i < 3 ; ++ i)
			{
				var missionStatus = stageMissionStatus.missionStatusList[i];
				var missionInfo = Data.GetStageMissionInfo(missionStatus.ID);
				f_menuSprites[0].SetText(missionInfo.name, "text_mission_" + (i+1));
			}

			iconData.targetSprite = f_menuSprites[0];
			iconData.targetPartsName = "null_item_icon";
			// The slot stays hidden until LoadIconTexture applies the texture and shows the part
			// again.
			f_menuSprites[0].Hide("null_item_icon");
			f_menuSprites[0].SetText(text, "text_item");

			f_iconDataList.Add(iconData);
			// Started by name so OnClosed can stop it by the same name.
			StartCoroutine("LoadIconTexture");
		}

		public void SetDropItemList(System.Collections.Generic.List<GameResult.RewardItem> itemList)
		{
			f_iconDataList.Clear();

			var grid = f_menuSprites[1].GetParts("grid");
			// Replaced on every call; OpenItem indexes it by each item's position in itemList.
			f_dropIconSprites = new MenuSprite[itemList.Count];
			for (int i = 0; i < itemList.Count; i++)
			{
				//--------------------------------------
				// MenuSpriteを作成.
				//--------------------------------------
				f_dropIconSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
				f_dropIconSprites[i].SetParent(grid);		// NGUIの配下にする
				f_dropIconSprites[i].PlayAnimation("open", true);
				f_dropIconSprites[i].Hide();
				f_dropIconSprites[i].Show();
				// Fish rewards use the chara_icon prefab; all other types use item_icon.
				f_dropIconSprites[i].SetData("MenuPrefabs/game_result/" + (itemList[i].type == Define.RewardType.Fish ? "chara_icon" : "item_icon"));
				f_dropIconSprites[i].PlayAnimation("Idle", true);
				// Depth rises by one per icon, so later icons draw above earlier ones.
				f_dropIconSprites[i].SetDepth(20 + 1 * i, false);
				// 宝箱の場合は金/口
				if (itemList[i].treasureBoxType == Define.TreasureBoxType.GoldMouth)
				{
					// Gold-mouth treasure boxes swap the sprites on parts "1" and "2".
					f_dropIconSprites[i].SetSprite("icon_item03", "1");
					f_dropIconSprites[i].SetSprite("icon_item13", "2");
				}

				//--------------------------------------
				// テクスチャのパスをセット.
				//--------------------------------------
				IconData iconData = new IconData();
				switch (itemList[i].type)
				{
					case Define.RewardType.Fish:
						CharacterInfo charaInfo = Data.GetCharacterInfo(itemList[i].ID);
						iconData.textureName = "Textures/" + charaInfo.iconFilePath;
						// With no target sprite, LoadIconTexture only loads the texture; OpenItem
						// applies it when the item is opened.
						iconData.targetSprite = null;
						iconData.targetPartsName = "textures_item_icon";
						break;
					case Define.RewardType.Item:
						int itemID = itemList[i].ID;
						ItemInfo itemInfo = Data.GetItemInfo(itemID);
						iconData.itemID = itemID;
						iconData.textureName = "Textures/" + itemInfo.iconFilePath;
						iconData.targetSprite = null;
						iconData.targetPartsName = "textures_item_icon";
						break;
					case Define.RewardType.Coin:
						RewardIconInfo coinIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Coin );
						iconData.textureName = "Textures/" + coinIconInfo.dailyMissionPath;
						iconData.targetSprite = null;
						iconData.targetPartsName = "textures_item_icon";
						break;
					case Define.RewardType.Gold:
						RewardIconInfo moneyIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Gold );
						iconData.textureName = "Textures/" + moneyIconInfo.dailyMissionPath;
						iconData.targetSprite = null;
						iconData.targetPartsName = "textures_item_icon";
						break;
					case Define.RewardType.Stamina:
						RewardIconInfo fishIconInfo = Data.GetRewardIconInfo( (int)Define.RewardType.Fish );
						iconData.textureName = "Textures/" + fishIconInfo.dailyMissionPath;
						iconData.targetSprite = null;
						iconData.targetPartsName = "textures_item_icon";
						break;
				}
				f_iconDataList.Add(iconData);
			}



			StartCoroutine("LoadIconTexture");
		}

		/// <summary>
		/// index must fall within the list last passed to SetDropItemList, since f_dropIconSprites
		/// is sized from it.
		/// </summary>
		public void OpenItem(int index, Define.RewardType type, int itemID, int num)
		{
			// テクスチャ差し替え
			switch (type)
			{
				case Define.RewardType.Fish:
					CharacterInfo charaInfo = Data.GetCharacterInfo(itemID);
					f_dropIconSprites[index].SetTexture("Textures/" + charaInfo.iconFilePath, "item_icon");
					break;
				case Define.RewardType.Item:
					ItemInfo itemInfo = Data.GetItemInfo(itemID);
					f_dropIconSprites[index].SetTexture("Textures/" + itemInfo.iconFilePath, "item_icon");
					break;
				default:
					// Types other than Fish and Item look up their reward icon by the enum's
					// numeric value.
					RewardIconInfo rewardIconInfo = Data.GetRewardIconInfo((int)type);
					f_dropIconSprites[index].SetTexture("Textures/" + rewardIconInfo.dailyMissionPath, "item_icon");
					break;
			}

			sound.effect.PlayOneShot(Constant.SE_ITEMOPEN);
			f_dropIconSprites[index].SetText(Data.ReplaceString(Data.GetSystemText("390020"), "num", "" + num), "text_1");
			// Plays after the texture and count text are set, so the open animation shows the
			// final icon.
			f_dropIconSprites[index].PlayAnimation("Open", true);
		}

		public void SetDailyMissionText(string text)
		{
			f_menuSprites[2].SetText(text, "text_homework");
		}

		public void SetDailyMissionID( int ID )
		{
			f_dailyMissionID = ID;
		}

		public bool GetDailyMissionPopClosed()
		{
			return f_dailyMissionPopClosed;
		}

		public void OpenDailyMissionPop()
		{
			f_dailyMissionPopClosed = false;
			// The pop's end comes back through OnEventEnded with the task name "DailyMissionPop".
			f_dailyMissionPop = CreateEvent(typeof(DailyMissionPop)) as DailyMissionPop;
			f_dailyMissionPop.InitParam(f_dailyMissionID, 1);	/*リザルト閉じるとき*/
			// Reset so a later pop needs a fresh SetDailyMissionID.
			f_dailyMissionID = -1;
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
				// Anchored to the bottom, with depth 200 so it draws above the popup parts.
				f_buttonSprites[i].SetCorrectionMode(GraphicObject.CorrectionMode.Bottom);
				f_buttonSprites[i].SetName("button_next");
				f_buttonSprites[i].SetDepth(200);
				f_buttonSprites[i].Hide();

				GameObject buttonObject = f_buttonSprites[i].GetGameObject("button");
				var nguiButtonEvent = buttonObject.AddComponent(typeof(NGUIButtonEvent)) as NGUIButtonEvent;
				// Routes the button's clicks to this menu's OnButtonDecided(GameObject).
				nguiButtonEvent.SetCallbackObject(this.gameObject);
			}
		}

		/// <summary>
		/// Handles entries in list order; each waits one frame at a time until its texture exists
		/// before the next one starts loading.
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
				// Entries without a target sprite, such as drop icons, are only loaded here.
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
