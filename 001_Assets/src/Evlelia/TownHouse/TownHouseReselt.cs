/*
 * Shows the result of a town house gacha draw. InitParam copies the drawn characters, picks the
 * holding count for the payment type, works out how many plays can still be paid for, and starts
 * loading. OnLoaded fills the list and then either opens it at once or walks the characters one by
 * one through a detail task. OnDetailEnded chains each detail to the next and opens the list after
 * the last one. A button decision closes the menu and exits with the matching EXIT_CODE_ value.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)里庵のガチャの結果：手に入れたキャラクターを一人ずつ詳細（新しいキャラは TownHouseNewDatail、持っているキャラは
	///(ja)レベル上限が上がった TownHouseMaxDetail）で見せ、全員の一覧を並べ、戻る・もう一度・複数回・コインショップ・ゴールドショップを選ばせる.
	///(ja)選んだものが終了コード（EXIT_CODE_～）
	///</summary>
	public class TownHouseReselt : MenuEx
	{
		public const int EXIT_CODE_BACK = 0;			// (ja)戻る
		public const int EXIT_CODE_AGAIN = 1;			// (ja)もう一度引く
		public const int EXIT_CODE_PLURAL = 2;			// (ja)複数回引く（回数は GetNumOfPlay）
		public const int EXIT_CODE_SHOP_COIN = 3;		// (ja)コインショップへ
		public const int EXIT_CODE_SHOP_GOLD = 4;		// (ja)ゴールドショップへ

		private const int MENU_UI_CENTER = 0;
		private const int MENU_BUTTON_BACK = 1;
		/// <summary>
		/// The loop in SetList stops here, so characters past the tenth still get a detail screen
		/// but no slot in the list.
		/// </summary>
		private const int NUM_OF_CHARACTERS = 10;		// (ja)一覧に並べられる数（10 回引き）
		private static readonly string[] MenuNames =
		{
			"MenuPrefabs/townhouse/ui_townhouse_result_list",
			"MenuPrefabs/common/button_back",
		};
		private const string BUTTON_NAME_AGAIN = "button_again";
		private const string BUTTON_NAME_PLURAL = "button_plural";
		private const string BUTTON_NAME_SHOP_COIN = "button_shop_coin";
		private const string BUTTON_NAME_SHOP_GOLD = "button_shop_gold";
		private const string PARTS_NAME_CHARACTER = "character_";		// (ja)キャラクターの枠（後ろに番号）

		private List<TownHouse.GetCharacterInfo> f_characterInfos = new List<TownHouse.GetCharacterInfo>();
		private bool f_tutorial;
		private bool f_directResult;		// (ja)演出を飛ばした（補填）：詳細を見せずに一覧へ
		private int f_numPlays = 1;			// (ja)複数回のときの回数
		private int f_cost;					// (ja)1 回の値段
		private int f_numPossessions;		// (ja)払うものの持ち数
		private Define.GachaMoneyType f_moneyType;
		private int f_detailIndex = 0;		// (ja)次に詳細を見せるキャラクター
		private TownHouseNewDatail f_newDetail = null;
		private TownHouseMaxDetail f_maxDetail = null;

		protected override void OnReady()
		{
			SetName("TownHouseReselt");
		}

		///<summary>
		///(ja)結果を出す：手に入れたキャラクター、チュートリアルか、持っているコイン・ゴールド・チケット、
		///(ja)引いたガチャ、一度に引ける最大の回数、払うもの、演出を飛ばしたか
		///</summary>
		public void InitParam(List<TownHouse.GetCharacterInfo> characterInfos, bool tutorial, int numCoins, int numGolds, int numTickets,
			int gachaID, int max, Define.GachaMoneyType moneyType, bool directResult)
		{
			f_characterInfos.Clear();
			if (characterInfos != null)
			{
				f_characterInfos.AddRange(characterInfos);
			}
			f_tutorial = tutorial;
			f_directResult = directResult;
			f_moneyType = moneyType;
			// Any money type other than Coin or Gold reads numTickets.
			f_numPossessions = (moneyType == Define.GachaMoneyType.Coin) ? numCoins : (moneyType == Define.GachaMoneyType.Gold) ? numGolds : numTickets;
			GachaInfo gachaInfo = Data.GetGachaInfo(gachaID);
			f_cost = (gachaInfo != null) ? gachaInfo.onePlace : 0;
			// Example: cost 300, holding 1000 and max 10 give min(10, 1000 / 300) = 3. A missing
			// gacha gives cost 0, which skips the division and allows max. Holding less than the
			// cost gives 0.
			f_numPlays = (f_cost > 0) ? System.Math.Min(max, f_numPossessions / f_cost) : max;
			Load(GROUP_DEFAULT);
		}

		protected override void OnLoad(int groupNo)
		{
			// Prefabs for both detail kinds are loaded up front, because which detail kind each
			// character needs is only known from the drawn list.
			resourceLoader.LoadRsPrefab(MenuNames);
			resourceLoader.LoadRsPrefab(TownHouseNewDatail.MenuNames);
			resourceLoader.LoadRsPrefab(TownHouseMaxDetail.MenuNames);
			resourceLoader.LoadRsPrefab(TownHouseDeatil.AnimationMenuNames);
		}

		protected override void OnLoaded(int groupNo)
		{
			SetData(MenuNames, GROUP_DEFAULT, true, false);
			// The list is filled even when details come first, so it is ready when OnDetailEnded
			// opens the group.
			SetList();
			// The empty check also keeps OpenDetail from indexing into an empty list.
			if (f_directResult || f_characterInfos.Count == 0)
			{
				Open(GROUP_DEFAULT);
				return;
			}
			OpenDetail();
		}

		protected override void OnOpened(int groupNo)
		{
			EnableButton();
		}

		///<summary>
		///(ja)一覧：名前と、新しいキャラか（NEW）持っていたキャラか（レベル上限が上がった：MAX）、払えるものによるボタン
		///</summary>
		private void SetList()
		{
			for (int i = 0; i < NUM_OF_CHARACTERS; i++)
			{
				if (i >= f_characterInfos.Count)
				{
					Hide(MENU_UI_CENTER, PARTS_NAME_CHARACTER + i);
					continue;
				}
				CharacterInfo characterInfo = Data.GetCharacterInfo(f_characterInfos[i].ID);
				SetText((characterInfo != null) ? characterInfo.name : string.Empty, MENU_UI_CENTER, "text_name", PARTS_NAME_CHARACTER + i);
				// An owned character keeps its "max" mark and a new one keeps its "new" mark; the
				// other mark is hidden.
				if (f_characterInfos[i].posses)
				{
					Hide(MENU_UI_CENTER, "new", PARTS_NAME_CHARACTER + i);
				}
				else
				{
					Hide(MENU_UI_CENTER, "max", PARTS_NAME_CHARACTER + i);
				}
			}
			// With cost 0 this is always true.
			bool affordable = f_numPossessions >= f_cost;
			if (f_tutorial || !affordable)
			{
				Hide(MENU_UI_CENTER, BUTTON_NAME_AGAIN);
			}
			// The plural button needs at least two affordable plays. For example, f_numPlays 3
			// shows it and 1 hides it.
			if (f_tutorial || !affordable || f_numPlays <= 1)
			{
				Hide(MENU_UI_CENTER, BUTTON_NAME_PLURAL);
			}
			// The shop buttons appear only outside the tutorial, only when one play cannot be paid
			// for, and only for the shop matching the money type. Ticket draws show neither shop
			// button.
			if (f_tutorial || affordable || f_moneyType != Define.GachaMoneyType.Coin)
			{
				Hide(MENU_UI_CENTER, BUTTON_NAME_SHOP_COIN);
			}
			if (f_tutorial || affordable || f_moneyType != Define.GachaMoneyType.Gold)
			{
				Hide(MENU_UI_CENTER, BUTTON_NAME_SHOP_GOLD);
			}
		}

		///<summary>
		///(ja)次のキャラクターの詳細を開く（最初のキャラクターでガチャの BGM を止めて画面を戻す）
		///</summary>
		private void OpenDetail()
		{
			// Each detail task is created once and reused for later characters of the same kind.
			// OnDetailEnded is registered again on every call.
			TownHouse.GetCharacterInfo info = f_characterInfos[f_detailIndex];
			// bgmEnd is true only for the first character and backKey only for the last one. A
			// single character gets both.
			bool bgmEnd = (f_detailIndex == 0);
			bool backKey = (f_detailIndex == f_characterInfos.Count - 1);
			if (info.posses)
			{
				if (f_maxDetail == null)
				{
					f_maxDetail = AddTask(typeof(TownHouseMaxDetail)) as TownHouseMaxDetail;
				}
				f_maxDetail.SetEvent(null, OnDetailEnded);
				ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(info.ID);
				// When the save data has no status for the character, info.levelCap is passed for
				// both level cap arguments.
				int currentLevelCap = (charaStatus != null) ? charaStatus.maxlevel : info.levelCap;
				f_maxDetail.SetParam(info.ID, info.levelCap, currentLevelCap, true, false, bgmEnd, backKey);
			}
			else
			{
				if (f_newDetail == null)
				{
					f_newDetail = AddTask(typeof(TownHouseNewDatail)) as TownHouseNewDatail;
				}
				f_newDetail.SetEvent(null, OnDetailEnded);
				f_newDetail.SetParam(info.ID, true, false, bgmEnd, backKey);
			}
			// The index is advanced after setup, so OnDetailEnded compares it with the count to
			// decide whether another character remains.
			f_detailIndex++;
		}

		private void OnDetailEnded(string taskName)
		{
			// Example with three characters: the third OpenDetail leaves the index at 3, so the
			// next end exits both detail tasks and opens the list.
			if (f_detailIndex < f_characterInfos.Count)
			{
				OpenDetail();
				return;
			}
			if (f_newDetail != null)
			{
				f_newDetail.Exit();
			}
			if (f_maxDetail != null)
			{
				f_maxDetail.Exit();
			}
			Open(GROUP_DEFAULT);
		}

		///<summary>
		///(ja)複数回引くときの回数
		///</summary>
		public int GetNumOfPlay()
		{
			return f_numPlays;
		}

		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			int exitCode;
			switch (buttonName)
			{
			case BUTTON_NAME_AGAIN:
				exitCode = EXIT_CODE_AGAIN;
				break;
			case BUTTON_NAME_PLURAL:
				exitCode = EXIT_CODE_PLURAL;
				break;
			case BUTTON_NAME_SHOP_COIN:
				exitCode = EXIT_CODE_SHOP_COIN;
				break;
			case BUTTON_NAME_SHOP_GOLD:
				exitCode = EXIT_CODE_SHOP_GOLD;
				break;
			default:
				// Unnamed decisions reach this branch, and only the back button prefab (sprite
				// index 1) leads to an exit. Decisions on any other part are ignored.
				if (spriteIndex != MENU_BUTTON_BACK)
				{
					return;
				}
				exitCode = EXIT_CODE_BACK;
				break;
			}
			// Buttons are disabled before closing, so no second decision is taken while the menu
			// closes.
			DisableButton();
			Close();
			Exit(exitCode);
		}

		protected override void OnBackKey()
		{
			// The back key reuses the back button path. Its prefab name matches no case, so it
			// lands in the default branch with index MENU_BUTTON_BACK.
			OnButtonDecided(MenuNames[MENU_BUTTON_BACK], MENU_BUTTON_BACK);
		}
	}
}
