/*
 * Carries the list of changed bag items used to refresh the enhancement screen, through a shared
 * Instance created on first access and recreated after the old one is disposed.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
    //用于强化界面的刷新
    public class LJUIDataAttachMagicFreshEquip : LJUIData
    {
        public LJUIDataAttachMagicFreshEquip()
        {

        }
        private static LJUIDataAttachMagicFreshEquip handler = null;
        public static LJUIDataAttachMagicFreshEquip Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataAttachMagicFreshEquip();
                }
                return handler;
            }
        }

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns it, including on each
        /// rebuilt instance.
        /// </summary>
        public List<LJDtBagItem> ChangeBagItems { get; set; }
    }
}
