/*
 * Holds the state the chapter map screen shows, and answers which star gift tiers can still be
 * claimed. It keeps the current page and name, the navigation button flags, star counts, claimed
 * gift indices and three gift tiers, plus drop-hint and sweep fields. There is a single shared
 * instance, rebuilt once the held one reports IsDispose. LJUILogicFightMap.SyncInfo writes the map
 * fields from LJMapManager and then hands this object to the panel. The gift queries compare
 * MapKeepStarCount with each tier's GiftStar and check MapAlreadyGetedGift.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataMap : LJUIData
    {
        #region BtnType 按钮类型
        public enum BtnType : byte
        {
            awardTop = 1,    //首通
            awardBottom = 2, //领取
            awardAdd = 3, //增加
        }
        #endregion

        #region 常量与属性
        private static LJUIDataMap _handler = null;
        /// <summary>
        /// Creates the instance lazily. A disposed instance is dropped and replaced by a new one,
        /// so any state it held (such as NewOpenMapId or sweep results) is lost.
        /// </summary>
        public static LJUIDataMap Instance
        {
            get
            {
                if (_handler != null && _handler.IsDispose)
                {
                    _handler = null;
                }

                if (_handler == null)
                {
                    _handler = new LJUIDataMap();
                }

                return _handler;
            }
        }
        #endregion
        

        #region 变量
        
        public Vector3 scrollPanelLocation;                       //掉落和完美提示具体在那个地图的那个位置
        public Vector2 panelClipOffset;                           //掉落和完美提示剪裁偏移
        public List<Vector3> positions = new List<Vector3>();     //掉落物所在的位置
        public bool canHide = true;                               //掉落和完美提示是否开始隐藏
        public int missionDayFightCount;                          //任务的已经挑战次数
        public int resetNumber;                                   //任务的总共可以挑战的次数
        public List<int> resetCost = new List<int>();             //消耗的每一次重置的钱
        public byte resetCostListCount;                           //消耗的每一次重置的钱的列表的个数
        public byte wipeOutMoreVipLevel;                          //扫荡要的VIP等级
        public byte wipeOutTime;                                  //扫荡次数
        public List<LJSweepResult> sweepResults;                  //扫荡的结果
        public List<LJGoodsInfo> addItems;                        //扫荡的掉落总和，也是扫荡界面，需要显示的道具
        public tipsType showTips;                                 //掉落和完美的选择，已经关卡状态和名字

        #region 地图界面
        public bool EnableLeftButton;
        public bool EnableRightButton;
        public bool EnableEliteToggleButton;
        public int MapKeepStarCount;
        public int MapMaxStarCount;
        public string MapName = string.Empty;
        public string MapPage = string.Empty;

        /// <summary>
        /// Indices (1–3) of the star gift tiers already claimed on this map. SyncInfo replaces the
        /// whole list on each sync, and IsGetAllGift counts it, so each claimed index is expected
        /// to appear once.
        /// </summary>
        public List<int> MapAlreadyGetedGift = new List<int>();

        public StarGiftTab StarGiftTab1 = new StarGiftTab();
        public StarGiftTab StarGiftTab2 = new StarGiftTab();
        public StarGiftTab StarGiftTab3 = new StarGiftTab();
        #endregion

        #region 特效表现
        //新开放地图的id,若是0表示不需要处理
        public int NewOpenMapId;
        //是否显示星星奖励信息
        public bool ShowEvaluatePanel;
        #endregion

        #endregion

        #region 星级奖励相关操作
        /// <summary>
        /// Maps tier index 1, 2 or 3 to its tab; any other value, including 0, returns null.
        /// </summary>
        public StarGiftTab GetStarGiftTab(int giftIndex)
        {
            if (giftIndex == 1)
            {
                return StarGiftTab1;
            }
            else if (giftIndex == 2)
            {
                return StarGiftTab2;
            }
            else if (giftIndex == 3)
            {
                return StarGiftTab3;
            }
            return null;
        }
        //判断当前开宝箱是否已经开过了
        public bool IsAlreadyGetGift(int giftIndex)
        {
            bool have = false;
            // Linear scan of the claimed list; an empty list means no tier has been claimed yet.
            for (int i = 0; i < this.MapAlreadyGetedGift.Count; i++)
            {
                if (this.MapAlreadyGetedGift[i] == giftIndex)
                {
                    have = true;
                    break;
                }
            }
            return have;
        }
        //判断当前宝箱是否可以开启
        public bool IsCanGetGift(int giftIndex)
        {
            // A claimed tier is never claimable again, whatever the star count.
            if (IsAlreadyGetGift(giftIndex))
            {
                return false;
            }
            // giftIndex must be 1–3, because GetStarGiftTab returns null for any other value.
            // Example: MapKeepStarCount 20 and GiftStar 18 gives true; with GiftStar 24 it gives
            // false.
            int giftStar = GetStarGiftTab(giftIndex).GiftStar;
            return this.MapKeepStarCount>= giftStar;
        }
        //判断是否三个宝箱都已经开过了
        public bool IsGetAllGift()
        {
            // Counts entries rather than checking for indices 1–3, so three entries mean "all
            // claimed".
            return this.MapAlreadyGetedGift.Count == 3;
        }
        //判断是否有一个宝箱可以开
        public bool IsCanGetAnyGift()
        {
            // Checks the tiers in order 1, 2, 3 and stops at the first claimable one.
            if (IsCanGetGift(1))
            {
                return true;
            }
            if (IsCanGetGift(2))
            {
                return true;
            }
            if (IsCanGetGift(3))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// One star gift tier: GiftStar is the star threshold compared against MapKeepStarCount.
        /// </summary>
        public class StarGiftTab
        {
            public int GiftIndex;
            public int GiftStar;
            public int GiftDropId;
        }
        #endregion
    }
}
