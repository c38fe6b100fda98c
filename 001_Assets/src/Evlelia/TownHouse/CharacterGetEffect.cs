/*
 * Plays a new-character reveal, then shows a detail screen for each queued character in turn.
 * InitParam fills the queue, skipping repeated unique IDs, and starts the load phase, which
 * requests the menu prefabs and the first character's icon. The get phase plays the icon's Open
 * animation while the detail prefabs load. Once phase time passes 50 and loading is done, it
 * blanks the wipe and moves on. The detail phase creates the new-character and level-cap detail
 * tasks once and opens the head of the queue, and each time a detail screen ends, OnEventEnded
 * opens the next entry or exits when the queue is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia {
	public class CharacterGetEffect : Task {
		private const int PHASE_IDLE = 0;
		private const int PHASE_LOAD = 1;
		private const int PHASE_CHARACTER_GET = 2;
		private const int PHASE_CHARACTER_DETAIL = 3;

		private const int MENU_ICON = 0;

		private const int MENU_NUM = 1;

		private TownHouseNewDatail f_townHouseNewDetail;
		private TownHouseMaxDetail f_townHouseTrainingDetail;
		/// <summary>
		/// This one menu sprite, created in OnAwake, holds the reveal animation.
		/// </summary>
		private MenuSprite[] f_menuSprites = new MenuSprite[MENU_NUM];
		/// <summary>
		/// The queue of characters still to show, where OpenDetail always takes and removes the
		/// head.
		/// </summary>
		private List<CharaInfo> f_charaInfos = new List<CharaInfo>();

		public CharacterGetEffect() {
		}

		public override void OnAwake() {
			SetName("CharacterGetEffect");
			for (int i = 0; i < f_menuSprites.Length; i++) {
				f_menuSprites[i] = graphic.AddMenuSprite(typeof(MenuSprite));
			}
		}

		public override void OnUpdate() {
			switch(GetPhase()) {
			case PHASE_LOAD: _Load(); break;
			case PHASE_CHARACTER_GET: _CharacterGet(); break;
			case PHASE_CHARACTER_DETAIL: _CharacterDetail(); break;
			}
		}

		public void _Load() {
			if (GetPhaseTime() == 0) {
				resourceLoader.LoadRsPrefab("DependencyPrefabs/game/GameMenuTextures");
				resourceLoader.LoadRsPrefab("DependencyPrefabs/townhouse/TownhouseMenuTextures");
				resourceLoader.LoadRsPrefab("MenuPrefabs/game_result/result_get_newchara");

				// Only the first queued character's icon is loaded, so this phase needs at least
				// one entry in the queue.
				CharacterInfo characterInfo = Data.GetCharacterInfo(f_charaInfos[0].ID);
				if (characterInfo != null) {
					resourceLoader.LoadRsTexture("Textures/" + characterInfo.iconFilePath);
				}
			} else {
				// Later updates wait until every request has finished before moving on.
				if (!resourceLoader.IsLoading()) {
					SetPhase(PHASE_CHARACTER_GET);
				}
			}
		}

		public void _CharacterGet() {
			if (GetPhaseTime() == 0) {
				CharacterInfo characterInfo = Data.GetCharacterInfo(f_charaInfos[0].ID);
				if(characterInfo != null) {
					f_menuSprites[MENU_ICON].SetData("MenuPrefabs/game_result/result_get_newchara");
					f_menuSprites[MENU_ICON].SetDepth(512);
					f_menuSprites[MENU_ICON].SetTexture("Textures/" + characterInfo.iconFilePath, "chara_icon");
					f_menuSprites[MENU_ICON].PlayAnimation("Open", true);
				}

				resourceLoader.LoadRsPrefab(TownHouseNewDatail.MenuNames);
				resourceLoader.LoadRsPrefab(TownHouseMaxDetail.MenuNames);
				resourceLoader.LoadRsPrefab(TownHouseDeatil.AnimationMenuNames);
			}	else if (GetPhaseTime() > 50 && !resourceLoader.IsLoading()) {
				// The screen stays blank until the detail phase fades it in over 15.
				Work.wipe.Blank();
				f_menuSprites[MENU_ICON].Hide();
				SetPhase(PHASE_CHARACTER_DETAIL);
			}
		}

		public void _CharacterDetail() {
			if (GetPhaseTime() == 0) {
				// Each detail task is created only once and then reused for every queued
				// character.
				if (f_townHouseNewDetail == null) {
					f_townHouseNewDetail = AddTask(typeof(TownHouseNewDatail)) as TownHouseNewDatail;
				}
				if (f_townHouseTrainingDetail == null) {
					f_townHouseTrainingDetail = AddTask(typeof(TownHouseMaxDetail)) as TownHouseMaxDetail;
				}

				f_townHouseNewDetail.SetPauseGroup(PauseGroup.J, false);
				f_townHouseTrainingDetail.SetPauseGroup(PauseGroup.J, false);
				// Both tasks report to this object, so closing either screen drives OnEventEnded.
				f_townHouseNewDetail.SetEvent(OnEventBegin, OnEventEnded);
				f_townHouseTrainingDetail.SetEvent(OnEventBegin, OnEventEnded);
				if (Work.wipe.GetPlayMode() == Wipe.PlayMode.Blank) {
					Work.wipe.FadeIn(15);
				}
				OpenDetail();
			}
		}

		private void OnEventBegin(string taskName) {
		}

		private void OnEventEnded(string taskName) {
			if (f_charaInfos.Count > 0) {
				OpenDetail();
			} else {
				Exit();
			}
		}

		private class CharaInfo {
			/// <summary>
			/// The ID and the level cap are stored in CryptInt fields behind plain int properties.
			/// </summary>
			private CryptInt f_characterID = new CryptInt(0);
			public int ID {
				get {
					return f_characterID.value;
				} set {
					f_characterID.value = value;
				}
			}

			public int uniqueID;

			private CryptInt f_levelCap = new CryptInt(1);

			public int levelCap {
				get {
					return f_levelCap.value;
				} set {
					f_levelCap.value = value;
				}
			}

			/// <summary>
			/// Set on the copy that OpenDetail appends, so that entry goes to the level-cap screen
			/// rather than the new-character one.
			/// </summary>
			public bool added;
		}

		private void OpenDetail() {
			ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatus(f_charaInfos[0].ID);
			// A character with no saved status that has not been shown yet gets the new-character
			// screen, and the last argument is true when it is the only entry left.
			if (charaStatus == null && f_charaInfos[0].added == false) {
				f_townHouseNewDetail.SetParam(f_charaInfos[0].ID, true, false, false, f_charaInfos.Count <= 1);
				// If the cap is above 1, a copy marked added goes to the end of the queue, so a
				// new character with cap 3 is shown again later for its cap.
				if (f_charaInfos[0].levelCap > 1 && f_charaInfos[0].added == false) {
					CharaInfo info = new CharaInfo();
					info.ID = f_charaInfos[0].ID;
					info.uniqueID = f_charaInfos[0].uniqueID;
					info.levelCap = f_charaInfos[0].levelCap;
					info.added = true;
					f_charaInfos.Add(info);
				}
			} else {
				CharacterInfo characterInfo = Data.GetCharacterInfo(f_charaInfos[0].ID);
				if (characterInfo != null) {
					// The level-cap screen gets the max level for the saved cap, or for cap 1 when
					// nothing is saved, and for the queued cap, each read at the character's
					// rarity index.
					f_townHouseTrainingDetail.SetParam(f_charaInfos[0].ID,
					                                   Data.GetCharacterLevelupCapInfo(charaStatus == null? 1: charaStatus.levelcap).maxlevels[(int)characterInfo.rarity],
					                                   Data.GetCharacterLevelupCapInfo(f_charaInfos[0].levelCap).maxlevels[(int)characterInfo.rarity], true, false, false, f_charaInfos.Count <= 1);
				}
			}

			// 詳細画面を開いた場合のみリストから除去する。
			f_charaInfos.RemoveAt(0);
		}

		public void InitParam(int[] characterIDs, int[] uniqueIDs, int[] levelCaps) {
			f_charaInfos.Clear();

			for (int i = 0; i < characterIDs.Length; i++) {
				// An entry whose unique ID is already queued is skipped, so the first one keeps
				// its ID and cap. All three arrays are read at the same index and must be at least
				// as long as characterIDs.
				if (null == f_charaInfos.Find((x) => {return x.uniqueID == uniqueIDs[i];})) {
					CharaInfo charaInfo = new CharaInfo();
					charaInfo.ID = characterIDs[i];
					charaInfo.uniqueID = uniqueIDs[i];
					charaInfo.levelCap = levelCaps[i];
					f_charaInfos.Add(charaInfo);
				}
			}

			// Setting the load phase here means a reused effect runs again from loading with the
			// new queue.
			SetPhase(PHASE_LOAD);
		}

		/// <summary>
		/// This overload and the ones below only turn single values or lists into arrays and pass
		/// them to the array version.
		/// </summary>
		public void InitParam(int characterID, int uniqueID, int levelCap) {
			int[] characterIDs = {characterID};
			int[] uniqueIDs = {uniqueID};
			int[] levelCaps = {levelCap};
			InitParam(characterIDs, uniqueIDs, levelCaps);
		}

		public void InitParam(List<int> characterIDs, List<int> uniqueIDs, List<int> levelCaps) {
			InitParam(characterIDs.ToArray(), uniqueIDs.ToArray(), levelCaps.ToArray());
		}

		public void InitParam(List<int> characterIDs, int[] uniqueIDs, int[] levelCaps) {
			InitParam(characterIDs.ToArray(), uniqueIDs, levelCaps);
		}

		public void InitParam(List<int> characterIDs, List<int> uniqueIDs, int[] levelCaps) {
			InitParam(characterIDs.ToArray(), uniqueIDs.ToArray(), levelCaps);
		}

		public void InitParam(int[] characterIDs, List<int> uniqueIDs, List<int> levelCaps) {
			InitParam(characterIDs, uniqueIDs.ToArray(), levelCaps.ToArray());
		}

		public void InitParam(int[] characterIDs, int[] uniqueIDs, List<int> levelCaps) {
			InitParam(characterIDs, uniqueIDs, levelCaps.ToArray());
		}
	}
}
