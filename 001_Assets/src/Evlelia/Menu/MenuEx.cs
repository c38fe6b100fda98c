/*
 * Menu base class that sends server requests through Network and passes their begin, success and
 * error notices to overridable hooks. It also holds static helpers that turn master data into
 * display text and sprite names. ConnectEvent registers the three private Connect* methods as
 * Network's callbacks for one RequestToServer call only, so the callbacks travel with that request
 * and later requests from other code are not routed here. Each Connect* method drops the notice if
 * the menu has exited; otherwise it runs the matching On* hook through RunAsRunningTask. Tutorial
 * save completion reaches every live MenuEx through the static NotifyTutorialSaveConnectEnded.
 */
using System.Collections.Generic;

namespace Evlelia
{
	///<summary>
	///(ja)サーバーと通信するメニュー：ConnectEvent で API を送り、結果を OnConnectEventBegin / OnConnectEventEnded / OnConnectEventErrored で受ける
	///</summary>
	public class MenuEx : Menu
	{
		///<summary>(ja)属性のアイコンのスプライト名（Define.Attribute の順：グー、チョキ、パー、全て）</summary>
		public static readonly string[] AttributeIconNames = new string[]
		{
			"icon_attribute_stone",
			"icon_attribute_scissors",
			"icon_attribute_paper",
			"icon_attribute_all",
		};

		///<summary>(ja)レアリティのカードの台紙のスプライト名（Define.Rarity の順）</summary>
		private static readonly string[] RarityCardBaseNames = new string[]
		{
			"card_base_1",
			"card_base_2",
			"card_base_3",
			"card_base_4",
			"card_base_5",
		};

		/// <summary>
		/// CalcDifferenceTimeToString divides by these as integers, so results are truncated: 3599
		/// seconds counts as 59 minutes.
		/// </summary>
		private const long SECONDS_OF_MINUTE = 60;
		private const long SECONDS_OF_HOUR = 60 * 60;
		private const long SECONDS_OF_DAY = 24 * 60 * 60;

		///<summary>(ja)通信を始めた時に呼ばれる</summary>
		protected virtual void OnConnectEventBegin(Network.ApiType apiType, Api.Base apiBase) { }

		///<summary>(ja)通信が成功して終わった時に呼ばれる</summary>
		protected virtual void OnConnectEventEnded(Network.ApiType apiType, Api.Base apiBase) { }

		///<summary>(ja)通信がエラーで終わった時に呼ばれる（エラーダイアログが閉じた後）</summary>
		protected virtual void OnConnectEventErrored(Network.ApiType apiType, Api.Base apiBase) { }

		///<summary>(ja)チュートリアルの保存の通信が終わった時に呼ばれる（Tutorial.Save が成功した時、生きているメニュー全てに）</summary>
		protected virtual void OnTutorialSaveConnectEnded(int tutorialID) { }

		///<summary>
		///(ja)チュートリアルの保存が終わったことを、生きているメニューに知らせる（Tutorial から）
		///</summary>
		internal static void NotifyTutorialSaveConnectEnded(int tutorialID)
		{
			// Loops over a ToArray snapshot of the menu list, so a hook that opens or closes menus
			// does not change the loop while it runs.
			Menu[] menus = f_menus.ToArray();
			for (int i = 0; i < menus.Length; i++)
			{
				// Only MenuEx instances have the hook; other menus in the list are skipped, as are
				// exited ones.
				MenuEx menuEx = menus[i] as MenuEx;
				if (menuEx != null && !menuEx.IsExited())
				{
					menuEx.OnTutorialSaveConnectEnded(tutorialID);
				}
			}
		}

		///<summary>
		///(ja)API をサーバーへ送る（通信はひとつずつ順番に）. 結果はこのメニューに通知される（終わる前に終了したメニューには通知しない）
		///</summary>
		public void ConnectEvent(Api.Base api)
		{
			// Network copies the current callbacks into the queued request. Setting them, sending
			// and clearing them in this order ties the three callbacks to this one request. If
			// nothing else is in flight, ConnectBegin can run before RequestToServer returns.
			Network.SetEvent(ConnectBegin, ConnectEnded, ConnectErrored);
			Network.RequestToServer(api);
			// Clearing afterwards stops later RequestToServer calls made elsewhere from notifying
			// this menu.
			Network.SetEvent(null, null, null);
		}

		private void ConnectBegin(Network.ApiType apiType, Api.Base apiBase)
		{
			if (this != null && !IsExited())
			{
				RunAsRunningTask(() => OnConnectEventBegin(apiType, apiBase));
			}
		}

		private void ConnectEnded(Network.ApiType apiType, Api.Base apiBase)
		{
			if (this != null && !IsExited())
			{
				RunAsRunningTask(() => OnConnectEventEnded(apiType, apiBase));
			}
		}

		private void ConnectErrored(Network.ApiType apiType, Api.Base apiBase)
		{
			if (this != null && !IsExited())
			{
				RunAsRunningTask(() => OnConnectEventErrored(apiType, apiBase));
			}
		}

		//----- (ja)表示用の計算 -----

		///<summary>
		///(ja)プレイヤーの経験値のレベルの文章（「Lv.n」）
		///</summary>
		protected static string CalcUserLevelToString(int exp)
		{
			// Looks up the level for the experience total, then puts it in place of "n" in system
			// text 101000.
			return Data.ReplaceString(Data.GetSystemText("101000"), "n", Data.GetPlayerLevel(exp).ToString());
		}

		///<summary>
		///(ja)レアリティの育成上限の段階の数（レベル上限が上がる段階の数. 最初の段階を含む）
		///</summary>
		public static int GetMaxOfLevelCap(Define.Rarity rarity)
		{
			// With int.MaxValue as the cap no row is skipped, so every distinct step is counted.
			return GetNumOfLevelCap(rarity, int.MaxValue);
		}

		///<summary>
		///(ja)レベル上限 maxLevel までに、レアリティのレベル上限が何段階あるか（最初の段階を含む）
		///</summary>
		public static int GetNumOfLevelCap(Define.Rarity rarity, int maxLevel)
		{
			int num = 0;
			int lastMaxLevel = -1;
			List<LevelUpCapInfo> levelCapInfos = Data.GetCharacterLevelupCapInfoList();
			for (int i = 0; i < levelCapInfos.Count; i++)
			{
				// Each table row holds one cap per rarity, indexed by the rarity's enum value.
				int capMaxLevel = levelCapInfos[i].maxlevels[(int)rarity];
				if (capMaxLevel > maxLevel)
				{
					continue;
				}
				// Only consecutive equal caps merge, because lastMaxLevel tracks the last counted
				// row and skipped rows do not reset it. For caps 20, 40, 40, 60 and maxLevel 50
				// the result is 2: 20 and 40 count, the second 40 repeats, and 60 is over the
				// limit.
				if (capMaxLevel != lastMaxLevel)
				{
					num++;
					lastMaxLevel = capMaxLevel;
				}
			}
			return num;
		}

		///<summary>
		///(ja)最後の時刻 time（UNIX時間）から今までの経過の文章（「n分前」「n時間前」「n日前」）
		///</summary>
		protected static string CalcDifferenceTimeToString(long time)
		{
			long difference = Date.GetUnixTime(-1) - time;
			// A time in the future clamps to zero and shows 0分前.
			if (difference < 0)
			{
				difference = 0;
			}
			// Examples: 3599 seconds gives 59分前, 3600 gives 1時間前, and 90000 gives 1日前. Anything
			// under one minute shows 0分前.
			if (difference < SECONDS_OF_HOUR)
			{
				return (difference / SECONDS_OF_MINUTE) + "分前";
			}
			if (difference < SECONDS_OF_DAY)
			{
				return (difference / SECONDS_OF_HOUR) + "時間前";
			}
			return (difference / SECONDS_OF_DAY) + "日前";
		}

		///<summary>(ja)属性のアイコンのスプライト名（属性が無ければ空）</summary>
		public static string GetAttributeSpriteName(Define.Attribute attribute)
		{
			int index = (int)attribute;
			// Casts the enum to an index into AttributeIconNames, so the enum order must match the
			// array. Values outside 0–3 give an empty string.
			return (index >= 0 && index < AttributeIconNames.Length) ? AttributeIconNames[index] : string.Empty;
		}

		///<summary>(ja)レアリティのカードの台紙のスプライト名（レアリティが無ければ空）</summary>
		public static string GetRarityCardBaseSpriteName(Define.Rarity rarity)
		{
			int index = (int)rarity;
			return (index >= 0 && index < RarityCardBaseNames.Length) ? RarityCardBaseNames[index] : string.Empty;
		}

		//----- (ja)スキルと連携の文章 -----

		///<summary>(ja)キャラクターの技（アクティブスキル）の名前</summary>
		protected static string GetActiveSkillNameText(CharacterInfo characterInfo)
		{
			CharacterSkillInfo skillInfo = Data.GetCharacterSkillInfo(characterInfo.ID);
			// Characters with no skill record get empty text instead of null.
			return (skillInfo != null) ? skillInfo.activeSkillName : string.Empty;
		}

		///<summary>(ja)キャラクターの技（アクティブスキル）の説明</summary>
		protected static string GetActiveSkillText(CharacterInfo characterInfo)
		{
			CharacterSkillInfo skillInfo = Data.GetCharacterSkillInfo(characterInfo.ID);
			return (skillInfo != null) ? skillInfo.activeSkillDetail : string.Empty;
		}

		///<summary>(ja)キャラクターの特技（パッシブスキル）の名前</summary>
		protected static string GetPassiveSkillNameText(CharacterInfo characterInfo)
		{
			return characterInfo.passiveSkillName;
		}

		///<summary>(ja)キャラクターの特技（パッシブスキル）の説明</summary>
		protected static string GetPassiveSkillText(CharacterInfo characterInfo)
		{
			return characterInfo.passiveSkillDetail;
		}

		///<summary>(ja)キャラクター（ID）の連携の名前（複数なら改行で並べる）</summary>
		protected static string GetCombinationNameText(int characterID)
		{
			List<CombinationInfo> combinationInfos = GetCombinationInfos(characterID);
			string text = string.Empty;
			for (int i = 0; i < combinationInfos.Count; i++)
			{
				// A newline goes only between entries: names A and B give "A\nB", and no entries
				// give an empty string.
				text += ((i > 0) ? "\n" : string.Empty) + combinationInfos[i].name;
			}
			return text;
		}

		///<summary>(ja)キャラクター（ID）の連携の効果（複数なら改行で並べる）</summary>
		protected static string GetCombinationText(int characterID)
		{
			List<CombinationInfo> combinationInfos = GetCombinationInfos(characterID);
			string text = string.Empty;
			for (int i = 0; i < combinationInfos.Count; i++)
			{
				text += ((i > 0) ? "\n" : string.Empty) + combinationInfos[i].propertyName;
			}
			return text;
		}

		private static List<CombinationInfo> GetCombinationInfos(int characterID)
		{
			List<CombinationInfo> combinationInfos = new List<CombinationInfo>();
			CharacterSkillInfo skillInfo = Data.GetCharacterSkillInfo(characterID);
			// Missing skill data gives an empty list, so both text builders return empty strings.
			if (skillInfo == null)
			{
				return combinationInfos;
			}
			for (int i = 0; i < skillInfo.combinationIDs.Length; i++)
			{
				CombinationInfo combinationInfo = Data.GetCombinationInfo(skillInfo.combinationIDs[i]);
				// Negative IDs and IDs with no combination record are dropped; the rest keep the
				// order of combinationIDs.
				if (skillInfo.combinationIDs[i] >= 0 && combinationInfo != null)
				{
					combinationInfos.Add(combinationInfo);
				}
			}
			return combinationInfos;
		}
	}
}
