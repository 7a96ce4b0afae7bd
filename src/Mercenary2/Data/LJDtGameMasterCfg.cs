/*
 * Reads one row of a delimited game-balance table into an LJDtGameMasterTab whose values are each
 * set from the matching column. ReadTitleInfos runs first: it looks up each expected header and
 * stores the column positions in a static list shared by every later call. ReadInstance then uses
 * those positions to pick and convert each segment of a row, leaving a property at its default
 * when its column was not found. ReleaseTitleInfos clears the shared list, so ReadTitleInfos has
 * to run again before any further ReadInstance call.
 */
using System;
using Cymevel.Mercenary2.Data;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 游戏平衡配置基类
    /// </summary>
    public abstract class LJDtGameMasterCfg : LJDtConfig
    {
        /// <summary>
        /// Protected, so only derived classes can create an instance.
        /// </summary>
        protected LJDtGameMasterCfg()
        {
            
        }
    }

    /// <summary>
    /// Holds the parsed values of one table row; all setters are protected, so outside this class
    /// and its subclasses the values are read-only after ReadInstance fills them.
    /// </summary>
    public class LJDtGameMasterTab : LJDtConfigTab
    {
        /// <summary>
        /// Always 0, so every instance reports the same key whatever row it came from.
        /// </summary>
        public override int Key
        {
            get { return 0; }
        }
        
        /// <summary>
        /// Properties left unassigned by ReadInstance keep their defaults: 0 for numeric types and
        /// null for strings, lists and dictionaries.
        /// </summary>
        public int HeroLevelFighteValue { get; protected set; }
        
        public int HeroInitFighteValue { get; protected set; }

        public long DynamicMailBeginId { get; protected set; }

        public float TriggerMinExeTime { get; protected set; }

        public float MailGeneralDays { get; protected set; }

        public float MailAttachmentDays { get; protected set; }

        public int CommonIconResId { get; protected set; }

        public int CommonModelResId { get; protected set; }

        /// <summary>
        /// Null, not empty, when the QualityOpenSkill column is absent, so readers must check for
        /// null.
        /// </summary>
        public List<byte> QualityOpenSkill { get; protected set; }

        public string PhysicalRecovery { get; protected set; }

        public float EnhancePayback { get; protected set; }

        public int AutoEnhanceTimes { get; protected set; }

        public int FragIconId { get; protected set; }

        public int BagIconId { get; protected set; }

        public List<string> EquipColor { get; protected set; }

        public string HeroColor { get; protected set; }

        public List<string> GoldColor { get; protected set; }

        public List<string> ExpColor { get; protected set; }

        public int RenameMoney { get; protected set; }

        public int RenameDay { get; protected set; }

        public int ArenaTimes { get; protected set; }

        public string ArenaRefreshMoney { get; protected set; }

        public string ArenaResetMoney { get; protected set; }

        public int ArenaCdTimes { get; protected set; }

        public string Receiver { get; protected set; }

        public string From { get; protected set; }

        public List<byte> SkillRenew { get; protected set; }

        public byte ExpeditionHeroLimit { get; protected set; }
        
        public List<int> ReviveSpend { get; protected set; }

        public int EliteOpenMissionId { get; protected set; }

        public byte ChatNum { get; protected set; }

        public string WorldChatCost { get; protected set; }

        public byte WorldChatCd { get; protected set; }

        public byte WorldChatLevel { get; protected set; }

        public byte BlacklistNumber { get; protected set; }

        public byte OtherChannelCD { get; protected set; }

        public List<int> CoronaBase { get; protected set; }

        public int CoronaSpend { get; protected set; }

        public int ChargeTime { get; protected set; }

        public int ParameterCount { get; protected set; }

        public string VritualBattleMonsterId { get; protected set; }

        public byte ChangeWordSum { get; protected set; }

        public byte AllOpen { get; protected set; }

        public string AllCityBoxPos { get; protected set; }

        public byte SweepLowPay { get; protected set; }

        public int SweepTicketId { get; protected set; }

        /// <summary>
        /// Filled by StringToDictionary&lt;int, int&gt;, so keys and values are both parsed as int.
        /// </summary>
        public Dictionary<int, int> EnhanceItem { get; protected set; }

        public byte LabyrinthResetNum { get; protected set; }

        public byte DimandStepNum { get; protected set; }

        public string FirstVirtualBattle { get; protected set; }

        public string SecondVirtualBattle { get; protected set; }

        public int HeroMaxQuality { get; protected set; }

        public string FirstVirtualBattleDropItem { get; protected set; }

        public string SecondVirtualBattleDropItem { get; protected set; }

        public int FriendPresentXdl { get; protected set; }

        public int FriendTopLimit { get; protected set; }

        public string FriendAwardXdlNum { get; protected set; }

        public int FriendCount { get; protected set; }

        public List<string> SumUpLevel { get; protected set; }

        public List<byte> CityChangeTime { get; protected set; }

        public byte SkillBuyNum { get; protected set; }

        public List<int> BoxDropShow { get; protected set; }

        /// <summary>
        /// Each int key maps to a list of ints, parsed by StringToListDictionary.
        /// </summary>
        public Dictionary<int, List<int>> MultiLanguageID { get; protected set; }

        public List<int> ContrastID { get; protected set; }

        public Dictionary<int, List<int>> MultiFlagID { get; protected set; }

        public List<string> ShowLanguageName { get; protected set; }

        public int ForceTutorialCompleteId { get; protected set; }

        public int MonthlyCardSend { get; protected set; }

        public int DefendItemId { get; protected set; }

        public int RobConsumeStaminaPoint { get; protected set; }

        public int StaminaRecovery { get; protected set; }

        public int RobConsumeItemId { get; protected set; }

        public int EffectQuality { get; protected set; }

        /// <summary>
        /// Parsed with an explicit ',' separator, unlike most list properties here, which use the
        /// converter's default.
        /// </summary>
        public List<string> LanguageStr { get; protected set; }

        public int DefaultLanguage { get; protected set; }

        public List<string> LanguageLocale { get; protected set; }

        public List<byte> ProtectedTime { get; protected set; }

        public int StaminaRecoveryTime { get; protected set; }

        public int RefreshTime { get; protected set; }

        public int RefreshCD { get; protected set; }

        public byte ActivityQuickenTeamLevel { get; protected set; }

        public List<int> ChangeNameCfg { get; protected set; } 
        

        /// <summary>
        /// Column position for each expected header, in the fixed order that ReadInstance indexes
        /// by number; -1 marks a header not found, and null means ReadTitleInfos has not run or
        /// ReleaseTitleInfos has cleared it.
        /// </summary>
        private static List<int> titleIndex;

        /// <summary>
        /// Returns false only when the header row is empty; otherwise it returns true even if none
        /// of the expected headers are present.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
			// Replaced before the empty check, so an empty header row still discards the previous
			// mapping and leaves an empty list; a later ReadInstance call then fails on
			// titleIndex[0].
			titleIndex = new List<int>();	
			
            // Copies the array into a List so that IndexOf can search it by header text.
            List<string> titles = new List<string>(titleNames);

            // On false the list stays empty, and callers should not go on to ReadInstance.
            if (titles.Count < 1)
            {
                return false;
            }

            // IndexOf returns the first matching position, or -1 if the header is missing. For
            // headers ["X", "HeroInitFighteValue", "HeroLevelFighteValue"], entry 0 becomes 2 and
            // entry 1 becomes 1.
            titleIndex.Add(titles.IndexOf("HeroLevelFighteValue"));
            titleIndex.Add(titles.IndexOf("HeroInitFighteValue"));
            titleIndex.Add(titles.IndexOf("DynamicMailBeginId"));
            titleIndex.Add(titles.IndexOf("TriggerMinExeTime"));
            titleIndex.Add(titles.IndexOf("MailGeneralDays"));
            titleIndex.Add(titles.IndexOf("MailAttachmentDays"));
            titleIndex.Add(titles.IndexOf("CommonIconResId"));
            titleIndex.Add(titles.IndexOf("CommonModelResId"));
            titleIndex.Add(titles.IndexOf("QualityOpenSkill"));
            titleIndex.Add(titles.IndexOf("PhysicalRecovery"));
            titleIndex.Add(titles.IndexOf("EnhancePayback"));
            titleIndex.Add(titles.IndexOf("AutoEnhanceTimes"));
            titleIndex.Add(titles.IndexOf("FragIconId"));
            titleIndex.Add(titles.IndexOf("BagIconId"));
            titleIndex.Add(titles.IndexOf("EquipColor"));
            titleIndex.Add(titles.IndexOf("HeroColor"));
            titleIndex.Add(titles.IndexOf("GoldColor"));
            titleIndex.Add(titles.IndexOf("ExpColor"));
            // The searched text is "RenameMonsy", and entry 18 feeds RenameMoney, so the header
            // string and the property name must be changed separately.
            titleIndex.Add(titles.IndexOf("RenameMonsy"));
            titleIndex.Add(titles.IndexOf("RenameDay"));
            titleIndex.Add(titles.IndexOf("ArenaTimes"));
            titleIndex.Add(titles.IndexOf("ArenaRefreshMoney"));
            titleIndex.Add(titles.IndexOf("ArenaResetMoney"));
            titleIndex.Add(titles.IndexOf("ArenaCdTimes"));
            titleIndex.Add(titles.IndexOf("Receiver"));
            titleIndex.Add(titles.IndexOf("From"));
            titleIndex.Add(titles.IndexOf("SkillRenew"));
            titleIndex.Add(titles.IndexOf("ExpeditionHeroLimit"));
            titleIndex.Add(titles.IndexOf("ReviveSpend"));
            titleIndex.Add(titles.IndexOf("EliteOpenMissionId"));
            // "ChatNumber", "WorldMoney", "WorldCd" and "WorldLevel" feed entries 30 to 33, which
            // ReadInstance stores in ChatNum, WorldChatCost, WorldChatCd and WorldChatLevel.
            titleIndex.Add(titles.IndexOf("ChatNumber"));
            titleIndex.Add(titles.IndexOf("WorldMoney"));
            titleIndex.Add(titles.IndexOf("WorldCd"));
            titleIndex.Add(titles.IndexOf("WorldLevel"));
            titleIndex.Add(titles.IndexOf("BlacklistNumber"));
            titleIndex.Add(titles.IndexOf("OtherChannelCD"));
            titleIndex.Add(titles.IndexOf("CoronaBase"));
            titleIndex.Add(titles.IndexOf("CoronaSpend"));
            titleIndex.Add(titles.IndexOf("ChargeTime"));
            titleIndex.Add(titles.IndexOf("ParameterCount"));
            titleIndex.Add(titles.IndexOf("VritualBattleMonsterId"));
            titleIndex.Add(titles.IndexOf("ChangeWordSum"));
            titleIndex.Add(titles.IndexOf("AllOpen"));
            // The "CityBoxPositions" header fills AllCityBoxPos through entry 43.
            titleIndex.Add(titles.IndexOf("CityBoxPositions"));
            titleIndex.Add(titles.IndexOf("SweepLowPay"));
            titleIndex.Add(titles.IndexOf("SweepTicketId"));
            titleIndex.Add(titles.IndexOf("EnhanceItem"));
            titleIndex.Add(titles.IndexOf("LabyrinthResetNum"));
            titleIndex.Add(titles.IndexOf("DimandStepNum"));
            titleIndex.Add(titles.IndexOf("FirstVirtualBattle"));
            titleIndex.Add(titles.IndexOf("SecondVirtualBattle"));
            titleIndex.Add(titles.IndexOf("HeroMaxQuality"));
            titleIndex.Add(titles.IndexOf("FirstVirtualBattleDropItem"));
            titleIndex.Add(titles.IndexOf("SecondVirtualBattleDropItem"));
            titleIndex.Add(titles.IndexOf("FriendPresentXdl"));
            titleIndex.Add(titles.IndexOf("FriendTopLimit"));
            titleIndex.Add(titles.IndexOf("FriendAwardXdlNum"));
            titleIndex.Add(titles.IndexOf("FriendCount"));
            titleIndex.Add(titles.IndexOf("SumUpLevel"));
            titleIndex.Add(titles.IndexOf("CityChangeTime"));
            titleIndex.Add(titles.IndexOf("SkillBuyNum"));
            titleIndex.Add(titles.IndexOf("BoxDropShow"));

            // Entries 62 to 65; each Add here must stay in step with the numeric index
            // ReadInstance uses, since position in this list is the only link between a header and
            // its property.
            titleIndex.Add(titles.IndexOf("MultiLanguageID"));
            titleIndex.Add(titles.IndexOf("ContrastID"));
            titleIndex.Add(titles.IndexOf("MultiFlagID"));
            titleIndex.Add(titles.IndexOf("ShowLanguageName"));

            // From here on, the add order differs from the order in which the properties are
            // declared; for example, LanguageStr is entry 68 ahead of DefendItemId at 70.
            titleIndex.Add(titles.IndexOf("ForceTutorialCompleteId"));
            titleIndex.Add(titles.IndexOf("MonthlyCardSend"));
            titleIndex.Add(titles.IndexOf("LanguageStr"));
            titleIndex.Add(titles.IndexOf("DefaultLanguage"));

            titleIndex.Add(titles.IndexOf("DefendItemId"));
            titleIndex.Add(titles.IndexOf("RobConsumeStaminaPoint"));
            titleIndex.Add(titles.IndexOf("RobConsumeItemId"));

            // StaminaRecovery is entry 73, after RobConsumeItemId at 72.
            titleIndex.Add(titles.IndexOf("StaminaRecovery"));
            titleIndex.Add(titles.IndexOf("EffectQuality"));
            titleIndex.Add(titles.IndexOf("LanguageLocale"));

            titleIndex.Add(titles.IndexOf("ProtectedTime"));
            titleIndex.Add(titles.IndexOf("StaminaRecoveryTime"));
            titleIndex.Add(titles.IndexOf("RefreshTime"));
            titleIndex.Add(titles.IndexOf("RefreshCD"));
            titleIndex.Add(titles.IndexOf("ActivityQuickenTeamLevel"));

            // Entry 81 is the last, giving 82 entries; ReadInstance indexes up to titleIndex[81],
            // so removing an Add shifts every later entry.
            titleIndex.Add(titles.IndexOf("ChangeNameCfg"));

            return true;
        }

        /// <summary>
        /// After this, ReadInstance throws NullReferenceException on titleIndex[0] until
        /// ReadTitleInfos is called again.
        /// </summary>
        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Requires a prior successful ReadTitleInfos whose headers match the layout of segments;
        /// any stored index at or beyond segments.Length throws IndexOutOfRangeException.
        /// checkSpecialChar is passed only to the StringToString calls.
        /// </summary>
        public static LJDtGameMasterTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // A new object on every call, so rows do not share state; only the static titleIndex
            // is shared.
            LJDtGameMasterTab result = new LJDtGameMasterTab();

            // Each property follows this pattern: skip it when its header was not found, otherwise
            // convert the segment at the stored column.
            if (titleIndex[0] > -1)
            {
                // With titleIndex[0] equal to 2 and segments ["a", "5", "120"], "120" is parsed as
                // int into HeroLevelFighteValue.
                result.HeroLevelFighteValue = LJStringConverter.StringToValue<int>(segments[titleIndex[0]]);
            }

            if (titleIndex[1] > -1)
            {
                result.HeroInitFighteValue = LJStringConverter.StringToValue<int>(segments[titleIndex[1]]);
            }

            if (titleIndex[2] > -1)
            {
                // The only long-typed property; the column is parsed with StringToValue<long>.
                result.DynamicMailBeginId = LJStringConverter.StringToValue<long>(segments[titleIndex[2]]);
            }

            if (titleIndex[3] > -1)
            {
                result.TriggerMinExeTime = LJStringConverter.StringToValue<float>(segments[titleIndex[3]]);
            }

            if (titleIndex[4] > -1)
            {
                result.MailGeneralDays = LJStringConverter.StringToValue<float>(segments[titleIndex[4]]);
            }

            if (titleIndex[5] > -1)
            {
                result.MailAttachmentDays = LJStringConverter.StringToValue<float>(segments[titleIndex[5]]);
            }

            if (titleIndex[6] > -1)
            {
                result.CommonIconResId = LJStringConverter.StringToValue<int>(segments[titleIndex[6]]);
            }

            if (titleIndex[7] > -1)
            {
                result.CommonModelResId = LJStringConverter.StringToValue<int>(segments[titleIndex[7]]);
            }

            if (titleIndex[8] > -1)
            {
                // StringToList<byte> splits the cell using the converter's default separator and
                // parses each element as byte.
                result.QualityOpenSkill = LJStringConverter.StringToList<byte>(segments[titleIndex[8]]);
            }

            if (titleIndex[9] > -1)
            {
                // String cells go through StringToString together with checkSpecialChar, unlike
                // the numeric and list conversions.
                result.PhysicalRecovery = LJStringConverter.StringToString(segments[titleIndex[9]],checkSpecialChar);
            }

            if (titleIndex[10] > -1)
            {
                result.EnhancePayback = LJStringConverter.StringToValue<float>(segments[titleIndex[10]]);
            }

            if (titleIndex[11] > -1)
            {
                result.AutoEnhanceTimes = LJStringConverter.StringToValue<int>(segments[titleIndex[11]]);
            }

            if (titleIndex[12] > -1)
            {
                result.FragIconId = LJStringConverter.StringToValue<int>(segments[titleIndex[12]]);
            }

            if (titleIndex[13] > -1)
            {
                result.BagIconId = LJStringConverter.StringToValue<int>(segments[titleIndex[13]]);
            }

            if (titleIndex[14] > -1)
            {
                result.EquipColor = LJStringConverter.StringToList<string>(segments[titleIndex[14]]);
            }

            if (titleIndex[15] > -1)
            {
                result.HeroColor = LJStringConverter.StringToString(segments[titleIndex[15]],checkSpecialChar);
            }

            if (titleIndex[16] > -1)
            {
                result.GoldColor = LJStringConverter.StringToList<string>(segments[titleIndex[16]]);
            }

            if (titleIndex[17] > -1)
            {
                result.ExpColor = LJStringConverter.StringToList<string>(segments[titleIndex[17]]);
            }

            if (titleIndex[18] > -1)
            {
                result.RenameMoney = LJStringConverter.StringToValue<int>(segments[titleIndex[18]]);
            }

            if (titleIndex[19] > -1)
            {
                result.RenameDay = LJStringConverter.StringToValue<int>(segments[titleIndex[19]]);
            }

            if (titleIndex[20] > -1)
            {
                result.ArenaTimes = LJStringConverter.StringToValue<int>(segments[titleIndex[20]]);
            }

            if (titleIndex[21] > -1)
            {
                result.ArenaRefreshMoney = LJStringConverter.StringToString(segments[titleIndex[21]],checkSpecialChar);
            }

            if (titleIndex[22] > -1)
            {
                result.ArenaResetMoney = LJStringConverter.StringToString(segments[titleIndex[22]],checkSpecialChar);
            }

            if (titleIndex[23] > -1)
            {
                result.ArenaCdTimes = LJStringConverter.StringToValue<int>(segments[titleIndex[23]]);
            }

            if (titleIndex[24] > -1)
            {
                result.Receiver = LJStringConverter.StringToString(segments[titleIndex[24]],checkSpecialChar);
            }

            if (titleIndex[25] > -1)
            {
                result.From = LJStringConverter.StringToString(segments[titleIndex[25]], checkSpecialChar);
            }

            if (titleIndex[26] > -1)
            {
                result.SkillRenew = LJStringConverter.StringToList<byte>(segments[titleIndex[26]]);
            }

            if (titleIndex[27] > -1)
            {
                // Parsed as byte, so the cell text has to fit a byte value.
                result.ExpeditionHeroLimit = LJStringConverter.StringToValue<byte>(segments[titleIndex[27]]);
            }

            if (titleIndex[28] > -1)
            {
                result.ReviveSpend = LJStringConverter.StringToList<int>(segments[titleIndex[28]]);
            }

            if (titleIndex[29] > -1)
            {
                result.EliteOpenMissionId = LJStringConverter.StringToValue<int>(segments[titleIndex[29]]);
            }

            if (titleIndex[30] > -1)
            {
                result.ChatNum = LJStringConverter.StringToValue<byte>(segments[titleIndex[30]]);
            }

            if (titleIndex[31] > -1)
            {
                result.WorldChatCost = LJStringConverter.StringToString(segments[titleIndex[31]], checkSpecialChar);
            }

            if (titleIndex[32] > -1)
            {
                result.WorldChatCd = LJStringConverter.StringToValue<byte>(segments[titleIndex[32]]);
            }

            if (titleIndex[33] > -1)
            {
                result.WorldChatLevel = LJStringConverter.StringToValue<byte>(segments[titleIndex[33]]);
            }

            if (titleIndex[34] > -1)
            {
                result.BlacklistNumber = LJStringConverter.StringToValue<byte>(segments[titleIndex[34]]);
            }

            if (titleIndex[35] > -1)
            {
                result.OtherChannelCD = LJStringConverter.StringToValue<byte>(segments[titleIndex[35]]);
            }

            if (titleIndex[36] > -1)
            {
                result.CoronaBase = LJStringConverter.StringToList<int>(segments[titleIndex[36]]);
            }

            if (titleIndex[37] > -1)
            {
                result.CoronaSpend = LJStringConverter.StringToValue<int>(segments[titleIndex[37]]);
            }

            if (titleIndex[38] > -1)
            {
                result.ChargeTime = LJStringConverter.StringToValue<int>(segments[titleIndex[38]]);
            }

            if (titleIndex[39] > -1)
            {
                result.ParameterCount = LJStringConverter.StringToValue<int>(segments[titleIndex[39]]);
            }

            if (titleIndex[40] > -1)
            {
                result.VritualBattleMonsterId = LJStringConverter.StringToString(segments[titleIndex[40]],checkSpecialChar);
            }

            if (titleIndex[41] > -1)
            {
                result.ChangeWordSum = LJStringConverter.StringToValue<byte>(segments[titleIndex[41]]);
            }

            if (titleIndex[42] > -1)
            {
                result.AllOpen = LJStringConverter.StringToValue<byte>(segments[titleIndex[42]]);
            }

            if (titleIndex[43] > -1)
            {
                result.AllCityBoxPos = LJStringConverter.StringToString(segments[titleIndex[43]], checkSpecialChar);
            }

            if (titleIndex[44] > -1)
            {
                result.SweepLowPay = LJStringConverter.StringToValue<byte>(segments[titleIndex[44]]);
            }

            if (titleIndex[45] > -1)
            {
                result.SweepTicketId =  LJStringConverter.StringToValue<int>(segments[titleIndex[45]]);
            }

            if (titleIndex[46] > -1)
            {
                // The whole cell becomes one int-to-int dictionary.
                result.EnhanceItem = LJStringConverter.StringToDictionary<int, int>(segments[titleIndex[46]]);
            }

            if (titleIndex[47] > -1)
            {
                result.LabyrinthResetNum = LJStringConverter.StringToValue<byte>(segments[titleIndex[47]]);
            }

            if (titleIndex[48] > -1)
            {
                result.DimandStepNum = LJStringConverter.StringToValue<byte>(segments[titleIndex[48]]);
            }

            if (titleIndex[49] > -1)
            {
                result.FirstVirtualBattle = LJStringConverter.StringToString(segments[titleIndex[49]],checkSpecialChar);
            }

            if (titleIndex[50] > -1)
            {
                result.SecondVirtualBattle = LJStringConverter.StringToString(segments[titleIndex[50]],checkSpecialChar);
            }

            if (titleIndex[51] > -1)
            {
                result.HeroMaxQuality = LJStringConverter.StringToValue<int>(segments[titleIndex[51]]);
            }

            if (titleIndex[52] > -1)
            {
                result.FirstVirtualBattleDropItem = LJStringConverter.StringToString(segments[titleIndex[52]], checkSpecialChar);
            }

            if (titleIndex[53] > -1)
            {
                result.SecondVirtualBattleDropItem = LJStringConverter.StringToString(segments[titleIndex[53]], checkSpecialChar);
            }

            if (titleIndex[54] > -1)
            {
                result.FriendPresentXdl = LJStringConverter.StringToValue<int>(segments[titleIndex[54]]);
            }

            if (titleIndex[55] > -1)
            {
                result.FriendTopLimit = LJStringConverter.StringToValue<int>(segments[titleIndex[55]]);
            }

            if (titleIndex[56] > -1)
            {
                result.FriendAwardXdlNum = LJStringConverter.StringToString(segments[titleIndex[56]], checkSpecialChar);
            }

            if (titleIndex[57] > -1)
            {
                result.FriendCount = LJStringConverter.StringToValue<int>(segments[titleIndex[57]]);
            }

            if (titleIndex[58] > -1)
            {
                result.SumUpLevel = LJStringConverter.StringToList<string>(segments[titleIndex[58]]);
            }
            if (titleIndex[59] > -1)
            {
                result.CityChangeTime = LJStringConverter.StringToList<byte>(segments[titleIndex[59]]);
            }

            if (titleIndex[60] > -1)
            {
                result.SkillBuyNum = LJStringConverter.StringToValue<byte>(segments[titleIndex[60]]);
            }

            if (titleIndex[61] > -1)
            {
                result.BoxDropShow = LJStringConverter.StringToList<int>(segments[titleIndex[61]]);
            }

            if (titleIndex[62] > -1)
            {
                // StringToListDictionary builds an int key to int-list mapping; entry 64 repeats
                // this for MultiFlagID.
                result.MultiLanguageID = LJStringConverter.StringToListDictionary<int, int>(segments[titleIndex[62]]);
            }

            if (titleIndex[63] > -1)
            {
                result.ContrastID = LJStringConverter.StringToList<int>(segments[titleIndex[63]]);
            }

            if (titleIndex[64] > -1)
            {
                result.MultiFlagID = LJStringConverter.StringToListDictionary<int, int>(segments[titleIndex[64]]);
            }

            if (titleIndex[65] > -1)
            {
                result.ShowLanguageName = LJStringConverter.StringToList<string>(segments[titleIndex[65]]);
            }

            if (titleIndex[66] > -1)
            {
                result.ForceTutorialCompleteId = LJStringConverter.StringToValue<int>(segments[titleIndex[66]]);
            }

            if (titleIndex[67] > -1)
            {
                result.MonthlyCardSend = LJStringConverter.StringToValue<int>(segments[titleIndex[67]]);
            }

            if (titleIndex[68] > -1)
            {
                // An explicit ',' separator is passed here, and again for LanguageLocale at entry
                // 75.
                result.LanguageStr = LJStringConverter.StringToList<string>(segments[titleIndex[68]], ',');
            }

            if (titleIndex[69] > -1)
            {
                result.DefaultLanguage = LJStringConverter.StringToValue<int>(segments[titleIndex[69]]);
            }

            if (titleIndex[70] > -1)
            {
                result.DefendItemId = LJStringConverter.StringToValue<int>(segments[titleIndex[70]]);
            }

            if (titleIndex[71] > -1)
            {
                result.RobConsumeStaminaPoint = LJStringConverter.StringToValue<int>(segments[titleIndex[71]]);
            }

            if (titleIndex[72] > -1)
            {
                result.RobConsumeItemId = LJStringConverter.StringToValue<int>(segments[titleIndex[72]]);
            }

            if (titleIndex[73] > -1)
            {
                // Entry 73 fills StaminaRecovery, matching its late position in ReadTitleInfos
                // rather than its declaration order.
                result.StaminaRecovery = LJStringConverter.StringToValue<int>(segments[titleIndex[73]]);
            }

            if (titleIndex[74] > -1)
            {
                result.EffectQuality = LJStringConverter.StringToValue<int>(segments[titleIndex[74]]);
            }

            if (titleIndex[75] > -1)
            {
                result.LanguageLocale = LJStringConverter.StringToList<string>(segments[titleIndex[75]], ',');
            }

            if (titleIndex[76] > -1)
            {
                result.ProtectedTime = LJStringConverter.StringToList<byte>(segments[titleIndex[76]]);
            }

            if (titleIndex[77] > -1)
            {
                result.StaminaRecoveryTime = LJStringConverter.StringToValue<int>(segments[titleIndex[77]]);
            }

            if (titleIndex[78] > -1)
            {
                result.RefreshTime = LJStringConverter.StringToValue<int>(segments[titleIndex[78]]);
            }

            if (titleIndex[79] > -1)
            {
                result.RefreshCD = LJStringConverter.StringToValue<int>(segments[titleIndex[79]]);
            }
            if (titleIndex[80] > -1)
            {
                // Entry 80 fills ActivityQuickenTeamLevel, parsed as byte.
                result.ActivityQuickenTeamLevel = LJStringConverter.StringToValue<byte>(segments[titleIndex[80]]);
            }
            if (titleIndex[81] > -1)
            {
                // The last stored index; a new column needs both an Add at the end of
                // ReadTitleInfos and a matching block here using index 82.
                result.ChangeNameCfg = LJStringConverter.StringToList<int>(segments[titleIndex[81]]);
            }
            
            // Returned whether or not any columns matched; a row with no matched headers gives an
            // object holding only default values.
            return result;
        }
    }
}
