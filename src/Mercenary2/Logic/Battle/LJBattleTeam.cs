/*
 * Moves the player's team of fighters along a sorted set of path nodes and steers the follow
 * camera to match. For a non-player team the constructor returns at once, leaving camera and path
 * unset, and the public methods that check _isPlayer then do nothing. For the player team it finds
 * the BattleCamera follower and a path-manager object whose name comes from the mission table for
 * the fight type. InitBorn places fighters and sets up the camera, and EnableTeamMove starts the
 * first leg. UpdateMove, called repeatedly, advances living fighters, follows the leader, and at
 * each spline point either continues or stops on a fight node until re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using LJDebug = UnityEngine.Debug;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Character.Internal;
using Cymevel.Mercenary2.Resource;
using Cymevel.Mercenary2.PathManager;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Main.Manager;

namespace Cymevel.Mercenary2.Logic.Battle
{
    public class LJBattleTeam
    {
        private GameObject _pathManagerObj;
        private LJBhvKeepFollow _follow;
        /// <summary>
        /// List order matters: the first living fighter is the leader, and index 0 is the fallback
        /// for the near and far lookups.
        /// </summary>
        private List<LJFighter> _heros = new List<LJFighter>();
        private LJPathNode[] _pathNodes;
        private bool _isPlayer;
        private bool _isPathEnd = false;
        private bool _isActiveMove = false;
        /// <summary>
        /// Target spline point shared by all fighters; MoveNext increments it before moving, so the
        /// first leg targets point 1.
        /// </summary>
        public int _splineIndex = 0;
        /// <summary>
        /// Index into _pathNodes of the last node reached, set by CheckIsArriveNode and read by
        /// LookAtBattle.
        /// </summary>
        private int _lastPassNodeIndex = 0;

        public bool isEmptyTeam = false;

        /// <summary>
        /// initialRound only matters in alliance fights, where it picks one of the mission's guild
        /// path-manager names.
        /// </summary>
        public LJBattleTeam(bool isPlayer, int initialRound = 0)
        {
            _isPlayer = isPlayer;
            if (_isPlayer == false)
            {
                return;
            }

            // The camera follower is found by scene object name.
            GameObject keepFollowObj = GameObject.Find("BattleCamera");
            _follow = keepFollowObj.GetComponent<LJBhvKeepFollow>();
            if (null == _follow)
            {
                LJDebug.LogError("Teams machine camera is null!!");
            }

            string strPathManager = "PathManager";
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
            {
                int missionId = LJMapManager.Instance.GetCurMissionId();
                Data.LJDtMissionTab tab = LJMapManager.Instance.GetMissionTab(missionId);
                if (tab != null)
                {
                    strPathManager = tab.PathManagerName;
                }
                else
                {
                    LJDebug.LogError("Mission File is invalid, id=" + missionId);
                }
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                int missionId = LJMapManager.Instance.GetCurMissionId();
                Data.LJDtMissionTab tab = LJMapManager.Instance.GetMissionTab(missionId);
                string strPathManagerGuild = string.Empty;
                if (tab != null)
                {
                    List<string> guildPathManagerNames = tab.GuildMissionPathManagerName;
                    // Only indices 1 to Count-1 are used; a round of 0 or out of range leaves the
                    // name empty, and if nothing is found for it the default PathManager object is
                    // tried below.
                    if (initialRound > 0 && initialRound < guildPathManagerNames.Count)
                    {
                        strPathManagerGuild = guildPathManagerNames[initialRound];
                    }
                    strPathManager = strPathManagerGuild;
                }
                else
                {
                    LJDebug.LogError("Mission File is invalid, id=" + missionId);
                }
            }

            _pathManagerObj = GameObject.Find(strPathManager);
            if (_pathManagerObj == null) 
            {
                _pathManagerObj = GameObject.Find("PathManager");
            }
            if (_pathManagerObj == null)
            {
                LJDebug.LogError("Teams path null!!");
            }
            if (_pathManagerObj)
            {
                _pathNodes = _pathManagerObj.GetComponentsInChildren<LJPathNode>();
                // Sorting uses LJPathNode's own comparison; node indices from spline points and
                // _pathNodes[0] in InitCamera refer to this order.
                System.Array.Sort(_pathNodes);
            }

        }

        public List<LJFighter> Fighters 
        {
            get { return _heros; }
        }

        public bool IsPlayer
        {
            get { return _isPlayer; }
        }

        public void InitBorn(bool bInitCamera = true)
        {
            if (_isPlayer == false)
            {
                return;
            }

            #region 适配iphone4，调整Camera位置刷新点

            float fCameraInitialPosition = 5.5f;
            LJMain main = LJGame.Instance.GetMain();
            // Uses an exact type match, so the 6.5 value applies only when the run state is
            // LJMSVirtaulBattle itself and not a subclass.
            if (main != null && main.GetRunState().GetType().Equals(typeof(LJMSVirtaulBattle)))
            {
                fCameraInitialPosition = 6.5f;
            }

            #endregion

            for (int i = 0; i < Fighters.Count; i++)
            {
                // Every fighter gets the whole node array and places itself by its own PositionId.
                Fighters[i].Init(_pathNodes, Fighters[i].PositionId, fCameraInitialPosition);
            }

            LJDebug.Log(">> Fighter Team: Init born point");

            if (bInitCamera == true)
            {
                InitCamera();
            }
        }

        public void UpdateMove()
        {
            if (_isPlayer == false)
            {
                return;
            }
            if (_isPathEnd == true)
            {
                return;
            }
            if (_isActiveMove == false)
            {
                return;
            }
            // With no fighter alive the team neither moves nor marks the path as ended.
            if (GetLifeHeroCount() == 0)
            {
                LJDebug.Log("GetLifeHeroCount() == 0");
                return;
            }

            // Fighters update first so the move states checked below reflect this frame.
            UpdateHeroMove();
            UpdateLookingLeader();

            //终点检测
            if (CheckPathEnd() == true)
            {
                _isPathEnd = true;
                LJDebug.Log("Fighter Team: Path end!");
                return;
            }

            // Waits until every living fighter reports Arrive; one fighter still moving holds the
            // whole team.
            if (CheckArriveDest() == false)
            {
                return;
            }

            // Whether the reached point is a node is decided by the leader's spline point alone.
            LJPathNode node = CheckIsArriveNode();
            if (node != null)
            {
                SetCameraParameter(node);
                if (node.NodeType == LJPathNodeType.Move)
                {
                    MoveNext(false);
                    LJDebug.Log("Fighter Team: Arrive node!");
                }
                if (node.NodeType == LJPathNodeType.Fight)
                {
                	
                    // Stopping here leaves _splineIndex on the fight node; EnableTeamMove resumes
                    // from the next point.
                    DisableTeamMove();
                    LJDebug.Log("Fighter Team: Arrive battle node!");
                }
            }
            else
            {
                // Plain spline points between nodes are passed through without stopping.
                MoveNext(false);
            }
        }

        public List<Transform> GetFightTransform()
        {
            List<Transform> results = new List<Transform>();

            for (int i = 0; i < _pathNodes.Length; i++)
            {
                if (_pathNodes[i].NodeType == LJPathNodeType.Fight)
                {
                    // Writes back to the node transforms, so fight nodes stay snapped to the
                    // ground after this call.
                    _pathNodes[i].transform.position = RejustHeight(_pathNodes[i].transform.position);
                    results.Add(_pathNodes[i].transform);
                }
            }

            return results;
        }

        public void LookAtBattle(bool isLookHero, Vector3 position)
        {
            // The camera rotation comes from the last node passed, turned 90 degrees by
            // ConvertRotation.
            _follow.SetTargetControl(
                LJBhvKeepFollow.ControlAction.CurveLerp,
                position, 
                ConvertRotation(_pathNodes[_lastPassNodeIndex].transform.rotation));
        }

        public bool IsTeamMoving()
        {
            return _isActiveMove;
        }

        public void DisableTeamMove()
        {
            _isActiveMove = false;
            LJDebug.Log(">> Fighter team: disable team!");
        }

        public void EnableTeamMove()
        {
            _isActiveMove = true;
            // Unlike the in-path continuation in UpdateMove, resuming passes true for the prepare
            // flag.
            MoveNext(true);
            LJDebug.Log(">> Fighter team: enable team!");
        }

        /// <summary>
        /// Returns the first living fighter in list order, or null when all are dead.
        /// </summary>
        private LJFighter GetLeader()
        {
            for (int i = 0; i < _heros.Count; i++)
            {
                if (_heros[i].IsDead == false)
                {
                    return _heros[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Largest squared distance to the current spline target among living fighters; stays 0
        /// when none is alive or all distances are 0.
        /// </summary>
        private int GetFarHeroIndex()
        {
            int farIndex = 0;
            float farDist = 0;
            for (int i = 0; i < _heros.Count; i++)
            {
                LJFighter hero = _heros[i];
                if (hero.IsDead == true)
                {
                    continue;
                }

                float a2BDist = hero.GetSqrDistanceToDest(_splineIndex);
                if (a2BDist > farDist)
                {
                    farIndex = i;
                    farDist = a2BDist;
                }
            }

            return farIndex;
        }

        /// <summary>
        /// Smallest squared distance among living fighters, e.g. distances 9, 4 and 16 give index
        /// 1; stays 0 when none is alive.
        /// </summary>
        private int GetNearHeroIndex()
        {
            int nearIndex = 0;
            float nearDist = System.Single.MaxValue;
            for (int i = 0; i < _heros.Count; i++)
            {
                LJFighter hero = _heros[i];
                if (hero.IsDead == true)
                {
                    continue;
                }

                float a2BDist = hero.GetSqrDistanceToDest(_splineIndex);
                if (a2BDist < nearDist)
                {
                    nearIndex = i;
                    nearDist = a2BDist;
                }
            }

            return nearIndex;
        }
        
        private bool CheckPathEnd()
        {
            int ret = 0;
            for (int i = 0; i < _heros.Count; i++)
            {
                if (_heros[i].IsDead == true)
                {
                    continue;
                }

                if (_heros[i].GetMoveState() == LJCharacter.MoveState.End)
                {
                    ret++;
                }
            }

            // Counts only living fighters, so dead ones in any state neither block nor complete
            // the end check.
            return (ret == GetLifeHeroCount());
        }

        private bool CheckArriveDest()
        {
            int ret = 0;
            for (int i = 0; i < _heros.Count; i++)
            {
                if (_heros[i].IsDead == true)
                {
                    continue;
                }

                if (_heros[i].GetMoveState() == LJCharacter.MoveState.Arrive)
                {
                    ret++;
                }
            }

            return (ret == GetLifeHeroCount());
        }

        private int GetLifeHeroCount()
        {
            int ret = 0;
            for (int i = 0; i < _heros.Count; i++)
            {
                if (_heros[i].IsDead == false)
                {
                    ret++;
                }
            }

            return ret;
        }

        #region Camera

        private void InitCamera()
        {
            LJPathNode startNode = _pathNodes[0];
            _follow.SetTargetControl(
                LJBhvKeepFollow.ControlAction.InitTarget, 
                startNode.transform.position, 
                ConvertRotation(startNode.transform.rotation));
            SetCameraParameter(startNode);
        }

        private void UpdateLookingLeader()
        {
            LJFighter leader = GetLeader();
            if (leader.HeroMoveState == LJCharacter.MoveState.Moving)
            {
                Transform leaderTransform = leader.GetTransform();
                _follow.SetTargetControl(LJBhvKeepFollow.ControlAction.SpringLerp, 
                    leaderTransform.position, leaderTransform.rotation);
            }
        }

        #endregion

        private void UpdateHeroMove()
        {
            for (int i = 0; i < _heros.Count; i++)
            {
                if (_heros[i].IsDead == true)
                {
                    continue;
                }

                _heros[i].Update();
            }
        }

        /// <summary>
        /// Each living fighter's speed is its own distance divided by the nearest fighter's travel
        /// time, so all reach the point together. E.g. if the nearest needs 2 seconds, a fighter 6
        /// units away moves at 3 units per second.
        /// </summary>
        private void MoveNext(bool isNeedPrepare)
        {
            _splineIndex++;

            int nearIndex = GetNearHeroIndex();
            float moveTimeOfNear = _heros[nearIndex].GetMoveDurationToDest(_splineIndex);
            // Returning here leaves _splineIndex already advanced but no fighter moving toward it.
            if (moveTimeOfNear == 0)
            {
                UnityEngine.Debug.LogError("Should never get here.");
                return;
            }

            for (int i = 0; i < _heros.Count; i++)
            {
                LJFighter hero = _heros[i];
                if (hero.IsDead == true)
                {
                    continue;
                }

                float distance = hero.GetDistanceToDest(_splineIndex);
                float maxTime = moveTimeOfNear;
                float speed = distance / maxTime;
                hero.Move(isNeedPrepare, _splineIndex, speed);
            }
        }

        private LJPathNode CheckIsArriveNode()
        {
            // The leader's spline point at the current index decides; the match also records its
            // node index for later camera use.
            LJPathManager.SplinePoint sp = GetLeader().GetSplinePoint(_splineIndex);
            if (sp.IsNode == true)
            {
                _lastPassNodeIndex = sp.NodeIndex;
                return _pathNodes[sp.NodeIndex];
            }

            return null;
        }

        private void SetCameraParameter(LJPathNode node)
        {
            _follow.SetCameraAngle(node.CameraAngle);
        }

        /// <summary>
        /// Post-multiplying applies the 90 degree turn about the rotation's own up axis, not world
        /// up.
        /// </summary>
        private Quaternion ConvertRotation(Quaternion rotation)
        {
            Quaternion rotationJudge;
            rotationJudge = Quaternion.AngleAxis(90, Vector3.up);
            rotation *= rotationJudge;

            return rotation;
        }

        /// <summary>
        /// Casts down from 1 unit above pos for up to 100 units against layer 13 only. E.g. a node
        /// at y 5 over ground at y 2 casts from y 6 and returns y 2; with no hit, pos is returned
        /// unchanged.
        /// </summary>
        private Vector3 RejustHeight(Vector3 pos)
        {
            int nodesLayerMask = 1 << 13;
            RaycastHit hit;
            if (Physics.Raycast(
                new Vector3(pos.x, pos.y + 1, pos.z), 
                Vector3.down, out hit, 100f, nodesLayerMask))
            {
                return hit.point;
            }

            return pos;
        }
    }
}
