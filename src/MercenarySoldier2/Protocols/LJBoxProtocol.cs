/*
 * Describes box state and draw results. LJCharBoxInfo tracks, for each box type, the free draws
 * left, when the next free draw comes and an optional reset time. The infos result carries a list
 * of those along with goods, a drop box type and acquired goods indexes. The draw result returns
 * one updated box with its goods, and the acquire result carries the chosen Index.
 */
using System;
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    public class LJCharBoxInfo
    {
        public LJCharBoxInfo()
        {
        }

        public LJBoxTypeEnum BoxType
        {
            get;
            set;
        }

        public short FreeTimes
        {
            get;
            set;
        }

        public DateTime NextFreeTime
        {
            get;
            set;
        }

        public DateTime? NextResetTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 角色时装盒信息查询的时候返回结果
    /// </summary>
    public class LJCharBoxInfosResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharBoxInfosResultProtocol()
        {
        }

        /// <summary>
        /// These are public fields rather than properties, and the constructor leaves them null
        /// until they are filled.
        /// </summary>
        public List<LJCharBoxInfo> CharBoxInfos;

        public List<LJGoodsInfo> GoodsInfos;

        public LJBoxTypeEnum DropBoxType;

        public List<int> AcquiredGoodsIndex
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 时装盒抽取时装
    /// </summary>
    public class LJCharBoxDrawResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharBoxDrawResultProtocol()
        {
        }

        public LJCharBoxInfo CharBoxInfo;


        public List<LJGoodsInfo> GoodsInfos;

    }

    /// <summary>
    /// 玩家获得时装返回结果为空即表示成功
    /// </summary>
    public class LJCharBoxAcquireGoodsResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharBoxAcquireGoodsResultProtocol()
        {
        }

        /// <summary>
        /// 0--3 四个物品
        /// </summary>
        public short Index
        {
            get;
            set;
        }
    }
}
