/*
 * Requests a map's star reward by naming the map with MapId and the reward box with Index; the
 * message carries no star count or proof of completion.
 */
using System;

namespace Cymevel.MercenarySoldier2.Protocols
{
    //领取全3星奖励
    public class LJPVEGetMapStarAwardProtocol : LJClientSendProtocolBase
    {
        public LJPVEGetMapStarAwardProtocol()
        {

        }
        /// <summary>
        /// 地图唯一Id
        /// </summary>
        public int MapId
        {
            get;
            set;
        }
        /// <summary>
        /// 第几个宝箱
        /// </summary>
        public int Index
        {
            get;
            set;
        }
    }
}
