/*
 * Base screen that shows one character's details: name, level, level cap, stats, skills, weapon,
 * combinations and bust-up image. A subclass sets the text sprite index, the detail type (with the
 * character ID) and, for friends, the helper info, then calls UpdateCharacterInfo. That method
 * builds the display strings from data tables and save data by detail type, starts the texture
 * coroutine, sets up footer page buttons for team edit and profile, and finally calls
 * SetCharacterDetail to write the strings into the text parts. OnUpdate polls those page buttons,
 * and Exit hides them and stops the texture load. f_cardSortInfo holds the character's combination
 * texts; SetDetailType builds it through InitClotheInfos only for the team edit and profile types.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
    /// <summary>
    /// キャラクター詳細を表示します。
    /// </summary>
    public class CharacterDetail : MenuEx
    {
        //-----<定数>-----
        /// <summary>
        /// 表示する詳細タイプ：なし
        /// </summary>
        protected const int DETAIL_TYPE_NONE = -1;
        /// <summary>
        /// 表示する詳細タイプ：チーム編成
        /// </summary>
        protected const int DETAIL_TYPE_TEAM_EDIT = 0;
        /// <summary>
        /// 表示する詳細タイプ：友達一覧
        /// </summary>
        protected const int DETAIL_TYPE_FRIENDS = 1;
        /// <summary>
        /// 表示する詳細タイプ：カード図鑑
        /// </summary>
        protected const int DETAIL_TYPE_CHARACTERS = 2;
        /// <summary>
        /// 表示する詳細タイプ：プロフィール
        /// </summary>
        protected const int DETAIL_TYPE_PROFILE = 3;

        /// <summary>
        /// System text IDs; they are turned into string keys before lookup. The level text has
        /// "level" and "levelCap" placeholders, and the level cap text has "levelCap" and
        /// "levelCapMax".
        /// </summary>
        protected const int SYSTEM_TEXT_ID_NAME = 102020;
        protected const int SYSTEM_TEXT_ID_LEVEL = 205010;
        protected const int SYSTEM_TEXT_ID_LEVEL_CAP = 205012;
        protected const int SYSTEM_TEXT_ID_NONE = 102010;

        //-----<変数>-----
        /// <summary>
        /// キャラクターID
        /// </summary>
        private int f_characterID = -1;
        /// <summary>
        /// 表示する詳細タイプ
        /// </summary>
        private int f_detailType = DETAIL_TYPE_NONE;
        /// <summary>
        /// フレンド情報
        /// </summary>
        protected Api.HelperList.Friend f_helpInfo = null;
        /// <summary>
        /// 現在のレベル
        /// </summary>
        private int f_nowlevel = -1;
        /// <summary>
        /// 最大レベル
        /// </summary>
        private int f_maxLevel = -1;
        /// <summary>
        /// キャラクター名
        /// </summary>
        protected string f_characterName = string.Empty;
        /// <summary>
        /// レベル
        /// </summary>
        protected string f_level = string.Empty;
        /// <summary>
        /// レベルキャップ
        /// </summary>
        protected string f_levelCap = string.Empty;
        /// <summary>
        /// 攻撃力
        /// </summary>
        protected string f_attackPoint = string.Empty;
        /// <summary>
        /// 体力
        /// </summary>
        protected string f_hitPoint = string.Empty;
        /// <summary>
        /// アクティブスキル名
        /// </summary>
        protected string f_activeSkillName = string.Empty;
        /// <summary>
        /// アクティブスキル詳細
        /// </summary>
        protected string f_activeSkillDetail = string.Empty;
        /// <summary>
        /// パッシブスキル名
        /// </summary>
        protected string f_passiveSkillName = string.Empty;
        /// <summary>
        /// パッシブスキル詳細
        /// </summary>
        protected string f_passiveSkillDetail = string.Empty;
        /// <summary>
        /// コンビネーション名
        /// </summary>
        protected string f_combinationName = string.Empty;
        /// <summary>
        /// コンビネーション詳細
        /// </summary>
		protected string f_combinationDetail = string.Empty;
        /// <summary>
        /// フレンド名
        /// </summary>
        protected string f_friendName = string.Empty;
        /// <summary>
        /// 武器名
        /// </summary>
        protected string f_weaponName = string.Empty;
        /// <summary>
        /// 武器属性
        /// </summary>
        protected string f_weaponAttribute = string.Empty;
        /// <summary>
        /// キャラクター名ルビ
        /// </summary>
        protected string f_characterNameRuby = string.Empty;
        /// <summary>
        /// 詳細ページ番号
        /// </summary>
        protected int f_pageNo = 1;

        /// <summary>
        /// Part names of the three detail pages; page number n shows PageNames[n - 1].
        /// </summary>
        private static readonly string[] PageNames = new string[] { "profile_status", "profile_status_set_1", "profile_status_set_2" };

        /// <summary>
        /// Index of the menu sprite that holds every text, icon and page part used here.
        /// SetSpriteIndex must set it before the screen is filled.
        /// </summary>
        private int f_textMenuSpriteIndex;
        private CardSortInfo f_cardSortInfo;

        //-----<関数>-----
        /// <summary>
		/// 毎フレーム呼ばれるメソッドです。
		/// </summary>
		public override void OnUpdate()
		{
            base.OnUpdate();

            // Footer page buttons are polled only for team edit and profile. Buttons 1 to 3 are
            // checked in order, and the first one decided selects its page.
            if ((f_detailType == DETAIL_TYPE_TEAM_EDIT) || (f_detailType == DETAIL_TYPE_PROFILE))
            {
                if (Work.home != null)
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        if (Work.home.IsFooterPageButtonDecided(i + 1))
                        {
                            SetPage(i + 1);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// キャラクター情報を更新します。
        /// </summary>
        protected virtual void UpdateCharacterInfo()
        {
            // With no character info this whole block is skipped, but the page setup and
            // SetCharacterDetail below still run with the strings already held.
            CharacterInfo info = Data.GetCharacterInfo(f_characterID);
            if (info != null)
            {
                // Base max level for the rarity, read from level-up cap info 1 and indexed by the
                // rarity value.
                int maxLevel = Data.GetCharacterLevelupCapInfo(1).maxlevels[(int)info.rarity];
                int levelcap = 0;

                switch (f_detailType)
                {
                    case DETAIL_TYPE_TEAM_EDIT:
                    case DETAIL_TYPE_PROFILE:
                        // Team edit reads level, max level and cap from the saved status, showing
                        // the cap one lower (a stored cap of 1 shows 0). Profile shows a fresh
                        // character: level 1, the base max level and cap 0.
                        switch (f_detailType)
                        {
                            case DETAIL_TYPE_TEAM_EDIT:
                                {
                                    var status = Work.serverSaveData.GetCharaStatus(f_characterID);
                                    f_nowlevel = status.level;
                                    f_maxLevel = status.maxlevel;
                                    levelcap = status.levelcap - 1;
                                }
                                break;
                            case DETAIL_TYPE_PROFILE:
                                f_nowlevel = 1;
                                f_maxLevel = maxLevel;
                                levelcap = 0;
                                break;
                        }
                        f_combinationName = f_cardSortInfo.combinationName;
                        f_combinationDetail = f_cardSortInfo.combinationDetail;
                        break;
                    // Friend details need f_helpInfo from SetHelperInfo. The level is derived from
                    // the helper's experience and rarity, and the max level comes from the cap
                    // table for the helper's level cap.
                    case DETAIL_TYPE_FRIENDS:
                        f_friendName = f_helpInfo.name;
                        f_nowlevel = Data.GetCharacterLevel(f_helpInfo.exp, (int)info.rarity);
                        f_maxLevel = Data.GetCharacterLevelupCapInfo(f_helpInfo.levelcap).maxlevels[(int)info.rarity];
                        levelcap = f_helpInfo.levelcap - 1;
                        break;
                    // Same level source as team edit, plus the combination texts from
                    // f_cardSortInfo.
                    case DETAIL_TYPE_CHARACTERS:
                        var status2 = Work.serverSaveData.GetCharaStatus(f_characterID);
                        f_nowlevel = status2.level;
                        f_maxLevel = status2.maxlevel;
                        levelcap = status2.levelcap - 1;
                        f_combinationName = f_cardSortInfo.combinationName;
                        f_combinationDetail = f_cardSortInfo.combinationDetail;
                        break;
                }
                ProfileInfo profileInfo = Data.GetProfileInfo(info.characterID);
                // The profile number and a space come before the name; with no profile info the
                // name starts with a single space.
                f_characterName = (profileInfo == null ? string.Empty : profileInfo.number) + " " + info.name;

                f_level = Data.GetSystemText(string.Empty + SYSTEM_TEXT_ID_LEVEL);
                // The level text fills "level" with the current level and "levelCap" with the max
                // level, not with the level cap.
                f_level = Data.ReplaceString(f_level, "level", string.Empty + f_nowlevel);
                f_level = Data.ReplaceString(f_level, "levelCap", string.Empty + f_maxLevel);

                f_levelCap = Data.GetSystemText(string.Empty + SYSTEM_TEXT_ID_LEVEL_CAP);
                f_levelCap = Data.ReplaceString(f_levelCap, "levelCap", string.Empty + levelcap);
                // The shown maximum is GetMaxOfLevelCap(rarity) - 1, the same one-lower offset
                // used for the current cap.
                f_levelCap = Data.ReplaceString(f_levelCap, "levelCapMax", string.Empty + (GetMaxOfLevelCap(info.rarity) - 1));

                // Attack and hit points are computed at f_nowlevel, so the profile type shows
                // level-1 values.
                f_attackPoint = string.Empty + Data.GetCharacterAttackPoint(f_characterID, f_nowlevel);
                f_hitPoint = string.Empty + Data.GetCharacterHitPoint(f_characterID, f_nowlevel);
                f_activeSkillDetail = GetActiveSkillText(info);
                f_activeSkillName = GetActiveSkillNameText(info);
                f_passiveSkillDetail = GetPassiveSkillText(info);
                f_passiveSkillName = GetPassiveSkillNameText(info);
                f_weaponName = info.weaponTypeName;
                WeaponInfo weaponInfo = Data.GetWeaponInfo(info.weaponType);
                if (weaponInfo != null)
                {
                    // Melee weapons show only the distance text. Ranged weapons use template
                    // 205201 (trajectory, the 205220 text, distance) when the property is
                    // RESPENCT, else 205200 (trajectory, distance). The trajectory text ID is
                    // 205210 plus the trajectory type, so type 2 gives "205212".
                    if (weaponInfo.attackType == Define.AttackType.MELEE)
                    {
                        f_weaponAttribute = info.weaponDistanceText;
                    }
                    else
                    {
                        if (info.weaponProperty == Define.WeaponProperty.RESPENCT)
                        {
                            f_weaponAttribute = Data.ReplaceString(Data.GetSystemText("205201"), "weapon1", Data.GetSystemText(string.Empty + (205210 + (int)info.trajectoryType)));
                            f_weaponAttribute = Data.ReplaceString(f_weaponAttribute, "weapon2", Data.GetSystemText("205220"));
                            f_weaponAttribute = Data.ReplaceString(f_weaponAttribute, "weapon3", info.weaponDistanceText);
                        }
                        else
                        {
                            f_weaponAttribute = Data.ReplaceString(Data.GetSystemText("205200"), "weapon1", Data.GetSystemText(string.Empty + (205210 + (int)info.trajectoryType)));
                            f_weaponAttribute = Data.ReplaceString(f_weaponAttribute, "weapon2", info.weaponDistanceText);
                        }
                    }
                }

                // Ruby text is shown only when the character has profile info.
                f_characterNameRuby = profileInfo == null ? string.Empty : info.phoneticName;

                // 表情のロード
                StopCoroutine("LoadCharacterTexture");
                // Any earlier load is stopped first, so only the latest character's texture is
                // applied.
                StartCoroutine("LoadCharacterTexture", info.gachaFilePath);
            }

            // Rebuilds the page buttons and shows the current f_pageNo again.
            if ((f_detailType == DETAIL_TYPE_TEAM_EDIT) || (f_detailType == DETAIL_TYPE_PROFILE))
            {
                ShowPageButton();
                SetPage(f_pageNo);
            }

            SetCharacterDetail();
        }

        /// <summary>
        /// キャラクター詳細を設定します。
        /// </summary>
        protected virtual void SetCharacterDetail()
        {
            // Info is looked up again here; only the icon and weapon sprites depend on it, and the
            // texts come from fields set by UpdateCharacterInfo.
            CharacterInfo info = Data.GetCharacterInfo(f_characterID);

            // f_textMenuSpriteIndex
            Show(f_textMenuSpriteIndex, "text_name");
            Show(f_textMenuSpriteIndex, "text_level");
            Show(f_textMenuSpriteIndex, "text_level_limit");
            Show(f_textMenuSpriteIndex, "text_power");
            Show(f_textMenuSpriteIndex, "text_hitpoint");
            Show(f_textMenuSpriteIndex, "text_weapon");
            Show(f_textMenuSpriteIndex, "text_distance");
            Show(f_textMenuSpriteIndex, "text_technique_name");
            Show(f_textMenuSpriteIndex, "text_technique");
            Show(f_textMenuSpriteIndex, "text_ability_name");
            Show(f_textMenuSpriteIndex, "text_ability");
            Show(f_textMenuSpriteIndex, "attribute");
            Show(f_textMenuSpriteIndex, "text_name_ruby");

            SetText(f_characterName, f_textMenuSpriteIndex, "text_name");
            SetText(f_level, f_textMenuSpriteIndex, "text_level");
            SetText(f_levelCap, f_textMenuSpriteIndex, "text_level_limit");
            SetText(f_attackPoint, f_textMenuSpriteIndex, "text_power");
            SetText(f_hitPoint, f_textMenuSpriteIndex, "text_hitpoint");
            SetText(f_weaponName, f_textMenuSpriteIndex, "text_weapon");
            SetText(f_weaponAttribute, f_textMenuSpriteIndex, "text_distance");
            SetText(f_activeSkillDetail, f_textMenuSpriteIndex, "text_technique");
            SetText(f_activeSkillName, f_textMenuSpriteIndex, "text_technique_name");
            SetText(f_passiveSkillDetail, f_textMenuSpriteIndex, "text_ability");
            SetText(f_passiveSkillName, f_textMenuSpriteIndex, "text_ability_name");
            SetText(f_characterNameRuby, f_textMenuSpriteIndex, "text_name_ruby");

            if (info != null)
            {
                // The rarity icon name is 1-based: rarity 0 gives "icon_rare_1".
                SetSprite(AttributeIconNames[(int)info.attribute], f_textMenuSpriteIndex, "attribute");
                SetSprite("icon_rare_" + ((int)info.rarity + 1), f_textMenuSpriteIndex, "rare");
            }

            // Combination texts and the weapon icon are shown for every type except friends, which
            // show the friend's user name instead.
            switch (f_detailType)
            {
                case DETAIL_TYPE_TEAM_EDIT:
                case DETAIL_TYPE_CHARACTERS:
                case DETAIL_TYPE_PROFILE:
                    Show(f_textMenuSpriteIndex, "text_combination");
                    Show(f_textMenuSpriteIndex, "text_combination_name");

                    SetText(f_combinationDetail, f_textMenuSpriteIndex, "text_combination");
                    SetText(f_combinationName, f_textMenuSpriteIndex, "text_combination_name");
                    if (info != null)
                    {
                        SetSprite(Data.GetWeaponInfo(info.weaponType).cardIconSpriteName, f_textMenuSpriteIndex, "weapon");
                    }
                    break;
                case DETAIL_TYPE_FRIENDS:
                    Show(f_textMenuSpriteIndex, "text_username");
                    SetText(f_friendName, f_textMenuSpriteIndex, "text_username");
                    break;
            }

            // The "attack" part is shown only when the character's event ID equals the first entry
            // of Work.eventIDs.
            if ((Work.eventIDs.Length > 0) && (info != null) && (info.eventID == Work.eventIDs[0]))
            {
                Show(f_textMenuSpriteIndex, "attack");
            }
            else
            {
                Hide(f_textMenuSpriteIndex, "attack");
            }

            // Bust-up and transform parts are drawn just above the menu's own depth.
            SetDepth(f_menuDepth + 1, f_textMenuSpriteIndex, "charalist_bustup");
            SetDepth(f_menuDepth + 2, f_textMenuSpriteIndex, "transform2");


            // Combination slots are numbered from 1 and filled in table order, one slot per
            // matching character ID.
            int attributeLabelCount = 1;
            List<CombinationInfo> combinationInfos = Data.GetCombinationInfos();
            for (int i = 0; i < combinationInfos.Count; i++)
            {
                for (int j = 0; j < combinationInfos[i].characterIDs.Length; j++)
                {
                    {
                        int id = combinationInfos[i].characterIDs[j];

                        // An ID matches if it equals this character's ID, or if it has at most
                        // five digits and equals the character ID divided by 1000. For character
                        // 1234005, entry 1234 matches and entry 1234005 matches. A six-digit entry
                        // matches only if it is exactly equal.
                        if ((id != GetCharacterID()) &&
                            ((id.ToString().Length > 5) || id != GetCharacterID() / 1000))
                        {
                            continue;
                        }
                    }

                    Show(f_textMenuSpriteIndex, "technique_" + attributeLabelCount);
                    Show(f_textMenuSpriteIndex, "text_technique_" + attributeLabelCount);
                    SetText(combinationInfos[i].name, f_textMenuSpriteIndex, "text_technique_name_" + attributeLabelCount);
                    SetText(combinationInfos[i].propertyName, f_textMenuSpriteIndex, "text_technique_" + attributeLabelCount);

                    attributeLabelCount++;
                }
            }
            string noneName = Data.GetSystemText(string.Empty + SYSTEM_TEXT_ID_NONE);
            // Leftover slots up to 5 get the "none" name and have their detail hidden; with two
            // matches, slots 3, 4 and 5 are cleared.
            for (int j = attributeLabelCount; j <= 5; j++)
            {
                SetText(noneName, f_textMenuSpriteIndex, "text_technique_name_" + j);
                Hide(f_textMenuSpriteIndex, "text_technique_" + j);
            }
        }

        /// <summary>
        /// 表示する詳細タイプを設定します。
        /// </summary>
        /// <param name="detailType">表示する詳細タイプ</param>
        /// <param name="characterID">キャラクターID</param>
        protected void SetDetailType(int detailType, int characterID = -1)
		{
			// A characterID of -1 keeps the ID already set.
			f_detailType = detailType;

			if (characterID != -1)
			{
				f_characterID = characterID;
			}

            // Only these two types build f_cardSortInfo here.
            switch (f_detailType)
            {
                case DETAIL_TYPE_TEAM_EDIT:
                case DETAIL_TYPE_PROFILE:
                    // 対象キャラクターの服情報を初期化
                    InitClotheInfos();
                    break;
            }
        }

        /// <summary>
        /// 対象キャラクターの服情報を初期化します。
        /// </summary>
        protected virtual void InitClotheInfos()
        {
            // Builds the single CardSortInfo for the character; the sort order is 0 when the
            // character has no info.
            CharacterInfo characterInfo = Data.GetCharacterInfo(f_characterID);

            // 1キャラクター1カード
            {
                CardSortInfo info = new CardSortInfo();
                info.ID = f_characterID;
                info.selected = false;
                info.characterIDSortOrder = characterInfo == null ? 0 : characterInfo.characterIDSortOrder;
                // "None" texts are the defaults and are replaced below by the combination name and
                // text looked up by character ID.
                info.combinationName = Data.GetSystemText(string.Empty + SYSTEM_TEXT_ID_NONE);
                info.combinationDetail = Data.GetSystemText(string.Empty + SYSTEM_TEXT_ID_NONE);

                info.newCard = false;
                // A read status of "N" marks the card as new.
                if (Work.serverSaveData.GetCharaStatus(f_characterID).readStatus == "N")
                {// 新しいキャラ
                    info.newCard = true;
                }

                info.selected = true;
                f_cardSortInfo = info;

                // 服はもう出ないので、characterIDをclotheIDの代わりにいれる
                f_cardSortInfo.combinationName = GetCombinationNameText(f_cardSortInfo.ID);
                f_cardSortInfo.combinationDetail = GetCombinationText(f_cardSortInfo.ID);
            }
        }

        /// <summary>
        /// Returns null here and can be overridden by a subclass.
        /// </summary>
        protected virtual string GetCardName(int index)
		{
			return null;
		}

        protected void SetSpriteIndex(int textMenuSpriteIndex)
        {
            f_textMenuSpriteIndex = textMenuSpriteIndex;
        }

        protected void SetCharacterID(int characterID)
        {
            f_characterID = characterID;
        }

        protected int GetCharacterID()
        {
            return f_characterID;
        }

        protected CardSortInfo GetCardSortInfo()
        {
            return f_cardSortInfo;
        }

        protected void SetHelperInfo(Api.HelperList.Friend helpInfo)
        {
            f_helpInfo = helpInfo;
        }

        /// <summary>
        /// Does nothing for an empty name. If the texture is not cached it requests a load and
        /// waits one frame at a time until it exists, then applies it to "charalist_bustup". If the
        /// load never completes, it waits until StopCoroutine ends it.
        /// </summary>
        private IEnumerator LoadCharacterTexture(string textureName)
        {
            if (!string.IsNullOrEmpty(textureName))
            {
                string filePath = "Textures/" + textureName;
                if (!resource.ExistsRsTexture(filePath))
                {
                    resourceLoader.LoadRsTexture(filePath, this);

                    while (!resource.ExistsRsTexture(filePath))
                    {
                        yield return null;
                    }
                }
                SetTexture(filePath, f_textMenuSpriteIndex, "1", "charalist_bustup");
            }
        }

        public override void Exit(int exitCode)
        {
            base.Exit(exitCode);

            if (Work.home != null)
            {
                Work.home.HideFooterPageButton();
            }

            // Stops a pending texture load so it cannot set a texture after exit.
            StopCoroutine("LoadCharacterTexture");
        }

        //------ 処理系 ------

		protected int GetDetailType()
		{
			return f_detailType;
		}

        /// <summary>
        /// Counts combination matches with the same rule as SetCharacterDetail. The page count is
        /// that count divided by 3, rounded up, plus 1, with a minimum of 2. Zero matches give 1,
        /// raised to 2; four matches give 2 + 1 = 3.
        /// </summary>
        protected virtual void ShowPageButton()
        {
            if (Work.home != null)
            {
                int listCount = 0;
                List<CombinationInfo> combinationInfos = Data.GetCombinationInfos();
                for (int i = 0; i < combinationInfos.Count; i++)
                {
                    for (int j = 0; j < combinationInfos[i].characterIDs.Length; j++)
                    {
                        {
                            int id = combinationInfos[i].characterIDs[j];

                            if ((id != GetCharacterID()) &&
                                ((id.ToString().Length > 5) || id != GetCharacterID() / 1000))
                            {
                                continue;
                            }
                        }

                        listCount++;
                    }
                }
                int pageCount = ((listCount + 3 - 1) / 3) + 1;
                if (pageCount <= 1)
                {
                    pageCount = 2;
                }
                Work.home.ShowFooterPageButton(pageCount);
            }
        }

        /// <summary>
        /// Shows the page whose position matches pageNo and hides the other two; a pageNo outside 1
        /// to 3 hides all of them. In the footer, all page buttons are re-enabled (-1) before the
        /// current one is disabled and recoloured, so only the other pages can be picked.
        /// </summary>
        protected virtual void SetPage(int pageNo)
        {
            f_pageNo = pageNo;
            for (int i = 0; i < 3; ++i)
            {
                if (i + 1 == pageNo)
                {
                    Show(f_textMenuSpriteIndex, PageNames[i]);
                }
                else
                {
                    Hide(f_textMenuSpriteIndex, PageNames[i]);
                }
            }
            if (Work.home != null)
            {
                Work.home.EnableFooterPageButton(-1);
                Work.home.DisableFooterPageButton(pageNo);
                Work.home.ChangeFooterPageButtonColor(pageNo);
            }
        }

        /// <summary>
        /// 服情報
        /// </summary>
        protected class CardSortInfo
        {
            /// <summary>
            /// Character ID used for the combination lookups in InitClotheInfos.
            /// </summary>
            public int ID;                                      // キャラクターID
            public int characterIDSortOrder;                    // キャラクターIDソート順
            public bool selected;                               // 選択フラグ
            public string combinationName;                      // 所持クロスオーバー名
            public string combinationDetail;                    // 所持クロスオーバー詳細
            public bool newCard;                                // 新しいカードフラグ
        }
    }
}
