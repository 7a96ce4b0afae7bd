/*
 * Keeps a private list of panels that sit at the same level. ClearLayout empties that list, and
 * LayoutPanels receives a list of panels.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;

namespace Cymevel.Mercenary2.UI.Show.PanelManager
{
    public class LJUIPanelLayout
    {
        /// <summary>
        /// 同级的面板
        /// </summary>
        private List<LJUIPanel> tilePanels = new List<LJUIPanel>();

        public void LayoutPanels(List<LJUIPanel> panels)
        {
        }

        /// <summary>
        /// 取消布局
        /// </summary>
        public void ClearLayout()
        {
            tilePanels.Clear();
        }

    }
}
