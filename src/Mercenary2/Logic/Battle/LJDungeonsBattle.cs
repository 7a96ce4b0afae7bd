/*
 * Runs one maze dungeon run as a state machine nested inside the battle class. Update asks the
 * current state's OnStateUpdate each frame; when it returns true, OnStateEnd builds the next state
 * and that state's OnStateBegin runs at once. All states reach the battle through the static
 * Instance set in the constructor, and share its fighter lists, the move-center transform with its
 * five child slots, the camera follower and the maze logic. A run loads maze data and the game
 * master config, loads a day or night scene, builds fighters and boxes, then loops: wait for a
 * direction click, turn and walk into the next cell, then pass through, open a box, or fight that
 * cell's monster group and report the result to the data layer. A loss clears sceneLoad and
 * rebuilds everything in place before walking again.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using LogicBattleTool;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Character;
using Cymevel.Mercenary2.CameraManager;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Scene;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Guide;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Math = LogicBattleTool.Math;

namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// Mystic castle
    /// </summary>
    public class LJDungeonsBattle : LJBattle
    {
        /// <summary>
        /// BattleState
        /// </summary>
        public abstract class BattleStateBase
        {
            /// <summary>
            /// Set by the LJDungeonsBattle constructor, so every state reads and writes the same
            /// battle object; constructing another battle later switches all states over to the new
            /// one.
            /// </summary>
            public static LJDungeonsBattle Instance;

            /// <summary>
            /// Timed states store Time.time here in OnStateBegin and compare the current Time.time
            /// against it to get the seconds spent in the state.
            /// </summary>
            protected float StateBeginTime;

            /// <summary>
            /// Called when on state begin.
            /// </summary>
            public abstract void OnStateBegin();

            /// <summary>
            /// Called when on state update.
            /// </summary>
            public abstract bool OnStateUpdate();

            /// <summary>
            /// Called when on state end.
            /// </summary>
            public abstract BattleStateBase OnStateEnd();

            protected BattleStateBase()
            {
            }

            /// <summary>
            /// Calls UpdateBattleEnd on every non-null player, every summon and every non-null
            /// enemy in every group. Idle, walking and result states call it each frame so fighters
            /// keep their end-of-battle updates running outside a fight. Waiting players are not
            /// visited, and a null enemy group is skipped as a whole.
            /// </summary>
            protected void UpdateDead()
            {
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    if (Instance.players[i] != null)
                    {
                        Instance.players[i].UpdateBattleEnd();
                    }
                }

                for (int i = 0; i < Instance.summonFighters.Count; i++)
                {
                    Instance.summonFighters[i].UpdateBattleEnd();
                }

                // The loop only reads through the dictionary indexer and changes no keys, so
                // enumerating enemys while indexing it does not disturb the enumeration.
                foreach (var enemyGroup in Instance.enemys)
                {
                    if (Instance.enemys[enemyGroup.Key] == null)
                    {
                        continue;
                    }

                    for (int j = 0; j < Instance.enemys[enemyGroup.Key].Count; j++)
                    {
                        if (Instance.enemys[enemyGroup.Key][j] != null)
                        {
                            Instance.enemys[enemyGroup.Key][j].UpdateBattleEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entered after a loss or through BattleReLoadScene. It rebuilds the run in place by
        /// calling OnSceneLoaded directly instead of loading a Unity scene, then hands over to
        /// BattleStateLoadScene, which waits for the new fighters.
        /// </summary>
        public class BattleStateReLoadScene : BattleStateBase
        {
            public BattleStateReLoadScene()
            {
            }

            public override void OnStateBegin()
            {
                this.StateBeginTime = Time.time;
            }

            public override bool OnStateUpdate()
            {
                // sceneLoad is false on the first update after a loss. DestroyResource has to run
                // before the new collections are assigned, because it walks the old ones and
                // leaves them null. OnSceneLoaded sets sceneLoad back to true, so this state ends
                // in the same frame.
                if (Instance.sceneLoad == false)
                {
                    Instance.DestroyResource();
                    Instance.players = new List<LJFighter>();
                    Instance.waitPlayers = new List<LJFighter>();
                    Instance.allPlayer = new Dictionary<int, LJFighter>();
                    Instance.enemys = new Dictionary<int, List<LJFighter>>();
                    Instance.boxes = new Dictionary<int, GameObject>();
                    // The prepare and fight-field panels may still be open from the lost fight, so
                    // they are hidden before the level is rebuilt.
                    LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MazePrepare);
                    LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MazeFightFiled);
                    // Rebuilds the level, slots, players, enemy groups and box template. It also
                    // subscribes OnBattleWinLose again, which DestroyFighter removed.
                    Instance.OnSceneLoaded();
                }
                return Instance.sceneLoad;
            }

            public override BattleStateBase OnStateEnd()
            {
                return new BattleStateLoadScene();
            }
        }

        /// <summary>
        /// First state of every run (the battleState field starts here) and the state after a
        /// rebuild. It polls SceneLoad until it is true, then moves on to waiting for the fighter
        /// models.
        /// </summary>
        public class BattleStateLoadScene : BattleStateBase
        {
            public BattleStateLoadScene()
            {
            }

            public override void OnStateBegin()
            {
                this.StateBeginTime = Time.time;
            }

            public override bool OnStateUpdate()
            {
                if (Instance.SceneLoad)
                {
                    return true;
                }

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                return new BattleStateLoadFighters();
            }
        }

        /// <summary>
        /// Waits until every fighter model and the box template exist, then places the team and
        /// monsters on their cells and clones one box per box cell.
        /// </summary>
        public class BattleStateLoadFighters : BattleStateBase
        {
            public BattleStateLoadFighters()
            {
            }

            public override void OnStateBegin()
            {
                this.StateBeginTime = Time.time;
            }

            public override bool OnStateUpdate()
            {
                // One player, waiting player or enemy without an entity or GameObj keeps the state
                // here another frame. break leaves only the list being scanned, and result stays
                // false.
                bool result = true;
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    if (Instance.players[i].entity == null || Instance.players[i].entity.GameObj == null)
                    {
                        result = false;
                        break;
                    }
                }

                for (int i = 0; i < Instance.waitPlayers.Count; i++)
                {
                    if (Instance.waitPlayers[i].entity == null || Instance.waitPlayers[i].entity.GameObj == null)
                    {
                        result = false;
                        break;
                    }
                }

                foreach (var enemyGroup in Instance.enemys)
                {
                    for (int i = 0; i < Instance.enemys[enemyGroup.Key].Count; i++)
                    {
                        if (Instance.enemys[enemyGroup.Key][i].entity == null ||
                            Instance.enemys[enemyGroup.Key][i].entity.GameObj == null)
                        {
                            result = false;
                            break;
                        }
                    }
                }

                // boxEffect comes from OnSceneLoaded and is the template cloned for every box in
                // OnStateEnd, so it has to be loaded as well.
                if (Instance.boxEffect.entity == null)
                {
                    result = false;
                }

                return result;
            }

            public override BattleStateBase OnStateEnd()
            {
                // The move center goes to the current cell first. The player slots are its
                // children, so their world positions, read next, follow from it.
                Transform point = Instance.levelBuilder.GetCurPoint().CellObject.transform;
                Instance.teamMoveCenter.position = point.position;
                Instance.teamMoveCenter.rotation = point.rotation;
                // Player i takes the position and facing of slot i.
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    Vector3 pos = Instance.teamMovePosition[i].position;
                    Vector3 forward = Instance.teamMovePosition[i].forward;
                    Instance.players[i].entity.SetPosition(pos.x, pos.y, pos.z);
                    Instance.players[i].entity.SetForward(forward.x, forward.y, forward.z);
                }

                // Substitutes stay hidden. BattleStateBattle adds them to the fight only on boss
                // cells.
                for (int i = 0; i < Instance.waitPlayers.Count; i++)
                {
                    Instance.waitPlayers[i].entity.SetActive(false);
                }

                // Both dictionaries are keyed by cell id, the same keys OnSceneLoaded used to
                // build enemys. One maps a cell to its monster Transform, the other to a monster
                // team table id.
                Dictionary<int, Transform> monsters = Instance.levelBuilder.GetMonsters();
                Dictionary<int, int> monsterTeamIds = Instance.levelBuilder.GetMonsterGroupIDs();
                foreach (var enemyGroup in Instance.enemys)
                {
                    for (int i = 0; i < Instance.enemys[enemyGroup.Key].Count; i++)
                    {
                        int monsterTeamID = monsterTeamIds[enemyGroup.Key];
                        LJDtMonsterTeamTab dtMonsterTeamTab =
                            (LJDtMonsterTeamTab) Instance.monsterTeamCfg.GetTab(monsterTeamID);
                        // Each monster's spot depends on its index in the group and the team's
                        // StandPositionType layout. It is set to face opposite the cell
                        // transform's forward, toward the players' side.
                        Vector3 pos = Instance.GetMonsterPosition(monsters[enemyGroup.Key], i,
                            (ushort) dtMonsterTeamTab.StandPositionType);
                        Instance.enemys[enemyGroup.Key][i].entity.SetPosition(pos.x, pos.y, pos.z);
                        Instance.enemys[enemyGroup.Key][i].entity.SetForward(-monsters[enemyGroup.Key].forward.x,
                            -monsters[enemyGroup.Key].forward.y, -monsters[enemyGroup.Key].forward.z);
                    }
                }

                Dictionary<int, Transform> boxes = Instance.levelBuilder.GetBoxes();
                foreach (var box in boxes)
                {
                    // Each clone is stored under its cell id, so BattleStateBattleBox and
                    // OnMonsterBoxShow can find a box from the current cell.
                    GameObject obj = UnityEngine.Object.Instantiate(Instance.boxEffect.entity.GameObj) as GameObject;
                    obj.transform.position = box.Value.position;
                    obj.transform.rotation = box.Value.rotation;
                    Instance.boxes.Add(box.Key, obj);
                }

                Instance.levelBuilder.MoveWait();
                
                // The template is unloaded and dropped only after all clones exist. From here
                // boxEffect stays null until OnSceneLoaded creates a new one.
                Instance.boxEffect.Unload(false);
                Instance.boxEffect = null;
                Instance.levelLoading.SetProgress(1);

                //先显示地图界面
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = false;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.MazeWalk, arg));
                // Passed null. SendStoryTrigger ignores its argument and does something only in a
                // virtual battle.
                SendStoryTrigger(null);
                return new BattleStateWait();
            }

            /// <summary>
            /// Reads the battle through LJBattle.Instance rather than the state's shared Instance.
            /// If that is not an LJDungeonsBattle in virtual mode, no message is sent.
            /// </summary>
            private void SendStoryTrigger(object obj)
            {
                var battle = LJBattle.Instance as LJDungeonsBattle;
                if (battle != null && battle.IsVirtualBattle)
                {
                    StoryTriggerType type = StoryTriggerType.EnterScreen;
                    int Param = 10000; // 关卡id
                    LJUIUtils.Instance.SendMsgToStoryManager(type, Param);
                }
            }
        }

        /// <summary>
        /// Idle state on a cell. It resets the maze view, camera and stand animations, then waits
        /// for a direction requested through ClickDirection that the maze allows.
        /// </summary>
        public class BattleStateWait : BattleStateBase
        {
            /// <summary>
            /// isClick and curDirection are set together by ClickDirection and reset together when
            /// the requested move is refused.
            /// </summary>
            private bool isClick;
            private LJMazeDirection curDirection;

            public BattleStateWait()
            {
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                // Stores the id of the cell the team is standing on as the battle's curPointId.
                Instance.SetCurPointId(Instance.levelBuilder.GetCurPoint().CellID);
                // Turned on here and off again in OnStateEnd, so this visibility lasts only while
                // the team waits on a cell.
                Instance.levelBuilder.SetBBvis(true);
                Instance.levelBuilder.MoveWait();
                // The scene must contain an object named BattleCamera. Its follow component, when
                // present, has its action reset for walking.
                GameObject camera = GameObject.Find("BattleCamera");
                LJBhvKeepFollow follow = camera.GetComponent<LJBhvKeepFollow>();
                if (follow != null)
                {
                    follow.InitAction();
                }

                for (int i = 0; i < Instance.players.Count; i++)
                {
                    if (Instance.players[i].IsDead == false)
                    {
                        Instance.players[i].PlayAnimation("stand", 2, 1, FighterAnimationLayer.Stand);
                    }
                }

                // The minimap follows the first player. With no players it keeps whatever target
                // it had.
                if (Instance.players.Count > 0)
                {
                    LJBhvMiniMapTexture.Instance.SetLookTarget(Instance.players[0].entity.Trans);
                }
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                // A click counts only when the maze allows a move in that absolute direction and
                // battleData allows moving. Otherwise it is dropped and the direction reset to Up,
                // so the player has to click again.
                if (isClick == true)
                {
                    if (Instance.levelBuilder.CanMoveWithAbsoluteDir(curDirection) &&
                        (Instance.battleData.IsCanMove()))
                    {
                        return true;
                    }
                    else
                    {
                        isClick = false;
                        curDirection = LJMazeDirection.Up;
                    }
                }

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Turns the visibility back off before walking starts. The chosen direction goes
                // to BattleStateAdjustMove.
                Instance.levelBuilder.SetBBvis(false);
                return new BattleStateAdjustMove(curDirection);
            }


            /// <summary>
            /// Reached through the battle's ClickDirection, and only while this is the current
            /// state. The request is checked on the next OnStateUpdate, not here.
            /// </summary>
            public void ClickDirection(LJMazeDirection direction)
            {
                isClick = true;
                curDirection = direction;
            }
        }

        /// <summary>
        /// First part of a step: turns each live player toward its slot for rotationTime seconds,
        /// then slides them to the slot over moveTime seconds. The slots have moved with the move
        /// center, which now stands past the cell center on the chosen side. Then the maze's
        /// current point is advanced.
        /// </summary>
        public class BattleStateAdjustMove : BattleStateBase
        {
            private const float moveTime = 1f;
            /// <summary>
            /// World distance from the cell center to where the move center is placed. For Up the
            /// center goes to the cell position plus (0, 0, 7).
            /// </summary>
            private const float adjustLength = 7f;
            /// <summary>
            /// Start position and facing of each live player, captured in OnStateBegin and used as
            /// the starting values for the turn and slide lerps.
            /// </summary>
            private List<Vector3> startPosition = new List<Vector3>();
            private List<Vector3> startDirection = new List<Vector3>();
            /// <summary>
            /// Seconds of turning. With the 1-second move the state ends once more than 1.7 seconds
            /// have passed.
            /// </summary>
            private float rotationTime = 0.7f;

            private LJMazeDirection curRealDirection;
            private GameCellInfo curPoint;
            private bool isPlayAnim = false;

            public BattleStateAdjustMove(LJMazeDirection direction)
            {
                curRealDirection = direction;
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                curPoint = Instance.levelBuilder.GetCurPoint();
                // Up and Down shift the center along world z, Left and Right along world x, and
                // the center faces the same way so its child slots are carried and turned with it.
                // Any other value leaves the center where it was.
                switch (curRealDirection)
                {
                    case LJMazeDirection.Up:
                        Instance.teamMoveCenter.position = curPoint.CellObject.transform.position + Vector3.forward * adjustLength;
                        Instance.teamMoveCenter.forward = Vector3.forward;
                        break;
                    case LJMazeDirection.Down:
                        Instance.teamMoveCenter.position = curPoint.CellObject.transform.position - Vector3.forward * adjustLength;
                        Instance.teamMoveCenter.forward = -Vector3.forward;
                        break;
                    case LJMazeDirection.Left:
                        Instance.teamMoveCenter.position = curPoint.CellObject.transform.position - Vector3.right * adjustLength;
                        Instance.teamMoveCenter.forward = -Vector3.right;
                        break;
                    case LJMazeDirection.Right:
                        Instance.teamMoveCenter.position = curPoint.CellObject.transform.position + Vector3.right * adjustLength;
                        Instance.teamMoveCenter.forward = Vector3.right;
                        break;
                    default:
                        break;
                }
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    if (Instance.players[i] != null && Instance.players[i].entity != null && !Instance.players[i].IsDead)
                    {
                        startPosition.Add(Instance.players[i].entity.Trans.position);
                        startDirection.Add(Instance.players[i].entity.Trans.forward);
                    }
                }
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                // Turning phase, for elapsed t below 0.7. Each live player's facing blends from
                // its start forward toward the vector to its slot; at t = 0.35 the blend factor is
                // 0.5.
                if (Time.time - StateBeginTime < rotationTime)
                {
                    for (int i = 0; i < Instance.players.Count; i++)
                    {
                        if (Instance.players[i] != null && Instance.players[i].entity != null &&
                            !Instance.players[i].IsDead)
                        {
                            Vector3 destinationRotation = Instance.teamMovePosition[i].position - startPosition[i];
                            Instance.players[i].entity.Trans.rotation =
                                Quaternion.LookRotation(
                                    Vector3.Lerp(startDirection[i], destinationRotation,
                                        (Time.time - StateBeginTime) / rotationTime), Vector3.up);
                        }
                    }
                }
                else if (Time.time - StateBeginTime > rotationTime && Time.time - StateBeginTime < rotationTime + moveTime)
                {
                    // Sliding phase, between 0.7 and 1.7 seconds. Each live player moves from its
                    // start to its slot; at t = 1.2 the factor is (1.2 - 0.7) / 1 = 0.5.
                    for (int i = 0; i < Instance.players.Count; i++)
                    {
                        if (Instance.players[i] != null && Instance.players[i].entity != null &&
                            !Instance.players[i].IsDead)
                        {
                            Instance.players[i].entity.Trans.position = Vector3.Lerp(startPosition[i], Instance.teamMovePosition[i].position, (Time.time - StateBeginTime - rotationTime) / moveTime);
                        }
                    }

                    // The run animation starts once, on the first frame of the slide. Its speed
                    // teamMoveSpeed / 7 is about 1.43 with the default speed of 10.
                    if (isPlayAnim == false)
                    {
                        isPlayAnim = true;
                        for (int i = 0; i < Instance.players.Count; i++)
                        {
                            if (Instance.players[i].IsDead == false)
                            {
                                Instance.players[i].PlayAnimation("run", 2, Instance.teamMoveSpeed/7,
                                    FighterAnimationLayer.Stand);
                            }
                        }
                    }

                    // The camera springs toward a point 1.5 units above the first player, using
                    // the move center's rotation. This needs at least one player with an entity.
                    Instance.cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp,
                        Instance.players[0].entity.Trans.position + Vector3.up*1.5f, Instance.teamMoveCenter.rotation);
                }
                else
                {
                    // Reached once the slide time has passed, and also on a frame whose elapsed
                    // time is exactly 0.7, since neither earlier test accepts that value.
                    return true;
                }

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Advances the maze's current point. It has to run before BattleStateMove starts,
                // because that state reads GetCurPoint as the new cell and curPoint as the cell
                // just left.
                Instance.levelBuilder.MoveWithAbsoluteDir(curRealDirection);
                return new BattleStateMove(curPoint, curRealDirection);
            }
        }

        /// <summary>
        /// Walks the move center from beside the old cell into the new cell's edge at
        /// teamMoveSpeed. The new cell's type and passed flag then choose between moving to the
        /// center, a box, fight selection or a direct virtual fight.
        /// </summary>
        public class BattleStateMove : BattleStateBase
        {
            private Vector3 startPosition;
            private Vector3 targetPosition;
            private float time;
            

            private LJMazeDirection direction;
            private GameCellInfo lastPoint;

            public BattleStateMove(GameCellInfo t, LJMazeDirection dir)
            {
                lastPoint = t;
                direction = dir;
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                Transform point = Instance.levelBuilder.GetCurPoint().CellObject.transform;
                // Horizontal direction from the old cell to the new one. y is dropped so the team
                // stays upright on slopes.
                Vector3 dir = point.position - lastPoint.CellObject.transform.position;
                Instance.teamMoveCenter.forward = new Vector3(dir.x, 0, dir.z);

                startPosition = Instance.teamMoveCenter.position;
                // Target is the new cell's edge facing the old cell, half of PointWidth (11 units)
                // from the new cell's center.
                targetPosition = Instance.GetPointStart(point, lastPoint.CellObject.transform);

                float magnitude = (startPosition - targetPosition).magnitude;
                // Duration is distance divided by speed, so 15 units at speed 10 takes 1.5
                // seconds. If start and target coincide, time is 0 and the first update ends the
                // state without dividing by it.
                time = magnitude/Instance.teamMoveSpeed;
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    Instance.players[i].entity.SetForward(Instance.teamMoveCenter.forward.x,
                        Instance.teamMoveCenter.forward.y, Instance.teamMoveCenter.forward.z);
                    Instance.players[i].PlayAnimation("run", 2, Instance.teamMoveSpeed/7,
                        FighterAnimationLayer.Stand);
                }
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                if (Time.time - StateBeginTime < time)
                {
                    Instance.teamMoveCenter.position =
                        Vector3.Lerp(startPosition, targetPosition, (Time.time - StateBeginTime)/time);


                    for (int i = 0; i < Instance.players.Count; i++)
                    {
                        if (Instance.players[i] != null && !Instance.players[i].IsDead)
                        {
                            // Each live player follows its slot in x and z. Height comes from a
                            // ray cast straight down from 10 units above the slot, up to 100 units
                            // long, so the team follows the ground. With no hit, the slot's own
                            // height is used.
                            Vector3 teamPos = Instance.teamMovePosition[i].position;
                            RaycastHit hit;
                            if (Physics.Raycast(new Vector3(teamPos.x, teamPos.y + 10, teamPos.z),
                                Vector3.down, out hit, 100))
                            {
                                Instance.players[i].entity.SetPosition(teamPos.x, hit.point.y, teamPos.z);
                            }
                            else
                            {
                                Instance.players[i].entity.SetPosition(teamPos.x, teamPos.y, teamPos.z);
                            }
                        }
                    }

                    Instance.cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp,
                        Instance.players[0].entity.Trans.position + Vector3.up*1.5f, Instance.teamMoveCenter.rotation);
                    return false;
                }

                return true;
            }

            public override BattleStateBase OnStateEnd()
            {
                // The last walking frame can stop short of the end, so the center is snapped to
                // the exact target. Every player's GameObject is then put on its slot, dead
                // players included.
                Instance.teamMoveCenter.position = targetPosition;
                
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    Instance.players[i].entity.GameObj.transform.position = Instance.teamMovePosition[i].position;
                }

                LJMazeCellType type = Instance.levelBuilder.GetCurPointType();
                // Empty cells and cells already passed go on to the cell center. Monster and boss
                // cells lead to a fight, item cells to a box. Any other type returns null, and
                // Update then has no state to begin.
                if (type == LJMazeCellType.None || Instance.levelBuilder.GetCurPoint().IsPassed)
                {
                    return new BattleStateMoveToCenter();
                }
                else if (type == LJMazeCellType.Moster || type == LJMazeCellType.Boss)
                {
                    // A virtual battle skips fighter selection. It seeds the random generator with
                    // a fixed value, hides the walk panel, shows the fight field and goes straight
                    // to BattleStateBattleReady.
                    if (Instance.IsVirtualBattle)
                    {
                        Instance.random = new Math.Random(3000);
                        LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.MazeWalk));
                        
                        int enemyId = Instance.levelBuilder.GetCurPoint().CellID;
                        // The first monster of the cell's group is taken as the boss shown on the fight
                        // panel. This needs the group to contain at least one monster.
                        LJUIDataMazePrepare.Instance.CurBossId = Instance.enemys[enemyId][0].TabId;
                        LJMsgUIShow.MsgArg arg1 = new LJMsgUIShow.MsgArg();
                        arg1.IsModel = false;
                        arg1.IsCloseAuto = false;
                        LJGame.Instance.SendMessage(this, MsgTarget.UI,
                            new LJMsgUIShow((byte)LJUIDefine.PanelId.MazeFightFiled, arg1));
                        return new BattleStateBattleReady();
                    }
                    // A real fight first lets the player pick fighters. lastPoint and direction
                    // are kept so the move sent to the data layer names the cell left and the
                    // direction taken.
                    return new BattleStateBattleSelect(lastPoint, direction);
                }
                else if (type == LJMazeCellType.Item)
                {
                    // Like fight selection, the box state sends the move made, so it receives the
                    // same cell and direction.
                    return new BattleStateBattleBox(lastPoint, direction);
                }
                return null;
            }
        }

        /// <summary>
        /// Walks the team from the cell's edge to its center at teamMoveSpeed, then returns to
        /// waiting on that cell.
        /// </summary>
        public class BattleStateMoveToCenter : BattleStateBase
        {
            private Vector3 startPosition;
            private Vector3 targetPosition;
            private float time = 0;

            public BattleStateMoveToCenter()
            {
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;

                Transform point = Instance.levelBuilder.GetCurPoint().CellObject.transform;
                startPosition = Instance.teamMoveCenter.position;
                targetPosition = point.position;

                float magnitude = (startPosition - targetPosition).magnitude;
                // Same distance / speed timing as BattleStateMove; an 11-unit walk at speed 10
                // takes 1.1 seconds.
                time = magnitude/Instance.teamMoveSpeed;
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    Instance.players[i].PlayAnimation("run", 2, Instance.teamMoveSpeed/7,
                        FighterAnimationLayer.Stand);
                }
            }

            public override bool OnStateUpdate()
            {
                if (Time.time - StateBeginTime < time)
                {
                    Instance.teamMoveCenter.position = Vector3.Lerp(startPosition, targetPosition,
                        (Time.time - StateBeginTime)/time);

                    // Unlike BattleStateMove there is no ground raycast here: each live player is
                    // put exactly on its slot.
                    for (int i = 0; i < Instance.players.Count; i++)
                    {
                        if (Instance.players[i] != null && !Instance.players[i].IsDead)
                        {
                            Instance.players[i].entity.GameObj.transform.position =
                                Instance.teamMovePosition[i].position;
                        }
                    }

                    Instance.cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp,
                        Instance.players[0].entity.Trans.position + Vector3.up*1.5f, Instance.teamMoveCenter.rotation);
                    return false;
                }

                return true;
            }

            public override BattleStateBase OnStateEnd()
            {
                return new BattleStateWait();
            }
        }

        /// <summary>
        /// Hides the walk panel, records the boss id for the prepare panels, and shows either the
        /// ordinary fight choice panel or the maze info panel. It then waits until SelectFighter
        /// has sent the move and the data layer's move response has set battleBegin.
        /// </summary>
        public class BattleStateBattleSelect : BattleStateBase
        {
            private bool battleBegin;

            private LJMazeDirection direction;
            private GameCellInfo lastPoint;

            public BattleStateBattleSelect(GameCellInfo last, LJMazeDirection dir)
            {
                direction = dir;
                lastPoint = last;
            }

            public override void OnStateBegin()
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.MazeWalk));
                // On boss cells CurBossId becomes the table id of the first monster in the cell's
                // group; on other cells it is 0. A boss group therefore needs at least one
                // monster.
                if (Instance.levelBuilder.GetCurPointType() == LJMazeCellType.Boss)
                {
                    int enemyId = Instance.levelBuilder.GetCurPoint().CellID;
                    LJUIDataMazePrepare.Instance.CurBossId = Instance.enemys[enemyId][0].TabId;
                }
                else
                {
                    LJUIDataMazePrepare.Instance.CurBossId = 0;
                }
                //越界值，隐蔽迷宫
                if (LJUIDataMaze.Instance.selectMazeIndex == 0)
                {
                    // With selectMazeIndex 0 no panel is opened here and the boss check is
                    // skipped. SpecialBoss keeps its previous value.
                    return;
                }

                // The info panel is used only when the boss id is nonzero and matches one of the
                // castle's boss teams. Every other case gets the fight choice panel with
                // SpecialBoss cleared.
                bool showBossLayer = CheckShowMazeOrNot(LJUIDataMazePrepare.Instance.CurBossId);
                if (showBossLayer == false || LJUIDataMazePrepare.Instance.CurBossId == 0)
                {
                    LJUIDataMazePrepare.Instance.SpecialBoss = false;
                    LJMsgUIShow.MsgArg arg1 = new LJMsgUIShow.MsgArg();
                    arg1.IsModel = false;
                    arg1.IsCloseAuto = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.MazeFightChoice, arg1));
                    // During fight selection the minimap follows the move center instead of the
                    // first player.
                    LJBhvMiniMapTexture.Instance.SetLookTarget(Instance.teamMoveCenter);   
                    
                }
                else
                {
                    LJUIDataMazePrepare.Instance.SpecialBoss = true;
                    // The maze UI data receives the move center before the info panel opens.
                    LJUIDataMaze.Instance.teamMoveCenter = Instance.teamMoveCenter;
                    LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.MazeInfo, true, false,false);
                }
            }

            /// <summary>
            /// Looks up the selected castle's five boss team ids and compares each team's Monster1
            /// with BossID, returning true if any matches. When a team table is missing, monsterID
            /// keeps the previous team's value, so that comparison repeats the previous one. With
            /// BossID 0 the starting value 0 can match, but the caller treats a boss id of 0 as no
            /// boss anyway.
            /// </summary>
            private bool CheckShowMazeOrNot(int BossID)
            {
                bool result = false;
                int monsterID = 0;
                LJDtMysticCastleCfg dtMysticCastleCfg = LJUIUtils.Instance.GetMysticCastleCfg();
                LJDtMysticCastleTab castleTab =
                    (LJDtMysticCastleTab)dtMysticCastleCfg.GetTab(LJUIDataMaze.Instance.selectMazeIndex);
                LJDtMonsterTeamTab teamTab =
                    (LJDtMonsterTeamTab)Instance.monsterTeamCfg.GetTab(castleTab.Boss1TeamID);
                if (teamTab != null)
                {
                    monsterID = teamTab.Monster1;
                }

                if (monsterID == BossID)
                {
                    result = true;
                }

                teamTab =
                    (LJDtMonsterTeamTab)Instance.monsterTeamCfg.GetTab(castleTab.Boss2TeamID);
                if (teamTab != null)
                {
                    monsterID = teamTab.Monster1;
                }

                if (monsterID == BossID)
                {
                    result = true;
                }

                teamTab =
                    (LJDtMonsterTeamTab)Instance.monsterTeamCfg.GetTab(castleTab.Boss3TeamID);
                if (teamTab != null)
                {
                    monsterID = teamTab.Monster1;
                }

                if (monsterID == BossID)
                {
                    result = true;
                }

                teamTab =
                    (LJDtMonsterTeamTab)Instance.monsterTeamCfg.GetTab(castleTab.Boss4TeamID);
                if (teamTab != null)
                {
                    monsterID = teamTab.Monster1;
                }

                if (monsterID == BossID)
                {
                    result = true;
                }

                teamTab =
                    (LJDtMonsterTeamTab)Instance.monsterTeamCfg.GetTab(castleTab.Boss5TeamID);
                if (teamTab != null)
                {
                    monsterID = teamTab.Monster1;
                }

                if (monsterID == BossID)
                {
                    result = true;
                }

                return result;
            }

            public override bool OnStateUpdate()
            {
                // battleBegin is set only in OnDataChange, so the state holds until the data layer
                // reports a move response.
                return battleBegin;
            }

            public override BattleStateBase OnStateEnd()
            {
                // Rebuilds players and waitPlayers from the chosen hero ids before the fight
                // starts.
                Instance.ReLoadPlayer();
                // Seeds the shared random generator with battleData.RandomSeed. LogicBattle is
                // built from Instance.random, so its random sequence follows this seed.
                Instance.random = new Math.Random(Instance.battleData.RandomSeed);
                // Only the first fight item is turned into drops. A null or empty list, or a null
                // first entry, clears the drops instead.
                if (Instance.battleData.FightItems != null && Instance.battleData.FightItems.Count > 0 &&
                    Instance.battleData.FightItems[0] != null)
                {
                    Instance.battleItemDrops = Instance.GetBattleDropData(Instance.battleData.FightItems[0]);
                }
                else
                {
                    Instance.battleItemDrops.Clear();
                }
                // Removes the handler that SelectFighter added, so later maze data changes no
                // longer reach this state.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtMazeLogic, OnDataChange));

                LJMsgUIShow.MsgArg arg1 = new LJMsgUIShow.MsgArg();
                arg1.IsModel = false;
                arg1.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIShow((byte)LJUIDefine.PanelId.MazeFightFiled, arg1));
                return new BattleStateBattleReady();
            }

            /// <summary>
            /// Registers OnDataChange before sending the move operation, so the handler is already
            /// in place when the response is processed.
            /// </summary>
            public void SelectFighter()
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtMazeLogic, OnDataChange));

                LJDtMazeLogic.OPMazeLogicMoveInfo param = new LJDtMazeLogic.OPMazeLogicMoveInfo();
                param.PointId = lastPoint.CellID;
                param.Dir = direction;
                param.FightPrepareBase = new LJFightPrepareBase();
                // The two selected prop item ids are sent as the fight's two item slots.
                param.FightPrepareBase.Pos1ConfigId = LJUIDataProps.Instance.CurSelectProp1ItemId;
                param.FightPrepareBase.Pos2ConfigId = LJUIDataProps.Instance.CurSelectProp2ItemId;
                param.FightPrepareBase.LineupHeroIds = new List<int>();
                param.FightPrepareBase.SubstituteIds = new List<int>();
                // Indexes 0 to 4 of the chosen hero ids form the lineup. Later ids are sent as
                // substitutes only on a boss cell and are left out otherwise; with seven ids on a
                // monster cell, five are sent and two are not.
                for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
                {
                    int heroId = LJUIDataMaze.Instance.FightHeroId[i];
                    if (i <= 4)
                    {
                        param.FightPrepareBase.LineupHeroIds.Add(heroId);
                    }
                    else
                    {
                        if (Instance.levelBuilder.GetCurPointType() == LJMazeCellType.Boss)
                        {
                            param.FightPrepareBase.SubstituteIds.Add(heroId);
                        }
                    }
                }

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtMazeLogic, param));
            }

            /// <summary>
            /// Ignores data that is not LJDtMazeLogic. Any OPMazeLogicMoveInfoRes in the change
            /// list starts the fight, whatever its contents.
            /// </summary>
            private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
            {
                LJDtMazeLogic logicInfo = data as LJDtMazeLogic;
                if (logicInfo != null)
                {
                    foreach (LJDtOperationParam param in changeParams)
                    {
                        if (param is LJDtMazeLogic.OPMazeLogicMoveInfoRes)
                        {
                            battleBegin = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs each player with an entity from where it stopped to its battle stand position on
        /// the cell, then begins the virtual guide timer when needed. Boss cells also get free
        /// camera rotation and the boss's camera settings.
        /// </summary>
        public class BattleStateBattleReady : BattleStateBase
        {
            /// <summary>
            /// Placeholder value. OnStateBegin replaces it with the run time derived from
            /// readySpeed.
            /// </summary>
            private float readyTime = 1f;
            /// <summary>
            /// Run speed toward the stand positions in world units per second; 10 units of distance
            /// gives a readyTime of 2 seconds.
            /// </summary>
            private static float readySpeed = 5;

            private Transform point;
            private List<Vector3> startPosition = new List<Vector3>();

            public BattleStateBattleReady()
            {
            }

            /// <summary>
            /// Recomputed on every read: current cell id, then monster team id, then the team
            /// table. The dictionary lookup throws if the current cell has no monster group.
            /// </summary>
            private LJDtMonsterTeamTab DtMonsterTeamTab
            {
                get
                {
                    int enemyId = Instance.levelBuilder.GetCurPoint().CellID;
                    Dictionary<int, int> monsterTeamIds = Instance.levelBuilder.GetMonsterGroupIDs();
                    int monsterTeamId = monsterTeamIds[enemyId];
                    return (LJDtMonsterTeamTab) Instance.monsterTeamCfg.GetTab(monsterTeamId);
                }
            }


            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                point = Instance.levelBuilder.GetCurPoint().CellObject.transform;

                // Each player with an entity records where its run starts, turns toward its stand
                // position for the current team's layout, and starts the run animation.
                for (int i = 0; i < Instance.players.Count; ++i)
                {
                    if (Instance.players[i].entity == null)
                    {
                        continue;
                    }

                    startPosition.Add(Instance.players[i].entity.Trans.position);

                    Vector3 forwardVec = Instance.GetPlayerPosition(point, i, DtMonsterTeamTab.PlayerStandPositionType) -
                                         Instance.players[i].entity.Trans.position;
                    forwardVec = forwardVec.normalized;
                    Instance.players[i].entity.SetForward(forwardVec.x, forwardVec.y, forwardVec.z);
                    Instance.players[i].PlayAnimation("run", 2, Instance.teamMoveSpeed/7,
                        FighterAnimationLayer.Stand);
                }

                // The run time comes only from player 0's distance to its stand position and is
                // shared by everyone, so all players arrive at the same moment whatever their own
                // distance.
                Vector3 pos = Instance.GetPlayerPosition(point, 0, DtMonsterTeamTab.PlayerStandPositionType);
                readyTime = (pos - Instance.players[0].entity.Trans.position).magnitude / readySpeed;

                // Boss cells let the camera rotate freely, aim 3 units above the cell and apply
                // the boss's camera values. Other cells lock rotation, aim at the cell itself and
                // use cameraBattleAngle.
                if (Instance.levelBuilder.GetCurPointType() == LJMazeCellType.Boss)
                {
                    LJBhvKeepFollow.IsCanFreeRotateCamera = true;
                    Instance.cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp,
                        point.position + Vector3.up*3, point.rotation);
                    SetBossCameraParam();
                    Vector3 bossDirection = pos - Instance.players[0].entity.Trans.position;
                    float angle = Vector3.Angle(Vector3.forward, Instance.players[0].entity.Trans.forward);
                    angle = ClampAngle(angle);
                }
                else
                {
                    LJBhvKeepFollow.IsCanFreeRotateCamera = false;
                    Instance.cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp,
                        point.position, point.rotation);
                    Instance.cameraFollow.SetCameraAngle(Instance.cameraBattleAngle);
                }
            }

            /// <summary>
            /// Snaps a degree value to a quarter turn: (0, 45] gives 0, (45, 135] gives 90, (135,
            /// 225] gives 180, (225, 315] gives 270, and above 315 gives 0. For example 100 becomes
            /// 90. Values of 0 or below come back unchanged.
            /// </summary>
            private float ClampAngle(float angle)
            {
                if (angle > 0 && angle <= 45)
                {
                    angle = 0;
                }
                else if (angle > 45 && angle <= 135)
                {
                    angle = 90;
                }
                else if (angle > 135 && angle <= 225)
                {
                    angle = 180;
                }
                else if (angle > 225 && angle <= 315)
                {
                    angle = 270;
                }
                else if (angle > 315)
                {
                    angle = 0;
                }
                return angle;
            }

            /// <summary>
            /// Parses the boss's CameraDis and CameraHeight strings into int lists, each of which
            /// needs at least three values. Values 1 and 2 of each list go to SetCameraParam; value
            /// 0 sets the current distance and height. Nothing changes when the monster table is
            /// missing or either string is empty.
            /// </summary>
            private void SetBossCameraParam()
            {
                int bossId = LJUIDataMazePrepare.Instance.CurBossId;
                LJDtMonsterTab monsterTab =
                    (LJDtMonsterTab) Instance.monsterCfg.GetTab(bossId);
                if (monsterTab != null && string.IsNullOrEmpty(monsterTab.CameraDis) == false &&
                    string.IsNullOrEmpty(monsterTab.CameraHeight) == false)
                {
                    List<int> disList = LJStringConverter.StringToList<int>(monsterTab.CameraDis);
                    List<int> heightList = LJStringConverter.StringToList<int>(monsterTab.CameraHeight);
                    Instance.cameraFollow.SetCameraParam(disList[1], disList[2], heightList[1], heightList[2]);
                    Instance.cameraFollow.SetCameraDistance(disList[0]);
                    Instance.cameraFollow.SetCameraHeight(heightList[0]);
                }
            }

            public override bool OnStateUpdate()
            {
                // After readyTime, every live player with an entity is snapped onto its exact
                // stand position and the state ends. Before that positions are lerped, so at half
                // of readyTime a player is halfway between its start and its stand spot.
                if (Time.time - StateBeginTime > readyTime)
                {
                    for (int i = 0; i < Instance.players.Count; ++i)
                    {
                        if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                        {
                            continue;
                        }

                        Vector3 pos = Instance.GetPlayerPosition(point, i, DtMonsterTeamTab.PlayerStandPositionType);
                        Instance.players[i].entity.SetPosition(pos.x, pos.y, pos.z);
                    }

                    return true;
                }
                else
                {
                    for (int i = 0; i < Instance.players.Count; ++i)
                    {
                        if (Instance.players[i].IsDead || Instance.players[i].entity == null)
                        {
                            continue;
                        }

                        Vector3 pos = Instance.GetPlayerPosition(point, i, DtMonsterTeamTab.PlayerStandPositionType);
                        pos = Vector3.Lerp(startPosition[i], pos, (Time.time - StateBeginTime)/readyTime);
                        Instance.players[i].entity.SetPosition(pos.x, pos.y, pos.z);
                    }

                    return false;
                }
            }

            public override BattleStateBase OnStateEnd()
            {
                // Virtual battles start the guide timer with the first or second virtual battle
                // setting from the game master table, chosen by isFirstBattle.
                if (Instance.IsVirtualBattle)
                {
                    if (Instance.isFirstBattle)
                    {
                        LJVirtualGuideTimeManager.Instance.StartBattle(Instance.gameMasterTab.FirstVirtualBattle);
                    }
                    else
                    {
                        LJVirtualGuideTimeManager.Instance.StartBattle(Instance.gameMasterTab.SecondVirtualBattle);
                    }
                }
                return new BattleStateBattle();
            }
        }

        /// <summary>
        /// Builds a LogicBattle from the current lineup, substitutes and the cell's monsters, and
        /// drives it through LJSingleBattle each frame. At the end it stores the recorded inputs
        /// and item use, reports the result unless the battle is virtual, restores the fighters and
        /// goes to the win or lose state.
        /// </summary>
        public class BattleStateBattle : BattleStateBase
        {
            private LJSingleBattle single;

            private bool isWin;
            private bool isEnd;
            private bool isTimeEnd;
            private BattleResult result;
            private int enemyId;
            private GameCellInfo point;

            public BattleStateBattle()
            {
            }

            public override void OnStateBegin()
            {
                StateBeginTime = Time.time;
                // The logic battle takes Instance.random as seeded by the state before, so the
                // fight's random outcomes depend on that seed.
                LogicBattle battle = new LogicBattle(BattleType.DUNGEON, Instance.random, BattleTool.Instance);
                point = Instance.levelBuilder.GetCurPoint();
                enemyId = Instance.levelBuilder.GetCurPoint().CellID;
                Dictionary<int, int> monsterTeamIds = Instance.levelBuilder.GetMonsterGroupIDs();
                LJDtMonsterTeamTab teamtab = (LJDtMonsterTeamTab) Instance.monsterTeamCfg.GetTab(monsterTeamIds[enemyId]);
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    // Only the very first battle of the run adds fighters with FIRST. Later
                    // battles use REINIT, so fighters carried over keep their HP and energy.
                    // battleCount is incremented below for that reason.
                    battle.AddFighter(Instance.players[i].LogicFighterDate, true,
                        Instance.battleCount == 0 ? AddFighterType.FIRST : AddFighterType.REINIT,
                        teamtab.PlayerStandPositionType);
                    // Each view fighter is told the fight has begun right after its logic data
                    // joins the battle.
                    Instance.players[i].OnFightBegin();
                }

                // Substitutes join only on boss cells, as wait fighters, with the same FIRST or
                // REINIT choice as the lineup.
                if (Instance.levelBuilder.GetCurPointType() == LJMazeCellType.Boss)
                {
                    for (int i = 0; i < Instance.waitPlayers.Count; i++)
                    {
                        battle.AddWaitFighter(Instance.waitPlayers[i].LogicFighterDate,
                            Instance.battleCount == 0 ? AddFighterType.FIRST : AddFighterType.REINIT);
                        Instance.waitPlayers[i].OnFightBegin();
                    }
                }

                for (int i = 0; i < Instance.enemys[enemyId].Count; i++)
                {
                    // Monsters always join with FIRST and their team's StandPositionType.
                    battle.AddFighter(Instance.enemys[enemyId][i].LogicFighterDate, false, AddFighterType.FIRST,
                        teamtab.StandPositionType);
                    Instance.enemys[enemyId][i].OnFightBegin();
                }

                Instance.battleCount++;

                // Item and StartItem both take the selected prop ids. OnStateEnd compares
                // StartItem with what the battle still holds to see whether each slot was used.
                Instance.Item1 = LJUIDataProps.Instance.CurSelectProp1ItemId;
                Instance.Item2 = LJUIDataProps.Instance.CurSelectProp2ItemId;
                Instance.StartItem1 = LJUIDataProps.Instance.CurSelectProp1ItemId;
                Instance.StartItem2 = LJUIDataProps.Instance.CurSelectProp2ItemId;
                battle.SetItem(Instance.Item1, Instance.Item2);
                LJUIDataFight.Instance.SetItemInit(0, Instance.Item1);
                LJUIDataFight.Instance.SetItemInit(1, Instance.Item2);
                LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Enable);
                LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Enable);
                if (Instance.IsVirtualBattle)
                {
                    string dropItem = string.Empty;
                    List<DropItemDate> dropItemDate = new List<DropItemDate>();
                    if (Instance.isFirstBattle)
                    {
                        dropItem = Instance.gameMasterTab.FirstVirtualBattleDropItem;
                    }
                    else
                    {
                        dropItem = Instance.gameMasterTab.SecondVirtualBattleDropItem;
                    }
                    // The drop string is split on ',' into entries and each entry on '|' into two
                    // integers. The second becomes the DropItemDate's first argument and the first
                    // its last, with 0 and 1 between them. "5|2,7|3" yields (2, 0, 1, 5) and (3,
                    // 0, 1, 7). Each entry needs a '|' and numeric parts, otherwise the split or
                    // int.Parse throws.
                    string[] dropItems = dropItem.Split(new[]{','});
                    for (int i = 0; i < dropItems.Length; i++)
                    {
                        string[] items = dropItems[i].Split(new[] { '|' });
                        dropItemDate.Add(new DropItemDate(int.Parse(items[1]), 0, 1, int.Parse(items[0])));
                    }
                    battle.SetDropItem(dropItemDate);
                }
                else
                {
                    battle.SetDropItem(Instance.battleItemDrops);
                }
               

                // The same title, built from configId and the cell id, is passed to OnBegin here
                // and to OnCompleted or OnFaild when the fight ends.
                string battleTitle = string.Format("{0}迷宫第{1}路线", Instance.configId, point.CellID);
                LJTalkingDataShareSdkScript.Instance.OnBegin(battleTitle);
                // The single battle receives the lineup, this cell's monster group, the
                // substitutes and the cell transform that the fight is placed around.
                single = new LJSingleBattle(battle, Instance.players, Instance.enemys[enemyId],
                    Instance.waitPlayers, point.CellObject.transform, true);
                Instance.OnBeginSingleBattle();
            }

            /// <summary>
            /// result starts as default(BattleResult). Any other value ends the fight: WIN sets
            /// isWin, every other value, TIMEEND included, counts as a loss. After that only the
            /// end-of-battle actions run, until IsBattleActionEnd reports true.
            /// </summary>
            public override bool OnStateUpdate()
            {
                if (isEnd == false)
                {
                    if (single != null)
                        result = single.Update();
                    if (result == BattleResult.WIN)
                    {
                        isWin = true;
                        isEnd = true;
                        // Called once, on the frame the result first appears, because isEnd blocks
                        // this branch afterwards.
                        single.OnBattleEndWait();
                    }
                    else if (result != default(BattleResult))
                    {
                        isWin = false;
                        isEnd = true;
                        single.OnBattleEndWait();
                    }
                }
                else
                {
                    single.UpdateBattleEnd();
                    return single.IsBattleActionEnd();
                }

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                single.OnBattleEnd();
                single.Battle.OnBattleEnd();
                // This fight's recorded inputs are appended to the battle-wide lists that
                // OnEndBattle turns into the report. In virtual battles nothing is reported and
                // these lists are not cleared here.
                Instance.playerSkillInput.Add(single.PlayerInput);
                Instance.autoBattleInput.Add(single.AutoBattle);
                Instance.playerClickItemInput.Add(single.PlayerClickItem);
                Instance.playerClickDropItemInput.Add(single.PlayerClickDropItem);
                Instance.playerClickChangeFighterOut.Add(single.PlayerClickChangeOut);
                Instance.playerClickChangeFighterIn.Add(single.PlayerClickChangeIn);

                // An item slot counts as used when the battle's item at the end differs from the
                // item at the start; an item gone from its slot reads as 0. Start 12 and end null
                // gives 0, which differs from 12, so Item1Used is set and stays set until
                // EndBattleInit.
                int itemId1 = single.Battle.Item1 != null ? single.Battle.Item1.Id : 0;
                int itemId2 = single.Battle.Item2 != null ? single.Battle.Item2.Id : 0;
                if (Instance.StartItem1 != itemId1)
                {
                    Instance.Item1Used = true;
                }

                if (Instance.StartItem2 != itemId2)
                {
                    Instance.Item2Used = true;
                }
                if (Instance.IsVirtualBattle == false)
                {
                    // OnEndBattle has to fill param before the operation is sent. EndBattleInit
                    // clears the input lists and item flags only after sending.
                    Instance.battleData.BattleMoster();
                    LJDtMazeLogic.OpMazeLogicBattleEndInfo param = new LJDtMazeLogic.OpMazeLogicBattleEndInfo();
                    param.PointId = point.CellID;
                    Instance.OnEndBattle(param, result, enemyId);
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtMazeLogic, param));
                    Instance.EndBattleInit();
                }
                // Lineup fighters are shown again, ended and revived so they can walk on.
                // Substitutes get the same end and revival but stay hidden.
                for (int i = Instance.players.Count - 1; i >= 0; i--)
                {
                    Instance.players[i].entity.SetActive(true);
                    Instance.players[i].OnFightEnd();
                    Instance.players[i].OnFighterRebirth();
                }

                for (int i = Instance.waitPlayers.Count -1 ; i >= 0; i--)
                {
                    Instance.waitPlayers[i].entity.SetActive(false);
                    Instance.waitPlayers[i].OnFightEnd();
                    Instance.waitPlayers[i].OnFighterRebirth();
                }

                for (int i = 0; i < Instance.enemys[enemyId].Count; i++)
                {
                    Instance.enemys[enemyId][i].OnFightEnd();
                }
                LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Disbale);
                LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Disbale);
                string battleTitle = string.Format("{0}迷宫第{1}路线", Instance.configId, point.CellID);
                // A win goes to the win panel state. Any other result, including time-out, is
                // treated as a loss and leads to the scene rebuild.
                if (isWin)
                {
                    LJTalkingDataShareSdkScript.Instance.OnCompleted(battleTitle);
                    UpsightSDK.Instance.OnMissionComplete(LJFightType.MazeFight, "win", Instance.configId, true);
                    single = null;
                    return new BattleStateWin();
                }

                LJTalkingDataShareSdkScript.Instance.OnFaild(battleTitle, string.Empty);
                UpsightSDK.Instance.OnMissionComplete(LJFightType.MazeFight, "lose", Instance.configId, true);
                single = null;
                return new BattleStateLose();
            }
        }

        /// <summary>
        /// Sends the move, plays the box's open animation and waits for its length plus waitTime.
        /// Then it claims the box through battleData, marks the cell passed, destroys the box and
        /// walks to the cell center.
        /// </summary>
        public class BattleStateBattleBox : BattleStateBase
        {
            private GameObject box;
            private Animation anim;
            private bool isOpen;

            private LJMazeDirection direction;
            private GameCellInfo lastPoint;

            private float waitTime = 1.5f;

            public BattleStateBattleBox(GameCellInfo last, LJMazeDirection dir)
            {
                direction = dir;
                lastPoint = last;
            }

            public override void OnStateBegin()
            {
                LJDtMazeLogic.OPMazeLogicMoveInfo param = new LJDtMazeLogic.OPMazeLogicMoveInfo();
                param.PointId = lastPoint.CellID;
                param.Dir = direction;
                // Sent without fight preparation data, unlike the move sent by
                // BattleStateBattleSelect.
                param.FightPrepareBase = null;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtMazeLogic, param));
                StateBeginTime = Time.time;
                int curPointId = Instance.levelBuilder.GetCurPoint().CellID;
                // The box was stored under its cell id by BattleStateLoadFighters; a missing key
                // throws here.
                box = Instance.boxes[curPointId];
                anim = box.transform.FindChild("animation").GetComponent<Animation>();
                // ClampForever holds the last frame of the open clip, so the box stays open while
                // the state waits.
                anim["open"].wrapMode = WrapMode.ClampForever;
                anim.CrossFade("open");
                for (int i = 0; i < Instance.players.Count; i++)
                {
                    if (Instance.players[i].IsDead == false)
                    {
                        Instance.players[i].PlayAnimation("stand", 2, 1, FighterAnimationLayer.Stand);
                    }
                }
            }

            public override bool OnStateUpdate()
            {
                // With a 2-second open clip the state ends after 3.5 seconds.
                if (Time.time - StateBeginTime > anim["open"].length + waitTime)
                {
                    Instance.levelBuilder.SetOpenBox(true);
                    return true;
                }

                return false;
            }

            public override BattleStateBase OnStateEnd()
            {
                // The box is claimed through battleData before CheckMazeComplete compares found
                // counts with the maze totals.
                Instance.battleData.GetBox(Instance.levelBuilder.GetCurPoint().CellID);
                Instance.CheckMazeComplete();
                if (Instance.levelBuilder != null)
                {
                    Instance.levelBuilder.GetCurPoint().SetPassed(true);
                }
                // The destroyed box stays in boxes. Unity compares destroyed objects equal to
                // null, so the null checks in OnMonsterBoxShow and DestroyFighter skip it.
                UnityEngine.Object.Destroy(box);
                return new BattleStateMoveToCenter();
            }
        }

        /// <summary>
        /// Shows the win panel and waits for OnBattleWin, which arrives through OnBattleWinLose
        /// when LJUIDataFight raises OnMazeFightResult. It then records the kill, marks the cell
        /// passed and returns to waiting.
        /// </summary>
        public class BattleStateWin : BattleStateBase
        {
            private bool isEnd;

            public BattleStateWin()
            {
            }

            public override void OnStateBegin()
            {
                // Free rotation and default camera settings undo the boss camera values set in
                // BattleStateBattleReady.
                LJBhvKeepFollow.IsCanFreeRotateCamera = true;
                Instance.cameraFollow.SetCameraDefaultParam();
                StateBeginTime = Time.time;
                LJMsgUIShow.MsgArg arg2 = new LJMsgUIShow.MsgArg();
                arg2.IsModel = false;
                arg2.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIShow((byte)LJUIDefine.PanelId.MazeFightWin, arg2));
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIHide((byte)LJUIDefine.PanelId.MazeFightFiled));
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                return isEnd;
            }

            public override BattleStateBase OnStateEnd()
            {
                // The kill is recorded before CheckMazeComplete, so the completion check sees the
                // updated monster count.
                Instance.battleData.KillMoster(Instance.levelBuilder.GetCurPoint().CellID);
                Instance.CheckMazeComplete();
                if (Instance.levelBuilder != null)
                {
                    Instance.levelBuilder.GetCurPoint().SetPassed(true);
                }

                LJMsgUIShow.MsgArg arg2 = new LJMsgUIShow.MsgArg();
                arg2.IsModel = false;
                arg2.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.MazeWalk, arg2));
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIHide((byte)LJUIDefine.PanelId.MazeFightWin));

                return new BattleStateWait();
            }

            public void OnBattleWin()
            {
                isEnd = true;
            }
        }

        /// <summary>
        /// Greys the main camera and shows the lose panel until OnBattleLose arrives. It then
        /// removes the grey effect and sends the run into BattleStateReLoadScene.
        /// </summary>
        public class BattleStateLose : BattleStateBase
        {
            private bool isEnd;

            public BattleStateLose()
            {
            }

            public override void OnStateBegin()
            {
                LJBhvKeepFollow.IsCanFreeRotateCamera = true;
                Instance.cameraFollow.SetCameraDefaultParam();
                StateBeginTime = Time.time;
                if (Camera.main != null)
                {
                    // The grey effect is added only when a main camera exists. OnStateEnd reads
                    // Camera.main again without that check.
                    Camera.main.gameObject.AddComponent<LJGrayscaleEffect>();
                }
                LJMsgUIShow.MsgArg arg1 = new LJMsgUIShow.MsgArg();
                arg1.IsModel = false;
                arg1.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIShow((byte)LJUIDefine.PanelId.MazeFightLose, arg1));
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIHide((byte)LJUIDefine.PanelId.MazeFightFiled));
            }

            public override bool OnStateUpdate()
            {
                UpdateDead();
                return isEnd;
            }

            public override BattleStateBase OnStateEnd()
            {
                LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MazeFightLose);
                // Clearing sceneLoad makes BattleStateReLoadScene rebuild the run on its first
                // update.
                Instance.sceneLoad = false;
                LJGrayscaleEffect grayScaleEffect = Camera.main.GetComponent<LJGrayscaleEffect>();
                if (grayScaleEffect != null)
                {
                    UnityEngine.Object.Destroy(grayScaleEffect);
                }
                return new BattleStateReLoadScene();
            }

            public void OnBattleLose()
            {
                isEnd = true;
            }
        }

        /// <summary>
        /// Row 0 of the game master config, stored when that query answers. Virtual battles read
        /// their fighters, guide battles and drops from it.
        /// </summary>
        private LJDtGameMasterTab gameMasterTab = null;

        /// <summary>
        /// Current lineup in slot order. In real battles it holds at most five heroes, taken from
        /// FightHeroId indexes 0 to 4.
        /// </summary>
        private List<LJFighter> players = new List<LJFighter>();
        /// <summary>
        /// Substitutes, the chosen heroes after the first five. They join fights only on boss
        /// cells.
        /// </summary>
        private List<LJFighter> waitPlayers = new List<LJFighter>();
        /// <summary>
        /// Every loaded fighter keyed by hero or monster id. ReLoadPlayer rebuilds players and
        /// waitPlayers from it, so it has to hold each chosen id.
        /// </summary>
        private Dictionary<int, LJFighter> allPlayer = new Dictionary<int, LJFighter>();
        /// <summary>
        /// Monster groups keyed by cell id, one list per cell that has a monster team, in Monster1
        /// to Monster5 order.
        /// </summary>
        private Dictionary<int, List<LJFighter>> enemys = new Dictionary<int, List<LJFighter>>();
        /// <summary>
        /// Box objects keyed by cell id, cloned from boxEffect in BattleStateLoadFighters.
        /// </summary>
        private Dictionary<int, GameObject> boxes = new Dictionary<int, GameObject>();
        private BattleStateBase battleState = new BattleStateLoadScene();
        /// <summary>
        /// Template for the box objects. It is loaded in OnSceneLoaded and unloaded and set to null
        /// once the boxes are cloned.
        /// </summary>
        private LJEffect boxEffect;
        private LJMazeLogic levelBuilder;

        /// <summary>
        /// Monster tables of the virtual battle's fighters; only the virtual branch of LoadPlayer
        /// adds to it. GetMonsterTab returns it.
        /// </summary>
        private List<LJDtMonsterTab> playerHeroTabs = new List<LJDtMonsterTab>();
        /// <summary>
        /// Drops handed to real fights. BattleStateBattleSelect rebuilds it from the first fight
        /// item or clears it.
        /// </summary>
        private List<DropItemDate> battleItemDrops = new List<DropItemDate>();

        /// <summary>
        /// Parent of the five player slots. Moving or turning it moves the whole formation, which
        /// is how every walking state positions the team.
        /// </summary>
        private Transform teamMoveCenter;
        /// <summary>
        /// World transforms of the formation slots, made in OnSceneLoaded from teamPosition. Player
        /// i uses slot i.
        /// </summary>
        private List<Transform> teamMovePosition = new List<Transform>();
        /// <summary>
        /// Walking speed in world units per second. It also sets the run animation speed through
        /// teamMoveSpeed / 7.
        /// </summary>
        private float teamMoveSpeed = 10;
        /// <summary>
        /// Cell width in world units. GetPointStart uses half of it, 11, as the distance from a
        /// cell center to its edge.
        /// </summary>
        private float PointWidth = 22.0f;

        /// <summary>
        /// Slot offsets local to the move center: one 2 units ahead, two 2 units to each side, and
        /// two 1.5 units behind at 0.7 to each side.
        /// </summary>
        private Vector3[] teamPosition = new Vector3[]
        {
            new Vector3(0, 0, 2),
            new Vector3(-2, 0, 0),
            new Vector3(2, 0, 0),
            new Vector3(-0.7f, 0, -1.5f),
            new Vector3(0.7f, 0, -1.5f)
        };

        /// <summary>
        /// Sky object found by name in OnSceneLoaded and parented to the team so it travels with
        /// it. Update resets its rotation every frame.
        /// </summary>
        public GameObject mSky = null;
        private LJBhvKeepFollow cameraFollow;
        /// <summary>
        /// Chooses between the first and second virtual battle settings. No member of this class
        /// changes it.
        /// </summary>
        public bool isFirstBattle = true;
        /// <summary>
        /// Camera angle used for fights on ordinary monster cells.
        /// </summary>
        private float cameraBattleAngle = 90;
        private float cameraAngle = 0;
        private float cameraBattleBossAngle;

        /// <summary>
        /// Fighter can use skill.
        /// </summary>
        public event FighterCanUseSkillDelegate OnFighterCanUseSkill;

        /// <summary>
        /// Sets the static Instance shared by the nested states. It has to run before any state
        /// executes, which the battleState field initializer alone does not do.
        /// </summary>
        public LJDungeonsBattle()
        {
            BattleStateBase.Instance = this;
        }
        
        /// <summary>
        /// Forces a rebuild from outside, as a loss does. BattleStateReLoadScene's OnStateBegin is
        /// not called on this path; its update does not use StateBeginTime.
        /// </summary>
        public void BattleReLoadScene()
        {
            battleState = new BattleStateReLoadScene();
            sceneLoad = false;
        }


        /// <summary>
        /// Set only through InitVirtualBattle. It has to be set before OnLoadTabData runs, because
        /// it selects the maze query, the level builder and the fighter loading branches.
        /// </summary>
        public bool IsVirtualBattle
        {
            private set;
            get;
        }

        private LJDtMazeLogic battleData = null;
        private int curPointId = 0;
        /// <summary>
        /// Number of fights started in this battle object. While it is 0, fighters join the next
        /// fight with FIRST; after that with REINIT.
        /// </summary>
        private int battleCount = 0;

        public void SetCurPointId(int PointId)
        {
            curPointId = PointId;
        }
        
        /// <summary>
        /// Config id of the maze, -1 until the maze data answers. It also goes into the fight
        /// title.
        /// </summary>
        private int configId = -1;
        
        public LJMazeLogic GetMazeLogic()
        {
            return levelBuilder;
        }

        public LJDtMazeLogic GetDtMazeLogic()
        {
            return battleData;
        }

        public bool BattleStateIsWait()
        {
            return (battleState as BattleStateWait) == null;
        }

        /// <summary>
        /// Sends both queries with OnLoadMazeData as the callback. The maze query is the virtual or
        /// the real one depending on IsVirtualBattle.
        /// </summary>
        protected override void OnLoadTabData()
        {
            base.OnLoadTabData();
            if (IsVirtualBattle)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtMazeLogic, OnLoadMazeData, new LJDtMazeLogic.QPMazeLogicInfoVirtual()));
            }
            else
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtMazeLogic, OnLoadMazeData, new LJDtMazeLogic.QPMazeLogicInfo()));
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgGameMaster, OnLoadMazeData, new LJData.QPAll()));
        }

        /// <summary>
        /// Each flag is set when its query answers. The scene load starts only on the callback that
        /// finds both set.
        /// </summary>
        private bool loadMaze;
        private bool loadGameMaster;

        /// <summary>
        /// One callback serves both queries, so the data type decides which fields to fill.
        /// </summary>
        private void OnLoadMazeData(LJData data)
        {
            if (data is LJDtMazeLogic)
            {
                battleData = data as LJDtMazeLogic;
                configId = battleData.ConfigID;
                curPointId = battleData.CurrentPointID;
                loadMaze = true;
            }

            LJDtGameMasterCfg tempData = data as LJDtGameMasterCfg;
            if (tempData != null)
            {
                gameMasterTab = tempData.GetTab(0) as LJDtGameMasterTab;
                loadGameMaster = true;
            }

            if (loadGameMaster && loadMaze)
            {
                byte cityChangeState = LJUIUtils.Instance.GetGameMasterTab().CityChangeTime[0];//0代表固定，1代表始终为白天，2代表始终为夜晚
                if (cityChangeState == 0)
                {
                    // Night when the server hour is at or after the end value, or at or before the
                    // start value. With a start of 6 and an end of 18, hour 20 and hour 5 load
                    // night and hour 12 loads day. These values come from LJUIUtils' game master
                    // table, not from the gameMasterTab stored above.
                    byte CityNightStartTime = LJUIUtils.Instance.GetGameMasterTab().CityChangeTime[1];
                    byte CityNightEndTime = LJUIUtils.Instance.GetGameMasterTab().CityChangeTime[2];
                    if (LJTime.ServerTime.Hour >= CityNightEndTime || LJTime.ServerTime.Hour <= CityNightStartTime)//当前时间比夜晚早，或者比白天晚，则加载黑夜
                    {
                        scene.Load(LJSceneGlobal.IdMigongNight, OnSceneLoaded);
                    }
                    else//当前时间在晚上和白天之间
                    {
                        scene.Load(LJSceneGlobal.IdMigongDay, OnSceneLoaded);
                    }
                }
                else if (cityChangeState == 1)//始终为白天
                {
                    scene.Load(LJSceneGlobal.IdMigongDay, OnSceneLoaded);
                }
                else//始终为夜晚
                {
                    scene.Load(LJSceneGlobal.IdMigongNight, OnSceneLoaded);
                }
            }
        }
        
        /// <summary>
        /// Builds the whole run once the scene is ready, and again after a loss. It sets up camera
        /// helpers and item slots, the maze level, the move center and its slots, and the camera,
        /// then loads players and enemy groups, starts loading the box template, and hooks the
        /// result and click events. Fighter models are not in place yet; BattleStateLoadFighters
        /// places them.
        /// </summary>
        protected void OnSceneLoaded()
        {
            // Set first, so a rebuild started from BattleStateReLoadScene sees true as soon as
            // this returns.
            sceneLoad = true;

            // Each helper component is added to the main camera once and only Init'ed on later
            // calls, so a rebuild reuses the same components.
            if (Camera.main.gameObject.GetComponent<LJDemageShower>() == null)
            {
                Camera.main.gameObject.AddComponent<LJDemageShower>();
            }
            else
            {
                Camera.main.gameObject.GetComponent<LJDemageShower>().Init();
            }

            if (Camera.main.gameObject.GetComponent<LJTimeStopManager>() == null)
            {
                Camera.main.gameObject.AddComponent<LJTimeStopManager>();
            }
            else
            {
                Camera.main.gameObject.GetComponent<LJTimeStopManager>().Init();
            }

            if (Camera.main.gameObject.GetComponent<LJRewardBoxManager>() == null)
            {
                Camera.main.gameObject.AddComponent<LJRewardBoxManager>();
            }
            else
            {
                Camera.main.gameObject.GetComponent<LJRewardBoxManager>().Init();
            }
            
            if (IsVirtualBattle)
            {
                if (Camera.main.gameObject.GetComponent<LJVirtualGuideTimeManager>() == null)
                {
                    Camera.main.gameObject.AddComponent<LJVirtualGuideTimeManager>();
                }
                else
                {
                    Camera.main.gameObject.GetComponent<LJVirtualGuideTimeManager>().Init();
                }
            }
            
            LJUIDataFight.Instance.SetItemInit(0, Item1);
            LJUIDataFight.Instance.SetItemInit(1, Item2);
            LJUIDataFight.Instance.SetItemState(0, LJUIItemState.Disbale);
            LJUIDataFight.Instance.SetItemState(1, LJUIItemState.Disbale);
            // Found by the name StandardCell on the first build and kept for later rebuilds.
            if (levelBuilder == null)
            {
                levelBuilder = GameObject.Find("StandardCell").GetComponent<LJMazeLogic>();
            }
            levelBuilder.SetVirtualBattle(IsVirtualBattle);
            levelBuilder.LoadCfg();
            // A virtual battle builds a fake maze from the passed points. A real one builds the
            // configured maze at the current point with the passed points.
            if (IsVirtualBattle)
            {
                levelBuilder.InitFakeMazeLevel(battleData.AlreadyPassPoint);
            }
            else
            {
                levelBuilder.InitMazeLevel(configId, curPointId, battleData.AlreadyPassPoint);
            }

            // The move center and its slots position0 to position4 are reused if objects with
            // these names exist and created otherwise. Each is parented to the center at its
            // teamPosition offset.
            GameObject center = GameObject.Find("move center");
            if (center == null)
            {
                center = new GameObject("move center");
            }
            for (int i = 0; i < teamPosition.Length; i++)
            {
                GameObject pos = GameObject.Find("position" + i);
                if (pos == null)
                {
                    pos = new GameObject("position" + i);
                }
                pos.transform.parent = center.transform;
                pos.transform.localPosition = teamPosition[i];
                pos.transform.localRotation = Quaternion.identity;
                teamMovePosition.Add(pos.transform);
            }
            teamMoveCenter = center.transform;

            Transform point = levelBuilder.GetCurPoint().CellObject.gameObject.transform;
            teamMoveCenter.position = point.position;
            teamMoveCenter.rotation = point.rotation;
            LJBhvKeepFollow.IsCanFreeRotateCamera = true;
            GameObject camera = GameObject.Find("BattleCamera");
            cameraFollow = camera.GetComponent<LJBhvKeepFollow>();
            // The camera starts 1.5 units above slot 0 with the center's rotation.
            cameraFollow.SetTargetControl(LJBhvKeepFollow.ControlAction.InitTarget,
                teamMovePosition[0].position+ Vector3.up *1.5f, teamMoveCenter.rotation);
            // Vector3.Angle gives an unsigned angle from 0 to 180, so a center facing world -x
            // gives 90, as does one facing +x.
            float angle = Vector3.Angle(Vector3.forward, teamMoveCenter.forward);
            cameraFollow.SetCameraAngle(angle);
            cameraFollow.SetCameraHeight(6);
            

            LoadPlayer();

            // Builds one group per monster cell from its team table, one monster for each of
            // Monster1 to Monster5 whose table exists, with group index 0 to 4. A missing team
            // table leaves that cell with an empty list.
            Dictionary<int, int> monsterTeamIds = levelBuilder.GetMonsterGroupIDs();
            foreach (var item in monsterTeamIds)
            {
                enemys.Add(item.Key, new List<LJFighter>());
                LJDtMonsterTeamTab teamTab = (LJDtMonsterTeamTab)monsterTeamCfg.GetTab(item.Value);
                if (teamTab != null)
                {
                    LJDtMonsterTab monsterTab = (LJDtMonsterTab) monsterCfg.GetTab(teamTab.Monster1);
                    if (monsterTab != null)
                    {
                        enemys[item.Key].Add(
                            new LJFighter(BattleTool.Instance.LoadMonster((int)monsterTab.Id),
                                monsterTab.ModelResId, 0));
                        enemys[item.Key][enemys[item.Key].Count - 1].InitMonster(monsterTab);
                        // New monsters are parked 10000 units away on x until
                        // BattleStateLoadFighters places them on their cells.
                        enemys[item.Key][enemys[item.Key].Count - 1].GetTransform().localPosition =
                            new Vector3(10000, 0, 0);
                        enemys[item.Key][enemys[item.Key].Count - 1].TabId = monsterTab.Id;
                        enemys[item.Key][enemys[item.Key].Count - 1].IsPlayer = false;
                    }

                    monsterTab = (LJDtMonsterTab) monsterCfg.GetTab(teamTab.Monster2);
                    if (monsterTab != null)
                    {
                        enemys[item.Key].Add(
                            new LJFighter(BattleTool.Instance.LoadMonster((int)monsterTab.Id),
                                monsterTab.ModelResId, 1));
                        enemys[item.Key][enemys[item.Key].Count - 1].InitMonster(monsterTab);
                        enemys[item.Key][enemys[item.Key].Count - 1].GetTransform().localPosition =
                            new Vector3(10000, 0, 0);
                        enemys[item.Key][enemys[item.Key].Count - 1].TabId = monsterTab.Id;
                        enemys[item.Key][enemys[item.Key].Count - 1].IsPlayer = false;
                    }

                    monsterTab = (LJDtMonsterTab) monsterCfg.GetTab(teamTab.Monster3);
                    if (monsterTab != null)
                    {
                        enemys[item.Key].Add(
                            new LJFighter(BattleTool.Instance.LoadMonster((int)monsterTab.Id),
                                monsterTab.ModelResId, 2));
                        enemys[item.Key][enemys[item.Key].Count - 1].InitMonster(monsterTab);
                        enemys[item.Key][enemys[item.Key].Count - 1].GetTransform().localPosition =
                            new Vector3(10000, 0, 0);
                        enemys[item.Key][enemys[item.Key].Count - 1].TabId = monsterTab.Id;
                        enemys[item.Key][enemys[item.Key].Count - 1].IsPlayer = false;
                    }

                    monsterTab = (LJDtMonsterTab) monsterCfg.GetTab(teamTab.Monster4);
                    if (monsterTab != null)
                    {
                        enemys[item.Key].Add(
                            new LJFighter(BattleTool.Instance.LoadMonster((int)monsterTab.Id),
                                monsterTab.ModelResId, 3));
                        enemys[item.Key][enemys[item.Key].Count - 1].InitMonster(monsterTab);
                        enemys[item.Key][enemys[item.Key].Count - 1].GetTransform().localPosition =
                            new Vector3(10000, 0, 0);
                        enemys[item.Key][enemys[item.Key].Count - 1].TabId = monsterTab.Id;
                        enemys[item.Key][enemys[item.Key].Count - 1].IsPlayer = false;
                    }

                    monsterTab = (LJDtMonsterTab) monsterCfg.GetTab(teamTab.Monster5);
                    if (monsterTab != null)
                    {
                        enemys[item.Key].Add(
                            new LJFighter(BattleTool.Instance.LoadMonster((int)monsterTab.Id),
                                monsterTab.ModelResId, 4));
                        enemys[item.Key][enemys[item.Key].Count - 1].InitMonster(monsterTab);
                        enemys[item.Key][enemys[item.Key].Count - 1].GetTransform().localPosition =
                            new Vector3(10000, 0, 0);
                        enemys[item.Key][enemys[item.Key].Count - 1].TabId = monsterTab.Id;
                        enemys[item.Key][enemys[item.Key].Count - 1].IsPlayer = false;
                    }
                }
            }

            // The load result is not used here; BattleStateLoadFighters waits until the entity
            // exists.
            boxEffect = new LJEffect();
            boxEffect.Load(204010, null, true);
            
            // Subscribed on every build. DestroyFighter unsubscribes, so after a rebuild the
            // handler is attached once.
            LJUIDataFight.Instance.OnMazeFightResult += OnBattleWinLose;
            LJCameraManager.Instance.Register3DUIClickEvent("BattleCamera", OnClick);
            // The sky goes under the move center when it exists and otherwise under the first
            // player. Its local position is zeroed so it sits on the team.
            mSky = GameObject.Find("sky");
            GameObject teamRoot = GameObject.Find("move center");
            if (mSky)
            {
                if (teamRoot != null)
                {
                    mSky.transform.parent = teamRoot.transform;
                }
                else
                {
                    mSky.transform.parent = players[0].entity.Trans;
                }
                
                mSky.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Sends the pass-award operation each time the found box and found monster counts both
        /// equal the maze's totals. With 3 of 3 boxes and 4 of 4 monsters it is sent; with 3 of 3
        /// and 3 of 4 it is not. Callers update battleData first.
        /// </summary>
        private void CheckMazeComplete()
        {
            LJDtMysticCastleTab mazeConfig = levelBuilder.GetMazeConfig();
            if (battleData.AlreadyFoundBoxNum == mazeConfig.GetBoxCount() &&
                battleData.AlreadyFoundMonsterNum == mazeConfig.GetMonsterCount())
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtMazeLogic, new LJDtMazeLogic.OpMazeGetPassAward()));
            }
        }

       

        /// <summary>
        /// Clicks on the battle camera's 3D UI. Objects without LJBhvDirectionType are ignored,
        /// guide notification included. Otherwise the object's direction is forwarded and then the
        /// guide manager is told about the click.
        /// </summary>
        private void OnClick(GameObject clickObj)
        {
            if (clickObj.GetComponent<LJBhvDirectionType>() == null)
            {
                return;
            }
            if (clickObj.GetComponent<LJBhvDirectionType>().dir == LJMazeDirection.Left)
            {
                ClickDirection(LJMazeDirection.Left);
            }
            else if (clickObj.GetComponent<LJBhvDirectionType>().dir == LJMazeDirection.Right)
            {
                ClickDirection(LJMazeDirection.Right);
            }
            else if (clickObj.GetComponent<LJBhvDirectionType>().dir == LJMazeDirection.Down)
            {
                ClickDirection(LJMazeDirection.Down);
            }
            else if (clickObj.GetComponent<LJBhvDirectionType>().dir == LJMazeDirection.Up)
            {
                ClickDirection(LJMazeDirection.Up);
            }
            LJUIGuideManager.Instance.OnGuiderClickEvent(clickObj);
        }
        
        
        /// <summary>
        /// At most one transition per frame. When OnStateUpdate returns true, OnStateEnd builds the
        /// next state and its OnStateBegin runs at once; that state's first update comes on the
        /// next frame. A null next state skips OnStateBegin.
        /// </summary>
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

            if (levelBuilder != null)
            {
                levelBuilder.Update();
            }

            if (mSky != null)
            {
                // Keeps the sky's world rotation fixed even though its parent turns with the team.
                mSky.transform.rotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// The base resources are released first, then every fighter and box this class owns.
        /// </summary>
        public override void DestroyResource()
        {
            base.DestroyResource();
            DestroyFighter();
        }

        /// <summary>
        /// Destroys every fighter in players, waitPlayers, the enemy groups and allPlayer, then the
        /// summons and box objects, and unsubscribes from fight results. The four fighter
        /// collections and boxes are left null, so the next state that reads them needs new ones
        /// first, which BattleStateReLoadScene provides.
        /// </summary>
        private void DestroyFighter()
        {
            for (int i = 0; i < players.Count; i++)
            {
                players[i].Destroy();
            }

            for (int i = 0; i < waitPlayers.Count; i++)
            {
                waitPlayers[i].Destroy();
            }

            foreach (var enemyGroup in enemys)
            {
                if (enemys[enemyGroup.Key] == null)
                {
                    continue;
                }
                for (int i = 0; i < enemys[enemyGroup.Key].Count; i++)
                {
                    if (enemys[enemyGroup.Key][i] != null)
                    {
                        enemys[enemyGroup.Key][i].Destroy();
                        enemys[enemyGroup.Key][i] = null;
                    }
                }
                enemys[enemyGroup.Key].Clear();
            }

            foreach (var fight in allPlayer)
            {
                if (fight.Value != null)
                {
                    fight.Value.Destroy();
                }
            }

            players = null;
            waitPlayers = null;
            enemys = null;
            allPlayer = null;
            for (int i = 0; i < summonFighters.Count; i++)
            {
                summonFighters[i].Destroy();
            }
            summonFighters.Clear();

            foreach (var box in boxes)
            {
                if (box.Value != null)
                {
                    UnityEngine.Object.Destroy(box.Value);
                }
            }
            boxes.Clear();
            boxes = null;

            LJUIDataFight.Instance.OnMazeFightResult -= OnBattleWinLose;
        }

        /// <summary>
        /// Ignored unless the current state is BattleStateWait, so clicks during walking or fights
        /// do nothing.
        /// </summary>
        public void ClickDirection(LJMazeDirection direction)
        {
            BattleStateWait waitState = battleState as BattleStateWait;
            if (waitState != null)
            {
                waitState.ClickDirection(direction);
            }
        }

        /// <summary>
        /// Acts only while the fight selection state is current. It sends the chosen lineup and
        /// waits for the response there.
        /// </summary>
        public void ClickSelectFighter()
        {
            BattleStateBattleSelect selectState = battleState as BattleStateBattleSelect;
            if (selectState != null)
            {
                selectState.SelectFighter();
            }
        }
        

        /// <summary>
        /// Point on cell t's edge facing last: half of PointWidth from t's center along the flat
        /// direction toward last, at t's height. With t at the origin and last at (0, 0, 22) the
        /// result is (0, 0, 11).
        /// </summary>
        private Vector3 GetPointStart(Transform t, Transform last)
        {
            Vector3 pos = last.position - t.position;
            pos.y = 0;
            return (t.position + pos.normalized*PointWidth*0.5f);
        }

        /// <summary>
        /// Starts 10.5 units behind t along its forward and 2.5 units to its right, then adds the
        /// table offset's x along forward and subtracts its y along right. With t at the origin
        /// facing +z and offset (3, 1): (2.5, 0, -10.5) becomes (1.5, 0, -7.5). standtype 0 to 4
        /// chooses the offset table; any other value leaves it null.
        /// </summary>
        private Vector3 GetMonsterPosition(Transform t, int index, ushort standtype)
        {
            Vector3 pos = t.position - t.forward*21*0.5f + t.right*5*0.5f;
            Math.Vector2[] posOffset = null;
            if (standtype == 0)
            {
                posOffset = BattleTool.Instance.RightPostion;
            }
            else if (standtype == 1)
            {
                posOffset = BattleTool.Instance.RightPostionBoss1;
            }
            else if (standtype == 2)
            {
                posOffset = BattleTool.Instance.RightPostionBoss2;
            }
            else if (standtype == 3)
            {
                posOffset = BattleTool.Instance.RightPostionBoss3;
            }
            else if (standtype == 4)
            {
                posOffset = BattleTool.Instance.RightPostionBoss4;
            }

            return pos + t.forward*posOffset[index].x - t.right*posOffset[index].y;
        }

        /// <summary>
        /// Same base point as GetMonsterPosition, using the players' table: LeftPostion for type 0
        /// and LeftPostion1 for type 1. Any other type leaves the table null.
        /// </summary>
        private Vector3 GetPlayerPosition(Transform t, int index, ushort playerStandType)
        {
            Vector3 pos = t.position - t.forward*21*0.5f + t.right*5*0.5f;
            Math.Vector2[] posOffset = null;
            if (playerStandType == 0)
            {
                posOffset = BattleTool.Instance.LeftPostion;
            }
            else if (playerStandType == 1)
            {
                posOffset = BattleTool.Instance.LeftPostion1;
            }
            return pos + t.forward*posOffset[index].x - t.right*posOffset[index].y;
        }

        private void OnBeginSingleBattle()
        {
            LJUIDataFight.Instance.SetFightStart();
        }

        /// <summary>
        /// Virtual battles read VritualBattleMonsterId: ',' splits it into a left and a right part,
        /// '|' splits each part into monster ids. Left ids become players and right ids
        /// substitutes, and ids without a table are skipped. Real battles decode the challenger's
        /// heroes by id. FightHeroId indexes 0 to 4 become players with index i; later ones become
        /// substitutes with index i - 5, so seven ids give indexes 0 to 4 and then 0 and 1.
        /// </summary>
        private void LoadPlayer()
        {
            if (IsVirtualBattle)
            {
                players.Clear();
                waitPlayers.Clear();
                string[] input = gameMasterTab.VritualBattleMonsterId.Split(new[] {','});
                string[] leftMonsterIds = input[0].Split(new[] { '|' });
                string[] rightMonsterIds = input[1].Split(new[] { '|' });
                for (int i = 0; i < leftMonsterIds.Length; i++)
                {
                    int leftMonsterId = int.Parse(leftMonsterIds[i]);
                    LJDtMonsterTab dtMeasterial =
                        (LJDtMonsterTab)monsterCfg.GetTab(leftMonsterId);
                    if (dtMeasterial != null)
                    {
                        players.Add(
                           new LJFighter(BattleTool.Instance.LoadMonster((int)dtMeasterial.Id),
                               dtMeasterial.ModelResId, i));
                        allPlayer.Add(leftMonsterId, players[players.Count - 1]);
                        playerHeroTabs.Add(dtMeasterial);
                    }
                }

                for (int i = 0; i < rightMonsterIds.Length; i++)
                {
                    int rightMonsterId = int.Parse(rightMonsterIds[i]);
                    LJDtMonsterTab dtMeasterial =
                        (LJDtMonsterTab)monsterCfg.GetTab(rightMonsterId);
                    if (dtMeasterial != null)
                    {
                        waitPlayers.Add(
                            new LJFighter(BattleTool.Instance.LoadMonster((int)dtMeasterial.Id),
                                dtMeasterial.ModelResId, i));
                        allPlayer.Add(rightMonsterId, waitPlayers[waitPlayers.Count - 1]);
                        playerHeroTabs.Add(dtMeasterial);
                    }
                }
            }
            else
            {
                players.Clear();
                waitPlayers.Clear();
                LJPlayerWarCharacter character =
                    LJStringConvertToWarCharacter.ConvertWarCharacter(battleData.Challenger, LJMapTypeEnum.None) as
                        LJPlayerWarCharacter;
                Dictionary<int, LJDtHero> heroes = new Dictionary<int, LJDtHero>();
                for (int i = 0; i < character.Heroes.Count; i++)
                {
                    heroes[(int)character.Heroes[i].Id] = character.Heroes[i];
                }
                character = null;
                

                for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
                {
                    if (i <= 4)
                    {
                        int index = i;
                        int heroId = LJUIDataMaze.Instance.FightHeroId[i];
                        LJDtHero dtHero = null;
                        heroes.TryGetValue(heroId, out dtHero);
                        if (dtHero == null)
                        {
                            // Every chosen hero id must be among the challenger's heroes; one that
                            // is not stops loading with an exception.
                            throw new Exception("dungeonsbattle  LoadPlayer dtHero is null ");
                        }
                        int heroModelResId = GetHeroModelResId(heroId);
                        players.Add(new LJFighter(LoadFighter(dtHero), heroModelResId, index));
                        // Dictionary.Add throws on a repeated id, so each chosen id must be
                        // unique.
                        allPlayer.Add(heroId, players[players.Count - 1]);
                    }
                    else
                    {
                        int index = i - 5;
                        int heroId = LJUIDataMaze.Instance.FightHeroId[i];
                        LJDtHero dtHero = null;
                        heroes.TryGetValue(heroId, out dtHero);
                        if (dtHero == null)
                        {
                            throw new Exception("dungeonsbattle  LoadPlayer dtHero is null ");
                        }
                        int heroModelResId = GetHeroModelResId(heroId);
                        waitPlayers.Add(new LJFighter(LoadFighter(dtHero), heroModelResId, index));
                        allPlayer.Add(heroId, waitPlayers[waitPlayers.Count - 1]);
                    }
                }
                heroes = null;
            }
        }

        /// <summary>
        /// Rebuilds players and waitPlayers from allPlayer with the same split at index 4 that
        /// LoadPlayer uses, so every chosen id must already be loaded. Substitutes are put on the
        /// same slots as the lineup but hidden, and they are added whether or not the cell is a
        /// boss cell.
        /// </summary>
        public void ReLoadPlayer()
        {
            players.Clear();
            waitPlayers.Clear();
            for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
            {
                if (i <= 4)
                {
                    int heroId = LJUIDataMaze.Instance.FightHeroId[i];
                    players.Add(allPlayer[heroId]);
                }
                else
                {
                    int heroId = LJUIDataMaze.Instance.FightHeroId[i];
                    waitPlayers.Add(allPlayer[heroId]);
                }
            }

            for (int i = 0; i < players.Count; i++)
            {
                Vector3 vec = teamMovePosition[i].position;
                players[i].entity.SetPosition(vec.x, vec.y, vec.z);
                players[i].entity.SetActive(true);
            }

            for (int i = 0; i < waitPlayers.Count; i++)
            {
                Vector3 vec = teamMovePosition[i].position;
                waitPlayers[i].entity.SetPosition(vec.x, vec.y, vec.z);
                waitPlayers[i].entity.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the battle-end report. Challenger gets the lineup and, on boss cells, the
        /// substitutes; Accepter gets the cell's monsters. Summoned fighters are left out of both
        /// and out of the death count. WarRank follows the result and deaths: a win with 0 dead
        /// gives Three, with 1 dead Two, with 2 or more One. TIMEEND gives Timeout and LOSE gives
        /// None.
        /// </summary>
        private void OnEndBattle(LJDtMazeLogic.OpMazeLogicBattleEndInfo param, BattleResult win, int teamid)
        {
            int diedNum = 0;
            param.FighteEndBase = new LJFighteEndBase();
            param.FighteEndBase.Challenger = new List<LJFighterInfo>();
            param.FighteEndBase.Accepter = new List<LJFighterInfo>();
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].LogicFighterDate.SummonMaster != null)
                {
                    continue;
                }
                LJFighterInfo fighterInfo = new LJFighterInfo();
                fighterInfo.CurHealth = players[i].LogicFighterDate.Hp;
                fighterInfo.CurEnergy = players[i].LogicFighterDate.Ep;
                fighterInfo.IsReborn = players[i].LogicFighterDate.IsRebirth;
                fighterInfo.Index = players[i].LogicFighterDate.OrgIndex;
                fighterInfo.Id = players[i].TabId;
                if (players[i].IsDead)
                {
                    diedNum++;
                }

                param.FighteEndBase.Challenger.Add(fighterInfo);
            }

            if (levelBuilder.GetCurPointType() == LJMazeCellType.Boss)
            {
                for (int i = 0; i < waitPlayers.Count; i++)
                {
                    if (waitPlayers[i].LogicFighterDate.SummonMaster != null)
                    {
                        continue;
                    }
                    LJFighterInfo fighterInfo = new LJFighterInfo();
                    fighterInfo.CurHealth = waitPlayers[i].LogicFighterDate.Hp;
                    fighterInfo.CurEnergy = waitPlayers[i].LogicFighterDate.Ep;
                    fighterInfo.IsReborn = waitPlayers[i].LogicFighterDate.IsRebirth;
                    fighterInfo.Index = waitPlayers[i].LogicFighterDate.OrgIndex;
                    fighterInfo.Id = waitPlayers[i].TabId;
                    if (waitPlayers[i].IsDead)
                    {
                        diedNum++;
                    }

                    param.FighteEndBase.Challenger.Add(fighterInfo);
                }
            }

            for (int i = 0; i < enemys[teamid].Count; i++)
            {
                if (enemys[teamid][i].LogicFighterDate.SummonMaster != null)
                {
                    continue;
                }

                LJFighterInfo fighterInfo = new LJFighterInfo();
                fighterInfo.CurHealth = enemys[teamid][i].LogicFighterDate.Hp;
                fighterInfo.CurEnergy = enemys[teamid][i].LogicFighterDate.Ep;
                fighterInfo.IsReborn = enemys[teamid][i].LogicFighterDate.IsRebirth;
                fighterInfo.Index = enemys[teamid][i].LogicFighterDate.OrgIndex;
                fighterInfo.Id = enemys[teamid][i].TabId;
                param.FighteEndBase.Accepter.Add(fighterInfo);
            }

            if (win == BattleResult.WIN)
            {
                if (diedNum == 0)
                {
                    param.FighteEndBase.WarRank = LJWarRankEnum.Three;
                }
                else if (diedNum == 1)
                {
                    param.FighteEndBase.WarRank = LJWarRankEnum.Two;
                }
                else
                {
                    param.FighteEndBase.WarRank = LJWarRankEnum.One;
                }
            }
            else if (win == BattleResult.TIMEEND)
            {
                param.FighteEndBase.WarRank = LJWarRankEnum.Timeout;
            }
            else if (win == BattleResult.LOSE)
            {
                param.FighteEndBase.WarRank = LJWarRankEnum.None;
            }

            // One list of skill inputs per recorded fight, in the order BattleStateBattle appended
            // them.
            List<List<LJFireSkillInput>> fireTagInfo = new List<List<LJFireSkillInput>>();
            for (int i = 0; i < playerSkillInput.Count; i++)
            {
                fireTagInfo.Add(new List<LJFireSkillInput>());
                foreach (KeyValuePair<ushort, byte> skill in playerSkillInput[i])
                {
                    fireTagInfo[i].Add(new LJFireSkillInput(skill.Key, skill.Value));
                }
            }
            List<Dictionary<ushort, int>> changeOut = new List<Dictionary<ushort, int>>();
            List<Dictionary<ushort, int>> changeIn = new List<Dictionary<ushort, int>>();
            // The change-out and change-in lists are appended together at the end of each fight,
            // so both have the same count and one loop fills both. Keys are cast to ushort for the
            // report.
            for (int i = 0; i < playerClickChangeFighterOut.Count; i++)
            {
                changeOut.Add(new Dictionary<ushort, int>());
                foreach (var outData in playerClickChangeFighterOut[i])
                {
                    changeOut[i].Add((ushort)outData.Key, outData.Value);
                }

                changeIn.Add(new Dictionary<ushort, int>());
                foreach (var inData in playerClickChangeFighterIn[i])
                {
                    changeIn[i].Add((ushort)inData.Key, inData.Value);
                }
            }
            param.FighteEndBase.FireSkillInfo = fireTagInfo;
            // These lists are handed over as they are, not copied, and EndBattleInit clears them
            // after the report is sent.
            param.FighteEndBase.AutoBattleInfo = autoBattleInput;
            param.FighteEndBase.ClickItemInput = playerClickItemInput;
            param.FighteEndBase.ClickDropItemInput = playerClickDropItemInput;
            param.FighteEndBase.ChangeOut = changeOut;
            param.FighteEndBase.ChangeIn = changeIn;
            param.FighteEndBase.UsePos1 = Item1Used;
            param.FighteEndBase.UsePos2 = Item2Used;
        }

        /// <summary>
        /// Resets the item-used flags and all recorded input lists after a report, so the next
        /// fight records from empty.
        /// </summary>
        public void EndBattleInit()
        {
            Item1Used = false;
            Item2Used = false;
            playerSkillInput.Clear();
            autoBattleInput.Clear();
            playerClickItemInput.Clear();
            playerClickDropItemInput.Clear();
            playerClickChangeFighterOut.Clear();
            playerClickChangeFighterIn.Clear();
        }

        /// <summary>
        /// The type argument is not read. The call only matters while the win or lose state is
        /// current; in any other state it is ignored.
        /// </summary>
        private void OnBattleWinLose(int type)
        {
            if (battleState is BattleStateWin)
            {
                (battleState as BattleStateWin).OnBattleWin();
            }
            else if (battleState is BattleStateLose)
            {
                (battleState as BattleStateLose).OnBattleLose();
            }
        }

        /// <summary>
        /// Must be called before OnLoadTabData, which picks the virtual maze query.
        /// </summary>
        public void InitVirtualBattle()
        {
            IsVirtualBattle = true;
        }

        public void FighterCanUseSkill(int index)
        {
            if (OnFighterCanUseSkill != null)
            {
                OnFighterCanUseSkill(index);
            }
        }

        public List<LJDtMonsterTab> GetMonsterTab()
        {
            return playerHeroTabs;
        }

        /// <summary>
        /// Hides every monster and every box, then shows those whose cells are in visibleGameObj. A
        /// box shows when the level lists a box for that cell and the object still exists; a
        /// monster group shows when the level lists a monster anchor for that cell. The local boxes
        /// holds the level's anchors, while this.boxes holds the box objects.
        /// </summary>
        public void OnMonsterBoxShow(List<GameCellInfo> visibleGameObj)
        {
            Dictionary<int, Transform> monsters = levelBuilder.GetMonsters();
            foreach (var enemyGroup in enemys)
            {
                for (int i = 0; i < enemys[enemyGroup.Key].Count; i++)
                {
                    enemys[enemyGroup.Key][i].entity.SetActive(false);
                }
            }

            Dictionary<int, Transform> boxes = levelBuilder.GetBoxes();
            foreach (var box in this.boxes)
            {
                if (this.boxes[box.Key] != null)
                {
                    this.boxes[box.Key].SetActive(false);
                }
            }

            foreach (var point in visibleGameObj)
            {
                if (point.CellType == LJMazeCellType.Item)
                {
                    if (boxes.ContainsKey(point.CellID) && this.boxes[point.CellID] != null)
                    {
                        this.boxes[point.CellID].gameObject.SetActive(true);
                    }
                }
                if (point.CellType == LJMazeCellType.Boss || point.CellType == LJMazeCellType.Moster)
                {
                    if (monsters.ContainsKey(point.CellID))
                    {
                        for (int i = 0; i < enemys[point.CellID].Count; i++)
                        {
                            enemys[point.CellID][i].entity.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Assist heroes from battleData are checked first; otherwise the hero comes from allHeros
        /// by its ushort id. An unknown id returns null.
        /// </summary>
        private LJDtHero GetDtHero(int heroId)
        {
            LJDtHero dtHero = null;
            if (IsAssistHero(heroId))
            {
                dtHero = GetAssistHero(heroId);
            }
            else
            {
                if (!allHeros.ContainsKey((ushort)heroId))
                {
                    return null;
                }
                dtHero = allHeros[(ushort)heroId];
            }
            return dtHero;
        }

        /// <summary>
        /// Model resource id from the hero table, or 0 when the hero has no table.
        /// </summary>
        private int GetHeroModelResId(int heroId)
        {
            LJDtHeroTab dtHeroTab = LJUIUtils.Instance.GetHeroTab(heroId);
            if (dtHeroTab == null)
            {
                return 0;
            }

            return dtHeroTab.ModelResId;
        }

        /// <summary>
        /// Linear search of battleData's assist heroes by id; a null list means no assist heroes.
        /// </summary>
        private bool IsAssistHero(int heroId)
        {
            if (battleData.AssistHero == null)
            {
                return false;
            }

            for (int j = 0; j < battleData.AssistHero.Count; j++)
            {
                if (battleData.AssistHero[j].Id == heroId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as IsAssistHero, returning the matching hero, or null when the list is null
        /// or has no such id.
        /// </summary>
        private LJDtHero GetAssistHero(int heroId)
        {
            if (battleData.AssistHero == null)
            {
                return null;
            }

            for (int j = 0; j < battleData.AssistHero.Count; j++)
            {
                if (battleData.AssistHero[j].Id == heroId)
                {
                    return battleData.AssistHero[j];
                }
            }
            return null;
        }
    }
}
