/*
 * Shows a friend's profile together with the character that friend has set. InitParam looks up the
 * character and its profile, stores the other values and calls Load. OnLoad requests the popup
 * prefab plus the character's icon, mini-character and weapon textures. OnLoaded fills in the
 * sprites, the friend's texts and two pages of character details, then calls Open. Page 1 holds
 * level, level cap, power, hit points, weapon and range; page 2 holds the active and passive
 * skills. The left and right cursor buttons swap the pages along with the two page dots. On close,
 * OK or the back key gives exit code 0 and the delete button gives 1.
 */
using UnityEngine;

namespace Evlelia
{
	//!=============================================================================
	//! フレンド詳細メッセージウィンドウ
	//!=============================================================================
	public class FriendDetailDialog : Dialog
	{
		// 終了コード
		public const int EXIT_CODE_FRIEND_LIST = 0; // フレンドリスト
		/// <summary>
		/// These are aliases: BACK equals LIST (0), and DETAIL_DELETE equals DELETE (1).
		/// </summary>
		public const int EXIT_CODE_FRIEND_DETAIL_BACK = EXIT_CODE_FRIEND_LIST;
		public const int EXIT_CODE_FRIEND_DELETE = 1; // フレンド削除
		public const int EXIT_CODE_FRIEND_DETAIL_DELETE = EXIT_CODE_FRIEND_DELETE;

		// メニュー
		private const int MENU_POPUP = 0; // ポップアップ

		// ボタン名称
		private const string BUTTON_NAME_OK			= "button_ok";
		private const string BUTTON_NAME_CLOSE		= "button_close";
		private const string BUTTON_NAME_DELETE		= "button_friends_delete";
		private const string BUTTON_NAME_LEFT		= "button_cursor_l";
		private const string BUTTON_NAME_RIGHT		= "button_cursor_r";

		// リソース名
		private static readonly string[] MenuNames =
		{
			Constant.ROOT_PATH_PREFAB + "friends/popup_friends_detail",
		};
		// パラメータ
		private string				f_userName;
		private int					f_userExp;
		private CharacterInfo		f_characterInfo;
		private ProfileInfo			f_profileInfo;
		private int					f_characterExp;
		private long				f_lastLoginDate;
		private bool				f_deleteButtonShown;
		/// <summary>
		/// The default of 1 is replaced by InitParam. This value selects the level-cap entry whose
		/// maxlevels, indexed by rarity, give the character's level limit.
		/// </summary>
		private int					f_levelCap				= 1;	// 上限突破の数

		// システムテキストID
		private static readonly int SYSTEM_TEXT_ID_LEVEL			= 205010; // Lv.
		/// <summary>
		/// Both are template IDs; OnLoaded replaces their level, levelCap and levelCapMax
		/// placeholders.
		/// </summary>
		private static readonly int SYSTEM_TEXT_ID_LEVEL_CAP		= 205012; // 上限Lv

		//----------------------------------------------------------------------------
		/*!
			@brief	パラメータの初期化
			@param	userName    フレンド名
			@param	userExp	    フレンドユーザ経験値
			@param	characterID 武将ID
			@param	characterExp 武将経験値
			@param	lastLoginDate フレンド最終ログイン日
			@param	deleteButtonShown	削除ボタン表示フラグ(true:表示する,false:表示しない)
			@param	levelCap	上限突破の数
		*/
		//----------------------------------------------------------------------------
		public void InitParam(string userName, int userExp, int characterID, int characterExp, long lastLoginDate, bool deleteButtonShown, int levelCap)
		{
			f_userName				= userName;
			f_userExp				= userExp;
			// When this is null, the profile lookup is skipped, f_profileInfo stays null, and
			// OnLoaded blanks every character text.
			f_characterInfo			= Data.GetCharacterInfo(characterID);
			if(f_characterInfo != null)
			{
				f_profileInfo = Data.GetProfileInfo(f_characterInfo.characterID);
			}
			f_characterExp			= characterExp;
			f_lastLoginDate			= lastLoginDate;
			f_deleteButtonShown		= deleteButtonShown;
			f_levelCap				= levelCap;
			// Load runs last because OnLoad and OnLoaded read the fields set above.
			Load();
		}

		//----------------------------------------------------------------------------
		// メニューの初期化が終了したコールバック
		//----------------------------------------------------------------------------
		protected override void OnReady()
		{
			base.OnReady();
			SetName("FriendDetailDialog");
		}

		//----------------------------------------------------------------------------
		// メニュー読み込み開始のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLoad(int groupNo)
		{
			resourceLoader.LoadRsPrefab(MenuNames);
			// Textures are requested alongside the prefab so that OnLoaded can assign them.
			// Nothing is requested for an unknown character.
			if(f_characterInfo != null)
			{
				resourceLoader.LoadRsTexture(Constant.ROOT_PATH_TEXTURE + f_characterInfo.iconFilePath);
				resourceLoader.LoadRsTexture(Constant.ROOT_PATH_TEXTURE + f_characterInfo.miniCharaFilePath);
				WeaponInfo weaponInfo = Data.GetWeaponInfo(f_characterInfo.weaponType);
				if(weaponInfo != null)
				{
					resourceLoader.LoadRsTexture(Constant.ROOT_PATH_TEXTURE + "icon_arms/" + weaponInfo.cardIconSpriteName);
				}
			}
		}

		//----------------------------------------------------------------------------
		// メニュー読み込み終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnLoaded(int groupNo)
		{
			SetData(MenuNames, 0);
			// 階層設定
			SetDepth(RP_SHOP + 1, 0);
			// The OK button, the contents and both cursor buttons sit two layers above RP_SHOP,
			// one layer above the popup itself.
			SetDepth(RP_SHOP + 2, 0, BUTTON_NAME_OK);
			SetDepth(RP_SHOP + 2, 0, MenuSprite.CONTENTS_FRIENDS);
			SetDepth(RP_SHOP + 2, 0, BUTTON_NAME_LEFT);
			SetDepth(RP_SHOP + 2, 0, BUTTON_NAME_RIGHT);

			// スプライトの設定
			WeaponInfo weaponInfo = null;
			if(f_characterInfo != null)
			{
				weaponInfo = Data.GetWeaponInfo(f_characterInfo.weaponType);
				SetTexture(Constant.ROOT_PATH_TEXTURE + f_characterInfo.iconFilePath,     0, "null_game_helper");
				SetTexture(Constant.ROOT_PATH_TEXTURE + f_characterInfo.miniCharaFilePath,0, "textures");
				// With no weapon info, the path ends at the icon_arms folder with no file name.
				SetTexture(Constant.ROOT_PATH_TEXTURE + "icon_arms/" + ((weaponInfo == null) ? string.Empty : weaponInfo.cardIconSpriteName), 0, "weapon");
				
				// Rarities map to frames 1 to 5, COMMON through LEGENDARY; for example, RARE gives
				// icon_rare_3. Any other rarity keeps 0 and selects icon_rare_0.
				int frame = 0;
				switch(f_characterInfo.rarity)
				{
				case Define.Rarity.COMMON:    frame = 1; break;
				case Define.Rarity.UNCOMMON:  frame = 2; break;
				case Define.Rarity.RARE:      frame = 3; break;
				case Define.Rarity.EPIC:      frame = 4; break;
				case Define.Rarity.LEGENDARY: frame = 5; break;
				}

				SetSprite("icon_rare_" + frame, 0, "rare", "common");
				// An attribute outside these four cases leaves the attribute sprite unchanged.
				switch(f_characterInfo.attribute)
				{
				case Define.Attribute.STONE    : SetSprite("icon_toss_stone"    , 0, "attribute"); break;
				case Define.Attribute.SCISSORS : SetSprite("icon_toss_scissors" , 0, "attribute"); break;
				case Define.Attribute.PAPER    : SetSprite("icon_toss_paper"    , 0, "attribute"); break;
				case Define.Attribute.ALL      : SetSprite("icon_toss_all"      , 0, "attribute"); break;
				}
			}
			
			// テキストの設定
			SetText(f_userName,                      0, MenuSprite.TEXT_FRIEND_NAME);
			SetText(CalcUserLevelToString(f_userExp),0, MenuSprite.TEXT_FRIEND_LEVEL);
			SetText(CalcDifferenceTimeToString(f_lastLoginDate), 0, MenuSprite.TEXT_LAST_PLAY);
			SetText(((f_characterInfo == null) ? string.Empty : f_characterInfo.name),        0, MenuSprite.TEXT_NAME);
			// The reading is written only when a profile entry was found; otherwise the field is
			// blanked.
			SetText(((f_profileInfo == null) ? string.Empty : f_characterInfo.phoneticName),  0, MenuSprite.TEXT_NAME_RUBY);
			// For an unknown character, every stat and skill text is cleared so no value from the
			// prefab stays visible.
			if(f_characterInfo == null)
			{
				SetText(string.Empty, 0, MenuSprite.TEXT_LEVEL);
				SetText(string.Empty, 0, MenuSprite.TEXT_LIMIT);
				SetText(string.Empty, 0, MenuSprite.TEXT_POWER);
				SetText(string.Empty, 0, MenuSprite.TEXT_HITPOINT);
				SetText(string.Empty, 0, MenuSprite.TEXT_COMBINATION);
				SetText(string.Empty, 0, MenuSprite.TEXT_TECHNIQUE_NAME);
				SetText(string.Empty, 0, MenuSprite.TEXT_TECHNIQUE);
				SetText(string.Empty, 0, MenuSprite.TEXT_ABILITY_NAME);
				SetText(string.Empty, 0, MenuSprite.TEXT_ABILITY);
			}
			else
			{
				// levelMax is this rarity's limit at the friend's cap stage, while the current
				// level is derived from the character's experience. Both values fill the
				// placeholders of the Lv. template.
				int levelMax = Data.GetCharacterLevelupCapInfo(f_levelCap).maxlevels[(int)f_characterInfo.rarity];
				int characterLv  = Data.GetCharacterLevel(f_characterExp, (int)f_characterInfo.rarity);
				string levelString = Data.ReplaceString(Data.GetSystemText(""+SYSTEM_TEXT_ID_LEVEL), "level", ""+characterLv);
				levelString = Data.ReplaceString(levelString, "levelCap", ""+levelMax);

				// Both cap numbers are shown minus one. For example, if GetNumOfLevelCap returns 3
				// for this rarity and limit and GetMaxOfLevelCap returns 5, the text shows 2 and
				// 4.
				string levelCapString = Data.ReplaceString(Data.GetSystemText(""+SYSTEM_TEXT_ID_LEVEL_CAP), "levelCap", ""+(MenuEx.GetNumOfLevelCap(f_characterInfo.rarity, levelMax)-1));
				levelCapString = Data.ReplaceString(levelCapString, "levelCapMax", ""+(MenuEx.GetMaxOfLevelCap(f_characterInfo.rarity)-1));

				SetText(levelString,                       0, MenuSprite.TEXT_LEVEL, MenuSprite.PAGE_1);
				SetText(levelCapString,                    0, MenuSprite.TEXT_LIMIT, MenuSprite.PAGE_1);
				// Attack and hit points are computed for the level derived above rather than read
				// from the friend's data.
				SetText(Data.GetCharacterAttackPoint(f_characterInfo.ID, characterLv).ToString(), 0, MenuSprite.TEXT_POWER, MenuSprite.PAGE_1);
				SetText(Data.GetCharacterHitPoint(f_characterInfo.ID, characterLv).ToString(), 0, MenuSprite.TEXT_HITPOINT, MenuSprite.PAGE_1);
				SetText(f_characterInfo.weaponTypeName,                                   0, MenuSprite.TEXT_TECHNIQUE, MenuSprite.PAGE_1);
				string weaponText = string.Empty;
				// A Direct weapon shows only the character's distance text. Otherwise a template
				// is filled with the trajectory name and the distance; the trajectory's text ID is
				// 205210 plus the trajectory type, so type 2 reads 205212.
				if(weaponInfo != null) {
					if(weaponInfo.attackType == Define.AttackType.Direct)
					{
						weaponText = f_characterInfo.weaponDistanceText;
					}
					else
					{
						// Upward weapons use template 205201, which has a third slot: the text of
						// 205220 fills weapon2, and the distance moves to weapon3.
						if(f_characterInfo.weaponProperty == Define.WeaponProperty.Upward)
						{
							weaponText = Data.ReplaceString(Data.GetSystemText("205201"), "weapon1", Data.GetSystemText(""+(205210 + (int)f_characterInfo.trajectoryType)));
							weaponText = Data.ReplaceString(weaponText, "weapon2", Data.GetSystemText("205220"));
							weaponText = Data.ReplaceString(weaponText, "weapon3", f_characterInfo.weaponDistanceText);
						}
						else
						{
							weaponText = Data.ReplaceString(Data.GetSystemText("205200"), "weapon1", Data.GetSystemText(""+(205210 + (int)f_characterInfo.trajectoryType)));
							weaponText = Data.ReplaceString(weaponText, "weapon2", f_characterInfo.weaponDistanceText);
						}
					}
				}
				// If weaponInfo is null, the combination text stays empty.
				SetText(weaponText, 0, MenuSprite.TEXT_COMBINATION, MenuSprite.PAGE_1);
				// Skill texts go on page 2, which the right cursor button shows.
				SetText(GetActiveSkillNameText(f_characterInfo),  0, MenuSprite.TEXT_TECHNIQUE_NAME, MenuSprite.PAGE_2);
				SetText(GetActiveSkillText(f_characterInfo),      0, MenuSprite.TEXT_TECHNIQUE,      MenuSprite.PAGE_2);
				SetText(GetPassiveSkillNameText(f_characterInfo), 0, MenuSprite.TEXT_ABILITY_NAME,   MenuSprite.PAGE_2);
				SetText(GetPassiveSkillText(f_characterInfo),     0, MenuSprite.TEXT_ABILITY,        MenuSprite.PAGE_2);
			}

			// ボタンのサウンド指定
			SetButtonSound(BUTTON_NAME_CLOSE	, MenuSprite.ButtonStatus.Decided, Constant.SE_CANCEL);
			// スプライトを非表示
			Hide(MENU_POPUP, BUTTON_NAME_CLOSE);
			// The dots start with the first one on, matching page 1; this is the same state the
			// left cursor sets.
			SetSprite("home_team_dot_on", MENU_POPUP, "1", "dot");
			SetSprite("home_team_dot_off", MENU_POPUP, "2", "dot");
			// Open呼ぶと、最初に表示する
			Open();
		}

		//----------------------------------------------------------------------------
		// メニュー表示開始のコールバック
		//----------------------------------------------------------------------------
		protected override void OnOpen(int groupNo)
		{
			base.OnOpen(groupNo);
			// 画面にレイヤー変更
			f_baseSprite.SetDepth(RP_SHOP);
			// 削除ボタン非表示
			if(f_deleteButtonShown == false)
			{
				// The delete button is hidden on each open when InitParam passed false.
				Hide(MENU_POPUP, BUTTON_NAME_DELETE);
			}
		}

		//----------------------------------------------------------------------------
		// メニュー表示終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnOpened(int groupNo)
		{
			base.OnOpened(groupNo);
			EnableButton();
		}

		//----------------------------------------------------------------------------
		// メニュー閉じ終了のコールバック
		//----------------------------------------------------------------------------
		protected override void OnClosed(int groupNo)
		{
			// Close is not listed here. OK and the back key both give exit code 0, delete gives 1,
			// and any other name leaves f_exitCode as it was.
			switch (f_decidedButtonName)
			{
			case BUTTON_NAME_OK:
				f_exitCode = EXIT_CODE_FRIEND_LIST;
				break;
			case BUTTON_NAME_DELETE:
				f_exitCode = EXIT_CODE_FRIEND_DELETE;
				break;
			}
			base.OnClosed(groupNo);
		}

		//----------------------------------------------------------------------------
		// 戻るキーのコールバック
		//----------------------------------------------------------------------------
		protected override void OnBackKey()
		{
			sound.effect.PlayOneShot(Constant.SE_CANCEL);
			// Treating back as OK sends the caller to EXIT_CODE_FRIEND_LIST.
			f_decidedButtonName = BUTTON_NAME_OK;
			Close();
		}

		// <! ボタン決定
		protected override void OnButtonDecided(string buttonName, int spriteIndex)
		{
			// Cursor buttons are handled here and never reach the base class, so they only switch
			// pages. Each one sets a fixed page rather than stepping, so pressing left while on
			// page 1 changes nothing.
			switch(buttonName)
			{
				case BUTTON_NAME_LEFT:
				{
					Show(0, MenuSprite.PAGE_1);
					Hide(0, MenuSprite.PAGE_2);
					SetSprite("home_team_dot_on", 0, "1", "dot");
					SetSprite("home_team_dot_off", 0, "2", "dot");

				} break;
				case BUTTON_NAME_RIGHT:
				{
					Hide(0, MenuSprite.PAGE_1);
					Show(0, MenuSprite.PAGE_2);
					SetSprite("home_team_dot_off", 0, "1", "dot");
					SetSprite("home_team_dot_on", 0, "2", "dot");

				} break;
				default:
				{
					base.OnButtonDecided(buttonName, spriteIndex);
				} break;
			}
		}
	}
}
