/*
 * Shapes bag data as plain property holders. LJBagItemDetailResult describes one slot by position,
 * item type, table id, count and join time. LJCharBagInfosResultProtocol returns a list of those,
 * LJBagDeleteItemProtocol names a slot by the same Pos, and LJBagItemCount pairs a config id with
 * a quantity. No member checks its value, so the ranges of these numbers and the uniqueness of Pos
 * depend on whatever fills them.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    public class LJBagItemDetailResult
    {
        public LJBagItemDetailResult()
        {
        }

        /// <summary>
        /// 位置
        /// </summary>
        public int Pos
        {
            get;
            set;
        }

        /// <summary>
        /// 物品类型，0:无效，1:武器，2:胸甲，3:护腿，4:头盔，5:戒指，6:宝物
        /// </summary>
        public LJItemTypeEnum ResType
        {
            get;
            set;
        }

        /// <summary>
        /// 表ID
        /// </summary>
        public int ItemId
        {
            get;
            set;
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int Number
        {
            get; 
            set;
        }

        /// <summary>
        /// 用于计算是否过期
        /// </summary>
        public DateTime JoinTime
        {
            get;
            set;
        }
    }

    public class LJBagDeleteItemProtocol
    {
        public LJBagDeleteItemProtocol()
        {

        }

        /// <summary>
        /// 位置
        /// </summary>
        public int Pos
        {
            get;
            set;
        }
    }

    //角色背包信息
    public class LJCharBagInfosResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharBagInfosResultProtocol()
        {

        }

        /// <summary>
        /// The constructor sets nothing, so Items stays null until it is assigned, and null is a
        /// different state from an empty list.
        /// </summary>
        public List<LJBagItemDetailResult> Items
        {
            get;
            set;
        }
    }

    public class LJBagItemCount
    {
        public LJBagItemCount()
        {

        }

        public int ConfigId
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

}
