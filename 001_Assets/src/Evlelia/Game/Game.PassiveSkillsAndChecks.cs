/*
 * Applies passive and event skill effects to the party, the helper, enemies and game-wide
 * multipliers, then covers the battle's end checks, item-based recovery and resource loading for a
 * wave's targets. Most magnification effects only raise a value when the current one is lower, so
 * several sources settle on the largest value instead of adding up; counts and drop rates are
 * added instead. CheckRecovery records an unused HP recovery item in f_currentUseItemID without
 * consuming it, while UseItem advances f_usedItemCounts and f_usedItemIDs, which IsItemUsed then
 * reads. The party in f_characters, f_helperCharacter, f_enemies and the Work selections are
 * shared by all of these methods.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using LitJson;

namespace Evlelia {
	public partial class Game : Task {
		/// <summary>
		/// Applies one passive skill, where passiveSkillParams holds that skill's integer
		/// arguments. In several cases a null targetCharacter means the whole party and a non-null
		/// one means that character alone, but some cases ignore the target or need one. Attack
		/// magnification cases compare against GetOriginAttackPointMagnification and only ever
		/// raise, so a 130 skill after a 150 one changes nothing.
		/// </summary>
		void SetPassiveSkill(GameCharacter targetCharacter, Define.PassiveSkill passiveSkill, CryptArray<CryptInt, int> passiveSkillParams) {
			switch(passiveSkill) {
				case Define.PassiveSkill.AttackPointMagnification_Self:
					break;
				case Define.PassiveSkill.AttackPointMagnification_OneAttribute:
					// Params are [attribute, magnification], applied to every member of that
					// attribute whatever targetCharacter is. Example: members at 120 and 150 with
					// param 130 end at 130 and 150.
					Define.Attribute attribute = (Define.Attribute)passiveSkillParams[0];
					int magnification = passiveSkillParams[1];
					for(int i = 0; i < f_characters.Length; i++) {
						if(f_characters[i].GetAttribute() == attribute) {
							if(f_characters[i].GetOriginAttackPointMagnification() < magnification) {
								f_characters[i].SetAttackPointMagnification(magnification);
							}
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_SameCommitteeEvent: {
						// The order is reversed here: [0] is the magnification and [1] the
						// committee ID, which is compared with character ID / 1000 (ID 12034 gives
						// 12).
						int eventCommitteeID = passiveSkillParams[1];
						int magnification2 = passiveSkillParams[0];
						// Only a non-null target is raised; a null target makes this case do
						// nothing.
						if(targetCharacter != null) {
							for(int i = 0; i < f_characters.Length; i++) {
								if(f_characters[i].GetID() / 1000 == eventCommitteeID) {
									if(targetCharacter.GetOriginAttackPointMagnification() < magnification2) {
										targetCharacter.SetAttackPointMagnification(magnification2);
									}
									// The first matching member is enough, so the raise happens at
									// most once from the party loop.
									break;
								}
							}
							// The helper also satisfies the condition, but only when a helper is
							// selected (ID not 0) and it comes from a friend.
							if(Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend) {
								if(Work.selectedHelperCharacterID / 1000 == eventCommitteeID) {
									if(targetCharacter.GetOriginAttackPointMagnification() < magnification2) {
										targetCharacter.SetAttackPointMagnification(magnification2);
									}
								}
							}
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_SameTypeMapEvent: {
						// Params are [stage type, magnification]; nothing happens when the current
						// stage has no info or its type differs.
						StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
						if(stageInfo != null) {
							if((int)stageInfo.type == passiveSkillParams[0]) {
								int magnification3 = passiveSkillParams[1];
								if(targetCharacter == null) {
									for(int i = 0; i < f_characters.Length; i++) {
										if(f_characters[i].GetOriginAttackPointMagnification() < magnification3) {
											f_characters[i].SetAttackPointMagnification(magnification3);
										}
									}
								} else {
									if(targetCharacter.GetOriginAttackPointMagnification() < magnification3) {
										targetCharacter.SetAttackPointMagnification(magnification3);
									}
								}
							}
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_WaveMatchHitProbability:
					// Only the party-wide call registers the target type and value on each member;
					// with a target set, this case does nothing.
					if(targetCharacter == null) {
						for(int i = 0; i < f_characters.Length; i++) {
							f_characters[i].AddPassiveSkillTargetType((Define.TargetType)passiveSkillParams[0], passiveSkillParams[1]);
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_SameClassEvent: {
						Define.Group eventGroup = (Define.Group)passiveSkillParams[0];
						int magnification4 = passiveSkillParams[1];
						// Party-wide: if any member belongs to the group, every member is raised,
						// not just those in the group.
						if(targetCharacter == null) {
							bool enableSkill = false;
							for(int i = 0; i < f_characters.Length; i++) {
								if(f_characters[i].GetInfo().group == eventGroup) {
									enableSkill = true;
									break;
								}
							}
							if(enableSkill) {
								for(int i = 0; i < f_characters.Length; i++) {
									if(f_characters[i].GetOriginAttackPointMagnification() < magnification4) {
										f_characters[i].SetAttackPointMagnification(magnification4);
									}
								}
							}
						} else {
							if(targetCharacter != null) {
								if(targetCharacter.GetOriginAttackPointMagnification() < magnification4) {
									// A single target is raised only if some other member is in
									// the group, or the friend helper is; the target's own group
									// does not count.
									for(int i = 0; i < f_characters.Length; i++) {
										if(f_characters[i].GetInfo().group == eventGroup && f_characters[i] != targetCharacter) {
											targetCharacter.SetAttackPointMagnification(magnification4);
											break;
										}
									}
									if(Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend && Data.GetCharacterInfo(Work.selectedHelperCharacterID).group == eventGroup) {
										targetCharacter.SetAttackPointMagnification(magnification4);
									}
								}
							}
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_Anything:
					// Applies to every member regardless of targetCharacter.
					int magnification5 = passiveSkillParams[0];
					for(int i = 0; i < f_characters.Length; i++) {
						if(f_characters[i].GetOriginAttackPointMagnification() < magnification5) {
							f_characters[i].SetAttackPointMagnification(magnification5);
						}
					}
					break;
				case Define.PassiveSkill.DamageInvalidCount:
					if(targetCharacter != null) {
						// Additive rather than max: two such skills of 1 each leave the target at
						// 2 more than before.
						targetCharacter.SetDamageInvalidCount(targetCharacter.GetDamageInvalidCount() + passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.EarnedExpMagnification:
					if(targetCharacter == null) {
						for(int i = 0; i < f_characters.Length; i++) {
							// Compares against the current earned-exp magnification, keeping the
							// highest across calls.
							if(f_characters[i].GetEarnedExpMagnification() < passiveSkillParams[0]) {
								f_characters[i].SetEarnedExpMagnification(passiveSkillParams[0]);
							}
						}
					} else {
						if(targetCharacter.GetEarnedExpMagnification() < passiveSkillParams[0]) {
							targetCharacter.SetEarnedExpMagnification(passiveSkillParams[0]);
						}
					}
					break;
				case Define.PassiveSkill.CoinMagnification:
					// Game-wide coin multiplier; keeps the largest value offered.
					if(f_coinMagnification.value < passiveSkillParams[0]) {
						f_coinMagnification.value = passiveSkillParams[0];
					}
					break;
				case Define.PassiveSkill.AttributeRevisePoint:
					if(targetCharacter == null) {
						for(int i = 0; i < f_characters.Length; i++) {
							if(f_characters[i].GetAttributeRevisePoint() < passiveSkillParams[0]) {
								f_characters[i].SetAttributeRevisePoint(passiveSkillParams[0]);
							}
						}
					} else {
						// A single target is overwritten without comparison, unlike the party-wide
						// branch, which keeps the max.
						targetCharacter.SetAttributeRevisePoint(passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.HoldOutCount:
					if(targetCharacter != null) {
						targetCharacter.SetHoldOutCount(passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.CriticalProbability_Attack_Boss:
					if(targetCharacter == null) {
						for(int i = 0; i < f_characters.Length; i++) {
							// Party-wide, members whose own passive skill is this same skill are
							// skipped and keep their current critical values.
							if(f_characters[i].GetPassiveSkill() != Define.PassiveSkill.CriticalProbability_Attack_Boss) {
								f_characters[i].SetCriticalProbability(passiveSkillParams[0], passiveSkillParams[1]);
							}
						}
					} else {
						targetCharacter.SetCriticalProbability(passiveSkillParams[0], passiveSkillParams[1]);
					}
					break;
				case Define.PassiveSkill.ChaseProbability_Boss:
					if(targetCharacter != null) {
						targetCharacter.SetChaseProbability(passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.ChaseProbability_BossAI: {
						if(targetCharacter != null) {
							// Sets 100 regardless of the params.
							targetCharacter.SetChaseProbability(100);
						}
					}
					break;
				case Define.PassiveSkill.GimmickDamageMagnification:
					if(f_gimmickDamageMagnification.value < passiveSkillParams[0]) {
						f_gimmickDamageMagnification.value = passiveSkillParams[0];
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_LoadCommittee:
					// Params are [committee, magnification]; applied to every member in that
					// committee.
					Define.Committee loadCommittee = (Define.Committee)passiveSkillParams[0];
					for(int i = 0; i < f_characters.Length; i++) {
						if(f_characters[i].GetOriginAttackPointMagnification() < passiveSkillParams[1] && f_characters[i].GetInfo().committee == loadCommittee) {
							f_characters[i].SetAttackPointMagnification(passiveSkillParams[1]);
						}
					}
					break;
				case Define.PassiveSkill.DamageInvalidProbability:
					if(targetCharacter != null) {
						targetCharacter.SetDamageInvalidProbability(passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.CounterProbability:
					if(targetCharacter != null) {
						targetCharacter.SetCounterProbability(passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_EnemyKindNumber:
					// Enemy magnification is stored as the negative of the param, so 20 gives -20,
					// and it only moves down. Both the value held by Enemy and each enemy already
					// in f_enemies are lowered.
					if(Enemy.GetAttackPointMagnificationAll() > -passiveSkillParams[0]) {
						Enemy.SetAttackPointMagnificationAll(-passiveSkillParams[0]);
						if(f_enemies != null) {
							for(int i = 0; i < f_enemies.Count; i++) {
								if(f_enemies[i].GetAttackPointMagnification() > -passiveSkillParams[0]) {
									f_enemies[i].SetAttackPointMagnification(-passiveSkillParams[0]);
								}
							}
						}
					}
					break;
				// These cases take no action in this method.
				case Define.PassiveSkill.EnemyCountDown:
					break;
				case Define.PassiveSkill.DrainHitPointProbability_UseEnemy:
					if(targetCharacter != null) {
						targetCharacter.SetDrainHitPointProbability(passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.ConfuseProbability_UseEnemy:
					if(targetCharacter != null) {
						targetCharacter.SetConfuseProbability(passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.DamageCutProbability_GimmickEffect:
					if(targetCharacter != null) {
						targetCharacter.SetDamageCutProbability(passiveSkillParams[0], passiveSkillParams[1]);
					}
					break;
				case Define.PassiveSkill.ClearCountDown:
					break;
				case Define.PassiveSkill.AttackPointMagnification_WeaponType:
					Define.WeaponType skillWeaponType2 = (Define.WeaponType)passiveSkillParams[0];
					int magnification6 = passiveSkillParams[1];
					for(int i = 0; i < f_characters.Length; i++) {
						if(f_characters[i].GetWeaponType() == skillWeaponType2 && f_characters[i].GetOriginAttackPointMagnification() < magnification6) {
							f_characters[i].SetAttackPointMagnification(magnification6);
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_OneSelectTypeEvent: {
						// Params are [magnification, ID, ID, ...], each ID compared with character
						// ID / 1000; values of 0 or less are ignored. eventIndexes gets the first
						// party index matching each counted ID, and the skill applies only when
						// every counted ID is matched.
						List<int> eventIndexes = new List<int>();
						int eventSkillValidParamCount = 0;
						for(int i = 1; i < passiveSkillParams.Length; i++) {
							if(passiveSkillParams[i] > 0) {
								eventSkillValidParamCount++;
								for(int j = 0; j < f_characters.Length; j++) {
									if(f_characters[j].GetID() / 1000 == passiveSkillParams[i]) {
										eventIndexes.Add(j);
										break;
									}
								}
							}
						}
						// Some IDs are unmatched: a friend helper whose group differs from the
						// target's may fill exactly one of them, recorded as -1.
						if(eventSkillValidParamCount > eventIndexes.Count) {
							if(targetCharacter != null) {
								if(Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend && targetCharacter.GetID() / 1000 != Work.selectedHelperCharacterID / 1000) {
									for(int i = 1; i < passiveSkillParams.Length; i++) {
										if(passiveSkillParams[i] > 0) {
											bool exceptional = false;
											for(int j = 0; j < eventIndexes.Count; j++) {
												// An ID already covered by a party member is marked
												// exceptional, so the helper cannot claim it.
												if(f_characters[eventIndexes[j]].GetID() / 1000 == passiveSkillParams[i]) {
													exceptional = true;
													break;
												}
											}
											if(!exceptional && Work.selectedHelperCharacterID / 1000 == passiveSkillParams[i]) {
												eventIndexes.Add(-1);
												// The break limits the helper to filling one ID.
												// Example: params [150, 12, 34] with only a 12xxx
												// member and a friend helper 34xxx gives 2 matches
												// out of 2, so the skill applies.
												break;
											}
										}
									}
								}
							}
						}
						// When every ID is matched, the target is raised along with each matched
						// member; -1 entries are skipped because they stand for the helper.
						if(eventSkillValidParamCount == eventIndexes.Count) {
							float magnification2 = passiveSkillParams[0];
							if(targetCharacter != null && targetCharacter.GetOriginAttackPointMagnification() < magnification2) {
								targetCharacter.SetAttackPointMagnification(magnification2);
							}
							for(int i = 0; i < eventIndexes.Count; i++) {
								if(eventIndexes[i] != -1 && f_characters[eventIndexes[i]].GetOriginAttackPointMagnification() < magnification2) {
									f_characters[eventIndexes[i]].SetAttackPointMagnification(magnification2);
								}
							}
							// With no target, the party member sharing the helper's ID / 1000 is
							// also raised, stopping at the first match.
							if(targetCharacter == null) {
								for(int i = 0; i < f_characters.Length; i++) {
									if(f_characters[i].GetID() / 1000 == Work.selectedHelperCharacterID / 1000) {
										if(f_characters[i].GetOriginAttackPointMagnification() < magnification2) {
											f_characters[i].SetAttackPointMagnification(magnification2);
										}
										break;
									}
								}
							}
						}
					}
					break;
				case Define.PassiveSkill.ChaseProbability_Boss2:
					if(targetCharacter != null) {
						targetCharacter.SetChaseProbability(passiveSkillParams[0]);
					}
					break;
				case Define.PassiveSkill.ExpMagnification_LoadItems:
					if(targetCharacter != null) {
						// The value grows with the empty party slots: four members and a param of
						// 25 give (6 - 4) * 25 = 50, written as attack magnification on the
						// target.
						int magnification2 = (6 - f_characters.Length) * passiveSkillParams[0];
						if(targetCharacter.GetOriginAttackPointMagnification() < magnification2) {
							targetCharacter.SetAttackPointMagnification(magnification2);
						}
					}
					break;
				case Define.PassiveSkill.ClearEnemy:
					break;
			}
		}
		/// <summary>
		/// Like SetPassiveSkill, but every effect lands on f_helperCharacter. The helper flag gates
		/// several cases, many skills do nothing here, and characterID is read only by
		/// OneSelectTypeEvent.
		/// </summary>
		void SetHelperPassiveSkill(bool helper, Define.PassiveSkill passiveSkill, CryptArray<CryptInt, int> passiveSkillParams, int characterID) {//Helper option
			switch(passiveSkill) {
				case Define.PassiveSkill.AttackPointMagnification_Self:
					break;
				case Define.PassiveSkill.AttackPointMagnification_OneAttribute:
					Define.Attribute attribute = (Define.Attribute)passiveSkillParams[0];
					// Applies whether or not helper is set.
					if(f_helperCharacter.GetAttribute() == attribute) {
						int magnification = passiveSkillParams[1];
						if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification) {
							f_helperCharacter.SetAttackPointMagnification(magnification);
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_SameCommitteeEvent:
					// Only with helper set; the helper is raised if any party member's ID / 1000
					// equals the committee in params[1].
					if(helper) {
						int eventCommitteeID = passiveSkillParams[1];
						int magnification2 = passiveSkillParams[0];
						for(int i = 0; i < f_characters.Length; i++) {
							if(f_characters[i].GetID() / 1000 == eventCommitteeID) {
								if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification2) {
									f_helperCharacter.SetAttackPointMagnification(magnification2);
								}
								break;
							}
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_SameTypeMapEvent:
					// Only with helper set; params are [stage type, magnification], as in
					// SetPassiveSkill.
					if(helper) {
						StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
						if(stageInfo != null) {
							if((int)stageInfo.type == passiveSkillParams[0]) {
								int magnification = passiveSkillParams[1];
								if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification) {
									f_helperCharacter.SetAttackPointMagnification(magnification);
								}
							}
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_WaveMatchHitProbability:
					break;
				case Define.PassiveSkill.AttackPointMagnification_SameClassEvent:
					if(helper) {
						int magnification = passiveSkillParams[1];
						// Checked before the group scan, so a helper already at or above the value
						// skips the scan.
						if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification) {
							Define.Group eventGroup = (Define.Group)passiveSkillParams[0];
							for(int i = 0; i < f_characters.Length; i++) {
								if(f_characters[i].GetInfo().group == eventGroup) {
									f_helperCharacter.SetAttackPointMagnification(magnification);
									break;
								}
							}
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_Anything:
					// Applies regardless of the helper flag.
					int magnification3 = passiveSkillParams[0];
					if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification3) {
						f_helperCharacter.SetAttackPointMagnification(magnification3);
					}
					break;
				// These skills have no effect on the helper.
				case Define.PassiveSkill.DamageInvalidCount:
					break;
				case Define.PassiveSkill.EarnedExpMagnification:
					break;
				case Define.PassiveSkill.CoinMagnification:
					break;
				case Define.PassiveSkill.AttributeRevisePoint:
					break;
				case Define.PassiveSkill.HoldOutCount:
					break;
				case Define.PassiveSkill.CriticalProbability_Attack_Boss:
					break;
				case Define.PassiveSkill.ChaseProbability_Boss:
					break;
				case Define.PassiveSkill.ChaseProbability_BossAI:
					break;
				case Define.PassiveSkill.GimmickDamageMagnification:
					break;
				case Define.PassiveSkill.AttackPointMagnification_LoadCommittee:
					Define.Committee loadCommittee = (Define.Committee)passiveSkillParams[0];
					// Applies regardless of the helper flag when the helper's committee matches
					// params[0].
					if(f_helperCharacter.GetOriginAttackPointMagnification() < passiveSkillParams[1] && f_helperCharacter.GetInfo().committee == loadCommittee) {
						f_helperCharacter.SetAttackPointMagnification(passiveSkillParams[1]);
					}
					break;
				case Define.PassiveSkill.DamageInvalidProbability:
					break;
				case Define.PassiveSkill.CounterProbability:
					break;
				case Define.PassiveSkill.AttackPointMagnification_EnemyKindNumber:
					break;
				case Define.PassiveSkill.EnemyCountDown:
					break;
				case Define.PassiveSkill.DrainHitPointProbability_UseEnemy:
					break;
				case Define.PassiveSkill.ConfuseProbability_UseEnemy:
					break;
				case Define.PassiveSkill.DamageCutProbability_GimmickEffect:
					break;
				case Define.PassiveSkill.ClearCountDown:
					break;
				case Define.PassiveSkill.AttackPointMagnification_WeaponType:
					Define.WeaponType skillWeaponType2 = (Define.WeaponType)passiveSkillParams[0];
					// Applies regardless of the helper flag when the helper's weapon type matches
					// params[0].
					if(f_helperCharacter.GetWeaponType() == skillWeaponType2) {
						int magnification = passiveSkillParams[1];
						if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification) {
							f_helperCharacter.SetAttackPointMagnification(magnification);
						}
					}
					break;
				case Define.PassiveSkill.AttackPointMagnification_OneSelectTypeEvent: {
						List<int> eventIndexes = new List<int>();
						int eventSkillValidParamCount = 0;
						for(int i = 1; i < passiveSkillParams.Length; i++) {
							if(passiveSkillParams[i] > 0) {
								eventSkillValidParamCount++;
								for(int j = 0; j < f_characters.Length; j++) {
									if(f_characters[j].GetID() / 1000 == passiveSkillParams[i]) {
										eventIndexes.Add(j);
										break;
									}
								}
							}
						}
						// Unlike SetPassiveSkill, there is no friend or target check here: the
						// selected helper may fill one unmatched ID.
						if(eventSkillValidParamCount > eventIndexes.Count) {
							for(int i = 1; i < passiveSkillParams.Length; i++) {
								if(passiveSkillParams[i] > 0) {
									bool exceptional = false;
									for(int j = 0; j < eventIndexes.Count; j++) {
										if(f_characters[eventIndexes[j]].GetID() / 1000 == passiveSkillParams[i]) {
											exceptional = true;
											break;
										}
									}
									if(!exceptional && Work.selectedHelperCharacterID / 1000 == passiveSkillParams[i]) {
										eventIndexes.Add(-1);
										break;
									}
								}
							}
						}
						if(eventSkillValidParamCount == eventIndexes.Count) {
							float magnification2 = passiveSkillParams[0];
							// With helper set, the helper is raised directly once all IDs are
							// matched.
							if(helper) {
								if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification2) {
									f_helperCharacter.SetAttackPointMagnification(magnification2);
								}
							} else {
								bool enableSkill = false;
								// Otherwise the helper is raised if its ID / 1000 is one of the
								// listed IDs, or, failing that, if characterID shares the helper's
								// ID / 1000.
								for(int i = 1; i < passiveSkillParams.Length; i++) {
									if(passiveSkillParams[i] > 0 && Work.selectedHelperCharacterID / 1000 == passiveSkillParams[i]) {
										enableSkill = true;
										if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification2) {
											f_helperCharacter.SetAttackPointMagnification(magnification2);
										}
										break;
									}
								}
								if(!enableSkill && characterID / 1000 == Work.selectedHelperCharacterID / 1000) {
									if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification2) {
										f_helperCharacter.SetAttackPointMagnification(magnification2);
									}
								}
							}
						}
					}
					break;
				case Define.PassiveSkill.ChaseProbability_Boss2:
					break;
				case Define.PassiveSkill.ExpMagnification_LoadItems:
					if(helper) {
						// Same formula as in SetPassiveSkill: (6 - party size) * params[0].
						int magnification = (6 - f_characters.Length) * passiveSkillParams[0];
						if(f_helperCharacter.GetOriginAttackPointMagnification() < magnification) {
							f_helperCharacter.SetAttackPointMagnification(magnification);
						}
					}
					break;
				case Define.PassiveSkill.ClearEnemy:
					break;
			}
		}
		/// <summary>
		/// eventPassiveSkillParams has three slots per skill, and skill i reads only slot i * 3, so
		/// the third skill reads index 6. Drop-rate style values are added to the totals held by
		/// Enemy and only when helper is false.
		/// </summary>
		void SetEventPassiveSkill(GameCharacter targetCharacter, int eventID, CryptArray<CryptInt, int> eventPassiveSkills, CryptArray<CryptInt, int> eventPassiveSkillParams, bool helper = false){
			for(int i = 0; i < eventPassiveSkills.Length; i++) {
				switch((Define.EventPassiveSkill)eventPassiveSkills[i]) {
					case Define.EventPassiveSkill.AttackPointMagnification_StatusEvent:
						// If helper is true but f_helperCharacter is null, the code falls through
						// to targetCharacter when that is set. Either way the event magnification
						// only rises.
						if(helper && f_helperCharacter != null) {
							if(f_helperCharacter.GetEventAttackPointMagnification() < eventPassiveSkillParams[i * 3]) {
								f_helperCharacter.SetEventAttackPointMagnification(eventPassiveSkillParams[i * 3]);
							}
						} else if(targetCharacter != null) {
							if(targetCharacter.GetEventAttackPointMagnification() < eventPassiveSkillParams[i * 3]) {
								targetCharacter.SetEventAttackPointMagnification(eventPassiveSkillParams[i * 3]);
							}
						}
						break;
					case Define.EventPassiveSkill.DropRate: {
							if(!helper) {
								// Additive, so each call with the same event adds its value again.
								Enemy.SetTicketDropRate(Enemy.GetTicketDropRate() + eventPassiveSkillParams[i * 3]);
							}
						}
						break;
					case Define.EventPassiveSkill.AttackPointMagnification_JointBattleEvent: {
							if(!helper) {
								// Adds params[i * 3] to the character drop rate held by Enemy.
								Enemy.SetCharacterDropRate(Enemy.GetCharacterDropRate() + eventPassiveSkillParams[i * 3]);
							}
						}
						break;
					case Define.EventPassiveSkill.AttackPointMagnification_AddTicket: {
							if(!helper) {
								// Adds params[i * 3] to the ticket increase count held by Enemy.
								Enemy.SetIncreaseTicketNumber(Enemy.GetIncreaseTicketNumber() + eventPassiveSkillParams[i * 3]);
							}
						}
						break;
				}
			}
		}
		/// <summary>
		/// Returns true once the battle is over, setting f_resultCode to Win or Lose; false means
		/// play continues. faintCharacterCount counts members that are fainted or shot, while
		/// faintEnemyCount counts only fainted enemies.
		/// </summary>
		bool CheckFinish() {
			int faintCharacterCount = 0;
			int faintEnemyCount = 0;
			for(int i = 0; i < f_characters.Length; i++) {
				if(f_characters[i].IsFainted() || f_characters[i].IsShot()) {
					faintCharacterCount++;
				}
			}
			for(int i = 0; i < f_enemies.Count; i++) {
				if(f_enemies[i].IsFainted()) {
					faintEnemyCount++;
				}
			}
			// In DefeatEnemy battles a loss needs every member fainted, so shot members do not
			// count toward it.
			if(GetClearType() == Define.GameClearType.DefeatEnemy) {
				int faintedCount = 0;
				for(int i = 0; i < f_characters.Length; i++) {
					if(f_characters[i].IsFainted()) {
						faintedCount++;
					}
				}
				if(f_characters.Length == faintedCount) {
					f_resultCode = ResultCode.Lose;
					return true;
				} else {
					// An empty f_enemies list also matches here, since 0 equals 0, and counts as a
					// win.
					if(faintEnemyCount == f_enemies.Count) {
						f_resultCode = ResultCode.Win;
						return true;
					} else {
						// Play goes on while any standing member can attack, or while an enemy
						// that has not acted, is not fainted and can attack is not held back by a
						// countdown above zero.
						for(int i = 0; i < f_characters.Length; i++) {
							if(!f_characters[i].IsFainted()) {
								if(f_characters[i].CanAttack()) {
									return false;
								}
							}
						}
						for(int i = 0; i < f_enemies.Count; i++) {
							if(!f_enemies[i].IsActed() && !f_enemies[i].IsFainted()) {
								if(f_enemies[i].CanAttack()) {
									if((f_enemyCountDown && f_enemies[i].GetNumOfCountDown() <= 0) || !f_enemyCountDown) {
										return false;
									}
								}
							}
						}
						// With no one able to act, reaching the turn limit or having every member
						// fainted or shot is scored as a win.
						if(GetNumOfTurn() >= f_numTurnLimit.value) {
							f_resultCode = ResultCode.Win;
							return true;
						} else if(f_characters.Length == faintCharacterCount) {
							f_resultCode = ResultCode.Win;
							return true;
						} else {
							return false;
						}
					}
				}
			} else {
				// In other battle types, when every member is fainted or shot, any standing enemy
				// means a loss. Otherwise it is a win if some member was shot rather than fainted,
				// and a loss if all fainted. Example: two fainted, one shot, no enemies left gives
				// Win.
				if(faintCharacterCount == f_characters.Length) {
					for(int i = 0; i < f_enemies.Count; i++) {
						if(!f_enemies[i].IsFainted()) {
							f_resultCode = ResultCode.Lose;
							return true;
						}
					}
					for(int i = 0; i < f_characters.Length; i++) {
						if(!f_characters[i].IsFainted()) {
							f_resultCode = ResultCode.Win;
							return true;
						}
					}
					f_resultCode = ResultCode.Lose;
					return true;
				} else {
					// While some member is still up, the battle ends only when every enemy has
					// fainted.
					if(faintEnemyCount == f_enemies.Count) {
						f_resultCode = ResultCode.Win;
						return true;
					} else {
						return false;
					}
				}
			}
		}
		/// <summary>
		/// A character that is not fainted always gets false. A fainted one recovers once its
		/// recovery turn is reached; otherwise the three selected item slots are scanned for the
		/// first unused HP recovery item. That item is stored in f_currentUseItemID but not
		/// consumed; UseItem does that separately.
		/// </summary>
		bool CheckRecovery(int charaIndex) {
			if(f_characters[charaIndex].IsFainted()) {
				if(f_characters[charaIndex].GetRecoveryTurn() <= f_totalTurnCount.value) {
					return true;
				} else {
					for(int i = 0; i < 3; i++) {
						//Item recovery system
						if(Work.selectedItemIDs[i] != -1 && !IsItemUsed(Work.selectedItemIDs[i])) {
							ItemInfo itemInfo = Data.GetItemInfo(Work.selectedItemIDs[i]);
							if(itemInfo != null) {
								if(itemInfo.ability == Define.ItemAbility.HitPointRecovery) {
									f_currentUseItemID.value = Work.selectedItemIDs[i];
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Acts on the first slot holding itemID that is not yet marked used, and changes one slot
		/// per call. HP recovery items count each use and are marked used once the count reaches
		/// the item's parameter: with parameter 3 the first two calls only count and the third
		/// marks the slot. Other items are marked used at once.
		/// </summary>
		void UseItem(int itemID) {
			for(int i = 0; i < 3; i++) {
				if(f_usedItemIDs[i] == -1 && Work.selectedItemIDs[i] == itemID) {
					ItemInfo itemInfo = Data.GetItemInfo(itemID);
					if(itemInfo.ability == Define.ItemAbility.HitPointRecovery) {
						f_usedItemCounts[i] = f_usedItemCounts[i] + 1;
						if(f_usedItemCounts[i] >= (int)itemInfo.parameter) {
							f_usedItemIDs[i] = itemID;
						}
					} else {
						f_usedItemIDs[i] = itemID;
					}
					break;
				}
			}
		}

		/// <summary>
		/// True if any slot has recorded itemID as used; -1 always gives false because it marks
		/// slots not yet used.
		/// </summary>
		bool IsItemUsed(int itemID) {
			if(itemID != -1) {
				for(int i = 0; i < 3; i++) {
					if(f_usedItemIDs[i] == itemID) {
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Queues resources for every target in wave waveCount. resourceNames is shared across
		/// calls and lists paths already queued, so each path is only loaded once. The drop effects
		/// at the end are not added to it and load on each call.
		/// </summary>
		void LoadTargetsResource(int waveCount, ref List<string> resourceNames) {
			bool existTreasureBox = false;
			bool existTicket = false;
			bool existCoin = false;
			for(int i = 0; i < f_targetParams[waveCount].IDs.Length; i++) {
				TargetInfo targetInfo = Data.GetTargetInfo(f_targetParams[waveCount].IDs[i]);
				if(string.IsNullOrEmpty(targetInfo.prefabName)) {
					// A target without prefabName uses its body type: bodyType 0 gives the
					// two-digit name chara01.
					if(!resourceNames.Contains("SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int)targetInfo.bodyType + 1))) {
						resourceNames.Add("SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int)targetInfo.bodyType + 1));
						resourceLoader.LoadRsPrefab("SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int)targetInfo.bodyType + 1));
					}
				} else {
					if(!resourceNames.Contains("SpritePrefabs/game_chara/" + targetInfo.prefabName)) {
						resourceNames.Add("SpritePrefabs/game_chara/" + targetInfo.prefabName);
						resourceLoader.LoadRsPrefab("SpritePrefabs/game_chara/" + targetInfo.prefabName);
					}
				}
				if(!string.IsNullOrEmpty(targetInfo.gameFilePath)) {
					if(!resourceNames.Contains("SpriteCollections/" + targetInfo.gameFilePath)) {
						resourceNames.Add("SpriteCollections/" + targetInfo.gameFilePath);
						resourceLoader.LoadRsSpriteCollection("SpriteCollections/" + targetInfo.gameFilePath);
					}
				}
				// -1 means the target has no weapon, so no weapon effects are loaded.
				if((int)targetInfo.weaponType != -1) {
					WeaponInfo weaponInfo = Data.GetWeaponInfo(targetInfo.weaponType);
					if(weaponInfo != null) {
						if(!string.IsNullOrEmpty(weaponInfo.gameFilePath)) {
							if(!resourceNames.Contains("AnimPrefabs/" + weaponInfo.gameFilePath)) {
								resourceNames.Add("AnimPrefabs/" + weaponInfo.gameFilePath);
								resourceLoader.LoadRsPrefab("AnimPrefabs/" + weaponInfo.gameFilePath);
							}
						}
						if(!string.IsNullOrEmpty(weaponInfo.attackEffectFilePath)) {
							if(!resourceNames.Contains("AnimPrefabs/" + weaponInfo.attackEffectFilePath)) {
								resourceNames.Add("AnimPrefabs/" + weaponInfo.attackEffectFilePath);
								resourceLoader.LoadRsPrefab("AnimPrefabs/" + weaponInfo.attackEffectFilePath);
							}
						}
						if(!string.IsNullOrEmpty(weaponInfo.damageEffectFilePath)) {
							//It is a special decision of whether there is "upper" and "under"
							string path = weaponInfo.damageEffectFilePath;


							// Paths naming an upper or under variant load both of them. The split
							// relies on the five-letter word following the last underscore:
							// "game/eff_hit_upper" gives head "game/eff_hit_" and an empty end.
							// Only the upper path is recorded in resourceNames.
							if(path.IndexOf("under") >= 0 || path.IndexOf("upper") >= 0) {
								int index = path.LastIndexOf("_");
								//Cut the head
								string headSubstring = path.Substring(0, index + 1);
								//Cut the end
								string endSubstring = path.Substring(index + 5 + 1);
								if(!resourceNames.Contains("AnimPrefabs/" + headSubstring + "upper" + endSubstring)) {
									resourceNames.Add("AnimPrefabs/" + headSubstring + "upper" + endSubstring);
									resourceLoader.LoadRsPrefab("AnimPrefabs/" + headSubstring + "upper" + endSubstring);
									resourceLoader.LoadRsPrefab("AnimPrefabs/" + headSubstring + "under" + endSubstring);
								}
							} else {
								if(!resourceNames.Contains("AnimPrefabs/" + path)) {
									resourceNames.Add("AnimPrefabs/" + path);
									resourceLoader.LoadRsPrefab("AnimPrefabs/" + path);
								}
							}
						}
					}
				}
				// Judging whether you load the drop effect
				if(!existTreasureBox || !existTicket || !existCoin) {
					// The scan of a target's drops is skipped once all three kinds are found. Drop
					// ID 0 means an empty entry; tickets count as Ticket, Simple treasure boxes as
					// a treasure box, and any other box type as a coin.
					int itemNumber = targetInfo.dropItemIDs.Length;
					for(int j = 0; j < itemNumber; j++) {
						if(targetInfo.dropItemIDs[j] != 0) {
							if(targetInfo.dropItemTypes[j] == (int)Define.DropItemType.Ticket) {
								existTicket = true;
							} else {
								if(targetInfo.treasureBoxTypes[j] == (int)Define.TreasureBoxType.Simple) {
									existTreasureBox = true;
								} else {
									existCoin = true;
								}
							}
							if(existTicket && existTreasureBox && existCoin) {
								break;
							}
						}
					}
				}
			}
			// Each drop effect is loaded at most once per call, if any target in the wave can drop
			// that kind.
			if(existTreasureBox) {
				resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_drop1");
			}
			if(existTicket) {
				resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_drop2");
			}
			if(existCoin) {
				resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_drop3");
			}
		}
	}
}
