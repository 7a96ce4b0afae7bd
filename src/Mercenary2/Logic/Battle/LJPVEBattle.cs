/*
 * Runs a wave-based PVE fight (regular, activity or alliance) on the client. It asks the data
 * layer for the fight setup, builds a player team and three monster teams, and drives the fight
 * through a chain of nested state objects. The reply handlers seed the battle Random from the
 * server's seed, sort the heroes by StandPosition and spread item drops over waves and monster
 * slots. They then load the scene, and the scene callback creates the fighters and the battle
 * positions. Update ticks the current state, and each state reaches the battle through the static
 * BattleStateBase.Instance set in the constructor. The states run Loading, Move, BattleReady,
 * Battle, then Collect and Wait (or Move) for each further wave, and end in Win or Lose, which
 * send the end query whose reply arrives in OnEndBattle(LJData).
 */
using System;
using System.Collections.Generic;
using LogicBattleTool;
using LogicBattleTool.Math;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.CameraManager;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Load;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Domain;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Random = LogicBattleTool.Math.Random;


namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// PVE战斗
    /// </summary>
    public class LJPVEBattle : LJBattle
    {
        /// <summary>
        /// Mission table id from the server reply. The states look the mission row up again through
        /// missionCfg with this id rather than keeping the row.
        /// </summary>
        public int missionId;
        /// <summary>
        /// One-based number of the next monster group to load. The placement loop in OnSceneLoaded
        /// leaves it at 2 when auto combat is off, because it breaks before group 2, and at group
        /// count + 1 otherwise. BattleStateWait then loads that group and advances the number.
        /// </summary>
        public int curGroupid;
        /// <summary>
        /// Count of finished waves for non-alliance fights, incremented in
        /// BattleStateBattle.OnStateEnd. It also indexes battlePoint, battlePlayerPoint and
        /// battleItemDrops in every fight type, including alliance fights, where it still starts at
        /// zero.
        /// </summary>
        private byte curBattleIndex;
        //联盟专用变量(联盟不像VE一样一个battle一个battle的展示,所以新开一个变量)
        private byte curAllianceBattleIndex;

        /// <summary>
        /// Index 0 is the player team and indexes 1 to 3 hold the monster waves, so wave n
        /// (zero-based) is teams[n + 1]. Alliance fights keep already-skipped waves as empty teams
        /// instead of leaving them out, which keeps this indexing intact.
        /// </summary>
        protected List<LJBattleTeam> teams = new List<LJBattleTeam>();
        /// <summary>
        /// Current state of the battle state machine. It starts in loading, and Update replaces it
        /// with whatever that state's OnStateEnd returns.
        /// </summary>
        BattleStateBase battleState = new BattleStateLoading();
        /// <summary>
        /// Wave anchor transforms taken from the player team in OnSceneLoaded. Monster positions
        /// and hero target positions are offsets from battlePoint[wave].
        /// </summary>
        List<Transform> battlePoint = new List<Transform>();
        /// <summary>
        /// For each anchor in battlePoint, five world positions for heroes, indexed by PositionId -
        /// 1.
        /// </summary>
        List<List<Vector3>> battlePlayerPoint = new List<List<Vector3>>();
        /// <summary>
        /// Player heroes sorted by ascending StandPosition. This order becomes each fighter's index
        /// in teams[0].
        /// </summary>
        List<LJDtHero> battleHeros = new List<LJDtHero>();
        LJPlayerWarCharacter playerWarCharacter;
        /// <summary>
        /// dropIcons, dropBattles and dropIndexes are parallel lists. Entry i is an icon, the
        /// zero-based wave it drops in, and the monster slot within that wave. InitMonsterFighter
        /// hands each icon to the monster whose wave and slot match.
        /// </summary>
        List<LJRewardBoxIcon> dropIcons = new List<LJRewardBoxIcon>();
        List<byte> dropBattles = new List<byte>();
        List<byte> dropIndexes = new List<byte>();
        List<byte> dropsGuild = new List<byte>();   //纪录那些是军团掉落
        /// <summary>
        /// Drops whose table id appears in the mission's BossDrop list. Outside alliance fights
        /// they all go to the monster whose id equals bossId.
        /// </summary>
        List<LJRewardBoxIcon> bossDropIcons = new List<LJRewardBoxIcon>();
        /// <summary>
        /// Per-wave drop data from FightItems, with one entry per wave even for null waves. It is
        /// read by curBattleIndex when a wave's LogicBattle is built.
        /// </summary>
        List<List<DropItemDate>> battleItemDrops = new List<List<DropItemDate>>();
        /// <summary>
        /// Pooled player and guild drops for an alliance boss mission. The LogicBattle gets these
        /// instead of battleItemDrops.
        /// </summary>
        List<DropItemDate> allianceBossDrop = new List<DropItemDate>();

        /// <summary>
        /// Per-fighter damage totals filled by GetAttackDemage when the fight ends. The end-query
        /// builders copy them into the fight UI data.
        /// </summary>
        List<int> heroDemage = new List<int>();
        List<int> monsterDemage = new List<int>();
        /// <summary>
        /// Monster table ids of the last monster group, added when that group is placed or loaded.
        /// In boss missions monsterId[0] is taken as the boss.
        /// </summary>
        List<int> monsterId = new List<int>();
        /// <summary>
        /// True when an alliance fight replays a recorded fight. Inputs then come from recordData,
        /// and no end query is sent.
        /// </summary>
        private bool isRecordBattle;
        private RecordData recordData;
        /// <summary>
        /// Number of waves (monster groups) in the mission. After a win, reaching this value with
        /// the finished-wave count ends the fight.
        /// </summary>
        private byte battleCount;
        /// <summary>
        /// Gold shared evenly per monster, with the leftover added to the bossId monster; see
        /// OnBattleDataQueried. Alliance fights leave both values at zero.
        /// </summary>
        private UInt32 monsterMoney;
        private UInt32 bossMoney;
        /// <summary>
        /// Monster table id from the mission's first ShowMonster entry. The monster with this id
        /// receives bossDropIcons and bossMoney.
        /// </summary>
        private int bossId;
        private int allDropMoney;
        private int allDropItems;
        /// <summary>
        /// Animation on the main camera. It plays the boss clip when a boss mission starts moving.
        /// </summary>
        private Animation mAnimator;
        private LJSound winSound;

        /// <summary>
        /// pve战斗时的当前波数(联盟战斗时,如果是boss战,则显示和上证一样的"攻击BOSS",否则显示"正在远征"+curBattleIndex
        /// </summary>
        private byte CurBattleRound
        {
            // Both counters advance together in BattleStateBattle.OnStateEnd. The alliance counter
            // starts at the number of skipped groups, so in alliance fights this round can run
            // ahead of curBattleIndex.
            get
            {
                if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                {
                    return curAllianceBattleIndex;
                }
                else
                {
                    return curBattleIndex;
                }
            }
            set
            {
                if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                {
                    curAllianceBattleIndex = value;
                }
                else
                {
                    curBattleIndex = value;
                }
            }
        }

        /// <summary>
        /// Alliance fight data from the server. It stays null for other fight types, and
        /// OnSceneLoaded and OnAllFightersLoadOver use that to tell alliance setup apart.
        /// </summary>
        private LJDtAllianceTuitu alliancePdt = null;
        /// <summary>
        /// Battle time left over from the previous alliance wave, computed as battleTime minus
        /// TrueTime after each wave. It is carried into the next wave's LogicBattle when it is
        /// above zero.
        /// </summary>
        public float allianceLastFightTime = 0;

        public LJPVEBattle()
        {
            // The nested states reach this battle only through this static field, so a newly
            // constructed battle takes over as the state machine's target.
            BattleStateBase.Instance = this;
        }

        /// <summary>
        /// Starts the setup chain. The query's reply handler reads the fight data and loads the
        /// scene, and the scene callback builds the teams. The query id and request type depend on
        /// the fight type; fight types other than these three send nothing here.
        /// </summary>
        protected override void OnLoadTabData()
        {
            base.OnLoadTabData();
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(185, OnBattleDataQueried, new LJDtPVEFight.QPBegin()));
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(185, OnBattleDataQueried, new LJDtPVEFight.QPActivityFightBegin()));
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                // Live alliance fights request a new fight. Replays request the stored fight,
                // whose reply carries the recorded inputs.
                if (!LJUIHelperFight.Instance.IsAllianceRecord)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(202, OnAllianceBattleDataQurey, new LJDtAllianceTuitu.QPAllianceTuituFightBegin()));
                }
                else
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(202, OnAllianceBattleDataQurey, new LJDtAllianceTuitu.QPAllianceFightRecord()));
                }
            }
            
        }

        /// <summary>
        /// Alliance counterpart of OnBattleDataQueried. It takes the mission, seed, recorded
        /// inputs, per-wave drops and heroes from the reply, then loads the mission scene. Replies
        /// of other data types are ignored.
        /// </summary>
        protected void OnAllianceBattleDataQurey(LJData data)
        {
            if (data is  LJDtAllianceTuitu)
            {
                alliancePdt = data as LJDtAllianceTuitu;
                missionId = alliancePdt.CurReqMissionId;
                // Every LogicBattle of this fight is built with this Random, seeded from the
                // reply.
                random = new Random(alliancePdt.RandomSeed);
                isRecordBattle = LJUIHelperFight.Instance.IsAllianceRecord;
                if (isRecordBattle)
                {
                    // Recorded skill inputs are regrouped into one frame-to-input map per wave.
                    // Dictionary.Add throws if one wave holds two inputs on the same frame. The
                    // auto-battle input lists are used as they are.
                    recordData = new RecordData();
                    List<List<LJFireSkillInput>> PvePreFights = alliancePdt.FireSkillInfo;
                    List<List<ushort>> PvePreAutoBattleInfo = alliancePdt.AutoBattleInfo;
                    if (PvePreFights != null)
                    {
                        recordData.SkillInput = new List<Dictionary<ushort, byte>>();
                        for (int j = 0; j < PvePreFights.Count; j++)
                        {
                            Dictionary<ushort, byte> sk = new Dictionary<ushort, byte>();
                            for (int i = 0; i < PvePreFights[j].Count; i++)
                            {
                                LJFireSkillInput input = PvePreFights[j][i];
                                sk.Add(input.Frame, input.InputData);
                            }
                            recordData.SkillInput.Add(sk);
                        }
                    }
                    recordData.AutoBattleInput = PvePreAutoBattleInfo;
                }

                //装备
                if (alliancePdt.FightItems != null)
                {
                    // One drop entry per wave. A null wave still gets an entry from
                    // GetBattleDropData(null), so list positions keep matching wave numbers.
                    for (int i = 0; i < alliancePdt.FightItems.Count; i++)
                    {
                        if (alliancePdt.FightItems[i] != null)
                        {
                            battleItemDrops.Add(GetBattleDropData(alliancePdt.FightItems[i]));
                        }
                        else
                        {
                            battleItemDrops.Add(GetBattleDropData(null));
                        }
                    }
                }
                playerWarCharacter = LJStringConvertToWarCharacter.ConvertWarCharacter(alliancePdt.Challenger, LJMapTypeEnum.None) as LJPlayerWarCharacter;
                //获取我方信息
                battleHeros = new List<LJDtHero>();
                foreach (var pdtHero in playerWarCharacter.Heroes)
                {
                    battleHeros.Add(pdtHero);
                }
                // Only the hero list is kept; the converted character is dropped right after.
                playerWarCharacter = null;
                //对我放英雄排序
                for (int i = 0; i < battleHeros.Count - 1; i++)
                {
                    // Bubble sort by StandPosition, ascending. For example, positions 3, 1, 2 end
                    // up as 1, 2, 3, and that order fixes each hero's fighter index in teams[0].
                    for (int j = 0; j < battleHeros.Count - i - 1; j++)
                    {
                        if (battleHeros[j].StandPosition > battleHeros[j + 1].StandPosition)
                        {
                            var temp = battleHeros[j];
                            battleHeros[j] = battleHeros[j + 1];
                            battleHeros[j + 1] = temp;
                        }
                    }
                }

                //获取关卡个数以及怪物个数
                LJDtMissionTab misTab = missionCfg.GetTab(missionId) as LJDtMissionTab;
                // Counts the filled monster slots per group; a slot counts when its MonsterN id is
                // above zero. A group with Monster1, Monster2 and Monster4 set counts 3, and a
                // group id with no table row counts 0.
                List<byte> monsterCount = new List<byte>();
                for (int i = 0; i < misTab.MonsterGroupID.Count; i++)
                {
                    monsterCount.Add(0);
                    LJDtMonsterTeamTab monsterTeam = monsterTeamCfg.GetTab(misTab.MonsterGroupID[i]) as LJDtMonsterTeamTab;
                    if (monsterTeam == null)
                    {
                        continue;
                    }
                    if (monsterTeam.Monster1 > 0)
                    {
                        monsterCount[i]++;
                    }
                    if (monsterTeam.Monster2 > 0)
                    {
                        monsterCount[i]++;
                    }
                    if (monsterTeam.Monster3 > 0)
                    {
                        monsterCount[i]++;
                    }
                    if (monsterTeam.Monster4 > 0)
                    {
                        monsterCount[i]++;
                    }
                    if (monsterTeam.Monster5 > 0)
                    {
                        monsterCount[i]++;
                    }
                }
                byte allMonsterCount = 0;
                for (int i = 0; i < monsterCount.Count; i++)
                {
                    allMonsterCount += monsterCount[i];
                }

                // Drops are laid out only for live fights. Boss missions pool player and guild
                // drops for the LogicBattle, while other missions hand each drop to a specific
                // wave and monster slot.
                if (!isRecordBattle)
                {
                    if (misTab.IsBoss)
                    {
                        allianceBossDrop.Clear();
                        allianceBossDrop.AddRange(GetBattleDropData(alliancePdt.PlayerDropItemList));
                        allianceBossDrop.AddRange(GetBattleDropData(alliancePdt.GuildDropItemList));
                    }
                    else
                    {
                        ProcessAllianceDrops(alliancePdt.PlayerDropItems);
                        ProcessAllianceDrops(alliancePdt.GuildDropItems);
                    }
                }

                // OnSceneLoaded continues the setup once the scene is in. Everything above must be
                // filled by then, because it builds fighters from battleHeros and the drop lists.
                scene.Load(misTab.SceneId, OnSceneLoaded);
            }
        }

        /// <summary>
        /// Appends each drop to the parallel drop lists. The dictionary key is used as the
        /// zero-based wave and the item's Index as the monster slot. Ids found in neither the equip
        /// table nor the item table add nothing, and an id found in both is treated as equipment.
        /// </summary>
        private void ProcessAllianceDrops(Dictionary<int, List<LJFightDropItem>> drops)
        {
            foreach (KeyValuePair<int, List<LJFightDropItem>> item in drops)
            {
                // The key is truncated to a byte and later compared with battle - 1 in
                // InitMonsterFighter, so key 0 means the first wave.
                byte group = (byte) item.Key;
                List<LJFightDropItem> list = item.Value;
                int index = 0;
                foreach (LJFightDropItem config in list)
                {
                    int configId = config.ConfigId;
                    LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(configId);
                    LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(configId);
                    LJRewardBoxIcon icon = null;
                    if (equipTab != null)
                    {
                        icon = new LJRewardBoxIcon(equipTab.IconResId, equipTab.Quality, true, equipTab.Id);
                        dropIcons.Add(icon);
                        dropBattles.Add(group);
                        dropIndexes.Add((byte)config.Index);
                    }
                    else if (itemTab != null)   //道具类
                    {
                        // Items of type 15 or 17 pass false as the icon's third argument. Every
                        // other item and all equipment pass true.
                        bool enough = (itemTab.Type == 17 || itemTab.Type == 15);
                        icon = new LJRewardBoxIcon(itemTab.IconResId, itemTab.Quality, !enough, itemTab.Id);
                        dropIcons.Add(icon);
                        dropBattles.Add(group);
                        dropIndexes.Add((byte)config.Index);
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Reply handler for regular and activity fights. It reads the mission, seed and heroes,
        /// splits the mission gold over the monsters, and spreads the dropped goods over waves and
        /// slots before loading the scene. Replies that are not LJDtPVEFight are ignored.
        /// </summary>
        protected void OnBattleDataQueried(LJData data)
        {
            LJDtPVEFight fight = data as LJDtPVEFight;
            if (fight != null)
            {
                missionId = fight.MissionId;
                random = new Random(fight.RandomSeed);
                //装备
                if (fight.FightItems != null)
                {
                    for (int i = 0; i < fight.FightItems.Count; i++)
                    {
                        if (fight.FightItems[i] != null)
                        {
                            battleItemDrops.Add(GetBattleDropData(fight.FightItems[i]));
                        }
                        else
                        {
                            battleItemDrops.Add(GetBattleDropData(null));
                        }
                    }
                }

                // Only the challenger's heroes are taken from the reply. The enemy fighters come
                // from the mission's monster groups.
                LJPlayerWarCharacter challenger = LJStringConvertToWarCharacter.ConvertWarCharacter(fight.ChallengerDetail, LJMapTypeEnum.None) as LJPlayerWarCharacter;
                //获取我方信息

                battleHeros = new List<LJDtHero>();
                foreach (var pdtHero in challenger.Heroes)
                {
                    battleHeros.Add(pdtHero);
                }
                //对我放英雄排序
                for (int i = 0; i < battleHeros.Count - 1; i++)
                {
                    for (int j = 0; j < battleHeros.Count - i - 1; j++)
                    {
                        if (battleHeros[j].StandPosition > battleHeros[j + 1].StandPosition)
                        {
                            var temp = battleHeros[j];
                            battleHeros[j] = battleHeros[j + 1];
                            battleHeros[j + 1] = temp;
                        }
                    }
                }

                //获取关卡个数以及怪物个数
                LJDtMissionTab misTab = missionCfg.GetTab(missionId) as LJDtMissionTab;
                List<byte> monsterCount = new List<byte>();
                for (int i = 0; i < misTab.MonsterGroupID.Count; i++)
                {
                    monsterCount.Add(0);
                    LJDtMonsterTeamTab monsterTeam = monsterTeamCfg.GetTab(misTab.MonsterGroupID[i]) as LJDtMonsterTeamTab;
                    if (monsterTeam == null)
                    {
                        continue;
                    }
                    if (monsterTeam.Monster1 > 0)
                    {
                        monsterCount[i]++;
                    }
                    if (monsterTeam.Monster2 > 0)
                    {
                        monsterCount[i]++;
                    }
                    if (monsterTeam.Monster3 > 0)
                    {
                        monsterCount[i]++;
                    }
                    if (monsterTeam.Monster4 > 0)
                    {
                        monsterCount[i]++;
                    }
                    if (monsterTeam.Monster5 > 0)
                    {
                        monsterCount[i]++;
                    }
                }
                byte allMonsterCount = 0;
                for (int i = 0; i < monsterCount.Count; i++)
                {
                    allMonsterCount += monsterCount[i];
                }

                //怪物金币奖励
                monsterMoney = fight.Gold / allMonsterCount;
                // Gold is split evenly by integer division, and the remainder goes to the boss.
                // For example, 103 gold over 5 monsters gives 20 each, plus 3 extra for the bossId
                // monster.
                bossMoney = fight.Gold - monsterMoney * allMonsterCount;
                //boss Id
                if (misTab.ShowMonster != null && misTab.ShowMonster.Count > 0)
                {
                    bossId = misTab.ShowMonster[0];
                }

                //boss掉落的装备
                Dictionary<ushort, ushort> bossDropDic = new Dictionary<ushort, ushort>();
                // Used as a set of boss drop table ids; each value equals its key.
                for (int i = 0; i < misTab.BossDrop.Count; i++)
                {
                    bossDropDic[misTab.BossDrop[i]] = misTab.BossDrop[i];
                }

                //服务器返回的掉落道具
                for (int i = 0; i < fight.DropGoods.Count; i++)
                {
                    // Each good adds Count icons, so a good with Count 3 becomes three icons, each
                    // placed on its own.
                    for (int j = 0; j < fight.DropGoods[i].Count; j++)
                    {
                        if (fight.DropGoods[i].Type == DropGoodTypeEnum.Equipment)
                        {
                            LJDtEquipTab equipTab = LJUIUtils.Instance.GetEquipTab(fight.DropGoods[i].TabId);
                            if (equipTab != null )
                            {
                                if (bossDropDic.ContainsKey(fight.DropGoods[i].TabId))
                                {
                                    //是否是boss掉落的
                                    bossDropIcons.Add(new LJRewardBoxIcon(equipTab.IconResId, equipTab.Quality, true, equipTab.Id));
                                }
                                else
                                {
                                    dropIcons.Add(new LJRewardBoxIcon(equipTab.IconResId, equipTab.Quality, true, equipTab.Id));
                                    // Non-boss drops get a random wave in [0, group count), then a
                                    // random slot below that wave's monster count. This uses
                                    // UnityEngine.Random rather than the seeded battle Random, so
                                    // placement does not follow the seed.
                                    dropBattles.Add((byte)UnityEngine.Random.Range(0, misTab.MonsterGroupID.Count));
                                    dropIndexes.Add((byte)UnityEngine.Random.Range(0, monsterCount[dropBattles[dropBattles.Count - 1]]));
                                }
                            }
                        }
                        else if (fight.DropGoods[i].Type == DropGoodTypeEnum.Item)   //道具类
                        {
                            LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(fight.DropGoods[i].TabId);
                            if (itemTab != null)
                            {
                                bool enough = (itemTab.Type == 17 || itemTab.Type == 15);
                                if (bossDropDic.ContainsKey(fight.DropGoods[i].TabId))
                                {
                                    //所掉落的道具是否是BOSS掉落的
                                    bossDropIcons.Add(new LJRewardBoxIcon(itemTab.IconResId, itemTab.Quality, !enough, itemTab.Id));
                                }
                                else
                                {
                                    dropIcons.Add(new LJRewardBoxIcon(itemTab.IconResId, itemTab.Quality, !enough, itemTab.Id));
                                    dropBattles.Add((byte)UnityEngine.Random.Range(0, misTab.MonsterGroupID.Count));
                                    dropIndexes.Add((byte)UnityEngine.Random.Range(0, monsterCount[dropBattles[dropBattles.Count - 1]]));
                                }
                            }
                        }
                    }
                }

                // The load callback relies on missionId, battleHeros and the drop lists set above.
                scene.Load(misTab.SceneId, OnSceneLoaded);

            }
        }

        /// <summary>
        /// Scene-load callback. It adds the camera helpers, builds the player and monster teams,
        /// places the first monster groups and precomputes hero positions. For alliance fights it
        /// also restores the enemy state sent by the server.
        /// </summary>
        protected void OnSceneLoaded()
        {
            sceneLoad = true;
            // The Animation is read before any helper components are added. mAnimator stays null
            // when the camera has none, and BattleStateMove checks for that.
            mAnimator = Camera.main.gameObject.GetComponent<Animation>();
            Camera.main.gameObject.AddComponent<LJCameraManager>();
            Camera.main.gameObject.AddComponent<LJDemageShower>();
            Camera.main.gameObject.AddComponent<LJTimeStopManager>();
            Camera.main.gameObject.AddComponent<LJRewardBoxManager>();

            int allyCount = 0;
            List<LJParseMonster> parsedMonsters = null;
            // allyCount is the number of leading monster groups to skip and mark empty. It stays 0
            // for fight types other than alliance.
            if (alliancePdt != null)
            {
                LJParseNpcPlayer npcInfo = LJStringConvertPlayer.Parse(alliancePdt.Accepter) as LJParseNpcPlayer;
                parsedMonsters = npcInfo.Monsters;
                if (!isRecordBattle)
                {
                    // For a live fight, the count is the CurFrag of the war info whose chapter
                    // matches the chapter selected in the alliance UI data. No match leaves it at
                    // 0.
                    LJAllianceWarInfo info = alliancePdt.AllianceWarInfos.Find(war => war.ChapterId == LJUIDataAllianceTuituData.Instance.SelChapterId);
                    if (info != null)
                    {
                        allyCount = info.CurFrag;
                        curAllianceBattleIndex = (byte)allyCount;
                    }
                }
                else
                {
                    // A replay takes the count from the recorded player data instead.
                    allyCount = npcInfo.Player.FragIndex;
                    curAllianceBattleIndex = (byte)allyCount;
                }
            }

            if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                // In alliance fights the player team gets allyCount as its second argument, and
                // the first allyCount monster teams are flagged empty. For example, allyCount 2
                // leaves teams 1 and 2 empty and team 3 live.
                teams.Add(new LJBattleTeam(true, allyCount));
                //以前已经死亡的也要加进来
                for (int i = 1; i <= 3; i++)
                {
                    LJBattleTeam bt = new LJBattleTeam(false, 0);
                    if (i <= allyCount)
                    {
                        bt.isEmptyTeam = true;//置为空队伍
                    }
                    teams.Add(bt);
                }
            }
            else
            {
                // Other fight types always get three monster teams, whatever the mission's group
                // count.
                teams.Add(new LJBattleTeam(true, 0));
                teams.Add(new LJBattleTeam(false, 0));
                teams.Add(new LJBattleTeam(false, 0));
                teams.Add(new LJBattleTeam(false, 0));
            }

            // The loop index doubles as the fighter index, matching the sorted order of
            // battleHeros.
            for (int i = 0; i < battleHeros.Count; i++)
            {
                teams[0].Fighters.Add(new LJFighter(LJBattle.Instance.LoadFighter(battleHeros[i]), battleHeros[i].Tab.ModelResId, i));
                teams[0].Fighters[i].StandPosition = battleHeros[i].StandPosition;
                teams[0].Fighters[i].TabId = battleHeros[i].Tab.Id;
                teams[0].Fighters[i].DeadVoiceId = battleHeros[i].Tab.DieVoice;
                teams[0].Fighters[i].IsPlayer = true;
                AllFighter.Add(teams[0].Fighters[i]);
            }
            // Auto combat places all groups up front. It is on for three-star missions and for
            // activity, expedition and alliance fights; otherwise only the first group is placed
            // now and later groups load in BattleStateWait.
            if (LJMapManager.Instance.GetCurMissionStar() == 3 || LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht
                || LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight || LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                isOpenAutoCombat = true;
            }
            LJDtMissionTab misTab = missionCfg.GetTab(missionId) as LJDtMissionTab;
            //放置怪物
            for (curGroupid = 1; curGroupid < misTab.MonsterGroupID.Count + 1; curGroupid++)
            {
                // Groups covered by allyCount get no fighters, so their teams stay empty.
                if (curGroupid - 1 < allyCount)
                {
                    continue;
                }
                // Without auto combat the loop stops here with curGroupid at 2, which
                // BattleStateWait reads as the next group to load.
                if (!isOpenAutoCombat && curGroupid > 1)
                {
                    break;
                }
                // Slots Monster1 to Monster5 map to slot indexes 0 to 4. InitMonsterFighter
                // matches that index against dropIndexes.
                LJDtMonsterTeamTab monsterTeam = monsterTeamCfg.GetTab(misTab.MonsterGroupID[curGroupid - 1]) as LJDtMonsterTeamTab;


                //怪物数量设定最多五个人
                int monsterTabId = monsterTeam.Monster1;
                if (monsterTabId > 0)
                {
                    InitMonsterFighter(monsterTabId, curGroupid, 0);
                    // Only the final group's monster ids are kept, and boss missions read
                    // monsterId[0] later.
                    if (curGroupid == misTab.MonsterGroupID.Count)
                    {
                        monsterId.Add(monsterTabId);
                    }
                }

                monsterTabId = monsterTeam.Monster2;
                if (monsterTabId > 0)
                {
                    InitMonsterFighter(monsterTabId, curGroupid, 1);
                    if (curGroupid == misTab.MonsterGroupID.Count)
                    {
                        monsterId.Add(monsterTabId);
                    }
                }

                monsterTabId = monsterTeam.Monster3;
                if (monsterTabId > 0)
                {
                    InitMonsterFighter(monsterTabId, curGroupid, 2);
                    if (curGroupid == misTab.MonsterGroupID.Count)
                    {
                        monsterId.Add(monsterTabId);
                    }
                }

                monsterTabId = monsterTeam.Monster4;
                if (monsterTabId > 0)
                {
                    InitMonsterFighter(monsterTabId, curGroupid, 3);
                    if (curGroupid == misTab.MonsterGroupID.Count)
                    {
                        monsterId.Add(monsterTabId);
                    }
                }

                monsterTabId = monsterTeam.Monster5;
                if (monsterTabId > 0)
                {
                    InitMonsterFighter(monsterTabId, curGroupid, 4);
                    if (curGroupid == misTab.MonsterGroupID.Count)
                    {
                        monsterId.Add(monsterTabId);
                    }
                }
            }



            battleCount = (byte)misTab.MonsterGroupID.Count;

            //面板设置
            LJUIDataFight.Instance.SetItemInit(0, this.Item1);
            LJUIDataFight.Instance.SetItemInit(1, this.Item2);
            LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Disbale);
            LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Disbale);

            // battlePoint is filled from the player team only after the placement loop, so the
            // InitMonsterFighter calls above skip their own positioning.
            battlePoint = teams[0].GetFightTransform();
            //战场中分配坐标点
            for (int i = 0; i < battlePoint.Count; i++)
            {
                //分配我方
                battlePlayerPoint.Add(new List<Vector3>());
                // Five hero positions per anchor. Each starts 2.5 units behind the anchor along
                // forward and is offset by its LeftPostion entry (LeftPostion3 for boss missions),
                // x along right and y along forward.
                for (int j = 0; j < 5; j++)
                {
                    if (misTab.IsBoss)
                    {
                        battlePlayerPoint[i].Add(battlePoint[i].position - battlePoint[i].forward * 5.0f * 0.5f + battlePoint[i].right * LogicBattleTool.BattleTool.Instance.LeftPostion3[j].x + battlePoint[i].forward * LogicBattleTool.BattleTool.Instance.LeftPostion3[j].y);
                    }
                    else
                    {
                        battlePlayerPoint[i].Add(battlePoint[i].position - battlePoint[i].forward * 5.0f * 0.5f + battlePoint[i].right * LogicBattleTool.BattleTool.Instance.LeftPostion[j].x + battlePoint[i].forward * LogicBattleTool.BattleTool.Instance.LeftPostion[j].y);
                    }
                }
            }

            //计算星级要消耗的时间
            LJUIDataMazePrepare.Instance.IsCompleteOnce = false;
            // Boss missions take the first monster of the last group as the boss, so monsterId
            // must not be empty here.
            if (misTab.IsBoss)
            {
                LJUIDataMazePrepare.Instance.CurBossId = monsterId[0];
            }

            //进入先把玩家联盟的信息设置上去(就是我方的当前血量)
            if (alliancePdt != null && parsedMonsters != null)
            {
                // Alliance fights restore the saved enemy state. HP and energy go onto the next
                // live team, the total enemy HP is summed, and dead monsters are removed from that
                // team.
                long preFightHp = 0;
                List<LJFighter> nextTeamMemebr = teams[allyCount + 1].Fighters;
                foreach (var monster in parsedMonsters)
                {
                    // monster.Id is used as the slot index into the next team's fighters, so it
                    // must be below that team's fighter count.
                    nextTeamMemebr[monster.Id].LogicFighterDate.Hp = monster.CurHealth;
                    nextTeamMemebr[monster.Id].LogicFighterDate.Ep = monster.CurEnergy;
                }
                //计算敌我总伤害
                for (int i = 1; i < teams.Count; i++)
                {
                    // The sum skips empty teams and counts only non-player fighters, giving the
                    // enemy HP before the fight. OnEndBattle(LJData) stores the matching
                    // after-fight sum.
                    if (teams[i].isEmptyTeam)
                    {
                        continue;
                    }
                    List<LJFighter> fighters = teams[i].Fighters;
                    foreach (var fighter in fighters)
                    {
                        //如果是敌人
                        if (fighter.IsPlayer == false)
                        {
                            preFightHp = preFightHp + fighter.LogicFighterDate.Hp;
                        }
                    }
                }
                //从当前的已出场的孩子中删除已经死掉的孩子
                var sendOutAndDead = nextTeamMemebr.FindAll(fighter => fighter.LogicFighterDate.Hp <= 0);
                //把已经出场的孩子的OrgIndexForAlliance全部设置好
                for (var i = 1 + allyCount; i < 4; i++)
                {
                    var members = teams[i].Fighters;
                    for (int j = 0; j < members.Count; j++)
                    {
                        // Original slot indexes are recorded before dead fighters are removed.
                        // This lets the end query report each remaining monster under its original
                        // slot.
                        members[j].LogicFighterDate.OrgIndexForAlliance = j;
                    }
                }
                // Removal comes after the HP sum, so dead monsters (HP at or below zero) were
                // already counted in preFightHp.
                foreach (var fighter in sendOutAndDead)
                {
                    nextTeamMemebr.Remove(fighter);
                }
                LJUIDataAllianceTuituData.Instance.PreMonFightHp = preFightHp;
            }
    }

        /// <summary>
        /// Drives the state machine once per frame. When the current state reports done, its
        /// OnStateEnd picks the next state, which is begun and installed. The initial loading state
        /// is never begun through here, and the Win and Lose states never report done, so the
        /// machine stays in them.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (battleState.OnStateUpdate())
            {
                BattleStateBase nextState = battleState.OnStateEnd();
                if (nextState != null)
                {
                    nextState.OnStateBegin();
                }

                battleState = nextState;
            }
        }

        /// <summary>
        /// Monster spawn point for a stand type. The centre is 10.5 units behind the anchor along
        /// forward and 2.5 units along right, offset by the table entry at index (x along right, y
        /// along forward). Stand types 0 to 4 pick RightPostion or RightPostionBoss1 to 4.
        /// </summary>
        Vector3 GetMonsterPosition(Transform t, int index, ushort standtype)
        {
            Vector3 bornPoint = t.position - t.forward * 21.0f * 0.5f + t.right * 5.0f * 0.5f; //中心点
            LogicBattleTool.Math.Vector2[] positions = null;
            if (standtype == 0)
            {
                positions = LogicBattleTool.BattleTool.Instance.RightPostion;
            }
            else if (standtype == 1)
            {
                positions = LogicBattleTool.BattleTool.Instance.RightPostionBoss1;
            }
            else if (standtype == 2)
            {
                positions = LogicBattleTool.BattleTool.Instance.RightPostionBoss2;
            }
            else if (standtype == 3)
            {
                positions = LogicBattleTool.BattleTool.Instance.RightPostionBoss3;
            }
            else if (standtype == 4)
            {
                positions = LogicBattleTool.BattleTool.Instance.RightPostionBoss4;
            }
            return bornPoint + t.right * positions[index].x + t.forward * positions[index].y;
        }

        /// <summary>
        /// Runs once when loading ends. It fills the progress bar, shows the battle panel, places
        /// every monster team at its wave anchor facing -right, then starts the player team's
        /// entry. Any exception is rethrown with the mission id added to its text.
        /// </summary>
        void OnAllFightersLoadOver()
        {
            //进度条更新
            levelLoading.SetProgress(1.0f);
            LJDtMissionTab misTab = missionCfg.GetTab(missionId) as LJDtMissionTab;
            try
            {
                if (misTab.IsBoss)
                {
                    LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PanelBattle, false, false, false);
                }
                else
                {
                    LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PanelBattle, false, false, false);
                }
                if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight && alliancePdt != null)
                {
                    // curIndex walks the live alliance teams, starting after the skipped ones,
                    // while j counts anchors from the first. With allyCount 1, teams[2] goes to
                    // battlePoint[0] and teams[3] to battlePoint[1].
                    int curIndex = curAllianceBattleIndex + 1; //当前该出场的英雄是第几位(0开始)

                    //Teams[0]为我方,[1-3]为3个可能的怪物队伍
                    for (int j = 1; j < teams.Count - curAllianceBattleIndex; j++)
                    {
                        for (int i = 0; i < teams[curIndex].Fighters.Count; i++)
                        {
                            // 计算怪物坐标
                            Vector3 position = battlePoint[j - 1].position - battlePoint[j - 1].forward * 5.0f * 0.5f + battlePoint[j - 1].right * LogicBattleTool.BattleTool.Instance.RightPostion[i].x + battlePoint[j - 1].forward * LogicBattleTool.BattleTool.Instance.RightPostion[i].y;
                            Vector3 forward = -battlePoint[j - 1].right;
                            if (misTab.IsBoss)
                            {
                                LJDtMonsterTeamTab monsterTeam = monsterTeamCfg.GetTab(misTab.MonsterGroupID[0]) as LJDtMonsterTeamTab;
                                if (monsterTeam != null)
                                {
                                    // Boss missions override the slot position with
                                    // RightPostionBoss5[j], indexed by anchor number rather than
                                    // slot, so all fighters of that team share one point.
                                    position = battlePoint[j - 1].position - battlePoint[j - 1].forward * 5.0f * 0.5f + battlePoint[j - 1].right * LogicBattleTool.BattleTool.Instance.RightPostionBoss5[j].x + battlePoint[j - 1].forward * LogicBattleTool.BattleTool.Instance.RightPostionBoss5[j].y;
                                }
                            }
                            // 设置坐标转向
                            if (teams[curIndex].Fighters[i].entity != null)
                            {
                                teams[curIndex].Fighters[i].entity.SetPosition(position.x, position.y, position.z);
                                teams[curIndex].Fighters[i].entity.SetForward(forward.x, forward.y, forward.z);
                            }
                        }
                        curIndex++;
                    }
                    // teams[0].InitBorn receives false for boss missions and true otherwise.
                    teams[0].InitBorn(!misTab.IsBoss);
                }
                else
                {
                    //A方开场向前移动直至第一波怪物刷出来
                    //逐渐拉近参战角色和怪物的距离
                    //B方几号位置上放了怪物
                    for (int j = 1; j < teams.Count; j++)
                    {
                        // Outside alliance fights, team j sits at battlePoint[j - 1] and fighter i
                        // at slot RightPostion[i], offset from a point 2.5 units behind the anchor
                        // along forward.
                        for (int i = 0; i < teams[j].Fighters.Count; i++)
                        {
                            // 计算怪物坐标
                            Vector3 position = battlePoint[j - 1].position - battlePoint[j - 1].forward * 5.0f * 0.5f + battlePoint[j - 1].right * LogicBattleTool.BattleTool.Instance.RightPostion[i].x + battlePoint[j - 1].forward * LogicBattleTool.BattleTool.Instance.RightPostion[i].y;
                            Vector3 forward = -battlePoint[j - 1].right;
                            if (misTab.IsBoss)
                            {
                                LJDtMonsterTeamTab monsterTeam = monsterTeamCfg.GetTab(misTab.MonsterGroupID[0]) as LJDtMonsterTeamTab;
                                if (monsterTeam != null)
                                {
                                    position = battlePoint[j - 1].position - battlePoint[j - 1].forward * 5.0f * 0.5f + battlePoint[j - 1].right * LogicBattleTool.BattleTool.Instance.RightPostionBoss5[j].x + battlePoint[j - 1].forward * LogicBattleTool.BattleTool.Instance.RightPostionBoss5[j].y;
                                }
                            }

                            // 设置坐标转向
                            if (teams[j].Fighters[i].entity != null)
                            {
                                teams[j].Fighters[i].entity.SetPosition(position.x, position.y, position.z);
                                teams[j].Fighters[i].entity.SetForward(forward.x, forward.y, forward.z);
                            }
                        }
                    }

                    //初始化英雄(Player和Boss单独处理)
                    teams[0].InitBorn(!misTab.IsBoss);
                }
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception("mission id = " + missionId + ex);
                throw newEx;
            }
           
            
        }

        /// <summary>
        /// True only when every fighter of every team exists and has an entity with a GameObj.
        /// Empty teams have no fighters and pass.
        /// </summary>
        bool IsAllFighterLoadOver()
        {
            bool bLoadOver = true;
            for (int i = 0; i < teams.Count; i++)
            {
                for (int j = 0; j < teams[i].Fighters.Count; j++)
                {
                    if (teams[i].Fighters[j] == null || teams[i].Fighters[j].entity == null || teams[i].Fighters[j].entity.GameObj == null)
                    {
                        bLoadOver = false;
                    }
                }
            }
            return bLoadOver;
        }

        /// <summary>
        /// Running totals shown in the fight UI. Each call adds to the sum and pushes the new
        /// total.
        /// </summary>
        public void OnDropMoney(int money)
        {
            allDropMoney += money;
            LJUIDataFight.Instance.SetMoney(allDropMoney);
        }

        public void OnDropItem(int itemCount)
        {
            allDropItems += itemCount;
            LJUIDataFight.Instance.SetMagicBox(allDropItems);
        }

        /// <summary>
        /// 初始化怪物
        /// </summary>
        /// <param name="id">怪物Id</param>
        /// <param name="battle">第几组队怪物 1=》第一组怪 0=》从索引开始  </param>
        public void InitMonsterFighter(int id, int battle, int index)
        {
            // Creates a monster fighter for team battle (one-based) at slot index, then gives it
            // its drops and gold. Monster ids with no table row add nothing.
            LJDtMonsterTab monsterTab = monsterCfg.GetTab(id) as LJDtMonsterTab;
            if (monsterTab != null)
            {
                LJFighter fighter = new LJFighter(LogicBattleTool.BattleTool.Instance.LoadMonster(id), monsterTab.ModelResId, index);
                fighter.InitMonster(monsterTab);
                fighter.TabId = monsterTab.Id;
                fighter.IsPlayer = false;
                teams[battle].Fighters.Add(fighter);
                //将掉落赋值给对应怪物
                for (int i = 0; i < dropIcons.Count; i++)
                {
                    // dropBattles holds zero-based waves, hence battle - 1. For example, a drop
                    // with wave 0 and slot 2 goes to the monster in teams[1] at slot 2.
                    if (dropBattles[i] == battle - 1)
                    {
                        if (dropIndexes[i] == index)
                        {
                            fighter.dropIcons.Add(dropIcons[i]);
                        }
                    }
                }
                // Outside alliance fights, a monster whose id equals bossId also gets every
                // bossDropIcons entry and bossMoney, on top of its monsterMoney share.
                if (id == bossId)
                {
                    //联盟的boss货币掉落不走这里,走ProcessAllianceDrops
                    if (LJUIHelperFight.Instance.FightType != LJFightType.AllianceFight)
                    {
                        for (int i = 0; i < bossDropIcons.Count; i++)
                        {
                            fighter.dropIcons.Add(bossDropIcons[i]);
                        }
                        //boss身上的金钱
                        fighter.dropMoney += bossMoney;
                    }
                }
                //怪物身上的金钱
                fighter.dropMoney += monsterMoney;

                AllFighter.Add(fighter);

                // Positions are set here only when battlePoint is already filled. Calls made from
                // OnSceneLoaded run before that, and OnAllFightersLoadOver places those monsters.
                // Boss monsters use RightPostionBoss5 indexed by wave number; others use
                // RightPostion indexed by slot.
                if (monsterTab.Boss)
                {
                    LJUIDataFight.Instance.nBossResID = monsterTab.ModelResId;


                    //将boss矫正下
                    if (battlePoint.Count > 0)
                    {
                        // 计算怪物坐标
                        Vector3 forward = -battlePoint[battle - 1].right;
                        Vector3 position = battlePoint[battle - 1].position - battlePoint[battle - 1].forward * 5.0f * 0.5f + battlePoint[battle - 1].right * LogicBattleTool.BattleTool.Instance.RightPostionBoss5[battle].x + battlePoint[battle - 1].forward * LogicBattleTool.BattleTool.Instance.RightPostionBoss5[battle].y;
                        // 设置坐标转向
                        if (teams[battle].Fighters[index].entity != null)
                        {
                            teams[battle].Fighters[index].entity.SetPosition(position.x, position.y, position.z);
                            teams[battle].Fighters[index].entity.SetForward(forward.x, forward.y, forward.z);
                        }
                    }
                }
                else
                {
                    if (battlePoint.Count > 0)
                    {
                        // 计算怪物坐标
                        Vector3 forward = -battlePoint[battle - 1].right;
                        Vector3 position = battlePoint[battle - 1].position - battlePoint[battle - 1].forward * 5.0f * 0.5f + battlePoint[battle - 1].right * LogicBattleTool.BattleTool.Instance.RightPostion[index].x + battlePoint[battle - 1].forward * LogicBattleTool.BattleTool.Instance.RightPostion[index].y;
                        // 设置坐标转向
                        if (teams[battle].Fighters[index].entity != null)
                        {
                            teams[battle].Fighters[index].entity.SetPosition(position.x, position.y, position.z);
                            teams[battle].Fighters[index].entity.SetForward(forward.x, forward.y, forward.z);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reply handler for the end-of-fight query, also called with null for record replays. It
        /// shows the result panel, sends analytics events and captures the screen. It also reports
        /// a mismatch when the client's outcome disagrees with the server's.
        /// </summary>
        void OnEndBattle(LJData data)
        {
            if (data is LJDtPVEFight || data is LJDtAllianceTuitu || data == null)
            {
                //战斗结果
                LJWarResult result = LJWarResult.Success;
                if (data is LJDtPVEFight)//PVE
                {
                    LJDtPVEFight r = data as LJDtPVEFight;
                    result = r.WarResult;
                }
                else if (data is LJDtAllianceTuitu)
                {
                    LJDtAllianceTuitu r = (LJDtAllianceTuitu)data;
                    result = r.WarResult;
                    //计算敌人总伤害
                    long postMonsterFightHp = 0;
                    // Sums the remaining enemy HP over non-empty teams, the after-fight
                    // counterpart of PreMonFightHp set in OnSceneLoaded.
                    for (int i = 1; i < teams.Count; i++)
                    {
                        if (teams[i].isEmptyTeam)
                        {
                            continue;
                        }
                        List<LJFighter> fighters = teams[i].Fighters;
                        foreach (var fighter in fighters)
                        {
                            //如果是敌人
                            if (fighter.IsPlayer == false)
                            {
                                postMonsterFightHp = postMonsterFightHp + fighter.LogicFighterDate.Hp;
                            }
                        }
                    }
                    LJUIDataAllianceTuituData.Instance.PostMonFightHp = postMonsterFightHp;
                    // By the time this reply arrives, the win or lose state has already stepped
                    // CurBattleRound back by one, so this is the wave just fought.
                    LJUIDataAllianceTuituData.Instance.BattleEndRound = CurBattleRound;
                    
                    LJUIDataAllianceTuituData.Instance.TotalDamage = r.Damage;
                    LJUIDataAllianceTuituData.Instance.GetMoney = r.GetMoney;
                    LJUIDataAllianceTuituData.Instance.DropBox = LJRewardBoxManager.Instance.battleBoxDropList;
                }
                else if(isRecordBattle)
                {
                    // With null data in a record replay, it asks to fight again and skips the
                    // panels, analytics and mismatch check.
                    LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);
                    return;
                }


                // Alliance fights always show their own result panel. Other fights choose the
                // treasure UI or the defeat UI from the server's result.
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJFightUI.UIFight));
                if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                {
                    LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.AllianceFightResult);
                }
                else if (result == LJWarResult.Success) //胜利
                {
                    // Missions up to the shown id get an extra numbered event, and every mission
                    // reports completion under its name.
                    if (missionId <= 2106)
                    {
                        int dataId = 800000 + missionId; //某次关卡（标记信息）
                        LJTalkingDataShareSdkScript.Instance.OnEvent(dataId.ToString() + "-攻打战斗胜利", null);
                    }
                    LJTalkingDataShareSdkScript.Instance.OnCompleted("关卡" + missionId); //完成某个关卡
                    UpsightSDK.Instance.OnMissionComplete(LJFightType.PveFight,"win",missionId,false);
                    LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                    arg.IsModel = true;
                    arg.IsCloseAuto = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJFightUI.UITreasure, arg));
                }
                else    //失败
                {
                    if (missionId <= 1106)
                    {
                        int dataId = 900000 + missionId; //某次关卡（标记信息）
                        LJTalkingDataShareSdkScript.Instance.OnEvent(dataId.ToString() + "-攻打战斗失败", null);
                    }
                    LJTalkingDataShareSdkScript.Instance.OnFaild("关卡" + missionId, "战斗在第" + curBattleIndex); //某个关卡失败

                    UpsightSDK.Instance.OnMissionComplete(LJFightType.PveFight, "lose",missionId,false);
                    //显示卡牌界面，提示战斗失败
                    LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                    arg.IsModel = true;
                    arg.IsCloseAuto = false;
                    arg.IsShowFullBack = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJFightUI.UIDefeat, arg));
                }
                GetScreenPicture();

                // Mismatch check, skipped while clientResult is NONE. It fires when the server
                // says success but the client did not win, or the server says fail but the client
                // won; client time-outs and losses both count as not winning.
                if ((clientResult != BattleResult.NONE && result == LJWarResult.Success && clientResult != BattleResult.WIN) ||
                    (clientResult != BattleResult.NONE && result == LJWarResult.Fail && clientResult == BattleResult.WIN))
                {
                    string str = "PVEBattle Lose  :missionId=" + missionId;
                    // The report lists each hero's id, equipment ids, and skill ids with levels.
                    for (int i = 0; i < battleHeros.Count; i++)
                    {
                        str += "heroid=" + battleHeros[i].Id;
                        str += "Equips { ";
                        foreach (var eqipment in battleHeros[i].Eqipments)
                        {
                            str += "id=" + eqipment.Value.Id;
                        }
                        str += " } ";
                        str += "Skills { ";
                        foreach (var skill in battleHeros[i].Skills)
                        {
                            str += "id=" + skill.Value.Id + "level="+ skill.Value.Level;
                        }
                        str += " } ";
                    }
                    LJCatchCrash.PostBug(str, false);
                    UpsightSDK.Instance.ErrorUpload(string.Empty, UpsightSDK.CrashType.out_of_sync_battle_result);
                }
            }
        }





        /// <summary>
        /// Destroys every fighter, clears teams, unloads the win sound and sets the listed
        /// per-fight lists to null.
        /// </summary>
        public override void DestroyResource()
        {
            base.DestroyResource();

            for (int i = 0; i < teams.Count; i++)
            {
                if (teams[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < teams[i].Fighters.Count; j++)
                {
                    if (teams[i].Fighters[j] != null)
                    {
                        teams[i].Fighters[j].Destroy();
                        // Each slot is nulled after Destroy so a later pass skips it.
                        teams[i].Fighters[j] = null;
                    }
                }
            }
            teams.Clear();

            if (LJRewardBoxManager.Instance != null)
            {
                LJRewardBoxManager.Instance.DestroyResource();
            }

            if (winSound != null)
            {
                winSound.Unload(false);
            }

            if (battlePoint != null)
            {
                battlePoint.Clear();
                battlePoint = null;
            }

            if (battlePlayerPoint != null)
            {
                battlePlayerPoint.Clear();
                battlePlayerPoint = null;
            }


            if (battleHeros != null)
            {
                battleHeros.Clear();
                battleHeros = null;
            }


            if (dropIcons != null)
            {
                dropIcons.Clear();
                dropIcons = null;
            }

            if (dropBattles != null)
            {
                dropBattles.Clear();
                dropBattles = null;
            }

            if (dropIndexes != null)
            {
                dropIndexes.Clear();
                dropIndexes = null;
            }

            if (bossDropIcons != null)
            {
                bossDropIcons.Clear();
                bossDropIcons = null;
            }
            //3D模型的释放通过AssetBundle的Unload实现
            if (heroDemage != null)
            {
                heroDemage.Clear();
                heroDemage = null;
            }

            if (monsterDemage != null)
            {
                monsterDemage.Clear();
                monsterDemage = null;
            }
            if (monsterId != null)
            {
                monsterId.Clear();
                monsterId = null;
            }
        }


        /// <summary>
        /// Fills the end query for regular and alliance fights from the current fighters, pushes
        /// damage to the UI and scores stars. It also stores the client outcome in clientResult for
        /// the mismatch check in OnEndBattle(LJData).
        /// </summary>
        void OnEndBattle(LJDtPVEFight.QPEnd param, BattleResult win)
        {
            //生命
            param.HeroRebirth = new List<bool>();
            param.HeroHp = new List<int>();
            param.HeroEp = new List<ushort>();
            param.MonsterHp = new List<int>();
            param.MonsterEp = new List<ushort>();
            param.HeroIndex = new List<ushort>();
            param.MonsterIndex = new List<ushort>();
            int deadCount = 0;
            // Hero entries are parallel lists in teams[0] order, with OrgIndex giving each hero's
            // original index.
            for (int i = 0; i < teams[0].Fighters.Count; i++)
            {
                param.HeroHp.Add(teams[0].Fighters[i].LogicFighterDate.Hp);
                param.HeroEp.Add((ushort)teams[0].Fighters[i].LogicFighterDate.Ep);
                param.HeroRebirth.Add(teams[0].Fighters[i].LogicFighterDate.IsRebirth);
                var index = (ushort)teams[0].Fighters[i].LogicFighterDate.OrgIndex;
                param.HeroIndex.Add(index);

                // deadCount drives the star score below.
                if (teams[0].Fighters[i].LogicFighterDate.IsDead) {
                    deadCount++;
                }
                // The alliance end query also carries each hero's AttackDemage, in the same order
                // as the other hero lists.
                if (param is LJDtAllianceTuitu.QPAllianceTuituFightEnd)
                {
                    LJDtAllianceTuitu.QPAllianceTuituFightEnd qp = (LJDtAllianceTuitu.QPAllianceTuituFightEnd)param;
                    if (qp.Damage == null)
                    {
                        qp.Damage = new List<int>();
                    }
                    qp.Damage.Add(teams[0].Fighters[i].LogicFighterDate.AttackDemage);
                }
            }
            // Runs after BattleStateBattle.OnStateEnd has advanced the round, so
            // teams[CurBattleRound] is the team just fought. Alliance monsters report
            // OrgIndexForAlliance, their slot from before dead fighters were removed.
            if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                for (int i = 0; i < teams[this.CurBattleRound].Fighters.Count; i++)
                {
                    param.MonsterHp.Add(teams[this.CurBattleRound].Fighters[i].LogicFighterDate.Hp);
                    param.MonsterEp.Add((ushort)teams[this.CurBattleRound].Fighters[i].LogicFighterDate.Ep);
                    var index = (ushort)teams[this.CurBattleRound].Fighters[i].LogicFighterDate.OrgIndexForAlliance;
                    param.MonsterIndex.Add(index);
                }
            }
            else
            {
                for (int i = 0; i < teams[this.CurBattleRound].Fighters.Count; i++)
                {
                    param.MonsterHp.Add(teams[this.CurBattleRound].Fighters[i].LogicFighterDate.Hp);
                    param.MonsterEp.Add((ushort)teams[this.CurBattleRound].Fighters[i].LogicFighterDate.Ep);
                    param.MonsterIndex.Add((ushort)teams[this.CurBattleRound].Fighters[i].LogicFighterDate.OrgIndex);
                }
            }

            //设置角色对目标的伤害
            for (int i = 0; i < heroDemage.Count; i++)
            {
                LJUIDataFight.Instance.SetChallengerHeroDamage(i, heroDemage[i]);
            }
            for (int i = 0; i < monsterDemage.Count; i++)
            {
                if (i < monsterId.Count && i < monsterDemage.Count)
                {
                    LJUIDataFight.Instance.SetDefenderHeroDamage(i, monsterDemage[i]);
                }
            }
            // Stars on a win depend on dead heroes: none gives 3, one gives 2, and two or more
            // give 1. A loss or time-out scores 0, and only a time-out sets IsTimeOut.
            if (win == BattleResult.WIN)
            {
                if (deadCount == 0)
                {
                    param.StarCount = 3;
                }
                else if (deadCount == 1)
                {
                    param.StarCount = 2;
                }
                else
                {
                    param.StarCount = 1;
                }
                param.IsTimeOut = false;
            }
            else if (win == BattleResult.LOSE)
            {
                param.StarCount = 0;
                param.IsTimeOut = false;
            }
            else if (win == BattleResult.TIMEEND)
            {
                param.IsTimeOut = true;
                param.StarCount = 0;
            }
            // The per-wave inputs gathered in OnEndSingleBattle go with the query, along with
            // whether each item slot changed from its start value.
            param.FireSkillInput = playerSkillInput;
            param.AutoBattleInput = autoBattleInput;
            param.ClickItemInput = playerClickItemInput;
            param.ClickDropItemInput = playerClickDropItemInput;
            param.UsePos1 = Item1Used;
            param.UsePos2 = Item2Used;
            param.Refresh = true;
            clientResult = win;
        }

        /// <summary>
        /// Activity-fight version of the end query. It sends the same hero, monster, damage and
        /// star data, plus the activity type and level picked in the everyday-activity UI data.
        /// </summary>
        void OnEndBattleActivity(LJDtPVEFight.QPActivityFightEnd param, BattleResult win)
        {
            //生命
            param.HeroRebirth = new List<bool>();
            param.HeroHp = new List<int>();
            param.HeroEp = new List<ushort>();
            param.MonsterHp = new List<int>();
            param.MonsterEp = new List<ushort>();
            param.HeroIndex = new List<ushort>();
            param.MonsterIndex = new List<ushort>();

            int deadCount = 0;
            for (int i = 0; i < teams[0].Fighters.Count; i++)
            {
                param.HeroHp.Add(teams[0].Fighters[i].LogicFighterDate.Hp);
                param.HeroEp.Add((ushort)teams[0].Fighters[i].LogicFighterDate.Ep);
                param.HeroRebirth.Add(teams[0].Fighters[i].LogicFighterDate.IsRebirth);
                param.HeroIndex.Add((ushort)teams[0].Fighters[i].LogicFighterDate.OrgIndex);

                if (teams[0].Fighters[i].LogicFighterDate.IsDead)
                {
                    deadCount++;
                }
            }
            for (int i = 0; i < teams[this.CurBattleRound].Fighters.Count; i++)
            {
                param.MonsterHp.Add(teams[this.CurBattleRound].Fighters[i].LogicFighterDate.Hp);
                param.MonsterEp.Add((ushort)teams[this.CurBattleRound].Fighters[i].LogicFighterDate.Ep);
                param.MonsterIndex.Add((ushort)teams[this.CurBattleRound].Fighters[i].LogicFighterDate.OrgIndex);
            }

            //设置角色对目标的伤害
            for (int i = 0; i < heroDemage.Count; i++)
            {
                LJUIDataFight.Instance.SetChallengerHeroDamage(i, heroDemage[i]);
            }
            for (int i = 0; i < monsterDemage.Count; i++)
            {
                LJUIDataFight.Instance.SetDefenderHeroDamage(i, monsterDemage[i]);
            }
            if (win == LogicBattleTool.BattleResult.WIN)
            {
                if (deadCount == 0)
                {
                    param.StarCount = 3;
                }
                else if (deadCount == 1)
                {
                    param.StarCount = 2;
                }
                else
                {
                    param.StarCount = 1;
                }
                param.IsTimeOut = false;
            }
            else if (win == LogicBattleTool.BattleResult.LOSE)
            {
                param.StarCount = 0;
                param.IsTimeOut = false;
            }
            else if (win == LogicBattleTool.BattleResult.TIMEEND)
            {
                param.IsTimeOut = true;
                param.StarCount = 0;
            }
            param.FireSkillInput = playerSkillInput;
            param.AutoBattleInput = autoBattleInput;
            param.ClickItemInput = playerClickItemInput;
            param.ClickDropItemInput = playerClickDropItemInput;
            param.UsePos1 = Item1Used;
            param.UsePos2 = Item2Used;
            param.Refresh = true;
            // Reads the activity at clickActivityIndex, which must be a valid index into the
            // activities list.
            ActivityUIData activityData = LJUIDataEveryday.Instance.activities[LJUIDataEveryday.Instance.clickActivityIndex];
            param.FightType = activityData.ActivityType;
            param.Level = LJUIDataEveryday.Instance.clickLevelIndex;

            clientResult = win;
        }

        /// <summary>
        /// Returns CurBattleRound, so alliance fights get the alliance counter.
        /// </summary>
        public int GetCurBattleIndex()
        {
            return CurBattleRound;
        }

        private void OnBeginSingleBattle()
        {
            LJUIDataFight.Instance.SetFightStart();
        }

        /// <summary>
        /// Closes one wave. It ends the logic battle and its wrapper, notifies every player fighter
        /// and the team just fought (now teams[CurBattleRound]), appends this wave's inputs and
        /// takes over the item ids left in the logic battle.
        /// </summary>
        private void OnEndSingleBattle(LJSingleBattle single)
        {
            single.Battle.OnBattleEnd();
            single.OnBattleEnd();
            LJRewardBoxManager.Instance.OnBattleEnd();
            for (int i = teams[0].Fighters.Count - 1; i >= 0; i--)
            {
                teams[0].Fighters[i].OnFightEnd();
            }
            for (int i = 0; i < teams[CurBattleRound].Fighters.Count; i++)
            {
                teams[CurBattleRound].Fighters[i].OnFightEnd();
            }
            // Inputs are stored as one entry per wave, in wave order, for the end query.
            playerSkillInput.Add(single.PlayerInput);
            autoBattleInput.Add(single.AutoBattle);
            playerClickItemInput.Add(single.PlayerClickItem);
            playerClickDropItemInput.Add(single.PlayerClickDropItem);
            //道具使用情况
            int item1 = single.Battle.Item1 != null ? single.Battle.Item1.Id : 0;
            int item2 = single.Battle.Item2 != null ? single.Battle.Item2.Id : 0;
            // An empty slot counts as id 0. ItemNUsed becomes true once the current id differs
            // from StartItemN, and nothing here sets it back.
            if (Item1 != item1)
            {
                Item1 = item1;
            }
            if (Item2 != item2)
            {
                Item2 = item2;
            }
            if (StartItem1 != item1)
            {
                Item1Used = true;
            }
            if (StartItem2 != item2)
            {
                Item2Used = true;
            }
            LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Disbale);
            LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Disbale);
        }

        #region 状态机状态定义

        /// <summary>
        /// 状态定义:状态基类
        /// </summary>
        public abstract class BattleStateBase
        {
            /// <summary>
            /// Set by the LJPVEBattle constructor; every state reads battle data through it.
            /// </summary>
            public static LJPVEBattle Instance;
            /// <summary>
            /// Time.time at OnStateBegin; the states measure their timers from it.
            /// </summary>
            protected float StateBeginTime;

            /// <summary>
            /// Contract: OnStateBegin runs when the state is installed, OnStateUpdate runs every
            /// frame and returns true when the state is done, and OnStateEnd returns the next
            /// state.
            /// </summary>
            public abstract void OnStateBegin();
            public abstract bool OnStateUpdate();
            public abstract BattleStateBase OnStateEnd();

            protected BattleStateBase()
            {
                StateBeginTime = 0;
            }


            /// <summary>
            /// Runs UpdateBattleEnd on every fighter of every team and on summoned fighters. The
            /// non-fighting states call it each frame so fighters keep updating between waves.
            /// </summary>
            protected void UpdateDead()
            {
                //更新死亡英雄
                for (int i = 0; i < Instance.teams.Count; i++)
                {
                    if (Instance.teams[i] == null && Instance.teams[i].Fighters == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < Instance.teams[i].Fighters.Count; j++)
                    {
                        if (Instance.teams[i].Fighters[j] != null)
                        {
                            Instance.teams[i].Fighters[j].UpdateBattleEnd();
                        }
                    }
                }
                for (int i = 0; i < Instance.summonFighters.Count; i++)
                {
                    Instance.summonFighters[i].UpdateBattleEnd();
                }
            }
        }

        /// <summary>
        /// 状态定义: 加载场景和战斗人物
        /// </summary>
        public class BattleStateLoading : BattleStateBase
        {
            public BattleStateLoading()
            {

            }

            /// <summary>
            /// Not called for the initial loading state, because Update only begins states that
            /// follow another one.
            /// </summary>
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
            }

            /// <summary>
            /// Waits until the scene is loaded and every fighter has a GameObj.
            /// </summary>
            public override bool OnStateUpdate()
            {
                //检测场景和3D模型是否加载好了
                if (Instance.SceneLoad && Instance.IsAllFighterLoadOver())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Places the monsters and starts the heroes' entry before handing over to the move
            /// state.
            /// </summary>
            public override BattleStateBase OnStateEnd()
            {
                Instance.OnAllFightersLoadOver();
                return new BattleStateMove();
            }
        }

        /// <summary>
        /// 状态定义:我方英雄进场,进场完毕以后升至战斗中间
        /// </summary>
        public class BattleStateMove : BattleStateBase
        {
            /// <summary>
            /// Move timing in seconds after OnStateBegin. Boss missions play the birth animation on
            /// the first fighter of teams[1] after mfDelayTime and can finish only after
            /// mAppearTime; non-boss missions skip both.
            /// </summary>
            private bool mfAppear = false;
            private float mAppearTime = 5.0f;
            private bool mbDisplay = true;
            private float mfDelayTime = 2.0f;
            private LJBhvKeepFollow _follow;
            bool isBossBattle;
            //暂停时间
            private float mPauseTime = 1.5f;
            /// <summary>
            /// In boss missions the player team stops moving between mPauseTime and mRestartTime.
            /// </summary>
            private float mRestartTime = 4.0f;
            private LJSound bossSound;
            public BattleStateMove()
            {

            }

            /// <summary>
            /// Enables movement on player teams. For boss missions it also plays the camera clip
            /// and loads the boss sound, which plays from its load callback.
            /// </summary>
            public override void OnStateBegin()
            {

                StateBeginTime = Time.time;


                // 战斗开始通知自己的角色入场，不是召唤或者复活出来的
                foreach (LJBattleTeam teams in Instance.teams)
                {
                    if (teams.IsPlayer)
                    {
                        teams.EnableTeamMove();
                    }
                }
                LJDtMissionTab misTab = Instance.missionCfg.GetTab(Instance.missionId) as LJDtMissionTab;
                isBossBattle = misTab.IsBoss;
                if (isBossBattle)
                {
                    if (Instance.mAnimator != null)
                    {
                        Instance.mAnimator.Play("boss_001");
                    }
                    // The first id in MonsterGroupID is looked up in the monster table to find the
                    // boss sound.
                    int monsterTabId = misTab.MonsterGroupID[0];
                    LJDtMonsterTab bossTab = Instance.monsterCfg.GetTab(monsterTabId) as LJDtMonsterTab;
                    if (bossTab != null)
                    {
                        int bossSoundTab = bossTab.BossSound;
                        bossSound = new LJSound();
                        bossSound.Load(bossSoundTab, OnBossSoundLoad);
                    }
                }
                else
                {
                    // Non-boss missions can finish as soon as the player team stops.
                    mfAppear = true;
                    mbDisplay = false;
                }

                
            }

            void OnBossSoundLoad()
            {
                bossSound.Play();
            }

            /// <summary>
            /// Finishes when the first player team found has stopped moving and the appear time has
            /// passed; for example, a boss mission cannot finish before 5 seconds.
            /// </summary>
            public override bool OnStateUpdate()
            {
                UpdateDead();
                if (Time.time - StateBeginTime > mfDelayTime && mbDisplay)
                {
                    
                    Instance.teams[1].Fighters[0].PlayAnimation("birth", 1, 1.0f, FighterAnimationLayer.Skill);

                    mbDisplay = false;
                }
                if (Time.time - StateBeginTime > mAppearTime)
                {
                    mfAppear = true;
                }
                foreach (LJBattleTeam teams in Instance.teams)
                {
                    if (teams.isEmptyTeam)
                    {
                        continue;
                    }
                    if (teams.IsPlayer)
                    {
                        if (isBossBattle)
                        {
                            // Boss example: movement runs for the first 1.5 seconds, halts until 4
                            // seconds, then resumes.
                            if (Time.time - StateBeginTime < mPauseTime || Time.time - StateBeginTime > mRestartTime)
                            {
                                teams.UpdateMove();
                            }
                        }
                        else
                        {
                            teams.UpdateMove();
                        }

                        var c = teams.IsTeamMoving();

                        // Returns from inside the loop, so only the first non-empty player team
                        // decides.
                        return (!teams.IsTeamMoving() && mfAppear);
                    }
                }
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                return new BattleStateBattleReady();
            }
        }

        /// <summary>
        /// 状态定义:跑到战场点
        /// </summary>
        public class BattleStateBattleReady : BattleStateBase
        {

            /// <summary>
            /// Start positions of teams[0] fighters in team order. They are captured in
            /// OnStateBegin and used as the lerp start.
            /// </summary>
            List<Vector3> position = new List<Vector3>();


            List<LJFighter> fighters = new List<LJFighter>();


            /// <summary>
            /// Run duration, recomputed in OnStateBegin from distance divided by readySpeed.
            /// </summary>
            private float readyTime = 1.0f;
            private static readonly float readySpeed = 5.5f;

            public BattleStateBattleReady()
            {

            }

            /// <summary>
            /// Collects the player fighters sorted by StandPosition and turns each alive one toward
            /// its target for this wave. It then starts the run animation and sets the run time and
            /// camera.
            /// </summary>
            public override void OnStateBegin()
            {
                LJDtMissionTab misTab = Instance.missionCfg.GetTab(Instance.missionId) as LJDtMissionTab;
                StateBeginTime = Time.time;
                Vector3 p = Vector3.zero;
                bool bfind = false;
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    position.Add(Instance.teams[0].Fighters[i].entity.GetPosition());
                    // p becomes the position of the first alive fighter in team order.
                    if (!bfind)
                    {
                        if (!Instance.teams[0].Fighters[i].IsDead)
                        {
                            p = position[i];
                            bfind = true;
                        }
                    }
                }
                foreach (LJBattleTeam teams in Instance.teams)
                {
                    if (teams.isEmptyTeam)
                    {
                        continue;
                    }
                    if (teams.IsPlayer)
                    {
                        foreach (LJFighter fighter in teams.Fighters)
                        {
                            fighters.Add(fighter);
                        }
                    }
                }

                for (int i = 0; i < fighters.Count - 1; i++)
                {
                    for (int j = 0; j < fighters.Count - i - 1; j++)
                    {
                        if (fighters[j].StandPosition > fighters[j + 1].StandPosition)
                        {
                            LJFighter temp = fighters[j];
                            fighters[j] = fighters[j + 1];
                            fighters[j + 1] = temp;
                        }
                    }
                }

                for (int i = 0; i < fighters.Count; i++)
                {

                    if (fighters[i].IsDead || fighters[i].entity == null)
                    {
                        continue;
                    }
                    // Dead fighters and those without an entity are skipped and stay where they
                    // are.
                    fighters[i].entity.SetPosition(position[i].x, position[i].y, position[i].z);
                    // Each fighter heads to battlePlayerPoint[curBattleIndex][PositionId - 1], so
                    // PositionId is one-based.
                    Vector3 forward = Instance.battlePlayerPoint[Instance.curBattleIndex][fighters[i].PositionId - 1] - position[i];
                    forward = forward.normalized;
                    fighters[i].entity.SetForward(forward.x, forward.y, forward.z);
                    fighters[i].PlayAnimation("run", 2, 1.1f, FighterAnimationLayer.Run);
                }
                Vector3 po = Instance.battlePlayerPoint[Instance.curBattleIndex][fighters[0].PositionId - 1];
                // The run time uses the first alive fighter's start and the first sorted fighter's
                // target. For example, 11 units at 5.5 units per second gives 2 seconds.
                readyTime = (po - p).magnitude / readySpeed;
                if (!misTab.IsBoss)
                {
                    //镜头动画
                    Transform t = Instance.battlePoint[Instance.curBattleIndex];
                    Instance.teams[0].LookAtBattle(true, t.position + (t.right * 21.0f * 0.5f));
                }

                // The progress label counts waves from one, so CurBattleRound 0 of 3 shows 1/3.
                LJUIDataFight.Instance.SetProgress(Instance.CurBattleRound, string.Format("{0}/{1}", Instance.CurBattleRound + 1, Instance.battleCount),misTab.MissionType);
            }

            public override bool OnStateUpdate()
            {

                // When the run time is up, alive fighters snap to their exact targets and the
                // state ends.
                if (Time.time - StateBeginTime > readyTime)
                {
                    for (int i = 0; i < fighters.Count; i++)
                    {

                        if (fighters[i].IsDead || fighters[i].entity == null)
                        {
                            continue;
                        }
                        Vector3 p = Instance.battlePlayerPoint[Instance.curBattleIndex][fighters[i].PositionId - 1];
                        fighters[i].entity.SetPosition(p.x, p.y, p.z);
                    }

                    return true;
                }

                for (int i = 0; i < fighters.Count; i++)
                {

                    if (fighters[i].IsDead || fighters[i].entity == null)
                    {
                        continue;
                    }
                    Vector3 p = Instance.battlePlayerPoint[Instance.curBattleIndex][fighters[i].PositionId - 1];
                    // Each frame the position is interpolated by the elapsed fraction of
                    // readyTime.
                    p = Vector3.Lerp(position[fighters[i].PositionId - 1], p, (Time.time - StateBeginTime) / readyTime);
                    RaycastHit hitInfo;
                    // A ray cast straight down from 2 units above the point, up to 10 units,
                    // against layer 13 only, sets the height to the ground hit. Without a hit the
                    // interpolated height is kept.
                    if (Physics.Raycast(new Ray(p + Vector3.up * 2.0f, Vector3.down), out hitInfo, 10, 1 << 13))
                    {
                        fighters[i].entity.SetPosition(p.x, hitInfo.point.y, p.z);
                    }
                    else
                    {
                        fighters[i].entity.SetPosition(p.x, p.y, p.z);
                    }
                    fighters[i].UpdateRunEffect();
                }
                return false;
            }

            /// <summary>
            /// Stops the run effects. For boss missions it sets the battle camera from the boss
            /// monster's PveCameraHeight and frames the fight before the battle state begins.
            /// </summary>
            public override BattleStateBase OnStateEnd()
            {
                for (int i = 0; i < fighters.Count; i++)
                {
                    fighters[i].DisableRunEffect();
                }

                LJDtMissionTab misTab = Instance.missionCfg.GetTab(Instance.missionId) as LJDtMissionTab;
                if(misTab.IsBoss)
                {
                    int monsterTabId = Instance.monsterId[0];
                    LJDtMonsterTab monsterItem = Instance.monsterCfg.GetTab(monsterTabId) as LJDtMonsterTab;
                    if(monsterItem != null && !String.IsNullOrEmpty(monsterItem.PveCameraDis) &&
                        !String.IsNullOrEmpty(monsterItem.PveCameraHeight))
                    {
                        // PveCameraHeight is parsed as a list of at least three ints: the first is
                        // the camera height, and the next two go to SetCameraParamHeight.
                        // PveCameraDis is only checked for being non-empty.
                        List<int> e = LJStringConverter.StringToList<int>(monsterItem.PveCameraHeight);
                        GameObject cameraObj = GameObject.Find("BattleCamera");
                        LJBhvKeepFollow cameraBehaviour = cameraObj.GetComponent<LJBhvKeepFollow>();
                        
                        cameraBehaviour.SetCameraParamHeight(e[1], e[2]);
                        cameraBehaviour.SetCameraHeight(e[0]);
                    }
                    //镜头动画
                    GameObject go = GameObject.Find("BattleCamera");
                    // The camera is framed on a point 20 units ahead along its forward axis,
                    // keeping its current rotation.
                    Vector3 _pos = go.transform.TransformPoint(Vector3.forward * 20.0f);
                    Quaternion _rot = go.transform.rotation;
                    LJBhvKeepFollow bp = go.GetComponent<LJBhvKeepFollow>();
                    bp.InitForPveBoss(_pos, _rot);
                }
                return new BattleStateBattle();
            }
        }

        /// <summary>
        /// 状态定义:战场状态
        /// </summary>
        public class BattleStateBattle : BattleStateBase
        {
            LJSingleBattle single;
            bool isWin = false;
            bool isEnd = false;
            bool isTimeEnd = false;

            public BattleStateBattle()
            {

            }

            /// <summary>
            /// Builds one wave's LogicBattle. It picks the battle type, adds the heroes and the
            /// current monster team, carries alliance time over, sets items and drops, and wraps
            /// the result in an LJSingleBattle that is fed recorded inputs during replays.
            /// Exceptions are rethrown with the mission id.
            /// </summary>
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                LogicBattle battle = null;
                LJDtMissionTab misTab = Instance.missionCfg.GetTab(Instance.missionId) as LJDtMissionTab;
                // Battle type: boss missions use AllianceBoss or BOSS. Otherwise Elite missions
                // get EliteFuben, checked before alliance fights get AllianceNormal, and
                // everything else gets NORMAL.
                try
                {
                    //获得敌我双方名称设置
                    if (misTab.IsBoss)
                    {
                        if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                        {
                            battle = new LogicBattle(BattleType.AllianceBoss, Instance.random, BattleTool.Instance);
                        }
                        else
                        {
                            battle = new LogicBattle(BattleType.BOSS, Instance.random, BattleTool.Instance);
                        }
                    }
                    else
                    {
                        if (misTab.MissionType == (int)TermMissionType.Elite)
                        {
                            battle = new LogicBattle(BattleType.EliteFuben, Instance.random, BattleTool.Instance);
                        }
                        else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                        {
                            battle = new LogicBattle(BattleType.AllianceNormal, Instance.random, BattleTool.Instance);
                        }
                        else
                        {
                            battle = new LogicBattle(BattleType.NORMAL, Instance.random, BattleTool.Instance);
                        }
                    }
                    //镜头动画
                    Transform t = Instance.battlePoint[Instance.curBattleIndex];
                    // 攻击boss时不执行此操作
                    if (!misTab.IsBoss)
                    {
                        Instance.teams[0].LookAtBattle(true, t.position + (t.right * 21.0f * 0.5f));
                    }
                    for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                    {
                        LJDtMissionTab missionTab = Instance.missionCfg.GetTab(Instance.missionId) as LJDtMissionTab;
                        if (missionTab.IsBoss)
                        {
                            //获取玩家站位
                            LJDtMonsterTeamTab monsterTab = Instance.monsterTeamCfg.GetTab(missionTab.MonsterGroupID[0]) as LJDtMonsterTeamTab;
                            // Heroes are added with FIRST on the first wave and REINIT after it.
                            // Boss missions also pass the stand type from the first monster group.
                            battle.AddFighter(Instance.teams[0].Fighters[i].LogicFighterDate, true, Instance.curBattleIndex == 0 ? AddFighterType.FIRST : AddFighterType.REINIT, monsterTab.PlayerStandPositionType);
                        }
                        else
                        {
                            battle.AddFighter(Instance.teams[0].Fighters[i].LogicFighterDate, true, Instance.curBattleIndex == 0 ? AddFighterType.FIRST : AddFighterType.REINIT);
                        }
                        Instance.teams[0].Fighters[i].OnFightBegin();
                    }
                    // The monster team is teams[CurBattleRound + 1], and an empty team adds no
                    // fighters.
                    for (int i = 0; i < Instance.teams[Instance.CurBattleRound + 1].Fighters.Count; i++)
                    {
                        LJDtMissionTab missionTab = Instance.missionCfg.GetTab(Instance.missionId) as LJDtMissionTab;
                        if (missionTab.IsBoss)
                        {
                            //获取怪物站位
                            LJDtMonsterTeamTab monsterTab = Instance.monsterTeamCfg.GetTab(missionTab.MonsterGroupID[0]) as LJDtMonsterTeamTab;
                            if(Instance.teams[Instance.CurBattleRound + 1].isEmptyTeam == true)
                            {
                                continue;
                            }
                            battle.AddFighter(Instance.teams[Instance.CurBattleRound + 1].Fighters[i].LogicFighterDate, false, AddFighterType.FIRST, monsterTab.StandPositionType);
                            Instance.teams[Instance.CurBattleRound + 1].Fighters[i].OnFightBegin();
                        }
                        else
                        {
                            if (Instance.teams[Instance.CurBattleRound + 1].isEmptyTeam == true)
                            {
                                continue;
                            }
                            battle.AddFighter(Instance.teams[Instance.CurBattleRound + 1].Fighters[i].LogicFighterDate, false, AddFighterType.FIRST);
                            Instance.teams[Instance.CurBattleRound + 1].Fighters[i].OnFightBegin();
                        }
                    }
                    // Alliance waves with time left over from the previous wave keep that clock
                    // instead of starting a fresh one.
                    if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight && Instance.allianceLastFightTime > 0.0f)
                    {
                        battle.battleTime = Instance.allianceLastFightTime;
                    }
                    battle.SetItem(Instance.Item1, Instance.Item2);
                    //设置道具初始化数量
                    LJUIDataFight.Instance.SetItemInit(0, Instance.Item1);
                    LJUIDataFight.Instance.SetItemInit(1, Instance.Item2);
                    LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Enable);
                    LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Enable);
                    //设置掉落
                    //boss联盟关, 彻底换一套掉落机制, 因为联盟boss关时候行为有很多不确定
                    if (misTab.IsBoss && LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                    {
                        // Alliance boss missions use the pooled boss drops. Other missions use the
                        // wave's entry when battleItemDrops has one, and set no drops otherwise.
                        battle.SetDropItem(Instance.allianceBossDrop);
                    }
                    else if (Instance.curBattleIndex < Instance.battleItemDrops.Count)
                    {
                        battle.SetDropItem(Instance.battleItemDrops[Instance.curBattleIndex]);
                    }

                    // The wave anchor passed here is battlePoint[curBattleIndex].
                    single = new LJSingleBattle(battle, Instance.teams[0].Fighters, Instance.teams[Instance.CurBattleRound + 1].Fighters, Instance.battlePoint[Instance.curBattleIndex]);
                    // In a replay, the round's recorded skill and auto-battle inputs are passed
                    // when they exist; a round missing from the record passes null.
                    if (Instance.recordData != null && Instance.isRecordBattle)
                    {
                        Dictionary<ushort, byte> skillInput = null;
                        List<ushort> autoBattleInput = null;
                        if (Instance.recordData.AutoBattleInput != null && Instance.CurBattleRound < Instance.recordData.AutoBattleInput.Count)
                        {
                            autoBattleInput = Instance.recordData.AutoBattleInput[Instance.CurBattleRound];
                        }
                        if (Instance.recordData.SkillInput != null && Instance.CurBattleRound < Instance.recordData.SkillInput.Count)
                        {
                            skillInput = Instance.recordData.SkillInput[Instance.CurBattleRound];
                        }
                        single.InitRecordData(skillInput, autoBattleInput);
                    }
                    Instance.OnBeginSingleBattle();
                }
                catch (Exception ex)
                {
                    Exception newEx = new Exception("mission id = " + Instance.missionId + "    " + ex);
                    throw newEx;
                }
                
            }

            /// <summary>
            /// Before a result, each frame advances the logic, replaying recorded input in record
            /// battles. After a result, it plays the end actions and finishes only once they are
            /// done.
            /// </summary>
            public override bool OnStateUpdate()
            {
                if (isEnd)
                {
                    //播放死亡动作
                    single.UpdateBattleEnd();
                    return single.IsBattleActionEnd();
                }
                BattleResult w = BattleResult.NONE;
                if (Instance.isRecordBattle)
                {
                    w = single.UpdateWarRecord();
                }
                else
                {
                    w = single.Update();
                }

                // WIN marks a win. Any other result except NONE marks a loss, and TIMEEND is noted
                // for the lose state.
                if (w == BattleResult.WIN)
                {
                    isWin = true;
                    isEnd = true;
                    single.OnBattleEndWait();
                }
                else if (w != BattleResult.NONE)
                {
                    if (w == BattleResult.TIMEEND)
                    {
                        isTimeEnd = true;
                    }
                    isWin = false;
                    isEnd = true;
                    single.OnBattleEndWait();
                }
                return false;
            }

            /// <summary>
            /// Advances both round counters and saves the alliance leftover time, then picks the
            /// next state. A win with the round equal to battleCount goes to Win, an earlier win
            /// goes to Collect, and any loss goes to Lose. Damage totals are read only on a final
            /// outcome.
            /// </summary>
            public override BattleStateBase OnStateEnd()
            {
                LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.PanelBattle);

                Instance.curBattleIndex++;

                //联盟专用变量
                Instance.curAllianceBattleIndex++;

                if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                {
                    // Leftover time is battleTime minus TrueTime of the wave just ended, and the
                    // next alliance wave reads it in OnStateBegin.
                    Instance.allianceLastFightTime = single.Battle.battleTime - single.Battle.TrueTime;
                }

                if (isWin)                               //本轮战斗
                {
                    // Example with 3 waves outside alliance fights: after the first win the round
                    // is 1 and the fight goes on; after the third it is 3 and the fight is won. In
                    // alliance fights the round starts at the skipped group count, so fewer waves
                    // are fought.
                    if (Instance.CurBattleRound == Instance.battleCount)
                    {
                        GetTotleDemage();
                        Instance.OnEndSingleBattle(single);
                        return new BattleStateWin();
                    }
                    else
                    {
                        Instance.OnEndSingleBattle(single);

                        return new BattleStateCollect(single);
                    }
                }
                else
                {
                    GetTotleDemage();
                    Instance.OnEndSingleBattle(single);
                    return new BattleStateLose(isTimeEnd);
                }
            }

            void GetTotleDemage()
            {
                single.GetAttackDemage(ref Instance.heroDemage, ref Instance.monsterDemage);
            }
        }

        /// <summary>
        /// 状态定义:战场结束
        /// </summary>
        public class BattleStateWait : BattleStateBase
        {
            /// <summary>
            /// Waits between waves when auto combat is off. It loads the next monster group in the
            /// background and moves on when the go button is clicked.
            /// </summary>
            LJSingleBattle battle;
            bool bLoading = false;
            bool isEnd = false;
            public BattleStateWait(LJSingleBattle b)
            {
                battle = b;
            }

            /// <summary>
            /// Subscribes to the go button; OnStateEnd unsubscribes, so the handler is attached
            /// only while this state is active.
            /// </summary>
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                LJUIDataFight.Instance.SetFightEnd();
                LJUIDataFight.Instance.OnGoButtonClick += OnClickNext;
            }

            public override bool OnStateUpdate()
            {
                //挂机战斗加载资源
                if (!bLoading && !Instance.isOpenAutoCombat)
                {
                    // Runs once per Wait state. It queues a load task for each filled slot of
                    // group curGroupid (slot indexes 0 to 4), then advances curGroupid; a group
                    // with no filled slot queues nothing.
                    bLoading = true;
                    LJLoadPveFighterTaskTeam tt = new LJLoadPveFighterTaskTeam(Instance);
                    int taskIndex = 0;
                    LJDtMissionTab missionTab = Instance.missionCfg.GetTab(Instance.missionId) as LJDtMissionTab;
                    // curGroupid is one-based, so the group id is MonsterGroupID[curGroupid - 1].
                    LJDtMonsterTeamTab monsterTeamTab = Instance.monsterTeamCfg.GetTab(missionTab.MonsterGroupID[Instance.curGroupid -1]) as LJDtMonsterTeamTab;
                    //怪物数量设定最多五个人
                    int monsterTabId = monsterTeamTab.Monster1;
                    if (monsterTabId > 0)
                    {
                        LJLoadTask task = new LJLoadPveFighterTask(taskIndex, monsterTabId, Instance.curGroupid, 0, tt);
                        tt.AddTask(task);
                        taskIndex++;
                        if (Instance.curGroupid == missionTab.MonsterGroupID.Count)
                        {
                            Instance.monsterId.Add(monsterTabId);
                        }
                    }

                    monsterTabId = monsterTeamTab.Monster2;
                    if (monsterTabId > 0)
                    {
                        LJLoadTask task = new LJLoadPveFighterTask(taskIndex, monsterTabId, Instance.curGroupid, 1, tt);
                        tt.AddTask(task);
                        taskIndex++;
                        if (Instance.curGroupid == missionTab.MonsterGroupID.Count)
                        {
                            Instance.monsterId.Add(monsterTabId);
                        }
                    }

                    monsterTabId = monsterTeamTab.Monster3;
                    if (monsterTabId > 0)
                    {
                        LJLoadTask task = new LJLoadPveFighterTask(taskIndex, monsterTabId, Instance.curGroupid, 2, tt);
                        tt.AddTask(task);
                        taskIndex++;
                        if (Instance.curGroupid == missionTab.MonsterGroupID.Count)
                        {
                            Instance.monsterId.Add(monsterTabId);
                        }
                    }

                    monsterTabId = monsterTeamTab.Monster4;
                    if (monsterTabId > 0)
                    {
                        LJLoadTask task = new LJLoadPveFighterTask(taskIndex, monsterTabId, Instance.curGroupid, 3, tt);
                        tt.AddTask(task);
                        taskIndex++;
                        if (Instance.curGroupid == missionTab.MonsterGroupID.Count)
                        {
                            Instance.monsterId.Add(monsterTabId);
                        }
                    }

                    monsterTabId = monsterTeamTab.Monster5;
                    if (monsterTabId > 0)
                    {
                        LJLoadTask task = new LJLoadPveFighterTask(taskIndex, monsterTabId, Instance.curGroupid, 4, tt);
                        tt.AddTask(task);
                        taskIndex++;
                        if (Instance.curGroupid == missionTab.MonsterGroupID.Count)
                        {
                            Instance.monsterId.Add(monsterTabId);
                        }
                    }

                    // Advancing here lets the next Wait state load the group after this one.
                    Instance.curGroupid++;
                    if (tt.TaskCount > 0)
                    {
                        LJLoadTaskManager.Instance.AddTaskTeam(tt);
                    }
                    else
                    {
                        tt = null;
                    }
                }
                battle.UpdateBattleEnd();
                UpdateDead();
                // Ends only after the go button is clicked, whether or not loading has finished.
                return isEnd;
            }

            public override BattleStateBase OnStateEnd()
            {
                LJUIDataFight.Instance.OnGoButtonClick -= OnClickNext;
                return new BattleStateMove();
            }

            void OnClickNext()
            {
                isEnd = true;
            }
        }

        /// <summary>
        /// 状态定义:战斗胜利,所有队伍收集战利品
        /// </summary>
        public class BattleStateWin : BattleStateBase
        {
            /// <summary>
            /// One flag per hero, set once that hero's looping victory animation has started.
            /// </summary>
            List<bool> isPlayVictory = new List<bool>();
            private const float victoryTime = 3.0f;

            public BattleStateWin()
            {

            }

            /// <summary>
            /// Restores the time scale, plays the one-shot victory animation on alive heroes, loads
            /// the win sound and marks the fight as over in the UI.
            /// </summary>
            public override void OnStateBegin()
            {
                Time.timeScale = 1.0f;
                StateBeginTime = Time.time;
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    //如果角色没死,播放victory动画
                    if (!Instance.teams[0].Fighters[i].IsDead)
                    {
                        Instance.teams[0].Fighters[i].PlayAnimation("victory", 1, 1.0f, FighterAnimationLayer.Victory);
                    }
                    isPlayVictory.Add(false);
                }

                // The win sound plays from its load callback, and DestroyResource unloads it.
                Instance.winSound = new LJSound();
                Instance.winSound.Load(171004, OnLoadWinSound);

                LJUIDataFight.Instance.SetFightOver();
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                // After 3 seconds the end query is sent once. Setting StateBeginTime to
                // float.MaxValue makes the elapsed time negative, so this branch never runs again.
                if (Time.time - StateBeginTime > victoryTime)
                {
                    StateBeginTime = float.MaxValue;
                    //发送Query,让服务器抓取结果
                    if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
                    {

                        LJDtPVEFight.QPEnd param = new LJDtPVEFight.QPEnd();

                        Instance.OnEndBattle(param, BattleResult.WIN);
                        //Refresh 为true表示是发送服务器数据，  false是离线用的。

                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(185, Instance.OnEndBattle, param));
                    }
                    else if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
                    {
                        LJDtPVEFight.QPActivityFightEnd param = new LJDtPVEFight.QPActivityFightEnd();

                        Instance.OnEndBattleActivity(param, BattleResult.WIN);

                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(185, Instance.OnEndBattle, param));
                    }
                    else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                    {
                        if (Instance.isRecordBattle)
                        {
                            Instance.OnEndBattle(null);
                        }
                        else
                        {
                            LJDtAllianceTuitu.QPAllianceTuituFightEnd param = new LJDtAllianceTuitu.QPAllianceTuituFightEnd();

                            Instance.OnEndBattle(param, BattleResult.WIN);
                            // The alliance round is stepped back by one before being sent, so
                            // CurRound names the wave just fought; for example, 2 after the third
                            // wave.
                            param.CurRound = --Instance.CurBattleRound;
                            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(202, Instance.OnEndBattle, param));
                        }
                    }
                }
                else if (Instance.teams != null && Instance.teams.Count > 0)
                {
                    // While the query is pending, each alive hero switches to its looping victory
                    // animation from the hero table once the one-shot victory clip stops.
                    for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                    {
                        //如果没有在播循环胜利动作,并且没死且victory动作已结束
                        if (!isPlayVictory[i] && !Instance.teams[0].Fighters[i].IsDead)
                        {
                            LJDtHeroTab data = Instance.heroCfg.GetTab(Instance.teams[0].Fighters[i].TabId) as LJDtHeroTab;
                            if (data != null)
                            {
                                string victory = data.VictoryAnimationLoop;
                                if (!Instance.teams[0].Fighters[i].IsPlayingAnimation("victory"))
                                {
                                    Instance.teams[0].Fighters[i].PlayAnimation(victory, 2, 1, FighterAnimationLayer.LoopVictory);
                                    isPlayVictory[i] = true;
                                }
                            }
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Not reached, because OnStateUpdate always returns false.
            /// </summary>
            public override BattleStateBase OnStateEnd()
            {
                return null;
            }
            private void OnLoadWinSound()
            {
                Instance.winSound.Play();
            }
        }

        /// <summary>
        /// 状态定义:战斗失败
        /// </summary>
        public class BattleStateLose : BattleStateBase
        {
            bool timeOut;
            public BattleStateLose(bool timeout)
            {
                timeOut = timeout;
            }

            /// <summary>
            /// Greys out the screen and sends the end query at once. Record replays call
            /// OnEndBattle(null) instead, which returns to fight-again.
            /// </summary>
            public override void OnStateBegin()
            {
                Time.timeScale = 1.0f;
                StateBeginTime = Time.time;
                //播放灰屏材质
                if (Camera.main != null)
                {
                    Camera.main.gameObject.AddComponent<LJGrayscaleEffect>();
                }

                //发送Query,让服务器抓取结果
                if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
                {

                    LJDtPVEFight.QPEnd param = new LJDtPVEFight.QPEnd();

                    // A time-out is passed on as TIMEEND so that the query sets IsTimeOut.
                    Instance.OnEndBattle(param, timeOut ? BattleResult.TIMEEND : BattleResult.LOSE);
                    //Refresh 为true表示是发送服务器数据，  false是离线用的。
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(185, Instance.OnEndBattle, param));
                }
                else if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
                {

                    LJDtPVEFight.QPActivityFightEnd param = new LJDtPVEFight.QPActivityFightEnd();

                    Instance.OnEndBattleActivity(param, timeOut ? BattleResult.TIMEEND : BattleResult.LOSE);
                    //Refresh 为true表示是发送服务器数据，  false是离线用的。
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(185, Instance.OnEndBattle, param));
                }
                else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                {
                    if (Instance.isRecordBattle)
                    {
                        Instance.OnEndBattle(null);
                    }
                    else
                    {
                        LJDtAllianceTuitu.QPAllianceTuituFightEnd param = new LJDtAllianceTuitu.QPAllianceTuituFightEnd();

                        Instance.OnEndBattle(param, timeOut ? BattleResult.TIMEEND : BattleResult.LOSE);
                        param.CurRound = --Instance.CurBattleRound;
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(202, Instance.OnEndBattle, param));
                    }
                }
            }

            /// <summary>
            /// Stays in this state for good, while the fighters keep updating.
            /// </summary>
            public override bool OnStateUpdate()
            {
                UpdateDead();

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                return null;
            }
        }

        /// <summary>
        /// 状态定义:战斗某方收取战利品
        /// </summary>
        public class BattleStateCollect : BattleStateBase
        {
            /// <summary>
            /// Runs between waves after a win, until the team's collect update reports done.
            /// </summary>
            LJSingleBattle battle = null;

            public BattleStateCollect(LJSingleBattle b)
            {
                battle = b;
            }

            public override void OnStateBegin()
            {
                //先完成Collect,不再等点击下一波按钮操作
            }

            public override bool OnStateUpdate()
            {
                battle.UpdateBattleEnd();
                UpdateDead();
                return battle.UpdateTeamCollect();
            }

            /// <summary>
            /// With the auto toggle on, or during a replay, it goes straight to the next wave's
            /// move; otherwise it waits for the go button.
            /// </summary>
            public override BattleStateBase OnStateEnd()
            {
                if (LJUIDataFight.Instance.GetAutoToggleState() || Instance.isRecordBattle)
                {
                    return new BattleStateMove();
                }
                return new BattleStateWait(battle);
            }
        }
        #endregion

        /// <summary>
        /// 掉落类型为 个人和军团
        /// </summary>
        enum DropType
        {
            Personal,
            Guild
        }

        /// <summary>
        /// Recorded inputs for an alliance replay, indexed by round. SkillInput maps frame to skill
        /// input, and AutoBattleInput holds each round's auto-battle list.
        /// </summary>
        private class RecordData
        {
            public List<Dictionary<ushort, byte>> SkillInput
            {
                get;
                set;
            }

            public List<List<ushort>> AutoBattleInput
            {
                get;
                set;
            }
        }
    }
}
