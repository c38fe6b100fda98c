/*
 * Loads the game's master tables into one lazily created component and serves them through static
 * lookups. ReadAll starts the ReadAllData coroutine. That coroutine asks the resource loader for
 * every table named in ExcelNames and waits until loading ends. Then, for each table, it binds a
 * shared SheetEx, parses the rows into a private list or into Work fields, and unloads the binary.
 * Text tables are parsed into f_textFileList before the readers that resolve name and detail IDs
 * against them, so the order of the read calls matters. ReadStartUp does the same for the single
 * start-up voice table under its own flag, and almost every getter returns the cached list object
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Evlelia
{
    /// <summary>
    /// マスター情報アクセスクラス
    /// </summary>
    public class Data : Object
    {
        /// <summary>
        /// One parsed text table. fileName holds the ExcelNames path it was read from and is the
        /// key GetTextFile matches on. textInfos keeps every row in sheet order, so ID lookups that
        /// stop at the first equal ID return the earliest row with that ID.
        /// </summary>
        public class TextFile
        {
            public string fileName;
            public List<TextInfo> textInfos = new List<TextInfo>();
        }

        /// <summary>
        /// Indices into ExcelNames. ReadAllData always reads ExcelNames[constant], so each value
        /// must equal the position of its path in that array, and inserting a path means
        /// renumbering every constant after it. The four constants from EXCEL_GACHA_TUTORIAL to
        /// EXCEL_GACHA_DAILY must stay consecutive, because a loop reaches them as
        /// EXCEL_GACHA_TUTORIAL + i for i from 0 to 3.
        /// </summary>
        private const int EXCEL_SYSTEM_TEXT = 0;
        private const int EXCEL_GAME_CONSTANT_INFO = 1;
        private const int EXCEL_CLOTHES_INFO_TEXT = 2;
        private const int EXCEL_WEAPON_NAME_TEXT = 3;
        private const int EXCEL_CHARA_NAME_TEXT = 4;
        private const int EXCEL_CHARA_INFO = 5;
        private const int EXCEL_COMBINATION_PROPERTY_INFO_TEXT = 6;
        private const int EXCEL_COMBINATION_INFO_TEXT = 7;
        private const int EXCEL_COMBINATION_INFO = 8;
        private const int EXCEL_AREA_INFO = 9;
        private const int EXCEL_AREA_INFO_TEXT = 10;
        private const int EXCEL_STAGE_INFO = 11;
        private const int EXCEL_HELP_INFO = 12;
        private const int EXCEL_HELP_INFO_TEXT = 13;
        private const int EXCEL_ITEM_INFO = 14;
        private const int EXCEL_ITEM_INFO_TEXT = 15;
        private const int EXCEL_ITEM_DETAIL_TEXT = 16;
        private const int EXCEL_CATEGORY_INFO = 17;
        private const int EXCEL_CATEGORY_INFO_TEXT = 18;
        private const int EXCEL_PROFILE_AFFILIATION_TEXT = 19;
        private const int EXCEL_PROFILE_AGE_TEXT = 20;
        private const int EXCEL_PROFILE_BLOODTPYE_TEXT = 21;
        private const int EXCEL_PROFILE_CLASSTYPE_TEXT = 22;
        private const int EXCEL_PROFILE_CONSTELLATION_TEXT = 23;
        private const int EXCEL_PROFILE_GRADUATE_TEXT = 24;
        private const int EXCEL_PROFILE_DETAIL_TEXT = 25;
        private const int EXCEL_PHONETIC_NAME_TEXT = 26;
        private const int EXCEL_PROFILE_INFO = 27;
        private const int EXCEL_TARGET_INFO_TEXT = 28;
        private const int EXCEL_TARGET_INFO = 29;
        private const int EXCEL_TARGET_ACTIVE_SKILL_INFO_TEXT = 30;
        private const int EXCEL_TARGET_PASSIVE_SKILL_INFO_TEXT = 31;
        private const int EXCEL_STAGE_MISSION_INFO_TEXT = 32;
        private const int EXCEL_STAGE_MISSION_INFO = 33;
        private const int EXCEL_DAILY_MISSION_INFO_TEXT = 34;
        private const int EXCEL_DAILY_MISSION_INFO = 35;
        private const int EXCEL_PLAYER_EXP_INFO = 36;
        private const int EXCEL_STORY_CHARACTER_INFO = 37;
        private const int EXCEL_STORY_WINDOW_INFO = 38;
        private const int EXCEL_REWARD_ITEM_INFO = 39;
        private const int EXCEL_CHARA_LEVELUP_INFO = 40;
        private const int EXCEL_ACTIVE_SKILL_INFO = 41;
        private const int EXCEL_ACTIVE_SKILL_INFO_TEXT = 42;
        private const int EXCEL_PASSIVE_SKILL_INFO = 43;
        private const int EXCEL_PASSIVE_SKILL_INFO_TEXT = 44;
        private const int EXCEL_COIN_PRICE_INFO = 45;
        private const int EXCEL_GOLD_PRICE_INFO = 46;
        private const int EXCEL_WEAPON_INFO = 47;
        private const int EXCEL_SCRIPT_PARAM_INFO = 48;
        private const int EXCEL_SCRIPT_DEBUG_INFO = 49;
        private const int EXCEL_LEVEL_UP_CAP_INFO = 50;
        private const int EXCEL_GACHA_LIST_INFO = 51;
        private const int EXCEL_GACHA_NAME_TEXT = 52;
        private const int EXCEL_GACHA_DETAIL_TEXT = 53;
        private const int EXCEL_GACHA_WORD_TEXT = 54;
        private const int EXCEL_GIMMICK_INFO = 55;
        private const int EXCEL_TUTORIAL_INFO_TEXT = 56;
        private const int EXCEL_TUTORIAL_INFO = 57;
        private const int EXCEL_PURCHASE_LIMIT_INFO = 58;
        private const int EXCEL_RETRY_INFO = 59;
        private const int EXCEL_TIPS_INFO_TITLE_TEXT = 60;
        private const int EXCEL_TIPS_INFO_BODY_TEXT = 61;
        private const int EXCEL_TIPS_INFO = 62;
        private const int EXCEL_BOUND_POWER_INFO = 63;
        private const int EXCEL_PASSIVE_SKILL_SET_INFO = 64;
        private const int EXCEL_PASSIVE_SKILL_SET_INFO_TEXT = 65;
        private const int EXCEL_PASSIVE_SKILL_SET_PROPETY_INFO_TEXT = 66;
        private const int EXCEL_VOICE_TITLE_INFO = 67;
        private const int EXCEL_VOICE_MENU_INFO = 68;
        private const int EXCEL_VOICE_GAME_MENU_INFO = 69;
        private const int EXCEL_VOICE_GAME_INFO = 70;
        private const int EXCEL_CHARA_SKILL_INFO = 71;
        private const int EXCEL_TUTORIAL_HELPER_INFO = 72;
        private const int EXCEL_TUTORIAL_HELPER_NAME_INFO_TEXT = 73;
        private const int EXCEL_EVENT_INFO = 74;
        private const int EXCEL_EVENT_NAME_INFO_TEXT = 75;
        private const int EXCEL_EVENT_PASSIVE_SKILL_INFO_TEXT = 76;
        private const int EXCEL_STAGE_LIMIT_INFO = 77;
        private const int EXCEL_STAGE_LIMIT_INFO_TEXT = 78;
        private const int EXCEL_SCORE_INFO = 79;
        private const int EXCEL_SCORE_INFO_TEXT = 80;
        private const int EXCEL_CHARA_PHONETIC_NAME_TEXT = 81;
        private const int EXCEL_COLLECTION_LEVELCAP_INFO = 82;
        private const int EXCEL_GACHA_PRODUCT_INFO = 83;
        private const int EXCEL_CHARA_EACH_NAME_TEXT = 84;
        private const int EXCEL_GACHA_TUTORIAL = 85;
        private const int EXCEL_GACHA_NORMAL = 86;
        private const int EXCEL_GACHA_PREMIUM = 87;
        private const int EXCEL_GACHA_DAILY = 88;
        private const int EXCEL_AVALIABLE_WORD_INFO = 89;
        private const int EXCEL_BANNED_WORD_INFO = 90;

        /// <summary>
        /// Index into StartUpExcelNames, not ExcelNames. It shares the value 0 with
        /// EXCEL_SYSTEM_TEXT, but the two arrays are separate and are read by separate coroutines.
        /// </summary>
        private const int EXCEL_VOICE_START_UP_INFO = 0;


        /// <summary>
        /// Row IDs in the system text table, used in string form. SYSTEM_TEXT_ID_UNSET is looked up
        /// for any UNSET enum value or a category of -1. The other constants are bases to which an
        /// enum's int value is added, so a weapon type whose value is 3 maps to ID 300303, and the
        /// result is turned into a string before the lookup.
        /// </summary>
        private const int SYSTEM_TEXT_ID_UNSET = 102030;
        private const int SYSTEM_TEXT_ID_SMALL_CATEGORY = 300000;
        private const int SYSTEM_TEXT_ID_GROUP = 300100;
        private const int SYSTEM_TEXT_ID_LARGE_CATEGORY = 300200;
        private const int SYSTEM_TEXT_ID_WEAPON_TYPE = 300300;
        private const int SYSTEM_TEXT_ID_CLOTHES_TYPE = 300400;
        private const int SYSTEM_TEXT_ID_ATTRIBUTE_TYPE = 300500;
        private const int SYSTEM_TEXT_ID_RARITY = 300900;

        /// <summary>
        /// Every parsed text table, with at most one entry per file name, because ReadTextInfo
        /// removes an earlier entry with the same name before adding the new one. ReadAllData
        /// clears it before the first text table is read.
        /// </summary>
        private List<TextFile> f_textFileList = new List<TextFile>();
        /// <summary>
        /// Parsed master rows, one list per table. Each reader clears its own list before refilling
        /// it, so a second ReadAllData replaces the data rather than appending to it. The getters
        /// hand out these list objects themselves, so a caller that edits a returned list changes
        /// what every later lookup sees.
        /// </summary>
        private List<CharacterInfo> f_characterInfoList = new List<CharacterInfo>();
        private List<CombinationInfo> f_combinationInfoList = new List<CombinationInfo>();
        private List<AreaInfo> f_areaInfoList = new List<AreaInfo>();
        private List<StageInfo> f_stageInfoList = new List<StageInfo>();
        private List<HelpInfo> f_helpInfoList = new List<HelpInfo>();
        private List<ItemInfo> f_itemInfoList = new List<ItemInfo>();
        private List<CategoryInfo> f_categoryInfoList = new List<CategoryInfo>();
        private List<ProfileInfo> f_profileInfoList = new List<ProfileInfo>();
        private List<TargetInfo> f_targetInfoList = new List<TargetInfo>();
        private List<StageMissionInfo> f_stageMissionInfoList = new List<StageMissionInfo>();
        private List<DailyMissionInfo> f_dailyMissionInfoList = new List<DailyMissionInfo>();
        private List<PlayerExpInfo> f_playerExpInfoList = new List<PlayerExpInfo>();
        private List<StoryCharacterInfo> f_storyCharacterInfoList = new List<StoryCharacterInfo>();
        private List<StoryWindowInfo> f_storyWindowInfoList = new List<StoryWindowInfo>();
        private List<RewardIconInfo> f_rewardIconInfoList = new List<RewardIconInfo>();
        private List<CharacterLevelupInfo> f_characterLevelupInfoList = new List<CharacterLevelupInfo>();
        private List<ActiveSkillInfo> f_activeSkillInfoList = new List<ActiveSkillInfo>();
        private List<CoinPriceInfo> f_coinPriceInfoList = new List<CoinPriceInfo>();
        private List<GoldPriceInfo> f_goldPriceInfoList = new List<GoldPriceInfo>();
        private List<WeaponInfo> f_weaponInfoList = new List<WeaponInfo>();
        private List<LevelUpCapInfo> f_levelCapInfoList = new List<LevelUpCapInfo>();
        private List<GachaInfo> f_gachaInfoList = new List<GachaInfo>();
        private List<GimmickInfo> f_gimmickInfoList = new List<GimmickInfo>();
        private List<TutorialInfo> f_tutorialInfoList = new List<TutorialInfo>();
        private List<PurchaseLimitInfo> f_purchaseLimitInfoList = new List<PurchaseLimitInfo>();
        private List<RetryInfo> f_retryInfoList = new List<RetryInfo>();
        private List<TipsInfo> f_tipsInfoList = new List<TipsInfo>();
        /// <summary>
        /// True from the start of ReadAll or ReadAllData until the last table in ReadAllData is
        /// parsed. IsReading returns it so callers can wait before using any getter.
        /// </summary>
        private bool f_readed = false;
        /// <summary>
        /// Same role as f_readed, but for the start-up voice pass only. The two passes have
        /// independent flags and can run at the same time.
        /// </summary>
        private bool f_startUpReading = false;
        /// <summary>
        /// Column 0 of every script parameter row, in row order. GetScriptParam indexes it by
        /// zero-based row number.
        /// </summary>
        private List<int> f_scriptParamList = new List<int>();
        private List<BoundPowerInfo> f_boundPowerInfoList = new List<BoundPowerInfo>();
        /// <summary>
        /// Passive skill sets, without the rows whose ID column is -1 or 0, which
        /// ReadPassiveSkillSetInfo skips.
        /// </summary>
        private List<PassiveSkillSetInfo> f_psssiveSkillSetInfoList = new List<PassiveSkillSetInfo>();
        private List<VoiceInfo> f_voiceInfoListOfCi = new List<VoiceInfo>();
        /// <summary>
        /// One voice list per voice table. Each reader sizes voiceFileNames differently for each
        /// list, so entries from different lists do not share a layout.
        /// </summary>
        private List<VoiceInfo> f_voiceInfoListOfTitle = new List<VoiceInfo>();
        private List<VoiceInfo> f_voiceInfoListOfMenu = new List<VoiceInfo>();
        private List<VoiceInfo> f_voiceInfoListOfGameMenu = new List<VoiceInfo>();
        private List<VoiceInfo> f_voiceInfoListOfGame = new List<VoiceInfo>();
        private List<VoiceInfo> f_voiceInfoListOfStartUp = new List<VoiceInfo>();
        private List<CharacterSkillInfo> f_characterSkillInfoList = new List<CharacterSkillInfo>();
        /// <summary>
        /// A single object rather than a list. ReadTutorialHelperInfo overwrites its fields in
        /// place from row 0, so a reference handed out earlier sees the values of the latest read.
        /// </summary>
        private TutorialHelperInfo f_tutorialHelperInfo = new TutorialHelperInfo();
        private List<EventInfo> f_eventInfoList = new List<EventInfo>();
        private List<StageLimitInfo> f_stageLimitInfoList = new List<StageLimitInfo>();
        private List<ScoreInfo> f_scoreInfoList = new List<ScoreInfo>();
        /// <summary>
        /// A single object whose maxLevelCaps array is overwritten in place by
        /// ReadCollectionLevelCapInfo, from row 0 of its table.
        /// </summary>
        private CollectionLevelCapInfo f_collectionLevelCapInfo = new CollectionLevelCapInfo();
        private List<GachaProductInfo> f_gachaProductInfoList = new List<GachaProductInfo>();
        /// <summary>
        /// One entry per gacha lineup file that had at least one row. The list is cleared only when
        /// the first of the four lineup files is read, so all four accumulate here.
        /// </summary>
        private List<GachaLineupInfo> f_gachaLineupInfoList = new List<GachaLineupInfo>();

        /// <summary>
        /// Resource paths. LoadRsBinary receives them as one batch, and each is then used as the
        /// SetData key, the UnloadRsBinary key and, for text tables, the fileName key in
        /// f_textFileList. The entry order must match the EXCEL_ constants above.
        /// </summary>
        private static readonly string[] ExcelNames = new string[] { "Excels/text/text_system",                                     // EXCEL_SYSTEM_TEXT
                                                                    "Excels/data/game_constant_info",                                // EXCEL_GAME_CONSTANT_INFO
                                                                    "Excels/data/clothes_info_text",                                 // EXCEL_CLOTHES_INFO_TEXT
                                                                    "Excels/data/weapon_info_text",                                  // EXCEL_WEAPON_NAME_TEXT
                                                                    "Excels/data/character_name_text",                               // EXCEL_CHARA_NAME_TEXT
                                                                    "Excels/data/character_info",                                    // EXCEL_CHARA_INFO
                                                                    "Excels/data/combination_property_info_text",                    // EXCEL_COMBINATION_PROPERTY_INFO_TEXT
                                                                    "Excels/data/combination_info_text",                             // EXCEL_COMBINATION_INFO_TEXT
                                                                    "Excels/data/combination_info",                                  // EXCEL_COMBINATION_INFO
                                                                    "Excels/data/area_info",                                         // EXCEL_AREA_INFO
                                                                    "Excels/data/area_info_text",                                    // EXCEL_AREA_INFO_TEXT
                                                                    "Excels/data/stage_info",                                        // EXCEL_STAGE_INFO
                                                                    "Excels/data/help_info",                                         // EXCEL_HELP_INFO
                                                                    "Excels/data/help_info_text",                                    // EXCEL_HELP_INFO_TEXT
                                                                    "Excels/data/item_info",                                         // EXCEL_ITEM_INFO
                                                                    "Excels/data/item_info_text",                                    // EXCEL_ITEM_INFO_TEXT
                                                                    "Excels/data/item_detail_info_text",                             // EXCEL_ITEM_DETAIL_TEXT
                                                                    "Excels/data/category_info",                                     // EXCEL_CATEGORY_INFO
                                                                    "Excels/data/category_info_text",                                // EXCEL_CATEGORY_INFO_TEXT
                                                                    "Excels/data/profile_affiliation_info_text",                     // EXCEL_PROFILE_AFFILIATION_TEXT
                                                                    "Excels/data/profile_age_info_text",                             // EXCEL_PROFILE_AGE_TEXT
                                                                    "Excels/data/profile_bloodType_info_text",                       // EXCEL_PROFILE_BLOODTPYE_TEXT
                                                                    "Excels/data/profile_class_info_text",                           // EXCEL_PROFILE_CLASSTYPE_TEXT
                                                                    "Excels/data/profile_constellation_info_text",                   // EXCEL_PROFILE_CONSTELLATION_TEXT
                                                                    "Excels/data/profile_graduate_info_text",                        // EXCEL_PROFILE_GRADUATE_TEXT
                                                                    "Excels/data/profileDetail_info_text",                           // EXCEL_PROFILE_DETAIL_TEXT
                                                                    "Excels/data/phoneticName_info_text",                            // EXCEL_PHONETIC_NAME_TEXT
                                                                    "Excels/data/profile_info",                                      // EXCEL_PROFILE_INFO
                                                                    "Excels/data/target_info_text",                                  // EXCEL_TARGET_INFO_TEXT
                                                                    "Excels/data/target_info",                                       // EXCEL_TARGET_INFO
                                                                    "Excels/data/target_active_skill_info_text",                     // EXCEL_TARGET_ACTIVE_SKILL_INFO_TEXT
                                                                    "Excels/data/target_passive_skill_info_text",                    // EXCEL_TARGET_PASSIVE_SKILL_INFO_TEXT
                                                                    "Excels/data/stage_mission_info_text",                           // EXCEL_STAGE_MISSION_INFO_TEXT
                                                                    "Excels/data/stage_mission_info",                                // EXCEL_STAGE_MISSION_INFO
                                                                    "Excels/data/daily_mission_info_text",                           // EXCEL_DAILY_MISSION_INFO_TEXT
                                                                    "Excels/data/daily_mission_info",                                // EXCEL_DAILY_MISSION_INFO
                                                                    "Excels/data/player_exp_info",                                   // EXCEL_PLAYER_EXP_INFO
                                                                    "Excels/data/story_character_info",                              // EXCEL_STORY_CHARACTER_INFO
                                                                    "Excels/data/story_window_info",                                 // EXCEL_STORY_WINDOW_INFO
                                                                    "Excels/data/rewardIcon_info",                                   // EXCEL_REWARD_ITEM_INFO
                                                                    "Excels/data/character_levelup_info",                            // EXCEL_CHARA_LEVELUP_INFO
                                                                    "Excels/data/active_skill_info",                                 // EXCEL_ACTIVE_SKILL_INFO
                                                                    "Excels/data/active_skill_info_text",                            // EXCEL_ACTIVE_SKILL_INFO_TEXT
                                                                    "Excels/data/passive_skill_info",                                // EXCEL_PASSIVE_SKILL_INFO
                                                                    "Excels/data/passive_skill_info_text",                           // EXCEL_PASSIVE_SKILL_INFO_TEXT
                                                                    "Excels/data/coin_shop_info",                                    // EXCEL_COIN_PRICE_INFO
                                                                    "Excels/data/gold_shop_info",                                    // EXCEL_GOLD_PRICE_INFO
                                                                    "Excels/data/weapon_info",                                       // EXCEL_WEAPON_INFO
                                                                    "Excels/script/script_param_info",                               // EXCEL_SCRIPT_PARAM_INFO
                                                                    "Excels/script/script_debug_info",                               // EXCEL_SCRIPT_DEBUG_INFO
                                                                    "Excels/data/character_levelcap_info",                           // EXCEL_LEVEL_UP_CAP_INFO
                                                                    "Excels/data/gacha_list_info",                                   // EXCEL_GACHA_LIST_INFO
                                                                    "Excels/data/gacha_name_text",                                   // EXCEL_GACHA_NAME_TEXT
                                                                    "Excels/data/gacha_detail_text",                                 // EXCEL_GACHA_DETAIL_TEXT
                                                                    "Excels/data/gacha_word_detail_text",                            // EXCEL_GACHA_WORD_TEXT
                                                                    "Excels/data/gimmick_info",                                      // EXCEL_GIMMICK_INFO
                                                                    "Excels/data/tutorial_info_text",                                // EXCEL_TUTORIAL_INFO_TEXT
                                                                    "Excels/data/tutorial_info",                                     // EXCEL_TUTORIAL_INFO
                                                                    "Excels/data/purchase_limit_info",                               // EXCEL_PURCHASE_LIMIT_INFO
                                                                    "Excels/data/retry_info",                                        // EXCEL_RETRY_INFO
                                                                    "Excels/data/tips_info_title_text",                              // EXCEL_TIPS_INFO_TITLE_TEXT
                                                                    "Excels/data/tips_info_body_text",                               // EXCEL_TIPS_INFO_BODY_TEXT
                                                                    "Excels/data/tips_info",                                         // EXCEL_TIPS_INFO
                                                                    "Excels/data/bound_power_info",                                  // EXCEL_BOUND_POWER_INFO
                                                                    "Excels/data/passive_skill_set_info",                            // EXCEL_PASSIVE_SKILL_SET_INFO
                                                                    "Excels/data/passive_skill_set_info_text",                       // EXCEL_PASSIVE_SKILL_SET_INFO_TEXT
                                                                    "Excels/data/passive_skill_set_property_info_text",              // EXCEL_PASSIVE_SKILL_SET_PROPETY_INFO_TEXT
                                                                    "Excels/data/voice_title_info",                                  // EXCEL_VOICE_TITLE_INFO
                                                                    "Excels/data/voice_menu_info",                                   // EXCEL_VOICE_MENU_INFO
                                                                    "Excels/data/voice_game_menu_info",                              // EXCEL_VOICE_GAME_MENU_INFO
                                                                    "Excels/data/voice_game_info",                                   // EXCEL_VOICE_GAME_INFO
                                                                    "Excels/data/character_skill_info",                              // EXCEL_CHARA_SKILL_INFO
                                                                    "Excels/data/tutorial_helper_info",                              // EXCEL_TUTORIAL_HELPER_INFO
                                                                    "Excels/data/tutorial_helper_name_text",                         // EXCEL_TUTORIAL_HELPER_NAME_INFO_TEXT
                                                                    "Excels/data/event_info",                                        // EXCEL_EVENT_INFO
                                                                    "Excels/data/event_info_text",                                   // EXCEL_EVENT_NAME_INFO_TEXT
                                                                    "Excels/data/event_passive_skill_info_text",                     // EXCEL_EVENT_PASSIVE_SKILL_INFO_TEXT
                                                                    "Excels/data/stage_limit_info",                                  // EXCEL_STAGE_LIMIT_INFO
                                                                    "Excels/data/stage_limit_info_text",                             // EXCEL_STAGE_LIMIT_INFO_TEXT
                                                                    "Excels/data/score_info",                                        // EXCEL_SCORE_INFO
                                                                    "Excels/data/score_info_text",                                   // EXCEL_SCORE_INFO_TEXT
                                                                    "Excels/data/character_phonetic_name_text",                      // EXCEL_CHARA_PHONETIC_NAME_TEXT
                                                                    "Excels/data/collection_levelcap_info",                          // EXCEL_COLLECTION_LEVELCAP_INFO
                                                                    "Excels/data/gacha_product_info",                                // EXCEL_GACHA_PRODUCT_INFO
                                                                    "Excels/data/character_info_text",                               // EXCEL_CHARA_EACH_NAME_TEXT
                                                                    "Excels/data/gacha_21000101",                                    // EXCEL_GACHA_TUTORIAL
                                                                    "Excels/data/gacha_21100102",                                    // EXCEL_GACHA_NORMAL
                                                                    "Excels/data/gacha_21200218",                                    // EXCEL_GACHA_PREMIUM
                                                                    "Excels/data/gacha_21100101",                                    // EXCEL_GACHA_DAILY
                                                                    "Excels/data/avaliable_word_info",                               // EXCEL_AVALIABLE_WORD_INFO
                                                                    "Excels/data/banned_word_info" };                                // EXCEL_BANNED_WORD_INFO

        /// <summary>
        /// The only table read by the start-up pass, kept apart so it can be loaded without the
        /// full batch.
        /// </summary>
        private static readonly string[] StartUpExcelNames = new string[] { "Excels/data/voice_start_up_info" };                       // EXCEL_VOICE_START_UP_INFO

        /// <summary>
        /// The shared instance behind every static accessor. DeleteInstance resets it to null, so
        /// the next CreateInstance builds a new, empty component that must be read again.
        /// </summary>
        private static Data f_instance = null;

        /// <summary>
        /// 初期化
        /// </summary>
        public static Data CreateInstance()
        {
            // Lazy creation. The first call adds this component to a new GameObject named Data and
            // keeps it; every later call returns the same instance until DeleteInstance runs.
            if (f_instance == null)
            {
                f_instance = new GameObject("Data").AddComponent(typeof(Data)) as Data;
            }

            return f_instance;
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public static void DeleteInstance()
        {
            if (f_instance != null)
            {
                // Unity defers the actual destruction of the component. Clearing the static field
                // at once means later accessors never reach the component being destroyed and
                // create a fresh one instead.
                Destroy(f_instance);

                f_instance = null;
            }
        }

        /// <summary>
        /// Called through the base class when the component wakes; it only sets the object's name.
        /// </summary>
        public override void OnAwake()
        {
            // 名前設定
            SetName("Data");
        }

        /// <summary>
        /// アセット取得
        /// </summary>
        public static void ReadAll()
        {
            // The flag is set before the coroutine's first step, so a caller polling IsReading
            // right after ReadAll already sees true. ReadAllData sets it again, so the coroutine
            // can also be started from another coroutine without going through ReadAll.
            CreateInstance();

            f_instance.f_readed = true;
            f_instance.StartCoroutine(Data.ReadAllData());
        }

        /// <summary>
        /// アセット取得
        /// </summary>
        public static IEnumerator ReadAllData()
        {
            // CreateInstance lets this method be started directly. A single SheetEx is reused for
            // every table: SetData rebinds it, so each reader must be done with the sheet before
            // the next SetData call.
            CreateInstance();

            SheetEx sheet = new SheetEx();
            f_instance.f_readed = true;
            // Queues every table in one batch. Nothing below may be parsed until IsLoading turns
            // false, because SetData needs the binary to be loaded already.
            f_instance.resourceLoader.LoadRsBinary(ExcelNames);

            // Yields one frame before the first IsLoading check. The loop then yields once per
            // frame until the loader reports that loading has ended.
            yield return null;

            while (f_instance.resourceLoader.IsLoading())
            {
                yield return null;
            }

            // テキストリスト初期化
            f_instance.f_textFileList.Clear();

            // System text is read first. The Convert…Name helpers that fill stage mission and
            // stage limit names read it through GetSystemText. Every block below follows the same
            // three steps: bind the sheet, parse it, then unload the binary once the rows are
            // copied out.
            sheet.SetData(ExcelNames[EXCEL_SYSTEM_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_SYSTEM_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_SYSTEM_TEXT]);

            // ゲーム定数ロード
            sheet.SetData(ExcelNames[EXCEL_GAME_CONSTANT_INFO]);
            // Game constants are written straight into Work fields rather than into a list owned
            // by this class.
            f_instance.ReadGameConstantInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GAME_CONSTANT_INFO]);

            // The clothes, weapon, name, phonetic, per-character name and passive skill text
            // tables must all be in f_textFileList before ReadCharacterInfo runs, because that
            // reader copies names from them and resolves passive skill text IDs with GetText.
            sheet.SetData(ExcelNames[EXCEL_CLOTHES_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_CLOTHES_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CLOTHES_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_WEAPON_NAME_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_WEAPON_NAME_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_WEAPON_NAME_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_CHARA_NAME_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_CHARA_NAME_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CHARA_NAME_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_CHARA_PHONETIC_NAME_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_CHARA_PHONETIC_NAME_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CHARA_PHONETIC_NAME_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_CHARA_EACH_NAME_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_CHARA_EACH_NAME_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CHARA_EACH_NAME_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_ACTIVE_SKILL_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_ACTIVE_SKILL_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_ACTIVE_SKILL_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PASSIVE_SKILL_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PASSIVE_SKILL_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PASSIVE_SKILL_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_EVENT_PASSIVE_SKILL_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_EVENT_PASSIVE_SKILL_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_EVENT_PASSIVE_SKILL_INFO_TEXT]);

            // キャラクター情報
            sheet.SetData(ExcelNames[EXCEL_CHARA_INFO]);
            // Characters must be parsed before stage missions and stage limits. The placeholders
            // in those tables can need a character name, which ConvertCharacterIDToCharacterName
            // looks up in the character list.
            f_instance.ReadCharacterInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CHARA_INFO]);
            

            // Both combination text tables precede ReadCombinationInfo, which copies names and
            // property names from them.
            sheet.SetData(ExcelNames[EXCEL_COMBINATION_PROPERTY_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_COMBINATION_PROPERTY_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_COMBINATION_PROPERTY_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_COMBINATION_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_COMBINATION_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_COMBINATION_INFO_TEXT]);

            // Yields between groups of tables spread the parsing over several frames. The reading
            // order is the same as it would be without them, so moving a yield does not change the
            // results.
            yield return null;
            
            sheet.SetData(ExcelNames[EXCEL_COMBINATION_INFO]);
            f_instance.ReadCombinationInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_COMBINATION_INFO]);

            // Area text comes before area info, because ReadAreaInfo resolves each row's name ID
            // with GetText as the row is read.
            sheet.SetData(ExcelNames[EXCEL_AREA_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_AREA_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_AREA_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_AREA_INFO]);
            f_instance.ReadAreaInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_AREA_INFO]);

            // Stage rows store only area and limit IDs and resolve no text, so they do not depend
            // on any text table being loaded.
            sheet.SetData(ExcelNames[EXCEL_STAGE_INFO]);
            f_instance.ReadStageInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_STAGE_INFO]);

            sheet.SetData(ExcelNames[EXCEL_HELP_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_HELP_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_HELP_INFO_TEXT]);

            // ReadHelpInfo keeps only the category, detail and prefab strings, and the help text
            // table stays in f_textFileList for later lookup by ID.
            sheet.SetData(ExcelNames[EXCEL_HELP_INFO]);
            f_instance.ReadHelpInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_HELP_INFO]);

            // The item name and item detail text tables are both needed by ReadItemInfo, which
            // copies both languages from them.
            sheet.SetData(ExcelNames[EXCEL_ITEM_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_ITEM_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_ITEM_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_ITEM_DETAIL_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_ITEM_DETAIL_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_ITEM_DETAIL_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_ITEM_INFO]);
            f_instance.ReadItemInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_ITEM_INFO]);

            // Category text must be present before ReadCategoryInfo copies category names from it.
            sheet.SetData(ExcelNames[EXCEL_CATEGORY_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_CATEGORY_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CATEGORY_INFO_TEXT]);

            yield return null;

            sheet.SetData(ExcelNames[EXCEL_CATEGORY_INFO]);
            f_instance.ReadCategoryInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CATEGORY_INFO]);

            // The profile text tables, including the phonetic name table, are read before
            // ReadProfileInfo resolves its text IDs against them.
            sheet.SetData(ExcelNames[EXCEL_PROFILE_AFFILIATION_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PROFILE_AFFILIATION_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PROFILE_AFFILIATION_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PROFILE_AGE_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PROFILE_AGE_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PROFILE_AGE_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PROFILE_BLOODTPYE_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PROFILE_BLOODTPYE_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PROFILE_BLOODTPYE_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PROFILE_CLASSTYPE_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PROFILE_CLASSTYPE_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PROFILE_CLASSTYPE_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PROFILE_CONSTELLATION_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PROFILE_CONSTELLATION_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PROFILE_CONSTELLATION_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PROFILE_GRADUATE_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PROFILE_GRADUATE_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PROFILE_GRADUATE_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PROFILE_DETAIL_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PROFILE_DETAIL_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PROFILE_DETAIL_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PHONETIC_NAME_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PHONETIC_NAME_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PHONETIC_NAME_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PROFILE_INFO]);
            f_instance.ReadProfileInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PROFILE_INFO]);

            yield return null;

            // The target name text and the active and passive skill text tables are all resolved
            // with GetText inside ReadTargetInfo, so the three text tables come first.
            sheet.SetData(ExcelNames[EXCEL_TARGET_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_TARGET_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TARGET_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_TARGET_ACTIVE_SKILL_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_TARGET_ACTIVE_SKILL_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TARGET_ACTIVE_SKILL_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_TARGET_PASSIVE_SKILL_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_TARGET_PASSIVE_SKILL_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TARGET_PASSIVE_SKILL_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_TARGET_INFO]);
            f_instance.ReadTargetInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TARGET_INFO]);

            // Stage mission text supplies the templates whose {n} placeholders
            // ReadStageMissionInfo fills.
            sheet.SetData(ExcelNames[EXCEL_STAGE_MISSION_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_STAGE_MISSION_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_STAGE_MISSION_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_STAGE_MISSION_INFO]);
            f_instance.ReadStageMissionInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_STAGE_MISSION_INFO]);

            sheet.SetData(ExcelNames[EXCEL_DAILY_MISSION_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_DAILY_MISSION_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_DAILY_MISSION_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_DAILY_MISSION_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_DAILY_MISSION_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_DAILY_MISSION_INFO_TEXT]);

            // Daily mission names are built from the daily mission text table read just above.
            sheet.SetData(ExcelNames[EXCEL_DAILY_MISSION_INFO]);
            f_instance.ReadDailyMissionInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_DAILY_MISSION_INFO]);

            // Player experience rows must be in ascending total-experience order for
            // GetPlayerLevel to return the right level.
            sheet.SetData(ExcelNames[EXCEL_PLAYER_EXP_INFO]);
            f_instance.ReadPlayerExpInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PLAYER_EXP_INFO]);

            yield return null;

            // Story character poses and story windows are plain layout data with no text lookups.
            sheet.SetData(ExcelNames[EXCEL_STORY_CHARACTER_INFO]);
            f_instance.ReadStoryCharacterInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_STORY_CHARACTER_INFO]);

            sheet.SetData(ExcelNames[EXCEL_STORY_WINDOW_INFO]);
            f_instance.ReadStoryWindowInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_STORY_WINDOW_INFO]);

            sheet.SetData(ExcelNames[EXCEL_REWARD_ITEM_INFO]);
            f_instance.ReadRewardIconInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_REWARD_ITEM_INFO]);

            // Character level-up rows feed GetCharacterAttackPoint, GetCharacterHitPoint and
            // GetCharacterLevel, which combine them with character rows.
            sheet.SetData(ExcelNames[EXCEL_CHARA_LEVELUP_INFO]);
            f_instance.ReadCharacterLevelupInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CHARA_LEVELUP_INFO]);

            sheet.SetData(ExcelNames[EXCEL_ACTIVE_SKILL_INFO]);
            f_instance.ReadActiveSkillInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_ACTIVE_SKILL_INFO]);

            sheet.SetData(ExcelNames[EXCEL_COIN_PRICE_INFO]);
            f_instance.ReadCoinPriceInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_COIN_PRICE_INFO]);

            sheet.SetData(ExcelNames[EXCEL_GOLD_PRICE_INFO]);
            f_instance.ReadGoldPriceInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GOLD_PRICE_INFO]);

            sheet.SetData(ExcelNames[EXCEL_WEAPON_INFO]);
            f_instance.ReadWeaponInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_WEAPON_INFO]);

            // Script parameters keep only their first column; GetScriptParam reads them by row
            // number.
            sheet.SetData(ExcelNames[EXCEL_SCRIPT_PARAM_INFO]);
            f_instance.ReadScriptParamInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_SCRIPT_PARAM_INFO]);

            sheet.SetData(ExcelNames[EXCEL_LEVEL_UP_CAP_INFO]);
            f_instance.ReadLevelCapInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_LEVEL_UP_CAP_INFO]);

            yield return null;

            // The three gacha text tables precede ReadGachaListInfo, which copies the name, detail
            // and word texts for each gacha.
            sheet.SetData(ExcelNames[EXCEL_GACHA_NAME_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_GACHA_NAME_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GACHA_NAME_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_GACHA_DETAIL_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_GACHA_DETAIL_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GACHA_DETAIL_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_GACHA_WORD_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_GACHA_WORD_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GACHA_WORD_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_GACHA_LIST_INFO]);
            f_instance.ReadGachaListInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GACHA_LIST_INFO]);

            sheet.SetData(ExcelNames[EXCEL_GIMMICK_INFO]);
            f_instance.ReadGimmickInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GIMMICK_INFO]);

            // Tutorial text precedes ReadTutorialInfo, which copies both languages by text ID.
            sheet.SetData(ExcelNames[EXCEL_TUTORIAL_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_TUTORIAL_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TUTORIAL_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_TUTORIAL_INFO]);
            f_instance.ReadTutorialInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TUTORIAL_INFO]);

            sheet.SetData(ExcelNames[EXCEL_PURCHASE_LIMIT_INFO]);
            f_instance.ReadPurchaseLimitInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PURCHASE_LIMIT_INFO]);

            sheet.SetData(ExcelNames[EXCEL_RETRY_INFO]);
            f_instance.ReadRetryInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_RETRY_INFO]);

            // The tips title table is read before a yield and the body table after it;
            // ReadTipsInfo needs both, and it runs after the body table.
            sheet.SetData(ExcelNames[EXCEL_TIPS_INFO_TITLE_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_TIPS_INFO_TITLE_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TIPS_INFO_TITLE_TEXT]);

            yield return null;

            sheet.SetData(ExcelNames[EXCEL_TIPS_INFO_BODY_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_TIPS_INFO_BODY_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TIPS_INFO_BODY_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_TIPS_INFO]);
            f_instance.ReadTipsInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TIPS_INFO]);

            sheet.SetData(ExcelNames[EXCEL_BOUND_POWER_INFO]);
            f_instance.ReadBoundPowerInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_BOUND_POWER_INFO]);

            // The passive skill set name and property text tables must precede
            // ReadPassiveSkillSetInfo.
            sheet.SetData(ExcelNames[EXCEL_PASSIVE_SKILL_SET_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PASSIVE_SKILL_SET_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PASSIVE_SKILL_SET_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PASSIVE_SKILL_SET_PROPETY_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_PASSIVE_SKILL_SET_PROPETY_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PASSIVE_SKILL_SET_PROPETY_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_PASSIVE_SKILL_SET_INFO]);
            f_instance.ReadPassiveSkillSetInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_PASSIVE_SKILL_SET_INFO]);

            // The four voice tables each have their own column layout and fill their own list;
            // their order among themselves does not matter.
            sheet.SetData(ExcelNames[EXCEL_VOICE_TITLE_INFO]);
            f_instance.ReadVoiceInfoOfTitle(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_VOICE_TITLE_INFO]);

            sheet.SetData(ExcelNames[EXCEL_VOICE_MENU_INFO]);
            f_instance.ReadVoiceInfoOfMenu(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_VOICE_MENU_INFO]);

            sheet.SetData(ExcelNames[EXCEL_VOICE_GAME_MENU_INFO]);
            f_instance.ReadVoiceInfoOfGameMenu(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_VOICE_GAME_MENU_INFO]);

            sheet.SetData(ExcelNames[EXCEL_VOICE_GAME_INFO]);
            f_instance.ReadVoiceInfoOfGame(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_VOICE_GAME_INFO]);

            yield return null;

            // Character skills resolve their names with GetText against the active skill text
            // table, which was read well before this point.
            sheet.SetData(ExcelNames[EXCEL_CHARA_SKILL_INFO]);
            f_instance.ReadCharacterSkillInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_CHARA_SKILL_INFO]);

            // Tutorial helper name text precedes the helper row, whose name ID is matched against
            // it.
            sheet.SetData(ExcelNames[EXCEL_TUTORIAL_HELPER_NAME_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_TUTORIAL_HELPER_NAME_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TUTORIAL_HELPER_NAME_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_TUTORIAL_HELPER_INFO]);
            f_instance.ReadTutorialHelperInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_TUTORIAL_HELPER_INFO]);

            // Event name text precedes ReadEventInfo.
            sheet.SetData(ExcelNames[EXCEL_EVENT_NAME_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_EVENT_NAME_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_EVENT_NAME_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_EVENT_INFO]);
            f_instance.ReadEventInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_EVENT_INFO]);

            // Score text is resolved with GetText inside ReadScoreInfo.
            sheet.SetData(ExcelNames[EXCEL_SCORE_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_SCORE_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_SCORE_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_SCORE_INFO]);
            f_instance.ReadScoreInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_SCORE_INFO]);

            // Stage limits come after the characters and the system text, because their condition
            // placeholders are filled with character names and system text names.
            sheet.SetData(ExcelNames[EXCEL_STAGE_LIMIT_INFO_TEXT]);
            f_instance.ReadTextInfo(sheet, ExcelNames[EXCEL_STAGE_LIMIT_INFO_TEXT]);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_STAGE_LIMIT_INFO_TEXT]);

            sheet.SetData(ExcelNames[EXCEL_STAGE_LIMIT_INFO]);
            f_instance.ReadStageLimitInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_STAGE_LIMIT_INFO]);

            sheet.SetData(ExcelNames[EXCEL_COLLECTION_LEVELCAP_INFO]);
            f_instance.ReadCollectionLevelCapInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_COLLECTION_LEVELCAP_INFO]);

            // Gacha product rows are filtered by platform as they are read, so the list holds only
            // ANDROID rows.
            sheet.SetData(ExcelNames[EXCEL_GACHA_PRODUCT_INFO]);
            f_instance.ReadGachaProductInfo(sheet);
            Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GACHA_PRODUCT_INFO]);

            yield return null;

            // Reads the four lineup files in a row. When i is 0 the lineup list is cleared, and
            // the later files append to it. For example, i = 2 reads
            // ExcelNames[EXCEL_GACHA_TUTORIAL + 2], the third of the four.
            for (int i = 0; i < 4; i++)
            {
                sheet.SetData(ExcelNames[EXCEL_GACHA_TUTORIAL + i]);
                f_instance.ReadGachaLineupInfo(sheet, ExcelNames[EXCEL_GACHA_TUTORIAL + i], i == 0);
                Resource.GetInstance().UnloadRsBinary(ExcelNames[EXCEL_GACHA_TUTORIAL + i]);
            }

            yield return null;

            // The available-character and banned-word tables are parsed by Work.bannedWord itself;
            // here the sheet is only bound to each table in turn.
            sheet.SetData(ExcelNames[EXCEL_AVALIABLE_WORD_INFO]);
            Work.bannedWord.ReadExcelAvailableCharacter(sheet);

            yield return null;

            sheet.SetData(ExcelNames[EXCEL_BANNED_WORD_INFO]);
            Work.bannedWord.ReadBannedWord(sheet);

            sheet = null;

            // The flag is cleared only after the last table, so IsReading stays true through every
            // yield above. An exception in any reader ends the coroutine before this point and
            // leaves the flag set to true.
            f_instance.f_readed = false;

            yield return null;
        }

        /// <summary>
        /// 読み込み中かどうか
        /// </summary>
        public static bool IsReading()
        {
            // Polling before any read creates an empty instance and returns false.
            CreateInstance();

            return f_instance.f_readed;
        }

        /// <summary>
        /// 起動シーン向けテーブル取得
        /// </summary>
        public static void ReadStartUp()
        {
            // Mirrors ReadAll for the start-up table. The flag is set before the coroutine's first
            // step so that IsStartUpReading reports true right away.
            CreateInstance();

            f_instance.f_startUpReading = true;
            f_instance.StartCoroutine(Data.ReadStartUpData());
        }

        /// <summary>
        /// 起動シーン向けテーブル取得
        /// </summary>
        public static IEnumerator ReadStartUpData()
        {
            CreateInstance();

            SheetEx sheet = new SheetEx();
            f_instance.f_startUpReading = true;
            // Loads only the start-up table. This coroutine does not touch f_readed or the text
            // list, so it does not disturb a full read.
            f_instance.resourceLoader.LoadRsBinary(StartUpExcelNames);

            yield return null;

            while (f_instance.resourceLoader.IsLoading())
            {
                yield return null;
            }

            // StartUpExcelNames is indexed with its own constant, which shares the value 0 with
            // EXCEL_SYSTEM_TEXT.
            sheet.SetData(StartUpExcelNames[EXCEL_VOICE_START_UP_INFO]);
            f_instance.ReadVoiceInfoOfStartUp(sheet);
            Resource.GetInstance().UnloadRsBinary(StartUpExcelNames[EXCEL_VOICE_START_UP_INFO]);

            sheet = null;

            // Cleared after the only table is parsed. As with the full read, an exception before
            // this point leaves the flag set to true.
            f_instance.f_startUpReading = false;

            yield return null;
        }

        /// <summary>
        /// 読み込み中かどうか
        /// </summary>
        public static bool IsStartUpReading()
        {
            CreateInstance();

            return f_instance.f_startUpReading;
        }
        
        /// <summary>
        /// テキスト読み込み
        /// </summary>
        private void ReadTextInfo(SheetEx sheet, string textFileName)
        {
            // Replaces any earlier table with the same file name, so reading one file twice leaves
            // a single entry that holds the rows of the later read.
            TextFile textFile = null;

            textFile = GetTextFile(textFileName);

            if (textFile != null)
            {
                f_textFileList.Remove(textFile);
                // Drops any null entries, because GetTextFile's Find reads c.fileName and would
                // throw on a null.
                f_textFileList.RemoveAll(e => e == null);
            }

            textFile = new TextFile();
            textFile.fileName = textFileName;
            textFile.textInfos = new List<TextInfo>();

            // Columns 0 to 2 are stored: the ID, the Japanese text and the English text. Further
            // columns are visited but ignored, and a sheet with fewer than three columns leaves
            // the missing fields at their defaults.
            int numOfRows = sheet.GetMaxOfRows();
            int numOfColumns = sheet.GetMaxOfColumns();
            
            // Every row becomes a TextInfo, blank rows included, kept in sheet order.
            for (int i = 0; i < numOfRows; i++)
            {
                TextInfo textInfo = new TextInfo();

                for(int j = 0; j < numOfColumns; j++)
                {
                    if (j == 0)
                    {
                        textInfo.ID = sheet.GetString(j, i);
                    }

                    if (j == 1)
                    {
                        textInfo.textOfJapanese = sheet.GetString(j, i);
                    }

                    if (j == 2)
                    {
                        textInfo.textOfEnglish = sheet.GetString(j, i);
                    }
                }

                textFile.textInfos.Add(textInfo);
            }

            f_textFileList.Add(textFile);
        }

        /// <summary>
        /// テキストファイル取得
        /// </summary>
        public static TextFile GetTextFile(string textFileName)
        {
            // Exact, case-sensitive comparison of the path string. Returns null if that table has
            // not been read yet or was removed.
            CreateInstance();

            return f_instance.f_textFileList.Find(c => c.fileName == textFileName);
        }

        /// <summary>
        /// Returns null, not an empty string, when either the file or the ID is missing. Readers
        /// that assign GetText straight to a field, such as the area, target, score and character
        /// skill readers, can therefore store null. On a match the value is the TextInfo's text
        /// member.
        /// </summary>
        public static string GetText(string textFileName, string textID)
        {
            CreateInstance();

            TextFile textFile = GetTextFile(textFileName);
            if (textFile != null)
            {
                TextInfo textInfo = textFile.textInfos.Find(c => c.ID == textID);
                if (textInfo != null)
                {
                    return textInfo.text;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Wraps the number in braces, so findWhat 2 replaces every occurrence of {2}. Null or
        /// empty text returns null rather than being passed through. A null replaceWith removes the
        /// placeholder, because that is what string.Replace does with a null new value.
        /// </summary>
        public static string ReplaceString(string text, int findWhat, string replaceWith)
        {
            string findWhatString = "{" + findWhat + "}";

            if (!System.String.IsNullOrEmpty(text))
            {
                return text.Replace(findWhatString, replaceWith);
            }

            return null;
        }

        /// <summary>
        /// Any findWhat that parses as an int is rejected: the method logs an error and returns
        /// null, so numeric placeholders must go through the int overload. Otherwise the
        /// placeholder is the braced name, for example findWhat "name" targets {name}. Null or
        /// empty text also returns null.
        /// </summary>
        public static string ReplaceString(string text, string findWhat, string replaceWith)
        {
            int i;
            if (int.TryParse(findWhat, out i))
            {
                Debug.LogError("[String.cs] Error Integer should be through the [ReplaceStringThatEnterValue]");
            }
            else if (!System.String.IsNullOrEmpty(text))
            {
                findWhat = "{" + findWhat + "}";
                return text.Replace(findWhat, replaceWith);
            }
            return null;
        }

        /// <summary>
        /// テキスト中の行数を知る
        /// </summary>
        public static int SearchCountOfLineInText(string text)
        {
            // Counts the newline characters by comparing the length before and after removing
            // them, then adds one. "a\nb\nc" has length 5 and 3 without newlines, giving 3. An
            // empty string gives 1, a trailing newline counts as one more line, and null text
            // throws.
            return text.Length - text.Replace("\n", string.Empty).Length + 1;
        }
        /// <summary>
        /// system_text.csvファイルから該当テキスト取得
        /// </summary>
        public static string GetSystemText(string textID)
        {
            // Linear scan of the system text rows, in which the first matching ID wins. It returns
            // string.Empty on a miss, unlike GetText, which returns null.
            CreateInstance();

            TextFile textFile = GetTextFile(ExcelNames[EXCEL_SYSTEM_TEXT]);

            if (textFile != null)
            {
                foreach (TextInfo textInfo in textFile.textInfos)
                {
                    if (textInfo.ID == textID)
                    {
                        return textInfo.text;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// ゲーム情報読み込み
        /// </summary>
        private void ReadGameConstantInfo(SheetEx sheet)
        {
            // Each row is a pair. Column 0 is an int cast to GameConstantType, and column 1 is
            // that constant's value. A row whose type matches none of the branches is skipped, and
            // a repeated type overwrites the earlier value in Work.
            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;
            Define.GameConstantType gameConstantType = Define.GameConstantType.STAMINA_RECOVERY_TIME;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                gameConstantType = (Define.GameConstantType)sheet.GetInteger(index++, i);

                if (gameConstantType == Define.GameConstantType.STAMINA_RECOVERY_TIME)
                {   // スタミナ回復時間
                    // Converts a time-of-day string into seconds since midnight: "01:30:15" gives
                    // 1*3600 + 30*60 + 15 = 5415. Only the hour, minute and second are used.
                    // DateTime.Parse throws FormatException on text it cannot parse, and that ends
                    // ReadAllData.
                    System.DateTime jikaku;
                    string st = sheet.GetString(index++, i);
                    jikaku = System.DateTime.Parse(st);
                    int Hour = jikaku.Hour;
                    int Min = jikaku.Minute;
                    int Sec = jikaku.Second;
                    Work.staminaRecoveryTime = Hour * 60 * 60 + Min * 60 + Sec;
                }
                else if(gameConstantType == Define.GameConstantType.NUM_OF_PRESENT_STAMINAS)
                {   // 1日1回確定でもらえるスタミナの数
                    Work.numOfPresentStaminas = sheet.GetInteger(index++, i);
                }
                else if(gameConstantType == Define.GameConstantType.PRESENT_STAMINA_RESET_TIME)
                {   // スタミナ受け取りリセット時刻
                    // Reset times are packed as HHMMSS decimal digits instead of seconds:
                    // "04:05:06" becomes 4*10000 + 5*100 + 6 = 40506. Packed values compare in
                    // time-of-day order as plain ints.
                    string st = sheet.GetString(index++, i);
                    System.DateTime jikaku;
                    jikaku = System.DateTime.Parse(st);
                    int Hour = jikaku.Hour;
                    int Min = jikaku.Minute;
                    int Sec = jikaku.Second;
                    Work.presentStaminaResetTime = Hour * 10000 + Min * 100 + Sec;
                }
                else if(gameConstantType == Define.GameConstantType.LOGIN_BONUS_RESET_TIME)
                {   // ログインボーナスリセット時刻
                    // Uses the same HHMMSS packing as the stamina reset time: "23:59:00" becomes
                    // 235900.
                    string st = sheet.GetString(index++, i);
                    System.DateTime jikaku;
                    jikaku = System.DateTime.Parse(st);
                    int Hour = jikaku.Hour;
                    int Min = jikaku.Minute;
                    int Sec = jikaku.Second;
                    Work.loginBonusResetTime = Hour * 10000 + Min * 100 + Sec;
                }
                else if(gameConstantType == Define.GameConstantType.NUM_OF_FRIENDS)
                {   // 最大フレンド数
                    Work.numOfFriends = sheet.GetInteger(index++, i);
                }
                else if(gameConstantType == Define.GameConstantType.NUM_OF_GOLDS_RECOVERY_GUTS)
                {   // 気力全回復時のゴールド消費値
                    Work.numOfGoldsRecoveryGuts = sheet.GetInteger(index++, i);
                }
                else if(gameConstantType == Define.GameConstantType.DAILY_MISSION_RESET_TIME)
                {   // デイリーミッションスタンプリセット時間
                    // Uses the same HHMMSS packing, and the same FormatException if the cell
                    // cannot be parsed as a time.
                    string st = sheet.GetString(index++, i);
                    System.DateTime jikaku;
                    jikaku = System.DateTime.Parse(st);
                    int Hour = jikaku.Hour;
                    int Min = jikaku.Minute;
                    int Sec = jikaku.Second;
                    Work.dailyMissionResetTime = Hour * 10000 + Min * 100 + Sec;
                }
                else if(gameConstantType == Define.GameConstantType.NUM_OF_COINS_RECOVERY_GUTS)
                {   // 気力全回復時のコイン消費値
                    Work.numOfCoinsRecoveryGuts = sheet.GetInteger(index++, i);
                }
                else if(gameConstantType == Define.GameConstantType.NUM_OF_LOWEST_USE_GUTS)
                {   // ステージ開始に必要なガッツの最低値
                    Work.numOfLowestUseGuts = sheet.GetInteger(index++, i);
                }
                else if(gameConstantType == Define.GameConstantType.ENEMY_DAMAGE_DECAY_RATE)
                {   // 魔法属性ダメージ受けた場合の減衰率
                    Work.enemyDamageDecayRate = sheet.GetInteger(index++, i);
                }
                else if(gameConstantType == Define.GameConstantType.STAGE_FAILURE_CHARACTER_EXP_MAGNIFICATION)
                {   // ステージ失敗した場合のキャラ経験値の倍率
                    Work.stageFailureCharaExpMagnification = sheet.GetInteger(index++, i);
                }
                else if(gameConstantType == Define.GameConstantType.STAGE_FAILURE_PLAYER_EXP_MAGNIFICATION)
                {   // ステージ失敗した場合のプレイヤー経験値の倍率
                    Work.stageFailurePlayerExpMagnification = sheet.GetInteger(index++, i);
                }
                else if(gameConstantType == Define.GameConstantType.EVENT_STAGE_FAILURE_PLAYER_EXP_MAGNIFICATION)
                {   // ステージ失敗した場合のプレイヤー経験値の倍率
                    Work.eventStageFailurePlayerExpMagnification = sheet.GetInteger(index++, i);
                }
            }
        }

        /// <summary>
        /// Scans the character name text table, not the character list, so textID must be a name
        /// text ID such as CharacterInfo.nameID. It returns an empty string on a miss.
        /// </summary>
        public static string GetCharacterName(string textID)
        {
            CreateInstance();

            TextFile textFile = GetTextFile(ExcelNames[EXCEL_CHARA_NAME_TEXT]);

            if (textFile != null)
            {
                foreach (TextInfo textInfo in textFile.textInfos)
                {
                    if (textInfo.ID == textID)
                    {
                        return textInfo.text;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// キャラクター情報読み込み
        /// </summary>
        private void ReadCharacterInfo(SheetEx sheet)
        {
            // The five text tables are fetched once before the row loop. Any table that has not
            // been read yet is null, and the name fields it would supply stay unset for every row.
            // GetTextFile goes through f_instance, which is the object this reader runs on.
            TextFile nameTextFile = GetTextFile(ExcelNames[EXCEL_CHARA_NAME_TEXT]);
            TextFile phoneticNameTextFile = GetTextFile(ExcelNames[EXCEL_CHARA_PHONETIC_NAME_TEXT]);
            TextFile eachNameTextFile = GetTextFile(ExcelNames[EXCEL_CHARA_EACH_NAME_TEXT]);
            TextFile weaponTextFile = GetTextFile(ExcelNames[EXCEL_WEAPON_NAME_TEXT]);
            TextFile clothesTextFile = GetTextFile(ExcelNames[EXCEL_CLOTHES_INFO_TEXT]);

            int numOfRows = sheet.GetMaxOfRows();
            int numOfColumns = sheet.GetMaxOfColumns();

            // Clearing first means a repeated read replaces the characters instead of duplicating
            // them.
            f_characterInfoList.Clear();

            for (int i = 0; i < numOfRows; i++)
            {
                CharacterInfo characterInfo = new CharacterInfo();

                // Column-driven reading: each column number maps to one field, and only the
                // columns present in the sheet are visited. A sheet with fewer columns leaves the
                // later fields at their defaults. Column 30 has no branch and is never stored.
                for (int j = 0; j < numOfColumns; j++)
                {
                    if (j == 0)
                    {
                        characterInfo.ID = sheet.GetInteger(j, i);
                    }
                    else if (j == 1)
                    {
                        characterInfo.characterID = sheet.GetInteger(j, i);
                    }
                    else if (j == 2)
                    {
                        characterInfo.characterIDSortOrder = sheet.GetInteger(j, i);
                    }
                    else if (j == 3)
                    {
                        characterInfo.eachNameID = sheet.GetString(j, i);
                    }
                    else if (j == 4)
                    {
                        characterInfo.nameID = sheet.GetString(j, i);
                    }
                    else if (j == 5)
                    {
                        characterInfo.phoneticNameID = sheet.GetString(j, i);
                    }
                    else if (j == 6)
                    {
                        characterInfo.clothesType = (Define.ClothesType)sheet.GetInteger(j, i);
                    }
                    else if (j == 7)
                    {
                        characterInfo.clothesTypeNameID = sheet.GetString(j, i);
                    }
                    else if (j == 8)
                    {
                        characterInfo.voiceNoOfGame = sheet.GetInteger(j, i);
                    }
                    else if (j == 9)
                    {
                        characterInfo.voiceNoOfMenu = sheet.GetInteger(j, i);
                    }
                    else if (j == 10)
                    {
                        // Columns 10 and 11 fill the first two category slots.
                        characterInfo.categoryIndexs[0] = sheet.GetInteger(j, i);
                    } 
                    else if (j == 11)
                    {
                        characterInfo.categoryIndexs[1] = sheet.GetInteger(j, i);
                    }
                    else if (j == 12)
                    {
                        characterInfo.group = (Define.Group)sheet.GetInteger(j, i);
                    }
                    else if (j == 13)
                    {
                        characterInfo.collectionNo = sheet.GetInteger(j, i);
                    }
                    else if (j == 14)
                    {
                        characterInfo.sortOrder = sheet.GetInteger(j, i);
                    }
                    else if (j == 15)
                    {
                        characterInfo.committee = (Define.Committee)sheet.GetInteger(j, i);
                    }
                    else if (j == 16)
                    {
                        characterInfo.trajectoryType = (Define.TrajectoryType)sheet.GetInteger(j, i);
                    }
                    else if (j == 17)
                    {
                        characterInfo.weaponType = (Define.WeaponType)sheet.GetInteger(j, i);
                    }
                    else if (j == 18)
                    {
                        characterInfo.weaponTypeNameID = sheet.GetString(j, i);
                    }
                    else if (j == 19)
                    {
                        characterInfo.weaponProperty = (Define.WeaponProperty)sheet.GetInteger(j, i);
                    }
                    else if (j == 20)
                    {
                        characterInfo.weaponDistanceY = sheet.GetInteger(j, i);
                    }
                    else if (j == 21)
                    {
                        characterInfo.weaponDistanceX = sheet.GetInteger(j, i);
                    }
                    else if (j == 22)
                    {
                        characterInfo.weaponDistanceText = sheet.GetString(j, i);
                    }
                    else if (j == 23)
                    {
                        characterInfo.attribute = (Define.Attribute)sheet.GetInteger(j, i);
                    }
                    else if (j == 24)
                    {
                        characterInfo.rarity = (Define.Rarity)sheet.GetInteger(j, i);
                    }
                    else if (j == 25)
                    {
                        characterInfo.attackPoint = sheet.GetInteger(j, i);
                    }
                    else if (j == 26)
                    {
                        characterInfo.criticalProbability = sheet.GetInteger(j, i);
                    }
                    else if (j == 27)
                    {
                        characterInfo.hitPoint = sheet.GetInteger(j, i);
                    }
                    else if (j == 28)
                    {
                        characterInfo.recoveryTurn = sheet.GetInteger(j, i);
                    }
                    else if (j == 29)
                    {
                        characterInfo.weight = sheet.GetInteger(j, i);
                    }
                    else if (j == 31)
                    {
                        characterInfo.growthType = (Define.GrowthType)sheet.GetInteger(j, i);
                    }
                    else if (j == 32)
                    {
                        characterInfo.passiveSkill = (Define.PassiveSkill)sheet.GetInteger(j, i);
                    }
                    else if (j == 33)
                    {
                        // Columns 33 to 36 fill passive skill parameters 0 to 3 in order.
                        characterInfo.passiveSkillParams[0] = sheet.GetInteger(j, i);
                    }
                    else if (j == 34)
                    {
                        characterInfo.passiveSkillParams[1] = sheet.GetInteger(j, i);
                    }
                    else if (j == 35)
                    {
                        characterInfo.passiveSkillParams[2] = sheet.GetInteger(j, i);
                    }
                    else if (j == 36)
                    {
                        characterInfo.passiveSkillParams[3] = sheet.GetInteger(j, i);
                    }
                    else if (j == 37)
                    {
                        // The passive skill name and detail columns hold text IDs that are
                        // resolved at once through GetText. A missing ID stores null, not an empty
                        // string.
                        characterInfo.passiveSkillName = GetText(ExcelNames[EXCEL_PASSIVE_SKILL_INFO_TEXT], sheet.GetString(j, i));
                    }
                    else if (j == 38)
                    {
                        characterInfo.passiveSkillDetail = GetText(ExcelNames[EXCEL_PASSIVE_SKILL_INFO_TEXT], sheet.GetString(j, i));
                    }
                    else if (j == 39)
                    {
                        characterInfo.eventID = sheet.GetInteger(j, i);
                    }
                    else if (j == 40)
                    {
                        // The event passive skill columns interleave. Columns 40 to 44 fill skill
                        // 0, parameters 0 to 2 and name 0; columns 45 to 49 fill skill 1,
                        // parameters 3 to 5 and name 1. The parameters for event skill k therefore
                        // sit at indices 3k to 3k+2.
                        characterInfo.eventPassiveSkills[0] = sheet.GetInteger(j, i);
                    }
                    else if (j == 41)
                    {
                        characterInfo.eventPassiveSkillParams[0] = sheet.GetInteger(j, i);
                    }
                    else if (j == 42)
                    {
                        characterInfo.eventPassiveSkillParams[1] = sheet.GetInteger(j, i);
                    }
                    else if (j == 43)
                    {
                        characterInfo.eventPassiveSkillParams[2] = sheet.GetInteger(j, i);
                    }
                    else if (j == 44)
                    {
                        characterInfo.eventPassiveSkillNames[0] = GetText(ExcelNames[EXCEL_EVENT_PASSIVE_SKILL_INFO_TEXT], sheet.GetString(j, i));
                    }
                    else if (j == 45)
                    {
                        characterInfo.eventPassiveSkills[1] = sheet.GetInteger(j, i);
                    }
                    else if (j == 46)
                    {
                        characterInfo.eventPassiveSkillParams[3] = sheet.GetInteger(j, i);
                    }
                    else if (j == 47)
                    {
                        characterInfo.eventPassiveSkillParams[4] = sheet.GetInteger(j, i);
                    }
                    else if (j == 48)
                    {
                        characterInfo.eventPassiveSkillParams[5] = sheet.GetInteger(j, i);
                    }
                    else if (j == 49)
                    {
                        characterInfo.eventPassiveSkillNames[1] = GetText(ExcelNames[EXCEL_EVENT_PASSIVE_SKILL_INFO_TEXT], sheet.GetString(j, i));
                    }
                    else if (j == 50)
                    {
                        characterInfo.numSupport = sheet.GetInteger(j, i);
                    }
                    else if (j == 51)
                    {
                        characterInfo.upgradeID = sheet.GetInteger(j, i);
                    }
                    else if (j == 52)
                    {
                        // The collider size columns are read as floats, unlike the integer stat
                        // columns around them.
                        characterInfo.colliderWidth = sheet.GetFloat(j, i);
                    }
                    else if (j == 53)
                    {
                        characterInfo.colliderHeight = sheet.GetFloat(j, i);
                    }
                    else if (j == 54)
                    {
                        characterInfo.bodyType = (Define.BodyType)sheet.GetInteger(j, i);
                    }
                    else if (j == 55)
                    {
                        characterInfo.gameFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 56)
                    {
                        characterInfo.menuFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 57)
                    {
                        characterInfo.miniCharaFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 58)
                    {
                        characterInfo.iconFilePath= sheet.GetString(j, i);
                    }
                    else if (j == 59)
                    {
                        characterInfo.cutinFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 60)
                    {
                        characterInfo.gachaFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 61)
                    {
                        characterInfo.gameBoatStageFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 62)
                    {
                        characterInfo.homeMenuFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 63)
                    {
                        characterInfo.wholeBodyFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 64)
                    {
                        // Columns 64 to 66 fill the three event file paths in order.
                        characterInfo.eventFilePaths[0] = sheet.GetString(j, i);
                    }
                    else if (j == 65)
                    {
                        characterInfo.eventFilePaths[1] = sheet.GetString(j, i);
                    }
                    else if (j == 66)
                    {
                        characterInfo.eventFilePaths[2] = sheet.GetString(j, i);
                    }
                }

                // After all columns of the row are read, each stored ID is matched against its
                // text table. The first row with an equal ID supplies both languages, and no match
                // leaves the name fields unset.
                if (nameTextFile != null)
                {
                    foreach (TextInfo textInfo in nameTextFile.textInfos)
                    {
                        if (textInfo.ID == characterInfo.nameID)
                        {
                            characterInfo.nameOfJapanese = textInfo.textOfJapanese;
                            characterInfo.nameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (phoneticNameTextFile != null)
                {
                    foreach (TextInfo textInfo in phoneticNameTextFile.textInfos)
                    {
                        if (textInfo.ID == characterInfo.phoneticNameID)
                        {
                            characterInfo.phoneticNameOfJapanese = textInfo.textOfJapanese;
                            characterInfo.phoneticNameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (eachNameTextFile != null)
                {
                    foreach (TextInfo textInfo in eachNameTextFile.textInfos)
                    {
                        if (textInfo.ID == characterInfo.eachNameID)
                        {
                            characterInfo.eachNameOfJapanese = textInfo.textOfJapanese;
                            characterInfo.eachNameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (weaponTextFile != null)
                {
                    foreach (TextInfo textInfo in weaponTextFile.textInfos)
                    {
                        if (textInfo.ID == characterInfo.weaponTypeNameID)
                        {
                            characterInfo.weaponTypeNameOfJapanese = textInfo.textOfJapanese;
                            characterInfo.weaponTypeNameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (clothesTextFile != null)
                {
                    foreach (TextInfo textInfo in clothesTextFile.textInfos)
                    {
                        if (textInfo.ID == characterInfo.clothesTypeNameID)
                        {
                            characterInfo.clothesTypeNameOfJapanese = textInfo.textOfJapanese;
                            characterInfo.clothesTypeNameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                f_characterInfoList.Add(characterInfo);
            }
        }
        
        /// <summary>
        /// キャラクター情報取得
        /// </summary>
        public static CharacterInfo GetCharacterInfo(int characterID)
        {
            // Matches the row ID from column 0, not the characterID from column 1. It returns the
            // first match, or null.
            CreateInstance();

            return f_instance.f_characterInfoList.Find(c => c.ID == characterID);
        }

        public static List<CharacterInfo> GetCharacterInfos()
        {
            CreateInstance();

            // The shared list itself, in sheet order.
            return f_instance.f_characterInfoList;
        }

        /// <summary>
        /// keyであるcharacterIDにて取得できた全キャラのnameを返す
        /// </summary>
        public static string ConvertCharacterIDToCharacterName(int characterID)
        {
            // Tries the row ID first, then falls back to the first row whose characterID equals
            // the value. It returns an empty string when neither matches; on a match the text is
            // the row's name member.
            CreateInstance();

            string characterName = string.Empty;
            CharacterInfo characterInfo = GetCharacterInfo(characterID);
            
            // 進化前後の全キャラを取得
            if (characterInfo != null)
            {
                characterName = characterInfo.name;
            }
            else
            {
                // ID違いで検索
                characterInfo = f_instance.f_characterInfoList.Find(c => c.characterID == characterID);
                if (characterInfo != null)
                {
                    characterName = characterInfo.name;
                }
            }

            return characterName;
        }

        /// <summary>
        /// 武器タイプをから、systemTextにおけるIDに置き換えて、該当テキストで返す
        /// </summary>
        public static string ConvertWeaponTypeToWeaponName(Define.WeaponType weaponType)
        {
            // UNSET maps to the shared unset ID. Any other value is added to the weapon base, so
            // an enum value of 4 gives 300304. The ID is turned into a string because system text
            // IDs are stored as strings, and a missing row yields an empty string.
            string weaponName = string.Empty;
            int weaponNameID = 0;

            if (weaponType == Define.WeaponType.UNSET)
            {
                weaponNameID = SYSTEM_TEXT_ID_UNSET;
                weaponName = GetSystemText(weaponNameID.ToString());
            }
            else
            {
                weaponNameID = SYSTEM_TEXT_ID_WEAPON_TYPE + (int)weaponType;
                weaponName = GetSystemText(weaponNameID.ToString());
            }
            return weaponName;
        }

        /// <summary>
        /// キャラタイプをから、systemTextにおけるIDに置き換えて、該当テキストで返す
        /// </summary>
        public static string ConvertGroupTypeToGroupName(Define.Group group)
        {
            // Same scheme with the group base: UNSET maps to the unset ID, and a group value of 2
            // gives 300102.
            string groupName = string.Empty;
            int groupeNameID = 0;
            
            if (group == Define.Group.UNSET)
            {
                groupeNameID = SYSTEM_TEXT_ID_UNSET;
                groupName = GetSystemText(groupeNameID.ToString());
            }
            else
            {
                groupeNameID = SYSTEM_TEXT_ID_GROUP + (int)group;
                groupName = GetSystemText(groupeNameID.ToString());
            }

            return groupName;
        }

        /// <summary>
        /// 衣装タイプをから、systemTextにおけるIDに置き換えて、該当テキストで返す
        /// </summary>
        public static string ConvertClothesTypeToClothesName(Define.ClothesType clothesType)
        {
            // Same scheme with the clothes base: a clothes type value of 1 gives 300401.
            string clothesName = string.Empty;
            int clothesNameID = 0;
            
            if (clothesType == Define.ClothesType.UNSET)
            {
                clothesNameID = SYSTEM_TEXT_ID_UNSET;
                clothesName = GetSystemText(clothesNameID.ToString());
            }
            else
            {
                clothesNameID = SYSTEM_TEXT_ID_CLOTHES_TYPE + (int)clothesType;
                clothesName = GetSystemText(clothesNameID.ToString());
            }
            
            return clothesName;
        }

        /// <summary>
        /// 属性をから、systemTextにおけるIDに置き換えて、該当テキストで返す
        /// </summary>
        public static string ConvertAttributeTypeToAttributeName(Define.Attribute attribute)
        {
            // Same scheme with the attribute base: an attribute value of 3 gives 300503.
            string attributeName = string.Empty;
            int attributeNameID = 0;
            
            if (attribute == Define.Attribute.UNSET)
            {
                attributeNameID = SYSTEM_TEXT_ID_UNSET;
                attributeName = GetSystemText(attributeNameID.ToString());
            }
            else
            {
                attributeNameID = SYSTEM_TEXT_ID_ATTRIBUTE_TYPE + (int)attribute;
                attributeName = GetSystemText(attributeNameID.ToString());
            }
            
            return attributeName;
        }

        /// <summary>
        /// 大カテゴリから、systemTextにおけるIDに置き換えて、該当テキストで返す
        /// </summary>
        public static string ConvertLargeCategoryToLargeCategoryName(int category)
        {
            // The category is 1-based here: 1 maps to 300200 and 3 maps to 300202, while -1 means
            // unset. A category of 0 computes 300199.
            string categoryName = string.Empty;
            int categoryNameID = 0; 

            if (category == -1)
            {
                categoryNameID = SYSTEM_TEXT_ID_UNSET;
                categoryName = GetSystemText(categoryNameID.ToString());
            }
            else
            {
                categoryNameID = SYSTEM_TEXT_ID_LARGE_CATEGORY + category - 1;
                categoryName = GetSystemText(categoryNameID.ToString());
            }

            return categoryName;
        }

        /// <summary>
        /// レアリティから、systemTextにおけるIDに置き換えて、該当テキストで返す
        /// </summary>
        public static string ConvertRarityToLargeRarityName(Define.Rarity rarity)
        {
            // Same scheme with the rarity base: a rarity value of 2 gives 300902.
            string rarityName = string.Empty;
            int rarityNameID = 0;

            if (rarity == Define.Rarity.UNSET)
            {
                rarityNameID = SYSTEM_TEXT_ID_UNSET;
                rarityName = GetSystemText(rarityNameID.ToString());
            }
            else
            {
                rarityNameID = SYSTEM_TEXT_ID_RARITY + (int)rarity;
                rarityName = GetSystemText(rarityNameID.ToString());
            }

            return rarityName;
        }
        
        /// <summary>
        /// キャラクター組合せ情報読み込み
        /// </summary>
        private void ReadCombinationInfo(SheetEx sheet)
        {
            // Both text tables are fetched once; if either has not been read, the matching name
            // fields stay unset.
            TextFile textFile = GetTextFile(ExcelNames[EXCEL_COMBINATION_INFO_TEXT]);
            TextFile propertyTextFile = GetTextFile(ExcelNames[EXCEL_COMBINATION_PROPERTY_INFO_TEXT]);

            int numOfRows = sheet.GetMaxOfRows();
            int numOfColumns = sheet.GetMaxOfColumns();

            f_combinationInfoList.Clear();

            for (int i = 0; i < numOfRows; i++)
            {
                CombinationInfo combinationInfo = new CombinationInfo();

                // Columns 7 to 14 alternate between a character ID and its layer for four slots,
                // so slot k takes its ID from column 7 + 2k and its layer from column 8 + 2k.
                for (int j = 0; j < numOfColumns; j++)
                {
                    if (j == 0)
                    {
                        combinationInfo.ID = sheet.GetInteger(j, i);
                    }
                    else if (j == 1)
                    {
                        combinationInfo.nameID = sheet.GetString(j, i);
                    }
                    else if (j == 2)
                    {
                        combinationInfo.propertyNameID = sheet.GetString(j, i);
                    }
                    else if (j == 3)
                    {
                        combinationInfo.sortOrder = sheet.GetInteger(j, i);
                    }
                    else if (j == 4)
                    {
                        combinationInfo.power = sheet.GetFloat(j, i);
                    }
                    else if (j == 5)
                    {
                        combinationInfo.attackRange = (Define.AttackRange)sheet.GetInteger(j, i);
                    }
                    else if (j == 6)
                    {
                        combinationInfo.numTarget = sheet.GetInteger(j, i);
                    }
                    else if (j == 7)
                    {
                        combinationInfo.characterIDs[0] = sheet.GetInteger(j, i);
                    }
                    else if (j == 8)
                    {
                        combinationInfo.characterLayers[0] = sheet.GetInteger(j, i);
                    }
                    else if (j == 9)
                    {
                        combinationInfo.characterIDs[1] = sheet.GetInteger(j, i);
                    }
                    else if (j == 10)
                    {
                        combinationInfo.characterLayers[1] = sheet.GetInteger(j, i);
                    }
                    else if (j == 11)
                    {
                        combinationInfo.characterIDs[2] = sheet.GetInteger(j, i);
                    }
                    else if (j == 12)
                    {
                        combinationInfo.characterLayers[2] = sheet.GetInteger(j, i);
                    }
                    else if (j == 13)
                    {
                        combinationInfo.characterIDs[3] = sheet.GetInteger(j, i);
                    }
                    else if (j == 14)
                    {
                        combinationInfo.characterLayers[3] = sheet.GetInteger(j, i);
                    }
                    else if (j == 15)
                    {
                        combinationInfo.filePath = sheet.GetString(j, i);
                    }
                }

                if (textFile != null)
                {
                    foreach (TextInfo textInfo in textFile.textInfos)
                    {
                        if (textInfo.ID == combinationInfo.nameID)
                        {
                            combinationInfo.nameOfJapanese = textInfo.textOfJapanese;
                            combinationInfo.nameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (propertyTextFile != null)
                {
                    foreach (TextInfo textInfo in propertyTextFile.textInfos)
                    {
                        if (textInfo.ID == combinationInfo.propertyNameID)
                        {
                            combinationInfo.propertyNameOfJapanese = textInfo.textOfJapanese;
                            combinationInfo.propertyNameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }
                
                f_combinationInfoList.Add(combinationInfo);
            }
        }
        
        /// <summary>
        /// キャラクター組合せ情報取得
        /// </summary>
        public static CombinationInfo GetCombinationInfo(int combinationID)
        {
            CreateInstance();

            return f_instance.f_combinationInfoList.Find(c => c.ID == combinationID);
        }

        public static List<CombinationInfo> GetCombinationInfos()
        {
            CreateInstance();

            return f_instance.f_combinationInfoList;
        }

        /// <summary>
        /// エリア情報読み込み
        /// </summary>
        private void ReadAreaInfo(SheetEx sheet)
        {
            // Reads a fixed 16-column layout through a running index. The name column holds a text
            // ID resolved with GetText, and a missing ID stores null. After every row is added,
            // the list is sorted by sortNo ascending; the comparison subtracts the two values, and
            // List.Sort leaves equal sortNo values in no guaranteed order.
            f_areaInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                AreaInfo areaInfo = new AreaInfo();

                areaInfo.ID = sheet.GetInteger(index++, i);
                areaInfo.name = GetText(ExcelNames[EXCEL_AREA_INFO_TEXT], sheet.GetString(index++, i));
                areaInfo.sortNo = sheet.GetInteger(index++, i);
                areaInfo.buttonSpriteName = sheet.GetString(index++, i);
                areaInfo.areaPrefabName = sheet.GetString(index++, i);
                areaInfo.unlockAreaID = sheet.GetInteger(index++, i);
                areaInfo.buttonPrefabName = sheet.GetString(index++, i);
                areaInfo.type = (Define.AreaType)sheet.GetInteger(index++, i);
                areaInfo.viewPeriodType = (Define.AreaViewPeriodType)sheet.GetInteger(index++, i);
                areaInfo.beginDay = sheet.GetString(index++, i);
                areaInfo.beginTime = sheet.GetString(index++, i);
                areaInfo.endDay = sheet.GetString(index++, i);
                areaInfo.endTime = sheet.GetString(index++, i);
                areaInfo.beginDayOfTheWeek = (Define.DayOfTheWeekType)sheet.GetInteger(index++, i);
                areaInfo.endDayOfTheWeek = (Define.DayOfTheWeekType)sheet.GetInteger(index++, i);
                areaInfo.gimmickPath = sheet.GetInteger(index++, i);

                f_areaInfoList.Add(areaInfo);
            }

            // ソート
            f_areaInfoList.Sort((AreaInfo a, AreaInfo b) => { return a.sortNo - b.sortNo; });
        }

        /// <summary>
        /// エリア情報リスト取得
        /// </summary>
        public static List<AreaInfo> GetAreaInfoList()
        {
            // Areas come back sorted by sortNo ascending, because ReadAreaInfo sorts them after
            // filling the list.
            CreateInstance();

            return f_instance.f_areaInfoList;
        }

        /// <summary>
        /// エリア情報取得
        /// </summary>
        public static AreaInfo GetAreaInfo(int areaID)
        {
            CreateInstance();

            return f_instance.f_areaInfoList.Find(c => c.ID == areaID);
        }

        /// <summary>
        /// ステージ情報読み込み
        /// </summary>
        private void ReadStageInfo(SheetEx sheet)
        {
            // Stage rows use a fixed 34-column layout read through a running index. Column 7 is
            // passed over, and the fixed-size arrays are filled by counted loops.
            f_stageInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                StageInfo stageInfo = new StageInfo();
                stageInfo.ID = sheet.GetInteger(index++, i);
                stageInfo.areaID = sheet.GetInteger(index++, i);
                stageInfo.stageNo = sheet.GetInteger(index++, i);
                stageInfo.useStamina = sheet.GetInteger(index++, i);
                stageInfo.numRequiredStars = sheet.GetInteger(index++, i);
                stageInfo.numWaves = sheet.GetInteger(index++, i);
                stageInfo.bossWaveNumber = sheet.GetInteger(index++, i);
                // Column 7 is skipped, so playerExp comes from column 8. Any change to the sheet
                // layout has to keep this gap.
                index++;
                stageInfo.playerExp = sheet.GetInteger(index++, i);
                stageInfo.characterExp = sheet.GetInteger(index++, i);
                stageInfo.coin = sheet.GetInteger(index++, i);
                stageInfo.recommendLevel = sheet.GetInteger(index++, i);
                
                // Columns 12 to 15 hold one presence flag per attribute slot. Only PRESENCE gives
                // true; any other value gives false.
                for(int j = 0; j < 4; j++)
                {
                    Define.PresenceOrAbsence presenceOrAbsence = (Define.PresenceOrAbsence)sheet.GetInteger(index++, i);
                    stageInfo.appearanceAttributes[j] = presenceOrAbsence == Define.PresenceOrAbsence.PRESENCE ? true : false;
                }
                
                stageInfo.limitEffectiveRange = (Define.EffectiveRange)sheet.GetInteger(index++, i);
                stageInfo.limitID = sheet.GetInteger(index++, i);
                stageInfo.gameClearType = (Define.GameClearType)sheet.GetInteger(index++, i);
                stageInfo.missionResetTiming = (Define.MissionResetTiming)sheet.GetInteger(index++, i);
                stageInfo.type = (Define.StageType)sheet.GetInteger(index++, i);
                stageInfo.bgmName = sheet.GetString(index++, i);
                
                // Columns 22 to 25 hold the event file names, column 26 the stage number sprite,
                // columns 27 and 28 the stage icons, column 29 the mission stamp, and columns 30
                // to 33 the four experience multipliers.
                for (int j = 0; j < 4; j++)
                {
                    stageInfo.eventFileNames[j] = sheet.GetString(index++, i);
                }

                stageInfo.stageNoSpriteName = sheet.GetString(index++, i);
                
                for (int j = 0; j < 2; j++)
                {
                    stageInfo.stageIconSpriteNames[j] = sheet.GetString(index++, i);
                }

                stageInfo.missionStampName = sheet.GetString(index++, i);

                for (int j = 0; j < 4; j++)
                {
                    stageInfo.expMagnifications[j] = sheet.GetInteger(index++, i);
                }

                f_stageInfoList.Add(stageInfo);
            }
        }
        
        /// <summary>
        /// ステージ情報リスト取得
        /// </summary>
        public static List<StageInfo> GetStageInfoList(int areaID = -1)
        {
            // Unlike the other getters, this one does not call CreateInstance, and it returns null
            // when there is no instance. An areaID of -1 returns the shared list; any other value
            // builds a new list of that area's stages in sheet order, which is empty if none
            // match.
            if (f_instance == null) { return null; }
            if (f_instance.f_stageInfoList == null) { return null; }
            if (areaID == -1)
            {
                return f_instance.f_stageInfoList;
            }

            List<StageInfo> stageInfoList = new List<StageInfo>();

            foreach (StageInfo stageInfo in f_instance.f_stageInfoList)
            {
                if (stageInfo.areaID == areaID)
                {
                    stageInfoList.Add(stageInfo);
                }
            }
            
            return stageInfoList;
        }

        /// <summary>
        /// ステージ情報取得
        /// </summary>
        public static StageInfo GetStageInfo(int stageID)
        {
            CreateInstance();

            // Returns the first stage with that ID, or null.
            return f_instance.f_stageInfoList.Find(c => c.ID == stageID);
        }

        /// <summary>
        /// ステージ情報取得
        /// </summary>
        public static StageInfo GetStageInfo(int areaID, int stageNo)
        {
            CreateInstance();

            // Returns the first stage that matches both the area and the stage number, or null.
            return f_instance.f_stageInfoList.Find(c => c.areaID == areaID && c.stageNo == stageNo);
        }

        /// <summary>
        /// ヘルプ情報読み込み
        /// </summary>
        private void ReadHelpInfo(SheetEx sheet)
        {
            // The four help columns are stored as strings with no text lookup.
            f_helpInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                HelpInfo helpInfo = new HelpInfo();
                helpInfo.mainCategoryID = sheet.GetString(index++, i);
                helpInfo.subCategoryID = sheet.GetString(index++, i);
                helpInfo.detailID = sheet.GetString(index++, i);
                helpInfo.prefabName = sheet.GetString(index++, i);

                f_helpInfoList.Add(helpInfo);
            }
        }
        
        /// <summary>
        /// ヘルプ情報リスト取得
        /// </summary>
        public static List<HelpInfo> GetHelpInfoList()
        {
            CreateInstance();
            
            return f_instance.f_helpInfoList;
        }

        /// <summary>
        /// アイテム情報読み込み
        /// </summary>
        private void ReadItemInfo(SheetEx sheet)
        {
            // Item name and detail text are resolved after the columns, from the tables fetched
            // here before the loop.
            TextFile nameTextFile = GetTextFile(ExcelNames[EXCEL_ITEM_INFO_TEXT]);
            TextFile detailTextFile = GetTextFile(ExcelNames[EXCEL_ITEM_DETAIL_TEXT]);

            int numOfRows = sheet.GetMaxOfRows();
            int numOfColumns = sheet.GetMaxOfColumns();

            f_itemInfoList.Clear();

            for (int i = 0; i < numOfRows; i++)
            {
                ItemInfo itemInfo = new ItemInfo();

                for (int j = 0; j < numOfColumns; j++)
                {
                    if (j == 0)
                    {
                        itemInfo.ID = sheet.GetInteger(j, i);
                    }
                    else if (j == 1)
                    {
                        itemInfo.nameID = sheet.GetString(j, i);
                    }
                    else if (j == 2)
                    {
                        itemInfo.price = sheet.GetInteger(j, i);
                    }
                    else if (j == 3)
                    {
                        itemInfo.cardIconFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 4)
                    {
                        itemInfo.iconFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 5)
                    {
                        itemInfo.detailID = sheet.GetString(j, i);
                    }
                    else if (j == 6)
                    {
                        itemInfo.ability = (Define.ItemAbility)sheet.GetInteger(j, i);
                    }
                    else if (j == 7)
                    {
                        itemInfo.parameter = sheet.GetFloat(j, i);
                    }
                    else if (j == 8)
                    {
                        itemInfo.effectFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 9)
                    {
                        itemInfo.telopFilePath = sheet.GetString(j, i);
                    }
                    else if (j == 10)
                    {
                        // Treats 1 or more as true and 0 or a negative number as false.
                        itemInfo.shopArranged = sheet.GetInteger(j, i) >= 1 ? true : false;
                    }
                    else if (j == 11)
                    {
                        itemInfo.type = (Define.ItemType)sheet.GetInteger(j, i);
                    }
                    else if (j == 12)
                    {
                        itemInfo.maxProperty = sheet.GetInteger(j, i);
                    }
                    else if (j == 13)
                    {
                        itemInfo.maxShown = sheet.GetInteger(j, i);
                    }
                }

                if (nameTextFile != null)
                {
                    foreach(TextInfo textInfo in nameTextFile.textInfos)
                    {
                        if (textInfo.ID == itemInfo.nameID)
                        {
                            itemInfo.nameOfJapanese = textInfo.textOfJapanese;
                            itemInfo.nameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (detailTextFile != null)
                {
                    foreach (TextInfo textInfo in detailTextFile.textInfos)
                    {
                        if (textInfo.ID == itemInfo.detailID)
                        {
                            itemInfo.detailOfJapanese = textInfo.textOfJapanese;
                            itemInfo.detailOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                f_itemInfoList.Add(itemInfo);
            }
        }
        
        /// <summary>
        /// アイテム情報読み取得
        /// </summary>
        public static ItemInfo GetItemInfo(int itemID)
        {
            CreateInstance();

            return f_instance.f_itemInfoList.Find(c => c.ID == itemID);
        }

        /// <summary>
        /// アイテム情報リスト取得
        /// </summary>
        public static List<ItemInfo> GetItemInfoList()
        {
            CreateInstance();

            return f_instance.f_itemInfoList;
        }

        /// <summary>
        /// カテゴリ情報読み込み
        /// </summary>
        private void ReadCategoryInfo(SheetEx sheet)
        {
            // The category name is resolved by nameID after the columns; no match leaves it unset.
            TextFile textFile = GetTextFile(ExcelNames[EXCEL_CATEGORY_INFO_TEXT]);

            int numOfRows = sheet.GetMaxOfRows();
            int numOfColumns = sheet.GetMaxOfColumns();

            f_categoryInfoList.Clear();

            for (int i = 0; i < numOfRows; i++)
            {
                CategoryInfo categoryInfo = new CategoryInfo();

                for (int j = 0; j < numOfColumns; j++)
                {
                    if (j == 0)
                    {
                        categoryInfo.ID = sheet.GetInteger(j, i);
                    }
                    else if (j == 1)
                    {
                        categoryInfo.nameID = sheet.GetString(j, i);
                    }
                    else if (j == 2)
                    {
                        categoryInfo.categoryID = sheet.GetInteger(j, i);
                    }
                    else if (j == 3)
                    {
                        categoryInfo.categoryNumber = sheet.GetInteger(j, i);
                    }
                    else if (j == 4)
                    {
                        categoryInfo.hierarchy = sheet.GetInteger(j, i);
                    }
                    else if (j == 5)
                    {
                        categoryInfo.childID = sheet.GetInteger(j, i);
                    }
                    else if (j == 6)
                    {
                        categoryInfo.spriteName = sheet.GetString(j, i);
                    }
                    else if (j == 7)
                    {
                        categoryInfo.titleSpriteName = sheet.GetString(j, i);
                    }
                }
  
                if (textFile != null)
                {
                    foreach (TextInfo textInfo in textFile.textInfos)
                    {
                        if (textInfo.ID == categoryInfo.nameID)
                        {
                            categoryInfo.nameOfJapanese = textInfo.textOfJapanese;
                            categoryInfo.nameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                f_categoryInfoList.Add(categoryInfo);
            }
        }

        /// <summary>
        /// カテゴリ情報取得
        /// </summary>
        public static CategoryInfo GetCategoryInfo(int ID)
        {
            CreateInstance();

            return f_instance.f_categoryInfoList.Find(c => c.ID == ID);
        }

        /// <summary>
        /// カテゴリ情報リスト取得
        /// </summary>
        public static List<CategoryInfo> GetCategoryInfoList()
        {
            CreateInstance();

            return f_instance.f_categoryInfoList;
        }

        /// <summary>
        /// プロフィール情報読み込み
        /// </summary>
        private void ReadProfileInfo(SheetEx sheet)
        {
            // Profile rows carry text IDs for age, constellation, blood type, class, affiliation,
            // graduation and detail. Each ID is matched against its own table after the row's
            // columns are read, and the first equal ID supplies both languages.
            TextFile phoneticNameTextFile = GetTextFile(ExcelNames[EXCEL_PHONETIC_NAME_TEXT]);
            TextFile detailTextFile = GetTextFile(ExcelNames[EXCEL_PROFILE_DETAIL_TEXT]);
            TextFile affiliationTextFile = GetTextFile(ExcelNames[EXCEL_PROFILE_AFFILIATION_TEXT]);
            TextFile ageTextFile = GetTextFile(ExcelNames[EXCEL_PROFILE_AGE_TEXT]);
            TextFile bloodTextFile = GetTextFile(ExcelNames[EXCEL_PROFILE_BLOODTPYE_TEXT]);
            TextFile classTextFile = GetTextFile(ExcelNames[EXCEL_PROFILE_CLASSTYPE_TEXT]);
            TextFile constellationTextFile = GetTextFile(ExcelNames[EXCEL_PROFILE_CONSTELLATION_TEXT]);
            TextFile graduateTextFile = GetTextFile(ExcelNames[EXCEL_PROFILE_GRADUATE_TEXT]);
            
            int numOfRows = sheet.GetMaxOfRows();
            int numOfColumns = sheet.GetMaxOfColumns();

            f_profileInfoList.Clear();

            for (int i = 0; i < numOfRows; i++)
            {
                ProfileInfo profileInfo = new ProfileInfo();

                for (int j = 0; j < numOfColumns; j++)
                {
                    if (j == 0)
                    {
                        profileInfo.ID = sheet.GetInteger(j, i);
                    }
                    else if (j == 1)
                    {
                        profileInfo.number = sheet.GetString(j, i);
                    }
                    else if (j == 2)
                    {
                        profileInfo.ageID = sheet.GetString(j, i);
                    }
                    else if (j == 3)
                    {
                        profileInfo.constellationID = sheet.GetString(j, i);
                    }
                    else if (j == 4)
                    {
                        profileInfo.bloodTypeID = sheet.GetString(j, i);
                    }
                    else if (j == 5)
                    {
                        profileInfo.classTypeID = sheet.GetString(j, i);
                    }
                    else if (j == 6)
                    {
                        profileInfo.affiliationID = sheet.GetString(j, i);
                    }
                    else if (j == 7)
                    {
                        profileInfo.graduateID = sheet.GetString(j, i);
                    }
                    else if (j == 8)
                    {
                        profileInfo.picturePath = sheet.GetString(j, i);
                    }
                    else if (j == 9)
                    {
                        profileInfo.iconPath = sheet.GetString(j, i);
                    }
                    else if (j == 10)
                    {
                        profileInfo.detailID = sheet.GetString(j, i);
                    }
                }

                if (detailTextFile != null)
                {
                    foreach (TextInfo textInfo in detailTextFile.textInfos)
                    {
                        if (textInfo.ID == profileInfo.detailID)
                        {
                            profileInfo.detailOfJapanese = textInfo.textOfJapanese;
                            profileInfo.detailOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (affiliationTextFile != null)
                {
                    foreach (TextInfo textInfo in affiliationTextFile.textInfos)
                    {
                        if (textInfo.ID == profileInfo.affiliationID)
                        {
                            profileInfo.affiliationOfJapanese = textInfo.textOfJapanese;
                            profileInfo.affiliationOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (ageTextFile != null)
                {
                    foreach (TextInfo textInfo in ageTextFile.textInfos)
                    {
                        if (textInfo.ID == profileInfo.ageID)
                        {
                            profileInfo.ageOfJapanese = textInfo.textOfJapanese;
                            profileInfo.ageOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (bloodTextFile != null)
                {
                    foreach (TextInfo textInfo in bloodTextFile.textInfos)
                    {
                        if (textInfo.ID == profileInfo.bloodTypeID)
                        {
                            profileInfo.bloodTypeOfJapanese = textInfo.textOfJapanese;
                            profileInfo.bloodTypeOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (classTextFile != null)
                {
                    foreach (TextInfo textInfo in classTextFile.textInfos)
                    {
                        if (textInfo.ID == profileInfo.classTypeID)
                        {
                            profileInfo.classTypeOfJapanese = textInfo.textOfJapanese;
                            profileInfo.classTypeOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (constellationTextFile != null)
                {
                    foreach (TextInfo textInfo in constellationTextFile.textInfos)
                    {
                        if (textInfo.ID == profileInfo.constellationID)
                        {
                            profileInfo.constellationOfJapanese = textInfo.textOfJapanese;
                            profileInfo.constellationOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (graduateTextFile != null)
                {
                    foreach (TextInfo textInfo in graduateTextFile.textInfos)
                    {
                        if (textInfo.ID == profileInfo.graduateID)
                        {
                            profileInfo.graduateOfJapanese = textInfo.textOfJapanese;
                            profileInfo.graduateOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                f_profileInfoList.Add(profileInfo);
            }
        }
        
        /// <summary>
        /// プロフィール情報取得
        /// </summary>
        public static ProfileInfo GetProfileInfo(int profileID)
        {
            CreateInstance();

            return f_instance.f_profileInfoList.Find(c => c.ID == profileID);
        }

        /// <summary>
        /// プロフィール情報リスト取得
        /// </summary>
        public static List<ProfileInfo> GetProfileInfoList()
        {
            CreateInstance();

            return f_instance.f_profileInfoList;
        }

        /// <summary>
        /// ターゲット情報読み込み
        /// </summary>
        private void ReadTargetInfo(SheetEx sheet)
        {
            // Target rows use a long fixed layout read through a running index. Name and skill
            // text columns are resolved with GetText as they are read and store null on a miss.
            f_targetInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                TargetInfo targetInfo = new TargetInfo();
                targetInfo.ID = sheet.GetInteger(index++, i);
                targetInfo.name = GetText(ExcelNames[EXCEL_TARGET_INFO_TEXT], sheet.GetString(index++, i));
                targetInfo.hitPoint = sheet.GetInteger(index++, i);
                targetInfo.trajectoryType = (Define.TrajectoryType)sheet.GetInteger(index++, i);
                targetInfo.weaponType = (Define.WeaponType)sheet.GetInteger(index++, i);
                targetInfo.weaponProperty = (Define.WeaponProperty)sheet.GetInteger(index++, i);
                targetInfo.weaponDistanceY = sheet.GetInteger(index++, i);
                targetInfo.weaponDistanceX = sheet.GetInteger(index++, i);
                targetInfo.attribute = (Define.Attribute)sheet.GetInteger(index++, i);
                targetInfo.attackPoint = sheet.GetInteger(index++, i);
                targetInfo.defensePoint = sheet.GetInteger(index++, i);
                targetInfo.criticalProbability = sheet.GetInteger(index++, i);
                targetInfo.activeSkill = (Define.ActiveSkill)sheet.GetInteger(index++, i);
                targetInfo.activeSkillParam = sheet.GetInteger(index++, i);
                targetInfo.activeSkillName = GetText(ExcelNames[EXCEL_TARGET_ACTIVE_SKILL_INFO_TEXT], sheet.GetString(index++, i));
                targetInfo.activeSkillDetail = GetText(ExcelNames[EXCEL_TARGET_ACTIVE_SKILL_INFO_TEXT], sheet.GetString(index++, i));
                targetInfo.activeSkillEffectNumber = sheet.GetInteger(index++, i);
                // Flag columns are true when the cell holds any non-empty string, whatever that
                // string is, and false when the cell is empty.
                targetInfo.activeSkillCutinShown = !string.IsNullOrEmpty(sheet.GetString(index++, i));
                targetInfo.passiveSkill = (Define.PassiveSkill)sheet.GetInteger(index++, i);
                targetInfo.passiveSkillParams[0] = sheet.GetInteger(index++, i);
                targetInfo.passiveSkillParams[1] = sheet.GetInteger(index++, i);
                targetInfo.passiveSkillName = GetText(ExcelNames[EXCEL_TARGET_PASSIVE_SKILL_INFO_TEXT], sheet.GetString(index++, i));
                targetInfo.passiveSkillDetail = GetText(ExcelNames[EXCEL_TARGET_PASSIVE_SKILL_INFO_TEXT], sheet.GetString(index++, i));
                targetInfo.attackPattern = (Define.TargetAttackPattern)sheet.GetInteger(index++, i);
                targetInfo.attackPatternParam = sheet.GetInteger(index++, i);
                targetInfo.numAttackRecastTurn = sheet.GetInteger(index++, i);
                targetInfo.maxAttackUsed = sheet.GetInteger(index++, i);
                targetInfo.colliderWidth = sheet.GetFloat(index++, i);
                targetInfo.colliderHeight = sheet.GetFloat(index++, i);
                targetInfo.bodyType = (Define.BodyType)sheet.GetInteger(index++, i);
                targetInfo.type = (Define.TargetType)sheet.GetInteger(index++, i);
                targetInfo.habitation = (Define.TargetHabitation)sheet.GetInteger(index++, i);
                targetInfo.boss = !string.IsNullOrEmpty(sheet.GetString(index++, i));

                // There is one drop slot per element of dropItemIDs, and each slot takes five
                // columns in a row: type, item ID, count, probability and treasure box type. Every
                // column after the drop slots shifts with the array length.
                int lenght = targetInfo.dropItemIDs.Length;
                for (int l = 0; l < lenght; l++)
                {
                    targetInfo.dropItemTypes[l] = sheet.GetInteger(index++, i);
                    targetInfo.dropItemIDs[l] = sheet.GetInteger(index++, i);
                    targetInfo.numDropItems[l] = sheet.GetInteger(index++, i);
                    // The probability cell is a float scaled by 100 and then cast to int, which
                    // truncates toward zero: 0.25 becomes 25 and 0.125 becomes 12.
                    float f = sheet.GetFloat(index++, i) * 100f;
                    targetInfo.dropItemProbabilities[l] = (int)f;
                    targetInfo.treasureBoxTypes[l] = sheet.GetInteger(index++, i);
                }

                targetInfo.missSoundName = sheet.GetString(index++, i);
                targetInfo.faintSoundName = sheet.GetString(index++, i);
                targetInfo.flyVectorX = sheet.GetFloat(index++, i);
                targetInfo.flyVectorY = sheet.GetFloat(index++, i);
                targetInfo.flyDistance = sheet.GetFloat(index++, i);
                targetInfo.flyMagnification = sheet.GetFloat(index++, i);
                targetInfo.attackCountDownMin = sheet.GetInteger(index++, i);
                targetInfo.attackCountDownMax = sheet.GetInteger(index++, i);
                targetInfo.gameFilePath = sheet.GetString(index++, i);
                targetInfo.cutinFilePath = sheet.GetString(index++, i);
                targetInfo.prefabName = sheet.GetString(index++, i);
                targetInfo.imageRotate = !string.IsNullOrEmpty(sheet.GetString(index++, i));
                targetInfo.knockBackEnabled = !string.IsNullOrEmpty(sheet.GetString(index++, i));
                targetInfo.wigEnabled = !string.IsNullOrEmpty(sheet.GetString(index++, i));

                f_targetInfoList.Add(targetInfo);
            }
        }

        /// <summary>
        /// ターゲット情報リスト取得
        /// </summary>
        public static List<TargetInfo> GetTargetInfoList()
        {
            CreateInstance();

            return f_instance.f_targetInfoList;
        }
        
        /// <summary>
        /// ターゲット情報取得
        /// </summary>
        public static TargetInfo GetTargetInfo(int targetID)
        {
            CreateInstance();

            return f_instance.f_targetInfoList.Find(c => c.ID == targetID);
        }
        
        /// <summary>
        /// ステージミッション情報読み込み
        /// </summary>
        private void ReadStageMissionInfo(SheetEx sheet)
        {
            // The template text is taken from the stage mission text table, which is fetched once
            // before the loop.
            f_stageMissionInfoList.Clear();

            TextFile textFile = GetTextFile(ExcelNames[EXCEL_STAGE_MISSION_INFO_TEXT]);
            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                
                StageMissionInfo stageMissionInfo = new StageMissionInfo();
                stageMissionInfo.ID = sheet.GetInteger(index++, i);
                stageMissionInfo.nameID = sheet.GetString(index++, i);
                // Up to three achievement triples (type, value, acceptance) follow the name ID. A
                // type of -1 ends the list, and the remaining columns of that row are not read; a
                // row whose first type is -1 has no achievements.
                for (int j = 0; j < 3; j++)
                {
                    int type = sheet.GetInteger(index++, i);

                    if (type != -1)
                    {
                        StageMissionInfo.Achieve achieve = new StageMissionInfo.Achieve();
                        achieve.paramType = (Define.MissionParamType)type;
                        achieve.value = sheet.GetInteger(index++, i);
                        achieve.acceptance = (Define.MissionAcceptance)sheet.GetInteger(index++, i);
                        
                        stageMissionInfo.achieves.Add(achieve);
                    }
                    else
                    {
                        break;
                    }
                }
                
                if (textFile != null)
                {
                    foreach (TextInfo textInfo in textFile.textInfos)
                    {
                        if (textInfo.ID == stageMissionInfo.nameID)
                        {
                            // Only the Japanese text serves as the template; the English column is
                            // not used for stage mission names.
                            stageMissionInfo.name = textInfo.textOfJapanese;

                            int count = stageMissionInfo.achieves.Count;
                            for (int j = 0; j < count; j++)
                            {
                                string text = string.Empty;
                                StageMissionInfo.Achieve achieve = stageMissionInfo.achieves[j];

                                // Achievement j fills placeholder {j}. Numeric kinds insert the
                                // value itself, while the character, weapon, group and clothes
                                // kinds insert a looked-up name. SPECIFIC_CATEGORY leaves the text
                                // empty, which removes its placeholder. For example, a template
                                // "Use {0} in {1}" whose first achievement is a character and
                                // second a number gets that character's name and then the number.
                                switch(achieve.paramType)
                                {// 番号をそのまま文字に変換
                                    case Define.MissionParamType.NUM_QUEST_REWARD_COIN:
                                        text = "" + achieve.value;
                                        break;
                                    case Define.MissionParamType.NUM_QUEST_REWARD_EXP:
                                        text = "" + achieve.value;
                                        break;
                                    case Define.MissionParamType.NUM_RECOVER_POINT:
                                        text = "" + achieve.value;
                                        break;
                                    case Define.MissionParamType.SPECIFIC_CHARACTER:
                                        text = ConvertCharacterIDToCharacterName(achieve.value);
                                        break;
                                    case Define.MissionParamType.SPECIFIC_WEAPON_TYPE:
                                        text = ConvertWeaponTypeToWeaponName((Define.WeaponType)achieve.value);
                                        break;
                                    case Define.MissionParamType.SPECIFIC_GROUP:
                                        text = ConvertGroupTypeToGroupName((Define.Group)achieve.value);
                                        break;
                                    case Define.MissionParamType.SPECIFIC_CLOTHES_TYPE:
                                        text = ConvertClothesTypeToClothesName((Define.ClothesType)achieve.value);
                                        break;
                                    case Define.MissionParamType.SPECIFIC_CATEGORY:
                                        break;
                                    default:
                                        text = "" + achieve.value;
                                        break;
                                }

                                // ReplaceString returns null when the template is empty, so a
                                // mission with empty template text ends with a null name.
                                stageMissionInfo.name = ReplaceString(stageMissionInfo.name, j, text);
                            }

                            break;
                        }
                    }
                }

                f_stageMissionInfoList.Add(stageMissionInfo);
            }
        }

        /// <summary>
        /// ステージミッション情報リスト取得
        /// </summary>
        public static List<StageMissionInfo> GetStageMissionInfoList()
        {
            CreateInstance();

            return f_instance.f_stageMissionInfoList;
        }

        public static StageMissionInfo GetStageMissionInfo(int missionID)
        {
            CreateInstance();

            return f_instance.f_stageMissionInfoList.Find(c => c.ID == missionID);
        }

        /// <summary>
        /// 登場キャラクター情報読み込み
        /// </summary>
        private void ReadStoryCharacterInfo(SheetEx sheet)
        {
            // Each row holds the ID, the prefab name, then nine poses of one sprite name and four
            // ints each, which is 2 + 9 × 5 = 47 columns.
            f_storyCharacterInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                StoryCharacterInfo storyCharacterInfo = new StoryCharacterInfo();
                storyCharacterInfo.ID = sheet.GetInteger(index++, i);
                storyCharacterInfo.prefabName = sheet.GetString(index++, i);

                // 位置情報の埋め込み数
                int numOfPositions = 4;
 
                for (int j = 0; j < 9; j++)
                {
                    StoryCharacterInfo.PoseInfo poseInfo = new StoryCharacterInfo.PoseInfo();
                    poseInfo.spriteName = sheet.GetString(index++, i);
                    
                    for (int k = 0; k < numOfPositions; k++)
                    {
                        poseInfo.effectPositions[k] = sheet.GetInteger(index++, i);
                    }

                    storyCharacterInfo.poseInfos[j] = poseInfo;
                }

                f_storyCharacterInfoList.Add(storyCharacterInfo);
            }
        }

        /// <summary>
        /// 物語キャラクター情報取得
        /// </summary>
        public static StoryCharacterInfo GetStoryCharacterInfo(int characterID)
        {
            CreateInstance();

            return f_instance.f_storyCharacterInfoList.Find(c => c.ID == characterID);
        }

        /// <summary>
        /// 会話ウィンドウ情報読み込み
        /// </summary>
        private void ReadStoryWindowInfo(SheetEx sheet)
        {
            // Each row holds the ID, two prefab names, six size and tail ints, and 18 window
            // positions, which is 27 columns.
            f_storyWindowInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;
            int numOfWindowPosition = 18;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                StoryWindowInfo storyWindowInfo = new StoryWindowInfo();
                storyWindowInfo.ID = sheet.GetInteger(index++, i);

                for(int j = 0; j < 2; j++)
                {
                    storyWindowInfo.prefabNames[j] = sheet.GetString(index++, i);
                }

                storyWindowInfo.windowWidth = sheet.GetInteger(index++, i);
                storyWindowInfo.windowHeight = sheet.GetInteger(index++, i);
                storyWindowInfo.tailRangeMin = sheet.GetInteger(index++, i);
                storyWindowInfo.tailRangeMax = sheet.GetInteger(index++, i);
                storyWindowInfo.tailOffsetLeft = sheet.GetInteger(index++, i);
                storyWindowInfo.tailOffsetRight = sheet.GetInteger(index++, i);

                for (int j = 0; j < numOfWindowPosition; j++)
                {
                    storyWindowInfo.windowPositions[j] = sheet.GetInteger(index++, i);
                }

                f_storyWindowInfoList.Add(storyWindowInfo);
            }
        }
        
        /// <summary>
        /// 会話ウィンドウ情報リスト取得
        /// </summary>
        public static List<StoryWindowInfo> GetStoryWindowInfoList()
        {
            CreateInstance();

            return f_instance.f_storyWindowInfoList;
        }

        /// <summary>
        /// 会話ウィンドウ情報取得
        /// </summary>
        public static StoryWindowInfo GetStoryWindowInfo(int windowID)
        {
            CreateInstance();

            return f_instance.f_storyWindowInfoList.Find(c => c.ID == windowID);
        }

        /// <summary>
        /// デイリーミッション情報読み込み
        /// </summary>
        private void ReadDailyMissionInfo(SheetEx sheet)
        {
            // Daily missions allow one achievement at most, because the loop runs only once.
            f_dailyMissionInfoList.Clear();

            TextFile textFile = GetTextFile(ExcelNames[EXCEL_DAILY_MISSION_INFO_TEXT]);
            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                DailyMissionInfo dailyMissionInfo = new DailyMissionInfo();
                dailyMissionInfo.ID = sheet.GetInteger(index++, i);
                dailyMissionInfo.nameID = sheet.GetString(index++, i);
                dailyMissionInfo.rewardType = (Define.RewardType)sheet.GetInteger(index++, i);
                dailyMissionInfo.rewardValue = sheet.GetInteger(index++, i);
                dailyMissionInfo.rewardID = sheet.GetInteger(index++, i);

                for (int j = 0; j < 1; j++)
                {
                    int type = sheet.GetInteger(index++, i);

                    if (type != -1 )
                    {
                        DailyMissionInfo.Achieve achieve = new DailyMissionInfo.Achieve();
                        achieve.paramType = (Define.DailyMissionParamType)type;
                        achieve.value = sheet.GetInteger(index++, i);
                        achieve.acceptance = (Define.MissionAcceptance)sheet.GetInteger(index++, i);

                        dailyMissionInfo.achieves.Add(achieve);
                    }
                    else
                    {
                        break;
                    }
                }

                if (textFile != null)
                {
                    foreach (TextInfo textInfo in textFile.textInfos)
                    {
                        if (textInfo.ID == dailyMissionInfo.nameID)
                        {
                            dailyMissionInfo.name = textInfo.textOfJapanese;

                            int count = dailyMissionInfo.achieves.Count;
                            for (int j = 0; j < count; j++)
                            {
                                DailyMissionInfo.Achieve achieve = dailyMissionInfo.achieves[j];

                                // Always placeholder 0, filled with the value: a template "Clear
                                // {0} stages" with value 3 becomes "Clear 3 stages".
                                dailyMissionInfo.name = ReplaceString(dailyMissionInfo.name, 0, "" + achieve.value);
                            }
                            break;
                        }
                    }
                }

                f_dailyMissionInfoList.Add(dailyMissionInfo);
            }
        }

        /// <summary>
        /// デイリーミッションリスト取得
        /// </summary>
        public static List<DailyMissionInfo> GetDailyMissionInfoList()
        {
            CreateInstance();

            return f_instance.f_dailyMissionInfoList;
        }

        /// <summary>
        /// デイリーミッション取得
        /// </summary>
        public static DailyMissionInfo GetDailyMissionInfo(int missionID)
        {
            CreateInstance();

            return f_instance.f_dailyMissionInfoList.Find(c => c.ID == missionID);
        }

        /// <summary>
        /// プレイヤー経験値情報読み込み
        /// </summary>
        private void ReadPlayerExpInfo(SheetEx sheet)
        {
            // Six integer columns per level row.
            f_playerExpInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                PlayerExpInfo playerExpInfo = new PlayerExpInfo();
                playerExpInfo.level = sheet.GetInteger(index++, i);
                playerExpInfo.numOfTotalExps = sheet.GetInteger(index++, i);
                playerExpInfo.numOfTotalStaminas = sheet.GetInteger(index++, i);
                playerExpInfo.numOfRewardStaminas = sheet.GetInteger(index++, i);
                playerExpInfo.numOfRewardGolds = sheet.GetInteger(index++, i);
                playerExpInfo.numOfRewardCoins = sheet.GetInteger(index++, i);
               
                f_playerExpInfoList.Add(playerExpInfo);
            }
        }

        /// <summary>
        /// プレイヤーレベル取得
        /// </summary>
        public static int GetPlayerLevel(int exp)
        {
            // Walks every row, and the last row whose total experience is at most exp wins. This
            // gives the right level only while the rows are in ascending order. With rows level 1
            // at 0, level 2 at 100 and level 3 at 250, an exp of 180 gives 2. When no row
            // qualifies, or the list is empty, the result stays 1.
            CreateInstance();

            int level = 1;
            foreach (PlayerExpInfo playerExpInfo in f_instance.f_playerExpInfoList)
            {
                if (exp >= playerExpInfo.numOfTotalExps)
                {
                    level = playerExpInfo.level;
                }
            }

            return level;
        }

        /// <summary>
        /// プレイヤー経験値情報リスト取得
        /// </summary>
        public static List<PlayerExpInfo> GetPlayerExpInfoList()
        {
            CreateInstance();

            return f_instance.f_playerExpInfoList;
        }

        /// <summary>
        /// プレイヤー経験値情報取得
        /// </summary>
        public static PlayerExpInfo GetPlayerExpInfo(int level)
        {
            CreateInstance();

            // Returns the first row with that level, or null.
            return f_instance.f_playerExpInfoList.Find(c => c.level == level);
        }

        /// <summary>
        /// 報酬アイテムアイコン情報読み込み
        /// </summary>
        private void ReadRewardIconInfo(SheetEx sheet)
        {
            f_rewardIconInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                
                RewardIconInfo rewardIconInfo = new RewardIconInfo();
                rewardIconInfo.rewardType = (Define.RewardType)sheet.GetInteger(index++, i);
                rewardIconInfo.mailPath = sheet.GetString(index++, i);
                rewardIconInfo.dailyMissionPath = sheet.GetString(index++, i);
                
                f_rewardIconInfoList.Add(rewardIconInfo);
            }
        }
        
        /// <summary>
        /// 報酬アイテムアイコン情報リスト取得
        /// </summary>
        public static List<RewardIconInfo> GetRewardIconInfoList()
        {
            CreateInstance();

            return f_instance.f_rewardIconInfoList;
        }

        /// <summary>
        /// 報酬アイテムアイコン情報取得
        /// </summary>
        public static RewardIconInfo GetRewardIconInfo(int rewardIconType)
        {
            CreateInstance();

            // Compares the reward type's int value, so callers pass the enum's number rather than
            // the enum.
            return f_instance.f_rewardIconInfoList.Find(c => (int)c.rewardType == rewardIconType);
        }

        /// <summary>
        /// キャラレベルアップ情報読み込み
        /// </summary>
        private void ReadCharacterLevelupInfo(SheetEx sheet)
        {
            // Each row holds the level, five needed-experience values indexed by rarity, then four
            // blocks of 15 values indexed by growth type: attack gain, total attack gain, HP gain
            // and total HP gain. That is 66 columns.
            f_characterLevelupInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                CharacterLevelupInfo characterLevelupInfo = new CharacterLevelupInfo();
                characterLevelupInfo.level = sheet.GetInteger(index++, i);
                
                for (int j = 0; j < 5; j++)
                {
                    characterLevelupInfo.needExps[j] = sheet.GetInteger(index++, i);
                }
                for (int j = 0; j < 15; j++)
                {
                    characterLevelupInfo.upOffensivePowers[j] = sheet.GetInteger(index++, i);
                }
                for (int j = 0; j < 15; j++)
                {
                    characterLevelupInfo.totalUpOffensivePowers[j] = sheet.GetInteger(index++, i);
                }
                for (int j = 0; j < 15; j++)
                {
                    characterLevelupInfo.upOffensiveHitPoints[j] = sheet.GetInteger(index++, i);
                }
                for (int j = 0; j < 15; j++)
                {
                    characterLevelupInfo.totalUpOffensiveHitPoints[j] = sheet.GetInteger(index++, i);
                }
               
                f_characterLevelupInfoList.Add(characterLevelupInfo);
            }
        }

        /// <summary>
        /// キャラレベルアップ情報リスト取得
        /// </summary>
        public static List<CharacterLevelupInfo> GetCharacterLevelupInfoList()
        {
            CreateInstance();

            return f_instance.f_characterLevelupInfoList;
        }

        /// <summary>
        /// キャラレベルアップ情報取得
        /// </summary>
        public static CharacterLevelupInfo GetCharacterLevelupInfo(int level)
        {
            CreateInstance();

            return f_instance.f_characterLevelupInfoList.Find(c => c.level == level);
        }

        /// <summary>
        /// キャラクターATK取得
        /// </summary>
        public static int GetCharacterAttackPoint(int characterID, int level)
        {
            // Adds the level row's cumulative attack gain for the character's growth type to the
            // base attack. With a base of 100 and a total gain of 40 at index (int)growthType, the
            // result is 140. It returns 0 when either the character or the level row is missing.
            int attackPoint = 0;
            CreateInstance();

            CharacterInfo characterInfo = GetCharacterInfo(characterID);
            if (characterInfo != null)
            {
                CharacterLevelupInfo characterLevelupInfo = GetCharacterLevelupInfo(level);
                if (characterLevelupInfo != null)
                {
                    attackPoint = characterInfo.attackPoint + characterLevelupInfo.totalUpOffensivePowers[(int)characterInfo.growthType];
                }
            }

            return attackPoint;
        }

        /// <summary>
        /// キャラクターHP取得
        /// </summary>
        public static int GetCharacterHitPoint(int characterID, int level)
        {
            int hitPoint = 0;
            CreateInstance();

            CharacterInfo characterInfo = GetCharacterInfo(characterID);
            if (characterInfo != null)
            {
                CharacterLevelupInfo characterLevelupInfo = GetCharacterLevelupInfo(level);
                if (characterLevelupInfo != null)
                {
                    // Same rule as the attack lookup, using the cumulative HP gain column for the
                    // growth type; it also returns 0 when either row is missing.
                    hitPoint = characterInfo.hitPoint + characterLevelupInfo.totalUpOffensiveHitPoints[(int)characterInfo.growthType];
                }
            }

            return hitPoint;
        }

        /// <summary>
        /// Same last-qualifying-row rule as GetPlayerLevel. rarity is used directly as the needExps
        /// index, and ReadCharacterLevelupInfo fills indices 0 to 4.
        /// </summary>
        public static int GetCharacterLevel(int exp,int rarity)
        {
            CreateInstance();

            int level = 1;
            foreach (CharacterLevelupInfo characterLevelupInfo in f_instance.f_characterLevelupInfoList)
            {
                if (exp >= characterLevelupInfo.needExps[rarity])
                {
                    level = characterLevelupInfo.level;
                }
            }

            return level;
        }

        /// <summary>
        /// アクティブスキル情報読み込み
        /// </summary>
        private void ReadActiveSkillInfo(SheetEx sheet)
        {
            // Four fixed columns, then three pairs of effect path and effect number: 10 columns in
            // all.
            f_activeSkillInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                ActiveSkillInfo activeSkillInfo = new ActiveSkillInfo();
                activeSkillInfo.type = (Define.ActiveSkill)sheet.GetInteger(index++, i);
                activeSkillInfo.power = sheet.GetFloat(index++, i);
                activeSkillInfo.attackRange = (Define.AttackRange)sheet.GetInteger(index++, i);
                activeSkillInfo.numAttack = sheet.GetInteger(index++, i);

                for (int j = 0; j < 3; j++)
                {
                    activeSkillInfo.effectPrefixPaths[j] = sheet.GetString(index++, i);
                    activeSkillInfo.effectTypeNumbers[j] = sheet.GetInteger(index++, i);
                }

                f_activeSkillInfoList.Add(activeSkillInfo);
            }
        }

        /// <summary>
        /// アクティブスキル情報リスト取得
        /// </summary>
        public static List<ActiveSkillInfo> GetActiveSkillInfoList()
        {
            CreateInstance();

            return f_instance.f_activeSkillInfoList;
        }

        /// <summary>
        /// アクティブスキル情報取得
        /// </summary>
        public static ActiveSkillInfo GetActiveSkillInfo(Define.ActiveSkill activeSkill)
        {
            CreateInstance();

            // Returns the first entry of that skill type, or null.
            return f_instance.f_activeSkillInfoList.Find(c => c.type == activeSkill);
        }

        /// <summary>
        /// コイン価格情報読み込み
        /// </summary>
        private void ReadCoinPriceInfo(SheetEx sheet)
        {
            // Five columns per coin price row, read in order.
            f_coinPriceInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                CoinPriceInfo coinShopInfo = new CoinPriceInfo();
                coinShopInfo.ID = sheet.GetInteger(index++, i);
                coinShopInfo.coin = sheet.GetInteger(index++, i);
                coinShopInfo.gold = sheet.GetInteger(index++, i);
                coinShopInfo.bonus = sheet.GetInteger(index++, i);
                coinShopInfo.iconName = sheet.GetString(index++, i);
                
                f_coinPriceInfoList.Add(coinShopInfo);
            }
        }
        
        /// <summary>
        /// コイン価格情報リスト取得
        /// </summary>
        public static List<CoinPriceInfo> GetCoinPriceInfoList()
        {
            CreateInstance();
            
            return f_instance.f_coinPriceInfoList;
        }

        /// <summary>
        /// コイン価格情報取得
        /// </summary>
        public static CoinPriceInfo GetCoinPriceInfo(int ID)
        {
            CreateInstance();
            
            return f_instance.f_coinPriceInfoList.Find(c => c.ID == ID);
        }

        /// <summary>
        /// ゴールド価格情報読み込み
        /// </summary>
        private void ReadGoldPriceInfo(SheetEx sheet)
        {
            f_goldPriceInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                
                // The ID and platform are read for every row, but the remaining five columns only
                // for rows that are kept. ANDROID rows are kept on any OS except iOS, I_PHONE rows
                // only on iOS, and rows with any other platform value are dropped.
                int ID = sheet.GetInteger(index++, i);
                Define.PlatformType platform = (Define.PlatformType)sheet.GetInteger(index++, i);

                bool reading = false;
                switch (platform)
                {
                    case Define.PlatformType.ANDROID:
                        if (Device.GetOperationSystem() == Device.OperationSystem.Android)
                        {
                            reading = true;
                        }
                        else if (Device.GetOperationSystem() != Device.OperationSystem.iOS)
                        {
                            reading = true;
                        }
                        break;
                    case Define.PlatformType.I_PHONE:
                        if (Device.GetOperationSystem() == Device.OperationSystem.iOS)
                        {
                            reading = true;
                        }
                        break;
                }

                if (reading)
                {
                    GoldPriceInfo goldPriceInfo = new GoldPriceInfo();
                    goldPriceInfo.ID = ID;
                    goldPriceInfo.platform = platform;
                    goldPriceInfo.productID = sheet.GetString(index++, i);
                    goldPriceInfo.realMoney = sheet.GetInteger(index++, i);
                    goldPriceInfo.gold = sheet.GetInteger(index++, i);
                    goldPriceInfo.bonus = sheet.GetInteger(index++, i);
                    goldPriceInfo.iconName = sheet.GetString(index++, i);

                    f_goldPriceInfoList.Add(goldPriceInfo);
                }
            }
        }

        /// <summary>
        /// ゴールド情報リスト取得
        /// </summary>
        public static List<GoldPriceInfo> GetGoldInfoList()
        {
            CreateInstance();

            return f_instance.f_goldPriceInfoList;
        }

        /// <summary>
        /// ゴールド情報取得
        /// </summary>
        public static GoldPriceInfo GetGoldInfo(int ID)
        {
            CreateInstance();

            // Only rows kept for the current device are in the list, so an ID from another
            // platform returns null.
            return f_instance.f_goldPriceInfoList.Find(c => c.ID == ID);
        }

        /// <summary>
        /// ゴールド情報取得
        /// </summary>
        public static GoldPriceInfo GetGoldInfoFromProductID(string productID)
        {
            CreateInstance();

            // Returns the first kept row with exactly that product ID string, or null.
            return f_instance.f_goldPriceInfoList.Find(c => c.productID == productID);
        }

        /// <summary>
        /// 武器情報読み込み
        /// </summary>
        private void ReadWeaponInfo(SheetEx sheet)
        {
            // Weapon rows use a long fixed layout read through a running index. Flag columns are
            // true for any non-empty cell.
            f_weaponInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                WeaponInfo weaponInfo = new WeaponInfo();
                weaponInfo.type = (Define.WeaponType)sheet.GetInteger(index++, i);
                weaponInfo.motionType = (BaseCharacter.MotionType)sheet.GetInteger(index++, i);
                weaponInfo.attackRangeX = sheet.GetFloat(index++, i);
                weaponInfo.attackRangeY = sheet.GetFloat(index++, i);
                weaponInfo.attackType = (Define.AttackType)sheet.GetInteger(index++, i);
                weaponInfo.weaponAttackType = (Define.WeaponAttackType)sheet.GetInteger(index++, i);
                weaponInfo.gameFilePath = sheet.GetString(index++, i);
                weaponInfo.attackEffectFilePath = sheet.GetString(index++, i);
                weaponInfo.damageEffectFilePath = sheet.GetString(index++, i);
                weaponInfo.cardIconSpriteName = sheet.GetString(index++, i);
                weaponInfo.parentObjectName = sheet.GetString(index++, i);
                weaponInfo.attackSoundName = sheet.GetString(index++, i);
                weaponInfo.friendDamageSoundName = sheet.GetString(index++, i);
                weaponInfo.targetDamageSoundName = sheet.GetString(index++, i);
                weaponInfo.friendCriticalSoundName = sheet.GetString(index++, i);
                weaponInfo.targetCriticalSoundName = sheet.GetString(index++, i);
                weaponInfo.spriteChanged = !string.IsNullOrEmpty(sheet.GetString(index++, i));
                weaponInfo.collideSpriteName = sheet.GetString(index++, i);
                weaponInfo.spriteRotated = !string.IsNullOrEmpty(sheet.GetString(index++, i));
                weaponInfo.damageEffectForced = !string.IsNullOrEmpty(sheet.GetString(index++, i));
                weaponInfo.blinkFrameTime = sheet.GetInteger(index++, i);

                // There is one blink slot per element of blinkPrefabNumbers, with four columns
                // each: a prefab number and three sprite names. Slot l writes sprite names l*3 to
                // l*3+2, so slot 1 fills indices 3, 4 and 5.
                int lenght = weaponInfo.blinkPrefabNumbers.Length;
                for (int l = 0; l < lenght; l++)
                {
                    weaponInfo.blinkPrefabNumbers[l] = sheet.GetInteger(index++, i);
                    weaponInfo.blinkSpriteNames[l * 3] = sheet.GetString(index++, i);
                    weaponInfo.blinkSpriteNames[l * 3 + 1] = sheet.GetString(index++, i);
                    weaponInfo.blinkSpriteNames[l * 3 + 2] = sheet.GetString(index++, i);
                }

                weaponInfo.flyScaleY = sheet.GetFloat(index++, i);
                weaponInfo.collideScaleY = sheet.GetFloat(index++, i);
                weaponInfo.shotSpeed = sheet.GetFloat(index++, i);
                // The integer cell is cast directly to the project's Mathf.InterpolationMode.
                weaponInfo.shotInterpolationMode = (Mathf.InterpolationMode)sheet.GetInteger(index++, i);
                weaponInfo.yPositionFixed = !string.IsNullOrEmpty(sheet.GetString(index++, i));

                f_weaponInfoList.Add(weaponInfo);
            }
        }
        
        /// <summary>
        /// 武器情報リスト取得
        /// </summary>
        public static List<WeaponInfo> GetWeaponInfoList()
        {
            CreateInstance();
            
            return f_instance.f_weaponInfoList;
        }

        /// <summary>
        /// 武器情報取得
        /// </summary>
        public static WeaponInfo GetWeaponInfo(Define.WeaponType weaponType)
        {
            CreateInstance();
            
            return f_instance.f_weaponInfoList.Find(c => c.type == weaponType);
        }

        /// <summary>
        /// スクリプトパラメータ情報読み込み
        /// </summary>
        private void ReadScriptParamInfo(SheetEx sheet)
        {
            f_scriptParamList.Clear();

            int numOfRows = sheet.GetMaxOfRows();

            for (int i = 0; i < numOfRows; i++)
            {
                f_scriptParamList.Add(sheet.GetInteger(0, i));
            }
        }

        /// <summary>
        /// スクリプトパラメータ情報取得
        /// </summary>
        public static int GetScriptParam(int paramNo)
        {
            CreateInstance();

            // paramNo is a zero-based row number. An index outside the list throws
            // ArgumentOutOfRangeException.
            return f_instance.f_scriptParamList[paramNo];
        }

        /// <summary>
        /// キャラレベルアップ上限情報読み込み
        /// </summary>
        private void ReadLevelCapInfo(SheetEx sheet)
        {
            // Each row holds a level cap followed by five maximum levels.
            f_levelCapInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                
                LevelUpCapInfo levelUpCapInfo = new LevelUpCapInfo();
                levelUpCapInfo.levelCap = sheet.GetInteger(index++, i);

                for (int j = 0; j < 5; j++)
                {
                    levelUpCapInfo.maxlevels[j] = sheet.GetInteger(index++, i);
                }

                f_levelCapInfoList.Add(levelUpCapInfo);
            }
        }
        
        /// <summary>
        /// キャラレベルアップ上限情報リスト取得
        /// </summary>
        public static List<LevelUpCapInfo> GetCharacterLevelupCapInfoList()
        {
            CreateInstance();
            
            return f_instance.f_levelCapInfoList;
        }
        
        /// <summary>
        /// キャラレベルアップ上限情報取得
        /// </summary>
        public static LevelUpCapInfo GetCharacterLevelupCapInfo(int levelCap)
        {
            CreateInstance();
            
            // Returns the first row with that levelCap, or null.
            return f_instance.f_levelCapInfoList.Find(c => c.levelCap == levelCap);
        }

        /// <summary>
        /// ガチャリスト情報読み込み
        /// </summary>
        private void ReadGachaListInfo(SheetEx sheet)
        {
            // Gacha rows use a fixed 28-column layout: IDs, the period strings, the money and
            // ticket settings, five probability floats, then the text IDs, paths and sort order.
            // The name, detail and word texts are resolved afterwards from the three tables
            // fetched here.
            TextFile nameTextFile = GetTextFile(ExcelNames[EXCEL_GACHA_NAME_TEXT]);
            TextFile detailTextFile = GetTextFile(ExcelNames[EXCEL_GACHA_DETAIL_TEXT]);
            TextFile wordTextFile = GetTextFile(ExcelNames[EXCEL_GACHA_WORD_TEXT]);

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            f_gachaInfoList.Clear();

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                GachaInfo gachaInfo = new GachaInfo();

                gachaInfo.ID = sheet.GetInteger(index++, i);
                gachaInfo.type = (Define.GachaType)sheet.GetInteger(index++, i);
                gachaInfo.nameID = sheet.GetString(index++, i);
                gachaInfo.beginDay = sheet.GetString(index++, i);
                gachaInfo.beginTime = sheet.GetString(index++, i);
                gachaInfo.endDay = sheet.GetString(index++, i);
                gachaInfo.endTime = sheet.GetString(index++, i);
                gachaInfo.moneyType = (Define.GachaMoneyType)sheet.GetInteger(index++, i);
                gachaInfo.ticketID = sheet.GetInteger(index++, i);
                gachaInfo.onePlace = sheet.GetInteger(index++, i);
                gachaInfo.temPlace = sheet.GetInteger(index++, i);
                gachaInfo.tenEnable = (Define.PossibleDecision)sheet.GetInteger(index++, i);
                gachaInfo.moreThanOnceEnable = (Define.PossibleDecision)sheet.GetInteger(index++, i);
                gachaInfo.soundType = (Define.GachaSoundType)sheet.GetInteger(index++, i);
                gachaInfo.probabilities[0] = sheet.GetFloat(index++, i);
                gachaInfo.probabilities[1] = sheet.GetFloat(index++, i);
                gachaInfo.probabilities[2] = sheet.GetFloat(index++, i);
                gachaInfo.probabilities[3] = sheet.GetFloat(index++, i);
                gachaInfo.probabilities[4] = sheet.GetFloat(index++, i);
                gachaInfo.detailID = sheet.GetString(index++, i);
                gachaInfo.wordID = sheet.GetString(index++, i);
                gachaInfo.backGroundPath = sheet.GetString(index++, i);
                gachaInfo.buttonPath = sheet.GetString(index++, i);
                gachaInfo.popPath = sheet.GetString(index++, i);
                gachaInfo.effectPath = sheet.GetString(index++, i);
                gachaInfo.popTexturePath = sheet.GetString(index++, i);
                gachaInfo.backGroundSortOrder = sheet.GetInteger(index++, i);

                if (nameTextFile != null)
                {
                    foreach (TextInfo textInfo in nameTextFile.textInfos)
                    {
                        if (textInfo.ID == gachaInfo.nameID)
                        {
                            gachaInfo.nameOfJapanese = textInfo.textOfJapanese;
                            gachaInfo.nameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (detailTextFile != null)
                {
                    foreach (TextInfo textInfo in detailTextFile.textInfos)
                    {
                        if (textInfo.ID == gachaInfo.detailID)
                        {
                            gachaInfo.detailOfJapanese = textInfo.textOfJapanese;
                            gachaInfo.detailOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }
                
                if (wordTextFile != null)
                {
                    foreach (TextInfo textInfo in wordTextFile.textInfos)
                    {
                        if (textInfo.ID == gachaInfo.wordID)
                        {
                            gachaInfo.wordOfJapanese = textInfo.textOfJapanese;
                            gachaInfo.wordOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                f_gachaInfoList.Add(gachaInfo);
            }
        }

        /// <summary>
        /// ガチャ情報リスト取得
        /// </summary>
        public static List<GachaInfo> GetGachaInfoList()
        {
            CreateInstance();

            return f_instance.f_gachaInfoList;
        }

        /// <summary>
        /// ガチャ情報取得
        /// </summary>
        public static GachaInfo GetGachaInfo(int ID)
        {
            CreateInstance();

            return f_instance.f_gachaInfoList.Find(c => c.ID == ID);
        }

        /// <summary>
        /// ギミック情報読み込み
        /// </summary>
        private void ReadGimmickInfo(SheetEx sheet)
        {
            // Four columns per row: name, stage ID and the two damage values.
            f_gimmickInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                GimmickInfo gimmickInfo = new GimmickInfo();
                gimmickInfo.name = sheet.GetString(index++, i);
                gimmickInfo.stageID = sheet.GetInteger(index++, i);
                gimmickInfo.characterDamagePoint = sheet.GetInteger(index++, i);
                gimmickInfo.targetDamagePoint = sheet.GetInteger(index++, i);

                f_gimmickInfoList.Add(gimmickInfo);
            }
        }

        /// <summary>
        /// ギミック情報リスト取得
        /// </summary>
        public static List<GimmickInfo> GetGimmickInfoList()
        {
            CreateInstance();
            
            return f_instance.f_gimmickInfoList;
        }

        /// <summary>
        /// ギミック情報取得
        /// </summary>
        public static GimmickInfo GetGimmickInfo(string gimmickName, int stageID)
        {
            CreateInstance();

            // Both the name and the stage ID must match, and the first such row is returned; null
            // when there is none.
            for (int i = 0; i < f_instance.f_gimmickInfoList.Count; i++)
            {
                if (f_instance.f_gimmickInfoList[i].name == gimmickName
                    && f_instance.f_gimmickInfoList[i].stageID == stageID)
                {
                    return f_instance.f_gimmickInfoList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// チュートリアル情報読み込み
        /// </summary>
        private void ReadTutorialInfo(SheetEx sheet)
        {
            // Eleven columns per row. The tutorial text is copied in both languages from the first
            // row with a matching textID.
            f_tutorialInfoList.Clear();

            TextFile textFile = GetTextFile(ExcelNames[EXCEL_TUTORIAL_INFO_TEXT]);

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                TutorialInfo tutorialInfo = new TutorialInfo();
                index = 0;

                tutorialInfo.ID = sheet.GetInteger(index++, i);
                tutorialInfo.phase = sheet.GetInteger(index++, i);
                tutorialInfo.page = sheet.GetInteger(index++, i);
                tutorialInfo.type = (Define.TutorialType)sheet.GetInteger(index++, i);
                tutorialInfo.scriptFileName = sheet.GetString(index++, i);
                tutorialInfo.scriptTextFileName = sheet.GetString(index++, i);
                tutorialInfo.soundFileName = sheet.GetString(index++, i);
                tutorialInfo.textID = sheet.GetString(index++, i);
                tutorialInfo.dialogIconName = sheet.GetString(index++, i);
                tutorialInfo.textureName = sheet.GetString(index++, i);
                tutorialInfo.rewardPresence = (Define.PresenceOrAbsence)sheet.GetInteger(index++, i);

                if (textFile != null)
                {
                    foreach (TextInfo textInfo in textFile.textInfos)
                    {
                        if (textInfo.ID == tutorialInfo.textID)
                        {
                            tutorialInfo.textOfJapanese = textInfo.textOfJapanese;
                            tutorialInfo.textOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                f_tutorialInfoList.Add(tutorialInfo);
            }
        }
        
        /// <summary>
        /// チュートリアル情報リスト取得
        /// </summary>
        public static List<TutorialInfo> GetTutorialInfoList()
        {
            CreateInstance();
            
            return f_instance.f_tutorialInfoList;
        }

        /// <summary>
        /// パッシブスキル情報リスト取得
        /// </summary>
        public static List<PassiveSkillInfo> GetPassiveSkillInfoList()
        {
            return null;
        }

        /// <summary>
        /// パッシブスキル情報取得
        /// </summary>
        public static PassiveSkillInfo GetPassiveSkillInfo(Define.PassiveSkill passiveSkill)
        {
            return null;
        }


        /// <summary>
        /// 購入制限情報読み込み
        /// </summary>
        private void ReadPurchaseLimitInfo(SheetEx sheet)
        {
            // Three integer columns per row, read in order.
            f_purchaseLimitInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                
                PurchaseLimitInfo purchaseLimitInfo = new PurchaseLimitInfo();
                purchaseLimitInfo.moreYeadsOld = sheet.GetInteger(index++, i);
                purchaseLimitInfo.lessYeadsOld = sheet.GetInteger(index++, i);
                purchaseLimitInfo.limit = sheet.GetInteger(index++, i);

                f_purchaseLimitInfoList.Add(purchaseLimitInfo);
            }
        }

        /// <summary>
        /// 購入制限情報リスト取得
        /// </summary>
        public static List<PurchaseLimitInfo> GetPurchaseLimitInfoList()
        {
            CreateInstance();

            return f_instance.f_purchaseLimitInfoList;
        }

        /// <summary>
        /// リトライ情報読み込み
        /// </summary>
        private void ReadRetryInfo(SheetEx sheet)
        {
            // Three integer columns per row: the retry count and its gold and coin costs.
            f_retryInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                
                RetryInfo retryInfo = new RetryInfo();
                retryInfo.numOfRetryGames = sheet.GetInteger(index++, i);
                retryInfo.numOfGolds = sheet.GetInteger(index++, i);
                retryInfo.numOfCoins = sheet.GetInteger(index++, i);

                f_retryInfoList.Add(retryInfo);
            }
        }
        
        /// <summary>
        /// リトライ情報リスト取得
        /// </summary>
        public static List<RetryInfo> GetRetryInfoList()
        {
            CreateInstance();
            
            return f_instance.f_retryInfoList;
        }

        /// <summary>
        /// ヒント情報読み込み
        /// </summary>
        private void ReadTipsInfo(SheetEx sheet)
        {
            // The title and body are each resolved with Find, and a miss gives string.Empty. A
            // missing text table leaves that field at its default instead.
            TextFile titleTextFile = GetTextFile(ExcelNames[EXCEL_TIPS_INFO_TITLE_TEXT]);
            TextFile bodyTextFile = GetTextFile(ExcelNames[EXCEL_TIPS_INFO_BODY_TEXT]);

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;
            TextInfo titleTextInfo = null;
            TextInfo bodyTextInfo = null;

            f_tipsInfoList.Clear();

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                TipsInfo tipsInfo = new TipsInfo();

                tipsInfo.titleTextID = sheet.GetString(index++, i);
                tipsInfo.bodyTextID = sheet.GetString(index++, i);
                titleTextInfo = null;
                bodyTextInfo = null;

                if (titleTextFile != null && titleTextFile.textInfos != null)
                {
                    titleTextInfo = titleTextFile.textInfos.Find(c => c.ID == tipsInfo.titleTextID);
                    tipsInfo.titleText = titleTextInfo != null ? titleTextInfo.textOfJapanese : string.Empty;
                }
                if (bodyTextFile != null && bodyTextFile.textInfos != null)
                {
                    bodyTextInfo = bodyTextFile.textInfos.Find(c => c.ID == tipsInfo.bodyTextID);
                    tipsInfo.bodyText = bodyTextInfo != null ? bodyTextInfo.textOfJapanese : string.Empty;
                }

                f_tipsInfoList.Add(tipsInfo);
            }
        }
        
        /// <summary>
        /// ヒント情報リスト取得
        /// </summary>
        public static List<TipsInfo> GetTipsInfoList()
        {
            CreateInstance();
            
            return f_instance.f_tipsInfoList;
        }

        /// <summary>
        /// 絆Lv情報読み込み
        /// </summary>
        private void ReadBoundPowerInfo(SheetEx sheet)
        {
            // Two integer columns per row; GetBoundPowerInfo matches on the first.
            f_boundPowerInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;
                
                BoundPowerInfo boundPowerInfo = new BoundPowerInfo();
                boundPowerInfo.num = sheet.GetInteger(index++, i);
                boundPowerInfo.power = sheet.GetInteger(index++, i);
                
                f_boundPowerInfoList.Add(boundPowerInfo);
            }
        }
        
        /// <summary>
        /// 絆Lv情報リスト取得
        /// </summary>
        public static List<BoundPowerInfo> GetBoundPowerInfoList()
        {
            CreateInstance();
            
            return f_instance.f_boundPowerInfoList;
        }
        
        /// <summary>
        /// 絆Lv情報取得
        /// </summary>
        public static BoundPowerInfo GetBoundPowerInfo(int num)
        {
            CreateInstance();
            
            return f_instance.f_boundPowerInfoList.Find(x => x.num == num);
        }

        /// <summary>
        /// パッシブスキルセット情報読み込み
        /// </summary>
        private void ReadPassiveSkillSetInfo(SheetEx sheet)
        {
            // A row whose first column is -1 or 0 is skipped entirely. The other rows map columns
            // 1 to 8 onto fields, and column 0 reuses the ID already read.
            TextFile nameTextFile = GetTextFile(ExcelNames[EXCEL_PASSIVE_SKILL_SET_INFO_TEXT]);
            TextFile propertyTextFile = GetTextFile(ExcelNames[EXCEL_PASSIVE_SKILL_SET_PROPETY_INFO_TEXT]);

            int numOfRows = sheet.GetMaxOfRows();
            int numOfColumns = sheet.GetMaxOfColumns();

            f_psssiveSkillSetInfoList.Clear();

            for (int rowNo = 0; rowNo < numOfRows; rowNo++)
            {
                int setID = sheet.GetInteger(0, rowNo);
                if (setID == -1 || setID == 0)
                {
                    continue;
                }
                PassiveSkillSetInfo info = new PassiveSkillSetInfo();

                for (int i = 0; i < numOfColumns; i++)
                {
                    if (i == 0)
                    {
                        info.ID = setID;
                    }
                    else if (i == 1)
                    {
                        info.nameID = sheet.GetString(i, rowNo);
                    }
                    else if (i == 2)
                    {
                        info.propertyNameID = sheet.GetString(i, rowNo);
                    }
                    else if (i == 3)
                    {
                        info.sortOrder = sheet.GetInteger(i, rowNo);
                    }
                    else if (i == 4)
                    {
                        info.characterIDs[0] = sheet.GetInteger(i, rowNo);
                    }
                    else if (i == 5)
                    {
                        info.characterIDs[1] = sheet.GetInteger(i, rowNo);
                    }
                    else if (i == 6)
                    {
                        info.characterIDs[2] = sheet.GetInteger(i, rowNo);
                    }
                    else if (i == 7)
                    {
                        info.characterIDs[3] = sheet.GetInteger(i, rowNo);
                    }
                    else if (i == 8)
                    {
                        info.filePath = sheet.GetString(i, rowNo);
                    }
                }

                if (nameTextFile != null)
                {
                    foreach (TextInfo textInfo in nameTextFile.textInfos)
                    {
                        if (textInfo.ID == info.nameID)
                        {
                            info.nameOfJapanese = textInfo.textOfJapanese;
                            info.nameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                if (propertyTextFile != null)
                {
                    foreach (TextInfo textInfo in propertyTextFile.textInfos)
                    {
                        if (textInfo.ID == info.propertyNameID)
                        {
                            info.propertyNameOfJapanese = textInfo.textOfJapanese;
                            info.propertyNameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }

                f_psssiveSkillSetInfoList.Add(info);
            }
        }
        
        /// <summary>
        /// パッシブスキルセット情報取得
        /// </summary>
        public static PassiveSkillSetInfo GetPassiveSkillSetInfo(int passiveSkillSetID)
        {
            CreateInstance();

            return f_instance.f_psssiveSkillSetInfoList.Find(c => c.ID == passiveSkillSetID);
        }

        public static List<PassiveSkillSetInfo> GetPassiveSkillSetInfos()
        {
            CreateInstance();

            return f_instance.f_psssiveSkillSetInfoList;
        }
        
        /// <summary>
        /// ボイス情報読み込み
        /// </summary>
        private void ReadVoiceInfoOfTitle(SheetEx sheet)
        {
            // Each voice reader allocates voiceFileNames with exactly the count its loop fills;
            // the title table has one file name, followed by two asset versions.
            f_voiceInfoListOfTitle.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                VoiceInfo voiceInfo = new VoiceInfo();
                voiceInfo.voiceFileNames = new CryptArray<CryptString, string>(1);
                voiceInfo.voiceNo = sheet.GetInteger(index++, i);
                // lotteryIncluded is true only for a cell of exactly 1.
                voiceInfo.lotteryIncluded = sheet.GetInteger(index++, i) == 1 ? true : false;
                voiceInfo.voiceFileNames[0] = sheet.GetString(index++, i);
                voiceInfo.assetVersions[0] = sheet.GetInteger(index++, i);
                voiceInfo.assetVersions[1] = sheet.GetInteger(index++, i);

                f_voiceInfoListOfTitle.Add(voiceInfo);
            }
        }
        
        /// <summary>
        /// ボイス情報リスト取得
        /// </summary>
        public static List<VoiceInfo> GetVoiceInfoOfTitleList()
        {
            CreateInstance();
            
            return f_instance.f_voiceInfoListOfTitle;
        }

        /// <summary>
        /// ボイス情報読み込み
        /// </summary>
        private void ReadVoiceInfoOfMenu(SheetEx sheet)
        {
            f_voiceInfoListOfMenu.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                VoiceInfo voiceInfo = new VoiceInfo();
                // Menu rows hold the voice number, the lottery flag, 23 file names, the icon path
                // and the character ID: 27 columns.
                voiceInfo.voiceFileNames = new CryptArray<CryptString, string>(23);
                voiceInfo.voiceNo = sheet.GetInteger(index++, i);
                voiceInfo.lotteryIncluded = sheet.GetInteger(index++, i) == 1 ? true : false;

                for (int j = 0; j < 23; j++)
                {
                    voiceInfo.voiceFileNames[j] = sheet.GetString(index++, i);
                }

                voiceInfo.iconFilePath = sheet.GetString(index++, i);
                voiceInfo.characterID = sheet.GetInteger(index++, i);

                f_voiceInfoListOfMenu.Add(voiceInfo);
            }
        }
        
        /// <summary>
        /// ボイス情報リスト取得
        /// </summary>
        public static List<VoiceInfo> GetVoiceInfoOfMenuList()
        {
            CreateInstance();
            
            return f_instance.f_voiceInfoListOfMenu;
        }

        /// <summary>
        /// ゲームメニューボイス情報読み込み
        /// </summary>
        private void ReadVoiceInfoOfGameMenu(SheetEx sheet)
        {
            f_voiceInfoListOfGameMenu.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                VoiceInfo voiceInfo = new VoiceInfo();
                // Game menu rows hold the voice number, the lottery flag and 14 file names.
                voiceInfo.voiceFileNames = new CryptArray<CryptString, string>(14);
                voiceInfo.voiceNo = sheet.GetInteger(index++, i);
                voiceInfo.lotteryIncluded = sheet.GetInteger(index++, i) == 1 ? true : false;

                for (int j = 0; j < 14; j++)
                {
                    voiceInfo.voiceFileNames[j] = sheet.GetString(index++, i);
                }

                f_voiceInfoListOfGameMenu.Add(voiceInfo);
            }
        }
        
        /// <summary>
        /// ゲームメニューボイス情報リスト取得
        /// </summary>
        public static List<VoiceInfo> GetVoiceInfoOfGameMenuList()
        {
            CreateInstance();
            
            return f_instance.f_voiceInfoListOfGameMenu;
        }

        /// <summary>
        /// ゲームボイス情報読み込み
        /// </summary>
        private void ReadVoiceInfoOfGame(SheetEx sheet)
        {
            f_voiceInfoListOfGame.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                VoiceInfo voiceInfo = new VoiceInfo();
                // Game voice rows have no lottery column: the voice number is followed directly by
                // 20 file names.
                voiceInfo.voiceFileNames = new CryptArray<CryptString, string>(20);
                voiceInfo.voiceNo = sheet.GetInteger(index++, i);

                for (int j = 0; j < 20; j++)
                {
                    voiceInfo.voiceFileNames[j] = sheet.GetString(index++, i);
                }

                f_voiceInfoListOfGame.Add(voiceInfo);
            }
        }
        
        /// <summary>
        /// ゲームボイス情報リスト取得
        /// </summary>
        public static List<VoiceInfo> GetVoiceInfoOfGameList()
        {
            CreateInstance();
            
            return f_instance.f_voiceInfoListOfGame;
        }
        
        /// <summary>
        /// ゲームボイス情報取得
        /// </summary>
        public static VoiceInfo GetVoiceInfoOfGame(int voiceNo)
        {
            CreateInstance();
            
            // Returns the first game voice with that number, or null.
            return f_instance.f_voiceInfoListOfGame.Find(c => c.voiceNo == voiceNo);
        }

        /// <summary>
        /// 起動ボイス情報読み込み
        /// </summary>
        private void ReadVoiceInfoOfStartUp(SheetEx sheet)
        {
            f_voiceInfoListOfStartUp.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                VoiceInfo voiceInfo = new VoiceInfo();
                // Start-up rows hold the voice number, three file names and two asset versions.
                // They have no lottery column; lotteryIncluded is always set to true.
                voiceInfo.voiceFileNames = new CryptArray<CryptString, string>(3);
                voiceInfo.voiceNo = sheet.GetInteger(index++, i);
                voiceInfo.lotteryIncluded = true;

                for (int j = 0; j < 3; j++)
                {
                    voiceInfo.voiceFileNames[j] = sheet.GetString(index++, i);
                }

                voiceInfo.assetVersions[0] = sheet.GetInteger(index++, i);
                voiceInfo.assetVersions[1] = sheet.GetInteger(index++, i);

                f_voiceInfoListOfStartUp.Add(voiceInfo);
            }
        }
        
        /// <summary>
        /// 起動ボイス情報リスト取得
        /// </summary>
        public static List<VoiceInfo> GetVoiceInfoOfStartUpList()
        {
            CreateInstance();
            
            return f_instance.f_voiceInfoListOfStartUp;
        }
        
        /// <summary>
        /// キャラ情報読み込み
        /// </summary>
        private void ReadCharacterSkillInfo(SheetEx sheet)
        {
            // The skill text columns are resolved with GetText against the active skill text table
            // and store null on a miss.
            f_characterSkillInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                CharacterSkillInfo characterSkillInfo = new CharacterSkillInfo();
                characterSkillInfo.characterID = sheet.GetInteger(index++, i);
                characterSkillInfo.activeSkill = (Define.ActiveSkill)sheet.GetInteger(index++, i);

                for (int j = 0; j < characterSkillInfo.activeSkillParams.Length; j++)
                {
                    characterSkillInfo.activeSkillParams[j] = sheet.GetInteger(index++, i);
                }

                characterSkillInfo.activeSkillName = GetText(ExcelNames[EXCEL_ACTIVE_SKILL_INFO_TEXT], sheet.GetString(index++, i));
                characterSkillInfo.activeSkillDetail = GetText(ExcelNames[EXCEL_ACTIVE_SKILL_INFO_TEXT], sheet.GetString(index++, i));
                characterSkillInfo.activeSkillHelperName = GetText(ExcelNames[EXCEL_ACTIVE_SKILL_INFO_TEXT], sheet.GetString(index++, i));
                characterSkillInfo.activeSkillHelperDetail = GetText(ExcelNames[EXCEL_ACTIVE_SKILL_INFO_TEXT], sheet.GetString(index++, i));
                characterSkillInfo.numActiveSkill = sheet.GetInteger(index++, i);
                characterSkillInfo.activeSkillEffectNumber = sheet.GetInteger(index++, i);
                characterSkillInfo.activeSkillVoices[0] = sheet.GetInteger(index++, i);
                characterSkillInfo.activeSkillVoices[1] = sheet.GetInteger(index++, i);
                characterSkillInfo.activeSkillVoices[2] = sheet.GetInteger(index++, i);
                characterSkillInfo.activeSkillVoices[3] = sheet.GetInteger(index++, i);
                // Three combination slots, each made of a combination ID followed by three voice
                // ints. Combination k uses voice indices 3k to 3k+2.
                characterSkillInfo.combinationIDs[0] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[0] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[1] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[2] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationIDs[1] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[3] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[4] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[5] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationIDs[2] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[6] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[7] = sheet.GetInteger(index++, i);
                characterSkillInfo.combinationVoices[8] = sheet.GetInteger(index++, i);
                
                f_characterSkillInfoList.Add(characterSkillInfo);
            }
        }

        /// <summary>
        /// アクティブスキル情報リスト取得
        /// </summary>
        public static List<CharacterSkillInfo> GetCharacterSkillInfoList()
        {
            CreateInstance();

            return f_instance.f_characterSkillInfoList;
        }

        /// <summary>
        /// アクティブスキル情報取得
        /// </summary>
        public static CharacterSkillInfo GetCharacterSkillInfo(int characterID)
        {
            CreateInstance();

            // Returns the first entry for that character ID, or null.
            return f_instance.f_characterSkillInfoList.Find(c => c.characterID == characterID);
        }
        
        /// <summary>
        /// チュートリアルヘルパー情報読み込み
        /// </summary>
        private void ReadTutorialHelperInfo(SheetEx sheet)
        {
            // Only row 0 is read; any further rows in the sheet are ignored.
            TextFile textFile = GetTextFile(ExcelNames[EXCEL_TUTORIAL_HELPER_NAME_INFO_TEXT]);

            int index = 0;

            f_tutorialHelperInfo.mstCharaId = sheet.GetInteger(index++, 0);
            f_tutorialHelperInfo.nameID = sheet.GetString(index++, 0);
            f_tutorialHelperInfo.code = sheet.GetInteger(index++, 0);
            f_tutorialHelperInfo.isFriend = sheet.GetInteger(index++, 0);
            f_tutorialHelperInfo.playerExp = sheet.GetInteger(index++, 0);
            f_tutorialHelperInfo.levelcap = sheet.GetInteger(index++, 0);
            f_tutorialHelperInfo.exp = sheet.GetInteger(index++, 0);

            if (textFile != null)
            {
                foreach (TextInfo textInfo in textFile.textInfos)
                {
                    if (textInfo.ID == f_tutorialHelperInfo.nameID)
                    {
                        f_tutorialHelperInfo.nameOfJapanese = textInfo.textOfJapanese;
                        f_tutorialHelperInfo.nameOfEnglish = textInfo.textOfEnglish;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// チュートリアルヘルパー情報取得
        /// </summary>
        public static TutorialHelperInfo GetTutorialHelperInfo()
        {
            CreateInstance();

            return f_instance.f_tutorialHelperInfo;
        }

        /// <summary>
        /// 期間限定情報読み込み
        /// </summary>
        private void ReadEventInfo(SheetEx sheet)
        {
            // Nine columns per row. The last one is a presence flag that becomes a bool.
            TextFile nameTextFile = GetTextFile(ExcelNames[EXCEL_EVENT_NAME_INFO_TEXT]);

            f_eventInfoList.Clear();
            Define.PresenceOrAbsence stamiRecover = Define.PresenceOrAbsence.ABSENCE;

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                EventInfo eventInfo = new EventInfo();

                eventInfo.ID = sheet.GetInteger(index++, i);
                eventInfo.nameID = sheet.GetString(index++, i);
                eventInfo.beginDay = sheet.GetString(index++, i);
                eventInfo.beginTime = sheet.GetString(index++, i);
                eventInfo.endDay = sheet.GetString(index++, i);
                eventInfo.endTime = sheet.GetString(index++, i);
                eventInfo.areaID = sheet.GetInteger(index++, i);
                eventInfo.itemID = sheet.GetInteger(index++, i);

                stamiRecover = (Define.PresenceOrAbsence)sheet.GetInteger(index++, i);
                // True only for PRESENCE.
                eventInfo.staminaRecoveredInCoin = stamiRecover == Define.PresenceOrAbsence.PRESENCE;

                if (nameTextFile != null)
                {
                    foreach (TextInfo textInfo in nameTextFile.textInfos)
                    {
                        if (textInfo.ID == eventInfo.nameID)
                        {
                            eventInfo.nameOfJapanese = textInfo.textOfJapanese;
                            eventInfo.nameOfEnglish = textInfo.textOfEnglish;
                            break;
                        }
                    }
                }
                f_eventInfoList.Add(eventInfo);
            }
        }

        /// <summary>
        /// 期間限定情報リスト取得
        /// </summary>
        public static List<EventInfo> GetEventInfoList()
        {
            CreateInstance();

            return f_instance.f_eventInfoList;
        }

        /// <summary>
        /// 期間限定情報取得
        /// </summary>
        public static EventInfo GetEventInfo(int ID)
        {
            CreateInstance();

            return f_instance.f_eventInfoList.Find(c => c.ID == ID);
        }

        /// <summary>
        /// 制限情報読み込み
        /// </summary>
        private void ReadStageLimitInfo(SheetEx sheet)
        {
            // Each row holds three name IDs, then five condition triples (type, value,
            // acceptance). The names become templates whose placeholders are filled from the kept
            // conditions.
            TextFile nameTextFile = GetTextFile(ExcelNames[EXCEL_STAGE_LIMIT_INFO_TEXT]);

            f_stageLimitInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                StageLimitInfo limitInfo = new StageLimitInfo();

                limitInfo.ID = sheet.GetInteger(index++, i);
                limitInfo.nameIDs[0] = sheet.GetString(index++, i);
                limitInfo.nameIDs[1] = sheet.GetString(index++, i);
                limitInfo.nameIDs[2] = sheet.GetString(index++, i);

                for (int j = 0; j < 5; j++)
                {
                    StageLimitInfo.Condition condition = new StageLimitInfo.Condition();

                    condition.limitStageType = (Define.LimitStageType)sheet.GetInteger(index++, i);
                    // UNSET is folded into NONE, so both mean no condition. Such a condition's
                    // columns are still read, which keeps later columns aligned, but the condition
                    // is not added.
                    if (condition.limitStageType == Define.LimitStageType.UNSET)
                    {
                        condition.limitStageType = Define.LimitStageType.NONE;
                    }

                    condition.value = sheet.GetInteger(index++, i);
                    condition.limitStageAcceptance = (Define.LimitStageAcceptance)sheet.GetInteger(index++, i);

                    if (condition.limitStageType != Define.LimitStageType.NONE)
                    {
                        limitInfo.conditions.Add(condition);
                    }
                }

                if (nameTextFile != null)
                {
                    // Stops scanning once three names have been matched. Empty name IDs never
                    // match, so a row with fewer than three IDs scans the whole table.
                    int count = 0;
                    foreach (TextInfo textInfo in nameTextFile.textInfos)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            if (!string.IsNullOrEmpty(limitInfo.nameIDs[j]) && textInfo.ID == limitInfo.nameIDs[j])
                            {
                                limitInfo.namesOfJapanese[j] = textInfo.textOfJapanese;
                                limitInfo.namesOfEnglish[j] = textInfo.textOfEnglish;
                                count++;
                            }
                        }

                        if (count >= 3)
                        {
                            break;
                        }

                    }
                }

                // numConditions counts only the kept conditions, so the first kept condition fills
                // {0} even when it came from a later slot. For example, if slot 0 is NONE and slot
                // 1 is a weapon type, the weapon name fills {0}.
                int numConditions = 0;
                foreach (StageLimitInfo.Condition condition in limitInfo.conditions)
                {
                    string text = string.Empty;

                    // CATEGORY uses the 1-based large category mapping; the other kinds map enum
                    // values through the system text bases.
                    switch (condition.limitStageType)
                    {
                        case Define.LimitStageType.CHARACTER_ID:
                            text = ConvertCharacterIDToCharacterName(condition.value);
                            break;
                        case Define.LimitStageType.WEAPON_TYPE:
                            text = ConvertWeaponTypeToWeaponName((Define.WeaponType)condition.value);
                            break;
                        case Define.LimitStageType.GROUP_TYPE:
                            text = ConvertGroupTypeToGroupName((Define.Group)condition.value);
                            break;
                        case Define.LimitStageType.CLOTHES_TYPE:
                            text = ConvertClothesTypeToClothesName((Define.ClothesType)condition.value);
                            break;
                        case Define.LimitStageType.ATTRIBUTE:
                            text = ConvertAttributeTypeToAttributeName((Define.Attribute)condition.value);
                            break;
                        case Define.LimitStageType.CATEGORY:
                            text = ConvertLargeCategoryToLargeCategoryName(condition.value);
                            break;
                        case Define.LimitStageType.RARITY:
                            text = ConvertRarityToLargeRarityName((Define.Rarity)condition.value);
                            break;
                        case Define.LimitStageType.NONE:
                            text = string.Empty;
                            break;
                    }

                    for (int j = 0; j < 3; j++)
                    {
                        // Only names with a non-empty ID are rewritten. A name whose ID had no
                        // text row is null, and ReplaceString keeps it null.
                        if (!string.IsNullOrEmpty(limitInfo.nameIDs[j]))
                        {
                            //置き換え箇所
                            limitInfo.namesOfJapanese[j] = ReplaceString(limitInfo.namesOfJapanese[j], numConditions, text);
                            limitInfo.namesOfEnglish[j] = ReplaceString(limitInfo.namesOfEnglish[j], numConditions, text);
                        }
                    }
                    numConditions++;
                }
                f_stageLimitInfoList.Add(limitInfo);
            }
        }

        /// <summary>
        /// 制限情報リスト取得
        /// </summary>
        public static List<StageLimitInfo> GetStageLimitInfoList()
        {
            CreateInstance();

            return f_instance.f_stageLimitInfoList;
        }

        /// <summary>
        /// 制限情報取得
        /// </summary>
        public static StageLimitInfo GetStageLimitInfo(int limitID)
        {
            CreateInstance();

            return f_instance.f_stageLimitInfoList.Find(c => c.ID == limitID);
        }

        /// <summary>
        /// スコア情報読み込み
        /// </summary>
        private void ReadScoreInfo(SheetEx sheet)
        {
            // Four columns per row. The detail column is a text ID resolved with GetText.
            f_scoreInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                ScoreInfo scoreInfo = new ScoreInfo();

                scoreInfo.type = (Define.ScoreType)sheet.GetInteger(index++, i);
                scoreInfo.detailText = GetText(ExcelNames[EXCEL_SCORE_INFO_TEXT], sheet.GetString(index++, i));
                scoreInfo.point = sheet.GetInteger(index++, i);
                // True only when the cell equals the int value of PRESENCE.
                scoreInfo.numShown = sheet.GetInteger(index++, i) == (int)Define.PresenceOrAbsence.PRESENCE ? true : false;

                f_scoreInfoList.Add(scoreInfo);
            }
        }

        /// <summary>
        /// スコア情報リスト取得
        /// </summary>
        public static List<ScoreInfo> GetScoreInfoList()
        {
            CreateInstance();

            return f_instance.f_scoreInfoList;
        }

        /// <summary>
        /// スコア情報取得
        /// </summary>
        public static ScoreInfo GetScoreInfo(Define.ScoreType scoreType)
        {
            CreateInstance();

            return f_instance.f_scoreInfoList.Find(c => c.type == scoreType);
        }

        /// <summary>
        /// コレクション情報読み込み
        /// </summary>
        private void ReadCollectionLevelCapInfo(SheetEx sheet)
        {
            // Reads row 0 only, one column per element of maxLevelCaps, and overwrites the array
            // in place.
            for (int i = 0; i < f_collectionLevelCapInfo.maxLevelCaps.Length; i++)
            {
                f_collectionLevelCapInfo.maxLevelCaps[i] = sheet.GetInteger(i, 0);
            }
        }

        /// <summary>
        /// コレクション情報取得
        /// </summary>
        public static CollectionLevelCapInfo GetCollectionLevelCapInfo()
        {
            CreateInstance();

            return f_instance.f_collectionLevelCapInfo;
        }

        /// <summary>
        /// プロダクト情報読み込み
        /// </summary>
        private void ReadGachaProductInfo(SheetEx sheet)
        {
            // All five columns are read first; rows whose platform is not ANDROID are then
            // dropped.
            f_gachaProductInfoList.Clear();

            int numOfRows = sheet.GetMaxOfRows();
            int index = 0;

            for (int i = 0; i < numOfRows; i++)
            {
                index = 0;

                GachaProductInfo productInfo = new GachaProductInfo();

                productInfo.ID = sheet.GetInteger(index++, i);
                productInfo.platform = (Define.PlatformType)sheet.GetInteger(index++, i);
                productInfo.moneyType = (Define.GachaMoneyType)sheet.GetInteger(index++, i);
                productInfo.productID = sheet.GetString(index++, i);
                productInfo.realMoney = sheet.GetInteger(index++, i);

                if (productInfo.platform != Define.PlatformType.ANDROID)
                {
                    productInfo = null;
                    continue;
                }

                f_gachaProductInfoList.Add(productInfo);
            }
        }

        /// <summary>
        /// プロダクト情報リスト取得
        /// </summary>
        public static List<GachaProductInfo> GetGachaProductInfoList()
        {
            CreateInstance();

            return f_instance.f_gachaProductInfoList;
        }

        /// <summary>
        /// プロダクト情報取得
        /// </summary>
        public static GachaProductInfo GetGachaProductInfo(Define.GachaMoneyType moneyType)
        {
            CreateInstance();

            // Returns the first product with that money type, or null.
            return f_instance.f_gachaProductInfoList.Find(c => c.moneyType == moneyType);
        }
        public static GachaProductInfo GetGachaProductInfo(string productID)
        {
            CreateInstance();

            // Returns the first product whose ID equals the given string exactly.
            return f_instance.f_gachaProductInfoList.Find(c => c.productID.Equals(productID));
        }

        /// <summary>
        /// ガチャ排出テーブルロード
        /// </summary>
        private void ReadGachaLineupInfo(SheetEx sheet, string fileName, bool initialized = false)
        {
            // The first of the four lineup files passes true and clears the list; the other three
            // append to it.
            if (initialized)
            {
                f_gachaLineupInfoList.Clear();
            }

            string gachaID = fileName;

            // The lineup ID is the text after the first underscore in the path:
            // "Excels/data/gacha_123" has its underscore at position 17, so the substring from 18
            // is "123". With no underscore the whole path is kept.
            int index = gachaID.IndexOf("_");
            if (index < 0)
            {
                index = 0;
            }
            else
            {
                index++;
            }
            gachaID = gachaID.Substring(index);

            int numOfRows = sheet.GetMaxOfRows();
            index = 0;

            // An empty sheet adds no entry, so GetGachaLineupInfo returns null for that ID.
            // int.Parse is reached only when there are rows, and it throws FormatException if the
            // extracted text is not a number.
            if (numOfRows > 0)
            {
                GachaLineupInfo gachaLineupInfo = new GachaLineupInfo();

                gachaLineupInfo.ID = int.Parse(gachaID);

                for (int i = 0; i < numOfRows; i++)
                {
                    index = 0;

                    GachaLineupInfo.ProbabilityInfo probabilityInfo = new GachaLineupInfo.ProbabilityInfo();

                    // Three columns per row: character ID, rarity and weight.
                    probabilityInfo.charaID = sheet.GetInteger(index++, i);
                    probabilityInfo.rarity = (Define.Rarity)sheet.GetInteger(index++, i);
                    probabilityInfo.weight = sheet.GetInteger(index++, i);

                    gachaLineupInfo.probabilityInfos.Add(probabilityInfo);
                }

                f_gachaLineupInfoList.Add(gachaLineupInfo);
            }
        }

        /// <summary>
        /// ガチャ排出テーブル情報
        /// </summary>
        public static GachaLineupInfo GetGachaLineupInfo(int gachaID)
        {
            CreateInstance();

            // Returns the first lineup with that ID, or null.
            return f_instance.f_gachaLineupInfoList.Find(c => c.ID.Equals(gachaID));
        }
    }
}
