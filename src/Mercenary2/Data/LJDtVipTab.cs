/*
 * Holds one Vip row as typed properties and builds rows from split text. ReadTitleInfos stores the
 * position of each known column in the static titleIndex, and ReadInstance uses those positions to
 * convert each row's segments into int, bool, byte, float or string. Because titleIndex is static
 * and shared by every call, the header must be read before the rows of the same table, and
 * ReleaseTitleInfos clears it once they are done. The slot order in titleIndex, the numbered
 * column list and the checks in ReadInstance have to change together.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// One record per row of the Vip table, keyed by VipLevel.
    /// </summary>
    public class LJDtVipTab : LJDtConfigTab
    {
        //0.VipLevel
        //1.Expend
        //2.VipPrivilege
        //3.SkillPointLimit
        //4.SkillBuyLimit
        //5.AutoFight
        //6.ActivityQuicken
        //7.ArenaBuyTicketLimit
        //8.ArenaReset
        //9.AllianceChallengeTimes
        //10.GoldBuy
        //11.PanSkip
        //12.ExpeditionResetTimes
        //13.RewardRatio
        //14.canWipeOutTenth
        //15.ResetElite
        //16.DailySweepNum
        //17.WorldChatFreeNum
        //18.PhysicalBuy
        private static List<int> titleIndex;

        /// <summary>
        /// Rows are keyed by VipLevel rather than by a separate Id; a header without a VipLevel
        /// column leaves it 0, so the key is 0.
        /// </summary>
        public override int Key
        {
            get
            {
                return VipLevel;
            }
        }

        /// <summary>
        /// Setters are protected, so only ReadInstance, or a subclass, writes these values.
        /// </summary>
        public int VipLevel { get; protected set; }

        public int Expend { get; protected set; }

        public string VipPrivilege { get; protected set; }

        public int SkillPointLimit { get; protected set; }

        public int SkillBuyLimit { get; protected set; }

        public bool AutoFight { get; protected set; }

        public bool ActivityQuicken { get; protected set; }

        public int ArenaBuyTicketLimit { get; protected set; }

        public int ArenaReset { get; protected set; }

        public int AllianceChallengeTimes { get; protected set; }

        public byte GoldBuy { get; protected set; }

        public bool PanSkip { get; protected set; }

        public byte ExpeditionResetTimes { get; protected set; }

        public float RewardRatio { get; protected set; }

        public bool canWipeOutTenth { get; protected set; }

        public int ResetElite { get; protected set; }

        public int DailySweepNum { get; protected set; }

        public int WorldChatFreeNum { get; protected set; }

        public byte PhysicalBuy { get; protected set; }

        /// <summary>
        /// Records where each known column sits, or -1 when it is absent.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            // The new list is assigned before the empty check, so an empty header leaves
            // titleIndex empty and a later ReadInstance throws ArgumentOutOfRangeException on
            // titleIndex[0].
            titleIndex = new List<int>();

            // IndexOf on the copied list is case-sensitive and returns the first match, so a
            // duplicated header name maps to its first position; a null titleNames throws
            // ArgumentNullException.
            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
            {
                return false;
            }

            // Example: the header {"Expend", "VipLevel", "RewardRatio"} gives slot 0 = 1, slot 1 =
            // 0, slot 13 = 2 and -1 in every other slot.
            titleIndex.Add(titles.IndexOf("VipLevel"));
            titleIndex.Add(titles.IndexOf("Expend"));
            titleIndex.Add(titles.IndexOf("VipPrivilege"));
            titleIndex.Add(titles.IndexOf("SkillPointLimit"));
            titleIndex.Add(titles.IndexOf("SkillBuyLimit"));
            titleIndex.Add(titles.IndexOf("AutoFight"));
            titleIndex.Add(titles.IndexOf("ActivityQuicken"));
            titleIndex.Add(titles.IndexOf("ArenaBuyTicketLimit"));
            titleIndex.Add(titles.IndexOf("ArenaReset"));
            titleIndex.Add(titles.IndexOf("AllianceChallengeTimes"));
            titleIndex.Add(titles.IndexOf("GoldBuy"));
            titleIndex.Add(titles.IndexOf("PanSkip"));
            titleIndex.Add(titles.IndexOf("ExpeditionResetTimes"));
            titleIndex.Add(titles.IndexOf("RewardRatio"));
            // The name is matched exactly as written, lower-case first letter included, because
            // the lookup is case-sensitive.
            titleIndex.Add(titles.IndexOf("canWipeOutTenth"));
            titleIndex.Add(titles.IndexOf("ResetElite"));
            titleIndex.Add(titles.IndexOf("DailySweepNum"));
            titleIndex.Add(titles.IndexOf("WorldChatFreeNum"));
            titleIndex.Add(titles.IndexOf("PhysicalBuy"));

            // True means only that the header was not empty; it says nothing about how many known
            // columns were found.
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            // After this, ReadInstance throws NullReferenceException until the next
            // ReadTitleInfos.
            titleIndex = null;
        }

        /// <summary>
        /// Needs ReadTitleInfos first; absent columns keep their default values.
        /// </summary>
        public static LJDtVipTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // Columns whose slot is -1 are skipped, so ints and bytes stay 0, bools stay false,
            // RewardRatio stays 0 and VipPrivilege stays null. Segments shorter than the highest
            // found position throw IndexOutOfRangeException.
            LJDtVipTab inst = new LJDtVipTab();

            if (titleIndex[0] > -1)
            {
                inst.VipLevel = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }
            if (titleIndex[1] > -1)
            {
                inst.Expend = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            }
            if (titleIndex[2] > -1)
            {
                // VipPrivilege is the only string column, so it is the only field that uses
                // checkSpecialChar.
                inst.VipPrivilege = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            }
            if (titleIndex[3] > -1)
            {
                inst.SkillPointLimit = LJStringConverter.StringToValue<int>(segments[titleIndex[3]]);
            }
            if (titleIndex[4] > -1)
            {
                inst.SkillBuyLimit = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
            }
            if (titleIndex[5] > -1)
            {
                // AutoFight, ActivityQuicken, PanSkip and canWipeOutTenth are converted as bool;
                // how the text maps to true or false is decided by LJStringConverter.
                inst.AutoFight = LJStringConverter.StringToValue<bool>(segments[titleIndex[5]]);
            }
            if (titleIndex[6] > -1)
            {
                inst.ActivityQuicken = LJStringConverter.StringToValue<bool>(segments[titleIndex[6]]);
            }
            if (titleIndex[7] > -1)
            {
                inst.ArenaBuyTicketLimit = LJStringConverter.StringToValue<int>(segments[titleIndex[7]]);
            }
            if (titleIndex[8] > -1)
            {
                inst.ArenaReset = LJStringConverter.StringToValue<int>(segments[titleIndex[8]]);
            }
            if (titleIndex[9] > -1)
            {
                inst.AllianceChallengeTimes = LJStringConverter.StringToValue<int>(segments[titleIndex[9]]);
            }
            if (titleIndex[10] > -1)
            {
                // GoldBuy, ExpeditionResetTimes and PhysicalBuy are converted as byte, so they
                // hold 0 to 255.
                inst.GoldBuy = LJStringConverter.StringToValue<byte>(segments[titleIndex[10]]);
            }
            if (titleIndex[11] > -1)
            {
                inst.PanSkip = LJStringConverter.StringToValue<bool>(segments[titleIndex[11]]);
            }
            if (titleIndex[12] > -1)
            {
                inst.ExpeditionResetTimes = LJStringConverter.StringToValue<byte>(segments[titleIndex[12]]);
            }
            if (titleIndex[13] > -1)
            {
                // RewardRatio is the only float column.
                inst.RewardRatio = LJStringConverter.StringToValue<float>(segments[titleIndex[13]]);
            }
            if (titleIndex[14] > -1)
            {
                inst.canWipeOutTenth = LJStringConverter.StringToValue<bool>(segments[titleIndex[14]]);
            }
            if (titleIndex[15] > -1)
            {
                inst.ResetElite = LJStringConverter.StringToValue<int>(segments[titleIndex[15]]);
            }
            if (titleIndex[16] > -1)
            {
                inst.DailySweepNum = LJStringConverter.StringToValue<int>(segments[titleIndex[16]]);
            }
            if (titleIndex[17] > -1)
            {
                inst.WorldChatFreeNum = LJStringConverter.StringToValue<int>(segments[titleIndex[17]]);
            }
            if (titleIndex[18] > -1)
            {
                inst.PhysicalBuy = LJStringConverter.StringToValue<byte>(segments[titleIndex[18]]);
            }

            // Each call returns a new instance; nothing is cached here.
            return inst;
        }
    }
}
