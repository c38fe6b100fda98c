/*
 * Holds the player's server-side save state as one Unity component. Scalar stats sit in Crypt
 * wrapper fields behind plain int, long, string and bool properties, next to lists of nested
 * status records for areas, stages, characters, teams, items, tutorials, missions and gacha.
 * CreateInstance builds or returns the one shared instance. SyncPlayerData and
 * SyncStageMissionData copy API responses in, mostly by clearing a list and re-adding fresh
 * records. Some setters derive other values, so assignment order matters: player exp sets level
 * and maxStamina, and a character's levelcap must be set before its exp. Lookups scan their list
 * and return the first match, or null or 0 when nothing matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evlelia
{
public class ServerSaveData : MonoBehaviour
{
	/// <summary>
	/// Each scalar is kept in a Crypt wrapper and read or written only through the matching
	/// property below, so the clamps and derived updates in those setters apply.
	/// </summary>
	CryptInt f_numOfTotalLogin = new CryptInt(0);
	CryptInt f_numOfContinueLogin = new CryptInt(0);
	CryptString f_playerName = new CryptString();
	CryptInt f_exp = new CryptInt(0);
	CryptInt f_level = new CryptInt(0);
	CryptInt f_stamina = new CryptInt(0);
	CryptInt f_maxStamina = new CryptInt(0);
	CryptInt f_coin = new CryptInt(0);
	CryptInt f_gold = new CryptInt(0);
	CryptInt f_currentTeamNo = new CryptInt(0);
	CryptInt f_myHelperCharaID = new CryptInt(0);
	CryptLong f_lastLifeRefillDt = new CryptLong();
	CryptLong f_lastLoginbonusDt = new CryptLong();
	CryptBool f_registedBirthday = new CryptBool();
	CryptInt f_birthYear = new CryptInt();
	CryptInt f_birthMonth = new CryptInt();
	CryptInt f_chargedPrice = new CryptInt();
	CryptBool f_haveAnsweredQuestion = new CryptBool();
	CryptInt f_numFreeGold = new CryptInt();
	CryptInt f_numChargeGold = new CryptInt();
	CryptInt f_numOfClearMissions = new CryptInt();
	/// <summary>
	/// Every list is handed out by reference from its Get...List method, so callers that change a
	/// returned list change the stored state directly.
	/// </summary>
	List<AreaStatus> f_areaStatusList = new List<AreaStatus>();
	List<TeamStatus> f_teamStatusList = new List<TeamStatus>();
	List<CharaStatus> f_charaStatusList = new List<CharaStatus>();
	List<ItemStatus> f_itemStatusList = new List<ItemStatus>();
	List<CryptInt> f_tutorialIDList = new List<CryptInt>();
	List<ClosedStageStatus> f_closedStageStatusList = new List<ClosedStageStatus>();
	List<StageMissionStatus> f_stageMissionStatusList = new List<StageMissionStatus>();
	List<RestoredGachaStatus> f_restoredGachaStatusList = new List<RestoredGachaStatus>();
	List<GachaProductStatus> f_gachaProductStatusList = new List<GachaProductStatus>();

	/// <summary>
	/// Backing reference for the lazily built instance; it stays null until CreateInstance runs and
	/// again after DeleteInstance.
	/// </summary>
	static ServerSaveData f_instance = null;
	/// <summary>
	/// Creates a new GameObject with this component only on the first call, or on the first call
	/// after DeleteInstance; later calls return the same object.
	/// </summary>
	public static ServerSaveData CreateInstance()
	{
		if (f_instance == null)
		{
			f_instance = new GameObject("ServerSaveData").AddComponent(typeof(ServerSaveData)) as ServerSaveData;
		}
		return f_instance;
	}

	/// <summary>
	/// Hands the component to Destroy and clears the static reference, so the next CreateInstance
	/// builds a fresh, empty instance. It does nothing if no instance exists.
	/// </summary>
	public static void DeleteInstance()
	{
		if (f_instance != null)
		{
			Destroy(f_instance);
			f_instance = null;
		}
	}

	public string playerName { get { return f_playerName.value; } set { f_playerName.value = value; } }
	/// <summary>
	/// Setting exp also drives level and maxStamina. The value is first clamped to 0..99999999,
	/// then level is recomputed from the stored exp, and maxStamina is taken from that level's
	/// PlayerExpInfo. If no info exists for the level, maxStamina keeps its old value.
	/// </summary>
	public int exp
	{
		get { return f_exp.value; }
		set
		{
			f_exp.value = Mathf.Clamp(value, 0, 99999999);
			level = Data.GetPlayerLevel(f_exp.value);
			PlayerExpInfo info = Data.GetPlayerExpInfo(level);
			if (info != null)
			{
				maxStamina = info.numOfTotalStaminas;
			}
		}
	}
	public int level
	{
		get { return f_level.value; }
		set
		{
			// The ceiling is the level reached at the largest allowed exp, so level stays within
			// what the exp clamp can produce.
			int maxLevelPlayer = Data.GetPlayerLevel(99999999);
			f_level.value = Mathf.Clamp(value, 0, maxLevelPlayer);
		}
	}
	/// <summary>
	/// Stamina is clamped to 0..999 on its own and is not limited by maxStamina here.
	/// </summary>
	public int stamina
	{
		get { return f_stamina.value; }
		set { f_stamina.value = Mathf.Clamp(value, 0, 999); }
	}
	public int maxStamina
	{
		get { return f_maxStamina.value; }
		set { f_maxStamina.value = Mathf.Clamp(value, 0, 999); }
	}
	public int coin
	{
		get { return f_coin.value; }
		set { f_coin.value = Mathf.Clamp(value, 0, 99999999); }
	}
	public int gold
	{
		get { return f_gold.value; }
		set
		{
			// This flag is set on every assignment, including the one made during SyncPlayerData,
			// before the value is clamped to 0..99999.
			Work.paymentBreakDown = true;
			f_gold.value = Mathf.Clamp(value, 0, 99999);
		}
	}
	public int currentTeamNo { get { return f_currentTeamNo.value; } set { f_currentTeamNo.value = value; } }
	public int numOfTotalLogin { get { return f_numOfTotalLogin.value; } set { f_numOfTotalLogin.value = value; } }
	public int numOfContinueLogin { get { return f_numOfContinueLogin.value; } set { f_numOfContinueLogin.value = value; } }
	public long lastLifeRefillDate { get { return f_lastLifeRefillDt.value; } set { f_lastLifeRefillDt.value = value; } }
	public long lastLoginbonusDate { get { return f_lastLoginbonusDt.value; } set { f_lastLoginbonusDt.value = value; } }
	public bool registedBirthday { get { return f_registedBirthday.value; } set { f_registedBirthday.value = value; } }
	public int birthYear { get { return f_birthYear.value; } set { f_birthYear.value = value; } }
	public int birthMonth { get { return f_birthMonth.value; } set { f_birthMonth.value = value; } }
	public int chargedPrice { get { return f_chargedPrice.value; } set { f_chargedPrice.value = value; } }
	public bool haveAnsweredQuestion { get { return f_haveAnsweredQuestion.value; } set { f_haveAnsweredQuestion.value = value; } }
	public int numChargeGold { get { return f_numChargeGold.value; } set { f_numChargeGold.value = value; } }
	public int numFreeGold { get { return f_numFreeGold.value; } set { f_numFreeGold.value = value; } }
	public int myHelperCharaID { get { return f_myHelperCharaID.value; } set { f_myHelperCharaID.value = value; } }
	public int numOfClearMissions { get { return f_numOfClearMissions.value; } set { f_numOfClearMissions.value = value; } }

	public void ClearAreaStatusList()
	{
		f_areaStatusList.Clear();
	}
	public void AddAreaStatus(AreaStatus areaStatus)
	{
		f_areaStatusList.Add(areaStatus);
	}
	public List<AreaStatus> GetAreaStatusList()
	{
		return f_areaStatusList;
	}
	/// <summary>
	/// Returns the first area whose ID matches, or null. SyncPlayerData relies on the null result
	/// to decide when to create an area.
	/// </summary>
	public AreaStatus GetAreaStatus(int areaID)
	{
		return f_areaStatusList.Find(c => c.ID == areaID);
	}

	public void ClearClosedStageStatusList()
	{
		f_closedStageStatusList.Clear();
	}
	public void AddClosedStageStatus(ClosedStageStatus closedStageStatus)
	{
		f_closedStageStatusList.Add(closedStageStatus);
	}
	public List<ClosedStageStatus> GetClosedStageStatusList()
	{
		return f_closedStageStatusList;
	}
	/// <summary>
	/// Matches on both areaID and stageID and returns the first hit, or null when no closed entry
	/// exists for that pair.
	/// </summary>
	public ClosedStageStatus GetClosedStageStatus(int areaID,int stageID)
	{
		foreach (ClosedStageStatus ret in f_closedStageStatusList)
		{
			if (ret.areaID == areaID && ret.stageID == stageID)
			{
				return ret;
			}
		}

		return null;
	}
	/// <summary>
	/// Removes only the first entry matching the pair. The RemoveAll pass then drops any null
	/// entries left in the list, and both steps are skipped when nothing matched.
	/// </summary>
	public void RemoveClosedStageStatus(int areaID, int stageID)
	{
		ClosedStageStatus stageStatus = GetClosedStageStatus(areaID, stageID);

		if (stageStatus != null)
		{
			f_closedStageStatusList.Remove(stageStatus);
			f_closedStageStatusList.RemoveAll(e=>e==null);
		}
	}

	public void ClearTeamStatusList()
	{
		f_teamStatusList.Clear();
	}
	public void AddTeamStatus(TeamStatus teamStatus)
	{
		f_teamStatusList.Add(teamStatus);
	}
	/// <summary>
	/// Returns the first team with that number, or null.
	/// </summary>
	public TeamStatus GetTeamStatus(int teamNo)
	{
		return f_teamStatusList.Find(c => c.teamNo == teamNo);
	}

	public void ClearCharaStatusList()
	{
		f_charaStatusList.Clear();
	}
	public void AddCharaStatus(CharaStatus charaStatus)
	{
		f_charaStatusList.Add(charaStatus);
	}
	public CharaStatus GetCharaStatus(int ID)
	{
		return f_charaStatusList.Find(c => c.ID == ID);
	}
	/// <summary>
	/// GetCharaStatus searches by master ID (ID), while this searches by uniqueID, which
	/// SyncPlayerData fills from the response's charaId.
	/// </summary>
	public CharaStatus GetCharaStatusOfUniqueID(int uniqueID)
	{
		return f_charaStatusList.Find(c => c.uniqueID == uniqueID);
	}
	public List<CharaStatus> GetCharaStatusList()
	{
		return f_charaStatusList;
	}
	/// <summary>
	/// Maps a uniqueID to its master ID and returns 0 when no character has that uniqueID.
	/// </summary>
	public int GetCharaMasterID(int uniqueID)
	{
		foreach (CharaStatus status in f_charaStatusList)
		{
			if (status.uniqueID == uniqueID)
			{
				return status.ID;
			}
		}
		return 0;
	}

	public void ClearItemStatusList()
	{
		f_itemStatusList.Clear();
	}
	public void AddItemStatus(ItemStatus itemStatus)
	{
		f_itemStatusList.Add(itemStatus);
	}
	public ItemStatus GetItemStatus(int itemID)
	{
		return f_itemStatusList.Find(c => c.ID == itemID);
	}

	/// <summary>
	/// Each tutorial ID is wrapped in its own CryptInt. Duplicates are not filtered, so repeated
	/// IDs are all kept.
	/// </summary>
	public void AddTutorialID(int tutorialID)
	{
		CryptInt value = new CryptInt(tutorialID);
		f_tutorialIDList.Add(value);
	}

	public void ClearTutorialIDList()
	{
		f_tutorialIDList.Clear();
	}

	public bool ExistsTutorialID(int tutorialID)
	{
		for (int i = 0; i < f_tutorialIDList.Count; ++i)
		{
			if (f_tutorialIDList[i].value == tutorialID)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Below 300 the check is ordered: an ID is playable only if no recorded ID under 300 is equal
	/// to it or higher. With recorded {100, 150, 320}, ID 150 gives false, 120 gives false and 200
	/// gives true. From 300 upward each ID stands alone and is playable until it is recorded: 320
	/// gives false and 330 gives true.
	/// </summary>
	public bool IsPlayableTutorialID(int tutorialID)
	{
		if (tutorialID < 300)
		{
			for (int i = 0; i < f_tutorialIDList.Count; ++i)
			{
				if (f_tutorialIDList[i].value < 300)
				{
					if (f_tutorialIDList[i].value >= tutorialID)
					{
						return false;
					}
				}
			}
		}
		else
		{
			return !ExistsTutorialID(tutorialID);
		}
		return true;
	}

	/// <summary>
	/// Returns the stored count that SyncPlayerData copies from the stage info; it does not count
	/// entries in the mission lists.
	/// </summary>
	public int SearchNumOfClearMission()
	{
		return numOfClearMissions;
	}

	public void ClearStageMissionStatusList()
	{
		f_stageMissionStatusList.Clear();
	}
	public void AddStageMissionStatus(StageMissionStatus stageMissionStatus)
	{
		f_stageMissionStatusList.Add(stageMissionStatus);
	}
	/// <summary>
	/// Both overloads match on the stage ID and return the first hit or null; this one takes the ID
	/// from a StageStatus.
	/// </summary>
	public StageMissionStatus GetStageMissionStatus(ServerSaveData.StageStatus stageStatus)
	{
		return f_stageMissionStatusList.Find(c => c.ID == stageStatus.ID);
	}
	public StageMissionStatus GetStageMissionStatus(int stageID)
	{
		return f_stageMissionStatusList.Find(c => c.ID == stageID);
	}
	/// <summary>
	/// Returns the live list inside the stage's record, or null when SyncStageMissionData has not
	/// stored that stage.
	/// </summary>
	public List<MissionStatus> GetMissionStatusList(int stageID)
	{
		StageMissionStatus stageMissionStatus = GetStageMissionStatus(stageID);
		if (stageMissionStatus != null)
		{
			return stageMissionStatus.missionStatusList;
		}
		return null;
	}
	public List<WaveStatus> GetWaveStatusList(int stageID)
	{
		StageMissionStatus stageMissionStatus = GetStageMissionStatus(stageID);
		if (stageMissionStatus != null)
		{
			return stageMissionStatus.waveStatusList;
		}
		return null;
	}
	/// <summary>
	/// 復元ガチャのクリア
	/// </summary>
	public void ClearRestoredGachaStatusList()
	{
		// Clearing leaves each removed RestoredGachaStatus as it was; it only drops them from this
		// list.
		f_restoredGachaStatusList.Clear();
	}
	/// <summary>
	/// 復元ガチャの追加
	/// </summary>
	public void AddRestoredGachaStatus(RestoredGachaStatus restoredGachaStatus)
	{
		f_restoredGachaStatusList.Add(restoredGachaStatus);
	}
	/// <summary>
	/// 復元ガチャのリスト取得
	/// </summary>
	public List<RestoredGachaStatus> GetRestoredGachaStatusList()
	{
		return f_restoredGachaStatusList;
	}
	/// <summary>
	/// ガチャ商品情報の追加
	/// </summary>
	public void AddGachaProductStatus(GachaProductStatus gachaProductStatus)
	{
		f_gachaProductStatusList.Add(gachaProductStatus);
	}
	/// <summary>
	/// ガチャ商品情報の取得
	/// </summary>
	public GachaProductStatus GetGachaProductStatus(Define.GachaMoneyType moneyType)
	{
		// Returns the first product whose moneyType matches. Adding a second product with the same
		// type leaves the earlier one as the result.
		return f_gachaProductStatusList.Find(c => c.moneyType == moneyType);
	}
	/// <summary>
	/// ガチャ商品情報のリスト取得
	/// </summary>
	public List<GachaProductStatus> GetGachaProductStatusList()
	{
		return f_gachaProductStatusList;
	}
	/// <summary>
	/// ガチャ商品情報のクリア
	/// </summary>
	public void ClearGachaProductStatusList()
	{
		f_gachaProductStatusList.Clear();
	}
	/// <summary>
	/// サーバーから受け取ったログイン系のデータを反映させる
	/// </summary>
	public void SyncLoginData(Api.Login.Response response)
	{
		// Only the two login counters are copied. A null response changes nothing.
		if (response != null)
		{
			numOfTotalLogin = response.loginData.totalLoginCnt;
			numOfContinueLogin = response.loginData.continueLoginCnt;
		}
	}
	/// <summary>
	/// Each block runs only when its part of the response is non-null. A missing part leaves the
	/// stored data for that part untouched and does not clear it.
	/// </summary>
	public void SyncPlayerData(Api.PlayerDataGet.Response response)
	{
		if (response != null)
		{
			if (response.userInfo != null && response.userInfo.user != null)
			{
				playerName = response.userInfo.user.name;
				// Assigning exp here also recomputes level and maxStamina through the exp setter.
				exp = response.userInfo.user.exp;
				
				coin = response.userInfo.user.coinCnt;
				gold = response.userInfo.user.goldCnt;
				
				// Stamina is set after exp, but its clamp is a fixed 0..999 and does not use the
				// new maxStamina.
				stamina = response.userInfo.user.lifeCnt;
				lastLifeRefillDate = response.userInfo.user.lastLifeRefillDt;
				lastLoginbonusDate = response.userInfo.user.lastLoginbonusDt;
				// The response carries the birthday flag as an int, and only the value 1 counts as
				// registered.
				registedBirthday = (response.userInfo.user.isBirthYearMonthRegistered == 1);
				birthYear = response.userInfo.user.birthYear;
				birthMonth = response.userInfo.user.birthMonth;
				chargedPrice = response.userInfo.user.chargedPrice;
				haveAnsweredQuestion = response.userInfo.user.haveAnsweredQuestion;
			}

			if (response.charaInfo != null)
			{
                if (response.charaInfo.helper != null)
                {
                    myHelperCharaID = response.charaInfo.helper.charaId;
                }
				
				if (response.charaInfo.chara != null)
				{
					// The character list is rebuilt only when the chara array is present; null
					// elements inside it are skipped.
					ClearCharaStatusList();
					foreach (Api.PlayerDataGet.CharaInfo.Chara chara in response.charaInfo.chara)
					{
						if (chara != null)
						{
							CharaStatus charaStatus = new CharaStatus();
							// The order matters: ID must be set before levelcap, because the
							// levelcap setter looks up the character by ID to derive maxlevel.
							// levelcap must come before exp, because the exp setter caps the level
							// at that maxlevel.
							charaStatus.uniqueID = chara.charaId;
							charaStatus.ID = chara.mstCharaId;
							charaStatus.levelcap = chara.levelcap;
							charaStatus.exp = chara.exp;
							charaStatus.lastGetDt = chara.lastGetDt;
							charaStatus.readStatus = chara.status;
							AddCharaStatus(charaStatus);
						}
					}
				}
			}

			if (response.teamInfo != null)
			{
				// currentTeamNo is updated even when the team array is null, and in that case the
				// stored teams are kept.
				currentTeamNo = response.teamInfo.currentTeamNo;
				
				if (response.teamInfo.team != null)
				{
					ClearTeamStatusList();
					foreach (Api.PlayerDataGet.TeamInfo.Team team in response.teamInfo.team)
					{
						if (team != null)
						{
							TeamStatus teamStatus = new TeamStatus();
							teamStatus.teamNo = team.teamNo;
							// Slots 0 to 5 of the fixed six-entry ID array are filled in order
							// from charaId1 to charaId6.
							teamStatus.characterIDs[0] = team.charaId1;
							teamStatus.characterIDs[1] = team.charaId2;
							teamStatus.characterIDs[2] = team.charaId3;
							teamStatus.characterIDs[3] = team.charaId4;
							teamStatus.characterIDs[4] = team.charaId5;
							teamStatus.characterIDs[5] = team.charaId6;
							teamStatus.leader = team.leader;
							if (team.combinationIds != null)
							{
								foreach(int combinationId in team.combinationIds)
								{
									teamStatus.combinationIDs.Add(combinationId);
								}
							}
							AddTeamStatus(teamStatus);
						}
					}
				}
			}

			if (response.stageInfo != null)
			{
				// The area list is cleared whenever stageInfo is present, even if its area array
				// is null. Stage entries below can then recreate areas from scratch.
				ClearAreaStatusList();
				if (response.stageInfo.area != null)
				{
					foreach (Api.PlayerDataGet.StageInfo.Area area in response.stageInfo.area)
					{
						if (area != null)
						{
							// The area is reused if it was already added in this pass, so a
							// duplicate areaId updates one record, and the later firstClearDt
							// wins.
							ServerSaveData.AreaStatus areaStatus = GetAreaStatus(area.areaId);
							if (areaStatus == null)
							{
								areaStatus = new AreaStatus();
								areaStatus.ID = area.areaId;
								AddAreaStatus(areaStatus);
							}
							areaStatus.firstClearDateTime = area.firstClearDt;
						}
					}
				}
				if (response.stageInfo.stage != null)
				{
					foreach (Api.PlayerDataGet.StageInfo.Stage stage in response.stageInfo.stage)
					{
						if (stage != null)
						{
							// A stage may name an area that the area array did not list. That area
							// is created here with a default first-clear time of 0.
							ServerSaveData.AreaStatus areaStatus = GetAreaStatus(stage.areaId);
							if (areaStatus == null)
							{
								areaStatus = new AreaStatus();
								areaStatus.ID = stage.areaId;
								AddAreaStatus(areaStatus);
							}
							// A stage already listed under its area is updated in place; otherwise
							// it is appended with the response's stage ID.
							ServerSaveData.StageStatus stageStatus = areaStatus.GetStageStatus(stage.stageId);
							if (stageStatus == null)
							{
								stageStatus = new ServerSaveData.StageStatus();
								stageStatus.ID = stage.stageId;
								areaStatus.stageStatusList.Add(stageStatus);
							}
							stageStatus.firstClearDateTime = stage.firstClearDt;
						}
					}
				}
				
				// Closed stages are always replaced as a whole while stageInfo is present, so an
				// empty or null closedStageIds leaves the list empty.
				ClearClosedStageStatusList();
				if (response.stageInfo.closedStageIds != null)
				{
					foreach (Api.PlayerDataGet.StageInfo.ClosedStage stage in response.stageInfo.closedStageIds)
					{
						if (stage != null)
						{
							ServerSaveData.ClosedStageStatus closedStageStatus = new ServerSaveData.ClosedStageStatus();
							closedStageStatus.areaID = stage.areaId;
							closedStageStatus.stageID = stage.stageId;
							AddClosedStageStatus(closedStageStatus);
						}
					}
				}
				// The clear-mission count comes from stageInfo and is assigned only inside this
				// block.
				numOfClearMissions = response.stageInfo.clearMissionCnt;
			}

			// Items are replaced only when both itemInfo and its item array are present.
			if (response.itemInfo != null && response.itemInfo.item != null)
			{
				ClearItemStatusList();
				foreach (Api.PlayerDataGet.ItemInfo.Item item in response.itemInfo.item)
				{
					if (item != null)
					{
						ServerSaveData.ItemStatus itemStatus = new ServerSaveData.ItemStatus();
						itemStatus.ID = item.itemId;
						itemStatus.numOfPossession = item.num;
						AddItemStatus(itemStatus);
					}
				}
			}

			if (response.tutorialId != null)
			{
				// A non-null tutorial array, even an empty one, replaces the recorded IDs
				// completely.
				ClearTutorialIDList();
				foreach(int tutorialID in response.tutorialId)
				{
					AddTutorialID(tutorialID);
				}
			}
		}
	}
	/// <summary>
	/// Rebuilds the stage-mission list from a stage-list response and copies score, first-clear
	/// time and wave into the matching StageStatus records of one area.
	/// </summary>
	public void SyncStageMissionData(int areaID, Api.StageList.Response response)
	{
		if (response != null && response.stages != null)
		{
			// The whole stage-mission list is cleared, not just the given area's stages, so after
			// this call it holds only the stages from this response.
			ClearStageMissionStatusList();
			
			// If the area is unknown, the missions are still stored and only the StageStatus
			// updates are skipped.
			ServerSaveData.AreaStatus areaStatus = GetAreaStatus(areaID);
			foreach (Api.StageList.Stage stage in response.stages)
			{
				ServerSaveData.StageMissionStatus stageMissionStatus = new ServerSaveData.StageMissionStatus();
				stageMissionStatus.ID = stage.id;
				stageMissionStatus.rewardType = stage.rewardType;
				stageMissionStatus.numRewards = stage.numRewards;
				stageMissionStatus.rewardID = stage.rewardId;
				
				foreach (Api.StageList.Mission mission in stage.missions)
				{
					ServerSaveData.MissionStatus missionStatus = new ServerSaveData.MissionStatus();
					missionStatus.ID = mission.id;
					missionStatus.cleared = mission.cleared;
					missionStatus.rewardType = mission.rewardType;
					missionStatus.numRewards = mission.numRewards;
					missionStatus.rewardID = mission.rewardId;
					stageMissionStatus.missionStatusList.Add(missionStatus);
				}
				
				// Waves are copied only when the list has entries, so a stage with no waves ends
				// up with an empty waveStatusList.
				if (stage.waves.Count > 0)
				{
					foreach (Api.StageList.Wave wave in stage.waves)
					{
						ServerSaveData.WaveStatus waveStatus = new ServerSaveData.WaveStatus();
						waveStatus.ID = wave.waveId;
						waveStatus.numOfThrowLimits = wave.numThrowLimit;
						waveStatus.min = wave.min;
						waveStatus.max = wave.max;
						stageMissionStatus.waveStatusList.Add(waveStatus);
					}
				}

				AddStageMissionStatus(stageMissionStatus);
				
				// Only stages already created by SyncPlayerData are updated. A stage in this
				// response with no StageStatus gets mission data but no high score.
				ServerSaveData.StageStatus stageStatus = areaStatus != null ? areaStatus.GetStageStatus(stage.id) : null;
				if (stageStatus != null)
				{
					stageStatus.highScore = stage.highScore;
					stageStatus.firstClearDateTime = stage.firstClearDt;
					stageStatus.waveID = stage.waveId;
				}
			}
		}
	}

	/// <summary>
	/// エリアクラス
	/// </summary>
	public class AreaStatus
	{
		/// <summary>
		/// Stages belong to their area's list; GetStageStatus searches only that list by stage ID.
		/// </summary>
		CryptInt f_ID = new CryptInt(0);
		List<StageStatus> f_stageStatusList = new List<StageStatus>();
		CryptLong f_firstClearDateTime = new CryptLong(0);

		public int ID { get { return f_ID.value; } set { f_ID.value = value; } }
		/// <summary>
		/// Only a getter is exposed. Callers add stages by changing the returned list, as
		/// SyncPlayerData does.
		/// </summary>
		public List<StageStatus> stageStatusList { get { return f_stageStatusList; } }
		public StageStatus GetStageStatus(int stageID)
		{
			return f_stageStatusList.Find(c => c.ID == stageID);
		}
		public long firstClearDateTime { get { return f_firstClearDateTime.value; } set { f_firstClearDateTime.value = value; } }
	}

	/// <summary>
	/// ステージクラス
	/// </summary>
	public class StageStatus
	{
		/// <summary>
		/// Values are filled by SyncPlayerData (first-clear time) and SyncStageMissionData (high
		/// score, first-clear time, wave ID).
		/// </summary>
		CryptInt f_ID = new CryptInt(0);
		CryptLong f_firstClearDateTime = new CryptLong(0);
		CryptLong f_highScore = new CryptLong(0);
		CryptInt f_waveID = new CryptInt(0);

		public int ID { get { return f_ID.value; } set { f_ID.value = value; } }
		public long firstClearDateTime { get { return f_firstClearDateTime.value; } set { f_firstClearDateTime.value = value; } }
		public long highScore { get { return f_highScore.value; } set { f_highScore.value = value; } }
		public int waveID { get { return f_waveID.value; } set { f_waveID.value = value; } }
	}
	
	/// <summary>
	/// Identifies a closed stage by its area and stage pair; lookup and removal match on both
	/// values.
	/// </summary>
	public class ClosedStageStatus
	{
		CryptInt f_areaID = new CryptInt(0);
		CryptInt f_stageID = new CryptInt(0);
		
		public int areaID { get { return f_areaID.value; } set { f_areaID.value = value; } }
		public int stageID { get { return f_stageID.value; } set { f_stageID.value = value; } }
	}

	/// <summary>
	/// ミッションクラス
	/// </summary>
	public class MissionStatus
	{
		/// <summary>
		/// One mission of a stage, stored in StageMissionStatus.missionStatusList by
		/// SyncStageMissionData.
		/// </summary>
		CryptInt f_ID = new CryptInt();
		CryptBool f_cleared = new CryptBool();
		CryptInt f_rewardType = new CryptInt();
		CryptInt f_numRewards = new CryptInt();
		CryptInt f_rewardID = new CryptInt();
		
		public int ID { get { return f_ID.value; } set { f_ID.value = value; } }
		public bool cleared { get { return f_cleared.value; } set { f_cleared.value = value; } }
		public int rewardType { get { return f_rewardType.value; } set { f_rewardType.value = value; } }
		public int numRewards { get { return f_numRewards.value; } set { f_numRewards.value = value; } }
		public int rewardID { get { return f_rewardID.value; } set { f_rewardID.value = value; } }
	}
	/// <summary>
	/// ウェーブクラス
	/// </summary>
	public class WaveStatus
	{
		/// <summary>
		/// The ID and throw limit, with min and max, are copied per wave by SyncStageMissionData.
		/// </summary>
		CryptInt f_ID;
		CryptInt f_numOfThrowLimits;
		CryptInt f_min;
		CryptInt f_max;

		public int ID { get { return f_ID.value; } set { f_ID.value = value; } }
		public int numOfThrowLimits { get { return f_numOfThrowLimits.value; } set { f_numOfThrowLimits.value = value; } }
		public int min { get { return f_min.value; } set { f_min.value = value; } }
		public int max { get { return f_max.value; } set { f_max.value = value; } }
	}
	
	/// <summary>
	/// ステージミッションクラス
	/// </summary>
	public class StageMissionStatus
	{
		CryptInt f_ID = new CryptInt();
		/// <summary>
		/// The mission and wave lists are public fields, filled directly while a stage is being
		/// built.
		/// </summary>
		public List<MissionStatus> missionStatusList = new List<MissionStatus>();
		public List<WaveStatus> waveStatusList = new List<WaveStatus>();
		CryptInt f_rewardType = new CryptInt();
		CryptInt f_numRewards = new CryptInt();
		CryptInt f_rewardID = new CryptInt();
		/// <summary>
		/// waveID is not assigned anywhere in this class; SyncStageMissionData writes the stage's
		/// waveId into StageStatus instead.
		/// </summary>
		CryptInt f_waveID = new CryptInt();
		
		public int ID { get { return f_ID.value; } set { f_ID.value = value; } }
		public int rewardType { get { return f_rewardType.value; } set { f_rewardType.value = value; } }
		public int numRewards { get { return f_numRewards.value; } set { f_numRewards.value = value; } }
		public int rewardID { get { return f_rewardID.value; } set { f_rewardID.value = value; } }
		public int waveID { get { return f_waveID.value; } set { f_waveID.value = value; } }
	}

	/// <summary>
	/// キャラクラス
	/// </summary>
	public class CharaStatus
	{
		CryptInt f_ID = new CryptInt(0);
		CryptInt f_uniqueID = new CryptInt(0);
		/// <summary>
		/// levelcap starts at 1 while maxlevel starts at 0. maxlevel is derived only when levelcap
		/// is assigned.
		/// </summary>
		CryptInt f_levelcap = new CryptInt(1);
		CryptInt f_maxlevel = new CryptInt(0);
		CryptInt f_exp = new CryptInt(0);
		CryptInt f_level = new CryptInt(0);
		CryptLong f_lastGetDt = new CryptLong();
		CryptString f_readStatus = new CryptString();
		
		public int ID { get { return f_ID.value; } set { f_ID.value = value; } }
		public int uniqueID { get { return f_uniqueID.value; } set { f_uniqueID.value = value; } }
		public int levelcap
		{
			get { return f_levelcap.value; }
			// Derives maxlevel from the new cap and the character's rarity, which needs ID to be
			// set first. A rarity of 0..4 picks that column of the cap's maxlevels. An unknown
			// character, an unknown cap, or a rarity out of range falls back to 8.
			set {
				f_levelcap.value = value;
				CharacterInfo charinfo = Data.GetCharacterInfo(ID);
				LevelUpCapInfo capinfo = Data.GetCharacterLevelupCapInfo(levelcap);
				if (charinfo != null && capinfo != null)
				{
					int rare = (int)charinfo.rarity;
					if (rare >= 0 && rare <= 4)
					{
						maxlevel = capinfo.maxlevels[(int)charinfo.rarity];
					}
					else
					{
						maxlevel = 8;
					}
				}
				else
				{
					maxlevel = 8;
				}
			}
		}
		public int maxlevel
		{
			get { return f_maxlevel.value; }
			set
			{
				f_maxlevel.value = value;
			}
		}
		public int exp
		{
			get { return f_exp.value; }
			// Derives level from exp using the shared level-up table, then caps it at maxlevel.
			// Because the cap is applied, maxlevel must already be set through levelcap; otherwise
			// it is 0 and level ends at 0.
			set {
				f_exp.value = value;
				List<CharacterLevelupInfo> explist = Data.GetCharacterLevelupInfoList();
				CharacterInfo charinfo = Data.GetCharacterInfo(ID);
				CharacterLevelupInfo previNextInfo = null;
				// Level defaults to 1, so an unknown character keeps level 1 (capped by maxlevel)
				// and its exp stays as given.
				int mylevel = 1;
				int rare = 0;
				if(charinfo != null)
				{
					rare = (int)(charinfo.rarity);
					// A rarity outside 0..4 reads the needExps column for rarity 0.
					if (rare < 0 || rare > 4) rare = 0;
					// The table is walked in list order, and each entry whose threshold is reached
					// sets the level. Example: thresholds 0, 100 and 250 for levels 1 to 3 with
					// exp 180. Level 1 is set, then level 2, and the loop stops at 250, so the
					// level is 2.
					for (int i = 0; i < explist.Count; ++i)
					{
						previNextInfo = explist[i];
						if (exp < previNextInfo.needExps[rare])
						{
							break;
						}
						mylevel = previNextInfo.level;
					}
				}
				// When the computed level passes the cap, level becomes maxlevel and exp is
				// lowered to that level's threshold for the rarity. The exp is left unchanged if
				// the table has no entry for that level.
				if (mylevel > maxlevel)
				{
					mylevel = maxlevel;
					previNextInfo = Data.GetCharacterLevelupInfo(mylevel);
					if (previNextInfo != null)
					{
						f_exp.value = previNextInfo.needExps[rare];
					}
				}
				level = mylevel;
			}
		}
		public int level
		{
			get { return f_level.value; }
			set { f_level.value = value; }
		}
		public long lastGetDt
		{
			get { return f_lastGetDt.value; }
			set { f_lastGetDt.value = value; }
		}
		public string readStatus
		{
			get { return f_readStatus.value; }
			set { f_readStatus.value = value; }
		}
	}

	/// <summary>
	/// チームクラス
	/// </summary>
	public class TeamStatus
	{
		CryptInt f_teamNo = new CryptInt(0);
		/// <summary>
		/// Holds exactly six character slots, which SyncPlayerData fills in order.
		/// </summary>
		CryptArray<CryptInt, int> f_characterIDs = new CryptArray<CryptInt, int>(6);
		CryptInt f_leader = new CryptInt();
		public List<int> combinationIDs = new List<int>();
		
		public int teamNo { get { return f_teamNo.value; } set { f_teamNo.value = value; } }
		public CryptArray<CryptInt, int> characterIDs { get { return f_characterIDs; } }
		public int leader { get { return f_leader.value; } set { f_leader.value = value; } }
	}

	/// <summary>
	/// アイテムクラス
	/// </summary>
	public class ItemStatus
	{
		/// <summary>
		/// An owned item with its count, rebuilt by SyncPlayerData from the response's item array.
		/// </summary>
		CryptInt f_ID = new CryptInt(0);
		CryptInt f_numOfPossession = new CryptInt(0);
		
		public int ID { get { return f_ID.value; } set { f_ID.value = value; } }
		public int numOfPossession { get { return f_numOfPossession.value; } set { f_numOfPossession.value = value; } }
	}

	/// <summary>
	/// 復元ガチャクラス
	/// </summary>
	public class RestoredGachaStatus
	{
		/// <summary>
		/// Characters and items share one running counter: every add takes the next index and
		/// stores it beside the entry. Example: adding chara A, then item X, then chara B gives
		/// indexes 0, 1 and 2. GetCharaStatus(1) returns null, and GetItemStatus(1) returns X.
		/// </summary>
		List<Api.GachaDraw.Chara> f_charaInfoList = new List<Api.GachaDraw.Chara>();
		List<int> f_charaIndexList = new List<int>();
		List<ItemStatus> f_itemStatusList = new List<ItemStatus>();
		List<int> f_itemIndexList = new List<int>();
		CryptInt f_numOfIndexes = new CryptInt(0);

		/// <summary>
		/// データクリア
		/// </summary>
		public void ClearList()
		{
			f_charaInfoList.Clear();
			f_charaIndexList.Clear();
			f_itemStatusList.Clear();
			f_itemIndexList.Clear();
			// The counter is reset with the lists, so indexes start again at 0 after a clear.
			numOfIndexes = 0;
		}
		/// <summary>
		/// キャラ情報追加
		/// </summary>
		/// <param name="charaInfo"></param>
		public void AddCharaInfo(Api.GachaDraw.Chara charaInfo)
		{
			// The entry and its index are added in parallel lists. The index is the counter's
			// value before the increment.
			f_charaInfoList.Add(charaInfo);
			f_charaIndexList.Add(numOfIndexes);
			numOfIndexes++;
		}
		/// <summary>
		/// キャラ情報取得
		/// </summary>
		public Api.GachaDraw.Chara GetCharaStatus(int index)
		{
			// An index at or above the counter returns null at once. Otherwise the index list is
			// scanned for an exact match; a negative index finds none and also gives null.
			if (index < numOfIndexes)
			{
				int count = f_charaIndexList.Count;
				for (int i = 0; i < count; ++i)
				{
					if (f_charaIndexList[i] == index)
					{
						return f_charaInfoList[i];
					}
				}
			}
			return null;
		}
		/// <summary>
		/// アイテム情報追加
		/// </summary>
		/// <param name="itemStatus"></param>
		public void AddItemStatus(ItemStatus itemStatus)
		{
			// Takes the same shared counter as AddCharaInfo, so item indexes leave gaps wherever
			// characters were added.
			f_itemStatusList.Add(itemStatus);
			f_itemIndexList.Add(numOfIndexes);
			numOfIndexes++;
		}
		/// <summary>
		/// アイテム情報取得
		/// </summary>
		public ItemStatus GetItemStatus(int index)
		{
			if (index < numOfIndexes)
			{
				int count = f_itemIndexList.Count;
				for (int i = 0; i < count; ++i)
				{
					if (f_itemIndexList[i] == index)
					{
						return f_itemStatusList[i];
					}
				}
			}
			return null;
		}
		/// <summary>
		/// ガチャの数
		/// </summary>
		public int numOfIndexes { get { return f_numOfIndexes.value; } set { f_numOfIndexes.value = value; } }
	}

	/// <summary>
	/// ガチャ商品クラス
	/// </summary>
	public class GachaProductStatus
	{
		CryptInt f_ID = new CryptInt();
		CryptString f_productID = new CryptString();
		CryptString f_formattedPrice = new CryptString();	// ローカライズされた通貨形式の価格
		CryptInt f_realMoney = new CryptInt();				// 課金金額
		CryptInt f_moneyType = new CryptInt();				// 通貨の形式
		
		public int ID { get { return f_ID.value; } set { f_ID.value = value; } }
		public string productID { get { return f_productID.value; } set { f_productID.value = value; } }
		public string formattedPrice { get { return f_formattedPrice.value; } set { f_formattedPrice.value = value; } }
		public int realMoney { get { return f_realMoney.value; } set { f_realMoney.value = value; } }
		/// <summary>
		/// The money type is kept as an int and cast back to Define.GachaMoneyType on read, so any
		/// stored int comes back as that enum type.
		/// </summary>
		public Define.GachaMoneyType moneyType { get { return (Define.GachaMoneyType)f_moneyType.value; } set { f_moneyType.value = (int)value; } }
	}
}

}
