/*
 * Holds the shared UI state for the bag screen and the item detail popup. Logic classes fill it
 * and panels read it. Each data class is a lazily created static singleton: LJUIDataBag keeps the
 * filtered bag list, the clicked item, the selected tab and category, refresh flags, and the
 * equipment, hero and location lists built for the detail view. Static helpers sort item types
 * into groups, and the color lookup returns an empty string.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Data
{
    public class ClickItemInfo
    {
        /// <summary>
        /// The bag logic sets this and totalCount on an item click. The detail logic reads tab,
        /// treating it as an equipment row when it is LJDtEquipTab and as an item row otherwise.
        /// </summary>
        public LJDtBagItem curClickItem;
        public LJDtConfigTab tab;
        public int totalCount;       // 当前CmdId可以使用的最大数量
    }
    
    public class LJUIDataSellInfo : LJUIData
    {
        /// <summary>
        /// Starts at 1, so a new instance reports a single unit to sell.
        /// </summary>
        public int sellCount = 1;
        public static LJUIDataSellInfo handler = null;
        /// <summary>
        /// Lazily creates the instance and drops one whose IsDispose is true, so the next access
        /// after disposal starts from fresh default state.
        /// </summary>
        public static LJUIDataSellInfo Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataSellInfo();
                }
                return handler;
            }
        }
    }

    public class LocationInfos {
        public int locationIconId;
        public string name;
        /// <summary>
        /// Filled from the mission row's Chapters text.
        /// </summary>
        public string capture;
        /// <summary>
        /// Set only when the mission row lookup fails; resolved entries leave it at 0 and carry
        /// icon, name and chapter instead.
        /// </summary>
        public int missionId;
    }
    public class EquipInfo {
        public int equipIconId;
        public string name;
        public string Attr { get; set; }
        public byte Quality { get; set; }
    }
    public class HeroInfo {
        public int heroIconId;
        public string name;
        /// <summary>
        /// Comes from the second element of the hero pair in the item's table row, not from the
        /// hero table.
        /// </summary>
        public byte quality;
    }
    public class LJUIDataBag : LJUIData
    {
        /// <summary>
        /// Created once with the instance and reused; each click overwrites its fields rather than
        /// replacing the object.
        /// </summary>
        public ClickItemInfo curClickItem = new ClickItemInfo();
        
        // 当前背包显示的数据
        public List<LJDtBagItem> bag;
        /// <summary>
        /// Each list is cleared and rebuilt by the detail logic whenever the popup is shown for a
        /// resolved item.
        /// </summary>
        public List<EquipInfo> equip = new List<EquipInfo>();
        public List<HeroInfo> hero = new List<HeroInfo>(); 
        public List<LocationInfos> location = new List<LocationInfos>();
        /// <summary>
        /// Derived from tabIndex on a tab click: 0 All, 1 Equip, 2 Scroll, 3 Stone, 4 Custom, and
        /// any other value Frag.
        /// </summary>
        public Category curCategory;
        /// <summary>
        /// Read by the bag logic both to select the panel tab after a reload and to pick
        /// curCategory.
        /// </summary>
        public int tabIndex;

        // 是否刷新背包数据
        public bool IsDataChange { get; set; }
        /// <summary>
        /// Set true by a tab click and false by a bag change notice.
        /// </summary>
        public bool IsRefreshBagPosition { get; set; }
        /// <summary>
        /// Set true when a bag change notice rebuilds the list.
        /// </summary>
        public bool IsItemChange { get; set; }
        // 是否使用宝箱
        public bool IsUseBaoXiang { get; set; }
        public delegate string GetUIBagItemName(int id);
        public GetUIBagItemName GetUIItemByBagId;
        /// <summary>
        /// Invoked by the bag logic after it opens the detail popup for a clicked item, with the
        /// logic object as argument.
        /// </summary>
        public LJUIData.UICallBack OnItemChangeCB;
        /// <summary>
        /// Matched against ItemId of entries in bag; if there is no match the click is ignored.
        /// </summary>
        public int clickItemId;
        public object clickItem;
        public static LJUIDataBag handler = null;
        public static LJUIDataBag Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataBag();
                }
                return handler;
            }
        }
        /// <summary>
        /// Returns true for exactly nine types, including Box and Key, and false for all others.
        /// </summary>
        public static bool IsCustomItem(LJItemTypeEnum type)
        {
            if ((type == LJItemTypeEnum.Box) ||
                (type == LJItemTypeEnum.CharExp) ||
                (type == LJItemTypeEnum.FighteReel) ||
                (type == LJItemTypeEnum.HeroExp) ||
                (type == LJItemTypeEnum.MagicAdd) ||
                (type == LJItemTypeEnum.Relive) ||
                (type == LJItemTypeEnum.Key) ||
                (type == LJItemTypeEnum.Crystal) ||
                (type == LJItemTypeEnum.Gold)
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only Box, HeroExp and Key count as usable. Key and Box are also filtered out of the
        /// displayed bag list.
        /// </summary>
        public static bool IsCanUse(LJItemTypeEnum type)
        {
            if ((type == LJItemTypeEnum.Box) ||
                (type == LJItemTypeEnum.HeroExp) ||
                (type == LJItemTypeEnum.Key))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignores type and returns an empty string for every input, so callers get no color
        /// markup.
        /// </summary>
        public static string GetColorStrByQuality(LJItemTypeEnum type)
        {
            // 目前背包不显示品质
               
            return string.Empty;
        }
    }
}
