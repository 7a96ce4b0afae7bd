/*
 * Holds the shared UI data for the pan feature and its exchange panel, using one lazily created
 * singleton per class. Each Instance getter drops its object once IsDispose is true and builds a
 * fresh one, so fields reset after disposal. LJUIDataPan carries the exchange state:
 * LJUILogicExcharge fills bagItems and ExchargeEnergy, reads addItems to build the exchange
 * request, and calls ExchargePanelClose when the panel hides. The smaller classes hold single
 * flags or values. LJUIDataUIExchargeFresh carries no fields and is passed to SetData to ask the
 * exchange panel to refresh.
 */
using System;

using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// One entry of LJUIDataPan.addItems. Only ItemId and AddCount go into the exchange request, as
    /// ConfigId and Number.
    /// </summary>
    public class AddItemInfo
    {
        //-----------------------------------------
        //物品ID
        public int ItemId { get; set; }
        //创建物品体力的值
        public ushort Energy { get; set; }

        // 物品在界面位置
        public int Index { get; set; }
        //添加值
        public int AddCount { get; set; }
        //个数
        public int Num { get; set; }
        
    }
    public class LJUIDataPan : LJUIData
    {
        /// <summary>
        /// 兑换面板关闭时回调
        /// </summary>
        public LJUIData.UICallBack ExchargePanelClose;
        /// <summary>
        /// 用于记录传出去物品  及数量
        /// </summary>
        public Dictionary<int, AddItemInfo> addItems = new Dictionary<int, AddItemInfo>();
        /// <summary>
        /// Shared instance behind Instance, cleared and rebuilt after disposal, which also empties
        /// addItems and resets every property.
        /// </summary>
        private static LJUIDataPan handler = null;

        /// <summary>
        /// Returns the shared object. ExchargePanelClose on a fresh object is null until a caller
        /// assigns it.
        /// </summary>
        public static LJUIDataPan Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataPan();
                }

                return handler;
            }
        }
        // ------------------属性
        /// <summary>
        /// pan数据
        /// </summary>
        public LJDtPan panDt { get; set; }
        /// <summary>
        /// 一次开币的个数
        /// </summary>
		public int BaseNum1  { get; set; }

		public int BaseNum2 { get; set; }

		public int BaseNum3 { get; set; }
        /// <summary>
        /// 最大翻红牌次数 根据开牌时 计算 次次开服务器发送过来
        /// </summary>
        public byte MaxRoundCount { get; set; }
        /// <summary>
        /// 最大开牌次数
        /// </summary>
        public byte MaxOpenCount { get; set; }
        /// <summary>
        /// 当前开牌的轮数  1/2/4/8 
        /// </summary>
        public byte CurRoundCount { get; set; }
        /// <summary>
        /// 当前翻了几张牌
        /// </summary>
        public byte CurRoundAdd { get; set; }
        /// <summary>
        /// 当前轮开牌是否完成
        /// </summary>
        public bool IsCurRoundOver { get; set; }
        /// <summary>
        /// 是否直接播放结束动画
        /// </summary>
        public bool IsSkipAnimation { get; set; }
        /// <summary>
        /// 获取当前轮消耗
        /// </summary>
        public int RoundCost { get; set; }

        public int CurCrystleCount { get; set; }

        /// <summary>
        /// Set by LJUILogicExcharge.FreshBagItem to the player's bag items of type Equip, Frag or
        /// Reel. It stays null until that first runs.
        /// </summary>
        public List<LJDtBagItem> bagItems { get; set; }

        public int GetMoney { get; set; }

        /// <summary>
        /// Filled by LJUILogicExcharge as a new 5-element array: index i-1 holds the Energy of
        /// number-config tab i, so index 0 comes from tab 1 and index 4 from tab 5.
        /// </summary>
        public int [] ExchargeEnergy { get; set; }     //配置的体力数量

        public byte ExchargeEnergyTimes { get; set; }
    }
    public class LJUIDataUIPan : LJUIData
    {
        /// <summary>
        /// Shared instance, rebuilt once disposed. CurRandom starts as null on each new object.
        /// </summary>
        private static LJUIDataUIPan handler = null;

        public static LJUIDataUIPan Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataUIPan();
                }

                return handler;
            }
        }
       public List<int> CurRandom { get; set; }
     }
    public class LJUIDataUIPanItem : LJUIData
    {
        /// <summary>
        /// Shared instance for per-item pan values, rebuilt once disposed, which resets Diamond,
        /// NextOpenCost and IsMaxOpen to their defaults.
        /// </summary>
        private static LJUIDataUIPanItem handler = null;

        public static LJUIDataUIPanItem Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataUIPanItem();
                }

                return handler;
            }
        }
        public int Diamond { get; set; }     //钻
        public int NextOpenCost
        {
            get;
            set;
        }

        public bool IsMaxOpen
        {
            get;
            set;
        }
        
    }
    public class LJUIDataUIPanClear : LJUIData
    {
        /// <summary>
        /// Declares no members beyond its singleton, so only the type itself carries meaning when
        /// an instance is passed along.
        /// </summary>
        private static LJUIDataUIPanClear handler = null;

        public static LJUIDataUIPanClear Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataUIPanClear();
                }

                return handler;
            }
        }
       
        
    }
    /// <summary>
    /// 是否隐藏包
    /// </summary>
    public class LJUIDataUIHidePan : LJUIData
    {
        /// <summary>
        /// Shared instance, rebuilt once disposed. IsHidePan then starts as false.
        /// </summary>
        private static LJUIDataUIHidePan handler = null;

        public static LJUIDataUIHidePan Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataUIHidePan();
                }

                return handler;
            }
        }
        /// <summary>
        /// 是否隐藏背包 发送隐藏和显示
        /// </summary>
        public bool IsHidePan { get; set; }

    }
    /// <summary>
    /// 是否刷新兑换
    /// </summary>
    public class LJUIDataUIExchargeFresh : LJUIData
    {
        /// <summary>
        /// Declares no fields. LJUILogicExcharge passes this instance to the exchange panel's
        /// SetData after an exchange notice or a bag change, so the type alone marks a refresh.
        /// </summary>
        private static LJUIDataUIExchargeFresh handler = null;

        public static LJUIDataUIExchargeFresh Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataUIExchargeFresh();
                }

                return handler;
            }
        }

    }
    /// <summary>
    /// /开格子消息
    /// </summary>
    public class LJUIDataUIPanOpen : LJUIData
    {
        /// <summary>
        /// Shared instance, rebuilt once disposed. CanOpen then starts as false.
        /// </summary>
        private static LJUIDataUIPanOpen handler = null;

        public static LJUIDataUIPanOpen Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataUIPanOpen();
                }

                return handler;
            }
        }
        /// <summary>
        /// 是否可以点击确定进行开格子
        /// </summary>
        public bool  CanOpen { get; set; }

    }
}
