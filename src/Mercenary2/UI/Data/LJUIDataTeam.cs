using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 队伍数据: the size of a line-up; a team holds a line-up and as many back-ups.
    /// </summary>
    public class LJUIDataTeam : LJUIData
    {
        private static LJUIDataTeam handler = null;

        public static LJUIDataTeam Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataTeam();
                }
                return handler;
            }
        }

        /// <summary>
        /// 上阵英雄数
        /// </summary>
        public const int LineUpCount = 5;

    }
}
