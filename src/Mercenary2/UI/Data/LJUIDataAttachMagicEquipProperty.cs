/*
 * Holds the current equipment and a list of attribute UI entries for the enchant
 * equipment-property view, behind a lazily created shared Instance that is rebuilt once the
 * previous one reports IsDispose.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    //附魔界面装备属性
    public class LJUIDataAttachMagicEquipProperty : LJUIData
    {
        public LJUIDataAttachMagicEquipProperty()
        {

        }
        private static LJUIDataAttachMagicEquipProperty handler = null;
        public static LJUIDataAttachMagicEquipProperty Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataAttachMagicEquipProperty();
                }
                return handler;
            }
        }

        //当前装备
        public LJDtEquipment CurEquip { get; set; }

        //保存当前装备属性
        public List<StrenAttUIInfo> attrUIInfo = new List<StrenAttUIInfo>();

    }
}
