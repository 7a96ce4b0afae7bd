/*
 * Plain data holders for a box-draw screen. MoneyInfo pairs a money type with an amount. BoxUIData
 * gives one box type's deadline, times count and its single and ten-draw prices as MoneyInfo.
 * BoxItemUIData describes one reward entry. LJUIDataBox is a lazily created shared instance that
 * holds BoxUIData keyed by box type, the current item list, silver and gold costs, and pick-up
 * state. Apart from the Instance getter there is no logic here: other code writes these values and
 * reads them back.
 */
using System.Collections.Generic;
using System;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
    public class MoneyInfo
    {
        public LJMoneyTypeEnum MoneyType
        {
            get;
            set;
        }

        public int Number
        {
            get;
            set;
        }
    }

    public class BoxUIData
    {
        public LJDtBox.LJBoxTypeEnum Type
        {
            get;
            set;
        }

        public DateTime DeadLineTime
        {
            get;
            set;
        }

        public byte Times
        {
            get;
            set;
        }

        public MoneyInfo OnceMoney
        {
            get;
            set;
        }

        public MoneyInfo TenMoney
        {
            get;
            set;
        }
    }

    public class BoxItemUIData
    {
        public int Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public int IconId
        {
            get;
            set;
        }

        public LJDropDownEnum DropType
        {
            get;
            set;
        }

        public LJItemTypeEnum ItemType
        {
            get;
            set;
        }

        public byte Quality
        {
            get;
            set;
        }

        public int Num
        {
            get;
            set;
        }

        public bool IsAlreadyOpen
        {
            get;
            set;
        }
    }

    public class LJUIDataBox : LJUIData
    {
        /// <summary>
        /// Fixed upper value of 10. Nothing in this class keeps CurDrawCount at or below it;
        /// CurDrawCount simply starts at 1.
        /// </summary>
        public const byte MaxBoxDrawCount = 10;
        public float animTime = 0f;

        public byte CurDrawCount = 1;
        public bool SBoxFree = false; //是否免费银币
        public bool GBoxFree = false; //是否免费金币
        public LJDtPlayerMe pdt;

        public LJUIDataBox()
        {
            
        }

        static private LJUIDataBox handler = null;
        /// <summary>
        /// A previous instance that reports IsDispose is dropped and replaced. Everything stored on
        /// it is lost, so after a dispose Boxes, BoxeItems and LastGetGoodIndex read null again and
        /// the costs read 0.
        /// </summary>
        static public LJUIDataBox Instance
        {
            get
            {
                if ((handler != null) && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataBox();
                }

                return handler;
            }
        }

        /// <summary>
        /// Keyed by box type, so each type holds at most one BoxUIData. The dictionary starts null,
        /// and nothing in this class creates or fills it.
        /// </summary>
        public Dictionary<LJDtBox.LJBoxTypeEnum, BoxUIData> Boxes
        {
            get;
            set;
        }

        public LJDtBox.LJBoxTypeEnum CurDrawBox
        {
            get;
            set;
        }

        public List<BoxItemUIData> BoxeItems
        {
            get;
            set;
        }

        public uint SilverTenCost //银币抽10次
        {
            get;
            set;
        }

        public uint SilverOneCost //银币抽1次
        {
            get;
            set;
        }

        public uint GoldTenCost //金币抽10次
        {
            get;
            set;
        }

        public uint GoldOneCost //金币抽1次
        {
            get;
            set;
        }

        public byte GoldOpenAllVipLevel //金币开启批量vip等级
        {
            get;
            set;
        }

        /// <summary>
        /// Holds integer indices and starts null. Readers must handle the null case until some
        /// other code assigns a list.
        /// </summary>
        public List<int> LastGetGoodIndex //本次抽到得奖励道具存储
        {
            get;
            set;
        }

        public bool IsReloadInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to 0, so before any click it already points at the first reward index.
        /// </summary>
        public int PickUpIndex //点击获取单个奖励的索引
        {
            get;
            set;
        }
    }
}
