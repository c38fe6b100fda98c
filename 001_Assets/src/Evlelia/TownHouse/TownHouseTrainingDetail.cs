namespace Evlelia
{
	///<summary>
	///(ja)里庵の修行の詳細：もう持っているキャラクターが出た時に、上限レベルが上がったこと（前と後）を見せる
	///</summary>
	public class TownHouseTrainingDetail : TownHouseDeatil
	{
		///<summary>(ja)メニュー名</summary>
		public static readonly string[] MenuNames = new string[MENU_NUM]
		{
			"MenuPrefabs/townhouse/ui_townhouse_result_center",
			"MenuPrefabs/townhouse/ui_townhouse_result_training_center",
		};

		protected override void OnReady()
		{
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("TownHouseTrainingDetail");
			Init();
		}

		///<summary>
		///(ja)初期化：メニューと枠・レアリティの演出
		///</summary>
		protected override void Init()
		{
			SetData(MenuNames);
			for (int i = 0; i < ANIMATION_NUM; i++)
			{
				f_animationMenuSprite[i] = (MenuSprite)graphic.AddMenuSprite(typeof(MenuSprite));
				f_animationMenuSprite[i].SetData(AnimationMenuNames[i]);
				f_animationMenuSprite[i].Hide();
			}
			f_loaded = true;
		}

		///<summary>
		///(ja)修行の結果を出す：キャラクター、前の上限レベル、今の上限レベル、初めてか、スキップできるか、BGM を終えるか、バックキーを使えるか
		///</summary>
		public void SetParam(int characterID, int pastLevelCap, int currentLevelCap, bool first, bool skip, bool bgmEnd, bool backKey)
		{
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);

			f_bgmEnd = bgmEnd;
			if (f_bgmEnd)
			{
				Work.wipe.FadeIn(15);
			}
			f_enableBackKey = backKey;
			f_newCharacter = false;
			f_ended = false;
			f_skipCounter = 0;
			f_first = first;
			f_skipEnable = skip;
			f_characterID = characterID;
			f_pastLevelCap = pastLevelCap;
			f_currentLevelCap = currentLevelCap;
			f_rarityAnimationCounter = 0;
			f_rarityCounter = 0;
			f_numRarity = 0;
			SetCharacterInfoInDetail();
			Open(GROUP_DEFAULT);
			if (f_onEventBegin != null)
			{
				f_onEventBegin(GetName());
			}
			PlayJingle();
		}
	}
}
