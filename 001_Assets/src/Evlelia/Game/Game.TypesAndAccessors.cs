/*
 * Game's shared types and per-battle bookkeeping. Result enums and drop records describe a
 * battle's outcome. One routine unloads a finished target's sprites, weapon effects and skill
 * effects, keeping any file a party character still uses. Stamina and reward routines write to
 * Work.serverSaveData with clamping. The remaining methods read and update counters in Game's
 * fields to decide bound power, combination skill use, drop limits, experience and score, so every
 * figure depends on what the battle code recorded in those fields.
 */
namespace Evlelia
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// ゲーム.
	/// </summary>
	public partial class Game : Task
	{
		/// <summary>
		/// 方向.
		/// </summary>
		public enum Direction {
			Up,		/// <summary>上.</summary>
			Left,	/// <summary>左.</summary>
			Right,	/// <summary>右.</summary>
			Down,	/// <summary>下.</summary>
		}

		/// <summary>
		/// リザルトコード.
		/// </summary>
		public enum ResultCode {
			/// <summary>
			/// None is the zero value, so an unset ResultCode reads as None; GetNumOfScore and
			/// GetNumOfTotalScore add stage scores only for Win unless called with force.
			/// </summary>
			None,		/// <summary>なし.</summary>
			Win,		/// <summary>勝利.</summary>
			Lose,		/// <summary>負け.</summary>
			Invalid,	/// <summary>無効なゲーム.</summary>
		}

		/// <summary>
		/// ドロップアイテム.
		/// </summary>
		public class DropItem {
			/// <summary>
			/// Held as a CryptInt and reached only through the targetID property; CanDropItem
			/// matches it against a target to count how many drops that target has already
			/// produced.
			/// </summary>
			private CryptInt						f_targetID		= new CryptInt();	/// <summary>ターゲットID.</summary>

			/// <summary>
			/// The reward type is stored as an int, so callers compare it with
			/// (int)Define.RewardType values.
			/// </summary>
			public Evlelia.Api.GameEnd.TreasureReward	treasureReward	= new Evlelia.Api.GameEnd.TreasureReward();	/// <summary>報酬.</summary>
			/// <summary>
			/// Not set by the constructor, so it stays null unless assigned after construction.
			/// </summary>
			public ServerSaveData.CharaStatus			rewardCharaStatus;											/// <summary>キャラステータス（キャラ報酬の際に使用）.</summary>
			public Define.TreasureBoxType				treasureBoxType;											/// <summary>宝箱種別.</summary>

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public DropItem (int _targetID, Define.RewardType rewardType, Define.TreasureBoxType _treasureBoxType, int rewardID, int num) {
				f_targetID.value				= _targetID;
				treasureReward.type				= (int)rewardType;
				treasureReward.rewardId			= rewardID;
				treasureReward.num				= num;
				treasureBoxType					= _treasureBoxType;
			}

			/// <summary>
			/// ターゲットID.
			/// </summary>
			public int targetID {
				get {return f_targetID.value;}
				set {f_targetID.value = value;}
			}
		}

		/// <summary>
		/// パラメータ.
		/// </summary>
		private class TargetParam {
			/// <summary>
			/// Both arrays start with length zero.
			/// </summary>
			public CryptArray<CryptInt, int>	IDs		= new CryptArray<CryptInt, int>(0);	/// <summary>ID.</summary>
			public CryptArray<CryptInt, int>	indexes	= new CryptArray<CryptInt, int>(0);	/// <summary>番号.</summary>
		}

		/// <summary>
		/// 使用したターゲット情報のリソースを解放する.
		/// </summary>
		private void UnloadTargetResource (TargetInfo targetInfo) {
			// A target's sprite collection is unloaded whenever it names one, whatever the party
			// uses.
			if (!string.IsNullOrEmpty(targetInfo.gameFilePath)) {
				resource.UnloadRsSpriteCollection("SpriteCollections/" + targetInfo.gameFilePath, null);
			}

			if (targetInfo.weaponType != Define.WeaponType.None) {
				// Each flag starts true, meaning no party character shares that file. A character
				// with the same weapon type clears sameResource and ends the scan. A character
				// whose weapon uses the same game, attack or damage path clears only that flag, so
				// the shared file stays loaded.
				bool sameResource		= true;	// キャラクター武器リソース参照チェック.
				bool sameGameFile		= true;	// キャラクター武器Gameリソース参照チェック.
				bool sameAttackFile		= true;	// キャラクター武器AttackEffectリソース参照チェック.
				bool sameDamageFile		= true;	// キャラクター武器DamageEffectリソース参照チェック.
				for (int i=0; i<f_characters.Length; i++) {
					if (f_characters[i].GetWeaponType() == targetInfo.weaponType) {
						sameResource = false;
						break;
					}
					WeaponInfo weaponInfoC = Data.GetWeaponInfo(f_characters[i].GetWeaponType());
					WeaponInfo weaponInfoT = Data.GetWeaponInfo(targetInfo.weaponType);
					if (weaponInfoC.gameFilePath == weaponInfoT.gameFilePath) {
						sameGameFile = false;
					}
					if (weaponInfoC.attackEffectFilePath == weaponInfoT.attackEffectFilePath) {
						sameAttackFile = false;
					}
					if (weaponInfoC.damageEffectFilePath == weaponInfoT.damageEffectFilePath) {
						sameDamageFile = false;
					}
				}
				if (sameResource) {
					WeaponInfo weaponInfoT = Data.GetWeaponInfo(targetInfo.weaponType);
					if (weaponInfoT != null) {
						// IndexOf below zero means the path is not in FileNames, so files listed
						// there are never unloaded here.
						if (sameGameFile && !string.IsNullOrEmpty(weaponInfoT.gameFilePath) && Array.IndexOf(FileNames, "AnimPrefabs/" + weaponInfoT.gameFilePath) < 0) {
							resource.UnloadRsPrefab("AnimPrefabs/" + weaponInfoT.gameFilePath, null);
						}
						if (sameAttackFile && !string.IsNullOrEmpty(weaponInfoT.attackEffectFilePath) && Array.IndexOf(FileNames, "AnimPrefabs/" + weaponInfoT.attackEffectFilePath) < 0) {
							resource.UnloadRsPrefab("AnimPrefabs/" + weaponInfoT.attackEffectFilePath, null);
						}
						if (sameDamageFile && !string.IsNullOrEmpty(weaponInfoT.damageEffectFilePath) && Array.IndexOf(FileNames, "AnimPrefabs/" + weaponInfoT.damageEffectFilePath) < 0) {
							string damageEffectBaseName = weaponInfoT.damageEffectFilePath;
							// A damage path containing under or upper has both variants unloaded.
							// The five characters after its last underscore are swapped. For
							// eff_hit_under1 the prefix is eff_hit_ and the suffix is 1, so
							// eff_hit_upper1 and eff_hit_under1 are both released.
							if (damageEffectBaseName.IndexOf("under") >= 0 || damageEffectBaseName.IndexOf("upper") >= 0) {
								int lastUnderscoreIndex = damageEffectBaseName.LastIndexOf("_");
								string damageEffectBaseNamePrefix = damageEffectBaseName.Substring(0, lastUnderscoreIndex + 1);
								string damageEffectBaseNameSuffix = damageEffectBaseName.Substring(lastUnderscoreIndex + "under".Length + 1);
								resource.UnloadRsPrefab("AnimPrefabs/" + damageEffectBaseNamePrefix + "upper" + damageEffectBaseNameSuffix, null);
								resource.UnloadRsPrefab("AnimPrefabs/" + damageEffectBaseNamePrefix + "under" + damageEffectBaseNameSuffix, null);
							} else {
								resource.UnloadRsPrefab("AnimPrefabs/" + damageEffectBaseName, null);
							}
						}
					}
				}
			}

			if (targetInfo.activeSkill != Define.ActiveSkill.None) {
				// The enemy cut-in prefab is released for any target with an active skill, before
				// the party check below.
				resource.UnloadRsPrefab("MenuPrefabs/game/game_cutin_enemy1", null);

				// True unless some party character has the same active skill, in which case the
				// skill effects stay loaded.
				bool sameCharaSkill						= true;		// キャラアクティブスキル参照チェック.
				for (int i=0; i<f_characters.Length; i++) {
					if (f_characters[i].GetSkillInfo().activeSkill == targetInfo.activeSkill) {
						sameCharaSkill = false;
						break;
					}
				}
				if (targetInfo.activeSkillEffectNumber != 0 && sameCharaSkill) {
					ActiveSkillInfo activeSkillInfo = Data.GetActiveSkillInfo(targetInfo.activeSkill);
					for (int i=0; i<activeSkillInfo.effectPrefixPaths.Length; i++) {
						if (!string.IsNullOrEmpty(activeSkillInfo.effectPrefixPaths[i])) {
							string filePath = "AnimPrefabs/" + activeSkillInfo.effectPrefixPaths[i];
							// A type number of -1 means the prefix is the whole path. Otherwise
							// the path becomes prefix plus (typeNumber + effectNumber - 1) × 100,
							// and a negative effect number adds nothing. Two-digit suffixes are
							// then appended: bodyType + 1 and 01. With type 2, effect 3 and
							// bodyType value 2, prefixes x40003 and x40001 are unloaded.
							if (activeSkillInfo.effectTypeNumbers[i] == -1) {
								resource.UnloadRsPrefab(filePath, null);
							} else {
								filePath += ((activeSkillInfo.effectTypeNumbers[i] + ((targetInfo.activeSkillEffectNumber <= 0) ? 0 : targetInfo.activeSkillEffectNumber - 1)) * 100);
								resource.UnloadRsPrefab(filePath + string.Format("{0:D2}", (int)targetInfo.bodyType + 1), null);
								resource.UnloadRsPrefab(filePath + "01", null);
							}
						}
					}
				}
				if (targetInfo.activeSkill == Define.ActiveSkill.MoonBreak) {
					resource.UnloadRsPrefab("SpritePrefabs/game_skill/skill_gimmick14103_garakuta", null);
				} else if (targetInfo.activeSkill == Define.ActiveSkill.WeakPointCover) {
					resource.UnloadRsPrefab("AnimPrefabs/game/eff_shell1", null);
				}
			}

			if (!string.IsNullOrEmpty(targetInfo.cutinFilePath)) {
				resource.UnloadRsTexture("Textures/" + targetInfo.cutinFilePath, null);
			}

			// The three drop effects are released at the end of every call, whatever the target's
			// data.
			resource.UnloadRsPrefab("AnimPrefabs/game/eff_drop1", null);
			resource.UnloadRsPrefab("AnimPrefabs/game/eff_drop2", null);
			resource.UnloadRsPrefab("AnimPrefabs/game/eff_drop3", null);
		}

		/// <summary>
		/// スタミナを減らす.
		/// </summary>
		private void ConsumeStamina () {
			// The refill date is checked before subtracting. It resets only when stamina goes from
			// at or above max to below it. With max 50, stamina 50 and cost 10, stamina drops to
			// 40 and the date is set. With stamina 60 and cost 5 it falls only to 55, so the date
			// is left alone.
			StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
			// 現在スタミナMaxで、減らした場合にMax未満になる場合は完全回復時間の更新.
			if (Work.serverSaveData.stamina >= Work.serverSaveData.maxStamina && Work.serverSaveData.stamina - stageInfo.useStamina < Work.serverSaveData.maxStamina) {
				Work.serverSaveData.lastLifeRefillDate = Work.gameTime;
			}
			Work.serverSaveData.stamina -= stageInfo.useStamina;
			// Stamina is clamped at zero when the cost exceeds what is held.
			if (Work.serverSaveData.stamina < 0) {
				Work.serverSaveData.stamina = 0;
			}
			// 通知を予約している場合付き直す.
			if (Work.deviceSaveData.push && Work.serverSaveData.stamina < Work.serverSaveData.maxStamina) {
				// Any pending notification is cancelled and a new one scheduled for the stamina
				// deficit times staminaRecoveryTime times 1000. With a deficit of 10 and a
				// recovery time of 300 that is 3,000,000. Title and body use the same system text.
				int staminaDiff = Work.serverSaveData.maxStamina - Work.serverSaveData.stamina;
				long predictTime = Work.staminaRecoveryTime * staminaDiff * 1000;
				Notification.Cancel();
				Notification.Play(Data.GetSystemText("400000"), Data.GetSystemText("400000"), predictTime);
			}
		}

		/// <summary>
		/// 報酬分を加算する.
		/// </summary>
		public void ReflectReward (Define.RewardType type, int ID, int num) {
			// Each case adds num and clamps: coin at 99999999, gold at 99999, stamina at
			// maxStamina. Reward types without a case, such as Character, change nothing.
			switch (type) {
			case Define.RewardType.Coin:
				Work.serverSaveData.coin += num;
				if (Work.serverSaveData.coin > 99999999) {
					Work.serverSaveData.coin = 99999999;
				}
				break;

			case Define.RewardType.Gold:
				Work.serverSaveData.gold += num;
				if (Work.serverSaveData.gold > 99999) {
					Work.serverSaveData.gold = 99999;
				}
				break;

			case Define.RewardType.Item:
				ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(ID);
				if (itemStatus != null) {
					ItemInfo itemInfo = Data.GetItemInfo(ID);
					// For an item already held, num is cut so possession reaches maxProperty at
					// most: holding 95 with max 99 and reward 10 gives num 4 and possession 99. If
					// possession already exceeds the cap, num turns negative and lowers it to the
					// cap.
					if (itemInfo != null && itemStatus.numOfPossession + num > itemInfo.maxProperty) {
						num = itemInfo.maxProperty - itemStatus.numOfPossession;
					}
					itemStatus.numOfPossession = itemStatus.numOfPossession + num;
				} else {
					// A first-time item is added with the full num, and no maxProperty cap is
					// applied.
					itemStatus = new ServerSaveData.ItemStatus();
					itemStatus.ID					= ID;
					itemStatus.numOfPossession		= num;
					Work.serverSaveData.AddItemStatus(itemStatus);
				}
				break;

			case Define.RewardType.Stamina:
				Work.serverSaveData.stamina += num;
				if (Work.serverSaveData.stamina > Work.serverSaveData.maxStamina) {
					Work.serverSaveData.stamina = Work.serverSaveData.maxStamina;
				}
				break;
			}
		}
		/// <summary>
		/// 指定したフェーズでリザルトまでフェードアウトする.
		/// </summary>
		private void FadeOutResult (int nextPhase) {
			// f_nextPhase is stored before entering PHASE_RESULT_FADE_OUT, so the value is already
			// set when that phase begins.
			f_nextPhase		= nextPhase;
			SetPhase(PHASE_RESULT_FADE_OUT, false);
		}

		/// <summary>
		/// ウェーブに合わせてキャラの能力をセットする.
		/// </summary>
		private void SetCharacterAttackPointByWave () {
			// 最後のウエーブの場合.
			if (!f_stage.ExistsNextWave()) {
				// 全キャラのパッシブスキル敵カウント減少チェック.
				for (int i=0; i<f_characters.Length; i++) {
					// Runs only on the final wave. Each character with EnemyCountDown raises every
					// character's attack magnification to its first passive parameter, and never
					// lowers it. With magnifications 1.0 and 1.5 and a parameter of 1.2, the
					// result is 1.2 and 1.5. With several such characters the highest parameter
					// wins.
					if (f_characters[i].GetPassiveSkill() == Define.PassiveSkill.EnemyCountDown) {
						float attackPointMagnification = f_characters[i].GetPassiveSkillParams()[0];
						for (int j=0; j<f_characters.Length; j++) {
							if (f_characters[j].GetAttackPointMagnification() < attackPointMagnification) {
								f_characters[j].SetAttackPointMagnification(attackPointMagnification);
							}
						}
					}
				}
				// 助っ人.
				if (Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend) {
					// A friend helper is not in f_characters, so its EnemyCountDown is read from
					// CharacterInfo and applied to the party by the same raise-only rule.
					CharacterInfo characterInfo = Data.GetCharacterInfo(Work.selectedHelperCharacterID);
					if (characterInfo != null && characterInfo.passiveSkill == Define.PassiveSkill.EnemyCountDown) {
						for (int x=0; x<f_characters.Length; x++) {
							if (f_characters[x].GetAttackPointMagnification() < characterInfo.passiveSkillParams[0]) {
								f_characters[x].SetAttackPointMagnification(characterInfo.passiveSkillParams[0]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// ミッション条件を満たしているか.
		/// </summary>
		private bool CheckMissionAcceptance (Define.MissionAcceptance acceptance, int referenceValue, int comparisonValue) {
			// referenceValue is always the left operand: EqualAndLess with reference 3 and
			// comparison 5 is true. Any acceptance without a case returns false.
			switch (acceptance) {
			case Define.MissionAcceptance.Equal:
				return (referenceValue == comparisonValue);

			case Define.MissionAcceptance.NotEqual:
				return (referenceValue != comparisonValue);

			case Define.MissionAcceptance.EqualAndLess:
				return (referenceValue <= comparisonValue);

			case Define.MissionAcceptance.Less:
				return (referenceValue < comparisonValue);

			case Define.MissionAcceptance.EqualAndThan:
				return (referenceValue >= comparisonValue);

			case Define.MissionAcceptance.Than:
				return (referenceValue > comparisonValue);
			}
			return false;
		}

		/// <summary>
		/// ステージを取得する.
		/// </summary>
		public Stage GetStage () {
			return f_stage;
		}

		/// <summary>
		/// ゲームメニューを取得する.
		/// </summary>
		public GameMenu GetGameMenu () {
			return f_gameMenu;
		}

		/// <summary>
		/// キャラクター達を取得する.
		/// </summary>
		public GameCharacter[] GetCharacters () {
			// Returns the field itself, not a copy, so changes by callers alter the game's own
			// party array.
			return f_characters;
		}

		/// <summary>
		/// エネミー達を取得する.
		/// </summary>
		public List<Enemy> GetEnemies () {
			// Returns the live enemy list, which AddEnemy appends to.
			return f_enemies;
		}

		/// <summary>
		/// 経過ターン数を取得する.
		/// </summary>
		public int GetNumOfTurn () {
			return f_turnCount.value;
		}

		/// <summary>
		/// 累積経過ターン数を加算する.
		/// </summary>
		public void AddNumOfTotalTurn () {
			f_totalTurnCount.value++;
		}

		/// <summary>
		/// 累積経過ターン数を取得する.
		/// </summary>
		public int GetNumOfTotalTurn () {
			return f_totalTurnCount.value;
		}

		/// <summary>
		/// 長距離飛んだ回数を取得.
		/// </summary>
		public int GetNumOfFly() {
			return f_flyCount;
		}

		/// <summary>
		/// アクティブスキルを使用した回数を上げる.
		/// </summary>
		public void AddNumOfActiveSkill () {
			f_numActiveSkill.value++;
		}

		/// <summary>
		/// コンビネーションスキルを使用した回数を上げる.
		/// </summary>
		public void AddNumOfCombination () {
			f_numCombination.value++;
		}

		/// <summary>
		/// プレイヤーの弾いた回数を上げる.
		/// </summary>
		public void AddNumOfBound () {
			// The counter is raised before indexing, so the first bound adds f_boundPowers[1];
			// index 0 is left to AddNumOfFlyPower. The total is clamped at BOUND_POWER_MAX.
			f_numPlayerBound.value++;
			f_totalBoundPower.value += f_boundPowers[f_numPlayerBound.value];
			if (f_totalBoundPower.value > BOUND_POWER_MAX) {
				f_totalBoundPower.value = BOUND_POWER_MAX;
			}
		}
		public void AddNumOfFlyPower () {
			// Adds the fly entry, f_boundPowers[0], under the same BOUND_POWER_MAX clamp as a
			// bound.
			f_totalBoundPower.value += f_boundPowers[0];
			if (f_totalBoundPower.value > BOUND_POWER_MAX) {
				f_totalBoundPower.value = BOUND_POWER_MAX;
			}
		}

		/// <summary>
		/// プレイヤーの弾いた回数を取得.
		/// </summary>
		public int GetNumOfBound () {
			// Returns the bound counter less one.
			return f_numPlayerBound.value - 1;
		}
		/// <summary>
		/// 現在のボンド・パワーを取得.
		/// </summary>
		public int GetBoundPower () {
			return f_totalBoundPower.value;
		}

		/// <summary>
		/// ギミックの起動回数を上げる.
		/// </summary>
		public void AddNumOfActivateGimmick () {
			f_numActivateGimmick.value++;
		}

		/// <summary>
		/// アクティブスキルが使用できるかを返す.
		/// </summary>
		public bool CanActiveSkillUsed (int uniqueCharaID) {
			// An unknown unique ID returns false.
			for (int i=0; i<f_characters.Length; i++) {
				if (f_characters[i].GetUniqueID() == uniqueCharaID) {
					return f_characters[i].CanSkillUsed();
				}
			}
			return false;
		}

		/// <summary>
		/// コンビネーションスキルが使用できるかを返す.
		/// </summary>
		public bool CanCombinationSkillUsed (int uniqueCharaID = -1) {
			// Nothing is possible until bound power is full. With the default -1, a full gauge
			// alone gives true and no character is checked.
			if (f_totalBoundPower.value >= BOUND_POWER_MAX) {
				if (uniqueCharaID == -1) {
					return true;
				}
				// 起動させたいキャラがコンビネーション入りしているかの確認.
				bool combinationFlg = false;
				string charaIDStr = string.Empty;
				for (int i=0; i<f_characters.Length; i++) {
					if (f_characters[i].GetUniqueID() == uniqueCharaID) {
						// The flag becomes true only if the character is found and is not already
						// in a combination. Its character ID is kept as a string for prefix
						// matching.
						combinationFlg = !f_characters[i].IsCombination();
						charaIDStr = string.Empty + f_characters[i].GetCharacterID();
						break;
					}
				}

				if (combinationFlg) {
					// 選択しているパーティから組み合わせが可能かを探す.
					ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(Work.selectedTeamNo);
					// Team combination slots holding -1 are skipped. Combination character IDs are
					// matched by their first five digits against the full character ID string.
					for (int i=0; i<teamStatus.combinationIDs.Count; i++) {
						if (teamStatus.combinationIDs[i] != -1) {
							CombinationInfo combinationInfo = Data.GetCombinationInfo(teamStatus.combinationIDs[i]);
							for (int j=0; j<combinationInfo.characterIDs.Length; j++) {
								if (combinationInfo.characterIDs[j] > 0) {
									if (combinationInfo.characterIDs[j].ToString().Substring(0,5) == charaIDStr) {	// コンビネーションを探す.
										// 設定されたキャラが有効かをカウント.
										int charaNum = 0;
										// charaNum counts every slot with an ID above zero, the
										// requesting character included.
										for (int k=0; k<combinationInfo.characterIDs.Length; k++) {
											if (combinationInfo.characterIDs[k] > 0) {
												charaNum++;
											}
										}
										// 使用したいキャラがコンビネーション状態にあるかカウント.
										int combinationNum = 1;
										// combinationNum starts at 1 for the requester and counts
										// each other slot matched by a party character that is
										// neither in a combination nor fainted. With three
										// members, two able partners give 3 == 3 and true; one
										// fainted partner gives 2 and false.
										for (int k=0; k<combinationInfo.characterIDs.Length; k++) {
											if (combinationInfo.characterIDs[k] > 0) {
												if (j != k) {
													for (int l=0; l<f_characters.Length; l++) {
														if (combinationInfo.characterIDs[k].ToString().Substring(0,5) == f_characters[l].GetCharacterID().ToString() && !f_characters[l].IsCombination() && !f_characters[l].IsFainted()) {
															combinationNum++;
															break;
														}
													}
												}
											}
										}
										// The first combination containing the character decides
										// the answer, and later combinations are not checked.
										return (combinationNum == charaNum);
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// ボンドパワーをゼロに戻す.
		/// </summary>
		public void ResetBoundPower () {
			f_totalBoundPower.value = 0;
		}

		/// <summary>
		/// キャラクターの座標を取得.
		/// </summary>
		public Vector3 GetCharacterPosition (int uniqueCharaID) {
			for (int i=0; i<f_characters.Length; i++) {
				if (f_characters[i].GetUniqueID() == uniqueCharaID) {
					return f_characters[i].GetPosition();
				}
			}
			// Vector3.zero is returned when no character matches, which cannot be told apart from
			// a character at the origin.
			return Vector3.zero;
		}
		/// <summary>
		/// キャラクターのエフェクト用座標を取得.
		/// </summary>
		public Vector3 GetCharacterEffectPosition (int uniqueCharaID) {
			for (int i=0; i<f_characters.Length; i++) {
				if (f_characters[i].GetUniqueID() == uniqueCharaID) {
					// Reads the position of the point named null_eff2 rather than the character's
					// base position.
					return f_characters[i].GetPosition("null_eff2");
				}
			}
			return Vector3.zero;
		}

		/// <summary>
		/// ドロップアイテム情報を取得する.
		/// </summary>
		public List<DropItem> GetDropItems () {
			return f_dropItems;
		}
		/// <summary>
		/// ドロップアイテム数を取得する.
		/// </summary>
		public int GetNumOfDropItems (Define.RewardType rewardType, Define.TreasureBoxType treasureBoxType=0) {
			int num = 0;
			for (int i=0; i<f_dropItems.Count; i++) {
				// && binds tighter than ||. Asking for Character counts every character drop,
				// whatever its box type. Any other type counts every non-character drop whose box
				// type equals treasureBoxType, which defaults to the zero value.
				if (rewardType == Define.RewardType.Character && f_dropItems[i].treasureReward.type == (int)rewardType  || rewardType != Define.RewardType.Character && f_dropItems[i].treasureReward.type != (int)Define.RewardType.Character) {
					if (rewardType == Define.RewardType.Character || f_dropItems[i].treasureBoxType == treasureBoxType) {
						num++;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// キャラクターの獲得経験値を取得.
		/// </summary>
		public int GetCharacterEarnedExp (int uniqueCharaID) {
			for (int i=0; i<f_resultCharacters.Count; i++) {
				if (f_resultCharacters[i].charaId == uniqueCharaID) {
					ServerSaveData.CharaStatus characterStatus = Work.serverSaveData.GetCharaStatusOfUniqueID(uniqueCharaID);
					// A character in the result list reports addExp minus its saved exp, so addExp
					// holds the total after the battle.
					return (f_resultCharacters[i].addExp - characterStatus.exp);
				}
			}
			// Otherwise the gain is estimated. Suppose characterExp is 100, defeats are 3,
			// BONUS_EXP_ENEMY_DEFEAT is 10 and magnification is 50. Bonus = (int)(100 × 0.3) = 30
			// and step = 1.5, giving (int)(130 × 1.5) = 195. An unknown ID yields 0.
			StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
			for (int j=0; j<f_characters.Length; j++) {
				if (f_characters[j].GetUniqueID() == uniqueCharaID) {
					float multipleStep	= 1 + f_characters[j].GetEarnedExpMagnification() / 100f;
					int bonus			= (int)(stageInfo.characterExp * (f_characters[j].GetNumOfDefeatEnemy() * BONUS_EXP_ENEMY_DEFEAT / 100f));
					return (int)((stageInfo.characterExp + bonus) * multipleStep);
				}
			}
			return 0;
		}

		/// <summary>
		/// プレイヤー獲得経験値を取得.
		/// </summary>
		public int GetPlayerEarnedExp () {
			// Difference between the battle's player exp total and the exp already saved.
			return (f_totalPlayerExp.value - Work.serverSaveData.exp);
		}

		/// <summary>
		/// ステージのミッション達成状況を返す.
		/// </summary>
		public bool IsStageMissionClear (int missionID) {
			return (f_stageClearMissionIDs.FindIndex(
				delegate(CryptInt x)
				{
					return x.value == missionID;
				}
			) != -1);
		}
		/// <summary>
		/// ステージのミッションが攻略済みか返す.
		/// </summary>
		public bool IsStageMissionAlreadyClear (int missionID) {
			return (Array.IndexOf(f_alreadyClearMissionIDs, missionID) != -1);
		}

		/// <summary>
		/// デイリーミッションのIDを取得する.
		/// </summary>
		public int GetDailyMissionID () {
			return f_dailyMissionID.value;
		}

		/// <summary>
		/// デイリーミッションの達成状況を取得する.
		/// </summary>
		public bool IsDailyMissionClear () {
			return f_dailyMissionCleared.value;
		}

		/// <summary>
		/// クリア報酬のコインを取得.
		/// </summary>
		public int GetClearRewardCoin () {
			return f_stageClearCoin.value;
		}

		/// <summary>
		/// 広告を表示して良いか.
		/// </summary>
		public bool CanAdShown () {
			return f_adShown.value;
		}

		/// <summary>
		/// ドロップ情報を追加する.
		/// </summary>
		public void AddDropItem (int targetID, Define.RewardType rewardType, Define.TreasureBoxType treasureBoxType, int rewardID, int num) {
			f_dropItems.Add(new DropItem(targetID, rewardType, treasureBoxType, rewardID, num));
		}

		/// <summary>
		/// 出現する敵に配置。.
		/// </summary>
		public Enemy AddEnemy (StageConstruct.ChipInfo enemyChipInfo, int ID) {
			f_enemies.Add(AddTask(typeof(Enemy)) as Enemy);
			f_enemies[f_enemies.Count - 1].SetChipInfo(enemyChipInfo);
			f_enemies[f_enemies.Count - 1].SetParent(f_stage.GetStageConstruct().GetParentObject());
			f_enemies[f_enemies.Count - 1].Create(ID);
			return f_enemies[f_enemies.Count - 1];
		}
		/// <summary>
		/// キャラクターを非表示にする.
		/// </summary>
		public void HideCharacters () {
			for (int i=0; i<f_characters.Length; i++) {
				f_characters[i].Hide();
			}
		}

		/// <summary>
		/// チュートリアルフェーズ番号の取得.
		/// </summary>
		public int GetTutorialPhaseNo () {
			return f_tutorialPhaseNo;
		}

		/// <summary>
		/// 動作するキャラクターの取得.
		/// </summary>
		public int GetActCharacterUniqueID () {
			// Returns -1 during the enemy phase or when f_actIndex is -1 or beyond the party.
			if (GetPhase() != PHASE_ENEMY && f_actIndex.value != -1 && f_actIndex.value < f_characters.Length) {
				return f_characters[f_actIndex.value].GetUniqueID();
			}
			return -1;
		}
		/// <summary>
		/// キャラクターモーション再生.
		/// </summary>
		public void PlayCharacterMotion (int uniqueCharaID, BaseCharacter.MotionType motionType) {
			for (int i=0; i<f_characters.Length; i++) {
				if (f_characters[i].GetUniqueID() == uniqueCharaID) {
					f_characters[i].PlayMotion(motionType);
					break;
				}
			}
		}
		/// <summary>
		/// キャラへのタッチ有無.
		/// </summary>
		public bool IsCharacterTouched () {
			// Only in the player phase; f_actIndex is used directly as the party index.
			if (GetPhase() == PHASE_PLAYER) {return f_characters[f_actIndex.value].IsTouched();}
			return false;
		}

		/// <summary>
		/// 終了条件を満たしたかを返す.
		/// </summary>
		public bool IsAreaExpired () {
			return f_areaExpired;
		}

		/// <summary>
		/// ドロップ出来るかを返す.
		/// </summary>
		public bool CanDropItem (int targetID, int rewardType, int itemID) {
			// Item rewards must appear in f_validDropItemIDs. Other reward types skip this check.
			if (rewardType == (int)Define.RewardType.Item) {
				bool hit = false;
				for (int i=0; i<f_validDropItemIDs.Length; i++) {
					if (f_validDropItemIDs[i] == itemID) {
						hit = true;
						break;
					}
				}
				if (!hit) {
					// リストになければドロップしない.
					return false;
				}
			}

			// Only the first limit entry for the target is consulted, and the loop then breaks. An
			// item not listed there, or a target with no entry, may always drop.
			for (int i=0; i<f_limitDropItemInfos.Count; i++) {
				if (f_limitDropItemInfos[i].targetId == targetID) {
					for (int j=0; j<f_limitDropItemInfos[i].dropItems.Count; j++) {
						if (f_limitDropItemInfos[i].dropItems[j].itemId == itemID) {
							// A dropCnt of -1 means no limit. Otherwise a drop is allowed while
							// earlier drops of this target with the same reward ID are fewer than
							// dropCnt: with dropCnt 2 and 2 already dropped, false. Reward type is
							// not compared here.
							if (f_limitDropItemInfos[i].dropItems[j].dropCnt != -1) {
								int hitCount = 0;
								for (int k=0; k<f_dropItems.Count; k++) {
									if (f_dropItems[k].targetID == targetID && f_dropItems[k].treasureReward.rewardId == itemID) {
										hitCount++;
									}
								}
								return (f_limitDropItemInfos[i].dropItems[j].dropCnt > hitCount);
							} else {
								return true;
							}
						}
					}
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// 大砲ダメージ倍率を取得.
		/// </summary>
		public int GetGimmickDamageMagnification () {
			return f_gimmickDamageMagnification.value;
		}

		/// <summary>
		/// アシストキャラが攻撃を行うターゲットの番号リストを取得.
		/// </summary>
		public List<int> GetHelperTargetIndexes () {
			return f_helperTargetIndexes;
		}

		/// <summary>
		/// 所持コイン倍率を取得.
		/// </summary>
		public int GetCoinMagnification () {
			return f_coinMagnification.value;
		}

		/// <summary>
		/// クリアタイプを取得.
		/// </summary>
		public Define.GameClearType GetClearType () {
			return (Define.GameClearType)f_clearType.value;
		}

		/// <summary>
		/// ウェーブ数を取得.
		/// </summary>
		public int GetWaveCount () {
			return f_waveCount;
		}

		/// <summary>
		/// トータルスコアを取得.
		/// </summary>
		public int GetNumOfTotalScore (bool force=false) {
			int totalScore = 0;
			// Each ScoreType index from zero up to the count of its names is summed, and only on a
			// win or with force.
			if (f_resultCode == ResultCode.Win || force) {
				int scoreTypeNum = Enum.GetNames(typeof(Define.ScoreType)).Length;
				for (int i=0; i<scoreTypeNum; i++) {
					totalScore += GetNumOfScore((Define.ScoreType)i, force);
				}
			}
			// Each of the three selected item slots holding a ScoreMagnification item multiplies
			// the total and truncates, so two such items compound: 1000 × 1.5 × 1.5 gives 2250.
			for (int i=0; i<3; i++) {
				if (Work.selectedItemIDs[i] != -1) {
					ItemInfo itemInfo = Data.GetItemInfo(Work.selectedItemIDs[i]);
					if (itemInfo != null && itemInfo.ability == Define.ItemAbility.ScoreMagnification) {
						float multipleStep	= (float)totalScore * itemInfo.parameter;
						totalScore			= (int)multipleStep;
					}
				}
			}
			return totalScore;
		}
		/// <summary>
		/// スコアを取得.
		/// </summary>
		public int GetNumOfScore (Define.ScoreType scoreType, bool force=false) {
			// With force a non-winning game is scored too, though DelAllEnemy and NoJoin still
			// demand Win.
			if (f_resultCode != ResultCode.Win && !force) {return 0;}

			ScoreInfo scoreInfo = Data.GetScoreInfo(scoreType);
			if (scoreInfo == null) {return 0;}

			switch (scoreType) {
			case Define.ScoreType.DelEnemyNum:
				return (f_numTargetKill.value + f_numWaveTargetKill) * scoreInfo.point;

			case Define.ScoreType.ChangeWave:
				return f_numWaveCleanUp.value * scoreInfo.point;

			case Define.ScoreType.ChangeAllWave:
				// For wave-clear stages the target is the saved wave status count; otherwise it is
				// stageInfo.numWaves. Full points are given only on an exact match.
				if (GetClearType() == Define.GameClearType.WaveClear) {
					if (f_numWaveCleanUp.value == Work.serverSaveData.GetWaveStatusList(Work.playStageID).Count) {
						return scoreInfo.point;
					}
				} else {
					StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
					if (stageInfo != null && f_numWaveCleanUp.value == stageInfo.numWaves) {
						return scoreInfo.point;
					}
				}
				break;

			case Define.ScoreType.DelBossNum:
				return f_numBossKill.value * scoreInfo.point;

			case Define.ScoreType.DelAllEnemy:
				// Requires both a win and f_finished, even when forced.
				if (f_resultCode == ResultCode.Win && f_finished) {
					return scoreInfo.point;
				}
				break;

			case Define.ScoreType.NoJoin:
				if (f_numContinue.value == 0 && f_resultCode == ResultCode.Win && f_finished) {
					return scoreInfo.point;
				}
				break;

			case Define.ScoreType.RemainTurn:
				return f_numTurnRemainder.value * scoreInfo.point;

			case Define.ScoreType.BundPower:
				// Weights each bound count by its index plus one: counts 4, 2 and 1 give 4 + 4 + 3
				// = 11 before multiplying by the point value.
				int numOfBounds = 0;
				for (int i=0; i<f_numBounds.Length; i++) {
					numOfBounds += f_numBounds[i] * (i + 1);
				}
				return numOfBounds * scoreInfo.point;

			case Define.ScoreType.OneShotDelNum:
				return (f_numOneHitKOEnemy.value + f_numWaveOneHitKOEnemy) * scoreInfo.point;

			case Define.ScoreType.ChainAnktNum:
				return f_numFlyChainEnemy.value * scoreInfo.point;

			case Define.ScoreType.CombNum:
				return f_numCombination.value * scoreInfo.point;

			case Define.ScoreType.NoDamageAllWave:
				return f_numNoDamageClear.value * scoreInfo.point;
			case Define.ScoreType.NoDamageWave:
				if (GetClearType() == Define.GameClearType.WaveClear) {
					if (f_numNoDamageClear.value == Work.serverSaveData.GetWaveStatusList(Work.playStageID).Count) {
						return scoreInfo.point;
					}
				} else {
					StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
					if (stageInfo != null && f_numNoDamageClear.value == stageInfo.numWaves) {
						return scoreInfo.point;
					}
				}
				break;

			case Define.ScoreType.ResurveAllWave:
				return f_numOneShotClear.value * scoreInfo.point;

			case Define.ScoreType.GimmickUse:
				return f_numActivateGimmick.value * scoreInfo.point;

			case Define.ScoreType.DelAllDamage:
				return (f_numTotalDamage.value + f_numWaveDamage) * scoreInfo.point;

			case Define.ScoreType.WaveCancelNum:
				return f_numWaveSurvive.value * scoreInfo.point;
			}
			return 0;
		}

		/// <summary>
		/// 長距離飛んだ回数を加算.
		/// </summary>
		public void AddNumOfFlyChain () {
			// This counter feeds the ChainAnktNum score.
			f_numFlyChainEnemy.value++;
		}

		/// <summary>
		/// コンビネーションSEリセット処理.
		/// </summary>
		public void ResetCombinationSEPlay () {
			// Clears the flag that records whether the combination sound has played.
			f_combinationSEPlayed = false;
		}

		// リザルトコード取得.
		public ResultCode GetResultCode(){ return f_resultCode; }
	}
}
