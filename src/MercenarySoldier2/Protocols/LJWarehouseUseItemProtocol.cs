/*
 * A request to use an item. ItemId and Num pick the item and the amount, and the optional Param
 * lists targets, each an Id with its own Num. The constructors set nothing, so Param and its
 * Target list stay null unless they are filled.
 */
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    public class LJUseItemTarget
    {
        public LJUseItemTarget()
        {
        }

        public int Id
        {
            get;
            set;
        }

        public int Num
        {
            get;
            set;
        }
    }

    public class LJUseItemParam
    {
        public LJUseItemParam()
        {
        }

        public List<LJUseItemTarget> Target
        {
            get;
            set;
        }
    }

    //使用道具
    //容器类可使用Packages参数组可配置打开多个容器
    public class LJWarehouseUseItemProtocol : LJClientSendProtocolBase
    {
        public LJWarehouseUseItemProtocol()
        {
        }

        public int ItemId
        {
            get;
            set;
        }

        public int Num
        {
            get;
            set;
        }

        public LJUseItemParam Param
        {
            get;
            set;
        }
    }
}
