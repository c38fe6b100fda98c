/*
 * Shows the draw-result detail for a character the player already had, with the old and new level
 * caps. OnReady runs Init once, which loads the base and max-result menus, sets their depths, and
 * creates the animation sprites hidden. Each SetParam call resets the per-show counters, records
 * the character, fills the detail, opens the menu and starts its tweens, notifies the begin
 * callback and plays the jingle.
 */
using UnityEngine;

namespace Evlelia {
	/**
	 * 町　宿屋でキャラクターが出た時に出るキャラクターの詳細。
	 */
	public class TownHouseMaxDetail : TownHouseDeatil {
		/// <summary>
		/// The base result prefab followed by the max-result overlay, loaded together by SetData.
		/// </summary>
		public static readonly string[] MenuNames = new string[MENU_NUM]{"MenuPrefabs/townhouse/ui_townhouse_result_center", "MenuPrefabs/townhouse/ui_townhouse_result_max_center"};
        
		public TownHouseMaxDetail() {}
		
		protected override void OnReady() {
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			SetName("TownHouseMaxDetail");
			Init();
		}

		/**
		 * 初期化
		 */
		protected override void Init() {
			SetData(MenuNames);
			// Depths are offsets from 356: text at +16, transform at +15, and the whole menu at
			// +20.
			int menuDepth = 356;
			SetDepth(menuDepth, MENU_DETAIL, "bg");
			SetDepth(MENU_DEPTH, MENU_DETAIL, "a3");
			SetDepth(MENU_DEPTH, MENU_DETAIL, "b1");
			SetDepth(menuDepth + 16, MENU_DETAIL, "text");
			SetDepth(menuDepth + 15, MENU_DETAIL, "transform");
			SetDepth(menuDepth + 20);
			// Animation sprites are created hidden; SetParam here does not show them.
			for(int i = 0; i < MENU_NUM; i++) {
				f_animationMenuSprite[i] = graphic.AddMenuSprite(typeof(MenuSprite));
				f_animationMenuSprite[i].SetData(AnimationMenuNames[i]);
				f_animationMenuSprite[i].Hide();
			}
			// Animation layers are placed relative to the bg depth, the base at +10 and the
			// special one at +30.
			f_animationMenuSprite[MENU_ANIMATION_BASE].SetDepth(GetDepth(MENU_DETAIL, "bg")+10, "animation");
			f_animationMenuSprite[MENU_ANIMATION_SP].SetDepth(GetDepth(MENU_DETAIL, "bg")+30);
			
			f_loaded = true;
		}

		/**
		 * キャラクター獲得処理実行
		 */
		public void SetParam(int characterID, int pastLevelCap, int currentLevelCap, bool first, bool skip, bool bgmEnd, bool backKey) {
			SetBackKeyGroup(BACK_KEY_GROUP);
			Task.DisableBackKey(BACK_KEY_GROUP);
			
			// A fade-in runs only when bgmEnd is set.
			f_bgmEnd	 = bgmEnd;
			if(f_bgmEnd) {
				Work.wipe.FadeIn(15);
			}
			f_enableBackKey = backKey;
			// Marks this as a known character and clears the skip and rarity counters, so a reused
			// object starts each show fresh.
			f_newCharacter = false;
			f_ended = false;
			f_skipCounter = 0;
			f_skipEnable = skip;
			f_characterID	 = characterID;
			f_pastLevelCap	 = pastLevelCap;
			f_currentLevelCap= currentLevelCap;
			f_first			 = first;
			f_rarityAnimationCounter = 0;
			f_rarityCounter = 0;
			f_numRarity = 0;
			SetCharacterInfoInDetail();
			Open(GROUP_DEFAULT);
			
			// The null is cast to string to pick the string overload.
			f_menuSprites[MENU_DETAIL].PlayTweenAnimation((string)null);
			f_menuSprites[MENU_DETAIL].PlayTweenAnimation("c01");
			f_menuSprites[MENU_DETAIL].PlayTweenAnimation("c02");
			f_menuSprites[MENU_DETAIL].PlayTweenAnimation("tr11");
			f_menuSprites[MENU_BG].PlayTweenAnimation("textures_charalist");
			if(f_onEventBegin != null) {
				f_onEventBegin(GetName());
			}
			PlayJingle();
		}
	}
}
