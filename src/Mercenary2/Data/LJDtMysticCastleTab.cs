/*
 * Holds one row of a castle table and reads it in two separate ways. In the first, ReadTitleInfos
 * maps header names to column positions in the static titleIndex, and ReadInstance fills a record
 * by those positions. In the second, LoadAll, Load and ReadLine read a text asset, skip its first
 * two lines and parse fixed column positions. SaveAll writes a dictionary back in that same fixed
 * layout and keeps the file's first two lines. GetBoxCount and GetMonsterCount count ExtraInfo
 * entries by the code stored in their second value.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
using System;

namespace Cymevel.Mercenary2.Data
{
public class LJDtMysticCastleTab : LJDtConfigTab
{
    /// <summary>
    /// Slot k holds the column of the k-th name added by ReadTitleInfos, or -1 if that name is
    /// absent. It is static and shared, so only one header layout is active at a time. Only
    /// ReadInstance uses it.
    /// </summary>
    private static List<int> titleIndex = null;
    /// <summary>
    /// Key is the byte Id widened to int. Keys therefore lie in 0..255.
    /// </summary>
    public override int Key
    {
        get { return Id; }
    }

    //地图唯一ID
    public byte Id { get; protected set; }

    //开启所需角色等级    0为不受角色等级限制
    public int OpenLevel { get;  protected set; }

    //难度
    public int Quality { get; protected set; }

    //路径长度,墙的数量
    public int WayLength { get;  protected set; }

    //额少路长度道路的根数
    public int ExtraWay { get; protected set; }

    //额少路长度道路长度
    public int ExtraLength { get; protected set; }

    //随机种子
    public int Randseed { get; protected set; }

    //老板的位置偏移

    public string BossSkewing { get; protected set; }


    //推荐战斗力  由服务器与客户端配合实现
    public int Recommand { get;  protected set; }

    //机关品质
    public byte QualitySide { get; protected set; }

    //机关名称
    public string MazeName { get; protected set; }

    //额外的元素
    public List<List<int>> ExtraInfo { get; set; }

    public int CardId { get; set; }

    public string Describe { get; protected set; }

    public string RewardDesc { get; protected set; }

    /// <summary>
    /// SaveAll writes this list as ids joined by '|', and so does each boss skill and hero list.
    /// </summary>
    public List<int> RewardShowItemIDs { get; set; }

    // 可以奖励的礼包id
    public int PassGiftId { get; protected set; }


    /// <summary>
    /// Each of the five bosses has a team id, skill ids, recommendation text and recommended hero
    /// ids. ReadInstance, ReadLine and SaveAll all handle these four values per boss in that order.
    /// </summary>
    public int Boss1TeamID { get; protected set; }

    public List<int> Boss1SkillIDs { get; set; }

    public string Boss1RecommendText { get; protected set; }

    public List<int> Boss1RecommendHeroIDs { get; set; }



    public int Boss2TeamID { get; protected set; }

    public List<int> Boss2SkillIDs { get; set; }

    public string Boss2RecommendText { get; protected set; }

    public List<int> Boss2RecommendHeroIDs { get; set; }


    public int Boss3TeamID { get; protected set; }

    public List<int> Boss3SkillIDs { get; set; }

    public string Boss3RecommendText { get; protected set; }

    public List<int> Boss3RecommendHeroIDs { get; set; }


    public int Boss4TeamID { get; protected set; }

    public List<int> Boss4SkillIDs { get; set; }

    public string Boss4RecommendText { get; protected set; }

    public List<int> Boss4RecommendHeroIDs { get; set; }


    public int Boss5TeamID { get; protected set; }

    public List<int> Boss5SkillIDs { get; set; }

    public string Boss5RecommendText { get; protected set; }

    public List<int> Boss5RecommendHeroIDs { get; set; }


    /// <summary>
    /// These model strings are plain fields with defaults, so a row without these columns keeps an
    /// empty rotation and position and a scale of "1|1|1". Only ReadInstance sets them. ReadLine
    /// leaves the defaults, and SaveAll does not write them.
    /// </summary>
    public string Boss1ModelRotation = string.Empty;
    public string Boss1ModelScale = "1|1|1";
    public string Boss1ModelPosition = string.Empty;

    public string Boss2ModelRotation = string.Empty;
    public string Boss2ModelScale = "1|1|1";
    public string Boss2ModelPosition = string.Empty;

    public string Boss3ModelRotation = string.Empty;
    public string Boss3ModelScale = "1|1|1";
    public string Boss3ModelPosition = string.Empty;

    public string Boss4ModelRotation = string.Empty;
    public string Boss4ModelScale = "1|1|1";
    public string Boss4ModelPosition = string.Empty;

    public string Boss5ModelRotation = string.Empty;
    public string Boss5ModelScale = "1|1|1";
    public string Boss5ModelPosition = string.Empty;

    /// <summary>
    /// Returns false on an empty header, after titleIndex has already become an empty list. It
    /// fills 52 slots, numbered 0 to 51, that ReadInstance reads by number.
    /// </summary>
    public static bool ReadTitleInfos(string[] titleNames)
    {
        titleIndex = new List<int>();

        List<string> Names = new List<string>(titleNames);
        if (Names.Count < 1) { return false; }

        titleIndex.Add(Names.IndexOf("Id"));
        titleIndex.Add(Names.IndexOf("OpenLevel"));
        titleIndex.Add(Names.IndexOf("Quality"));
        titleIndex.Add(Names.IndexOf("WayLength"));
        titleIndex.Add(Names.IndexOf("ExtraWay"));
        titleIndex.Add(Names.IndexOf("ExtraLength"));
        titleIndex.Add(Names.IndexOf("Randseed"));
        // The header column named BossPosition feeds BossSkewing through slot 7.
        titleIndex.Add(Names.IndexOf("BossPosition"));
        titleIndex.Add(Names.IndexOf("Recommand"));
        titleIndex.Add(Names.IndexOf("QualitySide"));
        titleIndex.Add(Names.IndexOf("MazeName"));
        titleIndex.Add(Names.IndexOf("ExtraInfo"));
        titleIndex.Add(Names.IndexOf("CardId"));
        titleIndex.Add(Names.IndexOf("Describe"));
        titleIndex.Add(Names.IndexOf("RewardDesc"));
        titleIndex.Add(Names.IndexOf("RewardShowItemIDs"));
        titleIndex.Add(Names.IndexOf("PassGiftId"));

        // From here on, each boss takes seven slots: team, skills, text, heroes, rotation, scale
        // and position. Boss n starts at slot 17 + 7(n-1), so boss 3 starts at 31 and boss 5 at
        // 45.
        titleIndex.Add(Names.IndexOf("Boss1TeamID"));
        titleIndex.Add(Names.IndexOf("Boss1SkillIDs"));
        titleIndex.Add(Names.IndexOf("Boss1RecommendText"));
        titleIndex.Add(Names.IndexOf("Boss1RecommendHeroIDs"));

        titleIndex.Add(Names.IndexOf("Boss1ModelRotation"));
        titleIndex.Add(Names.IndexOf("Boss1ModelScale"));
        titleIndex.Add(Names.IndexOf("Boss1ModelPosition"));

        titleIndex.Add(Names.IndexOf("Boss2TeamID"));
        titleIndex.Add(Names.IndexOf("Boss2SkillIDs"));
        titleIndex.Add(Names.IndexOf("Boss2RecommendText"));
        titleIndex.Add(Names.IndexOf("Boss2RecommendHeroIDs"));

        titleIndex.Add(Names.IndexOf("Boss2ModelRotation"));
        titleIndex.Add(Names.IndexOf("Boss2ModelScale"));
        titleIndex.Add(Names.IndexOf("Boss2ModelPosition"));

        titleIndex.Add(Names.IndexOf("Boss3TeamID"));
        titleIndex.Add(Names.IndexOf("Boss3SkillIDs"));
        titleIndex.Add(Names.IndexOf("Boss3RecommendText"));
        titleIndex.Add(Names.IndexOf("Boss3RecommendHeroIDs"));

        titleIndex.Add(Names.IndexOf("Boss3ModelRotation"));
        titleIndex.Add(Names.IndexOf("Boss3ModelScale"));
        titleIndex.Add(Names.IndexOf("Boss3ModelPosition"));

        titleIndex.Add(Names.IndexOf("Boss4TeamID"));
        titleIndex.Add(Names.IndexOf("Boss4SkillIDs"));
        titleIndex.Add(Names.IndexOf("Boss4RecommendText"));
        titleIndex.Add(Names.IndexOf("Boss4RecommendHeroIDs"));

        titleIndex.Add(Names.IndexOf("Boss4ModelRotation"));
        titleIndex.Add(Names.IndexOf("Boss4ModelScale"));
        titleIndex.Add(Names.IndexOf("Boss4ModelPosition"));

        titleIndex.Add(Names.IndexOf("Boss5TeamID"));
        titleIndex.Add(Names.IndexOf("Boss5SkillIDs"));
        titleIndex.Add(Names.IndexOf("Boss5RecommendText"));
        titleIndex.Add(Names.IndexOf("Boss5RecommendHeroIDs"));

        titleIndex.Add(Names.IndexOf("Boss5ModelRotation"));
        titleIndex.Add(Names.IndexOf("Boss5ModelScale"));
        titleIndex.Add(Names.IndexOf("Boss5ModelPosition"));

        return true;
    }

    public static void ReleaseTitleInfos()
    {
        titleIndex = null;
    }

    /// <summary>
    /// Requires ReadTitleInfos to have filled titleIndex. A field whose column is missing keeps its
    /// default: 0 for numbers, null for strings and lists, or the model field initialisers.
    /// </summary>
    public static LJDtMysticCastleTab ReadInstance(string[] segments, bool checkSpecialChar)
    {
        LJDtMysticCastleTab dt = new LJDtMysticCastleTab();

        if (titleIndex[0] > -1) { dt.Id = LJStringConverter.StringToValue<byte>(segments[titleIndex[0]]); }
        if (titleIndex[1] > -1) { dt.OpenLevel = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]); }
        if (titleIndex[2] > -1) { dt.Quality = LJStringConverter.StringToValue<int>(segments[titleIndex[2]]); }
        if (titleIndex[3] > -1) { dt.WayLength = LJStringConverter.StringToValue<int>(segments[titleIndex[3]]); }
        if (titleIndex[4] > -1) { dt.ExtraWay = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]); }
        if (titleIndex[5] > -1) { dt.ExtraLength = LJStringConverter.StringToValue<int>(segments[titleIndex[5]]); }
        if (titleIndex[6] > -1) { dt.Randseed = LJStringConverter.StringToValue<int>(segments[titleIndex[6]]); }
        if (titleIndex[7] > -1) { dt.BossSkewing = LJStringConverter.StringToString(segments[titleIndex[7]], checkSpecialChar); }
        if (titleIndex[8] > -1) { dt.Recommand = LJStringConverter.StringToValue<int>(segments[titleIndex[8]]); }
        if (titleIndex[9] > -1) { dt.QualitySide = LJStringConverter.StringToValue<byte>(segments[titleIndex[9]]); }
        if (titleIndex[10] > -1) { dt.MazeName = LJStringConverter.StringToString(segments[titleIndex[10]], checkSpecialChar); }
        // If this column is missing, ExtraInfo stays null, and GetBoxCount, GetMonsterCount and
        // SaveAll then throw when they enumerate it.
        if (titleIndex[11] > -1) { dt.ExtraInfo = LJStringConverter.StringToListList<int>(segments[titleIndex[11]]); }
        if (titleIndex[12] > -1) { dt.CardId = LJStringConverter.StringToValue<int>(segments[titleIndex[12]]); }
        // Describe passes true here instead of the checkSpecialChar argument.
        if (titleIndex[13] > -1) { dt.Describe = LJStringConverter.StringToString(segments[titleIndex[13]],true); }
        if (titleIndex[14] > -1) { dt.RewardDesc = LJStringConverter.StringToString(segments[titleIndex[14]], checkSpecialChar); }
        if (titleIndex[15] > -1) { dt.RewardShowItemIDs = LJStringConverter.StringToList<int>(segments[titleIndex[15]]); }
        if (titleIndex[16] > -1) { dt.PassGiftId = LJStringConverter.StringToValue<int>(segments[titleIndex[16]]); }

        if (titleIndex[17] > -1) { dt.Boss1TeamID = LJStringConverter.StringToValue<int>(segments[titleIndex[17]]); }
        if (titleIndex[18] > -1) { dt.Boss1SkillIDs = LJStringConverter.StringToList<int>(segments[titleIndex[18]]); }
        if (titleIndex[19] > -1) { dt.Boss1RecommendText = LJStringConverter.StringToString(segments[titleIndex[19]], checkSpecialChar); }
        if (titleIndex[20] > -1) { dt.Boss1RecommendHeroIDs = LJStringConverter.StringToList<int>(segments[titleIndex[20]]); }

        if (titleIndex[21] > -1) { dt.Boss1ModelRotation = LJStringConverter.StringToString(segments[titleIndex[21]], checkSpecialChar); }
        if (titleIndex[22] > -1) { dt.Boss1ModelScale = LJStringConverter.StringToString(segments[titleIndex[22]], checkSpecialChar); }
        if (titleIndex[23] > -1) { dt.Boss1ModelPosition = LJStringConverter.StringToString(segments[titleIndex[23]], checkSpecialChar); }

        if (titleIndex[24] > -1) { dt.Boss2TeamID = LJStringConverter.StringToValue<int>(segments[titleIndex[24]]); }
        if (titleIndex[25] > -1) { dt.Boss2SkillIDs = LJStringConverter.StringToList<int>(segments[titleIndex[25]]); }
        if (titleIndex[26] > -1) { dt.Boss2RecommendText = LJStringConverter.StringToString(segments[titleIndex[26]], checkSpecialChar); }
        if (titleIndex[27] > -1) { dt.Boss2RecommendHeroIDs = LJStringConverter.StringToList<int>(segments[titleIndex[27]]); }

        if (titleIndex[28] > -1) { dt.Boss2ModelRotation = LJStringConverter.StringToString(segments[titleIndex[28]], checkSpecialChar); }
        if (titleIndex[29] > -1) { dt.Boss2ModelScale = LJStringConverter.StringToString(segments[titleIndex[29]], checkSpecialChar); }
        if (titleIndex[30] > -1) { dt.Boss2ModelPosition = LJStringConverter.StringToString(segments[titleIndex[30]], checkSpecialChar); }

        if (titleIndex[31] > -1) { dt.Boss3TeamID = LJStringConverter.StringToValue<int>(segments[titleIndex[31]]); }
        if (titleIndex[32] > -1) { dt.Boss3SkillIDs = LJStringConverter.StringToList<int>(segments[titleIndex[32]]); }
        if (titleIndex[33] > -1) { dt.Boss3RecommendText = LJStringConverter.StringToString(segments[titleIndex[33]], checkSpecialChar); }
        if (titleIndex[34] > -1) { dt.Boss3RecommendHeroIDs = LJStringConverter.StringToList<int>(segments[titleIndex[34]]); }

        if (titleIndex[35] > -1) { dt.Boss3ModelRotation = LJStringConverter.StringToString(segments[titleIndex[35]], checkSpecialChar); }
        if (titleIndex[36] > -1) { dt.Boss3ModelScale = LJStringConverter.StringToString(segments[titleIndex[36]], checkSpecialChar); }
        if (titleIndex[37] > -1) { dt.Boss3ModelPosition = LJStringConverter.StringToString(segments[titleIndex[37]], checkSpecialChar); }

        if (titleIndex[38] > -1) { dt.Boss4TeamID = LJStringConverter.StringToValue<int>(segments[titleIndex[38]]); }
        if (titleIndex[39] > -1) { dt.Boss4SkillIDs = LJStringConverter.StringToList<int>(segments[titleIndex[39]]); }
        if (titleIndex[40] > -1) { dt.Boss4RecommendText = LJStringConverter.StringToString(segments[titleIndex[40]], checkSpecialChar); }
        if (titleIndex[41] > -1) { dt.Boss4RecommendHeroIDs = LJStringConverter.StringToList<int>(segments[titleIndex[41]]); }

        if (titleIndex[42] > -1) { dt.Boss4ModelRotation = LJStringConverter.StringToString(segments[titleIndex[42]], checkSpecialChar); }
        if (titleIndex[43] > -1) { dt.Boss4ModelScale = LJStringConverter.StringToString(segments[titleIndex[43]], checkSpecialChar); }
        if (titleIndex[44] > -1) { dt.Boss4ModelPosition = LJStringConverter.StringToString(segments[titleIndex[44]], checkSpecialChar); }

        if (titleIndex[45] > -1) { dt.Boss5TeamID = LJStringConverter.StringToValue<int>(segments[titleIndex[45]]); }
        if (titleIndex[46] > -1) { dt.Boss5SkillIDs = LJStringConverter.StringToList<int>(segments[titleIndex[46]]); }
        if (titleIndex[47] > -1) { dt.Boss5RecommendText = LJStringConverter.StringToString(segments[titleIndex[47]], checkSpecialChar); }
        if (titleIndex[48] > -1) { dt.Boss5RecommendHeroIDs = LJStringConverter.StringToList<int>(segments[titleIndex[48]]); }

        if (titleIndex[49] > -1) { dt.Boss5ModelRotation = LJStringConverter.StringToString(segments[titleIndex[49]], checkSpecialChar); }
        if (titleIndex[50] > -1) { dt.Boss5ModelScale = LJStringConverter.StringToString(segments[titleIndex[50]], checkSpecialChar); }
        if (titleIndex[51] > -1) { dt.Boss5ModelPosition = LJStringConverter.StringToString(segments[titleIndex[51]], checkSpecialChar); }

        return dt;
    }

    /// <summary>
    /// Counts ExtraInfo entries that have more than two values and a 1 as their second value. For
    /// example, [[5,1,0],[6,2,0],[7,1]] gives 1: the last entry has only two values and is skipped.
    /// Throws if ExtraInfo is null.
    /// </summary>
    public int GetBoxCount()
    {
        int count = 0;

        foreach (List<int>  info in ExtraInfo)
        {
            if (info.Count > 2)
            {
                if (info[1] == 1)
                {
                    count++;
                }
            }
            
        }

        return count;       
    }
    /// <summary>
    /// Same walk as GetBoxCount, but counts second values of 2 or 3. For [[5,1,0],[6,2,0],[8,3,4]]
    /// it gives 2.
    /// </summary>
    public int GetMonsterCount()
    {
        int count = 0;

        foreach (List<int> info in ExtraInfo)
        {
            if (info.Count > 2)
            {
                if (info[1] == 2 || info[1] == 3)
                {
                    count++;
                }
            }

        }

        return count;
    }

    //用于设置神秘塔的表格
    public static Dictionary<int, LJDtMysticCastleTab> LoadAll(string path)
    {
        // Rows are stored under their Id, so a later row with the same Id replaces an earlier one.
        // If the asset cannot be loaded, the error is logged and null is returned, not an empty
        // dictionary.
        Dictionary<int, LJDtMysticCastleTab> dics = new Dictionary<int, LJDtMysticCastleTab>();

        TextAsset asset = Resources.LoadAssetAtPath(path, typeof(TextAsset)) as TextAsset;
        if (null == asset)
        {
            Debug.LogError(string.Format("Can't load resource file: {0}", path));
            return null;
        }
        using (StringReader stream = new StringReader(asset.text))
        {
            // The first two lines are header lines and are discarded. SaveAll copies the same two
            // lines back unchanged.
            string content = stream.ReadLine();
            content = stream.ReadLine();

            while ((content = stream.ReadLine()) != null)
            {

                // A blank or malformed row makes ReadLine throw, which ends the whole load.
                LJDtMysticCastleTab tab = ReadLine(content);
                dics[tab.Id] = tab;
            }

        }

        return dics;
    }


    /// <summary>
    /// Uses a fixed column order that differs from the header-based slots: Id, MazeName, OpenLevel,
    /// Quality, CardId, QualitySide, Recommand, then the layout values, ExtraInfo at 12, and the
    /// boss blocks from 17. A row needs at least 37 tab-separated fields, or indexing throws.
    /// Numeric parse errors throw FormatException. Text cells are stored exactly as written, and
    /// the boss model fields are not read.
    /// </summary>
    public static LJDtMysticCastleTab ReadLine(string line)
    {
        LJDtMysticCastleTab dt = new LJDtMysticCastleTab();

        string[] str = line.Split('\t');
        // byte.Parse limits Id to 0..255. A larger value throws OverflowException.
        dt.Id = byte.Parse(str[0]);
        dt.MazeName = str[1];
        dt.OpenLevel = int.Parse(str[2]);
        dt.Quality = int.Parse(str[3]);
        dt.CardId = int.Parse(str[4]);
        dt.QualitySide = byte.Parse(str[5]);
        dt.Recommand = int.Parse(str[6]);
        dt.WayLength = int.Parse(str[7]);
        dt.ExtraWay = int.Parse(str[8]);
        dt.ExtraLength = int.Parse(str[9]);
        dt.Randseed = int.Parse(str[10]);
        dt.BossSkewing = str[11];
        dt.ExtraInfo = LJStringConverter.StringToListList<int>(str[12]);
        dt.Describe = str[13];
        dt.RewardDesc = str[14];
        dt.RewardShowItemIDs = LJStringConverter.StringToList<int>(str[15]);
        dt.PassGiftId = int.Parse(str[16]);

        // Each boss takes four columns here, so boss n starts at 17 + 4(n-1): boss 2 at 21, boss 5
        // at 33.
        dt.Boss1TeamID = int.Parse(str[17]);
        dt.Boss1SkillIDs = LJStringConverter.StringToList<int>(str[18]);
        dt.Boss1RecommendText = str[19];
        dt.Boss1RecommendHeroIDs = LJStringConverter.StringToList<int>(str[20]);

        dt.Boss2TeamID = int.Parse(str[21]);
        dt.Boss2SkillIDs = LJStringConverter.StringToList<int>(str[22]);
        dt.Boss2RecommendText = str[23];
        dt.Boss2RecommendHeroIDs = LJStringConverter.StringToList<int>(str[24]);

        dt.Boss3TeamID = int.Parse(str[25]);
        dt.Boss3SkillIDs = LJStringConverter.StringToList<int>(str[26]);
        dt.Boss3RecommendText = str[27];
        dt.Boss3RecommendHeroIDs = LJStringConverter.StringToList<int>(str[28]);

        dt.Boss4TeamID = int.Parse(str[29]);
        dt.Boss4SkillIDs = LJStringConverter.StringToList<int>(str[30]);
        dt.Boss4RecommendText = str[31];
        dt.Boss4RecommendHeroIDs = LJStringConverter.StringToList<int>(str[32]);

        dt.Boss5TeamID = int.Parse(str[33]);
        dt.Boss5SkillIDs = LJStringConverter.StringToList<int>(str[34]);
        dt.Boss5RecommendText = str[35];
        dt.Boss5RecommendHeroIDs = LJStringConverter.StringToList<int>(str[36]);

        return dt;
    }

    /// <summary>
    /// Scans the rows in file order and returns the first one whose Id equals id, or null if none
    /// matches or the asset is missing. Each row before the match is fully parsed, so a malformed
    /// earlier row throws. An id outside 0..255 can never match the byte Id.
    /// </summary>
    public static LJDtMysticCastleTab Load(int id, string path)
    {
        TextAsset asset = Resources.LoadAssetAtPath(path, typeof(TextAsset)) as TextAsset;
        if (null == asset)
        {
            Debug.LogError(string.Format("Can't load resource file: {0}", path));
            return null;
        }
        using (StringReader stream = new StringReader(asset.text))
        {
            // Skips the two header lines, as LoadAll does.
            string content = stream.ReadLine();
            content = stream.ReadLine();

            while ((content = stream.ReadLine()) != null)
            {

                LJDtMysticCastleTab tab = ReadLine(content);
                if (tab.Id == id)
                {
                    return tab;
                }
            }

        }

        return null;
    }

    //用于存储神秘塔的表格
    public static void SaveAll(string path, Dictionary<int, LJDtMysticCastleTab> dic)
    {
        // The existing file must exist and have at least two lines, because its first two lines
        // are reused as the header. The whole output is built in memory before the file is opened,
        // so an exception during building leaves the file unchanged.
        string[] lines = File.ReadAllLines(path);

        string targetLine = string.Empty;
        // The header lines are rejoined with CRLF, whatever line endings the file used before.
        targetLine += lines[0];
        targetLine += "\r\n";
        targetLine += lines[1];
        targetLine += "\r\n";

        // Rows are written in the dictionary's enumeration order, and the dictionary key itself is
        // not written; each row uses its own Id. Every list and the Describe and RewardDesc
        // strings must be non-null, or the loop throws.
        foreach (KeyValuePair<int, LJDtMysticCastleTab> var in dic)
        {
            // The columns follow the same order that ReadLine reads, so a saved file can be loaded
            // again.
            targetLine += var.Value.Id.ToString();
            targetLine += "\t";
            targetLine += var.Value.MazeName;
            targetLine += "\t";
            targetLine += var.Value.OpenLevel.ToString();
            targetLine += "\t";
            targetLine += var.Value.Quality.ToString();
            targetLine += "\t";
            targetLine += var.Value.CardId.ToString();
            targetLine += "\t";
            targetLine += var.Value.QualitySide.ToString();
            targetLine += "\t";
            targetLine += var.Value.Recommand.ToString();
            targetLine += "\t";
            targetLine += var.Value.WayLength.ToString();
            targetLine += "\t";
            targetLine += var.Value.ExtraWay.ToString();
            targetLine += "\t";
            targetLine += var.Value.ExtraLength.ToString();
            targetLine += "\t";
            targetLine += var.Value.Randseed.ToString();
            targetLine += "\t";
            targetLine += var.Value.BossSkewing;
            targetLine += "\t";
            // ExtraInfo is written as values joined by '|' and entries joined by ','. For example,
            // [[1,2],[3]] gives 1|2,3. An empty entry makes Substring throw; an empty ExtraInfo gives
            // an empty cell.
            string str = string.Empty;
            foreach (List<int> info in var.Value.ExtraInfo)
            {
                foreach (int value in info)
                {
                    str += value.ToString();
                    str += "|";
                }
                str = str.Substring(0, str.Length - 1);
                str += ",";
            }
            str = str.TrimEnd(',');
            targetLine += str;
            targetLine += "\t";

            // ToString on a string returns the same text, so this only adds the non-null
            // requirement.
            targetLine += var.Value.Describe.ToString();
            targetLine += "\t";

            targetLine += var.Value.RewardDesc.ToString();
            targetLine += "\t";

            // Each id list is joined by '|', for example [7,8] gives 7|8. The trailing separator
            // is cut, and an empty list gives an empty cell.
            str = string.Empty;
            foreach (int item in var.Value.RewardShowItemIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";

            // The int is joined to the string directly, which gives the same text as ToString.
            targetLine += var.Value.PassGiftId;
            targetLine += "\t";

            // Each boss block writes team id, skill ids, text and hero ids, giving four cells per
            // boss to match ReadLine.
            targetLine += var.Value.Boss1TeamID;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss1SkillIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";
            targetLine += var.Value.Boss1RecommendText;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss1RecommendHeroIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";

            targetLine += var.Value.Boss2TeamID;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss2SkillIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";
            targetLine += var.Value.Boss2RecommendText;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss2RecommendHeroIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";

            targetLine += var.Value.Boss3TeamID;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss3SkillIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";
            targetLine += var.Value.Boss3RecommendText;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss3RecommendHeroIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";

            targetLine += var.Value.Boss4TeamID;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss4SkillIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";
            targetLine += var.Value.Boss4RecommendText;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss4RecommendHeroIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";

            targetLine += var.Value.Boss5TeamID;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss5SkillIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            targetLine += "\t";
            targetLine += var.Value.Boss5RecommendText;
            targetLine += "\t";
            str = string.Empty;
            foreach (int item in var.Value.Boss5RecommendHeroIDs)
            {
                str += item.ToString();
                str += "|";
            }
            str = str.TrimEnd('|');
            targetLine += str;
            // This tab follows the last hero-id cell, so each row carries one extra empty field
            // after column 36. ReadLine does not read that field.
            targetLine += "\t";

            targetLine += "\r\n";
        }

        // Opened with append set to false, so the file is replaced completely by the rebuilt text.
        StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);

        sw.Write(targetLine);
        sw.Flush();
        // Close releases the file handle; an exception in Write or Flush skips this call.
        sw.Close();

    }
}
}
