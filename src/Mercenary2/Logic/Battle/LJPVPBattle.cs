/*
 * Runs one arena PVP fight from its stored record and shows it on screen. OnLoadTabData queries
 * the arena data, and OnBattleDataQueried copies the challenger and defender heroes, sorts each
 * team by stand position, seeds the battle random generator and loads the arena scene.
 * OnSceneLoaded then works out the spawn and battle points, registers every hero with a
 * LogicBattle and wraps each one in an LJFighter. After that, Update drives a chain of nested
 * states: loading, the run to the battle line, the fight, then win or lose. The states reach this
 * object only through the static BattleStateBase.Instance that the constructor sets, and the chain
 * stops when the last state returns null.
 */
namespace Cymevel.Mercenary2.Logic.Battle
{
    using System;
    using System.Collections.Generic;
    using Cymevel.Mercenary2.Behaviour;
    using Cymevel.Mercenary2.Character.Mercenary.Fighter;
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Sound;
    using Cymevel.Mercenary2.TalkingDataShareSdk;
    using Cymevel.Mercenary2.UI.Data;
    using LogicBattleTool;
    using UnityEngine;

    /// <summary>
    /// The left side always holds the challenger's heroes and the right side the defender's,
    /// whichever of the two the local player is.
    /// </summary>
    public class LJPVPBattle : LJBattle
    {
        /// <summary>
        /// 战斗逻辑
        /// </summary>
        private LogicBattle logicBattle;

        /// <summary>
        /// 玩家战斗力
        /// </summary>
        private readonly List<LJDtHero> playerHeros = new List<LJDtHero>();

        /// <summary>
        /// 怪物战斗力
        /// </summary>
        private readonly List<LJDtHero> enemyHeros = new List<LJDtHero>();

        /// <summary>
        /// 玩家
        /// </summary>
        private readonly List<LJFighter> players = new List<LJFighter>();

        /// <summary>
        /// 怪物
        /// </summary>
        private readonly List<LJFighter> enemys = new List<LJFighter>();

        /// <summary>
        /// 战斗点
        /// </summary>
        private Transform battlePoint;

        /// <summary>
        /// 战斗状态
        /// </summary>
        private BattleStateBase battleState = new BattleStateLoading();

        /// <summary>
        /// 玩家出生点
        /// </summary>
        private List<Vector3> playerBornPoint = new List<Vector3>();

        /// <summary>
        /// 怪物出生点
        /// </summary>
        private List<Vector3> enemyBornPoint = new List<Vector3>();
        /// <summary>
        /// 胜利音效
        /// </summary>
        private LJSound winSound;

        /// <summary>
        /// Filled in OnSceneLoaded, one per slot, as the positions the fighters run to and stand at
        /// during the fight.
        /// </summary>
        private List<Vector3> playerBattlePoint = new List<Vector3>();
        private List<Vector3> enemyBattlePoint = new List<Vector3>();

        /// <summary>
        /// True when the local character is the challenger in the record. It is handed to every
        /// LJFighter and does not change which side each team is drawn on.
        /// </summary>
        private bool isAttacker = true;
        /// <summary>
        /// Filled by reference from the single battle when the fight ends. Index i is the damage of
        /// challenger slot i, or of defender slot i for the second list.
        /// </summary>
        private List<int> heroDemage = new List<int>();
        private List<int> monsterDemage = new List<int>();

        /// <summary>
        /// Each new instance replaces the static Instance, so every state object works on whichever
        /// battle was built last.
        /// </summary>
        public LJPVPBattle()
        {
            BattleStateBase.Instance = this;
        }

        protected override void OnLoadTabData()
        {
            // Asks the data layer for query 188. The answer arrives in OnBattleDataQueried.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(188, OnBattleDataQueried, new LJDtArena.QPArenaBase()));
        }

        protected void OnBattleDataQueried(LJData data)
        {
            // If the answer is not arena data, both hero lists stay empty and the random generator
            // is not reset, yet the scene below is still loaded.
            if (data is LJDtArena)
            {
                LJDtArena arenaData = data as LJDtArena;
                //战斗随机数
                random = new LogicBattleTool.Math.Random(arenaData.ArenFightInfo.RecordInfo.RandomSpeed);
                // Challengers always fill playerHeros and defenders fill enemyHeros. Only the
                // isAttacker flag reflects which side the local player is on.
                isAttacker = arenaData.ArenFightInfo.RecordInfo.ChalengerId == PlayerMeCharId;
                for (int i = 0; i < arenaData.ArenFightInfo.ChallengerHeros.Count; i++)
                {
                    playerHeros.Add(arenaData.ArenFightInfo.ChallengerHeros[i]);
                }
                for (int i = 0; i < arenaData.ArenFightInfo.DefendHeros.Count; i++)
                {
                    enemyHeros.Add(arenaData.ArenFightInfo.DefendHeros[i]);
                }
                // 给自己的佣兵阵营排序
                for (int i = 0; i < playerHeros.Count - 1; ++i)
                {
                    for (int j = 0; j < playerHeros.Count - i - 1; ++j)
                    {
                        if (playerHeros[j].StandPosition > playerHeros[j + 1].StandPosition)
                        {
                            LJDtHero temp = playerHeros[j];
                            playerHeros[j] = playerHeros[j + 1];
                            playerHeros[j + 1] = temp;
                        }
                    }
                }
                // 将敌方的佣兵阵营排序
                for (int i = 0; i < enemyHeros.Count - 1; ++i)
                {
                    for (int j = 0; j < enemyHeros.Count - i - 1; ++j)
                    {
                        if (enemyHeros[j].StandPosition > enemyHeros[j + 1].StandPosition)
                        {
                            LJDtHero temp = enemyHeros[j];
                            enemyHeros[j] = enemyHeros[j + 1];
                            enemyHeros[j + 1] = temp;
                        }
                    }
                }
            }

            // Scene 201 is loaded whether or not the query returned arena data. OnSceneLoaded runs
            // as its callback.
            scene.Load(201, OnSceneLoaded); //竞技场场景
        }

        protected void OnSceneLoaded()
        {
            // One of the two conditions BattleStateLoading waits for. The other is that every
            // fighter model is loaded.
            sceneLoad = true;

            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = false;
            arg.IsCloseAuto = false;
            // Opens UI 65 as non-modal and keeps it from closing by itself.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(65, arg));

            Camera.main.gameObject.AddComponent<LJDemageShower>();
            Camera.main.gameObject.AddComponent<LJTimeStopManager>();

            // The scene must contain an object named Node2. It is the centre that every battle
            // point is measured from and is later passed to the single battle.
            battlePoint = GameObject.Find("Node2").transform;

            // There are always five slots, so the scene needs Left1 to Left5, and each team can
            // hold at most five heroes. Each battle point is the centre moved back 2.5 along
            // forward, plus the slot offset from BattleTool. For example, an offset of (1, 2)
            // gives centre + right*1 + forward*(-0.5).
            for (int i = 0; i < 5; ++i)
            {
                playerBornPoint.Add(GameObject.Find(string.Format("Left{0}", i + 1)).transform.position);
                playerBattlePoint.Add(battlePoint.position - battlePoint.forward * 5f * 0.5f + battlePoint.right * BattleTool.Instance.LeftPostion[i].x + battlePoint.forward * BattleTool.Instance.LeftPostion[i].y);
            }
            // Same five slots for the right side, using Right1 to Right5 and RightPostion.
            for (int i = 0; i < 5; ++i)
            {
                enemyBornPoint.Add(GameObject.Find(string.Format("Right{0}", i + 1)).transform.position);
                enemyBattlePoint.Add(battlePoint.position - battlePoint.forward * 5f * 0.5f + battlePoint.right * BattleTool.Instance.RightPostion[i].x + battlePoint.forward * BattleTool.Instance.RightPostion[i].y);
            }

            // Built only here, after OnBattleDataQueried has seeded random, because it takes the
            // generator at construction.
            logicBattle = new LogicBattle(BattleType.PVP, random, BattleTool.Instance);
            // Relies on LeftFighters[i] being the logic fighter added in step i, so that
            // players[i], playerHeros[i] and playerBornPoint[i] all describe the same sorted slot.
            for (int i = 0; i < playerHeros.Count; ++i)
            {
                logicBattle.AddFighter(LJBattle.Instance.LoadFighter(playerHeros[i]), true, AddFighterType.FIRST); //添加我放攻击者
                players.Add(new LJFighter(logicBattle.LeftFighters[i], playerHeros[i].Tab.ModelResId, i, isAttacker));
                players[i].StandPosition = playerHeros[i].StandPosition;
                players[i].OnFightBegin();
                // Fighters start at their born points. BattleStateBattleReady later runs them to
                // the battle points.
                players[i].entity.SetPosition(playerBornPoint[i].x, playerBornPoint[i].y, playerBornPoint[i].z);
                players[i].TabId = playerHeros[i].Tab.Id;
                players[i].DeadVoiceId = playerHeros[i].Tab.DieVoice;
                players[i].IsPlayer = true;
                AllFighter.Add(players[i]);
            }
            // Mirrors the player loop for the right side, using RightFighters and the enemy born
            // points.
            for (int i = 0; i < enemyHeros.Count; ++i)
            {
                logicBattle.AddFighter(LJBattle.Instance.LoadFighter(enemyHeros[i]), false, AddFighterType.FIRST);
                enemys.Add(new LJFighter(logicBattle.RightFighters[i], enemyHeros[i].Tab.ModelResId, i, isAttacker));
                enemys[i].StandPosition = enemyHeros[i].StandPosition;
                enemys[i].OnFightBegin();
                enemys[i].entity.SetPosition(enemyBornPoint[i].x, enemyBornPoint[i].y, enemyBornPoint[i].z);
                enemys[i].TabId = enemyHeros[i].Tab.Id;
                enemys[i].DeadVoiceId = enemyHeros[i].Tab.DieVoice;
                enemys[i].IsPlayer = true;
                AllFighter.Add(enemys[i]);
            }          
            
            logicBattle.SetItem(0, 0);
        }

        /// <summary>
        /// Returns true only when every wrapper has an entity with a game object. With both lists
        /// empty it returns true at once.
        /// </summary>
        private bool IsAllFighterLoadOver()
        {
            bool loadOver = true;
            for (int i = 0; i < players.Count; ++i)
            {
                if (players[i] == null || players[i].entity == null || players[i].entity.GameObj == null)
                {
                    loadOver = false;
                }
            }
            for (int i = 0; i < enemys.Count; ++i)
            {
                if (enemys[i] == null || enemys[i].entity == null || enemys[i].entity.GameObj == null)
                {
                    loadOver = false;
                }
            }
            return loadOver;
        }

        /// <summary>
        /// base.Update runs first every frame. When a state reports it is done, OnStateEnd supplies
        /// the next state and its OnStateBegin runs in the same frame. A null state makes every
        /// later call return early. The first loading state comes from the field initializer, so
        /// its OnStateBegin is never called.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (battleState == null)
            {
                return;
            }
            if (battleState.OnStateUpdate())
            {
                battleState = battleState.OnStateEnd();
                if (battleState != null)
                {
                    battleState.OnStateBegin();
                }
            }
        }

        /// <summary>
        /// Destroys every fighter and clears both lists. The win sound is unloaded only if the win
        /// state created it.
        /// </summary>
        public override void DestroyResource()
        {
            base.DestroyResource();
            for (int i = 0; i < players.Count; ++i)
            {
                players[i].Destroy();
                players[i] = null;
            }
            for (int i = 0; i < enemys.Count; ++i)
            {
                enemys[i].Destroy();
                enemys[i] = null;
            }
            players.Clear();
            enemys.Clear();
            if (winSound != null)
            {
                winSound.Unload(false);
            }
        }

        #region 竞技场具体实现的5个阶段

        /// <summary>
        /// 战斗状态基类
        /// </summary>
        public abstract class BattleStateBase
        {
            /// <summary>
            /// Shared by all state classes and set in the LJPVPBattle constructor. Every state
            /// reads and changes the outer battle through it.
            /// </summary>
            public static LJPVPBattle Instance;

            // 进入状态的时间
            protected float StateBeginTime;

            protected BattleStateBase()
            {
            }

            // 这里设计的都是状态机，在此基础上挂载动作，第一个动作叫做进入动作
            public abstract void OnStateBegin();

            // 每帧更新，返回true表示本状态结束
            public abstract bool OnStateUpdate();

            // 状态结束后执行的动作，且返回的事下一个状态,如果不返回，就是结束
            public abstract BattleStateBase OnStateEnd();
        }

        /// <summary>
        /// 战斗状态-加载战斗
        /// </summary>
        public class BattleStateLoading : BattleStateBase
        {
            /// <summary>
            /// Only records the start time. The loading state does not use it.
            /// </summary>
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
            }

            public override bool OnStateUpdate()
            {
                // Waits until the scene flag is set and every fighter model has a game object,
                // checking again each frame.
                if (Instance.SceneLoad && Instance.IsAllFighterLoadOver())
                {
                    return true;
                }
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Fills the loading bar before the run-in starts.
                Instance.levelLoading.SetProgress(1.0f);
                return new BattleStateBattleReady();
            }
        }

        /// <summary>
        /// 战斗状态-准备战斗，播放跑步趋于一致
        /// </summary>
        public class BattleStateBattleReady : BattleStateBase
        {
            /// <summary>
            /// Running speed in world units per second, used only to work out readyTime.
            /// </summary>
            private const float readySpeed = 5.0f;
            /// <summary>
            /// Kept at one second when there are no players.
            /// </summary>
            private float readyTime = 1.0f;

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;

                // Fighters that are dead or have no entity are skipped here and in every loop of
                // this state.
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                    {
                        continue;
                    }
                    //重置为玩家出生点
                    Instance.players[i].entity.SetPosition(Instance.playerBornPoint[i].x, Instance.playerBornPoint[i].y, Instance.playerBornPoint[i].z);
                    //获取玩家向下的方向（向战斗点移动
                    Vector3 point = Instance.playerBattlePoint[Instance.players[i].PositionId - 1] - Instance.playerBornPoint[i];
                    // The normalized vector from the born point to the fighter's battle point
                    // becomes its facing, so it runs straight at its slot.
                    point = point.normalized;
                    Instance.players[i].entity.SetForward(point.x, point.y, point.z);
                    Instance.players[i].PlayAnimation("run", 2, 1.0f, FighterAnimationLayer.Run);
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    if (Instance.enemys[i].IsDead || Instance.enemys[i].entity == null)
                    {
                        continue;
                    }
                    //重置为敌方出生点
                    Instance.enemys[i].entity.SetPosition(Instance.enemyBornPoint[i].x, Instance.enemyBornPoint[i].y, Instance.enemyBornPoint[i].z);
                    //获取敌方向下的方向（向战斗点移动
                    Vector3 point = Instance.enemyBattlePoint[Instance.enemys[i].PositionId - 1] - Instance.enemyBornPoint[i];
                    point = point.normalized;
                    Instance.enemys[i].entity.SetForward(point.x, point.y, point.z);
                    Instance.enemys[i].PlayAnimation("run", 2, 1.0f, FighterAnimationLayer.Run);
                }

                //计算跑动时间
                if (Instance.players.Count == 0)
                {
                    return;
                }
                // PositionId is one-based, so slot PositionId 1 maps to battle point index 0. Any
                // value outside 1 to 5 would fall outside the list.
                Vector3 playerPoint = Instance.playerBattlePoint[Instance.players[0].PositionId - 1];
                // One run time is used for every fighter. It is taken from the first player's
                // distance at speed 5, so with a distance of 10 the run lasts 2 seconds. Fighters
                // whose path is longer or shorter are snapped into place when the time runs out.
                // With no players the default run time is kept.
                readyTime = (playerPoint - Instance.playerBornPoint[0]).magnitude / readySpeed;
            }

            /// <summary>
            /// While time remains, each fighter is moved each frame along the line from its born
            /// point to its battle point. Once time is up, everyone is snapped to the battle points
            /// and the state ends.
            /// </summary>
            public override bool OnStateUpdate()
            {
                float currentTime = Time.time;
                float t = currentTime - StateBeginTime;
                // Snapping covers fighters whose path was longer than the first player's, since
                // all of them share one readyTime.
                if ((t) > readyTime)
                {
                    for (int i = 0; i < Instance.players.Count; ++i)
                    {
                        if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                        {
                            continue;
                        }
                        Vector3 nextPoint = Instance.playerBattlePoint[Instance.players[i].PositionId - 1];
                        Instance.players[i].entity.SetPosition(nextPoint.x, nextPoint.y, nextPoint.z);
                    }
                    for (int i = 0; i < Instance.enemys.Count; ++i)
                    {
                        if (Instance.enemys[i].IsDead || Instance.enemys[i].entity == null)
                        {
                            continue;
                        }
                        Vector3 nextPoint = Instance.enemyBattlePoint[Instance.enemys[i].PositionId - 1];
                        Instance.enemys[i].entity.SetPosition(nextPoint.x, nextPoint.y, nextPoint.z);
                    }
                    return true;
                }
                
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                    {
                        continue;
                    }
                    Vector3 nextPoint = Instance.playerBattlePoint[Instance.players[i].PositionId - 1];
                    // t / readyTime runs from 0 to 1 over the run. For example, with readyTime 2
                    // and t 0.5, the fighter is a quarter of the way from its born point to its
                    // battle point.
                    nextPoint = Vector3.Lerp(Instance.playerBornPoint[Instance.players[i].PositionId - 1], nextPoint, t / readyTime);
                    RaycastHit rayHit;
                    // Casts down from 5 units above the point, over 20 units, against layer mask
                    // 8192, to find the ground height. With no hit, the interpolated height is
                    // kept.
                    if (Physics.Raycast(new Ray(nextPoint + Vector3.up * 5f, Vector3.down), out rayHit, 20, 8192))
                    {
                        Instance.players[i].entity.SetPosition(nextPoint.x, rayHit.point.y, nextPoint.z);
                    }
                    else
                    {
                        Instance.players[i].entity.SetPosition(nextPoint.x, nextPoint.y, nextPoint.z);
                    }
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    if (Instance.enemys[i].IsDead || Instance.enemys[i].entity == null)
                    {
                        continue;
                    }
                    Vector3 nextPoint = Instance.enemyBattlePoint[Instance.enemys[i].PositionId - 1];
                    nextPoint = Vector3.Lerp(Instance.enemyBornPoint[Instance.enemys[i].PositionId - 1], nextPoint, t / readyTime);
                    RaycastHit rayHit;
                    // Enemies use a shorter ray, starting 2 units up and reaching 10 units, so on
                    // ground outside that range they keep the interpolated height.
                    if (Physics.Raycast(new Ray(nextPoint + Vector3.up * 2f, Vector3.down), out rayHit, 10, 8192))
                    {
                        Instance.enemys[i].entity.SetPosition(nextPoint.x, rayHit.point.y, nextPoint.z);
                    }
                    else
                    {
                        Instance.enemys[i].entity.SetPosition(nextPoint.x, nextPoint.y, nextPoint.z);
                    }
                }
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // The fight begins as soon as every fighter stands on its battle point.
                return new BattleStateBattle();
            }
        }

        /// <summary>
        /// 战斗状态-战斗
        /// </summary>
        public class BattleStateBattle : BattleStateBase
        {
            /// <summary>
            /// Created in OnStateBegin. Used to run the fight and, at the end, to collect inputs
            /// and damage totals.
            /// </summary>
            private LJSingleBattle singleBattle;
            /// <summary>
            /// Set once, on the frame the fight result first arrives. OnStateEnd uses it to choose
            /// the win or lose state.
            /// </summary>
            private bool isWin;
            private bool isEnd;

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;

                // The camera is optional. When it exists, its Animator is turned off and follow
                // mode starts at a point 20 units ahead of the camera along its own forward
                // direction, keeping its current rotation.
                GameObject cameraObj = GameObject.Find("BattleCamera");
                if (cameraObj != null)
                {
                    Animator anim = cameraObj.GetComponent<Animator>();
                    anim.enabled = false;

                    Vector3 position = cameraObj.transform.TransformPoint(Vector3.forward * 20);
                    Quaternion rotation = cameraObj.transform.rotation;
                    LJBhvKeepFollow keepFollow = cameraObj.GetComponent<LJBhvKeepFollow>();
                    keepFollow.InitForArena(position, rotation);
                }

                // Called again after the first call in OnSceneLoaded, now that the run-in is over.
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    Instance.players[i].OnFightBegin();
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    Instance.enemys[i].OnFightBegin();
                }

                singleBattle = new LJSingleBattle(Instance.logicBattle, Instance.players, Instance.enemys, Instance.battlePoint);
            }

            /// <summary>
            /// Works in two phases. Until a result arrives, the fight is updated and the default
            /// BattleResult value means it is still going. After that, only the end actions are
            /// updated, until IsBattleActionEnd reports them finished.
            /// </summary>
            public override bool OnStateUpdate()
            {
                if (isEnd)
                {
                    singleBattle.UpdateBattleEnd();
                    return singleBattle.IsBattleActionEnd();
                }
                BattleResult result = singleBattle.Update();
                // The result frame returns false, so the end actions get at least one update
                // before the state can finish.
                if (result == BattleResult.WIN)
                {
                    isEnd = true;
                    isWin = true;
                    singleBattle.Battle.OnBattleEnd();
                    return false;
                }
                else if (result != default(BattleResult))
                {
                    isEnd = true;
                    isWin = false;
                    singleBattle.Battle.OnBattleEnd();
                    return false;
                }
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Fighters are ended first. Then the single battle wraps up, its player and
                // auto-battle inputs are added to the base lists, and damage is copied to the
                // result data before the next state is picked.
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    Instance.players[i].OnFightEnd();
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    Instance.enemys[i].OnFightEnd();
                }

                singleBattle.OnBattleEnd();

                Instance.playerSkillInput.Add(singleBattle.PlayerInput);
                Instance.autoBattleInput.Add(singleBattle.AutoBattle);

                //刷双方的数据Result页面
                GetTotleDemage();

                if (isWin)
                {
                    return new BattleStateWin();
                }
                return new BattleStateLose();
            }

            /// <summary>
            /// 战斗结束时调，刷细节面板
            /// </summary>
            private void GetTotleDemage()
            {
                // The two lists are filled by reference on the outer battle. Because the player
                // list always holds the challengers, hero damage is reported as challenger damage
                // and monster damage as defender damage.
                singleBattle.GetAttackDemage(ref Instance.heroDemage, ref Instance.monsterDemage);
                for (int i = 0; i < Instance.heroDemage.Count; i++)
                {
                    LJUIDataFight.Instance.SetChallengerHeroDamage(i, Instance.heroDemage[i]);
                }
                for (int i = 0; i < Instance.monsterDemage.Count; i++)
                {
                    LJUIDataFight.Instance.SetDefenderHeroDamage(i, Instance.monsterDemage[i]);
                }
            }
        }

        /// <summary>
        /// 战斗状态-胜利
        /// </summary>
        public class BattleStateWin : BattleStateBase
        {
            /// <summary>
            /// The win state ends once more than 3 seconds have passed since it began.
            /// </summary>
            private const float victoryTime = 3.0f;
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                // Surviving players play victory on the Forbid layer and stand on the Normal
                // layer.
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    if (!Instance.players[i].IsDead)
                    {
                        Instance.players[i].PlayAnimation("victory", 1, 1.0f, FighterAnimationLayer.Forbid);
                        Instance.players[i].PlayAnimation("stand", 2, 1.0f, FighterAnimationLayer.Normal);
                    }
                }

                // The sound loads in the background and plays from its callback. DestroyResource
                // unloads it later.
                Instance.winSound = new LJSound();
                Instance.winSound.Load(171004, OnLoadWinSound); //加载胜利音效
            }

            private void OnLoadWinSound()
            {
                Instance.winSound.Play();
            }

            public override bool OnStateUpdate()
            {
                if (Time.time - StateBeginTime > victoryTime)
                {
                    return true;
                }
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Reports completion under the arena label and a PVP win. It then opens the result
                // page, UI 49, and calls GetScreenPicture. Returning null ends the state chain.
                LJTalkingDataShareSdkScript.Instance.OnCompleted("竞技场");
                UpsightSDK.Instance.OnMissionComplete(LJFightType.PvpFight, "win", 1, false);
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = false;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(49, arg)); //战斗结果页面
                Instance.GetScreenPicture();

                return null;
            }
        }

        /// <summary>
        /// 战斗状态-失败
        /// </summary>
        public class BattleStateLose : BattleStateBase
        {
            /// <summary>
            /// The lose state ends once more than 3 seconds have passed since it began.
            /// </summary>
            private const float loseTime = 3.0f;
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;

                // Turns the main camera grey, if there is one, then has the surviving enemies play
                // the same victory and stand animations the winners use.
                if (Camera.main != null)
                {
                    Camera.main.gameObject.AddComponent<LJGrayscaleEffect>();
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    if (!Instance.enemys[i].IsDead)
                    {
                        Instance.enemys[i].PlayAnimation("victory", 1, 1.0f, FighterAnimationLayer.Forbid);
                        Instance.enemys[i].PlayAnimation("stand", 2, 1.0f, FighterAnimationLayer.Normal);
                    }
                }
            }

            public override bool OnStateUpdate()
            {
                if (Time.time - StateBeginTime > loseTime)
                {
                    return true;
                }
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Reports the failure with an empty reason, logs a PVP loss, and opens the same
                // result page as a win. Returning null ends the state chain.
                LJTalkingDataShareSdkScript.Instance.OnFaild("竞技场", string.Empty);
                UpsightSDK.Instance.OnMissionComplete(LJFightType.PvpFight, "lose", 1, false);
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = false;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(49, arg)); //战斗结果页面
                Instance.GetScreenPicture();
                return null;
            }
        }
        #endregion
    }
}
