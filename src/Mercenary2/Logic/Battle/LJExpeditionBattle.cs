/*
 * Runs one expedition fight as a chain of nested state objects, with Update driving whichever
 * state is current. The flow is Loading, Select, LoadFighter, Move, BattleReady and Battle. Battle
 * then goes to WinDropBox and Win, or to Lose, and both of those return to a fresh Select for the
 * next fight. Each state reaches this battle through the static BattleStateBase.Instance and
 * shares its teams, spawn points, item choices and recorded inputs. The server is queried for the
 * enemy lineup and for the battle data, and the fight result is reported back. Each reply arrives
 * through a callback that sets a flag, which the state's OnStateUpdate polls.
 */
using System;
using System.Collections.Generic;
using LogicBattleTool;
using LogicBattleTool.Math;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Scene;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Load;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using UnityEngine;

namespace Cymevel.Mercenary2.Logic.Battle
{
    public class LJExpeditionBattle : LJBattle
    {
        /// <summary>
        /// Movement speed used to time the run to the battle slots: readyTime = distance /
        /// readySpeed, so a 10-unit run takes 2 seconds.
        /// </summary>
        private static float readySpeed = 5;


        /// <summary>
        /// Scene anchor found by name once the scene loads; every spawn point, facing direction and
        /// effect position is derived from it.
        /// </summary>
        private Transform battlePoint;

        /// <summary>
        /// Latest expedition data from the server, replaced by each query reply. The mission number
        /// and random seed are read from it.
        /// </summary>
        private LJDtExpedition battledata;

        /// <summary>
        /// Index 0 is the player team and index 1 is the enemy team, rebuilt in that order by
        /// OnEnemyDataQueried.
        /// </summary>
        public List<LJBattleTeam> teams = new List<LJBattleTeam>();

        /// <summary>
        /// The Loading state is created here, not through a state transition, so its OnStateBegin
        /// is never called by Update.
        /// </summary>
        private BattleStateBase battleState = new BattleStateLoading();

        /// <summary>
        /// Five world-space slots per side, filled in OnSceneLoaded; player slots are indexed by
        /// PositionId - 1.
        /// </summary>
        private List<Vector3> battlePlayerPoint = new List<Vector3>();
        private List<Vector3> battleEnemyPoint = new List<Vector3>();
        /// <summary>
        /// Drops for the fight, taken from the first FightItems entry when battle data arrives and
        /// passed to the logic battle.
        /// </summary>
        private List<DropItemDate> battleItemDrops = new List<DropItemDate>();

        /// <summary>
        /// Per-fighter damage totals filled by LJSingleBattle.GetAttackDemage at fight end, then
        /// pushed to the fight UI in OnEndBattle.
        /// </summary>
        private List<int> heroDemage = new List<int>();

        private List<int> monsterDemage = new List<int>();

        /// <summary>
        /// For each enemy kept for loading, its index in the StandPosition-sorted enemy list.
        /// </summary>
        private List<int> startIndex = new List<int>();

        public LJExpeditionBattle()
        {
            // Nested states find the battle only through this static field, so the most recently
            // constructed battle receives all state calls.
            BattleStateBase.Instance = this;
        }

        protected override void OnLoadTabData()
        {
            base.OnLoadTabData();
            // The scene id is passed as is; OnSceneLoaded finishes setup when the scene is ready.
            scene.Load(151, OnSceneLoaded);
        }

        protected void OnSceneLoaded()
        {
            // The flag is raised before the rest of the setup runs.
            sceneLoad = true;
            Camera.main.gameObject.AddComponent<LJDemageShower>();
            Camera.main.gameObject.AddComponent<LJTimeStopManager>();
            // The anchor object must exist in the loaded scene, or the transform access throws.
            battlePoint = GameObject.Find("Node3.1").transform;
            for (int i = 0; i < 5; i++)
            {
                // Each slot starts 2.5 units behind the anchor and is offset by the table
                // position: x along right, y along forward. For example, a table position of (-3,
                // 1) gives anchor - 1.5*forward - 3*right. LeftPostion and RightPostion need at
                // least five entries each.
                battlePlayerPoint.Add(battlePoint.position - battlePoint.forward * 5f * 0.5f + battlePoint.right * BattleTool.Instance.LeftPostion[i].x + battlePoint.forward * BattleTool.Instance.LeftPostion[i].y);
            }
            for (int i = 0; i < 5; i++)
            {
                battleEnemyPoint.Add(battlePoint.position - battlePoint.forward * 5f * 0.5f + battlePoint.right * BattleTool.Instance.RightPostion[i].x + battlePoint.forward * BattleTool.Instance.RightPostion[i].y);
            }

            // The item slots get the current item ids but stay disabled until BattleStateBattle
            // enables them at fight start.
            LJUIDataFight.Instance.SetItemInit(0, Item1);
            LJUIDataFight.Instance.SetItemInit(1, Item2);
            LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Disbale);
            LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Disbale);
        }

        public override void Update()
        {
            base.Update();
            if (battleState.OnStateUpdate())
            {
                battleState = battleState.OnStateEnd();
                if (battleState != null)
                {
                    battleState.OnStateBegin();
                }
            }
        }

        public override void DestroyResource()
        {
            base.DestroyResource();
            DestroyFighter();
        }

        /// <summary>
        /// Frees every fighter entity, nulls team slots before clearing the list, then frees
        /// summoned fighters. It is used on resource teardown and before Win or Lose returns to
        /// Select, so the next fight starts with no teams.
        /// </summary>
        private void DestroyFighter()
        {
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
                        teams[i].Fighters[j] = null;
                    }
                }
            }

            teams.Clear();

            // Summoned fighter entries are destroyed without a null check.
            for (int i = 0; i < summonFighters.Count; i++)
            {
                summonFighters[i].Destroy();
            }

            summonFighters.Clear();
        }

        /// <summary>
        /// Fills the fight-end query parameter: surviving state of each non-summoned fighter on
        /// both sides, damage for the UI, a rank and the recorded player inputs. Both teams must
        /// exist. Only dead non-summoned player heroes count toward the rank.
        /// </summary>
        private void OnEndBattle(LJDtExpedition.QPExpeditionFightEnd param, BattleResult win)
        {
            int deadMasterHeroCount = 0;
            param.MyFightHeroInfos = new List<LJFighterInfo>();
            param.EnemyFightHeroInfos = new List<LJFighterInfo>();
            for (int i = 0; i < teams[0].Fighters.Count; i++)
            {
                //召唤兽不上传数据
                if (teams[0].Fighters[i].LogicFighterDate.SummonMaster != null)
                {
                    continue;
                }
                LJFighterInfo heroInfo = new LJFighterInfo();
                heroInfo.CurHealth = teams[0].Fighters[i].LogicFighterDate.Hp;
                heroInfo.CurEnergy = teams[0].Fighters[i].LogicFighterDate.Ep;
                heroInfo.IsReborn = teams[0].Fighters[i].LogicFighterDate.IsRebirth;
                heroInfo.Index = teams[0].Fighters[i].LogicFighterDate.OrgIndex;
                heroInfo.Id = teams[0].Fighters[i].TabId;
                if (teams[0].Fighters[i].IsDead)
                {
                    deadMasterHeroCount++;
                }
                param.MyFightHeroInfos.Add(heroInfo);
            }
            for (int i = 0; i < teams[1].Fighters.Count; i++)
            {
                //召唤兽不上传数据
                if (teams[1].Fighters[i].LogicFighterDate.SummonMaster != null)
                {
                    continue;
                }
                LJFighterInfo heroInfo = new LJFighterInfo();
                heroInfo.CurHealth = teams[1].Fighters[i].LogicFighterDate.Hp;
                heroInfo.CurEnergy = teams[1].Fighters[i].LogicFighterDate.Ep;
                heroInfo.IsReborn = teams[1].Fighters[i].LogicFighterDate.IsRebirth;
                heroInfo.Index = teams[1].Fighters[i].LogicFighterDate.OrgIndex;
                heroInfo.Id = teams[1].Fighters[i].TabId;
                param.EnemyFightHeroInfos.Add(heroInfo);
            }
            for (int i = 0; i < heroDemage.Count; i++)
            {
                LJUIDataFight.Instance.SetChallengerHeroDamage(i, heroDemage[i]);
            }
            for (int i = 0; i < monsterDemage.Count; i++)
            {
                LJUIDataFight.Instance.SetDefenderHeroDamage(i, monsterDemage[i]);
            }
            if (win == BattleResult.WIN)
            {
                // Rank on a win depends on player heroes lost: none gives Three, one gives Two,
                // two or more give One. A result outside WIN, TIMEEND and LOSE leaves WarRank
                // unassigned.
                if (deadMasterHeroCount == 0)
                {
                    param.WarRank = LJWarRankEnum.Three;
                }
                else if (deadMasterHeroCount == 1)
                {
                    param.WarRank = LJWarRankEnum.Two;
                }
                else
                {
                    param.WarRank = LJWarRankEnum.One;
                }
            }
            else if (win == BattleResult.TIMEEND)
            {
                param.WarRank = LJWarRankEnum.Timeout;
            }
            else if (win == BattleResult.LOSE)
            {
                param.WarRank = LJWarRankEnum.None;
            }
            // Hands over the input lists gathered during the fight; OnEndBattleInit clears them
            // right after this parameter is sent.
            param.FireSkillInput = playerSkillInput;
            param.AutoBattleInput = autoBattleInput;
            param.ClickItemInput = playerClickItemInput;
            param.ClickDropItemInput = playerClickDropItemInput;
            param.UsePos1 = Item1Used;
            param.UsePos2 = Item2Used;
            param.Refresh = true;
        }

        /// <summary>
        /// Resets item-used flags and all input lists so the next fight records only its own
        /// actions. EndBattle calls this after building and sending the end parameter.
        /// </summary>
        public void OnEndBattleInit()
        {
            Item1Used = false;
            Item2Used = false;
            playerSkillInput.Clear();
            autoBattleInput.Clear();
            playerClickItemInput.Clear();
            playerClickDropItemInput.Clear();
            playerClickChangeFighterIn.Clear();
            playerClickChangeFighterOut.Clear();
        }

        /// <summary>
        /// Player confirmation from the UI; it is ignored unless the current state is Select, where
        /// it triggers the battle data query.
        /// </summary>
        public void BattleBegin()
        {
            BattleStateSelect battleState = this.battleState as BattleStateSelect;
            if (battleState != null) battleState.OnBattleBegin();
        }
        /// <summary>
        /// Leaves the result screen; only a Win or Lose state reacts, and either one ends by
        /// returning to Select.
        /// </summary>
        public void BattleSelectFighter()
        {
            BattleStateWin battleState = this.battleState as BattleStateWin;
            if (battleState != null) battleState.OnBattleSelectFighter();
            BattleStateLose battleState1 = this.battleState as BattleStateLose;
            if (battleState1 != null) battleState1.OnBattleSelectFighter();
        }

        public abstract class BattleStateBase
        {
            public static LJExpeditionBattle Instance;
            /// <summary>
            /// Set by most states in OnStateBegin and compared with Time.time for timed
            /// transitions.
            /// </summary>
            protected float StateBeginTime;

            protected BattleStateBase()
            {
            }

            /// <summary>
            /// Update calls OnStateBegin once when the state becomes current.
            /// </summary>
            public abstract void OnStateBegin();
            /// <summary>
            /// OnStateUpdate runs every frame and returns true when the state is finished.
            /// </summary>
            public abstract bool OnStateUpdate();
            /// <summary>
            /// OnStateEnd is called once after that and returns the next state; returning null
            /// stops state updates.
            /// </summary>
            public abstract BattleStateBase OnStateEnd();

            /// <summary>
            /// Lets every fighter in every team run its end-of-battle update, skipping null teams,
            /// fighter lists and slots. It keeps death animations and similar going while a state
            /// waits.
            /// </summary>
            protected void UpdateDead()
            {
                for (int i = 0; i < Instance.teams.Count; i++)
                {
                    if (Instance.teams[i] == null || Instance.teams[i].Fighters == null)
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
            }
        }

        public class BattleStateLoading : BattleStateBase
        {
            public BattleStateLoading()
            {
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
            }

            public override bool OnStateUpdate()
            {
                // Waits, with no timeout, until the scene load flag is set.
                if (Instance.SceneLoad)
                {
                    return true;
                }

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Marks loading complete before the selection UI appears.
                Instance.levelLoading.SetProgress(1f);

                return new BattleStateSelect();
            }
        }

        public class BattleStateSelect : BattleStateBase
        {
            /// <summary>
            /// Raised by OnBattleBegin; it makes the next update send the battle data query once.
            /// </summary>
            private bool getDate;
            /// <summary>
            /// Raised when the battle data reply arrives, which ends this state.
            /// </summary>
            private bool stateEnd;
            /// <summary>
            /// Makes sure the enemy lineup query is sent only once, on the first update.
            /// </summary>
            private bool bLoadEnemy = false;
            private LJPlayerWarCharacter playerWarCharacter;
            private List<LJDtHero> heros = new List<LJDtHero>();
            private List<LJDtHero> enemys = new List<LJDtHero>();
            public BattleStateSelect()
            {
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                // Removes the grayscale effect that BattleStateLose adds, so a retry after a loss
                // is shown in color again.
                if (Camera.main != null)
                {
                    LJGrayscaleEffect grayScale = Camera.main.gameObject.GetComponent<LJGrayscaleEffect>();
                    if (grayScale != null)
                    {
                        UnityEngine.Object.Destroy(grayScale);
                    }
                }
                LJMsgUIShow.MsgArg uiShowArg = new LJMsgUIShow.MsgArg();
                uiShowArg.IsModel = false;
                uiShowArg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(62, uiShowArg));
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(21));
                bLoadEnemy = false;

            }

            public override bool OnStateUpdate()
            {
                if (!bLoadEnemy)
                {
                    bLoadEnemy = true;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(190, OnEnemyDataQueried, new LJDtQueryParam[] { new LJDtExpedition.QPExpeditionInfo() }));
                }
                if (getDate)
                {
                    getDate = false;
                    // Sends the same query type as the enemy lookup but handles the reply in
                    // OnBattleDataQueried, which fills the player heroes and the random seed.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(190, OnBattleDataQueried, new LJDtQueryParam[] { new LJDtExpedition.QPExpeditionInfo() }));
                }
                return stateEnd;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Builds one player fighter per hero with slot index i. The player team must
                // already exist and be empty, because Fighters[i] refers to the fighter just
                // added.
                for (int i = 0; i < heros.Count; i++)
                {
                    Instance.teams[0].Fighters.Add(new LJFighter(Instance.LoadFighter(heros[i]), heros[i].Tab.ModelResId, i));
                    Instance.teams[0].Fighters[i].StandPosition = heros[i].StandPosition;
                    Instance.teams[0].Fighters[i].TabId = heros[i].Tab.Id;
                    Instance.teams[0].Fighters[i].DeadVoiceId = heros[i].Tab.DieVoice;
                    Instance.teams[0].Fighters[i].IsPlayer = true;
                    // The health bar takes a ratio of current to total health, and the energy bar
                    // a ratio of energy to the final-skill cost.
                    LJUIDataFight.Instance.SetHeroHp(i, heros[i].Hp / heros[i].HealthTotal);
                    LJUIDataFight.Instance.SetHeroMp(i, heros[i].Ep / BattleTool.Instance.FinalSkillEnergy);
                    Instance.AllFighter.Add(Instance.teams[0].Fighters[i]);
                }
                LJTalkingDataShareSdkScript.Instance.OnBegin("远征" + Instance.battledata.CurrentMission.ToString());
                return new BattleStateLoadFighter();
            }

            public void OnBattleBegin()
            {
                getDate = true;
            }

            /// <summary>
            /// Handles the enemy lineup reply. It sorts enemies by StandPosition, keeps only living
            /// ones, recreates both teams and queues loading tasks for the enemy models. A reply
            /// that is not expedition data leaves everything unchanged.
            /// </summary>
            private void OnEnemyDataQueried(LJData data)
            {
                Instance.battledata = data as LJDtExpedition;

                if (Instance.battledata != null)
                {
                    // Bubble sort ascending by StandPosition; for example, positions 3, 1, 2
                    // become 1, 2, 3. This order decides which enemy spawn point each enemy gets
                    // later.
                    for (int i = 0; i < Instance.battledata.EnemyFighter._heros.Count - 1; i++)
                    {
                        for (int j = 0; j < Instance.battledata.EnemyFighter._heros.Count - i - 1; j++)
                        {
                            if (Instance.battledata.EnemyFighter._heros[j].StandPosition > Instance.battledata.EnemyFighter._heros[j + 1].StandPosition)
                            {
                                LJDtHero temp = Instance.battledata.EnemyFighter._heros[j];
                                Instance.battledata.EnemyFighter._heros[j] = Instance.battledata.EnemyFighter._heros[j + 1];
                                Instance.battledata.EnemyFighter._heros[j + 1] = temp;
                            }
                        }
                    }

                    Instance.startIndex.Clear();
                    for (int i = 0; i < Instance.battledata.EnemyFighter._heros.Count; i++)
                    {
                        // Enemies with Hp 0.5 or lower are dropped. For example, sorted Hp values
                        // 0, 100, 50 keep two enemies, and startIndex becomes 1, 2.
                        if (Instance.battledata.EnemyFighter._heros[i].Hp > 0.5f)
                        {
                            enemys.Add(Instance.battledata.EnemyFighter._heros[i]);
                            Instance.startIndex.Add(i);
                        }
                    }
                    // Old fighters are destroyed only when both teams exist; the teams are then
                    // rebuilt as player team first, enemy team second.
                    if (Instance.teams.Count > 1)
                    {
                        for (int j = 0; j < Instance.teams[0].Fighters.Count; j++)
                        {
                            Instance.teams[0].Fighters[j].Destroy();
                        }
                        for (int j = 0; j < Instance.teams[1].Fighters.Count; j++)
                        {
                            Instance.teams[1].Fighters[j].Destroy();
                        }
                    }
                    Instance.teams.Clear();
                    Instance.teams.Add(new LJBattleTeam(true, 0));
                    Instance.teams.Add(new LJBattleTeam(false, 0));
                    {
                        LJLoadFighterTaskTeam team = new LJLoadFighterTaskTeam(Instance, enemys);
                        // Task ids count only non-null enemies, while i stays the enemy's index in
                        // enemys, so ids and indices can differ when nulls are present.
                        int taskId = 0;
                        for (int i = 0; i < enemys.Count; i++)
                        {
                            if (enemys[i] != null)
                            {
                                LJLoadTask task = new LJLoadFighterTask(taskId, i, team);
                                team.AddTask(task);
                                taskId++;
                            }
                        }

                        // A team with no tasks is not queued.
                        if (team.TaskCount > 0)
                        {
                            LJLoadTaskManager.Instance.AddTaskTeam(team);
                        }
                        else
                        {
                            team = null;
                        }
                    }
                }
            }

            /// <summary>
            /// Handles the battle data reply: it ends the Select state, seeds the battle random
            /// generator from the server seed and takes the first drop set. It also decodes the
            /// challenger's heroes and fixes the chosen items. StartItem1 and StartItem2 keep the
            /// starting choice, and Item1 and Item2 are later compared with what the logic battle
            /// has left.
            /// </summary>
            private void OnBattleDataQueried(LJData data)
            {
                Instance.battledata = data as LJDtExpedition;

                if (Instance.battledata != null)
                {
                    stateEnd = true;
                    Instance.random = new LogicBattleTool.Math.Random(Instance.battledata.RandomSeed);
                    if (Instance.battledata.FightItems != null && Instance.battledata.FightItems.Count > 0)
                    {
                        Instance.battleItemDrops = Instance.GetBattleDropData(Instance.battledata.FightItems[0]);
                    }
                    // The cast assumes the decoded character is a player war character; if it is
                    // not, the cast yields null and the next loop throws.
                    playerWarCharacter = LJStringConvertToWarCharacter.ConvertWarCharacter(Instance.battledata.Challenger, LJMapTypeEnum.None) as LJPlayerWarCharacter;
                    for (int i = 0; i < playerWarCharacter.Heroes.Count; i++)
                    {
                        heros.Add((LJDtHero)playerWarCharacter.Heroes[i]);
                    }
                    Instance.Item1 = LJUIDataProps.Instance.CurSelectProp1ItemId;
                    Instance.Item2 = LJUIDataProps.Instance.CurSelectProp2ItemId;
                    Instance.StartItem1 = LJUIDataProps.Instance.CurSelectProp1ItemId;
                    Instance.StartItem2 = LJUIDataProps.Instance.CurSelectProp2ItemId;
                }
            }
        }

        public class BattleStateLoadFighter : BattleStateBase
        {
            public BattleStateLoadFighter()
            {
            }

            public override void OnStateBegin()
            {
            }

            /// <summary>
            /// Finished only when every fighter in both teams has an entity with a game object.
            /// There is no timeout, so a fighter that never loads keeps the state here.
            /// </summary>
            public override bool OnStateUpdate()
            {
                bool isLoadFighter = true;

                for (int i = 0; i < Instance.teams.Count; i++)
                {
                    for (int j = 0; j < Instance.teams[i].Fighters.Count; j++)
                    {
                        if (Instance.teams[i].Fighters[j] == null || Instance.teams[i].Fighters[j].entity == null ||
                            Instance.teams[i].Fighters[j].entity.GameObj == null)
                        {
                            isLoadFighter = false;
                        }
                    }
                }

                return isLoadFighter;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Enemies stand at battleEnemyPoint in list order and face opposite the anchor's
                // right. The enemy count must not exceed the five prepared points.
                for (int i = 0; i < Instance.teams[1].Fighters.Count; i++)
                {
                    if (Instance.teams[1].Fighters != null)
                    {
                        Vector3 position = Instance.battleEnemyPoint[i];
                        Instance.teams[1].Fighters[i].entity.SetPosition(position.x, position.y, position.z);
                        Vector3 dir = -(Instance.battlePoint).transform.right;
                        Instance.teams[1].Fighters[i].entity.SetForward(dir.x, dir.y, dir.z);
                    }
                }
                Instance.teams[0].InitBorn(true);
                return new BattleStateMove();
            }
        }

        public class BattleStateMove : BattleStateBase
        {
            public BattleStateMove()
            {
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                // Only player teams get movement enabled; enemies wait at their points.
                foreach (LJBattleTeam team in Instance.teams)
                {
                    if (team.IsPlayer)
                    {
                        team.EnableTeamMove();
                    }
                }

                // Swaps the selection UI for the fight UI before the run starts.
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(62));
                LJMsgUIShow.MsgArg uiShowArg = new LJMsgUIShow.MsgArg();
                uiShowArg.IsModel = false;
                uiShowArg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(21, uiShowArg));
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    // The health bar uses Hp over AttributeBase[11]. The energy bar uses a float
                    // ratio, for example Ep 50 with a final-skill cost of 100 gives 0.5.
                    float hp = Instance.teams[0].Fighters[i].LogicFighterDate.Hp / Instance.teams[0].Fighters[i].LogicFighterDate.AttributeBase[11];
                    float mp = (float)Instance.teams[0].Fighters[i].LogicFighterDate.Ep / (float)BattleTool.Instance.FinalSkillEnergy;
                    LJUIDataFight.Instance.SetHeroHp(i, hp);
                    LJUIDataFight.Instance.SetHeroMp(i, mp);
                }
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                // Only the first player team is checked because the loop returns inside it; the
                // state ends once that team stops moving.
                foreach (LJBattleTeam team in Instance.teams)
                {
                    if (team.IsPlayer)
                    {
                        team.UpdateMove();
                        return !team.IsTeamMoving();
                    }
                }

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                return new BattleStateBattleReady();
            }
        }

        public class BattleStateBattleReady : BattleStateBase
        {
            /// <summary>
            /// Start positions of the player fighters in team order, recorded in OnStateBegin.
            /// </summary>
            private List<Vector3> position = new List<Vector3>();
            private List<LJFighter> fighters = new List<LJFighter>();

            /// <summary>
            /// Run duration in seconds, recomputed in OnStateBegin from the distance and
            /// readySpeed.
            /// </summary>
            private float readyTime = 1f;

            public BattleStateBattleReady()
            {
            }

            /// <summary>
            /// Prepares the run from each fighter's current spot to its battle slot. posTemp is the
            /// start position of the first living fighter in team order. All fighters share one
            /// duration, computed from that start to the slot of the lowest-StandPosition fighter.
            /// </summary>
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                Vector3 posTemp = Vector3.zero;
                bool found = false;
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    position.Add(Instance.teams[0].Fighters[i].entity.GetPosition());
                    if (!found && !Instance.teams[0].Fighters[i].IsDead)
                    {
                        posTemp = position[i];
                        found = true;
                    }
                }
                foreach (LJBattleTeam team in Instance.teams)
                {
                    if (team.IsPlayer)
                    {
                        foreach (LJFighter fighter in team.Fighters)
                        {
                            fighters.Add(fighter);
                        }
                    }
                }

                // Bubble sort by StandPosition ascending, the same ordering used for enemies.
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
                    // Dead fighters and fighters without an entity are skipped here and in every
                    // later loop of this state.
                    if (fighters[i].IsDead || fighters[i].entity == null)
                    {
                        continue;
                    }
                    fighters[i].entity.SetPosition(position[i].x, position[i].y, position[i].z);
                    // PositionId is 1-based, so slot 1 maps to battlePlayerPoint[0].
                    Vector3 dir = Instance.battlePlayerPoint[fighters[i].PositionId - 1] - position[i];
                    dir = dir.normalized;
                    fighters[i].entity.SetForward(dir.x, dir.y, dir.z);
                    fighters[i].PlayAnimation("run", 2, 1.6667f, FighterAnimationLayer.Run);
                }
                Vector3 pos = Instance.battlePlayerPoint[fighters[0].PositionId - 1];
                // For example, a 10-unit distance gives 10 / 5 = 2 seconds.
                readyTime = (pos - posTemp).magnitude / readySpeed;
                Transform batPoint = Instance.battlePoint;
                // The look target is 10.5 units along the anchor's right, the side the enemies
                // stand on.
                Instance.teams[0].LookAtBattle(false, batPoint.position + batPoint.right * 21f * 0.5f);
            }

            public override bool OnStateUpdate()
            {
                // When time is up, every live fighter is snapped exactly to its slot, so small
                // lerp or ground-snap errors do not carry into the fight.
                if (Time.time - StateBeginTime > readyTime)
                {
                    for (int i = 0; i < fighters.Count; i++)
                    {
                        if (fighters[i].IsDead || fighters[i].entity == null)
                        {
                            continue;
                        }

                        Vector3 temp = Instance.battlePlayerPoint[fighters[i].PositionId - 1];
                        fighters[i].entity.SetPosition(temp.x, temp.y, temp.z);
                    }

                    return true;
                }

                for (int i = 0; i < fighters.Count; i++)
                {
                    if (fighters[i].IsDead || fighters[i].entity == null)
                    {
                        continue;
                    }
                    Vector3 pos = Instance.battlePlayerPoint[fighters[i].PositionId - 1];
                    // Linear progress by elapsed fraction; for example, 1 second into a 2-second
                    // run places the fighter halfway between its start and its slot.
                    pos = Vector3.Lerp(position[fighters[i].PositionId - 1], pos, (Time.time - StateBeginTime) / readyTime);
                    RaycastHit hit;
                    // Casts down from 2 units above the lerped point, up to 10 units, to put the
                    // fighter on the ground. With no hit, the lerped height is kept.
                    if (Physics.Raycast(new Ray(pos + Vector3.up * 2f, Vector3.down), out hit, 10f, 13))
                    {
                        fighters[i].entity.SetPosition(pos.x, hit.point.y, pos.z);
                    }
                    else
                    {
                        fighters[i].entity.SetPosition(pos.x, pos.y, pos.z);
                    }

                }

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                for (int i = 0; i < fighters.Count; i++)
                {
                    // Run effects are turned off before the logic battle starts.
                    fighters[i].DisableRunEffect();
                }
                return new BattleStateBattle();
            }
        }

        public class BattleStateBattle : BattleStateBase
        {
            private LJSingleBattle single;
            private bool isWin;
            private bool isEnd;
            /// <summary>
            /// Set when the server answers the fight-end query; the state cannot finish until then.
            /// </summary>
            private bool isGetMsg;

            public BattleStateBattle()
            {
            }

            /// <summary>
            /// Builds the deterministic logic battle from both teams' fighter data, the seeded
            /// random, the chosen items and the drops. It enables the item buttons and wraps
            /// everything in LJSingleBattle, which handles the frame-by-frame fight.
            /// </summary>
            public override void OnStateBegin()
            {
                isEnd = false;
                StateBeginTime = Time.time;
                LogicBattle battle = new LogicBattle(BattleType.NORMAL, Instance.random, BattleTool.Instance);
                for (int i = 0; i < Instance.teams[0].Fighters.Count; i++)
                {
                    battle.AddFighter(Instance.teams[0].Fighters[i].LogicFighterDate, true, AddFighterType.FIRST);
                    Instance.teams[0].Fighters[i].OnFightBegin();
                }
                for (int i = 0; i < Instance.teams[1].Fighters.Count; i++)
                {
                    battle.AddFighter(Instance.teams[1].Fighters[i].LogicFighterDate, false, AddFighterType.FIRST);
                    Instance.teams[1].Fighters[i].OnFightBegin();
                }
                battle.SetItem(Instance.Item1, Instance.Item2);
                LJUIDataFight.Instance.SetItemInit(0, Instance.Item1);
                LJUIDataFight.Instance.SetItemInit(1, Instance.Item2);
                LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Enable);
                LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Enable);
                LJUIDataFight.Instance.SetFightStart();
                battle.SetDropItem(Instance.battleItemDrops);
                single = new LJSingleBattle(battle, Instance.teams[0].Fighters, Instance.teams[1].Fighters, Instance.battlePoint);
            }

            public override bool OnStateUpdate()
            {
                // After the result, end animations keep updating each frame, but the state only
                // finishes once the server reply has arrived and the end actions are done.
                if (isEnd)
                {
                    if (isGetMsg)
                    {
                        single.UpdateBattleEnd();
                        return single.IsBattleActionEnd();
                    }
                    single.UpdateBattleEnd();
                    return false;
                }

                // A result other than NONE ends the fight. Damage and this fight's inputs are
                // gathered before EndBattle builds the report.
                BattleResult result = single.Update();
                if (result != BattleResult.NONE)
                {
                    single.GetAttackDemage(ref Instance.heroDemage, ref Instance.monsterDemage);
                    Instance.playerSkillInput.Add(single.PlayerInput);
                    Instance.autoBattleInput.Add(single.AutoBattle);
                    Instance.playerClickItemInput.Add(single.PlayerClickItem);
                    Instance.playerClickDropItemInput.Add(single.PlayerClickDropItem);
                    // An empty item slot counts as id 0. For example, a starting Item1 of 1001
                    // with the slot now empty gives 0, which differs, so the item is marked used.
                    int item1 = single.Battle.Item1 != null ? single.Battle.Item1.Id : 0;
                    int item2 = single.Battle.Item2 != null ? single.Battle.Item2.Id : 0;
                    if (Instance.Item1 != item1)
                    {
                        Instance.Item1Used = true;
                    }

                    if (Instance.Item2 != item2)
                    {
                        Instance.Item2Used = true;
                    }
                    EndBattle(result);
                }
                // Returns false on the result frame too; finishing waits for the end handling
                // above.
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                LJUIDataFight.Instance.SetFightEnd();
                // Player fighters get their fight-end call in reverse order, enemies in forward
                // order.
                for (int i = Instance.teams[0].Fighters.Count - 1; i >= 0; i--)
                {
                    Instance.teams[0].Fighters[i].OnFightEnd();
                }
                for (int i = 0; i < Instance.teams[1].Fighters.Count; i++)
                {
                    Instance.teams[1].Fighters[i].OnFightEnd();
                }
                single.OnBattleEnd();

                LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Disbale);
                LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Disbale);
                // TIMEEND counts as a win here, so a timed-out fight also goes to the drop box and
                // win screen.
                if (isWin)
                {
                    return new BattleStateWinDropBox();
                }
                return new BattleStateLose();
            }

            /// <summary>
            /// Stores the drops and the last-mission flag (mission 15) on a win, then allows the
            /// state to finish. A reply that is not expedition data leaves isGetMsg false, and the
            /// state keeps waiting.
            /// </summary>
            private void OnGetMsg(LJData data)
            {
                LJDtExpedition battledata = data as LJDtExpedition;
                if (battledata != null)
                {
                    if (isWin)
                    {
                        LJUIDataExpedition.Instance.DropGoods = battledata.Drops;
                        LJUIDataExpedition.Instance.IsLastWin = (Instance.battledata.CurrentMission == 15);
                    }
                    isGetMsg = true;
                }
            }

            /// <summary>
            /// The order matters: the logic battle is ended, then the report is built from the
            /// current fighters and inputs and sent. The input lists are reset only after that.
            /// </summary>
            private void EndBattle(BattleResult win)
            {

                isEnd = true;
                isWin = win == BattleResult.WIN || win == BattleResult.TIMEEND;
                single.Battle.OnBattleEnd();
                single.OnBattleEndWait();
                LJDtExpedition.QPExpeditionFightEnd param = new LJDtExpedition.QPExpeditionFightEnd();
                Instance.OnEndBattle(param, win);
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(190, OnGetMsg, new LJDtQueryParam[] { param }));
                Instance.OnEndBattleInit();
            }
        }

        public class BattleStateWinDropBox : BattleStateBase
        {
            private LJEffect effect;

            public BattleStateWinDropBox()
            {
            }

            /// <summary>
            /// Loads the drop box effect; OnLoadEffect places it when loading completes.
            /// </summary>
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                this.effect = new LJEffect();
                effect.Load(204007, OnLoadEffect, true);
            }

            public override bool OnStateUpdate()
            {
                // Shows the effect for one second before the win screen.
                return Time.time - StateBeginTime > 1f;
            }

            public override BattleStateBase OnStateEnd()
            {
                // The effect is unloaded whether or not its load callback has run.
                effect.Unload(false);
                return new BattleStateWin();
            }

            private void OnLoadEffect()
            {
                if (effect.entity != null && Camera.main != null)
                {
                    // Projects the camera offset onto the anchor's right axis. For example, a
                    // projection of 8 places the effect 8 units along right from the anchor, in
                    // line with the camera.
                    float cameraDis = Vector3.Dot(Camera.main.transform.position - Instance.battlePoint.position, Instance.battlePoint.right);

                    Vector3 pos = Instance.battlePoint.position + Instance.battlePoint.right * cameraDis;
                    effect.entity.SetPosition(pos.x, pos.y, pos.z);
                    Vector3 dir = -Camera.main.transform.forward;
                    // Flattening the direction keeps the effect upright while it faces the camera.
                    dir.y = 0;
                    effect.entity.GameObj.transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
                }
            }
        }

        public class BattleStateWin : BattleStateBase
        {
            private bool isEnd;

            public BattleStateWin()
            {
            }

            /// <summary>
            /// Reports completion to analytics, shows the win UI and takes a screenshot.
            /// </summary>
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                LJTalkingDataShareSdkScript.Instance.OnCompleted("远征" + Instance.battledata.CurrentMission.ToString());
                UpsightSDK.Instance.OnMissionComplete(LJFightType.ExpeditionFight, "win", Instance.battledata.CurrentMission, false);
                LJMsgUIShow.MsgArg uiShowArg = new LJMsgUIShow.MsgArg();
                uiShowArg.IsModel = false;
                uiShowArg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(63, uiShowArg));

                Instance.GetScreenPicture();
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                // Waits for BattleSelectFighter from the UI.
                return isEnd;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Fighters are destroyed before the new Select state, whose enemy query rebuilds
                // both teams.
                Instance.DestroyFighter();
                return new BattleStateSelect();
            }

            public void OnBattleSelectFighter()
            {
                isEnd = true;
            }
        }

        public class BattleStateLose : BattleStateBase
        {
            private bool isEnd;

            public BattleStateLose()
            {
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                if (Camera.main != null)
                {
                    // The grayscale effect stays on until the next Select state removes it.
                    Camera.main.gameObject.AddComponent<LJGrayscaleEffect>();
                }
                LJTalkingDataShareSdkScript.Instance.OnFaild("远征" + Instance.battledata.CurrentMission.ToString(), string.Empty);
                UpsightSDK.Instance.OnMissionComplete(LJFightType.ExpeditionFight, "lose", Instance.battledata.CurrentMission, false);
                LJMsgUIShow.MsgArg uiShowArg = new LJMsgUIShow.MsgArg();
                uiShowArg.IsModel = false;
                uiShowArg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(64, uiShowArg));

                Instance.GetScreenPicture();
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                return isEnd;
            }

            /// <summary>
            /// Like a win, a loss frees all fighters and returns to Select for another attempt.
            /// </summary>
            public override BattleStateBase OnStateEnd()
            {
                Instance.DestroyFighter();
                return new BattleStateSelect();
            }

            public void OnBattleSelectFighter()
            {
                isEnd = true;
            }
        }
    }
}
