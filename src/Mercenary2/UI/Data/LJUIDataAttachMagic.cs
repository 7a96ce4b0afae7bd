/*
 * Holds the enchant screen's shared UI state: bag items, the cost of each enchant, the chosen
 * hero, and star and experience results keyed by an int. It also defines EquipUIItem, which holds
 * one entry's stars and experience. Instance creates the object lazily and replaces it once its
 * IsDispose flag is set.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    //附魔打开界面中的数据
    public class LJUIDataAttachMagic : LJUIData
    {
        public LJUIDataAttachMagic()
        {
            
        }
        private static LJUIDataAttachMagic handler = null;
        public static LJUIDataAttachMagic Instance
        {
            get {
                // A disposed handler is dropped here so the next check builds a fresh one; any
                // caller still holding the old reference keeps the disposed object.
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataAttachMagic();
                }
                return handler;
            }
        }

        public List<LJDtBagItem> BagItems { get; set; }

        //每次附魔的消耗
        public int CurCost { get; set; }

        //选择附魔英雄
        public LJDtHero CurHero { get; set; }

        //强化后装备得星数和经验
        public Dictionary<int, AddItemInfo> addItems = new Dictionary<int, AddItemInfo>();

        /// <summary>
        /// 附魔界面中装备的UI信息
        /// </summary>
        public class EquipUIItem
        {
            public EquipUIItem()
            {
                
            }

            //强化后拥有的星数
            public byte Stars { get; set; }
            //该至行封顶的总经验
            public int CurStarTotalExp { get; set; }
            //顶至行满中的获取的经验
            public int CurStarExp { get; set; }

        }
    }
}
