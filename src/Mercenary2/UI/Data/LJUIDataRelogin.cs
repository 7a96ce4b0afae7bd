using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 重连数据: whether the reconnect view shows, the retry step and the time of the last reconnect.
    /// </summary>
    public class LJUIDataRelogin : LJUIData
    {
        private static LJUIDataRelogin handler = null;

        public static LJUIDataRelogin Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataRelogin();
                }
                return handler;
            }
        }

        /// <summary>
        /// 重连界面是否显示
        /// </summary>
        public bool bshow;
        /// <summary>
        /// 重连计时间隔（秒）
        /// </summary>
        public float fTimeScale = 1f;
        /// <summary>
        /// 上次重连的时间（Time.realtimeSinceStartup）
        /// </summary>
        public float lastReConnectTime;

    }
}
