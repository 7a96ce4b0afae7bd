/*
 * Shared state for the equipment panels, reached through one lazily created instance: the
 * equipment being shown, its display data, component lists, the selected indexes, strengthening
 * cost, button text and attribute rows.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataEquip : LJUIData
    {
        public bool IsShowMapUI
        {
            get;
            set;
        }
        public LJDtEquipment equip;
        public List<SubEquipUIData> appEquips = new List<SubEquipUIData>();
        public SubEquipUIData clickTreeData;
        public bool CanToEquip
        {
            get;
            set;
        }
        public ushort EquipLevel
        {
            get;
            set;
        }
        public EquipUIData equipUIData = new EquipUIData();
        public List<SubEquipUIData> curSubEquipData = new List<SubEquipUIData>();
        /// <summary>
        /// -1 means nothing is selected; bottomItemClickIndex and clickMapIndex below use the same
        /// rule.
        /// </summary>
        public int topClickIndex = -1;
        public int bottomItemClickIndex = -1;
        public int clickMapIndex = -1;
        public int StrenCost
        {
            get;
            set;
        }
        public ButtonText BtnText
        {
            get;
            set;
        }
        public List<StrenAttUIInfo> attrUIInfo = new List<StrenAttUIInfo>();
        private static LJUIDataEquip handler = null;
        /// <summary>
        /// Returns the cached instance unless it has been disposed, in which case a new one is
        /// built. Fields therefore start fresh after a dispose but otherwise keep their values from
        /// one use to the next.
        /// </summary>
        public static LJUIDataEquip Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataEquip();
                    return handler;
                }
                return handler;
            }
        }
    }
}
