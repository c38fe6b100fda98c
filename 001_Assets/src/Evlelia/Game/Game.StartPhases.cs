/*
 * Runs the opening phases of a game session, one handler per phase, each called once per frame and
 * branching on GetPhaseTime() so that frame 0 starts work and later frames poll until it finishes.
 * _Load queues every asset the team, stage, items and skills need, then spawns enemies and
 * characters and applies item and passive bonuses. Next come a pass-code request and a start
 * request to the server, whose reply fills the game ID, drop lists and event data. _FadeIn then
 * sends the first wave through the boss intro or the start telop, and _Start and _BossStart run
 * the camera, jingle and BGM hand-off before the passive-skill or menu phase. The handlers share
 * Work's selections, f_targetParams, f_characters, the f_api* request fields and f_bossBGMPlayed.
 */
using System.Collections.Generic;
using Evlelia.Api;
using static Evlelia.Voice;

namespace Evlelia
{
    /// <summary>ゲーム</summary>
    public partial class Game : Task
    {

        #region メソッド

        /// <summary>
        /// Loading phase: frame 0 queues every resource request, and a later frame builds the
        /// battle once at least 90 phase frames have passed and both voice and resource loading
        /// have finished.
        /// </summary>
        private void _Load()
        {
            // Everything in this branch runs once, on the first frame of the phase; the loader
            // works through the queue while later frames poll it.
            if (GetPhaseTime() == 0)
            {
                resourceLoader.LoadRsPrefab(FileNames);
                resourceLoader.LoadRsPrefab(CharacterFileNames);
                resourceLoader.LoadRsPrefab(GameMenu.MenuFileNames);
                // data holds every path already requested in this loop, so that characters sharing
                // a body, sprite collection, weapon or skill effect request each asset once.
                List<string> data = new List<string>();
                // Collects the in-game voice number of each character that has one; one of them is
                // picked at random after the loop.
                List<int> voices = new List<int>();
                // These flags only record whether any member has an active or passive skill, so
                // the shared skill UI prefabs are queued once after the loop.
                bool isExistsActiveSkill = false;
                bool isExistsPassiveSkill = false;
                ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(Work.selectedTeamNo);
                int characterCount = 0;
                // Slots with ID 0, or whose unique ID has no status in the save data, are skipped
                // and leave characterCount unchanged.
                for (int i = 0; i < teamStatus.characterIDs.Length; i++)
                {
                    ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatusOfUniqueID(teamStatus.characterIDs[i]);
                    if (teamStatus.characterIDs[i] == 0 || charaStatus == null)
                        continue;
                    characterCount++;
                    CharacterInfo characterInfo = Data.GetCharacterInfo(charaStatus.ID);
                    // The body prefab name is the one-based body type padded to two digits, e.g.
                    // bodyType 0 gives "chara01" and bodyType 11 gives "chara12".
                    if (!data.Contains("SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int) characterInfo.bodyType + 1)))
                    {
                        data.Add("SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int) characterInfo.bodyType + 1));
                        resourceLoader.LoadRsPrefab("SpritePrefabs/game_chara/chara" + string.Format("{0:D2}", (int) characterInfo.bodyType + 1));
                    }
                    resourceLoader.LoadRsTexture("Textures/" + characterInfo.menuFilePath);
                    resourceLoader.LoadRsTexture("Textures/" + characterInfo.iconFilePath);
                    // A member with a boat-stage sprite collection gets it instead of the normal
                    // one when the area ID matches the listed value or the stage has splash-line
                    // objects; otherwise the normal gameFilePath collection is loaded.
                    if ((Work.decidedAreaID == 13104011 || f_stage.GetStageConstruct().GetSplashLineObjects().Count > 0) && !string.IsNullOrEmpty(characterInfo.gameBoatStageFilePath))
                    {
                        if (!data.Contains("SpriteCollections/" + characterInfo.gameBoatStageFilePath))
                        {
                            data.Add("SpriteCollections/" + characterInfo.gameBoatStageFilePath);
                            resourceLoader.LoadRsSpriteCollection("SpriteCollections/" + characterInfo.gameBoatStageFilePath);
                        }
                    }
                    else if (!data.Contains("SpriteCollections/" + characterInfo.gameFilePath))
                    {
                        data.Add("SpriteCollections/" + characterInfo.gameFilePath);
                        resourceLoader.LoadRsSpriteCollection("SpriteCollections/" + characterInfo.gameFilePath);
                    }
                    if (characterInfo.weaponType != Define.WeaponType.None)
                    {
                        WeaponInfo weaponInfo = Data.GetWeaponInfo(characterInfo.weaponType);
                        if (weaponInfo != null)
                        {
                            if (!string.IsNullOrEmpty(weaponInfo.gameFilePath))
                            {
                                if (!data.Contains("AnimPrefabs/" + weaponInfo.gameFilePath))
                                {
                                    data.Add("AnimPrefabs/" + weaponInfo.gameFilePath);
                                    resourceLoader.LoadRsPrefab("AnimPrefabs/" + weaponInfo.gameFilePath);
                                }
                            }
                            if (!string.IsNullOrEmpty(weaponInfo.attackEffectFilePath))
                            {
                                if (!data.Contains("AnimPrefabs/" + weaponInfo.attackEffectFilePath))
                                {
                                    data.Add("AnimPrefabs/" + weaponInfo.attackEffectFilePath);
                                    resourceLoader.LoadRsPrefab("AnimPrefabs/" + weaponInfo.attackEffectFilePath);
                                }
                            }
                            // A damage effect whose path contains "under" or "upper" is split
                            // around its last underscore, and both the upper and under variants
                            // are loaded. Only the upper path is recorded in data, so the pair is
                            // requested once.
                            if (!string.IsNullOrEmpty(weaponInfo.damageEffectFilePath))
                            {
                                string filePath = weaponInfo.damageEffectFilePath;
                                if (filePath.IndexOf("under") >= 0 || filePath.IndexOf("upper") >= 0)
                                {
                                    int index = filePath.LastIndexOf("_");
                                    string characterFilePath = filePath.Substring(0, index + 1);
                                    // Skips the underscore plus the five letters of
                                    // "under"/"upper". For "x/y_under01" the index points at '_',
                                    // characterFilePath is "x/y_" and effectFilePath is "01",
                                    // which gives "x/y_upper01" and "x/y_under01".
                                    string effectFilePath = filePath.Substring(index + 5 + 1);
                                    if (!data.Contains("AnimPrefabs/" + characterFilePath + "upper" + effectFilePath))
                                    {
                                        data.Add("AnimPrefabs/" + characterFilePath + "upper" + effectFilePath);
                                        resourceLoader.LoadRsPrefab("AnimPrefabs/" + characterFilePath + "upper" + effectFilePath);
                                        resourceLoader.LoadRsPrefab("AnimPrefabs/" + characterFilePath + "under" + effectFilePath);
                                    }
                                }
                                else
                                {
                                    if (!data.Contains("AnimPrefabs/" + filePath))
                                    {
                                        data.Add("AnimPrefabs/" + filePath);
                                        resourceLoader.LoadRsPrefab("AnimPrefabs/" + filePath);
                                    }
                                }
                            }
                        }
                    }
                    // The active skill comes from the skill table by master ID, while the passive
                    // skill is read from the character info below.
                    CharacterSkillInfo skillInfo = Data.GetCharacterSkillInfo(charaStatus.ID);
                    if (skillInfo.activeSkill != Define.ActiveSkill.None)
                    {
                        // Only the HpDamage active skill needs the damage-miss menu prefab.
                        if (skillInfo.activeSkill == Define.ActiveSkill.HpDamage)
                        {
                            if (!data.Contains("MenuPrefabs/game/game_damage_miss"))
                            {
                                data.Add("MenuPrefabs/game/game_damage_miss");
                                resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_damage_miss");
                            }
                        }
                        isExistsActiveSkill = true;
                    }
                    if (characterInfo.passiveSkill != Define.PassiveSkill.None) 
                    {
                        isExistsPassiveSkill = true;
                    }
                    // Each passive skill kind below adds its own effect prefab, deduplicated
                    // through data like the rest.
                    if (characterInfo.passiveSkill == Define.PassiveSkill.BoatHpRecover || characterInfo.passiveSkill == Define.PassiveSkill.HpRecover)
                    {
                        if (!data.Contains("AnimPrefabs/game_item/item_guard_01"))
                        {
                            data.Add("AnimPrefabs/game_item/item_guard_01");
                            resourceLoader.LoadRsPrefab("AnimPrefabs/game_item/item_guard_01");
                        }
                    }
                    if (characterInfo.passiveSkill == Define.PassiveSkill.EnemyAilmentRecover)
                    {
                        if (!data.Contains("AnimPrefabs/game/eff_drain1"))
                        {
                            data.Add("AnimPrefabs/game/eff_drain1");
                            resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_drain1");
                        }
                        if (!data.Contains("AnimPrefabs/game_skill/skill_26101101"))
                        {
                            data.Add("AnimPrefabs/game_skill/skill_26101101");
                            resourceLoader.LoadRsPrefab("AnimPrefabs/game_skill/skill_26101101");
                        }
                    }
                    if (characterInfo.passiveSkill == Define.PassiveSkill.AilmentRecover)
                    {
                        if (!data.Contains("AnimPrefabs/game/eff_debuff_confuse1"))
                        {
                            data.Add("AnimPrefabs/game/eff_debuff_confuse1");
                            resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_debuff_confuse1");
                        }
                    }
                    if (characterInfo.passiveSkill == Define.PassiveSkill.HpCritical)
                    {
                        if (!data.Contains("AnimPrefabs/game/eff_buff_berserk"))
                        {
                            data.Add("AnimPrefabs/game/eff_buff_berserk");
                            resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_buff_berserk");
                        }
                    }
                    if (characterInfo.passiveSkill == Define.PassiveSkill.EmoteRecover)
                    {
                        if (!data.Contains("AnimPrefabs/game/eff_emote1"))
                        {
                            data.Add("AnimPrefabs/game/eff_emote1");
                            resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_emote1");
                        }
                    }
                    if (characterInfo.voiceNoOfGame != -1)
                    {
                        voices.Add(characterInfo.voiceNoOfGame);
                    }
                }
                // With fewer than six members counted, the empty-slot mask texture is also queued.
                if (characterCount < 6)
                {
                    resourceLoader.LoadRsTexture("Textures/etc/chara_mask_empty");
                }
                // The damage-shock effect and combo counter are queued only when more than one
                // character was counted.
                if (characterCount > 1)
                {
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_damage_shock2");
                    resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_combo_counter");
                }
                StageConstruct stageConstruct = f_stage.GetStageConstruct();
                // Target resources for the current wave are requested with the same data list, so
                // paths already queued for the team are not requested twice.
                LoadTargetsResource(f_waveCount, ref data);
                if (stageConstruct.GetCeilingObjects().Count > 0)
                {
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_onomatopoeia1");
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_onomatopoeia2");
                }
                // The selected helper contributes only its icon texture here.
                if (Work.selectedHelperCharacterID != 0)
                {
                    CharacterInfo characterInfo = Data.GetCharacterInfo(Work.selectedHelperCharacterID);
                    if (!data.Contains("Textures/" + characterInfo.iconFilePath))
                    {
                        resourceLoader.LoadRsTexture("Textures/" + characterInfo.iconFilePath);
                    }
                }
                // Three item slots are checked; -1 marks an empty slot. Coin and Invalid abilities
                // get no effect or telop prefab even when they have a path.
                for (int i = 0; i < 3; i++)
                {
                    if (Work.selectedItemIDs[i] != -1)
                    {
                        ItemInfo itemInfo = Data.GetItemInfo(Work.selectedItemIDs[i]);
                        if (!string.IsNullOrEmpty(itemInfo.effectFilePath) && itemInfo.ability != Define.ItemAbility.Coin && itemInfo.ability != Define.ItemAbility.Invalid)
                        {
                            resourceLoader.LoadRsPrefab("AnimPrefabs/" + itemInfo.effectFilePath);
                        }
                        if (!string.IsNullOrEmpty(itemInfo.telopFilePath) && itemInfo.ability != Define.ItemAbility.Coin && itemInfo.ability != Define.ItemAbility.Invalid)
                        {
                            resourceLoader.LoadRsPrefab("AnimPrefabs/" + itemInfo.telopFilePath);
                        }
                    }
                }
                // Repeats the boat-stage test used for the character sprites: the splash effect
                // goes with the listed area or splash-line stages, smoke everywhere else.
                if (Work.decidedAreaID == 13104011 || Work.game.GetStage().GetStageConstruct().GetSplashLineObjects().Count > 0)
                {
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_splash1");
                }
                else
                {
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_smoke4");
                }
                if (Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31))
                {
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_circle_focus");
                }
                // A friend's helper counts as having a passive skill, because its passive is
                // applied in the build step even though the helper is not in the team loop.
                if (Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend)
                {
                    isExistsPassiveSkill = true;
                }
                if (isExistsActiveSkill)
                {
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_skill_failed");
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_skill_success");
                }
                if (isExistsPassiveSkill)
                {
                    resourceLoader.LoadRsPrefab("MenuPrefabs/game/ui_info_ability");
                    resourceLoader.LoadRsPrefab("MenuPrefabs/game/ui_info_ability2");
                }
                // While tutorial 61 is absent from the save data, voice 4 is used; otherwise a
                // random team voice is picked, and -1 remains when no member has one.
                int voiceNo = -1;
                if (!Work.serverSaveData.ExistsTutorialID(61))
                {
                    voiceNo = 4;
                }
                else if (voices.Count > 0)
                {
                    // The modulo maps the random value onto an index, e.g. with three collected
                    // voices a value of 10 picks voices[1].
                    voiceNo = voices[Random.NextInt(int.MaxValue, 0) % voices.Count];
                }
                Work.voice.gameMenu.Load(Data.GetVoiceInfoOfGameMenuList(), voiceNo);
                // The score counter is loaded only for the Mission clear type.
                if (GetClearType() == Define.GameClearType.Mission)
                {
                    resourceLoader.LoadRsPrefab("MenuPrefabs/game/game_score_counter");
                }
            }
            else if (GetPhaseTime() >= 90 && !Work.voice.gameMenu.IsLoading() && !resourceLoader.IsLoading())
            {
                // Build step: enemies of the current wave are added first, each from the stage
                // chip at the stored index with its matching target ID.
                StageConstruct stageConstruct = f_stage.GetStageConstruct();
                for (int i = 0; i < f_targetParams[f_waveCount].IDs.Length; i++)
                {
                    AddEnemy(stageConstruct.GetEnemyChipInfo(f_targetParams[f_waveCount].indexes[i]), f_targetParams[f_waveCount].IDs[i]);
                }
                // Item bonuses combine differently by ability: Attack parameters are summed,
                // AttackRange parameters are multiplied (two items of 1.2 and 1.5 give 1.8), and
                // DamageInvalid parameters are truncated and summed.
                float attackPointMagnification = 0;
                float attackRange = 1;
                int damageInvalidCount = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (Work.selectedItemIDs[i] != -1)
                    {
                        ItemInfo itemInfo = Data.GetItemInfo(Work.selectedItemIDs[i]);
                        if (itemInfo != null)
                        {
                            switch (itemInfo.ability)
                            {
                                case Define.ItemAbility.Attack:
                                    attackPointMagnification += itemInfo.parameter;
                                    break;
                                case Define.ItemAbility.AttackRange:
                                    attackRange *= itemInfo.parameter;
                                    break;
                                case Define.ItemAbility.DamageInvalid:
                                    damageInvalidCount += (int)itemInfo.parameter;
                                    break;
                            }
                        }
                    }
                }
                ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(Work.selectedTeamNo);
                UnityEngine.Vector3 positions = stageConstruct.GetCharacterInitPosition();
                // Unlike the loading pass, this count includes every nonzero slot without checking
                // for a status, and uniqueIDs keeps the slot order for creation below.
                int characterCount = 0;
                List<int> uniqueIDs = new List<int>();
                for (int i = 0; i < teamStatus.characterIDs.Length; i++)
                {
                    if (teamStatus.characterIDs[i] != 0)
                    {
                        characterCount++;
                        uniqueIDs.Add(teamStatus.characterIDs[i]);
                    }
                }
                // The skill cut-in task is created and handed to BaseCharacter before any
                // character task is added.
                SkillCutin skillCutin = AddTask(typeof(SkillCutin)) as SkillCutin;
                BaseCharacter.SetSkillCutin(skillCutin);
                f_characters = new GameCharacter[characterCount];
                for (int i = 0; i < f_characters.Length; i++)
                {
                    ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatusOfUniqueID(uniqueIDs[i]);
                    // Members line up behind the stage start position, 40 units apart and back
                    // from an offset of 200. For i = 2 the x is start.x - 280 and z is 2 *
                    // CHARACTER_LAYER_SPACE - 10, so each later member gets its own depth.
                    float z = i * CHARACTER_LAYER_SPACE + -10f;
                    f_characters[i] = AddTask(typeof(GameCharacter)) as GameCharacter;
                    f_characters[i].Create(charaStatus.ID, uniqueIDs[i], charaStatus.level);
                    f_characters[i].SetIndex(i);
                    f_characters[i].Show();
                    f_characters[i].SetPosition(positions.x - 200f - i * 40, positions.y, z);
                    f_characters[i].SetInitPosition(positions.x - 200f - i * 40, positions.y, z);
                    // The multiplied AttackRange factor from the items applies to every member.
                    f_characters[i].SetAttackRange(attackRange);
                }
                // Passive skills are applied in a second loop, once every character in
                // f_characters has been created.
                for (int i = 0; i < f_characters.Length; i++)
                {
                    SetPassiveSkill(f_characters[i], f_characters[i].GetInfo().passiveSkill, f_characters[i].GetInfo().passiveSkillParams);
                }
                if (Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend)
                {
                    CharacterInfo helperCharacterInfo = Data.GetCharacterInfo(Work.selectedHelperCharacterID);
                    // The friend helper's passive is applied with a null owner because the helper
                    // has no GameCharacter.
                    SetPassiveSkill(null, helperCharacterInfo.passiveSkill, helperCharacterInfo.passiveSkillParams);
                }
                // Item bonuses are added on top of each character's origin magnification and
                // current damage-invalid count, so every member gets the same additive amounts.
                for (int i = 0; i < f_characters.Length; i++)
                {
                    f_characters[i].SetAttackPointMagnification(f_characters[i].GetOriginAttackPointMagnification() + attackPointMagnification);
                    f_characters[i].SetDamageInvalidCount(f_characters[i].GetDamageInvalidCount() + damageInvalidCount);
                }
                // Puts the progress display back into automatic mode before the server phases
                // start.
                resourceLoader.CloseProgress();
                resourceLoader.SetProgressType(0);
                resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
                SetPhase(PHASE_CONNECT_PASS_CODE);
            }
        }
        /// <summary>
        /// Requests a pass code on frame 0, then waits until the network is idle. On success the
        /// code is stored for the start request; on failure the stage, voices and touch limit are
        /// torn down and the task exits with 1.
        /// </summary>
        private void _ConnectPassCode()
        {
            if (GetPhaseTime() == 0)
            {
                f_apiGamePassCode = new GamePassCode();
                Network.RequestToServer(f_apiGamePassCode);
            }
            else if (!Network.IsConnecting())
            {
                if (Network.IsSuccess(f_apiGamePassCode))
                {
                    f_passCode.value = f_apiGamePassCode.response.passCode;
                    SetPhase(PHASE_CONNECT_START);
                }
                else
                {
                    resourceLoader.CloseProgress();
                    resourceLoader.SetProgressType(0);
                    resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
                    input.touchPanel.SetTouchMax(1);
                    f_stage.Kill();
                    Work.voice.gameMenu.Unload();
                    Work.voice.game.Unload();
                    Exit(1);
                }
                // The request is dropped after either outcome, so a later entry into this phase
                // creates a new one.
                f_apiGamePassCode = null;
            }
        }
        /// <summary>
        /// Builds and sends the game-start request on frame 0: a tutorial variant while tutorial 1
        /// or 31 is playable, otherwise the normal request. Once the network is idle it applies the
        /// response, or on failure tears the game down as the pass-code phase does.
        /// </summary>
        private void _ConnectStart()
        {
            if (GetPhaseTime() == 0)
            {
                // The network loading sprite stays off while this request runs and is enabled
                // again once the reply is handled.
                Network.DisableLoadingSprite();
                bool isTutorial = Work.serverSaveData.IsPlayableTutorialID(1) || Work.serverSaveData.IsPlayableTutorialID(31);
                GameStart gameStart;
                if (isTutorial)
                {
                    gameStart = new GameTutorialStart();
                }
                else
                {
                    gameStart = new GameStart();
                }
                gameStart.request.areaId = Work.decidedAreaID;
                gameStart.request.stageId = Work.playStageID;
                gameStart.request.teamNo = Work.selectedTeamNo;
                gameStart.request.passCode = f_passCode.value;
                ServerSaveData.TeamStatus teamStatus = Work.serverSaveData.GetTeamStatus(Work.selectedTeamNo);
                // Only nonzero team slots are sent, each with its unique ID and current exp.
                for (int i =0; i < teamStatus.characterIDs.Length; i++)
                {
                    if (teamStatus.characterIDs[i] != 0)
                    {
                        ServerSaveData.CharaStatus charaStatus = Work.serverSaveData.GetCharaStatusOfUniqueID(teamStatus.characterIDs[i]);
                        GameStart.Character character = new GameStart.Character();
                        character.charaId = teamStatus.characterIDs[i];
                        character.exp = charaStatus.exp;
                        gameStart.request.characters.Add(character);
                    }
                }
                for (int i = 0; i < Work.selectedItemIDs.Length; i++)
                {
                    if (Work.selectedItemIDs[i] != -1)
                    {
                        gameStart.request.items.Add(Work.selectedItemIDs[i]);
                    }
                }
                // Helper data is sent only when a helper user code is set.
                if (Work.selectedHelperUserCode != 0)
                {
                    gameStart.request.helper.friendCode = Work.selectedHelperUserCode;
                    gameStart.request.helper.mstCharaId = Work.selectedHelperCharacterID;
                }
                // Target IDs of every wave are flattened into one list in wave order, e.g. waves
                // of [a,b] and [c] send a,b,c.
                for (int i = 0; i < f_targetParams.Count; i++)
                {
                    for (int j = 0; j < f_targetParams[i].IDs.Length; j++)
                    {
                        gameStart.request.target.Add(f_targetParams[i].IDs[j]);
                    }
                }
                // waveId is filled only when both the area status and its stage status exist;
                // otherwise the request keeps its default.
                ServerSaveData.AreaStatus areaStatus = Work.serverSaveData.GetAreaStatus(Work.decidedAreaID);
                if (areaStatus != null)
                {
                    ServerSaveData.StageStatus stageStatus = areaStatus.GetStageStatus(Work.playStageID);
                    if (stageStatus != null)
                    {
                        gameStart.request.waveId = stageStatus.waveID;
                    }
                }
                // Reward and mission state of the played stage are copied into the request, one
                // entry per mission status.
                ServerSaveData.StageMissionStatus stageMissionStatus = Work.serverSaveData.GetStageMissionStatus(Work.playStageID);
                gameStart.request.rewardType = stageMissionStatus.rewardType;
                gameStart.request.numRewards = stageMissionStatus.numRewards;
                gameStart.request.rewardId = stageMissionStatus.rewardID;
                for (int i = 0; i < stageMissionStatus.missionStatusList.Count; i++)
                {
                    GameStart.Mission mission = new GameStart.Mission();
                    mission.id = stageMissionStatus.missionStatusList[i].ID;
                    mission.cleared = stageMissionStatus.missionStatusList[i].cleared;
                    mission.rewardType = stageMissionStatus.missionStatusList[i].rewardType;
                    mission.numRewards = stageMissionStatus.missionStatusList[i].numRewards;
                    mission.rewardId = stageMissionStatus.missionStatusList[i].rewardID;
                    gameStart.request.missions.Add(mission);
                }
                // The request is stored in exactly one of the two fields; the reply branch uses
                // whichever is non-null to tell tutorial from normal play.
                if (isTutorial)
                {
                    f_apiGameTutorialStart = gameStart as GameTutorialStart;
                    Network.RequestToServer(f_apiGameTutorialStart);
                }
                else
                {
                    f_apiGameStart = gameStart;
                    Network.RequestToServer(f_apiGameStart);
                }
            }
            else if (!Network.IsConnecting())
            {
                Network.EnableLoadingSprite();
                // Both request kinds share the GameStart response shape, so the reply is read
                // through whichever field was set.
                GameStart gameStart = f_apiGameStart == null ? f_apiGameTutorialStart : f_apiGameStart;
                if ((f_apiGameStart != null && Network.IsSuccess(f_apiGameStart)) || (f_apiGameTutorialStart != null && Network.IsSuccess(f_apiGameTutorialStart)))
                {
                    f_gameID.value = gameStart.response.gameId;
                    if (gameStart.response.dailyMissionInfo != null)
                    {
                        f_dailyMissionID.value = gameStart.response.dailyMissionInfo.dailyMissionId;
                        f_dailyMissionScore.value = gameStart.response.dailyMissionInfo.score;
                    }
                    // Each used item slot takes one item off the local possession count, so an
                    // item chosen in two slots is reduced twice.
                    for (int i = 0; i < Work.selectedItemIDs.Length; i++)
                    {
                        if (Work.selectedItemIDs[i] != -1)
                        {
                            ServerSaveData.ItemStatus itemStatus = Work.serverSaveData.GetItemStatus(Work.selectedItemIDs[i]);
                            if (itemStatus != null)
                            {
                                itemStatus.numOfPossession = itemStatus.numOfPossession - 1;
                            }
                        }
                    }
                    // The drop lists are replaced with the server's; the limited list stays empty
                    // and the valid ID list stays unchanged when the response omits them.
                    f_limitDropItemInfos.Clear();
                    if (gameStart.response.dropItemInfos != null)
                    {
                        f_limitDropItemInfos = new List<GameStart.DropItemInfo>(gameStart.response.dropItemInfos);
                    }
                    Work.eventIDs = new CryptArray<CryptInt, int>(gameStart.response.eventId.Count);
                    for (int i = 0; i < gameStart.response.eventId.Count; i++)
                    {
                        Work.eventIDs[i] = gameStart.response.eventId[i];
                    }
                    // Only the first event ID sets Work.eventInfo; with no events it is cleared.
                    if (Work.eventIDs.Length > 0)
                    {
                        Work.eventInfo = Data.GetEventInfo(Work.eventIDs[0]);
                    }
                    else
                    {
                        Work.eventInfo = null;
                    }
                    if (gameStart.response.dropItemIds != null)
                    {
                        f_validDropItemIDs = new CryptArray<CryptInt, int>(gameStart.response.dropItemIds.Count);
                        for (int i = 0; i < gameStart.response.dropItemIds.Count; i++)
                        {
                            f_validDropItemIDs[i] = gameStart.response.dropItemIds[i];
                        }
                    }
                    // Stamina is consumed only for the normal start; the tutorial start skips it.
                    if (f_apiGameStart != null)
                    {
                        ConsumeStamina();
                    }
                    // Event passive skills apply only when the current event belongs to the chosen
                    // area and matches the character's event ID; a friend helper is checked the
                    // same way with a null owner.
                    for (int i = 0; i < f_characters.Length; i++)
                    {
                        if (Work.eventInfo != null && Work.eventInfo.areaID == Work.decidedAreaID && Work.eventInfo.ID == f_characters[i].GetInfo().eventID)
                        {
                            SetEventPassiveSkill(f_characters[i], Work.eventInfo.ID, f_characters[i].GetInfo().eventPassiveSkills, f_characters[i].GetInfo().eventPassiveSkillParams, false);
                        }
                    }
                    if (Work.selectedHelperCharacterID != 0 && Work.selectedHelperOfFriend)
                    {
                        CharacterInfo helperCharacterInfo = Data.GetCharacterInfo(Work.selectedHelperCharacterID);
                        if (Work.eventInfo != null && Work.eventInfo.areaID == Work.decidedAreaID && Work.eventInfo.ID == helperCharacterInfo.eventID)
                        {
                            SetEventPassiveSkill(null, Work.eventInfo.ID, helperCharacterInfo.eventPassiveSkills, helperCharacterInfo.eventPassiveSkillParams, false);
                        }
                    }
                    SetPhase(PHASE_FADE_IN);
                }
                else
                {
                    resourceLoader.CloseProgress();
                    resourceLoader.SetProgressType(0);
                    resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
                    input.touchPanel.SetTouchMax(1);
                    f_stage.Kill();
                    // An AreaExpired error is recorded in f_areaExpired before exit; other errors
                    // only exit.
                    if (Network.GetErrorCode(gameStart) == Network.ErrorCode.AreaExpired)
                    {
                        f_areaExpired = true;
                    }
                    Work.voice.gameMenu.Unload();
                    Work.voice.game.Unload();
                    Exit(1);
                }
                // Both request fields are cleared after either outcome so the next start request
                // begins empty.
                f_apiGameStart = null;
                f_apiGameTutorialStart = null;
            }
        }
        /// <summary>
        /// Starts a fade-in and, for a boss wave, queues the boss BGM and telop; after the wipe and
        /// loading finish it moves on to the boss focus or the normal start phase.
        /// </summary>
        private void _FadeIn()
        {
            if (GetPhaseTime() == 0)
            {
                Work.wipe.FadeIn(15);
                StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
                // f_waveCount counts from zero while bossWaveNumber counts from one, e.g.
                // bossWaveNumber 3 matches f_waveCount 2.
                if (stageInfo.bossWaveNumber == (f_waveCount + 1))
                {
                    resourceLoader.LoadRsSound(Constant.BGM_BOSS1);
                    resourceLoader.LoadRsPrefab("AnimPrefabs/game/eff_telop_boss");
                }
            }
            else if (!Work.wipe.IsPlaying() && !resourceLoader.IsLoading())
            {
                StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
                if (stageInfo.bossWaveNumber == (f_waveCount + 1))
                {
                    SetPhase(PHASE_BOSS_FOCUS);
                }
                else
                {
                    SetPhase(PHASE_START);
                }
            }
        }
        /// <summary>
        /// Start of a wave: frame 0 plays the jingle and wave telop, pans to the enemies and queues
        /// the stage BGM; later frames handle the start voice, bring the camera back and hand over
        /// to the next phase once the jingle and loading are done.
        /// </summary>
        private void _Start()
        {
            if (GetPhaseTime() == 0)
            {
                // After a boss intro, the boss BGM on channel B is faded out and stopped;
                // otherwise the current BGM is only lowered to 30% volume during the jingle.
                if (f_bossBGMPlayed)
                {
                    sound.stream.Stop(Sound.Stream.Channel.B, 0.16f, SoundObject.FadeMode.OutStop);
                }
                else
                {
                    sound.stream.SetVolume(Sound.Stream.Channel.B, 0.30f, 0.16f);
                }
                sound.effect.Play(Constant.JINGLE_START, 0, false, 0, 1, 1, 0, Sound.Effect.Channel.F);
                f_cameraFocusCancelTime = -1;
                f_animationSprites[0].SetData("AnimPrefabs/game/eff_telop_start");
                f_animationSprites[0].Show();
                // The telop's number sprite follows the one-based wave number, e.g. wave index 0
                // shows "eff_telop_1".
                f_animationSprites[0].SetSprite("eff_telop_" + (f_waveCount + 1), "num", null);
                f_animationSprites[0].PlayAnimation("Open");
                if (f_gameMenu != null)
                {
                    f_gameMenu.SetWaveCount(f_waveCount + 1);
                    f_gameMenu.SelectCharacter(f_characters[f_actIndex.value].GetUniqueID());
                    f_gameMenu.SetItemCount(Define.RewardType.Item, Define.TreasureBoxType.Silver, GetNumOfDropItems(Define.RewardType.Item, Define.TreasureBoxType.Silver));
                    f_gameMenu.SetItemCount(Define.RewardType.TreasureBox, Define.TreasureBoxType.Silver, GetNumOfDropItems(Define.RewardType.TreasureBox, Define.TreasureBoxType.Silver));
                    f_gameMenu.SetItemCount(Define.RewardType.TreasureBox, Define.TreasureBoxType.Gold, GetNumOfDropItems(Define.RewardType.TreasureBox, Define.TreasureBoxType.Gold));
                }
                // Finds the largest enemy x, starting from negative infinity; with no enemies the
                // target x stays negative infinity.
                UnityEngine.Vector3 right = new UnityEngine.Vector3(-Mathf.Infinity, 0, 0);
                for (int i = 0; i < f_enemies.Count; i++)
                {
                    if (right.x < f_enemies[i].GetPosition().x)
                    {
                        right.x = f_enemies[i].GetPosition().x;
                    }
                }
                // The pan to the enemies is skipped only when tutorial 1 exists, tutorial 31 is
                // playable and f_tutorialPhaseNo is -1.
                if (!Work.serverSaveData.ExistsTutorialID(1) || !Work.serverSaveData.IsPlayableTutorialID(31) || f_tutorialPhaseNo != -1)
                {
                    f_stage.MoveCamera(right, 1, 30, Mathf.InterpolationMode.OutCubic);
                }
                // The stage BGM is reloaded on the first wave after fade-in and after a boss
                // intro, because the boss intro unloaded it. The loader is set to manual while it
                // loads.
                if (GetLastPhase() == PHASE_FADE_IN || f_bossBGMPlayed)
                {
                    resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Manual);
                    StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
                    resourceLoader.LoadRsSound("Sounds/bgm/" + stageInfo.bgmName);
                }
            }
            else
            {
                // On the first wave only, one of two start voices is chosen at frame 20; Range(0,
                // 2) on integers returns 0 or 1.
                if (GetPhaseTime() == 20 && GetLastPhase() == PHASE_FADE_IN)
                {
                    int startTelopNo = UnityEngine.Random.Range(0, 2);
                    if (startTelopNo == 0)
                    {
                        Work.voice.gameMenu.Play(Voice.GameMenu.StartTelop1);
                    }
                    else
                    {
                        Work.voice.gameMenu.Play(Voice.GameMenu.StartTelop2);
                    }
                }
                // Until frame 40 a touch can end the enemy pan early; at frame 40 it ends anyway.
                // The frame is saved and the camera heads back to the character start position.
                if (f_cameraFocusCancelTime == -1 && GetPhaseTime() <= 40)
                {
                    if (input.touchPanel.GetTouchStatus(0) == TouchPanel.TouchStatus.Began || GetPhaseTime() == 40)
                    {
                        f_cameraFocusCancelTime = GetPhaseTime();
                        f_stage.CancelMoveCamera();
                        f_stage.MoveCamera(f_stage.GetStageConstruct().GetCharacterInitPosition(), 1, 30, Mathf.InterpolationMode.OutCubic);
                    }
                }
                // Frame 40 closes the telop, and because of the else the exit check does not run
                // on that frame.
                if (GetPhaseTime() == 40)
                {
                    f_animationSprites[0].PlayAnimation("Close");
                }
                else if ((f_cameraFocusCancelTime == -1 && GetPhaseTime() > 70) || (f_cameraFocusCancelTime != -1 && GetPhaseTime() >  f_cameraFocusCancelTime + 30))
                {
                    if (!sound.effect.IsPlaying(Sound.Effect.Channel.F) && !resourceLoader.IsLoading())
                    {
                        resourceLoader.SetProgressMode(ResourceLoader.ProgressMode.Auto);
                        f_animationSprites[0].Hide();
                        sound.stream.SetVolume(Sound.Stream.Channel.B, 1, 0.5f);
                        // If channel B is silent, meaning the boss BGM was stopped, the boss flag
                        // is cleared, the boss BGM unloaded and the stage BGM started looping. A
                        // lowered BGM is only brought back to full volume.
                        if (!sound.stream.IsPlaying(Sound.Stream.Channel.B))
                        {
                            f_bossBGMPlayed = false;
                            resource.UnloadRsSound(Constant.BGM_BOSS1);
                            StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
                            sound.stream.Play("Sounds/bgm/" + stageInfo.bgmName, 0, true, 0, 1, 1, 0, Sound.Stream.Channel.B);
                        }
                        // Only the first wave, reached from fade-in, goes to the passive-skill
                        // phase; later waves open the menu.
                        if (GetLastPhase() == PHASE_FADE_IN)
                        {
                            SetPhase(PHASE_PASSIVE_SKILL);
                        }
                        else
                        {
                            SetPhase(PHASE_MENU_OPEN);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Boss intro end: returns the camera, updates the menu and unloads the stage BGM. Once the
        /// zoom and jingle finish it leaves boss event mode, starts the boss BGM, enables all HP
        /// gauges and moves on.
        /// </summary>
        private void _BossStart()
        {
            if (GetPhaseTime() == 0)
            {
                f_stage.ReturnCamera(15, Mathf.InterpolationMode.Linear);
                if (f_gameMenu != null)
                {
                    f_gameMenu.SetWaveCount(f_waveCount + 1);
                    f_gameMenu.SelectCharacter(f_characters[f_actIndex.value].GetUniqueID());
                }
                StageInfo stageInfo = Data.GetStageInfo(Work.playStageID);
                // The stage BGM is unloaded here and reloaded by _Start, which sees
                // f_bossBGMPlayed set.
                resource.UnloadRsSound("Sounds/bgm/" + stageInfo.bgmName);
            }
            else if(!f_stage.IsZooming() && !sound.effect.IsPlaying(Sound.Effect.Channel.F))
            {
                f_stage.ResetBossEventMode();
                f_stage.ResetIgnoreMoveScale();
                // Boss BGM starts only if channel B is idle, and the flag tells the next _Start to
                // stop it and restore the stage BGM.
                if (!sound.stream.IsPlaying(Sound.Stream.Channel.B))
                {
                    sound.stream.Play(Constant.BGM_BOSS1, 0, true, 0, 1, 1, 0, Sound.Stream.Channel.B);
                    f_bossBGMPlayed = true;
                }
                f_animationSprites[0].Hide();
                for (var i = 0; i < f_characters.Length; i++)
                {
                    f_characters[i].EnableHitPointGauge();
                }
                for (int i = 0; i < f_enemies.Count; i++)
                {
                    f_enemies[i].EnableHitPointGauge();
                }
                // Without a game menu the flow goes to the passive-skill phase; with one it opens
                // the menu.
                if (f_gameMenu == null)
                {
                    SetPhase(PHASE_PASSIVE_SKILL);
                }
                else
                {
                    SetPhase(PHASE_MENU_OPEN);
                }
            }
        }

        #endregion
    }

}
