/*
 * Holds one row of the mission table and builds it from text. ReadTitleInfos first maps each known
 * column name to its position in the header row and keeps that map in a static list. ReadInstance
 * is then called once per data row and copies each column it found into a new object through
 * LJStringConverter. Every row read afterwards uses the same map, so ReadTitleInfos must return
 * true before any ReadInstance call, and ReleaseTitleInfos drops the map when the table is done. A
 * column missing from the header is skipped, so its property keeps its default value.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One mission row. Key is taken from MissionId, so two rows with the same MissionId report the
    /// same Key.
    /// </summary>
    public class LJDtMissionTab : LJDtConfigTab
    {
        /// <summary>
        /// Holds header positions in a fixed slot order. Slot n holds the column index of the n-th
        /// name added in ReadTitleInfos, or -1 when that name is absent from the header. The field
        /// is static, so only one header layout is active at a time for this class.
        /// </summary>
        static List<int> titleIndex = null;

        public LJDtMissionTab()
        {

        }

        public override int Key
        {
            // MissionId is a ushort widened to int, so Key always lies within 0..65535.
            get { return MissionId; }
        }

        // == 表属性 ==
        public ushort MissionId { get; protected set; }
        public string Chapters { get; protected set; }
        public string MissionName { get; protected set; }
        public string MissionInfo { get; protected set; }
        public byte MissionType { get; protected set; }            // 普通任务或Boss任务
        public int ModelResId { get; protected set; }              // 任务目标所在地图模型LodId
        public string ModelResName { get; protected set; }          // 任务目标所在地图模型名字
        public int ImageResId { get; protected set; }              // 任务目标所在地图形象LodId
        public string ImageResName { get; protected set; }			// 任务目标所在地图形象名字
        public ushort SceneId { get; protected set; }              // 任务目标所在地图场景ID
        public List<int> ShowMonster { get; protected set; }       // 可产生的怪物ID
        public ushort DropBag { get; protected set; }              // 可掉落物品组ID
        public List<ushort> BossDrop { get; protected set; }       // 必然掉落的物品ID
        public List<int> ShowItem { get; protected set; }          // 可获物品ID
        public int Cost { get; protected set; }                    // 体力消耗
        public int CostWin { get; protected set; }                 // 体力消耗2
        public int FightLimitTimesEveryDay { get; protected set; } // 每日副本次数
        public string FightAreaID { get; protected set; }              // 副本区域ID
        public List<ushort> MonsterGroupID { get; protected set; } // 怪物波次组(废除)
        public int TeamExp { get; protected set; }                 // 队伍经验
        public int HeroExp { get; protected set; }                 // 英雄经验
        public List<ushort> LastMissions { get; protected set; }   // 前置关卡
        public int MapId { get; protected set; }                   // 大地图模型id
        public int StandHeroId { get; protected set; }             // 大地图人物形象id
        public string PathManagerName { get; protected set; }       //挂点路径管理器名称
        public bool IsBoss { get; protected set; }                 // 是否有BOSS关卡
        public int ChooseVoice { get; protected set; }             // 点击大地图任务，要播什么声音
        public float ModelTuituZoom { get; protected set; }        // 推进大地图人物形象时设置模型放大
        public int DataID { get; protected set; }                  // BoundleID
        public List<string> GuildMissionPathManagerName { get; protected set; }//通关玩家的公会的队标显示在主城时的挂点列表


        //任务BossId，结构关联
        public ushort BossTeamID { get; protected set; }

        //测试数据，策划用来展示技能

        public List<int> BossSkills { get; set; }

        /// <summary>
        /// These are plain fields with non-null defaults, not properties. When the header lacks
        /// their columns, a row keeps an empty string for position and rotation and "1|1|1" for
        /// scale.
        /// </summary>
        public string BossModelRotation = string.Empty;
        public string BossModelScale = "1|1|1";
        public string BossModelPosition = string.Empty;

        // == 方法 ==

        public static bool ReadTitleInfos(string[] titleNames)
        {
            // The new list is assigned before the empty check, so a false return still replaces
            // any earlier map with an empty one. After a false return, no rows should be read,
            // because ReadInstance indexes titleIndex[0] directly.
            titleIndex = new List<int>();
            List<string> titleNamesList = new List<string>(titleNames);
            // Only an empty header array returns false. A header that contains none of the known
            // names still returns true, with every slot set to -1.
            if (titleNamesList.Count < 1)
            {
                return false;
            }

            // List.IndexOf matches case-sensitively and returns the first position, so a repeated
            // header name maps to its leftmost column, and a missing name yields -1. The order of
            // these Add calls fixes the slot numbers that ReadInstance uses. To add a column,
            // append it here and read it with the matching slot there.
            titleIndex.Add(titleNamesList.IndexOf("MissionId"));
            titleIndex.Add(titleNamesList.IndexOf("Chapters"));
            titleIndex.Add(titleNamesList.IndexOf("MissionName"));
            titleIndex.Add(titleNamesList.IndexOf("MissionInfo"));
            titleIndex.Add(titleNamesList.IndexOf("MissionType"));
            titleIndex.Add(titleNamesList.IndexOf("ModelResId"));
            titleIndex.Add(titleNamesList.IndexOf("ModelResName"));
            titleIndex.Add(titleNamesList.IndexOf("ImageResId"));
            titleIndex.Add(titleNamesList.IndexOf("ImageResName"));
            titleIndex.Add(titleNamesList.IndexOf("SceneId"));
            titleIndex.Add(titleNamesList.IndexOf("ShowMonster"));
            titleIndex.Add(titleNamesList.IndexOf("DropBag"));
            titleIndex.Add(titleNamesList.IndexOf("BossDrop"));
            titleIndex.Add(titleNamesList.IndexOf("ShowItem"));
            titleIndex.Add(titleNamesList.IndexOf("Cost"));
            titleIndex.Add(titleNamesList.IndexOf("CostWin"));
            titleIndex.Add(titleNamesList.IndexOf("FightLimitTimesEveryDay"));
            titleIndex.Add(titleNamesList.IndexOf("FightAreaID"));
            titleIndex.Add(titleNamesList.IndexOf("MonsterGroupID"));
            titleIndex.Add(titleNamesList.IndexOf("TeamExp"));
            titleIndex.Add(titleNamesList.IndexOf("HeroExp"));
            // The header text LastMission fills slot 21, which ReadInstance reads into
            // LastMissions.
            titleIndex.Add(titleNamesList.IndexOf("LastMission"));
            titleIndex.Add(titleNamesList.IndexOf("MapId"));
            // The header text MapHintHeroId fills slot 23, which ReadInstance reads into
            // StandHeroId.
            titleIndex.Add(titleNamesList.IndexOf("MapHintHeroId"));
            titleIndex.Add(titleNamesList.IndexOf("PathManagerName"));
            titleIndex.Add(titleNamesList.IndexOf("IsBoss"));
            titleIndex.Add(titleNamesList.IndexOf("ChooseVoice"));
            titleIndex.Add(titleNamesList.IndexOf("ModelTuituZoom"));
            titleIndex.Add(titleNamesList.IndexOf("DataID"));
            titleIndex.Add(titleNamesList.IndexOf("GuildMissionPathManagerName"));
            titleIndex.Add(titleNamesList.IndexOf("BossTeamID"));
            titleIndex.Add(titleNamesList.IndexOf("BossModelPosition"));
            titleIndex.Add(titleNamesList.IndexOf("BossModelScale"));
            titleIndex.Add(titleNamesList.IndexOf("BossModelRotation"));
            // The header text BossSkillIDs fills slot 34, the last slot, which ReadInstance reads
            // into BossSkills.
            titleIndex.Add(titleNamesList.IndexOf("BossSkillIDs"));
            return true;
        }

        /// <summary>
        /// Once the map is dropped, ReadInstance cannot run again until ReadTitleInfos builds a new
        /// map.
        /// </summary>
        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// The segments must follow the column order of the header that ReadTitleInfos saw, and the
        /// array must be long enough for the largest position found, or indexing throws.
        /// checkSpecialChar reaches only the string columns. For example, header
        /// {"MissionId","Cost"} sets slot 0 to 0 and slot 14 to 1. Row {"1001","6"} then yields
        /// MissionId 1001 and Cost 6, and every other member keeps its default.
        /// </summary>
        public static LJDtMissionTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJDtMissionTab tab = new LJDtMissionTab();
            // Each block tests its slot for -1 first, so an absent column leaves the property
            // untouched instead of reading another column's text.
            if (titleIndex[0] > -1)
            {
                tab.MissionId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                tab.Chapters = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
            }
            if (titleIndex[2] > -1)
            {
                tab.MissionName = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                tab.MissionInfo = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);
            }
            if (titleIndex[4] > -1)
            {
                tab.MissionType = LJStringConverter.StringToValue<byte>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                tab.ModelResId = LJStringConverter.StringToValue<int>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                tab.ModelResName = LJStringConverter.StringToString(segments[titleIndex[6]], checkSpecialChar);
            }
            if (titleIndex[7] > -1)
            {
                tab.ImageResId = LJStringConverter.StringToValue<int>(segments[titleIndex[7]]);
            }
            if (titleIndex[8] > -1)
            {
                tab.ImageResName = LJStringConverter.StringToString(segments[titleIndex[8]], checkSpecialChar);
            }
            if (titleIndex[9] > -1)
            {
                tab.SceneId = LJStringConverter.StringToValue<ushort>(segments[titleIndex[9]]);
            }
            if (titleIndex[10] > -1)
            {
                // List columns use StringToList with its default separator. Only
                // GuildMissionPathManagerName passes an explicit ',' separator.
                tab.ShowMonster = LJStringConverter.StringToList<int>(segments[titleIndex[10]]);
            }
            if (titleIndex[11] > -1)
            {
                tab.DropBag = LJStringConverter.StringToValue<ushort>(segments[titleIndex[11]]);
            }
            if (titleIndex[12] > -1)
            {
                tab.BossDrop = LJStringConverter.StringToList<ushort>(segments[titleIndex[12]]);
            }
            if (titleIndex[13] > -1)
            {
                tab.ShowItem = LJStringConverter.StringToList<int>(segments[titleIndex[13]]);
            }
            if (titleIndex[14] > -1)
            {
                tab.Cost = LJStringConverter.StringToValue<int>(segments[titleIndex[14]]);
            }
            if (titleIndex[15] > -1)
            {
                tab.CostWin = LJStringConverter.StringToValue<int>(segments[titleIndex[15]]);
            }
            if (titleIndex[16] > -1)
            {
                tab.FightLimitTimesEveryDay = LJStringConverter.StringToValue<int>(segments[titleIndex[16]]);
            }
            if (titleIndex[17] > -1)
            {
                tab.FightAreaID = LJStringConverter.StringToString(segments[titleIndex[17]], checkSpecialChar);
            }
            if (titleIndex[18] > -1)
            {
                tab.MonsterGroupID = LJStringConverter.StringToList<ushort>(segments[titleIndex[18]]);
            }
            if (titleIndex[19] > -1)
            {
                tab.TeamExp = LJStringConverter.StringToValue<int>(segments[titleIndex[19]]);
            }
            if (titleIndex[20] > -1)
            {
                tab.HeroExp = LJStringConverter.StringToValue<int>(segments[titleIndex[20]]);
            }
            if (titleIndex[21] > -1)
            {
                tab.LastMissions = LJStringConverter.StringToList<ushort>(segments[titleIndex[21]]);
            }
            if (titleIndex[22] > -1)
            {
                tab.MapId = LJStringConverter.StringToValue<int>(segments[titleIndex[22]]);
            }
            if (titleIndex[23] > -1)
            {
                tab.StandHeroId = LJStringConverter.StringToValue<int>(segments[titleIndex[23]]);
            }
            if (titleIndex[24] > -1)
            {
                tab.PathManagerName = LJStringConverter.StringToString(segments[titleIndex[24]], checkSpecialChar);
            }
            if (titleIndex[25] > -1)
            {
                // The value is read as an int and compared with zero. A cell of 1 or 2 gives true,
                // while 0 or any negative number gives false.
                int isBoss = LJStringConverter.StringToValue<int>(segments[titleIndex[25]]);
                tab.IsBoss = isBoss > 0;
            }
            if (titleIndex[26] > -1)
            {
                tab.ChooseVoice = LJStringConverter.StringToValue<int>(segments[titleIndex[26]]);
            }
            if (titleIndex[27] > -1)
            {
                tab.ModelTuituZoom = LJStringConverter.StringToValue<float>(segments[titleIndex[27]]);
            }
            if (titleIndex[28] > -1)
            {
                // The value is parsed as a ushort and widened into the int property, so a DataID
                // read from this column lies within 0..65535.
                tab.DataID = LJStringConverter.StringToValue<ushort>(segments[titleIndex[28]]);
            }
            if (titleIndex[29] > -1)
            {
                // The cell is split on commas into a list of names.
                tab.GuildMissionPathManagerName = LJStringConverter.StringToList<string>(segments[titleIndex[29]], ',');
            }
            if (titleIndex[30] > -1)
            {
                tab.BossTeamID = LJStringConverter.StringToValue<ushort>(segments[titleIndex[30]]);
            }
            if (titleIndex[31] > -1)
            {
                tab.BossModelPosition = LJStringConverter.StringToString(segments[titleIndex[31]], checkSpecialChar);
            }
            if (titleIndex[32] > -1)
            {
                // A present column always overwrites the field default, even when the cell is
                // empty, so "1|1|1" survives only when the header has no BossModelScale column.
                tab.BossModelScale = LJStringConverter.StringToString(segments[titleIndex[32]], checkSpecialChar);
            }
            if (titleIndex[33] > -1)
            {
                tab.BossModelRotation = LJStringConverter.StringToString(segments[titleIndex[33]], checkSpecialChar);
            }
            if (titleIndex[34] > -1)
            {
                tab.BossSkills = LJStringConverter.StringToList<int>(segments[titleIndex[34]]);
            }
            // Most properties have protected setters. BossSkills and the three Boss model fields
            // are public, so outside code can still change them on a returned row.
            return tab;
        }
    }
}
