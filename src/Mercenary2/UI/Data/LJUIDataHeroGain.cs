/*
 * Holds the state shared by the hero fragment panel and its logic. It is one lazily created
 * instance with the item's display fields, the mission rows and the index of the last clicked row.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// Each row starts from mission config. isPass, mapId and the daily counts change only when the
    /// player's PVE progress has that mission.
    /// </summary>
    public class HeroGainItem
    {
        //章节 ,关卡名字
        public int mapId, missionId, dayFightCount, dayFightLimit;
        public string chaptersName, missionName;
        public bool isPass;
    }
    //管理界面使用到的数据 
    public class LJUIDataHeroGain : LJUIData
    {
        private static LJUIDataHeroGain handler = null;

        /// <summary>
        /// A cached instance that reports IsDispose is dropped and replaced on this access.
        /// </summary>
        public static LJUIDataHeroGain Instance 
        {
            get {
                if (handler != null && handler.IsDispose)
                { handler = null; }
                if (handler == null)
                { handler = new LJUIDataHeroGain(); }
                return handler;
            }
        }

        public int flagId = 0;
        public byte quality = 0;
        public string flagName;
        public string heroGainOtherText;
        public int flagCount = 0;
        public int flagMaxCount = 0;
        public int clickIndex = 0;
        public int iconId = 0;
        //武将是否是二次专精 --默认是first用于区分武将是否是专精（有可能是刚打完猴子到觉醒状态）
        public bool bUnSummonHero = true;

        public List<HeroGainItem> _itemList = new List<HeroGainItem>();

        /// <summary>
        /// Returns null when the list is missing or clickIndex is past its end.
        /// </summary>
        public HeroGainItem getClickItem()
        {
            if (_itemList != null && _itemList.Count > clickIndex)
            {
                return _itemList[clickIndex];
            }
            return null;
        }

        public LJUIDataHeroGain()
        {
        }
    }
}
