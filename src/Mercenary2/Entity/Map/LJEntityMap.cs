/*
 * Map entity that carries its id, name, mission ids and level requirement and places its cloned
 * island prefab in the world. SetParent lines maps up side by side along the parent's x axis, and
 * PutMission hangs a mission under the island slot named for its seat index.
 */
using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;
using Cymevel.Mercenary2.Behaviour;

namespace Cymevel.Mercenary2.Entity.Map
{
    /// <summary>
    /// 地图类
    /// </summary>
    public class LJEntityMap : LJEntityObject
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mapId"></param>
        /// <param name="mapName"></param>
        /// <param name="missionId"></param>
        /// <param name="playerLevelCondition"></param>
        public LJEntityMap(ushort mapId, string mapName, ushort[] missionId, ushort playerLevelCondition)
        {
            this.MapId = mapId;
            this.MapName = mapName;
            this.MissionId = missionId;
            this.PlayerLevelCondition = playerLevelCondition;
        }
        /// <summary>
        /// 地图ID
        /// </summary>
        public ushort MapId { get; protected set; }
        /// <summary>
        /// 地图名称
        /// </summary>
        public string MapName { get; protected set; }
        /// <summary>
        /// 地图任务ID
        /// </summary>
        public ushort[] MissionId { get; protected set; }
        /// <summary>
        /// 地图玩家等级要求
        /// </summary>
        public ushort PlayerLevelCondition { get; protected set; }

        /// <summary>
        /// 设置父节点
        /// </summary>
        /// <param name="parent">父节点GameObject</param>
        public void SetParent(GameObject parent)
        {
            //检查
            if (this.transform == null || parent == null || parent.transform == null)
            {
                return;
            }

            // Reparenting keeps the world pose, so the local position, rotation and scale are set
            // afterwards; e.g. with AdjustWidth 100, MapId 3 sits at local x 200 and MapId 1 sits
            // at 0.
            this.transform.parent = parent.transform;
            //设置位置
            this.transform.localPosition = new Vector3(LJBhvMatchingMapSystem.Instance.AdjustWidth * (this.MapId - 1), 0, 0);
            //设置旋转角度
            this.transform.localEulerAngles = Vector3.zero;
            //设置缩放系数
            this.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// 置放任务
        /// </summary>
        /// <param name="index">排位</param>
        /// <param name="mission">put的目标</param>
        public void PutMission(int index, LJEntityMission mission)
        {
            //检查
            if (this.transform == null || mission == null)
            {
                return;
            }

            // Transform.Find with a plain name looks only at direct children, so index 2 needs a
            // child named "Island_Map2" on the map's root; if none exists, the mission is left
            // unparented.
            Transform t = transform.Find(string.Format("Island_Map{0}", index));

            if (t != null)
            {
                mission.SetParent(t.gameObject);
            }
        }
    }
}
