/*
 * Maps the item table into typed rows keyed by item Id, covering text, numeric, flag, list,
 * nested-list and dictionary columns. ReadTitleInfos records the positions of 27 named columns in
 * the static titleIndex, which all rows share. ReadInstance converts one split row through those
 * positions, and ReleaseTitleInfos clears them after loading. The calls must come in that order,
 * because ReadInstance indexes titleIndex directly.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtPItemTab : LJDtConfigTab
    {
        //0.Id
        //1.Name
        //2.IconResId
        //3.Desc
        //4.DescStory
        //5.Type
        //6.Quality
        //7.Level
        //8.MaxCount
        //9.SellMoneyType
        //10.SellMoneys
        //11.MergeFormula
        //12.MergeDestinations
        //13.EquipHeros
        //14.DropMaps
        //15.Params
        //16.Energy
        //17.BattleSkillId
        //18.BattleItemImmediatelyUse
        //19.BattleItemModel
        //20.BattleItemType
        //21.LockLevel
        //22.MergeMoney
        //23.EnhanceEnergy
        //24.SpecialShopId
        //25.MaterialType
        //26.MergeItem

        private static List<int> titleIndex;

        public override int Key
        {
            get
            {
                // Id is an int, so keys use the full int range and no widening takes place, unlike
                // the ushort-keyed level tables.
                return Id;
            }
        }

        //道具编号
        public int Id { get; protected set; }

        //道具名称
        public string Name { get; protected set; }

        //道具图片ID
        public int IconResId { get; protected set; }

        //道具描述
        public string Desc { get; protected set; }

        //道具剧情描述
        public string DescStory { get; protected set; }

        //道具类型
        public byte Type { get; protected set; }

        //道具品质
        public byte Quality { get; protected set; }

        //道具等级
        public int Level { get; protected set; }

        //最大持有数量
        public int MaxCount { get; protected set; }

        //出售所需货币类型
        public byte SellMoneyType { get; protected set; }

        //出售获得货币
        public string SellMoneys { get; protected set; }

        //一般装备 合成所需材料
        public Dictionary<int, ushort> MergeFormula { get; protected set; }

        //一般材料 合成可获得装备Id
        public List<int> MergeDestinations { get; protected set; }

        //装备合成武将全身套装  （主将Id，副将Id，将要合成的道具Id）
        public List<List<int>> EquipHeros { get; protected set; }

        //材料 掉落来源关卡
        public List<int> DropMaps { get; protected set; }

        //reusult是万能卷的填充id
        public string Params { get; protected set; }

        //行动力
        public ushort Energy { get; protected set; }

        //后面七个是 由武将技能配置表衍生的 配置字段， 换成  技能配置表的  ItemId 
        //用于 让武将学习   
        //学习的技能Id
        public ushort BattleSkillId { get; protected set; }

        //武将技能 学习后  立即使用
        public bool BattleItemImmediatelyUse { get; protected set; }

        //使用道具时要创建的模型Id
        public int BattleItemModel { get; protected set; }

        //道具种类
        public ushort BattleItemType { get; protected set; }

        /// <summary>
        /// Read as ushort from slot 21; stays 0 when the LockLevel column is absent.
        /// </summary>
        public ushort LockLevel { get; protected set; }

        /// <summary>
        /// Filled from the header column named MergeCostGold; a table that only has a column titled
        /// MergeMoney leaves this at 0.
        /// </summary>
        public int MergeMoney { get; protected set; }

        public ushort EnhanceEnergy { get; protected set; }

        public int SpecialShopId { get; protected set; }

        public int MaterialType { get; protected set; }

        /// <summary>
        /// Read with StringToList&lt;int&gt;, so it stays null when the MergeItem column is absent.
        /// </summary>
        public List<int> MergeItem { get; protected set; }

        /// <summary>
        /// Each Add appends the position of one column name, so the list index is the slot number
        /// ReadInstance uses, Id at 0 up to MergeItem at 26. Inserting a new name anywhere but the
        /// end shifts every later slot, and ReadInstance must be changed to match.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();

            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("Name"));
            titleIndex.Add(titles.IndexOf("IconResId"));
            titleIndex.Add(titles.IndexOf("Desc"));
            titleIndex.Add(titles.IndexOf("DescStory"));
            titleIndex.Add(titles.IndexOf("Type"));
            titleIndex.Add(titles.IndexOf("Quality"));
            titleIndex.Add(titles.IndexOf("Level"));
            titleIndex.Add(titles.IndexOf("MaxCount"));
            titleIndex.Add(titles.IndexOf("SellMoneyType"));
            titleIndex.Add(titles.IndexOf("SellMoneys"));
            titleIndex.Add(titles.IndexOf("MergeFormula"));
            titleIndex.Add(titles.IndexOf("MergeDestinations"));
            titleIndex.Add(titles.IndexOf("EquipHeros"));
            titleIndex.Add(titles.IndexOf("DropMaps"));
            titleIndex.Add(titles.IndexOf("Params"));
            titleIndex.Add(titles.IndexOf("Energy"));
            titleIndex.Add(titles.IndexOf("BattleSkillId"));
            titleIndex.Add(titles.IndexOf("BattleItemImmediatelyUse"));
            titleIndex.Add(titles.IndexOf("BattleItemModel"));
            titleIndex.Add(titles.IndexOf("BattleItemType"));
            titleIndex.Add(titles.IndexOf("LockLevel"));
            // Slot 22 looks up MergeCostGold, and ReadInstance stores that slot in MergeMoney.
            titleIndex.Add(titles.IndexOf("MergeCostGold"));
            titleIndex.Add(titles.IndexOf("EnhanceEnergy"));
            titleIndex.Add(titles.IndexOf("SpecialShopId"));
            titleIndex.Add(titles.IndexOf("MaterialType"));
            titleIndex.Add(titles.IndexOf("MergeItem"));

            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Builds one item from a row that is already split into segments. For each slot at 0 or
        /// above, the segment at that column is converted. A slot of -1 leaves the property at its
        /// default of 0, false or null, so the list and dictionary properties can be null and
        /// callers must check. A segment array shorter than a recorded column position throws.
        /// Example: header [Id, Name, Level] and row ["1001", "Sword", "3"] give Id 1001, Name
        /// through StringToString and Level 3, with every other field at its default.
        /// </summary>
        public static LJDtPItemTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtPItemTab inst = new LJDtPItemTab();

            if (titleIndex[0] > -1)
            {
                inst.Id = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                // Only text columns go through StringToString with the caller's checkSpecialChar;
                // numeric, list and dictionary columns never see that flag.
                inst.Name = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                inst.IconResId = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]);
            }
            if (titleIndex[3] > -1)
            {
                inst.Desc = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);
            }
            if (titleIndex[4] > -1)
            {
                inst.DescStory = LJStringConverter.StringToString(segments[titleIndex[4]], checkSpecialChar);
            }
            if (titleIndex[5] > -1)
            {
                inst.Type = LJStringConverter.StringToValue<byte>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                inst.Quality = LJStringConverter.StringToValue<byte>(segments[titleIndex[6]]);
            }
            if (titleIndex[7] > -1)
            {
                inst.Level = LJStringConverter.StringToValue<int>(segments[titleIndex[7]]);
            }
            if (titleIndex[8] > -1)
            {
                inst.MaxCount = LJStringConverter.StringToValue<int>(segments[titleIndex[8]]);
            }
            if (titleIndex[9] > -1)
            {
                inst.SellMoneyType = LJStringConverter.StringToValue<byte>(segments[titleIndex[9]]);
            }
            if (titleIndex[10] > -1)
            {
                inst.SellMoneys = LJStringConverter.StringToString(segments[titleIndex[10]], checkSpecialChar);
            }
            if (titleIndex[11] > -1)
            {
                // Parsed into a dictionary from int keys to ushort values; the cell must be in the
                // layout that LJStringConverter.StringToDictionary accepts.
                inst.MergeFormula = LJStringConverter.StringToDictionary<int, ushort>(segments[titleIndex[11]]);
            }
            if (titleIndex[12] > -1)
            {
                inst.MergeDestinations = LJStringConverter.StringToList<int>(segments[titleIndex[12]]);
            }
            if (titleIndex[13] > -1)
            {
                // Parsed by StringToListList into a nested list of ints, so the cell can hold
                // several groups.
                inst.EquipHeros = LJStringConverter.StringToListList<int>(segments[titleIndex[13]]);
            }
            if (titleIndex[14] > -1)
            {
                inst.DropMaps = LJStringConverter.StringToList<int>(segments[titleIndex[14]]);
            }
            if (titleIndex[15] > -1)
            {
                inst.Params = LJStringConverter.StringToString(segments[titleIndex[15]], checkSpecialChar);
            }
            if (titleIndex[16] > -1)
            {
                inst.Energy = LJStringConverter.StringToValue<ushort>(segments[titleIndex[16]]);
            }
            if (titleIndex[17] > -1)
            {
                inst.BattleSkillId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[17]]);
            }
            if (titleIndex[18] > -1)
            {
                // Parsed as bool through StringToValue<bool>; an absent column leaves it false.
                inst.BattleItemImmediatelyUse = LJStringConverter.StringToValue<bool>(segments[titleIndex[18]]);
            }
            if (titleIndex[19] > -1)
            {
                inst.BattleItemModel = LJStringConverter.StringToValue<int>(segments[titleIndex[19]]);
            }
            if (titleIndex[20] > -1)
            {
                inst.BattleItemType = LJStringConverter.StringToValue<ushort>(segments[titleIndex[20]]);
            }
            if (titleIndex[21] > -1)
            {
                inst.LockLevel = LJStringConverter.StringToValue<ushort>(segments[titleIndex[21]]);
            }
            if (titleIndex[22] > -1)
            {
                // Slot 22 comes from the MergeCostGold column, so this is where its value lands.
                inst.MergeMoney = LJStringConverter.StringToValue<int>(segments[titleIndex[22]]);
            }
            if (titleIndex[23] > -1)
            {
                inst.EnhanceEnergy = LJStringConverter.StringToValue<ushort>(segments[titleIndex[23]]);
            }
            if (titleIndex[24] > -1)
            {
                inst.SpecialShopId = LJStringConverter.StringToValue<int>(segments[titleIndex[24]]);
            }
            if (titleIndex[25] > -1)
            {
                inst.MaterialType = LJStringConverter.StringToValue<int>(segments[titleIndex[25]]);
            }
            if (titleIndex[26] > -1)
            {
                // MergeItem is the last slot. A new column appended after it in ReadTitleInfos
                // gets slot 27 and needs a matching block here.
                inst.MergeItem = LJStringConverter.StringToList<int>(segments[titleIndex[26]]);
            }
            return inst;
        }
    }
}
