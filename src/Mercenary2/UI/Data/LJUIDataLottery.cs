/*
 * Holds the shared data for a lottery box view: a list of reward goods, an open count and a flag.
 * Callers reach it only through a lazily created single instance.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 抽奖盒子天降界面数据
    /// </summary>
    public class LJUIDataLottery : LJUIData
    {
        private static LJUIDataLottery handler = null;
        /// <summary>
        /// Once the cached instance reports IsDispose, the getter drops it and builds a new one, so
        /// a caller never gets back a disposed object.
        /// </summary>
        public static LJUIDataLottery Instance
        {
            get
            {
                if (handler != null && handler.IsDispose )
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataLottery();
                }

                return handler;
            }
        }

        public List<LJGoodsInfo> MallBoxRewardItems;
        public int MallBoxOpenCount;
        public bool IsHappenOpen;
    }
}
