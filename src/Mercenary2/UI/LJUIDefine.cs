/*
 * UI panel constants: depth values that order panels from Base upward, and the base lifecycle
 * messages a panel can send.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Manager;

namespace Cymevel.Mercenary2.UI
{
    public partial class LJUIDefine
    {
        /// <summary>
        /// Several depths share a value: DropList, Story, Loading and Slot are all Top + 10 = 210.
        /// Reward and Dialog are 207, and ItemTips and Recharge are 211.
        /// </summary>
        public enum PanelDepth
        {
            Base = 0,
            Middle = 50,
            Top = 200,
            Main = Top + 1,
            DropList = Top + 10,
            ItemTips = Top + 11,
            Reward = Top + 7,
            Dialog = Top + 7,
            Guide=Top+8,
            Hint = Top + 9,
            Story = Top + 10,
            Loading = Top + 10,
            Slot = Top + 10,
            Recharge = Top + 11,
            Disable = Top + 12,
            ReConnect = Top + 13,
        }

        /// <summary>
        /// None is 0, and the remaining members number on from 1 to 7 in declaration order.
        /// </summary>
        public enum PanelBaseMessage
        {
            None = 0,
            PanelResourceDone,// 资源加载完成
            PanelShow,        // 面板显示
            PanelHide,        // 面板隐藏
            PanelAutoHide,    // 面板自动隐藏
            PanelSwitchTop,   // 面板切换最前
            PanelSwitchBack,  // 面板切换最后
            PanelDestory,     // 面板销毁
        }
    }
}
