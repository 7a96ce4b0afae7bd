/*
 * Holds one dropped reward's type, item id and count; the setters are protected, so only
 * subclasses such as LJPDtDropGood fill them in.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtDropGood
    {
        public LJDtDropGood()
        {
        }
        
        //掉落物的类型
        public DropGoodTypeEnum Type { get; protected set; }
        
        //掉落物对应的道具ID
        public ushort TabId { get; protected set; }
        
        //掉落物的数量
        //  类型为经验、金币时：掉落物数量
        //  类型为道具时：该道具的数量
        public ushort Count { get; protected set; }
    }
}
