/*
 * One shared instance, rebuilt by Instance after disposal, holds the tip flag and the icon
 * position. A rebuilt instance starts with the flag false and the position at zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 体力提示数据: whether the energy tip shows and where the energy icon is.
    /// </summary>
    public class LJUIDataPhysicalTip : LJUIData
    {
        private static LJUIDataPhysicalTip handler = null;

        public static LJUIDataPhysicalTip Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataPhysicalTip();
                }
                return handler;
            }
        }

        /// <summary>
        /// False by default, so the tip stays hidden until this is set.
        /// </summary>
        public bool physicalTipShow;
        public Vector3 tipsLocation;

    }
}
