/*
 * Plain data holders that the equipment UI fills from tables and player data and then hands to
 * panels for display. EquipUIData describes one equipment item. SubEquipUIData describes a
 * component, with owned and needed counts and its drop maps. DropMapInfo names one such map, and
 * StrenAttUIInfo pairs old and new attribute values for a strengthening result. Only
 * SubEquipUIData.Enough holds logic; callers read and write every other member freely.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    public class EquipUIData
    {
        public int IconId
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Owned count; LJUILogicComEquip sets it to the sum of every bag stack that has this
        /// item's id.
        /// </summary>
        public int Number
        {
            get;
            set;
        }
        /// <summary>
        /// Built text with one line per table attribute, each as name, " +" and value; DBDesc keeps
        /// the table's own description text instead.
        /// </summary>
        public string Desc
        {
            get;
            set;
        }

        public string DBDesc
        {
            get;
            set;
        }

        public byte Quality
        {
            get;
            set;
        }


    }
    public class SubEquipUIData
    {
        public int IconId
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public uint Number
        {
            get;
            set;
        }
        public uint NeedNum
        {
            get;
            set;
        }
        public LJItemTypeEnum Type
        {
            get;
            set;
        }
        public byte Quality
        {
            get;
            set;
        }
        /// <summary>
        /// True once the owned count reaches the need, so a NeedNum of 0 always counts as enough;
        /// for example, Number 3 with NeedNum 5 gives false, and Number 5 gives true.
        /// </summary>
        public bool Enough
        {
            get
            {
                return this.Number >= this.NeedNum;
            }
        }
        public int Id
        {
            get;
            set;
        }

        public Dictionary<int, ushort> Formula
        {
            get;
            set;
        }

        public bool IsLeaf
        {
            get;
            set;
        }

        public uint Cost
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it or loop over it
        /// without a null check.
        /// </summary>
        public List<DropMapInfo> maps = new List<DropMapInfo>();
    }

   public class DropMapInfo
    {
        public string Name{
            get;
            set;
        }

        public string FullName
        {
            get;
            set;
        }

        public bool IsPass
        {
            get;
            set;
        }

        public int ID
        {
            get;
            set;
        }
    }

    public class StrenAttUIInfo
    {
        public string OldAttr
        {
            get;
            set;
        }
        public string NewAttr
        {
            get;
            set;
        }
        public float OldVal
        {
            get;
            set;
        }

        public float TotalAdd
        {
            get;
            set;
        }

        public AttrEnum KeyWord 
        {
            get;
            set;
        }

        /// <summary>
        /// 强化返回来的装备，没有固定的属性顺序，依次对装备属性特殊，收到的消息属性，做下处理，排下序
        /// </summary>
        public byte OrginalKey
        {
            get;
            set;
        }
    }
}
