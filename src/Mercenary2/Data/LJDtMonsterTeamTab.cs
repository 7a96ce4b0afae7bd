/*
 * Turns rows of a tab-separated table into monster team records holding five monster and drop
 * pairs plus two position settings. ReadTitleInfos must run first: it records in the static
 * titleIndex where each field's column sits in the header row. ReadInstance then uses those
 * positions to fill one record per row. ReleaseTitleInfos drops the map, so ReadInstance cannot be
 * called again until a new header is read.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
public class LJDtMonsterTeamTab : LJDtConfigTab
{
    /// <summary>
    /// Slot k holds the column position of the k-th field in the order ReadTitleInfos adds them, or
    /// -1 when the header lacks that name. It is static, so all rows share it and only one header
    /// layout can be active at a time.
    /// </summary>
    private static List<int> titleIndex = null;

    public LJDtMonsterTeamTab()
    {

    }

    /// <summary>
    /// Key is Id widened to int.
    /// </summary>
    public override int Key
    {
        get { return Id; }
    }

    //不可配置,不可重复
    public ushort Id { get; protected set; }

    //可配置, 不可重复, 无上限
    public ushort Monster1 { get; protected set; }

	// 物品的ID
    public ushort Drop1 { get; protected set; }

    //可配置, 不可重复, 无上限
    public ushort Monster2 { get; protected set; }

	// 物品的ID
    public ushort Drop2 { get; protected set; }

    //可配置, 不可重复, 无上限
    public ushort Monster3 { get; protected set; }

	// 物品的ID
    public ushort Drop3 { get; protected set; }

    //可配置, 不可重复, 无上限
    public ushort Monster4 { get; protected set; }

	// 物品的ID
    public ushort Drop4 { get; protected set; }

    //可配置, 不可重复, 无上限
    public ushort Monster5 { get; protected set; }

	// 物品的ID
    public ushort Drop5 { get; protected set; }

    //0 不能搬动， 1 可以随意搬动， 2 按规则摆放
    public ushort StandPositionType { get; protected set; }

    //BaoZhaPoint.Values中的值，玩家放置的位置
    public ushort PlayerStandPositionType { get; protected set; }

    /// <summary>
    /// Returns false on an empty header, but titleIndex has already been replaced by an empty list,
    /// so a later ReadInstance would throw on titleIndex[0]. For example, the header [Id, Drop1,
    /// Monster1] gives slot 0 = 0, slot 1 = 2, slot 2 = 1, and -1 in all other slots.
    /// </summary>
    public static bool ReadTitleInfos(string[] titleNames)
    {
        titleIndex = new List<int>();

        List<string> Names = new List<string>(titleNames);
        if (Names.Count < 1) { return false; }

        // The order of these adds fixes the slot numbers that ReadInstance reads, so both lists
        // must be changed together.
        titleIndex.Add(Names.IndexOf("Id"));
        titleIndex.Add(Names.IndexOf("Monster1"));
        titleIndex.Add(Names.IndexOf("Drop1"));
        titleIndex.Add(Names.IndexOf("Monster2"));
        titleIndex.Add(Names.IndexOf("Drop2"));
        titleIndex.Add(Names.IndexOf("Monster3"));
        titleIndex.Add(Names.IndexOf("Drop3"));
        titleIndex.Add(Names.IndexOf("Monster4"));
        titleIndex.Add(Names.IndexOf("Drop4"));
        titleIndex.Add(Names.IndexOf("Monster5"));
        titleIndex.Add(Names.IndexOf("Drop5"));
        titleIndex.Add(Names.IndexOf("StandPositionType"));
        titleIndex.Add(Names.IndexOf("PlayerStandPositionType"));

        return true;
    }

    public static void ReleaseTitleInfos()
    {
        titleIndex = null;
    }

    /// <summary>
    /// Requires a successful ReadTitleInfos call first. Segments must reach every column that was
    /// found. A field whose column is absent keeps its default of 0.
    /// </summary>
    public static LJDtMonsterTeamTab ReadInstance(string[] segments, bool checkSpecialChar)
    {
        LJDtMonsterTeamTab dt = new LJDtMonsterTeamTab();

        // A slot of -1 means the column is missing, so the field is skipped rather than read from
        // segments[-1].
        if (titleIndex[0] > -1) { dt.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]); }
        if (titleIndex[1] > -1) { dt.Monster1 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[1]]); }
        if (titleIndex[2] > -1) { dt.Drop1 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[2]]); }
        if (titleIndex[3] > -1) { dt.Monster2 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[3]]); }
        if (titleIndex[4] > -1) { dt.Drop2 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[4]]); }
        if (titleIndex[5] > -1) { dt.Monster3 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[5]]); }
        if (titleIndex[6] > -1) { dt.Drop3 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[6]]); }
        if (titleIndex[7] > -1) { dt.Monster4 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[7]]); }
        if (titleIndex[8] > -1) { dt.Drop4 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[8]]); }
        if (titleIndex[9] > -1) { dt.Monster5 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[9]]); }
        if (titleIndex[10] > -1) { dt.Drop5 = LJStringConverter.StringToValue<ushort>(segments[titleIndex[10]]); }
        if (titleIndex[11] > -1) { dt.StandPositionType = LJStringConverter.StringToValue<ushort>(segments[titleIndex[11]]); }
        if (titleIndex[12] > -1) { dt.PlayerStandPositionType = LJStringConverter.StringToValue<ushort>(segments[titleIndex[12]]); }

        return dt;
    }
}
}
