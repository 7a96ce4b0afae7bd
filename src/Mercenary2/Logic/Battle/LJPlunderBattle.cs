/*
 * Runs a plunder battle scene as a chain of nested state objects that a per-frame Update advances:
 * loading, march-in, fight, then a win or lose ending. The hero lists come either from a data
 * query or from cached plunder info, and are sorted by stand position. When the scene loads, spawn
 * and battle points are built, and each hero becomes a logic fighter paired with a scene LJFighter
 * at the same index. The states reach this shared data through one static Instance set in the
 * constructor. A live fight's inputs and the final fighter state are packed into a fight-end
 * record and sent out; auto and replay fights reuse a stored record instead.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Scene;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.UI;
using LogicBattleTool;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// Holds the hero data, fighters, spawn and battle points, and recorded inputs. The nested
    /// states read and change these through BattleStateBase.Instance.
    /// </summary>
    public class LJPlunderBattle : LJBattle
    {
        /// <summary>
        /// One phase of the battle. Update calls OnStateUpdate every frame until it returns true,
        /// then calls OnStateEnd to get the next state and calls OnStateBegin on it. A null next
        /// state stops the state machine.
        /// </summary>
        public abstract class BattleStateBase
        {
            /// <summary>
            /// Static, so every state object reads the same battle; it is assigned in the
            /// LJPlunderBattle constructor, and a newer battle replaces it for all states.
            /// </summary>
            public static LJPlunderBattle Instance;
            /// <summary>
            /// Set by the timed states in OnStateBegin; the elapsed time Time.time minus this value
            /// drives their timeouts and interpolation.
            /// </summary>
            protected float StateBeginTime;

            public abstract void OnStateBegin();
            public abstract bool OnStateUpdate();
            public abstract BattleStateBase OnStateEnd();
        }

        /// <summary>
        /// The first state: it is created by a field initializer, so its OnStateBegin is never
        /// called. Its update does not read StateBeginTime.
        /// </summary>
        public class BattleStateLoading : BattleStateBase
        {
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
            }

            public override bool OnStateUpdate()
            {
                // Both checks must pass in the same frame: the scene must be loaded and every
                // fighter must have a model object. With no fighters on either side, only the
                // scene check matters.
                if (Instance.SceneLoad)
                {
                    if (Instance.IsAllFighterLoadOver())
                    {
                        return true;
                    }
                }
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // The loading bar is forced to full before the march-in starts, whatever progress
                // it last showed.
                Instance.levelLoading.SetProgress(1.0f);
                return new BattleStateBattleReady();
            }
        }

        /// <summary>
        /// Moves every living fighter from its spawn point to its battle slot over readyTime
        /// seconds, then snaps it exactly onto the slot.
        /// </summary>
        public class BattleStateBattleReady : BattleStateBase
        {
            /// <summary>
            /// Units per second used to turn the first player's path length into a duration;
            /// readyTime keeps its default of 1 second when there are no players.
            /// </summary>
            static float readySpeed = 5f;
            private float readyTime = 1;
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;

                // Fighter i uses spawn point i, and the target slot is chosen by PositionId minus
                // one. With five points per side, this needs at most five fighters per side and
                // PositionId values from 1 to 5.
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                        continue;

                    Instance.players[i].entity.SetPosition(Instance.playerBornPoint[i].x, Instance.playerBornPoint[i].y, Instance.playerBornPoint[i].z);
                    // The facing is the normalized vector from spawn to slot, so the run animation
                    // points along the march path.
                    Vector3 battlePoint = Instance.playerBattlePoint[Instance.players[i].PositionId - 1] - Instance.playerBornPoint[i];
                    battlePoint = battlePoint.normalized;
                    Instance.players[i].entity.SetForward(battlePoint.x, battlePoint.y, battlePoint.z);
                    Instance.players[i].PlayAnimation("run", 2, 1.0f, FighterAnimationLayer.Run);
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    if (Instance.enemys[i].IsDead || Instance.enemys[i].entity == null)
                        continue;
                    Instance.enemys[i].entity.SetPosition(Instance.enemyBornPoint[i].x, Instance.enemyBornPoint[i].y, Instance.enemyBornPoint[i].z);
                    Vector3 battlePoint = Instance.enemyBattlePoint[Instance.enemys[i].PositionId - 1] - Instance.enemyBornPoint[i];
                    battlePoint = battlePoint.normalized;
                    Instance.enemys[i].entity.SetForward(battlePoint.x, battlePoint.y, battlePoint.z);
                    Instance.enemys[i].PlayAnimation("run", 2, 1.0f, FighterAnimationLayer.Run);
                }

                // The march duration is taken from the first player's path only and shared by
                // every fighter on both sides; with no players the default time is kept. At speed
                // 5, a 10-unit path gives readyTime 2 seconds.
                if (Instance.players.Count == 0)
                {
                    return;
                }
                Vector3 battlepoint = Instance.playerBattlePoint[Instance.players[0].PositionId - 1];
                readyTime = (battlepoint - Instance.playerBornPoint[0]).magnitude / readySpeed;
            }

            public override bool OnStateUpdate()
            {
                // Once the time is up, fighters are placed on their slots at the slot's own
                // height, not at a raycast height, and the state ends in this same frame.
                if (Time.time - StateBeginTime > readyTime)
                {
                    for (int i = 0; i < Instance.players.Count; ++i)
                    {
                        if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                            continue;

                        Vector3 battlePoint = Instance.playerBattlePoint[Instance.players[i].PositionId - 1];
                        Instance.players[i].entity.SetPosition(battlePoint.x, battlePoint.y, battlePoint.z);
                    }
                    for (int i = 0; i < Instance.enemys.Count; ++i)
                    {
                        if (Instance.enemys[i].IsDead || Instance.enemys[i].entity == null)
                            continue;
                        Vector3 battlePoint = Instance.enemyBattlePoint[Instance.enemys[i].PositionId - 1];
                        Instance.enemys[i].entity.SetPosition(battlePoint.x, battlePoint.y, battlePoint.z);
                    }
                    return true;
                }
                else
                {
                    for (int i = 0; i < Instance.players.Count; ++i)
                    {
                        if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                            continue;

                        Vector3 battlePoint = Instance.playerBattlePoint[Instance.players[i].PositionId - 1];
                        // The fraction is the elapsed time over readyTime. With readyTime 2 and
                        // 0.5 seconds elapsed, the fighter is a quarter of the way from spawn to
                        // slot.
                        battlePoint = Vector3.Lerp(Instance.playerBornPoint[Instance.players[i].PositionId - 1], battlePoint, (Time.time - StateBeginTime) / readyTime);
                        RaycastHit rayHit;
                        // The ray starts 5 units above the interpolated point and reaches 20 units
                        // down. On a hit, the fighter stands at the hit height so it follows the
                        // ground. On a miss, it keeps the interpolated height.
                        if (Physics.Raycast(new Ray(battlePoint + Vector3.up * 5f, Vector3.down), out rayHit, 20f, 8192))
                        {
                            Instance.players[i].entity.SetPosition(battlePoint.x, rayHit.point.y, battlePoint.z);
                        }
                        else
                        {
                            Instance.players[i].entity.SetPosition(battlePoint.x, battlePoint.y, battlePoint.z);
                        }
                    }
                    for (int i = 0; i < Instance.enemys.Count; ++i)
                    {
                        if (Instance.enemys[i].IsDead || Instance.enemys[i].entity == null)
                            continue;
                        Vector3 battlePoint = Instance.enemyBattlePoint[Instance.enemys[i].PositionId - 1];
                        battlePoint = Vector3.Lerp(Instance.enemyBornPoint[Instance.enemys[i].PositionId - 1], battlePoint, (Time.time - StateBeginTime) / readyTime);
                        RaycastHit rayHit;
                        // Enemies use a shorter probe: it starts 2 units above the point and
                        // reaches 10 units down, with the same layer mask.
                        if (Physics.Raycast(new Ray(battlePoint + Vector3.up * 2f, Vector3.down), out rayHit, 10f, 8192))
                        {
                            Instance.enemys[i].entity.SetPosition(battlePoint.x, rayHit.point.y, battlePoint.z);
                        }
                        else
                        {
                            Instance.enemys[i].entity.SetPosition(battlePoint.x, battlePoint.y, battlePoint.z);
                        }
                    }
                    return false;
                }
            }

            public override BattleStateBase OnStateEnd()
            {
                return new BattleStateBattle();
            }
        }

        /// <summary>
        /// Runs the fight through LJSingleBattle until a result appears, and lets the end actions
        /// finish. It then records the outcome and chooses the win or lose state.
        /// </summary>
        public class BattleStateBattle : BattleStateBase
        {
            private LJSingleBattle singleBattle;
            private bool isWin;
            private bool isEnd;
            private LogicBattleTool.BattleResult result;
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;

                // If the scene has a BattleCamera, its Animator is switched off. The follow
                // behaviour then starts from a point 20 units in front of the camera, keeping the
                // camera's current rotation.
                GameObject battleCamera = GameObject.Find("BattleCamera");
                if (battleCamera != null)
                {
                    Animator anim = battleCamera.GetComponent<Animator>();
                    anim.enabled = false;
                    Vector3 position = battleCamera.transform.TransformPoint(Vector3.forward * 20f);
                    Quaternion rotation = battleCamera.transform.rotation;

                    LJBhvKeepFollow follow = battleCamera.GetComponent<LJBhvKeepFollow>();
                    follow.InitForArena(position, rotation);
                }

                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    Instance.players[i].OnFightBegin();
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    Instance.enemys[i].OnFightBegin();
                }

                // The single battle works on the same fighter lists and logic battle as this
                // class, so its changes show up in players and enemys.
                singleBattle = new LJSingleBattle(Instance.logicBattle, Instance.players, Instance.enemys, Instance.battlePoint);
                // Replay and auto fights are given the stored fight-end record, which
                // PlayBackOption reads during the update.
                if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderReplayFight
                    || LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight)
                {
                    singleBattle.FighteEndBase = LJUIHelperFight.Instance.FighteEndBase;
                }

                // For an auto fight, this is called even when IsAutoWar is false, so the single
                // battle is explicitly set to the current IsAutoWar value.
                if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight ||
                    LJUIDataExclusiveEquip.Instance.IsAutoWar)
                {
                    singleBattle.Battle.SetAutoBattle(LJUIDataExclusiveEquip.Instance.IsAutoWar);
                }
            }

            public override bool OnStateUpdate()
            {
                // Once a result exists, only the end-of-battle actions keep running. The state
                // finishes when IsBattleActionEnd reports true.
                if (isEnd)
                {
                    singleBattle.UpdateBattleEnd();
                    if (singleBattle.IsBattleActionEnd())
                    {
                        return true;
                    }
                    return false;
                }
                // Recorded input is played back only when auto war is off and the fight is a
                // replay or auto fight.
                if (!LJUIDataExclusiveEquip.Instance.IsAutoWar)
                {
                    if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderReplayFight
                        || LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight)
                    {
                        singleBattle.PlayBackOption();
                    }
                }
                result = singleBattle.Update();

                if (result == LogicBattleTool.BattleResult.WIN)
                {
                    isEnd = true;
                    isWin = true;
                    singleBattle.Battle.OnBattleEnd();
                    return false;
                }
                else if (result != default(LogicBattleTool.BattleResult))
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
                // Fighters are told the fight ended before the single battle closes and before the
                // result is packed.
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    Instance.players[i].OnFightEnd();
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    Instance.enemys[i].OnFightEnd();
                }
                singleBattle.OnBattleEnd();

                // Only a live plunder fight builds and sends a fight-end record; replay and auto
                // fights send nothing here.
                if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight)
                {
                    // This fight's skill and auto-battle inputs must be added before OnEndBattle,
                    // because OnEndBattle reads these lists to build the record.
                    Instance.playerSkillInput.Add(singleBattle.PlayerInput);
                    Instance.autoBattleInput.Add(singleBattle.AutoBattle);

                    LJDtPlunder.OPExclusiveRobFightEnd param = new LJDtPlunder.OPExclusiveRobFightEnd();
                    param.Index = LJUIDataExclusiveEquip.Instance.Index;
                    Instance.OnEndBattle(param, result);
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(203, new LJDtOperationParam[] { param }));
                    // The filled record is kept on the fight helper, where later replay or auto
                    // fights read it back as FighteEndBase.
                    LJUIHelperFight.Instance.FighteEndBase = param.FighteEndBase;
                }

                // The damage totals are copied into the UI data before EndBattleInit clears the
                // recorded inputs.
                GetTotleDemage();
                Instance.EndBattleInit();
                if (isWin)
                    return new BattleStateWin();
                else
                    return new BattleStateLose();
            }

            /// <summary>
            /// Fills the two damage lists from the single battle through ref parameters. Each list
            /// index is then written to the challenger or defender damage slot with the same index.
            /// </summary>
            private void GetTotleDemage()
            {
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
        /// Plays the victory pose for surviving players, then waits a fixed 3 seconds before
        /// leaving the battle.
        /// </summary>
        public class BattleStateWin : BattleStateBase
        {
            const float victoryTime = 3.0f;
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    if (!Instance.players[i].IsDead)
                    {
                        Instance.players[i].PlayAnimation("victory", 1, 1.0f, (int)FighterAnimationLayer.System);
                        Instance.players[i].PlayAnimation("stand", 2, 1.0f, (int)FighterAnimationLayer.Run);
                    }
                }

                // The sound is kept on the battle, so DestroyResource can unload it. It plays only
                // when the load callback runs.
                Instance.winSound = new LJSound();
                Instance.winSound.Load(171004, OnLoadWinSound);
            }

            public override bool OnStateUpdate()
            {
                // The 3-second timer starts in OnStateBegin; the first frame past it ends the
                // state.
                if (Time.time - StateBeginTime > victoryTime)
                {
                    return true;
                }
                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // An auto fight skips the result screen and asks the fight helper to repeat the
                // plunder fight. Returning null stops this state machine.
                if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight)
                {
                    LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderFightRepeat);
                    return null;
                }
                LJTalkingDataShareSdkScript.Instance.OnCompleted("竞技场");
                UpsightSDK.Instance.OnMissionComplete(LJFightType.PlunderFight, "win", 1, false);
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = false;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(175, arg));
                // The result panel is shown, and panel 174, opened in OnSceneLoaded, is hidden.
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(174));

                // If the clicked fragment has an entry in RobableInfos, its refresh time is set to
                // the current server time. A missing key leaves the entries unchanged.
                if (LJUIDataExclusiveEquip.Instance.RobableInfos.ContainsKey(LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId))
                {
                    LJUIDataExclusiveEquip.PlunderRobable robableInfo = LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId];
                    robableInfo.RefreshTime = LJTime.ServerTime;
                }
                Instance.GetScreenPicture();
                // Returning null leaves battleState empty, so Update stops advancing states after
                // this.
                return null;
            }

            private void OnLoadWinSound()
            {
                Instance.winSound.Play();
            }
        }

        /// <summary>
        /// Grays out the main camera if one exists and plays the victory pose for surviving
        /// enemies. It waits 3 seconds, then ends like the win state but with a different panel and
        /// a failure event.
        /// </summary>
        public class BattleStateLose : BattleStateBase
        {
            const float loseTime = 3.0f;
            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                if (Camera.main != null)
                {
                    Camera.main.gameObject.AddComponent<LJGrayscaleEffect>();
                }
                for (int i = 0; i < Instance.enemys.Count; ++i)
                {
                    if (!Instance.enemys[i].IsDead)
                    {
                        Instance.enemys[i].PlayAnimation("victory", 1, 1.0f, (int)FighterAnimationLayer.System);
                        Instance.enemys[i].PlayAnimation("stand", 2, 1.0f, (int)FighterAnimationLayer.Run);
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
                // As in the win state, an auto fight repeats the fight without showing a result
                // panel.
                if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight)
                {
                    LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PlunderFightRepeat);
                    return null;
                }
                LJTalkingDataShareSdkScript.Instance.OnFaild("竞技场", string.Empty);
                UpsightSDK.Instance.OnMissionComplete(LJFightType.PlunderFight, "lose", 1, false);
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = false;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(176, arg));
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(174));
                Instance.GetScreenPicture();
                return null;
            }
        }

        /// <summary>
        /// Created in OnSceneLoaded. Its LeftFighters and RightFighters lists are indexed in the
        /// same order as players and enemys.
        /// </summary>
        private LogicBattle logicBattle;

        /// <summary>
        /// The scene's Node2 transform; all battle slots are placed relative to its position, right
        /// and forward axes.
        /// </summary>
        private Transform battlePoint;
        private int defendId;
        /// <summary>
        /// Filled once from the plunder info and sorted by StandPosition. The order decides each
        /// hero's spawn point and fighter index.
        /// </summary>
        private List<LJDtHero> playerHeros = new List<LJDtHero>();
        private List<LJDtHero> enemyHeros = new List<LJDtHero>();

        /// <summary>
        /// Scene fighters; index i matches hero i and logic fighter i on the same side.
        /// </summary>
        private List<LJFighter> players = new List<LJFighter>();
        private List<LJFighter> enemys = new List<LJFighter>();

        /// <summary>
        /// Null after the win or lose state ends, which stops all state processing in Update.
        /// </summary>
        private BattleStateBase battleState = new BattleStateLoading();

        /// <summary>
        /// Five entries per side, built in OnSceneLoaded. Spawn points are indexed by fighter
        /// order, battle slots by PositionId minus one.
        /// </summary>
        private List<Vector3> playerBornPoint = new List<Vector3>();
        private List<Vector3> enemyBornPoint = new List<Vector3>();
        private List<Vector3> playerBattlePoint = new List<Vector3>();
        private List<Vector3> enemyBattlePoint = new List<Vector3>();

        private LJSound winSound;
        /// <summary>
        /// True when the plunder info's CharId equals this player's id; it is passed to every
        /// LJFighter on both sides.
        /// </summary>
        private bool isAttacker = true;

        /// <summary>
        /// Filled by GetTotleDemage after the fight; heroDemage covers the challenger side and
        /// monsterDemage the defender side.
        /// </summary>
        private List<int> heroDemage = new List<int>();
        private List<int> monsterDemage = new List<int>();

        /// <summary>
        /// Sets the shared Instance first, so the initial loading state and all later states reach
        /// this battle.
        /// </summary>
        public LJPlunderBattle()
            : base()
        {
            BattleStateBase.Instance = this;
        }

        /// <summary>
        /// An auto fight reads the cached plunder info straight away. Any other fight queries the
        /// plunder data and continues in OnBattleDataQueried.
        /// </summary>
        protected override void OnLoadTabData()
        {
            if (LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight)
            {
                AutoFightData();
                return;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlunder, OnBattleDataQueried,
                new LJDtQueryParam[] { new LJDtPlunder.QPExclusiveRob() }));
        }

        /// <summary>
        /// Mirrors OnBattleDataQueried, but takes the plunder info already held by the
        /// exclusive-equip data instead of a query result.
        /// </summary>
        private void AutoFightData()
        {
            // With no cached info, the scene load is never requested from this path.
            if (LJUIDataExclusiveEquip.Instance.PlunderMyInfo == null)
                return;

            // Both loading paths seed the random generator from CharRank before the logic battle
            // is created with it.
            random = new LogicBattleTool.Math.Random(LJUIDataExclusiveEquip.Instance.CharRank);
            // Decides which side the local player is shown as, by comparing the record's CharId
            // with this player's id.
            isAttacker = LJUIDataExclusiveEquip.Instance.CharId == PlayerMeCharId;
            defendId = LJUIDataExclusiveEquip.Instance.PlunderMyInfo.DefendHeroInfo.Player.FragIndex;
            for (int i = 0; i < LJUIDataExclusiveEquip.Instance.PlunderMyInfo.ChallengerHeros.Count; i++)
            {
                playerHeros.Add(LJUIDataExclusiveEquip.Instance.PlunderMyInfo.ChallengerHeros[i]);
            }
            for (int i = 0; i < LJUIDataExclusiveEquip.Instance.PlunderMyInfo.DefendHeros.Count; i++)
            {
                enemyHeros.Add(LJUIDataExclusiveEquip.Instance.PlunderMyInfo.DefendHeros[i]);
            }
            //修改英雄站位 
            for (int i = 0; i < playerHeros.Count - 1; i++)
            {
                // A bubble sort that orders heroes by ascending StandPosition and keeps heroes
                // with equal positions in their original order. For example, positions 3, 1, 2
                // become 1, 2, 3.
                for (int j = 0; j < (playerHeros.Count - i - 1); j++)
                {
                    if (playerHeros[j].StandPosition > playerHeros[j + 1].StandPosition)
                    {
                        LJDtHero tempFighter = playerHeros[j];
                        playerHeros[j] = playerHeros[j + 1];
                        playerHeros[j + 1] = tempFighter;
                    }
                }
            }
            for (int i = 0; i < enemyHeros.Count - 1; i++)
            {
                for (int j = 0; j < (enemyHeros.Count - i - 1); j++)
                {
                    if (enemyHeros[j].StandPosition > enemyHeros[j + 1].StandPosition)
                    {
                        LJDtHero tempFighter = enemyHeros[j];
                        enemyHeros[j] = enemyHeros[j + 1];
                        enemyHeros[j + 1] = tempFighter;
                    }
                }
            }
            // The scene load must start after the hero lists are ready, because OnSceneLoaded
            // builds fighters from them.
            scene.Load(201, OnSceneLoaded);
        }

        /// <summary>
        /// Callback for the plunder data query. If the result is a LJDtPlunder, it fills and sorts
        /// the hero lists the same way AutoFightData does.
        /// </summary>
        protected void OnBattleDataQueried(LJData data)
        {
            LJDtPlunder tempData = data as LJDtPlunder;
            if (tempData != null)
            {
                random = new LogicBattleTool.Math.Random(LJUIDataExclusiveEquip.Instance.CharRank);
                isAttacker = LJUIDataExclusiveEquip.Instance.CharId == PlayerMeCharId;
                defendId = tempData.PlunderMyInfo.DefendHeroInfo.Player.FragIndex;
                for (int i = 0; i < tempData.PlunderMyInfo.ChallengerHeros.Count; i++)
                {
                    playerHeros.Add(tempData.PlunderMyInfo.ChallengerHeros[i]);
                }
                for (int i = 0; i < tempData.PlunderMyInfo.DefendHeros.Count; i++)
                {
                    enemyHeros.Add(tempData.PlunderMyInfo.DefendHeros[i]);
                }
                //修改英雄站位 
                for (int i = 0; i < playerHeros.Count - 1; i++)
                {
                    for (int j = 0; j < (playerHeros.Count - i - 1); j++)
                    {
                        if (playerHeros[j].StandPosition > playerHeros[j + 1].StandPosition)
                        {
                            LJDtHero tempFighter = playerHeros[j];
                            playerHeros[j] = playerHeros[j + 1];
                            playerHeros[j + 1] = tempFighter;
                        }
                    }
                }
                for (int i = 0; i < enemyHeros.Count - 1; i++)
                {
                    for (int j = 0; j < (enemyHeros.Count - i - 1); j++)
                    {
                        if (enemyHeros[j].StandPosition > enemyHeros[j + 1].StandPosition)
                        {
                            LJDtHero tempFighter = enemyHeros[j];
                            enemyHeros[j] = enemyHeros[j + 1];
                            enemyHeros[j + 1] = tempFighter;
                        }
                    }
                }
            }

            scene.Load(201, OnSceneLoaded);
        }

        /// <summary>
        /// Needs scene objects named Node2, Left1 to Left5 and Right1 to Right5, plus a main
        /// camera. It creates the logic battle and one fighter per hero.
        /// </summary>
        protected void OnSceneLoaded()
        {
            sceneLoad = true;

            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = false;
            arg.IsCloseAuto = false;
            // Panel 174 is shown here and hidden again by the win and lose states.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(174, arg));

            Camera.main.gameObject.AddComponent<LJDemageShower>();
            Camera.main.gameObject.AddComponent<LJTimeStopManager>();

            battlePoint = GameObject.Find("Node2").transform;

            for (int i = 0; i < 5; ++i)
            {
                playerBornPoint.Add(GameObject.Find(string.Format("Left{0}", i + 1)).transform.position);
                // Each slot starts 2.5 units behind Node2 and is offset by the BattleTool table
                // entry along the node's right and forward axes. An entry of (1, 2) gives Node2
                // plus 1 unit to the right and 0.5 units forward.
                playerBattlePoint.Add(battlePoint.position - battlePoint.forward * 5F * 0.5F
                    + battlePoint.right * LogicBattleTool.BattleTool.Instance.LeftPostion[i].x
                    + battlePoint.forward * LogicBattleTool.BattleTool.Instance.LeftPostion[i].y);
            }
            for (int i = 0; i < 5; ++i)
            {
                enemyBornPoint.Add(GameObject.Find(string.Format("Right{0}", i + 1)).transform.position);
                enemyBattlePoint.Add(battlePoint.position - battlePoint.forward * 5F * 0.5F
                    + battlePoint.right * LogicBattleTool.BattleTool.Instance.RightPostion[i].x
                    + battlePoint.forward * LogicBattleTool.BattleTool.Instance.RightPostion[i].y);
            }

            // The logic battle uses the generator seeded earlier and the shared BattleTool
            // instance.
            logicBattle = new LogicBattle(LogicBattleTool.BattleType.PLUNDER, random, LogicBattleTool.BattleTool.Instance);
            for (int i = 0; i < playerHeros.Count; ++i)
            {
                // Each hero is added to the logic battle before its LJFighter is built from
                // LeftFighters[i]. This relies on the logic fighter landing at the same index i.
                logicBattle.AddFighter(LJBattle.Instance.LoadFighter(playerHeros[i]), true, LogicBattleTool.AddFighterType.FIRST);
                players.Add(new LJFighter(logicBattle.LeftFighters[i], playerHeros[i].Tab.ModelResId, i, isAttacker));
                players[i].StandPosition = playerHeros[i].StandPosition;
                players[i].OnFightBegin();
                // Fighters start at spawn point i. The ready state later sets their position and
                // facing again.
                players[i].entity.SetPosition(playerBornPoint[i].x, playerBornPoint[i].y, playerBornPoint[i].z);
                players[i].TabId = playerHeros[i].Tab.Id;
                players[i].DeadVoiceId = playerHeros[i].Tab.DieVoice;
                players[i].IsPlayer = true;
                AllFighter.Add(players[i]);
            }
            for (int i = 0; i < enemyHeros.Count; ++i)
            {
                logicBattle.AddFighter(LJBattle.Instance.LoadFighter(enemyHeros[i]), false, LogicBattleTool.AddFighterType.FIRST);
                enemys.Add(new LJFighter(logicBattle.RightFighters[i], enemyHeros[i].Tab.ModelResId, i, isAttacker));
                enemys[i].StandPosition = enemyHeros[i].StandPosition;
                enemys[i].OnFightBegin();
                enemys[i].entity.SetPosition(enemyBornPoint[i].x, enemyBornPoint[i].y, enemyBornPoint[i].z);
                enemys[i].TabId = enemyHeros[i].Tab.Id;
                enemys[i].DeadVoiceId = enemyHeros[i].Tab.DieVoice;
                enemys[i].IsPlayer = true;
                AllFighter.Add(enemys[i]);
            }
            logicBattle.SetItem(0, 0);//不带入参数
        }

        /// <summary>
        /// Checks every fighter, without stopping early, for a missing fighter, entity or model
        /// object. Empty lists count as loaded.
        /// </summary>
        private bool IsAllFighterLoadOver()
        {
            bool flag = true;
            for (int i = 0; i < players.Count; ++i)
            {
                if (players[i] == null || players[i].entity == null || players[i].entity.GameObj == null)
                {
                    flag = false;
                }
            }
            for (int i = 0; i < enemys.Count; ++i)
            {
                if (enemys[i] == null || enemys[i].entity == null || enemys[i].entity.GameObj == null)
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// The base update runs first each frame. A state change happens at most once per frame:
        /// the old state ends and the new one begins in the same call.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (battleState == null)
                return;

            if (battleState.OnStateUpdate())
            {
                // OnStateEnd may return null, which leaves the state machine stopped from then on.
                battleState = battleState.OnStateEnd();
                if (battleState != null)
                {
                    battleState.OnStateBegin();
                }
            }
        }

        /// <summary>
        /// Builds the record for a live plunder fight. It holds each side's remaining HP, EP,
        /// rebirth flag, original index and table id, the battle rank, and every recorded input.
        /// </summary>
        private void OnEndBattle(LJDtPlunder.OPExclusiveRobFightEnd param, BattleResult win)
        {
            int heroDeathNum = 0;
            param.FighteEndBase = new LJFighteEndBase();
            param.FighteEndBase.Challenger = new List<LJFighterInfo>();
            param.FighteEndBase.Accepter = new List<LJFighterInfo>();

            for (int i = 0; i < players.Count; i++)
            {
                // Summoned fighters, which have a SummonMaster, are left out, so the record lists
                // only the original heroes.
                if (players[i].LogicFighterDate.SummonMaster != null)
                    continue;
                LJFighterInfo fighterInfo = new LJFighterInfo();
                fighterInfo.CurHealth = players[i].LogicFighterDate.Hp;
                fighterInfo.CurEnergy = players[i].LogicFighterDate.Ep;
                fighterInfo.IsReborn = players[i].LogicFighterDate.IsRebirth;
                fighterInfo.Index = players[i].LogicFighterDate.OrgIndex;
                fighterInfo.Id = players[i].TabId;

                if (players[i].IsDead)
                {
                    heroDeathNum++;
                }
                param.FighteEndBase.Challenger.Add(fighterInfo);
            }
            for (int i = 0; i < enemys.Count; i++)
            {
                if (enemys[i].LogicFighterDate.SummonMaster != null)
                    continue;
                LJFighterInfo fighterInfo = new LJFighterInfo();
                fighterInfo.CurHealth = enemys[i].LogicFighterDate.Hp;
                fighterInfo.CurEnergy = enemys[i].LogicFighterDate.Ep;
                fighterInfo.Index = enemys[i].LogicFighterDate.OrgIndex;
                fighterInfo.IsReborn = enemys[i].LogicFighterDate.IsRebirth;
                fighterInfo.Id = enemys[i].TabId;
                param.FighteEndBase.Accepter.Add(fighterInfo);
            }
            // WIN, TIMEEND and LOSE each set a rank. Any other result leaves WarRank at the value
            // the new LJFighteEndBase started with.
            if (win == BattleResult.WIN)
            {
                param.FighteEndBase.WarRank = LJWarRankEnum.Three;
            }
            else if (win == BattleResult.TIMEEND)
            {
                param.FighteEndBase.WarRank = LJWarRankEnum.Timeout;
            }
            else if (win == BattleResult.LOSE)
            {
                param.FighteEndBase.WarRank = LJWarRankEnum.None;
            }

            // Each recorded fight becomes its own inner list, and each key-value pair of skill
            // input becomes one LJFireSkillInput. Building new lists keeps the record separate
            // from the source collections that EndBattleInit clears later.
            List<List<LJFireSkillInput>> temp1 = new List<List<LJFireSkillInput>>();
            for (int i = 0; i < playerSkillInput.Count; i++)
            {
                temp1.Add(new List<LJFireSkillInput>());
                foreach (KeyValuePair<ushort, byte> pair in playerSkillInput[i])
                {
                    temp1[i].Add(new LJFireSkillInput(pair.Key, pair.Value));
                }
            }
            List<List<ushort>> temp2 = new List<List<ushort>>();
            for (int i = 0; i < autoBattleInput.Count; i++)
            {
                temp2.Add(new List<ushort>());
                for (int j = 0; j < autoBattleInput[i].Count; j++)
                {
                    temp2[i].Add(autoBattleInput[i][j]);
                }
            }
            List<Dictionary<ushort, int>> temp3 = new List<Dictionary<ushort, int>>();
            List<Dictionary<ushort, int>> temp4 = new List<Dictionary<ushort, int>>();
            // Change-out and change-in records are both indexed by the change-out count, so the
            // two lists must hold the same number of entries.
            for (int i = 0; i < playerClickChangeFighterOut.Count; i++)
            {
                temp3.Add(new Dictionary<ushort, int>());
                foreach (KeyValuePair<ushort, int> pair in playerClickChangeFighterOut[i])
                {
                    temp3[i].Add(pair.Key, pair.Value);
                }
                temp4.Add(new Dictionary<ushort, int>());
                foreach (KeyValuePair<ushort, int> pair in playerClickChangeFighterIn[i])
                {
                    temp4[i].Add(pair.Key, pair.Value);
                }
            }
            param.FighteEndBase.FireSkillInfo = temp1;
            param.FighteEndBase.AutoBattleInfo = temp2;
            param.FighteEndBase.ClickItemInput = playerClickItemInput;
            param.FighteEndBase.ClickDropItemInput = playerClickDropItemInput;
            param.FighteEndBase.ChangeOut = temp3;
            param.FighteEndBase.ChangeIn = temp4;
            param.FighteEndBase.UsePos1 = Item1Used;
            param.FighteEndBase.UsePos2 = Item2Used;
        }

        /// <summary>
        /// Resets both item-used flags and empties every recorded input list, ready for the next
        /// fight's recording.
        /// </summary>
        public void EndBattleInit()
        {
            Item1Used = false;
            Item2Used = false;
            this.playerSkillInput.Clear();
            this.autoBattleInput.Clear();
            this.playerClickItemInput.Clear();
            this.playerClickDropItemInput.Clear();
            this.playerClickChangeFighterOut.Clear();
            this.playerClickChangeFighterIn.Clear();
        }

        /// <summary>
        /// Destroys each fighter's resources, then empties both lists after the base cleanup has
        /// run.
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

            // winSound exists only if the win state has begun, so this check skips the unload
            // after a loss or an early exit.
            if (winSound != null)
            {
                winSound.Unload(false);
            }
        }
    }
}
