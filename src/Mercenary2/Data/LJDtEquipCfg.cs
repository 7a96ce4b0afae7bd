/*
 * Declares the base config class for an equipment table and the row type read from it, keyed by
 * the ushort Id. Each row holds 24 fields: plain numbers and strings, integer lists, a list of
 * integer lists, byte-to-float attribute maps, and dictionaries whose values are ushort counts or
 * integer lists. ReadTitleInfos maps the header to a static list of 24 column positions.
 * ReadInstance reads a row through that list inside a try block that rewraps any failure, and
 * ReleaseTitleInfos clears the list.
 */
using System;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Protected, so only subclasses can create it; it only chains to the LJDtConfig constructor.
    /// </summary>
    public abstract class LJDtEquipCfg : LJDtConfig
    {
        #region singleton

        protected LJDtEquipCfg()
            : base()
        {
        }

        #endregion
    }

    public class LJDtEquipTab : LJDtConfigTab
    {
        /// <summary>
        /// Key widens the ushort Id to int, so keys range from 0 to 65535.
        /// </summary>
        public override int Key { get { return Id; } }

        #region members

        /// <summary>
        /// Column positions, one per field, in the order ReadTitleInfos adds them: index 0 is Id
        /// and index 23 is EngraveMaterial. An entry is -1 when the header lacks that name, and the
        /// matching field is then left at its default.
        /// </summary>
        private static List<int> titleIndex;
		public ushort Id { get; protected set; }
		public string Name { get; protected set; }
		public string Desc { get; protected set; }
		public string NickName { get; protected set; }
		public int IconResId { get; protected set; }
		public ushort MaxCount { get; protected set; }
		public Dictionary<int, ushort> MergeFormula { get; protected set; }
		public uint MergeCostGold { get; protected set; }
		public Dictionary<byte, float> AttrTypes { get; protected set; }
		public byte Quality { get; protected set; }
		public ushort EquipLevel { get; protected set; }
		public string SellMoneys { get; protected set; }
		public List<int> MergeDestinations { get; protected set; }
		/// <summary>
		/// A nested list, read by StringToListList from a single cell.
		/// </summary>
		public List<List<int>> EquipHeros { get; protected set; }
		public List<int> DropMaps { get; protected set; }
		public float FightCapacity { get; protected set; }
		public Dictionary<byte, float> EnhanceAttr { get; protected set; }
		public float EnhanceFightCapacity { get; protected set; }
		public float EnhanceSpendRatio { get; protected set; }
		public ushort Energy { get; protected set; }
		public ushort EnhanceEnergy { get; protected set; }
		public int EnhanceSpend { get; protected set; }
		public bool IsExclusive { get; protected set; }
		/// <summary>
		/// Built by StringToListDictionary&lt;int, int&gt;, whose result is stored as a map from an
		/// integer to a list of integers.
		/// </summary>
		public Dictionary<int, List<int>> EngraveMaterial { get; protected set; }

        #endregion

        #region read
        /// <summary>
        /// Positions are added in the same order ReadInstance indexes them. Adding, removing or
        /// reordering a column name here without the matching change there makes a field read from
        /// the wrong cell.
        /// </summary>
        public static bool ReadTitleInfos(string[] titleNames)
        {
            // Reset on every call, so a second header replaces the first table's positions for all
            // later rows.
            titleIndex = new List<int>();
            List<string> names = new List<string>(titleNames);
            if (names.Count < 1)
            {
                return false;
            }

            // With header [Name, Id], IndexOf gives 1 for Id and 0 for Name, so row [Sword, 12]
            // yields Id 12 and a Name read from Sword.
            titleIndex.Add(names.IndexOf("Id"));
            titleIndex.Add(names.IndexOf("Name"));
            titleIndex.Add(names.IndexOf("Desc"));
            titleIndex.Add(names.IndexOf("NickName"));
            titleIndex.Add(names.IndexOf("IconResId"));
            titleIndex.Add(names.IndexOf("MaxCount"));
            titleIndex.Add(names.IndexOf("MergeFormula"));
            titleIndex.Add(names.IndexOf("MergeCostGold"));
            titleIndex.Add(names.IndexOf("AttrTypes"));
            titleIndex.Add(names.IndexOf("Quality"));
            titleIndex.Add(names.IndexOf("EquipLevel"));
            titleIndex.Add(names.IndexOf("SellMoneys"));
            titleIndex.Add(names.IndexOf("MergeDestinations"));
            titleIndex.Add(names.IndexOf("EquipHeros"));
            titleIndex.Add(names.IndexOf("DropMaps"));
            titleIndex.Add(names.IndexOf("FightCapacity"));
            titleIndex.Add(names.IndexOf("EnhanceAttr"));
            titleIndex.Add(names.IndexOf("EnhanceFightCapacity"));
            titleIndex.Add(names.IndexOf("EnhanceSpendRatio"));
            titleIndex.Add(names.IndexOf("Energy"));
            titleIndex.Add(names.IndexOf("EnhanceEnergy"));
            titleIndex.Add(names.IndexOf("EnhanceSpend"));
            titleIndex.Add(names.IndexOf("IsExclusive"));
            titleIndex.Add(names.IndexOf("EngraveMaterial"));
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// segments is one row already split into cells. Each mapped position must be smaller than
        /// segments.Length, or the read throws IndexOutOfRangeException, which the catch below
        /// rewraps.
        /// </summary>
        public static LJDtEquipTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            // Fields are read in order, so an exception leaves every later field unassigned, and
            // the instance is not returned in that case.
            LJDtEquipTab instance = new LJDtEquipTab();
            int temp = 0;
            try
            {
                if (titleIndex[0] > -1)
                {
                    // A header without Id leaves Id at 0, so the row's Key is 0.
                    instance.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
                }
                temp++;
                if (titleIndex[1] > -1)
                {
                    instance.Name = LJStringConverter.StringToString(segments[titleIndex[1]], checkSpecialChar);
                }
                temp++;
                if (titleIndex[2] > -1)
                {
                    instance.Desc = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
                }
                temp++;
                if (titleIndex[3] > -1)
                {
                    instance.NickName = LJStringConverter.StringToString(segments[titleIndex[3]], checkSpecialChar);
                }
                temp++;
                if (titleIndex[4] > -1)
                {
                    instance.IconResId = LJStringConverter.StringToValue<int>(segments[titleIndex[4]]);
                }
                temp++;
                if (titleIndex[5] > -1)
                {
                    instance.MaxCount = LJStringConverter.StringToValue<ushort>(segments[titleIndex[5]]);
                }
                temp++;
                if (titleIndex[6] > -1)
                {
                    instance.MergeFormula = LJStringConverter.StringToDictionary<int, ushort>(segments[titleIndex[6]]);
                }
                temp++;
                if (titleIndex[7] > -1)
                {
                    instance.MergeCostGold = LJStringConverter.StringToValue<uint>(segments[titleIndex[7]]);
                }
                temp++;
                if (titleIndex[8] > -1)
                {
                    // AttrTypes, and EnhanceAttr below, both use byte keys with float values.
                    instance.AttrTypes = LJStringConverter.StringToDictionary<byte, float>(segments[titleIndex[8]]);
                }
                temp++;
                if (titleIndex[9] > -1)
                {
                    instance.Quality = LJStringConverter.StringToValue<byte>(segments[titleIndex[9]]);
                }
                temp++;
                if (titleIndex[10] > -1)
                {
                    instance.EquipLevel = LJStringConverter.StringToValue<ushort>(segments[titleIndex[10]]);
                }
                temp++;
                if (titleIndex[11] > -1)
                {
                    // SellMoneys stays a raw string; it is not split like MergeDestinations or
                    // DropMaps.
                    instance.SellMoneys = LJStringConverter.StringToString(segments[titleIndex[11]], checkSpecialChar);
                }
                temp++;
                if (titleIndex[12] > -1)
                {
                    instance.MergeDestinations = LJStringConverter.StringToList<int>(segments[titleIndex[12]]);
                }
                temp++;
                if (titleIndex[13] > -1)
                {
                    instance.EquipHeros = LJStringConverter.StringToListList<int>(segments[titleIndex[13]]);
                }
                temp++;
                if (titleIndex[14] > -1)
                {
                    instance.DropMaps = LJStringConverter.StringToList<int>(segments[titleIndex[14]]);
                }
                temp++;
                if (titleIndex[15] > -1)
                {
                    instance.FightCapacity = LJStringConverter.StringToValue<float>(segments[titleIndex[15]]);
                }
                temp++;
                if (titleIndex[16] > -1)
                {
                    instance.EnhanceAttr = LJStringConverter.StringToDictionary<byte, float>(segments[titleIndex[16]]);
                }
                temp++;
                if (titleIndex[17] > -1)
                {
                    instance.EnhanceFightCapacity = LJStringConverter.StringToValue<float>(segments[titleIndex[17]]);
                }
                temp++;
                if (titleIndex[18] > -1)
                {
                    instance.EnhanceSpendRatio = LJStringConverter.StringToValue<float>(segments[titleIndex[18]]);
                }
                temp++;
                if (titleIndex[19] > -1)
                {
                    instance.Energy = LJStringConverter.StringToValue<ushort>(segments[titleIndex[19]]);
                }
                temp++;
                if (titleIndex[20] > -1)
                {
                    instance.EnhanceEnergy = LJStringConverter.StringToValue<ushort>(segments[titleIndex[20]]);
                }
                temp++;
                if (titleIndex[21] > -1)
                {
                    instance.EnhanceSpend = LJStringConverter.StringToValue<int>(segments[titleIndex[21]]);
                }
                temp++;
                if (titleIndex[22] > -1)
                {
                    // IsExclusive goes through StringToValue<bool>, unlike the byte flags that
                    // other tables use.
                    instance.IsExclusive = LJStringConverter.StringToValue<bool>(segments[titleIndex[22]]);
                }
                temp++;
                if (titleIndex[23] > -1)
                {
                    instance.EngraveMaterial = LJStringConverter.StringToListDictionary<int, int>(segments[titleIndex[23]]);
                }
            }
            catch(Exception ex)
            {
                // Any failure is rethrown as a plain System.Exception. When the caught exception
                // has an inner one, the new exception takes that inner exception's message and
                // wraps it, dropping the outer one. Otherwise it gets the message "Error " and
                // wraps the caught exception.
                if(ex.InnerException != null)
                    throw new Exception(ex.InnerException.Message, ex.InnerException);
                else
                    throw new Exception("Error ", ex);
            }
            // Reached only when every mapped field was assigned without an exception.
            return instance;
        }
        #endregion
    }
}
