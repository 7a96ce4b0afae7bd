using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Character;
using Cymevel.Mercenary2.PathManager;

namespace Cymevel.Mercenary2.Character.Internal
{
    /// <summary>
    /// Base of every shown character: loads its model (entity) by resource id, walks it along the
    /// battle path spline of its formation place, and plays its show animations.
    /// </summary>
    public abstract class LJCharacter
    {
        /// <summary>
        /// Walking along the path: Moving toward a spline point, Arrive at it, End at the last.
        /// </summary>
        public enum MoveState
        {
            None,
            Moving,
            Arrive,
            End
        }

        /// <summary>
        /// Walking speed the team's timing is measured with, in units per second.
        /// </summary>
        public const float RunSpeed = 3f;

        /// <summary>
        /// Distance under which a point counts as reached.
        /// </summary>
        private const float ArriveDistance = 0.05f;

        public LJEntityCharacter entity;

        private CharacterLoadedHandler loadedHandler;
        private List<LJPathManager.SplinePoint> splinePoints = new List<LJPathManager.SplinePoint>();
        private int destIndex;
        private float moveSpeed = RunSpeed;
        private int positionId = 1;
        private bool runEffectOn;

        protected LJCharacter()
        {
            HeroMoveState = MoveState.None;
        }

        public MoveState HeroMoveState { get; private set; }

        #region Load

        /// <summary>
        /// Loads model resId; handler runs once the character is prepared.
        /// </summary>
        public void Load(int resId, CharacterLoadedHandler handler)
        {
            if (entity != null)
            {
                Unload();
            }
            loadedHandler = handler;
            entity = new LJEntityCharacter();
            entity.Load(resId, OnEntityLoaded, true);
        }

        private void OnEntityLoaded()
        {
            if (PrepareCharacter() && loadedHandler != null)
            {
                loadedHandler();
            }
        }

        public void Unload()
        {
            DestroyCharacter();
            if (entity != null)
            {
                entity.Unload();
                entity = null;
            }
            loadedHandler = null;
        }

        protected abstract bool PrepareCharacter();

        protected abstract void DestroyCharacter();

        public Transform GetTransform()
        {
            return entity != null ? entity.Trans : null;
        }

        #endregion

        #region Path

        /// <summary>
        /// Places the character for a walk along pathNodes (sorted). Its spline follows the path
        /// shifted by its formation place positionId (1 the first), and it starts
        /// cameraInitialPosition behind the first node, so it walks in.
        /// </summary>
        public void Init(LJPathNode[] pathNodes, int positionId, float cameraInitialPosition)
        {
            this.positionId = positionId;
            LogicBattleTool.Math.Vector2 place = FormationPlace(positionId);
            splinePoints = LJPathManager.CreateSpline(pathNodes, LogicBattleTool.BattleTool.Instance.LeftPostion[0].x - place.x, place.y - 2.5f);
            destIndex = 0;
            HeroMoveState = MoveState.None;
            if (entity == null || splinePoints.Count == 0)
            {
                return;
            }
            Vector3 forward = LJPathManager.Direction(pathNodes, 0);
            Vector3 born = splinePoints[0].Position - forward * cameraInitialPosition;
            entity.SetPosition(born.x, born.y, born.z);
            entity.SetForward(forward.x, forward.y, forward.z);
        }

        private static LogicBattleTool.Math.Vector2 FormationPlace(int positionId)
        {
            LogicBattleTool.Math.Vector2[] places = LogicBattleTool.BattleTool.Instance.LeftPostion;
            int index = positionId - 1;
            if (index < 0 || index >= places.Length)
            {
                index = 0;
            }
            return places[index];
        }

        /// <summary>
        /// Starts walking to spline point splineIndex at speed; past the last point the walk ends.
        /// </summary>
        public void Move(bool isNeedPrepare, int splineIndex, float speed)
        {
            if (splineIndex >= splinePoints.Count)
            {
                HeroMoveState = MoveState.End;
                return;
            }
            destIndex = splineIndex;
            moveSpeed = speed;
            if (isNeedPrepare && entity != null)
            {
                Vector3 dir = splinePoints[destIndex].Position - entity.GetPosition();
                dir.y = 0;
                if (dir.sqrMagnitude > 0.0001f)
                {
                    dir = dir.normalized;
                    entity.SetForward(dir.x, dir.y, dir.z);
                }
            }
            HeroMoveState = MoveState.Moving;
        }

        /// <summary>
        /// One frame of the walk.
        /// </summary>
        public void Update()
        {
            if (HeroMoveState != MoveState.Moving || entity == null)
            {
                return;
            }
            Vector3 pos = entity.GetPosition();
            Vector3 dest = splinePoints[destIndex].Position;
            Vector3 delta = dest - pos;
            float step = moveSpeed * Time.deltaTime;
            if (delta.magnitude <= step + ArriveDistance)
            {
                entity.SetPosition(dest.x, dest.y, dest.z);
                HeroMoveState = destIndex >= splinePoints.Count - 1 ? MoveState.End : MoveState.Arrive;
                return;
            }
            Vector3 dir = delta.normalized;
            pos = pos + dir * step;
            entity.SetPosition(pos.x, pos.y, pos.z);
            dir.y = 0;
            if (dir.sqrMagnitude > 0.0001f)
            {
                dir = dir.normalized;
                entity.SetForward(dir.x, dir.y, dir.z);
            }
        }

        public MoveState GetMoveState()
        {
            return HeroMoveState;
        }

        public LJPathManager.SplinePoint GetSplinePoint(int splineIndex)
        {
            if (splinePoints.Count == 0)
            {
                return new LJPathManager.SplinePoint();
            }
            if (splineIndex >= splinePoints.Count)
            {
                splineIndex = splinePoints.Count - 1;
            }
            return splinePoints[splineIndex < 0 ? 0 : splineIndex];
        }

        public float GetSqrDistanceToDest(int splineIndex)
        {
            if (entity == null || splinePoints.Count == 0)
            {
                return 0f;
            }
            return (GetSplinePoint(splineIndex).Position - entity.GetPosition()).sqrMagnitude;
        }

        public float GetDistanceToDest(int splineIndex)
        {
            return Mathf.Sqrt(GetSqrDistanceToDest(splineIndex));
        }

        /// <summary>
        /// Time to reach spline point splineIndex at RunSpeed.
        /// </summary>
        public float GetMoveDurationToDest(int splineIndex)
        {
            return GetDistanceToDest(splineIndex) / RunSpeed;
        }

        /// <summary>
        /// Walks toward this character's formation place at fightNode, the place its battle starts
        /// from; true once there.
        /// </summary>
        public bool UpdateCollect(Transform fightNode)
        {
            if (entity == null || fightNode == null)
            {
                return true;
            }
            LogicBattleTool.Math.Vector2 place = FormationPlace(positionId);
            Vector3 dest = fightNode.position - fightNode.forward * 5f * 0.5f + fightNode.right * place.x + fightNode.forward * place.y;
            Vector3 pos = entity.GetPosition();
            Vector3 delta = dest - pos;
            delta.y = 0;
            float step = RunSpeed * Time.deltaTime;
            if (delta.magnitude <= step + ArriveDistance)
            {
                entity.SetPosition(dest.x, pos.y, dest.z);
                return true;
            }
            Vector3 dir = delta.normalized;
            entity.SetPosition(pos.x + dir.x * step, pos.y, pos.z + dir.z * step);
            entity.SetForward(dir.x, 0, dir.z);
            return false;
        }

        /// <summary>
        /// Shows the dust of running (the model's "run_effect" child) while walking.
        /// </summary>
        public void UpdateRunEffect()
        {
            if (entity == null || runEffectOn)
            {
                return;
            }
            GameObject effect = entity.FindGameObject("run_effect");
            if (effect != null)
            {
                effect.SetActive(true);
                runEffectOn = true;
            }
        }

        public void DisableRunEffect()
        {
            if (entity == null || !runEffectOn)
            {
                return;
            }
            GameObject effect = entity.FindGameObject("run_effect");
            if (effect != null)
            {
                effect.SetActive(false);
            }
            runEffectOn = false;
        }

        #endregion

        #region Show animations

        private static readonly string[] ShowAnims = { "attack", "skill1", "skill2", "skill3", "victory" };

        public bool IsAnyAnimPlaying()
        {
            if (entity == null)
            {
                return false;
            }
            for (int i = 0; i < ShowAnims.Length; i++)
            {
                if (entity.IsPlaying(ShowAnims[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public void PlayAnimFight1()
        {
            PlayShowAnim(ShowAnims[0]);
        }

        public void PlayAnimFight2()
        {
            PlayShowAnim(ShowAnims[1]);
        }

        public void PlayAnimFight3()
        {
            PlayShowAnim(ShowAnims[2]);
        }

        public void PlayAnimFight4()
        {
            PlayShowAnim(ShowAnims[3]);
        }

        public void PlayAnimVicotry()
        {
            PlayShowAnim(ShowAnims[4]);
        }

        /// <summary>
        /// Plays a clip once, then back to standing.
        /// </summary>
        private void PlayShowAnim(string ani)
        {
            if (entity == null)
            {
                return;
            }
            entity.PlayAnim(ani, 1, 1f, 0);
        }

        #endregion
    }
}
