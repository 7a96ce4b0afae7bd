/*
 * Holds the VIP data the UI reads. VipPayItem describes one purchasable pay entry with its price,
 * bonus amounts, purchase counts and a discount table. LJUIDataVip is a single shared instance
 * carrying the player's VIP level and experience, the list of pay items and the list of privilege
 * strings.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
namespace Cymevel.Mercenary2.UI.Data
{
    public class VipPayItem
    {
        public int id;
        public string goodId;
        public string groupId;
        public int Icon;
        public int type;
        public string caption;
        public int rmbCount;
        public string spendInfo;
        public string firstInfo;
        public int isRecommed;
        public int needVipLevel;
        public int iVipMouth;//月卡
        public int dollar;//月卡美元价格
        public int Count;//购买次数
        public int GeneralAdd;//普通钻石数量
        public int BuyExp;
        public int FirstAdd;//首冲奖励
        public string ProductId;//unity支付的id
        public int PayNum;//购买数量
        public DateTime FirstPayTime; //首冲时间
        public LJDtVipPayTab discountTab;
    }

    public class LJUIDataVip : LJUIData
    {
        private static LJUIDataVip handler = null;
        public static LJUIDataVip Instance
        {
            get
            {
                // A disposed handler is dropped here so that the null check below builds a fresh
                // instance instead of handing out one that is already disposed.
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null)
                {
                    handler = new LJUIDataVip();
                }
                return handler;
            }
        }

        public int vipLevel;
        public int vipExp;
        public int vipTotalExp;
        public int vipNeedExp;
        /// <summary>
        /// Starts true for a new instance, so a recreated instance reports first pay until
        /// something sets it otherwise.
        /// </summary>
        public bool firstPay = true;
        public int nextVipTotalExp;
        public List<VipPayItem> vipPayItemList = new List<VipPayItem>();
        public List<string> vipPrivilegeList = new List<string>();
    }
}
