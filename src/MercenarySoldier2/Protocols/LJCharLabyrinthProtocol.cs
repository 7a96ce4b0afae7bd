using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    /// <summary>
    /// 进入迷宫的协议
    /// </summary>
    public class LJCharLabyrinthEnterProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 玩家选择的品质
        /// </summary>
        public LJQualityEnum Quality { get; set; }

        /// <summary>
        /// 玩家选择出征的英雄英雄
        /// </summary>
        public List<int> Heros { get; set; }

        /// <summary>
        /// 选择的伙伴
        /// </summary>
        public List<LJPveFriend> Friends { get; set; }
    }
    
    /// <summary>
    /// 在迷宫里摧毁了一条路
    /// </summary>
    public class LJCharLabyrinthRemoveProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 目标点(相对位置)
        /// </summary>
        public int PointId { get; set; }

        /// <summary>
        /// 是否和方向
        /// </summary>
        public LJMazeDirection RemoveType { get; set; }

        /// <summary>
        /// 战斗相关信息
        /// </summary>
        public LJFightPrepareBase FightPrepareBase { get; set; }

    }

    /// <summary>
    /// 迷宫中的战斗结束
    /// </summary>
    public class LJCharLabyrinthWarEndProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// 目标位置
        /// </summary>
        public int PointId { get; set; }

        /// <summary>
        /// 战斗结果
        /// </summary>
        public LJFighteEndBase FighteEndBase { get; set; }
    }

    /// <summary>
    /// 给英雄加血
    /// </summary>
    public class LJCharLabyrinthFlashProtocol : LJClientSendProtocolBase
    {
        /// <summary>
        /// This is a labyrinth point ID stored as an int, like PointId in the other labyrinth
        /// requests.
        /// </summary>
        public int CurrentPoint { get; set; }

        /// <summary>
        /// This is the second point of the request, in the same int ID form as CurrentPoint.
        /// </summary>
        public int FlashPoint  { get; set; }
    }
}
