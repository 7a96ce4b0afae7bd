/*
 * Holds the city box UI state as a lazily created singleton: the reward list that LJUIPanelCityBox
 * shows and LJUILogicCityBox clears on auto-hide, plus a key list and a key-to-position map.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataCityBox : LJUIData
    {

        // 静态引用
        private static LJUIDataCityBox handler = null;
        /// <summary>
        /// Returns the cached instance, or a fresh empty one once the old instance reports
        /// IsDispose.
        /// </summary>
        public static LJUIDataCityBox Instance
        {
                get
                {
                    if (handler != null && handler.IsDispose) handler = null;
                    if (handler == null) handler = new LJUIDataCityBox();
                    return handler;
                }
        }

        public List<int> cityBoxPosKey = new List<int>();
        public Dictionary<int, Vector3> allCityBoxPos = new Dictionary<int, Vector3>();

        /// <summary>
        /// Null until assigned, so readers check for null before use.
        /// </summary>
        public List<LJGoodsInfo> cityBoxRewards;
    }
}
