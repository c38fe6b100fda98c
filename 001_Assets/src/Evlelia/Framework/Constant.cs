/*
 * Groups string constants for resource folders, save file names, the game version and sound asset
 * paths, plus one integer menu group value. Every member is const, so the compiler copies each
 * value into every place that uses it, and nothing reads them through this class at run time.
 * Sound paths have no file extension and sit under Sounds in the folders bgm, jingle, se and
 * voice.
 */
namespace Evlelia
{
	///<summary>
	///(ja)定数：アセットのパス、保存ファイル名、サウンド名
	///</summary>
	public class Constant
	{
		/// <summary>
		/// Folder paths end with a slash, so a file name can be added by plain concatenation; for
		/// example, this value plus "Title" gives "MenuPrefabs/Title".
		/// </summary>
		public const string _MENU_PREFABS_PATH_ = "MenuPrefabs/";		// (ja)メニュープレハブのパス
		/// <summary>
		/// Defined from the menu prefab folder rather than from its own literal, so both names
		/// always give the same folder, and changing the first one moves both.
		/// </summary>
		public const string ROOT_PATH_PREFAB = _MENU_PREFABS_PATH_;		// (ja)プレハブのパス
		/// <summary>
		/// The texture and font prefab folders follow the same trailing-slash rule as the menu
		/// prefab folder.
		/// </summary>
		public const string ROOT_PATH_TEXTURE = "Textures/";			// (ja)テクスチャのパス
		public const string _FONT_PREFABS_PATH_ = "FontPrefabs/";		// (ja)フォントプレハブのパス

		/// <summary>
		/// These are bare file names with no folder, so the caller decides where they go, for
		/// example by passing one together with a folder name to File.Write or File.Read.
		/// </summary>
		public const string SAVE_DATA_FILE_NAME = "DeviceSaveData.bin";	// (ja)端末保存データ
		/// <summary>
		/// The older save file name differs from the current one, so the two files never collide in
		/// the same folder.
		/// </summary>
		public const string OLD_SAVE_DATA_FILE_NAME = "save.dat";		// (ja)旧端末保存データ

		/// <summary>
		/// This is a plain string, so a comparison by text is ordinal, not numeric, and "1.4.10"
		/// sorts before "1.4.9".
		/// </summary>
		public const string GAME_VERSION = "1.4.10";					// (ja)ゲームのバージョン
		public const string STORE_PUBLIC_KEY_BRIBETOR = "";				// (ja)ストアの公開鍵（この環境には鍵がない）

		/// <summary>
		/// Has the same numeric value as Task.PauseGroup.A and Task.BackKeyGroup.A, because both
		/// are the first members of their enums and so have the underlying value 0.
		/// </summary>
		public const int GROUP_A = 0;									// (ja)メニューのグループA

		/// <summary>
		/// Each sound constant name is the upper-case form of the last segment of its path, so
		/// BGM_BOSS1 maps to bgm_boss1 inside the bgm folder.
		/// </summary>
		public const string BGM_BOSS1 = "Sounds/bgm/bgm_boss1";
		public const string BGM_GACHA = "Sounds/bgm/bgm_gacha";
		public const string BGM_RESULT = "Sounds/bgm/bgm_result";
		public const string BGM_THEME = "Sounds/bgm/bgm_theme";
		public const string BGM_TITLE = "Sounds/bgm/bgm_title";
		/// <summary>
		/// Jingles are kept in their own folder, separate from the background music tracks above.
		/// </summary>
		public const string JINGLE_AREA_OPEN = "Sounds/jingle/jingle_area_open";
		public const string JINGLE_DAILY_CLEAR = "Sounds/jingle/jingle_daily_clear";
		public const string JINGLE_GACHA_GET = "Sounds/jingle/jingle_gacha_get";
		public const string JINGLE_LOSE = "Sounds/jingle/jingle_lose";
		public const string JINGLE_PLEVELUP = "Sounds/jingle/jingle_plevelup";
		public const string JINGLE_RANK = "Sounds/jingle/jingle_rank";
		public const string JINGLE_STAGE_MISSION = "Sounds/jingle/jingle_stage_mission";
		public const string JINGLE_START = "Sounds/jingle/jingle_start";
		public const string JINGLE_SYNTHESIS = "Sounds/jingle/jingle_synthesis";
		public const string JINGLE_WIN = "Sounds/jingle/jingle_win";
		/// <summary>
		/// Sound effects are listed in ordinal order of their file names, so damage2_critical comes
		/// before damage_critical because '2' sorts before '_'. Numbered variants such as SE_CUT
		/// through SE_CUT4 are separate clips with separate paths.
		/// </summary>
		public const string SE_AGAIN = "Sounds/se/se_again";
		public const string SE_ALARM = "Sounds/se/se_alarm";
		public const string SE_ARROW = "Sounds/se/se_arrow";
		public const string SE_BEE = "Sounds/se/se_bee";
		public const string SE_BITE = "Sounds/se/se_bite";
		public const string SE_BLOW = "Sounds/se/se_blow";
		public const string SE_BLOW2 = "Sounds/se/se_blow2";
		public const string SE_BREAK = "Sounds/se/se_break";
		public const string SE_BRIDGE = "Sounds/se/se_bridge";
		public const string SE_BRUSH = "Sounds/se/se_brush";
		public const string SE_BUY = "Sounds/se/se_buy";
		public const string SE_CANCEL = "Sounds/se/se_cancel";
		public const string SE_CHAIN = "Sounds/se/se_chain";
		public const string SE_CHARGE = "Sounds/se/se_charge";
		public const string SE_CLEVELUP = "Sounds/se/se_clevelup";
		public const string SE_CUT = "Sounds/se/se_cut";
		public const string SE_CUT2 = "Sounds/se/se_cut2";
		public const string SE_CUT3 = "Sounds/se/se_cut3";
		public const string SE_CUT4 = "Sounds/se/se_cut4";
		public const string SE_CUTIN = "Sounds/se/se_cutin";
		public const string SE_DAMAGE = "Sounds/se/se_damage";
		public const string SE_DAMAGE2 = "Sounds/se/se_damage2";
		public const string SE_DAMAGE2_CRITICAL = "Sounds/se/se_damage2_critical";
		public const string SE_DAMAGE_CRITICAL = "Sounds/se/se_damage_critical";
		public const string SE_DASH = "Sounds/se/se_dash";
		public const string SE_DECISION0 = "Sounds/se/se_decision0";
		public const string SE_DECISION1 = "Sounds/se/se_decision1";
		public const string SE_DECISION2 = "Sounds/se/se_decision2";
		public const string SE_DRAG = "Sounds/se/se_drag";
		public const string SE_EFFECT = "Sounds/se/se_effect";
		public const string SE_EFFECT2 = "Sounds/se/se_effect2";
		public const string SE_ERROR = "Sounds/se/se_error";
		public const string SE_EXPLOSION = "Sounds/se/se_explosion";
		public const string SE_FALL = "Sounds/se/se_fall";
		public const string SE_FALLOUT = "Sounds/se/se_fallout";
		public const string SE_FINISH = "Sounds/se/se_finish";
		public const string SE_GAUGE = "Sounds/se/se_gauge";
		public const string SE_GET_BONUS = "Sounds/se/se_get_bonus";
		public const string SE_GUARD = "Sounds/se/se_guard";
		public const string SE_GUN = "Sounds/se/se_gun";
		public const string SE_HAPPY = "Sounds/se/se_happy";
		public const string SE_HEAL = "Sounds/se/se_heal";
		public const string SE_HIGH_SCORE = "Sounds/se/se_high_score";
		/// <summary>
		/// Combo hit sounds run from 1 to 5, and there is no constant for a sixth step.
		/// </summary>
		public const string SE_HIT_COMBO1 = "Sounds/se/se_hit_combo1";
		public const string SE_HIT_COMBO2 = "Sounds/se/se_hit_combo2";
		public const string SE_HIT_COMBO3 = "Sounds/se/se_hit_combo3";
		public const string SE_HIT_COMBO4 = "Sounds/se/se_hit_combo4";
		public const string SE_HIT_COMBO5 = "Sounds/se/se_hit_combo5";
		public const string SE_HOLD = "Sounds/se/se_hold";
		public const string SE_IMPATIENCE = "Sounds/se/se_impatience";
		public const string SE_ITEMDROP = "Sounds/se/se_itemdrop";
		public const string SE_ITEMOPEN = "Sounds/se/se_itemopen";
		public const string SE_JUMP = "Sounds/se/se_jump";
		public const string SE_KIHADA = "Sounds/se/se_kihada";
		public const string SE_LANDING = "Sounds/se/se_landing";
		public const string SE_LINK_MAX = "Sounds/se/se_link_max";
		public const string SE_MISS_BIG = "Sounds/se/se_miss_big";
		public const string SE_MISS_SMALL = "Sounds/se/se_miss_small";
		public const string SE_NOTICE = "Sounds/se/se_notice";
		public const string SE_OSCILLATION = "Sounds/se/se_oscillation";
		public const string SE_PAGE = "Sounds/se/se_page";
		public const string SE_PECK = "Sounds/se/se_peck";
		public const string SE_PLAYER_SHOT = "Sounds/se/se_player_shot";
		public const string SE_POINT_UP = "Sounds/se/se_point_up";
		public const string SE_QUESTION = "Sounds/se/se_question";
		public const string SE_RELEASE = "Sounds/se/se_release";
		public const string SE_RESTART = "Sounds/se/se_restart";
		public const string SE_RESULT = "Sounds/se/se_result";
		public const string SE_ROLL = "Sounds/se/se_roll";
		public const string SE_RUN = "Sounds/se/se_run";
		public const string SE_SAD = "Sounds/se/se_sad";
		public const string SE_SCORE = "Sounds/se/se_score";
		public const string SE_SCORE2 = "Sounds/se/se_score2";
		public const string SE_SET = "Sounds/se/se_set";
		public const string SE_SHURIKEN = "Sounds/se/se_shuriken";
		public const string SE_SHURIKEN2 = "Sounds/se/se_shuriken2";
		public const string SE_SPEAR = "Sounds/se/se_spear";
		public const string SE_SPEAR2 = "Sounds/se/se_spear2";
		public const string SE_SPLASH_WATER = "Sounds/se/se_splash_water";
		public const string SE_SPRING = "Sounds/se/se_spring";
		public const string SE_STAMINA = "Sounds/se/se_stamina";
		public const string SE_SUPRISE = "Sounds/se/se_suprise";
		public const string SE_SWING = "Sounds/se/se_swing";
		public const string SE_SWITCH = "Sounds/se/se_switch";
		public const string SE_TAP = "Sounds/se/se_tap";
		public const string SE_THROW = "Sounds/se/se_throw";
		public const string SE_THROWING_COUNT = "Sounds/se/se_throwing_count";
		public const string SE_TRAP_OPEN = "Sounds/se/se_trap_open";
		public const string SE_WIND_PRESSURE = "Sounds/se/se_wind_pressure";
		public const string SE_WORRY = "Sounds/se/se_worry";
		/// <summary>
		/// Only some tutorial voice numbers have constants: 03, 04, 06, 07, 09 and 10. Any other
		/// number has no path in this class.
		/// </summary>
		public const string VOICE_TUTORIAL_03 = "Sounds/voice/tutorial/voice_tutorial_03";	// (ja)チュートリアルボイス（TutorialVoice.Play）
		public const string VOICE_TUTORIAL_04 = "Sounds/voice/tutorial/voice_tutorial_04";
		public const string VOICE_TUTORIAL_06 = "Sounds/voice/tutorial/voice_tutorial_06";
		public const string VOICE_TUTORIAL_07 = "Sounds/voice/tutorial/voice_tutorial_07";
		public const string VOICE_TUTORIAL_09 = "Sounds/voice/tutorial/voice_tutorial_09";
		public const string VOICE_TUTORIAL_10 = "Sounds/voice/tutorial/voice_tutorial_10";
	}
}
